/*
 * Handles the account registration panel. Its register button checks that the account, password
 * and repeated password are filled in and that both passwords match, then stores the account and
 * the MD5 of the password on the app and calls LoginGame with the app's current server fields.
 * Each failed check pushes a localized message and stops. The close button swaps this window for
 * the login mode window. Click listeners are added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class IcRegisterPanelManage : MonoBehaviour
{
    //按钮的信息类型
    private enum Button_Type
    {
        BT_Register = 0,     //注册账号按钮
        BT_Close = 1,        //关闭按钮
        BT_Button_Num = 2,
    }

    /// <summary>
    /// The slot index in m_allButtons is passed to TriggerButtonEvent and cast back to Button_Type,
    /// so the inspector order of the buttons must match the enum.
    /// </summary>
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_Button_Num;
    //账户
    [SerializeField]
    private UIInput m_registerAccount;
    //密码
    [SerializeField]
    private UIInput m_registerPassword;
    //重复输入密码
    [SerializeField]
    private UIInput m_registerPasswordRepeat;
    //所有按钮
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    private void InitButtons()
    {
        // Empty slots are skipped; each button is registered with its own slot index.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            if (m_allButtons[i] != null)
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
    }

    private void OnDestroy()
    {

        // Uses the same index as InitButtons, so the same delegate is removed.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            if (m_allButtons[i] != null)
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
    }

    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        Button_Type enButtonType = (Button_Type)iIndex;
        switch (enButtonType)
        {
            case Button_Type.BT_Register:
                //======注册按钮的逻辑处理============//
                if (m_registerAccount == null || string.IsNullOrEmpty(m_registerAccount.value))
                {
                    //账户为空
                    IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT"));                    
                    return;
                }
                if (m_registerPassword == null || string.IsNullOrEmpty(m_registerPassword.value))
                {
                    //密码为空
                    IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD"));
                    return;
                }
                if (m_registerPasswordRepeat == null || string.IsNullOrEmpty(m_registerPasswordRepeat.value))
                {
                    //重复输入密码为空
                    IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_REPEAT"));
                    return;
                }

                // This is an ordinal, case-sensitive compare, so "abc" and "ABC" count as
                // different.
                if (!string.Equals(m_registerPassword.value, m_registerPasswordRepeat.value))
                {
                    //2次输入的密码不一样
                    IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_NONCONTANT"));
                    return;
                }
			CGameWorld.GetApp().UserName = m_registerAccount.value;
			string password = m_registerPassword.value;
			// Only the hash is kept on the app, and LoginGame reads it back through UserPwd.
			password = CUtil.Md5(password);
			CGameWorld.GetApp().UserPwd = password;
			CGameWorld.GetApp().LoginType = 9;
			// Server IP, port and id are whatever the app holds at the moment of the click.
			CGameWorld.GetApp().LoginGame(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd, CGameWorld.GetApp().ServerIp,
				                      CGameWorld.GetApp().ServerPort, CGameWorld.GetApp().ServerId);
			break;
            case Button_Type.BT_Close:
            // Any index other than register, including unexpected ones, closes the panel.
            default:
                // The register window is deleted first, then the login mode window is opened.
                IcCommonUIManager.Instance.DeleteWindow("registerpanel", true);
                IcCommonUIManager.Instance.OpenWindow("selectLoginMode", false, true);
                break;
        }
    }


    // Use this for initialization
    void Start()
    {
        InitButtons();
    }

    // Update is called once per frame
    [SerializeField]
    void Update()
    {

    }
}
