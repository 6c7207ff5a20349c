/// <summary>
/// Hit states of a skill (CBaseSkill.GetHitState); 0 is the plain hit that SkillDamage leaves.
/// Under opposite, IcSkillScene makes each target forget its attackers.
/// </summary>
public enum HitState
{
	opposite = 1,
}
