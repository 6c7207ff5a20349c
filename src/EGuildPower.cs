/// <summary>
/// Index into a rank's permission flags (IcGuildDataManage.CGuildPowerdate.m_oPower, 12 flags).
/// Flag k is the permission CmdDefine.GUILD_POWER_(k+1); GUILD_POWER_MAXNUM (0), the member
/// count, has a column of its own in the table.
/// </summary>
public enum EGuildPower
{
    Guild_Zhaoshou = CmdDefine.GUILD_POWER_ZHAOSHOU - 1,    // 招收
    Guild_Kaichu = CmdDefine.GUILD_POWER_KICTOUT - 1,       // 开除
    Guild_Xiujian = CmdDefine.GUILD_POWER_JIANZHU - 1,      // 建筑
    Guild_Gonggao = CmdDefine.GUILD_POWER_GONGGAO - 1,      // 公告
    Guild_Xuanzhan = CmdDefine.GUILD_POWER_XUANZHAN - 1,    // 宣战
    Guild_Renming = CmdDefine.GUILD_POWER_TUIWEI - 1,       // 任命职位
}
