/*
 * A gem compounding window: the player fills three slots with gems of one level, one at a time
 * from a selection panel or all at once by ticking a level, then sends a compound request whose
 * result is shown by SteBaoshiIcon. Each placement stores the item in m_ioIdList and m_idataIdList
 * at the index held in m_iIndex, refreshes cost and success rate from a static table read from a
 * CSV file, and recomputes m_iRate. m_iIndex must be set before OnSelItemCallBack runs, and both
 * the button handler and the auto-fill loop set it. Reset empties the slots; closing deletes the
 * window and clears the shared records on IcCommonUIManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the compounding table: m_num is the row position, and the other fields hold the
/// level, success rate, gold cost and name read by LoadCompound.
/// </summary>
public class CompoundData
{
	public string	m_name = string.Empty;
	public int		m_num = 0;
	public int		m_level = 0;
	public int		m_successRate = 0;
	public int 		m_gold = 0;
}

public class IcTreasureHopFree : MonoBehaviour
{
	private static IcTreasureHopFree instance = null;
	public static IcTreasureHopFree Instance
	{
		get {return instance;}
	}

	public const int 		MAX_CRYSTAL_NUM = 3;
	[SerializeField]
	private IcCrystal[] 	m_icCrystal = new IcCrystal[MAX_CRYSTAL_NUM];				//水晶
	[SerializeField]
	private GameObject[]	m_Button = new GameObject[(int)Button.Welfare_MAX]; 		//按钮
	[SerializeField]
	private UILabel[]		m_uiLabel = new UILabel[3];									//价值名词
	[SerializeField]
	private UILabel[]		m_baoshiNum = new UILabel[3];								//对应级别的宝石数
	[SerializeField]
	private GameObject[]	m_gouButton = new GameObject[3];							//勾按钮
	[SerializeField]
	private UISprite[]		m_gouSp = new UISprite[3];									//勾
	/// <summary>
	/// It holds -1 when no tick is set; ZiDongShuaXing refills the slots only while it holds a tick
	/// index.
	/// </summary>
	private int				m_dangQianXuanZhong = -1;									//记录当前是哪个勾选中
	private CIsObject[]		m_ioIdList = new CIsObject[5];								//放入合成槽的物品
	private int[]			m_idataIdList = new int[5];									//放入合成槽的物品
	[SerializeField]
	private GameObject		m_hechengIcon;												//合成出的宝石
	[SerializeField]
	private Transform		m_liziTXpa;													//粒子特效，
	private int				m_ziDongFangRu = -1;										//是否自动放入的标记
	private string			m_assetPath = "ui/window/systempanel/selectItemPanel.prefab";
	private IcSlot[] 		m_slot = new IcSlot[5];
	private IcSlot			m_slotIcom = new IcSlot();
	[SerializeField]
	private UnityEngine.GameObject m_selItemInfoPrefab	= null;					// 选择物品面板
	[SerializeField]
	private GameObject		m_listParent;											// 面板放置的位置							
	private	IcSelectItemPanel m_itemPanel = null;

	[SerializeField]
	private UITexture		m_bg;
	[SerializeField]
	private UILabel			m_guizhe;												//说明
	private CIsContainer	m_container;											//背包
	
	void Awake()
	{
		m_container = CGameWorld.MainRole().GetBackPack();
		// The table is static, so it is read from file once and later windows reuse it.
		if (m_CompoundDataList.Count <= 0)
		{
			LoadCompound();
		}

		instance = this;
		//循环初始化基本按钮
		for (int i = 0; i < m_Button.Length; i++) {
			UIEventListener.Get (this.m_Button [i], i).onClickIndex += OnClickButton;
		}
		for (int i = 0; i < m_gouButton.Length; i++)
		{
			UIEventListener.Get (this.m_gouButton [i], i).onClickIndex += OnClickGouButton;
		}

		// GetTmpPic's result is kept so OnDestroy knows whether it must unload the texture itself.
		m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_001", m_bg);

		LoadAsset ();
		CalculateSuccess ();
		SetBaoshiNum ();

		// A gem recorded on IcCommonUIManager before the window opened is placed at once if it
		// passes the type and ID checks. m_iIndex is still 0 here, so the gem goes into the first
		// slot. The records are cleared afterwards in every case.
		CIsObject obj = IcCommonUIManager.Instance.m_czRecordCobj;
		if(	obj != null && (obj.m_pItem.m_eType == EIsType.EIS_Stuff_ATTR) && 
		   	(obj.m_pItem.m_iItemID != 18501) &&
		   	(obj.m_pItem.m_iItemID < 18621))
		{
			OnSelItemCallBack(obj, false);
		}

		IcCommonUIManager.Instance.m_czRecordRole = null;
		IcCommonUIManager.Instance.m_czRecordCobj = null;

		SetLanguage();
	}
	
	//全自动放入保石，对应各个按钮
	//max = 3
	void OnClickGouButton(GameObject go , int iIndex)
	{
		// Tick i asks the backpack for gems at level argument i + 1; if there are none, only the
		// message shows and the ticks stay as they are.
		CIsObject[] csobjList = null;
		csobjList = m_container.GetLevelBaoshiList (iIndex + 1);
		
		if (csobjList == null)
		{
			IcMessageQueue.PushMessage(Language.Get("TreasureHop_4"));		//不存在足够的宝石
			return;
		}
		
		// The ticks work as a radio group: the others are cleared, then this one toggles, and
		// m_dangQianXuanZhong follows it, with -1 when it is turned off. The auto-fill below runs
		// in both cases.
		for (int i = 0; i < m_gouSp.Length; i++)
		{
			//除了自己以外的都不选中
			if (iIndex != i)
			{
				m_gouSp[i].enabled = false;
			}
		}

		if (m_gouSp [iIndex].enabled) {
			m_gouSp [iIndex].enabled = false;
			m_dangQianXuanZhong = -1;
		}
		else {
			m_gouSp[iIndex].enabled = true;
			m_dangQianXuanZhong = iIndex;
		}

		// The previous compound result is hidden before the new gems go in.
		if (m_slotIcom != null) 
		{
			m_slotIcom.gameObject.SetActive (false);
		}
		ZiDongFangRuBaoShi (csobjList , iIndex);
	}

	//仅执行一次
	public void Start()
	{
		base.StartCoroutine (waittime ());
	}

	//多语言
	private void SetLanguage()
	{
		//说明
		m_guizhe.text = Language.Get("hecheng_baoshi").Replace("\\n", "\n");
		//第一行标题字
		transform.FindChild("jiemian/frames 3/duanzhao/biaote/money").GetComponent<UILabel>().text = Language.Get("Hero_Compound");//合成
		//第二行标题字
		transform.FindChild("jiemian/frames 3/duanzhao/tishi/money").GetComponent<UILabel>().text = Language.Get("TreasureHop_11");//放入四个相同等级的宝石即可合成新宝石
		//重置按钮
		m_Button[4].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("TreasureHop_12");//重置
		//合成按钮
		m_Button[3].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("Hero_Compound");//合成
	}

	IEnumerator waittime()
	{
		// After the UI manager's delay, the highlight effect is attached to the compound button,
		// m_Button[3].
		yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
		m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_Button[3], 0.7f);
	}
	
	/// <summary>
	/// The reset button sets this; while it is true, ReplaCement also hides the compound result
	/// icon.
	/// </summary>
	public bool  ischongzhi;
	/// <summary>
	/// Empties the slots, their crystals and the result label and resets the static level. The slot
	/// objects are hidden, not destroyed, so later placements reuse them.
	/// </summary>
	public void ReplaCement()
	{
		if (m_slotIcom && ischongzhi)
		{
			m_slotIcom.gameObject.SetActive(false);
		}
		m_currentLevel = 0;
		for (int i = 0; i < m_slot.Length; ++i) 
		{
			if (m_slot [i] != null) {
				m_slot [i].gameObject.SetActive (false);
			}
		}
		for (int i = 0; i < m_ioIdList.Length; ++i) 
		{
			if (m_ioIdList [i] != null) {
				m_ioIdList [i] = null;
			}
		}
		for (int i = 0; i < m_icCrystal.Length; ++i) 
		{
			if (m_icCrystal [i]) 
			{
				m_icCrystal [i].GetOff ();
			}
		}
		m_uiLabel [2].text = string.Empty;
	}
	
	//给每个按钮添加点击事件
	private void OnClickButton(GameObject go , int iIndex)
	{
		// Stored first so that the selection panel's callback writes into the slot of the button
		// that opened it.
		m_iIndex = iIndex;
		switch ((Button)iIndex)
		{
		case Button.Welfare_Hechen:		//合成
			// All three gem slots must be filled, slot 0's m_iVNum1 must be below 5, and all three
			// must share the same m_iVNum1. Only then is the request sent, half a second later.
			bool bAllFilled = true;
			for (int i = 0; i < MAX_CRYSTAL_NUM; i++) {
				if(m_ioIdList[i] == null)
				{
					bAllFilled = false;
				}
			}
			if(bAllFilled == false)
			{
				IcMessageQueue.PushMessage(Language.Get("TreasureHop_1"));		//还没放入宝石没法合成
				return;
			}
			else
			{
				if(m_ioIdList[0].m_pItem.m_iVNum1 >= 5)
				{
					IcMessageQueue.PushMessage(Language.Get("TreasureHop_2"));		//已经是最高级宝石了
					return;
				}
				if(m_ioIdList[0].m_pItem.m_iVNum1 != m_ioIdList[1].m_pItem.m_iVNum1 ||
				   m_ioIdList[1].m_pItem.m_iVNum1 != m_ioIdList[2].m_pItem.m_iVNum1 )
				{
					IcMessageQueue.PushMessage(Language.Get("TreasureHop_3"));		//要么全部的等级是一样的
					return;
				}
				else
				{
					// Invoke looks the method up by name, so this string must match SmtpServer or
					// no request is sent.
					Invoke("SmtpServer", 0.5f);
				}
			}
			break;
		case Button.Welfare_ChongZhi:		//重置
			for (int i = 0; i < m_gouSp.Length; i++) 
			{
				m_gouSp[i].enabled = false;
			}

			ischongzhi = true;
			ReplaCement();
			break;
		case Button.Welfare_off:			//关闭
			IcCommonUIManager.Instance.m_czRecordRole = null;
			IcCommonUIManager.Instance.m_czRecordCobj = null;
			IcCommonUIManager.Instance.DeleteWindow("TreasureHopFreeUI", true);
			m_currentLevel = 0;
			break;
		// The remaining indices are the three gem buttons, which open the selection panel filtered
		// to gems.
		default :
			InventoryLeft (EFilterType.EFT_HC_Baoshi, EIsType.EIS_Baolie_FM, 1);
			break;
		}
	}

	private void ZiDongFangRuBaoShi(CIsObject[] csobj ,int iIndex)
	{
		
		m_ziDongFangRu = iIndex;
		// csobj[i] goes into slot i through the normal selection path, so each gem gets its icon,
		// crystal and rate just as a manual pick would.
		for (int i = 0; i < csobj.Length; i++) 
		{
			m_iIndex = i;
			OnSelItemCallBack(csobj[i], false);
		}
	}

	#region 合成背包物品
	
	/// <summary>
	/// 背包内物品
	/// </summary>
	/// <param name="efilterType">过滤类型</param>
	/// <param name="eisType">物品类型</param>
	/// <param name="itemType">对应的ID</param>
	// 加载装备面板物品
	private void InventoryLeft(EFilterType efilterType , EIsType eisType , int itemType, bool isfumo = false)
	{
		// The panel is built once from the prefab loaded by LoadAsset and then kept; if no object
		// comes back, the click does nothing.
		if(m_itemPanel == null)
		{
			GameObject obj = CUtil.AddChild(this.gameObject, m_selItemInfoPrefab, false);
			
			if (obj == null) return;
			
			m_itemPanel = obj.GetComponent<IcSelectItemPanel>();
			
			m_itemPanel.AddCallBack(OnSelItemCallBack);
		}
		
		if(m_itemPanel != null)
		{
			m_itemPanel.gameObject.SetActive(true);
			if (isfumo == true)
			{
				m_itemPanel.SetItems(efilterType , eisType , null , itemType,false,20057,0);
			}else{
				m_itemPanel.SetItems(efilterType , eisType , null , itemType,false);
				m_itemPanel.SetShowOrNot(false);
			}
		}
	}

	bool m_isFirst;
	bool m_bloadingBgUpdate = false;
	/// <summary>
	/// 获取物品回调
	/// cObj：物品
	/// bSel：选择
	/// </summary>
	int 		m_iIndex;
	CIsObject 	m_cObj;
	int 		m_iRate = 0;
	int 		m_moneynum = 0;
	private void OnSelItemCallBack(CIsObject cObj , bool bSel)
	{
		if (cObj == null ) return;
		//获取背包物品的等级和计算金币消耗
		m_currentLevel = cObj.m_pItem.m_iUseLvl;
		GetCompoundData(m_currentLevel);
		if (m_iIndex == 3) 
		{
			m_cObj = cObj;
		}
		//记录放入的材料
		m_ioIdList[m_iIndex] = cObj;
		m_idataIdList [m_iIndex] = cObj.m_pItem.m_iItemID;

		//----------------------------------------------
		//如果是第一次添加物品全部刷新
		if(m_isFirst && m_iIndex < 3)
		{
			int equalnum = cObj.m_oData.GetAttr(0);//等级相同
			if (equalnum > MAX_CRYSTAL_NUM)
			{
				equalnum = MAX_CRYSTAL_NUM;
			}
			for (int i = 0; i < equalnum; i++) 
			{
				if(m_slot[i] == null)
				{
					GameObject g = AddIcon(m_Button[i].transform);
					m_slot[i] = g.GetComponent<IcSlot>();
				}
				m_iRate = 0;
				m_slot[i].gameObject.SetActive(true);
				m_slot[i].ServedObj = cObj;
				m_slot[i].Num = 1;
				if(m_iIndex < 3)
					m_icCrystal[i].Valuation(cObj);
				//记录放入的材料
				m_ioIdList[i] = cObj;
				m_idataIdList [i] = cObj.m_pItem.m_iItemID;
			}
			m_isFirst = false;
		}
		else
		{
			if(m_slot[m_iIndex] == null)
			{
				GameObject g = AddIcon(m_Button[m_iIndex].transform);
				m_slot[m_iIndex] = g.GetComponent<IcSlot>();
			}
			// m_iRate is zeroed before CalculateSuccess adds to it; only the first three slots
			// have a crystal to update.
			m_iRate = 0;
			m_slot[m_iIndex].gameObject.SetActive(true);
			m_slot[m_iIndex].ServedObj = cObj;
			m_slot[m_iIndex].Num = 1;
			if(m_iIndex < 3)
				m_icCrystal[m_iIndex].Valuation(cObj);
		}
		m_uiLabel [2].text = string.Empty;
		CalculateSuccess ();
	}
	
	//自动刷新
	public void ZiDongShuaXing()
	{
		CIsObject[] csobjList = null;
		// The gem counts are always refreshed, but the slots are refilled only while a level tick
		// is active, using the backpack's current gems of that level.
		SetBaoshiNum ();
		if (this.m_dangQianXuanZhong == -1) 
		{
			return;
		}
		csobjList = m_container.GetLevelBaoshiList (m_dangQianXuanZhong + 1);
		
		if (csobjList == null) {
			IcMessageQueue.PushMessage (Language.Get ("TreasureHop_4"));		//不存在足够的宝石
			return;
		}
		ZiDongFangRuBaoShi (csobjList, m_dangQianXuanZhong);
	}
	#endregion

	public void SteBaoshiIcon(int id)
	{
		// An id of 1 or more counts as success; the effect id and the message differ by outcome.
		if (id >= 1)
		{
			PlayTX(5002);
			IcMessageQueue.PushMessage(Language.Get("TreasureHop_6"));		//合成成功你获得了新的宝石
		}
		else
		{
			PlayTX(5003);
			IcMessageQueue.PushMessage(Language.Get("TreasureHop_5"));		//合成失败
		}
		// The result slot is created on first use under m_hechengIcon and shown even when the id
		// is not in the backpack. In that case the id is logged and the slot keeps its earlier
		// content.
		CIsObject obj = CGameWorld.MainRole().GetBackPack().FindObject(id);
		if(m_slotIcom == null)
		{
			GameObject g = AddIcon(m_hechengIcon.transform);
			m_slotIcom = g.GetComponent<IcSlot>();
		}
		m_slotIcom.gameObject.SetActive(true);
		if(obj == null)
		{
			IcLog.LogError(id);
			return;
		}
		m_uiLabel [2].text = obj.QualityName;
		m_slotIcom.ServedObj = obj;

	}

	public int GetNum(CIsObject cObj)
	{
		// Gives the remaining count: attribute 0 minus the number of the three slots that hold
		// this same object id. For example, 4 with two slots holding it gives 2.
		int count = cObj.QueryData().GetAttr(0);//等级相同的数量
		int placedCount = 0;
		for (int i = 0; i < MAX_CRYSTAL_NUM; ++i) 
		{
			if(m_ioIdList[i] != null && m_ioIdList[i].m_oId == cObj.m_oId)
			{
				placedCount++;
			}
		}
		return count - placedCount;
	}

	//计算成功率
	void CalculateSuccess()
	{
		// Adds the item m_iVNum0 of each filled slot to m_iRate, plus slot 4's item when that slot
		// exists. It does not reset m_iRate, so callers zero it first, as OnSelItemCallBack does.
		for (int i = 0; i < MAX_CRYSTAL_NUM; i++)
		{
			if (m_slot[i] != null && m_ioIdList[i] != null)
			{
				CIsItem item = CGameWorld.GetItemManager().Search(m_idataIdList[i]);
				m_iRate += item.m_iVNum0;
			}
		}
		if (m_slot[4] != null) 
		{
			CIsItem item1 = CGameWorld.GetItemManager().Search(m_idataIdList[4]);
			m_iRate += item1.m_iVNum0;
		}
	}

	void SetBaoshiNum()
	{
		m_baoshiNum[0].text = string.Format(Language.Get("TreasureHop_7") , m_container.GetLevelBaoshiNum(10));		//10级宝石数量
		m_baoshiNum[1].text = string.Format(Language.Get("TreasureHop_8") , m_container.GetLevelBaoshiNum(20));		//20级宝石数量
		m_baoshiNum[2].text = string.Format(Language.Get("TreasureHop_9") , m_container.GetLevelBaoshiNum(30));		//30级宝石数量
	}
	//添加宝石图标
	GameObject AddIcon(Transform paren)
	{
		// The slot prefab comes from IcCommonUIManager's loaded-asset cache; each copy is parented
		// with unit scale and zero offset so it fills the button's spot.
		GameObject itemslot = IcCommonUIManager.Instance.GetAsyncPrefabs ("ui/window/backpackpanel/itemSlot.prefab");
		GameObject slot = Instantiate(itemslot);
		slot.transform.parent = paren.transform;
		slot.transform.localScale = Vector3.one;
		slot.transform.localPosition = Vector3.zero;
		return slot;
	}

	void LoadAsset()
	{
		// This runs only when no prefab was assigned in the inspector: the select panel loads
		// asynchronously and OnCallBack stores it for InventoryLeft.
		if(m_selItemInfoPrefab == null)
		{
			IcAsyncAssetUI assetUI = m_listParent.AddComponent<IcAsyncAssetUI>();
			if(assetUI != null)
			{
				assetUI.AddCallBack(OnCallBack);
				assetUI.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
			}
		}
	}

	void OnCallBack(UnityEngine.Object asset)
	{
		m_selItemInfoPrefab = asset as GameObject;
	}

	//合成按钮特效
	IcEffectFixPosition m_pBtnEffect;
	
	//发送合成请求

	void SmtpServer()
	{
		// The gold cost set by GetCompoundData is checked and spent on the client before sending.
		// The packet holds the command, the sub-command, an int 0, three slot entries, then slot
		// 0's m_iVNum1 as a byte.
		if (!CGameWorld.MainRole().TryUseTongBan(m_moneynum))
		{
			IcMessageQueue.PushMessage(Language.Get("EToClientMsg_3"));		//金服不足
			return;
		}
		CNet Net = CGameWorld.GetApp().MapNet;
		CG_CmdPacket packet = Net.BeginWrite();
		if(packet != null)
		{
			packet.WriteShort(CmdDefine.c2r_do_item);							//1006
			packet.WriteByte(CmdDefine.CMD_ITEM_HECHENG_BAOSHI);							//37
			packet.WriteInt(0);
			for (int i = 0; i < MAX_CRYSTAL_NUM; i++)
			{
				// A filled slot is written as a 4-byte object id and an empty one as a 2-byte
				// zero, so the packet length depends on how many slots are filled.
				if(m_ioIdList[i] != null)
					packet.WriteInt((int)m_ioIdList[i].m_oId);//填写objid
				else
					packet.WriteShort(0);
			}
			packet.WriteByte((byte)m_ioIdList[0].m_pItem.m_iVNum1);//填写等级
			Net.Send(packet);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeTreasureHopFree);//等待回应
		}
	}
	//播放粒子特效
	IcEffectFixPosition m_effect;
	public void PlayTX(int effectManager)
	{
		// The effect is created at a fixed point, moved under m_liziTXpa and set to zero local
		// position, so it plays at that anchor. The last effect is kept so OnDestroy can delete
		// it.
		m_effect = CGameWorld.GetEffectManager().AddEffectPosition(effectManager, new Vector3(0, 0.3459f, 0), 2f , Quaternion.identity);
		if (m_effect != null)
		{
			m_effect.CreateEffect();
			//修改父物体
			m_effect.SetParant(m_liziTXpa, true, true);
			m_effect.SetScale(1f);
			m_effect.localPosition = Vector3.zero;
			m_effect.PlayEffect();
		}
	}
	void OnDestroy()
	{
		// The background texture is unloaded here only if GetTmpPic returned false; otherwise it
		// is just detached.
		if (m_bg != null)
		{
			if (!m_bloadingBgUpdate)
			{
				Resources.UnloadAsset(m_bg.mainTexture);
			}
			m_bg.mainTexture = null;
			m_bg = null;
		}
		if (m_effect != null)
		{
			m_effect.Delete();
			m_effect = null;
		}
	}
	#region 数据
	/// <summary>
	/// Because this is static, the last placed gem's level outlives the window; reset and close set
	/// it back to 0.
	/// </summary>
	public static int m_currentLevel = 0;
	private static List<CompoundData> m_CompoundDataList = new List<CompoundData>();
	
	/// <summary>
	/// Rebuilds the static list: it skips to the keyword and reads the row count, then reads each
	/// row's level, success rate and gold, a cost value that is read and dropped, and the name. Any
	/// failed read returns false and keeps the rows read so far.
	/// </summary>
	public static bool LoadCompound()
	{
		m_CompoundDataList = new List<CompoundData>();
		string path = "otherdata/attrres/item/hecheng_baoshi";
		IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(path, false);
		if (csvFile == null)
		{
			return false;
		}
		if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}
		
		int rowCount = 0;
		if (!csvFile.TextGetInt(out rowCount, IcCSVFile.NEXTLINE))
		{
			return false;
		}
		int i = 0;
		for (i = 0; i < rowCount; i++)
		{
			CompoundData cpData = new CompoundData();
			cpData.m_num = i;
			if(!csvFile.TextGetInt(out cpData.m_level, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if(!csvFile.TextGetInt(out cpData.m_successRate, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if(!csvFile.TextGetInt(out cpData.m_gold, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			int iCost = 0;
			if(!csvFile.TextGetInt(out iCost, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if(!csvFile.TextGetString(out cpData.m_name, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			
			m_CompoundDataList.Add(cpData);
			csvFile.NextLine();
		}
		return i == rowCount;
	}

	private void GetCompoundData(int level)
	{
		// Rows are picked by position, not by search: level 20 gives row 20 / 10 - 1 = 1. Levels
		// above the last row's level leave the labels unchanged.
		if(level >= 1 && level <= m_CompoundDataList[m_CompoundDataList.Count - 1].m_level)	//剪枝 没必要遍历
		{	
			m_moneynum = m_CompoundDataList[level / 10 - 1].m_gold;
			m_uiLabel [0].text = m_moneynum.ToString();
			m_uiLabel [1].text = string.Format("{0}：{1}%", Language.Get("SuccessRate"), m_CompoundDataList[level / 10 - 1].m_successRate);
		}
	}

	#endregion
	/// <summary>
	/// 按钮
	/// </summary>
	public enum Button
	{
		/// <summary>
		/// The order must match m_Button, because each listener reports its array index, and that
		/// index is read as this value; Welfare_MAX sets the array size.
		/// </summary>
		Welfare_Pebble1 , 	//升转宝石1
		Welfare_Pebble2 ,	//升转宝石2
		Welfare_Pebble3 ,	//升转宝石3
		Welfare_Hechen ,	//合成
		Welfare_ChongZhi , 	//重置
		Welfare_off,		//关闭
		Welfare_MAX
	}
}
