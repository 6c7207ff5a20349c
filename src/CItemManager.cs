/*
 * Loads item, equipment, enhancement, shop, VIP and reward tables from CSV resources into
 * in-memory lookups, and provides the client-side checks and network sends that act on them.
 * InitAll and InitAward run their loaders in a fixed order and stop at the first one that fails.
 * Each loader finds the marker keyword, reads a row count with NEXTLINE, reads each row's cells
 * left to right with NEXTWORD, and then moves on with NextLine. Item lookups go through m_oItems,
 * which only Append fills, so later checks such as TryQiangHuaItem, Compare and
 * AppendStringBuilder depend on loading having finished. Send methods write a command id,
 * sub-operation bytes and arguments to the map connection; ReadLimitShopData stores the version
 * that SendVipBuy later sends back.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;

public class CItemManager
{
    public const float DropItem_ProtectedTime = 31.0f;
    public const float DropItem_ExistTime = 59.0f;
    public bool m_bIsBuy = false;
    bool m_isInitVipAward = false;
    ShopItem[] m_vRechargeWelfare;
    private string Url;

    private FirstAward[] m_awardData;

    public int m_iPaoShangCoinType = 0;
    public int m_iPaoShangFlushTime = 0;
    /// <summary>
    /// Set to true by SendLookPaoShang, but only once its packet has actually been sent; nothing in
    /// this class sets it back to false.
    /// </summary>
    public bool m_bPaoShangLook = false;

    public stShijieTiMu m_NowShijieTimu = null;

    /// <summary>
    /// Every loaded item definition, keyed by item id. SortedList keeps the ids in ascending order,
    /// so enumeration, as in MatchingKeywords, visits items from the lowest id up. Only Append adds
    /// entries, and Clear empties it.
    /// </summary>
    SortedList<int, CIsItem> m_oItems = new SortedList<int, CIsItem>();
    /// <summary>
    /// Attribute definitions from the four is_attr files, keyed by short id. LoadTaoZhuangInfo
    /// resolves its attribute ids against this table, so this table must be filled first.
    /// </summary>
    public SortedList<short, CIsObjectAttr> m_ObjectAttr = new SortedList<short, CIsObjectAttr>();
    public SortedList<int, stTaoZhuang> m_oTaoZhuang = new SortedList<int, stTaoZhuang>();
    public Dictionary<int, stNewEnhanceInfo> m_oNewEnhanceInfo = new Dictionary<int, stNewEnhanceInfo>();
    public Dictionary<int, stFangEnhanceInfo> m_ofangEnhanceInfo = new Dictionary<int, stFangEnhanceInfo>();
    public int[] g_iRideExp = { 50, 100, 200, 400, 700, 1100, 1600, 2200, 2900, 3500, 1750, 2000, 2250, 2500, 3000, 4000, 5200, 7000, 9000, 12000 };
    /// <summary>
    /// Twenty thresholds indexed by enhance level 0..19. TryQiangHuaItem requires a weapon's growth
    /// level to reach the entry for its current level; for example, level 3 needs at least 100.
    /// </summary>
    public int[] g_iChengZhangExp = { 10, 20, 50, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 10000 };
    public Dictionary<int, stVipShopData> m_VipShopItem = new Dictionary<int, stVipShopData>();
    /// <summary>
    /// Sixteen slots filled lazily the first time GetVipAward runs InitVipAward; m_isInitVipAward
    /// records whether that load succeeded.
    /// </summary>
    public stNormalAward[] m_VipAward = new stNormalAward[16];
    /// <summary>
    /// Cleared and refilled in place by ReadLimitShopData. GetAllLimitShopData hands out this same
    /// list object, so callers that keep the reference see later refreshes.
    /// </summary>
    List<stVipShopData> m_allLimitShopDatas = new List<stVipShopData>();
    /// <summary>
    /// Drop counts keyed by item id. GetDropOutList writes into it, ClearDorp empties it, and
    /// ShowEnd turns its contents into the award panel.
    /// </summary>
    public Dictionary<int, int> m_DropDic = new Dictionary<int, int>();

    /// <summary>
    /// Thirty slots, where the index is the day id minus one. InitDayAward rejects any file that
    /// does not hold exactly 30 rows.
    /// </summary>
    public stDayAward[] m_pDayAwardList = new stDayAward[30];
    /// <summary>
    /// Sixteen slots, where the index is the row id minus one. GetLvlAward and GetMaxLvlAwardIndex
    /// read the slots in index order.
    /// </summary>
    public stLevelAward[] m_pLvlAwardList = new stLevelAward[16];
    /// <summary>
    /// Indexed by VIP level 0..15. InitVipPower requires 16 rows whose first column equals the slot
    /// index.
    /// </summary>
    public stVipLevel[] m_pVipPowerLevel = new stVipLevel[16];
    public Dictionary<int, stHeiShiConfig> m_allHeiShi = new Dictionary<int, stHeiShiConfig>();

    Dictionary<int, stItemAdvance> m_allItemAdvance = new Dictionary<int, stItemAdvance>();
    List<stOnlineGift> m_onlineGiftList = new List<stOnlineGift>();
    public List<stConsumeAwardData> m_growthPlanDataList = new List<stConsumeAwardData>();

    List<stAideInfo> m_aideInfos = new List<stAideInfo>();

    private Dictionary<int, stNpcShop> m_oAllShop = new Dictionary<int, stNpcShop>();

    public List<stPaoShangItem> m_oAllPaoShangItems = new List<stPaoShangItem>();

    public List<extension> m_inviteawardbData = new List<extension>();
    public List<extension> m_inviteawardaData = new List<extension>();
    /// <summary>
    /// Taken from the first int of the limit-shop packet and written as the last field of each
    /// SendVipBuy packet.
    /// </summary>
    public int VipShopVersion { get; set; }

    /// <summary>
    /// Builds a runtime item instance from a loaded definition. It returns null with a warning when
    /// Search finds nothing, which includes any id below 1. Otherwise it takes a fresh id from the
    /// app, links the shared CIsItem definition and records the owner.
    /// </summary>
    public CIsObject CreateItemObject(int itemId, long ownerDataId)
    {
        CIsObject pItemObject = null;
        CIsItem pItemData = Search(itemId);
        if (pItemData == null)
        {
            IcLog.LogWarning(string.Format("CreateItemObject failed, itemId={0} not found.", itemId));
            return null;
        }

        pItemObject = new CIsObject();
        pItemObject.m_oId = CGameWorld.GetApp().CreateId();
        pItemObject.m_pItem = pItemData;
        pItemObject.m_iHostDataID = ownerDataId;
        // The owner id is stored twice: once on the object and once on the data block returned by
        // QueryData. This method sets both together.
        pItemObject.QueryData().m_HostId = ownerDataId;        // 可能需要延时更新
        return pItemObject;
    }

    /// <summary>
    /// Loads the core item tables in order. The order matters because LoadTaoZhuangInfo looks up
    /// attribute ids in m_ObjectAttr. The first failing step logs an error and returns false,
    /// leaving the earlier tables filled and the later ones empty.
    /// </summary>
    public bool InitAll()
    {
        if (!InitObjectAttr())              // 初始化装备属性
        {
            IcLog.LogError("InitObjectAttr error");
            return false;
        }
        if (!LoadTaoZhuangInfo())           // 装备套装数据
        {
            IcLog.LogError("InitTaoZhuang error.");
            return false;
        }
        // Weapons and then armor go through the equipment parser. Both files store their items
        // through Append, so an id that appears in a later file replaces the earlier definition.
        if (!LoadZhuangBeiData("otherdata/attrres/item/is_weapon"))        // 装载装备数据
        {
            IcLog.LogError("LoadWeaponData error.");
            return false;
        }
        if (!LoadZhuangBeiData("otherdata/attrres/item/is_armor"))         // 装载装备数据
        {
            IcLog.LogError("LoadArmorData error.");
            return false;
        }
        // Potion and general files use the simpler column layout of LoadGeneralData. Because they
        // load after equipment, they also replace any equipment item that has the same id.
        if (!LoadGeneralData("otherdata/attrres/item/is_potion"))          // 装载一般物品数据
        {
            IcLog.LogError("LoadPotionData error.");
            return false;
        }
        if (!LoadGeneralData("otherdata/attrres/item/is_general"))         // 装载一般物品数据
        {
            IcLog.LogError("LoadGeneralData error.");
            return false;
        }
        if (!InitNewEnhanceInfo())          // 初始化装备强化
        {
            IcLog.LogError("LoadEnhanceData error.");
            return false;
        }
        if (!InitFangEnhanceInfo())          // 初始化装备强化
        {
            IcLog.LogError("LoadEnhanceData error.");
            return false;
        }
        if (!InitVipShopData())
        {
            IcLog.LogError("InitVipShopData error.");
            return false;
        }
        if (!InitVipPower())
        {
            IcLog.LogError("InitVipPower error.");
            return false;
        }
        if (!InitHeiShi())
        {
            IcLog.LogError("LoadHeiSHi Error");
            return false;
        }
        if (!LoadItemAdvance())
        {
            IcLog.LogError("evolutionitem Error");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Loads the reward, invite, recharge and first-recharge tables separately from InitAll, using
    /// the same stop-at-first-failure pattern. The invite step loads both invite files before it
    /// returns.
    /// </summary>
    public bool InitAward()
    {
        if (!InitDayAward())
        {
            IcLog.LogError("InitDayAward error.");
            return false;
        }
        if (!InitLvlAward())
        {
            IcLog.LogError("InitLevelAward error.");
            return false;
        }
        if (!InitVipLvlPkg())
        {
            IcLog.LogError("InitVipLvlPkg error.");
            return false;
        }
        if (!LogInviteawardb())
        {
            IcLog.LogError("Inviteawardb error.");
            return false;
        }
        if (!InitShopItem())
        {
            IcLog.LogError("InitShopItem error.");
            return false;
        }
        if (!InitGrowthPlanData())
        { IcLog.LogError("InitGrowthPlanData error."); return false; }
        if (!InitGameAide())
        { IcLog.LogError("GameAide Error"); return false; }
        if (!InitFirstRecharge())
        {
            IcLog.LogError("InitFirstRecharge Error");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Parses an equipment table. Each row is read column by column in a fixed order, so moving any
    /// read changes which file column lands in which field. A missing cell or an out-of-range
    /// attribute type aborts the whole load with false. Rows already appended by then stay in
    /// m_oItems.
    /// </summary>
    private bool LoadZhuangBeiData(string fileName)
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(fileName);
        if (pFile == null)
        { return false; }

        // The count that follows the marker keyword is read with NEXTLINE, which leaves the cursor
        // on the first data row.
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        { return false; }

        int iRealCount = 0;
        for (iRealCount = 0; iRealCount < iCount; iRealCount++)
        {
            CIsItem pItem = new CIsItem();

            int iData = 0;
            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            // The id is stored on the item as a short, and Append keys m_oItems by that short
            // value widened back to int.
            pItem.m_iItemID = (short)iData;

            string szName;
            if (!pFile.TextGetString(out szName, IcCSVFile.NEXTWORD))          // 20:name
            { return false; }
            pItem.Name = szName;                     // 道具名

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nLvl	Lvl
            { return false; }
            pItem.m_iUseLvl = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nType	type
            { return false; }
            pItem.m_eType = (EIsType)iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nCategory	Category
            { return false; }
            // The category column goes through SetQLvl, whereas LoadGeneralData casts the same
            // column straight to EIsQuality.
            pItem.SetQLvl(iData);

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nDropType	DropLevel
            { return false; }
            pItem.m_iDropType = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nStuff	Stuff
            { return false; }
            pItem.m_bDecompose = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nSuit	Part
            { return false; }
            pItem.m_iTaoZhuangId = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // bTrade	IfSell
            { return false; }
            pItem.m_bSell = iData == 0 ? false : true;

            // Equipment is never marked usable; only LoadGeneralData reads a usable column.
            pItem.m_bUseable = false;                   // bUseable	IfCanuse

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nTrade	SellPrice
            { return false; }
            pItem.m_iPrice = iData;

            // Durability is not read from the file. Every equipment item gets the range 0..30000,
            // which is 100 * 300.
            iData = 100;                           // nAII_durability	MaxDurability
            iData *= 300;
            pItem.m_oDurability.Range(0, iData);

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))           // iRolationType1	Attr1
            { return false; }
            // Attribute types must lie in 0..52. A value such as 53 or -1 logs a warning and fails
            // the whole file.
            if (iData < 0 || iData >= 53)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr1 = {1} outOfRange.", pItem.m_iItemID, iData));
                return false;
            }
            pItem.m_iRoleAttr1 = (short)iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))           // iRolationType2	Attr2
            { return false; }
            if (iData < 0 || iData >= 53)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr2 = {1} outOfRange.", pItem.m_iItemID, iData));
                return false;
            }
            pItem.m_iRoleAttr2 = (short)iData;

            int iMin = 0;
            int iMax = 0;
            if (!pFile.TextGetInt(out iMin, IcCSVFile.NEXTWORD))          // nMinAII_Attr1	Attr1data1   min
            { return false; }
            if (!pFile.TextGetInt(out iMax, IcCSVFile.NEXTWORD))          // nMaxAII_Attr1	Attr1data2   max
            { return false; }
            // Each attribute keeps its minimum and maximum roll as a range; for example, cells 5
            // and 12 give 5..12.
            pItem.m_iAttrNum1.Range(iMin, iMax);

            if (!pFile.TextGetInt(out iMin, IcCSVFile.NEXTWORD))          // nMinAII_Attr2	Attr2data1   min
            { return false; }
            if (!pFile.TextGetInt(out iMax, IcCSVFile.NEXTWORD))          // nMaxAII_Attr2	Attr2data2   max
            { return false; }
            pItem.m_iAttrNum2.Range(iMin, iMax);

            //Capacity
            if (pItem.m_eType == EIsType.EIS_Baolie_FM)
            {
                // Only EIS_Baolie_FM equipment gets a stack capacity here; other equipment keeps
                // whatever value CIsItem starts with.
                pItem.m_iCapacity = 9999;
            }

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nMetier	metier
            { return false; }
            pItem.m_iMetier = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // nEngraveSlot	QianKe
            { return false; }
            // A negative engrave-slot cell is taken as its absolute value, so -2 and 2 both give
            // two slots.
            pItem.m_iMingKeMax = Mathf.Abs(iData);

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          	 // nShowType	nShowType
            { return false; }
            pItem.m_iShowType = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          	 // nShowIndex	nShowIndex
            { return false; }
            pItem.m_iShowIndex = iData;

            // LoadSameInfo continues reading from the current cursor, so whatever columns it reads
            // must come after the show-index column in the file.
            if (!pItem.LoadSameInfo(pFile))
            { return false; }

            Append(pItem);
            pFile.NextLine();				                        // 行加1
        }

        return (iRealCount == iCount) ? true : false;
    }

    private bool LoadGeneralData(string fileName)
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(fileName);
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        { return false; }

        int iRealCount = 0;
        for (iRealCount = 0; iRealCount < iCount; iRealCount++)
        {
            CIsItem pItem = new CIsItem();

            int iData = 0;
            string strData = null;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // nID	ID
            { return false; }
            pItem.m_iItemID = (short)iData;

            if (!pFile.TextGetString(out strData, IcCSVFile.NEXTWORD))	   // szName	name
            { return false; }
            pItem.Name = strData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // nLvl	Lvl
            { return false; }
            pItem.m_iUseLvl = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // nType	type
            { return false; }
            pItem.m_eType = (EIsType)iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // nCategory	Category
            { return false; }
            pItem.m_eQLvl = (EIsQuality)iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // bTrade	IfSellbShop
            { return false; }
            pItem.m_bSell = (iData == 0) ? false : true;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // bUseable	IfCanuse
            { return false; }
            pItem.m_bUseable = (iData == 0) ? false : true;
            // The usable cell has three meanings: 0 means not usable, any non-zero value means
            // usable, and exactly 2 also sets m_bNoGuildUse.
            pItem.m_bNoGuildUse = (iData == 2) ? true : false;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // nPileUpper	stack
            { return false; }
            // Stack sizes below 1 are raised to 1. The stack size also becomes the durability
            // maximum, so a cell of 0 gives capacity 1 and durability 0..1.
            if (iData < 1)
            { iData = 1; }
            pItem.m_iCapacity = iData;
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // nTrade	SellPrice
            { return false; }
            pItem.m_iPrice = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // nMetier	metier
            { return false; }
            pItem.m_iMetier = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // iScript	script
            { return false; }
            pItem.m_iScript = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))            // nPublicCD	publicCD
            { return false; }
            pItem.m_iCoolDown = iData;

            if (!pItem.LoadSameInfo(pFile))
            { return false; }

            Append(pItem);
            pFile.NextLine();                   // 行加1
        }

        return true;
    }

    /// <summary>
    /// Runs CountPart on the definition before storing it. An item with an id that is already
    /// present replaces the stored entry instead of being rejected.
    /// </summary>
    public bool Append(CIsItem pItem)
    {
        // A pItem that evaluates to false is turned away before CountPart runs.
        if (!pItem)
        { return false; }

        pItem.CountPart();		                // 计算装备数据

        // Indexer assignment replaces any definition with the same id, so the file loaded last
        // wins.
        m_oItems[pItem.m_iItemID] = pItem;
        return true;
    }

    public void Delete(int iItemID)
    {
        // Removing an id that is not present leaves the list unchanged.
        m_oItems.Remove(iItemID);
    }

    /// <summary>
    /// Ids below 1 return null without a lookup; an id that is missing from the list also gives
    /// null.
    /// </summary>
    public CIsItem Search(int iItemID)
    {
        if (iItemID < 1)
        { return null; }

        CIsItem pItem = null;
        m_oItems.TryGetValue(iItemID, out pItem);
        return pItem;
    }

    /// <summary>
    /// With bColor true it returns QualityName instead of the plain Name. An unknown id yields an
    /// empty string in both cases.
    /// </summary>
    public string ItemName(int iItemID, bool bColor)
    {
        CIsItem pItem = Search(iItemID);

        if (pItem == null)
        { return string.Empty; }

        if (bColor)
        { return pItem.QualityName; }

        return pItem.Name;
    }

    // 计算npc商店，商航道具需求
    public int GetNeedNum(int iItemId, int inum = 0)
    {
        // Ids up to 10010 always need 0. For a known item, a stackable one (capacity above 1)
        // reports 1 and a non-stackable one reports inum; for example, capacity 1 with inum 3
        // gives 3. Unknown ids give 0.
        if (iItemId <= 10010)
        {
            return 0;
        }
        CIsItem Item = Search(iItemId);
        if (Item != null)
        {
            if (Item.m_iCapacity <= 1)
            {
                return inum;
            }
            else
            {
                return 1;
            }
        }
        return 0;
    }

    public bool Find(int iItemID)
    {
        return m_oItems.ContainsKey(iItemID);
    }

    public void Clear()
    {
        // Only items and attributes are cleared; the set, enhance, shop and award tables stay
        // loaded.
        m_oItems.Clear();
        ClearObjectAttr();
    }

    // 动态搜索关键词
    public string MatchingKeywords(string keyword)
    {
        // Returns a comma list that always starts with "0", followed by the ids of items whose
        // names contain the keyword, in ascending id order. The cap is checked before each item,
        // so up to 51 matches are added: after the 51st match i is 51, and the next pass returns.
        // An empty keyword returns an empty string, without the "0" prefix.
        if (keyword == string.Empty)
        {
            return string.Empty;
        }

        int i = 0;
        string IDList = "0";
        foreach (CIsItem pItem in m_oItems.Values)
        {
            if (i > 50)
	        {
                return IDList;
	        }

            if (pItem.Name.Contains(keyword))
            {
                i++;
                // Each match adds ",id"; for example, ids 12 and 40 give "0,12,40".
                IDList += string.Format(",{0}", pItem.m_iItemID);
            }
        }
        return IDList;
    }

    public int Count()
    {
        return m_oItems.Count;
    }

    // 清空属性条数据
    private void ClearObjectAttr()
    {
        m_ObjectAttr.Clear();
    }
    // 初始装备属性
    private bool InitObjectAttr()
    {
        // Reads is_attr_0 through is_attr_3 in turn into m_ObjectAttr. Each header line holds two
        // numbers. The first sets how many rows that file has and must be at least 1. The second
        // is read with NEXTLINE only to reach the first data row.
        int iCount = 0;
        for (int i = 0; i < 4; i++)
        {
            string httpword = "otherdata/attrres/item/is_attr_" + i;

            IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(httpword);
            if (pFile == null)
            { return false; }

            if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            { return false; }

            int icount = 0;
            if (!pFile.TextGetInt(out icount, IcCSVFile.NEXTWORD))
            { return false; }
            if (icount < 1)
            { return false; }

            if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            { return false; }

            CIsObjectAttr pObjAttr = null;
            string _Description = null;
            for (int j = 0; j < icount; j++)
            {
                pObjAttr = new CIsObjectAttr();

                // 装备id
                int id = 0;
                if (!pFile.TextGetInt(out id, IcCSVFile.NEXTWORD))
                { return false; }
                pObjAttr.m_iId = (short)id;

                // 类型
                int type = 0;
                // Type and quality are read only to step past their columns; neither value is
                // stored.
                if (!pFile.TextGetInt(out type, IcCSVFile.NEXTWORD))
                { return false; }

                // 品质
                int quality = 0;
                if (!pFile.TextGetInt(out quality, IcCSVFile.NEXTWORD))
                { return false; }

                // 叠加数量
                int addUpNum = 0;
                if (!pFile.TextGetInt(out addUpNum, IcCSVFile.NEXTWORD))
                { return false; }
                pObjAttr.m_iAddUpNum = addUpNum;

                // 最小值
                int attrnumMin = 0;
                if (!pFile.TextGetInt(out attrnumMin, IcCSVFile.NEXTWORD))
                { return false; }
                pObjAttr.m_iAttrNum.Min = attrnumMin;

                // 最大值
                int attrnumMax = 0;
                if (!pFile.TextGetInt(out attrnumMax, IcCSVFile.NEXTWORD))
                { return false; }
                pObjAttr.m_iAttrNum.Max = attrnumMax;

                // 传奇装备列表
                int attrindex = 0;
                if (!pFile.TextGetInt(out attrindex, IcCSVFile.NEXTWORD))
                { return false; }
                pObjAttr.m_iIndex = attrindex;

                // 数值字符数
                int attrvaluenum = 0;
                if (!pFile.TextGetInt(out attrvaluenum, IcCSVFile.NEXTWORD))
                { return false; }
                pObjAttr.m_iValueNum = attrvaluenum;

                //描述字符串
                if (!pFile.TextGetString(out _Description, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObjAttr.m_szDescription = _Description;

                // 属性信息
                int info = 0;
                if (!pFile.TextGetInt(out info, IcCSVFile.NEXTWORD))
                { return false; }
                pObjAttr.m_eAttrInfo = (EAttrInfo)info;

                // Keyed by the short id, so a later file or row with the same id replaces this
                // entry.
                m_ObjectAttr[pObjAttr.m_iId] = pObjAttr;
                pFile.NextLine();
            }
        }

        return true;
    }
    // 捞出对应属性
    public CIsObjectAttr FindObjectAttr(int id)
    {
        // Negative ids are turned positive before the lookup, so -12 and 12 find the same
        // attribute. An unknown id returns null.
        if (id < 0)
        {
            id = -id;
        }
        CIsObjectAttr pAttr;
        // The id is narrowed to short to match the key type of m_ObjectAttr.
        m_ObjectAttr.TryGetValue((short)id, out pAttr);
        return pAttr;
    }

    // 装备套装数据
    public bool LoadTaoZhuangInfo()
    {
        // Loads equipment sets. Each row holds an id, a name, a power value and three attribute
        // ids. Every positive attribute id must already exist in m_ObjectAttr, otherwise the load
        // logs a warning and fails.
        string szFileName = "otherdata/attrres/item/taozhuang";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        { return false; }

        string stringvalue = null;

        for (int i = 0; i < iCount; i++)
        {
            int id = 0;
            if (!pFile.TextGetInt(out id, IcCSVFile.NEXTWORD))
            { return false; }

            // A repeated set id aborts the load instead of replacing the earlier set, unlike the
            // item and attribute tables.
            if (GetTaoZhuang(id) != null)
            { return false; }

            stTaoZhuang pTao = new stTaoZhuang();
            pTao.m_iId = id;

            if (!pFile.TextGetString(out stringvalue, IcCSVFile.NEXTWORD))
            { return false; }
            pTao.m_strName = stringvalue;

            int iNum = 0;
            if (!pFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
            { return false; }
            pTao.m_iZhanli = iNum;

            for (int j = 0; j < 3; j++)
            {
                pTao.m_pInfo[j] = null;

                int iAttrId = 0;
                if (!pFile.TextGetInt(out iAttrId, IcCSVFile.NEXTWORD))
                { return false; }

                // An attribute id of zero or below leaves that slot null, so a set can carry fewer
                // than three bonuses.
                if (iAttrId > 0)
                {
                    CIsObjectAttr pAttr = FindObjectAttr(iAttrId);
                    if (pAttr == null)
                    {
                        IcLog.LogWarning(string.Format("LoadTaoZhuangInfo error, arrt not found. taozhuan id={0},iAttrId={1}", pTao.m_iId, iAttrId));
                        return false;
                    }

                    CIsAttrData pObjAttrData = new CIsAttrData();
                    // The bonus value is fixed at the attribute's minimum roll, and the data is
                    // tagged with this set's id.
                    pObjAttrData.SetAttr(pAttr.m_iAttrNum.Min, pAttr, 0);
                    pObjAttrData.m_iTaoZhuangId = pTao.m_iId;
                    pTao.m_pInfo[j] = pObjAttrData;
                }
            }

            // The duplicate check above ensures this Add never meets an existing key.
            m_oTaoZhuang.Add(pTao.m_iId, pTao);
            pFile.NextLine();			                            // 行加1
        }

        return true;
    }
    // 捞出对应套装
    public stTaoZhuang GetTaoZhuang(int iId)
    {
        stTaoZhuang pTao;
        m_oTaoZhuang.TryGetValue(iId, out pTao);
        return pTao;
    }



    // 初始化新装备强化
    private bool InitNewEnhanceInfo()
    {
        // Each row is an index followed by 20 levels of four ints (value, money, base success rate
        // and maximum fail count), so a row holds 81 numbers. The index is the item type value
        // that GetNewEnhanceInfo looks up. A repeated index replaces the earlier row.
        string szFileName = "otherdata/attrres/item/enhance";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iGroup = 0;
        if (!pFile.TextGetInt(out iGroup, IcCSVFile.NEXTLINE))
        { return false; }

        int iData = 0;
        stNewEnhanceInfo pInfo = null;
        int iIndex = 0;
        for (int i = 0; i < iGroup; i++)
        {
            if (!pFile.TextGetInt(out iIndex, IcCSVFile.NEXTWORD))          // iIndex	iIndex
            { return false; }

            pInfo = new stNewEnhanceInfo();

            // The 20 levels match the 0..19 level range that TryQiangHuaItem checks before it
            // reads m_iMoney.
            for (int j = 0; j < 20; j++)
            {
                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // Enhance nValue
                { return false; }
                pInfo.m_iValue[j] = iData;

                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // Enhance nMoney
                { return false; }
                pInfo.m_iMoney[j] = iData;

                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // Enhance successRate	
                { return false; }
                pInfo.m_iBaseLuck[j] = iData;

                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // Enhance MaxFailNum
                { return false; }
                pInfo.m_iMaxFailNum[j] = iData;
            }

            m_oNewEnhanceInfo[iIndex] = pInfo;
            pFile.NextLine();			                            // 行加1
        }

        return true;
    }
    // 捞出装备强化数据
    public stNewEnhanceInfo GetNewEnhanceInfo(int iType, short iTypeId)
    {
        // Looks up by item type, except that item id 17301 always uses type key 60 whatever iType
        // is. Returns null when no row exists for the key.
        if (iTypeId == 17301)//破碎装备
        {
            iType = 60;
        }

        stNewEnhanceInfo szNewEnhanceInfo = null;
        if (m_oNewEnhanceInfo.TryGetValue(iType, out szNewEnhanceInfo))
        {
            return szNewEnhanceInfo;
        }
        return null;
    }
    // 初始化放强化
    private bool InitFangEnhanceInfo()
    {
        // Uses the same layout as InitNewEnhanceInfo, except that the fourth number of each level
        // goes to m_failPlusLuck instead of a maximum fail count.
        string szFileName = "otherdata/attrres/item/enhance_fang";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iGroup = 0;
        if (!pFile.TextGetInt(out iGroup, IcCSVFile.NEXTLINE))
        { return false; }

        int iData = 0;
        stFangEnhanceInfo pInfo = null;
        int iIndex = 0;
        for (int i = 0; i < iGroup; i++)
        {
            if (!pFile.TextGetInt(out iIndex, IcCSVFile.NEXTWORD))          // iIndex	iIndex
            { return false; }

            pInfo = new stFangEnhanceInfo();

            for (int j = 0; j < 20; j++)
            {
                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // Enhance nValue
                { return false; }
                pInfo.m_iValue[j] = iData;

                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // Enhance nMoney
                { return false; }
                pInfo.m_iMoney[j] = iData;

                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // Enhance successRate	
                { return false; }
                pInfo.m_iBaseLuck[j] = iData;

                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))          // Enhance failPlusLuck
                { return false; }
                pInfo.m_failPlusLuck[j] = iData;
            }

            m_ofangEnhanceInfo[iIndex] = pInfo;
            pFile.NextLine();			                            // 行加1
        }

        return true;
    }
    // 捞出装备强化数据
    public stFangEnhanceInfo GetFangEnhanceInfo(int iType)
    {
        // A plain lookup by type with no id remapping; returns null when the type is absent.
        stFangEnhanceInfo szFangEnhanceInfo = null;
        if (m_ofangEnhanceInfo.TryGetValue(iType, out szFangEnhanceInfo))
        {
            return szFangEnhanceInfo;
        }
        return null;
    }


    /// <summary>
    /// 强化 和 强化消耗
    /// </summary>
    public int GetStrengthItemConsume(CIsObject pObject, ref int iMeterId, ref int iMeterNum)
    {
        return 0;
    }

    public int GetStrengthNeed(CIsObject pObject, ref int iMeterId, ref int iMeterNum, int iAddLvl)
    {
        return 0;
    }
    /// <summary>
    /// 强化武器消耗检查
    /// </summary>
    public bool TryQiangHuaItem(int iItemId,int iRoleId,int[] iLuckItemId)
    {
        // Client-side gate for enhancing an item. It checks the four luck slots, locates the
        // target item, and then requires a red-star weapon with an E_BLingShi attribute of at
        // least 1, enough growth, valid luck items and an affordable cost. It only returns a
        // verdict and pushes tips; it sends nothing.
        CIsContainer backbox = CGameWorld.MainRole().GetBackPack();
        if (backbox == null)
        {
            return false;
        }

        // Exactly four luck slots are expected; a slot value below 1 means the slot is empty.
        if (iLuckItemId.Length != 4)
        {
            return false;
        }

        for (int i = 0; i < 4; i++)
        {
            if (iLuckItemId[i] < 1)
            {
                continue;
            }
            if (iItemId == iLuckItemId[i])
            {
                return false;
            }
            // Each filled slot is compared only with the slots after it, so any pair of equal ids
            // fails. For example, {5, 0, 5, 0} is rejected while {5, 0, 0, 0} passes. A slot equal
            // to the item being enhanced also fails.
            for (int j = i; j < 4; j++)
            {
                if (j != i)
                {
                    if (iLuckItemId[i] == iLuckItemId[j])
                    {
                        return false;
                    }
                }
            }
        }

        CIsObject m_obj = null;
        IcRole m_ocwner = null;
        // iRoleId decides where the item is found: a negative value means the main role's
        // backpack, 0 means the main role's equipment, and a positive value means the equipment of
        // the servant with that data id.
        if (iRoleId<0)
        {
            m_obj = backbox.QueryItemId(iItemId);
        }
        else
        {
            if (iRoleId>0)
            {
                m_ocwner = CGameWorld.MainRole().GetServantByDataId(iRoleId);
            }
            else
            {
                m_ocwner = CGameWorld.MainRole();
            }
            if (m_ocwner == null)
            {
                return false;
            }
            m_obj = m_ocwner.GetEquipBox().FindPetItemById(iItemId);
        }

        if (m_obj == null)
        {
            return false;
        }
        CIsData m_data = m_obj.QueryData();
        CIsItem m_item = m_obj.QueryItem();
        if (m_data == null || m_item == null)
        {
            return false;
        }
        int iLvl = m_data.GetAttr((int)EAttrType.EAT_Lvl);
        // The level must be 0..19 because it indexes the 20-entry tables g_iChengZhangExp and
        // m_iMoney below.
        if (iLvl<0 || iLvl>=20)
        {
            return false;
        }
        // Types from EIS_Task upward are rejected here, and the next check narrows the allowed
        // types further, to weapons only.
        if ((int)m_item.m_eType>=(int)EIsType.EIS_Task)
        {
            return false;
        }

        if (m_item.m_eType == EIsType.EIS_Weapon)
        {
            if (m_data.GetAttr((int)EAttrType.EAT_Star) != (int)EIsQuality.EIS_Red)
            {
                return false;
            }

            // A red weapon also needs an E_BLingShi attribute of at least 1 and growth at or above
            // its level's threshold; each failure pushes its own tip. For example, level 4 needs
            // growth of at least 200.
            if (m_data.GetAttr((int)EAttrType.E_BLingShi) < 1)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_1"));
                return false;
            }
            if (m_data.GetAttr((int)EAttrType.EAT_ChengZhangLvl) < g_iChengZhangExp[iLvl])
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_2"));
                return false;
            }
        }
        else
        {
            return false;
        }
        int iCost = 0;
        // A filled slot whose object or data cannot be found in the backpack is skipped. A found
        // item that is not EIS_ELF_TEAR fails the whole check.
        for (int j = 0; j < 4; j++)
        {
            if (iLuckItemId[j] < 1)
            {
                continue;
            }
            CIsObject luck_item = backbox.QueryItemId(iLuckItemId[j]);
            if (!luck_item)
            {
                continue;
            }
            CIsItem item = luck_item.QueryItem();
            CIsData luck_data = luck_item.QueryData();
            if (!item || !luck_data)
            {
                continue;
            }

            if (item.m_eType == EIsType.EIS_ELF_TEAR)
            {
                iCost += item.m_iVNum0;
            }
            else
            {
                return false;
            }
        }

        // The money needed comes from the enhance row for the weapon's type, at its current level;
        // a negative cost fails the check.
        stNewEnhanceInfo pEnhanceInfo = GetNewEnhanceInfo((int)m_item.m_eType, m_item.m_iItemID);
        if (pEnhanceInfo == null)
        { return false; }

        int iNeedMoney = pEnhanceInfo.m_iMoney[iLvl];
        if (iNeedMoney < 0)
        { return false; }

        // The final gate passes iNeedMoney to MainRole().TryUseTongBan; if that call refuses, the
        // gold error message is shown.
        if (!CGameWorld.MainRole().TryUseTongBan(iNeedMoney))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return false;
        }
        return true;
    }
    /// <summary>
    /// 武器吸收检查
    /// </summary>
    public bool TryXiShouItem(int iItemId,int iRoleId,int iBeiXiId,int iBaoHuItem)
    {
        // Checks whether one weapon can absorb another. The target must be a red-star weapon. The
        // absorbed item must be in the backpack, usable at the player's level, below red star, and
        // of the same type and profession as the target. The optional protection item must be one
        // of the two Baolie types. The method only returns a verdict and pushes tips.
        CIsContainer backbox = CGameWorld.MainRole().GetBackPack();
        if (backbox == null)
        {
            return false;
        }
        // The three ids must all differ from one another, and this holds even when no protection
        // item is given.
        if (iItemId == iBeiXiId)
        {
            return false;
        }
        if (iItemId == iBaoHuItem)
        {
            return false;
        }
        if (iBeiXiId == iBaoHuItem)
        {
            return false;
        }
        CIsObject m_obj = null;
        IcRole m_ocwner = null;
        if (iRoleId<0)
        {
            m_obj = backbox.QueryItemId(iItemId);
        }
        else
        {
            if (iRoleId > 0)
            {
                m_ocwner = CGameWorld.MainRole().GetServantByDataId(iRoleId);
            }
            else
            {
                m_ocwner = CGameWorld.MainRole();
            }
            if (m_ocwner == null)
            {
                return false;
            }
            m_obj = m_ocwner.GetEquipBox().FindPetItemById(iItemId);
        }

        if (m_obj == null)
        {
            return false;
        }
        CIsData m_data = m_obj.QueryData();
        CIsItem m_item = m_obj.QueryItem();
        if (m_data == null || m_item == null)
        {
            return false;
        }
        if (m_item.m_eType != EIsType.EIS_Weapon)
        {
            return false;
        }
        if (m_data.GetAttr((int)EAttrType.EAT_Star) != (int)EIsQuality.EIS_Red)
        {
            return false;
        }

        CIsObject luck_item = null;

        luck_item = backbox.QueryItemId(iBeiXiId);
        if (!luck_item)
        {
            return false;
        }
        CIsData luck_data = luck_item.QueryData();
        CIsItem luck_tiem = luck_item.QueryItem();
        if (luck_data == null || luck_tiem == null)
        {
            return false;
        }
        // The absorbed item's use level may not exceed the player's level; otherwise a tip is
        // shown.
        if (luck_tiem.m_iUseLvl > CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL))
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_3"));
            return false;
        }
        // The absorbed item must be below red star, the reverse of the check on the target.
        if (luck_data.GetAttr((int)EAttrType.EAT_Star) >= (int)EIsQuality.EIS_Red)
        {
            return false;
        }

        if (m_item.m_eType != luck_tiem.m_eType)
        {
            return false;
        }

        // Profession must match exactly; unlike GetcBlurbList, a profession of 0 is not accepted
        // as matching any profession.
        if (m_item.m_iMetier != luck_tiem.m_iMetier)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_4"));
            return false;
        }

        // The gold cost is the absorbed item's use level squared, times 100; for example, level 30
        // gives 90000. A level-0 item costs 0, and the next check rejects it.
        int iNeedGold = luck_tiem.m_iUseLvl * luck_tiem.m_iUseLvl * 100;
        if (iNeedGold < 1)
        {
            return false;
        }

        if (!CGameWorld.MainRole().TryUseTongBan(iNeedGold))
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_201"));
            return false;
        }

        CIsObject luck_item2 = null;
        // The protection item is optional, and only ids above 0 are looked up. A given protection
        // item must exist in the backpack and be EIS_Baolie_ATTR or EIS_Baolie_BASE.
        if (iBaoHuItem > 0)
        {
            luck_item2 = backbox.QueryItemId(iBaoHuItem);
            if (!luck_item2)
            {
                return false;
            }

            CIsData luck_data2 = luck_item2.QueryData();
            CIsItem luck_item2_item = luck_item2.QueryItem();
            if (luck_data2 == null || luck_item2_item == null)
            {
                return false;
            }
            if (luck_item2_item.m_eType != EIsType.EIS_Baolie_ATTR && luck_item2_item.m_eType != EIsType.EIS_Baolie_BASE)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Loads VIP shop rows into m_VipShopItem, keyed by each row's own index column. The first cell
    /// of a row acts as a switch: 0 skips the rest of that row, but the row still counts toward the
    /// header total.
    /// </summary>
    private bool InitVipShopData()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vipshop");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        { return false; }

        int iData = 0;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }

            // NextLine has to run before continue so that the next row is read from its own first
            // cell.
            if (iData == 0)
            {
                pFile.NextLine();
                continue;
            }

            stVipShopData pItem = new stVipShopData();

            // TextGetInt writes straight into the fields through out arguments, so the order of
            // these reads is the column order in the file.
            if (!pFile.TextGetInt(out pItem.m_iIndex, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_iItemId, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_iNum, IcCSVFile.NEXTWORD))
            { return false; }

            // action
            if (!pFile.TextGetInt(out pItem.m_iScript, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_iNeedLv, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_ilvl, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pItem.m_iMoneyType = (EShopMoneyType)iData;

            if (!pFile.TextGetInt(out pItem.m_iNeedMoney, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_iBuyType, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_iPage, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetString(out pItem.m_strInfo, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetString(out pItem.m_ItemName, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_timeMax, IcCSVFile.NEXTWORD))
            { return false; }

            // A repeated index replaces the earlier row.
            m_VipShopItem[pItem.m_iIndex] = pItem;
            pFile.NextLine();
        }

        return true;
    }
    /// <summary>
    /// Builds the list for one shop page from m_VipShopItem. It keeps only rows whose VIP-level and
    /// character-level requirements the main role meets, and whose item matches the fight role's
    /// profession or has profession 0. A row whose item id has no definition is still kept when the
    /// id is 1..19.
    /// </summary>
    public List<stVipShopData> GetcBlurbList(int yema)
    {
        CIsItem item;

        List<stVipShopData> list = new List<stVipShopData>();
        foreach (stVipShopData pSaleItem in m_VipShopItem.Values)
        {
            IcRole role = CGameWorld.MainRole();


            // The role is fetched again for each row, and both requirements must be met or
            // exceeded.
            if (role.GetVipLv() >= pSaleItem.m_iNeedLv && role.GetAttr((int)ERoleAttr.ERA_LEVEL) >= pSaleItem.m_ilvl)
            {
                // The suggestion page ignores the bits of yema. It takes rows whose page mask has
                // bit 0x2 or 0x4 set: page 6 or page 2 qualifies, page 8 does not, and rows with
                // page -1 are excluded.
                if (yema == (int)EShopPage.EShop_Suggestion)
                {
                    if (pSaleItem.m_iPage != -1)
                    {
                        if ((0x00000002 & pSaleItem.m_iPage) != 0 || (0x00000004 & pSaleItem.m_iPage) != 0)
                        {
                            if (yema != -1)
                            {
                                item = CGameWorld.GetItemManager().Search(pSaleItem.m_iItemId);
                                if (item != null)
                                {
                                    int iCurrCorps = CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_METIER);
                                    if (item.m_iMetier == iCurrCorps || item.m_iMetier == 0)
                                    {
                                        list.Add(pSaleItem);
                                    }
                                }
                                else if (pSaleItem.m_iItemId>0 && pSaleItem.m_iItemId<20)
                                {
                                    list.Add(pSaleItem);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // && binds tighter than ||. A page of -1 matches only when yema is also -1.
                    // Otherwise the page and yema must share a bit and yema must not be -1; for
                    // example, page 6 with yema 4 matches because 6 & 4 is 4.
                    if (pSaleItem.m_iPage == -1 && pSaleItem.m_iPage == yema || pSaleItem.m_iPage != -1 && (yema & pSaleItem.m_iPage) != 0 && yema != -1)
                    {
                        item = CGameWorld.GetItemManager().Search(pSaleItem.m_iItemId);
                        if (item != null)
                        {
                            int iCurrCorps = CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_METIER);
                            if (item.m_iMetier == iCurrCorps || item.m_iMetier == 0)
                            {
                                list.Add(pSaleItem);
                            }
                        }
                        else if (pSaleItem.m_iItemId>0 && pSaleItem.m_iItemId<20)
                        {
                            list.Add(pSaleItem);
                        }
                    }
                }
            }
        }
        return list;
    }

    public stVipShopData GetVipShopItem(int index)
    {
        stVipShopData item = null;
        if (m_VipShopItem.TryGetValue(index, out item))
        {
            return item;
        }
        return null;
    }
    /// <summary>
    /// A linear scan that returns the first row selling iItemId. When several rows sell the same
    /// item, the dictionary's enumeration order decides which one is returned.
    /// </summary>
    public stVipShopData GetiItemIdVipShopItem(int iItemId)
    {
        foreach (stVipShopData pSaleItem in m_VipShopItem.Values)
        {
            if (pSaleItem.m_iItemId == iItemId)
            {
                return pSaleItem;
            }
        }

        return null;
    }
    /// <summary>
    /// Returns null for a money type outside 0 to EShopMoneyType_Max - 1; otherwise returns a new
    /// list of the rows priced in that money type.
    /// </summary>
    public List<stVipShopData> GetVipShopList(EShopMoneyType iType)
    {
        if (iType<0 || iType>=EShopMoneyType.EShopMoneyType_Max)
        {
            return null;
        }
        List<stVipShopData> list = new List<stVipShopData>();
        foreach (stVipShopData item in m_VipShopItem.Values)
        {
            if (item!=null && item.m_iMoneyType==iType)
            {
                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// Reads the vippower file with an award layout: level id, two columns read only to advance the
    /// cursor, VIP-coin cost, four type/value pairs and the old price. The file must hold exactly
    /// 16 rows, stored in order into m_VipAward.
    /// </summary>
    private bool InitVipAward()
    {
        string szFileName = "otherdata/attrres/vippower";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iGroup = 0;
        if (!pFile.TextGetInt(out iGroup, IcCSVFile.NEXTLINE))
        { return false; }

        if (iGroup != 16)
        {
            IcLog.Log(string.Format("error - huoyueinfo.txt icount ={0}", iGroup));
            return false;
        }

        int iData = 0;
        for (int i = 0; i < iGroup; ++i)
        {
            // A new award object is created for each row, so slots after a failed row stay as they
            // were.
            stNormalAward pAward = new stNormalAward();

            // 级别
            if (!pFile.TextGetInt(out pAward.sAwardId, IcCSVFile.NEXTWORD))
            { return false; }
            // 类型
            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            // 数量
            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            // 消费vip币
            if (!pFile.TextGetInt(out pAward.lValue, IcCSVFile.NEXTWORD))
            { return false; }
            //物品
            for (int j = 0; j < 4; ++j)
            {
                if (!pFile.TextGetInt(out pAward.iAwardType[j], IcCSVFile.NEXTWORD))
                { return false; }
                if (!pFile.TextGetInt(out pAward.iAwardValue[j], IcCSVFile.NEXTWORD))
                { return false; }
            }
            // 原价
            if (!pFile.TextGetInt(out pAward.iOldCost, IcCSVFile.NEXTWORD))
            { return false; }

            m_VipAward[i] = pAward;
            pFile.NextLine();			                        // 行加1
        }

        return true;
    }

    /// <summary>
    /// Loads the awards on first use. A failed load leaves m_isInitVipAward false, so the next call
    /// tries again. Ids outside 0..15 return null, and a slot can still be null if loading stopped
    /// early.
    /// </summary>
    public stNormalAward GetVipAward(int id)
    {
        if (!m_isInitVipAward)
        {
            m_isInitVipAward = InitVipAward();
        }
        if (id >= 0 && id < 16)
        {
            return m_VipAward[id];
        }
        return null;
    }

    public List<stVipShopData> GetAllLimitShopData()
    {
        return m_allLimitShopDatas;
    }

    // Interface: Send
    public void SendGetMallQuotaData()
    {
        // Requests the limit-shop data, whose reply ReadLimitShopData handles. Nothing is sent
        // when there is no map connection or BeginWrite returns no packet.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_shop_item);
                pPacket.WriteInt(0);
                pPacket.WriteByte(23);
                pNet.Send(pPacket);
            }
        }
    }

    // Interface: Recv
    public void ReadLimitShopData(CG_CmdPacket pPacket)
    {
        // Replaces the limit-shop list from a packet: the version comes first, then up to 20
        // entries. The loop stops when ReadData fails, or after an entry that sets count to -1.
        // That entry is still added because the check runs before the next read.
        m_allLimitShopDatas.Clear();

        VipShopVersion = pPacket.ReadInt();

        int count = 0;
        for (int i = 0; i < 20; i++)
        {
            if (count == -1)
                break;
            stVipShopData tmp = new stVipShopData();
            if (!tmp.ReadData(pPacket, out count))
                break;
            m_allLimitShopDatas.Add(tmp);
        }

        // Each UI refresh runs only if its manager currently exists.
        if (IcCommonUIManager.Instance.mallQuatoManager != null)
        {
            IcCommonUIManager.Instance.mallQuatoManager.ShowMallQuotaItems();
        }

        if(IcCommonUIManager.Instance.MainCityManage!=null)
        {
            IcCommonUIManager.Instance.MainCityManage.RefreshXiangouBtn();
        }
    }

    /// <summary>
    /// Sends a purchase for pData's item. An iNum above 0 overrides the row's default quantity,
    /// while iNum 0 sends m_iNum. The item id and quantity are cut to shorts, and the stored
    /// VipShopVersion is written last.
    /// </summary>
    public void SendVipBuy(stVipShopData pData, short iNum = 0)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_shop_item);
                pPacket.WriteInt(0);
                pPacket.WriteByte(9);
                pPacket.WriteShort((short)pData.m_iItemId);
                if (iNum > 0)
                {
                    pPacket.WriteShort(iNum);
                }
                else
                {
                    pPacket.WriteShort((short)pData.m_iNum);
                }
                pPacket.WriteInt(VipShopVersion);
                pNet.Send(pPacket);
            }
        }
    }

    /// <summary>
    /// Maps an equipment type to the item granted for decomposing it. Armor, glove, shoe, cap and
    /// weapon share one id, and necklace, amulet and ring share another. Tasks give 0 and every
    /// other type gives -1.
    /// </summary>
    public int GetFenJieAwardItem(EIsType eType)
    {
        int iItemId = -1;
        switch (eType)
        {
            case EIsType.EIS_Armor:
            case EIsType.EIS_Glove:
            case EIsType.EIS_Shoe:
            case EIsType.EIS_Cap:
            case EIsType.EIS_Weapon:
                {
                    iItemId = 25091;
                }
                break;
            case EIsType.EIS_Necklace:
            case EIsType.EIS_Amulets:
            case EIsType.EIS_Ring:
                {
                    iItemId = 25092;
                }
                break;
            case EIsType.EIS_Task:
                {
                    iItemId = 0;
                }
                break;
            default:
                {
                    iItemId = -1;
                }
                break;
        }
        return iItemId;
    }

    /// <summary>
    /// Returns false for a missing object, definition or data block. Shows a tip when the
    /// definition's decompose value is below 1.
    /// </summary>
    public bool TryFenJieItem(CIsObject pObj)
    {
        if (pObj == null)
        {
            return false;
        }

        CIsItem pItem = pObj.QueryItem();
        if (pItem == null)
        {
            return false;
        }

        CIsData pData = pObj.QueryData();
        if (pData == null)
        {
            return false;
        }

        int iFenJie = pItem.m_bDecompose;
        if (iFenJie < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_CantFjItem"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reports whether decomposing this item should show a prompt first. It returns true when the
    /// definition's tip flag is above 0, the item's enhance level is above 0, or its star is red or
    /// higher. Otherwise it returns false, including when part of the object is missing.
    /// </summary>
    public bool TryNeedFenJieItem(CIsObject pObj)
    {
        if (pObj == null)
        {
            return false;
        }

        CIsItem pItem = pObj.QueryItem();
        if (pItem == null)
        {
            return false;
        }

        CIsData pData = pObj.QueryData();
        if (pData == null)
        {
            return false;
        }

        int needTips = pItem.m_bDecomposeUseTips;
        if (needTips > 0)
        {
            return true;
        }

        int iLvl = pData.GetAttr((int)EAttrType.EAT_Lvl);
        if (iLvl > 0)
        {
            return true;
        }

        if (pData.GetAttr((int)EAttrType.EAT_Star) >= (int)EIsQuality.EIS_Red)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when the main role's weapon slot holds a red-star item, or when any servant has
    /// a red-star item in any equipped slot, not only in the weapon slot.
    /// </summary>
    public bool BEquipStrengWeapon()
    {
        // 判断主角
        CIsEquipmentBox pEquipMent = CGameWorld.MainRole().GetEquipBox();
        if (pEquipMent != null)
        {
            CIsObject pWeapon = pEquipMent.FindPetItemByPort(EEquipPart.EEP_Weapon);
            if (pWeapon != null && pWeapon.m_oData.GetAttr((int)EAttrType.EAT_Star) == (int)EIsQuality.EIS_Red)
            {
                return true;
            }
        }

        //判断宠物
        List<IcRole> vServant = CGameWorld.MainRole().GetServantList(true);
        if (vServant == null)
        {
            return false;
        }

        for (int i = 0; i < vServant.Count; i++)
        {
            CIsEquipmentBox pEquipMent2 = vServant[i].GetEquipBox();
            if (pEquipMent2 == null)
            {
                continue;
            }

            CIsObject[] pItems = pEquipMent2.GetAllItem();
            for (int j = 0; j < pItems.Length; j++)
            {
                if (pItems[j] != null && pItems[j].m_oData.GetAttr((int)EAttrType.EAT_Star) == (int)EIsQuality.EIS_Red)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sends the decompose-all request for iOid; FenJieItem sends the single-item form of the same
    /// command.
    /// </summary>
    public void OneBtnFenJieItem(int iOid)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_comp_item);
                pPacket.WriteByte(CmdDefine.COMP_ITEM_FENJIE_ALL);
                pPacket.WriteInt(iOid);
                pNet.Send(pPacket);
            }
        }
    }

    public void FenJieItem(int iOid)
    {
        // When the backpack panel manager exists and IsBtnFenjie is false, the request is dropped.
        // Without that manager, the request is sent.
        if (IcCommonUIManager.Instance.BackPackPanelManage && !IcCommonUIManager.Instance.IsBtnFenjie)
            return;
            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                CG_CmdPacket pPacket = pNet.BeginWrite();
                if (pPacket != null)
                {
                    pPacket.WriteShort(CmdDefine.c2r_comp_item);
                    pPacket.WriteByte(CmdDefine.COMP_ITEM_FENJIE);
                    pPacket.WriteInt(iOid);
                    pNet.Send(pPacket);
                }
            }
        
    }

    /// <summary>
    /// Opens the window for a material-source index, applying the level, guild, servant, mount or
    /// activity check of each case. Indexes 0 and 1 do nothing. Indexes 201..299 that have no case
    /// of their own open HuodongPanel with gotoTarget set to the index.
    /// </summary>
    public void GotoOtherPlane(int index)
    {
        if (index == 0 || index == 1)
        {
            return;
        }

        switch (index)
        {
            case (int)EMaterialDefault.EMD_LIFESKILL:
                {
                    IcCommonUIManager.Instance.OpenWindow("SkillUI");
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LIFESKILL;
                }
                break;
            case (int)EMaterialDefault.EMD_ZHUANZHI:
                {
                    IcCommonUIManager.Instance.OpenWindow("rolepanel 1");
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ZHUANZHI;
                }
                break;
            case (int)EMaterialDefault.EMD_HIRE_SERVENT:
                {
                    //雇佣兵面板
                    int servantCount = CGameWorld.MainRole().GetServantCount();
                    // Needs at least one servant; otherwise a tip is shown and no window opens.
                    if (servantCount <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_5"));
                        return;
                    }
                    IcCommonUIManager.Instance.OpenWindow("mercenarypanel");
                }
                break;
            case (int)EMaterialDefault.EMD_QIANGHUA:
                {
                    IcCommonUIManager.Instance.OpenWindow("ItemStrengthenPlane");
                }
                break;
            case (int)EMaterialDefault.EMD_ZHUANGBEI_CAST:
                {
                    IcCommonUIManager.Instance.OpenWindow("castpanel");
                }
                break;
            case (int)EMaterialDefault.EMD_Weapon_XiShou:
                {
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Weapon_XiShou;
                    IcCommonUIManager.Instance.OpenWindow("castpanel");
                }
                break;
            case (int)EMaterialDefault.EMD_CRYSTAL://水晶镶嵌面板
                {
                    IcCommonUIManager.Instance.OpenWindow("CrystalMosaicUINew");
                }
                break;
            case (int)EMaterialDefault.EMD_GuildJuanXian://公会捐献
                {
                    if (CGameWorld.MainRole().m_iGuildId > 0)
                    {
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildJuanXian;
                        IcCommonUIManager.Instance.OpenWindow("myguildpanel");
                    }
                    else
                    {
                        IcCommonUIManager.Instance.OpenWindow("guildpanel");
                    }
                }
                break;
            case (int)EMaterialDefault.EMD_Ride:
                {
                    EEquipPart nPort = CItemDefine.GetPartByType(EIsType.EIS_Ride);
                    // The mount slot index must lie within 0..EEP_PetEquipPartMax before it is
                    // used to index m_PetItem.
                    if (nPort < 0 || nPort > EEquipPart.EEP_PetEquipPartMax)
                    {
                        return;
                    }
                    CIsEquipmentBox pEquipMent2 = CGameWorld.MainRole().GetEquipBox();
                    if (pEquipMent2 == null)
                    {
                        return;
                    }
                    CIsObject m_riderObj = pEquipMent2.m_PetItem[(int)nPort];
                    if (m_riderObj == null)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_6"));
                        return;
                    }
                    // The mount object is passed to the panel through IcCommonUIManager.m_riderObj
                    // before the panel opens.
                    IcCommonUIManager.Instance.m_riderObj = m_riderObj;
                    IcCommonUIManager.Instance.OpenWindow("riderinfopanel");
                }
                break;
            case (int)EMaterialDefault.EMD_ZONDAN://宗弹
                {
                    int iLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
                    if (iLvl < 10)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatLvlOpen"), 10));
                        return;
                    }
                    IcCommonUIManager.Instance.OpenWindow("socialitypanel");
                }
                break;
            case (int)EMaterialDefault.EMD_TAOZHUANGHC:
                {
                    int iLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
                    if (iLvl < 60)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatLvlOpen"), 60));
                        return;
                    }
                    IcCommonUIManager.Instance.OpenWindow("TaozhuangHC");
                }
                break;
            case (int)EMaterialDefault.EMD_GuildXuanzhan://公会宣战
                {
                    if (CGameWorld.MainRole().m_iGuildId > 0)
                    {
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildXuanzhan;
                        IcCommonUIManager.Instance.OpenWindow("myguildpanel");
                    }
                    else
                    {
                        IcCommonUIManager.Instance.OpenWindow("guildpanel");
                    }
                }
                break;
            case (int)EMaterialDefault.EMD_ServantUseExp://宠物界面界面
                {
                    int servantCount = CGameWorld.MainRole().GetServantCount();
                    if (servantCount <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_5"));
                        return;
                    }
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ServantUseExp;
                    IcCommonUIManager.Instance.OpenWindow("mercenarypanel");
                }
                break;
            case (int)EMaterialDefault.EMD_CHAT_ROOM:
                {
                    //聊天面板
                    IcCommonUIManager.Instance.OpenWindow("citychat");
                }
                break;
            case (int)EMaterialDefault.EMD_JIZHANHUODONG:
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.jizhanHuodong))
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_7")); return;
                    }

                    // Below CGameWorld.g_iMinShangGuoLvl nothing happens and no tip is shown.
                    if (CGameWorld.MainRole().GetLevel() < CGameWorld.g_iMinShangGuoLvl)
                    {
                        return;
                    }
                    IcCommonUIManager.Instance.MainCityManage.ClickJizhanBtn();
                }
                break;
            case (int)EMaterialDefault.EMD_GuildFuBen:
                {
                    //公会战
                    if (CGameWorld.MainRole().m_iGuildId < 1)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextYouDontAddGuild"));
                        return;
                    }
                    IcCommonUIManager.Instance.OpenWindow("myguildpanel");
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildFuBen;
                }
                break;
            case (int)EMaterialDefault.EMD_Duihuan:
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.CollectingExchange))
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_7"));
                        return;
                    }
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Duihuan;
                    IcCommonUIManager.Instance.OpenWindow("WelfareUI");
                }
                break;
            case (int)EMaterialDefault.EMD_ZADAN:
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.FortuneWheel))
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ItemManage_7"));
                        return;
                    }
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ZADAN;
                    IcCommonUIManager.Instance.OpenWindow("WelfareUI");
                }
                break;
            default:
                if (index > 200 && index < 300)
                {
                    // The raw index is cast to EMaterialDefault and stored as gotoTarget before
                    // the panel opens.
                    IcCommonUIManager.Instance.gotoTarget = (EMaterialDefault)index;
                    IcCommonUIManager.Instance.OpenWindow("HuodongPanel");
                }
                break;
        }
    }

    /// <summary>
    /// Appends one reward to sb as text followed by a space. An iType of 0 or an iNum of 0 or less
    /// appends nothing. A positive type above eAward_Type_Max is an item id, a positive type up to
    /// that limit is an award kind such as money or exp, and a negative type names a creature
    /// template: -5 looks up template 5.
    /// </summary>
    public static void AppendStringBuilder(StringBuilder sb, int iType, int iNum)
    {
        if (iType != 0 && iNum > 0)
        {
            if (iType > 0)
            {
                if (iType > (int)EAwardType.eAward_Type_Max)
                {
                    CIsItem pItemData = CGameWorld.GetItemManager().Search(iType);
                    if (pItemData != null)
                    {
                        // An item appends its QualityName, then "x" and the count, then a space; a
                        // count of 3 appends the name and "x3".
                        sb.Append(pItemData.QualityName).AppendFormat(string.Format("x{0}", iNum)).Append(" ");
                    }
                }
                else
                {
                    // Award kinds without a case here append nothing, as do item or creature ids
                    // that do not resolve.
                    switch ((EAwardType)iType)
                    {
                        case EAwardType.eAward_Money:
                            sb.Append(Language.Get("Gold")).Append(iNum).Append(" ");
                            break;
                        case EAwardType.eAward_Exp:
                            sb.Append(Language.Get("Exp")).Append(iNum).Append(" ");
                            break;
                        case EAwardType.eAward_YuanBao:
                            sb.Append(Language.Get("VIP_MONEY")).Append(iNum).Append(" ");
                            break;
                        case EAwardType.eAward_TiLi:
                            sb.Append(Language.Get("TILI")).Append(iNum).Append(" ");
                            break;
                        case EAwardType.eAward_Feng_Stone:
                            sb.Append(Language.Get("FengMoShi")).Append(iNum).Append(" ");
                            break;
                        case EAwardType.eAward_ShengWang:
                            sb.Append(Language.Get("ShengWang")).Append(iNum).Append(" ");
                            break;
                        case EAwardType.eAward_RongYu:
                            sb.Append(Language.Get("RongYu")).Append(iNum).Append(" ");
                            break;
                    }
                }
            }
            else
            {
                IcRoleInfo pCreatureTP = CGameWorld.GetRoleManager().FindCreatureTP(-iType);
                if (pCreatureTP != null)
                {
                    sb.Append(pCreatureTP.BracketsName).AppendFormat(string.Format("x{0}", iNum)).Append(" ");
                }
            }
        }
    }

    /// <summary>
    /// A comparison for sorting gear best-first. A missing or undefined X sorts after Y. Items
    /// above the player's level sort after usable ones. Among usable items, higher power sorts
    /// first by returning -1.
    /// </summary>
    public int Compare(CIsObject pObjX, CIsObject pObjY)
    {
        // When X has no object or no definition, it ties with a null Y and sorts after any
        // non-null Y.
        if (pObjX == null || pObjX.QueryItem() == null)
        {
            if (pObjY == null)
            {
                return 0;
            }
            return 1;
        }

        // Use levels are compared with the main role's current level.
        int iPlayerLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        int iUseLvl = pObjX.QueryItem().m_iUseLvl;
        if (iUseLvl > iPlayerLvl)
        {
            if (pObjY != null && pObjY.QueryItem() != null && pObjY.QueryItem().m_iUseLvl > iPlayerLvl)
            {
                return 0;
            }
            return 1;
        }

        if (pObjY == null)
        {
            return -1;
        }
        if (pObjY.QueryItem() != null && pObjY.QueryItem().m_iUseLvl > iPlayerLvl)
        {
            return -1;
        }

        int iX, iY;
        iX = iY = 0;
        // Weapons compare by GetZhanLi(true). For other types, both items are scored at the higher
        // of their two levels, so levels 3 and 7 are both scored at 7 and the level gap does not
        // decide the order.
        if (pObjX.QueryItem().m_eType == EIsType.EIS_Weapon)
        {
            iX = pObjX.GetZhanLi(true);
            iY = pObjY.GetZhanLi(true);
        }
        else
        {
            int iXLlvl = pObjX.QueryData().GetAttr((int)EAttrType.EAT_Lvl);
            int iYLlvl = pObjY.QueryData().GetAttr((int)EAttrType.EAT_Lvl);
            int iCLlvl = iXLlvl;
            if (iYLlvl > iCLlvl)
            {
                iCLlvl = iYLlvl;
            }
            iX = pObjX.GetZhanLiToLvl(iCLlvl);
            iY = pObjY.GetZhanLiToLvl(iCLlvl);
        }

        if (iX < iY)
        {
            return 1;
        }
        if (iX > iY)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Records a drop count by item id. A repeated id replaces the previous count instead of adding
    /// to it, so (100, 2) followed by (100, 3) leaves 3.
    /// </summary>
    public void GetDropOutList(int iitemid, int inum)
    {
        m_DropDic[iitemid] = inum;
    }

    public void ClearDorp()
    {
        if (m_DropDic.Count > 0)
        {
            m_DropDic.Clear();
        }
    }

    /// <summary>
    /// Turns m_DropDic into parallel arrays of ids and counts and opens the award panel. The two
    /// loops line up because a Dictionary's Values enumerate in the same order as its Keys. An
    /// empty dictionary passes two empty arrays.
    /// </summary>
    public void ShowEnd()
    {
        // Both arrays are sized from the current count, so nothing should change m_DropDic while
        // this method runs.
        int nn = m_DropDic.Count;
        int[] itemid = new int[nn];
        int[] itemnum = new int[nn];

        int i = 0;
        foreach (int iKeys in m_DropDic.Keys)
        {
            itemid[i] = iKeys;
            i++;
        }
        i = 0;
        foreach (int iKeys in m_DropDic.Values)
        {
            itemnum[i] = iKeys;
            i++;
        }

        IcShowGetAward.Getready(itemid, itemnum, true);
        IcCommonUIManager.Instance.OpenGetAwardPanel();
    }

    /// <summary>
    /// Needs exactly 30 rows. Each row holds an id and three type/value pairs, stored at index id
    /// minus one.
    /// </summary>
    private bool InitDayAward()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/dayaward");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int icount = 0;
        if (!pFile.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        { return false; }

        if (icount != 30)      // 可领取30天
        {
            IcLog.LogError(string.Format("dayaward.txt count={0}", icount));
            return false;
        }

        int iData = 0;
        stDayAward pAward = null;
        for (int i = 0; i < icount; ++i)
        {
            pAward = new stDayAward();

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))              // id	id
            { return false; }
            // Ids in the file are 1-based and must appear in order starting with 1; a gap or a
            // swap fails the load.
            iData = iData - 1;
            if (iData != i)
            {
                IcLog.LogError(string.Format("dayaward.txt id={0}", iData));
                return false;
            }

            for (int j = 0; j < 3; ++j)
            {
                if (!pFile.TextGetInt(out pAward.m_iAwardType[j], IcCSVFile.NEXTWORD))    // nType , ItemId[j]
                { return false; }
                if (!pFile.TextGetInt(out pAward.m_iAwardValue[j], IcCSVFile.NEXTWORD))    // nNum , ItemNum[j]
                { return false; }
            }

            m_pDayAwardList[i] = pAward;
            pFile.NextLine();                   // 行加1
        }

        return true;
    }

    /// <summary>
    /// Values outside 1..30 return null.
    /// </summary>
    public stDayAward GetDayAward(int iDay) // iDay: the nth day of month, from 1 to 30;
    {
        iDay -= 1;
        if (iDay >= 0 && iDay < 30)
        {
            return m_pDayAwardList[iDay];
        }

        return null;
    }

    public int GetDayAwardCount()
    {
        // Returns the array length, 30, whether or not the slots were filled.
        return (m_pDayAwardList == null) ? 0 : m_pDayAwardList.Length;
    }

    /// <summary>
    /// Rows must be numbered 1, 2, 3 and so on in order, and each required level must be 1..80. The
    /// number of rows comes from the header.
    /// </summary>
    private bool InitLvlAward()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/lvlaward");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int icount = 0;
        if (!pFile.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        { return false; }

        int iData = 0;
        stLevelAward pAward = null;
        for (int i = 0; i < icount; ++i)
        {
            pAward = new stLevelAward();

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))              // id
            { return false; }
            iData = iData - 1;
            if (iData != i)
            {
                IcLog.LogError(string.Format("lvlaward.txt invalid id={0}", iData));
                return false;
            }
            pAward.m_iIndex = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))              // nLvl
            { return false; }
            if (iData < 1 || iData > 80)
            {
                IcLog.LogError(string.Format("lvlaward.txt invalid lvl={0}", iData));
                return false;
            }
            pAward.m_iNeedLvl = iData;

            for (int j = 0; j < 3; ++j)
            {
                if (!pFile.TextGetInt(out pAward.m_iAwardType[j], IcCSVFile.NEXTWORD))          // nType , ItemId[j]
                { return false; }
                if (!pFile.TextGetInt(out pAward.m_iAwardValue[j], IcCSVFile.NEXTWORD))      // nNum , ItemNum[j]
                { return false; }
            }

            m_pLvlAwardList[i] = pAward;
            pFile.NextLine();                   // 行加1
        }

        return true;
    }

    public stLevelAward GetLvlAward(int iIndex)
    {
        // Only slots 0..15 exist; any other index returns null.
        if (iIndex < 0 || iIndex >= 16)
        {
            return null;
        }

        return m_pLvlAwardList[iIndex];
    }

    public int GetLvlAwardCount()
    {
        return (m_pLvlAwardList == null) ? 0 : m_pLvlAwardList.Length;
    }

    /// <summary>
    /// Returns the last slot whose required level the player has reached, assuming slots ascend by
    /// level; with requirements 5, 10 and 20 and a level of 12, it returns 1. It stops at the first
    /// unmet slot and skips null slots. It returns -1 for levels outside 1..80 or when no slot is
    /// reached.
    /// </summary>
    public int GetMaxLvlAwardIndex(int level)
    {
        if (level < 1 || level > 80)
        {
            return -1;
        }

        int iIndex = -1;
        for (int i = 0; i < m_pLvlAwardList.Length; i++)
        {
            stLevelAward pAward = m_pLvlAwardList[i];
            if (pAward != null)
            {
                if (pAward.m_iNeedLvl <= level)
                {
                    iIndex = i;
                }
                else
                {
                    break;
                }
            }
        }

        return iIndex;
    }

    /// <summary>
    /// Requires 16 rows whose first column runs 0..15 in order. Each row fills the VIP exp, a base
    /// attribute and the level pack: its needed level (the row's VIP level), current price, four
    /// item type/value pairs and original price. It also fills an effect count and a color parsed
    /// with NGUIText.ParseColor.
    /// </summary>
    private bool InitVipPower()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vippower");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int icount = 0;
        if (!pFile.TextGetInt(out icount, IcCSVFile.NEXTLINE))
        { return false; }

        if (icount != 16)
        {
            IcLog.LogError(string.Format("vippower.txt icount = {0}", icount));
            return false;
        }

        int iData = 0;
        for (int i = 0; i < 16; ++i)
        {
            stVipLevel pVipLevel = new stVipLevel();

            // Vip 等级
            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            if (iData != i)
            {
                IcLog.LogError(string.Format("vipmoney level = {0}", iData));
                return false;
            }

            // Vip 经验
            if (!pFile.TextGetInt(out pVipLevel.m_iVipExp, IcCSVFile.NEXTWORD))
            { return false; }

            // Vip 基础属性
            if (!pFile.TextGetInt(out pVipLevel.m_iAttr1, IcCSVFile.NEXTWORD))
            { return false; }

            // Vip 等级奖励
            pVipLevel.m_stAward.m_iNeedLvl = iData;

            if (!pFile.TextGetInt(out pVipLevel.m_stAward.m_currentPrice, IcCSVFile.NEXTWORD))
            { return false; }

            for (int j = 0; j < 4; ++j)
            {
                if (!pFile.TextGetInt(out pVipLevel.m_stAward.m_iItemType[j], IcCSVFile.NEXTWORD))
                { return false; }
                if (!pFile.TextGetInt(out pVipLevel.m_stAward.m_iItemValue[j], IcCSVFile.NEXTWORD))
                { return false; }
            }
            
            if (!pFile.TextGetInt(out pVipLevel.m_stAward.m_originalPrice, IcCSVFile.NEXTWORD))
            { return false; }

            // 特效颜色
            if (!pFile.TextGetInt(out pVipLevel.m_iEffectCount, IcCSVFile.NEXTWORD))
            { return false; }

            string strEffectColor;
            if (!pFile.TextGetString(out strEffectColor, IcCSVFile.NEXTWORD))
            { return false; }
            Color pEffectColor = NGUIText.ParseColor(strEffectColor);
            pVipLevel.m_effectColor = pEffectColor;

            // A negative effect count fails only after the whole row, including the color cell,
            // has been read.
            if (pVipLevel.m_iEffectCount < 0)
            {
                IcLog.LogError(string.Format("Invalid vip effect count where vip level = {0}, effect count = {1}", i, pVipLevel.m_iEffectCount));
                return false;
            }

            m_pVipPowerLevel[i] = pVipLevel;
            pFile.NextLine();
        }

        return true;
    }

    public stVipLevel GetVipPower(int iVipLvl)
    {
        if (iVipLvl >= 0 && iVipLvl <= 15)
        {
            return m_pVipPowerLevel[iVipLvl];
        }

        return null;
    }

    public int GetVipMaxNum(int iSaveIndex, int iIndex)
    {
        return 0;
    }

    private bool InitVipLvlPkg()
    {
        return true;
    }

    /// <summary>
    /// The VIP pack lives inside the VIP power row, so this returns the m_stAward of level 0..15.
    /// It returns null outside that range or for a slot that was never loaded.
    /// </summary>
    public stVipLvlPkg GetVipLvlPkg(int iVipLvl)
    {
        if (iVipLvl >= 0 && iVipLvl <= 15)
        {
            stVipLevel pLevel = m_pVipPowerLevel[iVipLvl];
            if (pLevel != null)
            {
                return pLevel.m_stAward;
            }
        }

        return null;
    }

    public int GetVipLvlPkgCount()
    {
        // Always 16, the length of the VIP power array.
        return m_pVipPowerLevel.Length;
    }

    /// <summary>
    /// Rebuilds m_allHeiShi from hs_set, starting each row from stHeiShiConfig.Default.
    /// Dictionary.Add throws if two rows share an id.
    /// </summary>
    private bool InitHeiShi()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/hs_set");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        { return false; }

        int iData = 0;
        string strData = string.Empty;
        m_allHeiShi.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            stHeiShiConfig pConfig = stHeiShiConfig.Default;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iId = iData;

            if (!pFile.TextGetString(out strData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iName = strData;

            if (!pFile.TextGetString(out strData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iPath = strData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iRefreshTime = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iMoneyRefreshNum = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iGemRefreshNum = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iRefreshNumPerGroup = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iPayType = iData;

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pConfig.m_iGroupNum = iData;

            m_allHeiShi.Add(pConfig.m_iId, pConfig);
            pFile.NextLine();                   // 行加1
        }

        return true;
    }

    public stHeiShiConfig GetHeiShi(int id)
    {
        stHeiShiConfig hs = stHeiShiConfig.Default;
        m_allHeiShi.TryGetValue(id, out hs);
        return hs;
    }


    /// <summary>
    /// Rebuilds m_allItemAdvance. Each row holds its number, item id, skill id and level, three
    /// required item id/count pairs and a page, and is keyed by its first column. A repeated key
    /// makes Dictionary.Add throw.
    /// </summary>
    private bool LoadItemAdvance()
    {
        m_allItemAdvance.Clear();
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/evolutionitem");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        { return false; }

        int iData = 0;
        for (int i = 0; i < iCount; ++i)
        {
            stItemAdvance pItem = new stItemAdvance();

            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pItem.m_inumber = iData;

            if (!pFile.TextGetInt(out pItem.m_iItemId, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_iSkillId, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pItem.m_iSkillLvl, IcCSVFile.NEXTWORD))
            { return false; }

            for (int j = 0; j < 3; j++)
            {
                if (!pFile.TextGetInt(out pItem.m_iNeedItemId[j], IcCSVFile.NEXTWORD))
                { return false; }

                if (!pFile.TextGetInt(out pItem.m_iNeedItemNum[j], IcCSVFile.NEXTWORD))
                { return false; }
            }

            if (!pFile.TextGetInt(out pItem.m_iPage, IcCSVFile.NEXTWORD))
            { return false; }
            // The key is iData because iData still holds the first column; every later read went
            // straight into pItem fields.
            m_allItemAdvance.Add(iData, pItem);
            pFile.NextLine();
        }

        return true;
    }

    public stItemAdvance FindItemAdvance(int m_inumber)
    {
        stItemAdvance adv = null;
        if (this.m_allItemAdvance.TryGetValue(m_inumber, out adv))
        {
            return adv;
        }
        return null;
    }

    /// <summary>
    /// Appends rows of three award id/count pairs plus the time needed to claim them. It is not
    /// part of InitAll or InitAward and does not clear the list first, so ClearOnlineGift must run
    /// before a reload to avoid doubled rows.
    /// </summary>
    public bool InitOnlineGift()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/onlinelibao");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        { return false; }

        int iData = 0;

        // 3个物品列表
        for (int i = 0; i < iCount; ++i)
        {
            stOnlineGift pOnlineGift = new stOnlineGift();

            for (int j = 0; j < 3; ++j)
            {
                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
                { return false; }
                pOnlineGift.iAwardId[j] = iData;

                if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
                { return false; }
                pOnlineGift.iAwardNum[j] = iData;
            }

            // 领取需要的时间
            if (!pFile.TextGetInt(out iData, IcCSVFile.NEXTWORD))
            { return false; }
            pOnlineGift.iNeedTime = iData;

            m_onlineGiftList.Add(pOnlineGift);
            pFile.NextLine();
        }

        return true;
    }

    public void ClearOnlineGift()
    {
        m_onlineGiftList.Clear();
    }

    public stOnlineGift GetOnlineGift(int index)
    {
        if (index >= 0 && index < m_onlineGiftList.Count)
        {
            return m_onlineGiftList[index];
        }

        return null;
    }

    public int GetOnlineGiftCount()
    {
        return m_onlineGiftList.Count;
    }

    /// <summary>
    /// Loads recharge products into a fresh array sized by the header count. The bonus is the total
    /// minus the base, and the VIP exp is base / 10 with integer division: a base of 600 with a
    /// total of 660 gives a bonus of 60 and 60 VIP exp.
    /// </summary>
    public bool InitShopItem()
    {
        string szFileName = "otherdata/attrres/shop";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iGroup = 0;
        if (!pFile.TextGetInt(out iGroup, IcCSVFile.NEXTLINE))
        { return false; }

        // The array is replaced, so any earlier products are discarded. If a row fails, the slots
        // from that row on stay null.
        m_vRechargeWelfare = new ShopItem[iGroup];
        int i = 0;
        for (i = 0; i < iGroup; i++)
        {
            ShopItem pWelfare = new ShopItem();

            if (!pFile.TextGetInt(out pWelfare.m_iId, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetString(out pWelfare.m_strName, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pWelfare.m_iPriceOther, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pWelfare.m_eType, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pWelfare.m_iPriceRmb, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pWelfare.m_inextNum, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetString(out pWelfare.m_strProductId, IcCSVFile.NEXTWORD))
            { return false; }

            if (!pFile.TextGetInt(out pWelfare.m_iNum_Base, IcCSVFile.NEXTWORD))
            { return false; }
            pWelfare.m_iNum_Bonus = pWelfare.m_inextNum - pWelfare.m_iNum_Base;
            pWelfare.m_iAddVipExp = pWelfare.m_iNum_Base / 10;

            if (!pFile.TextGetInt(out pWelfare.m_iNum_First, IcCSVFile.NEXTWORD))
            { return false; }

            m_vRechargeWelfare[i] = pWelfare;
            pFile.NextLine();
        }

        return (i == iGroup) ? true : false;
    }

    /// <summary>
    /// An index out of range falls back to entry 0 instead of returning null.
    /// </summary>
    public ShopItem GetRechargeWelfare(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_vRechargeWelfare.Length)
        {
            iIndex = 0;
        }
        return m_vRechargeWelfare[iIndex];
    }

    public int GetRechargeWelfareCount()
    {
        return (m_vRechargeWelfare == null) ? 0 : m_vRechargeWelfare.Length;
    }

    /// <summary>
    /// Treats iIndex as a bit mask and returns the first product whose type shares a bit with it;
    /// mask 3 matches a type of 2. Returns null when no product matches.
    /// </summary>
    public ShopItem GetTopUpType(int iIndex)
    {
        for (int i = 0; i < m_vRechargeWelfare.Length; ++i)
        {
            if ((iIndex & m_vRechargeWelfare[i].m_eType) != 0)
            {
                return m_vRechargeWelfare[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Opens the external pay page for one product through Application.OpenURL. The server id, user
    /// name, price, product code and product name go into the query string together with a sign.
    /// </summary>
    public void OpenWWW(ShopItem data)
    {
        string Username = CGameWorld.GetApp().UserName;
        string serveid = CGameWorld.GetApp().ServerId.ToString();
        string Nickname = CGameWorld.MainRole().GetName();
        Nickname = CUtil.UrlEncodeutf(Nickname);
        string serveTime = CGameWorld.GetApp().serverTime.ToString();
        string mykey = IcUpdateAssistant.m_strWebKey;
        // 拼凑Url
        string srcStr = "fgame=GAME_ID" + "&areaid=" + serveid + "&username=" + Username + "&num=" + data.m_iPriceRmb + "&paycode=" + data.m_strProductId 
            + "&key=" + mykey;
        // The sign is the MD5 of the uppercased parameter string, which ends with the web key. The
        // opened URL carries the sign and the plain parameters, but not the key.
        string sign = CUtil.Md5(srcStr.ToUpper());


        Url = string.Format("http://pay.example/mobilepay/payindex.aspx?fgame=GAME_ID&areaid={0}&username={1}&num={2}&paycode={3}&GoodsName={4}&sign={5}",
            CGameWorld.GetApp().ServerId,
            CGameWorld.GetApp().UserName,
            data.m_iPriceRmb,
            data.m_strProductId,
            data.m_strName,
            sign);

        Application.OpenURL(Url);
    }
    /// <summary>
    /// Appends one award id/count pair and the VIP money to be consumed for each row, numbering
    /// rows from 0. A cost of 100000 or more fails, and the log reports the 1-based line.
    /// </summary>
    public bool InitGrowthPlanData()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/growplan");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        { return false; }

        int temp = 0;
        for (int i = 0; i < iCount; i++)
        {
            stConsumeAwardData pGrowthPlanData = new stConsumeAwardData();
            pGrowthPlanData.number = i;
            for (int j = 0; j < 1; ++j)
            {
                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                { return false; }
                pGrowthPlanData.iAwardId[j] = temp;

                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                { return false; }
                pGrowthPlanData.iAwardNum[j] = temp;
            }

            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            { return false; }
            pGrowthPlanData.iNeedConsumeVipMoney = temp;

            if (pGrowthPlanData.iNeedConsumeVipMoney >= 100000)
            {
                IcLog.LogError(string.Format("Growth Plan award error, line={0} : NeedConsumeVipMoney >= 100000", i + 1));
                return false;
            }

            m_growthPlanDataList.Add(pGrowthPlanData);
            pFile.NextLine();
        }

        return true;
    }

    public void ClearGrowthPlanData()
    {
        m_growthPlanDataList.Clear();
    }

    public stConsumeAwardData GetGrowthPlanData(int index)
    {
        if (index >= 0 && index < m_growthPlanDataList.Count)
        {
            return m_growthPlanDataList[index];
        }

        return null;
    }

    public int GetGrowthPlanDataCount()
    {
        return m_growthPlanDataList.Count;
    }

    private bool InitGameAide()
    {
        return true;
    }

    /// <summary>
    /// Returns a new list of the aide entries whose category equals iCategory, or an empty list
    /// when none match.
    /// </summary>
    public List<stAideInfo> GetCategoryAides(int iCategory)
    {
        List<stAideInfo> pAideLists = new List<stAideInfo>();
        int iSum = m_aideInfos.Count;
        for (int i = 0; i < iSum; i++)
        {
            if ( m_aideInfos[i].m_iCategory == iCategory)
            {
                pAideLists.Add(m_aideInfos[i]);
            }
            else
            {
                continue;
            }
        }
        return pAideLists;
    }
    #region 首冲
    /// <summary>
    /// Reads one row per profession: the profession value, then FAG_MAX award id/count pairs.
    /// </summary>
    public bool InitFirstRecharge()
    {
        string szFileName = "otherdata/attrres/FirstRecharge";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(szFileName);
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iGroup = 0;
        if (!pFile.TextGetInt(out iGroup, IcCSVFile.NEXTLINE))
        { return false; }

        m_awardData = new FirstAward[iGroup];
        int i = 0;
        for (i = 0; i < iGroup; i++)
        {
            FirstAward data = new FirstAward();
            if (!pFile.TextGetInt(out data.m_profession, IcCSVFile.NEXTWORD))
            { return false; }
            for (int j = 0; j < (int)FirstAwardGroup.FAG_MAX; j++ )
            {
                if (!pFile.TextGetInt(out data.m_awardId[j], IcCSVFile.NEXTWORD))
                { return false; }
                if (!pFile.TextGetInt(out data.m_awardNum[j], IcCSVFile.NEXTWORD))
                { return false; }
            }

            m_awardData[i] = data;
            pFile.NextLine();
        }

        return (i == iGroup) ? true : false;
    }

    /// <summary>
    /// Returns the first row whose profession equals the main role's metier attribute, or null when
    /// none does.
    /// </summary>
    public FirstAward GetawardData()
    {
        for (int i = 0; i < m_awardData.Length; i++)
        {
            if (m_awardData[i].m_profession == CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER))
            {
                return m_awardData[i];
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Loads one NPC shop on demand and caches it by type id; an id that is already cached returns
    /// true without reading the file. The header count includes the shop's own row, so a count of 5
    /// gives one shop row and 4 item rows, each item keyed by its own id.
    /// </summary>
    public bool LoadNpcShop(int iTypeId)
    {
        if (m_oAllShop.ContainsKey(iTypeId))
            return true;
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(string.Format("otherdata/attrres/shop/{0}", iTypeId));
        if (pFile == null)
        { return false; }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iGroup = 0;
        if (!pFile.TextGetInt(out iGroup, IcCSVFile.NEXTLINE))
        { return false; }
        int retdata = 0;
        string strdata = string.Empty;
        stNpcShop shop = new stNpcShop();
        m_oAllShop.Add(iTypeId, shop);
        if (!pFile.TextGetInt(out retdata, IcCSVFile.NEXTWORD))
            return false;
        shop.iId = retdata;


        if (!pFile.TextGetString(out strdata, IcCSVFile.NEXTWORD))
            return false;
        shop.strShopName = strdata;  

        if (!pFile.TextGetInt(out retdata, IcCSVFile.NEXTWORD))
            return false;
        shop.iShopNpcId = retdata;

        if (!pFile.TextGetString(out strdata, IcCSVFile.NEXTWORD))
            return false;
        shop.strDialog = strdata;
        pFile.NextLine();

        // The loop starts at 1 because the first row after the header described the shop itself.
        for (int i = 1; i < iGroup; ++i )
        {
            stNpcShopItem item = new stNpcShopItem();
            if (!pFile.TextGetInt(out retdata, IcCSVFile.NEXTWORD))
                return false;
            item.iId = retdata;

            if (!pFile.TextGetInt(out retdata, IcCSVFile.NEXTWORD))
                return false;
            item.iItemId = retdata; 

            if (!pFile.TextGetInt(out retdata, IcCSVFile.NEXTWORD))
                return false;
            item.iItemNum = retdata; 

            if (!pFile.TextGetInt(out retdata, IcCSVFile.NEXTWORD))
                return false;
            item.iMoney = retdata; 

            if (!pFile.TextGetInt(out retdata, IcCSVFile.NEXTWORD))
                return false;
            item.iCategory = retdata; 

            shop.m_oAllItem.Add(item.iId, item);
            pFile.NextLine();
        }
        return true;
    }

    public stNpcShop GetNpcShop(int iTypeId)
    {
        stNpcShop shop = null;
        m_oAllShop.TryGetValue(iTypeId, out shop);
        return shop;
    }

    // 玩家看跑商
    public void SendLookPaoShang(int iNpcId)
    {
        // 打包协议
        CNet pNet = CGameWorld.GetApp().MapNet;
        // Sends sub-operation 2 of the CSL_EVEN_PAOSHANG event for iNpcId.
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_even);
                pPacket.WriteByte(CmdDefine.CSL_EVEN_PAOSHANG);
                pPacket.WriteByte(2);
                pPacket.WriteInt(iNpcId);
                pNet.Send(pPacket);
                // The flag is set only when a packet was actually sent.
                m_bPaoShangLook = true;   // 允许发送使用跑商物品协议
            }
        }
    }

    // 买
    public void SendBuyPaoShang(int iNpcId, int iItemId, int iBuyNum, int iBuyMoney)
    {
        // 打包协议
        CNet pNet = CGameWorld.GetApp().MapNet;
        // Buy request, sub-operation 3. The item id and count are cut to shorts, and WaitStart
        // puts the client into a connect wait after sending.
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_even);
                pPacket.WriteByte(CmdDefine.CSL_EVEN_PAOSHANG);
                pPacket.WriteByte(3);
                pPacket.WriteInt(iNpcId);
                pPacket.WriteShort((short)iItemId);
                pPacket.WriteShort((short)iBuyNum);
                pPacket.WriteInt(iBuyMoney);
                pNet.Send(pPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeConnect, null);
            }
        }
    }

    // 卖
    public void SendSellPaoShang(int iNpcId, int iItemId, int iSellNum, int iSellMoney)
    {
        // 打包协议
        CNet pNet = CGameWorld.GetApp().MapNet;
        // Sell request, sub-operation 4, with the same field layout as the buy packet.
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(CmdDefine.c2r_even);
                pPacket.WriteByte(CmdDefine.CSL_EVEN_PAOSHANG);
                pPacket.WriteByte(4);
                pPacket.WriteInt(iNpcId);
                pPacket.WriteShort((short)iItemId);
                pPacket.WriteShort((short)iSellNum);
                pPacket.WriteInt(iSellMoney);
                pNet.Send(pPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeConnect, null);
            }
        }
    }
    #region 邀请数据
    /// <summary>
    /// Loads the inviteawardb rows (number, level, type id, name and description). Only if that
    /// succeeds does it load inviteawarda. Both lists are appended to, never cleared here.
    /// </summary>
    private bool LogInviteawardb()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/inviteawardb");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iGroup = 0;
        if (!pFile.TextGetInt(out iGroup, IcCSVFile.NEXTLINE))
        { return false; }

        for (int i = 0; i < iGroup; ++i)
        {
            extension extend = new extension();
            if (!pFile.TextGetInt(out extend.m_Number, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetInt(out extend.m_level, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetInt(out extend.m_typeId, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetString(out extend.m_name, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetString(out extend.m_miaoshu, IcCSVFile.NEXTWORD))
            { return false; }
            m_inviteawardbData.Add(extend);
            pFile.NextLine();
        }
        // The second file is loaded from here, so a failure in either file stops InitAward.
        return LogInviteawarda();
    }

    /// <summary>
    /// Rows in this file carry an extra required-count column, m_num, after the number;
    /// SetExtensionA compares progress against it.
    /// </summary>
    private bool LogInviteawarda()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/inviteawarda");
        if (pFile == null)
        { return false; }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        { return false; }

        int iGroup = 0;
        if (!pFile.TextGetInt(out iGroup, IcCSVFile.NEXTLINE))
        { return false; }

        for (int i = 0; i < iGroup; ++i)
        {
            extension extend = new extension();
            if (!pFile.TextGetInt(out extend.m_Number, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetInt(out extend.m_num, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetInt(out extend.m_level, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetInt(out extend.m_typeId, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetString(out extend.m_name, IcCSVFile.NEXTWORD))
            { return false; }
            if (!pFile.TextGetString(out extend.m_miaoshu, IcCSVFile.NEXTWORD))
            { return false; }
            m_inviteawardaData.Add(extend);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// m_number 0 selects list a and any other value selects list b. An index num past the end of
    /// the list returns null.
    /// </summary>
    public extension GetExtensionList(int m_number,int num)
    {
        if (m_number == 0)
        {
            if (m_inviteawardaData.Count > num)
                return m_inviteawardaData[num];
        }
        else
        {
            if (m_inviteawardbData.Count > num)
                return m_inviteawardbData[num];
        }
        return null;
    }
    public int GetExtensionCount(int num)
    {
        if (num == 0)
        {
            return m_inviteawardaData.Count;
        }
        return m_inviteawardbData.Count;
    }

    /// <summary>
    /// Updates every a-row at level lvl with the current count. A row is marked reached once num
    /// meets its required count: a requirement of 5 with num 5 marks it. This method never clears
    /// the mark.
    /// </summary>
    public void SetExtensionA(int lvl,int num)
    {
        for (int i = 0; i < m_inviteawardaData.Count;i++)
        {
            if (m_inviteawardaData[i].m_level == lvl)
            {
                m_inviteawardaData[i].m_current = num;
                if (m_inviteawardaData[i].m_num <= num)
                {
                    m_inviteawardaData[i].m_isDaCheng = true;
                }
            }
        }
    }

    /// <summary>
    /// Stores the main role's level as the progress of every b-row and marks the rows whose level
    /// the player has reached.
    /// </summary>
    public void SetExtensionB()
    {
        int role = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        for (int i = 0; i < m_inviteawardbData.Count; i++)
        {
            // Every row receives the same level value as its progress.
            m_inviteawardbData[i].m_current = role;
            if (m_inviteawardbData[i].m_level <= role)
            {
                m_inviteawardbData[i].m_isDaCheng = true;
            }
        }
    }
    #endregion
    #region 世界题目
    /// <summary>
    /// Drops the current world question by setting m_NowShijieTimu to null.
    /// </summary>
    public void ClearTimu()
    {
        m_NowShijieTimu = null;
    }
   #endregion
}
