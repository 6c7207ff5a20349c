/*
 * Entry panel for the guild list. Start gets the IcGuildListUI from the list panel, gives it the
 * parent panel and calls LookAllGuilds with an empty string, 0 and 10. SetGuildInfo shows the list
 * and decides whether it must search again. Close deletes the guildpanel window and restores the
 * window state for the current map type.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcGuildEnter : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Parent_panel;

    [SerializeField]
    private GameObject m_guildListPanel;

    private IcGuildListUI m_GuildListUi;

    void Awake()
    {
        
    }

    void Start()
    {
        // The other methods use m_GuildListUi without a null check, so they need this component to
        // be present.
        m_GuildListUi = m_guildListPanel.GetComponent<IcGuildListUI>();
        if (m_GuildListUi != null)
        {
            m_GuildListUi.SetPanelParent(m_Parent_panel);
            CGameWorld.GetGuildDataManage().LookAllGuilds(string.Empty, 0, 10);
        }
    }

    public void SetCollider(IcGuildItemUI pdate)
    {
        m_GuildListUi.GetNowUiGuild(pdate);
    }

    public void SetColliderYesOrNot(bool bshow)
    {
        m_GuildListUi.SetSprAndColl(bshow);
    }

    protected void OnDestroy()
    {
    }

    public void Close()
    {
        IcCommonUIManager.Instance.DeleteWindow("guildpanel");
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
    }

    public void SetGuildInfo() 
    {
        // bselect becomes true when the list was hidden, in which case it is also shown and
        // cleared, or when search text is pending. With pending text and an empty guild list, a
        // not-found tip is shown and the method returns with the text kept. Otherwise the text is
        // cleared so that a later call does not take this branch again.
        bool bselect = false;

        if (m_GuildListUi.gameObject.activeSelf == false)
        {
            m_GuildListUi.gameObject.SetActive(true);
            bselect = true; //表示这是一定要查找

            m_GuildListUi.Clear();
        }

        if (string.IsNullOrEmpty(CGameWorld.GetUIDataManager().GuildListSearchContent) == false)
        {
            bselect = true; //表示这是一定要查找

            List<stGuildData> pList = CGameWorld.GetGuildDataManage().GetGuildList();
            int iCount = pList.Count;
            if (iCount == 0)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_CantFindGuild"));
                return;
            }
            CGameWorld.GetUIDataManager().GuildListSearchContent = string.Empty;
        }

        m_GuildListUi.SetGuildInfo(bselect);
    }
}
