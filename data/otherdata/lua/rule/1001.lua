IcUILua.dy_DoRuleHandle("1001", "第2关：击败首领可获得征途奖励。")
