/*
 * Drives one role's movement through an IcAIPath: MoveTo reads m_moveParam, nudges very short
 * targets one step out, and starts the path. Follow and LoopFollow chase another role, starting a
 * new MoveTo only when the computed chase point shifts by more than 0.55. The path's reach
 * callback sets m_bTargetReached and fires OnReached once. Init must run before MoveTo or
 * KeepMove, which use m_aiPath without a null check.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcRoleMove
{
    /// <summary>
    /// Compared with the squared shift of the chase point in LoopFollow.
    /// </summary>
    public const float UPDATE_CHASE_TARGET_POSITION_SQR_DISTANCE = 0.3025f;  // 0.55f * 0.55f
    public const float LOOP_FOLLOW_TIME = 1.0f;  //循环追逐时间
    /// <summary>
    /// Widens the follow distance in IsInFollowDistance.
    /// </summary>
    public const float MOVE_TOLERANT_DISTANCE = 0.6f;//容忍非整米点距离

    // 回调的参数
    public delegate void OnTargetReachedCallBack();
    /// <summary>
    /// One-shot: MoveTo replaces it, while StopMove, KeepMove and OnTargetReached clear it.
    /// </summary>
    public event OnTargetReachedCallBack OnReached;
    // 寻路组件
    public IcGridGraph GetPathFinder()
    {
        return m_pathFinder;
    }
    private IcRole m_owner = null;
    protected IcGridGraph m_pathFinder = null;
    //服务器AI寻路算法
    public IcAIPath m_aiPath = null;
    // 移动下一目标点
    public IcRole m_followTarget = null;
    private Vector3 m_followPosition = Vector3.zero;
    private Vector3 m_followPositionNew = Vector3.zero;
    private float m_followDistance = 0f;
    /// <summary>
    /// Created in Init with the 1-second interval and gates LoopFollow.
    /// </summary>
    private IcRegulator m_followRegulator = null;
    private IcNavigationSystem m_navSys = null; //导航系统
    /// <summary>
    /// Must be filled before MoveTo is called; Follow and LoopFollow build it themselves.
    /// </summary>
    public stMoveParam m_moveParam;  //接受目标推动AI移动的参数
    /// <summary>
    /// Becomes false when SetTarget succeeds and true again in OnTargetReached.
    /// </summary>
    public bool m_bTargetReached = true;

    public IcRoleMove(IcRole role)
    {
        m_owner = role;
    }

    // go为持有AIPath的空go
    // AI组件
    public void Init(GameObject go)
    {
        if (m_owner == null || go == null)
        {
            return;
        }

        m_followRegulator = new IcRegulator(LOOP_FOLLOW_TIME, false);
        m_followTarget = null;
        m_aiPath = new IcAIPath(m_owner);
        m_aiPath.Init();
        // 绑定目标达到的回调
        m_aiPath.m_reachCallback += this.OnTargetReached;
    }

    // pathFinder为地图网格
    public void InitPathFinder(IcGridGraph pathFinder)
    {
        // Movement is stopped before the grid is swapped, so no path continues on the old grid.
        StopMove();
        m_pathFinder = pathFinder;
        if (m_aiPath != null)
        {
            m_aiPath.InitWithGridPath(pathFinder);
        }
    }

    public void Update()
    {
        if (m_aiPath != null)
        {
            m_aiPath.LoopMove();
        }
    }

    // 寻路并移动
    public bool MoveTo()
    {
        //保存目标达到事件
        OnReached = m_moveParam.m_moveTargetReachedCB;

        // OnReached is already replaced at this point, even if SetTarget fails.
        Vector3 adjustTarget = AdjustMoveTarget(m_moveParam.m_runToWorldPos);

        //移动寻址组件
        bool success = m_aiPath.SetTarget(adjustTarget, m_moveParam.m_bRunToSendToServer, m_moveParam.m_bRunToStraight);
        if (success)
        {
            DrawMoveToPosition(adjustTarget);
            m_bTargetReached = false;
        }

        return success;
    }

    /// <summary>
    /// 基于移动的随机性调整目的地，防止大家终点一致，看起来很蠢
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private Vector3 AdjustMoveTarget(Vector3 target)
    {
        // Only the XZ distance counts. Example: with a step distance of 1, a target 0.5 away
        // becomes the slide-collider point one step in that direction. A target farther away than
        // one step is kept as it is.
        Vector3 distance = target - GetPosition();
        distance.y = 0;
        float diff = distance.sqrMagnitude;
        // The Epsilon check keeps Sqrt(diff) away from zero, so the division is safe and a target
        // on the current position is returned unchanged.
        if (diff < GetMinMoveDistanceSqr() && diff > Mathf.Epsilon)
        {

            Vector3 forward = distance / Mathf.Sqrt(diff);
            return CalcSlideColliderTarget(forward);
        }
        return target;
    }

    private float GetMinMoveDistance()
    {
        float radiusUnit = 1.0f;
        if (m_owner != null)
        {
            // The owner's step distance; 1 when there is no owner.
            radiusUnit = m_owner.GetOneStepDistance();
        }

        return radiusUnit;
    }

    private float GetMinMoveDistanceSqr()
    {
        float radiusUnit = GetMinMoveDistance();
        return radiusUnit * radiusUnit;
    }

    // 持续移动
    public void KeepMove(Vector3 dir)
    {
        //权做across跳跃自动向前
        OnReached = null;

        // One step along dir, started with send and straight both true; no reach callback is
        // attached.
        Vector3 adjustTarget = CalcSlideColliderTarget(dir);

        //移动寻址组件
        if (m_aiPath.SetTarget(adjustTarget, true, true))
        {
            m_bTargetReached = false;
        }
    }

    public void StopMove(bool bSend = true)
    {
        // Cleared first, so a later reach notification will not call the cancelled move's
        // callback.
        OnReached = null;
        if (m_aiPath != null)
        {
            m_aiPath.Stop(bSend);
        }
    }

    // 开始追逐目标
    public void Follow(IcRole target, float followDistance)
    {
        // Stored before the null check, so Follow(null, d) leaves m_followTarget null and
        // LoopFollow then returns false.
        m_followTarget = target;
        m_followDistance = followDistance;

        if (m_owner == null || m_followTarget == null)
        {
            return;
        }

        m_followPosition = m_owner.CalcChaseToPosition(m_followTarget, m_followDistance);
        m_followPositionNew = m_followPosition;
        // The fresh param has no callback, so MoveTo also clears OnReached.
        m_moveParam = new stMoveParam(m_followPosition, true, false);

        MoveTo();
    }

    //是否应该把服务器位置同步过来
    public bool ShouldSyncServerPosition(Vector3 serverPos)
    {
        Vector3 distance = serverPos - GetPosition();
        distance.y = 0;
        // The two checks split at the step distance. With a step of 1: a server point 0.8 away
        // gives sync false and beaten true, 1.5 away gives sync true and beaten false, and exactly
        // 1 gives true for both.
        float diff = distance.sqrMagnitude;
        //前端在服务器误差范围内，不能同步回来，这种情况只有在最先开始第一步的时候出现
        if (diff < GetMinMoveDistanceSqr())
        {
            return false;
        }
        return true;
    }

    //前端是否应该闪回（时间性闪回）到服务器位置（感觉位移是错误的，需要回头修正）
    public bool ShouldBeatenByPosition(Vector3 serverPos)
    {
        Vector3 distance = serverPos - GetPosition();
        distance.y = 0;
        float diff = distance.sqrMagnitude;
        //前端在服务器误差范围内，不能同步回来，这种情况只有在最先开始第一步的时候出现
        if (diff > GetMinMoveDistanceSqr())
        {
            return false;
        }
        return true;
    }

    public void ClearChase()
    {
        // Without a follow target, LoopFollow does nothing until Follow is called again.
        m_followTarget = null;
        StopMove();
    }

    public void SetChasePosition(Vector3 position)
    {
        m_followPositionNew = position;
    }

    // 检测是否可以执行一次追逐循环
    public bool IsFollowRegulatorReady()
    {
        if (m_followRegulator != null && m_followRegulator.IsReady())
        {
            return true;
        }
        return false;
    }

    public bool IsInFollowDistance(Vector3 targetPosition, Vector3 myPosition, float followDistance)
    {
        // Example: a follow distance of 2 accepts up to 2.6 units, compared squared (6.76).
        float distance = IcMathUtil.SqrMagnitudeXZ(targetPosition, myPosition);
        float newFollowDistance = followDistance + MOVE_TOLERANT_DISTANCE;
        if (distance <= newFollowDistance * newFollowDistance)
        {
            return true;
        }
        return false;
    }

    // 循环追逐
    // 返回true时表示已经在追逐距离内了
    // 返回false目前指示有两种状态：1、循环时间还没到 2、执行了并且未查出追逐距离
    public bool LoopFollow()
    {
        if (m_followTarget == null)
        {
            return false;
        }

        if (m_owner == null || m_followRegulator == null || !m_followRegulator.IsReady())
        {
            return false;
        }

        // 在追逐距离范围内就停止走，因为走的话会导致只能移动整数偏移
        if (IsInFollowDistance(m_followTarget.GetPosition(), GetPosition(), m_followDistance))
        {
            // Stops inside the widened distance and reports true; nothing is re-planned in that
            // case.
            StopMove();
            return true;
        }

        m_followPositionNew = m_owner.CalcChaseToPosition(m_followTarget, m_followDistance);
        float distance = (m_followPositionNew - m_followPosition).sqrMagnitude;
        // The path is restarted only when the new chase point is more than 0.55 units from the one
        // last sent.
        if (distance > UPDATE_CHASE_TARGET_POSITION_SQR_DISTANCE)
        {
            m_followPosition = m_followPositionNew;
            m_moveParam = new stMoveParam(m_followPosition, true, false);

            MoveTo();
        }

        return false;
    }

    public bool TargetReached()
    {
        return m_bTargetReached;
    }

    public void OnTargetReached()
    {
        m_bTargetReached = true;
        //服务器发来指令关闭导致不必要的处理
        OnTargetReachedCallBack reachedCB = OnReached;
        OnReached = null;
        if (reachedCB != null)
        {
            reachedCB();
        }
    }

    private Vector3 GetPosition()
    {
        if (m_owner != null)
        {
            return m_owner.GetPosition();
        }
        return Vector3.zero;
    }

    public Vector3 CalcSlideColliderTarget(Vector3 dir3d)
    {
        float radiusUnit = GetMinMoveDistance();

        // Without a grid, the result is the current position plus dir times one step, with no
        // collision handling.
        if (m_pathFinder != null)
        {
            return m_pathFinder.CalcSlideColliderTarget(GetPosition(), dir3d, radiusUnit);
        }
        else
        {
            return GetPosition() + dir3d * radiusUnit;
        }
    }

    public bool LineOfSightTestFotSensory(Vector3 src, Vector3 dest)
    {
        if (m_pathFinder != null)
        {
            int srcX = 0;
            int srcZ = 0;
            // Both points are converted to server grid coordinates before the test; without a grid
            // the result is false.
            CGameWorld.GetSceneManager().GetServerPosition(src, out srcX, out srcZ);

            int destX = 0;
            int destZ = 0;
            CGameWorld.GetSceneManager().GetServerPosition(dest, out destX, out destZ);

            return m_pathFinder.LineOfSightTestFotSensory(srcX, srcZ, destX, destZ);
        }

        return false;
    }

    public void OnDestroyRole()
    {

    }

    public void OnNotLoaded()
    {

    }

    public bool SearchNearestRole(List<IcRole> roles, IcAstarPath.OnPathComplete callback)
    {
        if (m_aiPath == null)
        {
            return false;
        }

        return m_aiPath.SearchNearestRole(roles, callback);
    }

    //绘制移动到的位置到场景窗口
    private void DrawMoveToPosition(Vector3 worldPos)
    {
        if (m_owner == null)
            return;

        if (CGameWorld.GetDebugGizmos().m_drawAssist == false)
            return;

        CGameWorld.GetDebugGizmos().DrawSphere(eDebugGizmosType.moveToRolePosition, m_owner.GetId(), worldPos, 0.2f, Color.green);
    }

    public IcNavigationSystem GetNavSys()
    {
        return m_navSys;
    }

    //========================小地图寻路坐标画出
    public void InitNavigationSystem()
    {
        m_navSys = new IcNavigationSystem(m_owner);
        m_navSys.Init();
    }
    public List<Vector2> GetRemainingPathForMiniMap(out int currentIdx)
    {
        currentIdx = 0;
        if (m_owner == null)
            return null;

        // Only the role returned by CGameWorld.FightRole gets a path; for any other role the
        // result is null and currentIdx is 0.
        if (m_owner != CGameWorld.FightRole())
            return null;

        if(m_aiPath == null)
            return null;

        return m_aiPath.GetRemainingPathForMiniMap(out currentIdx);
    }

    public void Free()
    {
        if (m_aiPath != null)
        {
            m_aiPath.Free();
            // Set to null, so Update stops looping after Free.
            m_aiPath = null;
        }
    }
    //===

}

public struct stMoveParam
{
    //poswor：（4，4） = （4.5， 0， 4.5）
    public Vector3 m_runToWorldPos;                 //将要去的世界坐标，寻路忽略y轴
    public bool m_bRunToSendToServer;               //将要去的世界坐标转化成行列，发送到服务器，玩家一方本身可否瞬间位移到下一个点，可移动判定为这个
    public bool m_bRunToStraight;                   //站位累积误差过来，目的是为了严格执行moveto方法才让角色位移，服务器位置剥离与AI一侧
    public IcRoleMove.OnTargetReachedCallBack m_moveTargetReachedCB;       //附加到自己本身之外的回调
    public bool m_bNavgation;

    /// <summary>
    /// The second argument fills m_bRunToSendToServer and the third m_bRunToStraight. The callback
    /// starts null and m_bNavgation false.
    /// </summary>
    public stMoveParam(Vector3 pos, bool resetCos = true, bool onlyRange = false)
    {
        m_runToWorldPos = pos;
        m_bRunToSendToServer = resetCos;
        m_bRunToStraight = onlyRange;
        m_moveTargetReachedCB = null;
        m_bNavgation = false;
    }

}
