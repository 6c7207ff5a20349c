using UnityEngine;

/// <summary>
/// 公会元帅界面脚本
/// </summary>
public class IcGuildYuanZhuUI : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_closeButton;
	private IcGuildYuanZhuItemUI[] m_yuanZhuItmeUIs;
	[SerializeField]
	private UILabel m_yuanzhuLeftTime;

	// Use this for initialization
	void Start () 
	{
		InitButtons();
	}

	/// <summary>
	/// 初始化对应的button
	/// </summary>
	void InitButtons()
	{
		if(m_closeButton != null)
		{
			// Assignment replaces any click handler already on the close button.
			UIEventListener.Get(m_closeButton,-1).onClick = TriggerCloseButton;	
		}
	}

	/// <summary>
	/// 关闭界面的响应
	/// </summary>
	void TriggerCloseButton(GameObject go)
	{
		// Closing destroys the whole window, then turns off the guild panel mask so the panel
		// beneath responds again.
		CUtil.Destroy(gameObject);
		//show 公会的zhezhao
		if(IcCommonUIManager.Instance.MyGuildPanelManage != null)
		{
			IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
		}
	}
	/// <summary>
	/// 初始化剩余时间和购买状态
	/// </summary>
	void InitInfo()
	{
	}
	/// <summary>
	/// 发送元帅信息之后的回调
	/// </summary>
	public void SetInfo()
	{
	}
}
