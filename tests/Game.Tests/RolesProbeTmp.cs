using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RolesProbeTmp
{
    static StreamWriter o;
    static void P(string s) { o.WriteLine(s); o.Flush(); }
    [Fact]
    public void Probe()
    {
        o = new StreamWriter("/tmp/rprobe/out.txt");
        try { Run(); } catch (Exception e) { P("EXC " + e); }
        o.Close();
    }
    static void Run()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_HOME", Path.Combine(Path.GetTempPath(), "roles_home"));
        CGameWorld world = GameScene.Build();
        new GameObject("HudRoot").AddComponent<IcHudRoot>();
        EngineLoop.RunUntil(() => CGameWorld.GetUIManager() != null, 300);
        world.init = world.Init();
        P("init " + world.init);
        new GameObject("CommonUI").AddComponent<IcCommonUIManager>();
        CGameWorld.GetSceneManager().ChangeToMap(1);
        CBaseMap map = CGameWorld.GetMap();
        P("entered " + EngineLoop.RunUntil(() => map.IsEnterMap(), 300));
        IcRole fr = CGameWorld.FightRole();
        P("fight exist " + EngineLoop.RunUntil(() => fr.IsExist(), 300) + " ai " + fr.GetAIState() + " main==fight " + (fr == CGameWorld.MainRole()));
        P("fr pos " + fr.GetPosition() + " alive " + fr.IsAlive() + " hp " + fr.GetAttr((int)ERoleAttr.ERA_HP) + " type " + fr.GetTypeId());
        IcEntityData data = new IcEntityData();
        data.entityType = eEntityType.role;
        data.roleTypeId = 2001;
        data.npcId = 500;
        data.position = new Vector3(6f, 0, 6f);
        map.AddEntity(data);
        IcRole wolf = CGameWorld.GetRoleManager().GetRoleWithHandleId(500);
        P("wolf " + (wolf != null));
        P("wolf exist " + EngineLoop.RunUntil(() => wolf.IsExist(), 300) + " ai " + wolf.GetAIState());
        P("wolf pos " + wolf.GetPosition() + " anim " + (wolf.GetAnimatorSM() != null) + " hud " );
        P("wolf found " + (CGameWorld.GetRoleManager().GetRole(wolf.m_iId) != null));
        wolf.MoveTo(new Vector3(8f, 0, 6f), true, true);
        for (int i = 0; i < 40; i++) { EngineLoop.RunFrames(1); P("f" + i + " ai " + wolf.GetAIState() + " pos " + wolf.GetPosition()); }
    }
}
