/*
 * Drives a rider info panel. On Start it registers itself with IcCommonUIManager, loads two
 * background textures, sets the button labels, hooks the button clicks and shows the rider object
 * held by the manager for the main role. Every click goes through OnTriggerButtonEvent, which
 * switches between a feed tab and a skill tab (m_classifyPrefabs 0 and 1), runs the rule script,
 * equips or unequips the rider, or previews models. Three IcRiderViewItem entries show the models:
 * they are filled after a 0.3 s delay and moved together after a QiangHua result. Closing unhooks
 * the clicks, releases the textures, clears the manager's references and reopens the role panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcRiderInfoManager : MonoBehaviour {
	/// <summary>
	/// The values are also the indices into m_systemButtons and the iIndex passed to the click
	/// handler. The first two (feed and skill) are tab indices into m_systemSprites, m_systemLabels
	/// and m_classifyPrefabs, which is why MAX_UP_BUTTON_NUM is 2.
	/// </summary>
	public enum SystemBtn
	{
		EBT_FeedBtn = 0,
		EBT_SkillUpBtn,
		EBT_Close,
		EBT_Rule,
		EBT_UnloadRider,
		EBT_ForeView,
		EBT_Max,
	}

	/// <summary>
	/// Equals the SystemBtn count before EBT_Max. InitButton and OnDestroyInfo walk m_systemButtons
	/// up to this count.
	/// </summary>
	const int MAX_BUTTON_NUM = 6;
	//改变坐骑属性的按钮
	const int MAX_UP_BUTTON_NUM = 2;
	//坐骑到达5级开启技能
	const int RIDER_LVL_SKILL = 5;
	//让坐骑属性拖动的等级限制
	const int CHANGETODRAG_LEVEL = 5;

	[SerializeField]
	private UITexture	m_bgTexture;
	[SerializeField]
	private GameObject	m_eggModel;
	
	private string		m_bgTexturePath = "uipic/Servant/rider_bg";

	/// <summary>
	/// Holds GetTmpPic's return value. When true, OnDestroyInfo only clears the texture and skips
	/// Resources.UnloadAsset; m_bloadingBgTopUpdate does the same for the top texture.
	/// </summary>
	private bool		m_bloadingBgUpdate = false;

	[SerializeField]
	private UITexture	m_topBgTex;

	private Vector3     m_modelInitPos = Vector3.zero;

	private string      m_bgTopTexturePath = "uipic/Active/bg_024";

	private bool        m_bloadingBgTopUpdate = false;

	[SerializeField]
	private GameObject[] m_systemButtons = new GameObject[MAX_BUTTON_NUM];
	[SerializeField]
	private UISprite[]	 m_systemSprites = new UISprite[MAX_UP_BUTTON_NUM];
	[SerializeField]
	private UILabel[]	 m_systemLabels = new UILabel[MAX_UP_BUTTON_NUM];

	[SerializeField]
	private GameObject[] m_classifyPrefabs = new GameObject[MAX_UP_BUTTON_NUM];

	[SerializeField]
	private TweenScale   m_viewButtonTweenPos;

	/// <summary>
	/// Last button index handled by OnTriggerButtonEvent. It starts at -1, so the first click on
	/// either tab is always processed, while a repeat click on the active tab is ignored.
	/// </summary>
	private int	m_iIndex = -1;

	[SerializeField]
	private UISprite m_nameSpr;

	[SerializeField]
	private UISprite[] m_lvlSpriteArry;

	[SerializeField]
	private Transform m_lvlTrs;

	private IcRiderFeedUI		m_riderFeedUI;
	private IcRiderSkillUI		m_riderSkillUI;

	private bool				m_bFirstView = true;

	/// <summary>
	/// Selected tab, written only by SetBtnState. It defaults to 0, so UpdateInfo opens the feed
	/// tab on the first show.
	/// </summary>
	private int                 m_index;

	private CIsObject			m_cObj;
	private IcRole				m_pRole;

	[SerializeField]
	private IcRiderViewItem[]   m_riderViewItem;

	[SerializeField]
	private Transform[]			m_transformPos;
	[SerializeField]
	private Transform			m_nameInfoPos;

	[SerializeField]
	private UISprite[]          m_spriteModelLevel;

	[SerializeField]
	private TweenScale			m_riderViewModelLvelTweenScale;
	[SerializeField]
	private GameObject[]        m_threeJieModelTip;

	[SerializeField]
	private UISprite			m_curretState;

	[SerializeField]
	private GameObject			m_twoJieState;

	//middle pos;
	private int                 m_middlePos = 605;
	/// <summary>
	/// SetMiddlePos moves the unload button's local x to 605 (m_middlePos) when centred and to 486
	/// otherwise.
	/// </summary>
	private int                 m_originPos = 486;

	//控制飞行上升坐骑模型的按钮点击事件是否由喂养的点击触发
	private bool                m_bTriggerFeedBtn;

	/// <summary>
	/// The tweens start disabled so they stay still until SetViewButtonState or
	/// UpdateViewModelLevelLabelText plays them.
	/// </summary>
	void Awake()
	{
		if( null != m_viewButtonTweenPos )
		{
			m_viewButtonTweenPos.enabled = false;
		}

		if( null != m_riderViewModelLvelTweenScale )
		{
			m_riderViewModelLvelTweenScale.enabled = false;
		}
	}

	// Use this for initialization
	void Start () {
		IcCommonUIManager.Instance.m_riderInfoManager = this;

		SetTextureBG();

		// Setlan reads buttons 0, 1, 3, 4 and 5 with no null checks, so those must be assigned
		// before InitButton and UpdateInfo can run.
		Setlan();

		InitButton();

		// If the manager holds no rider object, UpdateInfo returns at once and no tab is selected.
		UpdateInfo(IcCommonUIManager.Instance.m_riderObj, CGameWorld.MainRole() );
	}

	public void SetViewButtonState()
	{
		if( null != m_viewButtonTweenPos )
		{
			m_viewButtonTweenPos.PlayForward();
		}
	}

	//加载背景
	void SetTextureBG()
	{
		if( null != m_bgTexture )
		{
			m_bloadingBgUpdate = MyTxtResources.GetTmpPic(m_bgTexturePath, m_bgTexture);
		}

		if( null != m_topBgTex )
		{
			m_bloadingBgTopUpdate = MyTxtResources.GetTmpPic(m_bgTopTexturePath, m_topBgTex);
		}
	}

	void InitButton()
	{
		if( 0 == m_systemButtons.Length )
		{
			return;
		}

		for( int i = 0; i < MAX_BUTTON_NUM; i++ )
		{
			if( m_systemButtons[i] != null )
			{
				// Each button is registered with its own index, so the handler gets the SystemBtn
				// value as iIndex.
				UIEventListener.Get(m_systemButtons[i], i).onClickIndex += OnTriggerButtonEvent;
			}
		}
	}

	string Name
	{
		set
		{
			if( null != m_nameSpr )
			{
				m_nameSpr.spriteName = value;
			}
		}
	}

	//名字和等级
	void SetNameInfo()
	{
		if( null == m_cObj )
		{
			return;
		}

		CIsData cData = m_cObj.QueryData();
		CIsItem cItem = m_cObj.QueryItem();

		if( null == cData || null == cItem )
		{
			return;
		}

		int iLvl = cData.GetAttr( (int)EAttrType.EAT_Lvl );

		// Above level 14 the view button is hidden; the name and level are still set below.
		if( iLvl > 14 && null != m_viewButtonTweenPos )
		{
			m_viewButtonTweenPos.gameObject.SetActive(false);
		}

		//设置名字和el等级
		SetNameType(cItem.m_iItemID, iLvl);
	}

	void SetNameType(int iNameIndex, int iLvl)
	{
		// Only the last digit of the item id picks the name sprite, e.g. id 1234 gives "name_04".
		iNameIndex %= 10;
		Name = string.Format("name_0{0}", iNameIndex);

		// Two-digit levels show both digit sprites: level 23 gives icon_02 then icon_03 (each
		// entry after the first shows the units digit), with x at 22. Single digits show only
		// sprite 1, with x at 16.
		if( iLvl > 9 )
		{
			for( int i = 0; i < m_lvlSpriteArry.Length; i++ )
			{
				if( null != m_lvlSpriteArry[i] )
				{
					m_lvlSpriteArry[i].gameObject.SetActive(true);
					m_lvlSpriteArry[i].spriteName = string.Format("icon_0{0}", i == 0 ? iLvl/10 : iLvl % 10);
				}
			}

			Vector3 vecTmp = m_lvlTrs.localPosition;
			vecTmp.x = 22f;
			m_lvlTrs.localPosition = vecTmp;

		}else
		{
			for( int i = 0; i < m_lvlSpriteArry.Length; i++ )
			{
				if( null != m_lvlSpriteArry[i] )
				{
					if( i == 1 )
					{
						m_lvlSpriteArry[i].gameObject.SetActive(true);
						m_lvlSpriteArry[i].spriteName = string.Format("icon_0{0}", iLvl);
					}else
					{
						m_lvlSpriteArry[i].gameObject.SetActive(false);
					}
				}
			}

			Vector3 vecTmp = m_lvlTrs.localPosition;
			vecTmp.x = 16f;
			m_lvlTrs.localPosition = vecTmp;
		}


	}

	//刷新特忧石喂养
	public void RefreshFeedInfo()
	{
		if( null == m_riderFeedUI )
		{
			// Looked up once and cached; classify prefab 0 is expected to carry IcRiderFeedUI.
			m_riderFeedUI = m_classifyPrefabs[0].GetComponent<IcRiderFeedUI>();
		}

		m_riderFeedUI.SetFeedIcon();
	}

	void OnTriggerButtonEvent(GameObject btn, int iIndex)
	{
		SystemBtn eIndex = (SystemBtn)iIndex;

		switch( eIndex )
		{
		case SystemBtn.EBT_FeedBtn:
			// The flag is set before UpdateRiderFeedInfo so that call skips QiangHuaRefreshModel
			// for a plain tab switch; UpdateRiderFeedInfo then clears the flag.
			if( m_iIndex != iIndex )
			{
				m_bTriggerFeedBtn = true;
				UpdateRiderFeedInfo(m_cObj);
				SetBtnState(iIndex);
			}
			break;
		case SystemBtn.EBT_SkillUpBtn:
			if( m_iIndex != iIndex )
			{
				UpdateRiderSkillLvUpInfo();
				SetBtnState(iIndex);
			}
			break;
		case SystemBtn.EBT_Close:
			OnDestroyPaenl();
			break;
		case SystemBtn.EBT_Rule:
			IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}",32));
			break;
		case SystemBtn.EBT_UnloadRider:
			OnTriggerUnLoadRiderEvent();
			break;
		case SystemBtn.EBT_ForeView:
			//一键预览，只接坐骑
			OnYuLanJieModel();
			break;
		default:
			break;
		}

		// Updated for every button, including Close and Rule, so after Rule a click on the already
		// open tab reloads it.
		m_iIndex = iIndex;
	}

	//设置按钮的状态
	void SetBtnState(int iIndex)
	{
		// Only the feed (0) and skill (1) indices are tabs; any other index leaves the selection
		// unchanged.
		if( 0 > iIndex || iIndex >= MAX_UP_BUTTON_NUM )
		{
			return;
		}

		m_index = iIndex;

		for( int i = 0; i < MAX_UP_BUTTON_NUM; i++ )
		{
			UISprite sprite = m_systemSprites[i];
			UILabel label = m_systemLabels[i];

			if( null != sprite && null != label )
			{
				if( i == iIndex )
				{
					//选中
					IcCommonUIManager.Instance.AlterButtonState(sprite, true, label);
				}else
				{
					//未选中
					IcCommonUIManager.Instance.AlterButtonState(sprite, false, label);
				}
			}

			//设置UI相关
			if( null != m_classifyPrefabs[i] )
			{
				// Only the selected tab's content object stays active.
				m_classifyPrefabs[i].SetActive( i == iIndex );
			}
		}
	}

	void Trigger()
	{
		// Consumes a one-shot target. The skill level-up target leaves the selection as it is, and
		// any other value opens the feed tab; the target is reset to EMD_None in both cases.
		EMaterialDefault eMD = IcCommonUIManager.Instance.gotoTarget;

		switch(eMD)
		{
		case EMaterialDefault.EMD_RIDERSKILL_LEVELUP:
			break;
		default:
			{
				const int iTmpIndex = (int)SystemBtn.EBT_FeedBtn;

				if( null != m_systemButtons[iTmpIndex] )
				{
					OnTriggerButtonEvent(m_systemButtons[iTmpIndex], iTmpIndex);
				}
			}
			break;
		}

		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}

	void OnTriggerUnLoadRiderEvent()
	{
		if( null == m_pRole )
		{
			return;
		}

		if( null == m_cObj || null == m_pRole )
		{
			return;
		}

		// A non-negative part means the rider sits in a slot and is taken off; a negative one
		// means it is put on.
		EEquipPart eEquipPart = m_pRole.GetItemUsePort(m_cObj);

		//脱下
		if( eEquipPart >= 0 )
		{
			IcAudioSystem.Instance.PlaySound("takeoff.wav", 1f, false);
			// Each call is made twice: first with true, and again with false only when the first
			// returns true.
			if( m_pRole.GetPetItem(eEquipPart, true) )
			{
				m_pRole.GetPetItem(eEquipPart, false);
			}
		}else 
		{
			//装载上
			IcAudioSystem.Instance.PlaySound("puton.wav", 1f, false);
			// Pet eggs are never put on. The panel closes in every branch.
			if( m_cObj.QueryItem().m_eType != EIsType.EIS_PET_EGG )
			{	
				if( m_pRole.GivePetItem(m_cObj, true) )
				{
					m_pRole.GivePetItem(m_cObj, false);
				}
			}	
		}

		OnDestroyPaenl();
	}

	void OnYuLanJieModel()
	{
		int iTmp = 0;

		for( int i = 0; i < MAX_UP_BUTTON_NUM + 1; i++ )
		{
			// Maps view item i to transform slot i+1, wrapping over three slots (0→1, 1→2, 2→0).
			// An item is previewed only when that slot's transform is set.
			iTmp = (i + 1) % (MAX_UP_BUTTON_NUM + 1);

			//需要播放的模型
			if( null != m_riderViewItem[i] && null != m_transformPos[iTmp] )
			{
				m_riderViewItem[i].ViewModel();
			}
		}
	}

	public void SetMiddlePos(bool bMiddle)
	{
		if( null != m_systemButtons[(int)SystemBtn.EBT_UnloadRider] )
		{
			Vector3 tmpPos = m_systemButtons[(int)SystemBtn.EBT_UnloadRider].transform.localPosition;
			int iPos = bMiddle ? m_middlePos : m_originPos;
			m_systemButtons[(int)SystemBtn.EBT_UnloadRider].transform.localPosition = new Vector3(iPos, tmpPos.y, tmpPos.z);
		}
	}

	void OnDestroyPaenl()
	{
		// The window is deleted first, OnDestroyInfo then cleans up, and finally the role panel is
		// opened.
		IcCommonUIManager.Instance.DeleteWindow("riderinfopanel", false);
		OnDestroyInfo();
		IcCommonUIManager.Instance.OpenWindow("rolepanel 1",false,true);
	}

	void OnDestroyInfo()
	{
		for( int i = 0; i < MAX_UP_BUTTON_NUM + 1; i++ )
		{
			if( null != m_riderViewItem[i] )
			{
				m_riderViewItem[i].OnDestroyInfo();
			}
		}

		for( int i = 0; i < MAX_BUTTON_NUM; i++ )
		{
			if( m_systemButtons[i] != null )
			{
				// Removes the same handlers InitButton added, using the same per-index listeners.
				UIEventListener.Get(m_systemButtons[i], i).onClickIndex -= OnTriggerButtonEvent;
			}
		}

		if( null != m_bgTexture )
		{
			if( !m_bloadingBgUpdate )
			{
				// Only textures not flagged by GetTmpPic are unloaded; the reference is cleared
				// either way.
				Resources.UnloadAsset(m_bgTexture.mainTexture);
			}
			m_bgTexture.mainTexture = null;
		}


		if( null != m_topBgTex )
		{
			if( !m_bloadingBgTopUpdate )
			{
				Resources.UnloadAsset(m_topBgTex.mainTexture);
			}
			m_topBgTex.mainTexture = null;
		}

		if( null != IcCommonUIManager.Instance.m_riderInfoManager )
		{
			IcCommonUIManager.Instance.m_riderInfoManager = null;
		}

		// Clearing both manager references means a later panel Start sees no stale rider or
		// manager.
		if( null != IcCommonUIManager.Instance.m_riderObj )
		{
			IcCommonUIManager.Instance.m_riderObj = null;
		}
	}

	void UpdateInfo(System.Object CIsObj, IcRole role)
	{
		if( null == CIsObj )
		{
			return;
		}

		this.gameObject.transform.localPosition = new Vector3(0f, 0f, 600f);

		m_pRole = role;

		m_cObj = CIsObj as CIsObject;

		// The models load 0.3 s later, while the tab and name update now. m_cObj is read when the
		// delay ends, so the object current at that time is shown.
		StartCoroutine(WaitForUpdateRideModel(0.3f));

		// Reopens the stored tab through the click path; on the first call m_iIndex is still -1,
		// so the tab content is filled.
		OnTriggerButtonEvent(m_systemButtons[m_index], m_index);

		m_bTriggerFeedBtn = false;

		SetNameInfo();
	}

	IEnumerator WaitForUpdateRideModel(float time)
	{
		yield return new WaitForSeconds(time);

		UpdateRiderModel();
	}

	void UpdateRiderModel () {

		if( null == m_cObj )
		{
			return;
		}

		for( int i = 0; i < MAX_UP_BUTTON_NUM + 1; i++ )
		{
			//需要播放的模型
			if( null != m_riderViewItem[i]  )
			{
				// Each item gets its slot number 0–2, the shared slot transforms and the name
				// anchor's world position.
				m_riderViewItem[i].UpdateInfo(m_cObj, i, m_transformPos, m_nameInfoPos.position);
			}
		}
	}

	//模型等级文本
	public void UpdateViewModelLevelLabelText(int iLevel)
	{
		if( null == m_cObj )
		{
			return;
		}

		CIsData cData = m_cObj.QueryData();

		if( null == cData )
		{
			return;
		}

		int iRealLvl = cData.GetAttr( (int)EAttrType.EAT_Lvl );

		// Tier for m_threeJieModelTip. Preview level ≤9 gives 0. Level 10–14 gives 1. Above 14
		// gives 2 only when the real level is also above 14. E.g. preview 15 with real 12 gives 1,
		// with icon_05 and the two-jie state shown.
		int iType = 0;

		//进阶
		if( iLevel > 14 )
		{
			//14级以上
			if( iRealLvl > 14 )
			{
				iType = 2;
			}else
			{
				iType = 1;
				if( null != m_spriteModelLevel[1] )
				{
					m_spriteModelLevel[1].spriteName = "icon_05";
				}

				if( m_curretState )
				{
					m_curretState.gameObject.SetActive(false);
				}

				if( m_twoJieState )
				{
					m_twoJieState.SetActive(true);
				}
			}
		}else if( iLevel > 9 )
		{
			//1阶
			iType = 1;
			if( null != m_spriteModelLevel[1] )
			{
				m_spriteModelLevel[1].spriteName = "icon_00";
			}

			// In the 10–14 band the current-state marker shows only when the real level is exactly
			// 10; otherwise the two-jie state shows.
			bool bCurrent = iRealLvl == 10;

			if( m_curretState )
			{
				m_curretState.gameObject.SetActive(bCurrent);
			}

			if( m_twoJieState )
			{
				m_twoJieState.SetActive(!bCurrent);
			}

		}else
		{
			iType = 0;
		}

		//设置显示
		for( int i = 0; i < m_threeJieModelTip.Length; i++ )
		{
			if( null != m_threeJieModelTip[i] )
			{
				if( iType == i )
				{
					m_threeJieModelTip[i].SetActive(true);
				}else
				{
					m_threeJieModelTip[i].SetActive(false);
				}
			}
		}

		//动画开始
		if( null != m_riderViewModelLvelTweenScale )
		{
			// Each call restarts the tween from scale 0.01 to 1 over 0.5 s.
			m_riderViewModelLvelTweenScale.from = Vector3.one * 0.01f;
			m_riderViewModelLvelTweenScale.to = Vector3.one;
			m_riderViewModelLvelTweenScale.duration = 0.5f;
			m_riderViewModelLvelTweenScale.ResetToBeginning();
			m_riderViewModelLvelTweenScale.PlayForward();
		}
	}

	//强化结束，刷新坐骑模型
	void QiangHuaRefreshModel(bool bQiangHuaSuccess)
	{
		int iPos = -1;
		int iTmpPos = -1;

		for( int i = 0; i < MAX_UP_BUTTON_NUM + 1; i++ )
		{
			if( null != m_riderViewItem[i]  )
			{
				// Every item is asked for its position, but only the first non-negative answer
				// becomes the shared offset. If none is non-negative, no model moves.
				iTmpPos = m_riderViewItem[i].GetCurrentJiePos(bQiangHuaSuccess);

				//设置统一的偏移位置
				if( iPos < 0 )
				{
					iPos = iTmpPos;
				}
			}
		}

		//强化结束后开始刷新模型位置
		if( iPos > -1 )
		{
			for( int i = 0; i < MAX_UP_BUTTON_NUM + 1; i++ )
			{
				if( null != m_riderViewItem[i]  )
				{
					m_riderViewItem[i].QiangHuaRefreshModelPos(iPos);
				}
			}
		}
	}

	//刷新特忧石喂养
	public void UpdateRiderFeedInfo(CIsObject CIsObj = null)
	{
		if( null == m_riderFeedUI )
		{
			m_riderFeedUI = m_classifyPrefabs[0].GetComponent<IcRiderFeedUI>();
		}

		if( null == m_cObj )
		{
			return;
		}

		if( null != m_riderFeedUI )
		{
			m_riderFeedUI.UpdateInfo(m_cObj);
		}

		// Models are repositioned only when the call did not come from the feed button click.
		if( !m_bTriggerFeedBtn )
		{
			QiangHuaRefreshModel(false);
		}
		m_bTriggerFeedBtn = false;	
	}

	//显示升阶开启属性成长的播放动画
	public void ShowRideOpenAttrEffect()
	{
		if( null == m_riderFeedUI )
		{
			m_riderFeedUI = m_classifyPrefabs[0].GetComponent<IcRiderFeedUI>();
		}

		if( null != m_riderFeedUI )
		{
			m_riderFeedUI.SetOpenAttrEffect();
		}
	}

	//光环技能
	public void UpdateRiderSkillLvUpInfo()
	{
		if( null == m_cObj )
		{
			return;
		}

		if( null == m_riderSkillUI )
		{
			// Classify prefab 1 is expected to carry IcRiderSkillUI. The feed UI below is
			// refreshed only if it was already looked up.
			m_riderSkillUI = m_classifyPrefabs[1].GetComponent<IcRiderSkillUI>();
		}

		//更新列表
		if( null != m_cObj )
		{
			m_riderSkillUI.UpdateInfo(m_cObj, 0);
		}

		if( null != m_riderFeedUI )
		{
			m_riderFeedUI.UpdateInfo(m_cObj);
		}
	}

	//光环技能学习请求服务器会返回，刷新下
	public void SkillLvlUpReturn()
	{
		if( null != m_riderSkillUI )
		{
			m_riderSkillUI.UpdateInfo(m_cObj, 0);
			m_riderSkillUI.ShowLearSuccessEffect();
		}
	}

	//刷新强化的结果
	public void RefreshQiangHuaResult(int iResult)
	{
		if( null == m_cObj )
		{
			return;
		}

		if( null == m_riderFeedUI )
		{
			m_riderFeedUI = m_classifyPrefabs[1].GetComponent<IcRiderFeedUI>();
		}

		//先刷新模型
		QiangHuaRefreshModel(iResult == 1);

		if( null != m_riderFeedUI )
		{
			m_riderFeedUI.UpdateInfo(m_cObj);
			m_riderFeedUI.RefreshQiangHuaResult(iResult);
		}

		//特殊好左边框显示的品质变化
		if( iResult == 1 )
		{
			SetNameInfo();
		}
	}

	void Setlan()
	{
		// Close (index 2) gets no label text.
		m_systemButtons[0].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("RiderInfo_1");
		m_systemButtons[1].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("RiderInfo_2");
		m_systemButtons[3].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextBtnRules");
		m_systemButtons[4].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextUnload");
		m_systemButtons[5].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("RiderInfo_3");
	}


	public void BeginWait()
	{
		// Opens the rider wait; CloseWait closes the same wait type.
		CGameWorld.GetApp().WaitStart( EWaitType.EWaitTypeRider );
	}

	public void CloseWait()
	{
		CGameWorld.GetApp().WaitClose( EWaitType.EWaitTypeRider );
	}
}
