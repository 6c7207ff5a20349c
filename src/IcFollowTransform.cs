/*
 * Exposes any given Transform through IFollowTarget without needing a component. When the
 * transform is null or destroyed, the getters return origin, world forward, unit scale and
 * identity rotation, and IsExist is false.
 */
using UnityEngine;

public class IcFollowTransform : IFollowTarget
{
    private Transform m_trans;

    public IcFollowTransform(Transform trans)
    {
        m_trans = trans;
    }

    public Vector3 GetPosition()
    {
        if (m_trans != null)
        {
            return m_trans.position;
        }

        return Vector3.zero;
    }

    public Vector3 GetForward()
    {
        if (m_trans != null)
        {
            return m_trans.forward;
        }

        return Vector3.forward;
    }

    public Vector3 GetScaleRate()
    {
        if (m_trans != null)
        {
            return m_trans.localScale;
        }

        return Vector3.one;
    }

    public Quaternion GetRotation()
    {
        if (m_trans != null)
        {
            return m_trans.rotation;
        }

        return Quaternion.identity;
    }

    public bool IsExist()
    {
        return (m_trans != null);
    }
}
