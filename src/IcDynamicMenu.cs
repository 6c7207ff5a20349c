/*
 * Runs the main-screen function menu. Level-unlocked buttons sit in a horizontal row and a
 * vertical column measured from this object's own local position, and a click on this object
 * tweens them between a spread state and a shrunk state with iTween. The row and column contents
 * are read live from the role manager's guide lists. m_allButtonVets caches resting positions so
 * SetAddButtonEffect can slide existing buttons outward and fly a newly unlocked one into the
 * freed slot. m_isClick (true means shrunk) is mirrored into the UI data manager's
 * ShrinkMenuEnable, which OnEnable and SetInitState read back. Start registers the click handlers,
 * Update waits for login and runs InitGameData, and that defers the first layout by one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The NGUI-style OnClick method below receives clicks on this object itself, the spread/shrink
/// toggle. The buttons it moves are separate objects wired in the inspector.
/// </summary>
public class IcDynamicMenu : MonoBehaviour
{
    #region ---数据---
    /// <summary>
    /// Guards InitGameData so its body runs at most once, and only after the app reports init.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Set on the first frame that LoginAllOk is seen. It is set even if InitGameData did nothing
    /// because the app was not yet initialised, so Update never retries from that path.
    /// </summary>
    bool isLoginOk;
    /// <summary>
    /// Last main-role level handled by SetLvlGongGao. It starts at 0, so the first frame that has a
    /// main role always evaluates the notice button.
    /// </summary>
    int iGongGaoLvl;

    /// <summary>
    /// Each size equals the count member of its enum (BT_MaxNum, OBT_MAX_NUM, TBT_MAX_NUM). Adding
    /// an enum member without raising the matching constant leaves its button outside the arrays
    /// and the loops.
    /// </summary>
    private const int MAX_BUTTON_NUM = 9;                   // 按钮个数
    private const int MAX_OBT_BUTTON_NUM = 13;              // 其他按钮个数
    private const int MAX_THR_BUTTON_NUM = 2;               // 其他按钮个数

    /// <summary>
    /// Slot spacing in local units. With three row buttons, SetInitState puts them at x minus 273,
    /// 182 and 91 from MainPos.
    /// </summary>
    private const int HORIZONTAL_INTERVAL = 91;             // 横向按钮的间距
    private const int VERTICAL_INTERVAL = 89;               // 纵向按钮的间距
    /// <summary>
    /// Seconds per slot of travel. A button k slots from the centre tweens for k × 0.05 s, for
    /// example 0.15 s at k = 3, so every button moves at the same speed.
    /// </summary>
    private const float TIME_INTERVAL = 0.05f;
    

    /// <summary>
    /// Member values are the indices into m_allButtons and the iIndex that TriggerButtons receives,
    /// so their order must match the inspector array.
    /// </summary>
    enum Button_Type
    {
        BT_JueSe = 0,                                       // 角色
        BT_BeiBao,                                          // 背包
        BT_QiangHua,                                        // 强化
        BT_BeiZhan,                                         // 备战
        BT_Shop,                                            // 商店
        BT_ZhaoHuan,                                        // 召唤
        BT_HuoDong,                                         // 活动
        BT_SheJiao,                                         // 社交
        BT_GongHui,                                         // 公会
        BT_MaxNum,                                          // 按钮最大个数
    }

    /// <summary>
    /// Member values index m_allOthersButtons and are the iIndex passed to TriggerOtherButtons.
    /// OBT_JingJi has no handler case.
    /// </summary>
    enum Other_Button_Type
    {
        OBT_HuoYue = 0,                                     // 活跃
        OBT_JingJi,                                         // 竞技
        OBT_PaiMing,                                        // 排名
        OBT_OnlineGift,                                     // 在线礼包
        OBT_ChongZhi,                                       // 充值
        OBT_Chat,                                           // 聊天
        OBT_OpActivity,                                     // 运营活动
        OBT_QiRiActivity,                                   // 七日活动
        OBT_HeroGift,                                       // 英雄礼包
        OBT_XiaoZhuShou,                                    // 小助手
        OBT_GongGao,                                        //公告
        OBT_RedEnvelope,                                    //红包
        OBT_GuestConnect,                                    //访客绑定
        OBT_MAX_NUM,                                        // 按钮最大个数
    }

    /// <summary>
    /// Member values index m_allThridButtons, which only show while the menu is shrunk.
    /// </summary>
    enum Thrid_Button_Type
    {
        TBT_Shop = 0,                                        // 商店
        TBT_System,                                         // 系统
        TBT_MAX_NUM,                                        // 按钮最大个数
    }

    /// <summary>
    /// Enabled when a spread or shrink rotation starts and disabled in the completion callback.
    /// </summary>
    [SerializeField] BoxCollider m_covercollider;           // 碰撞盒子
    /// <summary>
    /// Indexed by Button_Type. The m_iButtonIndex of every guide entry indexes this array.
    /// </summary>
    [SerializeField] GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    [SerializeField] GameObject[] m_allOthersButtons = new GameObject[MAX_OBT_BUTTON_NUM];
    [SerializeField] GameObject[] m_allThridButtons = new GameObject[MAX_THR_BUTTON_NUM];
    [SerializeField] GameObject m_systemButton;                // 系统按钮 
    /// <summary>
    /// Ends at z 180 when spread and at z 0 when shrunk.
    /// </summary>
    [SerializeField] GameObject m_rotateObj;                   // 旋转的对象
    /// <summary>
    /// Filled lazily by CacheMainTrans.
    /// </summary>
    Transform m_mainTransform;                        // 主体
    /// <summary>
    /// Resting local position per button index. It is captured after a spread layout in
    /// SetInitState and advanced by SetAddButtonEffect, which snaps buttons back to it before
    /// shifting them.
    /// </summary>
    Vector3[] m_allButtonVets = new Vector3[MAX_BUTTON_NUM];

    /// <summary>
    /// Time.time of the last shop click that fell outside the 30-second window. Starting at 0,
    /// clicks in the first 30 s of play take the early-return branch.
    /// </summary>
    float m_placementTime;
    [SerializeField] GameObject m_dynamicButtonEffect;  // 按钮效果
    [SerializeField] GameObject m_moveEffect;           // 移动特效
    /// <summary>
    /// Per-index effect instances from SetDynamicButton and MoveButton. OnEnable destroys any that
    /// remain.
    /// </summary>
    GameObject[] m_buttonEffect = new GameObject[MAX_BUTTON_NUM];
    GameObject[] m_buttonMoveEffect = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// True when shrunk and false when spread. It is set only by the rotation completion callbacks
    /// and SetInitState.
    /// </summary>
    bool m_isClick;                                    // 是否被按下

    /// <summary>
    /// Toggled by TriggerStrengthButton when a shrink starts.
    /// </summary>
    [SerializeField] GameObject m_strengthFortyLvlParent;

    [SerializeField] UILabel m_timeOnlineGift;
    [SerializeField] UILabel m_timeHeroGift;

    [SerializeField] UISprite m_buttonBg;
    #endregion

    #region 初始化游戏客户端进入游戏数据时调用    
    /// <summary>
    /// Rebuilds the role manager's guide lists for the current level before any layout. The layout
    /// itself waits a frame through the coroutine. It is reached from Update after login and from
    /// CallBack.
    /// </summary>
    public void InitGameData()
    {
        if (CGameWorld.GetApp().init && !isInit)
        {
            isInit = true;
            int iLevel = CGameWorld.MainRole().GetLevel();
            CGameWorld.GetRoleManager().SetInitButtonGuide(iLevel);
            CGameWorld.GetUIDataManager().IsSaveButtonGuide = true;
            StartCoroutine(SetInitStateNextFrame());
        }
    }

    /// <summary>
    /// yield return 0 resumes on the next frame, so SetInitState runs after the guide lists and
    /// other startup work of this frame.
    /// </summary>
    IEnumerator SetInitStateNextFrame()
    {
        yield return 0;
        SetInitState();
    }
    #endregion 初始化

    /// <summary>
    /// Polled every frame for login, for a pending guide button, and for notice-button visibility.
    /// </summary>
    void Update()
    {
        // 登录完成时 初始化数据
        if (CGameWorld.GetApp().LoginAllOk && !isLoginOk)
        {
            // InitGameData does nothing here if the app is not yet initialised.
            InitGameData();
            isLoginOk = true;
        }

        // 添加剧情引导的按钮
        if (CGameWorld.GetUIDataManager().SaveButtonGUide != 0)
        {
            // A saved guide id triggers the add-button animation only when the lists do not
            // already contain it. The saved id is cleared whether or not the level check below
            // passes.
            if (!CGameWorld.GetUIDataManager().IsContainGuideButtonId(CGameWorld.GetUIDataManager().SaveButtonGUide))
            {
                int iLevel = CGameWorld.MainRole().GetLevel();
                // 添加按
                if (iLevel > 1)
                {
                    SetAddButtonEffect(iLevel);
                }
                CGameWorld.GetUIDataManager().SaveButtonGUide = 0;
            }
        }

        // 公告的处理
        SetLvlGongGao();
    }

    // 公告的显隐
    void SetLvlGongGao()
    {
        // Without a main role there is no level to compare, so the visibility is left as
        // InitButtons set it (hidden).
        if (CGameWorld.MainRole() == null)
        {
            return;
        }

        int iMainLvl = CGameWorld.MainRole().GetLevel();

        // The object is touched only when the level changes, not every frame.
        if (iGongGaoLvl != iMainLvl)
        {
            iGongGaoLvl = iMainLvl;
            GameObject gongGao = m_allOthersButtons[(int)Other_Button_Type.OBT_GongGao];
            if (gongGao != null)
            {
                // Shown only above level 5, for example hidden at 5 and shown from 6.
                gongGao.SetActive(iMainLvl > 5);
            }
        }
    }

    /// <summary>
    /// Yields one frame and ends without further work.
    /// </summary>
    IEnumerator SetSetButtonNextFrame()
    {
        yield return 0;
    }

    #region 初始化
    /// <summary>
    /// OnEnable has already run before this in Unity's order. Start resets ShrinkMenuEnable, so the
    /// first SetInitState lays out the spread state. TickHeroGift starts immediately and then
    /// repeats every second.
    /// </summary>
    void Start()
    {
        if (IcJoystick.instance != null)
        {
            IcJoystick.instance.bIsShow = true;
        }

        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        InitButtons();
        InvokeRepeating("TickHeroGift", 0f, 1f);
    }

    /// <summary>
    /// The arguments are ignored. It only forwards to InitGameData, which keeps its own once-only
    /// guard.
    /// </summary>
    void CallBack(object[] args)
    {
        InitGameData();
    }

    // 初始化位置（收缩和非收缩） 
    void SetInitState()
    {
        StopAllItween();

        if (CGameWorld.GetUIDataManager() != null)
        {
            m_isClick = CGameWorld.GetUIDataManager().ShrinkMenuEnable;
            IsMakeClick = m_isClick;
        }

        // 收缩的图标
        if (m_isClick)
        {
            // Shrunk state: every guide button is stacked on MainPos. OnCompleteFalseRotate then
            // hides them and shows the system and third-level buttons.
            int iCountButtons = HoriontalButtonGuide.Count;
            for (int i = 0; i < iCountButtons; i++)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = MainPos;
            }

            iCountButtons = VerticalButtonGuide.Count;
            for (int i = 0; i < iCountButtons; i++)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = MainPos;
            }
            if (m_systemButton != null)
            {
                // The system button sits one vertical slot (89) above the centre.
                m_systemButton.transform.localPosition = new Vector3(MainPos.x, VERTICAL_INTERVAL + MainPos.y, MainPos.z);
            }
            // 三级菜单,有隐藏或者显示
            for (int j = 0; j < MAX_THR_BUTTON_NUM; j++)
            {
                if (m_allThridButtons[j] != null)
                {
                    // Slot (2 − j): the shop button (j = 0) goes 178 above the centre and the
                    // system entry (j = 1) goes 89 above it.
                    m_allThridButtons[j].transform.localPosition = new Vector3(MainPos.x, (MAX_THR_BUTTON_NUM - j) * VERTICAL_INTERVAL + MainPos.y, MainPos.z);
                }
            }

            OnCompleteFalseRotate();
        }
        else
        {
            // Spread state: OnCompleteTrueRotate first sets m_isClick false, sets the rotation to
            // 180 and hides the third-level buttons.
            OnCompleteTrueRotate();
            if (CGameWorld.IsGameOnline())
            {
                // When online, all nine buttons are deactivated first so only those in the guide
                // lists reappear below.
                for (int i = 0; i < MAX_BUTTON_NUM; i++)
                {
                    m_allButtons[i].SetActive(false);
                }
            }

            // 横排
            int iCountButtons = HoriontalButtonGuide.Count;
            for (int i = 0; i < iCountButtons; i++)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
                // For list index i the button sits (count − i) slots left of the centre, so the
                // first entry is farthest. For example, with count 3, i = 0 gets MainPos.x − 273.
                // Since i < count, the Abs does not change the value.
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x - Math.Abs(iCountButtons - i) * HORIZONTAL_INTERVAL,
                                                                                                           MainPos.y, MainPos.z);
            }

            // 竖排
            iCountButtons = VerticalButtonGuide.Count;
            for (int i = 0; i < iCountButtons; i++)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
                // Same scheme upward: the first entry in the vertical list is highest, at count ×
                // 89 above MainPos.
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x,
                                                                                                          MainPos.y + Mathf.Abs(iCountButtons - i) * VERTICAL_INTERVAL,
                                                                                                          MainPos.z);
            }

            if (m_systemButton != null)
            {
                // In the spread state the system and third-level buttons are hidden and parked on
                // the centre, ready for the next shrink tween.
                m_systemButton.SetActive(false);
                m_systemButton.transform.localPosition = MainPos;
            }

            // 三级菜单,有隐藏或者显示
            for (int j = 0; j < MAX_THR_BUTTON_NUM; j++)
            {
                if (m_allThridButtons[j] != null)
                {
                    m_allThridButtons[j].SetActive(false);
                    m_allThridButtons[j].transform.localPosition = MainPos;
                }
            }

            // Index 2 is BT_QiangHua. Its spread position and collider are stored in MakePosition
            // and MakeCollider.
            MakePosition = m_allButtons[2].transform.localPosition;
            MakeCollider = m_allButtons[2].GetComponent<BoxCollider>();

            // This snapshot of the spread positions is the base that SetAddButtonEffect shifts
            // from.
            for (int i = 0; i < MAX_BUTTON_NUM; i++)
            {
                if (m_allButtons[i] != null)
                {
                    m_allButtonVets[i] = m_allButtons[i].transform.localPosition;
                }
            }
        }
    }
    #endregion 初始化

    #region 缓存
    Transform CacheMainTrans
    {
        get
        {
            if (m_mainTransform == null)
            {
                m_mainTransform = transform;
            }
            return m_mainTransform;
        }
    }

    /// <summary>
    /// Anchor of the whole layout. Button positions are computed in the same local space as this
    /// object's localPosition.
    /// </summary>
    Vector3 MainPos
    {
        get
        {
            return CacheMainTrans.localPosition;
        }
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The index passed to Get is what arrives as iIndex in TriggerButtons. OnDestroy
                // unsubscribes with the same index.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }

        for (int i = 0; i < MAX_OBT_BUTTON_NUM; i++)
        {
            if (m_allOthersButtons[i] != null)
            {
                UIEventListener.Get(m_allOthersButtons[i], i).onClickIndex += TriggerOtherButtons;
            }
        }

        var toc = m_allOthersButtons[(int)Other_Button_Type.OBT_OpActivity];
        if (toc != null)
        {
            // The operating-activity button shows only when IcOpActivityData.Count() is above
            // zero.
            toc.SetActive(IcOpActivityData.Count() > 0);
        }

        var objRedEnvelope = m_allOthersButtons[(int)Other_Button_Type.OBT_RedEnvelope];
        if (null != objRedEnvelope)
        {
            objRedEnvelope.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.ERedEnvelope));
        }

        for (int j = 0; j < MAX_THR_BUTTON_NUM; j++)
        {
            if (m_allThridButtons[j] != null)
            {
                UIEventListener.Get(m_allThridButtons[j], j).onClickIndex += TriggerThridButton;
            }
        }

        if (m_systemButton != null)
        {
            // The system button uses the plain onClick with index -1, since its handler needs no
            // index.
            UIEventListener.Get(m_systemButton, -1).onClick += TriggerSystemButton;
        }

        GameObject go = m_allOthersButtons[(int)Other_Button_Type.OBT_GuestConnect];
        if (null != go)
        {
            // The guest button starts hidden and only SetGuestButton can show it. The notice
            // button starts hidden and SetLvlGongGao shows it by level.
            go.SetActive(false);
        }

        GameObject gongGao = m_allOthersButtons[(int)Other_Button_Type.OBT_GongGao];
        if (gongGao != null)
        {
            gongGao.SetActive(false);
        }

        // Only for the guest SDK type, a binding lookup by user name is requested from the UI data
        // manager.
        if (CGameWorld.GetSDKManager().m_eSDKType == ESDKType.ESDK_KO_Guest)
        {
            CGameWorld.GetUIDataManager().BangDingGuest(null, CGameWorld.GetApp().UserName, EInterfaceUserBand_DoType.DoType_RoleList_GetUserName_ByUid);
        }
    }

    /// <summary>
    /// 设置访客连接按钮是否显示
    /// </summary>
    public void SetGuestButton(bool bShow)
    {
        GameObject go = m_allOthersButtons[(int)Other_Button_Type.OBT_GuestConnect];
        if (null != go)
        {
            ESDKType sdkType = CGameWorld.GetSDKManager().m_eSDKType;
            if (sdkType != ESDKType.ESDK_KO_Guest)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(bShow);
            }
        }
    }

    // 释放监听
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons;
            }
        }

        for (int i = 0; i < MAX_OBT_BUTTON_NUM; i++)
        {
            if (m_allOthersButtons[i] != null)
            {
                UIEventListener.Get(m_allOthersButtons[i], i).onClickIndex -= TriggerOtherButtons;
            }
        }

        for (int j = 0; j < MAX_THR_BUTTON_NUM; j++)
        {
            if (m_allThridButtons[j] != null)
            {
                UIEventListener.Get(m_allThridButtons[j], j).onClickIndex -= TriggerThridButton;
            }
        }

        if (m_systemButton != null)
        {
            UIEventListener.Get(m_systemButton, -1).onClick -= TriggerSystemButton;
        }
        CancelInvoke("TickHeroGift");
    }

    /// <summary>
    /// 按钮事件触发
    /// </summary>
    void TriggerButtons(GameObject go, int iIndex)
    {
        // While CGameWorld.CanLongerClick is false, every main-button click is ignored.
        if (CGameWorld.CanLongerClick == false)
        {
            return;
        }

        Button_Type button = (Button_Type)iIndex;
        switch (button)
        {
            case Button_Type.BT_JueSe://角色
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("zhaohuanpanel", false, true);
                }
                break;
            case Button_Type.BT_BeiBao://背包
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("equippanel", false, true);
                }
                break;
            case Button_Type.BT_QiangHua://强化
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                }
                break;
            case Button_Type.BT_BeiZhan://备战
                break;
            case Button_Type.BT_Shop://商店
                {
                    // Both branches open the charge panel with gotoTarget set to the shop. The
                    // difference is that a click 30 s or more after m_placementTime also records
                    // the new time. For example, with m_placementTime 0, a click at 10 s opens the
                    // panel without recording, and a click at 45 s records 45 and then opens it.
                    float dis = Time.time - m_placementTime;
                    if (dis < 30)
                    {
                        // 充值面板
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                        IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Shop;
                        return;
                    }
                    else
                    {
                        m_placementTime = Time.time;
                    }
                    // 充值面板
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Shop;
                }
                break;
            case Button_Type.BT_ZhaoHuan://召唤
                break;
            case Button_Type.BT_HuoDong://活动
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("activitypanel", false, true);
                }
                break;
            case Button_Type.BT_SheJiao://社交
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("socialitypanel", false, true);
                }
                break;
            case Button_Type.BT_GongHui://公会
                {
                    // Guild needs at least the panel's level limit, otherwise a formatted message
                    // shows the required level. A guild id below 1 opens the guild list, and any
                    // other value opens the player's guild panel.
                    int iIinitLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_GongHui);
                    if (CGameWorld.MainRole().GetLevel() < iIinitLevel)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GongHui_Level"), iIinitLevel));
                        return;
                    }
                    if (CGameWorld.MainRole().m_iGuildId < 1)
                    {
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                        IcCommonUIManager.Instance.OpenWindow("guildpanel", false, true);
                    }
                    else
                    {
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                        IcCommonUIManager.Instance.OpenWindow("myguildpanel", false, true);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 其他按钮事件
    /// </summary>
    void TriggerOtherButtons(GameObject go, int iIndex)
    {
        Other_Button_Type button = (Other_Button_Type)iIndex;
        switch (button)
        {
            case Other_Button_Type.OBT_HuoYue: //活跃
                {
                    // Same level gate as the guild button. gotoTarget is set before the gift panel
                    // opens here.
                    int iIinitLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HuoYue);
                    if (CGameWorld.MainRole().GetLevel() < iIinitLevel)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HuoYue_Level"), iIinitLevel));
                        return;
                    }
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HuoYue;
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("libaopanel", false, true);
                }
                break;
            case Other_Button_Type.OBT_PaiMing: //排名
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("rankingpanel", false, true);
                }
                break;
            case Other_Button_Type.OBT_OnlineGift: //在线礼包
                {
                    // Opens the operating-activity window with gotoTarget preset to the
                    // online-gift page. OBT_OpActivity opens the same window without a target.
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_OnlineGift;
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("opActivity", false, true);
                }
                break;
            case Other_Button_Type.OBT_ChongZhi: //充值
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
                }
                break;
            case Other_Button_Type.OBT_OpActivity: //运营活动
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("opActivity", false, true);
                }
                break;
            case Other_Button_Type.OBT_QiRiActivity: //七日活动
            // Both members share this case, which only changes the window state.
            case Other_Button_Type.OBT_HeroGift: // 英雄礼包
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                }
                break;
            case Other_Button_Type.OBT_Chat: //聊天
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("citychat", false, true);
                }
                break;
            case Other_Button_Type.OBT_XiaoZhuShou://小助手
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("aidepanel", false, true);
                }
                break;
            case Other_Button_Type.OBT_GongGao://公告系统
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("announcepanel", false, true);
                }
                break;
            case Other_Button_Type.OBT_RedEnvelope://红包系统
                break;
            case Other_Button_Type.OBT_GuestConnect://访客连接
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("guestconnetpanel", false, true);
                }
                break;
        }
    }

    /// <summary>
    /// 第三级按钮
    /// </summary>
    /// <param name="go"></param>
    /// <param name="iIndex"></param>
    void TriggerThridButton(GameObject go, int iIndex)
    {
        Thrid_Button_Type button = (Thrid_Button_Type)iIndex;
        switch (button)
        {
            case Thrid_Button_Type.TBT_Shop: // 商店
                {
                    // 充值面板
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Shop;
                }
                break;
            case Thrid_Button_Type.TBT_System: // 系统
                {
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
                    IcCommonUIManager.Instance.OpenWindow("systempanel", false, true);
                }
                break;
        }
    }

    void TriggerSystemButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
        IcCommonUIManager.Instance.OpenWindow("systempanel", false, true);
    }
    #endregion

    #region 设置新增按钮
    /// <summary>
    /// Animates the button unlocked at ilvl into the menu. If the row or column already has buttons
    /// for this level, the new button takes the position of the one with the highest guide id. That
    /// button and every other one in the same line with a guide id at or below it slide one slot
    /// outward. If there is none, the new button goes one slot beyond the current line.
    /// </summary>
    public void SetAddButtonEffect(int ilvl)
    {
        IcButtonGuide buttonInfo = CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(ilvl);
        if (buttonInfo != null)
        {
            StopAllItween();

            bool isHoriontal = false;
            // 获取本等级中,引导Id最大的按钮，使用当前Id>=aMaxBtnId.Id才显示，否则使用按钮出现前的位置+1
            IcButtonGuide maxIdInfo = CGameWorld.GetRoleManager().GetMaxGuideIdButtonBaseLvl(ilvl, out isHoriontal);

            Vector3 v = Vector3.zero;

            if (maxIdInfo != null)
            {
                v = m_allButtons[maxIdInfo.m_iButtonIndex].transform.localPosition;
                if (isHoriontal) // 横向增加
                {
                    int iHoriontalCount = HoriontalButtonGuide.Count;
                    for (int i = 0; i < iHoriontalCount; i++)
                    {
                        if (HoriontalButtonGuide[i].m_iGuideId <= maxIdInfo.m_iGuideId)
                        {
                            // Each affected button is snapped to its cached rest position before
                            // the shift, so a tween left half-finished cannot skew the new
                            // position. The cache is then advanced by one slot, for example from x
                            // − 91 to x − 182.
                            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = m_allButtonVets[HoriontalButtonGuide[i].m_iButtonIndex];
                            m_allButtonVets[HoriontalButtonGuide[i].m_iButtonIndex] = new Vector3(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition.x - HORIZONTAL_INTERVAL,
                                                                                                  MainPos.y,
                                                                                                  MainPos.z);
                            // The tween target is the snapped x minus one slot, which equals the
                            // new cached value, over 0.2 s.
                            iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition.x - HORIZONTAL_INTERVAL,
                                                                                                             "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
                        }
                    }
                }
                else // 竖向增加
                {
                    int iVerticalCount = VerticalButtonGuide.Count;
                    for (int i = 0; i < iVerticalCount; i++)
                    {
                        if (VerticalButtonGuide[i].m_iGuideId <= maxIdInfo.m_iGuideId)
                        {
                            // Same as the row case but upward: cached y plus 89 becomes the new
                            // rest position and the tween target.
                            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = m_allButtonVets[VerticalButtonGuide[i].m_iButtonIndex];
                            m_allButtonVets[VerticalButtonGuide[i].m_iButtonIndex] = new Vector3(MainPos.x,
                                                                                                 m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition.y + VERTICAL_INTERVAL,
                                                                                                 MainPos.z);
                            iTween.MoveTo(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash("y", m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition.y + VERTICAL_INTERVAL,
                                                                                                         "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
                        }
                    }
                }
            }
            else
            {
                StopAllItween();
                if (isHoriontal)
                {
                    // One slot past the line's current length. With three row buttons (the
                    // farthest at 273), the new button goes to MainPos.x − 364.
                    int value = HoriontalButtonGuide.Count + 1;
                    v = new Vector3(MainPos.x - HORIZONTAL_INTERVAL * value, MainPos.y, MainPos.z);
                }
                else
                {
                    int value = VerticalButtonGuide.Count + 1;
                    v = new Vector3(MainPos.x, VERTICAL_INTERVAL * value + MainPos.y, MainPos.z);
                }
            }

            // The new button's rest position is cached before the fly-in, so a later
            // SetAddButtonEffect can shift it too.
            m_allButtonVets[buttonInfo.m_iButtonIndex] = v;

            SetDynamicButton(m_allButtons[buttonInfo.m_iButtonIndex], buttonInfo.m_iButtonIndex, v);
            // Afterwards the role manager is updated for the current level through
            // SetCurrentLvlButtonGuide.
            CGameWorld.GetRoleManager().SetCurrentLvlButtonGuide(CGameWorld.MainRole().GetLevel());
        }
    }


    /// <summary>
    /// 停止所有的iTween动作
    /// </summary>
    void StopAllItween()
    {
        int iCountButtons = 0;
        iCountButtons = HoriontalButtonGuide.Count;
        for (int i = 0; i < iCountButtons; i++)
        {
            iTween.Stop(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex]);
        }
        iCountButtons = VerticalButtonGuide.Count;
        for (int i = 0; i < iCountButtons; i++)
        {
            iTween.Stop(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex]);
        }
    }

    /// <summary>
    /// 设置动态按钮
    /// </summary>
    /// <param name="go"></param>
    /// <param name="v"></param>
    void SetDynamicButton(GameObject go, int iIndex, Vector3 v)
    {
        StartCoroutine(MoveButton(iIndex, v));
        SetButtonBg(true);

        // 按钮特效
        if (m_dynamicButtonEffect != null)
        {
            m_buttonEffect[iIndex] = CUtil.AddChild(go.transform.parent.gameObject, m_dynamicButtonEffect, false);
            m_buttonEffect[iIndex].transform.localPosition = v;
            m_buttonEffect[iIndex].transform.localScale = new Vector3(100f, 100f, 1f);
            StartCoroutine(DeleteEffect(m_buttonEffect[iIndex], iIndex, v));
        }

        // 新手引导中时设置按钮的引导提示
        if (IcNewGuideManagerUI.Instance != null && IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            // During the new-player guide, the guide sprite under the button, if any, is switched
            // on.
            IcGuideSpriteUI guideSprite = go.GetComponentInChildren<IcGuideSpriteUI>();

            if (guideSprite != null)
            {
                guideSprite.SetNewGuide();
            }
        }
    }

    /// <summary>
    /// Timeline from the start: at 0 s the button is shown at a corner point built from
    /// GetScreenVector (−x/2 + 55, y/2 + 75, z −10). At 1 s it tweens to v over 1 s. The move
    /// effect is removed 1.5 s after that, at about 2.5 s.
    /// </summary>
    IEnumerator MoveButton(int iIndex, Vector3 v)
    {
        GameObject moveEffect = null;
        if (m_moveEffect != null)
        {
            // The move effect is a child of the button itself, so it travels with it.
            moveEffect = CUtil.AddChild(m_allButtons[iIndex], m_moveEffect, false);
            m_buttonMoveEffect[iIndex] = moveEffect;
        }

        m_allButtons[iIndex].SetActive(true);
        Vector2 vect = CGameWorld.GetUIDataManager().GetScreenVector();
        m_allButtons[iIndex].transform.localPosition = new Vector3(-vect.x / 2 + 55f, vect.y / 2 + 75f, -10f);
        yield return new WaitForSeconds(1f);
        iTween.MoveTo(m_allButtons[iIndex], iTween.Hash("position", v, "time", 1f, "islocal", true, "easetype", iTween.EaseType.linear));
        StartCoroutine(DeleteMoveEffect(moveEffect, iIndex));
    }

    /// <summary>
    /// Waits 2.01 s, just past the end of MoveButton's 1 s delay plus 1 s tween, and then snaps the
    /// button exactly to v. The destination effect is destroyed about 0.8 s later.
    /// </summary>
    IEnumerator DeleteEffect(GameObject effect, int iIndex, Vector3 v)
    {
        yield return new WaitForSeconds(2.01f);

        m_allButtons[iIndex].SetActive(true);
        m_allButtons[iIndex].transform.localPosition = v;
        yield return new WaitForSeconds(0.8f);

        if (effect != null)
        {
            CUtil.Destroy(effect);
        }

        SetButtonBg(false);
    }

    /// <summary>
    /// Only acts when an effect instance was created, that is when m_moveEffect is set.
    /// </summary>
    IEnumerator DeleteMoveEffect(GameObject moveEffect, int iIndex)
    {
        yield return new WaitForSeconds(1.5f);
        if (moveEffect != null)
        {
            CUtil.Destroy(moveEffect);

            CUtil.Destroy(m_buttonMoveEffect[iIndex]);
        }
    }
    #endregion 动态按钮

    #region 主UI-ui-esc处理
    /// <summary>
    /// Re-enabling always ends in the spread layout. It either resets the saved shrink flag and
    /// reruns SetInitState next frame, or it places the row and column directly. Leftover fly-in
    /// effects from an interrupted animation are destroyed first.
    /// </summary>
    void OnEnable()
    {
        // 此时检测，额外引导是否有配置且已经过了新手引导，则断导入当前等级的引导
        if (IcNewGuideManagerUI.Instance != null && CGameWorld.MainRole() != null && !IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            int iCurrentLvl = CGameWorld.MainRole().GetLevel();
            // Outside the new-player guide, the guide lists are rebuilt when the level is above 20
            // or when the current level has no guide entry.
            if (iCurrentLvl > 20 || CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(iCurrentLvl) == null)
            {
                //显示等级变化时，新的按钮的引导
                CGameWorld.GetRoleManager().SetInitButtonGuide(iCurrentLvl);
            }
        }

        SetButtonBg(false);

        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_buttonEffect[i] != null)
            {
                CUtil.Destroy(m_buttonEffect[i]);
            }

            if (m_buttonMoveEffect[i] != null)
            {
                CUtil.Destroy(m_buttonMoveEffect[i]);
            }
        }

        if (CGameWorld.GetUIDataManager().ShrinkMenuEnable)
        {
            // The flag is cleared before the deferred SetInitState reads it, so that call takes
            // the spread branch.
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
            StartCoroutine(SetInitStateNextFrame());
        }
        else
        {
            // This direct path repositions only the row and column. The rotate object, the system
            // button and the third-level buttons keep their current state.
            if (CGameWorld.IsGameOnline())
            {
                for (int i = 0; i < MAX_BUTTON_NUM; i++)
                {
                    m_allButtons[i].SetActive(false);
                }
            }

            // 横排
            int iCountButtons = HoriontalButtonGuide.Count;
            // Same slot formula as SetInitState: list index i sits (count − i) slots out.
            for (int i = 0; i < iCountButtons; i++)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x - Math.Abs(iCountButtons - i) * HORIZONTAL_INTERVAL,
                                                                                                           MainPos.y, MainPos.z);
            }

            // 竖排
            iCountButtons = VerticalButtonGuide.Count;
            for (int i = 0; i < iCountButtons; i++)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3(MainPos.x,
                                                                                                          MainPos.y + Mathf.Abs(iCountButtons - i) * VERTICAL_INTERVAL, MainPos.z);
            }
        }
    }

    void OnDisable()
    {

    }
    #endregion

    #region 主UI-ui按钮处理
    /// <summary>
    /// Returns the role manager's list at each access, so counts and entries reflect any rebuild
    /// made by SetInitButtonGuide.
    /// </summary>
    List<IcButtonGuide> HoriontalButtonGuide
    {
        get
        {
            return CGameWorld.GetRoleManager().HorizontalButtonGuides;
        }
    }

    List<IcButtonGuide> VerticalButtonGuide
    {
        get
        {
            return CGameWorld.GetRoleManager().VerticalButtonGuides;
        }
    }

    /// <summary>
    /// A click while shrunk first rebuilds the guide lists for the current level, so buttons
    /// unlocked meanwhile take part in the spread.
    /// </summary>
    void OnClick()
    {
        if (m_isClick)
        {
            if (CGameWorld.MainRole() != null)
            {
                int iLvl = CGameWorld.MainRole().GetLevel();
                CGameWorld.GetRoleManager().SetInitButtonGuide(iLvl);
            }
            SetSpreadButtons(); // 设置展开主界面按钮状态
        }
        else
        {
            SetShrinkButtons(); // 设置收缩主界面按钮状态
        }
    }

    /// <summary>
    /// 设置展开按钮的数据
    /// </summary>
    void SetSpreadButtons()
    {
        int iCountButtons = 0;
        iCountButtons = HoriontalButtonGuide.Count;
        for (int i = 0; i < iCountButtons; i++)
        {
            if (m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", MainPos.x - Math.Abs(iCountButtons - i) * HORIZONTAL_INTERVAL,
                                                                                                 "time", Math.Abs(iCountButtons - i) * TIME_INTERVAL, "islocal", true,
                                                                                                 "easetype", iTween.EaseType.linear));
            }
        }
        iCountButtons = VerticalButtonGuide.Count;
        for (int i = 0; i < iCountButtons; i++)
        {
            if (m_allButtons[VerticalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash("y", MainPos.y + Math.Abs(iCountButtons - i) * VERTICAL_INTERVAL,
                                                                                                 "time", Math.Abs(iCountButtons - i) * TIME_INTERVAL, "islocal", true,
                                                                                                 "easetype", iTween.EaseType.linear));
            }
        }

        // iCountButtons now holds the vertical count, so the rotation lasts 0.05 s per column
        // button.
        iTween.RotateTo(m_rotateObj, iTween.Hash("z", 180f, "islocal", true, "time", TIME_INTERVAL * iCountButtons, "onstart", "OnStartTrueRotate",
                                                 "onstarttarget", gameObject, "oncomplete", "OnCompleteTrueRotate", "oncompletetarget", gameObject));

        // 系统按钮
        if (m_systemButton != null)
        {
            // The count is raised to 1 when there are no column buttons, so the system button's
            // tween never has zero duration. It moves down onto the centre.
            int iValue = iCountButtons == 0 ? 1 : iCountButtons;
            iTween.MoveTo(m_systemButton, iTween.Hash("y", MainPos.y, "time", iValue * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
        }

        // 三级按钮
        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
        {
            if (m_allThridButtons[i] != null)
            {
                int iValue = 2;
                // Button 0 runs for 0.1 s with no delay, and button 1 runs for 0.05 s after a 0.05
                // s delay, so both reach the centre at 0.1 s.
                iTween.MoveTo(m_allThridButtons[i], iTween.Hash("y", MainPos.y, "time", (iValue - i) * TIME_INTERVAL, "delay", i * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
    }

    /// <summary>
    /// Read-only view of m_isClick: true while shrunk.
    /// </summary>
    public bool IsClick
    {
        get { return m_isClick; }
    }

    /// <summary>
    /// 保存按钮中参考按钮的当前坐标
    /// </summary>
    Vector3 MakePosition
    {
        get;
        set;
    }
    /// <summary>
    /// 保存参考按钮的碰撞盒
    /// </summary>
    BoxCollider MakeCollider
    {
        get;
        set;
    }
    /// <summary>
    /// Mirrors m_isClick in the rotation callbacks. SetShrinkButtons sets it true just before
    /// TriggerStrengthButton reads it.
    /// </summary>
    bool IsMakeClick
    {
        get;
        set;
    }

    /// <summary>
    /// Runs from the spread rotation's onstart. It activates the listed buttons so they are visible
    /// while sliding out, and hides the system button.
    /// </summary>
    void OnStartTrueRotate()
    {
        m_covercollider.enabled = true;
        for (int i = 0; i < HoriontalButtonGuide.Count; i++)
        {
            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
        }
        for (int i = 0; i < VerticalButtonGuide.Count; i++)
        {
            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
        }
        if (m_systemButton != null)
        {
            m_systemButton.SetActive(false);
        }
    }

    /// <summary>
    /// Final step of a spread. It fixes the rotation at 180, stores the flag in ShrinkMenuEnable
    /// and hides the third-level buttons.
    /// </summary>
    void OnCompleteTrueRotate()
    {
        m_isClick = false;
        IsMakeClick = m_isClick;
        MakePosition = m_allButtons[2].transform.localPosition;
        MakeCollider = m_allButtons[2].GetComponent<BoxCollider>();
        if (CGameWorld.GetUIDataManager() != null)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        }
        m_rotateObj.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
        m_covercollider.enabled = false;

        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++) // 三级按钮隐藏
        {
            if (m_allThridButtons[i] != null)
            {
                m_allThridButtons[i].SetActive(false);
            }
        }
    }

    void OnStartFalseRotate()
    {
        m_covercollider.enabled = true;
    }

    /// <summary>
    /// Final step of a shrink. It hides the listed buttons, which now sit on the centre, and shows
    /// the third-level and system buttons. SetThridShop may then hide the shop entry again.
    /// </summary>
    void OnCompleteFalseRotate()
    {
        m_isClick = true;
        IsMakeClick = m_isClick;
        if (CGameWorld.GetUIDataManager() != null)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        }
        m_rotateObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        for (int i = 0; i < HoriontalButtonGuide.Count; i++)
        {
            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(false);
        }
        for (int i = 0; i < VerticalButtonGuide.Count; i++)
        {
            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(false);
        }

        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++) // 三级按钮显示
        {
            if (m_allThridButtons[i] != null)
            {
                m_allThridButtons[i].SetActive(true);
            }
        }
        SetThridShop();

        if (m_systemButton != null)
        {
            m_systemButton.SetActive(true);
        }
        m_covercollider.enabled = false;
        return;
    }

    /// <summary>
    /// Reverse of SetSpreadButtons with staggered starts. Button i waits i × 0.05 s and then runs
    /// (count − i) × 0.05 s, so all arrive together. For example, with count 3 every button lands
    /// at 0.15 s.
    /// </summary>
    void SetShrinkButtons()
    {
        IsMakeClick = true;
        // At this point IsMakeClick is true and the menu is spread, so TriggerStrengthButton hides
        // m_strengthFortyLvlParent and sets IsMakeClick back to false.
        TriggerStrengthButton();

        int iCountButtons = 0;
        iCountButtons = HoriontalButtonGuide.Count;
        int iHoriontalCount = iCountButtons;
        for (int i = 0; i < iCountButtons; i++)
        {
            if (m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", MainPos.x,
                                                                                                "time", Math.Abs(iCountButtons - i) * TIME_INTERVAL,
                                                                                                "delay", i * TIME_INTERVAL,
                                                                                                "islocal", true,
                                                                                                "easetype", iTween.EaseType.linear));
            }
        }
        iCountButtons = VerticalButtonGuide.Count;
        for (int i = 0; i < iCountButtons; i++)
        {
            if (m_allButtons[VerticalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash("y", MainPos.y,
                                                                                                "time", Math.Abs(iCountButtons - i) * TIME_INTERVAL,
                                                                                                "delay", i * TIME_INTERVAL,
                                                                                                "islocal", true,
                                                                                                "easetype", iTween.EaseType.linear));
            }
        }

        // The rotation time uses the saved row count, while the system-button tween below uses the
        // column count held in iCountButtons.
        iTween.RotateTo(m_rotateObj, iTween.Hash("z", 0f, "islocal", true, "time", TIME_INTERVAL * iHoriontalCount, "onstart", "OnStartFalseRotate",
                                                 "onstarttarget", gameObject, "oncomplete", "OnCompleteFalseRotate", "oncompletetarget", gameObject));
        if (m_systemButton != null)
        {
            int iValue = iCountButtons == 0 ? 1 : iCountButtons;
            // The system button rises to one slot above the centre, matching the shrunk layout in
            // SetInitState.
            iTween.MoveTo(m_systemButton, iTween.Hash("y", VERTICAL_INTERVAL + MainPos.y, "time", iValue * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        // 三级按钮
        for (int i = 0; i < MAX_THR_BUTTON_NUM; i++)
        {
            int iValue = 2;
            if (m_allThridButtons[i] != null)
            {
                // Third-level buttons rise to 178 and 89 above the centre over 0.1 s and 0.05 s.
                iTween.MoveTo(m_allThridButtons[i], iTween.Hash("y", VERTICAL_INTERVAL * (iValue - i) + MainPos.y, "time", (iValue - i) * TIME_INTERVAL, "islocal", true, "easetype", iTween.EaseType.linear));
            }
        }
    }

    /// <summary>
    /// Does nothing while shrunk. Otherwise it sets the forty-level parent active to the inverse of
    /// IsMakeClick and then flips IsMakeClick.
    /// </summary>
    void TriggerStrengthButton()
    {
        if (IsClick)
        {
            return;
        }

        if (m_strengthFortyLvlParent != null)
        {
            m_strengthFortyLvlParent.SetActive(!IsMakeClick);
        }
        IsMakeClick = !IsMakeClick;
    }

    // 设置三级商店按钮
    public void SetThridShop()
    {
        if (m_allThridButtons[0] != null)
        {
            bool isShow = CGameWorld.GetRoleManager().IsButtonGuideShow(5);
            m_allThridButtons[0].SetActive(isShow);
        }
    }
    #endregion 主UI-ui按钮部分

    #region 在线礼包倒计时
    /// <summary>
    /// Drives the online-gift button and its countdown label. When the activity is absent, the
    /// button is hidden and the repeating "TickOnlineGift" invoke is cancelled. When there is no
    /// gift entry for the current index, the button is hidden.
    /// </summary>
    void TickOnlineGift()
    {
        if (m_timeOnlineGift == null)
        {
            return;
        }
        GameObject go = m_allOthersButtons[(int)Other_Button_Type.OBT_OnlineGift];
        if (go == null)
        {
            return;
        }
        if (!IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift))
        {
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
            CancelInvoke("TickOnlineGift");
            return;
        }
        string strOnlineGiftTime = "00:00:00";

        // 今日在线礼包 
        stOnlineGift aItem = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);

        if (aItem != null)
        {
            if (!go.activeSelf)
            {
                go.SetActive(true);
            }
            // Elapsed time is serverTime minus the gift's start time, clamped at 0, and the
            // remainder is clamped at 0 too. For example, with iNeedTime 600 and 250 s elapsed,
            // 350 is formatted in green.
            int iTotalTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            iTotalTime = Mathf.Max(0, iTotalTime);
            int iRemainTime = aItem.iNeedTime - iTotalTime;
            iRemainTime = Mathf.Max(0, iRemainTime);

            if (iRemainTime > 0)
            {
                m_timeOnlineGift.enabled = true;
                strOnlineGiftTime = CUtil.GetFromTimeNum(iRemainTime, false);

                m_timeOnlineGift.color = Color.green;
                m_timeOnlineGift.text = strOnlineGiftTime;
            }
            else
            {
                // Once the remainder reaches 0 the label is disabled, but the button stays
                // visible.
                m_timeOnlineGift.enabled = false;
            }
        }
        else if (go.activeSelf)
        {
            go.SetActive(false);
        }
    }
    #endregion 在线礼包倒计时

    /// <summary>
    /// Runs every second from Start. It returns early, leaving the button as it is, when the label
    /// is missing, the seven-day activity UI is not open, or the button is missing.
    /// </summary>
    void TickHeroGift()
    {
        if (m_timeHeroGift == null)
        {
            return;
        }

        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity))
        {
            return;
        }
        GameObject go = m_allOthersButtons[(int)Other_Button_Type.OBT_HeroGift];

        if (null == go)
        {
            return;
        }

        if (!go.activeSelf)
        {
            go.SetActive(true);
        }

        // When the claimable state is set the label is blank. Otherwise it shows the time to zero
        // from CUtil.GetDistanceZeroTime(true).
        if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can))
        {
            m_timeHeroGift.text = string.Empty;
        }
        else
        {
            m_timeHeroGift.text = CUtil.GetFromTimeNum(CUtil.GetDistanceZeroTime(true), false);
        }
    }

    void SetButtonBg(bool bShow)
    {
    }
}
