IcUILua.dy_DoRuleHandle("1004", "第5关：击败首领可获得征途奖励。")
