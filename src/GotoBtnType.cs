/// <summary>
/// What the guild fight panel's last main button does (IcGuildFight.Nowtype).
/// </summary>
public enum GotoBtnType
{
    NONE = 0,
    QIANWANG,   // 前往
    SHANGZHENG, // 上阵
}
