IcUILua.dy_DoRuleHandle("2", "寄售规则：寄售物品需支付手续费，到期未售出的物品退回邮箱。")
