using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 登录界面: the account window. It registers itself as IcCommonUIManager.LoginPanelManage, reads
/// the server list (AccountManager, IcServerSelection.PathPointFile), keeps the chosen server as
/// CGameWorld's ServerIp/ServerPort/ServerId for CGameWorld.LoginGame, and saves the account when
/// the login succeeds.
/// </summary>
public class IcLoginPanelManager : MonoBehaviour
{
    [SerializeField]
    private UILabel m_userName;
    [SerializeField]
    private UILabel m_serverName;

    private AccountManager m_accountMgr = new AccountManager();
    private IcLoginServerArea m_curArea;

    void Awake()
    {
        IcCommonUIManager.Instance.LoginPanelManage = this;
    }

    void Start()
    {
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
