/*
 * Singleton animator state that binds the skl4 clip to the hit and rush handling in
 * IcRoleStateAtkSkl.
 */
using UnityEngine;

public class IcRoleStateSkl4 : IcRoleStateAtkSkl
{
	// singleton
	private	static	IcRoleStateSkl4	m_instance;

	public IcRoleStateSkl4()
	{
		m_eState = eAnimatorState.skl4;
	}

	public static IcRoleStateSkl4 Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateSkl4();
		}
		return m_instance;
	}
}
