/*
 * Shows the main role's backpack as a paged grid of 30 reusable slots, fills them from a filtered
 * item list and sends slot selections to whichever panel is open. UpdateBackPack(type, metier)
 * recomputes the page count, builds the slot grid when it is missing, fetches the filtered list
 * into m_pAllList and calls UpdateContainerPage. UpdateContainerPage redraws the page dots,
 * empties every slot, fills the current page, and marks each slot through CompareCisObj. The arrow
 * buttons and drag events move m_iCurPage and refresh the page. OnEnable and OnDisable register
 * this instance with IcCommonUIManager and hook the drag and selection events, so they must stay
 * paired.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 普通容器类（比如背包）
/// </summary>
public class IcBackContainerUI : MonoBehaviour
{
    /// <summary>
    /// Each value is both an index into m_allButtons and the click index passed back to
    /// TriggerButtonEvent; EBT_MaxNum only sizes the array.
    /// </summary>
    enum Button_Type
    {
        EBT_LeftButton,
        EBT_RightButton,
        EBT_MaxNum,
    }
    [SerializeField] private GameObject[] m_allButtons = new GameObject[(int)Button_Type.EBT_MaxNum];

    [SerializeField] private GameObject m_kuoChongButton = null;

    /// <summary>
    /// 最大按钮数量
    /// </summary>
    private const int MAX_BUTTON_NUM = 2;

    /// <summary>
    /// 每页5列
    /// </summary>
    private const int WIDTH_NUM = 5;

    /// <summary>
    /// 每页6行
    /// </summary>
    private const int HEIGHT_NUM = 6;

    /// <summary>
    /// 容器最大容量
    /// </summary>
    private const int MAX_CONTAINER_NUM = 30;

    [SerializeField] private GameObject m_backParent = null;

    /// <summary>
    /// Filtered items for the current type and metier. List index i appears on page i / 30 in slot
    /// i % 30. Null entries are holes that ADDUpdateBackPack fills before it appends.
    /// </summary>
    private List<CIsObject> m_pAllList = new List<CIsObject>();

    /// <summary>
    /// Kept between calls, so passing -1 to UpdateBackPack reuses the last type and metier.
    /// </summary>
    private int m_iGetType = -1;
    private int m_iMetier = -1;

    private EIsType[] m_pIsType = null;
    private GameObject[] m_allPackObjs = null;
    /// <summary>
    /// The 30 slots, in row-major order, are reused for every page; only their ServedObj changes.
    /// </summary>
    private IcSlot[] m_allContainerSlots = null;

    /// <summary>
    /// 当前是第几页
    /// </summary>
    private int m_iCurPage = 0;

    [SerializeField] private float m_slotSpacing = 90f;

    private GameObject m_backSlot = null;

    [SerializeField]
    GameObject m_pDots;

    [SerializeField]
    UIAtlas m_dotAtlas;

    [SerializeField]
    string m_dotSpriteName;

    [SerializeField]
    string m_dotSelName;

    /// <summary>
    /// 背包默认2页
    /// </summary>
    private int mPageCount = 2;

    const int DOT_SPACING = 30;
    /// <summary>
    /// BACK_PAGE_NUM is both the minimum page count and the centre index used to place the dots.
    /// BACK_MAX_NUM is how many dots are drawn, whatever the page count.
    /// </summary>
    const int BACK_PAGE_NUM = 2;
    const int BACK_MAX_NUM = 4;
    private UISprite[] m_allDots = null;
    private UISprite m_selDot = null;
    /// <summary>
    /// Page count the dots were last built for; when mPageCount differs, UpdatePageDot destroys and
    /// rebuilds them.
    /// </summary>
    private int m_dangQianCount = 0;

    private stVipShopData m_shopData = null;

    [SerializeField] private UILabel m_emptyDescTip = null;

    [SerializeField]
    GameObject m_selectEffect = null;

    // 放置物品槽的背景
    [SerializeField] UISprite m_containerBg = null;
    // 锁定的描述
    string m_suoName = "suo";
    /// <summary>
    /// Per dot, true while that dot was last built as the m_suoName sprite; a dot that is rebuilt
    /// as unlocked while its flag is set plays DonHua.
    /// </summary>
    bool[] isDonghua = new bool[BACK_MAX_NUM];

    void InitButtons()
    {
        for ( int i=0; i<MAX_BUTTON_NUM; ++i )
        {
            if ( m_allButtons[i] != null )
            {
                // The index i given to the listener comes back as iIndex, so button 0 pages left
                // and button 1 pages right.
                UIEventListener.Get( m_allButtons[i], i ).onClickIndex += new UIEventListener.VoidDelegateIndex( TriggerButtonEvent );
            }
        }
        UIEventListener.Get( m_kuoChongButton, 0 ).onClickIndex += KuoChong;
    }
    /// <summary>
    /// 点击了index号按钮就控制相应效果，比如技能加点、消除加点、点击子页
    /// </summary>
    /// <param name="go">点击的按钮</param>
    /// <param name="iIndex">点击的按钮的index（从左到右 从上到下）</param>
    void TriggerButtonEvent( GameObject go, int iIndex )
    {
        Button_Type eType = (Button_Type)iIndex;
        switch ( eType )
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
            default:
                break;
        }
    }

	// Use this for initialization
	void Start () 
    {
        InitButtons();
	}

    void OnDestroy()
    {
        // A new delegate for the same method and target compares equal to the one added in
        // InitButtons, so this -= removes that handler.
        for ( int i=0; i<MAX_BUTTON_NUM; ++i )
        {
            if ( m_allButtons[i] != null )
            {
                UIEventListener.Get( m_allButtons[i], i ).onClickIndex -= new UIEventListener.VoidDelegateIndex( TriggerButtonEvent );
            }
        }
    }
    void OnEnable()
    {
        IcCommonUIManager.Instance.BackContainerUI = this;
		// onDragEvent is a single static field, so the instance enabled last receives drags and
		// any earlier handler is replaced.
		UIEventListener.onDragEvent = OnDrag;
        IcCommonUIManager.Instance.OnSlotSelected += OnItemSelected;
    }
    void OnDisable()
    {
        IcCommonUIManager.Instance.BackContainerUI = null;
		// Clears the static drag handler that OnEnable set.
		UIEventListener.onDragEvent = null;
        IcCommonUIManager.Instance.OnSlotSelected -= OnItemSelected;
    }
    /// <summary>
    /// 用于新增背包类型（扩展接口）；使用默认类型时获得的装备全是0类的，使用的时候要注意。
    /// </summary>
    /// <param name="iGetType">物品类型（-1下次继续）<para> </para>
    /// 【-2QT;0背包 ;1饰品;2辅助;3装备</param>
    /// <param name="iMetier">职业（-1下次继续）-2不赋值【0全职业 1少剑 2魔神 3少羽 4月祭 5幻月】</param>
    public void UpdateBackPack( int iGetType=-1,int iMetier=-1)
    {
        // Computed first so that the dots drawn later by UpdateContainerPage match the current
        // capacity.
        CalculBackCount();
        if ( m_backParent == null )
        {
            return;
        }
        // A -1 metier keeps the stored value, and a stored -1 becomes 0, so the first
        // UpdateBackPack() queries with metier 0.
        m_iMetier = iMetier == -1 ? m_iMetier : iMetier;
        m_iMetier = m_iMetier == -1 ? 0 : m_iMetier;
        if ( iGetType != -1 )
        {
            m_iGetType = iGetType;
        }
        // A type outside 0..6, including -2, is stored as 0. For UpdateBackPack(-2) the list is
        // fetched with type 0, and the local -2 still only turns off first-item selection.
        if ( m_iGetType < 0 || m_iGetType > 6 )
        {
            m_iGetType = 0;
        }
        // 装备加过道具的 当在装备面板摆放一个新的道具的时候 会丢失一个装备的引用 导致装备现实的时候只显示1格 其他格位初始化后没有被显示
        // 这里判断下 当装备也扩充了格子 要做 摆摊在进行摆摊操作的 需要判断代码 这里要做容错
        if ( m_allContainerSlots == null || m_allContainerSlots.Length != MAX_CONTAINER_NUM )
        {
            // Old children are deleted before the grid is rebuilt, so slots are not stacked twice
            // under m_backParent.
            CUtil.DeleteAllChildren( m_backParent );
            InitNormalContainer();
        }
        m_pAllList = CGameWorld.MainRole().GetBackPack().GetItemByTypes( m_iGetType, m_iMetier );
        if (iGetType == -2)
            UpdateContainerPage(false);
        else
            UpdateContainerPage();
    }
    /// <summary>
    /// 更新背包中被点击的物品
    /// </summary>
    /// <param name="pObj">物品</param>
    public void UpdateBackPack( CIsObject pObj )
    {
        if ( pObj == null )
        {
            return;
        }

        // When the backpack panel has a selection, the loop below stops at the first slot whose id
        // matched; without a selection, every matching slot is updated.
        CIsObject selObj = null;
        if (IcCommonUIManager.Instance.BackPackPanelManage != null)
        {
            selObj = IcCommonUIManager.Instance.BackPackPanelManage.GetSelObj();
        }

        int iRefreshCount = 0;
        if ( m_allContainerSlots != null && m_allContainerSlots.Length == MAX_CONTAINER_NUM )
        {
            for ( int i=0; i<MAX_CONTAINER_NUM; ++i )
            {
                // Slots are matched by m_oId rather than by reference, so a fresh copy of the same
                // object replaces the old one. m_isFunction is set on each occupied slot the loop
                // reaches.
                CIsObject oldObj = m_allContainerSlots[i].ServedObj as CIsObject;
                if ( oldObj != null )
                {
                    if ( pObj.m_oId == oldObj.m_oId )
                    {
                        m_allContainerSlots[i].ServedObj = pObj;
                        iRefreshCount++;
                    }
                    m_allContainerSlots[i].m_isFunction = true;
                    if (!Equals(selObj,null))
                    {
                        if (iRefreshCount == 1)
                        {
                            break;
                        }
                    }
                }
            }
            // The info panel is redrawn only when the updated object is the one currently
            // selected.
            if(!Equals(selObj,null))
            {
                if (selObj.m_oId == pObj.m_oId)
                {
                    UpdatePanelInfo(pObj);
                }
            }
        }
    }

    /// <summary>
    /// 背包是否已满
    /// </summary>
    /// <returns></returns>
    public bool IsMax()
    {
        // Counts the list entries before the first null. It returns false and pushes Tips_BagFull
        // once that count reaches AddBagCount + 60, and returns true otherwise. Example: with
        // AddBagCount 10 the cap is 70, and 70 items with no holes gives false.
        int iNum = 0;
        bool bNull = false;
        int ISMaxNum = CGameWorld.MainRole().GetAddBagCount() + 60;
        for (int i = 0; i < m_pAllList.Count; i++)
        {
            if (m_pAllList[i] == null)
            {
                if (iNum >= ISMaxNum)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_BagFull"));
                    return false;
                }
                bNull = true;
                break;
            }
            iNum++;
        }
        if (iNum >= ISMaxNum)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_BagFull"));
            return false;
        }
        return true;
    }
    /// <summary>
    /// 拾取物品，背包中
    /// </summary>
    /// <param name="pObj">物品</param>
    /// <returns></returns>
    public bool ADDUpdateBackPack(CIsObject pObj)
    {
        if (pObj == null)
        {
            return false;
        }
        CIsItem item = pObj.QueryItem();
        if(item==null)
        {
            return false;
        }
        int iItemClassify = item.GetItemClassifyType();
        bool bItemRightClassify = false;        
        // With EICT_All any item is accepted; otherwise the item's classification must equal
        // m_iGetType. A non-matching item is not added, yet the method still returns true.
        if (m_iGetType == (int)EItemClassifyType.EICT_All)
        {
            bItemRightClassify = true;
        }
        else
        {
            bItemRightClassify = (iItemClassify == m_iGetType);
        }
        if (bItemRightClassify)
        {
            // The item goes into the first null hole or is appended at the end. The same
            // leading-count cap as in IsMax refuses it with Tips_BagFull.
            int iNum = 0;
            bool bNull = false;
            int ISMaxNum = CGameWorld.MainRole().GetAddBagCount() + 60;
            for (int i = 0; i < m_pAllList.Count; i++)
            {
                if (m_pAllList[i] == null)
                {
                    if (iNum >= ISMaxNum)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_BagFull"));
                        return false;
                    }
                    m_pAllList[i] = pObj;
                    bNull = true;
                    break;
                }
                iNum++;
            }
            if (iNum >= ISMaxNum)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_BagFull"));
                return false;
            }
            if (!bNull)
            {
                m_pAllList.Add(pObj);
            }
            // Only the current page is refilled and slots are not cleared first, since the list
            // can only have grown. Example: on page 1 with 35 items, indices 30..34 go to slots
            // 0..4.
            int iNumber = m_pAllList.Count;
            int iStart = m_iCurPage * MAX_CONTAINER_NUM;
            int iEnd = iStart + MAX_CONTAINER_NUM;
            int iIndex = 0;
            for (int i = iStart; i < iEnd; ++i)
            {
                if (i < iNumber)
                {
                    m_allContainerSlots[iIndex].ServedObj = m_pAllList[i];
                    m_allContainerSlots[iIndex].m_isFunction = true;
                    m_allContainerSlots[iIndex].gameObject.SetActive(true);
                    CompareCisObj(iIndex, i);
                }
                iIndex++;
            }
        }
        return true;
    }

    public bool CIsContainerAddItemCapacity_IgnoreBang(CIsObject pObj )
    {
        // Items with a capacity of 1 or less never stack.
        if ( pObj.m_pItem.m_iCapacity <= 1 )
        {
            return false;
        }
        int iCount = m_pAllList.Count;
        // Stops at the first null entry. Returns true if any entry with the same item id has a
        // GetAttr(0) that, added to the new one's, stays within capacity. Example: capacity 99, 60
        // + 30 = 90 gives true, while 60 + 50 = 110 keeps scanning.
        for ( int i=0; i<iCount; ++i )
        {
            if ( m_pAllList[i] == null )
            {
                return false;
            }
            if ( m_pAllList[i].m_pItem.m_iItemID == pObj.m_pItem.m_iItemID )
            {
                int add=m_pAllList[i].m_oData.GetAttr(0) + pObj.m_oData.GetAttr(0);
                if ( add <= pObj.m_pItem.m_iCapacity )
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
        CIsContainer backPack = CGameWorld.MainRole().GetBackPack();
        if ( backPack != null )
        {
            int iNum = MAX_CONTAINER_NUM;
            int iMaxNum = backPack.maxCount + CGameWorld.MainRole().GetAddBagCount();
            // Integer division drops a partial page, with a floor of BACK_PAGE_NUM. Example: 60 +
            // 30 = 90 gives 3 pages, and 80 also gives 2. Without a backpack, mPageCount keeps its
            // old value.
            int pageCount = iMaxNum / iNum;
            if (pageCount < BACK_PAGE_NUM)
            {
                pageCount = BACK_PAGE_NUM;
            }
            mPageCount = pageCount;
        }
    }
    /// <summary>
    /// 初始化普通容器
    /// </summary>
    public void InitNormalContainer()
    {
        // The prefab is loaded once and cached for later rebuilds.
        if ( m_backSlot == null )
        {
            m_backSlot = IcCommonUIManager.Instance.GetAsyncPrefabs( "ui/window/backpackpanel/itemSlot.prefab" );
        }
        // Without a parent or prefab no slots are made, and m_allContainerSlots keeps its previous
        // value.
        if ( m_backParent == null || m_backSlot == null )
        {
            return;
        }
        int count = 0;
        m_allContainerSlots = new IcSlot[MAX_CONTAINER_NUM];
        // Six rows of five, filled row by row, placed at (column * spacing, -row * spacing).
        // Example: slot 7 is row 1, column 2, at (180, -90) with spacing 90. A child without an
        // IcSlot does not advance count.
        for ( int i=0; i<HEIGHT_NUM; ++i )
        {
            for ( int j=0; j<WIDTH_NUM; ++j )
            {
                GameObject item = CUtil.AddChild( m_backParent, m_backSlot, false );
                if ( item != null )
                {
                    IcSlot pSlot = item.GetComponent<IcSlot>();
                    if ( pSlot != null )
                    {
                        pSlot.Name = string.Empty;
                        // Names use only the column index, so the same name repeats on every row.
                        pSlot.name = string.Format( "item_{0}",j );
                        pSlot.ServedObj = null;
                        m_allContainerSlots[count] = pSlot;
                        item.transform.localPosition = new Vector3( j*m_slotSpacing, -i*m_slotSpacing, 0f );
                        count++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 显示普通容器（值设置为NULL或正常）
    /// </summary>
    /// <param name="bShow">true显示 false清空</param>
    private void ShowNormalContainer( bool bShow )
    {
        // Empties all 30 slots: their object, label and comparison mark.
        for ( int i=0; i<MAX_CONTAINER_NUM; ++i )
        {
            m_allContainerSlots[i].ServedObj = null;
            m_allContainerSlots[i].staticLable = string.Empty;
            m_allContainerSlots[i].BZhanLiCompare = false;
        }
    }
    /// <summary>
    /// 更新槽分页
    /// </summary>
    /// <param name="bSeletFirst">是否选中第一个物品</param>
    public void UpdateContainerPage( bool bSeletFirst = true ) 
    {
        UpdatePageDot();
        ShowNormalContainer( false );

        int iNumber = m_pAllList.Count;
        // Page p shows list indices p*30 to p*30+29. Example: on page 1 with 45 items, indices
        // 30..44 fill slots 0..14 and slots 15..29 stay empty.
        int iStart = m_iCurPage * MAX_CONTAINER_NUM;
        int iEnd = iStart + MAX_CONTAINER_NUM;
        int slotIndex = 0;
        for ( int i=iStart; i<iEnd; ++i )
        {
            if ( i < iNumber )
            {
                m_allContainerSlots[slotIndex].ServedObj = m_pAllList[i];                
                m_allContainerSlots[slotIndex].m_isFunction = true;
                m_allContainerSlots[slotIndex].gameObject.SetActive(true);
                CompareCisObj( slotIndex, i );
            }
            slotIndex++;
        }
        if (bSeletFirst)
        {
            SetNormalSlot();
        }
        // Tells the guide manager that the slots hold fresh items; GetSlotPositionWithType answers
        // nothing until this flag is set.
        CGameWorld.GetGuideManager().m_bRefreshItem = true;
    }

    /// <summary>
    /// 获得对应物品的位置
    /// </summary>
    /// <param name="itype"></param>
    /// <returns></returns>
    public GameObject GetSlotPositionWithType(int itype)
    {
        GameObject gameObj = null;
        CIsObject pObj = null;
        if (!CGameWorld.GetGuideManager().m_bRefreshItem)
        {
            return gameObj;
        }
        // Values below 10000 are treated as an EIsType and the first matching item is used; larger
        // values are looked up as an item type id.
        if (itype < 10000)
        {
            List<CIsObject> items = CGameWorld.MainRole().GetBackPack().GetItemByIsType((EIsType)itype,EIsType.EIS_Error);
            if (items == null || items.Count < 1)
            {
                return gameObj;
            }
            pObj = items[0];
        }
        else
        {
            pObj = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(itype);
        }
        if (pObj == null)
        {
            return gameObj;
        }
        // Matches by reference against the current page only, so an item on another page gives
        // null.
        for (int i = 0; i < m_allContainerSlots.Length; i++)
        {
            IcSlot slot = m_allContainerSlots[i].GetComponent<IcSlot>();
            if (slot == null)
            {
                continue;
            }
            if (slot.ServedObj == pObj)
            {
                gameObj = m_allContainerSlots[i].gameObject;
                return gameObj;
            }
        }
        return gameObj;
    }
    /// <summary>
    /// 比较某处的物品的战力值，用于后删
    /// </summary>
    /// <param name="index">UI位置</param>
    /// <param name="iItemIndex">list中的位置</param>
    public void CompareCisObj( int index, int iItemIndex )
    {
        // The checks run in order and the first failure marks the slot with icon_040 and returns.
        // Items that pass every check and are equipment are then compared with the item equipped
        // in the same part.
        if ( index < 0 || iItemIndex < 0)
        {
            return;
        }
        CIsObject obj = m_pAllList[iItemIndex];
        if ( obj == null )
        {
            return;
        }
        CIsItem pItem = obj.QueryItem();
        if ( pItem == null )
        {
            return;
        }
        IcSlot ui = m_allContainerSlots[index];
        if ( ui == null )
        {
            return;
        }
        IcRole mainRole = null;
        if (IcCommonUIManager.Instance.m_itemInfoRole == null)
        {
            return;
        }
        mainRole = IcCommonUIManager.Instance.m_itemInfoRole;
        // Skills come from CGameWorld.MainRole, while level and metier come from m_itemInfoRole.
        CSkillContainer pPSkill = CGameWorld.MainRole().GetPSkill();
        if (pPSkill == null)
        {
            return;
        }
        //都比较不过 则描红quan 比较等级不足和足够则不进行描红
        //等级比较不过
        int mainRoleLvl = mainRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
        int selObjLvl = pItem.m_iUseLvl;
        if (selObjLvl > mainRoleLvl)
        {
            ui.BZhanLiCompare = true;
            ui.StrZhanLiCompare = "icon_040";
            return;
        }
        //职业比较
        int mainRoleMetier = mainRole.GetAttr(26);
        int pObjMetier = pItem.m_iMetier;
        // An item metier of 0 passes for any role metier.
        if (mainRoleMetier != pObjMetier && pObjMetier != 0)
        {
            ui.BZhanLiCompare = true;
            ui.StrZhanLiCompare = "icon_040";
            return;
        }
        //技能书是否还有空间比较
        if (pItem.m_eType == EIsType.EIS_SkillBook)
        {
            int SkillBookid = pItem.m_iVNum0;
            int SkillBookLvl = pItem.m_iVNum1;
            CBaseSkill skill = pPSkill.FindSkill(SkillBookid);
            // A book is flagged when the skill is already known and the book level is 1, or when
            // book level - 1 <= m_iShuLvl. Example: with m_iShuLvl 2, a level 3 book is flagged
            // and a level 4 book is not.
            if ((SkillBookLvl == 1 && skill != null) || (skill != null && SkillBookLvl - 1 <= skill.m_iShuLvl))
            {
                ui.BZhanLiCompare = true;
                ui.StrZhanLiCompare = "icon_040";
                return;
            }
        }
        //符合要求则进行战力比较
        CIsEquipmentBox pEquipBox = mainRole.GetEquipBox();
        if (pEquipBox == null)
        {
            return;
        }
        EEquipPart eEquipPart = pItem.m_ePart;
        // Non-equipment items get no further mark.
        if (eEquipPart < EEquipPart.EEP_Position_Begin || eEquipPart > EEquipPart.EEP_Position_End)
        {
            return;
        }
        if (!pItem.CanUseByMetier(mainRole))
        {
            ui.BZhanLiCompare = true;
            ui.StrZhanLiCompare = "icon_040";
        }
        else
        {
            //这开始了,开始比较战力
            CIsObject curObjIn = pEquipBox.m_PetItem[(int)eEquipPart];
            // Nothing equipped in that part counts as an upgrade and gets JTGreen01_01.
            if (curObjIn == null)
            {
                ui.BZhanLiCompare = true;
                ui.StrZhanLiCompare = "JTGreen01_01";
                return;
            }

            int zhanliIn = 0;
            int zhanliOut = 0;
            // Weapons compare GetZhanLi directly. Other items are both rated through
            // GetZhanLiToLvl at the larger of their GetAttr(1) values. Example: 5 and 8 rate both
            // at 8.
            if (curObjIn.QueryItem().m_eType == EIsType.EIS_Weapon)
            {
                zhanliIn = curObjIn.GetZhanLi();
                zhanliOut = obj.GetZhanLi();
            }
            else
            {
                int mainRoleLvlIn = curObjIn.QueryData().GetAttr(1);
                int mainRoleLvlOut = obj.QueryData().GetAttr(1);
                int maxLvlIn = mainRoleLvlIn;
                if (mainRoleLvlOut > maxLvlIn)
                {
                    maxLvlIn = mainRoleLvlOut;
                }
                zhanliIn = curObjIn.GetZhanLiToLvl(maxLvlIn);
                zhanliOut = obj.GetZhanLiToLvl(maxLvlIn);
            }
            int zhanliDOut = zhanliOut - zhanliIn;
            // A negative difference gets icon_018, a positive one JTGreen01_01, and zero clears
            // the mark.
            if (zhanliDOut < 0)
            {
                ui.BZhanLiCompare = true;
                ui.StrZhanLiCompare = "icon_018";
            }
            else
            {
                if (zhanliDOut > 0)
                {
                    ui.BZhanLiCompare = true;
                    ui.StrZhanLiCompare = "JTGreen01_01";
                }
                else
                {
                    ui.BZhanLiCompare = false;
                }
            }
        }
        return;
    }
    void UpdatePageDot()
    {
        // Without the dot container or atlas no dots are drawn, and the selection dot keeps its
        // last state.
        if ( m_pDots == null || m_dotAtlas == null )
        {
            return;
        }
        // Rebuilt only when the page count changes. All four dots are recreated, so dots that
        // become unlocked pick up their animation.
        if ( m_allDots == null || m_dangQianCount != mPageCount )
        {
            if ( m_allDots != null )
            {
                int iCount = m_allDots.Length;
                for ( int i=0; i<iCount; ++i )
                {
                    CUtil.Destroy( m_allDots[i].gameObject );
                }
            }
            m_dangQianCount = mPageCount;
            m_allDots = new UISprite[BACK_MAX_NUM];
        }
        int iCenter = BACK_PAGE_NUM;
        int odd = 0;
        for ( int i=0; i<BACK_MAX_NUM; ++i )
        {
            if ( m_allDots[i] == null )
            {
                // Pages below mPageCount use the normal sprite and the rest use m_suoName. A dot
                // that was locked at the last build shows m_suoName and runs DonHua to switch to
                // the normal sprite.
                if (i < mPageCount)
                {                    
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
            // Unlocked dots are 22x22 and locked ones 25x29, overriding the size from
            // MakePixelPerfect.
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
            if ( odd == 1 )
            {
                m_allDots[i].cachedTransform.localPosition = new Vector3((i - iCenter) * DOT_SPACING, 0f, 0f);
            }
            else
            {                
                // With odd at 0, x = (i - 2) * 30 + 15, giving -45, -15, 15 and 45, centred on the
                // container.
                m_allDots[i].cachedTransform.localPosition = new Vector3((i - iCenter) * DOT_SPACING + DOT_SPACING / 2, 0f, 0f);
            }
        }
        // Created once at depth 11, so it sits above the depth 10 dots.
        if ( m_selDot == null )
        {
            m_selDot = NGUITools.AddSprite( m_pDots, m_dotAtlas, m_dotSelName );
            m_selDot.depth = 11;
            m_selDot.MakePixelPerfect();
        }
        // Placed over the current page's dot; hidden when the page is out of range.
        if ( m_iCurPage < mPageCount && m_iCurPage>= 0 )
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
    /// Pops the dot to 1.2, shrinks it to zero, swaps to the normal sprite while it is invisible,
    /// overshoots to 1.3 and settles at 1. The whole sequence takes about 0.44 seconds.
    /// </summary>
    IEnumerator DonHua(GameObject obj)
    {
        TweenScale.Begin(obj, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(obj, 0.12f, Vector3.zero);
        yield return new WaitForSeconds(0.12f);
        obj.GetComponent<UISprite>().spriteName = m_dotSpriteName;
        TweenScale.Begin(obj, 0.12f, new Vector3(1.3f, 1.3f, 1.3f));
        yield return new WaitForSeconds(0.12f);
        TweenScale.Begin(obj, 0.1f, Vector3.one);
    }

    /// <summary>
    /// 扩充背包
    /// </summary>
    private void KuoChong(GameObject _go, int iIndex)
    {
        // The shop entry is kept in m_shopData so that QueDingKuoChong, called when the user
        // confirms, buys one of the same entry whose price was shown.
        m_shopData = CGameWorld.GetItemManager().GetiItemIdVipShopItem(13);
        IcMessageBox.ShowMessage(string.Format(Language.Get("Tips_ExpandBag"), m_shopData.m_iNeedMoney),
            Language.Get("OK"), Language.Get("Cancel"), this.QueDingKuoChong);
    }
    private void QueDingKuoChong(object[] arge)
    {
        m_shopData.SendBuyVipShopItem(1);
    }
    public void OnDrag(Vector2 delta)
    {
        // Dragging toward negative x shows the next page, positive x the previous page, and zero
        // does nothing.
        if (delta.x < 0)
        {
            DragRight();
        }
        else if (delta.x > 0)
        {
            DragLeft();
        }
    }
    void DragLeft()
	{
		// Clamps at page 0 without a refresh.
		if ( m_iCurPage < 1 )
		{
			m_iCurPage = 0;
			return;
		}
		m_iCurPage--;
		UpdateContainerPage();
    }

    void DragRight()
	{
		// Also pulls m_iCurPage back to the last page, without a refresh, when mPageCount has
		// shrunk below it.
		if ( m_iCurPage >= mPageCount-1 )
		{
			m_iCurPage = mPageCount-1;
			return;
		}
		m_iCurPage++;
		UpdateContainerPage();
	}
    /// <summary>
    /// Write-only; toggles the empty-backpack label when it exists.
    /// </summary>
    private bool BEmptyDescTip
    {
        set
        {
            if ( m_emptyDescTip != null )
            {
                m_emptyDescTip.enabled = value;
            }
        }
    }

    private void SetNormalSlot()
    {
        // Any open item info is closed before a new default selection.
        IcCommonUIManager.Instance.CloseItemInfo();

        int iMaxNumber = m_pAllList.Count;
        if (iMaxNumber == 0)
        {
            Clear();
            UpdatePanelInfo( null );
            return;
        }
        BEmptyDescTip = false;
        int iStart = m_iCurPage * MAX_CONTAINER_NUM;
        // When the page is past the end of the list, the highlight is parked far off-screen at x
        // 10000 and nothing is selected.
        if (iStart >= iMaxNumber)
        {
            if (m_selectEffect != null)
            {
                m_selectEffect.transform.localPosition = new Vector3( 10000f, 0f, 0f );
            }
            return;
        }
        // Selects the page's first item into slot 0 only when the backpack or PaoShang panel is
        // open.
        if ( IcCommonUIManager.Instance.BackPackPanelManage != null || IcCommonUIManager.Instance.PaoShangSellManager != null )
        {
            UpdatePanelInfo( m_pAllList[iStart], m_allContainerSlots[0].gameObject );
        }
    }
    /// <summary>
    /// 关闭清空
    /// </summary>
    private void Clear()
    {
        BEmptyDescTip = true;
        if (m_selectEffect != null)
        {
            m_selectEffect.transform.localPosition = new Vector3( 10000f, 0f, 0f );
        }
    }
    /// <summary>
    /// 重置信息
    /// </summary>
    public void ResteInfo()
    {
        // Only resets the page; it shows on the next UpdateContainerPage.
        m_iCurPage = 0;
    }

    /// <summary>
    /// 背包里框框被点击的事件
    /// </summary>
    private void OnItemSelected( GameObject go, object pObj )
    {
        if ( pObj == null )
        {
            return;
        }
        CIsObject cObj = pObj as CIsObject;
        UpdatePanelInfo( cObj, go );
        // The object id is stored truncated to int for the UI data manager.
        CGameWorld.GetUIDataManager().m_iXiShouItemId = (int)cObj.m_oId;
    }

    private void SetSelectEffect( GameObject go )
    {
        if ( go != null && m_selectEffect != null )
        {
            // Reparenting makes the highlight follow the chosen slot; zero offset and unit scale
            // undo any offset or scale from its previous parent.
            m_selectEffect.transform.parent = go.transform;
            m_selectEffect.transform.localPosition = Vector3.zero;
            m_selectEffect.transform.localScale = Vector3.one;
        }
    }

    private void UpdatePanelInfo( CIsObject cObj, GameObject go = null )
    {
        // The backpack panel takes priority; the PaoShang manager is told only when no backpack
        // panel exists.
        if ( IcCommonUIManager.Instance.BackPackPanelManage != null )
        {
            IcCommonUIManager.Instance.BackPackPanelManage.UpdateItemInfo( cObj );
            if ( go != null )
            {
                SetSelectEffect( go );
            }
        }
        else if ( IcCommonUIManager.Instance.PaoShangSellManager != null )
        {
            IcCommonUIManager.Instance.PaoShangSellManager.ClickNpcItem( cObj );
            if ( go != null )
            {
                SetSelectEffect( go );
            }
        }

        // 寄托
        if ( IcConsignmentline.Instance != null )
        {
            // 添加了不可寄托物品的判断
            int iCount = 0;
            // The consignment path runs apart from the panels above. A weapon counts as 1 and is
            // refused when GetAttr(2) == 6 and GetAttr(1) == 0; other items pass their GetAttr(0).
            // Any item with m_bTrade false is refused with a message.
            if ( cObj == null )
            {
                return;
            }
            if ( cObj.m_pItem.m_eType == EIsType.EIS_Weapon )
            {
                iCount = 1;
                if ( cObj.m_oData.GetAttr( 2 ) == 6 && cObj.m_oData.GetAttr( 1 ) == 0 )
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_ItemCantSell"));
                    return;
                }
            }
            else
            {
                iCount = cObj.m_oData.GetAttr( 0 );
            }
            if ( !cObj.m_pItem.m_bTrade )
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_ItemCantSell"));
                return;
            }
            IcConsignmentline.Instance.ClickIcon( cObj, iCount );
            if ( go != null )
            {
                SetSelectEffect( go );
            }
        }
    }

    /// <summary>
    /// Write-only. It is set from outside through SetBContainerBg and does nothing while
    /// m_containerBg is unset.
    /// </summary>
    private bool BContainerBg
    {
        set
        {
            if ( m_containerBg != null )
            {
                m_containerBg.enabled = value;
            }
        }
    }
    public void SetBContainerBg( bool bShow )
    {
        BContainerBg = bShow;
    }
}
