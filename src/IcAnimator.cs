/// <summary>
/// Wraps a Unity Animator for one IcRole. InitAnimator must run first: it stores the animator and
/// remembers its starting controller so RestoreAnimatorController can put it back after swaps.
/// Pausing and speed share state: StopAnimation sets speed to zero and raises the pause flag,
/// ResumeAnimation reapplies the remembered speed, and SetAnimationSpeed is ignored while paused.
/// eAnimatorState values are turned into hashes through IcAnimatorState, then crossfaded or played
/// at once.
/// </summary>
public class IcAnimator
{
	protected IcRole		m_owner;
	protected UnityEngine.Animator		m_animator;
	protected eAnimatorState		m_state;
	/// <summary>
	/// Remembered playback speed, which ResumeAnimation reapplies; 1 is normal speed.
	/// </summary>
	protected float		m_animatorSpeed = 1f;
	protected bool		m_bAnimationStop;

	private UnityEngine.RuntimeAnimatorController		m_originalAnimatorController;

	public	UnityEngine.RuntimeAnimatorController	GetOriginalAnimController() { return m_originalAnimatorController; }
	public UnityEngine.AnimatorStateInfo GetCurrentAnimatorStateInfo()
	{
		var info = m_animator.GetCurrentAnimatorStateInfo(0);
		return info;
	}
	public bool InitAnimator(IcRole owner, UnityEngine.Animator animator)
	{
		m_owner = owner;
		m_animator = animator;
		
		// Captured only here, so later SetAnimatorController or ClearAnimatorController calls do
		// not change what gets restored.
		m_originalAnimatorController = m_animator.runtimeAnimatorController;

		return true;
	}
	
	public void SetAnimatorEnabled(bool enable)
	{
		if (m_animator != null)
		{
			m_animator.enabled = enable;
		}
	}
	
	public bool IsAnimatorEnabled()
	{
		return m_animator != null ? m_animator.enabled : false;
	}
	
	public bool IsAnimationStop()
	{
		return m_bAnimationStop;
	}

	public void StopAnimation()
	{
		// Acts only when not already paused, so repeated calls change nothing and the pre-pause
		// speed stays in m_animatorSpeed.
		if (m_animator != null && m_bAnimationStop == false)
		{
			m_bAnimationStop = true;
			m_animator.speed = 0f;
		}
	}

	public void ResumeAnimation()
	{
		if (m_animator != null && m_bAnimationStop == true)
		{
			m_bAnimationStop = false;
			
			m_animator.speed = m_animatorSpeed;
		}
	}

	public void SetAnimationSpeed(float speed)
	{
		// Calls made while paused are dropped, not deferred: SetAnimationSpeed(2) during a pause
		// is lost, and ResumeAnimation brings back the older speed.
		if (m_animatorSpeed != speed && m_animator != null && m_bAnimationStop == false)
		{
			m_animatorSpeed = speed;

			m_animator.speed = m_animatorSpeed;
		}
	}	
	
	public virtual void SetState(eAnimatorState eState, float transitionTime)
	{
		if (m_animator == null)
			return;
		
		int hash = IcAnimatorState.GetHash(eState);
		
		m_state = eState;
		// Layer -1 picks the first layer holding the state, and offset 0 starts the target state
		// from its beginning.
		m_animator.CrossFade(hash, transitionTime, -1, 0f);
	}
	
	public void PlayAnimatorState(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
	{
		if (m_animator != null)
		{
			m_animator.Play(stateName, layer, normalizedTime);
		}
	}
	
	public void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = float.NegativeInfinity)
	{
		if(m_animator != null)
		{
			int hash = IcAnimatorState.GetHash(state);
			m_animator.Play(hash, layer, normalizedTime);
		}
	}

	public bool RestoreAnimatorController()
	{
		if(m_animator == null || m_originalAnimatorController == null)
			return false;
		
		m_animator.runtimeAnimatorController = m_originalAnimatorController;
		return true;
	}

	public bool SetAnimatorController(UnityEngine.RuntimeAnimatorController controller)
	{
		// A null controller is rejected with false; ClearAnimatorController is the way to detach
		// one.
		if(controller != null)
		{
			m_animator.runtimeAnimatorController = controller;
			return true;
		}

		return false;
	}

	public void ClearAnimatorController()
	{
		if(m_animator != null)
			m_animator.runtimeAnimatorController = null;
	}

	public void Enable (bool enable)
	{
		if(m_animator != null)
		{
			m_animator.enabled = enable;
		}
	}	
	
	public UnityEngine.Animator GetAnimator()
	{
		return m_animator;
	}
}
