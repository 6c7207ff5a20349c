/*
 * A tabbed panel component for month-card, daily, level and HuoYue rewards. Start registers it as
 * IcCommonUIManager.Instance.LiBaoManage, so row components can reach it to send claim packets,
 * and OnDestroy clears that registration. Each tab handler first sets m_classifyIndex.
 * OnTriggerClassifyButton then moves the highlight and shows only the matching panel. Finally the
 * handler rebuilds that tab's rows from table data. Rows are kept in arrays so a single row can be
 * refreshed after a claim reply. Update polls a regulator to refresh the red tip sprites.
 */
using UnityEngine;

public class IcLibaoPanelManager : MonoBehaviour
{
	public const int MAX_Days_Num	= 30;
	/// <summary>
	/// These constants index m_classifyButtons, m_classifyPanel and m_liBaoTips, and the tab
	/// handlers write the same numbers into m_classifyIndex.
	/// </summary>
	public const int MEIRI_HUOYUE_INDEX = 0;
	public const int MEIRI_DENGLU_INDEX = 1;
	public const int DENGJI_LIBAO_INDEX = 2;
	public const int CHENGJIU_JIANGLI_INDEX = 3;

	/// <summary>
	/// Sizes the serialized arrays and bounds both the index check and the show/hide loop in
	/// OnTriggerClassifyButton.
	/// </summary>
	public const int MAX_CLASSIFY_NUM = 4;

	
	#region 领取月卡
	[SerializeField]
	GameObject m_LiKeLingQuButton;

	[SerializeField]
	private GameObject bg1;

	[SerializeField]
	private GameObject bg2;

	[SerializeField]
	GameObject m_closeButton;

	#endregion

	#region 每日登录

	[SerializeField]
	GameObject[] m_classifyButtons = new GameObject[MAX_CLASSIFY_NUM];

	[SerializeField]
	GameObject[] m_classifyPanel = new GameObject[MAX_CLASSIFY_NUM];

	[SerializeField]
	private UISprite m_effect;

	[SerializeField]
	private UISprite m_selBg;
	
	/// <summary>
	/// Holds the tab chosen by the last handler, or -1 before any; IsTrigger compares against it.
	/// </summary>
	int m_classifyIndex = -1;
	/// <summary>
	/// Holds the tab whose panel was last shown, so picking the same tab again skips the re-layout,
	/// though the handler still rebuilds its list.
	/// </summary>
	int m_comPareIndex = -1;
	/// <summary>
	/// The highlight effect's local offset on the pressed button, applied after reparenting.
	/// </summary>
	Vector3 m_effectPos = new Vector3(0, 5, 0);

	[SerializeField]
	GameObject m_meiRiItems;

	[SerializeField]
	GameObject m_meiRiTemplate;

	[SerializeField]
	UILabel m_heroName;

	[SerializeField]
	IcSlot m_heroSlot;

	[SerializeField]
	GameObject m_viewHero;

	[SerializeField]
	UISprite[] m_stars;

	/// <summary>
	/// Set by SetHero only when the role template is found, and read by OnSelectedSlot; it stays 0
	/// until then.
	/// </summary>
	int m_heroId;

	/// <summary>
	/// Row i holds day i + 1; an entry stays null when GetDayAward returned null for that day.
	/// </summary>
	IcMeiRiDengLuItem[] m_meiRiItemsList;
	
	#endregion

	#region 等级礼包

	[SerializeField]
	UISprite m_buttonBG;

	[SerializeField]
	GameObject m_lvlItems;

	[SerializeField]
	GameObject m_lvlTemplate;

	/// <summary>
	/// Rows are indexed the same way as the item manager's m_pLvlAwardList.
	/// </summary>
	IcLvlAwardItem[] m_lvlItemsList;
	
	#endregion

	#region 活跃度

	[SerializeField]
	GameObject m_huoyueItems;

	[SerializeField]
	GameObject m_huoyueTemplate;
	
	[SerializeField]
	UILabel m_currentHuoYue;

	[SerializeField]
	UISlider m_huoYueProgress;

	[SerializeField]
	GameObject m_box20;

	[SerializeField]
	GameObject m_box60;

	[SerializeField]
	GameObject m_box100;
	
	/// <summary>
	/// Indexed by box number; UpdateBoxEffect walks it up to EHuoYueBox.END and skips null entries.
	/// </summary>
	[SerializeField]
	GameObject[] m_boxEffects = new GameObject[3];

	[SerializeField]
	IcHuoYueTreasureAward m_treasureTake;

	IcHuoYueTaskDisplay[] m_huoyueList;

	#endregion

	//update tip

	[SerializeField]
	private UISprite[] m_liBaoTips = new UISprite[MAX_CLASSIFY_NUM];

	/// <summary>
	/// Gates the periodic tip refresh in Update; it stays null until Start runs, so Update does
	/// nothing before that.
	/// </summary>
	IcRegulator m_unloadUnusedBossHP;

	// 初始化
	void Start()
	{
		// Registered first, because rows call back through LiBaoManage when clicked.
		IcCommonUIManager.Instance.LiBaoManage = this;

		InitButtons ();

		// Picks the opening tab from gotoTarget and calls the tab handler directly, so it does not
		// need the click listeners.
		InitTrigger ();

		InitBG();
		UptateLingQu();

		SetTip();	

		m_unloadUnusedBossHP = new IcRegulator(0.6f);

		if (m_LiKeLingQuButton != null)
		{
			UIEventListener.Get(m_LiKeLingQuButton.gameObject).onClick = OnTriggerLingQuEvent;
		}

		UpdateMonthDaysTime();
	}

	private void InitBG()
	{
		if (bg1 != null)
			bg1.SetActive(true);

		if(m_LiKeLingQuButton != null)
			m_LiKeLingQuButton.gameObject.SetActive(true);

		if(bg2 != null)
			bg2.SetActive(false);
	}

	/// <summary>
	/// Sends the claim only for a month-card holder who can still claim. Otherwise one of two
	/// localized messages is pushed.
	/// </summary>
	void OnTriggerLingQuEvent(GameObject go)
	{
		//月卡可以领取
		if(CGameWorld.MainRole().IsVIPMonth())
		{
			//是月卡玩家并且已经领取过奖励
			if(!CGameWorld.MainRole().CanGetMonthCardAward())
			{
				//已经领取奖励了
				IcMessageQueue.PushMessage(Language.Get("Text_AlreadyGetMonthAward"));
				return;
			}

			bool _bFlag = CGameWorld.MainRole().CanGetMonthCardAward();
			if(!_bFlag)
				return;

			SendGetMonthCardAward();
		}
		//没有购买月卡	
		else
			IcMessageQueue.PushMessage(Language.Get("Text_HasNotBuyBaoYueBao"));
	}

	void UpdateMonthDaysTime()
	{
	}

	//发送领取每日月卡的奖励
	void SendGetMonthCardAward()
	{
		// The packet carries a short group id and a byte sub-command with no payload.
		CNet _mapNet = CGameWorld.GetApp().MapNet;
		if(_mapNet != null)
		{
			CG_CmdPacket _packet = _mapNet.BeginWrite();
			if(_packet != null)
			{
				_packet.WriteShort(CmdDefine.c2r_lifeskill);				// 每日奖励/特权功能组
				_packet.WriteByte(CmdDefine.CITY_EVEN_MONTHVIP_GETAWORD);		// 领取月卡每日奖励
			}

			_mapNet.Send(_packet);
		}
	}

	void OnDestroy()
	{
		IcCommonUIManager.Instance.LiBaoManage = null;
	}
	
	void OnTriggerCloseButton(GameObject go)
	{
		// Unlike OnSelectedSlot, which only hides this window, closing deletes it and tells the UI
		// data manager.
		IcCommonUIManager.Instance.DeleteWindow("libaopanel", true);

		CGameWorld.GetUIDataManager().CloseShowPanel("libaopanel");
	}

	void InitTrigger()
	{
		// Read once here and reset at the end, so a later opening falls back to the default tab
		// unless a caller sets gotoTarget again.
		EMaterialDefault _flag = IcCommonUIManager.Instance.gotoTarget;
		switch (_flag)
		{
		case EMaterialDefault.EMD_LibaoDengLu:
			//在这里需要 激活一下每日登录按钮
			OnTriggerDengLuButton (m_classifyButtons[MEIRI_DENGLU_INDEX]);
			break;
		case EMaterialDefault.EMD_HuoYue:
		// The default branch shares the HuoYue case, so EMD_None or any unlisted value opens tab
		// 0, subject to its level gate.
		default:
			OnTriggerHuoYueButton (m_classifyButtons[MEIRI_HUOYUE_INDEX]);
			break;
		case EMaterialDefault.EMD_DengJi:
			OnTriggerLiBaoButton (m_classifyButtons[DENGJI_LIBAO_INDEX]);
			break;
		}

		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;

	}

	void InitButtons()
	{
		// Tabs 0 to 2, close and hero view get listeners; no button is wired for
		// CHENGJIU_JIANGLI_INDEX.
		if (null != m_classifyButtons [MEIRI_DENGLU_INDEX]) {
			UIEventListener.Get (m_classifyButtons [MEIRI_DENGLU_INDEX]).onClick = OnTriggerDengLuButton;
			
		}

		if (null != m_classifyButtons[MEIRI_HUOYUE_INDEX])
		{
			UIEventListener.Get (m_classifyButtons[MEIRI_HUOYUE_INDEX]).onClick = OnTriggerHuoYueButton;
		}

		if (null != m_classifyButtons[DENGJI_LIBAO_INDEX])
		{
			UIEventListener.Get (m_classifyButtons[DENGJI_LIBAO_INDEX]).onClick = OnTriggerLiBaoButton;
		}

		if (null != m_closeButton)
		{
			UIEventListener.Get (m_closeButton).onClick = OnTriggerCloseButton;
		}

		if (null != m_viewHero)
		{
			UIEventListener.Get (m_viewHero).onClick = OnSelectedSlot;
		}
	}

	//按下日常登陆
	public void OnTriggerDengLuButton()
	{
		// A public entry for switching to the daily tab from elsewhere; it does nothing when that
		// button is not assigned.
		if (null != m_classifyButtons [MEIRI_DENGLU_INDEX])
		{
			OnTriggerDengLuButton (m_classifyButtons [MEIRI_DENGLU_INDEX]);
			
		}
	}

	void OnTriggerDengLuButton(GameObject go)
	{
		m_classifyIndex = 1;

		OnTriggerClassifyButton(go);

		UpdateMeiRi();
	}

	void OnTriggerHuoYueButton(GameObject go)
	{
		
		// Level gate: for example, with a limit of 15 and a role level of 12, the formatted
		// message is pushed and the current tab stays as it was.
		int iType = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HuoYue);
		if (CGameWorld.MainRole().GetLevel() < iType)
		{
			string strContent = string.Format(Language.Get("Open_HuoYue_Level"), iType);

			IcMessageQueue.PushMessage(strContent);

			
			return;
		}

		m_classifyIndex = 0;

		OnTriggerClassifyButton(go);

		UpdateHuoYue();

	}

	void OnTriggerLiBaoButton(GameObject go)
	{
		m_classifyIndex = 2;

		OnTriggerClassifyButton(go);

		UpdateLvlAward();
	}

	/// <summary>
	/// Returns false before any tab is chosen, because -1 is excluded even if -1 is passed in.
	/// </summary>
	public bool IsTrigger(int classifyIndex)
	{
		return m_classifyIndex >= 0 && m_classifyIndex == classifyIndex;
	}

	void OnTriggerClassifyButton(GameObject go)
	{
		// Callers must set m_classifyIndex before calling this method, because go only supplies
		// the parent for the highlight.
		if (m_classifyIndex < 0 || m_classifyIndex >= MAX_CLASSIFY_NUM)
			return;
		
		if (m_comPareIndex == m_classifyIndex)
			return;
		
		m_comPareIndex = m_classifyIndex;


		//动效
		Transform parent = go.transform;
		if (m_effect != null)
		{
			// localPosition is set after the parent change so the offset is measured from the new
			// button.
			m_effect.cachedTransform.parent = parent;
			m_effect.cachedTransform.localPosition = m_effectPos;
		}

		if (null != m_selBg) {
			m_selBg.cachedTransform.parent = go.transform;

			m_selBg.cachedTransform.localPosition = new Vector3(0f,0f,0f);  
			m_selBg.cachedTransform.localScale    = new Vector3(130f,58f,1f);
		}

		// Shows the chosen panel and hides the rest, calling SetActive only when the state
		// actually changes.
		for (int i = 0; i < MAX_CLASSIFY_NUM; ++i)
		{
			if (i == m_classifyIndex)
			{
				if (null != m_classifyPanel[i] &&
					!m_classifyPanel[i].activeSelf)
				{
					m_classifyPanel[i].SetActive(true);
				}
			}
			else if (null != m_classifyPanel[i] &&
					m_classifyPanel[i].activeSelf)
			{
				m_classifyPanel[i].SetActive(false);
			}
		}
	}

	#region 每日登陆
	
	public void UpdateMeiRi()
	{
		// Existing rows are deleted first, so each call rebuilds the list rather than appending to
		// it.
		ClearMeiRi();

		if (null == m_meiRiTemplate || null == m_meiRiItems)
			return ;

		CItemManager _itemManager = CGameWorld.GetItemManager();

		int _count = _itemManager.GetDayAwardCount();
		m_meiRiItemsList = new IcMeiRiDengLuItem[_count];

		for (int i = 0; i < _count; ++i)
		{
			// Day numbers start at 1 while rows start at 0, so row i shows day i + 1.
			stDayAward _dayAward = _itemManager.GetDayAward(i + 1);

			if (null != _dayAward)
			{
				GameObject meiri = NGUITools.AddChild(m_meiRiItems, m_meiRiTemplate);
				IcMeiRiDengLuItem meiRiDengLu = meiri.GetComponent<IcMeiRiDengLuItem>();

				if (null == meiRiDengLu)
				{
					IcLog.LogError("IcMeiRiDengLu component can not be found in the template.");

					// Returning here leaves the list partly filled and skips the grid and scroll
					// setup.
					return ;
				}

				meiRiDengLu.UpdateInfo(i + 1, _dayAward);
				m_meiRiItemsList[i] = meiRiDengLu;

			}
		}

		// The hero preview comes from the second award value of day 7.
		stDayAward _dayAward2 = _itemManager.GetDayAward(7);
		if(_dayAward2 != null)
			SetHero(_dayAward2.m_iAwardValue[1]);

		UIGrid grid = m_meiRiItems.GetComponent<UIGrid>();
		if (grid != null)
		{
			// Enabling the grid makes it lay out the newly added children.
			grid.enabled = true;
		}

		UIScrollView sv = m_meiRiItems.GetComponent<UIScrollView>();
		if (null != sv)
		{
			// Resets the scroll, then moves to the first day not yet awarded.
			sv.ResetPosition();

			int iDayAwardNum = CGameWorld.GetItemManager().GetDayAwardCount();
			for (int i = 0; i < iDayAwardNum; ++i)
			{
				if (!CGameWorld.MainRole().IsDayAward(i + 1))
				{
					// The clamp keeps the last three rows in view: with 10 days and day 9 the
					// first unclaimed (i = 8), it scrolls clamp(8, 0, 7) = 7 cells, while day 2
					// scrolls one cell.
					int index = Mathf.Clamp(i, 0, iDayAwardNum - 3);
					sv.MoveRelative(new Vector3(0, index * grid.cellHeight, 0));

					break;
				}
			}
		}
	}

	/// <summary>
	/// 更新月卡领取按钮显示状态
	/// </summary>
	public void UptateLingQu()
	{
		// Tints the button background white for a month-card holder and gray otherwise.
		if(CGameWorld.MainRole().IsVIPMonth())
		{
			if(m_buttonBG != null)
				m_buttonBG.color = Color.white;
		}
		else
		{
			if(m_buttonBG != null)
				m_buttonBG.color = Color.gray;
		}
	}

	public void UpdateMeiRiItem(int index)
	{
		//这个list将每日奖励存储了，只有表里面的数据
		if (null != m_meiRiItemsList)
		{
			// The index is the zero-based row, that is the day number minus one; out-of-range
			// values are ignored.
			if (index >= 0 && index < m_meiRiItemsList.Length)
			{
				m_meiRiItemsList[index].UpdateOnReceive();
			}
		}
	}

	void ClearMeiRi()
	{
		CUtil.DeleteAllChildren(m_meiRiItems.gameObject);

		m_meiRiItemsList = null;
	}

	//正式领取奖励
	public void SendGetDayAward(sbyte iDay)
	{
		// The packet is a short game command, a byte sub-command and a byte day number; the wait
		// indicator starts only when Send reports success.
		CNet _mapNet = CGameWorld.GetApp().MapNet;
		if (_mapNet != null)
		{
			CG_CmdPacket packet = _mapNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort((short)ECmdGame.ECmd_DailyAward);
				packet.WriteByte((sbyte)ECmdDailyAward.ECmdDailyAward_TakeDayAward);
				packet.WriteByte(iDay);
			}

			if (_mapNet.Send(packet))
			{
				// 添加等待连接 
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyAward);
			}
		}
	}

	//打开英雄
	void OnSelectedSlot(GameObject go)
	{
		// Builds a creature from the m_heroId template, records this panel and the target in
		// MatStruct, then opens the role window and hides this one.
		IcRoleInfo _roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_heroId);
		if (_roleInfo == null)
			return;

		CBaseCreature _core = new CBaseCreature();
		_core.Init(_roleInfo);

		CGameWorld.GetUIDataManager().SelectCreature = _core;

		stMaterialStruct matStruct = stMaterialStruct.Default;
		matStruct.strClosePanel = "libaopanel";
		matStruct.strDesPanel = "rolepanel 1";
		
		CGameWorld.GetUIDataManager().MatStruct = matStruct;
		
		IcCommonUIManager.Instance.OpenWindow("rolepanel 1");
		IcCommonUIManager.Instance.SetWindowState("libaopanel", false);
	}

	void SetHero(int typeId)
	{
		IcRoleInfo _roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
		if (_roleInfo)
		{
			m_heroId = typeId;

			if (m_heroName != null)
				m_heroName.text = _roleInfo.QualityName;
			

			if (m_heroSlot != null)
				m_heroSlot.SetAwardSlot(EAwardType.eAward_Hero, typeId);

			if (m_stars != null && m_stars.Length > 0)
			{
				// The star count is the ERA_STAR attribute plus one.
				int iStarLevel = _roleInfo.GetAttr((int)ERoleAttr.ERA_STAR) + 1;

				int iMaxStarNum = m_stars.Length;
				
				for (int i = 0; i < iMaxStarNum; ++i)
				{
					UISprite stat = m_stars[i];
					if (stat != null)
					{
						stat.enabled = false;
					}
				}

				if (iStarLevel > 0)
				{
					// Stars sit 30 units apart around the centre. For level 3, iStarNum is 1 and
					// the start is 4 - 30 = -26, giving -26, 4 and 34. For level 4, the start is
					// -30 - 11 = -41, giving -41, -11, 19 and 49.
					int iStarNum = iStarLevel / 2;
					float iStartPos = 0;

					if ((iStarLevel & 0x01) != 0)
					{
						iStartPos = 4 - iStarNum * 30;
					}
					else
					{
						iStartPos = -30 * Mathf.Max(iStarNum - 1, 0) - 11;
					}

					for (int i = 0; i < iStarLevel; ++i)
					{
						UISprite stat = m_stars[i];
						if (stat != null)
						{
							stat.enabled = true;
							Vector3 v3 = stat.cachedTransform.localPosition;
							v3.x = iStartPos + i * 30;
							stat.cachedTransform.localPosition = v3;
						}
					}
				}
			}
		}
	}

	#endregion

	#region 等级礼包

	public void UpdateLvlAward()
	{
		ClearLvlAward();

		if (null == m_lvlItems || null == m_lvlTemplate)
			return ;

		CItemManager _itemManager = CGameWorld.GetItemManager();

		int _iCount = _itemManager.GetLvlAwardCount();
		// With no entries, this returns after clearing, so m_lvlItemsList stays null and row
		// updates are ignored.
		if(_iCount < 1)
			return;
		
		m_lvlItemsList = new IcLvlAwardItem[_iCount];

		for (int i = 0; i < _iCount; ++i)
		{
			stLevelAward _pLvlAward = _itemManager.m_pLvlAwardList[i];

			if (null != _pLvlAward)
			{
				GameObject lvlItem = NGUITools.AddChild(m_lvlItems, m_lvlTemplate);
				IcLvlAwardItem lvlAward = lvlItem.GetComponent<IcLvlAwardItem>();

				if (null == lvlAward)
				{
					IcLog.LogError("IcLvlAwardItem component can not be found in the template.");

					return ;
				}

				// Level rows receive the zero-based row index, unlike daily rows, which get the
				// day number.
				lvlAward.UpdateInfo(i, _pLvlAward);
				m_lvlItemsList[i] = lvlAward;

			}
		}

		UIGrid grid = m_lvlItems.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.enabled = true;
		}

		UIScrollView sv = m_lvlItems.GetComponent<UIScrollView>();
		if (null != sv)
		{
			sv.ResetPosition();

			int iLvlAwardNum = CGameWorld.GetItemManager().GetLvlAwardCount();
			for (int i = 0; i < iLvlAwardNum; ++i)
			{
				if (!CGameWorld.MainRole().IsLevelAward(i))
				{
					// This keeps the last five rows in view: with 12 awards and the first
					// unclaimed at i = 10, it scrolls clamp(10, 0, 7) = 7 cells.
					int index = Mathf.Clamp(i, 0, iLvlAwardNum - 5);
					sv.MoveRelative(new Vector3(0, index * grid.cellHeight, 0));
					
					break;
				}
			}
		}
	}

	public void UpdateAwardItem(int index)
	{
		//这个list将等级奖励存储了，只有表里面的数据
		if (null != m_lvlItemsList)
		{
			// Ignores the call when the list is null or the index is out of range.
			if (index >= 0 && index < m_lvlItemsList.Length)
			{
				m_lvlItemsList[index].UpdateOnReceive();
			}
		}
	}
	
	void ClearLvlAward()
	{
		CUtil.DeleteAllChildren(m_lvlItems.gameObject);
		
		m_lvlItemsList = null;
	}

	//等级礼包领取
	public void SendGetLvlAward(short iIndex)
	{
		// The packet is a short game command, a byte sub-command and a short award index; the wait
		// indicator starts only on a successful Send.
		CNet _mapNet = CGameWorld.GetApp().MapNet;
		if (_mapNet != null)
		{
			CG_CmdPacket packet = _mapNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort((short)ECmdGame.ECmd_DailyAward);
				packet.WriteByte((sbyte)ECmdDailyAward.ECmdDailyAward_TakeLevelGift);
				packet.WriteShort(iIndex);
			}
			if (_mapNet.Send(packet))
			{
				// 添加等待连接 
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLevelAward);
			}
		}
	}
	#endregion

	#region 活跃度

	public void UpdateHuoYue()
	{
		// Empties the task rows and nulls m_huoyueList, so UpdateHuoYueItem ignores every index
		// until a list is assigned.
		ClearHuoYue();

		if (null == m_huoyueItems || null == m_huoyueTemplate)
			return;
	}
	
	void UpdateBoxEffect()
	{
		IcHuoYueDataManage pData = CGameWorld.GetHuoYueData();
		if (pData == null)
			return;
		
		for (int i = 0; i < (int)EHuoYueBox.END; i++)
		{
			if (m_boxEffects[i] == null)
				continue;
			
			// The effect shows only for a box that is unclaimed and whose required score is met. A
			// score of 65 against a need of 60 lights it, while a claimed box stays dark.
			bool _flag = false;

			//未领取
			if (!pData.IsHuoYueAward(i))
			{
				int iHuoYueFen = pData.GetHuoYueFen();
				int iBoxAwardFen = pData.GetAwardNeedFen(i);
				if (iHuoYueFen >= iBoxAwardFen)
				{
					_flag = true;
				}
			}

			m_boxEffects[i].SetActive(_flag ? true:false);
		}
	}
	
	void OnClickBox(GameObject go)
	{
	}
	
	#region 更新活跃度
	
	public void UpdateCurrentHuoYue()
	{
		int iValue = CGameWorld.GetHuoYueData().GetHuoYueFen();

		int iMaxValue = CGameWorld.GetHuoYueData().GetHuoYueMaxFen();
		// Caps the displayed maximum at 100: a score of 45 against a maximum of 150 shows "45/100"
		// and a slider value of 0.45.
		if (iMaxValue > 100)
			iMaxValue = 100;

		if (m_currentHuoYue != null)
		{
			m_currentHuoYue.text = string.Format("{0}/{1}", iValue, iMaxValue);
		}
		
		if (m_huoYueProgress != null)
		{
			m_huoYueProgress.value = iValue/(float)iMaxValue;
		}
	}

	#region J接收到活跃度任务的回调

	//调用此方法来更新显示数据
	public void UpdateHuoYueItem(int index)
	{
		//紧更新当前任务的状态
		if (m_huoyueList != null)
		{
			// Refreshes only the one task row and ignores any index outside the list.
			if (index >= 0 && index < m_huoyueList.Length)
			{
				m_huoyueList[index].UpdateInfo();
			}
		}
	}

	#endregion
	
	void ClearHuoYue()
	{
		CUtil.DeleteAllChildren(m_huoyueItems.gameObject);
		
		m_huoyueList = null;
	}
	
	void UpdateHuoYueBox(int index)
	{
		GameObject _box = null;
		int iIcon = 0;
		// Box indices 0, 1 and 2 map to the three box objects and to icon numbers 7, 8 and 9; any
		// other index leaves _box null and changes nothing.
		if (index == 0)
		{
			_box = m_box20;
			iIcon = 7;
		}
		else if (index == 1)
		{
			_box = m_box60;
			iIcon = 8;
		}
		else if (index == 2)
		{
			_box = m_box100;
			iIcon = 9;
		}

		//领取
		if (null != _box)
		{
			UISprite _icon = _box.GetComponentInChildren<UISprite>();
			
			if (_icon != null)
			{
				bool _had = CGameWorld.GetHuoYueData().IsHuoYueAward(index);
				
				// An unclaimed box shows the formatted name, for example "icon_008" for index 1,
				// and a claimed box shows "icon_010".
				_icon.spriteName = !_had ? string.Format("icon_00{0}", iIcon) : "icon_010";
			}
		}
	}
	
	//当玩家点击活跃度领取礼包时
	//更新宝箱
	//更新特效
	public void UpdateOnReceiveHuoYueAward()
	{
		//更新宝箱的状态
		for (int i = 0; i < (int)EHuoYueBox.END; i++)
		{
			UpdateHuoYueBox(i);
		}

		//活跃度宝箱的领取
		if (m_treasureTake != null)
		{
			// Hides the treasure-take view once a box has been claimed.
			m_treasureTake.gameObject.SetActive(false);
		}

		
		//宝箱特效
		UpdateBoxEffect();
	}
	
	//活跃度面板需不需要红字提示
	void SetHuoYueTip()
	{
		if (null != m_liBaoTips[MEIRI_HUOYUE_INDEX])
		{
			// The tip sprite is enabled while the data reports HuoYue that has not been taken.
			m_liBaoTips[MEIRI_HUOYUE_INDEX].enabled = CGameWorld.GetHuoYueData().IsHasNoTakeHuoYue();
		}
	}
	#endregion

	#endregion


	#region 更新
	void Update()
	{
		// Tips refresh only on the calls where the regulator reports ready, not on every frame.
		if(m_unloadUnusedBossHP != null && m_unloadUnusedBossHP.IsReady())
		{
			SetTip();
			
			UpdateMonthDaysTime();
		}
	}

	void SetTip()
	{
		// The tip setters are independent of one another, and each skips a missing sprite.
		SetHuoYueTip();
		SetLvlTip();
		SetDailyTip();
		SetChengJiuTip();
	}

	//等级礼包提示
	void SetLvlTip()
	{
		if (null != m_liBaoTips[DENGJI_LIBAO_INDEX])
		{
			// The level tab tip follows IsContainLevelTip on the main role.
			m_liBaoTips[DENGJI_LIBAO_INDEX].enabled = CGameWorld.MainRole().IsContainLevelTip();
		}
	}
	//每日登陆提示
	void SetDailyTip()
	{
		if (null != m_liBaoTips[MEIRI_DENGLU_INDEX])
		{
			// The daily tab tip follows IsContainDailyTip on the main role.
			m_liBaoTips[MEIRI_DENGLU_INDEX].enabled = CGameWorld.MainRole().IsContainDailyTip();
		}
	}

	void SetChengJiuTip()
	{
	}

	#endregion
}
