IcUILua.dy_DoRuleHandle("1002", "第3关：击败首领可获得征途奖励。")
