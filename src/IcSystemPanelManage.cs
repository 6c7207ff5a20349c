/*
 * Runs a menu panel with a row of indexed buttons. Clicking one of the first three highlights it,
 * dims the others, and shows only the content prefab with the same index. Other indices close the
 * panel and save settings, or open another window. Start attaches the handlers, opens the first
 * tab and sets the tab labels. Potion queries from outside are forwarded to the content in slot 0.
 */
using UnityEngine;

/// <summary>
/// 系统菜单界面
/// </summary>
public class IcSystemPanelManage : IcUIPanelInfoManager
{
    /// <summary>
    /// Values are indices into m_allButtons; the array holds MAX_BUTTON_NUM = EBT_MaxNum = 5 slots,
    /// and indices 0 to 2 are the tabs.
    /// </summary>
    private enum Button_Type
    {
        EBT_ZiDongHeYao,
        EBT_ZhangHaoGuanLi,
        EBT_GuaJiSheZhi,
        EBT_Close,
        EBT_COUNT,
        EBT_MaxNum,
        EBT_GuiZhe,
    }

    const int MAX_BUTTON_NUM = (int)Button_Type.EBT_MaxNum;
    /// <summary>
    /// Tab i is paired with m_classifyPrefabs[i].
    /// </summary>
    const int MAX_UP_BUTTON_NUM = 3;
    
    /// <summary>
    /// 按钮组
    /// </summary>
    [SerializeField] private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// 预制组
    /// </summary>
    [SerializeField] private GameObject[] m_classifyPrefabs = new GameObject[MAX_UP_BUTTON_NUM];

   
    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i],i).onClickIndex += TriggerButtonEvent;
            }
        }    
    }

    // 改变按钮状态
    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        // 前三按钮的点击事件
        if (iIndex < MAX_UP_BUTTON_NUM )
        {
            for (int i = 0; i < MAX_UP_BUTTON_NUM; i++)
            {
                UISprite sprite = m_allButtons[i].GetComponentInChildren<UISprite>();
                UILabel label = m_allButtons[i].GetComponentInChildren<UILabel>();
                if (sprite != null && label != null)
                {
                    if (i == iIndex)
                    {
                        IcCommonUIManager.Instance.AlterButtonState(sprite, true, label);
                    }
                    else
                    {
                        IcCommonUIManager.Instance.AlterButtonState(sprite, false, label);

                    }
                }
                if (m_classifyPrefabs[i] != null)
                {
                    m_classifyPrefabs[i].SetActive( i == iIndex);
                }
            }
            ClearClassifyPanel();
        }

        Button_Type eButtonType = (Button_Type)iIndex;
        switch (eButtonType)
        {
            // 自动喝药
            case Button_Type.EBT_ZiDongHeYao:
                break;
            // 账号管理
            case Button_Type.EBT_ZhangHaoGuanLi:
                break;
            case Button_Type.EBT_Close:
                // Closes the window, then saves settings, in the same order as
                // IcSystemConfigUI.OnClickClose.
                IcCommonUIManager.Instance.DeleteWindow("systempanel");
                IcSystemConfig.SavePlayerPref();
                break;
            case Button_Type.EBT_COUNT:
                CGameWorld.GetUIManager().AddWindow("aicountpanel");
                break;
            case Button_Type.EBT_GuiZhe:
                break;
            default:
                break;
        }
    }

  
    // 打开第几个按钮  0 开始
    public void OpenIndexButton(int iIndex)
    {
        // Only 0 to 2 are accepted, so this can select a tab but never trigger close or the other
        // buttons.
        if (iIndex < 0 || iIndex > MAX_UP_BUTTON_NUM-1)
        {
            return;
        }
        TriggerButtonEvent(this.gameObject, iIndex);
    }

    /// <summary>
    /// 清除分类界面上创建出来的物体
    /// </summary>
    void ClearClassifyPanel()
    {
    }


    private void Awake()
    {
        // Registered in Awake so the manager can reach the panel before Start runs; OnDestroy
        // clears it.
        IcCommonUIManager.Instance.SystemPanelManage = this;       
    }

    void Start()
    {
       // InitButtons runs before InitTriggers, so tab 0 is opened through the same handler that a
       // click uses.
       InitButtons();
       InitTriggers();
       InitLanguage();
    }

    void InitLanguage()
    {
         // Each tab button needs a child named Label with a UILabel; only the three tabs get
         // localized text.
         m_allButtons[(int)Button_Type.EBT_ZiDongHeYao].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Text_1");
         m_allButtons[(int)Button_Type.EBT_ZhangHaoGuanLi].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Text_2");
         m_allButtons[(int)Button_Type.EBT_GuaJiSheZhi].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Sys_Text_3");
    }

    /// <summary>
    /// 打开最左端的按钮
    /// </summary>
    void InitTriggers()
    {
        int index = (int)Button_Type.EBT_ZiDongHeYao;
        GameObject go = m_allButtons[index];
        if (go != null)
        {
            TriggerButtonEvent(go,index);
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i],i).onClickIndex -= TriggerButtonEvent;
            }
        }
        IcCommonUIManager.Instance.SystemPanelManage = null;
    }

    public void SetThisActive(bool bshow)
    {
        this.gameObject.SetActive(bshow);
    }

    /// <summary>
    /// 确定物品是否被选中  只针对物品血瓶面板
    /// </summary>
    /// <param name="cObj"></param>
    /// <returns></returns>
    public bool IsSelectPotish(CIsObject cObj)
    {
        // Uses the auto-potion tab index as the prefab slot and returns false when that content or
        // its IcAutoSetPotionUI is missing.
        int iIndex = (int)Button_Type.EBT_ZiDongHeYao;
        if (m_classifyPrefabs[iIndex] != null)
        {
            IcAutoSetPotionUI potionUi = m_classifyPrefabs[iIndex].GetComponent<IcAutoSetPotionUI>();
            if (potionUi != null)
            {
                return potionUi.IsSelectPotish(cObj);
            }
        }
        return false;
    }

    public void UpdatePotishNum(CIsObject pObj)
    {
        // Forwards only when the slot-0 content has an IcAutoSetPotionUI; otherwise the update is
        // dropped.
        int iIndex = (int)Button_Type.EBT_ZiDongHeYao;
        if (m_classifyPrefabs[iIndex] != null)
        {
            IcAutoSetPotionUI potionUi = m_classifyPrefabs[iIndex].GetComponent<IcAutoSetPotionUI>();
            if (potionUi != null)
            {
                potionUi.UpdatePotishNum(pObj);
            }
        }
    }
}
