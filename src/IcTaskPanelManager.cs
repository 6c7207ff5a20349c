/*
 * Builds the task panel: one button per task category and one entry per available task (at most
 * ten), and shows the chosen task's name, NPCs, goal and reward slots. Start wires the close and
 * go buttons and then fills the lists, raising the main role's level to 80 only while InitTaskList
 * runs. Choosing a category always ends in TriggerTaskEvent for the first task entry, which calls
 * UpdateTaskInfo. UpdateTaskInfo stores the shown task in m_pTask, and the go button later reads
 * it to check the level and walk to the NPC. m_allTask keeps the tasks in the order the task
 * manager returned them, so a task index means the same thing in both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcTaskPanelManager : MonoBehaviour
{
    /// <summary>
    /// Upper bound on how many tasks InitTaskList takes from the task manager; any extra tasks are
    /// dropped.
    /// </summary>
    private const int MAX_TASK_COUNT = 10;
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private GameObject m_qianWangButton;
    [SerializeField]
    private GameObject m_modelCategoryButton;
    [SerializeField]
    private GameObject m_modelTaskButton;
    [SerializeField]
    private UITable m_table;
    /// <summary>
    /// Indexed by the task's position in the task manager's list. Skipped tasks (activities, bad
    /// categories) leave null entries here.
    /// </summary>
    private IcTask[] m_allTask;
    [SerializeField]
    private UILabel m_taskName;
    [SerializeField]
    private UILabel m_taskTakeNpc;
    [SerializeField]
    private UILabel m_taskFinishNpc;
    [SerializeField]
    private UILabel m_taskTarget;
    [SerializeField]
    private GameObject m_awards;
    /// <summary>
    /// Task shown in the detail area. It is null while nothing is selected or when the selected
    /// entry is empty, and the go button then does nothing.
    /// </summary>
    private IcTask m_pTask;
    private List<IcTaskItemUI> m_oCategoryList = new List<IcTaskItemUI>();
    private List<IcTaskItemUI> m_oCateTaskList = new List<IcTaskItemUI>();
    /// <summary>
    /// Background sprite names for the selected and unselected category buttons, used by
    /// TriggerCategoryButtonEvent.
    /// </summary>
    private string m_selectName = "iconN_001";
    private string m_NoneSelectName = "iconN_002";
    /// <summary>
    /// Reward slot prefab. It is fetched on first use in UpdateTaskInfo and kept for later calls.
    /// </summary>
    private GameObject m_templateSlot;

    //------------------------------------------------------------------------
    private void Start()
    {
        InitButton();
        // The real level is saved first so it can be put back once the list has been built.
        int iLevel = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        // Every level read made during InitTaskList, whether here or in the task manager, sees 80
        // rather than the player's true level.
        CGameWorld.MainRole().SetAttr((int)ERoleAttr.ERA_LEVEL, 80);
        InitTaskList();
        CGameWorld.MainRole().SetAttr((int)ERoleAttr.ERA_LEVEL, iLevel);
    }

    void InitButton()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseEvent;
        }

        if (m_qianWangButton != null)
        {
            UIEventListener.Get(m_qianWangButton).onClick = TriggerQianWangEvent;
        }
    }
    void TriggerCloseEvent(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("taskpanel", true);
    }
    /// <summary>
    /// Goes to the selected task's start NPC. Nothing happens when no task is selected, and a
    /// message is shown when the player's level is below the task's m_level; otherwise the panel
    /// closes first and then GoToNpc runs.
    /// </summary>
    void TriggerQianWangEvent(GameObject go)
    {
        if (m_pTask == null)
        {
            return;
        }

        int iLevel = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);//判断等级
        if (iLevel < m_pTask.m_level)
        {
            IcMessageQueue.PushMessage("等级未到，不能接取");
            return;
        }
        IcCommonUIManager.Instance.DeleteWindow("taskpanel", true);
        
        CGameWorld.GetTaskManager().GoToNpc(m_pTask, true);
    }
    /// <summary>
    /// Makes one category button per value below ETC_TASK_ACTIVITY. It then hangs each task's entry
    /// under the Grid of its category button, with the task index as the click index. If the task
    /// manager returns null, nothing at all is built.
    /// </summary>
    void InitTaskList()
    {
        List<IcTask> pAllTask;
        CGameWorld.GetTaskManager().GetAccessTask(out pAllTask);
        if (null == pAllTask)
        {
            return;
        }

        //	创建任务类型
        for (int i = 0, iMaxCategory = (int)EnumTaskCategory.ETC_TASK_ACTIVITY; i < iMaxCategory; ++i)
        {
            GameObject clone = CUtil.AddChild(m_table.gameObject, m_modelCategoryButton);
            if (clone != null)
            {
                IcTaskItemUI pDate = clone.GetComponent<IcTaskItemUI>();
                if (pDate != null)
                {
                    pDate.UpdateTaskInfo(i);
                    m_oCategoryList.Add(pDate);
                    // The loop counter is registered as the click index, so the callback receives
                    // the category number.
                    UIEventListener.Get(pDate.gameObject, i).onClickIndex += TriggerCategoryButtonEvent;
                }
            }
        }

        //	创建具体任务
        int iTaskCount = pAllTask.Count;
        // For example, with 14 available tasks only the first 10 are used.
        iTaskCount = iTaskCount > MAX_TASK_COUNT ? MAX_TASK_COUNT : iTaskCount;
        m_allTask = new IcTask[iTaskCount];
        for (int i = 0; i < iTaskCount; ++i)
        {
            // Category numbers are stored relative to ETC_TASK_MAIN, so a main-line task maps to
            // category 0.
            int iCategory = pAllTask[i].m_category - (int)EnumTaskCategory.ETC_TASK_MAIN;
            if ((iCategory < 0) || (iCategory > (int)EnumTaskCategory.ETC_TASK_ACTIVITY))
            {
                // A task outside the category range stops the whole loop, so no later task is
                // added either.
                return;
            }

            // 活动不显示。
            if (iCategory == (int)EnumTaskCategory.ETC_TASK_ACTIVITY)
            {
                continue;
            }

            int iMaxCategory = m_oCategoryList.Count;
            if (iCategory > iMaxCategory)
            {
                continue;
            }

            // The task is stored at its own index i, which matches the click index given to its
            // entry below.
            m_allTask[i] = pAllTask[i];
            GameObject clone = CUtil.AddChild(m_oCategoryList[iCategory].Grid, m_modelTaskButton);
            if (clone != null)
            {
                IcTaskItemUI pDate = clone.GetComponent<IcTaskItemUI>();
                if (pDate != null)
                {
                    pDate.UpdateTaskInfo(pAllTask[i]);
                    m_oCateTaskList.Add(pDate);
                    UIEventListener.Get(pDate.gameObject, i).onClickIndex += TriggerTaskEvent;
                }
            }
        }

        m_table.enabled = true;


        // Opens the first category at startup: it is highlighted, its tweens play forward, and the
        // first task's details are filled in.
        if (m_oCategoryList.Count > 0)
        {
            TriggerCategoryButtonEvent(m_oCategoryList[0].gameObject, 0);
            UIPlayTween[] arrTween = m_oCategoryList[0].GetComponents<UIPlayTween>();
            for(int i = 0; i < arrTween.Length; i++)
            {
                arrTween[i].Play(true);
            }
        }


    }
    /// <summary>
    /// Marks the category at iIndex with the selected sprite and every other one as unselected. It
    /// then selects task entry 0 whatever category was clicked, and returns without doing anything
    /// if go is null or the index is out of range.
    /// </summary>
    void TriggerCategoryButtonEvent(GameObject go, int iIndex)
    {
        int iSize = m_oCategoryList.Count;
        if ((null == go) || (iIndex < -1) || (iIndex >= iSize))
        {
            return;
        }

        for (int i = 0; i < iSize; ++i)
        {
            m_oCategoryList[i].ButtonBg = (i == iIndex) ? m_selectName : m_NoneSelectName;
        }

        if (m_oCateTaskList.Count > 0)
        {
            TriggerTaskEvent(m_oCateTaskList[0].gameObject, 0);
        }
    }
    /// <summary>
    /// Gives the entry at list position iIndex the selected sprite and every other entry the plain
    /// one, then shows the details of task iIndex from m_allTask.
    /// </summary>
    void TriggerTaskEvent(GameObject go, int iIndex)
    {
        if ((null == go) || (iIndex < -1) || (iIndex > m_oCateTaskList.Count))
        {
            return;
        }

        for (int i = 0; i < m_oCateTaskList.Count; ++i)
        {
            m_oCateTaskList[i].ButtonBg = (i == iIndex) ? "icon_097" : "icon_096";
        }

        UpdateTaskInfo(iIndex);
    }

    /************************************************
			gettor & settor
    ************************************************/
    string TaskName
    {
        set
        {
            if (m_taskName != null)
            {
                m_taskName.text = value;
            }
        }
    }
    string TaskTakeNpc
    {
        set
        {
            if (m_taskTakeNpc != null)
            {
                m_taskTakeNpc.text = value;
            }
        }
    }
    string TaskFinishNpc
    {
        set
        {
            if (m_taskFinishNpc != null)
            {
                m_taskFinishNpc.text = value;
            }
        }
    }
    string TaskTarget
    {
        set
        {
            if (m_taskTarget != null)
            {
                m_taskTarget.text = value;
            }
        }
    }
    //------------------------------------------------------------------------
    void UpdateTaskInfo(int iIndex)
    {
        // An out-of-range index returns before m_pTask changes, so the go button keeps the
        // previous task.
        int iMaxLength = m_allTask.Length;
        if ((iIndex < 0) || iIndex >= iMaxLength)
        {
            return;
        }

        IcTask pTask = m_allTask[iIndex];
        // m_pTask is set before the null check, so an empty slot clears the selection while the
        // labels keep their old text.
        m_pTask = pTask;
        if (null == pTask)
        {
            return;
        }

        //	更新任务名称
        TaskName = pTask.m_name;

        //	获取当前阵营，更新详情
        int iCurCamp = CGameWorld.GetTaskManager().iPhyle;
        // Any camp value outside NONE to CAMP_3 falls back to NONE, because the camp is used as
        // the index into the start and finish NPC arrays.
        if ((iCurCamp < (int)EnumCamp.ENUM_CAMP_NONE) || (iCurCamp > (int)EnumCamp.ENUM_CAMP_3))
        {
            iCurCamp = (int)EnumCamp.ENUM_CAMP_NONE;
        }

        //	更新接任务NPC
        int iNpcId = pTask.m_iStartNpc[iCurCamp];
        int iFinishNpcId = pTask.m_iOverNpc[iCurCamp];
        IcRoleInfo pRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(iNpcId);
        // If the NPC id is not found, the label keeps its previous text.
        if (pRoleInfo != null)
        {
            TaskTakeNpc = string.Format("[ceb089]接取NPC：[-]{0}", pRoleInfo.GetName());
        }

        //	更新完成任务NPC
        pRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(iFinishNpcId);
        if (pRoleInfo != null)
        {
            TaskFinishNpc = string.Format("[ceb089]完成NPC：[-]{0}", pRoleInfo.GetName());
        }

        //	更新任务目标
        TaskTarget = string.Format("[ceb089]任务目标：[-]{0}", GetTaskDesc(pTask));

        //	更新奖励
        if (null == m_templateSlot)
        {
            m_templateSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }

        // Without a reward container or a slot prefab the name, NPC and goal are still shown, but
        // no reward slots are built.
        if ((null == m_awards) || (null == m_templateSlot))
        {
            return;
        }

        // The old slots are removed so that switching tasks does not stack rewards.
        CUtil.DeleteAllChildren(m_awards);
        const int iMaxExtraRewardNum = 1;// 额外奖励数
        int iMaxAwards = pTask.GetAwardCount();
        int Dis = 0;
        // Dis is 0, so TrueDis is 0 and slot i sits at x = 90 * i. For example, 3 awards give x =
        // 0, 90 and 180, each scaled to 0.9.
        int TrueDis = Dis * (iMaxAwards - 1);                                          // 计算起点x坐标
        List<IcSlot> AwardSlotList = new List<IcSlot>();                        // 奖励格子列表

        for (int i = 0; i < iMaxAwards; ++i)
        {
            // 实例化游戏物体
            GameObject pNewObj = CUtil.AddChild(m_awards, m_templateSlot);
            // A slot that fails to instantiate, or has no IcSlot, is left out, so the list can be
            // shorter than iMaxAwards.
            if (null == pNewObj)
                continue;

            // 坐标转换
            pNewObj.transform.localPosition = new Vector3(TrueDis + 90 * i, 0, 0);
            pNewObj.transform.localScale = Vector3.one * 0.9f;

            IcSlot pNewSlot = pNewObj.GetComponent<IcSlot>();
            if (null == pNewSlot)
                continue;

            // 放入列表
            AwardSlotList.Add(pNewSlot);
        }

        // The last filled slot index; -1 means no slot has been filled yet. Rewards fill the slots
        // in this order: money, exp, extra item, then the job reward.
        int iSlotIndex = -1;

        // 添加金钱奖励
        int iAwardMoney = pTask.GetAwardMoney();
        // Money takes slot 0 only when it is positive; otherwise exp can take slot 0.
        if (AwardSlotList.Count > 0 && iAwardMoney > 0)
        {
            AwardSlotList[0].SetAwardSlot(EAwardType.eAward_Money, iAwardMoney, true);

            string strName = AwardSlotList[0].Name;
            AwardSlotList[0].Name = string.Format("[ffffff]{0}[-]", strName);
            ++iSlotIndex;
        }

        // 添加经验奖励
        int iAwardExp = pTask.GetAwardExp();
        // Exp uses the next free slot after the money award, if any.
        if (AwardSlotList.Count > iSlotIndex + 1 && iAwardExp > 0)
        {
            ++iSlotIndex;
            AwardSlotList[iSlotIndex].SetAwardSlot(EAwardType.eAward_Exp, iAwardExp, true);

            string strName = AwardSlotList[iSlotIndex].Name;
            AwardSlotList[iSlotIndex].Name = string.Format("[ffffff]{0}[-]", strName);
        }

        // 添加额外奖励
        for (int i = 0; i < iMaxExtraRewardNum; ++i)
        {
            // An extra item is only placed when both its id and its count are non-zero. The item
            // id is cast straight to EAwardType.
            if (m_pTask.m_awardItemId[i] != 0 && m_pTask.m_awardItemCount[i] != 0)
            {
                ++iSlotIndex;
                // For the extra item and the job reward, the bound is the award count rather than
                // the built list. For example, money plus exp plus one item with iMaxAwards 2 uses
                // slots 0 and 1 and leaves the item out.
                if (iMaxAwards > iSlotIndex)
                {
                    AwardSlotList[iSlotIndex].SetAwardSlot((EAwardType)m_pTask.m_awardItemId[i], m_pTask.m_awardItemCount[i], true);

                    string strName = AwardSlotList[iSlotIndex].Name;
                    AwardSlotList[iSlotIndex].Name = string.Format("[ffffff]{0}[-]", strName);
                    // IsEnable is cleared on the item and job slots, while the money and exp slots
                    // keep their current setting.
                    AwardSlotList[iSlotIndex].IsEnable = false;
                }
            }
        }

        int iAwardMetier = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER);     // 玩家职业
        iAwardMetier -= 1;      // 数组从0开始，职业从1开始
        if ((iAwardMetier >= 4) || (iAwardMetier < 0))      // 数组大小是4，所以4也是不对的。
        {
            iAwardMetier = 0;
        }

        // The job reward is looked up with the zero-based job index, so an invalid job shows the
        // reward for index 0.
        if (m_pTask.m_iMetierAwardType[iAwardMetier] > 0)
        {
            ++iSlotIndex;
            if (iMaxAwards > iSlotIndex)
            {
                AwardSlotList[iSlotIndex].SetAwardSlot((EAwardType)m_pTask.m_iMetierAwardType[iAwardMetier], m_pTask.m_iMetierAwardCount[iAwardMetier], true);

                string strName = AwardSlotList[iSlotIndex].Name;
                AwardSlotList[iSlotIndex].Name = string.Format("[ffffff]{0}[-]", strName);
                AwardSlotList[iSlotIndex].IsEnable = false;
            }
        }
    }
    /// <summary>
    /// Passes the task to the Lua script through the UI data manager: the task id and the PROCESS
    /// type are written first, then the script runs, then m_strTaskDialog is read back. The order
    /// matters because the script reads those fields. A failed script run, or a null task, gives an
    /// empty string.
    /// </summary>
    string GetTaskDesc(IcTask pTask)
    {
        string strDesc = string.Empty;
        if (null == pTask)
        {
            return strDesc;
        }

        CGameWorld.GetUIDataManager().m_iDoTaskId = pTask.m_id;
        CGameWorld.GetUIDataManager().m_iDoTaskType = (int)TaskDataAttribute.TASK_ATT_PROCESS;
        if (IcLuaEngine.ExecLuaFile(string.Format("otherdata/attrres/task/info/dotype")))
        {
            strDesc = CGameWorld.GetUIDataManager().m_strTaskDialog;
        }

        return strDesc;
    }
}
