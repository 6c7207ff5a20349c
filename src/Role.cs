	/*
	 * Declares role enums for fight position, skinned mesh part and surround level.
	 */
	using UnityEngine;
	public enum eFightPosition
	{
		Tank = 0,
		DPS = 1,
		Healer = 2,
		Max = 3,
	}
	public enum eRoleSkinnedMeshRendererType
	{
		body = 0,
		head,
		weapon,
		max
	}
	public enum eSurroundCount
	{
		None,
		Low,
		Normal,
		High,
	}
