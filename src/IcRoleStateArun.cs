/*
 * Singleton animator state for the run clip; its footstep hook is overridden to do nothing, and
 * all timing comes from IcRoleAnimatorState.
 */
using UnityEngine;

public class IcRoleStateArun : IcRoleAnimatorState
{
	// singleton
	private	static	IcRoleStateArun	m_instance;
	public IcRoleStateArun()
	{
		m_eState = eAnimatorState.arun;
	}
	
	protected override void OnFootStep(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
	}

	//
	public static IcRoleStateArun Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateArun();
		}
		return m_instance;
	}
}
