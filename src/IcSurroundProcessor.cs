/*
 * Decides which surrounding scene roles are kept around the fight role and reports the kept ones
 * to the game handler's visible-role list. PerformFilter clears its three per-type maps, sorts the
 * role manager's scene roles in ascending order of IcMathUtil.SqrMagnitudeXZ from the fight role's
 * position, then passes each role to FilterRole, so under a player cap the roles sorted first are
 * kept. FilterRole either destroys a role or records it in a map and adds it to the visible list;
 * IsRoleVisible and Remove read and trim the same maps. NPCs and monsters are keyed by handle id,
 * players by data id.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcSurroundProcessor
{
    /// <summary>
    /// A set bit in filterMask hides that type: filtered NPCs and monsters are destroyed instead of
    /// shown. The player bit works the other way: set, it shows up to playerCount other players
    /// (IcSystemConfig.surround); clear, it shows none.
    /// </summary>
    public const int FilterNpc = 1 << 0;
    public const int FilterPlayer = 1 << 1;
    public const int FilterMonster = 1 << 2;

    /// <summary>
    /// Stays null until Initialize runs, so instance returns null before that.
    /// </summary>
    private static IcSurroundProcessor mInstance;

    public static IcSurroundProcessor instance { get { return mInstance; } }

    // NPC
    private Dictionary<long, IcRole> m_visibleNPC = new Dictionary<long, IcRole>();

    // Monster
    private Dictionary<long, IcRole> m_visibleMonster = new Dictionary<long, IcRole>();

    // Player
    private Dictionary<long, IcRole> m_visiblePlayer = new Dictionary<long, IcRole>();

    /// <summary>
    /// Cap compared with the number of recorded players; with 0 and the player bit set while
    /// online, no player is recorded and each one filtered is destroyed.
    /// </summary>
    public uint playerCount
    {
        get;
        set;
    }

    public int filterMask
    {
        get;
        set;
    }

    public static void Initialize()
    {
        mInstance = new IcSurroundProcessor();
    }

    public void Clear()
    {
        m_visibleMonster.Clear();
        m_visibleNPC.Clear();
        m_visiblePlayer.Clear();
    }

    public void PerformFilter()
    {
        Clear();

        List<IcRole> roles = CGameWorld.GetRoleManager().GetSceneRole();
        // A null or empty role list leaves the maps cleared and does nothing else.
        if (null != roles && roles.Count > 0)
        {
			// Without a fight role the list is not sorted, and roles are filtered in the role
			// manager's order.
			IcRole mainRole = CGameWorld.FightRole();
            if (null != mainRole)
            {
				Vector3 pos = mainRole.GetPosition();
                // The comparer returns 0 for equal distances, so ties order arbitrarily between
                // sorts; sorting also reorders the list returned by the role manager.
                roles.Sort((IcRole left, IcRole right) =>
                {
                    float left_dist = IcMathUtil.SqrMagnitudeXZ(left.GetPosition(), pos);
                    float right_dist = IcMathUtil.SqrMagnitudeXZ(right.GetPosition(), pos);

                    if (left_dist > right_dist)
                        return 1;
                    else if (left_dist == right_dist)
                        return 0;
                    else
                        return -1;
                });
            }

            for (int i = 0; i < roles.Count; ++i)
            {
                IcRole role = roles[i];
                FilterRole(role);
            }
        }
    }

    private void AddToVisibleRoleList(IcRole role)
    {
		CGameWorld.GetGameHandler().AddToVisibleRoleList(role);
    }

    private void RemoveFromVisibleRoleList(IcRole role)
    {
		CGameWorld.GetGameHandler().RemoveFromVisibleRoleList(role);
    }

    public void FilterRole(IcRole pRole)
    {
        // The main role is skipped entirely: it is never destroyed, recorded or added to the
        // visible list.
        if (null == pRole || pRole == CGameWorld.MainRole())
            return;

        if (pRole.GetPlayerType() == ERoleType.EROLE_NPC)
        {
            // The ContainsKey guard stops Add from throwing on a duplicate handle id; an
            // unfiltered NPC is sent to the visible list on every call, even when it is already
            // recorded.
            if (CUtil.IsBitSet(filterMask, IcSurroundProcessor.FilterNpc))
            {
                pRole.DestroyRole();
                m_visibleNPC.Remove(pRole.m_iHandleId);
            }
            else
            {
                if (!m_visibleNPC.ContainsKey(pRole.m_iHandleId))
                {
                    m_visibleNPC.Add(pRole.m_iHandleId, pRole);
                }
                AddToVisibleRoleList(pRole);
            }
        }
        else if (pRole.IsMonster())
        {
            if (CUtil.IsBitSet(filterMask, IcSurroundProcessor.FilterMonster))
            {
                pRole.DestroyRole();
                m_visibleMonster.Remove(pRole.m_iHandleId);
            }
            else
            {
                if (!m_visibleMonster.ContainsKey(pRole.m_iHandleId))
                {
                    m_visibleMonster.Add(pRole.m_iHandleId, pRole);
                }
                AddToVisibleRoleList(pRole);
            }
        }
        else if (pRole.GetPlayerType() == ERoleType.EROLE_PLAYER && pRole != CGameWorld.FightRole())
        {
            bool bNeedAddSurround = false;
            // While offline, bNeedAddSurround stays false whatever the mask says, so the player is
            // neither destroyed, recorded nor listed.
            if (CGameWorld.IsGameOnline() && CUtil.IsBitSet(filterMask, IcSurroundProcessor.FilterPlayer))
            {
                // Example with playerCount 3: once three players are recorded, a fourth is
                // destroyed, while one already recorded under its data id is kept but not added to
                // the visible list again.
                if (m_visiblePlayer.Count >= playerCount)
                {
                    if (!m_visiblePlayer.ContainsKey(pRole.m_iDataId))
                        pRole.DestroyRole();
                }
                else
                {
                    bNeedAddSurround = true;
                }
            }

            if (bNeedAddSurround)
            {
                if (!m_visiblePlayer.ContainsKey(pRole.m_iDataId))
                {
                    m_visiblePlayer.Add(pRole.m_iDataId, pRole);
                }
                AddToVisibleRoleList(pRole);
            }
        }
        else
        {
            // Roles of any other type are always listed but never recorded, so IsRoleVisible
            // returns false for them.
            AddToVisibleRoleList(pRole);
        }
    }

    public bool IsRoleVisible(IcRole pRole)
    {
        if (null == pRole)
            return false;

        if (pRole.GetPlayerType() == ERoleType.EROLE_NPC)
        {
            return m_visibleNPC.ContainsKey(pRole.m_iHandleId);
        }
        else if (pRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            // Recorded players count as hidden while the game is offline.
            return CGameWorld.IsGameOnline() && m_visiblePlayer.ContainsKey(pRole.m_iDataId);
        }
        else if (pRole.IsMonster())
        {
            return m_visibleMonster.ContainsKey(pRole.m_iHandleId);
        }

        return false;
    }

    /// <summary>
    /// The map entry for the role's type is dropped, and the role is always removed from the
    /// handler's list, even when it was never recorded.
    /// </summary>
    public void Remove(IcRole pRole)
    {
        if (null == pRole)
            return;

        if (pRole.GetPlayerType() == ERoleType.EROLE_NPC)
            m_visibleNPC.Remove(pRole.m_iHandleId);
        else if (pRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
            m_visiblePlayer.Remove(pRole.m_iDataId);
        else if (pRole.IsMonster())
            m_visibleMonster.Remove(pRole.m_iHandleId);

        RemoveFromVisibleRoleList(pRole);
    }

    /// <summary>
    /// Only the maps are cleared; the game handler's visible-role list is left as it is.
    /// </summary>
    public void OnSceneDestroy()
    {
        Clear();
    }
}
