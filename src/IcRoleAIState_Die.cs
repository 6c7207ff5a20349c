/*
 * Handles a role's death in the AI layer. Enter halts navigation and movement, clears state
 * attributes, zeroes speed and starts the death presentation, which sets the die context's
 * m_onDeadTime. Execute waits until the clock passes that time, then calls OnDead once and, for
 * the main role, opens the resurrection panel.
 */
using UnityEngine;

public class IcRoleAIState_Die : IcRoleAIState
{
    // singleton
    private	static	IcRoleAIState_Die	m_instance;
    public IcRoleAIState_Die()
    {
        m_aiState = (int)eRoleAIState.die;
    }
    public static IcRoleAIState_Die Instance()
    {
        if (null == m_instance)
        {
            m_instance = new IcRoleAIState_Die();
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
		base.Enter (owner, context);
		
		owner.StopNavigation();
		StopMoveWithoutChangeState(owner);

        // 清除身上的所有状态属性
        owner.ClearStateAttr();

		// 死亡时, 速度为0
        owner.SetAttr((int)ERoleAttr.ERA_SPEED, 0);
        owner.SetTmpAttr((int)ERoleAttr.ERA_SPEED, 0);
		
		// 商城中的人物不需要
		if (owner.IsStateAttr((long)ERoleState.inModelView))
		{
			owner.RestoreAppearance();			
		}
		else
		{
        	// A context that is not IcStateContext_Die reaches ChangeAnimation as null, which then
        	// does nothing and leaves m_onDeadTime unchanged.
        	ChangeAnimation(owner, (context as IcStateContext_Die));
		}
	}

	//
	public override void Execute(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}
		IcStateContext_Die ct = (context as IcStateContext_Die);
		if (null == ct)
		{
			return;
		}

		// m_bOnDead latches, so OnDead runs once per context even though Execute repeats every
		// frame.
		if (false == ct.m_bOnDead && Time.time > ct.m_onDeadTime)
		{
			ct.m_bOnDead = true;
			owner.OnDead();

            if (owner == CGameWorld.MainRole())
            {
                IcCommonUIManager.Instance.ShowResurrePanel();
            }
		}
	}

	//
    public override void Exit(IcRole owner, IcStateContext context)
	{
	}

    //
	private void ChangeAnimation(IcRole owner, IcStateContext_Die context)
	{
		if (null == owner || null == context)
		{
			return;
		}
		owner.OnPreDead();

		// No die clip starts here when m_bAni is false or the role has no die animator state; only
		// the optional effect plays, and OnDead follows on the next frame.
		bool bPlayAni = false == context.m_bAni;
		if (context.m_bAni && false == owner.HasAnimatorState(eAnimatorState.die))
		{
			bPlayAni = true;
		}
        bool bShowDeathEffect = owner.ShouldShowDeathEffect();
		if (bPlayAni || bShowDeathEffect)
		{
            if (bShowDeathEffect)
            {
                owner.ShowDeathEffect();
            }

            context.m_onDeadTime = Time.time;
		}
		else if (context.m_bAniEnd)
		{
			if (null != owner.GetAnimatorSM())
			{
				IcStateContext_Animator c = CGameWorld.GetPool().NewStateContextAni();
				if (null != c)
				{
					// A start time of 1 makes the animator state enter at the end of its clip,
					// showing the final pose without playing the clip through.
					c.m_playStartTime = 1f;
				}
				owner.GetAnimatorSM().ChangeState(IcRoleStateDie.Instance(), c);
			}
            context.m_onDeadTime = Time.time;
		}
		else
		{
            owner.ChangeAnimatorState(eAnimatorState.die);
            // Example: at time 10 with a 1.5 s die span, OnDead fires on the first Execute after
            // 11.5.
            context.m_onDeadTime = Time.time + owner.GetTimeSpan(eAnimatorState.die);
		}
	}

	public override bool Stun(IcRole owner, IcStateContext context)
	{
		return false;
	}
}
