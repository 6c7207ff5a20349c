/*
 * Singleton animator state that binds the atk2 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateAtk2 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateAtk2	m_instance;

	public IcRoleStateAtk2()
	{
		m_eState = eAnimatorState.atk2;
	}

	public static IcRoleStateAtk2 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateAtk2();
		}
		return m_instance;
	}
}
