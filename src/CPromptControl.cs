/*
 * Shows or hides one red-dot sprite by setting its alpha to 1 or 0. Awake registers ShowRemind_N
 * with the city hand UI manager under the prompt type's integer value. OnEnable pulls the current
 * state for that type, and OnDestroy unregisters with the same key. Every step is skipped when the
 * manager is absent.
 */
using UnityEngine;


//红点提示控制器
public class CPromptControl : MonoBehaviour
{
    public UISprite m_Remind_N;

    private int m_iPromptNum;
    public Prompt m_PromptStatus = Prompt.Prompt_Max;       // 红点的类型

    private void Awake()
    {
        if (m_Remind_N != null)
        {
            m_Remind_N.alpha = 0f;
        }

        // Cached here so that OnDestroy removes the callback under the same key it was registered
        // with.
        m_iPromptNum = (int)m_PromptStatus;

        if (null != IcCommonUIManager.Instance.CityHandUIManage)
        {
            IcCommonUIManager.Instance.CityHandUIManage.AddPromptUiBtn(ShowRemind_N, m_iPromptNum);
        }
         
    }

    private void OnEnable()
    {
        bool isShow = false;

        if (null != IcCommonUIManager.Instance.CityHandUIManage)
        {
            // If the manager is missing, the dot stays hidden.
            isShow = IcCommonUIManager.Instance.CityHandUIManage.GetPromptStatus(m_PromptStatus);
        }
        
        ShowRemind_N(isShow);
    }

    private void OnDestroy()
    {
        if (null != IcCommonUIManager.Instance.CityHandUIManage)
        {
            IcCommonUIManager.Instance.CityHandUIManage.RemovePromptUiBtn(ShowRemind_N, m_iPromptNum);
        }
    }

    public void ShowRemind_N(bool bIsShow)
    {
        if (m_Remind_N == null)
        {
            return;
        }

        if (bIsShow)
        {
            m_Remind_N.alpha = 1f;
        }
        else
        {
            m_Remind_N.alpha = 0f;
        }
    }
}
