/*
 * Drives one sword piece of the sword equipment: at Start it records its rest parent and scale, it
 * can hold one looping effect that follows it, and its FlyBack coroutine returns it to the parent
 * after a launch. FlyBack, Reset and DestroyEquip all end with the rest pose restored and the
 * looping effect removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcEquipSword : IcEquipment
{
    public const float SWORD_FLY_BACK_TIME = .1f;
    public const float SWORD_ROTATE_AROUND_TIME = .1f;
    /// <summary>
    /// Rotation takes the last fifth of the fly-back time: 0.1 times 0.2 gives 0.02 seconds.
    /// </summary>
    public const float SWORD_FLY_BACK_ROTATE_TIME_RATE = .2f;

    private IcEffectFollow mTempEffect;
    private Vector3 mScale;
    private Transform mParentTrans;
    private Transform mHitTrans;

    private IFollowTarget m_selfTrans;

    public Transform hitTransform
    {
        get { return mHitTrans; }
    }

    public bool launched
    {
        set;
        get;
    }

    public void RemoveTempEffect()
    {
        if (mTempEffect != null)
        {
            mTempEffect.Delete();
            mTempEffect = null;
        }
    }

    /// <summary>
    /// The effect lasts until RemoveTempEffect and follows the transform wrapper created in Start.
    /// </summary>
    public void AddTempEffect(int effectId)
    {
        mTempEffect = CGameWorld.GetEffectManager().AddEffectFollow(effectId, m_selfTrans);
        if (mTempEffect != null)
        {
            mTempEffect.duration = float.MaxValue;
            mTempEffect.CreateEffect();
            mTempEffect.SetCacheType(eEffectCacheType.always);
            mTempEffect.PlayEffect();
        }
    }

    public void HideTempEffect(bool hide)
    {
        if (mTempEffect != null)
            mTempEffect.Show(!hide);
    }

    /// <summary>
    /// The stored scale and parent are the rest pose that FlyBack and Reset return to.
    /// </summary>
    void Start()
    {
        if (mCachedTransform != null)
        {
            mScale = mCachedTransform.localScale;
            mParentTrans = mCachedTransform.parent;
			
			m_selfTrans = new IcFollowTransform(mCachedTransform);

            mHitTrans = null;
        }
    }

    void OnDestroy()
    {
        base.DestroyEquip();
        RemoveTempEffect();
    }

    /// <summary>
    /// Resets the pose before destroying the loaded model and the looping effect.
    /// </summary>
    public override void DestroyEquip()
    {
        Reset();

        if (mLoadedEquip != null)
        {
            CUtil.Destroy(mLoadedEquip);
            mLoadedEquip = null;
        }
        
        base.DestroyEquip();
        RemoveTempEffect();
    }

    /// <summary>
    /// With a 0.1 second flight, position moves linearly from the start point toward the parent
    /// position captured at the start, and rotation slerps in the last 0.02 seconds: at 0.09
    /// seconds t is 0.5.
    /// </summary>
    public IEnumerator FlyBack()
    {
        launched = false;

        RemoveTempEffect();

        Transform trans = mCachedTransform;
        float time = SWORD_FLY_BACK_TIME;
        float rotateTime = time * SWORD_FLY_BACK_ROTATE_TIME_RATE;
        float startRotateTime = time - rotateTime;
        if (trans != null && mParentTrans != null && time > float.Epsilon)
        {
            Vector3 target = mParentTrans.position;
            Vector3 source = trans.position;
            Vector3 dir = target - source;

            trans.forward = dir.normalized;

            Quaternion sourceRotation = trans.rotation;
            Quaternion targetRotation = mParentTrans.rotation;

            float acTime = 0f;
            while (acTime < time && trans != null)
            {
                trans.position = source + dir * acTime / time;

                if (acTime > startRotateTime)
                {
                    float t = (acTime - startRotateTime) / rotateTime;
                    trans.rotation = Quaternion.Slerp(sourceRotation, targetRotation, t);
                }

                yield return null;

                acTime += Time.deltaTime;
            }
        }

        // The loop can stop short of the target, so the local pose is snapped back to the rest
        // pose under the parent.
        if (cachedTransform != null)
        {
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localRotation = Quaternion.identity;
            cachedTransform.localScale = mScale;
        }
    }

    public void Reset()
    {
        launched = false;

        RemoveTempEffect();

        if (cachedTransform != null)
        {
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localRotation = Quaternion.identity;
            cachedTransform.localScale = mScale;
        }
    }
}
