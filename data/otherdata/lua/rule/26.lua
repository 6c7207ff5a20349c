IcUILua.dy_DoRuleHandle("26", "军团副本：军团成员可一起挑战副本，击败首领获得奖励。")
