IcUILua.dy_DoRuleHandle("35", "合成规则：消耗相同的宝石可合成更高等级的宝石。")
