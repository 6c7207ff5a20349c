/*
 * Exposes this object's own transform through IFollowTarget, caching it in Start. Until Start
 * runs, or once the transform is destroyed, the getters return origin, world forward, unit scale
 * and identity rotation, and IsExist is false.
 */
using UnityEngine;

public class IcFollowTarget : MonoBehaviour, IFollowTarget
{
    private Transform m_trans;

    void Start()
    {
        m_trans = gameObject.transform;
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
