/*
 * Holds the client's friend state and converts between it and social-command packets. That state
 * is a list of friend and flagged entries, pending friend messages, and strFeiFriendInfo entries.
 * The Send methods write ENetCmd.NETCMD_SOCIAL, a subcommand byte and its fields on the login
 * connection, and send nothing when no connection or packet is available. ReceFriendData reads a
 * subcommand byte and dispatches on it. List and add replies go through AddFriend, message replies
 * go through DoMsg into m_oFriendMsg, and the others queue tips or call the social panel.
 * Blacklist removal takes two steps: subcommand 10 sets a shared flag and requests a delete, and
 * the subcommand 11 reply checks that flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcSocialityData
{
    // 好友数据
    public List<IcFriendData> m_oListFriend = new List<IcFriendData>();
    // 好友信息
    public List<strFriendMsg> m_oFriendMsg = new List<strFriendMsg>();
    // 好友申请信息
    public int m_iInvitedId = 0;
    // 信号处理
    public int m_iUseType = 0;
    // 飞升预选的好友
    public List<strFeiFriendInfo> m_oFeiInfo = new List<strFeiFriendInfo>();
    #region 发送信息
    /// <summary>
    /// Name-based request. An empty name is rejected; otherwise it writes subcommand 5, a zero id,
    /// the message text and then the name.
    /// </summary>
    public void SendQingQiuAdd(string strName, string strInfo)
    {
        if (string.IsNullOrEmpty(strName))
        {
            return;
        }
        CNet kNet = CGameWorld.GetApp().LoginNet;
        if (kNet != null)
        {
            CG_CmdPacket pPacket = kNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_SOCIAL);
                pPacket.WriteByte(5);
                pPacket.WriteInt(0);
                pPacket.WriteString(strInfo);
                pPacket.WriteString(strName);
                kNet.Send(pPacket);
            }
        }
    }
    /// <summary>
    /// Id-based request. Ids below 1 are rejected; otherwise it writes subcommand 5, the id and the
    /// text, with no name field.
    /// </summary>
    public void SendQingQiuAdd(int iTarId, string strInfo)
    {
        if (iTarId < 1)
        {
            return;
        }
        CNet kNet = CGameWorld.GetApp().LoginNet;
        if ( kNet != null)
        {
            CG_CmdPacket pPacket = kNet.BeginWrite();
            if ( pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_SOCIAL);
                pPacket.WriteByte(5);
                pPacket.WriteInt(iTarId);
                pPacket.WriteString(strInfo);
                kNet.Send(pPacket);
            }
        }
    }
    /// <summary>
    /// Writes subcommand 7 when agreeing and 8 otherwise, then the target id. It returns true only
    /// when a packet was sent, and IcFriendMsgItemControl uses that result to decide whether to
    /// drop the message.
    /// </summary>
    public bool SendQingQiuReplay( int iTarId, bool bAgree)
    {
        CNet kNet = CGameWorld.GetApp().LoginNet;
        if (kNet != null)
        {
            CG_CmdPacket pPacket = kNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_SOCIAL);
                if (bAgree)
                {
                    pPacket.WriteByte(7);
                }
                else
                {
                    pPacket.WriteByte(8);
                }
                pPacket.WriteInt(iTarId);
                kNet.Send(pPacket);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Writes subcommand 11 and the target id. ReceFriendData's subcommand 10 handler calls this
    /// after a blacklist removal.
    /// </summary>
    public bool SendDeleteFriend(int iTarId)
    {
        CNet kNet = CGameWorld.GetApp().LoginNet;
        if (kNet != null)
        {
            CG_CmdPacket pPacket = kNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_SOCIAL);
                pPacket.WriteByte(11);
                pPacket.WriteInt(iTarId);
                kNet.Send(pPacket);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Writes subcommand 4, the target id and the text.
    /// </summary>
    public void SendSayFriend( int iTarId, string strInfo)
    {
        CNet kNet = CGameWorld.GetApp().LoginNet;
        if (kNet != null)
        {
            CG_CmdPacket pPacket = kNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_SOCIAL);
                pPacket.WriteByte(4);
                pPacket.WriteInt(iTarId);
                pPacket.WriteString(strInfo);
                kNet.Send(pPacket);
            }
        }
    }
    /// <summary>
    /// When the current map's id is above 10000, a tip is queued and nothing is sent. Otherwise it
    /// writes subcommand 49, the id and iAns cast to a byte, so 300 would go out as 44.
    /// </summary>
    public void AnsForFei(int dataid, int iAns)
    {
        CBaseMap pMap = CGameWorld.GetMap();
        if (pMap != null && pMap.m_iId > 10000)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_Sociality_1"));
            return;
        }
        CNet kNet = CGameWorld.GetApp().LoginNet;
        if (kNet != null)
        {
            CG_CmdPacket pPacket = kNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_SOCIAL);
                pPacket.WriteByte(49);
                pPacket.WriteInt(dataid);
                pPacket.WriteByte((byte)iAns);
                kNet.Send(pPacket);
            }
        }
    }

    /// <summary>
    /// 发送黑名单相关信息，具体增加or删除
    /// </summary>
    /// <param name="strName">名字</param>
    /// <param name="iTarId">玩家Id</param>
    /// <param name="bAdd">增加or删除</param>
    /// <returns></returns>
    public bool SendBlackFriend(string strName, int iTarId, bool bAdd)
    {
        // Returns false for an empty name, even for removal, where only the id is written. Adding
        // writes subcommand 31 with the same layout as the name-based request; removing writes
        // subcommand 10, the id and a short 2.
        if (string.IsNullOrEmpty(strName))
        {
            return false;
        }
        CNet kNet = CGameWorld.GetApp().LoginNet;
        if (kNet != null)
        {
            CG_CmdPacket pPacket = kNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ENetCmd.NETCMD_SOCIAL);
                if (bAdd)
                {
                    pPacket.WriteByte(31);
                    pPacket.WriteInt(0);
                    pPacket.WriteString(string.Empty);
                    pPacket.WriteString(strName);
                }
                else
                {
                    pPacket.WriteByte(10);
                    pPacket.WriteInt(iTarId);
                    pPacket.WriteShort(2);
                }
                kNet.Send(pPacket);
                return true;
            }
        }
        return false;
    }

    public void SendGetTiLi(int iTarId)
    {

    }
    #endregion
    #region 数据处理
    /// <summary>
    /// Empties the friend list and the message list; m_oFeiInfo and m_iInvitedId are left as they
    /// are.
    /// </summary>
    public void ClearAllData()
    {
        ClearAllFriend();
        m_oFriendMsg.Clear();
    }
    void ClearAllFriend()
    {
        m_oListFriend.Clear();
    }

    /// <summary>
    /// Rejects null and refuses new entries once m_oListFriend holds 60. The whole list is
    /// re-sorted with Compare after every add, so adds keep it in Compare order.
    /// </summary>
    bool AddFriend(IcFriendData pFriend)
    {
        if (pFriend == null)
        {
            return false;
        }
        if (m_oListFriend.Count >= 60)
        {
            return false;
        }
        m_oListFriend.Add(pFriend);
        m_oListFriend.Sort(Compare);
        return true;
    }

    public int GetFriendNum()
    {
        return m_oListFriend.Count;
    }

    /// <summary>
    /// Linear search that returns the first entry with the id, or null.
    /// </summary>
    public IcFriendData FindFriend(int iId)
    {
        for (int i = 0; i < m_oListFriend.Count; i++)
        {
            if (m_oListFriend[i].m_iDataId == iId)
            {
                return m_oListFriend[i];
            }
        }
        return null;
    }

    public IcFriendData FindFriendByName(string szName)
    {
        for (int i = 0; i < m_oListFriend.Count; i++)
        {
            if (m_oListFriend[i].m_strName == szName)
            {
                return m_oListFriend[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false when no entry has the id; otherwise passes the state and flag to that entry's
    /// SetState.
    /// </summary>
    public bool UpdateFriendState(int iId, int iState, bool bAdd)
    {
        IcFriendData pFriend = FindFriend(iId);
        if (pFriend == null)
        {
            return false;
        }
        pFriend.SetState(iState, bAdd);
        return true;
    }

    /// <summary>
    /// Reads the id and, only for a known entry, the signed line byte. Returns the entry's
    /// UpdateLine result, or false for an unknown id.
    /// </summary>
    public bool FriendUpLine(CG_CmdPacket pPacket)
    {
        int iId = pPacket.ReadInt();
        IcFriendData pFriend = FindFriend(iId);
        if (pFriend == null)
        {
            return false;
        }
        sbyte iLine = pPacket.ReadSByte();
        return pFriend.UpdateLine(iLine);
    }

    /// <summary>
    /// Removes only the first entry with the id and reports whether one was found.
    /// </summary>
    public bool RemoveFriend(int iId)
    {
        for (int i = 0; i < m_oListFriend.Count; i++)
        {
            if (m_oListFriend[i].m_iDataId == iId)
            {
                m_oListFriend.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a new sorted list. With bFriend true it holds entries whose IsState(2) is false;
    /// with bFriend false, those where it is true. bCheckLine also drops entries whose m_iLine is
    /// 0, and null entries are skipped.
    /// </summary>
    public List<IcFriendData> GetFriendList(bool bFriend = true, bool bCheckLine = false)
    {
        List<IcFriendData> oList = new List<IcFriendData>();
        for (int i = 0; i < m_oListFriend.Count; i++)
        {
            if ( m_oListFriend[i] != null && bFriend != m_oListFriend[i].IsState(2))
            {
                if (bCheckLine && m_oListFriend[i].m_iLine == 0)
                {
                    continue;
                }
                else
                {
                    oList.Add(m_oListFriend[i]);
                }
            }
        }
        oList.Sort(Compare);
        return oList;
    }

    /// <summary>
    /// Counts the same selection as GetFriendList, without the line filter.
    /// </summary>
    public int GetFriendCount(bool bFriend = true)
    {
        int iCount = 0;
        for (int i = 0; i < m_oListFriend.Count; ++i)
        {
            if (m_oListFriend[i] == null)
            {
                continue;
            }
            if (bFriend != m_oListFriend[i].IsState(2))
            {
                iCount += 1;
            }
        }
        return iCount < 0 ? 0 : iCount;
    }

    static private int Compare(IcFriendData x, IcFriendData y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (y == null)
            {
                return -1;
            }
        }
        if (x.m_iLine > y.m_iLine)
        {
            return -1;
        }
        else if (x.m_iLine < y.m_iLine)
        {
            return 1;
        }
        else
        {
            if (x.m_iLevel > y.m_iLevel)
            {
                return -1;
            }
            else if (x.m_iLevel < y.m_iLevel)
            {
                return 1;
            }
        }
        return 0;
    }
    #endregion
    #region 客户端接收处理信息
    /// <summary>
    /// Returns false for a null packet or when a subcommand 31 entry cannot be added. Every other
    /// subcommand returns true, including unhandled ones, which are only logged.
    /// </summary>
    public bool ReceFriendData(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        sbyte iSubCmd = pPacket.ReadSByte();
        switch (iSubCmd)
        {
            case 2://好友列表
                {
                    // A full list replaces the stored one. The count is read as a signed byte, so
                    // a value above 127 reads as negative and no entries are read. Entries beyond
                    // the 60-entry cap are discarded.
                    ClearAllFriend();
                    sbyte iCount = pPacket.ReadSByte();
                    for (sbyte i = 0; i < iCount; ++i)
                    {
                        IcFriendData pFriend = new IcFriendData();
                        pFriend.ReadCmd(pPacket);
                        if (!AddFriend(pFriend))
                        {
                            pFriend = null;
                        }
                    }
                }
                break;
            case 5://好友消息
                {
                    DoMsg(5, pPacket);
                }
                break;
            case 27:
                {
                    IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_NoFriend));
                }
                break;
            case 4:
                {
                    DoMsg(4, pPacket);
                }
                break;
            case 7://加列表
                {
                    IcFriendData pFriend = new IcFriendData();
                    pFriend.ReadCmd(pPacket);
                    // On a successful add, a tip with the name is queued. If the social panel
                    // exists, it is pointed at the social view and re-initialised.
                    if ( AddFriend(pFriend))
                    {
                        // 发送已经添加了好友的信息
                        string szName = string.Format(Language.Get("FormatAddFriendOk"), pFriend.m_strName);
                        IcMessageQueue.PushMessage(szName);

                        if (IcCommonUIManager.Instance.SocialityPanelManage != null)
                        {
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Sociality;
                            IcCommonUIManager.Instance.SocialityPanelManage.InitTrigger();
                        }
                    }
                }
                break;
            case 8://拒绝好友
                {
                    string szTitle = pPacket.ReadString();
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatUnAgreeAddFriend"),szTitle));
                }
                break;
            case 13:
                {
                    IcMessageBox.ShowMessage(Language.Get("TextNoPlayer"));
                }
                break;
            case 55:
                {
                    // Only values 0 and 1 show a box; any other value is read and ignored.
                    sbyte bListId = pPacket.ReadSByte();
                    switch (bListId)
                    {
                        case 0:
                            {
                                IcMessageBox.ShowMessage(Language.Get("TextMyFriendFull"));
                            }
                            break;
                        case 1:
                            {
                                IcMessageBox.ShowMessage(Language.Get("TextOtherFriendFull"));
                            }
                            break;
                    }
                }
                break;
            //返回玩家升级
            case 30:
                {
                    int iDataId = pPacket.ReadInt();
                    short iLevel = pPacket.ReadShort();
                    IcFriendData sp = FindFriend(iDataId);
                    if ( sp == null)
                    {
                        break;
                    }
                    // Only the stored level changes and the list is not re-sorted here, though
                    // GetFriendList sorts its copy on every call.
                    sp.m_iLevel = iLevel;
                }
                break;
            //好友上线
            case 1:
            case 3:
                {
                    // Subcommands 1 and 3 share one layout: an id, then a signed line byte.
                    FriendUpLine(pPacket);
                }
                break;
            //返回添加黑名单消息
            case 31:
                {
                    IcFriendData pBlack = new IcFriendData();
                    pBlack.ReadCmd(pPacket);
                    // An unknown id is added as a new entry. A known one gets state 2 set on its
                    // existing entry, so the same id is not stored twice by this branch.
                    if (FindFriend(pBlack.m_iDataId) == null)
                    {
                        if (!AddFriend(pBlack))
                        {
                            pBlack = null;
                            return false;
                        }
                    }
                    else
                    {
                        UpdateFriendState(pBlack.m_iDataId, 2, true);
                    }
                    if (IcCommonUIManager.Instance.SocialityPanelManage)
                    {
                        IcCommonUIManager.Instance.SocialityPanelManage.InitTrigger();
                    }
                    string szBackFriend = string.Format(Language.Get("FormatAddBackFriendOk"),
                        pBlack.m_strName);
                    IcMessageQueue.PushMessage(szBackFriend);
                }
                break;
            case 10://移出黑名单
                {
                    int iTarId = pPacket.ReadInt();
                    short iList = pPacket.ReadShort();

                    // The entry is removed locally at once. The flag marks the coming subcommand
                    // 11 reply as belonging to this removal, and SendDeleteFriend requests that
                    // reply.
                    RemoveFriend(iTarId);

                    CGameWorld.GetUIDataManager().BRemoveBlacklist = true;

                    CGameWorld.GetSocialityData().SendDeleteFriend(iTarId);
                }
                break;
            case 14://请求添加好友的结果
                {
                    // The EWaitTypeFriend wait is closed before anything is read; the id and the
                    // result byte then go to the panel's Sendback.
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeFriend);
                    int iTarId = pPacket.ReadInt();
                    int iAagree = pPacket.ReadByte();
                    if (IcCommonUIManager.Instance.SocialityPanelManage)
                    {
                        IcCommonUIManager.Instance.SocialityPanelManage.Sendback(iTarId,iAagree);
                    }


                }
                break;
            case 11://删除好友
                {
                    int iTarId = pPacket.ReadInt();
                    //如果是黑名单进来的删除消息则只删除 不发文字
                    if (!CGameWorld.GetUIDataManager().BRemoveBlacklist)
                    {
                        // The name is looked up before removal so the tip can include it. The tip
                        // and the panel refresh happen only if an entry was actually removed.
                        IcFriendData pFriendData = FindFriend(iTarId);
                        string fm = string.Empty;
                        if (pFriendData != null)
                        {
                            fm = string.Format(Language.Get("FormatDeleteFriendOk"), pFriendData.m_strName);
                        }
                        if (RemoveFriend(iTarId))
                        {
                            IcMessageQueue.PushMessage(fm);
                            if (IcCommonUIManager.Instance.SocialityPanelManage)
                            {
                                IcCommonUIManager.Instance.SocialityPanelManage.InitTrigger();
                            }
                        }
                    }
                    else
                    {
                        // The flag is reset here, so only the one reply that follows a subcommand
                        // 10 takes this branch. The panel is pointed at the blacklist view.
                        CGameWorld.GetUIDataManager().BRemoveBlacklist = false;
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_BlackList;
                        if (IcCommonUIManager.Instance.SocialityPanelManage)
                        {
                            IcCommonUIManager.Instance.SocialityPanelManage.InitTrigger();
                        }
                        IcMessageQueue.PushMessage(Language.Get("TextBtn_Delete"));
                    }
                    
                }
                break;
            case 56:
                {
                    IcMessageBox.ShowMessage(Language.Get("TextNoPlayer"));
                }
                break;
            case 6:
                {
                    // A batch of messages, each a type byte followed by the DoMsg fields. DoMsg
                    // reads every field of a message even when it rejects it, which leaves the
                    // packet positioned on the next message.
                    short iCount = pPacket.ReadShort();
                    for (short i = 0; i < iCount; ++i)
                    {
                        sbyte iType = pPacket.ReadSByte();
                        if (!DoMsg(iType, pPacket))
                        {
                            continue;
                        }
                    }
                }
                break;
            case 62://收到查找的玩家数据
                {
                    IcSocialityPanelManage pManage = IcCommonUIManager.Instance.SocialityPanelManage;
                    if (pManage != null)
                    {
                        // Subcommand 62 passes false and 63 passes true to the same panel reader.
                        pManage.ReadFriendSelect(pPacket,false);
                    }
                }
                break;
            case 63://收到推荐好友
                {
                    IcSocialityPanelManage pManage = IcCommonUIManager.Instance.SocialityPanelManage;
                    if (pManage != null)
                    {
                        pManage.ReadFriendSelect(pPacket,true);
                    }
                }
                break;
            case 47:
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_Sociality_2"));
                }
                break;
            case 49:// 飞升信号
                {
                    int iTarId = pPacket.ReadInt();
                    string strInfo = pPacket.ReadString();
                    // The string read from the packet is stored as the new entry's name.
                    AddFeiFriendEvent(iTarId, strInfo);
                }
                break;
            case 48:// 飞升回复
                {
                    int iRid = pPacket.ReadByte();
                    // Example: 4 queues a tip and closes the social panel. 0 and 2 each queue
                    // their own tip and call getback, and any other value only calls getback.
                    if(iRid == 4)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_Sociality_3"));
                        if (IcCommonUIManager.Instance.SocialityPanelManage != null)
                        {
                            IcCommonUIManager.Instance.SocialityPanelManage.CloseUi();
                        }
                    }
                    else if (iRid == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_Sociality_4"));
                    }
                    if (iRid != 4)
                    {
                        if (iRid == 2)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_Sociality_5"));
                        }
                        if (IcCommonUIManager.Instance.CityHandUIManage != null)
                        {
                            IcCommonUIManager.Instance.CityHandUIManage.getback();
                        }
                    }
                }
                break;
            case 51://好友申请信息
                {
                    int iResult = pPacket.ReadByte();
                    string iName = pPacket.ReadString();
                    int iDataId = pPacket.ReadInt();
                    // Results 0 and 2 each queue a tip naming the player. Whatever the result,
                    // m_iInvitedId is reset to 0 when it equals the reported id.
                    if (iResult == 0)
                    {
                        string title = string.Format(Language.Get("Tips_Sociality_6"), iName);
                        IcMessageQueue.PushMessage(title);
                    }
                    else if (iResult == 2)
                    {
                        string title = string.Format(Language.Get("Tips_Sociality_7"), iName);
                        IcMessageQueue.PushMessage(title);
                    }
                    if (CGameWorld.GetSocialityData().m_iInvitedId == iDataId)
                    {
                        CGameWorld.GetSocialityData().m_iInvitedId = 0;
                    }
                }
                break;
            default:
                {
                    IcLog.LogError(string.Format("unhandled l2c_friend_command command= {0}", iSubCmd));
                }
                break;
        }
        return true;
    }


    bool DoMsg(sbyte iType, CG_CmdPacket pPacket)
    {
        // For type 4 the sender name comes from the local friend list; other types carry it in the
        // packet.
        int iDataId = pPacket.ReadInt();
        string szName = string.Empty;
        if (iType != 4)
        {
            szName = pPacket.ReadString();
        }
        else
        {
            IcFriendData pFriend = FindFriend(iDataId);
            if (pFriend != null)
            {
                szName = pFriend.m_strName;
            }
            else
            {
                // For an unknown type-4 sender, the text and time are still read, so the next
                // message in a batch starts at the right place.
                pPacket.ReadString();
                pPacket.ReadInt();
                return false;
            }
        }
        string szInfo = pPacket.ReadString();
        int iTime = pPacket.ReadInt();
        // Messages with no name are dropped. An empty text is replaced only for type 5, by the
        // name in NGUI colour markup followed by the TextOtherAddFriend text.
        if (string.IsNullOrEmpty(szName))
        {
            return false;
        }
        if (string.IsNullOrEmpty(szInfo))
        {
            if (iType == 5)
            {
                szInfo = string.Format("[00ffff]{0}[-]{1}", szName, Language.Get("TextOtherAddFriend"));
            }
            else
            {
                return false;
            }
        }
        AddFriendMsgEvent(iType, iDataId, szName, szInfo, iTime);
        return true;
    }

    void AddFriendMsgEvent(sbyte iType, int iTarId, string strName, string strInfo, int iTime)
    {
        strFriendMsg pMsg = new strFriendMsg();
        pMsg.m_iType = iType;
        pMsg.m_iTarId = iTarId;
        pMsg.m_strTarName = strName;
        pMsg.m_strInfo = strInfo;
        pMsg.m_iDoTime = iTime;
        // Any stored message for the same target blocks the new one, whatever its type, so the
        // first message per target is the one kept.
        for (int i = 0; i < m_oFriendMsg.Count; ++i)
        {
            if ( m_oFriendMsg[i] != null &&  m_oFriendMsg[i].m_iTarId == iTarId)
            {
                return;
            }
        }
        m_oFriendMsg.Add(pMsg);
        // The city UI updates its friend button only when a message was actually added.
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.UpdateFriendButton();
        }
    }

    void AddFeiFriendEvent(int iDataId, string strName)
    {
        strFeiFriendInfo pInfo = new strFeiFriendInfo();
        pInfo.m_iDataId = iDataId;
        pInfo.m_strName = strName;
        // Duplicates are filtered only as far as strFeiFriendInfo's equality recognises them; the
        // button update runs either way.
        if (!m_oFeiInfo.Contains(pInfo))
        {
            m_oFeiInfo.Add(pInfo);
        }
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.UpdateFeiFriendButton();
        }
    }


    /// <summary>
    /// Returns the first stored message of the type, or null.
    /// </summary>
    public strFriendMsg GetFriendTopMsg(sbyte iType)
    {
        strFriendMsg pMsg = null;
        for (int i = 0; i < m_oFriendMsg.Count; ++i)
        {
            pMsg = m_oFriendMsg[i];
            if (pMsg != null && pMsg.m_iType == iType)
            {
                return pMsg;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes only the first message for the target.
    /// </summary>
    void FreeFriendMsg(int iTarId)
    {
        for (int i = 0; i < m_oFriendMsg.Count; ++i)
        {
            if ( m_oFriendMsg[i] != null &&  m_oFriendMsg[i].m_iTarId == iTarId)
            {
                m_oFriendMsg.RemoveAt(i);
                break;
            }
        }
    }

    void FreeAllQingQiuByTiLi()
    {

    }

    /// <summary>
    /// Returns the type of the first message for the target, or 0 when there is none.
    /// </summary>
    public sbyte FindFriendMsg(int iTarId)
    {
        for (int i = 0; i < m_oFriendMsg.Count; ++i)
        {
            if (m_oFriendMsg[i] != null && m_oFriendMsg[i].m_iTarId == iTarId)
            {
                return m_oFriendMsg[i].m_iType;
            }
        }
        return 0;
    }

    /// <summary>
    /// True when any stored message has the type; IsFriendMsgByType does the same for an sbyte
    /// type.
    /// </summary>
    public bool FindFriendMsgByType(int iType)
    {
        for (int i = 0; i < m_oFriendMsg.Count; ++i)
        {
            if ( m_oFriendMsg[i] != null && m_oFriendMsg[i].m_iType == iType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects every message of the type, in stored order, into a new list.
    /// </summary>
    public List<strFriendMsg> GetFriendMsgList(sbyte iType)
    {
        List<strFriendMsg> oList = new List<strFriendMsg>();
        strFriendMsg pMsg = null;
        for (int i = 0; i < m_oFriendMsg.Count; ++i)
        {
            pMsg = m_oFriendMsg[i];
            if (pMsg != null && pMsg.m_iType == iType)
            {
                oList.Add(pMsg);
            }
        }
        return oList;
    }
    public bool IsFriendMsgByType(sbyte iType)
    {
        for (int i = 0; i < m_oFriendMsg.Count; ++i)
        {
            if (m_oFriendMsg[i] != null&& m_oFriendMsg[i].m_iType ==iType )
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
/// <summary>
/// Holds a role id, a role name and a map id.
/// </summary>
public class SignalData
{
	public int m_roleId;
	public string m_roleName;
	public int m_mapId;
}
