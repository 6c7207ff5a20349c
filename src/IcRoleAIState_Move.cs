/*
 * Runs a point-to-point or follow move for any role. Each frame it stops if the role is dead or
 * immobile, advances the mover, lets the fight role's joystick take over when the context allows
 * interruption, and on arrival or when LoopFollow reports true either returns to the state it was
 * pushed over or falls back to Idle. The move, stop, attack, collect and hit handlers all first
 * require an interruptible IcStateContext_Move and report false otherwise. Leaving the state calls
 * Follow(null, 0) on the mover.
 */
using UnityEngine;

public class IcRoleAIState_Move : IcRoleAIState
{
	// singleton
	private	static	IcRoleAIState_Move	m_instance;

	public IcRoleAIState_Move()
	{
		m_aiState = (int)eRoleAIState.move;
	}

	public static IcRoleAIState_Move Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleAIState_Move();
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

		if (false == owner.IsInAnimatorState(eAnimatorState.arun))
		{
			owner.ChangeAnimatorState(eAnimatorState.arun);
		}
		else
		{
			if (null != owner.GetAnimatorSM())
			{
				owner.GetAnimatorSM().SetAnimationEvent(0);
			}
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

		// The mover is advanced before this cast, so a context of another type still moves the
		// role but never ends the state here.
		IcStateContext_Move ct = (context as IcStateContext_Move);
		if (null == ct)
		{
			return;
		}
		
		// When ProcessMoveDir switches to KeepMove it returns true, and the arrival checks are
		// skipped for this frame.
		if (ct.m_bCanBeInterrupted)
		{
			if (ProcessMoveDir(owner, ct.m_bRevertToSuperState))
			{
				return;
			}
		}
		
		if (roleMove.TargetReached())
		{
			// 到达目标点
			if (ct.m_bRevertToSuperState)
			{
				// m_bRevertToSuperState marks a move pushed over another state; that state resumes
				// instead of Idle.
				owner.GetMainAI().RevertToSuperState();
			}
			else
			{
				owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
			}
		}
		else if (roleMove.LoopFollow())
		{
			if (ct.m_bRevertToSuperState)
			{
				owner.GetMainAI().RevertToSuperState();
			}
			else
			{
				owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
			}
			return;
		}
	}

	//
	public override void Exit(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}
		
		IcRoleMove roleMove = owner.GetRoleMove();
		if (null == roleMove)
		{
			return;
		}
		
		roleMove.Follow(null, 0);
	}

	//
	public override bool Move(IcRole owner, IcStateContext context)
	{
		if (null == owner)
		{
			return false;
		}

		IcStateContext_Move ct = (context as IcStateContext_Move);
		if (null == ct)
		{
			return false;
		}

        // A non-interruptible move ignores new move orders and reports false.
        if (false == ct.m_bCanBeInterrupted)
		{
            return false;
		}

		IcRoleMove roleMove = owner.GetRoleMove();
		if (null == roleMove)
		{
			return false;
		}
		
		if (roleMove.MoveTo())
		{
			// A move accepted without navigation cancels any navigation still running.
			if (false == roleMove.m_moveParam.m_bNavgation)
			{
				owner.StopNavigation();
			}

			if (ct.m_bRevertToSuperState)
			{
				// A nested move becomes a top-level one: ClearState, then Move is entered again
				// with a fresh pooled context.
				owner.GetMainAI().ClearState();
				owner.GetMainAI().ChangeState(Instance(), CGameWorld.GetPool().NewStateContextMove());
			}
		}

		// True is returned once the order is handled, whether or not MoveTo accepted it.
		return true;
	}

	//
	public override bool StopMove(IcRole owner, IcStateContext context)
	{
		if (null == owner)
		{
			return false;
		}

		IcStateContext_Move ct = (context as IcStateContext_Move);
		if (null == ct)
		{
			return false;
		}

        if (false == ct.m_bCanBeInterrupted)
		{
            return false;
		}

		IcRoleMove roleMove = owner.GetRoleMove();
		if (null == roleMove)
		{
			return false;
		}

		roleMove.StopMove(true);
		if (ct.m_bRevertToSuperState)
		{
			owner.GetMainAI().RevertToSuperState();
		}
		else
		{
			owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
		}

		return true;
	}

    private bool ProcessMoveDir(IcRole owner, bool bRevertToSuperState)
    {
        if (null == owner)
        {
            return true;
        }

        // Only the fight role in a movable state is steered by the joystick; other roles get false
        // and keep their path.
        if (owner != CGameWorld.FightRole())
        {
            return false;
        }
        if (false == owner.IsMoveState())
        {
            return false;
        }

        Vector3 vecMoveDir = CGameWorld.GetGameHandler().GetJoystickDir();
        if (vecMoveDir != Vector3.zero)
        {
            owner.StopNavigation();
            if (bRevertToSuperState)
            {
                // The super state is restored first, then KeepMove is entered with a plain pooled
                // context.
                owner.GetMainAI().RevertToSuperState();
            }
            owner.GetMainAI().ChangeState(IcRoleAIState_KeepMove.Instance(), CGameWorld.GetPool().NewStateContext());
            return true;
        }

        return false;
    }

	//
	public override bool Attack(IcRole owner, IcStateContext context)
	{
		if (null == owner)
		{
			return false;
		}
		
		IcStateContext_Move ct = (context as IcStateContext_Move);
		if (null == ct)
		{
			return false;
		}
		
        if (false == ct.m_bCanBeInterrupted)
		{
            return false;
		}

		// Same order as joystick takeover: restore the super state if nested, then enter Fight.
		if (ct.m_bRevertToSuperState)
		{
			owner.GetMainAI().RevertToSuperState();
		}
		owner.GetMainAI().ChangeState(IcRoleAIState_Fight.Instance(), CGameWorld.GetPool().NewStateContext());

		return true;
	}

	//
	public override bool Collect(IcRole owner, IcStateContext context)
	{
		if (null == owner)
		{
			return false;
		}

		IcStateContext_Move ct = (context as IcStateContext_Move);
		if (null == ct)
		{
			return false;
		}

        if (false == ct.m_bCanBeInterrupted)
		{
            return false;
		}

		IcRoleCollect roleColleect = owner.GetRoleCollect();
		if (null == roleColleect)
		{
			return false;
		}

		// Collect is entered only when the collect component already holds a new target of type
		// EROLE_MINE; otherwise the move keeps running.
		IcRole newMine = roleColleect.GetNewMine();
		if (null == newMine || newMine.GetPlayerType() != ERoleType.EROLE_MINE)
		{
			return false;
		}

		if (ct.m_bRevertToSuperState)
		{
			owner.GetMainAI().RevertToSuperState();
		}
		owner.GetMainAI().ChangeState(IcRoleAIState_Collect.Instance(), CGameWorld.GetPool().NewStateContext());
		
		return true;
	}

    public override bool Beaten(IcRole owner, IcStateContext context, ref stRoleAIStateEventParam param)
    {
		if (null == owner)
		{
			return false;
		}
		
		IcStateContext_Move ct = (context as IcStateContext_Move);
		if (null == ct)
		{
			return false;
		}
		
        if (false == ct.m_bCanBeInterrupted)
		{
            return false;
		}

		return ChangeToHalt(owner, ref param);
    }
}
