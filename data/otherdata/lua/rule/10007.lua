IcUILua.dy_DoRuleHandle("10007", "小提示：技能升级后伤害更高。")
