/// <summary>
/// Daily award record with three parallel type and value slots, zeroed on construction and counted
/// by type.
/// </summary>
public class stDayAward
{
	public stDayAward()
	{
		for (int i = 0; i < 3; i++)
		{
			this.m_iAwardType[i] = 0;
			this.m_iAwardValue[i] = 0;
		}
	}

	/// <summary>
	/// A negative awardType counts each negative slot type. Otherwise it counts exact matches,
	/// skipping type 0. For example, types {2,0,2} with 2 give 2, and with 0 give 0.
	/// </summary>
	public int GetAwardTypeCount(int awardType)
	{
		int length = (this.m_iAwardType == null) ? 0 : this.m_iAwardType.Length;
		int count = 0;
		for (int i = 0; i < length; i++)
		{
			int type = this.m_iAwardType[i];
			if (awardType < 0)
			{
				if (type < 0)
				{
					count++;
				}
			}
			else if (awardType == type && type != 0)
			{
				count++;
			}
		}
		return count;
	}

	public int[] m_iAwardType = new int[3];

	public int[] m_iAwardValue = new int[3];
}
