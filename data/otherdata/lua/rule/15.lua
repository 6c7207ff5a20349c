IcUILua.dy_DoRuleHandle("15", "VIP9特权：每日可领取VIP9礼包，背包和仓库格子增加。")
