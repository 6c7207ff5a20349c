/*
 * Fills a role slot widget from a creature, a role or friend data. Each InitData path pushes an
 * icon name, a flag sprite, a level label and a star count into NGUI widgets, and every setter
 * skips any widget reference that is unassigned. Passing an IcRole also stores that role. OnClick
 * reports the stored role to IcCommonUIManager.Instance.OnRoleSelected only when IsNeedClick is
 * set and a listener exists.
 */
using UnityEngine;

// Servant UI组件
public class IcServantSlot : MonoBehaviour {
    private const int MAX_STAR_NUM = 5;

    private const string ZHAN_STRING = "icon_005";
    private const string GONG_STRING = "icon_006";
    private const string FA_STRING = "icon_007";

    [SerializeField]
    UISprite m_sprite;
    [SerializeField]
    UISprite m_flag;
    [SerializeField]
    UILabel m_roleLvl;
    [SerializeField]
    UISprite m_roleHorT;

    /// <summary>
    /// Set only by the IcRole overload of InitData; the creature and friend paths leave it
    /// unchanged, and OnClick does nothing while it is null.
    /// </summary>
    IcRole m_role;
	CBaseCreature m_creature;

    [SerializeField]
    UILabel m_name;

    [SerializeField]
    UISprite[] m_stars = new UISprite[MAX_STAR_NUM];

    public string RoleIcon {
        set {
            if (null != m_sprite) {
                m_sprite.spriteName = value;
            }
        }
    }
    string RoleFlag {
        set {
            if (m_flag != null) {
                m_flag.spriteName = value;
            }
        }
    }
    string RoleLvl {
        set {
            if (m_roleLvl != null) {
                m_roleLvl.text = value;
            }
        }
    }

	public void InitData(IcRole role) {
        m_role = role; 
		CBaseCreature creature = role;
		InitData(creature);
	}

	public void InitData(CBaseCreature creature) {
		m_creature = creature;
		RoleIcon = creature.IconSprite;
		RoleFlag = GetFlagToString(creature.GetAttr(26));
		RoleLvl = string.Format("Lv{0}", creature.GetAttr(22).ToString());
		
		// Attribute 43 is taken as zero-based, so a value of 2 lights three stars.
		int star = m_creature.GetAttr(43) + 1;
		SetRoleStar(star);
	}

	public void InitZhuZhanFriendData(IcFriendData friendData) {
		RoleIcon = friendData.m_iType.ToString();
		// The friend type is offset by 1000 before the flag lookup: type 1002 gives index 2 and
		// the second icon, and any result outside 1 to 3 gives an empty sprite name.
		RoleFlag = GetFlagToString(friendData.m_iType - 1000);
		RoleLvl = string.Format("Lv {0}", friendData.m_iLevel);

        int star = friendData.m_starLvl;
		SetRoleStar(star);
	}

    public string Name {
        set {
            if (m_name != null) {
                m_name.text = value;
            }
        }
    }

    string GetFlagToString(int index) {
        string typeName = string.Empty;
        switch (index) {
            case 1:
                typeName = ZHAN_STRING;
                break;
            case 2:
                typeName = GONG_STRING;
                break;
            case 3:
                typeName = FA_STRING;
                break;
        }
        return typeName;
    }

    /// <summary>
    /// Shows the first starNum stars and hides the rest, stopping at the first unassigned slot. A
    /// starNum of 0 or less hides all of them, and anything above 5 shows all five.
    /// </summary>
    void SetRoleStar(int starNum) {
        for (int i = 0; i < MAX_STAR_NUM; i++) {
            if (m_stars[i] == null) {
                break;
            }
            if (i >= starNum) {
                m_stars[i].enabled = false;
            }
            else {
                m_stars[i].enabled = true;
            }
        }
    }

    bool m_isNeedClick = false;
    public bool IsNeedClick {
        get { return m_isNeedClick; }
        set { m_isNeedClick = value; }
    }

    void OnClick() {
        if (IsNeedClick && m_role != null &&
            IcCommonUIManager.Instance.OnRoleSelected != null) {
            IcCommonUIManager.Instance.OnRoleSelected(gameObject, m_role);
        }
    }
}
