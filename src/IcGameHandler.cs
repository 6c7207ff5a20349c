/*
 * Drives per-frame client game logic once the app reports init: a queue of delayed events, the
 * joystick move direction, potion cooldown timers, automatic potion use, rate-limited walk targets
 * sent to the map server, and the reconnect waiting UI. It also writes login-server packets for
 * role select, create, cancel-delete and quit, and keeps the three role slots read from server
 * packets. Chat goes through CheckChat for checks and SendChat for the packet; text starting with
 * "/" is routed by ParseText to ExecClientCommand's client-side debug commands. The delay queue is
 * filled by the AddDelay methods and drained each frame by LoopDelayEvent, and the potion arrays
 * are written on item use and read by the auto-potion pass. ClearAll and ClearData tear world
 * state down when going back to account input or role selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcGameHandler : MonoBehaviour
{
    [HideInInspector]
    public bool m_bSwitchHeroByUI;
    [HideInInspector]
    public bool m_bSwitchHeroByDead;
    [HideInInspector]
    public bool m_bAttackButtonPressed;

	//服务器返回的选中角色ID
	[HideInInspector]
	public int m_roleId;
	[HideInInspector]
	public string m_roleName;
	
	/// <summary>
	/// Set true by HandleReconnectWaitingUI while both connections report connected, and cleared by
	/// WaitTypeAgainLoginCB; the reconnect wait UI only opens while it is true, so it opens once
	/// per loss of connection.
	/// </summary>
	private bool isLink = false;
	/// <summary>
	/// Time.time before which ExecEnableRoleOneByOne does nothing; it moves forward by
	/// ExecEnableRoleOneByOneInternal after each role is created.
	/// </summary>
	private float m_execEnableRoleOneByOneTimer = 0.0f;
	
	//the time of sending WorldChannel.
	private float m_iWorldChannelSayTime = 0.0f;
	/// <summary>
	/// Set false at the start of each SendChat and true only when a plain chat body (no attached
	/// item, red packet or state data) is written; IsAddList exposes it.
	/// </summary>
	private bool m_bcanAdd = false;
	
	// 客户端执行延迟事件
    private List<IcDelayEvent> m_oDelayEvent = new List<IcDelayEvent>();
	
	//游戏角色信息
	public IcLoginRoleInfo[] m_oRoleInfo = new IcLoginRoleInfo[3];
	
	#region client member variable
	// 角色创建逐个显示
	private const float ExecEnableRoleOneByOneInternal = 0.05f;

	/// <summary>
	/// Main camera transform, cached on the first frame with non-zero stick input and reused
	/// afterwards.
	/// </summary>
	private Transform m_cameraTrans = null;

	//摇杆方向
	private Vector3 m_joystickDir = Vector3.zero;
	//Potion冷却
	// index
	// 00 Hp
	// 01 Hp scrapped
	// 02 Mp
	// 03 Mp scrapped
	// 04 Potent
	private int[] m_iPotionCoolDown = new int[5];
	// 00 Hp
	// 01 Hp scrapped
	// 02 Mp
	// 03 Mp scrapped
	// 04 Potent
	private float[] m_fPotionTime = new float[5];
	/// <summary>
	/// Type ids that SetFirstPotish looks up in the backpack and assigns to potion config slots 0,
	/// 2 and 4.
	/// </summary>
	const int POTISH_HP_ID = 19001;
	const int POTISH_MP_ID = 19011;
	const int POTISH_YONGBIN_ID = 19061;
	//自动吃药
	private IcRole m_mainRole = null;
	/// <summary>
	/// Backpack of the main role, fetched once in UpdatePlayerPotion and kept for later cycles.
	/// </summary>
	private CIsContainer m_cContainer = null;
	[HideInInspector]
	public int m_showSkillRoleType = 1001;
	[HideInInspector]
	public bool m_bReplaceServant = true;
	/// <summary>
	/// Frame counter for UpdatePlayerPotion; it goes up by one per frame and is reset once it
	/// reaches 32.
	/// </summary>
	int m_iNowTick;
	//离线测试伙伴
	[HideInInspector]
	public int[] m_offlineTestServants = { 1003, 1002 };
   
	//在服务器上创建武侠的坐标点同步
	public const float SERVER_WALK_TIME = 0.5f;
	/// <summary>
	/// Built in Init with SERVER_WALK_TIME; LoopServerWalk sends a walk target only when it reports
	/// IsReady, which limits how often targets reach the server.
	/// </summary>
	IcRegulator m_serverWalkRegulator;
	/// <summary>
	/// Pending-send flag: set by the public SendServerMoveTo and cleared by LoopServerWalk when it
	/// takes the target.
	/// </summary>
	bool        m_sendServerWalk;
    /// <summary>
    /// Latest requested walk target in server coordinates; later requests overwrite it before it is
    /// sent.
    /// </summary>
    int m_moveDestServerX;
    int m_moveDestServerY;
    /// <summary>
    /// Last target actually written to a packet; LoopServerWalk passes it with the new target to
    /// CUtil.CheckRoundIn and skips the send when that returns true.
    /// </summary>
    int m_lastSendMoveDestServerX;
    int m_lastSendMoveDestServerY;
	/// <summary>
	/// When set, the next private SendServerMoveTo call sends nothing and clears the flag.
	/// </summary>
	public bool m_bFarceStop;
	#endregion
	
	/// <summary>
	/// init and message
	/// </summary>
	public bool Init()
	{
		// Until Init runs the regulator is null, and LoopServerWalk returns early every frame, so
		// no walk target is sent.
		m_serverWalkRegulator = new IcRegulator(SERVER_WALK_TIME,false);
		m_sendServerWalk = false;
		return true;
	}
	
	/// <summary>
	/// add a delay event,it will execute delay event after iDelayTime seconds
	/// </summary>
	/// <param name="eType">e type.</param>
	/// <param name="iDelayTime">i delay time.</param>
	/// <param name="iValue">i value.</param>
	/// <param name="iExtraValue">i extra value.</param>
	/// <param name="szValue">sz value.</param>
	/// <param name="position">position.</param>
	public void AddDelayEvent(eDelayEventType eType, float iDelayTime, long iValue, long iExtraValue, string szValue, Vector3 position)
    {
        // The start time is Time.time, so the event is due once Time.time - iStartTime >=
        // iDelayTime; added at 10.0 with a delay of 1.5, it fires on the first frame at or after
        // 11.5. Time.time follows Time.timeScale, so the timeScale command speeds up or slows
        // these delays.
        IcDelayEvent data = new IcDelayEvent();
        data.eEventType = eType;
        data.iStartTime = Time.time;
        data.iDelayTime = iDelayTime;
        data.iValue = iValue;
        data.iExtraValue = iExtraValue;
        data.strValue = szValue;
		data.position = position;

        m_oDelayEvent.Add(data);
    }
	
	/// <summary>
	/// add a delay func event,it will call delay func after iDelayTime seconds
	/// </summary>
	/// <param name="eType">e type.</param>
	/// <param name="iDelayTime">i delay time.</param>
	/// <param name="delayFunc">delay func.</param>
	/// <param name="iId">i identifier.</param>
	/// <param name="position">position.</param>
	public void AddDelayFunc(eDelayFuncType eType, float iDelayTime, IcDelayEvent.DelayFunc delayFunc, long iId, Vector3 position)
	{
		// A null callback is dropped before anything is queued.
		if (delayFunc == null)
			return;
		
		 IcDelayEvent data = new IcDelayEvent();
		 
		 // Every callback is stored under the single eDelayEventCallFunc type; the role id goes
		 // into iExtraValue, which HandleDelayEvent uses to check that the role still exists
		 // before calling.
		 data.eEventType = eDelayEventType.eDelayEventCallFunc;
		 data.iStartTime = Time.time;
		 data.iDelayTime = iDelayTime;
		 data.iExtraValue = iId;
		 data.position = position;
		 data.eFuncType = eType;
		 // The event is new, so after += its delegate holds just this one callback.
		 data.delayFunc += delayFunc;
		 
		 m_oDelayEvent.Add(data);
	}
    
	public void AddDelaySkill(float iDelayTime, long casterRoleId, long targetRoleId, CBaseSkill skill)
	{
		IcDelayEvent data = new IcDelayEvent();
        data.eEventType = eDelayEventType.eDelaySkill_NoCasterAction;
        data.iStartTime = Time.time;
        data.iDelayTime = iDelayTime;
        // Caster id goes in iValue and target id in iExtraValue, the same two fields the other
        // event types use for their values.
        data.iValue = casterRoleId;
        data.iExtraValue = targetRoleId;
		data.skill = skill;
		
		m_oDelayEvent.Add(data);
	} 
    
    #region 处理延迟事件
    void LoopDelayEvent()
    {
        // Walks backwards so RemoveAt(i) only shifts entries already visited; a forward loop would
        // skip the entry after each removal. Events queued during a handler (a Lua script or
        // callback calling AddDelayEvent) are appended past i and wait for the next frame.
        for (int i = m_oDelayEvent.Count - 1; i >= 0; i--)
        {
            IcDelayEvent data = m_oDelayEvent[i];

            // HandleDelayEvent returns true whenever the delay has passed, whether or not the
            // event's action ran, so each event is handled at most once and then removed.
            if (HandleDelayEvent(data))
            {
                m_oDelayEvent.RemoveAt(i);
            }
        }
    }
	
	bool HandleDelayEvent(IcDelayEvent data)
    {
        // Not yet due: the event stays in the list and is checked again next frame.
        if (Time.time - data.iStartTime < data.iDelayTime)
        {
            return false;
        }

        switch(data.eEventType)
        {
            case eDelayEventType.eDelayEventScript:
                {
                    // g_ScriptRole is swapped to the event's role for the run of the Lua file and
                    // then put back, so the script sees that role and the caller's script role is
                    // kept after it returns.
                    IcRole preScriptRole = CGameWorld.g_ScriptRole;
                    long id = data.iValue;
                    CGameWorld.g_ScriptRole = CGameWorld.GetRoleManager().GetRole(id);

                    IcLuaEngine.ExecLuaFile(data.strValue);

                    CGameWorld.g_ScriptRole = preScriptRole;
                    break;
                }
            case eDelayEventType.eDelayEventCreateRole:
                {
                    int roleId = (int)data.iValue;
                    CGameWorld.GetRoleManager().CreateRole(roleId, data.position, Quaternion.identity);
                    break;
                }
			case eDelayEventType.eDelayEventCallFunc:
				{
					// Only callbacks of type Role are handled, and only while the role with id
					// iExtraValue can still be found; otherwise the event is removed without
					// calling.
					if (data.eFuncType == eDelayFuncType.Role)
					{
						long id = data.iExtraValue;
						IcRole role = CGameWorld.GetRoleManager().GetRole(id);
                        if (role != null) // 如果没消失则攻击
                        {
                            data.CallDelayFunc();
                        }
					}
				}
				break;
			case eDelayEventType.eDelayAccumulation:
				break;
			case eDelayEventType.eDelayAccumulationDamage:
				{
					// 蓄力攻击,并约束在 | m_fFrameEffectRange |范围内
					long roleId = data.iValue;
					// The range arrives as text: ClientRunScript case 5 queues this event with
					// range.ToString().
					float range = CUtil.ParseFloat(data.strValue);

					IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
					
					if (role != null && role.IsAlive())
					{
						if (CGameWorld.FightRole().IsAlive())
						{
							// Squared distances avoid a square root: with range 2.5 the limit is
							// 6.25, and a fight role 2 away on x and 1.5 on z gives 4 + 2.25 =
							// 6.25, which still counts as inside.
							Vector3 dir = CGameWorld.FightRole().GetPosition() - data.position;
							float distanceSqr = dir.sqrMagnitude;
							
							if (distanceSqr <= (range * range))
							{
								// 更换到蓄力帧状态
								if (!CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
								{
									IcRole preScriptRole = CGameWorld.g_ScriptRole;
									CGameWorld.g_ScriptRole = role;
									// The script path is built from the role's type id, with
									// g_ScriptRole set to that role while it runs.
									IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/accumulation", role.GetTypeId()));
									CGameWorld.g_ScriptRole = preScriptRole;
								}
							}
						}
					}
				}
				break;
			case eDelayEventType.eDelaySkill_NoCasterAction:
				break;
        }

        return true;
    }
    #endregion

	void Update()
	{
		// Nothing below runs until the app reports init.
		if( !CGameWorld.GetApp().init )
		{
			return;
		}
		// Per-frame order: joystick direction and delay events, potion countdown, auto potion,
		// walk-target send, then reconnect UI.
		UpdateGameHander();
		UpdatePotionTime();
		UpdatePlayerPotion();
		
		//send server walk target
		LoopServerWalk();
		
        HandleReconnectWaitingUI();
    }
	public void UpdateGameHander()
	{
		UpdateJoystickDir();
		LoopDelayEvent();
	}

	//读取角色信息
	public bool ReadAllRoleInfo(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
		// Becomes true if any of the three slots carries a positive role id.
		bool exitRole = false;
		for (int i=0;i<3;i++)
		{
			if (m_oRoleInfo[i] != null)
			{
				m_oRoleInfo[i].Clear();
			}
		}
		// Packet layout: for each of three slots an int role id, followed by that role's details
		// only when the id is positive; then an int server time. For ids 0, 57, 0 only slot 1
		// reads details, m_roleId ends as 57 and the method returns true; with several positive
		// ids m_roleId keeps the last one.
		for (int i=0;i<3;i++)
		{
			int roleId = pPacket.ReadInt();
			IcLoginRoleInfo info = new IcLoginRoleInfo();
			info.m_iDataId = roleId;
			if (roleId > 0)
			{
				m_roleId = roleId;
				info.ReadInfo(pPacket);
				exitRole = true;
			}
			m_oRoleInfo[i] = info;
		}
		
		// The server time is read after all three slots, so the slot loop must consume exactly
		// what the server wrote.
		CGameWorld.GetApp().serverTime = pPacket.ReadInt();
		
		return exitRole;
		
	}
	
	//增加角色
	public bool AddPlayerRole(CG_CmdPacket pPacket)
	{
		if (pPacket==null)
		{
			return false;
		}
		
		 IcLoginRoleInfo roleinfo = new  IcLoginRoleInfo();
		 // Packet layout: byte slot index, int role id, role details. The whole packet is read
		 // before RefreshRoleInfo, which ignores indices outside 0..2.
		 byte index = pPacket.ReadByte();
		 int roleID =pPacket.ReadInt();
		 roleinfo.m_iDataId = roleID;
		 roleinfo.ReadInfo(pPacket);
		
		RefreshRoleInfo(index,roleinfo);
		return true;
	}
	
	//删除角色
	public bool DeletePlayerRole(CG_CmdPacket pPacket)
	{
		if (pPacket==null)
		{
			return false;
		}
		
		byte pos =pPacket.ReadByte();
		int nNeedSecond = pPacket.ReadInt();
            
		//如果需要删除延迟时间大于0，那么将改角色置位删除延迟，同时存储删除时间
		IcLoginRoleInfo roleinfo = null;
        // A positive wait keeps the existing slot entry and stores the pending delete time on it;
        // zero or less puts a fresh empty info object in the slot.
        if ( nNeedSecond >0)
        {
            roleinfo = m_oRoleInfo[pos];
            roleinfo.m_iDelayKillTime = nNeedSecond;
        }
        else //如果时间到达，那么经角色删除
        {
            roleinfo = new IcLoginRoleInfo();
        }
        RefreshRoleInfo(pos, roleinfo);
		return true;
	}
	
	void RefreshRoleInfo(int index,IcLoginRoleInfo info)
	{
		// Indices outside the slot array are ignored, leaving the slots as they were.
		if (index<0||index>= m_oRoleInfo.Length)
	    {
			return;
		}
		m_oRoleInfo[index]= info;
	}

	public bool GetLoginRoleInfo(List<IcLoginRoleInfo> listInfo)
	{
		if (listInfo == null)
		{
			listInfo = new List< IcLoginRoleInfo>();
		}
		// Copies all three slots, null entries included, and returns true if any non-null entry
		// has a non-zero data id.
		listInfo.Clear();
		foreach(  IcLoginRoleInfo data in m_oRoleInfo)
		{
			listInfo.Add(data);
		}
		
		foreach(  IcLoginRoleInfo info in listInfo)
		{
			if (info != null && info.m_iDataId != 0)
			{
				return true;
			}
		}
		return false;
	}

	// 选择角色
	// index从0开始
	public bool SelectRole(int index)
	{
		// With no login connection object the call counts as done and returns true.
		CNet net = CGameWorld.GetApp().LoginNet;
		if (net == null)
		{
			return true;
		}
		
		// When not connected it starts a reconnect to the stored server address and returns false
		// without sending.
		if (net.GetTcpState() != ENetState.NET_STATE_CONNECTED)
		{
			CGameWorld.GetApp().ConnectLoginServer(CGameWorld.GetApp().ServerIp, CGameWorld.GetApp().ServerPort);
			return false;
		}
		CG_CmdPacket packet = net.BeginWrite();
		if (packet != null)
		{
			// The chosen index is stored on the app before the select packet is written.
			CGameWorld.GetApp().m_cachedSelectedRoleIndex = index;
			packet.WriteShort(CmdDefine.c2l_login_server);
			packet.WriteByte(CmdDefine.LOGIN_SELECT_ROLE);
			packet.WriteByte((sbyte)index);
			net.Send(packet);
		}
		return true;
	}

	// 取消删除
	public bool CancleDeleteRole(int index)
	{
		CNet net = CGameWorld.GetApp().LoginNet;

		if (net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort(CmdDefine.c2l_login_server);
				packet.WriteByte(CmdDefine.LOGIN_QUXIAO_DELETE);
				packet.WriteByte((sbyte)index);
				net.Send(packet);
			}
		}

		return true;
	}

	// 创建角色
	public bool CreateRole(string strRoleName, sbyte typeIndex,int uiPos,int iPhyle)
	{
		// Checks run in order (type 0..9, name length, forbidden words) and stop at the first
		// failure with its own message.
		if (typeIndex < 0 || typeIndex >= 10)
		{
			IcMessageQueue.PushMessage(Language.Get("LoginInError_61"));
			return false;
		}

		// 名字长度
		int iLen = CUtil.GetServerEncodingLength(strRoleName);
		// Length is measured in the server's encoding and must be 4 to 16 inclusive.
		if( iLen < 4 || iLen > 16)
		{
			IcMessageQueue.PushMessage(Language.Get("LoginInError_63"));
			return false;
		}
		
		// 屏蔽字
		if (!CForbidName.CheckForbidName(strRoleName) || !CForbidName.CheckNameOk(strRoleName))
		{
			IcMessageQueue.PushMessage(Language.Get("LoginInError_64"));
			return false;
		}

		// Any value other than 1 or 2 is sent as 1.
		if (iPhyle != 1 && iPhyle != 2)
		{
			iPhyle = 1;
		}
		
		CNet net = CGameWorld.GetApp().LoginNet;
		
		if(net == null)
		{
			return false;
		}
		
		if (net.GetTcpState() != ENetState.NET_STATE_CONNECTED)
		{
			IcMessageQueue.PushMessage("Koneksi Anda Terputus/Tidak stabil. Coba Beberapa saat lagi.");
			CGameWorld.GetApp().ConnectLoginServer(CGameWorld.GetApp().ServerIp, CGameWorld.GetApp().ServerPort);
			return false;
		}

		CG_CmdPacket packet = net.BeginWrite();
		if (packet != null)
		{
			packet.WriteShort(CmdDefine.c2l_login_server);
			packet.WriteByte(CmdDefine.LOGIN_CREATE);
			
			// 类型
			packet.WriteByte(typeIndex);
			
			// 名字
			packet.WriteString(strRoleName);
			
			// After the type byte and name come this value, a zero byte, and the UI slot position
			// as a signed byte.
			packet.WriteByte((byte)iPhyle);
			
			packet.WriteByte(0);
			//发送角色位置，用来服务器存储角色创建的角色位置
			packet.WriteByte((sbyte)uiPos);
			
			net.Send(packet);
			
			// A create-role wait UI is opened only after the packet has been sent.
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeCreateRole, null);

			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true even when there is no connection or packet and nothing was sent.
	/// </summary>
	public bool QuitLoginServer()
	{
		CNet net = CGameWorld.GetApp().LoginNet;
		if (net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort(CmdDefine.c2l_login_server);
				packet.WriteByte(CmdDefine.LOGIN_QUXIAO_CREATE);
				net.Send(packet);
			}
		}
		return true;
	}

	// 点选角色
	bool HandleSelection(GameObject go)
	{
		// Looks up the IcEntity on the clicked object and selects its role for the main role;
		// false when any step finds nothing.
		if (go != null)
		{
			IcEntity entity = go.GetComponent<IcEntity>();
			if (entity != null)
			{
				IcRole role = entity.GetRole();
				if (role != null)
				{
					CGameWorld.MainRole().SelectedRole(role, true);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 与服务器端代码同步??
	/// </summary>
	/// <param name="keywords"></param>
	/// <returns></returns>
	bool ExecClientCommand( string[] keywords)
	{
		// Empty input counts as handled.
		if (keywords == null || keywords.Length == 0) 
		{
			return true;
		}
		
		// This background call runs for every command, matched or not.
		IcCommonUIManager.Instance.SetGameBackground(0,false);
		string cmd = "goto";
		
		// Each command name is compared case-insensitively. Some branches return true; others fall
		// through to the later checks and end at the final return false, and a false result lets
		// CheckChat go on treating the text as a chat message.
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			// Offline, "goto x z" teleports the fight role to server grid point (x, z) and always
			// returns true.
			if (!CGameWorld.IsGameOnline())
			{
				if (keywords.Length >= 3)
				{
					int serverX = CUtil.ParseInt(keywords[1]);
					int serverZ = CUtil.ParseInt(keywords[2]);
					Vector3 pos = CGameWorld.GetSceneManager().GetPosition(serverX, serverZ);
					CGameWorld.FightRole().TelePort(pos);
				}
				return true;
			}
			else if (keywords.Length == 1)
			{
				// Online, a bare "goto" teleports the fight role to its own last server position;
				// online with arguments nothing here matches and the text goes on as chat.
				int x = CGameWorld.FightRole().m_serverPositionX;
				int z = CGameWorld.FightRole().m_serverPositionZ;
				Vector3 pos = CGameWorld.GetSceneManager().GetPosition(x, z);
				CGameWorld.FightRole().TelePort(pos);
				
				return true;
			}
		}
		if (!CGameWorld.IsGameOnline())
		{
			// Offline only: "teleport x z" takes world x and z directly and leaves y at 0.
			cmd = "teleport";
			if (string.Compare(keywords[0], cmd, true) == 0)
			{
				if (keywords.Length >= 3)
				{
					Vector3 pos = Vector3.zero;
					pos.x = CUtil.ParseFloat(keywords[1]);
					pos.z = CUtil.ParseFloat(keywords[2]);
					

					CGameWorld.FightRole().TelePort(pos);
				}
				return true;
			}
		}
		
		cmd = "logpanel";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			if( !CGameWorld.GetUIManager().IsHasWindow("cheatspanel") )
			{
				CGameWorld.GetUIManager().AddWindow("cheatspanel", 0f, false);
			}
			else
			{
				CGameWorld.GetUIManager().RemoveWindow("cheatspanel", false);
			}
			return true;
		}

		cmd = "login";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			LoginAgain();
			return true;
		}
		
		cmd = "loginSelect";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			LoginSelectAgain();
			return true;
		}
		
		cmd = "leave";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			// Asks the map server for map 101.
			CGameWorld.GetSceneManager().ChangeToMapServer(101);
			return true;
		}
		cmd = "cleartick";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			// Stores the parsed second word in the app's m_iClearTick.
			CGameWorld.GetApp().m_iClearTick = CUtil.ParseInt(keywords[1]);
			return true;
		}
		cmd = "guildpk";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			// Opens a message box with IntoDownLvl passed as its callback.
			IcMessageBox.ShowMessage("更新场景",Language.Get("OK"),Language.Get("Cancel"), IntoDownLvl);
			return true;
		}
		
		cmd = "skill";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			int effectId = CUtil.ParseInt(keywords[1]);
			if (effectId > 0)
			{
				Vector3 pos = CGameWorld.FightRole().GetPosition();
				IcEffectBase pEffect = CGameWorld.GetEffectManager().AddEffectPosition(effectId, pos);
          		if (pEffect != null)
           		{
              		 pEffect.CreateEffect();
               		 pEffect.PlayEffect();
          		}
			}
		}
		
		cmd = "finishedtask";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			// The task number is 1-based; "finishedtask 2" selects index 1, and values outside
			// 1..3 do nothing.
			int el = CUtil.ParseInt(keywords[1]) - 1;
				
			if (el >= 0 && el < 3)
			{
				IcTask pTask = CGameWorld.GetTaskManager().GetNowTaskByIndex((ETaskIndex)el);
				if (pTask != null)
				{
					if(pTask.IsType(4))
					{
						// The loop runs once, copying m_iKillCount[0] into m_iKillNum[0] for tasks
						// of type 4.
						for (short i = 0; i < 1; ++i)
						{
							pTask.m_iKillNum[i] = pTask.m_iKillCount[i];
						}
					}
				}
			}
		}
		
		cmd = "into";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			// Map 1005 is used when no id is given; offline the map loads locally, online the
			// change goes through the map server.
			int id = 1005;
			if (keywords.Length >= 2)
			{
				id = CUtil.ParseInt(keywords[1]);
			}
			
			if (!CGameWorld.IsGameOnline())
			{
				CGameWorld.GetSceneManager().ChangeToMap(id, false, false);
			}
			else
			{
				CGameWorld.GetSceneManager().ChangeToMapServer(id);
			}
			return true;
		}
		
		cmd = "ya";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			CNet net =CGameWorld.GetApp().MapNet;
			if (net == null)
			{
				return true;
			}

			// The item id comes from the UI data manager, not from the command words.
			int iItemId = CGameWorld.GetUIDataManager().m_iXiShouItemId;
			int iOpType = CUtil.ParseInt(keywords[1]);
			int iType = 0;
			if (keywords.Length > 2)
			{
				iType = CUtil.ParseInt(keywords[2]);
			}

            CG_CmdPacket packet = net.BeginWrite();
			packet.WriteShort(CmdDefine.c2r_new_2_even);
			// Each iOpType from 1 to 4 writes its own sub-command byte, then the item id and -1;
			// types 2 and 4 also append iType as a short. Any other iOpType sends just the command
			// short.
			if (iOpType == 1)
			{
				packet.WriteByte(121);
				packet.WriteInt(iItemId);
				packet.WriteInt(-1);
			}
			if (iOpType == 2)
			{
				packet.WriteByte(123);
				packet.WriteInt(iItemId);
				packet.WriteInt(-1);
				packet.WriteShort((short)iType);
			}
			if (iOpType == 3)
			{
				packet.WriteByte(124);
				packet.WriteInt(iItemId);
				packet.WriteInt(-1);
			}
			if (iOpType == 4)
			{
				packet.WriteByte(125);
				packet.WriteInt(iItemId);
				packet.WriteInt(-1);
				packet.WriteShort((short)iType);
			}
			
			net.Send(packet);
			return true;
		}
		
		// 执行服务器端的指令
		cmd = "cmd";
		// Needs a command id; the city chat window is removed and the map window state reset
		// before the stored command runs.
		if (string.Compare(keywords[0],cmd,true ) == 0 && keywords.Length >= 2 )
		{
			int iCmdId = CUtil.ParseInt(keywords[1]);
			IcCommonUIManager.Instance.DeleteWindow("citychat",true);
			IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
			IcCmdParser.instance.Excecute(IcCmdDatabase.instance.QueryCmd(iCmdId));
		}
		
		cmd = "fps";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			IcCommonUIManager.Instance.ShowFps();
		}
		
		cmd = "showtask";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			IcCommonUIManager.Instance.DeleteWindow("citychat",true);
			IcCommonUIManager.Instance.ConnectBackPack();
		}
		
		cmd = "cell";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			for (int i = 0; i < 10; ++i)
			{
				IcChatUIData.PushMessage(string.Format(Language.Get("FormatTest"),i+1),Language.Get("Hero_System"));
			}
			
		}
		
		cmd = "cellmsg";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			for (int i = 0; i < 10; ++i)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("FormatTest"),i+1));
			}
		}
		
		cmd = "showmail";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			if (IcCommonUIManager.Instance.CityHandUIManage != null)
			{
				IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(true);
			}
		}
		
		cmd = "notshowmail";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			if (IcCommonUIManager.Instance.CityHandUIManage != null)
			{
				IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(false);
			}
		}
		
		cmd = "upmail";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			CGameWorld.GetMailDataManage().SendCheckHaveMail();
		}
		
		cmd = "resetconfig";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			PlayerPrefs.DeleteAll();
		}
		
		cmd = "setversion";
		// Compares only the first 10 characters, the length of "setversion", so any word starting
		// with it matches: "SetVersionX 1" stores "1" under Version. Exactly two words are
		// required.
		if (string.Compare(keywords[0],0,cmd,0,10,true ) == 0 && keywords.Length == 2 )
		{
			PlayerPrefs.SetString("Version",keywords[1]);
		}
		cmd = "testtxt";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			for (int i = 0; i < 10; ++i)
			{
				IcChatUIData.PushMessage(Language.Get("TextTest"),string.Empty);
			}
		}
		
		cmd = "deleterole";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			IcRoleSelected.DeleteRole(0);
		}
		
		cmd ="showwait";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			// The parsed number is cast straight to EWaitType.
			EWaitType eType = (EWaitType)CUtil.ParseInt(keywords[1]);
			CGameWorld.GetApp().WaitStart(eType, null);
		}
		
		cmd = "setshow";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			int type = CUtil.ParseInt(keywords[1]);
			int modelId = CUtil.ParseInt(keywords[2]);
			int subType = 0;
			if (keywords.Length > 3)
			{
				subType = CUtil.ParseInt(keywords[3]);
			}
			// A model id of 0 uses the main role's default show model for that type.
			if (modelId == 0)
			{
				modelId = CGameWorld.MainRole().GetDefaultEquipShowType(type);	
			}
			
			CGameWorld.MainRole().SetShowType(type, modelId, subType);
		}
		
		cmd = "xishou";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			// Sends a GM command packet with the stored item id followed by the three parsed
			// numbers as shorts, the third defaulting to 0.
			int id = CGameWorld.GetUIDataManager().m_iXiShouItemId;

			int iSoul = CUtil.ParseInt(keywords[1]);
			int iLvL = CUtil.ParseInt(keywords[2]);
			int type = 0;
			if (keywords.Length > 3)
			{
				type = CUtil.ParseInt(keywords[3]);
			}
			CNet net =CGameWorld.GetApp().MapNet;
			if (net != null)
			{
				CG_CmdPacket packet = net.BeginWrite();
				packet.WriteShort(CmdDefine.c2r_gm_command);
				packet.WriteByte(88);
				packet.WriteInt(id);
				packet.WriteShort((short)iSoul);
				packet.WriteShort((short)iLvL);
				packet.WriteShort((short)type);
				net.Send(packet);
			}
		}
		
		cmd = "setskill";
		// Needs an index and a value; the index must be 0..39 and is set on every skill of the
		// fight role. The branch returns false.
		if (string.Compare(keywords[0],cmd,true ) == 0 && keywords.Length >= 3 )
		{
			int iIndex = CUtil.ParseInt(keywords[1]);
			int iValue = CUtil.ParseInt(keywords[2]);
			CSkillContainer pSkills = CGameWorld.FightRole().GetPSkill();

			if (pSkills != null)
			{
                Dictionary<int, CBaseSkill> skills = pSkills.GetAllSkill();
                // 遍历技能
                if (skills != null)
                {
                    foreach (CBaseSkill pSkill in skills.Values)
                    {
                        if (pSkill != null && iIndex >= 0 && iIndex < 40)
                        {
                            pSkill.SetAttr(iIndex, iValue);
                        }
                    }
                }
			}

            return false;
		}
		
		cmd = "openatktext";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			CGameWorld.GetUIManager().AddWindow("attacktext", 0f, false);
			return true;
		}
		
		cmd = "quality";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			if(keywords.Length >= 2)
			{
				int iQuality = CUtil.ParseInt(keywords[1]);
				IcSystemConfig.Quality = iQuality;
			}
			return true;
		}
		
		cmd = "timeScale";
		if (string.Compare(keywords[0],cmd,true ) == 0 )
		{
			if( keywords.Length >= 2 )
			{
				float fScale = CUtil.ParseFloat(keywords[1]);
				// Scales outside 0.1..5.0 fall back to 1.0: "timeScale 8" runs at normal speed,
				// "timeScale 0.5" at half speed.
				if (fScale < 0.1f || fScale > 5.0f)
				{
					fScale = 1.0f;
				}
				Time.timeScale = fScale;
			}
			return true;
		}
		
		cmd = "gizmos";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			if( keywords.Length >= 2)
			{
				string gizmosTypeKeyWord = keywords[1];
				
				// Each sub-keyword flips one debug gizmo flag; an unknown sub-keyword changes
				// nothing.
				if( string.Compare(gizmosTypeKeyWord,"assist",true) == 0 )
				{
					CGameWorld.GetDebugGizmos().m_drawAssist = !CGameWorld.GetDebugGizmos().m_drawAssist;
				}
				else if( string.Compare(gizmosTypeKeyWord,"debug",true) == 0 )
				{
					CGameWorld.GetDebugGizmos().m_drawDebug = !CGameWorld.GetDebugGizmos().m_drawDebug;
				}
				else if( string.Compare(gizmosTypeKeyWord,"skill",true) == 0 )
				{
					CGameWorld.GetDebugGizmos().m_drawSkill = !CGameWorld.GetDebugGizmos().m_drawSkill;
				}
				else if( string.Compare(gizmosTypeKeyWord,"buf",true) == 0 )
				{
					CGameWorld.GetDebugGizmos().m_drawBuf = !CGameWorld.GetDebugGizmos().m_drawBuf;
				}
				else if( string.Compare(gizmosTypeKeyWord,"astar",true) == 0 )
				{
					CGameWorld.GetDebugGizmos().m_drawAtarPath = !CGameWorld.GetDebugGizmos().m_drawAtarPath;
				}
				else if( string.Compare(gizmosTypeKeyWord,"fight",true) == 0 )
				{
					CGameWorld.GetDebugGizmos().m_drawFight = !CGameWorld.GetDebugGizmos().m_drawFight;
				}
			}
			return true;
		}
		
		cmd = "fightDemo";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			if (keywords.Length >= 3)
			{
				int demoId = CUtil.ParseInt(keywords[1]);
				// A second value of 1 plays the demo inverted; any other value plays it normally.
				// The demo object is created on first use.
				int bInverse = CUtil.ParseInt(keywords[2]);
				
				IcFightDemo fightDemo = CGameWorld.GetFightManager().GetFightDemo();
				if ( fightDemo == null )
				{
					fightDemo = CGameWorld.GetFightManager().CreateFightDemo();
				}
				
				if (fightDemo != null)
				{
					IcFightDemoData data = CGameWorld.GetFightManager().GetFightDemoData(demoId, bInverse== 1? true:false);
					if (data != null)
					{
						fightDemo.Play(data);
					}
					else
					{
						IcLog.LogError(string.Format("fightDemoData {0} not found.",demoId), null);
					}
				}
				
			}
			return true;
		}
		
		cmd = "tiantianyule";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			IcCommonUIManager.Instance.OpenWindow("fumopkbetpanel", false, true);
			return true;
		}
		
		cmd = "tip1";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			IcCommonUIManager.Instance.m_fuMoPKBetUIManager.ShowResultTip(true);
			return true;
		}
		
		cmd = "tip0";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			IcCommonUIManager.Instance.m_fuMoPKBetUIManager.ShowResultTip(false);
			return true;
		}
		
		cmd = "guozhantest";
		if (string.Compare(keywords[0],cmd,true ) == 0)
		{
			CGameWorld.GetUIManager().AddWindow("guozhanpanel", 0f, false);
			IcWindow window = CGameWorld.GetUIManager().GetWindow("guozhanpanel");
			if (window != null)
			{
				// A new IcGuoZhanClient component is added to the window each time this command
				// runs.
				IcGuoZhanClient client = window.gameObject.AddComponent<IcGuoZhanClient>();
				if (client != null)
				{
					client.test();
				}
			}	
			
			return true;
		}
		// No command matched: false tells ParseText the text was not handled.
		return false;
	}
	/// <summary>
	/// Callback for the guildpk message box: sets a download entry and opens the scene update
	/// panel.
	/// </summary>
	private void IntoDownLvl(object[] arg)
	{
		IcUpdateLvl.SetDownFile("fmz2_shouren2", "");
		
		IcCommonUIManager.Instance.OpenWindow("SceneUpdatepanel", true, false);
	}
	
	void ProcessDebugOp()
	{
		// Requires GM power 1 or more; shift plus a left mouse release turns the clicked ground
		// point into server grid coordinates and sends "/goto x y" through SendChat, which moves
		// any "/" message to the system channel.
		if(CGameWorld.GetApp().GMPower < 1)
		{
			return;
		}

		if(Input.GetMouseButtonUp(0) && Input.GetKey(KeyCode.LeftShift))
		{
			Vector3 vWorldPosition = CGameWorld.GetSceneManager().ScreenToGroundPosition(Input.mousePosition);

			int serverPosX, serverPosY;
			CGameWorld.GetSceneManager().GetServerPosition(vWorldPosition, out serverPosX, out serverPosY);

			string cmd = string.Format("/goto {0} {1}", serverPosX, serverPosY);

			// 传送用的,通过聊天指令发送
			CGameWorld.GetGameHandler().SendChat((sbyte)EChatType.EChatType_World, cmd, null);
		}
	}
	#region JoyStickDir && PotionCoolDown func
	void UpdateJoystickDir()
	{
		// Reset every frame, so a frame with no input leaves a zero direction.
		m_joystickDir = Vector3.zero;
		
		Vector2 dir = Vector2.zero;

		if (IcJoystick.instance != null)
		{
			dir = IcJoystick.instance.direction;
		}
		// The stick binder's non-zero direction replaces the on-screen joystick, except during
		// drama.
		if (!CGameWorld.GetApp().IsDrama() && IcStickBinder.Instance != null && IcStickBinder.Instance.GetDirection() != Vector2.zero)
		{
			dir = IcStickBinder.Instance.GetDirection();
		}
		
		if (dir != Vector2.zero)
		{
			// Stick (x, y) maps to (x, 0, y), is turned by the camera, then flattened and
			// normalized, so pushing up moves along the camera's forward on the ground. With the
			// camera pitched 45 degrees down looking along +z, (0, 1) becomes about (0, -0.71,
			// 0.71), then (0, 0, 0.71), then (0, 0, 1).
			m_joystickDir = new Vector3(dir.x, 0, dir.y);
			
			// 计算最终方向
			if (m_cameraTrans == null)
			{
				m_cameraTrans = CGameWorld.GetCameraManager().mainCamera.transform;
			}
			
			if (m_cameraTrans != null)
			{
				m_joystickDir = m_cameraTrans.TransformDirection(m_joystickDir);
			}
			
			m_joystickDir.y = 0;
			m_joystickDir.Normalize();
		}
	}

	//获取摇杆方向 
	public Vector3 GetJoystickDir()
	{
		return m_joystickDir;
	}

	public int[] GetPotionCoolDown()
	{
		return m_iPotionCoolDown;
	}
	/// <summary>
	/// Remaining seconds divided by the full cooldown in seconds: 1 right after use, falling to 0.
	/// With a 3000 ms cooldown and 1.2 s left it returns 1.2 / 3 = 0.4; an out-of-range index or a
	/// zero entry in either array gives 0.
	/// </summary>
	public float GetCdRate(int iCoolIndex)
	{
		if (iCoolIndex >= 0 && iCoolIndex < 5)
		{
			if (m_iPotionCoolDown[iCoolIndex] == 0 || m_fPotionTime[iCoolIndex] == 0)
				return 0.0f;
			else
			{
				return m_fPotionTime[iCoolIndex] / (m_iPotionCoolDown[iCoolIndex] / 1000.0f);
			}
		}
		else
		{
			return 0.0f;
		}
	}

	/// <summary>
	/// Remaining seconds for the slot, or 0 for an out-of-range index or a zero entry; the value
	/// can be slightly negative for one frame, and callers test &lt;= 0 for ready.
	/// </summary>
	public float GetPotionTime(int iCoolIndex)
	{
		if (iCoolIndex >= 0 && iCoolIndex < 5)
		{
			if (m_iPotionCoolDown[iCoolIndex] == 0 || m_fPotionTime[iCoolIndex] == 0)
				return 0.0f;
			else
			{
				return m_fPotionTime[iCoolIndex];
			}
		}
		else
		{
			return 0.0f;
		}
	}

	/// <summary>
	/// Counts each running timer down by frame time. A timer that passes below zero stays negative
	/// for one frame and is set to 0 the next: 0.01 left with a 0.016 frame becomes -0.006, then 0.
	/// </summary>
	void UpdatePotionTime()
	{
		for(int i = 0; i < m_iPotionCoolDown.Length; ++i)
		{
			if (m_fPotionTime[i] == 0)
			{
				continue;
			}
			if (m_fPotionTime[i] > 0)
			{
				m_fPotionTime[i] -= Time.deltaTime;
			}
			else
			{
				m_fPotionTime[i] = 0;
			}
		}
	}
	// 使用腰带中的药剂
	public void SetPostionCooldown(CIsItem pItem)
	{
		if (pItem == null)
			return;
		
		EIsType eType = pItem.m_eType;
		// Only item types 64 to 76 start a cooldown.
		if ((int)eType < 64||(int)eType > 76 )
		{
			return;
		}
		
		int type = pItem.m_iVNum2;
		// The item's m_iVNum2 picks the slot 0..4. The full cooldown is stored only the first time
		// a slot is used, while the remaining time is reset on every use, so GetCdRate divides by
		// the first cooldown seen.
		if (type >= 0 && type < 5)
		{
			if (m_iPotionCoolDown[type] == 0)
			{
				m_iPotionCoolDown[type] = pItem.m_iCoolDown;
			}
			m_fPotionTime[type] = pItem.m_iCoolDown / 1000.0f;
		}
	}
	public void SetFirstPotish()
	{
		// For each of the three known potion ids found in the backpack, the id is written to its
		// potion config slot.
		CIsContainer con = CGameWorld.MainRole().GetBackPack();
		if (con != null)
		{
			CIsObject item = con.QueryItemByTypeId(POTISH_HP_ID);
			if (item != null)
			{
				IcSystemConfig.PotionItemSet(0,POTISH_HP_ID);
			}
			item = con.QueryItemByTypeId(POTISH_MP_ID);
			if (item != null)
			{
				IcSystemConfig.PotionItemSet(2,POTISH_MP_ID);
			}
			item = con.QueryItemByTypeId(POTISH_YONGBIN_ID);
			if (item != null)
			{
				IcSystemConfig.PotionItemSet(4,POTISH_YONGBIN_ID);
			}
		}
	}

	void UpdatePlayerPotion()
	{
		// Auto potion runs only after the full login.
		if (!CGameWorld.GetApp().LoginAllOk)
		{
			return;
		}

		// One 32-frame cycle: main role HP is checked on tick 20, MP on tick 25 and servants on
		// tick 30, then the counter resets, so each check runs once every 32 frames (about 0.53 s
		// at 60 fps). Early returns skip the reset, and the next frame that reaches the end with a
		// count of 32 or more resets it.
		m_iNowTick++;
		if (m_mainRole == null)
		{
			m_mainRole = CGameWorld.MainRole();
		}
		if (m_cContainer == null && m_mainRole != null)
		{
			m_cContainer = CGameWorld.MainRole().GetBackPack();
		}

		if (m_cContainer == null)
		{
			return;
		}
        // A dead main role skips all potion checks while the counter keeps rising.
        if (m_mainRole.GetAttr((int)ERoleAttr.ERA_HP) < 1)
		{
			return;
		}
		int iNowRate = 0;
		int iTypeId = 0;
		if (m_iNowTick == 20)
		{
			iNowRate = m_mainRole.GetHpRate();
			// HP uses config thresholds and items 0 and 1; MP uses 2 and 3; servants use 4 and 5.
			iTypeId = GetPotionItemTypeId(iNowRate, IcSystemConfig.PotionSetGet(0), IcSystemConfig.PotionSetGet(1), IcSystemConfig.PotionItemGet(0), IcSystemConfig.PotionItemGet(1));
			if (iTypeId > 0)
			{
				CIsObject item = m_cContainer.QueryItemByTypeIdMin(iTypeId);
				if (item != null)
				{
					int iIndex = item.m_pItem.m_iVNum2;
					// The potion is used only when its own cooldown slot (from m_iVNum2) has run
					// out and TryUseItem agrees.
					if (GetPotionTime(iIndex) <= 0 && CGameWorld.MainRole().TryUseItem(item,false, 1, 0)==true)
					{
						CGameWorld.MainRole().UseItem(item, 1, 0, false);
					}
				}
			}
		}

		if (m_iNowTick == 25)
		{
			iNowRate = m_mainRole.GetMpRate();
			iTypeId = GetPotionItemTypeId(iNowRate, IcSystemConfig.PotionSetGet(2), IcSystemConfig.PotionSetGet(3), IcSystemConfig.PotionItemGet(2), IcSystemConfig.PotionItemGet(3));
			if (iTypeId > 0)
			{
				CIsObject item = m_cContainer.QueryItemByTypeIdMin(iTypeId);
				if (item != null)
				{
					int iIndex = item.m_pItem.m_iVNum2;
					if (GetPotionTime(iIndex) <= 0 && CGameWorld.MainRole().TryUseItem(item,false, 1, 0)==true)
					{
						CGameWorld.MainRole().UseItem(item, 1, 0, false);
					}
				}
			}
		}

		if (m_iNowTick == 30)
		{
			for (int i = 0, iLen = CGameWorld.MainRole().m_fightServants.Count; i < iLen; ++i)
			{
				IcRole pServant = CGameWorld.MainRole().m_fightServants[i];
                if (pServant.GetAttr((int)ERoleAttr.ERA_HP) < 1)
				{
					// A dead servant ends the servant pass for this cycle, so servants after it in
					// the list are not checked.
					return;
				}

				iNowRate = pServant.GetHpRate();
				iTypeId = GetPotionItemTypeId(iNowRate, IcSystemConfig.PotionSetGet(4), IcSystemConfig.PotionSetGet(5), IcSystemConfig.PotionItemGet(4), IcSystemConfig.PotionItemGet(5));

				if (iTypeId > 0 && GetPotionTime(2) <= 0)
				{
					CIsObject item = m_cContainer.QueryItemByTypeIdMin(iTypeId);
					if (item != null && CGameWorld.MainRole().TryUseItem(item,false, 1, 0)==true)
					{
						int sid = pServant.m_iDataId;
						// The servant's data id is passed as the UseItem target.
						CGameWorld.MainRole().UseItem(item, 1, sid, false);
					}
				}
			}
		}
		
		if (m_iNowTick < 32)
		{
			return;
		}
		
		m_iNowTick = 0;
	}
	
	/// <summary>
	/// Picks the item tied to the lower threshold first, comparing the rate with strict &lt;. With
	/// set1 = 30 and set2 = 60: rate 25 gives item 1, rate 45 gives item 2, rate 70 gives 0. If the
	/// first pick has no item configured (id below 1), the other threshold is tried.
	/// </summary>
	int GetPotionItemTypeId(int iNowRate, int iPotionSet1, int iPotionSet2, int iTypeId1, int iTypeId2)
	{
		int iTypeId = 0;
		if (iPotionSet1 < iPotionSet2)
		{
			if (iNowRate < iPotionSet1)
			{
				iTypeId = iTypeId1;
			}
			if (iTypeId < 1)
			{
				if (iNowRate < iPotionSet2)
				{
					iTypeId = iTypeId2;
				}
			}
		}
		else
		{
			if (iNowRate < iPotionSet2)
			{
				iTypeId = iTypeId2;
			}
			if (iTypeId < 1)
			{
				if (iNowRate < iPotionSet1)
				{
					iTypeId = iTypeId1;
				}
			}
		}
		return iTypeId;
	}

	/// <summary>
	/// Only records the target and sets the pending flag; LoopServerWalk sends it, and calls before
	/// then overwrite the target so only the latest is sent.
	/// </summary>
	public void SendServerMoveTo(Vector2 serverTarget)
	{
		m_sendServerWalk = true;
		CGameWorld.GetSceneManager().GetServerPosition(serverTarget,out m_moveDestServerX,out m_moveDestServerY);
	}
	
	void SendServerMoveTo(short serverX,short serverY)
	{
		if (m_bFarceStop)
		{
			m_bFarceStop = false;
			return;
		}
		
		CNet net = CGameWorld.GetApp().MapNet;
		
		if(net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			
			if (packet != null)
			{
				
				packet.WriteShort(CmdDefine.c2r_walk_to);
				// Coordinates go out as shorts; LoopServerWalk casts the ints, so a value of 40000
				// would be sent as -25536.
				packet.WriteShort(serverX);
				packet.WriteShort(serverY);
				
				net.Send(packet);
				 // The last-sent target is updated only when a packet was actually written.
				 m_lastSendMoveDestServerX = serverX;
               m_lastSendMoveDestServerY = serverY;
				if( CGameWorld.GetDebugGizmos().m_drawAssist )
				{
					Vector3 serverPosition = CGameWorld.GetSceneManager().GetPosition(serverX,serverY,eMapHeightType.raycast);
					CGameWorld.GetDebugGizmos().DrawSphere(eDebugGizmosType.sendRolePosition, CGameWorld.MainRole().GetId(),serverPosition,0.2f,Color.blue);
				}
			}
		}	
	}
	
	void LoopServerWalk()
	{
		if( !m_sendServerWalk )
		{
			return;
		}
		
		if( m_serverWalkRegulator == null )
		{
			return;
		}
		
		if( !m_serverWalkRegulator.IsReady() )
		{
			return;
		}

		// The pending flag is cleared before the proximity check, so a skipped target is not tried
		// again until a new request arrives.
		m_sendServerWalk = false;
		
		if(CUtil.CheckRoundIn(m_lastSendMoveDestServerX,m_lastSendMoveDestServerY,m_moveDestServerX,m_moveDestServerY,1))
		{
			return;
		}

		SendServerMoveTo((short)m_moveDestServerX,(short)m_moveDestServerY);
	}
	#endregion
	public void InitOfflineGameData()
	{
	}
	
	/// <summary>
	/// The disconnect stamps are read as in HandleReconnectWaitingUI (negative when connected).
	/// With the login link up, it goes on only after the map link has been down for more than 10 s,
	/// closing the login link first: map loss stamped at 100 s returns at 109 and goes on at 111.
	/// </summary>
	public void ConnectLoginAgain()
    {
		CNet net = CGameWorld.GetApp().LoginNet;
        if (net == null)
        {
		    return;
		}
        if (net.m_fDisconnectLogin < 0)
        {
		    CNet mapNet = CGameWorld.GetApp().MapNet;
            if( mapNet != null && mapNet.m_fDisconnectLogin > 0)
            {
                if (mapNet.m_fDisconnectLogin + 10.0f<Time.time)
                {
                    net.OnClose(false);
				}
                else
                {
                    return;
                }
			}
            else
            {
                return;
            }
		}

		CBaseMap pMap = CGameWorld.GetMap();
        if (pMap != null)
        {
		    // On the main city map it reconnects to the stored login address and stops there; with
		    // no map it does nothing; on any other map everything is cleared back to account
		    // input.
		    if (pMap.IsMainCityMap())
            {
		        if (net.Connect(CGameWorld.GetApp().m_cachedLoginIP, CGameWorld.GetApp().m_cachedLoginPort))
		        {
		        }
				return;
            }
		}
		else
        {
            return;
		}

		ClearAll(true);
	}

	// 处理重连等待界面的开启和关闭
	void HandleReconnectWaitingUI()
    {
		if (!CGameWorld.GetApp().LoginAllOk)
        {
		    return;
		}

		CNet loginNet = CGameWorld.GetApp().LoginNet;
		CNet mapNet = CGameWorld.GetApp().MapNet;
        if (loginNet == null || mapNet == null)
        {
		    return;
		}

        // Both links connected marks the connection good and closes any wait UI; either link down
        // opens the reconnect wait UI once. A stamp of exactly 0 matches neither branch.
        if (loginNet.m_fDisconnectLogin < 0 && mapNet.m_fDisconnectLogin < 0)
        {
			isLink = true;
		    if (CGameWorld.GetApp().IsWaitUIOpen())
            {
			    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeAgainLogin);
			}
		}
		else if (loginNet.m_fDisconnectLogin > 0 || mapNet.m_fDisconnectLogin > 0)
        {
		    if (!CGameWorld.GetApp().IsWaitUIOpen() && isLink)
            {
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeAgainLogin, WaitTypeAgainLoginCB);
			}
		}
    }
	
	/// <summary>
	/// Called by the reconnect wait UI; clears isLink so the wait UI is not reopened until both
	/// links report connected again, then offers a full relogin on OK.
	/// </summary>
	private void WaitTypeAgainLoginCB()
	{
		isLink = false;
		IcMessageBox.ShowMessage(Language.Get("error_login_server_notstart"),Language.Get("OK"),string.Empty,(object[] org) =>
			{
				LoginAgain();
			});
	}

	// 重新登录
	public void LoginAgain()
    {
		// 断开数据连接
		CNet mapNet = CGameWorld.GetApp().MapNet;
		// The leave packet is written before ClearAll(true), which closes both connections.
		if (mapNet != null)
		{
			CG_CmdPacket packet = mapNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort(CmdDefine.c2r_leave_game);
				packet.WriteByte(CmdDefine.LEAVEGAME_PWD);
				mapNet.Send(packet);
			}
		}

		ClearAll(true);
	}
	// 返回到选择角色界面
	public void LoginSelectAgain()
    {
		// Data is cleared first but connections stay open, so the leave-to-select packet can still
		// go out over the map connection.
		ClearAll(false);
		
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket packet = mapNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort(CmdDefine.c2r_leave_game);
				packet.WriteByte(CmdDefine.LEAVEGAME_SELECT);
				mapNet.Send(packet);
			}
		}
	}
	
	public void ClearAll(bool bReLogin)
    {	
		// A full relogin also marks the game offline, closes both connections, sets the next
		// status to account input and clears the reconnect and login flags; both paths then reset
		// the background and clear world data.
		if (bReLogin)
        {
			CGameWorld.SetGameOnline(false);
			
			// 断开
			DisconnectLogin();
			
			DisconnectMap();
			
			CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusAccountInput;
			CGameWorld.GetApp().m_bReconnect = false;
            CGameWorld.GetApp().m_bKoreaReconnect = false;
            CGameWorld.GetApp().LoginAllOk = false;
		}
		
		IcCommonUIManager.Instance.SetGameBackground(0, false);
		ClearData();
	}
	
	// 登录服务器断开
	public void DisconnectLogin()
    {
		// Closes the login connection through OnClose(false); the app must already hold a
		// LoginNet.
		CGameWorld.GetApp().LoginNet.OnClose(false);
	}
	
	// 地图服务器断开
	public void DisconnectMap()
    {
		CGameWorld.GetApp().MapNet.OnClose(false);
	}

	public void ClearData()
    {
        // Tears down the main role, the map, the roles on it, social, mail, team, guide and
        // activity data, stops the fight role, clears warehouse data and resets the system rate to
        // 1.
        CGameWorld.MainRole().ClearAll();
		CGameWorld.MainRole().DestroyRole(false, true);
		CGameWorld.MainRole().SetAutoFight(false);
		
		CGameWorld.GetSceneManager().ClearMap();			// 重新加载登录场景
		CGameWorld.GetSocialityData().ClearAllData();
		CGameWorld.GetRoleManager().ClearRoleOnMapDestroy();	// 角色管理器
		CGameWorld.GetMailDataManage().ClearAll();//删除玩家邮件

        CGameWorld.GetApp().ClearData();
        CGameWorld.GetDebugGizmos().ClearAll();
        CGameWorld.GetTeamManager().DeleteTeam();

        CGameWorld.GetGuideManager().ClearAndQiehuanAccount();   
        CGameWorld.GetActiveDataManage().clear();

        CIsContainer con = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_STORAGE);
        CGameWorld.FightRole().StopMoveForce();
        IcCommonUIManager.Instance.SetTaskStateUIAutoRout(false);
        con.WarehouseDataClear();
        IcCommonUIManager.Instance.m_iSystemRate = 1;
	}
	
	/// <summary>
	/// 拾取物品
	/// </summary>
	public bool FetchDropItem(CIsObject item)
	{
		if (item == null)
		{
			return false;
		}
		
		CIsContainer con = CGameWorld.MainRole().GetBackPack();
		if (con == null)
		{
			return false;
		}
		
		// The item's m_pItem must convert to true before it is used.
		if (!item.m_pItem)
		{
			return false;
		}
		
		// Money skips the bag-space check; for other items a full bag fails, and the full-bag
		// message is shown only when the message queue is empty, so repeated pickups don't stack
		// it.
		if (item.m_pItem.m_eType != EIsType.EIS_Money)
		{
			if (con.GetEmptyItemCount() < 1)
			{
				IcMessageQueue mq = CGameWorld.GetUIManager().MessageQueue;
				if (null != mq)
				{
					int iPosition = mq.GetMessageCount();
					if (iPosition < 1)
					{
						Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
					}
				}
				return false;
			}
		}
		
		CNet net = CGameWorld.GetApp().MapNet;
		if(net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort(CmdDefine.c2r_do_item);
				packet.WriteByte(CmdDefine.CMD_ITEM_GETITEM);
				// Sends a pickup request for the object id cast to int; true means the request was
				// sent, not that the item was picked up.
				packet.WriteInt((int)item.m_oId);
				
				net.Send(packet);
				return true;
			}
		}
		return false;
	}
	
    /// <summary>
    /// 与服务器交互客户端运行相应脚本
    /// </summary>
    /// <param name="iType"> 1=> l_GS.AIRunScript; </param>
    /// <param name="iScriptId"></param>
    /// <param name="npcId"></param>
	public bool ServerRunScript(int iType, int iScriptId, int npcId)
	{
		CNet net = CGameWorld.GetApp().MapNet;
		if(net == null)
		{
			return false;
		}
		
		CG_CmdPacket packet = net.BeginWrite();
		if(packet == null)
		{
			return false;
		}
		packet.WriteShort(CmdDefine.c2r_run_script);
	    packet.WriteByte((byte)iType);
		
		// After the type byte: auto path writes the script id and current map id (0 with no map);
		// NPC script writes the NPC id and, when non-zero, the script id; NPC dialog writes the
		// script id; other types send just the type byte.
		switch(iType)
		{
			case (int)ClientOperateIndex.EOI_RunAutoPath:
				{
				packet.WriteShort((short)iScriptId);
						int mapId = 0;
				if (CGameWorld.GetMap() != null)
				{
					mapId = CGameWorld.GetMap().m_iId;
				}
				packet.WriteShort((short)mapId);
				
				// The fight role is stopped before the auto-path request goes out.
				CGameWorld.FightRole().StopMoveForce();
                }
				break;
			case (int)ClientOperateIndex.EOI_RunScriptByNpc:
				{
					packet.WriteInt(npcId);
					// An NPC id other than 1 must exist in the role manager, or the method returns
					// false without sending.
					if(npcId != 1)
					{
						if(CGameWorld.GetRoleManager().GetRole(npcId) == null)
						{
							return false;
						}
					}
					
					if(iScriptId != 0)
					{
						packet.WriteShort((short)iScriptId);
					}
				}
				break;
			case (int)ClientOperateIndex.EOI_RunNpcDialog:
				{
						packet.WriteShort((short)iScriptId);
				}
				break;
			default:
				break;
		}
		
		net.Send(packet);
		return true;
	}
	
	/// <summary>
	/// 客户端运行服务器传过来的脚本
	/// </summary>
	public void ClientRunScript(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return;
		}
		
		// 1,1表示第一种脚本类型,第一个参数是对应脚本的ID
		// 1,2,uiExtra,字符串
		
		sbyte byType = pPacket.ReadSByte();

		// The first signed byte picks the action; the fields read after it depend on that value.
		switch(byType)
		{
			case 1:
			{
				int iScriptId = pPacket.ReadShort();
				IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/ui/huodong/{0}",iScriptId));
			}
				break;
			case 2:
			{
				int iScriptId = pPacket.ReadShort();
				int iDelay = pPacket.ReadShort();
				iDelay += 1;//0.5s to 1
				IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/client/{0}", iScriptId));
			}
				break;
			case 3:
			{
				// 等级奖励
				EToClientMsg type = (EToClientMsg)pPacket.ReadByte();
				if (type == EToClientMsg.Msg_Hit_sucess)
				{
					// Level award success: the award level comes next, the level-award wait
					// closes, and up to three award entries are shown with an animation; other
					// results show the server's message.
					short level = pPacket.ReadShort();
					IcCommonUIManager.Instance.LiBaoManage.UpdateAwardItem(level);
					CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLevelAward);
					stLevelAward award = CGameWorld.GetItemManager().GetLvlAward(level);
					if (award != null)
					{
						IcGetAward getAward = IcGetAward.CreateInstance();
						if (getAward != null)
						{
							for (int i = 0; i < 3; i++)
							{
								getAward.SetAward(i, award.m_iAwardType[i], award.m_iAwardValue[i]);
							}
							getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
						}
					}
				}
				else
				{
					Language.ShowToClientMsg(type);
				}
			}
				break;
            case 4:
                {
                    // 每日奖励
                    EToClientMsg type = (EToClientMsg)pPacket.ReadByte();
                    if (type == EToClientMsg.Msg_Hit_sucess)
                    {
                        // Daily award day numbers are 1-based, while the UI item index is day - 1.
                        int day = pPacket.ReadByte();
                        IcCommonUIManager.Instance.LiBaoManage.UpdateMeiRiItem(day - 1);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyAward);
                        stDayAward award = CGameWorld.GetItemManager().GetDayAward(day);
                        if (award != null)
                        {
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    getAward.SetAward(i, award.m_iAwardType[i], award.m_iAwardValue[i]);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(type);
                    }
                }
                break;
            case 5:
                {
					// 作用点对象,match id
					long roleId = pPacket.ReadInt();
					// 更换的动作ID
					int iActionLask = pPacket.ReadSByte();
					int iActionTo = pPacket.ReadSByte();
					// 特效ID
					int iEffectid = pPacket.ReadShort();
					// 坐标
					int iPosX = pPacket.ReadShort();
					int iPosZ = pPacket.ReadShort();
					// 范围
					int iRange = pPacket.ReadShort();
					// 停留时间
					int iTime = pPacket.ReadInt();

					IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
					if (role == null)
					{
						return;
					}

					// Range 250 becomes 2.5 units and the decal is scaled to 5.0 across; a time of
					// 1500 becomes 1.5 s.
					float range = iRange / 100.0f;
					float internalEffectScale = range * 2;

					float time = iTime / 1000.0f;

					Vector3 pixel = CGameWorld.GetSceneManager().GetPosition(iPosX, iPosZ,eMapHeightType.raycast);
					// 添加地面特效
					IcEffectBase effect = CGameWorld.GetEffectManager().AddEffectDecal(iEffectid, true, 1080.0f, internalEffectScale, internalEffectScale, time);
					if (effect != null)
					{
						effect.CreateEffect();
						effect.SetPosition(pixel);
						effect.PlayEffect();
					}

					// 蓄力角色动作集
					eAnimatorState aniLask = (eAnimatorState)iActionLask;
					eAnimatorState aniTo = (eAnimatorState)iActionTo;
					// Only real states (not none or anyState) start the charge: the role switches
					// to the first state, and an accumulation-damage event is queued with that
					// delay, the range as text and the decal position.
					if (aniLask != eAnimatorState.none && aniLask != eAnimatorState.anyState
						&& aniTo != eAnimatorState.none && aniTo != eAnimatorState.anyState)
					{
						role.ChangeAnimatorState(aniLask);

						AddDelayEvent(eDelayEventType.eDelayAccumulationDamage, time,roleId,(int)aniTo, range.ToString(), pixel);
					}
                }
                break;
			case 56:
			{
				EToClientMsg type = (EToClientMsg)pPacket.ReadByte();
				if (type == EToClientMsg.Msg_Hit_sucess)
				{
					// VIP success refreshes the privilege data and closes the VIP wait UI.
					IcVIPprivilege.Instance.Gettingdata();
					CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeVipLiBao);
				}
			}
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// 将物体放入到即时创建的物体队列中去,用于延迟创建物体
	/// </summary>
	public void AddToVisibleRoleList(IcRole role)
	{
		if (role == null)
			return;
		
		// A role that has already started loading is not queued.
		if (role.IsStartLoad())
		{
			return;
		}
		
		m_visibleRoles.Add(role);
	}
	
	List<IcRole> m_visibleRoles = new List<IcRole>();
	void ExecEnableRoleOneByOne()
	{
		// Creates at most one queued role per call, spaced by 0.05 s: five roles take four more
		// steps after the first, 0.2 s at minimum. A null entry is removed without moving the
		// timer.
		if (Time.time < m_execEnableRoleOneByOneTimer)
			return;
		
		if (m_visibleRoles.Count > 0)
		{
			IcRole role = m_visibleRoles[0];
			if (role != null)
			{
				role.CreateRole();
				m_execEnableRoleOneByOneTimer = Time.time + ExecEnableRoleOneByOneInternal;
			}
           
            m_visibleRoles.RemoveAt(0);
        }
	}
	
	/// <summary>
	/// 从即时创建队列移除物体
	/// </summary>
	public void RemoveFromVisibleRoleList(IcRole role)
	{
		if (role == null)
			return;
		m_visibleRoles.Remove(role);
	}
	
	// 清空队列
	public void ClearVisibleRoleList()
	{
		m_visibleRoles.Clear();
	}

	/// <summary>
	/// 发送聊天消息
	/// </summary>
	/// <returns></returns>
	/// <param name="channel"></param>
	/// <param name="msg"></param>
	/// <param name="targetName"></param>
	public bool CheckChat(sbyte channel,string msg,string targetName, bool bCompareTime = true)
	{
		if (string.IsNullOrEmpty(msg))
		{
			IcMessageQueue.PushMessage(Language.Get("Text_ChatContentCantBeNull"));
			return false;
		}

		int iLevel = CGameWorld.MainRole().GetLevel();
		// Below level 20 chat is refused, unless in the editor or with GM power.
		if (!CGameWorld.GetApp().IsGameEditor() && iLevel < 20 && CGameWorld.GetApp().GMPower < 1)
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("RoleMinLevelForChat"),20));
			return false;
		}
		
		if (channel == (int)EChatType.EChatType_World)
		{
			// 检查时间间隔
			float secs =  Time.time- m_iWorldChannelSayTime;
			// World channel messages need 5 s between sends unless bCompareTime is false; sent 1.2
			// s ago, the wait shown is ceil(3.8) = 4 s. The last-send time starts at 0, so this
			// also holds in the first 5 s after startup.
			if (bCompareTime && secs < 5)
			{
				int ti = Mathf.CeilToInt(5 - secs);
				IcMessageQueue.PushMessage(string.Format(Language.Get("WorldChannel_CD_Remain"), ti));
				return false;
			}
		}
		
		// 是否屏蔽字
		if( !CForbidChat.CheckForbidChat(msg))
		{
			IcMessageQueue.PushMessage(Language.Get(string.Format("TextChatForbitContent")));
			return false;
		}
		
		// 是否有物品
		if (ParseText(msg) == true)
		{
			return false;
		}
		
		// 是否联网中
		if (!CGameWorld.IsGameOnline())
		{
			return false;
		}
		
		// 私聊
		if (string.IsNullOrEmpty(targetName) && channel == (sbyte)EChatType.EChatType_Pvt)
		{
			IcMessageQueue.PushMessage(Language.Get("Text_SiLiaoDuiXiang"));
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 发送聊天消息,网络协议部分
	/// </summary>
	public void SendChat(sbyte channel, string msg, string targetName)
	{
		// Slash text goes to the system channel unchanged; other text gets "|N" when the
		// ShowPlayerVIP preference is 1 (the default) and "|Y" otherwise.
		if (msg.StartsWith("/"))
		{
			channel = (sbyte)EChatType.EChatType_System;
		}
        else
        {
            int openFlag = PlayerPrefs.GetInt("ShowPlayerVIP", 1);

            if (openFlag == 1)
            {
                msg += "|N";
            }
            else
            {
                msg += "|Y";
            }

        }

		// 需要添加到队列中,一次仅限发送一条
		m_bcanAdd = false;
		
		// 判断是否有附加信息
		IcChatInfoData chatInfoData = CGameWorld.GetUIManager().GetSendChatData();

		// With no attached data and a pending red packet type, type 3 or lower is written as a
		// normal red packet and above 3 as a guild one; the type resets to -1 and no chat packet
		// is sent.
		if (!chatInfoData.HaveData())
		{
			if (IcCommonUIManager.Instance.m_iHongbaoType != -1 && IcCommonUIManager.Instance.m_iHongbaoType <=3)
			{
				chatInfoData.WriteHongbao(IcCommonUIManager.Instance.m_iHongbaoType);
                IcCommonUIManager.Instance.m_iHongbaoType = -1;
				return;
			}
			else if (IcCommonUIManager.Instance.m_iHongbaoType != -1 && IcCommonUIManager.Instance.m_iHongbaoType >3)
			{
				chatInfoData.WriteGuildHongbao(IcCommonUIManager.Instance.m_iHongbaoType);
				IcCommonUIManager.Instance.m_iHongbaoType = -1;
				return;
			}
		}

		CNet net = CGameWorld.GetApp().MapNet;
		if (net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort(CmdDefine.c2r_chat);
				
				IcChatInfoData chatInfoData1 = CGameWorld.GetUIManager().GetSendChatData();
				// Attached data is written by its item id: 1 for the state signal, 2 for
				// red-packet use, anything else as item info with the channel.
				if (chatInfoData1.HaveData())
				{
                    if (chatInfoData1.GetitemID() == 1)
                    {
                        chatInfoData1.TheStateSignal(packet);
                    }
                    else if (chatInfoData1.GetitemID() == 2)
                    {
                        chatInfoData1.UseHongbaoState(packet);
                    }
                    else
                    {
                        chatInfoData1.WriteInfo(packet, channel);
                    }
				}
				else
				{
					// A pending activity id is written ahead of the message body and then cleared.
					if (CGameWorld.GetActiveDataManage().m_HuodongId != -1)
					{
						chatInfoData1.WriteEvent(packet,CGameWorld.GetActiveDataManage().m_HuodongId);
						CGameWorld.GetActiveDataManage().m_HuodongId = -1;
					}
					
					IcChatUIData uiData = CGameWorld.GetUIManager().GetChatUIData();
					//将聊天内容信息缓存到内存中,服务器回传的时候直接显示
					m_bcanAdd = true;
							
					switch (channel)
					{
					case (int)EChatType.EChatType_World:
						uiData.SendWorldChat(packet, msg);
						break;
					case (int)EChatType.EChatType_Pvt:
						uiData.SendPrivateChat(packet,msg,targetName);
						break;
					case (int)EChatType.EChatType_Union:
						uiData.SendGuildChat(packet,msg);
						break;
                    // Team and Zhou channels share one writer; unknown channels send just the
                    // command short.
                    case (int)EChatType.EChatType_Team:
                    case (int)EChatType.EChatType_Zhou:
						uiData.SendZhouWei(packet,msg);
						break;
				
					case (int)EChatType.EChatType_System://工作室 跑马灯
						uiData.SendSystemChat(packet, msg);
						break;
					default:
						break;
					}
				}
				net.Send(packet);
				// The world channel timer restarts only after a world message was actually sent.
				if (channel == (sbyte)EChatType.EChatType_World)
				{
					m_iWorldChannelSayTime = Time.time;
				}
			}
		}
	}
	
	public bool IsAddList()
	{
		return m_bcanAdd;
	}

	/// <summary>
	/// Null or empty text counts as handled; text without a leading "/" is not a command; "/" alone
	/// or only spaces counts as handled; anything else returns ExecClientCommand's result.
	/// </summary>
	public bool ParseText(string text)
	{
		if(string.IsNullOrEmpty(text))
		{
			return true;
		}
		
		if(!text.StartsWith("/"))
		{
			return false;
		}
		
		text = text.Substring(1);
		
		// Words are split on spaces with empty entries dropped, so "/into   1005" gives ["into",
		// "1005"].
		string[] keywords = text.Split(new char[]{' '},System.StringSplitOptions.RemoveEmptyEntries);
		if (keywords == null || keywords.Length < 1)
		{
			return true;
		}
		
		return ExecClientCommand( keywords);
	}
}
