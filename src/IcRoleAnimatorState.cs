/*
 * Base for animator-driven role states. Enter stamps the start time, looks up the clip info for
 * m_eState, and either blends in from the role's previous animator state or starts at a given
 * normalized point. Execute derives normalized time from elapsed time over clip length, fires clip
 * timer events through m_eventHandler once per loop, reports the end of the blend once, calls
 * OnAnimationFinish once past the finish span, and updates playback speed. Subclasses keep one
 * shared instance per state, so per-role progress lives in IcStateContext_Animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcRoleAnimatorState : IcState
{
	// delegate prototype
	public delegate void TimerEventHandler(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e);

    /// <summary>
    /// Indices into m_eventHandler, matched against IcAnimatorTimerEvent.eventType; types outside 0
    /// to EventType_Max - 1 are ignored by CallTimerEvent.
    /// </summary>
    public const int EventType_OnFinish     = 0;
    public const int EventType_OnHit        = 1;
    public const int EventType_OnFootStep   = 2;            // 跑动中的脚步声
    public const int EventType_OnBleed      = 3;
    public const int EventType_OnMoveStart  = 4;            // 施法中的位移
    public const int EventType_OnMoveEnd    = 5;            // 施法中的位移
    public const int EventType_OnJump       = 6;

	public const int EventType_Max = 7;

    /// <summary>
    /// Values for the context's m_animationFinishEvent, set through SetAnimationEvent and read by
    /// OnAnimationFinish and ChangeBetweenWait.
    /// </summary>
    public const int ANI_EVENT_NONE                     = 0;
    public const int ANI_EVENT_FINISH_CHANGE_AWAIT      = 1;	// 动画播放完之后状态转为await
    public const int ANI_EVENT_AWAIT_FINISH_CHANGE_SWAIT= 2;	// 动画播放完之后不定时随机进入swait

	// 动画片段事件处理函数
	public	TimerEventHandler[]	m_eventHandler = new TimerEventHandler[EventType_Max];

	/// <summary>
	/// Set by each subclass constructor; it selects the clip info, the UI state and the finish
	/// chain.
	/// </summary>
	protected	eAnimatorState	m_eState = eAnimatorState.none;

	public IcRoleAnimatorState()
	{
		m_eventHandler = new TimerEventHandler[EventType_Max];
		m_eventHandler[EventType_OnFinish] = OnFinish;
		m_eventHandler[EventType_OnHit] = OnHit;
		m_eventHandler[EventType_OnBleed] = OnBleed;
		m_eventHandler[EventType_OnMoveStart] = OnMoveStart;
		m_eventHandler[EventType_OnMoveEnd] = OnMoveEnd;
		m_eventHandler[EventType_OnJump] = OnJump;
	}
	
	// 动画定时事件
	private void LoopTimerEvent(IcRole owner, IcStateContext_Animator ct, float normalizedTime, List<IcAnimatorTimerEvent> events, sbyte[] eventsFired)
	{
		if (normalizedTime < 0f || null == events || null == eventsFired || eventsFired.Length < events.Count)
		{
			return;
		}
		// Example: normalized time 2.3 gives loop 2 and in-loop position 0.3, so an event at 0.25
		// fires once during the third play.
		int currentLoopCount = (int)Mathf.Floor(normalizedTime);
		float elpasedTime = normalizedTime - currentLoopCount;
		for (int i = 0; i < events.Count; i++)
		{
            IcAnimatorTimerEvent e = events[i];
			if (null == e)
			{
				continue;
			}

            // Events without loopTrigger fire only during the first play.
            if (false == e.loopTrigger && currentLoopCount > 0)
            {
                continue;
            }

			// eventsFired holds the loop index of each event's last firing, so entries must start
			// at a value other than 0 for first-play events to fire; the index is cast to sbyte,
			// so loop counts above 127 wrap to negative values.
			if (eventsFired[i] != currentLoopCount && elpasedTime >= e.normalizedTime)
			{
				eventsFired[i] = (sbyte)currentLoopCount;
				CallTimerEvent(owner, ct, e);
			}
		}
	}
	
	// 状态切换的过渡时间
	private void LoopTransitionEnd(IcRole owner, IcStateContext_Animator ct, float normalizedTime)
	{
		if (null == owner || null == ct || ct.m_bTransitionEnd)
		{
			return;
		}
		
		if (normalizedTime >= ct.m_transitionTime)
		{
			ct.m_bTransitionEnd = true;
			OnTransitionEnd(owner);
		}
	}
	
	public virtual void OnTransitionEnd(IcRole owner)
	{
	}
	
	public override void Enter(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}
		
		IcStateContext_Animator ct = (context as IcStateContext_Animator);
		if (null == ct)
		{
			return;
		}

		ct.m_startTime = Time.time;
		ct.m_stateInfo = owner.GetAnimatorStateInfo(m_eState);
		// Without clip info, the role's m_eState and the UI are left unchanged, and Execute later
		// treats the clip as finished.
		if (null == ct.m_stateInfo)
		{
			IcLog.Log(string.Format("role {0}'s {1} stateInfo not found.", owner.GetLogName(), m_eState));
			return;
		}

        if (owner == CGameWorld.FightRole())
        {
            CGameWorld.GetUIManager().EnterState(m_eState);
        }

		// -1 means blend from the previous state; any other value starts the clip at that
		// normalized point with no blend.
		if (ct.m_playStartTime == -1)
		{
			eAnimatorState fromState = owner.m_eState;
			// This is read before owner.m_eState is overwritten below, because the blend time
			// depends on the state being left.
			float transitionTime = owner.GetTransitionTime(fromState, m_eState);
			ct.m_transitionTime = transitionTime;
			owner.SetAnimatorState(m_eState, transitionTime);
		}
		else
		{
			ct.m_transitionTime = 0;
			owner.PlayAnimatorState(m_eState, -1, ct.m_playStartTime);
			float stateDuration = null == ct.m_stateInfo ? 1f : ct.m_stateInfo.animationLength;
			// This backdates the start so Execute sees the requested point: start 0.5 with a 2 s
			// clip at time 10 gives m_startTime 9 and normalized time 0.5.
			ct.m_startTime = Time.time - ct.m_playStartTime * stateDuration;
		}
		owner.m_eState = m_eState;

		// A zero blend, which every fixed-start entry has, ends the transition at once.
		if (ct.m_transitionTime == 0)
		{
			ct.m_bTransitionEnd = true;
			OnTransitionEnd(owner);
		}
	}
	
	public override void Execute(IcRole owner, IcStateContext context)
	{
		if (null == owner)
		{
			return;
		}
		
		IcStateContext_Animator ct = (context as IcStateContext_Animator);
		if (null == ct)
		{
			return;
		}
		
		float normalizedTimeSpan = 0.95f;
		// Without clip info these defaults count the clip as finished on the first frame (1 ≥
		// 0.95); a zero-length clip also reads as normalized time 1.
		ct.m_normalizedTime = 1f;
		if (null != ct.m_stateInfo)
		{
			normalizedTimeSpan = ct.m_stateInfo.GetNormalizedTimeSpan();
			if (ct.m_stateInfo.animationLength != 0)
			{
				ct.m_normalizedTime = (Time.time - ct.m_startTime) / ct.m_stateInfo.animationLength;
			}

			List<IcAnimatorTimerEvent> animatorTimerEventList = ct.m_stateInfo.GetAnimatorTimerEventList();
			if (null != animatorTimerEventList)
			{
				LoopTimerEvent(owner, ct, ct.m_normalizedTime, animatorTimerEventList, ct.m_eventsFired);
			}
			
			LoopTransitionEnd(owner, ct, ct.m_normalizedTime);
		}

        // m_bAnimationFinishOnce keeps this from repeating on looped clips; SetAnimationEvent can
        // re-arm it.
        if (false == ct.m_bAnimationFinishOnce && ct.m_normalizedTime >= normalizedTimeSpan)
        {
			ct.m_bAnimationFinishOnce = true;
			OnAnimationFinish(owner, ct);
		}

		UpdateAnimationSpeed(owner, ct.m_stateInfo);
	}

	private void UpdateAnimationSpeed(IcRole owner, IcAnimatorStateInfo stateInfo)
	{
		if (null == owner || null == stateInfo)
		{
			return;
		}

		float speed = owner.GetAnimationSpeed(m_eState, stateInfo);
		owner.SetAnimationSpeed(speed);
	}

	//
	private void CallTimerEvent(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
		if (null == owner || null == e || e.eventType < 0 || e.eventType >= IcRoleAnimatorState.EventType_Max)
		{
			return;
		}

		TimerEventHandler handler = m_eventHandler[e.eventType];
		if (null != handler)
		{
			handler(owner, ct, e);
		}
	}
	
	//
	public override void Exit(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}

        if (owner == CGameWorld.FightRole())
        {
            CGameWorld.GetUIManager().ExitState(m_eState);
        }
	}

	//
	protected virtual void OnFootStep(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
	}
	protected virtual void OnFinish(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
	}
	protected virtual void OnMoveStart(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
	}
	protected virtual void OnMoveEnd(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
	}
	protected virtual void OnJump(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
	}
	protected virtual void OnHit(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
	}
	protected virtual void OnBleed(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
	}
	
	protected virtual void OnAnimationFinish(IcRole owner, IcStateContext_Animator ct)
	{
		if (null == owner || null == ct)
		{
			return;
		}

		// ANI_EVENT_FINISH_CHANGE_AWAIT overrides the per-state chain below; die starts no
		// follow-up state.
		if (ct.m_animationFinishEvent == ANI_EVENT_FINISH_CHANGE_AWAIT)
		{
			owner.ChangeAnimatorState(eAnimatorState.await);
			return;
		}
		else if (m_eState == eAnimatorState.die)
		{
		}
		else if (m_eState == eAnimatorState.fall_s)
		{
			// Knock-down chain: fall_s, fall, fall_e, up, then await.
			owner.ChangeAnimatorState(eAnimatorState.fall);
		}
		else if (m_eState == eAnimatorState.fall)
		{
			owner.ChangeAnimatorState(eAnimatorState.fall_e);
		}
		else if (m_eState == eAnimatorState.fall_e)
		{
			owner.ChangeAnimatorState(eAnimatorState.up);
		}
		else if (m_eState == eAnimatorState.up)
		{
			owner.ChangeAnimatorState(eAnimatorState.await);
		}
		else if (m_eState == eAnimatorState.appear)
		{
			owner.ChangeAnimatorState(eAnimatorState.await);
		}
	}

    protected void ChangeBetweenWait(IcRole owner, IcStateContext_Animator ct)
    {
        if (null == owner || null == ct)
        {
            return;
        }

        if (m_eState == eAnimatorState.swait)
        {
            // 终止和await的切换
            owner.ChangeAnimatorState(eAnimatorState.await);
        }
        else if (eAnimatorState.none == m_eState && owner.m_roleInitType != 1 && owner.m_roleInitType != 2)
        {
            // 其他状态和await的切换(怪物、npc切换)
            if (ANI_EVENT_AWAIT_FINISH_CHANGE_SWAIT == ct.m_animationFinishEvent)
            {
                owner.ChangeAnimatorState(eAnimatorState.swait);
            }
            else if (ct.m_normalizedTime >= 5)
            {
                // 播放5遍之后, 从50%起逐遍提高切换到swait的概率
                int rand = 50 + ((int)ct.m_normalizedTime - 5) * 5;
                int test = Random.Range(0, 100);
                if (test < rand)
                {
                    owner.ChangeAnimatorState(eAnimatorState.swait);
                }
            }
        }
    }

    /// <summary>
    /// 立即播放当前动画
    /// </summary>
	public void ReplayCurrentAnimation(IcRole owner, IcStateContext_Animator ct)
	{
		if (null == owner)
		{
			return;
		}

		// A zero blend restarts the current clip at once; ct is not read.
		owner.SetAnimatorState(m_eState, 0f);
	}
	
	// 设置动画结束时的事件类型
	public void SetAnimationEvent(IcRole owner, IcStateContext_Animator ct, int aniEvent)
	{
		if (null == owner || null == ct)
		{
			return;
		}

		// This also re-arms the finish check, so a clip already past its finish span switches to
		// await on the next Execute.
		if (ANI_EVENT_FINISH_CHANGE_AWAIT == aniEvent)
		{
			ct.m_animationFinishEvent = ANI_EVENT_FINISH_CHANGE_AWAIT;
			ct.m_bAnimationFinishOnce = false;
		}
		else
		{
			ct.m_animationFinishEvent = aniEvent;
		}
	}
}
