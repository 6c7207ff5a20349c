IcUILua.dy_DoRuleHandle("37", "万神殿：在规定时间内击败对手，按排名获得奖励。")
