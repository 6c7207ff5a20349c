IcUILua.dy_DoRuleHandle("23", "军团捐献：捐献金币或钻石可获得军团贡献。")
