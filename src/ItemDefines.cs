/// <summary>
/// How an extra attribute of an item applies (CIsObjectAttr.m_eAttrInfo, the info column of the
/// is_attr tables).
/// </summary>
public enum EAttrInfo
{
    EAI_Normal = 0,         // 加角色属性
    EAI_AddSkillVilue,      // 加技能数值
    EAI_Pet,                // 只加给随从
    EAI_All_Fastness,       // 全抗性
    EAI_Block,              // 空孔
}

/// <summary>
/// What the item selection panel lists (IcSelectItemPanel.SetItems).
/// </summary>
public enum EFilterType
{
    EFT_EType = 0,              // 按道具类型
    EFT_CZ_StrengthType,        // 成长武器强化
    EFT_CZ_XiShouType,          // 吸收武器
    EFT_CZ_BeiXiShouType,       // 被吸收武器
    EFT_CZ_XiShouMat,           // 吸收材料
    EFT_XQ_qianghuaFangju,      // 防具强化
    EFT_XQ_qianghuaShipin,      // 首饰强化
    EFT_XQ_Xiangqian,           // 镶嵌
    EFT_XQ_Baoshi,              // 镶嵌宝石
    EFT_XQ_hecheng,             // 合成
    EFT_USE_VIPITEM,            // 使用道具
    EFT_XQ_mingKeFangju,        // 铭刻防具
    EFT_XQ_mingKeBaoShi,        // 铭刻宝石
    EFT_HC_Baoshi,              // 宝石合成
    EFT_Rider_ReplaceSkillBook, // 坐骑技能书
}

/// <summary>
/// Kind of black-market shop; the id of its row in the heishi table and of the shop the server
/// is asked for.
/// </summary>
public enum EHeiShiType
{
    EHS_HeiShi_Guild = 1,
    EHS_HeiShi_MysteryGuild = 2,
}

/// <summary>
/// Where the item shown in the item info panel is.
/// </summary>
public enum EItemState
{
    EIS_None = 0,
    EIS_AlreadyEquip,       // 已装备
    EIS_NoEquip,            // 未装备
    EIS_NoRole,             // 不是自己的
}

/// <summary>
/// Currency a shop row is paid in (stVipShopData.m_iMoneyType, from the vipshop table and the
/// quota packet).
/// </summary>
public enum EShopMoneyType
{
    EShopMoneyType_Vip = 0,     // 钻石
    EShopMoneyType_Coupon,      // 飞马币
    EShopMoneyType_chouma,      // 筹码
    EShopMoneyType_Max,
}

/// <summary>
/// Enhancement tiers of equipment (CIsData enhancement level); EEL_Max is the highest level, the
/// length of the enhancement tables.
/// </summary>
public enum EEquipLvl
{
    EEL_5 = 5,
    EEL_10 = 10,
    EEL_15 = 15,
    EEL_Max = 20,
}

/// <summary>
/// Number of extra attributes an item can carry (CIsData.m_endAttr).
/// </summary>
public enum EQUIP_END_ATTRS
{
    EEA_COUNT = 6,
}

/// <summary>
/// Enhancement family of an item type (CIsItem.GetEnhanceType).
/// </summary>
public enum EEnhanceType
{
    EEnhanceType_Common = 0,
    EEnhanceType_Amulets,
    EEnhanceType_Fashion,
    EEnhanceType_Wing,
    EEnhanceType_Ride,
    EEnhanceType_Max,
}

/// <summary>
/// Classification of an item (CIsItem.GetItemClassifyType); it is also the filter of the bag and
/// warehouse tabs, where EICT_All shows everything, and the kind the selection list shows.
/// </summary>
public enum EItemClassifyType
{
    EICT_All = 0,
    EICT_Equip = 1,         // 装备
    EICT_Prop = 2,          // 消耗品
    EICT_Material = 3,      // 材料
    EICT_Jewel = 4,         // 属性材料（宝石）
}

/// <summary>
/// Range of role attribute ids (CIsItem.m_iRoleAttr1/2) that count toward the power rating; the
/// rating weights (CRoleManager.g_oZhanLiFen) cover 0..EMAT_Max.
/// </summary>
public enum EMainAttrType
{
    EMAT_None = 0,
    EMAT_Max = 52,
}

/// <summary>
/// Size of the equipment container.
/// </summary>
public enum EContainer
{
    EGRIDIDX_EQUIPMENT_MAX = EEquipPart.EEP_COUNT,
}

/// <summary>
/// A world boss reward: the rank and the items given for it.
/// </summary>
public struct WorldBossData
{
    public short rank;
    public byte itemCount;
    public WorldBossItem[] items;
}

public struct WorldBossItem
{
    public short itemId;
    public int num;
}

/// <summary>
/// Where an item is held (CIsData.m_iEquidIn): the backpack or the warehouse; a role's data id
/// otherwise.
/// </summary>
public enum EBagType
{
    BGE_PACK = 0,
    BGE_WARE = 2,
}

/// <summary>
/// Which items a backpack list shows (IcBackContainerUI.UpdateBackPack, the kinds of
/// CIsContainer.GetItemByTypes): the caravan goods, or the equipment a hero can wear.
/// </summary>
public enum EBackPackStorage
{
    EBPStorage_Pack = 5,
    EBPStorage_Equip = 6,
}

/// <summary>
/// Class id of an equipment item (attribute EAI_ClsId).
/// </summary>
public enum EClsId
{
    EIC_MagicStone = 1,     // 魔石
}

/// <summary>
/// Id of a rule script (otherdata/lua/rule/{id}) shown by a panel's help button.
/// </summary>
public enum EStateSite
{
    ESS_QiangHua = 36,      // 强化
}

/// <summary>
/// Role level that opens a function.
/// </summary>
public enum EOpenModular
{
    OPEN_ZHUANZHONGBAO = 40,    // 转移属性
}

public enum EHongbaoLv
{
    HONGBAO_LV = 20,        // 红包使用等级
}

/// <summary>
/// Item ids of the materials the cast panel offers to buy (rows of the is_general table).
/// </summary>
public enum EMedicineTypeID
{
    EMT_IncExpMedicine = 25010,     // 经验书
    EMT_IncLingShi = 25011,         // 灵石
}

/// <summary>
/// Strengthening luck (IcCastStrengthUI): the success rate in percent is the luck total divided
/// by the level's base luck, kept between ESL_LuckZero and ESL_LuckMax.
/// </summary>
public enum StrengtheningLuck
{
    ESL_LuckZero = 1,
    ESL_LuckMax = 100,
    ESL_BaseLuck = 5000,
}

/// <summary>
/// Effect ids of the strengthening panel.
/// </summary>
public static class EFX_ID
{
    public const int DEL_EQUIP_BUTTON = 5007;      // 强化成功
    public const int DEL_EQUIP_FAILED = 5008;      // 强化失败
    public const int DEL_EQUIP_GRENGEN = 5022;     // 雷电
    public const int DEL_EQUIP_MANZHUFU = 5023;    // 满祝福
}

/// <summary>
/// Effect ids of the set composition panel.
/// </summary>
public enum EEffectMapDefine
{
    EEffect_qhSuccess = 5008,     // 失败特效
    EEffect_qhsux = 5007,         // 成功特效
}

/// <summary>
/// Where an item can be obtained (CIsItem.m_oDiaoluoId ids 1..IcSearchItem.SHOP_ID_MAX).
/// </summary>
public enum SearchType
{
    VIPSHOP = 1,            // 商城
    GuildShop = 2,          // 公会商店
    Guild_Library = 3,      // 公会藏经阁
}

/// <summary>
/// Kind of a recharge row (ShopItem.m_eType, a bit mask).
/// </summary>
public static class ETopUpType
{
    public const int TGPT = 4;      // 成长计划
}

/// <summary>
/// Number of award pairs in a first recharge row (FirstAward).
/// </summary>
public enum FirstAwardGroup
{
    FAG_MAX = 4,
}

/// <summary>
/// Mall page bits (stVipShopData.m_iPage); the suggestion page lists the hot and new rows.
/// </summary>
public enum EShopPage
{
    EShop_Suggestion = 1,
}
