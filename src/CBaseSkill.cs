/*
 * Skill instances pair a shared CSkillInfo definition with their own level, experience,
 * proficiency level and two int attribute arrays: a base layer filled from the level table and a
 * temporary layer added on top. Timings, ranges, usability checks, description text and target
 * lists are all derived from these arrays. LevelUpTo and LevelUp reload the base layer, and every
 * getter reads the sum through GetValidAttr, scaling raw integers from milliseconds or hundredths.
 * Cooldown is a start timestamp plus a duration set by SetCoolDown and compared against Time.time.
 * CompByCoolDown sorts skills with the longest cooldown first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skills with longer effective cooldowns sort earlier, and a null sorts after a non-null skill.
/// </summary>
public class CompByCoolDown : IComparer<CBaseSkill>
{
	public int Compare(CBaseSkill a, CBaseSkill b)
	{
		if (a == null) return 1;
		if (b == null) return -1;
		
		// The comparison is negated to get descending order. For example, with a at 3.0s and b at
		// 1.5s, CompareTo gives 1, negated to -1, so a comes first.
		return -a.GetCoolDown().CompareTo(b.GetCoolDown());
	}
}

public class CBaseSkill : IcSlotObject
{
    /// <summary>Skill id stand-ins a skill button is given with its skill (no id of its own).</summary>
    public enum ESkillFlags
    {
        ESkillFlags_UnActiveSkill = 0,
    }

    public CBaseSkill()
    {
    }

    /// <summary>
    /// Indexes outside 0..NUM_ROLEATTR-1 throw, because both arrays are sized to NUM_ROLEATTR.
    /// </summary>
    public int GetAttr(int idx) { return m_attr[idx]; }
    public void SetAttr(int idx, int value) { m_attr[idx] = value; }
    public void AddAttr(int idx, int add) { m_attr[idx] += add; }

    /// <summary>
    /// The temporary layer sits on top of the level-table values. SetShuBiLi writes slot 10 of this
    /// layer.
    /// </summary>
    public int GetTmpAttr(int idx) { return m_tmpAttr[idx]; }
    public void SetTmpAttr(int idx, int value) { m_tmpAttr[idx] = value; }
    public void AddTmpAttr(int idx, int add) { m_tmpAttr[idx] += add; }

    /// <summary>
    /// The effective value is base plus temporary, so base 500 with temporary 100 gives 600. Every
    /// derived getter below reads through this sum.
    /// </summary>
    public int GetValidAttr(int attr) { return m_attr[attr] + m_tmpAttr[attr]; }

    /// <summary>
    /// The experience cap is level times base slot 20. For example, level 3 with slot 20 at 50 caps
    /// at 150, and ExpPlusPlus stops incrementing there.
    /// </summary>
    public int UseMaxExp() { return m_iLevel * GetAttr(20); }

    public bool IsEven(int v)
    {
        if (m_pAttrInfo != null)
        {
            return m_pAttrInfo.IsEven(v);
        }
        return false;
    }

    public int GetEndDo()
    {
        if (m_pAttrInfo != null)
        {
            return m_pAttrInfo.m_iSkillEndDo;
        }
        return 0;
    }

    /// <summary>
    /// Returns false when the source or its definition is missing. The type id comes from the
    /// source definition, not from the source's m_iTypeId. Experience, proficiency level, m_iBaoNum
    /// and cooldown timing are not copied.
    /// </summary>
    public bool Copy(CBaseSkill pSrc)
    {
        if (!pSrc || !pSrc.m_pAttrInfo)
        {
            return false;
        }
        
        m_eClassType = pSrc.m_eClassType;
        m_iTypeId = pSrc.m_pAttrInfo.m_iTypeId;
        m_iLevel = pSrc.m_iLevel;
        m_pAttrInfo = pSrc.m_pAttrInfo;
        
        // BlockCopy counts bytes, which is why the length is multiplied by sizeof(int). Both
        // arrays have the same length.
        Buffer.BlockCopy(pSrc.m_attr, 0, m_attr, 0, m_attr.Length * sizeof(int));
        Buffer.BlockCopy(pSrc.m_tmpAttr, 0, m_tmpAttr, 0, m_tmpAttr.Length * sizeof(int));
        
        m_nvalue1 = pSrc.m_nvalue1;
        m_nvalue2 = pSrc.m_nvalue2;
        m_nchangestate = pSrc.m_nchangestate;
        m_bHpTriggerSkill = pSrc.m_bHpTriggerSkill;

        return true;
    }

    /// <summary>
    /// Maps proficiency level to temporary slot 10: 0 gives 0, 1 gives 2, 2 gives 5, 3 gives 10,
    /// and 4 or more gives 20. The ifs cascade so the highest threshold reached wins; level 3
    /// passes three tests and ends at 10. The value is overwritten, not added.
    /// </summary>
    public void SetShuBiLi()
    {
        int iShuNum = 0;
        if (m_iShuLvl >= 1)
        {
            iShuNum = 2;
        }
        if (m_iShuLvl >= 2)
        {
            iShuNum = 5;
        }
        if (m_iShuLvl >= 3)
        {
            iShuNum = 10;
        }
        if (m_iShuLvl >= 4)
        {
            iShuNum = 20;
        }
        SetTmpAttr(10, iShuNum);
    }
    /// <summary>
    /// Replaces the stored proficiency level rather than adding to it, then recomputes the slot 10
    /// bonus.
    /// </summary>
    public void AddshuLv(int shuLv)
    {
        m_iShuLvl = shuLv;
        SetShuBiLi();
    }

    /// <summary>
    /// 将来可能做成可配置的，目前解决未配技能名时，能显示的问题。
    /// </summary>
    public string GetName()
    {
        // When a proficiency level is set, a localized suffix is appended. Level 2 looks up key
        // lange_skillName_2. Without a definition the result is "ERROR".
        if(m_pAttrInfo != null)
        {  
            if( m_iShuLvl > 0)
            {
                string langeShuLevel = "lange_skillName_" + m_iShuLvl;
                return m_pAttrInfo.GetName() + Language.Get(langeShuLevel);
            }
            else
            {
                return m_pAttrInfo.GetName();
            }
        }
       
        return "ERROR";
    }

    public string GetLogName()
    {
        // Produces "typeId-name", for example "1201-" followed by the name.
        return string.Format(@"{0}-{1}", m_iTypeId, (GetName()));
    }

    public void SetExp(int iNum)
    {
        m_iExp = iNum;
    }

    /// <summary>
    /// Returns 0 for ordinary skills (id below 1000). Unless bLifeSkill is set, it also returns 0
    /// once the level reaches the proficiency gate. Otherwise it returns 1 even when experience is
    /// already at its cap.
    /// </summary>
    public int ExpPlusPlus(bool bLifeSkill=false)
    {
        if (m_iTypeId < 1000)
        {
            return 0;
        }

        if (!bLifeSkill)
        {
            int iLearnDo;
            if (m_eClassType == eClassType.CS_POTENTIATE || m_eClassType == eClassType.CS_POTENTIATE_SKILL)
            {
                // Potentiate kinds gate at proficiency+1. Other kinds gate at (proficiency+1)*10,
                // so proficiency 1 stops gaining at level 20.
                iLearnDo = (m_iShuLvl + 1);
            }       
            else
            {
                iLearnDo = (m_iShuLvl + 1) * 10;
            }
            if (m_iLevel >= iLearnDo)
            {
                return 0;
            }
        }
        
        // Experience rises by one only below the cap. Life skills post a message on each
        // increment.
        if (m_iExp < UseMaxExp())
        {
            if (m_eClassType == eClassType.CS_LIFE)
            {
                IcMessageQueue.PushMessage(Language.Get("SkillUI_8"));
            }
            m_iExp++;
        }
                 
        return 1;
    }

    public CSkillInfo GetSkillInfo()
    {
        return m_pAttrInfo;
    }

    public void SetSkillInfo(CSkillInfo info)
    {
        m_pAttrInfo = info;
    }

    public string GetDescription(int ilevel)
    {
        // The level argument is not used; only the name is returned.
        return GetName();
    }

    public string GetCurInfo()
    {
        return GetSkillCurInfoByLvl(m_iLevel);
    }

    public string GetNextInfo()
    {
        return GetSkillCurInfoByLvl(m_iLevel+1);
    }

    /// <summary>
    /// The template m_szSkillInfo holds placeholders "GetAttr(i)". Each is replaced by the absolute
    /// level-table value for iLvl, scaled per slot. An empty or missing template yields an empty
    /// string.
    /// </summary>
    public string GetSkillCurInfoByLvl(int iLvl)
    {
        if (m_pAttrInfo == null || String.IsNullOrEmpty(m_pAttrInfo.m_szSkillInfo))
        {
            return string.Empty;
        }

        string infoStr = m_pAttrInfo.m_szSkillInfo;

        string replaceInfo = string.Empty;
        float replaceValue = 0;
        for (int i = 0; i < (int)eAttrDB.NUM_ROLEATTR; i++)
        {
            replaceInfo = string.Format(@"GetAttr({0})", i);
            replaceValue = m_pAttrInfo.GetLevelInfoShow(iLvl, i, m_iBaoNum);
            replaceValue = Mathf.Abs(replaceValue);

            // For slots 7 and 8, values of 90000 or more carry offsets. For example, 91500 becomes
            // 1500, then 500 because it is still above 1000.
            if (i == 7 || i == 8)
            {
                //高级攻击技能分量
                if (replaceValue >= 90000)
                {
                    replaceValue = replaceValue - 90000;
                    if (replaceValue > 1000)
                        replaceValue = replaceValue - 1000;
                }

                // Divides by 10 only when the slot's paired role attribute (m_iRoleAttr1 for slot
                // 7, m_iRoleAttr2 for slot 8) lies in the
                // PhysicsAttackPowerRate..KongFuAttackPowerRate range and is not POTENTIATE_ADD.
                // For example, 500 becomes 50.
                if ((i == 7 && m_pAttrInfo.m_iRoleAttr1 != (int)ERoleAttr.ERA_POTENTIATE_ADD
                    && (m_pAttrInfo.m_iRoleAttr1 >= (int)ERoleAttr.ERA_PhysicsAttackPowerRate
                        && m_pAttrInfo.m_iRoleAttr1 <= (int)ERoleAttr.ERA_KongFuAttackPowerRate))
                    || (i == 8 && m_pAttrInfo.m_iRoleAttr2 != (int)ERoleAttr.ERA_POTENTIATE_ADD
                        && (m_pAttrInfo.m_iRoleAttr2 >= (int)ERoleAttr.ERA_PhysicsAttackPowerRate
                            && m_pAttrInfo.m_iRoleAttr2 <= (int)ERoleAttr.ERA_KongFuAttackPowerRate)))
                {
                    replaceValue /= 10;
                }

            }
            else if (i == 22)
            {
                //最大HP和MP加成需要除以10
                replaceValue /= 10;
            }
            else if (i == 4 || i == 18)
            {
                //时间转换，由毫秒转化为秒
                replaceValue /= 1000;
            }
            // The "G" format drops trailing zeros, so slot 4 holding 2500 ms prints as "2.5".
            infoStr = infoStr.Replace(replaceInfo, replaceValue.ToString("G"));
        }

        return infoStr;
    }


    /// <summary>
    /// The IcSlotObject members give no sprite, a level caption such as "Lv3", and the Skill slot
    /// type.
    /// </summary>
    public string IconSprite
    {
        get {
            return string.Empty;
        }
    }

    public string Text
    {
        get {
            return string.Format("Lv{0}", m_iLevel);
        }
    }

    public eSlotType Type
    {
        get {
            return eSlotType.Skill;
        } 
    }

    /// <summary>
    /// Fails without a creature or definition, or when the level is above 80. Level 80 itself
    /// passes.
    /// </summary>
    public virtual bool TryLearnSkill(CBaseCreature pPlayer)
    {
        if (!pPlayer || !m_pAttrInfo)
        {
            return false;
        }

        if (m_iLevel > 80) //最大技能等级 
        {
            return false;
        }

        return true;
    }

    public bool TryLevelUp(CBaseCreature role)
    {
        return TryLevelUp(m_iLevel + 1, role);
    }

    /// <summary>
    /// Accepts any target level from 0 to 80 inclusive and does not compare it with the current
    /// level, unlike LevelUp.
    /// </summary>
    public bool TryLevelUp(int iLevel, CBaseCreature role)
    {
        if (!role || !m_pAttrInfo)
        {
            return false;
        }

        if (iLevel < 0 || iLevel > 80) //最大技能等级 
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Order matters for non-pet potentiate skills. The bonus granted at the old level is removed
    /// from the role first, then attributes are reloaded, then the new bonus is added. If old was
    /// 30 and new is 45, the role's net change is +15; without the removal, bonuses would stack on
    /// each call.
    /// </summary>
    public bool LevelUpTo(IcRole role, int iLevel)
    {
        if (!TryLevelUp(iLevel, role))
        {
            return false;
        }

        if (role == null)
        {
            return false;
        }

        //清理潜能
        if (m_eClassType == eClassType.CS_POTENTIATE && m_pAttrInfo.m_eEffectObject != eEffectObject.EFFECT_PET)
        {
            //减掉临时属性中的潜能值
            int addtmpAttr1 = m_pAttrInfo.m_iRoleAttr1;
            int addtmpAttr2 = m_pAttrInfo.m_iRoleAttr2;

            role.AddTmpAttr(addtmpAttr1, -m_nvalue1);
            role.AddTmpAttr(addtmpAttr2, -m_nvalue2);
            m_nvalue1 = 0;
            m_nvalue2 = 0;
        }
        // Experience restarts at zero for every level change made here.
        SetExp (0);
        m_iLevel = iLevel;
        
        for (int i = 0; i < (int)eAttrDB.NUM_ROLEATTR; i++)
        {
            // The base layer is refilled from the level table for the new level and the engraving
            // count.
            SetAttr(i, m_pAttrInfo.GetLevelInfoShow(iLevel, i, m_iBaoNum));
        }

        if (m_eClassType == eClassType.CS_POTENTIATE && m_pAttrInfo.m_eEffectObject != eEffectObject.EFFECT_PET)
        {
            int addtmpAttr1 = m_pAttrInfo.m_iRoleAttr1;
            int addtmpAttr2 = m_pAttrInfo.m_iRoleAttr2;
            //潜能
            m_nvalue1 = GetValidAttr((int)eAttrDB.addAttr1); //clent
            m_nvalue2 = GetValidAttr((int)eAttrDB.addAttr2);
            role.AddTmpAttr(addtmpAttr1, m_nvalue1);//caster
            role.AddTmpAttr(addtmpAttr2, m_nvalue2);
        }

        return true;
    }

    /// <summary>
    /// Rejects levels outside 0..80 and any decrease. The same level is allowed and refreshes the
    /// attributes. Experience and potentiate bonuses are left unchanged.
    /// </summary>
    public virtual bool LevelUp(int iLevel)
    {
        if (iLevel < 0 || iLevel > 80) //最大技能等级 
        {
            return false;
        }

        if (iLevel < m_iLevel)
        {
            return false;
        }

        m_iLevel = iLevel;
        for (int i = 0; i < (int)eAttrDB.NUM_ROLEATTR; i++)
        {
            SetAttr(i, m_pAttrInfo.GetLevelInfoShow(iLevel, i, m_iBaoNum));
        }

        return true;
    }

    public virtual int UseSkillTaget(IcRole pCaster, IcRole pTaget, bool bHost = false)
    {
        // The base version does nothing and reports -1; derived skills override it.
        return -1;
    }

    /// <summary>
    /// 技能被使用，min_atk，max_atk = 伤害
    /// </summary>
    protected int SkillDamage(IcRole pCaster, IcRole pTaget, bool bFirst = false)
    {
        m_nhitstate = 0;

        if (pTaget == null || pCaster == null || m_pAttrInfo == null)
        {
            return m_nhitstate;
        }

        return m_nhitstate;
    }

    protected void AddLifeMpFirst(IcRole pPlayer, IcRole pTagetPlayer)
    {
    }

    protected bool AddLifeMp(IcRole pTagetPlayer, IcRole pPlayerCaster = null)
    {
        return false;
    }

    /// <summary>
    /// When a change state is set (not -1), a normal hit becomes the melt-state hit and a miss
    /// becomes the melt-state miss. Other hit states are left as they are.
    /// </summary>
    protected void SureHitState()
    {
        if (m_nhitstate == (int)EToClientEvent.EEvent_SkillNormalAtk)
        {
            if (m_nchangestate != -1)
            {
                m_nhitstate = (int)EToClientEvent.EEvent_SkillAtkMeltState;
            }
        }
        else if (m_nhitstate == (int)EToClientEvent.EEvent_AtkMissed)
        {
            if (m_nchangestate != -1)
            {
                m_nhitstate = (int)EToClientEvent.EEvent_SkillMissedMeltState;
            }
        }
    }

    /// <summary>
    /// Every non-ordinary skill counts as magic, which means every id of 1000 or more.
    /// </summary>
    public bool IsMagic()
    {
        if (GetCategory() == eSkillCategroy.Ordinary)
            return false;
        return true;
    }

    public bool IsPotentiate()
    {
        // Relies on enum order: every class type from CS_POTENTIATE up to, but not including, NUM
        // counts.
        if (m_eClassType >= eClassType.CS_POTENTIATE && m_eClassType < eClassType.NUM)
            return true;
        return false;
    }
    public bool IsLifeSkill()//判断是否是生活技能
    {
        if (m_eClassType == eClassType.CS_LIFE)
            return true;
        return false;
    }

    public bool IsHideMoveSkill()//根据技能实例的AcceptState判断是否允许移动采集
    {
        if (GetSkillInfo() != null)
        {
            long state = GetSkillInfo().m_nAcceptState;
            // Movement while gathering is allowed when the LifeSkill_HideMove bit is set in the
            // definition's accept-state mask.
            if (CUtil.IsBitSet(state, 1 << (int)eCreatureStateType.LifeSkill_HideMove))
            {
                return true;
            }
        }
        return false;

    }

    public eSkillCategroy GetCategory()
    {
        // The id test comes before the class test, so any id below 1000 is ordinary whatever its
        // class. Among the rest, classes at or above CS_ACTIVE in enum order are active and all
        // others are passive.
        if (m_iTypeId < 1000)
        {
            return eSkillCategroy.Ordinary;
        }
        else if (m_eClassType >= eClassType.CS_ACTIVE)
        {
            return eSkillCategroy.Active;
        }
        return eSkillCategroy.Passive;
    }

    /// <summary>
    /// 使用技能，会消耗po，判断po不足（resular）
    /// </summary>
    public int TryUseSkill(IcRole caster, bool bTip = true)
    {
        // Checks run in a fixed order and the first failure's error code is returned, so the order
        // decides which error the player sees.
        if (caster == null) { return -1; }

        if (GetSkillInfo() == null)
        {
            return -1;
        }

        //非常有必要检查
        if (caster == CGameWorld.MainRole())
        {
            // Only the main role must have an equipment box with an item in the weapon port.
            if (caster.GetEquipBox() == null)
            {
                return (int)EErrorType.NoUsePet;
            }

            if (caster.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Weapon) == null)
            {
                return (int)EErrorType.NoUsePet;
            }
        }

        // Potentiate skills act as bonuses and can never be cast.
        if (m_eClassType == eClassType.CS_POTENTIATE || m_eClassType == eClassType.CS_POTENTIATE_SKILL)
        {
            return (int)EErrorType.NoUseActiveSkill;
        }

        // Ordinary skills need attack state; numbered skills need skill state.
        if (m_iTypeId < 1000)
        {
            if (!caster.IsAttackState())
            {
                return (int)EErrorType.NoUseSkillState;
            }
        }
        else
        {
            if (!caster.IsSkillState())
            {
                return (int)EErrorType.NoUseSkillState;
            }
        }

        if (IsInCoolDown())
        {
            return (int)EErrorType.SkillCooldown;
        }
        int iUsePo = GetValidAttr((int)eAttrDB.UsePO);
        if (iUsePo < 0)
        {
            // A negative cost means a percentage of max PO. UsePO -20 with max PO 500 gives
            // (-500)*(-20)/100 = 100.
            iUsePo = (-caster.GetValidAttr((int)ERoleAttr.ERA_MAX_PO)) * (iUsePo) / 100;
        }
        if (iUsePo > caster.GetAttr((int)ERoleAttr.ERA_PO))
        {
            return (int)EErrorType.UsePONoEnough;
        }
        // A required state of -1 means no state is required.
        if (GetSkillInfo().m_nMustState != -1 && !caster.IsStateAttr(GetSkillInfo().m_nMustState))
        {
            return (int)EErrorType.UseStateNotAccord;
        }

        return (int)EErrorType.SkillSuccess;
    }

    /// <summary>
    /// For a 4s cooldown started at t=10 and checked at t=11, the remaining time is 3 and the rate
    /// is 0.75. When no cooldown is set or it has elapsed, it returns false with zeros. The
    /// cooldown type is always output.
    /// </summary>
    public bool GetCoolDownState(out float remainCooldownRate, out float remainCooldownTime, out int coolDownType)
    {
        remainCooldownRate = 0.0f;
        remainCooldownTime = 0.0f;
        coolDownType = m_coolDownType;

        float cooldown = m_coolDownTime;
        if (cooldown <= 0.0f)
        {
            return false;
        }

        float deltaTime = Time.time - m_skillStartTime;
        if (deltaTime >= cooldown)
        {
            return false;
        }

        remainCooldownTime = cooldown - deltaTime;
        remainCooldownRate = remainCooldownTime / cooldown;

        return true;
    }

    /// <summary>
    /// Uses the same test as GetCoolDownState but skips the remaining-time outputs.
    /// </summary>
    public bool IsInCoolDown()
    {
        float cooldown = m_coolDownTime;
        if (cooldown <= 0.0f)
        {
            return false;
        }

        float deltaTime = Time.time - m_skillStartTime;
        if (deltaTime >= cooldown)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Self and team skills accept only the caster. Pet skills need the multi-target event flag.
    /// Pet and scene skills accept a null target, but a given target must exist and be alive. All
    /// other effect objects fall through to the checks below.
    /// </summary>
    public bool TryUseSkillTarget(IcRole caster, IcRole pTarget)
    {
        if(m_pAttrInfo == null || caster == null)
        {
            return false;
        }

        eEffectObject oType = GetEffectObject();
        switch (oType)
        {
            case eEffectObject.EFFECT_SELF:
                {
                    return pTarget == caster;
                }
            case eEffectObject.EFFECT_TEAM:
                {
                    return pTarget == caster;
                }
            case eEffectObject.EFFECT_PET:
                {
                    if (IsEven((int)eEvenType.EEventMoreTarget))
                    {
                        if (pTarget != null)
                        {
                            if (!pTarget.IsExist() || !pTarget.IsAlive())
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            case eEffectObject.EFFECT_SCENE:
                {
                    if (pTarget != null)
                    {
                        if (!pTarget.IsExist() || !pTarget.IsAlive())
                        {
                            return false;
                        }
                    }
                    return true;
                }
        }

        if (pTarget == null)
        {
            return false;
        }

        eSkillEffectType sType = m_pAttrInfo.m_eSkillEffectType;
        if (!pTarget.IsExist())
        {
            return false;
        }
        if (sType == eSkillEffectType.Cure && !pTarget.CanCureBy(caster))
        {
            return false;
        }

        if (sType == eSkillEffectType.Damage && !pTarget.CanAttackBy(caster))
        {
            return false;
        }

        // A double-edge skill accepts a target that can either be cured or be attacked by the
        // caster.
        if (sType == eSkillEffectType.DoubleEdge && 
            (!pTarget.CanCureBy(caster) && !pTarget.CanAttackBy(caster)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Starts the cooldown now. The duration comes from the caller, not from GetCoolDown.
    /// </summary>
    public void SetCoolDown(float coolDownTime, int coolDownType = 0)
    {
        m_coolDownTime = coolDownTime;
        m_skillStartTime = Time.time;
        m_coolDownType = coolDownType;
    }

    public float GetSkill_StartTime()
    {
        return m_skillStartTime;
    }
    public float GetSkill_SpaceTime()
    {
        return m_iSkillSpaceTime;
    }
    /// <summary>
    /// Sets both the start and the interval timestamps to the same time.
    /// </summary>
    public void SetSkill_StartTime(float itime)
    {
        m_skillStartTime = itime;
        m_iSkillSpaceTime = itime;
    }
    public void SetSkill_SpaceTime(float itime)
    {
        m_iSkillSpaceTime = itime;
    }
    public float GetRemainTime()
    {
        // Goes negative once the duration has passed. With start 10, a 5s duration and now 12, the
        // result is 3.
        return m_skillStartTime + GetLastTime() - Time.time;
    }

    public float GetRemainSpaceTime()
    {
        return m_iSkillSpaceTime + GetIntervalTime() - Time.time;
    }
    public void SetRemainTime(float remainTime)
    {
        // The inverse of GetRemainTime: the start is placed so that GetRemainTime returns
        // remainTime. The interval timestamp is reset to the same value.
        SetSkill_StartTime(Time.time + remainTime - GetLastTime());
    }

    public int GetLoseHp() { return m_losehp; }
    public int GetHitState() { return m_nhitstate; }

    public bool IsCureAddHpSkill()
    {
        return false;
    }

    public eAnimatorState GetActionState()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.GetActionState() : eAnimatorState.atk0;
    }

    public int GetJoystickState()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_joystickState : 0;
    }

    public float GetAttackRange()
    {
        int iAtkRange = GetValidAttr((int)eAttrDB.AttackRange);

        // Ranges are stored in hundredths, so 350 gives 3.5.
        float attackRange = iAtkRange / 100.0f;

        return attackRange;
    }

    public float GetDamageRange()
    {
        int dmgRange = GetValidAttr((int)eAttrDB.DamageRange);

        float fRange = dmgRange / 100.0f;

        return fRange;
    }

    //攻击夹角
    public float GetAttackAngle()
    {
        // The raw integer is used as the angle in degrees.
        return GetValidAttr((int)eAttrDB.AfternateTarget);
    }

    public float GetCoolDown()
    {
        int iCoolDown = GetValidAttr((int)eAttrDB.SkillCoolDown);
        // Cooldown is stored in milliseconds, so 1500 gives 1.5 seconds.
        float fCoolDown = iCoolDown / 1000.0f;

        return fCoolDown;
    }

    public float GetLastTime()
    {
        int time = GetValidAttr((int)eAttrDB.SkillLastTime);
        float fTime = time / 1000.0f;
        return fTime;
    }

    public float GetIntervalTime()
    {
        int time = GetValidAttr((int)eAttrDB.SkillIntervalTime);
        float fTime = time / 1000.0f;
        return fTime;
    }

    /// <summary>
    /// The FlySpeed slot holds a flight time in milliseconds. Speed is damage range over that time,
    /// so a range of 600 (6.0) and 500 ms (0.5) give 12 units per second.
    /// </summary>
    public float GetFlySpeed()
    {
        int time = GetValidAttr((int)eAttrDB.FlySpeed);
        float fTime = time / 1000.0f;

        float fDis = GetDamageRange();
        float speed = fDis / fTime;

        return speed;
    }

    public float GetFlyTime()
    {
        int time = GetValidAttr((int)eAttrDB.FlySpeed);
        float fTime = time / 1000.0f;

        return fTime;
    }

    public float GetDelayTime()
    {
        int time = GetValidAttr((int)eAttrDB.DelayTime);
        float fTime = time / 1000.0f;

        return fTime;
    }

    //缩放
    private float GetModelScale()
    {
        int scale = GetValidAttr((int)eAttrDB.ModelScaleBase);
        float fScale = scale / 100.0f;

        return fScale;
    }

    /// <summary>
    /// Clamps the scale to at least 0.1 and keeps the reciprocal so InvertChangeModelScale can undo
    /// it. For example, 150 gives 1.5, with an inverse of about 0.667.
    /// </summary>
    protected void ChangeModelScale(IcRole target)
    {
        if (target == null)
        {
            return;
        }

        float scale = GetModelScale();
        if (scale < 0.1f)
        {
            scale = 0.1f;
        }

        m_invertModelScale = 1.0f / scale;

        target.m_modelScale *= scale;
    }

    protected void InvertChangeModelScale(IcRole target)
    {
        if (target == null)
        {
            return;
        }

        // Multiplies by the reciprocal saved by the last ChangeModelScale on this skill. The two
        // calls must pair on the same target.
        target.m_modelScale *= m_invertModelScale;
    }

    public eEffectObject GetEffectObject()
    {
        return (m_pAttrInfo != null) ? m_pAttrInfo.m_eEffectObject : eEffectObject.EFFECT_ENEMY;
    }

    public eSkillEffectType GetEffectType()
    {
        return (m_pAttrInfo != null) ? m_pAttrInfo.m_eSkillEffectType : eSkillEffectType.Damage;
    }
    public eSkillGestureType GetSkillGesture()
    {
        return (m_pAttrInfo != null) ? m_pAttrInfo.m_eSkillGesture : eSkillGestureType.SingleTap;
    }

    public float GetEffectObjectClientParam()
    {
        return (m_pAttrInfo != null) ? m_pAttrInfo.m_eEffectObjectClientParam : 0.0f;
    }

    public bool IsPureCure()
    {
        return (m_pAttrInfo != null) && (m_pAttrInfo.m_eSkillEffectType == eSkillEffectType.Cure);
    }
    public bool IsPureDamage()
    {
        return (m_pAttrInfo != null) && (m_pAttrInfo.m_eSkillEffectType == eSkillEffectType.Damage);
    }
    public bool IsDoubleEdge()
    {
        return (m_pAttrInfo != null) && (m_pAttrInfo.m_eSkillEffectType == eSkillEffectType.DoubleEdge);
    }
    public bool IsCure()
    {
        return (m_pAttrInfo != null) && (m_pAttrInfo.m_eSkillEffectType == eSkillEffectType.Cure 
            || m_pAttrInfo.m_eSkillEffectType == eSkillEffectType.DoubleEdge);
    }

    public eEffectObjectClient GetEffectObjectClient()
    {
        return (m_pAttrInfo != null) ? m_pAttrInfo.m_eEffectObjectClient : eEffectObjectClient.EFFECT_NONE;
    }

    public bool IsPathSkill()
    {
        // Every client effect except none and target-center counts as a path skill.
        if (GetEffectObjectClient() != eEffectObjectClient.EFFECT_NONE
                && GetEffectObjectClient() != eEffectObjectClient.EFFECT_TARGET_CENTER)
        {
            return true;
        }
        return false;
    }

    public bool IsBufSkill()
    {
        if (m_eClassType == eClassType.CS_IMPACT
                || m_eClassType == eClassType.CS_EFFECT)
        {
            return true;
        }
        return false;
    }

    public bool IsSceneSkill()
    {
        return (GetEffectObject() == eEffectObject.EFFECT_SCENE);
    }

    public void ClearCoolDown()
    {
        // Moves the start one day (86400 s) back, so any cooldown shorter than that reads as
        // elapsed. The fields start at the same value, so a new skill is ready at once.
        m_skillStartTime = -86400.0f;
    }

    /// <summary>
    /// Fills and returns the same reused list, which the next call clears. Self skills return the
    /// caster. Center skills query a full circle around the caster, line skills query a rectangle,
    /// and the rest query an arc adjusted per client effect.
    /// </summary>
    public List<IcRole> CalcTargets(IcRole caster, IcRole target)
    {
        m_skillTargets.Clear();

        List<IcRole> roles = null;

        if (m_pAttrInfo == null || caster == null)
        {
            return m_skillTargets;
        }

        if (m_pAttrInfo.m_eEffectObject == eEffectObject.EFFECT_SELF)
        {
            m_skillTargets.Add(caster);

            DrawTargets(m_skillTargets);

            return m_skillTargets;
        }

        // The direction defaults to the caster's facing and points at the target when one is
        // given.
        Vector3 dir = caster.GetForward();
        if (target != null)
        {
            Vector3 targetDir = (target.GetPosition() - caster.GetPosition()).normalized;
            dir = targetDir;
        }

        int targetCount = GetValidAttr((int)eAttrDB.AttackBodyNum);

        float angle = GetAttackAngle();
        float parallelAttackRange = GetAttackRange();

        // The full circle uses damage range and the configured target count.
        if (m_pAttrInfo.m_eEffectObject == eEffectObject.EFFECT_CENTER)
        {
            IcRole center = caster;
            angle = 360.0f;
            targetCount = GetValidAttr((int)eAttrDB.AttackBodyNum);
            float range = GetDamageRange();

            if (IsDrawDebug())
            {
                IcDebugGizmos.DrawCircle(center.GetPosition(), range, IcColorDB.blue, 1.0f, 1.0f);
            }

            roles = CGameWorld.GetRoleManager().
                GetTargetsInRange(center.GetPosition(), range, angle, dir, targetCount, m_pAttrInfo.m_eSkillEffectType, caster, target);
            m_skillTargets.AddRange(roles);

            return m_skillTargets;
        }
        else if (m_pAttrInfo.m_eEffectObject == eEffectObject.EFFECT_LINE)
        {
            roles = CGameWorld.GetRoleManager().
                GetTargetsInRectRange(caster.GetPosition(), GetAttackRange(), GetDamageRange(), dir, targetCount, GetEffectType(), caster, target);
            m_skillTargets.AddRange(roles);

            return m_skillTargets;
        }

#region 转换即时技能
        //伤害敌人数量限制
        int dmgNum = 3;
        if (IsPathSkill())
        {
            // Missile and normal effects lock a single target within a 30-degree cone.
            if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE
                || GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
            {
                targetCount = 1;
                angle = 30.0f;   //角度只取30°内的怪物
            }
            else if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE
                    || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
            {
                dmgNum = 3;

                if (targetCount > dmgNum)
                {
                    targetCount = dmgNum;
                }
            }
        }
#endregion

#region 转换范围技能
        // These effects first collect a single anchor role, which the area query below centres on.
        if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_TARGET_CENTER
            || GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT
            || GetEffectObject() == eEffectObject.EFFECT_SCENE)
        {
            targetCount = 1;
        }
        #endregion

#region 范围检测绘制
        //draw debug circle
        if (IsDrawDebug())
        {
            if (angle >= 360.0f)
            {
                IcDebugGizmos.DrawCircle(caster.GetPosition(), parallelAttackRange);
            }
            else
            {
                IcDebugGizmos.DrawArc(caster.GetPosition(), dir, parallelAttackRange, angle);
            }
        }
#endregion

        roles = CGameWorld.GetRoleManager().
            GetTargetsInRange(caster.GetPosition(), parallelAttackRange, angle, dir, targetCount, m_pAttrInfo.m_eSkillEffectType, caster, target);

#region 设置目标逻辑
        if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE
            || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
        {
            // Takes up to three found roles. If at least one but fewer than three are found,
            // random picks among them fill the rest, so two found roles give a third entry that
            // repeats one of them. The upper bound of Random.Range for ints is exclusive.
            for (int i = 0; i < roles.Count && i < dmgNum; i++)
            {
                m_skillTargets.Add(roles[i]);
            }

            int addTimes = m_skillTargets.Count;
            if (addTimes > 0 && addTimes < dmgNum)
            {
                for (int k = addTimes; k < dmgNum; k++)
                {
                    int tgtIndex = UnityEngine.Random.Range(0, addTimes);
                    m_skillTargets.Add(roles[tgtIndex]);
                }
            }
        }
        else if (GetEffectObjectClient() == eEffectObjectClient.EFFECT_TARGET_CENTER
             || GetEffectObject() == eEffectObject.EFFECT_SCENE)
        {
            // Re-queries a full circle of damage range around the first found role with the
            // configured target count. If nothing was found, the list stays empty.
            if (roles.Count > 0 && roles[0] != null)
            {
                IcRole center = roles[0];
                angle = 360.0f;

                float range = GetDamageRange();
                targetCount = GetValidAttr((int)eAttrDB.AttackBodyNum);

                if (IsDrawDebug())
                {
                    IcDebugGizmos.DrawCircle(center.GetPosition(), range, IcColorDB.blue, 1.0f, 1.0f);
                }

                roles = CGameWorld.GetRoleManager().
                    GetTargetsInRange(center.GetPosition(), range, angle, dir, targetCount, m_pAttrInfo.m_eSkillEffectType, caster, target);
                m_skillTargets.AddRange(roles);
            }
        }
        else
        {
            m_skillTargets.AddRange(roles);
        }
#endregion

        DrawTargets(m_skillTargets);

        return m_skillTargets;
    }

    /// <summary>
    /// The first target is marked red and the rest brown. Drawing happens only while the debug flag
    /// is on.
    /// </summary>
    protected void DrawTargets(List<IcRole> targets)
    {
        //draw focus
        if (IsDrawDebug())
        {
            for (int i = 0; i < targets.Count; i++)
            {
                IcRole role = targets[i];
                if (role != null)
                {
                    Color color = IcColorDB.brown;
                    if (i == 0)
                    {
                        color = IcColorDB.red;
                    }
                    IcDebugGizmos.DrawCircle(role.GetPosition(), 1.0f, color, 0.5f, 2.0f);
                }
            }
        }
    }

    protected bool IsDrawDebug()
    {
        return CGameWorld.GetDebugGizmos().m_drawSkill;
    }
    /// <summary>
    /// Lets code test skills with `!skill`. A non-null reference is true.
    /// </summary>
    public static implicit operator bool(CBaseSkill skill)
    {
        return (skill != null) ? true : false;
    }

    public long m_oId;
    public eClassType m_eClassType;
    public int m_iTypeId;
    public int m_iLevel = 1;
    public int m_iShuId;
    public int m_iShuLvl;
    public int m_iBaoNum;       //刻印上限数量 
    public int m_iExp;
    /// <summary>
    /// These hold the bonuses a potentiate skill has added to the role, so LevelUpTo can remove
    /// them.
    /// </summary>
    public int m_nvalue1;
    public int m_nvalue2;
    /// <summary>
    /// The shared definition that supplies the level tables, effect kinds and template text.
    /// </summary>
    public CSkillInfo m_pAttrInfo;
    public bool m_bAutoUseSkill = true;
    private int[] m_tmpAttr = new int[(int)eAttrDB.NUM_ROLEATTR];
    private int[] m_attr = new int[(int)eAttrDB.NUM_ROLEATTR];
    protected bool m_bEffectWork;
    public bool m_bHpTriggerSkill;    //是否HP变动触发
    public int m_iNewRate;
    /// <summary>
    /// -1 means no change state; see SureHitState.
    /// </summary>
    public long m_nchangestate;
    public int m_losehp;
    public int m_nhitstate;
    /// <summary>
    /// The start timestamp in Time.time seconds for cooldown and duration checks.
    /// </summary>
    public float m_skillStartTime = -86400.0f;
    public float m_iSkillSpaceTime = -86400.0f;
    
    //cd相关
    private int m_coolDownType = 0;//相同冷却时间类型互斥
    private float m_coolDownTime = 1.0f;//当前使用的CD时间
    private float m_invertModelScale = 1.0f;

    /// <summary>
    /// Reused by CalcTargets to avoid allocating a new list on each call.
    /// </summary>
    private List<IcRole> m_skillTargets = new List<IcRole>();
}
