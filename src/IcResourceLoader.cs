/*
 * Loads one asset bundle per instance and, for resource loads, one asset from it, while recording
 * request, start and end times. Load starts an asynchronous fetch of a file under the AssetBundles
 * folder, either through WWW or, when the shared switch is on, through a background thread.
 * OnUpdate must then be polled to carry the work from bytes to bundle to asset. The work ends by
 * setting m_succeed or m_failed, and once either flag is set OnUpdate does nothing. LoadSync does
 * the same work in one call from the manager's base path, and the bundle stays in m_bundleCache
 * until UnloadAssetBundle.
 */
#define ProfileGame

using System.IO;
using System.Threading;
using UnityEngine;

public class IcResourceLoader
{
    public long Id { get; set; }
    /// <summary>
    /// Terminal flags: once either is set, OnUpdate returns at once and the manager moves the
    /// loader out of its loading list.
    /// </summary>
    private bool m_failed;
    private bool m_succeed;
	private string m_relativePath;

    private System.Uri m_fileUri;
    private string m_assetName;

    private WWW m_www;
    private bool m_bLevelLoader;

    /// <summary>
    /// Shared by every instance and set to false here, so Load and OnUpdate take the WWW path; when
    /// true, a background thread fetches the bytes and the bundle is built with
    /// LoadFromMemoryAsync.
    /// </summary>
    private static bool g_bUseThreadToDownload = false;
    /// <summary>
    /// Set by the background thread after its attempt, even when the attempt threw; m_loadedBytes
    /// holds the bytes until LoopLoadBytes hands them on.
    /// </summary>
    private bool m_bBytesLoaded;
    private byte[] m_loadedBytes;
    private AssetBundleCreateRequest m_asyncCreateRequest;
    private AssetBundleRequest m_asyncRequest;
    private AssetBundle m_bundleCache;
	private UnityEngine.Object m_loadedResource;

    /// <summary>
    /// m_requestTime is game time and is refreshed by the manager when a loader is reused; the
    /// start and end times use real time since startup, so their difference is the wall-clock load
    /// duration.
    /// </summary>
    public float m_requestTime;
    public float m_loadStartTime;
    public float m_loadEndTime;
    
    public IcResourceLoader()
    {
    }

    /// <summary>
    /// Starts an asynchronous load and returns false only for an empty path or a URI that could not
    /// be built. True means the request is in flight, and OnUpdate must be called until IsFailed or
    /// IsSucceed.
    /// </summary>
    public bool Load(string relativePath, bool bLevelLoader)
    {
        if (string.IsNullOrEmpty(relativePath))
        {
            return false;
        }
        
        m_bLevelLoader = bLevelLoader;
        m_loadStartTime = Time.realtimeSinceStartup;
        m_requestTime = Time.time;
        m_relativePath = relativePath;
        m_fileUri = GetFileUri(m_relativePath);
        // The asset name is the last path segment, e.g. "ui/panels/main" gives "main"; the bundle
        // must contain an asset of that name.
        m_assetName = GetAssetName(m_relativePath);
        if (m_fileUri == null)
        {
            IcLog.LogWarning(string.Format("Load {0} failed.", relativePath));
            return false;
        }
        if (g_bUseThreadToDownload)
		{
			Thread thread = new Thread(LoadFile);
			thread.Start ();
		}
		else
		{
			m_www = new WWW(m_fileUri.ToString());
		}
        return true;
    }
    
    /// <summary>
    /// Reads the whole file at fullPath into memory and builds a bundle from the bytes; any
    /// exception, such as a missing file, is swallowed and null is returned.
    /// </summary>
    public AssetBundle LadABSync(string fullPath)
    {
        AssetBundle assetbundle = null;

        try
        {
            FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read);

            long iBufferSize = fs.Length;
            byte[] buffer = new byte[iBufferSize];
            fs.Read(buffer, 0, (int)iBufferSize);
            fs.Close();

            assetbundle = AssetBundle.LoadFromMemory(buffer);

            fs.Dispose();
       }
        catch (System.Exception ex)
        {
            ex.GetType();
        }

        return assetbundle;
    }

	/// <summary>
	/// Loads a bundle and one asset on the calling thread. The bundle is read from the manager's
	/// base path plus relativePath and stays in m_bundleCache. The asset is looked up by the
	/// assetName argument, while m_assetName derived from the path is only logged. A non-null
	/// result marks the loader succeeded; a null one leaves both flags unset.
	/// </summary>
	public UnityEngine.Object LoadSync (string relativePath, string assetName, System.Type type)
    {
		if (string.IsNullOrEmpty (relativePath)) {
			return null;
		}
		
        m_loadStartTime = Time.realtimeSinceStartup;
        m_requestTime = Time.time;
        m_relativePath = relativePath;
        string pathURL = CGameWorld.GetResourceManager().m_BaseDownloadingURL + relativePath;

        m_assetName = GetAssetName(m_relativePath);
        IcLog.Log(string.Format("Start LoadSync path={2}, \n assetName={0}, type={1}",
            m_assetName, type, pathURL));
        m_bundleCache = LadABSync(pathURL);
		UnityEngine.Object o = null;
        if (m_bundleCache != null)
		{
            o = m_bundleCache.LoadAsset(assetName, type);
			SetLoadedResource(o);
		}

		return o;
    }

    /// <summary>
    /// Advances the load one stage per call. The order matters: bytes become a create request, a
    /// finished create request becomes a bundle, and only then is an asset loaded. An exception is
    /// logged without setting m_failed, so the next call tries the same stage again.
    /// </summary>
    public void OnUpdate()
    {
        if (m_failed || m_succeed)
        {
            return;
        }
        try
        {
            if (g_bUseThreadToDownload)
            {
                LoopLoadBytes();
                LoopAssetBundleCreateAsyncRequest();
            }
            else
            {
                LoopWWW();
            }
			
			LoopAssetBundleAsyncRequest();
        }
        catch (System.Exception ex)
        {
            IcLog.LogWarning(string.Format("catch exception in loading {0}.", m_relativePath));
            IcLog.LogException(ex);
        }
        
    }
    
    // load file in background thread
    void LoadFile()
    {
        // Uses a 3000 ms timeout and a single Read of ContentLength bytes; a short read only logs
        // a warning, so the buffer may be partly filled.
        try
        {
            System.Net.WebRequest wr = System.Net.WebRequest.Create(m_fileUri);
            wr.Timeout = 3000;
            System.Net.WebResponse wp = wr.GetResponse();
            int iContentLength = (int)wp.ContentLength;
            m_loadedBytes = new byte[iContentLength];

            System.IO.Stream stream = wp.GetResponseStream();
            //length signed int, maybe loaded not complete without exception here.
            int iLen = stream.Read(m_loadedBytes, 0, iContentLength);
            if (iLen != iContentLength)
            {
                IcLog.LogWarning(string.Format("loaded lenth inconsistent when load file {0}.", m_relativePath));
            }
        }
        catch (System.Exception ex)
        {
            IcLog.LogError(string.Format("{0}, file={1}.", ex, m_relativePath));
        }
        // Placed after the try/catch so it is raised even when the request threw; in that case
        // m_loadedBytes may be null or partly filled.
        m_bBytesLoaded = true;
    }

    /// <summary>
    /// Runs once per download: clearing m_loadedBytes after starting the async create keeps later
    /// calls from starting a second request.
    /// </summary>
    private void LoopLoadBytes()
    {
        if (!m_failed && m_bBytesLoaded && m_loadedBytes != null)
        {
            m_asyncCreateRequest = AssetBundle.LoadFromMemoryAsync(m_loadedBytes);
            m_loadedBytes = null;
        }
    }

    /// <summary>
    /// When the create request finishes, a missing bundle fails the loader and otherwise the asset
    /// is loaded; the request is dropped either way, so it is handled only once.
    /// </summary>
    private void LoopAssetBundleCreateAsyncRequest()
    {
        if (m_failed)
        {
            return;
        }
        if (m_asyncCreateRequest == null)
        {
            return;
        }
        if (m_asyncCreateRequest.isDone)
        {
            m_bundleCache = m_asyncCreateRequest.assetBundle;
            if (!m_bundleCache)
            {
                IcLog.LogWarning(string.Format("assetbundle of asyncCreateRequest is null. when load {0}.", m_relativePath));
                m_failed = true;
            }
            else
            {
                StartLoadAssetBundle();
            }

            m_asyncCreateRequest = null;
        }
    }
    
    /// <summary>
    /// Finishing here marks the loader succeeded. If the asset is not in the bundle, a warning
    /// is logged and the loader is marked failed.
    /// </summary>
    private void StartLoadAssetBundle()
    {
        // With bAsync false the asset is loaded synchronously and tried a second time if the first
        // attempt returns null. The result is stored even if it is still null, which still counts
        // as success.
        if (m_bundleCache != null && m_bundleCache.Contains(m_assetName))
        {
            //异步方式，IOS真机会报错 
            bool bAsync = false;
            if (bAsync)
            {
                m_asyncRequest = m_bundleCache.LoadAssetAsync(m_assetName);
                if (m_asyncRequest != null)
                {
                }
            }
            else
            {
                UnityEngine.Object o = m_bundleCache.LoadAsset(m_assetName);
                if (o == null)
                {
                    o = m_bundleCache.LoadAsset(m_assetName);
                }
				SetLoadedResource(o);
            }
        }
        else
        {
            IcLog.LogWarning(string.Format("resource {0} not found in {1}.", m_assetName, m_relativePath));
            m_failed = true;
        }
    }

    /// <summary>
    /// WWW stage of OnUpdate. Resource loaders go on to extract their asset, while level loaders
    /// succeed as soon as the bundle exists, keeping it in m_bundleCache without loading any asset.
    /// </summary>
    private void LoopWWW()
    {
        if (m_failed)
		{
            return;
        }
        if (m_www != null)
		{
			if (m_www.isDone)
			{
                m_bundleCache = m_www.assetBundle;
				if (!m_bundleCache)
                {
					IcLog.LogWarning(string.Format("WWW.assetBundle is null. ({0})", m_relativePath));
                    m_failed = true;
                }
				else if (!m_bLevelLoader)
				{
                    StartLoadAssetBundle();
                }
				else
				{
                    m_succeed = true;
                    m_loadEndTime = Time.realtimeSinceStartup;
                }
            }
        }
    }

    /// <summary>
    /// Finishes the loader from an async asset request; m_asyncRequest is set only by the
    /// asynchronous branch of StartLoadAssetBundle.
    /// </summary>
    private void LoopAssetBundleAsyncRequest()
    {
		if (m_failed)
		{
			return;
		}
        if (m_asyncRequest != null)
		{
			if (m_asyncRequest.isDone)
			{
				SetLoadedResource(m_asyncRequest.asset);
			}
		}
	}

    private void Clear()
    {
    }
    
    /// <summary>
    /// Builds an absolute URI under the data folder, e.g. "ui/main" gives dataPath +
    /// "/AssetBundles/ui/main"; on iOS the AssetBundles folder sits beside dataPath instead. A
    /// malformed path is logged and null is returned, which makes Load return false.
    /// </summary>
    private System.Uri GetFileUri(string relativePath)
    {
        System.Uri uri = null;
        try
        {
            string filePath = string.Format("{0}/AssetBundles/{1}", Application.dataPath, relativePath);
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                filePath = string.Format("{0}/../AssetBundles/{1}", Application.dataPath, relativePath);
            }
            uri = new System.Uri(filePath);
        }
        catch (System.Exception ex)
        {
            IcLog.LogException(ex);
        }
		return uri;
    }
    
    /// <summary>
    /// Same as the public overload, with the extension fixed to ".unity3d".
    /// </summary>
    private System.Uri GetTemporaryUri(string relativePath)
    {
        System.Uri uri = null;
        try
        {
            string filePath = string.Format("{0}/{1}{2}", Application.temporaryCachePath, relativePath, ".unity3d");
            uri = new System.Uri(filePath);
        }
        catch (System.Exception ex)
        {
            IcLog.LogException(ex);
        }
        return uri;
    }
    
    /// <summary>
    /// Returns the text after the last '/', or the whole path when there is none.
    /// </summary>
    private string GetAssetName(string relativePath)
    {
        string assetName = relativePath;        
        int pos = assetName.LastIndexOf("/");
        if (pos != -1)
        {
            assetName = assetName.Substring(pos + 1);
        }
        return assetName;
    }


	public string GetResourcePath()
	{
		return m_relativePath;
	}


	public UnityEngine.Object GetLoadedResource()
	{
		return m_loadedResource;
	}


	public bool IsFailed()
	{
		return m_failed;
	}


	public bool IsSucceed()
	{
		return m_succeed;
	}
    
    public bool IsLevelLoader()
    {
        return m_bLevelLoader;
    }

    /// <summary>
    /// Shared completion point for the sync and async paths: it sets the resource, the success flag
    /// and the end time, so a null asset still counts as success.
    /// </summary>
    public void SetLoadedResource(UnityEngine.Object asset)
    {
        m_loadedResource = asset;
        m_succeed = true;
        m_loadEndTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Unity's implicit bool treats a destroyed bundle as false. Passing false unloads the bundle
    /// file but keeps assets already loaded from it alive.
    /// </summary>
    public void UnloadAssetBundle(bool unloadAllLoadedObjects)
    {
        if (m_bundleCache)
        {
            m_bundleCache.Unload(unloadAllLoadedObjects);
            m_bundleCache = null;
        }
    }
    
    public static string GetFullPath(string relativePath, string fileExt)
    {
        System.Uri uri = GetTemporaryUri(relativePath, fileExt);
        string realPath = string.Empty;

		if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            realPath = uri.ToString().Replace("file:///", string.Empty);
        }
        else
        {
            realPath = uri.ToString().Replace("file://", string.Empty);
        }
        return realPath;
    }

    /// <summary>
    /// Appends fileExt directly to relativePath under Application.temporaryCachePath, e.g. "a" and
    /// ".unity3d" give ".../a.unity3d"; errors are logged and null is returned.
    /// </summary>
    public static System.Uri GetTemporaryUri(string relativePath, string fileExt)
    {
        System.Uri uri = null;
        try
        {
            string filePath = string.Format("{0}/{1}{2}", Application.temporaryCachePath, relativePath, fileExt);
            uri = new System.Uri(filePath);
        }
        catch (System.Exception ex)
        {
            IcLog.LogException(ex);
        }
        return uri;
    }
}
