// Stand-in for NGUI's panels and scrolling (UIPanel, UIDrawCall, UIRoot, UICamera, UIScrollView,
// UIDragScrollView, SpringPanel): a panel keeps its depth, alpha and clip region and works out
// how far content must move to stay inside it; a scroll view moves its content and measures it;
// a spring panel glides to its target over the frames. Nothing is drawn and no input is read.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, SoftClip = 3 }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public int depth;
    public bool widgetsAreStatic;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    /// <summary>Centre and size of the visible area in the panel's space (the screen when not clipping).</summary>
    Vector4 finalClipRegion
    {
        get
        {
            if (clipping == UIDrawCall.Clipping.None)
                return new Vector4(clipOffset.x, clipOffset.y, Screen.width, Screen.height);
            return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
        }
    }

    /// <summary>
    /// How far content spanning min..max must move to sit inside the visible area: content larger
    /// than the area moves until it covers it, smaller content until it lies within it.
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 r = finalClipRegion;
        return new Vector3(
            ConstrainAxis(min.x, max.x, r.x - r.z * 0.5f, r.x + r.z * 0.5f),
            ConstrainAxis(min.y, max.y, r.y - r.w * 0.5f, r.y + r.w * 0.5f), 0f);
    }

    static float ConstrainAxis(float contentMin, float contentMax, float areaMin, float areaMax)
    {
        if (contentMax - contentMin > areaMax - areaMin)
        {
            if (contentMin > areaMin) return areaMin - contentMin;
            if (contentMax < areaMax) return areaMax - contentMax;
        }
        else
        {
            if (contentMin < areaMin) return areaMin - contentMin;
            if (contentMax > areaMax) return areaMax - contentMax;
        }
        return 0f;
    }

    /// <summary>Top-left corner of the visible area in the panel's space.</summary>
    internal Vector2 clipTopLeft
    {
        get { Vector4 r = finalClipRegion; return new Vector2(r.x - r.z * 0.5f, r.y + r.w * 0.5f); }
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    public int activeHeight { get { return manualHeight; } }

    /// <summary>UI units per screen pixel.</summary>
    public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }
}

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> s_list = new List<UICamera>();

    public bool allowMultiTouch = true;

    /// <summary>The camera of the first enabled UI camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera c in s_list)
                if (c != null) return c.GetComponent<Camera>();
            return null;
        }
    }

    void OnEnable() { s_list.Add(this); }
    void OnDisable() { s_list.Remove(this); }
}

public class UIScrollView : MonoBehaviour
{
    const float ScrollWheelFactor = 0.25f;

    UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>The box around every widget under the scroll view, in its own space.</summary>
    public Bounds bounds
    {
        get { return UIWidget.BoundsUnder(transform); }
    }

    /// <summary>Moves the content by the offset; the panel's visible area stays where it was.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
    }

    /// <summary>Brings the content's top-left corner to the visible area's top-left corner.</summary>
    public void ResetPosition()
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        Vector2 topLeft = p.clipTopLeft;
        MoveRelative(new Vector3(topLeft.x - b.min.x, topLeft.y - b.max.y, 0f));
    }

    /// <summary>Press and Drag follow the pointer; headless, there is no pointer to follow.</summary>
    public void Press(bool pressed) { }

    public void Drag() { }

    public void Scroll(float delta)
    {
        if (enabled) MoveRelative(new Vector3(0f, -delta * ScrollWheelFactor, 0f));
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnScroll(float delta) { if (scrollView != null) scrollView.Scroll(delta); }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    /// <summary>Moves a step toward the target each frame (keeping the panel's visible area still) and stops there.</summary>
    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
        if ((after - target).sqrMagnitude < 0.0001f)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
    }

    /// <summary>The object's spring (added when missing), set moving toward pos.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
