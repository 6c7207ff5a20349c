IcUILua.dy_DoRuleHandle("1000", "第1关：击败首领可获得征途奖励。")
