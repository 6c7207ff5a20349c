/*
 * Fills one row of the login server list from an AccountData record: the server name, a flag icon
 * and a state text taken from the record's flag, and an area label that both SetData overloads
 * clear. Clicking the row's button forwards the stored record to IcCommonUIManager's OnObj
 * callback. UpdateEffect tints the row green when it holds the record passed in.
 */
using UnityEngine;

//登录界面-服务器列表单个列表项
public class IcLoginServerItemUI : MonoBehaviour {
	[SerializeField]
	private GameObject m_button;
	[SerializeField]
	private UILabel m_serverName;
	[SerializeField]
	private UISprite m_flag;
	[SerializeField]
	private UILabel m_serverArea;
	[SerializeField]
	private UILabel m_serverState;
	[SerializeField]
	private BoxCollider m_serverItemCollider;
	
	private AccountData m_data;
	/// <summary>
	/// Row tints for UpdateEffect: normalColor for other rows, selColor for the row holding the
	/// selected record.
	/// </summary>
	private Color normalColor= new Color(0, 0.26f,0.57f);
	private Color selColor = new Color(0,1,0.31f);
	[SerializeField]
	private UISprite m_sprite;
	void Start() {
		InitButton();
	}
	
	private void InitButton()
	{
		if (m_button != null)
		{
			UIEventListener.Get(m_button).onClick = OnTriggerButtonEvent;
		}
	}
	
	/// <summary>
	/// Does nothing until SetData has stored a record, or while no OnObj handler is registered.
	/// </summary>
	private void OnTriggerButtonEvent(GameObject go)
	{
		if(m_data != null && IcCommonUIManager.Instance.OnObj != null)
			IcCommonUIManager.Instance.OnObj(m_data);
	}
	
	string ServerName
	{
		set
		{
			if (m_serverName != null)
				m_serverName.text = value;
		}
	}
	
	Color ServerNameColor
	{
		set
		{
			if (m_serverName != null)
				m_serverName.color = value;
		}
	}
	
	string Flag
	{
		set
		{
			if (m_flag != null)
			{
				m_flag.spriteName = value;
				m_flag.MakePixelPerfect();
			}
		}
	}
	
	bool FlagEnable
	{
		set
		{
			if (m_flag != null)
				m_flag.enabled = value;
		}
	}
	
	Vector3 FlagPos
	{
		set
		{
			if (m_flag != null)
				m_flag.cachedTransform.localPosition = value;
		}
	}
	
	string ServerArea
	{
		set
		{
			if (m_serverArea != null)
				m_serverArea.text = value;
		}
	}
	
	string ServerState
	{
		set
		{
			if (m_serverState != null)
				m_serverState.text = value;
		}
	}
	
	
	bool ServerItemCollider
	{
		set
		{
			if (m_serverItemCollider != null)
				m_serverItemCollider.enabled = value;
		}
	}
	
	public void SetData(AccountData data)
	{
		m_data = data;
		//设置名称
		ServerName = data.servername;
		
		//设置标识
		int flag = data.flag;
		// The sprite name is built from the flag, so flag 2 gives "icon_2". The same flag picks
		// the state text below, and any value other than 1 to 3 leaves the state empty.
		Flag = string.Format("icon_{0}", flag);

		//设置状态
		switch (flag) {
			case 1:
				ServerState = Language.Get("Tips_ServerState_1");
				break;
			
			case 2:
				ServerState = Language.Get("Tips_ServerState_2");
				break;
			
			case 3:
				ServerState = Language.Get("Tips_ServerState_3");
				break;
			
			default:
				ServerState = string.Empty;
				break;
		}
		
		//设置区号
		int iArea = data.iArea;
		ServerArea = string.Empty;
	}
	
	public void SetData(stUserInfo pInfo, AccountManager pManager)
	{
		if (pManager == null)
		{
			return;
		}
		
		// This overload never sets the state text. When no record matches the user's area id, the
		// row keeps whatever it showed before.
		AccountData pData = pManager.GetAccountDataByServerId(pInfo.iAreaId);
		if (pData == null)
		{
			return;
		}
		
		m_data = pData;
		ServerName = pData.servername;
		
		int flag = pData.flag;
		Flag = string.Format("icon_{0}", flag);
		ServerArea = string.Empty;
	}

	public void UpdateEffect(AccountData data)
	{
		if(null == m_sprite)
			return;
		// Reference comparison: only the row holding this exact AccountData instance gets
		// selColor.
		if(m_data==data)
		{
			m_sprite.color = selColor;
		}
		else
		{
			m_sprite.color = normalColor;
		}
	}
}
