/// <summary>
/// Four parallel 20-slot int tables: money, value, base luck and max fail count.
/// </summary>
public class stNewEnhanceInfo
{
	public int[] m_iMoney = new int[20];

	public int[] m_iValue = new int[20];

	public int[] m_iBaseLuck = new int[20];

	public int[] m_iMaxFailNum = new int[20];
}
