/// <summary>
/// Appearance slot of a role (IcEquipManager keeps 7 of them, 0..6; TEquipNode.equipPart and
/// IcEquipment.m_ePart hold one). Slots 0, 2 and 4 are the skinned hair, body and foot meshes;
/// slot 5 holds the ride (or a spirit).
/// The parts from IPART_TAIL on are attached to other parts' nodes and have no slot of their own.
/// </summary>
public enum eAvatarCombine
{
    IPART_WEAPON_RIGHT = 1,
    IPART_WEAPON_LEFT = 3,
    IPART_SWORD = 5,
    IPART_HORSE = 5,
    IPART_TAIL = 7,
    IPART_WEAPON_BACK,
    IPART_BAG,
}

/// <summary>
/// Bits 4-8 of TEquipNode.equipAttr.
/// </summary>
public enum eWeaponAttr
{
    EWP_NOTAUTOREPLACE = 0x10,      // 不自动替换
}

/// <summary>
/// Number of appearance types of a fashion set (TShiZhuang.typeTable).
/// </summary>
public enum equip_type
{
    MAXNUMS = 7,
}

/// <summary>
/// One entry of TEquipSubList.
/// </summary>
public class TEquipSub
{
}
