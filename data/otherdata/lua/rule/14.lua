IcUILua.dy_DoRuleHandle("14", "VIP8特权：每日可领取VIP8礼包，背包和仓库格子增加。")
