/*
 * Fills one row of a charge shop list from a single stVipChargeData record. UpdateInfo picks which
 * labels, sprites and price layout to show from the record's m_iType, then stores the record in
 * m_pCharge. Awake wires two click handlers that read that stored record. The charge click writes
 * the record's m_iPId to KoreaPayId, and the row click passes the record to OnSlotSelected, so
 * both depend on UpdateInfo having run first.
 */
using UnityEngine;

public class IcChongZhiItem : MonoBehaviour 
{
	[SerializeField]	
	private UISprite m_title;
	[SerializeField]	
	private UISprite[] m_chargeRMB0;
	[SerializeField]
	private UILabel m_chargeRMBPrice0;
	[SerializeField]
	private UISprite[] m_chargeRMB1;
	[SerializeField]
	private UILabel m_chargeRMBPrice1;
	[SerializeField]
	private SZUIGridientLabel m_getDiamond;				// 购买获得的钻石数.
	[SerializeField]
	private UILabel m_describe;				// 描述
	[SerializeField]	
	private UILabel m_awardDiamond;			// 赠送的钻石数.
	[SerializeField]
	private UILabel m_tip;				// Tip
	[SerializeField]
	private UISprite m_icon;
	[SerializeField]
	private UISprite m_give;
	[SerializeField]
	private GameObject m_format0;
	[SerializeField]
	private GameObject m_format1;
	[SerializeField]
	private UILabel m_format0Flag;
	[SerializeField]
	private UILabel m_format1Flag;
	
	private string m_rmb0;
	private string m_rmb1;
	
	[SerializeField]
	private UISprite m_diamondR;

	[SerializeField]	
	private GameObject m_chargeButtonGo;
	[SerializeField]
	private UIButton m_chargeButton;
	[SerializeField]				// for Month Package.
	private GameObject m_itemDescribe;				// 点击物品之后显示详细信息，Month Package 不需要.
	
	// data
	private stVipChargeData m_pCharge;

	[SerializeField]
	private GameObject m_placementName;				// 增加 “名称：姓名 充值 数量” “充值：1000------1800” 位置换行
	[SerializeField]
	private SZUIGridientLabel m_placementNameLabel;
	[SerializeField]
	private GameObject m_chargeGemNum;
	[SerializeField]
	private SZUIGridientLabel m_chargeGemUpNum;
	[SerializeField]
	private SZUIGridientLabel m_chargeGemDownNum;

	// Use this for initialization
	void Awake () 
	{
		if(null != m_chargeButtonGo)
		{
			// Assigning with = replaces any onClick handler already set on this listener.
			UIEventListener.Get(m_chargeButtonGo).onClick = OnClickCharge;
		}
		
		if(null != m_itemDescribe)
		{
			UIEventListener.Get(m_itemDescribe).onClick = ClickItemShowDescribe;
		}
		
		m_format0Flag.text = Language.Get("Text_DiamondPriceKO");
		m_format1Flag.text = Language.Get("Text_DiamondPriceKO");
	}

	void OnClickCharge(GameObject go)
	{
		// A month-type row is refused with a message while the role already has VIP month.
		// Otherwise this handler only stores the product id.
		if(m_pCharge.m_iType == (int)eChargeType.VIP_POWER_MONTH && CGameWorld.MainRole().IsVIPMonth())
		{
			IcMessageQueue.PushMessage(Language.Get("Text_AlreadyBuyBaoYueBao"));
			return;
		}
		
		CGameWorld.GetUIDataManager().KoreaPayId = m_pCharge.m_iPId;
	}
	
	// 设置钻石价格
	void SetChargeRMB(float rmb,bool format0 = false)
	{
		// true selects the price0 label and the default false selects price1. Month and growth
		// rows pass true and other rows pass false, matching which format object they activate.
		UILabel uilabel = format0 ? m_chargeRMBPrice0 : m_chargeRMBPrice1;
		if (uilabel == null) return;
		uilabel.text = this.GetPriceNum(rmb);
	}

	// 分割价格.
	string GetPriceNum(float price)
	{
		// 总钻石值.
		if(price > 0)
		{
			// The price is truncated before grouping, e.g. 6.99f becomes 6. Zero or negative
			// prices give "0".
			return CRoleDefine.GetNumBySeparator((int)price);		
		}
		return "0";
	}
	
	void UpdateMonthPackage(stVipChargeData pInfo)
	{
		// Month rows hide the diamond sprite and use the single-price layout.
		if (m_diamondR != null) m_diamondR.enabled = false;
		if (m_format0 != null) m_format0.SetActive(true);
		if (m_format1 != null) m_format1.SetActive(false);
		
		if (m_title != null)
		{
			m_title.spriteName = "monthPackage";
		}
		
		this.SetChargeRMB(pInfo.m_iPrice,true);
		
		if (m_tip != null)
		{	
			m_tip.text = Language.Get("MonthPackageTip");
		}
		if (m_chargeButton != null)
		{
			// The button is disabled for as long as IsVIPMonth is true, matching the guard in
			// OnClickCharge.
			m_chargeButton.isEnabled = !CGameWorld.MainRole().IsVIPMonth();
		}
	}
	
	void UpdateGrownthPlan(stVipChargeData pInfo)
	{
		// Same layout as the month package, but the title, diamond sprite and button state are
		// left to the caller.
		if (m_format0 != null) m_format0.SetActive(true);
		if (m_format1 != null) m_format1.SetActive(false);
		
		this.SetChargeRMB(pInfo.m_iPrice,true);
		
		if (m_tip != null)
		{
			m_tip.text = Language.Get("GrowthPlanTip");
		}
	}
	
	// UpdateInfo
	public void UpdateInfo(stVipChargeData pInfo)
	{
		// A null record returns before m_pCharge is assigned, so the previously stored record
		// stays.
		if(pInfo == null)
		{
			return ;
		}
		
		// 获得的钻石数目或者 物品名称
		if(pInfo.m_iType == (int)eChargeType.VIP_POWER || pInfo.m_iType == (int)eChargeType.VIP_POWER_MONTH)
		{
			// describe
			if(null != m_describe)
			{
				m_describe.text = pInfo.m_describe;
			}
			
			// icon & 钻石数目
			if(null != m_icon)
			{
				// The sprite name comes from the product id minus one, e.g. m_iPId 3 gives
				// "diamond_2".
				m_icon.spriteName = string.Format("diamond_{0}",pInfo.m_iPId-1);
				m_icon.MakePixelPerfect();
			}			
			
			// Passing true lets only VIP_POWER rows get the split gem-number layout. Month rows
			// fall back to the name line.
			IsPlacementOrChargeGemNum(true,pInfo);
			
			if (null != m_getDiamond)
			{
				m_getDiamond.text = pInfo.m_strPName;
				m_getDiamond.MakePixelPerfect();					
			}
		}
		else if(pInfo.m_iType == (int)eChargeType.VIP_POWER_ITEM)
		{
			// 读取 物品类型的购买 
			CIsItem item = CGameWorld.GetItemManager().Search(pInfo.m_libaoID);
			// When the item is not found, the description, icon and name are left untouched, but
			// the bonus and price sections below still run.
			if(null != item)
			{
				// describe
				if(null != m_describe)
				{
					m_describe.text = string.Empty;
				}	
				
				// icon
				if(null != m_icon)
				{
					m_icon.spriteName = item.GetDisplayPic();				
					m_icon.MakePixelPerfect();
				}
				
				IsPlacementOrChargeGemNum(false,pInfo);
				
				if (null != m_getDiamond)
				{
					m_getDiamond.text = pInfo.m_strPName;
					m_getDiamond.MakePixelPerfect();					
				}
			}
		}
		
		// 赠送钻石数目 或者获得的物品数目.
		// 在充值中 根据是否是首次充值判断文字是“赠送”还是“奖励” Icon“song，award”.
		bool bFirstCharge = CGameWorld.MainRole().IsFirstCharge(pInfo.m_iPId);
		
		if(m_give != null)
		{
			// if first give diamonds count > add charge give count , else static give count.
			int iGive = bFirstCharge ? (pInfo.m_iFirst - pInfo.m_iBase) : (pInfo.m_iDiamond - pInfo.m_iBase);
			if(iGive > 0)
			{
				m_give.spriteName = bFirstCharge ? "award" : "song";
				m_give.MakePixelPerfect();
				
				if(null != m_awardDiamond)
				{
					m_awardDiamond.text = string.Format(Language.Get("FormatDiamond"),iGive);
				}
			}
			else
			{
				// A zero or negative bonus hides the sprite and label by disabling them.
				m_give.enabled = false;
				
				if(null != m_awardDiamond)
				{
					m_awardDiamond.enabled = false;
				}
			}
		}
		
		// 保存 充值信息
		m_pCharge = pInfo;
		
		// 根据不同的窗口显示不同图片与钻石数量显示方式.
		if(pInfo.m_iType == (int)eChargeType.VIP_POWER_MONTH)		// Month package.
		{
			this.UpdateMonthPackage(pInfo);
		}
		else if(pInfo.m_iType == (int)eChargeType.GROWTH_PLAN)		// 成长计划.
		{
			this.UpdateGrownthPlan(pInfo);
			// 充值按钮
			if(null != m_chargeButton)
			{
				// A growth plan can be bought only while IsFirstCharge is still true for this id.
				m_chargeButton.isEnabled = bFirstCharge;				// it must buy first.
			}
		}
		else
		{
			// Every remaining type uses the second layout with its price in m_chargeRMBPrice1.
			if(null != m_format0)
			{
				m_format0.SetActive(false);
			}
			
			if(null != m_format1)
			{
				m_format1.SetActive(true);
			}
			
			this.SetChargeRMB(pInfo.m_iPrice);		
		}
	}

	// 检查是否是充值钻石字符
	void IsPlacementOrChargeGemNum(bool m_bChargeGemNum, stVipChargeData m_Info)
	{
		if (m_Info == null)
			return;
		// The split display needs both the caller's flag and the VIP_POWER type. Otherwise the
		// name line shows m_strPName and the gem-number block is hidden.
		bool bChongzhiDiamond = m_bChargeGemNum && m_Info.m_iType == (int)eChargeType.VIP_POWER;
		if (null != m_placementName)
		{
			m_placementName.SetActive(!bChongzhiDiamond);
			if (null != m_placementNameLabel)
			{
				m_placementNameLabel.text = bChongzhiDiamond ? string.Empty : m_Info.m_strPName;
			}
		}
		if (null != m_chargeGemNum)
		{
			m_chargeGemNum.SetActive(bChongzhiDiamond);
			if (null != m_chargeGemUpNum)
			{
				m_chargeGemUpNum.text = bChongzhiDiamond ? string.Format(Language.Get("Text_ChongZhiGem"),m_Info.m_iBase) : string.Empty;
			}
			if (null != m_chargeGemDownNum)
			{
				// 赠送钻石数量
				int iGive = (m_Info.m_iDiamond - m_Info.m_iBase);
				if (iGive > 0)
				{
					m_chargeGemDownNum.text = bChongzhiDiamond ? string.Format(Language.Get("Text_ChongZhiZengSongJiangLi"),iGive) : string.Empty;
				}
				else
				{
					m_chargeGemDownNum.enabled = false;
					// With the bonus line hidden, the upper number label is lowered by 13 local
					// units.
					m_chargeGemUpNum.cachedTransform.localPosition = new Vector3(m_chargeGemUpNum.cachedTransform.localPosition.x,m_chargeGemUpNum.cachedTransform.localPosition.y - 13,m_chargeGemUpNum.cachedTransform.localPosition.z);
				}
			}
		}
	}
	
	// 点击Item显示描述
	void ClickItemShowDescribe(GameObject go)
	{
		// Clicks are ignored while CGameWorld.CanClick is false. Otherwise this row's GameObject
		// and stored record go to any registered listener.
		if(!CGameWorld.CanClick) return ;
		
		if(IcCommonUIManager.Instance.OnSlotSelected != null)
		{
			IcCommonUIManager.Instance.OnSlotSelected(this.gameObject,m_pCharge);
		}
	}
}
