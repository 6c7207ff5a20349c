using System;
using UnityEngine;
using Xunit;

public class RolesTests
{
    // The scene (start's GameScene), then the world's Init as the update assistant runs it, which
    // loads the role and skill tables from data/. The main role gets an id that fits the int ids of
    // the fight packets; the common UI is the scene's UI root script.
    static IcPlayer World()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "roles_home"));
        CGameWorld world = GameScene.Build();
        EngineLoop.RunFrames(5);
        world.init = world.Init();
        Assert.True(world.init);
        world.InitMainRole(5);
        new GameObject("CommonUI").AddComponent<IcCommonUIManager>();
        return CGameWorld.MainRole();
    }

    static IcRole Spawn(int typeId, long id)
    {
        IcRole role = CGameWorld.GetRoleManager().CreateRole(typeId, id);
        CGameWorld.GetRoleManager().AddRole(role);
        return role;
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
}
