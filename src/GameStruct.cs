	/*
	 * Declares game-side enums for skill class categories, damage and display kinds, debug gizmo
	 * categories, delayed-event kinds and shadow styles.
	 */
	using UnityEngine;
	public enum eClassType
	{
		CS_BASE = 0,
		CS_MAGIC,
		CS_IMPACT,
		CS_EFFECT,
		CS_SUMMON,
		CS_POTENTIATE,
		CS_POTENTIATE_SKILL,
		CS_OTHER,
		CS_LIFE,
		CS_MAX,
		/// <summary>
		/// NUM, CS_ACTIVE and Item alias CS_OTHER (7), CS_MAGIC (1) and CS_MAX (9); a switch cannot
		/// list both an alias and its target, and ToString may return either name.
		/// </summary>
		NUM = CS_OTHER,
		CS_ACTIVE = CS_MAGIC,
		Item = CS_MAX,
	}
	public enum eDamageType
	{
		Null,
		Normal,
		Hit,
		Ice,
		Fire,
		Poison,
		Electric,
		Refelect,
		Withstand,
		Continus,
		CriticalStrike,
		Parry,
		Miss,
		XiShou,
		AddHp,
		FightAddHp,
		FightAddHp_d,
		Immune_p,
		Immune_m,
		Immune,
		Lose,
		Win,
		CountDown,
		dixiao,
		vampire,
		gedang,
		shao_mp,
		exp,
		Max,
    }
	public enum eDebugGizmosGeneralId
	{
		flyCollider,
	}
	public enum eDebugGizmosGoType
	{
		cube = 1,
		sphere = 2,
		line = 3,
		mesh = 4,
		max = 9,
	}
	public enum eDebugGizmosType
	{
		general = 1,
		role = 2,
		item = 3,
		/// <summary>
		/// Position-related gizmo types start at 10, leaving 4 to 9 unnamed.
		/// </summary>
		serverRolePosition = 10,
		clientRolePosition = 11,
		sendRolePosition = 12,
		serverBlock = 13,
		rolePath = 14,
		navMesh = 15,
		startRolePosition = 16,
		endRolePosition = 17,
		moveToRolePosition = 18,
		rolePathPoint = 19,
		max = 99,
	}
	public enum eDelayEventType
	{
		eDelayEventNone,
		eDelayEventScript,
		/// <summary>
		/// CreateRole is pinned to 5, so values 2 to 4 are unused and the later members run 6 to 9.
		/// </summary>
		eDelayEventCreateRole = 5,
		eDelayEventCallFunc,
		eDelayAccumulation,
		eDelayAccumulationDamage,
		eDelaySkill_NoCasterAction,
	}
	public enum eDelayFuncType
	{
		Role
	}
	public enum eDijPathTargetType
	{
		role,
	}
	public enum eEasyShadowType
	{
		none,
		decal,
		follow,
	}
