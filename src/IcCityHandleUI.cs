/*
 * Drives the main-city HUD layer: red-dot prompts, a row of six dynamic notice buttons, a popup
 * offering newly obtained better equipment, a treasure-map panel with a three-second progress bar,
 * and a banner shown when entering a map whose phyle value is 0. Prompt flags are computed from
 * role, backpack, activity and welfare data, stored per Prompt index, and pushed to whatever
 * handlers other UI has subscribed for that index. Awake registers the component on
 * IcCommonUIManager so other code can call into it. Update runs once-per-second checks and the
 * progress bar. LookAllHongdian, called from outside, paces the heavier welfare, mail and switch
 * refreshes by counting its own calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcCityHandleUI : MonoBehaviour
{
	private const int PROMPT_MAX = 11;

	/// <summary>
	/// Slot indices for m_dynamicButtons; the methods below index the array with the matching
	/// literals 0 to 5 rather than with these names.
	/// </summary>
	private const int FRIEND_DYNAMIC_BUTTON = 0;

	private const int ACTIVE_JOINBTN = 1;

	private const int MAIL_DYNAMIC_BUTTON = 2;

	private const int CALL_FRIEND = 3;

	private const int COUNTRY_SIGN = 4;

	private const int SHIJIE_DATI = 5;

	private const int CITY_DYNAMIC_BUTTON = 6;

	private const int EV_HOME_PT_DIY_ROUND = 20;

	/// <summary>
	/// Matches the one-second period that InitGradeGuild passes to IcRegulator.
	/// </summary>
	private const float m_gradeGuildTime = 1f;

	private bool m_bShowClose;

	/// <summary>
	/// Accumulates Time.deltaTime in Update and is reset to 0 once it passes one second, gating the
	/// once-per-second work.
	/// </summary>
	private float m_iTime;

	/// <summary>
	/// Elapsed seconds of the treasure-map progress bar, from 0 up to 3, reset to 0 when the bar
	/// completes.
	/// </summary>
	private float m_iTaskTime;

	/// <summary>
	/// Call counter for LookAllHongdian; it counts 1 to 30, and the 31st call resets it to 0.
	/// </summary>
	private int m_iLookTime;

	/// <summary>
	/// Map coordinates of the state signal chosen in DynamicBtnClick case 4, later passed to
	/// SendChaXunMail by TheStateSignal.
	/// </summary>
	private int m_ix;

	private int m_iy;

	/// <summary>
	/// When true, ShowSwitchPromt treats the weapon-growth check as false and does not call
	/// ShowCzExpPromt, so promt_qianghua keeps its previous value.
	/// </summary>
	public static bool bNotShowQianghua;

	/// <summary>
	/// One multicast delegate per Prompt value, null until a handler is added; indexed by the int
	/// value of the Prompt enum.
	/// </summary>
	private IcCityHandleUI.ShowPrompt[] m_ShowPrompt = new IcCityHandleUI.ShowPrompt[(int)Prompt.Prompt_Max];

	/// <summary>
	/// Last visibility set for each Prompt, kept even with no subscriber so ResetPromptShow can
	/// replay it to handlers added later.
	/// </summary>
	private bool[] m_PromptStatus = new bool[(int)Prompt.Prompt_Max];

	/// <summary>
	/// One-shot flag: the activity prompt is recomputed only while this is true, and ActivePromt or
	/// the once-per-second branch of Update clears it. Starting as true makes the first such pass
	/// compute the prompt.
	/// </summary>
	public bool BneedShowPromt = true;

	/// <summary>
	/// Invitation currently shown in the message box; ClickFeiOk and ClickFeiFalse answer it, and
	/// getback removes it from the shared list.
	/// </summary>
	private strFeiFriendInfo m_Feimsg;

	/// <summary>
	/// Friend request currently shown in the message box, set by HandleDynamicEvent and answered by
	/// ClickOk or ClickNo.
	/// </summary>
	private strFriendMsg m_msg;

	/// <summary>
	/// Six notice buttons: 0 friend request, 1 active join, 2 mail, 3 invitation, 4 state signal, 5
	/// world answer.
	/// </summary>
	[SerializeField]
	private GameObject[] m_dynamicButtons = new GameObject[6];

	private IcDynamicMenu m_shrinkMenu;

	[SerializeField]
	private UISprite m_huoyueTip;

	[SerializeField]
	private UISprite m_fuLiTip;

	[SerializeField]
	private UISprite m_onlineTip;

	[SerializeField]
	private UISprite m_opActivityTip;

	[SerializeField]
	private UISprite m_guildTip;

	/// <summary>
	/// Created in InitGradeGuild; whenever it reports IsReady, Update calls SetGradeGuild.
	/// </summary>
	private IcRegulator m_unloadUnusedGuild;

	[SerializeField]
	private IcGradeGuildUI m_guildUI;

	[SerializeField]
	private GameObject m_newItem;

	[SerializeField]
	private GameObject m_newItemParent;

	[SerializeField]
	private UILabel m_newItemName;

	[SerializeField]
	private GameObject m_GetBtn;

	[SerializeField]
	private GameObject m_zhanliObj;

	[SerializeField]
	private GameObject m_NewItemBg;

	[SerializeField]
	private UILabel m_TishiLab;

	[SerializeField]
	private UILabel m_zhanlilab;

	public int skillid;

	/// <summary>
	/// Item shown in the new-item popup; it is non-null together with m_newRole while the popup is
	/// visible.
	/// </summary>
	private CIsObject m_newObject;

	/// <summary>
	/// Dynamic event kind recorded by HandleDynamicEvent; ClickOk acts only when it is 0.
	/// </summary>
	private int m_index = -1;

	/// <summary>
	/// Role that the new item would be equipped on. It is set only when the item compares as better
	/// than the equipped piece, and null means the item is not offered.
	/// </summary>
	private IcRole m_newRole;

	/// <summary>
	/// Slot prefab, fetched lazily by UpdateCheckNewItem and reused for every popup.
	/// </summary>
	private GameObject m_templateSlot;

	[SerializeField]
	private GameObject m_newItemClose;

	/// <summary>
	/// Main role backpack, cached on first successful lookup in UpdateCheckNewItem.
	/// </summary>
	private CIsContainer m_pContainer;

	[SerializeField]
	private GameObject m_cangbaotu;

	[SerializeField]
	private GameObject m_cangbaotuParent;

	[SerializeField]
	private UILabel m_cangbaotuName;

	/// <summary>
	/// Treasure map shown in the panel slot, copied from IcCommonUIManager.m_cangBaoTuObj when the
	/// role is within range of its spot.
	/// </summary>
	private CIsObject mCanbaoject;

	[SerializeField]
	private GameObject m_m_cangbaotuClose;

	[SerializeField]
	private GameObject m_CangbaotuPro;

	[SerializeField]
	private UISlider m_CangbaotuSli;

	[SerializeField]
	private UILabel m_SprName;

	[SerializeField]
	private GameObject m_usebtn;

	/// <summary>
	/// True while the treasure-map progress bar is running; it also keeps LookAllHongdian from
	/// re-checking position meanwhile.
	/// </summary>
	private bool m_StartSli;

	/// <summary>
	/// State signals kept by AddTssList so that each id appears once, with the newest entry at the
	/// end.
	/// </summary>
	public List<TheStateSignalBall> TheStateSignalList = new List<TheStateSignalBall>();

	[SerializeField]
	private GameObject m_ChongTuWenzi;

	[SerializeField]
	private GameObject m_ChongTuKuang;

	/// <summary>
	/// Phyle of the last map seen by ChongTu, so a move from a nonzero-phyle map onto a phyle-0 map
	/// can be detected.
	/// </summary>
	private int m_iPhyle;

	public delegate void ShowPrompt(bool b);

	/// <summary>
	/// Adds a handler to a prompt slot without invoking it; call ResetPromptShow afterwards to push
	/// the stored state. An index outside the Prompt range throws IndexOutOfRangeException.
	/// </summary>
	public void AddPromptUiBtn(IcCityHandleUI.ShowPrompt pUi, int iIndex)
	{
		if (pUi != null)
		{
			m_ShowPrompt[iIndex] += pUi;
		}
	}

	/// <summary>
	/// Removing a handler that is not in the slot leaves the delegate unchanged.
	/// </summary>
	public void RemovePromptUiBtn(IcCityHandleUI.ShowPrompt pUi, int iIndex)
	{
		if (pUi != null)
		{
			m_ShowPrompt[iIndex] -= pUi;
		}
	}

	/// <summary>
	/// Stores the flag first and then notifies subscribers, so GetPromptStatus reflects the value
	/// even when nobody listens.
	/// </summary>
	public void SetPromptStatus(Prompt pTemp, bool bIsShow)
	{
		int index = (int)pTemp;
		m_PromptStatus[index] = bIsShow;
		if (m_ShowPrompt[index] != null)
		{
			m_ShowPrompt[index](bIsShow);
		}
	}

	/// <summary>
	/// Returns the last value stored by SetPromptStatus, false for a prompt never set.
	/// </summary>
	public bool GetPromptStatus(Prompt pTemp)
	{
		int index = (int)pTemp;
		return m_PromptStatus[index];
	}

	/// <summary>
	/// Replays every stored flag to its subscribers without recomputing anything.
	/// </summary>
	public void ResetPromptShow()
	{
		int promptCount = (int)Prompt.Prompt_Max;
		bool arg = false;
		for (int i = 0; i < promptCount; i++)
		{
			arg = m_PromptStatus[i];
			if (m_ShowPrompt[i] != null)
			{
				m_ShowPrompt[i](arg);
			}
		}
	}

	public void ResetPromptShow(Prompt pTemp)
	{
		int index = (int)pTemp;
		bool arg = m_PromptStatus[index];
		if (m_ShowPrompt[index] != null)
		{
			m_ShowPrompt[index](arg);
		}
	}

	/// <summary>
	/// ActivePromt only recomputes while BneedShowPromt is set, so this may refresh just the switch
	/// and welfare prompts.
	/// </summary>
	public void ResetAllPrompt()
	{
		ActivePromt();
		ShowSwitchPromt();
		WelfarePromt();
	}

	public void PromptLvPackage()
	{
	}

	public void PromptTask()
	{
	}

	public void ActivePromt()
	{
		if (BneedShowPromt)
		{
			bool bIsShow = BshowActivePromt();
			SetPromptStatus(Prompt.Prompt_Huodong, bIsShow);
			BneedShowPromt = false;
		}
	}

	/// <summary>
	/// Combines weapon growth, servant and achievement checks; each sub-call also sets its own
	/// prompt flags as a side effect. A positive result is shown only when MainCityManage exists
	/// and m_bMainClick is false, otherwise Prompt_Switch keeps its old value; a negative result
	/// clears it whenever MainCityManage exists.
	/// </summary>
	public void ShowSwitchPromt()
	{
		bool bQianghua = false;
		if (bNotShowQianghua)
		{
			bQianghua = false;
		}
		else
		{
			bQianghua = ShowCzExpPromt();
		}
		bool bServantBig = ShowServantBigPromt();
		bool bIsShow = AchievementPromt();
		bool bIsShow2 = false;
		if (bQianghua || bServantBig || bIsShow)
		{
			bIsShow2 = true;
		}
		if (bIsShow2)
		{
			if (IcCommonUIManager.Instance.MainCityManage != null && !IcCommonUIManager.Instance.MainCityManage.m_bMainClick)
			{
				SetPromptStatus(Prompt.Prompt_Switch, bIsShow2);
			}
		}
		else
		{
			// Both paths check MainCityManage for null before using it.
			if (IcCommonUIManager.Instance.MainCityManage == null)
			{
				return;
			}
			SetPromptStatus(Prompt.Prompt_Switch, false);
		}
	}

	/// <summary>
	/// When the main menu is not clicked, the switch prompt is recomputed; otherwise it is hidden.
	/// </summary>
	public void ClickSwitch()
	{
		if (!IcCommonUIManager.Instance.MainCityManage.m_bMainClick)
		{
			ShowSwitchPromt();
		}
		else
		{
			// m_bMainClick is true on this branch, so the written value is false.
			SetPromptStatus(Prompt.Prompt_Switch, !IcCommonUIManager.Instance.MainCityManage.m_bMainClick);
		}
	}

	/// <summary>
	/// Sets the servant experience and equipment sub-prompts, then raises promt_ServantBig if any
	/// of the four servant checks holds; the growth and star checks have no sub-prompt of their own
	/// here.
	/// </summary>
	public bool ShowServantBigPromt()
	{
		bool bServantExp = BShowServantExpPromt();
		SetPromptStatus(Prompt.promt_ServantExp, bServantExp);
		bool bFitEquip = BHaveFitEquip();
		SetPromptStatus(Prompt.promt_ServantEquip, bFitEquip);
		bool bCzQianghua = BservantCzQiangahua();
		bool bLvlUp = bServantLvlUp();
		bool bIsShow = false;
		if (bServantExp || bFitEquip || bCzQianghua || bLvlUp)
		{
			bIsShow = true;
		}
		SetPromptStatus(Prompt.promt_ServantBig, bIsShow);
		return bIsShow;
	}

	/// <summary>
	/// True only when some fight servant is below the role level and the backpack holds at least
	/// one of the six items checked below.
	/// </summary>
	private bool BShowServantExpPromt()
	{
		if (!ServantsLVl())
		{
			return false;
		}
		// i runs 0 to 5, so the item ids checked are 22001 through 22006.
		for (int i = 0; i < 6; i++)
		{
			int itemId = 22001 + i;
			int count = CGameWorld.MainRole().GetBackPack().Count(itemId);
			if (count > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when any fight servant's attribute 22 is below the main role's level; false for a null
	/// or empty servant list.
	/// </summary>
	private bool ServantsLVl()
	{
		List<IcRole> fightServants = CGameWorld.MainRole().m_fightServants;
		if (fightServants == null)
		{
			return false;
		}
		if (fightServants.Count <= 0)
		{
			return false;
		}
		int level = CGameWorld.MainRole().GetLevel();
		for (int i = 0; i < fightServants.Count; i++)
		{
			int attr = fightServants[i].GetAttr(22);
			if (attr < level)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True as soon as the backpack reports a suitable object for any non-null fight servant.
	/// </summary>
	private bool BHaveFitEquip()
	{
		List<IcRole> fightServants = CGameWorld.MainRole().m_fightServants;
		if (fightServants == null)
		{
			return false;
		}
		if (fightServants.Count <= 0)
		{
			return false;
		}
		CIsContainer backPack = CGameWorld.MainRole().GetBackPack();
		if (backPack == null)
		{
			return false;
		}
		for (int i = 0; i < fightServants.Count; i++)
		{
			IcRole icRole = fightServants[i];
			if (icRole == null)
			{
				continue;
			}
			bool goodObj = backPack.GetGoodObj(icRole);
			if (goodObj)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same weapon-growth test as BshowCzExpPromt, applied to each fight servant's weapon; the
	/// first servant that qualifies returns true.
	/// </summary>
	private bool BservantCzQiangahua()
	{
		List<IcRole> fightServants = CGameWorld.MainRole().m_fightServants;
		if (fightServants == null)
		{
			return false;
		}
		if (fightServants.Count <= 0)
		{
			return false;
		}
		for (int i = 0; i < fightServants.Count; i++)
		{
			IcRole icRole = fightServants[i];
			if (icRole != null)
			{
				CIsEquipmentBox equipBox = icRole.GetEquipBox();
				if (!(equipBox == null))
				{
					CIsObject cIsObject = equipBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
					if (cIsObject == null)
					{
						continue;
					}
					// Only weapons whose attribute 2 equals 6 take part in this check.
					int attr = cIsObject.m_oData.GetAttr(2);
					if (attr != 6)
					{
						continue;
					}
					int attr2 = cIsObject.m_oData.GetAttr(1);
					// Attribute 1 indexes g_iChengZhangExp, so it is range-checked against 0 to 19
					// first. For example, attribute 1 of 3 with table entry 500 and attribute 5 of
					// 520 gives true.
					if (attr2 >= 0 && attr2 < 20)
					{
						int attr3 = cIsObject.m_oData.GetAttr(5);
						int needExp = CGameWorld.GetItemManager().g_iChengZhangExp[attr2];
						if (attr3 >= needExp)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks the given role, or the first fight servant when none is passed. It is false once
	/// attribute 43 reaches 7, or when the owned count of item 20014 is below the number the role
	/// manager requires. For example, attribute 43 of 4 with 30 owned and 40 needed gives false.
	/// </summary>
	public bool bServantLvlUp(IcRole role = null)
	{
		IcRole icRole = null;
		if (role == null)
		{
			List<IcRole> fightServants = CGameWorld.MainRole().m_fightServants;
			if (fightServants == null)
			{
				return false;
			}
			if (fightServants.Count <= 0)
			{
				return false;
			}
			icRole = fightServants[0];
		}
		else
		{
			icRole = role;
		}
		if (icRole == null)
		{
			return false;
		}
		int debrisItemId = 0;
		int attr = icRole.GetAttr(43);
		debrisItemId = 20014;
		if (attr >= 7)
		{
			return false;
		}
		if (CGameWorld.GetRoleManager().HaveNumByStar(debrisItemId) < CGameWorld.GetRoleManager().GetNeedDebrisNumByStar(icRole))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Stores the main role's weapon-growth result in promt_qianghua and returns it.
	/// </summary>
	public bool ShowCzExpPromt()
	{
		bool bShow = BshowCzExpPromt();
		SetPromptStatus(Prompt.promt_qianghua, bShow);
		return bShow;
	}

	/// <summary>
	/// True when the main role's weapon has attribute 2 equal to 6, a level (attribute 1) from 0 to
	/// 19, and accumulated value (attribute 5) at least the g_iChengZhangExp entry for that level.
	/// </summary>
	private bool BshowCzExpPromt()
	{
		IcRole icRole = CGameWorld.MainRole();
		if (icRole == null)
		{
			return false;
		}
		CIsEquipmentBox equipBox = icRole.GetEquipBox();
		if (equipBox == null)
		{
			return false;
		}
		CIsObject cIsObject = equipBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
		if (cIsObject == null)
		{
			return false;
		}
		if (cIsObject.m_oData.GetAttr(2) != 6)
		{
			return false;
		}
		int attr = cIsObject.m_oData.GetAttr(1);
		if (attr < 0 || attr >= 20)
		{
			return false;
		}
		int attr2 = cIsObject.m_oData.GetAttr(5);
		int needExp = CGameWorld.GetItemManager().g_iChengZhangExp[attr];
		if (attr2 >= needExp)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Loads the exchange skill-book data and returns false on every call; BshowActivePromt calls
	/// it for the load before asking IsCHangeBook.
	/// </summary>
	private bool IsChangeBook()
	{
		CGameWorld.GetActiveDataManage().LoadstExChangeSkillBook();
		return false;
	}

	/// <summary>
	/// Returns false below role level 29. Otherwise it walks activity slots 0 to 19, skipping any
	/// whose info lookup fails or whose opening level is above the role's, and returns true at the
	/// first slot with something to do.
	/// </summary>
	private bool BshowActivePromt()
	{
		int count = 0;
		int attr = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
		if (attr < 29)
		{
			return false;
		}
		for (int i = 0; i < 20; i++)
		{
			IcActiiveDateManage.CActiveInfodata cActiiveInfodata = CGameWorld.GetActiveDataManage().FindActiveInfoByActiveId(9);
			if (cActiiveInfodata == null)
			{
				continue;
			}
			if (cActiiveInfodata.m_iOpenLvl > attr)
			{
				continue;
			}
			// Slots 9, 11, 16 and 17 read the EVENT_MONSTER counters 2, 0, 3 and 4 respectively;
			// any count above zero raises the prompt.
			if (i == 9)
			{
				count = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 2);
				if (count > 0)
				{
					return true;
				}
			}
			else if (i == 11)
			{
				count = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 0);
				if (count > 0)
				{
					return true;
				}
			}
			else if (i == 16)
			{
				count = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 3);
				if (count > 0)
				{
					return true;
				}
			}
			else if (i == 17)
			{
				count = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 4);
				if (count > 0)
				{
					return true;
				}
			}
			else if (i == 12)
			{
				IsChangeBook();
				count = CGameWorld.MainRole().GetBackPack().Count(22503);
				bool bCanChange = CGameWorld.GetActiveDataManage().IsCHangeBook(count);
				if (bCanChange)
				{
					return true;
				}
			}
			else if (i == 27)
			{
				count = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 8);
				if (count > 0)
				{
					return true;
				}
			}
			else
			{
				// Slots 6, 18 and 19 find the task by the activity's m_iGetnpcId and read the
				// operate counter at the task's m_iDayIndex minus one; a day index of 3 reads slot
				// 2.
				if (i != 6 && i != 18 && i != 19)
				{
					continue;
				}
				int iGetnpcId = cActiiveInfodata.m_iGetnpcId;
				IcTask icTask = CGameWorld.GetTaskManager().FindTask(iGetnpcId);
				if (icTask != null)
				{
					int dayIndex = icTask.m_iDayIndex - 1;
					int doEven = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_OPERATE, dayIndex);
					if (doEven > 0)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Recomputes the welfare check and stores it in Prompt_Welfare.
	/// </summary>
	public void WelfarePromt()
	{
		bool bIsShow = BshowWelfarePromt();
		SetPromptStatus(Prompt.Prompt_Welfare, bIsShow);
	}

	/// <summary>
	/// The loop only acts on indices 0, 1, 5, 6 and 9 and returns true at the first claimable
	/// reward. A null day-award or level-award list returns false at once, so the checks after it
	/// do not run.
	/// </summary>
	private bool BshowWelfarePromt()
	{
		for (int i = 0; i <= 9; i++)
		{
			if (i == 0)
			{
				bool bClaimable = false;
				int saveAttr = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_LOGDAY_COUNT);
				// Only the last two decimal digits of the saved value are used: 1207 gives 7, so
				// entries 0 to 6 count as reached, and entry j is checked as day j+1.
				int awardDays = saveAttr % 100;
				stDayAward[] pDayAwardList = CGameWorld.GetItemManager().m_pDayAwardList;
				if (pDayAwardList == null)
				{
					return false;
				}
				for (int j = 0; j < pDayAwardList.Length; j++)
				{
					if (j < awardDays)
					{
						bClaimable = true;
					}
					else
					{
						bClaimable = false;
					}
					if (bClaimable && !CGameWorld.MainRole().IsDayAward(j + 1))
					{
						return true;
					}
				}
			}
			if (i == 1)
			{
				bool bReached = false;
				int attr = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
				stLevelAward[] pLvlAwardList = CGameWorld.GetItemManager().m_pLvlAwardList;
				if (pLvlAwardList == null)
				{
					return false;
				}
				// An entry counts as reached when its m_iNeedLvl is at or below the role level;
				// IsLevelAward is asked with the 0-based index k.
				for (int k = 0; k < pLvlAwardList.Length; k++)
				{
					if (pLvlAwardList[k].m_iNeedLvl <= attr)
					{
						bReached = true;
					}
					else
					{
						bReached = false;
					}
					if (bReached && !CGameWorld.MainRole().IsLevelAward(k))
					{
						return true;
					}
				}
			}
			// List 0 entries count once m_isDaCheng is set and reward A is unclaimed. List 1
			// entries count only for a role invited by promotion that has reached the entry's
			// m_level with reward B unclaimed.
			if (i == 9)
			{
				for (int l = 0; l < 2; l++)
				{
					int extensionCount = CGameWorld.GetItemManager().GetExtensionCount(l);
					for (int m = 0; m < extensionCount; m++)
					{
						@extension extensionList = CGameWorld.GetItemManager().GetExtensionList(l, m);
						if (extensionList == null)
						{
							continue;
						}
						if (l == 0)
						{
							if (extensionList.m_isDaCheng)
							{
								bool bClaimedA = CGameWorld.MainRole().IsInviteAwardaA(m);
								if (!bClaimedA)
								{
									return true;
								}
							}
						}
						else if (CGameWorld.MainRole().m_bInvitedByPromotion)
						{
							bool bClaimedB = CGameWorld.MainRole().IsInviteAwardaB(m);
							if (!bClaimedB && CGameWorld.MainRole().GetLevel() >= extensionList.m_level)
							{
								return true;
							}
						}
					}
				}
			}
			// Growth plan rewards are checked only when the saved growth attribute is positive;
			// entry n is claimable when its first iAwardId value is at or below the role level and
			// it is not yet taken.
			if (i == 5)
			{
				int saveAttr2 = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_GROW_AWARD);
				if (saveAttr2 > 0)
				{
					for (int n = 0; n < CGameWorld.GetItemManager().m_growthPlanDataList.Count; n++)
					{
						if (CGameWorld.GetItemManager().m_growthPlanDataList[n].iAwardId[0] <= CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) && !CGameWorld.MainRole().IsGrowthPlanning(n))
						{
							return true;
						}
					}
				}
			}
			else if (i == 6)
			{
				long saveAttr3 = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_MONTH_TIME);
				if (CGameWorld.GetApp().serverTime <= saveAttr3)
				{
					int doEven = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_YULE, 1);
					if (doEven == 1)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the achievement and transform flags, then raises promt_Role when either holds, and
	/// returns that combined value.
	/// </summary>
	public bool AchievementPromt()
	{
		bool bIsShow = BshowAchievementPromt();
		SetPromptStatus(Prompt.promt_CjBtn, bIsShow);
		bool bIsShow2 = bCanTransform();
		SetPromptStatus(Prompt.Prompt_Transform, bIsShow2);
		bool bIsShow3 = false;
		if (bIsShow || bIsShow2)
		{
			bIsShow3 = true;
		}
		SetPromptStatus(Prompt.promt_Role, bIsShow3);
		return bIsShow3;
	}

	/// <summary>
	/// Forces both flags on without running any checks.
	/// </summary>
	public void ShowAchievementpromt()
	{
		SetPromptStatus(Prompt.promt_Role, true);
		SetPromptStatus(Prompt.promt_CjBtn, true);
	}

	/// <summary>
	/// True when any achievement is still in state 0 and its finished count has reached the target
	/// count; keys with missing info or definition are skipped.
	/// </summary>
	private bool BshowAchievementPromt()
	{
		foreach (int key in CGameWorld.GetHuoYueData().m_GetAchievementDic.Keys)
		{
			stGetAchievementInfo stGetAchievementInfo = CGameWorld.GetHuoYueData().FindGetAchievement(key);
			stAchievementInfo stAchievementInfo = CGameWorld.GetHuoYueData().FindAchievement(key);
			if (stGetAchievementInfo == null || stAchievementInfo == null)
			{
				continue;
			}
			if (stGetAchievementInfo.m_istate == 0 && stGetAchievementInfo.m_iFinishedNum >= stAchievementInfo.m_iTimeNum)
			{
				return true;
			}
		}
		return false;
	}

	public void TransforPromt()
	{
		bool bIsShow = BshowWelfarePromt();
		SetPromptStatus(Prompt.Prompt_Transform, bIsShow);
	}

	/// <summary>
	/// Main-role version of the star check: false once attribute 43 reaches 6, or when the owned
	/// count of item 20015 is below what the role manager requires.
	/// </summary>
	private bool bCanTransform()
	{
		IcRole icRole = CGameWorld.MainRole();
		if (icRole == null)
		{
			return false;
		}
		int debrisItemId = 0;
		int attr = icRole.GetAttr(43);
		debrisItemId = 20015;
		if (attr >= 6)
		{
			return false;
		}
		if (CGameWorld.GetRoleManager().HaveNumByStar(debrisItemId) < CGameWorld.GetRoleManager().GetNeedDebrisNumByStar(icRole))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Registering in Awake lets other code reach this component through IcCommonUIManager before
	/// Start runs.
	/// </summary>
	private void Awake()
	{
		IcCommonUIManager.Instance.CityHandUIManage = this;
	}

	/// <summary>
	/// Unity calls OnEnable before Start, so the buttons shown by the first OnCityHandleEnable are
	/// hidden again by CloseBtn at the end; later enables are not followed by Start.
	/// </summary>
	private void Start()
	{
		m_NewItemBg.transform.FindChild("Zhuangbei").GetComponent<UILabel>().text = Language.Get("TextClickToUse");
		InitDynamicButtons();
		InitCangBaoBtn();
		InitGradeGuild();
		InitNewItemObj();
		InitLanguage();
		CloseBtn();
	}

	private void InitLanguage()
	{
		m_usebtn.GetComponent<UILabel>().text = Language.Get("TextClickToUse");
		m_GetBtn.GetComponent<UILabel>().text = Language.Get("TextClickToUse");
	}

	private void OnEnable()
	{
		OnCityHandleEnable();
	}

	private void Update()
	{
		m_iTime += Time.deltaTime;
		if (m_StartSli)
		{
			m_iTaskTime += Time.deltaTime;
			// The slider shows the elapsed fraction of three seconds; after 1.5 s it reads 0.5.
			m_CangbaotuSli.value = m_iTaskTime / 3f;
			// On completion the bar is hidden and stopped before the map is used, and the timer is
			// reset for the next run.
			if (m_iTaskTime >= 3f)
			{
				m_CangbaotuPro.SetActive(value: false);
				m_StartSli = false;
				GetUseCangbaoTu();
				m_iTaskTime = 0f;
			}
		}
		// Resetting to 0 rather than subtracting one second drops the overshoot, so these checks
		// run at most once per Update past each second.
		if (m_iTime > 1f)
		{
			m_iTime = 0f;
			UpdateCheckNewItem();
			if (BneedShowPromt)
			{
				bool bIsShow = BshowActivePromt();
				SetPromptStatus(Prompt.Prompt_Huodong, bIsShow);
				BneedShowPromt = false;
			}
		}
		// SetGradeGuild runs whenever the regulator reports ready, independent of the one-second
		// timer above.
		if (m_unloadUnusedGuild != null && m_unloadUnusedGuild.IsReady())
		{
			SetGradeGuild();
		}
	}

	/// <summary>
	/// Each call re-checks treasure-map proximity unless the bar is running. Calls 5, 10, ... 30
	/// refresh welfare and request a mail check, call 30 also recomputes the switch prompt, and
	/// call 31 only resets the counter, so the cycle spans 31 calls.
	/// </summary>
	public void LookAllHongdian()
	{
		if (IcCommonUIManager.Instance.m_cangBaoTuObj != null && !m_StartSli)
		{
			CheckPosition();
		}
		m_iLookTime++;
		if (m_iLookTime <= 30)
		{
			if (m_iLookTime % 5 == 0)
			{
				WelfarePromt();
				CGameWorld.GetMailDataManage().SendCheckHaveMail();
			}
			if (m_iLookTime == 30)
			{
				ShowSwitchPromt();
			}
		}
		else
		{
			m_iLookTime = 0;
		}
	}

	/// <summary>
	/// Zeroing m_iOldCheckTime before SendCheckHaveMail lets the mail check go out right away, then
	/// the buttons are refreshed.
	/// </summary>
	public void OnCityHandleEnable()
	{
		CGameWorld.GetMailDataManage().m_iOldCheckTime = 0;
		CGameWorld.GetMailDataManage().SendCheckHaveMail();
		UpdateDynamicButton();
	}

	private void InitDynamicButtons()
	{
		for (int i = 0; i < 6; i++)
		{
			// The button's slot number is registered with the listener so DynamicBtnClick receives
			// it as index.
			UIEventListener.Get(m_dynamicButtons[i], i).onClickIndex += DynamicBtnClick;
		}
	}

	private void DynamicBtnClick(GameObject go, int index)
	{
		if (go == null || index < 0 || index > 6)
		{
			return;
		}
		switch (index)
		{
		case 0:
		{
			// Takes the top friend message of type 5, the same type that IsHasFriend tests.
			strFriendMsg friendTopMsg = CGameWorld.GetSocialityData().GetFriendTopMsg(5);
			if (friendTopMsg != null)
			{
				// HandleDynamicEvent records m_index and m_msg so that ClickOk and ClickNo know
				// which request to answer.
				string msg = HandleDynamicEvent(0, friendTopMsg);
				IcMessageBox.ShowMessage(msg, Language.Get("OK"), Language.Get("Cancel"), ClickOk, ClickNo);
			}
			break;
		}
		case 1:
			// Opens the panel only when it is not already open.
			if (IcCommonUIManager.Instance.ActiveJoinManage == null)
			{
				CGameWorld.GetUIManager().AddWindow("ActiveJoinPanel", 0f, false);
			}
			break;
		case 2:
			CGameWorld.GetMailDataManage().ShowMail();
			break;
		case 3:
			// The first pending invitation is shown and kept in m_Feimsg for the answer callbacks.
			if (CGameWorld.GetSocialityData().m_oFeiInfo.Count != 0)
			{
				m_Feimsg = CGameWorld.GetSocialityData().m_oFeiInfo[0];
				if (m_Feimsg != null)
				{
					string msg4 = string.Format(Language.Get("TextFrientInvite"), m_Feimsg.m_strName);
					IcMessageBox.ShowMessage(msg4, Language.Get("OK"), Language.Get("Cancel"), ClickFeiOk, ClickFeiFalse);
				}
			}
			break;
		case 4:
		{
			// The loop runs from the end to the start and overwrites on each match, so the message
			// and coordinates end up from the earliest entry with id above 10; with no such entry
			// the message is empty and the coordinates keep their old values.
			if (TheStateSignalList.Count < 1)
			{
				break;
			}
			string msg2 = string.Empty;
			for (int signalIndex = TheStateSignalList.Count - 1; signalIndex > -1; signalIndex--)
			{
				if (TheStateSignalList[signalIndex].m_id > 10)
				{
					msg2 = TheStateSignalList[signalIndex].m_describe;
					m_ix = TheStateSignalList[signalIndex].m_ix;
					m_iy = TheStateSignalList[signalIndex].m_iy;
				}
			}
			IcMessageBox.ShowMessage(msg2, Language.Get("OK"), Language.Get("Cancel"), TheStateSignal, TheStateSignalClose);
			break;
		}
		case 5:
			if (IcCommonUIManager.Instance.WorldAnswerManage != null)
			{
				IcCommonUIManager.Instance.WorldAnswerManage.ShowGaObj(true);
			}
			else
			{
				CGameWorld.GetUIManager().AddWindow("WorldAnswerPlane", 0f);
			}
			break;
		}
	}

	private bool IsHasFriend()
	{
		return CGameWorld.GetSocialityData().IsFriendMsgByType(5);
	}

	public void UpdateFriendButton()
	{
		if (m_dynamicButtons[0] != null)
		{
			if (IsHasFriend())
			{
				m_dynamicButtons[0].SetActive(value: true);
			}
			else
			{
				m_dynamicButtons[0].SetActive(value: false);
			}
		}
		Reposition();
	}

	/// <summary>
	/// Records index for any value from 0 to 5, but only index 0 stores the message and returns its
	/// text; every other case returns null.
	/// </summary>
	public string HandleDynamicEvent(int index, strFriendMsg msg)
	{
		if (index < 0 || index >= 6)
		{
			return null;
		}
		m_index = index;
		if (index == 0)
		{
			m_msg = msg;
			if (m_msg != null)
			{
				return m_msg.m_strInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Accepts only below 50 friends. At the limit a notice is queued and the request stays
	/// pending.
	/// </summary>
	private void ClickOk(object[] args)
	{
		if (m_index != 1)
		{
			if (m_index == 0)
			{
				int friendCount = CGameWorld.GetSocialityData().GetFriendCount(true);
				if (friendCount >= 50)
				{
					IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
				}
				else
				{
					SendReplayToFriend(replay: true);
				}
			}
		}
	}

	/// <summary>
	/// Rejects the current request whatever m_index holds.
	/// </summary>
	private void ClickNo(object[] arges)
	{
		SendReplayToFriend(replay: false);
	}

	/// <summary>
	/// The request leaves the local list only when SendQingQiuReplay reports success; the button is
	/// refreshed either way.
	/// </summary>
	private void SendReplayToFriend(bool replay)
	{
		if (m_msg != null)
		{
			if (CGameWorld.GetSocialityData().SendQingQiuReplay(m_msg.m_iTarId, replay))
			{
				CGameWorld.GetSocialityData().m_oFriendMsg.Remove(m_msg);
			}
			UpdateFriendButton();
		}
	}

	public void UpdateFeiFriendButton()
	{
		if (m_dynamicButtons[3] != null)
		{
			if (IsHasFeiFriend())
			{
				m_dynamicButtons[3].SetActive(value: true);
			}
			else
			{
				m_dynamicButtons[3].SetActive(value: false);
			}
		}
		Reposition();
	}

	/// <summary>
	/// Answers 1 to accept; the entry stays in m_oFeiInfo until getback removes it.
	/// </summary>
	private void ClickFeiOk(object[] args)
	{
		if (m_Feimsg != null)
		{
			CGameWorld.GetSocialityData().AnsForFei(m_Feimsg.m_iDataId, 1);
		}
	}

	/// <summary>
	/// Answers 0 to reject; the entry is removed only by getback.
	/// </summary>
	private void ClickFeiFalse(object[] args)
	{
		if (m_Feimsg != null)
		{
			CGameWorld.GetSocialityData().AnsForFei(m_Feimsg.m_iDataId, 0);
		}
	}

	/// <summary>
	/// Drops the answered invitation and hides the button once the list is empty.
	/// </summary>
	public void getback()
	{
		CGameWorld.GetSocialityData().m_oFeiInfo.Remove(m_Feimsg);
		UpdateFeiFriendButton();
	}

	private bool IsHasFeiFriend()
	{
		if (CGameWorld.GetSocialityData().m_oFeiInfo.Count != 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Linear search returning the first entry with the id, or null.
	/// </summary>
	public TheStateSignalBall GetTssList(int id)
	{
		for (int i = 0; i < TheStateSignalList.Count; i++)
		{
			if (TheStateSignalList[i].m_id == id)
			{
				return TheStateSignalList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Existing entries with the same id are removed before the append, keeping the newest copy at
	/// the end of the list.
	/// </summary>
	public void AddTssList(TheStateSignalBall data)
	{
		for (int i = 0; i < TheStateSignalList.Count; i++)
		{
			if (TheStateSignalList[i].m_id == data.m_id)
			{
				TheStateSignalList.Remove(TheStateSignalList[i]);
			}
		}
		TheStateSignalList.Add(data);
	}

	/// <summary>
	/// Shows the signal button without checking the list; the click handler deals with an empty
	/// list.
	/// </summary>
	public void UpdateTheStateSignal()
	{
		if (m_dynamicButtons[4] != null)
		{
			m_dynamicButtons[4].SetActive(value: true);
		}
		Reposition();
	}

	/// <summary>
	/// Hides the button, then sends the id of the last list entry together with the coordinates
	/// picked when the button was clicked.
	/// </summary>
	private void TheStateSignal(object[] args)
	{
		m_dynamicButtons[4].SetActive(value: false);
		if (TheStateSignalList.Count >= 1)
		{
			int last = TheStateSignalList.Count - 1;
			SendChaXunMail(TheStateSignalList[last].m_id, m_ix, m_iy);
		}
	}

	private void TheStateSignalClose(object[] args)
	{
		m_dynamicButtons[4].SetActive(value: false);
	}

	/// <summary>
	/// Refuses, with a queued message, when the current map does not allow flying or when the
	/// role's server position is within radius 20 of (x, y). Otherwise it writes the c2l_even
	/// command, a byte 1 and the id. The coordinates are used only for the distance test.
	/// </summary>
	public bool SendChaXunMail(int id, int x, int y)
	{
		if (!CGameWorld.MainRole().GetMap().CanBeFly())
		{
			IcMessageQueue.PushMessage("当前地图无法传送！");
			return false;
		}
		if (CUtil.CheckRoundIn(CGameWorld.MainRole().m_serverPositionX, CGameWorld.MainRole().m_serverPositionZ, x, y, 20))
		{
			IcMessageQueue.PushMessage("距离过近，不能使用！");
			return false;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(CmdDefine.c2l_even);
				cG_CmdPacket.WriteByte(1);
				cG_CmdPacket.WriteInt(id);
				loginNet.Send(cG_CmdPacket);
			}
		}
		return false;
	}

	/// <summary>
	/// Shows the world-answer button while a question exists and its panel is closed, and hides it
	/// when there is no question.
	/// </summary>
	public void UpdateShijieAnsWerButton()
	{
		if (m_dynamicButtons[0] != null)
		{
			if (CGameWorld.GetItemManager().m_NowShijieTimu != null)
			{
				if (IcCommonUIManager.Instance.WorldAnswerManage == null)
				{
					m_dynamicButtons[5].SetActive(value: true);
				}
			}
			else
			{
				m_dynamicButtons[5].SetActive(value: false);
			}
		}
	}

	private void CloseBtn()
	{
		for (int i = 0; i < 6; i++)
		{
			if (m_dynamicButtons[i] != null)
			{
				m_dynamicButtons[i].SetActive(value: false);
			}
		}
	}

	public void MailBtnOff()
	{
		m_dynamicButtons[2].SetActive(value: false);
	}

	/// <summary>
	/// The mail button is not refreshed here; ShowMailButton and MailBtnOff set it.
	/// </summary>
	private void UpdateDynamicButton()
	{
		UpdateActiveJoinButton();
		UpdateFriendButton();
		UpdateFeiFriendButton();
		UpdateShijieAnsWerButton();
	}

	/// <summary>
	/// Empty, so the button updates above do no layout work.
	/// </summary>
	private void Reposition()
	{
	}

	private bool IsHasJoin()
	{
		if (CGameWorld.GetActiveDataManage().m_iNowJoinActiveList.Count > 0)
		{
			return true;
		}
		return false;
	}

	public void UpdateActiveJoinButton()
	{
		if (m_dynamicButtons[1] != null)
		{
			if (IsHasJoin())
			{
				m_dynamicButtons[1].SetActive(value: true);
			}
			else
			{
				m_dynamicButtons[1].SetActive(value: false);
			}
		}
		Reposition();
	}

	public void ShowMailButton(bool isShow)
	{
		if (m_dynamicButtons[2] != null)
		{
			m_dynamicButtons[2].SetActive(isShow);
		}
		Reposition();
	}

	/// <summary>
	/// Opens the pending window only once the main city map is loaded, and clears FightDeadChoose
	/// in every case past the empty check, so a choice made elsewhere is dropped.
	/// </summary>
	public void HandleEventFromFightScence()
	{
		if (string.IsNullOrEmpty(IcCommonUIManager.Instance.FightDeadChoose))
		{
			return;
		}
		if (CGameWorld.GetMap().IsMainCityMap() && CGameWorld.GetMap().IsLoaded())
		{
			IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);
			IcCommonUIManager.Instance.OpenWindow(IcCommonUIManager.Instance.FightDeadChoose, false, true);
		}
		IcCommonUIManager.Instance.FightDeadChoose = string.Empty;
	}

	/// <summary>
	/// Each tip reads the main role, so nothing is updated while it is null.
	/// </summary>
	private void SetGameTip()
	{
		if (CGameWorld.MainRole() != null)
		{
			SetOnlineTip();
			SetFuLiTip();
			SetOpActivityTip();
			SetGuildTip();
		}
	}

	/// <summary>
	/// Looked up once among the children and cached.
	/// </summary>
	private IcDynamicMenu ShrinkMenu
	{
		get
		{
			if (m_shrinkMenu == null)
			{
				m_shrinkMenu = GetComponentInChildren<IcDynamicMenu>();
			}
			return m_shrinkMenu;
		}
	}

	/// <summary>
	/// These tip setters do nothing when the sprite is not assigned.
	/// </summary>
	private bool HuoYueTip
	{
		set
		{
			if (m_huoyueTip != null)
			{
				m_huoyueTip.enabled = value;
			}
		}
	}

	public void SetHuoYueTip(bool force = false)
	{
	}

	private bool FuLiTip
	{
		set
		{
			if (m_fuLiTip != null)
			{
				m_fuLiTip.enabled = value;
			}
		}
	}

	private void SetFuLiTip()
	{
		// Shown only when the role holds a monthly VIP and can still claim its award.
		bool fuLiTip = CGameWorld.MainRole().IsVIPMonth() && CGameWorld.MainRole().CanGetMonthCardAward();
		FuLiTip = fuLiTip;
	}

	private bool OnlineTip
	{
		set
		{
			if (m_onlineTip != null)
			{
				m_onlineTip.enabled = value;
			}
		}
	}

	private void SetOnlineTip()
	{
		OnlineTip = (IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift) && IcOpActivityData.HasOnlineGift());
	}

	private bool OpActivityTip
	{
		set
		{
			if (m_opActivityTip != null)
			{
				m_opActivityTip.enabled = value;
			}
		}
	}

	private void SetOpActivityTip()
	{
		// Lit when any of the four operating activities offers something; DailyCharge counts
		// whenever that activity exists.
		OpActivityTip = ((IcOpActivityData.HasOnlineGift() && IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift)) || (CGameWorld.MainRole().GetFreeFortuneWheelChance() > 0 && IcOpActivityData.HasActivity(eOperatingActivity.FortuneWheel)) || IcOpActivityData.HasActivity(eOperatingActivity.DailyCharge) || (CGameWorld.MainRole().HasGrowthPlanAward() && IcOpActivityData.HasActivity(eOperatingActivity.GrowthPlan)));
	}

	private bool GuildTip
	{
		set
		{
			if (m_guildTip != null)
			{
				m_guildTip.enabled = value;
			}
		}
	}

	private void SetGuildTip()
	{
		// Only a role whose m_iGuildZhiWei is 4 sees pending guild requests; everyone else has the
		// tip cleared.
		if (CGameWorld.MainRole().m_iGuildZhiWei == 4)
		{
			GuildTip = CGameWorld.GetUIDataManager().IsHasGuildRequestMsg;
		}
		else
		{
			GuildTip = false;
		}
	}

	private void InitGradeGuild()
	{
		m_unloadUnusedGuild = new IcRegulator(1f);
	}

	/// <summary>
	/// The BLvlUp flag is cleared before the other checks, so an early return still consumes it.
	/// The search goes down from the new level to one above CurrentLvl and stops at the first level
	/// with a guide; for example, current 10 and role 13 checks 13, 12, 11. CurrentLvl is then set
	/// to the role level.
	/// </summary>
	private void SetGradeGuild()
	{
		IcUIDataManager uIDataManager = CGameWorld.GetUIDataManager();
		if (uIDataManager == null)
		{
			return;
		}
		if (uIDataManager.BLvlUp)
		{
			uIDataManager.BLvlUp = false;
			if (!CGameWorld.GetApp().init)
			{
				return;
			}
			if (CGameWorld.GetMap() == null)
			{
				return;
			}
			if (!CGameWorld.GetMap().IsMainCityMap())
			{
				return;
			}
			int roleLvl = CGameWorld.GetUIDataManager().RoleLvl;
			if (roleLvl <= uIDataManager.CurrentLvl)
			{
				return;
			}
			IcGradeGuild icGradeGuild = null;
			for (int lvl = roleLvl; lvl >= uIDataManager.CurrentLvl + 1; lvl--)
			{
				icGradeGuild = CGameWorld.GetRoleManager().GetGuildByLvl(lvl);
				if (icGradeGuild != null)
				{
					break;
				}
			}
			uIDataManager.CurrentLvl = roleLvl;
		}
	}

	/// <summary>
	/// Waits 1.5 seconds before handing the guide's panel to HandleGradeGuide.
	/// </summary>
	private IEnumerator ShowEffectButton(IcGradeGuild pGuide)
	{
		yield return new WaitForSeconds(1.5f);
		IcUIDataManager uIDataManager = CGameWorld.GetUIDataManager();
		uIDataManager.HandleGradeGuide(null, pGuide.iPanel);
	}

	private string LabelName
	{
		set
		{
			if (m_newItemName != null)
			{
				m_newItemName.text = value;
			}
		}
	}

	/// <summary>
	/// The Get button and the popup background both use the shown item, and the popup starts
	/// hidden.
	/// </summary>
	private void InitNewItemObj()
	{
		UIEventListener.Get(m_GetBtn).onClick = ClickUseNewItem;
		UIEventListener.Get(m_NewItemBg).onClick = ClickUseNewItem;
		m_newItem.SetActive(value: false);
		if (m_newItemClose != null)
		{
			UIEventListener.Get(m_newItemClose).onClick = CloseNewItem;
		}
	}

	/// <summary>
	/// While the popup is visible it only checks that the item is still in the backpack. Otherwise
	/// it takes the head of the shared new-item queue and offers it when the main role can use it
	/// and Compare against the equipped piece of the same part returns a negative value.
	/// </summary>
	public void UpdateCheckNewItem()
	{
		if (m_templateSlot == null)
		{
			m_templateSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		}
		if (m_pContainer == null)
		{
			m_pContainer = CGameWorld.MainRole().GetBackPack();
		}
		if (m_pContainer == null || m_templateSlot == null || m_newItem == null)
		{
			return;
		}
		if (m_newItem.activeSelf)
		{
			if (null != m_newItem && m_pContainer.QueryItemId((int)m_newObject.m_oId) == null)
			{
				m_newItem.SetActive(value: false);
				m_newObject = null;
				m_newRole = null;
			}
		}
		else
		{
			if (IcCommonUIManager.Instance.m_newItemList.Count < 1)
			{
				return;
			}
			// The item is removed from the shared queue before any checks, so an item that is not
			// offered is discarded rather than retried.
			m_newObject = IcCommonUIManager.Instance.m_newItemList[0];
			IcCommonUIManager.Instance.m_newItemList.RemoveAt(0);
			m_newRole = null;
			CIsItem cIsItem = m_newObject.QueryItem();
			if (cIsItem == null)
			{
				return;
			}
			IcRole icRole = CGameWorld.MainRole();
			if (icRole == null)
			{
				return;
			}
			if (cIsItem.CanUseByMetier(icRole) && icRole.GetEquipBox() != null && CGameWorld.GetItemManager().Compare(m_newObject, icRole.GetEquipBox().FindPetItemByPort(cIsItem.m_ePart)) < 0)
			{
				m_newRole = icRole;
			}
			if (m_newObject != null && m_newRole != null)
			{
				CUtil.DeleteAllChildren(m_newItemParent);
				GameObject gameObject = CUtil.AddChild(m_newItemParent, m_templateSlot);
				if (gameObject != null)
				{
					IcSlot component = gameObject.GetComponent<IcSlot>();
					if (null != component)
					{
						component.ServedObj = m_newObject;
						component.IsEnable = false;
					}
				}
				// Skill books show a hint and name but no power gain.
				if (m_newObject.QueryItem().m_eType == EIsType.EIS_SkillBook || m_newObject.QueryItem().m_eType == EIsType.EIS_PetSkillBook)
				{
					m_TishiLab.text = Language.Get("TishiNewItem_NoZb");
					m_zhanliObj.SetActive(value: false);
					LabelName = m_newObject.QualityName;
					m_newItem.SetActive(value: true);
					return;
				}
				// Weapons and rides use GetZhanLi(true), other parts GetZhanLi(). With a piece
				// equipped, the gain is the new item's power at the equipped piece's attribute 1
				// minus the equipped power; for example, 950 against 800 shows 150. With nothing
				// equipped, the full power is shown.
				int zhanLiGain = 0;
				if (cIsItem.m_ePart == EEquipPart.EEP_Weapon || cIsItem.m_ePart == EEquipPart.EEP_Ride)
				{
					CIsObject cIsObject = icRole.GetEquipBox().FindPetItemByPort(cIsItem.m_ePart);
					if (cIsObject != null)
					{
						int zhanLi = cIsObject.GetZhanLi(true);
						int attr = cIsObject.m_oData.GetAttr(1);
						int zhanLiToLvl = m_newObject.GetZhanLiToLvl(attr);
						zhanLiGain = zhanLiToLvl - zhanLi;
					}
					else
					{
						zhanLiGain = m_newObject.GetZhanLi(true);
					}
				}
				else
				{
					CIsObject cIsObject2 = icRole.GetEquipBox().FindPetItemByPort(cIsItem.m_ePart);
					if (cIsObject2 != null)
					{
						int zhanLi2 = cIsObject2.GetZhanLi();
						int attr2 = cIsObject2.m_oData.GetAttr(1);
						int zhanLiToLvl2 = m_newObject.GetZhanLiToLvl(attr2);
						zhanLiGain = zhanLiToLvl2 - zhanLi2;
					}
					else
					{
						zhanLiGain = m_newObject.GetZhanLi();
					}
				}
				m_zhanliObj.SetActive(value: true);
				m_zhanlilab.text = $"{zhanLiGain}";
				LabelName = m_newObject.QualityName;
				m_newItem.SetActive(value: true);
				m_TishiLab.text = Language.Get("TishiNewItem_Zb");
			}
			else
			{
				// Rejected items fall through to the next queued one; each call removes one item,
				// so the recursion ends when the queue empties.
				UpdateCheckNewItem();
			}
		}
	}

	/// <summary>
	/// Empties the shared queue and hides the popup together with its power display.
	/// </summary>
	public void ClearNewItemList()
	{
		IcCommonUIManager.Instance.m_newItemList.Clear();
		m_newItem.SetActive(value: false);
		m_zhanliObj.SetActive(value: false);
		m_newObject = null;
		m_newRole = null;
	}

	/// <summary>
	/// Acts only while the item is still in the backpack. Pet eggs ask for confirmation, and
	/// weapons go through the growth-weapon rules below; everything else is handed over directly.
	/// Skill books are then used at once, and the popup is closed in every case past the initial
	/// checks.
	/// </summary>
	private void ClickUseNewItem(GameObject go)
	{
		if (m_newObject == null || m_newRole == null)
		{
			return;
		}
		CIsItem cIsItem = m_newObject.m_pItem;
		if (cIsItem == null)
		{
			return;
		}
		CIsContainer backPack = CGameWorld.MainRole().GetBackPack();
		if (backPack == null)
		{
			return;
		}
		IcAudioSystem.Instance.PlaySound("puton.wav", 1f, false);
		CGameWorld.GetUIDataManager().EquipSelRole = m_newRole;
		if (backPack.QueryItemId((int)m_newObject.m_oId) != null)
		{
			if (m_newObject.QueryItem().m_eType == EIsType.EIS_PET_EGG)
			{
				IcMessageBox.ShowMessage(string.Format(Language.Get("FormatPetEggAsk"), m_newObject.QualityName, m_newObject.QualityName), Language.Get("OK"), Language.Get("Cancel"), GoOnOnGivePetItem, null, m_newObject);
			}
			else if (m_newObject.QueryItem().m_eType == EIsType.EIS_Weapon)
			{
				// A new weapon without attribute 2 equal to 6 replacing an equipped one with it
				// equal to 6 is given only when the equipped weapon is stronger. Otherwise the
				// cast panel opens with the new item recorded in m_czRecordCobj.
				int attr = m_newObject.m_oData.GetAttr(2);
				if (attr != 6)
				{
					CIsObject cIsObject = CGameWorld.MainRole().GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Weapon);
					if (cIsObject == null)
					{
						GoOnOnGivePetItem(m_newObject);
					}
					else
					{
						int attr2 = cIsObject.m_oData.GetAttr(2);
						if (attr2 != 6)
						{
							GoOnOnGivePetItem(m_newObject);
						}
						else
						{
							int zhanLi = cIsObject.GetZhanLi(true);
							int zhanLi2 = m_newObject.GetZhanLi(true);
							if (zhanLi > zhanLi2)
							{
								GoOnOnGivePetItem(m_newObject);
							}
							else
							{
								IcCommonUIManager.Instance.CloseItemInfo();
								IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
								IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Weapon_XiShou;
								IcCommonUIManager.Instance.OpenWindow("castpanel", false, true);
								IcCommonUIManager.Instance.m_czRecordCobj = m_newObject;
							}
						}
					}
				}
				else
				{
					GoOnOnGivePetItem(m_newObject);
				}
			}
			else
			{
				GoOnOnGivePetItem(m_newObject);
			}
		}
		if (m_newObject.QueryItem().m_eType == EIsType.EIS_SkillBook || m_newObject.QueryItem().m_eType == EIsType.EIS_PetSkillBook)
		{
			CGameWorld.MainRole().UseItem(m_newObject, 1, 0L);
			skillid = m_newObject.m_pItem.m_iVNum0;
		}
		m_newItem.SetActive(value: false);
		m_newObject = null;
		m_newRole = null;
	}

	private void CloseNewItem(GameObject go)
	{
		m_newItem.SetActive(value: false);
		m_newObject = null;
		m_newRole = null;
	}

	/// <summary>
	/// Takes params so it can also serve as a message-box callback. It calls GivePetItem with true
	/// first and calls it with false only if that returns true, using m_newRole or else the main
	/// role.
	/// </summary>
	private void GoOnOnGivePetItem(params object[] arg)
	{
		if (arg[0] != null)
		{
			CIsObject cIsObject = arg[0] as CIsObject;
			IcRole icRole = m_newRole;
			if (icRole == null)
			{
				icRole = CGameWorld.MainRole();
			}
			if (icRole == null)
			{
				return;
			}
			if (icRole.GivePetItem(cIsObject, true))
			{
				icRole.GivePetItem(cIsObject, false);
			}
		}
	}

	private string cangbaotuName
	{
		set
		{
			if (m_cangbaotuName != null)
			{
				m_cangbaotuName.text = value;
			}
		}
	}

	/// <summary>
	/// The map icon and the use button both start the progress bar.
	/// </summary>
	private void InitCangBaoBtn()
	{
		UIEventListener.Get(m_cangbaotu).onClick = ClickCangbaotu;
		UIEventListener.Get(m_usebtn).onClick = ClickCangbaotu;
		m_SprName.text = Language.Get("TishiNewItem_cbt");
		if (m_m_cangbaotuClose != null)
		{
			UIEventListener.Get(m_m_cangbaotuClose).onClick = CloseCangbaotu;
		}
	}

	private void CloseCangbaoPlane()
	{
		m_cangbaotu.SetActive(value: false);
		m_CangbaotuPro.SetActive(value: false);
		m_StartSli = false;
	}

	/// <summary>
	/// Hides the panel and starts the bar; Update uses the map after three seconds.
	/// </summary>
	private void ClickCangbaotu(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		CloseCangbaoPlane();
		GetSliOpen();
	}

	/// <summary>
	/// Clearing the shared map reference keeps CheckPosition from reopening the panel.
	/// </summary>
	private void CloseCangbaotu(GameObject go)
	{
		if (!(go == null))
		{
			m_cangbaotu.SetActive(value: false);
			IcCommonUIManager.Instance.m_cangBaoTuObj = null;
		}
	}

	/// <summary>
	/// The map is used only when it is of type EIS_BaoMap and TryUseItem allows it; the shared
	/// reference is cleared whenever the item resolves.
	/// </summary>
	private void GetUseCangbaoTu()
	{
		CIsObject cangBaoTuObj = IcCommonUIManager.Instance.m_cangBaoTuObj;
		if (cangBaoTuObj != null)
		{
			CIsItem cIsItem = cangBaoTuObj.QueryItem();
			if (cIsItem != null)
			{
				if (cIsItem.m_eType == EIsType.EIS_BaoMap && CGameWorld.MainRole().TryUseItem(cangBaoTuObj))
				{
					CGameWorld.MainRole().UseItem(cangBaoTuObj, 1, 0L);
				}
				IcCommonUIManager.Instance.m_cangBaoTuObj = null;
			}
		}
	}

	/// <summary>
	/// Attributes 3 and 4 give target coordinates that are halved with integer division (201
	/// becomes 100), and attribute 5 gives the map id. The panel opens when the role is on that map
	/// within 5 units in the XZ plane, compared as squared distance under 25.
	/// </summary>
	private void CheckPosition()
	{
		CIsObject cangBaoTuObj = IcCommonUIManager.Instance.m_cangBaoTuObj;
		if (cangBaoTuObj != null)
		{
			int attr = cangBaoTuObj.QueryData().GetAttr(3);
			int attr2 = cangBaoTuObj.QueryData().GetAttr(4);
			int attr3 = cangBaoTuObj.QueryData().GetAttr(5);
			int mapId = CGameWorld.GetMapId();
			if (mapId == attr3)
			{
				Vector3 position = CGameWorld.MainRole().GetPosition();
				if (IcMathUtil.SqrMagnitudeXZ(position, new Vector3(attr / 2, 0f, attr2 / 2)) < 5f * 5f)
				{
					mCanbaoject = IcCommonUIManager.Instance.m_cangBaoTuObj;
					GetCangbaoTu();
				}
			}
		}
		else
		{
			CloseCangbaoPlane();
		}
	}

	private void GetSliOpen()
	{
		m_StartSli = true;
		m_CangbaotuPro.SetActive(value: true);
	}

	/// <summary>
	/// The panel is activated before the prefab lookup, so it shows even when the slot cannot be
	/// built.
	/// </summary>
	private void GetCangbaoTu()
	{
		m_cangbaotu.SetActive(value: true);
		GameObject gameObject = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		if (gameObject == null)
		{
			return;
		}
		CUtil.DeleteAllChildren(m_cangbaotuParent);
		GameObject gameObject2 = CUtil.AddChild(m_cangbaotuParent, gameObject);
		if (gameObject2 != null)
		{
			IcSlot component = gameObject2.GetComponent<IcSlot>();
			if (null != component)
			{
				component.ServedObj = mCanbaoject;
				component.IsEnable = false;
				cangbaotuName = mCanbaoject.QualityName;
			}
		}
	}

	/// <summary>
	/// Maps 301 to 304 are skipped without updating m_iPhyle. The banner plays when the previous
	/// map's phyle was nonzero and the current one's is 0, and the current phyle is then
	/// remembered.
	/// </summary>
	public void ChongTu()
	{
		if (!(m_ChongTuKuang == null))
		{
			if (CGameWorld.GetMap().m_iId >= 301 && CGameWorld.GetMap().m_iId <= 304)
			{
				return;
			}
			if (m_iPhyle != 0 && CGameWorld.GetSceneManager().FindMapLevel(CGameWorld.GetMap().m_iId) != null && CGameWorld.GetSceneManager().FindMapLevel(CGameWorld.GetMap().m_iId).m_iPhyle == 0)
			{
				m_ChongTuKuang.SetActive(value: true);
				StartCoroutine(IeChongTu());
			}
			else
			{
				m_ChongTuKuang.SetActive(value: false);
			}
			if (CGameWorld.GetSceneManager().FindMapLevel(CGameWorld.GetMap().m_iId) != null)
			{
				m_iPhyle = CGameWorld.GetSceneManager().FindMapLevel(CGameWorld.GetMap().m_iId).m_iPhyle;
			}
		}
	}

	/// <summary>
	/// Stopping coroutines here halts any running banner animation, and the frame is hidden so it
	/// is not left half-faded.
	/// </summary>
	private void OnDisable()
	{
		StopAllCoroutines();
		m_ChongTuKuang.SetActive(value: false);
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
		m_ChongTuKuang.SetActive(value: false);
	}

	/// <summary>
	/// The text starts at x -600. After 0.5 s the frame fades in over 0.2 s, 0.1 s later the text
	/// slides to the centre over 0.2 s, and 1 s after that the frame fades out over 0.5 s.
	/// </summary>
	private IEnumerator IeChongTu()
	{
		m_ChongTuWenzi.transform.localPosition = new Vector3(-600f, 0f);
		yield return new WaitForSeconds(0.5f);
		TweenAlpha.Begin(m_ChongTuKuang, 0.2f, 1f);
		yield return new WaitForSeconds(0.1f);
		TweenPosition.Begin(m_ChongTuWenzi, 0.2f, Vector3.zero);
		yield return new WaitForSeconds(1f);
		TweenAlpha.Begin(m_ChongTuKuang, 0.5f, 0f);
	}
}
