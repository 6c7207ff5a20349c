using System;
using System.Net;
using UnityEngine;
using Xunit;

public class RolesTests : IDisposable
{
    // The map tests log in as the server's game: the online flag is the world's, so it is put back.
    public RolesTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        CGameWorld.SetGameOnline(false);
    }

    // The scene (start's GameScene), then the game's start as the update assistant runs it
    // (GameScene.StartGame: the main UI's scripts, then CGameWorld.Init, which loads the role and
    // skill tables from data/). The main role gets an id that fits the int ids of the fight packets.
    static IcPlayer World()
    {
        CGameWorld world = TestWorld.Start("roles_home");
        world.InitMainRole(5);
        return CGameWorld.MainRole();
    }

    // Logged in and on map 1 as the map server's login reply puts the player there: the main role
    // read from the reply (IcPlayer.ReadMainRoleInitInfo: id 5, the hero row 1001, level 10, camp
    // 1, standing at server cell (4, 4)), then the map change the reply asks for.
    static IcPlayer OnMap()
    {
        IcPlayer me = World();

        CGameWorld.SetGameOnline(true);
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteInt(5);
        cmd.WriteShort(1001);
        cmd.WriteInt(5005);
        cmd.WriteShort(4);
        cmd.WriteShort(4);
        cmd.WriteShort(10);
        cmd.WriteString("Hero");
        cmd.WriteByte(0);
        cmd.WriteByte((sbyte)ECharacterCamp.ECC_Court);
        cmd.WriteShort(1);
        cmd.WriteByte(0);
        cmd.WriteByte(0);
        cmd.WriteString("");
        cmd.WriteByte(0);
        cmd.WriteInt(0);
        cmd.WriteInt(0);
        cmd.WriteInt(0);
        cmd.BeginRead();
        int mapId;
        Assert.True(me.ReadMainRoleInitInfo(cmd, out mapId));
        CGameWorld.GetSceneManager().ChangeToMap(mapId, false, false);
        Assert.True(EngineLoop.RunUntil(() => me.IsExist(), 300));
        return me;
    }

    // A monster of row 2001 coming into sight at a server cell (IcFightManager.RecvBeginSee, kind
    // 1); the fight manager shows it on its turn and it loads.
    static IcRole SeeMonster(int id, short x, short z)
    {
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteByte(1);
        cmd.WriteInt(id);
        cmd.WriteShort(2001);
        cmd.WriteShort(x);
        cmd.WriteShort(z);
        cmd.WriteByte(0);
        cmd.WriteByte(0);
        cmd.WriteByte(0);
        cmd.WriteInt(0);
        cmd.WriteByte(0);
        cmd.WriteByte(0);
        cmd.BeginRead();
        Assert.True(CGameWorld.GetFightManager().RecvBeginSee(cmd));
        IcRole role = CGameWorld.GetRoleManager().GetRole(id);
        Assert.True(EngineLoop.RunUntil(() => role.IsExist(), 60));
        return role;
    }

    // The server's skill result (IcFightManager.RecvUseSkill): one target, its damage and hit state.
    static void UseSkill(IcRole caster, short skillId, IcRole target, int damage, int hitState)
    {
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteInt((int)caster.m_iId);
        cmd.WriteShort(skillId);
        cmd.WriteByte((byte)1);
        cmd.WriteInt((int)target.m_iId);
        cmd.WriteInt(damage);
        cmd.WriteByte((byte)hitState);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvUseSkill(cmd);
    }

    static float DistanceXZ(IcRole a, IcRole b)
    {
        Vector3 d = a.GetPosition() - b.GetPosition();
        d.y = 0;
        return d.magnitude;
    }

    static IcRole Spawn(int typeId, long id)
    {
        IcRole role = CGameWorld.GetRoleManager().CreateRole(typeId, id);
        CGameWorld.GetRoleManager().AddRole(role);
        return role;
    }

    // Classes: each of the four classes the create window offers (the server stand-in makes type
    // 1001 + index) is created, enters map 1, loads as the hero and the loading window closes.
    [Fact]
    public void Classes_EachOfferedClassIsCreatedAndLoadsOnTheMap()
    {
        GameServer server = new GameServer(0, 0);
        server.Start();
        try
        {
            CGameWorld app = TestWorld.Start("roles_class_home");
            EngineLoop.FrameSleepMs = 2;
            for (sbyte index = 0; index < 4; index++)
            {
                app.UserName = "class" + index;
                app.UserPwd = CUtil.Md5("pw");
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    app.LoginGame(app.UserName, app.UserPwd, IPAddress.Loopback.ToString(), server.LoginPort, 1);
                    return app.LoginNet.GetState() != ENetState.NET_STATE_ZERO;
                }, 100));
                Assert.True(EngineLoop.RunUntil(() => app.NextGameStatus == EGameStatusType.EGameStatusCreateRole, 600));
                Assert.True(CGameWorld.GetGameHandler().CreateRole(app.UserName, index, 0, 1));
                Assert.True(EngineLoop.RunUntil(() => app.LoginAllOk, 600));
                Assert.Equal(1001 + index, CGameWorld.MainRole().GetTypeId());
                Assert.True(EngineLoop.RunUntil(() => CGameWorld.MainRole().IsExist()
                    && !CGameWorld.GetUIManager().IsShowLoading(), 300));
                CGameWorld.GetGameHandler().LoginAgain();
            }
        }
        finally
        {
            EngineLoop.FrameSleepMs = 0;
            server.Stop();
        }
    }

    // Other players: a player of row 1002 coming into sight (server 1003, begin see) reads its
    // seven show parts (a part left 0 takes the role show's default) and loads.
    [Fact]
    public void Players_AnotherPlayerComesIntoSightWithItsShowParts()
    {
        OnMap();
        CG_CmdPacket cmd = TestWorld.Packet();
        cmd.WriteByte(1);
        cmd.WriteInt(300);
        cmd.WriteShort(1002);
        cmd.WriteShort(8);
        cmd.WriteShort(4);
        cmd.WriteByte(0);
        cmd.WriteByte(0);
        cmd.WriteInt(0);
        cmd.WriteByte(0);
        cmd.WriteByte(0);
        cmd.WriteInt(3001);
        cmd.WriteShort(2);
        cmd.WriteInt(12);
        cmd.WriteInt(0);
        cmd.WriteString("Other");
        for (int part = 0; part < 7; part++)
        {
            cmd.WriteShort((short)(part == 0 ? 11001 : 0));
            cmd.WriteByte(0);
        }
        cmd.WriteByte(0);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_begin_see, cmd));

        IcRole other = CGameWorld.GetRoleManager().GetRole(300);
        Assert.Equal("Other", other.GetName());
        Assert.Equal(new[] { 11001, 0, 0, 0, 0, 0, 0 }, other.m_showType);
        Assert.True(EngineLoop.RunUntil(() => other.IsExist(), 60));
    }

    // Mounts: the server's show type (1037) puts the mount model 20001 on the hero's ride part 5;
    // it loads from the equipment table as the hero's ride.
    [Fact]
    public void Mounts_TheServersRidePartMountsTheHero()
    {
        IcPlayer me = OnMap();
        // The hero's model prefab carries the actor whose center node the ride hangs on.
        Assert.True(EngineLoop.RunUntil(() => me.GetEquipManager() != null, 30));
        IcActor actor = me.GetGameObject().AddComponent<IcActor>();
        actor.m_node[(int)eActorNode.center] = TestWorld.Child("m_center", me.GetGameObject());
        me.GetEquipManager().Initialize(actor);

        CG_CmdPacket cmd = TestWorld.Packet();
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteByte(5);
        cmd.WriteShort(20001);
        cmd.WriteByte(0);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_show_type, cmd));

        Assert.True(EngineLoop.RunUntil(() => me.HasRide(), 30));
        Assert.Equal(20001, me.GetRide().m_equipTypeId);
    }

    // Buffs: the server's effect list (1016) adds the buff skill 3001 to the hero under its
    // object id (sub 13) and removes it by that id (sub 14).
    [Fact]
    public void Buffs_TheServerAddsAndRemovesTheHerosBuff()
    {
        IcPlayer me = OnMap();
        CG_CmdPacket cmd = TestWorld.Packet();
        cmd.WriteByte((byte)13);
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteShort(3001);
        cmd.WriteByte((byte)1);
        cmd.WriteInt(5000);
        cmd.WriteInt(77);
        cmd.WriteInt(0);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_effect_list, cmd));
        Assert.Equal(3001, Assert.Single(me.GetBuff()).m_iTypeId);
        EngineLoop.RunFrames(2);

        cmd = TestWorld.Packet();
        cmd.WriteByte((byte)14);
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteInt(77);
        cmd.WriteInt(0);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_effect_list, cmd));
        Assert.Empty(me.GetBuff());
    }

    // Damage numbers: the server's result of the hero's Slash (1043) puts its number over the wolf
    // (and with it the wolf's health bar) at the Slash's hit event, 0.3 into the hero's 1 s atk0
    // clip in the model tables, not when the skill ends.
    [Fact]
    public void Damage_TheHerosHitShowsItsNumberAtTheHitEvent()
    {
        IcPlayer me = OnMap();
        me.LearnSkill(1, 1);
        IcRole wolf = SeeMonster(77, 8, 4);
        IcHud hud = wolf.GetGameObject().GetComponent<IcHud>();
        CG_CmdPacket cmd = TestWorld.Packet();
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteShort(1);
        cmd.WriteByte((byte)1);
        cmd.WriteInt((int)wolf.m_iId);
        cmd.WriteInt(50);
        cmd.WriteByte((byte)CmdDefine.HIT_DAMAGE);
        Assert.True(new MapNetProbe().Receive(CmdDefine.r2c_use_skill, cmd));

        Assert.True(EngineLoop.RunUntil(() => me.GetAnimatorState() == eAnimatorState.atk0, 5));
        Assert.False(hud.IsHpVisable());
        Assert.True(EngineLoop.RunUntil(() => hud.IsHpVisable(), 20));
        Assert.Equal(IcRoleAIState.USESKILL, me.GetAIState());
        // Once the attack's clip has played, the hero goes back to his idle.
        Assert.True(EngineLoop.RunUntil(() => me.GetAnimatorState() == eAnimatorState.await, 60));
    }

    // Taps: a finger down and up over the ground point (4, 2) (the engine's Input, as the device
    // gives it) is a tap on the ground for the world's gesture component: the tap marker (effect 3)
    // is put there and the hero walks there.
    [Fact]
    public void Taps_ATapOnTheGroundWalksTheHeroThere()
    {
        IcPlayer me = OnMap();
        me.SetAttr((int)ERoleAttr.ERA_SPEED, 300);
        // The hero's model loads and the main camera settles on him.
        Assert.True(EngineLoop.RunUntil(() => me.GetRoleAction() != null, 30));
        EngineLoop.RunFrames(5);
        Vector2 screen = CGameWorld.GetSceneManager().GetMainCamera().WorldToScreenPoint(new Vector3(4f, 0f, 2f));

        Input.SetTouch(0, screen, TouchPhase.Began);
        EngineLoop.RunFrames(1);
        Input.SetTouch(0, screen, TouchPhase.Ended);
        Assert.True(EngineLoop.RunUntil(() => me.GetAIState() == IcRoleAIState.MOVE, 5));
        IcEffectFixPosition marker = TestWorld.Field<IcEffectFixPosition>(me, "m_tapEffect");
        Assert.Equal(4f, marker.position.x, 1);
        Assert.Equal(2f, marker.position.z, 1);
        Assert.True(EngineLoop.RunUntil(() => me.GetAIState() == IcRoleAIState.IDLE, 120));
        Assert.InRange(me.GetPosition().x, 3.5f, 4.1f);
        Assert.Equal(2f, me.GetPosition().z, 1);
    }

    // Roles: the manager makes a role from its table row, finds it by id and removes it.
    [Fact]
    public void Roles_TableRolesAreCreatedFoundAndRemoved()
    {
        World();
        CRoleManager roles = CGameWorld.GetRoleManager();
        IcRole wolf = roles.CreateRole(2001, 77);
        Assert.Equal("Wolf", wolf.GetName());
        Assert.Equal(ERoleType.EROLE_MONSTER, wolf.GetPlayerType());
        Assert.Equal(200, wolf.GetAttr((int)ERoleAttr.ERA_HP));
        Assert.Equal(200, wolf.GetAttr((int)ERoleAttr.ERA_MAX_HP));
        Assert.Equal(5, wolf.GetAttr((int)ERoleAttr.ERA_LEVEL));
        // Types from EROLE_MONSTER up are put in the enemy camp, the others in the player's.
        Assert.Equal((int)ECharacterCamp.ECC_Enemy, wolf.GetAttr((int)ERoleAttr.ERA_CAMP));
        Assert.Equal((int)ECharacterCamp.ECC_Myself, roles.CreateRole(3001, 78).GetAttr((int)ERoleAttr.ERA_CAMP));

        Assert.Null(roles.GetRole(77));
        roles.AddRole(wolf);
        Assert.Same(wolf, roles.GetRole(77));
        roles.RemoveRole(wolf);
        Assert.Null(roles.GetRole(77));

        Assert.Null(roles.CreateRole(9999, 79));
    }

    // The role table's rules: the type lies between 0 and EROLE_ALLPLAYER, a player's metier is
    // 1..4, hp is at least 1 and the show ids resolve.
    [Fact]
    public void RoleTable_RowsOutsideTheRulesAreRejected()
    {
        World();
        Assert.True(LoadHero());
        Assert.False(LoadHero(5, "0"));
        Assert.False(LoadHero(5, ((int)ERoleType.EROLE_ALLPLAYER).ToString()));
        Assert.False(LoadHero(7, "0"));
        Assert.False(LoadHero(7, ((int)EMetier.EMetier_MAXNUM).ToString()));
        // Only players must carry a metier.
        Assert.True(LoadHero(5, ((int)ERoleType.EROLE_NPC).ToString(), 7, "0"));
        Assert.False(LoadHero(12, "0"));
        Assert.False(LoadHero(90, "99"));
        Assert.False(LoadHero(91, "99"));
    }

    // The player's row of data/otherdata/attrres/roleinfo with up to two columns changed.
    static bool LoadHero(int column = -1, string value = null, int column2 = -1, string value2 = null)
    {
        string[] row = ("Hero,1001,0,0,0,1,1,1,0,0,0,1,500,50,0,0,0,10,10,5,5,0,0,0,0,100,0,0,0,0,0,0,0,1,0,0,5,0,1,0,0,"
            + "1001,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,none,0,0,none,0,0,0,0,0,0,0,"
            + "1,1,0,0,0,0,0,0,0,1.0,1,0,0").Split(',');
        if (column >= 0)
            row[column] = value;
        if (column2 >= 0)
            row[column2] = value2;
        return new IcRoleInfo().Load(new IcCSVFile(string.Join(",", row)));
    }

    // Attributes: the server's attribute block (ERA_COUNT base/temporary pairs) lands in the slots
    // ERoleAttr names, and the power sums the valid values by the zhanli table.
    [Fact]
    public void Attributes_ServerBlockFillsTheERoleAttrSlots()
    {
        World();
        IcRole role = CGameWorld.GetRoleManager().CreateRole(1001, 80);
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteInt(80);
        cmd.WriteInt(3);
        cmd.WriteShort(1001);
        cmd.WriteString("Hero");
        for (int i = 0; i < (int)ERoleAttr.ERA_COUNT; i++)
        {
            int value = 0, tmp = 0;
            if (i == (int)ERoleAttr.ERA_LEVEL) { value = 30; tmp = 5; }
            if (i == (int)ERoleAttr.ERA_HP) { value = 150; }
            if (i == (int)ERoleAttr.ERA_CAMP) { value = (int)ECharacterCamp.ECC_Kingdom; }
            cmd.WriteInt(value);
            cmd.WriteInt(tmp);
        }
        cmd.WriteInt(0);
        cmd.BeginRead();

        Assert.True(role.ReadChatInfo(cmd));
        Assert.Equal("Hero", role.GetName());
        Assert.Equal(30, role.GetAttr((int)ERoleAttr.ERA_LEVEL));
        Assert.Equal(35, role.GetValidAttr((int)ERoleAttr.ERA_LEVEL));
        Assert.Equal(150, role.GetAttr(CDefineRole.ROLE_ATTR_14));
        Assert.Equal((int)ECharacterCamp.ECC_Kingdom, role.GetAttr(CDefineRole.ROLE_ATTR_24));
        Assert.True(role.IsAlive());
        // Every weight is 1 and each attribute adds value / 10, truncated: 35 -> 3, 150 -> 15, 2 -> 0.
        Assert.Equal(18, role.GetZhanLi());
    }

    // The save attributes take an index and a value; an index outside the 48 slots is refused.
    [Fact]
    public void SaveAttributes_AnIndexOutsideTheSlotsIsRefused()
    {
        IcPlayer me = World();
        foreach (int index in new[] { (int)EPlayerSaveAttr.EPSA_MAX, -1 })
        {
            CG_CmdPacket cmd = new CG_CmdPacket();
            cmd.BeginWrite();
            cmd.WriteByte((sbyte)index);
            cmd.WriteInt(1234);
            cmd.BeginRead();
            Assert.False(me.UpdateSaveAttr(cmd));
        }
        Assert.Equal(0, me.GetSaveAttr((int)EPlayerSaveAttr.EPSA_MAX - 1));
    }

    // Combat: the server's skill result marks the kill on the target, and the skill damage and
    // healing it sends are applied to the target's hp, healing no higher than its maximum.
    [Fact]
    public void Combat_ServerHitsKillAndDamageTheTargets()
    {
        IcPlayer me = World();
        CGameWorld.GetRoleManager().InitRole(me, 1001);
        me.InitContainer();
        CGameWorld.GetRoleManager().AddRole(me);
        me.LearnSkill(1, 1);
        IcRole wolf = Spawn(2001, 77);
        IcRole other = Spawn(2001, 78);

        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteShort(1);
        cmd.WriteByte((byte)1);
        cmd.WriteInt(77);
        cmd.WriteInt(120);
        cmd.WriteByte((byte)CmdDefine.HIT_DEAD);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvUseSkill(cmd);
        Assert.True(wolf.m_bHitStateDead);
        Assert.True(wolf.m_bServerDead);
        Assert.Same(me, wolf.m_killedBy);
        Assert.False(other.m_bHitStateDead);

        cmd.BeginWrite();
        cmd.WriteInt(78);
        cmd.WriteByte((byte)CmdDefine.HIT_DAMAGE);
        cmd.WriteInt(50);
        cmd.WriteInt((int)me.m_iId);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvSkillHp(cmd);
        EngineLoop.RunFrames(1);
        other.ShowDamage();
        Assert.Equal(150, other.GetAttr((int)ERoleAttr.ERA_HP));

        cmd.BeginWrite();
        cmd.WriteInt(78);
        cmd.WriteByte((byte)CmdDefine.HIT_SKILL_GOOD);
        cmd.WriteInt(80);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvSkillHp(cmd);
        EngineLoop.RunFrames(1);
        other.ShowDamage();
        Assert.Equal(200, other.GetAttr((int)ERoleAttr.ERA_HP));
    }

    // Skills: a learned skill can be used, then not while its cooldown (5 s in the level table)
    // runs, then again.
    [Fact]
    public void Skills_CooldownBlocksUseUntilItRunsOut()
    {
        World();
        IcRole guard = Spawn(4001, 90);
        guard.InitContainer();
        guard.LearnSkill(1001, 1);
        CBaseSkill skill = guard.FindSkill(1001);
        Assert.Equal(5.0f, skill.GetCoolDown());
        Assert.Equal((int)EErrorType.SkillSuccess, skill.TryUseSkill(guard));

        skill.SetCoolDown(skill.GetCoolDown());
        Assert.True(skill.IsInCoolDown());
        Assert.Equal((int)EErrorType.SkillCooldown, skill.TryUseSkill(guard));

        EngineLoop.RunFrames(140);
        Assert.Equal((int)EErrorType.SkillCooldown, skill.TryUseSkill(guard));
        EngineLoop.RunFrames(12);
        Assert.False(skill.IsInCoolDown());
        Assert.Equal((int)EErrorType.SkillSuccess, skill.TryUseSkill(guard));
    }

    // Animation: the model tables give the monster's attack two hit events; they are counted as
    // its hits and the hit moment follows them.
    [Fact]
    public void Animation_AttackHitsComeFromTheModelTables()
    {
        World();
        IcAnimatorStateInfo attack = CGameWorld.GetRoleManager().GetRoleModel(2).GetAnimatorStateInfo(eAnimatorState.atk0);
        Assert.Equal(2, attack.hitCount);
        Assert.Equal(0.6f, attack.GetOnHitTime(false, 0), 3);
        Assert.Equal(1.2f, attack.GetOnHitTime(true, 2.0f), 3);
        Assert.Null(CGameWorld.GetRoleManager().GetRoleModel(2).GetAnimatorStateInfo(eAnimatorState.skl0));
    }

    // Hit counting: the combo counter the main role keeps (IcRole.IncreaseHitCounter / UpdateHitCounter).
    [Fact]
    public void HitCounter_CountsHitsAndResetsThreeSecondsAfterTheLast()
    {
        EngineLoop.Reset();
        IcDamageCounter counter = new IcDamageCounter();
        counter.Increase(2);
        counter.Increase(0);
        counter.Increase(-5);
        Assert.Equal(2, counter.GetHitCount());

        // 60 frames of 1/30 s: two seconds on, still inside the window.
        EngineLoop.RunFrames(60);
        counter.Update();
        Assert.Equal(2, counter.GetHitCount());

        // A new hit restarts the three seconds.
        counter.Increase(1);
        EngineLoop.RunFrames(60);
        counter.Update();
        Assert.Equal(3, counter.GetHitCount());

        EngineLoop.RunFrames(31);
        counter.Update();
        Assert.Equal(0, counter.GetHitCount());
    }

    // AI: the server's snapshot of a monster (its speed, target and cell) walks it there: it
    // leaves Idle for Move, turns on its target and stops at the cell.
    [Fact]
    public void AI_AMonsterWalksToTheCellOfTheServersSnapshot()
    {
        IcPlayer me = OnMap();
        IcRole wolf = SeeMonster(77, 16, 4);
        Assert.Equal(IcRoleAIState.IDLE, wolf.GetAIState());

        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteInt(200);
        cmd.WriteByte((sbyte)(eSpriteSnapShotFlag.SpriteSnapShotFlag_sSpeed | eSpriteSnapShotFlag.SpriteSnapShotFlag_sTarget));
        cmd.WriteShort(300);
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteShort(16);
        cmd.WriteShort(12);
        cmd.WriteShort(16);
        cmd.WriteShort(12);
        cmd.BeginRead();
        Assert.True(wolf.ReadSnapShot(cmd));

        EngineLoop.RunFrames(2);
        Assert.Equal(IcRoleAIState.MOVE, wolf.GetAIState());
        Assert.Same(me, wolf.GetEnemy());
        // Three units a second from z 2 toward z 6: under way after half a second.
        EngineLoop.RunFrames(15);
        Assert.InRange(wolf.GetPosition().z, 2.9f, 4.1f);
        Assert.True(EngineLoop.RunUntil(() => wolf.GetAIState() == IcRoleAIState.IDLE, 60));
        Assert.InRange(wolf.GetPosition().z, 5.6f, 6.1f);
        Assert.Equal(8f, wolf.GetPosition().x, 1);
    }

    // AI: a monster tapped to attack (IcPlayer.SelectedRole) is the target of the one-shot auto
    // fight (IcRoleAINew): the hero, armed and with his ordinary skill, leaves Idle to chase it and
    // stops within the skill's range (and the move's tolerance).
    [Fact]
    public void AI_ATappedMonsterIsChasedIntoSkillRange()
    {
        IcPlayer me = OnMap();
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        for (int slot = 0; slot < (int)EEquipPart.EEP_COUNT; slot++)
        {
            cmd.WriteInt(slot == 0 ? 301 : 0);
            if (slot == 0)
            {
                cmd.WriteShort(11001);
                cmd.WriteByte(0);
                cmd.WriteByte(1);
                cmd.WriteShort(10);
                cmd.WriteShort(15);
                cmd.WriteShort(1);
            }
        }
        cmd.BeginRead();
        Assert.True(me.GetEquipBox().ReadLookInfo(cmd, me));
        me.LearnSkill(1, 1);
        me.SetAttr((int)ERoleAttr.ERA_SPEED, 300);
        IcRole wolf = SeeMonster(77, 16, 4);
        float range = me.GetAttackRange(me.FindSkill(1));
        Assert.True(DistanceXZ(me, wolf) > range + 1f);

        me.SelectedRole(wolf, true);
        Assert.True(me.GetAiNew().IsAutoFightOne());
        Assert.True(EngineLoop.RunUntil(() => me.GetAIState() == IcRoleAIState.MOVE, 30));
        Assert.True(EngineLoop.RunUntil(() => me.GetAIState() == IcRoleAIState.IDLE, 120));
        Assert.InRange(DistanceXZ(me, wolf), range - 0.5f, range + IcRoleMove.MOVE_TOLERANT_DISTANCE);
        Assert.Same(wolf, me.GetSelectedRole());
        Assert.Equal(IcRoleAIState.IDLE, wolf.GetAIState());
    }

    // Animation: the monster's animator states follow its role: await when it stands, atk0 while
    // its bite plays; the bite's hits land at the clip's hit events (0.3 and 0.6 of a 1 s clip
    // in the model tables), so the killing one drops the hero before the clip ends; then await.
    [Fact]
    public void Animation_TheBitePlaysItsClipAndItsHitsLandAtItsEvents()
    {
        IcPlayer me = OnMap();
        IcRole wolf = SeeMonster(77, 8, 4);
        Assert.Equal(eAnimatorState.await, wolf.GetAnimatorState());

        UseSkill(wolf, 2, me, 500, CmdDefine.HIT_DEAD);
        Assert.True(EngineLoop.RunUntil(() => wolf.GetAnimatorState() == eAnimatorState.atk0, 30));
        Assert.Equal(IcRoleAIState.USESKILL, wolf.GetAIState());
        EngineLoop.RunFrames(14);
        Assert.True(me.IsAlive());
        EngineLoop.RunFrames(8);
        Assert.False(me.IsAlive());
        Assert.Equal(eAnimatorState.atk0, wolf.GetAnimatorState());
        Assert.True(EngineLoop.RunUntil(() => wolf.GetAnimatorState() == eAnimatorState.await, 30));
        Assert.Equal(IcRoleAIState.IDLE, wolf.GetAIState());
    }

    // Death and resurrection: damage from the server that takes the hero's hp to 0 drops him into
    // the Die state, plays his die clip and then opens the resurrection panel; the server's relive
    // brings him back to Idle with full hp and closes it.
    [Fact]
    public void Combat_TheHeroDiesAtNoHpAndTheServersReliveRevivesHim()
    {
        IcPlayer me = OnMap();
        IcRole wolf = SeeMonster(77, 8, 4);
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteByte((byte)CmdDefine.HIT_DAMAGE);
        cmd.WriteInt(me.GetAttr((int)ERoleAttr.ERA_HP) + 10);
        cmd.WriteInt((int)wolf.m_iId);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvSkillHp(cmd);

        Assert.True(EngineLoop.RunUntil(() => me.GetAIState() == IcRoleAIState.DIE, 10));
        Assert.False(me.IsAlive());
        Assert.Equal(eAnimatorState.die, me.GetAnimatorState());
        Assert.False(me.IsDeadStateOk());
        // The resurrection panel opens once the die clip (1.5 s) has played.
        EngineLoop.RunFrames(40);
        Assert.False(CGameWorld.GetUIManager().IsHasWindow("resurrectpanel"));
        Assert.True(me.IsDeadStateOk());
        Assert.True(EngineLoop.RunUntil(() => CGameWorld.GetUIManager().IsHasWindow("resurrectpanel"), 10));

        cmd.BeginWrite();
        cmd.WriteInt((int)me.m_iId);
        cmd.WriteInt(1);
        cmd.WriteShort(4);
        cmd.WriteShort(4);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvRelive(cmd);
        Assert.Equal(IcRoleAIState.IDLE, me.GetAIState());
        Assert.True(me.IsAlive());
        Assert.Equal(me.GetValidAttr((int)ERoleAttr.ERA_MAX_HP), me.GetAttr((int)ERoleAttr.ERA_HP));
        Assert.False(CGameWorld.GetUIManager().IsHasWindow("resurrectpanel"));
    }

    // HUD: a monster's health bar appears when it is hit, fills as its share of hp (150 of 200)
    // and hides again five seconds after the last change.
    [Fact]
    public void Hud_TheHealthBarShowsTheHitMonstersHpThenHides()
    {
        IcPlayer me = OnMap();
        IcRole wolf = SeeMonster(77, 16, 4);
        IcHud hud = wolf.GetGameObject().GetComponent<IcHud>();
        Assert.False(hud.IsHpVisable());

        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteInt((int)wolf.m_iId);
        cmd.WriteByte((byte)CmdDefine.HIT_DAMAGE);
        cmd.WriteInt(50);
        cmd.WriteInt((int)me.m_iId);
        cmd.BeginRead();
        CGameWorld.GetFightManager().RecvSkillHp(cmd);
        EngineLoop.RunFrames(2);
        Assert.Equal(150, wolf.GetAttr((int)ERoleAttr.ERA_HP));
        Assert.True(hud.IsHpVisable());
        Assert.Equal(0.75f, hud.healthBar.fillRate, 3);

        EngineLoop.RunFrames(140);
        Assert.True(hud.IsHpVisable());
        EngineLoop.RunFrames(15);
        Assert.False(hud.IsHpVisable());
    }

    // Companions: a servant of the hero coming into sight (RecvBeginSee, kind 2) is made the
    // hero's servant with the level, star, hp and skills the server sends; sent again under a new
    // id, the new one replaces it (the hero keeps one servant of a type).
    [Fact]
    public void Servants_TheServerFillsTheHerosServantAndANewOneReplacesIt()
    {
        IcPlayer me = OnMap();
        // The server's save data: the servant guide (day flags 22, digit 2) is behind the player.
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteByte(22);
        cmd.WriteInt(100);
        cmd.BeginRead();
        Assert.True(me.UpdateSaveAttr(cmd));

        foreach (int id in new[] { 900, 901 })
        {
            cmd.BeginWrite();
            cmd.WriteByte(2);
            cmd.WriteInt(id);
            cmd.WriteShort(4001);
            cmd.WriteInt(7001);
            cmd.WriteInt(1234);
            cmd.WriteShort(12);
            cmd.WriteShort(3);
            cmd.WriteShort(2);
            cmd.WriteShort(0);
            cmd.WriteInt(250);
            cmd.WriteByte((byte)1);
            cmd.WriteShort(1001);
            cmd.WriteByte(2);
            for (int i = 1; i < (int)ERoleSkill.ERSKILL_COUNT; i++)
            {
                cmd.WriteShort(0);
                cmd.WriteByte(0);
            }
            for (int slot = 0; slot < (int)EEquipPart.EEP_COUNT; slot++)
            {
                cmd.WriteInt(0);
            }
            cmd.BeginRead();
            Assert.True(CGameWorld.GetFightManager().RecvBeginSee(cmd));

            IcRole servant = me.GetServantByDataId(7001);
            Assert.Single(me.GetServantList());
            Assert.Equal(id, servant.m_iId);
            Assert.Equal(ERoleType.EROLE_SERVANT, servant.GetPlayerType());
            Assert.Equal(12, servant.GetAttr((int)ERoleAttr.ERA_LEVEL));
            Assert.Equal(2, servant.GetAttr((int)ERoleAttr.ERA_STAR));
            Assert.Equal(250, servant.GetAttr((int)ERoleAttr.ERA_HP));
            Assert.Equal(2, servant.FindSkill(1001).m_iLevel);
        }
    }

    // The role's requests carry CmdDefine's codes of their operations: the PK mode change
    // (CHANGE_PK) and the main city's pet buttons, the PET_ commands IcFujiangInfo sends too.
    [Fact]
    public void Requests_PkModeAndPetButtonsSendCmdDefinesCodes()
    {
        IcPlayer me = World();
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket sent = net.BeginWrite();
        me.UpdatePkState(4);
        sent.BeginRead();
        Assert.Equal(CmdDefine.c2r_attack_state, sent.ReadShort());
        Assert.Equal(CmdDefine.CHANGE_PK, sent.ReadSByte());
        Assert.Equal(4, sent.ReadSByte());

        GameObject go = new GameObject("MainCity");
        go.SetActive(false);
        IcMainCityManage city = go.AddComponent<IcMainCityManage>();
        TestWorld.SetField(city, "m_pPetSelectShow", new GameObject("petSelect"));
        TestWorld.SetField(city, "m_oPetList", new[] { new CPetShowInfo { m_pPet = me }, new CPetShowInfo() });
        // The buttons in order: attack, follow, stop.
        sbyte[] codes = { CmdDefine.PET_ATTACK, CmdDefine.PET_FOLLOW, CmdDefine.PET_STOP };
        for (int i = 0; i < codes.Length; i++)
        {
            sent = net.BeginWrite();
            city.AllPetStateBdtButtonClick(null, i);
            sent.BeginRead();
            Assert.Equal(CmdDefine.c2r_pet_command, sent.ReadShort());
            Assert.Equal(codes[i], sent.ReadSByte());
            Assert.Equal(me.m_iDataId, sent.ReadInt());
        }
    }
}
