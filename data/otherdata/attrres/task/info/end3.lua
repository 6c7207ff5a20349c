IcUILua.dy_NpcSayTop("多谢你带来的精灵之泪。")
