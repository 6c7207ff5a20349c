using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using UnityEngine;
using Xunit;

public class NetTests
{
    static byte[] Seed()
    {
        byte[] seed = new byte[16];    // CG_TCPSession.MAX_NET_SEED_SIZE
        for (int i = 0; i < seed.Length; i++)
        {
            seed[i] = (byte)(i * 37 + 11);
        }
        return seed;
    }

    // Frames a command packet the way CG_TCPSession.SendPacket does and returns the wire bytes.
    static byte[] Frame(CG_CmdPacket cmd, ushort seq, byte[] seed, bool compress)
    {
        CG_NetPacket net = new CG_NetPacket();
        net.AddCmdPacket(cmd);
        net.Seq = seq;
        if (compress)
        {
            net.Compress();
        }
        if (seed != null)
        {
            net.Encrypt(seed);
        }
        byte[] wire = new byte[net.GetTotalSize()];
        Buffer.BlockCopy(net.GetBuffer(), 0, wire, 0, wire.Length);
        return wire;
    }

    [Fact]
    public void Packets_RoundTripEveryTypeThroughTheEncryptedFrame()
    {
        EngineLoop.Reset();
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteShort(1001);
        cmd.WriteString("角色名abc");
        cmd.WriteRawString("account");
        cmd.WriteInt(-123456789);
        cmd.WriteFloat(2.5f);
        cmd.WriteByte(-5);
        cmd.WriteByte(200);
        cmd.WriteString(string.Empty);

        byte[] seed = Seed();
        byte[] wire = Frame(cmd, 7, seed, false);
        // The data travels encrypted: the raw account bytes are not on the wire.
        Assert.DoesNotContain("account", System.Text.Encoding.ASCII.GetString(wire));

        CG_NetPacket recv = new CG_NetPacket();
        Assert.Equal(wire.Length, recv.BeginRead(wire, 0, wire.Length));
        Assert.Equal((ushort)7, recv.Seq);
        Assert.True(recv.IsEncrypt());
        recv.Decrypt(seed);
        CG_CmdPacket read = new CG_CmdPacket();
        recv.AttachCmdPacket(read);

        Assert.Equal(1001, read.ReadShort());
        Assert.Equal("角色名abc", read.ReadString());
        Assert.Equal("account", read.ReadRawString());
        Assert.Equal(-123456789, read.ReadInt());
        Assert.Equal(2.5f, read.ReadFloat());
        Assert.Equal(-5, read.ReadSByte());
        Assert.Equal(200, read.ReadByte());
        Assert.Equal(string.Empty, read.ReadString());
        // Past the end a read gives 0.
        Assert.Equal(0, read.ReadInt());
    }

    [Fact]
    public void Packets_FrameIsReadOnlyWhenWholeAndOneAtATime()
    {
        EngineLoop.Reset();
        CG_CmdPacket a = new CG_CmdPacket();
        a.BeginWrite();
        a.WriteInt(11);
        CG_CmdPacket b = new CG_CmdPacket();
        b.BeginWrite();
        for (int i = 0; i < 200; i++)
        {
            b.WriteInt(42);
        }
        byte[] first = Frame(a, 0, null, false);
        byte[] second = Frame(b, 1, null, true);
        byte[] stream = new byte[first.Length + second.Length];
        Buffer.BlockCopy(first, 0, stream, 0, first.Length);
        Buffer.BlockCopy(second, 0, stream, first.Length, second.Length);

        CG_NetPacket recv = new CG_NetPacket();
        Assert.Equal(0, recv.BeginRead(stream, 0, CG_NetPacket.HEADER_SIZE - 1));
        Assert.Equal(0, recv.BeginRead(stream, 0, first.Length - 1));
        Assert.Equal(first.Length, recv.BeginRead(stream, 0, stream.Length));
        CG_CmdPacket read = new CG_CmdPacket();
        recv.AttachCmdPacket(read);
        Assert.Equal(11, read.ReadInt());
        Assert.Equal(0, read.ReadInt());

        // The repeated ints shrink when compressed and come back whole.
        Assert.True(second.Length < 200 * 4);
        Assert.Equal(second.Length, recv.BeginRead(stream, first.Length, second.Length));
        Assert.True(recv.IsCompress());
        Assert.True(recv.Uncompress());
        recv.AttachCmdPacket(read);
        for (int i = 0; i < 200; i++)
        {
            Assert.Equal(42, read.ReadInt());
        }
        Assert.Equal(0, read.ReadInt());
    }

    [Fact]
    public void Packets_HeaderLongerThanAPacketIsAnError()
    {
        byte[] bad = new byte[CG_NetPacket.HEADER_SIZE];
        bad[0] = 0xff;
        bad[1] = 0xff;
        Assert.Equal(-1, new CG_NetPacket().BeginRead(bad, 0, bad.Length));
    }

    // Closing a socket that never connected releases it: its port can be bound again.
    [Fact]
    public void Socket_CloseReleasesAnUnconnectedSocket()
    {
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Any, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        CG_NetSocket first = new CG_NetSocket();
        Assert.True(first.Initialize(System.Net.Sockets.ProtocolType.Tcp));
        Assert.True(first.BindAddr("localhost", port));
        Assert.True(first.Listen());
        Assert.True(first.Close());
        CG_NetSocket second = new CG_NetSocket();
        Assert.True(second.Initialize(System.Net.Sockets.ProtocolType.Tcp));
        Assert.True(second.BindAddr("localhost", port));
        second.Close();
    }

    // The program's scene, booted and taken to the end of the resource update as the start does it.
    static CGameWorld StartWorld()
    {
        CGameWorld world = TestWorld.Start("game-net-test");
        EngineLoop.FrameSleepMs = 2;
        return world;
    }

    // The login window's button, as the start clicks it (LoginWindow.Open and Click), at the
    // test's server, chosen as a server area's click chooses one.
    static IcLoginPanelManager Login(GameServer server, string name, string password)
    {
        IcLoginPanelManager window = IcCommonUIManager.Instance.LoginPanelManage;
        if (window == null)
            window = LoginWindow.Open();
        AccountData data = new AccountData();
        data.serverIp = IPAddress.Loopback.ToString();
        data.serverPort = server.LoginPort;
        window.UpdateServerList(null, new List<AccountData> { data }, true);
        if (name != string.Empty)
            Assert.True(LoginWindow.Click(window, name, password));
        return window;
    }

    // Runs until the message queue shows the tip in one of its nodes.
    static bool ShowsTip(string tip)
    {
        Transform queue = CGameWorld.GetUIManager().MessageQueue.transform;
        return EngineLoop.RunUntil(() =>
        {
            for (int i = 0; i < queue.childCount; i++)
                if (queue.GetChild(i).GetComponent<IcMessageQueueNode>().content == tip)
                    return true;
            return false;
        }, 600);
    }

    // The role screen's window once loaded, with the IcRoleSelected and the eight buttons (three
    // roles, delete, enter, three cancels) with their labels that its prefab holds; its Start has run.
    static GameObject[] RoleScreenButtons()
    {
        IcWindow window = null;
        Assert.True(EngineLoop.RunUntil(() => (window = CGameWorld.GetUIManager().GetWindow("selectaccount")) != null
            && window.IsLoaded(), 60));
        GameObject panel = window.transform.GetChild(0).gameObject;
        IcRoleSelected screen = panel.AddComponent<IcRoleSelected>();
        GameObject[] buttons = new GameObject[8];
        for (int i = 0; i < buttons.Length; i++)
            TestWorld.Widget<UILabel>("Label", buttons[i] = TestWorld.Child("button" + i, panel));
        TestWorld.SetField(screen, "m_allButtons", buttons);
        EngineLoop.RunFrames(1);
        Assert.Same(screen, IcCommonUIManager.Instance.RoleSelectedManage);
        return buttons;
    }

    [Fact]
    public void LoginWindow_LogsInAnAccountAfterItsRegistrationAndRefusesAnEmptyOne()
    {
        GameServer server = new GameServer(0, 0);
        server.Start();
        try
        {
            CGameWorld app = StartWorld();
            // An empty account is refused with the register window's message, and nothing is sent.
            Login(server, string.Empty, null).transform.Find("login").gameObject.SendMessage("OnClick");
            Assert.True(ShowsTip(Language.Get("LOGIN_INPUT_ACCOUNT")));
            Assert.Equal(ENetState.NET_STATE_ZERO, app.LoginNet.GetState());

            // The register window's button registers the account (login style 9).
            IcRegisterPanelManage register = TestWorld.Child("registerpanel", CGameWorld.GetUIManager().gameObject).AddComponent<IcRegisterPanelManage>();
            foreach (string field in new[] { "m_registerAccount", "m_registerPassword", "m_registerPasswordRepeat" })
            {
                UIInput input = TestWorld.Widget<UIInput>(field, register.gameObject);
                input.value = field == "m_registerAccount" ? "newcomer" : "pw";
                TestWorld.SetField(register, field, input);
            }
            GameObject button = TestWorld.Child("register", register.gameObject);
            TestWorld.SetField(register, "m_allButtons", new[] { button, null });
            // A click closer than half a second to the last one (or to the start) is dropped.
            Assert.True(EngineLoop.RunUntil(() =>
            {
                button.SendMessage("OnClick");
                return app.LoginNet.GetState() != ENetState.NET_STATE_ZERO;
            }, 100));
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));

            // Back at the login screen, the login window's button logs the account in as an
            // existing one, and the role screen comes.
            CGameWorld.GetGameHandler().LoginAgain();
            Login(server, "newcomer", "pw");
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));
        }
        finally
        {
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
    }

    // Role creation refuses a class out of range, a name of the wrong length and one with a
    // forbidden character before anything is sent, each with its text from the language table.
    [Fact]
    public void CreateRole_RefusalsShowTheirTexts()
    {
        StartWorld();
        Assert.False(CGameWorld.GetGameHandler().CreateRole("勇士一号", 10, 0, 1));
        Assert.False(CGameWorld.GetGameHandler().CreateRole("勇", 0, 0, 1));
        Assert.False(CGameWorld.GetGameHandler().CreateRole("勇士 一号", 0, 0, 1));
        Queue<string> shown = TestWorld.Field<Queue<string>>(CGameWorld.GetUIManager().MessageQueue, "mMessageQueue");
        Assert.Equal(new[] { Language.Get("LoginInError_61"), Language.Get("LoginInError_63"), Language.Get("LoginInError_64") }, shown);
        Assert.All(shown, text => Assert.DoesNotContain("LoginInError", text));
    }

    [Fact]
    public void Login_ReachesRoleCreationAndAWrongPasswordIsRefused()
    {
        CGameWorld app = StartWorld();
        // The server list that the login window reads names the server on this machine.
        AccountManager accounts = new AccountManager();
        Assert.True(accounts.InitServerList(IcServerSelection.PathPointFile));
        int index;
        AccountData data = accounts.GetDataByServerId(0, out index);
        Assert.Equal("127.0.0.1", data.serverIp);
        Assert.Equal(7001, data.serverPort);
        GameServer server = new GameServer(0, 0);
        server.Start();
        try
        {
            Login(server, "tester", "secret");
            // A new account has no role: the next screen is role creation.
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));
            Assert.True(CGameWorld.IsGameOnline());
            Assert.Equal(ENetState.NET_STATE_CONNECTED, app.LoginNet.GetState());

            // Back to the login screen, as the role screens' return button does.
            CGameWorld.GetGameHandler().LoginAgain();
            Login(server, "tester", "wrong");
            // The refusal closes the login connection, tells the player, and the screen stays.
            Assert.True(EngineLoop.RunUntil(() => app.LoginNet.GetState() == ENetState.NET_STATE_ZERO, 600));
            Assert.True(ShowsTip(Language.Get("error_login_pwd")));
            Assert.Equal(EGameStatusType.EGameStatusAccountInput, app.NextGameStatus);
        }
        finally
        {
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
    }

    [Fact]
    public void Roles_ACreatedRoleEntersTheMapAndIsSelectedOnTheNextLogin()
    {
        GameServer server = new GameServer(0, 0);
        server.Start();
        try
        {
            CGameWorld app = StartWorld();
            Login(server, "hero", "pw");
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));
            Assert.True(CGameWorld.GetGameHandler().CreateRole("勇士一号", 2, 0, 1));
            // Creation selects the role, the login server sends the client to the map server, and
            // the map login puts the main role on the map, where the hero loads.
            Assert.True(EngineLoop.RunUntil(() => app.LoginAllOk && GameScene.HeroLoaded(), 600));
            Assert.Equal("勇士一号", CGameWorld.MainRole().GetName());
            Assert.Equal(CmdDefine.ROLE_TYPE_BEGIN_ID + 2, CGameWorld.MainRole().GetTypeId());
            Assert.Equal(server.MapId, CGameWorld.MainRole().m_iMapId);
            Assert.Equal(EGameStatusType.EGameStatusPlay, app.NextGameStatus);

            // Back to the login screen: the role list holds the role, the role screen starts on
            // it, and its enter button selects it: the hero enters the map again.
            CGameWorld.GetGameHandler().LoginAgain();
            Login(server, "hero", "pw");
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusSelectRole, 600));
            IcLoginRoleInfo info = CGameWorld.GetGameHandler().m_oRoleInfo[0];
            Assert.Equal("勇士一号", info.m_strName);
            Assert.Equal(0, CGameWorld.GetGameHandler().m_oRoleInfo[1].m_iDataId);
            RoleScreenButtons()[4].SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => app.LoginAllOk && GameScene.HeroLoaded(), 600));
            Assert.Equal(info.m_iDataId, CGameWorld.MainRole().m_iDataId);
        }
        finally
        {
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
    }

    [Fact]
    public void ServerMessages_ACreationRefusalLeavesTheRoleListEmpty()
    {
        GameServer server = new GameServer(0, 0);
        server.Start();
        try
        {
            CGameWorld app = StartWorld();
            Login(server, "first", "pw");
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));
            Assert.True(CGameWorld.GetGameHandler().CreateRole("同名角色", 0, 0, 1));
            Assert.True(EngineLoop.RunUntil(() => app.LoginAllOk, 600));

            CGameWorld.GetGameHandler().LoginAgain();
            Login(server, "second", "pw");
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));
            // The name is taken: the server answers with a creation limit code, which is told to
            // the player, and nothing is selected.
            Assert.True(CGameWorld.GetGameHandler().CreateRole("同名角色", 0, 0, 1));
            Assert.True(ShowsTip("角色名已存在或今日创建已达上限"));
            EngineLoop.RunFrames(30);
            Assert.Equal(0, CGameWorld.GetGameHandler().m_oRoleInfo[0].m_iDataId);
            Assert.Equal(ENetState.NET_STATE_ZERO, app.MapNet.GetState());
        }
        finally
        {
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
    }

    [Fact]
    public void Gm_AnAccountTheServerNamesSendsTheCheatsPanelsGotoWithItsText()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_GM_ACCOUNTS", "gm1,gm2");
        GameServer server = new GameServer(0, 0);
        Environment.SetEnvironmentVariable("GAME_SERVER_GM_ACCOUNTS", null);
        server.Start();
        System.IO.TextWriter console = Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        Console.SetOut(log);
        try
        {
            CGameWorld app = StartWorld();
            Login(server, "gm2", "pw");
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));
            Assert.True(CGameWorld.GetGameHandler().CreateRole("巡查使", 0, 0, 1));
            Assert.True(EngineLoop.RunUntil(() => app.LoginAllOk, 600));
            Assert.Equal(CmdDefine.GM_MAX, app.GMPower);

            // A level 1 role may send it only as a GM; it goes on the GM (system) channel, which
            // carries the text, and the server takes it from a GM's account. The panel checks the
            // text as world chat, which waits 5 s from the start.
            EngineLoop.RunUntil(() => Time.time >= 5, 300);
            IcCheatsPanelManage.SendToServer("/goto 10 20");
            Assert.True(EngineLoop.RunUntil(() =>
            {
                lock (Console.Out) return log.ToString().Contains("GM command of 巡查使: /goto 10 20");
            }, 600));
        }
        finally
        {
            Console.SetOut(console);
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
    }

    // A new account's role created and loaded on the server's map.
    static CGameWorld OnTheMap(GameServer server, string account, string role)
    {
        CGameWorld app = StartWorld();
        Login(server, account, "pw");
        Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));
        Assert.True(CGameWorld.GetGameHandler().CreateRole(role, 0, 0, 1));
        Assert.True(EngineLoop.RunUntil(() => app.LoginAllOk && GameScene.HeroLoaded(), 600));
        return app;
    }

    [Fact]
    public void Reconnect_ADroppedConnectionBringsTheHeroBackOntoTheMap()
    {
        GameServer server = new GameServer(0, 0);
        server.Start();
        try
        {
            CGameWorld app = OnTheMap(server, "dropped", "断线勇士");
            CBaseMap map = CGameWorld.GetMap();
            // The server closes both connections and listens again; the client notices, logs in
            // again (HandleReconnect), selects its role without the role list and re-enters the map.
            server.Stop();
            server.Start();
            Assert.True(EngineLoop.RunUntil(() => app.MapNet.GetState() == ENetState.NET_STATE_ZERO, 60));
            Assert.True(EngineLoop.RunUntil(() => app.MapNet.GetState() == ENetState.NET_STATE_CONNECTED
                && app.MapNet.m_fDisconnectLogin < 0, 600));
            Assert.Equal(ENetState.NET_STATE_CONNECTED, app.LoginNet.GetState());
            Assert.Equal(EGameStatusType.EGameStatusPlay, app.NextGameStatus);
            Assert.Same(map, CGameWorld.GetMap());
            Assert.True(GameScene.HeroLoaded());
        }
        finally
        {
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
    }

    [Fact]
    public void SelectAgain_LeavingTheMapShowsTheRoleList()
    {
        GameServer server = new GameServer(0, 0);
        server.Start();
        try
        {
            CGameWorld app = OnTheMap(server, "switcher", "换角勇士");
            // The system panel's switch-role button's handler (its Start, which wires the button,
            // reads the whole panel's prefab, so the panel is not woken).
            GameObject panel = new GameObject("systempanel");
            panel.SetActive(false);
            typeof(IcAccountManageUI).GetMethod("TriggerSwitchRole", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(panel.AddComponent<IcAccountManageUI>(), new object[] { null });
            Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusSelectRole, 600));
            Assert.Equal("换角勇士", CGameWorld.GetGameHandler().m_oRoleInfo[0].m_strName);
            Assert.True(EngineLoop.RunUntil(() => CGameWorld.GetUIManager().GetWindow("selectaccount") != null, 60));
        }
        finally
        {
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
    }
}
