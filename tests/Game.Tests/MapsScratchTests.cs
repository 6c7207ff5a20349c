using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MapsScratchTests
{
    ITestOutputHelper m_out;
    public MapsScratchTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void Scratch_Follow()
    {
        EngineLoop.Reset();
        System.Environment.SetEnvironmentVariable("GAME_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "maps_home"));
        CGameWorld world = GameScene.Build();
        Assert.True(GameScene.StartGame(world));
        CGameWorld.MainRole().InitOfflineMainRole(0);
        CGameWorld.GetSceneManager().ChangeToMap(1);
        CBaseMap map = CGameWorld.GetMap();
        bool ex = EngineLoop.RunUntil(() => CGameWorld.FightRole().IsExist(), 300);
        IcRole r = CGameWorld.FightRole();
        Transform cam = CGameWorld.GetCameraManager().mainCamTrans;
        m_out.WriteLine("exist " + ex + " entered " + map.IsEnterMap() + " loadingShown " + CGameWorld.GetUIManager().IsShowLoading() + " pos " + r.GetPosition() + " cam " + cam.position);
        r.SetAttr((int)ERoleAttr.ERA_SPEED, 300);
        r.SetPosition(new Vector3(5, 0, 5));
        EngineLoop.RunFrames(30);
        m_out.WriteLine("pos " + r.GetPosition() + " cam " + cam.position + " loadingShown " + CGameWorld.GetUIManager().IsShowLoading());
        bool moved = r.MoveTo(new Vector3(15f, 0, 5f), false, false);
        m_out.WriteLine("moveto " + moved);
        for (int i = 0; i < 20; i++) { EngineLoop.RunFrames(15); m_out.WriteLine("pos " + r.GetPosition() + " cam " + cam.position); }
        m_out.WriteLine("loadingShown " + CGameWorld.GetUIManager().IsShowLoading() + " preload " + CGameWorld.GetPreload().GetPreloadedRoleForMap(map) + " " + CGameWorld.GetPreload().PreloadRoleForMap(map));
    }
}
