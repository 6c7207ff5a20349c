/*
 * Handles the client side of combat for a Unity game. It parses server packets for skill casts,
 * damage, buffs, deaths, revives and entities coming into or out of view, and writes skill-use
 * packets back through the map connection. An incoming cast becomes a pooled IcFightData, with
 * each target's damage split across the animation's hits, and is queued on the caster. A role that
 * comes into view is either reused from a free pool and built at once, or created and put in a
 * distance-ordered queue that Update drains one role per four-call cycle, alternating with path
 * skill updates. It also keeps the selected scene skill and the guozhan state and start effect,
 * and loads fight demo scripts from CSV resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcFightManager
{

    
    const int MAX_HUIHE = 4;

    /// <summary>
    /// Counts Update calls. It runs from 1 to 4 and goes back to 0 after the fourth call, which
    /// sets the pace for role creation and path skill updates.
    /// </summary>
    int m_iUpdateTick = 0;

    // 飞行挂机，完成时间点是一个npc，交谈后自动开始挂机
    public bool m_bFlyFight = false;
    public IcTask m_pFlyAutoTask;


    /// <summary>
    /// Holds roles whose see info has been read but whose CreateRole has not run yet. RecvBeginSee
    /// keeps nearer roles ahead, and Update takes roles from the front.
    /// </summary>
    List<IcRole> m_listShowRole = new List<IcRole>();
    /// <summary>
    /// Holds the active path skills. AddPathSkill initializes them, UpdatePathSkill updates them
    /// and drops any that are null or report IsDelete.
    /// </summary>
    List<IcSkillPath> m_loopSkill = new List<IcSkillPath>();

    // 场景技能
    CBaseSkill m_selectedSceneSkill = null;
    /// <summary>
    /// Holds the ground position last passed to UseSceneSkill. It is written before the caster's
    /// UseSkill runs, so it is already set during that call.
    /// </summary>
    public Vector3 m_sceneSkillPosition = Vector3.zero;

    public int m_iGuoZhanNowTime = 0;                   //当前时间
    public int m_iGuoZhanGongXunTianChao = 0;           //天朝获取的贡勋数量
    public int m_iGuoZhanGongXunWangGuo = 0;            //王国获取的贡勋数量
    public int m_iGuoZhanMyJiFen = 0;                   //自己当前的积分
    public int m_iGuoZhanTianChaoHp;                    //天朝贡勋值
    public int m_iGuoZhanTianChaoHpMax;                 //天朝玉玺血量
    public int m_iGuoZhanWangGuoHp;                     //王国玉玺血量
    public int m_iGuoZhanWangGuoHpMax;                  //王国玉玺血量
    /// <summary>
    /// Holds the start effect made by ShowGuoZhanEffect. It is deleted after two seconds or by
    /// ClearOnChangeMap, whichever comes first, and set to null either way, so the other path does
    /// nothing.
    /// </summary>
    IcEffectBase      m_effectGuoZhan;



    /// <summary>
    /// Set by CreateFightDemo and dropped by DeleteFightDemo, so GetFightDemo returns null before
    /// creation and after deletion.
    /// </summary>
    IcFightDemo m_fightDemo;

    public IcFightManager()
    {


    }

    /// <summary>
    /// Does no setup work and always reports success.
    /// </summary>
    public bool InitAll()
    {

        return true;
    }


    /// <summary>
    /// Runs on a four-call cycle. Calls 1 and 2 do nothing, call 3 takes at most one queued role
    /// and returns, and call 4 updates path skills and resets the counter. For example, with three
    /// roles queued it takes twelve calls to empty the queue, so role creation is spread over many
    /// calls.
    /// </summary>
    public void Update()
    {
        m_iUpdateTick++;
        if (m_iUpdateTick == 3)
        {
            if (m_listShowRole.Count > 0)
            {
                IcRole pRole = m_listShowRole[0];

                // A role that got an end-see while still queued is dropped without being created.
                if (!pRole.m_bEndSee)
                {
                    pRole.CreateRole();
                }
                // The head entry is removed whether or not it was created, so each cycle shortens
                // the queue by exactly one.
                m_listShowRole.RemoveAt(0);
            }
            return;
        }

        if (m_iUpdateTick >= 4)
        {
            UpdatePathSkill();
            m_iUpdateTick = 0;
        }
    }

    /// <summary>
    /// True only when no role is waiting in the show queue.
    /// </summary>
    public bool IsShowRoleOk()
    {
        if (m_listShowRole.Count < 1)
            return true;

        return false;
    }

    /// <summary>
    /// Drops the queued roles without creating them; this method does not destroy the roles
    /// themselves.
    /// </summary>
    public void ClearVisibleRoleList()
    {
        m_listShowRole.Clear();
    }


    /// <summary>
    /// Parses a cast broadcast: caster id as an int and skill id as a short, then a body whose
    /// layout depends on the skill's effect object. The result is queued on the caster as one
    /// IcFightData.
    /// </summary>
    public void RecvUseSkill(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return;

        int iCasterId = pPacket.ReadInt();
        int iSkillId = pPacket.ReadShort();
        // The packet carries no level, so every received cast is recorded at level 1.
        int iSkillLevel = 1;

        IcRole pRole = CGameWorld.GetRoleManager().GetRole(iCasterId);

        //判断是否是见法术
        bool bJiFa = false;
        // A negative skill id sets bJiFa, and the sign is dropped, so -120 becomes skill 120 with
        // bJiFa true.
        if (iSkillId < 0)
        {
            bJiFa = true;
            iSkillId = -iSkillId;
        }


        // The caster lookup comes first, and a missing caster or skill info stops parsing, so the
        // rest of the packet is left unread.
        if (pRole == null) return;

        CBaseSkill s = GetRecvSkill(iSkillId, pRole, bJiFa);
        if (s == null || s.GetSkillInfo() == null)
            return;


        IcFightData fightData = CGameWorld.GetPool().NewFightData();
        fightData.m_skill = s;
        fightData.m_iSkillLvl = iSkillLevel;
        fightData.m_bJiFa = bJiFa;
        fightData.m_casterId = pRole.GetId();

        eEffectObject effectObject = s.GetEffectObject();
        // The effect object decides which fields follow in the packet, so it must match the layout
        // the server wrote for this skill.
        switch (effectObject)
        {
            case eEffectObject.EFFECT_ENEMY:
            case eEffectObject.EFFECT_SINGLE_FRIEND:
            case eEffectObject.EFFECT_CENTER:
                {
                    // Each target entry is an int id. Only when that id is nonzero do an int
                    // damage and a byte hit state follow it.
                    int targetCount = pPacket.ReadByte();

                    for (int index = 0; index < targetCount; index++)
                    {
                        long targetId = pPacket.ReadInt();
                        // A zero id has no damage fields, so skipping it at once keeps the reader
                        // aligned.
                        if (targetId == 0)
                            continue;

                        int damageHp = pPacket.ReadInt();
                        int hitState = pPacket.ReadByte();

                        IcRole target = CGameWorld.GetRoleManager().GetRole(targetId);
                        // An unknown target is skipped only after its fields have been read, so
                        // later entries still parse in step.
                        if (target == null)
                            continue;

                        int doubleIdx = -1;
                        int hitCount = 1;

                        IcFightTargetData fightTargetData = CGameWorld.GetPool().NewFightTargetData();
                        if (fightTargetData != null)
                        {
                            // Fills the pooled target's damage list with one value per hit. It
                            // also returns which hit carries the double strike and how many hits
                            // the caster's animation has.
                            SplitDamage(pRole, s.GetActionState(), damageHp, hitState, fightTargetData.m_damages, out doubleIdx, out hitCount);

                            fightTargetData.m_iTargetId = targetId;
                            fightTargetData.m_iDamageHp = damageHp;
                            fightTargetData.m_iHitState = hitState;
                            fightTargetData.m_doubleIdx = doubleIdx;

                            fightData.AddFightTarget(fightTargetData);
                            // Called once per target, with that target's hit count.
                            fightData.SetMaxHitCount(hitCount);
                        }

                        // Hit state 5 skips the death handling below. Hit state 3 marks the target
                        // dead at once, sets a forced deletion time five seconds past Time.time,
                        // and records the caster as the killer.
                        if (hitState == 5)
                        {
                            continue;
                        }
                        else if (hitState == 3)
                        {
                            //死亡动作
                            target.m_bDeadAni = true;
                            target.m_bHitStateDead = true;
                            target.m_hitStateDeadForceDeleteTime = Time.time + 5f;
                            target.m_bServerDead = true;
                            target.m_killedBy = pRole;
                        }
                    }

                    // The end position fields come after all target entries, so this read must
                    // follow the loop.
                    RecvUseSkillEndPos(s, pPacket, fightData);
                }
                break;

            case eEffectObject.EFFECT_SELF:
            case eEffectObject.EFFECT_TEAM:
                {
                    // Self and team casts carry only a state attribute int.
                    int ARG1 = pPacket.ReadInt(); // STATE_ATTR_BASE
                    fightData.m_roleStateAttr = ARG1;
                }
                break;

            case eEffectObject.EFFECT_PET:
                break;

            case eEffectObject.EFFECT_SCENE:
                // Scene casts carry the caster's end position as two shorts in server coordinates.
                fightData.m_casterEndServerX = pPacket.ReadShort();
                fightData.m_casterEndServerZ = pPacket.ReadShort();
                break;

            // An unknown effect object returns the pooled data to the pool and queues nothing.
            default:

                CGameWorld.GetPool().DeleteFightData(fightData);
                fightData = null;
                return;
        }

        // Post to fight queue
        pRole.AddFightData(fightData);
    }

    /// <summary>
    /// Reads the caster's end position as two shorts, but only when the skill's GetEndDo is 2;
    /// otherwise it reads nothing from the packet.
    /// </summary>
    private void RecvUseSkillEndPos(CBaseSkill skill, CG_CmdPacket pPacket, IcFightData fightData)
    {
        if (pPacket == null || fightData == null)
        {
            return;
        }
        if (skill.GetEndDo() == 2)
        {
            fightData.m_casterEndServerX = pPacket.ReadShort();
            fightData.m_casterEndServerZ = pPacket.ReadShort();
        }
    }

    /// <summary>
    /// Splits totalDamage into one value per hit of the caster's animation for eState. With no
    /// role, no animation info or fewer than two hits, the list gets the whole damage as a single
    /// entry and hitCount stays 1.
    /// </summary>
    private void SplitDamage(IcRole role,
                             eAnimatorState eState,
                             int totalDamage,
                             int hitState,
                             List<int> damages,
                             out int doubleIdx,
                             out int hitCount)
    {
        hitCount = 1;
        doubleIdx = -1;

        if (damages == null)
        {
            return;
        }

        // HIT_DOUBLE equals to DOUBLE_ATTACK plus another normal attack
        if (CmdDefine.IsHitDoubleState(hitState))
        {
            // For a double-hit state the double index starts at 0, and the single-entry paths
            // below keep that value.
            doubleIdx = 0;
        }

        // do not split damages without target role or animation info
        if (role == null)
        {
            damages.Add(totalDamage);
            return;
        }

        IcAnimatorStateInfo animStateInfo = role.GetAnimatorStateInfo(eState);
        if (animStateInfo == null || animStateInfo.hitCount <= 1)
        {
            damages.Add(totalDamage);
            return;
        }

        hitCount = animStateInfo.hitCount;

        // Base share per hit; integer division drops the remainder.
        int singleDamage = totalDamage / animStateInfo.hitCount;
        // A double hit counts as one extra share. With 100 damage over 4 hits the share is 100/5 =
        // 20 instead of 25, and one random hit index from 0 to 3 gets the extra share.
        if (CmdDefine.IsHitDoubleState(hitState))
        {
            // 连击所产生的伤害数 = N+1
            singleDamage = totalDamage / (animStateInfo.hitCount+1);

            // 随机一个位置
            doubleIdx = Random.Range(0, animStateInfo.hitCount);
        }

        // Each hit varies by up to half a share either way. With a share of 25, random is 12 and a
        // hit ranges from 13 to 37, because the upper bound of the int Random.Range is exclusive.
        int random = singleDamage / 2;

        // Running total of the values already added.
        int val2 = 0;
        for (int index = 0; index < animStateInfo.hitCount; index++)
        {
            if (val2 >= totalDamage)
            {
                // 已经算够了，头上最后就是0了
                damages.Add(0);
                continue;
            }

            int damage = singleDamage + Random.Range(-random, random + 1);
            if (index == doubleIdx)
            {
                // 额外增加一个伤害数
                damage += singleDamage;
            }

            // Caps the value so the entries never sum past totalDamage. For example, a running
            // total of 90 with a rolled 20 against 100 adds only 10.
            if (val2 + damage > totalDamage)
            {
                damage = totalDamage - val2;
            }

            val2 += damage;

            damages.Add(damage);
        }
    }

    /// <summary>
    /// Sends a targeted cast. The layout is: opcode short, skill id short, target count byte, then
    /// the caster's end position as two shorts when GetEndDo is 2, then one int id per target, with
    /// 0 for a null entry.
    /// </summary>
    private bool SendUseSkillTarget(IcRole role, CBaseSkill skill, IcRole target, int tx, int ty)
    {
        if (role == null || skill == null)
            return false;

        // This sender, like the three below, returns false without sending when the map connection
        // or the packet is missing.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null) return false;

        CG_CmdPacket pPacket = net.BeginWrite();
        if (pPacket == null) return false;

        // The skill itself computes the targets from the caster and the chosen target, so the list
        // can hold more roles than the one passed in.
        List<IcRole> targetArray = skill.CalcTargets(role, target);

        short sSkillId = (short)skill.m_iTypeId;

        pPacket.WriteShort(CmdDefine.c2r_use_skill);
        pPacket.WriteShort(sSkillId);

        bool bSend = false;
        // With no targets, only a skill whose GetEndDo is 2 is sent, with a count of 0 and a
        // teleport position taken from the damage range. Any other skill sends nothing and returns
        // false.
        if (targetArray == null || targetArray.Count < 1)
        {
            if(skill.GetEndDo()==2)
            {
                Vector3 pos = CGameWorld.FightRole().CalcTelePortToPosition(skill.GetDamageRange());
                CGameWorld.GetSceneManager().GetServerPosition(pos, out tx, out ty);

                pPacket.WriteByte(0);
                pPacket.WriteShort((short)tx);
                pPacket.WriteShort((short)ty);

                bSend = true;
            }
            else
            {
                bSend = false;
            }
        }
        else
        {
            pPacket.WriteByte((byte)targetArray.Count);

            if (skill.GetEndDo() == 2)
            {
                // The rush position toward the first target is converted to server coordinates and
                // overwrites tx and ty.
                Vector3 pos = CGameWorld.FightRole().CalcRushToPosition(targetArray[0]);
                CGameWorld.GetSceneManager().GetServerPosition(pos, out tx, out ty);

                pPacket.WriteShort((short)tx);
                pPacket.WriteShort((short)ty);
            }

            foreach (IcRole t in targetArray)
            {
                if (t != null)
                {
                    int id = (int)t.GetId();
                    pPacket.WriteInt(id);
                }
                else
                {
                    pPacket.WriteInt(0);
                }
            }
            bSend = true;
        }

        // The one-second cooldown is set only after Send succeeds.
        if (bSend && net.Send(pPacket))
        {
            skill.SetCoolDown(1.0f, 1);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Self and team casts send just the opcode and the skill id.
    /// </summary>
    private bool SendUseSkillTeamOrSelf(IcRole role, CBaseSkill skill)
    {
        if (role == null || skill == null)
            return false;

        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null) return false;

        CG_CmdPacket pPacket = net.BeginWrite();
        if (pPacket == null) return false;

        short sSkillId = (short)skill.m_iTypeId;

        pPacket.WriteShort(CmdDefine.c2r_use_skill);
        pPacket.WriteShort(sSkillId);

        if (net.Send(pPacket))
        {
            skill.SetCoolDown(1.0f, 1);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scene casts send the opcode, the skill id and a target point as two shorts in server
    /// coordinates.
    /// </summary>
    private bool SendUseSkillScene(IcRole role, CBaseSkill skill, int tx, int ty)
    {
        if (role == null || skill == null)
            return false;

        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
            return false;

        CG_CmdPacket pPacket = net.BeginWrite();
        if (pPacket == null) return false;

        short sSkillId = (short)skill.m_iTypeId;

        pPacket.WriteShort(CmdDefine.c2r_use_skill);
        pPacket.WriteShort(sSkillId);

        // 默认-1表示没有指定，则认为是攻击周围
        int serverPosX = tx;
        int serverPosZ = ty;

        // When both coordinates are -1, the point comes from the caster's position, or from its
        // teleport position over the damage range when GetEndDo is 1. Any other pair is sent as
        // given.
        if (tx == -1 && ty == -1)
        {
            //没有指定坐标

            Vector3 vecPos = role.GetPosition();

            if (skill.GetEndDo() == 1)
            {
                vecPos = role.CalcTelePortToPosition(skill.GetDamageRange());
            }

            CGameWorld.GetSceneManager().GetServerPosition(vecPos, out serverPosX, out serverPosZ);
        }
        // The cast to short keeps only the low 16 bits, so coordinates must fit that range.
        pPacket.WriteShort((short)serverPosX);
        pPacket.WriteShort((short)serverPosZ);


        if (net.Send(pPacket))
        {
            skill.SetCoolDown(1.0f, 1);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Pet casts send one int after the skill id. It is the caster's attack target id when the
    /// skill passes IsEven(256) and a target exists, and 0 otherwise.
    /// </summary>
    private bool SendUseSkillPet(IcRole role, CBaseSkill skill)
    {
        if (role == null || skill == null)
            return false;

        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null) return false;

        CG_CmdPacket pPacket = net.BeginWrite();
        if (pPacket == null) return false;

        short sSkillId = (short)skill.m_iTypeId;

        pPacket.WriteShort(CmdDefine.c2r_use_skill);
        pPacket.WriteShort(sSkillId);

        if (skill.IsEven(256))
        {
            if (role.GetAttackTarget())
            {
                pPacket.WriteInt((int)role.GetAttackTarget().m_iId);
            }
            else
            {
                pPacket.WriteInt(0);
            }
        }
        else
        {
            pPacket.WriteInt(0);
        }

        if (net.Send(pPacket))
        {
            skill.SetCoolDown(1.0f, 1);
            return true;
        }

        return false;
    }


    // 释放技能
    public bool SendUseSkill(IcRole role, CBaseSkill skill, IcRole target, int tx=-1, int ty=-1)
    {
        // Dispatches by effect object to the matching packet writer. An unknown effect object is
        // logged and returns false without sending.
        if (role == null || skill == null)
            return false;


        eEffectObject effectObject = skill.GetEffectObject();
        switch (effectObject)
        {
            case eEffectObject.EFFECT_SELF:
            case eEffectObject.EFFECT_TEAM:
                return SendUseSkillTeamOrSelf(role, skill);

            case eEffectObject.EFFECT_SCENE:
                return SendUseSkillScene(role, skill, tx, ty);

            case eEffectObject.EFFECT_PET:
                return SendUseSkillPet(role, skill);

            case eEffectObject.EFFECT_ENEMY:
            case eEffectObject.EFFECT_CENTER:
            case eEffectObject.EFFECT_SINGLE_FRIEND:
                // 针对目标
                return SendUseSkillTarget(role, skill, target, tx, ty);

            default:
                IcLog.LogError(string.Format("unimplement skill eEffectObject={0}.", effectObject), null);
                break;
        }

        return false;
    }

    /// <summary>
    /// Adds or removes a buff on one role: a command byte and an int role id, then fields that
    /// depend on the command. If the role is not found, the rest is left unread.
    /// </summary>
    public void RecvEffectList(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return;

        int nCMD = pPacket.ReadByte();
        long l = pPacket.ReadInt();
        int m = 0;
        int n = 0;

        IcRole one = GetRole(l);
        if (one == null) return;

        switch (nCMD)
        {

            // Commands 13 and 26 add a server buf from five fields, read in the order shown.
            case 13:
            case 26:
                //长度
                n = pPacket.ReadShort();
                //得到SEE
                int iSee = pPacket.ReadByte();
                //模型ID
                int iModelId = pPacket.ReadInt();
                //效果ID
                m = pPacket.ReadInt();
                //boss索引id
                int iBossIndex = pPacket.ReadInt();

                one.AddServerBufSkill(n, iSee, iModelId, m, iBossIndex, true);
                break;

            // Commands 14 and 27 delete buf m, then pass the new state attribute to SetStateAttr.
            case 14:
            case 27:
                m = pPacket.ReadInt();
                int iStateAttr = pPacket.ReadInt();

                one.DeleteBuf(m);
                one.SetStateAttr(iStateAttr);
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_effect_list cmd = {0}", nCMD), null);
                break;
        }
    }

    //显示其它角色的类型
    public void RecvShowOtherType(CG_CmdPacket pPacket)
    {
    }

    //其他角色复活
    public void RecvRelive(CG_CmdPacket pPacket)
    {
        // Layout: role id int, relive type int, then x and y shorts in server coordinates.
        if (pPacket == null) return;

        int roleId = pPacket.ReadInt();
        int relive_type = pPacket.ReadInt();
        int x = pPacket.ReadShort();
        int y = pPacket.ReadShort();

        // For the main role only Resurrect and the UI reset run; the sent position is not applied
        // here.
        if (roleId == CGameWorld.MainRole().GetId())
        {
            // 玩家复活
            CGameWorld.MainRole().Resurrect();
            IcCommonUIManager.Instance.DeleteRelieve();
            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
        }
        else
        {
            // 玩家的伙伴复活
            if (relive_type != CGameWorld.GetMapId())
                return;

            // Reached only when the relive type equals the current map id. The role is then
            // resurrected and teleported to the sent server position.
            IcRole role = GetRole(roleId);

            if (role == null)
                return;

            role.Resurrect();

            Vector3 v = CGameWorld.GetSceneManager().GetPosition(x, y);
            role.TelePort(v);
        }

        
    }

    /// <summary>
    /// Passes the new state flags to the role's ChangeStateAttr; unknown role ids are ignored.
    /// </summary>
    public void RecvUpdateStateAttr(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return;

        int roleId = pPacket.ReadInt();
        int dwStateFlag = pPacket.ReadInt();

        IcRole one = GetRole(roleId);
        if (one == null)
            return;

        one.ChangeStateAttr(dwStateFlag);
    }


	// 技能伤害
	public void RecvSkillHp(CG_CmdPacket pPacket)
	{
        // Layout: target id int, hit state byte, value int, and, for hit states that are not good,
        // an attacker id int as well.
        if (pPacket == null) return;

        int iTargetId = pPacket.ReadInt();
        int iHitState = pPacket.ReadByte();
        int iValue = pPacket.ReadInt();

        IcRole role = GetRole(iTargetId);
        if (role == null)
            return;

        
        // Good hit states add the value as positive hp. All others add it negated, play the beaten
        // reaction and read the attacker.
        if (CmdDefine.IsHitGoodState(iHitState))
        {
            role.AddHpEvent(eHpEventType.none, iHitState, iValue, null, null, true);
        }
        else
        {
            role.AddHpEvent(eHpEventType.none, iHitState, (-iValue), null, null, true);
            // 受击动画
            role.Beaten();

            // This read happens only in this branch, so the packet length depends on the hit
            // state.
            int attackerId = pPacket.ReadInt();
            // Damage dealt by the main role is added to its AI counts.
            if (attackerId == CGameWorld.MainRole().m_iId)
            {
                CGameWorld.MainRole().AddAiCount(EAICountState.damage, iValue);
            }
            // Hit state 3 caused by the main role also counts one kill, with elite monsters under
            // a separate counter.
            if (iHitState == 3 && attackerId == CGameWorld.MainRole().m_iId)
            {
                if(role != null && role.GetRoleInfo().GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE)
                {
                    //精英怪物
                    CGameWorld.MainRole().AddAiCount(EAICountState.killed_jy, 1);
                }
                else
                {
                    CGameWorld.MainRole().AddAiCount(EAICountState.killed, 1);
                }
            }
        }
    }

    /// <summary>
    /// Shows special hp effects from a target id int, a type byte and a value int. The type picks
    /// the hp event kind and delay, and types outside 0 to 8 show nothing.
    /// </summary>
    public void RecvTeshuHp(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return;

        int iTargetId = pPacket.ReadInt();
        byte btype = pPacket.ReadByte();
        int iValue = pPacket.ReadInt();

        IcRole role = GetRole(iTargetId);
        if (role == null)
            return;

        //显示扣血的表现
        if (btype == 0)
        {
            //扣血
            role.AddHpEvent(eHpEventType.none, 0, iValue, null, null, false);
        }
        else if (btype == 1 || btype == 2 || btype == 3)
        {
            //倒流
            role.AddHpEvent(eHpEventType.vampire, 0, iValue, null, null, false, 0.5f);
        }
        else if (btype == 5 || btype == 6)
        {
            //法伤
            role.AddHpEvent(eHpEventType.fangshang, 0, iValue, null, null, false, 0.5f);
        }
        else if (btype == 7)
        {
            //抵销
            role.AddHpEvent(eHpEventType.dixiao, 0, iValue, null, null, false, 0.8f);
        }
        else if (btype == 4)
        {
            // Type 4 uses the plain event kind with a 0.5 argument, while type 0 passes none.
            role.AddHpEvent(eHpEventType.none, 0, (iValue), null, null, false, 0.5f);
        }
        else if (btype == 8)
        {
            role.AddHpEvent(eHpEventType.shao_mp, 0, (iValue), null, null, false, 0.5f);
        }
    }

    /// <summary>
    /// Marks the target for a death animation. When the main role is the attacker it counts a kill,
    /// split between elite monsters and all other roles.
    /// </summary>
    public void RecvKilled(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return;

        int iTargetId = pPacket.ReadInt();
        int iAttackerId = pPacket.ReadInt();

        IcRole target = CGameWorld.GetRoleManager().GetRole(iTargetId);
        if (target != null)
        {
            target.m_bDeadAni = true;
        }

        // The attacker check runs even when the target is not found, and a missing target then
        // counts as an ordinary kill.
        if (iAttackerId == CGameWorld.MainRole().m_iId)
        {
            //火焰刀，这种伤害会导致延时死亡，只能在此处添加击杀数

            if (target != null && target.GetRoleInfo().GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE)
            {
                //精英怪物
                CGameWorld.MainRole().AddAiCount(EAICountState.killed_jy, 1);
            }
            else
            {
                CGameWorld.MainRole().AddAiCount(EAICountState.killed, 1);
            }
        }

    }

    //显示类型
    public bool RecvShowType(CG_CmdPacket pPacket)
    {
        // Returns true whenever a packet is given, even when the role is unknown; in that case the
        // role's fields are left unread.
        if (pPacket == null) return false;

        int iId = pPacket.ReadInt();
        IcRole role = CGameWorld.GetRoleManager().GetRole(iId);
        if (role != null)
        {
            int equipType = pPacket.ReadSByte();
            int modelId = pPacket.ReadShort();
            int isUse = pPacket.ReadSByte();
            // A model id of 0 means the role's default model for that equipment type.
            if (modelId == 0)
                modelId = role.GetDefaultEquipShowType(equipType);
            role.SetShowType(equipType, modelId, isUse);
        }
        return true;
    }


    /// <summary>
    /// Handles an entity coming into view, keyed by a signed type byte: 1 for roles, 2 for the main
    /// role's servants, 3 for scene skills and 17 for dropped items. Any other value is logged and
    /// still returns true.
    /// </summary>
    public bool RecvBeginSee(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int type = pPacket.ReadSByte();
        switch (type)
        {
            case 1:
                {
                    int id = pPacket.ReadInt();
                    int tpid = pPacket.ReadShort();

                    // !!注意，这个可能会有闪现的问题
                    // 为了美术资源需求，在创建之前，对于EROLE_TYPE_FLY的情况，
                    //    1、玩家可见范围内，有挂机门，则打开挂机门，挂机
                    //    2、如果没有，则寻路，然后监听玩家添加挂机门，添加完毕，然后打开，然后清理监听
                    if (m_bFlyFight && tpid > 5000)
                    {
                        // The fly fight step fires once. Either auto fight starts or the stored
                        // task is set and started, and then both fields are cleared so later
                        // packets skip this block.
                        if (m_pFlyAutoTask == null)
                        {
                            // 任务刷新
                            CGameWorld.MainRole().SetAutoFight(true);
                        }
                        else
                        {
                            CGameWorld.MainRole().SetAutoTask(m_pFlyAutoTask, true);
                            CGameWorld.MainRole().StartAutoTask();
                        }
                        m_bFlyFight = false;
                        m_pFlyAutoTask = null;
                    }

                    // True when a free temporary role for this template is reused; false means a
                    // fresh role is created.
                    bool bCreateByTp = true;

                    // 先查询空闲的队列，如果有，那么使用空闲队列的role
                    IcRole role = CGameWorld.GetRoleManager().GetTmpRoleFree(tpid);
                    // With no free temporary role, any existing role with this id is removed and
                    // destroyed before a new one is created and registered.
                    if (role == null)
                    {
                        role = CGameWorld.GetRoleManager().GetRole(id);
                        bCreateByTp = false;
                    }

                    if (!bCreateByTp)
                    {
                        if (role != null)
                        {
                            CGameWorld.GetRoleManager().RemoveRole(role);
                            role.DestroyRole(false);
                            role = null;
                        }

                        // create role
                        role = CGameWorld.GetRoleManager().CreateRole(tpid, id);
                        if (role == null)
                        {
                            IcLog.LogError(string.Format("begin see {0}-{1} failed(CreateRole).", id, tpid));
                            return false;
                        }

                        CGameWorld.GetRoleManager().AddRole(role);

                    }
                    else
                    {
                        // A reused role takes the new id before AddRole, so it is registered under
                        // that id, and it is built at once instead of being queued.
                        role.ShowBeginSee();

                        // 在临时角色的时候调用结束看见 ... 重载时候的问题
                        role.m_iId = id;

                        CGameWorld.GetRoleManager().AddRole(role);

                        // In this branch the task check comes before ReadSeeInfo, so a role hidden
                        // by a task returns true with its see info unread.
                        if (role.GetNoSeeByTask())
                        {
                            return true;
                        }

                        // read see info
                        if (!role.ReadSeeInfo(pPacket))
                        {
                            IcLog.LogError(string.Format("begin see {0}-{1} failed(ReadSeeInfo).", id, tpid));
                            return false;
                        }
                        
                        if(role.GetPlayerType()== ERoleType.EROLE_PLAYER)
                        {
                            role.ReadPlayerSeeInfo(pPacket);
                        }
                        // The position comes from the server coordinates that ReadSeeInfo set,
                        // with the height taken by raycast.
                        Vector3 tpPos = CGameWorld.GetSceneManager().GetPosition(role.m_serverPositionX, role.m_serverPositionZ, eMapHeightType.raycast);
                        role.TelePort(tpPos);

                        role.UpdateSeeTitleAgain();

                        role.CreateRole();

                        return true;
                    }

                    // A new role reads its see info. Unless a task hides it, it then clears
                    // m_bEndSee and joins the show queue for Update.
                    if (role != null)
                    {
                        if (!role.ReadSeeInfo(pPacket))
                        {
                            IcLog.LogError(string.Format("begin see {0}-{1} failed(ReadSeeInfo).", id, tpid));
                            return false;
                        }

                        if (role.GetPlayerType() == ERoleType.EROLE_PLAYER)
                        {
                            role.ReadPlayerSeeInfo(pPacket);
                        }

                        if (role.GetNoSeeByTask())
                        {
                            return true;
                        }

                        role.m_bEndSee = false;

                        // 优先显示自己身边的
                        if (m_listShowRole.Count > 1)
                        {
                            // The role goes before the first queued role that is farther from the
                            // main role, by squared server distance. With the main role at (0,0)
                            // and the new role at (3,4), the length is 25, so a queue with lengths
                            // 10 and 50 gets it at index 1. With one or zero queued roles it is
                            // simply appended.
                            int posX = CGameWorld.MainRole().m_serverPositionX;
                            int posZ = CGameWorld.MainRole().m_serverPositionZ;

                            int dx = role.m_serverPositionX - posX;
                            int dz = role.m_serverPositionZ - posZ;

                            // Squared distance avoids a square root and keeps the same order.
                            int lenCur = (dx * dx + dz * dz);

                            IcRole roleTmpOther = null;
                            bool bFarthest = false;

                            for (int index = 0; index < m_listShowRole.Count; index++)
                            {
                                roleTmpOther = m_listShowRole[index];

                                dx = roleTmpOther.m_serverPositionX - posX;
                                dz = roleTmpOther.m_serverPositionZ - posZ;

                                int lenOther = (dx * dx + dz * dz);

                                if (lenCur < lenOther)
                                {
                                    m_listShowRole.Insert(index, role);
                                    bFarthest = true;
                                    break;
                                }
                            }

                            // No farther role was found, so the role goes to the end.
                            if (!bFarthest)
                            {
                                m_listShowRole.Add(role);
                            }
                        }
                        else
                        {
                            m_listShowRole.Add(role);
                        }
                    }
                }
                break;

            case 2:
                {

                    // Servant layout: id int, template id short, owner data id int, then the
                    // servant add info.
                    int id = pPacket.ReadInt();
                    int tpid = pPacket.ReadShort();
                    int owner_dataid = pPacket.ReadInt();

                    bool bCreateByTp = false;

                    IcRole servant = CGameWorld.MainRole().GetServantByDataId(owner_dataid);
                    // An existing servant with this owner data id is reused unless the game
                    // handler's m_bReplaceServant is set.
                    if (servant != null && !CGameWorld.GetGameHandler().m_bReplaceServant)
                    {
                        bCreateByTp = true;

                        // The id changes while the servant is out of the list, between the remove
                        // and the add.
                        if (servant.GetId() != id)
                        {
                            CGameWorld.MainRole().RemoveServant(servant);
                            servant.m_iId = id;
                            CGameWorld.MainRole().AddServant(servant);

                            // 为了ash的物理，每次要把角色移除，再添加到列表中，不然会出现hash异常的问题。
                            servant.ChangeRoleGoName();
                        }

                        // A template that is not found leaves the servant's current setup in
                        // place.
                        IcRoleInfo tpInfo = CGameWorld.GetRoleManager().FindCreatureTP(tpid);
                        if (tpInfo != null)
                        {
                            servant.Init(tpInfo);
                        }
                    }
                    else
                    {
                        servant = CGameWorld.GetRoleManager().CreateServant(tpid, id, owner_dataid);
                    }

                    if (servant == null)
                        return false;

                    if (!servant.ReadServantAddInfo(pPacket, bCreateByTp))  // bCreateByTp：表现相关设置。为true时不重复设置。
                        return false;
                }
                break;

            case 17:
                {
                    // Dropped item; the item reads its own fields.
                    CIsObject item = new CIsObject();
                    if (!item.ReadSeeInfo(pPacket))
                    {
                        return false;
                    }

                    // For achievement items, the negated VNum1 is a bit mask tested against the
                    // achievement's finished field. With VNum1 -4 the mask is 4, and a finished
                    // value of 6 gives 4 & 6 = 4, so the item is not added and false is returned.
                    if (item.m_pItem.m_eType == EIsType.EIS_CJ_SHU)
                    {
                        int achievementId = item.m_pItem.m_iVNum0;      //成就记录id
                        var ach = CGameWorld.GetHuoYueData().FindGetAchievement(achievementId);
                        if (ach != null)
                        {
                            int nItemCanGetState = item.m_pItem.m_iVNum1;   //是否可以拾取的标记位
                            nItemCanGetState = -nItemCanGetState;
                            int nItemGetState = ach.m_iFinishedNum;         //已经拾取的标记位
                            int nNewState = nItemCanGetState & nItemGetState;
                            if (nNewState != 0)
                            {
                                //终端表现已经拾取过这个成就道具，忽略此成就道具
                                return false;
                            }
                        }
                    }

                    if (CGameWorld.GetMap() != null)
                        CGameWorld.GetMap().AddDropItem(item, false);

                    break;
                }
            case 3:
                {
                    // Scene skill layout: id int, direction type short, extra short, then x and z
                    // shorts in server coordinates.
                    long id = pPacket.ReadInt();
                    int dirType = pPacket.ReadShort();
                    int extraParam = pPacket.ReadShort();
    
                    int serverPosX = pPacket.ReadShort();
                    int serverPosZ = pPacket.ReadShort();
                    
                    if (CGameWorld.GetMap() != null)
                        CGameWorld.GetMap().AddSceneSkill(id, dirType, extraParam, serverPosX, serverPosZ);
                    break;
                }
            default:
                IcLog.LogError(string.Format("unhandled RecvBeginSee command = {0}", type));
                break;
        }
        return true;
    }
    /// <summary>
    /// Handles an entity leaving view, using the same type bytes as RecvBeginSee; type 2 reads
    /// nothing more.
    /// </summary>
    public bool RecvEndSee(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int type = pPacket.ReadSByte();
        switch (type)
        {
            case 1:
                {
                    int id = pPacket.ReadInt();

                    IcRole one = CGameWorld.GetRoleManager().GetRole(id);
                    if (one != null)
                    {
                        // Set first, so a role still waiting in the show queue is skipped by
                        // Update.
                        one.m_bEndSee = true;

                        // A pet with a death effect plays it at the configured node, schedules
                        // deletion after the effect's duration and returns, skipping the steps
                        // below.
                        if (one.GetPlayerType() == ERoleType.EROLE_PET)
                        {
                            // 死亡特效
                            int p1 = 0;
                            if (one.GetRoleInfo() != null)
                            {
                                p1 = one.GetRoleInfo().GetEffectOnDead();
                            }
                            if (p1 > 0)
                            {
                                IcEffectParam param = CGameWorld.GetEffectManager().GetEffectParam(p1);
                                if (param != null)
                                {
                                    IcEffectBase effectDead = CGameWorld.GetEffectManager().AddEffectPosition(p1, one.GetNodePosition(param.m_node));
                                    if (effectDead != null)
                                    {
                                        effectDead.CreateEffect();
                                        effectDead.PlayEffect();
                                        one.DeleteDelay(param.m_duration);
                                        return true;
                                    }
                                }

                            }
                        }

                        // Forced deletion time, ten seconds past Time.time.
                        one.m_endseeForceDeleteTime = Time.time + 10f;

                        // A role already in its die animation disappears. A role not marked dead
                        // by a hit state plays death when m_bDeadAni is set and is deleted
                        // otherwise. A role marked dead by a hit state gets only the forced
                        // deletion time.
                        if (one.IsInAnimatorState(eAnimatorState.die))
                        {
                            one.Disappear();
                        }
                        else if (!one.m_bHitStateDead)
                        {
                            if (one.m_bDeadAni)
                                one.Dead(one.m_bDeadAni);
                            else
                                one.Delete();
                        }
                        // Removal from the surround processor runs for every found role except
                        // pets that took the early return.
                        IcSurroundProcessor.instance.Remove(one);
                    }
                }
                break;
            case 2:
                break;
            case 17:
                {
                    int id = pPacket.ReadInt();

                    if(CGameWorld.GetMap()!=null)
                        CGameWorld.GetMap().RemoveDropItem(id);
                    break;
                }
            case 3:
                {
                    long id = pPacket.ReadInt();

                    if (CGameWorld.GetMap() != null)
                        CGameWorld.GetMap().RemoveSceneSkill(id);
                    break;
                }
            default:
                IcLog.LogError(string.Format("unhandled RecvEndSee command = {0}", type));
                break;
        }
        return true;
    }

    /// <summary>
    /// Looks up a skill in the fight role's own container, and returns null when the container is
    /// missing.
    /// </summary>
    private CBaseSkill GetUseSkill(int skillId)
    {
        CBaseSkill skill = null;

        CSkillContainer sContainer = CGameWorld.FightRole().GetPSkill();
        if (sContainer != null)
        {
            skill = sContainer.FindSkill(skillId);
        }

        return skill;
    }

    /// <summary>
    /// Picks the skill object for a received cast. A role with state flag 262144 and a buf from
    /// FindBianShenBuf uses the skill id in level info 11 of that buf, ignoring skillId. Otherwise
    /// the fight role's own casts without bJifa use its container and bump experience, and all
    /// others use the global skill manager.
    /// </summary>
    public CBaseSkill GetRecvSkill(int skillId, IcRole role, bool bJifa)
    {
        CBaseSkill skill = null;

        if (role.IsStateAttr(262144L))
        {
            //变身状态，查询当前变身buf，使用buf释放的技能
            IcSkillBufServer buf = role.FindBianShenBuf();
            if (buf != null)
            {
                CSkillInfo bufInfo = buf.m_pAttrInfo; //变身的buf里用进来的字段，保存了变身后的技能
                if (bufInfo != null)
                {
                    // If that skill is missing, the normal lookup below runs.
                    int nData = bufInfo.GetLevelInfo(11);
                    skill = CGameWorld.GetSkillManager().FindSkill(nData);
                    if (skill != null)
                    {
                        return skill;
                    }
                }
            }
        }



        if (role == CGameWorld.FightRole() && !bJifa)
        {
            CSkillContainer sContainer = CGameWorld.FightRole().GetPSkill();
            if (sContainer != null)
            {
                skill = sContainer.FindSkill(skillId);
                if (skill) skill.ExpPlusPlus(false);
            }
        }
        else
        {
            skill = CGameWorld.GetSkillManager().FindSkill(skillId);
        }

        return skill;
    }

    /// <summary>
    /// Thin wrapper over the role manager lookup.
    /// </summary>
    private IcRole GetRole(long roleId)
    {
        IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
        return role;
    }

    /// <summary>
    /// 添加loop skill
    /// </summary>
    /// <param name="skill"></param>
    public void AddPathSkill(IcSkillPath skill)
    {
        // Null is ignored, and Init runs before the skill joins the update list.
        if (skill == null)
            return;

        skill.Init();
        m_loopSkill.Add(skill);
    }

    public void ClearPathSkill()
    {

        // Each skill is cleared before the list is emptied.
        for (int index = m_loopSkill.Count - 1; index >= 0; index--)
        {
            IcSkillPath skill = m_loopSkill[index];

            skill.Clear();
        }

        m_loopSkill.Clear();
    }

    /// <summary>
    /// 更新
    /// </summary>
    void UpdatePathSkill()
    {
        // Walks backward so that RemoveAt does not shift entries not yet visited. A deleted skill
        // is removed from the list first, then cleared.
        for (int index = m_loopSkill.Count - 1; index >= 0; index--)
        {
            IcSkillPath skill = m_loopSkill[index];

            if (skill == null)
            {
                m_loopSkill.RemoveAt(index);
            }
            else if (skill.IsDelete())
            {
                m_loopSkill.RemoveAt(index);
                skill.Clear();
            }
            else
            {
                skill.Update();
            }
        }
    }

    /// <summary>
    /// Toggles the selection. Null or the already selected skill clears it; any other skill
    /// replaces it.
    /// </summary>
    public void SelectSceneSkill(CBaseSkill skill)
    {
        if (skill == null)
        {
            m_selectedSceneSkill = null;
            return;
        }

        if (m_selectedSceneSkill == skill)
        {
            m_selectedSceneSkill = null;
            return;
        }

        m_selectedSceneSkill = skill;
    }

    /// <summary>
    /// True only when this exact skill is the selected scene skill.
    /// </summary>
    public bool IsSceneSkill(CBaseSkill skill)
    {
        if (m_selectedSceneSkill == null)
            return false;

        return (m_selectedSceneSkill == skill);
    }

    public bool IsSceneSkill()
    {
        return m_selectedSceneSkill != null;
    }

    /// <summary>
    /// Stores the position and casts the selected skill through the caster. The selection is
    /// cleared whether the cast succeeds or fails.
    /// </summary>
    public bool UseSceneSkill(IcRole caster, Vector3 position)
    {
        if (caster == null || m_selectedSceneSkill == null)
            return false;

        m_sceneSkillPosition = position;

        if (caster.UseSkill(m_selectedSceneSkill))
        {
            SelectSceneSkill(null);
            return true;
        }

        m_selectedSceneSkill = null;

        return false;
    }



    
	/// <summary>
	/// Reads the guozhan state in order: the two GongXun ints, the current time, then each side's
	/// hp. Each hp is followed by its max only when the hp is not negative, so a negative hp keeps
	/// the previous max.
	/// </summary>
	public void ReadGuozhanInfo(CG_CmdPacket pPacket)
	{
		if (pPacket == null) return;

		m_iGuoZhanGongXunTianChao = pPacket.ReadInt();
        m_iGuoZhanGongXunWangGuo = pPacket.ReadInt();

        m_iGuoZhanNowTime = pPacket.ReadInt();

        m_iGuoZhanTianChaoHp = pPacket.ReadInt();
        if(m_iGuoZhanTianChaoHp >= 0)
        {
            m_iGuoZhanTianChaoHpMax = pPacket.ReadInt();
        }
        m_iGuoZhanWangGuoHp = pPacket.ReadInt();
        if (m_iGuoZhanWangGuoHp >= 0)
        {
            m_iGuoZhanWangGuoHpMax = pPacket.ReadInt();
        }

    }

    public void ReadGuozhanMyInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return;
        // Stored from a short, so the value ranges from -32768 to 32767.
        m_iGuoZhanMyJiFen = pPacket.ReadShort();
    }

    public void ShowGuoZhanStart()
    {
        // The coroutine is hosted by the UI manager's StartCoroutine.
        CGameWorld.GetUIManager().StartCoroutine(ShowGuoZhanEffect());
    }
    /// <summary>
    /// Creates effect 2509 under the UI center anchor and plays it. Two seconds later it deletes
    /// the effect, unless ClearOnChangeMap already did.
    /// </summary>
    IEnumerator ShowGuoZhanEffect()
    {
        m_effectGuoZhan = CGameWorld.GetEffectManager().AddEffectBase(2509);
        
        if (m_effectGuoZhan != null)
        {
            m_effectGuoZhan.CreateEffect();
            m_effectGuoZhan.SetParant(CGameWorld.GetUIManager().m_souAnchorCenter);
            m_effectGuoZhan.PlayEffect();
        }

        // Waits two seconds of scaled game time.
        yield return new WaitForSeconds(2.0f);

        if(m_effectGuoZhan !=null)
        {
            m_effectGuoZhan.Delete();
            m_effectGuoZhan = null;
        }

    }




    /// <summary>
    /// Clears the path skills and removes the guozhan effect. The pending coroutine then finds the
    /// field null and skips its delete.
    /// </summary>
    public void ClearOnChangeMap()
    {
        ClearPathSkill();

        if (m_effectGuoZhan != null)
        {
            m_effectGuoZhan.Delete();
            m_effectGuoZhan = null;
        }
    }

    public IcFightDemo GetFightDemo()
    {
        return m_fightDemo;
    }

    /// <summary>
    /// Each call makes a new GameObject and overwrites m_fightDemo.
    /// </summary>
    public IcFightDemo CreateFightDemo()
    {
        GameObject man = new GameObject("fightDemo");
        m_fightDemo = man.AddComponent<IcFightDemo>();

        return m_fightDemo;
    }

    /// <summary>
    /// Calls Clear on the demo and drops the reference.
    /// </summary>
    public void DeleteFightDemo()
    {
        if (m_fightDemo != null)
        {
            m_fightDemo.Clear();
            m_fightDemo = null;
        }
    }

    /// <summary>
    /// Ids above 1000 are treated as boss ids and read from the shared demo file, with bMyWin
    /// passed as the boss-loses flag. Other ids load the file with that id.
    /// </summary>
    public IcFightDemoData GetFightDemoData(int id, bool bMyWin)
    {
        IcFightDemoData data = null;
        if (id > 1000)
        {
            data = LoadFightDemoAllData(id, bMyWin);
        }
        else
        {
            data = LoadFightDemoData(id);
        }
        

        return data;
    }

    /// <summary>
    /// Builds a boss demo from a shared file. Four monster lines come first, and the one matching
    /// iBossId fills roles[0]. One line for roles[1] follows, then twenty turn lines, of which up
    /// to four per side are kept.
    /// </summary>
    private IcFightDemoData LoadFightDemoAllData(int iBossId,bool bBossLose)
    {
        int id = 888;
        string name = "otherdata/attrres/fightDemo/" + id;
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(name, false);
        if (csv == null)
            return null;

        // Data starts after the keyword; a missing keyword or a missing count returns null.
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return null;
        }

        int iAllCount = 0;
        if (!csv.TextGetInt(out iAllCount, IcCSVFile.NEXTLINE))
            return null;


        IcFightDemoData result = new IcFightDemoData();
        // The result id is the file id, not iBossId.
        result.id = id;

        //判断boss位置
        //跳过4行怪数据
        for(int i=0; i<4; i++)
        {
            // The role type column is always read. For the matching boss line the rest is read
            // without a type column.
            int iRoleType = 0;
            if (!csv.TextGetInt(out iRoleType, IcCSVFile.NEXTWORD))
                return null;
            if (iRoleType == iBossId)
            {
                result.roles[0].roleType = iRoleType;
                if (!ParseFightDemoRoleData(csv, ref result.roles[0], false))
                    return null;
            }
            // Every monster line is stepped past, matched or not.
            csv.NextLine();
        }


        // roles[1] reads its own type, which is used below to pick its turns.
        if (!ParseFightDemoRoleData(csv, ref result.roles[1], true))
            return null;
        csv.NextLine();

        IcFightDemoTurnData[] bossTurn = new IcFightDemoTurnData[4];
        IcFightDemoTurnData[] monsterTurn = new IcFightDemoTurnData[4];
        int nBossTurnCount = 0;
        int nMonsterTurnCount = 0;

        int nDataRoleType = 0;
        for (int index=0; index<20; index++)
        {
            // Turn lines for other roles have only their type column read before the line is
            // skipped.
            if (!csv.TextGetInt(out nDataRoleType, IcCSVFile.NEXTWORD))
                return null;

            if (nDataRoleType == iBossId || nDataRoleType == result.roles[1].roleType)
            {
                IcFightDemoTurnData turnData = new IcFightDemoTurnData();
                if (!ParseFightDemoTurnData(csv, turnData))
                    return null;
                if(nDataRoleType == iBossId)
                {
                    // Turns beyond four per side are parsed but not stored.
                    if(nBossTurnCount<4)
                    {
                        bossTurn[nBossTurnCount] = turnData;
                        nBossTurnCount++;
                    }
                }
                else
                {
                    if(nMonsterTurnCount<4)
                    {
                        monsterTurn[nMonsterTurnCount] = turnData;
                        nMonsterTurnCount++;
                    }
                }
            }
            csv.NextLine();
        }

        // Each coin flip is 50 percent, since Random.Range(0, 100) gives 0 to 99. bBossFirst puts
        // the boss turns in slots 0 and 2 or in slots 1 and 3. The other two flips decide which of
        // each side's first two turns comes first.
        bool bBossFirst = true;
        int iFirstRandom = Random.Range(0, 100);
        if (iFirstRandom < 50)
            bBossFirst = false;

        int iBossSide = 0;
        iFirstRandom = Random.Range(0, 100);
        iBossSide = Random.Range(0, 100);
        if(bBossFirst)
        {
            if(iBossSide<50)
            {
                result.turns[0] = bossTurn[0];
                result.turns[2] = bossTurn[1];
            }
            else
            {
                result.turns[0] = bossTurn[1];
                result.turns[2] = bossTurn[0];
            }
            if (iFirstRandom<50)
            {
                result.turns[1] = monsterTurn[0];
                result.turns[3] = monsterTurn[1];
            }
            else
            {
                result.turns[1] = monsterTurn[1];
                result.turns[3] = monsterTurn[0];
            }
        }
        else
        {
            if (iBossSide<50)
            {
                result.turns[1] = bossTurn[0];
                result.turns[3] = bossTurn[1];
            }
            else
            {
                result.turns[1] = bossTurn[1];
                result.turns[3] = bossTurn[0];
            }
            if (iFirstRandom < 50)
            {
                result.turns[0] = monsterTurn[0];
                result.turns[2] = monsterTurn[1];
            }
            else
            {
                result.turns[0] = monsterTurn[1];
                result.turns[2] = monsterTurn[0];
            }
        }

        // The fifth turn uses index 2 or 3 of one side: the monster turns when the boss loses, the
        // boss turns otherwise.
        int iFinalBossTurn = Random.Range(0, 2);
        iFinalBossTurn += 2;
        if(bBossLose)
        {
            result.turns[4] = monsterTurn[iFinalBossTurn];
        }
        else
        {
            result.turns[4] = bossTurn[iFinalBossTurn];
        }

        return result;
    }


    /// <summary>
    /// Loads a plain demo. The count after the keyword must be 7, then two role lines follow, then
    /// up to five turn lines into turns[0] to turns[4]. A role type of 0 ends the turns early.
    /// </summary>
    private IcFightDemoData LoadFightDemoData(int id)
    {
        string name = "otherdata/attrres/fightDemo/" + id;
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(name, false);
        if (csv == null)
            return null;

        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return null;
        }

        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            return null;

        if (count != 7)
        {
            return null;
        }

        IcFightDemoData result = new IcFightDemoData();
        result.id = id;

        if (!ParseFightDemoRoleData(csv, ref result.roles[0], true))
            return null;
        csv.NextLine();

        if (!ParseFightDemoRoleData(csv, ref result.roles[1], true))
            return null;
        csv.NextLine();

        for (int index = 2; index < count; index++)
        {
            // The turn's role type is only checked for 0.
            int roleType = 0;
            if (!csv.TextGetInt(out roleType, IcCSVFile.NEXTWORD))
                return null;
            if (roleType == 0)
                break;

            IcFightDemoTurnData turnData = new IcFightDemoTurnData();
            if (!ParseFightDemoTurnData(csv, turnData))
                return null;
            result.turns[index-2] = turnData;

            csv.NextLine();
        }

        return result;
    }

    /// <summary>
    /// Reads a role line in column order: optional type, offX, offY, scale, an int column, the
    /// appear animation name, weapon level, weapon time rate and audio delay. Any failed read
    /// returns false.
    /// </summary>
    private bool ParseFightDemoRoleData(IcCSVFile csv,
                                        ref IcFightDemoRoleData roleData,
                                        bool bReadRoleType)
    {
        if (csv == null)
            return false;

        if (bReadRoleType && !csv.TextGetInt(out roleData.roleType, IcCSVFile.NEXTWORD))
            return false;

        if (!csv.TextGetFloat(out roleData.offX, IcCSVFile.NEXTWORD))
            return false;
        if (!csv.TextGetFloat(out roleData.offY, IcCSVFile.NEXTWORD))
            return false;
        if (!csv.TextGetFloat(out roleData.scale, IcCSVFile.NEXTWORD))
            return false;

        int nBossAttackAniEnd = 0;
        if (!csv.TextGetInt(out nBossAttackAniEnd, IcCSVFile.NEXTWORD))
            return false;

        string appearAniName = "";
        if (!csv.TextGetString(out appearAniName, IcCSVFile.NEXTWORD))
            return false;

        // Enum.Parse throws if the name is not an eAnimatorState member, so the column must match
        // a member name exactly.
        roleData.playerAppearAni = (eAnimatorState)global::System.Enum.Parse(typeof(eAnimatorState), appearAniName);

        if (!csv.TextGetInt(out roleData.playerWeaponLevel, IcCSVFile.NEXTWORD))
            return false;
        if (!csv.TextGetFloat(out roleData.playerWeaponTimeRate, IcCSVFile.NEXTWORD))
            return false;

        // The rate is capped at 1, so for example 1.5 becomes 1.
        if (roleData.playerWeaponTimeRate > 1f)
        {
            roleData.playerWeaponTimeRate = 1f;
        }

        if (!csv.TextGetFloat(out roleData.delayAudioTime, IcCSVFile.NEXTWORD))
            return false;

        return true;
    }

    /// <summary>
    /// Reads a turn line in column order: side, move flag, distance, skill id, skill time, win
    /// flag, die alpha time and audio delay. Nonzero flags become true.
    /// </summary>
    private bool ParseFightDemoTurnData(IcCSVFile csv, IcFightDemoTurnData turnData)
    {
        if (csv == null || turnData == null)
            return false;

        if (!csv.TextGetInt(out turnData.side, IcCSVFile.NEXTWORD))
            return false;

        // 先冲刺，还有可能跳跃，但策划没有要求...
        int move = 0;
        if (!csv.TextGetInt(out move, IcCSVFile.NEXTWORD))
            return false;
        
        turnData.bMove = (move == 0 ? false : true);


        // 冲刺距离
        if (!csv.TextGetFloat(out turnData.distance, IcCSVFile.NEXTWORD))
            return false;

        // 技能id
        if (!csv.TextGetInt(out turnData.skillId, IcCSVFile.NEXTWORD))
            return false;

        // 技能播放时长
        if (!csv.TextGetFloat(out turnData.skillCostTime, IcCSVFile.NEXTWORD))
            return false;

        int win = 0;
        if (!csv.TextGetInt(out win, IcCSVFile.NEXTWORD))
            return false;
        turnData.bWin = (win==0?false:true);

        // 死亡淡出（这一点似乎没什么用）
        if (!csv.TextGetFloat(out turnData.dieAlphaTime, IcCSVFile.NEXTWORD))
            return false;

        // 出招音效延时
        if (!csv.TextGetFloat(out turnData.delayAudioTime, IcCSVFile.NEXTWORD))
            return false;

        return true;
    }

}
