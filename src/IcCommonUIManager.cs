/*
 * Serves as a scene-wide singleton hub for the game's UI layer. Awake keeps the first instance and
 * destroys any later copy, and other code reaches panel managers through Instance and the many
 * auto-properties below; this class never assigns those properties and checks them for null before
 * use. Windows open and close through OpenWindow, DeleteWindow and SetWindowState, which wrap the
 * global UI manager, hide or restore the main city panel and the joystick, fade a background
 * texture, and attach a currency strip to windows that have plane data. Start begins low-priority
 * loads of a few prefabs into a cache that GetAsyncPrefabs reads back by file name.
 * TimeOneSecondGo passes a countdown tick to every registered panel and pushes HP, MP and exp
 * changes. Several actions write command packets to the map connection, to leave a dungeon, run an
 * NPC script or start an NPC fight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class IcCommonUIManager : MonoBehaviour
{
    /// <summary>
    /// Own transform, cached in Awake. The lazy child lookups (GetTaskPanelManager, DemoPanel,
    /// GetRiderInfoManager and others) search under it, so they must not run before Awake.
    /// </summary>
    Transform m_transform;
    /// <summary>
    /// Background texture, found in Start as the first active UITexture under this object.
    /// SetGameBackground fades and toggles it, and does nothing while it is still null.
    /// </summary>
    private UITexture m_texture;
	/// <summary>
	/// Children that SetAllPanelDisable hid, keyed by child name. A repeated name replaces the
	/// earlier entry instead of throwing.
	/// </summary>
	public Dictionary<string, GameObject> m_gameobject = new Dictionary<string, GameObject>();
    /// <summary>
    /// TimeOneSecondGo decrements this by one per call and never takes it below zero.
    /// </summary>
    public int m_iDaojishiTime = 0;    // 全局道计时
	/// <summary>
	/// Set to 1 by the escort-participant coroutine when the main role is the named participant but
	/// no escort panel is registered yet.
	/// </summary>
	public int m_iOpenYaYunType = 0;
	public string m_StrNpcTalk;   //NPC对话框内容
	public int m_iCaiquanNeed;      //猜拳遗剩的次数
	public bool IsShowItemChange = true;
	//奔赴杂货铺
	public int m_iBuyDataid = 0;				//当前购买物品dataid
	/// <summary>
	/// Counts shop bundles, not single items. See BuyQuick for the rounding and the cap.
	/// </summary>
	public int m_iBuyNum = 0;					//当前购买数量
	private IcDemoPanel m_demoManager;

    private IcTaskPanelManager m_taskPanelManager;
	private IcHuoYuePanelManager m_huoyuePanelManage;
    public IcRiderInfoManager m_riderInfoManager;
    public CIsObject m_riderObj;
    private IcGuildEnter m_guildPanel;
	private IcDynamicMenu m_dynamicMenu;
	//领取红包的方式
	public int m_hongbaoSendChannel;
	/// <summary>
	/// Items that ShowItemNumChange picked out. The list is re-sorted with the item manager's
	/// Compare after every add.
	/// </summary>
	public List<CIsObject> m_newItemList = new List<CIsObject>();
    public List<stGetAchievementInfo> m_FinishedCjList = new List<stGetAchievementInfo>();
    public bool m_bNeedCloseShop = true;
    public int m_CjTishiNUm = -1;
    public string m_NameOfConsignment = string.Empty;
    public IcPetUpShow.EUpType m_ePetUpType = IcPetUpShow.EUpType.get;
    public float m_iDelayTime = 0.4f;
    /// <summary>
    /// Loaded prefabs keyed by the asset's own name and filled by EntityLoadedPrefabs.
    /// GetAsyncPrefabs strips the folder and extension from a path to find the key.
    /// </summary>
    private Dictionary<string, GameObject> m_asyncUIAssetObjs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Container child created on the first AsyncLoadUIAsset call. One placeholder child per
    /// requested path goes under it.
    /// </summary>
    private GameObject m_asyncUIAssets;

    /// <summary>
    /// Currency-strip prefab taken lazily from the async cache by OpenWindow.
    /// </summary>
    private GameObject m_money;
    /// <summary>
    /// Latest currency-strip instance only. DeleteWindow and DeleteRelieve destroy this one, and
    /// earlier instances are no longer tracked.
    /// </summary>
    private GameObject m_moneyObj;
    public bool BOpenMain;
    public IcRole g_goToUiRole;
    public int m_consignmentlineState;
    public IcRole m_pPetUpRole;
    public int m_iHongbaoType = -1;
    public int m_iSystemRate = 1;
    private EMaterialDefault m_gotoTarget = EMaterialDefault.EMD_None;

    /// <summary>
    /// Callback slots for panels to hook. In this class only OnString is assigned, in Awake; the
    /// delegate types are declared at the end of the class.
    /// </summary>
    public RoleDelegate onRole;
    public IndexObjDelegate onIndexObj;
    public RoleDeadDelegate onDeadRole;
    public SkillDelegate onSkill;
    public CheckDelegate onCheck;
    public RoleSelectedDelegate OnRoleSelected;
    public ServantSelectedDelegate OnServantSelected;
    public BaseCreatureSelectedDelegate OnCreatureSelected;
    public ItemSelectedDelegate OnItemSelected;
    public SlotSelectedDelegate OnSlotSelected;
    public CisObjectDelegate OnCisObjected;
    public ObjSelDelegate OnObjSel;
    public PosDelegate OnPos;
    public GuideDelegate OnGuide;
    public ObjDelegate OnObj;
    public StringDelegate OnString;

    /// <summary>
    /// Direction-key hint assigned in the scene. SetGuideDirKey shows it only during the new-player
    /// guide step whose id is 6.
    /// </summary>
    [SerializeField]
    private GameObject m_guideDirKey = null;
    /// <summary>
    /// Frame-rate display assigned in the scene and toggled by ShowFps. Both objects are
    /// null-checked before use.
    /// </summary>
    [SerializeField]
    private GameObject m_fpsObj = null;
    /// <summary>
    /// Last HP and MP percentages pushed to panels by UpdateHpAndMp. A computed rate is never below
    /// 0, so the initial -1 makes the first comparison differ.
    /// </summary>
    private int m_iOldHpRate = -1;
    private int m_iOldMpRate = -1;
    private int m_iOldExp = -1;

    /// <summary>
    /// Set by the first Awake. Callers that read Instance earlier get null.
    /// </summary>
    private static IcCommonUIManager instance = null;
    public static IcCommonUIManager Instance
    {
        get
        {
            return instance;
        }
    }

	public EMaterialDefault gotoTarget
	{
		get
		{
			return m_gotoTarget;
		}
		set
		{
			m_gotoTarget = value;
		}
	}
	
	/// <summary>
	/// Enables multi-touch on the UI camera only when a map is loaded and it is not the main city
	/// map. With no map, multi-touch is turned off. If the UI camera or its UICamera component is
	/// missing, nothing changes.
	/// </summary>
	public void UpdateMultiTouchOrNot()
	{
		Camera uiRoot = CGameWorld.GetCameraManager().uiCamera;
		if (uiRoot != null)
		{
			UICamera ui = uiRoot.GetComponent<UICamera>();
			if(ui != null)
			{
				CBaseMap pIsMap = CGameWorld.GetMap();
				ui.allowMultiTouch = pIsMap != null && !pIsMap.IsMainCityMap();
			}
		}
	}
	
    /// <summary>
    /// Sends the dungeon command with a single byte 1 on the map connection. Nothing is sent when
    /// there is no connection. LevelOk writes the same packet.
    /// </summary>
    public void GoBack()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket cmd = pNet.BeginWrite();
        cmd.WriteShort(CmdDefine.c2r_dungeon);
        cmd.WriteByte	(1);
        pNet.Send(cmd);
    }

    /// <summary>
    /// Asks the server to run an NPC script for teleport point iId. When iRoleId is nonzero, the
    /// role is resolved by type id and its instance id is sent, cut to int. If no role of that type
    /// exists, the request is dropped. When iRoleId is 0, the id field is 0.
    /// </summary>
    public void RunSprite(int iId, int iRoleId = 0)
    {
        long iPetId = 0;
        if (iRoleId != 0)
        {
            IcRole pRole = CGameWorld.GetRoleManager().GetTypeRole(iRoleId);
            if (pRole == null)
            {
                return;
            }
            iPetId = pRole.m_iId;
        }
        // The task manager's all-map-monster list is cleared before the connection check, so it is
        // emptied even when no packet goes out.
        CGameWorld.GetTaskManager().m_oAllMapMon.Clear();
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                // The server reads the fields in this order: command short, script type byte, int
                // role id, short point id.
                pPacket.WriteShort(CmdDefine.c2r_run_script);
                pPacket.WriteByte(CmdDefine.SCRIPT_NPC);								//传送
                pPacket.WriteInt((int)iPetId);						//随从ID
                pPacket.WriteShort((short)iId);						//传送点id
                if (pNet.Send(pPacket))
                {
                    
                }
            }
        }
    }

    /// <summary>
    /// Shows a box with one button. Confirming calls LevelOk, which leaves the dungeon and turns
    /// auto-fight off.
    /// </summary>
    public void DeadForLevel(string str)
    {
        IcMessageBox.ShowMessage(str, Language.Get("OK"), null, LevelOk);
    }

    void LevelOk(params object[] arge)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket cmd = pNet.BeginWrite();
        cmd.WriteShort(CmdDefine.c2r_dungeon);
        cmd.WriteByte(1);
        pNet.Send(cmd);
        // Auto-fight is switched off only after the packet is sent. If there is no connection, the
        // method returns earlier and auto-fight stays on.
        CGameWorld.MainRole().SetAutoFight(false);
    }

    /* 显示排队信息 */
    public void ShowQueueMessage(int index, string msg, int iroleid)
    {
        // A negative index means there is no entry, so no dialog is shown.
        if (index < 0)
        {
            return;
        }
		// For role ids 2099 and 2599, tili is banded from main-role attribute 50: ≤0 gives 0,
		// 1–2000 gives 1, 2001–4000 gives 5, 4001–6000 gives 11, 6001–9000 gives 18, and above
		// that 20. For example, 4500 gives 11. Every other role id keeps 0.
		int tili = 0;
        if (iroleid == 2099 || iroleid == 2599)
		{
			int iCurrent = CGameWorld.MainRole().GetValidAttr(50);
			if (iCurrent <= 0)
				tili = 0;
			else if (iCurrent > 0 && iCurrent <= 2000)
				tili = 1;
			else if (iCurrent > 2000 && iCurrent <= 4000)
				tili = 5;
			else if (iCurrent > 4000 && iCurrent <= 6000)
				tili = 11;
			else if (iCurrent > 6000 && iCurrent <= 9000)
				tili = 18;
			else
				tili = 20;
		}
		// msg is used as a format string with tili in slot {0}. A msg without {0} comes back
		// unchanged, but stray braces that are not valid placeholders make string.Format throw.
		msg = string.Format(msg, tili);
        //显示Ui
        IcRole pRole = CGameWorld.GetRoleManager().CreateRole(iroleid, 0);
        if (IcNpcSpecialUI.Instance)
            IcNpcSpecialUI.Instance.ShowMessage(pRole, msg, Language.Get("OK"), Language.Get("Cancel"), SureToUse, null, index, iroleid, tili);
    }

    //点击确定跳转，根据需求道具数量设置
    void SureToUse(params object[] arge)
    {
        // The three values are read in the order ShowQueueMessage gives them to the dialog: index,
        // role id, tili. If the backpack holds fewer than tili of item 20060, quick-buy opens for
        // the shortfall and no teleport happens. For example, needing 11 and holding 4 buys 7.
        // Otherwise RunSprite is called.
        int index = (int)arge[0];
        int iroleid = (int)arge[1];
        int tili = (int)arge[2];
		int itemNum = CGameWorld.MainRole().GetBackPack().Count(20060);
		if (itemNum < tili)
		{
			int shortfall = tili - itemNum;
			BuyQuick(20060, shortfall);
			return;
		}
        RunSprite(index, iroleid);
    } 

	/// <summary>
	/// Converts a wanted item count into shop bundles of size m_iNum. A count of 1 stays 1, exact
	/// multiples are divided, and anything else is rounded up. For example, a bundle size of 5 and
	/// 7 wanted gives 2. The result is then capped at m_timeMax.
	/// </summary>
	public bool BuyQuick(int iDataId,int iBuyNum =1)
	{
		m_iBuyDataid = iDataId;
		stVipShopData  vipshopdata = CGameWorld.GetItemManager().GetiItemIdVipShopItem(m_iBuyDataid);
		// Fails when the item has no VIP shop entry or the count is zero or negative. In both
		// cases m_iBuyNum keeps its old value.
		if (vipshopdata == null)
		{
			return false;
		}
		if(iBuyNum <=0)
		{
			return false;
		}
		// A single item skips the division, so one bundle is requested even when the bundle size
		// is larger than 1.
		if(iBuyNum == 1)
		{
			m_iBuyNum =1;
		}
		else if(iBuyNum%vipshopdata.m_iNum == 0)
		{
			m_iBuyNum = iBuyNum/vipshopdata.m_iNum;
		}
		else
		{
			m_iBuyNum = iBuyNum/vipshopdata.m_iNum+1;
		}
		if(m_iBuyNum == 0)
		{
			m_iBuyNum = 1;
		}
		// The cap is applied after rounding, so a demand beyond m_timeMax bundles is reduced
		// without notice.
		if(m_iBuyNum >= vipshopdata.m_timeMax)
		{
			m_iBuyNum = vipshopdata.m_timeMax;
		}

		int iVipLv = CGameWorld.MainRole().GetVipLv();
		// The VIP level check runs after both buy fields are written, so a refused call still
		// overwrites them. On success the QuickBuyPlane window opens with the values left in
		// m_iBuyDataid and m_iBuyNum.
		if(iVipLv < vipshopdata.m_iNeedLv)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_MaterialNotEnough"));
			return false;
		}
		CGameWorld.GetUIManager().AddWindow("QuickBuyPlane", 0, true);
		return true;
	}

    /// <summary>
    /// Asks every panel that is currently registered or alive to redraw its money, bag, timer or
    /// count display. Each call is skipped when its panel is absent.
    /// </summary>
    public void Refresh()
    {
		if (IcQuiclBuy.Instance != null)
		{
			// Clearing m_czRecordRole makes the next UpdateHpAndMp fall back to the main role.
			m_czRecordCobj = null;
			m_czRecordRole = null;
			// Passing false keeps the main city panel hidden while the quick-buy window closes.
			DeleteWindow("QuickBuyPlane",false);
		}
		if (ItemStrengthenManage != null)
		{
			ItemStrengthenManage.RefreshObj();
		}
		if (CastPanelManage != null)
		{
			CastPanelManage.RefreshMoney();
		}
        if (IcWorldMapPanelManage.Instance != null)
        {
            IcWorldMapPanelManage.Instance.RefreshTime();
        }

        if (IcMoney.Instance != null)
        {
            IcMoney.Instance.UpdatMoneyInfo();
        }
		if (TaskStateUI != null)
		{
			TaskStateUI.SetRemainTime();
		}
        if (mallQuatoManager != null)
        {
            mallQuatoManager.ClearinfoParent();
            mallQuatoManager.UpdateShop();
        }
        if (BackContainerUI != null)
        {
            BackContainerUI.UpdateBackPack(-1, -1);
        }
		if (IcWarehouse.Instance != null)
		{
			IcWarehouse.Instance.m_WarehouseContainerUI.UpdateBackPack(-1,-1);
		}
        if (MerCenaryPanelManage != null)
        {
            MerCenaryPanelManage.FujianglvlUpBack();
        }
		if (IcResurrePanel.Instance != null)
		{				
			IcResurrePanel.Instance.ShowResurreNum();
		}
		if (m_riderInfoManager != null)
		{
			m_riderInfoManager.RefreshFeedInfo();
		}
		if (RolePanelManage != null)
		{
			RolePanelManage.BuyBack();
		}
		if (IcEggFrenzyUI.Instance != null)
		{
			IcEggFrenzyUI.Instance.Refresh();
		}
		//套装合成界面
		if (TaoZhuanHcManage != null)
		{
			TaoZhuanHcManage.BuyBack();
		}
    }

    /// <summary>
    /// Puts the guild name into the localized prompt. Confirming calls Enter.
    /// </summary>
    public void StartGuildFight(string name)
    {
        string msg = string.Format(Language.Get("GuildFightBegin"), name);
        IcMessageBox.ShowMessage(msg, Language.Get("OK"), Language.Get("Cancel"), Enter);
    }

    void Enter(params object[] arg)
    {
        // On maps with an id above 1000, entry is refused with a tip unless the map's
        // m_iflyandUseItem setting is 0. Otherwise the player teleports through point 7 with no
        // accompanying role.
        CBaseMap map = CGameWorld.GetMap();
		if (map.m_iId > 1000)
		{
			bool btrue = map.m_setting.m_iflyandUseItem == 0 ? true : false;
			if (!btrue)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_CommonUI_5"));
				return;
			}
		}		
        RunSprite(7);
    }

	/// <summary>
	/// The panel references from here on are auto-properties with public setters. Nothing in this
	/// class sets them, so the methods here null-check them before use.
	/// </summary>
	public IcRole mCheckEquipRole
	{
		get;
		set;
	}
	//获取技能需求道具调用
	public int DungeonId 
	{
		get;
		set;
	}

    //获取需求道具调用
    public int TaskMapId
    {
        get;
        set;
    }

    public bool IsOpenWorldMap
    {
        get;
        set;
    }

    //返回上一界面判断
    public bool IsBackFirst
    {
        get;
        set;
    }

	public bool IsBtnFenjie
	{
		get;
		set;
	}
	//游戏内设置管理
	public IcSystemConfigUI SystemConfigUIManage
	{
		get;set;
	}
	
	public IcSelectLoginModeManage SelectLoginManage
	{
		get; set;
	}

	public bool IsFightChat
	{
		get;
		set;
	}
	//岗位（角色选择界面）
	public IcRoleSelected RoleSelectedManage
	{
		get;set;
	}
	//社交
	public IcSocialityPanelManage  SocialityPanelManage
	{
		get;set;
	}

	//聊天
	public IcChatUIManager ChatUIManage
	{
		get;set;
	}

	public void ShowPrivatePanel(IcRole role)
	{
		// Starts the coroutine by its string name.
		StartCoroutine("DelayShowPrivateChat", role);
	}
	
	IEnumerator DelayShowPrivateChat(IcRole role)
	{
		// The chat panel is read only after the 0.1 s wait, so a panel registered during the wait
		// is still used. The whisper target is set to the role's name before the whisper handler
		// runs.
		yield return new WaitForSeconds(0.1f);
		IcChatUIManager chatPanel = ChatUIManage;
		if (chatPanel != null)
		{
			chatPanel.targetName = role.GetName();
			chatPanel.ButtonWhispleEvent();
		}		
	}

    //主界面
    public IcMainCityManage MainCityManage
    {
        get;
        set;
    }
	public bool TaskFinished
	{
		get; set;
	}
	public bool TaskStarted
	{
		get; set;
	}
    //礼包
    public IcLibaoPanelManager LiBaoManage
    {
        get;
        set;
    }
    //充值
    public IcChargePanelManager ChargeManage
    {
        get;
        set;
    }
	//普通充值管理
	public IcChongzhiManager chongzhiManage{get;set;}
	//活动元征兑换商城
	public IcActivityYuanZhengShopUI activityYuanZhengShopUI { get; set; }

	public IcOpActivityManager OpActivityManage { get; set; }
	public IcOnlineGiftManager onlineGiftManage { get; set; }
	public IcCollExchangeManager collExchangeManager { get; set; }
	public IcDailyConsumeManager dailyConsumeManager { get; set; }
	public IcMallQuotaManager mallQuatoManager { get; set; }
	public IcDailyChargeManager dailyChargeManager { get; set; }
	public IcGrowPlanManager growPlanManager { get; set; }
	public IcOpActivityConBuy opActivityConBuy { get; set; }

    //英雄界面
    public IcRolePanelManage RolePanelManage
    {
        get;
        set;
    }

    //技能
    public IcSkillUI IcSkillUI
    {
        get;
        set;
    }


    //背包
    public IcBackPackPanelManage BackPackPanelManage
    {
        get;
        set;
    }

    //雇佣兵
    public IcMercenaryPanelManage MerCenaryPanelManage
    {
        get;
        set;
    }

//邮箱
	public IcMailPanelManage MailPanelManage
	{
		get;set;
	}

//排行榜
	public IcRankingPanelManage RankingPanelManage
	{
		get;set;
	}
	
	public IcActiveJoinUi ActiveJoinManage
	{
		get;set;
	}

//英雄碎片兑换界面
	public IcExchangeSkillUi ExchangeSkillUiManage
	{
		get;set;
	}
	
	public IcTeseUi TeseUIManage
	{
		get;set;
	}

    //任务对话
    public IcTaskDialogUi TaskDialogUIManage
    {
        get;
        set;
    }

    public IcCityHandleUI CityHandUIManage
    {
        get;
        set;
    }

    public IcCjTishiUi CjTishiMange
    {
        get;
        set;
    }

    /// <summary>
    /// Finds the first IcTaskPanelManager under this object and caches it. GetComponentInChildren
    /// skips inactive children, so a null result is looked up again on the next call.
    /// </summary>
    public IcTaskPanelManager GetTaskPanelManager()
    {
        if (m_taskPanelManager == null)
        {
            m_taskPanelManager = m_transform.GetComponentInChildren<IcTaskPanelManager>();
        }
        return m_taskPanelManager;
    }
    //活跃
    public IcHuoYuePanelManager GetHuoYuePanelManage()
    {
        // Uses the same lazy, active-only child lookup and caching as GetTaskPanelManager.
        if (m_huoyuePanelManage == null)
        {
            m_huoyuePanelManage = m_transform.GetComponentInChildren<IcHuoYuePanelManager>();
        }
        return m_huoyuePanelManage;
    }

    public IcBossDpsRankUI BossDpsRankUIManage
    {
        get; set;
    }

    public IcLoginPanelManager LoginPanelManage
    {
        get;
        set;
    }

    public IcTextEffectUI TextEffectUIManage
    {
        get;
        set;
    }


    //商店管理
    public IcShangGuoPanelManage m_shangGuoUIManager
    {
        get; set;
    }

    //演示界面管理
    public IcDemoPanel DemoPanel
    {
        get
        {
            // Uses the same lazy child lookup as GetTaskPanelManager, with the result cached in
            // m_demoManager.
            if (m_demoManager == null)
            {
                m_demoManager = m_transform.GetComponentInChildren<IcDemoPanel>();
            }
			return m_demoManager;
        }
    }

    /// <summary>
    /// 获取坐骑管理对象
    /// </summary>
    public IcRiderInfoManager GetRiderInfoManager()
    {
        // Because the field is public, a value assigned from outside is returned without a search.
        if (m_riderInfoManager == null)
        {
            m_riderInfoManager = m_transform.GetComponentInChildren<IcRiderInfoManager>();
        }
        return m_riderInfoManager;
    }

	/// <summary>
	/// 烽魔之战管理
	/// </summary>
    public IcFuHeroWar IcFuHeroWarManage
    {
        get;
        set;
    }
	/// <summary>
	/// 提醒系统
	/// </summary>
	public bool ChatTip
	{
		get;
		set;
	}
	public IcGuildEnter GetGuildPanel()
	{
		// Uses the same lazy, active-only child lookup as GetTaskPanelManager.
		if (m_guildPanel == null)
		{
			m_guildPanel = m_transform.GetComponentInChildren<IcGuildEnter>();
		}
		return m_guildPanel;
    }

	public IcMyGuildPanelManage MyGuildPanelManage
	{
		get; set;
	}

//赌博
    public IcFuMoPKBetUIManager m_fuMoPKBetUIManager
    {
        get;
        set;
    }

    public IcActivityYuanZhengShopUI GetYzShopUI()
    {
        return activityYuanZhengShopUI;
    }
//拍卖师
    public IcPaoShangPanelManager PaoShangManager
    {
        get; set;
    }

	public IcPaoShangSellPanelManager PaoShangSellManager
	{
		get;set;
	}
	public IcDynamicMenu GetDynamicMenu()
	{
		// Uses the same lazy, active-only child lookup as GetTaskPanelManager.
		if (m_dynamicMenu == null)
		{
			m_dynamicMenu = m_transform.GetComponentInChildren<IcDynamicMenu>();
		}
		return m_dynamicMenu;
	}
    /// <summary>
    /// 展示获得物品
    /// </summary>
    public IcShowGetAward ShowGetAwardUI
    {
        get;
        set;
    }
	//新人战斗
	public IcNewGuideFightUI  GetNewGuideFightUI
	{
		get;
		set;
	}

	public IcGuidePanelManager GuidePanelManager
	{
		get;
		set;
	}

//地图
	public IcMapPanelManager MapPanelManage
	{
		get;
		set;
	}
#region 公会

        public IcGuildYule GuildyuleUi
        {
			get;
			set;
        }
#endregion
#region 系统菜单模块
        public IcSystemPanelManage SystemPanelManage
        {
			get;
			set;
        }

        public IcCastPanelManage CastPanelManage
        {
			get;
			set;
        }
#endregion
#region 物品模块
    public IcItemStrengthen ItemStrengthenManage
    {
        get;
        set;
    }
    public IcEngraveUI IcEngraveUIManage
    {
        get;
        set;
    }

    public IcBackContainerUI BackContainerUI
    {
        get;
        set;
    }
	
	//仓库容器ui
	public IcWarehouseContainerUI WarehouseContainerUI
	{
		get;set;
	}
	
#endregion
#region 活动模块
	//猜拳活动
	public IcCaiquanActive IcCaiquanActiveManage
	{
		get;
		set;
	}
#endregion

#region 成就面板

    public IcachievementUi IcachievementMange
    {
        get;
        set;
    }
#endregion

#region  出活动界面
    public IcActivePlane IcActivePlaneManage
    {
        get;
        set;
    }
#endregion

#region 节日活动界面
    public IcAllJieRiActivePlane IcAllJieRiActivePlaneManage
    {
        get;
        set;
    }
#endregion

#region 合成
    public IcHechengUi IcHechengUiManage
    {
        get;
        set;
    }

    public IcDropOutPlane IcDropOutManage
    {
        get;
        set;
    }

#endregion

#region 强化

    public IcStiveHecheng IcStiveHeChengManage
        {
            get;
            set;
        }
#endregion

#region 剧情界面1
    public IcPlotDemoPanelManager PlotDemoPanelManager
    {
        get;
        set;
    }
#endregion

    /// <summary>
    /// 获取红包管理器
    /// </summary>
    public IcGetHongbaoPanel GethongbaoPanelManger
    {
		get;set;
    }
    /// <summary>
    /// 发送红包管理器
    /// </summary>
    public IcHongBaoPanel hongbaoPanelManger
    {
		get;set;
    }

	public IcAccountManageUI AccountManager
	{
		get;
		set;
	}

	//套装合成界面
	public IcTaozhuangHc TaoZhuanHcManage
	{
		get;
		set;
	}


	//雅云管理
	public IcYaYunPanel YaYunPanelManage
	{
		get;
		set;
	}

	public IcWorldAnsWer WorldAnswerManage
	{
		get;
		set;
	}

	public void AddUIWindow(string str)
	{
        // Hides every active direct child and remembers it in m_gameobject, then adds the window
        // through DelayShow.
        SetAllPanelDisable();
		StartCoroutine(DelayShow(str));
	}

	IEnumerator DelayShow(string windowName)
	{
		// A zero-second wait still yields, so the window is added at least one frame after the
		// children were hidden.
		yield return new WaitForSeconds(0f);
		IcUIManager uiManager = CGameWorld.GetUIManager();
		if (uiManager != null)
		{
			uiManager.AddWindow(windowName, 0, false);
		}
	}	
	/// <summary>
	/// Name and Time.time of the last DeleteWindow call. OpenWindow ignores a reopen of the same
	/// window within 0.5 s of it being closed.
	/// </summary>
	private string m_strName = null;
	private float m_time = 0f;
	/// <summary>
	/// 普通窗口打开函数
	/// </summary>
	/// <param name="strWindow">类型名.</param>
	/// <param name="bRemoveAll"> 是否关闭此前所有窗口.</param>
	/// <param name="bRetainMain">是否保留主界面.</param>
	public void OpenWindow(string strWindow,bool bRemoveAll = false,bool bRetainMain =true)
	{

		// For example, if SkillUI was closed at t=10.0, a reopen at 10.3 is dropped and a reopen
		// at 10.6 goes ahead.
		if (strWindow == m_strName && Time.time - m_time < 0.5f)
		{
			return;
		}
		// Windows in the IsPlayCartoon list open without animation.
		bool isCartoon = IsPlayCartoon(strWindow);
		IcUIManager window = CGameWorld.GetUIManager();
		if (window == null)
		{
            return;
		}
		// Without bRemoveAll only the main city panel is hidden, because GetMapType always names
		// it. With bRemoveAll, every window except the main one is removed, and the main one is
		// kept when bRetainMain is true.
		if (!bRemoveAll)
		{
			string map = GetMapType();
			if (window.IsWindowShow(map))
			{
				SetWindowState(map, false, false, false);
			}
		}
		else
		{
            CGameWorld.GetUIManager().RemoveAllWindowsExceptMain(bRetainMain);
		}
		bool b = false;
		if (window.IsHasWindow(strWindow))
		{
			b = true;
		}
		window.AddWindow(strWindow,0,isCartoon);
		// The background is shown at full opacity behind the window.
		SetGameBackground(1.0f, true);
        // If the window's object name has currency plane data, a currency strip is attached at the
        // configured local position. Windows without plane data return here.
        IcWindow inst = window.GetWindow(strWindow);
        IcActiiveDateManage.stPlaneShowMoneyData info = CGameWorld.GetActiveDataManage().FindPlanedata(inst.name);
        if (info == null)
        {
            return;
        }
        // The prefab comes from the async cache. Until its load finishes, the strip is skipped for
        // this open.
        if (m_money == null)
        {
            m_money = GetAsyncPrefabs("ui/window/backpackpanel/item_huobi.prefab");
        }
        if (m_money != null)
        {
            // Each open creates a new strip, and m_moneyObj remembers only the latest one.
            m_moneyObj = CUtil.AddChild(inst.gameObject, m_money);
            if (m_moneyObj != null)
            {
                m_moneyObj.transform.localPosition = info.m_Ves;
                IcMoney imoney = m_moneyObj.GetComponent<IcMoney>();
                if (imoney != null)
                {
                    imoney.GetplaneInfo(info);
                }
            }
        }
	}
	
	public void DeleteWindow(string strWindow,bool BopenMain = true)
	{
        // The close is recorded first, for OpenWindow's 0.5 s reopen guard.
        m_strName = strWindow;
        m_time = Time.time;
        bool isCartoon = IsPlayCartoon(strWindow);
        IcUIManager window = CGameWorld.GetUIManager();
        // The window is fetched before removal so its name is still available for the plane-data
        // check afterwards.
        IcWindow inst = window.GetWindow(strWindow);
        // These three windows are only hidden through SetWindowState, animated unless listed in
        // IsPlayCartoon, so they stay registered with the UI manager. All other windows are
        // removed.
        if (strWindow == "rolepanel 1" || strWindow == "backpackpanel" || strWindow == "SkillUI")
        {
            SetWindowState(strWindow, false, false, isCartoon);
        }
        else
        {
            CGameWorld.GetUIManager().RemoveWindow(strWindow, isCartoon);
        }
		SetGameBackground(0.0f, false);
		if (BopenMain)
		{
			// With bState true, SetWindowState adds the main city panel back if it was removed.
			string map = Instance.GetMapType();
			SetWindowState(map, true, false,false);
		}
        if (inst == null)
        {
            return;
        }
        IcActiiveDateManage.stPlaneShowMoneyData info = CGameWorld.GetActiveDataManage().FindPlanedata(inst.name);
        if (info == null)
        {
            return;
        }
        // The most recent strip is destroyed only when the closed window is one that has plane
        // data.
        Destroy(m_moneyObj);
	}

	private bool IsPlayCartoon(string name) 
	{
        // Login, loading, main city, task dialog and a few overlay windows return false. Every
        // other window name animates.
        if (name == "loadingui" || name == "loginAccountInput" || name == "selectaccount" || name == "registerpanel"
            || name == "createrole" || name == "maincityPanel" ||
            name == "resourceUpdatePanel" || name == "taskdialogpanel" || name == "taskdetailpanel" ||
			name == "LegatusIconUI" || name == "TopsUI" || name == "demopanel")
		{
			return false;
		}
		return true;
	}

	public void DeleteAllWindowExpectMain()
	{
		// Removes windows through DeleteRelieve, then makes the joystick visible. This requires
		// IcJoystick.instance to exist.
		DeleteRelieve();
		IcJoystick.instance.gameObject.SetActive(true);
	}
	//删除除复活界面外的所有界面
	public void DeleteRelieve()
	{
        // Hands true to the UI manager's relive-preserving removal. The tracked currency strip is
        // destroyed along with the windows.
        CGameWorld.GetUIManager().RemoveAllWindowsRelive(true);
        Destroy(m_moneyObj);
	}
	//打开单独界面，完全隔绝其他窗口
	public void OpenWindow(string window,bool bol,float alpha)
	{
		// With bol true every window is removed first, including the main one. The window is then
		// added without animation and the background shown at the given alpha.
		if (bol)
		{
			CGameWorld.GetUIManager().RemoveAllWindow();
		}
		CGameWorld.GetUIManager().AddWindow(window, 0, false);
		SetGameBackground(alpha, true);
	}
	//设置主背景图
	public void SetGameBackground(float a,bool colEnable)
    {
        // Alpha sets the tint opacity and colEnable the active state. For example, OpenWindow
        // passes 1 and true, while DeleteWindow passes 0 and false. Before Start finds the
        // texture, the call does nothing.
        UITexture tex = GetTexture();
        if(tex != null) 
        { 
			tex.color = new Color(1,1,1, a);
            tex.gameObject.SetActive(colEnable);
        }
	}
	
	private UITexture GetTexture()
	{
		return m_texture;
	}

	public void SetWindowState(string strWindow, bool bState, bool isxianshi = false,bool isCartoon = false)
	{
		// Shows or hides a named window and keeps the joystick in step. Empty names and a missing
		// UI manager are ignored.
		if (string.IsNullOrEmpty(strWindow))
		{
			return;
		}
        IcUIManager window = CGameWorld.GetUIManager();
        if (window == null)
        {
            return;
        }
        // Only the main city panel is re-created when it is missing. For any other missing window,
        // only the joystick state changes.
        if (strWindow == "maincityPanel" && bState && !window.IsHasWindow(strWindow))
        {
            window.AddWindow(strWindow, 0, false);
        }
        IcWindow inst = window.GetWindow(strWindow);
        if (inst != null) 
        {
            // In animated mode the window shrinks from scale 1 to 0 over 0.2 s, and Delayed
            // deactivates it 0.4 s later whatever bState is, so animated mode can only hide.
            if (isCartoon)
            {
                if (inst.m_closeTween == null)
                {
                    // The tween is added once and reused on later closes.
                    inst.m_closeTween = inst.gameObject.AddComponent<TweenScale>();
                    inst.m_closeTween.from = Vector3.one;
                    inst.m_closeTween.to = Vector3.zero;
                    inst.m_closeTween.duration = 0.2f;
                }
                // Only one pending window is held. A second animated close before Delayed runs
                // replaces it.
                m_window = inst;
                Invoke("Delayed", 0.4f);
                // Scale is reset to 1 before the replay, so the tween always starts from full
                // size.
                inst.gameObject.transform.localScale = Vector3.one;
                inst.m_closeTween.ResetToBeginning();
                inst.m_closeTween.PlayForward();
            }
            else
            {
                inst.gameObject.SetActive(bState);
            }
        }
		else 
		{

		}
		// The joystick follows bState unless isxianshi forces it visible.
		if (IcJoystick.instance != null)
		{
			if (isxianshi == true)
			{
				IcJoystick.instance.gameObject.SetActive(true);
			}
			else
			{
                IcJoystick.instance.gameObject.SetActive(bState);
			}
		}
	}

    private IcWindow m_window = null;
    /// <summary>
    /// Runs through Invoke from SetWindowState, after the close tween has had time to finish.
    /// </summary>
    private void Delayed()
    {
        if (m_window != null)
        {
            m_window.gameObject.SetActive(false);
        }
        m_window = null;
    }
	/// <summary>
	/// Sets the all panel disable.
	/// </summary>
	public void SetAllPanelDisable()
	{
		// Only active direct children are hidden and recorded. Children that are already inactive
		// are left out of m_gameobject.
		for (int i = 0, imax = m_transform.childCount; i < imax; ++i)
		{
			Transform child = m_transform.GetChild(i);
			if (NGUITools.GetActive(child.gameObject))
			{
				// Removing the old entry before Add avoids the duplicate-key exception when a name
				// repeats.
				if (m_gameobject.ContainsKey(child.name))
				{
					m_gameobject.Remove(child.name);
				}
				m_gameobject.Add(child.name, child.gameObject);
				NGUITools.SetActive(child.gameObject, false);
			}
		}
	}

	public void SetAlpha(Transform tr, float v)
	{     
		// Changes only alpha, on every active UISprite on tr or below it, and keeps each sprite's
		// RGB.
		UISprite[] lt = tr.GetComponentsInChildren<UISprite>();
		foreach (UISprite t in lt)
		{
			Color color = t.color;
			color.a = v;
			t.color = color;
		}
	}
	
	public void SetAlpha(Transform tr, float v, bool isCollider, bool reduction = false)
	{
		// Every active BoxCollider under tr is enabled or disabled. With reduction true, sprites
		// are reset to opaque white instead of taking alpha v.
		BoxCollider[] colliders = tr.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider c in colliders)
		{
			c.enabled = isCollider;
		}
		UISprite[] lt = tr.GetComponentsInChildren<UISprite>();
		foreach (UISprite t in lt)
		{
			if (!reduction)
			{
				Color color = t.color;
				color.a = v;
				t.color = color;
			}
			else 
			{
				t.color = Color.white;
			}
		}
    }
    public void SetColor(Transform tr, bool isCollider, Color col, int childId = -1)
    {
        // With childId -1 every sprite is recolored. Otherwise only the direct child at that index
        // is recolored, and it must carry a UISprite.
        BoxCollider[] colliders = tr.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider c in colliders)
        {
            c.enabled = isCollider;
        }
        if (childId == -1)
        {
            UISprite[] lt = tr.GetComponentsInChildren<UISprite>();
            foreach (UISprite t in lt)
            {
                t.color = col;
            }
        }
        else
        {
            tr.GetChild(childId).GetComponent<UISprite>().color = col;
        }       

    }

	public void AlterButtonState(UISprite sprite,bool isOpen,UILabel label = null)
	{
		// The open state uses sprite icon_004 with white text at size 24, and the closed state
		// uses icon_005 with gray text at size 22.
		if (sprite == null)
		{
			return;
		}
		if (label == null)
		{
			label = sprite.GetComponentInChildren<UILabel>();
		}
		// The label defaults to the first active UILabel under the sprite. If there is none,
		// nothing changes, not even the sprite.
		if (label == null)
		{
			return;
		}
		if (isOpen)
		{
			sprite.spriteName = "icon_004";
            label.color = Color.white;
            label.fontSize = 24;
		}
		else
		{
            sprite.spriteName = "icon_005";
            label.color = Color.gray;
            label.fontSize = 22;
		}
	}
	/// <summary>
	/// NPC type id recorded by ExecLua. GetRoleId hands it out once and resets it to 0, so a second
	/// call returns 0.
	/// </summary>
	private int m_npcId = 0;
	public void SetNPCRoleId(int num)
	{
		m_npcId = num;
	}

	public int GetRoleId()
	{
		int result = m_npcId;
		m_npcId = 0;
		return result;
	}
	
    private IcRole m_role;

    public void SetNPCRole(IcRole role) 
    {
        m_role = role;
    }

    public IcRole GetNPCRole() 
    {
        return m_role;
    }

    //点击NPC执行对话或战斗脚本
    public void ExecLua(int typeId)
    {
        // A negative typeId is a negated instance id, and a positive one is a type id. For
        // example, -35 looks up role 35 directly.
        IcRole npc = typeId < 0
            ? CGameWorld.GetRoleManager().GetRole(-typeId)
            : CGameWorld.GetRoleManager().GetTypeRole(typeId);
        if (npc == null)
        {
            return;
        }
        IcTaskManager taskManager = CGameWorld.GetTaskManager();
        taskManager.NowSelectNpc = npc;
        SetNPCRole(npc);
        SetNPCRoleId(npc.GetTypeId());
        bool isNpc = npc.GetPlayerType() == ERoleType.EROLE_NPC;
        // When the NPC has a task that can be handled, the task dialog opens and neither the talk
        // script nor the fight script runs.
        if (taskManager.IsRoleTaskCanBeHandle(npc))
        {
            // With three bools this call resolves to OpenWindow(string, bool, bool), so other
            // windows are removed and the main panel is not kept.
            Instance.OpenWindow("taskdialogpanel", true, false);
            if (IcJoystick.instance != null)
            {
                IcJoystick.instance.gameObject.SetActive(false);
            }
            if (isNpc)
            {
                int audioId = npc.GetDialogAudio();
                if (audioId != 0)
                {
                    // A negative audio id picks one of two clips: Random.Range(0, 2) returns 0 or
                    // 1, so the positive id is used half the time. For example, -12 plays either
                    // 12.mp3 or -12.mp3.
                    if (audioId < 0 && UnityEngine.Random.Range(0, 2) != 0)
                    {
                        audioId = -audioId;
                    }
                    npc.PlayAudio(string.Format("dialog/{0}.mp3", audioId), eRoleAudio.Talk);
                }
            }
        }
        else if (isNpc)
        {
            // For an exclusive NPC whose m_iZhuanShuId differs from the main role's data id, the
            // fight script runs at once. For the matching role, one of three dialog lines is
            // chosen (Range(1, 4) gives 1 to 3), and its start button calls Buttonatt.
            if (npc.m_iZhuanShuId > 0)
            {
                taskManager.NowSelectNpc = npc;
                if (CGameWorld.MainRole().m_iDataId != npc.m_iZhuanShuId)
                {
                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/fight/{0}", npc.GetTypeId()));
                    return;
                }
                string key = string.Format("Task_Sel_Op_{0}", UnityEngine.Random.Range(1, 4));
                CGameWorld.GetUIDataManager().m_strTaskDialog = Language.Get(key);
                string dialog = CGameWorld.GetUIDataManager().m_strTaskDialog;
                if (IcNpcSpecialUI.Instance)
                {
                    IcNpcSpecialUI.Instance.ShowMessage(npc, dialog, Language.Get("Btn_StartFight"), Language.Get("Btn_WaitFight"), Buttonatt, null);
                }
                return;
            }
            // A plain NPC becomes the script role. All windows except the main one are closed, and
            // the joystick is shown.
            CGameWorld.g_ScriptRole = npc;
            Instance.SetNPCRole(npc);
            Instance.SetNPCRoleId(npc.GetTypeId());
            Instance.SetMusic(npc);
            if (Instance != null)
            {
                Instance.DeleteAllWindowExpectMain();
            }
            // NPCs with do-type 8192 start task reading only when reached by instance id and the
            // task manager allows it. All other NPCs run their talk script by type id and play
            // their dialog audio.
            if (npc.IsNpcDoType(8192))
            {
                bool canRead = typeId < 0 && taskManager.IsTaskkillTarReading();
                if (canRead && Instance.MainCityManage != null)
                {
                    Instance.MainCityManage.StartTaskReading(npc, false, 0);
                }
            }
            else
            {
                IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/talk/{0}", npc.GetTypeId()));
                int talkAudioId = npc.GetDialogAudio();
                if (talkAudioId != 0)
                {
                    if (talkAudioId < 0 && UnityEngine.Random.Range(0, 2) != 0)
                    {
                        talkAudioId = -talkAudioId;
                    }
                    npc.PlayAudio(string.Format("dialog/{0}.mp3", talkAudioId), eRoleAudio.Talk);
                }
            }
        }
        SetMusic(npc);
    }

    //专属NPC开战
    public void Buttonatt(params object[] ps)
    {
        // Sends a fight-NPC script request for the NPC the task manager has selected, with its
        // instance id cut to int.
        IcRole npc = CGameWorld.GetTaskManager().NowSelectNpc;
        if (npc == null)
        {
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket cmd = pNet.BeginWrite();
        cmd.WriteShort(CmdDefine.c2r_run_script);
        cmd.WriteByte(CmdDefine.SCRIPT_FIGHT_NPC);
        cmd.WriteInt((int)npc.m_iId);
        pNet.Send(cmd);
    }

	//设置背景声音
    public void SetMusic(IcRole role)
    {
        if(role != null)
        {
        }
    }

    public string GetMapType()
    {
        // Always returns the main city panel's name. Callers use it as the main window to hide or
        // restore.
        return "maincityPanel";
    }

	private Transform screenTextRoot = null;
    public IcScreenText AddScreenText(eScreenText type, int num, UIWidget.Pivot pivot, float viewportX, float viewportY)
    {
        // The elements node under the UI manager is found on the first call and cached. If it is
        // absent, the method returns null.
        if (screenTextRoot == null)
        {
            GameObject elements = CUtil.FindInChildren(CGameWorld.GetUIManager().gameObject, "elements", true);
            if (elements == null)
            {
                return null;
            }
            screenTextRoot = elements.transform;
        }

		// Level texts use the Ex prefab and every other type uses the plain one. Clones come from
		// the ScreenText pool.
		string prefabPath = type == eScreenText.Level ? "syncLoad/syncLoad/screenTextPrefabEx" : "syncLoad/syncLoad/screenTextPrefab";
        GameObject prefab = CGameWorld.GetResources().GetPrefab(prefabPath) as GameObject;
        IcScreenText text = null;
        if(prefab != null)
        {
            Transform clone = PoolManager.Pools["ScreenText"].Spawn(prefab.transform);
            if (clone != null)
            {
                CUtil.AddChild(screenTextRoot, clone, false, false);
                text = clone.GetComponent<IcScreenText>();
            }
        }
        if (text != null)
        {
            text.pivot = pivot;
            // The content string is the type number, the fixed part _0_5_, then num. For example,
            // type 3 with num 120 gives 3_0_5_120.
            text.content = (int)type + "_0_5_" + num;
            // Viewport coordinates run from 0 to 1 and are converted to a world position through
            // the UI camera.
            Vector3 worldPos = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(viewportX, viewportY, 0f));
            text.cachedTransform.position = worldPos;
        }
        return text;
    }

    public void RemoveScreenText(IcScreenText text)
    {
        // Only clones that the ScreenText pool still counts as spawned are despawned, so null or
        // already-despawned text is ignored.
        Transform trans = text != null ? text.transform : null;
		if (trans != null && PoolManager.Pools["ScreenText"].IsSpawned(trans))
        {
			PoolManager.Pools["ScreenText"].Despawn(trans);
        }
	}

	//太空浮动文字
	private Transform UITextRoot = null;
	public IcUIText AddUIText(string text,Vector3 pos, UITextEffect effect = UITextEffect.LinearUp,EUITextFont font =EUITextFont.guaishu,Coordinate coord = Coordinate.World, IcRole caster = null)
    {
		// Works like AddScreenText but uses the UIText node and pool. It returns null when the
		// node or the pool is missing.
		if (UITextRoot == null)
        {
			GameObject objs = CUtil.FindInChildren(CGameWorld.GetUIManager().gameObject, "UIText", true);
			if (objs == null)
            {
                return null;
            }
			UITextRoot = objs.transform;
        }

		if (!PoolManager.Pools.ContainsKey("UIText"))
		{
			return null;
		}

		GameObject prefab = CGameWorld.GetResources().GetPrefab("syncLoad/syncLoad/UITextPrefab") as GameObject;
		if (prefab != null && UITextRoot != null)
        {
			Transform clone = PoolManager.Pools["UIText"].Spawn(prefab.transform);
            if (clone != null)
            {
				CUtil.AddChild(UITextRoot, clone, false, false);
				IcUIText uiText = clone.GetComponent<IcUIText>();
                if (uiText != null)
                {
					uiText.SetFont(font);
					uiText.Show(text, pos, effect,coord);

                    // 根据施法者方向调整动画施法方向
                    if (caster != null && caster.actorTransform != null)
                    {
                        // The caster's local position decides which way the text travels.
                        uiText.SetActionDirection(caster.actorTransform.localPosition);
                    }
                }
				// The return value is the clone's IcUIText component, or null if the clone lacks
				// one.
				return uiText;
            }
        }
		return null;
	}

	//太空浮动文字
	public IcUIText AddUIText(string text, Transform target, Vector3 offset, UITextEffect effect = UITextEffect.LinearUp)
	{
		// Follows target with an offset instead of sitting at a fixed position. Unlike the
		// world-position overload, it does not set a font.
		if (UITextRoot == null)
		{
			GameObject objs = CUtil.FindInChildren(CGameWorld.GetUIManager().gameObject, "UIText", true);
			if (objs == null)
			{
				return null;
			}
			UITextRoot = objs.transform;
		}
		
		if (!PoolManager.Pools.ContainsKey("UIText"))
		{
			return null;
		}

		GameObject prefab = CGameWorld.GetResources().GetPrefab("syncLoad/syncLoad/UITextPrefab") as GameObject;
		if (prefab != null && UITextRoot != null)
		{
			Transform clone = PoolManager.Pools["UIText"].Spawn(prefab.transform);
			if (clone != null)
			{
				CUtil.AddChild(UITextRoot, clone, false, false);
				IcUIText uiText = clone.GetComponent<IcUIText>();
				if (uiText != null)
				{
					uiText.Show(text, target, offset, effect);
				}
				return uiText;
			}
		}
		return null;
	}

    /// <summary>
    /// 跳转索引id
    /// </summary>
    public int m_uiPos
    {
        get;
        set;
    }
    public long m_playerId
    {
        get;
        set;
    }
    public long m_servantId
    {
        get;
        set;
    }
    public void ChangeHero(long playerId, long servantId)
    {
        // Only stores both ids in the public properties for other code to read.
        m_playerId = playerId;
        m_servantId = servantId;
    }

	private GameObject m_roleFun = null;
	public void ShowRoleFunSelection()
	{
		// Each call adds a new instance once the prefab is in the async cache. Before the load
		// finishes, nothing is added.
		if (m_roleFun == null)
		{
            m_roleFun = GetAsyncPrefabs("ui/window/citymenu/roleFunSelection.prefab");			
		}
		if (m_roleFun != null)
		{
			CUtil.AddChild(gameObject, m_roleFun);
		}
	}

	/// <summary>
	/// 打开获得物品界面
	/// </summary>
	public void OpenGetAwardPanel()
	{
		CGameWorld.GetUIManager().AddWindow("UiShowGetAward", 0, false);
	}

    public bool m_bGetItemTishi = true;

    //按位取出值
    public int GetDoEventNum(int iDayIndex, int index)
    {
        // Reads decimal digit index (0 is the ones digit) of saved attribute iDayIndex. For
        // example, a value of 4720 with index 2 gives 4720/100 = 47, then 47 % 10 = 7. A slot
        // outside 0..47 or a digit outside 0..9 returns -1.
        if (iDayIndex < 0 || iDayIndex >= 48)
        {
            return -1;
        }
        if (index < 0 || index > 9)
        {
            return -1;
        }
        // At index 9 the divisor reaches 10^9, which still fits in an int.
        int value = 1;
        for (int i = 0; i < index; i++)
        {
            value *= 10;
        }
        // C# remainder keeps the sign, so a negative stored value gives a negative digit.
        return (CGameWorld.MainRole().GetSaveAttr(iDayIndex) / value) % 10;
    }

    //主任务字典标识
    public bool TaskStateAutoRoutEnable
    {
        get;
        set;
    }
	public stMapLevel TaskMapTarget
	{
		get;
		set;
	}
	
    // 刷新任务状态信息
    public IcTaskStateUI TaskStateUI
    {
        get
        {
			// Null until InitTaskState has created the object in Start. The component is fetched
			// from that object on each call.
			if (m_taskStaeObj == null)
			{
               return null;
			}
            if (m_taskStateUI == null)
            {
                return m_taskStaeObj.GetComponent<IcTaskStateUI>();
            }
            return m_taskStateUI;
        }
    }

    public void SetTaskStateUIIconState(string state)
    {
        if (TaskStateUI != null)
        {
            TaskStateUI.SetIconState(state);
        }
    }

    public void SetTaskStateUIAutoRout(bool isShow)
    {
        // The auto-route flag is stored only while the task-state UI exists.
        if (TaskStateUI != null)
        {
            TaskStateAutoRoutEnable = isShow;
            TaskStateUI.SetAutoRout(isShow);
        }
    }

    [SerializeField]
    private GameObject m_taskStateTemp = null;
    private GameObject m_taskStaeObj = null;
    private IcTaskStateUI m_taskStateUI = null;

	private void InitTaskState()
	{
		// Instantiates the serialized template once under this object, at z -10.
		if (m_taskStateTemp != null)
		{
			m_taskStaeObj = CUtil.AddChild(gameObject, m_taskStateTemp);
			m_taskStaeObj.transform.localPosition = new Vector3(0, 0, -10);
		}
	}

    string DelegateString
	{
		get;set;
	}

	public void ShowResurrePanel()
	{
		// Closes the city chat and hides the main panel. The resurrection window then opens only
		// when the map's m_iSurrect setting is 0; otherwise the main panel stays hidden. With no
		// map, nothing happens.
		CBaseMap map = CGameWorld.GetMap();

		if (map != null)
		{	
			if (CGameWorld.GetUIManager().IsHasWindow("citychat"))
			{
				instance.DeleteWindow("citychat", true);	
			}
			SetWindowState(GetMapType(), false, false, false);
			bool btrue = map.m_setting.m_iSurrect == 0 ? true : false;
			if (!btrue)
			{
                return;
			}

            OpenWindow("resurrectpanel", false, true);
		}
    }
    private void OnStringDelegate(string str)
    {
        // Assigned to OnString in Awake, so invoking OnString stores the text in DelegateString.
        DelegateString = str;
    }

	private IcDemoUIManage m_guildManager = null;
	public IcDemoUIManage GuildManager
	{
		get
		{
			// The manager is a plain object, not a component, created on first access.
			if (m_guildManager == null)
			{
				m_guildManager = new IcDemoUIManage();
			}
			return m_guildManager;
		}
	}

	//押运参与人员
	public void CanyuPeople(string str)
	{
		// Passes the participant name to the escort panel after a 0.3 s wait.
		StartCoroutine(wait(str));
	}

	IEnumerator wait(string str)
	{
		yield return new WaitForSeconds(0.3f);
		// If the participant is the main role, the escort wait starts with 1. Without a panel,
		// only the main role's case is remembered, through m_iOpenYaYunType.
		if (Instance.YaYunPanelManage != null)
		{
			Instance.YaYunPanelManage.SetCanyuPeople(str);
			string myname = CGameWorld.MainRole().GetName();
			if (myname == str)
			{
				Instance.YaYunPanelManage.WaitYaYunStart(1);
			}
		}
		else if (CGameWorld.MainRole().GetName() == str)
		{
			Instance.m_iOpenYaYunType = 1;
		}
	}

	void Awake()
	{
		// A second instance destroys its own GameObject and returns before it caches the transform
		// or hooks OnString.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
            return;
		}
		else
		{
			instance = this;
		}
        m_transform = transform;
		OnString = OnStringDelegate;

        // Registers this object's transform with the UI manager's center anchor.
        CGameWorld.GetUIManager().SetAnchorCenter(m_transform);
	}

	void Start()
	{
        // Must run after Awake, because the texture lookup uses m_transform.
        m_texture = m_transform.GetComponentInChildren<UITexture>();
		InitTaskState();
        SetAsyncLoadPrefab();
	}

    private void SetAsyncLoadPrefab()
    {
        // Six prefabs are preloaded. GetAsyncPrefabs returns null for any of them until its load
        // completes.
        AsyncLoadUIAsset("ui/window/backpackpanel/itemSlot.prefab");
        AsyncLoadUIAsset("ui/window/backpackpanel/item_info.prefab");
        AsyncLoadUIAsset("ui/window/backpackpanel/item_huobi.prefab");
        AsyncLoadUIAsset("ui/window/citymenu/roleFunSelection.prefab");
        AsyncLoadUIAsset("ui/window/SkillUI/Skillicon.prefab");
        AsyncLoadUIAsset("ui/window/mercenarypanel/FuHeroInfo.prefab");
    }

    public void TimeOneSecondGo()
    {
        
		//战斗倒计时
        if (m_iDaojishiTime > 0)
            m_iDaojishiTime--;
        if (IcDaojishiTime.Instace != null)
        {
            IcDaojishiTime.Instace.Daojishi();
        }
		if (IcGuildFight.Instance != null)
		{
			IcGuildFight.Instance.TimeDaoJishi();
		}
		//猜拳倒计时
		if (IcCaiquanActiveManage != null)
		{
			IcCaiquanActiveManage.TimeDaoJiShi();
		}
        //BOSS道计时
        if (IcActivePlaneManage != null)
        {
            IcActivePlaneManage.BossDaoJiShi();
        }

        if (MyGuildPanelManage != null)
        {
            MyGuildPanelManage.TimeDaojishi();
        }
        if (MainCityManage != null)
        {
            MainCityManage.ShowDoubelExpTime();
            MainCityManage.ShowOnlineTime();
			MainCityManage.ServerTime();
        }
        if (CityHandUIManage != null)
        {
            CityHandUIManage.LookAllHongdian();
        }
        //烽魔之战
        if (IcFuHeroWarManage != null)
        {
            IcFuHeroWarManage.DaoJiShi();
        }
        if (IcExchange.Instance != null)
        {
            IcExchange.Instance.SetTiem();
        }
		//雅云倒计时
		if (YaYunPanelManage != null)
		{
			YaYunPanelManage.TimeDaojishi();
		}
		if (TeseUIManage != null)
		{
			TeseUIManage.Daojishi();
		}
        if (CjTishiMange != null)
        {
            CjTishiMange.Daojishi();
        }
        //赌博
        if (m_fuMoPKBetUIManager != null && m_fuMoPKBetUIManager.IsStartCountDown())
        {
            m_fuMoPKBetUIManager.CountDownTime();
        }

		if (hongbaoPanelManger != null)
		{
			hongbaoPanelManger.TimeDaojishi();
		}

        if (IcResurrePanel.Instance != null)
        {
            IcResurrePanel.Instance.TimeDaojiShi();
        }

		// This reads through Instance rather than this object. The two are the same object,
		// because a duplicate destroys itself in Awake.
		if (Instance.BossDpsRankUIManage != null)
		{
			Instance.BossDpsRankUIManage.SetTime();
		}
        if (WorldAnswerManage != null)
        {
            WorldAnswerManage.TimeDaojishi();
        }

        // HP, MP and exp are rechecked on every tick.
        UpdateHpAndMp();
    }

    public CIsObject m_cangBaoTuObj;
	
    public IcRole m_czRecordRole = null;
    public CIsObject m_czRecordCobj = null;

    private void UpdateHpAndMp()
    {
        // When no role is recorded, the main role is used. Refresh clears the recorded role so it
        // is picked up again.
        if (m_czRecordRole == null)
        {
            m_czRecordRole = CGameWorld.MainRole();
        }

        int hpRate = 0;
        int iCurrent = m_czRecordRole.GetAttr(14);
        int len = m_czRecordRole.GetValidAttr(1);
        // HP percentage is attribute 14 times 100 divided by valid attribute 1 and clamped to 100.
        // For example, 750 of 1000 gives 75. Multiplying first keeps integer precision, and the
        // result truncates, so 999 of 1000 gives 99.
        if (len > 0)
        {
            hpRate = iCurrent * 100 / len;
            if (hpRate > 100)
            {
                hpRate = 100;
            }
        }
        // Panels are told only when the percentage changes, not when the raw value changes within
        // the same percent.
        if (m_iOldHpRate != hpRate)
        {
            m_iOldHpRate = hpRate;
            if (Instance.RolePanelManage != null && Instance.RolePanelManage.m_Bactive == true)
            {
                Instance.RolePanelManage.m_roleAttrbuteUI.SetHp();
            }
            if (instance.MerCenaryPanelManage != null)
            {
				instance.MerCenaryPanelManage.setHp();
            }
        }

        // MP uses attribute 29 over valid attribute 0, with the same formula and clamp.
        iCurrent = m_czRecordRole.GetAttr(29);
        len = m_czRecordRole.GetValidAttr(0);
        if (len > 0)
        {
            hpRate = iCurrent * 100 / len;
            if (hpRate > 100)
            {
                hpRate = 100;
            }
        }
        if (m_iOldMpRate !=  hpRate)
        {
            m_iOldMpRate = hpRate;
            if (Instance.RolePanelManage != null && Instance.RolePanelManage.m_Bactive == true)
            {
                Instance.RolePanelManage.m_roleAttrbuteUI.SetMp();
            }
        }

        // Exp is compared as a raw value, not a percentage.
        int iExp = m_czRecordRole.GetAttr(23);
        if (m_iOldExp != iExp)
        {
            if (Instance.RolePanelManage != null && Instance.RolePanelManage.m_Bactive == true)
            {
                Instance.RolePanelManage.m_roleAttrbuteUI.SetExp();
            }
            if (instance.MerCenaryPanelManage != null && instance.MerCenaryPanelManage != null)
            {
                instance.MerCenaryPanelManage.SetExp();
            }
        }
    }

    public FightEndData m_fightEndDate = null;
    public void GetFightEndInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        // Each call replaces the stored result with a new FightEndData read from the packet.
        m_fightEndDate = new FightEndData();
        m_fightEndDate.ReadInfo(pPacket);
        StartCoroutine(FightEndCoroutine());
    }

    IEnumerator FightEndCoroutine()
    {
        // After a 2 s wait, uiFightEnd opens unless a fight-end panel is already registered.
        yield return new WaitForSeconds(2.0f);
        if (Instance.FightEndFubenManage == null)
        {
            Instance.OpenWindow("uiFightEnd", false, true);
        }
    }

    //副本
    public IcfightEndFuben FightEndFubenManage
    {
        get;
        set;
    }
    /// <summary>
    /// 活动界面参加按钮点击事件
    /// </summary>
    /// <param name="index"></param>
    public void ShowResultId(int index, int iNum)
    {
        // Only results 0 to 2 go to the guessing-game panel. Anything else is ignored.
        if (index < 0)
        {
            return;
        }
        if (index <= 2)
        {
            if (IcCaiquanActiveManage != null)
            {
                IcCaiquanActiveManage.ShowResult(index, iNum);
            }
        }
    }

    public string FightDeadChoose
    {
        get;
        set;
    }

    public int FightLandId
    {
        get;
        set;
    }

    
    public int m_iOldFinishedNum;
    public int m_iFinishedid = 0;
   
    public void SetAwardEffect(int iExp)
    {
        // iExp is not read. The effect is loaded from Resources each time, placed at (0, 100,
        // -100) and destroyed after 1 s.
        UnityEngine.Object asset = Resources.Load("ui/effect/award_effect");
        GameObject temp = asset as GameObject;
        if (temp != null)
        {
            GameObject goT = CUtil.AddChild(this.gameObject, temp );
            goT.transform.localPosition = new Vector3(0, 100, -100);
            StartCoroutine(EffectCoroutine(goT));
        }
    }

	IEnumerator EffectCoroutine(GameObject go)
    {
		yield return new WaitForSeconds(1.0f);
		CUtil.Destroy(go);
    }

    public void ShowItemNumChange(CIsObject pObject, int iNum)
    {
        // A null object or a count below 1 shows nothing.
        if (pObject == null || iNum < 1)
        {
			
            return;
        }
        CIsContainer pBackPack = CGameWorld.MainRole().GetBackPack();
        if (pBackPack == null)
        {
            return;
        }
        //背包里的装备，显示“NEW”标志
        CIsItem pItem = pObject.QueryItem();
        if (pItem == null)
        {
            return;
        }
		// The object is looked up in the backpack by its id, so only items already in the bag are
		// checked for m_newItemList.
		CIsObject obj = pBackPack.QueryItemId((int)pObject.m_oId);
        if (obj != null)
        {
            // Item types below 64 other than pet eggs join the list when the role's class can use
            // them and Compare against the item equipped in the same part is negative.
            if ((int)pItem.m_eType < 64 && pItem.m_eType != EIsType.EIS_PET_EGG)
            {
                IcRole pRole = CGameWorld.MainRole();
                if (pItem.CanUseByMetier(pRole) == true)
                {
					if (CGameWorld.GetItemManager().Compare(pObject, pRole.GetEquipBox().FindPetItemByPort(pItem.m_ePart)) < 0)
                    {
                        m_newItemList.Add(pObject);
                        m_newItemList.Sort(CGameWorld.GetItemManager().Compare);
                    }
                }
            }
            if (pItem.m_eType == EIsType.EIS_Weapon)
            {
                IcRole pRole = CGameWorld.MainRole();
                if (pItem.CanUseByMetier(pRole) == true)
                {
                    if (pObject.m_oData.GetAttr(2) != 2)
                    {
						CIsObject isObject = pRole.GetEquipBox().FindPetItemByPort(pItem.m_ePart);
						if (isObject == null)
							return;
						if (isObject.m_oData.GetAttr(2) == 2)
                        {
							int beforeLevel = isObject.m_pItem.m_iUseLvl;
							int currLevel = pItem.m_iUseLvl;
                            if (currLevel > beforeLevel)
                            {
                            }
                        }
                    }
                }
            }
            // A skill book joins the list when the role's class can use it, its level is at or
            // below attribute 22, and TryUseItem returns true with its second argument false.
            if (pItem.m_eType == EIsType.EIS_SkillBook)
            {
                //判断职业需求
                IcRole pRole = CGameWorld.MainRole();
				if (pItem.CanUseByMetier(pRole) == true && pItem.m_iUseLvl <= pRole.GetAttr(22) 
                    && CGameWorld.MainRole().TryUseItem(pObject , false , 1 , 0) == true)
                {
                    m_newItemList.Add(pObject);
                    m_newItemList.Sort(CGameWorld.GetItemManager().Compare);
                }
            }
        }
        // The tip is suppressed while the charge or operation-activity panel is registered, or
        // when IsShowItemChange or m_bGetItemTishi is false.
        if (ChargeManage != null)
        {
            return;
        }
		if (OpActivityManage != null)
		{
			return;
		}
        if (IsShowItemChange == false)
        {
            return;
        }
		// Weapon-exp items always show a count of 1.
		if (pObject.m_pItem.m_eType == EIsType.EIS_USE_ADDWEAPONEXP)
		{
			iNum = 1;
		}
        if (m_bGetItemTishi == false)
        {
            return;
        }
        IcMessageQueue.PushMessage(string.Format(Language.Get("AddItemNum"), pObject.QualityName, iNum));
	}

    //角色死亡增加经验
    public void RoleDeadAddExp(IcRole role, int iExp, int iAddExp)
    {
		StartCoroutine(IRoleDeadAddExp(role, iExp, iAddExp));
    }
	
    //角色死亡增加经验
	IEnumerator IRoleDeadAddExp(IcRole role, int iExp, int iAddExp)
	{
		// After the wait, attribute 23 is set to iExp and the gain is shown with the role's name.
		yield return new WaitForSeconds(2.0f); // 等待2.0s
		if (role != null)
        {
			role.SetAttr(23, iExp);
			Instance.ShowExpAdd(iAddExp, role.GetName());
        }
	}

	/// <summary>
	/// 提示飘字经验
	/// </summary>
	/// <param name="roleName">可以为空</param>
	public void ShowExpAdd(int iNum, string roleName = "")
	{
		// Counts below 1 are ignored. With a role name, the name is prefixed in NGUI cyan color
		// markup.
		if (iNum < 1)
		{
			return;
		}
		string msg = "";
		if (string.IsNullOrEmpty(roleName))
		{
			msg = string.Format(Language.Get("AddExp"), iNum);
		}
		else
		{
			msg = string.Format("[00ffff]{0}[-] {1}", roleName, string.Format(Language.Get("AddExp"), iNum));
		}
		
        CBaseMap pMap = CGameWorld.GetMap();
		if (m_bGetItemTishi == false)
		{
			return;
		}
		// On maps of type 0 the text goes to the floating queue and also respects
		// IsShowItemChange. On other maps it goes to chat as a system message. m_bGetItemTishi
		// gates both.
		if (pMap.GetMapType() == 0)
		{
			if (IsShowItemChange == false)
			{
				return;
			}
            IcMessageQueue.PushMessage(msg);
		}
		else
		{
            IcChatUIData.PushMessage(msg, Language.Get("Hero_System"));
		}
	}

    //飘字技能提示
    public void ShowUseSkill(int iNum)
    {
        // Only values of 4 and above have a message, under the key msg_skill plus the number, for
        // example msg_skill5.
        if (iNum < 4)
        {
            return;
        }
        string msg = string.Format(Language.Get("msg_skill" + iNum));
        CBaseMap pMap = CGameWorld.GetMap();
        if (pMap.GetMapType() == 0)
        {
            IcMessageQueue.PushMessage(msg);
        }
        else
        {
            IcChatUIData.PushMessage(msg, Language.Get("Hero_System"));
        }
    }

    public void ShowSaveAttrAdd(int iIndex, int iNum)
    {
        if (iNum < 1)
        {
            return; 
        }
        string msg = string.Empty;
        // Maps a saved-attribute index to a localized message. Indices that are not listed show
        // nothing.
        switch (iIndex)
        {
		case 11:
			msg = string.Format(Language.Get("Tips_CommonUI_1"), iNum);           
			break;
		case 24:
			msg = string.Format(Language.Get("Tips_CommonUI_2"));
			break;
	    case 29:
            // Values of 1000 and above are shown divided by 1000 with different text, truncated:
            // for example, 2500 shows 2.
            if (iNum >= 1000)
            {
                msg = string.Format(Language.Get("Tips_CommonUI_3"), iNum / 1000 );
            }
			else 
			{
				msg = string.Format(Language.Get("Tips_CommonUI_4"), iNum);
			}
             break;  
		case 0:
			msg = string.Format(Language.Get("AddMoney"),iNum);
           break;
		case 14:  // 声望
			msg = string.Format(Language.Get("AddShengWang"), iNum);
           break;
		case 15:   //荣誉
			if (null != Instance.m_fuMoPKBetUIManager)   //模拟赌博界面已经提示了，所以此处不进行提示
			{
				return;
			}
			msg = string.Format(Language.Get("AddRongYu"), iNum);
           break;
		case 26: // 公会贡献
			msg = string.Format(Language.Get("AddGuildGongXian"), iNum);
           break;
		case 20: // 烽魔值
			msg = string.Format(Language.Get("AddFengMoShi"), iNum);
           break; 
        default:
           return;
        }
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        CBaseMap pMap = CGameWorld.GetMap();
		if(pMap == null)
		{
			return;
		}
		// On maps of type 0 the extra panel and flag checks apply. On other maps only
		// m_bGetItemTishi is checked.
		if (pMap.GetMapType() == 0)
        {
			if (ChargeManage != null)
			{
				return;
			}
			if (OpActivityManage != null)
			{
				return;
			}
			if (IsShowItemChange == false)
			{
				return;
			}
            if (m_bGetItemTishi == false)
            {
                return;
            }
            IcMessageQueue.PushMessage(msg);
        }
        else
        {
            if (m_bGetItemTishi == false)
            {
                return;
            }
            IcChatUIData.PushMessage(msg, Language.Get("Hero_System"));
        }
    }

    public void ClearUIForReconnect()
    {
    }
    
	//背包
	public bool IsBackPackConnected()
	{
        // Always returns false, so ConnectBackPack and ReconnectionBackPack always hide the main
        // panel and open equippanel, and DisConnectBackPack does nothing.
        return false;
	}
	
	public void DisConnectBackPack()
    {
        if (IsBackPackConnected())
        {
            Instance.DeleteWindow("equippanel");
        }
    }
	
	public void ConnectBackPack()
    {
        if (!IsBackPackConnected())
        {
			Instance.SetWindowState(Instance.GetMapType(),false,false, false);
            Instance.OpenWindow("equippanel");
        }
    }
	
	public void ReconnectionBackPack()
    {
        if (IsBackPackConnected())
        {
            Instance.DeleteWindow("equippanel");
        }
        else
        {
			Instance.SetWindowState(Instance.GetMapType(),false,false, false);
			Instance.OpenWindow("equippanel");
        }
	}

    //合成
	public void DisConnectMake()
	{
		
	}

	public void ConnectMake()
	{
	}
	
	public void ReconnectionMake()
	{
	}

	public bool BTaskXiShou
	{
		get;set;
	}

    //备战
	public bool IsPreparingConnected()
	{
        return false;
	}
	
	public void ConnectPreparing()
	{
        if (!IsPreparingConnected())
		{
 
		}
	}

	private void AsyncLoadUIAsset(string strPath)
	{
		// Empty paths are ignored. Each load gets a placeholder child named after the path, plus a
		// new IcLoaderAsset component on this object that loads at low priority and reports to
		// EntityLoadedPrefabs.
		if (string.IsNullOrEmpty(strPath))
		{
			return;
		}
		if (m_asyncUIAssets == null)
		{
			m_asyncUIAssets = CUtil.AddChild(gameObject);
		}
		if (m_asyncUIAssetObjs.ContainsKey(strPath))
		{
			return;
		}
		if (m_asyncUIAssets != null)
		{
			GameObject go = CUtil.AddChild(m_asyncUIAssets);
			go.name = strPath;
			IcLoaderAsset obLoader = gameObject.AddComponent<IcLoaderAsset>();
			obLoader.loadLowPriority = true;
			obLoader.SetAssetPath(strPath, "prefab");
			obLoader.SetLoadedCallback(EntityLoadedPrefabs);
			obLoader.StartLoad();
		}
	}
	
	private void EntityLoadedPrefabs(UnityEngine.Object asset)
	{
		if (asset == null)
		{
			return;
		}
		GameObject go = asset as GameObject;
		if (go != null)
		{
			// Stored under the asset's name. Dictionary.Add throws if two loaded assets share a
			// name.
			m_asyncUIAssetObjs.Add(go.name, go);		
		}
	}
	
	public GameObject GetAsyncPrefabs(string path)
	{
		if (!string.IsNullOrEmpty(path))
		{
			// Cuts the path at the first dot, then drops everything up to the last slash. For
			// example, ui/window/citymenu/roleFunSelection.prefab becomes roleFunSelection. The
			// result is null while the asset is still loading.
			int nIdxS = path.IndexOf('.');
			path = path.Remove(nIdxS);
			int nIdxL = path.LastIndexOf('/');
			path = path.Remove(0, nIdxL+1);
		}
		GameObject go = null;
		m_asyncUIAssetObjs.TryGetValue(path, out go);
		return go;
	}

	public IcRole m_itemInfoRole
	{
		get;set;
	}

	public IcItemInfoUI m_itemInfo
	{
		get;set;
	}

	public IcItemInfoUI m_compareItemInfo
	{
		get;set;
	}
	
	public void CloseItemInfo()
	{
		// Both info windows are only deactivated, so their references stay valid for reuse.
		if (m_itemInfo != null)
		{
			m_itemInfo.gameObject.SetActive(false);
		}
		
		if (m_compareItemInfo != null)
		{
			m_compareItemInfo.gameObject.SetActive(false);
		}
	}

	public void SetGuideDirKey()
	{
		if (m_guideDirKey == null)
		{
			return;
		}
		// The hint is hidden first, so it stays hidden whenever the guide manager is missing or a
		// different step is active.
		m_guideDirKey.SetActive(false);
        
		IcGuideManager mg = CGameWorld.GetGuideManager();
		if (mg == null)
		{
			return;
		}
		if (mg.IsInNewGuide)
		{
			if (mg.StGuide != null && mg.StGuide.m_iId == 6)
			{
				m_guideDirKey.SetActive(true);
			}
		}
	}

	public void ShowFps()
	{
        if (m_fpsObj == null)
        {
            return;
        }
		// Each call flips the frame-rate display between shown and hidden.
		bool isActive = m_fpsObj.activeSelf;
		m_fpsObj.SetActive(!isActive);
	}

    /// <summary>
    /// Signatures for the callback fields declared near the top of the class.
    /// </summary>
    public delegate void BaseCreatureSelectedDelegate(GameObject go, IcRoleInfo role);
    public delegate void CheckDelegate(int id, bool state);
    public delegate void CisObjectDelegate(CIsObject cObj, bool selected);
    public delegate void GuideDelegate(EGuideStep step, Vector3 v);
    public delegate void IndexObjDelegate(int index, GameObject go);
    public delegate void ItemSelectedDelegate(GameObject go, object item);
    public delegate void ObjDelegate(object obj);
    public delegate void ObjSelDelegate(object obj, bool Selected);
    public delegate void PosDelegate(int x, int y);
    public delegate void RoleDeadDelegate(int index);
    public delegate void RoleDelegate(int index, GameObject go);
    public delegate void RoleSelectedDelegate(GameObject go, IcRole role);
    public delegate void ServantSelectedDelegate(int iIndex, IcRole role);
    public delegate void SkillDelegate(int skillId);
    public delegate void SlotSelectedDelegate(GameObject go, object slot);
    public delegate void StringDelegate(string str);
}
