/// <summary>
/// Item class type (the type column of the item tables, CIsItem.m_eType). The order carries
/// meaning: equipment comes first and does not stack (below EIS_Count, CIsContainer), the two
/// inner attribute values are carried by types below EIS_TaoZhuang (CIsData.ReadDataInfo), types
/// below EIS_Prop are equipment (CIsItem.GetItemClassifyType), the potion range
/// EIS_HPBasic..EIS_HEIQI shares the cooldown groups, and types from EIS_Task up cannot be
/// enhanced.
/// </summary>
public enum EIsType
{
    EIS_Null = -1,
    EIS_Error = 0,              // 不限制 / 未知

    // 装备（不叠加）
    EIS_Weapon = 1,             // 武器
    EIS_WeaponScript,           // 脚本武器
    EIS_Amulets,                // 护符
    EIS_Armor,                  // 衣服
    EIS_Cap,                    // 头盔
    EIS_Glove,                  // 手套
    EIS_Shoe,                   // 鞋子
    EIS_Necklace,               // 项链
    EIS_Ring,                   // 戒指
    EIS_ShiZhuang,              // 时装
    EIS_Wing,                   // 翅膀
    EIS_Weapon_Fighting,        // 战斗武器
    EIS_Ride,                   // 坐骑
    EIS_Mask,                   // 面具
    EIS_MAG_VNUM9,              // 法宝
    EIS_JinBiShop,              // 金币商店装备
    EIS_TaoZhuang,              // 套装
    EIS_Prop,                   // 道具
    EIS_Count,                  // 以下可叠加

    // 可叠加
    EIS_Money,                  // 钱
    EIS_Box,                    // 宝箱
    EIS_Gem,                    // 宝石
    EIS_Stuff_ATTR,             // 属性材料
    EIS_QIANG_FANGJU,           // 防具强化石
    EIS_QIANG_SHOUSHI,          // 首饰强化石
    EIS_MINGKE,                 // 铭刻
    EIS_Baolie_ATTR,            // 吸收材料（属性）
    EIS_Baolie_BASE,            // 吸收材料（基础）
    EIS_Baolie_FM,              // 坐骑饲料
    EIS_Baolie_PSTONE,          // 坐骑宝石
    EIS_HPBasic,                // 药品
    EIS_SLOW_HP,
    EIS_SLOW_MP,
    EIS_PET_SLOW_HP,
    EIS_HEIQI,
    EIS_USE_EXP,                // 经验
    EIS_USE_ADDWEAPONEXP,       // 武器经验
    EIS_USE_ADDWEAPONLIFE,      // 武器寿命
    EIS_ELF_TEAR,               // 精灵之泪（强化幸运）
    EIS_SkillBook,              // 技能书
    EIS_PetSkillBook,
    EIS_RideSkillBook,
    EIS_PET_EGG,
    EIS_HONGBAO,                // 红包
    EIS_LABA,                   // 喇叭
    EIS_CJ_SHU,
    EIS_CHEATS_REBIRTH_VIP,
    EIS_ITEM_DEBRIS,            // 残片
    EIS_SEVANT_DEBRIS,
    EIS_Script,                 // 脚本道具
    EIS_Task,                   // 任务道具
    EIS_PaoShang,               // 跑商货物
    EIS_BaoMap,                 // 藏宝图
    EIS_MON_PIC,                // 怪物图鉴

    // 使用冷却的道具范围（药品）
    EIS_ITEM_CD_TYPE_MIN = EIS_HPBasic,
    EIS_ITEM_CD_TYPE_MAX = EIS_HEIQI,
}
