IcUILua.dy_DoRuleHandle("38", "砸蛋规则：消耗锤子砸蛋，可获得随机奖励。")
