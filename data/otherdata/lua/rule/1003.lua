IcUILua.dy_DoRuleHandle("1003", "第4关：击败首领可获得征途奖励。")
