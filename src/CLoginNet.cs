public class CLoginNet : CNet
{
    public CLoginNet()
    {
    }
    // 注册命令函数
    public void RegisterCmdFunction()
    {
        BindCmd(1001, new NETCMD_FUN(CNetReceiver.net_r2c_login_chat));
        BindCmd(1100, new NETCMD_FUN(CNetReceiver.net_l2c_login_server));
        BindCmd(1104, new NETCMD_FUN(CNetReceiver.net_l2c_friend_command));
        BindCmd(999, new NETCMD_FUN(CNetReceiver.net_l2c_chat));
        BindCmd(2024, new NETCMD_FUN(CNetReceiver.net_l2c_team));
        BindCmd(2004, new NETCMD_FUN(CNetReceiver.net_l2c_even));
        BindCmd(1103, new NETCMD_FUN(CNetReceiver.net_l2c_guild_command));
        BindCmd(977, new NETCMD_FUN(CNetReceiver.net_l2c_new_2_even));
        BindCmd(5012, new NETCMD_FUN(CNetReceiver.net_db2a_guildpkserver));
    }

    public override void Login(string strUsername, string strPassword, sbyte iStyle = 1)
    {
        mSendCommand.BeginWrite();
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
    void LoginAgain(object[] arg)
    {
        OnConnect(true);
    }
    public void LoginAgain()
    {
        OnConnect(true);
    }
}
