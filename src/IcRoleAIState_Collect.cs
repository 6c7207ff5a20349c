/*
 * Collecting state. Enter starts the role's collect component, Execute updates it each tick and
 * Exit ends it, with one shared instance serving every role. While collecting, the player's fight
 * role switches to KeepMove as soon as the joystick is pushed. Move orders lead to Move, attack
 * orders to Fight, a stop order to Idle, and a new mine re-enters this state. Only the fight role
 * is halted when beaten; for other roles the hit is not handled here.
 */
using UnityEngine;

public class IcRoleAIState_Collect : IcRoleAIState
{
    public IcRoleAIState_Collect()
        : base()
    {
        m_aiState = IcRoleAIState.COLLECT;
    }

    //------------------------------------------------------------
    private static IcRoleAIState_Collect m_instance = null;
    /// <summary>
    /// Lazily created singleton; the state holds no per-role data, so one instance serves every
    /// role.
    /// </summary>
    public static IcRoleAIState_Collect Instance()
    {
        if (m_instance == null)
        {
            m_instance = new IcRoleAIState_Collect();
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

        IcRoleCollect collect = owner.GetRoleCollect();
        // A role without a collect component still enters the state but starts nothing.
        if (collect == null)
        {
            return;
        }

        collect.StartCollect();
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


        // Damage is shown only after the death check, so a role that has just died skips it this
        // tick.
        owner.ShowDamage();

        IcRoleCollect collect = owner.GetRoleCollect();
        if (collect == null)
        {
            return;
        }

        // Joystick input from the player can move the role out of collecting and into KeepMove.
        ProcessMoveDir(owner);

        collect.UpdateCollect();
    }

    public override void Exit(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        IcRoleCollect collect = owner.GetRoleCollect();
        if (collect == null)
        {
            return;
        }

        collect.EndCollect();
    }

    //------------------------------------------------------------
    public override bool Move(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        // Move orders are ignored while the role cannot move. The state switches to Move only if
        // the move component accepted the target.
        if (!owner.IsMoveState())
        {
            return false;
        }

        IcRoleMove moveObj = owner.GetRoleMove();
        if (moveObj == null)
        {
            return false;
        }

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


        IcRoleCollect collect = owner.GetRoleCollect();
        if (collect == null) {
            return false;
        }

        IcRole mine = collect.GetNewMine();
        if (mine != null)
        {
            // The new target must be a mine-type role; otherwise the order is refused.
            if (mine.GetPlayerType() != ERoleType.EROLE_MINE)
            {
                return false;
            }

            // A different mine re-enters this same state with a fresh context. The same mine
            // returns false and leaves the current collection running.
            if (mine != collect.GetMine())
            {
                owner.GetMainAI().ChangeState(Instance(), CGameWorld.GetPool().NewStateContext());
                return true;
            }
        }

        return false;
    }

    public override bool StopCollect(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return false;
        }

        owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
        return true;
    }

    public override bool Beaten(IcRole owner, IcStateContext context, ref stRoleAIStateEventParam param)
    {
        // Only the player's fight role reacts to hits while collecting; for other roles the event
        // is reported as not handled.
        if (owner != CGameWorld.FightRole())
        {
            return false;
        }

        return ChangeToHalt(owner, ref param);
    }

    //------------------------------------------------------------------
    private bool ProcessMoveDir(IcRole owner)
    {
        if (owner == null)
        {
            return true;
        }

        if (owner != CGameWorld.FightRole())
        {
            return false;
        }

        if (!owner.IsMoveState())
        {
            return false;
        }


        // Any non-zero joystick direction counts as input; a centred stick leaves collecting
        // alone.
        Vector3 dir = CGameWorld.GetGameHandler().GetJoystickDir();
        if (dir != Vector3.zero)
        {
            IcStateContext newContext = CGameWorld.GetPool().NewStateContext();
            owner.GetMainAI().ChangeState(IcRoleAIState_KeepMove.Instance(), newContext);

            return true;
        }


        return false;
    }

}
