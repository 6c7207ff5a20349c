/*
 * Runs one role's part in combat. StartFight picks the skill and aims it at a target role or a
 * ground point, taken from the owner's fight data when there is some and otherwise from the role's
 * own selection. UpdateFight is then ticked to move into range and either send a use-skill request
 * or switch the main AI into its use-skill sub-state. During the cast, StartUseSkill turns the
 * caster and plays the animation, UpdateUseSkill leaves the sub-state after the cost time, OnHit
 * spawns projectiles or applies hits, and EndUseSkill settles leftover hits and returns the fight
 * data to the pool. These calls share m_skill, m_target, m_position, m_fightData and two timers,
 * where -1 marks not fighting or not casting.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcRoleFight
{
    public const float ROLE_FIGHT_IDLE_TIME_FIND_TARGET = 0.2f;
    /// <summary>
    /// Seconds the idle state waits before its AI resumes, passed as m_noAIIdleSeconds whenever a
    /// fight drops back to idle to look again for a skill or target.
    /// </summary>
    public const float ROLE_FIGHT_IDLE_TIME_FIND_SKILL = 0.2f;

    /// <summary>
    /// Role this component works for; the methods return early, or skip their work, when it is
    /// null.
    /// </summary>
    private IcRole m_owner = null;

    // fight
    private IcRole m_target = null;
    /// <summary>
    /// Skill chosen by StartFight; while it is null, UpdateFight only drops the role back to idle.
    /// </summary>
    private CBaseSkill m_skill = null;
    /// <summary>
    /// Ground point for scene skills, taken from the fight data's server coordinates or from the
    /// fight manager's selected position; skills aimed at a role do not use it.
    /// </summary>
    private Vector3 m_position = Vector3.zero;
    /// <summary>
    /// When set, the cast follows this fight data: ReachTarget relaxes its range checks, moves
    /// cannot be interrupted and hits use its targets. When null, the cast is local and UpdateFight
    /// sends a use-skill request instead.
    /// </summary>
    private IcFightData m_fightData;

    /// <summary>
    /// Time.time when StartFight ran, or -1 when no fight is active; IsInFight,
    /// ShouldContinueAttack, OnHit and CalcSwordFlyTime all read it.
    /// </summary>
    private float m_startFightTime = -1.0f;
    /// <summary>
    /// Duration of the current skill animation from GetSkillCostTime, or -1 when no skill is in
    /// use; UpdateUseSkill leaves the sub-state once the elapsed time passes it.
    /// </summary>
    public float m_skillCostTime = -1.0f;

    public Vector3 mPosition;
    public Vector3 mTargetPosition;
    public int mBeatBackRate;
    public float mMotionDistance = 0.0f; //角色需要位移的距离
    public bool mBeatenUpdown = false;
    public bool mLoopFall = false;
    public bool mMoveToTarget = false;
    public bool mTargetReached = false;

    // displacement
    public bool m_bDoEndDisplacement = false;
    /// <summary>
    /// StartUseSkill sets the flag and this end point for skills whose end action is
    /// eSkillEndDo.MIACHONG or eSkillEndDo.BENJI.
    /// </summary>
    public Vector3 m_casterEndPosition = Vector3.zero;

    /// <summary>
    /// Pose captured in StartUseSkill for ShowSkillEffect: the caster's position, plus a rotation
    /// that faces the ground point or the target when there is one.
    /// </summary>
    public Vector3 mSkillEffectPosition;
    public Quaternion mSkillEffectRotation;

    public IcRoleFight(IcRole role)
    {
        m_owner = role;
        m_position = Vector3.zero;
    }

    /// <summary>
    /// InitFightData runs first so that nothing from a previous cast carries over. The skill and
    /// aim then come from m_fightData when the owner has some, or else from the selected skill. A
    /// scene skill aims at a point and any other skill aims at a role.
    /// </summary>
    public void StartFight()
    {
        if (m_owner == null)
        {
            return;
        }

		InitFightData();

        m_fightData = m_owner.GetFightData();
        if (m_fightData != null)
        {
            m_skill = m_fightData.m_skill;
            if (m_skill != null)
            {
                if (m_skill.IsSceneSkill())
                {
                    // Fight data stores the scene point in server coordinates, so it is converted
                    // to a world position here.
                    m_position = CGameWorld.GetSceneManager().GetPosition(m_fightData.m_casterEndServerX,
                        m_fightData.m_casterEndServerZ);
                }
                else
                {
                    m_target = m_fightData.GetTarget();
                }
            }
        }
        else
        {
            m_skill = m_owner.GetSelectedSkill();
            if (m_skill != null)
            {
                if (m_skill.IsSceneSkill())
                {
                    m_position = CGameWorld.GetFightManager().m_sceneSkillPosition;
                }
                else
                {
                    m_target = m_owner.CalcAttackTarget(m_skill);
                }
            }
        }

        // Called even when m_target stays null, as it does for scene skills or when no attack
        // target was found.
        m_owner.SelectedRole(m_target);
        
        // change ai state
        if (m_skill == null)
        {
            // With no skill there is nothing to fight with, so the AI goes idle and waits
            // ROLE_FIGHT_IDLE_TIME_FIND_SKILL seconds before retrying; the fight timer below is
            // still started.
            IcStateContext_Idle idleContext = CGameWorld.GetPool().NewStateContextIdle();
            if (idleContext != null)
            {
                idleContext.m_noAIIdleSeconds = ROLE_FIGHT_IDLE_TIME_FIND_SKILL;
            }
            m_owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), idleContext);
        }

        m_startFightTime = Time.time;
    }

    /// <summary>
    /// Clears the target, the skill and the fight data reference and marks the role as out of the
    /// fight. Unlike EndUseSkill, it does not return m_fightData to the pool or reset
    /// m_skillCostTime.
    /// </summary>
    public void EndFight()
    {
        m_target = null;
        m_skill = null;

		m_fightData = null;

        m_startFightTime = -1.0f;
    }

    /// <summary>
    /// Ticked while fighting. Without fight data, it moves into range, sends a use-skill request
    /// and goes idle while keeping the current animation. With fight data, it enters the use-skill
    /// sub-state, for role-targeted skills only after ReachTarget succeeds. A false ReachTarget
    /// usually means a move sub-state or idle has already been entered.
    /// </summary>
    public void UpdateFight()
    {
        if (m_owner == null)
        {
            return;
        }

        // normal attack
        if (m_skill == null)
        {
            ChangeIdle_KeepAni();
            return;
        }

        // scene skill
        if (m_skill.IsSceneSkill())
        {
            if (m_fightData == null)
            {
                // Scene skill cast locally: once the role is in range of m_position, the point is
                // converted back to server coordinates for the request.
                if (ReachTarget(m_position, m_skill))
                {
                    int serverX, serverZ;
                    CGameWorld.GetSceneManager().GetServerPosition(m_position, out serverX, out serverZ);
                    CGameWorld.GetFightManager().SendUseSkill(m_owner, m_skill, null, serverX, serverZ);

                    ChangeIdle_KeepAni();
                    return;
                }
            }
            else
            {
                // Fight data for a scene skill already fixes the end point, so casting starts
                // without any range check.
                m_owner.GetMainAI().ChangeToSubState(IcRoleAIState_UseSkill.Instance(), CGameWorld.GetPool().NewStateContext());
            }
        }
        else
        {
            // normal skill attack
            if (m_fightData == null)
            {
                // No target was found, but the request is still sent with a null target; if it is
                // refused, the AI goes back to idle to search again.
                if (m_target == null)
                {
                    if (!CGameWorld.GetFightManager().SendUseSkill(m_owner, m_skill, m_target))
                    {
                        ChangeIdleFindTarget();
                        return;
                    }
                    else
                    {
                        ChangeIdle_KeepAni();
                        return;
                    }
                }
                else
                {
                    // A target that has left the scene or died ends this attempt, so that a new
                    // target can be found.
                    if (!m_target.IsExist() || !m_target.IsAlive())
                    {
                        ChangeIdleFindTarget();
                        return;
                    }

                    if (ReachTarget(m_target, m_skill))
                    {
                        CGameWorld.GetFightManager().SendUseSkill(m_owner, m_skill, m_target);
                        ChangeIdle_KeepAni();
                        return;
                    }
                }
            }
            else
            {
                // With fight data the hit targets are already decided, so the role only needs to
                // close the range before playing the skill.
                if (ReachTarget(m_target, m_skill))
                {
                    m_owner.GetMainAI().ChangeToSubState(IcRoleAIState_UseSkill.Instance(), CGameWorld.GetPool().NewStateContext());
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Switches the main AI to idle with a short no-AI delay, so that a later idle tick can pick a
    /// new target or skill.
    /// </summary>
    private void ChangeIdleFindTarget()
    {
        if (m_owner == null)
        {
            return;
        }

        IcStateContext_Idle idleContext = CGameWorld.GetPool().NewStateContextIdle();
        
        if (idleContext != null)
        {
            idleContext.m_noAIIdleSeconds = ROLE_FIGHT_IDLE_TIME_FIND_SKILL;
        }
        m_owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), idleContext);
    }

    /// <summary>
    /// Decides whether the attack loop should run again. It returns true when no fight is active,
    /// and false for fight-data casts or a halted AI. It returns true when the skill's action is
    /// not an attack state or when the owner's attack target differs from m_target, and false
    /// otherwise.
    /// </summary>
    public bool ShouldContinueAttack()
    {
        if (m_startFightTime < 0.0f)
        {
            return true;
        }

        // 演示操作，不给继续攻击的
        if (m_fightData != null)
        {
            return false;
        }

        // AI
        if (m_owner != null
            && m_owner.GetAIState() == IcRoleAIState.HALT)
        {
            return false;
        }

        // 没有使用技能
        if (m_skill != null && !IcAnimatorState.IsAtkState(m_skill.GetActionState()))
        {
            return true;
        }

        if (m_owner != null && m_owner.GetAttackTarget() != m_target)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A role is in a fight from StartFight until EndFight; InitFightData alone does not change
    /// this.
    /// </summary>
    public bool IsInFight()
    {
        if (m_startFightTime < 0.0f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Goes idle with m_changeToAwaitImm cleared on the context; UpdateFight uses this after a
    /// use-skill request is sent.
    /// </summary>
    private void ChangeIdle_KeepAni()
    {
        if (m_owner == null)
        {
            return;
        }

        IcStateContext_Idle idleContext = CGameWorld.GetPool().NewStateContextIdle();
        if (idleContext != null)
        {
            idleContext.m_changeToAwaitImm = false;
        }

        m_owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), idleContext);
    }

    /// <summary>
    /// Returns true when the caster may cast on target now. Otherwise it starts a move sub-state
    /// and returns false so the caller waits, or it falls back to idle. A null target, or the
    /// caster itself, counts as reached because nothing has to be approached.
    /// </summary>
    private bool ReachTarget(IcRole target, CBaseSkill skill)
    {
        if (mTargetReached)
        {
            return true;
        }

        if (m_owner == null)
        {
            ChangeIdleFindTarget();
            return false;
        }

        if (target == null || target == m_owner)
        {
            return true;
        }

        IcRoleMove moveModule = m_owner.GetRoleMove();
        // Without a move module the role cannot approach, so fight-data casts go ahead anyway and
        // local casts go ahead only if the role is already in range.
        if (moveModule == null)
        {
            if (m_fightData != null)
            {
                return true;
            }

            if (m_owner.IsInAttackRange(target, skill))
            {
                return true;
            }

            ChangeIdleFindTarget();
            return false;
        }

        // The follow check uses the caster's effective range from GetAttackRange, not the skill's
        // raw range.
        float attackRange = GetAttackRange(m_owner, skill);
        bool isInFollowDistance = moveModule.IsInFollowDistance(target.GetPosition(), m_owner.GetPosition(), attackRange);

        if (isInFollowDistance)
        {
            return true;
        }

        // run to target
        if (m_owner == CGameWorld.MainRole())
        {
            // The main role follows the moving target. The move sub-state reverts to this fight
            // state when it ends, so UpdateFight runs again and checks the range once more.
            moveModule.Follow(target, attackRange);

            IcStateContext_Move moveContext = CGameWorld.GetPool().NewStateContextMove();
            if (moveContext != null)
            {
                moveContext.m_bRevertToSuperState = true;
                if (m_fightData != null)
                {
                    // A fight-data cast must not be cut short while the caster closes in.
                    moveContext.m_bCanBeInterrupted = false;
                }
                m_owner.GetMainAI().ChangeToSubState(IcRoleAIState_Move.Instance(), moveContext);

                return false;
            }
        }
        else
        {
            // Other roles move toward their last server position instead of chasing the target. If
            // MoveTo reports nothing to do, the role counts as in place and the cast goes ahead.
            moveModule.m_moveParam = new stMoveParam(m_owner.m_serverPosition, resetCos: false, onlyRange: true);

            if (moveModule.MoveTo())
            {
                IcStateContext_Move moveContext = CGameWorld.GetPool().NewStateContextMove();
                if (moveContext != null)
                {
                    moveContext.m_bRevertToSuperState = true;
                    if (m_fightData != null)
                    {
                        moveContext.m_bCanBeInterrupted = false;
                    }
                    m_owner.GetMainAI().ChangeToSubState(IcRoleAIState_Move.Instance(), moveContext);

                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        // Reached only when the pool gives no move context, which leaves the role idle to retry.
        ChangeIdleFindTarget();
        return false;
    }

    /// <summary>
    /// Point version of ReachTarget for scene skills. The distance is measured from m_position, the
    /// same point that UpdateFight passes in.
    /// </summary>
    private bool ReachTarget(Vector3 target, CBaseSkill skill)
    {
        if (mTargetReached)
        {
            return true;
        }

        if (m_owner == null || skill == null)
        {
            ChangeIdleFindTarget();
            return false;
        }

        IcRoleMove moveModule = m_owner.GetRoleMove();
        if (moveModule == null)
        {
            if (m_fightData != null)
            {
                return true;
            }

            if (m_owner.IsInAttackRange(target, skill))
            {
                return true;
            }

            ChangeIdleFindTarget();
            return false;
        }

        float attackRange = GetAttackRange(m_owner, skill);
        float myDistance = IcMathUtil.SqrMagnitudeXZ(m_position, m_owner.GetPosition());
        // Adds a 0.6 margin to the attack range. With a range of 2.0 the follow distance is 2.6,
        // so any squared XZ distance up to 6.76 counts as reached.
        float followDistance = attackRange + 0.6f;
        if (myDistance <= followDistance * followDistance)
        {
            return true;
        }

        // Moves toward a spot within attack range of the point, found by CalcChaseToPosition,
        // rather than to the point itself.
        Vector3 followPos = m_owner.CalcChaseToPosition(m_position, attackRange);
        moveModule.m_moveParam = new stMoveParam(followPos, resetCos: true, onlyRange: false);

        if (moveModule.MoveTo())
        {
            IcStateContext_Move moveContext = CGameWorld.GetPool().NewStateContextMove();
            if (moveContext != null)
            {
                moveContext.m_bRevertToSuperState = true;
                if (m_fightData != null)
                {
                    moveContext.m_bCanBeInterrupted = false;
                }
                m_owner.GetMainAI().ChangeToSubState(IcRoleAIState_Move.Instance(), moveContext);

                return false;
            }
        }
        else
        {
            return true;
        }

        ChangeIdleFindTarget();
        return false;
    }

    /// <summary>
    /// The main role asks for the skill's range. Other roles read ERA_ATTACKRANGE, which is stored
    /// in hundredths, so 250 becomes 2.5. A null role gets the 1.0 default.
    /// </summary>
    private float GetAttackRange(IcRole role, CBaseSkill skill)
    {
        float attackRange = 1.0f;

        if (role != null)
        {
            if (role == CGameWorld.MainRole())
            {
                attackRange = role.GetAttackRange(skill);
            }
            else
            {
                attackRange = role.GetValidAttr((int)ERoleAttr.ERA_ATTACKRANGE) / 100.0f;
            }
        }

        return attackRange;
    }

    /// <summary>
    /// Resets the per-cast state, including mTargetReached, so that ReachTarget runs its range
    /// checks again; m_startFightTime is left as it is.
    /// </summary>
    public void InitFightData()
    {
        m_target = null;
        m_skill = null;

		m_fightData = null;

        m_skillCostTime = -1.0f;
        
        mTargetReached = false;
    }

    /// <summary>
    /// Replaces the role that UpdateFight, ReachTarget and StartUseSkill work with.
    /// </summary>
    public void SetTarget(IcRole target)
    {
        m_target = target;
    }

    /// <summary>
    /// Starts the cast. It sets the cooldown, faces the point or target and works out any end
    /// displacement. It hides the mount for skl6 and stores the cost time that UpdateUseSkill and
    /// OnHit rely on, then plays the animation and the effect.
    /// </summary>
    public void StartUseSkill()
    {
        if (m_owner == null || m_skill == null)
        {
            return;
        }

        if (m_fightData != null)
        {
            // Fight-data casts start the skill's full cooldown at once, with start type 0.
            m_skill.SetCoolDown(m_skill.GetCoolDown(), 0);
        }
        else
        {
            // prevent to attack again before switching animator over
            m_skill.SetCoolDown(1.0f, (int)eStartCDType.UseStart);
        }

        mSkillEffectRotation = m_owner.GetRotation();
        mSkillEffectPosition = m_owner.GetPosition();

        if (m_skill.IsSceneSkill())
        {
            // Facing uses only the horizontal direction so the caster does not tilt, and the
            // effect rotation follows it.
            Vector3 forward = m_position - m_owner.GetPosition();
            forward.y = 0.0f;
            forward.Normalize();

            m_owner.TurnToAttack(forward);
            mSkillEffectRotation = Quaternion.LookRotation(forward);
        }
        else
        {
            // Self-targeted and targetless skills keep the caster's current rotation.
            if (m_target != null && m_target != m_owner)
            {
                Vector3 forward = m_target.GetPosition() - m_owner.GetPosition();
                forward.y = 0.0f;
                forward.Normalize();

                m_owner.TurnToAttack(forward);
                mSkillEffectRotation = Quaternion.LookRotation(forward);
            }
        }

        // For eSkillEndDo.MIACHONG the end point comes from CalcTelePortToPosition with the
        // skill's attack range. For eSkillEndDo.BENJI it comes from CalcRushToPosition toward the
        // target, or from CalcTelePortToPosition when there is no target.
        if (m_skill.GetEndDo() == (int)eSkillEndDo.MIACHONG)
        {
            m_bDoEndDisplacement = true;
            m_casterEndPosition = m_owner.CalcTelePortToPosition(m_skill.GetAttackRange());
        }
        else if (m_skill.GetEndDo() == (int)eSkillEndDo.BENJI)
        {
            m_bDoEndDisplacement = true;
            if (m_target != null)
            {
                m_casterEndPosition = m_owner.CalcRushToPosition(m_target);
            }
            else
            {
                m_casterEndPosition = m_owner.CalcTelePortToPosition(m_skill.GetAttackRange());
            }
        }

        eAnimatorState skillActionState = m_skill.GetActionState();
        // skl6 hides the mount; EndUseSkill calls ShowRide to lift the filter again.
        if (skillActionState == eAnimatorState.skl6)
        {
            HideRide();
        }
        
        IcStateContext stateContext = CGameWorld.GetPool().NewStateContextAni();

        // Must be set before OnHit can do anything, because OnHit ignores hits while
        // m_skillCostTime is negative.
        m_skillCostTime = m_owner.GetSkillCostTime(m_skill);
        m_owner.ChangeAnimatorState(skillActionState, stateContext);

        ShowSkillEffect(m_skill, mSkillEffectPosition, mSkillEffectRotation);
    }

    /// <summary>
    /// Filters the horse avatar part and sets its show type to 0 directly, so the mount vanishes
    /// during the skill.
    /// </summary>
    private void HideRide()
    {
        if (m_owner == null)
        {
            return;
        }

        m_owner.SetShowTypeFilter((int)eAvatarCombine.IPART_HORSE, true);
        m_owner.SetShowTypeDirectly((int)eAvatarCombine.IPART_HORSE, 0, 0);
    }

    /// <summary>
    /// Lifts only the filter that HideRide set. It runs after every skill, so it also runs when the
    /// mount was never hidden.
    /// </summary>
    private void ShowRide()
    {
        if (m_owner == null)
        {
            return;
        }

        m_owner.SetShowTypeFilter((int)eAvatarCombine.IPART_HORSE, false);
    }

    /// <summary>
    /// Lets the fight data apply any hits the animation did not reach, returns it to the pool and
    /// clears the skill state. m_startFightTime is left untouched, so the role stays in the fight.
    /// </summary>
    public void EndUseSkill()
    {
		if (m_fightData != null)
		{
			m_fightData.ProcessRemainedHit(m_skill, m_owner);
			
			CGameWorld.GetPool().DeleteFightData(m_fightData);
			m_fightData = null;
		}

		m_target = null;
		m_skill = null;

        m_skillCostTime = -1.0f;

        // Undoes any extra speed that RushTo added.
        ResetRoleSpeed();
        ShowRide();
    }

    /// <summary>
    /// Leaves the use-skill sub-state once elapsedTime exceeds the cost time. When m_skillCostTime
    /// is -1, any elapsed time of zero or more exits at once.
    /// </summary>
    public void UpdateUseSkill(float elapsedTime)
    {
        if (m_owner == null)
        {
            return;
        }

        if (elapsedTime > m_skillCostTime)
        {
            m_owner.GetMainAI().RevertToSuperState();
        }
    }

    /// <summary>
    /// For eSkillEndDo.BENJI skills, moves the caster to the end point in exactly time seconds. It
    /// sets m_extraSpeed to the gap between the needed speed and the normal speed: covering 6 units
    /// in 0.5 s needs 12, so with a base speed of 5 the extra is 7. A zero distance or zero time
    /// skips the move and so avoids dividing by zero.
    /// </summary>
    public void RushTo(float time)
    {
        if (m_owner == null || m_skill == null)
        {
            return;
        }

        if (m_skill.GetEndDo() == (int)eSkillEndDo.BENJI)
        {
            Vector3 casterEndPosition;
            if (m_fightData != null)
            {
                // Fight data gives the end point in server coordinates, while local casts
                // recompute it from the skill's attack range.
                casterEndPosition = CGameWorld.GetSceneManager().GetPosition(m_fightData.m_casterEndServerX,
                                    m_fightData.m_casterEndServerZ);
            }
            else
            {
                casterEndPosition = m_owner.CalcTelePortToPosition(m_skill.GetAttackRange());
            }

            float distance = (casterEndPosition - m_owner.GetPosition()).magnitude;
            if (!Mathf.Approximately(distance, 0.0f)
                && !Mathf.Approximately(time, 0.0f))
            {
                float speed = distance / time;

                IcRoleMove moveModule = m_owner.GetRoleMove();
                if (moveModule != null)
                {
                    m_owner.m_extraSpeed = speed - m_owner.GetSpeed();
                    moveModule.m_moveParam = new stMoveParam(casterEndPosition, resetCos: false, onlyRange: true);
                    moveModule.MoveTo();
                }
            }
        }
    }

    private void ResetRoleSpeed()
    {
        if (m_owner == null)
        {
            return;
        }

        m_owner.m_extraSpeed = 0.0f;
    }

    /// <summary>
    /// Lets joystick-enabled skills keep steering during the cast: MOVE continues with the current
    /// move parameters, and ROTATE turns toward the current move destination at rate 0.1.
    /// </summary>
    public void MoveWhenUsingSkill()
    {
        if (m_owner == null || m_skill == null)
        {
            return;
        }

        if (m_skill.GetJoystickState() == (int)eSKillActionJoystickState.MOVE)
        {
            IcRoleMove moveModule = m_owner.GetRoleMove();
            if (moveModule != null)
            {
                moveModule.MoveTo();
            }
        }
        else if (m_skill.GetJoystickState() == (int)eSKillActionJoystickState.ROTATE)
        {
            IcRoleAction roleActionModule = m_owner.GetRoleAction();
            IcRoleMove moveModule = m_owner.GetRoleMove();
            if (roleActionModule != null && moveModule != null)
            {
                Vector3 direction = moveModule.m_moveParam.m_runToWorldPos - m_owner.GetPosition();
                roleActionModule.RotateTowards(direction, 0.1f);
            }
        }
    }

    /// <summary>
    /// Joystick version: MOVE keeps moving along dir and ROTATE turns toward dir, while other
    /// joystick states ignore the input.
    /// </summary>
    public void MoveWhenUsingSkill(Vector3 dir)
    {
        if (m_owner == null || m_skill == null)
        {
            return;
        }

        if (m_skill.GetJoystickState() == (int)eSKillActionJoystickState.MOVE)
        {
            IcRoleMove moveModule = m_owner.GetRoleMove();
            if (moveModule != null)
            {
                moveModule.KeepMove(dir);
            }
        }
        else if (m_skill.GetJoystickState() == (int)eSKillActionJoystickState.ROTATE)
        {
            IcRoleAction roleActionModule = m_owner.GetRoleAction();
            if (roleActionModule != null)
            {
                roleActionModule.RotateTowards(dir, 0.1f);
            }
        }
    }

    /// <summary>
    /// Handles one hit frame of the animation. It runs only within both a fight and a cast, and it
    /// shakes the camera first. Enemy, center and single-friend path skills spawn path skills in
    /// the form their client effect type selects. Non-path skills with fight data apply the hit to
    /// all targets at once. Other effect objects do nothing here.
    /// </summary>
    public void OnHit(int hitIndex)
    {
        if (m_owner == null || m_skill == null)
        {
            return;
        }

        if (m_startFightTime < 0.0f || m_skillCostTime < 0.0f)
        {
            return;
        }

        ShakeCamera();

        // normal skill
        eEffectObject effectObject = m_skill.GetEffectObject();
        switch (effectObject)
        {
            case eEffectObject.EFFECT_TEAM:
                break;
            case eEffectObject.EFFECT_SELF:
                break;
            case eEffectObject.EFFECT_ENEMY:
            case eEffectObject.EFFECT_CENTER:
            case eEffectObject.EFFECT_SINGLE_FRIEND:
                if (m_skill.IsPathSkill())
                {
                    // Fly effect id used by every branch below.
                    int effectId = m_skill.GetAttr((int)eAttrDB.WX);

                    if (m_skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL
                        || m_skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE)
                    {
                        IcRole target = null;
                        if (m_fightData != null)
                        {
                            target = m_fightData.GetTarget();
                            // The used hit count is the zero-based hitIndex plus one, so hitIndex
                            // 2 records 3.
                            m_fightData.SetUsedHitCount(hitIndex + 1);
                        }

                        IcSkillPath pathSkill = CGameWorld.GetSkillManager().CreatePathSkill(m_skill);
                        if (pathSkill != null)
                        {
                            // Added to the fight manager before the source node is looked up, so
                            // it is added even when that lookup fails.
                            CGameWorld.GetFightManager().AddPathSkill(pathSkill);

                            if (m_fightData != null)
                            {
                                // The path skill gets a copy from CreateFightDataCopy rather than
                                // m_fightData itself, which EndUseSkill returns to the pool.
                                pathSkill.mFightData = m_fightData.CreateFightDataCopy();
                            }

	                        pathSkill.mCasterId = m_owner.GetId();
                            
                            eActorNode sourceNode = pathSkill.GetSkillInfo().m_actorNode;
                            GameObject sourceObject = m_owner.GetNode(sourceNode);
                            
                            if (sourceObject != null)
                            {
                                Vector3 srcPos = sourceObject.transform.position;
                                Vector3 srcForward = m_owner.GetForward();
                                if (target != null)
                                {
                                    srcForward = target.GetPosition() - srcPos;
                                }

                                // This end point is only for the missile case; with a target, the
                                // tracer homes on the target's blood node and dstPos is not used.
                                Vector3 dstPos = srcPos + srcForward * pathSkill.GetDamageRange();

                                int effId = pathSkill.GetAttr((int)eAttrDB.FX);

                                IcEffectBase pathEffect = null;
                                if (target == null)
                                {                                
                                    pathEffect = CGameWorld.GetEffectManager().AddEffectMissile(effectId, srcPos, dstPos,
                                    pathSkill.GetFlySpeed(), effId);
                                }
                                else
                                {
                                    pathEffect = CGameWorld.GetEffectManager().AddEffectTracer(effectId, sourceObject, target.GetNode(eActorNode.blood),
                                    pathSkill.GetFlySpeed());
                                }

                                if (pathEffect != null)
                                {
                                    pathEffect.CreateEffect();
                                    pathEffect.SetCacheType(eEffectCacheType.always);
                                    pathEffect.PlayEffect();
                                }

                                pathSkill.mEffect = pathEffect;
                                pathSkill.mPosition = sourceObject.transform.position;
                                pathSkill.mHitIndex = hitIndex;
                            }
                        }
                    }
                    else if (m_skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_EMISSION)
                    {
                        IcSkillPath pathSkill = CGameWorld.GetSkillManager().CreatePathSkill(m_skill);
                        if (pathSkill != null)
                        {
                            CGameWorld.GetFightManager().AddPathSkill(pathSkill);

                            List<IcRole> targets = null;
                            if (m_fightData != null)
                            {
                                pathSkill.mFightData = m_fightData.CreateFightDataCopy();

                                targets = m_fightData.GetTargets();
                            }

	                        pathSkill.mCasterId = m_owner.GetId();
                            
                            eActorNode sourceNode = pathSkill.GetSkillInfo().m_actorNode;
                            GameObject sourceObject = m_owner.GetNode(sourceNode);
                            
                            if (sourceObject != null)
                            {
                                Vector3 srcForward = m_owner.GetForward();

                                int emitCount = pathSkill.GetAttr((int)eAttrDB.CS);
                                float maxAngle = pathSkill.GetAttr((int)eAttrDB.GEXJ);
                                // Narrows the spread so it just covers the targets; see
                                // AdjustEmitAngle.
                                maxAngle = AdjustEmitAngle(maxAngle, m_owner, targets);

                                int effId = pathSkill.GetAttr((int)eAttrDB.FX);
                                pathSkill.mEffect = CGameWorld.GetEffectManager().AddEffectEmission(effectId, sourceObject,
                                    pathSkill.GetDamageRange(), srcForward, emitCount, maxAngle,
                                    pathSkill.GetFlySpeed(), effId);

                                if (pathSkill.mEffect != null)
                                {
                                    pathSkill.mEffect.CreateEffect();
                                    pathSkill.mEffect.SetCacheType(eEffectCacheType.always);
                                    pathSkill.mEffect.PlayEffect();
                                }
                                
                                pathSkill.mPosition = sourceObject.transform.position;
                                pathSkill.mHitIndex = hitIndex;

                                if (m_fightData != null)
                                {
                                    m_fightData.SetUsedHitCount(hitIndex + 1);
                                }
                            }
                        }
                    }
                    else if (m_skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT)
                    {
                        // create skill
                        IcSkillPath pathSkill = CGameWorld.GetSkillManager().CreatePathSkill(m_skill);
                        if (pathSkill != null && pathSkill.GetSkillInfo() != null)
                        {
                            CGameWorld.GetFightManager().AddPathSkill(pathSkill);

                            if (m_fightData != null)
                            {
                                pathSkill.mFightData = m_fightData.CreateFightDataCopy();
                            }

	                        pathSkill.mCasterId = m_owner.GetId();
                            pathSkill.mHitIndex = hitIndex;

                            List<IcRole> targets = null;
                            if (m_fightData != null)
                            {
                                targets = m_fightData.GetTargets();
                                m_fightData.SetUsedHitCount(hitIndex + 1);
                            }

                            int targetEffect = pathSkill.GetAttr((int)eAttrDB.TRS);

                            eActorNode sourceNode = pathSkill.GetSkillInfo().m_actorNode;
                            
                            float PParam = m_skill.GetEffectObjectClientParam();
                            // With a live first target, the throw lands on that target: at its
                            // blood node when PParam is zero, or at its root transform otherwise.
                            // PParam is also passed as the arc height.
                            if (targets != null && targets.Count > 0 && targets[0] != null
                                && targets[0].GetGameObject() != null)
                            {
                                Transform destTransform = null;
                                
                                if (Mathf.Approximately(PParam, 0.0f))
                                {
                                    destTransform = targets[0].GetNodeTransform(eActorNode.blood);
                                }
                                else
                                {
                                    destTransform = targets[0].GetGameObject().transform;
                                }
                                
                                pathSkill.m_motion = ThrowAt(sourceNode, destTransform, effectId, PParam,
                                        1080.0f,
                                        pathSkill.GetFlyTime(), targetEffect);
                            }
                            else
                            {
                                // Without a target, the throw lands the skill's attack range ahead
                                // of the source node when PParam is zero, or ahead of the caster's
                                // root otherwise.
                                Vector3 destPos = Vector3.zero;
                                if (Mathf.Approximately(PParam, 0.0f))
                                {
                                    destPos = m_owner.GetNodePosition(sourceNode) + m_owner.GetForward() * pathSkill.GetAttackRange();
                                }
                                else
                                {
                                    destPos = m_owner.GetPosition() + m_owner.GetForward() * pathSkill.GetAttackRange();
                                }

                                pathSkill.m_motion = ThrowAt(sourceNode, destPos, effectId, PParam,
                                    1080.0f,
                                    pathSkill.GetFlyTime(),
                                    targetEffect);
                            }
                        }
                    }
                    else if (m_skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_VAMPIRE)
                    {
                        List<IcRole> targets = null;
                        if (m_fightData != null)
                        {
                            targets = m_fightData.GetTargets();
                            m_fightData.SetUsedHitCount(hitIndex + 1);
                        }

                        if (targets != null && targets.Count > 0)
                        {
                            int targetEffect = 0;
                            Transform sourceTransform = m_owner.GetNodeTransform(m_skill.GetSkillInfo().m_actorNode);
                            float flyTime = m_skill.GetFlyTime();

                            // Creates one path skill per non-null target, each with fight data
                            // made for that target's id only.
                            for (int i = 0; i < targets.Count; i++)
                            {
                                IcRole target = targets[i];
                                if (target != null)
                                {
                                    IcSkillPath pathSkill = CGameWorld.GetSkillManager().CreatePathSkill(m_skill);
                                    if (pathSkill != null && pathSkill.GetSkillInfo() != null)
                                    {
                                        CGameWorld.GetFightManager().AddPathSkill(pathSkill);
                                        if (m_fightData != null)
                                        {
                                            pathSkill.mFightData = m_fightData.CreateFightData(target.GetId());
                                        }
                                        pathSkill.mCasterId = m_owner.GetId();
                                        pathSkill.mHitIndex = hitIndex;

                                        pathSkill.m_motion = ThrowAt(eActorNode.blood,
                                            sourceTransform,
                                            effectId, 2.0f, 1080.0f,
                                            flyTime,
                                            targetEffect);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        IcSkillPath pathSkill = CGameWorld.GetSkillManager().CreatePathSkill(m_skill);
                        if (pathSkill != null)
                        {
                            CGameWorld.GetFightManager().AddPathSkill(pathSkill);

                            List<IcRole> targets = null;
                            if (m_fightData != null)
                            {
                                targets = m_fightData.GetTargets();
                                m_fightData.SetUsedHitCount(hitIndex + 1);
                                pathSkill.mFightData = m_fightData.CreateFightDataCopy();
                            }

	                        pathSkill.mCasterId = m_owner.GetId();
                            pathSkill.mHitIndex = hitIndex;

                            // The remaining client effect types launch sword attacks. The trailing
                            // arguments follow the order LaunchSwordAttack expects: fly time,
                            // effect id, spread angle and damage range.
                            float maxAngle = pathSkill.GetAttr((int)eAttrDB.GEXJ);
                            maxAngle = AdjustEmitAngle(maxAngle, m_owner, targets);
                            float flyTime = CalcSwordFlyTime(pathSkill, targets);

                            pathSkill.mLaunchSwordCount = LaunchSwordAttack(m_skill.GetEffectObjectClient(),
                                                             targets, flyTime, effectId, maxAngle,
                                                             pathSkill.GetDamageRange());
                        }
                    }
                }
                else
                {
                    // Non-path skills resolve all targets at this hit with no projectile, and only
                    // when fight data is present.
                    if (m_fightData != null)
                    {
                        m_fightData.HitAllTargets(m_skill, m_owner, hitIndex);
                        m_fightData.SetUsedHitCount(hitIndex + 1);
                    }
                }
                break;
            case eEffectObject.EFFECT_PET:
                break;
            case eEffectObject.EFFECT_SCENE:
                break;
            default:
                // Unknown effect object values are logged and otherwise ignored.
                IcLog.LogError(string.Format("unimplement m_skill eEffectObject={0}.", effectObject.ToString()), null);
                break;
        }
    }

    /// <summary>
    /// Returns the full spread angle needed to cover the target farthest off the caster's forward,
    /// capped at the configured angle, and a non-positive configured angle counts as 360. With 90
    /// configured and targets at 30 and 60 degrees, the largest angle is 60, which is capped to the
    /// half-angle 45 and returned as 90. A single target at 20 degrees gives 40, and with no
    /// targets the configured angle is returned.
    /// </summary>
    private float AdjustEmitAngle(float emitAngle, IcRole caster, List<IcRole> targets)
    {
        if (emitAngle <= 0.0f)
        {
            emitAngle = 360.0f;
        }

        if (caster == null || targets == null || targets.Count < 1)
        {
            return emitAngle;
        }

        float halfAngle = emitAngle / 2.0f;
        float maxAngle = 0.0f;
        Vector3 casterPos = caster.GetPosition();
        Vector3 casterForward = caster.GetForward();

        for (int i = 0; i < targets.Count; i++)
        {
            IcRole role = targets[i];
            if (role == null)
            {
                continue;
            }

            Vector3 targetPos = role.GetPosition();
            Vector3 casterToTarget = targetPos - casterPos;
            float angle = Vector3.Angle(casterToTarget, casterForward);
            if (maxAngle < angle)
            {
                maxAngle = angle;
            }
        }

        if (maxAngle > halfAngle)
        {
            maxAngle = halfAngle;
        }

        return maxAngle * 2.0f;
    }

    /// <summary>
    /// Runs only for the fight role. The YSCS attribute sets both chance and strength: its absolute
    /// value is a percent chance, and values over 100 mean a stronger shake with 100 taken off the
    /// chance. So 130 shakes at 1.8 with 30% odds, 60 shakes at 1.2 with 60%, -40 uses the default
    /// shake with 40%, and 0 never shakes.
    /// </summary>
    private void ShakeCamera()
    {
        if (m_owner == null || m_skill == null)
        {
            return;
        }

        if (m_owner == CGameWorld.FightRole())
        {
            // Random.Range with ints excludes the upper bound and gives 0 to 99, so any percent of
            // 100 or more always shakes.
            int random = Random.Range(0, 100);
            int shakeParam = m_skill.GetAttr((int)eAttrDB.YSCS);
            bool seriousShake = (shakeParam > 100);
            int shakePercent = Mathf.Abs(shakeParam);
            if (seriousShake)
            {
                shakePercent -= 100;
            }
            if (shakePercent > random)
            {
                if (shakeParam < 0)
                {
                    CGameWorld.GetCameraManager().ShakeCamera();
                }
                else if (seriousShake)
                {
                    Vector3 forward = CGameWorld.GetCameraManager().Forward();
                    CGameWorld.GetCameraManager().ShakeCamera(forward * 1.8f, 0.3f); // override forward
                }
                else
                {
                    Vector3 forward = CGameWorld.GetCameraManager().Forward();
                    CGameWorld.GetCameraManager().ShakeCamera(forward * 1.2f, 0.3f); // override forward
                }
            }
        }
    }

    // effect
    public IcMotion ThrowAt(eActorNode actorNode, Vector3 pt, int flyEffect,
        float maxHeight, float rotateSpeed, float time, int targetEffect)
    {
        // Creates a separate object at the caster's actorNode that carries a follow effect and
        // flies to pt in time seconds. It returns the object's motion, or null when the owner or
        // the node is missing.
        if (m_owner == null)
        {
            return null;
        }

        IcMotion motion = null;
        GameObject target = m_owner.GetNode(actorNode);
        if (target != null)
        {
            Transform targetTransform = target.transform;

            // Starts at the node's current position but is not parented to the caster.
            GameObject flyObject = new GameObject("throw object");
            flyObject.transform.position = targetTransform.position;

            IFollowTarget followIf = flyObject.AddComponent<IcFollowTarget>();
            IcEffectBase flyEffectObject = CGameWorld.GetEffectManager().AddEffectFollow(flyEffect, followIf);
            if (flyEffectObject != null)
            {
                flyEffectObject.CreateEffect();
                flyEffectObject.SetCacheType(eEffectCacheType.always);
                flyEffectObject.PlayEffect();
            }
            
            // Heights below float.Epsilon, including zero and negative values, fly straight with
            // IcMotion; larger heights use IcMotionSpline with that peak height.
            if (maxHeight < float.Epsilon)
            {
                motion = flyObject.AddComponent<IcMotion>();
                motion.time = time;
                motion.destination = pt;
                motion.autoDestory = true;
                motion.targetEffect = targetEffect;
                motion.flyEffect = flyEffectObject;
            }
            else
            {
                IcMotionSpline motionSpline = flyObject.AddComponent<IcMotionSpline>();
                motionSpline.maxHeight = maxHeight;
                motion = motionSpline;
                motion.time = time;
                motion.destination = pt;
                motion.autoDestory = true;
                motion.targetEffect = targetEffect;
                motion.flyEffect = flyEffectObject;

                if (Mathf.Abs(rotateSpeed) > 0.0f)
                {
                    IcRotation rotation = flyObject.AddComponent<IcRotation>();
                    rotation.rotateSpeed = rotateSpeed;
                    rotation.space = Space.Self;
                    rotation.point = Vector3.zero;

                    // The spin axis is the flat flight direction turned 90 degrees about Y, so the
                    // object tumbles end over end along its path.
                    Vector3 axis = pt - targetTransform.position;
                    axis.y = 0.0f;
                    axis.Normalize();

                    rotation.axis = Quaternion.Euler(0.0f, 90.0f, 0.0f) * axis;
                }
            }
        }

        return motion;
    }

    public IcMotion ThrowAt(eActorNode actorNode, Transform target, int flyEffect,
        float maxHeight, float rotateSpeed, float time, int targetEffect)
    {
        return null;
    }

    /// <summary>
    /// Shortens the skill's fly time so swords land before the cast ends. With a cost time of 1.5
    /// and 1.0 s elapsed since StartFight, 0.5 s remain, so a fly time of 0.8 becomes 0.5. If no
    /// time remains, or the fly time already fits, it is kept; without a skill or owner 1.0 is
    /// used.
    /// </summary>
    private float CalcSwordFlyTime(CBaseSkill pathSkill, List<IcRole> targets)
    {
        float flyTime = 1.0f;

        if (pathSkill != null && m_owner != null)
        {
            flyTime = pathSkill.GetFlyTime();
            float delta = m_skillCostTime - (Time.time - m_startFightTime);
            if (delta > 0.0f && delta < flyTime)
            {
                flyTime = delta;
            }
        }   

        return flyTime;
    }

    /// <summary>
    /// Passes the targets to the equip manager's sword launcher and returns its result, or returns
    /// -1 when there is no equip manager or args does not hold exactly four values.
    /// </summary>
    public long LaunchSwordAttack(
        eEffectObjectClient effectObj,
        List<IcRole> targetRoles,
        params float[] args)
    {
        // args: flyTime, effectId, maxAngle, dispatchRadius

        if (m_owner == null || m_owner.GetEquipManager() == null)
        {
            return -1;
        }

        if (args == null ||args.Length != 4)
        {
            return -1;
        }

        Transform[] targetTransforms = null;
        if (targetRoles != null && targetRoles.Count > 0)
        {
            // The transforms stay index-aligned with targetRoles, with null wherever a role or its
            // game object is missing.
            targetTransforms = new Transform[targetRoles.Count];
            for (int i = 0; i < targetRoles.Count; i++)
            {
                IcRole role = targetRoles[i];
                if (role != null && role.GetGameObject() != null)
                {
                    targetTransforms[i] = role.GetNode(eActorNode.blood).transform;
                }
                else
                {
                    targetTransforms[i] = null;
                }
            }
        }

        // Any client effect other than rotate-around or split-shot uses linear chase.
        IcEquipSwordController.AttackStyle style = IcEquipSwordController.AttackStyle.LinearChase;
        if (effectObj == eEffectObjectClient.EFFECT_ROTATE_AROUND)
        {
            style = IcEquipSwordController.AttackStyle.RotateAround;
        }
        else if (effectObj == eEffectObjectClient.EFFECT_SPLIT_SHOT)
        {
            style = IcEquipSwordController.AttackStyle.SplitShot;
        }
        
        if (targetTransforms == null)
        {
            if (style == IcEquipSwordController.AttackStyle.LinearChase
                || style == IcEquipSwordController.AttackStyle.RotateAround)
            {
                // Without targets, linear-chase and rotate-around swords fly to three points from
                // CalcEmitTargets, spread across angle args[2] within radius args[3]. Split-shot
                // gets a null transform array.
                Vector3[] targetPositions = IcMathUtil.CalcEmitTargets(m_owner.GetPosition(), m_owner.GetForward(),
                        args[2], args[3], 3);
                
                return m_owner.GetEquipManager().LaunchAttack(style, targetPositions, args);
            }
        }

        return m_owner.GetEquipManager().LaunchAttack(style, targetTransforms, args);
    }

    // effect
    private void ShowSkillEffect(CBaseSkill skill, Vector3 position, Quaternion rotation)
    {
        if (m_owner == null || skill == null)
        {
            return;
        }

        // Uses the pose captured in StartUseSkill, not the caster's current pose.
        m_owner.ShowSkillEffect(skill, position, rotation);
    }

    public void Clear()
    {
    }
}
