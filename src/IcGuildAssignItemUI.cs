/*
 * A member row in a guild city assignment list. InitInfo stores the owning panel and the member
 * data, then fills in the icon, name, power and level and sets the state of the remove button.
 * Clicking that button sends LookXinYangCityTiRen for the member, then gives the panel's
 * SuccessTiRen callback and the member id to the UI data manager. The setter properties skip any
 * label that is not assigned.
 */
using UnityEngine;

public class IcGuildAssignItemUI : MonoBehaviour {

    [SerializeField]
    UIAtlas m_shareUIAtlas = null;
    /// <summary>
    /// Cached in Awake; SetButtonEffect does nothing while it is null.
    /// </summary>
    BoxCollider m_downCollider = null;

    [SerializeField]
    GameObject m_downButton = null;

    /// <summary>
    /// 头像信息
    /// </summary>
    [SerializeField]
    UISprite m_icon = null;
    string Icon
    {
        set
        {
            if( m_icon != null )
            {
                m_icon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// name
    /// </summary>
    [SerializeField]
    UILabel m_name = null;
    string Name
    {
        set
        {
            if (m_name != null)
            {
                m_name.text = value;
            }
        }
    }

    /// <summary>
    /// 战斗力
    /// </summary>
    [SerializeField]
    UILabel m_zhanLi = null;
    string ZhanLi
    {
        set
        {
            if( m_zhanLi != null )
            {
                m_zhanLi.text = value;
            }
        }
    }
    /// <summary>
    /// 等级
    /// </summary>
    [SerializeField]
    UILabel m_lvl = null;
    string Lvl
    {
        set
        {
            if (m_lvl != null)
            {
                m_lvl.text = value;
            }
        }
    }

    public int RoleId { get; set; }
    IcGuildDuoChengChengYuanUI m_assignPanel = null;
    stGuildMemberData m_data = null;
	void Awake () 
    {
        CacheAtlas();
	}

    // Cache Atlas
    void CacheAtlas()
    {
        if (m_shareUIAtlas != null)
        {
            // Registers the serialized atlas with the UI data manager when one is assigned.
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }


        if (m_downButton != null)
        {
            m_downCollider = m_downButton.GetComponent<BoxCollider>();
        }

    }
	// Use this for initialization
	void Start () 
    {
        InitButtons();
	}

    void InitButtons()
    {
        if( m_downButton != null )
        {
            // Added with += in Start and removed in OnDestroy, so other handlers on the button are
            // kept.
            UIEventListener.Get(m_downButton).onClick += TriggerDownButton;            
        }
    }

    void OnDestroy()
    {
        if (m_downButton != null)
        {            
            UIEventListener.Get(m_downButton).onClick -= TriggerDownButton;
        }
    }
	

    void TriggerDownButton( GameObject go )
    {
        // Clicks do nothing until InitInfo has supplied both a panel and a member.
        if( m_assignPanel == null || m_data == null )
        {
            return;
        }
        CGameWorld.GetGuildDataManage().LookXinYangCityTiRen(m_data.m_iDataId);

        CGameWorld.GetUIDataManager().CallBackUI( m_assignPanel.SuccessTiRen, m_data.m_iDataId );       
    }

    public void InitInfo( IcGuildDuoChengChengYuanUI chengYuanUI, stGuildMemberData data )
    {
        m_assignPanel = chengYuanUI;
        m_data = data;
        // Null data is still stored, so later clicks are ignored, while the labels keep their
        // earlier text.
        if( m_data == null )
        {
            return;
        }
        IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(data.m_iType);
        // The icon changes only when a role template exists for the member type.
        if( roleInfo != null )
        {
            Icon = roleInfo.IconSprite;
        }

        RoleId = data.m_iDataId;
        Name = data.m_iName;
        ZhanLi = data.m_iZhanLi.ToString();
        Lvl = data.m_iLevel.ToString();

        SetButtonEffect();
    }

    void SetButtonEffect()
    {
        if (m_downButton == null || m_downCollider == null)
        {
            return;
        }
        // On the player's own row, the button gets the alternate sprite state and its collider is
        // disabled, so it cannot be clicked.
        if( m_data.m_iDataId == CGameWorld.MainRole().m_iDataId )
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_downButton,true);
            m_downCollider.enabled = false;
        }
        else
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas( m_downButton, false );
            m_downCollider.enabled = true;
        }
    }
}
