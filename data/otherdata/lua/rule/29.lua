IcUILua.dy_DoRuleHandle("29", "生活技能：使用技能书学习，消耗材料制作物品。")
