IcUILua.dy_DoRuleHandle("36", "强化规则：强化需消耗金币和强化石，失败可能降低强化等级。")
