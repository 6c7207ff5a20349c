public class stConsumeAwardData
{
	/// <summary>
	/// A negative itemType matches all negative award ids, e.g. {-2,5,-7} gives 2. An id of 0 never
	/// matches.
	/// </summary>
	public int GetItemTypeCount(int itemType)
	{
		int num = (this.iAwardId == null) ? 0 : this.iAwardId.Length;
		int num2 = 0;
		for (int i = 0; i < num; i++)
		{
			int num3 = this.iAwardId[i];
			if (itemType < 0)
			{
				if (num3 < 0)
				{
					num2++;
				}
			}
			else if (itemType == num3 && num3 != 0)
			{
				num2++;
			}
		}
		return num2;
	}

	public int number;

	public int iNeedConsumeVipMoney;

	public int[] iAwardId = new int[3];

	public int[] iAwardNum = new int[3];
}
