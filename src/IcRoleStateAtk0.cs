/*
 * Singleton animator state that binds the atk0 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateAtk0 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateAtk0	m_instance;
	public IcRoleStateAtk0()
	{
		m_eState = eAnimatorState.atk0;
	}

	public static IcRoleStateAtk0 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateAtk0();
		}
		return m_instance;
	}
}
