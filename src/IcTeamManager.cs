/*
 * Owns the single current party and applies incoming team messages through RecvL2CTeam, which
 * dispatches on a leading signed-byte command. Each case reads its own fields from the packet in
 * order, updates m_team through IcTeam's methods, queues a localized message, and in most cases
 * refreshes IcTeamNewPanel when an instance exists. Commands that affect specific members change
 * nothing when no party exists. The confirm box raised by one command passes the other player's id
 * to RequestOk or RequestClear, which send an allow or refuse reply on the login connection.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcTeamManager
{
    /// <summary>
    /// Null while the player has no party; created on demand by the full-roster command and set
    /// back to null by DeleteTeam.
    /// </summary>
    IcTeam m_team;

    public IcTeamManager()
    {
    }

    public IcTeam GetTeam()
    {
        return m_team;
    }

    public bool InitAll()
    {
        return true;
    }

    public bool RecvR2CTeam(CG_CmdPacket pPacket)
    {
        // Accepts the packet without reading anything from it.
        return true;
    }

    public void RecvL2CTeam(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        // The first byte selects the command; unknown values are logged and the rest of the packet
        // is not read.
        sbyte cCmd = pPacket.ReadSByte();
        switch (cCmd)
        {
            case 2:
                {
                    // Reads the other player's id and name, then shows a confirm box whose OK and
                    // Cancel callbacks both receive that id as their first argument.
                    int otherId = pPacket.ReadInt();
                    string name = pPacket.ReadString();
                    IcMessageBox.ShowMessage(string.Format(Language.Get("TeamAdd"), name),
                                           Language.Get("OK"),
                                           Language.Get("Cancel"),
                                           RequestOk, RequestClear, otherId);
                }
                break;
            case 4:
                {
                    string name = pPacket.ReadString();
                    IcMessageQueue.PushMessage(string.Format(Language.Get("TeamRefuse"), name));
                }
                break;
            case 8:
                {
                    if (m_team == null)
                    {
                        m_team = new IcTeam();
                    }

                    if (m_team != null)
                    {
                        // Members are snapshotted before ReadAllInfo clears the slots, so
                        // newcomers can be told apart from members already present.
                        List<IcRole> pLastRoles = new List<IcRole>();
                        IcRole[] tempRoleList = m_team.GetAllAvatarRole();

                        int roleCount = tempRoleList.Length;
                        for (int i = 0; i < roleCount; i++)
                        {
                            if (tempRoleList[i] != null)
                            {
                                pLastRoles.Add(tempRoleList[i]);
                            }
                        }
                        // The team id comes before the roster and is stored whether or not
                        // ReadAllInfo succeeds.
                        int id = pPacket.ReadInt();
                        if (!m_team.ReadAllInfo(pPacket))
                        {
                            IcLog.LogError(string.Format("recv team {0} info error.", id), null);
                        }

                        m_team.m_iId = id;

                        tempRoleList = m_team.GetAllAvatarRole();

                        roleCount = tempRoleList.Length;
                        int lastRoleCount = pLastRoles.Count;
                        // For each member other than the main role, a match by data id in the
                        // snapshot means the member was already present, and its online flag is
                        // copied onto the earlier role object; with no match, a TeamAddRole notice
                        // is shown. Example: with a snapshot of {A, B} and a new roster of {A, B,
                        // C}, main role A sees one notice, for C.
                        for (int i = 0; i < roleCount; i++)
                        {
                            if (tempRoleList[i] != null
                                && tempRoleList[i].m_iDataId != CGameWorld.MainRole().m_iDataId)
                            {
                                bool bHasNew = false;
                                for (int j = 0; j < lastRoleCount; j++)
                                {
                                    if (tempRoleList[i].m_iDataId == pLastRoles[j].m_iDataId)
                                    {
                                        bHasNew = true;
                                        pLastRoles[j].m_bLine = tempRoleList[i].m_bLine;
                                    }
                                }

                                if (!bHasNew)
                                {
                                    IcMessageQueue.PushMessage(string.Format(Language.Get("TeamAddRole"), tempRoleList[i].GetName()));
                                }
                            }
                        }
                    }

                    if (IcTeamNewPanel.Instance != null)
                    {
                        IcTeamNewPanel.Instance.InitTeam();
                    }
                }
                break;
            case 7:
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("TeamDelete")));
                    // Shows the TeamDelete text and then drops the party entirely, so m_team
                    // becomes null.
                    DeleteTeam();

                    if (IcTeamNewPanel.Instance != null)
                    {
                        IcTeamNewPanel.Instance.InitTeam();
                    }
                }
                break;
            case 5:
                {
                    if (m_team != null)
                    {
                        // The leaver and new leader ids are read only when a party exists. The
                        // leaver's name is fetched before LeaveTeam empties its slot, because the
                        // lookup would fail afterwards.
                        int leaveId = pPacket.ReadInt();
                        int newLeaderId = pPacket.ReadInt();
                        if (m_team != null)
                        {
                            IcRole role = m_team.GetAvatarRole(leaveId);
                            if (role != null)
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("TeamLeave"), role.GetName()));
                            }
                        }
                        m_team.LeaveTeam(leaveId, newLeaderId);

                        if (IcTeamNewPanel.Instance != null)
                        {
                            IcTeamNewPanel.Instance.InitTeam();
                        }
                    }
                }
                break;
            case 17:
                if (m_team != null)
                {
                    int leaveId = pPacket.ReadInt();
                    int newLeaderId = pPacket.ReadInt();

                    if (m_team != null)
                    {
                        IcRole role = m_team.GetAvatarRole(leaveId);
                        if (role != null)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("TeamDiaoLine"), role.GetName()));
                        }
                    }
                    // Reads the same fields as the leave command, but the member stays in its slot
                    // and is marked offline.
                    m_team.OffLine(leaveId, newLeaderId);
                }
                if (IcTeamNewPanel.Instance != null)
                {
                    IcTeamNewPanel.Instance.InitTeam();
                }
                break;
            case 20:
                {
                    int dataId = pPacket.ReadInt();

                    // With no party there is no member to mark online.
                    IcRole tempRole = m_team != null ? m_team.GetAvatarRole(dataId) : null;
                    if (tempRole != null)
                    {
                        // Marks the member online again; for an unknown id the data id is still
                        // read, but nothing changes.
                        tempRole.m_bLine = true;
                    }
                }
                break;
            case 9:
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("TeamHave")));
                }
                break;
            case 11:
                {
                    if (m_team != null)
                    {
                        // Reads a slot index and a data id; the member is found by data id, and
                        // ReadTeamXYInfo then reads the position, hp and mp fields.
                        int roleIndex = pPacket.ReadInt();
                        roleIndex++;
                        int dataId = pPacket.ReadInt();
                        m_team.ReadTeamXYInfo(dataId, pPacket);
                    }
                    if (IcTeamNewPanel.Instance != null)
                    {
                        IcTeamNewPanel.Instance.InitTeam();
                    }
                }
                break;
            case 10:
                {
                    int kickId = pPacket.ReadInt();
                    if (m_team != null)
                    {
                        IcRole role = m_team.GetAvatarRole(kickId);
                        if (role != null)
                        {
                            // If the removed id is the main role's, the whole party is dropped;
                            // otherwise only that slot is cleared, with 0 as the new leader id so
                            // the leader is unchanged. Ids not in the team change nothing.
                            if (kickId ==  CGameWorld.MainRole().m_iDataId)
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("TeamKaiChuMy")));
                                DeleteTeam();
                            }
                            else
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("TeamKaiChu"), role.GetName()));
                                m_team.LeaveTeam(kickId, 0);
                            }
                        }
                    }

                    if (IcTeamNewPanel.Instance != null)
                    {
                        IcTeamNewPanel.Instance.InitTeam();
                    }
                }
                break;
            case 13:
                {
                    int newCaptainId = pPacket.ReadInt();
                    if (m_team != null)
                    {
                        // LeaveTeam with a leaver id of 0 only moves leadership, because no stored
                        // member has data id 0. The panel below is refreshed even without a party.
                        m_team.LeaveTeam(0, newCaptainId);
                        IcRole role = m_team.GetAvatarRole(newCaptainId);
                        if (role != null)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("TeamSetcap"), role.GetName()));
                        }
                    }

                    if (IcTeamNewPanel.Instance != null)
                    {
                        IcTeamNewPanel.Instance.InitTeam();
                    }
                }
                break;
            case 15:
                {
                    if (m_team != null)
                    {
                        // Only the item share mode is updated, and unlike most cases the panel is
                        // refreshed only when a party exists.
                        m_team.m_cItemModel = pPacket.ReadSByte();

                        if (IcTeamNewPanel.Instance != null)
                        {
                            IcTeamNewPanel.Instance.InitTeam();
                        }
                    }
                }
                break;
            default:
                {
                    IcLog.LogError(string.Format("Unhandled l2c_team cmd = {0}", cCmd), null);
                }
                break;
        }
    }

    public void DeleteTeam()
    {
        // The team's slots, leader and Transform cache are cleared before the reference is
        // dropped, so anyone still holding the array from GetAllAvatarRole sees empty slots.
        if (m_team != null)
        {
            m_team.DeleteTeam();
            m_team = null;
        }
    }

    private void RequestOk(params object[] args)
    {
        // Sends TEAM_ALLOW with the other player's id on the login connection; nothing is sent
        // without a connection or when the first argument is not an int.
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet == null)
        {
            return;
        }

        if (args != null
            && args.Length > 0
            && args[0] is int)
        {
            // Reply layout: the c2l_team command as a short, the sub-command as a byte, then the
            // id as an int.
            CG_CmdPacket cmd = pNet.BeginWrite();
            cmd.WriteShort(CmdDefine.c2l_team);
            cmd.WriteByte(CmdDefine.TEAM_ALLOW);
            cmd.WriteInt((int)args[0]);
            pNet.Send(cmd);
        }
    }

    private void RequestClear(params object[] args)
    {
        // Builds the same reply as RequestOk, but with TEAM_REFUSE as the sub-command.
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet == null)
        {
            return;
        }

        if (args != null
            && args.Length > 0
            && args[0] is int)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            cmd.WriteShort(CmdDefine.c2l_team);
            cmd.WriteByte(CmdDefine.TEAM_REFUSE);
            cmd.WriteInt((int)args[0]);
            pNet.Send(cmd);
        }
    }
}
