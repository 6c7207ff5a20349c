/*
 * Shows a guild battle report: two tabs pick our guild's or the enemy guild's stronghold list, and
 * two more tabs switch the report items between attack and defence. Choosing a side tab either
 * redraws from the cached list or asks the server for that side. SetLookAllJudianInfo takes the
 * reply, fills the list for the side it names, and then either creates the report items under
 * m_Parent from the prefab or refreshes the items already made. Awake stores this component in
 * Instance so other code can reach the screen.
 */
using UnityEngine;
using System.Collections.Generic;


public class IcGuildScore : MonoBehaviour {
	public const int MAX_MAIN_BTN = 4;
	[SerializeField]
	private UnityEngine.GameObject m_Close;//关闭按钮
	[SerializeField]
	private GameObject m_bgeffect;
	[SerializeField]
	private UnityEngine.GameObject[] m_mianBtn = new GameObject[MAX_MAIN_BTN];
	public UnityEngine.Transform m_Parent;
	public CGuildZhanbao m_GuildZhaobaoModel;
	public MainBtnType NowMainBtnType = MainBtnType.NONE;
	/// <summary>
	/// Chooses which list ShowEveryjudianZhaobao reads: 0 is our guild and 1 is the enemy; any
	/// other value gives each item a fresh empty stGuildjudianInfo.
	/// </summary>
	public int m_iNowGuild = -1;
	public  List<CGuildZhanbao> m_allZhaobaoInfo = new List<CGuildZhanbao>();
	public bool bIsAttact = true;
	public List<stGuildjudianInfo> m_allmyJudian = new List<stGuildjudianInfo>();
	public List<stGuildjudianInfo> m_allTarJudian = new List<stGuildjudianInfo>();

	public static IcGuildScore Instance = null;
	void Awake()
	{
		Instance = this ;
		// Plain assignment, not +=, replaces any handler already on these listeners.
		UIEventListener.Get(m_Close,-1).onClick = CloseClick;
		for ( int i = 0; i < MAX_MAIN_BTN; ++i )
		{
			UIEventListener.Get(m_mianBtn[i], i).onClickIndex = MainClick;
		}
	}

	// Use this for initialization
	void Start () 
	{
		MainClick (m_mianBtn[0], (int)MainBtnType.WOFANGGONGHUI);
	}
	
	void CloseClick(GameObject go)
	{
		if(go == null)
			return;
		
		if (IcGuildFight.Instance != null)
			IcGuildFight.Instance.ClearClassifyPanel();
	} 
	
	#region 发送请求每个据点的状态

	void StartLookAlljudian(int index)
	{

		CNet kNet = CGameWorld.GetApp().LoginNet;
		if (kNet == null)
			return;
		CG_CmdPacket kPacket = kNet.BeginWrite();
		kPacket.WriteShort (CmdDefine.c2l_guild_command);
		kPacket.WriteByte (CmdDefine.GUILD_EVENT_LOOK_BUZHEN);
		// The side to look up: 0 for our guild, 1 for the enemy, matching m_iNowGuild.
		kPacket.WriteByte((sbyte)index);
		kNet.Send (kPacket);
	}


	#endregion
	/// <summary>
	/// 公会主类别切换
	/// </summary>
	void MainClick(GameObject go, int index)
	{
		if (go == null || index < 0)
		{
			return;
		}
		MainBtnType mainbtntype = (MainBtnType)index;
		if (mainbtntype == NowMainBtnType)
		{
			return;
		}
		NowMainBtnType = mainbtntype;
		switch (NowMainBtnType)
		{
			case MainBtnType.WOFANGGONGHUI:
				m_iNowGuild = 0;
				// Each side counts as loaded when its own list has entries; both reach
				// ShowEveryjudianZhaobao, which indexes 20 entries of the chosen list.
				if (m_allmyJudian.Count > 0)
				{
					ShowEveryjudianZhaobao(true);
				}
				else
				{
					StartLookAlljudian(0);
				}
				ShowBGandColor();
				break;
			case MainBtnType.DIFANGGONGHUI:
				m_iNowGuild = 1;
				if (m_allTarJudian.Count > 0)
				{
					ShowEveryjudianZhaobao(true);
				}
				else
				{
					StartLookAlljudian(1);
				}
				ShowBGandColor();
				break;
			case MainBtnType.ATTACT:
			bIsAttact = true;
			// The attack and defence tabs only set bIsAttact and redraw existing items, so they
			// return early before any report item exists.
			if (m_allZhaobaoInfo.Count <= 0)
			{
				return;
			}
			ShowEveryjudianZhaobao(true);
				break;
			case MainBtnType.DEFENSE:
			bIsAttact = false;
			if (m_allZhaobaoInfo.Count <= 0)
			{
				return;
			}
			ShowEveryjudianZhaobao(true);
				break;
			default:
				break;
		}
		
	}
	
	void ShowBGandColor()
	{
		//设置按钮的颜色
		for (int i = 0; i < 2; ++i)
		{
			// Only buttons 0 and 1 are recoloured: the one whose index equals the current tab
			// value turns white and the other turns gray.
			UILabel ui = m_mianBtn[i].GetComponent<UILabel>();
			if (ui != null)
			{
				if (i == (int)(NowMainBtnType))
				{
					ui.color = Color.white;
				} 
				else
				{
					ui.color = Color.gray;
				}
			}
		}
		
		// Moves the background effect under the selected button, so each button's array index must
		// equal its tab's enum value.
		m_bgeffect.transform.parent = m_mianBtn[(int)NowMainBtnType].transform;
		m_bgeffect.transform.localPosition = Vector3.zero;
	}
	public void SetLookAllJudianInfo(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return ;
		sbyte type = pPacket.ReadSByte();
		// The side byte from the server replaces m_iNowGuild, so the list cleared and filled
		// is the one for the side in the reply.
		m_iNowGuild = type;
		if(m_iNowGuild == 0)
		{
			m_allmyJudian.Clear();
		}
		else if(m_iNowGuild == 1)
		{
			m_allTarJudian.Clear();
		}
		// Reads exactly 20 stronghold records from the packet in sequence, so this count must
		// match what the server writes.
		for(int i = 0; i < 20; ++ i)
		{
			stGuildjudianInfo info = new stGuildjudianInfo();
			info.LookAllInfo(pPacket);
			if(info != null)
			{
				if(m_iNowGuild == 0)
				{
					m_allmyJudian.Add(info);
				}
				else if (m_iNowGuild==1)
				{
					m_allTarJudian.Add(info);
				}

			}
		}
		// Items that already exist are updated in place; on the first reply they are created
		// instead.
		if (m_allZhaobaoInfo.Count > 0)
		{
			ShowEveryjudianZhaobao(true);
		}
		else
		{
			ShowEveryjudianZhaobao(false);
		}
	}

	void ShowEveryjudianZhaobao(bool isCreate)
	{
		if(IcGuildFight.Instance == null)
		{
			return ;
		}

		for(int i = 0; i < 20; ++i)
		{
			stGuildjudianInfo info = new stGuildjudianInfo();
			if(m_iNowGuild == 0)
			{
				info = m_allmyJudian[i];
			}
			else if(m_iNowGuild == 1)
			{
				info = m_allTarJudian[i];
			}
			if(isCreate)
			{
				// When refreshing, the loop stops at the first index that has no item.
				if(i >= m_allZhaobaoInfo.Count)
				{
					return;
				}
				m_allZhaobaoInfo[i].GetInfo(m_iNowGuild,i,info);
			}
			else
			{
				GameObject go = NGUITools.AddChild(m_Parent.gameObject,m_GuildZhaobaoModel.gameObject);
				if(go != null)
				{
					CGuildZhanbao script = go.GetComponent<CGuildZhanbao>();
					if(script != null)
					{
						script.GetInfo(m_iNowGuild,i,info);
						m_allZhaobaoInfo.Add(script);
					}
				}
				
				m_Parent.GetComponent<UIGrid>().enabled = true;
			}
		}

	}
	// Update is called once per frame
	void Update () {
	
	}
}
