IcUILua.dy_DoRuleHandle("13", "VIP7特权：每日可领取VIP7礼包，背包和仓库格子增加。")
