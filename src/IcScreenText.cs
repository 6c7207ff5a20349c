/*
 * Builds floating screen text out of atlas sprites. Setting content parses a string made of type,
 * interval, padding and number. GetSprites then picks the atlas sprites for that type and number,
 * and CreateSprites lays them left to right under a child root that is created on first use. Align
 * then shifts that root by the pivot. The sprite widgets are pooled in uiSprites and reused by
 * position, and any extra widgets are hidden. TweenScale runs one scale pulse at a time on this
 * transform.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class IcScreenText : MonoBehaviour
{
    /// <summary>
    /// Prefixes are indexed by the integer value of eScreenText, so their order must follow that
    /// enum. Digit sprites are named prefix_character, and the bare prefix names a type's label
    /// sprite.
    /// </summary>
    private static string[] textPrefix = new string[]
    {
        string.Empty,
        "lianji",
        "double",
        "shanbi",
        "miss",
        "lose",
        "win",
        "daoji",
        "rank",
        "cengshu",
        "rank",
		"vip",
    };

    /// <summary>
    /// Parsed content. Interval is the gap used next to a label sprite, padding is the gap between
    /// two digit sprites, and sprites lists the atlas sprites in display order.
    /// </summary>
    public struct ScreenTextNode
    {
        public eScreenText type;
        public float interval;
        public float padding;
        public UISprite[] sprites;
    }

    public const string poolName = "ScreenText";
    public UIAtlas atlas;
    private Transform cachedTrans;
    private string mContent;
    private ScreenTextNode mNode;
    /// <summary>
    /// Size of the last laid-out row. Align scales these sizes by pivotOffset to place the root.
    /// </summary>
    private float localWidth;
    private float localHeight;
    /// <summary>
    /// Left x of the last sprite placed. Align puts the combo background at half of this.
    /// </summary>
    private float numberWidth;
    private List<UISprite> uiSprites = new List<UISprite>();
    private GameObject rootNode;
    private Transform rootTrans;
    [SerializeField]
    private UISprite background;
    private Transform backTrans;
    private UIWidget.Pivot mPivot = UIWidget.Pivot.Bottom;
    private StringBuilder sb = new StringBuilder(32);

    public Transform cachedTransform
    {
        get
        {
            if (cachedTrans == null) cachedTrans = transform;
            return cachedTrans;
        }
    }

    public string content
    {
        get
        {
            return mContent;
        }
        set
        {
            // Only a changed value rebuilds. Parse, create and align must run in this order,
            // because Align reads the sizes that CreateSprites writes.
            if (!string.Equals(value, mContent))
            {
                mContent = value;
                localWidth = 0;
                localHeight = 0;
                mNode = ParseText(mContent);
                CreateSprites(mNode);
                Align();
            }
        }
    }

    /// <summary>
    /// Expects exactly four underscore-separated fields. For example, "3_6_2_35" gives type 3,
    /// interval 6, padding 2 and number 35. Any other shape, a missing atlas or empty text returns
    /// a default node with null sprites, which CreateSprites skips.
    /// </summary>
    public ScreenTextNode ParseText(string text)
    {
        ScreenTextNode node = new ScreenTextNode();

        if (atlas == null || string.IsNullOrEmpty(text))
        {
            return node;
        }

        char[] cc = new char[] { '_' };
        string[] strs = text.Split(cc);
        int _type;
        float _interval;
        float _padding;
        int _num;
        if (strs != null && strs.Length == 4 &&
            int.TryParse(strs[0], out _type) &&
            float.TryParse(strs[1], out _interval) &&
            float.TryParse(strs[2], out _padding) &&
            int.TryParse(strs[3], out _num))
        {
            node.type = (eScreenText)_type;
            node.interval = _interval;
            node.padding = _padding;
            node.sprites = GetSprites(node.type, _num);
        }

        return node;
    }

    /// <summary>
    /// Changing the pivot only moves the existing root; the sprites are not rebuilt.
    /// </summary>
    public UIWidget.Pivot pivot
    {
        get
        {
            return mPivot;
        }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                Align();
            }
        }
    }

    /// <summary>
    /// Moves the root so the row sits at the pivot. For example, width 120 and height 40 with pivot
    /// Bottom gives offsets (-0.5, 0.5) and a root at (-60, 20). Nothing happens until
    /// CreateSprites has made the root.
    /// </summary>
    private void Align()
    {
        if (cachedTransform != null && rootTrans != null)
        {
            Vector2 v = pivotOffset;

            float lx = localWidth * v.x;
            float ly = localHeight * v.y;
            rootTrans.localPosition = new Vector3(lx, ly, 0);

            // The Continus type also gets a background sprite, created on first need and then
            // kept. Depth -1 draws it behind the row, and each Align re-centres it on the digits.
            if (mNode.type == eScreenText.Continus)
            {
                if (background == null)
                {
                    background = NGUITools.AddSprite(gameObject, atlas, "lianjibg");
                    background.MakePixelPerfect();
                    background.depth = -1;
                    background.pivot = UIWidget.Pivot.Center;
                    backTrans = background.cachedTransform;
                }
                backTrans.localPosition = rootTrans.localPosition + new Vector3(numberWidth * 0.5f, 0, 0);
            }
        }
    }

    /// <summary>
    /// Offsets are fractions of the row size. x is 0 for left pivots, -0.5 for centred ones and -1
    /// for right ones. y is -0.5 for top, 0 for middle and 0.5 for bottom.
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            UIWidget.Pivot p = pivot;

            if (p == UIWidget.Pivot.Top || p == UIWidget.Pivot.Center || p == UIWidget.Pivot.Bottom)
            {
                v.x = -0.5f;
            }
            else if (p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.Right || p == UIWidget.Pivot.BottomRight)
            {
                v.x = -1f;
            }
            else v.x = 0f;

            if (p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.Top || p == UIWidget.Pivot.TopRight)
            {
                v.y = -0.5f;
            }
            else if (p == UIWidget.Pivot.BottomLeft || p == UIWidget.Pivot.Bottom || p == UIWidget.Pivot.BottomRight)
            {
                v.y = 0.5f;
            }
            else v.y = 0f;

            return v;
        }
    }

    /// <summary>
    /// Splits the decimal form of number into characters; a negative number keeps its '-' as the
    /// first character.
    /// </summary>
    private char[] ParseSingleNumber(int number)
    {
        string digits = number.ToString();
        int length = digits.Length;
        char[] numbers = new char[length];
        for (int i = 0; i < length; i++)
        {
            numbers[i] = digits[i];
        }

        return numbers;
    }

    /// <summary>
    /// Returns the atlas sprites in display order, or null for an unhandled type or a missing
    /// single-image sprite. When a digit sprite is missing the loop stops, and the remaining
    /// entries stay null. The shared builder sb is reused for every name.
    /// </summary>
    private UISprite[] GetSprites(eScreenText type, int num)
    {
        UISprite[] sprites = null;
        int index = (int)type;

        sb.Length = 0;
        switch (type)
        {
            // These types draw one whole-word sprite named by the bare prefix.
            case eScreenText.Parry:
            case eScreenText.Miss:
            case eScreenText.Lose:
            case eScreenText.Win:
                {
                    UISprite sp = atlas.GetSpriteOld(textPrefix[index]);
                    if (sp != null)
                    {
                        sprites = new UISprite[1];
                        sprites[0] = sp;
                    }
                    else
                    {
                        IcLog.LogError("ScreenText sprite not found, named \"" + textPrefix[index] + "\"");
                    }
                }
                break;
            case eScreenText.CriticalStrike:
            case eScreenText.Advance:
                {
                    // The sign is always spelled out, so 35 becomes "+35" and is drawn as the
                    // prefix_+, prefix_3 and prefix_5 sprites.
                    sb.Append(num < 0 ? "-" : "+").Append(num);
                    string numStr = sb.ToString();
                    if (numStr != null && numStr.Length > 0)
                    {
                        sprites = new UISprite[numStr.Length];
                        int j = 0;
                        for (int i = 0, imax = numStr.Length; i < imax; i++)
                        {
                            char sym = numStr[i];
                            // numStr has already been copied out of the builder, so clearing it
                            // here does not disturb the loop.
                            sb.Length = 0;
                            sb.Append(textPrefix[index]).Append("_").Append(sym);
                            string spriteName = sb.ToString();
                            UISprite sp = atlas.GetSpriteOld(spriteName);
                            if (sp == null)
                            {
                                IcLog.LogError("ScreenText sprite not found, named \"" + spriteName + "\"");
                                break;
                            }
                            sprites[j] = sp;
                            ++j;
                        }
                    }
                }
                break;
            case eScreenText.Continus:
            case eScreenText.CountDown:
            case eScreenText.Rank:
			case eScreenText.Vip:
                {
                    string numStr = num.ToString();
                    if (numStr != null && numStr.Length > 0)
                    {
                        // One extra slot at the end holds the label sprite named by the bare
                        // prefix, so 12 gives digit, digit, label. For a negative number the
                        // skipped '-' leaves one null entry before the label.
                        sprites = new UISprite[numStr.Length + 1];
                        sprites[numStr.Length] = atlas.GetSpriteOld(textPrefix[index]);
                        int j = 0;
                        for (int i = 0, imax = numStr.Length; i < imax; i++)
                        {
                            char sym = numStr[i];
                            if (sym == '+' || sym == '-') continue;
                            sb.Length = 0;
                            sb.Append(textPrefix[index]).Append("_").Append(sym);
                            string spriteName = sb.ToString();
                            UISprite sp = atlas.GetSpriteOld(spriteName);
                            if (sp == null)
                            {
                                IcLog.LogError("ScreenText sprite not found, named \"" + spriteName + "\"");
                                break;
                            }
                            sprites[j] = sp;
                            ++j;
                        }
                    }
                }
                break;
            case eScreenText.Level:
                {
                    // Level draws the absolute value between a leading and a trailing frame
                    // sprite, so 7 gives cengshu_di, the digit, cengshu_bo.
                    if (num < 0) num *= -1;
                    string numStr = num.ToString();
                    if (numStr != null && numStr.Length > 0)
                    {
                        sprites = new UISprite[numStr.Length + 2];
                        sprites[0] = atlas.GetSpriteOld("cengshu_di");
                        sprites[numStr.Length + 1] = atlas.GetSpriteOld("cengshu_bo");
                        int j = 1;
                        for (int i = 0, imax = numStr.Length; i < imax; i++)
                        {
                            char sym = numStr[i];
                            if (sym == '+' || sym == '-') continue;
                            sb.Length = 0;
                            sb.Append(textPrefix[index]).Append("_").Append(sym);
                            string spriteName = sb.ToString();
                            UISprite sp = atlas.GetSpriteOld(spriteName);
                            if (sp == null)
                            {
                                IcLog.LogError("ScreenText sprite not found, named \"" + spriteName + "\"");
                                break;
                            }
                            sprites[j] = sp;
                            ++j;
                        }
                    }
                }
                break;
            default:
                IcLog.LogError("Unknown screenText type received.");
                break;
        }

        return sprites;
    }

    /// <summary>
    /// Decides which gap applies. For Level, only the two frame sprites count as labels. Otherwise
    /// a sprite counts when its name equals a prefix, so names of the form prefix_digit never
    /// match.
    /// </summary>
    private bool IsTextSprite(UISprite sp)
    {
        if (sp == null) return false;
        if (mNode.type == eScreenText.Level)
        {
            if (sp.name == "cengshu_di" || sp.name == "cengshu_bo") return true;
        }
        else
        {
            for (int i = 0, imax = textPrefix.Length; i < imax; i++)
            {
                if (textPrefix[i] == sp.name) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Destroys the root with its pooled widgets and zeroes the sizes, so the next layout starts
    /// from an empty pool.
    /// </summary>
    private void Reset()
    {
        CUtil.Destroy(rootNode);
        localWidth = 0;
        localHeight = 0;
        numberWidth = 0;
        uiSprites.Clear();
    }

    /// <summary>
    /// Places each non-null sprite as a left-pivoted widget at y 0, running from x 0 to the right.
    /// Null entries get no widget and add no width.
    /// </summary>
    private void CreateSprites(ScreenTextNode node)
    {
        if (node.type != eScreenText.Null)
        {
            UISprite[] sprites = node.sprites;
            if (sprites != null)
            {
                if (rootNode == null)
                {
                    rootNode = CUtil.AddChild(gameObject);
                    rootNode.name = content;
                    rootTrans = rootNode.transform;
                }
                float lx = 0;
                bool preIsText = false;
                int i = 0;
                for (int imax = sprites.Length; i < imax; i++)
                {
                    UISprite sp = sprites[i];
                    if (sp != null)
                    {
                        UISprite node_sp = null;
                        // Reuses the pooled widget at this position, or creates one at unit scale
                        // on this component's atlas.
                        if (uiSprites.Count < i + 1 || uiSprites[i] == null)
                        {
                            node_sp = NGUITools.AddWidget<UISprite>(rootNode);
                            node_sp.cachedTransform.localScale = Vector3.one;
                            node_sp.atlas = atlas;
                            uiSprites.Add(node_sp);
                        }
                        else
                        {
                            node_sp = uiSprites[i];
                            node_sp.gameObject.SetActive(true);
                        }
                        node_sp.name = sp.name;
                        node_sp.spriteName = sp.name;
                        node_sp.MakePixelPerfect();
                        node_sp.pivot = UIWidget.Pivot.Left;
                        bool isText = IsTextSprite(sp);
                        // No gap goes before the first or the last sprite. Elsewhere the gap is
                        // interval next to a label and padding between digits. For example, widths
                        // 20, 20 and 50 with padding 2 place sprites at 0, 22 and 42, giving
                        // localWidth 92.
                        if (i > 0 && i < imax - 1)
                        {
                            lx += (isText || preIsText) ? node.interval : node.padding;
                        }
                        node_sp.cachedTransform.localPosition = new Vector3(lx, 0, 0);
                        // This ends as the left x of the last placed sprite, which is 42 in the
                        // example above.
                        numberWidth = lx;
                        lx += sp.width;
                        preIsText = isText;

                        localHeight = Mathf.Max(localHeight, sp.height);
                    }
                }
                localWidth = lx;
                // i carries on from the layout loop, so pool entries beyond the sprite count are
                // hidden, not destroyed.
                for (int imax = uiSprites.Count; i < imax; i++)
                {
                    uiSprites[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void TweenScale(float start, float end, float time)
    {
        // This also stops any other coroutine running on this component.
        StopAllCoroutines();
        StartCoroutine(ScaleCoroutine(cachedTransform, start, end, time));
    }

    /// <summary>
    /// Ping-pongs the scale away from normal toward change over time seconds. With normal 1, change
    /// 1.5 and time 1, it peaks at 1.5 at t 0.5 and is back to 1 at t 1. If the target is destroyed
    /// midway, the coroutine exits without the final reset.
    /// </summary>
    IEnumerator ScaleCoroutine(Transform target, float normal, float change, float time)
    {
        if (target == null) yield break;
        if (time > 0)
        {
            target.localScale = Vector3.one * normal;
            float acTime = 0f;
            float add = change - normal;
            float amount = Mathf.Abs(add);
            float sign = Mathf.Sign(add);
            while (acTime < time)
            {
                yield return null;
                acTime += Time.deltaTime;
                if (target != null)
                {
                    float scale = normal + sign * Mathf.PingPong(acTime / time, amount);
                    target.localScale = Vector3.one * scale;
                }
                else yield break;
            }
        }
        // The pulse ends at the start scale; a time at or below zero only sets that scale.
        target.localScale = Vector3.one * normal;
    }
}
