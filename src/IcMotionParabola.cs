using UnityEngine;

/// <summary>
/// An IcMotion on a parabola of factor a (the height at half way is a / 4). Under
/// ConstraintSpeed, time is read as a speed and the duration follows from the distance.
/// </summary>
public class IcMotionParabola : IcMotion
{
    public float a = 1.0f;
    public eMotionConstraint constraint = eMotionConstraint.ConstraintTime;

    protected override float GetDuration()
    {
        if (constraint == eMotionConstraint.ConstraintSpeed)
            return time > 0.0f ? Vector3.Distance(m_start, destination) / time : 0.0f;
        return time;
    }

    protected override Vector3 Evaluate(float t)
    {
        Vector3 pos = base.Evaluate(t);
        pos.y += a * t * (1.0f - t);
        return pos;
    }
}
