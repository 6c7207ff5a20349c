/*
 * Drives joystick-steered movement. On entry it makes sure the run animation is playing and hands
 * the current stick direction to the role's mover. Each frame it stops early if the role died or
 * cannot move, advances the mover, then re-reads the stick: a non-zero direction keeps steering,
 * while a released stick leaves the move running until the target is reached, then stops the role
 * and switches to Idle.
 */
using UnityEngine;

public class IcRoleAIState_KeepMove : IcRoleAIState
{
    // singleton
    private static IcRoleAIState_KeepMove m_instance;

    public IcRoleAIState_KeepMove()
    {
        m_aiState = (int)eRoleAIState.keepMove;
    }

    public static IcRoleAIState_KeepMove Instance()
    {
        if (null == m_instance)
        {
            m_instance = new IcRoleAIState_KeepMove();
        }
        return m_instance;
    }

    //
    public override void Enter(IcRole owner, IcStateContext context)
    {
        if (null == owner || null == context)
        {
            return;
        }
        base.Enter(owner, context);

        // 跑的动作
        if (false == owner.IsInAnimatorState(eAnimatorState.arun))
        {
            owner.ChangeAnimatorState(eAnimatorState.arun);
        }
        else
        {
            if (null != owner.GetAnimatorSM())
            {
                // The run clip is not restarted if it is already playing; 0 is the value of
                // ANI_EVENT_NONE in IcRoleAnimatorState.
                owner.GetAnimatorSM().SetAnimationEvent(0);
            }
        }

        Vector3 vecMoveDir = CGameWorld.GetGameHandler().GetJoystickDir();
        IcRoleMove roleMove = owner.GetRoleMove();
        if (null != roleMove)
        {
            roleMove.KeepMove(vecMoveDir);
        }
    }

    //
    public override void Execute(IcRole owner, IcStateContext context)
    {
        if (null == owner || null == context)
        {
            return;
        }

        if (CheckDead(owner, context))
        {
            return;
        }
        if (CheckNonMoveState(owner, context))
        {
            return;
        }

        IcRoleMove roleMove = owner.GetRoleMove();
        if (null == roleMove)
        {
            return;
        }

        roleMove.Update();
        owner.ShowDamage();

        ProcessMoveDir(owner);
    }

    //
    public override void Exit(IcRole owner, IcStateContext context)
    {
    }

    //
    private bool ProcessMoveDir(IcRole owner)
    {
        if (null == owner)
        {
            return true;
        }

        IcRoleMove roleMove = owner.GetRoleMove();
        if (null == roleMove)
        {
            return true;
        }

        Vector3 vecMoveDir = CGameWorld.GetGameHandler().GetJoystickDir();
        if (vecMoveDir != Vector3.zero)
        {
            roleMove.KeepMove(vecMoveDir);
        }
        else if (roleMove.TargetReached())
        {
            owner.StopMove();
            owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Being hit always goes to ChangeToHalt here, with no interruptibility check like the one Move
    /// applies.
    /// </summary>
    public override bool Beaten(IcRole owner, IcStateContext context, ref stRoleAIStateEventParam param)
    {
        return ChangeToHalt(owner, ref param);
    }
}
