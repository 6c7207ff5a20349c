/// <summary>
/// Award with an id, a value, an old cost, and four type and value slots zeroed on construction.
/// </summary>
public class stNormalAward
{
	public stNormalAward()
	{
		for (int i = 0; i < 4; i++)
		{
			this.iAwardType[i] = 0;
			this.iAwardValue[i] = 0;
		}
	}

	/// <summary>
	/// Counts slots with a positive type. For example, types {3,0,-2,7} give 2.
	/// </summary>
	public int NeedEmpty()
	{
		int count = 0;
		for (int i = 0; i < 4; i++)
		{
			if (this.iAwardType[i] > 0)
			{
				count++;
			}
		}
		return count;
	}

	public int sAwardId;

	public int lValue;

	public int[] iAwardType = new int[4];

	public int[] iAwardValue = new int[4];

	public int iOldCost;
}
