/*
 * A map-panel row for one NPC. SetPosInfo shows its name and icon, and a click sends the
 * controlled role walking to that NPC's stored position. Navigation runs in a coroutine, delayed
 * when auto fight has to be switched off first.
 */
using System.Collections;
using UnityEngine;

public class IcMapNpcItemUI : MonoBehaviour
{
	#region 变量,props

	private NPCPOSINFO m_posInfo = null;

	/// <summary>
	/// Found lazily among the parents. It only gates clicks and is not otherwise used here.
	/// </summary>
	private IcMapPanelManager m_mapManager = null;
	#region  UIWidget

	[SerializeField]
	private UILabel m_name = null;

	[SerializeField]
	private UISprite m_icon = null;

	#endregion

	#endregion

	#region util function

	public void SetPosInfo(NPCPOSINFO info)
	{
		m_posInfo = info;

		if (null == info)
			return;

		string szTemp = info.m_strName;
		// An empty name or "0" falls back to the creature template's name for the NPC id. If no
		// template is found, the label keeps its old text.
		if (string.IsNullOrEmpty(szTemp) || szTemp == "0")
		{
			int iThemID = info.m_iId;
			IcRoleInfo IcTemp = CGameWorld.GetRoleManager().FindCreatureTP(iThemID);
			if( IcTemp != null )
			{
				RoleName = IcTemp.GetName();
			}
		}
		else
		{
			RoleName = info.m_strName;
		}		

		if (null != m_icon)
		{
			UIAtlas atlas = m_icon.atlas;
			if ( atlas != null)
				RoleIcon = info.m_iIcon.ToString();
			m_icon.MakePixelPerfect();
		}
	}

	#endregion

	private void Start()
	{
		m_mapManager = CUtil.FindInParents<IcMapPanelManager>(gameObject);
	}

	private string RoleName
	{
		set
		{
			if (null != m_name)
				m_name.text = value;
		}
	}

	private string RoleIcon {
		set {
		if (m_icon != null) {
			m_icon.spriteName = value;
			}
		}
	}

	/// <summary>
	/// Item单击
	/// </summary>
	private void OnClick()
	{
		if (m_mapManager == null)
			m_mapManager = CUtil.FindInParents<IcMapPanelManager>(gameObject);
		if (m_posInfo == null || m_mapManager == null)
			return;

		// 自动寻路状态下时
		// 先取消自动战斗
		if (CGameWorld.MainRole().IsControlledByAI())
		{
			CGameWorld.MainRole().SetAutoFight(false);
			StartCoroutine(PathFinding(1.2f));
		}
		else
		{
			StartCoroutine(PathFinding(0.0f));
		}
	}

	IEnumerator PathFinding(float time)
	{
		yield return new WaitForSeconds(time);
		// Attribute 24 minus one picks which of the per-position arrays to use. A value of 2 gives
		// index 1, and anything outside 0 to 1, such as 0 giving -1, falls back to 0.
		int iPhyle = CGameWorld.MainRole().GetAttr(24) - 1;
		if (iPhyle < 0 || iPhyle > 1)
			iPhyle = 0;
		CGameWorld.FightRole().StartNavigation(m_posInfo.m_iMapId[iPhyle], m_posInfo.m_iX[iPhyle], m_posInfo.m_iZ[iPhyle], m_posInfo.m_iId);
	}
}
