using UnityEngine;

/// <summary>
/// Loads a UI prefab in the background and hands it to the callbacks added before.
/// </summary>
public class IcAsyncAssetUI : MonoBehaviour
{
    public delegate void OnCallBack(UnityEngine.Object asset);

    private OnCallBack m_callBack = null;

    public void AddCallBack(OnCallBack callBack)
    {
        m_callBack += callBack;
    }

    public void AsyncLoadUIAsset(GameObject parent, string path, string extension = "prefab")
    {
        GameObject host = parent != null ? parent : gameObject;
        IcLoaderAsset loader = host.AddComponent<IcLoaderAsset>();
        loader.loadLowPriority = true;
        loader.SetAssetPath(path, extension);
        loader.SetLoadedCallback(Loaded);
        loader.StartLoad();
    }

    private void Loaded(UnityEngine.Object asset)
    {
        if (m_callBack != null)
            m_callBack(asset);
    }
}
