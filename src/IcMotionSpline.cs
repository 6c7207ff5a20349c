using UnityEngine;

/// <summary>
/// An IcMotion that arcs up to maxHeight at half way.
/// </summary>
public class IcMotionSpline : IcMotion
{
    public float maxHeight = 0.0f;

    protected override Vector3 Evaluate(float t)
    {
        Vector3 pos = base.Evaluate(t);
        pos.y += 4.0f * maxHeight * t * (1.0f - t);
        return pos;
    }
}
