/*
 * Shows a web page in a native web view fitted to the screen rectangle between two anchor
 * transforms. Start hooks up the close button and starts a coroutine. One frame later the
 * coroutine turns the anchors into pixel margins through the UI camera, gets or adds the
 * WebViewObject on m_luntanObj with those margins, and loads the URL stored by SetUrl. The URL is
 * read only once, so SetUrl has to run before that frame has passed.
 */
using UnityEngine;
using System.Collections;

public class IcLunTanPanelManage : MonoBehaviour 
{
    //获取margin
    const int Left_Num = 0;
    const int Top_Num = 1;
    const int Right_Num = 2;
    const int Bottom_Num = 3;
    const int Max_Margin_Num = 4;

    private string m_strUrl = string.Empty;  
    [SerializeField]
    private Transform m_luntanAnchorTopLeft;
    [SerializeField]
    private Transform m_luantanAnchorDownRight;
    [SerializeField]
    private GameObject m_luntanObj;
    private WebViewObject m_luntanWebview;
    
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private UITexture m_bg;
    /// <summary>
    /// Pixel margins indexed by the Left, Top, Right and Bottom constants; they stay zero when
    /// InitTermsMargin returns early.
    /// </summary>
    int[] m_luantanMargins = new int[Max_Margin_Num];	

    

	void Start () 
    {
         if(m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }

        InitTerm();
	}

    void InitTerm()
    {
        StartCoroutine(TermsAtor());
    }

    IEnumerator TermsAtor()       //协程初始化
    {
        // Waiting one frame means a SetUrl call made in the same frame the panel was created is
        // already stored when ShowTermsWebView reads m_strUrl.
        yield return null;

        // Order matters: the margins must exist before InitTermsWebView passes them on, and the
        // web view must exist before a URL is loaded.
        InitTermsMargin();
        InitTermsWebView();
        ShowTermsWebView();
    }

    void InitTermsMargin()
    {
        Camera pCamera = CGameWorld.GetCameraManager().uiCamera;

        if( m_luntanAnchorTopLeft == null || m_luantanAnchorDownRight == null || pCamera == null)
            return;

        Vector3 pTopLeft = pCamera.WorldToScreenPoint(m_luntanAnchorTopLeft.position);
        Vector3 pDownRight = pCamera.WorldToScreenPoint(m_luantanAnchorDownRight.position);

        // Screen points start at the bottom left, so top and right are measured from the far
        // edges. On 1280x720, with top-left at (100, 650) and down-right at (1180, 50), the
        // margins are 100, 70, 100, 50.
        m_luantanMargins[Left_Num] = (int)pTopLeft.x;
        m_luantanMargins[Top_Num] = Screen.height - (int)pTopLeft.y;
        m_luantanMargins[Right_Num] = Screen.width - (int)pDownRight.x;
        m_luantanMargins[Bottom_Num] = (int)pDownRight.y;
    }

    void InitTermsWebView()           //初始化网页
    {
         WebViewObject pWebview = m_luntanObj.GetComponent<WebViewObject>();
         if(pWebview == null)
         {
             pWebview = m_luntanObj.AddComponent<WebViewObject>();
         }
        
        m_luntanWebview = pWebview;
        m_luntanWebview.Init(null);
        m_luntanWebview.SetMargins(m_luantanMargins[Left_Num], m_luantanMargins[Top_Num], m_luantanMargins[Right_Num], m_luantanMargins[Bottom_Num]);
        m_luntanWebview.SetVisibility(true);
        m_luntanWebview.MakeTransparentWebViewBackground();

        Vector3 pos = m_luntanWebview.transform.localPosition;
        m_luntanWebview.transform.localPosition = new Vector3(pos.x,pos.y,-10);
    }
    
    void ShowTermsWebView()          //显示页面
    {
        if(null == m_luntanWebview)
            return ;
        
        // An empty URL leaves the view visible with no page loaded.
        if( !string.IsNullOrEmpty(m_strUrl))
        {
            m_luntanWebview.LoadURL(m_strUrl);
        }
    }

    public void SetUrl(string surl)
    {
        m_strUrl = surl;
    }

    void TriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }

    void SetBGScale()
    {
        Vector2 vecSceenSize = CGameWorld.GetUIDataManager().GetScreenVector();
        m_bg.cachedTransform.localScale = new Vector3(vecSceenSize.x, vecSceenSize.y, 1);
    }
}
