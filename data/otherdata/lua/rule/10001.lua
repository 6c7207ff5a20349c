IcUILua.dy_DoRuleHandle("10001", "小提示：每日完成活跃任务可领取奖励。")
