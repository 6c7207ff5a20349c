IcUILua.dy_DoRuleHandle("10010", "小提示：药品可在商店购买。")
