IcUILua.dy_DoRuleHandle("17", "VIP11特权：每日可领取VIP11礼包，背包和仓库格子增加。")
