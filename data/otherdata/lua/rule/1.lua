IcUILua.dy_DoRuleHandle("1", "副魔PK竞猜：开战前可押注一方，猜中胜方按赔率获得奖励。")
