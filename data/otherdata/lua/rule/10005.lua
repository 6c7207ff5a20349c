IcUILua.dy_DoRuleHandle("10005", "小提示：VIP玩家可享受更多特权。")
