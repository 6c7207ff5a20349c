IcUILua.dy_DoRuleHandle("10003", "小提示：加入军团可参加军团活动。")
