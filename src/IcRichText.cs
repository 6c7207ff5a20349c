using UnityEngine;

/// <summary>
/// A text block drawn by a child UILabel; faces and underlines stay in the text as their codes
/// (IcRichTextUtil). Size is the printed size of the label.
/// </summary>
public class IcRichText : MonoBehaviour
{
    public UILabel label;

    private Transform m_cachedTransform = null;

    public Transform cachedTransform
    {
        get
        {
            if (m_cachedTransform == null)
                m_cachedTransform = transform;
            return m_cachedTransform;
        }
    }

    /// <summary>
    /// Finds the label among the children, or makes one.
    /// </summary>
    public void CheckLabel()
    {
        if (label == null)
            label = GetComponentInChildren<UILabel>();
        if (label == null)
        {
            GameObject go = CUtil.AddChild(gameObject);
            go.name = "Label";
            label = go.AddComponent<UILabel>();
        }
    }

    public string text
    {
        get { return label != null ? label.text : null; }
        set { CheckLabel(); label.text = value; }
    }

    public UIWidget.Pivot pivot
    {
        get { CheckLabel(); return label.pivot; }
        set { CheckLabel(); label.pivot = value; }
    }

    public float alpha
    {
        get { CheckLabel(); return label.alpha; }
        set { CheckLabel(); label.alpha = value; }
    }

    // Lines wrap at this width.
    public int maxLineWidth
    {
        get { CheckLabel(); return label.width; }
        set
        {
            CheckLabel();
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width = value;
        }
    }

    public int maxLineCount
    {
        get { CheckLabel(); return label.maxLineCount; }
        set { CheckLabel(); label.maxLineCount = value; }
    }

    public Vector2 size
    {
        get { CheckLabel(); return label.printedSize; }
    }

    public static IcRichText CreateInstance(UIAtlas atlas, UIFont font, UIWidget.Pivot pivot)
    {
        GameObject go = new GameObject("RichText");
        IcRichText rich = go.AddComponent<IcRichText>();
        rich.CheckLabel();
        if (font != null)
            rich.label.bitmapFont = font;
        rich.pivot = pivot;
        return rich;
    }
}

/// <summary>
/// The codes that rich text carries in its string.
/// </summary>
public static class IcRichTextUtil
{
    // Face n of the face atlas (sprites "f01", "f02", ...).
    public static string FaceFormat(int faceNumber)
    {
        return string.Format("#f{0:D2}", faceNumber);
    }
}
