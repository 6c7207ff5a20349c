IcUILua.dy_DoRuleHandle("11", "VIP5特权：每日可领取VIP5礼包，背包和仓库格子增加。")
