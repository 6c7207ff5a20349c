IcUILua.dy_DoRuleHandle("10000", "小提示：组队打怪可获得额外经验。")
