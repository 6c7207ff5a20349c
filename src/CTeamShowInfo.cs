/*
 * Holds one teammate entry's widgets and switches its icon between the original atlas and a gray
 * copy. m_bShowGray guards both directions: SetIconColor goes gray only when not already gray and
 * restores only when gray is shown, while ClearAtlas restores unconditionally. The offline label
 * is turned on only when switching to gray with bLine false, and every restore hides it.
 */
using UnityEngine;
using System;

[Serializable]
public class CTeamShowInfo {
	public Transform m_pTeamInfo;			// 父节点
	public UISprite m_pTeamIcon;		// 图标
	public UISprite m_pTeamHp;				// 主加载节点
	public UISlider m_pHpSli;				// 血条减少
	public UILabel 	m_pLiXian;			// 离线标记
	[HideInInspector] public IcRole   m_pRole;    // 队友实例
	[HideInInspector] public int 		 m_iHp;	 // 队友血量
	[HideInInspector] public bool m_bShow = true;	// 队友是否显示
	private bool 		 m_bShowGray;            			// 显示灰度
	private UIAtlas 	 m_pOldAtlas;							// 显示前静态图集
	private UIAtlas		 m_pGrayAtlas;   						// 显示灰度后静态图集

	public CTeamShowInfo() { }

	// 恢复原图集
	public void ClearAtlas()
	{
		if (m_pOldAtlas != null && m_pTeamIcon != null)
		{
			m_pTeamIcon.atlas = m_pOldAtlas;
		}
		m_bShowGray = false;
		m_pLiXian.gameObject.SetActive(false);
	}

	// 设置队伍信息的UIAtlas
	public void SetIconColor(bool bGray, bool bLine = true)
	{
		if ( bGray )
		{
			if (!m_bShowGray)
			{
				if ( m_pOldAtlas == null && m_pTeamIcon != null && m_pTeamIcon.atlas != null)
				{
					// Both atlases are built lazily on the first switch to gray and kept for later
					// toggles; the instantiated original serves as the restore target and as the
					// source of the gray atlas.
					m_pOldAtlas = GameObject.Instantiate(m_pTeamIcon.atlas);
				}
				if ( m_pGrayAtlas == null )
				{					
					m_pGrayAtlas = CUtil.CreateGrayAtlas(m_pOldAtlas);
				}
				if ( m_pGrayAtlas != null && m_pTeamIcon != null )
				{
					m_pTeamIcon.atlas = m_pGrayAtlas;
				}
				m_bShowGray = true;
				if (!bLine)
				{
					m_pLiXian.gameObject.SetActive(true);
				}
				else
				{
					m_pLiXian.gameObject.SetActive(false);
				}
			}				
		}
		else if ( m_bShowGray )
		{
			if ( m_pOldAtlas != null && m_pTeamIcon != null )
			{
				m_pTeamIcon.atlas = m_pOldAtlas;
			}
			m_pLiXian.gameObject.SetActive(false);
			m_bShowGray = false;
		}
	}
}
