/*
 * Popup for choosing how many of an item to put on consignment. Awake registers five buttons by
 * index, hooks the slider's change event to Change, and sets localized texts. Valuation lays out
 * the popup according to IcConsignmentline's m_isAlone mode, resets the choice to 1 of count, and
 * shows the item. The minus and plus buttons go through Refresh, and slider drags go through
 * Change. Both clamp or derive m_number and push it to IcConsignmentline. iskaiguan links the two
 * paths: Refresh's own slider write triggers Change, and the flag makes Change skip that one call.
 */
using UnityEngine;

public class IcpopupUI : MonoBehaviour {
    public UILabel m_name;
    public UILabel m_jiage;
    public Transform m_icon;
    public UISlider m_slider;
    public UILabel m_time;
    public GameObject m_inputName;
    public UIInput m_Input;
    public UILabel m_queren;
    public UISprite m_bg;
    public Transform m_biaoti;

    public GameObject[] m_button = new GameObject[5];
    int m_number = 1;

    bool iskaiguan;
    int m_count;
    IcSlot m_slot;

    void Awake()
    {
        for (int i = 0; i < m_button.Length; i++)
        {
            if (m_button[i] != null && m_button[i].gameObject != null)
            {
                UIEventListener.Get(m_button[i].gameObject, i).onClickIndex += onButtons;
            }
        }
        EventDelegate sliderOnChangeEvent = new EventDelegate(this, "Change");
        m_slider.onChange.Add(sliderOnChangeEvent);

        SetLanguage();
    }

    void SetLanguage()
    {
        // The child objects "Label", "name" and "shouxufe" must exist under these transforms, or
        // FindChild returns null.
        m_inputName.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("ConsigmentLine_7");
        m_inputName.transform.FindChild("name").GetComponent<UILabel>().text = Language.Get("ConsignmentineUI_31");
        transform.FindChild("shouxufe").GetComponent<UILabel>().text = Language.Get("TextFee");
    }

    public void Valuation(CIsObject cObj, int count)
    {
        // A name stored earlier in the common UI manager fills the input field when it is not
        // empty.
        if (IcCommonUIManager.Instance.m_NameOfConsignment != string.Empty)
        {
            m_Input.value = IcCommonUIManager.Instance.m_NameOfConsignment;
        }

        m_inputName.SetActive(IcConsignmentline.Instance.m_isAlone);

        // In m_isAlone mode the name input is shown and the layout is taller: title at y 215 and
        // background 510, against 153 and 450. IcConsignmentline's m_languageList needs at least
        // 28 entries.
        if (IcConsignmentline.Instance.m_isAlone)
        {
            m_biaoti.localPosition = new Vector3(0,215);
            m_bg.height = 510;
            IcConsignmentline.Instance.m_languageList[27].text = Language.Get("ConsignmentineUI_28");
            m_queren.text = Language.Get("TextPopUITitle_1");
        }
        else
        {
            m_biaoti. localPosition= new Vector3(0, 153);
            m_bg.height = 450;
            IcConsignmentline.Instance.m_languageList[27].text = Language.Get("ConsignmentineUI_27");
            m_queren.text = Language.Get("TextPopUITitle_2");
        }

        m_count = count;
        m_number = 1;
        // Starts at 1 of count. For example, 1 of 4 puts the slider at 0.25.
        m_slider.value = (float)m_number / m_count;
        m_time.text = m_number.ToString();

        // With no object, only the counter is reset; the name, price and slot keep their earlier
        // content.
        if (cObj == null)
        {
            return;
        }

        m_name.text = string.Format("{0} x{1}",cObj.QualityName,count);
        m_jiage.text = string.Format(Language.Get("SellPrice"), cObj.GetPrice());

        if (m_slot == null)
        {
            GameObject go = AddIcon(m_icon);
            m_slot = go.GetComponent<IcSlot>();
        }
        m_slot.ServedObj = cObj;
    }

    GameObject AddIcon(Transform paren)
    {
        GameObject pIconTemp = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        GameObject pIcon = Instantiate(pIconTemp);
        pIcon.transform.parent = paren.transform;
        pIcon.transform.localScale = Vector3.one;
        pIcon.transform.localPosition = Vector3.zero;

        return pIcon;
    }

    void onButtons(GameObject go, int iIndex)
    {
        switch (iIndex)
        {
            case 0:
                // Confirm is refused when the typed name is the player's own name, or when the
                // saved consignment count is 20 or more. Otherwise the consignment line continues
                // with Guizhe.
                if (m_Input.value == CGameWorld.MainRole().GetName())
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_Consigment_1"));
                    return;
                }

                int sellCount = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_JISHOU_CISHU);
                if (sellCount >= 20)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_Consigment_2"));
                    return;
                }

                IcConsignmentline.Instance.Guizhe();
                break;
            case 1:
                break;
            case 2:
                // The flag is set before Refresh moves the slider, so the change event it fires is
                // skipped instead of re-deriving m_number from the float.
                m_number--;
                iskaiguan = true;
                Refresh();
                break;
            case 3:
                m_number++;
                iskaiguan = true;
                Refresh();
                break;
            case 4:
                m_slider.value = 0.0f;
                this.gameObject.SetActive(false);
                break;
        }
    }

    void Change()
    {
        if (iskaiguan)
        {
            iskaiguan = false;
            return;
        }
        // The small nudge covers float error. If the slider holds slightly under 0.3 for 3 of 10,
        // truncation alone gives 2; with the nudge it gives 3.
        m_number = (int)((m_slider.value + 0.0000001) * m_count);
        m_time.text = m_number.ToString();

        IcConsignmentline.Instance.m_inumber = m_number;
        IcConsignmentline.Instance.Change();
    }

    void Refresh()
    {
        // Clamps to the range 0 to m_count, so the minus and plus buttons cannot leave that range.
        if (m_number < 0)
        {
            m_number = 0;
        }
        if (m_number > m_count)
        {
            m_number = m_count;
        }

        m_time.text = m_number.ToString();
        m_slider.value = (float)m_number / m_count;
        IcConsignmentline.Instance.m_inumber = m_number;
        IcConsignmentline.Instance.Change();
    }


}
