IcUILua.dy_DoRuleHandle("43", "求购规则：发布求购后，其他玩家可向你出售物品。")
