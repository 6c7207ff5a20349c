/*
 * A popup that shows one player's icon, name, level and money from an IcFuMoPlayerItemData, and
 * hides itself when its background object is clicked. ShowPlayerInfo activates the popup before
 * filling it. Each property setter skips a label or sprite that is not assigned.
 */
using UnityEngine;

public class IcFuMoYuLePlayerInfo : MonoBehaviour {
    [SerializeField]
    private UISprite m_iconSprite;
    [SerializeField]
    private UILabel m_levelLabel;
    [SerializeField]
    private UILabel m_nameLabel;
    [SerializeField]
    private UILabel m_moneyLabel;
    [SerializeField]
    private GameObject m_bgBlack;

    private string Icon
    {
        set
        {
            if (null != m_iconSprite)
            {
                m_iconSprite.spriteName = value;
            }  
        }
    }

    private string Level
    {
        set
        {
            if (null != m_levelLabel)
            {
                m_levelLabel.text = value;
            }
        }
    }

    private string Name
    {
        set
        {
            if (null != m_nameLabel)
            {
                m_nameLabel.text = value;
            }
        }
    }

    private string Money
    {
        set
        {
            if (null != m_moneyLabel)
            {
                m_moneyLabel.text = value;
            }
        }
    }

    void Start()
    {
        if (null != m_bgBlack)
        {
            // Assigned with = rather than +=, so any earlier onClick handler on the background is
            // replaced.
            UIEventListener.Get(m_bgBlack,-1).onClick = OnTriggerBtn;
        }
    }

    private void OnTriggerBtn(GameObject btn)
    {
        gameObject.SetActive(false);
    }

    public void ShowPlayerInfo(IcFuMoPlayerItemData player)
    {
        if (player == null)
        {
            return;
        }
        gameObject.SetActive(true);
        // The sprite name is m_iTypeId written as text, so the atlas must contain a sprite named
        // by that number.
        Icon = player.m_iTypeId.ToString();
        Name = player.m_strName;
        Level = player.m_iLevel.ToString();
        // Money goes through CUtil.GetNumToWanFormat instead of being shown raw.
        Money = CUtil.GetNumToWanFormat(player.m_iMoney,true);
    }
}
