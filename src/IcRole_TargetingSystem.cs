/*
 * Chooses roles from the scene role list for the owning role to attack, heal or hit with
 * double-edged skills, and also runs a path-based nearest-enemy search. Each synchronous finder
 * walks CGameWorld's scene roles and filters them by the owner's rules (CanAttackBy, CanCureBy,
 * sight FOV, role type). It keeps the candidate with the lowest score or HP rate, and since
 * comparisons are strict, a tie keeps the earlier candidate. The asynchronous search stores the
 * caller's callback in m_targetFoundCB and collects attackable non-collection roles into the
 * reused m_dijTargetsRoles. When there are several candidates it hands them to the owner's
 * SearchNearestRole, which reports back through OnDijPathComplete.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcRole_TargetingSystem
{
	/// <summary>
	/// Full sight cone in degrees; the scorers use half of it (60) as the largest angle off the
	/// owner's forward direction.
	/// </summary>
	public const float SIGHT_ANGLE= 120f;

	public enum eNearestEnemyCriterion
	{
		distance_only,
		angle_distance,
		teleport_kill
	}

	/// <summary>
	/// Receives the role found by the asynchronous search, or null when no attackable role exists.
	/// </summary>
	public delegate void OnTargetFound( IcRole role );
    public enum eFindCriterion
    {
        hpRate,
    }

	/// <summary>
	/// The role doing the searching; every eligibility and range check is asked from its point of
	/// view.
	/// </summary>
	IcRole m_owner;

	/// <summary>
	/// Unfiltered scene list captured at the start of an asynchronous search; CalcPathTarget reads
	/// it later.
	/// </summary>
	List<IcRole> m_sensedRoles = null;
	/// <summary>
	/// Candidate list reused by every StartSearch call and cleared first, so its contents belong to
	/// the latest search only.
	/// </summary>
	List<IcRole> m_dijTargetsRoles = new List<IcRole>( 8 );

	/// <summary>
	/// Set by GetAttackTargetAsync and read when the search completes, so a newer request replaces
	/// the callback a pending search will call.
	/// </summary>
	OnTargetFound m_targetFoundCB;

	//-----------------------------------------------------
	public IcRole_TargetingSystem( IcRole owner )
	{
		m_owner = owner;
	}
    /// <summary>
    /// Only roles whose type id equals iTypeId, that the owner can attack and that lie inside its
    /// sight FOV are considered. angle_distance blends flattened squared distance, scaled over 0 to
    /// sight range squared, with the angle off forward, scaled over 0 to 60 degrees, weighted 0.8
    /// to 0.2. distance_only uses the full 3D squared distance. teleport_kill matches neither
    /// branch, so it returns null.
    /// </summary>
    public IcRole GetTarget(int iTypeId, eNearestEnemyCriterion criterion = eNearestEnemyCriterion.angle_distance)
    {
        float minVal = float.MaxValue;
        IcRole target = null;
        
        List<IcRole> roleList = CGameWorld.GetRoleManager().GetSceneRole();

        if (roleList != null && roleList.Count > 0)
        {
            for (int i = 0; i < roleList.Count; ++i)
            {
                IcRole otherRole = roleList[i];
                if (otherRole == null)
                    continue;

                if (otherRole.GetTypeId() != iTypeId)
                    continue;

                if (!otherRole.CanAttackBy(m_owner))
                {
                    continue;
                }
             
                if (criterion == eNearestEnemyCriterion.angle_distance)
                {
                    if (!m_owner.IsInsideSightFOVRange(otherRole.GetPosition(), otherRole.GetBRadius()))
                        continue;

                    Vector3 vDist = (otherRole.GetPosition() - m_owner.GetPosition());
                    vDist.y = 0;
                    float temp = vDist.sqrMagnitude;

                    var maxVal = m_owner.GetAttr((int)ERoleAttr.ERA_SIGHT_RANGE);
                    maxVal *= maxVal;
                    temp = temp.ConvertAndClamp01(0, maxVal);

                    float angle = Vector3.Angle(m_owner.GetForward(), vDist);
                    var maxAngle = SIGHT_ANGLE / 2;
                    angle = angle.ConvertAndClamp01(0, maxAngle);

                    temp = temp * 0.8f + angle * 0.2f;

                    if (temp < minVal)
                    {
                        minVal = temp;
                        target = otherRole;
                    }
                }
                else if (criterion == eNearestEnemyCriterion.distance_only)
                {
                    if (!m_owner.IsInsideSightFOVRange(otherRole.GetPosition(), otherRole.GetBRadius()))
                        continue;

                    float temp = (m_owner.GetPosition() - otherRole.GetPosition()).sqrMagnitude;
                    if (temp < minVal)
                    {
                        minVal = temp;
                        target = otherRole;
                    }
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Prefers players and servants (bPlayerFirst) and scores by angle and distance.
    /// </summary>
    public IcRole GetAttackTarget()
    {
        return FindNearestEnemy(eNearestEnemyCriterion.angle_distance, true);
    }
    /// <summary>
    /// Returns the lowest-HP-rate role this owner may cure, possibly the owner itself.
    /// </summary>
    public IcRole GetCureTarget( CBaseSkill pSkill = null)
    {
        IcRole cTarget = FindCureTarget(eFindCriterion.hpRate,pSkill);
        
        return cTarget;
    }

    /// <summary>
    /// The threshold starts at 10, so only candidates scoring below 10 can win. Unlike GetTarget,
    /// there is no FOV check here, and clones get a 100-point bonus, far more than the 1-point
    /// player bonus. In distance_only without bPlayerFirst the score is the raw squared XZ
    /// distance, so only roles closer than about 3.16 units qualify.
    /// </summary>
    IcRole FindNearestEnemy(eNearestEnemyCriterion criterion, bool bPlayerFirst)
    {
        float minVal = 10;
        IcRole target = null;

        List<IcRole> roleList = CGameWorld.GetRoleManager().GetSceneRole();

        if (roleList != null && roleList.Count > 0)
        {
            for (int i = 0; i < roleList.Count; ++i)
            {
                IcRole otherRole = roleList[i];
                if (otherRole == null)
                    continue;

                if (otherRole == m_owner)
                    continue;


                if (otherRole.GetPlayerType() == ERoleType.EROLE_COLLECTION)
                    continue;

                // 無視不在可以攻撃到的對象
                if (!otherRole.CanAttackBy(m_owner))
                    continue;

                //高级AI、如果GiveItemGet(11) == true，优先寻找怪物，
                if (m_owner.IsControlledByAI() == true)
                {
                    if (m_owner.m_bAutoFightGaoJi)
                    {
                        if (IcSystemConfig.GiveItemGet(11))
                        {
                            if (otherRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
                                continue;
                        }
                    }
                }

                // An owner that cannot move may only pick roles already inside its attack range.
                if (m_owner.GetMoveModel() == EMoveModel.EMoveModel_Unable)
                {
                    if (!m_owner.IsInAttackRange(otherRole))
                        continue;
                }

                if (criterion == eNearestEnemyCriterion.angle_distance)
                {
                    Vector3 vDist = (otherRole.GetPosition() - m_owner.GetPosition());
                    vDist.y = 0;
                    float temp = vDist.sqrMagnitude;

                    var maxVal = m_owner.GetAttr((int)ERoleAttr.ERA_SIGHT_RANGE);
                    maxVal *= maxVal;
                    temp = temp.ConvertAndClamp01(0, maxVal);

                    float angle = Vector3.Angle(m_owner.GetForward(), vDist);
                    var maxAngle = SIGHT_ANGLE / 2;
                    angle = angle.ConvertAndClamp01(0, maxAngle);

                    temp = temp * 0.8f + angle * 0.2f;
                    if (bPlayerFirst && otherRole.IsPlayerOrServant())
                    {
                        temp -= 1;
                    }

                    if (otherRole.GetPlayerType() == ERoleType.EROLE_CLONE)
                    {
                        temp -= 100;
                    }

                    if (temp < minVal)
                    {
                        minVal = temp;
                        target = otherRole;
                    }
                }
                else if (criterion == eNearestEnemyCriterion.teleport_kill)
                {
                    float temp = IcMathUtil.SqrMagnitudeXZ(m_owner.GetPosition(), otherRole.GetPosition());
                    if (bPlayerFirst)
                    {
                        var maxVal = m_owner.GetAttr((int)ERoleAttr.ERA_SIGHT_RANGE);
                        maxVal *= maxVal;
                        temp = temp.ConvertAndClamp01(0, maxVal);

                        if (otherRole.IsPlayerOrServant())
                            temp -= 1;
                    }

                    if (temp < minVal)
                    {
                        minVal = temp;
                        target = otherRole;
                    }
                }
                else if (criterion == eNearestEnemyCriterion.distance_only)
                {
                    float temp = IcMathUtil.SqrMagnitudeXZ(m_owner.GetPosition(), otherRole.GetPosition());
                    if (bPlayerFirst)
                    {
                        var maxVal = m_owner.GetAttr((int)ERoleAttr.ERA_SIGHT_RANGE);
                        maxVal *= maxVal;
                        temp = temp.ConvertAndClamp01(0, maxVal);

                        if (otherRole.IsPlayerOrServant())
                            temp -= 1;
                    }

                    if (temp < minVal)
                    {
                        minVal = temp;
                        target = otherRole;
                    }
                }
            }
        }

        return target;
    }
    //查询血量 血量相对较低的（能否治疗，能否救助）
    IcRole FindCureTarget(eFindCriterion criterion, CBaseSkill pSkill = null)
    {
        // Starts at 101 so any HP rate from 0 to 100 qualifies. A cure-add-HP skill lowers this to
        // 86, so a role at 90 is skipped while one at 80 is taken.
        int minHp = 101;
        if (pSkill != null && pSkill.IsCureAddHpSkill())
            minHp = 86;
        
        int nowHp = 1;

        IcRole target = null;
        bool bFindTempFriend = false;


        // The owner is measured first, so another role must be strictly below the owner's rate to
        // replace it. A double-edged skill still lowers the threshold here but never picks the
        // owner.
        nowHp = m_owner.GetHpRate();
        if (nowHp < minHp)
        {
            minHp = nowHp;
            if( pSkill==null || (!pSkill.IsDoubleEdge() && !bFindTempFriend))
                target = m_owner;
        }

        List<IcRole> roleList = CGameWorld.GetRoleManager().GetSceneRole();

        if (roleList != null && roleList.Count > 0)
        {
            for (int i = 0; i < roleList.Count; ++i)
            {
                IcRole otherRole = roleList[i];
                if (otherRole == null)
                    continue;

                if (otherRole == m_owner)
                    continue;

                // A role qualifies when CanCureBy accepts the owner, or CanReviveBy when
                // bFindTempFriend is set.
                bool bFindBaoGu = bFindTempFriend ? otherRole.CanReviveBy(m_owner) : otherRole.CanCureBy(m_owner);
                if( !bFindBaoGu )
                    continue;


                if (criterion == eFindCriterion.hpRate)
                {
                    if (!m_owner.IsInsideSightFOVRange(otherRole.GetPosition(), otherRole.GetBRadius()))
                        continue;

                    // In revive mode the first eligible role in sight is returned without
                    // comparing HP.
                    if (bFindTempFriend)
                        return otherRole;

                    nowHp = otherRole.GetHpRate();
                    if (nowHp < minHp)
                    {
                        minHp = nowHp;
                        target = otherRole;
                    }
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Any non-collection role in sight counts, with no cure or attack check. The threshold is the
    /// lower of 100 and the owner's own rate, but the owner is never returned, so null means nobody
    /// is strictly below both.
    /// </summary>
    public IcRole FindDoubleEdgeTarget( eFindCriterion criterion )
    {
        int minHp = 100;

        int nowHp = 1;

        IcRole target = null;

        
        nowHp = m_owner.GetHpRate();
        if (nowHp < minHp)
        {
            minHp = nowHp;
        }

        List<IcRole> roleList = CGameWorld.GetRoleManager().GetSceneRole();

        if (roleList != null && roleList.Count > 0)
        {
            for (int i = 0; i < roleList.Count; ++i)
            {
                IcRole otherRole = roleList[i];
                if (otherRole == null)
                    continue;

                if (otherRole == m_owner)
                    continue;


                if (otherRole.GetPlayerType() == ERoleType.EROLE_COLLECTION)
                    continue;

                if (criterion == eFindCriterion.hpRate)
                {
                    if (!m_owner.IsInsideSightFOVRange(otherRole.GetPosition(), otherRole.GetBRadius()))
                        continue;

                    nowHp = otherRole.GetHpRate();
                    if (nowHp < minHp)
                    {
                        minHp = nowHp;
                        target = otherRole;
                    }
                }
            }
        }

        return target;
    }
    /// <summary>
    /// Curable roles under 50% form a priority tier (bTempTarget true), and within it the lowest
    /// rate wins. Example: curable A at 40 is taken; non-curable B at 20 is then refused because
    /// bTempTarget is set and minHp is below 50; curable C at 30 replaces A because 40 &gt; 30.
    /// </summary>
    public IcRole FindDoubleEdgeTarget()
    {
        int minHp = 101;
        int nowHp = 1;

        IcRole target = null;
        bool bTempTarget = false;
        List<IcRole> roleList = CGameWorld.GetRoleManager().GetSceneRole();

        if (roleList != null && roleList.Count > 0)
        {
            for (int i = 0; i < roleList.Count; ++i)
            {
                IcRole otherRole = roleList[i];
                if (otherRole == null)
                    continue;
                if (otherRole == m_owner)
                    continue;

                if (otherRole.GetPlayerType() == ERoleType.EROLE_COLLECTION)
                    continue;

                if (!m_owner.IsInsideSightFOVRange(otherRole.GetPosition(), otherRole.GetBRadius()))
                    continue;

                nowHp = otherRole.GetHpRate();
                bool isCure = otherRole.CanCureBy( m_owner );
                if (isCure && nowHp < 50)//优先救活（小于50%）及救助
                {
                    if (target == null || !bTempTarget || target.GetHpRate() > nowHp)
                    {
                        minHp = nowHp;
                        target = otherRole;
                        bTempTarget = true;
                    }
                }
                else if (nowHp < minHp)
                {
                    // A non-curable role only displaces the current pick when that pick is not
                    // from the priority tier or the threshold is still 50 or more.
                    if (isCure || !bTempTarget || minHp >= 50)
                    {
                        minHp = nowHp;
                        target = otherRole;
                        bTempTarget = isCure;
                    }
                }
            }
        }

        return target;
    }

    #region Pathfinding

    //此为异步寻路，该函数会立刻返回，寻路结果以回调函数返回

    // // 傳入的　callback　當中需要檢查是否為null
	public void GetAttackTargetAsync( OnTargetFound callback )
	{
		if (callback == null)
			return;
		
		m_targetFoundCB = callback;
		FindNearestEnemyByPath();
	}
    /// <summary>
    /// 尋找最近的敵人
    /// 1.先製作一個連接全部敵人的網　然後計算角色分別到全部目標的路程
    /// </summary>
	void FindNearestEnemyByPath()
	{
		// All scene roles are captured, and collection roles are excluded from the candidates. If
		// nothing attackable exists, the callback receives null synchronously.
		bool bSearched = false;
		m_sensedRoles = CGameWorld.GetRoleManager().GetSceneRole();
		bSearched = StartSearch(m_sensedRoles, false);

		if (!bSearched)
		    m_targetFoundCB( null );
	}

	/// <summary>
	/// Returns true whenever at least one candidate was found and the callback was or will be
	/// invoked. A single candidate is reported immediately without pathfinding. If
	/// SearchNearestRole refuses to start, the first candidate is reported instead.
	/// </summary>
	bool StartSearch( List<IcRole> roles, bool collectIncluded = true )
	{
		if (roles != null && roles.Count > 0)
		{
			m_dijTargetsRoles.Clear();

			for (int i = 0; i < roles.Count; ++i)
			{
				IcRole otherRole = roles[i];
				if (otherRole == null)
					continue;

				if (!otherRole.CanAttackBy( m_owner ))
					continue;

				if (!collectIncluded && otherRole.GetPlayerType() == ERoleType.EROLE_COLLECTION)
					continue;

				m_dijTargetsRoles.Add(otherRole);
			}

			if (m_dijTargetsRoles.Count == 1)
			{
				m_targetFoundCB.Invoke( m_dijTargetsRoles[0] );  
				return true;
			}
			else if (m_dijTargetsRoles.Count > 1)
			{
				if (!m_owner.SearchNearestRole( m_dijTargetsRoles, OnDijPathComplete ))
                    m_targetFoundCB.Invoke(m_dijTargetsRoles[0]);

				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Picks the sensed role whose position has the smallest squared 3D distance to targetPos, and
	/// reports null when m_sensedRoles is empty.
	/// </summary>
	void CalcPathTarget( Vector3 targetPos )
	{
        float shortestPath = float.MaxValue;
        IcRole tempTargetRole = null;
        if (m_sensedRoles != null && m_sensedRoles.Count > 0)
        {
            for (int i = 0; i < m_sensedRoles.Count; ++i)
            {
                IcRole tempRole = m_sensedRoles[i];

                float diffValue = (tempRole.GetPosition() - targetPos).sqrMagnitude;
                if (diffValue < shortestPath)
                {
                    tempTargetRole = tempRole;
                    shortestPath = diffValue;
                }
            }
        }
        m_targetFoundCB.Invoke(tempTargetRole);
	}


    // //生成图针对计算出来的图进行最近的路径计算
	void OnDijPathComplete(bool bFailed, List< Vector2 > originalPath, List< Vector2 > smoothPath, stDijPathTarget target)
	{
		// A failure is only logged; any target supplied is still reported, and a null target
		// reports null.
		if (bFailed)
		{
			IcLog.LogWarning("FindNearestEnemyByPath failed. ", null);
		}

		if (target != null)
			m_targetFoundCB.Invoke(target.role);
		else
			m_targetFoundCB.Invoke(null);
	}

	#endregion

}
