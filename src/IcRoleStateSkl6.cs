/*
 * Singleton animator state that binds the skl6 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateSkl6 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateSkl6	m_instance;

	public IcRoleStateSkl6()
	{
		m_eState = eAnimatorState.skl6;
	}

	public static IcRoleStateSkl6 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateSkl6();
		}
		return m_instance;
	}
}
