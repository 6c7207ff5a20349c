IcUILua.dy_DoRuleHandle("10006", "小提示：坐骑可以提升移动速度。")
