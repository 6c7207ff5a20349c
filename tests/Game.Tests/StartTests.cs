using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    // A copy of the shipped data whose server list names the given port on this machine, as a user
    // points the client at a server.
    static string DataFor(int port)
    {
        string shipped = Path.Combine(AppContext.BaseDirectory, "data");
        string data = Path.Combine(Path.GetTempPath(), "game-boot-test-data");
        if (Directory.Exists(data))
            Directory.Delete(data, true);
        foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(data, Path.GetRelativePath(shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string list = Path.Combine(data, "otherdata/config/serverlist.txt");
        string text = File.ReadAllText(list);
        Assert.Contains("127.0.0.1,7001,", text);
        File.WriteAllText(list, text.Replace("127.0.0.1,7001,", "127.0.0.1," + port + ","));
        return data;
    }

    // An update folder: update.txt names resource version 1 in two zips, with their md5 list.
    static string UpdateFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-boot-test-update");
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
        Directory.CreateDirectory(Path.Combine(dir, "update/1"));
        List<string> sizes = new List<string>(), sums = new List<string>();
        for (int i = 1; i <= 2; i++)
        {
            byte[] zip = CoreTests.Zip("res" + i + ".txt", "resource " + i);
            File.WriteAllBytes(Path.Combine(dir, "update/1/" + i + ".zip"), zip);
            sizes.Add(zip.Length.ToString());
            sums.Add(CUtil.Md5Sum(zip));
        }
        File.WriteAllText(Path.Combine(dir, "update/1/md5.txt"), string.Join("|", sums));
        File.WriteAllText(Path.Combine(dir, "update.txt"), "[copyright]\nCodeVer=0\nSmaVer=1\n[1]\nsize=" + string.Join("|", sizes) + "\n");
        return dir;
    }

    [Fact]
    public void Boot_UpdatesTheResourcesLogsInAndLogsTheHeroWhereItStandsOnTheMap()
    {
        string home = Path.Combine(Path.GetTempPath(), "game-boot-test");
        if (Directory.Exists(home))
            Directory.Delete(home, true);
        TestWorld.Reset("game-boot-test");
        GameServer server = new GameServer(0, 0);
        server.Start();
        Environment.SetEnvironmentVariable("GAME_DATA", DataFor(server.LoginPort));
        Environment.SetEnvironmentVariable("GAME_UPDATE_URL", UpdateFolder());
        Environment.SetEnvironmentVariable("GAME_ACCOUNT", "booter");
        Environment.SetEnvironmentVariable("GAME_FRAMES", "1");
        List<string> log = new List<string>();
        Application.LogCallback keep = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += keep;
        try
        {
            Assert.Equal(0, typeof(GameScene).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
        }
        finally
        {
            Application.logMessageReceived -= keep;
            foreach (string name in new[] { "GAME_DATA", "GAME_UPDATE_URL", "GAME_ACCOUNT", "GAME_FRAMES" })
                Environment.SetEnvironmentVariable(name, null);
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
        // The start answered the update's question: both zips are unpacked and the version is kept.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "1/res1.txt")));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "1/res2.txt")));
        Assert.Equal(1, PlayerPrefs.GetInt("ResourceVer"));
        Assert.Contains("gameworld init 1", log);
        Assert.NotEqual("OK", Language.Get("OK"));
        Assert.True(GameScene.HeroLoaded());
        Vector3 at = CGameWorld.MainRole().GetPosition();
        Assert.Contains(string.Format("start: booter entered map 1 at ({0}, {1})", at.x, at.z), log);
    }
}
