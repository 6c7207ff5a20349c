public class stOnlineGift
{
	/// <summary>
	/// A negative itemType counts every negative id. An id of 0 is never counted.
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

	public int iNeedTime;

	public int[] iAwardId = new int[3];

	public int[] iAwardNum = new int[3];
}
