IcUILua.dy_DoRuleHandle("7", "VIP1特权：每日可领取VIP1礼包，背包和仓库格子增加。")
