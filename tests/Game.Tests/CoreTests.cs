using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;
using static TestWorld;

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
        MyTxtResources.m_iNowTxtCopright = 0;
        GameScene.Build();
        Assert.True(EngineLoop.RunUntil(() => CGameWorld.GetUIManager() != null && CGameWorld.GetUIManager().PreMesPanel != null, 60));
        return CGameWorld.GetUIManager();
    }

    static void WriteFile(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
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
        Assert.Equal("等级不足", Language.GetToClientMsg(EToClientMsg.Msg_Err_Lvl));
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
        Assert.False(win.IsLoaded());
        EngineLoop.RunFrames(5);
        // ui/window/bagpanel/bagpanel is not shipped: the window holds a copy of the blank prefab
        // the engine hands on, drawn through a panel of its own.
        Assert.True(win.IsLoaded());
        Assert.Equal(1, win.transform.childCount);
        Assert.NotNull(win.transform.GetChild(0).GetComponent<UIPanel>());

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
        IcMessageBox.ShowMessage("done", ps => answer = ps);
        Assert.False(box.m_cancelButton.activeSelf);
        Assert.Equal("确定", box.m_okLabel.text);
        IcMessageBox.OpenCloseMessage();
        Assert.True(box.m_closeButton.activeSelf);
        box.m_closeButton.SendMessage("OnClick");
        Assert.Null(answer);
        Assert.False(box.gameObject.activeSelf);
    }

    [Fact]
    public void Messages_TheQueueShowsPushedTipsInTurnAndLetsThemGo()
    {
        Boot("queue");
        GameObject template = new GameObject("tip");
        IcMessageQueueNode tip = template.AddComponent<IcMessageQueueNode>();
        GameObject text = new GameObject("text");
        text.transform.parent = template.transform;
        tip.richtext = text.AddComponent<IcRichText>();
        IcMessageQueue queue = new GameObject("queue").AddComponent<IcMessageQueue>();
        queue.nodeTemplate = template;
        EngineLoop.RunFrames(1);
        Assert.Same(queue, CGameWorld.GetUIManager().MessageQueue);

        Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
        IcMessageQueue.PushMessage("second");
        EngineLoop.RunFrames(1);
        Transform nodes = queue.transform;
        Assert.Equal(1, nodes.childCount);
        IcMessageQueueNode first = nodes.GetChild(0).GetComponent<IcMessageQueueNode>();
        Assert.Equal("背包已满", first.content);

        // The shown tip moves up before the next one shows below it.
        Assert.True(EngineLoop.RunUntil(() => nodes.childCount == 2, 30));
        Assert.Equal("second", nodes.GetChild(1).GetComponent<IcMessageQueueNode>().content);
        Assert.True(first.cachedTrans.localPosition.y > 0.0f);

        // Each tip goes after delayTime + alphaTime (2.5 s).
        Assert.True(EngineLoop.RunUntil(() => !first.visible, 90));
        Assert.Equal(0, queue.GetMessageCount());
    }

    // A zip of the given names and texts (the update's archives).
    internal static byte[] Zip(params string[] nameAndText)
    {
        MemoryStream ms = new MemoryStream();
        using (ZipOutputStream zip = new ZipOutputStream(ms))
        {
            zip.IsStreamOwner = false;
            for (int i = 0; i < nameAndText.Length; i += 2)
            {
                zip.PutNextEntry(new ZipEntry(nameAndText[i]));
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(nameAndText[i + 1]);
                zip.Write(bytes, 0, bytes.Length);
            }
        }
        return ms.ToArray();
    }

    // An update folder: update.txt names text version 1, and text.zip holds it.
    static string UpdateFolder(string name, bool bList)
    {
        string dir = Path.Combine(Path.GetTempPath(), "core-test-" + name + "-src");
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        if (bList)
            WriteUpdateList(dir);
        File.WriteAllBytes(Path.Combine(dir, "text.zip"), Zip(
            "text/filelist.txt", "yinku,1,1\notherdata/language/tips\n",
            "text/otherdata/language/tips.txt", "yinku,1\nOK,好\n"));
        return dir;
    }

    static void WriteUpdateList(string dir)
    {
        File.WriteAllText(Path.Combine(dir, "update.txt"), Lines("[copyright]", "CodeVer=11", "SmaVer=0",
            "TxtVer=1", "PicVer=0", "ActVer=0", "ShenHeVer=0", "UpdateUrl=" + dir));
    }

    static string TipOK()
    {
        IcCSVFile tips = CGameWorld.GetResources().GetCSVFile("otherdata/language/tips");
        string text;
        Assert.True(tips.SkipToKeyWord("OK", IcCSVFile.NEXTWORD));
        Assert.True(tips.TextGetString(out text, IcCSVFile.NEXTWORD));
        return text;
    }

    [Fact]
    public void ResourceUpdate_UnpacksTheNewerTextsOfTheFolderTheSettingNames()
    {
        Boot("update");
        string dir = UpdateFolder("update", true);
        Environment.SetEnvironmentVariable("GAME_UPDATE_URL", dir);
        try
        {
            new GameObject("resourceUpdatePanel").AddComponent<IcUpdateAssistant>();
            Assert.True(EngineLoop.RunUntil(() => MyTxtResources.m_iNowTxtCopright == 1, 60));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_UPDATE_URL", null);
        }
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "text/otherdata/language/tips.txt")));
        // The tables are read from the update from now on.
        Assert.Equal("好", TipOK());
    }

    [Fact]
    public void ResourceUpdate_AMissingListIsOfferedAgainAndNoSettingUpdatesNothing()
    {
        Boot("update-retry");
        IcMessageBox box = MessageBox();
        string dir = UpdateFolder("update-retry", false);
        Environment.SetEnvironmentVariable("GAME_UPDATE_URL", dir);
        try
        {
            new GameObject("resourceUpdatePanel").AddComponent<IcUpdateAssistant>();
            Assert.True(EngineLoop.RunUntil(() => box.gameObject.activeSelf, 30));
            Assert.Equal("重试", box.m_okLabel.text);
            Assert.False(box.m_cancelButton.activeSelf);

            WriteUpdateList(dir);
            box.m_okButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => MyTxtResources.m_iNowTxtCopright == 1, 60));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_UPDATE_URL", null);
        }

        // Unset, there is no address: nothing is downloaded.
        Boot("update-none");
        new GameObject("resourceUpdatePanel").AddComponent<IcUpdateAssistant>();
        EngineLoop.RunFrames(10);
        Assert.Equal(0, MyTxtResources.m_iNowTxtCopright);
        Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "text")));
    }

    [Fact]
    public void TextTables_TheDownloadedListDecidesWhatTheUpdateOverrides()
    {
        Boot("tables");
        IcMessageBox box = MessageBox();
        string text = Path.Combine(Application.persistentDataPath, "text");
        WriteFile(Path.Combine(text, "otherdata/extra.txt"), "yinku,1\n7\n");

        // A name listed twice stops the load with a message.
        WriteFile(Path.Combine(text, "filelist.txt"), "yinku,2,3\nA\nA\n");
        Assert.False(MyTxtResources.LoadAllTmpFileNew(false));
        Assert.Equal("1 LoadAllTmpFile line error=A", box.m_content.text);

        // bReadVar reads the version alone.
        WriteFile(Path.Combine(text, "filelist.txt"), "yinku,1,4\notherdata/extra\n");
        Assert.True(MyTxtResources.LoadAllTmpFileNew(true));
        Assert.Equal(4, MyTxtResources.m_iNowTxtCopright);
        Assert.Null(CGameWorld.GetResources().GetCSVFile("otherdata/extra", false));

        Assert.True(MyTxtResources.LoadAllTmpFileNew(false));
        IcCSVFile extra = CGameWorld.GetResources().GetCSVFile("otherdata/extra");
        int value;
        Assert.True(extra.SkipToKeyWord("yinku", IcCSVFile.NEXTLINE));
        Assert.True(extra.TextGetInt(out value, IcCSVFile.NEXTWORD));
        Assert.Equal(7, value);

        // A list older than the config's own texts (version 0) is ignored: the last list stays.
        WriteFile(Path.Combine(text, "filelist.txt"), "yinku,0,-1\n");
        Assert.True(MyTxtResources.LoadAllTmpFileNew(false));
        Assert.NotNull(CGameWorld.GetResources().GetCSVFile("otherdata/extra"));
    }

    [Fact]
    public void GMCommands_ACommandTableBecomesLinkedTypedStatements()
    {
        Boot("cmd");
        string text = Path.Combine(Application.persistentDataPath, "text");
        WriteFile(Path.Combine(text, "filelist.txt"), "yinku,2,1\notherdata/attrres/cmd/900\notherdata/attrres/cmd/901\n");
        WriteFile(Path.Combine(text, "otherdata/attrres/cmd/900.txt"),
            "yinku,2,900\n6,0.5,,,,,,\n18,1001,hello,1,2.5,,,\n");
        // A delay that is no number fails the whole command.
        WriteFile(Path.Combine(text, "otherdata/attrres/cmd/901.txt"), "yinku,1,901\n6,soon,,,,,,\n");
        Assert.True(MyTxtResources.LoadAllTmpFileNew(false));

        IcCommand cmd = IcCmdDatabase.instance.QueryCmd(900);
        Assert.Equal(900, cmd.m_iCmdId);
        Assert.Equal(2, cmd.statementCount);
        IcStatement delay = cmd.firstStatement;
        Assert.Equal(IcStatement.Semantic.DelayEvent, delay.semantic);
        Assert.Equal(0.5f, (float)delay.parameter[0]);
        Assert.Same(cmd.lastStatement, delay.next);
        Assert.Same(delay, cmd.lastStatement.previous);
        Assert.Equal(IcStatement.Semantic.SayTop, cmd.lastStatement.semantic);
        Assert.Equal(1001, (int)cmd.lastStatement.parameter[0]);
        Assert.Equal("hello", (string)cmd.lastStatement.parameter[1]);
        Assert.Equal(2.5f, (float)cmd.lastStatement.parameter[3]);

        Assert.Null(IcCmdDatabase.instance.QueryCmd(901));
        Assert.Null(IcCmdDatabase.instance.QueryCmd(902));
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
