/*
 * Singleton animator state that binds the skl5 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateSkl5 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateSkl5	m_instance;

	public IcRoleStateSkl5()
	{
		m_eState = eAnimatorState.skl5;
	}

	public static IcRoleStateSkl5 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateSkl5();
		}
		return m_instance;
	}
}
