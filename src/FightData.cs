/// <summary>
/// One hit recorded for the fight statistics (IcStatData.AddFight): positive damage is healing.
/// </summary>
public class FightData
{
    public string casterName;
    public string targetName;
    public string skillName;
    public int damage;
}
