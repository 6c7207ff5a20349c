/*
 * Models a game creature on the client. It keeps two integer attribute arrays (base and
 * temporary), a 64-bit state bit mask, item and skill containers, and a list of server-driven
 * buffs. Packet readers such as ReadSeeInfo, ReadSnapShot, ReadServantAddInfo and ReadChatInfo
 * fill these fields in a fixed wire order. Several of them then call CountAttr to rebuild derived
 * stats from level tables. Item use is checked locally by TryUseItem and sent to the map server by
 * UseItem or useExp. Init copies template data from an IcRoleInfo, many getters forward to that
 * template with fixed fallbacks when it is null, and Update ticks and prunes the buff list each
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// Acts as a slot object whose icon comes from the template, whose text is always empty and whose
/// slot type is always Hero. The implicit bool conversion at the end lets checks such as `!pTmp` in
/// CopyRole and CopyAttr test for null.
/// </summary>
public class CBaseCreature : IcSlotObject
{
    /// <summary>
    /// Held as 64 bits here, but WriteChatInfo writes it truncated to an int and ReadChatInfo reads
    /// it back from an int.
    /// </summary>
    public long m_iId;

    /// <summary>
    /// Template type id, set by Init and ReadChatInfo; ReadBossSeeInfo branches on its range.
    /// </summary>
    protected int m_iTypeId;

    /// <summary>
    /// Set equal to the type id by Init, and kept unchanged when CopyChangeRole swaps the template.
    /// </summary>
    public int m_iBornTypeId;

    /// <summary>
    /// Drives the branches in ReadSeeInfo, AddSkillValue and GetPhyleName; ReadSeeInfo can
    /// overwrite it with EROLE_PET from a packet flag.
    /// </summary>
    protected ERoleType m_PlayerType;

    public int m_iDataId;

    /// <summary>
    /// Copied across by CopyRole along with the state mask.
    /// </summary>
    public int m_iHandleId;

    /// <summary>
    /// Base attributes indexed by ERoleAttr, with some raw indices (20, 21, 24) also used. The
    /// BlockCopy calls assume exactly ERA_COUNT ints, that is ERA_COUNT*4 bytes.
    /// </summary>
    protected int[] m_attr = new int[(int)ERoleAttr.ERA_COUNT];

    /// <summary>
    /// Temporary additions to the base attributes; GetValidAttr sums both arrays, and ReadSnapShot
    /// writes server speed and max HP here.
    /// </summary>
    protected int[] m_tmpAttr = new int[(int)ERoleAttr.ERA_COUNT];

    /// <summary>
    /// State bit mask tested with any-bit semantics. ReadSeeInfo and ReadChatInfo load it from a
    /// 32-bit int, which C# sign-extends into the long.
    /// </summary>
    protected long m_StateAttr;

    /// <summary>
    /// Reset to 0 on every ReadSeeInfo and set only for NPCs whose change flags carry
    /// ShowFlag_ZhuanSHu.
    /// </summary>
    public int m_iZhuanShuId;

    /// <summary>
    /// Preferred over the template name by GetName; Init, InitCopyShow and several packet readers
    /// overwrite it.
    /// </summary>
    protected string m_name;

    public long m_enemyId = -1;

    /// <summary>
    /// Written by ReadSnapShot when the target flag is set; m_enemyId is not touched there.
    /// </summary>
    public long m_enemyIdNew = -1;

    /// <summary>
    /// Scene position converted from the server grid coordinates in ReadSeeInfo.
    /// </summary>
    public Vector3 m_initPosition = Vector3.zero;

    /// <summary>
    /// Built from the NPC heading read in ReadSeeInfo as a rotation in degrees around the up axis.
    /// </summary>
    public Quaternion m_initRotation = Quaternion.identity;

    /// <summary>
    /// Server grid coordinates; -1 until a see-info or snapshot packet arrives.
    /// </summary>
    public int m_serverPositionX = -1;

    public int m_serverPositionZ = -1;

    public int m_iMapId;

    /// <summary>
    /// Transform template id from ReadSeeInfo, or 0 when the packet has no change flag.
    /// </summary>
    public int m_iChangeType;

    /// <summary>
    /// Animation and model data; InitCopyShow can replace both of these without touching
    /// attributes.
    /// </summary>
    protected IcRoleShowData m_roleShowData;

    protected IcRoleShowData m_modelShowData;

    /// <summary>
    /// Backpack and warehouse exist only when InitContainer is called with bAddBackPack; the
    /// equipment box and skill container are always created there.
    /// </summary>
    protected CIsContainer m_pBackPack;

    protected CIsEquipmentBox m_pEquipment;

    protected CIsContainer m_pWarehouse;

    /// <summary>
    /// Skill container. InitContainer uses it being non-null as its guard against running twice.
    /// </summary>
    protected CSkillContainer m_pSkillpack;

    /// <summary>
    /// IsAlive returns false whenever this is set, whatever the HP.
    /// </summary>
    protected bool m_bAlreadyDead;

    /// <summary>
    /// Server-reported death; the attack, move and skill state checks all refuse while it is set.
    /// </summary>
    public bool m_bServerDead;

    public int m_serverPositionMoveToX = -1;

    public int m_serverPositionMoveToZ = -1;

    /// <summary>
    /// Scene-space copy of the server position, set equal to m_initPosition in ReadSeeInfo.
    /// </summary>
    public Vector3 m_serverPosition = Vector3.zero;

    /// <summary>
    /// Destination grid coordinates. ReadSeeInfo resets both pairs to the current cell, while
    /// ReadSnapShot updates only the New pair.
    /// </summary>
    public int m_serverDestinationEndX = -1;

    public int m_serverDestinationEndZ = -1;

    public int m_serverDestinationEndXNew = -1;

    public int m_serverDestinationEndZNew = -1;

    /// <summary>
    /// Multiplier applied to movement speed and to both turning values.
    /// </summary>
    public float m_roleSpeedRate = 1f;

    public int m_iGuildId;

    public int m_iEnemyGuildId;

    /// <summary>
    /// Owner id read for pets in ReadSeeInfo.
    /// </summary>
    public int m_iHostId;

    /// <summary>
    /// Backing field for the guildName property; setting the property, not this field, refreshes
    /// titles.
    /// </summary>
    private string mGuildName;

    /// <summary>
    /// Read through IsControlledByAI, which subclasses may override.
    /// </summary>
    protected bool m_bControlledByAI;

    /// <summary>
    /// Added only by GetActualSpeed, after the rate multiplier; GetSpeed leaves it out.
    /// </summary>
    public float m_extraSpeed;

    /// <summary>
    /// Fixed list of four skill ids that TryUseItem checks against when a skill book is used.
    /// </summary>
    private int[] m_ZHskillId = { 1312,1315,1321,1322 };

    public CBaseCreature m_killedBy;

    /// <summary>
    /// Template data. Most getters below forward to it and return a fallback when it is null;
    /// IconSprite dereferences it directly.
    /// </summary>
    protected IcRoleInfo m_roleInfo;

    /// <summary>
    /// CountAttr adds a VIP max-HP bonus only when this is above 4.
    /// </summary>
    public int m_iVipLvl;

    //帮派中职位
    public int m_iGuildZhiWei;
    
    //帮派中掌握军团旗编号
    public int m_iGuildQiZhi;

    /// <summary>
    /// Pending HP changes that TryShowDamage folds over, in list order, without consuming them.
    /// </summary>
    protected List<IcHpEvent> m_hpEvents = new List<IcHpEvent>();

    public bool m_bLine = true;

    /// <summary>
    /// Requires m_roleInfo to be set, since it is read with no null check.
    /// </summary>
    public string IconSprite
    {
        get { return m_roleInfo.IconSprite; }
    }

    public string Text
    {
        get { return string.Empty; }
    }

    public eSlotType Type
    {
        get { return eSlotType.Hero; }
    }

    public long GetId()
    {
        return this.m_iId;
    }

    public void SetId(long id)
    {
        this.m_iId = id;
    }

    /// <summary>
    /// The index is not range-checked; anything outside 0..ERA_COUNT-1 throws
    /// IndexOutOfRangeException. The same holds for every accessor below.
    /// </summary>
    public int GetAttr(int idx)
    {
        int v = this.m_attr[idx];
        return v;
    }

    public void SetAttr(int idx, int value)
    {
        this.m_attr[idx] = value;
    }

    public void AddAttr(int idx, int add)
    {
        this.m_attr[idx] += add;
    }

    public int GetTmpAttr(int idx)
    {
        return this.m_tmpAttr[idx];
    }

    public void SetTmpAttr(int idx, int value)
    {
        this.m_tmpAttr[idx] = value;
    }

    public void AddTmpAttr(int idx, int add)
    {
        this.m_tmpAttr[idx] += add;
    }

    /// <summary>
    /// Effective value is base plus temporary; for example, base speed 500 with temporary 100 gives
    /// 600.
    /// </summary>
    public int GetValidAttr(int attr)
    {
        return GetAttr(attr) + this.m_tmpAttr[attr];
    }

    // test this attr
    public bool IsAttr(int index, int v)
    {
        int attr = this.GetAttr(index);
        if (0 == attr) { return false; }
        return 0 == (v & attr) ? false : true;
    }

    /// <summary>
    /// Same any-bit test as IsAttr, but against the temporary array.
    /// </summary>
    public bool IsTmpAttr(int index, int v)
    {
        int attr = this.GetTmpAttr(index);
        if (0 == attr) { return false; }
        return 0 == (v & attr) ? false : true;
    }

    // test this bit
    // v is less then 64 | (1<<64)
    public bool IsStateAttr(long v)
    {
        // Callers pass an OR of several states, so this reports whether any one of them is active,
        // not all of them.
        long v2 = v & this.m_StateAttr;
        return 0 == v2 ? false : true;
    }

    /// <summary>
    /// Sets or clears only the bits in v. For example, a mask of 1011b with v 0010b and bAdd false
    /// becomes 1001b.
    /// </summary>
    public void SetStateAttr(long v, bool bAdd)
    {
        if (bAdd)
        {
            this.m_StateAttr |= v;
        }
        else
        {
            v = ~v;
            this.m_StateAttr &= v;
        }
    }

    /// <summary>
    /// Replaces the whole mask rather than merging bits into it.
    /// </summary>
    public void SetStateAttr(long v)
    {
        this.m_StateAttr = v;
    }

    /// <summary>
    /// ClearBuf also calls this, so removing all buffs wipes every state bit.
    /// </summary>
    public void ClearStateAttr()
    {
        this.m_StateAttr = 0;
    }

    public long GetStateAttr()
    {
        return this.m_StateAttr;
    }

    //num如果小于0则p是扣血， 反之就是补血
    public int AddHp(int num)
    {
        // Return codes: 0 means damage drove HP to zero or below (clamped to 0), 1 means a heal
        // reached the effective max (clamped to it), and 2 means neither. With HP 30 and max 100,
        // AddHp(-50) gives -20, which is stored as 0 and returns 0, while AddHp(80) gives 110,
        // stored as 100, and returns 1. A num of 0 takes the heal path.
        this.AddAttr((int)ERoleAttr.ERA_HP, num);
        int hp = this.GetAttr((int)ERoleAttr.ERA_HP);
        if (num < 0)
        {
            if (hp <= 0)
            {
                this.SetAttr((int)ERoleAttr.ERA_HP, 0);
                return 0;
            }
        }
        else if (hp >= this.GetValidAttr((int)ERoleAttr.ERA_MAX_HP))
        {
            // 当前血大于最大血进行设置为最大血 
            this.SetAttr((int)ERoleAttr.ERA_HP, this.GetValidAttr((int)ERoleAttr.ERA_MAX_HP));
            return 1;
        }

        return 2;
    }

    public void AddMp(int num)
    {
        // Unlike AddHp, clamps to the range [0, effective max MP] whatever the sign of num, and
        // returns nothing.
        this.AddAttr((int)ERoleAttr.ERA_MP, num);
        int mp = this.GetAttr((int)ERoleAttr.ERA_MP);
        if (mp < 0)
        {
            this.SetAttr((int)ERoleAttr.ERA_MP, 0);
        }
        else if (mp >= this.GetValidAttr((int)ERoleAttr.ERA_MAX_MP))
        {
            // 当前蓝大于最大蓝进行设置为最大蓝 
            this.SetAttr((int)ERoleAttr.ERA_MP, this.GetValidAttr((int)ERoleAttr.ERA_MAX_MP));
        }
    }

    public void AddSkillValue(int iSkillId, int iIndex, int iValue)
    {
        // Applies only to players that have a skill container and a known skill, with iIndex
        // inside the skill attribute range; otherwise it returns quietly.
        if (this.m_PlayerType != ERoleType.EROLE_PLAYER) { return; }
        if (this.m_pSkillpack == null) { return; }
        if (iIndex < 0 || iIndex >= (int)eAttrDB.NUM_ROLEATTR) { return; }
        CBaseSkill pSkill = null;
        pSkill = this.m_pSkillpack.FindSkill(iSkillId);
        if (pSkill == null) { return; }

        // The level index is skipped here so that the block below adds it exactly once; every
        // other index is added here and then floored at 0.
        if (iIndex != (int)eAttrDB.ESA_LEVEL) { pSkill.AddTmpAttr(iIndex, iValue); }
        if (pSkill.GetTmpAttr(iIndex) < 0)
        {
            pSkill.SetTmpAttr(iIndex, 0);
        }

        if (iIndex == (int)eAttrDB.ESA_LEVEL)
        {
            pSkill.AddTmpAttr((int)eAttrDB.ESA_LEVEL, iValue);
            if (pSkill.GetTmpAttr((int)eAttrDB.ESA_LEVEL) < 0)
            {
                pSkill.SetTmpAttr((int)eAttrDB.ESA_LEVEL, 0);
            }
        }
    }

    /// <summary>
    /// The cap test looks at the current level before adding, so a level below 80 always accepts
    /// the whole iAddlvl. CountAttr must run after the level changes because it reads the level;
    /// experience is reset afterwards.
    /// </summary>
    public virtual bool LevelUp(int iAddlvl = 1)
    {
        if (GetAttr((int)ERoleAttr.ERA_LEVEL) >= 80)
        {
            return false;
        }

        AddAttr((int)ERoleAttr.ERA_LEVEL, iAddlvl);
        CountAttr();
        SetAttr((int)ERoleAttr.ERA_Experience, 0);
        return true;
    }

    /// <summary>
    /// Rebuilds the eight attributes listed in CRoleDefine.g_iCountAttrIndex from
    /// CRoleManager.g_LevelAttr[metier]. Row 0 is the base, row 1 is multiplied by level, row 2 by
    /// quality, and rows 3 to 8 are star bonuses. Metier (1..4) and level (1..80) are stored
    /// 1-based; if either is out of range the method returns and leaves attributes untouched.
    /// </summary>
    public void CountAttr()
    {
        int metier = GetAttr((int)ERoleAttr.ERA_METIER) - 1;
        if (metier < 0 || metier >= 4) { return; }

        int lvl = GetAttr((int)ERoleAttr.ERA_LEVEL) - 1;
        if (lvl < 0 || lvl >= 80) { return; }

        // Maps a stored star to its table row: a star of 2 gives row 3 and 7 gives row 8, and only
        // those rows are applied below.
        int star = GetAttr((int)ERoleAttr.ERA_STAR) - 2 + 3;
        int quality = GetAttr((int)ERoleAttr.ERA_QUALITY);
        // Quality outside 0..79 contributes nothing instead of indexing past the table.
        if (quality < 0 || quality >= 80) { quality = 0; }
        int sprite = GetAttr((int)ERoleAttr.ERA_SPRITE);

        // Worked example: base 100, +10 per level at stored level 11 (lvl 10) gives 200, and +5
        // per quality at quality 4 gives 220. A sprite of 150 then scales this as a percentage,
        // 220*150/100 = 330.
        for (int i = 0; i < 8; i++)
        {
            SetAttr(CRoleDefine.g_iCountAttrIndex[i], CRoleManager.g_LevelAttr[metier][0][i]);
            AddAttr(CRoleDefine.g_iCountAttrIndex[i], CRoleManager.g_LevelAttr[metier][1][i] * lvl);
            AddAttr(CRoleDefine.g_iCountAttrIndex[i], CRoleManager.g_LevelAttr[metier][2][i] * quality);
            if (sprite > 0)
            {
                int value = GetAttr(CRoleDefine.g_iCountAttrIndex[i]);
                // Above 100000 it divides before multiplying, which keeps the intermediate product
                // small but drops precision. For example, 100050 becomes 1000*150 = 150000 rather
                // than 150075.
                if (value > 100000)
                {
                    value = value / 100 * sprite;
                }
                else
                {
                    value = value * sprite / 100;
                }
                SetAttr(CRoleDefine.g_iCountAttrIndex[i], value);
            }
        }

        if (star >= 3 && star <= 8)
        {
            for (int i = 0; i < 8; i++)
            {
                AddAttr(CRoleDefine.g_iCountAttrIndex[i], CRoleManager.g_LevelAttr[metier][star][i]);
            }
        }

        // Copies raw attribute 20 into raw attribute 21 once the table values are in place.
        SetAttr(21, GetAttr(20));

        // The VIP bonus goes onto max HP after the table values, so it stacks on whatever the loop
        // produced.
        if (GetVipLv() > 4)
        {
            stVipLevel vipData = CGameWorld.GetItemManager().GetVipPower(GetVipLv());
            if (vipData != null && vipData.m_iAttr1 > 0)
            {
                AddAttr((int)ERoleAttr.ERA_MAX_HP, vipData.m_iAttr1);
            }
        }
    }

    public string GetName()
    {
        // Order of preference is the explicit name, then the template name, then an empty string,
        // so null is never returned.
        if (this.m_name != null) return m_name;
        if (m_roleInfo != null) return m_roleInfo.GetName();
        return string.Empty;
    }

    public string GetPhyleName()
    {
        String sName = string.Empty;
        // Players get their name prefixed by a bracketed, localized faction label chosen by raw
        // attribute 24 equal to 1. This branch uses m_name directly, with no template fallback.
        if (m_PlayerType == ERoleType.EROLE_PLAYER)
        {
            string sCantry;
            if (GetAttr(24) == 1)
            {
                sCantry = Language.Get("TextImperialCourt");
            }
            else
            {
                sCantry = Language.Get("TextKingdom");
            }

            sName =  "[" + sCantry + "]" + m_name;
        }
        else
        {
            if (this.m_name != null)
                sName = this.m_name;
            else if (m_roleInfo != null)
                sName = m_roleInfo.GetName();
        }

        return sName;
    }

    public string QualityName
    {
        get 
        {
            // Wraps the name in cyan colour markup whatever the creature's quality.
            return string.Format("[00ffff]{0}[-]", GetName());
        }
    }

    public string BracketsName
    {
        get
        {
            string name = GetName();
            // For NPCs it keeps only the text after the first middle dot, so "A·B" gives "B" and
            // "A·B·C" also gives "B".
            if (GetPlayerType() == ERoleType.EROLE_NPC && name.Contains("·"))
            {
                string[] names = name.Split('·');
                name = names[1];
            }
            return name;

        }
    }
    
    public void SetName(string name)
    {
        this.m_name = name;
        // Only an IcRole that already has a HUD gets its displayed name and title refreshed; for
        // anything else the change shows up on the next HUD build.
        var role = this as IcRole;
        if (role != null)
        {
            var hud = role.m_hud;
            if (hud != null)
            {
                hud.ResetName();
                hud.UpdateTitle();
            }
        }
    }

    public string GetLogName()
    {
        return this.GetName();
    }

    /// <summary>
    /// Integer percent, truncated toward zero, and 100 when the effective max is 0 or less. For
    /// example, HP 33 of 70 gives 3300/70 = 47.
    /// </summary>
    public int GetHpRate()
    {
        int rate = 100;
        int maxHp = this.GetValidAttr((int)ERoleAttr.ERA_MAX_HP);

        if (maxHp > 0)
        {
            rate = this.GetAttr((int)ERoleAttr.ERA_HP) * 100 / maxHp;
        }
        return rate;
    }

    /// <summary>
    /// Same integer percentage as GetHpRate, using MP and effective max MP.
    /// </summary>
    public int GetMpRate()
    {
        int rate = 100;
        int maxMp = this.GetValidAttr((int)ERoleAttr.ERA_MAX_MP);

        if (maxMp > 0)
        {
            rate = this.GetAttr((int)ERoleAttr.ERA_MP) * 100 / maxMp;
        }
        return rate;
    }

    //是否是这个职业的技能
    public bool IsServantSkill(int iId)
    {
        // Only the first three slots of each of the ordinary, active and passive lists are
        // checked, and ids below 1 never match.
        if (iId < 1) { return false; }

        for (int i = 0; i < 3; i++)
        {
            if (iId == GetOrdinarySkill(i) || iId == GetActiveSkill(i) || iId == GetPassiveSkill(i))
            {
                return true;
            }
        }

        return false;
    }

    public bool IsOrdinarySkill(int iSkillId)
    {
        // Empty slots (id 0) are skipped, so asking about id 0 returns false.
        for (int i = 0; i < 3; i++)
        {
            if (GetOrdinarySkill(i) != 0 && iSkillId == GetOrdinarySkill(i))
            {
                return true;
            }
        }

        return false;
    }

    public bool IsPassiveSkill(int iSkillId)
    {
        for (int i = 0; i < 3; i++)
        {
            if (GetPassiveSkill(i) != 0 && iSkillId == GetPassiveSkill(i))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the slot 0..2 of a matching active skill, or -1 when there is none.
    /// </summary>
    public int GetActiveSkillIndex(int iSkillId)
    {
        for (int i = 0; i < 3; i++)
        {
            if (GetActiveSkill(i) != 0 && iSkillId == GetActiveSkill(i))
            {
                return i;
            }
        }

        return -1;
    }

    public void ClearAllSkill()
    {
        if (this.m_pSkillpack != null)
            m_pSkillpack.Clear();
    }

    public CBaseSkill FindSkill(int id)
    {
        if (this.m_pSkillpack != null)
            return this.m_pSkillpack.FindSkill(id);
        return null;
    }

    /// <summary>
    /// Does not learn anything. It returns the global skill template only when this creature lacks
    /// the skill and the skill manager knows the id, and null in every other case.
    /// </summary>
    public CBaseSkill TryLearnSkill(int iId)
    {
        CBaseSkill pBegin = this.FindSkill(iId);
        if (pBegin != null) { return null; /* 已学技能 */ }

        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iId);
        if (pSkill == null) { return null; }

        return pSkill;
    }

    public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetAnimatorStateInfo(eState);
        }
        return null;
    }

    public bool IsAnimatorExist()
    {
        if (m_roleInfo != null) { return m_roleInfo.IsAnimatorExist(); }
        return false;
    }

    /// <summary>
    /// Init runs first because it overwrites both attribute arrays; CopyAttr then replaces them
    /// with the source's live values. The name is taken through GetName, so the template-name
    /// fallback applies.
    /// </summary>
    public bool CopyRole(CBaseCreature pTmp)
    {
        if (!pTmp) return false;

        if (!this.Init(pTmp.GetRoleInfo()))
        {
            return false;
        }

        this.m_iHandleId = pTmp.m_iHandleId;
        this.m_StateAttr = pTmp.m_StateAttr;

        CopyAttr(pTmp);
        this.m_name = pTmp.GetName();
        return true;
    }

    /// <summary>
    /// Switches the template but carries over the MASTER attribute, born type id, name and player
    /// type. Every other attribute comes from the new template.
    /// </summary>
    public bool CopyChangeRole(IcRoleInfo pTmp)
    {
        if (!pTmp) return false;

        int iBangpai = GetAttr((int)ERoleAttr.ERA_MASTER);
        int iBornTypeId = m_iBornTypeId;
        string sName = m_name;
        ERoleType playerType = m_PlayerType;

        Init(pTmp);

        SetAttr((int)ERoleAttr.ERA_MASTER, iBangpai);
        m_iBornTypeId = iBornTypeId;
        m_name = sName;
        m_PlayerType = playerType;

        return true;
    }

    public bool CopyAttr(CBaseCreature pTmp)
    {
        if (!pTmp) { return false; }
        // Copies ERA_COUNT*4 bytes, which is the whole int array; the source arrays must be at
        // least that long.
        Buffer.BlockCopy(pTmp.m_attr, 0, this.m_attr, 0, (int)ERoleAttr.ERA_COUNT * 4);
        Buffer.BlockCopy(pTmp.m_tmpAttr, 0, this.m_tmpAttr, 0, (int)ERoleAttr.ERA_COUNT * 4);
        return true;
    }

    public bool CopyAttr(IcRoleInfo pTmp)
    {
        if (!pTmp) { return false; }
        Buffer.BlockCopy(pTmp.GetAttr(), 0, this.m_attr, 0, (int)ERoleAttr.ERA_COUNT * 4);
        Buffer.BlockCopy(pTmp.GetTmpAttr(), 0, this.m_tmpAttr, 0, (int)ERoleAttr.ERA_COUNT * 4);
        return true;
    }

    public CIsContainer GetBackPack()
    {
        return m_pBackPack;
    }

    public CIsEquipmentBox GetEquipBox()
    {
        return m_pEquipment;
    }

    /// <summary>
    /// The equipment box comes back typed as a container; any other value, such as ITEM_SELL, gives
    /// null.
    /// </summary>
    public CIsContainer GetItemContainer(EItemContainer con)
    {
        switch (con)
        {
            case EItemContainer.ITEM_EQUIP:
                return this.m_pEquipment;
            case EItemContainer.ITEM_PACK:
                return this.m_pBackPack;
            case EItemContainer.ITEM_STORAGE:
                return this.m_pWarehouse;
        }
        return null;
    }

    public void InitContainer(bool bAddBackPack = false, bool bGiver = false)
    {
        // A second call is ignored even when it asks for a backpack, because the skill container
        // already exists. The creature must be an IcRole, or the cast below throws.
        if (m_pSkillpack != null) return;

        if (bAddBackPack)
        {
            // The backpack and warehouse are both built with the same dimensions, 5 and 12.
            m_pBackPack = new CIsContainer(5, 12, this, bGiver);
            m_pWarehouse = new CIsContainer(5, 12, this, bGiver);
        }
        m_pEquipment = new CIsEquipmentBox(this, bGiver);

        this.m_pSkillpack = new CSkillContainer((IcRole)this);
    }

    /// <summary>
    /// Reads the container kind and slot as signed bytes, then lets that container consume the rest
    /// of the update. For an unknown kind the remaining bytes stay unread, but the method still
    /// returns true.
    /// </summary>
    public bool UpdateItem(CG_CmdPacket pPacket)
    {
        if (pPacket == null) { return false; }

        sbyte iUseType = pPacket.ReadSByte();
        sbyte iSlot = pPacket.ReadSByte();

        CIsContainer pCon = GetItemContainer((EItemContainer)iUseType);
        if (pCon != null)
        {
            pCon.ReadUpdate(iSlot, pPacket, 1);
            switch ((EItemContainer)iUseType)
            {
                case EItemContainer.ITEM_EQUIP:
                    // Equipment changes affect stats, so the table-derived attributes are rebuilt
                    // here.
                    CountAttr();
                    break;
                case EItemContainer.ITEM_PACK:
                    break;
                case EItemContainer.ITEM_SELL:
                    break;
            }
        }

        return true;
    }

    public bool AddItem(CIsObject item, EItemContainer con)
    {
        if (item == null || item.QueryItem() == null) { return false; }
        // Reports success for the equipment container without appending anything.
        if (con == EItemContainer.ITEM_EQUIP) { return true; }
        CIsContainer pCon = GetItemContainer(con);
        if (pCon == null) { return false; }
        if (!pCon.Append(item)) { return false; }
        return true;
    }

    public int GetEmptyItemCount()
    {
        if (m_pBackPack == null) { return 0; }
        return m_pBackPack.GetEmptyItemCount();
    }

    /// <summary>
    /// Sends the command short, the eat-ext-item subcommand byte, the data id as a short when it is
    /// 0 or more, the item template id, and the count. It then optionally starts the use-item wait
    /// and the potion cooldown. It returns true whenever pObject is non-null, even if no network or
    /// packet was available.
    /// </summary>
    public bool useExp(CIsObject pObject, int iUseNum = 1, long iDataId = 0, bool bShowWaite = true)
    {
        if (pObject == null) { return false; }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_do_item);
                pPacket.WriteByte(CmdDefine.CMD_ITEM_EAT_EXTITEM);
                if (iDataId >= 0)
                {
                    pPacket.WriteShort((short)iDataId);
                }

                pPacket.WriteShort(pObject.m_pItem.m_iItemID);
                pPacket.WriteShort((short)iUseNum);
                pNet.Send(pPacket);

                if (bShowWaite) { CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem, null); }

                CGameWorld.GetGameHandler().SetPostionCooldown(pObject.QueryItem());
            }
        }

        return true;
    }

    /// <summary>
    /// Same flow as useExp, but writes the object instance id as an int first, then the count, and
    /// then the data id as an int when it is 0 or more.
    /// </summary>
    public bool UseItem(CIsObject pObject, int iUseNum = 1, long iDataId = 0, bool bShowWaite = true)
    {
        if (pObject == null) { return false; }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_do_item);
                pPacket.WriteByte(CmdDefine.CMD_ITEM_USER);
                pPacket.WriteInt((int)pObject.m_oId);
                pPacket.WriteShort((short)iUseNum);
                if (iDataId >= 0)
                {
                    pPacket.WriteInt((int)iDataId);
                }
                pNet.Send(pPacket);

                if (bShowWaite) { CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem, null); }

                CGameWorld.GetGameHandler().SetPostionCooldown(pObject.QueryItem());
            }
        }

        return true;
    }

    /// <summary>
    /// Local pre-check run before UseItem; when bTiShi is set, each rejection also pushes a
    /// localized tip. The checks run in a fixed order: general usability, the main role's level,
    /// backpack, monster pictures, skill books (which return early), potions, buff or script value,
    /// free bag slots, and experience items for pets.
    /// </summary>
    public bool TryUseItem(CIsObject pObject, bool bTiShi = false, int iUseCount = 1, long iPetDataId = 0)
    {
        if (pObject == null) { return false; }

        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();

        if (pItem == null || pData == null) { return false; }

        if (!pItem.m_bUseable && pItem.m_iScript < 1)
        {
            return false;
        }

        // Compares the main role's level, not this creature's, against the item's use level.
        int lvl = CGameWorld.MainRole().GetLevel();
        int iNeedLvl = pItem.m_iUseLvl;

        if (lvl < iNeedLvl) 
        {
            if (bTiShi)
            {
                IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            }
            return false; 
        }
       
        if (this.m_pBackPack == null) { return false; }

        // Rejects the item when its raw data attribute 0 is below 1.
        if (pData.GetAttr(0) < 1) { return false; }

        if (pItem.m_eType == EIsType.EIS_MON_PIC)
        {
            // For monster pictures, vnum0 names the servant type and data attribute 3 is compared
            // with the servant's SPRITE attribute.
            int iTypeId = pItem.m_iVNum0;
            int iCarryNum = pData.GetAttr(3);
            IcRole servant = CGameWorld.MainRole().FindServantByTypeId(iTypeId);
            if (servant != null)
            {
                // An owned servant needs ACTIVITY of at least the use level minus 2; for example,
                // an item with use level 5 needs 3.
                int iThisLvlNeed = iNeedLvl - 2;
                if (iThisLvlNeed > servant.GetAttr((int)ERoleAttr.ERA_ACTIVITY))
                {
                    if (bTiShi)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_1"));
                    }
                    return false;
                }

                int iServantLvlNeed = servant.GetAttr((int)ERoleAttr.ERA_SPRITE);
                if (iServantLvlNeed > iCarryNum)
                {
                    if (bTiShi)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_2"));
                    }
                    return false;
                }
            }
            else
            {
                // Without a matching servant, only items whose use level is exactly 1 pass.
                if (iNeedLvl != 1)
                {
                    if (bTiShi)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_3"));
                    }
                    return false;
                }
            }
        }

        if (pItem.m_eType == EIsType.EIS_SkillBook || pItem.m_eType == EIsType.EIS_PetSkillBook)
        {
            if (this.m_pSkillpack == null) { return false; }

            // vnum0 is the skill id and vnum1 the book level.
            int iSkillId = pItem.m_iVNum0;
            int iLvl = pItem.m_iVNum1;

            // A metier of 0 on the item means any metier may use it.
            if (pItem.m_iMetier > 0 && pItem.m_iMetier != GetAttr((int)ERoleAttr.ERA_METIER))
            {
                if (bTiShi)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_4"));
                }
                return false;
            }

            if (GetAttr((int)ERoleAttr.ERA_LEVEL) < pItem.m_iUseLvl)
            {
                if (bTiShi)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_5"));
                }
                return false;
            }

            // Pet skill books pass as soon as the metier and level checks succeed.
            if (pItem.m_eType == EIsType.EIS_PetSkillBook)
            {
                return true;
            }
            else
            {
                if (this.m_pSkillpack == null) { return false; }

                CBaseSkill pOldSkill = this.m_pSkillpack.FindSkill(iSkillId);
                // A level-1 book is only for a skill not yet learned; higher books need the skill
                // already learned.
                if (iLvl == 1)
                {
                    if (pOldSkill != null)
                    {
                        if (bTiShi)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_6"));
                        }
                        return false;
                    }
                }
                else
                {
                    if (pOldSkill == null)
                    {
                        if (bTiShi)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_7"));
                        }
                        return false;
                    }
                    else
                    {
                        // The learned skill's m_iShuLvl must equal the book level minus 2, so a
                        // level-3 book requires m_iShuLvl 1.
                        if (pOldSkill.m_iShuLvl != iLvl - 2)
                        {
                            if (bTiShi)
                            {
                                IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_8"));
                            }
                            return false;
                        }

                        // Skills that report IsPotentiate skip the level and experience gates.
                        if (pOldSkill.IsPotentiate()) { }
                        else if (pOldSkill.IsLifeSkill())
                        {
                            int iNeedExp = pOldSkill.UseMaxExp();
                            if (pOldSkill.m_iExp < iNeedExp)
                            {
                                if (bTiShi)
                                {
                                    IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_9"));
                                }
                                return false;
                            }
                        }
                        else
                        {
                            // Other skills must sit at the last level of their tier, (shu+1)*10-1,
                            // for example 19 when m_iShuLvl is 1, and also have full experience.
                            int iMaxLvl = (pOldSkill.m_iShuLvl + 1) * 10;

                            if (pOldSkill.m_iLevel != iMaxLvl - 1)
                            {
                                if (bTiShi)
                                {
                                    IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_9"));
                                }
                                return false;
                            }

                            int iNeedExp = pOldSkill.UseMaxExp();
                            if (pOldSkill.m_iExp < iNeedExp)
                            {
                                if (bTiShi)
                                {
                                    IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_9"));
                                }
                                return false;
                            }
                        }
                    }
                }

                // 无相神拳技能
                if (pItem.m_iItemID == 19671)
                {
                    // This item needs every skill in m_ZHskillId learned at level 2 or more. The
                    // tip is pushed even when bTiShi is false.
                    for (int i = 0; i < m_ZHskillId.Length; i++)
                    {
                        CBaseSkill skill = FindSkill(m_ZHskillId[i]);
                        if (skill == null || skill.m_iLevel < 2)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_10"));
                            return false;
                        }
                    }
                }

                //1.  九阳 还没学前使用九阴技能书，转阴提示   pItem.m_iItemID

                for (int i = 0; i < m_ZHskillId.Length; i++)
                {
                    if(pItem.m_iVNum0 == m_ZHskillId[i])
                    {
                        int  jiuyangID = 1302;
                        int  jiuyinID = 1305;

                        CBaseSkill jiuyang = FindSkill(jiuyangID);
                        CBaseSkill jiuyin = FindSkill(jiuyinID);
                            
                        if(jiuyin == null && jiuyang == null)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_10"));
                            return false;
                        }
                    }
                    
                    
                }
            }

            // Every skill book ends here, so the potion, script and experience checks below never
            // apply to it.
            return true;
        }



        // Relies on the enum order: every type from EIS_HPBasic to EIS_HEIQI counts as a potion.
        if (pItem.m_eType >= EIsType.EIS_HPBasic && pItem.m_eType <= EIsType.EIS_HEIQI)
        {
            if (GetAttr((int)ERoleAttr.ERA_HP) < 1) { return false; }
            if (GetAttr((int)ERoleAttr.ERA_LEVEL) < pItem.m_iUseLvl) { return false; }
            int iPoint = pItem.m_iVNum2;
            // vnum2 picks one of five potion cooldown slots; values outside 0..4 skip the cooldown
            // check.
            if (iPoint >= 0 && iPoint < 5)
            {
                if (CGameWorld.GetGameHandler().GetPotionTime(iPoint) > 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_11"));
                    return false;
                }
            }

            CBaseMap pMap = CGameWorld.GetMap();
            if (pMap != null && pMap.IsStateAttr((long)EMapState.EMS_NOT_USE_BUFF))
            {
                if (bTiShi)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_BaseCreature_12"));
                }
                return false;
            }

            // The stack count has to cover the requested use count.
            if (pData.GetAttr((int)EAttrType.EAT_Num) < iUseCount) { return false; }
        }

        long iBuff = pItem.m_iVNum0;
        // Anything reaching this point must carry a positive vnum0 or a script.
        if (iBuff < 1 && pItem.m_iScript < 1) { return false; }

        if (pItem.m_eType == EIsType.EIS_Script && pItem.m_iScript > 0)
        {
            // Script items need at least vnum1 free backpack slots.
            if (GetEmptyItemCount() < pItem.m_iVNum1)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                return false;
            }
        }

        if (pItem.m_eType == EIsType.EIS_USE_EXP)
        {
            // Experience items target a pet found by its data id, and the pet must stay below the
            // main role's level.
            IcRole petRole = CGameWorld.MainRole().GetServantByDataId((int)iPetDataId);
            if (petRole == null)
            {
                return false;
            }

            int iLevel = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
            int iPetLevel = petRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
            if (iPetLevel >= iLevel)
            {
                IcMessageQueue.PushMessage(Language.Get("LieutenantRanksCannotExceedTheProtagonist"));
                return false;
            }

            // Total experience granted is vnum0 times the use count; iNeedTips is the amount left
            // over after the pet's current level fills.
            int iTipsNum = pItem.m_iVNum0 * iUseCount;
            int iPetLvlExp = 0;
            int iNeedTips = 0;
            iPetLvlExp = CGameWorld.GetRoleManager().GetLevelExe(iPetLevel) - petRole.GetAttr((int)ERoleAttr.ERA_Experience);
            iNeedTips = iTipsNum - iPetLvlExp;
            // A single use that overflows the current level is always accepted.
            if (iNeedTips > 0 && iUseCount == 1)
            {
                return true;
            }
            else
            {
                // Otherwise it spends the leftover on each following level up to the main role's
                // level. Example: pet level 10, main level 12, 50 needed in level 10, and 3 items
                // of 100 gives 250 left over. Level 11 at 100 leaves 150 and level 12 at 100
                // leaves 50, which is still positive, so the use is rejected.
                for (int i = iPetLevel + 1; i < iLevel + 1; i++)
                {
                    int iPetNeedExp = CGameWorld.GetRoleManager().GetLevelExe(i);
                    iNeedTips -= iPetNeedExp;
                    if (iNeedTips <= 0)
                    {
                        return true;
                    }
                }
                if (iNeedTips > 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("LieutenantRanksCannotExceedTheProtagonist"));
                    return false;
                }
            }
        }
        return true;
    }

    public CSkillContainer GetPSkill()
    {
        return m_pSkillpack;
    }

    public eGCError LearnSkill(int skillId)
    {
        return LearnSkill(skillId, 1, 0);
    }

    public void DeleteItemSkill(int skillId)
    {
        if (m_pSkillpack != null) { 
            m_pSkillpack.Remove(skillId);
        }
    }


    /// <summary>
    /// The container's TryLearnSkill must accept the skill before LearnSkill runs. Any failure,
    /// including a missing container, pushes a message and returns egc_NULL.
    /// </summary>
    public eGCError LearnSkill(int skillId, int skillLvl, long iTime = 0)
    {
        bool bSucc = false;
        if (this.m_pSkillpack != null && m_pSkillpack.TryLearnSkill(skillId, skillLvl))
        {
            bSucc = m_pSkillpack.LearnSkill(skillId, skillLvl);

            // iTime is the cooldown left in milliseconds. The start time is backdated by (cooldown
            // - iTime) seconds, so with a 10000 ms cooldown and iTime 4000 it starts 6 s in the
            // past and 4 s remain.
            if (iTime > 0)
            {
                var pSkill = m_pSkillpack.FindSkill(skillId);
                if (pSkill)
                {
                    pSkill.SetCoolDown(pSkill.GetCoolDown(), 0);
                    pSkill.SetSkill_StartTime(Time.time - (pSkill.GetValidAttr((int)eAttrDB.SkillCoolDown) - iTime) / 1000.0f);
                }
            }



        }

        if (!bSucc)
        {
            IcMessageQueue.PushMessage(string.Format("{0} LearnSkill {1} failed.", GetLogName(), skillId));
            return eGCError.egc_NULL;
        }

        return eGCError.egc_SUCCESS;
    }

    public void InitBornSkill()
    {
        // Clears first, then learns every non-zero id in the ordinary, active and passive lists
        // over all ERSKILL_COUNT slots. This is more slots than the three that IsServantSkill
        // checks.
        ClearAllSkill();
        for (int i = 0; i < (int)ERoleSkill.ERSKILL_COUNT; i++)
        {
            AddBornUseSkill(GetOrdinarySkill(i));
            AddBornUseSkill(GetActiveSkill(i));
            AddBornUseSkill(GetPassiveSkill(i));
        }
    }

    private void AddBornUseSkill(int iSkillId)
    {
        if (iSkillId < 1) { return; }
        LearnSkill(iSkillId);
    }


    // 通过这个函数循环 目标身上 buff skill播放特效的时候进行增加目标身上特效
    public virtual void Update()
    {
        LoopBuf();
    }

    /// <summary>
    /// Active buffs, in the order they were added. Every loop walks it backward so RemoveAt does
    /// not skip entries.
    /// </summary>
    private List<IcSkillBufServer> m_loopSkill = new List<IcSkillBufServer>();

    /// <summary>
    /// Hands out the live list, not a copy, so callers' changes affect this creature directly.
    /// </summary>
    public List<IcSkillBufServer> GetBuff()
    {
        return m_loopSkill;
    }

    private void AddBuf(IcSkillBufServer skill)
    {
        if (skill == null) { return; }
        // A buff with a transform type first strips the follow-owner effects of the existing
        // buffs; Init runs before the buff joins the list.
        int iBianshenType = skill.GetAttr((int)eAttrDB.ESA_BIANSHEN_TYPE);
        if (iBianshenType > 0)
        {
            ClearBufSkillFollowOwnerEffect();
        }

        skill.Init();
        m_loopSkill.Add(skill);
    }

    public void AddServerBufSkill(int typeId, int lvl, int remainMilliSeconds, int skillId, int roleState, bool bDelay)
    {
        // Unknown type ids are dropped quietly. The target is null when this creature is not an
        // IcRole.
        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(typeId);
        if (pSkill == null)
        {
            return;
        }

        IcSkillBufServer bufSkill = CGameWorld.GetSkillManager().CreateServerBufSkill(pSkill, lvl);
        if (bufSkill != null)
        {
            bufSkill.m_remainMilliSeconds = remainMilliSeconds;
            bufSkill.m_oId = skillId;
            bufSkill.m_roleState = roleState;
            // The delay is applied only when asked; ReadSeeInfo always passes false.
            if (bDelay)
                bufSkill.m_bufDelayTime = bufSkill.GetDelayTime();

            bufSkill.m_target = this as IcRole;
            AddBuf(bufSkill);
        }
    }

    // 判断某个id技能是否变身技能 
    public IcSkillBufServer FindBianShenBuf()
    {
        //一个状态只会感染一个变身技能
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            IcSkillBufServer target = m_loopSkill[i];
            if (target != null)
            {
                CSkillInfo data = target.m_pAttrInfo;
                if (data != null)
                {
                    long iState = data.m_nAcceptState;
                    if (CUtil.IsBitSet(iState, (long)ERoleState.AcceptState_change))
                    {
                        return target;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Matches on the buff's object id (m_oId), not on its type id; the newest match is returned.
    /// </summary>
    public IcSkillBufServer FindBuf(long iSkillId)
    {
        //传过来的技能id是 m_oId = skillObjectId 
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            IcSkillBufServer target = m_loopSkill[i];
            if (target != null &&  target.m_oId == iSkillId)
            {
                return target;
            }
        }

        return null;
    }

    public IcSkillBufServer FindBufByTypeId(int iTypeId)
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            IcSkillBufServer target = m_loopSkill[i];
            if (target != null && target.m_iTypeId == iTypeId)
            {
                return target;
            }
        }

        return null;
    }

    public void DeleteBuf(long iSkillId)
    {
        // Removes only the newest match, and clears it after taking it out of the list.
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            IcSkillBufServer target = m_loopSkill[i];
            if (target != null && target.m_oId == iSkillId)
            {
                m_loopSkill.RemoveAt(i);
                target.Clear();
                break;
            }
        }
    }

    /// <summary>
    /// Besides clearing every buff, this zeroes the whole state mask, including bits that were not
    /// set by buffs.
    /// </summary>
    public void ClearBuf()
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            IcSkillBufServer target = m_loopSkill[i];
            if (target != null)
            {
                target.Clear();
            }
        }
        m_loopSkill.Clear();

        ClearStateAttr();
    }

    private void ClearBufSkillFollowOwnerEffect()
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            IcSkillBufServer target = m_loopSkill[i];
            if (target != null)
            {
                target.RemoveFollowOwnerEffect(this as IcRole);
            }
        }
    }

    /// <summary>
    /// Drops null entries, removes and then clears buffs that report IsDelete, and updates the
    /// rest.
    /// </summary>
    private void LoopBuf()
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            IcSkillBufServer target = m_loopSkill[i];
            if (target == null)
            {
                m_loopSkill.RemoveAt(i); continue;
            }

            if (target.IsDelete())
            {
                m_loopSkill.RemoveAt(i);

                target.Clear(); continue;
            }

            target.Update();
        }

    }

    public void LogBufDebug(StringBuilder sBuilder)
    {
    }

    public void ClearAttackedMe() { }

    public void ClearHideMoveBuf()
    {
        if (IsStateAttr((long)ERoleState.AcceptState_ClearHideMove))
        {
        }
    }

    public bool GetAlreadyDead()
    {
        return this.m_bAlreadyDead;
    }

    /// <summary>
    /// Needs both the death flag unset and HP above zero.
    /// </summary>
    public bool IsAlive()
    {
        if (this.m_bAlreadyDead) return false;
        if (this.GetAttr((int)ERoleAttr.ERA_HP) <= 0) return false;
        return true;
    }

    public bool IsAttackState()
    {
        // Any one of stop-command, un-attack or stone blocks attacking.
        if (this.IsStateAttr((long)ERoleState.ERS_STOP_COMMAND | (long)ERoleState.ERS_UNATK | (long)ERoleState.ERS_STONE)) return false;
        if (this.IsAlive() == false) return false;
        if (this.m_bServerDead) return false;
        return true;
    }

    /// <summary>
    /// Uses the template's attack mode and move model, which default to attack and movable when
    /// there is no template.
    /// </summary>
    protected bool DoseRoleTypeCanMove()
    {
        if (GetAttackMode() == EAttackModel.EAM_ATTACK_NOMOVE) return false;
        if (GetMoveModel() == EMoveModel.EMoveModel_Unable) return false;
        return true;
    }

    /// <summary>
    /// ReadSeeInfo calls this in the middle of an NPC packet, so overrides must consume exactly
    /// their own fields, or every read after it is misaligned. The base reads nothing.
    /// </summary>
    virtual public void ReadShow(CG_CmdPacket pPacket)
    {
    }

    public bool IsMoveState()
    {
        if (this.DoseRoleTypeCanMove() == false) return false;
        // 眩晕，石化，冰冻
        if (this.IsStateAttr((long)ERoleState.ERS_DARK | (long)ERoleState.ERS_STONE
            | (long)ERoleState.ERS_FROST)) return false;
        if (this.IsAlive() == false) return false;
        if (this.m_bServerDead) return false;
        return true;
    }

    public bool IsSkillState()
    {
        // 冰冻 ，变身
        long mask = (long)ERoleState.ERS_STOP_CMD_SKILL |
            (long)ERoleState.ERS_FROST | (long)ERoleState.ERS_BIANSHEN
            | (long)ERoleState.ERS_UNSKILL;

        // Any one of the masked states blocks skill use.
        if (this.IsStateAttr(mask)) return false;
        if (this.IsAlive() == false) return false;
        if (this.m_bServerDead) return false;
        return true;
    }

    public string guildName
    {
        set
        {
            // Runs only on an actual change. Players refresh the fight role's title; other IcRoles
            // refresh their own.
            if (mGuildName != value)
            {
                mGuildName = value;

                var player = this as IcPlayer;
                if (player != null)
                {
                    var role = CGameWorld.FightRole();
                    if (role != null)
                    {
                        role.UpdateTitle();
                    }
                }
                else
                {
                    var role = this as IcRole;
                    if (role != null)
                    {
                        role.UpdateTitle();
                    }
                }
            }

        }
        get
        {
            return mGuildName;
        }
    }

    /// <summary>
    /// Reads in this fixed order: x and z shorts, a MASTER byte, change flags, an optional
    /// transform id, extra guild flags for non-players, a type-specific block, the state int, then
    /// two buff lists. Each list is a count byte followed by that many entries of short id, byte
    /// level, int remaining ms and int object id. Any change must match the server byte for byte.
    /// </summary>
    public bool ReadSeeInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null) { return false; }

        // 位置信息
        this.m_serverPositionX = pPacket.ReadShort();
        this.m_serverPositionZ = pPacket.ReadShort();
        this.m_initPosition = CGameWorld.GetSceneManager().GetPosition(this.m_serverPositionX, this.m_serverPositionZ);
        if ((this.m_initPosition - Vector3.zero).sqrMagnitude < 1.0f)
        {
        }
        this.m_serverPosition = this.m_initPosition;
        // All destination pairs are reset to the current cell, so no old movement target survives.
        this.m_serverDestinationEndX = this.m_serverPositionX;
        this.m_serverDestinationEndZ = this.m_serverPositionZ;
        this.m_serverDestinationEndXNew = this.m_serverPositionX;
        this.m_serverDestinationEndZNew = this.m_serverPositionZ;

        // 职业、变身
        int iMetier = 0;
        iMetier = pPacket.ReadSByte();
        this.SetAttr((int)ERoleAttr.ERA_MASTER, iMetier);
        int iChangeflags = pPacket.ReadSByte();
        this.m_iChangeType = 0;
        if (CUtil.IsBitSet(iChangeflags, (int)eShowFlag.ShowFlag_TPlayerInfo))
        {
            this.m_iChangeType = pPacket.ReadShort();

            // 判断角色是不是变身
            if (this.m_iChangeType > 0 && this.GetPlayerType() != ERoleType.EROLE_PLAYER)
            {
                IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(this.m_iChangeType);
                if (info != null)
                {
                    this.InitCopyShow(info);
                }
            }
        }

        if (CUtil.IsBitSet(iChangeflags, (int)eShowFlag.ShowFlag_TPetFlag))
        {
            // Set after the transform check but before the branches below, so a flagged pet reads
            // the pet block.
            this.m_PlayerType = ERoleType.EROLE_PET;
        }

        // 判断是怪物, 非玩家发送的变身信息.
        if (this.GetPlayerType() != ERoleType.EROLE_PLAYER)
        {
            int flags = pPacket.ReadSByte();
            if (CUtil.IsBitSet(flags, (int)eShowFlag.ShowFlag_BangPaiID))
            {
                this.m_iGuildId = pPacket.ReadInt();
            }
            if (CUtil.IsBitSet(flags, (int)eShowFlag.ShowFlag_ENEMY_GUILD_ID))
            {
                this.m_iEnemyGuildId = pPacket.ReadInt();
            }
        }

        // 转生
        this.m_iZhuanShuId = 0;
        switch (this.GetPlayerType())
        {
            case ERoleType.EROLE_PET:
                {
                    // MAX_HP is set after CountAttr, so the server value replaces anything the
                    // tables produced.
                    int iLevel = pPacket.ReadShort();
                    this.SetAttr((int)ERoleAttr.ERA_LEVEL, iLevel);
                    this.CountAttr();

                    iMetier = pPacket.ReadInt();
                    this.SetAttr((int)ERoleAttr.ERA_MAX_HP, iMetier);

                    this.guildName = string.Empty;
                    string hostName = pPacket.ReadString();
                    // The host's name is shown as the guild name unless the host is the main role.
                    if (CGameWorld.MainRole().GetName() != hostName)
                    {
                        this.guildName = hostName;
                    }

                    int hostID = pPacket.ReadInt();
                    m_iHostId = hostID;
                }
                break;
            case ERoleType.EROLE_SERVANT:
                break;
            case ERoleType.EROLE_NPC:
                // The heading arrives as a short in degrees around the Y axis.
                int heading = pPacket.ReadShort();
                this.m_initRotation = Quaternion.AngleAxis(heading, Vector3.up);

                if (CUtil.IsBitSet(iChangeflags, (int)eShowFlag.ShowFlag_ZhuanSHu))
                {
                    this.m_iZhuanShuId = pPacket.ReadInt();
                }

                if (CUtil.IsBitSet(iChangeflags, (int)eShowFlag.ShowFlag_CheNian))
                {
                    this.guildName = pPacket.ReadString();
                    this.ReadShow(pPacket);
                }
                if (CUtil.IsBitSet(iChangeflags, (int)eShowFlag.ShowFlag_CheNianBangID))
                {
                    this.guildName = pPacket.ReadString();
                }
                // Which strings follow depends on the template's attack mode, so the template must
                // be set before this packet is read.
                switch (this.GetAttackMode())
                {
                    case EAttackModel.EAM_XINYANG_JUDIAN:
                        this.guildName = pPacket.ReadString();
                        this.m_name = string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), this.guildName);
                        this.m_iGuildId = pPacket.ReadInt();
                        break;
                    case EAttackModel.EAM_TASK:
                        this.guildName = pPacket.ReadString();
                        break;
                    case EAttackModel.EAM_LIUYAN:
                    case EAttackModel.EAM_GUILD_QIZHI:
                    case EAttackModel.EAM_UNION_DOOR:
                        this.guildName = pPacket.ReadString();
                        break;
                }

                break;
            case ERoleType.EROLE_BOSS:
                this.ReadBossSeeInfo(pPacket);
                break;
        }

        // 技能 状态 buff
        this.m_StateAttr = pPacket.ReadInt();

        int dcount = pPacket.ReadSByte();
        for (int i = 0; i < dcount; i++)
        {
            int id = pPacket.ReadShort();
            int lvl = pPacket.ReadSByte();
            int remainMillSec = pPacket.ReadInt();
            int skillId = pPacket.ReadInt();
            this.AddServerBufSkill(id, lvl, remainMillSec, skillId, (int)this.m_StateAttr, false);
        }

        // The second list has the same layout as the first and feeds the same buff list.
        dcount = pPacket.ReadSByte();
        for (int i = 0; i < dcount; i++)
        {
            int id = pPacket.ReadShort();
            int lvl = pPacket.ReadSByte();
            int remainMillSec = pPacket.ReadInt();
            int skillId = pPacket.ReadInt();
            this.AddServerBufSkill(id, lvl, remainMillSec, skillId, (int)this.m_StateAttr, false);
        }

        return true;
    }

    private bool ReadBossSeeInfo(CG_CmdPacket pPacket)
    {
        // Only type ids 1501 to 1600 carry level, max HP and name here; for every other boss
        // nothing is read.
        if (this.m_iTypeId >= 1501 && this.m_iTypeId <= 1600)
        {
            int iLevel = pPacket.ReadShort();
            this.SetAttr((int)ERoleAttr.ERA_LEVEL, iLevel);
            this.CountAttr();

            int iHp = pPacket.ReadInt();
            this.SetAttr((int)ERoleAttr.ERA_MAX_HP, iHp);
            this.m_name = pPacket.ReadString();
        }

        return true;
    }

    public bool ReadLookInfo(CG_CmdPacket pPacket)
    {

        SetAttr((int)ERoleAttr.ERA_LEVEL, pPacket.ReadShort());
        m_name = pPacket.ReadString();
        // Writes a static field, so the last look-info packet sets it for all instances.
        IcRoleEquipModel.m_ilvl = GetAttr((int)ERoleAttr.ERA_LEVEL);
        SetAttr((int)ERoleAttr.ERA_QUALITY, pPacket.ReadSByte());

        SetAttr((int)ERoleAttr.ERA_STAR, pPacket.ReadSByte());

        return true;
    }

    /// <summary>
    /// Reads exp, level, quality, star and sprite first, because CountAttr needs them. HP is read
    /// after CountAttr, so the server value stands.
    /// </summary>
    public bool ReadServantAddInfo(CG_CmdPacket pPacket, bool bReconnect)
    {
        if (pPacket == null) { return false; }

        int iTmp = 0;
        iTmp = pPacket.ReadInt();
        SetAttr((int)ERoleAttr.ERA_Experience, iTmp);
        iTmp = pPacket.ReadShort();
        SetAttr((int)ERoleAttr.ERA_LEVEL, iTmp);
        iTmp = pPacket.ReadShort();
        SetAttr((int)ERoleAttr.ERA_QUALITY, iTmp);
        iTmp = pPacket.ReadShort();
        SetAttr((int)ERoleAttr.ERA_STAR, iTmp);
        iTmp = pPacket.ReadShort();
        SetAttr((int)ERoleAttr.ERA_SPRITE, iTmp);
        CountAttr();

        iTmp = pPacket.ReadInt();
        this.SetAttr((int)ERoleAttr.ERA_HP, iTmp);

        iTmp = pPacket.ReadByte();
        SetAttr((int)ERoleAttr.ERA_ACTIVITY, iTmp);

        // Creates no backpack or warehouse for servants.
        InitContainer(false, false);

        //清除技能 重新登入不需要清除技能
        if (!bReconnect)
            this.ClearAllSkill();

        int iSkillNum = (int)ERoleSkill.ERSKILL_COUNT;
        // All ERSKILL_COUNT id and level pairs are always read, to keep the packet aligned, but on
        // reconnect they are not learned again.
        for (int i = 0; i < iSkillNum; i++)
        {
            int iSkillId = pPacket.ReadShort();
            int iLevel = pPacket.ReadSByte();
            //重新登录不需要发送学习技能信息
            if (iSkillId != 0 && !bReconnect) { LearnSkill(iSkillId, iLevel); }
        }

        // The equipment block comes last and is read only when an equipment box exists.
        if (this.m_pEquipment != null) { this.m_pEquipment.ReadServantEquipInfo(pPacket, bReconnect); }


        return true;
    }

    public EEquipPart GetItemUsePort(CIsObject pObj)
    {
        if (this.m_pEquipment != null)
            return this.m_pEquipment.GetItemUsePort(pObj);

        return EEquipPart.EEP_NULL;
    }

    /// <summary>
    /// Predicts HP after the pending events without changing any state: it clamps at the effective
    /// max and stops at 0. With HP 50, max 100 and events +70, -200, +30, the result goes 100, then
    /// -100, clamped to 0, and the fold stops there.
    /// </summary>
    public int TryShowDamage()
    {
        int iHp = GetAttr((int)ERoleAttr.ERA_HP);
        int iMaxHp = GetValidAttr((int)ERoleAttr.ERA_MAX_HP);
        for (int i = 0; i < m_hpEvents.Count; i++)
        {
            IcHpEvent evt = m_hpEvents[i];
            if (evt != null)
            {
                int iDamage = evt.num;
                iHp += iDamage;
                if (iHp > iMaxHp)
                {
                    iHp = iMaxHp;
                }
                else if (iHp <= 0)
                {
                    iHp = 0;
                    break;
                }
            }
        }

        return iHp;
    }

    public bool ReadSnapShot(CG_CmdPacket pPacket)
    {
        if (pPacket == null) { return false; }

        int iTmp = pPacket.ReadInt();
        SetAttr((int)ERoleAttr.ERA_HP, iTmp);
        int flags = pPacket.ReadSByte();
        // Speed, attack speed and max HP are written to the temporary array, so GetValidAttr adds
        // them to the base values.
        if (CUtil.IsBitSet(flags, (int)eSpriteSnapShotFlag.SpriteSnapShotFlag_sSpeed))
        {
            iTmp = pPacket.ReadShort();
            SetTmpAttr((int)ERoleAttr.ERA_SPEED, iTmp);
        }

        if (CUtil.IsBitSet(flags, (int)eSpriteSnapShotFlag.SpriteSnapShotFlag_sAttackSpeed))
        {
            iTmp = pPacket.ReadShort();
            SetTmpAttr((int)ERoleAttr.ERA_ATTACK_SPEED, iTmp);
        }

        if (CUtil.IsBitSet(flags, (int)eSpriteSnapShotFlag.SpriteSnapShotFlag_sMaxHp))
        {
            iTmp = pPacket.ReadInt();
            SetTmpAttr((int)ERoleAttr.ERA_MAX_HP, iTmp);
        }

        if (CUtil.IsBitSet(flags, (int)eSpriteSnapShotFlag.SpriteSnapShotFlag_sTarget))
        {
            m_enemyIdNew = pPacket.ReadInt();
        }
        // The current cell and the New destination are always present after the optional fields.
        this.m_serverPositionX = pPacket.ReadShort();
        this.m_serverPositionZ = pPacket.ReadShort();
        this.m_serverDestinationEndXNew = pPacket.ReadShort();
        this.m_serverDestinationEndZNew = pPacket.ReadShort();
        return true;
    }
    #region AI
    virtual public bool IsControlledByAI()
    {
        return this.m_bControlledByAI;
    }
    public void SetControlledByAI(bool bControlledByAI)
    {
        this.m_bControlledByAI = bControlledByAI;
    }

    public float GetActualSpeed()
    {
        // Speed is stored in hundredths. An effective 450 gives 4.5, times a rate of 1.2 gives
        // 5.4, plus m_extraSpeed.
        float v = GetValidAttr((int)ERoleAttr.ERA_SPEED) / 100.0f;
        return v * m_roleSpeedRate + m_extraSpeed;
    }
    public float GetSpeed()
    {
        float v = GetValidAttr((int)ERoleAttr.ERA_SPEED) / 100.0f;
        return v * m_roleSpeedRate;
    }

    public void AddSpeedBase(float diff)
    {
        // Inverse of the hundredths scaling, truncated toward zero, so 0.257 adds 25.
        AddTmpAttr((int)ERoleAttr.ERA_SPEED, (int)(diff * 100));
    }

    public float GetTurningSpeedRun()
    {
        float fTime = 12; //目前跑步默认为每秒转12圈
        if (GetRoleShowData() != null)
        {
            // A run turn time t gives 1/t turns per second, for example 0.25 gives 4. A zero or
            // negative time keeps the default 12, and the result is scaled by the speed rate.
            float time = GetRoleShowData().runTurnTime;
            if (time > 0)
            {
                fTime = 1.0f / time;
            }
        }
        fTime *= this.m_roleSpeedRate;
        return fTime;
    }

    public float GetTurningTimeAttack()
    {
        float fTime = 0.05f; //目前默认为每帧转动
        if (GetRoleShowData() != null)
        {
            // The show-data value is used even when it is zero, and a higher speed rate makes the
            // time longer.
            fTime = GetRoleShowData().attackTurnTime;
        }

        fTime *= this.m_roleSpeedRate;
        return fTime;
    }

    public float GetAttackSpeed()
    {
        float v = (float)1.0f;
        if (GetRoleShowData() != null)
        {
            v = GetRoleShowData().animationSpeedRate;
        }

        return v;
    }

    /// <summary>
    /// With no skill, the ATTACKRANGE attribute is in hundredths, so 250 gives 2.5; a skill
    /// supplies its own range.
    /// </summary>
    public float GetAttackRange(CBaseSkill pSkill)
    {
        float ret = 0;
        if (pSkill == null)
        {
            ret = ((float)GetValidAttr((int)ERoleAttr.ERA_ATTACKRANGE)) / 100;
        }
        else
        {
            ret = pSkill.GetAttackRange();
        }
        return ret;
    }

    // 角色的默认动画速度 目前是通过ui的动画曲线 获取
    public float GetDefaultAnimationSpeed()
    {
        float v = 1;
        if (GetRoleShowData() != null)
        {
            v = GetRoleShowData().animationSpeedRate;
        }
        return v;
    }
    #endregion

    public void WriteChatInfo(CG_CmdPacket cmd)
    {
        // Writes only a build byte of 1 and the id truncated to an int.
        cmd.WriteByte(1);// build num
        cmd.WriteInt((int)m_iId);
    }
    /// <summary>
    /// Layout is id int, data id int, type short, name, then ERA_COUNT interleaved pairs of base
    /// and temporary ints, and finally the state int.
    /// </summary>
    public bool ReadChatInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null) { return false; }
        m_iId = pPacket.ReadInt();
        this.m_iDataId = pPacket.ReadInt();
        this.m_iTypeId = pPacket.ReadShort();
        this.m_name = pPacket.ReadString();
        for (int i = 0; i < (int)ERoleAttr.ERA_COUNT; i++)
        {
            int v1 = pPacket.ReadInt();
            int v2 = pPacket.ReadInt();
            this.SetAttr(i, v1);
            this.SetTmpAttr(i, v2);
        }
        m_StateAttr = pPacket.ReadInt();
        return true;
    }

    /// <summary>
    /// Adds effective value times weight / 10 for each attribute whose weight and value are both
    /// positive, using integer division per attribute, then adds the skill container's score. A
    /// value of 1000 with weight 3 adds 300.
    /// </summary>
    public int GetZhanLi()
    {
        int vTotal = 0;
        int vSub = 0;
        for (int i = 0; i < (int)ERoleAttr.ERA_COUNT; i++)
        {
            if (CRoleManager.g_oZhanLiFen[i] > 0)
            {
                vSub = GetValidAttr(i);
                if (vSub > 0)
                {
                    int v = vSub * CRoleManager.g_oZhanLiFen[i] / 10;
                    vTotal += v;
                }
            }
        }

        if (this.m_pSkillpack != null)
        {
            vSub = this.m_pSkillpack.GetZhanLi();
            vTotal += vSub;
        }

        return vTotal;
    }

    public bool IsControllSkillImm()
    {
        // Bosses and elite monsters count as immune; CanBeBeatBack is the exact complement.
        if (GetPlayerType() == ERoleType.EROLE_BOSS || GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE)
        {
            return true;
        }
        return false;
    }

    public bool IsHaveItem()
    {
        if (m_pEquipment == null) { return false; }

        // Any filled equipment slot counts.
        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            if (m_pEquipment.m_PetItem[i] != null) { return true; }
        }

        return false;
    }

    /// <summary>
    /// True when an equipped item, or a backpack item whose type sorts below EIS_Script, has raw
    /// data attribute 1 above zero.
    /// </summary>
    public bool IsStrengthItem()
    {
        if (m_pEquipment == null) { return false; }
        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            if (m_pEquipment.m_PetItem[i] != null && m_pEquipment.m_PetItem[i].QueryData() != null
                && m_pEquipment.m_PetItem[i].QueryData().GetAttr(1) > 0)
            {
                return true;
            }
        }

        CIsContainer pRoleBack = GetBackPack();
        if (pRoleBack == null) {return false;}

        foreach (CIsObject pItemObject in pRoleBack.m_oCon.Values)
        {
            if (pItemObject != null && pItemObject.QueryItem() != null
                && pItemObject.QueryData() != null)
            {
                if (pItemObject.QueryItem().m_eType >= EIsType.EIS_Script)
                {
                    continue;
                }

                if (pItemObject.QueryData().GetAttr(1) > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns "(have/need)" coloured green when enough is held and red otherwise, for example
    /// "(3/5)" in red. Ids or amounts below 1 give an empty string, and a backpack must exist.
    /// </summary>
    public string GetItemNeedInfo(int iItemId, int iNeedNum = 1)
    {
        if (iItemId < 1 || iNeedNum < 1) { return string.Empty; }
        int iMatNum = GetBackPack().Count(iItemId);
        string sPickInfo = string.Format("({0}/{1})", iMatNum, iNeedNum);
        if (iMatNum >= iNeedNum)
        {
            return IcColorDB.GetColorFormatStr(IcColorDB.green, sPickInfo);
        }
        else
        {
            return IcColorDB.GetColorFormatStr(IcColorDB.red, sPickInfo);
        }
    }

    /// <summary>
    /// Sends the key-pass message with the SYSTEM instance byte and iNum.
    /// </summary>
    public void SendYinDaoData(int iNum)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)MSG.MSG_KEYPASS);
                pPacket.WriteByte((sbyte)KeyPassInstance.SYSTEM);
                pPacket.WriteInt(iNum);
                pNet.Send(pPacket);
            }
        }
    }

    public ERoleType GetPlayerType()
    {
        return m_PlayerType;
    }
    public void SetPlayerType(ERoleType type)
    {
        this.m_PlayerType = type;
    }

    public IcRoleShowData GetRoleShowData()
    {
        return m_roleShowData;
    }

    public IcRoleShowData GetModelShowData()
    {
        return m_modelShowData;
    }

    public int GetFootStep()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetFootStep();
        }
        return 0;
    }

    public IcRoleInfo GetRoleInfo()
    {
        return m_roleInfo;
    }

    // 属性 活动性
    public void InitCopyShow(IcRoleInfo info)
    {
        if (info == null) { return; }
        //只需要动作和模型数据
        m_roleShowData = info.GetRoleShowData();
        m_modelShowData = info.GetModelShowData();
        m_name = info.GetName();
    }

    /// <summary>
    /// Takes the template's type, player type, name and show data, and overwrites both attribute
    /// arrays wholesale. The born type id is reset to the type id.
    /// </summary>
    public bool Init(IcRoleInfo info)
    {
        if (info == null) { return false; }

        this.m_roleInfo = info;

        m_iTypeId = info.GetTypeId();
        m_iBornTypeId = m_iTypeId;
        m_PlayerType = info.GetPlayerType();
        m_name = info.GetName();

        m_roleShowData = info.GetRoleShowData();
        m_modelShowData = info.GetModelShowData();

        Buffer.BlockCopy(info.GetAttr(), 0, this.m_attr, 0, (int)ERoleAttr.ERA_COUNT * 4);
        Buffer.BlockCopy(info.GetTmpAttr(), 0, this.m_tmpAttr, 0, (int)ERoleAttr.ERA_COUNT * 4);

        return true;
    }

    // 属性 活动性
    public bool Init(int iRoleType)
    {
        // Looks the template up by type id and returns false when it is unknown.
        IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(iRoleType);
        if (info == null) { return false; }
        return Init(info);
    }

    public bool InitRoleSkill()
    {
        if (this.m_roleInfo == null) { return false; }
        this.InitBornSkill();
        return true;
    }

    public int GetTypeId()
    {
        return this.m_iTypeId;
    }

    /// <summary>
    /// The sign of the task id sets the rule. 0 means always visible. A negative id hides the
    /// creature until that task is in the history; a positive id hides it once the task is in the
    /// history.
    /// </summary>
    public bool GetNoSeeByTask()
    {
        int iTaskId = this.GetNoSeetaskId();
        if (iTaskId == 0) { return false; }

        if (iTaskId < 0)
        {
            iTaskId = -iTaskId;
            // 任务接了 但没做过才不显示
            if (CGameWorld.GetTaskManager().IsTaskHistory(iTaskId)) { return false; }
            return true;
        }

        // 任务做过了才不显示
        return CGameWorld.GetTaskManager().IsTaskHistory(iTaskId);
    }

    public int GetNoSeetaskId()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetNoSeetaskId();
        }
        return 0;
    }

    public string GetTopInfo()
    {
        return string.Empty;
    }

    public int GetDialogAudio()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetDialogAudio();
        }
        return 0;
    }

    /// <summary>
    /// Like the getters that follow, forwards to the template and falls back to a fixed default
    /// when there is none; here the default is EAM_ATTACK.
    /// </summary>
    public EAttackModel GetAttackMode()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetAttackMode();
        }
        return EAttackModel.EAM_ATTACK;
    }

    public EBeatenModel GetBeatenModel()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetBeatenModel();
        }
        return EBeatenModel.EBeatenModel_OK;
    }

    public EMoveModel GetMoveModel()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetMoveModel();
        }
        return EMoveModel.EMoveModel_Able;
    }

    public int GetTeShuNum()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.m_iDemoId;
        }
        return 0;
    }

    public int GetStateEffectId()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetStateEffectId();
        }

        return 0;
    }

    public int GetCommandOnDead()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetCommandOnDead();
        }
        return 0;
    }

    public float GetDelayTime()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetDelayTime();
        }
        return 0f;
    }

    public float GetClimbSpeed()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetClimbSpeed();
        }
        return 0f;
    }

    public int GetPathId()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetPathId();
        }
        return 0;
    }

    public int GetAccumulationSkillInterval()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetAccumulationSkillInterval();
        }
        return 0;
    }

    /// <summary>
    /// The fallback is -1, unlike the 0 most neighbouring getters return.
    /// </summary>
    public int GetMonlvlIndex()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetMonlvlIndex();
        }
        return -1;
    }

    public string GetDesc()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetDesc();
        }
        return string.Empty;
    }

    public int getHpSliderNum()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.getHpSliderNum();
        }
        return 0;
    }

    public bool IsNpcDoType(int itype)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsNpcDoType(itype);
        }
        return false;
    }

    public int GetBornType()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetBornType();
        }
        return 0;
    }

    public int GetDieType()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetDieType();
        }
        return 0;
    }

    /// <summary>
    /// Falls back to 5 when there is no template.
    /// </summary>
    public float GetReliveTime()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetReliveTime();
        }
        return 5;
    }

    public int GetOrdinarySkill(int idx)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetOrdinarySkill(idx);
        }
        return 0;
    }

    public int GetActiveSkill(int idx)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetActiveSkill(idx);
        }
        return 0;
    }

    public int GetPassiveSkill(int idx)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetPassiveSkill(idx);
        }
        return 0;
    }

    public bool GetMagicDamage()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetMagicDamage();
        }
        return false;
    }

    public float GetFov()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetFov();
        }
        return 0;
    }

    public bool IsMonster(bool collectIncluded = true)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsMonster(collectIncluded);
        }
        return false;
    }

    public bool IsTrap()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsTrap();
        }
        return false;
    }

    public bool IsPathNpc()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsPathNpc();
        }
        return false;
    }

    public bool IsJianXian()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsJianXian();
        }
        return false;
    }

    public bool IsPlayerOrServant()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsPlayerOrServant();
        }
        return false;
    }

    public bool IsPlayer()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsPlayer();
        }
        return false;
    }

    public stRoleEffectData GetStaticEffectData()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetStaticEffectData();
        }

        return null;
    }

    public void GetRelativeResourcePath(out string dir, out string name)
    {
        // Both outputs are empty unless show data with a model exists.
        dir = string.Empty;
        name = string.Empty;
        if (m_roleShowData != null && m_roleShowData.model != null)
        {
            dir = m_roleShowData.model.path;
            name = m_roleShowData.model.modelName;
        }
    }

    //判断是否是玩家attr
    public bool IsCheckAttr(int v, int index)
    {
        int value = this.GetAttr(index);
        return (v & value) > 0;
    }

    public int GetShowQuality()
    {
        return GetAttr((int)ERoleAttr.ERA_QUALITY);
    }

    public int GetVipLv()
    {
        return m_iVipLvl;
    }

    public virtual void ChangeAppearance(int roleTypeId)
    {

    }

    public bool CanBeBeatBack()
    {
        if(GetPlayerType() != ERoleType.EROLE_BOSS && GetPlayerType() != ERoleType.EROLE_MONSTER_ELITE)
        {
            return true;
        }
        return false;
    }

    //玩家卡牌阵营ID
    private int m_iPkState;
    public void SetPkState(int v)
    {
        m_iPkState = v;
    }
    public int GetPkState()
    {
        return m_iPkState;
    }

    public string GetChengHaoSpriteDi()
    {
        // Builds a sprite name from the star attribute; a star of 3 gives "chibang_3".
        return "chibang_" + GetAttr((int)ERoleAttr.ERA_STAR);
    }

    public string GetChenHaoSpriteName()
    {
        // Combines metier and star, so metier 2 and star 3 give "hao2_3".
        return "hao" + GetAttr((int)ERoleAttr.ERA_METIER) + "_" + GetAttr((int)ERoleAttr.ERA_STAR);
    }

    public string GetChengHaoSpriteDi(int star)
    {
        return "chibang_" + star;
    }

    public string GetChenHaoSpriteName(int metier, int star)
    {
        return "hao" + metier + "_" + star;
    }

    //CBaseCreature role is null or no, the method performance better
    public static implicit operator bool(CBaseCreature role)
    {
        // Reference null check only; it is what lets `if (!role)` work on this type.
        if (role == null)
        {
            return false;
        }
        return true;
    }

}
