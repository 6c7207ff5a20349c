using System.Collections.Generic;
using System.Collections;
using System;
using LitJson;

using UnityEngine;

public class ShopItem
{
    public int m_iId = 0;
    public int m_iPriceRmb = 0;
    public int m_eType = 0;
    public int m_iPriceOther = 0;
    public int m_inextNum = 0;

    public string m_strName = string.Empty;
    public string m_strProductId = string.Empty;

    public int m_iNum_Base = 0;//基础  鑽石區域左鍵
    public int m_iNum_First = 0;//首次加成  鑽石區域首行
    public int m_iNum_Bonus = 0;//其他加成  鑽石區域末行

    public bool m_isShouChong = true;//是否是首充   true 正常  false 已经充值过

    public int m_iAddVipExp = 0;//充值获得的vip经验
}


public class IcRecharge : MonoBehaviour
{
    [SerializeField]
    UILabel[] m_label = new UILabel[4];
    [SerializeField]
    GameObject[] m_privilege = new GameObject[2];
    [SerializeField]
    GameObject[] m_markets = new GameObject[2];
    [SerializeField]
    UIGrid[] m_uigrid = new UIGrid[2];
    [SerializeField]
    UITexture[] m_textu = new UITexture[2];
    [SerializeField]
    UILabel m_buttonlabel;
    [SerializeField]
    UISlider m_VipExpBar;
    [SerializeField]
    UISprite[] m_vipLvl = new UISprite[2];
    [SerializeField]
    IcDiamond m_Icmoney;
    [SerializeField]
    GameObject m_icon;
    [SerializeField]
    GameObject m_kuang;
    /// <summary>
    /// Slot 0 stays null when the player's in-app save attribute is positive, so code walking this
    /// array must skip nulls, as Refresh does.
    /// </summary>
    IcDiamond[] money = new IcDiamond[7];
    private IcEffectFixPosition m_pBtnEffect;
    private int m_iFirstState = 0;
    bool isTopup = true;
    /// <summary>
    /// One flag per entry of m_textu, holding GetTmpPic's result. OnDestroy unloads a texture only
    /// when its flag is false.
    /// </summary>
    bool[] m_bloadingBgUpdate = new bool[2];
    private static IcRecharge instance = null;
    public static IcRecharge Instance
    {
        get
        {
            return instance;
        }
    }
    //Web窗口大小坐标

    [SerializeField]
    GameObject m_anchorTopLeft;
    [SerializeField]
    GameObject m_anchorDownRight;
    /// <summary>
    /// Default margins in pixels. InitMargin overwrites them from the anchors' screen positions.
    /// </summary>
    private int m_margin_left = 205;
    private int m_margin_top = 140;
    private int m_margin_right = 214;
    private int m_margin_bottom = 65;
    public WebViewObject webViewObject;
    public GameObject webViewObj;
    private bool m_isopen = false;
    String Url;
    void Awake()
    {
        instance = this;
        for (int i = 0; i < m_privilege.Length; i++)
            UIEventListener.Get(m_privilege[i], i).onClickIndex += OnClicks;//onClickDelegate
        UIEventListener.Get(m_kuang, 0).onClickIndex += OffWWW;

    }

    void Start()
    {
        for (int i = 0; i < 7; i++)
        {
            // Tile i gets Valuation(i - 1), so the seven tiles map to -1 through 5. The tile
            // valued -1 is the one skipped when the in-app attribute is above zero.
            if (i == 0 && CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Inapp) > 0)
                continue;

            money[i] = Instantiate(m_Icmoney);

            money[i].name = i.ToString();
            money[i].gameObject.SetActive(true);
            money[i].gameObject.transform.parent = m_uigrid[0].gameObject.transform;
            money[i].gameObject.transform.localPosition = Vector3.zero;
            money[i].gameObject.transform.localScale = Vector3.one;
            money[i].Valuation(i - 1);
        }
        Openrecharge();
        StartCoroutine(waittime());
        m_privilege[0].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("TextVIPSpecial");

    }

    /// <summary>
    /// Waits the UI manager's configured delay, then attaches the button effect to the first
    /// privilege button and keeps the returned effect in m_pBtnEffect.
    /// </summary>
    System.Collections.IEnumerator waittime()
    {
        yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
        m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_privilege[0], 0.9f);
    }
    public void Openrecharge()
    {

        string url0 = "uipic/topUp/nv";
        m_bloadingBgUpdate[0] = MyTxtResources.GetTmpPic(url0, m_textu[0]);

        string url1 = "uipic/topUp/xingkong";
        m_bloadingBgUpdate[1] = MyTxtResources.GetTmpPic(url1, m_textu[1]);

        m_uigrid[0].enabled = true;
        RefreshUI();

    }

    /// <summary>
    /// 刷新顯示
    /// </summary>
    public void RefreshUI()
    {
        //刷新玩家VIP等級
        IcRole m_pUser = CGameWorld.MainRole();
        int m_viplv0 = m_pUser.GetVipLv();
        int m_VipLvl = 0;
        // Below level 15 the target is the next level; at 15 or above it is the player's own
        // level. Example: level 7 reads level 8's required m_iVipExp.
        if (m_viplv0 < 15)//检查点
            m_VipLvl = m_viplv0 + 1;
        else
            m_VipLvl = m_viplv0;
        int vipExp = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_VipExp);
        int iNextLvVipExp = CGameWorld.GetItemManager().GetVipPower(m_VipLvl).m_iVipExp;

        // Forced to at least 1 so the bar ratio below never divides by zero.
        if (iNextLvVipExp < 1)
            iNextLvVipExp = 1;
        xianshiVIP(m_vipLvl[0], m_vipLvl[1], m_viplv0);
        if (m_viplv0 >= 15)//检查点16
        {
            m_label[0].text = Language.Get("IcRecharge_1");
            m_icon.SetActive(false);
            m_label[1].text = vipExp + "/" + iNextLvVipExp;

        }
        else
        {
            m_icon.SetActive(true);
            // The remaining experience is multiplied by 10 for the message. Needing 1200 with 900
            // owned shows 3000 together with the target level.
            m_label[0].text = string.Format(Language.Get("IcRecharge_2"), (iNextLvVipExp - vipExp) * 10, m_VipLvl);//检查点1
            m_label[1].text = vipExp + "/" + iNextLvVipExp;

        }
        // The fill is the owned-to-needed ratio, for example 900 / 1200 = 0.75.
        m_VipExpBar.value = vipExp / (float)iNextLvVipExp;
    }
    void OnClicks(GameObject go, int discern)
    {
        if (discern == 0)
        {
            // isTopup starts true, so the first click shows the second market and its label.
            isTopup = !isTopup;
            if (isTopup)
            {
                m_markets[0].SetActive(true);
                m_markets[1].SetActive(false);
                m_buttonlabel.text = Language.Get("IcRecharge_3");//检查点3
            }
            else
            {
                m_markets[0].SetActive(false);
                m_markets[1].SetActive(true);
                m_buttonlabel.text = Language.Get("IcRecharge_4");//检查点3

            }
                
        }
        else if (discern == 1)
        {
            IcCommonUIManager.Instance.DeleteWindow("RechargeUI", true);
        }

    }
    /// <summary>
    /// 刷新显示
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < money.Length; i++)
        {
            if (money[i] != null)
                money[i].Refresh();
        }
    }

    /// <summary>
    /// 是否为第一次充值
    /// </summary>
    /// <returns></returns>
    public bool IsFirstRecharge(int iGoodsId)
    {
        // Each goods id owns one bit of the role's first-recharge state, and a set bit means
        // already bought. Id 3 tests mask 8. C# takes an int shift count modulo 32, so id 33 tests
        // the same bit as id 1.
        m_iFirstState = CGameWorld.MainRole().GetFirstState();
        int iFlags = 1 << iGoodsId;
        if ((iFlags & m_iFirstState) != 0)
        {
            return false;
        }
        return true;

    }
    //显示VIP鏡像
    public void xianshiVIP(UISprite gewei, UISprite shiwei, int lvl)
    {

        // Levels below 10 use one sprite, e.g. 7 gives vip_07. From 10 up, the tens digit goes to
        // gewei and the units digit to shiwei, so 12 gives vip_01 and vip_02.
        if (lvl < 10)
        {
            shiwei.gameObject.SetActive(false);
            gewei.spriteName = "vip_0" + lvl;
        }
        else
        {
            shiwei.gameObject.SetActive(true);

            int getlvl = lvl / 10;
            gewei.spriteName = "vip_0" + getlvl;

            int shilvl = lvl % 10;
            shiwei.spriteName = "vip_0" + shilvl;
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_textu.Length; i++)
        {
            if (m_textu[i] != null)
            {
                // Textures that GetTmpPic reported true for are not unloaded here. Every entry
                // still has its reference cleared.
                if (!m_bloadingBgUpdate[i])
                {
                    Resources.UnloadAsset(m_textu[i].mainTexture);
                }
                m_textu[i].mainTexture = null;
                m_textu[i] = null;
            }
        }


        m_label = null;
        m_privilege = null;
        m_markets = null;
        m_uigrid = null;
        m_buttonlabel = null;
        m_VipExpBar = null;
        m_Icmoney = null;
        m_icon = null;
        m_vipLvl = null;
    }



    /// <summary>
    /// 打开日志里充值文本操作
    /// </summary>
    public void OpenWWW(ShopItem data)
    {
        {
            String userName = CGameWorld.GetApp().UserName;

            string lastServerId = CGameWorld.GetApp().ServerId.ToString();

            string lastRole = CGameWorld.MainRole().GetName();
            lastRole = CUtil.UrlEncodeutf(lastRole);
            string serverTime = CGameWorld.GetApp().serverTime.ToString();
            string strPayKey = IcUpdateAssistant.m_strWebKey;
            // The hashed string ends with the key. The log call cuts the string at the last
            // "&key=", so only the parameters are written out.
            string srcStr = "fgame=fmzlm2&areaid=" + lastServerId +
                                    "&username=" + userName + "&num=" + data.m_iPriceRmb + "&paycode=" + data.m_strProductId + "&key=" + strPayKey;
            IcLog.Log(string.Format("bbs srcStr={0}", srcStr.Substring(0, srcStr.LastIndexOf("&key="))));
            // The sign is the MD5 of the whole uppercased string. The URL below carries the same
            // areaid, username, num and paycode values alongside it, plus GoodsName, which is not
            // part of the hash.
            string sign = CUtil.Md5(srcStr.ToUpper());

            Url = string.Format("http://www.paygate.example/mobilepay/payindex.aspx?fgame=fmzlm2&areaid={0}&username={1}&num={2}&paycode={3}&GoodsName={4}&sign={5}",
                                                CGameWorld.GetApp().ServerId, CGameWorld.GetApp().UserName,
                                                 data.m_iPriceRmb, data.m_strProductId, data.m_strName, sign);

            // Hands the signed URL to the system browser instead of fetching it inside the game.
            Application.OpenURL(Url);
        }
    }

    public void WxZhiFu(ShopItem data)
    {
        String userName = CGameWorld.GetApp().UserName;

        string lastServerId = CGameWorld.GetApp().ServerId.ToString();

        string lastRole = CGameWorld.MainRole().GetName();
        lastRole = CUtil.UrlEncodeutf(lastRole);
        string serverTime = CGameWorld.GetApp().serverTime.ToString();
        string strPayKey = IcUpdateAssistant.m_strWebKey;
        string srcStr = "fgame=fmzlm2&areaid=" + lastServerId +
                                "&username=" + userName + "&num=" + data.m_iPriceRmb + "&paycode=" + data.m_strProductId + "&key=" + strPayKey;
        IcLog.Log(string.Format("bbs srcStr={0}", srcStr.Substring(0, srcStr.LastIndexOf("&key="))));
        string sign = CUtil.Md5(srcStr.ToUpper());
        Url = string.Format("http://interface.paygate.example/PayInterface/WeiXin/CreateOrderApp.aspx?fgame=fmzlm2&areaid={0}&username={1}&num={2}&paycode={3}&GoodsName={4}&sign={5}",
                                                 CGameWorld.GetApp().ServerId, CGameWorld.GetApp().UserName,
                                                 data.m_iPriceRmb, data.m_strProductId, data.m_strName, sign);

        // Uses the same parameters and signature as OpenWWW but a different endpoint, and fetches
        // the result in a coroutine.
        StartCoroutine(WWWGiftKey(Url));
    }

    private IEnumerator WWWGiftKey(string strUrl)
    {
        // Starts the web wait indicator. The success path below closes it once a response without
        // an error has arrived.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb);
        WWW www = new WWW(strUrl);
        yield return www;
        if (www.error != null)
        {
            IcLog.LogWarning("WWWGiftKey error is :" + www.error);
            yield break;
        }

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);

        Debug.Log(www.text);

        JsonData json = JsonMapper.ToObject(www.text);
    }

    private void DoLoginKoreaIos(JsonData json)
    {
        int code = (int)json["code"];
        if (code == 1)
        {
            String token = (string)json["message"];
            CGameWorld.GetSDKManager().doKoreaPay(0, 0, token);
        }
        else
            IcMessageQueue.PushMessage(string.Format("充值失败，错误代码：{0}", code));
    }
    void OffWWW(GameObject go, int discern)
    {
    }

    private IEnumerator ShowWebFirst()
    {
        yield return null;
        InitMargin();
        InitWebView();

        ShowWebView(0, true);
    }
    private IEnumerator ShowWebFirsts(int inxd)
    {
        yield return null;
        // m_isopen lets the margins be computed on the first call only. Later calls reuse them.
        if (!m_isopen)
        {
            InitMargin();
            m_isopen = true;
        }
        InitWebView();

        ShowWebView(inxd, true);
    }
    private void InitMargin()
    {
        Camera uiCamera = CGameWorld.GetCameraManager().uiCamera;
        Vector3 vLeftTop = uiCamera.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 vRightDown = uiCamera.WorldToScreenPoint(m_anchorDownRight.transform.position);
        // Margins are pixel distances from each screen edge. WorldToScreenPoint counts y from the
        // bottom, so the top margin is Screen.height minus the top-left y, while the bottom margin
        // is the bottom-right y itself. For example, with a 720-high screen, a top-left y of 600
        // gives 120.
        m_margin_left = (int)vLeftTop.x;
        m_margin_top = Screen.height - (int)vLeftTop.y;
        m_margin_right = Screen.width - (int)vRightDown.x;
        m_margin_bottom = (int)vRightDown.y;
    }

    private void InitWebView()
    {
        webViewObject = webViewObj.AddComponent<WebViewObject>();
        webViewObject.Init(null);
        webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
        webViewObject.SetVisibility(true);
        webViewObject.MakeTransparentWebViewBackground();
        //  确保充值界面面板在WEB之前
        Vector3 vLocPos = webViewObject.transform.localPosition;
        webViewObject.transform.localPosition = new Vector3(vLocPos.x, vLocPos.y, -10.0f);
    }

    private void ShowWebView(int iWAIdx, bool bfirst = false)
    {
        LoadWebView(iWAIdx);
    }

    private void LoadWebView(int webFig)
    {
        if (null == webViewObject)
        {
            return;
        }

        // num is webFig and the goods name is webFig * 10 followed by the diamond word, so 6 gives
        // num 6 and name 60. The paycode is fixed.
        Url = string.Format("http://www.paygate.example/mobilepay/payindex.aspx?fgame=fmzlm2&areaid={0}&username={1}&num={2}&paycode=paycode_6&GoodsName={3}钻石",
                                                                                                   CGameWorld.GetApp().ServerId, CGameWorld.GetApp().UserName, webFig, webFig * 10);
        IcLog.AddLogText("LoadWebView:" + Url);

        // Only the listed macOS, iOS, Android and web-player platforms load the page. On any other
        // platform, such as Windows standalone, nothing is loaded.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                IcLog.AddLogText("LoadWebView:" + Url);
                webViewObject.LoadURL(Url);
                break;
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                webViewObject.LoadURL(Url);
                break;
        }
    }
}
