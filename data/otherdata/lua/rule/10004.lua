IcUILua.dy_DoRuleHandle("10004", "小提示：背包满时可把物品存入仓库。")
