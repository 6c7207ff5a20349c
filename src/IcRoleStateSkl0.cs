/*
 * Singleton animator state that binds the skl0 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateSkl0 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateSkl0	m_instance;

	public IcRoleStateSkl0()
	{
		m_eState = eAnimatorState.skl0;
	}

	public static IcRoleStateSkl0 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateSkl0();
		}
		return m_instance;
	}
}
