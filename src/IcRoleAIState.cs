/*
 * Base class for the role AI states. Each state object handles the Enter, Execute and Exit calls
 * for whichever role is passed in, so per-role data lives in the IcStateContext rather than in the
 * state. The constants are the numeric IDs a state writes into the role through SetAIState. The
 * virtual event methods (Move, Attack, Collect, Beaten and so on) return false by default, meaning
 * the event is not handled in that state. Subclasses override only the events they react to,
 * usually by switching the role's main AI to another state with a context taken from the shared
 * pool.
 */
using UnityEngine;

public class IcRoleAIState : IcState
{
    public const int NOTLOADED = -1;
    public const int IDLE = 0; 
    public const int MOVE = 1; 
    public const int KEEPMOVE = 12;
    public const int FIGHT = 2;
    public const int USESKILL = 21;
    public const int COLLECT = 3;
    public const int HALT = 8;
    public const int DIE = 9; 

    /// <summary>
    /// Set by each subclass constructor to one of the constants above; Enter and ReEnter copy it to
    /// the role.
    /// </summary>
    protected int m_aiState = 0;

    public IcRoleAIState()
    { 

    }

    public int GetAIState()
    {
        return m_aiState;
    }

    //------------------------------------------------------------
    protected bool CheckDead(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return false;
        }

        //如果HP<=0 则Die
        if (!owner.IsAlive())
        {

            // The state change itself is left to the role's Dead method. Callers return as soon as
            // this reports true, so the rest of their update does not run on a dead role.
            owner.Dead(true);

            return true;
        }

        return false;
    }

    protected bool CheckNonMoveState(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return false;
        }

        // A role that can no longer move is halted and put into Idle with a fresh idle context,
        // and true tells the caller its state has been replaced.
        if (!owner.IsMoveState())
        {
            owner.StopMove();
            owner.GetMainAI().ChangeState(IcRoleAIState_Idle.Instance(), CGameWorld.GetPool().NewStateContextIdle());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stops the current movement through the role's move component without touching the AI state.
    /// This lets the Enter methods of stationary states clear leftover motion.
    /// </summary>
    protected void StopMoveWithoutChangeState(IcRole owner)
    {
        if (owner == null)
        {
            return;
        }

        IcRoleMove moveObj = owner.GetRoleMove();
        if (moveObj == null)
            return;

        moveObj.StopMove(true);
    }

    protected bool ChangeToHalt(IcRole owner, ref stRoleAIStateEventParam param)
    {
        if (owner == null)
        {
            return false;
        }

        // Maps the generic event fields onto the halt context: m_fNum1 is the halt duration,
        // m_fNum2 the knock-back distance, m_iNum1 the knock-back percent chance, m_pos1 the
        // target position and m_bool1 whether the animation is frozen.
        IcStateContext_Halt newContext = CGameWorld.GetPool().NewStateContextHalt();
        if (newContext != null)
        {
            newContext.m_eState = param.m_eState;
            newContext.m_disableDuration = param.m_fNum1;
            newContext.m_distance = param.m_fNum2;
            newContext.m_rate = param.m_iNum1;
            newContext.m_position = param.m_pos1;
            newContext.m_stopAnimation = param.m_bool1;
        }

        owner.GetMainAI().ChangeState(IcRoleAIState_Halt.Instance(), newContext);

        return true;
    }

    //------------------------------------------------------------
    public override void Enter(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        owner.SetAIState(m_aiState);
        // The Halt state measures its duration from this start time.
        context.m_startTime = Time.time;
    }

    public override void ReEnter(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return;
        }

        owner.SetAIState(m_aiState);
    }

    //------------------------------------------------------------

    public virtual bool Move(IcRole owner, IcStateContext context)
    {
        return false;
    }

    public virtual bool StopMove(IcRole owner, IcStateContext context)
    {
        return false;
    }

    public virtual bool Attack(IcRole owner, IcStateContext context)
    {
        return false;
    }

    public virtual bool Collect(IcRole owner, IcStateContext context)
    {
        return false;
    }

    public virtual bool StopCollect(IcRole owner, IcStateContext context)
    {
        return false;
    }

    public virtual bool StartCollectAni(IcRole owner, IcStateContext context)
    {
        return false;
    }

    public virtual bool StopCollectAni(IcRole owner, IcStateContext context)
    {
        return false;
    }

    public virtual bool Beaten(IcRole owner, IcStateContext context, ref stRoleAIStateEventParam param)
    {
        return false;
    }


    public virtual void OnLoaded(IcRole owner, IcStateContext context)
    {

    }

    /// <summary>
    /// Default stun: enter Halt with the stun animation and a duration of float.MaxValue. The halt
    /// timer then never runs out, so only another event or death ends the halt.
    /// </summary>
    public virtual bool Stun(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
        {
            return false;
        }

        IcStateContext_Halt newContext = CGameWorld.GetPool().NewStateContextHalt();
        if (newContext != null)
        {
            newContext.m_eState = eAnimatorState.stun;
            newContext.m_disableDuration = float.MaxValue;
        }

        owner.GetMainAI().ChangeState(IcRoleAIState_Halt.Instance(), newContext);

        return true;
    }

    public virtual bool RecoveryFromHalt(IcRole owner, IcStateContext context)
    {
        return false;
    }

    //------------------------------------------------------------

    private bool ProcessMoveDir(IcRole owner)
    {
        if (owner == null)
        {
            return false;
        }

        return false;
    }


}
