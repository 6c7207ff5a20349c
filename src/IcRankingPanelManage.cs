/*
 * Runs the ranking window: tab buttons request a ranking from the game world, and the public
 * UpdateRank and SetGuildInfo fill a pool of IcRankItem rows under m_allRanks plus the highlighted
 * row for the local player. OnTriggerButton tracks the selected tab in m_currentIndex and skips
 * repeated clicks on it. Rows are cloned lazily from m_TemplateItem and reused across updates;
 * ClearAllRank destroys them and empties the pool. The static m_iOldRankIndex and m_bShowMianCity
 * outlive the window and steer which tab Start opens and how the close button removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcRankingPanelManage : MonoBehaviour {

	public enum Button_Type
	{
		 BT_LvlRank		= 0,	// 等级排行
		 BT_ZhanLiRank,			// 战力排行
		 BT_JingJiRank,		// 竞技排行
		 BT_ShiLianRank,		// 试炼排行
		 BT_GongHuiRank,		// 公会排行
		 BT_MoneyRank,		// 财富排行
		 BT_GuoZhanRank,		//国战排行
		 BT_KuaFuRank,			//跨服排行
	    BT_Max,	
	};
	/// <summary>
	/// UpdateRank and SetGuildInfo both loop exactly this many times, hiding rows without data.
	/// </summary>
	public const int LOOK_PAIHANG_MAX 	= 10;				// 最多客户端保存排名玩家个数
	public const int LUOJI_PAIHANG_MAX 	= 10000;
	/// <summary>
	/// These are the ranking ids passed to LookPaiHang; the ones OnTriggerButton uses have the same
	/// number as their Button_Type tab.
	/// </summary>
	public const int PAIHANG_LVL		= 0;
	public const int PAIHANG_ZHANLI		= 1;
	public const int PAIHANG_PVP		= 2;
	public const int PAIHANG_SHILIAN	= 3;
	public const int PAIHANG_GUILD		= 4;
	public const int PAIHANG_Money		= 5;
	public const int PAIHANG_KUAGUO		= 6;
	public const int PAIHANG_KUAFU		= 7;
	public const int MAX_PAIHANG_ALL	= 8;
	const int MAX_RANK_NUM				= 8;
	[SerializeField] GameObject m_closeButton;
	[SerializeField] GameObject m_duihuan;
	[SerializeField] GameObject m_mingren;
	[SerializeField] GameObject m_KuaGuoKuaFuWindown;
	[SerializeField] GameObject m_Hand;
	[SerializeField] GameObject[] m_allButtons = 
		new GameObject[(int)Button_Type.BT_Max];

	[SerializeField] UISprite[] m_allButtonBgs =
		new UISprite[(int)Button_Type.BT_Max];
	[SerializeField] UITexture m_leftBgTex;
	[SerializeField] UITexture m_rightBgTex;
	bool m_bloadingBgUpdate;
	string m_selButtonBg = "iconN_001";
	string m_normalButtonBg = "iconN_002";
	/// <summary>
	/// -1 means no tab selected, so the first OnTriggerButton call always proceeds.
	/// </summary>
	int m_currentIndex = -1;

	[SerializeField] UILabel m_myRank;
	[SerializeField] UILabel m_myRankGuoJia;
	public static bool m_bShowMianCity = false;
	[SerializeField] GameObject m_allRanks;
	[SerializeField] GameObject m_TemplateItem;
	[SerializeField] UIScrollView m_dragPanel;
	[SerializeField] UILabel m_RankInfoLab;
	[SerializeField] IcRankItem m_myRankItem;
	[SerializeField] UILabel m_NoGuildLab;
	[SerializeField] GameObject m_RankInfo;
	List<IcRankItem> m_oNowRankItmeList = new List<IcRankItem>();

	List<stGuildData> m_guildList = new List<stGuildData>();
	void InitButtons()
	{
		for(int i=0; i<(int)Button_Type.BT_Max; ++i)
		{
			if(m_allButtons[i] != null) {
				// The index overload hands each tab's position to OnTriggerButton; OnDestroy
				// removes the same handlers with the same index.
				UIEventListener.Get(m_allButtons[i],i).onClickIndex += OnTriggerButton;
			}
		}
		if(m_closeButton != null) {
			UIEventListener.Get(m_closeButton).onClick += OnTriggerCloseButton;
		}
		if (m_mingren != null)
		{
			UIEventListener.Get(m_mingren).onClick += OnTriggerMingRenButton;
		}
		if (m_duihuan != null)
		{
			UIEventListener.Get(m_duihuan).onClick += OnTriggerDuiHuanButton;
		}
	}
	void SetPic()
	{
		m_bloadingBgUpdate =MyTxtResources.GetTmpPic("uipic/Ranking/bg_mypaihang"
		                                                       ,m_leftBgTex);
		
		// The right background shares the left texture object, so only the left one is unloaded in
		// OnDestroy.
		m_rightBgTex.mainTexture = m_leftBgTex.mainTexture;
	}
	void OnDestroy()
	{

		for(int i=0; i<(int)Button_Type.BT_Max; ++i)
		{
			if(m_allButtons[i] != null) {
				UIEventListener.Get(m_allButtons[i],i).onClickIndex -= OnTriggerButton;
			}
		}
		if(m_closeButton != null) {
			UIEventListener.Get(m_closeButton).onClick -= OnTriggerCloseButton;
		}
		
		if (m_mingren != null)
		{
			UIEventListener.Get(m_mingren).onClick -= OnTriggerMingRenButton;
		}
		
		if (m_duihuan != null)
		{
			UIEventListener.Get(m_duihuan).onClick -= OnTriggerDuiHuanButton;
		}

		if (m_leftBgTex != null)
		{
			if (!m_bloadingBgUpdate)
			{
				Resources.UnloadAsset(m_leftBgTex.mainTexture);
			}
			m_leftBgTex.mainTexture = null;
			m_leftBgTex = null;
		}
		// Clears the registration made at the end of Start.
		IcCommonUIManager.Instance.RankingPanelManage = null;
	}
	void OnTriggerButton(GameObject go,int index)
	{
		// Repeated clicks on the selected tab send no new request; OnTriggerMingRenButton resets
		// the index so the next click does.
		if(m_currentIndex == index)
			return;
		
		m_currentIndex = index;
		for(int i=0;i<(int)Button_Type.BT_Max;++i)
		{
			if(m_allButtonBgs[i] != null) {
				m_allButtonBgs[i].spriteName = (i == index) 
					? m_selButtonBg : m_normalButtonBg;
			}
		}
		Button_Type bt = (Button_Type)index;
		switch (bt)
		{
		case Button_Type.BT_LvlRank:
			CGameWorld.GetApp().LookPaiHang(PAIHANG_LVL);
			break;
		case Button_Type.BT_ZhanLiRank:
			//战力排名一级按钮
			CGameWorld.GetApp().LookPaiHang(PAIHANG_ZHANLI);
			break;
		case Button_Type.BT_JingJiRank:
			//竞技排行一级按钮
			CGameWorld.GetApp().LookPaiHang(PAIHANG_PVP);
			break;
		case Button_Type.BT_GongHuiRank:
			// The guild tab goes through the guild manager with an empty string, 0 and
			// LOOK_PAIHANG_MAX; SetGuildInfo is the entry that draws guild rows.
			CGameWorld.GetGuildDataManage().LookAllGuildsPaihang(string.Empty,0,LOOK_PAIHANG_MAX);
			break;
		case Button_Type.BT_MoneyRank:
			CGameWorld.GetApp().LookPaiHang(PAIHANG_Money);
			break;
		default:
			// Tabs that are not enabled yet destroy every row child and empty the row
			// pool.
			ClearAllRank();
			IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
			break;

		}
	}

	void OnTriggerMingRenButton(GameObject go)
	{
		m_currentIndex = -1;
	}

	void OnTriggerDuiHuanButton(GameObject go)
	{
	}

	void OnTriggerCloseButton(GameObject go)
	{
		// m_bShowMianCity selects the second DeleteWindow argument and is reset afterwards;
		// DeleteWindow is then called again with false for the guild tab and true for any other
		// m_iOldRankIndex.
		if (m_bShowMianCity)
		{
			IcCommonUIManager.Instance.DeleteWindow("rankingpanel", false);
			
		}
		else
		{
			IcCommonUIManager.Instance.DeleteWindow("rankingpanel", true);
		}
		m_bShowMianCity = false;
		IcRankingPanelManage.Button_Type bt = (IcRankingPanelManage.Button_Type)m_iOldRankIndex;
		switch (bt)
		{
		case IcRankingPanelManage.Button_Type.BT_GongHuiRank:
			IcCommonUIManager.Instance.DeleteWindow("rankingpanel", false);
			break;
		default :
			IcCommonUIManager.Instance.DeleteWindow("rankingpanel", true);
			break;
		}

	}
	/// <summary>
	/// Static, so the value survives closing the window; Start reopens that tab, and any value
	/// outside Button_Type falls back to tab 0.
	/// </summary>
	public static int 	m_iOldRankIndex = -1;
	// Use this for initialization
	void Start () {

		InitButtons();
		if(m_iOldRankIndex >= 0 && m_iOldRankIndex < (int)Button_Type.BT_Max)
		{
			if(m_allButtons[m_iOldRankIndex] != null)
			{
				OnTriggerButton(m_allButtons[m_iOldRankIndex],m_iOldRankIndex);
			}
		}
		else
		{
			int i = 0;
			m_iOldRankIndex = i;
			if(m_allButtons[i] != null)
			{
				OnTriggerButton(m_allButtons[i],i);
			}
		}
		SetPic();
		IcCommonUIManager.Instance.RankingPanelManage = this;
		// Relabels tab 1 at runtime, which requires tab 1 to exist and to have a child named Label
		// carrying a UILabel.
		Transform tLab = m_allButtons[1].transform.FindChild("Label");
		UILabel laTab = tLab.GetComponent<UILabel>();
		laTab.text = Language.Get("BattleNumRanking");

	}
	/// <summary>
	/// An empty list returns before anything changes, so earlier rows stay on screen; longer lists
	/// are cut to LOOK_PAIHANG_MAX. Example: 4 entries show rows 0 to 3 and hide rows 4 to 9.
	/// </summary>
	public void UpdateRank(int iIndex,int iMyRank,List<CRankData> pList)
	{
		int rankCount = pList.Count;
		if (rankCount < 1)
			return;

		if (rankCount > LOOK_PAIHANG_MAX)
			rankCount = LOOK_PAIHANG_MAX;
		m_RankInfo.SetActive(true);
		m_NoGuildLab.text = string.Empty;
		m_RankInfoLab.text = string.Format(Language.Get("FormatMyRank"),(iMyRank+1));
		m_myRankItem.UpdateMyInfo(iIndex,iMyRank);
		CRankData pItem = null;

		// Row i is cloned from the template only when the pool holds fewer than i + 1 rows, then
		// reused by later updates.
		for (int i = 0; i < LOOK_PAIHANG_MAX; ++i)
		{
			int count = m_oNowRankItmeList.Count;
			if (i >= count)
			{
				GameObject go = NGUITools.AddChild(m_allRanks,m_TemplateItem);
				IcRankItem rank = go.GetComponent<IcRankItem>();
				if (rank != null)
				{
					m_oNowRankItmeList.Add(rank);
				}
			}
			if (i >= rankCount)
			{
				m_oNowRankItmeList[i].gameObject.SetActive(false);
			}
			else
			{
				pItem = pList[i];
				// A null entry leaves its row as the previous update left it.
				if (pItem != null)
				{
					m_oNowRankItmeList[i].gameObject.SetActive(true);
					m_oNowRankItmeList[i].UpdateInfo(iIndex,pItem,i);
				}
				
			}
		}
		if (m_dragPanel != null)
		{
			SpringPanel spring = m_dragPanel.GetComponent<SpringPanel>();
			if (spring != null)
			{
				// Springs the scroll panel to (0, -50, 0) and re-enables UIGrid so the rows are
				// laid out again after visibility changes.
				spring.target = new Vector3(0,-50,0);
				spring.enabled = true;
			}
		}
		m_allRanks.GetComponent<UIGrid>().enabled = true;
	}

	public void SetGuildInfo()
	{
		if(m_allRanks == null || m_TemplateItem == null)
			return ; 
		m_guildList = CGameWorld.GetGuildDataManage().GetGuildList();
		// Without a guild the my-rank block is hidden but the list is still drawn; with a guild
		// whose m_MyGuildLook is null the method returns before drawing any row.
		if (CGameWorld.MainRole().m_iGuildId <= 0)
		{
			m_RankInfo.SetActive(false);
			m_NoGuildLab.text = Language.Get("TextNoGuild");
			m_RankInfoLab.text = string.Empty;
		}
		else
		{
			m_RankInfo.SetActive(true);
			m_NoGuildLab.text = string.Empty;
			stGuildData mydata = CGameWorld.GetGuildDataManage().m_MyGuildLook;
			if(mydata == null)
				return ;

			int iMyRank = mydata.m_iRanking;
			m_myRankItem.UpdateGuildInfo(mydata,iMyRank);
			m_RankInfoLab.text = string.Format(Language.Get("FormatMyRank"),(iMyRank+1));
		}
		int rankCount = m_guildList.Count;
		for (int i = 0; i < LOOK_PAIHANG_MAX; ++i)
		{
			int count = m_oNowRankItmeList.Count;
			if (i >= count)
			{
				GameObject go = NGUITools.AddChild(m_allRanks,m_TemplateItem);
				IcRankItem rank = go.GetComponent<IcRankItem>();
				if (rank != null)
				{
					m_oNowRankItmeList.Add(rank);
				}
			}
			if (i >= rankCount)
			{
				
				m_oNowRankItmeList[i].gameObject.SetActive(false);
			}
			else
			{
				m_oNowRankItmeList[i].gameObject.SetActive(true);
				// Guild rows take their rank from list position i, not from the guild's own
				// m_iRanking.
				m_oNowRankItmeList[i].UpdateGuildInfo(m_guildList[i],i);
			}
		}
		if (m_dragPanel != null)
		{
			SpringPanel spring = m_dragPanel.GetComponent<SpringPanel>();
			if (spring != null)
			{
				spring.target = new Vector3(0,-50,0);
				spring.enabled = true;
			}
		}
		m_allRanks.GetComponent<UIGrid>().enabled = true;

	}
	/// <summary>
	/// Returns -2 without a guild, the list index when the guild is in m_guildList, and -1 when it
	/// is not; the list is the one SetGuildInfo loaded.
	/// </summary>
	int GetMyGuildPaiHang()
	{
		int iGuildId = CGameWorld.MainRole().m_iGuildId;
		
		if(iGuildId <= 0)
			return -2;	//无公会
		
		for(int i=0; i<m_guildList.Count; ++i)
		{
			if(iGuildId == m_guildList[i].m_iDataId)
			{
				return i;	//有公会
			}
		}
		return -1;	//需查看
	}

	/// <summary>
	/// Same search as GetMyGuildPaiHang, returning null when the player has no guild or it is not
	/// in the list.
	/// </summary>
	stGuildData GetMyGuildData()
	{
		int iGuildId = CGameWorld.MainRole().m_iGuildId;
		
		for(int i=0; i<m_guildList.Count; ++i)
		{
			if(iGuildId == m_guildList[i].m_iDataId)
			{
				return m_guildList[i];
			}
		}
		return null;	//需查看
	}

	/// <summary>
	/// Emptying the pool along with the children makes the next UpdateRank or SetGuildInfo clone
	/// fresh rows.
	/// </summary>
	void ClearAllRank()
	{
		m_myRank.text = string.Empty;
		CUtil.DeleteAllChildren(m_allRanks);
		m_oNowRankItmeList.Clear();

		if (m_KuaGuoKuaFuWindown != null)
		{
			m_KuaGuoKuaFuWindown.SetActive(false);
		}

		if (m_Hand != null)
		{
			m_Hand.SetActive(true);

		}

		if (m_myRankGuoJia != null)
		{
			m_myRankGuoJia.enabled = false;
		}
	}

	/// <summary>
	/// Destroys the row children and switches to the cross-server layout: cross window shown,
	/// m_Hand hidden, m_myRank disabled and m_myRankGuoJia enabled.
	/// </summary>
	void ClearKuaGuoKuaFu()
	{
		m_myRank.text = string.Empty;
		CUtil.DeleteAllChildren(m_allRanks);
		if (m_KuaGuoKuaFuWindown != null)
		{
			m_KuaGuoKuaFuWindown.SetActive(true);
		}
		m_myRank.enabled = false;
		if (m_Hand != null)
		{
			m_Hand.SetActive(false);

		}
		
		m_myRankGuoJia.enabled = true;

	}
}
