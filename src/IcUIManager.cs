/*
 * Manages the UI windows of a Unity scene through a table of IcWindow roots keyed by name. Missing
 * windows are created as a root GameObject carrying an IcWindow, which then loads its own prefab,
 * and windows are destroyed or hidden in bulk when the game moves between the login, create-role,
 * select-role and main-map states. The loading, reconnection, guide, pre-message and loadToRoot
 * panels live in their own fields instead of the table, so table-wide operations pass them by. The
 * class also keeps login SDK choices and a terms flag in PlayerPrefs and places damage numbers by
 * projecting world points through the main and UI cameras. Init has to run first, because it reads
 * the cameras and fills the table from the child windows.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class IcUIManager : MonoBehaviour
{
    /// <summary>
    /// Subscribers to OnAnimatorState hear about state entries only through EnterState, which
    /// filters them to client dungeon maps.
    /// </summary>
    public delegate void AnimatorState(eAnimatorState eState);
    public event AnimatorState OnAnimatorState = null;

    /// <summary>
    /// Keyed by the GameObject name of each window root. In Init and LoadWindow that name matches
    /// the requested window name, so GetWindow, IsWindowShow and the bulk removals all use the same
    /// key.
    /// </summary>
    protected Dictionary<string, IcWindow> m_windows = new Dictionary<string, IcWindow>();

    // cartoon （进入场景刷新动画窗口）
    [SerializeField]
    private TweenScale m_openCartoon;

    private Camera m_mainCamera = null;
    private Camera m_uiCamera = null;

    /// <summary>
    /// The five panels below never enter m_windows. RemoveAllWindow, HideAllWindow and ShowUI
    /// therefore leave them untouched, and they are reached only through these fields.
    /// </summary>
    private IcWindow m_loading = null;
    private IcWindow m_reconnectPanel = null;
    private IcWindow m_lRoot = null;
    private IcWindow m_guidePanel = null;
    private IcWindow m_preMesPanel = null;

    // 本次登陆方式
    public ESDKType m_eOldSdkType = ESDKType.ESDK_def;

    // 当前最新State
    private eUISet m_eUISet = eUISet.none;

    // 下层锚点
    public Transform m_anchorCenter;
    // 上层锚点
    public Transform m_souAnchorCenter;

    // 老账号之前的第一次界面
    public bool isNotFirstLogin = false;

    public bool m_isHasLine = false;

    public bool m_isLoginPanel = false;

    public bool m_isGuestConnect = false;    // 游客是否正在连接网络

    // 伤害数字
    public GameObject m_damageTemp;
    public GameObject m_damageNode;

    // 角色头顶血条
    public GameObject m_roleHpTagTemp;
    public GameObject m_roleHpTags;

    [SerializeField]
    private IcMessageQueue m_messageQueue = null;
    public IcMessageQueue MessageQueue { get { return m_messageQueue; } }

    private IcChatUIData g_chatUIData = null;
    private IcChatInfoData g_SendChatData = null;

    private IcTaskForNpc g_taskNpcManage = null;

    public IcWindow PreMesPanel { get { return m_preMesPanel; } }

    /// <summary>
    /// Dictionary.Add throws if two child windows share a GameObject name. Inactive children are
    /// included because of the true argument.
    /// </summary>
    public bool Init()
    {
        InitCameraAndScreenOrigin();

        IcWindow[] wnds = GetComponentsInChildren<IcWindow>(true);
        if (wnds != null && wnds.Length > 0)
        {
            foreach (IcWindow wnd in wnds)
            {
                if (wnd != null)
                {
                    m_windows.Add(wnd.name, wnd);
                }
            }
        }

        g_chatUIData = new IcChatUIData();
        g_SendChatData = new IcChatInfoData();

        g_taskNpcManage = new IcTaskForNpc();

        return true;
    }

    public void OnUpdate()
    { 
    }

    public IcWindow GetWindow(string name)
    {
        IcWindow win = null;
        m_windows.TryGetValue(name, out win);

        return win;
    }

    public bool IsHasWindow(string name)
    {
        if (m_windows.ContainsKey(name))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses activeSelf, so a window whose own object is active still reports true while a parent is
    /// inactive. An unknown name reports false.
    /// </summary>
    public bool IsWindowShow(string name)
    {
        IcWindow win = null;
        if (m_windows.TryGetValue(name, out win))
        {
            return win.gameObject.activeSelf;
        }
        return false;
    }

    /// <summary>
    /// An existing window is only reactivated, and a cartoon open replays its scale tween from
    /// zero. An unknown name goes to LoadWindow, which builds a new root that loads its prefab
    /// asynchronously.
    /// </summary>
    public void AddWindow(string name, float alphaIn = 0.0f, bool isCartoon = false)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        IcWindow win = null;
        if (m_windows.TryGetValue(name, out win))
        {
            win.gameObject.SetActive(true);
            // m_openTween is set only when LoadWindow cloned the root from m_openCartoon. Windows
            // built from a plain GameObject skip the animation.
            if (isCartoon && win.m_openTween)
            {
                win.transform.localScale = Vector3.zero;
                win.m_openTween.ResetToBeginning();
                win.m_openTween.PlayForward();
            }
        }
        else
        {
            LoadWindow(name, alphaIn, isCartoon);
        }
    }

    /// <summary>
    /// The keys are copied first because RemoveWindow removes entries from m_windows. Changing a
    /// Dictionary while enumerating it directly throws InvalidOperationException.
    /// </summary>
    public void RemoveAllWindowsRelive(bool bRetainMain = true)
    {
        List<string> listStr = new List<string>(m_windows.Keys);
        foreach (string win in listStr)
        {
            if (!string.IsNullOrEmpty(win))
            {
                if (NoCloseWindows(win))
                {
                    continue;
                }

                // These three panels are switched off through IcCommonUIManager instead of being
                // destroyed. Here the third argument is false, while RemoveAllWindowsExceptMain
                // passes true.
                if (win == "rolepanel 1" || win == "SkillUI" || win == "backpackpanel")
                {
                    IcCommonUIManager.Instance.SetWindowState(win, false, false);
                }
                else if (win == "DropOutPlane" || win == "guozhanpanel" || win == "guidepanel" || win == "guozhanlog"
                    ||win=="Teseplane"||win=="TimeDaojishipanel"||win=="FuHeroPlane")
                {
                    continue;
                }
                else
                {

                    // Every window except the current map-type window is destroyed. The map window
                    // is instead shown or hidden according to bRetainMain.
                    if (win != IcCommonUIManager.Instance.GetMapType())
                    {
                        CGameWorld.GetUIManager().RemoveWindow(win, false);
                    }
                    else
                    {
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), bRetainMain, false);
                    }
                }
            }
            // This call sits inside the loop, so it runs once per key, skipped windows included.
            IcCommonUIManager.Instance.SetGameBackground(0.0f, false);
        }
    }



    /// <summary>
    /// Follows the same flow as RemoveAllWindowsRelive, without the extra list of kept panels.
    /// </summary>
    public void RemoveAllWindowsExceptMain(bool bRetainMain = true)
    {
        List<string> listStr = new List<string>(m_windows.Keys);

        foreach (string win in listStr)
        {
            if (!string.IsNullOrEmpty(win))
            {


                if (NoCloseWindows(win))
                {
                    continue;
                }

                if (win == "rolepanel 1" || win == "SkillUI" || win == "backpackpanel")
                {
                    IcCommonUIManager.Instance.SetWindowState(win, false, true);
                }
                else
                {

                    if (win != IcCommonUIManager.Instance.GetMapType())
                    {
                        CGameWorld.GetUIManager().RemoveWindow(win, false);
                    }
                    else
                    {
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), bRetainMain, false);
                    }
                }
            }
            IcCommonUIManager.Instance.SetGameBackground(0.0f, false);
        }
    }

    public void RemoveWindow(string name, bool isCartoon = false)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        // The guide panel is held in m_guidePanel rather than the table, so it is looked up there.
        if (name == "guidepanel")
        {
            IcWindow win = m_guidePanel;
            if (win != null)
            {
                CUtil.Destroy(win.gameObject);
            }
        }
        else
        {
            IcWindow win = GetWindow(name);
            if (win != null)
            {
                RemoveWindow(win, name, isCartoon);
            }
        }
    }
    /// <summary>
    /// The entry is dropped from the table before the object is destroyed, so lookups stop finding
    /// the window at once, even while a close animation is still playing.
    /// </summary>
    private void RemoveWindow(IcWindow window, string name, bool isCartoon = false)
    {
        if (window == null)
        {
            return;
        }

        m_windows.Remove(name);

        if (isCartoon)
        {
            // When no close tween exists, a shrink from scale 1 to 0 over 0.2 s is added. The
            // destroy is scheduled at 0.3 s, which lets that 0.2 s tween finish first.
            if (window.m_closeTween == null)
            {
                window.m_closeTween = window.gameObject.AddComponent<TweenScale>();
                window.m_closeTween.from = Vector3.one;
                window.m_closeTween.to = Vector3.zero;
                window.m_closeTween.duration = 0.2f;
            }

            // 缓动销毁
            CUtil.Destroy(window.gameObject, 0.3f);
            window.gameObject.transform.localScale = Vector3.one;
            window.m_closeTween.ResetToBeginning();
            window.m_closeTween.PlayForward();
        }
        else
        {
            CUtil.Destroy(window.gameObject);
        }
    }

    /// <summary>
    /// Destroys only the windows in the table. The loading, reconnect, guide, pre-message and
    /// loadToRoot panels stay alive.
    /// </summary>
    public void RemoveAllWindow()
    {
        foreach (IcWindow win in m_windows.Values)
        {
            if (win != null)
            {
                CUtil.Destroy(win.gameObject);
            }
        }
        m_windows.Clear();
    }

    // 退出选角色界面去拾取物品没关闭界面，如果重新上该角色可能显示界面。
    // 处理方法 ：删除除了主界面其他所有ICwindow界面
    public void RemoveAllWindowExceptMain()
    {
        // Unlike the methods above, this destroys windows directly without any close animation and
        // keeps only the NoCloseWindows entries and the map-type window.
        List<string> listStr = new List<string>(m_windows.Keys);

        foreach (string items in listStr)
        {
            if (NoCloseWindows(items))
            {
                continue;
            }

            if (items != IcCommonUIManager.Instance.GetMapType())
            {
                CUtil.Destroy(m_windows[items].gameObject);
                m_windows.Remove(items);
            }
        }

        // When the map window is missing or inactive, IsWindowShow returns false, so the map
        // window is switched on and the background is reset.
        if (!IsWindowShow(IcCommonUIManager.Instance.GetMapType()))
        {
            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false);
            IcCommonUIManager.Instance.SetGameBackground(0.0f,false);
        }
    }

    /// <summary>
    /// Windows named here survive every bulk removal except RemoveAllWindow.
    /// </summary>
    private bool NoCloseWindows(string str)
    {
        if (str == "guozhanpanel" 
            || str == "shangguopanel"
            || str == "fightDemoUI"
            ||str=="WorldAnswerPlane")
        {
            return true;
        }

        return false;
    }

    public void HideAllWindow()
    {
        foreach (IcWindow win in m_windows.Values)
        {
            if (win != null)
            {
                win.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Camera lookups only log a warning on failure. A missing camera later makes
    /// MainWorldToUIWorldPoint return its input unchanged.
    /// </summary>
    private void InitCameraAndScreenOrigin()
    {
        m_uiCamera = CGameWorld.GetCameraManager().uiCamera;
        if (!m_uiCamera)
        {
            IcLog.LogWarning("ui camera not found. ");
        }

        m_mainCamera = CGameWorld.GetCameraManager().mainCamera;
        if (!m_mainCamera)
        {
            IcLog.LogWarning("main camera not found. ");
            return;
        }

        if (m_souAnchorCenter == null)
        {
            IcLog.LogWarning("anchor_center not set.");
        }
    }

    private bool ContainsWindow(string name)
    {
        if (m_windows.ContainsKey(name))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds only the root. The IcWindow added here loads the prefab in its own Start, after
    /// SetName and alphaIn below have been set.
    /// </summary>
    private void LoadWindow(string name, float alphaIn = 0.0f, bool isCartoon = false)
    {
       
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        // 产生根节点
        GameObject root = null;

        // Cloning m_openCartoon gives the root a TweenScale, which is then picked up as
        // m_openTween for the open animation.
        if (isCartoon && m_openCartoon != null)
        {
            root = GameObject.Instantiate(m_openCartoon.gameObject);
        }
        else
        {
            root = new GameObject();
        }

        root.name = name;

        if (root != null)
        {
            // 绑定
            IcWindow win = root.AddComponent<IcWindow>();
            win.m_openTween = win.GetComponent<TweenScale>();
            if (win != null)
            {
                win.SetName(name);
                win.alphaIn = alphaIn;

                // Each name in this chain goes to its dedicated field instead of m_windows.
                // Because AddWindow looks only in m_windows, calling it again with one of these
                // names builds another root.
                if ("loadingui" == name)
                {
                    m_loading = win;
                }
                else if ("guidepanel" == name)
                {
                    m_guidePanel = win;
                }
                else if ("reconnection_panel" == name)
                {
                    m_reconnectPanel = win;
                }
                else if ("loadToRoot" == name)
                {
                    m_lRoot = win;
                }
                else if ("preMessagePanel" == name)
                {
                    m_preMesPanel = win;
                }
                else
                {
                    m_windows.Add(name, win);
                }

                // Names in this list are placed under the upper anchor m_souAnchorCenter, and all
                // other names under m_anchorCenter. If the chosen anchor is null, the root stays
                // at the scene root.
                if (name == "resourceUpdatePanel" 
                    || name == "reconnection_panel" 
                    || name == "loadingui" 
                    || name == "loadToRoot"
                    || name == "loginAccountInput"
                    || name == "announcepanel"
                    || name == "selectLoginMode"
                    || name == "guidepanel"
                    || name == "preMessagePanel"
					||name == "cheatspanel")
                {
                    if (m_souAnchorCenter != null)
                    {
                        CUtil.AddChild(m_souAnchorCenter.transform, root.transform, false);
                        if ("guidepanel" == name)
                        {
                            CUtil.SetLayerRecursively(root, CUtil.GuideLayer_0_31);
                        }
                    }
                }
                else
                {
                    if (m_anchorCenter != null)
                    {
                        CUtil.AddChild(m_anchorCenter.transform, root.transform, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The queue is assigned only while the field is empty, so later calls are ignored.
    /// </summary>
    public void SetMessageQueue(IcMessageQueue mQueue)
    {
        if (m_messageQueue == null)
        {
            m_messageQueue = mQueue;
        }
    }

    public void SetAnchorCenter(Transform trs)
    {
        if (m_anchorCenter == null)
        {
            m_anchorCenter = trs;
        }
    }
    /// <summary>
    /// Hides the loading panel once the named window's prefab has loaded. If no window by that name
    /// is in the table, it hides on the first coroutine step.
    /// </summary>
    public void HideLoading(string winName)
    {
        StartCoroutine(LoadWinCoroutine(winName));
    }

    private IEnumerator LoadWinCoroutine(string winName)
    {
        if (string.IsNullOrEmpty(winName))
        {
            yield break;
        }

        IcWindow win = GetWindow(winName);
        while (win != null && win.IsLoaded() == false)
        {
            yield return null;
        }
        HideLoading();
    }
    /// <summary>
    /// The login state clears every table window, creates loadToRoot only if it does not exist yet,
    /// and then waits for IcCommonUIManager before opening the login windows.
    /// </summary>
    public void ChangeToLogin()
    {
        if (m_eUISet == eUISet.login)
        {
            return;
        }
        m_eUISet = eUISet.login;

        // 删除
        RemoveAllWindow();

        if (m_lRoot == null)
        {
            AddWindow("loadToRoot");
        }

        StartCoroutine(LoadAccountInput());
    }

    private IEnumerator LoadAccountInput()
    {
        while (IcCommonUIManager.Instance == null)
        {
            yield return null;
        }
        OpenUiAnnounce();
    }

    /// <summary>
    /// The account input and agreement windows open unless isNotFirstLogin was set. The flag is
    /// then cleared, so it suppresses only one call.
    /// </summary>
    public void OpenUiAnnounce()
    {
        if (!isNotFirstLogin)
        {
            AddWindow("loginAccountInput");
            AddWindow("agreementpanel");
        }

        isNotFirstLogin = false;

        if (IcOpActivityData.HasActivity(eOperatingActivity.NoticeBoard))
        {
        } 
    }

    /// <summary>
    /// Returns an empty string when the key is absent or PlayerPrefs throws. The value is the one
    /// written by LoginKoreaSdk for guests.
    /// </summary>
    public string GetUserName()
    {
        string strResult = string.Empty;
        try
        {
            bool bHas = PlayerPrefs.HasKey("userName");
            if (bHas)
            {
                strResult = PlayerPrefs.GetString("userName");
            }
            else
            {
                strResult = string.Empty;
            }
        }
        catch (Exception ex)
        {
            ex.GetType();
            IcLog.LogError("Failed to load player preference data.");
        }

        return strResult;
    }

    /// <summary>
    /// Returns 0 when the key is missing or the read fails, otherwise the int stored by
    /// SaveKOSdkType.
    /// </summary>
    private int GetKOSdkType()
    {
        try
        {
            int iResult = 0;
            bool bHas = PlayerPrefs.HasKey("KO_SDK_TYPE");
            if (bHas)
            {
               iResult = PlayerPrefs.GetInt("KO_SDK_TYPE");
            }
            else
            {
                iResult = 0;
            }

            return iResult;

        }
        catch (Exception ex)
        {
            ex.GetType();
            IcLog.LogError("Failed to load gameTerms data.");

            return 0;
        }
    }

    private int  GetKorSdkSuccess()
    {
        try
        {
            int iResult = 0;
            bool bHas = PlayerPrefs.HasKey("KO_SDK_SUCCESS");
            if (bHas)
            {
                iResult = PlayerPrefs.GetInt("KO_SDK_SUCCESS");
            }
            else
            {
                iResult = 0;
            }

            return iResult;

        }
        catch (Exception ex)
        {
            ex.GetType();
            IcLog.LogError("Failed to load gameTerms data.");

            return 0;
        }   
    }

    /// <summary>
    /// A missing key reads as not accepted, and any stored nonzero value as accepted. SaveGameTerms
    /// writes 1.
    /// </summary>
    private  bool GetGameTerms()
    {
        try
        {
            int iResult = 0;
            bool bHas = PlayerPrefs.HasKey("gameTerms");
            if (bHas)
            {
                iResult = PlayerPrefs.GetInt("gameTerms");
            }
            else
            {
                return false;
            }

            return iResult == 0 ? false : true;
        }
        catch (Exception ex)
        {
            ex.GetType();
            IcLog.LogError("Failed to load gameTerms data.");

            return false;
        }
    }

    public void SaveGameTerms()
    {
        try
        {
            PlayerPrefs.SetInt("gameTerms", 1);
        }
        catch (Exception ex)
        {
            ex.GetType();
            IcLog.LogError("Failed to save gameTerms data.");
        }
    }
    /// <summary>
    /// Stores the SDK manager's current m_eSDKType as an int. SaveLoginSdkSuccess writes the same
    /// value under a different key.
    /// </summary>
    public void SaveKOSdkType()
    {
        try
        {
            int iResult =  (int)CGameWorld.GetSDKManager().m_eSDKType;
            PlayerPrefs.SetInt("KO_SDK_TYPE", iResult);
        }
        catch (Exception ex)
        {
            ex.GetType();
            IcLog.LogError("Failed to save sdk type.");
        }
    }

    public void SaveLoginSdkSuccess()
    {
        try
        {
            int iResult = (int)CGameWorld.GetSDKManager().m_eSDKType;
            PlayerPrefs.SetInt("KO_SDK_SUCCESS", iResult);
        }
        catch (Exception ex)
        {
            ex.GetType();
            IcLog.LogError("Failed to save sdk Success.");
        }
    }


    /// <summary>
    /// Each account type except Guest passes a fixed numeric code, converted to a string, to
    /// InitSDKType and then starts the SDK login flow.
    /// </summary>
    public void LoginKoreaSdk(ESDKType eType, bool bFirstLogin = true)
    {
        switch (eType)
        {
            
            case ESDKType.ESDK_KO_Naver:
                {
                    CGameWorld.GetSDKManager().InitSDKType(200.ToString());
                    CGameWorld.GetSDKManager().DoLoginKorea();
                }
                break;
            case ESDKType.ESDK_KO_Facebook:
                {
                    CGameWorld.GetSDKManager().InitSDKType(201.ToString());
                    CGameWorld.GetSDKManager().DoLoginKorea();
                }
                break;
            case ESDKType.ESDK_KO_Google:
                {
                    CGameWorld.GetSDKManager().InitSDKType(199.ToString());
                    CGameWorld.GetSDKManager().DoLoginKorea();
                }
                break;

            case ESDKType.ESDK_KO_GameCenter:
                {
                    CGameWorld.GetSDKManager().InitSDKType(204.ToString());
                    CGameWorld.GetSDKManager().DoLoginKorea();
                }
                break;
            // A guest login sets its code with SetSDKType instead and, on first login, stores an
            // MD5 of the device identifier as userName along with a fixed password string, then
            // records the SDK type.
            case ESDKType.ESDK_KO_Guest:
                {
                    CGameWorld.GetSDKManager().SetSDKType(203);
                    CGameWorld.GetSDKManager().InitSDK();
                    if (bFirstLogin)
                    {
                        // 保存用户
                        string strCode = SystemInfo.deviceUniqueIdentifier;                   

                        strCode = CUtil.Md5(strCode);
                        string strPass = "123456";

                        PlayerPrefs.SetString("userName", strCode);
                        PlayerPrefs.SetString("userPassword", strPass);
                    }
                    CGameWorld.GetUIManager().SaveKOSdkType();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both branches open the same window with a 1.0 s fade-in.
    /// </summary>
    public void ChangeToCreateRole()
    {
        if (m_eUISet == eUISet.createRole)
        {
            return;
        }
        m_eUISet = eUISet.createRole;

        // 删除
        RemoveAllWindow();

        if (CGameWorld.GetApp().IsGameEditor())
        {
            AddWindow("createrole", 1.0f);
        }
        else
        {
            AddWindow("createrole", 1.0f);
        }
    }

    /// <summary>
    /// The loading panel is shown before the window is requested and hidden by the coroutine only
    /// after selectaccount reports IsLoaded.
    /// </summary>
    public void ChangeToSelectRole()
    {
        if (m_eUISet == eUISet.selectRole)
        {
            return;
        }
        m_eUISet = eUISet.selectRole;

        // 删除
        RemoveAllWindow();

        ShowLoading();

        if (CGameWorld.GetApp().IsGameEditor())
        {
            AddWindow("selectaccount");
        }
        else
        {
            AddWindow("selectaccount");
        }

        HideLoading("selectaccount");
    }

    /// <summary>
    /// 进入游戏进入地图的时候保留主界面,设置为主界面
    /// </summary>
    public void ChangeToMain(bool bReset)
    {
        if (CGameWorld.GetMap() == null)
        {
            return;
        }

        m_eUISet = eUISet.main;

        RemoveAllWindowsExceptMain();

        AddWindow("maincityPanel");
    }

    /// <summary>
    /// loadingui is hidden right after creation, and Unity runs Start only on active objects, so
    /// its prefab starts loading the first time ShowLoading activates it. reconnection_panel stays
    /// active and hides itself through ShowWaiting(false) once its prefab loads.
    /// </summary>
    public void InitLoading()
    {
        AddWindow("loadingui");
        AddWindow("reconnection_panel");
        HideLoading();
    }

    /// <summary>
    /// Requires InitLoading to have run, because m_loading is read without a null check.
    /// </summary>
    public bool IsShowLoading()
    {
        return m_loading.gameObject.activeSelf;
    }

    /// <summary>
    /// Resets the loading progress to 0 before showing the panel, so each showing starts from an
    /// empty bar.
    /// </summary>
    public void ShowLoading()
    {
        if (m_loading)
        {
            IcLoading loading = IcLoading.Instance;
            if (loading != null)
            {
                loading.SetProgress(0.0f, true);
            }
            m_loading.gameObject.SetActive(true);
        }
    }

    public void HideLoading()
    {
        if (m_loading)
        {
            m_loading.gameObject.SetActive(false);
        }
    }

    public void ShowWaiting(bool bShow)
    {
        if (m_reconnectPanel)
        {
            m_reconnectPanel.gameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// Applies only to table windows. The dedicated panels keep their own active state.
    /// </summary>
    public void ShowUI(bool enabled)
    {
        foreach (IcWindow win in m_windows.Values)
        {
            if (win != null)
            {
                win.gameObject.SetActive(enabled);
            }
        }
    }

    public void EnterState(eAnimatorState eState)
    {
        if (CGameWorld.GetMap() != null
            && OnAnimatorState != null
            && CGameWorld.GetMap().IsClientDungeonMap())
        {
            OnAnimatorState(eState);
        }
    }

    public void ExitState(eAnimatorState eState)
    { 
    }

    /// <summary>
    /// Has an effect only when both the damage template and its parent node are assigned. The clone
    /// takes the node's layer, unit scale and identity rotation before it is positioned.
    /// </summary>
    public void ShowDamage(Vector3 worldPos, sbyte iState, int iDamage)
    {
        if (m_damageTemp && m_damageNode)
        {
            GameObject item = GameObject.Instantiate(m_damageTemp);
            if (item && m_damageNode)
            {
                IcUISpriteList list = item.GetComponent<IcUISpriteList>();
                if (list == null)
                {
                    IcLog.LogWarning("UISpriteList not setting for damage.");
                    return;
                }
                list.text = iDamage.ToString();
                item.transform.parent = m_damageNode.transform;
                item.layer = m_damageNode.layer;
                item.transform.localScale = Vector3.one;
                item.transform.localRotation = Quaternion.identity;

                item.transform.position = MainWorldToUIWorldPoint(worldPos);
            }
        }
    }

    /// <summary>
    /// 主世界坐标点转换到UI世界坐标
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    private Vector3 MainWorldToUIWorldPoint(Vector3 worldPos)
    {
        if (m_mainCamera && m_uiCamera)
        {
            worldPos = m_mainCamera.WorldToScreenPoint(worldPos);
            worldPos = m_uiCamera.ScreenToWorldPoint(worldPos);
            worldPos.z = 0;
        }

        return worldPos;
    }

    /// <summary>
    /// The screen position's z is passed unchanged as depth to the UI camera before being zeroed.
    /// </summary>
    private Vector3 ScreenToUIWorldPoint(Vector3 screenPos)
    {
        if (m_uiCamera)
        {
            screenPos = m_uiCamera.ScreenToWorldPoint(screenPos);
            screenPos.z = 0;
        }
        return screenPos;
    }

    public void ShowHint(Vector3 worldPos)
    {
    }

    public IcWindow GetReconnectPanel()
    {
        return m_reconnectPanel;
    }

    // 获取聊天UI数据类
    public IcChatUIData GetChatUIData()
    {
        return g_chatUIData;
    }

    // 获取发送聊天数据类
    public IcChatInfoData GetSendChatData()
    {
        return g_SendChatData;
    }

    // 获取任务NPC数据类
    public IcTaskForNpc GetNpcTaskManage()
    {
        return g_taskNpcManage;
    }
}
