// Stand-in for NGUI's UIAtlas, UISpriteData and UIFont: an atlas keeps its list of sprites and
// its material, a font its size, material and engine font. No texture is read.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
    public string name = "Sprite";
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    public Material spriteMaterial;

    /// <summary>The sprite of that name, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in spriteList)
            if (s != null && s.name == name) return s;
        return null;
    }

    /// <summary>
    /// Old-style atlas, made of one child UISprite per sprite: the child sprite of that name, or null.
    /// </summary>
    public UISprite GetSpriteOld(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISprite s in GetComponentsInChildren<UISprite>(true))
            if (s.name == name) return s;
        return null;
    }
}

public class UIFont : MonoBehaviour
{
    public int defaultSize = 16;
    public Font dynamicFont;
    public Material material;

    /// <summary>True when the font's shader works with premultiplied alpha.</summary>
    public bool premultipliedAlphaShader
    {
        get { return material != null && material.shader != null && material.shader.name.Contains("Premultiplied"); }
    }
}
