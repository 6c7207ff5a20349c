/*
 * Defines the role's animator and AI state machinery: singleton animator states, pooled context
 * objects that carry each role's per-state data, a flat state machine, a stack-based hierarchical
 * machine, an animator machine that maps an enum to states, and an AI machine that forwards
 * commands to its current state. A caller passes a state and a pooled context to ChangeState. The
 * machine calls Exit on the old state, stores the new pair and calls Enter, and Update then calls
 * Execute on every tick. IcState.Exit gives the context back to the pool from CGameWorld, which
 * every machine here shares. The file also holds an update-rate regulator, a pausable timer and an
 * orthographic camera auto-resizer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcRoleStateBeaten : IcRoleAnimatorState
{
    /// <summary>
    /// Every role shares the one instance that Instance() creates on its first call, so the state
    /// object holds no per-role data; anything that changes per role belongs in the context.
    /// </summary>
    private static IcRoleStateBeaten m_instance = null;
    public IcRoleStateBeaten()
    {
        // Tags the instance with its enum value; the constructors of the other states below do the
        // same.
        m_eState = eAnimatorState.beaten;
    }
    public override void Enter(IcRole owner, IcStateContext context)
    {
        // With a null owner or context the override returns without calling base.Enter, so no base
        // entry work happens at all.
        if (owner == null || context == null)
            return;
        base.Enter(owner, context);
    }
    public static IcRoleStateBeaten Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateBeaten();
        return m_instance;
    }
}

/// <summary>
/// 爬起来的状态
/// </summary>
public class IcRoleStateUp : IcRoleAnimatorState
{
    private static IcRoleStateUp m_instance = null;
    public IcRoleStateUp()
    {
        m_eState = eAnimatorState.up;
    }
    public static IcRoleStateUp Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateUp();
        return m_instance;
    }
}

/// <summary>
/// 出生
/// </summary>
public class IcRoleStateAppear : IcRoleAnimatorState
{
    private static IcRoleStateAppear m_instance = null;
    public IcRoleStateAppear()
    {
        m_eState = eAnimatorState.appear;
    }
    public static IcRoleStateAppear Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateAppear();
        return m_instance;
    }
}

/// <summary>
/// 眩晕
/// </summary>
public class IcRoleStateStun : IcRoleAnimatorState
{
    private static IcRoleStateStun m_instance = null;
    public IcRoleStateStun()
    {
        m_eState = eAnimatorState.stun;
    }
    public static IcRoleStateStun Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateStun();
        return m_instance;
    }

}

/// <summary>
/// 防御
/// </summary>
public class IcRoleStateParry : IcRoleAnimatorState
{
    private static IcRoleStateParry m_instance = null;
    public IcRoleStateParry()
    {
        m_eState = eAnimatorState.parry;
    }
    public static IcRoleStateParry Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateParry();
        return m_instance;
    }
    
}

/// <summary>
/// 落地阶段
/// </summary>
public class IcRoleStateFall_S : IcRoleAnimatorState
{
    private static IcRoleStateFall_S m_instance = null;
    public IcRoleStateFall_S()
    {
        m_eState = eAnimatorState.fall_s;
    }
    public static IcRoleStateFall_S Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateFall_S();
        return m_instance;
    }
}

/// <summary>
/// 停留在地上
/// </summary>
public class IcRoleStateFall : IcRoleAnimatorState
{
    private static IcRoleStateFall m_instance = null;
    public IcRoleStateFall()
    {
        m_eState = eAnimatorState.fall;
    }
    public static IcRoleStateFall Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateFall();
        return m_instance;
    }
}

/// <summary>
/// 起身阶段
/// </summary>
public class IcRoleStateFall_E : IcRoleAnimatorState
{
    private static IcRoleStateFall_E m_instance = null;
    public IcRoleStateFall_E()
    {
        m_eState = eAnimatorState.fall_e;
    }
    public override void Execute(IcRole owner, IcStateContext context)
    {
        base.Execute(owner, context);
    }
    public static IcRoleStateFall_E Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateFall_E();
        return m_instance;
    }

}

/// <summary>
/// 领取状态
/// </summary>
public class IcRoleStateCollect : IcRoleAnimatorState
{
    private static IcRoleStateCollect m_instance = null;
    public IcRoleStateCollect()
    {
        m_eState = eAnimatorState.collect;
    }
    public static IcRoleStateCollect Instance()
    {
        if (null == m_instance)
            m_instance = new IcRoleStateCollect();
        return m_instance;
    }
    public override void Enter(IcRole owner, IcStateContext context)
    {
        if (owner == null || context == null)
            return;

        base.Enter(owner, context);

        // Weapons are hidden only after base.Enter has run, so the base entry logic still sees the
        // normal avatar.
        HideWeapon(owner);
    }
    public override void Exit(IcRole owner, IcStateContext context)
    {
        // An early return here also skips ShowWeapon and base.Exit, so the weapons stay filtered
        // and the context is not handed back through the base exit.
        if (owner == null || context == null)
            return;

        // Weapons are restored before base.Exit, undoing Enter's steps in reverse order.
        ShowWeapon(owner);

        base.Exit(owner, context);
    }

    void HideWeapon(IcRole owner)
    {
        if (owner == null)
            return;

        // Turns the show filter on for both hands first, then forces both weapon parts to 0, 0
        // through SetShowTypeDirectly.
        owner.SetShowTypeFilter((int)eAvatarCombine.IPART_WEAPON_LEFT, true);
        owner.SetShowTypeFilter((int)eAvatarCombine.IPART_WEAPON_RIGHT, true);

        owner.SetShowTypeDirectly((int)eAvatarCombine.IPART_WEAPON_LEFT, 0, 0);
        owner.SetShowTypeDirectly((int)eAvatarCombine.IPART_WEAPON_RIGHT, 0, 0);
    }
    void ShowWeapon(IcRole owner)
    {
        if (owner == null)
            return;

        // Only turns off the filters that HideWeapon set; it makes no SetShowTypeDirectly call.
        owner.SetShowTypeFilter((int)eAvatarCombine.IPART_WEAPON_LEFT, false);
        owner.SetShowTypeFilter((int)eAvatarCombine.IPART_WEAPON_RIGHT, false);
    }

}
//-----------------------IcState---------------------------//
public class IcState
{
    public IcState()
    {
    }
    /// <summary>
    /// The base hooks do nothing, so a subclass overrides only the phases it needs.
    /// </summary>
    public virtual void Enter(IcRole owner, IcStateContext context)
    {
        // nothing to do
    }

    /// <summary>
    /// The hierarchical machine calls ReEnter instead of Enter when a sub-state pops and this state
    /// becomes current again.
    /// </summary>
    public virtual void ReEnter(IcRole owner, IcStateContext context)
    {
        // nothing to do
    }

    public virtual void Execute(IcRole owner, IcStateContext context)
    {
        // nothing to do
    }
    public virtual void Exit(IcRole owner, IcStateContext context)
    {
        // Gives the context back to the pool, so once a state has exited, nobody may keep using
        // its context; an override that skips base.Exit keeps the context out of the pool.
        CGameWorld.GetPool().DeleteStateContext(context);
    }
}

//---------------------IcStateEntry-------------------------//
public class IcStateEntry : IcSimplePoolNode
{
    /// <summary>
    /// Pairs a state with the context it was entered with, so the hierarchical machine can restore
    /// both when a sub-state is popped.
    /// </summary>
    public IcState state = null;
    public IcStateContext context = null;

    public IcStateEntry()
    {
    }
    public override void Free()
    {
        // Clearing both references means a pooled entry keeps no state or context alive.
        this.state = null;
        this.context = null;
    }
}
//---------------------IcStateContext-----------------------//
public class IcStateContext : IcSimplePoolNode
{
    public const int TYPE_GENERAL = 0;
    public const int TYPE_ANIMATOR = 1;
    public const int TYPE_IDLE = 2;

    /// <summary>
    /// Init resets the start time, but m_data is cleared only in Free, so Init leaves m_data alone.
    /// </summary>
    public float m_startTime;
    public System.Object m_data = null;

    public IcStateContext()
    {
    }
    public override void Init()
    {
        this.m_startTime = 0;
    }
    public override void Free()
    {
        this.m_data = null;
    }
}
//-----------IcStateContextAnimator-----------//
public class IcStateContext_Animator : IcStateContext
{
    public const int eventsCount = 32;

    public IcAnimatorStateInfo m_stateInfo = null;
    public float m_transitionTime = 0;
    public bool m_bTransitionEnd = false;
    public bool m_bAnimationFinishOnce = false;
    public int m_animationFinishEvent = 0;

    public float m_normalizedTime = 0;

    public float m_playStartTime = -1;
    /// <summary>
    /// The array is allocated once for each object and reused; Init refills all 32 slots with -1
    /// instead of allocating a new array.
    /// </summary>
    public sbyte[] m_eventsFired = new sbyte[eventsCount];

    public IcStateContext_Animator()
    {
    }
    public override void Init()
    {
        base.Init();
        this.m_stateInfo = null;
        // Init puts every field back to its initializer value, so a context reused from the pool
        // starts the same as a new one; Free adds nothing beyond the base.
        this.m_playStartTime = -1;
        for (int i = 0; i < eventsCount; ++i)
            m_eventsFired[i] = -1;
        this.m_transitionTime = 0;
        this.m_bTransitionEnd = false;
        this.m_bAnimationFinishOnce = false;
        this.m_animationFinishEvent = 0;

        this.m_normalizedTime = 0;
    }

    public override void Free()
    {
        base.Free();
    }
}

public class IcStateContext_Idle : IcStateContext
{
    public float m_noAIIdleSeconds;
    public bool m_changeToAwaitImm = true;
    public IcStateContext_Idle()
    {
    }
    public override void Init()
    {
        base.Init();
        // Resets to the same defaults as the field initializers, so a recycled idle context
        // behaves like a fresh one.
        m_changeToAwaitImm = true;
        this.m_noAIIdleSeconds = 0;
    }
}

public class IcStateContext_Halt : IcStateContext
{
    public Vector3 m_position = Vector3.zero;
    public eAnimatorState m_eState = eAnimatorState.await;
    public float m_disableDuration = 0;
    public float m_distance = 0;
    public int m_rate = 0;
    public bool m_stopAnimation = false;
    public bool m_loopFall = false;

    public IcStateContext_Halt()
    {
    }
    public override void Init()
    {
        base.Init();
        // Every halt field, the position included, goes back to its default so that no earlier use
        // leaks into the next one.
        this.m_eState = eAnimatorState.await;
        this.m_disableDuration = 0;
        this.m_distance = 0;
        this.m_rate = 0;
        this.m_position = Vector3.zero;
        this.m_stopAnimation = false;
        this.m_loopFall = false;
    }
}

public class IcStateContext_Move : IcStateContext
{
    public bool m_bRevertToSuperState = false;
    public bool m_bCanBeInterrupted = true;
    public IcStateContext_Move()
    {

    }
    public override void Init()
    {
        base.Init();
        // Reset to interruptible and to not reverting, matching the initializers.
        this.m_bCanBeInterrupted = true;
        this.m_bRevertToSuperState = false;
    }
}

public class IcStateContext_Die : IcStateContext
{
    public bool m_bAniEnd = false;
    public bool m_bOnDead = false;
    public bool m_bAni = true;
    /// <summary>
    /// Starts at float.MaxValue rather than 0, and Init restores it, so a recycled die context
    /// never starts with an earlier death time.
    /// </summary>
    public float m_onDeadTime = float.MaxValue;

    public IcStateContext_Die()
    {
    }
    public override void Init()
    {
        base.Init();
        this.m_bAni = true;
        this.m_bAniEnd = false;
        this.m_onDeadTime = float.MaxValue;
        this.m_bOnDead = false;
    }
}
// ---IcStateMachine---------------//
public class IcStateMachine
{
    /// <summary>
    /// The role passed to every state hook; the machine never changes it after construction.
    /// </summary>
    protected IcRole m_owner = null;
    protected IcState m_pCurrentState = null;
    protected IcStateContext m_pCurrentContext = null;

    public IcStateMachine(IcRole owner)
    {
        this.m_owner = owner;
    }
    public void Update()
    {
        // With no current state, either before the first ChangeState or after a stack has emptied,
        // Update does nothing.
        if (m_pCurrentState != null)
            m_pCurrentState.Execute(m_owner, m_pCurrentContext);
    }
    public virtual void ChangeState(IcState pNewState, IcStateContext context)
    {
        // A null new state is ignored, so the current state is neither exited nor replaced.
        if (pNewState == null)
            return;
        if (m_pCurrentState != null)
            m_pCurrentState.Exit(m_owner, m_pCurrentContext);

        m_pCurrentState = pNewState;
        m_pCurrentContext = context;

        if (m_pCurrentState != null)
            m_pCurrentState.Enter(m_owner, m_pCurrentContext);
    }
    public IcStateContext GetStateConstext()
    {
        // Returns null until the first ChangeState; the caller must not use the value after the
        // state exits.
        return m_pCurrentContext;
    }
}

// ---IcHierarchicalStateMachine---//
public class IcHierarchicalStateMachine : IcStateMachine
{
    /// <summary>
    /// The top entry always holds the same state and context as m_pCurrentState and
    /// m_pCurrentContext; the entries below are suspended super-states.
    /// </summary>
    protected Stack<IcStateEntry> m_curStates = new Stack<IcStateEntry>();
    public IcHierarchicalStateMachine(IcRole owner)
        : base(owner)
    {
    }
    /// <summary>
    /// Replaces only the top of the stack and leaves the super-states below untouched. Example:
    /// with stack [A, B], ChangeState(C) exits B, pops B and pushes C, giving [A, C] with C
    /// entered.
    /// </summary>
    public override void ChangeState(IcState pNewState, IcStateContext context)
    {
        if (null == this.m_curStates)
            return;
        if (pNewState == null)
            return;
        if (m_pCurrentState != null)
        {
            m_pCurrentState.Exit(m_owner, m_pCurrentContext);
            // The popped entry goes back to the pool; its context was already handed over by Exit
            // above.
            IcStateEntry entry2 = this.m_curStates.Pop();
            CGameWorld.GetPool().DeleteStateEntry(entry2);
        }
        // When nothing is current, as on an empty stack, the new state is pushed without anything
        // being popped.
        PushState(pNewState, context);

        if (m_pCurrentState != null)
            m_pCurrentState.Enter(m_owner, m_pCurrentContext);
    }

    /// <summary>
    /// Pushes on top without exiting the current state, so the old state and its context stay live
    /// on the stack. Example: [A] becomes [A, B], and only B's Enter runs.
    /// </summary>
    public void ChangeToSubState(IcState pNewState, IcStateContext context)
    {
        if (pNewState == null)
            return;
        PushState(pNewState, context);
        if (m_pCurrentState != null)
            m_pCurrentState.Enter(m_owner, m_pCurrentContext);
    }

    /// <summary>
    /// Exits the top state, pops it and calls ReEnter, not Enter, on the state below. With a single
    /// entry the stack empties, nothing is re-entered and the machine ends with no current state.
    /// </summary>
    public void RevertToSuperState()
    {
        if (m_pCurrentState != null)
            m_pCurrentState.Exit(m_owner, m_pCurrentContext);
        PopState();
        if (m_pCurrentState != null)
            m_pCurrentState.ReEnter(m_owner, m_pCurrentContext);
    }
    public void ClearState()
    {
        // Exits every state from the top down, each with its own context, until PopState reports
        // nothing left.
        while (m_pCurrentState != null)
        {
            m_pCurrentState.Exit(m_owner, m_pCurrentContext);
            PopState();
        }
    }
    private void PushState(IcState state, IcStateContext context)
    {
        if (null == this.m_curStates)
            return;
        m_pCurrentState = state;
        m_pCurrentContext = context;
        // Entries come from the shared pool and go back to it in PopState and ChangeState.
        IcStateEntry entry = CGameWorld.GetPool().NewStateEntry();
        entry.state = this.m_pCurrentState;
        entry.context = this.m_pCurrentContext;
        this.m_curStates.Push(entry);
    }
    private void PopState()
    {
        if (null == this.m_curStates)
            return;
        int count = this.m_curStates.Count;

        // With more than one entry the new top becomes current; with exactly one the machine is
        // left with no current state; with none it simply stays empty.
        if (count > 1)
        {
            // pop current.
            IcStateEntry entry1 = this.m_curStates.Pop();
            CGameWorld.GetPool().DeleteStateEntry(entry1);
            // peek top of stack.
            IcStateEntry entry2 = this.m_curStates.Peek();
            m_pCurrentState = entry2.state;
            m_pCurrentContext = entry2.context;
        }
        else if (count == 1)
        {
            IcStateEntry entry3 = this.m_curStates.Pop();
            CGameWorld.GetPool().DeleteStateEntry(entry3);
            m_pCurrentState = null;
            m_pCurrentContext = null;
        }
        else
        {
            m_pCurrentState = null;
            m_pCurrentContext = null;
        }
    }

    public IcStateContext_Die GetDeadStateConstext()
    {
        // Stack enumeration goes from top to bottom, so the innermost die context is found first;
        // null is returned when no entry holds one.
        foreach (IcStateEntry entry in m_curStates)
        {
            if (entry.context != null && entry.context is IcStateContext_Die)
                return (IcStateContext_Die)entry.context;
        }
        return null;
    }
}
//-------IcAnimatorStateMachine-----------------------------//
public class IcAnimatorStateMachine : IcStateMachine
{
    public IcAnimatorStateMachine(IcRole owner)
        : base(owner)
    {
    }
    public void ReplayCurrentAnimation()
    {
        // Acts only when the current state is an animator state; the context is cast with as, so a
        // context of another type reaches the state as null.
        IcRoleAnimatorState aniState = m_pCurrentState as IcRoleAnimatorState;
        if (aniState != null)
            aniState.ReplayCurrentAnimation(m_owner, m_pCurrentContext as IcStateContext_Animator);
    }
    public void SetAnimationEvent(int aniEvent)
    {
        IcRoleAnimatorState aniState = m_pCurrentState as IcRoleAnimatorState;
        if (aniState != null)
            aniState.SetAnimationEvent(m_owner, m_pCurrentContext as IcStateContext_Animator, aniEvent);
    }
    /// <summary>
    /// Overload that takes an enum value; each branch calls the inherited ChangeState(IcState,
    /// IcStateContext) with that state's singleton.
    /// </summary>
    public void ChangeState(eAnimatorState eState, IcStateContext context)
    {
        // A null context is replaced by a new animator context from the pool, so every animator
        // state gets one.
        if (context == null)
            context = CGameWorld.GetPool().NewStateContextAni();
        if (eState == eAnimatorState.await)
        {
            ChangeState(IcRoleStateAwait.Instance(), context);
        }
        else if (eState == eAnimatorState.swait)
        {
            ChangeState(IcRoleStateSwait.Instance(), context);
        }
        else if (eState == eAnimatorState.arun)
        {
            ChangeState(IcRoleStateArun.Instance(), context);
        }
        else if (eState == eAnimatorState.atk0)
        {
            ChangeState(IcRoleStateAtk0.Instance(), context);
        }
        else if (eState == eAnimatorState.atk1)
        {
            ChangeState(IcRoleStateAtk1.Instance(), context);
        }
        else if (eState == eAnimatorState.atk2)
        {
            ChangeState(IcRoleStateAtk2.Instance(), context);
        }
        else if (eState == eAnimatorState.skl0)
        {
            ChangeState(IcRoleStateSkl0.Instance(), context);
        }
        else if (eState == eAnimatorState.skl1)
        {
            ChangeState(IcRoleStateSkl1.Instance(), context);
        }
        else if (eState == eAnimatorState.skl2)
        {
            ChangeState(IcRoleStateSkl2.Instance(), context);
        }
        else if (eState == eAnimatorState.skl3)
        {
            ChangeState(IcRoleStateSkl3.Instance(), context);
        }
        else if (eState == eAnimatorState.skl4)
        {
            ChangeState(IcRoleStateSkl4.Instance(), context);
        }
        else if (eState == eAnimatorState.skl5)
        {
            ChangeState(IcRoleStateSkl5.Instance(), context);
        }
        else if (eState == eAnimatorState.skl6)
        {
            ChangeState(IcRoleStateSkl6.Instance(), context);
        }
        else if (eState == eAnimatorState.beaten)
        {
            ChangeState(IcRoleStateBeaten.Instance(), context);
        }
        else if (eState == eAnimatorState.parry)
        {
            ChangeState(IcRoleStateParry.Instance(), context);
        }
        else if (eState == eAnimatorState.stun)
        {
            ChangeState(IcRoleStateStun.Instance(), context);
        }
        else if (eState == eAnimatorState.fall_s)
        {
            ChangeState(IcRoleStateFall_S.Instance(), context);
        }
        else if (eState == eAnimatorState.fall)
        {
            ChangeState(IcRoleStateFall.Instance(), context);
        }
        else if (eState == eAnimatorState.fall_e)
        {
            ChangeState(IcRoleStateFall_E.Instance(), context);
        }
        else if (eState == eAnimatorState.up)
        {
            ChangeState(IcRoleStateUp.Instance(), context);
        }
        else if (eState == eAnimatorState.appear)
        {
            ChangeState(IcRoleStateAppear.Instance(), context);
        }
        else if (eState == eAnimatorState.collect)
        {
            ChangeState(IcRoleStateCollect.Instance(), context);
        }
        else if (eState == eAnimatorState.die)
        {
            ChangeState(IcRoleStateDie.Instance(), context);
        }
        else
        {
            // Any enum value without a branch logs a warning and falls back to await instead of
            // leaving the machine unchanged.
            IcLog.LogWarning(eState.ToString() + " state not found", null);
            ChangeState(IcRoleStateAwait.Instance(), context);
        }

    }
}

public class IcRoleAIStateMachine : IcHierarchicalStateMachine
{
    /// <summary>
    /// One parameter struct per machine; Beaten receives it by ref, so whatever the state writes
    /// into it stays in this field.
    /// </summary>
    public stRoleAIStateEventParam m_param = new stRoleAIStateEventParam();//32 byte

    public IcRoleAIStateMachine(IcRole owner)
        : base(owner)
    {
    }
    public bool Move()
    {
        // Each forwarding method returns false when there is no current state or the current state
        // is not an AI state; otherwise it returns the state's answer.
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.Move(m_owner, m_pCurrentContext);
        return false;
    }

    public bool StopMove()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.StopMove(m_owner, m_pCurrentContext);
        return false;
    }

    public bool Attack()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.Attack(m_owner, m_pCurrentContext);
        return false;
    }

    public bool Collect()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.Collect(m_owner, m_pCurrentContext);
        return false;
    }

    public bool StopCollect()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.StopCollect(m_owner, m_pCurrentContext);
        return false;
    }

    public bool StartCollectAni()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.StartCollectAni(m_owner, m_pCurrentContext);
        return false;
    }

    public bool StopCollectAni()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.StopCollectAni(m_owner, m_pCurrentContext);
        return false;
    }

    public bool Beaten()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.Beaten(m_owner, m_pCurrentContext, ref m_param);
        return false;
    }

    public void OnLoaded()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        // Like the methods above, but it has no result, so a non-AI current state is skipped
        // silently.
        if (newstate != null)
            newstate.OnLoaded(m_owner, m_pCurrentContext);
    }

    public bool Stun()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.Stun(m_owner, m_pCurrentContext);
        return false;
    }

    public bool RecoveryFromHalt()
    {
        IcRoleAIState newstate = m_pCurrentState as IcRoleAIState;
        if (newstate != null)
            return newstate.RecoveryFromHalt(m_owner, m_pCurrentContext);
        return false;
    }
}


//-----------------stRoleAIStateEventParam-----------------//
public struct stRoleAIStateEventParam
{
    public eAnimatorState m_eState;
    public float m_fNum1;
    public float m_fNum2;
    public int m_iNum1;
    public bool m_bool1;
    public Vector3 m_pos1;

    /// <summary>
    /// Resets each field in place; because m_param is a field of the machine, calling Init on it
    /// changes the stored copy.
    /// </summary>
    public void Init()
    {
        this.m_eState = eAnimatorState.await;
        this.m_fNum1 = 0;
        this.m_fNum2 = 0;
        this.m_iNum1 = 0;
        this.m_bool1 = false;
        this.m_pos1 = Vector3.zero;
    }
}
public class IcRegulator
{
    // private
    private float m_dUpdatePeriod;
    /// <summary>
    /// The absolute Time.time at or after which IsReady next returns true.
    /// </summary>
    private float m_dwNextUpdateTime;
    private bool m_bRandomNess = true;
    /// <summary>
    /// The largest jitter in seconds, added either way, that spreads out regulators sharing the
    /// same period.
    /// </summary>
    private const float m_updatePeriodVariator = 0.01f;

    public IcRegulator(float interval)
    {
        m_bRandomNess = true;
        // SetUpdateInterval puts the first ready time up to one second after now when randomness
        // is on, which staggers regulators created on the same frame.
        SetUpdateInterval(interval);
    }
    public IcRegulator(float interval, bool bRandomNess)
    {
        m_bRandomNess = bRandomNess;
        SetUpdateInterval(interval);
    }

    public bool IsReady()
    {
        // A period of about zero is ready on every call, a negative period is never ready, and a
        // positive one is ready once per period. Example: period 0.5 and ready at time 10.0 puts
        // the next ready time at 10.5 ± 0.01.
        if (Mathf.Approximately(0f, m_dUpdatePeriod))
            return true;
        if (m_dUpdatePeriod < 0)
            return false;

        if (Time.time >= m_dwNextUpdateTime)
        {
            m_dwNextUpdateTime = Time.time + m_dUpdatePeriod;
            if (m_bRandomNess)
            {
                m_dwNextUpdateTime += UnityEngine.Random.Range(-m_updatePeriodVariator, m_updatePeriodVariator);
            }
            return true;
        }
        return false;
    }
    public void MakeReady()
    {
        // One second in the past, so the next IsReady call returns true for any positive period.
        m_dwNextUpdateTime = Time.time - 1f;
    }
    public void MakeRestartReady()
    {
        // Restarts the wait at a full period from now instead of firing at once.
        m_dwNextUpdateTime = Time.time + m_dUpdatePeriod;
        if (m_bRandomNess)
        {
            m_dwNextUpdateTime += UnityEngine.Random.Range(-m_updatePeriodVariator, m_updatePeriodVariator);
        }
    }

    public void SetNumUpdatesPerSecond(float NumUpdatesPerSecondRqd)
    {
        m_dwNextUpdateTime = Time.time;
        if (m_bRandomNess)
        {
            m_dwNextUpdateTime += UnityEngine.Random.value;
        }

        // Converts a rate to a period: 4 per second gives 0.25 s, 0 gives ready on every call, and
        // a negative rate gives -1, never ready. A NaN rate matches no branch and leaves the
        // period unchanged.
        if (NumUpdatesPerSecondRqd > 0f)
        {
            m_dUpdatePeriod = 1f / NumUpdatesPerSecondRqd;
            return;
        }
        if (Mathf.Approximately(0f, NumUpdatesPerSecondRqd))
        {
            m_dUpdatePeriod = 0f;
            return;
        }
        if (NumUpdatesPerSecondRqd < 0f)
        {
            m_dUpdatePeriod = -1f;
        }
    }
    
    public void SetUpdateInterval(float interval)
    {
        // The interval is stored as it is, in seconds, so 0 and negative values carry the same
        // meaning in IsReady as above.
        m_dwNextUpdateTime = Time.time;
        if (m_bRandomNess)
            m_dwNextUpdateTime += UnityEngine.Random.value;
        m_dUpdatePeriod = interval;
    }

}

public class IcTimer
{
    protected bool m_bEnable;
    private float m_fStartTime = -1.0f;
    private float m_fPauseStartTime = -1.0f;

    public IcTimer()
    {
    }
    /// <summary>
    /// return seconds.
    /// </summary>
    /// <returns></returns>
    public float GetTime()
    {
        float time = 0;
        if (!m_bEnable)
        {
            // While paused the elapsed time is frozen at the moment of the pause. Before Start
            // both fields are -1, so this gives 0.
            time = m_fPauseStartTime - m_fStartTime;
        }
        else
        {
            time = Time.time - m_fStartTime;
        }
        return time;
    }
    /// <summary>
    /// 获取帧步频
    /// </summary>
    /// <returns></returns>
    public float GetDeltaTime()
    {
        if (m_bEnable == false)
        {
            // Reports 0 while paused or before Start, so anything that advances by this delta
            // stops too.
            return 0;
        }
        return Time.deltaTime;
    }
    public bool IsEnable()
    {
        return m_bEnable;
    }
    public void Start()
    {
        m_bEnable = true;
        m_fStartTime = Time.time;
        m_fPauseStartTime = -1;
    }
    public void Reset(float fAdjustTime)
    {
        // Restarts and then backdates the start, so GetTime returns fAdjustTime at once. Example:
        // Reset(2) at time 30 sets the start to 28.
        Start();
        m_fStartTime -= fAdjustTime;
    }
    public void Pause()
    {
        // Pausing an already paused or never started timer does nothing, so the first pause moment
        // is kept.
        if (!m_bEnable)
            return;
        m_bEnable = false;
        m_fPauseStartTime = Time.time;
    }
    public void Resume()
    {
        if (m_bEnable == true)
        {
            return;
        }
        m_bEnable = true;

        float pauseTime = Time.time - m_fPauseStartTime;

        // Moves the start forward by the length of the pause, so the paused span is not counted.
        // Example: started at 10, paused at 15, resumed at 20, the start becomes 15 and GetTime at
        // 22 is 7. On a never-started timer this yields start = now, the same as Start.
        m_fStartTime += pauseTime;

        m_fPauseStartTime = -1;

    }
}
#region - 摄像机 自动缩放比例 -
/// <summary>
/// PC版调试使用
/// </summary>
public class CameraSize : MonoBehaviour
{
    /// <summary>
    /// The numerator in CameraAutoResize: the orthographic size is K divided by the folded aspect
    /// ratio.
    /// </summary>
    public float K = 1.5f;
    public bool isUpdateRun = true;
    public static CameraSize Instance = null;
    void Awake()
    {
        // CameraAutoResize reads CameraSize.Instance.K, so a CameraSize must have woken up before
        // any resize runs.
        Instance = this;
        Camera cam = transform.GetComponent<Camera>();
        CameraAutoResize.AutoResize(cam);
    }

    void Update()
    {
        if (isUpdateRun)
        {
            // Resizes every frame while isUpdateRun is set, so window size changes are picked up
            // without any event.
            Camera cam = transform.GetComponent<Camera>();
            CameraAutoResize.AutoResize(cam);
        }
    }
}
public static class CameraAutoResize
{
    public static void AutoResize(this Camera target)
    {
        // Uses the current screen size in pixels.
        AutoResize(target, Screen.width, Screen.height);
    }

    public static void AutoResize(this Camera target, float width, float height)
    {

        // Perspective cameras are left unchanged.
        if (target.orthographic)
        {
            float desired = width / height;
            // Folds portrait into landscape, so 1080×1920 and 1920×1080 both give about 1.78.
            if (desired < 1f)
                desired = 1f / desired;
            // With the lower bound equal to the value, this clamp only caps at 1.5: 1.78 becomes
            // 1.5, while 1.2 stays 1.2.
            desired = Mathf.Clamp(desired, desired, 1.5f);
            // With K = 1.5, 1920×1080 gives a size of 1.0 and 1200×1000 gives 1.25.
            float ratio = CameraSize.Instance.K / desired;
            target.orthographicSize = ratio;
        }
    }
}
#endregion
