/// <summary>
/// Sub-commands of the role requests that CmdDefine has no name for; each is written as the byte
/// after its command short (c2r_do_item, c2r_attack_state, c2r_attack, c2r_shop_item, ...).
/// </summary>
public enum CItemCmd_CS
{
    ChangePart = 97,
}

public enum IcChatMessageCmd_CS
{
    ChangePKModel = 1,
}

public enum NpcCmd_CS
{
    ATTACK = 1,
}

public enum ShopType
{
    ShopType_DaoJuShang = 1,
}

public enum eOpreatorType
{
    ET_HireServant = 1,
}

public enum PLAYERINTENSHY_PROTOCAL
{
    PLAYERINTENSIFY_REQUEST_DIAMONY_OPERATION = 1,
}

public enum KeyPassInstance
{
    SYSTEM = 1,
}

public enum ECmdSub
{
    CMD_LOCK_LOG = 3,
}

/// <summary>Role request commands outside CmdDefine's c2r_ list.</summary>
public enum MSG
{
    MSG_KEYPASS = 1050,
}
