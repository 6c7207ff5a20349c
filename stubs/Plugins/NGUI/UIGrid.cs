// Stand-in for NGUI's UIGrid and UITable: they keep their children in order and lay them out in
// local positions (the grid by cell size, the table by each child's widget size) when enabled,
// then switch themselves off until enabled again.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    void Update()
    {
        Reposition();
        enabled = false;
    }

    /// <summary>Places the children in cells, row by row (or column by column when vertical), in sibling order.</summary>
    public void Reposition()
    {
        int x = 0, y = 0;
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (hideInactive && !child.gameObject.activeSelf) continue;
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;

    protected virtual void Start() { Reposition(); }

    protected virtual void LateUpdate()
    {
        Reposition();
        enabled = false;
    }

    /// <summary>
    /// Places the children top-left first, in sibling order, with columns per row (one row when 0);
    /// each column is as wide and each row as tall as its largest child's widgets.
    /// </summary>
    public void Reposition()
    {
        Transform t = transform;
        System.Collections.Generic.List<Transform> items = new System.Collections.Generic.List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) items.Add(child);
        }
        if (items.Count == 0) return;

        int cols = columns > 0 ? Mathf.Min(columns, items.Count) : items.Count;
        int rows = (items.Count + cols - 1) / cols;
        Bounds[] sizes = new Bounds[items.Count];
        float[] widths = new float[cols];
        float[] heights = new float[rows];
        for (int i = 0; i < items.Count; i++)
        {
            sizes[i] = UIWidget.BoundsUnder(items[i]);
            widths[i % cols] = Mathf.Max(widths[i % cols], sizes[i].size.x);
            heights[i / cols] = Mathf.Max(heights[i / cols], sizes[i].size.y);
        }

        for (int i = 0; i < items.Count; i++)
        {
            float x = 0f, y = 0f;
            for (int c = 0; c < i % cols; c++) x += widths[c] + padding.x;
            for (int r = 0; r < i / cols; r++) y -= heights[r] + padding.y;
            float z = items[i].localPosition.z;
            items[i].localPosition = new Vector3(x - sizes[i].min.x, y - sizes[i].max.y, z);
        }
    }
}
