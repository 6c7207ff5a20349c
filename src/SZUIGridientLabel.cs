/*
 * A label that recolours its own vertices after the base fill. It rewrites the colours of only the
 * last block of vertices, the size of one copy of the text. Within each group of four, the first
 * two get colorDown and the last two get colorUp.
 */
using UnityEngine;


public class SZUIGridientLabel : UILabel
{
    public Color colorUp = Color.white;
    public Color colorDown = Color.white;

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        int start = verts.size;

        base.OnFill(verts, uvs, cols);

        int verCount = verts.size - start;
        int end = verts.size;
        switch (effectStyle)
        {
            case Effect.Outline:
                // Dividing by the number of copies each effect draws leaves one copy's count. For
                // example, 40 outline vertices give 8.
                verCount /= 5;
                break;
            case Effect.Shadow:
                verCount /= 2;
                break;
        }

        Color32 c_up = CalculateColor(colorUp);
        Color32 c_dn = CalculateColor(colorDown);

        int colorIndex = 0;
        for (int i = end - verCount; i < end; ++i)
        {
            cols.buffer[i] = colorIndex > 1 ? c_up : c_dn;
            colorIndex = (colorIndex + 1) % 4;
        }
    }

    /// <summary>
    /// Applies the label's final alpha, then premultiplies when the bitmap font's shader expects
    /// premultiplied alpha.
    /// </summary>
    private Color32 CalculateColor(Color co)
    {
        Color c = co;
        c.a *= finalAlpha;
		Color32 c32 = bitmapFont != null ? (bitmapFont.premultipliedAlphaShader ? NGUITools.ApplyPMA(c): c ):c;
        return c32;
    }
}
