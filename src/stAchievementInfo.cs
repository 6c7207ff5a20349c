/// <summary>
/// One achievement of the achievement table: its id, names and texts, how many times its event
/// must happen, its two awards, the names and ids of its sub-entries (up to six) and the panel it
/// leads to. m_AddNumDis is the progress text the achievement window builds.
/// </summary>
public class stAchievementInfo
{
    public const int MAX_AWARD_NUM = 2;
    public const int MAX_TYPE_NUM = 6;

    public int m_iCountId;
    public string m_strName = string.Empty;
    public string m_discribe = string.Empty;
    public int m_iTimeNum;
    public int[] m_AwardId = new int[MAX_AWARD_NUM];
    public int[] m_AwardNum = new int[MAX_AWARD_NUM];
    public string[] m_TypeName = new string[MAX_TYPE_NUM];
    public int[] m_additionInfo = new int[MAX_TYPE_NUM];
    public int m_GotoPanelId;
    public string m_AddNumDis = string.Empty;
}

/// <summary>
/// The player's progress on one achievement: how often its event happened and whether the award
/// was taken (m_istate 1).
/// </summary>
public class stGetAchievementInfo
{
    public int m_iid;
    public int m_iFinishedNum;
    public int m_istate;
}
