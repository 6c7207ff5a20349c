/// <summary>
/// Sub-command of EGameCmd.MSG_TEAM_REQUEST (the CmdDefine.TEAM_* numbers).
/// </summary>
public enum ETeamOpType
{
    ETTOT_INVITE = CmdDefine.TEAM_REQUEST,     // 邀请加入队伍
}
