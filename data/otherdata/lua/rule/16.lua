IcUILua.dy_DoRuleHandle("16", "VIP10特权：每日可领取VIP10礼包，背包和仓库格子增加。")
