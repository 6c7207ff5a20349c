/*
 * Shop definition with a name, NPC id and dialog text, and its items keyed by id.
 */
using System.Collections.Generic;

public class stNpcShop
{
	/// <summary>
	/// Returns null when the id is absent, rather than throwing.
	/// </summary>
	public stNpcShopItem FindItem(int iId)
	{
		stNpcShopItem result;
		if (this.m_oAllItem.TryGetValue(iId, out result))
		{
			return result;
		}
		return null;
	}

	public int iId;

	public string strShopName;

	public int iShopNpcId;

	public string strDialog;

	public Dictionary<int, stNpcShopItem> m_oAllItem = new Dictionary<int, stNpcShopItem>();
}
