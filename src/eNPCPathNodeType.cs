	/*
	 * Declares NPC path node action kinds, numbered from none at 0 to disappear at 10.
	 */
	using UnityEngine;
	public enum eNPCPathNodeType
	{
		none,
		delay,
		say,
		waite_role_dead,
		runScript,
		changescene,
		go_first ,
		wait_task,
		ok_task,
		begin_wait_time,
		disappear,
	}
