using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestWorld;

public class SocialTests
{
    // The program's scene (start/), CGameWorld.Init as the update panel runs it once the resources
    // are ready (it makes the social, mail, guild and team managers and loads their tables), and the
    // city UI (IcCommonUIManager) that the social data reports to.
    static void World()
    {
        Start("social_tests_home");
    }

    // One friend as the login server lists it (IcFriendData.ReadCmd).
    static void WriteFriend(CG_CmdPacket p, int id, string name, sbyte line, short level, short state)
    {
        p.WriteInt(id);
        p.WriteShort(1);
        p.WriteByte(line);
        p.WriteShort(level);
        p.WriteInt(1000);
        p.WriteString(name);
        p.WriteShort(state);
        p.WriteShort(0);
    }

    static void ReceiveFriends(params object[][] friends)
    {
        CG_CmdPacket p = Packet();
        p.WriteByte(2);
        p.WriteByte((sbyte)friends.Length);
        foreach (object[] f in friends)
        {
            WriteFriend(p, (int)f[0], (string)f[1], (sbyte)f[2], (short)f[3], (short)f[4]);
        }
        Assert.True(new LoginNetProbe().Receive(1104, p));
    }

    // A world chat line as the server sends it (IcChatUIData.SetChatInfo): channel, vip, sender name,
    // sender id, camp, then the text.
    static void ReceiveWorldChat(string sender, string text)
    {
        CG_CmdPacket p = Packet();
        p.WriteByte((sbyte)EChatType.EChatType_World);
        p.WriteByte(0);
        p.WriteString(sender);
        p.WriteInt(77);
        p.WriteByte(1);
        p.WriteString(text);
        Assert.True(new LoginNetProbe().Receive(CmdDefine.l2c_chat, p));
    }

    [Fact]
    public void Chat_ForbiddenWordIsMaskedFromItsTable()
    {
        World();
        Assert.True(CForbidChat.InitAll());

        // The pattern matches ignoring case; the stars are half its encoded length.
        Assert.Equal("hello ** there", CForbidChat.SetCheckForbidChat("Hello FUCK there"));
        Assert.Equal("你***", CForbidChat.SetCheckForbidChat("你操你妈"));
        Assert.False(CForbidChat.CheckForbidChat("well, ShIt"));
        Assert.True(CForbidChat.CheckForbidChat("good game"));
    }

    [Fact]
    public void Chat_NamesWithABannedFragmentOrSignAreRefused()
    {
        World();
        Assert.True(CForbidName.InitAll());

        Assert.False(CForbidName.CheckForbidName("超级GM"));
        Assert.False(CForbidName.CheckForbidName("我是管理员"));
        // Name fragments match as written, so another case passes.
        Assert.True(CForbidName.CheckForbidName("超级gm"));
        Assert.True(CForbidName.CheckNameOk("勇者"));
        Assert.False(CForbidName.CheckNameOk("勇 者"));
        Assert.False(CForbidName.CheckNameOk("勇#者"));
        Assert.False(CForbidName.CheckNameOk(string.Empty));
    }

    [Fact]
    public void Chat_WorldMessageFromTheServerIsKeptByTheChatData()
    {
        World();
        ReceiveWorldChat("路人甲", "大家好");

        IcChatUIData chat = CGameWorld.GetUIManager().GetChatUIData();
        List<LogData> world = chat.GetWorldList();
        Assert.Single(world);
        Assert.Equal("路人甲", world[0].m_sender);
        Assert.Equal("大家好", world[0].m_msg);
        Assert.Equal(77, world[0].m_id);
        Assert.Equal(1, world[0].m_iPhyle);
        Assert.Single(chat.GetChatList());
        Assert.Empty(chat.GetSystemList());
        Assert.Same(world[0], chat.CurrentLogData);
    }

    [Fact]
    public void Chat_LinesFromABlacklistedSenderAreDropped()
    {
        World();
        ReceiveFriends(new object[] { 21, "黑名单", (sbyte)1, (short)10, (short)CmdDefine.FRIEND_BLACK });
        ReceiveWorldChat("黑名单", "买金币");
        ReceiveWorldChat("路人乙", "组队吗");

        List<LogData> world = CGameWorld.GetUIManager().GetChatUIData().GetWorldList();
        Assert.Single(world);
        Assert.Equal("路人乙", world[0].m_sender);
    }

    [Fact]
    public void Chat_ListsHandOutOnlyTheNewestFifty()
    {
        IcChatUIData chat = new IcChatUIData();
        for (int i = 0; i < 53; i++)
        {
            chat.SendSystem("notice " + i);
        }

        List<LogData> system = chat.GetSystemList();
        Assert.Equal(50, system.Count);
        Assert.Equal("notice 3", system[0].m_msg);
        Assert.Equal((int)EChatType.EChatType_System, system[0].m_type);
        Assert.Equal(50, chat.GetWorldList().Count);
    }

    [Fact]
    public void Friends_ListFromTheServerPutsOnlineFirstAndKeepsTheBlacklistApart()
    {
        World();
        ReceiveFriends(
            new object[] { 11, "甲", (sbyte)0, (short)50, (short)0 },
            new object[] { 12, "乙", (sbyte)1, (short)20, (short)0 },
            new object[] { 13, "丙", (sbyte)1, (short)40, (short)0 },
            new object[] { 14, "丁", (sbyte)1, (short)90, (short)CmdDefine.FRIEND_BLACK });

        IcSocialityData social = CGameWorld.GetSocialityData();
        List<IcFriendData> friends = social.GetFriendList();
        Assert.Equal(new[] { "丙", "乙", "甲" }, friends.ConvertAll(f => f.m_strName).ToArray());
        Assert.Equal(3, social.GetFriendCount());
        Assert.Equal("丁", social.GetFriendList(false)[0].m_strName);
        Assert.Equal(2, social.GetFriendList(true, true).Count);

        // A new list replaces the old one.
        ReceiveFriends(new object[] { 15, "戊", (sbyte)1, (short)10, (short)0 });
        Assert.Null(social.FindFriend(11));
        Assert.Equal("戊", social.FindFriend(15).m_strName);

        // Offline messages: a chat from one who is no longer a friend is passed over, the next kept.
        CG_CmdPacket p = Packet();
        p.WriteByte(6);
        p.WriteShort(2);
        p.WriteByte(4); p.WriteInt(11); p.WriteString("你好"); p.WriteInt(0);
        p.WriteByte(4); p.WriteInt(15); p.WriteString("在吗"); p.WriteInt(0);
        Assert.True(new LoginNetProbe().Receive(1104, p));
        Assert.Equal(new[] { 15 }, social.m_oFriendMsg.ConvertAll(m => m.m_iTarId).ToArray());
    }

    [Fact]
    public void Mail_GiftListFromTheServerIsKeptUntilEachIsClaimed()
    {
        World();
        CG_CmdPacket p = Packet();
        p.WriteByte((sbyte)EToClientMsg.Msg_GiveThing_Present);
        p.WriteByte((byte)2);
        foreach (int id in new[] { 301, 302 })
        {
            p.WriteInt(id);
            p.WriteInt(id == 301 ? (int)EMailRewardType.GM : 20060);
            p.WriteInt(id == 301 ? 0 : 5);
            p.WriteInt(1700000000);
            p.WriteString("info " + id);
            p.WriteString("title " + id);
            for (int k = 0; k < 4; k++)
            {
                p.WriteInt(0);
            }
        }
        Assert.True(new LoginNetProbe().Receive(2004, p));

        IcMailDataManage mail = CGameWorld.GetMailDataManage();
        Assert.Equal(2, mail.GetLiPinCount());
        Assert.Equal("title 302", mail.m_oLiPin[302].m_titel);
        Assert.Equal(5, mail.m_oLiPin[302].m_FirstiItemNum);
        // A GM notice carries no item: its button deletes, a reward's gets.
        Assert.Equal("删除", mail.m_oLiPin[301].GetButtonString());
        Assert.Equal("领取", mail.m_oLiPin[302].GetButtonString());

        // The server confirms a claim with the mail's id.
        CG_CmdPacket claimed = Packet();
        claimed.WriteInt(302);
        claimed.FromWrite2Read();
        mail.ReceGetLiPin(claimed);
        Assert.Equal(1, mail.GetLiPinCount());
        Assert.False(mail.RemoveLiPin(302));
        Assert.True(mail.m_oLiPin.ContainsKey(301));
    }

    // One party member as the login server lists them (IcTeam.ReadTeamMemberInfo).
    static void WriteTeamMember(CG_CmdPacket p, int id, string name, short level)
    {
        p.WriteInt(id);
        p.WriteShort(1001);     // the hero's type (data/otherdata/attrres/roleinfo)
        p.WriteShort(level);
        p.WriteString(name);
        p.WriteInt(0);          // no guild
    }

    static void ReceiveTeam(CG_CmdPacket p)
    {
        Assert.True(new LoginNetProbe().Receive(2024, p));
    }

    [Fact]
    public void Team_PartyFromTheServerIsKeptUntilDisbanded()
    {
        World();
        CG_CmdPacket p = Packet();
        p.WriteByte(8);
        p.WriteInt(9001);       // party id
        p.WriteInt(502);        // leader
        p.WriteByte(1);  // exp mode
        p.WriteByte(0);  // loot mode
        p.WriteShort(0);        // dungeon
        WriteTeamMember(p, 501, "队员", 12);
        WriteTeamMember(p, 502, "队长", 30);
        p.WriteInt(0);          // no third member
        ReceiveTeam(p);

        IcTeam team = CGameWorld.GetTeamManager().GetTeam();
        Assert.Equal(9001, team.m_iId);
        Assert.Equal(1, team.m_cExpModel);
        Assert.True(team.IsLeader(502));
        Assert.Equal("队员", team.GetAvatarRole(501).GetName());
        Assert.Equal(12, team.GetAvatarRole(501).GetAttr((int)ERoleAttr.ERA_LEVEL));
        Assert.Null(team.GetAllAvatarRole()[2]);

        // The leader leaves and hands the lead on.
        CG_CmdPacket leave = Packet();
        leave.WriteByte(5);
        leave.WriteInt(502);
        leave.WriteInt(501);
        ReceiveTeam(leave);
        Assert.Null(team.GetAvatarRole(502));
        Assert.True(team.IsLeader(501));

        CG_CmdPacket disband = Packet();
        disband.WriteByte(7);
        ReceiveTeam(disband);
        Assert.Null(CGameWorld.GetTeamManager().GetTeam());
    }

    // One member as the login server lists them (stGuildMemberData.ReadInfo).
    static void WriteMember(CG_CmdPacket p, int id, string name, sbyte line, short level, sbyte rank)
    {
        p.WriteShort(1);
        p.WriteInt(id);
        p.WriteByte(line);
        p.WriteShort(level);
        p.WriteString(name);
        p.WriteByte(rank);
        if (rank > 0)
        {
            p.WriteString("公会");
            p.WriteInt(3);
        }
        p.WriteInt(100);
        p.WriteInt(10);
        p.WriteInt(5000);
    }

    [Fact]
    public void Guild_MemberListFromTheServerIsKeptByRankThenOnlineThenLevel()
    {
        World();
        CG_CmdPacket p = Packet();
        p.WriteByte((sbyte)EToClientMsg.MSG_GUILD_COMMAND_ALLMEMBER_EVENT);
        WriteMember(p, 1, "新人", 1, 60, 1);
        WriteMember(p, 2, "会长", 0, 30, (sbyte)EGuildFighting.Head_Of_Team);
        WriteMember(p, 3, "精英甲", 0, 70, (sbyte)EGuildFighting.LiangGong);
        WriteMember(p, 4, "精英乙", 1, 20, (sbyte)EGuildFighting.LiangGong);
        p.WriteShort(-1);       // end of the list
        Assert.True(new LoginNetProbe().Receive(1103, p));

        IcGuildDataManage guild = CGameWorld.GetGuildDataManage();

        List<stGuildMemberData> members = guild.GetGuildMemberList();
        Assert.Equal(new[] { 2, 4, 3, 1 }, members.ConvertAll(m => m.m_iDataId).ToArray());
        Assert.Equal("公会", members[0].m_iGuildName);
        Assert.Equal(5000, members[3].m_iZhanLi);

        guild.DeleteGuildMemberList(4);
        Assert.Equal(3, guild.GetGuildMemberList().Count);

        // The player's guild arrives with auto-join set in its config slot.
        CG_CmdPacket mine = Packet();
        mine.WriteByte((sbyte)EToClientMsg.MSG_GUILD_COMMAND_MYGUILDINFO_EVENT);
        for (int i = 0; i < 7; i++) { mine.WriteInt(i == 2 ? stMyGuildData.GUILD_VALUE_CONFIG_AUTOADD : 0); }
        for (int i = 0; i < 7; i++) { mine.WriteByte(0); }
        mine.WriteShort(4);
        mine.WriteString("");
        mine.WriteString("");
        mine.WriteString("会长");
        mine.WriteShort(50);
        mine.WriteInt(0);
        mine.WriteByte(1);
        mine.WriteInt(10);
        mine.WriteInt(0);
        mine.WriteByte(0);
        Assert.True(new LoginNetProbe().Receive(1103, mine));

        // The extended guild list carries the player's activity, which must not land in the config.
        CG_CmdPacket look = Packet();
        look.WriteByte((sbyte)EToClientMsg.MSG_GUILD_COMMAND_ALLGUILDINFO_EVENT);
        look.WriteByte(1);
        look.WriteInt(9);
        look.WriteString("别会");
        look.WriteByte(3);
        look.WriteShort(5);
        look.WriteShort(50);
        look.WriteString("甲");
        look.WriteByte(0);
        look.WriteByte(1);
        look.WriteInt(20);
        look.WriteByte(50);
        look.WriteString("");
        look.WriteByte(0);
        look.WriteInt(4);
        Assert.True(new LoginNetProbe().Receive(1103, look));
        Assert.Equal(9, guild.GetGuildList()[0].m_iDataId);
        Assert.Equal(4, guild.GetMyGuildData().m_iHuoyue);
        Assert.True(guild.GetMyGuildData().IsGuildAttr(stMyGuildData.GUILD_ATTR_CONFIG, stMyGuildData.GUILD_VALUE_CONFIG_AUTOADD));
    }

    [Fact]
    public void Guild_RankPermissionsComeFromThePowerTable()
    {
        World();
        // CGameWorld.Init loaded the power table (data/otherdata/attrres/guild/power).
        IcGuildDataManage guild = CGameWorld.GetGuildDataManage();

        int head = (int)EGuildFighting.Head_Of_Team;
        int herald = (int)EGuildFighting.Herald;
        int elite = (int)EGuildFighting.LiangGong;
        Assert.True(guild.BcanUsePower(head, EGuildPower.Guild_Xuanzhan));
        Assert.True(guild.BcanUsePower(herald, EGuildPower.Guild_Kaichu));
        Assert.True(guild.BcanUsePower(elite, EGuildPower.Guild_Zhaoshou));
        Assert.False(guild.BcanUsePower(elite, EGuildPower.Guild_Kaichu));
        Assert.False(guild.BcanUsePower(1, EGuildPower.Guild_Zhaoshou));
        // A rank outside the table has no rights.
        Assert.False(guild.BcanUsePower(9, EGuildPower.Guild_Zhaoshou));
        Assert.Equal("会长", guild.GetCGuildPowerData(head).m_Powername);
    }

    // A ranking row as the ranking window's prefab holds it (IcRankItem and its widgets), inactive.
    static IcRankItem RankRow(string name, GameObject parent)
    {
        GameObject go = Child(name, parent);
        go.SetActive(false);
        IcRankItem row = go.AddComponent<IcRankItem>();
        GameObject portrait = Child("portrait", go);
        portrait.AddComponent<UITexture>();
        portrait.AddComponent<UISprite>();
        SetField(row, "m_hero_bg", portrait);
        SetField(row, "m_rank_bg", Widget<UITexture>("flag", go));
        SetField(row, "m_topBgTex", Widget<UITexture>("top", go));
        SetField(row, "m_junxianSpr", Widget<UISprite>("junxian", go));
        SetField(row, "m_VipSpr", new[] { Widget<UISprite>("vip0", go), Widget<UISprite>("vip1", go) });
        foreach (string part in new[] { "m_guidPart", "m_OtherdPart", "m_VipLvlObj", "m_bgquan" })
            SetField(row, part, Child(part, go));
        foreach (string label in new[] { "m_txt_rank", "m_name", "m_Zhanli", "m_MoneyOrLvl" })
            SetField(row, label, Widget<UILabel>(label, go));
        return row;
    }

    // The ranking window as its prefab wires it; it opens on the level tab.
    static IcRankingPanelManage RankingPanel()
    {
        GameObject go = new GameObject("rankingpanel");
        go.SetActive(false);
        IcRankingPanelManage panel = go.AddComponent<IcRankingPanelManage>();
        GameObject[] tabs = new GameObject[(int)IcRankingPanelManage.Button_Type.BT_Max];
        tabs[0] = Child("tab0", go);
        tabs[1] = Child("tab1", go);
        Widget<UILabel>("Label", tabs[1]);
        SetField(panel, "m_allButtons", tabs);
        SetField(panel, "m_leftBgTex", Widget<UITexture>("left", go));
        SetField(panel, "m_rightBgTex", Widget<UITexture>("right", go));
        SetField(panel, "m_myRank", Widget<UILabel>("myRank", go));
        SetField(panel, "m_RankInfoLab", Widget<UILabel>("rankInfo", go));
        SetField(panel, "m_NoGuildLab", Widget<UILabel>("noGuild", go));
        SetField(panel, "m_RankInfo", Child("info", go));
        SetField(panel, "m_allRanks", Widget<UIGrid>("ranks", go).gameObject);
        SetField(panel, "m_TemplateItem", RankRow("item", go).gameObject);
        IcRankItem mine = RankRow("mine", go);
        mine.gameObject.SetActive(true);
        SetField(panel, "m_myRankItem", mine);
        IcRankingPanelManage.m_iOldRankIndex = -1;
        go.SetActive(true);
        EngineLoop.RunFrames(1);
        return panel;
    }

    // One ranked player as the login server lists them (CRankData.ReadInfo).
    static void WriteRank(CG_CmdPacket p, string name, short level, int zhanli, int phyle, sbyte vip)
    {
        p.WriteShort(1001);
        p.WriteString(name);
        p.WriteShort(level);
        p.WriteInt(50000);
        p.WriteInt(zhanli);
        p.WriteInt(phyle);
        p.WriteByte(vip);
        p.WriteInt(0);
    }

    [Fact]
    public void Rankings_TheServersListFillsTheRowsAndARowAsksForThatPlayer()
    {
        World();
        // The player's own hero (role row 1001), as the map server's login reply makes it.
        CGameWorld.GetRoleManager().InitRole(CGameWorld.MainRole(), 1001);
        CG_CmdPacket sent = CGameWorld.GetApp().LoginNet.BeginWrite();
        IcRankingPanelManage panel = RankingPanel();
        Assert.Same(panel, IcCommonUIManager.Instance.RankingPanelManage);
        // Opening the window asks the login server for the level ranking.
        sent.BeginRead();
        Assert.Equal(1102, sent.ReadShort());
        Assert.Equal(106, sent.ReadSByte());
        Assert.Equal((sbyte)IcRankingPanelManage.PAIHANG_LVL, sent.ReadSByte());

        CG_CmdPacket p = Packet();
        p.WriteByte((sbyte)EToClientMsg.Msg_Keyi_GetMessage);
        p.WriteByte(IcRankingPanelManage.PAIHANG_LVL);
        p.WriteByte(2);
        WriteRank(p, "甲", 45, 9000, 1, 12);
        WriteRank(p, "乙", 40, 7000, 2, 0);
        p.WriteInt(4);          // the player's own place, from 0
        Assert.True(new LoginNetProbe().Receive(2004, p));

        // Ten rows are made; those past the list are hidden.
        Transform ranks = Field<GameObject>(panel, "m_allRanks").transform;
        Assert.Equal(IcRankingPanelManage.LOOK_PAIHANG_MAX, ranks.childCount);
        IcRankItem first = ranks.GetChild(0).GetComponent<IcRankItem>();
        IcRankItem second = ranks.GetChild(1).GetComponent<IcRankItem>();
        Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
        Assert.False(ranks.GetChild(2).gameObject.activeSelf);
        Assert.Equal("1", Field<UILabel>(first, "m_txt_rank").text);
        Assert.Equal("甲(朝廷)", Field<UILabel>(first, "m_name").text);
        Assert.Equal("Lv：[e58500]45[-]", Field<UILabel>(first, "m_MoneyOrLvl").text);
        Assert.Equal("战力：[e58500]9000[-]", Field<UILabel>(first, "m_Zhanli").text);
        // VIP 12: the tens digit in the first sprite.
        UISprite[] vip = Field<UISprite[]>(first, "m_VipSpr");
        Assert.Equal("vip_01", vip[0].spriteName);
        Assert.Equal("vip_02", vip[1].spriteName);
        Assert.Equal("2", Field<UILabel>(second, "m_txt_rank").text);
        Assert.Equal("乙(王国)", Field<UILabel>(second, "m_name").text);
        Assert.False(Field<GameObject>(second, "m_VipLvlObj").activeSelf);
        Assert.Equal("我的排名：5", Field<UILabel>(panel, "m_RankInfoLab").text);

        // Tapping a row's portrait asks the login server for that player's equipment.
        EngineLoop.RunFrames(1);
        sent = CGameWorld.GetApp().LoginNet.BeginWrite();
        GameObject portrait = Field<GameObject>(second, "m_hero_bg");
        UIEventListener.Get(portrait).onClick(portrait);
        sent.BeginRead();
        Assert.Equal(1102, sent.ReadShort());
        Assert.Equal(CmdDefine.CSL_EVENT_PAIHANG_EQUIPBOX, sent.ReadSByte());
        Assert.Equal("乙", sent.ReadString());
        Assert.Equal(40, IcRoleEquipModel.m_ilvl);
        Assert.Equal(7000, IcRoleEquipModel.m_iZhanli);
    }

    [Fact]
    public void LookPlayer_TheLookedAtPlayerIsMadeFromTheServersDataAndShown()
    {
        World();
        IcRoleEquipModel.m_ilvl = 0;
        IcRoleEquipModel.m_iZhanli = 0;
        // The login server's answer to a ranking row's request (IcLookPlayerData.LoadFromDb): the
        // role type and name, the worn items, then level and fighting power.
        CG_CmdPacket p = Packet();
        p.WriteByte((sbyte)EToClientMsg.Msg_FuHaoPaiHangBang);
        p.WriteShort(1001);
        p.WriteString("乙");
        p.WriteShort(1);
        p.WriteInt(301);
        p.WriteShort(0);
        p.WriteShort(11001);    // the Iron Sword (data/otherdata/attrres/item/is_weapon)
        p.WriteShort(0);
        p.WriteShort(0);
        for (int i = 0; i < (int)EAttrType.EATTR_DATA_ATTR_COUNT; i++)
        {
            p.WriteShort(i == (int)EAttrType.EAT_Lvl ? (short)3 : (short)0);
        }
        p.WriteShort(0);        // no extra attributes
        p.WriteShort(40);
        p.WriteInt(7000);
        Assert.True(new LoginNetProbe().Receive(2004, p));

        IcRole look = CGameWorld.GetLookPlayerData().GetPlayer();
        Assert.Same(look, IcCommonUIManager.Instance.mCheckEquipRole);
        Assert.Equal("乙", look.GetName());
        Assert.Equal(1001, look.GetTypeId());
        CIsObject sword = look.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Weapon);
        Assert.Equal(11001, sword.m_oData.m_iID);
        Assert.Equal(3, sword.m_oData.m_attr[(int)EAttrType.EAT_Lvl]);
        Assert.Equal(40, IcRoleEquipModel.m_ilvl);
        Assert.Equal(7000, IcRoleEquipModel.m_iZhanli);

        // The look window opens 0.2 s later.
        Assert.Null(CGameWorld.GetUIManager().GetWindow("lookpanel"));
        Assert.True(EngineLoop.RunUntil(() => CGameWorld.GetUIManager().GetWindow("lookpanel") != null, 10));
    }
}
