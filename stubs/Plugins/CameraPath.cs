// Stand-in for the camera path asset (CameraPathBezier, CameraPathBezierAnimator): the path's
// control points are the children of its object, in order; the animator carries its target along
// the Bezier curve through them over pathTime seconds, then raises AnimationFinished.
using System.Collections.Generic;
using UnityEngine;

public class CameraPathBezier : MonoBehaviour
{
    /// <summary>The point at t (0..1) on the Bezier curve of the child points (the object's own position when it has none).</summary>
    public Vector3 GetPathPosition(float t)
    {
        List<Vector3> points = new List<Vector3>();
        foreach (Transform child in transform) points.Add(child.position);
        if (points.Count == 0) return transform.position;
        for (int n = points.Count - 1; n > 0; n--)
            for (int i = 0; i < n; i++) points[i] = Vector3.Lerp(points[i], points[i + 1], t);
        return points[0];
    }
}

public class CameraPathBezierAnimator : MonoBehaviour
{
    public delegate void AnimationFinishedEventHandler();

    public event AnimationFinishedEventHandler AnimationFinished;

    public Transform animationTarget;
    public bool playOnStart = true;
    public float pathTime = 10f;

    bool mPlaying;
    float mElapsed;

    void Start()
    {
        if (playOnStart) Play();
    }

    public void Play()
    {
        mPlaying = true;
        mElapsed = 0f;
    }

    public void Stop() { mPlaying = false; }

    void Update()
    {
        if (!mPlaying) return;
        mElapsed += Time.deltaTime;
        float t = pathTime > 0f ? Mathf.Clamp01(mElapsed / pathTime) : 1f;
        CameraPathBezier path = GetComponent<CameraPathBezier>();
        if (path != null && animationTarget != null) animationTarget.position = path.GetPathPosition(t);
        if (t < 1f) return;
        mPlaying = false;
        if (AnimationFinished != null) AnimationFinished();
    }
}
