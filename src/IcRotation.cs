using UnityEngine;

/// <summary>
/// Spins its object every frame: rotateSpeed degrees a second about axis, in the given space, around
/// point (given in the object's own space; zero spins it in place).
/// </summary>
public class IcRotation : MonoBehaviour
{
    public float rotateSpeed;
    public Space space = Space.Self;
    public Vector3 point = Vector3.zero;
    public Vector3 axis = Vector3.up;

    void Update()
    {
        float angle = rotateSpeed * Time.deltaTime;
        if (point == Vector3.zero)
        {
            transform.Rotate(axis, angle, space);
        }
        else
        {
            Vector3 worldAxis = space == Space.Self ? transform.rotation * axis : axis;
            transform.RotateAround(transform.TransformPoint(point), worldAxis, angle);
        }
    }
}
