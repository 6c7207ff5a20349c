/*
 * Preloads asset bundles ahead of use and releases them later: the main city scene, the roles a
 * map lists, fixed player roles with the loading UI, and Lua requests. Each group keeps its own
 * list of bundle paths. Three shared lists track each bundle's state: m_paths for loads started,
 * m_preloaded for loads finished, and m_tobeUnload for bundles released before they finished.
 * Unload either releases a bundle at once or defers the release until OnPreloaded reports
 * completion. Every public method does nothing when IcConfig.PRELOAD_ASSETBUNDLE is off.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcPreload : MonoBehaviour
{
    private string m_preloadMainCity;
    private List<string> m_preloadRoleForCurrentMap = new List<string>();
    private List<string> m_preloadMainRole = new List<string>();
    private List<string> m_preloadByLua = new List<string>();

    /// <summary>
    /// A path stays here until UnloadInternal, which stops a second coroutine from starting for the
    /// same bundle.
    /// </summary>
    private List<string> m_paths = new List<string>();
    private List<string> m_preloaded = new List<string>();

    /// <summary>
    /// OnPreloaded checks this list so that a bundle whose release was requested is unloaded as
    /// soon as it arrives.
    /// </summary>
    private List<string> m_tobeUnload = new List<string>();

    public void OnSceneLoaded(CBaseMap map)
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return;

        if (map == null)
            return;

        if (map.IsMainCityMap())
        {
            UnloadMainCity();
        }
    }

    public int PreloadRoleForMap(CBaseMap map)
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return 0;

        if (map == null || map.toPreload == null || map.toPreload.Count < 1)
            return 0;

        for (int i = 0; i < map.toPreload.Count; i++)
        {
            string s = map.toPreload[i];

            string dir;
            string name;
            CUtil.SplitPath(s, out dir, out name);

            // Only bundle-backed prefabs return a path, so anything already loaded or loaded from
            // Resources is neither tracked nor unloaded here.
            string path = Preload(dir, name, "prefab", false);
            if (!string.IsNullOrEmpty(path))
                m_preloadRoleForCurrentMap.Add(path);
        }

        // The list grows across calls until UnloadRoleForMap clears it; compare with
        // GetPreloadedRoleForMap to measure progress.
        return m_preloadRoleForCurrentMap.Count;
    }

    public int GetPreloadedRoleForMap(CBaseMap map)
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return 0;

        int n = 0;
        for (int i = 0; i < m_preloadRoleForCurrentMap.Count; i++)
        {
            string path = m_preloadRoleForCurrentMap[i];
            // Counts only paths whose completion callback has run, so the result rises from 0
            // toward the PreloadRoleForMap count.
            if (IsPreloaded(path))
                n++;
        }

        return n;
    }

    public void UnloadRoleForMap(CBaseMap map)
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return;

        for (int i = 0; i < m_preloadRoleForCurrentMap.Count; i++)
        {
            string path = m_preloadRoleForCurrentMap[i];
            Unload(path);
        }

        // Deferred unloads stay in m_tobeUnload after this clear and are released later by
        // OnPreloaded.
        m_preloadRoleForCurrentMap.Clear();
    }

    public void PreloadMainRole()
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return;

        string path = PreloadRole(1001);
        if (!string.IsNullOrEmpty(path))
            m_preloadMainRole.Add(path);

        path = PreloadRole(1002);
        if (!string.IsNullOrEmpty(path))
            m_preloadMainRole.Add(path);

        path = PreloadRole(1003);
        if (!string.IsNullOrEmpty(path))
            m_preloadMainRole.Add(path);

        path = PreloadUI("loadingui");
        if (!string.IsNullOrEmpty(path))
            m_preloadMainRole.Add(path);

    }

    public void UnloadMainRole()
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return;

        Unload(m_preloadMainRole);
    }

    public void PreloadByLua(string dir, string name, string extension)
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return;

        string path = Preload(dir, name, extension, false);
        if (!string.IsNullOrEmpty(path))
        {
            IcLog.Log("PreloadByLua : " + path);
            m_preloadByLua.Add(path);
        }
    }

    public void UnloadPreloadByLua()
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return;

        Unload(m_preloadByLua);
    }

    public void PreloadMainCity()
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return;
        string pathAmaizngCity = "scenes/amazingcity/amazing_city";

		m_preloadMainCity = PreloadLevel(pathAmaizngCity);
    }

    public void UnloadMainCity()
    {
        if (!IcConfig.PRELOAD_ASSETBUNDLE)
            return;

        Unload(m_preloadMainCity);
        m_preloadMainCity = null;
    }

    string PreloadRole(int typeId)
    {
        string path = null;

        IcRoleInfo roleTP = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
        if (roleTP != null)
        {
            IcRoleShowData showData = roleTP.GetRoleShowData();
            if (showData != null && showData.model != null)
                path = Preload(showData.model.path, showData.model.modelName, "prefab", false);
        }

        return path;
    }

    string PreloadUI(string uiName)
    {
        // For example, loadingui gives the directory ui/window/loadingui/ and the prefab name
        // loadingui.
        string path = "ui/window/" + uiName + "/";
        return Preload(path, uiName, "prefab", false);
    }

    string PreloadLevel(string path)
    {
        string dir, name;
        CUtil.SplitPath(path, out dir, out name);
        return Preload(dir, name, "unity", true);
    }

    bool IsStartPreload(string path)
    {
        return m_paths.Contains(path);
    }

    void AddStartPreload(string path)
    {
        m_paths.Add(path);
    }

    void RemoveStartPreload(string path)
    {
        m_paths.Remove(path);
    }

    bool IsPreloaded(string assetPath)
    {
        return m_preloaded.Contains(assetPath);
    }

    void OnPreloaded(string assetPath)
    {
        // A load that finishes after its release was requested is unloaded immediately rather than
        // recorded.
        if (m_tobeUnload.Contains(assetPath))
        {
            UnloadInternal(assetPath);
        }
        else
        {
            m_preloaded.Add(assetPath); 
        }
    }

    void RemovePreloaded(string assetPath)
    {
        m_preloaded.Remove(assetPath);
    }

    string Preload(string dir, string name, string extension, bool bLevel)
    {
        string path = null;

        stResourcePath rp = CGameWorld.GetResources().GetResourcePath(dir, name, extension, bLevel);
        // An asset already in memory needs no preload, and a null path is returned for it.
        if (rp.asset != null)
        {
            IcLog.Log("Preload " + name + ", already loaded.");
        }
        else if (rp.bAssetbundle)
        {
            path = rp.path;
            if (!IsStartPreload(path))
            {
                AddStartPreload(path);
                StartCoroutine(CGameWorld.GetAssetBundleManager().Preload(path, rp.ver, OnPreloaded));
            }
            else
            { 
                // A repeat request for a bundle already started begins nothing new but cancels any
                // pending deferred unload, so the bundle is kept.
                m_tobeUnload.Remove(path);
            }
        }
        else
        {
            // Non-bundle assets are loaded synchronously and the result discarded; a null path
            // means nothing is tracked.
            UnityEngine.Resources.Load(rp.path);
        }

        return path;
    }

    void Unload(List<string> list)
    {
        if (list == null || list.Count < 1)
            return;

        for (int i = 0; i < list.Count; i++)
        {
            string path = list[i];
            Unload(path);
        }

        list.Clear();
    }

    void Unload(string path)
    {
        if (string.IsNullOrEmpty(path))
            return;

        if (!IsStartPreload(path))
            return;

        if (IsPreloaded(path))
        {
            UnloadInternal(path);
        } 
        else
        {
            // The load is still running, so the release waits for OnPreloaded; the check keeps the
            // path listed only once.
            if (!m_tobeUnload.Contains(path))
                m_tobeUnload.Add(path);
            return;
        }
    }

    void UnloadInternal(string path)
    {
        // Removing the path from all three state lists returns it to the not-started state, so a
        // later Preload starts a fresh load.
        CGameWorld.GetAssetBundleManager().UnloadAssetBundle(path, true);
        m_tobeUnload.Remove(path);
        RemoveStartPreload(path);
        RemovePreloaded(path);
    }
}
