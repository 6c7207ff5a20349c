IcUILua.dy_DoRuleHandle("42", "寄售领取：售出物品的所得可在此领取。")
