/*
 * Singleton animator state for the alternate idle clip; its finish timer event calls
 * ChangeBetweenWait, which switches back to await.
 */
using UnityEngine;

public class IcRoleStateSwait : IcRoleAnimatorState
{
	// singleton
	private	static	IcRoleStateSwait	m_instance;

	public IcRoleStateSwait()
	{
		m_eState = eAnimatorState.swait;
	}

	protected override void OnFinish(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
    {
		ChangeBetweenWait(owner, ct);
	}

	//
	public static IcRoleStateSwait Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateSwait();
		}
		return m_instance;
	}
}
