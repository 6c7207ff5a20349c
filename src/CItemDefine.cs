/// <summary>
/// Item definitions shared by the item classes: the slot an item type is worn in, and the colour
/// of an item name by quality.
/// </summary>
public static class CItemDefine
{
    public static EEquipPart GetPartByType(EIsType eType)
    {
        switch (eType)
        {
            case EIsType.EIS_Weapon:
            case EIsType.EIS_WeaponScript:
            case EIsType.EIS_Weapon_Fighting:
                return EEquipPart.EEP_Weapon;
            case EIsType.EIS_Cap:
                return EEquipPart.EEP_Cap;
            case EIsType.EIS_Armor:
                return EEquipPart.EEP_Armor;
            case EIsType.EIS_Glove:
                return EEquipPart.EEP_Glove;
            case EIsType.EIS_Shoe:
                return EEquipPart.EEP_Shoe;
            case EIsType.EIS_Amulets:
                return EEquipPart.EEP_EAR;
            case EIsType.EIS_Ring:
                return EEquipPart.EEP_RING2;
            case EIsType.EIS_Necklace:
                return EEquipPart.EEP_Necklace;
            case EIsType.EIS_Wing:
                return EEquipPart.EEP_Wing;
            case EIsType.EIS_Ride:
                return EEquipPart.EEP_Ride;
            default:
                return EEquipPart.EEP_NULL;
        }
    }

    public static string GetColorFormatByQuality(EIsQuality eQuality, string str)
    {
        switch (eQuality)
        {
            case EIsQuality.EIS_Magical:
                return IcColorDB.GetColorFormatStr(IcColorDB.blue, str);
            case EIsQuality.EIS_Rare:
                return IcColorDB.GetColorFormatStr(IcColorDB.golden, str);
            case EIsQuality.EIS_Set:
                return IcColorDB.GetColorFormatStr(IcColorDB.green, str);
            case EIsQuality.EIS_Legend:
                return IcColorDB.GetColorFormatStr(IcColorDB.purple, str);
            case EIsQuality.EIS_Red:
                return IcColorDB.GetColorFormatStr(IcColorDB.red, str);
            default:
                return IcColorDB.GetColorFormatStr(IcColorDB.white, str);
        }
    }
}
