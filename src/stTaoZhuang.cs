/// <summary>
/// Equipment set record: id, name, a combat value, and three attribute slots that start null.
/// </summary>
public class stTaoZhuang
{
	public int m_iId;

	public string m_strName = string.Empty;

	public int m_iZhanli;

	public CIsAttrData[] m_pInfo = new CIsAttrData[3];
}
