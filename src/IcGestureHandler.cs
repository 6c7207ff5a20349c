using UnityEngine;

/// <summary>
/// The game world's gesture component (CGameWorld.GetGestureHandler).
/// </summary>
public class IcGestureHandler : MonoBehaviour
{
}
