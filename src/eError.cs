/// <summary>
/// Results of a skill's damage pass (CBaseSkill.SkillDamage, read by IcSkillPath). SkillDamage
/// gives 0 when it finds no caster or target, which is the failure.
/// </summary>
public enum eError
{
	HSE_Fail = 0,
	HSE_Success = 1,
	HSE_Unknown = 2,
}
