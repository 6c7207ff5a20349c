
/// <summary>
/// Client-side guild records filled from server command packets, plus an attribute holder used for
/// item text. The reader methods pull fields from a CG_CmdPacket strictly in wire order, so
/// reordering, adding or dropping a read shifts every later field. Several readers stop early when
/// a leading id or type falls below a threshold and return false, having consumed only that value.
/// Some fields are read only when an earlier flag, state or time is positive. stGuildData's
/// extended read also writes into the player's own guild record from the game world's guild data
/// manager. CIsAttrData pairs an attribute definition with a current value, caps additions at the
/// definition's maximum and builds colour-tagged display strings.
/// </summary>
public class stGuildFuBenData
{
    public int m_iId;
    public int m_iGulldlevel;
    public string m_iName;
    public int m_ibosstype;
    public int m_ibosslevel;
    public int m_iplayerlevel;
    /// <summary>
    /// Always sized to three slots; no method here fills them.
    /// </summary>
    public stItemInfo[] m_iAwards = new stItemInfo[3];
    public string m_iDiscribe;
    public int m_iguanid;
};

public class stGuildData
{
    public int m_iDataId;
    public byte m_iLvl;
    public short m_iNum;
    public short m_iMaxNum;
    public byte m_iFlag;
    public byte m_iPhyle;
    /// <summary>
    /// The strings start empty rather than null, so they can be shown before any read succeeds.
    /// </summary>
    public string m_iStrName = string.Empty;
    public string m_iLeadName = string.Empty;
    public string m_iDesc = string.Empty;
    public int m_iHuoYue;
    public bool m_bShenQing;
    public int m_iVctoryRate;
    public int m_iState;
    public int m_iRanking;

    /// <summary>
    /// Returns false on a null packet or an id below 1. In that case only the id has been consumed
    /// and every other field keeps its earlier value. isLook must match what the server sent,
    /// because true expects extra trailing fields and a mismatch misaligns any later reads from the
    /// same packet.
    /// </summary>
    public bool ReadPaiHang(CG_CmdPacket pPacket,bool isLook)
    {
        if (pPacket == null)
        {
            return false;
        }

        m_iDataId = pPacket.ReadInt();
        // An id of 0 is rejected here, while ReadXuanzhanInfo accepts 0.
        if(m_iDataId < 1){return false;}
        m_iStrName = pPacket.ReadString();
        m_iLvl = pPacket.ReadByte();
        m_iNum   = pPacket.ReadShort();
        m_iMaxNum= pPacket.ReadShort();
        m_iLeadName = pPacket.ReadString();
        m_iFlag = pPacket.ReadByte(); 
        m_iPhyle = pPacket.ReadByte();
        m_iHuoYue = pPacket.ReadInt();
        // ReadByte returns a byte, so this value always lies between 0 and 255.
        m_iVctoryRate = pPacket.ReadByte();
        // The extended view carries the description, the applied flag and the player's own guild
        // activity. The activity is written into the activity field of the local guild record, not
        // kept on this entry.
        if(isLook)
        {
            m_iDesc= pPacket.ReadString();
            // Only a byte of exactly 1 gives true; 0, 2 or any other value gives false.
            m_bShenQing = pPacket.ReadByte() == 1 ? true : false;
            // The int is consumed even when there is no local guild record, which keeps the packet
            // position right for whatever follows.
            int iHuoYue = pPacket.ReadInt();
            stMyGuildData tmpData = CGameWorld.GetGuildDataManage().GetMyGuildData();
            if(tmpData != null)
            {
                tmpData.m_iHuoyue = iHuoYue;
            }
        }
        return true;
    }
    /// <summary>
    /// Same leading layout as ReadPaiHang with a state byte added, and no extended section. The out
    /// value is -1 for a null packet and otherwise the raw id. Only a negative id is rejected, so
    /// id 0 passes.
    /// </summary>
    public bool ReadXuanzhanInfo(CG_CmdPacket pPacket, out int iRoleType)
    {
        iRoleType = -1;
        if (pPacket == null)
        {
            return false;
        }

        m_iDataId = pPacket.ReadInt();
        iRoleType = m_iDataId;
        if(iRoleType < 0){return false;}
        m_iStrName = pPacket.ReadString();
        m_iLvl = pPacket.ReadByte();
        m_iNum = pPacket.ReadShort();
        m_iMaxNum = pPacket.ReadShort();
        m_iLeadName = pPacket.ReadString();
        m_iFlag = pPacket.ReadByte();
        m_iPhyle = pPacket.ReadByte();
        m_iHuoYue = pPacket.ReadInt();
        m_iVctoryRate = pPacket.ReadByte();
        m_iState = pPacket.ReadByte();
        return true;
    }
};

public class stMyGuildData
{
    /// <summary>
    /// Static, so one value is shared by every instance and by the whole client, and it starts at
    /// -1.
    /// </summary>
    public static sbyte m_iGuildFightState = -1;

    public const int GUILD_ATTR_CONFIG  = 2;                       
    /// <summary>
    /// 1 and 4 are distinct single bits, so they can be tested and changed independently with
    /// IsGuildAttr and SetGuildAttr.
    /// </summary>
    public const int GUILD_VALUE_CONFIG_AUTOADD                  = 1;
    public const int GUILD_VALUE_CONFIG_YABIAO                   = 4;
    public short m_iNum;
    public string m_iDesc;
    public string m_iGongGao;
    public string m_iHuiZhangName;
    public short m_iMaxNum;
    public int m_iGuildGongXianAll;
    public int m_iGuildZhiWei;
    public int m_iHuoyue;
    /// <summary>
    /// Seven words, the same count ReadInfo reads and the bound that IsGuildAttr and SetGuildAttr
    /// check.
    /// </summary>
    public int[] m_iAttrs = new int[7];  
    public int[] m_iJZInfo = new int[7];
    public int m_iMianZhanTime;
    public int m_iFightState;
    public string m_iXuanZhanGuild;
    public int m_iXuanZhanGuildQizhi;
    public short m_iGuildPaiHangIndex;

    /// <summary>
    /// Unlike IsGuildAttr and SetGuildAttr, GetAttr and SetAttr do no bounds check, so an index
    /// outside 0–6 throws IndexOutOfRangeException.
    /// </summary>
    public int GetAttr(int idx)
    {
        return m_iAttrs[idx];
    }
    public void SetAttr(int idx, int value)
    {
        m_iAttrs[idx] = value;
    }
    /// <summary>
    /// Returns true if any bit of v is set in the word. With word 4, v = 5 gives true, v = 2 gives
    /// false, and v = 0 always gives false. An out-of-range index returns false instead of
    /// throwing.
    /// </summary>
    public bool IsGuildAttr(int index, int v)
    {
        if (index < 0 || index >= 7)
        {
            return false;
        }
        return (v & m_iAttrs[index]) != 0;
    }

    /// <summary>
    /// iAddType 1 sets the bits of v, 2 clears them, and any other value replaces the whole word.
    /// Starting from word 5 with v = 4, type 1 leaves 5, type 2 gives 1, and type 0 gives 4. An
    /// out-of-range index is ignored silently.
    /// </summary>
    public void SetGuildAttr(int index, int v, int iAddType)
    {
        if (index < 0 || index >= 7)
        {
            return;
        }
        if (iAddType == 1)
        {
            m_iAttrs[index] |= v;
        }
        else if (iAddType == 2)
        {
            m_iAttrs[index] &= ~v;
        }
        else
        {
            m_iAttrs[index] = v;
        }
    }

    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        for (int iIndex = 0; iIndex < 7; iIndex++)
        {
            m_iAttrs[iIndex] = pPacket.ReadInt();
        }

        for (int i = 0; i < 7; ++i)
        {
            // The signed bytes are widened to int, so stored values lie between -128 and 127.
            m_iJZInfo[i] = pPacket.ReadSByte();
        }
        m_iNum = pPacket.ReadShort();
        m_iDesc = pPacket.ReadString();
        m_iGongGao = pPacket.ReadString();
        m_iHuiZhangName = pPacket.ReadString();
        m_iMaxNum = pPacket.ReadShort();
        m_iGuildGongXianAll = pPacket.ReadInt();
        m_iGuildZhiWei = pPacket.ReadSByte();
        m_iHuoyue = pPacket.ReadInt();
        m_iMianZhanTime = pPacket.ReadInt();
        m_iFightState = pPacket.ReadSByte();
        // The declared-war guild name and flag are sent only when the fight state is positive.
        // Otherwise they are reset, so values from a previous read do not remain.
        if (m_iFightState > 0)
        {
            m_iXuanZhanGuild = pPacket.ReadString();
            m_iXuanZhanGuildQizhi = pPacket.ReadShort();
        }
        else
        {
            m_iXuanZhanGuild = string.Empty;
            m_iXuanZhanGuildQizhi = 0;
        }
        return true;
    }
};

public class stGuildRequestData
{
    public short m_iType;           // EGR
    public int m_iDataId;
    public sbyte m_iLine;
    public short m_iLevel;
    public string m_iName;
    public sbyte m_iZhiWei;
    public string m_iGuildName;
    public int m_iNum;
    public int m_iallGongXian;      // 本周贡献
    public int m_iSub;              // 活跃
    public int m_iZhanLi;
    public int m_iToltalWinNum;
    
    /// <summary>
    /// Returns false when the type is 0 or negative, so 0 is rejected here but accepted by
    /// stGuildMemberData.ReadInfo. m_iToltalWinNum is never read by this method.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket,out int iDataId)
    {
        iDataId = -1;
        if (pPacket == null)
        {
            return false;
        }

        m_iType = pPacket.ReadShort();
        iDataId = m_iType;
        if (iDataId <= 0)
        {
            return false;
        }
        m_iDataId = pPacket.ReadInt();
        m_iLine = pPacket.ReadSByte();
        m_iLevel = pPacket.ReadShort();
        m_iName = pPacket.ReadString();
        m_iZhiWei = pPacket.ReadSByte();
        // The guild name and count are present only when m_iZhiWei is positive. Otherwise they
        // keep their previous values, which are null and 0 on a fresh object.
        if (m_iZhiWei > 0)
        {
            m_iGuildName = pPacket.ReadString();
            m_iNum       = pPacket.ReadInt();
        }

        m_iallGongXian = pPacket.ReadInt();
        m_iSub = pPacket.ReadInt();
        m_iZhanLi = pPacket.ReadInt();
        return true;
    }
    
};

public class stGuildMemberData
{
    public short m_iType;           // EGR
    public int m_iDataId;
    public sbyte m_iLine;
    public short m_iLevel;
    public string m_iName;
    public sbyte m_iZhiWei;
    public string m_iGuildName;
    public int m_iNum;
    public int m_iallGongXian;      // 本周贡献
    public int m_iSub;              // 活跃
    public int m_iZhanLi;           // 战力
    public int m_iToltalWinNum;     // 总战力
    
    /// <summary>
    /// Same wire layout as stGuildRequestData.ReadInfo, but only a negative type is rejected.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket, out int iRoleType)
    {
        iRoleType = -1;
        if (pPacket == null)
        {
            return false;
        }

        m_iType = pPacket.ReadShort();//玩家的类型
        iRoleType = m_iType;
        if(iRoleType < 0){return false;}
        m_iDataId = pPacket.ReadInt();
        m_iLine = pPacket.ReadSByte();
        m_iLevel = pPacket.ReadShort();
        m_iName = pPacket.ReadString();
        m_iZhiWei = pPacket.ReadSByte();
        if (m_iZhiWei > 0)
        {
            m_iGuildName = pPacket.ReadString();
            m_iNum = pPacket.ReadInt();
        }
        m_iallGongXian = pPacket.ReadInt();
        m_iSub = pPacket.ReadInt();
        m_iZhanLi = pPacket.ReadInt();
        return true;
    }
    /// <summary>
    /// A shorter layout with no line, guild name, count, contribution or activity. Fields not read
    /// keep whatever an earlier read left in them.
    /// </summary>
    public bool ReadXinYangCityInfo(CG_CmdPacket pPacket, out int iRoleType)
    {
        iRoleType = -1;
        if (pPacket == null)
        {
            return false;
        }


        m_iType = pPacket.ReadShort();
        iRoleType = m_iType;
        if(iRoleType < 0){return false;}
        m_iDataId = pPacket.ReadInt();
        m_iLevel = pPacket.ReadShort();
        m_iName = pPacket.ReadString();
        m_iZhiWei = pPacket.ReadSByte();
        m_iZhanLi = pPacket.ReadInt();
        return true;
    }

    /// <summary>
    /// There is no early exit on the type. Note the order: the total win count is a short and comes
    /// before the level, also a short.
    /// </summary>
    public bool ReadLuanZhanTarInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        m_iType = pPacket.ReadShort();//玩家的类型
        m_iName = pPacket.ReadString();
        m_iZhanLi = pPacket.ReadInt();
        m_iToltalWinNum = pPacket.ReadShort();
        m_iLevel = pPacket.ReadShort();
        return true;
    }

}; 

public class stGuildjudianInfo
{
    public const int MAX_JUDIANINFO = 4;

    public int ilvl;
    public long izhanli;
    public long[] iFightOldTime = new long[MAX_JUDIANINFO];
    public string[] strName = new string[MAX_JUDIANINFO];
    public sbyte[] iStar = new sbyte[MAX_JUDIANINFO];
    public long[] iLuXiangId = new long[MAX_JUDIANINFO];
    /// <summary>
    /// There is no null check, so a null packet throws. A level below 1 stops after the level
    /// short. Each of the four slots starts with a time; the star, name and record id follow only
    /// when that time is positive. Slots with time 0 keep their old values. The ints are widened
    /// into longs.
    /// </summary>
    public void LookAllInfo(CG_CmdPacket pPacket)
    {
        ilvl = pPacket.ReadShort();
        if(ilvl < 1){return;}
        izhanli = pPacket.ReadInt();
        for(int i = 0 ; i < MAX_JUDIANINFO ; ++i)
        {
            iFightOldTime[i] = pPacket.ReadInt();
            if(iFightOldTime[i] > 0)
            {
                iStar[i] = pPacket.ReadSByte();
                strName[i] = pPacket.ReadString();
                iLuXiangId[i] = pPacket.ReadInt();
            }
        }
    }
};

public class stGuildXinYangCityInfo
{
    public int m_iXinYangGuildId;
    public string m_iXinYangGuildName;
    public int m_iXinYangGongGuildId;
    public string m_iXinYangGongGuildName;
    public int m_iXinYangSupports;
    public int m_iXinYangGongSupports;

    public int m_iXinYangGuildLvl;
    public int m_ixinYangGuildZhanLi;
    public int m_iXinYangGuildQiZhi;
    public int m_iXinYangGongGuildLvl;
    public int m_ixinYangGongGuildZhanLi;
    public int m_iXinYangGongGuildQiZhi;

    public EGuildSupport m_eSupport = EGuildSupport.EGS_None;
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_iXinYangGuildId = pPacket.ReadInt();
        m_iXinYangGuildName = pPacket.ReadString();
        m_iXinYangGongGuildId = pPacket.ReadInt();
        m_iXinYangGongGuildName = pPacket.ReadString();

        m_iXinYangSupports = pPacket.ReadInt();
        m_iXinYangGongSupports = pPacket.ReadInt();

        // Level and flag come as signed bytes, while strength comes as an int. The same pattern
        // repeats for the second guild.
        m_iXinYangGuildLvl = pPacket.ReadSByte();
        m_ixinYangGuildZhanLi = pPacket.ReadInt();
        m_iXinYangGuildQiZhi = pPacket.ReadSByte();

        m_iXinYangGongGuildLvl = pPacket.ReadSByte();
        m_ixinYangGongGuildZhanLi = pPacket.ReadInt();
        m_iXinYangGongGuildQiZhi = pPacket.ReadSByte();

        // The signed byte is cast straight to EGuildSupport with no range check, so an undefined
        // value is stored as is.
        int iGive = pPacket.ReadSByte();
        m_eSupport = (EGuildSupport)(iGive);
        return true;
    }
    /// <summary>
    /// Only the second guild's id, name, level, strength and flag are replaced. The first guild's
    /// fields and both support counts stay unchanged.
    /// </summary>
    public bool ReadXuanZhanInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        m_iXinYangGongGuildId = pPacket.ReadInt();
        m_iXinYangGongGuildName = pPacket.ReadString();
        m_iXinYangGongGuildLvl = pPacket.ReadSByte();
        m_ixinYangGongGuildZhanLi = pPacket.ReadInt();
        m_iXinYangGongGuildQiZhi = pPacket.ReadSByte();

        return true;
    }

    /// <summary>
    /// Reads no packet. iGong 1 counts a vote for the second guild and records EGS_Gong. Any other
    /// value, including 0 and 2, counts for the first guild and records EGS_Fang. Every call
    /// increments a count, so repeated calls keep adding, and the method always returns true.
    /// </summary>
    public bool ReadSupprotInfo(int iGong)
    {
        if (iGong == 1)
        {
            m_iXinYangGongSupports++;
            m_eSupport = EGuildSupport.EGS_Gong;
        }
        else
        {
            m_iXinYangSupports++;
            m_eSupport = EGuildSupport.EGS_Fang;
        }
        return true;
    }
};

public class stGuildLuanZhanPaiDangData
{
    public int m_iGuildId;
    public string m_iGuildName;
    public int m_iGuildLvl;
    public int m_iGuildScore;
    public int m_iGuildFlag;

    /// <summary>
    /// The out value is -1 for a null packet and otherwise the raw id. A negative id stops the read
    /// after the id only. Level and flag come from signed bytes.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket,out int iGuildId)
    {
        iGuildId = -1;
        if (pPacket == null)
        {
            return false;
        }

        m_iGuildId = pPacket.ReadInt();
        iGuildId = m_iGuildId;
        if(iGuildId < 0){return false;}
        m_iGuildName = pPacket.ReadString();
        m_iGuildLvl = pPacket.ReadSByte();
        m_iGuildScore = pPacket.ReadInt();
        m_iGuildFlag = pPacket.ReadSByte();
        return true;
    }

}; 

public class stGuildFightInfo
{
    public int m_iFightEndTime;             // 战斗结束时间
    public int m_iFightNextTime;            // 战斗下次开始时间
    public int m_iCurrentTime;              // 服务器当前时间

    public short m_iLastGuildPaiHang = 0;         // 上次结算后，公会排行
    public short m_iLastGuildGongXian = 0;        // 上次结算后，我的贡献排行
    public string m_iEnemyGuildName = string.Empty;
    public int m_iEnemyGuildQiZhi;
    public int m_iGuildZhanLi;
    public int m_iGuildMembersCount;
    public int m_iGuildWinNum;
    public int m_iGuildPaiHang;
    public int m_iEnemyGuildZhanLi;
    public int m_iEnemyGuildMembersCount;
    public int m_iEnemyGuildWinNum;
    public int m_iEnemyGuildPaiHang;

    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        // The three times are read as ints, and the ranking values as shorts.
        m_iFightEndTime = pPacket.ReadInt();
        m_iFightNextTime = pPacket.ReadInt();
        m_iCurrentTime = pPacket.ReadInt();
        m_iLastGuildPaiHang = pPacket.ReadShort();
        m_iLastGuildGongXian= pPacket.ReadShort();
        m_iEnemyGuildName = pPacket.ReadString();
        // A name of exactly "0" stops the read. The times and last rankings have already been
        // updated, but the enemy and own-guild stats keep their earlier values.
        if(m_iEnemyGuildName == "0"){return false;}
        m_iEnemyGuildQiZhi = pPacket.ReadSByte();
        m_iGuildZhanLi = pPacket.ReadInt();
        m_iGuildMembersCount = pPacket.ReadShort();
        m_iGuildWinNum = pPacket.ReadShort();
        m_iGuildPaiHang = pPacket.ReadInt();
        m_iEnemyGuildZhanLi = pPacket.ReadInt();
        m_iEnemyGuildMembersCount = pPacket.ReadShort();
        m_iEnemyGuildWinNum = pPacket.ReadShort();
        m_iEnemyGuildPaiHang = pPacket.ReadInt();


        return true;

    }
};
    
public struct stGuildCreateInfo
{
    public string strName;
    public string strXuanYan;
    public int iQiZhi;

    /// <summary>
    /// A plain default struct would leave the strings null. This property gives empty strings
    /// instead, so callers can use them without a null check.
    /// </summary>
    public static stGuildCreateInfo Default
    {
        get
        {
            stGuildCreateInfo tmp = new stGuildCreateInfo();
            tmp.strName = string.Empty;
            tmp.strXuanYan = string.Empty;
            tmp.iQiZhi = 0;         // 没有选择
            return tmp;
        }
    }
}

public struct stGuildYaoQingData
{
    public int iGuildId;
    public string strGuildName;
    public int iHuiZhangId;
    public string strHuiZhangName;
    /// <summary>
    /// Same purpose as stGuildCreateInfo.Default: ids are 0 and names are empty rather than null.
    /// </summary>
    public static stGuildYaoQingData Default
    {
        get
        {
            stGuildYaoQingData tmp = new stGuildYaoQingData();
            tmp.iGuildId = 0;
            tmp.strGuildName = string.Empty;
            tmp.iHuiZhangId = 0;
            tmp.strHuiZhangName = string.Empty;
            return tmp;
        }
    }
}

public class CIsAttrData
{
    public CIsObjectAttr m_pAttr;
    public int m_iId;
    public int m_iValid;
    public EAttrInfo m_eAttrInfo = EAttrInfo.EAI_Normal;    // 属性属性
    public int m_iIndex;

    public int m_iTaoZhuangId;              // 套装id
    public int m_iEndFuWenIndex;
    // 设置属性
    public bool SetAttr(int num, CIsObjectAttr tmp ,int iId)
    {
        if(tmp == null){return false;}
        if (iId == 0)
        {
            m_iId = tmp.m_iId; 
        }
        else
        {
            m_iId = iId;
        }
        m_iValid = num;
        m_pAttr = tmp;
        m_iIndex = tmp.m_iIndex;
        m_eAttrInfo = tmp.m_eAttrInfo;

        return true;
    }
    // 加属性
    public bool AddAttr(int iAddNum)
    {
        m_iValid += iAddNum;
        if (m_iValid > m_pAttr.m_iAttrNum.Max)
        {
            m_iValid = m_pAttr.m_iAttrNum.Max;
        }
        return true;
    }
    /// <summary>
    /// Shares the same definition reference rather than cloning it. The set-bonus id and end index
    /// are not copied, so the target keeps its own values for those two fields.
    /// </summary>
    public bool Copy(CIsAttrData pTmp)
    {
        if (pTmp == null || pTmp.m_pAttr == null)
        {
            return false;
        }

        m_pAttr = pTmp.m_pAttr;
        m_iId = pTmp.m_iId;
        m_iValid = pTmp.m_iValid;
        m_eAttrInfo = pTmp.m_eAttrInfo;
        m_iIndex = pTmp.m_iIndex;
        return true;
    }
    /// <summary>
    /// Unlike Copy, this resets all seven fields, including the set-bonus id and end index.
    /// </summary>
    public void Clear()
    {
         m_pAttr = null;
         m_iId = 0;
         m_iValid = 0;
         m_eAttrInfo = EAttrInfo.EAI_Normal;
         m_iIndex = 0;
         m_iTaoZhuangId = 0;
         m_iEndFuWenIndex = 0;
    }
    public string GetStrInfo()
    {
        // For skill-value attributes the description receives the skill name as {0} and the value
        // as {1}. If the skill is not found, the code falls through to the plain path, which
        // passes only the value.
        if (m_pAttr != null)
        {
            if (m_pAttr.m_eAttrInfo == EAttrInfo.EAI_AddSkillVilue)
            {
                CBaseSkill tmpSkill = CGameWorld.GetSkillManager().FindSkill(m_pAttr.m_iValueNum);
                if (tmpSkill != null)
                {
                    return "[469ad1]" + string.Format(m_pAttr.m_szDescription, tmpSkill.GetName(), m_iValid);
                }
            }
            string strColor = string.Empty;
            // An id of 0 or more takes the first colour tag, and a negative id takes the second.
            if(m_iId >= 0)
            {
                strColor = "[469ad1]";
            }
            else
            {
                strColor = "[CD7F32]";
            }
            return strColor + string.Format(m_pAttr.m_szDescription, m_iValid);
        }
        return string.Empty;
    }
    /// <summary>
    /// Chooses the same tags as GetStrInfo but returns only the tagged value, with no description
    /// text.
    /// </summary>
    public string GetInfo()
    {
        if (m_pAttr != null)
        {
            if (m_pAttr.m_eAttrInfo == EAttrInfo.EAI_AddSkillVilue)
            {
                CBaseSkill tmpSkill = CGameWorld.GetSkillManager().FindSkill(m_pAttr.m_iValueNum);
                if (tmpSkill != null)
                {
                    return "[469ad1]" + m_iValid;
                }
            }
            string strColor = string.Empty;
            if(m_iId >= 0)
            {
                strColor = "[469ad1]";
            }
            else
            {
                strColor = "[CD7F32]";
            }
            return strColor + m_iValid;
        }
        return string.Empty;
    }
    public string GetStrInfoByGem()
    {
        if (m_pAttr != null)
        {
            string iColor = string.Empty;
            // The threshold here is > 0, so id 0 gets the second tag, unlike GetStrInfo and
            // GetInfo.
            if(m_iId > 0)
            {
                iColor = "[469ad1]";
            }
            else
            {
                iColor = "[CD7F32]";
            }
            // Shows the definition's range instead of the current value. For example, Min 5 and
            // Max 12 insert "5~12" into the description.
            string strNum = string.Format("{0}~{1}",m_pAttr.m_iAttrNum.Min,m_pAttr.m_iAttrNum.Max);
            return iColor + string.Format(m_pAttr.m_szDescription, strNum);
        }
        return string.Empty;
    }
};
