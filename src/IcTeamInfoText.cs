/*
 * Shows one team member's row: name, level, the type name from the role table, guild, either the
 * map and position or an offline note, a leader flag and a selectable background. Start shows the
 * unselected state and loads the flag texture, and OnDestroy frees that texture. A click forwards
 * the row to IcTeamNewPanel, which handles the selection.
 */
using UnityEngine;

public class IcTeamInfoText : MonoBehaviour
{
    [SerializeField]
    private UITexture m_QiZi;
    [SerializeField]
    UISprite m_Icon;
    [SerializeField]
    UILabel m_Name;
    [SerializeField]
    UILabel m_Level;
    [SerializeField]
    UILabel m_Fight;
    [SerializeField]
    UILabel m_Guild;
    [SerializeField]
    UILabel m_Operate;
    [SerializeField]
    UnityEngine.GameObject m_pNoneBg;
    [SerializeField]
    UnityEngine.GameObject m_pSelectBg;
    [SerializeField]

    UILabel m_zuobianLab;//双方的位置

    public IcRole m_pRole;

    
    //加载队旗
    bool m_bloadingBgUpdate;
   

	// Use this for initialization
	void Start () 
    {
        if (null != m_pNoneBg)
        {
            m_pNoneBg.SetActive(true);
        }

        if (null != m_pSelectBg)
        {
            m_pSelectBg.SetActive(false);
        }

        
        SetPic();
        // The flag's child "Label" gets the localized "TeamLeader" text.
        m_QiZi.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TeamLeader");

	}
    void SetPic()
    {
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/qizi", m_QiZi);
       
    }
    void OnDestroy()
    {
        if (null != m_QiZi)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_QiZi.mainTexture);
            }
            m_QiZi.mainTexture = null;
            m_QiZi = null;
        }
    }
    /// <summary>
    /// Fills the row from the role. bLeader shows the flag, bTeam adds the server position, and
    /// bLine false shows the offline text instead of the map. The role must not be null, because it
    /// is read straight away.
    /// </summary>
    public void SetInfo(IcRole role,bool bLeader,bool bTeam,bool bLine = true)
    {
        m_pRole = role;

        m_Name.text = role.GetName();
        m_Level.text = role.GetAttr((int)ERoleAttr.ERA_LEVEL).ToString();

        IcRoleInfo pRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(role.GetTypeId());
        if (pRoleInfo != null)
        {
            // The third label shows the name of the role's type entry from the role table, or
            // stays blank if that type is not found.
            m_Fight.text = pRoleInfo.GetName();
        }
        else
        {
            m_Fight.text = string.Empty;
        }

        m_Guild.text = role.guildName;
        if (!bLine)
        {
            m_Operate.text = Language.Get("TextOffLine");
        }
        else
        {
            IcMapSetting map = CGameWorld.GetSceneManager().GetMapSetting(role.m_iMapId);

            if (map != null)
            {
                m_Operate.text = map.name;
                // The position label is only written when the map is found, so when the role is
                // offline or on an unknown map it keeps its previous text. When bTeam is true it
                // shows, for example, "(120,45)".
                m_zuobianLab.text = bTeam ? "(" + role.m_pTeamServerPos.x + "," + role.m_pTeamServerPos.y + ")" : "";
            }
            else
            {
                m_Operate.text = string.Empty;
            }
        }

        
        m_QiZi.gameObject.SetActive(bLeader);
       // The icon sprite is named after the role's type id.
       m_Icon.spriteName = role.GetTypeId().ToString();
    }
    /// <summary>
    /// Does nothing while no IcTeamNewPanel instance exists.
    /// </summary>
    public void OnClick()
    {
        if (null == IcTeamNewPanel.Instance)
        {
            return;
        }
        IcTeamNewPanel.Instance.OnSelectRole(this);
    }
    public void SetSelect(bool b)
    {
        if (null != m_pNoneBg)
        {
            m_pNoneBg.SetActive(!b);
        }

        if (null != m_pSelectBg)
        {
            m_pSelectBg.SetActive(b);
        }
    }
}    
