/*
 * Tracks a skill in flight for a caster identified by id, built by CSkillManager.CreatePathSkill.
 * Each Update resolves the caster and marks the instance deleted if the caster is gone. It then
 * polls one of three routines chosen by the client effect type, and each routine ends by running
 * any pending fight data and marking deletion. Clear flushes leftover fight data with a null
 * caster and drops the effect reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcSkillPath : CBaseSkill
{
    /// <summary>
    /// 0 means no caster; GetCaster then returns null without asking the role manager.
    /// </summary>
    public long mCasterId;
    public IcFightData mFightData;
    public int mHitIndex;
    public Vector3 mPosition;
    public IcEffectBase mEffect;
    public long mLaunchSwordCount;
    private bool m_bDelete;
    private List<Vector3> m_atkPositions = new List<Vector3>();

    public IcMotion m_motion;
    private Vector3 motionPos;

    public IcSkillPath()
    {
    }

    public IcRole GetCaster()
    {
        IcRole role = null;
        if (mCasterId != 0)
        {
            role = CGameWorld.GetRoleManager().GetRole(mCasterId);
		}
		return role;
	}
    
    public IcRole GetCachedTarget()
    {
        return null;
    }
    public List<IcRole> GetCachedTargets()
    {
        return null;
    }
    public void Delete()
    {
        m_bDelete = true;
    }
    public bool IsDelete()
    {
        return m_bDelete;
    }
    public void Init()
    {
    }
    public void Clear()
    {
        ExecFightData(null);
        mEffect = null;
    }
    private void ExecFightData(IcRole caster)
    {
        // Hits all targets with the stored hit index, returns the data to the pool and nulls the
        // field, so later calls do nothing and the data is not released twice.
        if (mFightData != null)
        {
            mFightData.HitAllTargets(this, caster, mHitIndex);
            CGameWorld.GetPool().DeleteFightData(mFightData);
            mFightData = null;
        }
    }
	
    public void Update()
    {
        if (IsDelete())
        {
            return;
        }

        IcRole caster = GetCaster();
        if (caster == null)
        {
            Delete();
            return;
        }

        // Linear chase, rotate-around and split shot poll the caster's sword state; throw-at and
        // vampire wait for m_motion to be null; every other type waits for its effect to end.
        if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE
            || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND || GetEffectObjectClient() == eEffectObjectClient.EFFECT_SPLIT_SHOT)
        {
            UpdateSwordSkill(caster);
        }
        else if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT || GetEffectObjectClient() == eEffectObjectClient.EFFECT_VAMPIRE)
        {
            UpdateThrowAtSkill(caster);
        }
        else
        {
            UpdateEffectSkill(caster);
        }
    }
    // 攻击类
    private void UpdateEffectSkill(IcRole caster)
    {
        if (caster == null)
        {
            return;
        }

        // Finishes when the effect is missing or terminated: pending fight data runs if present,
        // otherwise only EFFECT_NORMAL tries its cached target, and the instance is then marked
        // deleted.
        if (mEffect == null || mEffect.terminated)
        {
            if (mFightData != null)
            {
                ExecFightData(caster);
            }
            else
            {
                if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
                {
                    IcRole target = GetCachedTarget();
                    if (target != null)
                    {
                        UseSkillTaget(caster, target);
                    }
                }
            }
            Delete();
        }
    }
    
    private void UpdateSwordSkill(IcRole caster)
    {
        if (caster == null)
        {
            return;
        }

        long count = 0;
        bool for_immediately = false;
        
        m_atkPositions.Clear();
        caster.GetSwordStatus(out count, out for_immediately, m_atkPositions);
        // Finishes once the caster's sword count no longer equals the count recorded at launch, or
        // when the immediate flag is set.
        if (mLaunchSwordCount != count || for_immediately)// 全部飞出
        {
            if (mFightData != null)
            {
                ExecFightData(GetCaster());
            }
            Delete();
        }
        
    }

    private void UpdateThrowAtSkill(IcRole caster)
    {
        if (caster == null)
        {
            return;
        }

        // The throw is over once m_motion is null; the fight data runs first, then the instance is
        // marked deleted.
        if (m_motion == null)
        {
            if (mFightData != null)
            {
                ExecFightData(GetCaster());
            }
            Delete();
        }
    }

    public override int UseSkillTaget(IcRole pCaster, IcRole pTaget, bool bHost = false)
    {
        // A null or dead caster returns HSE_Unknown. Effect and impact class skills aimed at a
        // target return 0 unless their effect object is EFFECT_SCENE. An HSE_Fail damage result
        // returns 0 before AddLifeMpFirst, which runs for every other result.
        if (pCaster == null || !pCaster.IsAlive())
        {
            return (int)eError.HSE_Unknown;
        }

        if (pTaget != null)
        {
            // EFFECT TYPE SKILL ONLY EFFECT SCENE USE
            if ((m_eClassType == eClassType.CS_EFFECT || m_eClassType == eClassType.CS_IMPACT) && GetEffectObject() != eEffectObject.EFFECT_SCENE)
            {
                return 0;
            }
        }

        int iResult = SkillDamage(pCaster, pTaget, true);
        if (iResult == (int)eError.HSE_Fail)
        {
            return 0;
        }

        if (iResult == (int)eError.HSE_Success && pTaget != null)
        {
            // Reached only when the damage result equals HSE_Success and pTaget is not
            // null.
            pTaget.AddHpEvent(eHpEventType.none, iResult, 0, pCaster, this);
        }

        AddLifeMpFirst(pCaster, pTaget);

        return 0;
    }


}
