/// <summary>
/// What a fight-record cell was opened from (CcellFightInfo.NowLookType).
/// </summary>
public enum LookLuxianType
{
    NONE = 0,
    LOOKJUDIANFORLUXIAN,    // 据点查看
    LOOKZHANBAOFORLUXIAN,   // 战报查看
}
