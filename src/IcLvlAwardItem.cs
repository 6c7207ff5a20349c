/*
 * One row of the level reward list. UpdateInfo stores the stLevelAward, builds up to three award
 * slots and sets the label and button from the role's claim state. A click checks TryLevelAward,
 * then asks the registered panel to send the claim. After the reply, UpdateOnReceive runs
 * UpdateInfo again with the stored award.
 */
using UnityEngine;

public class IcLvlAwardItem : MonoBehaviour
{
	[SerializeField]
	UILabel m_txtLvl;

	[SerializeField]
	GameObject m_templateSlot;

	[SerializeField]
	GameObject m_items;

	[SerializeField]
	GameObject m_button;
	private UIButton button;
	
	stLevelAward pLvlAward;
	
	void Awake()
	{
		if (null != m_button)
		{
			UIEventListener.Get(m_button).onClick = OnClickAward;
			// The button may be absent, so every use of it checks for null.
			button = m_button.GetComponentInChildren<UIButton>();
		}
	}
	
	void OnClickAward(GameObject go)
	{
		if(!CGameWorld.CanClick)
			return ;
		
		if (pLvlAward != null)
		{
			IcPlayer pPlayer = CGameWorld.MainRole();
			if (pPlayer == null)
				return;
			
			// The claim is sent only when TryLevelAward, called with true as its second argument,
			// approves it; the packet carries the award's own m_iIndex.
			if( pPlayer.TryLevelAward(pLvlAward.m_iIndex,true))
			{
				IcCommonUIManager.Instance.LiBaoManage.SendGetLvlAward((short)pLvlAward.m_iIndex);
			}
		}
		else
		{
			IcLog.LogError ("Level award info not found.");
		}
	}
	
	//将接收到的领取状态进行一个处理
	public void UpdateOnReceive()
	{
		//当接受到领取成功的消息之后消息
		UpdateInfo(pLvlAward.m_iIndex, pLvlAward);
	}

	public void UpdateInfo(int iIndex, stLevelAward pInfo)
	{
		// A null award leaves the row as it was, including the stored pLvlAward.
		if (pInfo == null)
			return;
		
		pLvlAward = pInfo;

		//物品奖励的设置
		int award_type = 0;
		int award_val  = 0;
		int add_num    = 0;
		
		GameObject _slotObj = null;
		IcSlot _slot = null;
		
		CUtil.DeleteAllChildren (m_items);
		
		for (int index = 0; index < 3; ++index)
		{
			award_type = pInfo.m_iAwardType [index];
			award_val  = pInfo.m_iAwardValue [index];
			
			// Entries with a zero type or a zero value get no slot.
			if (award_type == 0 || award_val == 0)
				continue;
			
			// A new slot is made when there is none yet or the previous one was filled; a failed
			// slot is hidden and reused for the next award.
			if (null == _slotObj || _slotObj.activeSelf)
			{
				_slot = null;
				_slotObj = CUtil.AddChild(m_items, m_templateSlot);
				if (null != _slotObj)
				{
					_slot = _slotObj.GetComponent<IcSlot>();
				}
			}
			
			if(null == _slot)
				continue;
			
			// Position follows the award entry, so a skipped entry leaves a gap: entries 0 and 2
			// sit at x = 100 and x = 400.
			_slotObj.transform.localPosition = new Vector3(100 + index * 150, -80);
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
		
		if(pMaiRole != null)
		{
			// A claimed award gets a red "Got" suffix and a disabled button. Otherwise the button
			// follows TryLevelAward without the second argument.
			bool _flag = pMaiRole.IsLevelAward(iIndex);
			if (_flag)
			{
				string _strTemp = Language.Get("Level_To_Award"); 
				_strTemp = string.Format(_strTemp,pInfo.m_iNeedLvl);

				_strTemp = string.Format("{0}({1})",_strTemp,IcColorDB.GetColorFormatStr(Color.red,Language.Get("Got")));
				
				m_txtLvl.text = _strTemp;
				
				if (null != button)
				{
					//这一个按钮是禁用的
					button.isEnabled = false;
				}
			}
			else
			{
				if(null != button)
				{
					//判定是不是可尝试领取
					button.isEnabled = CGameWorld.MainRole().TryLevelAward(iIndex);
				}
				m_txtLvl.text = string.Format(Language.Get("Level_To_Award"), pInfo.m_iNeedLvl);
			}
		}
		
	}
}
