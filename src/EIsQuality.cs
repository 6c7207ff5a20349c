/// <summary>
/// Item quality, kept in attribute EAT_Star of an item's data and in CIsItem.m_eQLvl. Values run
/// 1..6 (the selection panel's quality toggles), EIS_Max is one past the last.
/// </summary>
public enum EIsQuality
{
    EIQ_Default = 0,
    EIS_Normal = 1,         // 白色
    EIS_Magical,            // 蓝色
    EIS_Rare,               // 黄色
    EIS_Set,                // 绿色（套装）
    EIS_Legend,             // 紫色（传说）
    EIS_Red,                // 红色（神品）
    EIS_Max,
}
