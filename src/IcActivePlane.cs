/*
 * Builds and runs a two-level activity menu. Each open activity entry with panel level 0 becomes a
 * top-level button, and every other open entry becomes a small button under the top-level button
 * its panel level points to. Selecting a small button stores its entry in m_pdata. The detail
 * labels, reward slots, go, invite and sign-up handlers all read that shared entry. The go handler
 * checks map, level and activity points, then dispatches by activity id and NPC id range to
 * travel, a script packet, a sub-panel or a special event. Two sub-panels are loaded
 * asynchronously once and then reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//活动面板
public class IcActivePlane : MonoBehaviour
{
	public const int MAX_NUM = 3;
	/// <summary>
	/// Reward item id treated as money in ShowActiveAward; for NPC task entries the amount comes
	/// from the task rather than from the entry.
	/// </summary>
	private const int MONEY_INDEX = 10002;
	/// <summary>
	/// Reward item id treated as experience, with the same task-or-entry rule as the money id.
	/// </summary>
	private const int EXP_INDEX = 10007;
	/// <summary>
	/// Award ids of 0 or above this bound get no visible slot.
	/// </summary>
	private const int MAX_ITEM_NUM = 100000;
	public GameObject m_FirstPlaneModel;
	public GameObject m_SmallButtonModel;
	public UITable m_table;
	[SerializeField]
	private GameObject m_close;
	[SerializeField]
	private GameObject m_GoBtn;
	[SerializeField]
	private GameObject m_YaoQing;
	[SerializeField]
	private GameObject m_LinquBtn;
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private UILabel m_RenwuName;
	[SerializeField]
	private UILabel m_miaosu;
    [SerializeField] 
    private UILabel m_ZuidaCengsu;
    [SerializeField] 
    private UILabel m_NeedHuodong;
    [SerializeField]
    private UILabel m_ShowCishuLab;
	[SerializeField]
	private UILabel m_Kaifanglvl;
	[SerializeField]
	private UILabel[] m_ActiveInfoLab = new UILabel[3];
	[SerializeField]
	private GameObject m_feiShijieBossObj;
	[SerializeField]
	private GameObject m_ShijieBossObj;
    [SerializeField] 
	private GameObject m_TeshuAwarObj;
	[SerializeField]
    private UIGrid m_ShijieBossgrid;
    [SerializeField]
	private GameObject m_classpanel;
    [SerializeField]
    private CworldBossInfo m_ShijieBossModel;
	[SerializeField]
	private UILabel m_ServerTimeShow;

	//活动信息
	private IcActiiveDateManage.CActiveInfodata m_pdata;

	public CworldBossdata m_CbossInfo;

	/// <summary>
	/// Index of the top-level button highlighted after the menu is built; 0 unless InitTriggers
	/// redirects it.
	/// </summary>
	private int m_index;
	[SerializeField]
	private string m_assetPath = "ui/window/HuodongPanel/Xiulianzhidi.prefab";
	[SerializeField]
	private string m_assetExChangePath = "ui/window/HuodongPanel/DuihuanPanel.prefab";

	/// <summary>
	/// Top-level buttons in creation order; a small entry with panel level n is parented to element
	/// n-1.
	/// </summary>
	private List<CbuttonInfo> m_oCbuttonlist = new List<CbuttonInfo>();
	/// <summary>
	/// Small buttons; a button's position in this list is also its click index.
	/// </summary>
	private List<CbuttonInfo> m_oSmallbuttonlist = new List<CbuttonInfo>();
	/// <summary>
	/// Sprite names for the selected and unselected top-level button backgrounds.
	/// </summary>
	private string m_ClicKName = "iconN_001";
	private string m_NoClicKName = "iconN_002";
        public List<CworldBossInfo> m_oBossList = new List<CworldBossInfo>();
	/// <summary>
	/// Static, so the 30-second invite cooldown is shared by every instance of this panel and
	/// survives closing and reopening it; 0 means no invite has been sent yet.
	/// </summary>
	private static float m_time = 0;
	[SerializeField]
	private UITexture m_topBgTex;
	/// <summary>
	/// Result of GetTmpPic for the background; OnDestroy unloads the texture itself only when this
	/// is false.
	/// </summary>
	private bool m_bloadingBgUpdate;
	[SerializeField]
	private UILabel m_AwardLab;
	[SerializeField]
	private UILabel m_GoLab;

	/// <summary>
	/// Cached training sub-panel prefab; stays null until the async load callback fires.
	/// </summary>
	private GameObject m_selItemInfoPrefab = null;
	/// <summary>
	/// Instance created once from that prefab and then reused.
	/// </summary>
	private CShiLianZhiDiInfo m_ShilianPanel = null;

	// 兑换模块
	private GameObject m_ExchangePrefab = null;
	private IcExchangeSkillUi m_ExchangePanel = null;

	/// <summary>
	/// Reward slots reused across selections; slot i is matched with award index i once enough
	/// slots exist.
	/// </summary>
	private List<IcSlot> m_slotAward = new List<IcSlot>();

	private IcEffectFixPosition m_pBtnEffect;//不满足条件时提示特效

	private void Awake(){
		// Registers this panel on the shared UI manager so outside code can reach it.
		IcCommonUIManager.Instance.IcActivePlaneManage = this;
	}

	private void Start ()
	{
		//活动信息初始化
		InitActiveInfo();
		//关闭领取按钮点击事件初始化
		InitButton();
		//文字初始化
		InitLabs();
		//顶部图片初始
		SetPic();

		// Opening the panel clears the activity prompt on the city UI.
		if(IcCommonUIManager.Instance.CityHandUIManage != null)//活动提示
		{
			IcCommonUIManager.Instance.CityHandUIManage.SetPromptStatus(Prompt.Prompt_Huodong,false);
		}
	}

	private void InitTriggers(){
		// A pending jump target selects the small button whose activity id equals the target minus
		// 200; for example, target 211 selects activity 11.
		EMaterialDefault defaultMaterial = IcCommonUIManager.Instance.gotoTarget;
		if(defaultMaterial == EMaterialDefault.EMD_None){
			return;
		}
		for (int i = 0; i < m_oSmallbuttonlist.Count; i++) {
			if(m_oSmallbuttonlist[i].m_pActiveInfo.m_iActiveId == (int)defaultMaterial - 200){
				int index = m_oSmallbuttonlist[i].m_pActiveInfo.m_iplanelvl;
				// Runs before InitActiveInfo highlights a top-level button, so the menu of the
				// matched entry is the one shown; panel level 2 gives index 1.
				m_index = index-1;
				SmallButtonClick(m_oSmallbuttonlist[i].gameObject,i);
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
				return;
			}
		}
		// The target is cleared whether or not a match was found, so it applies to one opening
		// only.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}

	//背景图
	private void SetPic(){
		string url = string.Format("uipic/Active/{0}","bg_024");
		m_bloadingBgUpdate =  MyTxtResources.GetTmpPic(url,m_topBgTex);
	}

	void OnDestroy(){

		if(m_topBgTex != null)
		{
			// When GetTmpPic returned false the texture is released with Resources.UnloadAsset; in
			// both cases the reference is dropped.
			if (!m_bloadingBgUpdate) {
                		Resources.UnloadAsset(m_topBgTex.mainTexture);   
            		}
            m_topBgTex.mainTexture = null;
            m_topBgTex = null;
		}
		m_oCbuttonlist = null;
		m_oSmallbuttonlist = null;
		m_oBossList = null;
		m_slotAward = null;
	}

	//文字初始化
	private void InitLabs()
	{
		m_AwardLab.text = Language.Get("Award");
		m_GoLab.text = Language.Get("ImmediatelyTo");
		m_YaoQing.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("BtnTextActivityInvite");
        m_ZuidaCengsu.text = string.Empty;
	}

	//按钮事件初始化
	private void InitButton()
	{
		UIEventListener.Get(m_close,-1).onClick += CloseClick;
		UIEventListener.Get(m_GoBtn,-1).onClick += GobtnClick;
        UIEventListener.Get(m_YaoQing, -1).onClick += YaoQingClick;
        UIEventListener.Get(m_LinquBtn, -1).onClick += LinqubtnClick;
	}

	//关闭按钮事件
	private void CloseClick(GameObject go)
	{
		if(go == null) return;
		// Closing deletes this window and restores the window state for the current map type.
		IcCommonUIManager.Instance.DeleteWindow("HuodongPanel");
		IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true,false,false);
	}

	//领取按钮事件
	private void LinqubtnClick(GameObject go)
	{
		if (go == null) return;
	}

	//邀请按钮事件
	private void YaoQingClick(GameObject go)
	{
		// Example: with m_time at 100 seconds, a press at 120 is rejected (20 < 30) and does not
		// restart the timer; a press at 131 passes and stamps 131.
		if (m_time != 0 && Time.time - m_time < 30)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_CantInvite"));
			return;
		}
		else
		{
			m_time = Time.time;
		}


		CBaseMap Map = CGameWorld.GetMap();
		if (Map != null)
		{
			// A map flag of 0 allows the action; any other value blocks it with a message.
			bool b = (Map.m_setting.m_iflyandUseItem == 0) ? true : false;
			if (!b)
			{
				IcMessageQueue.PushMessage(Language.Get("ThCurrentMapToTheOperation"));
				return;
			}
		}

        // The special event is looked up by the NPC id of the selected entry; with no match the
        // press does nothing more.
        int npcID = m_pdata.m_iGetnpcId;
                stTeSeActive tesept = CGameWorld.GetActiveDataManage().FindTeseActive(npcID);
                if (tesept == null)
                    return;

        //等级限制
        int mySkillLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);//玩家等级
        int openLvl = tesept.m_Openlvl;
        if (mySkillLvl < openLvl)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            return;
        }

        //是否满足报名所需要求
        int myActivePoint = CGameWorld.MainRole().GetSaveAttr(21);//玩家活跃度
        if (myActivePoint < tesept.m_NeedActiveNum)//活跃度不足
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_EventPointNotEnough"));
            return;
        }
        // GobtnClick repeats the map and level checks using the entry's open level. For ids 20–26
        // it stores the event id in m_teseSt and enters the event. The next line copies that id
        // afterwards, so the call has to come first.
        GobtnClick(m_GoBtn);
        CGameWorld.GetActiveDataManage().m_HuodongId = CGameWorld.GetActiveDataManage().m_teseSt.m_iNowHuodongId;
        IcCommonUIManager.Instance.CloseItemInfo();
        IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
        IcCommonUIManager.Instance.OpenWindow("citychat",false);
	}

	//立即前往按钮
	private void GobtnClick(GameObject go)
	{
		if(go == null) return;
		//当前地图判断是否可以打开这种活动
		CBaseMap Map = CGameWorld.GetMap();
		if(Map != null)
		{
			bool b = ( Map.m_setting.m_iflyandUseItem == 0 )? true:false;	
			if(!b)
			{
				IcMessageQueue.PushMessage(Language.Get("ThCurrentMapToTheOperation"));
				return;
			}
		}

		//等级限制
		int mySkillLvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);//玩家等级
		// Uses the entry's open level, while the invite handler checks the event's m_Openlvl.
		int openLvl = m_pdata.m_iOpenLvl;
		if(mySkillLvl < openLvl)
		{
			IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
			return;
		}

		//剑试炼之地
		if(m_pdata.m_iActiveId >= 20 && m_pdata.m_iActiveId < 27)
		{
			int npcID = m_pdata.m_iGetnpcId;
			stTeSeActive tesept = CGameWorld.GetActiveDataManage().FindTeseActive(npcID);
			if(tesept == null)
				return;
			//是否满足报名所需要求
			int myActivePoint = CGameWorld.MainRole().GetSaveAttr(21);//玩家活跃度
			if(myActivePoint < tesept.m_NeedActiveNum)//活跃度不足
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_EventPointNotEnough"));
				return;
			}
			else
			{
				CGameWorld.GetActiveDataManage().m_teseSt.m_iAllTime = tesept.m_AllTime;
				CGameWorld.GetActiveDataManage().m_teseSt.m_iNowHuodongId = tesept.m_iId;
				CGameWorld.GetActiveDataManage().IntoTeSe(npcID);
			}
			return;
		}
		//世界BOSS
		else if(m_pdata.m_iActiveId == 31)
		{
			IcCommonUIManager.Instance.OpenWindow("worldmappanel",false);
			return;
		}
		//剩下的其他活动
		else
		{
			//活动npcid
			int TaskNpcId = m_pdata.m_iGetnpcId;
			// Negative NPC ids are clamped to 0, so they take the script path below.
			if(TaskNpcId < 0) TaskNpcId = 0;
			//Npc任务
			if(TaskNpcId > 0 && TaskNpcId < 1000)
			{
				//活动npcid
				IcTask pTask = CGameWorld.GetTaskManager().FindTask(m_pdata.m_iGetnpcId);
				if(pTask == null)
				return;
				//把任务界面的领奖资格判断提过来
				int index = pTask.m_iDayIndex-1;
				int Num = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_OPERATE, index);
				if(Num <= 0)//已经完成过任务
				{
					IcMessageQueue.PushMessage(Language.Get("Tips_TaskAllCompleteToday"));
					return;
				}
				// Attribute 24 minus one gives the scene index passed to GetStartNpc, whose result
				// becomes the travel target.
				int iSceneID = CGameWorld.MainRole().GetAttr(24) - 1;//场景id
				int iMapId = pTask.GetStartNpc(iSceneID);//地图id
				CGameWorld.GetApp().MyGoToNpc(iMapId);
			}
			//不对应任何Npc有自己的走法
			else if(TaskNpcId == 0)
			{
				//修炼之地
				if(m_pdata.m_iActiveId == 11)
				{
					LoadAsset();
					return;
				}
				//突破之境
				if(m_pdata.m_iActiveId == 9)
				{
					CIsEquipmentBox EquipBox = CGameWorld.MainRole().GetEquipBox();
					if (EquipBox == null) return;
					CIsObject pObject = EquipBox.FindPetItemByPort(EEquipPart.EEP_Necklace);
					if(pObject == null)
					{
						IcMessageQueue.PushMessage(Language.Get("NotBeenEquippedWithNecklace"));//"未佩带项链"
						return;
					}
				}

				CNet pNet = CGameWorld.GetApp().MapNet;
				if (pNet != null)
				{
					// Packet layout: command as short, script type as byte, int 0, then the
					// entry's m_iSetnpcId as short. The task manager's map monster list is cleared
					// only when Send returns true.
					CG_CmdPacket pPacket = pNet.BeginWrite();
					if (pPacket != null)
					{
						pPacket.WriteShort(CmdDefine.c2r_run_script);
						pPacket.WriteByte(CmdDefine.SCRIPT_NPC);
						pPacket.WriteInt(0);
						pPacket.WriteShort((short)m_pdata.m_iSetnpcId);
						if (pNet.Send(pPacket) == true)
							CGameWorld.GetTaskManager().m_oAllMapMon.Clear();
					}
				}
			}
			else if(TaskNpcId > 3000 && TaskNpcId < 10000)
			{
				// Ids 3001 to 9999 are passed straight to MyGoToNpc; activity 27 first needs a
				// positive remaining count in monster-event slot 8.
				if(m_pdata.m_iActiveId == 27)
				{
					// 剩余可进次数
					int iCount = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 8);
					if(iCount <= 0)
					{
						IcMessageQueue.PushMessage(Language.Get ("Tips_TimesNotEnough") ); 
						return;
					}
				}

				CGameWorld.GetApp().MyGoToNpc(TaskNpcId);
				// Records which activity started the travel.
				CGameWorld.GetActiveDataManage().m_iNowActiveId = m_pdata.m_iActiveId;
			}
			else//没有任务的去走随机一个坐标 写死的
			{
				// Any other NPC id (1000 to 3000, or 10000 and above) travels to a random
				// neighbour of that id.
				int iMapId = Randomint();
				CGameWorld.GetApp().MyGoToNpc(iMapId);
			}
		}
		//点击马上前往时 关闭窗口
		IcCommonUIManager.Instance.DeleteWindow("HuodongPanel");
	}

	/// <summary>
	/// UnityEngine.Random.Range with ints excludes the upper bound and yields 0, 1 or 2, so the
	/// result is id, id+1 or id-1 with equal chance. For example, 5000 gives 5000, 5001 or 4999,
	/// and the final return 0 is not reached.
	/// </summary>
	private int Randomint()
	{
		int iMapId = m_pdata.m_iGetnpcId;
		int MaxInt = iMapId + 1;
		int MinInt = iMapId - 1;
		int iRandint = UnityEngine.Random.Range(0,3);
		switch(iRandint)
		{
		case 0: return iMapId;
		case 1: return MaxInt;
		case 2: return MinInt;
		}
		return 0;
	}

	/// <summary>
	/// The first request adds an async loader to m_classpanel and continues in OnCallBack; later
	/// requests reuse the cached prefab directly.
	/// </summary>
	private void LoadAsset()
	{
		if(m_selItemInfoPrefab == null)
		{
				IcAsyncAssetUI CasyncAssetUI = m_classpanel.AddComponent<IcAsyncAssetUI>();
				if(CasyncAssetUI != null)
				{
					CasyncAssetUI.AddCallBack(OnCallBack);
					CasyncAssetUI.AsyncLoadUIAsset(m_classpanel,m_assetPath,"prefab");
				}
		}
		else
		{
			ShouXiulianPanel();
		}
	}
	void OnCallBack(UnityEngine.Object asset)
	{
		// An asset that is not a GameObject leaves the cached prefab null through the as cast.
		m_selItemInfoPrefab = asset as GameObject;
		ShouXiulianPanel();
	}
	//技能面板
	private void ShouXiulianPanel()
	{
		// The panel is instantiated only once under m_classpanel; afterwards it is reactivated and
		// given the current m_pdata.
		if(m_ShilianPanel == null)
		{
			GameObject obj = CUtil.AddChild(m_classpanel,m_selItemInfoPrefab);
			if(obj == null) return;
			m_ShilianPanel = obj.GetComponent<CShiLianZhiDiInfo>();
		}
		if(m_ShilianPanel != null)
		{
			m_ShilianPanel.gameObject.SetActive(true);
			m_ShilianPanel.UpdateActiveData(m_pdata);
		}
	}

	/// <summary>
	/// Same load-once-then-reuse pattern as LoadAsset, for the exchange prefab and panel.
	/// </summary>
	private void LoadAssetExchange()
	{
		if(m_ExchangePrefab == null)
		{
			IcAsyncAssetUI CasyncAssetUI = m_classpanel.AddComponent<IcAsyncAssetUI>();
			if(CasyncAssetUI != null)
			{
				CasyncAssetUI.AddCallBack(OnExchangeCallBack);
				CasyncAssetUI.AsyncLoadUIAsset(m_classpanel,m_assetExChangePath,"prefab");
			}
		}
		else
		{
			ShowExchangePanel();
		}
	}
	void OnExchangeCallBack(UnityEngine.Object asset)
	{
		m_ExchangePrefab = asset as GameObject;
		ShowExchangePanel();
	}
	//技能兑换面板
	private void ShowExchangePanel()
	{
		if(m_ExchangePanel == null)
		{
			GameObject obj = CUtil.AddChild(m_classpanel,m_ExchangePrefab);
			if(obj == null) return;
			m_ExchangePanel = obj.GetComponent<IcExchangeSkillUi>();
		}
		if(m_ExchangePanel != null)
		{
			m_ExchangePanel.gameObject.SetActive(true);
			m_ExchangePanel.FirstClick();
		}
	}

	//活动信息初始化
	private void InitActiveInfo()
	{
		// First pass creates the top-level buttons for panel-level-0 entries in list order, so the
		// second pass can index them.
		for(int i = 0  ; i < CGameWorld.GetActiveDataManage().ActiveInfoListCount() ; i ++)
		{
			IcActiiveDateManage.CActiveInfodata pdata = new IcActiiveDateManage.CActiveInfodata();
			pdata = CGameWorld.GetActiveDataManage().FindActiveInfo(i);
			// Null and closed entries are skipped in both passes.
			if(pdata == null ||pdata.m_iOpen == 0)continue;
			if(pdata.m_iplanelvl == 0)
			{
				//生成按钮
				GameObject FirstObj = CUtil.AddChild(m_table.gameObject,m_FirstPlaneModel);
				if(FirstObj != null)
				{
					CbuttonInfo pFirstButton = FirstObj.GetComponent<CbuttonInfo>();
					if (pdata != null)
					{
						pFirstButton.GetActiveInfo(pdata,false);
					    m_oCbuttonlist.Add(pFirstButton);
					}
				}
			}
		}

		for(int j = 0 ; j < CGameWorld.GetActiveDataManage().ActiveInfoListCount() ; j ++)
		{
			IcActiiveDateManage.CActiveInfodata pdata = new IcActiiveDateManage.CActiveInfodata();
			pdata = CGameWorld.GetActiveDataManage().FindActiveInfo(j);
			if(pdata == null || pdata.m_iOpen == 0)
				continue;
			// Second pass: an entry with panel level n goes under top-level button n-1. With only
			// one top-level button, a level-2 entry is skipped because 2 > 1.
			if(pdata.m_iplanelvl != 0)
			{
				int menuLevel = m_oCbuttonlist.Count;
				if(pdata.m_iplanelvl > menuLevel)//功能菜单的id层次比菜单的层次高是不显示的!
				{
					continue;
				}
				else if(m_oCbuttonlist[pdata.m_iplanelvl-1] == null)
				{
					continue;
				}
				GameObject SmallObj = CUtil.AddChild(m_oCbuttonlist[pdata.m_iplanelvl-1].m_grid,m_SmallButtonModel);
				if(SmallObj != null)
				{
					CbuttonInfo pSmallButton = SmallObj.GetComponent<CbuttonInfo>();
					if (pdata != null)
					{
						pSmallButton.GetActiveInfo(pdata,true);
						m_oSmallbuttonlist.Add(pSmallButton);
					}
				}
				// Re-enables the parent grid so it lays out the new child.
				UIGrid select = m_oCbuttonlist[pdata.m_iplanelvl -1].m_grid.GetComponent<UIGrid>();
                if (select != null)
				{
					select.enabled = true;
				}
			}
		}
		// Top-level button k reports click index k to ButtonClick.
		for(int k = 0 ; k < m_oCbuttonlist.Count ; k++)
		{
			UIEventListener.Get(m_oCbuttonlist[k].gameObject,k).onClickIndex += ButtonClick;
		}
        // Re-enabling the table repositions it after all children were added.
        m_table.enabled = true;
		// Order matters: InitSmallButton picks a default small button, InitTriggers may replace
		// that selection and m_index, and only then is the top-level button at m_index highlighted
		// and its tweens played.
		InitSmallButton();
		InitTriggers();
		//默认选中第一个二级菜单
		if(m_oCbuttonlist.Count > 0)
		{
			ButtonClick(m_oCbuttonlist[m_index].gameObject,m_index);
			UIPlayTween[] listtwen = m_oCbuttonlist[m_index].GetComponents<UIPlayTween>();
			for(int i = 0 ; i < listtwen.Length ; i ++)
			{
				listtwen[i].Play(true);
			}
		}
		ShowCbuttonlistRemind();
	}

	private void ShowCbuttonlistRemind()
	{
		// One flag per top-level button, set when any small button at that level has m_Btrue;
		// levels 1 to 5 are checked.
		bool[] showMart = new bool[m_oCbuttonlist.Count];
		for(int i = 0 ; i < m_oSmallbuttonlist.Count ; ++i)
		{
			if(m_oSmallbuttonlist[i].m_pActiveInfo.m_iplanelvl == 1)
			{
				if(m_oSmallbuttonlist[i].m_Btrue)
				{
					showMart[0] = true;
				}
			}
			if(m_oSmallbuttonlist[i].m_pActiveInfo.m_iplanelvl == 2)
			{
				if(m_oSmallbuttonlist[i].m_Btrue)
				{
					showMart[1] = true;
				}
			}
			if(m_oSmallbuttonlist[i].m_pActiveInfo.m_iplanelvl == 3)
			{
				if(m_oSmallbuttonlist[i].m_Btrue)
				{
					showMart[2] = true;
				}
			}
			if(m_oSmallbuttonlist[i].m_pActiveInfo.m_iplanelvl == 4)
			{
				if(m_oSmallbuttonlist[i].m_Btrue)
				{
					showMart[3] = true;
				}
			}
			if(m_oSmallbuttonlist[i].m_pActiveInfo.m_iplanelvl == 5)
			{
				if(m_oSmallbuttonlist[i].m_Btrue)
				{
					showMart[4] = true;
				}
			}
		}

		for(int j = 0 ; j < m_oCbuttonlist.Count ; j++)
		{
			m_oCbuttonlist[j].ShowMind(showMart[j]);
		}
	}


	//小按钮初始化
	private void InitSmallButton()
	{
		for(int i = 0 ;i < m_oSmallbuttonlist.Count ; i ++)
		{
			// Small button i reports click index i to SmallButtonClick.
			UIEventListener.Get(m_oSmallbuttonlist[i].gameObject,i).onClickIndex += SmallButtonClick;
		}

		if(m_oSmallbuttonlist.Count > 0)
		{
			// The default selection is the first small button with m_planeLvl 1.
			for(int i = 0 ; i < m_oSmallbuttonlist.Count ; ++i)
			{
				if(m_oSmallbuttonlist[i].m_planeLvl == 1)
				{
					SmallButtonClick(m_oSmallbuttonlist[i].gameObject,i);
					break;
				}
			}
		}
	}

	//大按钮点击事件,顺带改变button图片
	private void ButtonClick(GameObject go,int iIndex)
	{
		// Selection is shown only by swapping background sprites; the reminder marks are then
		// recomputed.
		if(go == null || iIndex < -1 || iIndex >m_oCbuttonlist.Count) return;
		for (int i = 0; i < m_oCbuttonlist.Count; i++)
		{
			if(i == iIndex)
			{
				m_oCbuttonlist[i].m_bg.spriteName = m_ClicKName;
			}
			else
			{
				m_oCbuttonlist[i].m_bg.spriteName = m_NoClicKName;
			}
		}
		ShowCbuttonlistRemind();
	}

	//小按钮的点击事件
	private void SmallButtonClick(GameObject go,int iIndex)
	{
		if(go == null || iIndex < -1 || iIndex > m_oSmallbuttonlist.Count) return;
		for (int i = 0; i < m_oSmallbuttonlist.Count; i++)
		{
			if(i == iIndex)
			{
				m_oSmallbuttonlist[i].m_bg.spriteName = "icon_097";
			}
			else
			{
				m_oSmallbuttonlist[i].m_bg.spriteName = "icon_096";
			}
		}
		// Stored before ShowActiveInfo, which reads m_pdata for the exchange check.
		m_pdata = m_oSmallbuttonlist[iIndex].m_pActiveInfo;
		// Hides the clicked button's own reminder before the top-level marks are recomputed.
		m_oSmallbuttonlist[iIndex].ShowMind(false);
		ShowActiveInfo(m_oSmallbuttonlist[iIndex].m_pActiveInfo);
		ShowCbuttonlistRemind();
	}

	private void CreateWorldBoss()
	{
		// On the first call, with an empty list, one boss entry is created per boss record, each
		// given its record index; entries already in the list are kept.
		int iLastsize = m_oBossList.Count;
		for (int i = 0; i < CGameWorld.GetActiveDataManage().ShijieBossListCount(); i++)
		{
			if (i > iLastsize || m_oBossList.Count == 0)
			{
				GameObject Prefab = CUtil.AddChild(m_ShijieBossgrid.gameObject, m_ShijieBossModel.gameObject);
				if (Prefab != null) 
				{
					CworldBossInfo creat = Prefab.GetComponent<CworldBossInfo>();
					if (creat != null)
					{
						creat.GetInfo(i);
						m_oBossList.Add(creat);
					}
				}
			}
		}
	
	}

	/// <summary>
	/// Public refresh: ticks every boss entry's countdown and shows server time with two-digit
	/// padding, so hour 9, minute 5 and second 3 display as 09:05:03.
	/// </summary>
	public void BossDaoJiShi()
	{
		for (int i = 0; i < m_oBossList.Count; i++)
		{
			m_oBossList[i].TimeDaoJishi();
		}
		System.DateTime dateTime = CGameWorld.GetApp().GetServerTime();
		m_ServerTimeShow.text = string.Format("{0}：{1:D2}:{2:D2}:{3:D2}", Language.Get("TextServerTime"),dateTime.Hour,dateTime.Minute,dateTime.Second);
	}



	//显示活动信息
	private void ShowActiveInfo(IcActiiveDateManage.CActiveInfodata pdata)
	{
		if(pdata == null)return ;
		// Hides all optional widgets first so each branch shows only its own.
		m_YaoQing.SetActive(false);
		m_ZuidaCengsu.gameObject.SetActive(false);
        m_NeedHuodong.gameObject.SetActive(false);
        m_ShowCishuLab.gameObject.SetActive(false);
		m_LinquBtn.SetActive(false);
		m_TeshuAwarObj.SetActive(false);
		m_RenwuName.text = pdata.m_activeName;
        m_GoLab.text = Language.Get("ImmediatelyTo");
		//世界BOSS
		if(pdata.m_iActiveId == 10)
		{
			m_feiShijieBossObj.SetActive(false);
			m_ShijieBossObj.SetActive(true);
			CreateWorldBoss();
			return;
		}
		// 兑换
		else if(m_pdata.m_iActiveId == 12)
		{
			m_feiShijieBossObj.SetActive(false);
			m_ShijieBossObj.SetActive(false);
			LoadAssetExchange();
			return;
		}
		else
		{
			if(m_ExchangePanel != null)
			{
				m_ExchangePanel.gameObject.SetActive(false);
			}
		}
		m_feiShijieBossObj.SetActive(true);
		m_ShijieBossObj.SetActive(false);
		m_CbossInfo.gameObject.SetActive(false);
		
		
		// Max floor is necklace attribute 5, with negatives shown as 0; the remaining count reads
		// monster-event slot 2.
		if(pdata.m_iActiveId == 9)//过关斩将
		{
			m_ZuidaCengsu.gameObject.SetActive(true);
            m_ShowCishuLab.gameObject.SetActive(true);
			CIsEquipmentBox EquipBox = CGameWorld.MainRole().GetEquipBox();
			if (EquipBox == null) return;
			CIsObject pObject = EquipBox.FindPetItemByPort(EEquipPart.EEP_Necklace);
			int iMaxKeval = 0;
			if (pObject == null)
			{
				iMaxKeval = 0;
			}
			else
			{
				iMaxKeval = pObject.QueryData().GetAttr(5);
				if(iMaxKeval <= 0)
				{
					iMaxKeval = 0;
				}

                m_ZuidaCengsu.text = string.Format("{0} ：{1}", GetColStr(Language.Get("TextMaxFloor")), iMaxKeval);
            }

            //显示剩余的次数
            int iDayInEven = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 2);
            m_ShowCishuLab.text = string.Format(Language.Get("TodayTheRestOf"), iDayInEven);
        }
        else if(pdata.m_iActiveId == 16)//弹弹碰
		{
			m_ZuidaCengsu.gameObject.SetActive(true);
			// Remaining count from monster-event slot 3.
			int iWandouInEven = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 3);
			m_ZuidaCengsu.text = string.Format (Language.Get("TodayTheRestOf"), iWandouInEven);
		}
		else if(pdata.m_iActiveId == 14
			    || pdata.m_iActiveId == 13
			    || pdata.m_iActiveId == 30
			    || pdata.m_iActiveId == 32)
		{
			// For these four ids the required figure is the fixed 250, not read from data; the
			// label shows the player's saved attribute 21.
			m_ZuidaCengsu.gameObject.SetActive(true);
			m_NeedHuodong.gameObject.SetActive(true);
			
			if(IcCommonUIManager.Instance == null)
			{
				return;
			}
			
			int iMyScore = CGameWorld.MainRole().GetSaveAttr(21);
			int ineedscore=250;
			if (iMyScore >= ineedscore)
			{
				m_NeedHuodong.text = string.Format(Language.Get("TextNeedActivePoint"),ineedscore);
			}
			else
			{
				m_NeedHuodong.text = string.Format(Language.Get("TextNeedActivePoint"),ineedscore);
			}
			m_ZuidaCengsu.text = string.Format(Language.Get("TextHasActivePoint"), iMyScore);
		}
		else if(pdata.m_iActiveId == 17)//自行车比赛
		{
			m_ZuidaCengsu.gameObject.SetActive(true);
			// Remaining count from monster-event slot 4.
			int iCount = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 4);
			m_ZuidaCengsu.text = string.Format (Language.Get("TodayTheRestOf"), iCount);
		}
		else if(pdata.m_iActiveId == 11)
		{
		
            m_ZuidaCengsu.gameObject.SetActive(true);
			if(IcCommonUIManager.Instance == null)
			{
				return;
			}
			// Remaining count from monster-event slot 0.
			int iCount = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 0);
			m_ZuidaCengsu.text = string.Format (Language.Get("TodayTheRestOf"), iCount);
		}
		else if(pdata.m_iActiveId == 27)
		{
			
			m_ZuidaCengsu.gameObject.SetActive(true);
			if(IcCommonUIManager.Instance == null)
			{
				return;
			}
			// Remaining count from monster-event slot 8, the same counter GobtnClick checks for
			// this id.
			int iCount = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 8);
			m_ZuidaCengsu.text = string.Format (Language.Get("TodayTheRestOf"), iCount);
		}
		else if(pdata.m_iActiveId >= 20 
			    && pdata.m_iActiveId < 27)//进入剑试炼之地
		{
			
		
            // Ids 20–26 show the invite button, required versus own points, and a sign-up caption
            // on the go button.
            m_YaoQing.SetActive(true);
            m_ZuidaCengsu.gameObject.SetActive(true);
			if(IcCommonUIManager.Instance == null)
			{
				return;
			}
			int iMyPoint = CGameWorld.MainRole().GetSaveAttr(21);//我当前的活跃度
			stTeSeActive tesept = CGameWorld.GetActiveDataManage().FindTeseActive(pdata.m_iGetnpcId);
			if(tesept == null)
				return;
			int iNeedNum = tesept.m_NeedActiveNum;
			if (iMyPoint >= iNeedNum)
			{
				m_ZuidaCengsu.text = string.Format(Language.Get("ActivePoint"),iNeedNum,iMyPoint);
			}
			else
			{
				m_ZuidaCengsu.text = string.Format(Language.Get("ActivePoint"),iNeedNum,iMyPoint);
			}
			m_GoLab.text = Language.Get("TextBaoMing");
		}
		
		//NPc任务
		if(pdata.m_iGetnpcId < 1000 && pdata.m_iGetnpcId > 0)
		{
			//判断到底是日常是周期还是声望
			IcTask pTask = CGameWorld.GetTaskManager().FindTask(pdata.m_iGetnpcId);
			if(pTask == null)return;
			string str = pdata.m_ActiveMubiaoName;
			m_ActiveInfoLab[0].transform.parent.gameObject.SetActive(false);
			m_miaosu.transform.parent.gameObject.SetActive(true);
			RefreshVes();
			ShowDailyTaskInfo(pTask);
			m_miaosu.text = string.Format ("{0}",str).Replace("\\n","\n");
		}
		else if(pdata.m_iGetnpcId > 3000 && pdata.m_iGetnpcId < 10000)//3000-4000，4000-5000 有任务的地图id
		{
			m_ActiveInfoLab[0].transform.parent.gameObject.SetActive(false);
			m_miaosu.transform.parent.gameObject.SetActive(true);
			RefreshVes();
			m_miaosu.text = string.Format("{0}",pdata.m_ActiveMubiaoName).Replace("\\n","\n");
		}
		else//coin
		{
			m_ActiveInfoLab[0].transform.parent.gameObject.SetActive(false);
			m_miaosu.transform.parent.gameObject.SetActive(true);
			RefreshVes();
			string sstr = pdata.m_ActiveMubiaoName.ToString();
			m_miaosu.text = sstr.Replace("\\n","\n");
		}
		
		//是否开放的判断
		ShowOpenLvl(pdata);
		//活动奖励
		ShowActiveAward (pdata);
	}

	//刷新滑动面板
	private void RefreshVes()
	{
		// Snaps the description scroll back by pointing the SpringPanel at (0,79,0).
		SpringPanel widget = m_miaosu.GetComponentInParent<SpringPanel>();
		if(widget == null)return;

		widget.target = new Vector3(0,79,0);
		widget.enabled = true;
	}



	//判断活动是否开放
	private void ShowOpenLvl(IcActiiveDateManage.CActiveInfodata pdata)
	{
		if(pdata == null)return ;
		
		int iNeedlvl = pdata.m_iOpenLvl;
		int iMylvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
		if(iMylvl >= iNeedlvl)
		{
			// Stopping any pending SetEffect keeps a quick switch from applying the previous
			// entry's effect after its delay.
			StopAllCoroutines();
			StartCoroutine(SetEffect(true));
			m_Kaifanglvl.text = string.Empty;

		}
		else
		{
			StopAllCoroutines();
			StartCoroutine(SetEffect(false));
            
            m_Kaifanglvl.text = string.Format(Language.Get("FormatLvlOpen"), iNeedlvl);
		}

	}

	// 延迟一定时间之后在执行特效
	private IEnumerator SetEffect(bool isEnough)
	{
		// Waits the manager's delay before adding the go-button effect, or deleting an existing
		// one when the level is too low.
		yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);

		if(isEnough){
			m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect,m_GoBtn,1);
		}else if(m_pBtnEffect != null){
			m_pBtnEffect.Delete();
		}
	}

	//NPC任务发布面板
	private void ShowDailyTaskInfo(IcTask pTask)
	{
		if(pTask == null)
			return;
		int id = pTask.m_id;
		//日常任务
		if(id > 800 && pTask.m_iDayIndex > 0)
		{
			//当天所有可做的次数
			int index = pTask.m_iDayIndex-1;
			int iCount = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_OPERATE, index);//剩余可做次数
			m_ZuidaCengsu.gameObject.SetActive(true);
			string str1 = Language.Get("TodayTheRestOf");
            m_ZuidaCengsu.text = string.Format(str1, iCount);
		}
	}


	//字符串加颜色
	private string GetColStr(string str)
	{
		// Color 206, 176, 137 on the 0–255 scale, divided down to Unity's 0–1 range.
		return IcColorDB.GetColorFormatStr(new Color(206/255f,176/255f,137/255f),str);
	}


	//显示活动奖励信息
	private void ShowActiveAward(IcActiiveDateManage.CActiveInfodata pdata)
	{
		// Fills up to five reward slots from the entry's awards; nothing happens until the slot
		// prefab has been loaded.
		if(pdata == null)return;
		GameObject asyncPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		if (asyncPrefab == null)
		{
			return;
		}

		for (int i = 0; i < 5; ++i)
		{
			// A new slot is created when the award index is at or beyond the number of slots made
			// so far; empty awards get no slot on this path.
			if (i >= m_slotAward.Count || m_slotAward.Count == 0) 
			{
				if(pdata.m_iAwards[i].m_iItemId == 0 || pdata.m_iAwards[i].m_iItemId > MAX_ITEM_NUM)
				{
				   	continue;
				}
				GameObject Prefab = CUtil.AddChild(m_grid.gameObject,asyncPrefab);
				if (Prefab != null) 
				{
					IcSlot creat = Prefab.GetComponent<IcSlot>();
					m_slotAward.Add(creat);
					if (creat != null)
					{
						//银币类型
						if(pdata.m_iAwards[i].m_iItemId == MONEY_INDEX)
						{
							creat.IsEnable = false;
                            //npc任务
							if(pdata.m_iGetnpcId < 1000 && pdata.m_iGetnpcId > 0)
							{
								IcTask pTask = CGameWorld.GetTaskManager().FindTask(pdata.m_iGetnpcId);
								if(pTask == null)return ;
								if(pTask.GetAwardMoney() == 0)continue;
								if(pdata.m_iActiveId == 19)
								{
									creat.SetAwardSlot(EAwardType.eAward_Money,0);
								}
								else
								{
									creat.SetAwardSlot(EAwardType.eAward_Money,pTask.GetAwardMoney());
								}
							}				
							else
							{
								creat.SetAwardSlot(EAwardType.eAward_Money,pdata.m_iAwards[i].m_iItemNum);
                            }
						}
						//经验类型
						else if(pdata.m_iAwards[i].m_iItemId == EXP_INDEX)
						{
							creat.IsEnable = false;
							if(pdata.m_iGetnpcId < 1000 && pdata.m_iGetnpcId > 0)
							{
								IcTask pTask = CGameWorld.GetTaskManager().FindTask(pdata.m_iGetnpcId);
								if(pTask == null)return ;
								if(pTask.GetAwardExp() == 0)continue;
								creat.SetAwardSlot(EAwardType.eAward_Exp,pTask.GetAwardExp());
							}
							else
							{
								creat.SetAwardSlot(EAwardType.eAward_Exp,pdata.m_iAwards[i].m_iItemNum);
							}
						}
						//金币及其他
						else if(pdata.m_iAwards[i].m_iItemId > 0 && pdata.m_iAwards[i].m_iItemId < 20)
						{
							creat.IsEnable = false;
							if(pdata.m_iAwards[i].m_iItemId == 3)
							{
								creat.IsEnable = true;
							}
							creat.SetAwardSlot((EAwardType)(pdata.m_iAwards[i].m_iItemId),pdata.m_iAwards[i].m_iItemNum);
						}
						else//预制体的
						{
							creat.IsEnable = true;
							// Other ids are looked up as items: an unknown item hides the slot,
							// and a known one is wrapped in a new CIsObject.
							CIsItem pItem = CGameWorld.GetItemManager().Search(pdata.m_iAwards[i].m_iItemId);
							if (pItem == null)
							{
								//默认武器
								creat.gameObject.SetActive(false);
								continue;
							}
							else
							{
								CIsObject pCreateObj = new CIsObject();
								if (pCreateObj.BCreateCIsObject(pItem,1))
								{
									creat.ServedObj = pCreateObj;
									
									if(i < 2)
									{
										creat.Num = pdata.m_iAwards[i].m_iItemNum;
									}
								}
							}
						}
					}
				}
			}
			else
			{
				// Reuse path: the existing slot is shown again and refilled, or hidden when the
				// award is empty or out of range.
				if(m_slotAward[i] != null)
				{
					if(pdata.m_iAwards[i].m_iItemId== 0 || pdata.m_iAwards[i].m_iItemId > MAX_ITEM_NUM)
					{
						m_slotAward[i].gameObject.SetActive(false);
						continue;
					}
					m_slotAward[i].gameObject.SetActive(true);
					//银币类型
					if(pdata.m_iAwards[i].m_iItemId == MONEY_INDEX)
					{
						m_slotAward[i].IsEnable = false;
						if(pdata.m_iGetnpcId < 1000 && pdata.m_iGetnpcId > 800)
						{
							IcTask pTask = CGameWorld.GetTaskManager().FindTask(pdata.m_iGetnpcId);
							if(pTask == null)return ;
							if(pTask.GetAwardMoney() == 0)
							{
								m_slotAward[i].gameObject.SetActive(false);
								continue;
							}
							if(pdata.m_iActiveId == 19)
							{
								m_slotAward[i].SetAwardSlot(EAwardType.eAward_Money,0);
							}
							else
							{
								m_slotAward[i].SetAwardSlot(EAwardType.eAward_Money,pTask.GetAwardMoney());
							}

						}				
						else
						{
							m_slotAward[i].SetAwardSlot(EAwardType.eAward_Money,pdata.m_iAwards[i].m_iItemNum);
						}
					}
					//经验类型
					else if(pdata.m_iAwards[i].m_iItemId == EXP_INDEX)
					{
						m_slotAward[i].IsEnable = false;
						if(pdata.m_iGetnpcId < 1000 && pdata.m_iGetnpcId >0)
						{
							IcTask pTask = CGameWorld.GetTaskManager().FindTask(pdata.m_iGetnpcId);
							if(pTask == null)return ;
							if(pTask.GetAwardExp() == 0)
							{
								m_slotAward[i].gameObject.SetActive(false);
								continue;
							}
							m_slotAward[i].SetAwardSlot(EAwardType.eAward_Exp,pTask.GetAwardExp());
						}
						else
						{
							m_slotAward[i].SetAwardSlot(EAwardType.eAward_Exp,pdata.m_iAwards[i].m_iItemNum);
						}
					}
					else if(pdata.m_iAwards[i].m_iItemId > 0 && pdata.m_iAwards[i].m_iItemId < 20)//金币及其他
					{
						if(pdata.m_iAwards[i].m_iItemId == 3)
						{
							m_slotAward[i].IsEnable = true;
						}
						m_slotAward[i].SetAwardSlot((EAwardType)(pdata.m_iAwards[i].m_iItemId),pdata.m_iAwards[i].m_iItemNum);
					}
					else//预制体的
					{
						m_slotAward[i].IsEnable = true;
						CIsItem pItem = CGameWorld.GetItemManager().Search(pdata.m_iAwards[i].m_iItemId);
						if (pItem == null)
						{
							//默认武器
							m_slotAward[i].gameObject.SetActive(false);
						}
						else
						{
							CIsObject pCreateObj = new CIsObject();
							if (pCreateObj.BCreateCIsObject(pItem,1))
							{
								m_slotAward[i].ServedObj = pCreateObj;
								if(i < 3)
								{
									m_slotAward[i].Num = pdata.m_iAwards[i].m_iItemNum;
								}
							}
						}
					}
				}
			}

			// Re-enabled on each iteration so the grid re-lays out the visible slots.
			m_grid.enabled = true;
		}
	}

	private string GetTaskDesc(IcTask pTask)
	{
		string str = string.Empty;
		if(pTask == null) 
			return str;
		// The task id and type 3 are written to the UI data manager before the Lua file runs; the
		// dialog text is read only when ExecLuaFile returns true, otherwise an empty string comes
		// back.
		CGameWorld.GetUIDataManager().m_iDoTaskId = pTask.m_id;
		CGameWorld.GetUIDataManager().m_iDoTaskType = 3;
		if(IcLuaEngine.ExecLuaFile(string.Format("otherdata/attrres/task/info/dotype")))
		{
			str = CGameWorld.GetUIDataManager().m_strTaskDialog;
		}
		return str;
	}

	//组队报名 服务器返回数据
	public void ShowCanNotBaomingResult(int inum,int iShengyuTime)
	{
		// Server sign-up result. A positive remaining time shows a waiting-to-enter message with
		// that time. Otherwise a waiting-for-team message with inum appears only when inum differs
		// from the event's m_CanjiaNum. Afterwards the points label is refreshed.
		CGameWorld.GetActiveDataManage().m_inum = inum;
		int npcID = m_pdata.m_iGetnpcId;
		stTeSeActive tesept = CGameWorld.GetActiveDataManage().FindTeseActive(npcID);
		if(tesept == null)return;
		int iCanJiaNum = tesept.m_CanjiaNum;
		string str = string.Empty;
		if(iShengyuTime > 0)
		{
			str = string.Format(Language.Get("TextWaitingEnter") ,iShengyuTime);
			IcMessageBox.PushMessage(str);
		}
		if(iCanJiaNum != inum && iShengyuTime <= 0)
		{
			str = string.Format(Language.Get("TextWaitingTeam"),inum);
			IcMessageBox.PushMessage(str);
		}
		m_ZuidaCengsu.gameObject.SetActive(true);
		if(IcCommonUIManager.Instance == null)
		{
			return;
		}
		int iMyPoint = CGameWorld.MainRole().GetSaveAttr(21);//我当前的活跃度
		stTeSeActive teseInfo = CGameWorld.GetActiveDataManage().FindTeseActive(m_pdata.m_iGetnpcId);
		if(teseInfo == null)
			return;
		int iNeedNum = teseInfo.m_NeedActiveNum;
		m_ZuidaCengsu.text = string.Format (Language.Get("ActivePoint_2"), iNeedNum, iMyPoint);
	}


	void Update ()
	{
	}
}
