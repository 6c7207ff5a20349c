public class IcFightDemoData
{
    public int id;
    /// <summary>
    /// Index is the side. Turns play in index order.
    /// </summary>
    public IcFightDemoRoleData[] roles = new IcFightDemoRoleData[IcFightDemo.FIGHT_DEMO_SIDE_COUNT];
    public IcFightDemoTurnData[] turns = new IcFightDemoTurnData[IcFightDemo.FIGHT_DEMO_TURN_COUNT];
}

public class IcFightDemoTurnData
{
    public int side;
    public bool bMove;
    public int skillId;
    public bool bWin;
    public float delayAudioTime;

    /// <summary>
    /// Defaults are used when a turn does not set these values.
    /// </summary>
    public float distance = 3.0f;
    public float skillCostTime = 1.0f;
    public float dieAlphaTime = 1.0f;
}

/// <summary>
/// One side of a fight demo as its table row gives it: the role type, its offset and scale, and for
/// the player side the appear animation, weapon effect level and timing.
/// </summary>
public struct IcFightDemoRoleData
{
    public int roleType;
    public float offX;
    public float offY;
    public float scale;
    public eAnimatorState playerAppearAni;
    public int playerWeaponLevel;
    public float playerWeaponTimeRate;
    public float delayAudioTime;
}
