/*
 * Drives the system settings panel. Awake first seeds each toggle's starting state from the
 * current audio, name display, invitation, quality and surrounding-player settings. It then
 * attaches validators so that later toggle changes write straight back into IcSystemConfig, and
 * attaches click handlers that open URLs, open an in-game web panel, switch account or open the
 * gift-code form. A gift code is sent as a signed query string by a coroutine, and the reply picks
 * a localized message. The component registers itself with IcCommonUIManager in Awake and clears
 * that reference in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class IcSystemConfigUI : MonoBehaviour {

    /// <summary>
    /// Values are indices into m_allButtons and come back as the index argument of TriggerButtons,
    /// so the order of the inspector array must follow this enum; BT_MAX_NUM is the slot count, 2.
    /// </summary>
    private enum Button_Type
    {
        BT_Exchange,   // 兑换礼包
        BT_GiftClose,  // 关闭礼包界面
        BT_MAX_NUM
    }

    const int MAX_BUTTON_NUM = (int)Button_Type.BT_MAX_NUM;

    /// <summary>
    /// Indexed by Button_Type; InitButtons and OnDestroy skip empty slots.
    /// </summary>
    [SerializeField] private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    [SerializeField]
    UIToggle m_backgroundMusic;

    [SerializeField]
    UIToggle m_soundEffect;

    [SerializeField]
    UIToggle m_effectEffect;

    [SerializeField]
    UIToggle m_npcSoundEffect;
    // 玩家名字打开 注意逻辑反了
    [SerializeField]
    UIToggle m_scrollInfo;

    [SerializeField]
    UIToggle m_omitInvitation;
    
    [SerializeField]
    UIToggle m_high;

    [SerializeField]
    UIToggle m_standard;

    [SerializeField]
    UIToggle m_low;

    [SerializeField]
    UIToggle m_surroundFive;

    [SerializeField]
    UIToggle m_surroundTen;

    [SerializeField]
    UIToggle m_surroundTwenty;

    [SerializeField]
    UIButton m_help;

    [SerializeField]
    UIButton m_exchange;

    [SerializeField]
    UIButton m_changeCharacter;

    [SerializeField]
    UIButton m_suggestion;

    [SerializeField]
    UIButton m_forum;

    [SerializeField]
    UIButton m_closeMe;

    [SerializeField]
    UIButton m_keFu;

    [SerializeField]
    UIButton m_wangYe;

    public string m_helpUrl;

    public string m_exchangeUrl;

    /// <summary>
    /// OnClickSuggestion opens this only when it is not null, so an empty string is still passed to
    /// CUtil.OpenURL.
    /// </summary>
    public string m_suggestionUrl;

    public string m_forumUrl;

    public string m_wangYeUrl;

    public string m_keFuUrl;

    [SerializeField]
    GameObject m_luntanPrefab;

    [SerializeField]
    GameObject m_lvlTwoParent;

    [SerializeField]
    GameObject m_giftExchange;

    [SerializeField]
    UIInput m_giftInput;

    [SerializeField]
    GameObject m_guestConnect;

    [SerializeField]
    UISprite m_beGuestConnect;

    private void Awake()
    {
        // 新用户检测设置初始状态
        InitPlayerPrefs();

        // RegisterButton ignores null fields, so any of these buttons can be left unassigned in
        // the inspector.
        RegisterButton( m_help, OnClickHelp );
        RegisterButton( m_exchange, OnClickExChange );
        RegisterButton( m_changeCharacter, OnClickChange );
        RegisterButton( m_suggestion, OnClickSuggestion );
        RegisterButton( m_forum, OnClickForum );
        RegisterButton(m_closeMe, OnClickClose);
        RegisterButton(m_keFu, OnClickKeFu);
        RegisterButton(m_wangYe, OnClickWangYe);
        if (m_guestConnect != null)
        {
            // If the object has no UIButton, the null component is skipped by RegisterButton.
            RegisterButton(m_guestConnect.GetComponent<UIButton>(), OnGuestConnect);
        }

        // Each toggle is seeded by InitPlayerPrefs before its validator is attached here.
        RegisterCheckBox(m_backgroundMusic, OnStateChangeMusic);
        RegisterCheckBox(m_effectEffect, OnStateChangeEffect );
        RegisterCheckBox(m_soundEffect, OnStateChangeSound);
        RegisterCheckBox(m_npcSoundEffect, OnStateChangeNPCSound);
        RegisterCheckBox(m_scrollInfo, OnStateChangeScroll);
        RegisterCheckBox(m_omitInvitation,OnStateChangeInvite);

        RegisterCheckBox(m_high,OnStateChangeHigh);
        RegisterCheckBox(m_standard,OnStateChangeNormal);
        RegisterCheckBox(m_low,OnStateChangeLow);

        RegisterCheckBox(m_surroundFive,OnStateChangeFive);
        RegisterCheckBox(m_surroundTen,OnStateChangeTen);
        RegisterCheckBox(m_surroundTwenty,OnStateChangeTwenty);

        InitButtons();

        SetGuestConnect();

	    InitButtonDisplay();

        // Other code reaches this panel through IcCommonUIManager; OnDestroy sets the reference
        // back to null.
        IcCommonUIManager.Instance.SystemConfigUIManage = this;
    }

    /// <summary>
    /// Only hides buttons and never shows them again, so a flag that turns true later has no effect
    /// on an existing panel.
    /// </summary>
    private void InitButtonDisplay()
    {
        if(m_help != null && !IcSystemConfig.showNewGuide){
            m_help.gameObject.SetActive(false);
        }

        if (m_exchange != null && !IcSystemConfig.showExcharge)
        {
            m_exchange.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets startsActive, the toggles' initial state, rather than their live value. A sound toggle
    /// starts checked when its channel is not muted, so checked means audible.
    /// </summary>
    private void InitPlayerPrefs()
    {
        // 音乐
        if (m_backgroundMusic != null)
        {
            bool isMute = IcSystemConfig.audioSystem.GetMute(eAudioType.Music);
            m_backgroundMusic.startsActive = !isMute;
        }
        // 音效
        if (m_soundEffect!=null)
        {
            bool isMute = IcSystemConfig.audioSystem.GetMute(eAudioType.Sound);
            m_soundEffect.startsActive = !isMute;
        }
        // 音效
        if (m_effectEffect != null)
        {
            bool isMute = IcSystemConfig.audioSystem.GetMute(eAudioType.Sound);
            m_effectEffect.startsActive = !isMute;
        }
        // 对话声
        if (m_npcSoundEffect!=null)
        {
            bool isMute = IcSystemConfig.audioSystem.GetMute(eAudioType.Talk);
            m_npcSoundEffect.startsActive = !isMute;
        }
        // 玩家名字
        if (m_scrollInfo != null)
        {
            // The start state is the inverse of ShowPlayerName, and OnStateChangeScroll inverts
            // again. If ShowPlayerName is true, the toggle starts unchecked, and checking it sets
            // ShowPlayerName to false.
            bool isMute = IcSystemConfig.ShowPlayerName;
            m_scrollInfo.startsActive = !isMute;
        }
        // 好友邀请
        if (m_omitInvitation != null)
        {
            // No inversion here: the toggle mirrors ShowPlayer, and OnStateChangeInvite writes the
            // checked state back directly.
            bool isMute = IcSystemConfig.ShowPlayer;
            m_omitInvitation.startsActive = isMute;
        }
        // 画面质量
        int iQuality = QualitySettings.GetQualityLevel();
        // Only quality levels 1 to 3 are handled; any other level leaves the three quality toggles
        // at their inspector defaults.
        switch (iQuality)
        {
            case 1:
                SetCheckBoxStartState(m_low, true);
                SetCheckBoxStartState(m_standard, false);
                SetCheckBoxStartState(m_high, false);
                break;
            case 2:
                SetCheckBoxStartState(m_low, false);
                SetCheckBoxStartState(m_standard, true);
                SetCheckBoxStartState(m_high, false);
                break;
            case 3:
                SetCheckBoxStartState(m_low, false);
                SetCheckBoxStartState(m_standard, false);
                SetCheckBoxStartState(m_high, true);
                break;
        }
        // 周围玩家数量
        eSurroundCount eSur = IcSystemConfig.surround;
        // Low maps to the five toggle and High to twenty; Normal, and any other value, falls to
        // the ten toggle.
        switch(eSur)
        {
            case eSurroundCount.Low:    // 5
                SetCheckBoxStartState(m_surroundFive, true);
                SetCheckBoxStartState(m_surroundTen, false);
                SetCheckBoxStartState(m_surroundTwenty, false);
                break;
            case eSurroundCount.High:    // 20
                SetCheckBoxStartState(m_surroundFive, false);
                SetCheckBoxStartState(m_surroundTen, false);
                SetCheckBoxStartState(m_surroundTwenty, true);
                break;
            default:    // 10
                SetCheckBoxStartState(m_surroundFive, false);
                SetCheckBoxStartState(m_surroundTen, true);
                SetCheckBoxStartState(m_surroundTwenty, false);
                break;
        }
    }

    /// <summary>
    /// Assigns onClick with '=', which replaces any handler already on that object's listener
    /// instead of adding to it.
    /// </summary>
    void RegisterButton(UIButton button, UIEventListener.VoidDelegate func)
    {
        if (button != null)
        {
            UIEventListener.Get(button.gameObject).onClick = func;
        }
    }

    /// <summary>
    /// UIToggle calls the validator before it changes state. Every handler below returns true, so
    /// no change is refused; each handler only copies the new state into the configuration.
    /// </summary>
    void RegisterCheckBox(UIToggle checkBox, UIToggle.Validate func)
    {
        if (checkBox != null)
        {
            checkBox.validator = func;
        }
    }

    /// <summary>
    /// Changes the initial state used when the toggle starts up, unlike SetCheckBoxState, which
    /// sets the live value.
    /// </summary>
    void SetCheckBoxStartState(UIToggle checkBox, bool check)
    {
        if (checkBox != null)
        {
            checkBox.startsActive = check;
        }
    }

    void SetCheckBoxState(UIToggle checkBox, bool check)
    {
        if (checkBox != null)
        {
            checkBox.value = check;
        }
    }
    // 以下区分为button点击事件和toggle点击事件
    void OnClickHelp(GameObject go)
    {
        // Only shows a localized notice; nothing is opened.
        IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
        return;
    }

    /// <summary>
    /// Clears the guest flag and account-related UI flags and shows the loading screen before
    /// asking the game handler to log in again. Afterwards it empties the account suffix and the
    /// chat history so nothing from the old account remains.
    /// </summary>
    void OnClickChange(GameObject go)
    {
        CGameWorld.GetUIManager().m_isGuestConnect = false;
        CGameWorld.GetUIDataManager().BClickSwitchAccount = false;
        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        CGameWorld.GetUIManager().ShowLoading();
        CGameWorld.GetUIDataManager().BKoreanLoginOut = true;
        CGameWorld.GetGameHandler().LoginAgain();

        CGameWorld.GetUIDataManager().MAccountSuffix = string.Empty; 
        
        CGameWorld.GetUIManager().GetChatUIData().ClearChatData(); 

        return;
    }

    void OnClickSuggestion(GameObject go)
    {
        if (m_suggestionUrl != null)
        {
            CUtil.OpenURL(m_suggestionUrl);
            return;
        }
    }

    void OnClickForum(GameObject go)
    {
        if (m_forumUrl != null)
        {
            CUtil.OpenURL(m_forumUrl);
            return;
        }
    }

    void OnClickKeFu(GameObject go)
    {
        // Looks up the stored web address for this web type and appends the userName value saved
        // in PlayerPrefs. When that key is missing, GetString returns an empty string, so the base
        // address is used alone.
        int iWeb = (int)eWebType.eWebType_LunTan;
        string strFullUrl = IcUIDataManager.GetWebUrl(iWeb).m_strUrl;
        if(!string.IsNullOrEmpty(strFullUrl))
        {
            strFullUrl = strFullUrl + PlayerPrefs.GetString("userName");
            SetInnerLunTan(strFullUrl);
        }        
    }

    void OnClickWangYe(GameObject go)
    {
        int iWeb = (int)eWebType.eWebType_WangYeKou;
        // Same lookup as OnClickKeFu, but the address is opened as stored, with nothing appended.
        string strFullUrl = IcUIDataManager.GetWebUrl(iWeb).m_strUrl;
        if (!string.IsNullOrEmpty(strFullUrl))
        {
            SetInnerLunTan(strFullUrl);
        }  
    }

    /// <summary>
    /// 在内部打开论坛
    /// </summary>
    /// <param name="url"></param>
    void SetInnerLunTan(string url)
    {
        // Both the parent and the prefab must be assigned. Each call adds a new instance under
        // m_lvlTwoParent, so every click creates another panel.
        if (m_lvlTwoParent == null || m_luntanPrefab == null)
        { return; }

        GameObject go = CUtil.AddChild(m_lvlTwoParent, m_luntanPrefab);
        IcLunTanPanelManage manage = go.GetComponent<IcLunTanPanelManage>();
        if (manage != null)
        {
            manage.SetUrl(url);
        }
    }

    /// <summary>
    /// Removes the window first, then saves the current settings through
    /// IcSystemConfig.SavePlayerPref.
    /// </summary>
    void OnClickClose( GameObject go )
    {
        IcCommonUIManager.Instance.DeleteWindow("systempanel");
        IcSystemConfig.SavePlayerPref();
    }

    /// <summary>
    /// Checked means audible, so mute is the negation of check.
    /// </summary>
    bool OnStateChangeMusic( bool check )
    {
        IcSystemConfig.audioSystem.SetMute(eAudioType.Music, !check);
        return true;
    }

    bool OnStateChangeSound( bool check)
    {
        IcSystemConfig.audioSystem.SetMute(eAudioType.Sound, !check);
        return true;
    }

    bool OnStateChangeEffect(bool check)
    {
        IcSystemConfig.audioSystem.SetMute(eAudioType.Effect, !check);
        return true;
    }

    bool OnStateChangeNPCSound(bool check)
    {
        IcSystemConfig.audioSystem.SetMute(eAudioType.Talk, !check);
        return true;
    }

    bool OnStateChangeScroll(bool check)
    {
        IcSystemConfig.ShowPlayerName = !check;
        return true;
    }

     
    bool OnStateChangeInvite( bool check )
    {
        IcSystemConfig.ShowPlayer = check;
        return true;
    }

    /// <summary>
    /// Acts only when the toggle becomes checked, and a call with false changes nothing. The values
    /// 1, 2 and 3 match the quality cases read back in InitPlayerPrefs.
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

    /// <summary>
    /// Same pattern as the quality handlers: five maps to Low, ten to Normal and twenty to High,
    /// matching the switch in InitPlayerPrefs.
    /// </summary>
    bool OnStateChangeFive(bool check)
    {
        if (check)
        {
            IcSystemConfig.surround = eSurroundCount.Low;
        }
        return true;
    }

    bool OnStateChangeTen(bool check)
    {
        if (check)
        {
            IcSystemConfig.surround = eSurroundCount.Normal;
        }
        return true;
    }


    bool OnStateChangeTwenty(bool check)
    {
        if (check)
        {
            IcSystemConfig.surround = eSurroundCount.High;
        }
        return true;
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The index i is bound to the listener and returned to TriggerButtons. OnDestroy
                // removes the handler with the same index.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i],i).onClickIndex -= TriggerButtons;
            }
        }
        IcCommonUIManager.Instance.SystemConfigUIManage = null;
    }

    private void TriggerButtons(GameObject go, int index)
    {
        // BT_Exchange sends whatever is in the gift input; BT_GiftClose only hides the form.
        Button_Type buttonType = (Button_Type)index;
        switch (buttonType)
        {
            case Button_Type.BT_Exchange:
                {
                    // 执行兑换动作
                    if (m_giftInput != null)
                    {
                        string strGiftKey = m_giftInput.value;
                        SendGiftKey(strGiftKey);
                    }
                }
                break;
            case Button_Type.BT_GiftClose:
                {
                    if (m_giftExchange != null)
                    {
                        m_giftExchange.SetActive(false);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Shows the gift form and clears the input so a previous code is not resent.
    /// </summary>
    private void OnClickExChange( GameObject go )
    {
        if (m_giftExchange != null)
        {
            m_giftExchange.SetActive(true);
        }
        if (m_giftInput != null)
        {
            m_giftInput.value = string.Empty;
        } 
    }

    /// <summary>
    /// An empty code shows a localized notice, and a missing current config returns without any
    /// message.
    /// </summary>
    private void SendGiftKey(string strGiftKey)
    {
        if (string.IsNullOrEmpty(strGiftKey))
        {
            IcMessageQueue.PushMessage(Language.Get("Text_DuiHuanMaCantNull"));
            return;
        }
        CConfig curConfig = CGameWorld.GetGameConfig().GetCurConfig();
        if (curConfig == null)
        {
            return;
        }

        string strUserName = CGameWorld.GetApp().UserName;
        int serverID = CGameWorld.GetApp().ServerId;
        string typeKey = curConfig.m_strUrlArea;
        string webkey = IcUpdateAssistant.m_strWebKey;

        // DateTime ticks are 100 ns, so multiplying by 0.0001 gives milliseconds of local time.
        // For example, 10,000 ticks become 1.
        long times = (long)(System.DateTime.Now.Ticks * 0.0001);

        // The string to sign holds the same fields as the request plus webkey. It is upper-cased
        // before CUtil.Md5, so the differing case of the first field name in the two strings does
        // not change the hash.
        string strZeroGiftKey = "businessid={0}&username={1}&areaid={2}&newcardid={3}&time={4}&key={5}";
        strZeroGiftKey = string.Format(strZeroGiftKey, typeKey, strUserName, serverID, strGiftKey, times, webkey);
        strZeroGiftKey = CUtil.Md5(strZeroGiftKey.ToUpper());

        // The request carries the hash as sign in place of the key, so webkey itself never appears
        // in the URL.
        string strGiftKeyData = "businessId={0}&username={1}&areaid={2}&newcardid={3}&time={4}&sign={5}";
        strGiftKeyData = string.Format(strGiftKeyData, typeKey, strUserName, serverID, strGiftKey, times, strZeroGiftKey);
        string strFullUrl = string.Format("{0}{1}", URL_LPREQUEST, strGiftKeyData);

        StartCoroutine(WWWGiftKey(strFullUrl));
    }

    /// <summary>
    /// Ends with '?', so the query string from SendGiftKey is appended directly.
    /// </summary>
    private const string URL_LPREQUEST = "http://interface.giftcode.example/PayInterface/NewUserInterface/YOUR_ENDPOINT_ID.aspx?";

    IEnumerator WWWGiftKey(string strUrl)
    {
        // Shows the web wait indicator for the whole request; both the error path and the success
        // path close it.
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
        string strTen = string.Format("EXCHANGE_MSG_{0}", result);
        IcMessageQueue.PushMessage(Language.Get(strTen));
        int iResult;
        if(int.TryParse(result, out iResult) && iResult == 1)
        {
            if (m_giftExchange != null)
            {
                m_giftExchange.SetActive(false);
            }
            IcMessageQueue.PushMessage(Language.Get("Text_DuiHuanSuccessAndSendToMail"));
        }
    }


    /// <summary>
    /// 第三方账号连接
    /// </summary>
    void SetGuestConnect()
    { 
        // Starts from the previous SDK type, but a Korean SDK type from the UI data manager's
        // suffix takes precedence. A Korean type hides the connect button and shows that type's
        // icon, the guest type shows the button and hides the icon, and any other type hides both.
        if (m_guestConnect == null || m_beGuestConnect == null)
        {
            return;
        }
        ESDKType eSdkType = CGameWorld.GetUIManager().m_eOldSdkType;
        ESDKType eUiSdkType = CGameWorld.GetUIDataManager().GetSuffixType();
        if (CGameWorld.GetSDKManager().IsInKoreanSdkType(eUiSdkType))
        {
            eSdkType = eUiSdkType;
        }

        if (CGameWorld.GetSDKManager().IsInKoreanSdkType(eSdkType))
        {
            m_guestConnect.SetActive(false);
            m_beGuestConnect.enabled = true;
            m_beGuestConnect.spriteName = GetGuestConnectSprite(eSdkType);
        }
        else if (eSdkType == ESDKType.ESDK_KO_Guest)
        {
            m_guestConnect.SetActive(true);
            m_beGuestConnect.enabled = false;
        }
        else
        {
            m_guestConnect.SetActive(false);
            m_beGuestConnect.enabled = false;
        }
    }

    /// <summary>
    /// 根据SDK类型获取资源id
    /// </summary>
    /// <returns></returns>
    string GetGuestConnectSprite(ESDKType eType)
    {
        string strSpriteName = string.Empty;
        switch (eType)
        {
            case ESDKType.ESDK_KO_Naver:
                strSpriteName = "icon_nv1";
                break;
            case ESDKType.ESDK_KO_Facebook:
                strSpriteName = "icon_fb1";
                break;
            case ESDKType.ESDK_KO_Google:
                strSpriteName = "icon_gg1";
                break;
            case ESDKType.ESDK_KO_GameCenter:
                strSpriteName = "icon_gc1";
                break;
        }
        return strSpriteName;
    }
    /// <summary>
    /// Closes this settings window before opening the connect window.
    /// </summary>
    void OnGuestConnect(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("systempanel");
        IcCommonUIManager.Instance.OpenWindow("guestconnetpanel");
        return;
    }

}
