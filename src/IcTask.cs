/*
 * Holds one task's definition and the player's progress on it, and answers what the task logic and
 * UI ask about it. Goals are chosen by bits in m_type: 4 for a kill goal, the mask 24 for an item
 * goal, 512 for an open-UI goal, and 1 for a goal that is done once the end NPC is reached.
 * Progress comes in through ReadInfo and KillEnemy. GetTaskState and CheckFinished then read it,
 * and item progress is counted live from the main role's pack. Ids above 800 read extra goal
 * fields from packets and scale their money and experience awards by the main role's level.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using UnityEngine;

public class IcTask
{
    /// <summary>
    /// Task ids with a meaning of their own: the merchant task, and the marker the main city puts
    /// in the side task row for the activity entry (above every valid task id).
    /// </summary>
    public enum ETaskConfig
    {
        ETaskConfig_Mine = IcTaskManager.PAOSHANGTASKID,
        ETaskConfig_HuoYue = 1024,
    }

    /// <summary>
    /// True if any bit of the given mask is set in m_type. For example, m_type 12 passes IsType(4)
    /// and IsType(24), because 12 &amp; 24 = 8.
    /// </summary>
    public bool IsType(int type)
    {
        return (this.m_type & type) != 0;
    }

    public bool IsEmpty()
    {
        // Ids below 1 mark an unused slot, so this is true after ClearAllData sets the id to 0.
        return this.m_id < 1;
    }

    /// <summary>
    /// Resets the id, goals, progress and rewards so that IsEmpty returns true. The map
    /// coordinates, the flight and demo fields, the day index and the m_iMetierAward arrays keep
    /// their values.
    /// </summary>
    public void ClearAllData()
    {
        this.m_id = 0;
        this.m_name = string.Empty;
        this.m_category = 0;
        this.m_type = 0;
        this.m_level = 0;
        this.m_requireTask = 0;
        this.m_mapId = 0;
        this.m_bFail = false;
        this.m_awardExp = 0;
        this.m_awardMoney = 0;
        this.m_bMysteriousTask = false;
        // The loop bounds match the array sizes: 2 for the NPC arrays and 1 for the goal and award
        // arrays.
        for (int i = 0; i < 2; i++)
        {
            this.m_iStartNpc[i] = 0;
            this.m_iOverNpc[i] = 0;
        }
        for (int i = 0; i < 1; i++)
        {
            this.m_iKillCount[i] = 0;
            this.m_iKillType[i] = 0;
            this.m_iKillNum[i] = 0;
            this.m_iItemType[i] = 0;
            this.m_iItemCount[i] = 0;
            this.m_awardItemId[i] = 0;
            this.m_awardItemCount[i] = 0;
        }
    }

    /// <summary>
    /// Copies the fields one by one and copies the array contents into this task's own arrays, so
    /// the two tasks never share an array instance. A null source leaves this task as it was.
    /// </summary>
    public void Copy(IcTask task)
    {
        if (task == null)
        {
            return;
        }
        this.m_id = task.m_id;
        this.m_name = task.m_name;
        this.m_category = task.m_category;
        this.m_type = task.m_type;
        this.m_level = task.m_level;
        this.m_bFly = task.m_bFly;
        this.m_requireTask = task.m_requireTask;
        this.m_mapId = task.m_mapId;
        this.m_mapX = task.m_mapX;
        this.m_mapY = task.m_mapY;
        this.m_bFail = task.m_bFail;
        this.m_iMapIdXY = task.m_iMapIdXY;
        this.m_awardExp = task.m_awardExp;
        this.m_awardMoney = task.m_awardMoney;
        this.m_iDayIndex = task.m_iDayIndex;
        this.m_iBeginDemoId = task.m_iBeginDemoId;
        this.m_iEndDemoId = task.m_iEndDemoId;
        this.m_bMysteriousTask = task.m_bMysteriousTask;
        for (int i = 0; i < 2; i++)
        {
            this.m_iStartNpc[i] = task.m_iStartNpc[i];
            this.m_iOverNpc[i] = task.m_iOverNpc[i];
        }
        for (int i = 0; i < 4; i++)
        {
            this.m_iMetierAwardType[i] = task.m_iMetierAwardType[i];
            this.m_iMetierAwardCount[i] = task.m_iMetierAwardCount[i];
        }
        for (int i = 0; i < 1; i++)
        {
            this.m_iKillCount[i] = task.m_iKillCount[i];
            this.m_iKillType[i] = task.m_iKillType[i];
            this.m_iKillNum[i] = task.m_iKillNum[i];
            this.m_iItemType[i] = task.m_iItemType[i];
            this.m_iItemCount[i] = task.m_iItemCount[i];
            this.m_awardItemId[i] = task.m_awardItemId[i];
            this.m_awardItemCount[i] = task.m_awardItemCount[i];
        }
    }

    /// <summary>
    /// Checks only the first kill slot against the two kill types that GetTaskState also shows in
    /// red.
    /// </summary>
    public bool IsQiangHuaTask()
    {
        int killType = this.m_iKillType[0];
        return killType == 8037 || killType == 8038;
    }

    public int GetStartNpc(int iPhyle)
    {
        // Any index other than 0 or 1 falls back to 0, so the array is never read out of range.
        if (iPhyle < 0 || iPhyle >= 2)
        {
            iPhyle = 0;
        }
        return this.m_iStartNpc[iPhyle];
    }

    public int GetOverNpc(int iPhyle)
    {
        if (iPhyle < 0 || iPhyle >= 2)
        {
            iPhyle = 0;
        }
        return this.m_iOverNpc[iPhyle];
    }

    /// <summary>
    /// Ids up to 800 give the fixed amount. Id 804 is multiplied by the main role's level and by
    /// 100, and any other id by the level alone. For example, m_awardMoney 5 at level 10 gives 5000
    /// for id 804 and 50 for id 900.
    /// </summary>
    public int GetAwardMoney()
    {
        if (this.m_id <= 800)
        {
            return this.m_awardMoney;
        }
        if (this.m_id == 804)
        {
            return this.m_awardMoney * CGameWorld.MainRole().GetLevel() * 100;
        }
        return this.m_awardMoney * CGameWorld.MainRole().GetLevel();
    }

    /// <summary>
    /// For ids above 800, the per-level task experience from the role manager is multiplied by
    /// m_awardExp. For example, a level value of 300 with m_awardExp 2 gives 600.
    /// </summary>
    public int GetAwardExp()
    {
        if (this.m_id <= 800)
        {
            return this.m_awardExp;
        }
        int exp = CGameWorld.GetRoleManager().GetTaskLevelExe(CGameWorld.MainRole().GetLevel());
        exp *= this.m_awardExp;
        return exp;
    }

    /// <summary>
    /// The packet layout depends on m_id, so m_id must be set before this is called. Every task
    /// reads the kill progress first. Only ids above 800 then read the kill type, kill goal, item
    /// type, item goal and m_iMapIdXY, in that order.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        for (int i = 0; i < 1; i++)
        {
            this.m_iKillNum[i] = pPacket.ReadShort();
        }
        if (this.m_id > 800)
        {
            for (int i = 0; i < 1; i++)
            {
                this.m_iKillType[i] = pPacket.ReadShort();
                this.m_iKillCount[i] = pPacket.ReadShort();
                this.m_iItemType[i] = pPacket.ReadShort();
                this.m_iItemCount[i] = pPacket.ReadShort();
            }
            this.m_iMapIdXY = pPacket.ReadInt();
        }
        return true;
    }

    /// <summary>
    /// Counts a kill only for tasks with the kill bit set. The kill type must be 8031 or equal to
    /// the enemy's type id. Returns 1 when the kill was counted and 0 otherwise.
    /// </summary>
    public int KillEnemy(int enemy_type_id, int count)
    {
        if (this.m_id < 1)
        {
            return 0;
        }
        if (this.IsType(4))
        {
            for (int i = 0; i < 1; i++)
            {
                if (this.m_iKillType[i] == 8031 || this.m_iKillType[i] == enemy_type_id)
                {
                    // The check runs before the add, so progress can pass the goal. For example, 4
                    // of 5 plus a count of 3 gives 7.
                    if (this.m_iKillNum[i] >= this.m_iKillCount[i])
                    {
                        return 0;
                    }
                    this.m_iKillNum[i] += count;
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Builds progress state. Kill goals use the type-4 bit, item goals the 24 mask, and open-UI
    /// goals the 512 bit; only the first matching branch runs.
    /// </summary>
    public string GetTaskState()
    {
        string state = string.Empty;
        // For kill goals, creature type 8192 uses the TextTaskType_1 format and kill types 8037
        // and 8038 get a fixed red format. Other creatures use TextTaskType_2. A kill type that
        // the role manager cannot find adds no text.
        if (this.IsType(4))
        {
            for (int i = 0; i < 1; i++)
            {
                if (this.m_iKillType[i] > 0)
                {
                    IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(this.m_iKillType[i]);
                    if (icRoleInfo != null)
                    {
                        if (icRoleInfo.IsNpcDoType(8192))
                        {
                            state += string.Format(Language.Get("TextTaskType_1"), icRoleInfo.GetName(), this.m_iKillNum[i], this.m_iKillCount[i]);
                        }
                        else
                        {
                            int typeId = icRoleInfo.GetTypeId();
                            if (typeId == 8037 || typeId == 8038)
                            {
                                state += string.Format("[ff0000]{0}[-]:({1}/{2})\t", icRoleInfo.GetName(), this.m_iKillNum[i], this.m_iKillCount[i]);
                            }
                            else
                            {
                                state += string.Format(Language.Get("TextTaskType_2"), icRoleInfo.GetName(), this.m_iKillNum[i], this.m_iKillCount[i]);
                            }
                        }
                    }
                }
            }
        }
        else if (this.IsType(24))
        {
            // Returns an empty string if the main role or its pack is missing.
            IcPlayer icPlayer = CGameWorld.MainRole();
            if (icPlayer == null)
            {
                return state;
            }
            CIsContainer itemContainer = icPlayer.GetItemContainer(EItemContainer.ITEM_PACK);
            if (itemContainer == null)
            {
                return state;
            }
            for (int j = 0; j < 1; j++)
            {
                if (this.m_iItemType[j] > 0)
                {
                    string colorFormatStr = IcColorDB.GetColorFormatStr(IcColorDB.golden, CGameWorld.GetItemManager().ItemName(this.m_iItemType[j], false));
                    // The held count comes from the pack at call time, not from stored progress.
                    int count = itemContainer.Count((short)this.m_iItemType[j]);
                    state += string.Format(Language.Get("TextTaskType_3"), colorFormatStr, count, this.m_iItemCount[j]);
                }
            }
        }
        else if (this.IsType(512) && this.m_iKillType[0] > 0)
        {
            switch ((EOpenUIType)this.m_iKillType[0])
            {
                case EOpenUIType.EOpenUIType_DuanZhao:
                    state = Language.Get("TextStrengWeapon");
                    break;
                case EOpenUIType.EOpenUIType_XiShou:
                    state = Language.Get("TextXishouWeapon");
                    break;
            }
        }
        return state;
    }

    /// <summary>
    /// Clears the goal and progress slots but keeps the id, type and awards. A kill task cleared
    /// this way then passes CheckFinished, because its kill-type check breaks at 0.
    /// </summary>
    public void ChangeState()
    {
        for (int i = 0; i < 1; i++)
        {
            this.m_iKillType[i] = 0;
            this.m_iKillCount[i] = 0;
            this.m_iKillNum[i] = 0;
            this.m_iItemType[i] = 0;
            this.m_iItemCount[i] = 0;
        }
    }

    /// <summary>
    /// A negative index sums the goal counts of slots that name an item. Index 0 returns that
    /// slot's count even if no item is set. Any index of 1 or more returns 0.
    /// </summary>
    public int GetItemMax(int index = -1)
    {
        int itemMax = 0;
        if (index < 0)
        {
            for (int i = 0; i < 1; i++)
            {
                if (this.m_iItemType[i] > 0)
                {
                    itemMax += this.m_iItemCount[i];
                }
            }
        }
        else if (index < 1)
        {
            itemMax = this.m_iItemCount[index];
        }
        return itemMax;
    }

    /// <summary>
    /// The default NPC id 1 skips the end-NPC check. Any other value must equal the end NPC for the
    /// main role's phyle, which is its attribute 24 minus 1, clamped to 0 or 1. The type bits are
    /// tested in the order 1, 4, 512, 24, and the first one set decides the result.
    /// </summary>
    public bool CheckFinished(int iNpcTypeId = 1)
    {
        if (this.m_id < 1)
        {
            return false;
        }
        int phyle = CGameWorld.MainRole().GetAttr(24) - 1;
        if (phyle < 0 || phyle >= 2)
        {
            phyle = 0;
        }
        if (iNpcTypeId != 1 && iNpcTypeId != this.m_iOverNpc[phyle])
        {
            return false;
        }
        if (this.IsType(1))
        {
            return true;
        }
        if (this.IsType(4))
        {
            for (int i = 0; i < 1; i++)
            {
                int killType = this.m_iKillType[i];
                // A slot with no kill type ends the check early and counts as met.
                if (killType < 1)
                {
                    break;
                }
                if (this.m_iKillNum[i] < this.m_iKillCount[i])
                {
                    return false;
                }
            }
            return true;
        }
        if (this.IsType(512))
        {
            switch ((EOpenUIType)this.m_iKillType[0])
            {
                case EOpenUIType.EOpenUIType_DuanZhao:
                    if (CGameWorld.MainRole().IsRoleEquipStrength())
                    {
                        return true;
                    }
                    break;
                case EOpenUIType.EOpenUIType_XiShou:
                    if (IcCommonUIManager.Instance.BTaskXiShou)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }
        if (this.IsType(24))
        {
            IcPlayer icPlayer = CGameWorld.MainRole();
            if (icPlayer == null)
            {
                return false;
            }
            CIsContainer itemContainer = icPlayer.GetItemContainer(EItemContainer.ITEM_PACK);
            if (itemContainer == null)
            {
                return false;
            }
            for (int j = 0; j < 1; j++)
            {
                int itemType = this.m_iItemType[j];
                if (itemType > 0)
                {
                    int iCount = this.m_iItemCount[j];
                    // CountMax is handed the required count, and failing it for any item slot
                    // fails the task.
                    if (!itemContainer.CountMax(itemType, iCount))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        return false;
    }

    public bool IsItemTask(int iTypeId = 0)
    {
        if (this.IsType(24))
        {
            // A type id below 1 asks only whether this is an item task. A positive id must match
            // an item slot.
            if (iTypeId < 1)
            {
                return true;
            }
            for (int i = 0; i < 1; i++)
            {
                if (this.m_iItemType[i] == iTypeId)
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Maps category 1, 2 and 3 to Main, Vice and Daily. Any other category maps to Error.
    /// </summary>
    public ETaskIndex GetTaskIndex()
    {
        switch (this.m_category)
        {
            case 1:
                return ETaskIndex.Main;
            case 2:
                return ETaskIndex.Vice;
            case 3:
                return ETaskIndex.Daily;
            default:
                return ETaskIndex.Error;
        }
    }

    /// <summary>
    /// Counts the award kinds to show: money, experience, each item slot that has both an id and a
    /// count, and the m_iMetierAwardType entry.
    /// </summary>
    public int GetAwardCount()
    {
        int count = 0;
        if (this.m_awardMoney > 0)
        {
            count++;
        }
        if (this.m_awardExp > 0)
        {
            count++;
        }
        for (int i = 0; i < 1; i++)
        {
            if (this.m_awardItemId[i] != 0 && this.m_awardItemCount[i] != 0)
            {
                count++;
            }
        }
        // For ids above 800 with a day index, the day index is shifted to 0-based for GetDoEven. A
        // result above 1 returns before the m_iMetierAwardType entry is counted. For example,
        // money and experience with doEven 2 give 2.
        if (this.m_id > 800 && this.m_iDayIndex > 0)
        {
            int dayIndex = this.m_iDayIndex - 1;
            int doEven = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_OPERATE, dayIndex);
            if (doEven > 1)
            {
                return count;
            }
        }
        // This phyle comes from the task manager rather than the main role. Only indices 0 and 1
        // of the four-entry array are ever read here.
        int phyle = CGameWorld.GetTaskManager().iPhyle;
        if (phyle < 0 || phyle > 1)
        {
            phyle = 0;
        }
        if (this.m_iMetierAwardType[phyle] > 0)
        {
            count++;
        }
        return count;
    }

    public int m_id;

    public string m_name = string.Empty;

    public int m_category;

    /// <summary>
    /// Goal bit flags read through IsType.
    /// </summary>
    public int m_type;

    /// <summary>
    /// Per-slot kill target type. Open-UI goals reuse slot 0 to hold their UI kind.
    /// </summary>
    public int[] m_iKillType = new int[1];

    /// <summary>
    /// Number of kills needed.
    /// </summary>
    public int[] m_iKillCount = new int[1];

    /// <summary>
    /// Kills made so far, filled by ReadInfo and KillEnemy.
    /// </summary>
    public int[] m_iKillNum = new int[1];

    public int[] m_iItemType = new int[1];

    public int[] m_iItemCount = new int[1];

    public int m_level;

    public bool m_bFly;

    public int m_requireTask;

    public int m_mapId;

    public int m_mapX;

    public int m_mapY;

    public bool m_bFail;

    public int m_iMapIdXY;

    public int m_awardExp;

    public int m_awardMoney;

    public int m_iDayIndex;

    public int m_iBeginDemoId;

    public int m_iEndDemoId;

    public bool m_bMysteriousTask;

    public int[] m_awardItemId = new int[1];

    public int[] m_awardItemCount = new int[1];

    public int[] m_iMetierAwardType = new int[4];

    public int[] m_iMetierAwardCount = new int[4];

    /// <summary>
    /// ClearAllData and Copy leave this field alone.
    /// </summary>
    public bool m_bGiveUp;

    /// <summary>
    /// Indexed by phyle 0 or 1 through GetStartNpc and GetOverNpc.
    /// </summary>
    public int[] m_iStartNpc = new int[2];

    public int[] m_iOverNpc = new int[2];
}
