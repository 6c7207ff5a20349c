/*
 * Fills three fixed IcSlot fields from a day's award entries, one slot per entry it can resolve. A
 * negative type stands for an item, while hero, money, YuanBao and TiLi types need a positive
 * value. Slots are filled left to right.
 */
using UnityEngine;

public class IcMeiRiDengLu : MonoBehaviour
{
	[SerializeField]
	UILabel m_txtDay;
	
	[SerializeField]
	IcSlot[] m_items = new IcSlot[3];
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void UpdateInfo(int iIndex, stDayAward pInfo)
	{
		// The day label is written before the null check, so it shows even without award data.
		m_txtDay.text = string.Format(Language.Get("FormatDayLogin"), iIndex);
		
		if (pInfo == null)
			return ;
		
		int award_type = 0;
		int award_val = 0;
		int slot_index = 0;
		for (int i = 0; i < 3; ++i)
		{
			award_type = pInfo.m_iAwardType[i];
			award_val = pInfo.m_iAwardValue[i];
			
			// A negative type holds the negated item id, so -1001 looks up item 1001, with the
			// value as its count.
			if (award_type < 0)
			{
				CIsItem oItem = CGameWorld.GetItemManager().Search(-award_type);
				if (oItem != null)
				{
					m_items[slot_index].ServedObj = oItem;
					m_items[slot_index].Num = award_val;
					
					m_items[slot_index].Name = string.Empty;
					
					// slot_index advances only when a slot is filled, so filled slots stay packed
					// to the left and later slots keep whatever they held before.
					++slot_index;
				}
			}
			else if (award_type == (int)EAwardType.eAward_Hero && award_val > 0)
			{
				IcRoleInfo bossObj = CGameWorld.GetRoleManager().FindCreatureTP(award_val);
				if (bossObj != null)
				{
					m_items[slot_index].ServedObj = bossObj;
					
					m_items[slot_index].Name = string.Empty;
					
					++slot_index;
				}
			}
			else if (award_type == (int)EAwardType.eAward_Money && award_val > 0)
			{
				m_items[slot_index].SetAwardSlot(EAwardType.eAward_Money, award_val);
				
				++slot_index;
			}
			else if (award_type == (int)EAwardType.eAward_YuanBao && award_val > 0)
			{
				m_items[slot_index].SetAwardSlot(EAwardType.eAward_YuanBao, award_val);
				
				++slot_index;
			}
			else if (award_type == (int)EAwardType.eAward_TiLi && award_val > 0)
			{
				m_items[slot_index].SetAwardSlot(EAwardType.eAward_TiLi, award_val);
				
				++slot_index;
			}
		}
	}
}
