IcUILua.dy_DoRuleHandle("10009", "小提示：完成主线任务可快速升级。")
