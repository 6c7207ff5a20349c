/*
 * Singleton animator state that binds the skl2 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateSkl2 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateSkl2	m_instance;

	public IcRoleStateSkl2()
	{
		m_eState = eAnimatorState.skl2;
	}

	public static IcRoleStateSkl2 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateSkl2();
		}
		return m_instance;
	}
}
