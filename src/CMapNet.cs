/// <summary>
/// Keeps the scene-server connection: it maps each scene-server command id to its CNetReceiver
/// handler and logs in once the socket connects. Login sends the DataId and NewPwd properties
/// instead of the password, so both must be set before Connect is called, because OnConnect sends
/// the login packet right away. Unlike the login connection, a failed connect here only records the
/// time and resets the state. A disconnect just logs a warning after the base resets the state.
/// </summary>
public class CMapNet: CNet
{
    public CMapNet()
    {
    }
    // 注册命令函数
    public void RegisterCmdFunction()
    {
        // These bindings fill the id-to-handler table that CNet.DoCmd checks for each received
        // packet. A command whose id is not bound here is dropped and DoCmd returns false. Binding
        // the same id twice keeps only the later handler.
        BindCmd(CmdDefine.r2c_login_ret, new NETCMD_FUN(CNetReceiver.net_r2c_login_ret));
        BindCmd(CmdDefine.r2c_chat, new NETCMD_FUN(CNetReceiver.net_r2c_chat));
        BindCmd(CmdDefine.r2c_update_attr, new NETCMD_FUN(CNetReceiver.net_r2c_update_attr));
        BindCmd(CmdDefine.r2c_update_item, new NETCMD_FUN(CNetReceiver.net_r2c_update_item));
        BindCmd(CmdDefine.r2c_update_task, new NETCMD_FUN(CNetReceiver.net_r2c_update_task));
        BindCmd(CmdDefine.r2c_even, new NETCMD_FUN(CNetReceiver.net_r2c_even));
        BindCmd(CmdDefine.r2c_city_even, new NETCMD_FUN(CNetReceiver.net_r2c_city_even));
        BindCmd(CmdDefine.r2c_task, new NETCMD_FUN(CNetReceiver.net_r2c_task));

        // 生活技能
        BindCmd(CmdDefine.r2c_lifeskill, new NETCMD_FUN(CNetReceiver.net_r2c_lifeskill));
        // VIP服务
        BindCmd(CmdDefine.r2c_vip, new NETCMD_FUN(CNetReceiver.net_r2c_vip));

        BindCmd(CmdDefine.r2c_add_item, new NETCMD_FUN(CNetReceiver.net_r2c_add_item));
        BindCmd(CmdDefine.r2c_remove_item, new NETCMD_FUN(CNetReceiver.net_r2c_remove_item));
        BindCmd(CmdDefine.r2c_update_skill, new NETCMD_FUN(CNetReceiver.net_r2c_update_skill));
        BindCmd(CmdDefine.r2c_use_item, new NETCMD_FUN(CNetReceiver.net_r2c_use_item));
        BindCmd(CmdDefine.r2c_begin_see, new NETCMD_FUN(CNetReceiver.net_r2c_begin_see));
        BindCmd(CmdDefine.r2c_end_see, new NETCMD_FUN(CNetReceiver.net_r2c_end_see));
        BindCmd(CmdDefine.r2c_snapshot, new NETCMD_FUN(CNetReceiver.net_r2c_snapshot));
        BindCmd(CmdDefine.r2c_teleport, new NETCMD_FUN(CNetReceiver.net_r2c_teleport));
        BindCmd(CmdDefine.r2c_killed, new NETCMD_FUN(CNetReceiver.net_r2c_killed));
        BindCmd(CmdDefine.r2c_skill_up, new NETCMD_FUN(CNetReceiver.net_r2c_skill_up));
        BindCmd(CmdDefine.r2c_leave_game, new NETCMD_FUN(CNetReceiver.net_r2c_leave_game));
        BindCmd(CmdDefine.r2c_pet_command, new NETCMD_FUN(CNetReceiver.net_r2c_pet_command));
        BindCmd(CmdDefine.r2c_change_scene, new NETCMD_FUN(CNetReceiver.net_r2c_change_scene));
        BindCmd(CmdDefine.r2c_dungeon, new NETCMD_FUN(CNetReceiver.net_r2c_dungeon));
        BindCmd(CmdDefine.r2c_chengjiu, new NETCMD_FUN(CNetReceiver.net_r2c_chengjiu));
        BindCmd(CmdDefine.r2c_shop_item, new NETCMD_FUN(CNetReceiver.net_r2c_shop_item));
        BindCmd(CmdDefine.r2c_use_skill, new NETCMD_FUN(CNetReceiver.net_r2c_use_skill));
        BindCmd(CmdDefine.r2c_effect_list, new NETCMD_FUN(CNetReceiver.net_r2c_effect_list));
        BindCmd(CmdDefine.r2c_show_other_type, new NETCMD_FUN(CNetReceiver.net_r2c_show_other_type));
        BindCmd(CmdDefine.r2c_relive, new NETCMD_FUN(CNetReceiver.net_r2c_relive));
        BindCmd(CmdDefine.r2c_relive2, new NETCMD_FUN(CNetReceiver.net_r2c_relive2));
        BindCmd(CmdDefine.r2c_update_state_attr, new NETCMD_FUN(CNetReceiver.net_r2c_update_state_attr));
        BindCmd(CmdDefine.r2c_skill_hp, new NETCMD_FUN(CNetReceiver.net_r2c_skill_hp));
        BindCmd(CmdDefine.r2c_teshu_hp, new NETCMD_FUN(CNetReceiver.net_r2c_teshu_hp));
        BindCmd(CmdDefine.r2c_level_up, new NETCMD_FUN(CNetReceiver.net_r2c_level_up));
        BindCmd(CmdDefine.r2c_show_type, new NETCMD_FUN(CNetReceiver.net_r2c_show_type));
        BindCmd(CmdDefine.r2c_team, new NETCMD_FUN(CNetReceiver.net_r2c_team));
        BindCmd(CmdDefine.r2c_new_2_even, new NETCMD_FUN(CNetReceiver.net_r2c_new_2_even));
        BindCmd(CmdDefine.r2c_info, new NETCMD_FUN(CNetReceiver.net_r2c_info));
        BindCmd(CmdDefine.r2c_runscript, new NETCMD_FUN(CNetReceiver.net_r2c_runscript));

        // 帮会相关
        BindCmd(CmdDefine.r2c_guild_command, new NETCMD_FUN(CNetReceiver.net_r2c_guild_command));
		
		//play礼包
        BindCmd(CmdDefine.r2c_libao, new NETCMD_FUN(CNetReceiver.net_r2c_libao));
        BindCmd(CmdDefine.r2c_do_item, new NETCMD_FUN(CNetReceiver.net_r2c_do_item));
        //客户端配置优化方案
        BindCmd(CmdDefine.r2c_configment, new NETCMD_FUN(CNetReceiver.net_r2c_Configment));
		// 攻击状态
		BindCmd(CmdDefine.r2c_attack_state, new NETCMD_FUN(CNetReceiver.net_r2c_attack_state));

        //HighWay材料数量
        BindCmd(CmdDefine.r2c_comp_item, new NETCMD_FUN(CNetReceiver.net_r2c_comp_item));

        //帮会国战
        BindCmd(CmdDefine.r2c_guozhan, new NETCMD_FUN(CNetReceiver.net_r2c_guozhan));

        //双倍经验
        BindCmd(CmdDefine.r2c_exp_rate, new NETCMD_FUN(CNetReceiver.net_r2c_exp_rate));
    }
    //重载Login
    public override void  Login(string strUsername, string strPassword, sbyte iStyle = 0)
    {
        // The password and iStyle parameters are ignored. The packet carries, in order, the login
        // command id, DataId, the user name, NewPwd, a zero int and the role name held by the game
        // handler.
        mSendCommand.BeginWrite();
        mSendCommand.WriteShort(CmdDefine.c2r_login);
        mSendCommand.WriteInt(DataId);
        mSendCommand.WriteString(strUsername);
        mSendCommand.WriteInt(NewPwd);
        mSendCommand.WriteInt(0);
        // The role name is read at send time, so whatever m_roleName holds when the socket
        // connects is the one sent.
        mSendCommand.WriteString(CGameWorld.GetGameHandler().m_roleName);
        Send(mSendCommand);
    }
    public override void OnLogin()
    {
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
        // The base call has already set the state to UN_CONNECT and stamped the disconnect time
        // before this warning.
        IcLog.LogWarning("Disconnect from sceneServer.");
    }
    protected override void OnConnect(bool ret)
    {
        if (ret == true)
        {
            mState=STATE.ALREADY_CONNECT;
            // 连接成功后，发送登陆信息。
            Login(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd, 1);
        }
        else
        {
            // Recording the time and returning to UN_CONNECT lets a later Connect call pass CNet's
            // state check.
            m_fDisconnectLogin = UnityEngine.Time.time;
            mState = STATE.UN_CONNECT;
        }
    }
    /// <summary>
    /// Both values are only carried into the login packet; they stay 0 until set, so an unset pair
    /// is sent as zeros.
    /// </summary>
    public int DataId { get; set; }
    public int NewPwd { get; set; }
}
