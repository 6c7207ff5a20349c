IcUILua.dy_DoRuleHandle("8", "VIP2特权：每日可领取VIP2礼包，背包和仓库格子增加。")
