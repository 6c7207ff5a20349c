// Stands in for the game server (login server and map server): listens on 127.0.0.1, frames
// everything with the client's own CG_TCPSession and CG_CmdPacket, and answers the way from login
// to the map (login, role list, role creation, role selection, map entry) and back to the role list
// with replies built from what the client sent. A map entry takes over the role's old servant
// (Msg_ReplaceOldServant), so that a client whose connections dropped re-enters the map on its next
// login. Accounts and roles live in memory for the server's lifetime. The accounts
// that GAME_SERVER_GM_ACCOUNTS names (comma-separated) log in with GM power, as a real server's
// account table gives it; the GM commands the map server gets on the chat are logged.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
    public const int DEFAULT_LOGIN_PORT = 7001;
    public const int MAX_ROLE_NUM = 3;

    // Sub-commands of the login server command (CmdDefine.c2l_login_server), as the client's
    // IcGameHandler and IcRoleSelected write them.
    const sbyte LOGIN_CREATE_ROLE = 4;
    const sbyte LOGIN_CREATE_ROLE_RET = 5;
    const sbyte LOGIN_DELETE_ROLE = 7;
    const sbyte LOGIN_DELETE_ROLE_RET = 8;
    const sbyte LOGIN_SELECT_ROLE = 13;
    const sbyte LOGIN_STYLE_REGISTER = 9;   // CLoginNet.Login style of IcRegisterPanelManage

    class Role
    {
        public int DataId;
        public int TypeId;
        public string Name;
        public int Level = 1;
        public int Phyle;
        public int CreateTime;
    }

    class Account
    {
        public string Name;
        public string Password;
        public int Key;                             // sent as the map connection's password number
        public Role[] Roles = new Role[MAX_ROLE_NUM];
        public Role Selected;
    }

    class Session : CG_TCPSession
    {
        public GameServer Server;
        public bool IsMap;
        public Account Account;
        public bool Closed;

        protected override void OnReceive(CG_CmdPacket packet)
        {
            Server.Answer(this, packet);
        }

        protected override void OnDisconnect()
        {
            Closed = true;
        }
    }

    static GameServer()
    {
        // CG_CmdPacket converts strings to and from code page 936.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    private TcpListener m_loginListener;
    private TcpListener m_mapListener;
    private readonly List<Session> m_sessions = new List<Session>();
    private readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
    private readonly Random m_random = new Random();
    private Thread m_thread;
    private volatile bool m_running;
    private int m_nextDataId = 10001;

    public int LoginPort { get; private set; }
    public int MapPort { get; private set; }
    public int MapId { get; set; }
    private readonly HashSet<string> m_gmAccounts;

    /// <summary>A port of 0 takes a free one (see LoginPort and MapPort after Start).</summary>
    public GameServer(int loginPort, int mapPort)
    {
        LoginPort = loginPort;
        MapPort = mapPort;
        MapId = PortFromSetting("GAME_SERVER_MAP_ID", 1);
        string gm = Environment.GetEnvironmentVariable("GAME_SERVER_GM_ACCOUNTS") ?? string.Empty;
        m_gmAccounts = new HashSet<string>(gm.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
    }

    public static int PortFromSetting(string name, int def)
    {
        int value;
        string s = Environment.GetEnvironmentVariable(name);
        return !string.IsNullOrEmpty(s) && int.TryParse(s, out value) ? value : def;
    }

    public void Start()
    {
        m_loginListener = Listen(LoginPort);
        LoginPort = ((IPEndPoint)m_loginListener.LocalEndpoint).Port;
        m_mapListener = Listen(MapPort);
        MapPort = ((IPEndPoint)m_mapListener.LocalEndpoint).Port;

        m_running = true;
        m_thread = new Thread(Run);
        m_thread.IsBackground = true;
        m_thread.Name = "GameServer";
        m_thread.Start();
    }

    // The client reads the map port as a short, so a free port is taken below 32768.
    private TcpListener Listen(int port)
    {
        int first = port != 0 ? port : m_random.Next(20000, 30000);
        for (int p = first; ; p++)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, p);
            try
            {
                listener.Start();
                return listener;
            }
            catch (SocketException)
            {
                if (port != 0 || p >= short.MaxValue)
                {
                    throw;
                }
            }
        }
    }

    public void Stop()
    {
        m_running = false;
        if (m_thread != null)
        {
            m_thread.Join();
            m_thread = null;
        }
        m_loginListener.Stop();
        m_mapListener.Stop();
        foreach (Session s in m_sessions)
        {
            s.Close();
        }
        m_sessions.Clear();
    }

    private void Run()
    {
        while (m_running)
        {
            Accept(m_loginListener, false);
            Accept(m_mapListener, true);
            for (int i = m_sessions.Count - 1; i >= 0; i--)
            {
                Session s = m_sessions[i];
                s.Process();
                if (s.Closed || s.GetState() == ENetState.NET_STATE_ZERO)
                {
                    s.Close();
                    m_sessions.RemoveAt(i);
                }
            }
            Thread.Sleep(2);
        }
    }

    private void Accept(TcpListener listener, bool isMap)
    {
        while (listener.Pending())
        {
            Session s = new Session();
            s.Server = this;
            s.IsMap = isMap;
            s.Attach(listener.AcceptSocket());
            s.SendSeed(m_random.Next(1, int.MaxValue));
            m_sessions.Add(s);
        }
    }

    private void Answer(Session s, CG_CmdPacket packet)
    {
        short cmd = packet.ReadShort();
        if (s.IsMap && cmd == CmdDefine.c2r_login)
        {
            MapLogin(s, packet);
        }
        else if (!s.IsMap && cmd == CmdDefine.c2r_login)
        {
            Login(s, packet);
        }
        else if (s.IsMap && cmd == CmdDefine.c2r_chat && s.Account != null)
        {
            Chat(s, packet);
        }
        else if (s.IsMap && cmd == CmdDefine.c2r_leave_game && s.Account != null && packet.ReadSByte() == CmdDefine.LEAVEGAME_SELECT)
        {
            SelectAgain(s);
        }
        else if (!s.IsMap && cmd == CmdDefine.c2l_login_server && s.Account != null)
        {
            sbyte sub = packet.ReadSByte();
            switch (sub)
            {
                case LOGIN_CREATE_ROLE: CreateRole(s, packet); break;
                case LOGIN_DELETE_ROLE: DeleteRole(s, packet); break;
                case LOGIN_SELECT_ROLE: SelectRole(s, packet); break;
                default: Console.WriteLine("game server: login server command {0} not answered", sub); break;
            }
        }
        else
        {
            Console.WriteLine("game server: command {0} not answered", cmd);
        }
    }

    private CG_CmdPacket Begin(short cmd)
    {
        CG_CmdPacket p = new CG_CmdPacket();
        p.SetSize(CG_CmdPacket.MAX_CMD_PACKET_SIZE);
        p.BeginWrite();
        p.WriteShort(cmd);
        return p;
    }

    // CLoginNet.Login: account, password (raw strings), copyright byte, style byte.
    private void Login(Session s, CG_CmdPacket packet)
    {
        string name = packet.ReadRawString();
        string password = packet.ReadRawString();
        sbyte copyRight = packet.ReadSByte();
        sbyte style = packet.ReadSByte();

        CG_CmdPacket reply = Begin(CmdDefine.r2c_login_ret);
        Account account;
        bool exists;
        lock (m_accounts)
        {
            exists = m_accounts.TryGetValue(name, out account);
            if (!exists && !string.IsNullOrEmpty(name))
            {
                // A new account is registered by its first login.
                account = new Account();
                account.Name = name;
                account.Password = password;
                m_accounts[name] = account;
            }
        }
        if (string.IsNullOrEmpty(name))
        {
            reply.WriteByte((sbyte)EToClientMsg.Msg_Login_UserIsNull);
        }
        else if (copyRight != CmdDefine.GAME_COPY_RIGHT)
        {
            reply.WriteByte((sbyte)EToClientMsg.Msg_GameVerErr);
        }
        else if (exists && style == LOGIN_STYLE_REGISTER)
        {
            reply.WriteByte((sbyte)EToClientMsg.Msg_Register_userAlreadyExist);
        }
        else if (account.Password != password)
        {
            reply.WriteByte((sbyte)EToClientMsg.Msg_pwderr);
        }
        else
        {
            s.Account = account;
            account.Key = m_random.Next(1, int.MaxValue);
            reply.WriteByte((sbyte)EToClientMsg.Msg_Login_App);
            reply.WriteInt(account.Key);
            reply.WriteByte(m_gmAccounts.Contains(name) ? CmdDefine.GM_MAX : CmdDefine.GM_NULL);  // GM power
            WriteRoles(reply, account);
        }
        s.SendPacket(reply);
    }

    // IcGameHandler.ReadAllRoleInfo: each slot's data id (0 for none) and role, then server time.
    private void WriteRoles(CG_CmdPacket reply, Account account)
    {
        for (int i = 0; i < MAX_ROLE_NUM; i++)
        {
            Role r = account.Roles[i];
            reply.WriteInt(r == null ? 0 : r.DataId);
            if (r != null)
            {
                WriteRoleInfo(reply, r);
            }
        }
        reply.WriteInt(Now());                             // server time
    }

    // IcGameHandler.LoginSelectAgain (leave the map for the role list): the account's login
    // connection gets the role list, as after a login, with no new password number.
    private void SelectAgain(Session s)
    {
        Session login = m_sessions.Find(l => !l.IsMap && !l.Closed && l.Account == s.Account);
        if (login == null)
        {
            Console.WriteLine("game server: {0} has no login connection for the role list", s.Account.Name);
            return;
        }
        CG_CmdPacket reply = Begin(CmdDefine.r2c_login_ret);
        reply.WriteByte((sbyte)EToClientMsg.Msg_Login_Just_Account);
        WriteRoles(reply, s.Account);
        login.SendPacket(reply);
    }

    // IcLoginRoleInfo.ReadInfo's layout.
    private void WriteRoleInfo(CG_CmdPacket p, Role r)
    {
        p.WriteShort((short)r.TypeId);
        p.WriteString(r.Name);
        p.WriteShort((short)r.Level);
        p.WriteByte((sbyte)r.Phyle);
        p.WriteInt(0);                  // fighting power
        p.WriteInt(0);                  // not being deleted
        for (int i = 0; i < 7; i++)
        {
            p.WriteShort(0);     // default look of each part
            p.WriteByte(0);
        }
    }

    // IcGameHandler.CreateRole: type index, name, camp, 0, slot.
    private void CreateRole(Session s, CG_CmdPacket packet)
    {
        sbyte typeIndex = packet.ReadSByte();
        string name = packet.ReadString();
        sbyte phyle = packet.ReadSByte();
        packet.ReadSByte();
        sbyte uiPos = packet.ReadSByte();

        Role[] roles = s.Account.Roles;
        int slot = uiPos >= 0 && uiPos < MAX_ROLE_NUM && roles[uiPos] == null ? uiPos : Array.IndexOf(roles, null);
        CG_CmdPacket reply = Begin(CmdDefine.l2c_login_server);
        if (slot < 0 || NameTaken(name))
        {
            reply.WriteByte((sbyte)EToClientMsg.Msg_LimitID_Day_Create_Limit);
            s.SendPacket(reply);
            return;
        }
        Role r = new Role();
        r.DataId = Interlocked.Increment(ref m_nextDataId);
        r.TypeId = CmdDefine.ROLE_TYPE_BEGIN_ID + typeIndex;
        r.Name = name;
        r.Phyle = phyle;
        r.CreateTime = Now();
        roles[slot] = r;

        reply.WriteByte(LOGIN_CREATE_ROLE_RET);
        reply.WriteByte((byte)slot);
        reply.WriteInt(r.DataId);
        WriteRoleInfo(reply, r);
        s.SendPacket(reply);
    }

    private bool NameTaken(string name)
    {
        lock (m_accounts)
        {
            foreach (Account a in m_accounts.Values)
            {
                foreach (Role r in a.Roles)
                {
                    if (r != null && r.Name == name)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // IcRoleSelected.DeleteRole: slot.
    private void DeleteRole(Session s, CG_CmdPacket packet)
    {
        byte slot = packet.ReadByte();
        if (slot >= MAX_ROLE_NUM || s.Account.Roles[slot] == null)
        {
            return;
        }
        s.Account.Roles[slot] = null;
        CG_CmdPacket reply = Begin(CmdDefine.l2c_login_server);
        reply.WriteByte(LOGIN_DELETE_ROLE_RET);
        reply.WriteByte(slot);
        reply.WriteInt(0);              // deleted at once
        s.SendPacket(reply);
    }

    // IcGameHandler.SelectRole: slot. The reply sends the client to the map server.
    private void SelectRole(Session s, CG_CmdPacket packet)
    {
        sbyte slot = packet.ReadSByte();
        if (slot < 0 || slot >= MAX_ROLE_NUM || s.Account.Roles[slot] == null)
        {
            Console.WriteLine("game server: {0} selected the empty slot {1}", s.Account.Name, slot);
            return;
        }
        s.Account.Selected = s.Account.Roles[slot];
        CG_CmdPacket reply = Begin(CmdDefine.r2c_login_ret);
        reply.WriteByte((sbyte)EToClientMsg.Msg_Login_OkTellGs);
        reply.WriteString(IPAddress.Loopback.ToString());
        reply.WriteShort((short)MapPort);
        reply.WriteInt(s.Account.Selected.DataId);
        s.SendPacket(reply);
    }

    // CMapNet.Login: data id, account, password number, 0, role name. The reply is what
    // IcPlayer.ReadMainRoleInitInfo reads.
    private void MapLogin(Session s, CG_CmdPacket packet)
    {
        int dataId = packet.ReadInt();
        string name = packet.ReadString();
        int key = packet.ReadInt();
        packet.ReadInt();
        packet.ReadString();                    // role name

        Account account;
        lock (m_accounts)
        {
            m_accounts.TryGetValue(name, out account);
        }
        Role r = account != null ? account.Selected : null;
        if (r == null || r.DataId != dataId || account.Key != key)
        {
            Console.WriteLine("game server: map login of {0} refused", name);
            s.Closed = true;
            return;
        }
        s.Account = account;
        CG_CmdPacket reply = Begin(CmdDefine.r2c_login_ret);
        reply.WriteByte((sbyte)EToClientMsg.Msg_Login_OK);
        reply.WriteInt(r.DataId);               // role id on the map
        reply.WriteShort((short)r.TypeId);
        reply.WriteInt(r.DataId);
        reply.WriteShort(0);             // position x
        reply.WriteShort(0);             // position z
        reply.WriteShort((short)r.Level);
        reply.WriteString(r.Name);
        reply.WriteByte(0);              // vip level
        reply.WriteByte((sbyte)r.Phyle);
        reply.WriteShort((short)MapId);
        reply.WriteByte(0);              // eat attack
        reply.WriteByte(0);              // go attack
        reply.WriteString(string.Empty);        // promotion id
        reply.WriteByte(0);              // not invited
        reply.WriteInt(0);                      // guild id
        reply.WriteInt(Now());
        reply.WriteInt(r.CreateTime);
        s.SendPacket(reply);

        // This connection takes over the role's servant on the map: the client clears its buffs and
        // companions, and from now on takes a new login of this account as a reconnect (it selects
        // the role again and stays on the map).
        CG_CmdPacket replace = Begin(CmdDefine.r2c_login_ret);
        replace.WriteByte((sbyte)EToClientMsg.Msg_ReplaceOldServant);
        s.SendPacket(replace);

        // The role is in the world: the client marks its login complete.
        CG_CmdPacket entered = Begin(CmdDefine.r2c_even);
        entered.WriteByte((sbyte)EToClientMsg.Msg_Ghost_Model);
        s.SendPacket(entered);
        Console.WriteLine("game server: {0} entered map {1}", r.Name, MapId);
    }

    // IcChatUIData.SendSystemChat: channel, vip level, role name, text. GM commands come on the
    // system channel (IcGameHandler.SendChat) and only a GM's are taken.
    private void Chat(Session s, CG_CmdPacket packet)
    {
        sbyte channel = packet.ReadSByte();
        if (channel != CmdDefine.CHAT_CHANNEL_SYSTEM)
        {
            Console.WriteLine("game server: chat on channel {0} not answered", channel);
            return;
        }
        packet.ReadSByte();
        string role = packet.ReadString();
        string text = packet.ReadString();
        if (m_gmAccounts.Contains(s.Account.Name))
        {
            Console.WriteLine("game server: GM command of {0}: {1}", role, text);
        }
        else
        {
            Console.WriteLine("game server: GM command of {0} refused, {1} is no GM: {2}", role, s.Account.Name, text);
        }
    }

    private static int Now()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
