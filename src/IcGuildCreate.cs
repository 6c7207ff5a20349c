/*
 * Runs the guild-creation panel: Awake hooks the create and close buttons and four badge buttons
 * to click handlers, and OnDestroy unhooks them and releases the badge textures. OnEnable clears
 * the badge choice each time the panel opens. A badge click stores its index and tints only that
 * badge white. Create runs a chain of checks, each pushing a localized message and stopping on
 * failure; if all pass, it stores the request in the UI data manager and asks the guild data
 * manager to check the name. Close hides this panel and shows the guild list panel, if one was
 * set.
 */
using UnityEngine;

public class IcGuildCreate : MonoBehaviour
{
    /// <summary>
    /// Equals ESysBtn.ESys_Max, which is 2, one slot for each main button.
    /// </summary>
    public const sbyte MAX_SYS_NUM = (sbyte)ESysBtn.ESys_Max;

    [SerializeField]
    protected UIButton[] m_MainBtn = new UIButton[MAX_SYS_NUM];

    public const sbyte MAX_BADGE_NUM = 4;
    [SerializeField]
    protected UIButton[] m_BadgeBtn = new UIButton[MAX_BADGE_NUM];
    [SerializeField]
    protected UITexture[] m_badgeText = new UITexture[MAX_BADGE_NUM];

    [SerializeField]
    protected UIInput m_InputName;
    [SerializeField]
    protected UIInput m_InputXuanyan;

    public void SetGuildName(string strName)
    {
        m_InputName.label.text = strName;
    }
    /// <summary>
    /// Returns the label text through the ref parameter, not the input's value that SendGuildCreate
    /// reads.
    /// </summary>
    public void GetGuildName(ref string strName)
    {
        strName = m_InputName.label.text;
    }


    public void SetXuanYan(string strStr)
    {
        m_InputXuanyan.label.text = strStr;
    }
    public void GetXuanYan(ref string strStr)
    {
        strStr = m_InputXuanyan.label.text;
    }

    protected void Awake()
    {
        int i = 0;

        for (i = 0; i < MAX_SYS_NUM; ++i)
        {
            UIButton button = m_MainBtn[i];
            // ClickMainBtn casts UiIndex back to ESysBtn, so slot 0 creates and slot 1 closes.
            button.UiIndex = i;
            UIEventListener.Get(button.gameObject, -1).onClick += ClickMainBtn;
        }

        for (i = 0; i < MAX_BADGE_NUM; ++i)
        {
            UIButton button = m_BadgeBtn[i];
            button.UiIndex = i;
            // The listener passes i to ClickBadgeBtn as the badge index; the handler is assigned,
            // not added, so it replaces any earlier one.
            UIEventListener.Get(button.gameObject, i).onClickIndex = ClickBadgeBtn;
            if (m_badgeText[i] != null)
            {
                m_badgeText[i].color = m_grayColor;
            }
        }
        SetTip();

        SetPic();
    }

    protected void OnEnable()
    {
        int i = 0;

        for (i = 0; i < MAX_BADGE_NUM; ++i)
        {
            UIButton button = m_BadgeBtn[i];
            button.UiIndex = i;
            // Repeating the assignment here adds no duplicate handlers because it is assigned, not
            // added.
            UIEventListener.Get(button.gameObject, i).onClickIndex = ClickBadgeBtn;
            if (m_badgeText[i] != null)
            {
                m_badgeText[i].color = m_grayColor;
            }
        }

        // Clearing the choice means each reopen needs a new badge pick before Create passes its
        // checks.
        m_cBadgeIdx = -1;
    }

    string GuildCreateTip
    {
        set
        {
            if (m_guildCreateTip != null)
            {
                m_guildCreateTip.text = value;
            }
        }
    }
    string GuildNameTip
    {
        set
        {
            if (m_guildNameTip != null)
            {
                m_guildNameTip.text = value;
            }
        }
    }
    string GuildXuanyanTip
    {
        set
        {
            if (m_guildXuanyanTip != null)
            {
                m_guildXuanyanTip.text = value;
            }
        }
    }

    void SetTip()
    {
        GuildCreateTip = Language.Get("GuildCreateGuild");
        GuildNameTip = Language.Get("Text_InputYourGuildName");
        GuildXuanyanTip = Language.Get("Text_InputYourGuildXuanYan");
    }


    void SetPic()
    {
        for (int i = 0; i < MAX_BADGE_NUM; ++i)
        {
            if (null != m_badgeText[i])
            {
                // Gives the paths uipic/Guild/2 to uipic/Guild/5 for badges 0 to 3.
                string path = string.Format("uipic/Guild/{0}", 2 + i);
                // Only the result for the last badge with a texture is kept, and OnDestroy uses it
                // for all four badges.
                m_bloadingBgUpdate = MyTxtResources.GetTmpPic(path, m_badgeText[i]);
            }
        }
    }

    [SerializeField]
    protected UILabel m_guildCreateTip;
    [SerializeField]
    protected UILabel m_guildNameTip;
    [SerializeField]
    protected UILabel m_guildXuanyanTip;

    /// <summary>
    /// When false, OnDestroy unloads each badge texture through Resources.UnloadAsset.
    /// </summary>
    bool m_bloadingBgUpdate = false;
    protected void OnDestroy()
    {
        int i = 0;

        for (i = 0; i < MAX_SYS_NUM; ++i)
        {
            UIButton button = m_MainBtn[i];
            UIEventListener.Get(button.gameObject, -1).onClick -= ClickMainBtn;
        }

        for (i = 0; i < MAX_BADGE_NUM; ++i)
        {
            UIButton button = m_BadgeBtn[i];
            UIEventListener.Get(button.gameObject, i).onClickIndex -= ClickBadgeBtn;
            if (!m_bloadingBgUpdate)
                Resources.UnloadAsset(m_badgeText[i].mainTexture);
            // Clears the texture and array references whether or not the asset was unloaded.
            m_badgeText[i].mainTexture = null;
            m_badgeText[i] = null;
        }
    }

    void Start()
    {
        // Clears both inputs and sets their placeholder text each time the component starts.
        m_InputXuanyan.value = string.Empty;
        m_InputXuanyan.defaultText = Language.Get("Text_InputYourGuildXuanYan");

        m_InputName.value = string.Empty;
        m_InputName.defaultText = Language.Get("Text_InputYourGuildName");
    }

    public void SetGuildListPanel(GameObject ListPanel)
    {
        // A null panel leaves any earlier panel in place.
        if (null == ListPanel)
        {
            return;
        }
        m_guildListPanel = ListPanel;
    }

    void ClickMainBtn(GameObject pGo)
    {
        if (null == pGo)
        {
            return;
        }
        UIButton pButton = pGo.GetComponent<UIButton>();
        if (null == pButton)
        {
            return;
        }

        ESysBtn eSysBtn = (ESysBtn)pButton.UiIndex;
        // Indices outside ESysBtn match no case, so the click does nothing.
        switch (eSysBtn)
        {
            case ESysBtn.ESys_Create:
                {
                    // send create guild
                    SendGuildCreate();

                    break;
                }
            case ESysBtn.ESys_Close:
                {
                    this.gameObject.SetActive(false);

                    if (m_guildListPanel != null)
                    {
                        m_guildListPanel.SetActive(true);
                    }

                    break;
                }
        }
    }

    GameObject m_guildListPanel = null;

    void ClickBadgeBtn(GameObject pGo, int pIndex)
    {
        if (null == pGo)
        {
            return;
        }

        // Stored with no range check; SendGuildCreate clamps it later.
        m_cBadgeIdx = pIndex;
        for (int i = 0; i < MAX_BADGE_NUM; ++i)
        {
            if (m_badgeText[i] != null)
            {
                if (i == m_cBadgeIdx)
                {
                    m_badgeText[i].color = Color.white;
                }
                else
                {
                    m_badgeText[i].color = m_grayColor;
                }
            }
        }
    }

    void SendGuildCreate()
    {
        // The level check uses FightRole, while the guild id, currency and role id come from
        // MainRole.
        IcRole mainRole = CGameWorld.FightRole();
        if (CGameWorld.MainRole().m_iGuildId > 0)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildHasExistCanNotCreate"));
            return;
        }

        if (m_cBadgeIdx < 0)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildSelectGuildXunZhang"));
            return;
        }

        // The required level comes from the role manager's limit for the guild panel entry.
        int lvLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_GongHui);
        if (mainRole.GetAttr((int)ERoleAttr.ERA_LEVEL) < lvLimit)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            return;
        }

        // If TryUseTongBan returns false for this amount, creation stops with the not-enough-gold
        // message.
        if (!CGameWorld.MainRole().TryUseTongBan(4000000))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildGoldNotEnough"));
            return;
        }

        string strName = m_InputName.value;
        string strXuanyan = m_InputXuanyan.value;

        // Both the name and the declaration must be non-empty before their lengths are measured.
        if (string.IsNullOrEmpty(strName) || string.IsNullOrEmpty(strXuanyan))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildInputNameOrXuanyan"));
            return;
        }

        // Lengths are measured in the server encoding, so the name must be 4 to 12 units and the
        // declaration 1 to 64; for example, a name of 13 units stops here.
        if (CUtil.GetServerEncodingLength(strName) > 12 || CUtil.GetServerEncodingLength(strXuanyan) > 64)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildNameAndXuanyanLimitNum"));
            return;
        }

        if (CUtil.GetServerEncodingLength(strName) < 4)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_NameToShort"));
            return;
        }

        if (!CForbidName.CheckNameOk(strName) || !CForbidName.CheckNameOk(strXuanyan))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildNameOrXuanyanContainChat"));
            return;
        }

        if (!CForbidName.CheckForbidName(strName))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildNameContainIllegalChar"));
            return;
        }

        if (!CForbidName.CheckForbidName(strXuanyan))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildXuanyanContailIllegalChar"));
            return;
        }

        // An earlier check already rejects negative values; an index of 4 or more becomes 0.
        sbyte cBadgeIdx = (sbyte)m_cBadgeIdx;
        if (cBadgeIdx < 0 || cBadgeIdx >= MAX_BADGE_NUM)
        {
            cBadgeIdx = 0;
        }

        stGuildCreateInfo createinfo = stGuildCreateInfo.Default;
        createinfo.strName = strName;
        createinfo.strXuanYan = strXuanyan;
        createinfo.iQiZhi = cBadgeIdx;

        // No create request is sent here; the info is stored and only the name check is issued.
        CGameWorld.GetUIDataManager().GuildCreateInfo = createinfo;

        CGameWorld.GetGuildDataManage().CheckGuildName(CGameWorld.MainRole().m_iDataId, strName);
    }

    private Color m_grayColor = Color.gray;
    /// <summary>
    /// A value of -1 means no badge is chosen, and SendGuildCreate rejects it.
    /// </summary>
    private int m_cBadgeIdx = -1;


    /// <summary>
    /// Values match the main button slots and UiIndex values; ESys_Max gives the button count.
    /// </summary>
    enum ESysBtn
    {
        ESys_Create = 0,
        ESys_Close,
        ESys_Max,
    }
}
