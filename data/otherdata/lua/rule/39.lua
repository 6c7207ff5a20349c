IcUILua.dy_DoRuleHandle("39", "套装合成：集齐材料可合成套装装备。")
