/*
 * Singleton idle animator state; when its clip's finish timer event fires, it hands control to
 * ChangeBetweenWait, which may switch between await and swait.
 */
using UnityEngine;

public class IcRoleStateAwait : IcRoleAnimatorState
{
	// singleton
	private	static	IcRoleStateAwait	m_instance;

	public IcRoleStateAwait()
	{
		m_eState = eAnimatorState.await;
	}
	
	public override void Enter(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}
		base.Enter (owner, context);
	}

	protected override void OnFinish(IcRole owner, IcStateContext_Animator ct, IcAnimatorTimerEvent e)
	{
		ChangeBetweenWait(owner, ct);
	}

	//
	public static IcRoleStateAwait Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateAwait();
		}
		return m_instance;
	}
}
