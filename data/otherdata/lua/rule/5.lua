IcUILua.dy_DoRuleHandle("5", "吸收规则：消耗材料提升装备属性，吸收后材料消失。")
