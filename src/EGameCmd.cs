/// <summary>
/// Command ids written through this enum (the same numbers as CmdDefine's c2r/c2l ids).
/// </summary>
public enum EGameCmd : short
{
    MSG_PLAYUI_OP = CmdDefine.c2r_look_play,    // 查看玩家 (map server)
    MSG_TEAM_REQUEST = CmdDefine.c2l_team,      // 组队 (login server)
}
