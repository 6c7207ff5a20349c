/*
 * Builds the charge panel each time it is enabled: current VIP level digits, progress toward the
 * next level, then the list of charge rows. Rows are cloned from m_chargeTemplate under
 * m_charge_items, filtered by record type, and filled through IcChongZhiItem.UpdateInfo. Start
 * registers the panel on IcCommonUIManager.chongzhiManage and OnDestroy clears it. Unity calls
 * OnEnable before Start on first activation, so the first refresh runs before registration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcChongzhiManager : MonoBehaviour 
{
	[SerializeField]
	private UILabel m_myVip_fillRate;
	[SerializeField]
	private UISlider m_vip_progress;
	[SerializeField]
	private GameObject m_myVip_root;
	[SerializeField]
	private UISprite m_myVip_num0;
	[SerializeField]
	private UISprite m_myVip_num1;
	[SerializeField]
	private UILabel m_toVip_text;
	[SerializeField]
	private Transform m_toVip_root;
	[SerializeField]
	private UISprite m_toVip_num0;
	[SerializeField]
	private UISprite m_toVip_num1;
	[SerializeField]
	private UILabel m_toVip_tip;
	[SerializeField]
	private GameObject m_charge_items;
	[SerializeField]
	private GameObject m_chargeTemplate;

	#region MonoBehaviour functions
	private void Start() 
	{
		IcCommonUIManager.Instance.chongzhiManage = this;
	}
	
	public void OnEnable()
	{
		UpdateCharge();
	}

	public void OnDestroy()
	{
		IcCommonUIManager.Instance.chongzhiManage = null;
	}
	#endregion

	public void UpdateCharge()
	{
		IcPlayer player = CGameWorld.MainRole();
		if (player != null)
		{
			int curVipLv = player.GetVipLv(); 
			SetCurVipLvl(curVipLv);
		}

		UpdateNextLevel();

		// Old rows are cleared before the null check below, so this step needs m_charge_items to
		// be assigned.
		ClearCharge();
		// 确定是否含有充值List.
		if(null == m_charge_items || null == m_chargeTemplate)
		{
			return ;
		}
		
		List<stVipChargeData> sortItems = SortChongZhiItem();
		
		// Type 2 records pass the filter only when showItemInChargeShop is set.
		int showItemType = 9999;
		
		if(IcChargePanelManager.showItemInChargeShop)		// show item. show gem.
		{
			showItemType = 2;
		}

		foreach(stVipChargeData data in sortItems)
		{	
			if(data != null)
			{
				if(data.m_iType == 1				// Gem.
					|| data.m_iType == showItemType	// Item.
					|| data.m_iType == 9)			// Month card.
				{
					// 初始化条目
					GameObject item = NGUITools.AddChild(m_charge_items,m_chargeTemplate);
					IcChongZhiItem animator = item.GetComponent<IcChongZhiItem>();
					if (animator == null)
					{
						IcLog.LogError("IcChongZhiItem component can not be found in the template.");
						// Returning here stops the loop, leaves the rows already added, and skips
						// the grid step.
						return ;
					}
					animator.UpdateInfo(data);
				}
			}
		}
		
		// Update grid.
		UIGrid grid = m_charge_items.GetComponent<UIGrid>();
		if(grid != null)
		{
			grid.enabled = true;
		}
	}
	
	// 充值条目列表.
	List<stVipChargeData> SortChongZhiItem()
	{
		List<stVipChargeData> items = new List<stVipChargeData>();
		return items;
	}

	int SortByPriceNumstVipChargeData(stVipChargeData a, stVipChargeData b)
	{
		// Descending by price, e.g. prices 6 and 30 order as 30, then 6.
		return b.m_iPrice.CompareTo(a.m_iPrice);
	}

	// 清空充值条目
	void ClearCharge()
	{
		CUtil.DeleteAllChildren(m_charge_items.gameObject);
	}
	
	
	/// <summary>
	/// Sets the current Vip level.
	/// </summary>
	/// <param name='lvl'>
	/// Lvl.
	/// </param>
	void SetCurVipLvl(int lvl)
	{
		if (m_myVip_root == null)
		{
			IcLog.LogError("MyVip root -> null reference.");
			return;
		}

		if (lvl >= 0)
		{
			m_myVip_root.SetActive(true);

			// Two digit sprites are used. Level 12 gives tens 1, so "num_1" and "num_2". Level 7
			// shows "num_7" alone. A negative level hides the root.
			int tens = lvl / 10;
			if (tens > 0)
			{
				if (m_myVip_num0 != null)
				{
					m_myVip_num0.enabled = true;
					m_myVip_num0.spriteName = string.Format("num_{0}", tens);
				}

				if (m_myVip_num1 != null)
				{
					m_myVip_num1.enabled = true;
					m_myVip_num1.spriteName = string.Format("num_{0}", lvl - 10 * tens);
				}
			}
			else
			{
				if (m_myVip_num0 != null)
				{
					m_myVip_num0.enabled = true;
					m_myVip_num0.spriteName = string.Format("num_{0}", lvl);
				}

				if (m_myVip_num1 != null)
				{
					m_myVip_num1.enabled = false;
				}
			}
		}
		else
		{
			m_myVip_root.SetActive(false);
		}
	}
	
	/// <summary>
	/// Updates to next level.
	/// </summary>
	void UpdateNextLevel()
	{
		if (m_toVip_text != null)
		{
			// Current level
			int curLevel = CGameWorld.MainRole().GetVipLv();
			int nextLevel = curLevel + 1;
			// A next level above 15 shows the max state: the next-level digits are hidden, the
			// slider is full, and the fill label is formatted with 0.
			if (nextLevel > 15)
			{
				if(null != m_toVip_root)
				{
					m_toVip_root.gameObject.SetActive(false);
				}
				
				if(null != m_toVip_text)
				{
					int charge = 0;
					
					if (m_myVip_fillRate != null)
					{
						m_myVip_fillRate.text = string.Format(Language.Get("FormatVipReachMaxLvl"), charge);
					}

					if (m_vip_progress != null)
					{
						m_vip_progress.value = 1;
					}
					
					m_toVip_text.text = Language.Get("VIP_Level_Max");
					return ;
				}
			}
			
			// Next level.
			stVipLevel vipData = CGameWorld.GetItemManager().GetVipPower(nextLevel);
			if (vipData == null)
			{
				IcLog.LogError(string.Format("Vip power data of level {0} not found.", nextLevel));
				return ;
			}
			
			int charged = 0;				// Charged diamond.
			// The fill label reads charged/required, the slider gets the same ratio as a float,
			// and lack is the amount shown in the next-charge text.
			int lack = vipData.m_iVipExp - charged;		// Lack charge for next level.
			
			if (m_myVip_fillRate != null)
			{
				m_myVip_fillRate.text = string.Format("{0}/{1}",charged,vipData.m_iVipExp);
			}

			if (m_vip_progress != null)
			{
				m_vip_progress.value = (float)charged / vipData.m_iVipExp;
			}

			int iToVipText = lack;

			if (m_toVip_text != null)
			{
				m_toVip_text.text = string.Format(Language.Get("VIP_Next_Charge"), iToVipText);

				if(m_toVip_root != null)
				{
					m_toVip_root.gameObject.SetActive(true);
					Vector3 localPosition = m_toVip_root.localPosition;
					// This places the next-level digits 6 units past the text's right edge, e.g. x
					// 10, width 100, scale 1 gives 116.
					localPosition.x = m_toVip_text.cachedTransform.localPosition.x + m_toVip_text.width * m_toVip_text.cachedTransform.localScale.x;
					localPosition.x += 6;
					m_toVip_root.localPosition = localPosition;
				}

				// Next level 10 splits into "num_1" and "num_0". Level 5 shows "num_5" alone, and
				// the tip moves to x 106 while keeping y and z.
				int next_num = nextLevel / 10;
				int next_num0 = nextLevel - 10 * next_num;

				if(next_num > 0)
				{
					if(null != m_toVip_num0)
					{
						m_toVip_num0.enabled = true;
						m_toVip_num0.spriteName = string.Format("num_{0}",next_num);
					}

					if(null != m_toVip_num1)
					{
						m_toVip_num1.enabled = true;
						m_toVip_num1.spriteName = string.Format("num_{0}",next_num0);
					}
				}
				else
				{
					if(null != m_toVip_num0)
					{
						m_toVip_num0.enabled = true;
						m_toVip_num0.spriteName = string.Format("num_{0}",next_num0);
					}

					if(null != m_toVip_num1)
					{
						m_toVip_num1.enabled = false;
						Vector3 pos = m_toVip_tip.cachedTransform.localPosition;
						m_toVip_tip.cachedTransform.localPosition = new Vector3(106,pos.y,pos.z);
					}
				}
			}
		}
	}
}
