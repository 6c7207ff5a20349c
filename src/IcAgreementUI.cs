/*
 * Shows a registration agreement panel with agree and refuse buttons. Outside the Windows editor,
 * it also places a native web view over the panel. Start localizes and wires the buttons, then
 * runs StartWebView. StartWebView first measures the screen rectangle between two anchor objects
 * (InitMargin), then creates the WebViewObject with those margins (InitWebView), then loads the
 * page (LoadWebView). Measuring comes first so the measured margins, not the fallback ones, reach
 * SetMargins. Agreeing starts the SDK login UI and hides both the view and the panel; refusing
 * quits the application.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 注册协议
/// </summary>
public class IcAgreementUI : MonoBehaviour {

    [SerializeField]
    private GameObject m_AgreeBtn;
    [SerializeField]
    private GameObject m_RefuseBtn;

    private CConfig m_pCurConfig;

    [SerializeField]
    private GameObject m_anchorTopLeft = null;
    [SerializeField]
    private GameObject m_anchorDownRight = null;

    private WebViewObject webViewObject;

	private stWebFig m_pInfo;

    /// <summary>
    /// Fallback margins in pixels, passed to SetMargins when InitMargin returns early because an
    /// anchor or the UI camera is missing.
    /// </summary>
    private int m_margin_left = 205;
    private int m_margin_top = 140;
    private int m_margin_right = 214;
    private int m_margin_bottom = 65;

    // Use this for initialization
    void Start ()
    {
        gameObject.transform.localPosition = new Vector3(0, 0, -600f);

        if (m_AgreeBtn != null)
        {
            m_AgreeBtn.GetComponent<UILabel>().text = Language.Get("FriendText_1");
            UIEventListener.Get(m_AgreeBtn).onClick = OnAgreeBtn;
        }

        if (m_RefuseBtn != null)
        {
            m_RefuseBtn.GetComponent<UILabel>().text = Language.Get("Tips_Refuse");
            UIEventListener.Get(m_RefuseBtn).onClick = OnRefuseBtn;
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }

        /// 注册WebView
        string url = "https://publisher.example/game/license-agreement-bahasa.html";
        // StartWebView does all its work before any yield, so the whole web view setup runs during
        // this call rather than on a later frame.
        StartCoroutine(StartWebView(url));
    }

    // Update is called once per frame
    void Update ()
    {
        
    }

    private void OnAgreeBtn(GameObject go)
    {
        IcLoginPanelManager tPanel = IcCommonUIManager.Instance.LoginPanelManage;
        if(tPanel != null)
        {
            tPanel.LoadingSDKUI();
        }

        // webViewObject stays null when the view was never created, as in the Windows editor.
        if (null != webViewObject)
        {
            webViewObject.SetVisibility(false);
        }
        gameObject.SetActive(false);
    }
    private void OnRefuseBtn(GameObject go)
    {
        Application.Quit();
    }

    /// <summary>
    /// 开始游戏界面的webView
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator StartWebView(string url)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            yield break;
        }

        this.InitMargin();
        InitWebView();
        ShowWebView(url);
    }
    
    private void InitMargin()
    {

        Camera camera = CGameWorld.GetCameraManager().uiCamera;

        if (m_anchorTopLeft == null || m_anchorDownRight == null || camera == null)
        {
            return;
        }

        // Screen points have their origin at the bottom-left, so the top and right margins are
        // measured back from Screen.height and Screen.width. Example on a 1280x720 screen: a
        // top-left anchor at (205, 580) and a bottom-right anchor at (1066, 65) give left 205, top
        // 140, right 214 and bottom 65, the same as the fallback values.
        Vector3 pSrcTopLeft = camera.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 pSrcDownRight = camera.WorldToScreenPoint(m_anchorDownRight.transform.position);

        m_margin_left = (int)pSrcTopLeft.x;
        m_margin_top = Screen.height - (int)pSrcTopLeft.y;
        m_margin_right = Screen.width - (int)pSrcDownRight.x;
        m_margin_bottom = (int)pSrcDownRight.y;
    }

    private void InitWebView()
    {
        // SetMargins reads the margin fields once here, so InitMargin must already have run for
        // the anchors to take effect.
        webViewObject = gameObject.AddComponent<WebViewObject>();
        webViewObject.Init();
        webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
        webViewObject.SetVisibility(true);
        webViewObject.MakeTransparentWebViewBackground();

        Vector3 oldPos = webViewObject.transform.localPosition;
        webViewObject.transform.localPosition = new Vector3(oldPos.x, oldPos.y, -600);
    }

    private void ShowWebView(string url)
    {
        LoadWebView(url);
    }

    private void LoadWebView(string Url)
    {
        if (null == webViewObject)
        {
            return;
        }

        // Only the listed platforms load the URL; on any other platform the view is created and
        // made visible with no page loaded.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:        /// 用最新的第三方插件
                webViewObject.LoadURL(Url);
                break;
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:       /// 用老的第三方的代码
                webViewObject.LoadURL(Url);
                break;
            default:
                break;
        }
    }
}
