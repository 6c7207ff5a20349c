IcUILua.dy_DoRuleHandle("40", "红包规则：发出的红包由军团成员领取，每人限领一次。")
