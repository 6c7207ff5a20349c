/*
 * Shows one collect-and-exchange entry: up to four required items with owned/needed counts, the
 * item given in exchange, and an exchange button. SetInfo stores the entry, caches the atlas, sets
 * the button's look and collider from IsReachCondition, and rebuilds the slots. A click re-checks
 * the condition against the main role's pack and sends the entry's iIndex in a request packet.
 * Start subscribes the click handler and OnDestroy removes it.
 */
using UnityEngine;

public class IcOpActivityCollectingItem : MonoBehaviour {
	
	[SerializeField]
	private UIAtlas m_opActivityUI;
	[SerializeField] 
	private GameObject m_exchangeButton;
	[SerializeField] 
	private GameObject m_slotParent;
	[SerializeField] 
	private GameObject m_slotPrefab;
	
	/// <summary>
	/// Current exchange entry; while it is null, clicks do nothing and IsReachCondition returns
	/// false.
	/// </summary>
	private stCollExchangeInfo m_colInfo;
	
	private void CacheAtlas()
	{
		if(m_opActivityUI != null)
			CGameWorld.GetUIDataManager().SetAtlas(m_opActivityUI);
	}
	
	
	/// <summary>
	/// Write-only switch for the exchange button's BoxCollider, which NGUI needs for the button to
	/// receive clicks.
	/// </summary>
	bool ExchangeCollider
	{
		set
		{
			if(m_exchangeButton != null)
				m_exchangeButton.GetComponent<BoxCollider>().enabled = value;
		}
	}
	
	
	// Use this for initialization
	void Start () 
	{
		InitButtons();
	}
	
	void OnDestroy()
	{
		if(m_exchangeButton != null)
			UIEventListener.Get(m_exchangeButton).onClick -= TriggerExchangeButton;
	}
	
	private void InitButtons()
	{
		if(m_exchangeButton != null)
			UIEventListener.Get(m_exchangeButton).onClick += TriggerExchangeButton;
	}
	
	private void TriggerExchangeButton(GameObject go)
	{
		if(m_colInfo == null)
			return;
		
		// Checked again at click time because pack counts can change after SetInfo set the
		// collider.
		if(!IsReachCondition())
		{
			IcMessageQueue.PushMessage( Language.Get("TextCanNotExchange") );
			return;
		}
		
		CNet mapnet = CGameWorld.GetApp().MapNet;
		if (null != mapnet)
		{
			CG_CmdPacket packet = mapnet.BeginWrite();
			packet.WriteShort((int)HeadCommand.INFO_CMD);
			packet.WriteByte((int)InfoCommand.INFO_REQ_CONEXCHANGE);
			packet.WriteInt(m_colInfo.iIndex);
			mapnet.Send(packet);
		}
	}
	
	/// <summary>
	/// Met when the pack holds at least the needed count of every non-empty entry; entries with
	/// item id 0 are skipped, so an entry whose four ids are all 0 counts as met.
	/// </summary>
	private bool IsReachCondition()
	{
		if(m_colInfo == null)
			return false;
		for(int j = 0, max = 4; j < max;j++)
		{
			stItemInfo iteminfo = m_colInfo.itemInfos[j];
			int itemid = iteminfo.m_iItemId;
			int iteminum = iteminfo.m_iItemNum;
			if(itemid == 0)
				continue;
			int curitemnum = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(itemid);
			if(curitemnum < iteminum)
				return false;
		}
		return true;
	}
	
	public void SetInfo(stCollExchangeInfo pInfo)
	{
		CacheAtlas();
		m_colInfo = pInfo;
		// Runs before the null check, so a null pInfo still sets the button's look and collider;
		// IsReachCondition then treats a null m_colInfo as not met.
		SetColliderAtlas();
		
		if(pInfo == null) return;
		if(m_slotParent == null || m_slotPrefab == null || m_exchangeButton == null)
			return;
		CUtil.DeleteAllChildren(m_slotParent);
		// Counts only the slots actually shown, so skipped ids leave no gaps; slots run leftward
		// 110 apart, e.g. the second shown item sits at x -110.
		int index = -1;
		for(int j = 0, max = 4; j < max;j++)
		{
			stItemInfo iteminfo = m_colInfo.itemInfos[j];
			int itemid = iteminfo.m_iItemId;
			int iteminum = iteminfo.m_iItemNum;
			if(itemid == 0)
				continue;
			CIsItem item = CGameWorld.GetItemManager().Search(itemid);
			if(item == null)
				continue;
			
			index++;
			GameObject templeslot = CUtil.AddChild(m_slotParent, m_slotPrefab,false);
			if(templeslot != null)
			{
				templeslot.transform.localPosition = new Vector3(-index * 110, 0, 0);
				IcSlot slotcontrol = templeslot.GetComponent<IcSlot>();
				if(slotcontrol != null)
				{
					slotcontrol.ServedObj = item;
					int curitemnum = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(itemid);
					// NGUI colour tags colour the count green when owned meets needed and red
					// otherwise, e.g. 3 owned of 5 shows a red 3/5.
					string color = curitemnum >= iteminum ? "[00ff00]" : "[ff0000]";
					slotcontrol.NumStr = string.Format("{0}{1}/{2}", color, curitemnum, iteminum);
				}
			}
		}
		
		int exitemid = m_colInfo.iGiveItemId;
		CIsItem exitem = CGameWorld.GetItemManager().Search(exitemid);
		if(exitem != null)
		{
			// The given item's slot is parented to the exchange button itself, just offset from
			// its centre.
			GameObject exslot = CUtil.AddChild(m_exchangeButton, m_slotPrefab, false);
			if(exslot != null)
			{
				exslot.transform.localPosition = new Vector3(-3, 3, 0);
				IcSlot slotcontrol = exslot.GetComponent<IcSlot>();
				if(slotcontrol != null)
				{
					slotcontrol.ServedObj = exitem;
				}
			}
		}
	}
	
	private void SetColliderAtlas()
	{
		if(m_exchangeButton == null)
			return;
		
		
		if(!IsReachCondition())
		{
			// Unmet condition passes true to SetSpritesAtlas and disables the collider; a met one
			// passes false and enables it.
			CGameWorld.GetUIDataManager().SetSpritesAtlas(m_exchangeButton, true);
			ExchangeCollider = false;
		}
		else
		{
			CGameWorld.GetUIDataManager().SetSpritesAtlas(m_exchangeButton, false);
			ExchangeCollider = true;
		}
	}
}
