IcUILua.dy_DoRuleHandle("10008", "小提示：每日登录可领取福利。")
