/*
 * Chat input panel for a room: the return button and the dark background hide it, and the send
 * button or submitting the input both run one send routine. Empty text only shows a notice. Click
 * handlers are added in Start and removed in OnDestroy.
 */
using System;
using UnityEngine;

public class IcFuMoDaPaiRoomTalkPanel : MonoBehaviour
{
	[SerializeField]
	GameObject m_return;
	[SerializeField]
	GameObject m_send;
	[SerializeField]
	UIInput m_input;
	[SerializeField]
	GameObject m_blackBgObj;

	void Start()
	{
		if(null != m_return)
		{
			UIEventListener.Get(m_return).onClick+=OnTriggerColseEvent;
		}
		
		if(null != m_send)
		{
			UIEventListener.Get(m_send).onClick+=OnTriggerSendEvent;
		}
		
		if(null != m_blackBgObj)
		{
			UIEventListener.Get(m_blackBgObj).onClick+=OnTriggerColseEvent;
		}

		if (m_input != null)
			EventDelegate.Add(m_input.onSubmit, OnTriggerEnterEvent);
	}

	void OnTriggerColseEvent(GameObject btn)
	{
		gameObject.SetActive(false);
	}

	void OnTriggerEnterEvent()
	{
		// Submitting the input reuses the send routine, which never reads the button argument.
		OnTriggerSendEvent(null);
	}

	void OnTriggerSendEvent(GameObject btn)
	{
		String szText = m_input.value;
		if (string.IsNullOrEmpty(szText))
		{
			IcMessageQueue.PushMessage("输入聊天内容不能为空");
			return;
		}
		
		// 解析文字
		if ( CGameWorld.GetGameHandler().ParseText(szText) )
			return ;
		
		// 检查文本
		bool bRet = CGameWorld.GetGameHandler().CheckChat(30,szText,CGameWorld.MainRole().GetName(), true);
		// This is reached only when ParseText returns false, and the room gets the text only if
		// CheckChat accepts it.
		if (bRet)
		{
			CGameWorld.GetFuMoPKDataManager().TalkInRoom(szText);
		}
	}

	void OnDestroy()
	{
		if(null != m_return)
		{
			UIEventListener.Get(m_return).onClick-=OnTriggerColseEvent;
		}
		
		if(null != m_send)
		{
			UIEventListener.Get(m_send).onClick-=OnTriggerSendEvent;
		}
		
		if(null != m_blackBgObj)
		{
			UIEventListener.Get(m_blackBgObj).onClick-=OnTriggerColseEvent;
		}
	}

	public void UpdateInfo()
	{
		gameObject.SetActive (true);
		// Clears the previous text each time the panel is opened.
		m_input.value = string.Empty;
	}

	public void CloseTalkPanel()
	{
		gameObject.SetActive(false);
	}

}
