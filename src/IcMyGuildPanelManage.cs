/*
 * Drives the guild main panel: it fills in guild name, flag, level, resources and building labels
 * from the guild data manager, and opens sub-panels when building buttons are clicked. On Start a
 * coroutine loads four sub-panel prefabs strictly one after another. Once the last prefab arrives,
 * a sub-panel chosen by the UI manager's gotoTarget may be opened automatically. Opened sub-panel
 * components are kept in fields so the many public Update and Refresh methods, called from
 * elsewhere with server results, can forward to them, or do nothing when that sub-panel was never
 * opened. The panel also runs the red-envelope form, the guild-war sign-up slide-in and the
 * marvel-tree popup, and releases textures and click handlers in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IcMyGuildPanelManage : MonoBehaviour 
{
	/// <summary>
	/// Indices of the building buttons, also used as indices into m_iJZInfo, m_oJianZhuLabs and
	/// m_Upbtn. BT_Max (6) is itself used as a slot, because those arrays hold BT_Max + 1 = 7
	/// entries and the loops run over 0..6.
	/// </summary>
	private enum ButtonType
	{
		BT_Dating	= 0,
		BT_Jiuguan	= 1,
		BT_TuShuguang = 2,
		BT_ShouBao	= 3,
		BT_Shangdian = 4,
		BT_Qiji = 5,
		BT_Max		= 6,
	};
	
	/// <summary>
	/// Indices of the red-envelope form buttons, passed back by the click listeners registered in
	/// InitButtons. The two type values are the selectable envelope kinds, and max equals the
	/// number of buttons.
	/// </summary>
	private enum eHongbaoBtnType
	{
		send		= 0,
		close		= 1,
		HongbaoType1  = 2,
		HongbaoType2	  = 3,//4个发红包按钮
		max			= 4,
	};
	
	private const int MAX_BUTTON_NUM = 6;
	private const int MAX_LEVEL_TWO_NUM = 4;
	private const int MAX_HONGBAOBTN_NUM = 4;
	/// <summary>
	/// Raised once per TimeDaojishi call.
	/// </summary>
	public int m_iOpenGuildTime;
	
	[SerializeField] private GameObject m_closeBtn	= null;
	[SerializeField] private UITexture m_bg = null;
	[SerializeField] private UITexture m_Closebg = null;
	/// <summary>
	/// Each flag holds what MyTxtResources.GetTmpPic returned for one texture in SetPic. OnDestroy
	/// calls Resources.UnloadAsset on a texture only when its flag is false.
	/// </summary>
	private bool m_bloadingBgUpdate = false;
	private bool m_bloadingBgClose = false;
	private bool m_bloadShuijinBg = false;
	private bool m_bloadHongbao = false;
	[SerializeField] private GameObject m_levelTwoParent = null;
	[SerializeField] private GameObject m_zhezhao = null;
	
	
	[SerializeField] private GameObject m_guildfightXuanzhan = null;
	[SerializeField] private GameObject m_guildfightXuanzhanBtn = null;
	[SerializeField] private GameObject m_guildfightCloseBtn = null;
	
	[SerializeField] private UITexture m_SendHongbaoBtn = null;
	[SerializeField] private GameObject m_HongbaoRuleBtn = null;
	
	[SerializeField] private GameObject m_MagicUi = null;
	[SerializeField] private UILabel m_MagicguildName = null;
	[SerializeField] private UILabel m_MagicLvl = null;
	[SerializeField] private UILabel m_KaiQiLab = null;
	[SerializeField] private GameObject m_MagicClose = null;
	[SerializeField] private UITexture m_ShuijingBg = null;
	[SerializeField] private GameObject m_XuanzhanBtn = null;
	
	[SerializeField] private UISprite m_zheZhaoBg = null;
	[SerializeField] private UILabel m_guildName = null;
	[SerializeField] private UILabel m_guildLvl = null;
	[SerializeField] private UILabel m_guildGonggao = null;
	[SerializeField] private UISprite m_guildFlag = null;
	[SerializeField] private UILabel m_guildExp = null;
	[SerializeField] private UISlider m_guildSlider = null;
	[SerializeField] private GameObject m_guildTuiHui= null;
	[SerializeField] private GameObject m_guildGuanLi= null;
	
	private int m_guildId = 0;
	[SerializeField] private UITexture m_VsTex = null;
	/// <summary>
	/// Plays the same role as the flags above, for the VS texture loaded in UpdateFightState.
	/// </summary>
	private bool bLoad = false;//判断贴图是否已经加载了
	
	public string GUILD_FUBEN_PATH    = "ui/window/myguildpanel/guild_fuben.prefab";
	public string GUILD_DUIHUAN_PATH    = "ui/window/myguildpanel/guild_duihuan.prefab";
	public string GUILD_CHENGYUAN_PATH = "ui/window/myguildpanel/guild_chengyuan.prefab";
	public string GUILD_DATING_PATH = "ui/window/myguildpanel/guild_DatingUi.prefab";
	/// <summary>
	/// Maps a load slot 0..3 to its prefab path. It is filled by SetDictionaryPath before the load
	/// coroutine reads it.
	/// </summary>
	private Dictionary<int, string> m_PerfabPath = new Dictionary<int, string>();
	/// <summary>
	/// Holds one loader component per slot, each added to m_levelTwoParent. DestroyPanel unloads
	/// and clears them.
	/// </summary>
	private IcLoaderAsset[] m_loader = new IcLoaderAsset[MAX_LEVEL_TWO_NUM];
	/// <summary>
	/// Slot whose load is in flight. EntityLoaded relies on it to know where to store the result,
	/// which works only because loads run one at a time.
	/// </summary>
	private int m_loaderType = -1;
	/// <summary>
	/// False while a load is pending. The coroutine waits on this flag before starting the next
	/// slot.
	/// </summary>
	private bool finishied = true;
	
	private IcRegulator m_regulator = null;
	
	[SerializeField] private UILabel m_GuildGold	= null;
	[SerializeField] private UILabel m_GuildWood	= null;
	[SerializeField] private UILabel m_GuildStone	= null;
	[SerializeField] private UILabel m_GuildCrystal	= null;
	
	private IcGuildChengYuanUI m_guildChengyuanUI;
	private IcGuildDatingUi    m_guildDaTingUI;
	private IcGuildFuBenUI     m_guildFubenUI;
	
	
	
	
	/*--------------------*/
	[SerializeField] private UILabel[] m_oJianZhuLabs = new UILabel[(int)ButtonType.BT_Max+1];
	/// <summary>
	/// Loaded sub-panel prefabs by slot. A null entry means that prefab has not arrived yet, so
	/// clicks that need it do nothing.
	/// </summary>
	public GameObject[] m_downOperateObjs = new GameObject[MAX_LEVEL_TWO_NUM];
	[SerializeField] private UILabel[] m_MagicAddInfo = new UILabel[3];
	[SerializeField] private UISprite m_guanliTip = null;
	[SerializeField] private GameObject[] m_Upbtn = new GameObject[(int)ButtonType.BT_Max+1];
	
	//发红包界面
	[SerializeField] private GameObject[] m_HongbaoBtn = new GameObject[MAX_HONGBAOBTN_NUM];
	[SerializeField] private GameObject m_HongbaoPlane = null;
	[SerializeField] private UIInput m_InputPeopleNum=null;
	[SerializeField] private UIInput m_InputMoneyNum=null;
	[SerializeField] private UIInput m_InputStr=null;
	[SerializeField] private UILabel m_GuildAllNum=null;
	[SerializeField] private GameObject m_clickEffect=null;
	/// <summary>
	/// Selected envelope kind: 2 or 3 after a selection, and -1 until one is chosen.
	/// </summary>
	private int m_iHongbaoType = -1;
	/// <summary>
	/// Guild member count captured when the form opens. The send check rejects more recipients than
	/// this.
	/// </summary>
	private int m_imax = 0;
	//缓动UI
	[SerializeField] private GameObject m_leftUpObj;//左上角UI
	
	
	
           /*--------------------*/
	void Awake()
	{
		// Registering here lets the UI manager route server updates to this panel; OnDestroy sets
		// the reference back to null.
		CGameWorld.GetGuildDataManage().LookMyGuild();
		IcCommonUIManager.Instance.MyGuildPanelManage = this;
	}
	
	void Start () 
	{
		// StartCoroutine runs the coroutine up to its first yield immediately, so the path table
		// must be filled before the next line.
		SetDictionaryPath();
		StartCoroutine(SetTwoLevelPanel());
		InitButtons();
		
		SetInfo();
		InitLanguage();
		// The regulator is created only here, so Update starts polling SetTip after Start. SetTip
		// is also called once directly below.
		m_regulator = new IcRegulator(1.0f);
		
		SetTip();
		SetPic();
		
		// The send-envelope button is hidden when the guild envelope activity is not running.
		bool bcheck = IcOpActivityData.HasActivity(eOperatingActivity.GuildHongbao);
		if(!bcheck)
		{
			m_SendHongbaoBtn.gameObject.SetActive(false);
		}
	}
	
	void InitLanguage()
	{
		m_XuanzhanBtn.GetComponent<UILabel>().text = Language.Get("TextBtnXuanZhan");
		
		transform.FindChild("infos/guild_Magic/infos/AddPeo").GetComponent<UILabel>().text = Language.Get("TextGuildBattleAddTitle");
		transform.FindChild("infos/guild_Magic/infos/shuijing Name").GetComponent<UILabel>().text = Language.Get("TextGuildBattleCystal");
		transform.FindChild("infos/GuildFight/lab").GetComponent<UILabel>().text = Language.Get("TextGuildFightTitle");
		transform.FindChild("gonggao/bg/name").GetComponent<UILabel>().text = Language.Get("GuildTextGongGao");
	}
	
	public void TimeDaojishi()
	{
		// The hall sub-panel's countdown is refreshed on the same call, but only while that panel
		// exists and is active.
		m_iOpenGuildTime ++;
		
		if(m_guildDaTingUI != null && m_guildDaTingUI.gameObject.activeSelf)
		{
			m_guildDaTingUI.ShowTimeDaoJiShi();
		}
	}
	/*--------------------*/
	private void SetDictionaryPath()
	{
		// Slot keys match the ButtonType values that use them: 0 for the hall and 1 for the tavern
		// members panel. Slot 3 is used by the guard button.
		m_PerfabPath.Add(0, GUILD_DATING_PATH);
		m_PerfabPath.Add(1, GUILD_CHENGYUAN_PATH);
		m_PerfabPath.Add(2, GUILD_DUIHUAN_PATH);
		m_PerfabPath.Add(3, GUILD_FUBEN_PATH);
	}
	
	
	//重大调整
	IEnumerator SetTwoLevelPanel()
	{
		// Each pass waits until finishied is true, sets it false, records the slot and starts a
		// load whose callback, EntityLoaded, sets it true again. A slot with no path is skipped
		// without touching the flag.
		for(int i = 0; i < MAX_LEVEL_TWO_NUM; ++i)
		{
			while(finishied == false)
			{
				yield return 0;
			}
			
			string path = null;
			if(!m_PerfabPath.TryGetValue(i, out path))
			{
				continue;
			}
			finishied = false;
			m_loaderType = i;
			m_loader[i] = m_levelTwoParent.AddComponent<IcLoaderAsset>();
			m_loader[i].SetAssetPath(path,"prefab",null);
			m_loader[i].SetLoadedCallback(EntityLoaded);
			m_loader[i].StartLoad();
		}
	}
	
	private void EntityLoaded(UnityEngine.Object asset)
	{
		// The asset is stored under the slot recorded before the load started, not under a value
		// passed by the loader.
		m_downOperateObjs[m_loaderType] = (asset as GameObject);
		finishied = true;
		
		// Slot 3 is the final load, so all prefabs are in place only at this point; the auto-open
		// in InitTriggers depends on that.
		if(m_loaderType == 3)
		{
			InitTriggers();
		}
	}
	
	private void DestroyPanel()
	{
		for(int i = 0; i < MAX_LEVEL_TWO_NUM; ++i)
		{
			if(null != m_loader[i])
			{
				// Each loader is unloaded with true and its slot cleared, so a second call does
				// nothing.
				m_loader[i].UnloadAssetBundle(true);
				m_loader[i] = null;
			}
		}
	}
	
	private void InitTriggers()
	{
		// For the two hall targets, m_state is written after OnTriggerButtonEvent, because opening
		// the hall there sets Dating_guanli, and the later write replaces it.
		EMaterialDefault emd = IcCommonUIManager.Instance.gotoTarget;
		switch(emd)
		{
		case EMaterialDefault.EMD_GuildJuanXian:
			this.OnTriggerButtonEvent(m_oJianZhuLabs[0].parent.gameObject, 0);
			IcGuildDataManage.m_state = IcGuildDataManage.OpenDatingUi.Dating_Juanxian;
			break;
		case EMaterialDefault.EMD_GuildXuanzhan:
			this.OnTriggerButtonEvent(m_oJianZhuLabs[0].parent.gameObject, 0);
			IcGuildDataManage.m_state = IcGuildDataManage.OpenDatingUi.Dating_xuanzhan;
			break;
		case EMaterialDefault.EMD_GuildFuBen:
			this.OnTriggerButtonEvent(m_oJianZhuLabs[3].parent.gameObject, 3);
			break;
		default:
			break;
		}
		
		// The target is reset so that opening the panel again does not repeat the jump.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}
	
	private void InitButtons()
	{
		// The click target is the parent of each building label. Both it and the matching upgrade
		// button are registered with the slot index, which UIEventListener passes back to the
		// handler.
		for(int i = 0; i < (int)ButtonType.BT_Max + 1; i++)
		{
			GameObject go = m_oJianZhuLabs[i].transform.parent.gameObject;
			if(null != go)
			{	
				UIEventListener.Get(go, i).onClickIndex += this.OnTriggerButtonEvent;
				UIEventListener.Get(m_Upbtn[i], i).onClickIndex += this.OnUpButtonEvent;
			}
		}
		
		// Envelope buttons are registered with their eHongbaoBtnType value as the index.
		for(int i = 0; i < MAX_HONGBAOBTN_NUM; i++)
		{
			UIEventListener.Get(m_HongbaoBtn[i], i).onClickIndex += this.HongbaoBtnClick;
		}
		
		UIEventListener.Get(m_guildfightXuanzhanBtn).onClick += GuildPkXuanZhanBtnClick;
		UIEventListener.Get(m_guildfightCloseBtn).onClick += OnBaomingClose;
		UIEventListener.Get(m_SendHongbaoBtn.gameObject).onClick += SendHongbaoClick;
		UIEventListener.Get(m_HongbaoRuleBtn).onClick += HongbaoRuleClick;
		
		UIEventListener.Get(m_closeBtn).onClick +=CloseBtnClick;
		UIEventListener.Get(m_MagicClose).onClick +=MagicCloseBtnClick;
		UIEventListener.Get(m_XuanzhanBtn).onClick +=MagicXuanzhanClick;
		UIEventListener.Get(m_VsTex.gameObject).onClick += GoInDatingClick;
	}
	
	private void SetPic()
	{
		// The returned flags decide in OnDestroy whether each texture is unloaded.
		m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Guild/bg_002", m_bg);
		m_bloadingBgClose = MyTxtResources.GetTmpPic("uipic/Guild/icon_001", m_Closebg);
		m_bloadShuijinBg = MyTxtResources.GetTmpPic("uipic/Guild/bg_009", m_ShuijingBg);
		m_bloadHongbao = MyTxtResources.GetTmpPic("uipic/Others/icon_017", m_SendHongbaoBtn);
	}
	
	void OnDestroy()
	{
		// 释放图片资源
		if(null != m_bg)
		{
			// m_Closebg is released inside m_bg's null check, so it is handled only when m_bg is
			// still set.
			if(!m_bloadingBgUpdate)
			{
				Resources.UnloadAsset(m_bg.mainTexture);
			}
			if(!m_bloadingBgClose)
			{
				Resources.UnloadAsset(m_Closebg.mainTexture);
			}
			m_bg.mainTexture = null;
			m_bg = null;
			m_Closebg.mainTexture = null;
			m_Closebg = null;
		}
		
		if(null != m_VsTex)
		{
			if(!bLoad)
			{
				Resources.UnloadAsset(m_VsTex.mainTexture);
			}
			m_VsTex.mainTexture = null;
			m_VsTex = null;
		}
		
		if(null != m_ShuijingBg)
		{
			if(!m_bloadShuijinBg)
			{
				Resources.UnloadAsset(m_ShuijingBg.mainTexture);
			}
			m_ShuijingBg.mainTexture = null;
			m_ShuijingBg = null;
		}
		
		if(null != m_SendHongbaoBtn)
		{
			if(!m_bloadHongbao)
			{
				Resources.UnloadAsset(m_SendHongbaoBtn.mainTexture);
			}
			m_SendHongbaoBtn.mainTexture = null;
			m_SendHongbaoBtn = null;
		}
		
		// Removes the building and upgrade handlers added in InitButtons, for the same 7 slots.
		for(int i = 0; i < (int)ButtonType.BT_Max + 1; i++)
		{
			GameObject go = m_oJianZhuLabs[i].transform.parent.gameObject;
			if(null != go)
			{
				UIEventListener.Get(go, i).onClickIndex -= this.OnTriggerButtonEvent;
			}
			
			UIEventListener.Get(m_Upbtn[i], i).onClickIndex -= this.OnUpButtonEvent;
		}
		
		UIEventListener.Get(m_guildfightXuanzhanBtn).onClick -= GuildPkXuanZhanBtnClick;
		UIEventListener.Get(m_guildfightCloseBtn).onClick -= OnBaomingClose;
		
		UIEventListener.Get(m_closeBtn).onClick -= CloseBtnClick;
		UIEventListener.Get(m_MagicClose).onClick -= MagicCloseBtnClick;
		UIEventListener.Get(m_XuanzhanBtn).onClick -= MagicXuanzhanClick;
		
		// Clears the manager's reference before the sub-panel asset bundles are unloaded.
		IcCommonUIManager.Instance.MyGuildPanelManage = null;
		DestroyPanel();
	}
	
	//关闭界面
	private void CloseBtnClick(GameObject go)
	{
		if(null == go)
		{
			return;
		}
		
		// Deletes this window, clears the guild data manager's list and restores the map's window
		// state.
		IcCommonUIManager.Instance.DeleteWindow("myguildpanel",true);
		CGameWorld.GetGuildDataManage().ClearList();
		IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true, false, false);
	}
	
	private void OnTriggerButtonEvent(GameObject  go,  int index)
	{
		if(null == m_levelTwoParent)
		{
			return;
		}
		
		// The index comes from the listener registration, so it is one of 0..6.
		ButtonType type =(ButtonType)index;
		stMyGuildData guildDataM = CGameWorld.GetGuildDataManage().GetMyGuildData();
		if(null == guildDataM)
		{
			return;
		}
		//建筑
		if(index !=0 )
		{
			// Buildings other than 0 (hall), 1 (tavern) and 5 (marvel tree) are blocked at level
			// 0. For example, a click on slot 3 with level 0 shows the text for key
			// JIESHAO_GUILDJZ_3 and returns.
			int lvl = guildDataM.m_iJZInfo[index];
			if(index != 0 && index !=1 &&index != 5 && lvl == 0)
			{
				string strTip = string.Format(Language.Get("JIESHAO_GUILDJZ_" + index));
				IcMessageBox.PushMessage(strTip);
				return;
			}
		}
			
		switch(type)
		{
		case ButtonType.BT_Dating: //大厅
			//设置遮罩
			if (null != m_downOperateObjs[index])
			{
				SetZheZhao(true);
				GameObject  itemObj = CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);
				m_guildDaTingUI = itemObj.GetComponent<IcGuildDatingUi>();
				IcGuildDataManage.m_state = IcGuildDataManage.OpenDatingUi.Dating_guanli;
			}
			break;
		case ButtonType.BT_Jiuguan: //酒馆
			if (null != m_downOperateObjs[index])
			{
				SetZheZhao(true);
				GameObject itemObj = CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);
				m_guildChengyuanUI = itemObj.GetComponent<IcGuildChengYuanUI>();
				IcGuildChengYuanUI.Nowbtnsys = topButtonSys.LISTMEMBER;
			}
			break;
		// The library and shop buttons leave this panel. They clear the activity panel, open
		// chargepanel, and then write gotoTarget.
		case ButtonType.BT_TuShuguang:
			IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),false, false, false);
			IcCommonUIManager.Instance.DeleteWindow("activitypanel",true);
			IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildLibrary;
			break;
		case ButtonType.BT_ShouBao: //守护
			if (null != m_downOperateObjs[index])
			{
				SetZheZhao(true);
				GameObject itemObj = CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[index]);
				m_guildFubenUI = itemObj.GetComponent<IcGuildFuBenUI>();
			}
			break;
		case ButtonType.BT_Shangdian:
			IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),false, false, false);
			IcCommonUIManager.Instance.DeleteWindow("activitypanel",true);
			IcCommonUIManager.Instance.OpenWindow("chargepanel", false, true);
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildMystery;
			break;
		// The marvel-tree popup is part of this panel, not a loaded prefab.
		case ButtonType.BT_Qiji://奇迹树
			if(m_MagicUi != null)
			{
				m_MagicUi.SetActive(true);
				InitMagicInfo();
			}
			break;
		// Reached by slot 6 when its level is nonzero.
		default:
			IcMessageQueue.PushMessage("暂未开放");
			break;
		}
	}
	
	private void InitMagicInfo()
	{
		m_MagicguildName.text = CGameWorld.MainRole().guildName;
		stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
		if(data == null)
		{
			return;
		}
		
		// Slot 5 is the marvel tree (BT_Qiji). Its level selects the upgrade info row used below.
		int jzLvl = data.m_iJZInfo[5];
		
		IcGuildDataManage.CjzUpInfo cInfo = CGameWorld.GetGuildDataManage().GetGuildJzInfo(jzLvl, 5);
		if(cInfo == null)
		{
			return;
		}
		m_MagicLvl.text = string.Format(Language.Get("TextGuildMarvalLv") +"：{0}",jzLvl);
		m_MagicAddInfo[0].text = string.Format(Language.Get("TextGuildFinalDamage")+" + {0}%", cInfo.m_iVNum);
		// The durability bonus is the level times 100; for example, level 4 shows +400%.
		m_MagicAddInfo[1].text =  string.Format(Language.Get("TextGuildDurable")+" + {0}%", (jzLvl * 100));
		// Reflect damage is active only from level 6. At level 7 it shows (7-5)*3 = 6%.
		if(jzLvl < 6)
		{
			m_KaiQiLab.color = Color.red;
			m_KaiQiLab.text = string.Format(Language.Get("TextGuildActivateLv"));
			m_MagicAddInfo[2].color = Color.gray;
			m_MagicAddInfo[2].text = string.Format(Language.Get("TextGuildReflectDamage"));
		}
		else
		{
			m_KaiQiLab.color = Color.green;
			m_KaiQiLab.text = string.Format(Language.Get("TextGuildActived"));
			m_MagicAddInfo[2].color = new Color(206/255.0f,176/255.0f,137/255.0f);
			m_MagicAddInfo[2].text = string.Format(Language.Get("TextGuildReflectDamage")+" + {0}%", ((jzLvl-5)*3));
		}
	}
	
	private void MagicCloseBtnClick(GameObject go)
	{
		if(null == go)
		{
			return;
		}
		
		m_MagicUi.SetActive(false);
	}
	
	private void MagicXuanzhanClick(GameObject go)
	{
		if(null == go)
		{
			return;
		}
		
		m_MagicUi.SetActive(false);
		
		GameObject dataObj = m_oJianZhuLabs[0].transform.parent.gameObject;
		if(null == dataObj)
		{
			return;
		}
		// Opening the hall here sets Dating_guanli, so the next line must follow it to switch to
		// the war-declaration state.
		this.OnTriggerButtonEvent(dataObj, 0);
		IcGuildDataManage.m_state = IcGuildDataManage.OpenDatingUi.Dating_xuanzhan;
	}
	
	
	public void SetZheZhao(bool state)
	{
		if(null != m_zhezhao)
		{
			m_zhezhao.SetActive(state);
			// Only showing the mask sets its colour, to black at alpha 200/255; hiding it leaves
			// the colour as it was.
			if(state)
			{
				ZheZhaoAlpha = new Color(0.0f, 0.0f, 0.0f, 200/255.0f);
			}
		}
	}
	
	public void SetGonggaoAgain()
	{
		stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
		if(data == null)
		{
			return;
		}
		// Rereads the notice text from the current guild data into its label.
		GuildGongGao = data.m_iGongGao;
	}
	
	/*--------------------*/
	public Color ZheZhaoAlpha
	{
		set
		{
			if (null != m_zheZhaoBg)
			{
				m_zheZhaoBg.color = value;
			}
		}
	}
	/*--------------------*/
	private string GuildName
	{
		set
		{
			if (null != m_guildName)
			{
				m_guildName.text = value;
			}
		}
	}
	
	private string GuildLvl
	{
		set
		{
			if (null != m_guildLvl)
			{
				m_guildLvl.text = value;
			}
		}
	}
	
	private string GuildGongGao
	{
		set
		{
			if (null != m_guildGonggao)
			{
				m_guildGonggao.text = value;
			}
		}
	}
	
	private string GuildFlag
	{
		set
		{
			if (null != m_guildFlag)
			{
				m_guildFlag.spriteName = value;
				// Resizes the sprite to the new sprite's native size.
				m_guildFlag.MakePixelPerfect();
			}
		}
	}
	
	private string GuildExp
	{
		set
		{
			if (null != m_guildExp)
			{
				m_guildExp.text = value;
			}
		}
	}
	
	private float GuildSlider
	{
		set
		{
			if (null != m_guildSlider)
			{
				m_guildSlider.value = value;
			}
		}
	}

	public void SetInfo()
	{
		IcPlayer player = CGameWorld.MainRole();
		m_guildId = CGameWorld.MainRole().m_iGuildId;
		
		// With no guild (id below 1), the name and flag labels keep their previous contents.
		if (m_guildId < 1)
		{
			return;
		}

		GuildName =player.guildName;
		GuildFlag= GetGuildFlag(player.m_iGuildQiZhi);
	}

	private string GetGuildFlag(int flag)
	{
		string picname = string.Empty;
		// Maps a flag value to a sprite name: 0 gives "5", 1 gives "4", 2 gives "3", and every
		// other value gives "2".
		switch (flag)
		{
		case 0:
			picname = "5";
			break;
		case 1:
			picname = "4";
			break;
		case 2:
			picname = "3";
			break;
		case 3:
		default:
			picname = "2";
			break;
		}
		return picname;
	}

	public void UpdateInfo(stMyGuildData pData)
	{
		if(null == pData)
		{
			return;
		}

		
		int lvl = pData.m_iJZInfo[0];
		int paihangId = pData.m_iGuildPaiHangIndex;
		// Text_GuildLv receives the hall level as {0} and the ranking index as {1}.
		GuildLvl = string.Format(Language.Get("Text_GuildLv"), lvl, paihangId);	//等级
		
		int exp = pData.GetAttr(IcGuildDataManage.GUILD_ATTR_EXP);
		int max = 0;
		
		if (max > 0)
		{
			GuildExp = string.Format("{0}/{1}", exp, max);
			GuildSlider = exp/((float)max);
		}

		GuildGongGao = pData.m_iGongGao;
		//公会按钮缓动
		SetUIEffect();
		UpdateJzlvl(pData);
		
		SetMoneyInfo();//资源数量
		
		UpdateFightState(pData);
		
	}
	
	private void UpdateFightState(stMyGuildData pData)
	{
		if(null == pData)
		{
			return;
		}
		
		int iFightState = pData.m_iFightState;
		// Any positive fight state shows the VS entry; zero or negative hides it.
		bool bTex = iFightState > 0 ? true:false;
		
		
		GameObject goT = m_VsTex.transform.parent.gameObject;
		if(null == goT)
		{
			return;
		}
		goT.SetActive(bTex);
		if( bTex)
		{
			// The texture is loaded only while the entry is shown, and bLoad records the result
			// for OnDestroy.
			bLoad = MyTxtResources.GetTmpPic("uipic/Guild/vs", m_VsTex);
		}
	}
	
	private void GoInDatingClick(GameObject go)
	{
		if(null == go)
		{
			return;
		}
		
		// Opens the hall sub-panel directly in the war-declaration state, skipping the level gate
		// in OnTriggerButtonEvent.
		if (null != m_downOperateObjs[0])
		{
			SetZheZhao(true);
			GameObject itemObj = CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[0]);
			m_guildDaTingUI = itemObj.GetComponent<IcGuildDatingUi>();
			IcGuildDataManage.m_state = IcGuildDataManage.OpenDatingUi.Dating_xuanzhan;
		}
	}
	
	private void UpdateJzlvl(stMyGuildData pData)
	{
		if(null == pData)
		{
			return;
		}
		
		// Walks all 7 slots, setting each upgrade button's visibility and each label to "name
		// Lv.n".
		for(int i = 0; i < (int)ButtonType.BT_Max + 1; ++i)
		{
			IcGuildDataManage.CjzUpInfo nowCInfo = CGameWorld.GetGuildDataManage().GetGuildJzInfo(pData.m_iJZInfo[i],i);
			if(nowCInfo == null)
			{
				// A missing info row ends the whole loop, so later slots keep their previous
				// labels and button state.
				return;
			}
			
			int curLvl = pData.m_iJZInfo[i];
			bool canUplvl = true;
			IcGuildDataManage.CjzUpInfo nextCinfo = null;
			// Level 10 or above counts as maxed, so the next-level lookup and the resource check
			// are skipped.
			if(curLvl >= 10)
			{
				canUplvl = false;
			}
			else
			{
				nextCinfo = CGameWorld.GetGuildDataManage().GetGuildJzInfo(pData.m_iJZInfo[i] +1,i);
				if(nextCinfo == null)
				{
					return;
				}
			}
			
			if(nextCinfo != null)
			{
				// Compares four guild attributes, starting at GUILD_ATTR_MONEY, against the next
				// level's needs. For example, a need of 500 with 400 held hides the button.
				for(int j = 0; j < 4; ++j)
				{
					int guildM = pData.GetAttr(j + IcGuildDataManage.GUILD_ATTR_MONEY);
					int gNeed = nextCinfo.m_iNeed[j];
					//建设不用关心j值为0的情况
					if(j!=0 && gNeed >=9999999)
					{
						canUplvl = false;
						break;
					}
					
					if(guildM < gNeed)
					{
						canUplvl = false;
						break;
					}
				}
			}
			
			// The building's current-level row gives the hall level it requires. The hall level
			// (slot 0) below that blocks the upgrade.
			int iNeedlvl = CGameWorld.GetGuildDataManage().GetGuildJzInfo(curLvl, i).m_NeedLvl;
			if(CGameWorld.GetGuildDataManage().GetMyGuildData().m_iJZInfo[0] < iNeedlvl)
			{
				canUplvl = false;
			}
			m_Upbtn[i].SetActive(canUplvl);
			string strNowlj = nowCInfo.m_strName;
			strNowlj = string.Format("{0} Lv.{1}", strNowlj, pData.m_iJZInfo[i]);
			m_oJianZhuLabs[i].text = strNowlj;
		}
	}
		
	private void OnUpButtonEvent(GameObject go, int index)
	{
		// Accepts indices 0..11. Every upgrade button opens the hall sub-panel in its building
		// state, whatever the index.
		if(null == go || index < 0 || index >= ((int)ButtonType.BT_Max)*2)
		{
			return;
		}
		
		if (null != m_downOperateObjs[0])
		{
			SetZheZhao(true);
			GameObject itemObj = CUtil.AddChild(m_levelTwoParent, m_downOperateObjs[0]);
			m_guildDaTingUI = itemObj.GetComponent<IcGuildDatingUi>();
			IcGuildDataManage.m_state = IcGuildDataManage.OpenDatingUi.Dating_jianzhu;
		}
	}

	/**
	 * 工会等级，和经验值变化时更新
	 */
	private void UpdateInfo(int iLvl, int iExp)
	{
		// Only the level label is written here, as "Lv.n".
		GuildLvl = string.Format("Lv.{0}", iLvl);	//等级
		int max = 0;	//公会经验上限
		if (max > 0)
		{
			GuildExp = string.Format("{0}/{1}", iExp, max);
			GuildSlider = iExp/((float)max);
		}
	}
	
	void Update () 
	{
		// SetTip reruns each time the regulator reports ready.
		if(null != m_regulator && m_regulator.IsReady())
		{
			SetTip();
		}
	}
	
	
	
	/*----------资源获取--------*/
	private string GuildGold
	{
		set
		{
			if (null != m_GuildGold)
			{
				m_GuildGold.text = value;
			}
		}
	}
	
	private string GuildWood
	{
		set
		{
			if (null != m_GuildWood)
			{
				m_GuildWood.text = value;
			}
		}
	}
	
	private string GuildStone
	{
		set
		{
			if (null != m_GuildStone)
			{
				m_GuildStone.text = value;
			}
		}
	}
	
	private string GuildCrystal
	{
		set
		{
			if (null != m_GuildCrystal)
			{
				m_GuildCrystal.text = value;
			}
		}
	}
	
	public void SetMoneyInfo()
	{
		stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
		if(data == null)
		{
			return;
		}
		// Writes the four resource attributes as plain integers.
		GuildGold = data.GetAttr(IcGuildDataManage.GUILD_ATTR_MONEY).ToString();
		GuildWood = data.GetAttr(IcGuildDataManage.GUILD_ATTR_WOOD).ToString();
		GuildStone = data.GetAttr(IcGuildDataManage.GUILD_ATTR_STOE).ToString();
		GuildCrystal = data.GetAttr(IcGuildDataManage.GUILD_ATTR_SUIJIN).ToString();
	}
	
	
	//进入PK前 状态更新
	public void UpdateGuildPkbaomingInfo(CG_CmdPacket pPacket)
	{
		if(null == pPacket)
		{
			return;
		}
		
		// The result byte is read before the switch, so it is consumed even when the fight state
		// matches no case.
		sbyte result = pPacket.ReadSByte();
		switch(stMyGuildData.m_iGuildFightState)
		{
		// In state 1, a nonzero result slides in the declare-war panel, and zero reports that the
		// guild has already entered.
		case 1:
			if(result !=0 )//宣战按钮
			{
				NoBaoming();
			}
			else
			{
				IcMessageQueue.PushMessage(Language.Get("TextGuildHasEnter"));//已报名
			}
			break;
		// In states 2 to 4, zero closes this panel and opens the fight window, and nonzero reports
		// that the guild has not entered.
		case 2:
		case 3:
		case 4:
			if(result !=0)
			{
				IcMessageQueue.PushMessage(Language.Get("TextGuildNotEnter"));
			}
			else
			{
				HaveBaomingBuzhenIng();
			}
			break;
		default:
			break;
		}
	}
	
	//解散公会时服务端发送
	public void UpdateGuildPkbaoming(CG_CmdPacket pPacket)
	{
		if(null == pPacket)
		{
			return;
		}
		sbyte result = pPacket.ReadSByte();
		// Only a zero result reports success and slides the sign-up panel back out.
		if(result != 0)//0成功
		{
			return;
		}
		else
		{
		
			IcMessageQueue.PushMessage(Language.Get("TextGuildHasBeenEnter"));
			OnBaomingClose(m_guildfightCloseBtn);
		}
	}
	
	private void NoBaoming()
	{
		TweenPosition tween = m_guildfightXuanzhan.GetComponent<TweenPosition>();
		if(null != tween)
		{
			// Plays the panel's position tween forward; OnBaomingClose plays the same tween in
			// reverse.
			tween.PlayForward();
		}
	}
	
	private void HaveBaomingBuzhenIng()//有报名，可以布阵
	{
		// Deletes this window, opens the guild fight window, and then deactivates this object.
		IcCommonUIManager.Instance.DeleteWindow("myguildpanel", true);
		IcCommonUIManager.Instance.OpenWindow("UiGuildFight", false, true);
		gameObject.SetActive(false);
	}
	
	private void GuildPkXuanZhanBtnClick(GameObject go)
	{
		if(null == go)
		{
			return;
		}
		// The player's guild rank must hold the declare-war power before the sign-up request is
		// sent.
		if(!CGameWorld.GetGuildDataManage().BcanUsePower(CGameWorld.MainRole().m_iGuildZhiWei,EGuildPower.Guild_Xuanzhan))
		{
			IcMessageQueue.PushMessage(Language.Get("POSTION_INSUFFICIENT"));
			return;
		}
		
		CGameWorld.GetGuildDataManage().GuildPkBaoming();
	}
	
	//发送红包
	private void SendHongbaoClick(GameObject go)
	{
		OpenOrCloseHongbaoPlane(true);
	}
	
	private void HongbaoRuleClick(GameObject go)
	{
		// Runs the rule script numbered 41 under the rule folder.
		IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}",41));
	}
	
	private void OnBaomingClose(GameObject go)
	{
		if(null == go)
		{
			return;
		}
		TweenPosition tween = m_guildfightXuanzhan.GetComponent<TweenPosition>();
		if(null != tween)
		{
			TweenPosition posTween = tween.GetComponent<TweenPosition>();
			posTween.PlayReverse();
		}
		
	}
	
	
	public void UpdateRequestList()
	{
		// The member-list forwarders below act only when the members sub-panel was opened during
		// this panel's lifetime, since m_guildChengyuanUI is set only in OnTriggerButtonEvent.
		if(GuildChengYuanUI != null)
		{
			GuildChengYuanUI.UpdateRequestList();
		}
	}
	
	/*
	 *公会战返回
	*/
	public void BXuanzhanBack()
	{
		if(GuildDaTingUI != null)
		{
			GuildDaTingUI.XuanZhanBack();
		}
	}
	
	/*
	*压榨资源返回
	*/
	public void BYaYunBack()
	{
		if(GuildDaTingUI != null)
		{
			GuildDaTingUI.YaYunBack();
		}
	}
	
	public void UpdateRequestFormAllowOrRefuse(int iDataId, bool isagree)
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}
		GuildChengYuanUI.UpdateRequestFormAllowOrRefuse(iDataId, isagree);
		// The locally cached member count is raised by one on each accepted request to match the
		// list without a full refresh. It is stored as a short.
		int memberCount = CGameWorld.GetGuildDataManage().GetMyGuildData().m_iNum;
		if(isagree)
		{
			memberCount++;
		}
		CGameWorld.GetGuildDataManage().GetMyGuildData().m_iNum = (short)memberCount;
	}
	
	public void UpdateStartYule(int[] PaiallNum, int iRsIndex)
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}
		// A negative iRsIndex drops the update.
		if(iRsIndex < 0)
		{
			return;
		}
		GuildChengYuanUI.GetStartOk(PaiallNum, iRsIndex);
	}
	
	public void UpdateChangeYule(int iPaiDianshu, int iPaiWeizhi, int iRsIndex)
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}
		// A negative iRsIndex or iPaiDianshu drops the update.
		if(iRsIndex < 0 || iPaiDianshu <0 || iPaiDianshu <0)
		{
			return;
		}
		GuildChengYuanUI.UpdateChangeYule(iPaiDianshu, iPaiWeizhi, iRsIndex);
	}
	
	public void RefreshYuleGame()
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}
		GuildChengYuanUI.RefreshYuleGame();
	}
	//IcGuildChengYuanUI
	private IcGuildChengYuanUI GuildChengYuanUI
	{
		get
		{
			return m_guildChengyuanUI;
		}
	}
	
	public void UpdateMemberList()
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}
		
		GuildChengYuanUI.UpdateAllMemberList();
	}
	
	/*--------------*/
	public void UpdateGuildFightList()
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		GuildDaTingUI.UpdateGuildFightList();
	}
	
	//更新报名
	public void UpdateLookAgain()
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		GuildDaTingUI.XuanZhanBack();
	}
	
	/*判断是否在第一页签*/
	public bool LookPage()
	{
		if(GuildDaTingUI == null )
		{
			return false;
		}
		// True only when the hall sub-panel exists and is on page 0.
		if(GuildDaTingUI.m_ipage == 0)
		{
			return true;
		}
		return false;
	}
	
	public void UpdateKaichu(int iId)
	{
		if(GuildChengYuanUI == null || iId < 0)
		{
			return;
		}
		// The operate area is turned off before the list is refreshed. The cached member count
		// then drops by one and is stored as a short.
		GuildChengYuanUI.OperatePartEnable = false;
		GuildChengYuanUI.UpdateKaichu(iId);
		int memberCount = CGameWorld.GetGuildDataManage().GetMyGuildData().m_iNum;
		memberCount--;
		CGameWorld.GetGuildDataManage().GetMyGuildData().m_iNum = (short)memberCount;
	}
	
	public void UpdateOperateMemberList()
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}
		GuildChengYuanUI.OperatePartEnable = false;
		GuildChengYuanUI.UpdatekaichuOrTishengOne();
	}
	
	public void UpdateZhiWeiChange(int playerId, int zhiweiId)
	{
		// Negative ids are ignored before the panel check.
		if(playerId < 0 || zhiweiId < 0)
		{
			return;
		}
		if(GuildChengYuanUI == null)
		{
			return;
		}
		GuildChengYuanUI.OperatePartEnable = false;
		GuildChengYuanUI.UpdateZhiWeiChange(playerId, zhiweiId);
	}
	
	public void GetMoreReq()
	{
		if(GuildChengYuanUI == null)
		{
			return;
		}
		GuildChengYuanUI.GetMoreReq();
	}
	
	/*---------更新界面信息-------------*/
	private IcGuildDatingUi GuildDaTingUI
	{
		get
		{
			return m_guildDaTingUI;
		}
	}
	
	public void SetDatingZeZhao(bool state)
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		// Toggles the hall sub-panel's own mask, not this panel's m_zhezhao.
		if(null != GuildDaTingUI.m_Zezhao)
		{
			GuildDaTingUI.m_Zezhao.SetActive(state);
		}
	}
	
	//公会战报名
	public void GetMoreGuildFight()
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		GuildDaTingUI.GetMoreGuildFight();
	}
	
	public void UpdateCaiLiaoInfo(int iIndex, int iNum)
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		
		// Stores the new amount, then refreshes the resource labels, the hall sub-panel and the
		// upgrade buttons so they agree on the new totals.
		CGameWorld.GetGuildDataManage().GetMyGuildData().SetAttr(iIndex, iNum);
		SetMoneyInfo();
		GuildDaTingUI.UpdateInfo();
		//更新建筑升级要求
		UpdateJzlvl(CGameWorld.GetGuildDataManage().GetMyGuildData());
	}
	
	public void UpdateUseMianzhan()
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		GuildDaTingUI.UpdateMianzhanBack();
	}
	
	public void UpdateLvlUp(int iIndex , int ilvl)
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		//更新工会等级
		CGameWorld.GetGuildDataManage().GetMyGuildData().m_iJZInfo[iIndex] = ilvl;
		stMyGuildData data = CGameWorld.GetGuildDataManage().GetMyGuildData();
		if(data == null)
		{
			return;
		}
		//判断更新建设按钮
		UpdateJzlvl(data);
		GuildDaTingUI.UpdateJianshe();
	}
	
	//修改宗旨
	public void UpdateGongGaoInfo()
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		GuildDaTingUI.UpdateGonggao();
	}
	
	//公会日志
	public void UpdateRiZhiInfo(System.Text.StringBuilder str,int iLastT)
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		GuildDaTingUI.UpdateRiZhi(str,iLastT);
	}
	
	//公会宣战自动补充明战入口
	public void UpdateAutoAdd()
	{
		if(GuildDaTingUI != null )
		{
			GuildDaTingUI.UpdateAutoAdd();
		}
	}
	
	//主界面右面板宣言
	public void UpdateXuanYan()
	{
		if(GuildDaTingUI == null )
		{
			return;
		}
		GuildDaTingUI.UpdateXuanYan();
	}
	
	/*----------守护公会信息更新----------*/
	private IcGuildFuBenUI guildfuben
	{
		get
		{
			return m_guildFubenUI;
		}
	}
	public void GetFihtBack()
	{
		// Calls the guard sub-panel directly, so the guard panel must have been opened first.
		guildfuben.InitInfo();
	}
	
	public void RefreshFuben(int index,CG_CmdPacket pPacket)
	{
		if(index < 0|| pPacket == null)
		{
			return;
		}
		// Reads a byte count followed by that many pairs of a short award id and an int amount
		// into fixed three-slot arrays; unused slots stay zero.
		int awardNum = pPacket.ReadByte();
		int[] AwardIdArr = new int[3];
		int[] AwardNumArr = new int[3];
		for(int i = 0;i< awardNum;i++)
		{
			AwardIdArr[i] = pPacket.ReadShort();
			AwardNumArr[i] = pPacket.ReadInt();
		}
		// The award popup is shown even when the guard sub-panel is not open.
		IcShowGetAward.Getready(AwardIdArr,AwardNumArr,false);
		
		IcCommonUIManager.Instance.OpenGetAwardPanel();
		if(guildfuben == null)
		{
			return;
		}
		guildfuben.InitInfo();
		// Hides the boss-info view if the guard panel has one.
		if(guildfuben.m_InterFubenBossInfo != null)
		{
			InterFubenBossInfo(false);
		}
	}
	
	
	/*-----------守护信息的更新-------------*/
	public void InterFubenBossInfo(bool isShow,int iId = -1)
	{
		// Only ids below -1 are rejected; -1 is the default used when hiding.
		if(iId < -1)
		{
			return;
		}
		// Uses the guard sub-panel without a null check, so it must already exist.
		guildfuben.m_InterFubenBossInfo.gameObject.SetActive(isShow);
		if(isShow)
		{
			guildfuben.m_InterFubenBossInfo.ShowFubeInfo(iId);
		}
	}
	/*-----------------*/
	
	public void SelServantAddYongBing(IcRole role)
	{		
		// The role's data id is passed as the callback argument to SendAddMecenary when OK is
		// chosen.
		IcMessageBox.ShowMessage(Language.Get("Text_AtLeast30Minute"), Language.Get("OK"), Language.Get("Cancel"), SendAddMecenary,null, role.m_iDataId);//"确认雇佣时间最少30分钟！"
	}
	
	void SendAddMecenary(object[] args)
	{
		
	}
	
	
		
	/*-------------*/
	private bool GuanLITipEnable
	{
		set
		{
			if (null != m_guanliTip)
			{
				m_guanliTip.enabled = value;
			}
		}
	}
		
	private void SetTip()
	{
		// The management tip is shown only to the Head_Of_Team rank, and only while the UI data
		// manager reports a pending guild request; for every other rank it is hidden.
		if(CGameWorld.MainRole().m_iGuildZhiWei == (int)EGuildFighting.Head_Of_Team)
		{
			GuanLITipEnable=CGameWorld.GetUIDataManager().IsHasGuildRequestMsg;
		}
		else
		{
			GuanLITipEnable = false;
		}
	}
	
	/*------------发红包界面----------*/
	private void OpenOrCloseHongbaoPlane(bool bshow)
	{
		m_HongbaoPlane.SetActive(bshow);
		if(bshow)
		{
			SetRedbagLanguage();
			// Opening clears both numeric inputs and resets the greeting to its default text.
			m_InputMoneyNum.value = string.Empty;
			m_InputPeopleNum.value = string.Empty;
			m_InputStr.value = Language.Get("Tips_Redbag_1");//恭喜发财
			
			stMyGuildData guildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
			if(guildData == null)
			{
				return;
			}
			// If guild data is missing, the form stays open without a member count or a default
			// selection.
			m_imax = guildData.m_iNum;
			m_GuildAllNum.text = string.Format(Language.Get("Tips_Redbag_2"),m_imax);
			
			//默认选择猜拳红包
			HongbaoBtnClick(m_HongbaoBtn[(int)eHongbaoBtnType.HongbaoType1],(int)eHongbaoBtnType.HongbaoType1);
		}
	}
	private void SetRedbagLanguage()
	{
		m_HongbaoPlane.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("Text_Redbag_1");
		m_InputPeopleNum.transform.FindChild("Label (1)").GetComponent<UILabel>().text = Language.Get("Text_Redbag_2");
		m_HongbaoPlane.transform.FindChild("AllguildNum").GetComponent<UILabel>().text = Language.Get("Text_Redbag_3");
		m_InputMoneyNum.transform.FindChild("Label (1)").GetComponent<UILabel>().text = Language.Get("Text_Redbag_4");
		
		m_HongbaoBtn[(int)eHongbaoBtnType.HongbaoType1].GetComponent<UILabel>().text = Language.Get("Text_Redbag_5");
		m_HongbaoBtn[(int)eHongbaoBtnType.HongbaoType2].GetComponent<UILabel>().text = Language.Get("Text_Redbag_6");
		
		m_HongbaoBtn[(int)eHongbaoBtnType.send].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextSend");
		m_HongbaoRuleBtn.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextBtnRules");
	}
	
	private void HongbaoBtnClick(GameObject go,int index)
	{
		// Indices 0..4 pass this check, but index 4 matches no case and does nothing.
		if(null == go || index < 0 || index > (int)eHongbaoBtnType.max)
		{
			return;
		}
		eHongbaoBtnType etype = (eHongbaoBtnType)index;
		switch(etype)
		{
		case eHongbaoBtnType.close:
			OpenOrCloseHongbaoPlane(false);
			break;
		case eHongbaoBtnType.send:
			// Checks run in a fixed order, and the first failure shows its own message: empty
			// amount, empty count, unparsable numbers, more recipients than members, more
			// recipients than amount, then non-positive count or amount.
			if(m_InputMoneyNum.value == string.Empty)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_Redbag_3"));
				return;
			}
			if(m_InputPeopleNum.value == string.Empty)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_Redbag_4"));
				return;
			}
			int ipeoplenum = 0;
			int imoneynum = 0;
			if(!int.TryParse(m_InputPeopleNum.value,out ipeoplenum) || !int.TryParse(m_InputMoneyNum.value,out imoneynum) )
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_Redbag_5"));
				return;
			}
			if(ipeoplenum > m_imax)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_Redbag_6"));
				return;
			}
			// Each recipient needs at least one unit; for example, 5 recipients with an amount of
			// 3 is rejected.
			if(ipeoplenum > imoneynum)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_Redbag_7"));
				return;
			}
			if(ipeoplenum <= 0)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_Redbag_8"));
				return;
			}
			if(imoneynum <= 0)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_Redbag_9"));
				return;
			}
			
			// The amount must not exceed the role's VIP money.
			int viptempmoney = CGameWorld.MainRole().GetVipMoney();
			if(imoneynum > viptempmoney)
			{
				IcMessageQueue.PushMessage(Language.Get("EToClientMsg_4"));
				return;
			}
			
			//发送
			CGameWorld.GetRoleManager().m_NowGuildHongbaoInfo = new stGuildHongbaoInfo();
			// The envelope details and greeting are left on the role manager for the chat window
			// to read.
			CGameWorld.GetRoleManager().m_NowGuildHongbaoInfo.Readdata(ipeoplenum,imoneynum);
			
			CGameWorld.GetRoleManager().m_HongbaoSendStr = m_InputStr.value;
			//发送到聊天发起者界面
			IcCommonUIManager.Instance.m_iHongbaoType = m_iHongbaoType+2;
			
			// Closes every window except the main one, this panel included, before opening city
			// chat.
			IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
			
			IcCommonUIManager.Instance.OpenWindow("citychat",false,true);
			
			
			break;
		case eHongbaoBtnType.HongbaoType1:
		case eHongbaoBtnType.HongbaoType2:
			// Records the kind and moves the click effect under the chosen button, centred on it.
			m_iHongbaoType = index;
			//设置点击特效。
			m_clickEffect.transform.parent = go.transform;
			m_clickEffect.transform.localPosition = Vector3.zero;
			
			break;
		}
	}
	
	/*-------------左上角缓动-----------*/
	public void SetUIEffect()
	{
		if(m_leftUpObj == null)
		{
			return;
		}
		Vector3 lVec = m_leftUpObj.transform.localPosition;
		// Snaps the object to local y 480 first, so the tween always starts from the same point.
		m_leftUpObj.transform.localPosition = new Vector3(lVec.x, 480, lVec.z);

		// Tweens local y down to 210 over 1.2 seconds with a bounce ease, then sends OnComplete to
		// this panel's gameObject.
		iTween.MoveTo(m_leftUpObj, iTween.Hash("y",210,"time",1.2f,"islocal",true,"easetype", iTween.EaseType.easeOutBounce,"oncomplete", "OnComplete","oncompletetarget",gameObject));

	}
}
