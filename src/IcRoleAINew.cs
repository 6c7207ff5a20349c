/*
 * Runs a player's automatic combat on a throttle. Update adds Time.deltaTime on each call and acts
 * about every 0.3 seconds: it handles auto-relive, deferred navigation to task NPCs, task
 * completion, optional pet summoning, target choice and skill casting, in that order. SetAutoState
 * and SetTask turn continuous auto fight on and reset the shared state: start position, skill
 * list, cached servant id and statistics. SetAutoFightOne switches to a single-cast mode whose
 * skill is supplied afterwards through SetFightOneSkill. A task goes through SetTask, then
 * StartAutoTask (directly or through the TaskRoleOk coroutine) to reach the fight state, then
 * UpdateTask, which calls TaskFinished and TaskGotoNpc once the task's finished check passes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcRoleAINew  {
	private IcPlayer m_owner;
    private bool m_bAutoFight = false; // 是否自动战斗
	/// <summary>
	/// Seconds of continuous auto fight. Update grows it by Time.deltaTime, and SetAutoState resets
	/// it when auto fight is enabled. UpdateAiCountDamage compares its sample count against this
	/// value.
	/// </summary>
	public float m_iAllTime = 0f;
	/// <summary>
	/// serverTime of the last automatic relive. A value below 1 lets the next relive happen without
	/// waiting.
	/// </summary>
	public int m_iReliveTime = 0; 
	/// <summary>
	/// Automatic relives in the current session. Once it reaches 5, Update turns auto fight off
	/// instead of reviving. SetAutoState(false) resets it.
	/// </summary>
	public int m_iRoleveCount = 0;
	
	private bool m_bAutoFightOne = false;      // 单次"自动战斗"(使用技能然后设置为false)
    /// <summary>
    /// Skill queued for single-cast mode. Update consumes it once and sets it back to null.
    /// </summary>
    private CBaseSkill m_pFightOneSkill = null;

    /// <summary>
    /// Point the return-to-start logic measures from: the owner may stray 5 (15 on the EMT_SAOBIAN
    /// mount) and a target may be 25 away.
    /// </summary>
    public Vector3 m_vPlayerStartPos = Vector3.zero;

    /// <summary>
    /// Task worked by auto fight. Null means plain fighting with no task tracking.
    /// </summary>
    private IcTask m_pNowTask = null;
    /// <summary>
    /// Stays none until StartAutoTask or TaskRoleOk sets fight. UpdateTask only checks completion
    /// in the fight state.
    /// </summary>
    private EAITaskState m_iTaskState = EAITaskState.none;
    /// <summary>
    /// Task whose NPC navigation was requested while the owner was in combat. Update keeps retrying
    /// TaskGotoNpc with it until navigation happens and clears it.
    /// </summary>
    private IcTask m_pUpdateTaskGoto = null;
    /// <summary>
    /// Task id set from outside. When it is positive, Update navigates by that task's index once
    /// and resets it to -1.
    /// </summary>
    public int m_iTaskOkId = -1;
    /// <summary>
    /// NPC id set from outside. When it is positive, Update starts navigation to it once and ends
    /// auto fight.
    /// </summary>
    public int m_iNpcOkId = -1;
    /// <summary>
    /// Task-index form of deferred navigation. -1 means nothing is pending.
    /// </summary>
    private int m_iUpdateTaskGoto = -1;
    /// <summary>
    /// Cycles 0, 1, 2 through the owner's ordinary skills.
    /// </summary>
    private int m_nowIndex = 0;
    private int m_nowUseSkillIndex = 0;

    /// <summary>
    /// Throttle accumulator. Update acts only once it reaches 0.3 and then zeroes it, so setting it
    /// to 1.0 makes the next Update act at once.
    /// </summary>
    private float time = 0;

    //自动战斗统计模块
    public int[] m_iAiCount = new int[(int)EAICountState.Count];
    /// <summary>
    /// Number of damage samples taken so far by UpdateAiCountDamage.
    /// </summary>
    private int m_iCountDamageTime;
    /// <summary>
    /// Running damage average. -1 means no sample has been taken yet.
    /// </summary>
    public int m_iOldDamage = -1;
    
    /// <summary>
    /// Servant type id cached by InitServant or GetServantId. 0 makes GetServantId search the
    /// servant list again.
    /// </summary>
    private int m_iOldServantId = 0;
    /// <summary>
    /// Skills eligible for auto use, rebuilt by UpdateUseSkill.
    /// </summary>
    private List<CBaseSkill> m_oUseSkill = new List<CBaseSkill>();

    /// <summary>
    /// Wait between pet-call requests. It is set to 5 after a request, and another request is
    /// allowed once it drops below 0.1.
    /// </summary>
    private float m_fCallPetTime = 0f;
    public IcRoleAINew(IcPlayer owner) {
        m_owner = owner;
    }
    /// <summary>
    /// Clears the current task and single-cast mode in both directions, and sets time to 1.0 so the
    /// next Update acts without waiting. Enabling also resets elapsed time, statistics, the skill
    /// list and the target, and records the fighting servant and start position. Disabling only
    /// resets the relive count.
    /// </summary>
    public void SetAutoState(bool b) {
        m_pNowTask = null;
		m_bAutoFight = b;
		m_bAutoFightOne = false;
        time = 1.0f;
        // Cleared before InitServant so that, when no servant is fighting, GetServantId searches
        // the list again rather than reusing an old id.
        m_iOldServantId = 0;
        if (b)
        {
            m_iAllTime = 0f;
            InitAiCount();
            UpdateUseSkill();
            ClearfightRole();
            InitServant();
            if (m_owner)
                m_vPlayerStartPos = m_owner.actorTransform.position;
        }
        else
            m_iRoleveCount = 0;

    }
    public bool IsAutoFight() {
        return m_bAutoFight;
    }
    /// <summary>
    /// Turns continuous auto fight off and clears the queued skill. SetFightOneSkill must therefore
    /// be called after this for Update to cast anything.
    /// </summary>
    public void SetAutoFightOne(bool b) {
        m_bAutoFightOne = b;
        m_pNowTask = null;
        m_bAutoFight = false;
        m_pFightOneSkill = null;
        time = 1.0f;
    }
    public bool IsAutoFightOne(){
        return m_bAutoFightOne;
    }
    public void SetFightOneSkill(CBaseSkill skill) {
        m_pFightOneSkill = skill;
    }


    public bool IsTaskStateFight() {
        return m_iTaskState == EAITaskState.fight;
    }
    public IcTask GetNowTask() {
        return m_pNowTask;
    }
    /// <summary>
    /// A task is accepted only if it passes each gate in order: guide 4 is not active, the task is
    /// not null, it is not a QiangHua task, it is not a convoy task, it is of type ETT_VISIT_STH,
    /// and it is not finished. Convoy tasks, wrong types and finished main tasks turn the owner's
    /// auto fight off. Finished non-main tasks only drop the current task.
    /// </summary>
    public void SetTask(IcTask task, bool bAuto) {
        if (CGameWorld.GetGuideManager().IsInNewGuide && CGameWorld.GetGuideManager().StGuide!=null&&CGameWorld.GetGuideManager().StGuide.m_iId==4)
        {
            return;
        }
        if (task == null) //无任务则不接受
        {
            return;
        }

        bool bIsQiangHua = task.IsQiangHuaTask();
        if (bIsQiangHua)
        {
            return;
        }
       // m_iKillType[0] is read directly, so the task must carry at least one kill type.
       IcRoleInfo kIcRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(task.m_iKillType[0]);
       if (kIcRoleInfo != null && kIcRoleInfo.IsNpcDoType((int)E_NpcDoType.ED_NPC_Convoy)) //护送任务
       {
           if (m_owner != null)
               m_owner.SetAutoFight(false);
           return;
       }
        //目前任务只支持28类型的任务
        if (!task.IsType((int)TaskType.ETT_VISIT_STH))
        {
            if (m_owner != null)
                m_owner.SetAutoFight(false);
            return;
        }
       
        if (task.CheckFinished(1))                 //完成则不接受
        {
            if (CGameWorld.GetTaskManager().GetTaskIndex(task.m_id) != ETaskIndex.Main)
            {
                m_pNowTask = null;
                m_iTaskState = EAITaskState.none;
            }
            else
            {
                if (m_owner != null)
                    m_owner.SetAutoFight(false);
            }
            return;
        }
        if(m_owner != null)
            m_owner.SetTaskOkId(task.m_id); //跟踪任务
        CGameWorld.MainRole().DeselectRole(); //清除目标
        // Sets the flag directly rather than calling SetAutoState, so elapsed time, statistics and
        // relive count carry over.
        m_bAutoFight = true;
        InitServant();
        UpdateUseSkill();
        if (m_owner)
            m_vPlayerStartPos = m_owner.actorTransform.position;
        time = 1.0f; //等1秒才做任务，防止，接任务做一些其他特殊动作
        // A non-main task is tracked only when bAuto is true; otherwise auto fight runs with no
        // task.
        if (bAuto || CGameWorld.GetTaskManager().GetTaskIndex(task.m_id) == ETaskIndex.Main)
        {
            m_pNowTask = task;
        }
        else
        {
            m_pNowTask = null;
        }
        
        // The state is reset, so StartAutoTask must run before UpdateTask will check completion.
        m_iTaskState = EAITaskState.none;

    }
    /// <summary>
    /// Re-checks the current task (finished, type, convoy) and moves to the fight state. This
    /// happens at once when IsShowRoleOk is true, or later through TaskRoleOk. Nothing happens when
    /// auto fight is off or there is no task.
    /// </summary>
    public void StartAutoTask() {
        if (!m_bAutoFight) //不是自动战斗则不做任务
        {
            return;
        }
        if (m_pNowTask != null)
        {
            if (m_pNowTask.CheckFinished(1))  //完成则不接受
            {
                m_iTaskState = EAITaskState.none;
                return;
            }
            // 28 is the same check as TaskType.ETT_VISIT_STH in SetTask.
            if (!m_pNowTask.IsType(28))
            {
                m_pNowTask = null;
                m_iTaskState = EAITaskState.none;
                return;
            }

            IcRoleInfo kIcRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_pNowTask.m_iKillType[0]);
            if (kIcRoleInfo != null && kIcRoleInfo.IsNpcDoType((int)E_NpcDoType.ED_NPC_Convoy))
            {
                m_iTaskState = EAITaskState.none;
                if (m_owner != null)
                    m_owner.SetAutoFight(false);
                return;
            }
            if (CGameWorld.GetFightManager().IsShowRoleOk())
            {
                m_iTaskState = EAITaskState.fight;
                ClearfightRole(); 
            }
            else
            {
                CGameWorld.GetApp().StartCoroutine(TaskRoleOk());
            }
        }
    }
    /// <summary>
    /// After deselecting, waits two frames, then polls IsShowRoleOk once per frame. It enters fight
    /// when that is true. On the 32nd failed poll (icount 31 &gt; 30) it enters fight anyway, so
    /// the state still reaches fight if the check never succeeds.
    /// </summary>
    private IEnumerator TaskRoleOk()
    {
        CGameWorld.MainRole().DeselectRole();  //清除目标
        yield return 0;
        yield return 0;
        int icount = 0;
        while (true)
        {
            yield return 0;
            if (CGameWorld.GetFightManager().IsShowRoleOk())
            {
                m_iTaskState = EAITaskState.fight;
                ClearfightRole(); 
                break;
            }
            if (icount > 10*3)
            {
                m_iTaskState = EAITaskState.fight;
                ClearfightRole(); 
                break;
            }
            icount += 1;
        }
    }
    /// <summary>
    /// Runs once the task's finished check passes. While the task manager reports a state below
    /// ETS_FINISHCANFINISH, the owner is sent to the task NPC; otherwise the task is dropped. The
    /// state returns to none either way.
    /// </summary>
    private void TaskFinished() {
        if (m_pNowTask == null)
        {
            return;
        }
        if (CGameWorld.GetTaskManager() != null && CGameWorld.GetTaskManager().GetNowTaskIndex(m_pNowTask.m_id) < (int)ETaskState.ETS_FINISHCANFINISH)
        {
            TaskGotoNpc(m_pNowTask);
        }
        else
        {
            m_pNowTask = null;
        }
        m_iTaskState = EAITaskState.none;

    }
    /// <summary>
    /// While the owner is fighting, the task is parked in m_pUpdateTaskGoto for Update to retry on
    /// later ticks. Out of combat, it navigates, turns the main role's auto fight off and clears
    /// the parked task. The target is cleared in both cases.
    /// </summary>
    private void TaskGotoNpc(IcTask task) {
        if (task == null)
        {
            return;
        }
        if (m_owner.IsInFight())
        {
            m_pUpdateTaskGoto = task;
        }
        else
        {
            CGameWorld.GetTaskManager().GoToNpc(task);
            CGameWorld.MainRole().SetAutoFight(false);
            m_pUpdateTaskGoto = null;
        }
        ClearfightRole();
    }
    /// <summary>
    /// Same deferral as the task overload, keyed by task index. This overload does not turn auto
    /// fight off. Negative indexes are ignored.
    /// </summary>
    private void TaskGotoNpc(int index) {
        if (index <0)
        {
            return;
        }
        if (m_owner.IsInFight())
        {
            m_iUpdateTaskGoto = index;
        }
        else
        {
            CGameWorld.GetTaskManager().GoToNpc(index);
            m_iUpdateTaskGoto = -1;
        }
        ClearfightRole();
    }
    
    //更新任务状态
    public bool UpdateTask() {
        // A true result lets Update go on to fighting. That happens with no owner, with no task,
        // or with a task in fight that is not yet finished. False means the task is not in fight
        // yet or has just finished, in which case TaskFinished has already run.
        if (m_owner == null)
            return true;
        if (m_pNowTask != null)
        {
            if (m_iTaskState == EAITaskState.fight)
            {
                if (m_pNowTask.CheckFinished(1))
                {
                    TaskFinished();
                    return false;
                }
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Zeros every statistic slot, the damage-average state and the last relive time. Called
    /// whenever auto fight is enabled.
    /// </summary>
    public void InitAiCount()
    {
        for (int i = 0; i < (int)EAICountState.Count; i++)
            m_iAiCount[i] = 0;
        m_iOldDamage = -1;
        m_iCountDamageTime = 0;
        m_iReliveTime = 0;
    }
    /// <summary>
    /// States below Skill or at or above Count are ignored, which keeps the index inside
    /// m_iAiCount.
    /// </summary>
    public void AddAiCount(EAICountState countstate,int num)
    {
        if (countstate<EAICountState.Skill || countstate >= EAICountState.Count)
            return;
        m_iAiCount[(int)countstate] += num;
    }
    /// <summary>
    /// Slot 2 gathers damage between samples. Each sample folds it into the average as the mean of
    /// the new value and the old average, then zeros the slot. Example: a first sample of 100 gives
    /// 100; a next slot value of 60 gives (60 + 100) / 2 = 80.
    /// </summary>
    public void UpdateAiCountDamage()
    {
        if (m_iCountDamageTime > m_iAllTime) //当大于自动战斗时间的时候，不再计算
            return;
        m_iCountDamageTime++;
        int damage = 0;
        if (m_iOldDamage < 0)
        {
            damage = m_iAiCount[2];
        }
        else
            damage = (m_iAiCount[2]+m_iOldDamage)/2;
        m_iOldDamage = damage;
        m_iAiCount[2] = 0;
    }

    /// <summary>
    /// Drops both the selected role and the attack target, so a later tick picks a fresh one.
    /// </summary>
    private void ClearfightRole()
    {
        if (null == m_owner)
            return;
        m_owner.DeselectRole();
        m_owner.SetAttackTarget(null);
    }
    /// <summary>
    /// Sorts by descending SkillCoolDown: a skill with a longer cooldown comes first.
    /// </summary>
    private int SortSkillCoolDown(CBaseSkill skill1, CBaseSkill skill2)
    {
        if (skill1 == null || skill2 == null)
            return 0;
        if (skill1.GetAttr((int)eAttrDB.SkillCoolDown) < skill2.GetAttr((int)eAttrDB.SkillCoolDown))
            return 1;
        return -1;
    }

    //更新自动战斗使用物理技能和法术技能
    private void UpdateUseSkill()
    {
        // Keeps the owner's skills with type id above 1000, the auto-use flag set and class below
        // Item, sorted longest cooldown first. Update's own skill choice filters the full skill
        // set with type id above 400 instead.
        m_oUseSkill.Clear();
        Dictionary<int, CBaseSkill> skills = m_owner.GetPSkill().GetAllSkill();
        foreach (CBaseSkill skill in skills.Values)
        {
            if (skill.m_iTypeId > 1000 && skill.m_bAutoUseSkill && skill.m_eClassType < eClassType.Item)
            {
                m_oUseSkill.Add(skill);
            }
        }
        m_oUseSkill.Sort(SortSkillCoolDown);
    }

    /// <summary>
    /// Caches the type id of the main role's first fighting servant. The cache is left unchanged
    /// when there is none.
    /// </summary>
    private void InitServant()
    {
        if(CGameWorld.MainRole().m_fightServants.Count > 0 && CGameWorld.MainRole().m_fightServants[0] != null)
            m_iOldServantId = CGameWorld.MainRole().m_fightServants[0].GetTypeId();
    }
    /// <summary>
    /// Returns the cached id when set. Otherwise it picks, among the owner's servants other than
    /// type 1274, the one with the largest ERA_POSY, keeping the first found on ties, and caches
    /// it. Example: servants at POSY 3 and 7 give the one at 7. Returns 0 when none qualify.
    /// </summary>
    private int GetServantId()
    {
        if (null == m_owner)
            return 0;
        if (m_iOldServantId > 0)
            return m_iOldServantId;
        int iServantId = 0;
        int iServantPos = 0;
        List<IcRole> servantList = m_owner.GetServantList(true);
        for (int i = 0; i < servantList.Count;i++ )
        {
            if (servantList[i] != null && servantList[i].GetTypeId() != 1274) //1274啊尔法为门神暂时屏蔽
            {
                if (iServantId == 0)
                {
                    iServantId = servantList[i].GetTypeId();
                    iServantPos = servantList[i].GetAttr((int)ERoleAttr.ERA_POSY);
                }
                else if (servantList[i].GetAttr((int)ERoleAttr.ERA_POSY) > iServantPos)
                {
                    iServantId = servantList[i].GetTypeId();
                    iServantPos = servantList[i].GetAttr((int)ERoleAttr.ERA_POSY);
                }
            }
        }
        if(iServantId > 0)
            m_iOldServantId = iServantId;
        return iServantId;
    }
    /// <summary>
    /// True only when the owner has a servant of this type that is not currently fighting.
    /// </summary>
    private bool IsInTypeIdServant(int iType)
    {
        if (null == m_owner)
            return false;
        if (m_owner.FindServantByTypeId(iType) == null)
            return false;
        if (m_owner.GetFightServantByTypeId(iType))
            return false;
        return true;
    }
	/// <summary>
	/// Each acting tick runs, in order: damage sampling, death and relive, owner checks, waiting on
	/// a live target, deferred navigation, outside task or NPC requests, task state, skill choice,
	/// pet call, target choice, then casting.
	/// </summary>
	public void Update() {
        if (!m_bAutoFight && !m_bAutoFightOne)
        {
            return;
        }

		// Only continuous mode adds to elapsed time; single-cast mode does not.
		if(m_bAutoFight)
			m_iAllTime += Time.deltaTime;

		time += Time.deltaTime;
        // At 60 frames per second this acts roughly every 18 frames.
        if (time < 0.3f)
            return;
        time = 0;
        if (m_bAutoFight)
        {
            UpdateAiCountDamage();
        }
	    if (m_owner == null || m_owner.GetPSkill() == null)
		    return;

        // 主人死亡，做一些额外处理
        if (m_owner.GetAlreadyDead() && m_owner.IsDeadStateOk())
        {
            if (m_owner.m_bAutoFightGaoJi && IcSystemConfig.GiveItemGet((int)ESmartAuto.Relive))
            {
				if(m_iRoleveCount < 5)
				{
	                if (m_iReliveTime < 1 || CGameWorld.GetApp().serverTime - m_iReliveTime > 600)
	                {
	                    CIsContainer pack = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
	                    if (pack != null && pack.Count((int)EItemSpecialId.ITEM_ID_QUICK_RELIVE_ITEM) > 0)
	                    {
	                        CGameWorld.MainRole().OnResurrect((int)ResurrectType.ERT_COPY);
                            IcCommonUIManager.Instance.DeleteWindow("resurrectpanel");
                            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
                            m_iReliveTime = CGameWorld.GetApp().serverTime;
							m_iRoleveCount++;
	                        return;
	                    }
	                }
				}
				else
				{
					CGameWorld.MainRole().SetAutoFight(false);
				}
            }
            else
            {
                CGameWorld.MainRole().SetAutoFight(false);
            }
        }

        // The remaining steps need an existing, living owner that the server has not marked dead.
        // A dead owner that was not revived stops here.
        if (!m_owner.IsExist())
        {
            return;
        }

        if (!m_owner.IsAlive())
        {
            return;
        }

        if (m_owner.m_bServerDead)
            return;

        // When ShouldContinueAttack is false, the tick waits while the current target exists and
        // lives, and also when there is no target. Only a dead or vanished target lets it proceed.
        if (!m_owner.ShouldContinueAttack())
        {
            if (m_owner != null && m_owner.GetAttackTarget() != null)
            {
                if (m_owner.GetAttackTarget().IsExist() && m_owner.GetAttackTarget().IsAlive())
                {
                    return;
                }
            }
            else
                return;
        }

        // Pending navigation takes priority over fighting. Each tick retries it until the owner is
        // out of combat.
        if (m_pUpdateTaskGoto != null)
        {
            TaskGotoNpc(m_pUpdateTaskGoto);
            return;
        }

        if (m_iUpdateTaskGoto >=0)
        {
            TaskGotoNpc(m_iUpdateTaskGoto);
            return;
        }
        // The id is reset right away. TaskGotoNpc(int) records its own pending index if the owner
        // is still fighting.
        if (m_iTaskOkId > 0)
        {
            int iTaskIndex = (int)CGameWorld.GetTaskManager().GetTaskIndex(m_iTaskOkId);
            TaskGotoNpc(iTaskIndex);
            m_iTaskOkId = -1;
            return;
        }
        // An NPC request ends auto fight in both the main role and this AI.
        if (m_iNpcOkId > 0)
        {
            CGameWorld.FightRole().StartNavigation(m_iNpcOkId);
            m_iNpcOkId = -1;
            CGameWorld.MainRole().SetAutoFight(false);
            m_bAutoFight = false;
            return;
        }
        // A false result means the task is waiting to enter fight or has just finished, so this
        // tick does not fight.
        if (!UpdateTask())
        {
            return;
        }

        // The same wait as above: while in fight with a living target, no new skill is chosen.
        if (m_owner.IsInFight())
        {
            if (m_owner != null && m_owner.GetAttackTarget() != null)
            {
                if (m_owner.GetAttackTarget().IsExist() && m_owner.GetAttackTarget().IsAlive())
                {
                    return;
                }
            }
            else
                return;
        }
		
		//skill info
		var skills = m_owner.GetPSkill().GetAllSkill();

        CBaseSkill UseSkill = null;
        //自动战斗
        bool bUseSkill = false;
        // Continuous mode takes the first skill, in dictionary enumeration order, that has type id
        // above 400, the auto-use flag and class below Item, and for which TryUseSkill reports
        // SkillSuccess.
        if (m_bAutoFight)
        {
            foreach (CBaseSkill skill in skills.Values)
            {
                if (skill.m_iTypeId > 400 && skill.m_bAutoUseSkill && skill.m_eClassType < eClassType.Item)
                {
                    if (skill.TryUseSkill(m_owner, true) == (int)EErrorType.SkillSuccess)
                    {
                        UseSkill = skill;
                        bUseSkill = true;
                        break;
                    }
                }
            }
        }
		
		// The single-cast skill replaces anything continuous mode picked.
		if(m_bAutoFightOne && m_pFightOneSkill != null)
		{
			bUseSkill = true;
			UseSkill = m_pFightOneSkill;
			m_pFightOneSkill = null;
		}


        if (m_fCallPetTime > 0.0f)
            m_fCallPetTime = m_fCallPetTime - Time.deltaTime;
        // Pet calls need advanced auto with the CallServant option, a pet-time difference of 0 or
        // less or above 30, a map without the blocking state, and fewer than 2 fighting servants.
        // With none fighting, the servant from GetServantId is called. With one fighting, type
        // 1274 is called if it is owned and not fighting. A missing MapNet ends the whole tick.
        if (m_fCallPetTime < 0.1f && m_owner.m_bAutoFightGaoJi && IcSystemConfig.GiveItemGet((int)ESmartAuto.CallServant))
        {
			//调用宠物
			int changePetTime = CGameWorld.GetApp().serverTime - CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_PetTime);
            CBaseMap pstMap = CGameWorld.GetMap();
            if (changePetTime <= 0 || changePetTime > 30)
            {
                if (pstMap != null && !pstMap.IsStateAttr(0x800000) && m_owner.m_fightServants.Count < 2) //0x800000 场景状态 不允许切换战斗宠物
                {
                    if (m_owner.m_fightServants.Count < 1)
                    {
                        int iServantId = GetServantId();
                        if (iServantId > 0)
                        {
                            CNet pstNet = CGameWorld.GetApp().MapNet;
                            if (pstNet == null)
                                return;
                            CG_CmdPacket packet = pstNet.BeginWrite();
                            packet.WriteShort(CmdDefine.c2r_pet_command);            // command
                            packet.WriteByte(CmdDefine.PET_CALL);    // subcmd
                            packet.WriteShort((short)iServantId);
                            pstNet.SendNew(packet, EWaitType.EWaitTypeNone);
                            m_fCallPetTime = 5.0f;
                        }
                    }
                    else if (IsInTypeIdServant(1274))
                    {
                        CNet pstNet = CGameWorld.GetApp().MapNet;
                        if (pstNet == null)
                            return;
                        CG_CmdPacket packet = pstNet.BeginWrite();
                        packet.WriteShort(CmdDefine.c2r_pet_command);            // command
                        packet.WriteByte(CmdDefine.PET_CALL);    // subcmd
                        packet.WriteShort(1274);    // 设置成门神
                        pstNet.SendNew(packet, EWaitType.EWaitTypeNone);
                        m_fCallPetTime = 5.0f;
                    }
                }
            }
        }

		IcRole selectRole = m_owner.GetSelectedRole();
		
		// With no living target, single-cast mode ends without casting. Advanced auto may first
		// walk back to the start point. It then picks a new target through the Hong or Yellow
		// option, Hong taking precedence.
		if (selectRole == null || selectRole.IsAlive() == false)
		{
            if (m_bAutoFightOne)
            {
                m_bAutoFightOne = false;
                return;
            }
	        if (m_owner.m_bAutoFightGaoJi)
	        {
                if (IcSystemConfig.GiveItemGet((int)ESmartAuto.Return))
                {
                    // Example: with the normal radius of 5, an owner 6 away walks back to the
                    // start and the tick ends.
                    int iRadius = (m_owner.GetAttr((int)ERoleAttr.ERA_HUANID) == (int)EMountType.EMT_SAOBIAN ? 15 : 5);
                    if (Mathf.Abs(Vector3.Distance(m_owner.actorTransform.position, m_vPlayerStartPos)) > iRadius)
                    {
                        m_owner.MoveTo(m_vPlayerStartPos, true, true);
                        return;
                    }
                }
		        if (IcSystemConfig.GiveItemGet((int)ESmartAuto.Hong))
		        {
                    selectRole = CGameWorld.GetRoleManager().GetRoleByHongMin();
		        }
		        else if (IcSystemConfig.GiveItemGet((int)ESmartAuto.Yellow))
		        {
                    selectRole = CGameWorld.GetRoleManager().GetRoleByJinYin();
		        }
	        }
			if(selectRole != null)
				m_owner.SelectedRole(selectRole, false);
		}
        else if (m_owner.m_bAutoFightGaoJi && IcSystemConfig.GiveItemGet((int)ESmartAuto.Return) && Mathf.Abs(Vector3.Distance(selectRole.actorTransform.position, m_vPlayerStartPos)) > 25)
        {
            // With the Return option, a living target more than 25 from the start point is dropped
            // and the owner walks back instead.
            m_owner.DeselectRole();
            m_owner.MoveTo(m_vPlayerStartPos, true, true);
            return;
        }

		bool castOk = false;
		
		// Scene skills are aimed at the target's position, or at the main role's own position when
		// there is no target. A failed scene cast clears the scene selection so it does not stay
		// armed. Other skills clear the scene selection, then cast by type id.
		if(bUseSkill)
		{
			if(UseSkill.IsSceneSkill())
			{
				if(selectRole != null)
				{
					CGameWorld.GetFightManager().SelectSceneSkill(UseSkill);
					castOk = CGameWorld.GetFightManager().UseSceneSkill(m_owner, selectRole.GetLocalPosition());
					
					if(!castOk)
						CGameWorld.GetFightManager().SelectSceneSkill(null);
				}
                else
                {
                    CGameWorld.GetFightManager().SelectSceneSkill(UseSkill);
                    castOk = CGameWorld.GetFightManager().UseSceneSkill(CGameWorld.MainRole(), CGameWorld.MainRole().GetLocalPosition());

                    if (!castOk)
                        CGameWorld.GetFightManager().SelectSceneSkill(null);
                }
			}
			else
			{
				CGameWorld.GetFightManager().SelectSceneSkill(null);
				castOk = m_owner.UseSkill(UseSkill.m_iTypeId);
			}
		}
		
		// Fallback when nothing was cast: with no chosen skill, the ordinary skill at m_nowIndex
		// is used. If that slot has no skill, the index advances so the next tick tries the next
		// slot.
		if(!castOk)
		{
			if(UseSkill == null)
			{
				int skillId = m_owner.GetOrdinarySkill(m_nowIndex);
				UseSkill = m_owner.FindSkill(skillId);
			}

            if (UseSkill == null && !bUseSkill)
            {
                m_nowIndex++;
                if (m_nowIndex >= 3)
                    m_nowIndex = 0;
            }
			castOk = m_owner.UseSkill(UseSkill);
		}
				
		// The ordinary rotation advances only after an ordinary cast succeeds. Example: index 2
		// wraps to 0. Chosen skills leave the index alone.
		if(castOk)
		{
            if (!bUseSkill)
            {
                m_nowIndex++;
                if (m_nowIndex >= 3)
                    m_nowIndex = 0;
            }	
		}
	}

    private enum EAITaskState
    {
        none = 0,
        move = 1,
        fight = 2,
    }
}
