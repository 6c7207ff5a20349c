using UnityEngine;
using Xunit;
using static TestWorld;

public class TasksTests
{
    // The scene as start/ builds it, with the message queue that the UI registers; then the game
    // world's Init, as the update panel runs it, loads the tables and makes the main role.
    static IcMessageQueue World()
    {
        Start("tasks_tests_home");
        CGameWorld.MainRole().SetAttr((int)ERoleAttr.ERA_LEVEL, 5);
        return CGameWorld.GetUIManager().MessageQueue;
    }

    static void TaskReply(EToClientMsg msg, short taskId)
    {
        CG_CmdPacket packet = Packet();
        packet.WriteByte((sbyte)msg);
        packet.WriteShort(taskId);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_task, packet));
    }

    static void KillUpdate(short typeId)
    {
        CG_CmdPacket packet = Packet();
        packet.WriteByte((sbyte)TaskUpDateType.ETUT_KillMonUpdateUi);
        packet.WriteShort(typeId);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_update_task, packet));
    }

    [Fact]
    public void Task_AcceptedFromTheServer_CountsKillsAndIsFinishedByTheAward()
    {
        World();
        IcTaskManager tasks = CGameWorld.GetTaskManager();

        TaskReply(EToClientMsg.Msg_Task_Accept, 2);
        IcTask task = tasks.GetNowTaskByIndex(ETaskIndex.Main);
        Assert.Equal(2, task.m_id);
        Assert.Equal(2001, task.m_iKillType[0]);
        Assert.False(task.CheckFinished(3001));

        for (int i = 0; i < 5; i++)
        {
            KillUpdate(2001);
        }
        KillUpdate(2002);
        Assert.Equal(5, task.m_iKillNum[0]);
        Assert.Equal("Wolf:(5/5)", task.GetTaskState());
        Assert.True(tasks.CheckFinished(2, 3001));
        Assert.False(tasks.CheckFinished(2, 3002));

        // The auto fight, as IcPlayer.SetAutoTask makes it, takes up no finished task.
        IcRoleAINew ai = new IcRoleAINew(CGameWorld.MainRole());
        ai.SetTask(task, true);
        Assert.Null(ai.GetNowTask());

        TaskReply(EToClientMsg.Msg_Task_Award, 2);
        Assert.True(tasks.IsTaskHistory(2));
        Assert.True(tasks.GetNowTaskByIndex(ETaskIndex.Main).IsEmpty());
    }

    [Fact]
    public void Task_FullSyncReadsTheHistoryAndSlots_AndOffersFollowTheRules()
    {
        World();
        IcTaskManager tasks = CGameWorld.GetTaskManager();
        CGameWorld.MainRole().SetAttr((int)ERoleAttr.ERA_CAMP, 2);

        // Task 2 needs task 1 first.
        Assert.False(tasks.TryAddTask(2, 3001));
        Assert.True(tasks.TryAddTask(1, 3001));
        Assert.False(tasks.TryAddTask(1, 0));

        CG_CmdPacket packet = Packet();
        packet.WriteByte((sbyte)TaskUpDateType.ETUT_ALL);
        for (int i = 0; i < 32; i++)
        {
            // Tasks 1 and 31: bit 31 makes the word negative.
            packet.WriteInt(i == 0 ? (1 << 1) | (1 << 31) : 0);
        }
        packet.WriteShort(2);
        packet.WriteShort(3);           // kill progress of task 2
        packet.WriteShort(0);           // no side task: no progress follows
        packet.WriteShort(0);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_update_task, packet));

        Assert.True(tasks.IsTaskHistory(1));
        Assert.True(tasks.IsTaskHistory(31));
        Assert.False(tasks.IsTaskHistory(32));
        Assert.Equal(3, tasks.GetNowTask(2).m_iKillNum[0]);
        Assert.Equal(1, tasks.iPhyle);

        // Finished, active, or its slot taken: not offered; the side task 3 is.
        Assert.False(tasks.TryAddTask(1, 3001));
        Assert.False(tasks.TryAddTask(2, 3001));
        Assert.True(tasks.TryAddTask(3, 3001));
        CGameWorld.MainRole().SetAttr((int)ERoleAttr.ERA_LEVEL, 0);
        Assert.False(tasks.TryAddTask(3, 3001));
    }

    [Fact]
    public void TaskDetail_ShowsTheSideTaskWithItsNpcsAndTheScriptedTarget()
    {
        World();
        TaskReply(EToClientMsg.Msg_Task_Accept, 3);

        GameObject go = new GameObject("TaskDetail");
        go.SetActive(false);
        IcTaskDetailPanelManager panel = go.AddComponent<IcTaskDetailPanelManager>();
        UILabel name = Widget<UILabel>("Name");
        UILabel take = Widget<UILabel>("Take");
        UILabel target = Widget<UILabel>("Target");
        SetField(panel, "m_taskName", name);
        SetField(panel, "m_taskTakeNpc", take);
        SetField(panel, "m_taskTarget", target);
        GameObject bgs = new GameObject("bgs");
        bgs.transform.parent = go.transform;
        Widget<UILabel>("lab_title").transform.parent = bgs.transform;
        Widget<UILabel>("lab_Award").transform.parent = bgs.transform;
        go.SetActive(true);
        EngineLoop.RunFrames(1);

        Assert.Equal("Elf Tears", name.text);
        Assert.Equal("接取NPC：Elder", take.text);
        // From otherdata/attrres/task/info/dotype.lua, do-type 3.
        Assert.Equal("任务目标：Collect two Elf Tears.", target.text);
    }

    [Fact]
    public void Guide_StepsAdvanceInsideAGuideThenToTheNextGuide()
    {
        World();
        IcGuideManager guide = CGameWorld.GetGuideManager();
        Assert.True(guide.Load());
        guide.SetId(1);
        guide.KeyId = 0;
        CG_CmdPacket sent = CGameWorld.GetApp().MapNet.BeginWrite();

        guide.SetNextGuide();
        Assert.Equal(1, guide.StGuide.m_iId);
        Assert.Equal("Talk to the Elder", guide.StGuide.m_strDialog);
        Assert.Equal(EGuideStep.EGS_Click_Task_Pathfinding, guide.GuideStep);

        // Guide 1 has no step left: the early chain moves on to guide 2 and reports it.
        guide.SetNextGuide();
        Assert.Equal(2, guide.StGuide.m_iId);
        Assert.Equal(1, (int)guide.GuideStep);
        sent.BeginRead();
        Assert.Equal(CmdDefine.c2r_even, sent.ReadShort());
        Assert.Equal(CmdDefine.CSL_EVEN_YIN_DAO, sent.ReadSByte());
        Assert.Equal(2, sent.ReadInt());

        // Module guides below the early chain's end are not started.
        guide.SetLaterGuide(NewGuideModule.EGM_Task2Finish);
        Assert.False(guide.IsInNewGuide);
    }

    // A new role (level 1, guide progress 0) entering the world (Msg_Ghost_Model) starts guide 0:
    // its step lights the joystick that the main UI window holds, and a drag there ends the step
    // (IcGuideDragUI), which moves on to guide 1 and reports it; guide 1 lights the main city
    // window's task button.
    [Fact]
    public void Guide_ANewRoleStartsOnTheJoystickStepAndADragMovesOn()
    {
        World();
        // The hero enters map 1, which opens the main city window, and the loading window closes.
        CGameWorld.MainRole().InitOfflineMainRole(0);
        CGameWorld.GetSceneManager().ChangeToMap(1);
        Assert.True(EngineLoop.RunUntil(() => !CGameWorld.GetUIManager().IsShowLoading(), 300));
        CGameWorld.MainRole().SetAttr((int)ERoleAttr.ERA_LEVEL, 1);
        // The login screen's main UI window (loadToRoot), with the joystick its prefab holds.
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("loadToRoot/loadToRoot(Clone)") != null, 60));
        GameObject windows = Child("windows", GameObject.Find("loadToRoot/loadToRoot(Clone)"));
        GameObject joy = Child("joy_panel", Child("anchor_bottomLeft", windows));
        joy.AddComponent<IcGuideDragUI>();
        CG_CmdPacket entered = Packet();
        entered.WriteByte((sbyte)EToClientMsg.Msg_Ghost_Model);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_even, entered));

        IcGuideManager guide = CGameWorld.GetGuideManager();
        Assert.True(guide.IsInNewGuide);
        Assert.Equal("Drag the joystick to move", guide.StGuide.m_strDialog);
        Assert.True(EngineLoop.RunUntil(() => joy.layer == CUtil.GuideLayer_0_31, 30));

        CG_CmdPacket sent = CGameWorld.GetApp().MapNet.BeginWrite();
        joy.SendMessage("OnDrag", new Vector2(5f, 0f));
        Assert.Equal(CUtil.UILayer_0_31, joy.layer);
        Assert.Equal("Tap the task to walk to the Elder", guide.StGuide.m_strDialog);
        sent.BeginRead();
        Assert.Equal((short)MSG.MSG_KEYPASS, sent.ReadShort());
        Assert.Equal((sbyte)KeyPassInstance.SYSTEM, sent.ReadSByte());
        Assert.Equal(1, sent.ReadInt());

        // Guide 1 lights the task button of the main city window that map 1 opened, where its
        // prefab holds it.
        GameObject accept = Child("accept", Child("uipa", Child("left_anchor",
            Child("infos", GameObject.Find("maincityPanel/maincityPanel(Clone)")))));
        Assert.True(EngineLoop.RunUntil(() => accept.layer == CUtil.GuideLayer_0_31, 60));
    }

    [Fact]
    public void Activity_TableLoadsOnDemand_AndTheBadgeFollowsTheDayCounter()
    {
        World();
        IcActiiveDateManage active = CGameWorld.GetActiveDataManage();
        Assert.Equal(2, active.ActiveInfoListCount());
        // Found by its place in the list (the order column).
        IcActiiveDateManage.CActiveInfodata trial = active.FindActiveInfo(1);
        Assert.Equal("Breakthrough", trial.m_activeName);
        Assert.Equal(3001, trial.m_iAwards[0].m_iItemId);

        CbuttonInfo button = new GameObject("ActiveButton").AddComponent<CbuttonInfo>();
        button.m_NameLab = Widget<UILabel>("Name");
        button.m_bgleft = Widget<UITexture>("Left");
        UISprite remind = Widget<UISprite>("Remind");
        button.m_remind = remind;
        GameObject mind = remind.gameObject;

        // Activity 9 shows while digit 2 of the script day counter is left; level 10 opens it.
        CGameWorld.MainRole().SetSaveAttr((int)enumEVENTTYPE.EVENT_MONSTER, 100);
        CGameWorld.MainRole().SetAttr((int)ERoleAttr.ERA_LEVEL, 10);
        button.GetActiveInfo(trial, true);
        Assert.True(mind.activeSelf);
        CGameWorld.MainRole().SetSaveAttr((int)enumEVENTTYPE.EVENT_MONSTER, 0);
        button.GetActiveInfo(trial, true);
        Assert.False(mind.activeSelf);
        CGameWorld.MainRole().SetSaveAttr((int)enumEVENTTYPE.EVENT_MONSTER, 100);
        CGameWorld.MainRole().SetAttr((int)ERoleAttr.ERA_LEVEL, 9);
        button.GetActiveInfo(trial, true);
        Assert.False(mind.activeSelf);
    }

    static CG_CmdPacket HuoYueReply(EToClientMsg msg)
    {
        CG_CmdPacket packet = Packet();
        packet.WriteByte((sbyte)msg);
        return packet;
    }

    // The activity rows (huoyue.txt) and achievements (chengjiu.txt): the first open activity
    // that is not done is the one shown; an achievement the server reports done is claimed.
    [Fact]
    public void HuoYue_TheNextActivityShows_AndADoneAchievementIsClaimed()
    {
        World();
        IcHuoYueDataManage data = CGameWorld.GetHuoYueData();
        MapNetProbe net = new MapNetProbe();
        int done;
        Assert.Equal("日常任务", data.GetNowHuoYue(out done).m_strName);
        // 30 points, no box taken, one activity: type 1 done 5 times.
        CG_CmdPacket all = HuoYueReply(EToClientMsg.Msg_Huoyue_SendAllHuoyueInfo);
        all.WriteInt(30);
        all.WriteInt(0);
        all.WriteShort(1);
        all.WriteShort(1);
        all.WriteInt(5);
        Assert.True(net.Receive(CmdDefine.r2c_chengjiu, all));
        Assert.Equal("击杀怪物", data.GetNowHuoYue(out done).m_strName);

        // One achievement: 101 done once, not claimed.
        CG_CmdPacket init = HuoYueReply(EToClientMsg.Msg_Huoyue_InitHuoyueDefine);
        init.WriteShort(1);
        init.WriteShort(101);
        init.WriteInt(1);
        init.WriteByte(0);
        Assert.True(net.Receive(CmdDefine.r2c_chengjiu, init));
        Assert.Equal("初出茅庐", data.FindAchievement(101).m_strName);
        Assert.Equal("野狼", data.FindAchievement(701).m_TypeName[0]);
        CG_CmdPacket sent = CGameWorld.GetApp().MapNet.BeginWrite();
        data.GetCjAward(101);
        sent.BeginRead();
        Assert.Equal(CmdDefine.c2r_chengjiu, sent.ReadShort());
        Assert.Equal((sbyte)EToClientMsg.Msg_Huoyue_ChengjiuFinishDegree_OK, sent.ReadSByte());
        Assert.Equal(101, sent.ReadShort());
        CG_CmdPacket ok = HuoYueReply(EToClientMsg.Msg_Huoyue_ChengjiuFinishDegree_OK);
        ok.WriteByte((sbyte)EToClientMsg.Msg_Sys_OK);
        ok.WriteShort(101);
        Assert.True(net.Receive(CmdDefine.r2c_chengjiu, ok));
        Assert.Equal(1, data.FindGetAchievement(101).m_istate);
    }

    static IcIndividualWelfare WelfareRow()
    {
        GameObject go = new GameObject("WelfareRow");
        go.SetActive(false);
        IcIndividualWelfare row = go.AddComponent<IcIndividualWelfare>();
        row.m_name = Widget<UILabel>("Name");
        row.m_grid = Widget<UIGrid>("Grid");
        row.m_button = new GameObject("Button");
        row.m_buttonLabel = Widget<UILabel>("ButtonLabel");
        row.m_buttonSprite = Widget<UISprite>("ButtonSprite");
        row.m_obj = new GameObject("Done");
        for (int i = 0; i < row.m_label.Length; i++)
        {
            row.m_label[i] = Widget<UILabel>("Label" + i);
        }
        SetField(row, "m_qiangHuaBtnEffectParent", new GameObject("Effect"));
        go.SetActive(true);
        EngineLoop.RunFrames(1);
        return row;
    }

    [Fact]
    public void Welfare_DailySignIn_RowStateFollowsTheSaveAttributes_AndClaimsTheDay()
    {
        IcMessageQueue queue = World();
        IcPlayer player = CGameWorld.MainRole();
        // Signed in on two days; day 1 already claimed (bit n is day n).
        player.SetSaveAttr((int)EPlayerSaveAttr.EPSA_LoginDay, 2);
        player.SetSaveAttr((int)EPlayerSaveAttr.EPSA_DayBitMask, 1 << 1);
        stDayAward[] days = CGameWorld.GetItemManager().m_pDayAwardList;
        int login = player.GetSaveAttr((int)EPlayerSaveAttr.EPSA_LoginDay) % 100;

        IcIndividualWelfare[] rows = new IcIndividualWelfare[3];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = WelfareRow();
            // As the welfare window fills its day tab (IcWelfare.Valuation).
            rows[i].Valuation(i, Welfare.Welfare_DAY, "day", new int[0], new int[0], i < login, player.IsDayAward(i + 1));
        }
        Assert.Equal(1, days[0].m_iAwardType[0]);
        Assert.Equal("button_hui", rows[0].m_buttonSprite.spriteName);
        Assert.Equal("icon_006", rows[1].m_buttonSprite.spriteName);
        Assert.Equal("button_hui", rows[2].m_buttonSprite.spriteName);

        // A grey row only says so; the open one asks for its day (1-based).
        int before = queue.GetMessageCount();
        UIEventListener.Get(rows[2].m_button, 0).onClickIndex(rows[2].m_button, 0);
        Assert.Equal(before + 1, queue.GetMessageCount());

        CG_CmdPacket sent = CGameWorld.GetApp().MapNet.BeginWrite();
        UIEventListener.Get(rows[1].m_button, 0).onClickIndex(rows[1].m_button, 0);
        sent.BeginRead();
        Assert.Equal((short)CMD_MODULE.CMD_MDL_WELFARE, sent.ReadShort());
        Assert.Equal((sbyte)WELFARE_PROTOCOL.SIGN_AWARD, sent.ReadSByte());
        Assert.Equal(2, sent.ReadSByte());
        Assert.Equal(before + 1, queue.GetMessageCount());
    }

    static IcChongzhiManager RechargePanel()
    {
        GameObject go = new GameObject("ChargePanel");
        go.SetActive(false);
        IcChongzhiManager panel = go.AddComponent<IcChongzhiManager>();
        SetField(panel, "m_myVip_fillRate", Widget<UILabel>("FillRate"));
        SetField(panel, "m_vip_progress", Widget<UISlider>("Progress"));
        SetField(panel, "m_myVip_root", new GameObject("MyVip"));
        SetField(panel, "m_myVip_num0", Widget<UISprite>("MyVip0"));
        SetField(panel, "m_myVip_num1", Widget<UISprite>("MyVip1"));
        SetField(panel, "m_toVip_text", Widget<UILabel>("ToVip"));
        SetField(panel, "m_toVip_root", new GameObject("ToVipRoot").transform);
        SetField(panel, "m_toVip_num0", Widget<UISprite>("ToVip0"));
        SetField(panel, "m_toVip_num1", Widget<UISprite>("ToVip1"));
        SetField(panel, "m_toVip_tip", Widget<UILabel>("ToVipTip"));
        SetField(panel, "m_charge_items", new GameObject("ChargeItems"));
        return panel;
    }

    [Fact]
    public void Vip_TheNextLevelIsReadFromTheVipTable_AndLevel15IsTheTop()
    {
        World();
        CGameWorld.MainRole().m_iVipLvl = 11;
        IcChongzhiManager panel = RechargePanel();
        panel.gameObject.SetActive(true);

        Assert.Equal("num_1", Field<UISprite>(panel, "m_myVip_num0").spriteName);
        Assert.Equal("num_1", Field<UISprite>(panel, "m_myVip_num1").spriteName);
        // vippower.txt: level 12 needs 1200.
        Assert.Equal("0/1200", Field<UILabel>(panel, "m_myVip_fillRate").text);
        Assert.Equal("num_2", Field<UISprite>(panel, "m_toVip_num1").spriteName);
        Assert.Equal("再充值1200钻石", Field<UILabel>(panel, "m_toVip_text").text);

        CGameWorld.MainRole().m_iVipLvl = 15;
        panel.UpdateCharge();
        Assert.Equal(1f, Field<UISlider>(panel, "m_vip_progress").value);
        Assert.False(Field<Transform>(panel, "m_toVip_root").gameObject.activeSelf);
        Assert.Equal("已达到最高VIP等级", Field<UILabel>(panel, "m_toVip_text").text);
    }
}
