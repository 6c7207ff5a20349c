// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture): they keep
// what is set on them (colour, alpha, depth, size, pivot, sprite, texture) and draw nothing.
using UnityEngine;

/// <summary>Common base of widgets and panels: cached transform, parent rectangle and alpha.</summary>
public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform { get { return transform; } }

    /// <summary>The nearest widget or panel above this one.</summary>
    public UIRect parent
    {
        get
        {
            Transform t = transform.parent;
            while (t != null)
            {
                UIRect r = t.GetComponent<UIRect>();
                if (r != null) return r;
                t = t.parent;
            }
            return null;
        }
    }

    public abstract float alpha { get; set; }

    /// <summary>The alpha times the alpha of every rectangle above this one.</summary>
    public float finalAlpha { get { UIRect p = parent; return p != null ? alpha * p.finalAlpha : alpha; } }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    protected Color mColor = Color.white;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected Material mMat;

    public int depth;
    public Pivot pivot = Pivot.Center;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

    public virtual int width { get { return mWidth; } set { mWidth = value; } }
    public virtual int height { get { return mHeight; } set { mHeight = value; } }

    public Vector2 localSize { get { return new Vector2(width, height); } }
    public Vector2 relativeSize { get { return localSize; } }

    public virtual Material material { get { return mMat; } set { mMat = value; } }

    /// <summary>Fraction of the size that lies left of and below the pivot.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            float x = (pivot == Pivot.TopLeft || pivot == Pivot.Left || pivot == Pivot.BottomLeft) ? 0f
                : (pivot == Pivot.TopRight || pivot == Pivot.Right || pivot == Pivot.BottomRight) ? 1f : 0.5f;
            float y = (pivot == Pivot.BottomLeft || pivot == Pivot.Bottom || pivot == Pivot.BottomRight) ? 0f
                : (pivot == Pivot.TopLeft || pivot == Pivot.Top || pivot == Pivot.TopRight) ? 1f : 0.5f;
            return new Vector2(x, y);
        }
    }

    /// <summary>Sizes the widget to its content's natural size (sprites and textures override it).</summary>
    public virtual void MakePixelPerfect() { }

    /// <summary>The box around the widgets under root (root's own included), in root's space.</summary>
    internal static Bounds BoundsUnder(Transform root)
    {
        bool any = false;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
        {
            Vector2 offset = w.pivotOffset;
            Vector3 low = new Vector3(-offset.x * w.width, -offset.y * w.height, 0f);
            Vector3 high = low + new Vector3(w.width, w.height, 0f);
            Vector3 a = root.InverseTransformPoint(w.cachedTransform.TransformPoint(low));
            Vector3 c = root.InverseTransformPoint(w.cachedTransform.TransformPoint(high));
            if (!any)
            {
                b = new Bounds(a, Vector3.zero);
                any = true;
            }
            b.Encapsulate(a);
            b.Encapsulate(c);
        }
        return b;
    }

    /// <summary>Fills the geometry buffers; nothing is drawn here, so a widget adds no vertices.</summary>
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced }

    public Type type = Type.Simple;

    float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    /// <summary>Takes the size of the named sprite in the atlas.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (data == null) return;
        width = data.width;
        height = data.height;
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Shader shader;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    /// <summary>Takes the size of the texture.</summary>
    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}
