IcUILua.dy_NpcSayTop("狼群已退，做得好！")
