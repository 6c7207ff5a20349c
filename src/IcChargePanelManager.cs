/*
 * Drives the charge and shop window, which has ten category tabs. Some tabs show sections already
 * in the scene, and others lazily load a sub-panel prefab from ui/window/chargepanel/ under
 * m_panelParent. Start wires the tab clicks, picks the opening tab from
 * IcCommonUIManager.Instance.gotoTarget and registers this component as the manager's
 * ChargeManage; OnDestroy clears that registration. Each tab handler sets m_classifyIndex and then
 * calls OnTriggerClassifyButton, which hides every loaded sub-panel so the handler can show its
 * own. The four loaded panels are kept for reuse until the close button unloads their bundles,
 * restores the guild or map window and deletes the charge panel.
 */
using UnityEngine;
using System;


public class IcChargePanelManager : MonoBehaviour
{
	/// <summary>
	/// Tab indices into m_classifyButtons and m_chargetTips. MAX_CLASSIFY_NUM is the array length
	/// and the bound of the reset loop in OnTriggerClassifyButton.
	/// </summary>
	public const int SOUCHONG_INDEX = 0;
	public const int VIP_LIBAO_INDEX = 1;
	public const int CHONGZHI_FULI_INDEX = 2;
	public const int CHAOZHI_TUEKA_INDEX = 3;
	public const int Buy_Gold_INDEX = 4;
	public const int Guild_LibraryShop_INDEX = 5;
	public const int FengMoShi_Shop_INDEX = 6;
	public const int RongYu_Shop_INDEX = 7;
	public const int Shop_INDEX = 8;
	public const int Guild_MysteryShop_INDEX = 9;
	public const int MAX_CLASSIFY_NUM = 10;
	

	[SerializeField] private UITexture m_topBgTex;
	[SerializeField] private UITexture m_topWoman;
	
	/// <summary>
	/// These two flags hold what MyTxtResources.GetTmpPic returned for each texture. OnDestroy
	/// unloads a texture only when its flag is false.
	/// </summary>
	private bool m_bloadingBgUpdate;
	private bool m_bloadm_topBgTex;
	
	[SerializeField] private GameObject[] m_classifyButtons = new GameObject[MAX_CLASSIFY_NUM];
	/// <summary>
	/// m_classifyIndex is the tab last requested. m_comPareIndex is the tab the view was last reset
	/// for. Both start at -1, so the first selection always resets the view.
	/// </summary>
	private int m_classifyIndex = -1;
	private int m_comPareIndex = -1;
	[SerializeField] private UISprite[] m_chargetTips = new UISprite[MAX_CLASSIFY_NUM];
	[SerializeField] private GameObject m_closeButton;
	[SerializeField] private GameObject m_shouChongButton;

	[SerializeField] private GameObject m_panelParent;

	[SerializeField] private UISprite m_effect;

	[SerializeField] private UISprite m_selBg;

	/// <summary>
	/// Each lazily built container pairs with the loader that fills it. The close button unloads a
	/// bundle only when its loader is non-null.
	/// </summary>
	GameObject chongzhiPanel;
	IcLoaderAsset chongzhiLoader;
	GameObject buygoldPanel;
	IcLoaderAsset buygoldLoader;
	GameObject normalshopPanel;
	IcLoaderAsset normalshopLoader;
	GameObject yuanzhenshopPanel;
	IcLoaderAsset yuanzhenshopLoader;

	[SerializeField] private GameObject m_vipItems;
	[SerializeField] private GameObject m_vipItemTemplate;
	IcVipLibaoItem[] m_vipItemsList;
	[SerializeField] private UILabel m_gemNum;
	private int gemNum = -1;
	IcRegulator m_unloadUnusedBossHP;

	/// <summary>
	/// The buttons are wired before InitTrigger because InitTrigger selects a tab by calling the
	/// same handlers directly.
	/// </summary>
	void Start()
	{
		InitButtons();
		InitTrigger();

		SetPic();

		IcCommonUIManager.Instance.ChargeManage = this;
	}

	private void SetPic()
	{
		m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/topUp/nv", m_topWoman);
		m_bloadm_topBgTex = MyTxtResources.GetTmpPic("uipic/topUp/xingkong", m_topBgTex); 
	}

	void InitTrigger()
	{
		// Any target the switch does not list, EMD_FuLi included, falls to the default branch and
		// opens the recharge-benefit tab.
		EMaterialDefault type = IcCommonUIManager.Instance.gotoTarget;
		switch (type)
		{
			case EMaterialDefault.EMD_VipLiBao:
				OnTriggerVipPkgButton(m_classifyButtons[VIP_LIBAO_INDEX]);
				break;
			case EMaterialDefault.EMD_ShouChong:
				OnTriggerSouChongButton(m_classifyButtons[SOUCHONG_INDEX]);
				break;
			case EMaterialDefault.EMD_YueKa:
				OnTriggerYueKaButton(m_classifyButtons[CHAOZHI_TUEKA_INDEX]);
				break;
			case EMaterialDefault.EMD_AddJinBi:
				OnTriggerBuyGoldButton(m_classifyButtons[Buy_Gold_INDEX]);
				break;
			case EMaterialDefault.EMD_Shop:
				OnTriggerShopButton(m_classifyButtons[Shop_INDEX]);
				break;
			case EMaterialDefault.EMD_GuildLibrary:
				OnTriggerGuildLibraryShopButton(m_classifyButtons[Guild_LibraryShop_INDEX]);
				break;
				
			case EMaterialDefault.EMD_GuildMystery:
				OnTriggerGuildMysteryShopButton(m_classifyButtons[Guild_MysteryShop_INDEX]);
				break;
			case EMaterialDefault.EMD_FengMoshiShop:
				OnTriggerFengMoShiShopButton(m_classifyButtons[FengMoShi_Shop_INDEX]);
				break;
			default:
				OnTriggerFuLiButton(m_classifyButtons[CHONGZHI_FULI_INDEX]);
				break;
		}
	}

	void OnSelectedSlot(GameObject go, object pObj)
	{
		// Only servant-debris items are handled. Any other payload, or one that is not a CIsItem,
		// is ignored.
		CIsItem pIsItem = pObj as CIsItem;
		if (pIsItem == null || pIsItem.m_eType != EIsType.EIS_SEVANT_DEBRIS)
		{
			return;
		}

		// Builds a creature from the template id in m_iVNum0 and publishes it as the selected
		// creature, for the role panel to read.
		IcRoleInfo role = CGameWorld.GetRoleManager().FindCreatureTP(pIsItem.m_iVNum0);
 		CBaseCreature bc = new CBaseCreature();
		bc.Init(role);
		CGameWorld.GetUIDataManager().SelectCreature = bc;  

		// The material struct records chargepanel as the window to close and "rolepanel 1" as the
		// destination. The charge panel is only hidden here, not deleted, so it can be shown
		// again.
		stMaterialStruct sm = stMaterialStruct.Default;
		sm.strClosePanel = "chargepanel";
		sm.strDesPanel = "rolepanel 1";
		CGameWorld.GetUIDataManager().MatStruct = sm;
		IcCommonUIManager.Instance.OpenWindow("rolepanel 1", false, true);
		IcCommonUIManager.Instance.SetWindowState("chargepanel", false, false);
	}

	void OnDestroy()
	{
		IcCommonUIManager.Instance.ChargeManage = null;
        // Textures are released only when both widgets are still assigned. The widget references
        // are then cleared.
        if (m_topBgTex != null && m_topWoman != null)
        {
            if (!m_bloadingBgUpdate)
                Resources.UnloadAsset(m_topWoman.mainTexture);

            if (!m_bloadm_topBgTex)
                Resources.UnloadAsset(m_topBgTex.mainTexture);

            m_topBgTex.mainTexture = null;
            m_topBgTex = null;
            m_topWoman.mainTexture = null;
            m_topWoman = null;
        }
	}

	void OnTriggerCloseButton(GameObject go)
	{
		// Each loaded sub-panel bundle is unloaded and its loader reference is dropped.
		if (chongzhiLoader != null)
		{
			chongzhiLoader.UnloadAssetBundle(true);
			chongzhiLoader = null;
		}
		
		if (buygoldLoader != null)
		{
			buygoldLoader.UnloadAssetBundle(true);
			buygoldLoader = null;
		}	
		
		if(normalshopLoader != null)
		{
			normalshopLoader.UnloadAssetBundle(true);
			normalshopLoader = null;
		}
		
		// The map window state is set before the special-shop branch, so the branch can show
		// the map again.
		IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false);
		// A loaded special-shop panel means the window was reached from a guild shop or the
		// FengMoShi shop. In that case the guild panel is shown again with the game background if
		// it exists, and otherwise the map is shown.
		if(yuanzhenshopLoader != null)
		{
			yuanzhenshopLoader.UnloadAssetBundle(true);
			yuanzhenshopLoader = null;
			
			if(CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
			{
				IcCommonUIManager.Instance.SetWindowState("myguildpanel",true,false);
				IcCommonUIManager.Instance.SetGameBackground(1f, true);
			}
			else
			{
				IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false);	
			}
		}
		IcCommonUIManager.Instance.DeleteWindow("chargepanel", true);
	}
	
	public static bool showItemInChargeShop = false;


	#region 初始化和设定按钮状态
	/// <summary>
	/// Each tab click is bound only when its button slot is assigned. OnTriggerClassifyButton,
	/// however, activates all ten slots without a null check.
	/// </summary>
	void InitButtons()
	{
		if (m_classifyButtons[SOUCHONG_INDEX] != null)
		{
			UIEventListener.Get(m_classifyButtons[SOUCHONG_INDEX]).onClick = OnTriggerSouChongButton;
		}

		if (m_classifyButtons[VIP_LIBAO_INDEX] != null)
		{
			UIEventListener.Get(m_classifyButtons[VIP_LIBAO_INDEX]).onClick = OnTriggerVipPkgButton;
		}

		if (m_classifyButtons[CHONGZHI_FULI_INDEX] != null)
		{
			UIEventListener.Get(m_classifyButtons[CHONGZHI_FULI_INDEX]).onClick = OnTriggerFuLiButton;
		}
		if (m_classifyButtons[CHAOZHI_TUEKA_INDEX] != null)
		{
			UIEventListener.Get(m_classifyButtons[CHAOZHI_TUEKA_INDEX]).onClick = OnTriggerYueKaButton;
		}
		if (m_classifyButtons[Buy_Gold_INDEX] != null)
		{
			UIEventListener.Get(m_classifyButtons[Buy_Gold_INDEX]).onClick = OnTriggerBuyGoldButton;
		}
		
		if(m_classifyButtons[Shop_INDEX]!=null)
		{
			UIEventListener.Get(m_classifyButtons[Shop_INDEX]).onClick = OnTriggerShopButton;
		}
		if(m_classifyButtons[Guild_LibraryShop_INDEX]!=null)
		{
			UIEventListener.Get(m_classifyButtons[Guild_LibraryShop_INDEX]).onClick=OnTriggerGuildLibraryShopButton;
		}
		if(m_classifyButtons[Guild_MysteryShop_INDEX]!=null)
		{
			UIEventListener.Get(m_classifyButtons[Guild_MysteryShop_INDEX]).onClick=OnTriggerGuildMysteryShopButton;
		}
		if(m_classifyButtons[FengMoShi_Shop_INDEX]!=null)
		{
			UIEventListener.Get(m_classifyButtons[FengMoShi_Shop_INDEX]).onClick=OnTriggerFengMoShiShopButton;
		}
		if(m_classifyButtons[RongYu_Shop_INDEX]!=null)
		{
			UIEventListener.Get(m_classifyButtons[RongYu_Shop_INDEX]).onClick=OnTriggerRongYuShopButton;
		}

		// close button process
		if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
		}
		if (m_shouChongButton != null)
		{
			UIEventListener.Get(m_shouChongButton).onClick = OnTriggerShouChongButton;
		}
	}
	
	/// <summary>
	/// If recharge is open, this button redirects to the benefit tab: it sets gotoTarget to
	/// EMD_FuLi and reruns InitTrigger, which reaches the default branch.
	/// </summary>
	void OnTriggerShouChongButton(GameObject go)
	{
		if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
		{
			IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
		
		IcCommonUIManager.Instance.gotoTarget=EMaterialDefault.EMD_FuLi;
		InitTrigger();
	}

	void OnTriggerSouChongButton(GameObject go)
	{
		// A repeat click on the tab that is already selected does nothing.
		if (m_classifyIndex == SOUCHONG_INDEX)
			return;
		
		m_classifyIndex = SOUCHONG_INDEX;
		OnTriggerClassifyButton(go);
	}
	
	void OnTriggerVipPkgButton(GameObject go)
	{
		if (m_classifyIndex == VIP_LIBAO_INDEX)
			return;
		
		m_classifyIndex = VIP_LIBAO_INDEX;
		OnTriggerClassifyButton(go);
		
		// The VIP list is rebuilt on every entry to this tab.
		UpdateVipLvlPkg();
	}

	void OnTriggerFuLiButton(GameObject go)
	{
		// The open check comes before the same-tab check, so a closed feature shows its message
		// even when the tab is already selected.
		if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
		{
			IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        
        
        
		if (m_classifyIndex == CHONGZHI_FULI_INDEX)
			return;
		
		m_classifyIndex = CHONGZHI_FULI_INDEX;
		OnTriggerClassifyButton(go);
		// The first visit creates an empty container under m_panelParent, shows the waiting
		// indicator and starts the async prefab load. Later visits only reactivate the container.
		if (chongzhiPanel == null)
		{
			chongzhiPanel = new GameObject();
			CUtil.AddChild(m_panelParent.transform, chongzhiPanel.transform, false);
			chongzhiLoader = chongzhiPanel.AddComponent<IcLoaderAsset>();
			string path = "ui/window/chargepanel/";
			CGameWorld.GetUIManager().ShowWaiting(true);
			chongzhiLoader.SetAssetPath(path,"panel_chongzhi","prefab");
			chongzhiLoader.SetLoadedCallback(EntityLoadedChongzhi);
			chongzhiLoader.StartLoad();
		}
		else
		{
			chongzhiPanel.SetActive(true);
		}	
	}
	
	void EntityLoadedChongzhi(UnityEngine.Object asset)
	{
		// On a null asset nothing is instantiated and the waiting indicator is left as it is.
		if (asset == null)
			return;
		
		CGameWorld.GetUIManager().ShowWaiting(false);
		// The prefab instance is parented into the container created by the trigger, so hiding the
		// container hides the instance.
		GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
		CUtil.AddChild(chongzhiPanel.transform, go.transform, false);
	}

	void OnTriggerYueKaButton(GameObject go)
	{
		if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
		{
			IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
			
		m_classifyIndex = CHAOZHI_TUEKA_INDEX;
		OnTriggerClassifyButton(go);
	}
	
	void OnTriggerBuyGoldButton(GameObject go)
	{
		// This handler has no same-tab guard. A repeat click passes through
		// OnTriggerClassifyButton without a reset and reactivates the existing panel.
		m_classifyIndex = Buy_Gold_INDEX;
		OnTriggerClassifyButton(go);
		
		if (buygoldPanel == null)
		{
			buygoldPanel = new GameObject();
			CUtil.AddChild(m_panelParent.transform, buygoldPanel.transform, false);
			buygoldLoader = buygoldPanel.AddComponent<IcLoaderAsset>();
			string path = "ui/window/chargepanel/";
			CGameWorld.GetUIManager().ShowWaiting(true);
			buygoldLoader.SetAssetPath(path,"panel_buygold","prefab");
			buygoldLoader.SetLoadedCallback(EntityLoadedbuygold);
			buygoldLoader.StartLoad();
		}
		else
		{
			buygoldPanel.SetActive(true);
		}		
	}
	void EntityLoadedbuygold(UnityEngine.Object asset)
	{
		if (asset == null)
			return;
		
		CGameWorld.GetUIManager().ShowWaiting(false);
		GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
		CUtil.AddChild(buygoldPanel.transform, go.transform, false);
	}
	
	void OnTriggerShopButton(GameObject go)
	{
		m_classifyIndex = Shop_INDEX;
		OnTriggerClassifyButton(go);
		// gotoTarget is set to EMD_ShopZaHuo before the shared normal-shop panel is shown.
		IcCommonUIManager.Instance.gotoTarget=EMaterialDefault.EMD_ShopZaHuo;
		showNormalShpUI();
	}

	/// <summary>
	/// The honour-shop tab also uses this panel, so both tabs share one container and one loader.
	/// </summary>
	void showNormalShpUI()
	{
		if (normalshopPanel == null)
		{
			normalshopPanel = new GameObject();
			CUtil.AddChild(m_panelParent.transform, normalshopPanel.transform, false);
			normalshopLoader = normalshopPanel.AddComponent<IcLoaderAsset>();
			string path = "ui/window/chargepanel/";
			CGameWorld.GetUIManager().ShowWaiting(true);
			normalshopLoader.SetAssetPath(path,"panel_normalshop","prefab");
			normalshopLoader.SetLoadedCallback(EntityLoadedShopPanel);
			normalshopLoader.StartLoad();
		}
		else
		{
			normalshopPanel.SetActive(true);
		}	
	}
	
	void EntityLoadedShopPanel(UnityEngine.Object asset)
	{
		if (asset == null)
			return;
		
		CGameWorld.GetUIManager().ShowWaiting(false);
		GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
		CUtil.AddChild(normalshopPanel.transform, go.transform, false);
	}
	
	void OnTriggerGuildLibraryShopButton(GameObject go)
	{
		// The index is set before the comparison. A repeat click therefore matches m_comPareIndex
		// and returns before HeiShiType is changed.
		m_classifyIndex=Guild_LibraryShop_INDEX;
		
		if(m_comPareIndex==m_classifyIndex)
			return;
		
		OnTriggerClassifyButton(go);

		// HeiShiType is set before ShowSpecialShop, so the shop refresh and UpdateGem read the
		// guild shop configuration.
		CGameWorld.GetUIDataManager().HeiShiType=EHeiShiType.EHS_HeiShi_Guild;

		ShowSpecialShop();
	}
	
	void OnTriggerGuildMysteryShopButton(GameObject go)
	{
		m_classifyIndex=Guild_MysteryShop_INDEX;
		
		if(m_comPareIndex==m_classifyIndex)
			return;
		
		OnTriggerClassifyButton(go);

		CGameWorld.GetUIDataManager().HeiShiType=EHeiShiType.EHS_HeiShi_MysteryGuild;

		ShowSpecialShop();
	}
	
	/// <summary>
	/// The guild library, guild mystery and FengMoShi tabs share this container. On reuse, the shop
	/// UI is refreshed when it is registered, so it reflects the HeiShiType just set.
	/// </summary>
	void ShowSpecialShop()
	{
		if(yuanzhenshopPanel==null)
		{
			yuanzhenshopPanel = new GameObject();
			CUtil.AddChild(m_panelParent.transform, yuanzhenshopPanel.transform, false);
			yuanzhenshopLoader=yuanzhenshopPanel.AddComponent<IcLoaderAsset>();
			string path = "ui/window/chargepanel/";
			CGameWorld.GetUIManager().ShowWaiting(true);
			yuanzhenshopLoader.SetAssetPath(path,"panel_yuanzhenshop","prefab");
			yuanzhenshopLoader.SetLoadedCallback(EntityLoadedyuanzhenShopPanel);
			yuanzhenshopLoader.StartLoad();
		}
		else
		{
			yuanzhenshopPanel.SetActive(true);
			if(IcCommonUIManager.Instance.activityYuanZhengShopUI!=null)
			{
				IcCommonUIManager.Instance.activityYuanZhengShopUI.UpdateYuanZhengShopUI();
			}
		}
	}
	
	void EntityLoadedyuanzhenShopPanel(UnityEngine.Object asset)
	{
		if (asset == null)
			return;
		
		CGameWorld.GetUIManager().ShowWaiting(false);
		GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
		CUtil.AddChild(yuanzhenshopPanel.transform, go.transform, false);
		// The freshly instantiated shop refreshes only if it is already registered as
		// activityYuanZhengShopUI.
		if(IcCommonUIManager.Instance.activityYuanZhengShopUI!=null)
		{
			IcCommonUIManager.Instance.activityYuanZhengShopUI.UpdateYuanZhengShopUI();
		}

	}
	
	void OnTriggerFengMoShiShopButton(GameObject go)
	{
		// Unlike the guild tabs, this tab leaves HeiShiType at whatever value it last had.
		m_classifyIndex=FengMoShi_Shop_INDEX;
		
		if(m_comPareIndex==m_classifyIndex)
			return;
		
		OnTriggerClassifyButton(go);
		
		ShowSpecialShop();
	}
	
	void OnTriggerRongYuShopButton(GameObject go)
	{
		m_classifyIndex=RongYu_Shop_INDEX;
		OnTriggerClassifyButton(go);
		showNormalShpUI();
	}
	// 判断是否选中某类别
	public bool IsTrigger(int classifyIndex)
	{
		// Returns false for every index until a tab has been selected, because m_classifyIndex
		// starts at -1.
		return ((m_classifyIndex >= 0) && (m_classifyIndex == classifyIndex));
	}
	
	void OnTriggerClassifyButton(GameObject go)
	{
		// Indices outside 0 to 9 are ignored. The same index that was last applied is also
		// ignored, which keeps visible panels from being hidden and shown again.
		if (m_classifyIndex < 0 || m_classifyIndex >= MAX_CLASSIFY_NUM)
		{
			return;
		}
		
		if(m_comPareIndex==m_classifyIndex)
			return;
		
		m_comPareIndex=m_classifyIndex;
		
		for (int i = 0; i < MAX_CLASSIFY_NUM; ++i)
		{
			m_classifyButtons[i].SetActive(true);
		}
		
		if(chongzhiPanel!=null)
		{
			chongzhiPanel.SetActive(false);
		}
		
		if(buygoldPanel!=null)
		{
			buygoldPanel.SetActive(false);
		}
		if(normalshopPanel!=null)
		{
			normalshopPanel.SetActive(false);
		}
		if(yuanzhenshopPanel!=null)
		{
			yuanzhenshopPanel.SetActive(false);
		}
	}
	#endregion

	#region VIP等级礼包
	/// <summary>
	/// The item manager supplies the package count. Each row is cloned from the template, filled by
	/// UpdateData(i) and stored at slot i, so UpdateVipItem can refresh it later.
	/// </summary>
	public void UpdateVipLvlPkg()
	{
		ClearVipPkg();
		
		if (null == m_vipItemTemplate || null == m_vipItems)
		{
			return;
		}
		
		CItemManager itemManager = CGameWorld.GetItemManager();
		
		int pkgCount = itemManager.GetVipLvlPkgCount();
		if (m_vipItemsList == null)
		m_vipItemsList = new IcVipLibaoItem[pkgCount];
		for (int i = 0; i < pkgCount; ++i)
		{
			GameObject vipItem = NGUITools.AddChild(m_vipItems, m_vipItemTemplate);
			
			IcVipLibaoItem comp = vipItem.GetComponent<IcVipLibaoItem>();
			if (comp == null)
			{
				IcLog.LogError("IcVipLibaoItem component can not be found in the template.");
				return;
			}
			
			comp.UpdateData(i);
			m_vipItemsList[i] = comp;
		}
		
		// sort these
		UIGrid newGrid = m_vipItems.GetComponent<UIGrid>();
		if (newGrid != null)
		{
			// Enabling the UIGrid makes it lay out the new children.
			newGrid.enabled = true;
		}
		
		// set the pos
		UIScrollView newScroll = m_vipItems.GetComponent<UIScrollView>();
		if (newScroll != null)
		{
			newScroll.ResetPosition();
			int totalNum = CGameWorld.GetItemManager().GetVipLvlPkgCount();

			for(int i = 0 ; i < totalNum ; ++ i)
			{
				if(!CGameWorld.MainRole().IsVipAward(i))
				{
					// Scrolls to the first unclaimed package, clamped so the last rows still fill
					// the view. For example, with 10 packages and package 8 unclaimed, i is
					// clamped to 7 and the list moves 7 cell heights. If every package is claimed,
					// the list stays at the top.
					int iTempVip = Mathf.Clamp(i,0,totalNum-3);
					newScroll.MoveRelative(new Vector3(0, iTempVip * newGrid.cellHeight, 0));
					break;
				}
			}

		}
	}

	void ClearVipPkg()
	{
		CUtil.DeleteAllChildren(m_vipItems);
	}
	
	public void UpdateVipItem(int index)
	{
		if (m_vipItemsList != null)
		{
			// An out-of-range index, or a list that was never built, is ignored.
			if (index < 0 || index >= m_vipItemsList.Length)
			{
				return;
			}
			m_vipItemsList[index].UpdateOnReceive();
		}
	}
	#endregion

	private void SendGetMonthCardAward()
	{
		// Sends the month-card reward request on the map connection. The message is the lifeskill
		// command id as a short, followed by the month-VIP award sub-command as a byte.
		CNet net = CGameWorld.GetApp().MapNet;
		if (null != net)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if(null != packet)
			{
				packet.WriteShort(CmdDefine.c2r_lifeskill);
				packet.WriteByte(CmdDefine.CITY_EVEN_MONTHVIP_GETAWORD);
			}
			net.Send(packet);
		}
	}
	
	/// <summary>
	/// The setter does nothing when no gem label is assigned.
	/// </summary>
	string GemNum
	{
		set
		{
			if (m_gemNum != null)
			{
				m_gemNum.text = value;
			}
		}
	}

	public void UpdateGem()
	{
		// The currency is chosen by the current shop's configuration. A positive gem refresh count
		// shows VIP money; otherwise the saved TONGBI attribute is shown.
		stHeiShiConfig pHei = CGameWorld.GetItemManager().GetHeiShi((int)CGameWorld.GetUIDataManager().HeiShiType);
		int IsVipMoney = (pHei.m_iGemRefreshNum > 0) ? 1 : 0;
		
		if (IsVipMoney == 1)
		{
			int vipMoney = CGameWorld.MainRole().GetVipMoney();
			// gemNum caches the last value shown, so the label is rewritten only on change. It
			// starts at -1, so the first call writes, for example, 1200 as the separated text for
			// 1200.
			if (gemNum != vipMoney)
			{
				GemNum = CRoleDefine.GetNumBySeparator(vipMoney);
				gemNum = vipMoney;
			}
		}
		else
		{
			int money = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
			if (gemNum != money)
			{
				GemNum = CRoleDefine.GetNumBySeparator(money);
				gemNum = money;
			}
		}
	}

	void Update()
	{
	}

	void SetTip()
	{
	}

	void SetMonthCardTip()
	{
		if (m_chargetTips[CHAOZHI_TUEKA_INDEX] != null)
		{
			// The month-card tip is shown only when the role has a VIP month and can currently
			// claim its award.
			m_chargetTips[CHAOZHI_TUEKA_INDEX].enabled = CGameWorld.MainRole().IsVIPMonth() && CGameWorld.MainRole().CanGetMonthCardAward();
		}
	}
}
