/// <summary>
/// Keeps the login-server connection. It binds incoming command ids to CNetReceiver handlers, and
/// as soon as a connect succeeds it builds and sends the login packet from the app's stored
/// credentials. A successful login marks the game online. A failed connect or a disconnect also
/// drops the map connection through the game handler. RegisterCmdFunction has to run before replies
/// arrive, because CNet.DoCmd drops any command id that has no bound handler.
/// </summary>
public class CLoginNet : CNet
{
    public CLoginNet()
    {
    }
    // 注册命令函数
    public void RegisterCmdFunction()
    {
        // Id 1001 is also the id Login writes for its request, so replies tagged 1001 reach
        // net_r2c_login_chat; binding an id again replaces the earlier handler.
        BindCmd(1001, new NETCMD_FUN(CNetReceiver.net_r2c_login_chat));
        BindCmd(CmdDefine.l2c_login_server, new NETCMD_FUN(CNetReceiver.net_l2c_login_server));
        BindCmd(CmdDefine.l2c_friend_command, new NETCMD_FUN(CNetReceiver.net_l2c_friend_command));
        BindCmd(CmdDefine.l2c_chat, new NETCMD_FUN(CNetReceiver.net_l2c_chat));
        BindCmd(CmdDefine.l2c_team, new NETCMD_FUN(CNetReceiver.net_l2c_team));
        BindCmd(CmdDefine.l2c_even, new NETCMD_FUN(CNetReceiver.net_l2c_even));
        BindCmd(CmdDefine.l2c_guild_command, new NETCMD_FUN(CNetReceiver.net_l2c_guild_command));
        BindCmd(CmdDefine.l2c_new_2_even, new NETCMD_FUN(CNetReceiver.net_l2c_new_2_even));
        BindCmd(CmdDefine.db2a_guildpkserver, new NETCMD_FUN(CNetReceiver.net_db2a_guildpkserver));
    }

    public override void Login(string strUsername, string strPassword, sbyte iStyle = 1)
    {
        mSendCommand.BeginWrite();
        // Style 33 puts the MD5 of a fixed literal in the second string field and moves the
        // password to the end, after the constant byte 44 and the style byte.
        if (iStyle == 33)
        {
            mSendCommand.WriteShort(1001);
            mSendCommand.WriteRawString(strUsername);
            mSendCommand.WriteRawString(CUtil.Md5("123456"));
            mSendCommand.WriteByte(44);
            mSendCommand.WriteByte(iStyle);
            mSendCommand.WriteRawString(strPassword);
        }
        else
        {
            mSendCommand.WriteShort(1001);
            mSendCommand.WriteRawString(strUsername);
            mSendCommand.WriteRawString(strPassword);
            mSendCommand.WriteByte(44);
            mSendCommand.WriteByte(iStyle);
        }
        Send(mSendCommand);
    }
    public override void OnLogin()
    {
        CGameWorld.SetGameOnline(true);
        base.OnLogin();
    }
    public override void OnRejectLogin()
    {
        base.OnRejectLogin();
    }
    public override void OnClose() { base.OnClose(); }

    public override void OnClose(bool bMessage)
    {
        base.OnClose(bMessage);
        if (bMessage == true)
        {
        }
    }
    protected override void OnDisconnect() 
    {
        base.OnDisconnect();
        CGameWorld.GetGameHandler().DisconnectMap();
    }
    protected override void OnConnect(bool ret) 
    {
        if (ret == true)
        {
            mState = STATE.ALREADY_CONNECT;
            string strUserName = string.Empty;
            // ShowName takes priority when it is set, so UserName is sent only when ShowName is
            // null or empty.
            if (string.IsNullOrEmpty(CGameWorld.GetApp().ShowName))
            {
                strUserName = CGameWorld.GetApp().UserName;
            }
            else
            {
                strUserName = CGameWorld.GetApp().ShowName;
            }
            // 连接成功后，发送登陆信息。
            Login(strUserName, CGameWorld.GetApp().UserPwd,CGameWorld.GetApp().LoginType);
        }
        else
        {
            m_fDisconnectLogin = UnityEngine.Time.time;
            mState = STATE.UN_CONNECT;
            CGameWorld.GetGameHandler().DisconnectMap();
        }
    }
    void WaitMessageBox()
    {
        IcMessageBox.ShowMessage(Language.Get("error_login_server_notstart"));
    }
    /// <summary>
    /// This callback form ignores its arguments. Like the overload below, it reruns the success
    /// branch of OnConnect, so it resends the login on the existing connection without
    /// reconnecting.
    /// </summary>
    void LoginAgain(object[] arg)
    {
        OnConnect(true);
    }
    public void LoginAgain()
    {
        OnConnect(true);
    }
}
