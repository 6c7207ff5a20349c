/*
 * Controls the login screen's panels and account fields. Panels are switched through write-only
 * properties that skip unassigned objects. SetServerInfo restores saved credentials, stores the
 * chosen server and moves from server selection to the register panel, while the return methods
 * move back and clear game handler data. Credentials are read from the inputs with empty-string
 * fallbacks and kept in PlayerPrefs under userName, which IcGameConfig also reads, and
 * userPassword.
 */
using UnityEngine;

public class IcLoginControl : MonoBehaviour
{
    #region Public Member
    public Animation m_leftHand;
    public Animation m_rightHand;
    
    public bool RegisterPanel
    {
        set
        {
            if (null != m_registerPanel)
                m_registerPanel.SetActive(value);
        }
    }
    public bool StartPanel
    {
        set
        {
            if (null != m_startPanel)
                m_startPanel.SetActive(value);
        }
    }
    public bool SelectServerPanel
    {
        set
        {
            if(null != m_selectServerPanel)
                m_selectServerPanel.SetActive(value);
        }
    }
    /// <summary>
    /// Falls back to m_defaultName, which is empty, when the input is unassigned or blank; Password
    /// below works the same way.
    /// </summary>
    public string UserName
    {
        get
        {
            if (null != m_userName && !string.IsNullOrEmpty(m_userName.value))
                return m_userName.value;
            else
                return m_defaultName;
        }
    }
    public string Password
    {
        get
        {
            if (null != m_password && !string.IsNullOrEmpty(m_password.value))
                return m_password.value;
            else
                return m_defaultPassword;
        }
    }
    public string ServerIp
    {
        get;
        set;
    }
    public int ServerPort
    {
        get;
        set;
    }
    #endregion

    #region Private Member
    [SerializeField]
    private GameObject m_startPanel;
    [SerializeField]
    private GameObject m_registerPanel;
    [SerializeField]
    private GameObject m_selectServerPanel;
    [SerializeField]
    private UIInput m_userName;
    [SerializeField]
    private UIInput m_password;
    private string m_defaultName = string.Empty;
    private string m_defaultPassword = string.Empty;
    #endregion

    /// <summary>
    /// Plays both hand animations and sets their clips to loop, but only when both are assigned.
    /// </summary>
    void Start()
    {
        if (null != m_leftHand && null != m_rightHand)
        {
            m_leftHand.Play();
            m_rightHand.Play();

            m_leftHand.clip.wrapMode = WrapMode.Loop;
            m_rightHand.clip.wrapMode = WrapMode.Loop;
        }
    }

    /// <summary>
    /// Replaces the account input window with map selection.
    /// </summary>
    private void TriggerSureButton()
    {
        CGameWorld.GetUIManager().RemoveWindow("loginAccountInput");
        CGameWorld.GetUIManager().AddWindow("selectMap");
    }

    private void IntoNetwork()
    {
        SelectServerPanel = true;
        StartPanel = false;
        RegisterPanel = false;
    }

    /// <summary>
    /// The argument is only checked for null; the result is parsed by LitJson from the JSON file at
    /// IcServerSelection.PathPointFile.
    /// </summary>
    private AccountData GetAccountData(AccountData data)
    {
        if (data == null)
        {
            return null;
        }

        string fileName = string.Format(IcServerSelection.PathPointFile);
        string txtFile = CGameWorld.GetResources().GetJsonFile(fileName);
        data = LitJson.JsonMapper.ToObject<AccountData>(txtFile);
        return data;
    }

    private void TriggerIntoGameEvent()
    {
        IcMessageQueue.PushMessage(Language.Get("Text_CantChoose"));
    }


    private void OnActivate(bool mCheck)
    {
    }

    #region Save and load player preference data
    /// <summary>
    /// Fills the inputs from PlayerPrefs, or empties them when a key is absent. Any exception, such
    /// as one from an unassigned input, is logged instead of thrown.
    /// </summary>
    void UpdateUserInfo()
    {
        try
        {
            bool check = PlayerPrefs.HasKey("userName");
            if (check)
            {
                m_userName.value = PlayerPrefs.GetString("userName");
            }
            else
            {
                m_userName.value = string.Empty;
            }
            check = PlayerPrefs.HasKey("userPassword");
            if (check)
            {
                m_password.value = PlayerPrefs.GetString("userPassword");
            }
            else 
            {
                m_password.value = string.Empty;
            }
        }
        catch (System.Exception e)
        {
            e.GetType();
            IcLog.LogError("Failed to load player preference data.");
        }
    }

    /// <summary>
    /// Saves through the properties, so blank inputs are stored as empty strings.
    /// </summary>
    void SavePlayerPref()
    {
        try
        {
            PlayerPrefs.SetString("userName", UserName);
            PlayerPrefs.SetString("userPassword", Password);
        }
        catch (System.Exception e)
        {
            e.GetType();
            IcLog.LogError("Failed to save player preference data.");
        }
    }
    #endregion

    /// <summary>
    /// Saved credentials are loaded into the inputs before the register panel is shown.
    /// </summary>
    public void SetServerInfo(string ip, int port)
    {
        UpdateUserInfo();
        ServerIp = ip;
        ServerPort = port;
        RegisterPanel = true;
        SelectServerPanel = false;
    }

    /// <summary>
    /// Both return paths clear game handler data along with the panel switch.
    /// </summary>
    private void ReturnToMain()
    {
        SelectServerPanel = true;
        RegisterPanel = false;
        CGameWorld.GetGameHandler().ClearData();
    }

    private void ReturnToStart()
    {
        StartPanel = true;
        SelectServerPanel = false;
        CGameWorld.GetGameHandler().ClearData();
    }
}
