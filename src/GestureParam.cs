using UnityEngine;

/// <summary>
/// The gestures the game tells apart: taps on the ground or on a role, a double tap, a swipe and
/// the two long presses.
/// </summary>
public enum GestureType
{
    Tap_Ground,
    Tap_Role,
    DBTap_Ground,
    Swipe,
    LongPress_ShowHint,
    LongPress_ReleaseSkill,
}

/// <summary>
/// One recognised gesture as IcPlayer.OnGesture receives it: its type, the world point it hit and
/// the role it hit, if any.
/// </summary>
public class GestureParam
{
    public GestureType m_type;
    public Vector3 m_vector3;
    public IcRole m_role;
}
