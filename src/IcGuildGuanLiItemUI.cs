/*
 * Shows one pending join request in the guild management list and sends an accept or refuse for
 * it. The parent list calls SetInfo with the request data and later finds this row through DataId
 * to remove it once the request has been handled.
 */
using UnityEngine;

public class IcGuildGuanLiItemUI : MonoBehaviour
{
    private enum Button_Type
    {
        BT_Sure = 0,
        BT_Refuse,
        BT_Max
    };

    const int MAX_BUTTON_NUM = (int)Button_Type.BT_Max;

    [SerializeField]
    private UISprite m_roleIcon;
    [SerializeField]
    private UILabel m_roleName;
    [SerializeField]
    private UILabel m_roleLvl;
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    private stGuildRequestData m_data;

    public IcGuildGuanLiItemUI()
    {

    }

    private void Start()
    {
        InitButtons();
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The array index is the button type, so slot 0 accepts and slot 1 refuses.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }

    private void TriggerButtonEvent(GameObject go, int index)
    {
        // Clicks before SetInfo, or after SetInfo was given null, do nothing.
        if (m_data == null)
        {
            return;
        }

        Button_Type eType = (Button_Type)index;
        switch (eType)
        {
            // 允许加入
            case Button_Type.BT_Sure:
                CGameWorld.GetGuildDataManage().RequestAllowAddGuild(m_data);
                break;
            // 拒绝加入
            case Button_Type.BT_Refuse:
            // Any index other than BT_Sure refuses the request.
            default:
                CGameWorld.GetGuildDataManage().RequestRefuseAddGuild(m_data);
                break;
        }
    }

    private string RoleIcon
    {
        set
        {
            if (m_roleIcon != null)
            {
                m_roleIcon.spriteName = value;
            }
        }
    }

    private string RoleName
    {
        set
        {
            if (m_roleName != null)
            {
                m_roleName.text = value;
            }
        }
    }

    private string RoleLvl
    {
        set
        {
            if (m_roleLvl != null)
            {
                m_roleLvl.text = value;
            }
        }
    }

    public void SetInfo(stGuildRequestData pData)
    {
        // The data is stored before the null check, so a null call also blocks later clicks, while
        // the labels and DataId keep their earlier values.
        m_data = pData;
        if (pData == null)
        {
            return;
        }

        DataId = pData.m_iDataId;
        // The data id, as text, is used as the sprite name.
        RoleIcon = pData.m_iDataId + "";
        RoleName = pData.m_iName;
        RoleLvl = pData.m_iLevel + "";
    }

    
    //数据ID
    public int DataId
    {
        get;
        set;
    }
}
