/// <summary>
/// Who put the member on a stronghold in the guild fight (IcGuildFight.NowSZtype).
/// </summary>
public enum ShangzhenType
{
    NONE = 0,
    HUIZHANGSHANGZHEN,  // 会长上阵
    ZIJISHANGZHEN,      // 自己上阵
}
