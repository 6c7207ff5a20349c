/// <summary>
/// Equipment slot of a role's equipment box (CIsEquipmentBox.m_PetItem is indexed by it, and the
/// server sends EEP_COUNT slots). Item types map to a slot through CItemDefine.GetPartByType; types
/// that are worn nowhere map to EEP_NULL.
/// </summary>
public enum EEquipPart
{
    EEP_NULL = -1,
    EEP_Cap = 0,            // 头盔
    EEP_Weapon,             // 武器
    EEP_Armor,              // 衣服
    EEP_Glove,              // 手套
    EEP_Shoe,               // 鞋子
    EEP_EAR,                // 护符
    EEP_RING2,              // 戒指
    EEP_Necklace,           // 项链
    EEP_Wing,               // 翅膀
    EEP_Ride,               // 坐骑
    EEP_COUNT,

    // 装备位置的范围
    EEP_Position_Begin = EEP_Cap,
    EEP_Position_End = EEP_Ride,
    EEP_PetEquipPartMax = EEP_Ride,
}
