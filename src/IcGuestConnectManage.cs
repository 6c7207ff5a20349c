/*
 * Runs a guest-account panel that offers several sign-in providers plus close and later options.
 * On Start it hides the Game Center button and shifts the other provider buttons up to fill its
 * slot. It then registers every assigned button with its Button_Type index. TriggerButtonEvent
 * drops clicks that come within one second of the last accepted one. Otherwise it opens the login
 * mode panel, closes the window, or starts a provider sign-in when the SDK manager accepts that
 * type. OnDestroy removes the handlers added in Start.
 */
using UnityEngine;

public class IcGuestConnectManage : MonoBehaviour {

    private enum Button_Type
    {
        // button类型
        BT_Close = 0,
        BT_Login,
        BT_Naver,
        BT_FaceBook,
        BT_Google,
        BT_Gamecenter,
        BT_LoginLate,
        BT_Max,
    }

    private const int Max_Button_Type = (int)Button_Type.BT_Max;
    [SerializeField]
    private UnityEngine.GameObject[] m_allButtons = new UnityEngine.GameObject[Max_Button_Type];
    /// <summary>
    /// Four slot positions: slot 0 is the Game Center button's spot, and each later slot is the
    /// position of the next button in the order Google, Naver, Facebook.
    /// </summary>
    private Vector3[] m_SnsPos = new Vector3[4];
    [SerializeField]
    private UnityEngine.GameObject m_LoginModePanel;
    /// <summary>
    /// Time.time of the last accepted click; it starts at zero.
    /// </summary>
    private float m_secondTime;

	// Use this for initialization
	void Start ()
    {
        InitButtonInfo();
        InitButtons();
    }

    private void InitButtonInfo()
    {
        // Index 5 is BT_Gamecenter; if it is unassigned, the whole relayout is skipped and buttons
        // keep their designed positions.
        GameObject obj = m_allButtons[5];
        if(obj == null)
        {
            return;
        }

        m_SnsPos[0] = obj.transform.localPosition;
        // A missing button passes on the previous slot; for example, if Google is unassigned, slot
        // 1 equals slot 0.
        m_SnsPos[1] = GetButtonPos(Button_Type.BT_Google, m_SnsPos[0]);
        m_SnsPos[2] = GetButtonPos(Button_Type.BT_Naver, m_SnsPos[1]);
        m_SnsPos[3] = GetButtonPos(Button_Type.BT_FaceBook, m_SnsPos[2]);

        obj.SetActive(false);

        obj = m_allButtons[(int)Button_Type.BT_Google];
        if (obj != null)
        {
            // Each button moves up one slot to fill the place of the hidden Game Center button.
            obj.transform.localPosition = m_SnsPos[0];
        }

        obj = m_allButtons[(int)Button_Type.BT_Naver];
        if (obj != null)
        {
            obj.transform.localPosition = m_SnsPos[1];
        }

        obj = m_allButtons[(int)Button_Type.BT_FaceBook];
        if (obj != null)
        {
            obj.transform.localPosition = m_SnsPos[2];
        }


    }

    private Vector3 GetButtonPos(Button_Type eType, Vector3 defPos)
    {
        GameObject obj = m_allButtons[(int)eType];
        // Falling back to defPos keeps the slot chain in InitButtonInfo filled even when a button
        // is missing.
        return obj != null ? obj.transform.localPosition : defPos;
    }
	
    private void InitButtons()
    {
        for(int i = 0; i < Max_Button_Type; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i],i).onClickIndex += TriggerButtonEvent;
                
            }
        }
    }

    void OnDestroy()
    {
        for(int i = 0; i < Max_Button_Type; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // Removes the handler added in InitButtons, so the listener no longer calls into
                // this destroyed component.
                UIEventListener.Get(m_allButtons[i],i).onClickIndex -= TriggerButtonEvent;
                
            }
        }
    }

    private void TriggerButtonEvent(GameObject go,int iIndex)
    {
        // A click within one second of the last accepted one is dropped, whichever button it hits,
        // and it does not reset the timer.
        if (Time.time - m_secondTime < 1.0f)
        {
            return ;
        }
        m_secondTime = Time.time;
        Button_Type eType = (Button_Type)iIndex;
        switch(eType)
        {
            case Button_Type.BT_Login:
                {
                    if (m_LoginModePanel != null)
                    {
                        m_LoginModePanel.SetActive(true);
                    }
                }
                break;
            case Button_Type.BT_Close:
                {
                    IcCommonUIManager.Instance.DeleteWindow("guestconnetpanel", true);
                    // BT_Close and BT_LoginLate do the same thing: they remove this window by name
                    // and restore the window state for the current map type.
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true,false,false);
                    
                }
                break;
            case Button_Type.BT_Naver:
                {
                    TriggerLoginEvent(ESDKType.ESDK_KO_Naver);
                }
                break;
            case Button_Type.BT_FaceBook:
                {
                    TriggerLoginEvent(ESDKType.ESDK_KO_Facebook);
                }
                break;
            case Button_Type.BT_Google:
                {
                    TriggerLoginEvent(ESDKType.ESDK_KO_Google);
                }
                break;
            case Button_Type.BT_Gamecenter:
                {
                    TriggerLoginEvent(ESDKType.ESDK_KO_GameCenter);
                }
                break;
            case Button_Type.BT_LoginLate:
                {
                    IcCommonUIManager.Instance.DeleteWindow("guestconnetpanel", true);
                    IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true,false,false);
                }
                break;
        }
    }

    private void TriggerLoginEvent(ESDKType eType)
    {
        // When IsInKoreanSdkType rejects the type, nothing happens and the click is still counted
        // by the one-second check.
        if (CGameWorld.GetSDKManager().IsInKoreanSdkType(eType))
        {
            // The flag is set before LoginKoreaSdk is called.
            CGameWorld.GetUIManager().m_isGuestConnect = true;
            CGameWorld.GetUIManager().LoginKoreaSdk(eType, false);
        }
    }
}
