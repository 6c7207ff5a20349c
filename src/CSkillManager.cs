/*
 * Holds one template CBaseSkill per skill type id, built from two CSV tables, and creates
 * role-specific skill objects from those templates. InitAll must run InitSkill before
 * InitSkillLvl, because each level-table row looks up its skill by id and the load fails when that
 * id has not been registered. Both tables skip to a marker keyword, read a row count and then
 * parse that many rows; any failed read stops the whole load with false. LoadMainRoleSkillList
 * separately reads the main role's profession skill list for the skill UI.
 */
using System.Collections.Generic;

public class CSkillManager
{
    /// <summary>
    /// Stays null until LoadMainRoleSkillList gets past its header reads; GetMainRoleSkillList
    /// returns it as is.
    /// </summary>
    private List<vocationalSkills> m_vocationalSkills;//当前职业技能列表 在SkillUI查出来显示
    // 列表索引
    private Dictionary<int, CBaseSkill> m_oSkill = new Dictionary<int, CBaseSkill>();

    public CSkillManager()
    {

    }
    
    // 寻找技能信息
    public CBaseSkill FindSkill(int iTypeId)
    {
        CBaseSkill pFind;

        m_oSkill.TryGetValue(iTypeId, out pFind);

        return pFind;
    }

    // 初始化
    public bool InitAll()
    {
        if (!InitSkill())
        {
            IcLog.LogError("InitSkill error.");
            return false;
        }

        if (!InitSkillLvl())
        {
            IcLog.LogError("InitSkillLvl error.");
            return false;
        }

        return true;
    }

    // 初始化技能数据
    private bool InitSkill()
    {
        // 读取技能数据
        string filepath = "otherdata/attrres/skill/skill";
        IcCSVFile pCsvSkill = CGameWorld.GetResources().GetCSVFile(filepath, false);
        if (pCsvSkill == null)
        {
            return false;
        }

        // 找到属性个数
        if (!pCsvSkill.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iAttrCount = 0;
        // The count is read with NEXTLINE, so the first data row starts on the line after it.
        if (!pCsvSkill.TextGetInt(out iAttrCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        CBaseSkill pSkill = null;
        int iIndex = 0;

        // 属性ID
        for (iIndex = 0; iIndex < iAttrCount; iIndex++)
        {
            int itemp = 0;
            // Each row starts with the class type and the type id; every remaining column is read
            // by CSkillInfo.Load.
            pCsvSkill.TextGetInt(out itemp, IcCSVFile.NEXTWORD);
            eClassType classType = (eClassType)itemp; 
            int iTypeId = 0;
            if (!pCsvSkill.TextGetInt(out iTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            pSkill = new CBaseSkill();
            pSkill.m_eClassType = classType;
            CSkillInfo pSkillInfo = pSkill.m_pAttrInfo; 
            if (pSkillInfo == null)
            {
                pSkillInfo = new CSkillInfo();
                pSkill.m_pAttrInfo = pSkillInfo;
            }
            
            if (!pSkillInfo.Load(pCsvSkill, iTypeId))
            {
                IcLog.LogWarning(string.Format("Load skillinfo error, typeId={0}", iTypeId));
                return false;
            }
			
			pSkill.m_iShuId = pSkillInfo.m_shuId;
            pSkill.m_iTypeId = pSkillInfo.m_iTypeId;
            // Keyed by the id Load stored, which is the iTypeId read just above; a later row with
            // the same id overwrites the earlier template. NextLine below then skips any extra
            // columns so the next row starts aligned.
            m_oSkill[pSkillInfo.m_iTypeId] = pSkill;

            // 移动到下一行
            pCsvSkill.NextLine();
        }

        if (iIndex != iAttrCount)
        {
            return false;
        }

        return true;
    }

    // 初始化技能等级数据
    private bool InitSkillLvl()
    { 
        // 读取技能数据
        string filepath = "otherdata/attrres/skill/skill_lvl";
        IcCSVFile pCsvSkill = CGameWorld.GetResources().GetCSVFile(filepath, false);
        if (pCsvSkill == null)
        {
            return false;
        }

        // 找到属性个数
        if (!pCsvSkill.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iAttrCount = 0;
        if (!pCsvSkill.TextGetInt(out iAttrCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iTypeId = 0;
        CBaseSkill pSkill = null;
        string stemp = null;
        int iIndex = 0;
        for (iIndex = 0; iIndex < iAttrCount; iIndex++)
        {
            if (!pCsvSkill.TextGetInt(out iTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // A level row whose id is not in the skill table fails the whole level load.
            pSkill = FindSkill(iTypeId);
            if (pSkill == null || pSkill.m_pAttrInfo == null)
            {
                IcLog.LogWarning(string.Format("Load skill Level Data, skill not found, skillTypeId={0}.", iTypeId));
                return false;
            }

            CSkillInfo skillInfo = pSkill.m_pAttrInfo;

            // This text column is read only to move past it to the attribute values.
            if (!pCsvSkill.TextGetString(out stemp, IcCSVFile.NEXTWORD)) { return false; }

            // 读取技能数据
            int itemp = 0;
            // Exactly NUM_ROLEATTR integers follow and are stored in index order, so the column
            // order must match eAttrDB.
            for (int i = 0; i < (int)eAttrDB.NUM_ROLEATTR; i++)
            {
                itemp = 0;

                if (!pCsvSkill.TextGetInt(out itemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                skillInfo.m_newAttr[i] = itemp;
            }

            // Each template is raised to level 1 after its attributes are filled.
            pSkill.LevelUp(1);

            // 移动到下一行
            pCsvSkill.NextLine();
        }

        if (iIndex != iAttrCount)
        {
            return false;
        }

        return true;
    }

    // 初始化技能扩展数据
    private bool InitSkillExt()
    {
        return true;
    }

    public List<vocationalSkills> GetMainRoleSkillList()
    {
        return m_vocationalSkills;
    }

    //加载主角技能
    public bool LoadMainRoleSkillList()
    {
        // The profession number is appended to the path, so profession 3 reads
        // otherdata/attrres/skillui3; the main role must already exist.
        int nRoleprofession = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER);
        string filepath = "otherdata/attrres/skillui" + nRoleprofession.ToString();
        IcCSVFile pCsvSkill = CGameWorld.GetResources().GetCSVFile(filepath, false);
        if (pCsvSkill == null)
        {
            return false;
        }

        // 找到属性个数
        if (!pCsvSkill.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int liSkillCount = 0;
        if (!pCsvSkill.TextGetInt(out liSkillCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        // The list is replaced only after the header reads succeed. A failure inside the rows
        // returns false with the rows read so far already in the new list.
        m_vocationalSkills = new  List<vocationalSkills>();
        int Index = 0;
        for (Index = 0; Index < liSkillCount; Index++)
        {
            vocationalSkills l_vocationalSkills = new vocationalSkills();
            if (!pCsvSkill.TextGetInt(out l_vocationalSkills.m_skillid, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pCsvSkill.TextGetInt(out l_vocationalSkills.m_UIshow, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pCsvSkill.TextGetInt(out l_vocationalSkills.m_keng, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pCsvSkill.TextGetInt(out l_vocationalSkills.m_bookid, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pCsvSkill.TextGetInt(out l_vocationalSkills.m_page, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_vocationalSkills.Add(l_vocationalSkills);
            pCsvSkill.NextLine();
        }

        if (Index != liSkillCount)
        {
            return false;
        }

        return true;
    }

    // 为一个角色创建一个主动技能
    public IcSkillPath CreatePathSkill(CBaseSkill srcSkill)
    {
        // Returns null when the source is null or not a path skill; unlike the other two
        // factories, no level is applied after Copy.
        if (srcSkill == null || !srcSkill.IsPathSkill())
        {
            return null;
        }

        IcSkillPath newSkill = new IcSkillPath();
        newSkill.Copy(srcSkill);
        return newSkill;

    }

    public IcSkillBufServer CreateServerBufSkill(CBaseSkill srcSkill, int lvl)
    {

        if (srcSkill == null || !srcSkill.IsBufSkill())
        {
            return null;
        }

        // The buff copy is raised by LevelUp(lvl) after Copy; CreateSceneSkill below does the
        // same, but for CS_EFFECT skills only.
        IcSkillBufServer newSkill = new IcSkillBufServer();
        newSkill.Copy(srcSkill);
        newSkill.LevelUp(lvl);
        return newSkill;


    }

    public IcSkillScene CreateSceneSkill(CBaseSkill srcSkill, int lvl)
    {
        if (srcSkill == null || srcSkill.m_eClassType != eClassType.CS_EFFECT)
        {
            return null;
        }
        IcSkillScene newSkill = new IcSkillScene();
        newSkill.Copy(srcSkill);
        newSkill.LevelUp(lvl);
        return newSkill;

    }
}
