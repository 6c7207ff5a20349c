/// <summary>
/// Online gift holding a required time and three award id and amount slots, counted by id.
/// </summary>
public class stOnlineGift
{
	/// <summary>
	/// A negative itemType counts negative ids. Otherwise only exact non-zero matches count. For
	/// example, ids {7,7,0} with 7 give 2.
	/// </summary>
	public int GetItemTypeCount(int itemType)
	{
		int length = (this.iAwardId == null) ? 0 : this.iAwardId.Length;
		int count = 0;
		for (int i = 0; i < length; i++)
		{
			int id = this.iAwardId[i];
			if (itemType < 0)
			{
				if (id < 0)
				{
					count++;
				}
			}
			else if (itemType == id && id != 0)
			{
				count++;
			}
		}
		return count;
	}

	public int iNeedTime;

	public int[] iAwardId = new int[3];

	public int[] iAwardNum = new int[3];
}
