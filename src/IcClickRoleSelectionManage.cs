/*
 * A popup of action buttons for one selected role. Start takes the role from the common UI
 * manager, tweens four buttons out to the corners of a square, and dims the add-friend and block
 * buttons based on friend records and levels. Each handler acts on SelectRole: it sends a network
 * packet, updates the friend data, copies the name, or opens a private chat, and then usually
 * destroys the popup. Instance is set in Start, and SelectRole must be set before any handler
 * runs.
 */
using UnityEngine;


/// <summary>
/// 操作人物
/// </summary>
public class IcClickRoleSelectionManage : MonoBehaviour
{
    /// <summary>
    /// Set in Start to whichever popup started most recently.
    /// </summary>
    public static IcClickRoleSelectionManage Instance;
    [SerializeField]
    private GameObject m_addFriendButton;
    [SerializeField]
    private GameObject m_chatButton;
    [SerializeField]
    private GameObject m_checkEquipButton;
    [SerializeField]
    private GameObject m_copyNameButton;
    [SerializeField]
    private GameObject m_pingBiButton;
    [SerializeField]
    private GameObject m_teamButton;
    /// <summary>
    /// Duration in seconds of every button tween started by the setters below.
    /// </summary>
    float m_scaleTime = 0.2f;
    /// <summary>
    /// Write-only: assigning a position starts a tween of that button toward it over m_scaleTime. A
    /// button that isn't assigned is skipped.
    /// </summary>
    Vector3 AddFriendVector
    {
        set 
        {
            if(null != m_addFriendButton)
            {
                TweenPosition.Begin(m_addFriendButton, m_scaleTime, value);
            }
        }
    }
    Vector3 ChatVector
    {
        set 
        {
            if (null != m_chatButton)
            {
                TweenPosition.Begin(m_chatButton, m_scaleTime, value);
            }
        }
    }
    Vector3 CheckEquipVector
    {
        set 
        {
            if (null != m_checkEquipButton)
            {
                TweenPosition.Begin(m_checkEquipButton, m_scaleTime, value);
            }
        }
    }

    Vector3 CopyNameVector
    {
        set 
        {
            if (null != m_copyNameButton)
            {
                TweenPosition.Begin(m_copyNameButton, m_scaleTime, value);
            }
        }
    }
    Vector3 PingBiVector
    {
        set 
        {
            if (null != m_pingBiButton)
            {
                TweenPosition.Begin(m_pingBiButton, m_scaleTime, value);
            }
        }
    }
    Vector3 TeamVector
    {
        set 
        {
            if (null != m_teamButton)
            {
                TweenPosition.Begin(m_teamButton, m_scaleTime, value);
            }
        }
    }

    //选中的角色
    /// <summary>
    /// 选中的角色
    /// </summary>
    public IcRole SelectRole { get; set; }

    //关闭界面按钮
    /// <summary>
    /// 关闭界面按钮
    /// </summary>
    public void ClosePanel()
    {
        // Destroys the whole popup object, so each handler that calls this ends the popup.
        CUtil.Destroy (this.gameObject);
    }

    //查看装备按钮
    /// <summary>
    /// 查看装备按钮
    /// </summary>
    public void CheckEquip()
    {
        IcCommonUIManager.Instance.BOpenMain = true;
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            // The packet is laid out as command short, operation byte, then the role's data id.
            // WaitStart then begins waiting for the look-player reply.
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort((short)EGameCmd.MSG_PLAYUI_OP);
                packet.WriteByte((sbyte)EPlayOpType.EM_PlayOp_LookPlayer);
                packet.WriteInt(SelectRole.m_iDataId);
                net.Send(packet);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer, null);
            }
        }
        // This flag is set and the popup closes even when MapNet is null and nothing was sent.
        IcRoleEquipModel.bSetInDb = true;
        ClosePanel();
    }

    //复制名字按钮
    /// <summary>
    /// 复制名字按钮
    /// </summary>
    public void CopyName()
    {
        ClipBoardHelp.clipBoard = SelectRole.GetName ();
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatIsCopy"), SelectRole.GetName()));
        ClosePanel ();
    }

    //屏蔽按钮
    /// <summary>
    /// 屏蔽按钮
    /// </summary>
    public void PingBi()
    {
        // Block limit: at 10 or more entries counted by GetFriendCount(false), nothing is sent, a
        // limit message shows and the popup stays open.
        int friendCount = CGameWorld.GetSocialityData ().GetFriendCount (false);
        if (friendCount >= 10)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendBlackLimit"));
            return;
        }
        CGameWorld.GetSocialityData ().SendBlackFriend (SelectRole.GetName(), SelectRole.m_iDataId, true);
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatIsCopy"), SelectRole.GetName()));
        ClosePanel ();
    }

    //聊天按钮
    /// <summary>
    /// 聊天按钮
    /// </summary>
    public void SendChat()
    {
        if (SelectRole == null)
        {
            return;
        }

        // Unity defers Destroy until the end of the frame, so the SelectRole reads below still
        // work.
        ClosePanel();
        IcChatUIManager manager = IcCommonUIManager.Instance.ChatUIManage;
        // If the chat UI doesn't exist yet, the citychat window is opened and the private tab and
        // target name are stored for it to pick up. Otherwise the target is set directly and the
        // whisper action runs.
        if (manager == null)
        {
            IcCommonUIManager.Instance.OpenWindow("citychat",false,true);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChatPrivate;
            CGameWorld.GetUIDataManager().PrivateRoleName = SelectRole.GetName();
        }
        else
        {
            manager.targetName = SelectRole.GetName();
            manager.ButtonWhispleEvent();
        }
    }

    //组队按钮
    /// <summary>
    /// 组队按钮
    /// </summary>
    public void SendTeam()
    {
        if (SelectRole != null)
        {
            // A role in a different camp gets no invite, and the popup just closes.
            if (SelectRole.GetAttr((int)ERoleAttr.ERA_CAMP) != CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP))
            {
                ClosePanel();
                return;
            }
            // Team invites go over LoginNet, while the equipment view uses MapNet.
            CNet net = CGameWorld.GetApp().LoginNet;
            if (null != net)
            {
                CG_CmdPacket packet = net.BeginWrite ();
                packet.WriteShort ((short)EGameCmd.MSG_TEAM_REQUEST);
                packet.WriteByte ((sbyte)ETeamOpType.ETTOT_INVITE);
                packet.WriteInt (SelectRole.m_iDataId);
                net.Send (packet);
            }
        }
        ClosePanel ();
    }

    //添加好友按钮
    /// <summary>
    /// 添加好友按钮
    /// </summary>
    public void AddFriend()
    {
        // Normal friend limit: at 50 or more entries from GetFriendCount(true), no request is sent
        // and the popup stays open.
        int friendCount = CGameWorld.GetSocialityData ().GetFriendCount (true);
        if (friendCount >= 50)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
            return;
        }
        CGameWorld.GetSocialityData ().SendQingQiuAdd (SelectRole.m_iDataId, string.Empty);
        ClosePanel ();
        // Runs after ClosePanel; this is fine because the destroy is deferred to the end of the
        // frame.
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatApplyForFriend"), SelectRole.QualityName));
    }

    //是否为历史好友
    /// <summary>
    /// 是否为历史好友
    /// </summary>
    private void IsHistoryFriend(GameObject button)
    {
        IcFriendData data = CGameWorld.GetSocialityData().FindFriend (SelectRole.m_iDataId);
        // Dims the button to alpha 0.5 if a friend record already exists or if either role is
        // below level 10. For example, a selected role at level 9 dims it even with no record.
        // Only the alpha changes, so the button can still be clicked.
        if (null != data || SelectRole.GetAttr((int)ERoleAttr.ERA_LEVEL) < 10 || CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 10)
        {
            IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f);
        }
    }


    //是否为历史屏蔽者
    /// <summary>
    /// 是否为历史屏蔽者
    /// </summary>
    private void IsHistoryBlack(GameObject button)
    {
        // The block button is dimmed when a record exists with m_iState 2, or when there is no
        // record at all. It stays at full alpha only for records in other states.
        IcFriendData data = CGameWorld.GetSocialityData().FindFriend (SelectRole.m_iDataId);
        if (null != data)
        {
            if (data.m_iState == 2)
            {
                IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f);
            }
        }
        else
        {
            IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f);
        }
    }

	void Start () 
    {
        Instance = this;
        SelectRole = IcCommonUIManager.Instance.GetNPCRole();
        // Chat, team, add-friend and check-equip move to the four corners at ±85. The copy-name
        // and block buttons are not moved here.
        ChatVector = new Vector3 (85, 85, 0);
        TeamVector = new Vector3 (85, -85, 0);
        AddFriendVector = new Vector3 (-85, -85, 0);
        CheckEquipVector = new Vector3 (-85, 85, 0);
        // These checks must come after the SelectRole assignment above, because both of them read
        // it.
        if (null != m_addFriendButton)
        {
            IsHistoryFriend(m_addFriendButton);
        }
        if (null != m_pingBiButton)
        {
            IsHistoryBlack(m_pingBiButton);
        }
	}
}
