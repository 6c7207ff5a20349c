/*
 * Holds the client's copy of one party: up to three member roles in fixed slots, the leader, the
 * experience and item share modes, and a dungeon id. ReadAllInfo rebuilds everything from a
 * packet, while LeaveTeam, OffLine and ReadTeamXYInfo patch single members as updates arrive. The
 * position getters look for a member's live scene Transform cached in mDataIdToTrans by data id,
 * then for the role manager's spawned role, and finally fall back to the last position stored on
 * the team's own role copy. LeaveTeam and ClearAll also drop cached Transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcTeam
{
    public const int CONST_TEAM_ITEM_SHARE_MODEL_LOOP = 0;		//循环模式	
    public const int CONST_TEAM_ITEM_SHARE_MODEL_FREE = 1;		//自由模式	
    public int m_iId;
    IcRole m_leader;
    /// <summary>
    /// A null slot is empty. Slots are not compacted after a leave, so members can sit at any
    /// index.
    /// </summary>
    IcRole[] m_role = new IcRole[3];
    public int m_cExpModel;			//经验模式
    public int m_cItemModel;		//物品模式
    public int m_iQuestFbId;		//副本ID


    #region 移动队员跟随相关

    /// <summary>
    /// Caches each member's scene Transform by data id; an entry whose Transform has since been
    /// destroyed compares equal to null in Unity and is removed on lookup.
    /// </summary>
    private Dictionary<int, Transform> mDataIdToTrans = new Dictionary<int, Transform>();

    #endregion

    public IcTeam()
    {
    }

    public IcRole[] GetAllAvatarRole()
    {
        return m_role;
    }

    public IcRole GetAvatarRole(int dataId)
    {
        for (int i = 0; i < 3; ++i)
        {
            IcRole r = m_role[i];
            if (r != null && r.m_iDataId == dataId)
            {
                return r;
            }
        }
        return null;
    }

    public bool IsLeader(int dataId)
    {
        if (m_leader != null && m_leader.m_iDataId == dataId)
        {
            return true;
        }

        return false;
    }

    public void DeleteTeam()
    {
        ClearAll();
    }

    //离开队伍
    public void LeaveTeam(int leaveId, int newLeaderId)
    {
        // Clears the leaver's slot and promotes the member with newLeaderId in a single pass.
        // Because ReadTeamMemberInfo never stores data id 0, passing 0 as leaveId only moves
        // leadership, and passing 0 as newLeaderId leaves m_leader as it was.
        for (int i = 0; i < 3; ++i)
        {
            if (m_role[i] != null)
            {
                if (m_role[i].m_iDataId == leaveId)
                {
                    m_role[i] = null;
                }
                else if (m_role[i].m_iDataId == newLeaderId)
                {
                    m_leader = m_role[i];
                }
            }
        }

        mDataIdToTrans.Remove(leaveId);
    }

    //离线
    public void OffLine(int leaveId, int newLeaderId)
    {
        // Marks the leaver offline and promotes the new leader in whichever slot it sits.
        for (int i = 0; i < 3; ++i)
        {
            if (m_role[i] != null)
            {
                if (m_role[i].m_iDataId == leaveId)
                {
                    // The member keeps its slot and its cached Transform; only its m_bLine flag
                    // changes.
                    m_role[i].m_bLine = false;
                    continue;
                }

                if (m_role[i].m_iDataId == newLeaderId)
                {
                    m_leader = m_role[i];
                }
            }
        }
    }

    private void ClearAll()
    {
        m_iId = 0;
        m_leader = null;
        for (int i = 0; i < 3; ++i)
        {
            m_role[i] = null;
        }

        mDataIdToTrans.Clear();
    }

    public bool ReadAllInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        // State is wiped before reading, so no member of the previous roster survives even if
        // fewer members follow.
        ClearAll();
        // Field order is fixed: leader id, exp mode, item mode and dungeon id, then up to three
        // member records.
        int leaderId = pPacket.ReadInt();
        m_cExpModel = pPacket.ReadSByte();
        m_cItemModel = pPacket.ReadSByte();
        m_iQuestFbId = pPacket.ReadShort();
        for (int i = 0; i < 3; ++i)
        {
            // A record whose data id is 0 ends the list. A member whose type template is not found
            // also yields null and stops the loop, leaving any later records unread.
            IcRole role = ReadTeamMemberInfo(pPacket);
            if (role == null)
            {
                break;
            }
            m_role[i] = role;
            // If no member read matches leaderId, m_leader stays null.
            if (role.m_iDataId == leaderId)
            {
                m_leader = role;
            }
        }

        return true;
    }

    public void ReadTeamXYInfo(int dataId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }

        // For a data id not in the team nothing is read, so the position and stat fields remain
        // unconsumed in the packet.
        IcRole role = GetAvatarRole(dataId);
        if (role != null)
        {
            // Field order: map id, x and y as shorts, then hp and mp as ints.
            role.m_iMapId = pPacket.ReadShort();
            int x = pPacket.ReadShort();	//x坐标
            int y = pPacket.ReadShort();	//y坐标
            int hp = pPacket.ReadInt();
            int mp = pPacket.ReadInt();
            Vector2 pos = new Vector2(x, y);
            role.SetTeamPosition(pos);
            role.SetAttr((int)ERoleAttr.ERA_HP, hp);
            role.SetAttr((int)ERoleAttr.ERA_MP, mp);
        }
    }

    IcRole ReadTeamMemberInfo(CG_CmdPacket pPacket)
    {
        IcRole role = null;
        if (pPacket == null)
        {
            return null;
        }

        int dataId = pPacket.ReadInt();
        if (dataId == 0)
        {
            return null;
        }

        int typeId = pPacket.ReadShort();
        int level = pPacket.ReadShort();
        string name = pPacket.ReadString();
        int guid = pPacket.ReadInt();
        string guildName = string.Empty;
        // The guild name is present in the packet only when the guild id is positive.
        if (guid > 0)
        {
            guildName = pPacket.ReadString();
        }


        // The role is built from the creature template for typeId; without a template, null is
        // returned even though the whole record has been read.
        IcRoleInfo tp = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
        if (tp != null)
        {
            role = new IcRole();

            role.Init(tp);
            role.m_iDataId = dataId;
            role.SetAttr((int)ERoleAttr.ERA_LEVEL, level);
            role.SetName(name);
            role.m_iGuildId = guid;
            role.guildName = guildName;
        }
        return role;
    }

    /// <summary>
    /// 根据队伍位置获得role
    /// </summary>
    public bool GetRolePositionIndex(int iIndex, out Vector3 pos)
    {
        // Only indices 0 to 2 are valid. An empty slot also returns false with a zero vector.
        if (iIndex < 0 || iIndex >= 3)
        {
            pos = Vector3.zero;
            return false;
        }

        var role = m_role[iIndex];
        if (null != role)
        {
            int dataId = role.m_iDataId;

            Transform objTrans;
            if (mDataIdToTrans.TryGetValue(dataId, out objTrans))
            {
                if (objTrans != null)
                {
                    pos = objTrans.position;
                    // A cached live Transform's position is also written back onto the team role,
                    // keeping the stored fallback position current.
                    role.SetPosition(pos);
                    return true;
                }

                mDataIdToTrans.Remove(dataId);
            }

            var roleTeam = CGameWorld.GetRoleManager().GetRoleByDataId(dataId);
            if (roleTeam != null && roleTeam.IsExist())
            {
                objTrans = roleTeam.GetGameObject().transform;
                mDataIdToTrans.Add(dataId, objTrans);
                pos = objTrans.position;
                return true;
            }

            // With no spawned role, the last position stored on the team role is returned and the
            // call still reports success.
            pos = role.GetPosition();
            return true;
        }

        pos = Vector3.zero;
        return false;
    }

    //根据队员ID取队员位置
    public bool GetRolePosition(int iDataId, out Vector3 pos)
    {
        Transform objTrans;

        // Uses the same lookup order as GetRolePositionIndex but is keyed by data id, so it can
        // succeed for a spawned role that is not in any team slot.
        if (mDataIdToTrans.TryGetValue(iDataId, out objTrans))
        {
            if (objTrans != null)
            {
                pos = objTrans.position;
                return true;
            }

            mDataIdToTrans.Remove(iDataId);
        }

        var role = CGameWorld.GetRoleManager().GetRoleByDataId(iDataId);
        if (role != null && role.IsExist())
        {
            objTrans = role.GetGameObject().transform;
            mDataIdToTrans.Add(iDataId, objTrans);
            pos = objTrans.position;
            return true;
        }

        role = GetAvatarRole(iDataId);
        if (role != null)
        {
            pos = role.GetPosition();
            return true;
        }

        // Returns false only when the id is not cached, not spawned and not in any slot.
        pos = Vector3.zero;
        return false;
    }
}
