/*
 * Drives a Unity guild panel with three tabs chosen by the top buttons: a member list, a request
 * list, and a Recreation tab whose prefab is loaded asynchronously on first use. Member and
 * request rows are instantiated from one row prefab under one parent and kept in two lists.
 * Switching tabs hides every row, then shows the rows of the chosen tab, or asks the guild data
 * manager for fresh data when none are cached. The static Nowbtnsys remembers the last tab across
 * panel instances. Picking a member stores it in m_memberData, which the operate panel, the
 * m_allZhiweiBtn panel and the MoBai panel all act on.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcGuildChengYuanUI : MonoBehaviour
{
	/// <summary>
	/// Sizes m_allButtons and m_allColliders; it equals the nine Button_Type members before BT_Max,
	/// and each Button_Type value is used as an index into both arrays.
	/// </summary>
	private const int MAX_BUTTON_NUM = 9;

	/// <summary>
	/// Nowbtnsys is cast to an int and used as an index into m_alltopButtons, so every topButtonSys
	/// value handled here must be below this count.
	/// </summary>
	private const int MAX_TOP_BUTTON = 3;

	/// <summary>
	/// Sizes m_allZhiweiBtn; ZhiweiClick turns button index i into the m_iZhiWei value i + 1.
	/// </summary>
	public const int MAX_ZHIWEI_NUM = 4;

	[SerializeField]
	private UITexture m_bg;

	/// <summary>
	/// Holds the return value of MyTxtResources.GetTmpPic; OnDestroy unloads the background texture
	/// only when this is false.
	/// </summary>
	private bool m_bloadingBgUpdate;

	[SerializeField]
	private GameObject m_closeButton;

	/// <summary>
	/// Request page counter. It starts at 0 and only GetMoreReq advances it.
	/// </summary>
	public int m_ipage;

	[SerializeField]
	private UILabel m_memberCount;

	[SerializeField]
	private UILabel m_memberinfo;

	[SerializeField]
	private GameObject m_memberListParent;

	[SerializeField]
	private GameObject m_memberPrefab;

	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private GameObject m_operatePart;

	/// <summary>
	/// Member acted on by the operate, m_allZhiweiBtn and MoBai panels. It is set by
	/// OperateChengYuan or ShowMoBaipanel, and TriggerButtons ignores every click while it is null.
	/// </summary>
	private stGuildMemberData m_memberData;

	[SerializeField]
	private UILabel m_operateName;

	[SerializeField]
	private UIAtlas m_shareUIAtlas;

	[SerializeField]
	private UILabel m_zhiWeiText;

	[SerializeField]
	private GameObject m_bgeffect;

	/// <summary>
	/// Static, so it survives destroying the panel and Start reopens the tab that was last
	/// selected. ShowEffectAndColor and ShowBGandColor read it, so ClickTopButtons assigns it
	/// first.
	/// </summary>
	public static topButtonSys Nowbtnsys = topButtonSys.NONE;

	[SerializeField]
	private GameObject m_RuleBtn;

	/// <summary>
	/// One row per guild member, in the order of the manager's member list when built by
	/// UpdateAllMemberList.
	/// </summary>
	private List<IcGuildChengYuanItemUI> m_memberObjList = new List<IcGuildChengYuanItemUI>();

	//申请的请求队列
	private List<IcGuildChengYuanItemUI> m_requestObjList = new List<IcGuildChengYuanItemUI>();

	/// <summary>
	/// Null until OnCallBack instantiates the Recreation prefab; GetStartOk, UpdateChangeYule and
	/// RefreshYuleGame dereference it without checking.
	/// </summary>
	private IcGuildYule m_GuildYuleUi;

	[SerializeField]
	private GameObject m_YulePanel;

	[SerializeField]
	private string m_assetPath;

	/// <summary>
	/// Cached Recreation prefab; LoadAsset starts a load only while this is null.
	/// </summary>
	private GameObject m_selItemInfoPrefab;

	/// <summary>
	/// Set when a request is accepted. The next member-tab click then destroys all member rows and
	/// refetches the whole list instead of re-showing stale rows.
	/// </summary>
	private bool m_isAddNewPeople;

	[SerializeField]
	private GameObject m_allZhiweiPanel;

	[SerializeField]
	private GameObject m_moBaiPanel;

	/// <summary>
	/// InitOperateButtons, called through StartOperatePanel, fills m_allColliders, which
	/// SetButtonEffect needs. The saved tab is opened only after handlers and colliders exist.
	/// </summary>
	private void Start()
	{
		InitButtons();
		StartOperatePanel();
		m_moBaiPanel.SetActive(false);
		this.ClickTopButtons(m_alltopButtons[(int)Nowbtnsys], (int)Nowbtnsys);
		SetPic();
	}

	private void SetPic()
	{
		m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Active/bg_024", m_bg);
	}

	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

	[SerializeField]
	private GameObject[] m_alltopButtons = new GameObject[MAX_TOP_BUTTON];

	private BoxCollider[] m_allColliders = new BoxCollider[MAX_BUTTON_NUM];



	/// <summary>
	/// UIEventListener.Get(go, i) binds the index i, which onClickIndex hands back to the handler;
	/// that index is how one handler tells the buttons apart.
	/// </summary>
	private void InitButtons()
	{
		if (null != m_closeButton)
		{
			UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
		}
		for (int i = 0; i < MAX_TOP_BUTTON; i++)
		{
			if (null != m_alltopButtons[i])
			{
				UIEventListener.Get(m_alltopButtons[i], i).onClickIndex += ClickTopButtons;
			}
		}
		UIEventListener.Get(m_RuleBtn).onClick += RuleClick;

		// The 4 here equals MAX_ZHIWEI_NUM, the size of m_allZhiweiBtn.
		for (int i = 0; i < 4; i++)
		{
			if (null != m_allZhiweiBtn[i])
			{
				UIEventListener.Get(m_allZhiweiBtn[i], i).onClickIndex += ZhiweiClick;
			}
		}
		// The third top button, the Recreation tab, is shown only when CGameWorld.m_iGuildYule is
		// above 0.
		bool guildYuleStateFlag = CGameWorld.m_iGuildYule > 0 ? true : false;
		m_alltopButtons[2].gameObject.SetActive(guildYuleStateFlag);
	}

	/// <summary>
	/// Resetting m_iOpenGuildTime to 0 lets the member tab pass its "&lt; 360" test on the next
	/// open. The pending request list is also cleared through ClearpGuildRequist.
	/// </summary>
	private void TriggerCloseButton(GameObject go)
	{
        CUtil.Destroy(gameObject);
        IcCommonUIManager.Instance.MyGuildPanelManage.m_iOpenGuildTime = 0;
		CGameWorld.GetGuildDataManage().ClearpGuildRequist();
		if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
		{
			IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
		}
	}
	/// <summary>
	/// The page advances even when m_bMoreReq is false; a request is sent only when it is true.
	/// </summary>
	public void GetMoreReq()
	{
		m_ipage++;
		if (CGameWorld.GetGuildDataManage().m_bMoreReq)
		{
			FindReqList(m_ipage);
		}
	}

	public void FindReqList(int ipage)
	{
		CGameWorld.GetGuildDataManage().LookRequestList(ipage);
	}
	private string MemberCount
	{
		set
		{
			if (null != m_memberCount)
			{
				m_memberCount.text = value;
			}
		}
	}
	/// <summary>
	/// Appends one new row per non-null member. Existing rows are neither reused nor destroyed
	/// here, so the reload paths in this class (the m_isAddNewPeople branch and
	/// UpdatekaichuOrTishengOne) destroy and clear m_memberObjList before new data arrives.
	/// </summary>
	public void UpdateAllMemberList()
	{
		//更新所有成员数据
		if (null == m_memberListParent || null == m_memberPrefab)
		{
			return;
		}
		int iNum = CGameWorld.GetGuildDataManage().GetGuildMemberList().Count;
		if (iNum < 0)
		{
			return;
		}
		for (int i = 0; i < iNum; i++)
		{
			stGuildMemberData pMemberData = CGameWorld.GetGuildDataManage().GetGuildMemberList()[i];
			if (null != pMemberData)
			{
				GameObject child = CUtil.AddChild(m_memberListParent, m_memberPrefab);
				IcGuildChengYuanItemUI pItem = child.GetComponent<IcGuildChengYuanItemUI>();
				if (null != pItem)
				{
					pItem.SetInfofotmember(this, pMemberData);
					m_memberObjList.Add(pItem);
				}
			}
		}
		if (m_grid != null)
		{
			m_grid.enabled = true;
		}
		ShowMemberListCont();
	}
	/// <summary>
	/// The denominator is GUILD_MIN_Member when GetMyGuildData returns null and GetMAXMemberCount
	/// otherwise. For example, 12 members with a maximum of 30 shows "12/30".
	/// </summary>
	private void ShowMemberListCont()
	{
		int iGuidMemberNum = CGameWorld.GetGuildDataManage().GUILD_MIN_Member;
		stMyGuildData pGuildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
		if (null != pGuildData)
		{
			iGuidMemberNum = CGameWorld.GetGuildDataManage().GetMAXMemberCount();
		}
		MemberCount = string.Format("{0}/{1}", CGameWorld.GetGuildDataManage().GetGuildMemberList().Count, iGuidMemberNum );
    }
	/// <summary>
	/// Pools request rows instead of rebuilding them. With 5 rows and 3 requests, rows 3 and 4 are
	/// hidden and rows 0 to 2 are refreshed. With 2 rows and 4 requests, two rows are created.
	/// </summary>
	public void UpdateRequestList()
	{
		if (null == m_memberListParent || null == m_memberPrefab)
		{
			return;
		}
		int iNum = CGameWorld.GetGuildDataManage().GetGuildRequestList().Count;
		int ilistnum = m_requestObjList.Count;
		if (ilistnum > iNum)
		{
			for (int i = iNum; i < ilistnum; i++)
			{
               m_requestObjList[i].gameObject.SetActive(false);
			}
		}
		// Every row up to the request count is refreshed and shown again.
		for (int i = 0;i < iNum;i ++)
		{
			int imemlistnum = m_requestObjList.Count;
			// A row is appended as soon as i reaches the pool size, so m_requestObjList[i] exists
			// on the lines below.
			if (i >= imemlistnum || imemlistnum == 0)
			{
				GameObject child = CUtil.AddChild(m_memberListParent, m_memberPrefab);
				IcGuildChengYuanItemUI pItem = child.GetComponent<IcGuildChengYuanItemUI>();
				if (null != pItem)
				{
					m_requestObjList.Add(pItem);
				}
			}
			if (null != m_requestObjList[i])
			{
				stGuildRequestData pRequestData = CGameWorld.GetGuildDataManage().GetGuildRequestList()[i];
				if (null != pRequestData)
				{
					m_requestObjList[i].SetInfoforApply(this, pRequestData);
					m_requestObjList[i].gameObject.SetActive(true);
				}
			}
		}
		if (m_grid != null)
		{
			m_grid.enabled = true;
		}
		// On this tab the counter shows only the request count, with no maximum.
		MemberCount = string.Format("{0}", CGameWorld.GetGuildDataManage().GetGuildRequestList().Count);
	}

	[SerializeField]
	private GameObject[] m_allZhiweiBtn = new GameObject[MAX_ZHIWEI_NUM];

	public bool OperatePartEnable
	{
		set
		{
			if (null != m_operatePart)
			{
				m_operatePart.SetActive(value);
			}
		}
	}

	/// <summary>
	/// m_memberData is stored first because SetButtonEffect and SetOperateInfo both return early
	/// while it is null.
	/// </summary>
	public void OperateChengYuan(stGuildMemberData pData)
	{
		m_memberData = pData;
		OperatePartEnable = true;
		SetButtonEffect();
		SetOperateInfo();
		
	}

	private string OperateName
	{
		set
		{
			if (null != m_operateName)
			{
				m_operateName.text = value;
			}
		}
	}
	private void SetOperateInfo()
	{
		//设置操作部分
		if (null == m_memberData)
		{
			return;
		}
		// Produces "Name(power name)". When GetCGuildPowerData has no entry, GetZhiWeiText returns
		// an empty string and the label reads "Name()".
		OperateName = string.Format("{0}({1})", m_memberData.m_iName, GetZhiWeiText(m_memberData.m_iZhiWei));
		
	}

	private string GetZhiWeiText(int iZhiWei)
	{
		string str = string.Empty;
		IcGuildDataManage.CGuildPowerdate pGuildPowerData = CGameWorld.GetGuildDataManage().GetCGuildPowerData(iZhiWei);
		if (null == pGuildPowerData)
		{
			return str;
		}
		str = pGuildPowerData.m_Powername;
		return str;
	}
	private void StartOperatePanel()
	{
		CacheAtlas();
		InitOperateButtons();
	}
	/// <summary>
	/// Registers the shared atlas with the UI data manager during Start, before any SetSpritesAtlas
	/// call made by SetButtonEffect.
	/// </summary>
	private void CacheAtlas()
	{
		if (null != m_shareUIAtlas)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
		}
	}


	private string ZhiWeiText
	{
		set
		{
			if (null != m_zhiWeiText)
			{
				m_zhiWeiText.text = value;
			}
		}
	}

	/// <summary>
	/// Permission checks use the viewer's own m_iGuildZhiWei, not the selected member's. Allowed
	/// buttons get SetSpritesAtlas(false) and an enabled collider; refused ones get true and a
	/// disabled collider. When the member is not online, LookEquip is left in whatever state it
	/// already had.
	/// </summary>
	private void SetButtonEffect()
	{
		if (null == m_memberData)
		{
			return;
		}
		int iZhiWei = CGameWorld.MainRole().m_iGuildZhiWei;
		if (CGameWorld.GetGuildDataManage().BcanUsePower(iZhiWei, EGuildPower.Guild_Renming))
		{
			if (null != m_allButtons[(int)Button_Type.BT_ZhiWeiBianDong])
			{
				CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[(int)Button_Type.BT_ZhiWeiBianDong], false);
				// m_allColliders[i] is filled by InitOperateButtons from the same m_allButtons
				// slot.
				m_allColliders[(int)Button_Type.BT_ZhiWeiBianDong].enabled = true;
			}
		}
		else
		{
			if (null != m_allButtons[(int)Button_Type.BT_ZhiWeiBianDong])
			{
				CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[(int)Button_Type.BT_ZhiWeiBianDong], true);
				m_allColliders[(int)Button_Type.BT_ZhiWeiBianDong].enabled = false;
			}
		}
		if (CGameWorld.GetGuildDataManage().BcanUsePower(iZhiWei, EGuildPower.Guild_Kaichu))
		{
			if (null != m_allButtons[(int)Button_Type.BT_TiRen])
			{
				CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[(int)Button_Type.BT_TiRen], false);
				m_allColliders[(int)Button_Type.BT_TiRen].enabled = true;
			}
		}
		else
		{
			if (null != m_allButtons[(int)Button_Type.BT_TiRen])
			{
				CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[(int)Button_Type.BT_TiRen], true);
				m_allColliders[(int)Button_Type.BT_TiRen].enabled = false;
			}
		}
		// Chat is enabled only when the member's m_iLine equals eCTOL_OnLine.
		if (m_memberData.m_iLine != (int)ePlayerLineType.eCTOL_OnLine)
		{
			if (null != m_allButtons[(int)Button_Type.BT_Chat])
			{
				CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[(int)Button_Type.BT_Chat], true);
				m_allColliders[(int)Button_Type.BT_Chat].enabled = false;
			}
		}
		else
		{
			if (null != m_allButtons[(int)Button_Type.BT_Chat])
			{
				CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[(int)Button_Type.BT_Chat], false);
				m_allColliders[(int)Button_Type.BT_Chat].enabled = true;
			}
			if (null != m_allButtons[(int)Button_Type.BT_LookEquip])
			{
				CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[(int)Button_Type.BT_LookEquip], false);
				m_allColliders[(int)Button_Type.BT_LookEquip].enabled = true;
			}
		}
	}

	/// <summary>
	/// Subscribes every present button with its own index and caches its BoxCollider at the same
	/// index, so SetButtonEffect can toggle the collider.
	/// </summary>
	private void InitOperateButtons()
	{
		for (int i = 0; i < (int)Button_Type.BT_Max; i++)
		{
			if (null != m_allButtons[i])
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
				m_allColliders[i] = m_allButtons[i].GetComponent<BoxCollider>();
			}
		}
	}
	/// <summary>
	/// Unsubscribes the operate buttons and unloads the background texture only when GetTmpPic
	/// returned false. It then drops texture and list references.
	/// </summary>
	void OnDestroy()
	{
		for (int i = 0; i < (int)Button_Type.BT_Max; i++)
		{
			if (null != m_allButtons[i])
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons;
			}
		}
		if( m_bg != null)
		{
			if (!m_bloadingBgUpdate)
			{
				Resources.UnloadAsset(m_bg.mainTexture);
			}
			m_bg.mainTexture = null;
            m_bg = null;
        }
        m_memberObjList = null;
        m_requestObjList = null;
    }
    /// <summary>
    /// Each value is both an index into m_allButtons and the index passed to TriggerButtons, so the
    /// order must match the serialized button array.
    /// </summary>
    private enum Button_Type
	{
		BT_TiRen, 
		BT_ZhiWeiBianDong, 
		BT_Chat, 
		BT_LookEquip, 
		BT_Close,
		BT_CloseBg,
		BT_FreeMoBai,
		BT_GoldMoBai,
		BT_CloseMoBai,

		BT_Max
	}
	/// <summary>
	/// Every button, including Close and the MoBai buttons, does nothing while m_memberData is
	/// null.
	/// </summary>
	private void TriggerButtons(GameObject go, int iIndex)
	{
		if (null == m_memberData)
		{
			return;
		}

		int iZhiWei = CGameWorld.MainRole().m_iGuildZhiWei;
		int iMemberZhiWei = m_memberData.m_iZhiWei;
		
		Button_Type eBtnType = (Button_Type)iIndex;
		switch (eBtnType)
		{
			case Button_Type.BT_TiRen:
				{
					// The member's m_iZhiWei must be strictly below the viewer's. With viewer 3
					// and member 3, the message is shown and nothing is sent.
					if(iMemberZhiWei >= iZhiWei)
					{
						IcMessageQueue.PushMessage(Language.Get("OperatingPositionHigherYours"));
						return;
					}
					if (null != m_memberData)
					{
						// When confirmed, the message box calls TriggerKaiChuButton, which passes
						// m_memberData's id to LookKaiChuMember.
						IcMessageBox.ShowMessage(string.Format(Language.Get("GuildMemberDismiss"), m_memberData.m_iName), Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(TriggerKaiChuButton));
					}
				}
				break;
        case Button_Type.BT_ZhiWeiBianDong:
            
            {
                if (iMemberZhiWei >= iZhiWei)
                {
                    IcMessageQueue.PushMessage(Language.Get("OperatingPositionHigherYours"));
                    return;
                }
                // Opens the m_allZhiweiBtn panel; its clicks go to ZhiweiClick.
                m_allZhiweiPanel.gameObject.SetActive(true);
                break;
            }
        case Button_Type.BT_Chat:
			{
				// Hides the guild window, opens the city chat window, and stores the member's name
				// as the private-chat target along with ECT_GuildPanel as closeType.
				IcCommonUIManager.Instance.SetWindowState("myguildpanel", false);
				IcCommonUIManager.Instance.OpenWindow("citychat");
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChatPrivate;
                CGameWorld.GetUIDataManager().PrivateRoleName = m_memberData.m_iName;
                CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_GuildPanel;
                
            }
            break;
		case Button_Type.BT_LookEquip:
			{
                IcCommonUIManager.Instance.BOpenMain = false;
                // Looking at one's own equipment is refused by comparing names.
                if (CGameWorld.MainRole().GetName() == m_memberData.m_iName)
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildMemberCanNotOperToOwn"));
                    return;
                }
            
                // The static IcRoleEquipModel fields take level and m_iZhanLi from the row data
                // before the request is sent.
                IcRoleEquipModel.m_ilvl = m_memberData.m_iLevel;
                IcRoleEquipModel.m_iZhanli = m_memberData.m_iZhanLi;
                IcRoleEquipModel.bSetInDb = false;
				if (!string.IsNullOrEmpty(m_memberData.m_iName))
				{
					CNet pLoginNet = CGameWorld.GetApp().LoginNet;
					if (null != pLoginNet)
					{
						// Packet layout: short c2l_even, byte CSL_EVENT_PAIHANG_EQUIPBOX, then the
						// member name. A wait of type EWaitTypeLookPlayer starts after sending.
						CG_CmdPacket cmd = pLoginNet.BeginWrite();
						if (null != cmd)
						{
							cmd.WriteShort(CmdDefine.c2l_even);
							cmd.WriteByte(CmdDefine.CSL_EVENT_PAIHANG_EQUIPBOX);
							cmd.WriteString(m_memberData.m_iName);
							pLoginNet.Send(cmd);
                            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer);
                        }
                    }
                }
              
                // The operate panel closes even when no packet could be written.
                OperatePartEnable = false;
                
            }
            break;
		
		case Button_Type.BT_Close:
			{
				OperatePartEnable = false;
			}
			break;
		case Button_Type.BT_CloseBg:
			{
				m_allZhiweiPanel.SetActive(false);
			}
			break;
		case Button_Type.BT_FreeMoBai:
			{
				SendGuildMoBai(false);
			}
			break;
		case Button_Type.BT_GoldMoBai:
			{
				SendGuildMoBai(true);
			}
			break;
		case Button_Type.BT_CloseMoBai:
			{
				m_moBaiPanel.SetActive(false);
			}
			break;
		default:
			break;
		}
	}
	//Rule规则按钮点击
	private void RuleClick(GameObject go)
	{
		if (null == go)
		{
			return;
		}
		string filePath = string.Format("{0}/{1}"
                            , "otherdata/lua/rule",
                               27);
		IcLuaEngine.ExecLuaFile(filePath);
	}
	//顶部按钮点击

	private void ClickTopButtons(GameObject go, int Index)
	{
		if (null == go || Index < 0)
			return;
		topButtonSys ty = (topButtonSys)Index;
		Nowbtnsys = ty;
		switch (Nowbtnsys)
		{
			case topButtonSys.APPLYLIST:
				ShowEffectAndColor();
				// Cached request rows are re-shown only up to the smaller of the row count and the
				// request count. With no rows, page 0 is requested and no rows are built here.
				if(m_requestObjList.Count > 0)
                {
					for(int i = 0; i < m_requestObjList.Count && i < CGameWorld.GetGuildDataManage().GetGuildRequestList().Count; i++)
                    {
                        m_requestObjList[i].gameObject.SetActive(true);
                    }
                    MemberCount = string.Format("{0}", CGameWorld.GetGuildDataManage().GetGuildRequestList().Count);
                }
				else
                {
                    CGameWorld.GetGuildDataManage().LookRequestList(0);
                }
				
				break;
		case topButtonSys.LISTMEMBER:
			ShowEffectAndColor();
             
            // Member tab paths: re-show cached rows; or, after an accepted request, destroy every
            // row and call LookAllMember, returning early; or let the panel manager rebuild from
            // its cached list while m_iOpenGuildTime is below 360 and the list is not empty;
            // otherwise call LookAllMember.
            if (m_memberObjList.Count > 0 && !m_isAddNewPeople)
                {
                    for(int i = 0; i < m_memberObjList.Count; i++)
                    {
                      m_memberObjList[i].gameObject.SetActive(true);
                    }
                    ShowMemberListCont();
                }
                else
                {
                    if(m_isAddNewPeople){
                        m_isAddNewPeople = false;
                        for (int i = 0; i < m_memberObjList.Count; i++)
                        {
                            CUtil.Destroy(m_memberObjList[i].gameObject);
                        }
                        m_memberObjList.Clear();
                        CGameWorld.GetGuildDataManage().LookAllMember();
                        return;
                    }
                    if (IcCommonUIManager.Instance.MyGuildPanelManage != null && IcCommonUIManager.Instance.MyGuildPanelManage.m_iOpenGuildTime < 360 && CGameWorld.GetGuildDataManage().GetGuildMemberList().Count != 0)
                    {
                        if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                        {
                            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateMemberList();
                        }
                    }
                    else
                    {
                        CGameWorld.GetGuildDataManage().LookAllMember();
                    }
                }
				break;
			case topButtonSys.Recreation:
				
				// When this level is 0 or less, the return comes before ShowEffectAndColor, so the
				// rows and labels of the previous tab stay as they were.
				int Level = CGameWorld.GetGuildDataManage().GetMyGuildData().m_iJZInfo[1]; //获取酒馆等级
				if(Level <= 0)
                {
					IcMessageQueue.PushMessage(Language.Get("TavernLevelOpen"));
					return;
                }
				ShowEffectAndColor();
				// The first visit loads the prefab asynchronously. Later visits reactivate the
				// instance and call InitStartInfo again.
				if (m_GuildYuleUi == null)
				{
					LoadAsset();
				}
                else
                {
                    m_GuildYuleUi.gameObject.SetActive(true);
                    m_GuildYuleUi.InitStartInfo();
                }
					break;
		}
	}

	/// <summary>
	/// Hides every member row, request row and the Recreation instance, then sets the header text
	/// and the rule button for the tab in Nowbtnsys. The Recreation tab also blanks the counter.
	/// </summary>
	private void ShowEffectAndColor()
	{

		for (int i = 0; i < m_memberObjList.Count; i++)
		{
			m_memberObjList[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < m_requestObjList.Count; i++)
		{
			m_requestObjList[i].gameObject.SetActive(false);
		}
		if(m_GuildYuleUi != null)
        {
			m_GuildYuleUi.gameObject.SetActive(false);
		}
		switch(Nowbtnsys)
        {
			case topButtonSys.APPLYLIST:
				m_memberinfo.text = Language.Get("challengedpersonnel");
				m_RuleBtn.SetActive(false);
				ShowBGandColor();
				break;
			case topButtonSys.LISTMEMBER:
				m_memberinfo.text =  Language.Get("TextGuildMember");
				m_RuleBtn.SetActive(true);
				ShowBGandColor();
				break;
			case topButtonSys.Recreation:
				m_memberinfo.text = string.Empty;
				MemberCount = string.Empty;
				m_RuleBtn.SetActive(false);
				ShowBGandColor();
				break;
        }
	}

	/// <summary>
	/// The selected tab's label becomes white at size 24 and the others gray at size 22. m_bgeffect
	/// is re-parented under the selected button at its local origin.
	/// </summary>
	private void ShowBGandColor()
    {
		
		for (int i = 0; i < MAX_TOP_BUTTON; i++)
		{
			UILabel m_lab = m_alltopButtons[i].GetComponent<UILabel>();
			if(m_lab != null)
            {
				if(i == (int)Nowbtnsys)
                {
					m_lab.color = Color.white;
					m_lab.fontSize = 24;
				}
				else
                {
					m_lab.color = Color.gray;
					m_lab.fontSize = 22;
				}
			}
		}

		m_bgeffect.transform.parent = m_alltopButtons[(int)Nowbtnsys].transform;
		m_bgeffect.transform.localPosition = Vector3.zero;
	}
	/// <summary>
	/// Adds an IcAsyncAssetUI component to m_YulePanel, loads m_assetPath as a "prefab" and
	/// registers OnCallBack for the result.
	/// </summary>
	private void LoadAsset()
	{
		if (m_selItemInfoPrefab == null)
		{
			IcAsyncAssetUI asyncAssetUI = m_YulePanel.AddComponent<IcAsyncAssetUI>();
			if (asyncAssetUI != null)
			{
				asyncAssetUI.AsyncLoadUIAsset(m_YulePanel,m_assetPath, "prefab");
				asyncAssetUI.AddCallBack(new IcAsyncAssetUI.OnCallBack(OnCallBack));
			}
		}
	}

	/// <summary>
	/// Caches the prefab and instantiates it under m_YulePanel. m_GuildYuleUi is set only when
	/// instantiation yields an object.
	/// </summary>
	private void OnCallBack(Object asset)
	{
		m_selItemInfoPrefab = asset as GameObject;
		GameObject go = CUtil.AddChild(m_YulePanel, m_selItemInfoPrefab, false);
		if (go == null)
		{
			return;
		}
		m_GuildYuleUi = go.GetComponent<IcGuildYule>();
		m_GuildYuleUi.InitStartInfo();
	}
	/// <summary>
	/// This and the next two methods forward to m_GuildYuleUi, so they need the Recreation prefab
	/// to have loaded.
	/// </summary>
	public void GetStartOk(int[] PaiallNum,int iRsIndex)
    {
		m_GuildYuleUi.GetStartOk(PaiallNum, iRsIndex);
    }
	public void UpdateChangeYule(int iPaiDianshu, int iPaiWeizhi,int iRsIndex)
    {
		m_GuildYuleUi.ShowPai(iPaiDianshu, iPaiWeizhi,iRsIndex, true);
	}
	public void RefreshYuleGame()
    {
		m_GuildYuleUi.AwardRefreash();
	}
	/// <summary>
	/// Removes the first request with a matching m_iDataId from the manager's list and destroys the
	/// first matching row. With no rows left, IsHasGuildRequestMsg is cleared. On acceptance
	/// m_isAddNewPeople is set, so the member tab reloads.
	/// </summary>
	public void UpdateRequestFormAllowOrRefuse(int iDataId, bool isagree)
	{
		int iRequestNum = m_requestObjList.Count;
		if (iRequestNum < 0)
		{
			return;
		}
		for (int i = 0; i < CGameWorld.GetGuildDataManage().GetGuildRequestList().Count; i++)
		{
			if (CGameWorld.GetGuildDataManage().GetGuildRequestList()[i].m_iDataId == iDataId)
			{
				CGameWorld.GetGuildDataManage().GetGuildRequestList().Remove(CGameWorld.GetGuildDataManage().GetGuildRequestList()[i]);
				break;
			}
		}
		for (int i = 0; i < iRequestNum; i++)
		{
			if (m_requestObjList[i].m_Requestdata.m_iDataId == iDataId)
			{
				CUtil.Destroy(m_requestObjList[i].gameObject);
				m_requestObjList.Remove(m_requestObjList[i]);
				break;
			}
		}
		if(m_requestObjList.Count == 0)
        {
			CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = false;
        }
		if (m_grid != null)
		{
			m_grid.enabled = true;
		}
		MemberCount = string.Format("{0}", CGameWorld.GetGuildDataManage().GetGuildRequestList().Count);
		if (isagree)
		{
			m_isAddNewPeople = true;
		}
	}
	/// <summary>
	/// Destroys the matching row, deletes the member from the manager, then reopens the member tab.
	/// With rows left and no new member pending, that tab re-shows them and recounts.
	/// </summary>
	public void UpdateKaichu(int idataid)
	{
		if (idataid < 0)
		{
			return;
		}
		int iNum = m_memberObjList.Count;
		for (int i = 0; i < iNum; i++)
		{
			if (m_memberObjList[i].m_data.m_iDataId == idataid)
			{
				CUtil.Destroy(m_memberObjList[i].gameObject);
				m_memberObjList.Remove(m_memberObjList[i]);
				break;
			}
		}
		CGameWorld.GetGuildDataManage().DeleteGuildMemberList(idataid);
		Nowbtnsys = topButtonSys.LISTMEMBER;
		this.ClickTopButtons(m_alltopButtons[(int)Nowbtnsys], (int)Nowbtnsys);
	}
	/// <summary>
	/// Clears the manager's member list and every row, then reopens the member tab. With no rows,
	/// and GetGuildMemberList then reporting zero members, both of that tab's fallback branches end
	/// in LookAllMember.
	/// </summary>
	public void UpdatekaichuOrTishengOne()
	{
		int iNum = m_memberObjList.Count;
		if (iNum < 0)
		{
			return;
		}
		CGameWorld.GetGuildDataManage().GetGuildMemberList().Clear();
		for (int i = 0; i < iNum; i++)
		{
			CUtil.Destroy(m_memberObjList[i].gameObject);
		}
		m_memberObjList.Clear();
		Nowbtnsys = topButtonSys.LISTMEMBER;
		this.ClickTopButtons(m_alltopButtons[(int)Nowbtnsys], (int)Nowbtnsys);
	}
	/// <summary>
	/// args is not read; the id comes from m_memberData.
	/// </summary>
	private void TriggerKaiChuButton(object[] args)
	{
		if (null != m_memberData)
		{
			CGameWorld.GetGuildDataManage().LookKaiChuMember(m_memberData.m_iDataId);
		}
		
	}

	/// <summary>
	/// A LiangGong value moves up by 1 and a Herald value down by 1. Any other value returns
	/// without sending LookUpdateZhiWei.
	/// </summary>
	private void TriggerZhiWeiBianDong(object[] args)
	{
		if (null != m_memberData)
		{
			int iZhiWei = m_memberData.m_iZhiWei;
			switch (iZhiWei)
			{
				case(int)EGuildFighting.LiangGong:
					{
						iZhiWei += 1;
					}
					break;
				case (int)EGuildFighting.Herald:
					{
						iZhiWei -= 1;
					}
					break;
				default:
					return;
			}
			
			CGameWorld.GetGuildDataManage().LookUpdateZhiWei(m_memberData.m_iDataId, (sbyte)iZhiWei);
		}
	}
	/// <summary>
	/// Returns request text only for LiangGong and Herald values, and an empty string for every
	/// other value.
	/// </summary>
	private string GetZhiWeiTip()
	{
		string str = string.Empty;
		if (null != m_memberData)
		{
			int iZhiWei = m_memberData.m_iZhiWei;
			switch (iZhiWei)
			{
				case (int)EGuildFighting.LiangGong:
					{
						str = Language.Get("GuildMemberUpRequest");
					}
					break;
				case (int)EGuildFighting.Herald:
					{
						str = Language.Get("GuildMemberDownRequest");
					}
					break;
				default:
					break;
			}
		}
		return str;
	}

	/// <summary>
	/// Button index i asks for m_iZhiWei value i + 1. A value at or above the viewer's own, or
	/// equal to the member's current one, is refused unless the viewer is Head_Of_Team. For
	/// example, a viewer at 3 clicking index 2 asks for 3 and is refused.
	/// </summary>
	public void ZhiweiClick(GameObject go, int index)
	{
		if (null == go||index > 4)
			return;

		int iZhiweizhiwei = index + 1;
		int targetZhiwei = CGameWorld.MainRole().m_iGuildZhiWei;
		if(iZhiweizhiwei >= targetZhiwei || iZhiweizhiwei == m_memberData.m_iZhiWei)
        {

			if(CGameWorld.MainRole().m_iGuildZhiWei != (int)EGuildFighting.Head_Of_Team)
            {
				IcMessageQueue.PushMessage(Language.Get("YouCanotDothis"));
				return;
            }
			
		}
		// Head_Of_Team can be handed only by a Head_Of_Team viewer, and only to a member currently
		// at Herald, through ChangeHuizhang. Any other viewer who reaches this point sends
		// nothing.
		if(iZhiweizhiwei == (int)EGuildFighting.Head_Of_Team)
        {
			if(CGameWorld.MainRole().m_iGuildZhiWei == (int)EGuildFighting.Head_Of_Team)
            {
				if(m_memberData.m_iZhiWei != (int)EGuildFighting.Herald)
                {
					IcMessageQueue.PushMessage(Language.Get("Text_CanOnlyMoveToNextChair"));
					return;
				}else
                {
					CGameWorld.GetGuildDataManage().ChangeHuizhang(m_memberData.m_iDataId, (sbyte)(index + 1));
				}
			}
			
		}else
        {
			CGameWorld.GetGuildDataManage().LookUpdateZhiWei(m_memberData.m_iDataId, (sbyte)(index + 1));
		}
	}

	/// <summary>
	/// Negative ids are ignored. Only the first row whose m_iDataId matches is updated, and the
	/// m_allZhiweiBtn panel is closed afterwards.
	/// </summary>
	public void UpdateZhiWeiChange(int playerId, int zhiweiId)
    {
		if (playerId < 0 || zhiweiId < 0)
			return;
		int count = m_memberObjList.Count;
		for(int i = 0; i < count; i++)
        {
			if(m_memberObjList[i].m_data.m_iDataId == playerId)
            {
				m_memberObjList[i].ChangeZhiwei(zhiweiId);
				break;
            }
        }
		// Also updates the member held by the operate panel when it is the changed player, so a
		// later rank check uses the new rank.
		if (null != m_memberData && m_memberData.m_iDataId == playerId)
		{
			m_memberData.m_iZhiWei = (sbyte)zhiweiId;
		}
		m_allZhiweiPanel.SetActive(false);
    }

	/// <summary>
	/// Stores the member first, so TriggerButtons does not ignore the MoBai buttons.
	/// </summary>
	public void ShowMoBaipanel(stGuildMemberData pData)
    {
		m_memberData = pData;
		m_moBaiPanel.SetActive(true);

	}
	void SendGuildMoBai(bool bUseMoney)
    {
	}
}
