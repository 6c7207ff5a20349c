/// <summary>
/// Plain record of three counters, a level, two strings, a type id and a flag, with no logic.
/// </summary>
public class @extension
{
	public int m_Number;

	public int m_num;

	public int m_level;

	public string m_name;

	public string m_miaoshu;

	public int m_typeId;

	public bool m_isDaCheng;

	public int m_current;
}
