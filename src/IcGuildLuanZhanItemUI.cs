/*
 * Fills one row of a guild ranking list. Setinfo takes the ranking entry and its zero-based
 * position and writes the rank, flag sprite, name with level, and score into the row's widgets.
 * Each setter skips any widget that is not assigned.
 */
using UnityEngine;

public class IcGuildLuanZhanItemUI : MonoBehaviour {

    [SerializeField]
    private UILabel m_paiHangIndex;

    [SerializeField]
    private UISprite m_guildIcon;

    [SerializeField]
    private UILabel m_guildName;

    [SerializeField]
    private UILabel m_guildWinPoint;

    #region 数据更新逻辑
    private string PaiHangIndex
    {
        set
        {
            if (m_paiHangIndex != null)
            {
                m_paiHangIndex.text = value;
            }
        }
    }

    private string GuildIcon
    {
        set
        {
            if (m_guildIcon != null)
            {
                m_guildIcon.spriteName = value;
                // The sprite's scale is set to 95 by 90 on every assignment, overriding the
                // prefab's scale.
                m_guildIcon.cachedTransform.localScale = new Vector3(95, 90, 1);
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

    private string GuildWinPoint
    {
        set
        {
            if (m_guildWinPoint != null)
            {
                m_guildWinPoint.text = value;
            }
        }
    }
    #endregion

    public void Setinfo(stGuildLuanZhanPaiDangData pData, int iIndex)
    {
        if (pData == null)
        {
            return;
        }

        // Position 0 shows as rank 1, and a null entry leaves the row unchanged.
        PaiHangIndex = (iIndex + 1).ToString();
        GuildIcon = CGameWorld.GetGuildDataManage().GetGuildFlag(pData.m_iGuildFlag);
        GuildName = string.Format("{0}(Lv.{1})", pData.m_iGuildName, pData.m_iGuildLvl);
        GuildWinPoint = string.Format(Language.Get("Text_ShengDianNum"), pData.m_iGuildScore);
    }


}
