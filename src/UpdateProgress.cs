/*
 * A level-update download screen. SetDownFile stores the package name and builds its URL, and
 * Start runs CheckUpdate, which downloads that URL plus ".zip" with WWW, unpacks it into
 * persistentDataPath and moves through the UpdatePhase states. While Loading, Update draws the WWW
 * progress on the slider and detail label. Failure offers two mirror URLs that rebuild the path
 * and restart the coroutine. Success closes the screen, loads the level's actor data and may send
 * a dungeon command. stVerUpdateInfoList separately totals size and file counts over several
 * version entries.
 */
using System.Collections;
using UnityEngine;

class stVerUpdateInfoList
{
    public int m_downloadingVersion;
    public int m_downloadedVersion;
    public System.Collections.Generic.List<stVerUpdateInfo> m_info = new System.Collections.Generic.List<stVerUpdateInfo>();
    /// <summary>
    /// Accumulated by CalcTotalSize and reset only by Clear.
    /// </summary>
    private long m_totalSize;
    private long m_totalNum;

    public
    void AddInfo(stVerUpdateInfo info)
    {
        m_info.Add(info);
    }

    public
    stVerUpdateInfo GetVerInfo(int ver)
    {
        for (int i = 0; i < m_info.Count; i++)
        {
            if (m_info[i].ver == ver)
            {
                return m_info[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Adds onto the existing total, so calling it twice without Clear counts every entry twice.
    /// Call it once after all AddInfo calls.
    /// </summary>
    public void CalcTotalSize()
    {
        for (int i = 0; i < m_info.Count; i++)
        {
            m_totalSize += m_info[i].GetTotalSize();
        }
    }

    public long GetTotalSize()
    {
        return m_totalSize;
    }

    /// <summary>
    /// Only the entry whose ver equals m_downloadingVersion gets the percent, clamped to 0 to 1.
    /// Every other entry is passed 0.
    /// </summary>
    public long GetDownloadedSize(float percent)
    {
        long cur = 0;
        for (int i = 0; i < m_info.Count; i++)
        {
            float p = 0;
            if (m_info[i].ver == m_downloadingVersion)
            {
                p = Mathf.Clamp01(percent);
            }
            cur += m_info[i].GetDownloadedSize(p);
        }
        return cur;
    }

    public long GetTotalNum()
    {
        return m_totalNum;
    }

    public long GetDownloadedNum()
    {
        long cur = 0;
        for (int i = 0; i < m_info.Count; i++)
        {
            cur += m_info[i].downloadedCount;
        }
        return cur;
    }

    /// <summary>
    /// Accumulates like CalcTotalSize: run it once per filled list.
    /// </summary>
    public void CalcTotalNum()
    {
        for (int i = 0; i < m_info.Count; i++)
        {
            m_totalNum += m_info[i].GetCount();
        }
    }

    public float GetRemainSize()
    {
        // Passing 0 gives no partial credit to the version in progress. Example: 3,145,728 bytes
        // remaining gives 3.0 MB.
        long remain = GetTotalSize() - GetDownloadedSize(0);
        float remainMB = remain / (1024.0f * 1024.0f);
        return remainMB;
    }

    public long GetRemainNum()
    {
        return GetTotalNum() - GetDownloadedNum();
    }

    public void Clear()
    {
        m_info.Clear();
        m_downloadingVersion = 0;
        m_downloadedVersion = 0;
        m_totalSize = 0;
        m_totalNum = 0;
    }
}

public class IcUpdateLvl : MonoBehaviour
{
    [SerializeField]
    private UILabel detail;
    [SerializeField]
    private UILabel tip;
    [SerializeField]
    private UISlider progress;
    [SerializeField]
    private UILabel title;

    private WWW m_downloadingWWW;
    /// <summary>
    /// Static so callers can set the level and city flag before the screen opens. ComeBackGame
    /// reads both.
    /// </summary>
    static public int m_iDownIndex;                 //下载的等级
    static public bool m_bGoCity;	
    private int m_totalUpdate = 0;
    /// <summary>
    /// While this is -1 or below, Update shows the file count as 0 of 1.
    /// </summary>
    private int m_iDownPicAll = -1;
    private int m_iDownNowPic = -1;
    private UpdatePhase m_phase = UpdatePhase.Loading; 
    static public string m_strNowDownFileZip = string.Empty;
    static public string m_strNowDownFile = string.Empty;

    /// <summary>
    /// Example: file "lv5" with base B gives B/lvlupdate/lv5. CheckUpdate adds ".zip". An empty
    /// strUrlFile uses IcUpdateAssistant's update URL.
    /// </summary>
    static public void SetDownFile(string strNowDownFile,string strUrlFile = "")
    {
        m_strNowDownFileZip = strNowDownFile;
        if (!string.IsNullOrEmpty(strUrlFile))
        {
            m_strNowDownFile = strUrlFile + "/lvlupdate/" + strNowDownFile;


        }
        else
        {
            m_strNowDownFile = IcUpdateAssistant.m_strUpdateUrl + "/lvlupdate/" + strNowDownFile;
        }
        IcCommonUIManager.Instance.DeleteWindow("OutLineExpPlane", false);
     }

    void Start()
    {
       
        title.text = Language.Get("TextGameUpdating");
        StartCoroutine(CheckUpdate());
    }

    void Retry(params object[] ps)
    {
        StartCoroutine(CheckUpdate());
    }

    void ClearForRetry()
    {
        m_totalUpdate = 0;
        m_downloadingWWW = null;
    }

    void Update()
    {
        if (m_phase == UpdatePhase.Loading)
        {
            long total = 0;
            long downloaded = 0;
            float percent = 0;

         
            long iTotal = 0, iDone = 0;
            //得到当前的进度
            float fPer1 = 0;
            if (m_downloadingWWW!=null)
            {
                fPer1 = m_downloadingWWW.progress;
            }
            // total stays zero here, so percent always comes from the WWW progress.
            if (total != 0)
            {
                percent = downloaded / (float)total;
            }
            else
            {
               iDone = 0;
               iTotal = 1;
               percent = fPer1;
               if(m_iDownPicAll>0)
               {
                  iTotal = m_iDownPicAll;
                  iDone = m_iDownNowPic;
               }
            }

            // P1 formats a one-decimal percent, so 0.5 shows as about 50.0 before the "done of
            // total" count.
            string per = percent.ToString("P1");
            string detailInfo = per + " " + string.Format(Language.Get("Downloading"), iDone.ToString("N0"),iTotal.ToString("N0"));
 
            SetDetail(detailInfo);
            SetProgress(percent);
        }
    }



    void SetPhase(UpdatePhase nowPhase)
    {
        m_phase = nowPhase;

        if (m_phase == UpdatePhase.Failed)
        {
            // CheckUpdate resets m_totalUpdate to 0, so after its failures the message shows the
            // file path with the update-list text. Both branches offer the same two mirror
            // buttons.
            if (m_totalUpdate > 0)
            {
                string tip = Language.Get("UpdateFailed");
                IcMessageBox.ShowMessage(tip, Language.Get("DownTxt1"), Language.Get("DownTxt2"), IntoDownLvl, IntoDown2Lvl);
                IcMessageBox.OpenCloseMessage();
            }
            else
            {
                string tip = m_strNowDownFile + Language.Get("TextDownloadUpdateList" );
                IcMessageBox.ShowMessage(tip, Language.Get("DownTxt1"), Language.Get("DownTxt2"), IntoDownLvl, IntoDown2Lvl);
                IcMessageBox.OpenCloseMessage();
            }
        }
        else if (m_phase == UpdatePhase.Success)
        {
            ComeBackGame(true);
        }
    }

    /// <summary>
    /// Rebuilds the path for the same file on the first mirror and restarts the download.
    /// </summary>
    void IntoDownLvl(object[] arg)
    {
        SetDownFile(m_strNowDownFileZip, MyTxtResources.m_strLvlup1Url);
        Retry();
    }

    void IntoDown2Lvl(object[] arg)
    {	
        SetDownFile(m_strNowDownFileZip, MyTxtResources.m_strLvlup2Url);
        Retry();
    }

    void ComeBackGame(params object[] ps)
    {
        IcCommonUIManager.Instance.DeleteWindow("SceneUpdatepanel", true);
        MyTxtResources.LoadActorsLvlUp(m_iDownIndex);
        IcMessageBox.ShowMessage(Language.Get("DownTxtOk"), Language.Get("OK"));
        // The dungeon packet is sent only when m_bGoCity is set and a map connection exists.
        if(m_bGoCity == false)
        {
          return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if(pNet == null)
        {
          return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort(CmdDefine.c2r_dungeon);
        pPacket.WriteByte(2);
        pNet.Send(pPacket);
    }

    void SetDetail(string detailInfo)
    {
        if (detail != null)
        {
            detail.text = detailInfo;
        }
    }

    void SetTip(string tipInfo)
    {
        if (tip != null)
        {
            tip.text = tipInfo;
        }
    }

    void SetProgress(float amount)
    {
        if (progress != null)
        {
            progress.value = amount;
        }
    }

    IEnumerator CheckUpdate()
    {
        // Leaving Loading first stops Update from overwriting the "reading version" text.
        SetPhase(UpdatePhase.None);

        m_totalUpdate = 0;
        m_downloadingWWW = null;
        SetDetail(Language.Get("ReadVersion"));
        m_iDownPicAll = -1;
        m_iDownNowPic = 0;
        string strPicDown = m_strNowDownFile + ".zip";
        if (string.IsNullOrEmpty(strPicDown))
        {
            strPicDown = "gg";
        }
        SetPhase(UpdatePhase.Loading);
        WWW MyWww = new WWW(strPicDown);
        MyWww.threadPriority = ThreadPriority.High;
        m_downloadingWWW = MyWww;
        // Yielding the WWW resumes the coroutine once the download finishes, with or without an
        // error.
        yield return MyWww;
        if (MyWww.error != null)
        {
            SetPhase(UpdatePhase.Failed);
            yield break;
        }
        SetDetail(Language.Get("Unpacking"));
        string dir = Application.persistentDataPath + "/";
        byte[] fileData = MyWww.bytes;
        // A null return from Unpack means success. Any message sends the screen to Failed.
        string errMsg = IcZipPack.Unpack(  fileData , dir );
        if (errMsg != null)
        {
            SetPhase(UpdatePhase.Failed);
            yield break;
        }

        SetDetail(Language.Get("UpdateSuccess"));
        m_iDownPicAll = -1;

        // Success closes this screen through ComeBackGame.
        SetPhase(UpdatePhase.Success);
    }




}
