/// <summary>
/// Material record with an id, activity id, mall id and tip text.
/// </summary>
public struct stMaterialDefault
{
	/// <summary>
	/// Default marks the record with id -1 and an empty tip.
	/// </summary>
	public static stMaterialDefault Default
	{
		get
		{
			return new stMaterialDefault
			{
				m_iId = -1,
				m_iActivityId = 0,
				m_iMallId = 0,
				m_iTip = string.Empty
			};
		}
	}

	public int m_iId;

	public int m_iActivityId;

	public int m_iMallId;

	public string m_iTip;
}
