/*
 * Static registry of files downloaded into the persistent data folder that take the place of
 * bundled resources. Each loader reads a list file whose header holds a marker keyword, an entry
 * count and a number, then fills a name dictionary that the Get methods consult before building a
 * path or falling back to Resources. InitMapLvlUpdate switches on the level-update part, fills a
 * change table and loads numbered actor lists into one shared dictionary, tracking loaded indexes
 * as bits in m_iLvlUpdateCopy. CheckDownLvlUpdate offers a download for a missing index, and its
 * two dialog buttons pass the remembered file name with one of two URLs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//部分下载更新用
public class MyTxtResources
{
    /// <summary>
    /// Set by CheckDownLvlUpdate and read later by the dialog callbacks, so it holds the file of
    /// the most recent prompt.
    /// </summary>
    public static string m_strDownFile;
    public static string m_strLvlup1Url;
    public static string m_strLvlup2Url;
    
    /// <summary>
    /// Names from text/filelist.txt; the value is always Ok, so only key presence matters.
    /// </summary>
    private static Dictionary<string, string> m_strFiles = new Dictionary<string, string>();
    public static int m_iNowTxtCopright = 0;

    /// <summary>
    /// Picture names mapped to the file extension read beside each name in uipic/piclist.txt.
    /// </summary>
    private static Dictionary<string, string> m_strPics = new Dictionary<string, string>();
    public static int m_iNowPicCopright = 1;
    /// <summary>
    /// Textures stored by GetTmpPicCopy so that, once stored, a key is reused instead of loaded
    /// again.
    /// </summary>
    private static Dictionary<string, Texture2D> m_strPicsCopy = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Actor names mapped to the second column of actors/actorslist.txt; checked before the
    /// level-update list.
    /// </summary>
    private static Dictionary<string, string> m_strUpdateFiles = new Dictionary<string, string>();
    public static int m_iNowActorsCopright = 1;

    //部分下载更新
    public static bool m_bLvlUpdate = false;
    /// <summary>
    /// Entries from every loaded lvlupdate index file share this dictionary, so a name repeated
    /// across indexes is rejected.
    /// </summary>
    private static Dictionary<string, string> m_strLvlUpdateFiles = new Dictionary<string, string>();
    /// <summary>
    /// Bit n set means index n's actor list has been loaded.
    /// </summary>
    public static int m_iLvlUpdateCopy = 0;
    private static int m_iLvlUpdateMax =  0;
    private static Dictionary<string, IcChangeFiles> m_strlvlChangeFiles = new Dictionary<string, IcChangeFiles>();
    public static Dictionary<int, stLvlUpdateInfo> m_oLvlUpFiles = new Dictionary<int, stLvlUpdateInfo>();

    /// <summary>
    /// With bReadVar true only the header is read, leaving m_iNowTxtCopright updated and m_strFiles
    /// unchanged. A missing or empty list returns true and leaves everything as it was.
    /// </summary>
    public static bool LoadAllTmpFileNew(bool bReadVar)
    {
        string strLoadingFileTmp = IcResources.GetPersistentDataPath_FileStream() + "text/filelist.txt";
        string strFileTxt = IcResources.LoadTextFileSync(strLoadingFileTmp);
        if (!string.IsNullOrEmpty(strFileTxt))
        {
            IcCSVFile file = new IcCSVFile(strFileTxt);
            if (file == null)
            {
                IcMessageBox.ShowMessage("LoadAllTmpFile error.1", Language.Get("OK"),string.Empty,null,null);
                return false;
            }

            if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            {
                IcMessageBox.ShowMessage("LoadAllTmpFile error.2", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            int iMax = 0;
            if (!file.TextGetInt(out iMax, IcCSVFile.NEXTWORD))
            {
                IcMessageBox.ShowMessage("LoadAllTmpFile error.3", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            // Filled straight from the header, so the number is updated even when the steps below
            // return early.
            if (!file.TextGetInt(out m_iNowTxtCopright, IcCSVFile.NEXTLINE))
            {
                IcMessageBox.ShowMessage("LoadAllTmpFile error.3", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            if (bReadVar)
                return true;

            // When the current config's m_iTxtCopy exceeds the list's number, for example 3
            // against 2, the list is ignored and lookups use whatever m_strFiles held before,
            // which is empty at start.
            if (CGameWorld.GetGameConfig().GetCurConfig() != null && CGameWorld.GetGameConfig().GetCurConfig().m_iTxtCopy > m_iNowTxtCopright)
                return true;
            
            // Replaced, not cleared, before reading; a bad or duplicate entry returns false with
            // the entries read so far left in place.
            m_strFiles = new Dictionary<string, string>();
            string strFileName = string.Empty;
            string strTag = "Ok";
            for (int iLine = 0; iLine < iMax; iLine++)
            {
                if (!file.TextGetString(out strFileName, IcCSVFile.NEXTWORD))
                {
                    IcMessageBox.ShowMessage("LoadAllTmpFile error.=" + iLine, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }
                // A duplicate name aborts the load, since Dictionary.Add would otherwise throw.
                if (m_strFiles.ContainsKey(strFileName))
                {
                    string strError = string.Format("{0} LoadAllTmpFile line error={1}", iLine, strFileName);
                    IcMessageBox.ShowMessage(strError, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }
                m_strFiles.Add(strFileName, strTag);
                file.NextLine();
            }
        }
        return true;
    }

    /// <summary>
    /// Returns null unless the key is listed; a listed key reads text/&lt;key&gt;.&lt;extension&gt;
    /// as raw bytes.
    /// </summary>
    public static byte[] GetTmpFileByte(string strKey,string fileExtention)
    {
        string strNewFile;
        if (m_strFiles.TryGetValue(strKey, out strNewFile))
        {
            string strLoadingFileTmp = IcResources.GetPersistentDataPath_FileStream() + "text/" + strKey + "." + fileExtention;
            return IcResources.LoadTextFileByte(strLoadingFileTmp);
        }

        return null;
    }

    /// <summary>
    /// Returns true for any listed key, whatever the load yields, with the text in strContent; an
    /// unlisted key gives false and an empty string.
    /// </summary>
    public static bool GetTmpFileString(string strKey, out string strContent)
    {
        strContent = string.Empty;
        string strNewFile;
        if (m_strFiles.TryGetValue(strKey, out strNewFile))
        {
            string strLoadingFileTmp = IcResources.GetPersistentDataPath_FileStream() + "text/" + strKey + ".txt";
            strContent = IcResources.LoadTextFileSync(strLoadingFileTmp);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Null when the key is unlisted or its text file loads empty; otherwise parses the whole file
    /// into a new IcCSVFile.
    /// </summary>
    public static IcCSVFile GetTmpFile(string strKey)
    {
        string strNewFile;
        if (m_strFiles.TryGetValue(strKey, out strNewFile))
        {
            string strLoadingFileTmp = IcResources.GetPersistentDataPath_FileStream() + "text/" + strKey + ".txt";
            string strFileTxt = IcResources.LoadTextFileSync(strLoadingFileTmp);
            if (!string.IsNullOrEmpty(strFileTxt))
            {
                IcCSVFile file = new IcCSVFile(strFileTxt);
                return file;
            }
        }

        return null;
    }

    /// <summary>
    /// Same header handling as LoadAllTmpFileNew, compared against m_iPicCopy and
    /// m_iNowPicCopright, but each entry has a second column, the extension GetTmpPic appends to
    /// the name.
    /// </summary>
    public static bool LoadAllTmpPicNew(bool bReadVar)
    {
        string strLoadingFileTmp = IcResources.GetPersistentDataPath_FileStream() + "uipic/piclist.txt";
        string strFileTxt = IcResources.LoadTextFileSync(strLoadingFileTmp);
        if (!string.IsNullOrEmpty(strFileTxt))
        {
            IcCSVFile file = new IcCSVFile(strFileTxt);
            if (file == null)
            {
                IcMessageBox.ShowMessage("LoadAllTmpPicNew error.1", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            {
                IcMessageBox.ShowMessage("LoadAllTmpPicNew error.2", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            int iMax = 0;
            if (!file.TextGetInt(out iMax, IcCSVFile.NEXTWORD))
            {
                IcMessageBox.ShowMessage("LoadAllTmpPicNew error.3", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            if (!file.TextGetInt(out m_iNowPicCopright, IcCSVFile.NEXTLINE))
            {
                IcMessageBox.ShowMessage("LoadAllTmpPicNew error.3", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            if (bReadVar)
                return true;

            if (CGameWorld.GetGameConfig().GetCurConfig() != null && CGameWorld.GetGameConfig().GetCurConfig().m_iPicCopy > m_iNowPicCopright)
                return true;

            m_strPics = new Dictionary<string, string>();
            string strFileName = string.Empty;
            // Overwritten by each row's second column before Add, so this initial value is never
            // stored.
            string strTag = "jpg";
            for (int iLine = 0; iLine < iMax; iLine++)
            {
                if (!file.TextGetString(out strFileName, IcCSVFile.NEXTWORD))
                {
                    IcMessageBox.ShowMessage("LoadAllTmpPicNew error.=" + iLine, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }

                if (!file.TextGetString(out strTag, IcCSVFile.NEXTWORD))
                {
                    IcMessageBox.ShowMessage("LoadAllTmpFile error2.=" + iLine, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }

                if (m_strPics.ContainsKey(strFileName))
                {
                    string strError = string.Format("{0} LoadAllTmpPicNew line error={1}", iLine, strFileName);
                    IcMessageBox.ShowMessage(strError, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }
                m_strPics.Add(strFileName, strTag);
                file.NextLine();
            }
        }
        return true;
    }

    /// <summary>
    /// Coroutine: waits for the request to finish, applies the texture only if both it and the
    /// target widget are non-null, then disposes the request.
    /// </summary>
    public static IEnumerator DownLoadBG(string url, UITexture ploginBg)
    {
        string strLoadingFileTmp = IcResources.GetPersistentDataPath_WWW() + url;
        WWW www = new WWW(strLoadingFileTmp);
        yield return www;

        Texture2D tex = www.texture;
        if (tex != null && ploginBg != null)
            ploginBg.mainTexture = tex;

        www.Dispose();
    }

    /// <summary>
    /// Returns true only when a download was started, which completes later through DownLoadBG. An
    /// unlisted key loads a bundled texture of the same name and returns false even when that load
    /// succeeds.
    /// </summary>
    public static bool GetTmpPic(string strKey, UITexture ploginBg)
    {
        if (ploginBg == null)
            return false;

        string strNewFile;
        if (m_strPics.TryGetValue(strKey, out strNewFile))
        {
            // A key listed with extension jpg gives the relative path key.jpg under the persistent
            // data URL.
            string url = strKey + "." + strNewFile;
            CGameWorld.GetCoroutineManager().StartCoroutine(DownLoadBG(url, ploginBg));
            return true;
        }
        else
        { 
            Texture2D texNow = Resources.Load(strKey) as Texture2D;
            if (texNow != null)
                ploginBg.mainTexture = texNow;
        }

        return false;
    }

    /// <summary>
    /// Same as DownLoadBG but also stores the texture in m_strPicsCopy. Two requests for one key
    /// can both be in flight because the cache is filled only on completion; the ContainsKey check
    /// keeps the first texture stored.
    /// </summary>
    public static IEnumerator DownLoadBGCopy(string url, string strKey, UITexture ploginBg)
    {
        string strLoadingFileTmp = IcResources.GetPersistentDataPath_WWW() + url;
        WWW www = new WWW(strLoadingFileTmp);
        yield return www;

        Texture2D tex = www.texture;
        if (tex != null && ploginBg != null)
        {
            ploginBg.mainTexture = tex;
            if (!m_strPicsCopy.ContainsKey(strKey))
                m_strPicsCopy[strKey] = tex;
        }

        www.Dispose();
    }

    /// <summary>
    /// Checks the cache first, then the download list, then bundled resources. A cache hit returns
    /// at once, so a key is fetched only until one texture has been stored for it.
    /// </summary>
    public static void GetTmpPicCopy(string strKey, UITexture ploginBg)
    {
        if (ploginBg == null)
            return;

        Texture2D texNow = null;
        if (m_strPicsCopy.TryGetValue(strKey,out texNow))
        {
            if (texNow != null)
                ploginBg.mainTexture = texNow;
            return;
        }

        string strNewFile;
        if (m_strPics.TryGetValue(strKey, out strNewFile))
        {
            string url = strKey + "." + strNewFile;
            CGameWorld.GetCoroutineManager().StartCoroutine(DownLoadBGCopy(url, strKey, ploginBg));
        }
        else 
        {
            texNow = Resources.Load(strKey) as Texture2D;
            if (texNow != null)
            {
                ploginBg.mainTexture = texNow;
                m_strPicsCopy[strKey] = texNow;
            }
        }
    }

    /// <summary>
    /// Same flow as LoadAllTmpPicNew, compared against m_iActorsCopy and m_iNowActorsCopright,
    /// filling m_strUpdateFiles with each name and its second column.
    /// </summary>
    public static bool LoadActorsTmpFileNew(bool bReadVar)
    {
        string strLoadingFileTmp = IcResources.GetPersistentDataPath_FileStream() + "actors/actorslist.txt";
        string strFileTxt = IcResources.LoadTextFileSync(strLoadingFileTmp);
        if (!string.IsNullOrEmpty(strFileTxt))
        {
            IcCSVFile file = new IcCSVFile(strFileTxt);
            if (file == null)
            {
                IcMessageBox.ShowMessage("LoadAllTmpFile error.1", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            {
                IcMessageBox.ShowMessage("LoadAllTmpFile error.2", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            int iMax = 0;
            if (!file.TextGetInt(out iMax, IcCSVFile.NEXTWORD))
            {
                IcMessageBox.ShowMessage("LoadAllTmpFile error.3", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            if (!file.TextGetInt(out m_iNowActorsCopright, IcCSVFile.NEXTLINE))
            {
                IcMessageBox.ShowMessage("LoadAllTmpFile error.3", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            if (bReadVar)
                return true;

            if (CGameWorld.GetGameConfig().GetCurConfig() != null && CGameWorld.GetGameConfig().GetCurConfig().m_iActorsCopy > m_iNowActorsCopright)
                return true;

            m_strUpdateFiles = new Dictionary<string, string>();
            string strFileName = string.Empty;
            string strTag = "Ok";
            for (int iLine = 0; iLine < iMax; iLine++)
            {
                if (!file.TextGetString(out strFileName, IcCSVFile.NEXTWORD))
                {
                    IcMessageBox.ShowMessage("LoadAllTmpFile error.=" + iLine, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }

                if (!file.TextGetString(out strTag, IcCSVFile.NEXTWORD))
                {
                    IcMessageBox.ShowMessage("LoadAllTmpFile error2.=" + iLine, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }

                if (m_strUpdateFiles.ContainsKey(strFileName))
                {
                    string strError = string.Format("{0} LoadAllacrtorsTmpFile line error={1}", iLine, strFileName);
                    IcMessageBox.ShowMessage(strError, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }
                m_strUpdateFiles.Add(strFileName, strTag);
                file.NextLine();
            }
        }
        return true;
    }

    /// <summary>
    /// Looks up the main actors list first, so an entry there wins over the same name in a
    /// level-update list; the level-update list is consulted only while m_bLvlUpdate is set.
    /// </summary>
    public static bool GetTmpActorsFile(string strPath,out string strNewFile)
    {
        if (m_strUpdateFiles.TryGetValue(strPath, out strNewFile))
        {
            return true;
        }

        if (m_bLvlUpdate && m_strLvlUpdateFiles.TryGetValue(strPath, out strNewFile))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Null while level updating is off or the name has no entry.
    /// </summary>
    public static IcChangeFiles GetChangeFile(string strFile)
    {
        if (!m_bLvlUpdate)
            return null;

        IcChangeFiles iNowReplace = null;
        if (m_strlvlChangeFiles.TryGetValue(strFile, out iNowReplace))
            return iNowReplace;

        return null;
    }

    /// <summary>
    /// The header holds the marker keyword and row count iMax. The first row carries a key and a
    /// flag; any flag other than 1 returns true with level updating left off. With the flag on, the
    /// row's next number becomes m_iLvlUpdateMax and rows 1 to iMax-1 each map a file name to its
    /// path and replacement name.
    /// </summary>
    public static bool InitMapLvlUpdate()
    {
        string strMapFile = "otherdata/map/mapLvlUpdate";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(strMapFile, false);
        if (file == null)
            return false;

        if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;

        int iMax = 0;
        if (!file.TextGetInt(out iMax, IcCSVFile.NEXTLINE))
            return false;

        string strKey = null;
        if (!file.TextGetString(out strKey, IcCSVFile.NEXTWORD))
            return false;

        int iFirstMaxLvlupdate = 0;
        if (!file.TextGetInt(out iFirstMaxLvlupdate, IcCSVFile.NEXTWORD))
            return false;

        if (iFirstMaxLvlupdate != 1)
            return true;

        // Set before the remaining reads, so level updating stays on even if a later read returns
        // false.
        m_bLvlUpdate = true;
        if (!file.TextGetInt(out iFirstMaxLvlupdate, IcCSVFile.NEXTWORD))
            return false;

        m_iLvlUpdateMax = iFirstMaxLvlupdate;
        file.NextLine();

        int iLine = 1;
        for (; iLine < iMax; iLine++)
        {
            string strFileName = null;
            IcChangeFiles streerinfo = new IcChangeFiles();
            if (!file.TextGetString(out strFileName, IcCSVFile.NEXTWORD))
                return false;

            string strPathName = null;
            if (!file.TextGetString(out strPathName, IcCSVFile.NEXTWORD))
                return false;

            if (!file.TextGetString(out strKey, IcCSVFile.NEXTWORD))
                return false;

            // The third column becomes fileName and the second becomes path; the first is the
            // lookup key.
            streerinfo.fileName = strKey;
            streerinfo.path = strPathName;

            if (m_strlvlChangeFiles.ContainsKey(strFileName))
            {
                strKey = string.Format("{0} InitMapLvlUpdate line error={1}", iLine, strFileName);
                IcMessageBox.ShowMessage(strKey, Language.Get("OK"), string.Empty, null, null);
                return false;
            }
            m_strlvlChangeFiles.Add(strFileName, streerinfo);
            file.NextLine();
        }

        //预载所有部创
        LoadActorsLvlUpAll(m_iLvlUpdateMax);
        // The loop ends with iLine equal to iMax whenever iMax is at least 1, so this is false
        // only for a row count of 0 or less, where the loop is skipped with iLine at 1.
        return iLine == iMax;
    }

    /// <summary>
    /// Null for an index with no entry in m_oLvlUpFiles.
    /// </summary>
    public static stLvlUpdateInfo GetlvlUpdateFile(int index)
    {
        stLvlUpdateInfo iNowFile = null;
        if (m_oLvlUpFiles.TryGetValue(index, out iNowFile))
            return iNowFile;
        return null;
    }

    /// <summary>
    /// Returns false when level updating is off, the setting is null or its index is below 1, that
    /// index is already loaded, or it has no download info. Otherwise it stores the index and
    /// bGoCity on IcUpdateLvl, shows a dialog with two download choices and returns true.
    /// </summary>
    public static bool CheckDownLvlUpdate(IcMapSetting setting,bool bGoCity = true)
    {
        if (!m_bLvlUpdate)
            return false;

        if (setting == null || setting.m_iLvlUpdate < 1)
            return false;

        if (IsLvlUpdateState(setting.m_iLvlUpdate))
            return false;

        stLvlUpdateInfo iNowFile = GetlvlUpdateFile(setting.m_iLvlUpdate);
        if (iNowFile == null)
            return false;

        IcUpdateLvl.m_bGoCity = bGoCity;
        IcUpdateLvl.m_iDownIndex = setting.m_iLvlUpdate;

        m_strDownFile = iNowFile.strFileName;

        // Integer division truncates: iFileLeng 5000 gives 4, shown with the M suffix as 4M.
        int iSize = iNowFile.iFileLeng / 1024;

        string strKey = setting.name + Language.Get("LvlUpDate") + iSize.ToString() + "M";

        IcMessageBox.ShowMessage(strKey, Language.Get("DownTxt1"), Language.Get("DownTxt2"),IntoDownLvl, IntoDown2Lvl);
        IcMessageBox.OpenCloseMessage();
        return true;
    }

    /// <summary>
    /// Both callbacks rely on m_strDownFile, set by CheckDownLvlUpdate before the dialog opened;
    /// this one passes the first URL, IntoDown2Lvl the second.
    /// </summary>
    private static void IntoDownLvl(object[] arg)
    {
        IcUpdateLvl.SetDownFile(m_strDownFile, m_strLvlup1Url);
        IcCommonUIManager.Instance.OpenWindow("SceneUpdatepanel",true,false);
    }

    private static void IntoDown2Lvl(object[] arg)
    {
        IcUpdateLvl.SetDownFile(m_strDownFile, m_strLvlup2Url);
        IcCommonUIManager.Instance.OpenWindow("SceneUpdatepanel", true, false);
    }

    /// <summary>
    /// Reports true while level updating is off, so callers treat every index as already loaded and
    /// skip it. Example: index 3 gives mask 8, and with m_iLvlUpdateCopy 10 (bits 1 and 3) the
    /// result is true. C# uses only the low five bits of the shift count, so index 32 tests bit 0.
    /// </summary>
    public static bool IsLvlUpdateState(int index)
    {
        if (!m_bLvlUpdate)
            return true;

        int iRedata = (1 << index);
        int iZoo = iRedata & m_iLvlUpdateCopy;
        return (iZoo != 0);
    }

    /// <summary>
    /// Sets or clears one bit without touching the others: clearing index 1 from 10 ANDs with ~2
    /// and leaves 8. Unlike the other level-update methods it does not check m_bLvlUpdate.
    /// </summary>
    public static void SetLvlUpdateState(int index,bool bAdd)
    {
        int iRedata = (1 << index);
        if (bAdd)
        {
            m_iLvlUpdateCopy |= iRedata;
        }
        else
        {
            iRedata = ~iRedata;
            m_iLvlUpdateCopy = m_iLvlUpdateCopy & iRedata;
        }
    }

    /// <summary>
    /// Loads indexes 1 up to iMaxAll - 1; iMaxAll 4 loads 1, 2 and 3, and index 0 is never loaded
    /// here.
    /// </summary>
    public static void LoadActorsLvlUpAll(int iMaxAll)
    {
        if (!m_bLvlUpdate)
            return;

        for (int i = 1; i < iMaxAll; i++)
            LoadActorsLvlUp(i);
    }

    /// <summary>
    /// Returns true without work when level updating is off or the index bit is already set.
    /// Otherwise reads actors/lvlupdate&lt;index&gt;.txt, whose header holds the marker and entry
    /// count, and adds each name and second column to the shared level-update dictionary.
    /// </summary>
    public static bool LoadActorsLvlUp(int index)
    {
        if (!m_bLvlUpdate)
            return true;

        if (IsLvlUpdateState(index))
            return true;

        string strLoadingFileTmp = IcResources.GetPersistentDataPath_FileStream() + "actors/lvlupdate" + index.ToString() + ".txt";
        string strFileTxt = IcResources.LoadTextFileSync(strLoadingFileTmp);
        if (!string.IsNullOrEmpty(strFileTxt))
        {
            IcCSVFile file = new IcCSVFile(strFileTxt);
            if (file == null)
            {
                IcMessageBox.ShowMessage("LoadActorsLvlUp error.1", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            if (!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            {
                IcMessageBox.ShowMessage("LoadActorsLvlUp error.2", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            int iMax = 0;
            if (!file.TextGetInt(out iMax, IcCSVFile.NEXTLINE))
            {
                IcMessageBox.ShowMessage("LoadActorsLvlUp error.3", Language.Get("OK"), string.Empty, null, null);
                return false;
            }

            string strFileName = string.Empty;
            string strTag = "Ok";
            for (int iLine = 0; iLine < iMax; iLine++)
            {
                if (!file.TextGetString(out strFileName, IcCSVFile.NEXTWORD))
                {
                    IcMessageBox.ShowMessage("LoadActorsLvlUp error.=" + iLine, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }

                if (!file.TextGetString(out strTag, IcCSVFile.NEXTWORD))
                {
                    IcMessageBox.ShowMessage("LoadActorsLvlUp error2.=" + iLine, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }

                // Names are checked against every index loaded so far, not just this file.
                if (m_strLvlUpdateFiles.ContainsKey(strFileName))
                {
                    string strError = string.Format("{0} LoadActorsLvlUp line error={1}", iLine, strFileName);
                    IcMessageBox.ShowMessage(strError, Language.Get("OK"), string.Empty, null, null);
                    return false;
                }
                m_strLvlUpdateFiles.Add(strFileName, strTag);
                file.NextLine();
            }
            // The bit is set only after every row is read; a missing or empty file returns true
            // with the bit clear, so a later call tries the file again.
            SetLvlUpdateState(index, true);
        }
        return true;
    }
}
