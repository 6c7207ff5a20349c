/*
 * Collects up to three chat attachments (items as CIsObject, characters as CBaseCreature), renders
 * them as link markup for the chat line, and writes or parses them on chat packets. The packet
 * writers that take a CG_CmdPacket start with byte 10, a channel byte and a short count. Every
 * write method clears the list afterwards, so attachments are used by one send only. ReadInfo
 * walks incoming nodes: item and role nodes fill the list and parsing goes on, while place, event,
 * red-packet and unknown nodes trigger UI or system messages and end parsing with false.
 * GetDataMsg reads state held by the active-data manager, the common UI manager and the role
 * manager to choose between event, red-packet and link text.
 */
using System.Collections.Generic;

public class IcChatInfoData
{
    /// <summary>
    /// Attachments in insertion order, capped at three by AddData; only CIsObject and CBaseCreature
    /// entries are rendered or serialized.
    /// </summary>
    List<object> m_oData = new List<object>();

    public IcChatInfoData()
    {
        
    }

    public bool HaveData()
    {
        return m_oData.Count > 0 ? true : false;
    }

    public void AddData( object pData )
    {
        // A fourth or later entry is dropped without notice, and this includes entries added by
        // ReadInfo.
        if (m_oData.Count < 3)
        {
            m_oData.Add(pData);
        }
    }

    /// <summary>
    /// Only the first entry is checked: item 20051 gives 1, item 24086 gives 2, and anything else
    /// gives 0, including an empty list or a first entry that is not an item.
    /// </summary>
    public int GetitemID()
    {
        int itemId = 0;
        if (HaveData())
        {
            object obj = m_oData[0];

            if (obj is CIsObject)
            {
                itemId = (obj as CIsObject).m_pItem.m_iItemID;
               
            }
        }
        if (itemId == 20051)
            return 1;
        if (itemId == 24086)
            return 2;
        return 0;
    }

    public void Clear()
    {
        m_oData.Clear();
    }

    /// <summary>
    /// Returns the field itself, so callers that change the returned list change this instance.
    /// </summary>
    public List<object> GetDatalist()
    {
        return m_oData;
    }
    
    //文本信息拼贴
    public string GetDataMsg()
    {
        string msg = string.Empty;

        // While an activity id is set (not -1), a chat with channel 0 and empty strings is sent
        // and the returned text stays empty; the attachments are not rendered.
        if (CGameWorld.GetActiveDataManage().m_HuodongId != -1)
        {
            stTeSeActive active = CGameWorld.GetActiveDataManage().FindTeseActive(CGameWorld.GetActiveDataManage().m_HuodongId);
            if (active != null)
            {
                msg += string.Empty;
            }
            CGameWorld.GetGameHandler().SendChat(0, string.Empty, string.Empty);

            return msg;

        }
        // The same short path applies when a red-packet type is pending, and it is checked only
        // after the activity case.
        if (IcCommonUIManager.Instance.m_iHongbaoType != -1)
        {
            CGameWorld.GetGameHandler().SendChat(0, string.Empty, string.Empty);
            return msg;
        }

        // Entries are appended in list order; two plain items named A and B give
        // "[url=1][u]A[/u][/url][url=1][u]B[/u][/url]".
        foreach (object it in m_oData)
        {
            if (it is CIsObject)
            {
                CIsObject obj = it as CIsObject;
                if (obj.m_pItem.m_iItemID == 20051)//传送符
                {
                    string roleName = CGameWorld.MainRole().GetName();
                    IcMapSetting ms = CGameWorld.GetSceneManager().GetMapSetting(CGameWorld.MainRole().m_iMapId);
                    // A missing map setting for the main role throws away the whole message, even
                    // text already built from earlier entries.
                    if (ms == null)
                        return string.Empty;
                    string mapName = ms.name;
                    msg = msg + string.Format(Language.Get("Chat_CountryMoveLink_1"), roleName, mapName);
                }
                else if(obj.m_pItem.m_iItemID == 24086)
                {
                    string roleName = CGameWorld.MainRole().GetName();
                    msg = msg + string.Format(Language.Get("Chat_CollectRedbag_2"), roleName, CGameWorld.GetRoleManager().m_HongbaoSendStr);
                }
                else
                {
                    msg = msg + string.Format("[url=1][u]{0}[/u][/url]", obj.QualityName);
                    // ChatSpecialObjName keeps growing with each quality name and is not reset
                    // here.
                    CGameWorld.GetUIDataManager().ChatSpecialObjName = CGameWorld.GetUIDataManager().ChatSpecialObjName + obj.QualityName;
                }
            }
            else if (it is CBaseCreature)
            {
                // Characters use url=0 and items use url=1, which lets the two link kinds be told
                // apart.
                msg = msg + "[url=0][u]" + (it as CBaseCreature).GetName() + "[/u][/url]";
            }
        }
        return msg;
    }

    /// <summary>
    /// Layout is 10, channel, entry count, then each entry's own chat data; the list is cleared
    /// once written.
    /// </summary>
    public void WriteInfo(CG_CmdPacket pPacket, sbyte channel )
    {
        pPacket.WriteByte(10);
        pPacket.WriteByte(channel);
        pPacket.WriteShort((short)m_oData.Count);

        foreach (object it in m_oData)
        {
            if (it is CIsObject)
            {
                (it as CIsObject).WriteChatInfo(pPacket);
            }
            else if (it is CBaseCreature)
            {
                (it as CBaseCreature).WriteChatInfo(pPacket);
            }
        }

        Clear();
    }
    /// <summary>
    /// Fixed header with count 1 and node type 3, then the object id of each item entry as an int.
    /// </summary>
    public void TheStateSignal(CG_CmdPacket pPacket)
    {
        pPacket.WriteByte(10);
        pPacket.WriteByte(0);
        pPacket.WriteShort(1);
        pPacket.WriteByte(3);
        foreach(object it in m_oData)
        {
            if(it is CIsObject)
            {
                pPacket.WriteInt((int)(it as CIsObject).m_oId);
            }
        }
        Clear();
    }
    /// <summary>
    /// Takes its channel from the common UI manager and writes node type 5, then the role manager's
    /// red-packet string, then item ids.
    /// </summary>
    public void UseHongbaoState(CG_CmdPacket pPacket)
    {
        pPacket.WriteByte(10);
        pPacket.WriteByte((sbyte)(IcCommonUIManager.Instance.m_hongbaoSendChannel));
        pPacket.WriteShort(1);
        pPacket.WriteByte(5);
        pPacket.WriteString(CGameWorld.GetRoleManager().m_HongbaoSendStr);
        foreach (object it in m_oData)
        {
            if (it is CIsObject)
            {
                pPacket.WriteInt((int)(it as CIsObject).m_oId);
            }
        }
        Clear();
    }
    /// <summary>
    /// Builds and sends its own packet on MapNet instead of filling a caller's packet; eventId is
    /// cast to a byte. The list is cleared even when no net is present.
    /// </summary>
    public void WriteHongbao( int eventId )
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort(CmdDefine.c2r_chat);
            pPacket.WriteByte(CmdDefine.CHAT_LVL_USEGETHONGBAO);
            pPacket.WriteByte((byte)(eventId));
            net.Send(pPacket);
        }
        Clear();
    }

    public void WriteGuildHongbao(int ievent)
    {
        int count = CGameWorld.GetRoleManager().m_NowGuildHongbaoInfo.m_iGeShu;
        int value = CGameWorld.GetRoleManager().m_NowGuildHongbaoInfo.m_iBalance;
        // The event value is shifted down by 4 before sending, so 6 goes out as 2; the packet
        // count is also cast to a byte.
        ievent -= 4;
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            pPacket.WriteShort(CmdDefine.c2r_chat);
            pPacket.WriteByte(CmdDefine.CHAT_CHANNEL_GUILD);
            pPacket.WriteByte((byte)(count));
            pPacket.WriteInt(value);
            pPacket.WriteByte((byte)(ievent));
            pPacket.WriteString(CGameWorld.GetRoleManager().m_HongbaoSendStr);
            net.Send(pPacket);
        }
        Clear();
    }
    /// <summary>
    /// Node type 4 with an int event id; the list is not read but is still cleared.
    /// </summary>
    public void WriteEvent( CG_CmdPacket pPacket, int eventId  )
    {
        pPacket.WriteByte(10);
        pPacket.WriteByte(0);
        pPacket.WriteShort(1);
        pPacket.WriteByte(4);
        pPacket.WriteInt(eventId);
        Clear();
    }
    /// <summary>
    /// Reads nodes one after another from the packet's current position. Returns true only when all
    /// nodes are items or roles. A null packet, a failed item read, or any other node type gives
    /// false.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket, string name, int ichannel)
    {
        if (pPacket == null)
        {
            return false;
        }
        int nCount = pPacket.ReadShort();
        sbyte dataType = 0;
        for (int i = 0; i < nCount; i++)
        {
            dataType = pPacket.ReadSByte();
            switch ((eChatNodeDataType)dataType)
            {
                case eChatNodeDataType.eChatNodeDataItem:
                    {
                        int objId = pPacket.ReadInt();
                        // An id of zero or less means no item body follows, so only the id is
                        // consumed.
                        if (objId > 0)
                        {
                            CIsObject pObject = new CIsObject();
                            if (!pObject.ReadDataInfo(pPacket, 0))
                            {
                                pObject = null;
                                // Entries added before this failure stay in the list.
                                return false;
                            }
                            AddData(pObject);
                        }
                    }
                    break;
                case eChatNodeDataType.eChatNodeDataRole:
                    {
                        CBaseCreature creature = new CBaseCreature();
                        if (creature.ReadChatInfo(pPacket))
                        {
                            AddData(creature);
                        }
                        else
                        {
                            creature = null;
                        }
                    }
                    break;
                case eChatNodeDataType.eChatNodeDataPet:
                    {
                        // Logs a warning and reads nothing more for this node.
                        IcLog.LogWarning("eChatNodeDataPet unimplemented.");                       
                    }
                    break;
                case eChatNodeDataType.eChatNodeDataPlace:
                    {
                        // Place body: int territory id, then short map id, x and y; an unknown map
                        // gives an empty map name.
                        int territorialId = pPacket.ReadInt();
                        int mapId = pPacket.ReadShort();
                        int xPos = pPacket.ReadShort();
                        int yPos = pPacket.ReadShort();
                        IcMapSetting placeMs = CGameWorld.GetSceneManager().GetMapSetting(mapId);
                        string mapName = placeMs != null ? placeMs.name : string.Empty;


                        if (territorialId > 0)
                        {
                            TheStateSignalBall ball = new TheStateSignalBall();
                            ball.m_id = territorialId;
                            ball.m_describe = string.Format(Language.Get("Chat_CountryMoveLink_2"), name, mapName);
                            ball.m_ix = xPos;
                            ball.m_iy = yPos;
                            IcCommonUIManager.Instance.CityHandUIManage.AddTssList(ball);
                            // The signal ball is always queued, but the refresh runs only when the
                            // territory differs from the main role's m_iDataId.
                            if (territorialId != CGameWorld.MainRole().m_iDataId)
                            {
                                IcCommonUIManager.Instance.CityHandUIManage.UpdateTheStateSignal();
                            }
                            string message2 = string.Format(Language.Get("Chat_CountryMoveLink_1"), name, mapName);
                            CGameWorld.GetUIManager().GetChatUIData().SendSystem(message2, territorialId, -100);
                        }
                        // A place node always ends parsing, even when its territory id is zero or
                        // less.
                        return false;
                    }
                case eChatNodeDataType.eChatNodeDataEvent:
                    {
                        int eventId = pPacket.ReadInt();
                        // When FindTeseActive finds nothing, no ball is queued and the system
                        // message is sent with empty text.
                        int minLvl = pPacket.ReadShort();
                        if (eventId > 0)
                        {
                            TheStateSignalBall ball = new TheStateSignalBall();
                            ball.m_id = eventId;
                            stTeSeActive teSeActive = CGameWorld.GetActiveDataManage().FindTeseActive(eventId);
                            string allMsg = string.Empty;

                            if (teSeActive != null)
                            {
                                ball.m_describe = string.Format(Language.Get("Chat_ActivityCanEnroll"), teSeActive.m_name, minLvl, teSeActive.m_CanjiaNum);
                                IcCommonUIManager.Instance.CityHandUIManage.AddTssList(ball);
                                allMsg = string.Format(Language.Get("Chat_ActivityCanEnroll"), teSeActive.m_name, minLvl, teSeActive.m_CanjiaNum);
                            }
                            CGameWorld.GetUIManager().GetChatUIData().SendSystem(allMsg, eventId, -100, name);
                        }
                        return false;
                    }
                case eChatNodeDataType.eChatNodeDataHongBao:
                    {
                        int allMoney = pPacket.ReadInt();
                        int type = pPacket.ReadByte();
                        string wish = string.Empty;
                        string allMsg = string.Empty;
                        int gongxian = 0;
                        // The body depends on type: type 0 adds a wish string, type 2 adds a wish
                        // and a byte flag, and other types carry only money and type. Type 2 with
                        // flag 1 uses Chat_InfoOfRedBag_1.
                        if (type == 2 || type == 0)
                        {
                            wish = pPacket.ReadString();
                        }
                        if (type == 2)
                        {
                            gongxian = pPacket.ReadByte();
                        }
                        string msg = string.Empty;
                        if (type == 0)
                        {
                            msg = string.Format(Language.Get("Chat_AndSay"), wish);
                            allMsg = string.Format(Language.Get("Chat_CollectRedbag_1"), name, msg);
                        }
                        else if (type == 2)
                        {
                            if (gongxian == 1)
                            {
                                msg = string.Format(Language.Get("Chat_InfoOfRedBag_1"), wish);
                            }
                            else
                            {
                                msg = string.Format(Language.Get("Chat_InfoOfRedBag_2"), wish);
                            }
                            allMsg = string.Format(Language.Get("Chat_CollectRedbag_3"), name, msg);
                        }
                        else
                        {
                            msg = string.Empty;
                            allMsg = string.Format(Language.Get("Chat_CollectRedbag_4"), name, msg);
                        }
                        // The pending red-packet string is cleared before the message is
                        // dispatched.
                        CGameWorld.GetRoleManager().m_HongbaoSendStr = string.Empty;
                        CGameWorld.GetUIManager().GetChatUIData().SendHongbaoMessage(allMsg, allMoney, -10, name, ichannel, type);
                    }
                    return false;
                // An unknown node type stops parsing, because its body length is not known.
                default:
                    {
                    }
                    return false;

            }
        }
        // Reached only after every node was an item or a role.
        return true;
    }
}
