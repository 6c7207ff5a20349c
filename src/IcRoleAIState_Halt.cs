/*
 * Halted state used for hits, stuns and falls. The role stops moving, either freezes its animation
 * or plays the given animator state, and may be knocked back toward a position. Each tick compares
 * the time elapsed since Enter with the context's duration. When that runs out, a fall animation
 * chains into the next fall stage as a new Halt, and anything else returns to Idle. Hits taken
 * while halted can lengthen a freeze or make a fall repeat. The values come from the
 * IcStateContext_Halt filled by ChangeToHalt or Stun.
 */
using UnityEngine;
using System;
/// <summary>
/// Role halted state
/// </summary>
public class IcRoleAIState_Halt : IcRoleAIState
{
    public IcRoleAIState_Halt() : base()
    {
        m_aiState = IcRoleAIState.HALT;
    }

    //------------------------------------------------------------
    private static IcRoleAIState_Halt m_instance = null;
    public static IcRoleAIState_Halt Instance()
    {
        if (m_instance == null)
        {
            m_instance = new IcRoleAIState_Halt();
        }

        return m_instance;
    }

    //------------------------------------------------------------
    public override void Enter(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        base.Enter(owner, context);
        StopMoveWithoutChangeState(owner);

        IcStateContext_Halt newContext = context as IcStateContext_Halt;
        if (newContext == null)
        {
            return;
        }

        if (newContext.m_stopAnimation)
        {
            owner.StopAnimation();
        }
        else
        {
            owner.ChangeAnimatorState(newContext.m_eState, null);
            // A duration below Mathf.Epsilon means the halt lasts as long as the animation, as
            // reported by GetTimeSpan for that state.
            if (newContext.m_disableDuration < Mathf.Epsilon)
            {
                newContext.m_disableDuration = owner.GetTimeSpan(newContext.m_eState);
            }
            // Only fall and beaten trigger a knock-back; other halt animations keep the role in
            // place.
            if (newContext.m_eState == eAnimatorState.fall || newContext.m_eState == eAnimatorState.beaten )
            {
                BeatenBack(owner, newContext.m_rate, newContext.m_distance, newContext.m_disableDuration, newContext.m_position);
            }
        }
    }

    public override void Execute(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        //如果HP<=0 则Die
        if (CheckDead(owner, context))
        {
            return;
        }

        // update information while beatback
        IcRoleMove roleMove = owner.GetRoleMove();
        if (roleMove != null)
        {
            // The move component is still updated here because a knock-back started in Enter runs
            // as a move.
            roleMove.Update();
        }

        IcStateContext_Halt newContext = context as IcStateContext_Halt;
        if (newContext == null)
        {
            return;
        }

        owner.ShowDamage();

        float fCurrentTime = Time.time;
        float elapsedTime = fCurrentTime - newContext.m_startTime;
        // Example: a halt entered at 10.0 with a duration of 0.8 ends on the first tick after
        // 10.8.
        if (elapsedTime > newContext.m_disableDuration)
        {
            if (newContext.m_stopAnimation)
            {
                owner.ResumeAnimation();
            }

            if (IcAnimatorState.IsFallState(newContext.m_eState))
            {
                IcStateContext_Halt commonNewContext = CGameWorld.GetPool().NewStateContextHalt();
                if (commonNewContext != null)
                {
                    // Chaining: fall_s becomes fall, fall becomes fall_e, fall_e becomes up, and
                    // any other state becomes await.
                    commonNewContext.m_eState = GetFallNextState(newContext.m_eState);

                    // A fall_s hit received during fall (see Beaten) sets m_loopFall, so fall
                    // repeats instead of moving on to fall_e.
                    if (newContext.m_eState == eAnimatorState.fall && newContext.m_loopFall)
                    {
                        commonNewContext.m_eState = eAnimatorState.fall;
                    }
                    // Only a fall stage carries the knock-back data over, so entering it can knock
                    // the role back again; the other stages stay in place.
                    if (commonNewContext.m_eState == eAnimatorState.fall)
                    {
                        commonNewContext.m_distance = newContext.m_distance;
                        commonNewContext.m_rate = newContext.m_rate;
                        commonNewContext.m_position = newContext.m_position;
                    }
                }
                owner.GetMainAI().ChangeState(Instance(), commonNewContext);
            }
            else
            {
                owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
            }

        }
    }

    public override void Exit(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        IcStateContext_Halt newContext = context as IcStateContext_Halt;
        if (newContext == null)
        {
            return;
        }

        // Leaving the state by any route, not only by timing out, resumes a frozen animation.
        if (newContext.m_stopAnimation)
        {
            owner.ResumeAnimation();
        }
    }

    public override bool Beaten(IcRole owner, IcStateContext context, ref stRoleAIStateEventParam param)
    {
        if (owner == null)
        {
            return false;
        }

        IcStateContext_Halt newContext = context as IcStateContext_Halt;
        if (newContext == null)
        {
            return false;
        }

        // A longer freeze extends the current one while the start time stays the same. Example: a
        // 0.5 s freeze hit by a 1.2 s freeze 0.3 s in ends 1.2 s after the first began. A shorter
        // freeze is ignored and reported as not handled.
        if (newContext.m_stopAnimation && param.m_bool1 && newContext.m_disableDuration < param.m_fNum1)
        {
            newContext.m_disableDuration = param.m_fNum1;
            return true;
        }
        // A fall_s hit during fall refreshes the knock-back data and marks the fall to repeat,
        // instead of restarting the halt.
        if (newContext.m_eState == eAnimatorState.fall && param.m_eState == eAnimatorState.fall_s)
        {
            newContext.m_distance = param.m_fNum2;
            newContext.m_rate = param.m_iNum1;
            newContext.m_position = param.m_pos1;
            newContext.m_loopFall = true;
            return true;
        }
        return false;
    }

    public override bool Collect(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        // The player's fight role cannot start collecting while halted; other roles switch to
        // Collect directly.
        if (owner == CGameWorld.FightRole())
        {
            return false;
        }

        owner.GetMainAI().ChangeState(IcRoleAIState_Collect.Instance(), CGameWorld.GetPool().NewStateContext());

        return true;
    }

    private eAnimatorState GetFallNextState(eAnimatorState eState)
    {
        if (eState == eAnimatorState.fall_s)
        {
            return eAnimatorState.fall;
        }
        else if (eState == eAnimatorState.fall)
        {
            return eAnimatorState.fall_e;
        }
        else if (eState == eAnimatorState.fall_e)
        {
            return eAnimatorState.up;
        }
        else
        {
            return eAnimatorState.await;
        }
    }

    private void BeatenBack(IcRole owner, int rate, float distance, float time, Vector3 targetPos)
    {
        // A zero chance, distance or time means no knock-back. The time check also keeps the
        // division below from dividing by zero.
        if (owner == null || rate == 0 || Mathf.Approximately(distance, 0.0f) || Mathf.Approximately(time, 0.0f))
        {
            return;
        }

        // 怪物只能被击飞一次
        if (owner.GetPlayerType() == ERoleType.EROLE_MONSTER && owner.m_beatBackCount >= 1)
        {
            return;
        }

        // rate is a percent chance. Random.Range(0, 100) yields 0 to 99, so rate 30 succeeds for
        // 30 of the 100 values and 100 or more always succeeds.
        int random = UnityEngine.Random.Range(0, 100);
        if (random < rate)
        {
            // Example: 3 units over 0.5 s gives a speed of 6; with a role speed of 4, m_extraSpeed
            // becomes 2.
            float speed = distance/time;

            IcRoleMove roleMove = owner.GetRoleMove();
            if (roleMove != null) {
                // The counter rises only when a move component exists, and this counter is what
                // the monster limit above checks.
                owner.m_beatBackCount++;
                owner.m_extraSpeed = speed - owner.GetSpeed();

                roleMove.m_moveParam = new stMoveParam(targetPos, false, true);
                roleMove.MoveTo();
            }
        }
    }

    public override bool RecoveryFromHalt(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        // Recovery ends the halt early, whatever time is left.
        owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
        return true;
    }
}
