/*
 * Chooses between the guild melee panel and the ranking panel by server clock, hooks the six
 * buttons to one click handler by array index, and closes itself on any close or unknown button.
 * Start calls SetShowPanel, InitButtons and InitInfos in that order, since InitInfos reads the
 * m_index that SetShowPanel sets.
 */
using System;
using UnityEngine;
/// <summary>
/// 公会乱战ui
/// </summary>
public class IcGuildLuanZhanUI : MonoBehaviour 
{
	/// <summary>
	/// The button count comes from the enum's last member, so adding a button before MAX_BT_NUM
	/// grows both the serialized array and the listener loops.
	/// </summary>
	private const int MAX_BT_NUM = (int)Button_Type.MAX_BT_NUM;
	#region 按钮类型
	private enum Button_Type
	{
		BT_ChangeOpponent,
		BT_TiaoZhan,
		BT_Close,

		BT_PaiHang_Rule,
		BT_PaiHang_Take,
		BT_PaiHang_Close,

		MAX_BT_NUM,
	}
	#endregion
	#region 排行信息 0， 乱站信息 1
	private const int INDEX_PAIHANG_NUM = 0;
	private const int INDEX_LUANZHAN_NUM = 1;
	#endregion
	#region unity 编辑对象变
	[SerializeField]
	private GameObject m_luanZhanPanel;//乱站的panel
	[SerializeField]
	private GameObject m_paiHangPanel;//排行的panel
	/// <summary>
	/// Holds INDEX_PAIHANG_NUM or INDEX_LUANZHAN_NUM; it stays 0, the ranking view, when either
	/// panel is unassigned, because SetShowPanel returns early.
	/// </summary>
	private int m_index =0;//显示哪一个对像
	[SerializeField]
	private GameObject[] m_allButtons = new GameObject [MAX_BT_NUM];
	[SerializeField]
	private GameObject m_paiHangList;
	[SerializeField]
	private GameObject m_paiHangPrefab;
	[SerializeField]
	private UIGrid m_paiHangGrid;
	[SerializeField]
	private UILabel m_textShuoMing;//说明文字
	#endregion
	#region 内部方法
	// Use this for initialization
	void Start ()
	{
		//设置显示的对象
		SetShowPanel();
		InitButtons();
		InitInfos();
	}
	/// <summary>
	/// 设置显示不同的panel
	/// </summary>
	void SetShowPanel()
	{
		if(m_luanZhanPanel == null || m_paiHangPanel == null)
		{
			return;
		}

		if(IsInLuanZhanTime())
		{
			m_index =INDEX_LUANZHAN_NUM;
			m_luanZhanPanel.SetActive(true);
			m_paiHangPanel.SetActive(false);
		}
		else
		{
			m_index =  INDEX_PAIHANG_NUM;	
			m_paiHangPanel.SetActive(true);
			m_luanZhanPanel.SetActive(false);
		}
	}
	/// <summary>
	/// 是否在乱站时间
	/// </summary>
	/// <returns></returns>
	bool IsInLuanZhanTime()
	{
		DateTime time = CGameWorld.GetApp().GetServerTime();
		// Packs hour and minute as HHMM: 20:30 gives 2030, which is inside the window, while 20:59
		// gives 2059 and 21:00 gives 2100, both outside, so the window is 20:00 to 20:58
		// inclusive.
		int iNowTime = time.Hour *100+ time.Minute;
		if(iNowTime < 2000 || iNowTime >2058)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// 初始化按钮 
	/// </summary>
	void InitButtons()
	{
		for(int i = 0; i < MAX_BT_NUM; ++i)
		{
			if(m_allButtons[i] != null)
			{
			 	// The array index is registered as the listener's index and TriggerButtons casts
			 	// it back to Button_Type, so the array order must match the enum order.
			 	UIEventListener.Get (m_allButtons[i],i).onClickIndex+= TriggerButtons;	
			}
		}
	}
	/// <summary>
	/// 摧毁按钮监听
	/// </summary>
	void OnDestroy()
	{
		for(int i = 0; i < MAX_BT_NUM; ++i)
		{
			if(m_allButtons[i] != null)
			{
				UIEventListener.Get (m_allButtons[i],i).onClickIndex-= TriggerButtons;	
			}
		}
	}
	/// <summary>
	/// 触发按钮
	/// </summary>
	/// <param name="go">UI游戏对象.</param>
	/// <param name="iIndex">按钮类型索引</param>
	void TriggerButtons(GameObject go,int iIndex)
	{
		Button_Type bt = (Button_Type)iIndex;
		switch(bt)
		{
		case Button_Type.BT_ChangeOpponent:
			{
				//更换对手
			}
			break;
		case Button_Type.BT_TiaoZhan:
			{
				//挑战
			}
			break;
		case Button_Type.BT_PaiHang_Rule:
			{
				//排行榜规则
			}
			break;
		case Button_Type.BT_PaiHang_Take:
			{
				//领取排名信息
			}
			break;
		case Button_Type.BT_Close:
		case Button_Type.BT_PaiHang_Close:
		// Both close buttons and any index outside the enum destroy this UI, then turn off the
		// guild panel's overlay when that panel exists.
		default:
			{
				//关闭此界面
				CUtil.Destroy (gameObject);
				if(IcCommonUIManager.Instance.MyGuildPanelManage != null)
				{
					IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
				}
			}
			break;
		}
	}
	/// <summary>
	/// 请求上次乱战数据
	/// </summary>
	void InitInfos()
	{
		if(m_index == 0)
		{
			//显示排行信息
			CallBackPaiHang(null);
		}
	}
	#region 不同界面的回调
	void CallBackPaiHang(object[] args)
	{
		InitPaiHangInfo();
	}
	#endregion

	#endregion
	#region 外部方法
	#region 乱战规则设置
	private string TextShuoMing
	{
		set
		{
			if(m_textShuoMing != null)
			{
				m_textShuoMing.text = value;
			}
		}
	}
	#endregion
	#region 初始化排行信息
	void InitPaiHangInfo()
	{
	}
	#endregion
	#endregion
}
