IcUILua.dy_DoRuleHandle("4", "寄售规则：寄售后等待买家购买，售出后可领取所得钻石。")
