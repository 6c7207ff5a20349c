IcUILua.dy_DoRuleHandle("1005", "第6关：击败首领可获得征途奖励。")
