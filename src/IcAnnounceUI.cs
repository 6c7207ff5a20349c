/*
 * Shows an announcement window. Awake reads the current config and downloads text from an
 * area-specific address, then parses it into url and name pairs. Each pair gets a side button, the
 * first being the template itself. One frame later, screen margins are measured from anchors, a
 * web view is created inside them and the first page is loaded. Clicking a side button highlights
 * it and loads its page. A separate terms-of-use group stores an acceptance flag in PlayerPrefs
 * and sets up two more web views that load fixed pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcAnnounceUI : MonoBehaviour
{
	[SerializeField]
	private UiClickButton m_CloseBtn;

	//WebView 
	private string Url;
	private WebViewObject webViewObject;
	/// <summary>
	/// Fallback pixel margins, used by InitWebView when InitMargin returns early because an anchor
	/// or the UI camera is missing.
	/// </summary>
	private int m_margin_left = 205;
	private int m_margin_top = 140;
	private int m_margin_right = 214;
	private int m_margin_bottom = 65;
	[SerializeField]
	private GameObject m_anchorTopLeft;
	[SerializeField]
	private GameObject m_anchorDownRight;
	[SerializeField]
	private Transform m_SelectImg;
	private CConfig m_pCurConfig;
	/// <summary>
	/// Holds one entry per parsed row, in the same order as m_oWebFig, so a button index is also a
	/// page index.
	/// </summary>
	private List<UiClickButton> m_MainBtn = new List<UiClickButton>(8);

	[SerializeField]
	private GameObject m_SrcBase;
	private List<stWebFig> m_oWebFig = new List<stWebFig>();
	private Vector3 mStartPos;
	private Transform mSrcParent;

	/// <summary>
	/// Left_Num through Bottom_Num index the four-slot margin arrays.
	/// </summary>
	private const int Left_Num = 0;
	private const int Top_Num = 1;
	private const int Right_Num = 2;
	private const int Bottom_Num = 3;
	private const int Max_Margin_Num = 4;
	[SerializeField]
	private GameObject m_announceObj;
	[SerializeField]
	private GameObject m_announcePanel;
	[SerializeField]
	private GameObject m_termsPanel;
	private int m_gameTerm;

	private int[] m_personalTermMargins = new int[Max_Margin_Num];
	private int[] m_termMargins = new int[Max_Margin_Num];
	[SerializeField]
	private Transform m_perAnchorTopLeft;
	[SerializeField]
	private Transform m_perAnchorDownRight;
	[SerializeField]
	private Transform m_termAnchorTopLeft;
	[SerializeField]
	private Transform m_termAnchorDownRight;
	[SerializeField]
	private GameObject m_perObj;
	[SerializeField]
	private GameObject m_termObj;
	private WebViewObject m_perWebview;
	private WebViewObject m_termWebview;

	[SerializeField]
	private UIToggle m_perCheck;

	[SerializeField]
	private UIToggle m_termCheck;

	[SerializeField]
	private GameObject m_agreeButton;

	private void Awake()
	{
		// The close handler is registered before the download starts, so the window can be closed
		// even if loading fails.
		m_CloseBtn.AddOnClick(ClickCloseBtn, -1);
		AfterInitAnnounce();
	}

	private void AfterInitAnnounce()
	{
		m_pCurConfig = CGameWorld.GetGameConfig().GetCurConfig();
		if (m_pCurConfig == null)
		{
			// Without a config no download happens, so no buttons or web view are created.
			return;
		}
		// m_gonggao acts as a format string, and the area value is placed into it.
		string strUrl = string.Format(CGameWorld.m_gonggao, m_pCurConfig.m_strUrlArea);
		StartCoroutine(WWWWebFig(strUrl));
	}

	private IEnumerator WWWWebFig(string strUrl)
	{
		WWW www = new WWW(strUrl);
		yield return www;
		// A non-null error is logged and the coroutine ends, so neither buttons nor a web view are
		// built.
		if (www.error != null)
		{
			IcLog.LogWarning("WWWWebFig error is :" + www.error);
			yield break;
		}
		onComplete(www.text);
	}

	private void onComplete(string result)
	{
		ParseWebFig(result);
		Transform transform = m_SrcBase.transform;
		// The template's position and parent are captured before AddMainBtn reuses it, so every
		// button, including clones, is laid out from the same origin.
		mStartPos = transform.localPosition;
		mSrcParent = transform.parent;
		for (int i = 0; i < m_oWebFig.Count; i++)
		{
			AddMainBtn(m_oWebFig[i], i);
		}
		// Margins and the web view are set up in a coroutine, which starts them after the buttons
		// exist.
		StartCoroutine(ShowWebFirst());
	}

	private IEnumerator ShowWebFirst()
	{
		// Waits one frame before reading anchor screen positions.
		yield return null;
		InitMargin();
		InitWebView();
		ShowWebView(0);
	}

	private IEnumerator ShowWebFirsts(int inxd)
	{
		yield return null;
		InitWebView();
		ShowWebView(inxd);
	}

	private bool ParseWebFig(string result)
	{
		m_oWebFig.Clear();
		// Drops a single space that follows a line break before the CSV parser reads the text.
		result = result.Replace("\n ", "\n");
		IcCSVFile icCSVFile = new IcCSVFile(result);
		if (icCSVFile == null)
		{
			return false;
		}
		// The expected layout is the keyword, then a row count on the next line, then that many
		// rows of url followed by name. For example, a count of 2 reads two rows. Any missing
		// field returns false and keeps the rows already added.
		if (!icCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}
		int value_num = 0;
		if (!icCSVFile.TextGetInt(out value_num, IcCSVFile.NEXTLINE))
		{
			return false;
		}
		int row = 0;
		stWebFig stWebFig = null;
		for (row = 0; row < value_num; row++)
		{
			stWebFig = new stWebFig();
			if (!icCSVFile.TextGetString(out stWebFig.strUrl, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetString(out stWebFig.szName, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			m_oWebFig.Add(stWebFig);
			icCSVFile.NextLine();
		}
		// The loop only ends normally with row equal to value_num, so reaching this line means
		// every row was read.
		return (row == value_num) ? true : false;
	}

	private void AddMainBtn(stWebFig webFig, int iIdx)
	{
		GameObject gameObject = null;
		// Index 0 reuses the template object; later indices are clones. The name follows the
		// pattern index+1 padded to two digits, so entry 0 named "News" becomes "Web01-News".
		if (iIdx == 0)
		{
			gameObject = m_SrcBase;
		}
		else
		{
			gameObject = Object.Instantiate(m_SrcBase);
		}
		CUtil.AddChild(mSrcParent, gameObject.transform, mStartPos, iIdx, 95, true);
		gameObject.name = $"Web{iIdx + 1:D2}-{webFig.szName}";
		UiClickButton component = gameObject.GetComponent<UiClickButton>();
		if (null != component)
		{
			component.SetBtnLbl(webFig.szName);
			component.AddOnClick(ClickMainBtn, iIdx);
		}
		// The component is added even when it is null, which keeps indices aligned with m_oWebFig.
		m_MainBtn.Add(component);
	}

	private void InitWebView()
	{
		// A new component is added on each call. ClickMainBtn reaches this only while
		// webViewObject is null.
		webViewObject = m_announceObj.AddComponent<WebViewObject>();
		webViewObject.Init(null);
		webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
		webViewObject.SetVisibility(true);
		webViewObject.MakeTransparentWebViewBackground();

		Vector3 vec3 = webViewObject.transform.localPosition;
		webViewObject.transform.localPosition = new Vector3(vec3.x, vec3.y, -10);
	}


	private void ShowWebView(int iWAIdx)
	{
		// Out-of-range indices, including any index when parsing produced no rows, load nothing.
		if (iWAIdx < 0 || iWAIdx >= m_oWebFig.Count)
		{
			return;
		}

		UiClickButton uiClickButton = m_MainBtn[iWAIdx];
		if (null != uiClickButton)
		{
			// The selection marker is moved under the clicked button and centred on it.
			m_SelectImg.transform.parent = uiClickButton.cachedTransform;
			m_SelectImg.localPosition = Vector3.zero;
		}
		LoadWebView(m_oWebFig[iWAIdx]);
	}

	private void LoadWebView(stWebFig webFig)
	{
		if (null == webViewObject)
		{
			return;
		}
		Url = webFig.strUrl;
		webViewObject.LoadURL(Url);
	}

	//侧边栏点击切换
	private void ClickMainBtn(int iBtnIdx)
	{
		for (int i = 0; i < m_MainBtn.Count; i++)
		{
			// Every button is reset to one sprite, and then the clicked button gets the other.
			m_MainBtn[i].SetBtnSpr("iconN_002");
		}
		m_MainBtn[iBtnIdx].SetBtnSpr("iconN_001");

		// When no web view exists yet, creation and loading are deferred a frame through
		// ShowWebFirsts, which does not recompute margins.
		if (webViewObject == null)
		{
			StartCoroutine(ShowWebFirsts(iBtnIdx));
			return;
		}

		ShowWebView(iBtnIdx);
	}

	private void ClickCloseBtn(int iBtnIdx)
	{
		IcCommonUIManager.Instance.DeleteWindow("announcepanel",false);
		// The map window is reactivated only when the UI manager still has it.
		if(CGameWorld.GetUIManager().IsHasWindow(IcCommonUIManager.Instance.GetMapType())){
			IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true);}
	}

	private void InitMargin()
	{
		Camera uiCamera = CGameWorld.GetCameraManager().uiCamera;
		if (m_anchorTopLeft == null || m_anchorDownRight == null || uiCamera == null)
		{
			return;
		}
		Vector3 vector = uiCamera.WorldToScreenPoint(m_anchorTopLeft.transform.position);
		Vector3 vector2 = uiCamera.WorldToScreenPoint(m_anchorDownRight.transform.position);
		// Screen coordinates start at the bottom-left, so the top margin is the height minus the
		// top-left anchor's y, and the bottom margin is the bottom-right anchor's y. On a 1280x720
		// screen with the top-left anchor at (205, 580), left is 205 and top is 140.
		m_margin_left = (int)vector.x;
		m_margin_top = Screen.height - (int)vector.y;
		m_margin_right = Screen.width - (int)vector2.x;
		m_margin_bottom = (int)vector2.y;
	}

	private void InitAnnounce()
	{
		// Repeats the config read and the download.
		AfterInitAnnounce();
	}

	//----------------------------------------------------------------------------------
	//terms of user
	//WebView
	private int GameTerms
	{
		get { return m_gameTerm; }
		set { m_gameTerm = value; }
	}

	private bool IsHasTerms{ get; set; }

	/// <summary>
	/// A stored nonzero value sets IsHasTerms, and a missing key clears it without touching
	/// GameTerms. The method returns false only when reading throws.
	/// </summary>
	private bool GetGameTerms()
	{
		try
		{
			bool hasKey = PlayerPrefs.HasKey("gameTerms");
			if (hasKey)
			{
				GameTerms = PlayerPrefs.GetInt("gameTerms");
				IsHasTerms = GameTerms == 0 ? false : true;
			}
			else
			{
				IsHasTerms = false;
			}
			return true;
		}
		catch (System.Exception e)
		{
			e.GetType();
			IcLog.LogError("Failed to load gameTerms data.");
			return false;
		}
	}

	public void SaveGameTerms()
	{
		try
		{
			// Writes the current GameTerms value, so the property must be set before this call.
			PlayerPrefs.SetInt("gameTerms", GameTerms);
		}
		catch (System.Exception e)
		{
			e.GetType();
			IcLog.LogError("Failed to save gameTerms data.");
		}
	}

	private void InitTermsMargin()
	{
		Camera uiCamera = CGameWorld.GetCameraManager().uiCamera;
		if (m_perAnchorTopLeft == null || m_perAnchorDownRight == null || uiCamera == null)
		{
			return;
		}
		// The same screen-to-margin conversion as InitMargin is applied to the personal-terms
		// anchors and then to the terms anchors.
		Vector3 vector = uiCamera.WorldToScreenPoint(m_perAnchorTopLeft.position);
		Vector3 vector2 = uiCamera.WorldToScreenPoint(m_perAnchorDownRight.position);
		m_personalTermMargins[Left_Num] = (int)vector.x;
		m_personalTermMargins[Top_Num] = Screen.height - (int)vector.y;
		m_personalTermMargins[Right_Num] = Screen.width - (int)vector2.x;
		m_personalTermMargins[Bottom_Num] = (int)vector2.y;

		vector = uiCamera.WorldToScreenPoint(m_termAnchorTopLeft.position);
		vector2 = uiCamera.WorldToScreenPoint(m_termAnchorDownRight.position);
		m_termMargins[Left_Num] = (int)vector.x;
		m_termMargins[Top_Num] = Screen.height - (int)vector.y;
		m_termMargins[Right_Num] = Screen.width - (int)vector2.x;
		m_termMargins[Bottom_Num] = (int)vector2.y;
	}

	private void InitTermsWebView()
	{
		// An existing component on each object is reused; one is added only when absent.
		WebViewObject tmpWeb = m_perObj.GetComponent<WebViewObject>();
		if (tmpWeb == null)
		{
			tmpWeb = m_perObj.AddComponent<WebViewObject>();
		}
		m_perWebview = tmpWeb;

		tmpWeb = m_termObj.GetComponent<WebViewObject>();
		if (tmpWeb == null)
		{
			tmpWeb = m_termObj.AddComponent<WebViewObject>();
		}
		m_termWebview = tmpWeb;


		m_perWebview.Init(null);
		m_perWebview.SetMargins(m_personalTermMargins[Left_Num],
			m_personalTermMargins[Top_Num],
			m_personalTermMargins[Right_Num],
			m_personalTermMargins[Bottom_Num]);
		m_perWebview.SetVisibility(true);
		m_perWebview.MakeTransparentWebViewBackground();

		Vector3 vec3 = m_perWebview.transform.localPosition;
		// Both terms views get the same local z offset as the announcement view.
		m_perWebview.transform.localPosition = new Vector3(vec3.x, vec3.y, -10);

		m_termWebview.Init(null);
		m_termWebview.SetMargins(m_termMargins[Left_Num],
			m_termMargins[Top_Num],
			m_termMargins[Right_Num],
			m_termMargins[Bottom_Num]);
		m_termWebview.SetVisibility(true);
		m_termWebview.MakeTransparentWebViewBackground();

		vec3 = m_termWebview.transform.localPosition;
		m_termWebview.transform.localPosition = new Vector3(vec3.x, vec3.y, -10);
	}

	private void ShowTermsWebView()
	{
		// Requires InitTermsWebView to have run first. The personal view then loads the privacy
		// page and the terms view loads the service page.
		if (null == m_perWebview || null == m_termWebview)
		{
			return;
		}
		string tmpURl = "http://portal.example/privacy_terms.html";
		m_perWebview.LoadURL(tmpURl);
		tmpURl = "http://portal.example/service_terms.html";
		m_termWebview.LoadURL(tmpURl);
	}

	private void TriggerAgreeButton(GameObject go)
	{
	}
}

/// <summary>
/// Holds one parsed row: the url loaded into the web view and the name shown on the button and used
/// in its object name.
/// </summary>
public class stWebFig
{
	public string strUrl = string.Empty;
	public string szName = string.Empty;
}
