/*
 * Each LateUpdate clears the spirit's world rotation and divides its local scale by its lossy
 * scale, so local 2 under parent 3 becomes 1/3, giving unit world scale.
 */
using UnityEngine;

public class IcSpirit : IcEquipment
{
    //---------------------------------------------------------------
    void LateUpdate()
    {
        Transform t = cachedTransform;

        t.rotation = Quaternion.identity;

        Vector3 scale = t.localScale;
        Vector3 lossyScale = t.lossyScale;

        scale.x /= lossyScale.x;
        scale.y /= lossyScale.y;
        scale.z /= lossyScale.z;

        t.localScale = scale;
    }
}
