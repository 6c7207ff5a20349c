using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Boot_RunsAwakeAndStartToTheirEndAndAsksForTheFirstWindows()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_HOME", Path.Combine(Path.GetTempPath(), "game-boot-test"));
        CGameWorld world = GameScene.Build();

        Assert.True(EngineLoop.RunUntil(() => CGameWorld.GetUIManager() != null
            && CGameWorld.GetUIManager().GetWindow("resourceUpdatePanel") != null, 60));
        Assert.Same(world.m_uiManager, CGameWorld.GetUIManager());
        Assert.NotNull(CGameWorld.GetUIManager().PreMesPanel);
        Assert.NotEqual("OK", Language.Get("OK"));
    }
}
