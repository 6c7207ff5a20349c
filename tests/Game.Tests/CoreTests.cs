using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

public class CoreTests
{
    static string Lines(params string[] lines)
    {
        return string.Join(Environment.NewLine, lines);
    }

    // A fresh GAME_HOME (persistent data and player preferences) for a test.
    static string Home(string name)
    {
        string home = Path.Combine(Path.GetTempPath(), "core-test-" + name);
        if (Directory.Exists(home))
            Directory.Delete(home, true);
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("GAME_HOME", home);
        return home;
    }

    // The start's scene, run until the boot has asked for the pre-message window.
    static IcUIManager Boot(string name)
    {
        EngineLoop.Reset();
        Home(name);
        Environment.SetEnvironmentVariable("GAME_UPDATE_URL", null);
        GameScene.Build();
        Assert.True(EngineLoop.RunUntil(() => CGameWorld.GetUIManager() != null && CGameWorld.GetUIManager().PreMesPanel != null, 60));
        return CGameWorld.GetUIManager();
    }

    static void WriteFile(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    // A message box as the pre-message panel holds it.
    static IcMessageBox MessageBox()
    {
        GameObject go = new GameObject("messagebox");
        go.SetActive(false);
        IcMessageBox box = go.AddComponent<IcMessageBox>();
        box.m_content = new GameObject("text").AddComponent<UILabel>();
        box.m_okLabel = new GameObject("okText").AddComponent<UILabel>();
        box.m_cancelLabel = new GameObject("cancelText").AddComponent<UILabel>();
        box.m_okButton = new GameObject("ok");
        box.m_cancelButton = new GameObject("cancel");
        box.m_closeButton = new GameObject("close");
        go.SetActive(true);
        return box;
    }

    [Fact]
    public void Boot_ReadsTheGameConfigAndTheTips()
    {
        Boot("boot");
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        Assert.Equal(1, config.m_iId);
        Assert.Equal(string.Empty, config.m_strUrlHead);
        Assert.Equal(-1, config.m_iInnerCopy);
        Assert.Equal("V 1.1.0.0", CGameWorld.GetGameConfig().GetCopyRight());
        Assert.Equal("确定", Language.Get("OK"));
        Assert.Equal("背包已满", Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag));
        // A key without text reads as itself.
        Assert.Equal("NoSuchTip", Language.Get("NoSuchTip"));
    }

    [Fact]
    public void Windows_AddGetRemoveThroughTheLoader()
    {
        IcUIManager ui = Boot("windows");
        ui.AddWindow("bagpanel");
        IcWindow win = ui.GetWindow("bagpanel");
        Assert.Equal("bagpanel", win.GetName());
        EngineLoop.RunFrames(5);
        // ui/window/bagpanel/bagpanel is not shipped: the window stays an empty, unloaded root.
        Assert.False(win.IsLoaded());
        Assert.Equal(0, win.transform.childCount);

        // Adding it again shows the same window.
        ui.HideAllWindow();
        Assert.False(ui.IsWindowShow("bagpanel"));
        ui.AddWindow("bagpanel");
        Assert.Same(win, ui.GetWindow("bagpanel"));
        Assert.True(ui.IsWindowShow("bagpanel"));

        // The fixed panels are kept apart from the registry.
        ui.AddWindow("loadingui");
        Assert.False(ui.IsHasWindow("loadingui"));

        ui.RemoveWindow("bagpanel");
        Assert.Null(ui.GetWindow("bagpanel"));
        EngineLoop.RunFrames(1);
        Assert.True(win == null);
    }

    [Fact]
    public void Messages_TheBoxAnswersWithItsParameters()
    {
        Boot("messages");
        IcMessageBox box = MessageBox();
        Assert.False(box.gameObject.activeSelf);

        object[] answer = null;
        bool cancelled = false;
        IcMessageBox.ShowMessage("sure?", Language.Get("OK"), Language.Get("Cancel"),
            ps => answer = ps, ps => cancelled = true, 7, "x");
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal("sure?", box.m_content.text);
        Assert.Equal("取消", box.m_cancelLabel.text);
        Assert.True(box.m_cancelButton.activeSelf);
        Assert.False(box.m_closeButton.activeSelf);

        box.m_okButton.SendMessage("OnClick");
        Assert.Equal(new object[] { 7, "x" }, answer);
        Assert.False(cancelled);
        Assert.False(box.gameObject.activeSelf);

        // Without a cancel text only OK shows, named "OK" in the tips; the close button answers nothing.
        answer = null;
        IcMessageBox.ShowMessage("done", (IcMessageBox.Callback)(ps => answer = ps));
        Assert.False(box.m_cancelButton.activeSelf);
        Assert.Equal("确定", box.m_okLabel.text);
        IcMessageBox.OpenCloseMessage();
        Assert.True(box.m_closeButton.activeSelf);
        box.m_closeButton.SendMessage("OnClick");
        Assert.Null(answer);
        Assert.False(box.gameObject.activeSelf);
    }

    // update.txt as IcUpdateAssistant.CheckUpdate reads it.
    [Fact]
    public void UpdateList_IniSectionsKeysAndComments()
    {
        EngineLoop.Reset();
        IcIniFile ini = new IcIniFile(Lines(
            "; resource update list",
            "[copyright]",
            "  SmaVer = 3  ; newest resource version",
            "UpdateUrl=http://127.0.0.1/upd?a=1",
            "",
            "[2]",
            "size=100|200"), "update.txt");

        CIniSection copyright = ini.GetSection("copyright");
        Assert.Equal("3", copyright.GetValue("SmaVer"));
        // Split at the first '=' only.
        Assert.Equal("http://127.0.0.1/upd?a=1", copyright.GetValue("UpdateUrl"));
        Assert.Equal(string.Empty, copyright.GetValue("TxtVer"));
        Assert.Equal("100|200", ini.GetSection("2").GetValue("size"));
        Assert.Null(ini.GetSection("3"));

        Assert.Same(copyright, ini.GetSection("copyright", true));
        Assert.Null(ini.GetSection("copyright"));
    }

    [Fact]
    public void UpdateList_FormatErrorsStopTheParseAndKeepWhatWasRead()
    {
        EngineLoop.Reset();
        // A repeated section keeps the first one and ends the parse.
        IcIniFile repeated = new IcIniFile(Lines("[a]", "k=1", "[a]", "k=2", "[b]", "k=3"), "t");
        Assert.Equal("1", repeated.GetSection("a").GetValue("k"));
        Assert.Null(repeated.GetSection("b"));

        // A line without '=' ends it too.
        IcIniFile noPair = new IcIniFile(Lines("[a]", "k=1", "junk", "[b]"), "t");
        Assert.Equal("1", noPair.GetSection("a").GetValue("k"));
        Assert.Null(noPair.GetSection("b"));

        // A pair before the first section leaves nothing; a repeated key keeps its first value.
        Assert.Empty(new IcIniFile(Lines("k=1", "[a]"), "t").sections);
        Assert.Equal("1", new IcIniFile(Lines("[a]", "k=1", "k=2"), "t").GetSection("a").GetValue("k"));
    }
}
