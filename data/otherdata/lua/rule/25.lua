IcUILua.dy_DoRuleHandle("25", "军团宣战：每日18点前报名，20点开战，20点30分结束。")
