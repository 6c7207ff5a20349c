using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestWorld;

public class PlatformTests
{
    // The scene as start/ builds and starts it (CGameWorld.Init loads the recharge table).
    static CGameWorld World()
    {
        return TestWorld.Start("game-platform-test");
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

    // What the game logs while a button is pressed (the Java bridge logs each call it is given).
    static List<string> Logged(Action press)
    {
        List<string> log = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        press();
        Application.logMessageReceived -= onLog;
        return log;
    }

    // The recharge window as its prefab wires it, with the offer card (IcDiamond) that it copies
    // once for each offer; the start has started the platform and its store.
    [Fact]
    public void Recharge_TheOfferButtonRecordsTheOrder_AndTheStoreDeclinesIt()
    {
        World();
        Hero();
        CGameWorld.GetApp().ServerId = 3;
        GameObject card = new GameObject("money");
        card.SetActive(false);
        IcDiamond diamond = card.AddComponent<IcDiamond>();
        SetField(diamond, "m_label", new[] { Widget<UILabel>("price", card), Widget<UILabel>("bonus", card), Widget<UILabel>("count", card) });
        SetField(diamond, "m_sprite", Child("first", card));
        SetField(diamond, "m_privilege", Widget<UiClickButton>("buy", card));
        SetField(diamond, "m_markets", Widget<UITexture>("picture", card));
        GameObject go = new GameObject("RechargeUI");
        go.SetActive(false);
        IcRecharge recharge = go.AddComponent<IcRecharge>();
        SetField(recharge, "m_label", new[] { Widget<UILabel>("tip", go), Widget<UILabel>("exp", go), Widget<UILabel>("l2", go), Widget<UILabel>("l3", go) });
        GameObject[] privilege = { Child("vip", go), Child("close", go) };
        Widget<UILabel>("label", privilege[0]);
        SetField(recharge, "m_privilege", privilege);
        SetField(recharge, "m_markets", new[] { Child("topup", go), Child("vipinfo", go) });
        SetField(recharge, "m_uigrid", new[] { Widget<UIGrid>("grid", go), Widget<UIGrid>("vipgrid", go) });
        SetField(recharge, "m_textu", new[] { Widget<UITexture>("girl", go), Widget<UITexture>("stars", go) });
        SetField(recharge, "m_buttonlabel", Widget<UILabel>("button", go));
        SetField(recharge, "m_VipExpBar", Widget<UISlider>("bar", go));
        SetField(recharge, "m_vipLvl", new[] { Widget<UISprite>("ones", go), Widget<UISprite>("tens", go) });
        SetField(recharge, "m_Icmoney", diamond);
        SetField(recharge, "m_icon", Child("icon", go));
        SetField(recharge, "m_kuang", Child("frame", go));
        go.SetActive(true);
        EngineLoop.RunFrames(2);
        PlayerPrefs.DeleteKey("iap_event");

        // The second card is the first offer of the recharge table.
        Transform offer = go.transform.Find("grid/1/buy");
        List<string> log = Logged(() => UIEventListener.Get(offer.gameObject).onClick(offer.gameObject));

        PlatformJSON order = new PlatformJSON(MTPlatformEnc.Decrypt(PlayerPrefs.GetString("iap_event", string.Empty)));
        Assert.Equal("diamond60", order.ToString("productId"));
        Assert.Equal("3", order.ToString("serverId"));
        Assert.Equal("Rin", order.ToString("roleName"));
        Assert.Contains("java: com.mt.platform.PlatformSingleton.showToast(Purchase failed: diamond60 - PaymentDeclined)", log);
    }

    [Fact]
    public void Purchase_OfAProductTheStoreDoesNotListRecordsNoOrder()
    {
        World();
        PlayerPrefs.DeleteKey("iap_event");
        PlatformScript.Instance.purchase("diamond999", "3", "Rin");
        Assert.Equal(string.Empty, PlayerPrefs.GetString("iap_event", string.Empty));
    }

    // The player's hero (role row 1001), named and levelled as the map server's login reply does.
    static IcPlayer Hero()
    {
        IcPlayer me = CGameWorld.MainRole();
        CGameWorld.GetRoleManager().InitRole(me, 1001);
        me.SetName("Rin");
        me.SetAttr((int)ERoleAttr.ERA_LEVEL, 12);
        return me;
    }

    [Fact]
    public void Share_TheWindowShowsThePlayer_AndItsClaimSendsTheAwardScript()
    {
        World();
        Hero();
        CGameWorld.GetApp().serverName = "S1";
        // The share window as its prefab wires it.
        GameObject go = new GameObject("WXShareUI");
        go.SetActive(false);
        IcShare share = go.AddComponent<IcShare>();
        foreach (string label in new[] { "m_server", "m_name", "m_shareReward" })
            SetField(share, label, Widget<UILabel>(label, go));
        SetField(share, "m_head", Widget<UISprite>("head", go));
        SetField(share, "m_uiTexture", Widget<UITexture>("picture", go));
        GameObject[] buttons = { Child("open", go), Child("close", go), Child("claim", go) };
        SetField(share, "m_button", buttons);
        go.SetActive(true);

        Assert.Equal("服务器:S1", Field<UILabel>(share, "m_server").text);
        Assert.Equal("角色名:Rin Lv12", Field<UILabel>(share, "m_name").text);
        Assert.Equal(CGameWorld.MainRole().IconSprite, Field<UISprite>(share, "m_head").spriteName);

        // The share button asks the SDK's Java side to share; the claim button then asks the map
        // server to run the share award script.
        Assert.Contains("java: com.unity3d.player.UnityPlayer.currentActivity.OpenShare(0, 0)",
            Logged(() => UIEventListener.Get(buttons[0], 0).onClickIndex(buttons[0], 0)));
        CG_CmdPacket sent = CGameWorld.GetApp().MapNet.BeginWrite();
        UIEventListener.Get(buttons[2], 2).onClickIndex(buttons[2], 2);
        Assert.True(buttons[0].activeSelf);
        Assert.False(buttons[2].activeSelf);
        sent.BeginRead();
        Assert.Equal(CmdDefine.c2r_run_script, sent.ReadShort());
        Assert.Equal(2, sent.ReadSByte());
        Assert.Equal(0, sent.ReadInt());
        Assert.Equal(2, sent.ReadShort());
    }

    [Fact]
    public void Webpage_TheForumAddressIsSignedWithTheWebKey()
    {
        World();
        Hero().SetName("勇者");
        CGameWorld app = CGameWorld.GetApp();
        app.UserName = "player1";
        app.ServerId = 3;
        app.serverTime = 1700000000;
        // As the update list's web and copyright sections set them.
        CGameWorld.m_strForum = "http://127.0.0.1/bbs?u={0}&s={1}&r={2}&t={3}&sign={4}";
        IcUpdateAssistant.m_strWebKey = "k3y";

        GameObject go = new GameObject("WebpageUI");
        go.SetActive(false);
        IcWebpage page = go.AddComponent<IcWebpage>();
        SetField(page, "m_button", Child("close", go));
        go.SetActive(true);
        EngineLoop.RunFrames(1);

        // The role name goes URL-encoded, and the sign is the MD5 of the upper-cased query.
        string role = "%E5%8B%87%E8%80%85";
        string query = "FGAME=FMZLM2&USERNAME=PLAYER1&ROLE=" + role + "&AREAID=3&TIME=1700000000&KEY=K3Y";
        string sign;
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            sign = Convert.ToHexString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(query))).ToLowerInvariant();
        Assert.Equal("http://127.0.0.1/bbs?u=player1&s=3&r=" + role + "&t=1700000000&sign=" + sign, Field<string>(page, "Url"));
    }

    [Fact]
    public void Voice_ASavedRecordingPlaysFromTheSoundsFolder_AndNamesOutsideItAreRefused()
    {
        EngineLoop.Reset();
        VoiceRecord voice = new GameObject("voice").AddComponent<VoiceRecord>();
        EngineLoop.RunFrames(1);
        // The JNI lookup of the files folder answers nothing here: the sounds folder is under the
        // code's fallback path.
        string sounds = voice.getSoundsPath();
        string file = Path.Combine(sounds, "test-" + Guid.NewGuid().ToString("N") + ".wav");
        // A one second take at the recorder's 14000 Hz.
        float[] recorded = new float[14000];
        recorded[1] = 0.5f;
        recorded[2] = -0.5f;
        recorded[3] = 1f;
        AudioClip take = AudioClip.Create("take", recorded.Length, 1, 14000, false, false);
        take.SetData(recorded, 0);
        bool failed = false;
        VoiceRecord.downloadVC onFailed = () => failed = true;
        VoiceRecord.onDownloadFailed += onFailed;
        try
        {
            // Saved as the recorder saves a take, then played by its name without ".wav".
            SaveWav.Save(file, take);
            voice.playSoundByFileName(Path.GetFileNameWithoutExtension(file));
            EngineLoop.RunFrames(2);
            AudioSource source = voice.GetComponent<AudioSource>();
            Assert.True(source.isPlaying);
            Assert.Equal(14000, source.clip.samples);
            Assert.Equal(14000, source.clip.frequency);
            float[] samples = new float[14000];
            source.clip.GetData(samples, 0);
            Assert.Equal(0.5f, samples[1], 3);
            Assert.Equal(-0.5f, samples[2], 3);
            Assert.Equal(1f, samples[3], 3);
            Assert.False(failed);

            voice.playSoundByFileName("../" + Path.GetFileNameWithoutExtension(file));
            Assert.True(failed);
        }
        finally
        {
            VoiceRecord.onDownloadFailed -= onFailed;
            File.Delete(file);
            if (Directory.GetFileSystemEntries(sounds).Length == 0)
                Directory.Delete(sounds);
        }
    }
}
