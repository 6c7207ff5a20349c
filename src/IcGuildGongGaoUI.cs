/*
 * Shows the guild log in a text list. SetRiZhi asks the guild data manager for entries starting
 * from a time value and switches the panel to log mode. Entries come back through UpdateRiZhi,
 * which appends each batch and keeps the time it was given, so the Xia button can request again
 * from that point. InitStartInfo is the outside entry point and starts from the current server
 * time.
 */
using System.Text;
using UnityEngine;

public class IcGuildGongGaoUI : MonoBehaviour
{
    private enum Button_Type
    {
        BT_Close = 0,
        BT_Xia,
        BT_Max
    };

    const int MAX_BUTTON_NUM = (int)Button_Type.BT_Max;

    /// <summary>
    /// Index of the button in m_allButtons that SetRiZhi makes visible; it matches BT_Xia.
    /// </summary>
    const int RiZhi_Index = 1;

    [SerializeField]
    private UILabel     m_Uptitle;
    [SerializeField]
    private GameObject  m_riZhiPart;
    [SerializeField]
    private UILabel     m_title;
    [SerializeField]
    private UILabel     m_buttonLab;
    [SerializeField]
    private UILabel     m_riZhi;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    private StringBuilder m_AllRizhi = new StringBuilder();

    /// <summary>
    /// Time passed in by the latest UpdateRiZhi. It is 0 until the first batch arrives.
    /// </summary>
    private int m_iLastTime = 0;
    [SerializeField]
    private UITextList m_textList;

    // Use this for initialization
    void Start()
    {
        InitButtons();
    }
    
    private void InitTriggers()
    {
        SetRiZhi(CGameWorld.GetApp().serverTime);
		
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Each button is registered with its array index, which TriggerButton casts back
                // to Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
            }
        }
    }
    //外部初始化
    public void InitStartInfo()
    {
        InitTriggers();
        // The text list is cleared after the first request has already been sent.
        m_textList.Clear();
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
            }
        }
    }

    private void TriggerButton(GameObject go, int index)
    {
        Button_Type eType = (Button_Type)index;
        switch (eType)
        {
            case Button_Type.BT_Xia:
                SetRiZhi(m_iLastTime);
                break;
            case Button_Type.BT_Close:
            // Any index other than BT_Xia closes the panel by hiding it, not destroying it, and
            // turns off the guild hall mask.
            default:
                gameObject.SetActive(false);
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.SetDatingZeZhao(false);
                }
                break;
        }
    }

    private string Title
    {
        set
        {
            if (m_title != null)
            {
                m_title.text = value;
            }
        }
    }

    private string ButtonLab
    {
        set
        {
            if (m_buttonLab != null)
            {
                m_buttonLab.text = value;
            }
        }
    }
        
    private void SetRiZhi(int iTime = 0)
    {
        // The request goes out first; the returned entries reach this panel only through
        // UpdateRiZhi.
        CGameWorld.GetGuildDataManage().LookGuildRiZhi(iTime);
        m_riZhiPart.SetActive(true);
        m_Uptitle.text = Language.Get("GuildTextRiZhi");
        ButtonLab = Language.Get("GuildTextGongGao");
        m_allButtons[RiZhi_Index].SetActive(true);
    }

    private string RiZhi
    {
        set
        {
            if (m_riZhi != null)
            {
                m_riZhi.text = value;
            }
        }
    }
    
    public void UpdateRiZhi(StringBuilder str, int iLastT)
    {
        if (m_textList != null)
        {
            // Symbols are stripped for the visible list only. An empty batch is not added to that
            // list, but it still appends a newline to m_AllRizhi and updates the stored time.
            string str2 = NGUIText.StripSymbols(str.ToString());

            if (!string.IsNullOrEmpty(str.ToString()))
            {
                m_textList.Add(str2);
            }            
        }
         
        m_AllRizhi.AppendFormat("{0}\n", str);
        m_iLastTime = iLastT;
    }
}
