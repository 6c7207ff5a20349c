/*
 * Runs a limited-time shop window: a scrolling list of offers shown in one of two layouts, a
 * purchase dialog for a single offer, and a 3D preview of the player's role or a mount. Awake
 * loads three background textures, binds the six dialog buttons by index, adds a currency widget
 * and calls Openbag(-1). Openbag fetches the offers into yemaBlurb and fills pooled Iccommodity
 * views from it. BuyOpenbag fills the dialog and sets m_blurb, which OnBuyButton then reads to
 * adjust the quantity and send the purchase, so BuyOpenbag must run first. Refresh edits the
 * cached offers, and OnDestroy releases the previews and textures.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcRestriction : MonoBehaviour
{
    [SerializeField]
    private GameObject m_close;
    [SerializeField]
    private GameObject m_changguiUI;
    [SerializeField]
    private GameObject m_teshuUI;
    [SerializeField]
    private GameObject m_iccommodityPrefab;
    [SerializeField]
    private GameObject m_iccommodityTsPrefab;
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private UIGrid m_Tsgrid;

    [SerializeField]
    private SpringPanel m_panel;
    [SerializeField]
    private SpringPanel m_Tspanel;

    private CItemManager m_citemManager; //商城

    /// <summary>
    /// Pooled views for the normal layout; Openbag reuses them by position and hides extras instead
    /// of destroying them.
    /// </summary>
    List<Iccommodity> m_IccommodityList = new List<Iccommodity>();
    /// <summary>
    /// Pooled views for the special layout used by the head-wear and mount pages, handled the same
    /// way as the normal pool.
    /// </summary>
    List<Iccommodity> m_IccommodityTsList = new List<Iccommodity>();

    [SerializeField]
    private GameObject m_buyObj;//购买界面
    [SerializeField]
    private UILabel m_buyName;//名字
    [SerializeField]
    private UILabel m_buydescribe;//描述
    [SerializeField]
    private Transform m_buyslotPa;//slot容器
    [SerializeField]
    private UILabel m_buyprice; //价格
    [SerializeField]
    private UILabel m_buytime;//购买次数

    /// <summary>
    /// The array index is what OnBuyButton receives: 0 is minus one, 1 minus ten, 2 plus one, 3
    /// plus ten, 4 confirm, 5 close.
    /// </summary>
    [SerializeField]
    private GameObject[] m_buybutton = new GameObject[6];//购买按钮

    [SerializeField]
    private UISprite m_currency; //货币
    [SerializeField]
    private UITexture[] m_texture = new UITexture[3];

    private int m_showTypeOld;
    private IcSlot m_slot;
    /// <summary>
    /// Paired by index with m_texture and m_isToLoad.
    /// </summary>
    private string[] path = { "uipic/topUp/nv", "uipic/Servant/bg_015", "uipic/topUp/xingkong" };
    /// <summary>
    /// Holds what GetTmpPic returned for each texture; OnDestroy unloads a texture only when its
    /// entry is false.
    /// </summary>
    private bool[] m_isToLoad = new bool[3];


    public const int HEAD_WEAR_PAGE = 1;
    public const int MOUNT_PAGE = 2;  
        
    /// <summary>
    /// Last page passed to Openbag; OnEnable uses it to decide whether equipment effects are shown.
    /// </summary>
    private int m_iPage;
    /// <summary>
    /// Offers from GetAllLimitShopData, replaced on every Openbag; Refresh changes their bought
    /// counts and pairs them with views by position.
    /// </summary>
    private List<stVipShopData> yemaBlurb;

    int[] baseyema = { 1, 2, 4, 8, 16, 32 };

    /// <summary>
    /// Offer currently in the purchase dialog, set by BuyOpenbag; m_ibuytime below is the chosen
    /// quantity and is reset to 1 for each offer.
    /// </summary>
    private stVipShopData m_blurb;
    int m_ibuytime = 1;
    [SerializeField]
    private IcModelView m_modeView;
    private IcRoleShow m_roleShow;
    private IcRoleShow m_rideShow;
    private IcLoaderAsset m_loader;
    private GameObject objTX;

    /// <summary>
    /// Set in Awake, so Instance points at whichever window woke last.
    /// </summary>
    private static IcRestriction instance = null;
    public static IcRestriction Instance { get { return instance; } }

    void Awake()
    {
        // path and m_isToLoad have three entries, so m_texture must not hold more than three.
        for (int i = 0; i < m_texture.Length; i++)
        {
            m_isToLoad[i] = MyTxtResources.GetTmpPic(path[i], m_texture[i]);
        }

        m_citemManager = CGameWorld.GetItemManager();
        instance = this;
        for (int i = 0; i < m_buybutton.Length; i++)
        {
            if (m_buybutton[i])
            {
                // Get(obj, i) binds index i, which OnBuyButton uses as its switch case; empty
                // slots get no listener.
                UIEventListener.Get(m_buybutton[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(OnBuyButton);
            }
        }

        // If the currency prefab or its IcMoney component is missing, the window opens without the
        // currency widget.
        GameObject item = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/item_huobi.prefab");
        if (item != null)
        {
            GameObject obj0 = CUtil.AddChild(gameObject, item, false);
            if (obj0 != null)
            {
                IcMoney icMoney = obj0.GetComponent<IcMoney>();
                if (icMoney != null)
                {
                    icMoney.GetRestriction(new Vector3(-185, 180, 0));
                }
            }
        }

        // -1 matches neither page constant, so the normal layout is shown and SetEffect(false)
        // hides equipment effects.
        Openbag(-1);
        SetLanguage();
    }

    void SetLanguage()
    {
        // Requires at least five buttons, and a child "null 1" with a UILabel under the confirm
        // button.
        m_buybutton[4].transform.FindChild("null 1").GetComponent<UILabel>().text = Language.Get("ConsignmentineUI_7");
    }

    /// <summary>
    /// Only special-layout views that exist and are active get Hide.
    /// </summary>
    public void Hide()
    {
        for (int i = 0; i < m_IccommodityTsList.Count; i++)
        {
            if (m_IccommodityTsList[i] != null && m_IccommodityTsList[i].gameObject.activeSelf)
            {
                m_IccommodityTsList[i].Hide();
            }
        }
    }

    /// <summary>
    /// Page 1 or 2 shows the special layout, any other value the normal one. Each branch hides
    /// every pooled view, then for offer i reuses view i or instantiates a new one under the grid,
    /// activates it and fills it. Example: a pool of 5 and 3 offers shows views 0 to 2 and leaves 3
    /// and 4 hidden; 7 offers appends two new views.
    /// </summary>
    public void Openbag(int page)
    {
        m_iPage = page;
        yemaBlurb = CGameWorld.GetItemManager().GetAllLimitShopData();

        if (page == HEAD_WEAR_PAGE || page == MOUNT_PAGE)
        {
            m_changguiUI.SetActive(false);
            m_teshuUI.SetActive(true);

            for (int i = 0; i < m_IccommodityTsList.Count; i++)
            {
                m_IccommodityTsList[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < yemaBlurb.Count; ++i)
            {
                if (i >= m_IccommodityTsList.Count)
                {
                    GameObject asit = Instantiate(m_iccommodityTsPrefab);
                    asit.transform.parent = m_Tsgrid.transform;
                    asit.transform.localScale = Vector3.one;
                    asit.transform.localPosition = Vector3.zero;
                    m_IccommodityTsList.Add(asit.GetComponent<Iccommodity>());
                }
                m_IccommodityTsList[i].gameObject.SetActive(true);
                m_IccommodityTsList[i].valuation(yemaBlurb[i]);
            }

            // Expects at least one offer in the special layout, since view 0 is used directly.
            m_IccommodityTsList[0].First();
            // Enabling the SpringPanel with a zero target scrolls the list back to its start; the
            // grid is re-enabled to lay out the refreshed children.
            m_Tspanel.target = Vector3.zero;
            m_Tspanel.enabled = true;
            m_Tsgrid.enabled = true;
        }
        else
        {
            m_changguiUI.SetActive(true);
            m_teshuUI.SetActive(false);

            for (int i = 0; i < m_IccommodityList.Count; i++)
            {
                m_IccommodityList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < yemaBlurb.Count; ++i)
            {
                if (i >= m_IccommodityList.Count)
                {
                    GameObject asit = Instantiate(m_iccommodityPrefab);
                    asit.transform.parent = m_grid.transform;
                    asit.transform.localScale = Vector3.one;
                    asit.transform.localPosition = Vector3.zero;
                    m_IccommodityList.Add(asit.GetComponent<Iccommodity>());
                }
                m_IccommodityList[i].gameObject.SetActive(true);
                m_IccommodityList[i].valuation(yemaBlurb[i]);
            }
            m_panel.target = Vector3.zero;
            m_panel.enabled = true;
            m_grid.enabled = true;
        }

        // Equipment effects stay visible only on the head-wear page.
        SetEffect(page == HEAD_WEAR_PAGE);
    }

    /// <summary>
    /// 刷新购买次数
    /// </summary>
    /// <param name="iIndex">购买物品的ID</param>
    /// <param name="num">购买次数</param>
    public void Refresh(int iIndex, int num)
    {
        // Every offer whose m_iIndex matches gets num added, e.g. a count of 2 with num 3 becomes
        // 5.
        for (int i = 0; i < yemaBlurb.Count; i++)
        {
            if (yemaBlurb[i].m_iIndex == iIndex)
            {
                yemaBlurb[i].m_BuyTheNumber += num;
            }
        }

        // Pairs normal-layout views with offers by position; pooled views beyond the offer count
        // are skipped.
        for (int i = 0; i < m_IccommodityList.Count && i < yemaBlurb.Count; i++)
        {
            m_IccommodityList[i].Refresh(yemaBlurb[i]);
        }

    }

    /// <summary>
    /// Head-wear shows the player role, building it from the main role on first use; mount shows
    /// the ride only if CreateRideShow already built it; other pages change nothing.
    /// </summary>
    public void Switchover(int page)
    {
        if (page == HEAD_WEAR_PAGE)
        {
            if (m_rideShow != null)
            {
                m_rideShow.Show(false);
            }

            if (m_roleShow != null)
            {
                m_roleShow.Show(true);
                m_modeView.RefreshView(m_roleShow);
            }
            else
            {
                CreateRoleShow(CGameWorld.MainRole());
            }

        }
        else if (page == MOUNT_PAGE)
        {
            if (m_roleShow != null)
            {
                m_roleShow.Show(false);
            }

            if (m_rideShow != null)
            {
                m_rideShow.Show(true);
                m_modeView.RefreshView(m_rideShow);
            }
        }
    }

    //购买
    public void BuyOpenbag(stVipShopData blurb)
    {
        m_blurb = blurb;
        m_ibuytime = 1;
        m_buytime.text = m_ibuytime.ToString();
        // A fresh object each call; it is attached to the slot only if BCreateCIsObject succeeds.
        CIsObject icitem = new CIsObject();
        // The dialog's slot is created once and reused for every later offer.
        if (m_slot == null)
        {
            GameObject icon = AddIcon(m_buyslotPa);
            m_slot = icon.GetComponent<IcSlot>();
        }
        // Ids 1 to 19 are cast to EAwardType and shown as an award with the offer's own name; if
        // the lookup below also finds an item, its name replaces this one.
        if (blurb.m_iItemId >0 && blurb.m_iItemId < 20)
        {
            m_slot.SetAwardSlot((EAwardType)blurb.m_iItemId, blurb.m_iNum, false);
            m_buyName.text = m_blurb.m_ItemName;
        }
        // The dialog opens before the item lookup, so it still appears when the lookup fails and
        // the method returns early.
        m_buyObj.SetActive(true);
		// Money types other than these two keep the sprite from the previous offer.
		if (blurb.m_iMoneyType == 0) 
		{
            m_currency.spriteName = "icon_077";
		}
		else if(blurb.m_iMoneyType == EShopMoneyType.EShopMoneyType_Coupon)
		{
            m_currency.spriteName = "fmb";
		}
                                            
        // Shows the unit price here; OnBuyButton later shows the total for the chosen quantity.
        m_buyprice.text = string.Format("{0}：   x{1}", Language.Get("ConsignmentineUI_10"), m_blurb.m_iNeedMoney);

        CIsItem item = CGameWorld.GetItemManager().Search(blurb.m_iItemId);
        if (item == null)
        {
            // On this early return the description keeps the previous offer's text.
            return;
        }
        if (icitem.BCreateCIsObject(item, 1))
        {
            m_slot.ServedObj = icitem;
        }

        m_buyName.text = icitem.QualityName;

        // Literal backslash-n sequences in the offer text become real line breaks; an empty text
        // falls back to the item's own description.
        if (m_blurb.m_strInfo != string.Empty)
        {
            m_buydescribe.text = m_blurb.m_strInfo.Replace("\\n", "\n"); ;
        }
        else
        {
            m_buydescribe.text = icitem.m_pItem.Description;
        }
    }

    void OnBuyButton(GameObject obj, int index)
    {
        // How many units the VIP money covers, by integer division: 250 money at a price of 100
        // gives 2.
        int viptimes = CGameWorld.MainRole().GetVipMoney() / m_blurb.m_iNeedMoney;
        switch (index)
        {
            case 0:
                // Lowering never goes below 1; minus ten from 7 gives 1, from 15 gives 5.
                if (m_ibuytime > 1)
                {
                    m_ibuytime--;
                }
                break;
            case 1:
                if (m_ibuytime > 10)
                {
                    m_ibuytime -= 10;
                }
                else
                {
                    m_ibuytime = 1;
                }
                break;
            case 2:
                {
                    // Raising by one stops with a tip at the offer's maximum or at the affordable
                    // count, and otherwise only increments while below both.
                    if (m_ibuytime == m_blurb.m_timeMax)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ShopMall_1"));
                        return;
                    }
                    if (m_ibuytime == viptimes)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
                        return;
                    }
                    if (m_ibuytime < m_blurb.m_timeMax && m_ibuytime < viptimes)
                    {
                        m_ibuytime++;
                    }
                }
                break;
            case 3:
                {
                    if (m_ibuytime == m_blurb.m_timeMax)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ShopMall_1"));
                        return;
                    }
                    if (m_ibuytime == viptimes)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
                        return;
                    }
                    if (viptimes < 1)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
                        return;
                    }
                    // Adds ten only while both limits are more than ten away, otherwise clamps to
                    // the smaller limit. Example: maximum 30, affordable 12, quantity 1: 1 < 20
                    // and 1 < 2, so it becomes 11; on the next press 11 < 2 fails, so it clamps to
                    // 12.
                    if (m_ibuytime < m_blurb.m_timeMax - 10 && m_ibuytime < viptimes - 10)
                    {
                        m_ibuytime += 10;
                    }
                    else
                    {
                        if (m_blurb.m_timeMax >= viptimes)
                        {
                            m_ibuytime = viptimes;
                        }
                        else
                        {
                            m_ibuytime = m_blurb.m_timeMax;
                        }
                    }     
                }
                break;
            case 4:
                // Sends the chosen quantity and closes the dialog; the labels below are still
                // updated.
                m_blurb.SendBuyVipShopItem(m_ibuytime);
                m_buyObj.SetActive(false);
                break;
            case 5:
                m_buyObj.SetActive(false);
                break;
        }
        // Runs for every case that did not return early; the total is price times quantity, e.g.
        // 100 x 3 = 300.
        m_buytime.text = m_ibuytime.ToString();
        m_buyprice.text = string.Format("{0}：   x{1}", Language.Get("ConsignmentineUI_10"), m_blurb.m_iNeedMoney * m_ibuytime);
    }

    /// <summary>
    /// Closes JettonShopUI using the current close-shop flag, resets that flag to true, then opens
    /// fumopkbetpanel.
    /// </summary>
    void OnButton(GameObject obj, int index)
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.DeleteWindow("JettonShopUI", IcCommonUIManager.Instance.m_bNeedCloseShop);
            IcCommonUIManager.Instance.m_bNeedCloseShop = true;
            IcCommonUIManager.Instance.OpenWindow("fumopkbetpanel", false, true);
        }
    }

    void OnDestroy()
    {
        // Both previews are destroyed through the show manager before the textures are released.
        ClearRoleShow();
        ClearRideShow();
        for (int i = 0; i < m_texture.Length; i++)
        {
            if (m_texture[i] != null)
            {
                // Textures are unloaded only when GetTmpPic reported false for that slot.
                if (!m_isToLoad[i])
                {
                    Resources.UnloadAsset(m_texture[i].mainTexture);
                }
                m_texture[i].mainTexture = null;
                m_texture[i] = null;
            }
        }

        if(m_roleShow != null)
        {
            IcRole role = m_roleShow.GetRole();
            if(role != null)
            {
                IcEquipManager equipMgr = role.GetEquipManager();
                if(equipMgr != null)
                {
                    equipMgr.ClearSwordEffect();
                }
            }
        }

        m_changguiUI = null;
        m_teshuUI = null;
        m_iccommodityPrefab = null;
        m_iccommodityTsPrefab = null;
        m_grid = null;
        m_Tsgrid = null;
        m_panel = null;
        m_Tspanel = null;
        m_citemManager = null;
        m_IccommodityList = null;
        m_IccommodityTsList = null;
        m_buyObj = null;
        m_buyName = null;
        m_buydescribe = null;
        m_buyslotPa = null;
        m_buyprice = null;
        m_buytime = null;
        m_buybutton = null;
        m_currency = null;
        path = null;
        m_slot = null;

    }

    void OnEnable()
    {
        // Restores effect visibility for the last opened page when the window is shown again.
        SetEffect(m_iPage == HEAD_WEAR_PAGE);
    }

    void OnDisable()
    {
        SetEffect(false);
    }

    /// <summary>
    /// HideEffect takes the inverted flag; nothing happens until a role preview exists.
    /// </summary>
    void SetEffect(bool bShow)
    {
        if (m_roleShow != null)
        {
            IcRole role = m_roleShow.GetRole();
            if (role != null)
            {
                IcEquipManager equipMgr = role.GetEquipManager();
                if (equipMgr != null)
                {
                    equipMgr.HideEffect(!bShow);
                }
            }
        }

    }

    /// <summary>
    /// Does nothing until a role preview has been created.
    /// </summary>
    public void UpdateRoleShow(int iIndex, int iShowType = 0, int iEffectIndex = 0)
    {
        if (m_roleShow == null)
        {
            return;
        }

        if (m_roleShow != null)
        {
            m_roleShow.SetShowType(iIndex, iShowType, iEffectIndex);
        }
    }

    /// <summary>
    /// Keeps the current preview when it already refers to the same role; otherwise it destroys it
    /// and builds a new one from the role's type id.
    /// </summary>
    private void CreateRoleShow(IcRole role)
    {
        if (m_modeView == null || role == null)
        {
            return;
        }

        if (m_roleShow != null && m_roleShow.GetReferenceRole() == role)
        {
            return;
        }

        ClearRoleShow();
        m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
        m_modeView.RefreshView(m_roleShow);
        m_modeView.m_initRotation = -30f;

        if (m_roleShow != null)
        {
            m_roleShow.CreateRole();
        }
    }

    private void ClearRoleShow()
    {
        if (m_roleShow != null)
        {
            CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
            m_roleShow = null;
        }

    }

    /// <summary>
    /// Keeps the current ride preview when its model already has this type id; the new preview is
    /// created with no reference role.
    /// </summary>
    public void CreateRideShow(int typeId)
    {
        if (m_modeView == null)
        {
            return;
        }

        if (m_rideShow != null && m_rideShow.GetRole() != null && m_rideShow.GetRole().GetTypeId() == typeId)
        {
            return;
        }
        ClearRideShow();
        m_rideShow = CGameWorld.GetShowManager().CreateRoleShow(typeId, null, 1);
        m_modeView.RefreshView(m_rideShow);
        m_modeView.m_initRotation = -30f;

        if (m_rideShow != null)
        {
            m_rideShow.CreateRole();
        }
    }
    private void ClearRideShow()
    {
        if (m_rideShow != null)
        {
            CGameWorld.GetShowManager().DestroyRoleShow(m_rideShow);
            m_rideShow = null;
        }

    }
    /// <summary>
    /// Keeps only one effect instance: the previous one is destroyed, and any CharacterController
    /// is removed from the copy before it is reset and shown.
    /// </summary>
    public void Chuangjian(GameObject m_liziTX)
    {
        if (objTX != null)
        {
            GameObject obj = objTX;
            Destroy(obj);
        }
        objTX = Instantiate(m_liziTX);
        if (objTX.GetComponent<CharacterController>())
        {
            Destroy(objTX.GetComponent<CharacterController>());
        }
        NGUITools.SetLayer(objTX, 25);
        objTX.transform.localScale = Vector3.one;
        objTX.transform.localEulerAngles = Vector3.one;
        objTX.transform.localPosition = Vector3.zero;
        objTX.SetActive(true);
    }

    /// <summary>
    /// Instantiates the item-slot prefab under the given parent with unit scale at its origin; the
    /// local name hides the component's gameObject property.
    /// </summary>
    GameObject AddIcon(Transform paren)
    {
        GameObject gameObject = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        GameObject icon = Instantiate(gameObject);
        icon.transform.parent = paren.transform;
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;
        return icon;
    }

    public class SortData
    {
        public int m_sireNode;
        public int m_node;
        public string m_nodeName;
        public int n_nodeDepth;
    }
}
