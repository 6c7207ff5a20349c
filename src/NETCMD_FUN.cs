/// <summary>
/// 网络命令处理函数: what CNet.BindCmd binds to a command id and CNet.DoCmd calls.
/// </summary>
public delegate bool NETCMD_FUN(short cmdID, CG_CmdPacket pPacket);
