/*
 * Drives a paged warehouse grid of 30 slots, 5 across and 6 down, that shows the main role's
 * storage items one page at a time. UpdateBackPack builds the grid if needed, takes the item list
 * from the storage container and calls UpdateContainerPage. That method clears every slot, fills
 * the current page's slots, marks each one through CompareCisObj and refreshes the page dots.
 * CalculBackCount sets the page count from the extra store count, and the page buttons and
 * horizontal drags move between pages. Selections go through UpdatePanelInfo to whichever
 * backpack, PaoShangSellManager or consignment view is open; OnEnable hooks the drag and selection
 * handlers and OnDisable releases them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcWarehouseContainerUI : MonoBehaviour
{
	/// <summary>
	/// Button that starts buying more storage; InitButtons binds its click to KuoChong.
	/// </summary>
	[SerializeField]
    private GameObject m_kuoChongButton;
    
    /// <summary>
    /// 按钮数量
    /// </summary>
    private const int MAX_BUTTON_NUM = 2;
    /// <summary>
    /// The array index doubles as the click index, so element 0 maps to EBT_LeftButton (previous
    /// page) and element 1 to EBT_RightButton (next page).
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];


    /// <summary>
    /// 背包物品格子间隔
    /// </summary>
    [SerializeField]
    private float m_slotSpacing = 90f;

    /// <summary>
    /// 引射容器
    /// </summary>
    [SerializeField]
    private GameObject m_backParent;

    /// <summary>
    /// 按钮类型
    /// </summary>
    enum Button_Type
    {
        EBT_LeftButton = 0, // 背包
        EBT_RightButton,

        EBT_MaxNum,
    }
    /// <summary>
    /// MAX_CONTAINER_NUM must equal WIDTH_NUM × HEIGHT_NUM (5 × 6 = 30), because
    /// InitNormalContainer creates that grid and every page loop steps by MAX_CONTAINER_NUM.
    /// </summary>
    private const int WIDTH_NUM = 5;
    private const int HEIGHT_NUM = 6;
    private const int MAX_CONTAINER_NUM = 30;

    /// <summary>
    /// 背包容器的类型数组.
    /// </summary>
    private EIsType[] m_pIsType;

    /// <summary>
    /// nly for CIsContainer index 0
    /// </summary>
    private GameObject[] m_allPackObjs;

    /// <summary>
    /// 存放所有格子UI的数组
    /// </summary>
    private IcSlot[] m_allContainerSlots;

    /// <summary>
    /// 间距
    /// </summary>
    private const int DOT_SPACING = 30;

    /// <summary>
    /// 仓库容器的页数
    /// </summary>
    int m_iCurPage = 0;
    /// <summary>
    /// Serves both as the minimum page count and as the offset that turns mPageCount into the last
    /// page index (mPageCount - 1).
    /// </summary>
    private const int BACK_PAGE_NUM = 1;

    private GameObject m_backSlot;

    [SerializeField]
    private GameObject m_pDots;

    [SerializeField]
    private UIAtlas m_dotAtlas;

    [SerializeField]
    private string m_dotSpriteName;

    [SerializeField]
    private string m_dotSelName;

    private UISprite[] m_allDots;

    private UISprite m_selDot;

    /// <summary>
    /// Page count the dot sprites were last built for; when it differs from mPageCount,
    /// UpdatePageDot destroys and rebuilds the dots.
    /// </summary>
    private int m_dangQianCount = 0;

    /// <summary>
    /// Fixed number of page dots; positions at or beyond mPageCount are drawn as locked dots.
    /// isDonghua has the same length.
    /// </summary>
    private const int BACK_MAX_NUM = 3;


    private stVipShopData m_shopData;


    [SerializeField]
    private UILabel m_emptyDescTip;

    [SerializeField]
    private GameObject m_selectEffect;

    /// <summary>
    /// 仓库物品列表
    /// </summary>
    private List<CIsObject> m_pAllList = new List<CIsObject>();

    /// <summary>
    /// Classification filter used by ADDUpdateBackPack: 0 accepts every item and any other value
    /// must match GetItemClassifyType. UpdateBackPack keeps it within 0..6.
    /// </summary>
    private int m_iGetType = -1;

    private int m_iMetier = -1;

    /// <summary>
    /// 仓库总页数
    /// </summary>
    private int mPageCount = 1;

    /// <summary>
    /// Full refresh. An argument of -1 keeps the stored filter or metier. Any other out-of-range
    /// filter becomes 0. For example, UpdateBackPack(-2) stores -2, the range check turns it into
    /// 0, and the page is then redrawn through UpdateContainerPage(false), which does not select
    /// the first item.
    /// </summary>
    public void UpdateBackPack(int iGetType =-1, int iMetier = -1)
    {
        CalculBackCount();
        if(null == m_backParent)
        {
            return;
        }
        
        // Metier falls back first to the stored value and then to 0: arguments (-1, stored -1)
        // give 0, and (-1, stored 3) give 3.
        m_iMetier = (-1 == iMetier ? m_iMetier : iMetier);
        m_iMetier = (-1 == m_iMetier ? 0 : m_iMetier);
        
        if(-1 != iGetType)
        {
            m_iGetType = iGetType;
        }
        
        // A filter outside 0..6 becomes 0, which ADDUpdateBackPack treats as accepting every
        // classification.
        if(0 > m_iGetType || 6 < m_iGetType)
        {
            m_iGetType = 0;
        }
        
        // The grid is rebuilt only when it is missing or the wrong size. The parent's children are
        // deleted first so that old slot objects are not left beside the new ones.
        if(null == m_allContainerSlots || MAX_CONTAINER_NUM != m_allContainerSlots.Length)
        {
            CUtil.DeleteAllChildren(m_backParent);
            InitNormalContainer();
        }

        CIsContainer pBackPack = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_STORAGE);
        // The list returned by GetWarehouseItemList becomes m_pAllList; null entries in it are the
        // gaps that ADDUpdateBackPack refills.
        m_pAllList = pBackPack.GetWarehouseItemList();
        
        if(-2 == iGetType)
        {
            UpdateContainerPage(false);
        }
        else
        {
            UpdateContainerPage();
        }
    }
    /// <summary>
    /// Write-only toggle for the empty-warehouse hint; it does nothing when the label is
    /// unassigned.
    /// </summary>
    private bool BEmptyDescTip
    {
        set
        {
            if (null != m_emptyDescTip)
            {
                m_emptyDescTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// Updates one changed item, matched by m_oId, in the current page's slots without redrawing
    /// the page. If a selection exists, the scan stops at the first match; otherwise every matching
    /// slot is updated. Every occupied slot the scan passes is set to m_isFunction. The detail
    /// panel refreshes only when the changed item is the selected one.
    /// </summary>
    public void UpdateBackPack(CIsObject pObj)
    {
        if (null == pObj)
        {
            return;
        }
        CIsObject oSelObj = null;
        if(null != IcCommonUIManager.Instance.BackPackPanelManage)
        {
            oSelObj = IcCommonUIManager.Instance.BackPackPanelManage.GetSelObj();
        }
        int iCount = 0;
        // Runs only once the grid exists at full size; otherwise the call changes nothing.
        if(null != m_allContainerSlots && m_allContainerSlots.Length == MAX_CONTAINER_NUM)
        {
            for(int i = 0; i < MAX_CONTAINER_NUM; i++)
            {
                CIsObject pTmp = m_allContainerSlots[i].ServedObj as CIsObject;
                if(null != pTmp)
                {
                    if(pObj.m_oId == pTmp.m_oId)
                    {
                        m_allContainerSlots[i].ServedObj = pObj;
                        iCount++;
                    }
                    m_allContainerSlots[i].m_isFunction = true;
                }
                
                if(null != oSelObj)
                {
                    if(1 == iCount)
                    {
                        break;
                    }
                }
            }
            if(oSelObj != null && oSelObj.m_oId == pObj.m_oId) 
            {
                UpdatePanelInfo(pObj);
            }
        }
    }
    /// <summary>
    /// Returns false and posts the full-warehouse message when there is no room, and true when
    /// there is room. Capacity is 30 plus GetAddStoreCount. Items are counted up to the first null
    /// entry. For example, with 10 extra and 40 items and no gap, 40 &gt;= 40 gives false. A gap
    /// found before reaching capacity gives true.
    /// </summary>
    public bool IsMax()
    {
        int iCount = 0;
        bool bNull = false;
        int iMaxCount = CGameWorld.MainRole().GetAddStoreCount() + MAX_CONTAINER_NUM;
        for (int j = 0; j < m_pAllList.Count; j++)
        {
            if (null == m_pAllList[j])
            {
                if (iCount >= iMaxCount)
                {
                    IcMessageQueue.PushMessage("仓库已满!");
                    return false;
                }
                bNull = true;
                break;
            }
            else
            {
                iCount++;
            }
        }
        if (iCount >= iMaxCount)
        {
            IcMessageQueue.PushMessage("仓库已满!");
            return false;
        }
        return true;
     
    }
    /// <summary>
    /// Adds a newly stored item only when it passes the filter (filter 0 or a matching
    /// classification). It fills the first null gap when that gap lies within capacity and
    /// otherwise appends to the list. It then redraws the current page. Returns false for a null
    /// object, missing item data or a full warehouse, and true in every other case, including when
    /// the filter skipped the item.
    /// </summary>
    public bool ADDUpdateBackPack(CIsObject pObj)
    {
        if (null == pObj)
        {
            return false;
        }
        CIsItem oIsItem = pObj.QueryItem();
        if (null == oIsItem)
        {
            return false;
        }
        int iClassify = oIsItem.GetItemClassifyType();
        bool bAdd = false;
        if(0 == m_iGetType)
        {
            bAdd = true;
        }
        else if( iClassify == m_iGetType)
        {
            bAdd = true;
        }
        if(bAdd)
        {
            int iCount = 0;
            bool bNull = false;
            int iMaxCount = CGameWorld.MainRole().GetAddStoreCount() + MAX_CONTAINER_NUM;
            for (int j = 0; j < m_pAllList.Count;j++ )
            {
                if (null == m_pAllList[j])
                {
                    // A gap reached only after capacity items have been counted still counts as
                    // full, so the gap is not used.
                    if (iCount >= iMaxCount)
                    {
                        IcMessageQueue.PushMessage("仓库已满!");
                        return false;
                    }
                    m_pAllList[j] = pObj;
                    bNull = true;
                    break;
                }
                else
                {
                    iCount++;
                }
            }
            // This catches a list with no gap: capacity 30 with 30 non-null entries gives iCount
            // 30 and a refusal. When a gap was filled, iCount is always below capacity here.
            if (iCount >= iMaxCount)
            {
 
                IcMessageQueue.PushMessage("仓库已满!");
                return false;
            }
            if(!bNull)
            {
                m_pAllList.Add(pObj);
            }
            // Only the current page's slots are refilled; slots whose index lies past the list end
            // are left as they were.
            int iAllCount = m_pAllList.Count;
            int beginIndex = m_iCurPage * MAX_CONTAINER_NUM;
            int endIndex = beginIndex + MAX_CONTAINER_NUM;
            int slotIndex = 0;
            for (int i = beginIndex; i < endIndex; i++)
            {
                if (i < iAllCount)
                {
                    m_allContainerSlots[slotIndex].ServedObj = m_pAllList[i];
                    m_allContainerSlots[slotIndex].m_isFunction = true;
                    m_allContainerSlots[slotIndex].gameObject.SetActive(true);
                    CompareCisObj(slotIndex, i);
                }
                slotIndex++;
            }
        }
        return true;
    }

    /// <summary>
    /// 仓库中是否有可叠加该物品的格子
    /// </summary>
    /// <param name="pObj"></param>
    /// <returns></returns>
    public bool CIsContainerAddItemCapacity_IgnoreBang(CIsObject pObj)
    {
        // Items with a capacity of 1 or less never stack.
        if (pObj.m_pItem.m_iCapacity <= 1)
        {
            return false;
        }
        for (int i = 0; i < m_pAllList.Count; ++i)
        {
            CIsObject pTmp = m_pAllList[i];
            if (null == pTmp)
            {
                // The scan ends at the first null entry, so stacks that lie after a gap are not
                // considered.
                return false;
            }
            if (pTmp.m_pItem.m_iItemID == pObj.m_pItem.m_iItemID)
            {
                // Attribute 0 is used as the stack count. With capacity 99, stored 60 plus
                // incoming 30 gives 90, so the result is true; 60 plus 50 gives 110, so the search
                // moves on to later entries.
                int iTmpCount = pTmp.m_oData.GetAttr(0) + pObj.m_oData.GetAttr(0);
                if (iTmpCount <= pObj.m_pItem.m_iCapacity)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 计算背包页数
    /// </summary>
    public void CalculBackCount()
    {
        // mPageCount changes only when the main role has a backpack container, although the count
        // itself comes from the extra store count.
        CIsContainer pBackPack = CGameWorld.MainRole().GetBackPack();
        if (null != pBackPack)
        {
            int iPageCount = MAX_CONTAINER_NUM;

            int iCount = CGameWorld.MainRole().GetAddStoreCount();
            // One page is always present, plus one per 30 slots bought, counting a partial page.
            // For example, 45 extra gives (45 + 29) / 30 + 1 = 3 pages.
            int iNum = (iCount + iPageCount - 1) / iPageCount + 1;
            // With the formula above, this clamp can matter only for a negative extra count, for
            // example -60 gives -1 + 1 = 0, which is raised to 1.
            if (iNum < BACK_PAGE_NUM)
            {
                iNum = BACK_PAGE_NUM;
            }
            mPageCount = iNum;
        }
    }

    /// <summary>
    /// 初始化背包物品
    /// </summary>
    public void InitNormalContainer()
    {
        // The slot prefab is fetched once and then kept in m_backSlot.
        if (null == m_backSlot)
        {
            m_backSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }
        if (null == m_backParent || null == m_backSlot)
        {
            return;
        }
        
        int iIndex = 0;
        // The array is recreated on each call. If an instance has no IcSlot, iIndex does not
        // advance, so the entries at the end of the array stay null.
        m_allContainerSlots = new IcSlot[MAX_CONTAINER_NUM];
        for (int j = 0; j < HEIGHT_NUM; ++j)
        {
            for (int i = 0; i < WIDTH_NUM; ++i)
            {
                GameObject pObj = CUtil.AddChild(m_backParent, m_backSlot, false);
                if (null != pObj)
                {
                    IcSlot item = pObj.GetComponent<IcSlot>();
                    if (null != item)
                    {
                        item.Name = string.Empty;
                        // Names repeat per row, item_0 to item_4 in each of the six rows.
                        item.name = string.Format("item_{0}", i);
                        item.ServedObj = null;
                        m_allContainerSlots[iIndex] = item;
                        // Row j, column i is placed at (i × spacing, -j × spacing); with the
                        // default spacing of 90, the last slot sits at (360, -450).
                        pObj.transform.localPosition = new Vector3(i * m_slotSpacing, -j * m_slotSpacing, 0.0f);
                        ++iIndex;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears every slot's object, static label and comparison marker before a page is refilled, so
    /// slots past the list end show nothing. It requires the 30-slot grid to exist.
    /// </summary>
    private void ShowNormalContainer(bool bShow)
    {
        for(int i = 0; i < MAX_CONTAINER_NUM; i++)
        {
            m_allContainerSlots[i].ServedObj = null;
            m_allContainerSlots[i].staticLable = string.Empty;
            m_allContainerSlots[i].BZhanLiCompare = false;
        }
    }
	
	/// <summary>
    /// 改变选中物品界面显示
    /// </summary>
    /// <param name="bSeletFirst"></param>
    public void UpdateContainerPage(bool bSeletFirst = true)
    {
        // Dots are refreshed first so that the selection dot follows m_iCurPage.
        UpdatePageDot();
        ShowNormalContainer(false);
       
        int iAllCount = 0;
        if(null != m_pAllList)
        {
            iAllCount = m_pAllList.Count;
        }
        
        // Page p covers list indices p × 30 to p × 30 + 29. For example, page 1 with 45 items
        // fills slots 0..14 from indices 30..44, and slots 15..29 stay empty after the clear.
        int beginIndex = m_iCurPage * MAX_CONTAINER_NUM;
        int endIndex = beginIndex + MAX_CONTAINER_NUM;
        int slotIndex = 0;
        for (int i = beginIndex; i < endIndex; i++)
        {
            if (i < iAllCount)
            {
                m_allContainerSlots[slotIndex].ServedObj = m_pAllList[i];
                m_allContainerSlots[slotIndex].m_isFunction = true;
                m_allContainerSlots[slotIndex].gameObject.SetActive(true);
                CompareCisObj(slotIndex, i);
            }
            slotIndex++;
        }
        if(bSeletFirst)
        {
            SetNormalSlot();
        }
        
        // Marks the slots as refreshed for the guide manager; GetSlotPositionWithType returns null
        // until this flag is set.
        CGameWorld.GetGuideManager().m_bRefreshItem = true;
    }

    /// <summary>
    /// 只providing物品的位置,expensive算法(尽量少用)
    /// itype表示道具的类型.
    /// </summary>
    /// <param name="itype"></param>
    /// <returns></returns>
    public GameObject GetSlotPositionWithType(int itype)
    {
        // Finds the slot object showing a backpack item of the requested kind, or returns null.
        // Values below 10000 are cast to EIsType and the first matching backpack item is used;
        // larger values are looked up as an item type ID. Only slots on the current page can
        // match, compared by object reference.
        GameObject go = null;

        CIsObject cis = null;

        //if的return优化.
        if (false == CGameWorld.GetGuideManager().m_bRefreshItem)
            return go;

        if (itype < 10000)
        {
            List<CIsObject> listcis = CGameWorld.MainRole().GetBackPack().GetItemByIsType(((EIsType)(itype)), EIsType.EIS_Error);
            if (listcis == null || listcis.Count < 1)
                return go;

            cis = listcis[0];

        }
        else  // itype==GuideManager.WEAPON||itype==GuideManager.PULANGEM
        {
            cis = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(itype);
        }

        if (cis == null)
            return go;

        //这个遍历可能rendundant.
        for (int i = 0; i < m_allContainerSlots.Length; i++)
        {
            IcSlot icSlot = m_allContainerSlots[i].GetComponent<IcSlot>();

            if (icSlot == null || icSlot.ServedObj == null)
                continue;

            if (icSlot.ServedObj == cis)
            {
                go = m_allContainerSlots[i].gameObject;

                //跳出for循环.
                return go;
            }
        }

        return go;
    }

    /// <summary>
    /// Chooses the marker on a slot by comparing its item with the role in the item info view. An
    /// item the role cannot use (use level too high, another metier, an already-learned skill book,
    /// or a part it cannot equip) gets icon_040. For parts 0..10, an empty equip slot or a higher
    /// rating gives JTGreen01_01, a lower rating gives icon_018, and an equal rating turns the
    /// marker off. Items with other parts return without a marker set here.
    /// </summary>
    public void CompareCisObj(int index, int iItemIndex)
    {
        if (index < 0 || iItemIndex < 0)
        {
            return;
        }

        CIsObject pItem = m_pAllList[iItemIndex];
        if (null == pItem)
        {
            return;
        }
        CIsItem pItemInfo = pItem.QueryItem();
        if (null == pItemInfo)
        {
            return;
        }

        IcSlot pIcSlot = m_allContainerSlots[index];
        if (null == pIcSlot)
        {
            return;
        }
        IcRole oIcRole = null;
        if(null == IcCommonUIManager.Instance.m_itemInfoRole)
        {
            return;
        }
        else
        {
            oIcRole = IcCommonUIManager.Instance.m_itemInfoRole;
        }
        CSkillContainer pSkillContainer = CGameWorld.MainRole().GetPSkill();
        if (pSkillContainer == null)
        {
            return;
        }
        // Attribute 22 of the role is compared with the item's use level; further down, attribute
        // 26 is compared with the item's metier, where an item metier of 0 passes.
        int iMyLv = oIcRole.GetAttr(22);
        int iItemUseLv = pItemInfo.m_iUseLvl;
        if (iItemUseLv > iMyLv)
        {
            pIcSlot.BZhanLiCompare = true;
            pIcSlot.StrZhanLiCompare = "icon_040";
            return;
        }
        int iIvMtr = oIcRole.GetAttr(26);
        int iIvMt = pItemInfo.m_iMetier;
        if (iIvMtr != iIvMt && iIvMt != 0)
        {
            pIcSlot.BZhanLiCompare = true;
            pIcSlot.StrZhanLiCompare = "icon_040";
            return;
        }

        if (pItemInfo.m_eType == EIsType.EIS_SkillBook)
        {
            int iSkillId = pItemInfo.m_iVNum0;
            int iLv = pItemInfo.m_iVNum1;
            CBaseSkill pSkill = pSkillContainer.FindSkill(iSkillId);
            // A skill book is marked only when the skill is already known and either the book is
            // level 1 or its level minus one is at most m_iShuLvl. For example, book level 3 with
            // m_iShuLvl 2 gives 2 <= 2, so it is marked.
            if ((iLv == 1 && null != pSkill) || (null != pSkill && iLv - 1 <= pSkill.m_iShuLvl))
            {
                pIcSlot.BZhanLiCompare = true;
                pIcSlot.StrZhanLiCompare = "icon_040";
                return;
            }
        }
        
        
        CIsEquipmentBox pEquipBox = oIcRole.GetEquipBox();
        if (pEquipBox != null)
        {
            int iType = (int)pItemInfo.m_ePart;
            if (iType < 0 || 10 < iType)
            {
                return;
            }
            if (false == pItemInfo.CanUseByMetier(oIcRole))
            {
                pIcSlot.BZhanLiCompare = true;
                pIcSlot.StrZhanLiCompare = "icon_040";
                return;
            }
            CIsObject pEquip = pEquipBox.m_PetItem[iType];
            if (pEquip == null)
            {
                pIcSlot.BZhanLiCompare = true;
                pIcSlot.StrZhanLiCompare = "JTGreen01_01";
                return;
            }
            int iEquipZhanLi = 0;
            int iItemZhanLi = 0;
            // Weapons compare GetZhanLi(true). Other parts rate both items at the higher of their
            // attribute-1 values; for example, worn 5 and candidate 8 are both rated at level 8.
            if (pEquip.QueryItem().m_eType == EIsType.EIS_Weapon)
            {
                iEquipZhanLi = pEquip.GetZhanLi(true);
                iItemZhanLi = pItem.GetZhanLi(true);
            }
            else
            {
                int iLvTmp = pEquip.QueryData().GetAttr(1);
                int iOtherLv = pItem.QueryData().GetAttr(1);
                int iLvMax = iLvTmp;
                if (iOtherLv > iLvMax)
                {
                    iLvMax = iOtherLv;
                }
                iEquipZhanLi = pEquip.GetZhanLiToLvl(iLvMax);
                iItemZhanLi = pItem.GetZhanLiToLvl(iLvMax);
            }
            int iSub = iItemZhanLi - iEquipZhanLi;
            if (iSub < 0)
            {
                pIcSlot.BZhanLiCompare = true;
                pIcSlot.StrZhanLiCompare = "icon_018";
            }
            else if (iSub > 0)
            {
                pIcSlot.BZhanLiCompare = true;
                pIcSlot.StrZhanLiCompare = "JTGreen01_01";
            }
            else
            {
                pIcSlot.BZhanLiCompare = false;
            }
        }
    }
    

    /// <summary>
    /// 更新页面的点
    /// </summary>
    private void UpdatePageDot()
    {
        // Draws BACK_MAX_NUM dots: normal dots for pages below mPageCount and locked dots beyond
        // them. It then moves the selection dot onto the current page.
        if (null == m_pDots || null == m_dotAtlas)
        {
            return;
        }
        // On a page count change the old dots are destroyed and an empty array is made, so the
        // loop below creates every dot again.
        if (null == m_allDots || m_dangQianCount != mPageCount)
        {
            if (null != m_allDots)
            {
                int iLen = m_allDots.Length;
                for (int iPos = 0; iPos < iLen; ++iPos)
                {
                    CUtil.Destroy(m_allDots[iPos].gameObject);
                }
            }

            m_dangQianCount = mPageCount;
            m_allDots = new UISprite[BACK_MAX_NUM];
        }

        int iHalf = BACK_MAX_NUM / 2;
        int iItag = BACK_MAX_NUM % 2;

        for (int i = 0; i < BACK_MAX_NUM; ++i)
        {
            if (null == m_allDots[i])
            {
                if (i < mPageCount)
                {
                    // A position last drawn locked that has now become a real page is created with
                    // the locked sprite, and DonHua then switches it to the normal sprite with an
                    // animation.
                    if (isDonghua[i])
                    {
                        m_allDots[i] = NGUITools.AddSprite(m_pDots, m_dotAtlas, m_suoName);
                        StartCoroutine(DonHua(m_allDots[i].gameObject));
                    }
                    else
                    {
                        m_allDots[i] = NGUITools.AddSprite(m_pDots, m_dotAtlas, m_dotSpriteName);
                    }
                    isDonghua[i] = false;
                }
                else
                {
                    m_allDots[i] = NGUITools.AddSprite(m_pDots, m_dotAtlas, m_suoName);
                    isDonghua[i] = true;
                }
                m_allDots[i].depth = 10;
                m_allDots[i].MakePixelPerfect();
            }

            // Sizes are set on every call: 22×22 for page dots and 25×29 for locked ones.
            if (i < mPageCount)
            {
                m_allDots[i].width = 22;
                m_allDots[i].height = 22;
            }
            else
            {
                m_allDots[i].width = 25;
                m_allDots[i].height = 29;
            }

            // An odd count centres on the middle dot: 3 dots at spacing 30 sit at -30, 0 and 30.
            // An even count is shifted by 15, for example 2 dots sit at -15 and 15.
            if (iItag == 1)
            {
                m_allDots[i].cachedTransform.localPosition = new Vector3(
                    (i - iHalf) * DOT_SPACING,
                    0.0f,
                    0.0f);
            }
            else
            {
                m_allDots[i].cachedTransform.localPosition = new Vector3(
                    (i - iHalf) * DOT_SPACING + 15,
                    0.0f,
                    0.0f);
            }
        }


        if (null == m_selDot)
        {
            m_selDot = NGUITools.AddSprite(m_pDots, m_dotAtlas, m_dotSelName);
            m_selDot.depth = 11;
            m_selDot.MakePixelPerfect();
        }

        // The selection dot is hidden when m_iCurPage is outside 0..mPageCount - 1.
        if (m_iCurPage < mPageCount && 0 <= m_iCurPage)
        {
            m_selDot.enabled = true;
            m_selDot.cachedTransform.localPosition = m_allDots[m_iCurPage].cachedTransform.localPosition;
        }
        else
        {
            m_selDot.enabled = false;
        }
    }

    /// <summary>
    /// Set for each position while its dot is drawn locked, so UpdatePageDot knows which dots to
    /// animate when they unlock.
    /// </summary>
    private bool[] isDonghua = new bool[3];

    private string m_suoName = "suo";

    /// <summary>
    /// 解锁格子动画
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    IEnumerator DonHua(GameObject obj)
    {
        // Grows to 1.2, shrinks to zero, swaps to the normal sprite while invisible, overshoots to
        // 1.3 and settles at 1. Each wait matches its tween length, about 0.44 s in all.
        TweenScale.Begin(obj, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(obj, 0.12f, Vector3.zero);
        yield return new WaitForSeconds(0.12f);
        obj.GetComponent<UISprite>().spriteName = m_dotSpriteName;
        TweenScale.Begin(obj, 0.12f, new Vector3(1.3f, 1.3f, 1.3f));
        yield return new WaitForSeconds(0.12f);
        TweenScale.Begin(obj, 0.1f, Vector3.one);
    }

    void Start()
    {
        InitButtons();
    }
    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (null != m_allButtons[i])
            {
                // The index passed to UIEventListener.Get comes back as iIndex in
                // TriggerButtonEvent, where it is cast to Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }

        UIEventListener.Get(m_kuoChongButton, 0).onClickIndex += KuoChong;

    }
    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        Button_Type eButton = (Button_Type)iIndex;
        switch (eButton)
        {
            case Button_Type.EBT_LeftButton:
            {
                DragLeft();
            }
            break;
            case Button_Type.EBT_RightButton:
            {
                DragRight();
            }
            break;
            default :
            break;
        }
    }

    /// <summary>
    /// Unbinds the page buttons' click handlers that InitButtons added.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {	
            if (null != m_allButtons[i])
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

    void OnEnable()
    {
        // Registers this view with the UI manager, takes over the shared drag callback and listens
        // for slot selection; OnDisable clears all three.
        IcCommonUIManager.Instance.WarehouseContainerUI = this;
        UIEventListener.onDragEvent = new UIEventListener.VectorDragDelegate(OnDrag);
        IcCommonUIManager.Instance.OnSlotSelected += OnItemSelected;
    }

    void OnDisable()
    {
        IcCommonUIManager.Instance.WarehouseContainerUI = null;
        UIEventListener.onDragEvent = null;
        IcCommonUIManager.Instance.OnSlotSelected -= OnItemSelected;
    }

    private void KuoChong(GameObject go, int iIndex)
    {
        // Looks up VIP shop entry 16 and asks for confirmation with its price. The entry stays in
        // m_shopData so that QueDingKuoChong can buy one when the player confirms.
        m_shopData = CGameWorld.GetItemManager().GetiItemIdVipShopItem(16);
        IcMessageBox.ShowMessage(string.Format(Language.Get("Tips_ExpandWarehouse"), m_shopData.m_iNeedMoney), Language.Get("OK"),
        Language.Get("Cancel"), QueDingKuoChong);
    }

    private void QueDingKuoChong(params object[] arge)
    {
        m_shopData.SendBuyVipShopItem(1);
    }
    /// <summary>
    /// Drags on the right half of the screen go to the warehouse's backpack container. On the left
    /// half, a drag with negative x moves to the next page and one with positive x to the previous
    /// page; zero x does nothing.
    /// </summary>
    public void OnDrag(Vector2 delta)
    {
        if (Input.mousePosition.x > Screen.width / 2)
        {
            if (null != IcWarehouse.Instance && null != IcWarehouse.Instance.m_backContainerUI)
            {
                IcWarehouse.Instance.m_backContainerUI.OnDrag(delta);
            }
            return;
        }
        if (delta.x < 0)
        {
            DragRight();
        }
        else
        {
            if (delta.x > 0)
            {
                DragLeft();
            }
        }
    }

    private void DragLeft()
    {
        // At page 0 the index stays 0 and nothing is redrawn.
        if (m_iCurPage < BACK_PAGE_NUM)
        {
            m_iCurPage = 0;
            return;
        }
        m_iCurPage--;
        UpdateContainerPage();
    }
    private void DragRight()
    {
        // Clamps to the last page, mPageCount - 1, without redrawing.
        if (m_iCurPage >= mPageCount - BACK_PAGE_NUM)
        {
            m_iCurPage = mPageCount - BACK_PAGE_NUM;
            return;
        }
        m_iCurPage++;
        UpdateContainerPage();
    }



    /// <summary>
    /// 设置背包物品列表
    /// </summary>
    private void SetNormalSlot()
    {
        // Selects the first item on the current page. An empty list shows the empty hint and
        // clears the detail panel. A page that starts past the list end moves the selection frame
        // out of view.
        IcCommonUIManager.Instance.CloseItemInfo();
        int iAllCount = m_pAllList.Count;
        if(0 == iAllCount)
        {
            Clear();
            UpdatePanelInfo(null);
        }
        else
        {
            BEmptyDescTip = false;
            int beginIndex = m_iCurPage * MAX_CONTAINER_NUM;
            if (beginIndex < iAllCount)
            {
                if (null != IcCommonUIManager.Instance.BackPackPanelManage || 
                    null != IcCommonUIManager.Instance.PaoShangSellManager)
                {
                    // Slot 0 holds the page's first item. The selection is sent only while a
                    // backpack or PaoShangSellManager panel is open.
                    UpdatePanelInfo(m_pAllList[beginIndex], m_allContainerSlots[0].gameObject);
                }
            }
            else
            {
                if(null != m_selectEffect)
                {
                    m_selectEffect.transform.localPosition = new Vector3(10000.0f, 0.0f, 0.0f);
                }
            }
        }
    }

    private void Clear()
    {
        // Shows the empty hint and parks the selection frame at x = 10000, outside the view.
        BEmptyDescTip = true;
        if (null != m_selectEffect)
        {
            m_selectEffect.transform.localPosition = new Vector3(10000.0f, 0.0f, 0.0f);
        }
    }

    public void ResteInfo()
    {
        // Resets to page 0 without redrawing; the next UpdateContainerPage shows that page.
        m_iCurPage = 0;
    }

    /// <summary>
    /// 点击后的回调
    /// 显示物品信息位置
    /// 修改物品信息
    /// </summary>
    /// <param name="go"></param>
    /// <param name="pObj"></param>
    private void OnItemSelected(GameObject go, object pObj)
    {
        if (null == pObj)
        {
            return;
        }
        CIsObject oData = pObj as CIsObject;
        UpdatePanelInfo(oData, go);
        // Also records the selected item's ID as m_iXiShouItemId in the UI data manager.
        CGameWorld.GetUIDataManager().m_iXiShouItemId = (int)oData.m_oId;
    }

    /// <summary>
    /// 设置当前选中装备效果
    /// </summary>
    /// <param name="go"></param>
    private void SetSelectEffect(GameObject go)
    {
        if (null != go && null != m_selectEffect)
        {
            // The frame is reparented under the chosen slot and centred there, so it moves with
            // that slot.
            m_selectEffect.transform.parent = go.transform;
            m_selectEffect.transform.localPosition = Vector3.zero;
        }
    }

    private void UpdatePanelInfo(CIsObject pObj, GameObject go = null)
    {
        // The backpack panel takes priority over PaoShangSellManager. The consignment window is
        // checked on its own afterwards: it returns for a null item, shows a tip instead for items
        // that cannot be traded, and otherwise receives the item with attribute 0 as the count.
        if(null != IcCommonUIManager.Instance.BackPackPanelManage)
        {
            IcCommonUIManager.Instance.BackPackPanelManage.UpdateItemInfo(pObj);
            if (null != go)
            {
                SetSelectEffect(go);
            }
        }
        else if(null != IcCommonUIManager.Instance.PaoShangSellManager)
        {
            IcCommonUIManager.Instance.PaoShangSellManager.ClickNpcItem(pObj);
            if(null != go)
            {
                SetSelectEffect(go);
            }            
        }
		if (null != IcConsignmentline.Instance)
        {
            int count = 0;
            if(pObj == null)
            {
                return;
            }
            count = pObj.m_oData.GetAttr(0);
            if(!pObj.m_pItem.m_bTrade)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_ItemCantSell"));
                return;
            }
            IcConsignmentline.Instance.ClickIcon(pObj, count);
            if (null != go)
            {
                SetSelectEffect(go);
            }
        }
    }

    /// <summary>
    ///  是否显示背景
    /// </summary>
    private bool BContainerBg
    {
        set
        {
            if (null != m_containerBg)
            {
                m_containerBg.enabled = value;
            }
        }
    }

    public void SetBContainerBg(bool bShow)
    {
        // Public entry to the write-only background toggle; it has no effect while m_containerBg
        // is unassigned.
        BContainerBg = bShow;
    }
    [SerializeField]
    private UISprite m_containerBg;





}
