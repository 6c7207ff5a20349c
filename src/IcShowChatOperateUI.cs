/*
 * Popup of actions on another player chosen from chat. SetInfo stores the player's id, name and
 * faction plus the chat manager, then enables or disables the friend, guild and blacklist buttons.
 * Start wires the nine action buttons and the two buttons of the duration box, and shows the GM
 * section only when GMPower is positive. Each action either sends a request, opens another window
 * or, for BT_JinYan and BT_FenHao, opens the duration box, whose confirm button sends the command
 * with the typed number. Several actions hide the popup when they finish.
 */
using UnityEngine;
using System;

public class IcShowChatOperateUI : MonoBehaviour
{
    /// <summary>
    /// Each value equals the button's index in m_allButtons and the click index passed to
    /// TriggerButtonEvent.
    /// </summary>
    enum Button_type
    {
        BT_AddFriend   = 0,
        BT_Look        = 1,
        BT_Chat        = 2,
        BT_Guild       = 3,
        BT_AddBackList = 4,
        BT_YouJi       = 5,
        BT_JinYan       = 6,
        BT_TiRen       = 7,
        BT_FenHao       = 8,
        BT_Max_Num,
    }

    /// <summary>
    /// Length of both button arrays; InitButtons and OnDestroy loop to the literal 9, which matches
    /// it.
    /// </summary>
    private const int MAX_BUTTON_NUM = 9;

    [SerializeField]
    private UIAtlas m_shareUIAtlas;
    [SerializeField]
    private UIAtlas m_koShareUIAtlas;
    /// <summary>
    /// Both arrays are indexed by Button_type. Disabling a collider makes its button unclickable
    /// alongside the sprite change.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private BoxCollider[] m_allColliders = new BoxCollider[MAX_BUTTON_NUM];
    
	[SerializeField]
    private GameObject m_GMteQuanList;
    /// <summary>
    /// Index 0 confirms the duration box, and any other index closes it.
    /// </summary>
    [SerializeField]
    private GameObject[] m_TimeButton = new GameObject[2];
    [SerializeField]
    private GameObject m_TimeObj;
    [SerializeField]
    private UIInput m_input;
    /// <summary>
    /// Pending GM action, -1 until a GM button is pressed. BT_JinYan sets 0, BT_TiRen 1 and
    /// BT_FenHao 2; GMquanXian compares it with GMpanduan values.
    /// </summary>
    private int m_GMquanxian = -1;

    private IcChatUIManager m_chatManager;
    private int m_id;
    private string m_strName;
    private int m_iPhyle;

    void Awake()
    {
	    if(m_shareUIAtlas != null)
	    {
	        CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
	    }

        if (m_koShareUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_koShareUIAtlas);
        }
    }

    void Start()
    {
        InitButtons();
		
		GMinit();
    }

    void InitButtons()
    {
        for(int i = 0; i < 9; i++)
        {
            if(m_allButtons[i] != null)
            {
                // The array index travels with each click, and TriggerButtonEvent casts it back to
                // Button_type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
        for (int i = 0; i < m_TimeButton.Length; i++)
        {
            if (m_TimeButton[i] != null)
            {
                UIEventListener.Get(m_TimeButton[i], i).onClickIndex += GMquanXian;
            }
        }
    }

    void GMinit()
    {
		if(CGameWorld.GetApp().GMPower > 0)
		{
			m_GMteQuanList.SetActive(true);
		}
		else
		{
            m_GMteQuanList.SetActive(false);
		}
    }

    void OnDestroy()
    {
        for(int i = 0; i < 9; i++)
        {
            if(m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        Button_type btType = (Button_type)iIndex;
        switch(btType)
        {
            case Button_type.BT_AddFriend:
                TriggerAddButton(go);
                break;
            case Button_type.BT_Look:
                TriggerCheckButton(go);
                break;
            case Button_type.BT_Chat:
                TriggerChatButton(go);
                break;
            case Button_type.BT_Guild:
				CGameWorld.GetGuildDataManage().LookYaoQingAddGuild(m_strName);
                OnTriggerCloseButton(null);
                break;
            case Button_type.BT_AddBackList:
                // A name already in the friend list cannot be blacklisted, and a count of 10 or
                // more from GetFriendCount(false) also refuses before the request is sent.
                if (IsHistoryFriend(m_strName))
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_CantPingBiFriend"));                    
                    return;
                }
                int friendCount = CGameWorld.GetSocialityData().GetFriendCount(false);
                if (friendCount >= 10)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextFriendBlackLimit"));
                    return;
                }            
                CGameWorld.GetSocialityData().SendBlackFriend(m_strName, m_id, true);
                OnTriggerCloseButton(null);
                break;

            case Button_type.BT_YouJi:
                // Requires level 30. It then sets consignment state 1 and the name on the common
                // UI manager, closes citychat and opens ConsignmentineUI.
                if (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 30)
                {
                    IcMessageQueue.PushMessage(Language.Get("TipsJiaoYiHangLv"));
                    return;
                }
                IcCommonUIManager.Instance.m_consignmentlineState = 1;
                IcCommonUIManager.Instance.m_NameOfConsignment = m_strName;
                IcCommonUIManager.Instance.DeleteWindow("citychat", true);
                IcCommonUIManager.Instance.OpenWindow("ConsignmentineUI", false, true);
                break;
			// BT_JinYan and BT_FenHao only open the duration box and record the pending action;
			// BT_TiRen sends its command immediately with no duration.
			case Button_type.BT_JinYan:
				m_TimeObj.SetActive(true);
                m_GMquanxian = 0;
                break;
            case Button_type.BT_TiRen:
                m_GMquanxian = 1;
                SetTiRen();
                break;
            case Button_type.BT_FenHao:
                m_TimeObj.SetActive(true);
                m_GMquanxian = 2;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Index 0 sends the command matching the pending action, and either index closes the duration
    /// box.
    /// </summary>
    void GMquanXian(GameObject go, int iIndex)
    {
        if (iIndex == 0)
        {
            if (m_GMquanxian == (int)GMpanduan.GM_JINYAN)
            {
                SetJinYan();
            }
            else if (m_GMquanxian == (int)GMpanduan.GM_FENHAO)
            {
                SetFenHao();
            }
            m_TimeObj.SetActive(false);
        }
        else
        {
            m_TimeObj.SetActive(false);
        }
    }
    void SetJinYan()
    {
        CNet net = (CGameWorld.GetApp().LoginNet);
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2l_gm_command);
                packet.WriteShort(CmdDefine.GM_COMMAND_CHAT_FORBID_ROLENAME);
                packet.WriteString(m_strName);
                // The typed value is multiplied by 1000 for the chat-forbid command, so 60 becomes
                // 60000. Int32.Parse throws on empty or non-numeric input.
                packet.WriteInt(Int32.Parse(m_input.value) * 1000);
                net.Send(packet);
            }
        }
    }
    void SetTiRen()
    {
        CNet net = (CGameWorld.GetApp().LoginNet);
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2l_gm_command);
                packet.WriteShort(CmdDefine.GM_COMMAND_PLAYER_KICK_OFFLINE_NAME);
                packet.WriteString(m_strName);
                net.Send(packet);
            }
        }
    }
    void SetFenHao()
    {
        CNet net = (CGameWorld.GetApp().LoginNet);
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2l_gm_command);
                packet.WriteShort(CmdDefine.GM_COMMAND_ROLENAME_BLOCK);
                packet.WriteString(m_strName);
                // The block command sends the typed value without scaling.
                packet.WriteInt(Int32.Parse(m_input.value));
                net.Send(packet);
            }
        }
    }
    /// <summary>
    /// True for any entry found by name, whatever its state, so a blacklisted name also counts as a
    /// friend here.
    /// </summary>
    private bool IsHistoryFriend(string szName)
    {
        IcFriendData ifriend = CGameWorld.GetSocialityData().FindFriendByName(szName);
        if (ifriend == null)
        {
            return false;
        }
        return true;
    }

    private bool IsHistoryBlack(string szName)
    {
        IcFriendData ifriend = CGameWorld.GetSocialityData().FindFriendByName(szName);
        if (ifriend != null)
        {
            if (ifriend.m_iState == CmdDefine.FRIEND_BLACK)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Refreshes button states for the current target. Everything is skipped when m_shareUIAtlas is
    /// unset.
    /// </summary>
    void InitButtonInfo()
    {
        if (m_shareUIAtlas == null)
        {
            return;
        }
        SetFriendButton();
        SetGuildButton();
        SetPinBiButton();
    }

    void SetFriendButton()
    {
        bool bCanUse = true;
        GameObject button = m_allButtons[(int)Button_type.BT_AddFriend];
        if (null == button)
        {
            return;
        }
        // The button is usable only for a player of the same faction who is not already listed.
        // SetSpritesAtlas receives the inverse of that usability.
        int iPhyle = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP);
        if (m_iPhyle != iPhyle)
        {
            bCanUse = false;
        }
        else
        {
            bCanUse = !IsHistoryFriend(m_strName);
        }
        CGameWorld.GetUIDataManager().SetSpritesAtlas(button, !bCanUse);
        m_allColliders[(int)Button_type.BT_AddFriend].enabled = bCanUse;
    }

    void SetGuildButton()
    {
        GameObject button = m_allButtons[(int)Button_type.BT_Guild];

        // Usable only inside a guild (id above 0) and with the Head_Of_Team or Herald post; every
        // other case disables it.
        int iGuildId = CGameWorld.MainRole().m_iGuildId;
        if (iGuildId > 0)
        {
            if (CGameWorld.MainRole().m_iGuildZhiWei == (int)EGuildFighting.Head_Of_Team||
                CGameWorld.MainRole().m_iGuildZhiWei == (int)EGuildFighting.Herald)
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(button, false);
                m_allColliders[(int)Button_type.BT_Guild].enabled = true;
            }
            else
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(button, true);
                m_allColliders[(int)Button_type.BT_Guild].enabled = false;
            }
        }
        else
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(button, true);
            m_allColliders[(int)Button_type.BT_Guild].enabled = false;
        }
    }

    void SetPinBiButton()
    {
        // Usable unless the name is already stored with the FRIEND_BLACK state.
        bool bCanUse = (!IsHistoryBlack(m_strName) ? true : false);
        GameObject button = m_allButtons[(int)Button_type.BT_AddBackList];
        if (button == null)
        {
            return;
        }
        CGameWorld.GetUIDataManager().SetSpritesAtlas(button, !bCanUse);
        m_allColliders[(int)Button_type.BT_AddBackList].enabled = bCanUse;
    }

    /// <summary>
    /// Requests the named player's equipment on the login connection and starts the LookPlayer
    /// wait. The popup is hidden even when no connection exists.
    /// </summary>
    void TriggerCheckButton(GameObject go)
    {
        IcCommonUIManager.Instance.BOpenMain = false;
        CNet net = (CGameWorld.GetApp().LoginNet);
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2l_even);
                packet.WriteByte(CmdDefine.CSL_EVENT_PAIHANG_EQUIPBOX);
                packet.WriteString(m_strName);
                net.Send(packet);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer);
            }
        }
        OnTriggerCloseButton(null);
    }

    void TriggerAddButton(GameObject go)
    {
        // Level below 10 blocks the request, and a count of 50 or more from GetFriendCount(true)
        // reports the list as full.
        if (CGameWorld.MainRole().GetLevel() < 10)
        {
            IcMessageQueue.PushMessage("等级不足");
            return;
        }

        int friendCount = CGameWorld.GetSocialityData().GetFriendCount(true);
        if (friendCount >= 50)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
            return;
        }
        CGameWorld.GetSocialityData().SendQingQiuAdd(m_id, string.Empty);
        OnTriggerCloseButton(null);
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatApplyForFriend"), string.Format("[00ffff]{0}[-]", m_strName)));
    }

    void TriggerChatButton(GameObject go)
    {
        // A target faction of 0 skips the faction check; otherwise both factions must match.
        int iPhyle = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP);
        if (0 != m_iPhyle && iPhyle != m_iPhyle)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_CantUsePrivateChat"));
            return;
        }

        if (m_chatManager != null)
        {
            // The private-chat name and destination are set before InitTriggers, which runs only
            // when a chat manager was given.
            CGameWorld.GetUIDataManager().PrivateRoleName = m_strName;
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChatPrivate;
            m_chatManager.InitTriggers();
        }
        OnTriggerCloseButton(null);
    }

    void OnTriggerCloseButton(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Call this on every target change. InitButtonInfo reads the fields set just above, so they
    /// must be assigned first.
    /// </summary>
    public void SetInfo(IcChatUIManager manager, int iDataId, string iStrName, int iPhyle)
    {
        m_chatManager = manager;
        m_id = iDataId;
        m_strName = iStrName;
        m_iPhyle = iPhyle;
        InitButtonInfo();
    }
}
