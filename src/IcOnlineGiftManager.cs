/*
 * Builds and refreshes the online gift list panel. UpdateOnlineGifts clears the root and creates
 * one IcOnlineGiftItem per gift the item manager reports, placing each by index. It keeps the rows
 * hidden until the UIGrid is enabled. Start registers this manager with IcCommonUIManager and
 * starts a once-per-second LoopRefresh, which updates the remaining-time label and re-checks the
 * current pack's row. OnDestroy cancels the repeat and unregisters.
 */
using UnityEngine;

public class IcOnlineGiftManager : MonoBehaviour {
	
	//在线礼包根节点  根节点下有IcOnlineGiftItem组件
	[SerializeField]  GameObject m_onlineGifts;
	//在线礼包模板   模板上有IcOnlineGiftItem组件
	[SerializeField]  GameObject m_onlineGiftTemplate;

	/// <summary>
	/// Indexed by gift index; it is null until UpdateOnlineGifts builds it, and ClearOnlineGifts
	/// resets it to null.
	/// </summary>
	IcOnlineGiftItem[] m_onlineGiftList;
	[SerializeField]  UILabel m_remainTime;

	// Use this for initialization
	void Start () 
	{
		IcCommonUIManager.Instance.onlineGiftManage = this;
		InvokeRepeating("LoopRefresh", 0.0f, 1.0f);
		UpdateOnlineGifts();
	}
	
	public void OnDestroy()
	{
		CancelInvoke("LoopRefresh");
		IcCommonUIManager.Instance.onlineGiftManage = null;
	}
	
	public void OnEnable()
	{
	}
	
	/// <summary>
	/// Returns onlineGiftIndex once that pack's needed online time has elapsed, else -1, which
	/// UpdateOnlineGifts turns into 0.
	/// </summary>
	int GetCurrentOnlineGift()
	{
		int index = IcOpActivityData.onlineGiftIndex;
		stOnlineGift pkg = CGameWorld.GetItemManager().GetOnlineGift(index);
		if (null != pkg)
		{
			int iOnlineTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
			//如果在线时间已满足
			if (iOnlineTime >= pkg.iNeedTime)
			{
				return index;
			}
		}
		return -1;
		
	}
	
	//根据数据ItemManager生成和初始化在线礼包
	public void UpdateOnlineGifts()
	{
		ClearOnlineGifts();
		if (null == m_onlineGiftTemplate || null == m_onlineGifts)
		{
			return;
		}
		//初始化在线礼包列表
		CItemManager itemManager = CGameWorld.GetItemManager();
		int iCount = itemManager.GetOnlineGiftCount();
		m_onlineGiftList = new IcOnlineGiftItem[iCount];
		
		int iCurIndex = GetCurrentOnlineGift();
		if (-1 == iCurIndex)
			iCurIndex = 0;
		
		bool isCur = false;
		
		// The claimable pack is built first, then the loop jumps back to 0 and fills the rest in
		// order, skipping the slot already filled. With iCount 0 there is nothing to build.
		if (0 == iCount)
		{
			return;
		}
		// E.g. iCount 4 with index 2 claimable: builds 2, jumps to 0, builds 0 and 1, finds 2
		// filled and skips it (continue goes straight to the while test), then builds 3.
		do
		{
			if (m_onlineGiftList[iCurIndex] != null)
			{
				++iCurIndex;
				continue;
			}
			GameObject item = NGUITools.AddChild(m_onlineGifts, m_onlineGiftTemplate);
			// Rows sit 178 units apart going down by gift index, so build order does not change
			// their positions.
			item.transform.localPosition = new Vector3(0 , - 178 * iCurIndex , 0);
			
			IcOnlineGiftItem onlineGiftItem = item.GetComponent<IcOnlineGiftItem>();
			if (onlineGiftItem == null)
			{
				IcLog.LogError("IcOnlineGiftItem component can not be found in the template.", null);
				return;
			}
			//更新在线礼包列表
			onlineGiftItem.UpdateData(iCurIndex);
			
			// Hidden while being built.
			item.SetActive(false);
			
			m_onlineGiftList[iCurIndex] = onlineGiftItem;
			
			//找到第一个可领取的奖励对应的索引
			if (!isCur)
			{
				if (iCurIndex > 0)
					iCurIndex = 0;
				else
					iCurIndex = iCurIndex + 1;
				isCur = true;
			}
			else
			{
				++iCurIndex;	
			}
			
		}while (iCurIndex < iCount);
		
		UIGrid grid = m_onlineGifts.GetComponent<UIGrid>();
		if (null != grid)
		{
			grid.enabled = true;
		}
		
		//整理完位置后再显示
		for (int i = 0;i < m_onlineGiftList.Length;i++)
		{
			m_onlineGiftList[i].gameObject.SetActive(true);
		}
		
		
		
	}
	
	/// <summary>
	/// Indices outside the built list are ignored, as are all calls while the list is null.
	/// </summary>
	public void UpdateOnlineGift(int index)
	{
		if (null != m_onlineGiftList)
		{
			if (index >= 0 && index < m_onlineGiftList.Length)
			{
				m_onlineGiftList[index].UpdateOnReceive();
			}
		}
	}
	
	//删除所有在线礼包项
	void ClearOnlineGifts()
	{
		CUtil.DeleteAllChildren(m_onlineGifts.gameObject);
		
		m_onlineGiftList = null;
	}
	
	/// <summary>
	/// The label falls back to 00:00:00 when there is no current pack or its time is already met;
	/// e.g. iNeedTime 600 with 250 seconds online gives 350 seconds, formatted by GetFromTimeNum.
	/// </summary>
	public void LoopRefresh()
	{
		if (null == m_remainTime)
		{
			return ;
		}
	
		string sTime = null;
		stOnlineGift pkg = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
		sTime = string.Format (Language.Get("Format_RemainTime"), "00:00:00");
		if (null != pkg)
		{
			//累计在线时间
			int iOnlineTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
			// Clamping keeps a server time earlier than onlineGiftGetTime from pushing the
			// remaining time above iNeedTime.
			iOnlineTime = Mathf.Max(0, iOnlineTime);
			//还要在线多少时间
			int iRemainTime = pkg.iNeedTime - iOnlineTime;
			iRemainTime = Mathf.Max(0, iRemainTime);
			if (iRemainTime > 0)
			{
				string sRTime = CUtil.GetFromTimeNum(iRemainTime, false);
				sTime = string.Format(Language.Get("Format_RemainTime"), sRTime);
				
			}
			// The current pack's claim button is enabled once its countdown runs out.
			UpdateOnlineGift(IcOpActivityData.onlineGiftIndex);
		}
		m_remainTime.text = sTime;
	}
}
