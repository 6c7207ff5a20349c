/// <summary>
/// Sub-commands of the role requests, each written as the byte after its command short
/// (c2r_do_item, c2r_attack_state, c2r_attack, c2r_shop_item, ...). A name takes CmdDefine's
/// constant of the same operation; where CmdDefine names none, it takes a value that no constant
/// or other request of its command has.
/// </summary>
public enum CItemCmd_CS
{
    ChangePart = CmdDefine.CMD_ITEM_COMPOUND,       // IcPlayer.CompoundItem: debris into its item
}

public enum IcChatMessageCmd_CS
{
    ChangePKModel = CmdDefine.CHANGE_PK,            // 战斗设置命令: the PK mode
}

public enum NpcCmd_CS
{
    ATTACK = 1,
}

public enum ShopType
{
    ShopType_DaoJuShang = CmdDefine.SHOP_BUY,
}

/// <summary>
/// On c2r_dungeon (1112) the code sends 1 to leave the dungeon (IcCommonUIManager.GoBack) and
/// CmdDefine names 80 to 98; hiring takes the free 2.
/// </summary>
public enum eOpreatorType
{
    ET_HireServant = 2,
}

public enum PLAYERINTENSHY_PROTOCAL
{
    PLAYERINTENSIFY_REQUEST_DIAMONY_OPERATION = 1,
}

/// <summary>
/// The guide progress (SendYinDaoData, kept in CRoleDefine.SAVE_ATTR_YIN_DAO) goes as the map
/// server's event CmdDefine.CSL_EVEN_YIN_DAO.
/// </summary>
public enum KeyPassInstance
{
    SYSTEM = CmdDefine.CSL_EVEN_YIN_DAO,
}

public enum ECmdSub
{
    CMD_LOCK_LOG = 3,
}

/// <summary>The event command the guide progress is sent with.</summary>
public enum MSG
{
    MSG_KEYPASS = CmdDefine.c2r_even,
}
