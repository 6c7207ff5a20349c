/// <summary>
/// Black-market config record holding an id, a name, a path, refresh counts and times, a pay type
/// and a group count.
/// </summary>
public struct stHeiShiConfig
{
	/// <summary>
	/// Each get returns a new value whose strings are empty rather than null and whose numbers are
	/// all zero.
	/// </summary>
	public static stHeiShiConfig Default
	{
		get
		{
			return new stHeiShiConfig
			{
				m_iId = 0,
				m_iName = string.Empty,
				m_iPath = string.Empty,
				m_iRefreshTime = 0,
				m_iMoneyRefreshNum = 0,
				m_iGemRefreshNum = 0,
				m_iRefreshNumPerGroup = 0,
				m_iPayType = 0,
				m_iGroupNum = 0
			};
		}
	}

	public int m_iId;

	public string m_iName;

	public string m_iPath;

	public int m_iRefreshTime;

	public int m_iMoneyRefreshNum;

	public int m_iGemRefreshNum;

	public int m_iRefreshNumPerGroup;

	public int m_iPayType;

	public int m_iGroupNum;
}
