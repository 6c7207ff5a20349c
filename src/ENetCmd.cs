/// <summary>
/// Network command ids: the system commands that CG_TCPSession sends in sys packets (their own
/// id space), and the client-to-login command ids that are written through this enum.
/// </summary>
public enum ENetCmd : short
{
    SYS_CMD_SEED = 1,               // 加密种子
    SYS_CMD_KEEP_ALIVE = 2,         // 保活
    SYS_CMD_KEEP_ALIVE_RSP = 3,     // 保活回复

    NETCMD_SOCIAL = CmdDefine.c2l_friend_command,   // 好友
}
