IcUILua.dy_DoRuleHandle("27", "军团成员：可查看成员的职位、等级与贡献。")
