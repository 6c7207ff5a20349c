/*
 * Builds one row per guild member returned for the city and keeps the rows current. Start wires
 * the two buttons by index and calls UpdateInfo. UpdateInfo sends a member request to the guild
 * data manager, then registers CallBack so that InitInfos rebuilds the rows when the UI data
 * manager invokes it. Update polls a shared refresh flag on the UI data manager, repeats the
 * request and lowers the flag. SuccessTiRen takes a role id, finds the matching row through
 * m_allAssignItems, destroys it and re-enables the grid so the remaining rows are laid out again.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcGuildDuoChengChengYuanUI : MonoBehaviour
{
    /// <summary>
    /// The values double as the click index that UIEventListener hands to TriggerButtons, so
    /// BT_Select must sit in slot 0 of m_allButtons and BT_Close in slot 1.
    /// </summary>
    private enum Button_Type
    {
        BT_Select = 0,
        BT_Close = 1,
        BT_Max = 2,
    }

    private const int MAX_BUTTON_NUM = 2;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    [SerializeField]
    private GameObject m_selectServantParent;

    [SerializeField]
    private GameObject m_selectServantPrefab;

    [SerializeField]
    private GameObject m_listParent;

    [SerializeField]
    private GameObject m_listPrefab;

    [SerializeField]
    private UIGrid m_grid;

    /// <summary>
    /// Holds the rows created by InitInfos in the same order as the member list. It is replaced on
    /// every rebuild and is what GetAssignItem searches by role id.
    /// </summary>
    IcGuildAssignItemUI[] m_allAssignItems;

    void Start()
    {
        InitButtons();
        UpdateInfo();
    }

    void Update()
    {
        if (CGameWorld.GetUIDataManager().IsRefreshDuoChengMember)
        {
            UpdateInfo();
            // The flag is lowered only after UpdateInfo has run, so one raised flag leads to
            // exactly one new request.
            CGameWorld.GetUIDataManager().IsRefreshDuoChengMember = false;
        }
    }

    void UpdateInfo()
    {
        CGameWorld.GetGuildDataManage().LookXinYangCityMember(1);
        CGameWorld.GetUIDataManager().CallBackUI(new IcUIDataManager.Callback(CallBack));
    }

    void CallBack(object[] args)
    {
        InitInfos();
    }

    void InitButtons()
    {
        for (int i = 0; i < (int)Button_Type.BT_Max; i++)
        {
            if (null != m_allButtons[i])
            {
                // Passing i to Get makes onClickIndex report that index back, and TriggerButtons
                // casts it to Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += this.TriggerButtons;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < (int)Button_Type.BT_Max; i++)
        {
            if (null != m_allButtons[i])
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= this.TriggerButtons;
            }
        }
        CGameWorld.GetUIDataManager().ClearCallBack();
    }

    void TriggerButtons(GameObject go, int iIndex)
    {
        Button_Type eType = (Button_Type)iIndex;
        switch (eType)
        {
            case Button_Type.BT_Select:
                {
                    SelInviteList();
                }
                break;
            case Button_Type.BT_Close:
            // Any index other than BT_Select, BT_Close included, destroys this window.
            default:
                {
                    CUtil.Destroy(gameObject);
                }
                break;
        }
    }

    /// <summary>
    /// 选人列表
    /// </summary>
    public void SelInviteList()
    {
        if (null == m_selectServantParent || null == m_selectServantPrefab)
        {
            return;
        }

        GameObject obj = CUtil.AddChild(m_selectServantParent, m_selectServantPrefab);
    }

    void InitInfos()
    {
        if (null == m_listParent || null == m_listPrefab)
        {
            return;
        }
        // Old rows are removed first, so a repeated callback does not stack a second copy of the
        // list.
        CUtil.DeleteAllChildren(m_listParent);

        List<stGuildMemberData> allMember = CGameWorld.GetGuildDataManage().AllXinYangCityMember;
        m_allAssignItems = new IcGuildAssignItemUI[allMember.Count];

        for (int i = 0; i < allMember.Count; i++)
        {
            GameObject obj = CUtil.AddChild(m_listParent, m_listPrefab);
            IcGuildAssignItemUI scScript = obj.GetComponent<IcGuildAssignItemUI>();
            m_allAssignItems[i] = scScript;
            if (null != scScript)
            {
                scScript.InitInfo(this, allMember[i]);
            }
        }

        if (null != m_grid)
        {
            // The grid is switched on after all rows are added so that it lays out the new
            // children.
            m_grid.enabled = true;
        }
    }

    public void SuccessTiRen(object[] args)
    {
        // args[0] must be a boxed int role id, or the cast throws.
        int roleId = (int)args[0];
        IcGuildAssignItemUI assItem = GetAssignItem(roleId);
        if (null != assItem)
        {
            CUtil.Destroy(assItem.gameObject);
            if (null != m_grid)
            {
                m_grid.enabled = true;
            }
        }
    }

    IcGuildAssignItemUI GetAssignItem(int iRoleId)
    {
        // The search is linear and returns the first row whose RoleId matches. It returns null
        // when no row matches.
        for (int i = 0; i < m_allAssignItems.Length; i++)
        {
            if (m_allAssignItems[i].RoleId == iRoleId)
            {
                return m_allAssignItems[i];
            }
        }
        return null;
    }
}
