IcUILua.dy_DoRuleHandle("999", "征途：依次击败各关首领，解锁下一关。")
