	/*
	 * Declares four block operation kinds, numbered 0 to 3 in order.
	 */
	using UnityEngine;
	using UnityEngine.Events;
	enum eBlockDotype
	{
		eBlockDotype_Add,
		eBlockDotype_Replace,
		eBlockDotype_AddEndAttr,
		eBlockDotype_Erase,
	}
