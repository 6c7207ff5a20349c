/*
 * Holds the result of one skill use. IcFightData carries the caster, skill and direction values,
 * and owns a list of pooled IcFightTargetData entries, one per target, each with a total damage, a
 * hit state and optional per-hit damages. HitAllTargets resolves each target id through the role
 * manager and turns one hit index into an HP event per role. ProcessRemainedHit plays every hit
 * index from the used count up to the max count. Both classes are pool nodes: Init resets fields,
 * and IcFightData.Free hands its entries back to the pool. CreateFightDataCopy and CreateFightData
 * build fresh pooled objects with duplicated entries, so new object and source never share an
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Per-target result; GetDamageHp and GetHitState answer for a given hit index, so one result can
/// be shown as several hits.
/// </summary>
public class IcFightTargetData : IcSimplePoolNode
{
    public long m_iTargetId = 0;            // 战斗目标
    public int m_iDamageHp = 0;             // 伤害值
    public int m_iHitState = 0;             // 击中状态
    public int m_doubleIdx = 0;             // 伤害为 double 的 hit 的序号
    public List<int> m_damages = new List<int>();   // 每次打击伤害
    
    public IcFightTargetData()
    {}

    /// <summary>
    /// m_damages is cleared rather than replaced, so the same list instance is kept across reuse.
    /// </summary>
    public override void Init()
    {
        m_iTargetId = 0;
        m_iDamageHp = 0;
        m_iHitState = 0;
        m_doubleIdx = 0;
        m_damages.Clear();
    }

    public override void Free()
    {}


    /// <summary>
    /// A null source leaves this entry unchanged; m_damages is refilled from the source, so the two
    /// entries never share a damage list.
    /// </summary>
    public void Copy(IcFightTargetData src)
    {
        if (src == null)
            return;
        m_iTargetId = src.m_iTargetId;
        m_iDamageHp = src.m_iDamageHp;
        m_iHitState = src.m_iHitState;
        m_doubleIdx = src.m_doubleIdx;
        m_damages.Clear();
        m_damages.AddRange(src.m_damages);
    }


    /// <summary>
    /// Falls back to the total m_iDamageHp when hitIndex lies outside m_damages, for example any
    /// index when the list is empty, so callers may pass any hit index.
    /// </summary>
    public int GetDamageHp(int hitIndex)
    {
        if (m_damages == null || hitIndex < 0 || hitIndex >= m_damages.Count)
            return m_iDamageHp;
        return m_damages[hitIndex];
    }

    /// <summary>
    /// When CmdDefine.IsHitDoubleState accepts m_iHitState, only the hit at m_doubleIdx reports 4
    /// and all others 1. For state 3 every hit before the last element of m_damages reports 1 and
    /// the last reports 3: with three damages, indexes 0 and 1 give 1 and index 2 gives 3, and with
    /// an empty list every non-negative index gives 3. Any other state is returned unchanged for
    /// every hit.
    /// </summary>
    public int GetHitState(int hitIndex)
    {
        if (CmdDefine.IsHitDoubleState(m_iHitState))
        {
            if (hitIndex == m_doubleIdx)
                return 4;
            return 1;
        }
        else if (m_iHitState == 3)
        {
            if (hitIndex < (m_damages.Count - 1))
                return 1;
            return 3;
        }

        return m_iHitState;
    }
}

public class IcFightData : IcSimplePoolNode
{
    public CBaseSkill m_skill = null;          // 对应技能
    public int m_iSkillLvl = 1;                // 技能等级
    public bool m_bJiFa = false;               // 是否技法
    // 桢包头属性
    public int m_roleStateAttr = 0;
    public int m_dir = 0;
    public int m_casterEndServerX = -1;        // 释放时目标位置
    public int m_casterEndServerZ = -1;        // 释放时目标位置
    public long m_casterId;                    // 施法对象
    /// <summary>
    /// Owned entries: each is handed back through DeleteFightTargetData in Free, so adding one
    /// entry to two objects would hand it back twice.
    /// </summary>
    public List<IcFightTargetData> m_targetFightList = new List<IcFightTargetData>();
    public float m_recvTime = 0;

    // for 一段伤害，多段显示
    private int m_maxHitCount = 0;                    // 所有伤害段数
    private int m_usedHitCount = 0;                   // 已经使用的段数
    
    public IcFightData()
    { }

    /// <summary>
    /// Leaves m_skill and m_targetFightList alone; Free is what releases those.
    /// </summary>
    public override void Init()
    {
        m_iSkillLvl = 1;
        m_bJiFa = false;
        // 桢包头属性
        m_roleStateAttr = 0;
        m_dir = 0;
        m_casterEndServerX = -1;        // 释放时目标位置
        m_casterEndServerZ = -1;        // 释放时目标位置
        m_casterId = 0;                    // 施法对象
        m_recvTime = 0;
        m_maxHitCount = 0;
        m_usedHitCount = 0;
    }

    public override void Free()
    {
        // 不能把技能也释放了
        m_skill = null;

        // 释放每个单体攻击效果
        ClearFightTarget();
    }

    public void AddFightTarget(IcFightTargetData target)
    {
        if (target == null)
            return;
        m_targetFightList.Add(target);
    }

    /// <summary>
    /// Every entry goes back to the pool before the list is cleared, so entries must not be used
    /// after Free.
    /// </summary>
    private void ClearFightTarget()
    {
        int count = m_targetFightList.Count;
        for (int ii = 0; ii < count; ++ii)
        {
            IcFightTargetData target = m_targetFightList[ii];
            CGameWorld.GetPool().DeleteFightTargetData(target);
        }
        m_targetFightList.Clear();
    }

    /// <summary>
    /// Direction is the normalized vector from this role to the first target; returns false with
    /// Vector3.zero when the role is null or no longer exists, or the first target does not
    /// resolve.
    /// </summary>
    public bool GetTurnDir(IcRole me, out Vector3 dir)
    {
        dir = Vector3.zero;
        if (me == null || me.IsExist() == false)
            return false;

        IcRole target = GetTarget();
        if (target == null)
            return false;

        dir = (target.GetPosition() - me.GetPosition()).normalized;
        return true;
    }

    /// <summary>
    /// Only the first entry counts; null when the list is empty, that entry is null, or the role
    /// manager has no role for its id.
    /// </summary>
    public IcRole GetTarget()
    {
        IcRole pTarget = null;
        if (m_targetFightList.Count > 0 && m_targetFightList[0] != null)
        {
            long targetId = m_targetFightList[0].m_iTargetId;
            pTarget = CGameWorld.GetRoleManager().GetRole(targetId);
        }
        return pTarget;
    }

    /// <summary>
    /// Builds a new list on each call; null entries and ids that no longer resolve are dropped, so
    /// the result can be shorter than m_targetFightList.
    /// </summary>
    public List<IcRole> GetTargets()
    {
        List<IcRole>  targetList = new List<IcRole>();
        foreach (var data in m_targetFightList)
        {
            if (data == null)
                continue;
            long targetId = data.m_iTargetId;
            IcRole pTarget = CGameWorld.GetRoleManager().GetRole(targetId);
            if (pTarget != null)
            {
                targetList.Add(pTarget);
            }
        }
        return targetList;
    }

    public void SetMaxHitCount(int hitCount)
    {
        m_maxHitCount = hitCount;
    }

    public void SetUsedHitCount(int hitCount)
    {
        m_usedHitCount = hitCount;
    }


    // 将没有显示的伤害全部显示出来
    public void ProcessRemainedHit(CBaseSkill skill, IcRole caster)
    {
        // Plays every hit index from m_usedHitCount up to m_maxHitCount - 1; with max 5 and used 2
        // it plays hits 2, 3 and 4. m_usedHitCount itself is not advanced here.
        if (m_maxHitCount == 0 || m_usedHitCount >= m_maxHitCount)
            return;

        for (int ii = m_usedHitCount; ii < m_maxHitCount; ++ii)
        {
            HitAllTargets(skill, caster, ii);
        }
    }

    /// <summary>
    /// For each non-null entry whose role exists, adds one main HP event for hitIndex: heals (as
    /// judged by CmdDefine.IsHitGoodState) pass the amount as positive, every other state as
    /// negative.
    /// </summary>
    public void HitAllTargets(CBaseSkill skill, IcRole caster, int hitIndex)
    {
        if (skill == null)
            return;

        // order rises for every non-null entry, including ones whose role is not found, so each
        // target keeps its list position as its event order.
        int order = 0;
        foreach (var one  in m_targetFightList)
        {
            if (one == null)
                continue;
            long id = one.m_iTargetId;
            IcRole defender = CGameWorld.GetRoleManager().GetRole(id);
            if (defender != null)
            {
                // 加血攻击处理
                if (CmdDefine.IsHitGoodState(one.m_iHitState))
                {
                    defender.AddHpEvent(eHpEventType.main, one.GetHitState(hitIndex), one.GetDamageHp(hitIndex), caster, skill, false, 0, order);
                }
                else
                {
                    // 扣血伤害处理
                    defender.AddHpEvent(eHpEventType.main, one.GetHitState(hitIndex), -one.GetDamageHp(hitIndex), caster, skill, false,0, order);
                    // 战斗数据统计 统计打人数据
                    if (caster == CGameWorld.MainRole())
                    {
                        // Only hits cast by the main role feed its counters: the absolute damage
                        // always, and a kill when this hit's state is 3, counted as killed_jy for
                        // elite monsters and killed otherwise.
                        CGameWorld.MainRole().AddAiCount(EAICountState.damage, Mathf.Abs(one.GetDamageHp(hitIndex)));
                        if (one.GetHitState(hitIndex) == 3)
                        {
                            //检测是否是精英怪 刷新时候是否有 recordid数据异常问题
                            if (defender != null && defender.GetRoleInfo().GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE)
                                CGameWorld.MainRole().AddAiCount(EAICountState.killed_jy, 1);
                            else
                                CGameWorld.MainRole().AddAiCount(EAICountState.killed, 1);
                        }
                    }
                }
            }

            order++;
        }
    }

    /// <summary>
    /// Returns the first entry with that id, or null.
    /// </summary>
    private IcFightTargetData GetFightTarget(long targetId)
    {
        foreach (var target in m_targetFightList)
        {
            if (target != null && target.m_iTargetId == targetId)
                return target;
        }
        return null;
    }


    //////////////////// 方法为了逻辑id锁定去重创建对象重新copy ////////////////////
    private void Copy(IcFightData src)
    {
        // Copies the header values and m_maxHitCount only; targets, m_usedHitCount and m_recvTime
        // are not copied, so callers add targets separately.
        if (src == null)
            return;
        m_skill = src.m_skill;
        m_iSkillLvl = src.m_iSkillLvl;
        m_bJiFa = src.m_bJiFa;
        m_roleStateAttr = src.m_roleStateAttr;
        m_dir = src.m_dir;
        m_casterEndServerX = src.m_casterEndServerX;
        m_casterEndServerZ = src.m_casterEndServerZ;
        m_casterId = src.m_casterId;
        m_maxHitCount = src.m_maxHitCount;
    }

    private void CopyTargetList(List<IcFightTargetData> list)
    {
        if (m_targetFightList == null || list == null)
            return;
        // Copying a list onto itself would keep appending to the list being read, so its Count
        // would grow every pass and the loop would never end.
        if (m_targetFightList == list)
        {
            IcLog.LogError("infinite loop!");
            return;
        }
        for (int ii = 0; ii < list.Count; ++ii )
        {
            var one = list[ii];
            if (one == null)
                continue;
            // Each entry is duplicated into a fresh pooled entry so this object owns its own
            // targets.
            var target = CGameWorld.GetPool().NewFightTargetData();
            target.Copy(one);
            m_targetFightList.Add(target);
        }

    }

    /// <summary>
    /// Returns a pooled copy with all targets duplicated, or null when the pool yields none.
    /// </summary>
    public IcFightData CreateFightDataCopy()
    {
        var copy = CGameWorld.GetPool().NewFightData();
        if (copy != null)
        {
            copy.Copy(this);
            copy.CopyTargetList(m_targetFightList);
        }
        return copy;
    }

    /// <summary>
    /// Returns a pooled copy holding only a duplicate of the first entry with targetId; null when
    /// no entry matches or the pool yields none.
    /// </summary>
    public IcFightData CreateFightData(long targetId)
    {
        IcFightData fightData = null;
        var target = GetFightTarget(targetId);

        if (target != null)
        {
            fightData = CGameWorld.GetPool().NewFightData();
            if (fightData != null)
            {
                fightData.Copy(this);
                IcFightTargetData copy = CGameWorld.GetPool().NewFightTargetData();
                copy.Copy(target);
                fightData.m_targetFightList.Add(copy);
            }
        }
        return fightData;
    }
}
