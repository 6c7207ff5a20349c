	/*
	 * Declares indicator icon kinds, with gray variants and Max equal to 5.
	 */
	using UnityEngine;
	using UnityEngine.UI;
	public enum eIndictor
	{
		None = 0,
		Question,
		Question_Gray,
		Exclamation,
		Exclamation_Gray,
		Max,
	}
