/// <summary>
/// Module command ids: the command short of the requests that a module of the server answers,
/// apart from the numbers CmdDefine uses.
/// </summary>
public enum CMD_MODULE : short
{
    CMD_MDL_WELFARE = 7001,             // 福利
    CMD_MDL_GROWTH_PLANNING = 7002,     // 成长计划
    CMD_MDL_TOPUPGIFT = 7003,           // 充值礼包
    CMD_MDL_NEWMALL = 7004,             // 商城
    CMD_MDL_PLAYERINTENSIFY = 7005,     // 镶嵌强化
}
