/// <summary>
/// Item id and count pair. The parameterless constructor zeroes both, and the other sets them
/// directly.
/// </summary>
public class stItemInfo
{
	public stItemInfo()
	{
		this.m_iItemId = 0;
		this.m_iItemNum = 0;
	}

	public stItemInfo(int iId, int iNum)
	{
		this.m_iItemId = iId;
		this.m_iItemNum = iNum;
	}

	public int m_iItemId;

	public int m_iItemNum;
}
