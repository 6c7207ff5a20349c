/*
 * Keeps the client's chat history as several lists of LogData and turns incoming chat packets into
 * entries. SetChatInfo reads a channel byte and then parses the rest of the packet in that
 * channel's field order. Announcement (YaoYan) and world broadcast messages go to the billboard
 * and are logged as system lines, while regular messages become a LogData routed into lists. One
 * entry object is added to several lists at once (the combined list, the world list and channel
 * lists), so they share it. Each Get...List trims its list to the newest 50 before returning it,
 * and the Send...Chat methods write outgoing packets in per-channel field order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


/// <summary>
/// One chat line; the constructor starts every string as empty rather than null.
/// </summary>
public class LogData
{
    public int m_id;
    public string m_sender;
    public string m_target;
    public string m_msg;
    public string m_time;
    public int m_type;
    public int m_vipLvl;
    public IcChatInfoData m_pData;
    public int m_iPhyle;
	public int m_iHongbaoTypeId;
    public LogData()
    {
        m_id = 0;
        m_sender = string.Empty;
        m_target = string.Empty;
        m_msg = string.Empty;
        m_time = string.Empty;
        m_type = 0;
        m_vipLvl = 0;
        m_pData = null;
        m_iPhyle = 0;
		m_iHongbaoTypeId = 0;
    }
}

public class IcChatUIData
{
    /// <summary>
    /// Set to true, together with CurrentLogData, each time an entry is created by SetChatInfo,
    /// SendSystem or SendHongbaoMessage; resetting it is left to callers through the setter.
    /// </summary>
    bool isFinishSend = false;
    List<LogData> m_chatList = new List<LogData>();
    List<LogData> m_guildChatList = new List<LogData>();

    List<LogData> m_worldList = new List<LogData>();
    List<LogData> m_AroundchatList = new List<LogData>();
    List<LogData> m_privateList = new List<LogData>();
    List<LogData> m_guildList = new List<LogData>();
    List<LogData> m_systemList = new List<LogData>();
    List<LogData> m_yaoyanList = new List<LogData>();
    List<LogData> m_fightChatList = new List<LogData>();
    public List<string> m_selectList = new List<string>();

    public bool IsFinishSend
    {
        get
        {
            // While the game is offline, the getter reports true whatever the stored flag holds.
            if (!CGameWorld.IsGameOnline())
            {
                return true;
            }
            return isFinishSend;
        }
        set
        {
            isFinishSend = value;
        }
    }

    public LogData CurrentLogData
    {
        get;
        set;
    }

    public void SetChatInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }

        string msg = string.Empty;
        int id = 0;
        string sender = string.Empty;
        string target = string.Empty;
        sbyte vipLv = 0;
        int iPhyle = 0;
        IcChatInfoData ChatTipData = null;

        // 消息的频道类型.
        sbyte type = pPacket.ReadSByte();
        // The first byte picks the channel and so how the remaining fields are read; the order of
        // Read calls in each branch must match the order the packet was written in.
        if (type == (sbyte)EChatType.EChatType_Error)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoFriend);
            return;
        }

		// 处理邀言的类型
        if (type == (sbyte)EChatType.EChatType_YaoYan)
        {
            // YaoYan layout is a subtype byte, a text, an int id and an int value; depending on
            // the subtype, the id is used as a rank, a creature template id, an item id or a plain
            // number.
            EYaoYanType YaoYanType = (EYaoYanType)(pPacket.ReadSByte());
            msg = pPacket.ReadString();
            id = pPacket.ReadInt();
            int YaoYanValue = pPacket.ReadInt();
            // Subtypes outside the enum range, and those reaching the default case, are read and
            // then dropped without any output.
            if (YaoYanType >= EYaoYanType.EYaoYanType_Msg && YaoYanType < EYaoYanType.EYaoYanType_MAX)
            {
                string strCue = string.Empty;
                switch (YaoYanType)
                {
                    //特殊类型邀言
                    case EYaoYanType.EYaoYanType_Msg:
                        strCue = msg;
                        break;
                    // A rank message is shown only when the stored PVP rank number is greater than
                    // the announced one: current 120 with announced 15 shows it, current 10 does
                    // not.
                    case EYaoYanType.EYaoYanType_ChuangLou:
                    case EYaoYanType.EYaoYanType_Pvp:
                        int RankNum = id;
                        int CurRankNum = CGameWorld.GetUIDataManager().CurrentPvpRank;
                        if (CurRankNum > RankNum)
                        {
                            strCue = string.Format(Language.Get("EYaoYanType_" + (int)YaoYanType), msg, RankNum);
                        }
                        break;
                    // strCue stays empty here, so nothing is pushed.
                    case EYaoYanType.EYaoYanType_GuanKa:
                        //副本串门暂时屏蔽
                        break;
                    case EYaoYanType.EYaoYanType_RandJiang:
                        IcRoleInfo Jiang = CGameWorld.GetRoleManager().FindCreatureTP(id);
                        if (null != Jiang)
                        {
                            // The star count shown is the stored ERA_STAR attribute plus one.
                            strCue = string.Format(Language.Get("EYaoYanType_" + (int)YaoYanType), msg, Jiang.GetAttr((int)ERoleAttr.ERA_STAR) + 1, Jiang.GetName());
                        }
                        break;
                    case EYaoYanType.EYaoYanType_StarUp:
                        IcRoleInfo star = null;
                        int starType = 0;
                        // Ids in this range use the subtype value times 10 as the template key
                        // with a camp-based text; other ids use times 10 plus 1 with name and
                        // value. A subtype value of 7 would give EYaoYanType_70 or EYaoYanType_71.
                        if (id >= 1001 && id <= 1004)
                        {
                            star = CGameWorld.GetRoleManager().FindCreatureTP(id);
                            if (null != star)
                            {
                                starType = (int)YaoYanType * 10;
                                string phyle = CGameWorld.GetUIDataManager().GetRolePhyleBylvl(star.GetAttr((int)ERoleAttr.ERA_CAMP), YaoYanValue);
                                strCue = string.Format(Language.Get("EYaoYanType_" + starType), msg, phyle);
                            }
                        }
                        else
                        {
                            star = CGameWorld.GetRoleManager().FindCreatureTP(id);
                            if (null != star)
                            {
                                starType = (int)YaoYanType * 10 + 1;
                                strCue = string.Format(Language.Get("EYaoYanType_" + starType), msg, star.GetName(), YaoYanValue);
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_VipUp:
                        strCue = string.Format(Language.Get("EYaoYanType_" + (int)YaoYanType), msg, id);
                        break;
                    case EYaoYanType.EYaoYanType_QiangHuaW:
                    case EYaoYanType.EYaoYanType_QiangHuaF:
                    case EYaoYanType.EYaoYanType_QiangHuaR:
                        // The item name is colored by category: weapons get the legend color;
                        // rides and items with a nonzero TaoZhuang id get the set color;
                        // everything else gets the rare color.
                        CIsItem Equip = CGameWorld.GetItemManager().Search(id);
                        if (null != Equip)
                        {
                            string EquipName = string.Empty;
                            if (Equip.m_eType == EIsType.EIS_Weapon)
                            {
                                EquipName = CItemDefine.GetColorFormatByQuality(EIsQuality.EIS_Legend, Equip.Name);
                            }
                            else if (Equip.m_eType == EIsType.EIS_Ride)
                            {
                                EquipName = CItemDefine.GetColorFormatByQuality(EIsQuality.EIS_Set, Equip.Name);
                            }
                            else if (Equip.m_iTaoZhuangId != 0)
                            {
                                EquipName = CItemDefine.GetColorFormatByQuality(EIsQuality.EIS_Set, Equip.Name);
                            }
                            else
                            {
                                EquipName = CItemDefine.GetColorFormatByQuality(EIsQuality.EIS_Rare, Equip.Name);
                            }
                            strCue = string.Format(Language.Get("EYaoYanType_" + (int)YaoYanType), msg, EquipName, YaoYanValue);
                        }
                        break;
                    case EYaoYanType.EYaoYanType_VipOnlien:
                    case EYaoYanType.EYaoYanType_VipOnlien_Max:
                        // These templates take the id before the text, unlike the other subtypes.
                        strCue = string.Format(Language.Get("EYaoYanType_" + (int)YaoYanType), id, msg);
                        break;
                    case EYaoYanType.EYaoYanType_XinYangHuiZhang:
                    case EYaoYanType.EYaoYanType_PaiHang_Lvl:
                    case EYaoYanType.EYaoYanType_PaiHang_Zhangli:
                    case EYaoYanType.EYaoYanType_PaiHang_Pvp:
                        strCue = string.Format(Language.Get("EYaoYanType_" + (int)YaoYanType), msg);
                        break;
                    default:
                        return;
                }

                // 构造名字，在chat内展示.
                if (!string.IsNullOrEmpty(strCue))
                {
                    // A non-empty cue gets a gold color tag, goes to the billboard, and is also
                    // added as a system chat line through the UI manager's chat data.
                    strCue = string.Format("[FFC000]{0}[-]", strCue);
                    IcBillboard.PushMessage(strCue, IcBillboard.Priority.YaoYan);
                    CGameWorld.GetUIManager().GetChatUIData().SendSystem(strCue);
                }
            }

            // YaoYan packets never produce a LogData in this method.
            return;
        }
        else if (type == (sbyte)EChatType.EChatType_EquipView)
        {
            // Equipment view reads a text, then a second channel byte that overwrites type and so
            // decides the routing below; IcChatInfoData then reads its own fields, and a failed
            // read drops the packet before the VIP byte is read.
            msg = pPacket.ReadString();
            type = pPacket.ReadSByte();
            ChatTipData = new IcChatInfoData();
            if (!ChatTipData.ReadInfo(pPacket, msg, type))
            {
                return;
            }
            vipLv = (sbyte)pPacket.ReadByte();
        }
        else if (type == (sbyte)EChatType.EChatType_Pvt)
        {
            // Private layout is VIP, text, target, int id and sender; the common UI manager's chat
            // tip flag is raised before parsing.
            IcCommonUIManager.Instance.ChatTip = true;
            vipLv = pPacket.ReadSByte();
            msg = pPacket.ReadString();
            target = pPacket.ReadString();
            id = pPacket.ReadInt();
            sender = pPacket.ReadString();

            // When IsHistoryBlack returns true for the message text, the packet is dropped before
            // any entry is created.
            if (CGameWorld.GetUIDataManager().IsHistoryBlack(msg))
            {
                return;
            }
        }

		// 世界广播消息
        else if (type == (sbyte)EChatType.EChatType_WorldBroadcast)
        {
            // Every broadcast field is read in order to keep the packet position; the last string
            // is posted to the billboard with the read priority and the int VIP level, and is also
            // logged as a system line.
            sbyte param = pPacket.ReadSByte();
            param += 1;
            int chltype = pPacket.ReadInt();
            chltype += 1;
            sbyte pritype = pPacket.ReadSByte();
            pritype += 1;
            vipLv = pPacket.ReadSByte();
            IcBillboard.Priority bbpriori = (IcBillboard.Priority)pPacket.ReadSByte();
            sbyte vipenable = pPacket.ReadSByte();
            vipenable += 1;
            int vipLvl = pPacket.ReadInt();
            msg = pPacket.ReadString();
            sender = pPacket.ReadString();

            // 加入公告即可.
            if (!string.IsNullOrEmpty(sender))
            {
                IcBillboard.PushMessage(sender, bbpriori, vipLvl);
                CGameWorld.GetUIManager().GetChatUIData().SendSystem(sender);
            }
        }
        else
        {
            // Default layout is a VIP byte and a text, then an int id for every channel except
            // system, a camp byte only for world, then the sender name.
            vipLv = pPacket.ReadSByte();
            msg = pPacket.ReadString();

            if (type != (sbyte)EChatType.EChatType_System)
            {
                id = pPacket.ReadInt();
            }
            if (type == (sbyte)EChatType.EChatType_World)
            {
                iPhyle = pPacket.ReadSByte();
            }

            sender = pPacket.ReadString();

            if (CGameWorld.GetUIDataManager().IsHistoryBlack(msg))
            {
                return;
            }
        }

        // iPhyle is not a GetNewData parameter, so it is set on the returned object afterwards.
        LogData data = GetNewData(id, msg, target, sender, type, vipLv, ChatTipData);
        data.m_iPhyle = iPhyle;
        IsFinishSend = true;
        CurrentLogData = data;

        // While fight chat mode is on, every entry goes only to the fight list and the channel
        // lists are skipped.
        if (IcCommonUIManager.Instance.IsFightChat)
        {
            AddFightChatDataList(data);
        }
        else
        {
            // Channels without a case here are parsed but not stored in any list.
            sbyte sType = (sbyte)(EChatType)type;
            switch (sType)
            {
                case (sbyte)EChatType.EChatType_World:
                    AddWorldDataList(data);
                    break;
                case (sbyte)EChatType.EChatType_Pvt:
                    AddPrivateDataList(data);
                    break;
                case (sbyte)EChatType.EChatType_Union:
                    AddGuildDataList(data);
                    break;
                case (sbyte)EChatType.EChatType_Team:
                    AddTeamDataList(data);
                    break;
                case (sbyte)EChatType.EChatType_System:
                    AddSystemDataList(data);
                    break;
                default:
                    break;
            }
        }
    }

    public LogData GetNewData(int id, string sender, string target, string message, int channel, int vipLvl, IcChatInfoData pData)
    {
        // The time stamp is the local clock in 24-hour HH:mm:ss form.
        return new LogData()
        {
            m_sender = sender,
            m_target = target,
            m_id = id,
            m_msg = message,
            m_time = DateTime.Now.ToString("HH:mm:ss"),
            m_type = channel,
            m_vipLvl = vipLvl,
            m_pData = pData
        };
    }

    public List<LogData> GetChatList()
    {
        // Trims from the front so the newest 50 remain; 53 entries removes indexes 0 to 2.
        // Trimming happens only on read, so a list can grow past 50 between reads.
        if (m_chatList.Count > 50)
        {
            m_chatList.RemoveRange(0, m_chatList.Count - 50);
        }
        return m_chatList;
    }

    public List<LogData> GetGuildChatList()
    {
        if (m_guildChatList.Count > 50)
        {
            m_guildChatList.RemoveRange(0, m_guildChatList.Count - 50);
        }
        return m_guildChatList;
    }

    public List<LogData> GetWorldList()
    {
        if (m_worldList.Count > 50)
        {
            m_worldList.RemoveRange(0, m_worldList.Count - 50);
        }
        return m_worldList;
    }

    public List<LogData> GetAroundChatList()
    {
        if (m_AroundchatList.Count > 50)
        {
            m_AroundchatList.RemoveRange(0, m_AroundchatList.Count - 50);
        }
        return m_AroundchatList;
    }

    /// <summary>
    /// World entries also go to the combined list that the chat tip reads.
    /// </summary>
    public void AddWorldDataList(LogData data)
    {
        m_worldList.Add(data);
        m_chatList.Add(data);
    }
    public void SendWorldChat(CG_CmdPacket pPacket, string msg)
    {
        // Outgoing world layout is channel, VIP, name, data id, camp byte and text; world writes
        // m_iDataId where private, guild and team write m_iId.
        pPacket.WriteByte((sbyte)EChatType.EChatType_World);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteInt(CGameWorld.MainRole().m_iDataId);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP));
        pPacket.WriteString(msg);
    }

    //聊天
    public List<LogData> GetPrivateList()
    {
        if (m_privateList.Count > 50)
        {
            m_privateList.RemoveRange(0, m_privateList.Count - 50);
        }
        return m_privateList;
    }

    /// <summary>
    /// Private entries are added to the private, combined and world lists.
    /// </summary>
    public void AddPrivateDataList(LogData data)
    {
        m_privateList.Add(data);
        m_chatList.Add(data);
        m_worldList.Add(data);
    }

    public void SendPrivateChat(CG_CmdPacket pPacket, string msg, string tarName)
    {
        pPacket.WriteByte((sbyte)EChatType.EChatType_Pvt);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteString(tarName);
        pPacket.WriteInt((int)CGameWorld.MainRole().m_iId);
        pPacket.WriteString(msg);
    }
    //工会

    public List<LogData> GetGuildList()
    {
        if (m_guildList.Count > 50)
        {
            m_guildList.RemoveRange(0, m_guildList.Count - 50);
        }
        return m_guildList;
    }

    public void AddGuildDataList(LogData data)
    {
        // Guild entries go to four lists, including the guild tip list returned by
        // GetGuildChatList.
        m_guildList.Add(data);
        m_chatList.Add(data);
        m_guildChatList.Add(data);
        m_worldList.Add(data);
    }

    public void SendGuildChat(CG_CmdPacket pPacket, string msg)
    {
        pPacket.WriteByte((sbyte)EChatType.EChatType_Union);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteInt((int)CGameWorld.MainRole().m_iId);
        pPacket.WriteString(msg);
    }
    //队伍

    public List<LogData> GetTeamList()
    {
        // Team has no list of its own here: this returns the trimmed world list, while
        // AddTeamDataList puts team entries in the around list plus the world and combined lists.
        return GetWorldList();
    }

    public void AddTeamDataList(LogData data)
    {
        m_AroundchatList.Add(data);
        AddWorldDataList(data);
    }

    public void SendTeamChat(CG_CmdPacket pPacket, string msg)
    {
        pPacket.WriteByte((sbyte)EChatType.EChatType_Team);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteInt((int)CGameWorld.MainRole().m_iId);
        pPacket.WriteString(msg);
    }

    // 周围聊天
    public void SendZhouWei(CG_CmdPacket pPacket, string msg)
    {
        pPacket.WriteByte((sbyte)EChatType.EChatType_Zhou);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteInt(CGameWorld.MainRole().m_iDataId);
        pPacket.WriteString(msg);
    }
    //系统

    public List<LogData> GetSystemList()
    {
        if (m_systemList.Count > 50)
        {
            m_systemList.RemoveRange(0, m_systemList.Count - 50);
        }
        return m_systemList;
    }

    public void AddSystemDataList(LogData data)
    {
        m_systemList.Add(data);
        m_chatList.Add(data);
        m_worldList.Add(data);
    }

    public void SendSystemChat(CG_CmdPacket pPacket, string msg)
    {
        // System chat writes no id, which matches the incoming layout, where system packets skip
        // the id.
        pPacket.WriteByte((sbyte)EChatType.EChatType_System);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteString(msg);
    }
    //邀言

    public List<LogData> GetYaoYanList()
    {
        if (m_yaoyanList.Count > 50)
        {
            m_yaoyanList.RemoveRange(0, m_yaoyanList.Count - 50);
        }
        return m_yaoyanList;
    }

    public void AddYaoYanDataList(LogData data)
    {
        // Only appends; this list is not part of the combined or world lists.
        m_yaoyanList.Add(data);
    }

    public List<LogData> GetFightChatList()
    {
        if (m_fightChatList.Count > 50)
        {
            m_fightChatList.RemoveRange(0, m_fightChatList.Count - 50);
        }
        return m_fightChatList;
    }
    public void AddFightChatDataList(LogData data)
    {
        // Fight entries stay apart from the combined and world lists.
        m_fightChatList.Add(data);
    }

    public static void PushMessage(string szMessage, string szSend = "")
    {
        IcMessageQueue pMessageQueue = null;
        if (null != pMessageQueue)
        {
            if (!string.IsNullOrEmpty(szSend))
            {
                pMessageQueue.AddMessage(string.Format("[00ffff]{0}[-]:{1}", szSend, szMessage));
            }
            else
            {
                pMessageQueue.AddMessage(szMessage);
            }
        }
    }

    /// <summary>
    /// Creates a system-channel entry locally, without a packet, and records it as the latest
    /// entry, as SetChatInfo does for received packets.
    /// </summary>
    public void SendSystem(string strMsg, int iId = 0, int vipLvl = 0)
    {
        LogData data = new LogData();
        data.m_id = iId;
        data.m_vipLvl = vipLvl;
        data.m_msg = strMsg;
        data.m_sender = string.Empty;
        data.m_type = (int)EChatType.EChatType_System;
        AddSystemDataList(data);

        IsFinishSend = true;
        CurrentLogData = data;
    }
    /// <summary>
    /// Same as above, but keeps a sender name and marks the entry as world channel while still
    /// storing it through AddSystemDataList.
    /// </summary>
    public void SendSystem(string strMsg, int iId, int vipLvl, string name)
    {
        LogData data = new LogData();
        data.m_id = iId;
        data.m_vipLvl = vipLvl;
        data.m_msg = strMsg;
        data.m_sender = name;
        data.m_type = (int)EChatType.EChatType_World;
        AddSystemDataList(data);

        IsFinishSend = true;
        CurrentLogData = data;
    }

	public void SendHongbaoMessage(string strMsg,int iId,int vipLvl,string name,int ichannelId,int itypeId)
	{
		LogData data = new LogData ();
		data.m_id = iId;
		data.m_vipLvl = vipLvl;
		data.m_iHongbaoTypeId = itypeId;
		data.m_msg = strMsg;
		data.m_sender = string.Empty;
		data.m_type = ichannelId;
        
        // The channel id is compared with the enum cast to sbyte: world goes through the system
        // lists, union through the guild lists, and any other channel is stored nowhere but still
        // becomes CurrentLogData.
        if (ichannelId == (sbyte)EChatType.EChatType_World)
        {
            AddSystemDataList(data);
        }
        else if (ichannelId == (sbyte)EChatType.EChatType_Union)
        {
            AddGuildDataList(data);
        }


		IsFinishSend = true;
        CurrentLogData = data;
	}

    public void ClearChatData()
    {
        // Clears four lists; the combined, guild tip, around, YaoYan and fight lists keep their
        // entries.
        m_worldList.Clear();
        m_systemList.Clear();
        m_privateList.Clear();
        m_guildList.Clear();
    }

    public void AddErrorList(string error)
    {
        // Error lines go only to the world list, with a localized system sender and channel type
        // 0.
        LogData data = new LogData();
        data.m_msg = error;
        data.m_sender = Language.Get("Hero_System");
        m_worldList.Add(data);
    }
}
