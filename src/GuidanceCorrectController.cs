	/*
	 * Declares plain structs pairing an item id with its count, and a map id with X and Z
	 * coordinates.
	 */
	using UnityEngine;
	public struct stTaskItem
	{
		public int m_itemId;
		public int m_itemCount;
	}
	public struct stTransferData
	{
		public int mapId;
		public float posX;
		public float posZ;
	}
