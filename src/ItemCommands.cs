/// <summary>
/// Command of the item operations module: every packet that uses, combines, inlays or upgrades an
/// item starts with this short, followed by a TO_CMD sub-type byte. It is CmdDefine.c2r_do_item.
/// </summary>
public enum CG_CMD : short
{
    CG_CMD_OTHER = CmdDefine.c2r_do_item,    // 道具操作
}

/// <summary>
/// Sub-types of the item operations module (CG_CMD.CG_CMD_OTHER): each name takes CmdDefine's
/// CMD_ITEM_ constant of the same operation. The module's other sub-types are written as numbers
/// where they are sent (1 warehouse, 22 skill, 30 strengthen, 31 stive combine, 32 engrave, 37 gem
/// combine, 38 absorb, 70/81/82/85 ride, 90 exchange, 92 crystal inlay, 96 servant inherit).
/// </summary>
public enum TO_CMD : sbyte
{
    TO_CMD_WORLD_CHAT = CmdDefine.CMD_ITEM_RUNSCRIPT,           // 喇叭喊话: the horn runs its script
    TO_CMD_XQ_UPGREDE = CmdDefine.CMD_ITEM_HECHENG,             // 合成, as IcStiveHecheng sends it
    EOM_Suit_Compose = CmdDefine.CMD_ITEM_HECHENG_TAOZHUANG,    // 套装合成
    MSG_ITEMOPER_WEEK_REQ = CmdDefine.CMD_ITEM_QIANG_HUA,       // 装备强化 with luck items
    EEC_XiangqianBaoshi = CmdDefine.CMD_ITEM_JOINATTRSTONE,     // 镶嵌附加宝石
    EEC_ZhaichuBaoshi = CmdDefine.CMD_ITEM_DROPATTRSTONE,       // 去除附加宝石
}

/// <summary>
/// NPC shop request: the command, the NPC id, then the operation. The NPC shop buys with the shop
/// command and its buy operation (CmdDefine.c2r_shop_item, SHOP_BUY), as the other shops do; the
/// answer comes on r2c_shop_item.
/// </summary>
public enum GameLogicOpcode : short
{
    OPCODE_NPC_SHOP_REQ = CmdDefine.c2r_shop_item,
}

public enum ENpcShopOpType : sbyte
{
    ENpcShopOpType_BuyIt = CmdDefine.SHOP_BUY,
}

/// <summary>
/// Sub-types of the new mall module (CMD_MODULE.CMD_MDL_NEWMALL).
/// </summary>
public enum NEWMALL_PROTOCAL : sbyte
{
    NEWMALL_REQUEST_MONEYLIST = 1,  // 金币兑换列表
}
