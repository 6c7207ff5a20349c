/*
 * Drives a backpack window. Four tab buttons pick a filter value for a container UI that is built
 * once from a prefab, and a fifth button closes the window and may then run a bulk FenJie pass.
 * Start wires the tab, Laba and Hongbao buttons, builds the container and selects tab 0. OnEnable
 * registers this instance and its slot handler with IcCommonUIManager and reloads the last filter;
 * OnDisable undoes that registration. The selected object m_pObj is set by OnItemSelected and
 * UpdateItemInfo, and the Hongbao send button passes it to the chat data before opening the chat
 * window.
 */
using UnityEngine;

public class IcBackPackPanelManage : MonoBehaviour
{
    /// <summary>
    /// Values match positions in m_allButtons, so the registered click index casts straight to this
    /// enum; EBT_Close is the fifth button, at index 4.
    /// </summary>
    private enum Button_Type
    {
        EBT_All = 0,
        EBT_Equip,
        EBT_Props,
        EBT_Material,
        EBT_Close,
        EBT_MaxNum
    }
    /// <summary>
    /// Positions in m_allHongbaoBtn; HongbaoBtnClick casts the registered index directly to this
    /// enum.
    /// </summary>
    private enum eHongbaoBtntype
    {
        worldChat = 0,
        guildChat,
        send,
        cancle,
        close,
        max
    }
	/// <summary>
	/// There are five buttons in all, but only the first four (the tabs) have sprite and label
	/// entries, so the close button is never restyled.
	/// </summary>
	private const int MAX_BUTTON_NUM = 5;
    private const int MAX_UP_BUTTON_NUM = 4;
    const int MAX_BTN = (int)Button_Type.EBT_MaxNum;
    /// <summary>
    /// Filter passed to UpdateBackPack: 0 all, 1 equip, 2 props, 3 material. It is kept so that
    /// OnEnable can redisplay the same tab.
    /// </summary>
    int m_iGetType;
	[SerializeField] private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
	[SerializeField] private UISprite[] m_allButtonSprites = new UISprite[MAX_UP_BUTTON_NUM];
	[SerializeField] private UILabel[] m_allButtonLabels = new UILabel[MAX_UP_BUTTON_NUM];

	[SerializeField] private string m_selBgSpriteName = "label";
	[SerializeField] private string m_norBgSpriteName = "biaoqian";
    [SerializeField] private GameObject m_LabaPlane;
    [SerializeField] private UIInput m_labaInput;
    [SerializeField] private GameObject m_SendBtn;
    [SerializeField] private GameObject m_LabaCloseBtn;
    /// <summary>
    /// Object id written into the Laba chat packet; ShowLabaPlane overwrites it on every call.
    /// </summary>
    public int m_iold = 0;
    [SerializeField]
    private UIInput m_hongbaoinput;
    [SerializeField]
    private GameObject m_HongbaoPanel;
    [SerializeField]
    private GameObject[] m_allHongbaoBtn = new GameObject[(int)eHongbaoBtntype.max];
    [SerializeField]
    private GameObject m_bgeffect;
    /// <summary>
    /// Order matches config switches 2, 3 and 4 as read in FenJieOrNot.
    /// </summary>
    EIsQuality[] quality = { EIsQuality.EIS_Normal, EIsQuality.EIS_Magical, EIsQuality.EIS_Rare };

	[SerializeField] private GameObject m_backContainerParent;
	[SerializeField] private GameObject m_backContainer;

	private IcBackContainerUI m_backContainerUI = null;

    private CIsObject m_pObj;

	[SerializeField] private GameObject m_itemInfoParent;
	[SerializeField] private GameObject m_itemInfo;

	public IcItemInfoUI m_pItemInfo = null;
    /// <summary>
    /// RGB 206, 176, 137 scaled to 0..1; the selected Hongbao channel label gets this colour.
    /// </summary>
    Color GodColor = new Color(206f / 255f, 176f / 255f, 137f / 255f);

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Get stores the index and hands it back through onClickIndex, so one handler can
                // serve all five buttons.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }

        // Requires at least four label entries; they are filled in tab order.
        m_allButtonLabels[0].text = Language.Get("TextAll");
        m_allButtonLabels[1].text = Language.Get("Hero_Equip");
        m_allButtonLabels[2].text = Language.Get("TextItem");
        m_allButtonLabels[3].text = Language.Get("TextMaterial");
    }

	private void TriggerButtonEvent(GameObject go, int iIndex)
	{
        // Only tab clicks restyle the row. The chosen tab gets the selected sprite, white text and
        // size 24, the others gray and size 22. The sprite null check also guards the label
        // access.
        if (iIndex < MAX_UP_BUTTON_NUM)
        {
            for (int i = 0; i < MAX_UP_BUTTON_NUM; i++)
            {
                if (m_allButtonSprites[i] != null)
                {
                    m_allButtonSprites[i].spriteName = ((i == iIndex) ? m_selBgSpriteName : m_norBgSpriteName);
                    m_allButtonLabels[i].color = ((i == iIndex) ? Color.white : Color.gray);
                    m_allButtonLabels[i].fontSize = ((i == iIndex) ? 24 : 22);
                }
            }
        }
        
        // Each tab branch resets the container before loading its filter. If the container was
        // never built, m_iGetType is left unchanged too.
        Button_Type eBt = (Button_Type)iIndex;
        if (eBt == Button_Type.EBT_All)
        {
            if (m_backContainerUI != null)
            {
                m_iGetType = 0;
                m_backContainerUI.ResteInfo();
                m_backContainerUI.UpdateBackPack(m_iGetType);
            }
        }
        else if (eBt == Button_Type.EBT_Equip)
        {
            if (m_backContainerUI != null)
            {
                m_iGetType = 1;
                //清空装备
                m_backContainerUI.ResteInfo();
                m_backContainerUI.UpdateBackPack(m_iGetType);
            }
        }
        else if (eBt == Button_Type.EBT_Props)
        {
            if (m_backContainerUI != null)
            {
                m_iGetType = 2;
                m_backContainerUI.ResteInfo();
                m_backContainerUI.UpdateBackPack(m_iGetType);
            }
        }
        else if (eBt == Button_Type.EBT_Material)
        {
            if (m_backContainerUI != null)
            {
                m_iGetType = 3;
                m_backContainerUI.ResteInfo();
                m_backContainerUI.UpdateBackPack(m_iGetType);
            }
        }
        else if (eBt == Button_Type.EBT_Close)
        {
            // The window deletion is requested first, and then FenJieOrNot decides whether to
            // break items down.
            IcCommonUIManager.Instance.DeleteWindow("backpackpanel", true);
            FenJieOrNot();
        }
    }

    /// <summary>
    /// 背包关闭的时候，当自动战斗开启时
    /// 按分解设置分解对应品质的物品
    /// </summary>
    void FenJieOrNot()
    {
        //当自动战斗没有开启(不会操作)
        if (!CGameWorld.MainRole().m_bAutoFightGaoJi) return;
        //当不分解
        bool bIsGiveItem = IcSystemConfig.GiveItemGet(1);
        // Switch 1 is the master toggle; when it is off, the quality switches are never read.
        if (!bIsGiveItem) return;
        //分解等级
        int iLevel = -1;
        // Each enabled quality adds bit 1 << (int)quality[i]. The value -1 means none enabled, so
        // the first match replaces it rather than being ORed into -1, which already has every bit
        // set.
        for (int i = 0; i < 3; i++)
        {
            if (IcSystemConfig.GiveItemGet(i + 2))
            {
                if (iLevel == -1)
                {
                    iLevel = 1 << (int)quality[i];
                }
                else
                {
                    iLevel |= 1 << (int)quality[i];
                }
            }
        }
        //说明都是关的
        if (iLevel == -1) return;
        CGameWorld.GetItemManager().OneBtnFenJieItem(iLevel);
    }
	// Use this for initialization
	void Start()
    {
		// InitTriggers builds the container before it selects tab 0, so that first selection
		// actually loads data.
		InitButtons();
        InitLabaBtn();
        InitHongbaoBtn();
        InitTriggers();
        SetLanguage();
	}
 
    void SetLanguage()
    {
        // Depends on these named child objects existing; a missing one makes the GetComponent call
        // throw.
        m_labaInput.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("PleaseEnterTheContent");
        m_LabaPlane.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("TipsMaxCanInput");
        m_SendBtn.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextSend");
    }

    void InitTriggers()
    {
        InitBackContainer();

        // Acts as a click on tab 0, so the window opens on the all filter with the first tab
        // highlighted; nothing happens if that button is unassigned.
        int iIndex = 0;
        GameObject go = m_allButtons[iIndex];
        if (go != null)
        {
            TriggerButtonEvent(go, iIndex);
        }
    }

    /// <summary>
    /// Forces the equip filter (1) without restyling the tabs.
    /// </summary>
    public void ResetEquipContainer()
    {
        m_iGetType = 1;
        if (m_backContainerUI != null)
        {
            m_backContainerUI.ResteInfo();
            m_backContainerUI.UpdateBackPack(m_iGetType);
        }
    }
    private void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
        UIEventListener.Get(m_SendBtn).onClick -= SendClick;
        UIEventListener.Get(m_LabaCloseBtn).onClick -= CloseClick;
    }
    void OnEnable()
    {
        // Unity calls OnEnable before Start on first activation, so this first UpdateInfo finds no
        // container and does nothing; Start then loads tab 0.
        IcCommonUIManager.Instance.BackPackPanelManage = this;
        IcCommonUIManager.Instance.OnSlotSelected += OnItemSelected;
        IcCommonUIManager.Instance.m_itemInfoRole = CGameWorld.MainRole();
        IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
        ShowLabaPlane(false);
        ShowHongbaoPlane(false);
        UpdateInfo();
    }
    void OnDisable()
    {
        IcCommonUIManager.Instance.BackPackPanelManage = null;
        IcCommonUIManager.Instance.OnSlotSelected -= OnItemSelected;
        IcCommonUIManager.Instance.m_itemInfoRole = null;
    }
    void UpdateInfo()
    {
        if (m_backContainerUI != null)
        {
            m_backContainerUI.ResteInfo();
            m_backContainerUI.UpdateBackPack(m_iGetType);
        }
    }

    /// <summary>
    /// 显示拉霸面板
    /// </summary>
    /// <param name="bShow"></param>
    public void ShowLabaPlane(bool bShow, int iold = 0)
    {
        // The input is cleared only when showing. m_iold is set on every call, so hiding with the
        // default argument resets it to 0.
        m_LabaPlane.SetActive(bShow);
        if (bShow)
        {
            m_labaInput.value = string.Empty;
        }
        this.m_iold = iold;
    }
    /// <summary>
    /// 喇叭界面按钮事件注册
    /// </summary>
    void InitLabaBtn()
    {
        UIEventListener.Get(m_SendBtn).onClick += SendClick;
        UIEventListener.Get(m_LabaCloseBtn).onClick += CloseClick;
    }
    /// <summary>
    /// 发送喇叭消息
    /// </summary>
    /// <param name="go"></param>
    void SendClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Checks run in this order: empty text, server-encoded length over 98, forbidden content,
        // then ParseText. When ParseText returns true it takes the text, and no packet is sent.
        string strContent = m_labaInput.value;
        if (string.IsNullOrEmpty(strContent))
        {
            IcMessageQueue.PushMessage(Language.Get("Text_ChatContentCantBeNull"));
            return;
        }
        int iLen = CUtil.GetServerEncodingLength(strContent);
        const int iMaxChatWorldLen = 98;
        if (iLen > iMaxChatWorldLen)
        {
            IcMessageQueue.PushMessage("超出最大限制");
            return;
        }

        if (!CForbidChat.CheckForbidChat(strContent))
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("TextChatForbitContent")));
            return;
        }

        if (CGameWorld.GetGameHandler().ParseText(strContent))
        {
            return;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            // Packet layout is a command short, a sub-command byte, an int from m_iold, a short 1,
            // then the text. After sending, a wait of type EWaitTypeUseItem is started.
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CMD.CG_CMD_OTHER);
                pPacket.WriteByte((sbyte)TO_CMD.TO_CMD_WORLD_CHAT);
                pPacket.WriteInt(this.m_iold);//itemoid
                pPacket.WriteShort(1);//类型为拉霸
                pPacket.WriteString(strContent);
                pNet.Send(pPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem, null);     //等待框
            }
        }
    }
    /// <summary>
    /// 关闭按钮点击
    /// </summary>
    /// <param name="go"></param>
    void CloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        ShowLabaPlane(false);
    }

    /// <summary>
    /// 注册红包界面按钮
    /// </summary>
    void InitHongbaoBtn()
    {
        for (int i = 0; i < (int)eHongbaoBtntype.max; i++)
        {
            // Requires all five entries to be assigned; each index comes back to HongbaoBtnClick.
            UIEventListener.Get(m_allHongbaoBtn[i], i).onClickIndex += HongbaoBtnClick;
        }
    }
    /// <summary>
    /// 红包界面
    /// </summary>
    /// <param name="bShow"></param>
    public void ShowHongbaoPlane(bool bShow, int iold = 0)
    {
        m_HongbaoPanel.SetActive(bShow);
        if (bShow)
        {
            // Showing resets the message text and selects the world channel through a direct call
            // for button 0.
            m_hongbaoinput.value = "我发了红包，大家快来抢";
            HongbaoBtnClick(m_allHongbaoBtn[0], 0);
        }
    }
    /// <summary>
    /// 按钮注册事件
    /// </summary>
    /// <param name="go"></param>
    void HongbaoBtnClick(GameObject go, int index)
    {
        // Rejects null buttons and negative indices.
        if (go == null || index < 0 || index > (int)eHongbaoBtntype.max)
        {
            return;
        }

        eHongbaoBtntype eBt = (eHongbaoBtntype)index;
        switch (eBt)
        {
            // Channel buttons store their index (0 world, 1 guild) in m_hongbaoSendChannel and
            // move the highlight. Guild requires m_iGuildId > 0; otherwise a message is shown and
            // the selection is unchanged.
            case eHongbaoBtntype.worldChat:
                SetbgeffectPositon(index);
                IcCommonUIManager.Instance.m_hongbaoSendChannel = index;
                break;
            case eHongbaoBtntype.guildChat:
                if (CGameWorld.MainRole().m_iGuildId <= 0)
                {
                    IcMessageQueue.PushMessage("你还没有加入公会");
                    return;
                }
                SetbgeffectPositon(index);
                IcCommonUIManager.Instance.m_hongbaoSendChannel = index;
                break;
            case eHongbaoBtntype.cancle:
            case eHongbaoBtntype.close:
                ShowHongbaoPlane(false);
                break;
            // If an object is selected, it is queued with the input text. The window-closing calls
            // and the opening of citychat run even when nothing is selected.
            case eHongbaoBtntype.send:
                if (m_pObj != null)
                {
                    CGameWorld.GetUIManager().GetSendChatData().AddData(m_pObj);
                    CGameWorld.GetRoleManager().m_HongbaoSendStr = m_hongbaoinput.value;
                }
                IcCommonUIManager.Instance.CloseItemInfo();
                IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                IcCommonUIManager.Instance.OpenWindow("citychat");
                break;
        }
    }
    void SetbgeffectPositon(int index)
    {
        // Reparents the effect under the chosen button and zeroes its local position. Only the two
        // channel labels are recoloured: the chosen one gets GodColor and the other turns gray.
        m_bgeffect.transform.parent = m_allHongbaoBtn[index].transform;
        m_bgeffect.transform.localPosition = Vector3.zero;

        m_allHongbaoBtn[index].GetComponent<UILabel>().color = GodColor;
        if (index == 0)
        {
            m_allHongbaoBtn[1].GetComponent<UILabel>().color = Color.gray;
        }
        else
        {
            m_allHongbaoBtn[0].GetComponent<UILabel>().color = Color.gray;
        }
    }

	void InitBackContainer()
	{
		if(m_backContainerParent == null || m_backContainer == null)
		{
			return;
		}

		// Built once from Start under the parent and shifted to x = -256.
		GameObject backContainerGo = CUtil.AddChild(m_backContainerParent, m_backContainer, false);
		if(backContainerGo != null)
		{
            //item位置
			backContainerGo.transform.localPosition = new Vector3(-256, 0, 0);
            m_backContainerUI = backContainerGo.GetComponent<IcBackContainerUI>();
		}
	}

    /// <summary>
    /// Keeps the last selected CIsObject. Null or other payloads are ignored, so the previous
    /// selection stays.
    /// </summary>
    void OnItemSelected(GameObject go, object pObj)
    {
        if(pObj == null)
        {
            return;
        }

        CIsObject cObj = pObj as CIsObject;
        if(cObj == null)
        {
            return;
        }

        m_pObj = cObj;
    }

    public CIsObject GetSelObj()
    {
        return m_pObj;
    }
    /// <summary>
    /// item详细信息
    /// </summary>
    /// <param name="cObj"></param>
	public void UpdateItemInfo(CIsObject cObj)
	{
		// If the parent or prefab is missing, it returns before m_pObj is updated. A null object
		// hides the panel. The info prefab is built lazily on the first non-null object, after its
		// parent is emptied.
		if(m_itemInfoParent == null || m_itemInfo == null)
		{
			return;
		}

	    m_pObj = cObj;

		if(m_pObj == null)
		{
			if(m_pItemInfo != null)
			{
				m_pItemInfo.gameObject.SetActive(false);
			}
			return;
		}

		if(m_pItemInfo == null)
		{
			CUtil.DeleteAllChildren(m_itemInfoParent);
			GameObject itemInfoGo = CUtil.AddChild(m_itemInfoParent, m_itemInfo, false);

			if(itemInfoGo != null)
			{
				m_pItemInfo = itemInfoGo.GetComponent<IcItemInfoUI>();
			}
		}
		
		if(m_pItemInfo != null)
		{
			m_pItemInfo.gameObject.SetActive(true);
			m_pItemInfo.UpdateItemInfo(m_pObj);
		}
	}
}
