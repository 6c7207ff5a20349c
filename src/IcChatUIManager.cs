/*
 * Runs the chat window. Five channel buttons hide every chat panel, show one, and rebuild it from
 * that channel's list held by the shared chat UI data. Each frame, Update checks that data's
 * IsFinishSend flag and appends the newest log entry to the matching panel. The input box sends
 * through the game handler and keeps a send history that can be recalled. The private channel
 * moves the input box and record button to make room for the target name, and a mic button
 * switches between text input and the record button. Awake must load the lists before Start builds
 * the first panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IcChatUIManager : IcSwitchEffect
{
    /// <summary>
    /// The values are both the indices into m_allButtons (passed back through onClickIndex) and the
    /// cases TriggerButtonEvent switches on, so their order must match the button array. They are
    /// not the channel codes: world is 0, around 6, guild 1, private 3 and system 5 in
    /// CurrentChannel.
    /// </summary>
    private enum Button_Type
    {
        EBT_ShiJie,                 //世界
        EBT_ZhouWei,				//周围
        EBT_GongHui,                //工会
        EBT_SiLiao,                 //私聊
        EBT_XiTong,                 //系统
        EBT_MaxNum
    }

    /// <summary>
    /// Sizes both button arrays and bounds every loop over them, so it must equal the number of
    /// real buttons in Button_Type.
    /// </summary>
    private const int MAX_BUTTON_NUM = 5;       //最大按钮个数

    private const int MAX_UP_BUTTON_NUM = 5;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private UISprite[] m_allButtonSprites = new UISprite[MAX_BUTTON_NUM];
    [SerializeField]
    private string m_selBgSpriteName = string.Empty;
    [SerializeField]
    private string m_norBgSpriteName = string.Empty;

    /// <summary>
    /// Full input label width in non-private mode; in private mode the target name label's width is
    /// taken from it.
    /// </summary>
    private const int MAX_INPUT_NUM = 580;
    [SerializeField]
    private GameObject m_SendHongbaoBtn;
    [SerializeField]
    private GameObject m_LastSpeakbtn;
    [SerializeField]
    private UISprite m_sprBg;       //背景大小设置

    public UIPanel worldPanel;       //世界频道面板
    public UIPanel privatePanel;     //私聊频道面板
    public UIPanel guildPanel;       //公会频道面板
    public UIPanel teamPanel;        //周围频道面板
    public UIPanel systemPanel;      //系统频道面板

    public UIDragScrollView m_contents;
    public GameObject chatlog;

    public UIInput m_input;                //聊天输入框
    public UILabel m_seledChannelLab;      //聊天频道字
    public GameObject faceButton;          //输入框输入表情

    public UISprite m_MicSprit;                    //聊天音频语音标题贴图
    public GameObject m_MicBtn;        //聊天音频语音选择标题按钮

    public GameObject m_RecordBtn;     //聊天音频录音按钮
    public UISprite m_RecordSprite;   //聊天音频录音图标
    
    
    public Transform m_speek;                     //播放语音时候的动画

    /// <summary>
    /// Base local position of the input text transform; CalculateInputPos shifts it right by the
    /// private name width.
    /// </summary>
    private Vector3 m_pos0 = new Vector3(-461f, 16.6f, 0f);  //输入栏
    /// <summary>
    /// Base record button position and record backdrop scale; RecardBtnPos restores them outside
    /// private chat and derives new values inside it.
    /// </summary>
    private Vector3 m_posRecord = new Vector3(-208f, 19f, -12f); //录音按钮
    private Vector3 m_ScaleRecordSplite = new Vector3(583f, 45f, 1f); //录音按钮对应的底板的大小

    /// <summary>
    /// Running height of the entries laid out in the visible panel. UpdateAllChatData resets it,
    /// each new entry is placed at -chatlogsSizeY, and then its height is added.
    /// </summary>
    private float chatlogsSizeY;                   //聊天记录的高度
    /// <summary>
    /// Copied once from worldPanel in Start. Its w is the height past which the panel scrolls, and
    /// its y feeds the offset in RoleToPosition.
    /// </summary>
    private Vector4 chatClipping;                  //当前聊天记录显示范围

    [SerializeField]
    private UILabel m_targetName;   //私聊目标的名字
    /// <summary>
    /// References taken from ChatData in InitChatList and taken again in UpdateChatContent when a
    /// new entry arrives. m_teamList is only filled when a team message comes in.
    /// </summary>
    private List<LogData> m_worldList;                 //世界频道聊天数据 
    private List<LogData> m_privateList;               //私聊频道聊天数据  
    private List<LogData> m_guildList;                 //公会频道聊天数据
    private List<LogData> m_teamList;                  //队伍频道聊天数据
    private List<LogData> m_systemList;                //系统频道聊天数据
    private List<LogData> m_arounndList;               //周围频道聊天数据

    /// <summary>
    /// Position in m_selectList for recall. It is reset to 0 after each send, so the first recall
    /// wraps to Count - 1, the latest entry.
    /// </summary>
    private int m_selectIndex = 0; // 输入历史记录在表中的选中的index
    /// <summary>
    /// Assigned in Start from the chat UI data's own list, so the history outlives this window and
    /// is capped at 50 by ButtonSendEvent.
    /// </summary>
    private List<string> m_selectList; // 输入历史记录

    [SerializeField]
    private Transform m_inputTextTrs;                  // InputText的Trs
    /// <summary>
    /// Write-only wrappers that skip the update when the label or transform is not assigned.
    /// </summary>
    private Vector3 InputTextTrsPos
    {         
        set 
        {
            if (m_inputTextTrs != null)
            {
                m_inputTextTrs.localPosition = value;
            }
        }
    }

    [SerializeField]
    private UILabel m_privateNameLab;                  // 私聊时候对象的Lab
    private string PrivateName
    {
        set
        {
            if (m_privateNameLab != null)
            {
                m_privateNameLab.text = value;
            }
        }
    }

    [SerializeField]
    private GameObject m_showOperateUI;   // 显示点击玩家信息

    private string TargetNameText
    {
        set
        {
            if (null != m_targetName)
            {
                m_targetName.text = value;
            }
        }
    }

    /// <summary>
    /// Private chat recipient passed to CheckChat and SendChat. It is set from the pending
    /// PrivateRoleName on a button click and from the other party of each incoming private message.
    /// </summary>
    public String targetName
    {
        set;
        get;
    }

    /// <summary>
    /// Channel code sent to the server as sbyte. SetTarName uses 3 for private layout, and
    /// ButtonSendEvent refuses 5 (system).
    /// </summary>
    public int CurrentChannel
    {
        get;
        set;
    }

    [HideInInspector]
    public bool isMusic = false;   //静音选项
    [HideInInspector]
    public bool isSoundEffect = false;

    private bool CurrentIsVoice = false;

    /// <summary>
    /// Looked up on every access; it is null when there is no UI manager, so each caller checks it.
    /// </summary>
    private IcChatUIData ChatData
    {
        get
        {
            if (null != CGameWorld.GetUIManager())
            {
                return CGameWorld.GetUIManager().GetChatUIData();
            }
            return null;
        }
    }

    /// <summary>
    /// Channel buttons register with their index so one handler can tell them apart. The red packet
    /// and recall buttons use plain onClick, and OnDestroy unregisters only the indexed handlers.
    /// </summary>
    void InitButtons()
    {
        for(int i = 0; i < MAX_BUTTON_NUM; i++)                     //声明按钮
        {
            if(m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }

        UIEventListener.Get(m_SendHongbaoBtn, -1).onClick += SendHongbaoClick;
        UIEventListener.Get(m_LastSpeakbtn, -1).onClick += LastSpeakClick;
    }

    /// <summary>
    /// The guild check comes first so the highlight does not move to a channel the player cannot
    /// open. Then every button's sprite is set to normal except the selected one, and the handler
    /// for that channel runs and renames the channel label.
    /// </summary>
    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        if (iIndex == (int)Button_Type.EBT_GongHui)
        {
            if (CGameWorld.MainRole().m_iGuildId < 1)
            {
                string txt = Language.Get("Text_NoJoinGuild");
                IcMessageQueue.PushMessage(txt);
                return;
            }
        }
        //当前选择的地方高亮显示
        if(iIndex < MAX_BUTTON_NUM)
        {
            for(int j = 0; j < MAX_BUTTON_NUM; j++)
            {
                if(m_allButtonSprites[j] != null)
                {
                    m_allButtonSprites[j].spriteName = j == iIndex ? m_selBgSpriteName : m_norBgSpriteName;
                }
            }
        }

        Button_Type button_type = (Button_Type)iIndex;
        switch (button_type)
        {
            case Button_Type.EBT_ShiJie:
                ButtonWorldEvent();
                SeledChannelLab = Language.Get("ChatChannel_1");                  //聊天频道切换显示频道名
                break;
            case Button_Type.EBT_ZhouWei:
                ButtonZhouWeiEvent();
                SeledChannelLab = Language.Get("ChatChannel_2");
                break;
            case Button_Type.EBT_GongHui:
                ButtonGuildEvent();
                SeledChannelLab = Language.Get("ChatChannel_3");
                break;
            case Button_Type.EBT_SiLiao:
                // targetName must be set before ButtonWhispleEvent, because its SetTarName call
                // reads it to show the name and shift the input.
                if (!string.IsNullOrEmpty(CGameWorld.GetUIDataManager().PrivateRoleName))
                {
                    targetName = CGameWorld.GetUIDataManager().PrivateRoleName;
                }
                ButtonWhispleEvent();
                SeledChannelLab = Language.Get("ChatChannel_4");
                break;
            case Button_Type.EBT_XiTong:
                ButtonSystemEvent();
                SeledChannelLab = Language.Get("ChatChannel_5");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Steps backward through the history with wraparound. For example, with 3 entries and index 0
    /// it goes to -1, wraps to 2, and shows the newest entry.
    /// </summary>
    void LastSpeakClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (m_selectList.Count > 0)
        {
            m_selectIndex--;
            if (m_selectIndex < 0)
            {
                m_selectIndex = m_selectList.Count - 1;
            }
            m_input.value = m_selectList[m_selectIndex];
        }
    }

    /// <summary>
    /// 发送红包的响应
    /// </summary>
    /// <param name="go"></param>
    void SendHongbaoClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Below level 35 only a tip is shown. gotoTarget is set before the window opens so the red
        // packet window can read which mode to enter.
        if (CGameWorld.MainRole().GetLevel() < 35)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_RedBagLv"));
            return;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_SENDHONGBAO;
        CGameWorld.GetUIManager().AddWindow("hongbaoPlane", 0f, false);
    }

    /// <summary>
    /// Removes the channel click handlers and clears the common UI manager's reference to this
    /// window.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)                    
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
        IcCommonUIManager.Instance.ChatUIManage = null;
    }

    /// <summary>
    /// 来自其他地方的触发切换
    /// </summary>
    public void InitTriggers()
    {
        EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
        switch (gotoTarget)
        {
            case EMaterialDefault.EMD_ChatPrivate:
                {
                    int nIndex = 3; 
                    if (m_allButtons[nIndex] != null)
                    {
                        TriggerButtonEvent(m_allButtons[nIndex], nIndex);
                    }
                }
                break;
            case EMaterialDefault.EMD_ChatGuild:
                {
                    int nIndex = 2;
                    if (m_allButtons[nIndex] != null)
                    {
                        TriggerButtonEvent(m_allButtons[nIndex], nIndex);
                    }
                }
                break;
            default:
                {
                    int nIndex = 0;
                    GameObject go = m_allButtons[nIndex];
                    if (go != null)
                    {
                        TriggerButtonEvent(go, nIndex);
                    }
                }
                break;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        CGameWorld.GetUIDataManager().PrivateRoleName = string.Empty;
    }

    private string SeledChannelLab
    {
        set
        {
            if(m_seledChannelLab != null)
            {
                m_seledChannelLab.text = value;
            }
        }
    }

    /// <summary>
    /// InitializePosition must come before InitTriggers, because the first panel build compares
    /// heights against chatClipping. The history list is bound after that build, which does not use
    /// it.
    /// </summary>
    void Start()
    {
        InitButtons();
        InitLanguage();
        InitInPutData();

        if (worldPanel != null)
        {
            InitializePosition();
        }

        InitTriggers();
        InitVoice();
        if (!IcOpActivityData.HasActivity(eOperatingActivity.XingyunHongbao))
        {
            m_SendHongbaoBtn.SetActive(false);
        }

        m_selectList = CGameWorld.GetUIManager().GetChatUIData().m_selectList;

        IcCommonUIManager.Instance.ChatUIManage = this;
        if (m_input != null)
        {
            // Pressing submit in the input box goes through OnSubmit to ButtonSendEvent.
            EventDelegate.Add(m_input.onSubmit, OnSubmit);
        }
    }

    //初始化按钮语言
    void InitLanguage()
    {
        // Indices 0 to 4 follow Button_Type order. Each button and the input transform are
        // expected to have a child named Label.
        m_allButtons[0].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextWorld");
        m_allButtons[1].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextAround");
        m_allButtons[2].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Guild");
        m_allButtons[3].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("SocialityText_5");
        m_allButtons[4].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Hero_System");

        m_inputTextTrs.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Tips_ChatInputTip");
        transform.FindChild("chatbottom/buttons/send/Label").GetComponent<UILabel>().text = Language.Get("TextSend");
    }

    //记录聊天记录的显示范围
    void InitializePosition()
    {
        chatClipping = worldPanel.baseClipRegion;
    }

    // 初始化聊天发送框
    void InitInPutData()
    {
        if (m_input != null)
        {
            // Restores the unsent draft kept by the send chat data; supportEncoding lets NGUI
            // color codes in the label render.
            m_input.value = CGameWorld.GetUIManager().GetSendChatData().GetDataMsg();
            m_input.label.supportEncoding = true;
        }
    }

    //获取空间
    bool GetAllOption()
    {
        // Returns false if any panel is unassigned. Otherwise it hides all five so the caller can
        // show just one.
        if (worldPanel == null || privatePanel == null || guildPanel == null || teamPanel == null ||systemPanel == null)
        {
            return false;
        }
        //隐藏聊天面板
        worldPanel.gameObject.SetActive(false);
        privatePanel.gameObject.SetActive(false);
        guildPanel.gameObject.SetActive(false);
        teamPanel.gameObject.SetActive(false);
        systemPanel.gameObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// Every channel handler follows this order: hide all, show one, set the channel code, rebuild
    /// that panel from its list, then redo the private name layout for the new channel.
    /// </summary>
    void ButtonWorldEvent()
    {
        if (!GetAllOption())
        {
            return;
        }
        worldPanel.gameObject.SetActive(true);
        ShowSelectionPanel(worldPanel);
        CurrentChannel = 0;
        UpdateAllChatData(m_worldList, worldPanel.gameObject, 0);
        SetTarName();
    }

    public void ButtonWhispleEvent()
    {
        if (!GetAllOption())
        {
            return;
        }
        privatePanel.gameObject.SetActive(true);
        ShowSelectionPanel(privatePanel);
        CurrentChannel = 3;
        UpdateAllChatData(m_privateList, privatePanel.gameObject, 3);
        SetTarName();
        // Opening private chat also clears the chat tip flag on the common UI manager.
        IcCommonUIManager.Instance.ChatTip = false;
    }

    void ButtonGuildEvent()
    {
        // Repeats the guild membership check made in TriggerButtonEvent, so a direct call is also
        // refused.
        if (CGameWorld.MainRole().m_iGuildId < 1)
        {
            string txt = Language.Get("Text_NoJoinGuild");
            IcMessageQueue.PushMessage(txt);
            return;
        }
        if (!GetAllOption())
        {
            return;
        }
        guildPanel.gameObject.SetActive(true);
        ShowSelectionPanel(guildPanel);
        CurrentChannel = 1;
        UpdateAllChatData(m_guildList, guildPanel.gameObject, 1);
        SetTarName();
    }

    void ButtonZhouWeiEvent()
    {
        if (!GetAllOption())
        {
            return;
        }
        teamPanel.gameObject.SetActive(true);
        ShowSelectionPanel(teamPanel);
        CurrentChannel = 6;
        UpdateAllChatData(m_arounndList, teamPanel.gameObject, 6);
        SetTarName();
    }

    void ButtonSystemEvent()
    {       
        if (!GetAllOption())
        {
            return;
        }
        systemPanel.gameObject.SetActive(true);
        ShowSelectionPanel(systemPanel);
        CurrentChannel = 5;
        UpdateAllChatData(m_systemList, systemPanel.gameObject, 5);
        SetTarName();
    }


    void ShowSelectionPanel(UIPanel panel)
    {

    }

    //设置文字颜色
    void SetLableWrite(Transform tr)
    {
        UILabel label = tr.GetComponentInChildren<UILabel>();
        if(label != null)
        {
            label.color = new Color(0.7254902f,0.69803923f,0.6313726f);
        }
    }

    //切到别的界面后的回调
    void ReducePanelPosition()
    { 
        IcCommonUIManager.Instance.DeleteWindow("citychat", true);
        ECloseType closetype = CGameWorld.GetUIDataManager().closeType;
        switch (closetype)
        { 
            case ECloseType.ECT_GuildPanel:
                IcCommonUIManager.Instance.SetWindowState("myguildpanel", true, false, false);
                IcCommonUIManager.Instance.SetGameBackground(1f, true);
                break;
            default:
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
                break;
        }
        CGameWorld.GetUIManager().GetSendChatData().Clear();
        IcCommonUIManager.Instance.ChatTip = false;
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
    }

    //设置私聊名字的label
    public void SetTarName()
    {
        // Only channel 3 with a non-empty targetName shows the name labels. PrivateName is written
        // before CalculateInputPos and RecardBtnPos, because both read that label's text and
        // width.
        if (CurrentChannel == 3)
        {
            if (String.IsNullOrEmpty(targetName))
            {
                m_targetName.gameObject.SetActive(false);
                m_privateNameLab.gameObject.SetActive(false);
            }
            else
            {
                m_privateNameLab.gameObject.SetActive(true);
                m_targetName.gameObject.SetActive(true);
                PrivateName = IcColorDB.GetColorFormatStr(IcColorDB.blue, string.Format("{0}:", targetName));
                TargetNameText = targetName;
            }
            CalculateInputPos(true);
            RecardBtnPos(true);
        }
        else
        {
            m_targetName.gameObject.SetActive(false);
            m_privateNameLab.gameObject.SetActive(false);
            CalculateInputPos(false);
            RecardBtnPos(false);
        }
    }

    //将背景进行动画
    public void RoleToPosition(UIPanel mpanel, GameObject go, float _y)
    {
        // Builds a reference point from the panel position plus its clip center, chatClipping.y
        // and clip offset, and a point at the item's position lowered by _y. It converts both into
        // panel space and springs the scroll panel by their y difference only, at strength 8, to
        // bring the new item into view.
        Transform panelTran = mpanel.cachedTransform;
        Vector4 mpanelBaseClipRegion = mpanel.baseClipRegion;
        Vector2 mpanelClipOffset = mpanel.clipOffset;
        Vector3 panelPosition = panelTran.localPosition;
        panelPosition.x += mpanelBaseClipRegion.x;
        panelPosition.y += mpanelBaseClipRegion.y + chatClipping.y + mpanelClipOffset.y;
        panelPosition = panelTran.parent.TransformPoint(panelPosition);
        //减去item的高度之后的。

        Vector3 GoToPosition = go.transform.localPosition - new Vector3(0, _y, 0);
        GoToPosition = panelTran.TransformPoint(GoToPosition);
        
        Vector3 goPosition = panelTran.InverseTransformPoint(GoToPosition);
        Vector3 goChildPosition = panelTran.InverseTransformPoint(panelPosition);
        Vector3 GoDistance = goPosition - goChildPosition;
        UIScrollView scrollview = mpanel.GetComponent<UIScrollView>();
        GoDistance.x = 0;
        GoDistance.z = 0;

        SpringPanel.Begin(scrollview.gameObject, (panelTran.localPosition) - GoDistance, 8f);
    }
    //发送聊天数据
    void ButtonSendEvent()
    {
        //如果是系统频道点击发言框后不能发送消息
        if (CurrentChannel != 5)
        {
            string msg = CForbidChat.SetCheckForbidChat(m_input.value);
            bool ret = CGameWorld.GetGameHandler().CheckChat((sbyte)CurrentChannel, msg, targetName, true);
            if (ret)
            {
                CGameWorld.GetGameHandler().SendChat((sbyte)CurrentChannel, msg, targetName);
                if (CGameWorld.GetGameHandler().IsAddList())
                {
                    m_selectList.Add(msg);
                }
                m_input.value = String.Empty;

                // 发送成功之后将最大记录数设置为50
                if (m_selectList.Count > 50)
                {
                    m_selectList.RemoveAt(0);
                }
                m_selectIndex = 0;
            }
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("Error_Chat_System"));
        }
    }

    void OnSubmit()
    {
        ButtonSendEvent();
    }

    //读取聊天数据
    void Awake()
    {
        // Runs before Start, so the channel lists exist when InitTriggers builds the first panel.
        InitChatList();
    }

    void InitChatList()
    {
        if (ChatData != null)
        {
            // Clearing the flag means Update reacts only to entries flagged after the window
            // opened.
            ChatData.IsFinishSend = false;
            m_worldList = ChatData.GetWorldList();
            m_privateList = ChatData.GetPrivateList();
            m_guildList = ChatData.GetGuildList();
            m_arounndList = ChatData.GetAroundChatList();
            m_systemList = ChatData.GetSystemList();
        }


        // Also clears IsFightChat on the common UI manager.
        IcCommonUIManager.Instance.IsFightChat = false;
    }

    LogData GetData(int id, string sender, string message)
    {
        // Builds a LogData with the local time as a long time string.
        DateTime dt = DateTime.Now;
        string systemTime = dt.ToLongTimeString().ToString();
        return new LogData()
        {
            m_sender = sender,
            m_id = id,
            m_msg = message,
            m_time = systemTime
        };
    }

    //打开聊天界面的时候刷新聊天数据
    void UpdateAllChatData(List<LogData> list, GameObject chatlogs, sbyte channel)
    {
        // Destroys the old entries and stacks one per list item downward by the running height.
        // For example, heights 30 and 40 with clip w 60 put entry 0 at y 0 (total 30) and entry 1
        // at y -30. The total is then 70, which passes 60, so RoleToPosition scrolls using size
        // 40.
        CUtil.DeleteAllChildren(chatlogs);
        chatlogsSizeY = 0;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(chatlogs, chatlog);
            IcChatlog chatlogObj = go.GetComponent<IcChatlog>();
            // If an instance lacks IcChatlog, or the running height is still zero after an entry,
            // the loop stops and the remaining items are not built.
            if (chatlogObj == null)
            {
                return;
            }
            int width = m_sprBg.width;
            chatlogObj.SetRichtextContent(list[i], channel, width);
            if (list.Count > 1)
            {
                go.transform.localPosition = new Vector3(0, -chatlogsSizeY, -1);
            }
            else
            {
                go.transform.localPosition = new Vector3(0, 0, -1);
            }
            float size = chatlogObj.GetChatLogSize();
            chatlogsSizeY += size;
            if (chatlogsSizeY == 0)
            {
                return;
            }
            if (chatlogsSizeY > chatClipping.w)
            {
                RoleToPosition(chatlogs.GetComponent<UIPanel>(), go, size);
            }

        }
    }

    //新加一条聊天数据
    void UpdateCurrentChatInfo(UIPanel chatlogs, List<LogData> list, LogData data)
    {
        // Forwards with channel -1.
        UpdateCurrentChatInfo(chatlogs, list, data, -1);
    }
    /// <summary>
    /// 新添加一条聊天信息采用预设
    /// </summary>
    void UpdateCurrentChatInfo(UIPanel chatlogs, List<LogData> list, LogData data, sbyte channel)
    {
        // Appends one entry. Its content is always set, but it is positioned and counted into
        // chatlogsSizeY only when the panel is active. An inactive panel is rebuilt in full by
        // UpdateAllChatData when it is opened.
        if (chatlogs == null || chatlog == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(chatlogs.gameObject, chatlog);
        IcChatlog chatlogobj = go.GetComponent<IcChatlog>();
        if (chatlogobj == null)
        {
            return;
        }
        // The count includes the child just added. For example, with 53 children, excess is 3 and
        // children 0 to 2, the oldest, are destroyed.
        if (chatlogs.cachedTransform.childCount > 50)
        {
            int excess = chatlogs.cachedTransform.childCount - 50;
            for (int i = 0; i < excess; i++)
            {
                CUtil.Destroy(chatlogs.cachedTransform.GetChild(i).gameObject);
            }
        }
        int width = m_sprBg.width;
        chatlogobj.SetRichtextContent(data, channel, width);
        // Clears the input when the entry's id matches the main role's data id, so the box empties
        // when the player's own message comes back.
        if (data.m_id == CGameWorld.MainRole().m_iDataId)
        {
            m_input.value = String.Empty;
        }
        if (!chatlogs.gameObject.activeSelf)
        {
            return;
        }
        if (list.Count > 1)
        {
            go.transform.localPosition = new Vector3(0, -chatlogsSizeY, -1);
        }
        else
        {
            go.transform.localPosition = new Vector3(0, 0, -1);
        }


        float size = chatlogobj.GetChatLogSize();
        chatlogsSizeY += size;
        if (chatlogsSizeY == 0)
        {
            return;
        }
        if (chatlogsSizeY > chatClipping.w)
        {
            RoleToPosition(chatlogs, go, size);
        }
    }

    void Update()
    {
        UpdateChatContent();
    }

    void UpdateChatContent()
    {
        // Runs only while online with chat data present and a new entry flagged. The flag is reset
        // before dispatch so each entry is appended once.
        if (!CGameWorld.IsGameOnline())
        {
            return;
        }
        if (ChatData == null)
        {
            return;
        }
        if (!ChatData.IsFinishSend)
        {
            return;
        }
        ChatData.IsFinishSend = false;
        // Dispatches on the entry's type code. World and around go to their own panels. Private,
        // guild and system go to their own panel only while that channel is open, otherwise to the
        // world panel. Team goes to both the team panel and the world panel.
        switch (ChatData.CurrentLogData.m_type)
        {
            case 0://世界
                m_worldList = ChatData.GetWorldList();
                UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, 0);
                break;
            case 6://周围
                m_arounndList = ChatData.GetAroundChatList();
                UpdateCurrentChatInfo(teamPanel, m_arounndList, ChatData.CurrentLogData, 6);
                break;
            case 3://私聊
                // While private chat is open, targetName becomes the other party: the target when
                // the main role sent the message, otherwise the sender.
                if (CurrentChannel == 3)
                {
                    m_privateList = ChatData.GetPrivateList();
                    UpdateCurrentChatInfo(privatePanel, m_privateList, ChatData.CurrentLogData, 3);
                    if (ChatData.CurrentLogData.m_id == CGameWorld.MainRole().m_iId)
                    {
                        targetName = ChatData.CurrentLogData.m_target;
                    }
                    else
                    {
                        targetName = ChatData.CurrentLogData.m_sender;
                    }
                    SetTarName();
                }
                else
                {
                    // Reuses the stored world list without fetching it again; that list only
                    // decides whether the entry goes at y 0 or below the others.
                    UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, 3);
                }
                break;
            case 1://公会
                if (CurrentChannel == 1)
                {
                    m_guildList = ChatData.GetGuildList();
                    UpdateCurrentChatInfo(guildPanel, m_guildList, ChatData.CurrentLogData, 1);
                }
                else
                {
                    m_worldList = ChatData.GetWorldList();
                    UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, 1);
                }
                break;
            case 2://队伍
                m_teamList = ChatData.GetTeamList();
                UpdateCurrentChatInfo(teamPanel, m_teamList, ChatData.CurrentLogData, 2);
                UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, 2);
                break;
            case 5://系统
                if (CurrentChannel == 5)
                {
                    m_systemList = ChatData.GetSystemList();
                    UpdateCurrentChatInfo(systemPanel, m_systemList, ChatData.CurrentLogData, 5);
                }
                else
                {
                    m_worldList = ChatData.GetWorldList();
                    UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, 5);
                }
                break;
            default:
                break;
        }
    }


    // 点击显示角色的信息
    public void ShowChatOperate(int iId, string iStrName, int iPhyle)
    {
        // Shows the player operation popup and hands it this window and the clicked player's id,
        // name and race value.
        if (m_showOperateUI == null)
        {
            return;
        }
        m_showOperateUI.SetActive(true);
        IcShowChatOperateUI operateUi = m_showOperateUI.GetComponent<IcShowChatOperateUI>();
        if (operateUi != null)
        {
            operateUi.SetInfo(this, iId, iStrName, iPhyle);
        }
    }

    /// <summary>
    /// 语音初始化
    /// </summary>
    void InitVoice()
    {
        isMusic = IcSystemConfig.audioSystem.GetMute(eAudioType.Music);
        isSoundEffect = IcSystemConfig.audioSystem.GetMute(eAudioType.Talk);
        // Assigning with = replaces any onClick handler already on the mic button.
        UIEventListener.Get(m_MicBtn, -1).onClick = ButtonMIC;                 //设置chatUI界面上的切换发言模式监听事件按钮
    }

    /// <summary>
    /// 点击切换发言模式按钮的响应事件
    /// </summary>
    /// <param name="go"></param>
    void ButtonMIC(GameObject go)
    {
        // The flag flips before the null check, so the mode still changes when a reference is
        // missing. The mic sprite shows the mode to switch back to.
        CurrentIsVoice = !CurrentIsVoice;
        if (m_MicBtn == null || m_MicSprit == null || m_RecordBtn == null)
        {
            return;
        }


        if (CurrentIsVoice)
        {
            m_MicSprit.spriteName = "keyboard";               //将模式切换到语音模式
            m_RecordBtn.gameObject.SetActive(true);               //显示录音按钮页面
            m_inputTextTrs.gameObject.SetActive(false);
        }
        else
        {
            m_MicSprit.spriteName = "microphone";               //将模式切换到打字模式
            m_RecordBtn.gameObject.SetActive(false);               //显示输入打字页面
            m_inputTextTrs.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 计算input框的位置(私聊的时候input输入位置会改变有点不同，需要进行计算)
    /// </summary>
    /// <param name="isPrivate"></param>
    void CalculateInputPos(bool isPrivate)
    {
        // For example, a name label width of 80 moves the input to x -461 + 80 = -381 and sets the
        // label width to 580 - 80 = 500. In private mode with an empty name, the previous layout
        // is left in place.
        if (m_privateNameLab == null || m_input == null)
        {
            return;
        }
        if (isPrivate)
        {
            string targetname = m_privateNameLab.text;
            if (!string.IsNullOrEmpty(targetname))
            {
                int strWidth = m_privateNameLab.width;
                InputTextTrsPos = new Vector3(m_pos0.x + strWidth, m_pos0.y, m_pos0.z);
                m_input.label.width = MAX_INPUT_NUM - strWidth;
            }
        }
        else
        {
            m_input.label.width = MAX_INPUT_NUM;
            InputTextTrsPos = m_pos0;
        }
    }

    

    /// <summary>
    /// 录音按钮的位置重新设置（私聊的时候会发生改变）
    /// </summary>
    /// <param name="isPrivate"></param>
    void RecardBtnPos(bool isPrivate)
    {
        // Shrinks the record backdrop by the name width and moves the button right by that width
        // minus a correction ax. Width 105 gives scale 478, ax 53 and x = -208 + 105 - 53 = -156.
        // Width 90 gives ax 44 and x -162. Widths of exactly 100 or 110, or outside 80 to 110,
        // keep ax at 59.
        if (m_privateNameLab == null)
        {
            return;
        }
        if (isPrivate)
        {
            string targetname = m_privateNameLab.text;
            if (!string.IsNullOrEmpty(targetname))
            {
                float strWidth = m_privateNameLab.width;
                float sclaX = m_ScaleRecordSplite.x - strWidth;
                m_RecordSprite.transform.localScale = new Vector3(sclaX, m_ScaleRecordSplite.y, m_ScaleRecordSplite.z);

                float ax = 59f;
                if (strWidth > 100 && strWidth < 110)
                {
                    ax = ax - 6f;
                }
                else if (strWidth >= 80 && strWidth < 100)
                {
                    ax = ax - 15;
                }
                float wid1 = m_posRecord.x + strWidth - ax;
                m_RecordBtn.transform.localPosition = new Vector3(wid1, m_posRecord.y, m_posRecord.z);    
            }
        }
        else
        {
            m_RecordBtn.transform.localPosition = m_posRecord;
            m_RecordSprite.transform.localScale = m_ScaleRecordSplite;
        }
    }

    //不能报名的结果
    public void ShowCanNotBaomingResult(int inum, int iShengyuTime)
    {
        // Stores inum on the active data manager before looking up the current activity, and
        // returns with nothing shown when the activity is not found.
        CGameWorld.GetActiveDataManage().m_inum = inum;
        int HdId = CGameWorld.GetActiveDataManage().m_HuodongId;
        stTeSeActive Huod = CGameWorld.GetActiveDataManage().FindTeseActive(HdId);
        if (Huod == null)
        {
            return;
        }
        int canjiaNum = Huod.m_CanjiaNum;
        string txt = string.Empty;

        // A positive remaining time shows the waiting-to-enter message. Only when no time remains
        // and the participant count differs from inum is the waiting-for-team message shown, so at
        // most one message appears.
        if (iShengyuTime > 0)
        {
            txt = string.Format(Language.Get("TextWaitingEnter"),iShengyuTime);
            IcMessageBox.PushMessage(txt);
        }
        if (canjiaNum != inum && iShengyuTime <= 0)
        {
            txt = string.Format(Language.Get("TextWaitingTeam"), inum);
            IcMessageBox.PushMessage(txt);
        }

    }
}
