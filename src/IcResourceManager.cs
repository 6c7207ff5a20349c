/*
 * Keeps track of asset bundle loaders by numeric id and answers lookups of their results. A new
 * request first looks for a loader with the same relative path and reuses its id; otherwise it
 * creates a loader with the next id. Loaders in flight sit in m_loadingList, and LoopLoading polls
 * them and moves each finished one, failed or succeeded, into the resource or level dictionary,
 * where GetResource reads it. Removals and the unloading of unused assets are queued and applied
 * later by the LoopToBeRemove and LoopUnloadUnusedAssets passes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class IcResourceManager
{
    /// <summary>
    /// Base folder for synchronous loads, ending in a slash; IcResourceLoader.LoadSync appends the
    /// relative path to it.
    /// </summary>
    public string m_BaseDownloadingURL = string.Empty;

    /// <summary>
    /// Ids start at 1 and grow by one per new loader, so a handed-out id is never 0 or -1.
    /// </summary>
    private long m_loadId = 1;
    private Dictionary<long, IcResourceLoader> m_loadedResource = new Dictionary<long, IcResourceLoader>();  //all loaded, resource indexed by id
    private Dictionary<long, IcResourceLoader> m_loadedLevel = new Dictionary<long, IcResourceLoader>();  //all loaded, level indexed by id
    private List<IcResourceLoader> m_loadingList = new List<IcResourceLoader>();  //all send for loading.
    /// <summary>
    /// Ids queued by RemoveLoadedResource and applied in a batch by LoopToBeRemove.
    /// </summary>
    private List<long> m_tobeRemove = new List<long>();

    /// <summary>
    /// Time at which a deferred Resources.UnloadUnusedAssets becomes due; float.MaxValue means none
    /// is pending.
    /// </summary>
    private float m_unloadUnusedAssetsTime = float.MaxValue;
    private IcRegulator m_unloadUnusedAssetsRegulator;
    private bool m_collectGC;

    private const string kAssetBundlesPath = "/AssetBundles/";

    /// <summary>
    /// Derives the base path from the running platform, e.g. an Android player gets a path ending
    /// in "AssetBundles/Android/" beside the data folder.
    /// </summary>
    public IcResourceManager()
    {
        m_unloadUnusedAssetsRegulator = new IcRegulator(60.0f);

        string platform = GetPlatformFolderForAssetBundles(Application.platform);
        m_BaseDownloadingURL = GetFullPath(platform);
    }

    /// <summary>
    /// Returns the asset only once its loader has reached m_loadedResource. An unknown id, a
    /// removed id or a loader still in m_loadingList all give null with bFailed false, so callers
    /// must poll. Level loaders are not searched.
    /// </summary>
    public UnityEngine.Object GetResource(long loaderId, out bool bFailed)
    {
        UnityEngine.Object o = null;
        bFailed = false;
        IcResourceLoader loader = null;
        m_loadedResource.TryGetValue(loaderId, out loader);
        if (loader != null)
		{
			if (loader.IsFailed())
			{
				bFailed = true;
            }
            else
			{
				o = loader.GetLoadedResource();
			}
		}
		return o;
    }

	/// <summary>
	/// Removal is deferred to LoopToBeRemove; ids that are absent, or that belong to level loaders,
	/// are ignored there.
	/// </summary>
	public void RemoveLoadedResource(long loaderId)
	{
		m_tobeRemove.Add(loaderId);
	}

    /// <summary>
    /// Forgets every resource loader at once and schedules an unload of assets that are no longer
    /// referenced.
    /// </summary>
    public void ClearLoadedResource()
    {
        m_loadedResource.Clear();
        UnloadUnusedAssets();
    }

	/// <summary>
	/// Post-increment: the first call returns 1 and the next returns 2.
	/// </summary>
	long CreateId()
	{
		return m_loadId++;
	}


	/// <summary>
	/// Reuses a loader with the same path when one exists, returning its current asset (null while
	/// still loading) and its id. Otherwise it loads on the spot. A success goes into
	/// m_loadingList, so the next LoopLoading pass files it under m_loadedResource and unloads its
	/// bundle. A failure unloads the bundle at once and leaves the returned id unknown to
	/// GetResource.
	/// </summary>
	public UnityEngine.Object LoadSync (string relativePath, string assetName, System.Type type, out long loadId)
    {
        loadId = -1;
		UnityEngine.Object o = null;

		IcResourceLoader loader = Getloader(relativePath, false);

		if(loader != null)
		{
            loader.m_requestTime = Time.time;
            o = loader.GetLoadedResource();
            loadId = loader.Id;
        }
		else
		{
			loader = new IcResourceLoader();
            loader.Id = CreateId();
            loadId = loader.Id;
			o = loader.LoadSync(relativePath, assetName,type);
			if(o != null)
			{
                m_loadingList.Add(loader);
            }
            else
            {
                loader.UnloadAssetBundle(false);
            }
        }

		return o;
    }

    /// <summary>
    /// Returns the id of an existing level loader with this path, or of a new one. If Load refuses
    /// the path, the new id is still returned but no loader holds it, so GetResource on that id
    /// gives null without failure.
    /// </summary>
    public long LoadLevelAsync(string relativePath)
    {
        long loadId = -1;

        IcResourceLoader loader = Getloader(relativePath, true);

        if (loader == null)
        {
            loader = new IcResourceLoader();
            loadId = CreateId();
            loader.Id = loadId;
            if (loader.Load(relativePath, true))
            {
                m_loadingList.Add(loader);
            }
            else
            {
                IcLog.LogWarning(string.Format("load resource {0} failed.", relativePath));
            }
        }
        else
        {
            loader.m_requestTime = Time.time;
            loadId = loader.Id;
        }

        return loadId;
    }

    public void Update()
    {
    }

    /// <summary>
    /// Walks the list backwards so RemoveAt does not shift entries not yet visited. Finished
    /// loaders, failed or succeeded, move to their dictionary. Resource loaders drop their bundle
    /// with false so loaded assets survive, while level loaders keep theirs.
    /// </summary>
    private void LoopLoading()
    {
		if (m_loadingList != null && m_loadingList.Count > 0)
		{
			for (int i = m_loadingList.Count - 1; i >= 0; i--)
			{
                IcResourceLoader loader = m_loadingList[i];
                if (loader != null)
				{
					loader.OnUpdate();
                    if (loader.IsFailed() || loader.IsSucceed())
                    {
                        if (!loader.IsLevelLoader())
						{
                            AddLoadDone(loader, m_loadedResource);
                            loader.UnloadAssetBundle(false);
                            m_loadingList.RemoveAt(i);
                        }
						else
						{
                            AddLoadDone(loader, m_loadedLevel);
                            m_loadingList.RemoveAt(i);
                        }
                    }
                }
				else
				{
                    m_loadingList.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Removes ids from m_loadedResource only, then empties the queue so each id is handled once.
    /// </summary>
    private void LoopToBeRemove()
    {
        for (int i = 0; i < m_tobeRemove.Count; i++)
        {
			long loaderId = m_tobeRemove[i];
			m_loadedResource.Remove(loaderId);
        }
        m_tobeRemove.Clear();
    }

    /// <summary>
    /// Defers the unload by half a second. Each call moves the deadline and replaces the GC flag,
    /// e.g. calls at Time.time 10 and 10.3 give a single unload once time passes 10.8.
    /// </summary>
    public void UnloadUnusedAssets(bool collectGC=false)
    {
        m_unloadUnusedAssetsTime = Time.time + 0.5f;
        m_collectGC = collectGC;
    }

    // clear memory completly, do not use often.
    public void UnloadUnusedAssetsImmediate(bool collectGC = false)
    {
        // Runs the unload, and the GC if requested, at once, each between IcProfiler start and end
        // calls.
        IcProfiler.StartFastProfile(eFastProfileType.UnloadUnusedAssets);
        Resources.UnloadUnusedAssets();
        IcProfiler.EndFastProfile(eFastProfileType.UnloadUnusedAssets);
        if (collectGC)
        {
            IcProfiler.StartFastProfile(eFastProfileType.GC_Collect);
            System.GC.Collect();
            IcProfiler.EndFastProfile(eFastProfileType.GC_Collect);
        }
    }

    /// <summary>
    /// Fires once the deadline passes. In the Windows and macOS editors the unload is skipped and
    /// the deadline is not reset, so each later call only repeats the GC check, with m_collectGC
    /// already false.
    /// </summary>
    private void LoopUnloadUnusedAssets()
    {
        if (m_unloadUnusedAssetsTime < Time.time)
        {
            if (Application.platform != RuntimePlatform.OSXEditor &&
                Application.platform != RuntimePlatform.WindowsEditor)
            {
                m_unloadUnusedAssetsTime = float.MaxValue;
                Resources.UnloadUnusedAssets();
            }

            if (m_collectGC)
            {
                System.GC.Collect();
            }
            m_collectGC = false;
        }        
    }

    /// <summary>
    /// Unloads whenever the regulator, built with 60.0f, reports ready, independent of the deadline
    /// kept by UnloadUnusedAssets.
    /// </summary>
    private void LoopUnloadUnusedAssetsNew()
    {
        if (m_unloadUnusedAssetsRegulator != null && m_unloadUnusedAssetsRegulator.IsReady())
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Matches by exact relative path, first in the finished dictionary of the requested kind and
    /// then in m_loadingList. That list holds both kinds, so an in-flight loader of the other kind
    /// can match. The first match wins.
    /// </summary>
    private IcResourceLoader Getloader(string relativePath, bool bLevelLoader)
    {
        IcResourceLoader loader = null;

        Dictionary<long, IcResourceLoader> loaders = m_loadedResource;
        if (bLevelLoader)
        {
            loaders = m_loadedLevel;
        }
        if (loaders != null && loaders.Count > 0)
        {
            foreach (IcResourceLoader r in loaders.Values)
            {
                if (r != null && r.GetResourcePath() == relativePath)
                {
                    loader = r;
                    break;
                }
            }
        }

        if (loader == null)
		{
            if (m_loadingList != null && m_loadingList.Count > 0)
            {
                for (int i = 0; i < m_loadingList.Count; i++)
                {
					IcResourceLoader r = m_loadingList[i];
					if (r != null && r.GetResourcePath() == relativePath)
                    {
						loader = r;
                        break;
                    }
                }
            }
        }

        return loader;
    }


    /// <summary>
    /// Keeps the first loader filed under an id; a repeated id only logs a warning.
    /// </summary>
    private void AddLoadDone(IcResourceLoader loader, Dictionary<long, IcResourceLoader> loaded)
    {
        if (loader == null || loaded == null)
        {
            return;
        }
		if (!loaded.ContainsKey(loader.Id))
		{
            loaded.Add(loader.Id, loader);
        }
        else
		{
            IcLog.LogWarning(string.Format("loadId {0} duplicate.", loader.Id));
        }
    }

    /// <summary>
    /// Cuts the last six characters of dataPath, which turns a path ending in "Assets" into its
    /// parent with a trailing slash, e.g. "/proj/Assets" becomes "/proj/AssetBundles/iOS/".
    /// </summary>
    private string GetDirUri(string platform)
    {
        string path = string.Empty;
        try
        {
            string filePath = UnityEngine.Application.dataPath;
            int iPos = filePath.Length - 6;
            filePath = filePath.Remove(iPos);

            path = filePath + "AssetBundles/" + platform + "/";
        }
        catch (System.Exception ex)
        {
            IcLog.LogException(ex);
        }
        return path;
    }

	/// <summary>
	/// Converts the base URI to a plain path in the same way as IcResourceLoader.GetFullPath, and
	/// returns an empty string when the URI could not be built.
	/// </summary>
	private static string GetFullPath(string platform)
	{
        System.Uri uri = GetFileUri(platform);
        string realPath = string.Empty;
        if (uri != null)
		{
			if(Application.platform == RuntimePlatform.WindowsEditor)
			{
				realPath = uri.ToString().Replace("file:///", string.Empty);
			}
			else
			{
				realPath = uri.ToString().Replace("file://", string.Empty);
			}
        }
        return realPath;
    }

    /// <summary>
    /// Uses the parent folder of dataPath, e.g. "/game/Game_Data" gives
    /// "/game/AssetBundles/Windows/". A null platform concatenates as empty, giving
    /// ".../AssetBundles//".
    /// </summary>
    private static System.Uri GetFileUri(string platform)
    {
        System.Uri uri = null;
        try
        {
            string filePath = UnityEngine.Application.dataPath;

            int iPos = filePath.LastIndexOf('/'); 
            if (iPos != -1)
            {
                filePath = filePath.Remove(iPos);
            }
            string dir = filePath + kAssetBundlesPath + platform + "/";
            uri = new System.Uri(dir);
        }
        catch (System.Exception ex)
        {
            IcLog.LogException(ex);
        }
        return uri;
    }
    
    /// <summary>
    /// Any platform not listed, including the editors, yields null.
    /// </summary>
    private static string GetPlatformFolderForAssetBundles(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                return "WebPlayer";
            case RuntimePlatform.WindowsPlayer:
                return "Windows";
            case RuntimePlatform.OSXPlayer:
                return "OSX";
            default:
                return null;
        }
    }
}
