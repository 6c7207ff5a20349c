/*
 * Runs a tabbed social window with four tabs: my friends, recommended candidates, TiLi and a
 * blacklist. Start wires the NGUI click handlers, and InitTrigger opens the first tab based on
 * IcCommonUIManager.gotoTarget. A tab click goes through TriggerButton, which stores
 * m_buttonIndex. TriggerButtonevent then rebuilds that tab's rows from
 * CGameWorld.GetSocialityData() into prefab rows under a UIGrid, but only when the tab differs
 * from the last one it built. The recommend tab first sends a request on LoginNet;
 * ReadFriendSelect takes the reply and refreshes the view. Clicking a row calls ShowFriendInfoUi,
 * which stores m_pNowFriend and m_FriendItemUI; the popup actions and the quantity panel read both
 * to build their friend commands.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 社会界面管理器.
/// </summary>
public class IcSocialityPanelManage : MonoBehaviour
{
    /// <summary>
    /// Values match the indices of m_allButtons and the int that onClickIndex passes, so
    /// TriggerButton casts that index straight to this enum. BT_Close is index 4, which is why
    /// ALL_BUTTON_NUM is 5 while m_diffObjs has only four entries.
    /// </summary>
    private enum Button_Type : int

    {
        BT_MyFriend = 0,
        BT_RecommendFriend,
        BT_TakeTiLi,
        BT_Backlist,
        BT_Close,
        BT_MaxButtonNum
    }
	/// <summary>
	/// Indices into m_InfoAllBtn. InforBtnClick switches on the same int given when each listener
	/// was registered, so the order here must match the inspector order of the popup buttons.
	/// </summary>
	private enum InfoUiBtn_Type
	{
		btn_siliao,
		btn_chuansong,
		btn_zhaohuan,
		btn_chakan,
		btn_delete,
		btn_addheimingdan,
		max
	}
    
    /// <summary>
    /// Number of localized labels filled by InitLabInfo. Slot 12 takes a different key from the
    /// SocialityText_ pattern.
    /// </summary>
    private const int MAX_COUNT = 13;
    
    /// <summary>
    /// Rows per page on the recommend tab. A page starts at this value times m_iNowIndex, so page 2
    /// starts at candidate 10.
    /// </summary>
    private const int MAX_LOOK_FRIEND_NUM_PAGE = 5;
    /// <summary>
    /// These tab indices share values with Button_Type. MAX_BUTTON_NUM counts only the tabs that
    /// own a title object in m_diffObjs, so the close button is left out.
    /// </summary>
    public const int BUTTON_FRIEND_NUM = 0;
    public const int BUTTON_INVITE_NUM = 1;
    public const int BUTTON_ACCEPT_TILI_NUM = 2;
    public const int BUTTON_BLACK_LIST_NUM = 3;
    public const int MAX_BUTTON_NUM = 4;
    
    /// <summary>
    /// The value 4 casts to Button_Type.BT_Close. TriggerButton calls that pass this constant
    /// therefore delete the social window and restore the map window.
    /// </summary>
    private const int FRIEND_BUTTON_NUM = 4;
    private const int ALL_BUTTON_NUM = 5;
	public const int MAX_INFOUI_BTN = 6;
    private const int MAX_HECHENGICON_NUM = 2;
    /// <summary>
    /// Money cost per unit on the quantity panel. PlusClick caps the count at money divided by this
    /// value, so 3,500,000 money allows 3 units.
    /// </summary>
    private const int CHOUMA_PRICE = 1000000;
    /// <summary>
    /// Item id that InitFirstInfo looks up to fill the quantity panel's slot, name and description.
    /// </summary>
    private const int FLOWERID = 20069;
    
    [SerializeField] private UIAtlas m_shareUIAtlas = null;
    [SerializeField] private UIAtlas m_koShareAtalas = null;
    
    /// <summary>
    /// Cached in CacheAtlas. It is disabled once add-all has been pressed, and
    /// UpdateSelectFriendPanel turns it back on when the page is rebuilt.
    /// </summary>
    private BoxCollider m_allAddButtonCollider = null;
    
    [SerializeField]
    private UITexture m_topBgTex;
    /// <summary>
    /// Result returned by MyTxtResources.GetTmpPic. OnDestroy calls Resources.UnloadAsset on the
    /// background only when this is false.
    /// </summary>
    private bool m_bloadingBgUpdate;
    
    [SerializeField]
    private UILabel m_friendNum = null;
    [SerializeField]
    private GameObject m_myFriendpanel = null;
    [SerializeField]
    private GameObject m_tuiJianPanel = null;
    [SerializeField]
    private GameObject m_acceptTiLiPanel = null;
    [SerializeField]
    private GameObject m_blacklistPanel = null;
    [SerializeField]
    private GameObject m_SearchPanel = null;
    [SerializeField]
    private GameObject m_friendPrefab = null;
    
    /// <summary>
    /// Taken from GetFriendList() only on the my-friends tab. The recommend and TiLi tabs show its
    /// Count in their header without refreshing it.
    /// </summary>
    private List<IcFriendData> m_friendList = new List<IcFriendData>();
    /// <summary>
    /// Candidates from the last ReadFriendSelect reply, shown five at a time according to
    /// m_iNowIndex.
    /// </summary>
    private List<IcFriendData> m_oListSelectFriend = new List<IcFriendData>();
    /// <summary>
    /// Rebuilt on every TiLi tab visit from received friend messages whose sender still resolves to
    /// a friend.
    /// </summary>
    private List<IcFriendData> m_acceptTiLiList = new List<IcFriendData>();
    /// <summary>
    /// Replaced by GetFriendList(false) on every blacklist tab visit.
    /// </summary>
    private List<IcFriendData> m_backlistList = new List<IcFriendData>();
    /// <summary>
    /// Row components on the current recommend page only. TriggerAllAddButton invites exactly these
    /// rows.
    /// </summary>
    private List<IcFriendItemUI> m_allFriendItems = new List<IcFriendItemUI>();
    
    /// <summary>
    /// Current recommend page. ReadFriendSelect resets it to 0 and TriggerUpdateButton advances it.
    /// </summary>
    private int m_iNowIndex = 0;
    /// <summary>
    /// Tab buttons indexed by Button_Type. SetSelectButtonEffect reads a component from every slot
    /// without a null check, so all five are expected to be assigned.
    /// </summary>
    [SerializeField] private GameObject[] m_allButtons = new GameObject[ALL_BUTTON_NUM];
    [SerializeField] private GameObject m_UpdateButton = null;
    [SerializeField] private GameObject m_allAddButton = null;
    [SerializeField] private GameObject m_SelelctButton = null;
    [SerializeField] private GameObject m_GetTiLiButton = null;
    [SerializeField] private GameObject m_CloseButton = null;
    [SerializeField] private UIInput m_Input = null;
        
    /// <summary>
    /// Selected tab, -1 until the first TriggerButton. Every row receives it through
    /// UpdateFriendInfo.
    /// </summary>
    private int m_buttonIndex = -1;
    /// <summary>
    /// One title object per tab. TriggerButtonevent hides all of them, then UpdateTitleByButton
    /// shows the one at m_buttonIndex.
    /// </summary>
    [SerializeField] private GameObject[] m_diffObjs = new GameObject[MAX_BUTTON_NUM];
    
    /// <summary>
    /// The tab TriggerButtonevent last rebuilt; while it equals m_buttonIndex, nothing is rebuilt.
    /// InitTrigger, Refresh, ReadFriendSelect and the friends tab set it to -1 to force the next
    /// rebuild.
    /// </summary>
    private int m_buttonIndexByCompared = -1;
    [SerializeField] private Color m_ClickbeforeColor;
    [SerializeField] private Color m_ClickafterColor;
    
    /// <summary>
    /// Shared highlight sprites that SetSelectButtonEffect moves under whichever tab is selected.
    /// </summary>
    [SerializeField] private UISprite m_selectButtonbg = null;
    [SerializeField] private UISprite m_selectButtonEffect = null;
    
    [SerializeField] private UILabel m_friendTip = null;
    [SerializeField] private UILabel m_shengYuLingQuNum = null;
    
    [SerializeField] private UILabel[] m_oLanguageLabList = new UILabel[MAX_COUNT];
	#region friendinfoui
	[SerializeField] private GameObject[] m_InfoAllBtn = new GameObject[MAX_INFOUI_BTN];
	
	[SerializeField] private UILabel m_LableFriendInfo = null;
	[SerializeField] private GameObject m_FriendInfoUi = null;
	/// <summary>
	/// The friend the popup and quantity panel act on. ShowFriendInfoUi sets it and
	/// ClearFriendInfoUi sets it back to null. CloseUi, SetToServer and Sendback read it without a
	/// null check, so they assume a friend is still selected.
	/// </summary>
	private IcFriendData m_pNowFriend = null;
	/// <summary>
	/// The row that opened the popup. Sendback refreshes this row after a successful send.
	/// </summary>
	private IcFriendItemUI m_FriendItemUI = null;
	#endregion
	#region 送玫瑰花
	/// <summary>
	/// Index 0 changes the count by 1 and index 1 by 10. InitSendMeiguiButtons registers the index
	/// that the handlers receive.
	/// </summary>
	[SerializeField] private GameObject[] m_oPlusBtn = new GameObject [2];
	[SerializeField] private GameObject[] m_oMinusBtn = new GameObject [2];
	
	[SerializeField] private GameObject m_Buy = null;
	[SerializeField] private GameObject m_close = null;
	[SerializeField] private UILabel m_price = null;
	[SerializeField] private UILabel m_Miaosu = null;
	[SerializeField] private UILabel m_Name = null;
	[SerializeField] private GameObject m_parent = null;
	[SerializeField] private UILabel m_NoEnoughLab = null;
	[SerializeField] private UILabel m_NumLab = null;
	[SerializeField] private UILabel m_HaveNumLab = null;
	[SerializeField] private GameObject m_SongMeiguiPlane = null;
	
	/// <summary>
	/// Created once from the itemSlot prefab on the first InitFirstInfo and then reused. ShowPrice
	/// writes the current count into it.
	/// </summary>
	private IcSlot m_slot = null;
	/// <summary>
	/// Quantity on the panel, held between 1 and 100 and within affordable units by PlusClick and
	/// MinusClick. ClearPanel resets it to 1, and so does InitFirstInfo when it builds the slot
	/// item.
	/// </summary>
	private int m_iBuyCishu;
	#endregion
    public static IcQuiclBuy Instance = null;

    private void Awake()
    {
        // Registers this instance with IcCommonUIManager. OnDestroy clears the same reference.
        CacheAtlas();
        IcCommonUIManager.Instance.SocialityPanelManage = this;
    }

    private void CacheAtlas()
    {
        // Each atlas is handed to the UI data manager only when it is assigned in the inspector.
        if (null != m_shareUIAtlas)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }

        if (null != m_koShareAtalas)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_koShareAtalas);
        }

        if (m_allAddButton != null)
        {
            m_allAddButtonCollider = m_allAddButton.GetComponent<BoxCollider>();
        }
    }
    
    // Use this for initialization
    void Start()
    {
        // Wires the tab, popup and quantity-panel handlers, then opens the tab chosen by
        // InitTrigger, fills the localized texts and loads the top background.
        InitButtons();
		InitFriendInfoButtons();

		InitSendMeiguiButtons();
        InitTrigger();
        InitLabInfo();
        
        SetPic();
    }
    
    void SetPic()
    {
        // Stores the GetTmpPic result so OnDestroy can decide whether to unload the texture.
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Active/bg_024", m_topBgTex);
    }
   
    void InitLabInfo()
    {
        // Label i gets SocialityText_i, except slot 12, which is assigned TextBtn_Search.
        for (int i=0; i< MAX_COUNT;i++)
        {
            string str = Language.Get("SocialityText_" + i);
            if (i == 12)
            {
                m_oLanguageLabList[i].text = Language.Get("TextBtn_Search");
            }
            else
            {
                m_oLanguageLabList[i].text = str;
            }
           
        }
        // Both panel buttons need a child named "null 1" with a UILabel. If FindChild finds none,
        // this line throws.
        m_Buy.transform.FindChild("null 1").GetComponent<UILabel>().text = Language.Get("OK");
        m_close.transform.FindChild("null 1").GetComponent<UILabel>().text = Language.Get("Cancel");

    }
    
    public void InitTrigger()
    {
        // Clearing the compare index forces the chosen tab to rebuild even if it is already
        // showing.
        m_buttonIndexByCompared = -1;
        
        EMaterialDefault type = IcCommonUIManager.Instance.gotoTarget;
        // EMD_Sociality opens the recommend tab (which sends a request), EMD_BlackList opens the
        // blacklist, and any other target opens my friends.
        switch (type)
        {
            case EMaterialDefault.EMD_Sociality:
                {
                    GameObject obj = m_allButtons[BUTTON_INVITE_NUM];
                    if (obj != null)
                    {
                        TriggerButton(obj, BUTTON_INVITE_NUM);
                    }
                }
                break;

            case EMaterialDefault.EMD_BlackList:
                {
                    GameObject obj = m_allButtons[BUTTON_BLACK_LIST_NUM];
                    if (obj != null)
                    {
                        TriggerButton(obj, BUTTON_BLACK_LIST_NUM);
                    }
                }
                break;

            default:
                {
                    GameObject obj = m_allButtons[BUTTON_FRIEND_NUM];
                    if (obj != null)
                    {
                        TriggerButton(obj, BUTTON_FRIEND_NUM);
                    }
                }
                break;
        }

        // Clearing gotoTarget means a requested target applies to one opening only.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }
    
    private string FriendNum
    {
        set
        {
            if (m_friendNum != null)
            {
                m_friendNum.text = value;
            }
        }
    }

    public IcFriendItemUI NowFriend
    {
        get;
        set;
    }
    
    void UpdateMyFriendPanelInfo()
    {
        // Destroys every existing row, then creates one prefab row per friend. The UIGrid is
        // enabled only after all rows are added.
        CUtil.DeleteAllChildren(m_myFriendpanel);

        for (int i = 0; i < m_friendList.Count; i++)
        {
            GameObject newObject = CUtil.AddChild(m_myFriendpanel, m_friendPrefab, false);
            IcFriendItemUI item = newObject.GetComponent<IcFriendItemUI>();
            if (item != null)
            {
                item.UpdateFriendInfo(this, m_friendList[i], m_buttonIndex, i);
            }
        }

        UIGrid myUIGrid = m_myFriendpanel.GetComponent<UIGrid>();
        if (myUIGrid != null)
        {
            myUIGrid.enabled = true;
        }
    }
    
    void UpdateSelectFriendPanel()
    {
        // Restores the add-all button to its normal sprites, white labels and active collider,
        // because TriggerAllAddButton greys it out.
        if (null != m_allAddButton)
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allAddButton, false);
            
            UILabel[] labels = m_allAddButton.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                label.color = Color.white;
            }
        }
        
        if (null != m_allAddButtonCollider)
        {
            m_allAddButtonCollider.enabled = true;
        }
        
        // Empties the search field each time the recommend page is rebuilt.
        m_Input.value = string.Empty;
        
        CUtil.DeleteAllChildren(m_tuiJianPanel);
        
        // Rows left from this page on: 12 candidates on page 1 gives 12 - 5 = 7, capped to 5. A
        // result of zero or less shows no rows.
        int iMaxLine = m_oListSelectFriend.Count - MAX_LOOK_FRIEND_NUM_PAGE * m_iNowIndex;
        if (iMaxLine > MAX_LOOK_FRIEND_NUM_PAGE)
        {
            iMaxLine = MAX_LOOK_FRIEND_NUM_PAGE;
        }
        
        int iPage = MAX_LOOK_FRIEND_NUM_PAGE * m_iNowIndex;
        m_allFriendItems.Clear();
        // iPage walks the list from the page start while i counts rows on screen. Each row
        // receives i, its position on the page, not the list index.
        for (int i = 0; i < iMaxLine && iPage < m_oListSelectFriend.Count; i++)
        {
            GameObject newObject = CUtil.AddChild(m_tuiJianPanel, m_friendPrefab, false);
            IcFriendItemUI item = newObject.GetComponent<IcFriendItemUI>();
            m_allFriendItems.Add(item);
            if (item != null)
            {
                item.UpdateFriendInfo(this, m_oListSelectFriend[iPage], m_buttonIndex, i);
                iPage++;

                if (i == 0)
                {

                }
            }
        }

        UIGrid myUIGrid = m_tuiJianPanel.GetComponent<UIGrid>();
        if (myUIGrid != null)
        {
            myUIGrid.enabled = true;
        }
    }

    void UpdateAcceptTiLiPanelInfo()
    {
        // Same rebuild pattern as the friends tab, using the TiLi list.
        CUtil.DeleteAllChildren(m_acceptTiLiPanel);

        for (int i = 0; i < m_acceptTiLiList.Count; i++)
        {
            GameObject newObject = CUtil.AddChild(m_acceptTiLiPanel, m_friendPrefab, false);
            IcFriendItemUI item = newObject.GetComponent<IcFriendItemUI>();
            if (item != null)
            {
                item.UpdateFriendInfo(this, m_acceptTiLiList[i], m_buttonIndex, i);
            }
        }

        UIGrid myUIGrid = m_acceptTiLiPanel.GetComponent<UIGrid>();
        if (myUIGrid != null)
        {
            myUIGrid.enabled = true;
        }
    }
    
    void UpdateBlacklistPanelInfo()
    {
        // Returns without changes when no blacklist panel is assigned.
        if (m_blacklistPanel == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_blacklistPanel);

        for (int i = 0; i < m_backlistList.Count; i++)
        {
            GameObject newObject = CUtil.AddChild(m_blacklistPanel, m_friendPrefab, false);
            IcFriendItemUI item = newObject.GetComponent<IcFriendItemUI>();
            if (item != null)
            {
                item.UpdateFriendInfo(this, m_backlistList[i], m_buttonIndex, i);
            }
        }

        UIGrid myUIGrid = m_blacklistPanel.GetComponent<UIGrid>();
        if (myUIGrid != null)
        {
            myUIGrid.enabled = true;
        }
    }
    
    public void Refresh()
    {
        // Invalidates the compare index so the current tab rebuilds from fresh social data.
        m_buttonIndexByCompared = -1;
        TriggerButtonevent();
    }
    #region 按钮
    void InitButtons()
    {
        // If any of the five single buttons is unassigned, nothing is wired, the tab buttons
        // included.
        if (null == m_UpdateButton
            || m_allAddButton == null
            || m_CloseButton == null)
        {
            return;
        }
        
        if (null == m_SelelctButton)
        {
            return;
        }
        
        if (null == m_GetTiLiButton)
        {
            return;
        }

        // Update and add-all replace onClick with =, while the search button and the tabs use +=.
        UIEventListener.Get(m_UpdateButton).onClick = TriggerUpdateButton;
        UIEventListener.Get(m_allAddButton).onClick = TriggerAllAddButton;

        UIEventListener.Get(m_SelelctButton).onClick += TriggerSelectButton;
        
        UIEventListener.Get(m_GetTiLiButton).onClick = TriggerGetTiLiButton;
        
        for (int i = 0; i < ALL_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The index registered here is the value TriggerButton later receives and casts to
                // Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
            }
        }
    }
    
    void OnDestroy()
    {
        // Only the tab handlers are unsubscribed here.
        for (int i = 0; i < ALL_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
            }
        }
        
        if (null != m_topBgTex)
        {
            // The texture is unloaded only when m_bloadingBgUpdate is false; the reference is
            // dropped either way.
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_topBgTex.mainTexture);
            }
            
            m_topBgTex.mainTexture = null;
            m_topBgTex = null;
        }
        
        m_friendList = null;
        m_oListSelectFriend = null;
        m_acceptTiLiList = null;
        m_backlistList = null;

        // Undoes the registration made in Awake.
        IcCommonUIManager.Instance.SocialityPanelManage = null;
    }
    
    private void TriggerButton(GameObject go, int iIndex)
    {
        Button_Type type = (Button_Type)iIndex;
        // The header count is shown for every tab, and the recommend branch hides it again.
        m_friendNum.gameObject.SetActive(true);
        switch (type)
        {
            case Button_Type.BT_MyFriend:
                {
                    // Resetting the compare index makes the friends tab rebuild even when it is
                    // already selected.
                    m_buttonIndexByCompared = -1;
                    m_buttonIndex = iIndex;
                    TriggerButtonevent();
                }
                break;
            // Records the index and requests candidates without rebuilding; the rebuild happens
            // when ReadFriendSelect gets the reply.
            case Button_Type.BT_RecommendFriend:
                {
                    m_buttonIndex = iIndex;

                    CNet pNet = CGameWorld.GetApp().LoginNet;
                    if (pNet != null)
                    {
                        CG_CmdPacket netPacket = pNet.BeginWrite();
                        if (netPacket != null)
                        {
                            netPacket.WriteShort(CmdDefine.c2l_friend_command);
                            netPacket.WriteByte(CmdDefine.FRIEND_SELECT_FRIEND);
                            
                            if (pNet.Send(netPacket))
                            {
                                // The wait starts only if Send reports success.
                                BeginWait();
                            }
                        }
                    }
                    m_friendNum.gameObject.SetActive(false);
                }
                break;
            case Button_Type.BT_TakeTiLi:
                {
                    m_buttonIndex = iIndex;

                    TriggerButtonevent();
                }
                break;
            case Button_Type.BT_Backlist:
                {
                    m_buttonIndex = iIndex;
                    TriggerButtonevent();
                }
                break;
            // The close index and any index outside the enum delete the window and restore the map
            // window state.
            case Button_Type.BT_Close:
                {
                    IcCommonUIManager.Instance.DeleteWindow("socialitypanel", true);
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);
                }
                break;
            default:
                {
                    IcCommonUIManager.Instance.DeleteWindow("socialitypanel", true);
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);
                }
                break;
        }
    }

    public void BeginWait()
    {
        // Passes EndWait as the callback for this wait.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeFriend, EndWait);
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeFriend);
    }

    public void EndWait()
    {
        // Falls back to the my-friends tab when the wait's callback runs.
        GameObject go = m_allButtons[BUTTON_FRIEND_NUM];
        if (go != null)
        {
            TriggerButton(go, BUTTON_FRIEND_NUM);
        }
    }
    ////////////////////////////////////
    
    private void TriggerUpdateButton(GameObject go)
    {
        // Moves to the next page. If that page would be short, or the tenth page is reached,
        // InitTrigger is asked for the recommend tab again, which sends a new candidate request
        // instead. With 12 candidates, page 1 leaves 7 and is shown; page 2 leaves 2 and triggers
        // a new request.
        m_iNowIndex++;
        
        int iMaxLine = m_oListSelectFriend.Count -  MAX_LOOK_FRIEND_NUM_PAGE * m_iNowIndex;
        
        if ((m_iNowIndex >= 10) || (iMaxLine < MAX_LOOK_FRIEND_NUM_PAGE))
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Sociality;
            
            InitTrigger();
        }
        else
        {
            UpdateSelectFriendPanel();
        }
    }
    
    private void TriggerAllAddButton(GameObject go)
    {
        // Refuses when the count is 50 or more, the same limit the header shows.
        int iCount = CGameWorld.GetSocialityData().GetFriendCount(true);
        if (iCount >= 50)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
            return;
        }
        
        // Invites every row on the current page, then greys the button and disables its collider
        // until the page is rebuilt.
        for (int i=0; i< m_allFriendItems.Count; i++)
        {
            m_allFriendItems[i].TriggerButtonInvite(null);
        }
        
        CGameWorld.GetUIDataManager().SetSpritesAtlas(go, true);
        UILabel[] labels = go.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.color = Color.gray;
        }
        
        if (m_allAddButtonCollider != null)
        {
            m_allAddButtonCollider.enabled = false;
        }
    }

    private void TriggerSelectButton(GameObject go)
    {
        // Checks the typed name before sending a search: it must not be empty, must not belong to
        // an existing friend and must not be the player's own name.
        string name = m_Input.value;
        if (string.IsNullOrEmpty(name))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseInputName"));
            return;
        }
        
        if (CGameWorld.GetSocialityData().FindFriendByName(name) != null)
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsYourFriend"));
            return;
        }
        
        if (CGameWorld.MainRole().GetName() == name)
        {
            IcMessageQueue.PushMessage(Language.Get("TextCanNotAddMe"));
            return;
        }
        
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket netPacket = pNet.BeginWrite();
            if (netPacket != null)
            {
                netPacket.WriteShort(CmdDefine.c2l_friend_command);
                netPacket.WriteByte(CmdDefine.FRIEND_SELECT_FRIEND_LIST);
                netPacket.WriteString(name);
                if (pNet.Send(netPacket))
                {
                    BeginWait();
                }
            }
        }
    }
    
    private void TriggerGetTiLiButton(GameObject go)
    {
        CGameWorld.GetSocialityData().SendGetTiLi(0);
    }
    ////////////////////////////////////

    public void ReadFriendSelect(CG_CmdPacket pPacket, bool bSelect = false)
    {
        // Closes the wait, goes back to page 0 and empties the candidate list before parsing. If
        // social data is missing, the list stays empty and no refresh is called.
        CloseWait();
        m_iNowIndex = 0;
        m_oListSelectFriend.Clear();
        
        IcSocialityData socialityData = CGameWorld.GetSocialityData();
        if (socialityData == null)
        {
            return;
        }
        
        // With bSelect, the reply holds exactly one friend. A successful read switches to the
        // recommend tab and resets the compare index, so the tab rebuilds.
        if (bSelect)
        {
            IcFriendData friend = new IcFriendData();
            if (friend.ReadCmd(pPacket))
            {
                AddSelectFriend(friend);
                m_buttonIndexByCompared = -1;
                m_buttonIndex = BUTTON_INVITE_NUM;
            }
            else
            {
                friend = null;
            }
        }
        else
        {
            string mainroleName = CGameWorld.MainRole().GetName();
            // Otherwise a signed-byte count comes first, then the entries. Existing friends and
            // the player's own name are skipped. The first entry that fails to read stops the
            // loop, and the entries already added are kept.
            sbyte count = pPacket.ReadSByte();
            for (int i = 0; i < count; ++i)
            {
                IcFriendData friend = new IcFriendData();
                if (friend.ReadCmd(pPacket))
                {
                    if (socialityData.FindFriend(friend.m_iDataId) == null && mainroleName != friend.m_strName)
                    {
                        AddSelectFriend(friend);
                    }
                }
                else
                {
                    friend = null;
                    break;
                }
            }
        }
        
        // Rebuilds only when m_buttonIndex differs from the last tab that was built.
        TriggerButtonevent();
    }

    private bool AddSelectFriend(IcFriendData pFriend)
    {
        if (pFriend == null)
        {
            return false;
        }

        m_oListSelectFriend.Add(pFriend);
        return true;
    }

    private void TriggerButtonevent()
    {
        // Repeated clicks on the tab already built do nothing.
        if (m_buttonIndexByCompared == m_buttonIndex)
        {
            return;
        }
        
        m_buttonIndexByCompared = m_buttonIndex;
        
        SetSelectButtonEffect(m_buttonIndex);

        // Hides every tab's title object; UpdatePanel then shows the selected one again.
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_diffObjs[i] != null)
            {
                if (m_diffObjs[i].activeSelf == true)
                {
                    m_diffObjs[i].SetActive(false);
                }
            }
        }

        UpdatePanel();
    }
    
    private void SetSelectButtonEffect(int index)
    {
        // Buttons without a UILabel on their root object are skipped.
        for (int i = 0; i < ALL_BUTTON_NUM; i++)
        {
            UILabel _lableName = m_allButtons[i].GetComponent<UILabel>();
            
            if (_lableName == null)
            {
                continue;
            }
            
            if (index == i)
            {
                // Moves both highlight sprites under the selected button and zeroes their local
                // position so they sit on it. The selected label uses the after colour at size 24
                // and the others use the before colour at size 22.
                m_selectButtonbg.cachedTransform.parent    = m_allButtons[i].transform;
                m_selectButtonEffect.cachedTransform.parent = m_allButtons[i].transform;
                
                _lableName.color    = m_ClickafterColor;
                _lableName.fontSize = 24;
                
                m_selectButtonbg.cachedTransform.localPosition    = Vector3.zero;
                m_selectButtonEffect.cachedTransform.localPosition = Vector3.zero;
            }
            else
            {
                _lableName.color    = m_ClickbeforeColor;
                _lableName.fontSize = 22;
            }
        }
    }
    
    private string FriendTip
    {
        set
        {
            if (m_friendTip != null)
            {
                m_friendTip.text = value;
            }
        }
    }
    
    private string ShengYuLingQuNum
    {
        set
        {
            if (m_shengYuLingQuNum != null)
            {
                m_shengYuLingQuNum.text = value;
            }
        }
    }
    
    void UpdatePanel()
    {
        // Shows the selected tab's title object before the content is rebuilt.
        UpdateTitleByButton();
        
        Button_Type type = (Button_Type)m_buttonIndex;
        {
            switch (type)
            {
                case Button_Type.BT_MyFriend:
                    {
                        m_friendList.Clear();
                        // m_friendList now points at the list GetFriendList returns. Its Count
                        // fills the header, for example "label:12/50".
                        m_friendList = CGameWorld.GetSocialityData().GetFriendList();

                        FriendNum = string.Format("{0}:{1}/{2}",Language.Get("SocialityText_3"), m_friendList.Count, 50);
                        if (m_friendList.Count == 0)
                        {
                            FriendTip = Language.Get("TextGoAddFriend");
                        }
                        else
                        {
                            FriendTip = string.Empty;
                        }

                        ShowSearchPanel(false);
                        
                        UpdateMyFriendPanelInfo();
                    }
                    break;
                case Button_Type.BT_RecommendFriend:
                    {
                        // Uses the friend count saved on the last my-friends visit.
                        FriendNum = string.Format("{0}:{1}/{2}", Language.Get("SocialityText_3"), m_friendList.Count, 50);
                        FriendTip = string.Empty;
                        
                        UpdateSelectFriendPanel();

                        ShowSearchPanel(true);
                    }
                    break;
                case Button_Type.BT_TakeTiLi:
                    {
                        FriendNum = string.Format("{0}:{1}/{2}", Language.Get("SocialityText_3"), m_friendList.Count, 50);
                        
                        m_acceptTiLiList.Clear();
                        List<strFriendMsg> recv = CGameWorld.GetSocialityData().GetFriendMsgList((int)FriendMsgTriggerType.Recv);
                        IcSocialityData socData = CGameWorld.GetSocialityData();
                        IcFriendData pFriend = null;
                        // Adds one row per received message whose m_iTarId still resolves to a
                        // friend. A friend with two messages appears twice; messages from missing
                        // friends are dropped.
                        for (int i = 0; i < recv.Count; i++)
                        {
                            pFriend = socData.FindFriend(recv[i].m_iTarId);
                            if (null != pFriend)
                            {
                                m_acceptTiLiList.Add(pFriend);
                            }
                        }
                        
                        if (m_acceptTiLiList.Count == 0)
                        {
                            FriendTip = Language.Get("TextNoOneApply");
                        }
                        else
                        {
                            FriendTip = string.Empty;
                        }
                        
                        ShowSearchPanel(true);

                        UpdateAcceptTiLiPanelInfo();
                    }
                    break;
                case Button_Type.BT_Backlist:
                    {
                        m_backlistList.Clear();
                        m_backlistList = CGameWorld.GetSocialityData().GetFriendList(false);
                        // The blacklist header shows a limit of 10 instead of 50.
                        FriendNum = string.Format("{0}:{1}/{2}", Language.Get("TextFriendBlackNum"), m_backlistList.Count, 10);
                        if (m_backlistList.Count == 0)
                        {
                            FriendTip = Language.Get("Text_YouIsGood");
                        }
                        else
                        {
                            FriendTip = string.Empty;
                        }
                        
                        ShowSearchPanel(false);
                        UpdateBlacklistPanelInfo();
                    }
                    break;
                // Any other index, -1 included, falls back to InitTrigger, which picks a tab from
                // gotoTarget.
                default:
                    InitTrigger();
                    break;
            }
        }
    }
    
    private void ShowSearchPanel(bool bshow)
    {
        m_SearchPanel.SetActive(bshow);
    }

    private void UpdateTitleByButton()
    {
        // Keeps -1 and the close index out of m_diffObjs.
        if (m_buttonIndex < 0 || m_buttonIndex >= MAX_BUTTON_NUM)
        {
            return;
        }
        
        if (m_diffObjs[m_buttonIndex] != null)
        {
            m_diffObjs[m_buttonIndex].SetActive(true);
        }
    }
	#region friendinfoui
	public void ShowFriendInfoUi(IcFriendData pData, IcFriendItemUI pitemUi)
	{
		// Clears the previous selection first, so invalid arguments leave the popup closed and
		// empty.
		ClearFriendInfoUi();
		if (pData == null || pitemUi == null)
		{
			return;
		}

		if (null == pitemUi)
		{
			return;
		}
		m_pNowFriend = pData;
		m_FriendItemUI = pitemUi;
		// The caption comes from FormatSayByFriend filled with the friend's name.
		m_LableFriendInfo.text = string.Format(Language.Get("FormatSayByFriend"),pData.m_strName);
		m_FriendInfoUi.SetActive(true);

        ShowBtnClick();
	}

    private void ShowBtnClick()
    {
        // If the player has no backpack, the method returns and the two buttons keep their last
        // state.
        CIsContainer pIsContainer = CGameWorld.MainRole().GetBackPack();
        if (null == pIsContainer)
        {
            return;
        }

        // For a friend who is not online, the btn_chuansong and btn_zhaohuan buttons get greyed
        // sprites and a disabled collider; otherwise both are restored.
        if (m_pNowFriend.IsOnLine() == false)
        {
            if (null != m_InfoAllBtn[(int)InfoUiBtn_Type.btn_chuansong])
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_InfoAllBtn[(int)InfoUiBtn_Type.btn_chuansong], true);
                m_InfoAllBtn[(int)InfoUiBtn_Type.btn_chuansong].GetComponent<Collider>().enabled = false;
            }
            if (null != m_InfoAllBtn[(int)InfoUiBtn_Type.btn_zhaohuan])
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_InfoAllBtn[(int)InfoUiBtn_Type.btn_zhaohuan], true);
                m_InfoAllBtn[(int)InfoUiBtn_Type.btn_zhaohuan].GetComponent<Collider>().enabled = false;
            }
        }
        else
        {
            if (null != m_InfoAllBtn[(int)InfoUiBtn_Type.btn_chuansong])
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_InfoAllBtn[(int)InfoUiBtn_Type.btn_chuansong], false);
                m_InfoAllBtn[(int)InfoUiBtn_Type.btn_chuansong].GetComponent<Collider>().enabled = true;
            }
            if (null != m_InfoAllBtn[(int)InfoUiBtn_Type.btn_zhaohuan])
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_InfoAllBtn[(int)InfoUiBtn_Type.btn_zhaohuan], false);
                m_InfoAllBtn[(int)InfoUiBtn_Type.btn_zhaohuan].GetComponent<Collider>().enabled = true;
            }
        }
    }
	private void ClearFriendInfoUi()
	{
		// Hides the popup and drops the friend and row references that the action handlers read.
		m_FriendInfoUi.SetActive(false);
		m_pNowFriend = null;
		m_FriendItemUI = null;
	}
	private void InitFriendInfoButtons()
	{
		// Each popup button is registered with its enum index. There is no null check, so all six
		// entries must be assigned.
		for (int i = 0; i < (int)InfoUiBtn_Type.max; i++)
		{	
			UIEventListener.Get(m_InfoAllBtn[i], i).onClickIndex += InforBtnClick;
		}

	}
	private void InforBtnClick(GameObject go, int index)
	{	
		if (go == null || index < 0 || index > (int)InfoUiBtn_Type.max)
		{
			return;
		}


		// The btn_addheimingdan slot opens the quantity panel through SendMeigui. It hides the
		// popup without clearing m_pNowFriend, which the panel's send still needs.
		switch (index)
		{
		//私聊
		case (int)InfoUiBtn_Type.btn_siliao:
			{
				ClickInfoSiLiao();
			}
			break;
		//传送
		case (int)InfoUiBtn_Type.btn_chuansong:
			{
				ClickInfoChuansong();
			}
			break;
		// 召唤
		case (int)InfoUiBtn_Type.btn_zhaohuan:
			{
				ClickInfoZhaohuan();
			}
			break;
			
		// 查看
		case (int)InfoUiBtn_Type.btn_chakan:
			{
				ClickInfoLook();
			}
			break;
		//删除 
		case (int)InfoUiBtn_Type.btn_delete:
			{
				ClickInfoDelete();
			}
			break;

		//送玫瑰花
		case (int)InfoUiBtn_Type.btn_addheimingdan:
			{
					SendMeigui();
					m_FriendInfoUi.SetActive(false);
			}
			break;
		default:
			break;
		}	
	}

	private bool ShowNum()
	{
		// Returns true only when the backpack holds at least one of item 20052. Otherwise it opens
		// a quick buy for one unit and returns false, which stops the calling action.
		CIsContainer pIsContainer = CGameWorld.MainRole().GetBackPack();
		if (null == pIsContainer)
		{
			return false;
		}
		//物品数量
		int count = pIsContainer.Count(20052);
		if (count <= 0)
		{
			if (IcCommonUIManager.Instance != null)
			{
				IcCommonUIManager.Instance.BuyQuick(20052,1);
			}
			return false;
		}
		return true;
	}

	//私聊
	private void ClickInfoSiLiao()
	{
		if (m_pNowFriend == null)
		{
			return;
		}
		//是否在线
		if (m_pNowFriend.m_iLine == 0)
		{
			IcMessageQueue.PushMessage(Language.Get("Sociality_OutLine_PrivateChat"));
			return;
		}
        // Closes the social window, opens citychat, and sets gotoTarget to EMD_ChatPrivate with
        // the friend's name as PrivateRoleName.
        IcCommonUIManager.Instance.DeleteWindow("socialitypanel", true);
        IcCommonUIManager.Instance.OpenWindow("citychat", false, true);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChatPrivate;
        CGameWorld.GetUIDataManager().PrivateRoleName = m_pNowFriend.m_strName;
		
		ClearFriendInfoUi();
	}

	//传送
	private void ClickInfoChuansong()
	{
		// Needs the item check to pass and the current map's m_iflyandUseItem to be 0. The map
		// check is skipped when there is no current map.
		if (!ShowNum())
		{
			return;
		}
		CBaseMap _map = CGameWorld.GetMap();
		if (_map != null)
		{
			bool bCall = _map.m_setting.m_iflyandUseItem == 0 ? true : false;
			if (!bCall)
			{
				IcMessageQueue.PushMessage(Language.Get("SocialityNoTransfer"));
				return;
			}
		}
		//传送
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket netPacket = pNet.BeginWrite();
			if (netPacket != null)
			{
				netPacket.WriteShort(CmdDefine.c2l_friend_command);
				netPacket.WriteByte(CmdDefine.FRIEND_GOTO);
				netPacket.WriteInt(m_pNowFriend.m_iDataId);
				// Sends FRIEND_GOTO with the friend's id and does not start a wait.
				pNet.Send(netPacket);
			}
		}

		ClearFriendInfoUi();

		// Clears the popup and passes index 4, which TriggerButton treats as close.
		TriggerButton(m_allButtons[FRIEND_BUTTON_NUM], FRIEND_BUTTON_NUM);
	}
	
	//召唤
	private void ClickInfoZhaohuan()
	{
		if (!ShowNum())
		{
			return;
		}
		CBaseMap _map = CGameWorld.GetMap();
		if (_map != null)
		{
			// Same map check as ClickInfoChuansong. On maps with a positive m_iPhyle, the player's
			// ERA_CAMP must also match it.
			bool bCall = _map.m_setting.m_iflyandUseItem == 0 ? true : false;
			if (!bCall)
			{
				IcMessageQueue.PushMessage(Language.Get("SocialityNoTransfer"));
				return;
			}
			stMapLevel stMapLev = CGameWorld.GetSceneManager().FindMapLevel(_map.m_iId);
			if (stMapLev == null)
			{
				return;
			}
			if (stMapLev.m_iPhyle > 0)
			{
				int iPhyle = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP);
				if (stMapLev.m_iPhyle != iPhyle )
				{
					IcMessageQueue.PushMessage(Language.Get("SocialityNoCall"));
					return;
				}
			}
		}


		// Blocks a second request for the friend whose id is stored as m_iInvitedId.
		if (CGameWorld.GetSocialityData().m_iInvitedId == m_pNowFriend.m_iDataId)
		{
			IcMessageQueue.PushMessage(Language.Get("TextHaveInvite"));
			return;
		}
		//召唤
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket netPacket = pNet.BeginWrite();
			if (netPacket != null)
			{
				netPacket.WriteShort(CmdDefine.c2l_friend_command);
				netPacket.WriteByte(CmdDefine.FRIEND_SUMMER);
				netPacket.WriteInt(m_pNowFriend.m_iDataId);
				// Unlike the other actions, this one leaves the popup open; CloseUi is what
				// records the request and closes it.
				pNet.Send(netPacket);
			}
		}
    }

    public void CloseUi()
    {
		// Stores the friend's id so ClickInfoZhaohuan refuses a repeat request. It then clears the
		// popup and passes index 4, which closes the window through TriggerButton.
		CGameWorld.GetSocialityData().m_iInvitedId = m_pNowFriend.m_iDataId;

        ClearFriendInfoUi();
        TriggerButton(m_allButtons[FRIEND_BUTTON_NUM], FRIEND_BUTTON_NUM);
    }


	//查看
	private void ClickInfoLook()
	{
		if (m_pNowFriend == null)
		{
			return;
		}

		//是否在线
		if (m_pNowFriend.m_iLine == 0)
		{
			IcMessageQueue.PushMessage(Language.Get("Sociality_OutLine_CheckEquip"));
			return;
		}

		// Sends on MapNet, not LoginNet, and starts a LookPlayer wait with no callback.
		CNet Network = CGameWorld.GetApp().MapNet;
		if (Network != null)
		{
			CG_CmdPacket ip = Network.BeginWrite();
			if (ip != null)
			{
				ip.WriteShort((short)EGameCmd.MSG_PLAYUI_OP);
				ip.WriteByte((sbyte)EPlayOpType.EM_PlayOp_LookPlayer);
				ip.WriteInt(m_pNowFriend.m_iDataId);
				Network.Send(ip);
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer, null);
			}
		}

		ClearFriendInfoUi();
	}
	
	//删除
	private void ClickInfoDelete()
	{
		// SureTODeleteFriend runs only after the player confirms in the message box.
		IcMessageBox.ShowMessage(Language.Get("Text_DeleteFriend"), Language.Get("OK"), Language.Get("Cancel"),
		                         SureTODeleteFriend);
	}
	
	private void SureTODeleteFriend(object[] args)
	{
		// Checks the selection again, because it may have been cleared while the box was open.
		if (m_pNowFriend == null)
		{
			return;
		}
		
		IcSocialityData socData = CGameWorld.GetSocialityData();
		if (socData == null)
		{
			return;
		}
		
		// Sends the delete by id, then clears the popup; the friend list itself is not rebuilt
		// here.
		socData.SendDeleteFriend(m_pNowFriend.m_iDataId);
		
		ClearFriendInfoUi();
	}

	private void ClickInfoClose(GameObject go)
	{	
		ClearFriendInfoUi();
	}

	#region 送玫瑰花
	private void SendMeigui()
	{
		// Opens the quantity panel and fills it from the FLOWERID item.
		m_SongMeiguiPlane.SetActive(true);
		InitFirstInfo();
	}
	
	
	private void AddBlackList()
	{
		// Refuses a friend whose stored state is already FRIEND_BLACK; otherwise sends the
		// blacklist request by name and id and clears the popup.
		if (m_pNowFriend == null)
		{
			return;
		}
		
		//如果在黑名单中
		IcFriendData addFriend = CGameWorld.GetSocialityData().FindFriend(m_pNowFriend.m_iDataId);
		if (addFriend != null && addFriend.m_iState == CmdDefine.FRIEND_BLACK)//2表示，你已经把他加入到黑名单
		{
			IcMessageQueue.PushMessage(Language.Get("Text_DuiFangAlreadyInYourNameList"));
			return;
		}
		
		CGameWorld.GetSocialityData().SendBlackFriend(m_pNowFriend.m_strName,m_pNowFriend.m_iDataId,true);
		
		ClearFriendInfoUi();

	}
	
	void InitSendMeiguiButtons()
	{
		// Both panel buttons and both step pairs use +=.
		UIEventListener.Get(m_Buy).onClick += BuyClick;
		UIEventListener.Get(m_close).onClick += CloseClick;
		
		//减加按钮
		for (int i = 0; i < 2; i++)
		{
			UIEventListener.Get(m_oPlusBtn[i], i).onClickIndex += PlusClick;
			UIEventListener.Get(m_oMinusBtn[i], i).onClickIndex += MinusClick;
		}
	}
	
	void PlusClick(GameObject go, int index)
	{	
		if (go == null || index < 0 || index > 2)
		{
			return;
		}
		// Both limits are checked before stepping, so +1 can land exactly on the affordable
		// maximum. +10 is then clamped to the smaller of affordable units and 100. With 2,500,000
		// money and a count of 1, the maximum is 2, so +10 gives 11, which is clamped to 2.
		int count = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money);
		int iMaxcishu = count/CHOUMA_PRICE;
		if (m_iBuyCishu >= iMaxcishu)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
			return;
		}
		if(m_iBuyCishu >= 100)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_IsMax"));
			return;
		}
		if (index == 0)
		{
			m_iBuyCishu +=1;
		}
		else
		{
			
			m_iBuyCishu += 10;
			if (m_iBuyCishu >= iMaxcishu)
			{
				m_iBuyCishu = iMaxcishu;
			}
			if(m_iBuyCishu >= 100)
			{
				m_iBuyCishu = 100;
				
			}
			
		}
		ShowPrice();
	}

	void MinusClick(GameObject go,int index)
	{	
		if (go == null || index < 0 || index > 2)
		{
			return;
		}
		
		// Refuses at 1. -10 clamps to 1, so 7 - 10 = -3 becomes 1.
		if (m_iBuyCishu <= 1)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_IsMin"));
			return;
		}
		if (index == 0)
		{
			m_iBuyCishu -=1;
		}
		else
		{

			m_iBuyCishu -= 10;
			if (m_iBuyCishu <= 1)
			{
				m_iBuyCishu = 1;
			}

		}
		ShowPrice();
	}
	
	void ShowPrice()
	{
		// Total cost is CHOUMA_PRICE times the count, formatted by GetNumBydUnit; 3 units cost
		// 3,000,000.
		m_price.text = string.Format("{0}：    x{1}",Language.Get("ConsignmentineUI_10"), CRoleDefine.GetNumBydUnit(CHOUMA_PRICE*m_iBuyCishu));
		m_NumLab.text = m_iBuyCishu.ToString();
	
		// Copies the count into the slot, so m_slot must already exist.
		m_slot.Num = m_iBuyCishu;
	
	}
	
	
	void BuyClick(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		
		// Checks money again at send time against price times count, since money can change after
		// the count was picked.
		int iMaxNum = CHOUMA_PRICE * m_iBuyCishu;
		int iHaveNum = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money);
		
		if (iMaxNum > iHaveNum)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
			return;
		}

		SetToServer();
	}
	void SetToServer()
	{
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket netPacket = pNet.BeginWrite();
			if (netPacket != null)
			{
				netPacket.WriteShort(CmdDefine.c2l_friend_command);
				netPacket.WriteByte(CmdDefine.FRIEND_CMD_UPDATE_HEART);
				netPacket.WriteInt(m_pNowFriend.m_iDataId);
				// The count is written as one byte, which the 100 cap keeps within range.
				netPacket.WriteByte((byte)m_iBuyCishu);
				if (pNet.Send(netPacket))
				{
                    

				}
				// Starts a friend wait with no callback, whether or not Send succeeded.
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeFriend,null); //等待服务器反馈
			}
		}
	}
	
	void CloseClick(GameObject go)
	{
		if (go == null)
		{
			return;
		}		
		// Closing the quantity panel also clears the friend selection.
		ClearPanel();
	}
	#endregion

	void ClearPanel()
	{
		m_SongMeiguiPlane.SetActive(false);
		// Resets the count to 1 for the next opening and hides the popup through
		// ClearFriendInfoUi.
		m_iBuyCishu = 1;
		ClearFriendInfoUi();
	}

	void InitFirstInfo()
	{
		// If the FLOWERID item is not found, nothing on the panel is updated, including the money
		// label.
		CIsItem item = CGameWorld.GetItemManager().Search(FLOWERID);
		if (item == null)
		{
			return;
		}

		// Turns literal backslash-n pairs in the description into real line breaks.
		m_Miaosu.text = item.Description.Replace("\\n","\n");
		if (m_slot == null)
		{
			// If the prefab lookup returns null, m_slot stays null and the next opening tries
			// again.
			GameObject  m_itemSlotPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
			if (m_itemSlotPrefab != null)
			{
				GameObject newObj = CUtil.AddChild(m_parent, m_itemSlotPrefab,false);
				if (newObj != null)
				{
					m_slot = newObj.GetComponent<IcSlot>();
				}
			}
		}
		if (m_slot != null)
		{
			CIsObject obj = new CIsObject();
			// The count resets to 1 only when BCreateCIsObject succeeds; the name and price are
			// refreshed either way.
			if (obj.BCreateCIsObject(item, 1))
			{
				m_slot.ServedObj = obj;
				m_iBuyCishu = 1;
				m_slot.Num = m_iBuyCishu;
			}
			m_Name.text = obj.QualityName;
			ShowPrice();
		}
		int iHaveNum = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money);
		// Shows the player's current money with the same unit formatting as the price.
		m_HaveNumLab.text = string.Format(Language.Get("Tips_HasItemNum"), CRoleDefine.GetNumBydUnit(iHaveNum));
	}

	public void Sendback(int iTarDataId, int iHeart)
	{
		IcMessageQueue.PushMessage(Language.Get("Tips_SendSuccess"));
		// iHeart is added only when the id matches the current friend; a friend at 5 receiving 3
		// goes to 8. The originating row is refreshed and the panel and selection are cleared in
		// every case.
		if (iTarDataId == m_pNowFriend.m_iDataId)
		{
			m_pNowFriend.m_youhaodu += iHeart;
        }

        m_FriendItemUI.UpdateShareInfo(this, m_pNowFriend);

		ClearPanel();
    }
    #endregion
	#endregion
}
