/*
 * Client-side item container that keeps every object in a dictionary keyed by object id and also
 * tracks positions in two slot lists, one sized width times height for the backpack and one padded
 * for the warehouse. ReadUpdate fills it from CG_CmdPacket data and routes each object through
 * Append or AppendWarehouse, so the dictionary and the matching slot list change together.
 * Replace, RemoveItem and the clear methods then edit one or both views. Most other methods scan
 * the dictionary and return filtered lists, counts or single objects. The equipment gathers also
 * walk the equipment boxes of the main role and its servants through CGameWorld, and they write
 * where each result was found into its m_iEquidIn.
 */
using System.Collections.Generic;

public class CIsContainer
{
    /// <summary>
    /// Capacity used by TryAppendCount, Replace and GetEmptyItemCount. The constructor sets it
    /// equal to m_iVipMaxCount, and nothing in this class changes it afterwards.
    /// </summary>
    private int m_iMaxCount;
    private int m_iVipMaxCount;
    private sbyte m_iWidth;
    private sbyte m_iHeight;
    /// <summary>
    /// Keyed by each object's m_oId. After a warehouse load it holds warehouse objects as well as
    /// backpack ones, so every scan below covers both unless an update has removed them. The field
    /// is public, so writes from outside do not touch the slot lists.
    /// </summary>
    public Dictionary<long, CIsObject> m_oCon = new Dictionary<long, CIsObject>();
    public CBaseCreature m_owner;
    public bool m_bGiver;

    /// <summary>
    /// Slot count is width times height, so 5 by 6 gives 30. The loop pads m_oItems with that many
    /// nulls so Append can claim the first null slot and Replace can index directly. m_oItems comes
    /// from a field initializer, so it already exists when this body runs.
    /// </summary>
    public CIsContainer(sbyte iWidth, sbyte iHeight, CBaseCreature player, bool bGiver)
    {
        this.m_iWidth = iWidth;
        this.m_iHeight = iHeight;
        this.m_iVipMaxCount = this.m_iWidth * this.m_iHeight;
        this.m_iMaxCount = this.m_iVipMaxCount;//不使用自然格 不解开VIP格子
        this.m_owner = player;
        this.m_bGiver = bGiver;

        while (m_oItems.Count < m_iMaxCount)
        {
            m_oItems.Add(null);
        }
    }

    public sbyte width
    {
        get
        {
            return this.m_iWidth;
        }
    }

    public sbyte height
    {
        get
        {
            return this.m_iHeight;
        }
    }

    /// <summary>
    /// 其他公开 配置
    /// </summary>
    public int maxCount
    {
        get
        {
            return this.m_iMaxCount;
        }
    }
    /// <summary>
    /// 玩家身上背包最多的数量，显示使用（VIP或自然格）
    /// </summary>
    public int maxVipCount
    {
        get
        {
            return this.m_iVipMaxCount;
        }
    }

    /// <summary>
    /// 仓库位子
    /// </summary>
    public void AddWarehouseItem()
    {
        // Warehouse size is the main role's extra store count plus a base of 30, so 12 extra gives
        // 42 slots. The list is only padded and never trimmed, so a smaller count leaves existing
        // slots in place.
        int iMaxVipCount = CGameWorld.MainRole().GetAddStoreCount() + 30;
        while (m_oWarehouseItem.Count < iMaxVipCount)
        {
            m_oWarehouseItem.Add(null);
        }
    }

    /// <summary>
    /// 条件查询 非线程安全
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public CIsObject QueryItemId(int id)
    {
        return QueryItemId(id, false);
    }
    /// <summary>
    /// 条件查询 非线程安全
    /// </summary>
    /// <param name="id"></param>
    /// <param name="bGet"></param>
    /// <returns></returns>
    public CIsObject QueryItemId(int id, bool bGet)
    {
        CIsObject pObject;
        // The int id widens to the long key. On a miss TryGetValue leaves pObject null, so callers
        // receive null.
        m_oCon.TryGetValue(id, out pObject);
        if (bGet == true)
        {
            // bGet turns the lookup into a take. The dictionary entry is removed, but the object's
            // entry in m_oItems or m_oWarehouseItem keeps its reference, unlike RemoveItem, which
            // also frees the backpack slot.
            m_oCon.Remove(id);
        }

        return pObject;
    }

    /// <summary>
    /// 条件查询 根据TypeId查找clientid
    /// </summary>
    /// <param name="iType"></param>
    /// <returns></returns>
    public CIsObject QueryItemByTypeId(int iType)
    {
        //循环查找
        foreach (CIsObject containObj in m_oCon.Values)
        {
            // Returns the first match in dictionary enumeration order. When several objects share
            // the item id, the choice is not tied to slot position.
            if (containObj.QueryItem().m_iItemID == iType)
            {
                return containObj;
            }
        }
        return null;
    }
    /// <summary>
    ///  根据TypeId查找ClientID 当相同大类道具高级时 返回总称最小的那一个
    /// </summary>
    /// <param name="iType"></param>
    /// <returns></returns>
    public CIsObject QueryItemByTypeIdMin(int iType)
    {
        // Attr 0 values at or above 29999 can never be chosen. If no match falls below that, the
        // result is null.
        int minvalue = 29999;
        int colorlvl = 0;
        CIsObject retObj = null;
        foreach (CIsObject objt in m_oCon.Values)
        {
            if (objt.QueryItem().m_iItemID == iType)
            {
                colorlvl = objt.QueryData().GetAttr(0);
                // Strict less-than keeps the first object met on a tie, so attrs 4, 2, 2 pick the
                // first object holding 2.
                if (colorlvl < minvalue)
                {
                    minvalue = colorlvl;
                    retObj = objt;
                }
            }
        }
        return retObj;
    }

    /// <summary>
    /// //背包是否已经有相同类型的显示翅膀
    /// </summary>
    /// <param name="pItem"></param>
    /// <returns></returns>
    public bool IsHaveSameShowWing(CIsItem pItem)
    {
        // Input that is not a wing returns false before any scan. Only type and show type are
        // compared, so the container's own copy of pItem, if held, also counts as a match.
        if (pItem == null || pItem.m_eType != EIsType.EIS_Wing)
        {
            return false;
        }
        foreach (CIsObject objt in m_oCon.Values)
        {
            if (objt.QueryItem().m_eType == EIsType.EIS_Wing && objt.QueryItem().m_iShowType == pItem.m_iShowType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 取道具索引
    /// </summary>
    /// <param name="pObject"></param>
    /// <returns></returns>
    private int GetItemSlot(CIsObject pObject)
    {
        int iSlot = -1;
        if (pObject != null)
        {
            // The lookup is by reference over the backpack slot list only and is linear in slot
            // count. Warehouse objects and null both give -1.
            iSlot = m_oItems.IndexOf(pObject);
        }
        return iSlot;
    }
    /// <summary>
    /// 根据 ISlot取道具
    /// </summary>
    /// <param name="iSlot"></param>
    /// <returns></returns>
    public CIsObject GetItem(int iSlot)
    {
        // Slots at or past the list length give null instead of throwing. The caller must supply a
        // non-negative slot.
        return iSlot < m_oItems.Count ? m_oItems[iSlot] : null;
    }
    /// <summary>
    /// 从Slot中取道具 道具并赋予道具
    /// </summary>
    /// <param name="iSlot"></param>
    /// <param name="pObject"></param>
    /// <returns></returns>
    public CIsObject Replace(int iSlot, CIsObject pObject)
    {
        CIsObject pReplace = pObject;
        // Returns whatever leaves slot iSlot. An iSlot at or past maxCount changes nothing and
        // hands pObject back.
        if (iSlot < maxCount)
        {
            int iSlot2 = GetItemSlot(pObject);
            // When pObject already sits in the backpack, the two slots swap. With [A, B, C],
            // Replace(0, C) finds C at 2, writes A there and C at 0, giving [C, B, A] and
            // returning A.
            if (iSlot2 >= 0)
            {
                pReplace = m_oItems[iSlot];
                m_oItems[iSlot2] = pReplace;
                m_oItems[iSlot] = pObject;
            }
            else
            {
                // A new object, or null (which GetItemSlot maps to -1), overwrites the slot and
                // the old occupant is returned. m_oCon is not touched in either branch.
                pReplace = m_oItems[iSlot];
                m_oItems[iSlot] = pObject;
            }
        }
        return pReplace;
    }
    /// <summary>
    /// 是否能够追加一个物品
    /// </summary>
    /// <param name="pObject"></param>
    /// <returns></returns>
    public bool TryAppend(CIsObject pObject)
    {
        // Relies on CIsObject's own conversion to bool to reject a missing object. An id already
        // in m_oCon also fails, so appending the same object twice is refused.
        if (!pObject)
        {
            return false;
        }
        if (m_oCon.ContainsKey(pObject.m_oId))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 查找物品 非线程安全
    /// </summary>
    /// <param name="iId"></param>
    /// <returns></returns>
    public CIsObject FindObject(long iId)
    {
        CIsObject pObject = null;
        m_oCon.TryGetValue(iId, out pObject);
        return pObject;
    }
    /// <summary>
    /// 是否能增加堆叠物品
    /// </summary>
    /// <param name="iCount"></param>
    /// <returns></returns>
    public bool TryAppendCount(short iCount)
    {
        // Capacity is counted in objects held in m_oCon, not in slots, and warehouse objects in
        // the dictionary count too. With a max of 30 and 28 held, 2 fits and 3 does not. Unlike
        // GetEmptyItemCount, the extra bag count is not added here.
        if (iCount + m_oCon.Count <= this.m_iMaxCount)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 增加道具
    /// </summary>
    /// <param name="pObject"></param>
    public bool Append(CIsObject pObject)
    {
        // Free space is not checked here; that test lives in TryAppendCount.
        if (TryAppend(pObject))
        {
            // The dictionary write comes first. If every slot is filled, the object can still be
            // found by id and is still counted, but it gets no slot in m_oItems.
            m_oCon[pObject.m_oId] = pObject;

            int iTotal = m_oItems.Count;
            for (int i = 0; i < iTotal; i++)
            {
                // The first null slot wins, so new items fill gaps left by RemoveItem before later
                // slots.
                if (m_oItems[i] == null)
                {
                    m_oItems[i] = pObject;
                    break;
                }
            }

            return true;
        }
        return false;
    }
    /// <summary>
    /// 增加道具至仓库 
    /// </summary>
    /// <param name="pObject"></param>
    /// <returns></returns>
    public bool AppendWarehouse(CIsObject pObject)
    {
        // Same rules as Append, but the slot comes from the warehouse list. ReadUpdate calls
        // AddWarehouseItem first so that list has nulls to fill; if it is full, the object is only
        // in m_oCon.
        if (TryAppend(pObject))
        {
            m_oCon[pObject.m_oId] = pObject;
            int iTotal = m_oWarehouseItem.Count;
            for (int i = 0; i < iTotal; i++)
            {
                if (m_oWarehouseItem[i] == null)
                {
                    m_oWarehouseItem[i] = pObject;
                    break;
                }
            }
            return true;
        }
        return false;
    }

    public List<CIsObject> GetWarehouseItemList()
    {
        // Returns the live list, null padding included. Changes made through it alter this
        // container's warehouse view.
        return m_oWarehouseItem;
    }

    /// <summary>
    /// 删除道具
    /// </summary>
    /// <param name="iId"></param>
    /// <returns></returns>
    public CIsObject RemoveItem(long iId)
    {
        // An unknown id returns null and changes nothing.
        if (!m_oCon.ContainsKey(iId))
        {
            return null;
        }

        CIsObject pReObj = null;
        m_oCon.TryGetValue(iId, out pReObj);
        // The dictionary entry is removed and its backpack slot freed; the object's slot in the
        // storehouse list keeps its reference.
        m_oCon.Remove(iId);
        int iSlot = GetItemSlot(pReObj);
        if (iSlot >= 0)
        {
            m_oItems[iSlot] = null;
        }
        return pReObj;
    }

    /// <summary>
    /// //移除仓库里道具
    /// </summary>
    /// <param name="tiem"></param>
    public void RemoveAccessItem(CIsObject tiem)
    {
        // List.Remove drops the first matching reference and shifts later entries down, so the
        // list shrinks and later warehouse positions move by one. The object stays in m_oCon.
        m_oWarehouseItem.Remove(tiem);
    }

    /// <summary>
    /// 清除所有道具
    /// </summary>
    public void Clear()
    {
        // Only the dictionary is emptied; both slot lists keep their references. ReadUpdate
        // rebuilds m_oItems right after calling this for that reason.
        m_oCon.Clear();
    }

    /// <summary>
    /// 取第一个指定的池子里的道具 如果没有则必须通知
    /// </summary>
    /// <param name="iItemTypeID"></param>
    /// <returns></returns>
    public CIsObject GetFirstType(int iItemTypeID)
    {
        foreach (CIsObject pObject in m_oCon.Values)
        {
            // Entries whose object, item or data fail their bool test are skipped, and the scan
            // carries on.
            if (pObject && pObject.QueryItem() && pObject.QueryData() && pObject.QueryItem().m_iItemID == iItemTypeID)
            {
                return pObject;
            }
        }
        return null;
    }

    /// <summary>
    /// True on the first object of type eType that has item and data present. An empty container
    /// gives false.
    /// </summary>
    public bool IseType(EIsType eType)
    {
        foreach (CIsObject pObject in m_oCon.Values)
        {
            if (pObject && pObject.QueryItem() && pObject.QueryData() && pObject.QueryItem().m_eType == eType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 数量是否超过指定数目 iMax最大的计数
    /// </summary>
    /// <param name="iItemTypeID"></param>
    /// <param name="iMax"></param>
    /// <returns></returns>
    public bool CountMax(int iItemTypeID, int iMax)
    {
        int iMaxCount = 0;
        foreach (CIsObject pObject in m_oCon.Values)
        {
            if (pObject && pObject.QueryItem() && pObject.QueryData() && pObject.QueryItem().m_iItemID == iItemTypeID)
            {
                // Types at or past EIS_Count count by attr 0, the amount the object holds; other
                // types count one per object. Stacks of 5 and 3 give 8, so CountMax(id, 8) returns
                // true on the second stack.
                if (pObject.QueryItem().m_eType >= EIsType.EIS_Count)
                {
                    iMaxCount += pObject.QueryData().GetAttr(0);
                    //n道具数量
                }
                else
                {
                    iMaxCount++;
                }

                // The check runs after each matching object, so the scan stops as soon as the
                // running total reaches iMax. Even an iMax of 0 needs at least one match to return
                // true.
                if (iMaxCount >= iMax)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 返回指定道具的数量
    /// </summary>
    /// <param name="iItemTypeID"></param>
    /// <returns></returns>
    public int Count(int iItemTypeID)
    {
        // Same counting rule as CountMax but without the early exit. No match gives 0.
        int iMaxCount = 0;
        foreach (CIsObject pObject in m_oCon.Values)
        {
            if (pObject && pObject.QueryItem() && pObject.QueryData() && pObject.QueryItem().m_iItemID == iItemTypeID)
            {
                if (pObject.QueryItem().m_eType >= EIsType.EIS_Count)
                {
                    iMaxCount += pObject.QueryData().GetAttr(0);
                }
                else
                {
                    iMaxCount++;
                }
            }
        }
        return iMaxCount;
    }
    /// <summary>
    /// //背包里已使用的格子
    /// </summary>
    /// <returns></returns>
    public int GetItemCount()
    {
        // Counts objects in m_oCon, which includes warehouse objects after a warehouse load.
        return m_oCon.Count;
    }
    /// <summary>
    /// 获取背包剩余空格子
    /// </summary>
    /// <returns></returns>
    public int GetEmptyItemCount()
    {
        // Free space adds the main role's extra bag count to maxCount, so 30 + 10 - 25 held gives
        // 15. The result goes negative if more objects are held than that total.
        return maxCount + CGameWorld.MainRole().GetAddBagCount() - m_oCon.Count;
    }

    /// <summary>
    /// 读取数据更新
    /// </summary>
    /// <param name="type"></param>
    /// <param name="cmd"></param>
    /// <returns></returns>
    public virtual bool ReadUpdate(int type, CG_CmdPacket cmd, int iCon = 1)
    {
        // type is cast to EItemUpDateType, and values with no case fall through to return true.
        // Everything is read from cmd in sequence, so any early return leaves the packet part-read
        // and the container part-filled.
        switch ((EItemUpDateType)type)
        {
            case EItemUpDateType.EIUT_Trip:
                {
                    if (this.m_owner == null) return false;
                    // iCon picks the target: 1 rebuilds the backpack and 2 the warehouse. Any
                    // other value reads nothing and returns true, while a null owner returns false
                    // before either branch.
                    if (iCon == 1)//背包道具
                    {
                        // Clear empties all of m_oCon, so warehouse objects loaded earlier also
                        // leave the dictionary, although m_oWarehouseItem still holds them.
                        Clear();

                        // A fresh list replaces the old one and is padded again, so after a backpack
                        // reset every slot is empty for Append to fill.
                        m_oItems = new List<CIsObject>();
                        while (m_oItems.Count < m_iMaxCount)
                        {
                            m_oItems.Add(null);
                        }
                        // Wire layout is a short count, then for each object an int id followed by
                        // whatever ReadDataInfo consumes. A failed read returns false, and the
                        // objects read before it stay appended.
                        int iCount = cmd.ReadShort();
                        for (int i = 0; i < iCount; i++)
                        {
                            int iID = cmd.ReadInt();
                            CIsObject pObject = new CIsObject();
                            pObject.m_oId = iID;
                            if (pObject.ReadDataInfo(cmd) == false)
                            {
                                return false;
                            }
                            Append(pObject);
                        }
                    }
                    else if (iCon == 2)//仓库道具
                    {
                        // A warehouse reload removes only the old warehouse ids from m_oCon and
                        // leaves backpack objects in place. It then nulls and re-pads the list
                        // before reading.
                        for (int i = 0; i < m_oWarehouseItem.Count; i++)
                        {
                            if (m_oWarehouseItem[i] != null)
                            {
                                m_oCon.Remove(m_oWarehouseItem[i].m_oId);
                            }
                        }
                        WarehouseDataClear();
                        AddWarehouseItem();
                        int iCount = cmd.ReadShort();
                        for (int i = 0; i < iCount; i++)
                        {
                            int iID = cmd.ReadInt();
                            CIsObject pObject = new CIsObject();
                            pObject.m_oId = iID;
                            if (pObject.ReadDataInfo(cmd) == false)
                            {
                                return false;
                            }
                            // Marks the object as held in the warehouse. The gather methods below
                            // write 0, -1 or a servant id into this same field.
                            pObject.m_oData.m_iEquidIn = 2;
                            AppendWarehouse(pObject);
                        }
                    }

                }
                break;
            // A remove update is accepted but reads nothing from cmd and changes nothing.
            case EItemUpDateType.EIUT_Remove://移除道具
                break;
            case EItemUpDateType.EIUT_Pet:
            case EItemUpDateType.EIUT_Add:
                {
                    // A packet still in writing mode is refused before anything is read from it.
                    if (cmd.IsWritting() == true)
                    {
                        return false;
                    }

                    int iID = cmd.ReadInt();
                    // Only an object already present is refreshed, in place: its data is cleared
                    // and then read again. With an unknown id, the object data stays unread in cmd
                    // and the call still returns true.
                    CIsObject pObject = this.QueryItemId(iID);
                    if (pObject != null)
                    {
                        pObject.QueryData().Clear();
                        pObject.ReadDataInfo(cmd);
                    }
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// 清空仓库内容
    /// </summary>
    public void WarehouseDataClear()
    {
        // Nulls every entry but keeps the length, so slot positions stay valid for
        // AppendWarehouse.
        for (int i = 0; i < m_oWarehouseItem.Count; i++)
        {
            m_oWarehouseItem[i] = null;
        }
    }

    /// <summary>
    /// 根据物品品阶查找
    /// </summary>
    /// <param name="iQuality"></param>
    /// <param name="bTother"></param>
    /// <returns></returns>
    public List<CIsObject> GetItemByQuality(EIsQuality iQuality = EIsQuality.EIS_Max, bool bTother = false)
    {
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            // EIS_Max means no filter and returns every object. Otherwise && binds tighter than
            // ||, so bTother false keeps items of exactly iQuality, and true keeps every other
            // quality.
            if (iQuality == EIsQuality.EIS_Max)
            {
                oList.Add(pObject);
                continue;
            }
            if (!bTother && pObject.QueryItem().m_eQLvl == iQuality || bTother && pObject.QueryItem().m_eQLvl != iQuality)
            {
                oList.Add(pObject);
            }
        }
        return oList;
    }
    /// <summary>
    /// 根据物品品阶查找指定容器里的物品
    /// </summary>
    /// <param name="plist"></param>
    /// <param name="iQuality"></param>
    /// <param name="bTother"></param>
    /// <returns></returns>
    public List<CIsObject> GetItemByQualityInlist(List<CIsObject> plist, EIsQuality iQuality = EIsQuality.EIS_Max, bool bTother = false)
    {
        // A null list gives null, unlike the empty list returned when nothing matches. Quality
        // here is read from data attr 2, not from the item's m_eQLvl used by GetItemByQuality.
        if (null == plist)
        {
            return null;
        }
        List<CIsObject> tmpList = new List<CIsObject>();

        foreach (CIsObject pObject in plist)
        {
            if (iQuality == EIsQuality.EIS_Max)
            {
                tmpList.Add(pObject);
                continue;
            }
            if (!bTother && pObject.QueryData().GetAttr(2) == (int)iQuality || bTother
                            && pObject.QueryData().GetAttr(2) != (int)iQuality)
            {
                tmpList.Add(pObject);
            }
        }

        return tmpList;
    }

    /// <summary>
    /// 根据道具类型ID查找
    /// </summary>
    /// <param name="typeId"></param>
    /// <param name="eSType"></param>
    /// <returns></returns>
    public List<CIsObject> GetItemByIsTypeId(int typeId, EIsType eSType = EIsType.EIS_Null)
    {
        // Each object whose item id equals typeId is returned, in dictionary enumeration order.
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (typeId == pObject.QueryItem().m_iItemID)
            {
                oList.Add(pObject);
            }
            else if (eSType != EIsType.EIS_Null && typeId == pObject.QueryItem().m_iItemID)
            {
                oList.Add(pObject);
            }

        }
        return oList;
    }
    /// <summary>
    /// 按道具ID范围查找
    /// </summary>
    /// <param name="smallTypeId"></param>
    /// <param name="bigTypeId"></param>
    /// <returns></returns>
    public List<CIsObject> GetMingKeTypeId(int smallTypeId, int bigTypeId)
    {
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            // The range is half-open, so smallTypeId 100 and bigTypeId 200 take ids 100 through
            // 199. If small is not below big, the list is empty.
            if ((smallTypeId <= pObject.QueryItem().m_iItemID) && (bigTypeId > pObject.QueryItem().m_iItemID))
            {
                oList.Add(pObject);
            }

        }
        return oList;
    }
    /// <summary>
    /// 按等级查找宝石
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public List<CIsObject> GetLevelBaoshi(int level)
    {
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            // level 0 takes attribute stuffs of any use level; any other value needs m_iUseLvl
            // equal to level. Both branches drop id 18501 and every id from 18621 up.
            if (level == 0)
            {
                if (pObject.m_pItem.m_eType == EIsType.EIS_Stuff_ATTR
                   && pObject.m_pItem.m_iItemID != 18501
                   && pObject.m_pItem.m_iItemID < 18621)//去掉宗师宝石
                {
                    oList.Add(pObject);
                }
            }
            else
            {

                if (pObject.m_pItem.m_eType == EIsType.EIS_Stuff_ATTR
               && pObject.m_pItem.m_iUseLvl == level
                && pObject.m_pItem.m_iItemID != 18501
                && pObject.m_pItem.m_iItemID < 18621)//去掉宗师宝石
                {
                    oList.Add(pObject);
                }
            }
        }
        return oList;
    }

    /// <summary>
    /// 按等级查找宝石数量
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetLevelBaoshiNum(int level)
    {
        int count = 0;
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            // Totals attr 0, the amount per object, instead of counting objects, so stacks of 4
            // and 6 at the level give 10. Unlike GetLevelBaoshi, no ids are excluded.
            if (level == 0)
            {
                if (pObject.m_pItem.m_eType == EIsType.EIS_Stuff_ATTR)
                {
                    count += pObject.m_oData.GetAttr(0);
                }
            }
            else
            {

                if (pObject.m_pItem.m_eType == EIsType.EIS_Stuff_ATTR && pObject.m_pItem.m_iUseLvl == level)
                {
                    count += pObject.m_oData.GetAttr(0);
                }
            }
        }
        return count;
    }

    /// <summary>
    /// 按等级查找宝石
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public CIsObject[] GetLevelBaoshiList(int level)
    {
        // Collects exactly three references and repeats an object once per unit it holds, so
        // stacks of 2 (A) then 5 (B) give [A, A, B]. level is multiplied by ten before it is
        // compared with m_iUseLvl, so 2 looks for use level 20.
        int iCount = 0;
        CIsObject[] arrObjs = new CIsObject[3];
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            //索引数组为【0，1，2】，超过3个即停止，防止越界
            if (pObject.m_pItem.m_eType == EIsType.EIS_Stuff_ATTR && pObject.m_pItem.m_iUseLvl == (level * 10))
            {
                for (int i = 0; i < pObject.m_oData.GetAttr(0); i++)
                {
                    arrObjs[iCount] = pObject;
                    iCount++;
                    if (iCount == 3)
                    {
                        break;
                    }
                }

            }
            if (iCount == 3)
            {
                break;
            }
        }
        // Fewer than three units in total gives null, not a partial array.
        if (iCount == 3)
        {
            return arrObjs;
        }
        return null;
    }

    /// <summary>
    /// Each attribute stuff whose m_iVNum2 shares any bit with num is added once per unit in attr
    /// 0, so a stack of 3 appears three times. num 0 matches nothing.
    /// </summary>
    public List<CIsObject> GetsStuffList(int num)
    {
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (pObject.m_pItem.m_eType == EIsType.EIS_Stuff_ATTR)
            {
                for (int i = 0; i < pObject.m_oData.GetAttr(0); i++)
                {
                    if ((pObject.m_pItem.m_iVNum2 & num) != 0)
                    {
                        oList.Add(pObject);
                    }
                }

            }

        }
        return oList;
    }

    /// <summary>
    /// 根据可以替换的技能书
    /// </summary>
    /// <returns></returns>
    public List<CIsObject> GetReplaceBookByIsTypeId()
    {
        // The source object is the UI manager's current rider object, so the result depends on
        // what that screen last set. Any missing link in the chain below gives null instead of an
        // empty list.
        CIsObject pObject = IcCommonUIManager.Instance.m_riderObj;
        if (pObject == null)
        {
            return null;
        }
        CIsData oData = pObject.QueryData();
        if (oData == null)
        {
            return null;
        }
        CIsAttrData pEnd = null;
        if (oData.m_iCountEndAttr > 0)
        {
            // Only the first end attribute is used, and its m_pAttr.m_iValueNum is taken as the
            // current skill book type.
            pEnd = oData.m_endAttr[0];
        }
        if (pEnd == null)
        {
            return null;
        }
        CIsObjectAttr pIndex = pEnd.m_pAttr;
        if (pIndex == null)
        { return null; }
        int RiderSkillType = pIndex.m_iValueNum;//技能书类型
        List<CIsObject> tmplist = new List<CIsObject>();//可用来替换的技能书
        foreach (CIsObject m_cObject in this.m_oCon.Values)
        {
            if (m_cObject.QueryItem().m_eType == EIsType.EIS_RideSkillBook && GetCanReplaceBook(m_cObject, RiderSkillType))
            {
                tmplist.Add(m_cObject);
            }
        }
        return tmplist;
    }

    /// <summary>
    /// 根据道具类型找出可替换的技能书
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="iRiderSkillType"></param>
    /// <returns></returns>
    private bool GetCanReplaceBook(CIsObject obj, int iRiderSkillType)
    {
        if (obj == null)
        { return false; }
        CIsItem item = obj.QueryItem();
        if (item == null)
        { return false; }
        // A book qualifies only if its m_iVNum0 differs from the current type and its m_iVNum1 is
        // 1. A book of the same type is rejected even when m_iVNum1 is 1.
        int iRiderSkillType2 = item.m_iVNum0;
        if (iRiderSkillType2 == iRiderSkillType)
        {
            return false;
        }
        if (item.m_iVNum1 == 1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 按道具类型排序
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="eSType">辅助排序类型</param>
    /// <returns></returns>
    public List<CIsObject> GetItemByIsType(EIsType eType, EIsType eSType = EIsType.EIS_Null)
    {
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            // eSType adds a second accepted type, and EIS_Null turns that off. No sorting is done,
            // so order follows dictionary enumeration.
            if (eType == pObject.QueryItem().m_eType)
            {
                oList.Add(pObject);
            }
            else if (eSType != EIsType.EIS_Null && eSType == pObject.QueryItem().m_eType)
            {
                oList.Add(pObject);
            }

        }
        return oList;
    }

    /// <summary>
    /// //背包中所有装备道具classId
    /// </summary>
    /// <returns></returns>
    public List<CIsObject> GeteQuipment()
    {
        List<CIsObject> temlist = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            // Only the five listed types are taken from the backpack.
            if (pObject.QueryItem().m_eType == EIsType.EIS_Weapon
                || pObject.QueryItem().m_eType == EIsType.EIS_Armor
                || pObject.QueryItem().m_eType == EIsType.EIS_Glove
                || pObject.QueryItem().m_eType == EIsType.EIS_Shoe
                || pObject.QueryItem().m_eType == EIsType.EIS_Cap)
            {
                temlist.Add(pObject);

            }
        }
        //已装备的武器也加进来
        CIsEquipmentBox pBox = CGameWorld.MainRole().GetEquipBox();
        if (pBox != null)
        {
            CIsObject pWeapon = pBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
            // The equipped weapon is added only if it passes BSatisfyCzStrength. Its m_iEquidIn is
            // left unchanged here, unlike in GetItemByCzWeapon.
            if (BSatisfyCzStrength(pWeapon))
            {
                temlist.Add(pWeapon);
            }
        }
        return temlist;
    }

    /// <summary>
    /// //背包中所有锻器加强时可用道具classId
    /// </summary>
    /// <returns></returns>
    public List<CIsObject> GetItemByCzWeapon()
    {
        // Results come in a fixed order: the main role's weapon, then each servant's equipped
        // items, then the backpack. Each result's m_iEquidIn is overwritten with its source: 0 for
        // the main role, the servant's m_iDataId, or -1 for the backpack.
        List<CIsObject> retList = new List<CIsObject>();
        CIsEquipmentBox pBox = CGameWorld.MainRole().GetEquipBox();
        if (pBox != null)
        {
            CIsObject pWeapon = pBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
            if (BSatisfyCzStrength(pWeapon))
            {
                pWeapon.m_oData.m_iEquidIn = 0;
                retList.Add(pWeapon);
            }
        }
        List<IcRole> petList = CGameWorld.MainRole().GetServantList();
        if (petList == null)
        {
            return retList;
        }
        for (int i = 0; i < petList.Count; i++)
        {
            CIsEquipmentBox pPetBox = petList[i].GetEquipBox();
            if (pPetBox == null)
            {
                continue;
            }
            // Every item in a servant's box is tested, but only weapons can pass
            // BSatisfyCzStrength, and it rejects null entries.
            CIsObject[] arrObjs = pPetBox.GetAllItem();
            for (int j = 0; j < arrObjs.Length; j++)
            {
                if (BSatisfyCzStrength(arrObjs[j]))
                {
                    arrObjs[j].m_oData.m_iEquidIn = petList[i].m_iDataId;
                    retList.Add(arrObjs[j]);
                }
            }
        }

        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (BSatisfyCzStrength(pObject))
            {
                pObject.m_oData.m_iEquidIn = -1;
                retList.Add(pObject);
            }
        }

        return retList;
    }

    public bool BSatisfyCzStrength(CIsObject cObj)
    {
        if (cObj == null)
        {
            return false;
        }
        CIsItem item = cObj.QueryItem();
        CIsData data = cObj.QueryData();
        if (item == null || data == null)
        {
            return false;
        }

        if (item.m_eType != EIsType.EIS_Weapon)
        {
            return false;
        }

        // Attr 1 must lie between 0 and 19, so 19 passes and 20 fails. Attr 2 must then be exactly
        // 6.
        int iStrengLvl = data.GetAttr(1);
        if (iStrengLvl < 0 || iStrengLvl >= 20)
        {
            return false;
        }

        if (data.GetAttr(2) != 6)
        {
            return false;
        }

        return true;
    }

    public List<CIsObject> GetItemBydakong()
    {
        List<CIsObject> retList = new List<CIsObject>();
        // Same three-source order and m_iEquidIn tagging as GetItemByCzWeapon, but the main role's
        // whole equipment box is scanned, not only the weapon slot.
        CIsEquipmentBox pBox = CGameWorld.MainRole().GetEquipBox();
        if (pBox != null)
        {
            CIsObject[] itemList = pBox.GetAllItem();
            for (int i = 0; i < itemList.Length; i++)
            {
                if (BSatisfyDakong(itemList[i]))
                {
                    itemList[i].m_oData.m_iEquidIn = 0;
                    retList.Add(itemList[i]);
                }
            }
        }
        List<IcRole> petList = CGameWorld.MainRole().GetServantList();
        if (petList == null)
        {
            return retList;
        }
        for (int i = 0; i < petList.Count; i++)
        {
            CIsEquipmentBox pPetBox = petList[i].GetEquipBox();
            if (pPetBox == null)
            {
                continue;
            }
            CIsObject[] arrObjs = pPetBox.GetAllItem();
            for (int j = 0; j < arrObjs.Length; j++)
            {
                if (BSatisfyDakong(arrObjs[j]))
                {
                    arrObjs[j].m_oData.m_iEquidIn = petList[i].m_iDataId;
                    retList.Add(arrObjs[j]);
                }
            }
        }

        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (BSatisfyDakong(pObject))
            {
                pObject.m_oData.m_iEquidIn = -1;
                retList.Add(pObject);
            }
        }

        return retList;
    }
    public bool BSatisfyDakong(CIsObject cObj)
    {
        if (cObj == null)
        {
            return false;
        }
        CIsItem item = cObj.QueryItem();
        CIsData data = cObj.QueryData();
        if (item == null || data == null)
        {
            return false;
        }

        // Nine equipment types pass, and no attribute values are checked.
        if (item.m_eType != EIsType.EIS_Weapon
            && item.m_eType != EIsType.EIS_Armor
            && item.m_eType != EIsType.EIS_Glove
            && item.m_eType != EIsType.EIS_Shoe
            && item.m_eType != EIsType.EIS_Cap
            && item.m_eType != EIsType.EIS_Necklace
            && item.m_eType != EIsType.EIS_Amulets
            && item.m_eType != EIsType.EIS_Ring
            && item.m_eType != EIsType.EIS_ShiZhuang)
        {
            return false;
        }

        return true;
    }

    public List<CIsObject> GetItemByQianghua(EIsType index, bool isMingke = false)
    {
        List<CIsObject> retList = new List<CIsObject>();
        // Same sources, order and tags as GetItemByCzWeapon. The tag is written before the
        // isMingke type filter, so an item left out by that filter still has its m_iEquidIn
        // changed.
        CIsEquipmentBox pBox = CGameWorld.MainRole().GetEquipBox();
        if (pBox != null)
        {
            CIsObject[] itemList = pBox.GetAllItem();
            for (int i = 0; i < itemList.Length; i++)
            {
                if (BSatisfyQianghua(itemList[i], index, isMingke))
                {
                    itemList[i].m_oData.m_iEquidIn = 0;
                    // With isMingke, the result is narrowed to the weapon, armor, glove, shoe, cap
                    // and ShiZhuang types. The same filter repeats for the servant boxes and the
                    // backpack.
                    if (isMingke)
                    {
                        if (itemList[i].m_pItem.m_eType == EIsType.EIS_Weapon ||
                           itemList[i].m_pItem.m_eType == EIsType.EIS_Armor ||
                           itemList[i].m_pItem.m_eType == EIsType.EIS_Glove ||
                           itemList[i].m_pItem.m_eType == EIsType.EIS_Shoe ||
                           itemList[i].m_pItem.m_eType == EIsType.EIS_Cap ||
                           itemList[i].m_pItem.m_eType == EIsType.EIS_ShiZhuang)
                        {
                            retList.Add(itemList[i]);
                        }
                    }
                    else
                    {
                        retList.Add(itemList[i]);
                    }
                }
            }
        }
        List<IcRole> petList = CGameWorld.MainRole().GetServantList();
        if (petList == null)
        {
            return retList;
        }
        for (int i = 0; i < petList.Count; i++)
        {
            CIsEquipmentBox pPetBox = petList[i].GetEquipBox();
            if (pPetBox == null)
            {
                continue;
            }
            CIsObject[] arrObjs = pPetBox.GetAllItem();
            for (int j = 0; j < arrObjs.Length; j++)
            {
                if (BSatisfyQianghua(arrObjs[j], index, isMingke))
                {
                    arrObjs[j].m_oData.m_iEquidIn = petList[i].m_iDataId;
                    if (isMingke)
                    {
                        if (arrObjs[j].m_pItem.m_eType == EIsType.EIS_Weapon ||
                            arrObjs[j].m_pItem.m_eType == EIsType.EIS_Armor ||
                            arrObjs[j].m_pItem.m_eType == EIsType.EIS_Glove ||
                            arrObjs[j].m_pItem.m_eType == EIsType.EIS_Shoe ||
                            arrObjs[j].m_pItem.m_eType == EIsType.EIS_Cap ||
                            arrObjs[j].m_pItem.m_eType == EIsType.EIS_ShiZhuang)
                        {
                            retList.Add(arrObjs[j]);
                        }
                    }
                    else
                    {
                        retList.Add(arrObjs[j]);
                    }
                }
            }
        }

        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (BSatisfyQianghua(pObject, index, isMingke))
            {
                pObject.m_oData.m_iEquidIn = -1;
                if (isMingke)
                {
                    if (pObject.m_pItem.m_eType == EIsType.EIS_Weapon ||
                        pObject.m_pItem.m_eType == EIsType.EIS_Armor ||
                        pObject.m_pItem.m_eType == EIsType.EIS_Glove ||
                        pObject.m_pItem.m_eType == EIsType.EIS_Shoe ||
                        pObject.m_pItem.m_eType == EIsType.EIS_Cap ||
                        pObject.m_pItem.m_eType == EIsType.EIS_ShiZhuang)
                    {
                        retList.Add(pObject);
                    }
                }
                else
                {
                    retList.Add(pObject);
                }
            }
        }

        return retList;
    }
    /// <summary>
    /// 是否满足强化条件
    /// </summary>
    /// <param name="cObj"></param>
    /// <returns></returns>
    public bool BSatisfyQianghua(CIsObject cObj, EIsType index, bool isMingke = false)
    {
        if (cObj == null)
        {
            return false;
        }
        CIsItem item = cObj.QueryItem();
        CIsData data = cObj.QueryData();

        if (item == null || data == null)
        {
            return false;
        }
        // Eight equipment types pass, and weapons are not among them.
        if (item.m_eType != EIsType.EIS_Armor
            && item.m_eType != EIsType.EIS_Glove
            && item.m_eType != EIsType.EIS_Shoe
            && item.m_eType != EIsType.EIS_Cap
            && item.m_eType != EIsType.EIS_Necklace
            && item.m_eType != EIsType.EIS_Amulets
            && item.m_eType != EIsType.EIS_Ring
            && item.m_eType != EIsType.EIS_ShiZhuang)
        {
            return false;
        }

        // With isMingke the level checks are skipped, so only the type test applies.
        if (!isMingke)
        {
            if (data.GetAttr(2) == 6) //中级不可强化
            {
                return false;
            }
            // Items at or past m_FangjuLvlMax fail unless they are ShiZhuang, which still pass
            // while below 20. With a limit of 15, a cap with attr 1 at 15 fails, a ShiZhuang at 17
            // passes, and one at 20 fails.
            if (data.GetAttr(1) >= CGameWorld.m_FangjuLvlMax)//时装是20 非时装是15
            {
                if (item.m_eType == EIsType.EIS_ShiZhuang)
                {
                    if (data.GetAttr(1) >= 20)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// //背包中所有锻器洗炼可用道具classId
    /// </summary>
    /// <returns></returns>
    public List<CIsObject> GetItemByCzXiShou()
    {
        // Like GetItemByCzWeapon, but each servant contributes only the item in its weapon slot.
        List<CIsObject> retList = new List<CIsObject>();
        CIsEquipmentBox pBox = CGameWorld.MainRole().GetEquipBox();
        if (pBox != null)
        {
            CIsObject pWeapon = pBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
            if (BSatisfyCzXiShou(pWeapon))
            {
                pWeapon.m_oData.m_iEquidIn = 0;
                retList.Add(pWeapon);
            }
        }
        List<IcRole> petList = CGameWorld.MainRole().GetServantList();
        if (petList == null)
        {
            return retList;
        }
        for (int i = 0; i < petList.Count; i++)
        {
            CIsEquipmentBox pPetBox = petList[i].GetEquipBox();
            if (pPetBox == null)
            {
                continue;
            }
            CIsObject pWeapon = pPetBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
            if (BSatisfyCzXiShou(pWeapon))
            {
                pWeapon.m_oData.m_iEquidIn = petList[i].m_iDataId;
                retList.Add(pWeapon);
            }


        }

        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (BSatisfyCzXiShou(pObject))
            {
                pObject.m_oData.m_iEquidIn = -1;
                retList.Add(pObject);
            }
        }
        return retList;
    }

    public bool BSatisfyCzXiShou(CIsObject cObj)
    {

        if (cObj == null)
        {
            return false;
        }
        CIsItem item = cObj.QueryItem();
        CIsData data = cObj.QueryData();
        if (item == null || data == null)
        {
            return false;
        }

        if (item.m_eType != EIsType.EIS_Weapon)
        {
            return false;
        }

        // Unlike BSatisfyCzStrength, no strength range applies: any weapon with attr 2 equal to 6
        // passes.
        if (data.GetAttr(2) != 6)
        {
            return false;
        }



        return true;
    }


    //获取可用来洗炼的武器
    public List<CIsObject> GetCzBeiXiShouItems(CIsObject cobj)
    {
        if (cobj == null)
        {
            return null;
        }
        List<CIsObject> retList = new List<CIsObject>();

        CIsItem csitem = null;
        CIsData csdata = null;

        // Reads cobj.m_pItem directly, so cobj must carry item info. Candidates are backpack
        // weapons with attr 2 below 6 and the same m_iMetier as cobj; equipped and servant boxes
        // are not scanned.
        int matier = cobj.m_pItem.m_iMetier;

        foreach (CIsObject pObject in this.m_oCon.Values)
        {

            csitem = pObject.QueryItem();
            csdata = pObject.QueryData();
            if (csitem == null || csdata == null)
            {
                continue;
            }

            if (csitem.m_eType != EIsType.EIS_Weapon)
            {
                continue;
            }


            if (csdata.GetAttr(2) >= 6)
            {
                continue;
            }


            int newmatier = csitem.m_iMetier;
            if (matier == newmatier)
            {
                retList.Add(pObject);
            }
        }
        return retList;
    }
    /// <summary>
    /// //背包中所有personhero使用可用道具classId
    /// </summary>
    /// <returns></returns>
    public List<CIsObject> GetItemByUseItem()
    {
        // Same equipped-weapon pass and tagging as GetItemByCzXiShou, but without the backpack
        // scan.
        List<CIsObject> retList = new List<CIsObject>();
        CIsEquipmentBox pBox = CGameWorld.MainRole().GetEquipBox();
        if (pBox != null)
        {
            CIsObject pWeapon = pBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
            if (BSatisfyCzXiShou(pWeapon))
            {
                pWeapon.m_oData.m_iEquidIn = 0;
                retList.Add(pWeapon);
            }
        }
        List<IcRole> petList = CGameWorld.MainRole().GetServantList();
        if (petList == null)
        {
            return retList;
        }
        for (int i = 0; i < petList.Count; i++)
        {
            CIsEquipmentBox pPetBox = petList[i].GetEquipBox();
            if (pPetBox == null)
            {
                continue;
            }
            CIsObject pWeapon = pPetBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
            if (BSatisfyCzXiShou(pWeapon))
            {
                pWeapon.m_oData.m_iEquidIn = petList[i].m_iDataId;
                retList.Add(pWeapon);
            }
        }
        return retList;
    }

    /// <summary>
    /// 获取背包里的指定道具
    /// </summary>
    /// <param name="iGetType"> 〉1使用类型道具  2背包或个人仓库或公会仓库使用类型道具 3任务品  0其他类型道具 4指定职业可用的使用物品 5炮伤道具</param>
    /// <param name="iMetier">职业</param>
    /// <returns></returns>
    public List<CIsObject> GetItemByTypes(int iGetType, int iMetier = 0)
    {
        List<CIsObject> oList = new List<CIsObject>();
        // Case 6 handles equipment for a metier, besides the documented values. Any value with no
        // case, 0 included, takes the default branch.
        switch (iGetType)
        {
            case 1:
                {
                    CIsItem pItemInfo = null;
                    foreach (CIsObject pObject in this.m_oCon.Values)
                    {
                        pItemInfo = pObject.QueryItem();
                        if (pItemInfo == null)
                        {
                            continue;
                        }
                        // Case 1 keeps types below EIS_Count and does not check metier.
                        if (pItemInfo.m_eType < EIsType.EIS_Count)
                        {
                            oList.Add(pObject);
                        }
                    }
                    break;
                }
            case 2:
                {
                    CIsItem pItemInfo = null;
                    foreach (CIsObject pObject in this.m_oCon.Values)
                    {
                        pItemInfo = pObject.QueryItem();
                        if (pItemInfo == null)
                        {
                            continue;
                        }
                        // Case 2 relies only on m_bUseable and ignores type.
                        if (pItemInfo.m_bUseable)
                        {
                            oList.Add(pObject);

                        }
                    }
                    break;
                }
            case 3:
                {
                    CIsItem pItemInfo = null;
                    foreach (CIsObject pObject in this.m_oCon.Values)
                    {
                        pItemInfo = pObject.QueryItem();
                        if (pItemInfo == null)
                        {
                            continue;
                        }
                        // Case 3 keeps objects that are not usable and whose type is at or past
                        // EIS_Count.
                        if (pObject.QueryItem().m_bUseable == false
                                    && pItemInfo.m_eType >= EIsType.EIS_Count)
                        {
                            oList.Add(pObject);

                        }
                    }
                }
                break;
            case 4://使用物品
                {
                    CIsItem pItemInfo = null;
                    foreach (CIsObject pObject in this.m_oCon.Values)
                    {
                        pItemInfo = pObject.QueryItem();
                        if (pItemInfo == null)
                        {
                            continue;
                        }
                        if (pItemInfo.m_eType < EIsType.EIS_Count)
                        {
                            // An m_iMetier of 0 passes for every metier in case 4, case 6 and the
                            // default branch.
                            if (pItemInfo.m_iMetier == iMetier || pItemInfo.m_iMetier == 0)
                            {
                                oList.Add(pObject);
                            }
                        }
                    }
                }
                break;
            case 6://装备
                {
                    CIsItem pItemInfo = null;
                    foreach (CIsObject pObject in this.m_oCon.Values)
                    {
                        pItemInfo = pObject.QueryItem();
                        if (pItemInfo == null)
                        {
                            continue;
                        }
                        EEquipPart ePart = CItemDefine.GetPartByType(pItemInfo.m_eType);
                        // Only types that CItemDefine maps to a part strictly between EEP_NULL and
                        // EEP_COUNT are kept.
                        if (ePart < EEquipPart.EEP_COUNT && ePart > EEquipPart.EEP_NULL)
                        {
                            if (pItemInfo.m_iMetier == iMetier || pItemInfo.m_iMetier == 0)
                            {
                                oList.Add(pObject);
                            }
                        }
                    }
                }
                break;
            case 5:
                {
                    int iSize = PAO_SHANG_TYPEID.Length;
                    CIsItem pItemInfo = null;
                    foreach (CIsObject pObject in this.m_oCon.Values)
                    {
                        pItemInfo = pObject.QueryItem();
                        if (pItemInfo == null)
                        {
                            continue;
                        }
                        // Every table entry is compared, so an id listed twice in PAO_SHANG_TYPEID
                        // would add the object twice.
                        for (int i = 0; i < iSize; i++)
                        {
                            if (pItemInfo.m_iItemID == PAO_SHANG_TYPEID[i])
                            {
                                oList.Add(pObject);
                            }

                        }
                    }
                }
                break;

            default:
                {
                    CIsItem pItemInfo = null;
                    foreach (CIsObject pObject in this.m_oCon.Values)
                    {
                        pItemInfo = pObject.QueryItem();
                        if (pItemInfo == null)
                        {
                            continue;
                        }
                        // With iMetier 0 the default branch returns every object. With a metier it
                        // keeps that metier's items plus metier-0 items of a type below EIS_Count.
                        if (iMetier == 0)
                        {
                            oList.Add(pObject);
                        }
                        else if (pItemInfo.m_iMetier == iMetier || (pItemInfo.m_iMetier == 0 && pItemInfo.m_eType < EIsType.EIS_Count))
                        {
                            oList.Add(pObject);
                        }
                    }
                }
                break;
        }
        return oList;
    }

    /// <summary>
    /// 获取是否有更好的武器
    /// </summary>
    /// <param name="pRole"></param>
    /// <returns></returns>
    public bool GetGoodObj(IcRole pRole)
    {
        if (pRole == null)
        {
            return false;
        }

        // Returns true on the first backpack object that fits the role's level and metier and
        // either fills an empty part or gets a negative result from the item manager's Compare
        // against the equipped object.
        int iMetier = pRole.GetAttr((int)ERoleAttr.ERA_METIER);
        int iLvl = pRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
        CIsItem pItemInfo = null;
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            pItemInfo = pObject.QueryItem();
            if (pItemInfo == null)
            {
                continue;
            }
            if (pItemInfo.m_eType < EIsType.EIS_Count)
            {
                // A ride-part object ends the whole scan with false even if a later object would
                // qualify, so the result depends on dictionary order.
                if (pItemInfo.m_ePart == EEquipPart.EEP_Ride)
                {
                    //屏蔽坐骑加背包仓库装备红点显示
                    return false;
                }

                if (pItemInfo.m_iUseLvl <= iLvl)
                {
                    if (pItemInfo.m_iMetier == iMetier || pItemInfo.m_iMetier == 0)
                    {
                        CIsEquipmentBox pBox = pRole.GetEquipBox();
                        if (pBox == null)
                        {
                            continue;
                        }
                        CIsObject pEquipObj = pBox.FindPetItemByPort(pItemInfo.m_ePart);
                        if (pEquipObj != null)
                        {
                            if (CGameWorld.GetItemManager().Compare(pObject, pEquipObj) < 0)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// //显示所有是服务器装备中的还有多少件
    /// </summary>
    /// <param name="plist"></param>
    /// <returns></returns>
    public List<CIsObject> getAlreadyEquipInservant(List<CIsObject> plist)
    {
        // Intersection by reference: each equipped servant item that also appears in plist is
        // added once per occurrence in plist. A servant box whose GetAllItem gives null ends the
        // scan and returns what was found so far.
        List<IcRole> petList = CGameWorld.MainRole().GetServantList();
        List<CIsObject> retList = new List<CIsObject>();
        if (petList == null)
        {
            return retList;
        }
        for (int i = 0; i < petList.Count; i++)
        {
            CIsEquipmentBox pPetBox = petList[i].GetEquipBox();
            if (pPetBox == null)
            {
                continue;
            }

            CIsObject[] arrObjs = pPetBox.GetAllItem();
            if (arrObjs == null)
            {
                return retList;
            }
            for (int j = 0; j < arrObjs.Length; j++)
            {
                if (arrObjs[j] != null)
                {
                    foreach (CIsObject obj in plist)
                    {
                        if (arrObjs[j] == obj)
                        {
                            retList.Add(obj);
                        }
                    }
                }
            }
        }
        return retList;
    }
    /// <summary>
    /// //显示出选项栏中所有是副本装备的东西
    /// </summary>
    /// <param name="plist"></param>
    /// <returns></returns>
    public List<CIsObject> getAllHaveXianqqianObj(List<CIsObject> plist)
    {
        List<CIsObject> retList = new List<CIsObject>();
        foreach (CIsObject pChildObject in plist)
        {
            // An object with null data ends the whole call with null. Otherwise an object is added
            // once per end attribute with a negative m_iId, so two such attributes put it in
            // twice.
            CIsData pData = pChildObject.m_oData;
            if (pData == null)
            {
                return null;
            }
            if (pData.m_iCountEndAttr > 0)
            {
                for (int i = 0; i < pData.m_iCountEndAttr; i++)
                {
                    if (pData.m_endAttr[i].m_iId < 0)
                    {
                        retList.Add(pChildObject);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// //获取背包里可出售道具
    /// </summary>
    /// <returns></returns>
    public List<CIsObject> GetCanSellItems()
    {
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (pObject.QueryItem().IsSell())
            {
                oList.Add(pObject);
            }

        }
        return oList;
    }
    /// <summary>
    /// //获取背包里可分解道具
    /// </summary>
    /// <returns></returns>
    public List<CIsObject> GetCanDecomposeItems()
    {
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (pObject.QueryItem().IsDecompose())
            {
                oList.Add(pObject);
            }
        }

        return oList;
    }

    /// <summary>
    /// //根据角色使用的道具
    /// </summary>
    /// <param name="pRole"></param>
    /// <returns></returns>
    public List<CIsObject> GetItemByRole(CBaseCreature pRole)
    {
        // A null role gives null. Otherwise each item's CanUseByMetier decides, in dictionary
        // order.
        if (pRole == null)
        {
            return null;
        }
        List<CIsObject> oList = new List<CIsObject>();
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            if (pObject.QueryItem().CanUseByMetier(pRole))
            {
                oList.Add(pObject);
            }
        }
        return oList;
    }

    /// <summary>
    /// 根据道具类型主角武器外全屏多选去除
    /// </summary>
    /// <param name="role"></param>
    /// <param name="oType"></param>
    /// <returns></returns>
    public List<CIsObject> GetItemNoTheseType(IcRole role, EIsType[] oType)
    {
        List<CIsObject> oList = new List<CIsObject>();
        // An empty exclusion array gives an empty list, not every object. A non-empty array drops
        // objects whose type appears in it, and the rest are sorted by Compare.
        if (oType.Length < 1)
        {
            return oList;
        }
        bool isOk = true;
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            isOk = true;
            for (int i = 0; i < oType.Length; i++)
            {
                if (oType[i] == pObject.QueryItem().m_eType)
                {
                    isOk = false;
                    break;
                }
            }
            if (isOk)
            {
                oList.Add(pObject);
            }
        }
        oList.Sort(Compare);
        return oList;
    }

    /// <summary>
    /// 按套装筛选
    /// </summary>
    /// <param name="taozhuangId"></param>
    /// <returns></returns>
    public List<CIsObject> GetItemByTaoZhuangId(int[] taozhuangId)
    {
        List<CIsObject> oList = new List<CIsObject>();
        CIsItem item;
        CIsData pAttr;
        foreach (CIsObject pObject in this.m_oCon.Values)
        {
            item = pObject.QueryItem();
            pAttr = pObject.QueryData();
            if (item == null || pAttr == null)
            {
                continue;
            }
            // Only types below EIS_Mask are considered, and objects with attr 2 equal to 6 are
            // skipped. An item matching several entries of taozhuangId is added once per match.
            if (item.m_eType >= EIsType.EIS_Mask)
            {
                continue;
            }
            if (pAttr.GetAttr(2) == 6)  //中级不显示
            {
                continue;
            }

            for (int i = 0; i < taozhuangId.Length; i++)
            {
                if (item.m_iTaoZhuangId == taozhuangId[i])
                {
                    oList.Add(pObject);
                }
            }
        }
        oList.Sort(Compare);
        return oList;
    }

    /// <summary>
    /// //物品类型在指定的范围内
    /// </summary>
    /// <param name="Oldlist"></param>
    /// <param name="type"></param>
    /// <param name="type2"></param>
    /// <returns></returns>
    public List<CIsObject> GetItemByLvlAndType(List<CIsObject> Oldlist, EIsType type, EIsType type2)
    {
        List<CIsObject> oList = new List<CIsObject>();
        // Either bound at or past EIS_Mask gives an empty list. type2 of 0 asks for exactly type;
        // otherwise the range is inclusive at both ends.
        if (type >= EIsType.EIS_Mask || type2 >= EIsType.EIS_Mask)
        {
            return oList;
        }
        CIsItem item;
        CIsData pAttr;
        foreach (CIsObject pObject in Oldlist)
        {

            item = pObject.QueryItem();
            pAttr = pObject.QueryData();
            if (item == null || pAttr == null)
            {
                continue;
            }
            if (type2 == 0)
            {
                if (item.m_eType == type)
                {
                    oList.Add(pObject);
                }
            }
            else
            {
                //第一页
                if ((item.m_eType >= type)
                && (item.m_eType <= type2))
                {
                    oList.Add(pObject);
                }
            }
        }
        oList.Sort(Compare);
        return oList;
    }

    /// <summary>
    /// Sorts by ascending item id, with id 0 placed before everything else, so [5, 0, 3] becomes
    /// [0, 3, 5]. The special case matters only for negative ids: 0 against -2 returns -1, so 0
    /// comes first.
    /// </summary>
    public int Compare(CIsObject objX, CIsObject objY)
    {
        int iMidId1 = objX.QueryItem().m_iItemID;
        int iMidId2 = objY.QueryItem().m_iItemID;
        if (iMidId1 == 0)
        {
            if (iMidId2 == 0)
            {
                return 0;
            }
            return -1;
        }
        if (iMidId2 == 0)
        {
            return 1;
        }
        if (iMidId1 > iMidId2)
        {
            return 1;
        }
        if (iMidId1 < iMidId2)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 物品内容
    /// </summary>
    private List<CIsObject> m_oItems = new List<CIsObject>();

    /// <summary>
    /// 仓库道具
    /// </summary>
    private List<CIsObject> m_oWarehouseItem = new List<CIsObject>();


    /// <summary>
    /// Fixed item id table scanned by case 5 of GetItemByTypes. It is a public array, so code
    /// outside this class can change its contents.
    /// </summary>
    public int[] PAO_SHANG_TYPEID = { 24033, 24034, 24035, 24036, 24052, 24053, 24054, 24055, 24056, 24057, 24058, 24059 };//炮伤药品


}
