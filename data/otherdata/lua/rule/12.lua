IcUILua.dy_DoRuleHandle("12", "VIP6特权：每日可领取VIP6礼包，背包和仓库格子增加。")
