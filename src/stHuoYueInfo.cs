/// <summary>
/// One activity point task: its index, type (the counter the server keeps for it), name and text,
/// how many times it is done for the points, the level it opens at, where tracking leads, and the
/// item and money it awards.
/// </summary>
public class stHuoYueInfo
{
    public int m_iIndex;
    public int m_eType;
    public string m_strName = string.Empty;
    public string m_strInfo = string.Empty;
    public int m_iMax;
    public int m_iOpenLvl;
    public int m_iTrack;
    public int m_iItemId;
    public int m_iMoney;

    public CIsItem GetAwardItem()
    {
        if (m_iItemId < 1)
        {
            return null;
        }
        return CGameWorld.GetItemManager().Search(m_iItemId);
    }
}
