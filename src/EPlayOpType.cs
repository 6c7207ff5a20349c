/// <summary>
/// Sub-command of EGameCmd.MSG_PLAYUI_OP.
/// </summary>
public enum EPlayOpType
{
    EM_PlayOp_LookPlayer = 1,   // 查看玩家装备
}
