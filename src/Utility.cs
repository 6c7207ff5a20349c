	/*
	 * Declares enums for attack attribute kinds and audio channel kinds, each closed by a Max
	 * member.
	 */
	using ICSharpCode.SharpZipLib.Checksum;
	using ICSharpCode.SharpZipLib.GZip;
	using ICSharpCode.SharpZipLib.Zip;
	using UnityEngine;
	public enum eAttackAttr
	{
		ATTACK_ATTR_NONE,
		ATTACK_ATTR_FIRE,
		ATTACK_ATTR_ICE,
		ATTACK_ATTR_DU,
		ATTACK_ATTR_LEI,
		/// <summary>
		/// Values 5 and 6 are skipped; ATTACK_ATTR_MAX ends up as 13.
		/// </summary>
		ATTACK_ATTR_PHYSICS_NORECOVERY = 7,
		ATTACK_ATTR_PHYSICS_HPTOHP,
		ATTACK_ATTR_PHYSICS_MPTOHP,
		ATTACK_ATTR_PHYSICS_HPRATE,
		ATTACK_ATTR_PHYSICS_MPRATE,
		ATTACK_ATTR_SY_HP_TO_HP,
		ATTACK_ATTR_MAX,
	}
	public enum eAudioType
	{
		Music,
		Talk,
		Sound,
		Effect,
		Max,
	}
