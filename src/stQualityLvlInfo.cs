using UnityEngine;

/// <summary>
/// One upgrade cost: an item, its quantity and money, all zero by default.
/// </summary>
public class stQualityLvlInfo {
    public int m_iItemId = 0;       //·„œƒµ¿æﬂID
    public int m_iItemNum = 0;      //·„œƒµ¿æﬂ ˝¡ø
    public int m_iNeedMoney = 0;    //·„œƒ«Æ ≥
}
