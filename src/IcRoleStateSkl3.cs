/*
 * Singleton animator state that binds the skl3 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateSkl3 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateSkl3	m_instance;

	public IcRoleStateSkl3()
	{
		m_eState = eAnimatorState.skl3;
	}

	public static IcRoleStateSkl3 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateSkl3();
		}
		return m_instance;
	}
}
