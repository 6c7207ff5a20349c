/*
 * Builds NGUI widgets under a canvas in immediate-mode style, placing each at a moving cursor and
 * recording its rect so the layout's size can be measured. BeginLayout stores the canvas and
 * creates a vertical root block. BeginHorizontal and BeginVertical push child blocks that must
 * alternate in direction, and the matching End call measures the child and moves the parent's
 * cursor past it. Each Draw method places its widget at the block's absolute origin plus the
 * cursor, then AddRect advances the cursor right in horizontal blocks or downward, with y
 * decreasing, in vertical ones. EndLayout returns the root's bound and clears the static state.
 */
using UnityEngine;
using System.Collections.Generic;

public static class IcGUILayout
{
    /// <summary>
    /// Origin passed to BeginLayout; it is copied to the root block and reset to zero by EndLayout.
    /// </summary>
    private static int mStartX = 0;
    private static int mStartY = 0;

    private static IcGUILayoutBlock mRootBlock = null;
    /// <summary>
    /// Block that receives the next widget; the End calls move it back to the parent. The cursor
    /// and drawing methods check it for null, so calls made outside a layout do nothing and the
    /// drawing ones return null.
    /// </summary>
    private static IcGUILayoutBlock mCurBlock = null;

    /// <summary>
    /// Parent object for every created widget; the Begin and End block calls also do nothing while
    /// it is null.
    /// </summary>
    private static GameObject mCanvas = null;

    /// <summary>
    /// Moves the cursor without recording a rect, so a trailing gap does not enlarge the block's
    /// bound. In a vertical block the gap goes downward, because y decreases down the layout.
    /// </summary>
    public static void Spacing(int space)
    {
        if (mCurBlock != null)
        {
            if (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal)
            {
                mCurBlock.drawX += space;
            }
            else
            {
                mCurBlock.drawY -= space;
            }
        }
    }

    /// <summary>
    /// Sets the cursor coordinate along the block's direction to the given block-local value
    /// instead of adding to it. The value is stored as given, not negated, even in a vertical block
    /// where content runs to negative y.
    /// </summary>
    public static void Distance(int distance)
    {
        if (mCurBlock != null)
        {
            if (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal)
            {
                mCurBlock.drawX = distance;
            }
            else
            {
                mCurBlock.drawY = distance;
            }
        }
    }

    /// <summary>
    /// Pads the block so its extent along its direction reaches targetVal by recording a
    /// zero-thickness placeholder rect, which counts in the bound and advances the cursor. Nothing
    /// happens if the extent already reaches targetVal or targetVal is not positive. Example: in a
    /// horizontal block with localX 0 and drawX 40, ExtendTo(100) records a rect 60 wide and
    /// AddRect moves drawX to 100.
    /// </summary>
    public static void ExtendTo(int targetVal)
    {
        if (mCurBlock != null && targetVal > 0)
        {
            if (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal)
            {
                int dist = mCurBlock.drawX - mCurBlock.localX;
                if (dist < targetVal)
                {
                    int incrementToVal = targetVal - dist;
                    Rect placeHolder = new Rect(mCurBlock.drawX, mCurBlock.drawY, incrementToVal, 0);
                    mCurBlock.AddRect(placeHolder);
                }
            }
            else
            {
                // Vertical extent is measured downward: for a block with localY 0 and drawY -30
                // the extent is 30.
                int dist = mCurBlock.localY - mCurBlock.drawY;
                if (dist < targetVal)
                {
                    int incrementToVal = targetVal - dist;
                    // The placeholder sits just below the cursor with zero width, the same way
                    // drawn widgets record their rects below the cursor.
                    Rect placeHolder = new Rect(mCurBlock.drawX, mCurBlock.drawY - incrementToVal, 0, incrementToVal);
                    mCurBlock.AddRect(placeHolder);
                }
            }
        }
    }

    /// <summary>
    /// Unlike Spacing, the gap becomes a recorded rect, so it is counted in the bound even at the
    /// end of a block.
    /// </summary>
    public static void ExtendBy(int increment)
    {
        if (mCurBlock != null && increment > 0)
        {
            if (mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal)
            {
                Rect placeHolder = new Rect(mCurBlock.drawX, mCurBlock.drawY, increment, 0);
                mCurBlock.AddRect(placeHolder);
            }
            else
            {
                Rect placeHolder = new Rect(mCurBlock.drawX, mCurBlock.drawY - increment, 0, increment);
                mCurBlock.AddRect(placeHolder);
            }
        }
    }
    public static GameObject canvas
    {
        get
        {
            return mCanvas;
        }
    }
    public static int startX
    {
        get
        {
            return mStartX;
        }
    }
    public static int startY
    {
        get
        {
            return mStartY;
        }
    }
    /// <summary>
    /// Starts a fresh layout and drops any previous blocks. The root is a vertical block whose
    /// absolute origin is (startX, startY), so widgets stack downward from there.
    /// </summary>
    public static void BeginLayout(GameObject cv, int startX, int startY)
    {
        mCanvas = cv;
        mStartX = startX;
        mStartY = startY;
        mRootBlock = IcGUILayoutBlock.vertical;
        mRootBlock.x = mStartX;
        mRootBlock.y = mStartY;
        mCurBlock = mRootBlock;
    }
    public static void BeginLayout(GameObject cv)
    {
        BeginLayout(cv, 0, 0);
    }
    /// <summary>
    /// Measures the root block, which recursively measures every sub-block, then clears all static
    /// fields. The returned rect is relative to the root's origin and always contains that origin,
    /// because bounds start from (0, 0). Without a prior BeginLayout it returns an empty rect.
    /// </summary>
    public static Rect EndLayout()
    {
        mCanvas = null;
        mStartX = mStartY = 0;

        Rect left = (mRootBlock != null) ? mRootBlock.CalculateBound() : new Rect(0, 0, 0, 0);

        mRootBlock = null;
        mCurBlock = null;

        return left;
    }
    /// <summary>
    /// Opens a horizontal child at the current cursor. Inside a horizontal block this call does
    /// nothing, so a later EndHorizontal closes the outer row.
    /// </summary>
    public static void BeginHorizontal()
    {
        if (mCanvas != null && mCurBlock != null && mCurBlock.direction != IcGUILayoutBlock.Direction.Horizonal)
        {
            IcGUILayoutBlock block = IcGUILayoutBlock.horizonal;
            mCurBlock.AddSubBlock(block);
            mCurBlock = block;
        }
    }
    /// <summary>
    /// Closes the current horizontal block and moves the parent's cursor to the row's left edge,
    /// just below its tallest content. The root is never closed. Example: a row started at parent
    /// cursor (0, -50) with widgets 30 and 20 tall has bound height 30, so the parent cursor
    /// becomes (0, -80).
    /// </summary>
    public static void EndHorizontal()
    {
        if (mCanvas != null && mCurBlock != null && mCurBlock.direction == IcGUILayoutBlock.Direction.Horizonal && mCurBlock != mRootBlock)
        {
            IcGUILayoutBlock parent = mCurBlock.parent;
            // The bound height counts from the row's own top edge, because BoundOfRects starts its
            // extremes at zero.
            Rect bound = mCurBlock.CalculateBound();
            if (parent != mRootBlock)
            {
                if (parent.direction == IcGUILayoutBlock.Direction.Horizonal)
                {
                    IcLog.LogError("IcGUILayout internal logical error!");
                }
                else
                {
                    parent.drawX = mCurBlock.localX;
                    parent.drawY = mCurBlock.localY - (int)bound.height;
                }
            }
            else
            {
                // Under the root the cursor returns to column 0 instead of to the row's localX.
                parent.drawX = 0;
                parent.drawY = mCurBlock.localY - (int)bound.height;
            }
            // mCurBlock is moved to the parent even when the error above has been logged.
            mCurBlock = parent;
        }
    }
    /// <summary>
    /// Opens a vertical column at the current cursor. It is ignored inside any vertical block,
    /// including the root, so it only takes effect within a horizontal row.
    /// </summary>
    public static void BeginVertical()
    {
        if (mCanvas != null && mCurBlock != null && mCurBlock.direction != IcGUILayoutBlock.Direction.Vertical)
        {
            IcGUILayoutBlock block = IcGUILayoutBlock.vertical;
            mCurBlock.AddSubBlock(block);
            mCurBlock = block;
        }
    }
    /// <summary>
    /// Closes a vertical column and moves the parent row's cursor to the column's right edge at the
    /// row's original top, so the next widget sits beside the column. Example: a column opened at
    /// row cursor (100, 0) with bound width 60 leaves the row cursor at (160, 0).
    /// </summary>
    public static void EndVertical()
    {
        if (mCanvas != null && mCurBlock != null && mCurBlock.direction == IcGUILayoutBlock.Direction.Vertical && mCurBlock != mRootBlock)
        {
            IcGUILayoutBlock parent = mCurBlock.parent;
            Rect bound = mCurBlock.CalculateBound();
            if (parent != mRootBlock)
            {
                if (parent.direction == IcGUILayoutBlock.Direction.Vertical)
                {
                    IcLog.LogError("IcGUILayout internal logical error!");
                }
                else
                {
                    parent.drawX = mCurBlock.localX + (int)bound.width;
                    parent.drawY = mCurBlock.localY;
                }
            }
            else
            {
                if (parent.direction == IcGUILayoutBlock.Direction.Horizonal)
                {
                    IcLog.LogError("IcGUILayout internal logical error!");
                }
                parent.drawX = 0;
                parent.drawY = mCurBlock.localY - (int)bound.height;
            }
            mCurBlock = parent;
        }
    }
    /// <summary>
    /// Adds a sprite of the given size with its top-left corner at the cursor, and records a rect
    /// below the cursor so that AddRect advances by the width or the height. If NGUI returns no
    /// sprite, nothing is recorded and null is returned.
    /// </summary>
    public static UISprite DrawSprite(UIAtlas atlas, string spriteName, int width, int height)
    {
        if (mCurBlock != null && canvas != null && atlas != null && !string.IsNullOrEmpty(spriteName))
        {
            UISprite sprite = NGUITools.AddSprite(canvas, atlas, spriteName);
            if (sprite != null)
            {
                Transform trans = sprite.transform;
                trans.localScale = Vector3.one;
                sprite.width = width;
                sprite.height = height;
                Vector3 pos = trans.localPosition;
                // The widget position is relative to the canvas: the block's absolute origin plus
                // its block-local cursor.
                pos.x = mCurBlock.x + mCurBlock.drawX;
                pos.y = mCurBlock.y + mCurBlock.drawY;
                sprite.pivot = UIWidget.Pivot.TopLeft;
                trans.localPosition = pos;

                Rect rect = new Rect(mCurBlock.drawX, mCurBlock.drawY - height, width, height);
                mCurBlock.AddRect(rect);
            }

            return sprite;
        }

        return null;
    }
    /// <summary>
    /// Uses the same placement as the sized overload, but the size comes from the atlas. The sprite
    /// must exist in the atlas or null is returned, and MakePixelPerfect gives it its native size
    /// before width and height are read for the recorded rect.
    /// </summary>
    public static UISprite DrawSprite(UIAtlas atlas, string spriteName)
    {
        if (mCurBlock != null && atlas != null && !string.IsNullOrEmpty(spriteName))
        {
            UISpriteData data = atlas.GetSprite(spriteName);
            if (data == null)
            {
                return null;
            }
            UISprite sprite = NGUITools.AddWidget<UISprite>(canvas);
            if (sprite != null)
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;

                Transform trans = sprite.transform;

                Vector3 pos = trans.localPosition;
                pos.x = mCurBlock.x + mCurBlock.drawX;
                pos.y = mCurBlock.y + mCurBlock.drawY;
                sprite.pivot = UIWidget.Pivot.TopLeft;
                sprite.MakePixelPerfect();
                trans.localPosition = pos;

                Rect rect = new Rect(mCurBlock.drawX, mCurBlock.drawY - sprite.height, sprite.width, sprite.height);
                mCurBlock.AddRect(rect);
            }

            return sprite;
        }

        return null;
    }
    /// <summary>
    /// Creates a rich-text widget, reparents it under the canvas with identity rotation, unit scale
    /// and the canvas's layer, and puts its top-left corner at the cursor. Text and line limits are
    /// assigned before size is read for the recorded rect.
    /// </summary>
    public static IcRichText DrawRichText(UIAtlas atlas, UIFont font, string text, int maxLineWidth, int maxLineCount, int fontSize, bool originalSize)
    {
        if (mCurBlock != null && canvas != null && !string.IsNullOrEmpty(text))
        {
            IcRichText rich = IcRichText.CreateInstance(atlas, font, UIWidget.Pivot.TopLeft);
            if (rich == null)
            {
                return null;
            }
            rich.CheckLabel();
            rich.label = rich.gameObject.GetComponentInChildren<UILabel>();
            rich.text = text;
            rich.maxLineWidth = maxLineWidth;
            rich.maxLineCount = maxLineCount;
            Transform trans = rich.transform;
            trans.parent = canvas.transform;
            Vector3 pos = trans.localPosition;
            pos.x = mCurBlock.x + mCurBlock.drawX;
            pos.y = mCurBlock.y + mCurBlock.drawY;
            pos.z = 0f;
            trans.localPosition = pos;
            trans.localRotation = Quaternion.identity;
            rich.label.transform.localScale = Vector3.one;
            trans.localScale = Vector3.one;
            trans.gameObject.layer = canvas.layer;
            rich.pivot = UIWidget.Pivot.TopLeft;
            //生成Bounds
            Vector2 size = rich.size;
            Rect rect = new Rect(mCurBlock.drawX, mCurBlock.drawY - size.y, size.x, size.y);
            mCurBlock.AddRect(rect);

            return rich;
        }

        return null;
    }
    public static IcRichText DrawRichText(string text, int maxLineWidth, int maxLineCount, int fontSize, bool originalSize)
    {
        // Passes null for both atlas and font.
        return DrawRichText(null, null, text, maxLineWidth, maxLineCount, fontSize, originalSize);
    }
    public static IcRichText DrawRichText(string text, int maxLineWidth, int maxLineCount, int fontSize)
    {
        return DrawRichText(text, maxLineWidth, maxLineCount, fontSize, true);
    }
    public static IcRichText DrawRichText(string text, int maxLineWidth, int maxLineCount)
    {
        // Uses a font size of 30.
        return IcGUILayout.DrawRichText(text, maxLineWidth, maxLineCount, 30);
    }
    /// <summary>
    /// Adds a label of fixed width maxLineWidth whose height starts at 20 and is resized by NGUI to
    /// fit the text, then records the resulting width and height below the cursor.
    /// </summary>
    public static UILabel DrawLabel(string text, UIFont font, int maxLineWidth, int maxLineCount)
    {
        if (mCurBlock != null && font != null && canvas != null && !string.IsNullOrEmpty(text))
        {
            UILabel label = NGUITools.AddWidget<UILabel>(canvas);
            label.bitmapFont = font;
            label.text = text;
            label.width = maxLineWidth;
            label.height = 20;
            label.maxLineCount = maxLineCount;
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.MakePixelPerfect();
            Transform trans = label.transform;
            Vector3 pos = trans.localPosition;
            pos.x = mCurBlock.x + mCurBlock.drawX;
            pos.y = mCurBlock.y + mCurBlock.drawY;
            trans.localPosition = pos;

            // Size is read after MakePixelPerfect, so the rect uses the resized height.
            Vector2 size = new Vector2(label.width, label.height);
            Rect rect = new Rect(mCurBlock.drawX, mCurBlock.drawY - size.y, size.x, size.y);
            mCurBlock.AddRect(rect);
            return label;
        }
        return null;
    }
    /// <summary>
    /// Builds a button centered on the cursor: a child object holding a sliced background sprite,
    /// an optional centered label, a collider, a UIButton that tweens the background, and optional
    /// scale, offset and sound components. Width and height come from fixWidth and fixHeight when
    /// positive, otherwise from 1.5 times the label's printed size, otherwise 80 by 40.
    /// </summary>
    public static UIButton DrawButton(
        UIAtlas atlas, string spriteName,
        UIFont font, int fontSize, string labelText,
        int fixWidth, int fixHeight,
        bool scale, bool offset, bool sound)
    {
        if (mCurBlock != null && atlas != null && !string.IsNullOrEmpty(spriteName))
        {
            // Depth is taken before any child widget is added, so the background is placed above
            // the canvas's existing widgets.
            int depth = NGUITools.CalculateNextDepth(canvas);
            GameObject go = NGUITools.AddChild(canvas);
            go.name = "Button";

            var pos = go.transform.localPosition;
            pos.x = mCurBlock.x + mCurBlock.drawX;
            pos.y = mCurBlock.y + mCurBlock.drawY;
            go.transform.localPosition = pos;

            UISprite bg = NGUITools.AddWidget<UISprite>(go);
            bg.type = UIBasicSprite.Type.Sliced;
            bg.name = "Background";
            bg.depth = depth;
            bg.atlas = atlas;
            bg.spriteName = spriteName;
            bg.color = new Color(1f, 1f, 1f);
            bg.MakePixelPerfect();
            bg.pivot = UIWidget.Pivot.Center;
            bg.transform.localPosition = new Vector3(0, 0, 1);

            int width = fixWidth;
            int height = fixHeight;

            if (string.IsNullOrEmpty(labelText))
            {
                labelText = string.Empty;
            }

            if (font != null)
            {
                UILabel lbl = NGUITools.AddWidget<UILabel>(go);
                lbl.bitmapFont = font;
                lbl.text = labelText;
                lbl.fontSize = fontSize;
                lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
                Vector3 s = Vector3.one * fontSize;
                s.z = 1f;
                Vector2 size = lbl.printedSize;
                // Example: a printed size of 60 by 20 gives a 90 by 30 button, and Mathf.Max keeps
                // each side at least 1.
                if (width <= 0)
                {
                    width = Mathf.Max(1, Mathf.RoundToInt(size.x * 1.5f));
                }
                if (height <= 0)
                {
                    height = Mathf.Max(1, Mathf.RoundToInt(size.y * 1.5f));
                }
                lbl.pivot = UIWidget.Pivot.Center;
                lbl.transform.localPosition = Vector3.zero;
            }

            // Sizes are still zero or below here only when no font was given and no positive fixed
            // size was passed.
            if (width <= 0)
            {
                width = 80;
            }
            if (height <= 0)
            {
                height = 40;
            }
            bg.width = width;
            bg.height = height;
            //生成Bounds
            Rect rect = new Rect(mCurBlock.drawX - width / 2, mCurBlock.drawY - height / 2, width, height);
            // The button is centered on the cursor, so its rect reaches half its size on each
            // side, and the (0.5, -0.5) offset advances the cursor by only half the width or
            // height. Example: a 90-wide button in a horizontal block at drawX 0 records x from
            // -45 to 45 and moves drawX to 45.
            mCurBlock.AddRect(rect, new Vector2(0.5f, -0.5f));
            NGUITools.AddWidgetCollider(go);
            UIButton btn = go.AddComponent<UIButton>();
            btn.tweenTarget = bg.gameObject;
            if (scale)
            {
                go.AddComponent<UIButtonScale>();
            }
            if (offset)
            {
                go.AddComponent<UIButtonOffset>();
            }
            if (sound)
            {
                go.AddComponent<UIPlaySound>();
            }
            return btn;
        }

        return null;
    }
    public static UIButton DrawButton(UIAtlas atlas, string spriteName, UIFont font, int fontSize, string labelText)
    {
        return DrawButton(atlas, spriteName, font, fontSize, labelText, 0, 0, true, false, false);
    }
    public static UIButton DrawButton(UIAtlas atlas, string spriteName, UIFont font, string labelText)
    {
        // font must be non-null here, because font.defaultSize is read before the main overload
        // checks anything.
        return DrawButton(atlas, spriteName, font, font.defaultSize, labelText, 0, 0, true, false, false);
    }
}

/// <summary>
/// Node of the layout tree: it holds the rects drawn directly into it, its child blocks, a cursor
/// for the next widget, and its position both relative to its parent (localX, localY) and relative
/// to the canvas (x, y).
/// </summary>
public class IcGUILayoutBlock
{
    public enum Direction
    {
        Horizonal,
        Vertical
    }
    /// <summary>
    /// Cached result of CalculateBound; valid once calculated is true.
    /// </summary>
    private Rect mBounds = new Rect(0, 0, 0, 0);
    private List<IcGUILayoutBlock> mSubBlocks = new List<IcGUILayoutBlock>();
    /// <summary>
    /// Widget and placeholder rects in block-local coordinates, with y negative below the block's
    /// top.
    /// </summary>
    private List<Rect> mRects = new List<Rect>();
    public IcGUILayoutBlock(Direction dir)
    {
        direction = dir;
        parent = null;
        x = y = 0;
        localX = localY = 0;
        drawX = drawY = 0;
    }
    public Direction direction
    {
        get;
        private set;
    }
    public IcGUILayoutBlock parent
    {
        get;
        set;
    }
    public int x
    {
        get;
        set;
    }
    public int y
    {
        get;
        set;
    }
    public int localX
    {
        get;
        set;
    }
    public int localY
    {
        get;
        set;
    }
    /// <summary>
    /// Block-local cursor; widgets are placed with their top-left corner here.
    /// </summary>
    public int drawX
    {
        get;
        set;
    }
    public int drawY
    {
        get;
        set;
    }
    /// <summary>
    /// Set by the first CalculateBound call; from then on the cached bound is returned, even if
    /// more rects or sub-blocks are added.
    /// </summary>
    public bool calculated
    {
        get;
        private set;
    }
    /// <summary>
    /// Each access creates a new block, so no two callers share an instance.
    /// </summary>
    public static IcGUILayoutBlock horizonal
    {
        get
        {
            return new IcGUILayoutBlock(Direction.Horizonal);
        }
    }
    public static IcGUILayoutBlock vertical
    {
        get
        {
            return new IcGUILayoutBlock(Direction.Vertical);
        }
    }
    /// <summary>
    /// Attaches a child at this block's current cursor: localX and localY take the cursor, and x
    /// and y add this block's absolute origin. Example: a parent at x 10 with drawX 40 gives the
    /// child localX 40 and x 50. Null and already-attached blocks are ignored.
    /// </summary>
    public void AddSubBlock(IcGUILayoutBlock subBlock)
    {
        if (subBlock != null && !mSubBlocks.Contains(subBlock))
        {
            mSubBlocks.Add(subBlock);
            subBlock.parent = this;
            subBlock.localX = this.drawX;
            subBlock.localY = this.drawY;
            subBlock.x = subBlock.localX + this.x;
            subBlock.y = subBlock.localY + this.y;
        }
    }
    /// <summary>
    /// Records a rect and advances the cursor along the block's direction by validOffset times the
    /// rect's size, rounded; the other axis is unchanged. The default (1, -1) moves right by the
    /// full width or down by the full height.
    /// </summary>
    public void AddRect(Rect rect, Vector2 validOffset)
    {
        mRects.Add(rect);
        if (direction == Direction.Horizonal)
        {
            drawX += Mathf.RoundToInt(validOffset.x * rect.width);
        }
        else
        {
            drawY += Mathf.RoundToInt(validOffset.y * rect.height);
        }
    }
    public void AddRect(Rect rect)
    {
        AddRect(rect, new Vector2(1, -1));
    }
    /// <summary>
    /// 计算所有Rect的包围盒.
    /// </summary>
    private Rect BoundOfRects(List<Rect> rects)
    {
        if (rects.Count == 0)
        {
            return new Rect(0, 0, 0, 0);
        }
        // Extremes start at zero rather than at the first rect, so the bound always contains the
        // block's origin. Example: rects spanning y -30 to 0 and -20 to 0 give minY -30, maxY 0
        // and height 30.
        float minX = 0;
        float minY = 0;
        float maxX = 0;
        float maxY = 0;
        foreach (Rect r in rects)
        {
            minX = Mathf.Min(minX, r.xMin);
            minY = Mathf.Min(minY, r.yMin);
            maxX = Mathf.Max(maxX, r.xMax);
            maxY = Mathf.Max(maxY, r.yMax);
        }
        // The result is shifted by this block's offset within its parent, so a child's bound can
        // be merged directly with the parent's own rects.
        return new Rect(minX + localX, minY + localY, maxX - minX, maxY - minY);
    }
    /// <summary>
    /// Merges this block's rects with each sub-block's parent-relative bound, measured recursively,
    /// and caches the result.
    /// </summary>
    public Rect CalculateBound()
    {
        if (calculated)
        {
            return mBounds;
        }
        if (mSubBlocks.Count > 0)
        {
            // Works on a copy so the child bounds are not added to mRects itself.
            List<Rect> rects = new List<Rect>(mRects);
            foreach (IcGUILayoutBlock block in mSubBlocks)
            {
                Rect bound = block.CalculateBound();
                rects.Add(bound);
            }
            calculated = true;
            return mBounds = BoundOfRects(rects);
        }
        else
        {
            calculated = true;
            return mBounds = BoundOfRects(mRects);
        }
    }
}
