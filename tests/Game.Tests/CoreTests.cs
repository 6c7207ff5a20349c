using System;
using UnityEngine;
using Xunit;

public class CoreTests
{
    static string Lines(params string[] lines)
    {
        return string.Join(Environment.NewLine, lines);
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
