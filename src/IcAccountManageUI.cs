/*
 * Runs a Unity settings and account panel. Start copies saved audio, quality and visibility
 * settings from IcSystemConfig into the toggles' start states, then hooks handlers that write each
 * later change back. It also shows role, server and RAM text. It hashes the device identifier into
 * m_systemInfo, which is used both to spot a guest login and for the binding calls. Switching
 * account or role goes through the game world and, for some SDKs, the Android activity. Gift-code
 * redemption and account-detail changes send signed HTTP requests, and coroutines hand the replies
 * back.
 */
using UnityEngine;
using System;
using System.Collections;

public class IcAccountManageUI : MonoBehaviour
{
    [SerializeField]
    private UIToggle m_backgroundMusic; 
    [SerializeField]
    private UIToggle m_soundEffect;

    [SerializeField]
    private UIToggle m_EffectOpenOrNot;

    [SerializeField]
    private UIToggle m_high;
    [SerializeField]
    private UIToggle m_standard;
    [SerializeField]
    private UIToggle m_low;
    [SerializeField]
    private UIToggle m_hideChatVIP;
    [SerializeField]
    private UIToggle m_showPlayer;
    [SerializeField]
    private UIToggle m_showPlayerName;
    [SerializeField]
    private UIToggle m_showDropItemName;
    [SerializeField]
    private UIToggle m_showQuanping;

    [SerializeField]
    private UILabel m_accountName;
    [SerializeField]
    private UILabel m_roleName;
    [SerializeField]
    private UILabel m_serverName;

	[SerializeField]
	private UILabel m_RamText;

    /// <summary>
    /// Device identifier after CUtil.Md5, set by SetBaseInfo. A stored user name equal to this
    /// value marks a guest login, and both guest-binding calls send it.
    /// </summary>
    private string m_systemInfo;

    [SerializeField]
    private GameObject m_contactUs;
    [SerializeField]
    private GameObject m_switchAccount;
    [SerializeField]
    private GameObject m_switchRole;

    [SerializeField]
    private GameObject m_buttonParents;

    private const int MAX_WEB_NUM = 4;
    /// <summary>
    /// Filled by InitDownButtons and read by TriggerButtonEvent through the index each cloned
    /// button carries. Slots after the first null from GetWebUrl stay unset.
    /// </summary>
    private stWebUrl[] m_pWebUrl = new stWebUrl[4];

    [SerializeField]
    private GameObject m_duiHuanUI;
    /// <summary>
    /// Indexed by DuiHuanButton: 0 opens the gift-code panel, 1 submits the code, 2 closes the
    /// panel. InitializeDuiHuan passes each index to its click listener.
    /// </summary>
    [SerializeField]
    private GameObject[] m_button = new GameObject[3];
    [SerializeField]
    private UIInput m_input;
    const string URL_LPREQUEST = "http://interface.example/PayInterface/NewUserInterface/ad18564b-900f-44ud-90db-cr3d8b24e5h7.aspx?";

    [SerializeField]
    private GameObject m_BangdingBtn;
    [SerializeField]
    private GameObject m_registerPart;
    [SerializeField]
    private UIInput m_registerAccount;
    [SerializeField]
    private UIInput m_registerPassword;
    [SerializeField]
    private UIInput m_registerPasswordRepeat;
    [SerializeField]
    private GameObject m_registerSureButton;
    [SerializeField]
    private GameObject m_registerCancleButton;

    [SerializeField]
    private GameObject[] m_xuanxiang = new GameObject[2];
    [SerializeField]
    private GameObject m_xuiGaiUI;
    /// <summary>
    /// Indexed by XiuGaiButton: 0 asks the server for the account's status, 1 submits the change, 2
    /// closes the panel. ShowBangdingbtn shows slot 0 only while the bind button is hidden.
    /// </summary>
    [SerializeField]
    private GameObject[] m_xuiGaibutton = new GameObject[3];
    /// <summary>
    /// Slots as SendGiftWanShanKey uses them: 0 old password, 1 new password, 2 repeated new
    /// password, 3 phone, 4 email, 5 ID number.
    /// </summary>
    [SerializeField]
    private UIInput[] m_inputList = new UIInput[6];
    [SerializeField]
    private UILabel m_zhangHao;
    const string URL_LPREQUEST_YANZHEN = "http://interface.example/Mobile/UserChangePW.aspx?fgame=fmzlm2&username={0}";
    /// <summary>
    /// Set from the status reply in onZhuangTaiComplete. When true, SendGiftWanShanKey also checks
    /// the phone, email and ID fields.
    /// </summary>
    bool m_isMobile = false;
    /// <summary>
    /// New password hash built before the change request is sent. It is copied to the app's UserPwd
    /// only when the reply reports success, so a failed change leaves the old password check in
    /// place.
    /// </summary>
    string m_strUserPwd;

    private enum DuiHuanButton
    {
        Button_Open = 0,
        Button_Duihuan = 1,
        Button_Off = 2,
    }

    private enum XiuGaiButton
    {
        Button_Open = 0,
        Button_TiJiao = 1,
        Button_Off = 2,
    }

    /// <summary>
    /// Registers the panel with IcCommonUIManager in Awake, before any Start runs, so other code
    /// can reach ShowBangdingbtn, BangdingGuest and CloseWindows through the manager.
    /// </summary>
    void Awake()
    {
        IcCommonUIManager.Instance.AccountManager = this;
    }
	
	/// <summary>
	/// Order matters here. InitPlayerPrefs sets the toggles' start states before any handler is
	/// attached. SetBaseInfo must run before InitAccount, because GetSystemInfo returns false while
	/// m_systemInfo is empty, so a guest would never be detected.
	/// </summary>
	void Start () 
    {
        InitPlayerPrefs();

        SetBaseInfo();

        InitToggle();

        InitCheck();

        InitAccount();

        InitButtons();

        InitializeDuiHuan();

        InitRegisterButton();
        InitializeXiuGai();

        InitLanguage();
	}

    private void InitLanguage()
    {
        // The localized strings store line breaks as a literal backslash-n, and Replace turns them
        // into real newlines. Each label is looked up as a child named "Label" under its control.
        m_switchAccount.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_1").Replace("\\n", "\n");
        m_switchRole.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_2").Replace("\\n", "\n");
        m_contactUs.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_14").Replace("\\n", "\n"); 

        m_backgroundMusic.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_3");

        m_soundEffect.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_4");
        
        transform.Find("infos/quality/tip").GetComponent<UILabel>().text = Language.Get("Sys_ID_5");
        m_high.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_6");
        m_standard.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_7");
        m_low.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_8");

        m_showPlayer.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_9");
        m_showPlayerName.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_10");
        m_showDropItemName.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_11");
        m_button[0].transform.Find("Label").GetComponent<UILabel>().text = Language.Get("TextBtn_DuiHuanLiBao");
        m_button[1].transform.Find("Label").GetComponent<UILabel>().text = Language.Get("TextExchange");
        m_duiHuanUI.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("GiftChargeTitle");
        m_input.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("TextGiftChargeCode");
        m_EffectOpenOrNot.transform.Find("Label").GetComponent<UILabel>().text = Language.Get("Sys_ID_13");

        m_xuiGaibutton[0].transform.Find("Label").GetComponent<UILabel>().text = Language.Get("TextChangeIDInfo");
    }

    /// <summary>
    /// 绑定游客账号
    /// </summary>
    private void InitBangDingGuest()
    {
        // Sends a null name with the UID-lookup type, whereas InitAccount sends an empty string
        // for the same lookup.
        CGameWorld.GetUIDataManager().BangDingGuest(null, m_systemInfo, EInterfaceUserBand_DoType.DoType_RoleList_GetUserName_ByUid);
    }

    public void ShowBangdingbtn(bool bshow)
    {
        // The bind button and the change-info button (slot 0) are shown in opposite states, so
        // only one of them is visible at a time.
        m_BangdingBtn.SetActive(bshow);
        m_xuiGaibutton[0].SetActive(!bshow);
    }

    void InitPlayerPrefs()
    {
        // 音乐静音开关
        if (m_backgroundMusic != null)
        {
            // Toggle checked means sound on, so the start state is the inverse of the mute flag.
            // For example, Music muted gives startsActive false.
            bool mMute = IcSystemConfig.audioSystem.GetMute(eAudioType.Music);
            m_backgroundMusic.startsActive = !mMute; 
        }

        // 音效静音开关
        if (m_soundEffect != null)
        {
            bool mMute = IcSystemConfig.audioSystem.GetMute(eAudioType.Sound);
            m_soundEffect.startsActive = !mMute; 
        }

		// 音效开关
		if (m_EffectOpenOrNot != null)
		{
			bool mMute = IcSystemConfig.audioSystem.GetMute(eAudioType.Effect);
			m_EffectOpenOrNot.startsActive = !mMute; 
		}

        // 聊天头像开关
        if (m_EffectOpenOrNot != null)
        {
            bool mVipVisible = IcSystemConfig.ShowPlayerVIP;
            m_hideChatVIP.startsActive = !mVipVisible; 
        }

        // 画质设置
        int quality = IcSystemConfig.Quality;
        switch (quality)
        {
            case 1:// --低
                SetCheckBoxStartState(m_low, true);
                break;
            case 2:// --标准
                SetCheckBoxStartState(m_standard, true);
                break;
            case 3:// --高
                SetCheckBoxStartState(m_high, true);
                break;
            default:
                break;
        }

        // 其他玩家显示开关
        if (m_showPlayer != null)
        {
            bool mShow = IcSystemConfig.ShowPlayer;
            // The stored flag is inverted here, and OnStateChangeShowPlayer inverts it again on
            // write. A checked toggle therefore means other players are hidden, and the two
            // directions agree.
            m_showPlayer.startsActive = !mShow; 
        }

        // 其他玩家名字显示开关
        if (m_showPlayerName != null)
        {
            bool mShow = IcSystemConfig.ShowPlayerName;
            m_showPlayerName.startsActive = !mShow; 
        }

        // The fullscreen toggle is hidden here, although InitCheck still attaches its validator.
        m_showQuanping.gameObject.SetActive(false);
    }

    void InitToggle()
    {
        // 音乐静音开关
        if (m_backgroundMusic != null)
        {
            // The audio toggles use onChange, read through UIToggle.current. Quality, VIP and
            // visibility toggles use a validator instead, which receives the new state directly.
            EventDelegate.Add(m_backgroundMusic.onChange, OnStateChangeMusic);
        }

        // 音效静音开关
        if (m_soundEffect != null)
        {
            EventDelegate.Add(m_soundEffect.onChange, OnStateChangeSound);
        }

		// 音效开关
		if (m_EffectOpenOrNot != null)
		{
			EventDelegate.Add(m_EffectOpenOrNot.onChange, OnStateChangeEffect);
		}

        // 高
        if (m_high != null)
        {
            m_high.validator = OnStateChangeHigh;
        }
        
        // 标准
        if (m_standard != null)
        {
            m_standard.validator = OnStateChangeNormal;
        }

        // 低
        if (m_low != null)
        {
            m_low.validator = OnStateChangeLow;
        }
        // VIP可见性
        if (m_hideChatVIP != null)
        {
            m_hideChatVIP.validator = OnStateChangeVipVisivle;
        }
       
    }

    /// <summary>
    /// 设置开启状态
    /// </summary>
    /// <param name="checkBox"></param>
    /// <param name="check"></param>
    void SetCheckBoxStartState(UIToggle checkBox, bool check)
    {
        if (checkBox != null)
        {
            checkBox.startsActive = check;
        }
    }

    void OnStateChangeMusic()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        // Stores the inverse of the toggle value, so checking the toggle unmutes music and
        // unchecking it mutes music.
        IcSystemConfig.audioSystem.SetMute(eAudioType.Music, !UIToggle.current.value);
    }

    void OnStateChangeSound()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        IcSystemConfig.audioSystem.SetMute(eAudioType.Sound, !UIToggle.current.value);
    }

	/// <summary>
	/// 音效开关（UI与特效）
	/// </summary>
    void OnStateChangeEffect()
    {
        if (UIToggle.current == null)
        {
            return;
        }
			// 关闭音效开关（UI与特效）
		IcSystemConfig.audioSystem.SetMute(eAudioType.Effect, !UIToggle.current.value);
    }

    /// <summary>
    /// Only a call with check true writes Quality. A call with false leaves it alone, so unchecking
    /// high never overwrites the value just set by the newly chosen option. Returning true always
    /// accepts the change.
    /// </summary>
    bool OnStateChangeHigh(bool check)
    {
        if (check)
        {
            IcSystemConfig.Quality = 3;
        }

        return true;
    }

    bool OnStateChangeNormal(bool check)
    {
        if (check)
        {
            IcSystemConfig.Quality = 2;
        }

        return true;
    }

    bool OnStateChangeLow(bool check)
    {
        if (check)
        {
            IcSystemConfig.Quality = 1;
        }

        return true;
    }

    bool OnStateChangeVipVisivle(bool check)
    {
        // Checked means VIP heads are hidden in chat, which matches the inverted start state in
        // InitPlayerPrefs.
        IcSystemConfig.ShowPlayerVIP = !check;

        return true;
    }

    void InitCheck()
    {
        // 其他玩家显示开关
        if (m_showPlayer != null)
        {
            m_showPlayer.validator = OnStateChangeShowPlayer;
        }

        // 其他玩家名字显示开关
        if (m_showPlayerName != null)
        {
            m_showPlayerName.validator = OnStateChangeShowPlayerName;
        }

        // 全屏开关
        if (m_showQuanping != null)
        {
            m_showQuanping.validator = OnStateChangeShowWindows;
        }
    }

    bool OnStateChangeShowPlayer(bool check)
    {
        IcSystemConfig.ShowPlayer = !check;

        return true;
    }

    bool OnStateChangeShowPlayerName(bool check)
    {
        IcSystemConfig.ShowPlayerName = !check;

        return true;
    }

    /// <summary>
    /// bDirty records whether the screen mode actually changed. Only a real change starts the
    /// delayed panel refresh and saves ShowQuanping; re-selecting the current mode does neither.
    /// </summary>
    bool OnStateChangeShowWindows(bool check)
    {
        bool bDirty = false; // 是否全屏状态改变了

        if (check)
        {
            if (!Screen.fullScreen)
            {
                Resolution[] resolutions = Screen.resolutions;

                // Takes the last entry of Screen.resolutions, which Unity lists lowest first, so
                // the display's largest mode is used for fullscreen.
                Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
                Screen.fullScreen = true;

                bDirty = true;
            }
        }
        else
        {
            if (Screen.fullScreen)
            {
                // Leaving fullscreen always drops to a fixed 1024x768 window.
                Screen.SetResolution(1024, 768, false);

                bDirty = true;
            }
        }

        if (bDirty)
        {
            StartCoroutine(waitForChangeWindows(check));
        }

        return true;
    }

    IEnumerator waitForChangeWindows(bool check)
    {
        // Waits 0.2 seconds for the resolution change to take effect. It then deactivates and
        // reactivates the system panel so its layout is rebuilt at the new size, and only after
        // that persists the new fullscreen flag.
        yield return new WaitForSeconds(0.2f);

        if (IcCommonUIManager.Instance.SystemPanelManage != null)
        {
            IcCommonUIManager.Instance.SystemPanelManage.SetThisActive(false);
            IcCommonUIManager.Instance.SystemPanelManage.SetThisActive(true);
        }

        IcSystemConfig.ShowQuanping = check;
    }

    /// <summary>
    /// These three setters are write-only and do nothing when their label is unassigned.
    /// </summary>
    string AccountName
    {
        set
        {
            if (m_accountName != null)
            {
                m_accountName.text = value;
            }
        }
    }

    string RoleName
    {
        set
        {
            if (m_roleName != null)
            {
                m_roleName.text = value;
            }
        }
    }

    string ServerName
    {
        set
        {
            if (m_serverName != null)
            {
                m_serverName.text = value;
            }
        }
    }

    void InitAccount()
    {
        // Each line is a localized caption wrapped in the normal colour format, followed by the
        // plain value.
        string mColor = IcColorDB.GetColorFormatStr(IcColorDB.Normal, Language.Get("TextRoleName") + ": ");
        RoleName = string.Format("{0}{1}", mColor, CGameWorld.MainRole().GetName());

        mColor = IcColorDB.GetColorFormatStr(IcColorDB.Normal, Language.Get("Sys_ID_12") + ": ");
        bool isExist = PlayerPrefs.HasKey("userName");
        string guest = string.Empty;
        if (isExist)
        {
            guest = PlayerPrefs.GetString("userName");
        }
        // A guest is detected when the saved "userName" equals the hashed device id. With no saved
        // name, guest stays empty and the comparison is false.
        bool isGuest = GetSystemInfo(guest);
        string showAccount = isGuest ?  Language.Get("LOGIN_VISITOR") : guest;
        if (isGuest)
        {
            // For a guest, asks the UI data manager to look up the user name by device id.
            CGameWorld.GetUIDataManager().BangDingGuest(string.Empty, m_systemInfo, EInterfaceUserBand_DoType.DoType_RoleList_GetUserName_ByUid);
        }
        mColor = IcColorDB.GetColorFormatStr(IcColorDB.Normal, Language.Get("Server") + ": ");
        ServerName = string.Format("{0}{1}", mColor, CGameWorld.GetApp().serverName);
		// SystemInfo.systemMemorySize is reported in megabytes. For example, 3072 / 1024 gives
		// 3.00, shown as "RAM: 3.00 G" with two decimals.
		float gb = SystemInfo.systemMemorySize / 1024.0f;
		m_RamText.text = IcColorDB.GetColorFormatStr(IcColorDB.Normal, "RAM: ") + gb.ToString("f2") + " G";
    }

    void SetBaseInfo()
    {
        // Hashes the device identifier with CUtil.Md5 and keeps only the hash in m_systemInfo.
        m_systemInfo = SystemInfo.deviceUniqueIdentifier;
        m_systemInfo = CUtil.Md5(m_systemInfo);
    }

    /// <summary>
    /// Returns true only when m_systemInfo is non-empty and exactly equal to str, using ordinal
    /// string comparison.
    /// </summary>
    bool GetSystemInfo(string str)
    {
        if (string.IsNullOrEmpty(m_systemInfo))
        {
            return false;
        }
        if (string.Equals(str, m_systemInfo))
        {
         
            return true;
        }
        return false;
    }

    void InitButtons()
    {
        if (m_switchAccount != null)
        {
            UIEventListener.Get(m_switchAccount).onClick = TriggerSwitchAccount;
        }
        if (m_switchRole != null)
        {
            UIEventListener.Get(m_switchRole).onClick = TriggerSwitchRole;
        }
        if (m_BangdingBtn != null)
        {
            UIEventListener.Get(m_BangdingBtn).onClick = TriggerBangding;
        }
        if (m_contactUs != null)
        {
            UIEventListener.Get(m_contactUs).onClick = TriggerContactUs;
        }
    }

    public void GetBackBtn()
    {
        // Runs the same path as clicking the switch-account button, passing that button as the
        // sender.
        TriggerSwitchAccount(m_switchAccount);
    }

    /// <summary>
    /// 联系我们
    /// </summary>
    /// <param name="go"></param>
    void TriggerContactUs(GameObject go)
    {
        PlatformScript.Instance.ContactUS();
    }

    /// <summary>
    /// 账号切换
    /// </summary>
    /// <param name="go"></param>
    void TriggerSwitchAccount(GameObject go)
    {
        // Closes the system panel, shows the loading screen and restarts login before handling the
        // SDK-specific part.
        IcCommonUIManager.Instance.DeleteWindow("systempanel");
        CGameWorld.GetUIManager().ShowLoading();
        CGameWorld.GetGameHandler().LoginAgain();
        switch (CGameWorld.GetSDKManager().m_eSDKType)
        {
            case ESDKType.ESDK_uc:
            case ESDKType.ESDK_qihu:
            case ESDKType.ESDK_bd:
            case ESDKType.ESDK_xiaomi:
                // For these SDKs, calls "switchlogin" on the current Android activity, reached
                // through UnityPlayer.currentActivity. The using blocks release the Java
                // references once the call returns.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("switchlogin");
                    }
                }
                break;
            default:
                CGameWorld.GetUIManager().ShowLoading();
                CGameWorld.GetGameHandler().LoginAgain();
                // The default path also clears chat data.
                CGameWorld.GetUIManager().GetChatUIData().ClearChatData();
        	    break;
        }
    }

    /// <summary>
    /// 切换角色
    /// </summary>
    /// <param name="go"></param>
    void TriggerSwitchRole(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("systempanel");
        // Clears the reconnect flag and LoginAllOk around LoginSelectAgain, so the game goes back
        // to role selection as a fresh login rather than a reconnect.
        CGameWorld.GetApp().m_bReconnect = false;
        CGameWorld.GetUIManager().ShowLoading();
        CGameWorld.GetUIManager().GetChatUIData().ClearChatData();
        CGameWorld.GetGameHandler().LoginSelectAgain();
        CGameWorld.GetApp().LoginAllOk = false;
    }

    void InitDownButtons()
    {
        if (m_switchAccount == null || m_buttonParents == null)
        {
            return;
        }

        // Stops at the first index where GetWebUrl returns null, so at most MAX_WEB_NUM buttons
        // are made.
        for (int i = 0; i < MAX_WEB_NUM; ++i)
        {
            stWebUrl wUrl = IcUIDataManager.GetWebUrl(i);
            if (wUrl == null)
            {
                break;
            }

            m_pWebUrl[i] = wUrl;

            // Each button is a clone of the switch-account button placed under m_buttonParents.
            // Clones are spaced 197 units apart on x, so index 2 sits at x = 394.
            GameObject button = CUtil.AddChild(m_buttonParents, m_switchAccount, false);
            if (button != null)
            {
                button.transform.localPosition = new Vector3(i * 197, 0, 0);
                UILabel label = button.GetComponentInChildren<UILabel>();
                // The listener carries the loop index, and TriggerButtonEvent uses it to find the
                // matching m_pWebUrl entry.
                UIEventListener.Get(button, i).onClickIndex = TriggerButtonEvent;
                if (label != null)
                {
                    label.text = Language.Get( wUrl.m_urlName);
                }
            }
        }
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="iIndex"></param>
    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        if (iIndex < 0 || iIndex > MAX_WEB_NUM)
        {
            return;
        }

        // Opens the stored URL in the system browser only when it is non-empty.
        if (!string.IsNullOrEmpty(m_pWebUrl[iIndex].m_strUrl))
        {
            Application.OpenURL(m_pWebUrl[iIndex].m_strUrl);
        }
    }

    void InitializeDuiHuan()
    {
        for (int iIndex = 0; iIndex < m_button.Length; iIndex++)
        {
			UIEventListener.Get(m_button[ iIndex], iIndex).onClickIndex = OnClickButton;
		}

        // Without an active Exchange operating activity, the button that opens the gift-code panel
        // is hidden.
        if(!IcOpActivityData.HasActivity(eOperatingActivity.Exchange))
        {
            m_button[0].SetActive(false);
        }
	}

    private void OnClickButton(GameObject go, int iIndex)
    {
        switch ((DuiHuanButton)iIndex)
        {
            case DuiHuanButton.Button_Open:
                m_duiHuanUI.SetActive(true);
			break;
            case DuiHuanButton.Button_Duihuan:
                SendGiftKey(m_input.value);
            break;
            case DuiHuanButton.Button_Off:
                m_duiHuanUI.SetActive(false);
			break;
        }
    }

    void SendGiftKey(string strGiftKey)
    {
        if (string.IsNullOrEmpty(strGiftKey))
        {
            IcMessageQueue.PushMessage(Language.Get("Text_DuiHuanMaCantNull"));
            return;
        }
        CConfig mCon = CGameWorld.GetGameConfig().GetCurConfig();
        if (mCon == null)
        {
            return;
        }

        string strUser = CGameWorld.GetApp().UserName;
        int serverID = CGameWorld.GetApp().ServerId;
        string strBusinessId = mCon.m_strUrlArea;
        string strKey = IcUpdateAssistant.m_strWebKey;

        // DateTime ticks are 100-nanosecond units, so multiplying by 0.0001 gives local time in
        // milliseconds. For example, one second is 10,000,000 ticks, which becomes 1000.
        long lTime = (long)(DateTime.Now.Ticks * 0.0001);
        string strLingPai = "businessid={0}&username={1}&areaid={2}&newcardid={3}&time={4}&key={5}";
        // The signing string is the request fields plus the web key. It is uppercased and passed
        // through CUtil.Md5 to form the sign.
        strLingPai = string.Format(strLingPai, strBusinessId, strUser, serverID, strGiftKey, lTime, strKey);
        strLingPai = CUtil.Md5(strLingPai.ToUpper());

        // The sent query repeats the same field values but carries the sign in place of the key,
        // so the key itself is not put into the URL.
        string strLP = "businessId={0}&username={1}&areaid={2}&newcardid={3}&time={4}&sign={5}";
        strLP = string.Format(strLP, strBusinessId, strUser, serverID, strGiftKey, lTime, strLingPai);
        string strURL = string.Format("{0}{1}", URL_LPREQUEST, strLP);
        StartCoroutine(WWWGiftKey(strURL));
    }

    IEnumerator WWWGiftKey(string strUrl)
    {
        // The web wait indicator opens before the request, and WaitClose runs on both the error
        // path and the success path.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb);
        WWW www = new WWW(strUrl);
        yield return www;
        if (www.error != null)
        {
            IcLog.LogWarning("WWWGiftKey error is :" + www.error);
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
            yield break;
        }

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
        onComplete(www.text);
    }

    void onComplete(string result)
    {
        // The reply text picks the localized message "EXCHANGE_MSG_" plus the reply; for example,
        // a reply of 1 shows EXCHANGE_MSG_1. A reply of exactly 1 also closes the gift panel and
        // adds the mail notice.
        string temp = string.Format("EXCHANGE_MSG_{0}", result);
        IcMessageQueue.PushMessage(Language.Get(temp));
		if(int.Parse(result) == 1)
        {
            if (m_duiHuanUI != null)
            {
                m_duiHuanUI.SetActive(false);
            }
            IcMessageQueue.PushMessage(Language.Get("Text_DuiHuanSuccessAndSendToMail"));
		}
    }

    /// <summary>
    /// 显示账号注册按钮
    /// </summary>
    bool RegisterPartEnable
    {
        set
        {
            if (m_registerPart != null)
            {
                // SetActive is called only when the requested state differs from the current one.
                if (m_registerPart.activeSelf != value)
                {
                    m_registerPart.SetActive(value);
                }
            }
        }
    }

    void InitRegisterButton()
    {
        if (m_registerSureButton != null)
        {
            UIEventListener.Get(m_registerSureButton).onClick = OnTriggerRegisterSureButton;
        }

        if (m_registerCancleButton != null)
        {
            UIEventListener.Get(m_registerCancleButton).onClick = OnTriggerRegisterCancleButton;
        }
    }

    void TriggerBangding(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // Opens the registration part and sets the input placeholders each time the bind button is
        // clicked.
        RegisterPartEnable = true;
        SetTextLocation();
    }

    /// <summary>
    /// Checks run in order, and the first failure shows its message and stops. The order is:
    /// account present, password present, repeat present, passwords equal, no Chinese characters,
    /// valid user name, then password length. Only after all pass is a confirmation box shown.
    /// </summary>
    void OnTriggerRegisterSureButton(GameObject go)
    {
        if (m_registerAccount == null || string.IsNullOrEmpty(m_registerAccount.value))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT"));
            return;
        }

        if (m_registerPassword == null || string.IsNullOrEmpty(m_registerPassword.value))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD"));
            return;
        }

        if (m_registerPasswordRepeat == null || string.IsNullOrEmpty(m_registerPasswordRepeat.value))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_REPEAT"));
            return;
        }

        if (!string.Equals(m_registerPassword.value, m_registerPasswordRepeat.value))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_NONCONTANT"));
            return;
        }

        string account = m_registerAccount.value;
        string password = m_registerPassword.value;
        if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
        {
            if (CUtil.IsHasCHZN(account))
            {
                IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT_CH"));
                return;
            }

            if (!CUtil.VaildUserName(account))
            {
                IcMessageQueue.PushMessage(Language.Get("AccountManage_1"));
                return;
            }

            if (!VaildPwd(password))
            {
                IcMessageQueue.PushMessage(Language.Get("AccountManage_2"));
                return;
            }

            IcMessageBox.ShowMessage("AccountManage_3", Language.Get("OK"), Language.Get("Cancel"), RegisterUserGoOn);
        }
    }

    void RegisterUserGoOn(object[] arges)
    {
        // Reads the input fields when the user confirms, not when the box was opened, so any edits
        // made in between are what gets registered.
        CGameWorld.GetApp().RegisterUser(m_registerAccount.value, m_registerPassword.value);
    }

    /// <summary>
    /// 检验新密码的合法性
    /// </summary>
    /// <param name="pwd"></param>
    /// <returns></returns>
    public static bool VaildPwd(string pwd)
    {
        // Accepts lengths from 6 to 13 inclusive. For example, "abc123" (6 characters) passes,
        // while a 14-character password fails.
        if (pwd.Length < 6 || pwd.Length > 13)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 二次绑定(直接绑定)
    /// </summary>
    public void BangdingGuest()
    {
        // Binds directly using the app's ShowName, with the Set action rather than the UID lookup.
        CGameWorld.GetUIDataManager().BangDingGuest(CGameWorld.GetApp().ShowName, m_systemInfo, EInterfaceUserBand_DoType.DoType_RoleList_Set);
    }

    /// <summary>
    /// 游客绑定关闭面板
    /// </summary>
    public void CloseWindows()
    {
        // Hides the registration part, then the bind button.
        OnTriggerRegisterCancleButton(m_BangdingBtn);
        m_BangdingBtn.SetActive(false);

    }
    void OnTriggerRegisterCancleButton(GameObject go)
    {
        RegisterPartEnable = false;
    }

    void SetTextLocation()
    {
        m_registerAccount.defaultText = Language.Get("LOGIN_INPUT_ACCOUNT");

        m_registerPassword.defaultText = string.Format("{0}", Language.Get("LOGIN_INPUT_PASSWORD"));
        m_registerPasswordRepeat.defaultText = string.Format("{0}", Language.Get("LOGIN_INPUT_PASSWORD_REPEAT"));
    } 

    void InitializeXiuGai()
    {
        for (int iIndex = 0; iIndex < m_xuiGaibutton.Length; iIndex++)
        {
            UIEventListener.Get(m_xuiGaibutton[iIndex], iIndex).onClickIndex = OnClickButtonXiuGai;
        }

        // The change-info button is shown explicitly only for the default SDK type.
        if (CGameWorld.GetSDKManager().m_eSDKType == ESDKType.ESDK_def)
        {
            m_xuiGaibutton[0].SetActive(true);
        }
    }

    private void OnClickButtonXiuGai(GameObject go, int iIndex)
    {
        switch ((XiuGaiButton)iIndex)
        {
            case XiuGaiButton.Button_Open:
                SendGiftXiuGaiKey();
                break;
            case XiuGaiButton.Button_TiJiao:
                SendGiftWanShanKey();
                break;
            case XiuGaiButton.Button_Off:
                m_xuiGaiUI.SetActive(false);
                // Closing the panel clears all six inputs, so nothing typed stays for the next
                // opening.
                for (int i = 0; i < m_inputList.Length; i++)
                {
                    m_inputList[i].value = string.Empty;
                }
                break;
        }
    }

    void SendGiftXiuGaiKey()
    {
        string strUser = CGameWorld.GetApp().UserName;

        // The status request carries only the user name. Its reply is handled by
        // onZhuangTaiComplete through num 0.
        string strURL = string.Format(URL_LPREQUEST_YANZHEN, strUser);
        StartCoroutine(WWWXiuGaiGiftKey(strURL,0));
    }

    void SendGiftWanShanKey()
    {
        // The first three fields (old, new, repeat) must each be at least 6 characters, and the
        // new password must match its repeat.
        if (m_inputList[0].value.Length < 6 || m_inputList[1].value.Length < 6 || m_inputList[2].value.Length < 6)
        {
            IcMessageQueue.PushMessage("密码必须大于6位！");
            return;
        }
        if (m_inputList[1].value != m_inputList[2].value)
        {
            IcMessageQueue.PushMessage("两次输入的密码不一致！");
            return;
        }
        
        // The old password is hashed twice and uppercased to match the form of the app's UserPwd.
        // The new password in slot 1 is hashed the same way into m_strUserPwd.
        string str = CUtil.Md5(m_inputList[0].value);
        str = CUtil.Md5(str);
        str = str.ToUpper();
        if (str != CGameWorld.GetApp().UserPwd)
        {
            IcMessageQueue.PushMessage("原密码错误！");
            return;
        }

        if (m_isMobile)
        {
            // In mobile mode an empty phone field is rejected. Email and ID number are optional,
            // but when given, email must contain '@' and the ID must be at least 15 characters.
            if (m_inputList[3].value == string.Empty && m_inputList[3].value.Length < 11)
            {
                IcMessageQueue.PushMessage("请填写正确的手机号码！");
                return;
            }
            if (m_inputList[4].value != string.Empty && m_inputList[4].value.IndexOf("@") < 0)
            {
                IcMessageQueue.PushMessage("请填写正确的邮箱地址！");
                return;
            }
            if (m_inputList[5].value != string.Empty && m_inputList[5].value.Length < 15)
            {
                IcMessageQueue.PushMessage("请填写正确的身份证号码！");
                return;
            }
        }
        m_strUserPwd = CUtil.Md5(m_inputList[1].value);
        m_strUserPwd = CUtil.Md5(m_strUserPwd);
        m_strUserPwd = m_strUserPwd.ToUpper();

        string fgame = "fmzlm2";
        string strUser = CGameWorld.GetApp().UserName;
        // The new password is sent hashed once and not uppercased, unlike the stored UserPwd form.
        string newpw = CUtil.Md5(m_inputList[2].value);
        string mobile = m_inputList[3].value;
        string email = m_inputList[4].value;
        string idcard = m_inputList[5].value;
        // Unlike the gift request, the timestamp here is the app's serverTime.
        long lTime = CGameWorld.GetApp().serverTime;
        string strKey = IcUpdateAssistant.m_strWebKey;

        string strAddUrl = "http://interface.example/Mobile/UserChangePW.aspx?";
        string strLingPai ="fgame={0}&username={1}&newpw={2}&mobile={3}&email={4}&idcard={5}&time={6}&key={7}";
        strLingPai = string.Format(strLingPai, fgame, strUser, newpw, mobile, email, idcard, lTime, strKey);
        // Signed the same way as the gift request: the fields plus key are uppercased and hashed,
        // and the sign replaces the key in the sent query.
        strLingPai = CUtil.Md5(strLingPai.ToUpper());

        str = "fgame={0}&username={1}&newpw={2}&mobile={3}&email={4}&idcard={5}&time={6}&sign={7}";
        string strLP = string.Format(str, fgame, strUser, newpw, mobile, email, idcard, lTime, strLingPai);
        string strURL = string.Format("{0}{1}", strAddUrl, strLP);

        StartCoroutine(WWWXiuGaiGiftKey(strURL,1));
    }

    /// <summary>
    /// num selects the reply handler: 0 goes to the status check in onZhuangTaiComplete, and any
    /// other value goes to the change result in onXiuGaiComplete.
    /// </summary>
    IEnumerator WWWXiuGaiGiftKey(string strUrl, int num)
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb);
        WWW www = new WWW(strUrl);
        yield return www;
        if (www.error != null)
        {
            IcLog.LogWarning("WWWGiftKey error is :" + www.error);
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
            yield break;
        }

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
        if(num == 0)
        {
            onZhuangTaiComplete(www.text);
        }
        else
        {
            onXiuGaiComplete(www.text);
        }
    }

    void onXiuGaiComplete(string result)
    {
        // On a reply of 1, stores the new password hash as UserPwd, closes the panel and clears
        // every input. Any other reply shows an error and keeps the inputs.
        if (int.Parse(result) == 1)
        {
            IcMessageQueue.PushMessage("修改成功！");
            CGameWorld.GetApp().UserPwd = m_strUserPwd;
            m_xuiGaiUI.SetActive(false);
            for (int i = 0; i < m_inputList.Length; i++)
            {
                m_inputList[i].value = string.Empty;
            }
        }
        else
        {
            IcMessageQueue.PushMessage("操作错误！");
        }
    }

    void onZhuangTaiComplete(string result)
    {
        // A reply of -1 shows an error and leaves the panel closed. A reply of 0 sets mobile mode,
        // shows the second option group and moves the first to x -200. Any other value hides the
        // second group and centres the first at x -75.
        if (int.Parse(result) == -1)
        {
            IcMessageQueue.PushMessage("操作错误！");
            return;
        }
        m_xuiGaiUI.SetActive(true);
        m_zhangHao.text = string.Format("对应账号：[fff000]{0}", CGameWorld.GetApp().UserName);
        if (int.Parse(result) == 0)
        {
            m_isMobile = true;
            m_xuanxiang[0].transform.localPosition = new Vector3(-200, 77);
            m_xuanxiang[1].SetActive(true);
        }
        else
        {
            m_isMobile = false;
            m_xuanxiang[0].transform.localPosition = new Vector3(-75, 77);
            m_xuanxiang[1].SetActive(false);
        }
    }
	
}
