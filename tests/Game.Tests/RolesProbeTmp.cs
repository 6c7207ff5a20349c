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
    static string S(IcRole r) { return "ai " + r.GetAIState() + " anim " + r.GetAnimatorState() + " pos " + r.GetPosition() + " hp " + r.GetAttr((int)ERoleAttr.ERA_HP) + " enemy " + (r.GetEnemy() == null ? "-" : r.GetEnemy().GetName()) + " alive " + r.IsAlive() + " dead " + r.GetAlreadyDead() + " del " + r.IsDelete() + " exist " + r.IsExist() + " hpev " + F(r, "m_hpEvents") + " fdi " + F(r, "m_fightDataInfo"); }
    static string F(object o, string n) { var t = o.GetType(); System.Reflection.FieldInfo f = null; while (t != null && f == null) { f = t.GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance); t = t.BaseType; } if (f == null) return "?"; var v = f.GetValue(o); var c = v as System.Collections.ICollection; return c != null ? c.Count.ToString() : (v == null ? "null" : v.ToString()); }
    static void Run()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_HOME", Path.Combine(Path.GetTempPath(), "roles_home"));
        CGameWorld world = GameScene.Build();
        new GameObject("HudRoot").AddComponent<IcHudRoot>();
        EngineLoop.RunUntil(() => CGameWorld.GetUIManager() != null, 300);
        world.init = world.Init();
        world.InitMainRole(5);
        P("init " + world.init);
        new GameObject("CommonUI").AddComponent<IcCommonUIManager>();
        new GameObject("CmdParser").AddComponent<IcCmdParser>();
        IcWeather.instance.rain = new GameObject("rain");
        IcWeather.instance.snow = new GameObject("snow");
        GameObject loading = new GameObject("loadingui");
        GameObject center = new GameObject("center");
        center.transform.parent = loading.transform;
        GameObject label = new GameObject("Label");
        label.transform.parent = center.transform;
        label.AddComponent<UILabel>();
        loading.AddComponent<IcLoading>();
        IcPlayer me = CGameWorld.MainRole();
        me.InitOfflineMainRole(0);
        CGameWorld.GetSceneManager().ChangeToMap(1);
        CBaseMap map = CGameWorld.GetMap();
        P("entered " + EngineLoop.RunUntil(() => map.IsEnterMap(), 300));
        IcRole fr = CGameWorld.FightRole();
        P("fight exist " + EngineLoop.RunUntil(() => fr.IsExist(), 300) + " main==fight " + (fr == CGameWorld.MainRole()) + " " + S(fr));

        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteByte((sbyte)1); cmd.WriteInt(77); cmd.WriteShort(2001);
        cmd.WriteShort(4); cmd.WriteShort(4);
        cmd.WriteByte((sbyte)0); cmd.WriteByte((sbyte)0); cmd.WriteByte((sbyte)0);
        cmd.WriteInt(0); cmd.WriteByte((sbyte)0); cmd.WriteByte((sbyte)0);
        cmd.BeginRead();
        P("beginsee " + CGameWorld.GetFightManager().RecvBeginSee(cmd));
        IcRole wolf = CGameWorld.GetRoleManager().GetRole(77);
        P("wolf exist " + EngineLoop.RunUntil(() => wolf.IsExist(), 300) + " " + S(wolf));

        me.LearnSkill(1, 1);
        P("ordinary " + me.GetOrdinarySkill(0) + " " + me.GetOrdinarySkill(1) + " range " + me.GetAttackRange(me.FindSkill(1)));
        cmd.BeginWrite();
        cmd.WriteInt(200); cmd.WriteByte((sbyte)eSpriteSnapShotFlag.SpriteSnapShotFlag_sSpeed); cmd.WriteShort(300);
        cmd.WriteShort(20); cmd.WriteShort(4); cmd.WriteShort(20); cmd.WriteShort(4);
        cmd.BeginRead(); wolf.ReadSnapShot(cmd);
        EngineLoop.RunFrames(60);
        P("wolf moved " + S(wolf));
        me.SetAttr((int)ERoleAttr.ERA_SPEED, 300);
        cmd.BeginWrite();
        for (int slot = 0; slot < (int)EEquipPart.EEP_COUNT; slot++)
        {
            if (slot == 0) { cmd.WriteInt(301); cmd.WriteShort(11001); cmd.WriteByte((sbyte)0); cmd.WriteByte((sbyte)1); cmd.WriteShort(10); cmd.WriteShort(15); cmd.WriteShort(1); }
            else cmd.WriteInt(0);
        }
        cmd.BeginRead();
        P("look " + me.GetEquipBox().ReadLookInfo(cmd, me) + " try " + me.FindSkill(1).TryUseSkill(me, true));
        me.SelectedRole(wolf, true);
        for (int i = 0; i < 60; i++) { EngineLoop.RunFrames(1); P("a" + i + " ME " + S(me) + " sel " + (me.GetSelectedRole() == null ? "-" : me.GetSelectedRole().GetName()) + " atk " + (me.GetAttackTarget() == null ? "-" : me.GetAttackTarget().GetName())); }
        EngineLoop.RunFrames(30);
        CGameWorld.SetGameOnline(true);
        cmd.BeginWrite();
        cmd.WriteInt(77);
        cmd.WriteShort(2);
        cmd.WriteByte((byte)1);
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteInt(500);
        cmd.WriteByte((byte)CmdDefine.HIT_DEAD);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvUseSkill(cmd);
        for (int i = 0; i < 70; i++) { EngineLoop.RunFrames(1); P("k" + i + " ME " + S(me) + " | WOLF " + S(wolf)); }
        cmd.BeginWrite();
        cmd.WriteInt((int)me.m_iId); cmd.WriteInt(1); cmd.WriteShort(6); cmd.WriteShort(6);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvRelive(cmd);
        for (int i = 0; i < 5; i++) { EngineLoop.RunFrames(1); P("r" + i + " ME " + S(me)); }
        CGameWorld.SetGameOnline(false);
    }
}
