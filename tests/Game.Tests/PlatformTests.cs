using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PlatformTests
{
    // The scene as start/ builds and starts it (CGameWorld.Init loads the recharge table).
    static CGameWorld World()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_HOME", Path.Combine(Path.GetTempPath(), "game-platform-test"));
        CGameWorld world = GameScene.Build();
        Assert.True(GameScene.StartGame(world));
        return world;
    }

    const string Login = "{\"UserId\":\"1001\",\"ChannelCode\":\"uc\",\"ChannelUserName\":\"Rin\",\"Token\":\"tk1\",\"IsChange\":\"N\"}";

    [Fact]
    public void SdkLogin_TheSdkCallbackSignsThePlayerIn()
    {
        World();
        SDKManager sdk = CGameWorld.GetSDKManager();
        sdk.SetSDKType((int)ESDKType.ESDK_uc);
        SDKCallback.ResetId();

        // The SDK answers through a message to the object that holds SDKCallback.
        sdk.gameObject.SendMessage("OnLoginCallback", Login);

        Assert.True(SDKCallback.m_bIsLogin);
        Assert.Equal("1001@uc", SDKCallback.UserId);
        Assert.Equal("Rin", SDKCallback.ChannelUserName);
        Assert.Equal("tk1", SDKCallback.Token);
        Assert.Equal("Rin", PlayerPrefs.GetString("userName"));
    }

    [Fact]
    public void SdkType_OutOfRangeIsTheGamesOwnAccountWhichTheSdkDoesNotSignIn()
    {
        World();
        SDKManager sdk = CGameWorld.GetSDKManager();
        sdk.SetSDKType(203);
        Assert.Equal(ESDKType.ESDK_KO_Guest, sdk.m_eSDKType);
        sdk.SetSDKType(205);
        Assert.Equal(ESDKType.ESDK_def, sdk.m_eSDKType);
        sdk.SetSDKType(-1);
        Assert.Equal(ESDKType.ESDK_def, sdk.m_eSDKType);

        SDKCallback.ResetId();
        SDKCallback.m_bIsLogin = false;
        sdk.gameObject.SendMessage("OnLoginCallback", Login);
        Assert.False(SDKCallback.m_bIsLogin);
        Assert.Equal(string.Empty, SDKCallback.UserId);
    }

    [Fact]
    public void SdkPrice_ComesFromTheServersListWhenItHasTheIndex()
    {
        World();
        SDKManager sdk = CGameWorld.GetSDKManager();
        sdk.m_iMax = 0;
        Assert.Equal(60, sdk.GetIntPrice(0, 60));

        sdk.m_iMax = 2;
        sdk.m_iZhiFu = new int[] { 6, 98 };
        Assert.Equal(98, sdk.GetIntPrice(1, 60));
        Assert.Equal(60, sdk.GetIntPrice(2, 60));
        Assert.Equal(60, sdk.GetIntPrice(-1, 60));
    }

    // The store as the game's billing code (IAPPlatform, initialised from the recharge table) sees it.
    static IAPPlatform Store()
    {
        World();
        IAPPlatform iap = PlatformScript.Instance._IAPPlatform;
        PlatformScript.Instance.initIAP();
        return iap;
    }

    [Fact]
    public void Purchase_IsAnsweredUnpaid()
    {
        IAPPlatform iap = Store();
        Assert.Equal(new[] { "diamond60", "growplan" }, iap.m_Controller.products.all.Select(p => p.definition.id));

        PurchaseFailureReason? failed = null;
        bool paid = false;
        iap.onPurchaseFailedEvent += (product, reason) => failed = reason;
        iap.onProcessPurchaseEvent += e => paid = true;
        iap.Purchase("diamond60", "{}");

        Assert.Equal(PurchaseFailureReason.PaymentDeclined, failed);
        Assert.False(paid);
    }

    [Fact]
    public void Purchase_RecordsTheOrderOnlyForAProductTheStoreLists()
    {
        Store();
        PlayerPrefs.DeleteKey("iap_event");

        PlatformScript.Instance.purchase("diamond999", "3", "Rin");
        Assert.Equal(string.Empty, PlayerPrefs.GetString("iap_event", string.Empty));

        PlatformScript.Instance.purchase("diamond60", "3", "Rin");
        PlatformJSON order = new PlatformJSON(MTPlatformEnc.Decrypt(PlayerPrefs.GetString("iap_event", string.Empty)));
        Assert.Equal("diamond60", order.ToString("productId"));
        Assert.Equal("3", order.ToString("serverId"));
        Assert.Equal("Rin", order.ToString("roleName"));
    }
}
