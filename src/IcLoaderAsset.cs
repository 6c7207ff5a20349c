using System.Collections;
using UnityEngine;

/// <summary>
/// Loads one asset on the object it sits on, a frame (two at low priority) after StartLoad: an
/// asset already loaded is handed on as it is, a bundled one comes through the bundle manager,
/// any other from Resources. A missing asset is handed on as null.
/// </summary>
public class IcLoaderAsset : IcLoader
{
    public override void DoStartLoad()
    {
        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        yield return null;
        if (loadLowPriority)
            yield return null;

        stResourcePath rp = CGameWorld.GetResources().GetResourcePath(m_dir, m_name, m_extension, false);
        if (rp.asset != null)
        {
            OnAssetLoaded(rp.asset);
        }
        else if (rp.bAssetbundle)
        {
            m_path = rp.path;
            yield return StartCoroutine(CGameWorld.GetAssetBundleManager().LoadAssetAsync(rp.path, rp.ver, m_name, m_type, BundleLoaded, !loadLowPriority));
        }
        else
        {
            UnityEngine.Object asset = Resources.Load(rp.path, m_type);
            if (asset != null && CGameWorld.GetAssetManager() != null)
                CGameWorld.GetAssetManager().AddAsset(rp.path, asset);
            OnAssetLoaded(asset);
        }
    }

    private void BundleLoaded(UnityEngine.Object asset, string path)
    {
        OnAssetLoaded(asset);
    }
}
