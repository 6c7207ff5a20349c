/*
 * Places an instantiated effect at a set position and rotation when play starts. Assigning
 * localPosition or localRotation switches that part from world to local space. The effect lives
 * for duration seconds as measured by a fresh IcTimer, and the default duration never runs out in
 * practice.
 */
using UnityEngine;

/// <summary>
/// 固定位置
/// </summary>
public class IcEffectFixPosition : IcEffectBase
{
    /// <summary>
    /// 特效位置
    /// </summary>
    public Vector3 position;
    /// <summary>
    /// Assigning through this property, not through elocalPosition, is what switches PrePlayEffect
    /// to local placement; nothing in this class clears the flag.
    /// </summary>
    public Vector3 localPosition
    {
        get
        {
            return elocalPosition;
        }
        set
        {
            m_blocalPosition = true;
            elocalPosition = value;
        }
    }
    private bool m_blocalPosition;
    public Vector3 elocalPosition;
    /// <summary>
    /// 特效朝向
    /// </summary>
    public Quaternion rotation;
    /// <summary>
    /// Same rule as localPosition: only this setter turns on local rotation.
    /// </summary>
    public Quaternion localRotation
    {
        get
        {
            return elocalRotation;
        }
        set
        {
            m_blocalRotation = true;
            elocalRotation = value;
        }
    }
    private bool m_blocalRotation;
    public Quaternion elocalRotation;
    /// <summary>
    /// 存活时间
    /// </summary>
    public float duration = float.MaxValue;

    /// <summary>
    /// Dead once the instance is missing; elapsed time comes from mTimer when present, else from
    /// mStartTime.
    /// </summary>
    public override bool IsAlive()
    {
        if (mEffectInstance == null)
        {
            return false;
        }
        float d = Time.time - mStartTime;
        if (mTimer != null)
        {
            d = mTimer.GetTime();
        }
        return d < duration;
    }

    protected override void PrePlayEffect()
    {
        // A new timer per play; DoPlayEffect starts it right after this returns.
        mTimer = new IcTimer();
        GenerateInstance();

        if (!m_blocalPosition)
        {
            mCachedTransform.position = position;
        }
        else
        {
            // Local placement is relative to whatever parent SetParant gave the holder.
            mCachedTransform.localPosition = localPosition;
        }

        if (!m_blocalRotation)
        {
            mCachedTransform.rotation = rotation;
        }
        else
        {
            mCachedTransform.localRotation = localRotation;
        }
    }
}
