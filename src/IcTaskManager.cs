/*
 * Keeps the client-side task state: a table of task templates loaded from a CSV resource, a
 * 1024-bit history mask of finished task ids, and three current-task slots. Initialize must run
 * first, because it loads the templates and creates the slot objects that most methods
 * dereference. Accept, cancel, submit and award requests go out on the map network connection
 * after local checks such as TryAddTask and TryAwardTask. Server data comes back through
 * StartTask, UpdateTaskFromServer, ReadTaskMask and OnTaskAward, which fill or clear slots and set
 * history bits. Changes to the slots raise BChangeNowTask, and the GoTo methods turn a slot's
 * state into navigation or an opened window.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcTaskManager
{
    /// <summary>
    /// Task id that GoToNpc handles specially and that IsPaoShangTask looks up among the current
    /// slots.
    /// </summary>
    public const int PAOSHANGTASKID = 901;
    public int m_iNowTaskId;
    public long m_iAwardNpcId;
    /// <summary>
    /// Filled only by GetAccessTask and read by GetCategoryTask, so GetAccessTask must run first;
    /// until then it is null.
    /// </summary>
    private System.Collections.Generic.List<IcTask> m_pAcceptList;
    /// <summary>
    /// True between BeginWait and CloseWait or EndWait, so that CloseWait closes only a wait this
    /// manager started.
    /// </summary>
    private bool m_bWaiting;
    /// <summary>
    /// Indexed directly by task id. Only ids 1..1023 are accepted by IsValidTask, so slot 0 is
    /// never filled, and a slot stays null for ids the CSV does not list.
    /// </summary>
    public IcTask[] m_allTasks;                                                        //all task, no save
    /// <summary>
    /// Six task ids checked in order by GetTaskGuan, IsGuanTask, GuanIndex and IsFinishGuanTask;
    /// their position gives the stage index.
    /// </summary>
    public int[] m_iTaskGuan;
    public bool[] m_bHaveShowKill;
    /// <summary>
    /// Maps a start NPC id to every task it gives. Each loaded task is entered twice, once per
    /// phyle 0 and 1, under that phyle's start NPC, so readers must filter by m_iPhyle.
    /// </summary>
    public System.Collections.Generic.Dictionary<int,System.Collections.Generic.List<stPhyleTask>> m_oNpcTask;
    /// <summary>
    /// 32 words of 32 bits, one bit per task id 0..1023; word = id &gt;&gt; 5, bit = id % 32.
    /// </summary>
    public int[] m_taskMask;                                              //all history task index flag
    /// <summary>
    /// Three slots, indexed by the task's ETaskIndex when StartTask fills them. The objects are
    /// created once in Initialize and then copied into or cleared, never replaced, so they stay
    /// non-null after Initialize.
    /// </summary>
    public IcTask[] m_nowTasks;                             //now task
    public System.Collections.Generic.Dictionary<int, stMapMon> m_oAllMapMon;
    private bool m_bChangeNowTask;
    /// <summary>
    /// Allocates the containers only; the current-task slots stay null until Initialize runs.
    /// </summary>
    public IcTaskManager()
    {
        m_allTasks = new IcTask[1024];
        m_iTaskGuan = new int[] {68,105,141,160,220,252};
        m_bHaveShowKill = new bool[6];
        m_oNpcTask = new Dictionary<int,List<stPhyleTask>>();

        m_taskMask = new int[32];//[1024 / 32];

        m_nowTasks = new IcTask[3];
        m_oAllMapMon = new Dictionary<int, stMapMon>();
    }
    /// <summary>
    /// Returns false as soon as loading fails, and then the slot objects are not created, so later
    /// calls that touch m_nowTasks would dereference null.
    /// </summary>
    public bool Initialize()
    {
        if (!LoadAllTask())
        {
            return false;
        }

        for (int i = 0; i < 3; i++)
        {
            m_nowTasks[i] = new IcTask();
        }

        return true;
    }

    /// <summary>
    /// Scans ids upward for the first main-category task the role can take next. The scan gives up
    /// with null at the first loaded task whose category is not 1, so only the leading run of
    /// category-1 ids counts. Finished tasks and tasks whose valid prerequisite is unfinished are
    /// skipped. The first remaining task is returned only when its level is below role level + 2:
    /// at level 10 the limit is 12, so a level-11 task is returned and a level-12 task yields null.
    /// </summary>
    public IcTask GetAccaptMainTask() {
        int mLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        mLvl += 2;
        
        IcTask task = null;
        for (int i = 0; i < 1024; i++) {
               task = m_allTasks[i];
               if(task == null) continue;
               // Returns rather than continues, so a task of another category placed before the
               // main tasks ends the search.
               if(1 != task.m_category) return null;

               if(IsTaskHistory(task.m_id))
                continue;
               // A requirement of 0 or anything outside 1..1023 counts as no prerequisite.
               if(IsValidTask(task.m_requireTask) && !IsTaskHistory(task.m_requireTask))
                continue;
            
                if(task.m_level>=mLvl) return null;
                return task;
        }
        return null;
    }

    /// <summary>
    /// Reads the task list: after the marker keyword comes a count, then that many rows, each
    /// starting with the task id and followed by the columns LoadTask consumes. Any bad row aborts
    /// with false; tasks already stored stay in m_allTasks and m_oNpcTask. A repeated id overwrites
    /// its m_allTasks slot but adds its NPC entries again.
    /// </summary>
    public bool LoadAllTask()
    {
        string path = "otherdata/attrres/task/taskList";
        IcCSVFile taskFile = CGameWorld.GetResources().GetCSVFile(path, false);
        if (taskFile == null)
        {
            return false;
        }

        if (!taskFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!taskFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            //taskid
            int taskId = 0;
            if (!taskFile.TextGetInt(out taskId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int id = taskId;
            // The id doubles as the array index, so anything outside 1..1023 fails the whole load
            // instead of being skipped.
            if (id < 1 || id >= 1024)
            {
                return false;
            }

            IcTask task = LoadTask(id, taskFile);
            if (task == null)
            {
                IcLog.LogError("Load task error: id = " + taskId, null);
                return false;
            }

            m_allTasks[id] = task;
            // Registers the task under both phyles' start NPCs; if the two are the same NPC, that
            // NPC's list gets two entries for the task, told apart by m_iPhyle.
            for (int iPhyle = 0; iPhyle < 2; iPhyle++)
            {
                stPhyleTask pInfo = new stPhyleTask();
                pInfo.m_iPhyle = iPhyle;
                pInfo.m_pTask = task;
                int iNpcId = task.m_iStartNpc[iPhyle];
                if (m_oNpcTask.ContainsKey(iNpcId))
                {
                    m_oNpcTask[iNpcId].Add(pInfo);
                }
                else
                {
                    System.Collections.Generic.List<stPhyleTask> pTaskList = new System.Collections.Generic.List<stPhyleTask>();
                    pTaskList.Add(pInfo);
                    m_oNpcTask.Add(iNpcId, pTaskList);
                }
            }
            // Moves to the next row once this row's columns have been consumed, so rows may carry
            // trailing columns that are ignored.
            taskFile.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Reads one row's columns in a fixed order: name, category, type, level, fly flag, give-up
    /// flag, required task, one ignored column, fail flag, the kill/item target and award item,
    /// four metier award pairs, start and over NPC per phyle, exp, money, mysterious flag, day
    /// index, and begin and end demo ids. Any missing or non-integer column returns null. A new
    /// column must be read at its exact position, or every later field shifts.
    /// </summary>
    private IcTask LoadTask(int id, IcCSVFile csv)
    {
        if (csv == null)
        {
            return null;
        }
        IcTask task = new IcTask();
        task.m_id = id;
        string name;
        if (!csv.TextGetString(out name, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_name = name;

        int iRet;
        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_category = iRet;//ETaskCategory

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_type = iRet;//ETaskType

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_level = iRet;

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        // Only the value 1 sets the fly flag; any other value leaves the field at its IcTask
        // default.
        if (iRet == 1)
        {
            task.m_bFly = true;
        }

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_bGiveUp = (iRet == 0) ? false : true;

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_requireTask = iRet;

        // The value read here is overwritten by the next read; the column is consumed only to keep
        // later columns aligned.
        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }

        task.m_bFail = (iRet == 1) ? true : false;

        // One kill/item target per task; the arrays are indexed by i, so raising this bound
        // requires more columns in the file.
        for (int i = 0; i < 1; ++i)
        {
            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_iKillType[i] = iRet;
            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_iKillCount[i] = iRet;
            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_iItemType[i] = iRet;
            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_iItemCount[i] = iRet;

            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_awardItemId[i] = iRet;
            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_awardItemCount[i] = iRet;
        }

        // One award type and count per metier, indexed by metier - 1 in TryAwardTask.
        for (int i = 0; i < 4; ++i)
        {
            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_iMetierAwardType[i] = iRet;

            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_iMetierAwardCount[i] = iRet;
        }

        // Index 0 and 1 are the two phyles; iPhyle picks between them at run time.
        for (int i = 0; i < 2; ++i)
        {
            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_iStartNpc[i] = iRet;

            if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
            {
                return null;
            }
            task.m_iOverNpc[i] = iRet;
        }

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_awardExp = iRet;
        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_awardMoney = iRet;

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        // Any positive value marks the task mysterious, which hides it from GetAccessTask.
        task.m_bMysteriousTask = iRet > 0 ? true : false;
        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        // Consulted by TryAddTask for ids above 800: a positive value requires an operate event at
        // index value - 1.
        task.m_iDayIndex = iRet;

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_iBeginDemoId = iRet;

        if (!csv.TextGetInt(out iRet, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        task.m_iEndDemoId = iRet;
        return task;
    }

    /// <summary>
    /// Matches the 1024-slot task table; 0 is treated as "no task", for example as an empty
    /// requirement.
    /// </summary>
    public bool IsValidTask(int taskId)
    {
        return taskId > 0 && taskId < 1024;
    }

    /// <summary>
    /// Reads the index from the loaded template, so ids that are not loaded give ETaskIndex.Error.
    /// </summary>
    public ETaskIndex GetTaskIndex(int iTaskId)
    {
        IcTask pTask = FindTask(iTaskId);
        if (pTask != null)
        {
            return pTask.GetTaskIndex();
        }
        return ETaskIndex.Error;
    }

    /// <summary>
    /// Setting the flag also resets the main-city UI timer when that UI exists, so every change to
    /// the current slots goes through this setter rather than the field.
    /// </summary>
    public bool BChangeNowTask
    {
        get
        {
            return this.m_bChangeNowTask;
        }
        set
        {
            m_bChangeNowTask = value;
            if (IcCommonUIManager.Instance.MainCityManage != null)
            {
                IcCommonUIManager.Instance.MainCityManage.ResteCountTime();
            }
        }
    }

    public IcRole NowSelectNpc
    {
        get;
        set;
    }
    public IcRole NowSayTopNpc
    {
        get;
        set;
    }
    /// <summary>
    /// Selects the start and over NPC column (0 or 1); UpdateTaskFromServer derives it from the
    /// role's camp.
    /// </summary>
    public int iPhyle
    {
        get;
        set;
    }
    public void UpdateTaskLinks()
    {
    }
    /// <summary>
    /// Builds the list of tasks the role can accept now. For each NPC entry, tasks of the current
    /// phyle that are not mysterious are kept when TryAddTask accepts them for that NPC id, so NPC
    /// ids below 1 never qualify. The result is also cached for GetCategoryTask.
    /// </summary>
    public void GetAccessTask(out System.Collections.Generic.List<IcTask> pAcceptList)
    {
        pAcceptList = new  System.Collections.Generic.List<IcTask>();
        
        pAcceptList.Clear();

        foreach (System.Collections.Generic.KeyValuePair<int,System.Collections.Generic.List<stPhyleTask>> kvPair in m_oNpcTask)
        {

            int iListCount = kvPair.Value.Count;
            stPhyleTask pStruct;
            for (int i = 0; i < iListCount; ++i)
            {
                pStruct = kvPair.Value[i];
                if (pStruct == null)
                {
                    continue;
                }
                if (pStruct.m_iPhyle != iPhyle)
                {
                    continue;
                }
                if (pStruct.m_pTask == null)
                {
                    continue;
                }
                if (pStruct.m_pTask.m_bMysteriousTask)
                {
                    continue;
                }
                
                if (CGameWorld.GetTaskManager().TryAddTask(pStruct.m_pTask.m_id, kvPair.Key))
                {
                    pAcceptList.Add(pStruct.m_pTask);
                }
            }
        }

        m_pAcceptList = pAcceptList;

    } 
    /// <summary>
    /// Filters the list cached by the last GetAccessTask call; it does not re-check whether the
    /// tasks are still acceptable.
    /// </summary>
    public void GetCategoryTask(int iCategory, out System.Collections.Generic.List<IcTask> pCategoryList)
    {
        pCategoryList = new System.Collections.Generic.List<IcTask>();

        int iAcceptCount = m_pAcceptList.Count;
        for (int i = 0; i < iAcceptCount; ++i)
        {
            if (m_pAcceptList[i].m_category == iCategory)
            {
                pCategoryList.Add(m_pAcceptList[i]);
            }
        }
    }
     /// <summary>
     /// Returns the slot the task would use, or -1 if that slot is occupied. An index outside 0..2
     /// is returned unchanged rather than turned into -1.
     /// </summary>
     public int GetEmptyTaskIndex(int iTaskId)
    {
        int iTaskIndex = (int)GetTaskIndex(iTaskId);
        if (iTaskIndex > -1 && iTaskIndex < 3)
        {
            if (!m_nowTasks[iTaskIndex].IsEmpty())
            {
                iTaskIndex = -1;
            }
        }
        return iTaskIndex;
    }
    /// <summary>
    /// Replaces the whole history mask with 32 ints read in word order; a null packet leaves the
    /// mask untouched.
    /// </summary>
    public void ReadTaskMask(CG_CmdPacket cmd)
    {
        if (cmd == null)
        {
            return;
        }

        for (int i = 0; i < 32; ++i)
        {
            m_taskMask[i] = cmd.ReadInt();
        }
    }
    
    /// <summary>
    /// Checks from the last stage backwards and returns the 1-based position of the highest
    /// finished stage task, or 0 if none is finished. If only task 141 (position 2) is finished,
    /// the result is 3 even though earlier stages are not.
    /// </summary>
    public int GetTaskGuan()
    {
        for (int i = 5; i >= 0; i--)
        {
            if (IsTaskHistory(m_iTaskGuan[i]))
            {
                return i + 1;
            }
        }
        return 0;
    }

    public bool IsGuanTask(int iTaskId)
    {
        for (int i = 0; i < 6; i++)
        {
            if (iTaskId == m_iTaskGuan[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any id up to 40, including 0 and negatives, counts as guide.
    /// </summary>
    public bool IsGuideGuan(int iTaskId)
    {
        if (iTaskId <= 40)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Zero-based stage position, or -1 when the id is not a stage task.
    /// </summary>
    public int GuanIndex(int iTaskId)
    {
        for (int i = 0; i < 6; i++)
        {
            if (iTaskId == m_iTaskGuan[i])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The index must be 0..5, since it indexes the six-entry array directly.
    /// </summary>
    public bool IsFinishGuanTask(int index)
    {
        int guanId = m_iTaskGuan[index];
        if (IsTaskHistory(guanId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Invalid ids report not finished. For id 141: word 141 &gt;&gt; 5 = 4, bit 1 &lt;&lt; 13 =
    /// 8192, so the task counts as finished when m_taskMask[4] &amp; 8192 is set.
    /// </summary>
    public bool IsTaskHistory(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return false;
        }
        int iByte = taskId >> 5;
        if (iByte < 0 || iByte >= 32)
        {
            return true;
        }
        int iBit = 1 << (taskId % 32);
        if ((m_taskMask[iByte] & iBit) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets or clears the history bit without IsValidTask, so id 0 sets bit 0 of word 0; negative
    /// ids give a negative word index and are ignored.
    /// </summary>
    public void SetTaskFinished(int taskId, bool bAdd)
    {
        int iByte = taskId >> 5;
        if (iByte < 0 || iByte >= 32)
        {
            return;
        }
        int iBit = 1 << (taskId % 32);
        if (bAdd)
        {
            m_taskMask[iByte] |= iBit;
        }
        else
        {
            // Inverts the mask so the AND clears only this task's bit and keeps the other 31.
            iBit = ~iBit;
            m_taskMask[iByte] &= iBit;
        }
    }

    public IcTask FindTask(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return null;
        }
        return m_allTasks[taskId];
    }

    /// <summary>
    /// Returns the task's slot only when that slot currently holds this same id; otherwise -1,
    /// which IsNowTask and GetNowTask rely on.
    /// </summary>
    public int GetNowTaskIndex(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return -1;
        }
        ETaskIndex iIndex = GetTaskIndex(taskId);
        if ((int)iIndex > -1 && (int)iIndex < 3)
        {
            if (m_nowTasks[(int)iIndex].m_id == taskId)
            {
                return (int)iIndex;
            }
        }
        return -1;
    }

    public IcTask GetNowTask(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return null;
        }
        int iIndex = GetNowTaskIndex(taskId);
        if (iIndex >= 0 && iIndex < 3)
        {
            return m_nowTasks[iIndex];
        }
        return null;
    }

    public IcTask GetNowTaskByIndex(ETaskIndex iIndex)
    {
        if ((int)iIndex > -1 && (int)iIndex < 3)
        {
            return m_nowTasks[(int)iIndex];
        }
        return null;
    }

    public bool IsNowTask(int taskId)
    {
        int index = GetNowTaskIndex(taskId);
        if (index == -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Resets all history bits and empties all three slots, then raises the change flag so the UI
    /// refreshes.
    /// </summary>
    public void ClearAllTask()
    {
        for (int i = 0; i < 32; i++)
        {
            m_taskMask[i] = 0;
        }
        int count = 3;
        for (int i = 0; i < count; i++)
        {
            m_nowTasks[i].ClearAllData();
        }
        BChangeNowTask = true;
    }

    /// <summary>
    /// Local check before offering or requesting a task. In order: valid id and NPC id of at least
    /// 1, a loaded template, role level at least the task level, not yet finished, prerequisite
    /// finished when it is valid, not already current, and its slot free. For ids above 800 with a
    /// day index, the role's operate event at index dayIndex - 1 must be at least 1; day index 3
    /// queries index 2.
    /// </summary>
    public bool TryAddTask(int taskId, long NpcId)
    {
        if (!IsValidTask(taskId) || NpcId < 1)
        {
            return false;
        }
        IcTask pTask = m_allTasks[taskId];
        if (pTask == null || pTask.m_id != taskId)
        {
            return false;
        }
        int iLevel = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        if (iLevel < pTask.m_level)
        {
            return false;
        }

        if (IsTaskHistory(taskId))
        {
            return false;
        }
        if (IsValidTask(pTask.m_requireTask))
        {
            if (!IsTaskHistory(pTask.m_requireTask))
            {
                return false;
            }
        }
        if (IsNowTask(taskId))
        {
            return false;
        }
        if (GetEmptyTaskIndex(taskId) == -1)
        {
            return false;
        }
        
        if (800 < taskId && pTask.m_iDayIndex > 0)
        {
            int doNum = pTask.m_iDayIndex - 1;
            int doCount = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_OPERATE, doNum);
            if (doCount < 1)
            {
                return false;
            }   
        }
        return true;
    }
    /// <summary>
    /// Sends the re-accept request only when clicks are allowed and TryAddTask passes, then starts
    /// the task wait. The NPC id is narrowed to int and the task id to short on the wire.
    /// </summary>
    public void AddTask(int taskId,long npcId)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }

        if (!TryAddTask(taskId, npcId))
        {
            return;
        }

        CG_CmdPacket cmd = CGameWorld.GetApp().MapNet.BeginWrite();
        cmd.WriteShort((short)EGameClientCmd.EGameCmd_Opera);
        cmd.WriteByte((sbyte)EGameOperaRequest.EGameOpera_Task_Reaccept);
        cmd.WriteInt((int)npcId);
        cmd.WriteShort((short)taskId);
        CGameWorld.GetApp().MapNet.Send(cmd);
        BeginWait();

    }

    /// <summary>
    /// Needs at least one empty backpack grid and then sends the accept request directly, without
    /// TryAddTask and without starting a wait.
    /// </summary>
    public bool AddReadingTask(int iTaskId,long iNpcId)
    {
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount()<1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }
        CG_CmdPacket cmd = CGameWorld.GetApp().MapNet.BeginWrite();
        cmd.WriteShort((short)EGameClientCmd.EGameCmd_Opera);
        cmd.WriteByte((sbyte)EGameOperaRequest.EGameOpera_Task_Accept);
        cmd.WriteInt((int)iNpcId);
        cmd.WriteShort((short)iTaskId);
        CGameWorld.GetApp().MapNet.Send(cmd);

        return true;
    }
    /// <summary>
    /// Copies the template into the task's slot when it is not already current and the slot is
    /// free. For ids from 800 up, the packet must then carry, in order, kill type, kill count, item
    /// type and item count as shorts and the packed map/position int; below 800 the packet is not
    /// read.
    /// </summary>
    public bool StartTask(int taskId, CG_CmdPacket pPacket)
    {
        if (!IsValidTask(taskId))
        {
            return false;
        }
        IcTask pTask = m_allTasks[taskId];
        if(pTask != null)
        {
            if (!IsNowTask(pTask.m_id))
            {
                int index = GetEmptyTaskIndex(pTask.m_id);
                if (index != -1)
                {
                    m_nowTasks[index].Copy(pTask);
                    BChangeNowTask = true;
                    if (taskId >= 800)
                    {
                        for (int j = 0; j < 1; ++j)
                        {
                            m_nowTasks[index].m_iKillType[j] = pPacket.ReadShort();
                            m_nowTasks[index].m_iKillCount[j] = pPacket.ReadShort();

                            m_nowTasks[index].m_iItemType[j] = pPacket.ReadShort();
                            m_nowTasks[index].m_iItemCount[j] = pPacket.ReadShort();
                        }
                        m_nowTasks[index].m_iMapIdXY = pPacket.ReadInt();
                        
                    }
                    
                    UpdateTaskLinks();

                    // Checks UI-tip tasks straight away, in case the required UI step is already
                    // done.
                    if (pTask.IsType((int)TaskType.TASK_UI_TIP))
                    {
                        CheckIsFinishedUITask();
                    }
                    
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Only sends the cancel request; the slot is emptied later by RemoveTask.
    /// </summary>
    public void CancelTask(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return;
        }

        CG_CmdPacket cmd = CGameWorld.GetApp().MapNet.BeginWrite();
        cmd.WriteShort((short)EGameClientCmd.EGameCmd_Opera);
        cmd.WriteByte((sbyte)EGameOperaRequest.EGameOpera_Task_Cancel);
        cmd.WriteShort((short)taskId);
        CGameWorld.GetApp().MapNet.Send(cmd);
    }
    /// <summary>
    /// Empties the slot holding the task, if any, and clears PATHFINDING_TASK even when it pointed
    /// at another task.
    /// </summary>
    public void RemoveTask(int taskId,bool bReset = false)
    {
        if (!IsValidTask(taskId))
        {
            return;
        }
        int index = GetNowTaskIndex(taskId);
        if (index != -1)
        {
            m_nowTasks[index].ClearAllData();
            PATHFINDING_TASK = null;
            BChangeNowTask = true;
        }
    }
    /// <summary>
    /// Only ids up to 800 are recorded in the history mask, so higher ids can pass TryAddTask again
    /// after finishing; the slot is cleared in both cases.
    /// </summary>
    public void FinishTask(int taskId)
    {
        if (!IsValidTask(taskId))
        {
            return;
        }
        if (taskId <= 800)
        {
            SetTaskFinished(taskId, true);
        }
        RemoveTask(taskId);
    }
    /// <summary>
    /// Acts only when the task is in one of the slots. bClear finishes and removes it, bSetMask
    /// only marks it finished while keeping the slot, and otherwise the kill progress is raised to
    /// the target count.
    /// </summary>
    public void FinishTask(int taskId, bool bClear, bool bSetMask)
    {
        if (!IsValidTask(taskId))
        {
            return;
        }
        for (int i = 0; i < 3; ++i)
        {
            if (m_nowTasks[i].m_id != taskId)
            {
                continue;
            }
            if (bClear)
            {
                FinishTask(taskId);
            }
            else if (bSetMask)
            {
                SetTaskFinished(taskId, true);
            }
            else
            {
                for (int j = 0; j < 1; ++j)
                {
                    m_nowTasks[i].m_iKillNum[j] = m_nowTasks[i].m_iKillCount[j] ;
                }
            }
        }
    }
    /// <summary>
    /// Reports the first current task whose start or over NPC for the current phyle is npcId,
    /// returning its id through iTaskId.
    /// </summary>
    public bool IsNowTaskNpc(int npcId,ref int iTaskId)
    {
        if (npcId < 1)
        {
            return false;
        }
        for (int i = 0; i < 3; i++)
        {
            IcTask pTask = m_nowTasks[i];
            if (pTask != null)
            {
                if (pTask.GetStartNpc(iPhyle) == npcId || pTask.GetOverNpc(iPhyle) == npcId)
                {
                    iTaskId = pTask.m_id;
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns false unless the task is current; the finish test itself belongs to
    /// IcTask.CheckFinished.
    /// </summary>
    public bool CheckFinished(int iTaskId,int iOverNpcTypeId)
    {
        if (iOverNpcTypeId < 1 || iTaskId == 0)
        {
            return false;
        }
        int index = GetNowTaskIndex(iTaskId);
        if (index == -1)
        {
            return false;
        }
        IcTask pTask = m_nowTasks[index];
        if (pTask == null)
        {
            return false;
        }
        return pTask.CheckFinished(iOverNpcTypeId);
    }
    /// <summary>
    /// Reads three task ids in slot order. For each valid id the template is copied into slot i and
    /// its progress read by ReadInfo; a failed read returns false at once. An invalid id leaves
    /// that slot as it was, and nothing more is read for it. The phyle is then set from the camp:
    /// camp 1 gives 0, camp 2 gives 1, anything else falls back to 0.
    /// </summary>
    public bool UpdateTaskFromServer(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        for (int i = 0; i < 3; i++)
        {
            short taskId = pPacket.ReadShort();
            if (!IsValidTask(taskId))
            {
                continue;
            }
            m_nowTasks[i].Copy(m_allTasks[taskId]);
            if (!m_nowTasks[i].ReadInfo(pPacket))
            {
                return false;
            }            
        }
        iPhyle = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP) - 1;
        if (iPhyle < 0 || iPhyle > 1)
        {
            iPhyle = 0;
        }
        UpdateTaskLinks();
        return true;
    }
    /// <summary>
    /// Sends the submit request and returns whether the send succeeded; no local state changes.
    /// </summary>
    public bool ChangeTaskState(int taskId, int overNpcId)
    {
        CG_CmdPacket cmd = CGameWorld.GetApp().MapNet.BeginWrite();
        cmd.WriteShort((short)EGameClientCmd.EGameCmd_Opera);
        cmd.WriteByte((sbyte)EGameOperaRequest.EGameOpera_Task_Submmit);

        cmd.WriteInt(overNpcId);
        cmd.WriteShort((short)taskId);
        return CGameWorld.GetApp().MapNet.Send(cmd);
    }
    /// <summary>
    /// Checks that the task is current and unfinished, then counts the backpack grids the reward
    /// needs: one for each award item id above 0 and one for a metier award of the role's metier.
    /// For example, an award item plus a metier award needs 2 empty grids. A reward needing no grid
    /// passes without looking at the backpack.
    /// </summary>
    public bool TryAwardTask(int taskId, bool message)
    {
        if (!IsValidTask(taskId))
        {
            return false;
        }
        IcTask pTask = m_allTasks[taskId];
        if (pTask == null)
        {
            return false;
        }
        
        if (IsTaskHistory(taskId))
        {
            return false;
        }
        if (!IsNowTask(taskId))
        {
            return false;
        }
        short grids = 0;
        for (int i = 0; i < 1; i++)
        {
            int itemId = pTask.m_awardItemId[i];
            if (itemId > 0)
            {
                grids++;
            }
        }
        // Metier 1..4 maps to index 0..3; any other value falls back to 0 so the array index stays
        // in range.
        int phyle = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER) - 1;
        if (phyle < 0 || phyle >= 4)
        {
            phyle = 0;
        }
        if (pTask.m_iMetierAwardType[phyle] > 0)
        {
            grids++;
        }
        if (grids < 1)
        {
            return true;
        }
        CIsContainer pBackpack = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
        if (pBackpack == null)
        {
            return false;
        }
        if (pBackpack.GetEmptyItemCount() < grids)
        {
            IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag));
            return false;
        }
        return true;
    }
    /// <summary>
    /// Sends the award request after TryAwardTask passes and starts the wait only when the send
    /// succeeds.
    /// </summary>
    public bool AwardTask(int taskId,long overNpcId)
    {
        if (TryAwardTask(taskId, true))
        {
            CG_CmdPacket cmd = CGameWorld.GetApp().MapNet.BeginWrite();
            cmd.WriteShort((short)EGameClientCmd.EGameCmd_Opera);
            cmd.WriteByte((sbyte)EGameOperaRequest.EGameOpera_Task_Award);
            cmd.WriteInt((int)overNpcId);
            cmd.WriteShort((short)taskId);
            if (CGameWorld.GetApp().MapNet.Send(cmd))
            {
                BeginWait();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Looks only at slot 0. It asks the server to re-check a UI-tip task there while
    /// CheckFinished(1) still reports it unfinished.
    /// </summary>
    public void CheckFinishedUITask()
    {
        int index = 0;
        if(m_nowTasks[index].m_id > 0)
        {
            if ( m_nowTasks[index].m_type == (short) TaskType.TASK_UI_TIP)
            {
                if (!m_nowTasks[index].CheckFinished(1))
                {
                    CG_CmdPacket cmd = CGameWorld.GetApp().MapNet.BeginWrite();
                    cmd.WriteShort((short)EGameClientCmd.EGameCmd_Opera);
                    cmd.WriteByte((sbyte)EGameOperaRequest.EGameOpera_Task_CheckFinishUI);
                    cmd.WriteShort((short)m_nowTasks[index].m_id);
                    CGameWorld.GetApp().MapNet.Send(cmd);
                }
            }
        }
    }

    /// <summary>
    /// Also looks only at slot 0, but sends the check request when the main role reports the task's
    /// UI step as done. The slot's id is not checked, unlike CheckFinishedUITask.
    /// </summary>
    public void CheckIsFinishedUITask()
    {
        int index = 0;
            if (m_nowTasks[index].m_type == (short)TaskType.TASK_UI_TIP)
            {
                if (CGameWorld.MainRole().CheckIsFinishedUI(m_nowTasks[index]))
                {
                    CG_CmdPacket cmd = CGameWorld.GetApp().MapNet.BeginWrite();
                    cmd.WriteShort((short)EGameClientCmd.EGameCmd_Opera);
                    cmd.WriteByte((sbyte)EGameOperaRequest.EGameOpera_Task_CheckFinishUI);
                    cmd.WriteShort((short)m_nowTasks[index].m_id);
                    CGameWorld.GetApp().MapNet.Send(cmd);
                }
            }
    }
    /// <summary>
    /// Handles the server's award reply: finishes and removes the task locally and refreshes the
    /// NPC task UI. If the template has an end demo id above 0, it closes the city chat window,
    /// resets the window state for the map type and runs the command stored under that id.
    /// </summary>
    public bool OnTaskAward(short iTaskId, CG_CmdPacket pPacket)
    {
        if (pPacket == null || !IsValidTask(iTaskId))
        {
            return false;
        }
        FinishTask(iTaskId);
        UpdateTaskLinks();
        CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskFinishState(iTaskId);
        IcTask pTask = m_allTasks[iTaskId];
        if (pTask != null)
        {
            bool award = false;
            for (int i = 0; i < 1; i++)
            {
                if (pTask.m_awardItemId[i] != 0)
                {
                    award = true;
                    break;
                }
            }
            award = false;
            if (award)
            {
                IcGetAward getanim = IcGetAward.CreateInstance();
                if (getanim != null)
                {
                    for (int i = 0; i < 1; ++i)
                    {
                        if (pTask.m_awardItemId[i] != 0)
                        {
                            getanim.SetAward(i, pTask.m_awardItemId[i], pTask.m_awardItemCount[i]);
                            break;
                        }
                    }
                    getanim.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                }
            }

            if(pTask.m_iEndDemoId>0)
            {
                IcCommonUIManager.Instance.DeleteWindow("citychat", true);
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
                IcCmdParser.instance.Excecute(IcCmdDatabase.instance.QueryCmd(pTask.m_iEndDemoId));
            }
        }
        return true;
    }
    /// <summary>
    /// Reuses the first kill-type value as the kind of window to open for UI-tip tasks; unknown
    /// kinds return false.
    /// </summary>
    private bool GoToOpenUI(IcTask task)
    {
        if (task == null)
        {
            return false;
        }
        switch ((EOpenUIType)task.m_iKillType[0])
        {
            case EOpenUIType.EOpenUIType_DuanZhao:
                IcCommonUIManager.Instance.OpenWindow("castpanel", false, true);
                break;
            case EOpenUIType.EOpenUIType_XiShou:
                IcCommonUIManager.Instance.OpenWindow("castpanel", false, true);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Weapon_XiShou;
                IcCommonUIManager.Instance.BTaskXiShou = true;
                break;
            case EOpenUIType.EOpenUIType_StrengtuItem:
                IcCommonUIManager.Instance.ConnectMake();
                break;
            default:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Moves the role toward whatever the task in slot index needs; the default -1 returns false. A
    /// finished task is handed to its over NPC, or awarded straight away when that NPC id is 0,
    /// which is the only path that returns true. An unfinished task with id 800 or above may
    /// navigate by its packed map position; otherwise OnTaskType picks the action. A slot whose
    /// task is not current leads to its start NPC.
    /// </summary>
    public bool GoToNpc(int index = -1)
    {
        if (index < 0 || index >= 3)
        {
            return false;
        }
        IcTask task = m_nowTasks[index];
        if (task == null)
        {
            return false;
        }
        int iTaskId = task.m_id;
        if (IsNowTask(task.m_id))
        {
            if (task.CheckFinished((int)GAME_NPC.ENPC_TYPE_TASK))
            {
                int iOverNpc = task.m_iOverNpc[iPhyle];
                if (iOverNpc == 0)
                {
                    AwardTask(task.m_id, 0);
                    return true;
                }
                GoToNpc(task, false);
            }
            else
            {
                if (task.m_id >= 800)
                {
                    // Packed as map * 1000000 + x * 1000 + y: 12345678 gives map 12, x 345, y 678,
                    // and navigation then targets (172, 339) because both coordinates are halved.
                    int iMapId = task.m_iMapIdXY;
                    int iMap = iMapId / 1000000;
                    int iMapXY = iMapId % 1000000;
                    int iX = iMapXY / 1000;
                    int iY = iMapXY % 1000;

                    PATHFINDING_TASK = task;
                    // For this task, when the backpack is not of the EIS_PaoShang type, the role
                    // is sent to the start NPC and the map navigation is skipped by zeroing the
                    // map, so control falls through to OnTaskType.
                    if (task.m_id ==  PAOSHANGTASKID)
                    {
                        CIsContainer pPaoShangPack = CGameWorld.MainRole().GetBackPack();
                        if(pPaoShangPack != null && !pPaoShangPack.IseType(EIsType.EIS_PaoShang))
                        {
                            GoToNpc(task, true);
                            iMap = 0;
                        }
                    }
                    if (iMap > 0)
                    {
                        int iMonsterTypeId = task.m_iKillType[0];
                        CGameWorld.FightRole().StartNavigation(iMap, iX/2, iY/2, iMonsterTypeId);
                        return false;
                    }
                }

                if (task.IsType((int)TaskType.TASK_USEITEM_TYPEID))
                {
                }
                if (task.IsType((int)TaskType.TASK_USESKILL))
                {
                }
                OnTaskType(task);
            }
        }
        else
        {
            GoToNpc(task, true);
        }

        return false;
    }
    /// <summary>
    /// A task already finished for its over NPC is awarded directly when that NPC id is 0, or the
    /// role navigates to the NPC. Otherwise the task type chooses the target: the two skill types
    /// and item collection navigate via GoToTaskSkillTar, UI tips open a window, and other types
    /// return false.
    /// </summary>
    public bool OnTaskType(IcTask task)
    {
        if (task != null)
        {
            int iOverNpc = task.m_iOverNpc[iPhyle];
            if (task.CheckFinished(iOverNpc))
            {
                if (iOverNpc == 0)
                {
                    return AwardTask(task.m_id, 0);
                }
                return this.GoToNpc(task, false);
            }
            switch (task.m_type)
            {
                case (int)TaskType.TASK_KDCOUNT_SKILL:
                case (int)TaskType.TASK_USESKILLCOUNT_TYPE:
                case (int)TaskType.TASK_COLLECT_ITEM:
                    return GoToTaskSkillTar(task);
                case (int)TaskType.TASK_UI_TIP:
                    return GoToOpenUI(task);
                default:
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the first kill-type value as the target: two specific ids open a window, and any other
    /// id is passed to navigation.
    /// </summary>
    private bool GoToTaskSkillTar(IcTask task)
    {
        if (task == null)
        {
            return false;
        }
        int skillId = task.m_iKillType[0];

        if (skillId == 8037)
        {
            IcCommonUIManager.Instance.OpenWindow("ItemStrengthenPlane", false, true);
        }
        else if (skillId == 8038)
        {
            IcCommonUIManager.Instance.OpenWindow("CrystalMosaicUINew", false, true);
        }
        else
        {
            return CGameWorld.FightRole().StartNavigation(skillId);
        }
        return true;
    }

    /// <summary>
    /// The task the role is currently navigating for; set by both GoToNpc overloads and cleared by
    /// RemoveTask.
    /// </summary>
    public IcTask PATHFINDING_TASK { get; set; }

    /// <summary>
    /// Records the task before the null check, so a null argument also clears the pathfinding task.
    /// The NPC is the start or over NPC of the current phyle.
    /// </summary>
    public bool GoToNpc(IcTask task, bool start = true)
    {
        PATHFINDING_TASK = task;
        if (task == null)
        {
            return false;
        }
        int npcId = 0;
        if (start)
        {
            npcId = task.GetStartNpc(iPhyle);
        }
        else
        {
            npcId = task.GetOverNpc(iPhyle);
        }
        return CGameWorld.FightRole().StartNavigation(npcId);
    }

    /// <summary>
    /// Stores the target map and the world-map flag on the UI manager before starting navigation to
    /// typeId.
    /// </summary>
    public bool GoToChuanSongMen(int typeId, int mapId)
    {
        IcCommonUIManager.Instance.TaskMapId = mapId;
        IcCommonUIManager.Instance.IsOpenWorldMap = true;
        return CGameWorld.FightRole().StartNavigation(typeId);
    }

    /// <summary>
    /// True when this NPC can give a task that TryAddTask accepts for the current phyle, or when it
    /// is the over NPC of a current task that CheckFinished reports done. Unlike GetAccessTask,
    /// mysterious tasks are not excluded here.
    /// </summary>
    public bool IsRoleTaskCanBeHandle(IcRole role)
    {
        if (role == null)
            return false;
        int iNpcId = role.GetTypeId();
        //2. 接任务
        System.Collections.Generic.List<stPhyleTask> pTaskList = null;
        if (CGameWorld.GetTaskManager().m_oNpcTask.ContainsKey(iNpcId))
        {
            pTaskList = CGameWorld.GetTaskManager().m_oNpcTask[iNpcId];
        }
        
        if (pTaskList != null)
        {
            stPhyleTask pInfo = null;
            bool bCanTask = false;
            for (int i = 0; i < pTaskList.Count; i++)
            {
                pInfo = pTaskList[i];
                if (pInfo == null)
                {
                    continue;
                }
                if (pInfo.m_iPhyle != CGameWorld.GetTaskManager().iPhyle)
                {
                    continue;
                }
                bCanTask = CGameWorld.GetTaskManager().TryAddTask(pInfo.m_pTask.m_id, iNpcId);
                if (bCanTask)
                {
                    return true;
                }
            }
        }
        
        //1. 交任务
        IcTask pMyTask = null;
        for (int i = 0; i < 3; i++)
        {
            pMyTask = CGameWorld.GetTaskManager().m_nowTasks[i];
            if (pMyTask == null)
            {
                continue;
            }
            // Recomputes the phyle from the camp with the same clamp as UpdateTaskFromServer
            // instead of reading the iPhyle property.
            int iPhyle = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP) - 1;
            if (iPhyle < 0 || iPhyle >= 2)
            {
                iPhyle = 0;
            }
            if (iNpcId != pMyTask.m_iOverNpc[iPhyle])
            {
                continue;
            }
            if (pMyTask.CheckFinished(iNpcId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when the first kill-type id of any current task resolves to creature info marked with
    /// the collect NPC action.
    /// </summary>
    public bool IsTaskkillTarReading()
    {
        IcTask pTask = null;
        for (int i = 0; i < 3; i++)
        {
            pTask = CGameWorld.GetTaskManager().m_nowTasks[i];
            if (pTask == null)
            {
                continue;
            }
            for (int j = 0; j < 1; j++)
            {
                int iSkillId = pTask.m_iKillType[j];
                IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(iSkillId);
                if (pInfo != null)
                {
                    if (pInfo.IsNpcDoType((int)E_NpcDoType.ENPC_DOTYPE_COLLECT))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Offers one kill of typeId to every slot, so a single kill can advance several tasks; the
    /// change flag is raised when any slot reports progress.
    /// </summary>
    public void UpdateTaskNum(int typeId)
    {
        if (typeId < 1)
        {
            return;
        }
        
        IcTask task = null;
        for (int i = 0; i < 3; i++)
        {
            task = m_nowTasks[i];
            if(task != null && task.KillEnemy(typeId,1)>0)
            {
                BChangeNowTask = true;
            }
        }
    }
    /// <summary>
    /// Only raises the change flag when a current task concerns the item; no progress is stored
    /// here.
    /// </summary>
    public void UpdateItemTask(int iItemId)
    {
        if (iItemId<1)
        {
            return;
        }
     
        IcTask task = null;
        for (int i = 0; i < 3; ++i)
        {
            task = m_nowTasks[i];
            if(task != null && task.IsItemTask(iItemId))
            {
                BChangeNowTask = true;
            }
        }
    }
    /// <summary>
    /// Registers EndWait as the callback for the application's task wait.
    /// </summary>
    public void BeginWait()
    {
        m_bWaiting = true;
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeTask, new IcWaitConnect.EndWait(EndWait));
    }

    /// <summary>
    /// Closes the application wait only if BeginWait opened it, and clears the flag in both cases.
    /// </summary>
    public void CloseWait()
    {
        if (m_bWaiting)
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeTask);
        }
        m_bWaiting = false;
    }

    /// <summary>
    /// Runs through the delegate passed in BeginWait; it clears the flag and queues the
    /// task-failure text.
    /// </summary>
    public void EndWait()
    {
        m_bWaiting = false;
        IcMessageQueue.PushMessage(Language.Get("TextAddTaskFail"));
    }

    /// <summary>
    /// True when that task occupies its slot, returning its first item type through iCoinTypeId;
    /// otherwise the output stays 0.
    /// </summary>
    public bool IsPaoShangTask(out int iCoinTypeId)
    {
        iCoinTypeId = 0;
        int index = CGameWorld.GetTaskManager().GetNowTaskIndex(PAOSHANGTASKID);
        if (index >= 0 && index < 3)
        {
            iCoinTypeId = CGameWorld.GetTaskManager().m_nowTasks[index].m_iItemType[0];
            return true;
        }
        return false;
    }
}
