/*
 * State for a role whose model is not loaded yet. It reacts only to OnLoaded, which picks the
 * role's first real state: Die if the role is already dead, otherwise Idle. Stuns are refused.
 */
using UnityEngine;

/// <summary>
/// Role 没被Load出来的状态
/// </summary>
public class IcRoleAIState_NotLoaded : IcRoleAIState
{
    public IcRoleAIState_NotLoaded() : base()
    {
        m_aiState = IcRoleAIState.NOTLOADED;
    }

    //------------------------------------------------------------
    private static IcRoleAIState_NotLoaded m_instance = null;
    public static IcRoleAIState_NotLoaded Instance()
    {
        if (m_instance == null)
        {
            m_instance = new IcRoleAIState_NotLoaded();
        }

        return m_instance;
    }

    //------------------------------------------------------------
    public override void OnLoaded(IcRole owner, IcStateContext context)
    {
        if (owner == null)
        {
            return;
        }

        if (!owner.IsAlive())
        {
            IcStateContext_Die newContext = CGameWorld.GetPool().NewStateContextDie();
            if (newContext != null)
            {
                newContext.m_bAni = true;
                // With a context, m_data must hold a boxed bool or the cast throws; with no
                // context the death animation is treated as finished.
                newContext.m_bAniEnd = context == null ? true : (bool)context.m_data;
            }
            owner.GetMainAI().ChangeState(IcRoleAIState_Die.Instance(), newContext);
        }
        else if (owner.IsStateAttr(524288L))
        {
            // Roles with this state attribute go idle without resuming navigation; all other
            // living roles also continue their navigation.
            IcStateContext_Idle newContext = CGameWorld.GetPool().NewStateContextIdle();
            owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), newContext);
        }
        else
        {
            IcStateContext_Idle newContext = CGameWorld.GetPool().NewStateContextIdle();
            owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), newContext);
            owner.ContinueNavigation();
        }
    }

    public override bool Stun(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return false;
        }

        // Stuns are not applied before loading; the event is reported as not handled.
        return false;
    }
}
