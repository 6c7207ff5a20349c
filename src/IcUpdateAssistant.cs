/*
 * Checks a remote update list at startup, downloads and unpacks newer text, picture, actor and
 * resource packages, then starts the game. Start builds the address prefix and launches
 * CheckUpdate. CheckUpdate downloads update.txt, copies its sections into static settings and
 * game-wide values, and runs the text, picture and actor downloads inline. When the local resource
 * version is behind, it asks the user before DownLoadAndUpdate fetches each version's MD5 list and
 * numbered zip chunks. The coroutines report outcomes through m_phase via SetPhase, which shows
 * retry dialogs on failure and calls StartGame on success. Update turns m_phase, the current WWW
 * and the chunk sizes into the progress bar, and runs a frame-count timeout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Drives both the progress display, which Update shows only in Loading, and the outcome handling
/// in SetPhase, which reacts to Failed and Success.
/// </summary>
enum UpdatePhase
{
	None,
	Loading, 
	Success, 
	Failed
} 

public class IcUpdateAssistant : MonoBehaviour
{
	/// <summary>
	/// Number of picture or actor archives in the current batch; -1 means no batch, so Update falls
	/// back to a 0-of-1 count when no byte totals exist.
	/// </summary>
	int m_iDownPicAll = -1;
	int m_iDownNowPic = -1;
	/// <summary>
	/// Name of the archive being fetched; the Failed dialog puts it in front of its message when no
	/// resource versions are pending.
	/// </summary>
	string m_strNowDown = string.Empty;

	string m_strUrlPrefix = string.Empty;				// where the resources for the game are download
	
	stVerUpdateInfoList m_verUpdateInfoList = new stVerUpdateInfoList();
	
	
	[SerializeField]
	UILabel detail;
	
	[SerializeField]
	UILabel tip;
	
	[SerializeField]
	UISlider progress;
	
	WWW m_downloadingWWW;
	/// <summary>
	/// Number of resource versions between the local and remote SmaVer; SetPhase uses it to choose
	/// the failure dialog and whether StartGame re-initialises resource paths.
	/// </summary>
	int m_totalUpdate;
	
	UpdatePhase m_phase;
	
	/// <summary>
	/// Frames counted while update.txt downloads; -1 switches the timeout check in Update off.
	/// </summary>
	int m_iCounter;
	bool m_bUpdateing;

    public static int m_iPackVer = 1;
	public static int m_iSmaVer = 1;

	public static int m_iTxtVer;
	public static int m_iPicVer;
	public static int m_iActVer;
	public static int m_iShenHeVer;
	
	public static string m_strUpdateUrl = "0";
	public static string m_strWebKey = "0";
	public static string m_strDownUrl = "0";
	void Start() {
		if(Application.platform == RuntimePlatform.WindowsEditor ||
		   Application.platform == RuntimePlatform.WindowsPlayer){
			// SharpZipLib decodes zip entry names with ZipStrings.CodePage, so on Windows this
			// makes names in the downloaded archives decode as UTF-8.
			ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
		}
		
		CConfig pCon = CGameWorld.GetGameConfig().GetCurConfig();
		string strPlatform = IcConfig.GetPlatform();
		if (pCon != null) {
			// build UrlPrefix
			m_strUrlPrefix = string.Format(pCon.m_strUrlHead, strPlatform);
			IcLog.Log("update UrlPrefix = " + m_strUrlPrefix);
		}
		else {
			IcLog.LogError("GetGameConfig is null.");
		}
		
		// The setting GAME_UPDATE_URL (a folder or an address) names where the updates are.
		string strUpdateUrl = System.Environment.GetEnvironmentVariable("GAME_UPDATE_URL");
		if (!string.IsNullOrEmpty(strUpdateUrl)) {
			m_strUrlPrefix = strUpdateUrl;
		}
		
		FixBrokenWord();
		StartCoroutine(this.CheckUpdate());
	}
	
	/// <summary>
	/// Restarts the whole check only while the update panel still exists, so a retry from a dialog
	/// does nothing after the panel has been deleted.
	/// </summary>
	void Retry(params object[] ps) {
		if(CGameWorld.GetUIManager().IsHasWindow("resourceUpdatePanel")){
			StartCoroutine(this.CheckUpdate());
		}
	}
	
	void ClearForRetry() {
		m_totalUpdate = 0;
		m_downloadingWWW = null;
	}
	
	/// <summary>
	/// Runs every frame. While Loading, it refreshes the label and slider; while m_bUpdateing, it
	/// counts frames toward the update.txt timeout.
	/// </summary>
	void Update() {
		if (m_phase == UpdatePhase.Loading) {
			long totalBytes = 0;//data total size
			long downloadedBytes = 0;// data has been download
			float percent = 0;// downloading file current percent 
			
			long totalNum = 0;//data total count
			long downLoadedNum = 0;//data has been downloaded coun
			
			float curDownloadingPrecent = 0;//file download percent 
			
			if(m_downloadingWWW != null){
				curDownloadingPrecent = m_downloadingWWW.progress;
			}
			
			if( m_verUpdateInfoList != null ){
				totalBytes = m_verUpdateInfoList.GetTotalSize();
				downloadedBytes = m_verUpdateInfoList.GetDownloadedSize(curDownloadingPrecent);
				
				//count
				totalNum = m_verUpdateInfoList.GetTotalNum();
				downLoadedNum = m_verUpdateInfoList.GetDownloadedNum();
			}
			
			// Example: with 1000 total bytes and 250 counted, percent is 0.25 and shows as 25.0 %
			// in P1 format. With no byte total, it uses the current request's progress and, during
			// an archive batch, its position such as 2 of 3.
			if (totalBytes != 0) {
				percent =  downloadedBytes/((float) totalBytes);
			} else {
				downLoadedNum = 0;
				totalNum = 1;
				percent = curDownloadingPrecent;
				if(m_iDownPicAll > 0)
				{
					totalNum = m_iDownPicAll;
					downLoadedNum = m_iDownNowPic;
				}
			}
			
			string strTempPercent = percent.ToString("P1");
			string strDesc = strTempPercent + " " + string.Format(Language.Get("Downloading"),downLoadedNum.ToString("N0"),totalNum.ToString("N0"));
			SetDetail(strDesc);
			SetProgress(percent);
		}
		
		if (m_bUpdateing == false) {
			return;
		}
		
		if (m_iCounter < 0) {
			return;
		}
		
		// timeout
		m_iCounter = m_iCounter + 1;
		// The limit counts frames, not seconds, so the real wait depends on frame rate. Stopping
		// all coroutines also ends the pending update.txt request before the failure dialog
		// appears.
		if (m_iCounter >= 300) {
			IcLog.Log("m_iCounter1");
			m_iCounter = -1;
			m_bUpdateing = false;
			StopAllCoroutines();
			SetPhase(UpdatePhase.Failed);
		}
	}
	
	/// <summary>
	/// Stores the phase and acts on it. Failed shows a Retry dialog that also offers continuing
	/// into the game once resource versions were pending, otherwise a Retry-only dialog. Success
	/// starts the game, re-initialising resources only if versions were pending.
	/// </summary>
	void SetPhase(UpdatePhase nowPhase) {
		this.m_phase = nowPhase;
		if (this.m_phase == UpdatePhase.Failed) {
			if( m_totalUpdate > 0) {
				string str = Language.Get("UpdateFailed");
				IcMessageBox.ShowMessage(str, Language.Get("Retry"), Language.Get("OK"), Retry, StartGame, false);
			}
			else {
				string str = this.m_strNowDown + Language.Get("TextDownloadUpdateList");
				IcMessageBox.ShowMessage(str, Language.Get("Retry"), null, Retry, null);
			}
		}
		else if(this.m_phase == UpdatePhase.Success) {
			if(m_totalUpdate > 0) {
				StartGame(true);
			}
			else {
				StartGame(false);
			}
		}
	}
	
	void StartDownLoadAndUpdate(params object[] ps) {
		StartCoroutine(DoStartDownLoadAndUpdate());
	}
	
	/// <summary>
	/// Wraps DownLoadAndUpdate so the phase is Loading during downloads. Because DownLoadAndUpdate
	/// signals failure only through m_phase, the phase is checked afterward instead of always
	/// declaring Success.
	/// </summary>
	IEnumerator DoStartDownLoadAndUpdate() {
		IcLog.Log("start DownLoadAndUpdate");
		SetPhase(UpdatePhase.Loading);
		float startDownloadTime = Time.realtimeSinceStartup;
		
		yield return StartCoroutine(DownLoadAndUpdate());
		
		float totalDownloadTime = Time.realtimeSinceStartup - startDownloadTime;
		IcLog.Log( "End DownLoadAndUpdate");
		IcLog.Log(string.Format ("<color=green>Resource Update totalTime = {0} seconds. </color>", totalDownloadTime));
		
		if (m_phase == UpdatePhase.Failed) {
			yield break;
		}
		
		//success
		this.SetPhase(UpdatePhase.Success);
	}
	
	void CancelDownloadAndUpdate(params object[] ps) {
		CGameWorld.GetApp().ApplicationQuit();
	}
	
	
	/// <summary>
	/// Message-box callback; the first argument, if it is a bool, decides whether resource paths
	/// are rebuilt. Any other input means false.
	/// </summary>
	void StartGame(params object[] ps){
		bool bReInit = false;
		if(ps != null && ps.Length > 0 && ps[0] is bool){
			bReInit = (bool)ps[0];
		}
		
		StartCoroutine(this.DoStartGame(bReInit));
	}
	
	/// <summary>
	/// The game world is initialised only after any resource path re-initialisation finishes, so it
	/// loads from the updated files. If Init fails, the panel stays open with an error text.
	/// </summary>
	IEnumerator DoStartGame(bool bReInit){
		this.SetDetail(Language.Get("BuildGame"));
		
		if( bReInit ){
			yield return StartCoroutine(CGameWorld.GetApp().ReInitResourcePath());
			
			if(!Language.InitAllTips()){
				IcLog.LogError("Re Init InitAllTips error");
			}
		}
		
		CGameWorld gameWorld = CGameWorld.GetApp();
		gameWorld.init = gameWorld.Init();
		if (gameWorld.init == false) {
			this.SetDetail("Init game failed.");
		} else {
			yield return StartCoroutine(CGameWorld.GetResources().PreloadAfterGameWorldInit());
			
			// 删除 updatePanel
			if(IcCommonUIManager.Instance != null){
				IcCommonUIManager.Instance.DeleteWindow("resourceUpdatePanel", false);
			}
		}
	}

	void FixBrokenWord() {
		 if (detail != null && detail.bitmapFont != null) {
		     CUtil.FixBrokenWord(detail.bitmapFont.dynamicFont);
         }
	}
	
	/// <summary>
	/// Passes the last finished version, the version in progress and its count of unpacked chunks
	/// to the resources object. ParseVerUpdateInfo later reads the resources object's downloading
	/// version and count to resume.
	/// </summary>
	void UpdateAssetbundleVerInfo() {
		if (m_verUpdateInfoList == null) {
			return;
		}
		
		int downloadingVersion = m_verUpdateInfoList.m_downloadingVersion;
		int downloadedCount = 0;
		stVerUpdateInfo verInfo = m_verUpdateInfoList.GetVerInfo(downloadingVersion);
		if (verInfo != null) {
			downloadedCount = verInfo.downloadedCount;
		}
		
		CGameWorld.GetResources().UpdateAssetbundleVerInfo(m_verUpdateInfoList.m_downloadedVersion, downloadingVersion, downloadedCount);
	}
	
	void SetDetail(string detailInfo) {
		if (detail != null) {
			detail.text = detailInfo;
		}
	}
	
	void SetTip(string tipInfo) {
		if (tip != null) {
			tip.text = tipInfo;
		}
	}
	
	void SetProgress(float amount) {
		if (progress != null) {
			progress.value = amount;
		}
	}
	
	/// <summary>
	/// Entry point for each check and retry. The phases reset and the list is cleared first, so a
	/// retry starts from an empty version list.
	/// </summary>
	IEnumerator CheckUpdate() {
		//wait for login window preload complete
		while (CGameWorld.GetUIManager().PreMesPanel == null){
			yield return null;
		}
		
		// Without an update address there is nothing to update.
		if (string.IsNullOrEmpty(m_strUrlPrefix)) {
			this.SetPhase(UpdatePhase.Success);
			yield break;
		}
		
		// None hides the progress display until a download sets Loading.
		this.SetPhase(UpdatePhase.None);
		m_totalUpdate = 0;
		m_downloadingWWW = null;
		m_verUpdateInfoList.Clear();
		
		this.SetDetail(Language.Get("ReadVersion"));
		
		// Arms the frame timeout in Update for the update.txt request only; it is disarmed as soon
		// as the request returns.
		m_bUpdateing = true;
		
		string updateFileName = "update.txt";
		string newUrl;
		string url = string.Format("{0}/{1}", m_strUrlPrefix, updateFileName);
		
		newUrl = CUtil.UrlWithRandomSeed(url);
		if(String.IsNullOrEmpty(newUrl)){
			String msg = String.Format(Language.Get("CONTACK_DEVELOPER"),"no update.txt");
			IcMessageBox.ShowMessage(msg);
			SetPhase(UpdatePhase.Failed);
			yield break;
		}
		
		IcLog.Log("start download " + newUrl);
		WWW www = new WWW(newUrl);
		www.threadPriority = ThreadPriority.Highest;
		m_iCounter = 0;
		yield return www;
		m_bUpdateing = false;
		m_iCounter = -1;
		
		if (!string.IsNullOrEmpty(www.error)) {
			IcLog.LogError("download update.txt failed. /n" + www.error);
			SetPhase(UpdatePhase.Failed);
			yield break;
		}
		
		IcLog.Log("download update.txt success.");
		
		// An empty body or an ini with no sections is treated as nothing to update, not as an
		// error.
		if (string.IsNullOrEmpty(www.text)) {
			this.SetPhase(UpdatePhase.Success);
			yield break;
		}
		
		IcIniFile iniFile = new IcIniFile(www.text, updateFileName);
		
		if (iniFile.sections.Count == 0) {
			this.SetPhase(UpdatePhase.Success);
			yield break;
		}
		
		CIniSection pCopyRight = iniFile.GetSection("copyright");
		// ParseCopyRight returns false when the section or the config is missing, or when a newer
		// pack requires NewBundle. In either case the check stops here.
		if (!this.ParseCopyRight(pCopyRight))
			yield break;
		
		CIniSection pOnOff = iniFile.GetSection("onoff");
		this.ParseOpenOnOff(pOnOff);
		
		CIniSection pSetup = iniFile.GetSection("setup");
		this.ParseOpenUi(pSetup);
		
		CIniSection pWebUrl = iniFile.GetSection("weburl");
		this.ParseGetWebUrl(pWebUrl);
		
		// parse message for lvlup
		CIniSection pLvlUpdate = iniFile.GetSection("lvlupdate");
		this.ParseGetLvlUpdate(pLvlUpdate);
		
		// parse operating activity state
		string strKaiGuan = "opActivity";
		CConfig pConfig = CGameWorld.GetGameConfig().GetCurConfig();
		// Example: with ShenHeVer 5 and m_iInnerCopy 5 or more, the activity flags come from
		// shenheActivity instead of opActivity.
		if( pConfig != null && m_iShenHeVer <= pConfig.m_iInnerCopy )
		{
			strKaiGuan = "shenheActivity";
		}
		CIniSection pDayActivity = iniFile.GetSection(strKaiGuan);
		this.ParseOpActivity(pDayActivity);
		
		if(IcOpActivityData.HasActivity(eOperatingActivity.Bshenhe))
		{
			CIniSection pZhiFu = iniFile.GetSection("shenhezhifu");
			this.ParseGetZhiFu(pZhiFu);
		}
		
		m_iDownPicAll = -1;
		if( pConfig != null )
		{//txt
			if( pConfig.m_iTxtCopy <= m_iTxtVer )
			{
				MyTxtResources.LoadAllTmpFileNew(true);
				if(MyTxtResources.m_iNowTxtCopright < m_iTxtVer )
				{//txt
					string strTxtDown = string.Empty;
					
					m_strNowDown = "text.zip";
					strTxtDown = string.Format("{0}/{1}", m_strUpdateUrl, m_strNowDown);
					
					if (string.IsNullOrEmpty(strTxtDown))
					{
						strTxtDown = "gg";
					}
					SetPhase(UpdatePhase.Loading);
					WWW MyWww = new WWW(strTxtDown);
					MyWww.threadPriority = ThreadPriority.Highest;
					m_downloadingWWW = MyWww;
					yield return MyWww;
					
					if (MyWww.error != null) {
						this.SetPhase(UpdatePhase.Failed);
						yield break;
					}
					
					SetDetail(Language.Get("Unpacking"));
					string strDir = IcResources.GetPersistentDataPath_FileStream();
					byte[] result = MyWww.bytes;
					// Unpack returns null on success; any message means the archive failed and the
					// whole check ends as Failed.
					string strErrMsg = IcZipPack.Unpack(result, strDir);
					if(strErrMsg != null) {
						SetPhase(UpdatePhase.Failed);
						yield break;
						
					}
					SetDetail(Language.Get("UpdateSuccess"));
					MyTxtResources.LoadAllTmpFileNew(false);
				}
				else
				{//text
					MyTxtResources.LoadAllTmpFileNew(false);
				}
			}
			
			m_iDownPicAll = -1;
			if( pConfig.m_iPicCopy <= m_iPicVer )
			{//pic
				MyTxtResources.LoadAllTmpPicNew(true);
				if(MyTxtResources.m_iNowPicCopright < m_iPicVer )
				{
					m_iDownPicAll = m_iPicVer - MyTxtResources.m_iNowPicCopright;
					m_iDownNowPic = 0;
					for(int k=(MyTxtResources.m_iNowPicCopright +1); k<=m_iPicVer; k++)
					{//pic
						m_iDownNowPic ++;
						string strPicDown = string.Empty;
						m_strNowDown = "uipic" + k.ToString() + ".zip";
						strPicDown = string.Format("{0}/{1}", m_strUpdateUrl, m_strNowDown);
						
						if (string.IsNullOrEmpty(strPicDown))
						{
							strPicDown = "gg";
						}
						SetPhase(UpdatePhase.Loading);
						
						WWW MyWww = new WWW(strPicDown);
						MyWww.threadPriority = ThreadPriority.Highest;
						m_downloadingWWW = MyWww;
						yield return MyWww;
						if (MyWww.error != null) {
							this.SetPhase(UpdatePhase.Failed);
							yield break;
						}
						
						SetDetail(Language.Get("Unpacking"));
						string strDir = Application.persistentDataPath + "/";
						byte[] result = MyWww.bytes;
						string strErrMsg = IcZipPack.Unpack(result, strDir);
						if(strErrMsg != null) {
							SetPhase(UpdatePhase.Failed);
							yield break;
						}
						SetDetail(Language.Get("UpdateSuccess"));
						MyTxtResources.LoadAllTmpPicNew(true);
					}
				}
				
				m_iDownPicAll = -1;
				MyTxtResources.LoadAllTmpPicNew(false);
				
			}
		}
		
		// actors
		m_iDownPicAll = -1;
		if( pConfig.m_iActorsCopy <= m_iActVer )
		{//actor
			MyTxtResources.LoadActorsTmpFileNew(true);
			if(MyTxtResources.m_iNowActorsCopright < m_iActVer )
			{
				m_iDownPicAll = m_iActVer - MyTxtResources.m_iNowActorsCopright;
				m_iDownNowPic = 0;
				for(int k=(MyTxtResources.m_iNowActorsCopright +1); k<=m_iActVer; k++)
				{
					m_iDownNowPic ++;
					string strPicDown = string.Empty;
					m_strNowDown = "actors" + k.ToString() + ".zip";
					strPicDown = string.Format("{0}/{1}", m_strUpdateUrl, m_strNowDown);
					
					if (string.IsNullOrEmpty(strPicDown))
					{
						strPicDown = "gg";
					}
					SetPhase(UpdatePhase.Loading);
					
					WWW MyWww = new WWW(strPicDown);
					MyWww.threadPriority = ThreadPriority.Highest;
					m_downloadingWWW = MyWww;
					yield return MyWww;
					if (MyWww.error != null) {
						this.SetPhase(UpdatePhase.Failed);
						yield break;
					}
					
					SetDetail(Language.Get("Unpacking"));
					string strDir = Application.persistentDataPath + "/";
					byte[] result = MyWww.bytes;
					string strErrMsg = IcZipPack.Unpack(result, strDir);
					if(strErrMsg != null) {
						SetPhase(UpdatePhase.Failed);
						yield break;
					}
					SetDetail(Language.Get("UpdateSuccess"));
					MyTxtResources.LoadActorsTmpFileNew(true);
				}
			}
			
			m_iDownPicAll = -1;
			MyTxtResources.LoadActorsTmpFileNew(false);
		}
		
		int iLocVer = CGameWorld.GetResources().GetResourceVer();
		// Example: local version 7 and SmaVer 10 give 3 pending versions, 8 through 10. A zero or
		// negative difference goes straight to Success.
		m_totalUpdate = m_iSmaVer - iLocVer;
		if (m_totalUpdate > 0) {
			//need update
			IcLog.Log("start ParseVerUpdateInfo");
			if (ParseVerUpdateInfo(iLocVer, m_iSmaVer, iniFile) == false) {
				SetPhase(UpdatePhase.Failed);
				yield break;
			}
			
			string str = "Update?";
			if (m_verUpdateInfoList != null) {
				str = String.Format(Language.Get("resource_update_comfirm"), m_verUpdateInfoList.GetRemainNum(), m_verUpdateInfoList.GetRemainSize().ToString("N"));
			}
			
			// OK starts the download coroutine; Cancel quits the application.
			IcMessageBox.ShowMessage(str, Language.Get("OK"), Language.Get("Cancel"), StartDownLoadAndUpdate, CancelDownloadAndUpdate);
		}
		else {
			this.SetPhase(UpdatePhase.Success);
		}
		
	}
	
	/// <summary>
	/// Reads three integers following the keyword yinku in the CSV text. It returns true only if
	/// the keyword and all three values are found. The out value is set to 0 up front because C#
	/// requires out parameters to be assigned.
	/// </summary>
	bool IsCheckUpdate(out int iInnerCopy, WWW www) {
		int iMaxcopy = 0;
		int iMincopy = 0;
		int iInnerCpy = 0;
		
		iInnerCopy = iInnerCpy;
		IcCSVFile pcFile = CGameWorld.GetResources().GetCSVAsset(www.text);
		if (null == pcFile)
			return false;
		
		if (false == pcFile.SkipToKeyWord(
			"yinku",
			IcCSVFile.NEXTWORD))
			return false;
		
		if (false == pcFile.TextGetInt(
			out iMaxcopy,
			IcCSVFile.NEXTWORD))
			return false;
		
		if (false == pcFile.TextGetInt(
			out iMincopy,
			IcCSVFile.NEXTWORD))
			return false;
		
		if (false == pcFile.TextGetInt(
			out iInnerCpy,
			IcCSVFile.NEXTWORD)) {
			iInnerCopy = iInnerCpy;
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Processes versions in list order. For each one, it fetches md5.txt, then chunks numbered
	/// from one past downloadedCount to the chunk count, each verified against its MD5 before
	/// unpacking into a per-version folder.
	/// </summary>
	IEnumerator DownLoadAndUpdate() {
		if (m_verUpdateInfoList == null || m_verUpdateInfoList.m_info == null) {
			SetPhase(UpdatePhase.Failed);
			yield break;
		}
		
		for (int i = 0; i < m_verUpdateInfoList.m_info.Count; i++) {
			stVerUpdateInfo info = m_verUpdateInfoList.m_info[i];
			
			m_verUpdateInfoList.m_downloadingVersion = info.ver;
			
			string dir = Application.persistentDataPath + "/" + info.ver + "/";
			
			//parse md5 txt
			yield return StartCoroutine(ParseMD5(info));
			// ParseMD5 runs as a coroutine and cannot return a value, so its failure arrives only
			// through m_phase.
			if (m_phase == UpdatePhase.Failed) {
				yield break;
			}
			
			for (int j = info.downloadedCount + 1; j <= info.GetCount(); j++) {
				string strDown = string.Format("{0}/update/{1}/{2}.zip", m_strUrlPrefix, info.ver, j);
				IcLog.Log("start download " + strDown );
				WWW www = new WWW(strDown);
				www.threadPriority = ThreadPriority.Highest;
				
				m_downloadingWWW = www;
				yield return www;
				
				if (!String.IsNullOrEmpty(www.error)) {
					//download failed
					IcLog.LogError("download " + strDown + " failed. /n " + www.error );
					SetPhase(UpdatePhase.Failed);
					yield break;
				}
				
				IcLog.Log("download " + strDown + " success. start md5 verify.");
				
				byte[] bytes = www.bytes;
				// Chunk j is checked against MD5 entry j - 1, because chunk files are numbered
				// from 1 and the list from 0.
				if (false == VerifyMD5(bytes, info.GetMD5(j - 1), strDown)) {
					//verify error
					IcLog.LogError( strDown + " Verify MD5  failed. ");
					SetPhase(UpdatePhase.Failed);
					yield break;
				}
				
				IcLog.Log("verify " + strDown + " OK. start Unpack.");
				
				string errMsg = IcZipPack.Unpack(bytes, dir);
				if (errMsg != null) {
					IcLog.LogError( "Unpack " + strDown + " failed. /n " + errMsg );
					SetPhase(UpdatePhase.Failed);
					yield break;
				}
				
				IcLog.Log( "Unpack " + strDown + " success." );
				
				// Recorded after each unpacked chunk, so a later check can resume after the last
				// completed chunk of this version.
				info.downloadedCount = j;
				 
				UpdateAssetbundleVerInfo();
			}
			
			//update downloaded num
			m_verUpdateInfoList.m_downloadedVersion = info.ver;
			
			// A downloading version of 0 tells the resources object that no version is partly
			// downloaded.
			m_verUpdateInfoList.m_downloadingVersion = 0;
			UpdateAssetbundleVerInfo();
		}
		
	}
	
	IEnumerator ParseMD5(stVerUpdateInfo info) {
		if (info == null) {
			SetPhase(UpdatePhase.Failed);
			yield break;
		}
		
		string strDown = string.Format("{0}/update/{1}/{2}", m_strUrlPrefix, info.ver, "md5.txt");
		IcLog.Log( "start download " + strDown );
		
		WWW www = new WWW(strDown);
		www.threadPriority = ThreadPriority.Highest;
		
		m_downloadingWWW = www;
		yield return www;
		
		if (!String.IsNullOrEmpty(www.error)) {
			//download failed
			IcLog.LogError("download " + strDown + " failed. /n " + www.error );
			SetPhase(UpdatePhase.Failed);
			yield break;
		}
		
		IcLog.Log( "download " + strDown + " success." );
		if (!ParseMD5(www.text, info)) {
			SetPhase(UpdatePhase.Failed);
			yield break;
		}
	}
	
	/// <summary>
	/// md5.txt holds one checksum per chunk separated by '|'. Example: "a|b|c" is accepted only
	/// when the version lists exactly three sizes.
	/// </summary>
	bool ParseMD5(string str, stVerUpdateInfo info) {
		if (string.IsNullOrEmpty(str) || info == null) {
			return false;
		}
		
		info.md5 = str.Split('|');
		if (info.md5 == null || info.md5.Length != info.GetCount()) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// A null expected checksum, which GetMD5 returns for an out-of-range index, fails
	/// verification. The comparison is exact string equality with the CUtil.Md5Sum output.
	/// </summary>
	bool VerifyMD5(byte[] bytes, string md5, string fileName) {
		if (bytes == null || string.IsNullOrEmpty(md5)) {
			return false;
		}
		
		string checkSum = CUtil.Md5Sum(bytes);
		if (checkSum != md5) {
			IcLog.LogError("VerifyMD5 failed. file = " + fileName + ", downloaded bytes md5 = " + checkSum + ", should be = " + md5);
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Builds one entry per pending version from its section, whose size value lists chunk sizes
	/// separated by '|'. A missing section or a size parsed as 0 aborts the whole parse. The list
	/// totals are computed once all versions are added.
	/// </summary>
	bool ParseVerUpdateInfo(int locVer, int newestVer, IcIniFile iniFile) {
		if (iniFile == null) {
			return false;
		}
		
		for (int ver = locVer + 1; ver <= newestVer; ver++) {
			string verStr = ver.ToString();
			CIniSection iniSec = iniFile.GetSection(verStr);
			if (iniSec == null) {
				return false;
			}
			
			string sizeValue = iniSec.GetValue("size");
			string[] verInfos = sizeValue.Split('|');
			if (verInfos == null || verInfos.Length < 1) {
				return false;
			}
			
			stVerUpdateInfo info = new stVerUpdateInfo(ver);
			
			for (int i = 0; i < verInfos.Length; i++) {
				long sprVerSize = CUtil.ParseLong(verInfos[i]);
				
				if (sprVerSize == 0) {
					return false;
				}
				
				info.size.Add(sprVerSize);
			}
			
			//断点续传
			if (ver == locVer + 1 && ver == CGameWorld.GetResources().m_downloadingVersion) {
				info.downloadedCount = CGameWorld.GetResources().m_downloadedCount;
			}
			
			info.CalcTotalSize();
			m_verUpdateInfoList.AddInfo(info);
		}
		
		m_verUpdateInfoList.CalcTotalSize();
		m_verUpdateInfoList.CalcTotalNum();
		
		return true;
	}
	
	/// <summary>
	/// Copies update addresses and version numbers into the statics. int.TryParse writes 0 on
	/// failure, so a missing SmaVer yields 0 and no resource update.
	/// </summary>
	bool ParseCopyRight(CIniSection iniSec) {
		if (iniSec == null) {
			return false;
		}
		
		string CodeVer = iniSec.GetValue("CodeVer");
		string SmaVer = iniSec.GetValue("SmaVer");
		string TxtVer = iniSec.GetValue("TxtVer");
		string PicVer = iniSec.GetValue("PicVer");
		string ActVer = iniSec.GetValue("ActVer");
		string ShenHeVer = iniSec.GetValue("ShenHeVer");
		
		m_strUpdateUrl = iniSec.GetValue("UpdateUrl");
		m_strWebKey = iniSec.GetValue("MiYao");
		m_strDownUrl = iniSec.GetValue("DownExe");
		int.TryParse(CodeVer,out m_iPackVer);
		int.TryParse(SmaVer,out m_iSmaVer);
		int.TryParse(TxtVer,out m_iTxtVer);
		int.TryParse(PicVer,out m_iPicVer);
		int.TryParse(ActVer,out m_iActVer);
		int.TryParse(ShenHeVer,out m_iShenHeVer);
		
		CConfig pCon = CGameWorld.GetGameConfig().GetCurConfig();
		if (pCon == null ) {
			return false;
		}
		
		int copy = pCon.m_iGamePackCopy;
		// Example: pack copy 3 against CodeVer 4 calls NewBundle and returns false, which ends
		// CheckUpdate. A pack copy of 4 or more continues.
		if( copy >= m_iPackVer ){
			return true;
		}
		CGameWorld.GetApp().NewBundle();
		return false;
	}
	
	bool ParseGetLvlUpdate(CIniSection iniSec) {
		if(iniSec == null)
			return false;
		
		int iMax = 0;
		int.TryParse(iniSec.GetValue("max"),out iMax);
		
		MyTxtResources.m_strLvlup1Url = iniSec.GetValue("Update1Url");
		MyTxtResources.m_strLvlup2Url = iniSec.GetValue("Update2Url");
		string strKey = string.Empty;
		// Entries are keyed from 1 to max; keys already present are kept, so later checks do not
		// replace them.
		for(int i=1 ; i<= iMax; i ++)
		{
			stLvlUpdateInfo pLvlUpInfo = new stLvlUpdateInfo();
			
			strKey = string.Format("file{0}",i);
			string strValue = iniSec.GetValue(strKey);
			pLvlUpInfo.strFileName = strValue;
			
			strKey = string.Format("filenum{0}",i);
			strValue = iniSec.GetValue(strKey);
			int.TryParse(strValue,out pLvlUpInfo.iFileLeng);
			
			if( false == MyTxtResources.m_oLvlUpFiles.ContainsKey(i) )
				MyTxtResources.m_oLvlUpFiles.Add(i, pLvlUpInfo);
		}
		
		return true;
	}
	
	/// <summary>
	/// A max below 1 leaves the SDK manager untouched. Otherwise congzhi1 through congzhi{max} fill
	/// the array in order; int.Parse throws instead of defaulting on a missing or non-numeric
	/// value.
	/// </summary>
	bool ParseGetZhiFu(CIniSection iniSec) {
		if(iniSec == null)
			return false;
		
		int iMax = 0;
		int.TryParse(iniSec.GetValue("max"),out iMax);
		if(iMax < 1)
			return true;
		CGameWorld.GetSDKManager().m_iMax = iMax;
		CGameWorld.GetSDKManager().m_iZhiFu = new int[iMax];
		
		string strKey = string.Empty;
		for(int i=0 ; i<iMax; i ++)
		{
			strKey = string.Format("congzhi{0}",(i+1));
			string strValue = iniSec.GetValue(strKey);
			CGameWorld.GetSDKManager().m_iZhiFu[i] = int.Parse(strValue);
		}
		
		return true;
	}
	
	bool ParseGetWebUrl(CIniSection iniSec){
		if(iniSec == null)
			return false;
		// The list is rebuilt on every check, pairing url{i} with urlName{i} by index.
		IcUIDataManager.m_strWebUrl.Clear();
		
		int iMax = 0;
		int.TryParse(iniSec.GetValue("max"),out iMax);
		
		string strKey = string.Empty;
		string[] strUrls = new string[iMax];
		for(int i=0 ; i<iMax; i ++)
		{
			strKey = string.Format("url{0}",(i+1));
			string strValue = iniSec.GetValue(strKey);
			strUrls[i] = strValue;
		}
		for(int i=0 ; i<iMax; i ++)
		{
			strKey = string.Format("urlName{0}",(i+1));
			string strValue = iniSec.GetValue(strKey);
			stWebUrl data = new stWebUrl();
			data.m_strUrl = strUrls[i];			// 网址
			data.m_urlName = strValue;			// 名称
			IcUIDataManager.m_strWebUrl.Add(data);
		}
		
		string strValues = iniSec.GetValue("Minisite");
		CGameWorld.m_Minisite = strValues;
		strValues = iniSec.GetValue("strForum");
		CGameWorld.m_strForum = strValues;
		strValues = iniSec.GetValue("gonggao");
		CGameWorld.m_gonggao = strValues;
		strValues = iniSec.GetValue("zuce");
		CGameWorld.m_zuce = strValues;
		strValues = iniSec.GetValue("serverlistWeb");
		CGameWorld.m_TuijianServerlistWeb = strValues;
		
		return true;
	}
	
	/// <summary>
	/// Every key is parsed into the shared iValue; TryParse resets it to 0 on failure, so a missing
	/// key stores 0. RiderBaoShi becomes true for any nonzero value.
	/// </summary>
	bool ParseOpenOnOff(CIniSection iniSec){
		if(iniSec == null)
			return false;
		
		int iValue = 0;
		int.TryParse(iniSec.GetValue("QianghuaLvl"),out iValue);
		CGameWorld.m_FangjuLvlMax = iValue;
		
		int.TryParse(iniSec.GetValue("FuJiangShengPin"),out iValue);
		CGameWorld.m_FujiangShengpin = iValue;
		
		int.TryParse(iniSec.GetValue("ZengjiaKong"),out iValue);
		CGameWorld.m_ZengjiaKong = iValue;
		
		int.TryParse(iniSec.GetValue("GuildYule"),out iValue);
		CGameWorld.m_iGuildYule = iValue;
		
		int.TryParse(iniSec.GetValue("GrowUpWeaponOpenLvl"),out iValue);
		CGameWorld.m_GrowUpWeaponOpenLvl = iValue;
		
		int.TryParse(iniSec.GetValue("IShangGuoFightTime"),out iValue);
		CGameWorld.g_iShangGuoFightTime = iValue;
		
		int.TryParse(iniSec.GetValue("IMinShangGuoLvl"),out iValue);
		CGameWorld.g_iMinShangGuoLvl = iValue;
		
		int.TryParse(iniSec.GetValue("RiderBaoShi"),out iValue);
		CGameWorld.m_bRiderBaiShi = (iValue==0)?false:true;
		
		int.TryParse(iniSec.GetValue("GuozhanDaojishiTime"),out iValue);
		CGameWorld.m_iDaojishiTime = iValue;
		return true;
	}
	
	bool ParseOpenUi(CIniSection iniSec){
		if(iniSec == null)
			return false;
		
		IcOpActivityManager.ClearActivityUIState();
		
		// The IP is replaced only when update.txt supplies a non-empty value.
		CGameWorld.IP = string.IsNullOrEmpty(iniSec.GetValue("IP"))?CGameWorld.IP: iniSec.GetValue("IP");
		return true;
	}
	
	// shenheActivity 或者opActivity
	bool ParseOpActivity(CIniSection iniSec){
		if(iniSec == null)
			return false;
		
		// clear
		IcOpActivityData.ClearActivities();
		
		// Only keys whose value is exactly "1" are enabled; activities from a previous check were
		// cleared just above.
		foreach (KeyValuePair<string, string> pair in iniSec.keyValuePairs) {
			if(pair.Value == "1"){
				string key = pair.Key;
				IcOpActivityData.PushActivity(key);
			}
		}
		
		return true;
	}
}

/// <summary>
/// One resource version: its chunk sizes in file order, how many chunks are already unpacked, and
/// its MD5 list, aligned by index with the sizes.
/// </summary>
class stVerUpdateInfo {
	public int ver = 0;
	public List<long> size = new List<long>();
	public int downloadedCount = 0;
	public string[] md5 = null;
	
	long m_totalSize = 0;
	
	public stVerUpdateInfo(int ver) {
		this.ver = ver;
	}
	
	public int GetCount() {
		return size.Count;
	}
	
	public string GetMD5(int idx) {
		if (md5 != null && idx >= 0 && idx < md5.Length) {
			return md5[idx];
		}
		return null;
	}
	
	/// <summary>
	/// ParseVerUpdateInfo calls this once, after all sizes are added; it adds onto m_totalSize
	/// rather than resetting it.
	/// </summary>
	public void CalcTotalSize() {
		for (int i = 0; i < size.Count; i++) {
			m_totalSize += size[i];
		}
	}
	
	public long GetTotalSize() {
		return m_totalSize;
	}
	
	/// <summary>
	/// Sums the finished chunks plus the current chunk's share. Example: sizes 100, 200 and 300
	/// with one chunk done and percent 0.5 give 100 + 100 = 200 bytes.
	/// </summary>
	public long GetDownloadedSize(float percent = 0) {
		if (downloadedCount == size.Count) {
			return m_totalSize;
		}
		
		long bytes = 0;
		
		int i = 0;
		for (i = 0; i < downloadedCount; i++) {
			bytes += size[i];
		}
		
		if (percent > 0 && i < size.Count) {
			bytes += (long) (size[i] * percent);
		}
		
		return bytes;
	}
}
