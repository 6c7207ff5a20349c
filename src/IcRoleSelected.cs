/*
 * Drives the role-selection screen with three role slots. Start and Refresh read the game
 * handler's role array into m_pRoleInfos and switch each slot between its role view and its create
 * view. SetLastTimeChoose then reselects the slot saved in PlayerPrefs by calling the click
 * handler for it. TriggerButtonEvent shows a 3D model for an occupied slot, switches to role
 * creation for an empty one, or handles the delete, cancel-delete and enter-game buttons. Entering
 * the game is retried from Update through the hasChosen counter. OnDestroy saves the selected slot
 * and releases the model, listeners and background.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class IcRoleSelected : MonoBehaviour {
	/// <summary>
	/// Slot count; the per-slot UI arrays and the role array read from the game handler are indexed
	/// 0 to 2.
	/// </summary>
	private const int MAX_ROLE_NUM = 3;
	private const int MAX_BUTTON_NUM =  8;
	/// <summary>
	/// Values are indices into m_allButtons: 0 to 2 are role slots, 3 is delete, 4 is enter game,
	/// and 5 to 7 cancel deletion for slots 0 to 2.
	/// </summary>
	private enum Button_Type
	{
		EBT_Role01 = 0,
		EBT_Role02,
		EBT_Role03,
		EBT_DeleteRole,
		EBT_IntoGame,
		EBT_CancleRole01,
		EBT_CancleRole02,
		EBT_CancleRole03,
		EBT_MAX_NUM,
	}
	
	//角色1-3 +  删除/进入
	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
	
	private int m_iCompareIndex = -1;
	
	[SerializeField]
	private UITexture m_bg;
	
	/// <summary>
	/// Result of MyTxtResources.GetTmpPic in SetBg. When it is true, OnDestroy detaches the
	/// background texture without calling Resources.UnloadAsset.
	/// </summary>
	private bool m_bloadingBgUpdate;
	
	//角色特效
	[SerializeField]
	private GameObject[] m_selEffects = new GameObject[MAX_ROLE_NUM];
	
	//该按钮下有角色信息
	[SerializeField]
	private GameObject[] m_roleInfo = new GameObject[MAX_ROLE_NUM];
	
	//该按钮下没有角色信息
	[SerializeField]
	private GameObject[] m_noRoleInfo = new GameObject[MAX_ROLE_NUM];
	
	//角色信息
	private IcLoginRoleInfo[] m_pRoleInfos;
	
	//头像
	[SerializeField]
	private UISprite[] m_oRoleIcon = new UISprite[MAX_ROLE_NUM];
	
	//姓名
	[SerializeField]
	private UILabel[] m_oRoleName = new UILabel[MAX_ROLE_NUM];
	
	//等级
	[SerializeField]
	private UILabel[] m_oRoleLvl = new UILabel[MAX_ROLE_NUM];
	
	//战斗力
	[SerializeField]
	private UILabel[] m_oRoleZL = new UILabel[MAX_ROLE_NUM];
	
	//国家
	[SerializeField]
	private UILabel[] m_oRolePhyle = new UILabel[MAX_ROLE_NUM];
	
	//角色序号
	private int m_index = -1;
	
	//显示信息/删除倒计时
	[SerializeField]
	private GameObject[] m_oRoleInfoObj = new GameObject[MAX_ROLE_NUM];
	
	/// <summary>
	/// Per-slot object shown instead of the info object while a deletion countdown runs; see
	/// SetRoleInfo.
	/// </summary>
	[SerializeField]
	private GameObject[] m_oRoleDeleteObj = new GameObject[MAX_ROLE_NUM];
	
	[SerializeField]
	private UILabel[] m_oRoleCoolDown = new UILabel[MAX_ROLE_NUM];
	
	[SerializeField]
	private IcModelView m_modeView;
	
	private IcRoleShow m_roleShow;
	
	[SerializeField]
	private GameObject m_leftUpObj;
	[SerializeField]
	private GameObject m_leftDownObj;
	
	/// <summary>
	/// Gates UpdateCoolDown, so the countdown labels are rebuilt only when IsReady reports true,
	/// not on every frame.
	/// </summary>
	private IcRegulator m_regulator;
	private int __Reflexil_hasChosen;
	/// <summary>
	/// Each button is registered with its own index as payload. The delete, enter and cancel
	/// buttons then get localized text through their child named Label.
	/// </summary>
	void InitButtons()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if (m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i],i).onClickIndex += TriggerButtonEvent;
			}
		}
		m_allButtons[(int)Button_Type.EBT_DeleteRole].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("BtnTextLoginDelRole");
		m_allButtons[(int)Button_Type.EBT_IntoGame].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("BtnTextLoginEnterGame");
		m_allButtons[(int)Button_Type.EBT_CancleRole01].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Cancel");
		m_allButtons[(int)Button_Type.EBT_CancleRole02].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Cancel");
		m_allButtons[(int)Button_Type.EBT_CancleRole03].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Cancel");
	}
	
	/// <summary>
	/// iIndex is a Button_Type value. SetLastTimeChoose also calls this method directly to reselect
	/// a saved slot.
	/// </summary>
	void TriggerButtonEvent(GameObject go, int iIndex)
	{
		if (m_pRoleInfos == null)
		{
			return;
		}
		m_iCompareIndex = iIndex;
		Button_Type eType = (Button_Type)iIndex;
		switch (eType)
		{
			case Button_Type.EBT_Role01:
			case Button_Type.EBT_Role02:
			case Button_Type.EBT_Role03:
			{
				// An empty slot (data id 0) records the slot in m_uiPos and switches to role
				// creation. It returns before the highlight loop at the end, so the highlight is
				// not moved.
				Index = iIndex;
				if (m_pRoleInfos[iIndex].m_iDataId == 0)
				{
					//创建角色
					IcCommonUIManager.Instance.m_uiPos = iIndex;
					this.CreateRole();
					return ;
				}
				IcLoginRoleInfo pInfo = m_pRoleInfos[Index];
				if(pInfo != null)
				{
					long roleId = pInfo.m_iDataId;
					IcRole role = CGameWorld.GetRoleManager().CreateRole(pInfo.m_iRoleType, roleId);
					if(role !=null)
					{
						//设置角色装备
						for(int i = 0; i < 7; i++)
						{
							// A show type of 0 falls back to the role's default for equipment part
							// i. The effect value is passed through unchanged.
							int showType = pInfo.m_showType[i];
							if(showType == 0)
								showType = role.GetDefaultEquipShowType(i);
							//设置
							role.SetShowType(i, showType, pInfo.m_showEffect[i]);
						}
						//model
						CreateRoleShow(role);
					}
				}
			}
				break;
			
			case Button_Type.EBT_DeleteRole:
			{
				if (Index == -1)
				{
					return ;
				}
				//玩家删除此角色
				if (m_pRoleInfos[Index] != null && m_pRoleInfos[Index].m_iDataId != 0)
				{
					// A positive remaining time means a deletion is already pending. For example,
					// kill time 1000 against server time 900 leaves 100, so a second delete is
					// refused.
					int iDelayKillTime = m_pRoleInfos[Index].m_iDelayKillTime - CGameWorld.GetApp().serverTime;
					if (iDelayKillTime > 0)
					{
						IcMessageQueue.PushMessage(Language.Get("TipsCantDelRole"));
						return ;
					}
					// Both branches ask for confirmation and call SureDelete. The level only picks
					// the warning text, and levels below 30 get RoleDeleteTip.
					if (m_pRoleInfos[Index].m_iLevel  < 30)
					{
						IcMessageBox.ShowMessage(Language.Get("RoleDeleteTip"), Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(SureDelete), null);
					}
					else
					{
						IcMessageBox.ShowMessage(Language.Get("TipsDelRole"), Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(SureDelete), null);
					}
				}
			}
				break;
			
			case Button_Type.EBT_IntoGame:
			{
				IntoGame();
			}
				break;
			
			case Button_Type.EBT_CancleRole01:
			case Button_Type.EBT_CancleRole02:
			case Button_Type.EBT_CancleRole03:
			{
				// Maps cancel buttons 5, 6 and 7 to slots 0, 1 and 2.
				Index = iIndex - 5;
				CancelDeleteRole();
			}
				break;
		}
		
		// Only role-slot clicks move the highlight: the clicked slot's effect turns on and the
		// other two turn off.
		if (iIndex < MAX_ROLE_NUM)
		{
			for (int i = 0; i < MAX_ROLE_NUM; i++)
			{
				if (m_selEffects[i] != null)
				{
					m_selEffects[i].SetActive(i == iIndex);
				}
			}
		}
	}
	
	/// <summary>
	/// Confirm callback from IcMessageBox. The arguments are ignored and the current Index is sent
	/// to the login server.
	/// </summary>
	private void SureDelete(object[] arg)
	{
		DeleteRole((sbyte)Index);
	}
	
	/// <summary>
	/// Like Refresh, but it fills the slot views from a list returned by GetLoginRoleInfo and
	/// accepts exactly three entries only. It does not replace m_pRoleInfos or reselect a slot.
	/// </summary>
	public void RefreshOld()
	{
		//重置当前选择角色为空
		Index = -1;
		List<IcLoginRoleInfo> pRoleInfos = new List<IcLoginRoleInfo>();
		CGameWorld.GetGameHandler().GetLoginRoleInfo(pRoleInfos);
		if (pRoleInfos == null)
		{
			return ;
		}
		int iRoleNums = pRoleInfos.Count;
		if (iRoleNums != MAX_ROLE_NUM)
		{
			return ;
		}
		
		
		for (int i = 0; i < iRoleNums; i++)
		{
			m_selEffects[i].SetActive(false);
			if (pRoleInfos[i] != null && pRoleInfos[i].m_iDataId == 0)
			{
				UpdateCreateRoleButton(i, false);
			}
			else
			{
				UpdateCreateRoleButton(i, true);
				SetRoleInfo(pRoleInfos[i], i);
			}
		}
	}
	
	
	public void Refresh()
	{
		//重置当前选择角色为空(在创建/登录角色时都要清空,不清空会导致在点击了创建小人没有创建又回到登录界面能进入游戏的问题)
		Index = -1;
		m_pRoleInfos = CGameWorld.GetGameHandler().m_oRoleInfo;
		if (m_pRoleInfos == null)
		{
			return ;
		}
		
		bool ok = false;
		
		for (int i = 0; i < MAX_ROLE_NUM; i++)
		{
			//所有都不显示
			m_selEffects[i].SetActive(false);
			
			IcLoginRoleInfo pInfo = m_pRoleInfos[i];
			// A null slot falls into the else branch: the role view is shown, SetRoleInfo returns
			// early, and ok still becomes true.
			if (pInfo != null && pInfo.m_iDataId == 0)
			{
				UpdateCreateRoleButton(i, false);
			}
			else
			{
				ok = true;
				
				UpdateCreateRoleButton(i, true);
				SetRoleInfo(pInfo, i);
			}
		}

		// With no occupied slot the old model is removed. Otherwise the saved slot is reselected,
		// which rebuilds the model.
		if(ok == false)
		{
			ClearRoleShow();
		}
		else
		{
			SetLastTimeChoose();
		}
	}
	
	void Start()
	{
		m_regulator = new IcRegulator(1f);
		
		SetUIEffect();
		
		SetBg();
		SetBGScale();
		
		InitButtons();
		
		m_pRoleInfos = CGameWorld.GetGameHandler().m_oRoleInfo;
		if (m_pRoleInfos == null)
		{
			return;
		}
		for (int i = 0; i < MAX_ROLE_NUM; i++)
		{
			IcLoginRoleInfo pInfo = m_pRoleInfos[i];
			if (pInfo != null && pInfo.m_iDataId == 0)
			{
				UpdateCreateRoleButton(i,false);
			}
			else
			{
				UpdateCreateRoleButton(i,true);
				SetRoleInfo(pInfo, i);
			}
		}
		// Runs after the slot views are filled, because the reselection reads m_pRoleInfos and
		// m_allButtons.
		SetLastTimeChoose();
		
		IcCommonUIManager.Instance.RoleSelectedManage = this;
	}
	
	void UpdateCreateRoleButton(int i,bool bRole)
	{
		if (m_roleInfo[i] != null && m_noRoleInfo[i] != null)
		{
			m_roleInfo[i].SetActive(bRole);
			m_noRoleInfo[i].SetActive(!bRole);
		}
	}
	
	
	void InitData()
	{
		for (int i = 0; i < MAX_ROLE_NUM; i++)
		{
			if (null != m_oRoleName[i])
			{
				m_oRoleName[i].text = string.Empty;
			}
			if (null != m_oRoleLvl[i])
			{
				m_oRoleLvl[i].text = string.Empty;
			}
			if (null != m_oRoleZL[i])
			{
				m_oRoleZL[i].text = string.Empty;
			}
		}
	}
	
	
	public void SetRoleInfo(IcLoginRoleInfo info, int iIndex )
	{
		if (info == null)
		{
			return ;
		}
		// A data id of 0 marks an empty slot, so only ids from 1 upward fill the labels.
		if (info.m_iDataId < 1)
		{
			return ;
		}
		
		if (iIndex >= 0 && iIndex < MAX_ROLE_NUM)
		{
			if (null != m_oRoleIcon[iIndex])
			{
				m_oRoleIcon[iIndex].spriteName = string.Format("{0}", info.m_iRoleType);
			}
			if (null != m_oRoleName[iIndex])
			{
				m_oRoleName[iIndex].text = info.m_strName;
			}
			if (null != m_oRoleLvl[iIndex])
			{
				m_oRoleLvl[iIndex].text = string.Format("LV.{0}", info.m_iLevel);
			}
			if (null != m_oRoleZL[iIndex])
			{
				m_oRoleZL[iIndex].text = string.Format(Language.Get("TextFightNum") + ":{0}", info.m_iZhanLi);
			}
			if (null != m_oRolePhyle[iIndex])
			{
				//国家类型
				m_oRolePhyle[iIndex].text = (info.m_iPhyle == 1 ? Language.Get("TextImperialCourt") : Language.Get("TextKingdom"));
			}
			
			// A kill time of 0 gives a negative remainder, so the role info is shown. Any
			// remainder of 1 or more shows the delete countdown instead.
			int iDelayKillTime = info.m_iDelayKillTime - CGameWorld.GetApp().serverTime;
			if (m_oRoleInfoObj[iIndex] != null && m_oRoleDeleteObj[iIndex] != null)
			{
				//显示角色信息
				m_oRoleInfoObj[iIndex].SetActive((iDelayKillTime < 1));
				//显示角色删除时间
				m_oRoleDeleteObj[iIndex].SetActive((iDelayKillTime > 0));
			}
			
		}
		
	}
	
	/// <summary>
	/// The getter reports any stored value outside 0 to 2 as -1, while the setter stores the raw
	/// value. Callers therefore test Index == -1 for no selection.
	/// </summary>
	public int Index
	{
		get
		{
			
			if (m_index < 0 || m_index >= MAX_ROLE_NUM)
				return -1;
			
			return m_index;
		}
		set
		{
			m_index = value;
		}
	}
	
	//删除传入角色序号
	public static void DeleteRole(sbyte index)
	{
		// Writes the c2l_login_server command as a short, then LOGIN_DELETE and the slot index as
		// bytes, and sends the packet on the login connection. Nothing is sent if the connection
		// or the packet is null.
		CNet pLinker = CGameWorld.GetApp().LoginNet;
		if (pLinker != null)
		{
			CG_CmdPacket pPacket = pLinker.BeginWrite();
			if (pPacket != null)
			{
				pPacket.WriteShort(CmdDefine.c2l_login_server);
				pPacket.WriteByte(CmdDefine.LOGIN_DELETE);
				pPacket.WriteByte(index);
				pLinker.Send(pPacket);
			}
		}
	}
	
	//删除选中角色
	private void DeleteRole(GameObject go)
	{
		// Sends a delete only for a selected, occupied slot, skipping the confirmation and
		// pending-deletion checks that TriggerButtonEvent makes.
		if (Index == -1)
		{
			return ;
		}
		
		if (m_pRoleInfos == null)
		{
			return ;
		}
		
		
		//玩家删除此角色
		if (m_pRoleInfos[Index] != null && m_pRoleInfos[Index].m_iDataId != 0)
		{
			DeleteRole((sbyte)Index);
		}
	}
	
	private void CreateRole()
	{
		CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusCreateRole;
	}
	
	private void ReturnToLogin()
	{
		CGameWorld.GetGameHandler().LoginAgain();
		IcLoginShow.instance.Close();
	}

	private void IntoGame()
	{
		if (m_pRoleInfos != null)
		{
			if (Index < 0 || Index >= MAX_ROLE_NUM)
			{
				Index = 0;
			}
			int iDelayKillTime = m_pRoleInfos[Index].m_iDelayKillTime - CGameWorld.GetApp().serverTime;
			if (iDelayKillTime > 0)
			{
				IcMessageQueue.PushMessage(Language.Get("TipsCantEnterGame"));
				return;
			}
			// Setting hasChosen to 100 starts the retry loop in Update. An empty slot leaves it
			// unchanged, so the game is not entered.
			if (m_pRoleInfos[Index].m_iDataId > 0)
			{
				hasChosen = 100;
			}
		}
	}
	
	/// <summary>
	/// 取消删除角色
	/// </summary>
	private void CancelDeleteRole()
	{
		if (m_pRoleInfos == null)
		{
			return ;
		}
		if (Index < 0 || Index >= MAX_ROLE_NUM)
		{
			return ;
		}
		// Cancelling is sent only while a deletion is pending (a remainder of at least 1) and only
		// for an occupied slot.
		int iDelayKillTime = m_pRoleInfos[Index].m_iDelayKillTime - CGameWorld.GetApp().serverTime;
		if (iDelayKillTime < 1)
		{
			return ;
		}
		if (m_pRoleInfos[Index].m_iDataId > 0)
		{
			CGameWorld.GetGameHandler().CancleDeleteRole(Index);
			
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeConnect, EndWait);
		}
	}
	
	private void EndWait()
	{
	}
	
	private void SetLastTimeChoose()
	{
		if (m_pRoleInfos == null)
		{
			return ;
		}
		// A missing roleIndex key, or a saved value outside 0 to 2, reads back as -1 and becomes
		// slot 0 below.
		UpdateUserInfo();
		if (Index == -1)
		{
			Index = 0;
		}
		// Example: saved index 2, slot 2 empty, slot 0 empty, slot 1 occupied. The scan sets -1 at
		// slot 0, then stops at slot 1, giving Index 1. If every slot is empty, Index ends at -1
		// and no button is triggered.
		if (m_pRoleInfos[Index].m_iDataId == 0)
		{
			for (int i = 0; i < MAX_ROLE_NUM; i++)
			{
				if (m_pRoleInfos[i].m_iDataId != 0)
				{
					Index = i;
					break;
				}
				else
				{
					Index = -1;
				}
			}
		}
		GameObject pButton = null;
		if (Index != -1)
		{
			if (Index > -1 && Index < MAX_ROLE_NUM)
			{
				pButton = m_allButtons[Index];
				
			}		
		}
		if (null != pButton)
		{
			TriggerButtonEvent(pButton, Index);
		}
	}
	
	void OnDestroy()
	{
		//卸载模型
		ClearRoleShow();
		// Index may be -1 here, which the next visit turns into slot 0.
		SavePlayerPref();
		
		IcCommonUIManager.Instance.RoleSelectedManage = null;
		
		//此处直接赋值为空会导致下次进入界面不显示
		for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if (m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i],i).onClickIndex -= TriggerButtonEvent;
			}
		}
		
		//卸载背景图片
		if (m_bg != null && m_bg.mainTexture != null)
		{
			// A texture obtained through GetTmpPic is only detached here; any other texture is
			// unloaded from Resources first.
			if(!m_bloadingBgUpdate)
				Resources.UnloadAsset(m_bg.mainTexture);
			
			m_bg.mainTexture = null;
		}
	}
	
	private void UpdateUserInfo()
	{
		// If PlayerPrefs throws, the error is logged and Index keeps its earlier value.
		try
		{
			bool hasKey = PlayerPrefs.HasKey("roleIndex");
			if (hasKey)
			{
				Index = PlayerPrefs.GetInt("roleIndex");
			}
			else
			{
				Index = -1;
			}
		}
		catch (Exception e)
		{
			e.GetType();
			IcLog.LogError("Failed to load player preference data.");
		}
	}
	
	private void SavePlayerPref()
	{
		try
		{
			PlayerPrefs.SetInt("roleIndex", Index);
			
		}
		catch (Exception e)
		{			
			e.GetType();
			
			IcLog.LogError("Failed to save player preference data.");
		}
	}
	
	private void SetBGScale()
	{
		Vector2 vect = CGameWorld.GetUIDataManager().GetScreenVector();
		
		if (m_bg != null)
		{
			m_bg.width = (int)vect.x;
			m_bg.height = (int)vect.y;
		}
	}
	
	private void SetBg()
	{
		string resPath = "uipic/loading/create_bg";
		m_bloadingBgUpdate = MyTxtResources.GetTmpPic(resPath,m_bg);
	}
	
	private void CreateRoleShow(IcRole role)
	{
		if (m_modeView == null || role == null)
		{
			return;
		}
		
		// When the current model already belongs to this role it is kept; otherwise the old model
		// is destroyed before the new one is created.
		if (null != m_roleShow && m_roleShow.GetReferenceRole() == role)
		{
			return;
		}
		
		ClearRoleShow();
		
		m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
		
		m_modeView.RefreshView(m_roleShow);
		
		if(m_roleShow!=null)
			m_roleShow.CreateRole();
	}
	
	private void ClearRoleShow()
	{
		if (m_roleShow != null)
		{
			CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
			m_roleShow = null;
		}
	}
	
	public void SetUIEffect()
	{
		//左上角美女
		if (null != m_leftDownObj)
		{
			// The lower object starts at x -200 and the upper one at y 310. The upper one bounces
			// down to y -130 over 1.2 seconds, after which iTween calls OnComplete by name on this
			// GameObject.
			Vector3 tmpVect = m_leftDownObj.transform.localPosition;
			m_leftDownObj.transform.localPosition = new Vector3(-200, tmpVect.y, tmpVect.z);
		}
		
		if (null != m_leftUpObj)
		{
			Vector3 tmpVect = m_leftUpObj.transform.localPosition;
			m_leftUpObj.transform.localPosition = new Vector3(tmpVect.x, 310, tmpVect.z);
			iTween.MoveTo(m_leftUpObj, iTween.Hash("y",  -130,
			                                       "time", 1.2f,
			                                       "islocal", true,
			                                       "easetype", iTween.EaseType.easeOutBounce,
			                                       "oncomplete", "OnComplete",
			                                       "oncompletetarget", gameObject));
		}
		
	}
	
	/// <summary>
	/// Reached through the oncomplete name set in SetUIEffect. It slides the lower object to local
	/// x 220 in 0.5 seconds with an elastic ease.
	/// </summary>
	private void OnComplete()
	{
		
		if (null != m_leftDownObj)
		{
			iTween.MoveTo(m_leftDownObj, iTween.Hash("x", 220, 
			                                         "time", 0.5f,
			                                         "islocal", true,
			                                         "easetype", iTween.EaseType.easeOutElastic));
		}
	}
	
	private void SetDeleteRoleShow()
	{
		
	}
	
	/// <summary>
	/// 刷新界面时间
	/// </summary>
	void Update()
	{
		UpdateCoolDown();
		
		// After IntoGame, hasChosen counts Update calls from 100. SelectRole is tried at 100, 125,
		// 150 and so on, and each try restarts the enter-game wait. When SelectRole returns true
		// the counter becomes -1.
		if (hasChosen >= 100 && hasChosen % 25 == 0 )
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWaitEnterGame);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWaitEnterGame, null);
			if (CGameWorld.GetGameHandler().SelectRole(Index))
			{
				hasChosen = -1;
			}
		}
		// Values below 100 stop the counting, so -1 keeps the loop idle.
		if (hasChosen >= 100 )
		{
			hasChosen++;
		}
	}
	
	//更新冷却时间
	private void UpdateCoolDown()
	{
		if (m_pRoleInfos == null)
		{
			return;
		}
		if (m_regulator != null && m_regulator.IsReady())
		{
			// Only the labels of slots with a pending deletion are rewritten. Once the remainder
			// reaches 0, a label keeps its last text.
			for (int i = 0; i < 3; i++)
			{
				if (m_oRoleCoolDown[i] != null && m_pRoleInfos[i] != null)
				{
					int iDelayKillTime = m_pRoleInfos[i].m_iDelayKillTime - CGameWorld.GetApp().serverTime;
					if (iDelayKillTime > 0)
					{
						string strTime = CUtil.GetFromDayAndOtherTime(iDelayKillTime, false);
						m_oRoleCoolDown[i].text = string.Format(Language.Get("TextDelRoleCountdown") + ":\n{0}", strTime);
					}
				}
			}
		}
	}
	
	public void RefreshCancleDelete(int iIndex)
	{
		if (m_pRoleInfos == null)
		{
			return ;
		}
		Index = iIndex;
		if (Index < 0 || Index >= MAX_ROLE_NUM)
		{
			Index = 0;
		}
		
		if (m_pRoleInfos[Index] != null && m_pRoleInfos[Index].m_iDataId != 0)
		{
			//清除时间表记
			m_pRoleInfos[Index].m_iDelayKillTime = 0;
			if (m_oRoleInfoObj[iIndex] != null && m_oRoleDeleteObj[iIndex] != null)
			{
				m_oRoleInfoObj[iIndex].SetActive(true);
				m_oRoleDeleteObj[iIndex].SetActive(false);
			}
		}
		
	}
	
	/// <summary>
	/// Retry counter for entering the game, set by IntoGame and advanced by Update.
	/// </summary>
	public int hasChosen
	{
		get
		{
			return __Reflexil_hasChosen;
		}
		set
		{
			__Reflexil_hasChosen = (value);
		}
	}
}
