/*
 * Moves an instantiated effect in a straight line from sourcePosition to targetPosition at
 * moveSpeed. PrePlayEffect aims it and converts the distance into a travel time, LateUpdate
 * interpolates along the line by elapsed time, and the effect dies once within collisionDist of
 * the target.
 */
using UnityEngine;

/// <summary>
/// 直线飞行，毫无追踪功能，达到目标点消失
/// </summary>
public class IcEffectMissile : IcEffectBase
{
    public Vector3 sourcePosition;
    public Vector3 targetPosition;

    /// <summary> 飞行速度 </summary>	
    public float moveSpeed = 2;
    /// <summary> 碰撞距离  </summary>	
    public float collisionDist = 0.1f;

    private float mCostTime;

    /// <summary>
    /// 特效生命期
    /// </summary>
    public override bool IsAlive()
    {
        if (mEffectInstance == null)
        {
            return false;
        }
        Vector3 v = mCachedTransform.position;
        float dist = (targetPosition - v).sqrMagnitude;
        // Squared distances avoid a square root; the default 0.1 compares against 0.01.
        return dist > collisionDist * collisionDist;
    }

    protected override void UpdatePosition()
    {
        float d = Time.time - mStartTime;
        // Guards the division below.
        if (mCostTime < 0.01f)
        {
            mCostTime = 0.01f;
        }
        // Progress is clamped at 1; e.g. 10 units at speed 5 take 2 seconds, so after 1 second the
        // effect is halfway.
        float k = Mathf.Min(1f, d / mCostTime);
        Vector3 pos = Vector3.Lerp(sourcePosition, targetPosition, k);
        mCachedTransform.position = pos;
    }

    protected override void PrePlayEffect()
    {
        GenerateInstance();
        mCachedTransform.position = sourcePosition ;
        Vector3 dir = targetPosition - sourcePosition;
        // Faces the flight direction once; the straight path never needs turning.
        mCachedTransform.forward = dir;
        float d = dir.magnitude;
        // Speeds at or below 0.01 make the trip take 0.01 seconds.
        mCostTime = moveSpeed > 0.01f ? d / moveSpeed : 0.01f;
    }


}
