using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the asset and scene loaders: the asset's folder, name, extension and type, the callback
/// for the loaded asset, and the bundle to unload with the loader.
/// </summary>
public class IcLoader : MonoBehaviour
{
    public delegate void LoadedCallback(UnityEngine.Object asset);

    public bool loadLowPriority = false;
    public bool m_bTestRole = false;

    protected string m_dir = string.Empty;
    protected string m_name = string.Empty;
    protected string m_extension = string.Empty;
    protected System.Type m_type = typeof(UnityEngine.Object);
    protected string m_path = null;
    protected LoadedCallback m_loadedCallback = null;

    private AssetBundle m_sceneBundle = null;

    /// <summary>
    /// Takes a folder and a name with the extension, or a whole path with the extension given
    /// alone (then the name is left out: SetAssetPath("a/b.prefab", "prefab")).
    /// </summary>
    public void SetAssetPath(string path, string name = null, string extension = null, System.Type type = null)
    {
        if (extension == null && name != null)
        {
            extension = name;
            name = null;
        }

        if (name == null)
        {
            string pathExtension;
            CUtil.SplitPath(path, out m_dir, out m_name, out pathExtension);
            if (extension == null)
                extension = pathExtension;
        }
        else
        {
            m_dir = path ?? string.Empty;
            m_name = name;
        }
        m_extension = extension ?? string.Empty;
        m_type = type ?? typeof(UnityEngine.Object);
    }

    public void SetAssetPath(string path, System.Type type)
    {
        SetAssetPath(path, null, null, type);
    }

    public void SetLoadedCallback(LoadedCallback callback)
    {
        m_loadedCallback = callback;
    }

    public void StartLoad()
    {
        DoStartLoad();
    }

    public virtual void DoStartLoad()
    {
    }

    protected void OnAssetLoaded(UnityEngine.Object asset)
    {
        if (m_loadedCallback != null)
            m_loadedCallback(asset);
    }

    public void UnloadAssetBundle(bool bUnloadAll)
    {
        if (m_sceneBundle != null)
        {
            m_sceneBundle.Unload(bUnloadAll);
            m_sceneBundle = null;
        }
        if (!string.IsNullOrEmpty(m_path) && CGameWorld.GetAssetBundleManager() != null)
            CGameWorld.GetAssetBundleManager().UnloadAssetBundle(m_path, bUnloadAll);
        m_path = null;
    }

    /// <summary>
    /// Opens the scene bundle of a downloaded file and loads its scene.
    /// </summary>
    protected void LoadAssetbundleSceneDirectly(string fullPath, string sceneName, bool bAdditive)
    {
        m_sceneBundle = new IcResourceLoader().LadABSync(fullPath);
        if (m_sceneBundle == null)
            IcLog.LogWarning("scene bundle not loaded: " + fullPath);
        SceneManager.LoadScene(Path.GetFileNameWithoutExtension(sceneName), bAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }
}
