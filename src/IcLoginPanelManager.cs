using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 登录界面: the account window. It registers itself as IcCommonUIManager.LoginPanelManage, reads
/// the server list (AccountManager, IcServerSelection.PathPointFile), keeps the chosen server as
/// CGameWorld's ServerIp/ServerPort/ServerId for CGameWorld.LoginGame, logs the account in from its
/// login button, and saves the account when the login succeeds.
/// </summary>
public class IcLoginPanelManager : MonoBehaviour
{
    [SerializeField]
    private UILabel m_userName;
    [SerializeField]
    private UILabel m_serverName;
    //账户
    [SerializeField]
    private UIInput m_account;
    //密码
    [SerializeField]
    private UIInput m_password;
    //登录按钮
    [SerializeField]
    private GameObject m_loginButton;

    private AccountManager m_accountMgr = new AccountManager();
    private IcLoginServerArea m_curArea;

    void Awake()
    {
        IcCommonUIManager.Instance.LoginPanelManage = this;
    }

    void Start()
    {
        if (m_loginButton != null)
            UIEventListener.Get(m_loginButton).onClick += OnLoginBtn;
        if (m_accountMgr.InitServerList(IcServerSelection.PathPointFile))
        {
            UpdateServerList(null, m_accountMgr.m_account, true);
        }
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance.LoginPanelManage == this)
        {
            IcCommonUIManager.Instance.LoginPanelManage = null;
        }
    }

    private void OnLoginBtn(GameObject go)
    {
        if (m_account == null || string.IsNullOrEmpty(m_account.value))
        {
            //账户为空
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT"));
            return;
        }
        CGameWorld.GetApp().UserName = m_account.value;
        CGameWorld.GetApp().UserPwd = CUtil.Md5(m_password.value);
        CGameWorld.GetApp().LoginType = 1;
        CGameWorld.GetApp().LoginGame(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd, CGameWorld.GetApp().ServerIp,
                                      CGameWorld.GetApp().ServerPort, CGameWorld.GetApp().ServerId);
    }

    public static string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public void SetUserName(string strName)
    {
        CGameWorld.GetApp().UserName = strName;
        if (m_userName != null)
        {
            m_userName.text = strName;
        }
    }

    /// <summary>
    /// After the agreement: the login mode window (guest, register, account) comes up.
    /// </summary>
    public void LoadingSDKUI()
    {
        IcCommonUIManager.Instance.OpenWindow("selectLoginMode", false, true);
    }

    /// <summary>
    /// Shows one area's servers; with bSelect the last server of the list (AccountManager's
    /// default) becomes the one logged into.
    /// </summary>
    public void UpdateServerList(IcLoginServerArea area, List<AccountData> list, bool bSelect)
    {
        if (m_curArea != null && m_curArea != area)
        {
            m_curArea.ShowClick(false);
        }
        m_curArea = area;
        if (area != null)
        {
            area.ShowClick(true);
        }

        if (!bSelect || list == null || list.Count == 0)
        {
            return;
        }
        AccountData data = list[list.Count - 1];
        CGameWorld.GetApp().ServerIp = data.serverIp;
        CGameWorld.GetApp().ServerPort = data.serverPort;
        CGameWorld.GetApp().ServerId = data.Id;
        CGameWorld.GetApp().serverName = data.servername;
        if (m_serverName != null)
        {
            m_serverName.text = data.servername;
        }
    }

    public void SavePlayerPref()
    {
        PlayerPrefs.SetString("userName", CGameWorld.GetApp().UserName);
        PlayerPrefs.SetString("userPassword", CGameWorld.GetApp().UserPwd);
    }
}
