	/*
	 * Declares engine-side enumerations for camera effects, effect assets and targets, asset
	 * loading, map and UI states, skill input, weather and similar options, plus one struct
	 * bundling a camera's position, rotation and field of view. Several enums end with a Max or
	 * MAX member whose value equals the count of the members before it. Others start at -1 or 1 or
	 * skip values, so their numbers are not plain zero-based indexes.
	 */
	using UnityEngine;
	public enum eCameraEffect
	{
		grayScale,
	}
	public enum eEffectAssetType
	{
		prefab,
		mat,
	}
	public enum eEffectCacheType
	{
		always,
		scene,
        none
	}
	public enum eEffectObject
	{
		EFFECT_SELF,
		EFFECT_ENEMY,
		EFFECT_TEAM,
		EFFECT_CENTER,
		EFFECT_PET,
		EFFECT_SINGLE_FRIEND,
		EFFECT_SCENE,
		EFFECT_BOSS,
		EFFECT_ALLPET,
		EFFECT_HOST,
		EFFECT_LINE,
		EFFECT_HOSTANDPETS,
		/// <summary>
		/// EFFECT_MAX is 12, the count of the twelve target kinds before it.
		/// </summary>
		EFFECT_MAX,
	}
	public enum eEffectObjectClient
	{
		EFFECT_NONE,
		EFFECT_NORMAL,
		EFFECT_MISSILE,
		EFFECT_EMISSION,
		EFFECT_LINEAR_CHASE,
		EFFECT_ROTATE_AROUND,
		EFFECT_SPLIT_SHOT,
		EFFECT_THROW_AT,
		EFFECT_VAMPIRE,
		EFFECT_LIGHTNING,
		EFFECT_TARGET_CENTER,
		/// <summary>
		/// EFFECT_MAX here is 11, counting EFFECT_NONE at 0 as one of the kinds before it.
		/// </summary>
		EFFECT_MAX,
	}
	public enum eEffectType
	{
		fixPosition,
		decal,
		follow,
		missile,
		emission,
		tracer,
		chain,
        lightning
	}
	public enum eEntityType
	{
		none,
		role,
		eventTrigger
	}
	public enum eFastProfileType
	{
		UnloadUnusedAssets,
		GC_Collect,
		Raycast,
		LineOfSightTest,
		MAX
	}
	public enum eFightMode
	{
		Manual = 0,
		Auto = 1
	}
	
	public enum eHpEventType
	{
		none,
		main,
		vampire,
		fangshang,
		shenpan,
		dixiao,
		shao_mp
	}
	public enum eInitProcess
	{
		none,
		loading,
		loading_LoadLevelAsync,
		/// <summary>
		/// loaded_success is pinned to 5, so loaded_fail becomes 6 and values 3 and 4 name no
		/// member.
		/// </summary>
		loaded_success = 5,
		loaded_fail,
		/// <summary>
		/// Initialized jumps to 10, leaving 7 to 9 unnamed.
		/// </summary>
		Initialized = 10,
	}
	
	public enum eIosAllBundleIdStr
	{
		BunledidMain,
		Bunledidyhqj,
		Bunledidahmy
	}
	public enum eJoyStickStyle
	{
		Inscribe,
		Intersect,
		Circumscribe,
	}
	public enum eLoadAssetType
	{
		editor,
		resource,
		assetbundle
	}
    public enum eLockFollowDir
    {
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		/// <summary>
		/// Mixed is 3, the bitwise OR of Horizontal (1) and Vertical (2), though the enum carries
		/// no Flags attribute.
		/// </summary>
		Mixed = 3,
	}
	public enum eMapHeightType
	{
		none,
		raycast,
		heightMap
	}
	public enum eMapType
	{
		eMapType_city,
		eMapType_dungeon,
		eMapType_dungeon_team,
		eMapType_LiGei,
	}
	public enum eMapTypeSub
	{
		eMapTypeSub_Normal
	}
	public enum eMotionConstraint
	{
		ConstraintSpeed,
		ConstraintTime
	}
    
	public enum eOperatingActivity
	{
		/// <summary>
		/// Invalid at -1 keeps 0 for OnlineGift; members up to Bshenhe are numbered explicitly, so
		/// WangYe falls to 23 and Max to 24.
		/// </summary>
		Invalid = -1,
		OnlineGift = 0,
		FortuneWheel = 1,
		DailyConsume = 2,
		MallQuota = 3,
		NoticeBoard = 4,
		DailyCharge = 5,
		GrowthPlan = 6,
		OngoingBuy = 7,
		CollectingExchange = 8,
		LuckyJJC = 9,
		Popularize = 10,
		WxShare = 11,
		JieRiActive = 12,
		Exchange = 13,
		TradeLine = 14,
		jizhanHuodong = 15,
		XingyunHongbao = 16,
		GuildHongbao = 17,
		GrowthPlanning = 18,
		MonthCard = 19,
		TheFirstFlush = 20,
		ServantJiCheng = 21,
		Bshenhe = 22,
		WangYe,
		Max,
	}
	public enum eResourceProcessType
	{
		/// <summary>
		/// general starts at 1, so ui is 2 and the default value 0 matches no member.
		/// </summary>
		general = 1,
		ui,
	}
	public enum eRoleAudio
	{
		Attack = 0,
		Beaten,
		Talk,
		Max
	}
	public enum eSceneCallBackType
	{
		normal,
		loginShow,
		worldMap,
	}
	internal struct stCameraData
	{
		public Vector3 position;
		public Quaternion rotation;
		public float fov;
	}
	
	public enum eSkillCategroy
	{
		Ordinary,
		Active,
		Passive,
	}
	public enum eSkillClientEffect
	{
		None,
		Escort,
		BufEndEffect,
		Max,
    }
    public enum eSkillEffectType
    {
        Damage = 0,
        Cure,
		DoubleEdge,
    }
	public enum eSkillGestureType
	{
		SingleTap,
		LongPress,
		Swipe,
		Circle,
		ZSymbol,
		Arc,
		Max,
	}
	public enum eSlotType
	{
		Item,
		IsObject,
		Skill,
		Buf,
		Hero,
		Soldier,
		Wrapped,
		Role,
	}
	public enum eStarEventType
	{
		EventPassMap = 1,
		EventKillMonster,
		EventHeroDead,
		EventJiGuanDamage,
		EventNpc,
		EventKillBox,
		EventHeroZhen,
		EventPlayerHp,
		EventFriend,
		EventNoFriend,
		EventUseHero,
		EventBossTime,
		EventLastDead,
		/// <summary>
		/// EventPassMap starts at 1, so EventMax is 14, one past the thirteen events.
		/// </summary>
		EventMax,
	}
	public enum eStatic
	{
		fight = 0,
	}
    public enum eSystemSeting
    {
        ESystemSeting_ShowStarEvent = 1,
    }
	
	public enum eTrapActivateType
	{
		sightRange,
		trigger,
	}
	public enum eTriggerEventType
	{
		eTriggerEventNone = 0,
		eTriggerEventScript,
		/// <summary>
		/// Values 2 and 3 are skipped; DropItem and Command are pinned to 4 and 5.
		/// </summary>
		eTriggerEventDropItem = 4,
		eTriggerEventCommand = 5,
	}
	public enum eTriggerRegionType
	{
		eTriggerRegionSphere = 0,
		eTriggerRegionBounds,
	}
	internal enum eUISet
	{
		none = 0,
		main,
		login,
		createRole,
		selectRole,
	}
	internal enum eUISubSet
	{
		none = 0,
		city,
		fight,
	}
	public enum eWeather
	{
		/// <summary>
		/// Members are powers of two (1, 2, 4), so they can be OR-ed together; None is 1, not 0, so
		/// a zero value matches no member.
		/// </summary>
		None = 1,
		Rainy = 1 << 1,
		Snowy = 1 << 2,
	}
	enum eXuanZhanState
	{
		eXuanZhanState_Can,
		eXuanZhanState_Been,
		eXuanZhanState_Cannot,
		eXuanZhanState_Fighting,
	}
	public enum mainBtnShijian
	{
		/// <summary>
		/// NONE at -1 makes BUZHEN 0 and MAX 6, the count of the buttons between them.
		/// </summary>
		NONE = -1,
		BUZHEN,
		ZHANBAO,
		PAIHGANG,
		GUIZE,
		JIANGLI,
		SHANGZHENORXUNZHAO,
		MAX,
	}
	public enum stAudioClipPlayState
	{
		none,
		play,
		pause,
		stop,
	}
	
	public enum topButtonSys
	{
		/// <summary>
		/// NONE at -1 puts APPLYLIST at 0 and MAX at 3.
		/// </summary>
		NONE = -1,
		APPLYLIST,
		LISTMEMBER,
		Recreation,
		MAX
	}
