/*
 * Runs a singleton shop window that lists shop entries in one of two grids, opens a buy dialog for
 * a chosen entry and shows a rotatable role or mount model. Openbag fills the special grid for
 * pages 1 and 2 and the regular grid otherwise, pooling its entry objects between calls.
 * BuyOpenbag loads an entry into m_blurb. OnBuyButton then uses that entry to step the purchase
 * count and send the purchase. Role and ride shows are created on demand, swapped by Switchover
 * and destroyed in OnDestroy, while SetEffect ties the role's equipment effects to the current
 * page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcJettonShopUI : MonoBehaviour
{
	public class SortData
	{
		public int	 m_sireNode;
		public int	 m_node;
		public string m_nodeName;
		public int   n_nodeDepth;
	}
	
	[SerializeField]
	private GameObject m_close;
	
	[SerializeField]
	private GameObject m_changguiUI;
	
	[SerializeField]
	private GameObject m_teshuUI;
	
	[SerializeField]
	private GameObject m_iccommodityPrefab;
	
	[SerializeField]
	private GameObject m_iccommodityTsPrefab;
	
	[SerializeField]
	private UIGrid  m_grid;
	
	[SerializeField]
	private UIGrid  m_Tsgrid;
	
	[SerializeField]
	private SpringPanel  m_panel;
	
	[SerializeField]
	private SpringPanel  m_Tspanel;
	
	private CItemManager m_citemManager;
	/// <summary>
	/// Pages 1 and 2 use the special layout; any other value, such as the -1 from Awake, uses the
	/// regular one.
	/// </summary>
	public const int HEAD_WEAR_PAGE = 1;						
    public const int MOUNT_PAGE = 2;
	[SerializeField]
	private GameObject m_buyObj;
	[SerializeField]
	private UILabel m_buyName;
	[SerializeField]
	private UILabel m_buydescribe;
	[SerializeField]
	private Transform m_buyslotPa;
	[SerializeField]
	private UILabel m_buyprice;
	[SerializeField]
	private UILabel m_buytime;
	[SerializeField]
	private UISprite m_currency;
	
	private int m_showTypeOld;
	private IcSlot m_slot;
	private int m_iPage;
	private stVipShopData m_blurb;
	[SerializeField]
	private IcModelView m_modeView;
	private IcRoleShow m_roleShow;
	private IcRoleShow m_rideShow;
	[SerializeField]
	private UITexture[] m_texture = new UITexture[3];
	
	private IcLoaderAsset m_loader;
	
	//显示待选择的物品列表
	private List<Iccommodity> m_IccommodityList = new List<Iccommodity>();
	private List<Iccommodity> m_IccommodityTsList = new List<Iccommodity>();
	//购买界面中的几个购买按钮
	[SerializeField]
	private GameObject[] m_buybutton = new GameObject[6];
	/// <summary>
	/// Indexed alongside m_texture and m_isToLoad; only entries whose GetTmpPic returned false are
	/// unloaded in OnDestroy.
	/// </summary>
	private string[] path = new string[3] {"uipic/topUp/nv","uipic/Servant/bg_015", "uipic/topUp/xingkong"};
	private bool[] m_isToLoad = new bool[3];
	private GameObject objTX;
	private int[] baseyema = new int[6] {1,2,4,8,16,32};
	/// <summary>
	/// Purchase count in the buy dialog, reset to 1 by each BuyOpenbag.
	/// </summary>
	private int m_ibuytime =1;

	static private IcJettonShopUI instance = null;
	static public IcJettonShopUI Instance
	{
		get { return instance; }
	}
	
	void Awake()
	{
		for (int i = 0; i < m_texture.Length; i++)
		{
			m_isToLoad[i] = MyTxtResources.GetTmpPic(path[i], m_texture[i]);
		}
		m_citemManager = CGameWorld.GetItemManager();
		instance = this;
		UIEventListener.Get(m_close, 0).onClickIndex += this.OnButton;
		for(int i = 0;i < m_buybutton.Length;i++)
		{
			if(m_buybutton[i])
			{
				UIEventListener.Get(m_buybutton[i], i).onClickIndex += this.OnBuyButton;
			}
		}
		//显示自身的筹码;
		GameObject gridPre = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/item_huobi.prefab");
		if (gridPre != null)
		{
			GameObject gameObject = CUtil.AddChild(this.gameObject,gridPre);
			if (gameObject != null)
			{
				IcMoney zd = gameObject.GetComponent<IcMoney>();
				if (zd != null)
					zd.GetChouMa(new Vector3(-390,180,0));
			}
		}
		// Opens on the regular layout.
		Openbag(-1);
	}
	
	public void Hide()
	{
		for(int j = 0;j < m_IccommodityTsList.Count;j++)
		{
			if(m_IccommodityTsList[j] != null && m_IccommodityTsList[j].gameObject.activeSelf)
			{
				m_IccommodityTsList[j].Hide();
			}	
		}
		
	}
	public void Openbag(int page)
	{
		m_iPage = page;
		// The list is fetched with -1 whatever the page, so both layouts show the same entries.
		List<stVipShopData>  clist =  m_citemManager.GetcBlurbList(-1);
		
		if(page == HEAD_WEAR_PAGE || page == MOUNT_PAGE)
		{
			m_changguiUI.SetActive(false);
			m_teshuUI.SetActive(true);
			// Every pooled entry is hidden, then the first clist.Count entries are reused or
			// instantiated and refilled. With 8 pooled and 5 entries, entries 5 to 7 stay hidden.
			for(int i = 0; i < m_IccommodityTsList.Count;i++)
			{
				m_IccommodityTsList[i].gameObject.SetActive(false);			
			}
			for(int i = 0; i < clist.Count; i++ )
			{
				if(i >= m_IccommodityTsList.Count)
				{
					GameObject gameObject = GameObject.Instantiate(m_iccommodityTsPrefab);
					gameObject.transform.parent = m_Tsgrid.transform;
					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.localPosition = Vector3.zero;
					m_IccommodityTsList.Add(gameObject.GetComponent<Iccommodity>());
				}
				m_IccommodityTsList[i].gameObject.SetActive(true);	
				m_IccommodityTsList[i].valuation(clist[i]);
			}
			m_IccommodityTsList[0].First();
			// Setting the spring target to zero and enabling it scrolls the panel back to its
			// start.
			m_Tspanel.target = Vector3.zero;
			m_Tspanel.enabled = true;
			m_Tsgrid.enabled = true;
		}
		else
		{
			m_changguiUI.SetActive(true);
			m_teshuUI.SetActive(false);
			for(int i = 0; i < m_IccommodityList.Count;i++)
			{
				m_IccommodityList[i].gameObject.SetActive(false);			
			}
			for(int i = 0; i < clist.Count; i++ )
			{
				if(i >= m_IccommodityList.Count)
				{
					GameObject gameObject = GameObject.Instantiate(m_iccommodityPrefab);
					gameObject.transform.parent = m_grid.transform;
					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.localPosition = Vector3.zero;
					m_IccommodityList.Add(gameObject.GetComponent<Iccommodity>());
				}
				m_IccommodityList[i].gameObject.SetActive(true);	
				m_IccommodityList[i].valuation(clist[i]);
			}
			m_panel.target = Vector3.zero;
			m_panel.enabled = true;
			m_grid.enabled = true;
		}
		// Equipment effects stay visible only on the head wear page.
		SetEffect(page == HEAD_WEAR_PAGE);
	}
	
	public void Switchover(int page)
	{
		// Head wear shows the role model and creates one for the main role when none exists. Mount
		// shows only a ride made earlier by CreateRideShow.
		if (page == HEAD_WEAR_PAGE)
		{
			if (m_rideShow != null)
			{
				m_rideShow.Show(false);
			}
			if (m_roleShow != null)
			{
				m_roleShow.Show(true);
				m_modeView.RefreshView(m_roleShow);
			}else
			{
				CreateRoleShow(CGameWorld.MainRole());
			}
			
		}else if (page == MOUNT_PAGE)
		{
			if (m_roleShow != null)
			{
				m_roleShow.Show(false);
			}
			if (m_rideShow != null)
			{
				m_rideShow.Show(true);
				m_modeView.RefreshView(m_rideShow);
			}
		}
	}
	
	public void BuyOpenbag(stVipShopData blurb)
	{
		m_blurb = blurb;
		
		m_ibuytime = 1;
		m_buytime.text = m_ibuytime.ToString();
		CIsObject cis = new CIsObject();
		if( m_slot == null)
		{
			GameObject go = AddIcon(m_buyslotPa);
			m_slot = go.GetComponent<IcSlot>();
		}
		// Ids 1 to 19 are shown as award types in the slot and keep the entry's own name.
		if(blurb.m_iItemId > 0 && blurb.m_iItemId < 20)
		{
			
			m_slot.SetAwardSlot((EAwardType)blurb.m_iItemId, blurb.m_iNum, false);
			m_buyName.text = m_blurb.m_ItemName;
		}
		m_buyObj.SetActive(true);
		// Type 0 and the coupon type each get their own icon; other types keep the previous
		// sprite.
		if(blurb.m_iMoneyType == 0)
		{
			m_currency.spriteName = "icon_077";//朝廷货币
		}else if(blurb.m_iMoneyType == EShopMoneyType.EShopMoneyType_Coupon)
		{
			m_currency.spriteName = "fmb";//飞马币
		}
		// Escaped \n sequences in the description become real line breaks.
		m_buydescribe.text = m_blurb.m_strInfo.Replace("\\n","\n");
		m_buyprice.text = string.Format("{0}：   x{1}",Language.Get("ConsignmentineUI_10"),m_blurb.m_iNeedMoney);
		CIsItem itemObj = CGameWorld.GetItemManager().Search(blurb.m_iItemId);
		// Unknown items return here, so award entries keep the name set above.
		if(itemObj == null)
		{
			return;
		}
		if(cis.BCreateCIsObject(itemObj) == true)
		{
			m_slot.ServedObj = cis; 
			
		}
		m_buyName.text = cis.QualityName;
	}

	private void OnBuyButton(GameObject obj,int index)
	{
		// The affordable count is saved attribute 15 divided by the unit price, using integer
		// division: 250 at 30 each gives 8.
		int iMaxBuyNum = CGameWorld.MainRole().GetSaveAttr(15) / m_blurb.m_iNeedMoney;
		switch(index)
		{
		// Buttons 0 and 1 lower the count by 1 and by 10. At 7, button 1 drops it to 1; at 25, to
		// 15.
		case 0:
		{
			if(m_ibuytime > 1)
			{
				m_ibuytime --;
			}
		 	break;
		}
		case 1://减少10个
		{
			if(m_ibuytime > 10)
			{
				m_ibuytime -= 10;
			}
			else
			{
				m_ibuytime = 1;
			}
			break;
		}
		// Raising stops with a message once the count equals the entry's cap or the affordable
		// count.
		case 2:
		{
			if(m_ibuytime == m_blurb.m_timeMax)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_ShopMall_1"));
				return;
			}
			
			if(m_ibuytime == iMaxBuyNum)
			{
				//买这个物品需要的朝廷货币不够
				IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
				return;
			}
			
			if(m_ibuytime < m_blurb.m_timeMax && m_ibuytime < iMaxBuyNum)
			{
				m_ibuytime ++;
			}
			break;
		}
		case 3://增加10个
		{
			if(m_ibuytime == m_blurb.m_timeMax)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_ShopMall_1"));
				return;
			}
			
			if(m_ibuytime == iMaxBuyNum)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
				return;
			}
			// A step of 10 is taken only when there is room below both limits; otherwise the count
			// jumps to the smaller limit. At 5 with a cap of 30 and 12 affordable, 5 < 20 holds
			// but 5 < 2 fails, so the count becomes 12.
			if(m_ibuytime < m_blurb.m_timeMax - 10 && m_ibuytime < iMaxBuyNum - 10 )
			{
				m_ibuytime += 10;
			}else
			{
				if (m_blurb.m_timeMax >= iMaxBuyNum)
				{
					m_ibuytime = iMaxBuyNum;
				}else
				{
					m_ibuytime = m_blurb.m_timeMax;
				}
			}
			break;
		}
		case 4:
		{
			// Sends the purchase for the current count, then closes the dialog.
			m_blurb.SendBuyVipShopItem(m_ibuytime);
			m_buyObj.SetActive(false);
			break;
		}
		case 5:
		{
			m_buyObj.SetActive(false);
			break;
		}
	}
	
	// Runs after every case that does not return, so the label and total follow the count: 8 at 30
	// each shows x240.
	m_buytime.text = m_ibuytime.ToString();
	m_buyprice.text = string.Format("{0}：   x{1}",Language.Get("ConsignmentineUI_10"),m_blurb.m_iNeedMoney * m_ibuytime);
}

void OnButton(GameObject obj,int index)
{
	if(IcCommonUIManager.Instance != null)
	{
		// The current close flag is passed first, then reset to true before the next window opens.
		IcCommonUIManager.Instance.DeleteWindow("JettonShopUI", IcCommonUIManager.Instance.m_bNeedCloseShop);
		IcCommonUIManager.Instance.m_bNeedCloseShop = true;
		IcCommonUIManager.Instance.OpenWindow("fumopkbetpanel", false, true);
	}
}
void OnDestroy()
{
	// Both model shows are destroyed before the textures are released.
	ClearRoleShow();
	ClearRideShow();
	for (int i = 0; i < m_texture.Length; i++)
	{
		if (m_texture[i] != null)
		{
			
			if(!m_isToLoad[i])
			{
				Resources.UnloadAsset(m_texture[i].mainTexture);
			}
			m_texture[i].mainTexture = null;
			m_texture[i] = null;
		}
	}
	if (m_roleShow != null)
	{
		IcRole role = m_roleShow.GetRole();
		if (role != null)
		{
			IcEquipManager equip = role.GetEquipManager();
			if (equip != null)
			{
				equip.ClearSwordEffect();
			}
		}
	}
	m_changguiUI = null;
	m_teshuUI = null;
	m_iccommodityPrefab = null;
	m_iccommodityTsPrefab = null;
	m_grid = null;
	m_Tsgrid = null;
	m_panel = null;
	m_Tspanel = null;
	m_citemManager = null;
	m_IccommodityList = null;
	m_IccommodityTsList = null;
	m_buyObj = null;
	m_buyName = null;
	m_buydescribe = null;
	m_buyslotPa = null;
	m_buyprice = null;
	m_buytime = null;
	m_buybutton = null;
	m_currency = null;
	path = null;
	m_slot = null;
}

void OnEnable()
{
	// Effects return on enable only when page 1 is current, and they are hidden on disable.
	SetEffect(m_iPage == 1);
}

void OnDisable()
{
	SetEffect(false);
}

void SetEffect(bool bShow)
{
	if (m_roleShow != null)
	{
		IcRole role = m_roleShow.GetRole();
		if (role != null)
		{
			IcEquipManager equip = role.GetEquipManager();
			if (equip != null)
			{
				// HideEffect receives the negation, so passing true here shows the effects.
				equip.HideEffect(!bShow);
			}
		}
	}
}

public void UpdateRoleShow(int iIndex, int iShowType = 0, int iEffectIndex = 0)
{
	if (m_roleShow == null)
	{
		return;
	}
	if (m_roleShow != null)
	{
		m_roleShow.SetShowType(iIndex, iShowType, iEffectIndex);
	}
}

void CreateRoleShow(IcRole role)
{
	if (m_modeView == null || role == null)
	{
		return;
	}
	
	if (m_roleShow != null && m_roleShow.GetReferenceRole() == role)
	{
		//已经创建了人物，无需再次创建
		return;
	}
	
	// Any earlier show is destroyed before a new one is made for the role, turned to -30 and
	// built.
	ClearRoleShow();
	m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
	m_modeView.RefreshView(m_roleShow);
	m_modeView.m_initRotation = -30;
	if (m_roleShow != null)
		m_roleShow.CreateRole();
}
public void CreateRideShow(int typeId)
{
	if (m_modeView == null)
	{
		return;
	}
	
	// A ride of the same type id is kept. Otherwise the old ride is destroyed and a new show
	// without a reference role is made.
	if (m_rideShow != null && m_rideShow.GetRole() != null && m_rideShow.GetRole().GetTypeId() == typeId)
	{
		return;
	}
	
	ClearRideShow();
	m_rideShow = CGameWorld.GetShowManager().CreateRoleShow(typeId, null, 1);
	m_modeView.RefreshView(m_rideShow);
	m_modeView.m_initRotation = -30;
	if (m_rideShow != null)
		m_rideShow.CreateRole();
}

void ClearRideShow()
{
	if (m_rideShow != null)
	{
		CGameWorld.GetShowManager().DestroyRoleShow(m_rideShow);
		m_rideShow = null;
	}
}
void ClearRoleShow()
{
	if (m_roleShow != null)
	{
		CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
		m_roleShow = null;
	}
}

public void Chuangjian(GameObject m_liziTX)
{
	// Only one copy is kept: the previous one is destroyed before the new instance is made.
	if(objTX != null)
	{
		GameObject cc = objTX;
		GameObject.Destroy(cc);
	}
	objTX = GameObject.Instantiate(m_liziTX);	
	// A CharacterController on the copy is removed, then the copy is put on layer 25 and reset to
	// unit scale at zero position.
	if(objTX.GetComponent<CharacterController>())
	{
		UnityEngine.GameObject.Destroy(objTX.GetComponent<CharacterController>());
	}
	NGUITools.SetLayer(objTX, 25);
	objTX.transform.localScale = Vector3.one;
	objTX.transform.localEulerAngles = Vector3.one;
	objTX.transform.localPosition = Vector3.zero;
	objTX.SetActive(true);
}
GameObject AddIcon(Transform paren)
{
	// The slot prefab is fetched from the manager by path, and the copy is reset under the given
	// parent.
	GameObject gridPre = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
	GameObject gameObject = GameObject.Instantiate(gridPre);
	gameObject.transform.parent = paren.transform;
	gameObject.transform.localScale = Vector3.one;
	gameObject.transform.localPosition = Vector3.zero;
	
	return gameObject;
}
}
