/*
 * Opens a signed forum page in a web view. Start builds the URL from m_strForum, filled with the
 * user name, server id, URL-encoded role name, server time and an MD5 sign. On Android it hands
 * that URL to the Java activity's OpenWebView, and the close button and OnDestroy call
 * CloseWebview. ShowWebFirsts holds the in-Unity WebViewObject route: after one frame it turns two
 * UI anchors into screen margins, creates and sets up the WebViewObject, then loads the URL.
 * ParseWebFig reads CSV text that has a row count and two words per row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 热点
/// </summary>
public class IcWebpage : MonoBehaviour
{
    [SerializeField]
    private GameObject m_anchorTopLeft;
    [SerializeField]
    private GameObject m_anchorDownRight;
    [SerializeField]
    private GameObject m_button;
    public WebViewObject webViewObject;
    public GameObject webViewObj;
    private string Url;
    static AndroidJavaObject m_AndroidUnityActivity;
    /// <summary>
    /// Default margins in pixels, which InitMargin replaces with values taken from the anchors.
    /// </summary>
    private int m_margin_left = 205;
    private int m_margin_top = 140;
    private int m_margin_right = 214;
    private int m_margin_bottom = 65;

    void Start()
    {
        UIEventListener.Get(this.m_button, 0).onClickIndex += new UIEventListener.VoidDelegateIndex(this.ruleButton);

        string cmdStr = CGameWorld.m_strForum;
        string userName = CGameWorld.GetApp().UserName;
        string serverId = CGameWorld.GetApp().ServerId.ToString();
        string charName = CGameWorld.MainRole().GetName();
        charName = CUtil.UrlEncodeutf(charName);
        string time = CGameWorld.GetApp().serverTime.ToString();
        string key = IcUpdateAssistant.m_strWebKey;
        // The sign is the MD5 of this whole query string after ToUpper, so every value, including
        // the already URL-encoded role name, enters the hash in upper case.
        string srcStr = "fgame=fmzlm2" + "&username=" + userName + "&role=" + charName + "&areaid=" + serverId + "&time=" + time + "&key=" + key;
        string sign = CUtil.Md5(srcStr.ToUpper());
        IcLog.Log(string.Format("bbs sign={0}", sign));
        // m_strForum is filled as {0} user name, {1} server id, {2} role name, {3} time and {4}
        // sign.
        this.Url = string.Format(cmdStr, userName, serverId, charName, time, sign);
        IcLog.Log(string.Format("bbs Url={0}", this.Url));

        // On other platforms Start only builds the URL.
        if (Application.platform == RuntimePlatform.Android)
        {
            OpenWebview();
        }
    }

    void ruleButton(GameObject go, int iIndex)
    {
        // Closes the Android view before removing the WebpageUI window; OnDestroy then closes it
        // again when the window is destroyed.
        if (Application.platform == RuntimePlatform.Android)
        {
            CloseWebview();
        }
        IcCommonUIManager.Instance.DeleteWindow("WebpageUI");
    }

    void OnDestroy()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            CloseWebview();
        }
    }

    private bool ParseWebFig(string result)
    {
        IcLog.AddLogText("ParseWebFig:" + result);
        // Strips the space after each line break before handing the text to IcCSVFile.
        result = result.Replace("\n ", "\n");
        IcCSVFile pCSV = new IcCSVFile(result);
        if (pCSV == null)
        {
            return false;
        }

        // Expects the keyword yinku, then the row count on the next line, then each row as a URL
        // word and a name word; any missing value fails the whole parse.
        if (!pCSV.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int rowCount = 0;
        if (!pCSV.TextGetInt(out rowCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i = 0;
        stWebFig pWebFig = null;
        for (i = 0; i < rowCount; ++i)
        {
            pWebFig = new stWebFig();
            if (!pCSV.TextGetString(out pWebFig.strUrl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pCSV.TextGetString(out pWebFig.szName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pCSV.NextLine();
        }

        // Returns true only when all rowCount entries were read; the parsed entries are not kept.
        if (i == rowCount)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator ShowWebFirsts()
    {
        //等待一帧，是因为在unity4.6.6中遇到无法获取canvas的坐标，等待一帧可解决
        yield return null;
        InitMargin();
        InitWebView();
        ShowWebView(true);
    }

    private void InitMargin()
    {
        Camera pCamera = CGameWorld.GetCameraManager().uiCamera;
        Vector3 pTopLeft = pCamera.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 pDownRight = pCamera.WorldToScreenPoint(m_anchorDownRight.transform.position);

        // Unity screen coordinates start at the bottom left, so top and right are measured from
        // Screen.height and Screen.width. On a 1280x720 screen, a top-left anchor at (205, 580)
        // and a bottom-right anchor at (1066, 65) give 205, 140, 214 and 65.
        m_margin_left = (int)pTopLeft.x;
        m_margin_top = Screen.height - (int)pTopLeft.y;
        m_margin_right = Screen.width - (int)pDownRight.x;
        m_margin_bottom = (int)pDownRight.y;
    }

    private void InitWebView()
    {
        webViewObject = webViewObj.AddComponent<WebViewObject>();
        webViewObject.Init();

        webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
        webViewObject.SetVisibility(true);

        webViewObject.MakeTransparentWebViewBackground();

        Vector3 pos = webViewObject.transform.localPosition;
        // Only z changes, to -10; x and y keep their values.
        webViewObject.transform.localPosition = new Vector3(pos.x, pos.y, -10);
    }

    void ShowWebView(bool bfirst = false)
    {
        LoadWebView();
    }

    private void LoadWebView()
    {
        IcLog.AddLogText("LoadWebView:" + this.Url);
        // Both case groups load the same URL, and platforms that are not listed load nothing.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.Android:
                IcLog.AddLogText("LoadWebView:" + this.Url);
                webViewObject.LoadURL(this.Url);
                break;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXPlayer:
                webViewObject.LoadURL(this.Url);
                break;
        }
    }

    public void OpenWebview()
    {
        // Fetches the current Unity activity through UnityPlayer and calls its Java OpenWebView
        // with the URL. The using blocks dispose the Java references after the call, so each call
        // fetches the activity again.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (m_AndroidUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                m_AndroidUnityActivity.Call("OpenWebView", this.Url);
            }
        }
    }

    public void CloseWebview()
    {
        // Uses the same activity lookup as OpenWebview, then calls CloseWebView with no arguments.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (m_AndroidUnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                m_AndroidUnityActivity.Call("CloseWebView");
            }
        }
    }
}
