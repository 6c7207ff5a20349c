using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Boot_LogsInAndLogsTheHeroWhereItStandsOnTheMap()
    {
        TestWorld.Reset("game-boot-test");
        Environment.SetEnvironmentVariable("GAME_ACCOUNT", "booter");
        Environment.SetEnvironmentVariable("GAME_FRAMES", "1");
        // The server that the shipped server list names (127.0.0.1:7001).
        GameServer server = new GameServer(7001, 0);
        server.Start();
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
            Environment.SetEnvironmentVariable("GAME_ACCOUNT", null);
            Environment.SetEnvironmentVariable("GAME_FRAMES", null);
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
        Assert.NotNull(CGameWorld.GetUIManager().PreMesPanel);
        Assert.NotEqual("OK", Language.Get("OK"));
        Assert.True(GameScene.HeroLoaded());
        Vector3 at = CGameWorld.MainRole().GetPosition();
        Assert.Contains(string.Format("start: booter entered map 1 at ({0}, {1})", at.x, at.z), log);
    }
}
