IcUILua.dy_DoRuleHandle("9", "VIP3特权：每日可领取VIP3礼包，背包和仓库格子增加。")
