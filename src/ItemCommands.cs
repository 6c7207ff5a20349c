/// <summary>
/// Command of the item operations module: every packet that uses, combines, inlays or upgrades an
/// item starts with this short, followed by a TO_CMD sub-type byte.
/// </summary>
public enum CG_CMD : short
{
    CG_CMD_OTHER = 1006,    // 道具操作
}

/// <summary>
/// Sub-types of the item operations module (CG_CMD.CG_CMD_OTHER). The module's other sub-types
/// are written as numbers where they are sent (1 warehouse, 22 skill, 30 strengthen, 31 stive
/// combine, 32 engrave, 37 gem combine, 38 absorb, 70/81/82/85 ride, 90 exchange, 92 crystal
/// inlay, 96 servant inherit).
/// </summary>
public enum TO_CMD : sbyte
{
    TO_CMD_WORLD_CHAT = 33,         // 喇叭喊话
    TO_CMD_XQ_UPGREDE = 34,         // 宝石升级合成
    EOM_Suit_Compose = 36,          // 套装合成
    MSG_ITEMOPER_WEEK_REQ = 39,     // 成长武器喂养
    EEC_XiangqianBaoshi = 93,       // 镶嵌宝石
    EEC_ZhaichuBaoshi = 94,         // 摘除宝石
}

/// <summary>
/// NPC shop request: the command, the NPC id, then the operation.
/// </summary>
public enum GameLogicOpcode : short
{
    OPCODE_NPC_SHOP_REQ = 1031,
}

public enum ENpcShopOpType : sbyte
{
    ENpcShopOpType_BuyIt = 1,
}

/// <summary>
/// Sub-types of the new mall module (CMD_MODULE.CMD_MDL_NEWMALL).
/// </summary>
public enum NEWMALL_PROTOCAL : sbyte
{
    NEWMALL_REQUEST_MONEYLIST = 1,  // 金币兑换列表
}
