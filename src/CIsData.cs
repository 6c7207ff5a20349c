/*
 * Holds the state of one item instance: an array of numeric attributes indexed by EAttrType, plus
 * up to EEA_COUNT extra attribute entries in m_endAttr, of which only the first m_iCountEndAttr
 * are live. ReadDataInfo (a compact, flag-driven layout) and ReadDBData (a fixed layout) fill this
 * state from packets and add each extra entry through AddEndAttr, which looks up its definition in
 * the item manager. The level-based helpers iMaxEwai, GetAttrNumTow and GetZhanLiToLvl read
 * EAT_Lvl. UpEndAttr and DownEndAttr move each live entry by one level step.
 */
using UnityEngine;
using System;

public class CIsData
{
    public int m_iID;
    public long m_HostId;
    public int m_iDataId;
    /// <summary>
    /// Set from the packet's binding flag or short; any positive value makes IsJiaoYi return false.
    /// </summary>
    private int m_cBangState;

    /// <summary>
    /// Bit flags in the first byte read by ReadDataInfo; a set bit means the matching optional
    /// field is in the packet. The fields are read in the fixed order of ReadDataInfo, not in bit
    /// order.
    /// </summary>
    public const int ItemInfo_BASE_BangDing = 0x01;
    public const int ItemInfo_BASE_Life = 0x02;
    public const int ItemInfo_BASE_END_ATTR = 0x04;
    public const int ItemInfo_BASE_Exp = 0x08;
    public const int ItemInfo_BASE_LEVEL = 0x10;
    public const int ItemInfo_BASE_MingKe = 0x20;
    public const int ItemInfo_BASE_TaoZhuang = 0x40;

    /// <summary>
    /// Indexed by EAttrType values. Copy block-copies exactly EATTR_DATA_ATTR_COUNT ints, so both
    /// arrays must keep this length.
    /// </summary>
    public int[]	m_attr = new int[(int)EAttrType.EATTR_DATA_ATTR_COUNT];
    /// <summary>
    /// Count of live entries at the front of m_endAttr; slots past it are allocated but ignored by
    /// every loop here.
    /// </summary>
    public byte		m_iCountEndAttr;
    public CIsAttrData[] m_endAttr;
    public int		m_iEquidIn;
    public bool	    m_bBaseAttr;
    public short    m_iLife;
    public short    m_iMingKeNum;
    public int      m_iBangId;

    public int m_iState;

    public CIsData(){
        // Every slot is allocated up front so AddEndAttr can fill m_endAttr[count] in place;
        // ClearEndAttr reuses the slots instead of reallocating them.
        m_endAttr = new CIsAttrData[(int)EQUIP_END_ATTRS.EEA_COUNT];
        for (int i = 0; i < (int)EQUIP_END_ATTRS.EEA_COUNT; i++){
            m_endAttr[i] = new CIsAttrData();
        }
    }

    /// <summary>
    /// No bounds check, so an idx outside the array throws IndexOutOfRangeException.
    /// </summary>
    public int GetAttr(int idx)
    {
        return m_attr[idx];
    }

    public void SetAttr(int idx, int value)
    {
        m_attr[idx] = value;
    }

    public void AddAttr(int idx, int add)
    {
        m_attr[idx] += add;
    }

    public int GetAttrSum()
    {
        // Returns the unenhanced base pair only; GetAttrNumTow adds the enhancement on top.
        return GetAttr((int)EAttrType.EAT_NumMax) + GetAttr((int)EAttrType.EAT_MaxNum);
    }

    /// <summary>
    /// Counts live entries whose id is negative.
    /// </summary>
    public int GetBaoNum()
    {
        int iBao = 0;
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            if (m_endAttr[i].m_iId < 0) ++iBao;
        }
        return iBao;
    }

    /// <summary>
    /// Counts live entries with a non-negative id other than 4121; iMaxEwai uses this as its base
    /// count.
    /// </summary>
    private int iStartNum()
    {
        int iStart = 0;
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            if (m_endAttr[i].m_iId >= 0 && m_endAttr[i].m_iId != 4121) ++iStart;
        }
        return iStart;
    }

    /// <summary>
    /// True when any live entry is an EAI_Block entry, or when there are fewer entries than the
    /// level cap from iMaxEwai.
    /// </summary>
    public bool IsAddBlockNew()
    {
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            if (m_endAttr[i].m_eAttrInfo == EAttrInfo.EAI_Block) return true;
        }
        int iSum = iMaxEwai();
        if (m_iCountEndAttr < iSum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds 0 to 3 to the starting count by level band and caps the result at 6. For example, level
    /// 16 with 3 starting entries gives 3+2=5, and level 20 with 4 gives 7, which is clamped to 6.
    /// Negative levels fall in the first band.
    /// </summary>
    public int iMaxEwai()
    {
        int iLvl = GetAttr((int)EAttrType.EAT_Lvl);
        int iSum = 0;
        int iStart = iStartNum();
        if (iLvl < 10)
        {
            iSum = iStart;
        }
        else if (iLvl >= 10 && iLvl < 15)
        {
            iSum = iStart + 1;
        }
        else if (iLvl >= 15 && iLvl < 18)
        {
            iSum = iStart + 2;
        }
        else if(iLvl >= 18)
        {
            iSum = iStart + 3;
        }
        if (iSum >= 6)
        {
            iSum = 6;
        }
        return iSum;
    }

    /// <summary>
    /// Both outputs always get the base values, even when the method returns false. It returns true
    /// only when an enhancement row was found and added. Weapon and ride look up a per-item table
    /// and need Lvl in 1..EEL_Max; other types look up a per-type table and only need Lvl &gt; 0.
    /// </summary>
    public bool GetAttrNumTow(out int iNum1, out int iNum2, CIsItem pItem)
    {
        iNum1 = GetAttr((int)EAttrType.EAT_NumMax);
        iNum2 = GetAttr((int)EAttrType.EAT_MaxNum);
        if (pItem == null) return false;
        int Lvl = GetAttr((int)EAttrType.EAT_Lvl);
        if (pItem.m_eType == EIsType.EIS_Weapon || pItem.m_eType == EIsType.EIS_Ride)
        {
            if (Lvl > 0 && Lvl <= (int)EEquipLvl.EEL_Max)
            {
                stNewEnhanceInfo pEhan = CGameWorld.GetItemManager().GetNewEnhanceInfo((int)pItem.m_eType, pItem.m_iItemID);
                if (pEhan != null)
                {
                    // The table is zero-based, so level 1 reads m_iValue[0].
                    --Lvl;
                    iNum1 += pEhan.m_iValue[Lvl];
                    iNum2 += pEhan.m_iValue[Lvl];
                    return true;
                }
            }
        }
        else
        {
            if (Lvl > 0)
            {
                stFangEnhanceInfo pEhan = CGameWorld.GetItemManager().GetFangEnhanceInfo((int)pItem.m_eType);
                if (pEhan != null)
                {
                    --Lvl;
                    iNum1 += pEhan.m_iValue[Lvl];
                    iNum2 += pEhan.m_iValue[Lvl];
                    return true;
                }
            }
        }
        return false;
    }

    public int GetEnhanceSum()
    {
        return 0;
    }

    public bool AddEndAttr(int num, CIsObjectAttr tmp)
    {
        return AddEndAttr(num, tmp, 0);
    }

    /// <summary>
    /// Writes into slot m_iCountEndAttr. The count grows only when that slot's SetAttr accepts the
    /// data, so a rejected entry leaves the slot free for the next call. Returns false when all
    /// EEA_COUNT slots are live.
    /// </summary>
    public bool AddEndAttr(int num, CIsObjectAttr tmp, short iId)
    {
        if (m_iCountEndAttr >= (int)EQUIP_END_ATTRS.EEA_COUNT || tmp == null) return false;
        if (m_endAttr[m_iCountEndAttr] != null && m_endAttr[m_iCountEndAttr].SetAttr(num, tmp, iId))
        {
            m_iCountEndAttr++;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds one level's growth, m_iAddUpNum, to each live entry that has a positive id and a
    /// definition. Callers call it once per level gained.
    /// </summary>
    public void UpEndAttr()
    {
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            if (m_endAttr[i].m_iId > 0 && m_endAttr[i].m_pAttr != null)
            {
                m_endAttr[i].m_iValid += m_endAttr[i].m_pAttr.m_iAddUpNum;
            }
        }
    }

    /// <summary>
    /// Reverse of UpEndAttr, clamped at zero, so a down then up is not always a round trip. For
    /// example, value 3 with step 5 goes down to 0 and back up to 5.
    /// </summary>
    public void DownEndAttr()
    {
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            if (m_endAttr[i].m_iId > 0 && m_endAttr[i].m_pAttr != null)
            {
                m_endAttr[i].m_iValid -= m_endAttr[i].m_pAttr.m_iAddUpNum;
                if (m_endAttr[i].m_iValid < 0)
                {
                    m_endAttr[i].m_iValid = 0;
                }
            }
        }
    }

    /// <summary>
    /// Replaces an entry in place when iIndex &lt; count and appends when iIndex == count; an index
    /// past the count is refused. For example, with count 2, index 2 appends and index 3 returns
    /// false.
    /// </summary>
    public bool SetEndAttr(int iIndex, int num, CIsObjectAttr tmp)
    {
        if (iIndex < 0 || iIndex >= m_endAttr.Length || tmp == null) return false;
        if (m_iCountEndAttr < iIndex) return false;
        if (iIndex == m_iCountEndAttr)
        {
            return AddEndAttr(num, tmp, 0);
        }
        else
        {
            if (m_endAttr[iIndex].SetAttr(num, tmp, 0) == true)
            {
                return true;
            }
        }
        return false;
    }

    public void Clear()
    {
        ClearEndAttr();
    }

    /// <summary>
    /// Resets only the live entries, then sets the count to zero; the slots stay allocated.
    /// </summary>
    public void ClearEndAttr()
    {
        for (int i = 0; i < m_iCountEndAttr; i++)
        {
            m_endAttr[i].Clear();
        }
        m_iCountEndAttr = 0;
    }

    public void ReadRideSkill(CG_CmdPacket cmd)
    {
        int skillCount = cmd.ReadSByte();

        for (int i = 0; i < skillCount; ++i)
        {
            short iSId = cmd.ReadShort();
            CIsObjectAttr pSkill = CGameWorld.GetItemManager().FindObjectAttr(iSId);
            if (pSkill == null)
            {
                continue;
            }
        }
    }

    public bool IsJiaoYi()
    {
        if (m_cBangState > 0) return false;
        return true;
    }

    public void SetBangDing(int iState)
    {
        m_cBangState = iState;
    }

    /// <summary>
    /// Copies the attribute array, host, id and the live extra entries into this object's own
    /// slots. Binding, state, m_iDataId and m_iMingKeNum are not copied.
    /// </summary>
    public void Copy(CIsData pData)
    {
        if (pData == null) return;

        Buffer.BlockCopy(pData.m_attr, 0, m_attr, 0, sizeof(int) * (int)EAttrType.EATTR_DATA_ATTR_COUNT);
        m_HostId = pData.m_HostId;
        m_iID = pData.m_iID;
        m_iCountEndAttr = pData.m_iCountEndAttr;
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            m_endAttr[i].Copy(pData.m_endAttr[i]);
        }
    }

    /// <summary>
    /// Clears first, then reads in this order: flag byte; optional shorts for level, enhance (Life
    /// bit), set id (TaoZhuang bit) and growth (Exp bit); optional m_iMingKeNum; optional sbyte
    /// entry count; a star sbyte that is always present; type-dependent shorts; then (id, value)
    /// pairs. A field that is absent is stored as 0. The read order must match the sender byte for
    /// byte.
    /// </summary>
    public bool ReadDataInfo(CG_CmdPacket cmd, EIsType type)
    {
        Clear();
        short sValue = 0;
        m_cBangState = 0;
        int data = cmd.ReadSByte();
        if ((ItemInfo_BASE_BangDing & data) > 0)
        {
            m_cBangState = 1;
        }

        if ((ItemInfo_BASE_LEVEL & data) > 0)
        {
            sValue = cmd.ReadShort();
        }
        SetAttr((int)EAttrType.EAT_Lvl, sValue);

        sValue = 0;
        if ((ItemInfo_BASE_Life & data) > 0)
        {
            sValue = cmd.ReadShort();
        }
        SetAttr((int)EAttrType.EATTR_Enhance, sValue);
        sValue = 0;

        if ((ItemInfo_BASE_TaoZhuang & data) > 0)
        {
            sValue = cmd.ReadShort();
        }
        SetAttr((int)EAttrType.EAT_TwinId, sValue);

        sValue = 0;
        if ((ItemInfo_BASE_Exp & data) > 0)
        {
            sValue = cmd.ReadShort();
        }
        SetAttr((int)EAttrType.EAT_ChengZhangLvl, sValue);

        sValue = 0;
        m_iMingKeNum = 0;
        if ((ItemInfo_BASE_MingKe & data) > 0)
        {
            m_iMingKeNum = cmd.ReadShort();
        }

        sbyte iCountEndAttr = 0;
        if ((ItemInfo_BASE_END_ATTR & data) > 0)
        {
            iCountEndAttr = cmd.ReadSByte();
        }

        sbyte numMyself = 0;
        numMyself = cmd.ReadSByte();
        SetAttr((int)EAttrType.EAT_Star, numMyself);

        // Types below EIS_TaoZhuang, and EIS_BaoMap, read every index from EAT_NumMax to
        // EAT_MaxNum inclusive. EAT_Num defaults to 1 and only weapons send it. Other types send
        // EAT_Num, and EIS_MON_PIC also sends EAT_NumMax.
        if ((int)type < (int)EIsType.EIS_TaoZhuang || type == EIsType.EIS_BaoMap)
        {
            SetAttr((int)EAttrType.EAT_Num, 1);
            for (int i = (int)EAttrType.EAT_NumMax; i <= (int)EAttrType.EAT_MaxNum; ++i)
            {
                sValue = cmd.ReadShort();
                SetAttr(i, sValue);
            }
            if (type == EIsType.EIS_Weapon)
            {
                sValue = cmd.ReadShort();
                SetAttr((int)EAttrType.EAT_Num, sValue);
            }
        }
        else
        {
            sValue = cmd.ReadShort();
            SetAttr((int)EAttrType.EAT_Num, sValue);
            if (type == EIsType.EIS_MON_PIC)
            {
                sValue = cmd.ReadShort();
                SetAttr((int)EAttrType.EAT_NumMax, sValue);
            }
        }
        for (int i = 0; i < iCountEndAttr; ++i)
        {
            // Both shorts are read before the lookup, so an unknown id skips its pair without
            // putting the stream out of step.
            short sAttrId = cmd.ReadShort();
            short value = cmd.ReadShort();

            CIsObjectAttr pObjAttr = CGameWorld.GetItemManager().FindObjectAttr(sAttrId);
            if (pObjAttr == null)
            {
                continue;
            }
            AddEndAttr(value, pObjAttr, sAttrId);
        }
        return true;
    }

    /// <summary>
    /// Fixed layout: binding short, m_iMingKeNum short, then every attribute as a short, then up to
    /// EEA_COUNT+2 (id, value) pairs ended by an id of 0, which has no value after it. Pairs past
    /// EEA_COUNT are read and dropped so the stream stays aligned.
    /// </summary>
    public bool ReadDBData(CG_CmdPacket pPacket)
    {
        short cBangState = pPacket.ReadShort();
        m_cBangState = cBangState;
        m_iMingKeNum = pPacket.ReadShort();

        int i = 0;
        for (i = 0; i < (int)EAttrType.EATTR_DATA_ATTR_COUNT; i++)
        {
            m_attr[i] = pPacket.ReadShort();
        }

        for (i = 0; i < (int)EQUIP_END_ATTRS.EEA_COUNT + 2; i++)
        {
            short sAttrId = pPacket.ReadShort();
            if (sAttrId == 0) break;
            short value = pPacket.ReadShort();
            if (i >= (int)EQUIP_END_ATTRS.EEA_COUNT) continue;
            CIsObjectAttr pObjAttr = CGameWorld.GetItemManager().FindObjectAttr(sAttrId);
            if (pObjAttr == null)
            {
                continue;
            }

            AddEndAttr(value, pObjAttr, sAttrId);
        }

        return true;
    }

    private bool RemoveDurability(int num)
    {
        if (GetAttr((int)EAttrType.EAT_Num) > 0)
        {
            AddAttr((int)EAttrType.EAT_Num, -num);
            if (GetAttr((int)EAttrType.EAT_Num) <= 0)
            {
                SetAttr((int)EAttrType.EAT_Num, 0);
                return true;
            }
        }
        return false;
    }

    private int AddBlockNew(CIsObject pObj, CIsData pTmp, bool bTry)
    {
        if (pTmp == null || pTmp.m_iCountEndAttr != 1)
        {
            return -1;
        }

        return -1;
    }

    /// <summary>
    /// True if any bit of v is set in m_iState.
    /// </summary>
    public bool IsState(int v)
    {
        int value = v & m_iState;
        return value != 0;
    }

    private void SetState(int v, bool bAdd)
    {
        if (bAdd)
        {
            m_iState |= v;
        }
        else
        {
            v = ~v;
            m_iState &= v;
        }
    }

    /// <summary>
    /// Score over live entries: each EAI_Normal entry adds value * g_oZhanLiFen[its index] / 10,
    /// and EAI_AddSkillVilue entries use the ERA_MAX_HP factor instead. Integer division is done
    /// per entry; for example, value 25 with factor 8 adds 200/10 = 20. Other kinds add nothing.
    /// </summary>
    public int GetZhanLi() 
    {
        int iReturn = 0;
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            if (m_endAttr[i].m_eAttrInfo == EAttrInfo.EAI_Normal)
            {
                iReturn += m_endAttr[i].m_iValid * CRoleManager.g_oZhanLiFen[m_endAttr[i].m_iIndex] / 10;
            }
            else if (m_endAttr[i].m_eAttrInfo == EAttrInfo.EAI_AddSkillVilue)
            {
                iReturn += m_endAttr[i].m_iValid * CRoleManager.g_oZhanLiFen[(int)ERoleAttr.ERA_MAX_HP] / 10;
            }
        }
        return iReturn;
    }

    /// <summary>
    /// Same score, projected to level iLvl: each entry with a definition gets m_iAddUpNum times the
    /// level difference, which may be negative and is not clamped. For example, current level 3,
    /// target 5, value 10 and step 4 give 18.
    /// </summary>
    public int GetZhanLiToLvl(int iLvl)
    { 
        int iLvlNow = GetAttr((int)EAttrType.EAT_Lvl);
        int iAdd = iLvl - iLvlNow;
        int iReturn = 0;
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            int iEndAttrNume = m_endAttr[i].m_iValid;
            if (m_endAttr[i].m_iId > 0 && m_endAttr[i].m_pAttr != null)
            {
                iEndAttrNume += m_endAttr[i].m_pAttr.m_iAddUpNum * iAdd;
            }
            if (m_endAttr[i].m_eAttrInfo == EAttrInfo.EAI_Normal)
            {
                iReturn += iEndAttrNume * CRoleManager.g_oZhanLiFen[m_endAttr[i].m_iIndex] / 10;
            }
            else if (m_endAttr[i].m_eAttrInfo == EAttrInfo.EAI_AddSkillVilue)
            {
                iReturn += iEndAttrNume * CRoleManager.g_oZhanLiFen[(int)ERoleAttr.ERA_MAX_HP] / 10;
            }
        }
        return iReturn;
    }

    /// <summary>
    /// Lets callers write `if (data)` or `!data` as a null test.
    /// </summary>
    public static implicit operator bool(CIsData data)
    {
        if (data == null) return false;
        return true;
    }
}
