/*
 * Drives the NPC conversation panel for a selected NPC and its current task. Start looks up the
 * NPC and its shown task, has a Lua script fill in the dialog text, splits that text into
 * sentences, and shows the first one. Each screen tap advances one sentence. After the last
 * sentence the panel either closes or shows the task panel with its description, reward slots and
 * accept/complete button. External task-state updates re-enter through UpdateRoleInfo, which
 * either restarts the conversation for the next task or closes the panel. The instance is
 * registered with IcCommonUIManager between Start and OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IcTaskDialogUi : MonoBehaviour {
	/// <summary>
	/// Index of the next sentence to show. It starts at 1 because sentence 0 is shown directly when
	/// the dialog opens.
	/// </summary>
	private int m_index = 1;

	[SerializeField]
	private UILabel m_npcName;
	private string NpcName
	{
		set
		{
			if(m_npcName != null)
			{
				m_npcName.text = value;
			}
		}
	}
	
	[SerializeField]
	private UILabel m_npcDialog;
	/// <summary>
	/// Both labels must be set, since the speaker name is read back from m_npcName to build the
	/// line. A leading "#0" shows the main role's model and "#1" shows the NPC's model. Replace
	/// removes every occurrence of the marker, not just the leading one.
	/// </summary>
	private string RoleDialog
	{
		set
		{
			if(null != m_npcDialog&&m_npcName !=null)
			{
				string dialog = value;
				if(dialog != null && dialog.Length > 1 && dialog[0] == '#')
				{
					if(dialog[1] == '0')
					{
						dialog = dialog.Replace("#0",string.Empty);
						CreateRoleShow(CGameWorld.MainRole());
					}
					else if(dialog[1] == '1')
					{
						dialog = dialog.Replace("#1",string.Empty);
						CreateRoleShow(m_role);
					}
				}
				else
				{
					CreateRoleShow(m_role);
				}
				
				// The speaker name is wrapped in a markup tag closed by [-], and the sentence text
				// follows it.
				string talkContent=string.Format("[00000000]{0}[-]{1}",m_npcName.text,dialog);
				m_npcDialog.text=talkContent;
			}
		}
	}

	private IcRole m_role;
	/// <summary>
	/// Sentences produced by splitting the dialog string on ';'. It is null when no dialog text
	/// exists.
	/// </summary>
	private string[] m_oSprit;

	private void UpdateNpcBaseInfo()
	{
		if(m_role != null)
		{
			NpcName = m_role.GetName()+":";
		}
	}
	
	/// <summary>
	/// Restarts the sequence at sentence 0 and sets the cursor to 1 so that the next tap shows
	/// sentence 1.
	/// </summary>
	private void ShowDialogText()
	{
		m_index = 1;
		
		if (m_oSprit != null)
		{
			RoleDialog = m_oSprit[0];
			if(m_oSprit.Length>0){
				DialogContinueEnable = true;
			}else{
				DialogContinueEnable = false;
			}
		}
	}

	#region ---------MonoBehaviour------------
	
	/// <summary>
	/// InitSelectedRole must run before InitCurrentTask, because the task lookup needs m_role.
	/// InitLanguage dereferences m_awards, so that field must be assigned in the inspector.
	/// </summary>
	private void Start () 
	{
		InitCloseButton();
		InitLanguage();

		InitSelectedRole();
		InitCurrentTask();

		IcCommonUIManager.Instance.TaskDialogUIManage = this;
	}
	
	void InitLanguage()
	{
		m_awards.transform.parent.FindChild("name").GetComponent<UILabel>().text = Language.Get("TextGetItem");
	}

	void InitTriggers()
	{
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}

	void SetMusic()
	{
	}

	/// <summary>
	/// Releases the 3D model and unregisters the panel, so that the manager no longer holds a
	/// reference to a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		ClearRoleShow();

		IcCommonUIManager.Instance.TaskDialogUIManage = null;
	}

	#endregion
	
	#region --------npc对话组件刷新函数------------
	

	private void InitSelectedRole()
	{
		m_role = CGameWorld.GetTaskManager().NowSelectNpc;
	}
	
	[SerializeField]
	private UILabel m_continueTip;
	private string ContinueTip
	{
		set
		{
			if(m_continueTip != null)
			{
				m_continueTip.text = value;
			}
		}
	}
	
	[SerializeField]
	private UILabel m_taskState;
	private string TaskState
	{
		set
		{
			if(m_taskState != null)
			{
				m_taskState.text = value;
			}
		}
	}
	
	[SerializeField]
	private UISprite m_taskFlag;
	private string TaskFlag
	{
		set
		{
			if(m_taskFlag != null)
			{
				m_taskFlag.spriteName = value;
				m_taskFlag.MakePixelPerfect();
			}
		}
	}
	
	[SerializeField]
	private UISprite m_finishEffect;
	private bool BFinishEffectEnable
	{
		set
		{
			if(m_finishEffect != null)
			{
				m_finishEffect.enabled = value;
			}
		}
	}
	
	private IcTask m_pTask;
	private bool m_isLastDialog;
	/// <summary>
	/// Without an NPC nothing is shown. Without a task the panel shows only the generic dialog and
	/// then closes after the last sentence. With a task, the task's active state chooses between
	/// the complete UI (type 2) and the accept UI (type 1). The chosen type is written to the UI
	/// data manager before SetTaskDialog runs.
	/// </summary>
	private void InitCurrentTask()
	{
		if(m_role == null){
			return;
		}

		ContinueTip = Language.Get("TextClickSreen");

		m_pTask = CGameWorld.GetUIManager().GetNpcTaskManage().GetShowTask(m_role);
		if (m_pTask == null)
		{
			isFromTask = false;
			TaskPanelEnable = false;
			m_oSprit = GetDialogText(CGameWorld.GetUIDataManager().m_strTaskDialog);
			ShowDialogText();
			return;
		}

		int iDoType = 1;
		isFromTask = true;
		if(CGameWorld.GetTaskManager().IsNowTask(m_pTask.m_id))
		{
			TaskState = Language.Get( "BtnClickComplete");
			BFinishEffectEnable = true;
			TaskFlag = "icon_027";
			iDoType = 2;
		}
		else
		{
			TaskState = Language.Get( "TextClickToGetTask");
			BFinishEffectEnable = false;
			TaskFlag = "icon_028";
			iDoType = 1;
		}

		CGameWorld.GetUIDataManager().m_iDoTaskId = m_pTask.m_id;
		CGameWorld.GetUIDataManager().m_iDoTaskType = iDoType;
		SetTaskDialog(iDoType);
	}
	
	/// <summary>
	/// The script runs with the task id and type already stored on the UI data manager.
	/// m_strTaskDialog is read only when ExecLuaFile returns true, so on failure the previous
	/// dialog stays.
	/// </summary>
	private void SetTaskDialog(int iDoType)
	{
		if(m_role == null || m_pTask == null){
			return;
		}
		
		if(IcLuaEngine.ExecLuaFile(String.Format("otherdata/attrres/task/info/dotype")))
		{
			m_oSprit = GetDialogText(CGameWorld.GetUIDataManager().m_strTaskDialog);
			ShowDialogText();
		}
	}

	/// <summary>
	/// Reuses the same script with type 3 to get the description. This overwrites m_iDoTaskType, so
	/// any later reader of that field sees 3 rather than the accept/complete type.
	/// </summary>
	private string GetTaskDesc()
	{
		string strDesc = string.Empty;
		
		if (m_pTask == null){
			return strDesc;
		}

		CGameWorld.GetUIDataManager().m_iDoTaskId = m_pTask.m_id;
		CGameWorld.GetUIDataManager().m_iDoTaskType = 3;
		if(IcLuaEngine.ExecLuaFile(String.Format("otherdata/attrres/task/info/dotype")))
		{
			strDesc = CGameWorld.GetUIDataManager().m_strTaskDialog;
		}

		return strDesc;
	}
	
	/// <summary>
	/// Empty or null input yields null, and callers then treat the conversation as having no
	/// sentences. Example: "a;b;c" gives three sentences.
	/// </summary>
	private string[] GetDialogText(string dialog)
	{
		if (string.IsNullOrEmpty(dialog))
		{
			return null;
		}
		
		string[] strs = dialog.Split(';');
		
		return strs;
	}
	
	/// <summary>
	/// Worked example with three sentences: the opening shows sentence 0. Taps then show sentences
	/// 1 and 2, moving the cursor to 3. The next tap finds 3 == Length and ends the sequence. Once
	/// m_isLastDialog is set, further taps do nothing until InitRoleInfo resets it.
	/// </summary>
	public void TriggerNextSentence()
	{
		if (m_isLastDialog) return;

		if (m_oSprit != null)
		{
			if (m_index < m_oSprit.Length)
			{
				RoleDialog = m_oSprit[m_index];
				m_index++;
			}
			else
			{
				DialogContinueEnable = false;
				m_isLastDialog = true;
				// The task panel appears only when the dialog came from a task and this NPC is the
				// right one to accept or hand in that task. Otherwise the panel closes.
				if(!IsCurrentRoleTask() || !isFromTask)
				{
					ClosePanel(null);
					return;
				}
				InitTaskInfo();
			}
		}
		else
		{
			ClosePanel(null);
		}
	}
	
	[SerializeField]
	private UISprite m_dialogContinue;
	private bool DialogContinueEnable
	{
		set
		{
			if(m_dialogContinue != null){
				m_dialogContinue.enabled = value;
			}
		}
	}
	
	[SerializeField]
	private GameObject m_taskpanel;
	private bool TaskPanelEnable
	{
		set{
			if(m_taskpanel != null){
				m_taskpanel.SetActive(value);
			}
		}
	}
	
	private bool isFromTask = false;
	private void InitTaskInfo()
	{
		ContinueTip = Language.Get("TextClickTask");
		TaskPanelEnable = true;
		
		UpdateTaskInfo();
	}

	/// <summary>
	/// Returns true only if the NPC is the task's start NPC or end NPC for the current phyle. For
	/// an active task, the task manager must also report it finished for this NPC. For a task not
	/// yet taken, the NPC must be the start NPC.
	/// </summary>
	private bool IsCurrentRoleTask()
	{
		int iPhyle = CGameWorld.GetTaskManager().iPhyle;

		if(m_pTask != null && m_role != null)
		{
			if(m_pTask.GetStartNpc(iPhyle) != m_role.GetTypeId() && m_pTask.GetOverNpc(iPhyle) != m_role.GetTypeId())
				return false;

			if(CGameWorld.GetTaskManager().IsNowTask(m_pTask.m_id))
			{
				if(!CGameWorld.GetTaskManager().CheckFinished(m_pTask.m_id, m_role.GetTypeId()))
					return false;
			}
			else
			{
				if(m_pTask.GetStartNpc(iPhyle) != m_role.GetTypeId())
					return false;
			}

			return true;
		}
		return false;
	}
	
	[SerializeField]
	private UILabel m_taskDesc;
	private string TaskDesc
	{
		set{
			if(null != m_taskDesc)
			{
				m_taskDesc.text=value;
			}
		}
	}
	
	[SerializeField]
	private GameObject m_taskButton;
	
	[SerializeField]
	private GameObject m_awards;
	private GameObject m_templateSlot;
	/// <summary>
	/// The slot prefab is fetched once and cached. Old reward slots are deleted before the early
	/// return on a null task, so a stale task never leaves rewards behind.
	/// </summary>
	private void UpdateTaskInfo()
	{
		if(m_templateSlot == null)
		{
			m_templateSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		}

		if(m_awards==null || m_templateSlot == null){
			return;
		}
		
		CUtil.DeleteAllChildren(m_awards);

		if(m_pTask == null){
			return;
		}

		TaskDesc = GetTaskDesc();

		InitTaskButton();

		int awardCount = m_pTask.GetAwardCount();
		//Poisition
		int middleX = 0 * (awardCount - 1);

		List<IcSlot> addedSlots = new List<IcSlot>();
		// Creates one slot per award count, placing slot i at x = middleX + 90*i (for example, the
		// third slot sits at 180 when middleX is 0). Slots whose instance or IcSlot component is
		// missing are skipped, so addedSlots can be shorter than awardCount.
		for(int i=0;i<awardCount;i++){
			GameObject newAward=CUtil.AddChild(m_awards, m_templateSlot,false);
			if(null == newAward)
				continue;
			
			newAward.transform.localPosition=new Vector3(middleX + 90 * i, 0,0);
			newAward.transform.localScale = Vector3.one*0.9f;
			IcSlot itemInfo=newAward.GetComponent<IcSlot>();
			if(null == itemInfo)
				continue;

			itemInfo.SetNameLabelLockWidth(120,2);
			addedSlots.Add(itemInfo);
		}

		// Rewards fill slots in a fixed order: money, experience, the first item award, then the
		// class award. Each present reward takes the next slot only while the index is below
		// awardCount. Example: no money, 100 exp and one item put exp in slot 0 and the item in
		// slot 1.
		int slotIndex = -1;
		int iCoinCount = m_pTask.GetAwardMoney();
		if(iCoinCount > 0){
			slotIndex++;
			if(awardCount > slotIndex)
			{
				addedSlots[slotIndex].SetAwardSlot(EAwardType.eAward_Money,iCoinCount,true);

				string str=addedSlots[slotIndex].Name;
				addedSlots[slotIndex].Name=string.Format("[ffffff]{0}[-]",str);
			}
		}

		int iExp = m_pTask.GetAwardExp();
		if(iExp > 0){
			slotIndex++;
			if(awardCount > slotIndex)
			{
				addedSlots[slotIndex].SetAwardSlot(EAwardType.eAward_Exp,iExp,true);

				string str=addedSlots[slotIndex].Name;
				addedSlots[slotIndex].Name=string.Format("[ffffff]{0}[-]",str);
			}
		}

		// Only index 0 of the item award arrays is examined.
		for(int i=0;i<1;i++)
		{
			if(m_pTask.m_awardItemId[i] != 0 && m_pTask.m_awardItemCount[i] != 0)
			{
				slotIndex++;
				if(awardCount > slotIndex)
				{
					addedSlots[slotIndex].SetAwardSlot((EAwardType)m_pTask.m_awardItemId[i],m_pTask.m_awardItemCount[i],true);

					string str=addedSlots[slotIndex].Name;
					addedSlots[slotIndex].Name=string.Format("[ffffff]{0}[-]",str);
					addedSlots[slotIndex].IsEnable =  false;
				}
			}
		}

		//职业判断
		int iMetierIdx = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER)-1;		//职业顺序
		// The class attribute is 1-based. Values that map outside 0..3 fall back to index 0, so
		// class 2 uses index 1, and class 0 or 5 uses index 0.
		if (iMetierIdx < 0 || iMetierIdx >= 4)
		{
			iMetierIdx = 0;
		}

		if(m_pTask.m_iMetierAwardType[iMetierIdx] >0)
		{
			slotIndex++;
			if(awardCount > slotIndex)
			{
				addedSlots[slotIndex].SetAwardSlot((EAwardType)m_pTask.m_iMetierAwardType[iMetierIdx],m_pTask.m_iMetierAwardCount[iMetierIdx],true);

				string str=addedSlots[slotIndex].Name;
				addedSlots[slotIndex].Name=string.Format("[ffffff]{0}[-]",str);
				addedSlots[slotIndex].IsEnable = false;
			}
		}
	}

	private void InitTaskButton()
	{
		if (m_taskButton != null)
		{
			UIEventListener.Get(m_taskButton).onClick = this.TriggerTaskButton;
		}
	}

	/// <summary>
	/// Checks run in order and stop at the first failure. The level requirement is skipped for
	/// mysterious tasks. Task 901 also needs a free backpack slot, and from level 43 the first two
	/// Guan tasks must be finished (the third as well from level 55). The tip names the
	/// prerequisite task when it can be found.
	/// </summary>
	private void TriggerTaskButton(GameObject go)
	{
		if (m_pTask == null)
			return;

		int mainLevel=CGameWorld.MainRole().GetAttr((int)(ERoleAttr.ERA_LEVEL));
		if(!m_pTask.m_bMysteriousTask && mainLevel < m_pTask.m_level)
		{
			IcMessageQueue.PushMessage( Language.Get( "Tips_LvNotEnoughToGetTask"));
			return;
		}

		if (m_pTask.m_id == 901)
		{
			CIsContainer mainBackPack = CGameWorld.MainRole().GetBackPack();
			if(mainBackPack != null && mainBackPack.GetEmptyItemCount() <= 0)
			{
				IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
				return;
			}

			if(mainLevel >= 43)
			{
				if(!CGameWorld.GetTaskManager().IsFinishGuanTask(0))
				{
					int iBeforeTask = CGameWorld.GetTaskManager().m_iTaskGuan[0];
					IcTask pBeforeTask = CGameWorld.GetTaskManager().FindTask(iBeforeTask);
					string szTip = null;
					if(pBeforeTask != null){
						szTip = string.Format(Language.Get("Tips_FinishTaskFirst"),pBeforeTask.m_name);
					}
					IcMessageQueue.PushMessage(szTip);
					return;
				}

				if(!CGameWorld.GetTaskManager().IsFinishGuanTask(1))
				{
					int iBeforeTask = CGameWorld.GetTaskManager().m_iTaskGuan[1];
					IcTask pBeforeTask = CGameWorld.GetTaskManager().FindTask(iBeforeTask);
					string szTip = null;
					if(pBeforeTask != null){
						szTip = string.Format(Language.Get("Tips_FinishTaskFirst"),pBeforeTask.m_name);
					}
					IcMessageQueue.PushMessage( szTip);
					return;
				}

				if(mainLevel >= 55)
				{
					if(!CGameWorld.GetTaskManager().IsFinishGuanTask(2))
					{
						int iBeforeTask = CGameWorld.GetTaskManager().m_iTaskGuan[2];
						IcTask pBeforeTask = CGameWorld.GetTaskManager().FindTask(iBeforeTask);
						string szTip = null;
						if(pBeforeTask != null){
							szTip = string.Format(Language.Get("Tips_FinishTaskFirst"),pBeforeTask.m_name);
						}
						IcMessageQueue.PushMessage( szTip);
						return;
					}
				}
			}
		}

		if (m_pTask.m_id == 28 || m_pTask.m_id == 25)
		{
			if(IcCommonUIManager.Instance.CityHandUIManage != null)
			{
				IcCommonUIManager.Instance.CityHandUIManage.ClearNewItemList();
			}
		}

		// All checks passed, so the click is handed to the NPC task manager to accept or complete
		// the task.
		CGameWorld.GetUIManager().GetNpcTaskManage().ClickRoleByTask(m_role,m_pTask);
	}

	#endregion
	
	#region --------外部接口函数---------

	/// <summary>
	/// Hides the task panel and updates the role info.
	/// </summary>
	/// <param name='iTaskId'>
	/// I task identifier.
	/// </param>
	/// <param name='eState'>
	/// E state.
	/// </param>
	public void SetTaskPanelState(int iTaskId, ETaskState eState)
	{
		TaskPanelEnable = false;
		UpdateRoleInfo(iTaskId, eState);
	}

	
	/// <summary>
	/// Updates the role info.
	/// </summary>
	/// <param name='iTaskId'>
	/// I task identifier.
	/// </param>
	/// <param name='eState'>
	/// E state.
	/// </param>
	public void UpdateRoleInfo(int iTaskId, ETaskState eState)
	{
		// Ignores calls without a selected NPC or with an id outside 1..1024. m_pTask is cleared
		// first, so any branch that does not set it ends by closing the panel.
		if(m_role==null)
		{
			return;
		}
		
		// 检查参数范围
		if (iTaskId < 1 || iTaskId > 1024)
		{
			return;
		}
		
		int iPhyle = CGameWorld.GetTaskManager().iPhyle;

		m_pTask = null;

		if(eState == ETaskState.ETS_Receive)
		{
			// Only task slots 0 to 2 are looked up. Any other index leaves m_pTask null.
			int iIndex = (int)CGameWorld.GetTaskManager().GetTaskIndex(iTaskId);
			if(iIndex > -1 && iIndex < 3)
			{
				m_pTask = CGameWorld.GetTaskManager().m_nowTasks[iIndex];
			}

			if(iTaskId == 6)
			{
				ClosePanel(null);
				CGameWorld.MainRole().SetAutoFight(false);
				CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_UseSkillAttack);
			}

			if(iTaskId == 3 || iTaskId == 28)
			{
				if(IcCommonUIManager.Instance.CityHandUIManage != null)
				{
					IcCommonUIManager.Instance.CityHandUIManage.ClearNewItemList();
				}
			}
		}
		else if(eState == ETaskState.ETS_Finish)
		{
			if(iTaskId == 3)
			{	
				ClosePanel(null);
				CGameWorld.MainRole().SetAutoFight(false);
				CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_UseSkill);
				return;
			}
			else if(iTaskId == 25)
			{
				if(IcCommonUIManager.Instance.m_newItemList.Count >= 1)
				{
					ClosePanel(null);
					CGameWorld.MainRole().SetAutoFight(false);
					CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_QiangHua);
					return;
				}
			}
			else if(iTaskId == 28)
			{
				if(IcCommonUIManager.Instance.m_newItemList.Count >= 1)
				{
					ClosePanel(null);
					CGameWorld.MainRole().SetAutoFight(false);
					CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_XiShou);
					return;
				}
			}
			else if(iTaskId == 43)
			{
				ClosePanel(null);
				CGameWorld.MainRole().SetAutoFight(false);
				CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_Qianghua);
				return;
			}
			else if(iTaskId == 67)
			{
				ClosePanel(null);
				CGameWorld.MainRole().SetAutoFight(false);
				CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_QianghuaAgain);
				return;
			}
			else if(iTaskId == 40)
			{
				if(CGameWorld.MainRole().m_iGuildId <= 0)
				{
					if(IcCommonUIManager.Instance.CityHandUIManage != null)
					{
						IcCommonUIManager.Instance.CityHandUIManage.ClearNewItemList();
					}
					ClosePanel(null);
					CGameWorld.MainRole().SetAutoFight(false);
					CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_AddGuild);
					return;
				}
			}
			else if(iTaskId == 75)
			{
				if(IcCommonUIManager.Instance.CityHandUIManage != null)
				{
					IcCommonUIManager.Instance.CityHandUIManage.ClearNewItemList();
				}
				ClosePanel(null);
				CGameWorld.MainRole().SetAutoFight(false);
				CGameWorld.GetGuideManager().SetLaterGuide(NewGuideModule.EGM_Active);
				return;
			}
			else if(CGameWorld.GetTaskManager().IsGuanTask(iTaskId))
			{
				ClosePanel(null);
				IcCommonUIManager.Instance.OpenWindow("UiShowBossTaskPlane",false,true);
				return;
			}
			else
			{
				m_pTask = CGameWorld.GetUIManager().GetNpcTaskManage().GetShowTask(m_role);
			}
		}

		if(m_pTask == null)
		{
			ClosePanel(null);
			return;
		}

		// Each flag is consumed (reset to false) here, so one task event triggers at most one of
		// these branches.
		if(IcCommonUIManager.Instance.TaskFinished)
		{
			IcCommonUIManager.Instance.TaskFinished = false;
			int iLevel = CGameWorld.MainRole().GetLevel();
			
			if(iLevel >= m_pTask.m_level)
			{
				// If this NPC gives the next task, the conversation restarts. Otherwise the panel
				// closes and the player is sent toward the task's NPC, unless the task has an end
				// demo.
				if(m_role.GetTypeId() == m_pTask.GetStartNpc(iPhyle))
				{
					if(null==m_taskButton)
						return;
					InitRoleInfo();
				}
				else
				{
					ClosePanel(null);
					if(m_pTask.m_iEndDemoId < 1)
						CGameWorld.GetTaskManager().GoToNpc((int)m_pTask.GetTaskIndex());
				}
			}
			else
			{
				ClosePanel(null);
			}
		}
		else if(IcCommonUIManager.Instance.TaskStarted)
		{
			IcCommonUIManager.Instance.TaskStarted = false;
			// If this NPC receives the task and it is already complete, the conversation restarts.
			// Otherwise task 901 opens its own panel and stores the coin type once the paoshang
			// check passes. Other tasks route to their NPC unless they have a begin demo.
			if((m_role.GetTypeId() == m_pTask.GetOverNpc(iPhyle)) && (m_pTask.CheckFinished(1)))
			{
				InitRoleInfo();
			}
			else
			{
				ClosePanel(null);
				if(m_pTask.m_id == 901)
				{
					int paoShangCoinType = 0;
					if(!CGameWorld.GetTaskManager().IsPaoShangTask(out paoShangCoinType))
					{
						IcMessageQueue.PushMessage(Language.Get("Tips_LuaUI_1"));

						return;
					}
					IcCommonUIManager.Instance.OpenWindow("paoshangpanel",false,true);
					CGameWorld.GetItemManager().m_iPaoShangCoinType = paoShangCoinType;
				}
				else if(m_pTask.m_iBeginDemoId < 1)
					CGameWorld.GetTaskManager().GoToNpc((int)m_pTask.GetTaskIndex());
			}
		}
	}
	
	/// <summary>
	/// Resets the sentence cursor and end flag so a new conversation can play in the same open
	/// panel.
	/// </summary>
	private void InitRoleInfo(){
		m_index = 1;
		m_oSprit = null;
		m_isLastDialog = false;
		isFromTask = false;
		InitCurrentTask();
	}

	#endregion
	
	#region-----------UI----------
	
	[SerializeField]
	private IcModelView m_modeView;
	
	private IcRoleShow m_roleShow;
	private void SetModeView(){

		ClearRoleShow();
	}
	
	/// <summary>
	/// If a model for the same role is already shown, it returns early so the model is not rebuilt
	/// on every sentence. Otherwise it destroys the old model before creating the new one, so only
	/// one model is alive at a time.
	/// </summary>
	private void CreateRoleShow(IcRole role)
	{
		if(m_modeView==null || role==null){
			return;
		}

		if(m_roleShow!=null && m_roleShow.GetReferenceRole()==role){
			return;
		}

		ClearRoleShow();
		
		m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
		m_modeView.RefreshView(m_roleShow);
		m_modeView.m_initRotation = -30.0f;
		if(m_roleShow!=null)
			m_roleShow.CreateRole();

		NpcName = role.GetName()+":";
	}
	
	
	private void ClearRoleShow(){
		if(m_roleShow!=null){
			CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
			m_roleShow=null;
		}
	}
	
	[SerializeField]
	private GameObject m_closeButton;
	private void InitCloseButton()
	{
		if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick = this.ClosePanel;
		}
	}
	
	/// <summary>
	/// Closing goes through the window manager, which deletes the panel object. OnDestroy then
	/// releases the model.
	/// </summary>
	private void ClosePanel(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("taskdialogpanel",true);
	}
	
	#endregion
}
