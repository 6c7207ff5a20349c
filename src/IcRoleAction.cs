/*
 * Drives scripted movement and rotation of a role through coroutines: linear moves, climbing,
 * parabolic jumps, vertical hops, rotations, and deferred animator changes or pauses. Every move
 * writes to actionTrans. That property is looked up again on each access and resolves to the
 * owner's loaded ride transform when there is one, otherwise to this object's own transform.
 * Public entry points usually place the transform at the start position at once and then start a
 * coroutine, which invokes the optional callback with its param when it finishes normally. Only
 * TurnTo keeps a coroutine handle; the other actions run independently of one another.
 */
using System.Collections;
using UnityEngine;

public class IcRoleAction : MonoBehaviour
{
    public delegate void OnActionEnd(object obj);
    
    /// <summary>
    /// Cached in Awake; actionTrans falls back to it when the owner has no loaded ride.
    /// </summary>
    Transform   mTrans;
    /// <summary>
    /// Handle of the running DoTurnTo, kept so TurnTo can stop it before starting a new one.
    /// </summary>
    Coroutine   mTurnRoutine;
    
    public IcRole owner;

    void Awake()
    {
        mTrans = transform;
    }

    /// <summary>
    /// Resolved on every read, so if a ride loads or unloads while an action runs, later frames
    /// move the other transform.
    /// </summary>
    Transform actionTrans
    {
        //特殊动作有时需要改变挂载位置,使用此属性
        get {
            if(owner != null)
            {
                IcRide ride = owner.GetRide();

                if(ride != null && ride.loaded) {
                    return ride.cachedTransform;
                } 
            }
            
            return mTrans;
        }
    }

    //desc:终点将覆盖最终角色位置
    public void Translate(Vector3 begin, Vector3 end, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;
        StartCoroutine(DoTranslate(begin, end, duration, callback, param));
    }

    //攀爬专用
    public void Translate(Vector3 begin, Vector3 dir)
    {
        actionTrans.position = begin;
        StartCoroutine(DoClimb(begin, dir));
    }

    //desc:终点将覆盖最终角色位置
    public void Jump(Vector3 begin, Vector3 end, float factor, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;
        StartCoroutine(DoJump(begin, end, factor, duration, callback, param));
    }
    
    public void Updown(Vector3 begin, float height, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;
        StartCoroutine(DoUpdown(begin, height, duration, callback, param));
    }
    
    public void ChangeState(IcRole role, eAnimatorState eState)
    {
        StartCoroutine(DoChangeState(role, eState));
    }

    public void StopAnimation(IcRole role, float time)
    {
        StartCoroutine(DoStopAnimation(role, time));
    }
    
    public void RotateTowards(Vector3 targetDir, float time)
    {
        StartCoroutine(DoRotateTowards(targetDir, time));
    }
    
    #region actions

    IEnumerator DoTranslate(Vector3 begin, Vector3 end, float duration, OnActionEnd callback, object param)
    {
        float t = 0;

        // t is normalized progress, advanced by deltaTime/duration after each frame. For duration
        // 0.5 at 60 fps it grows by about 0.033 per frame, so the move takes about 30 frames. A
        // duration of 0 makes t infinite after the first frame, which ends the loop.
        while(t < 1) {

            Vector3 position = Vector3.Lerp(begin, end, t);

            actionTrans.position = position;

            yield return null;

            t += Time.deltaTime / duration;
        }

        // The last Lerp ran with t just below 1, so the end point is written explicitly.
        actionTrans.position = end;

        if(callback != null) {
            callback(param);
        }
    }

    /// <summary>
    /// Moves by dir units per second with no end condition. It stops only when actionTrans compares
    /// equal to null (Unity's == treats destroyed objects as null) or when the coroutine is stopped
    /// from outside. No callback exists for this action.
    /// </summary>
    IEnumerator DoClimb(Vector3 begin, Vector3 dir)
    {
        if (actionTrans == null)
        {
            yield break;
        }
        actionTrans.position = begin;

        while (true)
        {
            if(actionTrans == null)
            {
                yield break;
            }
            float deltaT = Time.deltaTime;
            Vector3 pos = actionTrans.position + dir * deltaT;
            actionTrans.position = pos;

            yield return null;
        }
    }
    IEnumerator DoJump(Vector3 begin, Vector3 end, float factor, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;

        // The arc itself is left to the added IcMotionParabola component, configured to reach end
        // in duration seconds with factor as its a. This coroutine only waits that long, removes
        // the component and fires the callback.
        IcMotionParabola motion = gameObject.AddComponent<IcMotionParabola>();
        motion.a = factor;
        motion.autoDestory = false;
        motion.destination = end;
        motion.constraint = eMotionConstraint.ConstraintTime;
        motion.time = duration;

        // WaitForSeconds runs on scaled time, so a change in Time.timeScale stretches the wait
        // along with the motion.
        yield return new WaitForSeconds(duration);

        CUtil.Destroy(motion);

        if(callback != null) {
            callback(param);
        }
    }

    IEnumerator DoUpdown(Vector3 begin, float height, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;
    
        // With a zero or negative height or duration the role stays at begin and the callback is
        // never invoked.
        if(height < float.Epsilon || duration < float.Epsilon){
            yield break;
        }

        // Constant-deceleration hop that peaks at half the duration. For height 1 and duration 1:
        // t = 0.5, v = 4, a = -8, so h is 0.75 at 0.25 s, 1 at 0.5 s and 0 at 1 s.
        float t = 0.5f * duration;
        float v = 2f * height / t;
        float a = (v / t) * -1f;

        float acTime = 0;

        while(acTime < duration){

            yield return null;

            acTime += Time.deltaTime;

            float h = acTime * (v + 0.5f * a * acTime);

            Vector3 position = begin + Vector3.up * h;

            if(actionTrans != null) {
                actionTrans.position = position;
            }
        }

        // The last frame usually overshoots duration, which leaves h slightly negative, so the
        // transform is reset exactly to begin.
        if(actionTrans != null) {
            actionTrans.position = begin;
        }

        if(callback != null) {
            callback(param);
        }
    }

    IEnumerator DoChangeState(IcRole role, eAnimatorState eState)
    {
        if(role == null) {
            yield break;
        }

        // The state change is deferred by one frame after the call; DoStopAnimation does the same.
        yield return null;

        role.ChangeAnimatorState(eState, null);
    }

    IEnumerator DoStopAnimation(IcRole role, float time)
    {
        if (role == null) {
            yield break;
        }

        yield return null;
        
        // A time of zero or less leaves the animation running. When positive, the pause lasts time
        // seconds of scaled time, and then the animation resumes.
        if (time > 0) {
            role.StopAnimation();
            yield return new WaitForSeconds(time);
            role.ResumeAnimation();
        }
    }
    
    IEnumerator DoRotateTowards(Vector3 targetDir, float time)
    {
        // Unlike DoTurnTo, the full look rotation is kept here, pitch included, with no flattening
        // to yaw.
        targetDir.Normalize();

        Quaternion toTarget = Quaternion.LookRotation(targetDir);
        
        if(time > float.Epsilon){

            float acTime = 0;

            Quaternion rot = actionTrans.rotation;

            while(acTime < time)
            {
                yield return null;
                acTime += Time.deltaTime;
                // Each frame slerps from the already-rotated value by the growing fraction
                // acTime/time, so the turn eases out rather than advancing at a constant angular
                // rate.
                rot = Quaternion.Slerp(rot, toTarget, acTime / time);
                actionTrans.rotation = rot;
            }
        }

        // Applied in every case: with time near zero this is the only step, and otherwise it
        // removes any leftover from the last slerp.
        actionTrans.rotation = toTarget;
    }
    #endregion

    public void TurnTo(Vector3 dir, float turningSpeed)
    {
        // The running turn is stopped through its handle before a new one starts, so only one
        // turn drives the rotation at a time.
        if(mTurnRoutine != null) {
            StopCoroutine(mTurnRoutine);
        }
        mTurnRoutine = StartCoroutine(DoTurnTo(dir, turningSpeed));
    }

    IEnumerator  DoTurnTo(Vector3 dir, float turningSpeed)
    {
        if(actionTrans == null)
            yield break;

        Quaternion from = actionTrans.rotation;
        Quaternion to = Quaternion.LookRotation(dir);
        float angle = Quaternion.Angle(from, to);

        // time is turningSpeed scaled by the fraction of a full turn, so turningSpeed acts as
        // seconds per 360 degrees. A 90 degree turn with turningSpeed 0.8 takes 0.2 s.
        float rate = angle / 360;
        float time = turningSpeed * rate;

        //desc修改时间为0时不转向的问题
        if( time <= 0) {
            // Reached when the angle is zero or turningSpeed is zero or negative; the target
            // heading is then applied in a single step.
            Vector3 euler = to.eulerAngles;
            euler.z = 0;
            euler.x = 0;
            actionTrans.rotation = Quaternion.Euler(euler);
            yield break;
        }

        float acTime = 0;
        while(acTime < time)
        {
            yield return null;

            if(actionTrans == null)
                yield break;

            acTime += Time.deltaTime;
            // Slerps from the fixed start rotation, so the angle advances linearly. Slerp clamps
            // its fraction at 1, so the final frame lands on the target. Zeroing x and z keeps
            // only yaw, which holds the role upright.
            Quaternion rot = Quaternion.Slerp(from, to, acTime / time);
            Vector3 euler = rot.eulerAngles;
            euler.z = 0;
            euler.x = 0;
            actionTrans.rotation = Quaternion.Euler(euler);
        }
    }
}
