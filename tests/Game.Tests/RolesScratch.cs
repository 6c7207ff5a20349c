using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RolesScratchTests
{
    ITestOutputHelper m_out;
    public RolesScratchTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void Scratch_RoleWorld()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "roles_home"));
        GameObject go = new GameObject("GameWorld");
        go.AddComponent<IcCoroutineManager>();
        go.AddComponent<IcResources>();
        go.AddComponent<IcAssetBundleManager>();
        go.AddComponent<IcPreload>();
        IcCameraManager cm = go.AddComponent<IcCameraManager>();
        cm.mainCamera = new GameObject("MainCamera").AddComponent<Camera>();
        cm.uiCamera = new GameObject("UICamera").AddComponent<Camera>();
        go.AddComponent<IcGestureHandler>();
        new GameObject("UIRoot");
        new GameObject("AudioSystem").AddComponent<IcAudioSystem>();
        new GameObject("Weather").AddComponent<IcWeather>();
        CGameWorld world = go.AddComponent<CGameWorld>();
        world.m_uiManager = new GameObject("ui").AddComponent<IcUIManager>();
        world.m_sceneManager = new GameObject("scene").AddComponent<IcSceneManager>();
        world.m_sceneManager.m_sceneRoot = new GameObject("SceneRoot").transform;
        world.m_debugGizmos = new GameObject("gizmos").AddComponent<IcDebugGizmos>();
        go.AddComponent<IcGameHandler>();
        EngineLoop.RunFrames(5);
        try { m_out.WriteLine("init " + world.Init()); } catch (Exception e) { m_out.WriteLine("init: " + e); }
        world.InitMainRole(5);
        new GameObject("CommonUI").AddComponent<IcCommonUIManager>();
        IcPlayer me = CGameWorld.MainRole();
        CGameWorld.GetRoleManager().InitRole(me, 1001);
        me.InitContainer();
        CGameWorld.GetRoleManager().AddRole(me);
        IcRole wolf = CGameWorld.GetRoleManager().CreateRole(2001, 77);
        CGameWorld.GetRoleManager().AddRole(wolf);
        m_out.WriteLine("learn " + me.LearnSkill(1, 1));
        try { me.CreateRole(); wolf.CreateRole(); EngineLoop.RunFrames(60); } catch (Exception e) { m_out.WriteLine("create: " + e); }
        m_out.WriteLine("actor " + (me.actorTransform != null) + " wolf " + (wolf.actorTransform != null) + " ai " + me.GetAIState());
        try { me.SetAutoFight(true); } catch (Exception e) { m_out.WriteLine("auto: " + e); }
        try {
            CG_CmdPacket p = new CG_CmdPacket();
            p.BeginWrite();
            p.WriteInt((int)me.m_iId); p.WriteShort(1); p.WriteByte((byte)1); p.WriteInt(77); p.WriteInt(120); p.WriteByte((byte)CmdDefine.HIT_DEAD);
            p.BeginRead();
            m_out.WriteLine("reg " + (CGameWorld.GetRoleManager().GetRole(me.m_iId) == me) + " fr " + (CGameWorld.FightRole() == me) + " s " + (CGameWorld.GetFightManager().GetRecvSkill(1, me, false) != null) + " len " + p.GetDataSize() + " eo " + CGameWorld.GetFightManager().GetRecvSkill(1, me, false).GetEffectObject() + " info " + (CGameWorld.GetFightManager().GetRecvSkill(1, me, false).GetSkillInfo() != null) + " pool " + (CGameWorld.GetPool().NewFightTargetData() != null));
            CGameWorld.GetFightManager().RecvUseSkill(p);
            m_out.WriteLine("dead " + wolf.m_bHitStateDead + " killer " + (wolf.m_killedBy == me));
            EngineLoop.RunFrames(160);
            me.ExecFightData();
        } catch (Exception e) { m_out.WriteLine("fight: " + e); }
        try {
            IcRole wolf2 = CGameWorld.GetRoleManager().CreateRole(2001, 78);
            CGameWorld.GetRoleManager().AddRole(wolf2);
            CG_CmdPacket q = new CG_CmdPacket();
            q.BeginWrite(); q.WriteInt(78); q.WriteByte((byte)CmdDefine.HIT_DAMAGE); q.WriteInt(50); q.WriteInt((int)me.m_iId);
            q.BeginRead();
            CGameWorld.GetFightManager().RecvSkillHp(q);
            EngineLoop.RunFrames(1);
            wolf2.ShowDamage();
            m_out.WriteLine("hp2 " + wolf2.GetAttr((int)ERoleAttr.ERA_HP));
            q.BeginWrite(); q.WriteInt(78); q.WriteByte((byte)CmdDefine.HIT_SKILL_GOOD); q.WriteInt(80);
            q.BeginRead();
            CGameWorld.GetFightManager().RecvSkillHp(q);
            EngineLoop.RunFrames(1);
            wolf2.ShowDamage();
            m_out.WriteLine("hp3 " + wolf2.GetAttr((int)ERoleAttr.ERA_HP));
        } catch (Exception e) { m_out.WriteLine("hp: " + e); }
        m_out.WriteLine("fm " + (CGameWorld.GetFightManager() != null) + " ai " + (me.GetAiNew() != null));
        if (me.GetAiNew() != null) m_out.WriteLine("counts " + string.Join(",", me.GetAiNew().m_iAiCount));
    }
}
