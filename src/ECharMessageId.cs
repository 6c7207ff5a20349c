/// <summary>
/// Login-server event ids that the client sends negated after command 1102 (CmdDefine.c2l_even).
/// </summary>
public enum ECharMessageId
{
    ECharMessageIdLookPlayer = -CmdDefine.CSL_EVENT_PAIHANG_EQUIPBOX,  // 查看玩家装备
}
