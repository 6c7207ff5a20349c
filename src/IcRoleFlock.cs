/*
 * Spreads the roles chasing one owner onto separate angular slots around it, so they do not crowd
 * one point. Update and RequestChasePosition both lead to ProcessChaseTargetRequest, which does
 * nothing until Init has created the regulator and while that regulator is not ready. Each pass
 * clears the shared occupancy table and handles chasers already inside their radius first, so they
 * keep or claim slots. The others reuse a slot that is still free or search for a new one. The
 * chosen point is the owner position plus a cached slot direction times the chaser's radius, and
 * it is handed to that chaser's IcRoleMove.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//角色集群模型组件

public class IcRoleFlock
{
    /// <summary>
    /// 0.3025 is 0.55 squared; Update compares it with the squared distance the owner has moved
    /// since the last pass that ran.
    /// </summary>
    public const float RECALC_CHASE_POSITION_SQR_DISTANCE = 0.3025f;  //自己的位置移动大于这个距离，会重新计算追逐目标位置
    public const float RECALC_CHASE_POSITION_TIME = 0.5f;         //重新计算追逐目标位置的时间间隔
    /// <summary>
    /// Index range of every per-step array below; step 0 has the finest angle spacing and the most
    /// slots.
    /// </summary>
    public const int CHASE_RADIUS_STEP = 3;                        //半径等级
    /// <summary>
    /// Used by GetRangeStep: a radius below 4 selects step 2, above 6 selects step 0, and 4 to 6
    /// inclusive selects step 1.
    /// </summary>
    private const float CHASE_MELEE_BOUNDARY = 4f;                        //分级半径的区域界限
    private const float CHASE_RANGED_BOUNDARY = 6f;                        //分级半径的区域界限
    public const int CHASE_ANGLE_SMALL = 10;
    public const int CHASE_ANGLE_MEDIUM = 15;
    public const int CHASE_ANGLE_BIG = 30;
    private IcRole m_owner = null;                                //模型拥有者，是别人的目标
    /// <summary>
    /// Keyed by role id, so each role has at most one entry; the entry keeps its slot (rangeStep,
    /// idx) between passes.
    /// </summary>
    private Dictionary<long, IcRoleChaser> m_beChased = new Dictionary<long, IcRoleChaser>();//模型追随者
    private IcRegulator m_processChasedRegulator = null;
    private Vector3 m_position;
    //以下变量只是为了cache避免new对象的消耗
    private List<IcRoleChaser> m_cacheInRange = new List<IcRoleChaser>();
    private List<IcRoleChaser> m_cacheOutRange = new List<IcRoleChaser>();
    /// <summary>
    /// Sized for the largest slot count (36). Steps 1 and 2 use only their first 24 and 12 columns.
    /// It is cleared at the start of every pass, so it holds only the slots claimed during the
    /// current pass.
    /// </summary>
    private bool[,] m_cachedDirsOccupied = new bool[CHASE_RADIUS_STEP, (int)(360f / CHASE_ANGLE_SMALL)];

    public IcRoleFlock(IcRole role)
    {
        m_owner = role;
    }

    static float[] m_chaseRadius = new float[CHASE_RADIUS_STEP] { 7f, 5f, 2.5f, }; //分级半径
    static int[] m_chaseAngleUnits = new int[CHASE_RADIUS_STEP] { CHASE_ANGLE_SMALL, CHASE_ANGLE_MEDIUM, CHASE_ANGLE_BIG };
    /// <summary>
    /// 36, 24 and 12 slots, each covering a full circle at 10, 15 and 30 degrees.
    /// </summary>
    static int[] m_chasePosCount = new int[CHASE_RADIUS_STEP] { (int)(360f / CHASE_ANGLE_SMALL), (int)(360f / CHASE_ANGLE_MEDIUM), (int)(360f / CHASE_ANGLE_BIG) }; //分级目标点数目
    /// <summary>
    /// Static, so it is shared by every flock and filled only once, by CalcCachedDirs.
    /// </summary>
    static Vector3[,] m_cachedDirs = new Vector3[CHASE_RADIUS_STEP, (int)(360f / CHASE_ANGLE_SMALL)];
    static bool m_bCalcCachedDirs = false;

    public void Init()
    {
        // Without an owner no regulator is created, and ProcessChaseTargetRequest then always
        // returns early.
        if(m_owner != null)
        {
            m_position = m_owner.GetPosition();
            m_processChasedRegulator = new IcRegulator(RECALC_CHASE_POSITION_TIME);
        }

        InitOccupiedArray();
        CalcCachedDirs();
    }

    public void Update()
    {
        ProcessChaseTargetRequest(true);
    }

    //请求重新计算追逐目标
    public void RequestChasePosition()
    {
        // Making the regulator ready and passing false skips both the interval and the
        // owner-movement check, so a pass runs now if there are chasers.
        if(m_processChasedRegulator != null)
        {
            m_processChasedRegulator.MakeReady();
        }

        ProcessChaseTargetRequest(false);
    }

    public void AddChaser(IcRole chaser, float radius)
    {
        // A negative radius, a null role, or the owner chasing itself is ignored.
        if(chaser == null || radius < 0f || chaser == m_owner)
        {
            return;
        }

        IcRoleChaser item = null;
        // Adding a role again only updates its radius; its current slot is kept for the next pass.
        if (!m_beChased.TryGetValue(chaser.GetId(), out item))
        {
            item = new IcRoleChaser();
            m_beChased.Add(chaser.GetId(), item);
            item.role = chaser;
        }
        item.radius = radius;
    }

    public void RemoveChaser(long roleId)
    {
        // Unlike ClearChasers, removing a chaser does not touch its IcRoleMove.
        m_beChased.Remove(roleId);
    }

    public void RemoveChaser(IcRole role)
    {
        if(role != null)
        {
            m_beChased.Remove(role.GetId());
        }   
    }

    public void ClearChasers()
    {
        // Every chaser's chase is stopped through ClearChase before the table is emptied.
        foreach(IcRoleChaser item in m_beChased.Values)
        {
            if(item != null && item.role != null)
            {
                IcRoleMove roleMove = item.role.GetRoleMove();
                if (roleMove != null)
                {
                    roleMove.ClearChase();
                }
            }
        }

        m_beChased.Clear();
    }

    //处理追随请求
    private void ProcessChaseTargetRequest(bool bComparePosition)
    {
        if (m_owner == null || m_processChasedRegulator == null || m_processChasedRegulator.IsReady() == false)
        {
            return;
        }

        if (m_beChased == null || m_beChased.Count <= 0)
        {
            return;
        }

        Vector3 pos = m_owner.GetPosition();
        if(bComparePosition)
        {
            // Squared distance, compared with the squared threshold.
            float distance = (m_position - pos).sqrMagnitude;
            //当角色位置变化超过一定阀值，则新计算
            if (distance < RECALC_CHASE_POSITION_SQR_DISTANCE)
            {
                return;
            }
        }

        // The baseline changes only when a pass gets this far, so small moves add up. For example,
        // two 0.3 moves in the same direction total 0.6 > 0.55 and trigger a pass.
        m_position = pos;
        m_cacheInRange.Clear();
        m_cacheOutRange.Clear();
        // Slots from the previous pass are released here and are claimed again below in processing
        // order.
        Array.Clear(m_cachedDirsOccupied, 0, m_cachedDirsOccupied.Length);
        //分成在内和在外的列表进行追逐处理
        foreach (IcRoleChaser chaser in m_beChased.Values)
        {
            if (chaser != null && chaser.role != null)
            {
                Vector3 mypos = m_owner.GetPosition();

                // A chaser with a slot counts as inside if either its assigned target or its
                // current position lies within its radius. The stored distance is used later by
                // Chase when useDistance is true.
                if (chaser.rangeStep != -1)
                {
                    float targetDistance = (chaser.targetPos - mypos).magnitude;
                    float nowDistance = (chaser.role.GetPosition() - mypos).magnitude;
                    //在内的排到前面处理
                    if (targetDistance < chaser.radius || nowDistance < chaser.radius)
                    {
                        m_cacheInRange.Add(chaser);
                    }
                    else
                    {
                        m_cacheOutRange.Add(chaser);
                    }
                    chaser.distance = nowDistance;
                }
                else
                {
                    float nowDistance = (chaser.role.GetPosition() - mypos).magnitude;
                    //在内的排到前面处理
                    if (nowDistance < chaser.radius)
                    {
                        m_cacheInRange.Add(chaser);
                    }
                    else
                    {
                        m_cacheOutRange.Add(chaser);
                    }
                    chaser.distance = nowDistance;
                }

            }
        }

        // Inside chasers go first. One that has a slot only re-marks it and gets no new position.
        // One without a slot gets a step chosen from its current distance.
        foreach (IcRoleChaser chaser in m_cacheInRange)
        {
            Chase(chaser, false, true);
        }

        foreach (IcRoleChaser chaser in m_cacheOutRange)
        {
            // GetChasePositionOccupied reports true for idx -1 or any out-of-range index, so such
            // chasers also take the reset branch.
            if (chaser.rangeStep != -1 && !GetChasePositionOccupied(chaser.rangeStep, chaser.idx))
            {
                Chase(chaser, true, false);
            }
            else
            {
                // After the reset, Chase searches a new slot using the step derived from
                // chaser.radius.
                chaser.rangeStep = -1;
                chaser.idx = -1;
                Chase(chaser, true, false);
            }
        }
    }

    /// <summary>
    /// The first attempt uses the chaser's own radius and needs an exactly reachable point. The
    /// fallback uses the sum of both body radii (1 if a role is missing) and accepts the nearest
    /// reachable point, so it succeeds whenever the chaser has a slot.
    /// </summary>
    private bool CalcChasePosition(IcRoleChaser chaser, out Vector3 position)
    {
        position = Vector3.zero;
        if(chaser == null)
        {
            return false;
        }

        bool bSuccess = CalcChasePosition(chaser.role, chaser.rangeStep, chaser.idx, chaser.radius, out position, false);
        if (!bSuccess)
        {
            float radius = 1f;
            if (chaser.role != null && m_owner != null)
            {
                radius = chaser.role.GetBRadius() + m_owner.GetBRadius();
            }
            bSuccess = CalcChasePosition(chaser.role, chaser.rangeStep, chaser.idx, radius, out position, true);
        }

        return bSuccess;
    }

    private bool CalcChasePosition(IcRole chaser, int rangeStep, int idx, float radius, out Vector3 position, bool bUseNearestPos)
    {
        position = Vector3.zero;
        if(m_owner == null || chaser == null || rangeStep == -1)
        {
            return false;
        }

        // Example: idx 0 is Vector3.back, so a radius of 3 gives owner position + (0, 0, -3).
        position = m_owner.GetPosition() + m_cachedDirs[rangeStep, idx] * radius;

        bool bOk = chaser.IsPositionReachable(position);
        if (!bOk)
        {
            //计算最近的点
            if (bUseNearestPos)
            {
                // With bUseNearestPos the unreachable point is replaced rather than rejected, so
                // this branch always returns true.
                position = chaser.CalcPositionReachable(position);
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    private void Chase(IcRoleChaser chaser, bool bChaseNewPosition, bool useDistance)
    {
        if (chaser == null || chaser.role == null)
        {
            return;
        }

        Vector3 position = Vector3.zero;
        bool bFindTargetPos = false;
        if (chaser.rangeStep != -1)
        {
            // The slot is marked before the position is computed, so later chasers in the same
            // pass see it as taken even if no position is found.
            SetChasePositionOccupied(chaser.rangeStep, chaser.idx, true);

            // False for inside chasers: their existing target stands and nothing is sent to the
            // move component.
            if (bChaseNewPosition)
            {
                if (CalcChasePosition(chaser, out position))
                {
                    bFindTargetPos = true;
                }
            }
        }
        else
        {
            float radius = chaser.radius;
            if (useDistance)
            {
                // The step comes from the current distance, but the offset passed below is still
                // chaser.radius.
                radius = chaser.distance;
            }
            int step = GetRangeStep(radius);

            // FindNearestPosition already marks the slot it returns; the call below marks it again
            // with the same result.
            int idx = FindNearestPosition(chaser.role, step, chaser.radius, out position);
            if (idx != -1)
            {
                chaser.rangeStep = step;
                chaser.idx = idx;
                SetChasePositionOccupied(chaser.rangeStep, chaser.idx, true);
                bFindTargetPos = true;
            }
        }

        if (bFindTargetPos)
        {
            // targetPos changes only when the position was actually passed to a move component.
            IcRoleMove roleMove = chaser.role.GetRoleMove();
            if (roleMove != null)
            {
                roleMove.SetChasePosition(position);
                chaser.targetPos = position;
            }
        }
    }

    private bool GetChasePositionOccupied(int rangeStep, int idx)
    {
        if (rangeStep >= 0 && rangeStep < CHASE_RADIUS_STEP && idx >= 0 && idx < m_chasePosCount[rangeStep])
        {
            return m_cachedDirsOccupied[rangeStep, idx];
        }

        // Invalid coordinates count as occupied, which forces callers to search again.
        return true;
    }

    private void SetChasePositionOccupied(int rangeStep, int idx, bool value)
    {
        if (rangeStep >= 0 && rangeStep < CHASE_RADIUS_STEP && idx >= 0 && idx < m_chasePosCount[rangeStep])
        {
            m_cachedDirsOccupied[rangeStep, idx] = value;
        }
    }

    private int FindNearestPosition(IcRole chaser, int step, float radius, out Vector3 position)
    {
        position = Vector3.zero;
        if (chaser == null)
        {
            return -1;
        }

        Vector3 framePos = m_owner.GetPosition();
        //获取对方位置为原点，自己的相对位置， 并求单位向量， 得到我的相对位置dir
        Vector3 dir = (chaser.GetPosition() - framePos).normalized;
        Vector3 originDir = Vector3.back;
        Vector3 right = Vector3.right;
        // Vector3.Angle gives 0 to 180 degrees measured from Vector3.back, without a side.
        float angle = Vector3.Angle(originDir, dir);
        bool bSmallUnitFirst;
        angle = RoundToNearestAngle(angle, step, out bSmallUnitFirst);
        // A chaser on the +x side gets a negative angle, matching ChaseIdxToAngle, where
        // Euler(0,-30,0)*back points toward +x. A chaser straight ahead, straight behind or on the
        // owner gets side 0, so the angle becomes 0.
        float side = System.Math.Sign(Vector3.Dot(dir, right));
        angle *= -side;

        int idx = AngleToChaseIdx(angle, step);
        int idxOrigin = idx;
        // The slot at the chaser's own bearing is tried first, if it is free and exactly
        // reachable.
        if (idx >= 0 && idx < m_chasePosCount[step] && !m_cachedDirsOccupied[step, idx])
        {
            if(CalcChasePosition(chaser, step, idx, radius, out position, false))
            {
                m_cachedDirsOccupied[step, idx] = true;
                return idx;
            }

        }

        int stepAngle = m_chaseAngleUnits[step];
        for (int count = 1; count < m_chasePosCount[step]; count++)
        {
            float unit = 1f;
            // The first neighbour tried lies on the side of the chaser's true bearing. Example
            // with unit 10: 27 rounds to 37 (slot 30), so unit -1 tries 27, which is slot 20. 23
            // stays 23 (slot 20), so unit +1 tries 33, which is slot 30.
            if ((angle < 0 && !bSmallUnitFirst) || (angle > 0 && bSmallUnitFirst))
            {
                unit = -1f;
            }

            // For count 1 and 2, distance is 1; for count 3 and 4 it is 2, so each pair of tries
            // tests both neighbours at the same distance.
            int distance = (count + 1) / 2;
            float al1 = angle + unit * stepAngle * distance;
            idx = AngleToChaseIdx(NormalizeChaseAngle(al1), step);
            if (idx >= 0 && idx < m_chasePosCount[step] && !m_cachedDirsOccupied[step, idx])
            {
                if (CalcChasePosition(chaser, step, idx, radius, out position, false))
                {
                    m_cachedDirsOccupied[step, idx] = true;
                    return idx;
                }
            }

            // This consumes the second try of the pair, so the loop header advances to the next
            // distance.
            count++;

            // If the slot count is even, the last pair has only one try left.
            if (count >= m_chasePosCount[step])
            {
                continue;
            }

            unit *= -1f;
            distance = (count + 1) / 2;
            al1 = angle + unit * stepAngle * distance;
            idx = AngleToChaseIdx(NormalizeChaseAngle(al1), step);
            if (idx >= 0 && idx < m_chasePosCount[step] && !m_cachedDirsOccupied[step, idx])
            {
                if (CalcChasePosition(chaser, step, idx, radius, out position, false))
                {
                    m_cachedDirsOccupied[step, idx] = true;
                    return idx;
                }
            }
        }

        //都不可用了，回到最初的位置用最近可达点
        idx = idxOrigin;
        if (idx >= 0 && idx < m_chasePosCount[step])
        {
            // Every slot failed, so the original slot is reused with body radii and the nearest
            // reachable point. It is marked even if another chaser already holds it.
            radius = 1f;
            if (chaser != null && m_owner != null)
            {
                radius = chaser.GetBRadius() + m_owner.GetBRadius();
            }

            if (CalcChasePosition(chaser, step, idx, radius, out position, true))
            {
                m_cachedDirsOccupied[step, idx] = true;
                return idx;
            }
        }

        // Reached only when idxOrigin is out of range or the fallback calculation fails.
        return -1;
    }

    private void InitOccupiedArray()
    {
        for (int step = 0; step < CHASE_RADIUS_STEP; step++)
        {
            for (int i = 0; i < m_chasePosCount[step]; i++)
            {
                m_cachedDirsOccupied[step, i] = false;
            }
        }
    }

    private static void CalcCachedDirs()
    {
        // Static and guarded, so only the first flock's Init fills the shared direction table.
        if (m_bCalcCachedDirs)
        {
            return;
        }
        m_bCalcCachedDirs = true;
        Vector3 originalDir = Vector3.back;
        for (int step = 0; step < CHASE_RADIUS_STEP; step++)
        {
            for (int i = 0; i < m_chasePosCount[step]; i++)
            {
                m_cachedDirs[step, i] = CalcNeighborDir(originalDir, i, step);
            }
        }
    }

    //计算模型的当前偏移
    private static Vector3 CalcNeighborDir(Vector3 originalDir, int idx, int rangeStep)
    {
        float angle = ChaseIdxToAngle(idx, rangeStep);
        // Rotates Vector3.back about the y axis by the slot angle.
        Vector3 dir = Quaternion.Euler(0f, angle, 0) * originalDir;
        dir = dir.normalized;
        return dir;
    }

    private static float ChaseIdxToAngle(int idx, int rangeStep)
    {
        // Even indices map to positive angles and odd to negative, alternating outward: with unit
        // 10, idx 0,1,2,3,4 give 0,-10,10,-20,20, and idx 35 gives -180.
        int symbol = (((idx % 2) == 1) ? -1 : 1);
        int steps = ((idx + 1) / 2) * symbol;
        float unit = m_chaseAngleUnits[rangeStep];
        float angle = unit * steps;
        return angle;
    }

    //根据区域内半径计算属于那个等级的radius
    private static int GetRangeStep(float radius)
    {
        int step = 1;
        if (radius > CHASE_RANGED_BOUNDARY)
        {
            step = 0;
        }
        else if (radius < CHASE_MELEE_BOUNDARY)
        {
            step = 2;
        }
        return step;
    }

    private static int AngleToChaseIdx(float angle, int rangeStep)
    {
        int symbolAdjust = 0;
        if (angle < 0)
        {
            symbolAdjust = -1;
        }
        float unit = m_chaseAngleUnits[rangeStep];
        // Inverse of ChaseIdxToAngle for multiples of the unit: -30 with unit 10 gives 3*2-1 = 5.
        // Results at or past the slot count become the count itself (180 at step 0 gives 36),
        // which the callers' bounds checks reject.
        int idx = ((int)(Mathf.Abs(angle)) / (int)unit) * 2 + symbolAdjust;
        if (idx < 0)
        {
            idx = 0;
        }
        if (idx >= m_chasePosCount[rangeStep])
        {
            idx = m_chasePosCount[rangeStep];
        }
        return idx;
    }

    private static float RoundToNearestAngle(float angle, int rangeStep, out bool bSmallIdxFirst)
    {
        bSmallIdxFirst = false;
        int unit = m_chaseAngleUnits[rangeStep];
        // unit / 2 is integer division, so for 15 the threshold is 7. The angle is raised by a
        // full unit rather than snapped, and the later floor in AngleToChaseIdx completes the
        // rounding.
        int id = (int)angle / unit;
        float residu = angle - unit * id;
        if (residu > unit / 2)
        {
            angle += unit;
            angle = NormalizeChaseAngle(angle);
            bSmallIdxFirst = true;
        }
        return angle;
    }

    private static float NormalizeChaseAngle(float angle)
    {
        // A single correction, so results fall in (-180, 180] only for inputs within one turn of
        // that range.
        if (angle > 180f)
        {
            angle -= 360f;
        }
        else if (angle <= -180f)
        {
            angle += 360f;
        }
        return angle;
    }
}
