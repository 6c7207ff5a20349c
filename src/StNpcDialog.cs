/// <summary>
/// Plain data for one NPC dialog line and its integer position.
/// </summary>
public class stNpcDialog
{
    public int m_iPosX;
    public int m_iPosY;
    // 说话内容
    public string m_strDialog = string.Empty;
}
