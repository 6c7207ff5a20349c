/*
 * Singleton animator state that binds the skl1 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateSkl1 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateSkl1	m_instance;

	public IcRoleStateSkl1()
	{
		m_eState = eAnimatorState.skl1;
	}

	public static IcRoleStateSkl1 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateSkl1();
		}
		return m_instance;
	}
}
