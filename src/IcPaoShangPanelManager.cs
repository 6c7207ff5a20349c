/*
 * Two NGUI panels for buying and selling PaoShang goods at the NPC the task manager has selected,
 * each keeping a chosen item, a quantity and a coin count in step. In Start each panel starts
 * loading a prefab in the background and registers itself on IcCommonUIManager; OnDestroy clears
 * that registration. When the prefab arrives, OnCallBack sends a look request for the NPC, and
 * SetUIInfo (also reached through RefreshInfo) rebuilds the goods list or the backpack view from
 * the item manager. ClickNpcItem selects an item, the slider and +/- buttons change the quantity,
 * and the buy or sell button sends a request. Update counts down to the item manager's flush time
 * and asks for the list again once it has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcPaoShangPanelManager : MonoBehaviour
{
    /// <summary>
    /// The values are button indices. InitButtons registers m_allButtons[i] with index i, so the
    /// inspector array must be ordered Buy, Close, Add, Sub, and EBT_MaxBum equals MAX_BUTTON_NUM.
    /// </summary>
    enum ButtonType
    {
        EBT_Buy,		//购买
        EBT_Close,		//关闭窗口
        EBT_Add,		//加法
        EBT_Sub,		//减法
        EBT_MaxBum,
    }

    /// <summary>
    /// Length of m_allButtons and the loop bound in InitButtons and OnDestroy.
    /// </summary>
    private const int MAX_BUTTON_NUM = 4;
    private const short PAOSHANGTASKID = 901;   //跑商任务的ID

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    private int m_iCoinTypeId;
    /// <summary>
    /// Count of PaoShang currency in the backpack, written only through CoinNum so the coin label
    /// follows it. It caps how many units can be bought.
    /// </summary>
    private int m_iCoinNum;

    [SerializeField]
    private GameObject m_itemParent;    //物品parent
    [SerializeField]
    private string m_assetPath;
    /// <summary>
    /// Stays null until OnCallBack stores the loaded asset; until then SetUIInfo updates only the
    /// coin display.
    /// </summary>
    private GameObject m_itemPrefab;
    private int m_iTypeId;
    /// <summary>
    /// NPC captured when the look request is sent; buying needs it non-null and sends its id.
    /// </summary>
    private IcRole m_pRole;

    [SerializeField]
    private UISprite m_coinIcon;     //金币sprite
    [SerializeField]
    private UILabel m_coinNum;      //金币数量

    private int m_iMetier;                  //当前职业
    [SerializeField]
    private UILabel m_itemName;             //物品名称
    [SerializeField]
    private UILabel m_itemPrice;            //物品价格
    [SerializeField]
    private UILabel m_itemAllPrice;         //总价
    [SerializeField]
    private UILabel m_buyNumLab;               //购买数量
    [SerializeField]
    private UISlider m_slider;
    [SerializeField]
    private UISprite m_effectBg;
    [SerializeField]
    private GameObject m_slotParent; //物品slot
    private int m_buyNum;
    /// <summary>
    /// Entry chosen by ClickNpcItem; its iNowBuyMoney is the unit price behind the affordable
    /// maximum, the total and the slider.
    /// </summary>
    private stPaoShangItem m_pPaoShangItem;

    [SerializeField]
    private UILabel m_coolDown;
    /// <summary>
    /// Seconds left until the list refresh, recomputed each frame from the server time.
    /// </summary>
    private int m_iLeftTime;

    /// <summary>
    /// Last left-time value handled, so the countdown label is reformatted only when the value
    /// changes; -1 means none yet.
    /// </summary>
    private int m_iCompareTime = -1;

    /// <summary>
    /// Transforms of the spawned list entries, in the order of the index given to SetItemInfo;
    /// ClickNpcItem uses that index to move the highlight.
    /// </summary>
    private List<Transform> m_allTransforms = new List<Transform>();

    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The second argument to Get is the index passed back as iIndex, so one handler
                // serves all four buttons; OnDestroy removes the same handler.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        ButtonType ebt = (ButtonType)iIndex;
        switch (ebt)
        {
            case ButtonType.EBT_Close:
                {
                    // Close asks IcCommonUIManager to delete this window by its registered name.
                    IcCommonUIManager.Instance.DeleteWindow("paoshangpanel", true);
                }
                break;
            case ButtonType.EBT_Add:
                {
                    if (m_pPaoShangItem != null && m_pPaoShangItem.iNowBuyMoney != 0)
                    {
                        // Integer division gives the affordable maximum: 250 coins at 60 each
                        // allow 4, so Add stops at 4. The price check above prevents division by
                        // zero, and with no item selected Add does nothing.
                        int iMaxNum = CoinNum / m_pPaoShangItem.iNowBuyMoney;
                        if (BuyNum >= iMaxNum)
                        {
                            return;
                        }
                        BuyNum++;
                    }
                }
                break;
            case ButtonType.EBT_Sub:
                {
                    // The quantity never goes below 1 through Sub.
                    if (BuyNum < 2)
                    {
                        return;
                    }
                    BuyNum--;
                }
                break;
            case ButtonType.EBT_Buy:
                {
                    if (m_pRole != null && m_pPaoShangItem != null)
                    {
                        if (BuyNum < 1)
                        {
                            return;
                        }
                        // Client-side checks come before the request: at least one coin and enough
                        // for the total (3 units at 60 need 180), then at least one empty backpack
                        // slot. The request carries the NPC id, item type, quantity and unit
                        // price, and the panel itself is left unchanged.
                        if (CoinNum < 1 || CoinNum < BuyNum * m_pPaoShangItem.iNowBuyMoney)
                        {
                            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_58"));
                            return;
                        }
                        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
                        {
                            IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
                            return;
                        }
                        CGameWorld.GetItemManager().SendBuyPaoShang((int)m_pRole.m_iId, m_pPaoShangItem.iItemTypeId, BuyNum, m_pPaoShangItem.iNowBuyMoney);
                    }
                }
                break;
        }
    }

    void TriggerBuyEvent()
    {

    }

    void SureBuy(params System.Object[] arg)
    {
        if (m_pRole == null)
        {
            return;
        }
        if (m_pPaoShangItem == null)
        {
            return;
        }
    }

    void Start()
    {
        // Order of setup: button listeners, the slider listener, the background load in SetInfo,
        // localized labels, and then registration as PaoShangManager so other code can reach this
        // panel.
        InitButtons();
        if (m_slider != null)
        {
            EventDelegate.Add(m_slider.onChange, OnScrollBar);
        }
        SetInfo();
        SetLanguage();
        InitTrigger();
        IcCommonUIManager.Instance.PaoShangManager = this;

    }

    void SetLanguage()
    {
        (base.transform.FindChild("infos/shopname")).GetComponent<UILabel>().text = Language.Get("TextPaoShang");
        (base.transform.FindChild("infos/item_desc/tip/tip")).GetComponent<UILabel>().text = Language.Get("TextItemDetail");
        (base.transform.FindChild("infos/item_desc/info/price/danjia")).GetComponent<UILabel>().text = Language.Get("TextSinglePrice") + ":";
        (base.transform.FindChild("infos/item_desc/info/zongjia/text")).GetComponent<UILabel>().text = Language.Get("ConsignmentineUI_26") + ":";
        (base.transform.FindChild("infos/item_desc/buy_tip/tip")).GetComponent<UILabel>().text = Language.Get("TipsChooseBuyNum");
        (m_allButtons[(int)ButtonType.EBT_Buy].transform.FindChild("buy")).GetComponent<UILabel>().text = Language.Get("TextBuy");
    }

    int CoinNum
    {
        get
        {
            return m_iCoinNum;
        }
        set
        {
            m_iCoinNum = value;
            // Setting the count also rewrites the coin label.
            CoinNumLbl = m_iCoinNum.ToString();
        }
    }

    private bool PaoShangGetHuoBi(out int iCoinTypeId)
    {
        iCoinTypeId = 0;
        // Only task slots 0 to 2 are accepted; for those, the first item type of task 901 is
        // reported as the coin type, otherwise false with 0.
        ETaskIndex eTask = CGameWorld.GetTaskManager().GetTaskIndex(PAOSHANGTASKID);
        int iIndex = (int)eTask;
        if (iIndex >= 0 && iIndex < 3)
        {
            iCoinTypeId = CGameWorld.GetTaskManager().m_nowTasks[iIndex].m_iItemType[0];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 初始化事件
    /// </summary>
    void InitTrigger()
    {
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Removes the listeners added in InitButtons and drops this panel from
                // IcCommonUIManager.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
        IcCommonUIManager.Instance.PaoShangManager = null;
    }

    void SetInfo()
    {
        // Without an asset path or parent nothing loads, so OnCallBack never runs and no look
        // request is sent.
        if (string.IsNullOrEmpty(m_assetPath))
        {
            return;
        }
        if (m_itemParent == null)
        {
            return;
        }
        if (m_itemPrefab == null)
        {
            // The async loader is attached to the list parent and calls OnCallBack when the prefab
            // is ready. This is skipped when the prefab is already held.
            IcAsyncAssetUI pIcAsync = m_itemParent.AddComponent<IcAsyncAssetUI>();
            if (pIcAsync != null)
            {
                pIcAsync.AddCallBack(OnCallBack);
                pIcAsync.AsyncLoadUIAsset(m_itemParent, m_assetPath, "prefab");
            }
        }
    }

    /// <summary>
    /// 异步加载回调
    /// </summary>
    /// <param name="asset"></param>
    void OnCallBack(UnityEngine.Object asset)
    {
        // The asset becomes null if it is not a GameObject. Without a selected NPC no request is
        // sent and m_pRole stays null, which blocks buying.
        m_itemPrefab = asset as GameObject;
        m_pRole = CGameWorld.GetTaskManager().NowSelectNpc;
        if (m_pRole == null)
        {
            return;
        }
        m_iTypeId = (int)m_pRole.m_iId;
        CGameWorld.GetItemManager().SendLookPaoShang(m_iTypeId);
    }

    /// <summary>
    /// 货币Icon
    /// </summary>
    string CoinIcon
    {
        set
        {
            if (m_coinIcon != null)
            {
                m_coinIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// 金币数量
    /// </summary>
    string CoinNumLbl
    {
        set
        {
            if (m_coinNum != null)
            {
                m_coinNum.text = value;
            }
        }
    }

    /// <summary>
    /// 设置界面
    /// </summary>
    public void SetUIInfo()
    {
        // Coin count and icon refresh before the prefab check, so they update even while the
        // prefab is still loading; the icon name is "coin_" followed by the coin type id.
        CoinNum = CGameWorld.MainRole().GetBackPack().Count(CGameWorld.GetItemManager().m_iPaoShangCoinType);
        CoinIcon = string.Format("coin_{0}", CGameWorld.GetItemManager().m_iPaoShangCoinType);
        if (m_itemParent == null || m_itemPrefab == null)
        {
            return;
        }
        // Old entries are destroyed and the transform list cleared, so indices restart at 0 and
        // match m_allTransforms.
        CUtil.DeleteAllChildren(m_itemParent);
        m_allTransforms.Clear();

        List<stPaoShangItem> allPaoShangItems = CGameWorld.GetItemManager().m_oAllPaoShangItems;
        if (allPaoShangItems == null)
        {
            return;
        }
        int iIndex = 0;
        foreach (var item in allPaoShangItems)
        {
            // Null entries and entries with an item type id below 1 are skipped without using an
            // index.
            if (item == null || item.iItemTypeId < 1)
            {
                continue;
            }
            var temp = CUtil.AddChild(m_itemParent, m_itemPrefab, false);
            if (temp != null)
            {
                IcNpcShopItemUI npcShopItemUI = temp.GetComponent<IcNpcShopItemUI>();
                if (npcShopItemUI != null)
                {
                    npcShopItemUI.SetItemInfo(this, item, iIndex);
                }
                m_allTransforms.Add(temp.transform);
            }           
            iIndex++;
        }
        if (m_allTransforms.Count > 0)
        {
            // Clicks the first entry so a selection shows as soon as the list is built.
            IcNpcShopItemUI npcShopItemUI = m_allTransforms[0].GetComponent<IcNpcShopItemUI>();
            if (npcShopItemUI != null)
            {
                npcShopItemUI.OnClick();
            }
        }

        UIGrid grid = m_itemParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            // The grid is enabled only after all entries have been added under the parent.
            grid.enabled = true;
        }
    }

    /// <summary>
    /// 物品名字
    /// </summary>
    string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    /// <summary>
    /// 物品价格
    /// </summary>
    string ItemPrice
    {
        set
        {
            if (m_itemPrice != null)
            {
                m_itemPrice.text = value;
            }
        }
    }

    /// <summary>
    /// 物品总价
    /// </summary>
    string ItemAllPrice
    {
        set
        {
            if (m_itemAllPrice != null)
            {
                m_itemAllPrice.text = value;
            }
        }
    }

    /// <summary>
    /// 购买数量
    /// </summary>
    string BuyNumLbl
    {
        set
        {
            if (m_buyNumLab != null)
            {
                m_buyNumLab.text = value;
            }
        }
    }

    int BuyNum
    {
        get
        {
            return m_buyNum;
        }
        // Keeps the count label, total price and slider in step. The total is count times unit
        // price; the slider is count divided by the affordable maximum (3 of 4 gives 0.75), or 1
        // when no unit is affordable. Setting the slider can raise onChange and run OnScrollBar,
        // whose rounding maps 0.75 back to 3, so the count stays the same.
        set
        {
            m_buyNum = value;
            BuyNumLbl = m_buyNum.ToString();
            if (m_pPaoShangItem != null)
            {
                ItemAllPrice = (m_buyNum * m_pPaoShangItem.iNowBuyMoney).ToString();
            }
            if (m_slider != null && m_pPaoShangItem != null &&
                m_pPaoShangItem.iNowBuyMoney != 0)
            {
                if (CoinNum == 0 || CoinNum / m_pPaoShangItem.iNowBuyMoney == 0)
                {
                    m_slider.value = 1;
                }
                else
                {
                    int max = CoinNum / m_pPaoShangItem.iNowBuyMoney;
                    float temp = m_buyNum / (float)max;
                    m_slider.value = temp;
                }
            }
        }
    }

    public void ClickNpcItem(stPaoShangItem pPaoShang, int iIndex)
    {       
        // The selection is stored before the range check, so even an index outside the list
        // changes the item used for prices.
        m_pPaoShangItem = pPaoShang;
        int iCount = m_allTransforms.Count;

        if (iIndex < 0 || iIndex >= iCount)
        {
            return;
        }
        if (m_effectBg != null)
        {
            // The highlight sprite is moved onto the clicked entry's position.
            m_effectBg.cachedTransform.position = m_allTransforms[iIndex].position;
        }
        if (m_slotParent == null)
        {
            return;
        }
        if (pPaoShang == null)
        {
            return;
        }
        // The item template is looked up by type id; without it the name, price and slot are not
        // updated.
        CIsItem iitem = CGameWorld.GetItemManager().Search(pPaoShang.iItemTypeId);
        if (iitem == null)
        {
            return;
        }

        // The slot shows a new object built with count 1, and the quantity resets to 1 for each
        // new selection.
        CUtil.DeleteAllChildren(m_slotParent);
        CIsObject cobj = new CIsObject();

        if (cobj.BCreateCIsObject(iitem, 1))
        {
            BuyNum = 1;
            ItemName = cobj.QualityName;
            ItemPrice = pPaoShang.iNowBuyMoney.ToString();
            // The slot prefab comes from IcCommonUIManager's cache; if it is not there the labels
            // are still set but no slot appears.
            GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (prefab != null)
            {
                GameObject goSlot = CUtil.AddChild(m_slotParent, prefab, false);
                if (goSlot != null)
                {
                    IcSlot icSlot = goSlot.GetComponent<IcSlot>();
                    if (icSlot != null)
                    {
                        icSlot.ServedObj = cobj;
                        // The slot is display-only, with interaction and cooldown display turned
                        // off.
                        icSlot.IsEnable = false;
                        icSlot.BShowCoolDown = false;
                    }
                }
            }
        }
    }

    void OnScrollBar()
    {
        if (m_slider == null)
        {
            return;
        }
        if (m_pPaoShangItem == null || m_pPaoShangItem.iNowBuyMoney == 0)
        {
            return;
        }
        // When nothing is affordable, the slider is pinned to 1 and the quantity to 1.
        if (CoinNum == 0 || CoinNum / m_pPaoShangItem.iNowBuyMoney == 0)
        {
            m_slider.value = 1;
            BuyNum = 1;
            return;
        }        
		int max = CoinNum / m_pPaoShangItem.iNowBuyMoney;
        // The lowest slider fraction is 1/max, so the quantity cannot round down to 0. With 250
        // coins at 60, max is 4 and min is 0.25; a value of 0.6 gives 2.4+0.5, truncated to 2.
        float min = 1f / max;
        if (m_slider.value < min)
        {
            m_slider.value = min;
        }
        float temp = m_slider.value;
        BuyNum = (int)(temp * max + 0.5f);
    }
    /// <summary>
    /// 刷新信息
    /// </summary>
    public void RefreshInfo()
    {
        // Public entry that rebuilds the whole panel through SetUIInfo.
        SetUIInfo();
    }

    /// <summary>
    /// 商品刷新倒计时
    /// </summary>
    string StrCoolDown
    {
        set
        {
            if (m_coolDown != null)
            {               
                m_coolDown.text = value;
            }
        }
    }

    void Update()
    {
        // A flush time below 1 means none is known, and no countdown is shown.
        if (CGameWorld.GetItemManager().m_iPaoShangFlushTime < 1)
        {
            return;
        }
        m_iLeftTime = CGameWorld.GetItemManager().m_iPaoShangFlushTime - CGameWorld.GetApp().serverTime;
        // Within one second-value nothing is redone.
        if (m_iLeftTime == m_iCompareTime)
        {
            return;
        }
        // Values below -100 are ignored entirely.
        if (m_iLeftTime < -100)
        {
            return;
        }
        m_iCompareTime = m_iLeftTime;
        // Once the deadline has passed, the list is requested again for the currently selected
        // NPC. Resetting m_iCompareTime to -1 lets the request repeat each time the negative value
        // changes, until the flush time moves forward or the gap passes -100.
        if (m_iLeftTime < 0)
        {
            m_pRole = CGameWorld.GetTaskManager().NowSelectNpc;
            if (m_pRole == null)
            {
                return;
            }
            m_iTypeId = (int)m_pRole.m_iId;
            CGameWorld.GetItemManager().SendLookPaoShang(m_iTypeId);
            m_iCompareTime = -1;
            return;
        }
        // The localized template receives the remaining time as formatted by CUtil.
        StrCoolDown = string.Format(Language.Get("Tips_RefrushPrice"), CUtil.GetFromDayAndOtherTime(m_iLeftTime, true));
    }

}


/// <summary>
/// 跑商系统售卖面板
/// </summary>
public class IcPaoShangSellPanelManager : MonoBehaviour
{
    /// <summary>
    /// Same index scheme as the buy panel, with Sell at index 0 in place of Buy.
    /// </summary>
    enum ButtonType
    {
        EBT_Sell,		//出售
        EBT_Close,		//关闭窗口
        EBT_Add,		//加法
        EBT_Sub,		//减法
        EBT_MaxBum,
    }

    private const int MAX_BUTTON_NUM = 4;
    private const short PAOSHANGTASKID = 901;   //跑商任务的ID

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    private int m_iCoinNum;

    [SerializeField]
    private GameObject m_backPackParent;    //背包parent
    [SerializeField]
    private string m_assetPath;
    /// <summary>
    /// Backpack container prefab loaded in the background; null until OnCallBack stores it.
    /// </summary>
    private GameObject m_backPackPrefab;
    private int m_iTypeId;
    private IcRole m_pRole;

    [SerializeField]
    private UISprite m_coinIcon;     //金币sprite
    [SerializeField]
    private UILabel m_coinNum;      //金币数量
    /// <summary>
    /// Created once in SetUIInfo and reused, so later refreshes only update its contents.
    /// </summary>
    private IcBackContainerUI m_backContainerUI;
    [SerializeField]
    private UILabel m_itemName;             //物品名称
    [SerializeField]
    private UILabel m_itemPrice;            //物品价格
    [SerializeField]
    private UILabel m_itemAllPrice;         //总价
    [SerializeField]
    private UILabel m_buyNumLab;               //售卖数量
    [SerializeField]
    private UISlider m_slider;
    [SerializeField]
    private UISprite m_effectBg;
    [SerializeField]
    private GameObject m_slotParent;        //物品slot
    private int m_sellNum;
    /// <summary>
    /// Backpack object the player clicked; GetAttr(0) on its data is read as the most that can be
    /// sold.
    /// </summary>
    private CIsObject m_selCobj;
    /// <summary>
    /// Price entry whose item type matches the clicked object, found in ClickNpcItem.
    /// </summary>
    private stPaoShangItem m_pPaoShangItem;

    [SerializeField]
    private UILabel m_coolDown;
    private int m_iLeftTime;

    private int m_iCompareTime = -1;

    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        ButtonType ebt = (ButtonType)iIndex;
        switch (ebt)
        {
            case ButtonType.EBT_Close:
                {
                    IcCommonUIManager.Instance.DeleteWindow("paoshangSellpanel", true);
                }
                break;
            case ButtonType.EBT_Add:
                {
                    if (m_selCobj != null &&
                        m_selCobj.QueryData() != null)
                    {
                        // Add stops at the clicked object's attribute 0 and does nothing when no
                        // object is selected.
                        int iMaxNum = m_selCobj.QueryData().GetAttr(0);
                        if (SellNum >= iMaxNum)
                        {
                            return;
                        }
                        SellNum++;
                    }
                }
                break;
            case ButtonType.EBT_Sub:
                {
                    if (SellNum < 2)
                    {
                        return;
                    }
                    SellNum--;
                }
                break;
            case ButtonType.EBT_Sell:
                {
                    if (m_pRole != null && m_pPaoShangItem != null)
                    {
                        if (SellNum < 1)
                        {
                            return;
                        }
                        CIsContainer backpackcontainer = CGameWorld.MainRole().GetBackPack();
                        // The check counts every item of that type in the backpack, not just the
                        // clicked stack.
                        int number = backpackcontainer.Count(m_pPaoShangItem.iItemTypeId);
                        if (number <= 0)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_ItemHasSell"));
                            return;
                        }
                        // GetNeedNum gives how many empty slots the sale needs for this quantity,
                        // and the backpack must have at least that many.
                        int iItemNum = CGameWorld.GetItemManager().GetNeedNum(m_pPaoShangItem.iItemTypeId, SellNum);
                        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < iItemNum)
                        {
                            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                            return;
                        }
                        // The request uses the sell price, not the buy price.
                        CGameWorld.GetItemManager().SendSellPaoShang((int)m_pRole.m_iId, m_pPaoShangItem.iItemTypeId, SellNum, m_pPaoShangItem.iNowSellMoney);
                    }
                }
                break;
        }
    }

    void TriggerBuyEvent()
    {

    }

    void SureBuy(params System.Object[] arg)
    {
        if (m_pRole == null)
        {
            return;
        }
        if (m_pPaoShangItem == null)
        {
            return;
        }
    }

    void Start()
    {
        // Same setup steps as the buy panel, except that labels are localized before the load
        // starts and the panel registers as PaoShangSellManager.
        InitButtons();
        if (m_slider != null)
        {
            EventDelegate.Add(m_slider.onChange, OnScrollBar);
        }
        SetLanguage();
        SetInfo();
        InitTrigger();
        IcCommonUIManager.Instance.PaoShangSellManager = this;
    }

    void SetLanguage()
    {
        (base.transform.FindChild("infos/shopname")).GetComponent<UILabel>().text = Language.Get("TextPaoShang");
        (base.transform.FindChild("infos/item_desc/info/price/danjia")).GetComponent<UILabel>().text = Language.Get("TextSinglePrice") + ":";
        (base.transform.FindChild("infos/item_desc/info/zongjia/text")).GetComponent<UILabel>().text = Language.Get("ConsignmentineUI_26") + ":";
        (base.transform.FindChild("infos/item_desc/buy_tip/tip")).GetComponent<UILabel>().text = Language.Get("TipsChooseSellNum");
        (m_allButtons[(int)ButtonType.EBT_Sell].transform.FindChild("buy")).GetComponent<UILabel>().text = Language.Get("TextSell");
    }

    int CoinNum
    {
        get
        {
            return m_iCoinNum;
        }
        set
        {
            m_iCoinNum = value;
            CoinNumLbl = m_iCoinNum.ToString();
        }
    }

    private bool PaoShangGetHuoBi(out int iCoinTypeId)
    {
        iCoinTypeId = 0;
        ETaskIndex eTask = CGameWorld.GetTaskManager().GetTaskIndex(PAOSHANGTASKID);
        int iIndex = (int)eTask;
        if (iIndex >= 0 && iIndex < 3)
        {
            iCoinTypeId = CGameWorld.GetTaskManager().m_nowTasks[iIndex].m_iItemType[0];
            return true;
        }
        return false;
    }

    /// <summary>
    /// 初始化事件
    /// </summary>
    void InitTrigger()
    {
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Undoes InitButtons and clears the manager reference.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
        IcCommonUIManager.Instance.PaoShangSellManager = null;
    }

    void SetInfo()
    {
        // Without an asset path or parent, the backpack prefab never loads.
        if (string.IsNullOrEmpty(m_assetPath))
        {
            return;
        }
        if (m_backPackParent == null)
        {
            return;
        }
        if (m_backPackPrefab == null)
        {
            IcAsyncAssetUI pIcAsync = m_backPackParent.AddComponent<IcAsyncAssetUI>();
            if (pIcAsync != null)
            {
                pIcAsync.AddCallBack(OnCallBack);
                pIcAsync.AsyncLoadUIAsset(m_backPackParent, m_assetPath, "prefab");
            }
        }
    }

    /// <summary>
    /// 异步加载回调
    /// </summary>
    /// <param name="asset"></param>
    void OnCallBack(UnityEngine.Object asset)
    {
        // Same as the buy panel: stores the prefab and requests the list for the selected NPC.
        m_backPackPrefab = asset as GameObject;
        m_pRole = CGameWorld.GetTaskManager().NowSelectNpc;
        if (m_pRole == null)
        {
            return;
        }
        m_iTypeId = (int)m_pRole.m_iId;
        CGameWorld.GetItemManager().SendLookPaoShang(m_iTypeId);
    }

    /// <summary>
    /// 货币Icon
    /// </summary>
    string CoinIcon
    {
        set
        {
            if (m_coinIcon != null)
            {
                m_coinIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// 金币数量
    /// </summary>
    string CoinNumLbl
    {
        set
        {
            if (m_coinNum != null)
            {
                m_coinNum.text = value;
            }
        }
    }

    /// <summary>
    /// 设置界面
    /// </summary>
    public void SetUIInfo()
    {
        // Coin count and icon refresh even before the backpack prefab has loaded.
        CoinNum = CGameWorld.MainRole().GetBackPack().Count(CGameWorld.GetItemManager().m_iPaoShangCoinType);
        CoinIcon = string.Format("coin_{0}", CGameWorld.GetItemManager().m_iPaoShangCoinType);
        if (m_backPackParent == null || m_backPackPrefab == null)
        {
            return;
        }
        if (m_backContainerUI == null && m_backPackParent != null && m_backPackPrefab != null)
        {
            GameObject go = CUtil.AddChild(m_backPackParent, m_backPackPrefab, false);
            if (go != null)
            {
                // The container is placed at a fixed local offset of (0, -120, 0) below its
                // parent.
                go.transform.localPosition = new Vector3(0, -120, 0);
                m_backContainerUI = go.GetComponent<IcBackContainerUI>();
            }
        }
        if (m_backContainerUI != null)
        {
            // The existing container is reactivated and refreshed with the pack storage on each
            // call.
            m_backContainerUI.gameObject.SetActive(true);
            // Only the unlocked backpack grids, as read from the player role's grid-number
            // attribute, are shown.
            int opencount = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_GRID_NUMBER);
            m_backContainerUI.UpdateBackPack((int)EBackPackStorage.EBPStorage_Pack, opencount);
            // The container's own background is switched off inside this panel.
            m_backContainerUI.SetBContainerBg(false);
        }
    }

    /// <summary>
    /// 物品名字
    /// </summary>
    string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    /// <summary>
    /// 物品价格
    /// </summary>
    string ItemPrice
    {
        set
        {
            if (m_itemPrice != null)
            {
                m_itemPrice.text = value;
            }
        }
    }

    /// <summary>
    /// 物品总价
    /// </summary>
    string ItemAllPrice
    {
        set
        {
            if (m_itemAllPrice != null)
            {
                m_itemAllPrice.text = value;
            }
        }
    }

    /// <summary>
    /// 售卖数量
    /// </summary>
    string BuyNumLbl
    {
        set
        {
            if (m_buyNumLab != null)
            {
                m_buyNumLab.text = value;
            }
        }
    }

    int SellNum
    {
        get
        {
            return m_sellNum;
        }
        // The total uses the sell price. The slider is the count divided by the object's attribute
        // 0, so 2 of 5 gives 0.4, and OnScrollBar maps it back to 2.
        set
        {
            m_sellNum = value;
            BuyNumLbl = m_sellNum.ToString();
            if (m_pPaoShangItem != null)
            {
                ItemAllPrice = (m_sellNum * m_pPaoShangItem.iNowSellMoney).ToString();
            }
            if (m_slider != null && m_selCobj != null &&
                m_selCobj.QueryData() != null)
            {
                int max = m_selCobj.QueryData().GetAttr(0);
                float temp = m_sellNum / (float)max;
                m_slider.value = temp;
            }
        }
    }

    public void ClickNpcItem(CIsObject pCobj)
    {
        // The clicked object is stored first, so the Add cap and slider follow it even if the
        // later checks return early.
        m_selCobj = pCobj;
        if (pCobj == null)
        {
            return;
        }
        CIsItem item = pCobj.QueryItem();
        if (item == null)
        {
            return;
        }
        List<stPaoShangItem> allPaoShangItems = CGameWorld.GetItemManager().m_oAllPaoShangItems;
        if (allPaoShangItems == null)
        {
            return;
        }
        // Cleared before the search so a stale entry from an earlier click cannot remain. When
        // several entries share the type id, the last one wins.
        m_pPaoShangItem = null;
        foreach (var temp in allPaoShangItems)
        {
            if (temp != null && temp.iItemTypeId == item.m_iItemID)
            {
                m_pPaoShangItem = temp;
            }
        }
        if (m_slotParent == null)
        {
            return;
        }
        // Without a matching price entry the labels and slot are left as they were and selling is
        // blocked.
        if (m_pPaoShangItem == null)
        {
            return;
        }
        CIsItem iitem = item;
        if (iitem == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_slotParent);
        // The slot shows a new object with count 1 instead of the clicked stack, and the quantity
        // resets to 1.
        CIsObject cobj = new CIsObject();

        if (cobj.BCreateCIsObject(iitem, 1))
        {
            SellNum = 1;
            ItemName = cobj.QualityName;
            ItemPrice = m_pPaoShangItem.iNowSellMoney.ToString();
            GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (prefab != null)
            {
                GameObject goSlot = CUtil.AddChild(m_slotParent, prefab, false);
                if (goSlot != null)
                {
                    IcSlot icSlot = goSlot.GetComponent<IcSlot>();
                    if (icSlot != null)
                    {
                        icSlot.ServedObj = cobj;
                        icSlot.IsEnable = false;
                        icSlot.BShowCoolDown = false;
                    }
                }
            }
        }
    }

    void OnScrollBar()
    {
        if (m_slider == null)
        {
            return;
        }
        if (m_selCobj == null || m_selCobj.QueryData() == null)
        {
            return;
        }
        int max = m_selCobj.QueryData().GetAttr(0);     //数量
        // As in the buy panel, the slider is clamped to at least 1/max and rounded. With max 5, a
        // value of 0.5 gives 2.5+0.5, which is 3.
        float min = 1f / max;
        if (m_slider.value < min)
        {
            m_slider.value = min;
        }
        float temp = m_slider.value;
        SellNum = (int)(temp * max + 0.5f);
    }
    /// <summary>
    /// 刷新信息
    /// </summary>
    public void RefreshInfo()
    {
        // Public entry that redraws the coins and backpack through SetUIInfo.
        SetUIInfo();
    }

    /// <summary>
    /// 商品刷新倒计时
    /// </summary>
    string StrCoolDown
    {
        set
        {
            if (m_coolDown != null)
            {
                m_coolDown.text = value;
            }
        }
    }

    void Update()
    {
        // No flush time means no countdown.
        if (CGameWorld.GetItemManager().m_iPaoShangFlushTime < 1)
        {
            return;
        }
        m_iLeftTime = CGameWorld.GetItemManager().m_iPaoShangFlushTime - CGameWorld.GetApp().serverTime;
        // Work is done only when the second-value changes.
        if (m_iLeftTime == m_iCompareTime)
        {
            return;
        }
        m_iCompareTime = m_iLeftTime;
        // With no lower cutoff here, each new negative value after the deadline sends another look
        // request for the selected NPC, until the flush time moves forward.
        if (m_iLeftTime < 0)
        {
            m_pRole = CGameWorld.GetTaskManager().NowSelectNpc;
            if (m_pRole == null)
            {
                return;
            }
            m_iTypeId = (int)m_pRole.m_iId;
            CGameWorld.GetItemManager().SendLookPaoShang(m_iTypeId);
            m_iCompareTime = -1;
            return;
        }
        // Shows the remaining time through the localized refresh template.
        StrCoolDown = string.Format(Language.Get("Tips_RefrushPrice"), CUtil.GetFromDayAndOtherTime(m_iLeftTime, true));
    }
}
