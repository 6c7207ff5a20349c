using UnityEngine;

/// <summary>
/// Ground-plane (XZ) distances and the spread of emitted targets.
/// </summary>
public static class IcMathUtil
{
    public static float SqrMagnitudeXZ(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return dx * dx + dz * dz;
    }

    public static float MagnitudeXZ(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt(SqrMagnitudeXZ(a, b));
    }

    public static bool EqualXZ(Vector3 a, Vector3 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.z, b.z);
    }

    /// <summary>
    /// count points at radius from origin, spread evenly over maxAngle degrees around forward on
    /// the ground plane.
    /// </summary>
    public static Vector3[] CalcEmitTargets(Vector3 origin, Vector3 forward, float maxAngle, float radius, int count)
    {
        Vector3[] targets = new Vector3[count];
        forward.y = 0.0f;
        if (forward.sqrMagnitude < 1e-6f)
            forward = Vector3.forward;
        forward.Normalize();

        for (int i = 0; i < count; i++)
        {
            float angle = count > 1 ? -maxAngle * 0.5f + maxAngle * i / (count - 1) : 0.0f;
            Vector3 dir = Quaternion.AngleAxis(angle, Vector3.up) * forward;
            targets[i] = origin + dir * radius;
        }
        return targets;
    }
}
