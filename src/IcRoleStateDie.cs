/*
 * Singleton die animator state. After the base entry logic, it plays the role's configured death
 * effect at a world position. If the fight role made the kill, it also spawns a cached effect with
 * an IcEffectRun component, initialised with the fight role and the death position.
 */
using UnityEngine;

public class IcRoleStateDie : IcRoleAnimatorState
{
	// singleton
	private	static	IcRoleStateDie	m_instance;
	public IcRoleStateDie()
	{
		m_eState = eAnimatorState.die;
	}

	public override void Enter(IcRole owner, IcStateContext context)
	{
		if (null == owner || null == context)
		{
			return;
		}
		base.Enter(owner, context);

		// show effect
        int id = null == owner.GetRoleInfo() ? 0 : owner.GetRoleInfo().GetEffectOnDead();
		if (id > 0)
		{
			IcEffectParam param = CGameWorld.GetEffectManager().GetEffectParam(id);
			if (null != param)
			{
				// 序列表里的特效不绑角色节点
				IcEffectBase habspin = CGameWorld.GetEffectManager().AddEffectPosition(id, owner.GetNodePosition(param.m_node));
				if (null != habspin)
				{
					habspin.CreateEffect();
					habspin.PlayEffect();
				}
			}
		}
        if (owner.m_killedBy == CGameWorld.FightRole())
        {
            Vector3 pos = owner.GetPosition();
            // The effect is placed at the role's position at death, the same position later passed
            // to IcEffectRun.Init.
            IcEffectBase hun = CGameWorld.GetEffectManager().AddEffectPosition(IcEffectRun.HUN_EFFECT_ID, pos);
		    if (null != hun)
		    {
			    hun.CreateEffect();
                hun.SetCacheType(eEffectCacheType.always);
			    hun.PlayEffect();

                IcEffectRun er = hun.AddMonoBehaviour(typeof(IcEffectRun)) as IcEffectRun;
                if (null != er)
                {
                    er.Init(CGameWorld.FightRole(), hun, pos);
                }
		    }
        }
	}

	//
	public static IcRoleStateDie Instance()
	{
		if (null == m_instance)
		{
			m_instance = new IcRoleStateDie();
		}
		return m_instance;
	}
}
