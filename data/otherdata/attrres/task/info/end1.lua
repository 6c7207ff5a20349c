IcUILua.dy_NpcSayTop("你终于来了，辛苦了。")
