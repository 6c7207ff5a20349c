using UnityEngine;

/// <summary>
/// The colours of the UI and of the debug drawing, and NGUI colour codes for text.
/// </summary>
public static class IcColorDB
{
    public static readonly Color white = Color.white;
    public static readonly Color red = Color.red;
    public static readonly Color red2 = GetColor(255, 60, 60);
    public static readonly Color green = Color.green;
    public static readonly Color blue = Color.blue;
    public static readonly Color purple = GetColor(160, 32, 240);
    public static readonly Color golden = GetColor(255, 215, 0);
    public static readonly Color brown = GetColor(165, 42, 42);
    public static readonly Color gray = Color.gray;
    public static readonly Color Normal = GetColor(206, 176, 137);

    // Name colours as 0xRRGGBB.
    public const int WHITE = 0xFFFFFF;
    public const int RED = 0xFF0000;
    public const int ORANGE = 0xFF8000;
    public const int BLUE = 0x0080FF;

    public static Color GetColor(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
    }

    /// <summary>
    /// The text wrapped in an NGUI colour code: "[rrggbb]text[-]".
    /// </summary>
    public static string GetColorFormatStr(Color color, string text)
    {
        int r = Mathf.Clamp(Mathf.RoundToInt(color.r * 255), 0, 255);
        int g = Mathf.Clamp(Mathf.RoundToInt(color.g * 255), 0, 255);
        int b = Mathf.Clamp(Mathf.RoundToInt(color.b * 255), 0, 255);
        return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", r, g, b, text);
    }
}
