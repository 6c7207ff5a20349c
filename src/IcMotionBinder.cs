using System.Collections;
using UnityEngine;

/// <summary>
/// Drives objects of other components along a path: a chase that follows a target (or flies to a
/// point), and an emit that throws the object on an arc from one point to another. The callback
/// runs when the object arrives.
/// </summary>
public class IcMotionBinder : MonoBehaviour
{
    public delegate IEnumerator OnMotionEndedCoroutine();
    public delegate void OnMotionEnded();

    public void BindChase(Transform trans, Transform target, float time, bool bAutoDestroy, OnMotionEndedCoroutine callback)
    {
        if (trans != null && target != null)
            StartCoroutine(Chase(trans, target, target.position, time, bAutoDestroy, callback));
    }

    public void BindChase(Transform trans, Vector3 destination, float time, bool bAutoDestroy, OnMotionEndedCoroutine callback)
    {
        if (trans != null)
            StartCoroutine(Chase(trans, null, destination, time, bAutoDestroy, callback));
    }

    public void BindEmit(Transform trans, Vector3 start, Vector3 end, float height, float searchDistance, float time,
        bool bAutoDestroy = false, OnMotionEnded callback = null)
    {
        if (trans != null)
            StartCoroutine(Emit(trans, start, end, height, time, bAutoDestroy, callback));
    }

    // The target's place is taken again each frame, so a moving target is caught.
    private IEnumerator Chase(Transform trans, Transform target, Vector3 destination, float time, bool bAutoDestroy, OnMotionEndedCoroutine callback)
    {
        Vector3 start = trans.position;
        float elapsed = 0.0f;
        while (trans != null && elapsed < time)
        {
            elapsed += Time.deltaTime;
            if (target != null)
                destination = target.position;
            trans.position = Vector3.Lerp(start, destination, Mathf.Clamp01(elapsed / time));
            yield return null;
        }
        if (trans == null)
            yield break;

        trans.position = destination;
        if (callback != null)
            yield return StartCoroutine(callback());
        if (bAutoDestroy && trans != null)
            CUtil.Destroy(trans.gameObject);
    }

    private IEnumerator Emit(Transform trans, Vector3 start, Vector3 end, float height, float time, bool bAutoDestroy, OnMotionEnded callback)
    {
        float elapsed = 0.0f;
        while (trans != null && elapsed < time)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / time);
            Vector3 pos = Vector3.Lerp(start, end, t);
            pos.y += 4.0f * height * t * (1.0f - t);
            trans.position = pos;
            yield return null;
        }
        if (trans == null)
            yield break;

        trans.position = end;
        if (callback != null)
            callback();
        if (bAutoDestroy)
            CUtil.Destroy(trans.gameObject);
    }
}
