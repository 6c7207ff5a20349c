using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads assets and scenes out of asset bundles through the game world's IcResourceManager, one
/// frame after the request, and unloads them by bundle path.
/// </summary>
public class IcAssetBundleManager : MonoBehaviour
{
    public delegate void OnLoaded(UnityEngine.Object asset, string path);
    public delegate void OnPreloadedCallback(string path);

    private Dictionary<string, long> m_loadIds = new Dictionary<string, long>();

    /// <summary>
    /// The bundles are read from the platform folder that IcResourceManager sets up.
    /// </summary>
    public IEnumerator Init()
    {
        IcLog.Log("assetbundle base = " + CGameWorld.GetResourceManager().m_BaseDownloadingURL);
        yield break;
    }

    public IEnumerator LoadAssetAsync(string path, int ver, string name, System.Type type, OnLoaded callback, bool bHighPriority = false)
    {
        yield return null;

        long loadId;
        UnityEngine.Object asset = CGameWorld.GetResourceManager().LoadSync(path, name, type, out loadId);
        if (asset != null)
            m_loadIds[path] = loadId;
        if (callback != null)
            callback(asset, path);
    }

    public IEnumerator Preload(string path, int ver, OnPreloadedCallback callback)
    {
        string dir, name;
        CUtil.SplitPath(path, out dir, out name);
        yield return StartCoroutine(LoadAssetAsync(path, ver, name, typeof(UnityEngine.Object), null));
        if (callback != null)
            callback(path);
    }

    public IEnumerator LoadLevel(string path, int ver, string name, bool bAdditive)
    {
        m_loadIds[path] = CGameWorld.GetResourceManager().LoadLevelAsync(path);
        yield return null;
        SceneManager.LoadScene(name, bAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    public void UnloadAssetBundle(string path, bool bUnloadAll = false)
    {
        long loadId;
        if (path != null && m_loadIds.TryGetValue(path, out loadId))
        {
            m_loadIds.Remove(path);
            CGameWorld.GetResourceManager().RemoveLoadedResource(loadId);
        }
    }
}
