// Stand-in for the FingerGestures asset: the global touch filter that the game sets, and the
// touches now down (read from Input).
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    /// <summary>Asked for each touch before any gesture sees it; false drops the touch.</summary>
    public static GlobalTouchFilterDelegate GlobalTouchFilter;

    public static List<Touch> Touches
    {
        get
        {
            List<Touch> touches = new List<Touch>();
            for (int i = 0; i < Input.touchCount; i++) touches.Add(Input.GetTouch(i));
            return touches;
        }
    }
}
