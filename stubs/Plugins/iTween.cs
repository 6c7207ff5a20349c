// Stand-in for the iTween asset (iTween, iTweenPath): MoveTo, ScaleTo, RotateTo, ValueTo and
// ColorTo add a tween to the object that moves it over "time" seconds (after "delay"), easing by
// "easetype", and send the "onstart", "onupdate" and "oncomplete" messages to their targets.
// ColorTo only times its messages: iTween colours renderers, and nothing is drawn here.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutSine, easeOutBounce, easeOutElastic }

    enum Kind { Move, Scale, Rotate, Value, Color }

    static readonly List<iTween> s_tweens = new List<iTween>();

    Kind mKind;
    Hashtable mArgs;
    float mTime = 1f;
    float mDelay;
    float mElapsed;
    bool mStarted;
    bool mDone;
    bool mLocal;
    EaseType mEase = EaseType.linear;
    Vector3 mFrom;
    Vector3 mTo;
    Vector3[] mPath;
    float mValueFrom;
    float mValueTo;

    /// <summary>A table of the arguments given as name, value, name, value...</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }

    /// <summary>Stops every tween in the scene.</summary>
    public static void Stop()
    {
        foreach (iTween tween in s_tweens.ToArray()) tween.Finish();
    }

    /// <summary>Stops the tweens of the object.</summary>
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Finish();
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null || args == null) return;
        Hashtable lower = new Hashtable();
        foreach (DictionaryEntry e in args) lower[e.Key.ToString().ToLowerInvariant()] = e.Value;
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.mKind == kind) old.Finish();
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = kind;
        tween.mArgs = lower;
        if (lower.ContainsKey("time")) tween.mTime = System.Convert.ToSingle(lower["time"]);
        if (lower.ContainsKey("delay")) tween.mDelay = System.Convert.ToSingle(lower["delay"]);
        if (lower.ContainsKey("easetype")) tween.mEase = (EaseType)lower["easetype"];
        if (lower.ContainsKey("islocal")) tween.mLocal = (bool)lower["islocal"];
    }

    void Awake() { s_tweens.Add(this); }
    void OnDestroy() { s_tweens.Remove(this); }

    void Finish()
    {
        mDone = true;
        s_tweens.Remove(this);
        Destroy(this);
    }

    void Update()
    {
        if (mDone) return;
        mElapsed += Time.deltaTime;
        if (mElapsed < mDelay) return;
        if (!mStarted)
        {
            mStarted = true;
            Begin();
            Send("onstart", null);
        }
        float percent = mTime > 0f ? Mathf.Clamp01((mElapsed - mDelay) / mTime) : 1f;
        float eased = Ease(percent);
        Apply(eased);
        Send("onupdate", mKind == Kind.Value ? mValueFrom + (mValueTo - mValueFrom) * eased : null);
        if (percent < 1f) return;
        Finish();
        Send("oncomplete", null);
    }

    /// <summary>Reads the start and end values when the tween starts (after its delay).</summary>
    void Begin()
    {
        Transform t = transform;
        switch (mKind)
        {
            case Kind.Move:
                mFrom = mLocal ? t.localPosition : t.position;
                mPath = mArgs["path"] as Vector3[];
                mTo = Target("position", mFrom);
                break;
            case Kind.Scale:
                mFrom = t.localScale;
                mTo = Target("scale", mFrom);
                break;
            case Kind.Rotate:
                mFrom = mLocal ? t.localEulerAngles : t.eulerAngles;
                mTo = Target("rotation", mFrom);
                break;
            case Kind.Value:
                mValueFrom = mArgs.ContainsKey("from") ? System.Convert.ToSingle(mArgs["from"]) : 0f;
                mValueTo = mArgs.ContainsKey("to") ? System.Convert.ToSingle(mArgs["to"]) : 0f;
                break;
        }
    }

    /// <summary>The end value: a whole Vector3 (or a Transform's) under key, else x, y and z on their own.</summary>
    Vector3 Target(string key, Vector3 current)
    {
        object whole = mArgs[key];
        if (whole is Vector3) return (Vector3)whole;
        if (whole is Transform)
        {
            Transform t = (Transform)whole;
            return key == "scale" ? t.localScale : key == "rotation" ? t.eulerAngles : t.position;
        }
        Vector3 v = current;
        if (mArgs.ContainsKey("x")) v.x = System.Convert.ToSingle(mArgs["x"]);
        if (mArgs.ContainsKey("y")) v.y = System.Convert.ToSingle(mArgs["y"]);
        if (mArgs.ContainsKey("z")) v.z = System.Convert.ToSingle(mArgs["z"]);
        return v;
    }

    void Apply(float f)
    {
        Transform t = transform;
        switch (mKind)
        {
            case Kind.Move:
                Vector3 p = mPath != null && mPath.Length > 0 ? OnPath(f) : mFrom + (mTo - mFrom) * f;
                if (mLocal) t.localPosition = p; else t.position = p;
                break;
            case Kind.Scale:
                t.localScale = mFrom + (mTo - mFrom) * f;
                break;
            case Kind.Rotate:
                Vector3 r = mFrom + (mTo - mFrom) * f;
                if (mLocal) t.localEulerAngles = r; else t.eulerAngles = r;
                break;
        }
    }

    /// <summary>The point at f along the path, each leg taking an equal share.</summary>
    Vector3 OnPath(float f)
    {
        if (mPath.Length == 1) return mPath[0];
        float at = Mathf.Clamp01(f) * (mPath.Length - 1);
        int leg = Mathf.Min(Mathf.FloorToInt(at), mPath.Length - 2);
        return mPath[leg] + (mPath[leg + 1] - mPath[leg]) * (at - leg);
    }

    /// <summary>Sends the callback named under key to key+"target" (this object by default).</summary>
    void Send(string key, object value)
    {
        string method = mArgs[key] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = mArgs[key + "target"] as GameObject;
        if (target == null) target = gameObject;
        if (target == null) return;
        object param = mArgs.ContainsKey(key + "params") ? mArgs[key + "params"] : value;
        target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
    }

    float Ease(float t)
    {
        switch (mEase)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return (float)System.Math.Pow(2.0, -10.0 * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            default:
                return t;
        }
    }
}

/// <summary>A path of points that a tween can follow.</summary>
public class iTweenPath : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();
}
