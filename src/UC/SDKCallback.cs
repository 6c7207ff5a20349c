using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds an order id, its content and a platform string. Each field starts as an empty string, not
/// null.
/// </summary>
internal class stOrder
{
    public string id = string.Empty;
    public string content = string.Empty;
    public string strPlatform = string.Empty;
}

// from SDK to unity
public class SDKCallback : MonoBehaviour
{
    /// <summary>
    /// Set to true by OnLoginCallback when it accepts a new user, and cleared by ResetLogin.
    /// ResetId does not touch it.
    /// </summary>
    public static bool m_bIsLogin = false;

    /// <summary>
    /// Stored as "&lt;UserId&gt;@&lt;ChannelCode&gt;" by OnLoginCallback and ValidPPUser. For
    /// example, UserId "42" with ChannelCode "xy" gives "42@xy". An empty value means no SDK user
    /// is stored.
    /// </summary>
    static string m_userId = string.Empty;

    public static string UserId
    {
        get { return SDKCallback.m_userId; }
        set { SDKCallback.m_userId = value; }
    }

    /// <summary>
    /// Starts as null, unlike the fields around it that start empty. ResetId and ResetLogin set it
    /// to empty.
    /// </summary>
    static string m_channelUserId;

    public static string ChannelUserId
    {
        get { return SDKCallback.m_channelUserId; }
        set { SDKCallback.m_channelUserId = value; }
    }

    /// <summary>
    /// doKoreaPay appends it directly after ChannelCode when it builds the server id string.
    /// </summary>
    static int m_channelID = 0;

    public static int ChannelID
    {
        get { return SDKCallback.m_channelID; }
        set { SDKCallback.m_channelID = value; }
    }

    /// <summary>
    /// Filled from the "ChannelCode" key at login. It becomes the suffix after '@' in m_userId and
    /// is also part of doKoreaPay's server id string.
    /// </summary>
    static string m_channelCode;

    public static string ChannelCode
    {
        get { return SDKCallback.m_channelCode; }
        set { SDKCallback.m_channelCode = value; }
    }
    static string m_channelUserName = string.Empty;

    public static string ChannelUserName
    {
        get { return SDKCallback.m_channelUserName; }
        set { SDKCallback.m_channelUserName = value; }
    }
    static string m_token;

    public static string Token
    {
        get { return SDKCallback.m_token; }
        set { SDKCallback.m_token = value; }
    }

    /// <summary>
    /// OnLoginCallback compares it with "Y" to start a fresh login. ResetId sets it to "N".
    /// </summary>
    static string m_isChange;

    public static string IsChange
    {
        get { return SDKCallback.m_isChange; }
        set { SDKCallback.m_isChange = value; }
    }

    /// <summary>
    /// OpenId, Openkey, PayToken, Pf, PfKey and LoginType are written only through their setters.
    /// SendTMLoginMsg reads them back in this order.
    /// </summary>
    static string m_openId;

    public static string OpenId
    {
        get { return SDKCallback.m_openId; }
        set { SDKCallback.m_openId = value; }
    }

    static string m_openkey;

    public static string Openkey
    {
        get { return SDKCallback.m_openkey; }
        set { SDKCallback.m_openkey = value; }
    }

    static string m_payToken;

    public static string PayToken
    {
        get { return SDKCallback.m_payToken; }
        set { SDKCallback.m_payToken = value; }
    }
    static string m_pf;

    public static string Pf
    {
        get { return SDKCallback.m_pf; }
        set { SDKCallback.m_pf = value; }
    }
    static string m_pfKey;

    public static string PfKey
    {
        get { return SDKCallback.m_pfKey; }
        set { SDKCallback.m_pfKey = value; }
    }
    /// <summary>
    /// SendTMLoginMsg sends this value as a single byte, so only values from 0 to 255 come through
    /// unchanged.
    /// </summary>
    static int m_loginType = 0;

    public static int LoginType
    {
        get { return SDKCallback.m_loginType; }
        set { SDKCallback.m_loginType = value; }
    }
    //是否为游戏圈登录  有这个字段代表游戏圈登录
    //IdcIntType.IdcIntType_Plat   QQ
    //IdcIntType_Convention        微信
    public static void ResetId()
    {
        // Clears only the identity strings. m_bIsLogin is left as it is, which is where this
        // differs from ResetLogin.
        m_userId = string.Empty;
        SDKCallback.m_channelCode = string.Empty;
        SDKCallback.m_channelUserName = string.Empty;
        SDKCallback.m_channelUserId = string.Empty;
        SDKCallback.m_token = string.Empty;
        SDKCallback.m_isChange = "N";

        // For SDK builds only: if the login panel exists, it shows the localized placeholder name
        // in place of the cleared user name.
        if (CGameWorld.GetSDKManager().m_eSDKType != ESDKType.ESDK_def)
        {
            IcLoginPanelManager pLoginUiAndroid = IcCommonUIManager.Instance.LoginPanelManage;
            if (null != pLoginUiAndroid)
            {
                pLoginUiAndroid.SetUserName(Language.Get("TextTmpPlayer"));
            }
        }
    }

    //登录回调
    public void OnLoginCallback(string jsonstr)
    {
        // The keys ChannelUserName, IsChange, ChannelCode, UserId and Token are each read with a
        // string cast, so each one must be present as a JSON string. Otherwise LitJson throws and
        // the callback stops partway through.
        JsonData data = JsonMapper.ToObject(jsonstr);

        //登录成功后做重连判断
        if (CGameWorld.GetSDKManager().m_eSDKType != ESDKType.ESDK_def)
        {
            IcLoginPanelManager pLoginUiAndroid = IcCommonUIManager.Instance.LoginPanelManage;
            if (null != pLoginUiAndroid)
            {
                // If the login panel is open and the name matches the stored one, this is treated
                // as the same user. The name is redisplayed and the method returns before any
                // state is updated or a re-login starts. When the panel is null, this check is
                // skipped and the state is always rewritten.
                if (SDKCallback.m_channelUserName == (string)data["ChannelUserName"])
                {
                    pLoginUiAndroid.SetUserName(SDKCallback.m_channelUserName);
                    return;
                }
            }

            SDKCallback.m_isChange = (string)data["IsChange"];
            SDKCallback.m_channelCode = (string)data["ChannelCode"];
            // The SDK's user id is combined with the channel code just stored. For example, "1001"
            // and "ab" give "1001@ab".
            m_userId = string.Format("{0}@{1}", (string)data["UserId"], ChannelCode);
            
            
            SDKCallback.m_channelUserName = (string)data["ChannelUserName"];
            
            SDKCallback.m_token = (string)data["Token"];

            IcLog.AddLogText(string.Format("{0}  userCode={1}, UserId={2}", "SDK", (string)data["ChannelUserName"], m_userId));
            IcLog.Log(string.Format("{0}  userCode={1}, UserId={2}", "SDK", (string)data["ChannelUserName"], m_userId), null);

            m_bIsLogin = true;


            // Saves the channel user name to PlayerPrefs under the key "userName".
            PlayerPrefs.SetString("userName", SDKCallback.m_channelUserName);

            // "Y" marks an account switch. The tutorial is skipped, the shrink menu is disabled,
            // and LoginAgain restarts the game's login flow.
            if (SDKCallback.m_isChange == "Y")
            {
                IcNewGuideManagerUI.Instance.SkipNewGuide();
                CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;

                CGameWorld.GetGameHandler().LoginAgain();               
            }

            m_bIsLogin = true;
        }
    }

    void DoLoginAndroid(JsonData json)
    {
        ESDKType eUsedSdk = CGameWorld.GetSDKManager().m_eSDKType;
    }

    void DoLoginKoreaIos(JsonData json)
    {
        if (CGameWorld.GetUIManager().m_isGuestConnect)
        {
        }
    }

    /// <summary>
    /// Coroutine. It posts jsonList with a JSON content type and waits for the WWW request to
    /// finish. Encoding.ASCII turns characters outside ASCII into '?', so the body gets through
    /// intact only if it is ASCII.
    /// </summary>
    IEnumerator ValidPPUser(string jsonList, string url)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        byte[] pData = System.Text.Encoding.ASCII.GetBytes(jsonList.ToCharArray());
        WWW www = new WWW(url, pData, headers);
        yield return www;

        // A transport error shows a message and stops here. The stored identity is not changed.
        if (!string.IsNullOrEmpty(www.error))
        {
            IcMessageQueue.PushMessage("Validate Fail www error");
        }
        else
        {
            try
            {
                string result = www.text;
                JsonData parentJson = JsonMapper.ToObject(result);
                // The "state" object is converted back to JSON text and parsed again, which gives
                // a standalone JsonData. The code then reads "code" as an int.
                JsonData jsonState = JsonMapper.ToObject(JsonMapper.ToJson(parentJson["state"]).ToString());
                int code = (int)jsonState["code"];
                // Only code 1 counts as success. In that case "data" supplies accountId and
                // nickName, and any other code is shown to the player.
                if (code == 1)
                {
                    JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(parentJson["data"]).ToString());
                    // Reuses the ChannelCode already stored. This method does not set it.
                    m_userId = string.Format("{0}@{1}", (string)jsonData["accountId"], ChannelCode);
                    SDKCallback.m_channelUserName = (string)jsonData["nickName"];

                    IcLoginPanelManager pLoginUiIOSPP = IcCommonUIManager.Instance.LoginPanelManage;
                    if (null != pLoginUiIOSPP)
                    {
                        pLoginUiIOSPP.SetUserName(SDKCallback.m_channelUserName);
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage("Validate Fail code " + code);
                }
            }
            catch
            { 
                IcMessageQueue.PushMessage("Validate Fail");
            }
        }
    }

    public void CloseWait()
    {
        // Closes only the wait state of type EWaitTypeSDKPay.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
    }

    public void onNo3rdExiterProvide(string str)
    {
        // The argument is ignored. The localized confirm box sends OK to ApplicationQuit and
        // Cancel to CancelQuitGame.
        IcMessageBox.ShowMessage(Language.Get("QuitGame"), Language.Get("OK"), Language.Get("Cancel"), ApplicationQuit, CancelQuitGame);
    }

    /// <summary>
    /// Takes params object[] to fit the message-box callback signature. It only closes the box.
    /// </summary>
    void CancelQuitGame(params object[] ps)
    {
        IcMessageBox.CloseMessageBox();
    }
    //退出游戏
    public void ApplicationQuit(params object[] ps)
    {
        Application.Quit();
    }

    public void ResetLogin()
    {
        // When a login panel exists, the method returns at once and changes nothing. The reset
        // below runs only when there is no panel.
        if (null != IcCommonUIManager.Instance.LoginPanelManage)
        {
            return;
        }
        // Clears the login flag and identity, shows the loading screen, restarts login and clears
        // chat data. m_isChange is not changed here.
        m_bIsLogin = false;
        SDKCallback.m_userId = string.Empty;
        SDKCallback.m_channelCode = string.Empty;
        SDKCallback.m_channelUserName = string.Empty;
        SDKCallback.m_channelUserId = string.Empty;
        SDKCallback.m_token = string.Empty;

        CGameWorld.GetUIManager().ShowLoading();
        CGameWorld.GetGameHandler().LoginAgain();

        CGameWorld.GetUIManager().GetChatUIData().ClearChatData();
    }

    //充值完成
    public void PaySuccess(string str)
    {
        // The argument is ignored. A debug command packet is sent, holding the command id as a
        // short and then the DEBUG_REQUEST_GOLD byte. Nothing is sent when MapNet is null.
        CNet _net = CGameWorld.GetApp().MapNet;
        if (_net != null)
        {
            CG_CmdPacket _packet = _net.BeginWrite();
            if (_packet != null)
            {
                _packet.WriteShort((short)CG_CmdID.G2C_DEBUG_CMD);
                _packet.WriteByte((sbyte)DebugCmd.DEBUG_REQUEST_GOLD);
            }
            _net.Send(_packet);
        }
    }
    //安卓充值回调
    void PayCallBack(string jsonStr)
    {
        IcLog.LogError(jsonStr);
        // The payload needs "pdata", "sign" and "platform" as strings. These are passed on to
        // AndroidSDKHandle in that order.
        JsonData data = JsonMapper.ToObject(jsonStr);
        string strdata = (string)data["pdata"];
        string strSign = (string)data["sign"];
        string strplat = (string)data["platform"];
        IcLog.LogError("strdata:" + strdata + "&strSign:" + strSign + " & strplat:" + strplat);
        // When the game is fully logged in, the purchase is forwarded at once. Otherwise it is
        // only logged as a lost order.
        if (CGameWorld.GetApp().LoginAllOk)
        {

            IcLog.AddLogText("IOS充值请求 ID:" + strdata);
            IcLog.LogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            AndroidSDKHandle.purchaseProductInfo(strdata, strSign, strplat);
        }
        else
        {
            IcLog.AddLogText("存在丢失的订单 ID:" + strSign);
        }
        // The order is recorded in both cases. When logged in, this happens after the purchase has
        // been forwarded.
        AndroidSDKHandle.AddNewOrder(strdata, strSign, strplat);
    }

    //IOS充值后回调
    void ProvideContent(string strIos)
    {
        // The string is split on '_'. Part 0 is the id and part 1 is the content, and anything
        // after a second '_' is dropped. For example, "A1_100_x" gives "A1" and "100". A string
        // with no '_' throws on the [1] index.
        string strID = strIos.Split(new char[] { '_' })[0];
        string strcontent = strIos.Split(new char[] { '_' })[1];

        if (CGameWorld.GetApp().LoginAllOk)
        {
            IcLog.LogError("IOS充值请求 ID:" + strID);
            IcLog.LogError("IOS充值请求 Content:" + strcontent);
            IOSIAPCallback.HandleOrder(strID, strcontent);
        }
        else
        {
            IcLog.AddLogText("存在丢失的订单 ID:" + strID);
        }
        // As in PayCallBack, the order is recorded whether or not the game is logged in.
        IOSIAPCallback.AddNewOrder(strID, strcontent);
    }

    void MsgSure(params object[] args)
    {
        // Both branches hide the current map window and open "chargepanel". Only when BClickShop
        // is false does the code also set gotoTarget to EMD_FuLi.
        if (!CGameWorld.GetUIDataManager().BClickShop)
        {
            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.OpenWindow("chargepanel");
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;

        }
        else
        {
            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.OpenWindow("chargepanel");

        }

    }

    /// <summary>
    /// 游客界面
    /// </summary>
    /// <param name="jsonstr"></param>
    void GuestConnect(string jsonstr)
    {

        // Saves the SDK type and copies the current type into m_eOldSdkType before DoGuestLogout
        // runs. DoGuestLogout reads m_eOldSdkType to pick the native logout, so this order is
        // required.
        CGameWorld.GetUIManager().SaveKOSdkType();
        CGameWorld.GetUIManager().m_eOldSdkType = CGameWorld.GetSDKManager().m_eSDKType;
        CGameWorld.GetSDKManager().DoGuestLogout();
        JsonData data = JsonMapper.ToObject(jsonstr);
    }

    IEnumerator BangDingAtor(string userId, string userName)
    {
        // Waits one frame, then binds the guest with the given id and name in role-list-set mode.
        yield return null;
        CGameWorld.GetUIDataManager().BangDingGuest(userId, userName, EInterfaceUserBand_DoType.DoType_RoleList_Set);
    }

    #region 分享系统

    public void StartShare(string str)
    {
        // Does nothing when there is no IcShare instance. Otherwise the string goes to
        // Printscreen.
        if (IcShare.Instance)
        {
            IcShare.Instance.Printscreen(str);
        }
    }

    public void ShareCallBack(string str)
    {
        // Shows the native share result to the player as a queued message.
        IcMessageQueue.PushMessage(str);
    }
    #endregion


}
//unity call to sdk
public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Exclusive upper bound for SetSDKType. Any value outside [0, MAX_SDK_NUM) becomes 0.
    /// </summary>
    private const int MAX_SDK_NUM = 205;

    //下面2个值 暂时没用  稍后将使用 目前还是使用的CNet中的设置
    public static string m_sInPutName;  //sdk 登录回来的 清空弄出来  嘿嘿 会被 角色名称数据服务填代替
    /// <summary>
    /// doKoreaPay sends this as "serverid" in the payment JSON.
    /// </summary>
    public static int m_serverID = 0; //sdk moren doulashi 0  sdk suiji de
    // true 已经登陆， false 等待登陆
    private bool isLoginOk = false;

    /// <summary>
    /// ESDK_def turns off nearly every SDK path: Update, the login callback, ResetId's label and
    /// InitSDK's callback component.
    /// </summary>
    [HideInInspector]
    public ESDKType m_eSDKType = ESDKType.ESDK_def;

    /// <summary>
    /// Number of usable entries in m_iZhiFu. GetIntPrice checks the index against this value, not
    /// against the array length, so it must not be larger than the array.
    /// </summary>
    public int m_iMax;

    public int[] m_iZhiFu;

    public int m_selectIndex = -1;

    /// <summary>
    /// Clamps before the cast. For example, 205 or -1 becomes 0, while 3 becomes (ESDKType)3.
    /// </summary>
    public void SetSDKType(int iVal)
    {
        if (iVal < 0 || iVal >= MAX_SDK_NUM)
        {
            iVal = 0;
        }

        m_eSDKType = (ESDKType)(iVal);
    }

    /// <summary>
    /// Uses the old price when the table is empty or the index is out of range. With m_iMax 3,
    /// index 2 returns m_iZhiFu[2] and index 3 returns iOldPrice.
    /// </summary>
    public int GetIntPrice(int iIndex, int iOldPrice)
    {
        if (m_iMax < 1)
        {
            return iOldPrice;
        }

        if (iIndex < 0 || iIndex >= m_iMax)
        {
            return iOldPrice;
        }

        return m_iZhiFu[iIndex];
    }

    void Start()
    {
    }

    void Update()
    {
        if (m_eSDKType == ESDKType.ESDK_def)
        {
            return;
        }

        // isLoginOk latches to true as soon as LoginAllOk is first seen, so this report is built
        // only once for the component.
        if (CGameWorld.GetApp().LoginAllOk && !isLoginOk)
        {
            isLoginOk = true;
            string strRoleId = CGameWorld.MainRole().m_iDataId.ToString();
            string strRoleName = CGameWorld.MainRole().GetName();
            string strRoleLevel = CGameWorld.MainRole().GetLevel().ToString();
            string strZoneId = CGameWorld.GetApp().ServerId.ToString();
            string strZonename = CGameWorld.GetApp().serverName;
            string strBalance = CGameWorld.MainRole().GetVipMoney().ToString();
            string strVip = CGameWorld.MainRole().GetVipLv().ToString();
            // An empty guild name is replaced with the placeholder "无帮派".
            string strPartyName = string.IsNullOrEmpty(CGameWorld.MainRole().guildName) ? "无帮派" : CGameWorld.MainRole().guildName;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The string is assembled by hand with single-quoted keys and values. Values are
            // joined as they are, without escaping.
            sb.Append("{");
            sb.Append("'roleid':'" + strRoleId + "'");
            sb.Append(",'roleName':'" + strRoleName + "'");
            sb.Append(",'roleLevel':'" + strRoleLevel + "'");
            sb.Append(",'zoneId':'" + strZoneId + "'");
            sb.Append(",'zoneName':'" + strZonename + "'");
            sb.Append(",'balance':'" + strBalance + "'");
            sb.Append(",'vip':'" + strVip + "'");
            sb.Append(",'partyName':'" + strPartyName + "'");
            sb.Append("}");
            string strExtData = sb.ToString();

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // The Android activity is looked up for every SDK type, but only ESDK_wx gets
                    // the DoSetExtData call.
                    if (m_eSDKType == ESDKType.ESDK_wx)
                    {
                        jo.Call("DoSetExtData", strExtData);
                    }
                }
            }
        }
    }

    public string GetIPv6(string Host, string Port)
    {
        return Host + "&&ipv4";
    }

    /// <summary>
    /// Created once by InitSDK. While it is non-null, later InitSDK calls return early.
    /// </summary>
    GameObject pObj;

    public void InitSDKType(string esdkType)
    {
        // int.Parse throws on text that is not a number. SetSDKType must run before InitSDK,
        // because InitSDK reads m_eSDKType.
        int _eSdkType = int.Parse(esdkType);
        SetSDKType(_eSdkType);
        InitSDK();
    }
    public void InitSDK()
    {
        if (null != pObj)
        {
            return;
        }

        // A new object named "Main Camera" is always created. SDKCallback is added only for
        // non-default types, so in default builds the object has no callback component.
        pObj = new GameObject("Main Camera");

        if (m_eSDKType != ESDKType.ESDK_def)
        {
            pObj.AddComponent<SDKCallback>();
        }
       
    }
    public void doPurchaseCheckResult(int flag)
    {
        // Logs the flag, then passes it unchanged to the activity's DoPurchaseCheckResult.
        IcLog.LogError("flag:" + flag);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                IcLog.LogError("purch");
                jo.Call("DoPurchaseCheckResult", flag);
            }
         }
    }

    public void doPurchaseFinish(bool result, int pid, float price)
    {
        
    }

    //韩国付费接口
    public void doKoreaPay(int price, int iOldPrice, string message="")
    {
        // Joins ServerId, '_', ChannelCode and ChannelID. For example, 3, "ab" and 7 give "3_ab7".
        string strServerId = CGameWorld.GetApp().ServerId + "_" + SDKCallback.ChannelCode + SDKCallback.ChannelID;
        IcLog.AddLogText("PAY——price:" + price + "  serverID:" + CGameWorld.GetApp().ServerId);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                switch (m_eSDKType)
                {
                    // ESDK_qihu, ESDK_bd, ESDK_xiaomi and ESDK_tm send price × 100, so 6 becomes
                    // "600". ESDK_uc sends the price as it is ("6"). Each of these sends iOldPrice
                    // as payItemId, the role name, and m_serverID.
                    case ESDKType.ESDK_qihu:
                        {
                            int iValue = price * 100;
                            string strPrice = iValue.ToString();

                            string strIndex = iOldPrice.ToString();
                            string strUserName = CGameWorld.MainRole().GetName();
                            string strSID = m_serverID.ToString();
                            // Values are placed inside double quotes without escaping, so a role
                            // name containing '"' changes the JSON text.
                            string strExt = "{\"price\":\"" + strPrice + "\",\"payItemId\":\"" + strIndex + "\",\"UserName\":\"" + strUserName + "\",\"serverid\":\"" + strSID + "\"}";
                            jo.Call("DoPay", strExt);
                        } break;
                    case ESDKType.ESDK_uc:
                        {
                            int iValue = price;
                            string strPrice = iValue.ToString();

                            string strIndex = iOldPrice.ToString();
                            string strUserName = CGameWorld.MainRole().GetName();
                            string strSID = m_serverID.ToString();
                            string strExt = "{\"price\":\"" + strPrice + "\",\"payItemId\":\"" + strIndex + "\",\"UserName\":\"" + strUserName + "\",\"serverid\":\"" + strSID + "\"}";
                            jo.Call("DoPay", strExt);
                        } break;
                    case ESDKType.ESDK_bd:
                        {
                            int iValue = price * 100;
                            string strPrice = iValue.ToString();

                            string strIndex = iOldPrice.ToString();
                            string strUserName = CGameWorld.MainRole().GetName();
                            string strSID = m_serverID.ToString();
                            string strExt = "{\"price\":\"" + strPrice + "\",\"payItemId\":\"" + strIndex + "\",\"UserName\":\"" + strUserName + "\",\"serverid\":\"" + strSID + "\"}";
                            jo.Call("DoPay", strExt);
                        } break;
                    case ESDKType.ESDK_xiaomi:
                        {
                            int iValue = price * 100;
                            string strPrice = iValue.ToString();

                            string strIndex = iOldPrice.ToString();
                            string strUserName = CGameWorld.MainRole().GetName();
                            string strSID = m_serverID.ToString();
                            string strExt = "{\"price\":\"" + strPrice + "\",\"payItemId\":\"" + strIndex + "\",\"UserName\":\"" + strUserName + "\",\"serverid\":\"" + strSID + "\"}";
                            jo.Call("DoPay", strExt);
                        } break;
                    case ESDKType.ESDK_tm:
                        {
                            int iValue = price * 100;
                            string strPrice = iValue.ToString();

                            string strIndex = iOldPrice.ToString();
                            string strUserName = CGameWorld.MainRole().GetName();
                            string strSID = m_serverID.ToString();
                            string strExt = "{\"price\":\"" + strPrice + "\",\"payItemId\":\"" + strIndex + "\",\"UserName\":\"" + strUserName + "\",\"serverid\":\"" + strSID + "\"}";
                            jo.Call("DoPay", strExt);
                        } break;
                    // For every other type, the caller's message string is passed to DoPay
                    // unchanged.
                    default:
                        {
                            jo.Call("DoPay", message);
                        } break;
                }
            }
        }
    }

    //检查韩国四个包实在登陆回调中确定的 这个函数指的是当前菜单界面选择的包
    public bool IsInKoreanSdkType(ESDKType eType)
    {
        // Returns true for exactly the four ESDK_KO_* types listed: Google, Naver, Facebook and
        // GameCenter.
        if (eType == ESDKType.ESDK_KO_Google ||
          eType == ESDKType.ESDK_KO_Naver ||
          eType == ESDKType.ESDK_KO_Facebook ||
        eType == ESDKType.ESDK_KO_GameCenter)
        {
            return true;
        }

        return false;
    }

    //退出登录
    public void DoLogout()
    {
        ESDKType eDo = CGameWorld.GetUIManager().m_eOldSdkType;
        // A Korean type saved in m_eOldSdkType wins. For any other saved value, the current
        // m_eSDKType is used.
        if (CGameWorld.GetSDKManager().IsInKoreanSdkType(CGameWorld.GetUIManager().m_eOldSdkType))
        {
            eDo = CGameWorld.GetUIManager().m_eOldSdkType;
        }
        else
        {
            eDo = m_eSDKType;
        }
        
        IcLog.AddLogText("call ResetId...");
        
        //判断是否是游客登录 游客登录 随机包和sdk event方法
        if ((eDo == ESDKType.ESDK_KO_Register || eDo == ESDKType.ESDK_KO_Guest || eDo == ESDKType.ESDK_def))
        {
            CGameWorld.GetUIDataManager().BKoreanLoginOut = true;
            CGameWorld.GetGameHandler().LoginAgain();
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Types not listed here, such as ESDK_KO_GameCenter or ESDK_wx, make no native
                // logout call but still go on to the reset below.
                switch (eDo)
                {
                    //对于googleplay naver facebook 平台 
                    case ESDKType.ESDK_KO_Google:
                    case ESDKType.ESDK_KO_Naver:
                    case ESDKType.ESDK_KO_Facebook:
                        {
                            jo.Call("DoLogout");
                        } break;
                    case ESDKType.ESDK_uc:
                        {
                            jo.Call("DoLogout");
                        } break;
                    case ESDKType.ESDK_qihu:
                        {
                            jo.Call("DoLogout");
                        } break;
                  
                    case ESDKType.ESDK_bd:
                        {
                            jo.Call("DoLogout");
                        } break;
                    
                    case ESDKType.ESDK_xiaomi:
                        {
                            jo.Call("DoLogout");
                        } break;
                    case ESDKType.ESDK_tm:
                        {
                            jo.Call("DoLogout");
                        } break;
                }
            }
        }
        // Clears the saved type so the next DoLogout goes back to m_eSDKType.
        CGameWorld.GetUIManager().m_eOldSdkType = ESDKType.ESDK_def;
    }

    //退出游戏
    public void doExit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only the five listed types call the native DoExit. For any other type, nothing
                // happens.
                switch (m_eSDKType)
                {
                   
                    case ESDKType.ESDK_qihu:
                        {
                            //--------------------- SDK  退出方法  直接退出游戏
                            jo.Call("DoExit");
                        } break;
                       
                    case ESDKType.ESDK_uc:
                        {
                            jo.Call("DoExit");
                            
                        } break;

                    case ESDKType.ESDK_bd:
                        {
                            jo.Call("DoExit");
                        } break;

                    case ESDKType.ESDK_xiaomi:
                        {
                            jo.Call("DoExit");
                        } break;
                    case ESDKType.ESDK_tm:
                        {
                            jo.Call("DoExit");
                        } break;
                }
            }
        }
        
    }

    public void SubmitDate(string type)
    {
        string strRoleId = CGameWorld.MainRole().m_iDataId.ToString();

        string strRoleName = string.Empty;
        // When the role has no name yet, m_sInPutName is used as the fallback.
        if (CGameWorld.MainRole().GetName() == null)
        {
            strRoleName = m_sInPutName;
        }
        else
        {       
            strRoleName = CGameWorld.MainRole().GetName();
        }
        

        string strRoleLevel = CGameWorld.MainRole().GetLevel().ToString();

        string strZoneId = CGameWorld.GetApp().ServerId.ToString();//区服ID

        string strZonename = CGameWorld.GetApp().serverName;

        string strBalance = CGameWorld.MainRole().GetVipMoney().ToString();

        string strVip = CGameWorld.MainRole().GetVipLv().ToString();

        string strPartyName = string.IsNullOrEmpty(CGameWorld.MainRole().guildName) ? "无帮派" : CGameWorld.MainRole().guildName;

        string m_sOrderID = string.Empty;
        string strRoleCTime = CGameWorld.MainRole().m_iRoleCrateTime.ToString();

        // Double-quoted JSON holding role id, name, level, zone id, zone name and role creation
        // time. The values are not escaped.
        string strRolevip = "{\"roleId\":\"" + strRoleId + "\"" +
                  ",\"roleName\":\"" + strRoleName + "\"" +
                  ",\"roleLevel\":\"" + strRoleLevel + "\"" +
                  ",\"zoneId\":\"" + strZoneId + "\"" +
                  ",\"zoneName\":\"" + strZonename + "\"" +
                  ",\"roleCTime\":\"" + strRoleCTime + "\"" +
                  "}";

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only ESDK_uc sends this data, through doSdkGetUserInfoByCP. The qihu, bd and
                // xiaomi cases, like any unlisted type, send nothing.
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_uc:
                        {
                            jo.Call("doSdkGetUserInfoByCP", strRolevip);
                        }break;
                    case ESDKType.ESDK_qihu:
                        break;
                  
                    case ESDKType.ESDK_bd:
                        break;
                    
                    case ESDKType.ESDK_xiaomi:
                        break;
                }
            }
        }

        if (type == "levelUp") return;
    }

    public void DuanXianReLogin()
    {
        // Passes straight to AndroidSDKHandle.PayLostOrder.
        AndroidSDKHandle.PayLostOrder();
    }

    //韩国硬性登陆
    public void DoLoginKorea()
    {  
        // Uses the same path as DoLogin, so the choice depends only on m_eSDKType.
        DoLogin();
    }

    //登录方法
    public void DoLogin()
    {
        int iType = (int)m_eSDKType;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only the five listed types call the native DoLogin. For the default and any
                // other type, nothing happens.
                switch (m_eSDKType)
                {
                   
                    case ESDKType.ESDK_qihu:
                        {
                            //--------------------- SDK  登录方法
                            jo.Call("DoLogin");
                        } break;
                       
                    case ESDKType.ESDK_uc:
                        {
                            jo.Call("DoLogin");
                            
                        } break;

                    case ESDKType.ESDK_bd:
                        {
                            jo.Call("DoLogin");
                        } break;

                    case ESDKType.ESDK_xiaomi:
                        {
                            jo.Call("DoLogin");
                        } break;
                    case ESDKType.ESDK_tm:
                        {
                            jo.Call("DoLogin");
                        } break;
                    default:
                        break;
                }
            }
        }
    }

    //发送登录验证
    public void DoSendUserId(string strUserId)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Forwards the id to the activity for every SDK type, with no check.
                jo.Call("DoSendUserId", strUserId);
            }
        }
    }
    public void DoGuestLogout()
    {
        // Reads the type that GuestConnect saved just before calling this method.
        ESDKType eDo = CGameWorld.GetUIManager().m_eOldSdkType;
        
        if (CGameWorld.GetSDKManager().IsInKoreanSdkType(eDo))
        {
            
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // ESDK_KO_GameCenter passes the Korean check but matches no case here, so it
                    // makes no native call. m_eOldSdkType is left as it is.
                    switch (eDo)
                    {
                        //对于googleplay naver facebook 平台 
                        case ESDKType.ESDK_KO_Google:
                        case ESDKType.ESDK_KO_Naver:
                        case ESDKType.ESDK_KO_Facebook:
                            {
                                jo.Call("DoLogout");
                                
                            } break;
                    }
                }
            }
            
        }
    }

    //通知原生开启SDK的请求功能
    public void OpenShare(int type, int identity, string path = "")
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only type and identity go to the native OpenShare.
                jo.Call("OpenShare", type, identity);
            }
        }
    }

    //将拿到的信赖玩家登入信息 发出去
    public void SendTMLoginMsg()
    {
        ESDKType eDo = m_eSDKType;
        // Does nothing unless the current type is ESDK_tm.
        if (eDo != ESDKType.ESDK_tm)
        {
            return;
        }

        CNet _net = CGameWorld.GetApp().MapNet;
        if (_net != null)
        {
            CG_CmdPacket _packet = _net.BeginWrite();
            if (_packet != null)
            {
                // Packet order: command id as a short, DEBUG_LOGIN as a byte, then OpenId,
                // Openkey, PayToken, Pf and PfKey as strings, and last LoginType as a byte. The
                // server must read the fields in this same order.
                _packet.WriteShort((short)CG_CmdID.G2C_DEBUG_CMD);
                _packet.WriteByte((sbyte)DebugCmd.DEBUG_LOGIN);
                _packet.WriteString(SDKCallback.OpenId);
                _packet.WriteString(SDKCallback.Openkey);
                _packet.WriteString(SDKCallback.PayToken);
                _packet.WriteString(SDKCallback.Pf);
                _packet.WriteString(SDKCallback.PfKey);
                _packet.WriteByte((byte)SDKCallback.LoginType);
            }
            _net.Send(_packet);
        }
    }

    public void DoLoinTencentType(int type)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                ESDKType eDo = m_eSDKType;
                // Only ESDK_tm forwards the type to DoLoginByQQAndWeiXin. The activity is looked
                // up for every type.
                if (eDo== ESDKType.ESDK_tm)
                {
                    jo.Call("DoLoginByQQAndWeiXin", type);
                }
            }
        }
    }

    public void Generalize(int type, string yard)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Forwards type and yard to the native Generalize for every SDK type.
                jo.Call("Generalize", type, yard);
            }
        }
    }
}
/// <summary>
/// Pairs a URL with a display name.
/// </summary>
public class stWebUrl
{
    public string m_strUrl;
    public string m_urlName;
}

namespace UC
{
    /// <summary>
    /// Matches a response of the form {id, state{code, msg}, data{accountId, creator, nickName}}.
    /// These are the same keys that ValidPPUser reads by hand.
    /// </summary>
    public class JsonResponse
    {
        public long id
        {
            get;
            set;
        }

        public State state
        {
            get;
            set;
        }

        public VerifySessionResponseData data
        {
            get;
            set;
        }

        public class State
        {
            public int code
            {
                get;
                set;
            }

            public string msg
            {
                get;
                set;
            }
        }

        public class VerifySessionResponseData
        {
            public string accountId
            {
                get;
                set;
            }

            public string creator
            {
                get;
                set;
            }

            public string nickName
            {
                get;
                set;
            }
        }
    }

    public class AccessProxy
    {
        
        /// <summary>
        /// Builds the request packet: id (current DateTime ticks), service, game{gameId}, sign,
        /// encrypt "md5" and data. It serializes the packet with LitJson and posts it to
        /// host/serviceUrl from UCConfig. The response is returned as text, or as the literal
        /// "false" on failure.
        /// </summary>
        public string doPost(string service, SortedDictionary<string, string> data)
        {
            
            Dictionary<string, object> packet = new Dictionary<string, object>();
            packet.Add("id", System.DateTime.Now.Ticks);
            packet.Add("service", service);
            Dictionary<string, object> game = new Dictionary<string, object>();
            game.Add("gameId", UCConfig.gameid);
            packet.Add("game", game);
            string signString = string.Empty;
            // SortedDictionary enumerates its entries in key order, so the sign string does not
            // depend on the order keys were added. For example, {b:"2", a:"1"} gives "a=1b=2". If
            // data is null, only the api key is signed and "data" is written as null.
            if (null != data)
            {
                System.Collections.IDictionaryEnumerator enumerator = data.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    signString = signString + enumerator.Entry.Key + "=" + enumerator.Entry.Value;
                }
            }
            // The api key is added after all key=value pairs, with no separator, before MD5 is
            // applied.
            string string2Sign = signString + UCConfig.apikey;
            string sign = CUtil.Md5(string2Sign);
            packet.Add("sign", sign);
            packet.Add("encrypt", "md5");
            packet.Add("data", data);

            string body = LitJson.JsonMapper.ToJson(packet);
            string serverHost = UCConfig.getServerHost();
            string servcieUrl = UCConfig.getServiceUrl();


            string ss = doPost(serverHost, servcieUrl, body);
            return ss;

        }

        private string doPost(string serverHost, string servcieUrl, string body)
        {
            // URL is "{serverHost}/{servcieUrl}".
            string url = string.Format("{0}/{1}", serverHost, servcieUrl);

            if (string.IsNullOrEmpty(url))
            {
                IcLog.Log("url为空");
                // Every failure returns the string "false" rather than throwing, so a caller sees
                // a failed call and a body of exactly "false" the same way.
                return "false";
            }

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] data = null;
            System.Net.HttpWebRequest request = null;
            try
            {
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            }
            catch (System.Exception e)
            {
                IcLog.Log(string.Format("无效url:{0}", e.Message));
                return "false";
            }
            request.Method = "POST";
            // The body is the JSON text, sent as UTF-8 bytes under a form-urlencoded content type.
            request.ContentType = "application/x-www-form-urlencoded";
            // The config gives seconds and Timeout takes milliseconds. For example, 5 gives 5000.
            request.Timeout = 1000 * UCConfig.getResponseTimeOut();
            if (body == null)
            {
                request.ContentLength = 0;
            }
            else
            {
                data = encoding.GetBytes(body);
                request.ContentLength = data.Length;
            }
            System.Net.HttpWebResponse response = null;
            try
            {
                // GetRequestStream and GetResponse block the calling thread until they finish or
                // time out. Any exception during the write or the response, including
                // HttpWebRequest's WebException for error statuses, becomes "false".
                System.IO.Stream stream = request.GetRequestStream();
                stream.Write(data, 0, data.Length);
                stream.Close();
                response = (System.Net.HttpWebResponse)request.GetResponse();
            }
            catch (System.Exception e)
            {
                IcLog.Log(string.Format("请求失败", e.Message));
                return "false";
            }
            // Only HTTP 200 returns the body, read as UTF-8. Any other status returns "false".
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                System.IO.Stream stream = response.GetResponseStream();
                System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8"));
                string result = reader.ReadToEnd();
                reader.Close();
                stream.Close();
                return result;
            }
            else
            {
                return "false";
            }
        }

    }
}
