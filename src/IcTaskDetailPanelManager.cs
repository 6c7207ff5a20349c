/*
 * Detail window for the current vice task. Start wires the close and go buttons, fills the labels
 * through UpdateTaskInfo and sets the title texts. UpdateTaskInfo picks the start and finish NPCs
 * for the current iPhyle value, runs a Lua script for the target text, then rebuilds the reward
 * grid from the slot prefab. Rewards fill slots in order through the cursor iCurrIndex: money,
 * experience, one general item, then a class reward. The go button checks the player's level
 * against the task before closing the task panel and sending the player toward the NPC.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTaskDetailPanelManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_closeButton;           // 关闭按钮
    [SerializeField]
    private GameObject m_qianWangButton;        // 前往按钮
    [SerializeField]
    private UILabel m_taskName;                 // 任务名称
    [SerializeField]
    private UILabel m_taskTakeNpc;              // 任务接取者
    [SerializeField]
    private UILabel m_taskFinishNpc;            // 任务完成者
    [SerializeField]
    private UILabel m_taskTarget;               // 任务目标
    [SerializeField]
    private GameObject m_awards;                // 奖励Grid
    /// <summary>
    /// Task being shown; null when there is no vice task, in which case the go button does nothing.
    /// </summary>
    private IcTask m_pTask;
    private GameObject m_templateSlot;          // Slot预制体

    void Start()
    {
        InitButton();
        IcTask nowTask = CGameWorld.GetTaskManager().GetNowTaskByIndex(ETaskIndex.Vice);
        UpdateTaskInfo(nowTask);
        InitLanguage();
    }

    void InitLanguage()
    {
        transform.FindChild("bgs/lab_title").GetComponent<UILabel>().text = Language.Get("Text_TaskDetail_4");
        transform.FindChild("bgs/lab_Award").GetComponent<UILabel>().text = Language.Get("TextGetItem");
    }

    private void InitButton()
    {
        if (null != m_closeButton)
        {
            // Assignment replaces any click handler already on the listener rather than adding to
            // it.
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseEvent;
        }
        
        if (null != m_qianWangButton)
        {
            UIEventListener.Get(m_qianWangButton).onClick = TriggerQianWangEvent;
        }
    }

    void TriggerCloseEvent(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("taskdetailpanel",true);
    }

    void TriggerQianWangEvent(GameObject go)
	{
		if(m_pTask == null)
		{
			return;
		}

        int iLevel = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
		// A player below the task's level gets a tip and stays in this window.
		if (iLevel < m_pTask.m_level) 
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_LvNotEnoughToGetTask"));
			return;
		}

        IcCommonUIManager aaaCUIm = IcCommonUIManager.Instance;
        // Closes the "taskpanel" window, then starts the move to the task's NPC.
        aaaCUIm.DeleteWindow("taskpanel");
        CGameWorld.GetTaskManager().GoToNpc(m_pTask);
	}

    //-------------------屬性-----------------//
    private string TaskName
    {
        set { if (null != m_taskName) m_taskName.text = value; }
    }
    
    private string TaskTakeNpc
    {
        set { if (null != m_taskTakeNpc) m_taskTakeNpc.text = value; }
    }

    private string TaskFinishNpc
    {
        set { if (null != m_taskFinishNpc) m_taskFinishNpc.text = value; }
    }

    private string TaskTarget
    {
        set { if (null != m_taskTarget) m_taskTarget.text = value; }
    }

    private void UpdateTaskInfo(IcTask pTask)
    {
        m_pTask = pTask;
        if (null == pTask)
        {
            return;
        }

        TaskName = pTask.m_name;

        int iNewLand = CGameWorld.GetTaskManager().iPhyle;
        // iPhyle selects which of the two NPC entries to use; values other than 0 or 1 fall back
        // to 0.
        if (iNewLand < 0 || iNewLand > 1)
            iNewLand = 0;

        int takeNpcId = pTask.m_iStartNpc[iNewLand];
        int finishNpcId = pTask.m_iOverNpc[iNewLand];

        // If the NPC data is missing, the label keeps its previous text.
        IcRoleInfo tbTaskNpc = CGameWorld.GetRoleManager().FindCreatureTP(takeNpcId);
        if (tbTaskNpc != null)
        {
            TaskTakeNpc = string.Format(Language.Get("Text_TaskDetail_1"), tbTaskNpc.GetName());
        }
     
        tbTaskNpc = CGameWorld.GetRoleManager().FindCreatureTP(finishNpcId);
        if (tbTaskNpc != null)
        {
            TaskFinishNpc = string.Format(Language.Get("Text_TaskDetail_2"), tbTaskNpc.GetName());
        }

        TaskTarget = string.Format(Language.Get("Text_TaskDetail_3"), GetTaskDesc(pTask));

        if (null == m_templateSlot)
        {
            // The slot prefab is fetched once and cached for later calls.
            m_templateSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }

        if (null == m_awards || null == m_templateSlot)
        {
            return;
        }

        // Old reward slots are removed first, so repeated calls don't stack them.
        CUtil.DeleteAllChildren(m_awards);
        int awardCount = pTask.GetAwardCount();
        int start = 0 * (awardCount - 1);

        List<IcSlot> awards = new List<IcSlot>();
        for (int i = 0; i < awardCount; ++i)
        {
            GameObject go = CUtil.AddChild(m_awards, m_templateSlot);
            if (null == go)
            {
                continue;
            }
            // Slots are placed 90 units apart from x = 0 at 0.9 scale. Example: three rewards sit
            // at x 0, 90 and 180.
            go.transform.localPosition = new Vector3(start + 90 * i, 0, 0);
            go.transform.localScale = Vector3.one * 0.9f;

            IcSlot script = go.GetComponent<IcSlot>();
            if (null == script)
            {
                continue;
            }

            awards.Add(script);
        }
        // Index of the last filled slot; -1 means none is filled yet.
        int iCurrIndex = -1;

        // 添加奖励信息
        int iMoney = pTask.GetAwardMoney();
        // Money only ever goes into slot 0, and experience only into slot 1.
        if (awards.Count > 0 && iMoney > 0)
        {
            awards[0].SetAwardSlot(EAwardType.eAward_Money, iMoney, true);
            string sName = awards[0].Name;
            awards[0].Name = string.Format("[ffffff]{0}[-]", sName);
            iCurrIndex++;
        }

        // 经验
        int iExp = pTask.GetAwardExp();
        if (awards.Count > 1 && iExp > 0) 
        {
            awards[1].SetAwardSlot(EAwardType.eAward_Exp, iExp, true);
            string sName = awards[1].Name;
            awards[1].Name = string.Format("[ffffff]{0}[-]", sName);
            // Experience sets the cursor to 1 directly. With no money reward, slot 0 stays
            // unfilled and the next reward goes to slot 2.
            iCurrIndex = 1;
        }

        //通用物品
		for(int i = 0; i < 1;i++)
		{
			// Only the first entry of the award item arrays is read, and it counts only when both
			// its id and its count are non-zero.
			if (0 != m_pTask.m_awardItemId[i] && 0 != m_pTask.m_awardItemCount[i]) 
			{
                iCurrIndex++;
                // A reward past the last slot still moves the cursor but is not shown. Example:
                // with three slots and index 2 already filled, a class reward at index 3 is
                // skipped.
                if (awardCount > iCurrIndex) //显示数量小于Slot数量
                {
                    awards[iCurrIndex].SetAwardSlot((EAwardType)m_pTask.m_awardItemId[i], m_pTask.m_awardItemCount[i], true);
                    string sName = awards[iCurrIndex].Name;
                    awards[iCurrIndex].Name = string.Format("[ffffff]{0}[-]", sName);
                    awards[iCurrIndex].IsEnable = false;
                }
			}
		}

        //职业奖励
        int iMetire = (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER)) - 1;
        // Class attribute values 1 to 4 map to indexes 0 to 3; any other value uses index 0.
        if (iMetire < 0 || iMetire >= 4)
            iMetire = 0;
        if (m_pTask.m_iMetierAwardType[iMetire] > 0)
        {
            iCurrIndex++;
            if (awardCount > iCurrIndex)
            {
                awards[iCurrIndex].SetAwardSlot((EAwardType)m_pTask.m_iMetierAwardType[iMetire], m_pTask.m_iMetierAwardCount[iMetire], true);
                string sName = awards[iCurrIndex].Name;
                awards[iCurrIndex].Name = string.Format("[ffffff]{0}[-]", sName);
                awards[iCurrIndex].IsEnable = false;
            }
        }
    }

	string GetTaskDesc(IcTask pTask)
	{
        string taskDesc = string.Empty;
	    if (pTask == null)
	    {
	        return taskDesc;
	    }
	    // The task id and type 3 are written to the UI data manager before the Lua file runs.
	    CGameWorld.GetUIDataManager().m_iDoTaskId = pTask.m_id; 
	    CGameWorld.GetUIDataManager().m_iDoTaskType = 3; // 通用任务
		// The description is read from m_strTaskDialog only when ExecLuaFile returns true;
		// otherwise an empty string is returned.
		if(IcLuaEngine.ExecLuaFile(string.Format("otherdata/attrres/task/info/dotype")))
		{
            taskDesc = CGameWorld.GetUIDataManager().m_strTaskDialog;
        }

        return taskDesc;
	}
}
