/*
 * Moves an IcRole along a path over a grid graph, one frame at a time. SetTarget turns the start
 * and end into grid cells. It uses a two-point straight path when bMoveStraight is set or the line
 * of sight is clear; otherwise it moves blocked cells to free ones and asks JPS+ (when the graph
 * has one) or the shared IcAstarPath search for a route. Every result lands in m_smoothPath with
 * the waypoint index reset, and LoopMove, called each frame, turns it into a velocity, moves and
 * grounds the transform, and turns it. Reaching the end, Stop, and a failed async replan all go
 * through OnTargetReached, which fires m_reachCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcAIPath
{
    public float m_slowdownDistance = 0.4f;

    /// <summary>
    /// Radius around the current waypoint inside which CalculateVelocity moves on to the next one;
    /// it is compared as a squared distance.
    /// </summary>
    public float m_pickNextWaypointDist = 0.6f;

    //The distance to find points on the path from the agent's current position
    public float m_forwardLook = 1f;

    // The distance to the end of the path where the end of path will be detected
    public float m_endReachedDistance = 0.2f;

    public delegate void TargetReachedCB();

    private IcRole m_owner;

    /// <summary>
    /// Overwritten on every LoopMove with the owner's actual speed; CalculateVelocity also uses it
    /// to size how far ahead server move messages point.
    /// </summary>
    private float m_speed = 5f;

    /// <summary>
    /// Fallback turn rate only; RotateTowards uses the owner's run turning speed whenever an owner
    /// is set.
    /// </summary>
    public float m_turningSpeed = 12f;

    /// <summary>
    /// Index into m_smoothPath of the waypoint being steered to; reset to 0 whenever a path is
    /// installed and clamped into range by CalculateVelocity.
    /// </summary>
    protected int m_currentWaypointIndex;

    /// <summary>
    /// True while idle; LoopMove does nothing until SetTarget clears it.
    /// </summary>
    protected bool m_targetReached = true;
    protected bool m_canSearchAgain = true;

    /// <summary>
    /// Set to the chosen end by SetTarget, then each frame to the waypoint currently steered to.
    /// </summary>
    protected Vector2 m_targetPoint;

    /// <summary>
    /// Start (x0, y0) and goal (x1, y1) cells of the latest search; ReFindPath moves the goal cell
    /// and reuses both.
    /// </summary>
    private int m_x0, m_y0, m_x1, m_y1;

    /// <summary>
    /// Unit XZ direction to the current waypoint from the last CalculateVelocity; LoopMove keeps
    /// rotating toward it even on frames with zero velocity.
    /// </summary>
    protected Vector2 m_targetDirection;

    public TargetReachedCB m_reachCallback;

    public int constrainArea = -1;

    /// <summary>
    /// Reused buffer of role targets for the Dijkstra search; SearchNearestRole clears and refills
    /// it on each call.
    /// </summary>
    private List<stDijPathTarget> targetsCache = new List<stDijPathTarget>(32);

    /// <summary>
    /// True only for CGameWorld.FightRole() when the caller asked to send; OnTargetReached clears
    /// it.
    /// </summary>
    private bool m_bSendToServer;
    /// <summary>
    /// Gates the move messages in CalculateVelocity through IsReady(); created once with 2.0 * 0.25
    /// = 0.5 and made ready again on each SetTarget.
    /// </summary>
    private IcRegulator m_serverWalkRegulator;

    /// <summary>
    /// Waypoints in world XZ, stored with z as the vector's y; null means no path, and
    /// CalculateVelocity then returns zero.
    /// </summary>
    private List<Vector2> m_smoothPath;

    /// <summary>
    /// Last ground hit point from AdjustHeight. The ray points straight down, so its x and z match
    /// the transform's, which lets a change in x or z detect horizontal movement.
    /// </summary>
    private Vector3 mLastPosition = Vector3.zero;
    public int layerMask = CUtil.GroundLayer;
    public float smoothDamp = 0.05f;

    public bool m_bStickToGround = true;

    private Vector3 mCurrentVelocity = Vector3.zero;
    /// <summary>
    /// Offset above the transform where the ground ray starts, so ground that is higher than the
    /// role is still hit.
    /// </summary>
    public Vector3 rayHeight = new Vector3(0, 50, 0);

    /// <summary>
    /// Null until InitWithGridPath; without it SetTarget, IsPositionReachable and the role searches
    /// all return false.
    /// </summary>
    private IcGridGraph m_gridGraph;
    // 正在寻中
    private bool m_bReFindPathAsync;

    public IcAIPath(IcRole role) {
        m_owner = role;
    }

    public void Init() {

    }

    public void InitWithGridPath(IcGridGraph gridGraph) {
        m_gridGraph = gridGraph;
    }

    private IcJPSPlus GetJPSPlus() {
        if (m_gridGraph != null) {
            return m_gridGraph.GetJPSPlus();
        }
        return null;
    }

    /// <summary>
    /// Moves only in the XZ plane; speed is refreshed from the owner before CalculateVelocity runs,
    /// and height is corrected afterwards by AdjustHeight.
    /// </summary>
    public void LoopMove() {
        if (m_targetReached) {
            return;
        }
        if (m_owner == null) {
            return;
        }
        Transform trans = m_owner.moveTransform;
        if (trans == null) {
            return;
        }

        Vector3 pos = GetPosition();
        Vector3 forward = m_owner.GetForward();

        m_speed = m_owner.GetActualSpeed();

        Vector2 vel = CalculateVelocity(new Vector2(pos.x, pos.z), new Vector2(forward.x, forward.z));
        //Apply the calculated velocity
        if (vel != Vector2.zero) {
            Vector3 vel3 = new Vector3(vel.x, 0, vel.y);
            trans.Translate(vel3 * Time.deltaTime, Space.World);

            AdjustHeight(trans, false);
        }

        // Runs even when the velocity is zero, so a role facing away from its waypoint turns in
        // place until CalculateVelocity lets it move.
        if (m_targetDirection != Vector2.zero) {
            RotateTowards(trans, m_targetDirection);
        }
    }

    /// <summary>
    /// Reports the current position to the server only when SetTarget enabled sending and bSend is
    /// true. Then it drops the path and fires OnTargetReached, even if the role was already idle.
    /// </summary>
    public void Stop(bool bSend) {
        if (m_bSendToServer && bSend) {
            Vector3 curPos = GetPosition();
            Vector2 dst = new Vector2(curPos.x, curPos.z);
            CGameWorld.GetGameHandler().SendServerMoveTo(dst);
        }
        m_targetReached = true;
        m_canSearchAgain = true;
        m_smoothPath = null;

        OnTargetReached();
    }

    protected float XZSqrMagnitude(Vector3 a, Vector3 b) {
        float dx = b.x - a.x;
        float dz = b.z - a.z;
        return dx * dx + dz * dz;
    }

    private Vector3 GetPosition() {
        if (m_owner != null) {
            return m_owner.GetPosition();
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns worldPos unchanged when there is no graph, when its cell is free, or when no free
    /// cell is found; otherwise it returns the world position of the cell GetNonBlockRound picked,
    /// not an offset from worldPos.
    /// </summary>
    public void CalcPositionReachable(Vector3 worldPos, out Vector3 nearestPos) {
        nearestPos = worldPos;
        if (m_gridGraph != null) {
            int sx, sy;
            CGameWorld.GetSceneManager().GetServerPosition(worldPos, out sx, out sy);
            if (!m_gridGraph.FreeTile(sx, sy)) {
                bool bSuccess = m_gridGraph.GetNonBlockRound(ref sx, ref sy);
                if (bSuccess) {
                    nearestPos = CGameWorld.GetSceneManager().GetPosition(sx, sy);
                }
            }
        }
    }

    public bool IsPositionReachable(Vector3 worldPos) {
        if (m_gridGraph == null) {
            return false;
        }
        int sx, sy;
        CGameWorld.GetSceneManager().GetServerPosition(worldPos, out sx, out sy);
        return m_gridGraph.FreeTile(sx, sy);
    }

    /// <summary>
    /// Any previous path is dropped first, and the role counts as moving from here on. If the A*
    /// fallback is used, m_smoothPath stays null until OnPathCompleteAsync installs a path, so
    /// LoopMove produces no movement until then. Returns false when no path could be set up.
    /// </summary>
    public bool SetTarget(Vector3 targetPosition, bool bSendToServer, bool bMoveStraight) {
        if (m_owner == null || m_gridGraph == null) {
            return false;
        }

        m_bSendToServer = bSendToServer && (m_owner == CGameWorld.FightRole());
        if (m_bSendToServer) {
            if (m_serverWalkRegulator == null) {
                m_serverWalkRegulator = new IcRegulator(2.0f * 0.25f);
            }
            m_serverWalkRegulator.MakeReady();
            CGameWorld.GetGameHandler().m_bFarceStop = false;
        }

        m_smoothPath = null;

        bool bSuccess = true;

        m_targetReached = false;

        m_bReFindPathAsync = false;

        Vector3 start = GetPosition();
        Vector3 end = targetPosition;

        // The cells are kept in fields because ReFindPath reuses them after a failed search.
        CGameWorld.GetSceneManager().GetServerPosition(start, out m_x0, out m_y0);
        CGameWorld.GetSceneManager().GetServerPosition(end, out m_x1, out m_y1);

        bool bNeedSmooth = false;

        if (!bMoveStraight) {
            // 不能直线到达
            bool bNoLineOfSight = !m_gridGraph.LineOfSightTest(m_x0, m_y0, m_x1, m_y1);
            // Only a failed line of sight leads to a grid search; a clear line falls through to
            // the straight path below, even if the goal cell is blocked.
            if (bNoLineOfSight) {
                if (!m_gridGraph.FreeTile(m_x0, m_y0)) {
                    bSuccess = m_gridGraph.GetNonBlockRound(ref m_x0, ref m_y0);
                }
                if (bSuccess && !m_gridGraph.FreeTile(m_x1, m_y1)) {
                    bSuccess = m_gridGraph.GetNonBlockRound(ref m_x1, ref m_y1);
                }

                if (bSuccess) {
                    bNeedSmooth = true;
                    end = CGameWorld.GetSceneManager().GetPosition(m_x1, m_y1);

                    IcJPSPlus jpsp = GetJPSPlus();
                    if (jpsp != null) {
                        List<Vector2> jpsPath = jpsp.CalcPath((short)m_x0, (short)m_y0, (short)m_x1, (short)m_y1);
                        bSuccess = OnPathCompleteJps(jpsPath);

                    } else {
                        bSuccess = FindPathAsync(m_x0, m_y0,
                                                       m_x1, m_y1);
                    }
                }
            }
        }

        // Reached when bMoveStraight is set or the line of sight is clear; skipped when a grid
        // search ran or a blocked cell had no free substitute.
        if (!bNeedSmooth && bSuccess) {
            // 可以直线到达
            bSuccess = FindLinePath(start.x, start.z, end.x, end.z);
        }

        if (!bSuccess) {
            // 如果失败，更新判断
            m_canSearchAgain = true;
        } else {
            // end is the snapped goal cell's position when a grid search ran, and the raw target
            // otherwise.
            m_targetPoint = end;
            m_canSearchAgain = false;
        }
        return bSuccess;
    }

    // 寻找直接可以直接到达的path
    private bool FindLinePath(float x0, float y0, float x1, float y1) {
        // Points are world x and z, stored as the path's x and y like every other path here.
        List<Vector2> straigntPath = new List<Vector2>();
        straigntPath.Add(new Vector2(x0, y0));
        straigntPath.Add(new Vector2(x1, y1));

        m_smoothPath = straigntPath;

        OnPathCompleteSync();

        return true;
    }

    private void OnPathCompleteSync() {
        m_currentWaypointIndex = 0;
        m_targetReached = false;
        m_canSearchAgain = true;
    }

    /// <summary>
    /// Returns true once IcAstarPath accepts the request; the path itself comes through
    /// OnPathCompleteAsync. On rejection the role is left idle.
    /// </summary>
    private bool FindPathAsync(int x0, int y0, int x1, int y1) {
        if (m_gridGraph != null) {

            if (StartPath(x0, y0, x1, y1, OnPathCompleteAsync)) {
                return true;
            } else {
                m_currentWaypointIndex = 0;
                m_targetReached = true;
                m_canSearchAgain = true;
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Also called directly by OnPathCompleteJps, with only smoothPath set. Each point is halved,
    /// so (10, 6) becomes (5, 3). On failure it makes one retry toward another free goal cell
    /// through ReFindPath, and if that cannot start, it fires the reached callback.
    /// </summary>
    private void OnPathCompleteAsync(bool bFailed, List<Vector2> originalPath, List<Vector2> smoothPath, stDijPathTarget target) {
        if (m_gridGraph == null || m_owner == null) {
            return;
        }

        if (!bFailed) {
            if (smoothPath != null) {
                m_smoothPath = new List<Vector2>();
                for (int i = 0; i < smoothPath.Count; i++) {
                    Vector2 v = smoothPath[i];

                    // 世界坐标转换
                    Vector2 m = new Vector2(v.x * 0.5f, v.y * 0.5f);
                    m_smoothPath.Add(m);
                }
            }

            m_currentWaypointIndex = 0;
            m_targetReached = false;
            m_canSearchAgain = true;
        } else {
            bool bSuccess = ReFindPath(false);
            if (!bSuccess) {
                OnTargetReached();
            }
        }
    }

    /// <summary>
    /// m_bReFindPathAsync is set before anything else and cleared only by SetTarget, so each
    /// SetTarget allows at most one replan; later calls return false. GetNonBlockDir moves the goal
    /// cell, given the start cell, and the search restarts from the same start. If no cell is
    /// found, state is left untouched.
    /// </summary>
    private bool ReFindPath(bool bUseJps) {
        if (m_bReFindPathAsync) {
            return false;
        }
        m_bReFindPathAsync = true;

        if (m_gridGraph == null) {
            return false;
        }
        bool bSuccess = m_gridGraph.GetNonBlockDir(ref m_x1, ref m_y1, m_x0, m_y0);
        if (bSuccess) {
            m_targetPoint = CGameWorld.GetSceneManager().GetPosition(m_x1, m_y1);

            IcJPSPlus jpsPlus = GetJPSPlus();
            if (bUseJps && jpsPlus != null) {
                List<Vector2> jpsPath = jpsPlus.CalcPath((short)m_x0, (short)m_y0, (short)m_x1, (short)m_y1);
                bSuccess = OnPathCompleteJps(jpsPath);

            } else {
                bSuccess = FindPathAsync(m_x0, m_y0, m_x1, m_y1);
            }

            if (bSuccess) {
                m_canSearchAgain = false;

            } else {
                m_currentWaypointIndex = 0;
                m_targetReached = true;
                m_canSearchAgain = true;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// A null JPS+ result uses up the one allowed replan, again through JPS+. Otherwise the path is
    /// smoothed against the grid and passed on, so its points are halved like A* results. It
    /// returns true whatever the smoothing produced.
    /// </summary>
    private bool OnPathCompleteJps(List<Vector2> jpsPath) {

        if (jpsPath == null) {
            return ReFindPath(true);
        }
        List<Vector2> path = IcPathModifier.SmoothJps(jpsPath, m_gridGraph);

        OnPathCompleteAsync(false, null, path, null);
        return true;
    }

    /// <summary>
    /// Skips waypoints closer than m_pickNextWaypointDist but never the last one. If the facing is
    /// more than about 45.6 degrees off the waypoint direction (dot &lt; 0.7), it returns zero so
    /// that LoopMove only turns.
    /// </summary>
    protected Vector2 CalculateVelocity(Vector2 currentPosition, Vector2 forward) {
        if (m_smoothPath == null || (m_smoothPath.Count == 0)) {
            return Vector2.zero;
        }

        if (m_currentWaypointIndex >= m_smoothPath.Count) {
            m_currentWaypointIndex = m_smoothPath.Count - 1;
        }
        if (m_currentWaypointIndex < 0) {
            m_currentWaypointIndex = 0;
        }

        while (true) {
            if (m_currentWaypointIndex < m_smoothPath.Count - 1) {
                float dist = (m_smoothPath[m_currentWaypointIndex] - currentPosition).sqrMagnitude;

                if (dist < m_pickNextWaypointDist * m_pickNextWaypointDist) {
                    m_currentWaypointIndex++;

                } else {
                    break;
                }
            } else {
                break;
            }
        }

        Vector2 targetPoint = m_smoothPath[m_currentWaypointIndex];
        // Sends a point ahead: at speed 5, sendToDist is 2.5, so waypoints within 2.5 are skipped.
        // If the chosen waypoint is more than 5 away, a point 3.75 along its direction is sent
        // instead.
        if (m_bSendToServer && m_serverWalkRegulator != null && m_serverWalkRegulator.IsReady()) {
            // 计算前面一段
            int sendWaypointIndex = m_currentWaypointIndex;
            float sendToDist = m_speed * 0.5f;
            float sqrDist = 0;
            while (true) {
                if (sendWaypointIndex < m_smoothPath.Count - 1) {
                    sqrDist = (m_smoothPath[sendWaypointIndex] - currentPosition).sqrMagnitude;
                    if (sqrDist < sendToDist * sendToDist) {
                        sendWaypointIndex++;
                    } else {
                        break;
                    }
                } else {
                    break;
                }
            }

            Vector2 point = m_smoothPath[sendWaypointIndex];
            Vector2 sendDir = point - currentPosition;
            sqrDist = sendDir.sqrMagnitude;
            if (sqrDist > (2.0f * sendToDist) * (2.0f * sendToDist)) {
                sendDir.Normalize();
                point = currentPosition + sendDir * sendToDist * 1.5f;
            }

            CGameWorld.GetGameHandler().SendServerMoveTo(point);
        }

        Vector2 dir = targetPoint - currentPosition;
        float dist1 = dir.magnitude;
        dir.Normalize();

        m_targetDirection = dir;
        m_targetPoint = targetPoint;

        // On the last waypoint speed is capped at distance / (2 * deltaTime), so one frame covers
        // at most half the rest: 0.3 left at deltaTime 0.05 caps speed at 3 and moves 0.15.
        float slowdown = -1;

        if (m_currentWaypointIndex == m_smoothPath.Count - 1) {
            if (dist1 <= m_endReachedDistance) {
                // 到达终点

                if (!m_targetReached) {
                    m_targetReached = true;
                    OnTargetReached();
                }
                return Vector2.zero;
            }

            if (Time.deltaTime > 0) {
                slowdown = dist1 / (Time.deltaTime * 2);
            }
        }

        float dot = Vector2.Dot(dir, forward);
        if (dot < 0.7f) {
            return Vector3.zero;
        }

        float actual = m_speed * dot;
        if (slowdown > 0) {
            actual = Mathf.Clamp(actual, 0, slowdown);
        }
        Vector2 velocity = actual * dir;
        return velocity;
    }

    /// <summary>
    /// Returns the live path list itself with the index being steered to; it is null while idle
    /// after Stop or while a search is pending.
    /// </summary>
    public List<Vector2> GetRemainingPathForMiniMap(out int currentIdx) {
        currentIdx = m_currentWaypointIndex;

        return m_smoothPath;
    }

    /// <summary>
    /// Starts from the role's own cell, moved to a free cell if blocked, and hands off to the
    /// overload below; false when there is no graph or no free cell.
    /// </summary>
    public bool SearchNearestRole(List<IcRole> roles, IcAstarPath.OnPathComplete callback) {
        if (m_gridGraph == null) {
            return false;
        }

        int sx, sy;
        CGameWorld.GetSceneManager().GetServerPosition(GetPosition(), out sx, out sy);

        bool bSuccess = true;
        if (!m_gridGraph.FreeTile(sx, sy)) {
            bSuccess = m_gridGraph.GetNonBlockRound(ref sx, ref sy);
        }
        if (bSuccess) {
            bSuccess = SearchNearestRole(sx, sy, roles, callback);
        }
        return bSuccess;
    }

    /// <summary>
    /// The Slerp fraction is turn speed times deltaTime, e.g. 12 * 0.02 = 0.24 of the remaining
    /// angle per frame. Pitch and roll are then zeroed so the role stays upright.
    /// </summary>
    private void RotateTowards(Transform trans, Vector2 dir) {
        if (trans != null) {
            Vector3 trueDir = new Vector3(dir.x, 0, dir.y);
            Quaternion rotation = trans.rotation;
            Quaternion target = Quaternion.LookRotation(trueDir);
            float turnningSpeed = m_turningSpeed;
            if (m_owner != null) {
                turnningSpeed = m_owner.GetTurningSpeedRun();
            }

            rotation = Quaternion.Slerp(rotation, target, turnningSpeed * Time.deltaTime);

            Vector3 eulerAngles = rotation.eulerAngles;
            eulerAngles.z = 0;
            eulerAngles.x = 0;
            rotation = Quaternion.Euler(eulerAngles);
            trans.rotation = rotation;
        }
    }

    /// <summary>
    /// Returns the point on segment a-b, at p's height, that lies m_forwardLook beyond p's
    /// projection, minus p's distance from the segment, clamped to the segment. With look 1, length
    /// 4, projection 0.25 and distance 0.4: look-ahead 0.6, offset 0.15, factor 0.4.
    /// </summary>
    protected Vector3 CalculateTargetPoint(Vector3 p, Vector3 a, Vector3 b) {
        a.y = p.y;
        b.y = p.y;

        float magn = (a - b).magnitude;

        if (magn == 0) {
            return a;
        }

        float closest = Clamp01(NearestPointFactor(a, b, p));
        Vector3 point = (b - a) * closest + a;
        float distance = (point - p).magnitude;

        float lookAhead = Mathf.Clamp(m_forwardLook - distance, 0.0f, m_forwardLook);

        float offset = lookAhead / magn;
        offset = Mathf.Clamp(offset + closest, 0.0f, 1f);
        return (b - a) * offset + a;
    }

    private static float Clamp01(float a) {
        return a > 1 ? 1 : a < 0 ? 0 : a;
    }

    /** Returns the factor (0...1) of the closest point on the segment between \a start and \a end to the \a point */
    private static float NearestPointFactor(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
        // Not clamped: points before the start give values below 0 and points past the end give
        // values above 1, so callers clamp.
        Vector3 lineDirection = lineEnd - lineStart;
        float length = lineDirection.magnitude;
        lineDirection /= length;
        float closestPoint = Vector3.Dot(point - lineStart, lineDirection);

        return closestPoint / length;
    }

    /// <summary>
    /// Sending is turned off before the callback, so a SetTarget made inside the callback can turn
    /// it on again.
    /// </summary>
    public void OnTargetReached() {
        m_bSendToServer = false;
        if (m_reachCallback != null) {
            m_reachCallback();
        }
    }

    public bool StartPath(int sx, int sy, int dx, int dy, IcAstarPath.OnPathComplete callback) {
        bool bSuccess = IcAstarPath.Instance().StartPath(sx, sy, dx, dy, m_gridGraph, callback);
        return bSuccess;
    }

    /// <summary>
    /// Roles on blocked cells are skipped, not snapped; returns false when none remain. Each target
    /// pairs the graph's tile number with its role.
    /// </summary>
    public bool SearchNearestRole(int sx, int sy, List<IcRole> roles, IcAstarPath.OnPathComplete callback) {
        bool bSuccess = false;
        if (m_gridGraph == null) {
            return bSuccess;
        }
        if (roles == null) {
            return bSuccess;
        }

        targetsCache.Clear();

        for (int i = 0; i < roles.Count; i++) {
            IcRole role = roles[i];
            if (role != null) {
                int dx, dy;
                CGameWorld.GetSceneManager().GetServerPosition(role.GetPosition(), out dx, out dy);
                if (!m_gridGraph.FreeTile(dx, dy)) {
                    continue;
                }

                int tile = m_gridGraph.TileNum(dx, dy);
                targetsCache.Add(new stDijPathTarget(tile, role));
            }
        }

        if (targetsCache.Count < 1) {
            return bSuccess;
        }

        bSuccess = IcAstarPath.Instance().StartDijPath(sx, sy, targetsCache, m_gridGraph, callback);
        return bSuccess;
    }

    /// <summary>
    /// Casts a ray only when x or z changed or force is set; a miss keeps the old hit point. Height
    /// then eases toward the hit with SmoothDamp, so it settles over several frames instead of
    /// snapping.
    /// </summary>
    private void AdjustHeight(Transform trans, bool force) {
        if (trans == null)
            return;

        if (!m_bStickToGround)
            return;

        var pos = trans.position;
        if (pos.x != mLastPosition.x || pos.z != mLastPosition.z || force) {
            RaycastHit hit;
            if (Physics.Raycast(pos + rayHeight, Vector3.down, out hit, Mathf.Infinity, layerMask))
                mLastPosition = hit.point;
        }

        if (pos.y != mLastPosition.y) {
            pos = Vector3.SmoothDamp(pos, mLastPosition, ref mCurrentVelocity, smoothDamp);
            trans.position = pos;
        }
    }

    public void Free() {
    }
}

/// <summary>
/// Pairs a role with its grid tile number for the Dijkstra nearest-role search; nodeNum is -1
/// unless the constructor sets it.
/// </summary>
public class stDijPathTarget
{
    public IcRole role;
    public int nodeNum = -1;

    public stDijPathTarget(int nodeNum, IcRole role) {
        this.nodeNum = nodeNum;
        this.role = role;
    }
}
