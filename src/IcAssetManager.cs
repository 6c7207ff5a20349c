using System.Collections.Generic;

/// <summary>
/// Keeps the assets the loaders have loaded, by resource path, so that a second request for one
/// is answered at once; PurgeAsset forgets them all when the scene changes.
/// </summary>
public class IcAssetManager
{
    private Dictionary<string, UnityEngine.Object> m_assets = null;

    public void Start()
    {
        m_assets = new Dictionary<string, UnityEngine.Object>();
    }

    public UnityEngine.Object GetAsset(string path)
    {
        UnityEngine.Object asset = null;
        if (m_assets != null && path != null && m_assets.TryGetValue(path, out asset) && asset == null)
        {
            m_assets.Remove(path);
        }
        return asset;
    }

    public void AddAsset(string path, UnityEngine.Object asset)
    {
        if (m_assets != null && path != null && asset != null)
            m_assets[path] = asset;
    }

    public void PurgeAsset()
    {
        if (m_assets != null)
            m_assets.Clear();
    }
}
