/// <summary>
/// Which side of a faith-city war the player supports (stXinYangCityInfo.m_eSupport): the byte the
/// server sends, 1 for the attacker.
/// </summary>
public enum EGuildSupport
{
    EGS_None = 0,
    EGS_Gong = 1,   // 攻方
    EGS_Fang = 2,   // 守方
}
