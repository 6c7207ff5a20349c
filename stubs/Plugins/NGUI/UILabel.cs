// Stand-in for NGUI's UILabel and NGUIText: the label keeps its text, font, size and effect, and
// measures its printed size from the text (nothing is drawn); NGUIText parses and strips NGUI's
// inline colour and style codes.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ResizeFreely, ResizeHeight }

    string mText = "";

    public UIFont bitmapFont;
    public int fontSize = 16;
    public Effect effectStyle = Effect.None;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public int maxLineCount;
    public bool supportEncoding = true;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text { get { return mText; } set { mText = value ?? ""; } }

    public override Material material
    {
        get { return mMat != null ? mMat : (bitmapFont != null ? bitmapFont.material : null); }
        set { mMat = value; }
    }

    public override int width
    {
        get { return overflowMethod == Overflow.ResizeFreely ? Mathf.CeilToInt(printedSize.x) : mWidth; }
        set { mWidth = value; }
    }

    public override int height
    {
        get
        {
            return (overflowMethod == Overflow.ResizeFreely || overflowMethod == Overflow.ResizeHeight)
                ? Mathf.CeilToInt(printedSize.y) : mHeight;
        }
        set { mHeight = value; }
    }

    /// <summary>
    /// Size the text takes: a CJK character is fontSize wide, any other half of it; lines break at
    /// '\n' and, unless the label resizes freely, where they pass the width.
    /// </summary>
    public Vector2 printedSize
    {
        get
        {
            string s = supportEncoding ? NGUIText.StripSymbols(mText) : mText;
            if (s.Length == 0) return Vector2.zero;
            bool wrap = overflowMethod != Overflow.ResizeFreely && mWidth > 0;
            float widest = 0f;
            int lines = 0;
            foreach (string line in s.Split('\n'))
            {
                float w = 0f;
                foreach (char c in line) w += c >= 0x2E80 ? fontSize : fontSize * 0.5f;
                if (wrap && w > mWidth)
                {
                    lines += Mathf.CeilToInt(w / mWidth);
                    w = mWidth;
                }
                else lines++;
                if (w > widest) widest = w;
            }
            if (maxLineCount > 0 && lines > maxLineCount) lines = maxLineCount;
            return new Vector2(widest, lines * fontSize);
        }
    }

    public override void MakePixelPerfect()
    {
        if (overflowMethod == Overflow.ResizeFreely) return;
        Vector2 size = printedSize;
        mWidth = Mathf.CeilToInt(size.x);
        mHeight = Mathf.CeilToInt(size.y);
    }
}

public static class NGUIText
{
    static readonly Regex s_symbols = new Regex(
        @"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?(?:b|i|u|s|c|sub|sup|url)|url=[^\]]*)\]");

    /// <summary>Colour from "RRGGBB" or "RRGGBBAA" hex text; shorter text gives white.</summary>
    public static Color ParseColor(string text)
    {
        if (text == null || text.Length < 6) return Color.white;
        float r = Hex(text, 0), g = Hex(text, 2), b = Hex(text, 4);
        float a = text.Length >= 8 ? Hex(text, 6) : 255f;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    static int Hex(string text, int at)
    {
        return Digit(text[at]) * 16 + Digit(text[at + 1]);
    }

    static int Digit(char c)
    {
        if (c >= '0' && c <= '9') return c - '0';
        if (c >= 'a' && c <= 'f') return c - 'a' + 10;
        if (c >= 'A' && c <= 'F') return c - 'A' + 10;
        return 0;
    }

    /// <summary>The text without its colour and style codes ([ff0000], [-], [b], [url=...], ...).</summary>
    public static string StripSymbols(string text)
    {
        return text == null ? null : s_symbols.Replace(text, "");
    }
}
