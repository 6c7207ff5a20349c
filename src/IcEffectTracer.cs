/*
 * Homes an instantiated effect from a source transform toward a moving target transform without
 * physics. PrePlayEffect fixes the start point and derives a flight time from the initial distance
 * and moveSpeed. Each LateUpdate places the effect that fraction of elapsed time along the line to
 * the target's current position, facing the target. The effect dies within collisionDist, when the
 * flight time runs out, or when the target is gone.
 */
using UnityEngine;

/// <summary>
/// 追踪目标 使用非物理系统 碰撞或固定时间达到目标后消失
/// </summary>
public class IcEffectTracer : IcEffectBase
{
    public Transform sourceObject;


    public Transform targetObject;

    public float collisionDist = 0.5f; // 碰撞距离

    public float moveSpeed = 2; // 飞行速度

    private Vector3 sourcePosition;
    private float m_flyTime;
    /// <summary>
    /// Reset each play; once set, IsAlive reports the effect dead.
    /// </summary>
    private bool m_bReachTarget = false;

    public override bool IsAlive()
    {
        if (mEffectInstance == null)
        {
            return false;
        }
        if (targetObject == null)
        {
            return false;
        }

        // The distance check applies only before the flight time runs out.
        if (!m_bReachTarget)
        {
            Vector3 dtParent = targetObject.position;

            Vector3 parentVectorPos = mCachedTransform.position;

            float dist = (dtParent - parentVectorPos).magnitude;

            return dist > collisionDist;
        }
        return false;
    }

    protected override void UpdatePosition()
    {
        if (targetObject != null)
        {
            Vector3 dtParent = targetObject.position;

            Vector3 parentVectorPos = mCachedTransform.position;

            Vector3 dir = dtParent - parentVectorPos;

            float ep = 1f;
            
            // 根据时间段确定速度
            if (m_flyTime < 0.01f)
            {
                m_flyTime = 0.01f;
            }
            // Elapsed fraction of the flight time; e.g. 4 units at speed 2 give 2 seconds, so at 1
            // second ep is 0.5 and the effect sits halfway toward where the target now is.
            ep = (Time.time - mStartTime) / m_flyTime;
            
            // 更新位置
            if (ep >= 1f) 
            { 
                ep = 1f;
                // Marks the end of flight, which IsAlive reports as dead on the next Update.
                m_bReachTarget = true;
            }
            // Places the effect at fraction ep of the path from the start toward the target's
            // current position.
            mCachedTransform.position =  sourcePosition + (dtParent - sourcePosition) * ep;
            
            // Faces the target as seen from the effect's position before this move.
            dir.Normalize();
            mCachedTransform.forward = dir;
        }
    }

    protected override void PrePlayEffect()
    {
        GenerateInstance();
        float dist = 0;
        // Without both transforms dist stays 0, giving a flight time of 0 that UpdatePosition
        // raises to 0.01 seconds, and the start point is left as before.
        if (sourceObject != null && targetObject != null)
        {
            sourcePosition = sourceObject.position;
            mCachedTransform.position = sourcePosition;

            dist = (targetObject.position - sourcePosition).magnitude;
        }
        // Raised in place, so the public field keeps the clamped value.
        if (moveSpeed < 0.01f)
        {
            moveSpeed = 0.01f;
        }
        m_flyTime = dist / moveSpeed; // 计算飞行时间
        m_bReachTarget = false;
    }
}
