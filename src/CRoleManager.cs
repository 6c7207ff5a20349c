/*
 * Keeps the client's registry of scene roles and the tables that define them. Roles sit in a
 * dictionary keyed by id and in a list kept in insertion order. Beside these are a pool of parked
 * roles reused by type and a dictionary of roles created with a script handle. Update walks the
 * list each frame and either parks or destroys deleted roles. InitAll loads CSV and JSON tables in
 * a fixed order, because later tables look up entries made by earlier ones. Skill targeting
 * filters the scene list by a sector or a rectangle and ranks hits through a shared sorted cache,
 * while the remaining members handle level-up packets, star and quality requests, button guides
 * and red-packet lists.
 */
using LitJson;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;

public class CRoleManager
{
    /// <summary>
    /// HORIZONTAL_INDEX and VERTICAL_INDEX are the two results GetAxisBaseButtonGuide can report
    /// besides -1; the two MAX values are exclusive upper bounds on guide ids for each axis.
    /// </summary>
    private const int HORIZONTAL_INDEX = 0;
    private const int VERTICAL_INDEX = 1;
    private const int MAX_HORIZONTAL_NUM = 6;
    private const int MAX_VERTICAL_NUM = 15;

    /// <summary>
    /// Returns the live list itself, so anything a caller adds or removes changes what Update, the
    /// lookups and the targeting methods see.
    /// </summary>
    public List<IcRole> GetSceneRoleList() 
    {
        return m_sceneRoleList;
    }

    /// <summary>
    /// Looks the id up in m_oRole only, so a role that exists in the scene list but was never added
    /// through AddRole is not found; returns null when absent.
    /// </summary>
    public IcRole GetRole(long roleId)
    {
        IcRole role = null;
        m_oRole.TryGetValue(roleId, out role);
        return role;
    }

    /// <summary>
    /// Both the scene roles and the parked temporary roles are switched, so a role later taken back
    /// out of the pool by GetTmpRoleFree already matches the current shadow setting.
    /// </summary>
    public void ActivateEasyShadow(bool bActivate)
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null)
            {
                if (bActivate)
                {
                    role.AddEasyShadow();
                }
                else
                {
                    role.RemoveEasyShadow();
                }
            }
        }

        for (int i = 0; i < m_oTmpRole.Count; ++i)
        {
            IcRole role = m_oTmpRole[i];
            if (role != null)
            {
                if (bActivate)
                {
                    role.AddEasyShadow();
                }
                else
                {
                    role.RemoveEasyShadow();
                }
            }
        }
    }

    /// <summary>
    /// Bounds.Expand grows the size by this amount, so each touched role's box becomes 10 units
    /// taller, 5 above and 5 below; a box 2 high is tested as 12 high.
    /// </summary>
    private static Vector3 s_RoleTouchingExpandAmount = new Vector3(0, 10, 0);

    /// <summary>
    /// Replaced by a new object on every InitAllTaskNpc call and handed out by GetTaskNpcPos.
    /// </summary>
    private NpcPosInfoData m_npcPosInfoData;
    /// <summary>
    /// m_oRole and m_sceneRoleList hold the same roles; AddRole, RemoveRole and Update change both
    /// together so id lookups and list scans agree.
    /// </summary>
    private Dictionary<long, IcRole> m_oRole = new Dictionary<long, IcRole>();
    private List<IcRole> m_sceneRoleList = new List<IcRole>();
    /// <summary>
    /// Pool of roles that Update parked off-map instead of destroying; GetTmpRoleFree hands them
    /// out again by type and ClearTmpRole destroys them.
    /// </summary>
    private List<IcRole> m_oTmpRole = new List<IcRole>();
    public List<stServantFubenInfo> m_ServantFubenList = new List<stServantFubenInfo>();
    public int m_iHaveServantFubenMoney;

    private IcAnimatorInfo m_animatorInfo;

    public stHongBaoMaster m_NowHongbaoMaster;
    public stSpecialHongBaoInfo m_NowOpenSpecialHongbao;
    public stGuildHongbaoInfo m_NowGuildHongbaoInfo;

    /// <summary>
    /// Role templates keyed by type id; a SortedList keeps them in ascending type id order.
    /// m_oServantTP receives every template whose player type is servant.
    /// </summary>
    private SortedList<int, IcRoleInfo> m_oCreatureTP = new SortedList<int, IcRoleInfo>();
    public List<IcRoleInfo> m_oServantTP = new List<IcRoleInfo>();
    /// <summary>
    /// Filled at indices 0 to 80 by InitLevelExe, but the getters accept levels 1 to 80 and read
    /// index level - 1, so index 80 is never returned.
    /// </summary>
    private int[] g_iLevelExe = new int[81];
    private int[] g_iTaskLevelExe = new int[81];
    private int[] g_iPetLevelExe = new int[81];
    private Dictionary<int, IcRoleModel> m_oRoleModel = new Dictionary<int, IcRoleModel>();
    private Dictionary<int, IcRoleShowData> m_oRoleShow = new Dictionary<int, IcRoleShowData>();
    /// <summary>
    /// Cache filled lazily by GetRuntimeAnimatorControllerInfo, keyed by asset path; only non-null
    /// results are stored.
    /// </summary>
    private Dictionary<string, IcRuntimeAnimatorControllerInfo> m_runtimeAnimatorControllerInfo = new Dictionary<string, IcRuntimeAnimatorControllerInfo>();
    /// <summary>
    /// Read by GetRideAnimatorControllerInfo, keyed by ride show type id.
    /// </summary>
    private Dictionary<int, IcRuntimeAnimatorControllerInfo> m_animatorController = new Dictionary<int, IcRuntimeAnimatorControllerInfo>();

    /// <summary>
    /// Returns the first pooled role whose type id matches and removes it from the pool, so the
    /// caller now owns it; returns null when no pooled role has that type.
    /// </summary>
    public IcRole GetTmpRoleFree(int iRoleType)
    {
        for (int i = 0; i < m_oTmpRole.Count; ++i)
        {
            IcRole role = m_oTmpRole[i];
            if (role != null
                && role.GetTypeId() == iRoleType)
            {
                m_oTmpRole.RemoveAt(i);
                return role;
            }
        }
        return null;
    }

    /// <summary>
    /// Every pooled role except the main role is destroyed, then the whole pool is emptied, so the
    /// main role, if pooled, is only dropped from the list and keeps existing.
    /// </summary>
    public void ClearTmpRole()
    {
        for (int i = 0; i < m_oTmpRole.Count; ++i)
        {
            IcRole role = m_oTmpRole[i];
            if (role != null
                && role != CGameWorld.MainRole())
            {
                role.DestroyRole(false, true);
            }
        }
        m_oTmpRole.Clear();
    }

    /// <summary>
    /// Scans from the end, so when several roles share a data id the most recently added one is
    /// returned.
    /// </summary>
    public IcRole GetRoleByDataId(long dataId)
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null && role.m_iDataId == dataId)
            {
                return role;
            }
        }
        return null;
    }

    /// <summary>
    /// string.Compare with two arguments is a case-sensitive, culture-aware comparison; the scan
    /// runs from the end, so the latest added role with that name wins.
    /// </summary>
    public IcRole GetRoleByName(string szName)
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null && string.Compare(role.GetName(), szName) == 0)
            {
                return role;
            }
        }
        return null;
    }

    /// <summary>
    /// A role whose id is already registered is ignored, so the first role added under an id stays
    /// and the two collections never get a second entry for it.
    /// </summary>
    public void AddRole(IcRole role)
    {
        if (role == null)
        {
            return;
        }
        long roleId = role.m_iId;
        if (!m_oRole.ContainsKey(roleId))
        {
            m_oRole.Add(roleId, role);
            m_sceneRoleList.Add(role);
        }
    }

    /// <summary>
    /// No duplicate check here; adding the same role twice puts it in the pool twice.
    /// </summary>
    public void AddTmpRole( IcRole role )
    {
        if (role == null)
        {
            return;
        }
        m_oTmpRole.Add(role);

    }

    /// <summary>
    /// Removes by the id from the dictionary and by reference from the list; a null role is
    /// ignored.
    /// </summary>
    public void RemoveRole(IcRole role)
    {
        if (null == role)
        {
            return;
        }
        m_oRole.Remove(role.GetId());
        m_sceneRoleList.Remove(role);
    }

    //获得场景内金色怪物
    public IcRole GetRoleByJinYin()
    {
        IcRole role = null;

        foreach (IcRole unit in m_oRole.Values)
        {
            if (unit != null)
            {
                if(unit.IsAlive() && unit.GetRoleInfo() != null)
                    if (unit.GetRoleInfo().GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE || unit.IsCheckAttr((int)ECheckAttrType.eAttrType_Attack, 28))
                    {
                        role = unit;
                        break;
                    }
            }
        }
        return role;
    }

    //获得场景内红名玩家
    public IcRole GetRoleByHongMin()
    {
        IcRole role = null;

        foreach (IcRole unit in m_oRole.Values)
        {
            if (unit != null)
            {
                if (unit.IsAlive() && unit.GetRoleInfo().GetPlayerType() == ERoleType.EROLE_PLAYER)
                    if (unit.GetAttr((int)ERoleAttr.ERA_KILLED) >= 2000 || float.IsNaN(unit.GetAttr((int)ERoleAttr.ERA_MP)))
                    {
                        role = unit;
                        break;
                    }
            }
        }
        return role;
    }

    /// <summary>
    /// Roles are only marked with Delete here; the lists drop them later in Update, which removes
    /// any role whose IsDelete is true. Roles that the main role's PrepareTransferToNewMap accepts
    /// are left untouched.
    /// </summary>
    public void RemoveRolesForReconnect()
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole unit = m_sceneRoleList[i];
            if (unit != null
                && !CGameWorld.MainRole().PrepareTransferToNewMap(unit))
            { 
                unit.Delete();
            }
        }
    }

    /// <summary>
    /// Each call appends a new entry, so repeated calls for the same type add duplicates until
    /// ClearServentFubenList empties the list.
    /// </summary>
    public void GetServantFubenInfo(int itypeid, int ilvl, int imoney)
    {
        stServantFubenInfo ServantFubenInfo = new stServantFubenInfo();
        ServantFubenInfo.Readdata(itypeid, ilvl, imoney);
        m_ServantFubenList.Add(ServantFubenInfo);
    }

    public void ClearServentFubenList()
    {
        m_ServantFubenList.Clear();
    }

    /// <summary>
    /// Runs over the scene list from the end so RemoveAt does not skip the next element.
    /// </summary>
    public void Update()
    {
        // Stays 0 when there is no current map, which the check below treats like any map id under
        // 10000.
        int iType = 0;
        CBaseMap pCurMap = CGameWorld.GetMap();
        if (pCurMap != null)
        {
            iType = pCurMap.m_iId;
        }
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i )
        {
            IcRole unit = m_sceneRoleList[i];
            if (unit != null)
            {
                // A deleted role leaves both collections first; it is then either parked for reuse
                // or destroyed.
                if ( unit.IsDelete())
                {
                    m_sceneRoleList.RemoveAt(i);
                    m_oRole.Remove(unit.GetId());

                    // Parked roles are moved to server position (-300, -300), teleported to the
                    // scene height found there, and pushed into the temporary pool instead of
                    // being destroyed.
                    if (iType < 10000
                        && unit.IsShowBeginAgain())
                    {
                        unit.m_serverPositionX = -300;
                        unit.m_serverPositionZ = -300;
                        Vector3 position = CGameWorld.GetSceneManager().GetPosition(unit.m_serverPositionX, unit.m_serverPositionZ, eMapHeightType.none);
                        unit.TelePort(position);
                        m_oTmpRole.Add(unit);
                    }
                    else
                    {
                        unit.DestroyRole(false, true);
                    }
                }
                else
                {
                    unit.Update();
                }
            }
            else
            {
                // Null entries are dropped without touching m_oRole, since there is no id to
                // remove.
                m_sceneRoleList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Same live list as GetSceneRoleList; the targeting methods below iterate it.
    /// </summary>
    public List<IcRole> GetSceneRole()
    {
        return m_sceneRoleList;
    }

    /// <summary>
    /// Builds a role from the template for iRoleType; when no template exists it queues a message
    /// and returns null. An id below 1 is replaced by a fresh one from the application. This method
    /// does not call AddRole, so the caller decides whether the role joins the scene collections.
    /// </summary>
    public IcRole CreateRole(int iRoleType, long iRoleId = 0)
    {

        IcRole role = null;
        IcRoleInfo tmp = FindCreatureTP(iRoleType);
        if (tmp != null)
        {
            role = new IcRole();
            InitRole(role, tmp);
            if (iRoleId < 1)
            {
                iRoleId = CGameWorld.GetApp().CreateId();
            }
            role.m_iId = iRoleId;
        }
        else
        {
            IcMessageQueue.PushMessage(string.Format("role {0} not found.", iRoleType));
        }
        return role;

    }

    /// <summary>
    /// Resolves the template by type id and delegates to the overload below; an unknown type only
    /// queues a message and leaves the role as it was.
    /// </summary>
    public void InitRole(IcRole role, int iRoleType)
    {
        IcRoleInfo tmp = FindCreatureTP(iRoleType);
        if (tmp != null)
        {
            InitRole(role, tmp);
        }
        else
        {
            IcMessageQueue.PushMessage(string.Format("role {0} not found.", iRoleType));
        }
    }

    /// <summary>
    /// role.Init runs first, then the show data's equipment table, when present, is copied over
    /// role.m_showType from index 0; Array.CopyTo throws if m_showType is shorter than that table.
    /// </summary>
    public void InitRole(IcRole role, IcRoleInfo tmp)
    {
        if (role == null ||
            tmp == null)
        {
            return;
        }

        role.Init(tmp);

        //是否换装
        if (tmp.GetRoleShowData() != null)
        {
            if (tmp.GetRoleShowData().showEquipTable != null)
            {
                tmp.GetRoleShowData().showEquipTable.CopyTo(role.m_showType, 0);
            }
        }
    }

    /// <summary>
    /// Uses foreach, so a role that adds itself to or removes itself from the scene list during the
    /// draw call makes the enumeration throw InvalidOperationException; DrawDebug below has the
    /// same rule.
    /// </summary>
    public void DrawAssist()
    {
        foreach (IcRole role in m_sceneRoleList)
        {
            if (role != null)
            {
                role.DrawAssist();
            }
        }
    }

    public void DrawDebug()
    {
        foreach (IcRole role in m_sceneRoleList)
        {
            if (role != null)
            {
                role.DrawDebug();
            }
        }
    }

    /// <summary>
    /// Roles created with a non-zero handle; handle 0 means no handle and is never stored.
    /// </summary>
    private Dictionary<int, IcRole> m_oRoleWithHandle = new Dictionary<int, IcRole>();
    public IcRole GetRoleWithHandleId(int iHandle)
    {
        IcRole role = null;
        m_oRoleWithHandle.TryGetValue(iHandle, out role);
        return role;
    }

    /// <summary>
    /// Only forgets the handle mapping; the role itself is neither removed from the scene
    /// collections nor destroyed.
    /// </summary>
    public void DeleteRoleWithHandleId(int iHandle)
    {
        m_oRoleWithHandle.Remove(iHandle);
    }

    /// <summary>
    /// The Y coordinate is fixed at -10 and only yaw is taken from rotationY; position and rotation
    /// are only stored on the role as its initial values.
    /// </summary>
    public IcRole CreateRole(int iRoleType, float positionX, float positionZ, float rotationY, int iHandle)
    {
        Vector3 position = new Vector3(positionX, -10.0f, positionZ);
        Quaternion rotation = Quaternion.Euler(0, rotationY, 0);
        return CreateRole(iRoleType, position, rotation, iHandle);
    }

    public IcRole CreateRole(int iRoleType, Vector3 position, Quaternion rotation)
    {
        return CreateRole(iRoleType, position, rotation, 0);
    }

    /// <summary>
    /// A non-zero handle already in use logs an error and returns null before any id is taken.
    /// Otherwise a fresh application id is used, the handle, initial position and rotation are
    /// stored on the role, and a non-zero handle is registered. The role is not placed in the scene
    /// collections here.
    /// </summary>
    public IcRole CreateRole(int iRoleType, Vector3 position, Quaternion rotation, int iHandle)
    {
        if (iHandle != 0)
        {
            IcRole role = GetRoleWithHandleId(iHandle);
            if (role != null)
            {
                IcLog.LogError(string.Format("CreateRoleWithHandleId handle {0} duplicate.", iHandle));
                return null;
            }
        }

        long appId = CGameWorld.GetApp().CreateId();
        IcRole ret = CreateRole(iRoleType, appId);
        if (ret != null)
        {
            ret.m_iHandleId = iHandle;
            ret.m_initPosition = position;
            ret.m_initRotation = rotation;

            if (iHandle != 0)
            {
                m_oRoleWithHandle.Add(iHandle, ret);
            }
        }
        return ret;
    }

    public void SetRolePath(int handleId, int pathId)
    {
    }

    /// <summary>
    /// Returns the most recently added scene role of the given type id, or null.
    /// </summary>
    public IcRole GetTypeRole(int typeId)
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null && role.GetTypeId() == typeId)
            {
                return role;
            }
        }
        return null;
    }
    //移除场景中所有召唤兽和玩家(courroutine里有操作，遍历时要小心console error & thread error)
    public void ClearRoleOnMapDestroy()
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null
                && !CGameWorld.MainRole().PrepareTransferToNewMap(role))
            {
                role.Delete();
                role.DestroyRole(false, true);
            }
        }
        foreach (IcRole role in m_oRoleWithHandle.Values)
        {
            if (role != null)
            {
                role.DestroyRole(false, true);
            }
        }
        m_oRoleWithHandle.Clear();
    }

    /// <summary>
    /// Handle roles below 100 are taken out of the scene collections and destroyed; handles of 100
    /// and above are copied into a new dictionary, which then replaces the old one, so the map is
    /// never changed while it is being enumerated. With handles 5 and 120, only 120 remains. The
    /// command parser is then stopped and unpaused.
    /// </summary>
    public void ClearDemo()
    {
        Dictionary<int, IcRole> roleWithHandle = new Dictionary<int,IcRole>();
        //移除场景中没有脚本控制的角色
        foreach (IcRole role in m_oRoleWithHandle.Values)
        {
            if (role != null)
            {
                if (role.m_iHandleId < 100)
                {
                    RemoveRole(role);
                    role.DestroyRole(false, true);
                }
                else
                {
                    roleWithHandle.Add(role.m_iHandleId, role);
                }
            }
        }
        m_oRoleWithHandle.Clear();
        m_oRoleWithHandle = roleWithHandle;
        IcCmdParser.instance.stop = true;
        IcCmdParser.instance.pause = false;
    }

	/// <summary>
	/// Both caches are shared by GetTargetsInRange and GetTargetsInRectRange and cleared at the
	/// start of each call, so a returned list changes on the next call; callers that keep results
	/// must copy them.
	/// </summary>
	private List<IcRole> m_inRangeRoleCache = new List<IcRole>();
	private SortedList<float, IcRole> m_inRangeRoleCacheSorted = new SortedList<float, IcRole>();

    // 角色在特定范围内，并必须满足技能类型
    public List<IcRole> GetTargetsInRange(Vector3 myPos, float radius, float angle, Vector3 myForward, int maxCount, eSkillEffectType eSkillType, IcRole my, IcRole existTarget)
    {
	    m_inRangeRoleCache.Clear();
		m_inRangeRoleCacheSorted.Clear();

	    // Any angle of 0 or less, or above 360, becomes a full circle; with 360 the half angle is
	    // 180, which every Vector3.Angle result passes.
	    if (angle <= 0)
		    angle = 360;
	    if (angle > 360)
		    angle = 360;
	    float halfAngle = angle / 2.0f;

	    List<IcRole> roleList = GetSceneRole();
	    if (roleList != null && roleList.Count > 0)
	    {
		    for(int i = 0; i < roleList.Count; ++i) 
		    {
				IcRole role = roleList[i];
				if( role != null ) 
				{
					// existTarget is skipped here because it is placed at the front of the result
					// later, whatever its position.
					if(!role.IsExist() || role == existTarget)
						continue;
					
					// A Cure skill keeps roles the caster can cure, Damage keeps attackable roles,
					// DoubleEdge keeps either; any other skill type keeps nobody.
					if(!((eSkillType == eSkillEffectType.Cure && role.CanCureBy(my))
						|| (eSkillType == eSkillEffectType.Damage && role.CanAttackBy(my, false))
						|| (eSkillType == eSkillEffectType.DoubleEdge && (role.CanCureBy(my) || role.CanAttackBy(my, false)))
					))
					{
						continue;
					}

					// For DoubleEdge the caster never targets itself, even if it can cure itself.
					if (eSkillType == eSkillEffectType.DoubleEdge)
					{
						if (role == my)
						{
							continue;
						}
					}

					Vector3 targetPos = role.GetPosition();
					Vector3 vDiff = targetPos - myPos;		// 目标方向
					// Height is ignored, so a target above or below counts at its horizontal
					// distance.
					vDiff.y = 0;

					float distance = vDiff.sqrMagnitude;	// 不进距离判定，直接使用方向判定和碰撞大小

                    // Squared distances are compared against the squared collision radius. Inside
                    // the radius the distance becomes 0; otherwise the radius is removed along the
                    // direction, so a target 5 units away with radius 1 ends up at 4, squared 16.
                    float bRadius = role.GetBRadius();
                    if ( bRadius * bRadius >= distance)            // 在碰撞范围以内
                    {
                        distance = 0;
                    }
                    else
                    {
                        // 需要减去碰撞半径才能判断和目标的真实距离
                        Vector3 realVDiff = vDiff -  vDiff.normalized * bRadius;
                        distance = realVDiff.sqrMagnitude;
                    }

					// Comparing squared values avoids square roots; radius 3 gives 9.
					float fRadiusPower = radius * radius;

					// A squared edge distance under 1 means the target touches the caster, and
					// such targets are accepted without the cone check.
					if (distance < 1)
					{
						if (eSkillType == eSkillEffectType.Damage)
						{
							distance = CUtil.ConvertAndClamp01(distance, 0, fRadiusPower);

							AddToRoleCacheSorted(distance, role);
						}
						else
						{
							AddToRoleCacheSorted(role.GetHpRate(), role);
						}
					}
					else if (distance <= fRadiusPower)
					{
						// Vector3.Angle returns an unsigned angle from 0 to 180, so the cone is
						// symmetric around myForward; with angle 90 the half angle is 45, and a
						// target 60 degrees off is rejected.
						float targetAngle = Vector3.Angle(myForward, vDiff);
						if (targetAngle <= halfAngle)
						{
							if (eSkillType == eSkillEffectType.Damage)
							{
								distance = CUtil.ConvertAndClamp01(distance, 0, fRadiusPower);

								targetAngle = CUtil.ConvertAndClamp01(targetAngle, 0, halfAngle);

								// Distance weighs 80 percent and angle 20 percent; normalized
								// values 0.5 and 0.25 give 0.4 + 0.05 = 0.45, so nearer targets
								// mostly win.
								distance = distance * 0.8f + targetAngle * 0.2f;

								AddToRoleCacheSorted(distance, role);
							}
							else
							{
								AddToRoleCacheSorted(role.GetHpRate(), role);
							}
						}
					}
				}
		    }
	    }
	

	    // existTarget goes first and is not counted against maxCount: with maxCount 3, five
	    // candidates and an existTarget, four roles are returned.
	    if (existTarget != null)
	    {
		    m_inRangeRoleCache.Add(existTarget);
	    }

		// SortedList.Values come out in ascending key order, so the best-ranked roles are taken
		// first; a maxCount of 0 or less adds none of them.
		if (m_inRangeRoleCacheSorted.Count <= maxCount)
		{
			m_inRangeRoleCache.AddRange(m_inRangeRoleCacheSorted.Values);
		}
		else
		{
			int added = 0;
			foreach (var value in m_inRangeRoleCacheSorted.Values)
			{
				++added;
				if (added > maxCount)
				{
					break;
				}
				m_inRangeRoleCache.Add(value);
			}
		}

	    return m_inRangeRoleCache;
    }

	/// <summary>
	/// Same ranking and result rules as GetTargetsInRange, but the area is a rectangle running
	/// length forward from myPos and width to each side. Returns null, not an empty list, when the
	/// caster is null.
	/// </summary>
	public List<IcRole> GetTargetsInRectRange(Vector3 myPos, float length, float width, Vector3 forward, int maxCount, eSkillEffectType eSkillType, IcRole my, IcRole existTarget)
	{
		if (my == null)
		{
			return null;
		}

	    m_inRangeRoleCache.Clear();
		m_inRangeRoleCacheSorted.Clear();

		// 上下左右
		Vector3 X = Quaternion.Euler(0.0f, -90.0f, 0.0f) * forward;
		Vector3 leftDownPoint = myPos + X * width;
		Vector3 leftUpPoint = leftDownPoint + forward * length;
		Vector3 rightDownPoint = leftUpPoint - X * 2.0f * width;
		Vector3 rightUpPoint = leftDownPoint - X * 2.0f * width;

		if (CGameWorld.GetDebugGizmos().m_drawSkill)
		{
			List<Vector3> rectList = new List<Vector3>();
			rectList.Add(leftDownPoint);
			rectList.Add(leftUpPoint);
			rectList.Add(rightDownPoint);
			rectList.Add(rightUpPoint);
			IcDebugGizmos.DrawLines(rectList, IcColorDB.purple, 1);
		}

		List<IcRole> roleList = GetSceneRole();

		if (roleList != null && roleList.Count > 0)
		{
			for (int i = 0; i < roleList.Count; ++i)
			{
				IcRole role = roleList[i];
				if (role == null || !role.IsExist() || role == existTarget)
					continue;

				if (!((eSkillType == eSkillEffectType.Cure && role.CanCureBy(my))
					|| (eSkillType == eSkillEffectType.Damage && role.CanAttackBy(my, false))
					|| (eSkillType == eSkillEffectType.DoubleEdge && (role.CanCureBy(my) || role.CanAttackBy(my, false)))
				))
				{
					continue;
				}
				if (eSkillType == eSkillEffectType.DoubleEdge)
				{
					if (role == my)
					{
						continue;
					}
				}

				Vector3 roleTarget = role.GetPosition();
				Vector3 roleDir = roleTarget - myPos;
				// Height is dropped so only the horizontal offset is tested.
				roleDir.y = 0;

				// 对半径进行扩展,更接近实际大小
				float bRadius = role.GetBRadius();
				// Each side is widened by the role's collision radius, so a role whose edge pokes
				// into the rectangle counts.
				float newWidth = bRadius + width;
				float newLength = bRadius + length;

				// With a unit-length forward, the cross product's length is the sideways distance
				// and the dot product is the distance ahead; if forward is not unit length, both
				// scale with it.
				Vector3 cross = Vector3.Cross(forward, roleDir);	// 向量积保留 roleDir 的偏移
				float dot = Vector3.Dot(forward, roleDir);

				// The dot product must be positive, so roles behind or level with the caster are
				// never hit. Roles within the widened width on either side and within the widened
				// length qualify.
				bool isOn = cross.sqrMagnitude < newWidth * newWidth && dot > 0 && Mathf.Abs(dot) < newLength;
				if (isOn)
				{
					if (eSkillType == eSkillEffectType.Damage)
					{
						// Damage priority is the squared distance measured against width² +
						// length²; width 2 and length 4 give a range of 0 to 20.
						float realLength = CUtil.ConvertAndClamp01(roleDir.sqrMagnitude, 0, width * width + length * length);
						AddToRoleCacheSorted(realLength, role);
					}
					else
					{
						AddToRoleCacheSorted(role.GetHpRate(), role);
					}
				}
			}
		}


		if (existTarget != null)
		{
			m_inRangeRoleCache.Add(existTarget);
		}

		if (m_inRangeRoleCacheSorted.Count <= maxCount)
		{
			m_inRangeRoleCache.AddRange(m_inRangeRoleCacheSorted.Values);
		}
		else
		{
			int added = 0;
			foreach (var value in m_inRangeRoleCacheSorted.Values)
			{
				++added;
				if (added > maxCount)
				{
					break;
				}
				m_inRangeRoleCache.Add(value);
			}
		}

		return m_inRangeRoleCache;
	}

	/// <summary>
	/// SortedList rejects duplicate keys, so a colliding priority is nudged by a random amount
	/// between -0.01 and 0.01. If the key still collides after the tenth nudge, the role is
	/// dropped. Ties therefore come out in random order.
	/// </summary>
	private void AddToRoleCacheSorted(float priority, IcRole role)
	{
		if (role == null)
		{
			return;
		}

		int tryCount = 0;
		while (m_inRangeRoleCacheSorted.ContainsKey(priority))
		{
			priority += UnityEngine.Random.Range(-0.01f, 0.01f);
			++ tryCount;
			if (tryCount > 10)
			{
				break;
			}
		}

		if (tryCount <= 10)
		{
			m_inRangeRoleCacheSorted.Add(priority, role);
		}
	}

    /// <summary>
    /// Scans from the newest role and returns the first attackable role whose 3D bounds contain the
    /// point, or null.
    /// </summary>
    public IcRole GetEnemyBoundsContainsPoint(IcRole my, Vector3 position)
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null
                && role.CanAttackBy(my, false))
            {
                if (role.GetBounds().Contains(position))
                {
                    return role;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, a role qualifies when doubleEdge is set and it is
    /// not the caster, or when the caster can attack it. Roles whose ids are in excludeRole are
    /// skipped. Bounds is a struct, so expanding the copy leaves the role's own bounds unchanged.
    /// </summary>
    public IcRole GetEnemyBoundsContainsPoint_ExtendY(IcRole my, Vector3 position, List<long> excludeRole, bool doubleEdge = false)
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null)
            {
                if (excludeRole != null && excludeRole.Count > 0
                    && excludeRole.Contains(role.GetId()))
                {
                    continue;
                }

                if (doubleEdge && role != my || role.CanAttackBy(my, false))
                {
                    Bounds tmp = role.GetBounds();
                    tmp.Expand(s_RoleTouchingExpandAmount);
                    if (tmp.Contains(position))
                    {
                        return role;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same selection rules as the method above, but tests overlap with a cube of side size centred
    /// on position; size 2 reaches 1 unit in each direction.
    /// </summary>
    public IcRole GetEnemyBoundsIntersectsEffectBounds_ExtendY(IcRole my, Vector3 position, float size, List<long> excludeRole, bool doubleEdge = false)
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null)
            {
                if (excludeRole != null && excludeRole.Count > 0
                    && excludeRole.Contains(role.GetId()))
                {
                    continue;
                }

                if (doubleEdge && role != my || role.CanAttackBy(my, false))
                {
                    Bounds roleBounds = role.GetBounds();
                    roleBounds.Expand(s_RoleTouchingExpandAmount);

                    var effectSize = Vector3.one * size;
                    Bounds effectBounds = new Bounds(position, effectSize);
                    if (roleBounds.Intersects(effectBounds))
                    {
                        return role;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the newest role standing within 1 unit of the point on X and Z, an open square 2
    /// units wide; Y is ignored.
    /// </summary>
    private IcRole GetRoleOwnPoint(Vector3 position)
    {
        for (int i = m_sceneRoleList.Count - 1; i >= 0; --i)
        {
            IcRole role = m_sceneRoleList[i];
            if (role != null)
            {
                Vector3 temp = role.GetPosition();
                if (position.x > temp.x - 1.0f
                    && position.x < temp.x + 1.0f
                    && position.z > temp.z - 1.0f
                    && position.z < temp.z + 1.0f)
                {
                    return role;
                }
            }
        }
        return null;
    }

    #region Tmplate

    /// <summary>
    /// Returns false only for a null template. A repeated type id logs a warning and overwrites the
    /// stored template. A repeated servant template is appended to m_oServantTP again, so that list
    /// can hold both copies.
    /// </summary>
    public bool AppendCreatureTP(IcRoleInfo role)
    {
        if (role == null)
        {
            return false;
        }
        if (m_oCreatureTP.ContainsKey(role.GetTypeId()))
        {
            IcLog.LogWarning(string.Format("role duplicate {0}", role.GetTypeId()));
        }
        m_oCreatureTP[role.GetTypeId()] = role;

        if (role.GetPlayerType() == ERoleType.EROLE_SERVANT)
        {
            m_oServantTP.Add(role);
        }
        return true;
    }

    /// <summary>
    /// Null when no template with that type id was loaded.
    /// </summary>
    public IcRoleInfo FindCreatureTP(int iTypeId)
    {
        IcRoleInfo result = null;
        m_oCreatureTP.TryGetValue(iTypeId, out result);
        return result;
    }

    public List<IcRoleInfo> GetAllServantTP()
    {
        return m_oServantTP;
    }


    #endregion

    #region LevelUp
    /// <summary>
    /// Valid levels are 1 to 80, mapped to index level - 1: level 1 reads index 0, while level 0 or
    /// 81 returns 0. The two getters below share this rule.
    /// </summary>
    public int GetLevelExe(int iLevel)
    {
        if (iLevel < 1 || iLevel >= 81)
        {
            return 0;
        }
        return g_iLevelExe[iLevel - 1];
    }

    public int GetTaskLevelExe(int iLevel)
    {
        if (iLevel < 1 || iLevel >= 81)
        {
            return 0;
        }
        return g_iTaskLevelExe[iLevel - 1];
    }

    public int GetPetLevelExe(int iLevel)
    {
        if (iLevel < 1 || iLevel >= 81)
        {
            return 0;
        }
        return g_iPetLevelExe[iLevel - 1];
    }

    #endregion

    #region RoleModel

    public IcRoleModel GetRoleModel(int modelId)
    {
        IcRoleModel role = null;
        m_oRoleModel.TryGetValue(modelId, out role);
        return role;
    }

    /// <summary>
    /// Linear scan over the model dictionary by name; with repeated names the first one enumerated
    /// is returned.
    /// </summary>
    public IcRoleModel GetRoleModel(string modelName)
    {
        IcRoleModel role = null;
        foreach (var model in m_oRoleModel.Values)
        {
            if (model != null && model.modelName == modelName)
            {
                role = model;
                break;
            }
        }
        return role;
    }

    public IcRoleShowData GetRoleShow(int roleId)
    {
        IcRoleShowData role = null;
        m_oRoleShow.TryGetValue(roleId, out role);
        return role;
    }

    /// <summary>
    /// Fills the cache on a miss from m_animatorInfo. InitAll sets m_animatorInfo to null once
    /// loading ends, so afterwards only paths cached before then can be found.
    /// </summary>
    private IcRuntimeAnimatorControllerInfo GetRuntimeAnimatorControllerInfo(string assetPath)
    {
        IcRuntimeAnimatorControllerInfo info = null;
        if (false == m_runtimeAnimatorControllerInfo.TryGetValue(assetPath, out info))
        {
            if (m_animatorInfo != null)
            {
                var animatorModelInfo = m_animatorInfo.GetAnimatorModelInfo(assetPath, false);
                if (animatorModelInfo != null)
                {
                    info = animatorModelInfo.GetRuntimeAnimatorControllerInfo();
                    if (info != null)
                    {
                        m_runtimeAnimatorControllerInfo.Add(assetPath, info);
                    }
                }
            }
        }
        return info;
    }

    #endregion

    #region Read
    /// <summary>
    /// Each step returns false at its first failure, leaving the tables loaded so far in place. The
    /// order matters: animator info must exist before models are read; models before timer events,
    /// motion parameters, post-processing and show data; creature templates before role effects.
    /// Running it twice on one instance fails at the model step if the model table has rows,
    /// because the models from the first run are still present.
    /// </summary>
    public bool InitAll()
    {
        IcLog.Log("roleinit-start");

        IcLog.Log("roleinit-1");

        if (!InitLevelExe())
        {
            IcLog.LogError("LevelExe init error.");
            return false;
        }
        IcLog.Log("roleinit-2");

        if (!LoadAllJunXian())
        {
            IcLog.LogError("JunXian init error.");
            return false;
        }

        if (!LoadRoleQuality())
        {
            IcLog.LogError("RoleQuality init error.");
            return false;
        }

        IcLog.Log("roleinit-3");

        if (!InitAnimatorInfo())
        {
            IcLog.LogError("AnimatorInfo init error.");
            return false;
        }

        IcLog.Log("roleinit-4");
        if (!InitRoleModel())
        {
            IcLog.LogError("RoleModel init error.");
            return false;
        }

        IcLog.Log("roleinit-5");
        if (!InitAnimatorTimerEvent())
        {
            IcLog.LogError("AnimatorTimerEvent init error.");
            return false;
        }

        IcLog.Log("roleinit-6");
        if (!InitAnimatorOtherParameter())
        {
            IcLog.LogError("AnimatorMoveDistance init error.");
            return false;
        }

        IcLog.Log("roleinit-7");
        if (!PostProcessRoleModel())
        {
            IcLog.LogError("PostProcessRoleModel error.");
            return false;
        }

        IcLog.Log("roleinit-8");
        // The parsed animator JSON is released once models, events and parameters have taken what
        // they need from it.
        m_animatorInfo = null;

        if (!InitRoleShow())
        {
            IcLog.LogError("RoleShow init error.");
            return false;
        }

        IcLog.Log("roleinit-9");
        if (!InitAllTaskNpc())
        {
            IcLog.LogError("TaskNpc init error.");
            return false;
        }

        IcLog.Log("roleinit-10");
        //加载升级奖励
        for (int i = 1; i < 5; ++i)
        {
            if (!InitLevelUpAward(i))
            {
                IcLog.LogError("LevelUp init error.");
                return false;
            }
        }

        IcLog.Log("roleinit-11");

        if (!InitCreatureTP())
        {
            IcLog.LogError("Role init error.");
            return false;
        }

        IcLog.Log("roleinit-12");
        if (!InitRoleEffect())
        {
            IcLog.LogError("InitRoleEffect error.");
            return false;
        }

        IcLog.Log("roleinit-13");
        if (!LoadZhanLi())
        {
            IcLog.LogError("LoadZhanLi error");
            return false;
        }

        IcLog.Log("roleinit-14");
        if (!InitPlayerName())
        {
            IcLog.LogError("Init PlayerName error");
            return false;
        }

        IcLog.Log("roleinit-15");
        if (!InitAllGradeGuild())
        {
            IcLog.LogError("Init GradeGuide error");
            return false;
        }

        IcLog.Log("roleinit-16");
        if (!InitAllButtonGuide())
        {
            IcLog.LogError("Init ButtonGuide error");
            return false;
        }

        IcLog.Log("roleinit-17");

        IcLog.Log("roleinit-end");
        return true;
    }

    //加载XP经验表 升级数据表
    public static int[][][] g_LevelAttr = new int[4][][];

    /// <summary>
    /// Needs a header count of at least 81 and reads exactly 81 rows; extra rows are ignored. Each
    /// row's first number must equal its row number counting from 1. The second number is kept as
    /// level exp, the third is read and discarded, the fourth goes into g_iTaskLevelExe and the
    /// fifth into g_iPetLevelExe.
    /// </summary>
    private bool InitLevelExe()
    {
        string csvFileName = "otherdata/attrres/playlevelup";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        //通过行数判断读取后的索引是否比实际总表多
        if (iLineCount < 81)
        {
            return false;
        }

        int iLine = 0;

        iLine = 0;
        for (; iLine < 81; ++iLine)
        {
            int temp = 0;
            int iIndex = 0;

            //表中存储的索引值
            if (!csvFile.TextGetInt( out iIndex, IcCSVFile.NEXTWORD))
                return false;

            //判断读取后的索引值与总表是否一致
            if (iIndex != iLine + 1)
            {
                return false;
            }

            //receiveExp经验升级表
            if (!csvFile.TextGetInt( out temp, IcCSVFile.NEXTWORD))
                return false;
            g_iLevelExe[iLine] = temp;

            //cmdExp召唤兽继承经验
            if (!csvFile.TextGetInt( out temp, IcCSVFile.NEXTWORD))
                return false;

            //caExp战魂继承经验
            if (!csvFile.TextGetInt( out temp, IcCSVFile.NEXTWORD))
                return false;
            g_iTaskLevelExe[iLine] = temp;

            //petExp神兽继承经验
            if (!csvFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                return false;
            g_iPetLevelExe[iLine] = temp;

            //读取下一行
            csvFile.NextLine();
        }

        // When reached, the loop has run all 81 rows, because every failure returns earlier.
        return (iLine == 81);
    }

    /// <summary>
    /// Accepts job 1 to 4 and a table of exactly nine rows. Each row starts with a level label read
    /// as text, then eight integers. The slot in g_LevelAttr is replaced only after all rows parse,
    /// so a failed read leaves the previous table in place.
    /// </summary>
    private bool InitLevelUpAward(int iMetier)
    {
        if (iMetier <= 0 || iMetier >= 5)
        {
            return false;
        }

        string csvFileName = string.Format("otherdata/attrres/RoleUp_{0}", iMetier);

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        //策划用职业id = 1.2.3.4
        if (iLineCount != 9)
        {
            return false;
        }

        int temp = 0;
        int[][] tmpLevelAttr = new int[9][];
        for (int i = 0; i < iLineCount; ++i)
        {
            int[] attrs = new int[8];
            string level;
            //读取列名level
            if (!csvFile.TextGetString(out level, IcCSVFile.NEXTWORD))
                return false;

            for (int j = 0; j < 8; j++)
            {
                if (!csvFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                    return false;

                attrs[j] = temp;
            }

            //则tempLevelAttr[i][0]存储lv1的attr[0]
            tmpLevelAttr[i] = attrs;

            //读取下一行
            csvFile.NextLine();
        }

        g_LevelAttr[iMetier - 1] = tmpLevelAttr;

        return true;
    }

    /// <summary>
    /// Each row is parsed by IcRoleInfo.Load and registered by type id. A duplicate type overwrites
    /// the earlier template with a warning instead of failing.
    /// </summary>
    private bool InitCreatureTP()
    {
        string csvFileName = "otherdata/attrres/roleinfo";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        int iLine = 0;
        for (iLine = 0; iLine < iLineCount; iLine++)
        {
            IcRoleInfo role = new IcRoleInfo();

            if (!role.Load(csvFile) || !AppendCreatureTP(role))
            {
                IcLog.LogWarning(string.Format("InitRole error, typeId={0}", role.GetTypeId()));
                return false;
            }

            //读取下一行
            csvFile.NextLine();
        }
        return (iLine == iLineCount);
    }

    /// <summary>
    /// Each row names an existing template type, then a word that is read and discarded, the death
    /// effect id, an eActorNode name and a follow flag. The effect object is attached to the
    /// template before its fields are read, so a failed row leaves a partly filled object attached.
    /// </summary>
    private bool InitRoleEffect()
    {
        string csvFileName = "otherdata/attrres/role_effect";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        int iLine = 0;
        for (iLine = 0; iLine < iLineCount; iLine++)
        {
            int iRoleTypeId = 0;
            if (!csvFile.TextGetInt(out iRoleTypeId, IcCSVFile.NEXTWORD))
                return false;

            IcRoleInfo roleInfo = FindCreatureTP(iRoleTypeId);
            if (roleInfo == null)
            {
                IcLog.LogWarning(string.Format("InitRoleEffect error, roleTypeId={0} not found", iRoleTypeId));
                return false;
            }
            stRoleEffectData addData = new stRoleEffectData();
            roleInfo.SetStaticEffectData(addData);

            string leftIdx = string.Empty;
            if (!csvFile.TextGetString(out leftIdx, IcCSVFile.NEXTWORD))
                return false;

            if (!csvFile.TextGetInt(out addData.deathEffectId, IcCSVFile.NEXTWORD))
                return false;

            if (!csvFile.TextGetString(out leftIdx, IcCSVFile.NEXTWORD))
                return false;
            // Enum.Parse throws ArgumentException for a name that is not an eActorNode member;
            // nothing here catches it, so it leaves InitAll as an exception.
            addData.actorNode = (eActorNode)Enum.Parse(typeof(eActorNode), leftIdx);

            int iFollow = 0;
            if (!csvFile.TextGetInt(out iFollow, IcCSVFile.NEXTWORD))
                return false;
            // Any non-zero value turns following on.
            if (iFollow != 0)
            {
                addData.bFollow = true;
            }

            //读取下一行
            csvFile.NextLine();
        }

        return (iLine == iLineCount);
    }

    /// <summary>
    /// Rows give id, icon, model name and asset path. A repeated id fails the load. The model is
    /// stored before animator info is checked, and the animator model info found by model name is
    /// attached when it exists; a missing entry is not an error.
    /// </summary>
    private bool InitRoleModel()
    {
        string csvFileName = "otherdata/attrres/role/model";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        int iLine = 0;
        for (iLine = 0; iLine < iLineCount; iLine++)
        {
            IcRoleModel role = new IcRoleModel();

            int iNum = 0;
            string strTmp = null;

            if (!csvFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                return false;
            role.id = iNum;

            if (!csvFile.TextGetString(out strTmp, IcCSVFile.NEXTWORD))
                return false;
            role.icon = strTmp;

            if (!csvFile.TextGetString(out strTmp, IcCSVFile.NEXTWORD))
                return false;
            role.modelName = strTmp;

            if (!csvFile.TextGetString(out strTmp, IcCSVFile.NEXTWORD))
                return false;
            role.path = strTmp;

            if (GetRoleModel(role.id) != null)
            {
                IcLog.LogWarning(string.Format("RoleModel duplicate, model = {0}-{1}", role.id, role.modelName));
                return false;
            }

            m_oRoleModel.Add(role.id, role);

            if (m_animatorInfo == null)
            {
                return false;
            }

            IcAnimatorModelInfo animatorModelInfo = m_animatorInfo.GetAnimatorModelInfo(role.modelName, false);
            if (animatorModelInfo != null)
            {
                role.SetAnimatorModelInfo(animatorModelInfo);
            }

            //读取下一行
            csvFile.NextLine();
        }

        return (iLine == iLineCount);
    }

    /// <summary>
    /// Rows whose model id is unknown are warned about and skipped, so the load continues. The
    /// method returns true without comparing the rows read to the header count.
    /// </summary>
    private bool InitAnimatorTimerEvent()
    {
        string csvFileName = "otherdata/attrres/animator/timerEvent";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        for (int iLine = 0; iLine < iLineCount; iLine++)
        {
            int iModleId = 0;
            if (!csvFile.TextGetInt(out iModleId, IcCSVFile.NEXTWORD))
                return false;

            IcRoleModel role = GetRoleModel(iModleId);
            if (role == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorTimerEvent warning, model {0} not found.", iModleId));

                //读取下一行
                csvFile.NextLine();
            }
            else
            {
                string stateName;
                if (!csvFile.TextGetString(out stateName, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                // An empty state name fails the load; Enum.Parse below would throw on it.
                if (string.IsNullOrEmpty(stateName))
                { 
                    return false;
                }
                int eventType = 0;
                if (!csvFile.TextGetInt(out eventType, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                float normalizedTime = 0;
                if (!csvFile.TextGetFloat(out normalizedTime, IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                // normalizedTime must lie within 0 to 1 inclusive.
                if (normalizedTime < 0 || normalizedTime > 1.0f)
                {
                    IcLog.LogWarning(string.Format("InitAnimatorTimerEvent warning, normalizedTime {0} out of range.", normalizedTime));
                    return false;
                }
                int loopTrigger = 0;
                if (!csvFile.TextGetInt(out loopTrigger, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                string stringParamter = null;

                if (!csvFile.TextGetString(out stringParamter, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                float floatParameter = 0;

                if (!csvFile.TextGetFloat(out floatParameter, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                int intParameter = 0;
                if (!csvFile.TextGetInt(out intParameter, IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                IcAnimatorTimerEvent tempEvent = new IcAnimatorTimerEvent();
                tempEvent.stateName = stateName;
                tempEvent.eventType = eventType;
                tempEvent.normalizedTime = normalizedTime;
                // The stored flag is inverted: 0 in the table means true, and any other value
                // means false.
                tempEvent.loopTrigger = loopTrigger == 0 ? true : false;
                tempEvent.stringParamter = stringParamter;
                tempEvent.floatParameter = floatParameter;
                tempEvent.intParameter = intParameter;
                // Enum.Parse throws for a state name that is not an eAnimatorState member, which
                // would escape InitAll uncaught.
                tempEvent.state = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), tempEvent.stateName);

                role.AddAnimatorTimerEvent(tempEvent);

                //读取下一行
                csvFile.NextLine();
            }
        }
        return true;
    }

    //加载全局军衔
    private stJunXianInfo[] m_pAllJunXian = new stJunXianInfo[17];
    /// <summary>
    /// The header count must be exactly 17, and each row's id must equal its row number starting
    /// from 0. Rows give required points, name, passive skill id and description. A slot that is
    /// already filled fails the load, so calling it a second time on the same instance returns
    /// false.
    /// </summary>
    private bool LoadAllJunXian()
    {
        string csvFileName = "otherdata/attrres/junxian";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        //通过行数判断读取后的索引是否比实际总表多
        if (iLineCount != m_pAllJunXian.Length)
        {
            return false;
        }

        int iLine = 0;
        for (; iLine < iLineCount; ++iLine)
        {
            stJunXianInfo tmp = new stJunXianInfo();
            int iNum = 0;

            //表中存储的索引值
            if (!csvFile.TextGetInt( out iNum, IcCSVFile.NEXTWORD))
                return false;

            //判断读取后的索引值与总表是否一致
            if (iNum != iLine)
            {
                return false;
            }

            if (FindJunXian(iNum) != null)
            {
                return false;
            }
            tmp.iId = iNum;

            //每一个军衔升级所需要派别的积分
            if (!csvFile.TextGetInt( out tmp.iNeedShengWang, IcCSVFile.NEXTWORD))
                return false;

            //每个军衔等级对应的军衔名字
            if (!csvFile.TextGetString( out tmp.strName, IcCSVFile.NEXTWORD))
                return false;

            //每个军衔等级对应的被动技能
            if (!csvFile.TextGetInt( out tmp.iSkillId, IcCSVFile.NEXTWORD))
                return false;

            //每个军衔等级对应的军衔描述
            if (!csvFile.TextGetString( out tmp.strInfo, IcCSVFile.NEXTWORD))
                return false;

            m_pAllJunXian[tmp.iId] = tmp;

            //读取下一行
            csvFile.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Returns the array capacity, 17, not the number of ranks loaded.
    /// </summary>
    public int JunxianMax()
    {
        return m_pAllJunXian.Length;
    }

    public stJunXianInfo FindJunXian(int id)
    {
        if (id < 0 || id >= m_pAllJunXian.Length)
        {
            return null;
        }

        return m_pAllJunXian[id];
    }

    /// <summary>
    /// Scans from the top rank down to rank 1 and returns the first rank whose requirement the
    /// points meet; rank 0 is never returned. With requirements 100 for rank 1 and 300 for rank 2,
    /// 250 points give rank 1 and 50 points give null. Every slot must be filled, so LoadAllJunXian
    /// must have succeeded.
    /// </summary>
    public stJunXianInfo GetNextJunXian(long iFenNum)
    {
        stJunXianInfo tmp = null;
        for (int i = (m_pAllJunXian.Length - 1); i > 0; --i)
        {
            tmp = m_pAllJunXian[i];
            if (iFenNum >= tmp.iNeedShengWang)
            {
                return tmp;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the index i whose requirement is at most the points and whose next rank's
    /// requirement is above them. The last rank needs only its own threshold. With rank 0 at 0,
    /// rank 1 at 100 and rank 2 at 300, 150 points give 1. It returns 0 when no range matches.
    /// </summary>
    public int GetJunxianId(int irongyu)
    {
        stJunXianInfo tmp = null;
        stJunXianInfo next = null;
        for (int i = 0; i < m_pAllJunXian.Length; i++)
        {
            tmp = m_pAllJunXian[i];
            int next_index = i + 1;
            if (next_index >= m_pAllJunXian.Length)
            {
                if (irongyu >= tmp.iNeedShengWang)
                {
                    return i;
                }
            }
            else
            {
                next = m_pAllJunXian[next_index];
                if (irongyu >= tmp.iNeedShengWang && irongyu < next.iNeedShengWang)
                {
                    return i;
                }
            }
        }
        return 0;
    }

    //载入玩家列表
    private List<stUserInfo> m_oUserInfo = new List<stUserInfo>();
    /// <summary>
    /// Reads the named asset. The list is cleared before the rows are read, so a failure partway
    /// leaves only the rows read so far. Each row gives area id, name, role level, type id and
    /// account.
    /// </summary>
    public bool LoadUserList(string fileName)
    {
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVAsset(fileName);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        m_oUserInfo.Clear();

        string strTmp = string.Empty;
        int iTmp = 0;
        for (int i = 0; i < iLineCount; ++i)
        {
            stUserInfo userInfoTmp = new stUserInfo();

            if (!csvFile.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                return false;
            userInfoTmp.iAreaId = iTmp;

            if (!csvFile.TextGetString(out strTmp, IcCSVFile.NEXTWORD))
                return false;
            userInfoTmp.strName = strTmp;

            if (!csvFile.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                return false;
            userInfoTmp.iRoleLvl = iTmp;

            if (!csvFile.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
                return false;
            userInfoTmp.iTypeId = iTmp;

            if (!csvFile.TextGetString(out strTmp, IcCSVFile.NEXTWORD))
                return false;
            userInfoTmp.strAccount = strTmp;

            m_oUserInfo.Add(userInfoTmp);

            //读取下一行
            csvFile.NextLine();
        }
        return true;
    }

    public int CountUserInfo()
    {
        return m_oUserInfo.Count;
    }

    public List<stUserInfo> GetUserInfo()
    {
        return m_oUserInfo;
    }

    /// <summary>
    /// Must run after timer events are loaded: each model sorts and checks its events, and the
    /// first model that fails stops the load. InitTimeSpan runs only after a successful sort.
    /// </summary>
    private bool PostProcessRoleModel()
    {
        foreach (IcRoleModel model in m_oRoleModel.Values)
        {
            if (model != null)
            {
                if (!model.SortAndCheckEvent())
                {
                    return false;
                }
                model.InitTimeSpan();
            }
        }
        return true;
    }

    /// <summary>
    /// Each row gives a model id, an animator state name and a motion distance. Unknown models are
    /// warned about and skipped. A state the model has no info for is ignored without error, but an
    /// unknown state name makes Enum.Parse throw.
    /// </summary>
    private bool InitAnimatorOtherParameter()
    {
        string csvFileName = "otherdata/attrres/animator/otherParameter";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        for (int iLine = 0; iLine < iLineCount; iLine++)
        {
            int iModleId = 0;
            if (!csvFile.TextGetInt( out iModleId, IcCSVFile.NEXTWORD))
                return false;

            IcRoleModel role = GetRoleModel(iModleId);
            if (role == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorOtherParameter warning, model {0} not found.", iModleId));

                csvFile.NextLine();
            }
            else
            {
                string stateName = null;
                if (!csvFile.TextGetString( out stateName, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                eAnimatorState state = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), stateName);

                float motionDistance = 0;
                if (!csvFile.TextGetFloat( out motionDistance, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                IcAnimatorStateInfo stateInfo = role.GetAnimatorStateInfo(state);
                if (stateInfo != null)
                {
                    stateInfo.motionDistance = motionDistance;
                }
                //读取下一行
                csvFile.NextLine();
            }
        }

        return true;
    }

    /// <summary>
    /// An empty or missing file, a null parse result or a null animators collection all fail the
    /// load. LitJson parse errors are caught, logged and reported as false.
    /// </summary>
    private bool InitAnimatorInfo()
    {
        var content = CGameWorld.GetResources().GetJsonFile("otherdata/attrres/animator/animatorInfo");
        if (string.IsNullOrEmpty(content))
        {
            IcLog.LogError(string.Format("{0} not found. use [Customize/AnimatorExporter] to generate file.", "otherdata/attrres/animator/animatorInfo"));
            return false;
        }
        try
        {
            m_animatorInfo = JsonMapper.ToObject<IcAnimatorInfo>(content);

            if (m_animatorInfo == null || m_animatorInfo.animators == null)
            {
                return false;
            }
        }
        catch (Exception e)
        {
            IcLog.LogException(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rows give id, model id, model and view scale, three show flags, animation speed, turn times,
    /// task Y offset and an equipment flag. Scales and speed below 0.01 fail the row. The id must
    /// be new and the model id must already be loaded. These checks run after the whole row has
    /// been read.
    /// </summary>
    private bool InitRoleShow()
    {
        string csvFileName = "otherdata/attrres/role/roleShow";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        int iLine = 0;
        for (iLine = 0; iLine < iLineCount; iLine++)
        {
            int iNum = 0;

            int id = 0;
            int modelId = 0;
            float modelScale = 0;
            float modelViewScale = 0;
            float modelTaskY = 0;

            if (!csvFile.TextGetInt(out id, IcCSVFile.NEXTWORD))
                return false;

            if (!csvFile.TextGetInt(out modelId, IcCSVFile.NEXTWORD))
                return false;

            if (!csvFile.TextGetFloat(out modelScale, IcCSVFile.NEXTWORD))
                return false;
            if (modelScale < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow modelScale < 0.01, id = {0}", id));
                return false;
            }

            if (!csvFile.TextGetFloat(out modelViewScale, IcCSVFile.NEXTWORD))
                return false;
            if (modelViewScale < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow modelViewScale < 0.01, id = {0}", id));
                return false;
            }

            if (!csvFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                return false;
            // Any non-zero value counts as true; the same holds for the other flags below.
            bool bShowHP = iNum != 0 ? true : false;

            if (!csvFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                return false;
            bool bShowTitle = iNum != 0 ? true : false;

            if (!csvFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                return false;
            bool bShowShadow = iNum != 0 ? true : false;


            float animationSpeedRate = 1;
            float runTurnTime = 0.2f;
            float attackTurnTime = 0.1f;

            if (!csvFile.TextGetFloat(out animationSpeedRate, IcCSVFile.NEXTWORD))
                return false;

            if (animationSpeedRate < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow animationSpeedRate < 0.01, id = {0}", id));
                return false;
            }

            if (!csvFile.TextGetFloat(out runTurnTime, IcCSVFile.NEXTWORD))
                return false;

            if (!csvFile.TextGetFloat(out attackTurnTime, IcCSVFile.NEXTWORD))
                return false;

            if (!csvFile.TextGetFloat(out modelTaskY, IcCSVFile.NEXTWORD))
                return false;

            if (!csvFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                return false;
            bool bHasEquip = iNum != 0 ? true : false;

            // The table always has one slot per equipment type up to Horse. It stays all zero when
            // the row has no equipment, and InitRole still copies it into the role.
            int[] showEquipTable = new int[(int)(ERoleEquipType.Horse + 1)];
            if (bHasEquip)
            {
                for (int i = 0; i < (int)(ERoleEquipType.Horse + 1); ++i)
                {
                    if (!csvFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                        return false;
                    showEquipTable[i] = iNum;
                }
            }

            if (GetRoleShow(id) != null)
            {
                IcLog.LogWarning(string.Format("RoleShow duplicate, id = {0}", id));
                return false;
            }

            IcRoleModel tmpModel = GetRoleModel(modelId);
            if (tmpModel == null)
            {
                IcLog.LogWarning(string.Format("RoleModel id = {0} not found.", modelId));
                return false;
            }

            IcRoleShowData tmp = new IcRoleShowData();

            tmp.id = id;
            tmp.model = tmpModel;
            tmp.modelScale = modelScale;
            tmp.modelViewScale = modelViewScale;
            tmp.bShowHP = bShowHP;
            tmp.bShowTitle = bShowTitle;
            tmp.bShowShadow = bShowShadow;
            tmp.showEquipTable = showEquipTable;

            tmp.animationSpeedRate = animationSpeedRate;
            tmp.runTurnTime = runTurnTime;
            tmp.attackTurnTime = attackTurnTime;
            tmp.modelTaskY = modelTaskY;
            tmp.bHasEquip = bHasEquip;

            m_oRoleShow.Add(id, tmp);

            //读取下一行
            csvFile.NextLine();
        }

        return (iLine == iLineCount);
    }

    /// <summary>
    /// Replaces m_npcPosInfoData with a new object before reading, so a failed load leaves a
    /// partial table instead of the previous one. Each row gives an id, then a map id, X and Z for
    /// each camp up to ECC_MapCampCount, then icon, name and position.
    /// </summary>
    public bool InitAllTaskNpc()
    {
        string csvFileName = "otherdata/attrres/task/tasknpc";

        // 获取CSV文件
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        int iLine = 0;
        m_npcPosInfoData = new NpcPosInfoData();

        iLine = 0;
        for (; iLine < iLineCount; ++iLine)
        {
            NPCPOSINFO tmpInfo = new NPCPOSINFO();
            int tmpNum = 0;

            if (!csvFile.TextGetInt(out tmpNum, IcCSVFile.NEXTWORD))
                return false;
            tmpInfo.m_iId = tmpNum;

            for (int i = 0; i < (int)ECharacterCamp.ECC_MapCampCount; ++i)
            {
                if (!csvFile.TextGetInt(out tmpNum, IcCSVFile.NEXTWORD))
                    return false;
                tmpInfo.m_iMapId[i] = tmpNum;

                if (!csvFile.TextGetInt(out tmpNum, IcCSVFile.NEXTWORD))
                    return false;
                tmpInfo.m_iX[i] = tmpNum;

                if (!csvFile.TextGetInt(out tmpNum, IcCSVFile.NEXTWORD))
                    return false;
                tmpInfo.m_iZ[i] = tmpNum;
            }
            if (!csvFile.TextGetInt(out tmpNum, IcCSVFile.NEXTWORD))
                return false;
            tmpInfo.m_iIcon = tmpNum;

            if (!csvFile.TextGetString(out tmpInfo.m_strName, IcCSVFile.NEXTWORD))
                return false;

            if (!csvFile.TextGetInt(out tmpInfo.m_iPos, IcCSVFile.NEXTWORD))
                return false;

            m_npcPosInfoData.Add(tmpInfo, true);
            //读取下一行
            csvFile.NextLine();
        }

        return (iLine == iLineCount);
    }

    public NpcPosInfoData GetTaskNpcPos()
    {
        return m_npcPosInfoData;
    }


    /// <summary>
    /// Type ids below 1 return null without a lookup; unknown ids also return null.
    /// </summary>
    public IcRuntimeAnimatorControllerInfo GetRideAnimatorControllerInfo(int rideShowTypeId)
    {
        if (rideShowTypeId < 1)
        {
            return null;
        }
        IcRuntimeAnimatorControllerInfo info = null;
        if (m_animatorController.TryGetValue(rideShowTypeId, out info))
        {
            return info;
        }

        return null;
    }

    public void SendChangeFightServant(int iDataId)
    {
    }

    /// <summary>
    /// Creates the role through CreateRole, so an id below 1 gets a fresh one. It stores the data
    /// id and hands the role to the main role as a servant. It does not call AddRole, and it
    /// returns null when the type has no template.
    /// </summary>
    public IcRole CreateServant(int iRoleType, long iRoleId, int iDataId)
    {
        IcRole roleServant = CreateRole(iRoleType, iRoleId);
        if (roleServant != null)
        {
            roleServant.m_iDataId = iDataId;
            //add servant
            CGameWorld.MainRole().AddServant(roleServant);
        }
        return roleServant;
    }

    /// <summary>
    /// The template is found through the game world's role manager. Its appearance is copied onto
    /// the role, then DestroyRole and CreateRole are called on the same object in that order. An
    /// unknown type only logs a warning.
    /// </summary>
    public void ChangeRoleAppearance(IcRole role, int roleTypeId)
    {
        if (role == null)
        {
            return;
        }

        IcRoleInfo tmp = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
        if (tmp != null)
        {
            role.CopyRoleAppearance(tmp);
            role.DestroyRole(false, true);
            role.CreateRole();
        }
        else
        {
            IcLog.LogWarning(string.Format("role Type {0} not found.", roleTypeId));
        }
    }

    //升级消息
    public void ReadRoleUp(CG_CmdPacket pPacket)
    {
        // The first signed byte selects the layout: 81 is followed by the level for the main role;
        // 35 by an int data id and the level for a servant; 82 by an int role id and the level for
        // another scene role. Any other value reads nothing more, finds no role and does nothing.
        sbyte upType = pPacket.ReadSByte();
        IcRole role = null;
        bool bLevelUp = false;
        bool bShowEffect = false;
        bool bShowTips = false;
        // The level travels as a signed byte, so it can only carry values up to 127.
        int iLevel = 1;

        if (upType == 81)
        {
            //主角升级
            iLevel = pPacket.ReadSByte();
            role = CGameWorld.MainRole();
            bLevelUp = true;
            bShowEffect = true;
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
            {
                IcCommonUIManager.Instance.CityHandUIManage.BneedShowPromt = true;
            }
            CGameWorld.GetSDKManager().SubmitDate("levelUp");
        }
        else if (upType == 35)
        {
            //随从升级
            int iDataId = pPacket.ReadInt();
            iLevel = pPacket.ReadSByte();
            role = CGameWorld.MainRole().GetServantByDataId(iDataId);
            bLevelUp = true;
            bShowTips = true;
        }
        else if (upType == 82)
        {
            //其他角色升级
            int iRoleId = pPacket.ReadInt();
            iLevel = pPacket.ReadSByte();
            role = GetRole(iRoleId);
            bShowEffect = true;
        }

        if (role != null)
        {
            if (bLevelUp)
            {
                role.LevelUp(iLevel);
            }

            if (bShowEffect)
            {
                // The effect plays at the role's current position; when AddEffectPosition returns
                // null, the text effect and the level-up flag are still set.
                IcEffectBase effect = CGameWorld.GetEffectManager().AddEffectPosition(3001, role.GetPosition());
                if (effect != null)
                {
                    effect.CreateEffect();
                    effect.PlayEffect();
                }

                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(2);
                }
                CGameWorld.GetUIDataManager().BLvlUp = true;
            }

            // Only the servant case pushes the name-and-level-up tip.
            if (bShowTips)
            {
                IcLog.PushMessage(string.Format("{0} {1}", role.GetName(), Language.Get("Tips_LvUP")));
            }
        }
    }

    /// <summary>
    /// Registry of created roles that DestroyErrorRoles checks; RegisterCreatedRole and
    /// UnregisterCreatedRole keep it free of duplicates.
    /// </summary>
    public List<IcRole> m_createdRole = new List<IcRole>(); 

    #endregion

    #region RoleQuality

    private stQualityLvlInfo[] m_oRoleQuality = new stQualityLvlInfo[80];

    private bool LoadRoleQuality()
    {
        return true;
    }

    /// <summary>
    /// Valid qualities are 0 to 79; anything else returns null, and so does a slot with no data.
    /// </summary>
    public stQualityLvlInfo GetQualityLvl(int iQuality)
    {
        if (iQuality < 0 || iQuality >= 80)
        {
            return null;
        }

        return m_oRoleQuality[iQuality];
    }
    #endregion

    #region  读取战力表

    /// <summary>
    /// Fifty-three slots: indices 0 to 51 come from the table and index 52 is set to 0 after
    /// loading.
    /// </summary>
    public static int[] g_oZhanLiFen = new int[53];
    /// <summary>
    /// Needs a header count of at least 52 and reads exactly 52 rows. Each row's first number must
    /// equal its row index starting from 0, and its second number is the stored value.
    /// </summary>
    private bool LoadZhanLi()
    {
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/zhanli", false);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        //通过行数判断读取后的索引是否比实际总表多
        if (iLineCount < 52)
        {
            return false;
        }

        int iLine = 0;
        int temp = 0;

        iLine = 0;
        for (; iLine < 52; iLine++)
        {
            if (!csvFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (iLine != temp)
            {
                return false;
            }

            if (!csvFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            //读取战力表
            g_oZhanLiFen[iLine] = temp;
            //读取下一行
            csvFile.NextLine();
        }
        g_oZhanLiFen[52] = 0;
        return (iLine == 52);
    }
    #endregion

    /// <summary>
    /// Each row gives a last name and then a first name. Entries are appended without clearing, so
    /// loading twice doubles the list.
    /// </summary>
    private bool InitPlayerName()
    {
        string csvFileName = "otherdata/attrres/role/playerName";
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvFileName, false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        string strWord = string.Empty;
        IcPlayerName data = null;
        for (int i = 0; i < iLineCount; ++i)
        {
            data = new IcPlayerName();

            if (!csvFile.TextGetString(out strWord, IcCSVFile.NEXTWORD))
                return false;
            data.lastname = strWord;

            if (!csvFile.TextGetString(out strWord, IcCSVFile.NEXTWORD))
                return false;
            data.firstname = strWord;

            m_oAllPlayerName.Add(data);

            //读取下一行
            csvFile.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Only runs when driven as a Unity coroutine. For each entry, both names must pass
    /// CheckForbidName and CheckNameOk, and each failure is logged with the bad string.
    /// WaitForSeconds(0.01f) between entries spreads the work out, so 1000 entries take at least 10
    /// seconds. The completion message is logged at the end in every case.
    /// </summary>
    private IEnumerator CheckAllRandName()
    {
        int iErrorCount = 0;

        string strName = string.Empty;
        for (int i = 0; i < m_oAllPlayerName.Count; ++i)
        {
            strName = m_oAllPlayerName[i].firstname;
            if (!CForbidName.CheckForbidName(strName) || !CForbidName.CheckNameOk(strName))
            {
                IcLog.LogError(string.Format("姓名表的违法字符：{0}",strName));
                iErrorCount++;
            }

            strName = m_oAllPlayerName[i].lastname;
            if (!CForbidName.CheckForbidName(strName) || !CForbidName.CheckNameOk(strName))
            {
                IcLog.LogError(string.Format("姓名表的违法字符：{0}", strName));
                iErrorCount++;
            }

            yield return new WaitForSeconds(0.01f);
        }
        IcLog.LogError("非法字符串验证完成！");
        yield return null;
    }


    public List<IcPlayerName> m_oAllPlayerName = new List<IcPlayerName>();

    #region 等级与界面的对应表

    public List<IcGradeGuild> m_oAllGradeGuild = new List<IcGradeGuild>();


    private bool InitAllGradeGuild()
    {
        return true;
    }

    /// <summary>
    /// Returns the panel id of the first entry with that level, or -1 when none has it.
    /// </summary>
    public int GetGuildPanelName(int lvl)
    {
        for (int i = 0; i < m_oAllGradeGuild.Count; ++i)
        {
            if (m_oAllGradeGuild[i].iLvl == lvl)
            {
                return m_oAllGradeGuild[i].iPanel;
            }
        }
        return -1;
    }

    public IcGradeGuild GetGuildByLvl(int lvl)
    {
        for (int i = 0; i < m_oAllGradeGuild.Count; ++i)
        {
            if (m_oAllGradeGuild[i].iLvl == lvl)
            {
                var guild = m_oAllGradeGuild[i];
                return guild;
            }
        }
        return null;
    }

    public IcGradeGuild GetGuildByPanel(EMaterialDefault panelType)
    {
        int typeId = (int)panelType;
        for (int i = 0; i < m_oAllGradeGuild.Count; ++i)
        {
            if (m_oAllGradeGuild[i].iPanel == typeId)
            {
                var guild = m_oAllGradeGuild[i];
                return guild;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns 0 when no entry names the panel.
    /// </summary>
    public int GetLevelLimitByPanel(EMaterialDefault panelType)
    {
        var guide = GetGuildByPanel(panelType);
        return guide == null ? 0 : guide.iLvl;
    }

    /// <summary>
    /// Only the first iCount entries of iContents are checked against the step type.
    /// </summary>
    public bool IsContainGradeStep(int iLvl, Grade_Type type)
    {
        IcGradeGuild guild = GetGuildByLvl(iLvl);
        if (guild == null)
        {
            return false;
        }
        int typeId = (int)type;

        for (int i = 0; i < guild.iCount; ++i)
        {
            if (typeId == guild.iContents[i])
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region  按钮指引表

    public List<IcButtonGuide> m_oAllButtonGuide = new List<IcButtonGuide>();

    /// <summary>
    /// Rows give level, guide id and button index. Entries are appended without clearing, and their
    /// show flag is left to SetInitButtonGuide and SetCurrentLvlButtonGuide.
    /// </summary>
    private bool InitAllButtonGuide()
    {
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/button_guide", false);
        if (csvFile == null)
        {
            return false;
        }

        // 将CSV文件定位在"yinku"关键字处
        if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // 接着读取关键字"yinku"之后的行数
        int iLineCount = 0;
        if (!csvFile.TextGetInt(out iLineCount, IcCSVFile.NEXTLINE))
            return false;

        int iTemp = 0;
        IcButtonGuide data = null;
        for (int iLine = 0; iLine < iLineCount; iLine++)
        {
            data = new IcButtonGuide();
            //level
            if (!csvFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            data.m_iLvl = iTemp;

            if (!csvFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            data.m_iGuideId = iTemp;

            if (!csvFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            data.m_iButtonIndex = iTemp;

            m_oAllButtonGuide.Add(data);
            //读取下一行
            csvFile.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Levels outside 1 to 80 return null; otherwise the first guide at that level, or null.
    /// </summary>
    public IcButtonGuide GetButtonGuideBaseLvl(int iLvl) 
    {
        IcButtonGuide tmp = null;
        if (iLvl < 1 || iLvl > 80) 
        {
            return null;
        }
        for (int i = 0; i < m_oAllButtonGuide.Count; ++i) 
        {
            if (m_oAllButtonGuide[i].m_iLvl == iLvl) 
            {
                tmp = m_oAllButtonGuide[i];
                break;
            }
        }
        return tmp;
    }

    public IcButtonGuide GetButtonGuideBaseGuideId(int iGuideId) 
    {
        IcButtonGuide tmp = null;
        for (int i = 0; i < m_oAllButtonGuide.Count; ++i) 
        {
            if (m_oAllButtonGuide[i].m_iGuideId == iGuideId) 
            {
                tmp = m_oAllButtonGuide[i];
                break;
            }
        }
        return tmp;
    }

    /// <summary>
    /// Returns 0 when no guide has that id.
    /// </summary>
    public int GetButtonLvlBaseGuideId(int iGuideId) 
    {
        int ilvl = 0;
        for (int i = 0; i < m_oAllButtonGuide.Count; ++i) 
        {
            if (m_oAllButtonGuide[i].m_iGuideId == iGuideId) 
            {
                ilvl = m_oAllButtonGuide[i].m_iLvl;
                break;
            }
        }
        return ilvl;
    }

    /// <summary>
    /// Unknown guide ids count as hidden.
    /// </summary>
    public bool IsButtonGuideShow(int iGuideId) 
    {
        IcButtonGuide tmp = GetButtonGuideBaseGuideId(iGuideId);
        if (tmp == null) 
        {
            return false;
        }
        return tmp.m_iShow;
    }

    /// <summary>
    /// Resets every guide: those at or below the level are shown and the rest hidden. With level
    /// 10, a level 10 guide shows and a level 11 guide does not.
    /// </summary>
    public void SetInitButtonGuide(int iLvl) 
    {
        for (int i = 0; i < m_oAllButtonGuide.Count; ++i) 
        {
            bool show = m_oAllButtonGuide[i].m_iLvl <= iLvl ? true : false;
            m_oAllButtonGuide[i].m_iShow = show;
        }
    }

    /// <summary>
    /// Only switches on guides at exactly this level and never hides any.
    /// </summary>
    public void SetCurrentLvlButtonGuide(int iLvl) 
    {
        for (int i = 0; i < m_oAllButtonGuide.Count; ++i) 
        {
            if (m_oAllButtonGuide[i].m_iLvl == iLvl) 
            {
                m_oAllButtonGuide[i].m_iShow = true;
            }
        }
    }

    /// <summary>
    /// Finds the guide at the given level, decides its axis, and walks down through lower guide ids
    /// to the nearest one that exists. Horizontal guides search down to id 1, vertical ones down to
    /// id 11. Id 13 tries 12, then 11, and returns null if neither exists. A guide that fits
    /// neither axis returns null with isHorzontical false. The shown flag is not checked.
    /// </summary>
    public IcButtonGuide GetMaxGuideIdButtonBaseLvl(int ilvl, out bool isHorzontical) 
    {
        isHorzontical = false;
        IcButtonGuide tmp = GetButtonGuideBaseLvl(ilvl);
        if (tmp == null) 
        {
            return null;
        }
       int iIndex = GetAxisBaseButtonGuide(tmp);
       if (iIndex < 0 || iIndex > 1) 
       {
           return null;
       }
       isHorzontical = iIndex == HORIZONTAL_INDEX ? true : false;

        IcButtonGuide result = null;
        if (iIndex == HORIZONTAL_INDEX) 
        {
            for (int i = (tmp.m_iGuideId - 1); i >= 1;--i) 
            {
                result = GetButtonGuideBaseGuideId(i);
                if (result != null) 
                {
                    break;
                }
            }
        }
        else 
        {
            for (int i = (tmp.m_iGuideId - 1); i >= 11; --i) 
            {
                result = GetButtonGuideBaseGuideId(i);
                if (result != null) 
                {
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Guide ids below 6 are horizontal, ids 11 to 14 vertical, and every other id gives -1. For
    /// example, 5 gives 0, 8 gives -1, 11 gives 1 and 15 gives -1.
    /// </summary>
    private int GetAxisBaseButtonGuide(IcButtonGuide pGuide) 
    {
        int iType = -1;
        if (pGuide == null) 
        {
            iType = -1;
        }
        if (pGuide.m_iGuideId < MAX_HORIZONTAL_NUM) 
        {
            iType = HORIZONTAL_INDEX;
        }
        else if (pGuide.m_iGuideId < MAX_VERTICAL_NUM && pGuide.m_iGuideId >= 11)
        {
            iType = VERTICAL_INDEX;
        }
        return iType;
    }

    private List<IcButtonGuide> m_horizontalButtonGuides = new List<IcButtonGuide>();
    /// <summary>
    /// Rebuilt on every read into the same list instance, so a reference kept from an earlier read
    /// changes on the next one. Only shown guides are included, in load order. VerticalButtonGuides
    /// below works the same way.
    /// </summary>
    public List<IcButtonGuide> HorizontalButtonGuides
    {
        get
        {
            m_horizontalButtonGuides.Clear();
            for (int i = 0; i < m_oAllButtonGuide.Count; ++i)
            {
                if (m_oAllButtonGuide[i].m_iShow && GetAxisBaseButtonGuide(m_oAllButtonGuide[i]) == HORIZONTAL_INDEX)
                {
                    m_horizontalButtonGuides.Add(m_oAllButtonGuide[i]);
                }
            }
            return m_horizontalButtonGuides;
        }
    }

    private List<IcButtonGuide> m_verticalButtonGuides = new List<IcButtonGuide>();
    public List<IcButtonGuide> VerticalButtonGuides
    {
        get
        {
            m_verticalButtonGuides.Clear();
            for (int i = 0; i < m_oAllButtonGuide.Count; ++i)
            {
                if (m_oAllButtonGuide[i].m_iShow && GetAxisBaseButtonGuide(m_oAllButtonGuide[i]) == VERTICAL_INDEX)
                {
                    m_verticalButtonGuides.Add(m_oAllButtonGuide[i]);
                }
            }
            return m_verticalButtonGuides;
        }
    }
    #endregion
#region 红包
    public List<stHongBaoInfo> m_hongbaoGetInfoList = new List<stHongBaoInfo>();

    public string m_HongbaoSendStr = string.Empty;

    public int m_StHongbaoType = -1;

    public int GetCount()
    {
        return m_hongbaoGetInfoList.Count;
    }

    /// <summary>
    /// The List indexer throws ArgumentOutOfRangeException for an index outside 0 to GetCount() -
    /// 1.
    /// </summary>
    public stHongBaoInfo FindHongbaoInfo(int index)
    {
        return m_hongbaoGetInfoList[index];
    }

    /// <summary>
    /// Sorts by m_iNum, largest first; List.Sort is not stable, so entries with equal counts may
    /// change order.
    /// </summary>
    public void SortList()
    {
        m_hongbaoGetInfoList.Sort(CompareNum);
    }

    /// <summary>
    /// A negative result puts x first, so 5 against 3 returns -1 and 5 comes ahead.
    /// </summary>
    int CompareNum(stHongBaoInfo x, stHongBaoInfo y)
    {
        int iX = x.m_iNum;
        int iY = y.m_iNum;
        if (iX > iY)
        {
            return -1;
        }
        else if (iX < iY)
        {
            return 1;
        }
        return 0;
    }

#endregion

	#region Hero level and quality
	/// <summary>
	/// Item cost indexed by star level 0 to 6, doubling from 100 after the free first step; star 3
	/// costs 400.
	/// </summary>
	private int[] g_iNeedStarItemNum = new int[] { 0, 100, 200, 400, 800, 1600, 3200 };

	/// <summary>
	/// Reads the role's star attribute. Stars from 0 up to, but not including, ECROSS_7 index the
	/// cost table, and any other value costs 0.
	/// </summary>
	public int GetNeedDebrisNumByStar(CBaseCreature cRole)
	{
		int star = cRole.GetAttr((int)ERoleAttr.ERA_STAR);
		if (star >= 0 && star < (int)ECross.ECROSS_7)
		{
			return g_iNeedStarItemNum[star];
		}
		return 0;
	}

	/// <summary>
	/// Counts items with this id in the main role's backpack, or returns 0 when there is no
	/// backpack.
	/// </summary>
	public int HaveNumByStar(int iid)
	{
		CIsContainer pTmpContainer = CGameWorld.MainRole().GetBackPack();
		if (pTmpContainer == null)
		{
			return 0;
		}

		int count = pTmpContainer.Count(iid);
		return count;
	}

	/// <summary>
	/// The main role spends EMT_Soulpow with data id 0 and stops at ECROSS_6. Other roles spend
	/// EMT_MONSTERSOUL with their own data id and stop at ECROSS_7. At the cap, a max-level tip is
	/// shown.
	/// </summary>
	public void SendHeroLvlStar(CBaseCreature cRole)
	{
		if (cRole == null)
		{
			return;
		}

		int iItemId = 0;
		int datId = 0;
		int iAttr = cRole.GetAttr((int)ERoleAttr.ERA_STAR);
		if (cRole == CGameWorld.MainRole())
		{
			iItemId = (int)EMaterialDefault.EMT_Soulpow;
			datId = 0;
			if (iAttr >= (int)ECross.ECROSS_6)
			{
				IcMessageQueue.PushMessage(Language.Get("TipsIsMaxLevel"));
				return;
			}
		}
		else
		{
			iItemId = (int)EMaterialDefault.EMT_MONSTERSOUL;
			datId = cRole.m_iDataId;
			if (iAttr >= (int)ECross.ECROSS_7)
			{
				IcMessageQueue.PushMessage(Language.Get("TipsIsMaxLevel"));
				return;
			}
		}
		//检查有没有需要的碎片
		if (HaveNumByStar(iItemId) < GetNeedDebrisNumByStar(cRole))
		{
			if (IcCommonUIManager.Instance != null)
			{
				int buyNum = GetNeedDebrisNumByStar(cRole) - HaveNumByStar(iItemId);
				buyNum = buyNum < 0 ? 0 : buyNum;
				IcCommonUIManager.Instance.BuyQuick(iItemId, buyNum);
			}
			return;
		}
		//发送信息 
		CNet pTmpNet = CGameWorld.GetApp().MapNet;
		if (pTmpNet != null)
		{
			CG_CmdPacket packet = pTmpNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort(CmdDefine.c2r_pet_command);
				packet.WriteByte(CmdDefine.SERVANT_ADD_STAR);	//提升星级

				packet.WriteInt(datId);
				pTmpNet.Send(packet);

				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUpStar, null);
			}
		}
	}

	/// <summary>
	/// The checks run in order: quality table entry, TongBan use, backpack, item count, maximum
	/// quality. A role already at maximum quality but short of items therefore gets the buy prompt,
	/// not the maximum-quality tip.
	/// </summary>
	public void SendHeroLvlQuality(IcRole cRole)
	{
		if (cRole == null)
		{
			return;
		}

		int iQuality = cRole.GetAttr((int)ERoleAttr.ERA_QUALITY);
		stQualityLvlInfo tmpQptLvl = CGameWorld.GetRoleManager().GetQualityLvl(iQuality);
		if (tmpQptLvl == null)
		{
			return;
		}

		//是否可以使用绑银
		int type = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_TongBanType); 
		if (!CGameWorld.MainRole().TryUseTongBan(type))
		{
			return;
		}

		CIsContainer pTmpContainer = CGameWorld.MainRole().GetBackPack();
		if (pTmpContainer == null)
		{
			return;
		}

		int count = pTmpContainer.Count(tmpQptLvl.m_iItemId);
		if (count < 0)
		{
			return;
		}

		int iUpQptCount = tmpQptLvl.m_iItemNum;
		if (iUpQptCount > count)
		{
			if (IcCommonUIManager.Instance != null)
			{
				// The quick-buy request asks for the full amount the step needs, not just the
				// missing part.
				IcCommonUIManager.Instance.BuyQuick((int)EMaterialDefault.EMT_FUWENSHI, iUpQptCount);
			}
			return;
		}

		if (iQuality >= cRole.GetAttr((int)ERoleAttr.ERA_MAX_QUALITY))
		{
			IcMessageQueue.PushMessage(Language.Get("TheAdvancedFanksCannotExceedMercenaries"));
			return;
		}

		CNet pTmpNet = CGameWorld.GetApp().MapNet;
		if (pTmpNet != null)
		{
			CG_CmdPacket packet = pTmpNet.BeginWrite();
			if (packet != null)
			{
				// Sends the pet command with the add-quality sub-command and the role's data id,
				// then starts the hero wait.
				packet.WriteShort(CmdDefine.c2r_pet_command);
				packet.WriteByte(CmdDefine.SERVANT_ADD_QUALITY);	//提升品阶

				packet.WriteInt(cRole.m_iDataId);
				pTmpNet.Send(packet);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero, null);
			}
		}
	}
	#endregion

    #region destroy error roles
    /// <summary>
    /// Ignores null and roles already registered, so each role appears at most once.
    /// </summary>
    public void RegisterCreatedRole(IcRole role)
    {
        if (role == null)
        {
            return;
        }

        if (!m_createdRole.Contains(role))
        {
            m_createdRole.Add(role);
        }
    }

    public void UnregisterCreatedRole(IcRole role)
    {
        if (role == null)
        {
            return;
        }

        m_createdRole.Remove(role);
    }

    /// <summary>
    /// Scans from the end so RemoveAt is safe. A role is destroyed when its init status is neither
    /// wait nor created, it is not the main role, and it is not waiting to move to a new map. It is
    /// taken off the registry, marked deleted, destroyed and then logged. Null entries are just
    /// dropped.
    /// </summary>
    public void DestroyErrorRoles()
    {
        for (int i = m_createdRole.Count - 1; i >= 0; --i)
        {
            IcRole role = m_createdRole[i];
            if (role != null)
            {
                if (role.m_roleInitType != (int)eRoleInitStatus.eWait
                    && role.m_roleInitType != (int)eRoleInitStatus.eCreated
                    && role != CGameWorld.MainRole() 
                    && !CGameWorld.MainRole().IsInTransferToNewMapList(role))
                {
                    m_createdRole.RemoveAt(i);
                    role.Delete();
                    role.DestroyRole(false, false);

                    IcLog.LogError(string.Format("DestroyErrorRoles : {0}", role.GetLogName()));
                }
            }
            else
            {
                m_createdRole.RemoveAt(i);
            }
        }
    }
    #endregion
}
