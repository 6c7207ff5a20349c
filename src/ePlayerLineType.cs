/// <summary>
/// A guild member's or friend's line byte (m_iLine): 0 offline, 1 online.
/// </summary>
public enum ePlayerLineType
{
    eCTOL_OnLine = 1,
}
