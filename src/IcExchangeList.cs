/*
 * Shows one exchange entry: up to four material slots joined by separators, the item the exchange
 * yields, and a button that asks the map server to do the exchange. Valuation fills the entry from
 * ExchangeData. On the first call it creates the slots and wires the button; later calls reuse
 * them. It also keeps isDuihuan, which is false once any shown material falls short. Clicking the
 * button checks backpack space and isDuihuan before Exchange sends the request. The index that
 * request carries is the num given to the first Valuation call.
 */
using UnityEngine;

public class IcExchangeList : MonoBehaviour {
    public const int	MAX_EXCHANGE_NUM			= 4;

	private const int	DEPTHS_NUMBER				= 2;
	
	// 窗口中GameObject控件列表
	[SerializeField]
	private UIGrid m_grid;
	/// <summary>
	/// Index 0 is the separator that is cloned under each material slot; index 1 is moved in
	/// Valuation to suit how many materials were found.
	/// </summary>
	[SerializeField]
	private GameObject[]	m_Obj	= new GameObject[DEPTHS_NUMBER];
	
	
	// 物品显示区域
	[SerializeField]
	private Transform		m_IconPa;
	private IcSlot[]		m_slot	= new IcSlot[MAX_EXCHANGE_NUM];

	
	//按钮
	[SerializeField]
	private GameObject		m_boxbutton;
	
	
	//兑换项
	private GameObject[]	m_AddSpr = new GameObject[MAX_EXCHANGE_NUM];
	
	//兑换物品
	private IcSlot			m_ItemSlot;
	
	private CIsItem			m_pItem;
	private CIsObject		m_pObj;
	
	//看是否二次创建按钮
	private bool			isOpen	=	false;
	
	//判断是否可以兑换;
	private bool			isDuihuan	=	true;
	
	//永久兑换物品
	[SerializeField]
	private GameObject		m_yongjiu;
	
	//每条长短
	private int[] m_gridWidths = { 200, 150, 100 };
	
	//获得时候排版
	private Vector3 m_GetAwardVes = new Vector3(95, 0,0);
	
	void Start () {
		m_boxbutton.transform.FindChild("label").GetComponent<UILabel>().text =  Language.Get("TextExchange");
		transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("Tips_ExchangeForever");
	}

	// 估值
	public void Valuation(ExchangeData data,int num)
	{
		isDuihuan	=	true;
		int foundCount = 0;
		// The listener is added only once, so every click reports the num of the first call, even
		// if later calls pass another index.
		if(!isOpen)
		{
			UIEventListener.Get(m_boxbutton, num).onClickIndex += onClickBox;
			isOpen	=	true;
		}
		if(data.m_bForever==1)
			m_yongjiu.SetActive(true);
		else
			m_yongjiu.SetActive(false);
		#region 兑换项
		for(int i=0;i<MAX_EXCHANGE_NUM;++i)
		{
			// Each slot is created from the item slot prefab under the grid the first time it is
			// needed. Its separator clone starts at x=50; the loop after layout moves it.
			if(m_slot[i]==null )
			{
				GameObject pr = AddIcon(m_grid.transform, IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab"));
				m_slot[i]=pr.GetComponent<IcSlot>();
				m_AddSpr[i] = CUtil.AddChild(m_slot[i].gameObject,m_Obj[0],false);
				m_AddSpr[i].transform.localPosition = new Vector3(50, 0, 0);
			}
			m_slot[i].gameObject.SetActive(true);
			m_AddSpr[i].gameObject.SetActive(true);
			
			
			m_pItem = CGameWorld.GetItemManager().Search(data.m_iMaterialTiemID[i]);
			// When a material id has no item, its slot is hidden along with the separator of the
			// slot before it, so no separator points at a gap. Missing materials do not touch
			// isDuihuan.
			if(m_pItem==null)
			{
				m_slot[i].gameObject.SetActive(false);
				if(i>=1)
					m_AddSpr[i-1].gameObject.SetActive(false);

				continue;
			}
			
			else
				foundCount++;
			// The fourth slot is the last one, so its separator always stays hidden.
			if(i==3) m_AddSpr[i].gameObject.SetActive(false);
			m_pObj = new CIsObject();
			if(m_pObj.BCreateCIsObject(m_pItem, 1))
			{
				m_slot[i].ServedObj = m_pObj;
				m_slot[i].Name = m_pObj.QualityName;
				m_slot[i].SetNameLabelLockWidth(120, 2);
			}
			// The check is ANDed across materials: once one SetTrace returns false, isDuihuan
			// stays false for the rest of the call.
			bool	isOk	= m_slot[i].SetTrace(data.m_iMaterialNum[i],true);
			if(isDuihuan==true)
				isDuihuan	=	isOk;
		}
		#endregion
		#region 排版
		// m_Obj[1] sits at x=0 for one material and x=48 for two. Every other count, including
		// zero, uses x=95 from m_GetAwardVes.
		if(foundCount==1)
		{
			m_Obj[1].transform.localPosition =  new Vector3(0,0,0);
		}
		else if(foundCount==2)
		{
			
			m_Obj[1].transform.localPosition =  new Vector3(48,0,0);
		}
		else
		{
			m_Obj[1].transform.localPosition =  m_GetAwardVes;
		}
		// After subtracting 2, foundCount indexes m_gridWidths: 3 items → 150, 4 items → 100; with 2
		// or fewer the cell width is left as is and separators sit at 100.
		foundCount = foundCount-2;
		// Separator x is half the chosen cell width. Three materials give a width of 150 and x=75;
		// four give 100 and x=50.
		int offect = 100;
		if(foundCount>0)
		{
			m_grid.cellWidth	=	m_gridWidths[foundCount];
			offect = m_gridWidths[foundCount]/2;
		}
		#endregion
		for(int i=0;i<m_AddSpr.Length;++i )
		{
			m_AddSpr[i].transform.localPosition=new Vector3(offect ,0 , 0);
		}
		
		// 让GameObject控件排成行或列
		m_grid.enabled = true;
		
		#region 获得兑换物品
		// The yielded item's slot is created once under m_IconPa. If data.m_iTiemID has no item,
		// the slot is hidden and the method ends early.
		if(m_ItemSlot==null)
			{
				GameObject pr = AddIcon(m_IconPa, IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab"));
				m_ItemSlot=pr.GetComponent<IcSlot>();
			}
			m_ItemSlot.gameObject.SetActive(true);
			m_pItem = CGameWorld.GetItemManager().Search(data.m_iTiemID);
			if(m_pItem==null)
			{
				m_ItemSlot.gameObject.SetActive(false);
				return;
			}
			m_pObj = new CIsObject();
			if(m_pObj.BCreateCIsObject(m_pItem, 1))
			{
				m_ItemSlot.ServedObj = m_pObj;
				m_ItemSlot.Name = m_pObj.QualityName;
			}
			m_ItemSlot.Num = data.m_iTiemNum;
			m_ItemSlot.SetNameLabelLockWidth(120, 2);
		#endregion
	}
	// 点击兑换按钮
	private void onClickBox(GameObject go,int iIndex){
		
		// The exchange needs at least one empty backpack cell; otherwise a message is queued and
		// nothing is sent.
		if(CGameWorld.MainRole().GetBackPack().GetEmptyItemCount()<1)
		{
			IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
			return;
		}
		if(!isDuihuan)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_MaterialNotEnough"));
			return;
		}
		Exchange(iIndex);
	}
	//兑换
	private void Exchange(int iIndex)
	{
		CNet pNet	=	CGameWorld.GetApp().MapNet;
		// If BeginWrite returns null nothing is sent. The packet holds the item command, the
		// CMD_ITEM_JIZI sub-command and the entry index as one byte. The wait state starts only
		// when Send returns true.
		CG_CmdPacket pErr = pNet.BeginWrite();
		if( pErr != null)
		{
			pErr.WriteShort(CmdDefine.c2r_do_item);
			pErr.WriteByte(CmdDefine.CMD_ITEM_JIZI);
			pErr.WriteByte((byte)iIndex);					
			if( true == pNet.Send(pErr) )
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare);
			}
		}
	}
	
	/// <summary>
	/// The clone is parented, then given unit scale and a zero local position so it sits at the
	/// parent's origin.
	/// </summary>
	private GameObject AddIcon(Transform paren, GameObject obj)
	{
		GameObject icon = Instantiate(obj);
		icon.transform.parent = paren.transform;
		icon.transform.localScale = Vector3.one;
		icon.transform.localPosition = Vector3.zero;
		return icon;
	}
}
