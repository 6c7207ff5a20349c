/// <summary>
/// The guild fight report panel's main buttons; the value is the button's index in m_mianBtn.
/// </summary>
public enum MainBtnType
{
    NONE = -1,
    WOFANGGONGHUI = 0,  // 我方公会
    DIFANGGONGHUI,      // 敌方公会
    ATTACT,             // 进攻
    DEFENSE,            // 防守
}
