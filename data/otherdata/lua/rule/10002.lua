IcUILua.dy_DoRuleHandle("10002", "小提示：强化装备可大幅提升战斗力。")
