IcUILua.dy_DoRuleHandle("18", "VIP12特权：每日可领取VIP12礼包，背包和仓库格子增加。")
