IcUILua.dy_DoRuleHandle("21", "VIP15特权：每日可领取VIP15礼包，背包和仓库格子增加。")
