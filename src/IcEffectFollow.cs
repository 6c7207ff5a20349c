/*
 * Keeps an instantiated effect on an IFollowTarget. Each LateUpdate copies the target position
 * plus offset and, when bRotate is set, its rotation, reduced to yaw for IcRole targets. The
 * effect lives for duration seconds by its IcTimer and ends early when the target is gone. It also
 * runs any colour callback that SetColor queued, once play starts.
 */
using UnityEngine;

/// <summary>
/// 跟踪目标
/// </summary>
public class IcEffectFollow : IcEffectBase
{
    /// <summary> 跟踪对象 </summary>	
    public IFollowTarget target;

    /// <summary>
    /// 存活时间
    /// </summary>
    public float duration = 5;

    public bool bRotate = true;

    /// <summary>
    /// 特效生命期
    /// </summary>
    public override bool IsAlive()
    {
        if (mEffectInstance == null)
        {
            return false;
        }
        // A missing or no longer existing target ends the effect before its duration.
        if (target == null || !target.IsExist())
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

    protected override void UpdatePosition()
    {
        if (target != null)
        {
            // 位置更新
            mCachedTransform.position = target.GetPosition() + offset;
            if (bRotate)
            {
                // 目标是人物的话只取Y轴旋转
                Quaternion q = target.GetRotation();
                if (target is IcRole)
                {
                    // Only yaw is kept, so a tilting role does not tilt the effect.
                    q = Quaternion.Euler(0f, q.eulerAngles.y, 0f);
                }
                mCachedTransform.rotation = q;
            }

        }
    }

    protected override void PrePlayEffect()
    {
        mTimer = new IcTimer();
        GenerateInstance();
        if (target != null)
            mCachedTransform.position = target.GetPosition();
        // The instance now exists, so a colour set before loading can reach its material
        // controller; clearing the callback makes it run once.
        if (onLoadedCB != null)
        {
            if (onLoadedCB.onEffectLoad != null)
            {
                onLoadedCB.onEffectLoad(onLoadedCB.parameters);
            }
            onLoadedCB = null;
        }
    }
}
