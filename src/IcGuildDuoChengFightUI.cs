/*
 * Shows an assign button in the guild fight scene only to a team head. Awake hides the button and
 * registers CallBack with the UI data manager. CallBack runs SetInfo, which shows the button when
 * the current map id is 521 and the main role holds Head_Of_Team. A click checks the rank again
 * and opens the assign panel under its parent.
 */
using UnityEngine;

public class IcGuildDuoChengFightUI : MonoBehaviour
{
	[SerializeField]
	private GameObject m_assignButton;
	
	[SerializeField]
	private GameObject m_assignPanelParent;

	[SerializeField]
	private GameObject m_assignPanelPrefab;

	void Awake()
	{
		if(null != m_assignButton)
		{
			m_assignButton.SetActive(false);
		}

		CGameWorld.GetUIDataManager().CallBackUI(new IcUIDataManager.Callback(CallBack));
	}

	void CallBack(object[] args)
	{
		SetInfo();
	}

	// Use this for initialization
	void Start () 
	{	
		InitButtons();
	}

	void SetInfo()
	{
		if(null == m_assignButton)
		{
			return;
		}

		CBaseMap curMap = CGameWorld.GetMap();
		if(null == curMap)
		{
			return;
		}

		// On map 521 a player who is not a head keeps the hidden state set in Awake, and every
		// other map hides the button explicitly.
		if(curMap.m_iId == 521)
		{
			if(CGameWorld.MainRole().m_iGuildZhiWei == (int)EGuildFighting.Head_Of_Team)
			{
				m_assignButton.SetActive(true);
			}
		}
		else
		{
			m_assignButton.SetActive(false);
		}
	}

	void InitButtons()
	{
		if(null != m_assignButton)
		{
			UIEventListener.Get(m_assignButton).onClick += TriggerAssignButton;
		}
	}

	void OnDestroy()
	{
		if(null != m_assignButton)
		{
			UIEventListener.Get(m_assignButton).onClick -= TriggerAssignButton;
		}
		CGameWorld.GetUIDataManager().ClearCallBack();
	}

	void TriggerAssignButton(GameObject go)
	{
		// The rank is checked again on click, and a non-head only gets a message.
		if((int)EGuildFighting.Head_Of_Team != CGameWorld.MainRole().m_iGuildZhiWei)
		{ 
			IcMessageQueue.PushMessage(Language.Get("Text_OnlyHuiZhangCanOperate"));
			return;
		}

		if(null != m_assignPanelParent && null != m_assignPanelPrefab)
		{
			CUtil.AddChild(m_assignPanelParent, m_assignPanelPrefab);
		}
	}
}
