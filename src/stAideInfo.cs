/// <summary>
/// Plain record of an id, category, star, open level, and two strings that start empty.
/// </summary>
public class stAideInfo
{
	public int m_iId;

	public int m_iCategory;

	public int m_iStar;

	public int m_iOpenLvl;

	public string m_strName = string.Empty;

	public string m_strInfo = string.Empty;
}
