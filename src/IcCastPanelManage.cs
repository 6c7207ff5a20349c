/*
 * Runs a cast panel with two tab buttons (strengthen and absorb) and a close button. Clicking a
 * tab highlights it, shows only its matching content object and calls SetStartInfo on that object,
 * while close removes the window and clears shared records. Start wires the click listeners, picks
 * the first tab from the shared gotoTarget and then resets it, and sets the tab label texts. Awake
 * and OnDestroy register and unregister this instance on IcCommonUIManager, which lets outside
 * code pass item, experience and result updates through here to the strength or absorb content
 * component.
 */
using UnityEngine;

public class IcCastPanelManage : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];//3
	[SerializeField]
	private UILabel[] m_allButtonLabs = new UILabel[MAX_UP_BUTTON_NUM];//2
    [SerializeField]
    private GameObject[] m_classifyPrefabs = new GameObject[MAX_UP_BUTTON_NUM];//2

    /// <summary>
    /// Index of the last button handled, or -1 before any. After close it holds 2, so
    /// IsSelectCrystal then returns false.
    /// </summary>
    private int m_iIndex = -1;
    private const int MAX_BUTTON_NUM = 3;
    private const int MAX_UP_BUTTON_NUM = 2;
    /// <summary>
    /// The values double as array indices, and EBT_MaxNum equals MAX_BUTTON_NUM.
    /// </summary>
    private enum Button_Type
    {
        EBT_QiangHua = 0,
        EBT_XiShou,
        EBT_Close,
        EBT_MaxNum
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if( m_allButtons[i] != null )
            {
                // Each listener carries its own array index, so TriggerButtonEvent gets 0, 1 or 2
                // directly. A null slot gets no handler.
                UIEventListener.Get(m_allButtons[i],i).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        // Stored before the branch, so a close click is recorded too.
        m_iIndex = iIndex;
        // Only tab indices change highlight and visibility. Close (2) leaves the tab state as it
        // is.
        if (iIndex < MAX_UP_BUTTON_NUM)
        {
            for (int i = 0; i < MAX_UP_BUTTON_NUM; ++i)
            {
                UISprite spr = m_allButtons[i].GetComponentInChildren<UISprite>();
                 UILabel label = m_allButtons[i].GetComponentInChildren<UILabel>();

                 if (spr != null && label != null)
                 {
                     // For example, clicking index 1 sets tab 0 unselected and hides content 0,
                     // then sets tab 1 selected and shows content 1.
                     if (i == iIndex)
                     {
                         IcCommonUIManager.Instance.AlterButtonState(spr, true, label);
                     }
                     else
                     {
                         IcCommonUIManager.Instance.AlterButtonState(spr, false, label);
                     }
                 }

				if (m_classifyPrefabs[i] != null)
				{
					m_classifyPrefabs[i].SetActive(i == iIndex);
				}
            }
        }

        // Runs after the visibility loop, so the chosen content is already active when
        // SetStartInfo refreshes it.
        switch (iIndex)
        {
            case (int)Button_Type.EBT_QiangHua:
                if (m_classifyPrefabs[iIndex] != null)
                {
                    IcCastStrengthUI strengthUI = m_classifyPrefabs[iIndex].GetComponent<IcCastStrengthUI>();
                    if (strengthUI != null)
                    {
                        strengthUI.SetStartInfo();
                    }
                }
                break;
            case (int)Button_Type.EBT_XiShou:
                if (m_classifyPrefabs[iIndex] != null)
                {
                    IcCastXiShouUI xiShouUI = m_classifyPrefabs[iIndex].GetComponent<IcCastXiShouUI>();
                    if (xiShouUI != null)
                    {
                        xiShouUI.SetStartInfo();
                    }
                }
                break;
            case (int)Button_Type.EBT_Close:
                // The window is removed and the two shared record fields are cleared before
                // CloseInfo checks the weapon.
                IcCommonUIManager.Instance.DeleteWindow("castpanel", true);
                IcCommonUIManager.Instance.m_czRecordCobj = null;
                IcCommonUIManager.Instance.m_czRecordRole = null;
                CloseInfo();
                break;
            default:
                break;
        }
    }

    private void CloseInfo()
    {
        // Looks at the main role's weapon slot. Only a magic stone at level 10 or higher sets the
        // static flag and turns off the strengthen prompt. A level 9 stone, a different class or
        // an empty slot changes nothing.
        CIsEquipmentBox pobj = CGameWorld.MainRole().GetEquipBox();
        if (pobj == null)
        {
            return;
        }

        CIsObject obj = pobj.FindPetItemByPort(EEquipPart.EEP_Weapon);
        if (obj != null)
        {
            if (obj.m_oData.GetAttr((short)EAttrType.EAI_ClsId) != (int)EClsId.EIC_MagicStone)
            {
                return;
            }
            int iLv = obj.m_oData.GetAttr((short)EAttrType.EAT_Lvl);
            if (iLv >= 10)
            {
                if (IcCommonUIManager.Instance.CityHandUIManage != null)
                {
                    IcCityHandleUI.bNotShowQianghua = true;
                    IcCommonUIManager.Instance.CityHandUIManage.SetPromptStatus(Prompt.promt_qianghua,false);
                }
            }
        }
    }

    void Awake()
    {
        // Registering in Awake makes the panel reachable through the manager before Start runs.
        // OnDestroy clears the reference again.
        IcCommonUIManager.Instance.CastPanelManage = this;
    }

    void Start()
    {
        // Listeners are wired first. InitTrigger then selects a tab by calling TriggerButtonEvent
        // directly, not by a click.
        InitButtons();
        InitTrigger();
        InitLabs();
    }

    void InitLabs()
    {
        m_allButtonLabs[(int)Button_Type.EBT_QiangHua].text = Language.Get("TextBtnStrengthen");
		m_allButtonLabs[(int)Button_Type.EBT_XiShou].text = Language.Get("TextBtnAbsorb");
    }

    void InitTrigger()
    {
        // The absorb target opens tab 1, and any other value opens tab 0.
        switch (IcCommonUIManager.Instance.gotoTarget)
        {
            case EMaterialDefault.EMD_Weapon_XiShou:
                {
                    if (m_allButtons[(int)Button_Type.EBT_XiShou] != null)
                    {
                        TriggerButtonEvent(m_allButtons[(int)Button_Type.EBT_XiShou], (int)Button_Type.EBT_XiShou);
                    }
                }
                break;
            default:
                {
                    if (m_allButtons[(int)Button_Type.EBT_QiangHua] != null)
                    {
                        TriggerButtonEvent(m_allButtons[(int)Button_Type.EBT_QiangHua], (int)Button_Type.EBT_QiangHua);
                    }
                }
                break;
        }

        // Reset after use, so the next opening defaults to strengthen unless gotoTarget is set
        // again.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }



    void OnDestroy()
    {
        IcCommonUIManager.Instance.CastPanelManage = null;
    }

    /// <summary>
    /// Asks whichever tab was last selected. Returns false when no tab has been selected yet, when
    /// close was last, or when the component is missing.
    /// </summary>
    public bool IsSelectCrystal(CIsObject cObj)
    {
        if (m_iIndex == (int)Button_Type.EBT_QiangHua)
        {
            if (m_classifyPrefabs[m_iIndex] != null)
            {
                IcCastStrengthUI strengthUI = m_classifyPrefabs[m_iIndex].GetComponent<IcCastStrengthUI>();
                if (strengthUI != null)
                {
                    return strengthUI.IsSelectCrystal(cObj);
                }
            }
        }
        else if (m_iIndex == (int)Button_Type.EBT_XiShou)
        {
            if (m_classifyPrefabs[m_iIndex] != null)
            {
                IcCastXiShouUI strengthUI = m_classifyPrefabs[m_iIndex].GetComponent<IcCastXiShouUI>();
                if (strengthUI != null)
                {
                    return strengthUI.IsSelectCrystal(cObj);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Always targets the strengthen tab, whichever tab is currently shown.
    /// </summary>
    public void UpdateCurStrengthItem(CIsObject cObj)
    {
        int iIndex = (int)Button_Type.EBT_QiangHua;
        if (m_classifyPrefabs[iIndex] != null)
        {
            IcCastStrengthUI strengthUI = m_classifyPrefabs[iIndex].GetComponent<IcCastStrengthUI>();
            if (strengthUI != null)
            {
                strengthUI.UpdateItemInfo(cObj,true);
            }
        }
    }

    /// <summary>
    /// Refreshes the strengthen tab's chosen-experience display through UpdateChooseInfo.
    /// </summary>
    public void UpdateUseExp()
    {
        int iIndex = (int)Button_Type.EBT_QiangHua;
        if (m_classifyPrefabs[iIndex] != null)
        {
            IcCastStrengthUI strengthUI = m_classifyPrefabs[iIndex].GetComponent<IcCastStrengthUI>();
            if (strengthUI != null)
            {
                strengthUI.UpdateChooseInfo();
            }
        }
    }

    public void RefreshQiangHuaResult(int iResult)
    {
        int iIndex = (int)Button_Type.EBT_QiangHua;
        // Shared records are cleared before the result is forwarded, even when the strengthen
        // component is absent.
        IcCommonUIManager.Instance.m_czRecordCobj = null;
        IcCommonUIManager.Instance.m_czRecordRole = null;
        if (m_classifyPrefabs[iIndex] != null)
        {
            IcCastStrengthUI strengthUI = m_classifyPrefabs[iIndex].GetComponent<IcCastStrengthUI>();
            if (strengthUI != null)
            {
                strengthUI.RefreshQiangHuaResult(iResult);
            }
        }
    }

    /// <summary>
    /// Always targets the absorb tab, whichever tab is shown.
    /// </summary>
    public void UpdateCurXiShouItem(CIsObject pObj)
    {
        int iIndex = (int)Button_Type.EBT_XiShou;
        if (m_classifyPrefabs[iIndex] != null)
        {
            IcCastXiShouUI xiShouUI = m_classifyPrefabs[iIndex].GetComponent<IcCastXiShouUI>();
            if (xiShouUI != null)
            {
                xiShouUI.UpdateItemInfo(pObj);
            }
        }
    }

    public void RefreshXiShouResult()
    {
        int iIndex = (int)Button_Type.EBT_XiShou;
        // Clears the same shared records as the strengthen result path before forwarding.
        IcCommonUIManager.Instance.m_czRecordCobj = null;
        IcCommonUIManager.Instance.m_czRecordRole = null;
        if (m_classifyPrefabs[iIndex] != null)
        {
            IcCastXiShouUI xiShouUI = m_classifyPrefabs[iIndex].GetComponent<IcCastXiShouUI>();
            if (xiShouUI != null)
            {
                xiShouUI.RefreshXiShouResult();
            }
        }
    }

    /// <summary>
    /// Refreshes both tabs, absorb first and then strength. Each one is updated only if it returns
    /// a currently chosen object.
    /// </summary>
    public void RefreshMoney()
    {
        IcCastXiShouUI xiShouUI = m_classifyPrefabs[(int)Button_Type.EBT_XiShou].GetComponent<IcCastXiShouUI>();
        if (xiShouUI != null)
        {
            CIsObject obj = new CIsObject();
            obj = xiShouUI.GetXuanzheObj();
            if (obj != null)
            {
                // The absorb update passes true as a second argument, while the strength update
                // below takes only the object.
                xiShouUI.UpdateStrengthInfo(obj, true);
            }
        }

        IcCastStrengthUI strengthUI = m_classifyPrefabs[(int)Button_Type.EBT_QiangHua].GetComponent<IcCastStrengthUI>();
        if (strengthUI != null)
        {
            CIsObject obj = new CIsObject();
            obj = strengthUI.GetXuanzheObj();
            if (obj != null)
            {
                strengthUI.UpdateStrengthInfo(obj);
            }
        }
    }
}
