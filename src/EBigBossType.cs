/// <summary>
/// Style of a big boss (CBigBossBaseInfo.m_iStyle).
/// </summary>
public enum EBigBossType
{
}
