IcUILua.dy_DoRuleHandle("22", "军团管理：军团长和副军团长可修改公告、审批成员。")
