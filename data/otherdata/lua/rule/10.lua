IcUILua.dy_DoRuleHandle("10", "VIP4特权：每日可领取VIP4礼包，背包和仓库格子增加。")
