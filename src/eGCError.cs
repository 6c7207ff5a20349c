	/// <summary>
	/// gc error number
	/// </summary>
	public enum eGCError
	{
		/// <summary>
		/// egc_NULL at -1 sits outside the success and failure codes, leaving 0 for egc_SUCCESS.
		/// </summary>
		egc_NULL = -1,
		egc_SUCCESS = 0,		
		/// <summary>
		/// Failure codes run upward from 1 in declaration order, so inserting a member shifts every
		/// later value.
		/// </summary>
		egc_MagicNotEnough,		
		egc_MetireNotMatching,		
		egc_CoolDownNotEnough,		
		egc_LevelNotMatching,		
		egc_TitleNotMatching,		
		egc_LongDistance,		
		egc_NotSelectTarger,		
		egc_AttackObjectBad,		
		egc_CannotCreateSkill,		
		egc_MustNotState,		
		egc_FarAway,		
		egc_HadnotLearn,		
		egc_InGearHit,		
		egc_TarMagicImm,		
		egc_TarWuliImm,		
		egc_PassivitySkill,		
		egc_ItisBlock,		
		egc_ObjCannotAcceptSkill,		
		egc_CampBad,		
		egc_Collecting,
        egc_NoCollectTool,
        egc_HaventStudyCollect,
        egc_ToolNoNaijiu,
        egc_SkillLevelNotEnough,
		egc_CannotContinueCollect,
		egc_PetMaxNum,
		egc_LinHunNotEnough,
		egc_NoFengYin,
		egc_NoJuQi,
		egc_HpNotEnough,
		egc_NoSkillPoint,
		egc_NoQianTiSkill,

		/// <summary>
		/// egc_MAX is 33, one past the last failure code egc_NoQianTiSkill at 32.
		/// </summary>
		egc_MAX,
	}
