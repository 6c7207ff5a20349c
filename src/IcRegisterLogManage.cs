/*
 * Two toggle handlers: OnActivate shows the log panel when the check is off and hides it when the
 * check is on, and OnActivateUI passes the check state on to the UI manager's ShowUI.
 */
using UnityEngine;

public class IcRegisterLogManage : MonoBehaviour
{
    public GameObject m_logPanel;
	
    void OnActivate(bool mCheck)
    {
        if (m_logPanel == null)
        {
            return;
        }
		
        if (!mCheck)
        {
            NGUITools.SetActive(m_logPanel, true);
        }
        else
        {
            NGUITools.SetActive(m_logPanel, false);
        }
    }

    void OnActivateUI(bool mCheck)
    {
        if (CGameWorld.GetUIManager() != null)
        {
            CGameWorld.GetUIManager().ShowUI(mCheck);
        }
    }
}
