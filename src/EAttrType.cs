/// <summary>
/// Index into an item's attribute array (CIsData.m_attr). The first slots are filled by
/// CIsData.ReadDataInfo: 0 the count (durability 1 for equipment), 1 the enhancement level, 2 the
/// quality (EIsQuality), 3 and 4 the values of the item's two role attributes, 5 the growth
/// experience, 6 the set id. CIsData.ReadDBData reads EATTR_DATA_ATTR_COUNT shorts in this order.
/// </summary>
public enum EAttrType
{
    EAT_Num = 0,            // 数量 / 耐久
    EAT_Lvl,                // 强化等级
    EAT_Star,               // 品质
    EAT_NumMax,             // 附加属性1数值
    EAT_MaxNum,             // 附加属性2数值
    EAT_ChengZhangLvl,      // 成长经验
    EAT_TwinId,             // 套装ID
    EAT_EvoLvl,             // 进化阶
    EATTR_Enhance,          // 寿命
    E_BLingShi,             // 瑞恩点
    E_FailStrengthPoint,    // 强化失败次数（祝福值）
    EAI_ClsId,              // 类别
    SEX,                    // 性别限制
    EATTR_DATA_ATTR_COUNT,

    // The same slots read under the meaning they have for some item types.
    EATTR_XPOSITION = EAT_NumMax,       // 藏宝图 X
    EATTR_YPOSITION = EAT_MaxNum,       // 藏宝图 Y
    EATTR_Beijing = EAT_ChengZhangLvl,  // 藏宝图 场景
    EATTR_EXPERIENCE = EAT_NumMax,      // 小兵头像 资质
    EATTR_YOULIPOWER = EAT_ChengZhangLvl, // 项链护符 潜力攻击
}
