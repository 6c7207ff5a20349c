/// <summary>
/// Enhance table entry with a type tag and three 20-slot int arrays.
/// </summary>
public struct stEnhanceInfo
{
	/// <summary>
	/// Each get builds new arrays. A plain default value would leave them null.
	/// </summary>
	public static stEnhanceInfo Default
	{
		get
		{
			return new stEnhanceInfo
			{
				m_eType = EIsType.EIS_Error,
				m_iMoney = new int[20],
				m_iValue = new int[20],
				m_iBaseLuck = new int[20]
			};
		}
	}

	public EIsType m_eType;

	public int[] m_iMoney;

	public int[] m_iValue;

	public int[] m_iBaseLuck;
}
