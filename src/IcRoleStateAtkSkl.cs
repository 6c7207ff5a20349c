/*
 * Shared behaviour for attack and skill clips, where timer events in the clip drive combat. OnHit
 * passes the event's hit index to the fight component, and OnMoveStart starts a rush lasting the
 * role's move time span for this clip. Enter, Execute and Exit only add null checks before calling
 * the base class.
 */
using UnityEngine;

public class IcRoleStateAtkSkl : IcRoleAnimatorState
{
	public IcRoleStateAtkSkl()
	{
	}

	public override void Enter(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}
		base.Enter(owner, context);

	}
	
	public override void Execute(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}
		base.Execute(owner, context);
	}
	
	public override void Exit(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}

		base.Exit(owner, context);
	}

	// 近战伤害回调
	protected override void OnHit(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
		if (null == owner || null == e)
		{
			return;
		}

        IcRoleFight rf = owner.GetRoleFight();
		if (null == rf)
		{
			return;
		}

		rf.OnHit(e.hitIndex);
	}

	// 施法中的位移
	protected override void OnMoveStart(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
		if (null == owner || null == e)
		{
			return;
		}

        IcRoleFight rf = owner.GetRoleFight();
        if (null == rf)
		{
			return;
		}
		
        // The duration is looked up by the current clip's state, so each attack or skill subclass
        // gets its own rush length.
        float time = owner.GetMoveTimeSpan(m_eState);
	    rf.RushTo(time);
	}
}
