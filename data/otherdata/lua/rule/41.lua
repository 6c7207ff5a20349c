IcUILua.dy_DoRuleHandle("41", "军团红包：每日可发红包，未领完的红包24小时后退回。")
