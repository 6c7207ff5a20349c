/*
 * Decides which task marker an NPC shows and which task a click on that NPC acts on, using the
 * task manager reached through CGameWorld. ShowFlag and GetShowTask both read the NPC's entries in
 * m_oNpcTask, keep those matching the player's iPhyle, and ask TryAddTask whether one can be
 * taken. Both also scan the three m_nowTasks slots with CheckFinished. ShowFlag checks offered
 * tasks first, while GetShowTask checks current tasks first. ClickRoleByTask either adds the task
 * or tries to award it, and the two Update methods refresh UI state and task links once a task is
 * taken or finished.
 */
using System.Collections.Generic;


/// <summary>
/// NPC身上任务系统相关
/// </summary>
public class IcTaskForNpc
{
    public IcTaskForNpc()
    {
    }

    /// <summary>
    /// 显示npc身上的标志
    /// </summary>
    /// <param name="role"></param>
    public void ShowFlag(IcRole role)
    {
        if (role == null) return;

        // While the NPC's dialog is open no marker is shown at all, so both scans below are
        // skipped.
        if (role.IsDailogShow())
        {
            ClearFlag(role);
            return;
        }
        
        List<stPhyleTask> npccanhandtask = null;
        int npcid = role.GetTypeId();

        // NPCs with no entry in m_oNpcTask go straight to the current-task check; the key here is
        // the NPC's type id, not its instance id.
        if (CGameWorld.GetTaskManager().m_oNpcTask.ContainsKey(npcid))
        {
            npccanhandtask = CGameWorld.GetTaskManager().m_oNpcTask[npcid];
        }

        if (npccanhandtask != null)
        {
            stPhyleTask curnpctask = null;
            bool have_new_task = false;
            for (int i = 0; i < npccanhandtask.Count; ++i)
            {
                curnpctask = npccanhandtask[i];
                if (curnpctask == null || curnpctask.m_pTask == null) continue;

                // Entries tagged with an iPhyle other than the player's are never offered.
                if (curnpctask.m_iPhyle !=  CGameWorld.GetTaskManager().iPhyle) continue;

                // The first entry TryAddTask accepts wins, so the exclamation marker takes
                // precedence over any question marker and the method returns before current tasks
                // are examined.
                have_new_task = CGameWorld.GetTaskManager().TryAddTask(curnpctask.m_pTask.m_id, npcid);

                if (have_new_task)
                {
                    role.indictor = eIndictor.Exclamation;	//显示感叹号

                    role.m_iNpcSayNum = 0;
                    return;
                }
            }
        }

        bool need_clear_indictor = true;
        IcTask playertask = null;
        // Three fixed slots in m_nowTasks are checked; empty slots are skipped.
        for (int i = 0; i < 3; i++)
        {
            playertask = CGameWorld.GetTaskManager().m_nowTasks[i];
            if (playertask == null)
            {
                continue;
            }

            // The camp attribute minus one picks which of the two m_iOverNpc entries applies: camp
            // 1 gives index 0, camp 2 gives index 1, and any other value, such as camp 0 giving
            // -1, falls back to index 0.
            int teamindex = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP)-1;
            if (teamindex < 0 || teamindex >= 2)
            {
                teamindex = 0;
            }

            // Only a task whose turn-in NPC for this camp is this NPC can raise the question
            // marker; CheckFinished is not called for other tasks.
            if (npcid != playertask.m_iOverNpc[teamindex])
            {
                need_clear_indictor = true;
                continue;
            }

            if (playertask.CheckFinished(npcid))
            {
                role.indictor = eIndictor.Question;		//显示问号
                need_clear_indictor = false;
                role.m_iNpcSayNum = 0;
                break;
            }
        }

        // Reached whenever no marker was chosen, including when all slots are empty, so any
        // earlier marker is removed.
        if (need_clear_indictor)
        {
            ClearFlag(role);
        }
    }

    /// <summary>
    /// 取得npc身上可显示的任务
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public IcTask GetShowTask(IcRole role)
    {
        if (role == null) return null;

        // The order is the reverse of ShowFlag: a current task that CheckFinished accepts is
        // returned before any offered task, and no turn-in NPC or camp check is made here.
        int npcid = role.GetTypeId();
        IcTask playertask = null;
        for (int i = 0; i < 3; i++)
        {
            playertask = CGameWorld.GetTaskManager().m_nowTasks[i];
            if (playertask == null)
            {
                continue;
            }

            if (playertask.CheckFinished(npcid))
            {
                return playertask;
            }
        }

        //任务总单子上的任务	
        List<stPhyleTask> npccanhandtask = null;

        if (CGameWorld.GetTaskManager().m_oNpcTask.ContainsKey(npcid))
        {
            npccanhandtask = CGameWorld.GetTaskManager().m_oNpcTask[npcid];
        }

        //NPC上没有可接的添加任务		
        if (npccanhandtask == null)
        {
            return null;
        }

        for (int i = 0; i < npccanhandtask.Count; ++i)
        {
            playertask = npccanhandtask[i].m_pTask;
            if (playertask == null) continue;

            if (npccanhandtask[i].m_iPhyle !=  CGameWorld.GetTaskManager().iPhyle) continue;

            // Returns the first offered task whose iPhyle matches and that TryAddTask accepts, or
            // null if none qualifies.
            if (CGameWorld.GetTaskManager().TryAddTask(playertask.m_id, npcid))
            {
                return playertask;
            }
        }
        return null;
    }

    /// <summary>
    /// 清除npc身上的任务图标
    /// </summary>
    /// <param name="role"></param>
    public void ClearFlag(IcRole role)
    {
        if (role != null)
        {
            if (role.indictor!=eIndictor.None)
            {
                role.indictor = eIndictor.None;
            }
        }
    }

    /// <summary>
    /// A task that is not yet current is added; a current one is passed to AwardTask, and on
    /// success the NPC's m_iId is stored as m_iAwardNpcId. Both calls pass role.m_iId, whereas the
    /// marker code keys NPCs by GetTypeId.
    /// </summary>
    public void ClickRoleByTask(IcRole role, IcTask task)
    {
        if (role == null || task == null)
        {
            // With a null argument nothing is sent to the task manager; instead a message built
            // from whichever of the name and task id is present is queued.
            IcMessageQueue.PushMessage((role != null ? role.GetName() : string.Empty) + (task != null ? task.m_id.ToString() : string.Empty));
            return;
        }

        if (!CGameWorld.GetTaskManager().IsNowTask(task.m_id))
        {
            CGameWorld.GetTaskManager().AddTask(task.m_id, role.m_iId);
        }
        else
        {
            if (CGameWorld.GetTaskManager().AwardTask(task.m_id, role.m_iId))
            {
                CGameWorld.GetTaskManager().m_iAwardNpcId = role.m_iId;
            }
        }
    }

    #region 任务完成处理
    
    /// <summary>
    /// 触发任务成功时做的事情
    /// 任务接受
    /// </summary>
    /// <param name="taskId"></param>
    public void UpdateTaskTakeState(int taskId)
    {
        // The task-state icon and the TaskStarted flag change before the task is looked up, so
        // they update even when taskId is not a current task.
        IcCommonUIManager.Instance.SetTaskStateUIIconState("icon_028");
        IcCommonUIManager.Instance.TaskStarted = true;

        IcTask ts = CGameWorld.GetTaskManager().GetNowTask(taskId);

        // Non-daily tasks move the dialog panel to the receive state; daily tasks, and ids not
        // found among current tasks, reset the main role's task-ok id to -1 instead.
        if( ts != null && ts.GetTaskIndex() != ETaskIndex.Daily )
        {
            if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
            {
                IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState(taskId, ETaskState.ETS_Receive);
            }
        }
        else
        {
            CGameWorld.MainRole().SetTaskOkId( -1 );
        }

        // Task links are refreshed after the panel update and before the Activity handling below.
        CGameWorld.GetTaskManager().UpdateTaskLinks();

        // For Activity tasks, a positive m_iBeginDemoId closes the citychat window, resets window
        // state for the current map type and runs the command looked up by that id; otherwise the
        // main role starts auto-running the task.
        if (ts != null && ts.GetTaskIndex() == ETaskIndex.Activity)
        {
            if (ts.m_iBeginDemoId > 0)
            {
                IcCommonUIManager.Instance.DeleteWindow("citychat", true);
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
                IcCmdParser.instance.Excecute(IcCmdDatabase.instance.QueryCmd(ts.m_iBeginDemoId));
            }
            else
            {
                CGameWorld.MainRole().SetAutoTask(ts, false);
            }
        }
    }

    /// <summary>
    /// 触发任务完成时做的事情
    /// 任务完成
    /// </summary>
    /// <param name="taskId"></param>
    public void UpdateTaskFinishState(int taskId)
    {
        // Unlike the take path, task links are refreshed before the TaskFinished flag is set and
        // the panel moves to the finish state; the award effect for the task UI type comes last.
        IcCommonUIManager.Instance.SetTaskStateUIIconState("icon_027");
        CGameWorld.GetTaskManager().UpdateTaskLinks();
        IcCommonUIManager.Instance.TaskFinished = true;

        if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState(taskId, ETaskState.ETS_Finish);
        }
        IcCommonUIManager.Instance.SetAwardEffect((int)eCommonUIType.Task);
    }

    #endregion
}
