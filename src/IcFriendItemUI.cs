/*
 * Drives one row of the social panel's lists. UpdateFriendInfo clears every widget, fills the
 * shared labels from an IcFriendData, then switches on a mode index 0–3 to reveal that mode's
 * button and the matching m_diffObjs entry. Start binds the click handlers once. Those handlers
 * act on the m_Manage, m_data, m_index and m_iGuideIndex left by the last UpdateFriendInfo call,
 * so one row can be reused for another entry or mode. Button handlers send requests through the
 * shared sociality data, and a click on the icon asks the login connection for that player's
 * equipment view.
 */
using UnityEngine;

public class IcFriendItemUI : MonoBehaviour
{
    const int MAX_FRIEND_COUNT = 3;

    /// <summary>
    /// Filled at Start with the localized texts for keys FriendText_0, FriendText_1 and
    /// FriendText_2, one per slot, so the array needs all three entries assigned.
    /// </summary>
    [SerializeField]
    private UILabel[] m_ilanagueLabs = new UILabel[MAX_FRIEND_COUNT];
    /// <summary>
    /// One object per mode index 0–3. ClearShare hides all four and UpdateFriendInfo then shows
    /// only the one for its index.
    /// </summary>
    [SerializeField]
    private GameObject[] m_diffObjs = new GameObject[4];    

    [SerializeField]
    private GameObject m_removeBlackListButton = null;
    IcSocialityPanelManage m_Manage;
    IcFriendData m_data = null;
    [SerializeField]
    UISprite m_friendIcon;
    [SerializeField]
    UILabel m_friendName;
    [SerializeField]
    UILabel m_friendLvl;
    [SerializeField]
    UILabel m_friendFight;
    [SerializeField]
    UILabel m_friendState;
    [SerializeField]
    UILabel m_friendYouhaodu;
    [SerializeField]
    UILabel m_guildName;
    [SerializeField]
    UISprite m_bgSprite;

    [SerializeField]
    private GameObject m_SendTiLi;//赠送好友体力
    [SerializeField]
    private GameObject m_HaseSendTiLi;//已经赠送好友体力

    [SerializeField]
    private GameObject m_shouli;//好友

    [SerializeField]
    private GameObject m_SendQingQiu;//发送好友请求
    [SerializeField]
    private GameObject m_HaseSendQingQiu;//已经发送好友请求
    [SerializeField]
    private GameObject m_JiaoLiu;

    [SerializeField]
    private GameObject m_AgreeForFriend;//同意好友请求

    /// <summary>
    /// Mode set by UpdateFriendInfo; the JiaoLiu click only does anything while it is 0.
    /// </summary>
    int m_index = 0;

    /// <summary>
    /// Stays -1 unless UpdateFriendInfo passes another value. TriggerButtonInvite records the
    /// add-friend guide step only when it is 0.
    /// </summary>
    int m_iGuideIndex = -1;

    /// <summary>
    /// Copy of the shown entry's name. IconClick uses it both to refuse looking at oneself and as
    /// the name written into the lookup packet.
    /// </summary>
    string m_StrName = string.Empty;

    // Use this for initialization
    void Start()
    {
        // Handlers are bound once here; everything they read is supplied by later UpdateFriendInfo
        // calls.
        InitButtons();
        InitLabs();
    }

    void InitLabs()
    {
        for (int i = 0; i < MAX_FRIEND_COUNT; ++i)
        {
            m_ilanagueLabs[i].text = Language.Get("FriendText_" + i);
        }
    }

    void InitButtons()
    {
        // If any of these four objects is missing, no handler at all is bound and the problem is
        // only logged.
        if (null == m_HaseSendTiLi || null == m_SendQingQiu || null == m_shouli || null == m_JiaoLiu)
        {
            IcLog.LogError("IcFriendItemUi same GameObj is null");
            return;
        }

        // These assignments replace any handler already on each listener, whereas the icon handler
        // below is appended with +=.
        UIEventListener.Get(m_JiaoLiu).onClick = TriggerJiaoLiuButton;
        UIEventListener.Get(m_SendTiLi).onClick = TriggerFriendSendButton;
        UIEventListener.Get(m_SendQingQiu).onClick = TriggerButtonInvite;
        UIEventListener.Get(m_shouli).onClick = TriggerButtonGetTiLi;
        UIEventListener.Get(m_AgreeForFriend).onClick = TriggerButtonAgreefriend;
        if(m_removeBlackListButton != null)
        {
            UIEventListener.Get(m_removeBlackListButton).onClick = RemoveBlackList;
        }
        UIEventListener.Get(m_friendIcon.gameObject).onClick += IconClick;
    }

    //设置好友头像
    string FriendIcon
    {
        set
        {
            if (m_friendIcon != null)
            {
                // Sprite names are the entry's m_iType as text, so type 3 selects sprite "3". The
                // scale is reset to one after the swap.
                m_friendIcon.spriteName = value;
                m_friendIcon.cachedTransform.localScale = Vector3.one;
            }
        }
    }
    //好友名
    string FriendName
    {
        set
        {
            if (m_friendName != null)
            {
                m_friendName.text = value;
            }
        }
    }
    //好友等级
    string FriendLvl
    {
        set
        {
            if (m_friendLvl != null)
            {
                m_friendLvl.text = value;
            }
        }
    }
    //好友战力
    string FriendFight
    {
        set
        {
            if (m_friendFight != null)
            {
                m_friendFight.text = value;
            }
        }
    }
    //玩家当前状态(上线,离线)
    string FriendState
    {
        set
        {
            if (m_friendState != null)
            {
                m_friendState.text = value;
            }
        }
    }
    //好友度
    string FriendYouhaodu
    {
        set
        {
            if (m_friendYouhaodu != null)
            {
                m_friendYouhaodu.text = value;
            }
        }
    }
    //工会名字
    string GuildName
    {
        set
        {
            if (m_guildName != null)
            {
                m_guildName.text = value;
            }
        }
    }

    Color BgSprite
    {
        set
        {
            if (m_bgSprite != null)
            {
                m_bgSprite.color = value;
            }
        }
    }

    //清空显示
    void ClearShare()
    {
        // Both references are dropped, so handlers that test m_data, such as TriggerButtonInvite
        // and RemoveBlackList, send nothing until new data arrives.
        m_Manage = null;
        m_data = null;

        FriendIcon = string.Empty;
        FriendName = string.Empty;
        FriendLvl = string.Empty;
        FriendFight = string.Empty;
        FriendState = string.Empty;
        FriendYouhaodu = string.Empty;
        GuildName = string.Empty;

        // Walks the four mode slots and skips null entries.
        for (int i = 0; i < 4; ++i)
        {
            if (m_diffObjs[i] != null)
            {
                m_diffObjs[i].SetActive(false);
            }
        }
    }
    //更新显示内容
    public void UpdateShareInfo(IcSocialityPanelManage pManage, IcFriendData data)
    {
        // Manager and data are stored even when data is null. The labels are then left as they
        // were, which after ClearAll means empty.
        m_Manage = pManage;
        m_data = data;
        if (data != null)
        {
            FriendIcon = data.m_iType.ToString();
            FriendLvl = data.m_iLevel.ToString();
            FriendFight = data.m_iZhanLi.ToString();
            // The fight label ends as the localized ZhanLi text, a colon and the number, for
            // example label:1234.
            FriendFight = string.Format("{0}:{1}", Language.Get("ZhanLi"), data.m_iZhanLi);
            // An m_iLine of 0 shows the offline text in gray. Any other value counts as online and
            // is shown in white.
            if (data.m_iLine == 0)
            {
                FriendState = string.Format("{0}", Language.Get("TextOffLine"));
                m_friendState.color = Color.gray;
            }
            else
            {
                FriendState = string.Format("{0}", Language.Get("TextOnLine"));
                m_friendState.color = Color.white;
            }
            
            FriendYouhaodu = string.Format("{0}:{1}", Language.Get("Text_FriendPoint"), data.m_youhaodu);
            FriendName = data.m_strName;

            m_StrName = data.m_strName;
            // A null or empty guild name falls back to the TextNoAddGuild text.
            GuildName = string.IsNullOrEmpty(data.m_strGuildName) ? Language.Get("TextNoAddGuild") : data.m_strGuildName;
        }
    }

    //和好友交流 
    void TriggerJiaoLiuButton(GameObject go)
    {
        // Only rows in mode 0 open the info view, passing this row along with its data.
        if(m_index == 0)
        {
            m_Manage.ShowFriendInfoUi(m_data,this);
        }
    }

    //清空好友显示
    void ClearFriend()
    {
        m_SendTiLi.SetActive(false);
        m_HaseSendTiLi.SetActive(false);
    }

    //更新好友显示内容
    void UpdateFriend()
    {
        if (m_data == null)
        {
            return;
        }
    }
    //请求赠送好友体力
    void TriggerFriendSendButton(GameObject go)
    {

    }
    //请求领取好友体力    
    void TriggerButtonGetTiLi(GameObject go)
    {
    }

    //清空选择好友显示内容
    void ClearSelectFriend()
    {
        m_SendQingQiu.SetActive(false);
        m_HaseSendQingQiu.SetActive(false);
    }
    //更新选择好友显示内容
    void UpdateSelectFriend()
    {
        if (m_data == null)
        {
            return;
        }
        m_SendQingQiu.SetActive(true);
    }

    //发送好友请求
    public void TriggerButtonInvite(GameObject go)
    {
        // Guide progress is recorded before the limit check, so it is kept even when the request
        // is refused.
        if(m_iGuideIndex == 0)
        {
            CGameWorld.GetUIDataManager().SetNewGuideKeyId(EFunctionGuideType.EFT_AddFriend);
        }

        // Counts entries for which IsState(2) is false. At 50 or more, a limit tip is queued and
        // no request is sent.
        int iAllFriendCount = CGameWorld.GetSocialityData().GetFriendCount(true);
        if (iAllFriendCount >= 50)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
            return;
        }
        if (m_data != null)
        {
            // After sending by id, the send button is swapped for the sent marker at once, without
            // waiting for a server reply.
            CGameWorld.GetSocialityData().SendQingQiuAdd(m_data.m_iDataId, string.Empty);
            m_SendQingQiu.SetActive(false);
            m_HaseSendQingQiu.SetActive(true);
        }
    }

    //清空体力请求
    void ClearAddTiLi()
    {
        m_AgreeForFriend.SetActive(false);
    }
    //更新体力请求
    void UpdateTiLiInfo()
    {
        if (m_data == null)
        {
            return;
        }
        m_AgreeForFriend.SetActive(true);
    }
    //同意加好友
    void TriggerButtonAgreefriend(GameObject go)
    {
        if (m_data != null)
        {
            // Sends the agreeing reply for this entry's id; the row's own buttons are not changed
            // here.
            CGameWorld.GetSocialityData().SendQingQiuReplay(m_data.m_iDataId, true);
        }
    }
    //清空所有显示
    void ClearAll()
    {
        ClearShare();
        ClearFriend();
        ClearSelectFriend();
        ClearAddTiLi();
    }

    //界面更新
    public void UpdateFriendInfo(IcSocialityPanelManage pManage,IcFriendData data,int index,int iGuideIndex)
    {
        // Clearing first resets the labels and hides the four m_diffObjs and the buttons that
        // modes 0–2 turn on, so a reused row starts blank.
        ClearAll();
        this.m_index = index;
        m_iGuideIndex = iGuideIndex;
        UpdateShareInfo(pManage, data);
        // Example: index 1 with data shows the send-request button, then m_diffObjs[1]. Any index
        // outside 0–3 returns before an m_diffObjs entry is shown.
        switch (index)
        {
            case 0:
                {
                    UpdateFriend();
                }
                break;
            case 1:
                {
                    UpdateSelectFriend();
                }
                break;
            case 2:
                {
                    UpdateTiLiInfo();
                }
                break;
            case 3:
                {
                    if(m_removeBlackListButton != null)
                    {
                        m_removeBlackListButton.SetActive(true);
                    }
                }
                break;
            default: return;
        }
        m_diffObjs[index].SetActive(true);
    }
    //移除黑名单
    void RemoveBlackList(GameObject go)
    {
        if(m_data == null)
        {
            return;
        }
        // Sends the removal form of SendBlackFriend with the entry's name and id. The local list
        // changes only when the server's reply is handled by the sociality data.
        CGameWorld.GetSocialityData().SendBlackFriend(m_data.m_strName,m_data.m_iDataId,false);
    }
    /// <summary>
    /// 新手指引加好友
    /// </summary>
    public void GuideAddFriend()
    {
        if(m_SendQingQiu == null)
        {
            return;
        }
        // Attaches a guide component to the send-request button, sets it to the add-friend guide
        // with key 2, and initialises it.
        IcFunctionGuideUI pGuideUI = m_SendQingQiu.AddComponent<IcFunctionGuideUI>();
        if(pGuideUI != null)
        {
            pGuideUI.m_type = EFunctionGuideType.EFT_AddFriend;
            pGuideUI.m_keyId = 2;
            pGuideUI.Init();
        }
    }

    #region 查看好友
    //查看好友信息
    void IconClick(GameObject go)
    {
        if(go == null)
        {
            return;
        }
        // BOpenMain is cleared before the self check, so it stays cleared even when the lookup is
        // refused.
        IcCommonUIManager.Instance.BOpenMain = false;
        // Your own row is detected by comparing its name with the main role's name. A match queues
        // a tip and sends nothing.
        if(CGameWorld.MainRole().GetName() == m_StrName)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildMemberCanNotOperToOwn"));
            return;
        }
        // Level and ZhanLi are stored in static IcRoleEquipModel fields, with bSetInDb false,
        // before the request goes out.
        IcRoleEquipModel.m_ilvl = m_data.m_iLevel;
        IcRoleEquipModel.m_iZhanli = m_data.m_iZhanLi;
        IcRoleEquipModel.bSetInDb = false;

        if(!string.IsNullOrEmpty(m_StrName))
        {            
            {//查看玩家阵容，改用1102命令
                CNet kNet = CGameWorld.GetApp().LoginNet;
                if ( kNet != null)
                {
                    // Packet layout is the c2l_even command as a short, the
                    // CSL_EVENT_PAIHANG_EQUIPBOX event as a byte, then the player name. A wait of
                    // type EWaitTypeLookPlayer starts once the packet is sent.
                    CG_CmdPacket kCmd = kNet.BeginWrite();
                    if ( kCmd != null)
                    {
                        kCmd.WriteShort(CmdDefine.c2l_even);
                        kCmd.WriteByte(CmdDefine.CSL_EVENT_PAIHANG_EQUIPBOX);
                        kCmd.WriteString(m_StrName);
                        kNet.Send(kCmd);
                        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer);
                    }
                }
            }
        }
    }
    #endregion
}
