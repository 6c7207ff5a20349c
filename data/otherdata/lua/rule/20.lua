IcUILua.dy_DoRuleHandle("20", "VIP14特权：每日可领取VIP14礼包，背包和仓库格子增加。")
