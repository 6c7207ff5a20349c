/*
 * Describes one skill type as read from a row of the skill table: its name, targeting and effect
 * enums, required and accepted state masks, sounds, icon and a per-attribute integer array.
 * CSkillManager.InitSkill creates one CSkillInfo per row and calls Load, which reads the columns
 * in a fixed order and rejects out-of-range enum codes. InitSkillLvl then fills m_newAttr from the
 * level table. GetLevelInfo reads that array by eAttrDB index, and GetLevelInfoShow adds
 * level-based growth on top for display. stHpTriggerSkillInfo is a separate holder pairing a skill
 * with two integer rates.
 */
using System;

/// <summary>
/// Plain data holder; the constructor stores the skill reference and both integers as given,
/// without checks.
/// </summary>
public class stHpTriggerSkillInfo
{
    public CBaseSkill skill;
    public int triggerRate;
    public int hpRate;

    public stHpTriggerSkillInfo(CBaseSkill skill, int triggerRate, int hpRate)
    {
        this.skill = skill;
        this.triggerRate = triggerRate;
        this.hpRate = hpRate;
    }
};

// 技能信息类定义
public class CSkillInfo
{
    // 技能定义，以下几项策划临时修改
    private string m_szSkillName;  // 技能名称
    public string m_szSkillInfo;     // 技能说明
    public string m_szUseSkillSound; // 使用声音
    public string m_szSkillHitSound; // 攻击命中时播放的声音
    public eAttackAttr m_eAttackAttr;     // 技能攻击属性
    public eEffectObject m_eEffectObject;
    public eEffectObjectClient m_eEffectObjectClient; // 客户端效果类型
    public eSkillGestureType m_eSkillGesture;  // 手势
    public eSkillEffectType m_eSkillEffectType; // 技能效果类型

    public float m_eEffectObjectClientParam;  // 客户端效果参数
    public int m_iTypeId;         // 技能类型ID
    public int m_iRoleAttr1;      // 技能作用属性组1
    public int m_iRoleAttr2;      // 技能作用属性组2
    public int m_nMustState;      // 使用"必须"状态
    /// <summary>
    /// A long bitmask of role-state bits. IcSkillBufServer tests its ST_MONSTER and ST_CONFUSION
    /// bits to decide whether a buff changes appearance, while Load fills it from an int column.
    /// </summary>
    public long m_nAcceptState;    // 使用"除外"状态
    public int m_joystickState;       // 摇杆操作策略            
    public int m_iPotentiateId; //潜能ID
    public int m_nEvent;          // 事件能力
    public eActorNode m_actorNode = eActorNode.missile; // 技能特效挂在那个node上
    /// <summary>
    /// Stays atk0 until Load parses the action column by enum member name; GetActionState exposes
    /// it read-only.
    /// </summary>
    private eAnimatorState m_actionState = eAnimatorState.atk0;
    public int m_iSkillEndDo; //技能结束后指向的剧情ID
    /// <summary>
    /// Indexed by eAttrDB values. The constructor sizes it to NUM_ROLEATTR, so any index
    /// GetLevelInfo accepts is in bounds, and CSkillManager.InitSkillLvl writes every slot from one
    /// row of the level table.
    /// </summary>
    public int[] m_newAttr;     // 技能属性信息
    public int m_iUesEdNeedTime;        // 消耗时间需要
    public bool m_bNeedUseWuliDamage;            // 基于使用者身攻计算
    public int m_iIcon;    //图标ID

    public float m_flyColliderSize = 1.0f;//碰撞盒大小
	public int m_shuId; //是否是打点技能 1正打点技能  2唐门技能
    public int m_iTuJiId;

    public CSkillInfo()
    {
        m_newAttr = new int[(int)eAttrDB.NUM_ROLEATTR];
    }

    // 获取技能名称
    public string GetName()
    {
        return m_szSkillName;
    }

    public void SetName(string name)
    {
        m_szSkillName = name;
    }

    public eAnimatorState GetActionState()
    {
        return m_actionState;
    }

    /// <summary>
    /// Starts from the table value and adds growth for each level past the first plus iBaoNum. The
    /// growth part applies only to the four base factor attributes, and SkillCoolDown gets a step
    /// bonus keyed on ilvl alone.
    /// </summary>
    public int GetLevelInfoShow(int ilvl, int attr,int iBaoNum)
    {
        int val = GetLevelInfo(attr);

        // 升级的属性提升
        int iAddlvl = ilvl - 1 + iBaoNum;
        // With ilvl 1 and iBaoNum 0 the growth count is 0, so the raw table value comes back
        // unchanged and the cooldown step below is not reached either.
        if (iAddlvl < 1)
        {
            return val;
        }

        // 如果是增长类型的值，则计算一下实际值
        if (attr == (int)eAttrDB.BASEATTACK_FACTOR || attr == (int)eAttrDB.BASEDEFENCE_FACTOR || attr == (int)eAttrDB.BASEMENTALPOWER_FACTOR || attr == (int)eAttrDB.BASESPEED_FACTOR)
        {
            // This relies on the four BASE*_FACTOR entries and their *_FACTOR growth entries being
            // declared in the same order in eAttrDB.
            int iGrowStep = attr - (int)eAttrDB.BASEATTACK_FACTOR;
            // Example: attr BASEDEFENCE_FACTOR gives step 1, so the growth is read from
            // ATTACK_FACTOR + 1. At ilvl 4 with iBaoNum 1 the count is 4, and a growth value of 5
            // adds 20.
            int iGrowNum = GetLevelInfo((int)eAttrDB.ATTACK_FACTOR + iGrowStep) * iAddlvl;
            val += iGrowNum;
        }

        if (attr == (int)eAttrDB.SkillCoolDown)
        {
            // The thresholds are checked in rising order and each later one overwrites the
            // earlier, so ilvl 25 passes 10 and 20 and ends with 5, and any ilvl from 40 up ends
            // with 20.
            int ireduce = 0;
            if (ilvl >= 10)
            {
                ireduce = 2;
            }
            if (ilvl >= 20)
            {
                ireduce = 5;
            }
            if (ilvl >= 30)
            {
                ireduce = 10;
            }
            if (ilvl >= 40)
            {
                ireduce = 20;
            }
            val += ireduce;
        }
        return val;
    }

    // 属性信息
    public int GetLevelInfo(int attr)
    {

        // Returns -1 for any index outside the array rather than throwing, so callers see -1 for
        // an unknown attribute.
        if (attr < 0 || attr >= (int)eAttrDB.NUM_ROLEATTR)
        {
            return -1;
        }

        return m_newAttr[attr];
    }

    // 判断效果标识
    public bool IsEven(int v)
    {
        // Tests v as a bit mask against m_nEvent and returns true if they share any set bit. With
        // m_nEvent 5 (bits 0 and 2), v 4 gives true and v 2 gives false; v 0 is always false.
        if (v == 0)
        {
            return false;
        }

        if ((m_nEvent & v) != 0)
        {
            return true;
        }

        return false;
    }

    public string GetIconName()
    {
        return m_iIcon.ToString();
    }

    /// <summary>
    /// 获取技能图标全路径名（png）
    /// </summary>
    /// <returns></returns>
    public string GetIconNamePic()
    {
        // Both icon paths use m_iIcon as text: icon 12 gives uipic/skill/s12 here and
        // uipic/skill/12 from GetZuoQiIconNamePic below.
        return string.Format("uipic/skill/s{0}", m_iIcon);
    }

    public string GetZuoQiIconNamePic()
    {
        return string.Format("uipic/skill/{0}", m_iIcon);
    }

    // 技能参数读取
    public bool Load(IcCSVFile csv, int iTypeId)
    {

        // Reads the row's columns strictly left to right with NEXTWORD, so each read's position
        // depends on every read before it. m_iTypeId is set before any column. An early false
        // return leaves the fields read so far filled and the rest untouched, and
        // CSkillManager.InitSkill then stops the whole table load.
        int itemp = 0;
        m_iTypeId = iTypeId;
        string stemp;

        if (!csv.TextGetString(out stemp, IcCSVFile.NEXTWORD)) { return false; }
        m_szSkillName = stemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        // Enum codes are range-checked against each enum's terminal count member; a code equal to
        // or above it logs a warning with the skill id and fails the row.
        if (itemp < 0 || itemp >= (int)eEffectObject.EFFECT_MAX)
        {
            IcLog.LogWarning(string.Format("EffectObject out of range, skillId={0} effectObject={1}", iTypeId, itemp));
            return false;
        }
        m_eEffectObject = (eEffectObject)itemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_eAttackAttr = (eAttackAttr)itemp;
        if (itemp < 0 || itemp >= (int)eAttackAttr.ATTACK_ATTR_MAX)
        {
            IcLog.LogWarning(string.Format("AttackAttr out of range, skillId={0} AttackAttr={1}", iTypeId, itemp));
            return false;
        }

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_iPotentiateId = itemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_iRoleAttr1 = itemp;
        if (m_iRoleAttr1 < 0 || m_iRoleAttr1 >= (int)ERoleAttr.ERA_COUNT)
        {
            IcLog.LogWarning(string.Format("RoleAttr1 out of range, skillId={0}, roleAttr={1}", iTypeId, itemp));
            return false;
        }

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_iRoleAttr2 = itemp;
        if (m_iRoleAttr2 < 0 || m_iRoleAttr2 >= (int)ERoleAttr.ERA_COUNT)
        {
            IcLog.LogWarning(string.Format("RoleAttr2 out of range, skillId={0}, roleAttr={1}", iTypeId, itemp));
            return false;
        }

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_nMustState = itemp;
        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_nAcceptState = itemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_eSkillEffectType = (eSkillEffectType)itemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_nEvent = itemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_iSkillEndDo = itemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        m_iUesEdNeedTime = itemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        // Only the exact value 1 sets the flag; any other value leaves it at its existing value.
        if (itemp == 1)
        {
            m_bNeedUseWuliDamage = true;
        }


        // 客户端效果类型
        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        if (itemp < 0 || itemp >= (int)eEffectObjectClient.EFFECT_MAX)
        {
            IcLog.LogWarning(string.Format("EffectObjectClient out of range, skillId={0} effectObjectClient={1}", iTypeId, itemp));
            return false;
        }
        m_eEffectObjectClient = (eEffectObjectClient)itemp;

        if (!csv.TextGetInt(out itemp, IcCSVFile.NEXTWORD)) { return false; }
        if (itemp < 0 || itemp >= (int)eSkillGestureType.Max)
        {
            IcLog.LogWarning(string.Format("SkillGesture out of range, skillId={0} skillGesture={1}", iTypeId, itemp));
            return false;
        }
        m_eSkillGesture = (eSkillGestureType)itemp;

        if (!csv.TextGetFloat(out m_eEffectObjectClientParam, IcCSVFile.NEXTWORD)) { return false; }


        if (!csv.TextGetString(out stemp, IcCSVFile.NEXTWORD)) { return false; }
        // Enum.Parse matches the text to a member name and throws ArgumentException when none
        // matches, so a bad name here, or in the node column below, ends loading with an exception
        // rather than a false return.
        m_actionState = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), stemp);

        //操作控制
        if (!csv.TextGetInt(out m_joystickState, IcCSVFile.NEXTWORD)) { return false; }
        // Accepts joystick modes 0, 1 and 2 only.
        if (m_joystickState < 0 || m_joystickState > 2)
        {
            IcLog.LogWarning(string.Format("joystickState out of range, skillId={0} joystickState={1}", iTypeId, m_joystickState));
            return false;
        }

        if (!csv.TextGetString(out stemp, IcCSVFile.NEXTWORD)) { return false; }
        m_szSkillInfo = stemp;

        if (!csv.TextGetString(out stemp, IcCSVFile.NEXTWORD)) { return false; }
        m_szUseSkillSound = stemp;

        if (!csv.TextGetString(out stemp, IcCSVFile.NEXTWORD)) { return false; }
        m_szSkillHitSound = stemp;

        if (!csv.TextGetString(out stemp, IcCSVFile.NEXTWORD)) { return false; }
        m_actorNode = (eActorNode)Enum.Parse(typeof(eActorNode), stemp);

        // 技能图标ID
        if (!csv.TextGetInt(out m_iIcon, IcCSVFile.NEXTWORD)) { return false; }

        //是否关联图纪 是 为图纪ID
        if (!csv.TextGetInt(out m_iTuJiId, IcCSVFile.NEXTWORD)) { return false; }
        //是否是打点技能 1正打点技能  2唐门技能
        if (!csv.TextGetInt(out m_shuId, IcCSVFile.NEXTWORD)) { return false; }

        return true;
    }

    /// <summary>
    /// Lets a CSkillInfo reference be used directly as a condition: null converts to false and any
    /// instance to true.
    /// </summary>
    public static implicit operator bool(CSkillInfo skillInfo)
    {
        if (skillInfo == null)
        {
            return false;
        }

        return true;
    }
};
