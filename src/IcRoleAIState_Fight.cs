/*
 * Fighting state. On entry the role's movement is stopped in place and its fight component is
 * started. Each tick updates the fight unless the role has died, and leaving the state ends the
 * fight. A single instance is shared by every role.
 */
using UnityEngine;

/// <summary>
/// Role fighting state
/// </summary>
public class IcRoleAIState_Fight : IcRoleAIState
{
    public IcRoleAIState_Fight() : base()
    {
        m_aiState = IcRoleAIState.FIGHT;
    }

    //------------------------------------------------------------
    private static IcRoleAIState_Fight m_instance = null;
    public static IcRoleAIState_Fight Instance()
    {
        if (m_instance == null)
        {
            m_instance = new IcRoleAIState_Fight();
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
        // Clears movement without a state change, so leftover motion does not carry into the
        // fight.
        StopMoveWithoutChangeState(owner);

        IcRoleFight roleFight = owner.GetRoleFight();
        if (roleFight == null)
        {
            return;
        }

        roleFight.StartFight();
    }

    public override void ReEnter(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        // This check must run before base.ReEnter, which overwrites the role's AI state with
        // FIGHT. Coming back to Fight from MOVE sets mTargetReached on the fight component.
        if (owner.GetAIState() == IcRoleAIState.MOVE)
        {
            IcRoleFight roleFight = owner.GetRoleFight();
            if (roleFight != null)
            {
                roleFight.mTargetReached = true;
            }

        }

        base.ReEnter(owner, context);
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

        owner.ShowDamage();

        IcRoleFight roleFight = owner.GetRoleFight();
        if (roleFight == null)
        {
            return;
        }

        // Reached only for a living role with a fight component; the fight logic runs once per
        // Execute call.
        roleFight.UpdateFight();
    }

    public override void Exit(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        IcRoleFight roleFight = owner.GetRoleFight();
        if (roleFight == null)
        {
            return;
        }

        roleFight.EndFight();
    }
}
