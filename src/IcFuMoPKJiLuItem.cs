/*
 * Fills one entry of a result history list from an IcFuMoPkReslutJiLuData record. The background
 * sprite is picked from the win value and the label text comes from a fixed result-type table. It
 * can also show the m_caiJinSprite icon and a marker for the newest entry. Awake stores the
 * label's designer position. UpdateInfo then moves the label to the origin, and restores the
 * stored position only when the icon is shown.
 */
using UnityEngine;

public class IcFuMoPkJiLuItem : MonoBehaviour
{
    [SerializeField]
    private UISprite m_bg;
    [SerializeField]
    private UILabel m_typeLabel;
    [SerializeField]
    private UISprite m_caiJinSprite;
    [SerializeField]
    private GameObject m_newJiLuSprite;

    /// <summary>
    /// Label position captured in Awake; UpdateInfo restores it only when the m_caiJinSprite icon
    /// is visible.
    /// </summary>
    private Vector3 m_OriginPos;

    /// <summary>
    /// Indexed by m_iPaiJieDuan; UpdateInfo accepts indices 0 to 6, which covers the seven entries.
    /// </summary>
    private string[] m_strResulttype = new string[]{"散牌","A牌","对子","同花","顺子","豹子","同花"};

    void Awake()
    {
        if (null != m_typeLabel)
        {
            m_OriginPos = m_typeLabel.transform.localPosition;
        }
    }

    private string BgColor
    {
        set
        {
            if (null != m_bg)
            {
                m_bg.spriteName = value;
            }
        }
    }

    private string ResultType
    {
        set
        {
            if (null != m_typeLabel)
            {
                m_typeLabel.text = value;
            }
        }
    }

    private string CaiJinIcon
    {
        set
        {
            if (null != m_caiJinSprite)
            {
                m_caiJinSprite.spriteName = value;
            }
        }
    }

    private bool CaiJinActive
    {
        set
        {
            if (null != m_caiJinSprite)
            {
                m_caiJinSprite.gameObject.SetActive(value);
            }
        }
    }

    private bool NewJiLu
    {
        set
        {
            if (null != m_newJiLuSprite)
            {
                m_newJiLuSprite.SetActive(value);
            }
        }
    }

    public void UpdateInfo(IcFuMoPkReslutJiLuData result, bool bIsNewJiLu)
    {
        if (result == null)
        {
            return ;
        }
        NewJiLu = bIsNewJiLu;
        // The icon starts hidden, so a record without an m_iCaiJin value in range shows no icon.
        CaiJinActive = false;
        if (null != m_typeLabel)
        {
            m_typeLabel.transform.localPosition = Vector3.zero;
        }
        int index = -1;
        // m_iWin is shifted by one, so values -1, 0 and 1 select icon_000, icon_001 and icon_002;
        // any other value leaves the background as it was.
        index = result.m_iWin+1;
        if (0 <= index && 3 > index)
        {
            BgColor = string.Format("icon_00{0}",index);
        }
        index = result.m_iPaiJieDuan;
        if (0 <= index && 7 > index)
        {
            ResultType = m_strResulttype[result.m_iPaiJieDuan];
        }
        int[] bossMapID = CGameWorld.GetFuMoPKDataManager().m_iBossTextureID;
        index = result.m_iCaiJin;
        // Only values 1 to 4 show the icon, and the value minus one indexes m_iBossTextureID; for
        // example, m_iCaiJin 3 uses bossMapID[2].
        if (0 < index  && 5 > index)
        {
            CaiJinActive = true;
            CaiJinIcon = string.Format("fumo_{0}",bossMapID[index-1]);
            if (null != m_typeLabel)
            {
                m_typeLabel.transform.localPosition = m_OriginPos;
            }
        }

    }

}
