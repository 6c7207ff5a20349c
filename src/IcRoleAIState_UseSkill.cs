/*
 * Keeps a role in skill use, calling StartUseSkill on entry and EndUseSkill on exit. Each frame it
 * checks for death, advances the mover and damage display, and lets the fight role's joystick
 * drive MoveWhenUsingSkill without leaving the skill. It then checks for death again and passes
 * the time since entry to UpdateUseSkill.
 */
using UnityEngine;

public class IcRoleAIState_UseSkill : IcRoleAIState
{
    // singleton
    private static IcRoleAIState_UseSkill m_instance;

    public IcRoleAIState_UseSkill()
    {
        m_aiState = (int)eRoleAIState.useSkill;
    }

    public static IcRoleAIState_UseSkill Instance()
    {
        if (null == m_instance)
        {
            m_instance = new IcRoleAIState_UseSkill();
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

        IcRoleFight rf = owner.GetRoleFight();
        if (null == rf)
        {
            return;
        }
        rf.StartUseSkill();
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

        // A missing mover is tolerated here, unlike in Move, so the skill still advances.
        IcRoleMove rmove = owner.GetRoleMove();
        if (null != rmove)
        {
            rmove.Update();
        }
        owner.ShowDamage();

        IcRoleFight rf = owner.GetRoleFight();
        if (null == rf)
        {
            return;
        }

        ProcessMoveDir(owner);

        if (CheckDead(owner, context))
        {
            return;
        }

        // Example: entered at 3.0 s and now 3.4 s, UpdateUseSkill receives 0.4 s; the start time
        // comes from the context, not from this shared singleton.
        float elaspeTime = Time.time - context.m_startTime;
        rf.UpdateUseSkill(elaspeTime);
    }

    //
    public override void Exit(IcRole owner, IcStateContext context)
    {
        if (null == owner || null == context)
        {
            return;
        }

        IcRoleFight rf = owner.GetRoleFight();
        if (null == rf)
        {
            return;
        }
        rf.EndUseSkill();
    }

    //
    public override bool Move(IcRole owner, IcStateContext context)
    {
        if (null == owner)
        {
            return false;
        }

        if (false == owner.IsMoveState())
        {
            return false;
        }

        IcRoleFight roleFight = owner.GetRoleFight();
        if (null == roleFight)
        {
            return false;
        }

        roleFight.MoveWhenUsingSkill();

        // Movement is forwarded to the fight component but the state stays UseSkill; false is
        // returned on every path.
        return false;
    }

    //
    private bool ProcessMoveDir(IcRole owner)
    {
        if (null == owner)
        {
            return false;
        }

        if (owner != CGameWorld.FightRole())
        {
            return false;
        }
        if (false == owner.IsMoveState())
        {
            return false;
        }

        Vector3 vecMoveDir = CGameWorld.GetGameHandler().GetJoystickDir();
        // A non-zero stick moves the role during the cast instead of switching to KeepMove as Move
        // does.
        if (vecMoveDir != Vector3.zero)
        {
            IcRoleFight rf = owner.GetRoleFight();
            if (null == rf)
            {
                return false;
            }

            rf.MoveWhenUsingSkill(vecMoveDir);
        }

        return false;
    }
}
