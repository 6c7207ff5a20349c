using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Where a resource is found: a Resources path, or an asset bundle path with its resource
/// version, or the asset itself when it is already loaded.
/// </summary>
public struct stResourcePath
{
    public string path;
    public int ver;
    public bool bAssetbundle;
    public UnityEngine.Object asset;
}

/// <summary>
/// The game world's access to its resources. Text tables, json, lua and binary files are read
/// from a downloaded update first (MyTxtResources, under the persistent data path), else from the
/// Resources folder; assets come from Resources, or from asset bundles when m_bLoadAssetBundle is
/// set. The resource version already downloaded and the one being downloaded are kept in the
/// player preferences so that an update can go on where it stopped.
/// </summary>
public class IcResources : MonoBehaviour
{
    private const string KEY_DOWNLOADED_VERSION = "ResourceVer";
    private const string KEY_DOWNLOADING_VERSION = "ResourceDownloadingVer";
    private const string KEY_DOWNLOADED_COUNT = "ResourceDownloadedCount";

    public bool m_bLoadAssetBundle = false;
    public Light FightRoleLight;

    public int m_downloadingVersion = 0;
    public int m_downloadedCount = 0;

    private int m_downloadedVersion = 0;
    private int m_runningVersion = 0;

    public bool IsLoadAssetBundle()
    {
        return m_bLoadAssetBundle;
    }

    public IEnumerator InitResourcePath()
    {
        m_downloadedVersion = PlayerPrefs.GetInt(KEY_DOWNLOADED_VERSION, 0);
        m_downloadingVersion = PlayerPrefs.GetInt(KEY_DOWNLOADING_VERSION, 0);
        m_downloadedCount = PlayerPrefs.GetInt(KEY_DOWNLOADED_COUNT, 0);
        yield return StartCoroutine(ConstructResourcePathMap());
    }

    /// <summary>
    /// The downloaded version becomes the running one (called again after an update).
    /// </summary>
    public IEnumerator ConstructResourcePathMap()
    {
        m_downloadedVersion = PlayerPrefs.GetInt(KEY_DOWNLOADED_VERSION, m_downloadedVersion);
        m_runningVersion = m_downloadedVersion;
        yield break;
    }

    /// <summary>
    /// Reads the text lists of the downloaded update (texts, pictures, actors).
    /// </summary>
    public IEnumerator LoadNormalTxt()
    {
        MyTxtResources.LoadAllTmpFileNew(false);
        MyTxtResources.LoadAllTmpPicNew(false);
        MyTxtResources.LoadActorsTmpFileNew(false);
        yield break;
    }

    public IEnumerator PreloadAfterGameWorldInit()
    {
        CGameWorld.GetPreload().PreloadMainRole();
        yield break;
    }

    public void UpdateAssetbundleVerInfo(int downloadedVersion, int downloadingVersion, int downloadedCount)
    {
        m_downloadedVersion = downloadedVersion;
        m_downloadingVersion = downloadingVersion;
        m_downloadedCount = downloadedCount;
        PlayerPrefs.SetInt(KEY_DOWNLOADED_VERSION, downloadedVersion);
        PlayerPrefs.SetInt(KEY_DOWNLOADING_VERSION, downloadingVersion);
        PlayerPrefs.SetInt(KEY_DOWNLOADED_COUNT, downloadedCount);
        PlayerPrefs.Save();
    }

    public int GetResourceVer()
    {
        return m_downloadedVersion;
    }

    public int GetRunningResourceVer()
    {
        return m_runningVersion;
    }

    public stResourcePath GetResourcePath(string dir, string name, string extension, bool bLevel, string editorRoot = null)
    {
        stResourcePath rp = new stResourcePath();
        rp.ver = m_runningVersion;
        if (IsLoadAssetBundle())
        {
            rp.path = dir + name + "." + extension;
            rp.bAssetbundle = true;
        }
        else
        {
            rp.path = dir + name;
            rp.bAssetbundle = false;
            if (!bLevel && CGameWorld.GetAssetManager() != null)
                rp.asset = CGameWorld.GetAssetManager().GetAsset(rp.path);
        }
        return rp;
    }

    //-------------------------------------------------------------- files
    private static string LoadText(string path)
    {
        string content;
        if (MyTxtResources.GetTmpFileString(path, out content) && !string.IsNullOrEmpty(content))
            return content;

        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        return asset != null ? asset.text : null;
    }

    public IcCSVFile GetCSVFile(string path, bool bLogError = true)
    {
        string text = LoadText(path);
        if (text == null)
        {
            if (bLogError)
                IcLog.LogError("table not found: " + path);
            return null;
        }
        return new IcCSVFile(text);
    }

    public IcCSVFile GetCSVAsset(string text)
    {
        if (text == null)
            return null;
        return new IcCSVFile(text);
    }

    public string GetJsonFile(string path)
    {
        return LoadText(path);
    }

    public string GetLuaFile(string path)
    {
        return LoadText(path);
    }

    public byte[] GetBinaryFile(string path)
    {
        byte[] bytes = MyTxtResources.GetTmpFileByte(path, "bytes");
        if (bytes != null)
            return bytes;

        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        return asset != null ? asset.bytes : null;
    }

    public UnityEngine.Object GetPrefab(string path)
    {
        return Resources.Load(path);
    }

    public UIAtlas GetAtlas(string path)
    {
        GameObject go = Resources.Load(path, typeof(GameObject)) as GameObject;
        return go != null ? go.GetComponent<UIAtlas>() : null;
    }

    //-------------------------------------------------------------- persistent data
    public static string GetPersistentDataPath_FileStream()
    {
        return Application.persistentDataPath + "/";
    }

    public static string GetPersistentDataPath_WWW()
    {
        return "file://" + Application.persistentDataPath + "/";
    }

    public static string LoadTextFileSync(string fullPath)
    {
        if (!File.Exists(fullPath))
            return null;
        return File.ReadAllText(fullPath);
    }

    public static byte[] LoadTextFileByte(string fullPath)
    {
        if (!File.Exists(fullPath))
            return null;
        return File.ReadAllBytes(fullPath);
    }
}
