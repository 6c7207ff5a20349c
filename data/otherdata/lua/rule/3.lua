IcUILua.dy_DoRuleHandle("3", "寄售行：可购买其他玩家寄售的物品，也可寄售自己的物品。")
