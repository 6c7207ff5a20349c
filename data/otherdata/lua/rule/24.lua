IcUILua.dy_DoRuleHandle("24", "军团建设：消耗军团资金提升建筑等级。")
