/*
 * Drives a team panel with two tabs: index 0 shows the player's own team and index 1 lists nearby
 * players. Start sets the static Instance, wires all listeners, fills the localized labels and
 * builds the team tab. Switching tabs stores the index in m_iTeamButtonState and rebuilds through
 * InitTeam or InitRole. Each of these returns unless its own tab is active, destroys the
 * previously spawned rows and selection, then clones the template m_pInfoText under
 * m_pInfoTextList. OnSelectRole tracks one highlighted row that invite, kick and set-leader read,
 * and every action sends a c2l_team packet on LoginNet.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcTeamNewPanel : MonoBehaviour
{
	#region field
	/// <summary>
	/// Assigned in Start, so it points at the last panel that started.
	/// </summary>
	public static IcTeamNewPanel Instance;

	private const int TableButtonSize = 2;
	private const int ItemSelceButtonSize = 2;

	[SerializeField]
	private GameObject m_SelelctButton;
	[SerializeField]
	private GameObject m_CloseButton;
	[SerializeField]
	private GameObject m_InvitationButton;
	[SerializeField]
	private GameObject m_LeaveButton;

	/// <summary>
	/// The three tab arrays share one index: m_MyTeamButton holds the clickable label,
	/// m_MyTeamButton0 the unselected look and m_MyTeamButton1 the selected look.
	/// </summary>
	[SerializeField]
	private GameObject[] m_MyTeamButton = new GameObject[TableButtonSize];
	[SerializeField]
	private GameObject[] m_MyTeamButton0 = new GameObject[TableButtonSize];
	[SerializeField]
	private GameObject[] m_MyTeamButton1 = new GameObject[TableButtonSize];
	[SerializeField]
	private UIInput m_Input;

	[SerializeField]
	private GameObject[] m_ItemSelectButton = new GameObject[ItemSelceButtonSize];

	[SerializeField]
	private GameObject[] m_ItemSelectButton0 = new GameObject[ItemSelceButtonSize];
	[SerializeField]
	private GameObject[] m_ItemSelectButton1 = new GameObject[ItemSelceButtonSize];
	[SerializeField]
	private GameObject m_DuiZhangButton;
	[SerializeField]
	private GameObject m_TiChuButton;

	[SerializeField]
	private UILabel m_NoTeamAndRoleLab;
		
	/// <summary>
	/// 0 selects the team tab and 1 the nearby tab. Starting at 0 makes Start's InitTeam build the
	/// team list.
	/// </summary>
	public int m_iTeamButtonState = 0;
	/// <summary>
	/// Copied from the team's m_cItemModel in InitTeam and overwritten on a leader's click. The
	/// highlight only changes when ShowSelectItemButton runs in InitTeam.
	/// </summary>
	public int m_iSelectItemState;

	[SerializeField]
	private GameObject m_pInfoTextList;            //队员列表
	[SerializeField]
	private IcTeamInfoText m_pInfoText;            //队员信息

	[SerializeField]
    private GameObject m_frameList;

	private Vector3 m_InfoTextListPos = Vector3.zero;

	//临时保存IcTeamInfoText的列表
	private List<IcTeamInfoText> m_oListInfo = new List<IcTeamInfoText>();

	//上次选中的选中者
	private IcTeamInfoText m_pSelectRole;
	#endregion

	#region method
	void Start () 
	{
		Instance = this;

		if(m_pInfoTextList != null)
			m_InfoTextListPos = m_pInfoTextList.transform.position;

		InitButtons();
		InitLanguage ();
		InitTeam();
        
	}

	void InitButtons()
	{
		// If any of these four buttons is missing, no listener at all is registered.
		if(null == m_SelelctButton || null == m_CloseButton || m_InvitationButton == null || m_LeaveButton == null)
			return;

		UIEventListener.Get(m_SelelctButton).onClick += TriggerButtonSelect;
		UIEventListener.Get(m_CloseButton).onClick += TriggerButtonClose;
		UIEventListener.Get(m_InvitationButton).onClick += TriggerButtonInvite;
		UIEventListener.Get(m_LeaveButton).onClick += TriggerButtonLeave;

		UIEventListener.Get (m_TiChuButton).onClick += TriggerButtonTiChu;
		UIEventListener.Get (m_DuiZhangButton).onClick += TriggerButtonDuiZhan;

		for(int i = 0; i < TableButtonSize; ++i)
		{
			// The index given here comes back as iIndex in TriggerButtonMyTeam.
			UIEventListener.Get(m_MyTeamButton[i],i).onClickIndex += TriggerButtonMyTeam;
		}

		for ( int i = 0 ; i < ItemSelceButtonSize ; ++i )
		{
			UIEventListener.Get(m_ItemSelectButton[i],i).onClickIndex += TriggerButtonItemSelect;
		}
	}

	void InitLanguage()
	{
		// Each label lives either on the button itself or on a child named "Label".
		m_SelelctButton.transform.FindChild("Label").GetComponent< UILabel >().text = Language.Get("TextBtn_Search");
        m_InvitationButton.GetComponent<UILabel>().text = Language.Get("TeamUI_5");
		m_DuiZhangButton.GetComponent< UILabel >().text = Language.Get("TeamUI_4");
		m_TiChuButton.GetComponent< UILabel >().text = Language.Get("TeamUI_3");
		m_MyTeamButton[0].GetComponent< UILabel >().text = Language.Get("TeamUI_1");
		m_MyTeamButton[1].GetComponent< UILabel >().text = Language.Get("TeamUI_2");
		m_ItemSelectButton[0].GetComponent< UILabel >().text = Language.Get("TeamUI_6");
		m_ItemSelectButton[1].GetComponent< UILabel >().text = Language.Get("TeamUI_7");
		m_Input.transform.FindChild ("Label").GetComponent< UILabel >().text = Language.Get("TeamUI_8");


        m_frameList.transform.FindChild("Name").GetComponent<UILabel>().text = Language.Get("TextRoleName");
		m_frameList.transform.FindChild ("Level").GetComponent< UILabel >().text = Language.Get("ROLE_ATTR_22");
		m_frameList.transform.FindChild ("Job").GetComponent< UILabel >().text = Language.Get("ROLE_ATTR_26");
        m_frameList.transform.FindChild("Guild").GetComponent<UILabel>().text = Language.Get("Guild");
        m_frameList.transform.FindChild("Localization").GetComponent<UILabel>().text = Language.Get("TextLocalization");
	}

	void OnDestroy()
	{
		UIEventListener.Get(m_SelelctButton).onClick -= TriggerButtonSelect;
		UIEventListener.Get(m_CloseButton).onClick -= TriggerButtonClose;
		UIEventListener.Get(m_InvitationButton).onClick -= TriggerButtonInvite;
		UIEventListener.Get(m_LeaveButton).onClick -= TriggerButtonLeave;
		
		UIEventListener.Get (m_TiChuButton).onClick -= TriggerButtonTiChu;
		UIEventListener.Get (m_DuiZhangButton).onClick -= TriggerButtonDuiZhan;
		
		for(int i = 0; i < TableButtonSize; ++i)
		{
			UIEventListener.Get(m_MyTeamButton[i],i).onClickIndex -= TriggerButtonMyTeam;
		}

		for ( int i = 0 ; i < ItemSelceButtonSize ; ++i )
		{
			UIEventListener.Get(m_ItemSelectButton[i],i).onClickIndex -= TriggerButtonItemSelect;
		}
	}

	void TriggerButtonClose(GameObject go)
	{
		// When the UI manager knows a "teamPanel" window, it is deleted through the common UI
		// manager and the map window state is restored; otherwise only this object is destroyed.
		if(CGameWorld.GetUIManager().GetWindow("teamPanel") != null)
		{
			IcCommonUIManager.Instance.DeleteWindow("teamPanel", true);
			IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true,false,false);
		}
		else
			CUtil.Destroy(gameObject);
	}

	void TriggerButtonSelect(GameObject go)
	{
	}


	//组队选择，好友聊天
	void TriggerButtonInvite(GameObject go)
	{

		// On the team tab the invite goes by the name typed into m_Input; on the nearby tab it
		// goes by the data id of the selected row.
		if( m_iTeamButtonState == 0 )
		{
			// Length < 1 means empty; an empty name pushes a hint and nothing is sent.
			if ( m_Input == null || m_Input.value.Length < 1)
			{
				//请填写好友姓名
				IcMessageQueue.PushMessage(Language.Get("TipsInputFriendName"));
				return;
			}

			// With no LoginNet the click does nothing and shows no message.
			CNet pNet = CGameWorld.GetApp().LoginNet;
			if( null != pNet )
			{
				CG_CmdPacket pPacket = pNet.BeginWrite();
				pPacket.WriteShort(CmdDefine.c2l_team);
				pPacket.WriteByte(CmdDefine.TEAM_REQUEST_NAME);
				pPacket.WriteString(m_Input.value);         //名字
				pNet.Send(pPacket);
			}
		}
		else			//选了要组队的人
		{
			if( m_pSelectRole != null && m_pSelectRole.m_pRole != null)
			{
				CNet pNet = CGameWorld.GetApp().LoginNet;
				if( null != pNet )
				{
					CG_CmdPacket pPacket = pNet.BeginWrite();
					pPacket.WriteShort(CmdDefine.c2l_team);
					pPacket.WriteByte(CmdDefine.TEAM_REQUEST);
					pPacket.WriteInt(m_pSelectRole.m_pRole.m_iDataId);        //人物ID
					pNet.Send(pPacket);
				}
			}
			else
			{
				IcMessageQueue.PushMessage(Language.Get("TipsChooseFriend"));
				return;
			}
		}

	}

	void TriggerButtonLeave(GameObject go)
	{
		IcTeam team = CGameWorld.GetTeamManager().GetTeam();

		if ( team != null ) 
		{
			int mapId = CGameWorld.GetMapId();
			// While in a team on map 10009 or 10010, leaving is refused with a message.
			if ( mapId == 10009 || mapId == 10010 )
			{
				//跨服中不能遗弃队伍
				IcMessageQueue.PushMessage(Language.Get("TipsCantLeaveTeam"));
				return;
			}
		}

		CNet pNet = CGameWorld.GetApp().LoginNet;
		if( null != pNet )
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			pPacket.WriteShort(CmdDefine.c2l_team);

			// The same button creates a team (sub-command 1) when there is none and leaves it
			// (sub-command 5) otherwise, matching the label ShowButtons sets.
			if(team == null)        //创建队伍
			{
				pPacket.WriteByte(1);
			}
			else
			{
				pPacket.WriteByte(5);
			}
						
			pNet.Send(pPacket);
		}
	}

	void TriggerButtonMyTeam(GameObject go,int iIndex)
	{
		// The state is stored before ShowMyTeamButton so the highlight follows it. Index 0
		// rebuilds the team list; any other index goes to InitRole, which acts only for 1.
		m_iTeamButtonState = iIndex;

		ShowMyTeamButton();
		
		if(iIndex == 0)
			InitTeam();
		else
			InitRole();
	}

	void TriggerButtonItemSelect(GameObject go, int iIndex)
	{
		//没有队伍
		if ( CGameWorld.GetTeamManager().GetTeam() == null )
			return;
			
		//该人不是队长不能修改道具物品模式
		if ( !CGameWorld.GetTeamManager().GetTeam().IsLeader(CGameWorld.MainRole().m_iDataId) )
		{
			IcMessageQueue.PushMessage(Language.Get("TipsOnlyLeaderCanChange"));
			return;
		}
			
		// This only records the mode; the button highlight stays as it was until InitTeam runs
		// again.
		m_iSelectItemState = iIndex;

		CNet pNet = CGameWorld.GetApp().LoginNet;
		if( null != pNet )
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			pPacket.WriteShort(CmdDefine.c2l_team);
			pPacket.WriteByte(CmdDefine.TEAM_CHANGEITEMSHARE);     //物品分配模式
			pPacket.WriteInt(iIndex);        //模式
			pNet.Send(pPacket);
		}
	}

	//踢出队伍
	void TriggerButtonTiChu(GameObject go)
	{
		//选中某人
		if ( m_pSelectRole != null && m_pSelectRole.m_pRole != null ) 
		{
			CNet pNet = CGameWorld.GetApp().LoginNet;
			if( null != pNet )
			{
				CG_CmdPacket pPacket = pNet.BeginWrite();
				pPacket.WriteShort(CmdDefine.c2l_team);
				pPacket.WriteByte(CmdDefine.TEAM_KICKOUT);     
				pPacket.WriteInt(m_pSelectRole.m_pRole.m_iDataId);        
				pNet.Send(pPacket);
			}
		}

	}

	//设置为队长
	void TriggerButtonDuiZhan(GameObject go)
	{
		//选中某人
		if ( m_pSelectRole != null && m_pSelectRole.m_pRole != null ) 
		{
			CNet pNet = CGameWorld.GetApp().LoginNet;
			if( null != pNet )
			{
				CG_CmdPacket pPacket = pNet.BeginWrite();
				pPacket.WriteShort(CmdDefine.c2l_team);
				pPacket.WriteByte(CmdDefine.TEAM_SETCAP);     
				pPacket.WriteInt(m_pSelectRole.m_pRole.m_iDataId);        
				pNet.Send(pPacket);
			}
		}
	}

	public void InitTeam()		//刷新队伍信息
	{
		// Both public builders check the active tab, so outside callers can refresh freely and
		// only the visible tab is rebuilt.
		if(m_iTeamButtonState != 0)
			return;

		// Old rows are cleared before the template check, so they disappear even when no template
		// is set.
		ClearInfo();
		
		//没队员界面
		if(m_pInfoText == null)
			return;

		ShowMyTeamButton();
		ShowButtons();

		ShowSearchKuang(true);

		IcTeam pTeam = CGameWorld.GetTeamManager().GetTeam();
		if(pTeam == null)             //没有队伍信息
		{
			m_NoTeamAndRoleLab.enabled = true;
			m_NoTeamAndRoleLab.text = Language.Get("TipsNotHaveTeam");
		}
		else                            //显示队伍成员列表
		{
			m_NoTeamAndRoleLab.enabled = false;
			
			// The team list has its scroll view turned off; InitRole turns it back on.
			UIScrollView pUIScrollView = m_pInfoTextList.GetComponent<UIScrollView>();
			if(pUIScrollView != null)
				pUIScrollView.enabled = false;

			IcRole[] pAvatorRoles = pTeam.GetAllAvatarRole();
			int iNum = 0;
			// Exactly three slots of GetAllAvatarRole are read. iNum counts only the rows that
			// were placed, so empty slots leave no gap: slots [A, null, C] put A at the template's
			// y and C 111 units lower.
			for(int i = 0; i < 3; ++i)
			{
				IcRole pRole = pAvatorRoles[i];
				
				if(pRole != null)
				{
					IcTeamInfoText pText = Instantiate(m_pInfoText);
					
					if(pText != null)
					{
						pText.gameObject.SetActive(true);
						
						pText.transform.parent = m_pInfoTextList.transform;
						pText.transform.localScale = Vector3.one;
						
						pText.transform.localPosition = new Vector3(m_pInfoText.transform.localPosition.x, 
						                                             m_pInfoText.transform.localPosition.y - iNum * 111, 
						                                              m_pInfoText.transform.localPosition.z);
						//设置队员信息
						pText.SetInfo(pRole, pTeam.IsLeader(pRole.m_iDataId), true,pRole.m_bLine);
						iNum++;
						
						m_oListInfo.Add(pText);
					}
				}
			}

			//显示队伍物品分配模式
			m_iSelectItemState = pTeam.m_cItemModel;
            
			ShowSelectItemButton();
		}
	}

	/// <summary>
	/// On the team tab, the leave/create button is shown. Kick and set-leader appear only for the
	/// leader, and the item mode buttons only when in a team. The nearby tab hides all of them.
	/// </summary>
	void ShowButtons()
	{
		if(m_iTeamButtonState == 0)
		{
			m_LeaveButton.SetActive(true);
			UILabel pLab = m_LeaveButton.GetComponent<UILabel>();

			IcTeam pTeam = CGameWorld.GetTeamManager().GetTeam();
			if(pTeam == null)               //没有队伍
			{
				if(pLab != null)
					pLab.text = Language.Get("TextCreateTeam");

				m_TiChuButton.SetActive(false);
				m_DuiZhangButton.SetActive(false);
				
				for(int i = 0; i < ItemSelceButtonSize;++i)
				{
					m_ItemSelectButton[i].SetActive(false);
				}
			}
			else
			{
				if(pLab != null)
					pLab.text = Language.Get("TextLeaveTeam");

				if(pTeam.IsLeader(CGameWorld.MainRole().m_iDataId))
				{
					m_TiChuButton.SetActive(true);
					m_DuiZhangButton.SetActive(true);	
				}
				else
				{
					m_TiChuButton.SetActive(false);
					m_DuiZhangButton.SetActive(false);
				}


				for(int i = 0; i < ItemSelceButtonSize;++i)
				{
					m_ItemSelectButton[i].SetActive(true);
				}
			}
		}
		else
		{
			m_TiChuButton.SetActive(false);
			m_DuiZhangButton.SetActive(false);
			m_LeaveButton.SetActive(false);

			for(int i = 0; i < ItemSelceButtonSize;++i)
			{
				m_ItemSelectButton[i].SetActive(false);
			}
		}
	}

	void ClearInfo()
	{
		//销毁以前的info
		int iSize = m_oListInfo.Count;
		for(int i = 0; i < iSize; ++i)
		{
			// Destroy removes the objects later in the frame, but the list is emptied right away,
			// so a rebuild starts from zero rows.
			GameObject.Destroy(m_oListInfo[i].gameObject);
		}
		m_oListInfo.Clear();

		m_pSelectRole = null;
	}

	public void InitRole()		//刷新附近队伍信息
	{
		if(m_iTeamButtonState != 1)
			return;

		ClearInfo();
		ShowButtons();

		ShowMyTeamButton();

		ShowSearchKuang(false);

		UIScrollView pUIScrollView = m_pInfoTextList.GetComponent<UIScrollView>();
		if(pUIScrollView != null)
			pUIScrollView.enabled = true;

		List<IcRole> pAllRole = CGameWorld.GetRoleManager().GetSceneRoleList();
		int iLength = pAllRole.Count;
		int iNum = 0;		//生成
		for( int i = 0; i < iLength; ++i)
		{
			IcRole pRole = pAllRole[i];
			
			// Rows are made only for existing roles of player type other than the main role. They
			// are spaced 120 units apart, so the third one sits 240 below the template.
			if(pRole != null && pRole.IsExist() && pRole != CGameWorld.MainRole())
			{
				if(pRole.GetPlayerType() == ERoleType.EROLE_PLAYER) //是玩家
				{
					IcTeamInfoText pInfo = Instantiate(m_pInfoText);

					if(pInfo != null)
					{
						pInfo.gameObject.SetActive(true);
												
						pInfo.transform.parent = m_pInfoTextList.transform;
						pInfo.transform.localScale = Vector3.one;
						
						pInfo.transform.localPosition = new Vector3(m_pInfoText.transform.localPosition.x, 
						                                            m_pInfoText.transform.localPosition.y - iNum * 120, 
						                                            m_pInfoText.transform.localPosition.z);
						//设置信息
						pInfo.SetInfo(pRole,false,false,true);
						iNum++;
						m_oListInfo.Add(pInfo);
					}

				}
			}
		}

		//没角色显示
		if(iNum == 0)
		{
			m_NoTeamAndRoleLab.enabled = true;
			m_NoTeamAndRoleLab.text = Language.Get("TipsNoAroundRole");
		}
		else
		{
			m_NoTeamAndRoleLab.enabled = false;
		}
	}
	

	//显示搜索框
	void ShowSearchKuang(bool bshow)
	{
		// The whole parent of m_Input is toggled, so the search box is shown only on the team tab.
		GameObject pSearch = m_Input.transform.parent.gameObject;
		
		if(pSearch != null)
			pSearch.SetActive(bshow);
	}

	public void OnSelectRole(IcTeamInfoText text)
	{
		//重置上次选中
		if(m_pSelectRole!=null)
		{
			m_pSelectRole.SetSelect(false);
		}

		if(text == null)
			return;

		m_pSelectRole = text;
		
		m_pSelectRole.SetSelect(true);
	}

	//显示队伍按钮
	private void ShowMyTeamButton()
	{
		for(int i = 0; i < TableButtonSize;++i)
		{
			// The active tab gets the selected look and a 24-size white label; the other tab gets
			// the unselected look and a 22-size gray label.
			if(i == m_iTeamButtonState)
			{
				m_MyTeamButton0[i].gameObject.SetActive(false);
				m_MyTeamButton1[i].gameObject.SetActive(true);       
                                                                             
				//设置字体大小   
				UILabel pLabel = m_MyTeamButton[i].GetComponent<UILabel>();
				if(pLabel != null)
				{
					pLabel.fontSize = 24;
					pLabel.color = Color.white;
				}
			}
			else
			{
				m_MyTeamButton0[i].gameObject.SetActive(true);
				m_MyTeamButton1[i].gameObject.SetActive(false);

				//设置字体大小   
				UILabel pLabel = m_MyTeamButton[i].GetComponent<UILabel>();
				if(pLabel != null)
				{
					pLabel.fontSize = 22;
					pLabel.color = Color.gray;
				}
			}
		}
	}

	private void ShowSelectItemButton()
	{
		for ( int i = 0; i < ItemSelceButtonSize; ++i )
		{
			// A state outside 0 and 1 leaves both item mode buttons in the unselected look.
			if ( i == m_iSelectItemState )
			{
				m_ItemSelectButton0[i].gameObject.SetActive(false);
				m_ItemSelectButton1[i].gameObject.SetActive(true);
			}
			else
			{
				m_ItemSelectButton0[i].gameObject.SetActive(true);
				m_ItemSelectButton1[i].gameObject.SetActive(false);
			}
		}
	}

	#endregion
}
