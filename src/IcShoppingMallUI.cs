/*
 * Runs a shop window. Tab buttons choose a page, and Openbag fetches that page's entries from the
 * item manager and fills one of two pooled grids. HEAD_WEAR_PAGE and MOUNT_PAGE use the second
 * panel and its own pool; every other page uses the first. BuyOpenbag must run before OnBuyButton,
 * because the dialog handler reads the m_blurb, m_slot and m_ibuytime values it sets. Role and
 * ride previews are created, switched and destroyed through the show manager, and the role
 * preview's equipment effects are hidden unless the current page is HEAD_WEAR_PAGE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcShoppingMallUI : MonoBehaviour
{
   /// <summary>
   /// Awake fills these from the language keys ShoppingMallUI_0 upward, one per element, with no
   /// null check, so every element must be assigned.
   /// </summary>
   [SerializeField]private UILabel[] m_languageList = new UILabel[6];
    /// <summary>
    /// Indexed by the Button enum: entries 0 to 5 are page tabs whose index goes straight to
    /// Openbag, and entry 6 closes the window. Openbag reads a UISprite from every entry without a
    /// null check.
    /// </summary>
    [SerializeField]private GameObject[] m_button = new GameObject[(int)Button.But_Max];
    [SerializeField] private GameObject m_changguiUI;//常规专用面板
    [SerializeField] private GameObject m_teshuUI;//特殊面板
    [SerializeField] private GameObject m_iccommodityPrefab;//常规面板预设
    [SerializeField] private GameObject m_iccommodityTsPrefab;
    [SerializeField] private UIGrid m_grid;
    [SerializeField] private UIGrid m_Tsgrid;
    [SerializeField] private SpringPanel m_panel;
    [SerializeField] private SpringPanel m_Tspanel; 
    /// <summary>
    /// Set in Awake from the game world and used by Openbag to fetch each page's entries.
    /// </summary>
    private CItemManager m_citemManager;
    public class SortData
    {
        public int m_sireNode = 0;					// 父节点id
        public int m_node = 0;						// 节点id
        public string m_nodeName;					// 节点名字
        public int n_nodeDepth = 0;
    }

    /// <summary>
    /// Pool for the first grid. Openbag reuses these entries and instantiates more only when a page
    /// has more entries than the pool holds, and it hides leftovers instead of destroying them.
    /// </summary>
    private List<Iccommodity> m_IccommodityList = new List<Iccommodity>();
    /// <summary>
    /// Pool for the second grid, used by HEAD_WEAR_PAGE and MOUNT_PAGE; Hide walks only this list.
    /// </summary>
    private List<Iccommodity> m_IccommodityTsList = new List<Iccommodity>();
    private int m_showTypeOld = 0;

    /// <summary>
    /// Values match indices into m_button and are the index passed to OnButton; But_Max sizes that
    /// array.
    /// </summary>
    public enum Button
    {
        But_Goumai1,
        But_Goumai2,
        But_Goumai3,
        But_Goumai4,
        But_Goumai5,
        But_Goumai6,
        But_Close,
        But_Max,
    }
    /// <summary>
    /// Each texture loads from the path with the same index.
    /// </summary>
    [SerializeField] private UITexture[] m_texture = new UITexture[3];
    private string[] path = new string[3]{
                                            "uipic/topUp/nv",  
                                            "uipic/Servant/bg_015" ,  
                                            "uipic/topUp/xingkong" };
	/// <summary>
	/// Holds the GetTmpPic result for each texture slot; OnDestroy unloads a slot's texture only
	/// when its flag is false.
	/// </summary>
	private bool[] m_isToLoad = {false,false,false};
    /// <summary>
    /// The single effect instance made by Chuangjian; each new call destroys the previous one
    /// first.
    /// </summary>
    private GameObject objTX;
    [SerializeField] private GameObject m_buyObj;
    [SerializeField] private UILabel m_buyName;
    [SerializeField] private UILabel m_buydescribe;
    [SerializeField] private Transform m_buyslotPa;
    [SerializeField] private UILabel m_buyprice;
    [SerializeField] private UILabel m_buytime;
    /// <summary>
    /// Index as seen by OnBuyButton: 0 minus one, 1 minus ten, 2 plus one, 3 plus ten, 4 confirm
    /// purchase, 5 close the dialog.
    /// </summary>
    [SerializeField] private GameObject[] m_buybutton = new GameObject[6];
    [SerializeField] private UISprite m_currency;
    [SerializeField] public GameObject m_kuang;
    private IcSlot m_slot;
    /// <summary>
    /// The current page, read by OnEnable to restore the effect state.
    /// </summary>
    private  int m_iPage=0;
    public const int MOUNT_PAGE = 2;
    public const int HEAD_WEAR_PAGE = 1;
    private stVipShopData m_blurb;
    /// <summary>
    /// Purchase count in the buy dialog. BuyOpenbag resets it to 1, and OnBuyButton changes it.
    /// </summary>
    private int m_ibuytime = 1;
    /// <summary>
    /// Maps a page index to the value passed to GetcBlurbList, a distinct power of two per page.
    /// For example, page 2 asks for 4. Its six elements limit pages to 0 to 5.
    /// </summary>
    private int[] baseyema = new int[6] { 1,2,4,8,16,32};
    /// <summary>
    /// Published in Awake, so it is null until a window awakes and then refers to the most recent
    /// one.
    /// </summary>
    private static IcShoppingMallUI instance = null;
    public static IcShoppingMallUI Instance
    {
        get
        {
            return instance;
        }
    }
	
	//模型预览
	[SerializeField] private IcModelView m_modeView;
	/// <summary>
	/// Previews created through the show manager and destroyed only by ClearRoleShow and
	/// ClearRideShow.
	/// </summary>
	private IcRoleShow m_roleShow;
    private IcRoleShow m_rideShow;
    private IcLoaderAsset m_loader;

    void Awake()
    {
        for (int i = 0; i < m_texture.Length; i++)
		{
			// Records whether each texture came through GetTmpPic, which OnDestroy checks before
			// unloading.
			m_isToLoad[i] = MyTxtResources.GetTmpPic(path[i], m_texture[i]);
		}
        for (int i = 0; i < m_languageList.Length; i++)
        {
            m_languageList[i].text = Language.Get("ShoppingMallUI_" + i);
        }
        m_citemManager = CGameWorld.GetItemManager();
        instance = this;
        for (int i = 0; i < m_button.Length; i++)
        {
            if (m_button[i])
            {
                // The listener carries the array index, so OnButton receives the Button value
                // directly.
                UIEventListener.Get(m_button[i], i).onClickIndex += OnButton;
            }
            IcRole icRole = CGameWorld.MainRole();
            // Hides the tab at index 4 when the main role's VIP level is below 5.
            if (icRole.GetVipLv() < 5)
            {
                m_button[4].SetActive(false);
            }
        }
        for (int i = 0; i < m_buybutton.Length; i++)
        {
            if (m_buybutton[i])
            {
                UIEventListener.Get(m_buybutton[i], i).onClickIndex += OnBuyButton;
            }
        }
        // Adds the currency display as a child and positions it; a missing prefab, child or
        // component is skipped without error.
        GameObject moneyPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/item_huobi.prefab");
        if (moneyPrefab != null)
        {
            GameObject obj = CUtil.AddChild(gameObject, moneyPrefab);
            if (obj != null)
            {
                IcMoney icMoney = obj.GetComponent<IcMoney>();
                if (icMoney != null)
                {
                    icMoney.GetShangChengMasonry(new Vector3(-390,180,0));
                }
            }
        }
        // Opens page 0 so the window starts with a filled page and a highlighted tab.
        Openbag(0);
        // Sets the label text on a child of the confirm button.
        m_buybutton[4].transform.FindChild("null 1").GetComponent<UILabel>().text = Language.Get("ShoppingMallUI_6");
    }

    /// <summary>
    /// Hides only the second grid's entries that are currently active; the first grid's entries are
    /// not touched.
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
    /// Highlights the chosen tab by resetting every tab and then setting only the chosen one. It
    /// then fetches the page's entries and fills the matching grid. Both branches first hide every
    /// pooled entry, then activate and fill the first norList.Count, so a 3-entry page after a
    /// 5-entry page leaves entries 3 and 4 hidden.
    /// </summary>
    public void Openbag(int page)
    {
        m_iPage = page;
        for (int i = 0; i < m_button.Length; i++)
        {
            IcCommonUIManager.Instance.AlterButtonState(m_button[i].GetComponent<UISprite>(), false);
        }
        IcCommonUIManager.Instance.AlterButtonState(m_button[page].GetComponent<UISprite>(), true);
    
        // The page index is mapped through baseyema before the lookup, so pages outside 0 to 5 are
        // not supported.
        List<stVipShopData> norList = m_citemManager.GetcBlurbList(baseyema[page]);
        if (page == HEAD_WEAR_PAGE || page == MOUNT_PAGE)
        {
            m_changguiUI.SetActive(false);
            m_teshuUI.SetActive(true);
            for (int i = 0; i < m_IccommodityTsList.Count; i++)
            {
                m_IccommodityTsList[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < norList.Count; i++)
            {
                if (i >= m_IccommodityTsList.Count)
                {
                    // New entries go under the grid with unit scale and zero local position, and
                    // are added to the pool for later pages.
                    GameObject obj = Instantiate(m_iccommodityTsPrefab);
                    obj.transform.parent = m_Tsgrid.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    m_IccommodityTsList.Add(obj.GetComponent<Iccommodity>());
                }
                m_IccommodityTsList[i].gameObject.SetActive(true);
                m_IccommodityTsList[i].valuation(norList[i]);
            }
            // Selects the first entry only when this page has shop data.
            if (norList.Count > 0)
            {
                m_IccommodityTsList[0].First();
            }
            // Setting the SpringPanel target to zero and enabling it moves the scroll panel back
            // to its start for the new page.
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

            for (int i = 0; i < norList.Count; i++)
            {
                if (i >= m_IccommodityList.Count)
                {
                    GameObject obj = Instantiate(m_iccommodityPrefab);
                    obj.transform.parent = m_grid.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    m_IccommodityList.Add(obj.GetComponent<Iccommodity>());
                }
                m_IccommodityList[i].gameObject.SetActive(true);
                m_IccommodityList[i].valuation(norList[i]);
            }
            m_panel.target = Vector3.zero;
            m_panel.enabled = true;
            m_grid.enabled = true;
        }
		// Shows the role preview's equipment effects only on the HEAD_WEAR_PAGE and hides them on
		// every other page.
		SetEffect(page == HEAD_WEAR_PAGE);

	}

	/// <summary>
	/// On HEAD_WEAR_PAGE it hides the ride preview and shows the role preview, building one from
	/// the main role if none exists. On MOUNT_PAGE it hides the role preview and shows an existing
	/// ride preview; ride previews are only built through CreateRideShow. Any other page changes
	/// nothing.
	/// </summary>
	public void Switchover(int page)
	{
		if(page == HEAD_WEAR_PAGE)
		{
            if (m_rideShow != null)
            {
                m_rideShow.Show(false);
            }
			if(m_roleShow != null)
			{
                m_roleShow.Show(true);
                m_modeView.RefreshView(m_roleShow);
			}
			else
			{
				CreateRoleShow(CGameWorld.MainRole());
			}
		}
		else if(page == MOUNT_PAGE)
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


    /// <summary>
    /// Prepares and shows the buy dialog for one entry and stores the entry in m_blurb for
    /// OnBuyButton. The slot icon is created on the first call and reused after that.
    /// </summary>
    public void BuyOpenbag(stVipShopData blurb)
    {
        m_blurb = blurb;
        m_ibuytime = 1;
        m_buytime.text = m_ibuytime.ToString();
        CIsObject isobj = new CIsObject();
        if (m_slot == null)
        {
            GameObject go = AddIcon(m_buyslotPa);
            m_slot = go.GetComponent<IcSlot>();
        }
       
        // Ids 1 to 19 are shown as award slots, with the id cast to EAwardType.
        if (blurb.m_iItemId > 0 && blurb.m_iItemId < 20)
        {
            m_slot.SetAwardSlot((EAwardType)blurb.m_iItemId, blurb.m_iNum);
            m_buyName.text = m_blurb.m_ItemName;
        }
        m_buyObj.SetActive(true);
        // A money type of 0 picks one currency sprite, and any other value picks the other.
        if (blurb.m_iMoneyType == 0)
        {
            m_currency.spriteName = "icon_077";
        }
        else
        {
            m_currency.spriteName = "fmb";
        }
        // The stored text holds literal backslash-n pairs, which are turned into real line breaks.
        m_buydescribe.text = m_blurb.m_strInfo.Replace("\\n", "\n");
        // Shows the price of a single unit; OnBuyButton later shows the total for the chosen
        // count.
        m_buyprice.text = string.Format("{0}：    x{1}", Language.Get("ConsignmentineUI_10"), m_blurb.m_iNeedMoney);
        CIsItem isItem = CGameWorld.GetItemManager().Search(blurb.m_iItemId);
        // When the item manager has no such item, the dialog keeps the award-slot name and icon
        // set above.
        if (isItem == null)
        {
            return;
        }
        // Num and the quality name are set even if the object could not be built.
        if (isobj.BCreateCIsObject(isItem, 1))
        {
            m_slot.ServedObj = isobj;    
        }
        m_slot.Num = m_blurb.m_iNum;
        m_buyName.text = isobj.QualityName;
    }

    /// <summary>
    /// Works out how many units the balance covers, applies the pressed button to the count, and
    /// then refreshes the slot, count and total labels. Any branch that returns skips that refresh.
    /// </summary>
    void OnBuyButton(GameObject obj,int index)
    {
        // Uses integer division, so a balance of 250 at a price of 100 allows 2 units.
        int maxyema = 0;
        if (m_blurb.m_iMoneyType == 0)
        {
            maxyema = CGameWorld.MainRole().GetVipMoney() / m_blurb.m_iNeedMoney;
        }
        else
        {
            maxyema = CGameWorld.MainRole().GetSaveAttr(20) / m_blurb.m_iNeedMoney;
        }
        switch (index)
        {
            case 0:
                if (m_ibuytime > 1)
                {
                    m_ibuytime--;
                }
                break;
            // Drops the count by 10 but not below 1: 12 becomes 2, and 10 becomes 1.
            case 1:
                if (m_ibuytime > 10)
                {
                    m_ibuytime = m_ibuytime-10;
                }
                else
                {
                    m_ibuytime = 1;
                }
                break;
            case 2:
                // At the per-purchase limit, a tip is shown and the count stays.
                if (m_ibuytime == m_blurb.m_timeMax)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_ShopMall_1"));
                    return;
                }
                // At the affordable count, a shortage message matching the money type is shown. If
                // the count is already above that value, for example 1 when the balance covers 0,
                // no message appears and the increment below is skipped.
                if (m_ibuytime == maxyema )
                {
                    if (m_blurb.m_iMoneyType == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("FMB_LACK"));
                    }
                    return;
                }
                if (m_ibuytime < m_blurb.m_timeMax && m_ibuytime < maxyema)
                {
                    m_ibuytime++;
                }
                break;
            case 3:
                if (m_ibuytime == m_blurb.m_timeMax)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_ShopMall_1"));
                    return;
                } 
                 if (m_ibuytime == maxyema)
                 {
                     if (m_blurb.m_iMoneyType == 0)
                     {
                         IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                     }
                     else
                     {
                         IcMessageQueue.PushMessage(Language.Get("FMB_LACK"));
                     }
                     return;
                 }
                // Adds 10 only while both limits stay more than 10 away; otherwise it jumps to the
                // smaller limit. For example, with a limit of 50, 30 affordable and a count of 25:
                // 25 is below 40 but not below 20, so the count becomes 30.
                if (m_ibuytime < m_blurb.m_timeMax-10 && m_ibuytime < maxyema-10)
                {
                    m_ibuytime = m_ibuytime + 10;
                }
                else
                {
                    if (m_blurb.m_timeMax >= maxyema)
                    {
                        m_ibuytime = maxyema;
                    }
                    else
                    {
                        m_ibuytime = m_blurb.m_timeMax;
                    }
                }
                break;
            case 4:
                // Sends the purchase with the current count and hides the dialog; the label
                // refresh below still runs.
                m_blurb.SendBuyVipShopItem(m_ibuytime);
                m_buyObj.SetActive(false);
                break;
            case 5:
                m_buyObj.SetActive(false);
                break;
        }
        // The slot shows the total quantity: 5 per unit at a count of 3 shows 15.
        m_slot.Num = m_blurb.m_iNum * m_ibuytime;
        m_buytime.text = m_ibuytime.ToString();
        m_buyprice.text = string.Format("{0}：   x{1}", Language.Get("ConsignmentineUI_10"), m_blurb.m_iNeedMoney * m_ibuytime); 
    }

    /// <summary>
    /// The close index deletes the window, passing m_bNeedCloseShop, and then sets that flag back
    /// to true. Any other index opens the page with that index.
    /// </summary>
    void OnButton(GameObject obj,int index)
    {
        if (index == (int)Button.But_Close && IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.DeleteWindow("ShoppingMallUI", IcCommonUIManager.Instance.m_bNeedCloseShop);
            IcCommonUIManager.Instance.m_bNeedCloseShop = true;
            return;
        }
        Openbag(index);
    }
    /// <summary>
    /// Destroys both previews, unloads the textures whose m_isToLoad flag is false, and drops the
    /// serialized and list references.
    /// </summary>
    void OnDestroy()
    {
		ClearRoleShow();
        ClearRideShow();

        for (int i = 0; i < m_texture.Length; i++)
		{
			if (m_texture[i] != null)
			{
				if(!m_isToLoad[i])
				{
					Resources.UnloadAsset(m_texture[i].mainTexture);
				}
				m_texture[i].mainTexture = null;
				m_texture[i] = null;
			}
		}

        if (m_roleShow != null)
        {
            IcRole icRole = m_roleShow.GetRole();
            if (icRole != null)
            {
                IcEquipManager icEquip = icRole.GetEquipManager();
                if (icEquip != null)
                {
                    icEquip.ClearSwordEffect();
                }
            }
        }

        m_languageList = null;
        m_button = null;
        m_changguiUI = null;
        m_teshuUI = null;
        m_iccommodityPrefab = null;
        m_iccommodityTsPrefab = null;
        m_grid = null ;
        m_Tsgrid = null ;
        m_panel = null ;
        m_Tspanel = null;
        m_citemManager = null;
        m_IccommodityList = null;
        m_IccommodityTsList = null ;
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

    /// <summary>
    /// Restores the effect state for the remembered page when the window is shown again.
    /// </summary>
    void OnEnable()
    {
        SetEffect(m_iPage == HEAD_WEAR_PAGE);
    }

    /// <summary>
    /// Hides the effects whenever the window is disabled.
    /// </summary>
    void OnDisable()
    {
        SetEffect(false);
    }

    /// <summary>
    /// HideEffect gets the inverse of bShow. Nothing happens when there is no role preview, role or
    /// equipment manager.
    /// </summary>
    private void SetEffect(bool bShow)
    {
        if (m_roleShow != null)
        {
            IcRole icRole = m_roleShow.GetRole();
            if (icRole != null)
            {
                IcEquipManager icEquip = icRole.GetEquipManager();
                if (icEquip != null)
                {
                    icEquip.HideEffect(!bShow);
                }
            }
        }
    }

    /// <summary>
    /// Passes display settings to the role preview and is ignored when no preview exists.
    /// </summary>
    public void UpdateRoleShow(int iIndex, int iShowType = 0, int iEffectIndex = 0)
	{
		if(m_roleShow == null)
		{
			return;
		}

		if(m_roleShow != null)
		{
			m_roleShow.SetShowType(iIndex, iShowType, iEffectIndex);
		}
	}

    /// <summary>
    /// Returns early when there is no model view or role, or when the current preview already
    /// references the same role, so repeated Switchover calls don't rebuild it. Otherwise it
    /// destroys the old preview, creates one for the role's type id, points the view at it, and
    /// sets a starting rotation of -30 before building the role.
    /// </summary>
    private void CreateRoleShow(IcRole role)
    {
        if (m_modeView == null || role == null)
            return;

        if (m_roleShow != null && m_roleShow.GetReferenceRole() == role)
            return;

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
    /// Skips rebuilding when the current ride preview's role already has the requested type id. The
    /// new preview is created with no reference role.
    /// </summary>
    public void CreateRideShow(int typeId)
    {
        if (m_modeView == null)
            return;

        if (m_rideShow != null && m_rideShow.GetRole() != null && m_rideShow.GetRole().GetTypeId() == typeId)
            return;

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
	/// Replaces objTX with a fresh copy of the given object. It removes any CharacterController
	/// from the copy, moves the copy and its children to layer 25 and resets its transform; the
	/// copy is not parented here.
	/// </summary>
	public void Chuangjian(GameObject m_liziTX)
	{
		if(objTX != null)
		{
			GameObject tempObj = objTX;
			Destroy(tempObj);
		}
		objTX = GameObject.Instantiate(m_liziTX);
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
    /// Instantiates the item slot prefab under the given parent with unit scale and zero local
    /// position; BuyOpenbag uses it once to create m_slot.
    /// </summary>
    GameObject AddIcon(Transform paren)
    {
        GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        GameObject obj = Instantiate(prefab);
        obj.transform.parent = paren;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }
}
