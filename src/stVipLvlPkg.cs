/*
 * VIP level package holding a required level, two prices, and four parallel item type and value
 * slots zeroed on construction.
 */
using UnityEngine;

public class stVipLvlPkg
{
	public stVipLvlPkg()
	{
		this.m_iNeedLvl = 0;
		this.m_originalPrice = 0;
		this.m_currentPrice = 0;
		for (int i = 0; i < 4; i++)
		{
			this.m_iItemType[i] = 0;
			this.m_iItemValue[i] = 0;
		}
	}

	/// <summary>
	/// A negative itemType counts negative slot types. Otherwise only exact non-zero matches count,
	/// so 0 gives 0. For example, types {9,-2,9,0} give 2 for 9 and 1 for -5.
	/// </summary>
	public int GetItemTypeCount(int itemType)
	{
		int length = (this.m_iItemType == null) ? 0 : this.m_iItemType.Length;
		int count = 0;
		for (int i = 0; i < length; i++)
		{
			int id = this.m_iItemType[i];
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

	public int m_iNeedLvl;

	public int m_originalPrice;

	public int m_currentPrice;

	public int[] m_iItemType = new int[4];

	public int[] m_iItemValue = new int[4];
}
