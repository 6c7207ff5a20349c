/*
 * Guide tip popup whose "into" button sends the player to another panel, in one of two modes.
 * After IntoNewPanel stores a guide entry, a click hides the popup and passes the entry's panel to
 * the UI data manager. After SetTipInfo stores a panel name and material kind, a click hides the
 * first known window that is open and records its close type. It then opens the equip panel or
 * re-shows the map window, and destroys the popup if isNeedDestroy is set. The second button's
 * handler does nothing.
 */
using UnityEngine;

public class IcGradeGuildUI : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_intoButton = null;
    [SerializeField]
    private GameObject m_xiLianButton = null;
    [SerializeField]
    private UILabel m_tip;
    [SerializeField]
    private UILabel m_intoLab;

    private string m_newPanel = null;

    /// <summary>
    /// When non-null, this takes priority in OnTriggerIntoButton over the panel and material stored
    /// by SetTipInfo.
    /// </summary>
    private IcGradeGuild m_guild = null;
    private string m_panel = null;
    private EMaterialDefault m_emd = EMaterialDefault.EMD_None;

	// Use this for initialization
	void Start () 
    {
        if (m_intoButton != null)
        {
            // Assigned with "=", which replaces any handler already on the button.
            UIEventListener.Get(m_intoButton).onClick = OnTriggerIntoButton;
        }
        if (m_xiLianButton != null)
        {
            UIEventListener.Get(m_xiLianButton).onClick = TriggerXilianButton;
        }
	}

    /// <summary>
    /// Set from outside. When false, Close leaves the popup alive and visible.
    /// </summary>
    public bool isNeedDestroy
    {
        get;
        set;
    }

    private void Close()
    {
        if (isNeedDestroy)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerIntoButton(GameObject go)
    {
        if (m_guild != null)
        {
            gameObject.SetActive(false);
            CGameWorld.GetUIDataManager().HandleGradeGuide(null, m_guild.iPanel);
            return;
        }

        // SetCurrentPanel may overwrite m_panel with whichever open window it finds first.
        SetCurrentPanel();
        switch (m_emd)
        {
            // Life-skill materials open the equip panel. Any other kind re-shows the map window
            // returned by GetMapType.
            case EMaterialDefault.EMD_LIFESKILL:
                IcCommonUIManager.Instance.OpenWindow("equippanel");
                break;
            default:
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);
                break;
        }
        Close();
    }

    private void TriggerXilianButton(GameObject go)
    {

    }

    /// <summary>
    /// Windows are checked in a fixed order and the first open one wins. With both activitypanel
    /// and shoppanel open, only activitypanel is recorded and hidden. If none is open, closeType is
    /// left unchanged and the previous m_panel is the one hidden.
    /// </summary>
    private void SetCurrentPanel()
    {
        if (CGameWorld.GetUIManager().IsHasWindow("activitypanel"))
        {
            m_panel = "activitypanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ActivityPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("worldmappanel"))
        {
            m_panel = "worldmappanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_WorldMapPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("citychat"))
        {
            m_panel = "citychat";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ChatPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("libaopanel"))
        {
            m_panel = "libaopanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_LibaoPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
        {
            m_panel = "shoppanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ShopPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("fightSuccessPanel"))
        {
            m_panel = "fightSuccessPanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_FightSuccenssPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("mailpanel"))
        {
            m_panel = "mailpanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_MailPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("achievementpanel"))
        {
            m_panel = "achievementpanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_AchievementPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
        {
            m_panel = "myguildpanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_GuildPanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("chargepanel"))
        {
            m_panel = "chargepanel";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ChargePanel;
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("opActivity"))
        {
            m_panel = "opActivity";
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_OpActivity;
        }

        IcCommonUIManager.Instance.SetWindowState(m_panel, false);
    }

    string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    string IntoLab
    {
        set
        {
            if (m_intoLab != null)
            {
                m_intoLab.text = value;
            }
        }
    }

    public void IntoNewPanel(IcGradeGuild guild)
    {
        // Layout changes only when both buttons are assigned.
        if (m_intoButton != null && m_xiLianButton != null)
        {
            m_xiLianButton.SetActive(false);
            // With the second button hidden, the into button moves to the center.
            m_intoButton.transform.localPosition = Vector3.zero;
        }

        IntoLab = Language.Get("TextGuideTipInfo");
        m_guild = guild;
        // A null guild throws here, so callers must pass a real entry.
        Tip = m_guild.iName;
    }

    public void SetTipInfo(string tip, string panel, EMaterialDefault emd)
    {
        if (m_intoButton != null && m_xiLianButton != null)
        {
            // Places the two buttons side by side, 200 units apart.
            m_intoButton.transform.localPosition = new Vector3(-100, 0, 0);
            m_xiLianButton.transform.localPosition = new Vector3(100, 0, 0);
        }

        IntoLab = Language.Get("TextGuideTipSell");
        Tip = tip;
        m_panel = panel;
        m_emd = emd;
    }
}
