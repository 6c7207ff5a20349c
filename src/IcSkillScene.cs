/*
 * Runs a skill placed at a fixed position: Init spawns its effect and records the start time, and
 * for client-side skills Update applies damage locally at each interval until the skill expires.
 * Delete only sets a flag and Clear deletes the effect, so marking the skill deleted does not
 * remove its effect.
 */
using System.Collections.Generic;
using UnityEngine;



public class IcSkillScene : CBaseSkill
{
    public IcRole m_caster;
    public bool m_bClientSkill;
    public Vector3 mPosition;
    private bool m_bDelete;
    private IcEffectBase m_effect;

    public void Delete()
    {
        m_bDelete = true;
    }

    public bool IsDelete()
    {
        return m_bDelete;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        int effId = GetAttr((int)eAttrDB.ESKILLATTR_SKILLEFFECTID);
        if (effId > 0)
        {
            // The effect lasts GetLastTime and is cached with the always type.
            m_effect = CGameWorld.GetEffectManager().AddEffectPosition(effId, mPosition, GetLastTime(), Quaternion.identity); 
            if (m_effect != null)
            {
                m_effect.CreateEffect();
                m_effect.SetCacheType(eEffectCacheType.always);
                m_effect.PlayEffect();
            }
        }
        
        // A client skill with a caster goes through UseSkillMap; if that caster is not alive, no
        // start time is recorded, and the return code is ignored.
        if (m_bClientSkill && m_caster != null)
        {
            UseSkillMap();
        }
        else
        {
            SetSkill_StartTime(Time.time);
        }
    }

    private int UseSkillMap()
    {
        if (null == m_caster || !m_caster.IsAlive())
        {
            return -1;
        }
	    
	    //填充攻击者攻血魔
	    AddLifeMpFirst(m_caster, null);
            
        SetSkill_StartTime(Time.time);
            
        return 0;
    }

    /// <summary>
    /// 清除法术特效
    /// </summary>
    public void Clear()
    {
        if (m_effect != null)
        {
            m_effect.Delete();
            m_effect = null;
        }
    }

    /// <summary>
    /// 法术状态刷新
    /// </summary>
    public void Update()
    {
        // Once deleted, no further hits are computed; only client skills do any work here.
        if (IsDelete())
        {
            return;
        }

        //-如果是客户端法术,则需要本地计算生命值
        if (m_bClientSkill)
        {
            //-已过期?
            if (GetRemainTime() < 0)
            {
                Delete();
                return;
            }

            //-未过时间间隔?
            if (GetRemainSpaceTime() > 0)
            {
                return;
            }

            // The interval clock is reset before hitting, so the next tick waits a full interval.
            SetSkill_SpaceTime(Time.time);

            LoopCountMap();
        }
    }

    private void LoopCountMap()
    {
        if (null == m_caster)
        {
            return;
        }

        int iMaxCount = GetValidAttr((int)eAttrDB.AttackBodyNum);
        float fNangle = GetAttr((int)eAttrDB.ESKILLATTR_ATTACK_ANGLE);
        // Targets are chosen using the caster's current facing, not its facing at cast time, up to
        // AttackBodyNum roles within the damage range and angle.
        List<IcRole> listTargets = CGameWorld.GetRoleManager().GetTargetsInRange(mPosition, GetDamageRange(), fNangle,
                m_caster.GetForward(), iMaxCount, m_pAttrInfo.m_eSkillEffectType, m_caster, null);

        if (IsDrawDebug())
        {
            // An angle of 360 or more is drawn as a full circle, and anything less as an arc.
            if (fNangle >= 360)
            {
                IcDebugGizmos.DrawCircle(mPosition, GetDamageRange());
            }
            else
            {
                IcDebugGizmos.DrawArc(mPosition, m_caster.GetForward(), GetDamageRange(), fNangle);
            }
        }

        DrawTargets(listTargets);

        if (null != listTargets && listTargets.Count > 0)
        {
            //-遍历受击目标对象
            foreach (IcRole targetRole in listTargets)
            {
                AddLifeMp(targetRole, m_caster);

                // For the opposite hit state, each target also loses its attacked-me record and
                // hide-move buffer after taking damage.
                if (GetHitState() == (int)HitState.opposite)
                {
                    targetRole.ClearAttackedMe();
                    targetRole.ClearHideMoveBuf();
                }
            }//-foreach
        }
    }
}
