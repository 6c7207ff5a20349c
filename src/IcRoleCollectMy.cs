/*
 * Player-side collecting, in two modes. Against a mine, timing follows the collect skill's
 * cooldown and c2r_lifeskill packets confirm it with the server. Against any other role,
 * collecting is read on the client over a fixed 3 seconds and ends with a Lua script or a
 * reading-task update. UpdateCollect pauses with a repeating full-bag message while the pack has
 * no empty slot, starts the animation and first request, and advances m_collectRate.
 * RecvCollectCmd handles server replies: a start reply restarts timing and may grant skill exp,
 * and a failure stops collecting.
 */
using UnityEngine;

public class IcRoleCollectMy : IcRoleCollect
{
    private const int COLLECT_CMD_TYPE_START        = 1;
    private const int COLLECT_CMD_TYPE_SUCCESS_END  = 2;
    /// <summary>
    /// Used both as the interval between full-bag messages and as the duration of a client collect.
    /// </summary>
    private const float LOOP_SHOW_TIP_TIME = 3.0f;


    protected CBaseSkill m_skill;
    /// <summary>
    /// Created on the first full-bag tick. It is cleared once the pack has room, so the next full
    /// tick shows the message at once.
    /// </summary>
    protected IcRegulator m_showTipRegulator;

    /// <summary>
    /// True when the target is not a mine. In that mode there is no skill and no server messages,
    /// and ProcessClientCollect finishes the collect.
    /// </summary>
    protected bool m_bClientCollect;
    protected int m_clientCollectScriptId;

    /// <summary>
    /// Elapsed time divided by duration: -1 before starting, 0 at start. Example: a 4 second
    /// cooldown at 1 second in gives 0.25.
    /// </summary>
    protected float m_collectRate = -1.0f; 

    public IcRoleCollectMy(IcRole role)
        :base(role)
    {
    }

    /// <summary>
    /// Rejects a missing or dead owner and a target already being collected. Mines need HP above 0,
    /// a skill matching their ERA_METIER, and a skill level at least their ERA_LEVEL. Other roles
    /// must not be marked m_bEndCollect. The pack needs an empty slot. Example: a level 5 mine with
    /// a level 4 skill fails with the level message.
    /// </summary>
    public override bool TryStartCollect(IcRole mine)
    {
        if (null == m_owner || null == mine)
        {
            return false;
        }

        if (!m_owner.IsAlive())
        {
            return false;
        }

        if (mine == m_mine)
        {
            return false;
        }

        if (mine.GetPlayerType() == ERoleType.EROLE_MINE)
        {
            if (mine.GetAttr((int)ERoleAttr.ERA_HP) <= 0)
            {
                return false;
            }

            CBaseSkill collectSkill = GetSkill(m_owner, mine);
            if (null == collectSkill)
            {
                IcMessageQueue.PushMessage(Language.Get("Info_LifeSkillNotFound"));
                return false;
            }

            int skillLevel = mine.GetAttr((int)ERoleAttr.ERA_LEVEL);
            if (collectSkill.m_iLevel < skillLevel)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("Info_LifeSkillLevelNotEnough"), skillLevel));
                return false;
            }
        }
        else
        {
            if(mine.m_bEndCollect)
            {
                return false;
            }
        }

        if(IsItemPackFull())
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }

        return true;
    }

   
    public override float GetCollectStatus()
    {
        return m_collectRate;
    }

   
    /// <summary>
    /// The player collects what it is attacking rather than its enemy.
    /// </summary>
    public override IcRole GetNewMine()
    {
        if (null == m_owner)
        {
            return null;
        }

        return m_owner.GetAttackTarget();
    }

    /// <summary>
    /// The mode follows the target type: non-mine targets use client collect with the owner's
    /// script id, and otherwise the skill is looked up. Timing and rate are reset so UpdateCollect
    /// starts afresh once the owner is in range.
    /// </summary>
    public override void StartCollect()
    {
        if (null == m_owner)
        {
            return;
        }

        m_mine = GetNewMine();

        if (null != m_mine && m_mine.GetPlayerType() != ERoleType.EROLE_MINE)
        {
            m_bClientCollect = true;
            m_clientCollectScriptId = m_owner.GetClientCollectScriptId();
        }
        else
        {
            m_bClientCollect = false;
            m_skill = GetSkill(m_owner, m_mine);
        }

        m_startCollectTime = -1.0f;
        m_collectRate = -1.0f;

        ReachTarget(m_mine);
    }


    public override void UpdateCollect()
    {
        if (null == m_owner || null == m_mine)
        {
            return;
        }

        // Only mine collects check HP and existence; client-read targets are not checked here.
        if (!m_bClientCollect)
        {
            if (null == m_skill)
            {
                return;
            }

            if (m_mine.GetAttr((int)ERoleAttr.ERA_HP) <= 0 || !m_mine.IsExist())
            {
                m_owner.StopCollect();
                return;
            }
        }

        // A full pack holds the cycle: the message shows at once, then whenever the regulator
        // reports ready. The rate is still recomputed.
        if(IsItemPackFull())
        {
            if (m_showTipRegulator == null)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                m_showTipRegulator = new IcRegulator(LOOP_SHOW_TIP_TIME);
            }
            else if(m_showTipRegulator.IsReady())
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            }

            UpdateCollectRate();
            return;
        }

        if(m_showTipRegulator != null)
        {
            m_showTipRegulator = null;
        }

        // First tick in range: start the animation, set the rate to 0 and, for a mine, ask the
        // server to start.
        if (m_startCollectTime < 0.0f)
        {
            StartCollect(m_mine);

            m_collectRate = 0.0f;
            
            if (!m_bClientCollect)
            {
                SendCollect(CmdDefine.LIFESKILL_COLLECT_START);
            }
        }
        else if (UpdateCollectRate())
        {
            // The timer restarts at once, so a mine keeps cycling until collecting is stopped. A
            // client collect stops inside ProcessClientCollect.
            m_startCollectTime = Time.time;

            if (!m_bClientCollect)
            {
                SendCollect(CmdDefine.LIFESKILL_COLLECT_FINISH);
            }
            else
            {
                ProcessClientCollect();
            }
        }
    }

    /// <summary>
    /// Duration is 3 seconds for client collect and the skill cooldown for a mine. A duration of 0
    /// or less counts as done at once with rate 1. Returns true once elapsed time reaches the
    /// duration.
    /// </summary>
    private bool UpdateCollectRate()
    {
        float duration = LOOP_SHOW_TIP_TIME;
        if (!m_bClientCollect)
        {
            if (null == m_skill)
            {
                return false;
            }

            duration = m_skill.GetCoolDown();
        }

        float spaceTime = Time.time - m_startCollectTime;
        if (duration > 0.0f)
        {
            m_collectRate = spaceTime / duration;
        }
        else
        {
            m_collectRate = 1.0f;
        }

        return spaceTime >= duration;
    }

    
    public override void EndCollect()
    {
        m_mine = null;
        m_skill = null;
        m_startCollectTime = -1.0f;
        m_collectRate = -1.0f;
    }

    
    /// <summary>
    /// Needs an active mine collect, since client collect has no skill. On start, the skill gains
    /// exp only while its level is below the mine's level plus 2: a level 3 mine grants it to skill
    /// level 4 but not 5. Timing then restarts and start is sent again. Any command that passes the
    /// checks returns true.
    /// </summary>
    public override bool RecvCollectCmd(int cmd, CG_CmdPacket pPacket)
    {
        if (null == pPacket || null == m_owner || null == m_mine || null == m_skill)
        {
            return false;
        }

        if (cmd == CmdDefine.LIFESKILL_COLLECT_START)
        {
            if (m_skill.m_iLevel < m_mine.GetAttr((int)ERoleAttr.ERA_LEVEL) + 2)
            {
                m_skill.ExpPlusPlus();
            }

            m_startCollectTime = Time.time;

            SendCollect(CmdDefine.LIFESKILL_COLLECT_START);
        }
        else if (cmd == CmdDefine.LIFESKILL_COLLECT_FAILD)
        {
            m_owner.StopCollect();
        }

        return true;
    }

    /// <summary>
    /// The packet holds c2r_lifeskill, the subcommand byte and the target id as an int. The result
    /// is whether net.Send succeeded.
    /// </summary>
    private bool SendCollect(sbyte cmd)
    {
        if (null == m_mine)
        {
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net)
        {
            return false;
        }

        CG_CmdPacket packet = net.BeginWrite();
        if (null == packet)
        {
            return false;
        }

        packet.WriteShort(CmdDefine.c2r_lifeskill);
        packet.WriteByte(cmd);
        packet.WriteInt((int)m_mine.GetId());

        if (net.Send(packet))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A positive script id runs the Lua file named by it. Otherwise the target is marked
    /// collected, so TryStartCollect rejects it later, and the tasks are updated. Collecting always
    /// stops afterwards.
    /// </summary>
    private void ProcessClientCollect()
    {
        if (m_clientCollectScriptId > 0)
        {
            IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/readingend/{0}", m_clientCollectScriptId));
        }
        else if (null != m_mine)
        {
            m_mine.m_bEndCollect = true;

            UpdateCollectTask();
        }

        m_owner.StopCollect();
    }

    /// <summary>
    /// Walks the traced task slots. Each task with a valid id whose first kill type equals the
    /// reading target's type id is registered through AddReadingTask. On success, a positive
    /// TeShuNum runs its command. Otherwise the target is deleted after its on-death effect
    /// duration, else after its die animation length, else immediately, and its state switches to
    /// die.
    /// </summary>
    private void UpdateCollectTask()
    {
        if (null == m_mine)
        {
            return;
        }

        
        IcTask readTask = null;
        for (int i = 0; i < TaskDefine.TASK_TRACE_MAX; ++i)
        {
            readTask = CGameWorld.GetTaskManager().m_nowTasks[i];
            if (null == readTask)
            {
                continue;
            }

            if (readTask.m_id < 1)
            {
                continue;
            }

            if (!m_mine.IsNpcDoType((int)E_NpcDoType.ED_NPC_Reading))
            {
                continue;
            }

            if (readTask.m_iKillType[0] != m_mine.GetTypeId())
            {
                continue;
            }

            if (CGameWorld.GetTaskManager().AddReadingTask(readTask.m_id, m_mine.m_iId))
            {
                if (m_mine.IsNpcDoType((int)E_NpcDoType.ED_NPC_Reading) && m_mine.GetRoleInfo() != null)
                {
                    int teShuNum = m_mine.GetTeShuNum();
                    if (teShuNum > 0)
                    {
                        CGameWorld.GetTaskManager().m_iAwardNpcId = m_mine.m_iId;
                        IcCommonUIManager.Instance.DeleteWindow("citychat");
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true,false,false);
                        IcCmdParser.instance.Excecute(IcCmdDatabase.instance.QueryCmd(teShuNum));
                    }
                    else
                    {
                        int iEffectId = m_mine.GetRoleInfo().GetEffectOnDead();
                        if (iEffectId > 0)
                        {
                            IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(iEffectId);
                            if (effectParam != null)
                            {
                                m_mine.DeleteDelay(effectParam.m_duration);
                            }
                        }
                        else if (m_mine.GetAnimatorStateInfo(eAnimatorState.die) != null)
                        {
                            float dieTime = m_mine.GetTimeSpan(eAnimatorState.die);
                            m_mine.DeleteDelay(dieTime);
                        }
                        else
                        {
                            m_mine.Delete();
                        }
                        m_mine.ChangeAnimatorState(eAnimatorState.die);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The skill id is the target's ERA_METIER attribute. Null when either role is null or the
    /// owner lacks the skill.
    /// </summary>
    private CBaseSkill GetSkill(IcRole owner, IcRole mine)
    {
        CBaseSkill skill = null;
        if (null != owner && null != mine)
        {
            int skillId = mine.GetAttr((int)ERoleAttr.ERA_METIER);
            skill = owner.FindSkill(skillId);
        }

        return skill;
    }

    /// <summary>
    /// A missing owner or container counts as full, which blocks collecting.
    /// </summary>
    private bool IsItemPackFull()
    {
        if (null == m_owner)
        {
            return true;
        }

        CIsContainer container = m_owner.GetBackPack();
        if (null == container)
        {
            return true;
        }

        if (container.GetEmptyItemCount() < 1)
        {
            return true;
        }

        return false;
    }
}
