/*
 * Idle state for a role with nothing to do. On entry it stops movement and then, depending on the
 * idle context, either switches straight to the await animation or sends the rotfinish event to
 * the animator state machine. Each tick, after the death check, the player's fight role leaves for
 * KeepMove when the joystick is pushed. A role with a follow target starts following it once the
 * target is out of range. Move, attack and collect orders and hits lead to the Move, Fight,
 * Collect and Halt states, and the collect animation can be toggled while idle.
 */
using UnityEngine;
using System;

/// <summary>
/// Role 没任务时 ：站立的状态
/// </summary>
public class IcRoleAIState_Idle : IcRoleAIState
{
    public IcRoleAIState_Idle() : base()
    {
        m_aiState = IcRoleAIState.IDLE;
    }

    //------------------------------------------------------------
    private static IcRoleAIState_Idle m_instance = null;
    public static IcRoleAIState_Idle Instance()
    {
        if (m_instance == null)
        {
            m_instance = new IcRoleAIState_Idle();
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


        IcStateContext_Idle newContext = context as IcStateContext_Idle;
        if (newContext == null)
        {
            return;
        }

        // change animatorstate
        if (newContext.m_changeToAwaitImm)
        {
            // The check avoids restarting await when the role is already in it.
            if (!owner.IsInAnimatorState(eAnimatorState.await))
            {
                owner.ChangeAnimatorState(eAnimatorState.await, null);
            }
        }
        else
        {
            if (owner.GetAnimatorSM() != null)
            {
                // Without the immediate flag the animator is not switched here; the event is
                // passed to the animator state machine instead.
                owner.GetAnimatorSM().SetAnimationEvent((int)eSMEvent.rotfinish);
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

        IcStateContext_Idle newContext = context as IcStateContext_Idle;
        if (newContext == null)
        {
            return;
        }

        owner.ShowDamage();

        // Joystick input is checked before following, so player input wins over the follow target
        // in the same tick.
        if (ProcessMoveDir(owner)) 
        {
            return;
        }

        if (ProcessFollowTarget(owner))
        {
            return;
        }

    }

    public override void Exit(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        // Runs only for the player's fight role, and only while the main city UI manager exists.
        if (owner == CGameWorld.FightRole() && IcCommonUIManager.Instance.MainCityManage != null)
        {
            IcCommonUIManager.Instance.MainCityManage.ByDaDuan();
        }
    }

    //------------------------------------------------------------
    public override bool Move(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        if (!owner.IsMoveState())
        {
            return false;
        }

        IcRoleMove moveObj = owner.GetRoleMove();
        if (moveObj == null)
        {
            return false;
        }

        // The switch to Move happens only if the move component accepted the order. Otherwise the
        // role stays idle and the caller gets false.
        if (moveObj.MoveTo())
        {
            IcStateContext_Move newContext = CGameWorld.GetPool().NewStateContextMove();
            owner.GetMainAI().ChangeState(IcRoleAIState_Move.Instance(), newContext);
            return true;
        }

        return false;
    }

    public override bool Attack(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        owner.GetMainAI().ChangeState(IcRoleAIState_Fight.Instance(), CGameWorld.GetPool().NewStateContext());

        return true;
    }

    public override bool Collect(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        owner.GetMainAI().ChangeState(IcRoleAIState_Collect.Instance(), CGameWorld.GetPool().NewStateContext());

        return true;
    }

    public override bool StartCollectAni(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        // The collect animation starts only from await, so it does not cut into another animation.
        if (owner.IsInAnimatorState(eAnimatorState.await))
        {
            owner.ChangeAnimatorState(eAnimatorState.collect, null);

            return true;
        }

        return false;
    }

    public override bool StopCollectAni(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        // Returns to await only if the collect animation is the one playing.
        if (owner.IsInAnimatorState(eAnimatorState.collect))
        {
            owner.ChangeAnimatorState(eAnimatorState.await, null);

            return true;
        }

        return false;
    }

    public override bool Beaten(IcRole owner, IcStateContext context, ref stRoleAIStateEventParam param)
    {
        // Unlike Collect, this state halts every role that is hit, not only the fight role.
        return ChangeToHalt(owner, ref param);
    }

    //------------------------------------------------------------------
    private bool ProcessMoveDir(IcRole owner)
    {
        if (owner == null)
        {
            return true;
        }

        // Only the player-controlled fight role reads the joystick.
        if (owner != CGameWorld.FightRole())
        {
            return false;
        }

        if (!owner.IsMoveState())
        {
            return false;
        }

        
        Vector3 dir = CGameWorld.GetGameHandler().GetJoystickDir();
        if (dir != Vector3.zero)
        {
            IcStateContext newContext = CGameWorld.GetPool().NewStateContext();
            owner.GetMainAI().ChangeState(IcRoleAIState_KeepMove.Instance(), newContext);

            return true;
        }

        return false;
    }

    private bool ProcessFollowTarget(IcRole owner)
    {
        if (owner == null)
        {
            return false;
        }

        if (owner.m_followTarget == null)
        {
            return false;
        }

        IcRoleMove moveObj = owner.GetRoleMove();
        if (moveObj == null)
        {
            return false;
        }

        // The distance test runs only when the move component's follow regulator reports ready;
        // otherwise nothing happens this tick.
        if (moveObj.IsFollowRegulatorReady())
        {
            bool bInFollowDistance = moveObj.IsInFollowDistance(owner.m_followTarget.GetPosition(), owner.GetPosition(), owner.m_followDistance);
            if (bInFollowDistance)
            {
                // Within follow distance the role stays idle.
                return false;
            }

            // change to move status to follow
            moveObj.Follow(owner.m_followTarget,owner.m_followDistance);
            // Enters Move through ChangeToSubState rather than ChangeState, unlike the other
            // transitions in this file.
            owner.GetMainAI().ChangeToSubState(IcRoleAIState_Move.Instance(), CGameWorld.GetPool().NewStateContextMove());

            return true;
        }

        return false;
    }

}
