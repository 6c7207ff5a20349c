/*
 * Exposes UI, task, role and item operations to Lua scripts as a library of static functions
 * registered through OpenLib. Each function follows the Lua C-function convention: it reads
 * arguments from the stack by position, calls into global game singletons, pushes any results and
 * returns how many it pushed. Most functions act only when the argument count, and often the
 * argument types, match exactly; otherwise they do nothing or push a placeholder such as "0", an
 * empty string, 0 or -1. The only state kept here is the last command id, which dy_PlayDemo uses
 * to skip repeats.
 */
using System;
using UniLua;
using UnityEngine;

public static class IcLuaUILib
{
    public const string LIB_NAME = "IcUILua";
    /// <summary>
    /// Id of the last command run by dy_PlayDemo; a call with the same id is ignored. It starts at
    /// 0, so a first request for id 0 is ignored too. Nothing in this class resets it.
    /// </summary>
    public static int m_iOldCmdId = 0;

    /// <summary>
    /// Scripts call these functions by the names listed here, so renaming an entry breaks any
    /// script that uses the old name.
    /// </summary>
    public static int OpenLib(ILuaState lua)
    {
        var funcs = new NameFuncPair[]{
            new NameFuncPair("IntoMap", IntoMap),
            new NameFuncPair("GetRoleId", GetRoleId),
            new NameFuncPair("GetMapSelection", GetMapSelection),
            new NameFuncPair("GetNpcSelection", GetNpcSelection),
            new NameFuncPair("ShowSysMessage", ShowSysMessage),
            new NameFuncPair("ExecCmd", ExecCmd),
            new NameFuncPair("ShowMessageQueue", ShowMessageQueue),

            new NameFuncPair("ChangeRolePos", ChangeRolePos),

            new NameFuncPair("HuoDongResult", HuoDongResult),

            new NameFuncPair("dy_GetPlayerName", dy_GetPlayerName),
            new NameFuncPair("dy_DoNpcTalk", dy_DoNpcTalk),
            new NameFuncPair("dy_NpcSayTop", dy_NpcSayTop),
            new NameFuncPair("dy_UiTaskMiaoSu", dy_UiTaskMiaoSu),
            new NameFuncPair("dy_DoRuleHandle", dy_DoRuleHandle),

            new NameFuncPair("dy_GetNpcTalkType", dy_GetNpcTalkType),
            new NameFuncPair("dy_StartTaskReading", dy_StartTaskReading),
            new NameFuncPair("dy_SendNpcScript", dy_SendNpcScript),

            new NameFuncPair("dy_GetCreName", dy_GetCreName),
            new NameFuncPair("dy_GetCreGuildName", dy_GetCreGuildName),
            new NameFuncPair("dy_ExecFileFromBag", dy_ExecFileFromBag),

            new NameFuncPair("dy_GetPlayerBase", dy_GetPlayerBase),
            new NameFuncPair("dy_SetNpcTalkInfo", dy_SetNpcTalkInfo),

            new NameFuncPair("dy_GetItemName", dy_GetItemName),
            new NameFuncPair("dy_GetTypeNpcName", dy_GetTypeNpcName),
            new NameFuncPair("dy_TypeNpcName", dy_TypeNpcName),
            new NameFuncPair("dy_GetItemCount", dy_GetItemCount),
            new NameFuncPair("dy_Rand", dy_Rand),
            new NameFuncPair("dy_PlayDemo", dy_PlayDemo),
        };
        // L_NewLib leaves the new table on the Lua stack, and returning 1 hands that table back as
        // the library value.
        lua.L_NewLib(funcs);
        return 1;
    }

    public static int GetRoleId(ILuaState lua)
    {
        // Reads the global script role without a null check and pushes its type id as the single
        // result.
        int select = CGameWorld.g_ScriptRole.GetTypeId();

        lua.PushInteger(select);
        return 1;
    }

    
    public static int GetMapSelection(ILuaState lua)
    { 
        if (lua.GetTop() == 2 && lua.IsString(2))
        {
        }

        return 0;
    }

    public static int HuoDongResult(ILuaState lua)
    {

        // Goes on only when IcLuaEngine.GetLuaNum accepts two numbers; the values are then read
        // back by index through GetLuaIntNum, 0 for the id and 1 for the reward index.
        if (IcLuaEngine.GetLuaNum(lua, 2))
        {
            int id  = IcLuaEngine.GetLuaIntNum(0);
            int rewartyIndex = IcLuaEngine.GetLuaIntNum(1);

            IcCommonUIManager.Instance.ShowResultId(id , rewartyIndex);
        }

        return 1;
     } 
    

    public static int IntoMap(ILuaState lua)
    {
        return 0;
    }

    public static int GetNpcSelection(ILuaState lua) 
	{
        // While the world map panel is open the request is dropped, so no other window opens over
        // it.
        if (CGameWorld.GetUIManager().IsHasWindow("worldmappanel"))
        {
            return 0;
        }

        // Exactly two arguments are required, and only the second, the window name, is used; the
        // window opens and a sound plays together.
        if (lua.GetTop() == 2 && lua.IsString(2))
        {
            string windowName = lua.ToString(2);
            IcCommonUIManager.Instance.OpenWindow(windowName, false, true);
            IcAudioSystem.Instance.PlaySound("openwin.wav", 1, false);
        }

        return 0; 
    }

	public static int ShowSysMessage(ILuaState lua)
	{
        if (lua.GetTop() == 1 && lua.IsString(1))
        {
            string tempMessage = lua.ToString(1);

            IcMessageQueue.PushMessage(tempMessage);
        }

        return 0;
	}

    public static int ExecCmd(ILuaState lua) 
	{
        if (lua.GetTop() == 1 && lua.IsString(1))
        {
            string strCmd = lua.ToString(1);
            // The command string goes through the game handler's SendChat with the value 5 and is
            // also echoed into the local message queue.
            CGameWorld.GetGameHandler().SendChat(5, strCmd, null);
            IcMessageQueue.PushMessage(strCmd);
        }

        return 0; 
    }

    public static int ShowMessageQueue(ILuaState lua)
	{
        if (lua.GetTop() == 1 && lua.IsString(1))
        {
            string msg = lua.ToString(1);
            IcMessageQueue.PushMessage(msg);
        }

        return 0;
	}

    public static int ChangeRolePos(ILuaState lua) 
	{
        if (lua.GetTop() == 2)
        {
            // Only x and y come from Lua, read as integers, and the current z is kept: (10, 20)
            // moves a role standing at z 3 to (10, 20, 3).
            Vector3 mainPos = CGameWorld.FightRole().GetPosition();

            int posX = lua.ToInteger(1);
            int posY = lua.ToInteger(2);

            CGameWorld.FightRole().SetPosition(new Vector3(posX, posY, mainPos.z));
        }

        return 0; 
    }

    public static int dy_GetPlayerName(ILuaState lua)
    {
        string selectName = CGameWorld.FightRole().GetName();
        lua.PushString(selectName);
        return 1;
    }

    public static int dy_GetCreGuildName(ILuaState lua)
    {
        // "0" is pushed when no NPC is selected, so scripts must compare against that string
        // instead of testing for nil.
        string guilidName = "0";

        if (CGameWorld.GetTaskManager().NowSelectNpc != null)
        {
            guilidName = CGameWorld.GetTaskManager().NowSelectNpc.guildName;
        }

        lua.PushString(guilidName);
        return 1;
    }

    public static int dy_GetCreName(ILuaState lua)
    {
        // Same "0" placeholder as the guild name when no NPC is selected.
        string selectName = "0";

        if(CGameWorld.GetTaskManager().NowSelectNpc != null)
        {
            selectName = CGameWorld.GetTaskManager().NowSelectNpc.GetName();
        }

        lua.PushString(selectName);
        return 1;
    }

    /// <summary>
    /// 头顶说话
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int dy_NpcSayTop(ILuaState lua)
    {
        if (lua.GetTop() == 1 && lua.IsString(1))
        {
            string showMsg = lua.ToString(1);
            // The text is discarded when NowSayTopNpc is null.
            if (CGameWorld.GetTaskManager().NowSayTopNpc != null)
            {
                CGameWorld.GetTaskManager().NowSayTopNpc.UpdateHudDialog(0, showMsg);
            }
        }

        return 0;
    }


    public static int dy_UiTaskMiaoSu(ILuaState lua)
    {
        if (lua.GetTop() == 1 && lua.IsString(1))
        {
            string showMsg = lua.ToString(1);
            // The description is discarded when MainCityManage is null.
            if (IcCommonUIManager.Instance.MainCityManage != null)
            {
                IcCommonUIManager.Instance.MainCityManage.SetTaskMiaoshu(showMsg);
            }
        }

        return 0;
    }



    /// <summary>
    /// 对话内容中的 A[{name,gui}]B
    /// 1NPCID，2说明文字 3打开窗口GUI 4类型
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int dy_DoNpcTalk(ILuaState lua)
    {
        // All four arguments must pass IsString, yet arguments 1 and 4 are read back with
        // ToInteger, so they must be numbers or numeric strings.
        if (lua.GetTop() == 4 && lua.IsString(1) && lua.IsString(2) && lua.IsString(3) && lua.IsString(4))
        {
            int npcId     = lua.ToInteger(1);//NPCid
            string content   = lua.ToString(2);
            string windowName = lua.ToString(3);//窗口名
            int type          = lua.ToInteger(4);//类型 1000表示剧情对话 1032 跑商领取界面

            // The NPC id is stored before any branch runs, so it is updated even when the call
            // only goes back.
            IcWarehouse.m_npcId = npcId;
            //结束
            if (type == 2)
            {
                if (IcCommonUIManager.Instance != null)
                {
                    IcCommonUIManager.Instance.GoBack();
                }

                return 0;
            }

            // Types 1000 to 1999 go to RunSprite and return. If the UI manager instance is null,
            // this branch does not return and execution continues to the window handling below.
            if (type >= 1000 && type < 2000 )
            {
                if (IcCommonUIManager.Instance != null)
                {
                    IcCommonUIManager.Instance.RunSprite(type, npcId);
                    return 0;
                }
            }
            else if (type >= 2000 && type < 9999) //跑商
            {
                // For types 2000 to 9998, entry 1 of the current task list is checked: type 3000
                // is refused with a tip while that task has a positive id. Otherwise the type,
                // text and NPC id go to ShowQueueMessage.
                var task = CGameWorld.GetTaskManager().m_nowTasks[1];

                if (task != null && task.m_id > 0 && type == 3000)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_LuaUI_2"));
                    return 0;
                }


                if (IcCommonUIManager.Instance != null)
                {
                    IcCommonUIManager.Instance.ShowQueueMessage(type, content, npcId);
                    return 0;
                }
            }

            // A window name of "0" means no window: non-empty content becomes the task dialog text
            // and the task dialog panel opens, while empty content does nothing.
            if (windowName == "0")
            {
                if (!string.IsNullOrEmpty(content))
                {
                    CGameWorld.GetUIDataManager().m_strTaskDialog = content;
                    IcCommonUIManager.Instance.OpenWindow("taskdialogpanel", false, true);
                }
            }
            else
            {
                if (windowName == "paoshangpanel" || windowName == "paoshangSellpanel")
                {
                    // Uses task 901's day index minus one, so a day index of 3 queries
                    // GetDoEven(9, 2), and a result below 1 ends the call without opening the
                    // window. A day index of 0 skips this check.
                    int pstype = 901;
                    var pstask = CGameWorld.GetTaskManager().m_allTasks[pstype];
                    if (pstype > 800 && pstask != null && pstask.m_iDayIndex > 0)
                    {
                        int dayindex = pstask.m_iDayIndex - 1;
                        int dayType = 9;
                        int didt = CGameWorld.MainRole().GetDoEven(dayType, dayindex);
                        if (didt < 1)
                        {
                            return 0;
                        }
                    }


                    int psCoinType = 0;
                    // IsPaoShangTask must succeed to continue, and its out value becomes the item
                    // manager's coin type before the window opens.
                    if (!CGameWorld.GetTaskManager().IsPaoShangTask(out psCoinType))
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_LuaUI_1"));
                        return 0;
                    }
                    CGameWorld.GetItemManager().m_iPaoShangCoinType = psCoinType;
                }

                if (windowName == "CaiquanActive")
                {
                    IcCommonUIManager.Instance.m_iCaiquanNeed = type;
                }

                IcCommonUIManager.Instance.OpenWindow(windowName, false, true);
                // Only types above 10 are recorded as the current active id, so a type of 5 opens
                // the window and leaves that id unchanged.
                if (type > 10)
                {
                    CGameWorld.GetActiveDataManage().m_iNowActiveId = type;
                }

                if (!string.IsNullOrEmpty(content))
                {
                    IcCommonUIManager.Instance.m_StrNpcTalk = content;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// dy_DoRuleHandle(vipType,tips)
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int dy_DoRuleHandle(ILuaState lua)
    {
        // Both arguments must pass IsString and the text must be non-empty. The first argument's
        // integer value then picks one target in the order below, and each matched range returns
        // even when its target UI is absent.
        if (lua.GetTop() == 2 && lua.IsString(1) && lua.IsString(2))
        {
            string tips = lua.ToString(2);

            if (!string.IsNullOrEmpty(tips))
            {
                if (lua.ToInteger(1) >= 7 && lua.ToInteger(1) <= 21)
                {
                    if (IcVIPprivilege.Instance)
                    {
                        IcVIPprivilege.Instance.SetVipTeQuan(tips);

                    }
                    return 0;
                }

                if (lua.ToInteger(1) >= 999 && lua.ToInteger(1) <= 1005)
                {
                    if (IcUiShowBossTasK.Instance)
                    {
                        IcUiShowBossTasK.Instance.SetVipTeQuan(tips);

                    }
                    return 0;
                }

                if (lua.ToInteger(1) >= 7000 && lua.ToInteger(1) <= 9000)
                {
                    if (IcCommonUIManager.Instance.IcachievementMange != null)
                    {
                        IcCommonUIManager.Instance.IcachievementMange.GetStr(tips);
                    }
                    if (IcCommonUIManager.Instance.CjTishiMange != null)
                    {
                        IcCommonUIManager.Instance.CjTishiMange.GetStr(tips);
                    }
                    return 0;
                }

                if (lua.ToInteger(1) >= 10000 && lua.ToInteger(1) <= 10010)
                {
                    if (IcLoading.Instance != null)
                    {
                        IcLoading.Instance.GetStr(tips);
                    }
                    return 0;
                }
                // 副魔PK规则界面显示
                if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
                {
                    // Outside the numbered ranges, an existing m_fuMoPKBetUIManager takes the
                    // text, and the generic rule window is not used.
                    IcCommonUIManager.Instance.m_fuMoPKBetUIManager.GetZouShiPanel().SetRuleConent(tips);
                    return 0;
                }

                // Fallback: the text and a title go into IcRule's static fields before the window
                // is opened or reopened. A first argument of 20001 picks TextSuitIntro; 15000
                // picks TextBtnRules.
                IcRule.guizeStr = tips;

                if (lua.ToInteger(1) > 20000)
                {
                    IcRule.m_titleStr = Language.Get("TextSuitIntro");
                }
                else
                {
                    IcRule.m_titleStr = Language.Get("TextBtnRules");
                }


                // With no IcRule instance, RuleUI is opened through the UI manager; otherwise the
                // existing one is reactivated and Open is called again.
                if (!IcRule.Instance)
                {
                    IcCommonUIManager.Instance.OpenWindow("RuleUI", false, true);
                }
                else
                {
                    IcRule.Instance.gameObject.SetActive(true);
                    IcRule.Instance.Open();
                }
            }

        }

        return 0;
    }



    /// <summary>
    /// 手动选择点击了 任务
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int dy_GetNpcTalkType(ILuaState lua)
    {
        // Pushes two results, type then task id, which the Lua caller receives as two return
        // values.
        int type = CGameWorld.GetUIDataManager().m_iDoTaskType;
        int taskId = CGameWorld.GetUIDataManager().m_iDoTaskId;

        lua.PushInteger(type);
        lua.PushInteger(taskId);

        return 2;
    }


    public static int dy_SendNpcScript(ILuaState lua)
    {
        if (lua.GetTop() == 1)
        {
            int scriptId = lua.ToInteger(1);
            if (CGameWorld.GetTaskManager().NowSelectNpc != null)
            {
                // Registers the script id as a reading task for the selected NPC's id and records
                // that NPC as MainCityManage's selected role; with no selected NPC nothing
                // happens.
                CGameWorld.GetTaskManager().AddReadingTask(scriptId, CGameWorld.GetTaskManager().NowSelectNpc.m_iId);
                IcCommonUIManager.Instance.MainCityManage.m_pSelRole = CGameWorld.GetTaskManager().NowSelectNpc;
            }
        }

        return 0;
    }

    public static int dy_StartTaskReading(ILuaState lua)
    {
        int popType = 0;
        bool isOpenDialog = false;
        // One argument sets only popType. Two set popType, and open the dialog only when the
        // second equals 1. Any other count keeps 0 and false, and the call still goes ahead.
        if (lua.GetTop() == 1)
        {
            popType = lua.ToInteger(1);
        }

        if (lua.GetTop() == 2)
        {
            popType = lua.ToInteger(1);
            isOpenDialog = lua.ToInteger(2) == 1;
        }

        if (IcCommonUIManager.Instance.MainCityManage != null)
        {
            // NowSelectNpc is passed as it is, even when it is null.
            IcCommonUIManager.Instance.MainCityManage.StartTaskReading(
                CGameWorld.GetTaskManager().NowSelectNpc, isOpenDialog, popType);
        }

        return 0;
    }

    public static int dy_GetPlayerBase(ILuaState lua)
    {
        if (lua.GetTop() == 1)
        {
            int getType = lua.ToInteger(1);
            // The index must be from 0 to ERA_COUNT minus one. A bad index or argument count
            // pushes -1, the value scripts must test for failure.
            if (getType >= 0 && getType < (int)ERoleAttr.ERA_COUNT)
            {
                int attrValue = CGameWorld.FightRole().GetAttr(getType);
                lua.PushInteger(attrValue);
                return 1;
            }
        }

        lua.PushInteger(-1);
        return 1;
    }


    public static int dy_SetNpcTalkInfo(ILuaState lua)
    {
        // Two arguments are required, but only the second is used.
        if (lua.GetTop() == 2 && lua.IsString(2))
        {
            string tips = lua.ToString(2);
            CGameWorld.GetUIDataManager().m_strTaskDialog = tips;
        }

        return 0;
    }

    public static int dy_ExecFileFromBag(ILuaState lua)
    {
        if (lua.GetTop() == 1 && lua.IsString(1))
        {
            string fileName = lua.ToString(1);
            // Runs the Lua file named by the script through IcLuaEngine.
            IcLuaEngine.ExecLuaFile(fileName);
        }

        return 0;
    }

    public static int dy_GetItemName(ILuaState lua)
    {
        // An unknown item or a wrong argument count pushes an empty string, not the "0" the NPC
        // name functions use.
        string selectName = string.Empty;

        if (lua.GetTop() == 1)
        {
            int itemId = lua.ToInteger(1);
            CIsItem tempItem = CGameWorld.GetItemManager().Search(itemId);
            if (tempItem != null)
            {
                selectName = tempItem.QualityName;
            }
        }

        lua.PushString(selectName);
        return 1;
    }

    public static int dy_GetTypeNpcName(ILuaState lua)
    {
        string selectName = "0";
        if (lua.GetTop() == 1)
        {
            int npcType = lua.ToInteger(1);
            IcRoleInfo tempInfo = CGameWorld.GetRoleManager().FindCreatureTP(npcType);
            if (tempInfo != null)
            {
                selectName = tempInfo.QualityName;
            }
        }
        else if (lua.GetTop() == 2)
        {
            int npcType = lua.ToInteger(1);
            int type = lua.ToInteger(2);

            // With two arguments, the second type replaces the first when the fight role's
            // ERA_KILLED attribute is above 1. For example, (100, 200) looks up 200 when that
            // value is 2, and 100 when it is 1.
            int evilType = CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_KILLED);
            if (evilType > 1)
            {
                npcType = type;
            }

            IcRoleInfo tempInfo = CGameWorld.GetRoleManager().FindCreatureTP(npcType);
            if (tempInfo != null)
            {
                selectName = tempInfo.QualityName;
            }
        }
        lua.PushString(selectName);
        return 1;
    }

    /// <summary>
    /// Same lookup and type substitution as dy_GetTypeNpcName, but pushes GetName instead of
    /// QualityName.
    /// </summary>
    public static int dy_TypeNpcName(ILuaState lua)
    {
        string selectName = "0";
        if (lua.GetTop() == 1)
        {
            int npcType = lua.ToInteger(1);
            IcRoleInfo tempInfo = CGameWorld.GetRoleManager().FindCreatureTP(npcType);
            if (tempInfo != null)
            {
                selectName = tempInfo.GetName();
            }
        }
        else if (lua.GetTop() == 2) 
        {
            int npcType = lua.ToInteger(1);
            int type = lua.ToInteger(2);

            int evilType = CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_KILLED);
            if (evilType > 1)
            {
                npcType = type;
            }

            IcRoleInfo tempInfo = CGameWorld.GetRoleManager().FindCreatureTP(npcType);
            if (tempInfo != null)
            {
                selectName = tempInfo.GetName();
            }
        }
        lua.PushString(selectName);
        return 1;
    }

    /// <summary>
    /// 开始播放动画
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int dy_PlayDemo(ILuaState lua)
    {
        if (lua.GetTop() == 1)
        {
            int id = lua.ToInteger(1);
            if (m_iOldCmdId == id)
            {
                return 0;
            }

            // A new id is stored before the command runs.
            m_iOldCmdId = id;

            // The city chat window is removed and the current map type's window state is set
            // before the command is looked up by id and executed.
            IcCommonUIManager.Instance.DeleteWindow("citychat", true);
            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
            
            IcCmdParser.instance.Excecute(IcCmdDatabase.instance.QueryCmd(id));
        }

        return 0;
    }

    public static int dy_Rand(ILuaState lua)
    {
        int ret = 0;
        if (lua.GetTop() == 1)
        {
            int type = lua.ToInteger(1);
            // Random.Range with integer bounds excludes the upper bound, so 6 yields 0 to 5. With
            // no argument or a wrong count the result is 0.
            ret = UnityEngine.Random.Range(0, type);
        }

        lua.PushInteger(ret);
        return 1;

    }

    public static int dy_GetItemCount(ILuaState lua)
    {
        int ret = 0;
        if (lua.GetTop() == 1)
        {
            int type = lua.ToInteger(1);

            // 0 is pushed when the main role has no backpack or the argument count is wrong.
            CIsContainer tempBack = CGameWorld.MainRole().GetBackPack();
            if (tempBack != null)
            {
                ret = tempBack.Count(type);
            }
        }

        lua.PushInteger(ret);
        return 1;
    }
}
