/*
 * Shows one guild entry in a guild list and sends the join request for it. SetGuildInfo is the
 * entry point: it registers the atlases and caches the join button's collider, stores the data,
 * loads the flag picture and fills the labels. It then shows or hides the join button according to
 * the data's m_bShenQing flag. Clicking join checks the member count and the player's level, sends
 * the request with the guild's id, hides the button and hands this row to the guild panel.
 * ShowCollider lets other code show or hide the button again, and OnDestroy removes the click
 * handler and releases the flag texture.
 */
using UnityEngine;

public class IcGuildItemUI : MonoBehaviour {

    #region 脚本工具生成的代码
    [SerializeField]
    private UIAtlas m_shareUIAtlas;                         
    [SerializeField]
    private UIAtlas m_koShareUIAtlas;                       
    [SerializeField]
    private UITexture m_guildFlag;                          
    [SerializeField]
    private UILabel m_guildLead;                            
    [SerializeField]
    private UILabel m_guildName;                            
    [SerializeField]
    private UILabel m_guildMember;                          
    [SerializeField]
    private UILabel m_guildLvl;                             
    [SerializeField]
    private UILabel m_guildXuanYan;                         

    #endregion

    /// <summary>
    /// Filled by CacheAtlas from the join button, so it stays null until SetGuildInfo has run; the
    /// null checks below cover a row whose data was never set.
    /// </summary>
    private BoxCollider m_collider;

    [SerializeField]
    private GameObject m_joinButton;                        //加入

    private stGuildData m_guildData;                        //公会

    /// <summary>
    /// Holds the result of MyTxtResources.GetTmpPic for the current flag. OnDestroy unloads the
    /// flag texture through Resources.UnloadAsset only when this is false.
    /// </summary>
    bool m_bloadingBgUpdate;                                //是否记载


    /// <summary>
    /// Runs at the start of SetGuildInfo, so the atlases are registered with the UI data manager
    /// and the collider is found before the button state is set.
    /// </summary>
    private void CacheAtlas()
    {
        if (m_shareUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }

        if (m_koShareUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_koShareUIAtlas);
        }

        if (m_joinButton != null)
        {
            m_collider = m_joinButton.GetComponent<BoxCollider>();
        }

    }

    // Use this for initialization
    void Start()
    {
        InitButtons();
    }

    #region 按钮初始化前置处理

    private void InitButtons()
    {
        if (m_joinButton != null)
        {
            UIEventListener.Get(m_joinButton).onClick += TriggerJoinButton;             //事件加载
        }
    }

    private void OnDestroy()
    {
        if (m_joinButton != null)
        {
            UIEventListener.Get(m_joinButton).onClick -= TriggerJoinButton;
        }

        // The texture reference is cleared even when it was not unloaded, so the widget holds no
        // texture once this row is gone.
        if (m_guildFlag != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_guildFlag.mainTexture);
            }

            m_guildFlag.mainTexture = null;
            m_guildFlag = null;

        }
    }

    #endregion

    #region 按钮触发逻辑
    /// <summary>
    /// The guards run in order: no data bound, guild full, then player level below 20. Each of the
    /// last two shows a localized message and stops. Example: m_iNum 30 with m_iMaxNum 30 is
    /// rejected as full.
    /// </summary>
    private void TriggerJoinButton(GameObject go)
    {
        if (m_guildData == null)
        {
            return;
        }

        //公会人数已满
        if (m_guildData.m_iNum >= m_guildData.m_iMaxNum)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildListMemberMax"));
            return;
        }

        //人物等级不满足条件
        if (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 20)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            return;
        }

        // After the request is sent, the button sprite and collider are turned off so a second
        // click cannot repeat it. The guild panel is given this row, and ShowCollider can turn the
        // button back on.
        CGameWorld.GetGuildDataManage().RequsetAddGuild(m_guildData.m_iDataId);

        UISprite sprite = m_joinButton.GetComponent<UISprite>();
        if (null != sprite)
        {
            sprite.enabled = false;
        }

        if (m_collider != null)
        {
            m_collider.enabled = false;
        }

        if (IcCommonUIManager.Instance.GetGuildPanel() != null)
        {
            IcCommonUIManager.Instance.GetGuildPanel().SetCollider(this);
        }


    }

    /// <summary>
    /// Sets the sprite and the collider together. m_joinButton must be assigned, because it is read
    /// here without a null check.
    /// </summary>
    public void ShowCollider(bool bShow)
    {
        UISprite sprite = m_joinButton.GetComponent<UISprite>();
        if (null != sprite)
        {
            sprite.enabled = bShow;
        }

        if (m_collider != null)
        {
            m_collider.enabled = bShow;
        }
    }

    #endregion

    #region 数据更新逻辑

    private string GuildLead
    {
        set
        {
            if (m_guildLead != null)
            {
                m_guildLead.text = value;
            }
        }
    }

    private string GuildName
    {
        set
        {
            if (m_guildName != null)
            {
                m_guildName.text = value;
            }
        }
    }

    private string GuildMember                              //有几个人
    {
        set
        {
            if (m_guildMember != null)
            {                
                m_guildMember.text = value;
            }
        }
    }

    private string GuildLvl
    {
        set
        {
            if (m_guildLvl != null)
            {
                m_guildLvl.text = value;
            }
        }
    }

    private string GuildXuanYan
    {
        set
        {
            if (m_guildXuanYan != null)
            {
                m_guildXuanYan.text = value;
            }
        }
    }
    #endregion
    #region 数据帮定逻辑
    /// <summary>
    /// data must be non-null, since its fields are read directly, and this must run before the row
    /// can usefully be clicked.
    /// </summary>
    public void SetGuildInfo(stGuildData data)
    {
        CacheAtlas();

        m_guildData = data;

        //会徽设置
        int bgId = GetGuildFlag(data.m_iFlag);
        // Example: m_iFlag 1 maps to 4 in GetGuildFlag, which gives the path uipic/Guild/4.
        string path = string.Format(@"uipic/Guild/{0}", bgId);
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(path, m_guildFlag);

        GuildLead = data.m_iLeadName;
        GuildName = data.m_iStrName;
        GuildMember = string.Format("{0}/{1}", data.m_iNum, data.m_iMaxNum);
        GuildLvl = data.m_iLvl.ToString();

        string sbDesc = data.m_iDesc;
        // Descriptions longer than 20 characters are shortened. Example: a 25-character text
        // without '?' is cut to its first 16 characters plus "...", as traced in CutString.
        if (GetServerEncodingLength(sbDesc) > 20)
        {
            sbDesc = CutString(sbDesc, 15);
        }

        GuildXuanYan = sbDesc;

        UISprite sprite = m_joinButton.GetComponent<UISprite>();
        if (null != sprite)
        {
            // When data.m_bShenQing is true, the join button is hidden and cannot be clicked,
            // which is the same state TriggerJoinButton leaves after a request.
            if (data.m_bShenQing)
                sprite.enabled = false;
            else
                sprite.enabled = true;
        }

        if (m_collider != null)
        {
            m_collider.enabled = !data.m_bShenQing;
        }
    }

    /// <summary>
    /// Counts UTF-16 characters, which is the same as szInfo.Length; a null string throws.
    /// </summary>
    private int GetServerEncodingLength(string szInfo)
    {
        char[] sArray = szInfo.ToCharArray();
        return sArray.Length;
    }

    /// <summary>
    /// Walks the characters, counting '?' as 2 and any other character as 1, and appends each one
    /// before checking whether the running weight exceeds len, so the kept weight can reach len +
    /// 2. With len 15 and plain text, characters 1 to 15 give weight 15 and the 16th gives 16,
    /// which ends the loop with 16 characters kept. ASCII encoding yields one byte per character,
    /// so "..." is added whenever the input has more than len characters.
    /// </summary>
    private string CutString(string inputString, int len)
    {
        int mbase = 0;
        string returnValue = string.Empty;
        char[] ACode = inputString.ToCharArray();

        for (int i = 0; i < ACode.Length; i++)
        {
            if (ACode[i] == '?')
            {
                mbase += 2;
            }
            else
            {
                mbase += 1;
            }

            try
            {
                returnValue += inputString.Substring(i, 1);
            }
            catch
            {
                break;
            }
            if (mbase > len)
            {
                break;
            }
        }

        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        byte[] bs = ascii.GetBytes(inputString);

        if (bs.Length > len)
        {
            returnValue = string.Format("{0}...", returnValue);
        }

        return returnValue;
    }

    //判断旗帜图标
    private int GetGuildFlag(int flag)
    {

        // Flags 0, 1 and 2 give 5, 4 and 3. Flag 3 and every other value, negatives included, give
        // 2.
        int flagIndex = 0;

        switch (flag)
        {
            case 0:
                flagIndex = 5;
                break;
            case 1:
                flagIndex = 4;
                break;
            case 2:
                flagIndex = 3;
                break;

            case 3:
            default:
                flagIndex = 2;
                break;
        }

        return flagIndex;
    }
    #endregion
}
