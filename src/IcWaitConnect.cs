/*
 * Drives a waiting overlay with a tick counter while a connection, login or payment is pending.
 * SetStart picks the layout, limit and end callback and shows the waiting UI. UpdateTiming must be
 * called once per tick from outside; it counts down for most wait types and up for a repeated
 * login. When the counter runs out, MsgEndWait tells the app, fires the callback once and, for a
 * repeated login, quits the application.
 */
using UnityEngine;

public class IcWaitConnect : MonoBehaviour
{
	[SerializeField]
	private GameObject m_waitObject;
    [SerializeField]
    private GameObject m_CenterObject;
	[SerializeField]
	private UILabel m_txtTiming;
	[SerializeField]
	private UISprite m_Connecting;

	private int MAX_DOWN_TIME = 10;//倒计时

	private EWaitType m_iType;
	private string m_strType = string.Empty;

	private bool m_bLoop;

	private int m_iTiming;

	private System.Text.StringBuilder _sb = new System.Text.StringBuilder();


    public delegate void EndWait();
    EndWait m_pEndWait = null;

	public void CloseUiConnect()
	{
		m_bLoop = false;
		CGameWorld.GetUIManager().ShowWaiting(false);
	}

	public void SetStart(EWaitType iType,EndWait pHandler)
    {
		m_iType = iType;
		m_bLoop = true;
		m_iTiming = 0;
		m_waitObject.SetActive(false);
        m_CenterObject.SetActive(false);

        // Payment waits get 25 ticks; all others get 10.
        MAX_DOWN_TIME = (iType == EWaitType.EWaitTypeSDKPay ? 25 : 10);
        m_pEndWait = pHandler;


        if (iType == EWaitType.EWaitTypeAgainLogin || iType == EWaitType.EWaitTypeLogin)
        {
            m_CenterObject.SetActive(true);
            m_strType = Language.Get("SOCKET_SENDING");

        }
		else
		{
			m_waitObject.SetActive(true);
		}

		if (iType != EWaitType.EWaitTypeAgainLogin)
		{
			// Starting at the limit plus one lets the UpdateTiming call just below show the full
			// limit, so 11 becomes 10. The end then fires on the 11th later call, when the counter
			// passes below 0.
			m_iTiming = MAX_DOWN_TIME + 1;
		}

		UpdateTiming();
		CGameWorld.GetUIManager().ShowWaiting(true);
	}

	private void MsgEndWait()
	{
		CGameWorld.GetApp().WaitClose(m_iType);
        if (null != m_pEndWait)
        {
            m_pEndWait();
            // Cleared so the callback fires only once per SetStart.
            m_pEndWait = null;
        }


		if (m_iType == EWaitType.EWaitTypeAgainLogin)
		{
			Application.Quit();
		}
	}

	public void UpdateTiming()
	{
		if (!m_bLoop)
		{
			return;
		}

		if (m_iType == EWaitType.EWaitTypeAgainLogin)
		{
			m_iTiming++;
			// A repeated login counts up from 0 and ends on the call that passes 60.
			if (m_iTiming > 60)
			{
				MsgEndWait();
				m_iTiming = MAX_DOWN_TIME;
				return;
			}
		}
		else
		{
			m_iTiming--;
			if (m_iTiming < 0)
			{
				MsgEndWait();
				// m_bLoop stays true, so later calls begin a new cycle from MAX_DOWN_TIME until
				// CloseUiConnect is called.
				m_iTiming = MAX_DOWN_TIME;
				return;
			}
		}

		_sb.Length = 0;
        _sb.Append(m_strType + m_iTiming);
		if (null != m_txtTiming)
		{
			m_txtTiming.text = _sb.ToString();
		}
	}
}
