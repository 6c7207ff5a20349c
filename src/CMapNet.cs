public class CMapNet: CNet
{
    public CMapNet()
    {
    }
    // 注册命令函数
    public void RegisterCmdFunction()
    {
        BindCmd(1001, new NETCMD_FUN(CNetReceiver.net_r2c_login_ret));
        BindCmd(999, new NETCMD_FUN(CNetReceiver.net_r2c_chat));
        BindCmd(1014, new NETCMD_FUN(CNetReceiver.net_r2c_update_attr));
        BindCmd(1010, new NETCMD_FUN(CNetReceiver.net_r2c_update_item));
        BindCmd(1045, new NETCMD_FUN(CNetReceiver.net_r2c_update_task));
        BindCmd(1050, new NETCMD_FUN(CNetReceiver.net_r2c_even));
        BindCmd(1007, new NETCMD_FUN(CNetReceiver.net_r2c_city_even));
        BindCmd(1023, new NETCMD_FUN(CNetReceiver.net_r2c_task));

        // 生活技能
        BindCmd(1040, new NETCMD_FUN(CNetReceiver.net_r2c_lifeskill));
        // VIP服务
        BindCmd(1042, new NETCMD_FUN(CNetReceiver.net_r2c_vip));

        BindCmd(1011, new NETCMD_FUN(CNetReceiver.net_r2c_add_item));
        BindCmd(1012, new NETCMD_FUN(CNetReceiver.net_r2c_remove_item));
        BindCmd(1008, new NETCMD_FUN(CNetReceiver.net_r2c_update_skill));
        BindCmd(1013, new NETCMD_FUN(CNetReceiver.net_r2c_use_item));
        BindCmd(1003, new NETCMD_FUN(CNetReceiver.net_r2c_begin_see));
        BindCmd(1004, new NETCMD_FUN(CNetReceiver.net_r2c_end_see));
        BindCmd(1005, new NETCMD_FUN(CNetReceiver.net_r2c_snapshot));
        BindCmd(1017, new NETCMD_FUN(CNetReceiver.net_r2c_teleport));
        BindCmd(1033, new NETCMD_FUN(CNetReceiver.net_r2c_killed));
        BindCmd(1034, new NETCMD_FUN(CNetReceiver.net_r2c_skill_up));
        BindCmd(1025, new NETCMD_FUN(CNetReceiver.net_r2c_leave_game));
        BindCmd(1006, new NETCMD_FUN(CNetReceiver.net_r2c_pet_command));
        BindCmd(1038, new NETCMD_FUN(CNetReceiver.net_r2c_change_scene));
        BindCmd(1115, new NETCMD_FUN(CNetReceiver.net_r2c_dungeon));
        BindCmd(1111, new NETCMD_FUN(CNetReceiver.net_r2c_chengjiu));
        BindCmd(1041, new NETCMD_FUN(CNetReceiver.net_r2c_shop_item));
        BindCmd(1043, new NETCMD_FUN(CNetReceiver.net_r2c_use_skill));
        BindCmd(1016, new NETCMD_FUN(CNetReceiver.net_r2c_effect_list));
        BindCmd(1046, new NETCMD_FUN(CNetReceiver.net_r2c_show_other_type));
        BindCmd(1028, new NETCMD_FUN(CNetReceiver.net_r2c_relive));
        BindCmd(1057, new NETCMD_FUN(CNetReceiver.net_r2c_relive2));
        BindCmd(1035, new NETCMD_FUN(CNetReceiver.net_r2c_update_state_attr));
        BindCmd(1044, new NETCMD_FUN(CNetReceiver.net_r2c_skill_hp));
        BindCmd(1031, new NETCMD_FUN(CNetReceiver.net_r2c_teshu_hp));
        BindCmd(1019, new NETCMD_FUN(CNetReceiver.net_r2c_level_up));
        BindCmd(1037, new NETCMD_FUN(CNetReceiver.net_r2c_show_type));
        BindCmd(1026, new NETCMD_FUN(CNetReceiver.net_r2c_team));
        BindCmd(977, new NETCMD_FUN(CNetReceiver.net_r2c_new_2_even));
        BindCmd(1051, new NETCMD_FUN(CNetReceiver.net_r2c_info));
        BindCmd(1039, new NETCMD_FUN(CNetReceiver.net_r2c_runscript));

        // 帮会相关
        BindCmd(1103, new NETCMD_FUN(CNetReceiver.net_r2c_guild_command));
		
		//play礼包
        BindCmd(1117, new NETCMD_FUN(CNetReceiver.net_r2c_libao));
        BindCmd(1048, new NETCMD_FUN(CNetReceiver.net_r2c_do_item));
        //客户端配置优化方案
        BindCmd(6000, new NETCMD_FUN(CNetReceiver.net_r2c_Configment));
		// 攻击状态
		BindCmd(1094, new NETCMD_FUN(CNetReceiver.net_r2c_attack_state));

        //HighWay材料数量
        BindCmd(1093, new NETCMD_FUN(CNetReceiver.net_r2c_comp_item));

        //帮会国战
        BindCmd(1047, new NETCMD_FUN(CNetReceiver.net_r2c_guozhan));

        //双倍经验
        BindCmd(1300, new NETCMD_FUN(CNetReceiver.net_r2c_exp_rate));
    }
    //重载Login
    public override void  Login(string strUsername, string strPassword, sbyte iStyle = 0)
    {
        mSendCommand.BeginWrite();
        mSendCommand.WriteShort(1001);
        mSendCommand.WriteInt(DataId);
        mSendCommand.WriteString(strUsername);
        mSendCommand.WriteInt(NewPwd);
        mSendCommand.WriteInt(0);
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
            m_fDisconnectLogin = UnityEngine.Time.time;
            mState = STATE.UN_CONNECT;
        }
    }
    public int DataId { get; set; }
    public int NewPwd { get; set; }
}
