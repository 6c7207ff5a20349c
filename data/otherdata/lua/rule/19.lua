IcUILua.dy_DoRuleHandle("19", "VIP13特权：每日可领取VIP13礼包，背包和仓库格子增加。")
