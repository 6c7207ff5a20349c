/*
 * Singleton animator state that binds the atk1 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateAtk1 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateAtk1	m_instance;

	public IcRoleStateAtk1()
	{
		m_eState = eAnimatorState.atk1;
	}

	public static IcRoleStateAtk1 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateAtk1();
		}
		return m_instance;
	}
}
