using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings that a bundled prefab carries: the sprite atlases it uses, and whether those stay
/// cached with the UI resources (then the window does not track them).
/// </summary>
public class IcAssetBundle : MonoBehaviour
{
    public bool m_CacheUIAtlasResource = false;
    public List<string> m_sripteAtlas = new List<string>();
}
