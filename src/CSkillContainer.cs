/*
 * Keeps the skills one role owns, keyed by type id, plus one slot per gesture pointing at an owned
 * skill. New entries come from Append(typeId, level, exp, baoNum), which builds a fresh CBaseSkill
 * from the template held by CGameWorld.GetSkillManager(), sets its level and experience, and
 * stores it unless the id is already present. ReadInfo rebuilds the whole list from a server
 * packet. RecvSkillUp applies one level change to this role or to a servant and refreshes the
 * skill UI. FindSkill returns null for ids not held.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSkillContainer
{
    private IcRole m_owner;
    /// <summary>
    /// Indexed by the gesture enum cast to int and sized to its Max member; SetGestureSkill fills a
    /// slot only with a held skill whose own gesture matches.
    /// </summary>
    public  CBaseSkill[] m_skillOfGesture= new CBaseSkill[(int)eSkillGestureType.Max];

    // 技能列表
    private Dictionary<int, CBaseSkill> m_oSkill = new Dictionary<int, CBaseSkill>();

    public CSkillContainer(IcRole pPlayer)
    {
        m_owner = pPlayer;
    }

    // 技能数量
    public int GetSkillCount()
    {
        return m_oSkill.Count;
    }

    // 得到所有的技能
    public Dictionary<int, CBaseSkill> GetAllSkill()
    {
        return m_oSkill;
    }

    // 设置一个技能
    private bool TryAppend(int iTypeId)
    {
        // 检查 
        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iTypeId);

        // The checks run in order: the template must exist, the owner must pass the template's
        // TryLearnSkill, and the id must not already be held. It returns true when all pass but
        // adds nothing itself.
        if (!pSkill)
        {
            // 不存在这个技能
            return false;
        }

        if (!pSkill.TryLearnSkill(m_owner))
        {
            // 不满足条件
            return false;
        }

        if (m_oSkill.ContainsKey(iTypeId))
        {
            // 已经存在了
            return false;
        }

        return true;
    }

    // 添加一个新技能
    private bool Append(CBaseSkill pSkill)
    {
        if(!pSkill)
        {
            return false;
        }

        // A duplicate id is refused rather than replaced, so the held skill keeps its level,
        // experience and cooldown.
        if (m_oSkill.ContainsKey(pSkill.m_iTypeId))
        {
            return false;
        }

        m_oSkill[pSkill.m_iTypeId] = pSkill;

        return true;
    }
    public int GetZhanLi()
    {
        int iZhanLi = 0;
        foreach (CBaseSkill skill in m_oSkill.Values)
        {
            // Adds attribute 11 times level for each held skill. Skills with values 30 at level 2
            // and 50 at level 3 give 60 + 150 = 210, and an empty list gives 0.
            iZhanLi += skill.GetAttr(11) * skill.m_iLevel;
        }
        return iZhanLi;
    }
    // 寻找技能
    public CBaseSkill FindSkill(int iTypeId)
    {
        CBaseSkill pFind;

        m_oSkill.TryGetValue(iTypeId, out pFind);

        return pFind;
    }

    public CBaseSkill SetZuoQiSkill()
    {
        foreach (CBaseSkill pFind in m_oSkill.Values)
        {
        // Returns the first held skill whose type id is from 401 to 799. With several matches,
        // dictionary enumeration order picks which one, and null comes back when none match.
        if(pFind.m_iTypeId >400&&pFind.m_iTypeId <800)
            {
            return  pFind;
        }
        }

        return null;
    }

    // 获取技能持有者
    public IcRole GetOwner()
    {
        return m_owner;
    }

    // 移除技能
    public void Remove(int iSkillId)
    {
        CBaseSkill skill = FindSkill(iSkillId);
        // Removing an id that is not held does nothing.
        if (skill != null)
        {
            m_oSkill.Remove(iSkillId);
        }
    }

    // 试着学习一个技能,当技能存在时升级,不存在时添加一个等级为1的技能
    public bool TryLearnSkill(int iSkillId, int iSkillLvl)
    {
        bool bSuc = false;

        CBaseSkill pFind = FindSkill(iSkillId);
        if (pFind)
        {
            // 试着升级
            bSuc = pFind.TryLevelUp(iSkillLvl, m_owner);
        }
        else if (TryAppend(iSkillId))
        {
            CBaseSkill pTempSkill =  CGameWorld.GetSkillManager().FindSkill(iSkillId);
            if (pTempSkill != null)
            {
                bSuc = pTempSkill.TryLevelUp(iSkillLvl, m_owner);
            }
        }

        return bSuc;
    }
    
    // 直接升级到目标等级
    public bool LearnSkill(int iSkillId, int iSkillLvl)
    {
        CBaseSkill skill = FindSkill(iSkillId);
       
        // A held skill is raised straight to iSkillLvl; otherwise the skill is appended at that
        // level with 0 experience and 0 for iBaoNum.
        if (skill)
        {
            return skill.LevelUpTo(m_owner, iSkillLvl);
        }

        //没有学习过该技能，遍历技能管理器将该技能存入玩家的技能列表中。
        return Append(iSkillId, iSkillLvl, 0);
    }
    
    // 添加技能
    public bool Append(int iTypeId, int ilevel, int iexp, int iBaoNum = 0)
    {
        // 寻找技能类型
        CBaseSkill pType = CGameWorld.GetSkillManager().FindSkill(iTypeId);

        if (!pType)
        {
            // 不存在这个技能
            return false;
        }

        // Builds a separate CBaseSkill from the template through Copy, so the level and experience
        // set below go on this instance rather than on the manager's entry. A false Copy result
        // stops here before anything is added.
        CBaseSkill pNewSkill = new CBaseSkill();

        // 创建新技能
        if (!pNewSkill.Copy(pType))
        {
            return false;
        }

        pNewSkill.m_iBaoNum = iBaoNum;


        // m_iBaoNum is assigned before LevelUpTo and SetExp. LevelUpTo's own result is not used;
        // only the final Append's success is returned.
        pNewSkill.LevelUpTo(m_owner, ilevel);
        pNewSkill.SetExp(iexp);

        // 添加到玩家身上
        return Append(pNewSkill);
    }

    // 读取技能包
    public bool ReadInfo(CG_CmdPacket cmd)
    {
        if (cmd == null)
        {
            return false;
        }

        // 先清除
        Clear();

        // 技能数量
        short iSkillCount = cmd.ReadShort();

        CBaseSkill skill = null;
        List<int> skillIdList = new List<int>();
        for (int i = 0; i < iSkillCount; i++)
        {
            // 技能的潜能等级
            sbyte ipotlvl = 0;
            // Per-skill layout: a short type id, then a signed byte for the potential level only
            // when that id is negative, with the id made positive. Next come signed bytes for
            // level and shu level, a short for experience and an int for the remaining cooldown.
            // Example: id -57 becomes 57 and one extra byte is read.
            int iTypeID = cmd.ReadShort();

			if(iTypeID < 0)
			{
				iTypeID = -iTypeID;
				ipotlvl = cmd.ReadSByte();
			}



            // 技能的等级
            sbyte iSkillLvl = cmd.ReadSByte();
            // 当前是否打点修炼
            sbyte iShuLvl = cmd.ReadSByte();

            // 技能的经验
            short iExp = cmd.ReadShort();
            //技能的CD
            int iopCD = cmd.ReadInt();
            //  增加到列表
            // 学习技能
            if (!Append(iTypeID, iSkillLvl, iExp, ipotlvl))
            {
                // A failed Append stops reading here and returns false, leaving the skills added
                // so far in the list and the remaining bytes unread.
                return false;
            }
            skill = FindSkill(iTypeID);
            if (skill)
            {
                // Both potentiate class types are left out of skillIdList, so only other skills
                // get their auto-use flag from the saved config below.
                if (skill.m_eClassType != eClassType.CS_POTENTIATE && skill.m_eClassType != eClassType.CS_POTENTIATE_SKILL)
                {
                    skillIdList.Add(iTypeID);
                }


                skill.m_iShuLvl = iShuLvl;
                skill.SetShuBiLi();
                //添加cd时间
                if (iopCD > 0)
                {
                    skill.SetCoolDown(skill.GetCoolDown(), 0);
                    // Backdates the start time by GetValidAttr(3) minus iopCD, in milliseconds:
                    // with 10000 and 4000 the start lands 6 seconds before Time.time. A
                    // non-positive iopCD sets the start time to 0 instead.
                    skill.SetSkill_StartTime(Time.time - (skill.GetValidAttr(3) - iopCD) / 1000.0f);
                }
                else
                {
                    skill.SetSkill_StartTime(0);
                }
            }
        }

        if (m_owner != null)
        {
            // The flags come from the config saved for the owner's data id; only ids present both
            // in that result and in this list are changed.
            Dictionary<int, bool> dicSkill = IcSystemConfig.LoadRoleSkill(m_owner.m_iDataId, skillIdList);
            if (dicSkill != null)
            {
                foreach (var item in dicSkill)
                {
                    skill = FindSkill(item.Key);
                    if (skill != null)
                    {
                        skill.m_bAutoUseSkill = item.Value;//技能是否自动戴
                    }
                }


            }
        }
        

        return true;
    }

    // 读取升级
    public bool RecvSkillUp(CG_CmdPacket cmd)
    {
        if (cmd == null)
        {
            return false;
        }

        // 技能的id
        CBaseSkill skill = null;
        // Packet layout: short skill id, signed byte level, and a signed byte that is stored as
        // m_iShuLvl. The value -1 in that byte marks a servant's skill and is followed by an int
        // servant data id.
        int skillId = cmd.ReadShort();
        // 技能的等级
        int skillLvl = cmd.ReadSByte();
        // 技能优先
        int skillYouXian = cmd.ReadSByte();

        //如果是奇鸟生的技能
        if (skillYouXian == -1)
        {
            int iServantId = cmd.ReadInt();
            //首先要找到生灵
            IcRole servant = CGameWorld.MainRole().GetServantByDataId(iServantId);
            // The servant is looked up on the main role; if it is missing, the call returns false
            // before any UI refresh.
            if (servant == null)
            {
                return false;
            }
            //再找技能如果找到就升级 没找到就添加技能
            skill = servant.FindSkill(skillId);
            if (skill)
            {
                skill.LevelUpTo(m_owner, skillLvl);
                skill.m_iShuLvl = skillYouXian;
                skill.SetShuBiLi();
                skill.m_iExp = 0;
            }
            else
            {
                servant.LearnSkill(skillId, skillLvl, 0);
            }
            if (IcMercenarySkillUi.Instance != null)
            {
                IcMercenarySkillUi.Instance.UpdateData(skillId);
            }
        }
        else
        {
            //找技能
            skill = FindSkill(skillId);
            if (skill)
            {
                // 技能升级
                skill.LevelUpTo(m_owner, skillLvl);
                skill.m_iShuLvl = skillYouXian;
                skill.SetShuBiLi();
                skill.m_iExp = 0;
            }

            if (IcSkillUI.Instance != null)
            {
                IcSkillUI.Instance.Refresh(skillId);
            }
        }

        

        if (IcCommonUIManager.Instance.MainCityManage != null)
        {
            // When the main city view has no atlas loaded yet, it loads the one for the main
            // role's ERA_METIER value; otherwise it rebuilds its skill display.
            if (IcCommonUIManager.Instance.MainCityManage.LogeAtla() == null)
            {
                IcCommonUIManager.Instance.MainCityManage.LoadAtlas(CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER));
            }
            else
            {
                IcCommonUIManager.Instance.MainCityManage.InitSkill();
            }
        }
        

        return true;
    }

    // 清除
    public void Clear()
    {
        // 这里不需要释放内存
        m_oSkill.Clear();
    }

    // 获取指定手势的技能
    public CBaseSkill GetGestureSkill(eSkillGestureType eGesture)
    {
        return m_skillOfGesture[(int)eGesture];
    }

    // 设置指定手势的技能
    public void SetGestureSkill(eSkillGestureType eGesture, int typeId)
    {
        CBaseSkill skill = FindSkill(typeId);
        // A typeId that isn't held, or whose gesture differs, leaves the slot as it was; this
        // method never clears a slot.
        if (skill != null && eGesture == skill.GetSkillGesture())
        {
            m_skillOfGesture[(int)eGesture] = skill;
        }
    }
    private void RemoveGestureSkill(int typeId)
    {
        // Clears the first slot holding typeId and stops.
        int len = m_skillOfGesture.Length;
        for (int i = 0; i < len; ++i)
        {
            CBaseSkill skill = m_skillOfGesture[i];
            if (skill != null && skill.m_iTypeId == typeId)
            {
                m_skillOfGesture[i] = null;
                break;
            }
        }
    }

	/// <summary>
	/// 清楚所有技能的CD
	/// </summary>
	public void ClearCoolDown()
	{
		foreach(CBaseSkill skill in m_oSkill.Values)
		{
			if(skill != null)
			{
				skill.ClearCoolDown();
			}
		}
	}
}
