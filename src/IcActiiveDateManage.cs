/*
 * Loads game configuration tables from CSV resources into lists and arrays and answers lookups
 * over them, mostly loading lazily when a lookup or count finds nothing loaded yet. Every loader
 * fetches a file through CGameWorld.GetResources, skips to the "yinku" keyword, reads a row count,
 * then reads a fixed set of columns per row and appends or stores each row. A failed read returns
 * false at once and keeps the rows added so far. The class also holds client state for a two-team
 * event (team dictionaries, role flags), checks skill-book exchanges against the main role's
 * skills, sends a request to enter an event, and tracks joined events while refreshing UI
 * managers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class IcActiiveDateManage
{
	/// <summary>
	/// XINYAN_XUANZHAN_TIMESTART is also read by IsCHangeBook, where it multiplies a skill's
	/// m_iShuLvl plus one to get the required combat-skill level.
	/// </summary>
	public const int XINYAN_XUANZHAN_NEEDLV = 3;
	public const int XINYAN_XUANZHAN_NEEDMONEY = 1000000;
	public const int XINYAN_XUANZHAN_NEEDITEM = 20066;
	public const int XINYAN_XUANZHAN_TIMESTART = 10;
	public const int XINYAN_XUANZHAN_TIMEEND = 16;
	public const float XINYAN_FIGHT_TIMESTART = 20.30f;
	public const int XINYAN_FIGHT_TIMEEND = 21;
	public const int XINYAN_TUANZHANHONGDONG_ID = 102;
	public const short XINYANG_MAP_ID = 1539;
	public const int XINYANG_GUILDID_SYS = -1;
	public const int XINYANG_SHUIJING_ID = 6563;
	public const int PRESIDENT_LVLE = 45;

    /// <summary>
    /// Rows of the huodong table in file order; filled by LoadActive, which ActiveInfoListCount
    /// calls only while this list is empty.
    /// </summary>
    public List<CActiveInfodata> m_oActiveInfoList = new List<CActiveInfodata>();
    //store的年轻人节日活动列表
    public List<StJieRiActive> m_oStJieRiActiveList = new List<StJieRiActive>();
    //节日每天奖励列表
    public List<stJieRiDayAward> m_pJieRiDayAwardList = new List<stJieRiDayAward>();

    public int m_iNowActiveId;
    private bool bload = false;
    public List<CHechengData> m_oHechenglist = new List<CHechengData>();
    /// <summary>
    /// Set from LoadHecheng's result by FindHechengdata; while it stays false, each lookup reads
    /// the file again and appends to m_oHechenglist again.
    /// </summary>
    public bool m_bLoadHecheng;
    public List<CshijieBossData> m_oShijieBossList = new List<CshijieBossData>();
    public List<stPlaneShowMoneyData> m_oPlaneList = new List<stPlaneShowMoneyData>();
    /// <summary>
    /// Set from LoadplaneControl's result by FindPlanedata; while false, each lookup reloads and
    /// appends to m_oPlaneList.
    /// </summary>
    public bool m_bLoadplaneControl;
	/// <summary>
	/// Slot 0 ends with the int from the last of the first four exchange_set rows, slot 1 with the
	/// one from the last later row; see LoadstExChangeAll.
	/// </summary>
	public int[] m_iHuobiId = new int[2];
	/// <summary>
	/// Rows 0 to 3 of exchange_set; LoadstExChangeSkillBook takes the file name from the slot at
	/// career minus one.
	/// </summary>
	public stExChangeAll[] m_oExChanges = new stExChangeAll[4];
	/// <summary>
	/// exchange_set rows from index 4 on, stored at row index minus 4.
	/// </summary>
	public stExChangeAll[] m_oTaozhuangEx = new stExChangeAll[4];
	public List<stExChangeSkillBook> m_SKillExChanges = new List<stExChangeSkillBook>();
	/// <summary>
	/// Career whose book list is currently in m_SKillExChanges; starts at 0 until
	/// LoadstExChangeSkillBook records one.
	/// </summary>
	public int m_iInitZhiyeId;
	/// <summary>
	/// Filled by row position in LoadstTeSeActive; FindTeseActive maps an id to slot id minus one.
	/// </summary>
	public stTeSeActive[] m_oTeseActives = new stTeSeActive[8];
	/// <summary>
	/// Set by FindTeseActive after its first load attempt whatever the result, so the table is read
	/// through that method at most once.
	/// </summary>
	public bool m_bload;

    /// <summary>
    /// One row of the huodong table; LoadActive fills the fields in column order, with the five
    /// award pairs read between m_leftSpriteName and m_iOpen.
    /// </summary>
    public class CActiveInfodata
    {
        public int m_iActiveId;
        public string m_activeName;
        public int m_iOpenLvl;
        public int m_iGetnpcId;
        public int m_iSetnpcId;
        public int m_iplanelvl;
        public string m_ActiveMubiaoName;
        public string m_leftSpriteName;
        public int m_iOpen;
        public int m_iShunxu;
        /// <summary>
        /// Five award slots; each stays null until LoadActive or a similar loader allocates it
        /// right before reading its two ints.
        /// </summary>
        public stItemInfo[] m_iAwards = new stItemInfo[5];
        public string m_JieshaoStr = string.Empty;
    }
    /// <summary>
    /// One hecheng row, keyed by m_ItemId in FindHechengdata; the four ints are read in declaration
    /// order.
    /// </summary>
    public class CHechengData
    {
        public int m_ItemId;
        public int m_iShuliang;
        public int m_iUseMoney;
        public int m_iHechengId;
    }

    /// <summary>
    /// One shijieboss row: m_iBossId, four m_iAwardId values, three time values and m_ChixuTime,
    /// read in that order by LoadShijieBoss.
    /// </summary>
    public class CshijieBossData
    {
        public int m_iBossId;
        public int[] m_iAwardId = new int[4];
        public int m_bossTime1;
        public int m_bossTime2;
        public int m_bossTime3;
        public int m_ChixuTime;
    }

    /// <summary>
    /// One PlaneControl row; FindPlanedata matches on m_name, and m_Ves takes the last two float
    /// columns as x then y.
    /// </summary>
    public class stPlaneShowMoneyData
    {
        public int m_iId;
        public string m_name;
        public int[] m_iyesornoId = new int[3];
        public Vector2 m_Ves;
    }

    /// <summary>
    /// Appends every huodong row to m_oActiveInfoList without clearing it first, so calling it
    /// twice duplicates rows; ActiveInfoListCount only calls it while the list is empty.
    /// </summary>
    public bool LoadActive()
    {
        string filename = "otherdata/attrres/huodong/huodong";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);
        
        if (null == file)
        {
            return false;
        }

        // The row count comes right after the keyword marker; without the marker nothing is read
        // and false is returned.
        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < icount; i++)
        {
            CActiveInfodata active = new CActiveInfodata();
            if (false == file.TextGetInt(out active.m_iActiveId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetString(out active.m_activeName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out active.m_iOpenLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out active.m_iGetnpcId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out active.m_iSetnpcId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out active.m_iplanelvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetString(out active.m_ActiveMubiaoName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetString(out active.m_leftSpriteName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Five item id and count pairs; each slot is allocated first because its fields are
            // written as out targets.
            for (int j = 0; j < 5; j++)
            {
                active.m_iAwards[j] = new stItemInfo();
                if (false == file.TextGetInt(out active.m_iAwards[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (false == file.TextGetInt(out active.m_iAwards[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            if (false == file.TextGetInt(out active.m_iOpen, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out active.m_iShunxu, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (false == file.TextGetString(out active.m_JieshaoStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            file.NextLine();
            m_oActiveInfoList.Add(active);
        }

        // The loop only ends normally with i equal to icount, so reaching here always means
        // success.
        return ((i == icount) ? true : false);
    }

    /// <summary>
    /// Loads lazily when the list is empty; if the file has no rows or fails before the first row,
    /// every call tries to load again.
    /// </summary>
    public int ActiveInfoListCount()
    {
        if (this.m_oActiveInfoList.Count < 1)
        {
            this.LoadActive();
        }
        
        return m_oActiveInfoList.Count;
    }

    /// <summary>
    /// Matches the m_iShunxu order column, not list position. The bound check uses the row count:
    /// with 10 rows, index 11 returns null without scanning even if some row has order 11, while -1
    /// is let through.
    /// </summary>
    public CActiveInfodata FindActiveInfo(int index)
    {
        if (index < -1 || index > this.ActiveInfoListCount())
        {
            return null;
        }

        for (int i = 0; i < this.m_oActiveInfoList.Count; i++)
        {
            if (this.m_oActiveInfoList[i].m_iShunxu == index)
            {
                return this.m_oActiveInfoList[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Linear search on m_iActiveId after loading through ActiveInfoListCount; ids above the row
    /// count are rejected first, so with 10 rows id 12 returns null.
    /// </summary>
    public CActiveInfodata FindActiveInfoByActiveId(int ActiveId)
    {
        if (ActiveId < -1 || ActiveId > this.ActiveInfoListCount())
        {
            return null;
        }
        
        for (int i = 0; i < this.m_oActiveInfoList.Count; i++)
        {
            if (this.m_oActiveInfoList[i].m_iActiveId == ActiveId)
            {
                return this.m_oActiveInfoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same pattern as LoadActive over JieRihuodong into m_oStJieRiActiveList, with two m_iGetnpcId
    /// values, m_iCishuNum and m_ActiveNamePicName in place of the single npc pair and plane level.
    /// </summary>
    public bool LoadJieRiActive()
    {
        string filename = "otherdata/attrres/huodong/JieRihuodong";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);

        if (null == file)
        {
            return false;
        }

        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < icount; i++)
        {
            StJieRiActive active = new StJieRiActive();
            if (false == file.TextGetInt(out active.m_iActiveId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetString(out active.m_activeName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out active.m_iOpenLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Both m_iGetnpcId slots are read as out targets, so StJieRiActive must supply an
            // array of at least two.
            for (int k = 0; k < 2; k++)
            {
                if (false == file.TextGetInt(out active.m_iGetnpcId[k], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            if (false == file.TextGetString(out active.m_ActiveMubiaoName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetString(out active.m_leftSpriteName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 5; j++)
            {
                active.m_iAwards[j] = new stItemInfo();
                if (false == file.TextGetInt(out active.m_iAwards[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (false == file.TextGetInt(out active.m_iAwards[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            if (false == file.TextGetInt(out active.m_iOpen, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out active.m_iCishuNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (false == file.TextGetString(out active.m_JieshaoStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (false == file.TextGetString(out active.m_ActiveNamePicName, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            file.NextLine();
            m_oStJieRiActiveList.Add(active);
        }

        return ((i == icount) ? true : false);
    }

    /// <summary>
    /// Same lazy rule as ActiveInfoListCount, for the festival table.
    /// </summary>
    public int StJieRiActiveInfoListCount()
    {
        if (this.m_oStJieRiActiveList.Count < 1)
        {
            this.LoadJieRiActive();
        }

        return m_oStJieRiActiveList.Count;
    }

    /// <summary>
    /// Same bounds rule as FindActiveInfoByActiveId, compared against the festival row count.
    /// </summary>
    public StJieRiActive FindJieRiActiveInfoByActiveId(int ActiveId)
    {
        if (ActiveId < -1 || ActiveId > this.StJieRiActiveInfoListCount())
        {
            return null;
        }

        for (int i = 0; i < this.m_oStJieRiActiveList.Count; i++)
        {
            if (this.m_oStJieRiActiveList[i].m_iActiveId == ActiveId)
            {
                return this.m_oStJieRiActiveList[i];
            }
        }
        return null;
    }

    //初始化节日活动每天信息
    private bool InitJieRiDayAward()
    {
        // Reads GuoQingAward into m_pJieRiDayAwardList, one entry per day; unlike the other
        // loaders it returns true directly once the loop ends.
        int iIndex = 0;
        string strFile = "otherdata/attrres/huodong/GuoQingAward";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(strFile, false);

        if (null == file)
        {
            return false;
        }
        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;     //npc配置文件长度
        if (false == file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iID = 0;
        stJieRiDayAward pAward = null;
        for (iIndex = 0; iIndex < iCount; iIndex++)
        {
            pAward = new stJieRiDayAward();
            if (false == file.TextGetInt(out iID, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The pre-decrement turns the id into the expected index: row 0 needs id 1, row 1 id
            // 2; any gap or reorder logs the decremented id and stops with false, keeping rows
            // already added.
            if (--iID != iIndex)
            {
                IcLog.LogError(string.Format("dayaward.txt id={0}", iID), null);
                return false;
            }
            // Three award type and value pairs, read interleaved as type, value, type, value.
            for (int i = 0; i < 3; i++)
            {
                if (false == file.TextGetInt(out pAward.m_iAwardType[i], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (false == file.TextGetInt(out pAward.m_iAwardValue[i], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }

            m_pJieRiDayAwardList.Add(pAward);
            file.NextLine();
        }

        return true;
    }
    //获取每天奖励
    public stJieRiDayAward GetDayAward(int iDay)
    {
        // Indexes the list directly by day, so 0 to 29 pass the check, but the list must hold at
        // least iDay + 1 entries or the indexer throws.
        if (iDay >= 0 && iDay < 30)
        {
            return m_pJieRiDayAwardList[iDay];
        }
        return null;
    }
    public int GetDayAwardCount()
    {
        return m_pJieRiDayAwardList.Count;
    }

    /// <summary>
    /// Appends hecheng rows without clearing; FindHechengdata guards repeat calls with
    /// m_bLoadHecheng.
    /// </summary>
    public bool LoadHecheng()
    {
        string filename = "otherdata/attrres/item/hecheng";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);

        if (null == file)
        {
            return false;
        }

        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < icount; i++)
        {
            CHechengData ActiveOfGood = new CHechengData();
            if (false == file.TextGetInt(out ActiveOfGood.m_ItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out ActiveOfGood.m_iShuliang, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out ActiveOfGood.m_iUseMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out ActiveOfGood.m_iHechengId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            file.NextLine();
            m_oHechenglist.Add(ActiveOfGood);
        }

        return ((i == icount) ? true : false);
    }

    /// <summary>
    /// Despite the parameter name, matches m_ItemId rather than a position, and the first matching
    /// row wins. After a successful load the file is not read again; a failed load leaves the flag
    /// false, so the next call reloads.
    /// </summary>
    public CHechengData FindHechengdata(int index)
    {
        if (false == this.m_bLoadHecheng)
        {
            this.m_bLoadHecheng = this.LoadHecheng();
        }

        if (index < -1)
        {
            return null;
        }

        for (int i = 0; i < this.m_oHechenglist.Count; i++)
        {
            if (this.m_oHechenglist[i].m_ItemId == index)
            {
                return this.m_oHechenglist[i];
            }
        }

        return null;
    }
    

    /// <summary>
    /// Appends boss rows; ShijieBossListCount calls it only while the list is empty.
    /// </summary>
    public bool LoadShijieBoss()
    {
        string filename = "otherdata/attrres/shijieboss";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);

        if (null == file)
        {
            return false;
        }

        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
      
        int i;
        for (i = 0; i < icount; i++)
        {
            CshijieBossData ShijieBoos = new CshijieBossData();
            if (false == file.TextGetInt(out ShijieBoos.m_iBossId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 4; j++)
            {
                if (false == file.TextGetInt(out ShijieBoos.m_iAwardId[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            if (false == file.TextGetInt(out ShijieBoos.m_bossTime1, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out ShijieBoos.m_bossTime2, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out ShijieBoos.m_bossTime3, IcCSVFile.NEXTWORD))
            {
                return false;
            }
             if (false == file.TextGetInt(out ShijieBoos.m_ChixuTime, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            file.NextLine();
            m_oShijieBossList.Add(ShijieBoos);
        }

        return ((i == icount) ? true : false);
    }

    public int ShijieBossListCount()
    {
        if (this.m_oShijieBossList.Count < 1)
        {
            this.LoadShijieBoss();
        }

        return m_oShijieBossList.Count;
    }

    /// <summary>
    /// Positional lookup that never loads by itself; call ShijieBossListCount first, or the list
    /// may be empty and every index returns null.
    /// </summary>
    public CshijieBossData FindShijieBossData(int index)
    {
        if (index < 0 || index >= this.m_oShijieBossList.Count)
        {
            return null;
        }


        if (this.m_oShijieBossList[index] != null)
        {
            return this.m_oShijieBossList[index];
        }
            
        return null;

    }

    /// <summary>
    /// Appends PlaneControl rows to m_oPlaneList; FindPlanedata calls it until one load succeeds.
    /// </summary>
    public bool LoadplaneControl()
    {
        string filename = "otherdata/attrres/PlaneControl";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);

        if (null == file)
        {
            return false;
        }

        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < icount; i++)
        {
            stPlaneShowMoneyData ShowMoney = new stPlaneShowMoneyData();
            if (false == file.TextGetInt(out ShowMoney.m_iId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetString(out ShowMoney.m_name, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 3; j++)
            {
                if (false == file.TextGetInt(out ShowMoney.m_iyesornoId[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            if (false == file.TextGetFloat(out ShowMoney.m_Ves.x, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetFloat(out ShowMoney.m_Ves.y, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            this.m_oPlaneList.Add(ShowMoney);
            file.NextLine();
        }

        return ((i == icount) ? true : false);
    }

    /// <summary>
    /// Exact, case-sensitive match on m_name after a lazy load; the first match wins.
    /// </summary>
    public stPlaneShowMoneyData FindPlanedata(string name)
    {
        if (false == this.m_bLoadplaneControl)
        {
            this.m_bLoadplaneControl = this.LoadplaneControl();
        }

        for (int i = 0; i < this.m_oPlaneList.Count; i++)
        {
            if (this.m_oPlaneList[i].m_name == name)
            {
                return this.m_oPlaneList[i];
            }
        }

        return null;
    }



    /// <summary>
    /// Per-player state for the special event; ClearShenfen replaces the whole instance, and
    /// getMyShenfenIsNeijian reads m_iroleId and m_iShenfen from it.
    /// </summary>
    public class StTese
    {
        public string m_timuInfo = string.Empty;
        public int m_iTime;
        public int m_iroleId;
        public int m_iGetFenshu;
        public int m_iAllTime;
        public int m_iShenfen;
        public int m_iNowHuodongId;
    }

    public StTese m_teseSt = new StTese();

    public class stExChangeAll
    {
        public int m_iId;
        public string m_name;
        public string m_fileName;
    }

    /// <summary>
    /// One skill-book exchange row; GetItem resolves m_iItemId through the item manager and caches
    /// the item once found.
    /// </summary>
    public class stExChangeSkillBook
    {
        public int m_iId;
        public int m_iItemId;
        public int m_iNum;
        public int m_iUseprice;
        private CIsItem m_pItem = null;

        /// <summary>
        /// A null search result is not cached, so the search repeats on each call until the item is
        /// found.
        /// </summary>
        public CIsItem GetItem()
        {
            if (null != m_pItem)
            {
                return m_pItem;
            }
            m_pItem = CGameWorld.GetItemManager().Search(m_iItemId);
            return m_pItem;
        }
    }

    /// <summary>
    /// Rows 0 to 3 go to m_oExChanges and later rows to m_oTaozhuangEx at i minus 4; nothing is
    /// cleared, and each call overwrites the same slots.
    /// </summary>
    public bool LoadstExChangeAll()
    {
        string filename = "otherdata/attrres/exchange_set";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);

        if (null == file)
        {
            return false;
        }

        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < icount; i++)
        {
            stExChangeAll pStruct = new stExChangeAll();
            if (false == file.TextGetInt(out pStruct.m_iId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetString(out pStruct.m_name, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // This string column is read only to move past it.
            string sTemp;
            //1 点券，2 金钱
            if (false == file.TextGetString(out sTemp, IcCSVFile.NEXTWORD))    //货币类型
            {
                return false;
            }
            // Despite the name, this int is what ends up in m_iHuobiId.
            int type;
            if (false == file.TextGetInt(out type, IcCSVFile.NEXTWORD))    //货币价格
            {
                return false;
            }

            if (false == file.TextGetString(out pStruct.m_fileName, IcCSVFile.NEXTWORD))    //文件名字
            {
                return false;
            }

            // Each row overwrites the m_iHuobiId slot of its group, so with six rows slot 0 ends
            // with row 3's value and slot 1 with row 5's.
            if(i < 4)
            {
                m_oExChanges[i] = pStruct;
                m_iHuobiId[0] = type;
            }
            else
            {
                int j = i - 4;
                m_oTaozhuangEx[j] = pStruct;
                m_iHuobiId[1] = type;
            }


            file.NextLine();
        }

        return ((i == icount) ? true : false);
    }

    //根据职业加载技能书信息
    public bool LoadstExChangeSkillBook()
    {
        // Returns false and keeps the current list when the main role's career equals the one
        // loaded last; the first call compares against 0.
        int iZhiyeid = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER);
        if (this.m_iInitZhiyeId == iZhiyeid)
            return false;

        this.m_SKillExChanges.Clear();
        // exchange_set is read again on every career change to get that career's book file name.
        this.LoadstExChangeAll();

        // Recorded before the book file is read, so if reading fails, the next call with the same
        // career returns early and keeps the partial or empty list.
        this.m_iInitZhiyeId = iZhiyeid;

        // Career 1 uses slot 0 and career 4 slot 3, so the career must be 1 to 4 to fall inside
        // m_oExChanges.
        string filename = m_oExChanges[this.m_iInitZhiyeId - 1].m_fileName;
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);

        if (null == file)
        {
            return false;
        }
       
        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < icount; i++)
        {
            stExChangeSkillBook pStruct = new stExChangeSkillBook();
            if (false == file.TextGetInt(out pStruct.m_iId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out pStruct.m_iItemId, IcCSVFile.NEXTWORD))  
            {
                return false;
            }
            if (false == file.TextGetInt(out pStruct.m_iNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (false == file.TextGetInt(out pStruct.m_iUseprice, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_SKillExChanges.Add(pStruct);
            file.NextLine();
        }

        return ((i == icount) ? true : false);
    }

    /// <summary>
    /// Filters the loaded books by the item's m_iVNum1 group, leaving out entries whose item cannot
    /// be found; returns a new list on each call, empty when nothing matches.
    /// </summary>
    public List<stExChangeSkillBook> GetListBook(int index)
    {
        List<stExChangeSkillBook> ListBook = new List<stExChangeSkillBook>();
        stExChangeSkillBook pStruct = null;
        CIsItem pSkillBook = null;
        for (int i = 0; i < m_SKillExChanges.Count; i++)
        {
            pStruct = m_SKillExChanges[i];
            if (null == pStruct)
                continue;
            pSkillBook = pStruct.GetItem();
            if (null == pSkillBook)
                continue;
            int iGroup = pSkillBook.m_iVNum1;
            if (iGroup == index)
            {
                ListBook.Add(pStruct);
            }
        }
        return ListBook;
    }

    //是否可兑换
    public bool IsCHangeBook(int inum)
    {
        // Returns true as soon as any loaded book passes every check for the main role, and false
        // when none does or the role has no skill container. inum is compared with m_iUseprice, so
        // books costing more than inum are skipped.
        stExChangeSkillBook pStruct = null;
        CIsItem pSkillBook = null;

        int level = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        CSkillContainer pSkillCtn = CGameWorld.MainRole().GetPSkill();
        if (pSkillCtn == null)
        {
            return false;
        }

        for (int i = 0; i < m_SKillExChanges.Count; i++)
        {
            pStruct = m_SKillExChanges[i];

            if (null == pStruct)
                continue;
            if (pStruct.m_iUseprice > inum)
                continue;
            pSkillBook = pStruct.GetItem();
            if (null == pSkillBook)
                continue;
            int iSkillId = pSkillBook.m_iVNum0;     //获取技能ID
            int iGroup = pSkillBook.m_iVNum1;       //获取技能史书组

            if (level < pSkillBook.m_iUseLvl)       //判断等级
                continue;

            CBaseSkill pBitCtnSkill = pSkillCtn.FindSkill(iSkillId);
            // Group 1 books qualify only while the skill is not yet learned; any other group needs
            // the learned skill's m_iShuLvl to equal the group minus 2, so a group 3 book needs
            // m_iShuLvl 1.
            if (iGroup == 1)        //--开启第一个技能
            {
                if (null != pBitCtnSkill)    //判断自己有没有开启过技能了吗
                    continue;
            }
            else
            {
                if (null == pBitCtnSkill)      //没有开启过技能
                    continue;
                if (pBitCtnSkill.m_iShuLvl != (iGroup-2))
                    continue;           //判断这一级是否可以兑换

                // Potentiate skills pass at once, with no level or experience check.
                if (pBitCtnSkill.IsPotentiate() == true)  //是潜能技能
                {
                    return true;
                }
                else if(pBitCtnSkill.IsLifeSkill()==true)     //生活技能判断
                {
                    int iMaxExp = pBitCtnSkill.UseMaxExp();
                    if (pBitCtnSkill.m_iExp < iMaxExp)
                        continue;
                }
                else   //战斗技能判断
                {
                    // With m_iShuLvl 1 this gives (1 + 1) * 10 = 20, so the skill level must be
                    // exactly 19, and its experience must also reach UseMaxExp.
                    int iMaxLv = (pBitCtnSkill.m_iShuLvl + 1) * IcActiiveDateManage.XINYAN_XUANZHAN_TIMESTART;
                    if (pBitCtnSkill.m_iLevel != (iMaxLv - 1))
                        continue;
                    int iMaxExp = pBitCtnSkill.UseMaxExp();
                    if (pBitCtnSkill.m_iExp < iMaxExp)
                        continue;
                }
            }
            return true;
        }
        return false;
    }

     //特色活动

    public bool LoadstTeSeActive()
    {
        // Stores row i in slot i of m_oTeseActives without clearing, so a table with fewer rows
        // leaves the later slots as they were, null on first load.
        string filename = "otherdata/attrres/tesehuodong";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);

        if (null == file)
        {
            return false;
        }

        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < icount; i++)
        {
            stTeSeActive pStruct = new stTeSeActive();
            if (false == file.TextGetInt(out pStruct.m_iId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetString(out pStruct.m_name, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out pStruct.m_CanjiaNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out pStruct.m_NeedActiveNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out pStruct.m_Openlvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (false == file.TextGetInt(out pStruct.m_AllTime, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_oTeseActives[i] = pStruct;
            file.NextLine();
        }

        return ((i == icount) ? true : false);
    }

    /// <summary>
    /// Ids start at 1, so id 1 returns slot 0. Id 9 passes the first check as slot 8, but the
    /// Length check then returns null; ids of 0 and below return null.
    /// </summary>
    public stTeSeActive FindTeseActive(int iid)
    {
        if (false == m_bload)
        {
           LoadstTeSeActive();
           m_bload = true;
        }
        iid-- ;
        if (iid < 0 || iid > 8)
        {
            return null;
        }

        if (m_oTeseActives.Length > iid)
        {
            return m_oTeseActives[iid];
        }

        return null;

    }


    //阵营对战
    public int m_HuodongId = -1;
    //分组查询
    public int m_inum = 1;

    /// <summary>
    /// JudgeTeam appends the my-team and other-team dictionaries here on each call.
    /// </summary>
    public List<Dictionary<int, string>> m_AllTeamList = new List<Dictionary<int, string>>();
    /// <summary>
    /// After JudgeTeam these refer to m_FirstTeam or m_SecondTeam, so changes made through them, as
    /// in ChangeZhengyin, change those dictionaries too.
    /// </summary>
    public Dictionary<int, string> m_TeseMyTeam = new Dictionary<int, string>();
    public Dictionary<int, string> m_TeseOthersTeam = new Dictionary<int, string>();
    public Dictionary<int, string> m_FirstTeam = new Dictionary<int, string>();
    public Dictionary<int, string> m_SecondTeam = new Dictionary<int, string>();
    
    

    //0为主，1为客
    public int m_TeamId;
    /// <summary>
    /// Set by getMyShenfenIsNeijian and reset by ClearShenfen.
    /// </summary>
    public bool m_Bneijian = false;
    public bool m_bInNeIjianMap = false;

    /// <summary>
    /// Empties the dictionaries in place rather than replacing them, so references held in
    /// m_AllTeamList see the empty contents too.
    /// </summary>
    public void ClearTeamInfo()
    {
        this.m_FirstTeam.Clear();
        this.m_SecondTeam.Clear();
        this.m_TeseMyTeam.Clear();
        this.m_TeseOthersTeam.Clear();
    }

    public void ClearShenfen()
    {
        this.m_Bneijian = false;
        this.m_bInNeIjianMap = false;
        this.m_teseSt = new StTese();
        
    }

    /// <summary>
    /// Checks m_iShenfen against the team holding the role id: 1 in m_FirstTeam or 0 in
    /// m_SecondTeam sets m_Bneijian, and any other value clears it. A role id in neither dictionary
    /// leaves m_Bneijian unchanged, and one in both ends with the m_SecondTeam result.
    /// </summary>
    public void getMyShenfenIsNeijian()
    {
        this.m_bInNeIjianMap = true;

        int iroleid = m_teseSt.m_iroleId;   //玩家的roleid
        int itype = m_teseSt.m_iShenfen;      //玩家的身份

        if (m_FirstTeam.ContainsKey(iroleid))     //键值对等，红方
        {
            if (itype == 1)  //红方内建
            {
                m_Bneijian = true;
            }
            else
            {
                m_Bneijian = false;
            }
        }
        if (m_SecondTeam.ContainsKey(iroleid))     //键值对等，蓝方
        {
            if (itype == 0)  //蓝方内建
            {
                m_Bneijian = true;
            }
            else
            {
                m_Bneijian = false;
            }
        }
    }

    /// <summary>
    /// The main role in m_FirstTeam means team 0; anything else, including being in neither
    /// dictionary, means team 1.
    /// </summary>
    public void JudgeTeam()
    {
        int myroleid = CGameWorld.MainRole().m_iDataId;
        // 0为主，1为客
        if (this.m_FirstTeam.ContainsKey(myroleid))
        {
            m_TeseMyTeam = m_FirstTeam;
            m_TeseOthersTeam = m_SecondTeam;
            this.m_TeamId = 0;
        }
        else
        {
            m_TeseMyTeam = m_SecondTeam;
            m_TeseOthersTeam = m_FirstTeam;
            this.m_TeamId = 1;
        }

        m_AllTeamList.Add(m_TeseMyTeam);
        m_AllTeamList.Add(m_TeseOthersTeam);
    }

    /// <summary>
    /// Moves inei1 from my team to the other and inei2 from the other to mine, keeping each name.
    /// If both are the same id, the first move puts it in the other team and the second brings it
    /// back. Writing by indexer overwrites a key that already exists.
    /// </summary>
    public void ChangeZhengyin(int inei1, int inei2)
    {
        if (m_TeseMyTeam.ContainsKey(inei1))
        {
            string m_sName = m_TeseMyTeam[inei1];
            m_TeseMyTeam.Remove(inei1);
            m_TeseOthersTeam[inei1] = m_sName;
        }
        if (m_TeseOthersTeam.ContainsKey(inei2))
        {
            string m_sName = m_TeseOthersTeam[inei2];
            m_TeseOthersTeam.Remove(inei2);
            m_TeseMyTeam[inei2] = m_sName;
        }
    }
    //--------------------陶装合成部分------------------------
    
    public stTaoZhuangHC m_oTaozhaungHC;
    public bool m_bLoadTaozhuang;

    /// <summary>
    /// Each row overwrites m_oTaozhaungHC, so only the last row read is kept; a row is stored only
    /// after all its columns are read.
    /// </summary>
    public bool LoadToazhuangHc()
    {
        string filename = "otherdata/attrres/item/hecheng_taoZhuang";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filename, false);

        if (null == file)
        {
            return false;
        }

        if (false == file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int icount = 0;
        if (false == file.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < icount; i++)
        {
            stTaoZhuangHC pStruct = new stTaoZhuangHC();
            // Column layout: four m_vocation ints, three material id and count pairs, then
            // m_money, m_Successrate, m_StartWuqiId and m_StartFangjuId.
            for (int j = 0; j < 4 ; j++)
            {
                if (false == file.TextGetInt(out pStruct.m_vocation[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            for (int j = 0; j < 3; j++)
            {
                if (false == file.TextGetInt(out pStruct.m_HCcailiaoId[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (false == file.TextGetInt(out pStruct.m_HCcailiaoNum[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }

            }
            if (false == file.TextGetInt(out pStruct.m_money, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out pStruct.m_Successrate, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out pStruct.m_StartWuqiId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (false == file.TextGetInt(out pStruct.m_StartFangjuId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            file.NextLine();

            this.m_oTaozhaungHC = pStruct;
        }
        return ((i == icount) ? true : false);
    }

    /// <summary>
    /// Stays null if the table fails before its first full row; a failed load is tried again on the
    /// next call.
    /// </summary>
    public stTaoZhuangHC FindTaoZhuangHC()
    {
        if (!m_bLoadTaozhuang)
        {
            m_bLoadTaozhuang = LoadToazhuangHc();
        }

        return m_oTaozhaungHC;

    }

    /// <summary>
    /// Writes a short command id, a byte subtype and the id cast to Int16, then sends the packet.
    /// True means it was handed to Send; false means there was no map connection or no packet. Ids
    /// above 32767 wrap when cast.
    /// </summary>
    public bool IntoTeSe(int TeSeid)
    {
        CNet pkNet = CGameWorld.GetApp().MapNet;
        if (null != pkNet)
        {
            CG_CmdPacket pkPacket = pkNet.BeginWrite();
            if (null != pkPacket)
            {
                pkPacket.WriteShort(CmdDefine.c2r_dungeon);
                pkPacket.WriteByte(CmdDefine.DUNGEON_TESE);
                pkPacket.WriteShort((Int16)TeSeid);       //发送活动ID
                pkNet.Send(pkPacket);

                return true;
            }
        }

        return false;
    }

    //----------------剩下几个活动人数跳转-----------------
    //满几个就不再显示
    public List<int> m_iNowJoinActiveList = new List<int>();

    public void clear()
    {
        this.m_iNowJoinActiveList.Clear();
    }

    /// <summary>
    /// Incoming ids carry an offset of 100, so 105 is stored as 5. An id already listed, unknown to
    /// the huodong table, or with m_iOpenLvl above the role's level is ignored; otherwise it is
    /// added, and the join UI and city button refresh when those managers exist.
    /// </summary>
    public void GetJoinActiveInfo(int iid)//得到在参加活动的人
    {
        iid = iid - 100;
        if (this.m_iNowJoinActiveList.Contains(iid))
        {
            return;
        }
        // The lookup goes through the global manager instance rather than this object, so it uses
        // that instance's loaded table.
        CActiveInfodata info = CGameWorld.GetActiveDataManage().FindActiveInfoByActiveId(iid);
        if (info == null)
        {
            return;
        }
        int nowLVL = CGameWorld.MainRole().GetLevel();
        int needyLVL = info.m_iOpenLvl;
        if (needyLVL > nowLVL)
        {
            return;
        }
        this.m_iNowJoinActiveList.Add(iid);
        

        if (this.m_iNowJoinActiveList.Count > 0 && null != IcCommonUIManager.Instance.ActiveJoinManage)
        {
            IcCommonUIManager.Instance.ActiveJoinManage.RefreshActive(iid);
        }

        if (null != IcCommonUIManager.Instance.CityHandUIManage)
        {
            IcCommonUIManager.Instance.CityHandUIManage.UpdateActiveJoinButton();
        }

    }

    /// <summary>
    /// Expects the reduced id as stored by GetJoinActiveInfo, not the offset one: to remove the
    /// entry added for 105, pass 5.
    /// </summary>
    public void RemoveListNum(int iid)
    {
        if (this.m_iNowJoinActiveList.Contains(iid))
        {
            this.m_iNowJoinActiveList.Remove(iid);
        }
    }

}
