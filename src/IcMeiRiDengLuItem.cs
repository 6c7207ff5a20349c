/*
 * One row of the daily login list, keyed by day number. UpdateInfo stores the day and award,
 * builds award slots and sets the label and button from the role's claim state. A click checks
 * TryDayAward and asks the registered panel to send the claim. UpdateOnReceive redraws the row
 * from the stored values.
 */
using UnityEngine;

public class IcMeiRiDengLuItem : MonoBehaviour
{
	[SerializeField]
	UILabel m_txtDay;
	
	[SerializeField]
	GameObject m_items;

	[SerializeField]
	GameObject m_templateSlot;
	
	[SerializeField]
	GameObject m_button;
	private UIButton button;
	
	stDayAward pDayAward;
	/// <summary>
	/// Holds the day number starting at 1 and is sent as an sbyte.
	/// </summary>
	int dayIndex;
	
	void Awake()
	{
		if (null != m_button)
		{
			UIEventListener.Get(m_button).onClick = OnClickAward;
			button = m_button.GetComponentInChildren<UIButton>();
		}
	}
	
	void OnClickAward(GameObject go)
	{
		
		if(!CGameWorld.CanClick)
			return ;
		
		if (pDayAward != null)
		{
			IcPlayer pPlayer = CGameWorld.MainRole();
			if (pPlayer == null)
				return;
			
			if (pPlayer.TryDayAward(dayIndex,true))
			{
				IcCommonUIManager.Instance.LiBaoManage.SendGetDayAward((sbyte)dayIndex);
			}
		}
		else
		{
			IcLog.LogError("Day award info not found.");
		}
	}
	
	public void UpdateOnReceive()
	{
		UpdateInfo(dayIndex, pDayAward);
	}
	
	public void UpdateInfo(int iIndex, stDayAward pInfo)
	{
		
		// The label is set before the null check, so the day text appears even without award data.
		m_txtDay.text = string.Format(Language.Get("Day_Continuous_Login"), iIndex);
		
		if (pInfo == null)
			return;
		
		dayIndex   = iIndex;
		pDayAward      = pInfo;
		int award_type = 0;
		int award_val  = 0;
		int add_num    = 0;
		
		GameObject _slotObj = null;
		IcSlot _slot = null;
		
		CUtil.DeleteAllChildren (m_items);
		
		// Every one of the three entries goes to SetAwardSlot with no zero check. A failed slot is
		// hidden and reused. Position is set only when a slot is created, so if entries 0 and 2
		// succeed and entry 1 fails, the shown slots sit at x = 100 and x = 250.
		for (int index = 0; index < 3; ++index)
		{
			award_type = pInfo.m_iAwardType [index];
			award_val  = pInfo.m_iAwardValue [index];
			
			if (null == _slotObj || _slotObj.activeSelf)
			{
				_slotObj = CUtil.AddChild(m_items, m_templateSlot);
				if (null != _slotObj)
				{
					_slotObj.transform.localPosition = new Vector3(100 + add_num * 150, -76);
					_slot = _slotObj.GetComponent<IcSlot>();
				}
			}
			
			_slot.SetFont(20f,UILabel.Effect.Outline);

			if (false != _slot.SetAwardSlot((EAwardType)award_type, award_val,true))
			{
				_slotObj.SetActive(true);
				add_num ++;
			}
			else
			{
				_slotObj.SetActive(false);
			}
		}
		
        
		IcPlayer pMaiRole = CGameWorld.MainRole();
		if (pMaiRole != null)
		{
			bool _flag = pMaiRole.IsDayAward(iIndex);
			if (_flag)
			{
				// The red "Got" suffix is appended to the day text that was just written.
				string _strTemp = m_txtDay.text; 
				_strTemp = string.Format("{0}({1})", _strTemp, IcColorDB.GetColorFormatStr(Color.red,Language.Get("Got")));
				
				m_txtDay.text = _strTemp;
				
				if (null != button)
				{
					//这一个按钮是禁用的
					button.isEnabled = false;
				}
			}
			else if (null != button)
			{
				// An unclaimed day's button follows TryDayAward without the second argument.
				button.isEnabled = CGameWorld.MainRole().TryDayAward(iIndex);
			}
		}
	}
}
