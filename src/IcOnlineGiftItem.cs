/*
 * Drives one row of the online gift list: it shows how many minutes of online time a pack needs,
 * lays out up to three reward slots, and handles the claim button. UpdateData fills the row for a
 * pack index and then calls CheckAwardOK. CheckAwardOK compares that index with
 * IcOpActivityData.onlineGiftIndex and the elapsed server time to choose the claimed, claimable or
 * locked state. A click runs the same index and time checks plus a bag-space check before
 * SendGetAward writes the claim packet and starts a wait. UpdateOnReceive re-runs CheckAwardOK
 * when the reply arrives.
 */
using UnityEngine;

public class IcOnlineGiftItem : MonoBehaviour {
	
	[SerializeField]
	UISprite m_minute0; //在线礼包分钟数的前一分钟的Sprite
	[SerializeField]
	UISprite m_minute1; //在线礼包分钟数的后一分钟的Sprite
	[SerializeField]
	UISprite m_giftPkg; //礼物包Sprite
	[SerializeField]
	GameObject m_buttonGo; //按钮的GameObj
	[SerializeField]
	UIButton m_button; //按钮
	[SerializeField]
	GameObject m_templateSlot; //奖励物品的模板
	[SerializeField]
	GameObject m_items; //容纳奖励物品模板
	[SerializeField]
	UISprite m_finish; //领取完成
	
	/// <summary>
	/// Pack index this row shows; UpdateData sets it, and both the click handler and CheckAwardOK
	/// compare it against IcOpActivityData.onlineGiftIndex.
	/// </summary>
	public int giftIndex { get; set; }
	
	void Awake()
	{
		if (m_buttonGo != null)
		{
			// Plain assignment replaces any click handler already on this listener instead of
			// adding to it.
			UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
		}
	}
	
	void OnClickGetAward (GameObject go)
	{
		//如果当前可领取的未领取包的索引大于item对应的索引，表示item的对应礼包时序不对，送提示信息
		if (IcOpActivityData.onlineGiftIndex != giftIndex)
		{	
			IcMessageQueue.PushMessage(Language.Get("OnlineGift_Sequence"));
			return;
		}
		
		stOnlineGift pkg = CGameWorld.GetItemManager().GetOnlineGift(giftIndex);
		if (null != pkg)
		{
			// Elapsed seconds on the server clock; e.g. serverTime 1300 and onlineGiftGetTime 1000
			// give 300, which passes a pack whose iNeedTime is 300.
			int iOnlineTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
			//如果在线时间不够
			if (iOnlineTime < pkg.iNeedTime)
			{
				IcMessageQueue.PushMessage(Language.Get("OnlineGift_TimeLimit"));
				return;
			}
			// Free bag slots needed come from GetItemTypeCount(-1); if the bag has fewer empty
			// slots, the full-bag text effect is shown and no packet is sent.
			int iNeedSpace = pkg.GetItemTypeCount(-1);
			if (CGameWorld.MainRole().GetEmptyItemCount() < iNeedSpace)
			{
				if (IcCommonUIManager.Instance.TextEffectUIManage != null)
				{
					IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
						Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag)
						, "opActivity",EMaterialDefault.EMD_LIFESKILL);
				}
				return ;
			}
			else
			{
				SendGetAward();
			}
			
		}
		
	}
	
	void SendGetAward()
	{
		CNet net = CGameWorld.GetApp().MapNet;
		if (null != net)
		{
			CG_CmdPacket pkg = net.BeginWrite();
			if (null != pkg)
			{
				pkg.WriteShort((int)HeadCommand.INFO_CMD);
				pkg.WriteByte((int)InfoCommand.INFO_ACK_ONLINE_GIFT);
			}
			// WaitStart runs only when Send reports success, so a failed send leaves no pending
			// online gift wait.
			if (net.Send(pkg))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeOnlineGift,null);		
			}
		}
	}

	//领取成功的回包和失败的回包都会调用
	public void UpdateOnReceive()
	{
		CheckAwardOK(giftIndex);
	}
	
	/// <summary>
	/// Lays digits out rightward from m_minute0's position: the second digit sits 30 right of it,
	/// the icon a further 25 if there are two digits, then 10 more. E.g. 15 minutes shows vip_1 and
	/// vip_5 with the icon at +65; 5 minutes shows vip_5 alone with the icon at +40.
	/// </summary>
	void SetMinute(int minute)
	{
		//设置分钟数，分钟数小于10时，会占用一个数字的宽度
		Vector3 pos = Vector3.zero;
		if (m_minute0 != null)
		{
			m_minute0.spriteName = string.Format("vip_{0}", (minute > 9) ? (minute / 10) : minute);
			pos = m_minute0.cachedTransform.localPosition;
			pos.x += 30.0f;
		}
		if (m_minute1 != null)
		{
			if (minute > 9)
			{
				m_minute1.cachedTransform.localPosition = pos;
				m_minute1.enabled = true;
				m_minute1.spriteName = string.Format("vip_{0}", minute % 10);
				pos.x += 25.0f;
			}
			else
			{
				m_minute1.enabled = false;
			}
		}
		pos.x += 10.0f;
		if (m_giftPkg != null)
		{
			m_giftPkg.cachedTransform.localPosition = pos;
		}
	}

	//更新领取数据的领取状态
	//index可能是0,1,2,3....
	public void UpdateData(int index)
	{
		giftIndex = index;
		
		stOnlineGift pkg = CGameWorld.GetItemManager().GetOnlineGift(index);
		if (null != pkg)
		{
			int iCurType = 0;
			int iCurNum = 0;
			int iCurCount = 0;
			GameObject go = null;
			IcSlot slot = null;
			CUtil.DeleteAllChildren(m_items);
			
			//设置分钟数
			int iMinute = pkg.iNeedTime / 60;
			SetMinute(iMinute);
			
			//设置奖励物品
			for (int j = 0; j < 3; ++j)
			{
				iCurType = pkg.iAwardId[j];
				iCurNum = pkg.iAwardNum[j];
				
				// 初始化物品
				if (null == go || go.activeSelf)
				{
					go = CUtil.AddChild(m_items, m_templateSlot, false);
					if (null != go)
					{
						go.transform.localPosition = new Vector3(100 +  iCurCount * 120, -78f, 0.0f);
						slot = go.GetComponent<IcSlot>();
					}
				}
				
				slot.SetFont(20.0f, UILabel.Effect.Outline);
				if (slot.SetAwardSlot((EAwardType)iCurType, iCurNum, true))
				{
					go.SetActive(true);
					++iCurCount;
				}
				else
				{
					go.SetActive(false);
				}
			}
			
			CheckAwardOK(index);
			
		}
	}
	
	/// <summary>
	/// Indices below onlineGiftIndex count as claimed: the button is hidden and the finish mark
	/// shown. Any other index shows the button, enabled only for the current index once its needed
	/// time has passed; later indices stay visible but disabled.
	/// </summary>
	void CheckAwardOK(int index)
	{
		//已领取
		if (index < IcOpActivityData.onlineGiftIndex)
		{
			if (m_buttonGo != null)
			{
				m_buttonGo.SetActive(false);
			}
			if (m_finish != null)
			{
				m_finish.enabled = true;
			}
			return;
		}
		//可领取
		bool bEnable = false;
		if (index == IcOpActivityData.onlineGiftIndex)
		{
			stOnlineGift pkg = CGameWorld.GetItemManager().GetOnlineGift(index);
			if (null != pkg)
			{
				int iOnlineTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
				//如果在线时间已满足
				if (iOnlineTime >= pkg.iNeedTime)
				{
					bEnable = true;
				}
			}
			
		}
		if (m_buttonGo != null)
		{
			m_buttonGo.SetActive(true);
			if (m_button != null)
			{
				m_button.isEnabled = bEnable;
			}
		}
		if (m_finish != null)
		{
			m_finish.enabled = false;
		}
	}
	
}
