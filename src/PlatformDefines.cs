/// <summary>
/// The sign-in and payment SDK the game runs under (SDKManager.m_eSDKType). 0 is the game's own
/// account; the store SDKs follow it; the Korean channels are the numbers that
/// IcUIManager.LoginKoreaSdk hands to SDKManager.InitSDKType (Google 199, Naver 200, Facebook 201,
/// guest 203, Game Center 204), with the sign-up channel in the free 202, all below
/// SDKManager's MAX_SDK_NUM (205).
/// </summary>
public enum ESDKType
{
    ESDK_def = 0,
    ESDK_uc = 1,
    ESDK_qihu = 2,
    ESDK_bd = 3,
    ESDK_xiaomi = 4,
    ESDK_tm = 5,
    ESDK_wx = 6,
    ESDK_KO_Google = 199,
    ESDK_KO_Naver = 200,
    ESDK_KO_Facebook = 201,
    ESDK_KO_Register = 202,
    ESDK_KO_Guest = 203,
    ESDK_KO_GameCenter = 204,
}

/// <summary>
/// Sub-codes of the GM command (CG_CmdID.G2C_DEBUG_CMD) that the SDK callbacks send: the channel
/// login with the SDK's keys, and the request for the gold of a finished payment.
/// </summary>
public enum DebugCmd : sbyte
{
    DEBUG_LOGIN = 1,
    DEBUG_REQUEST_GOLD = 2,
}

/// <summary>
/// The UC SDK server that UC.AccessProxy signs and posts to. This build holds no UC account: the
/// game id and key are empty and the host is this machine.
/// </summary>
public static class UCConfig
{
    public const int gameid = 0;
    public const string apikey = "";

    public static string getServerHost()
    {
        return "http://127.0.0.1";
    }

    public static string getServiceUrl()
    {
        return string.Empty;
    }

    // Seconds.
    public static int getResponseTimeOut()
    {
        return 10;
    }
}

/// <summary>
/// The text copied for the player (a role's name). The device's clipboard is not reached from
/// here, so the copy is kept in this field.
/// </summary>
public static class ClipBoardHelp
{
    public static string clipBoard { get; set; }
}
