/*
 * Keeps the client's list of mail entries keyed by id and exchanges mail requests and replies with
 * the server. Requests are written as packets on the login or map connection. ReceLiPin replaces
 * the whole list, ReceGetLiPin removes one entry by id, and UpLiPin sets the mail button. Bulk
 * actions send one per-mail request for each matching entry, and the local list shrinks only as
 * ReceGetLiPin handles replies. Entries whose first item id equals the GM reward type are labelled
 * for deletion and are left out of collect-all.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 邮件数据结构
/// </summary>
public class stMailInfo
{
    public int m_iId = 0;                        //LiPinId;   
    public int m_FirstiItemId = 0;               //FirstiItemId  
    public int m_FirstiItemNum = 0;              //奖励数量 
    public int m_iTime = 0;                      //到期时间
    public string m_szInfo = string.Empty;       //礼品描述，奖励描述
    public string m_titel = string.Empty;        //标题
    public int m_SeconditemId = 0;               //第二附件
    public int m_SeconditemNum = 0;              //第二附件数量
    public int m_ThriditemId = 0;                //第三附件
    public int m_ThriditemNum = 0;               //第三附件数量
    public stMailInfo()
    {

    }

    public void Remove()
    {
        // Only entries of the GM reward type push a message on removal, and it reuses the button
        // text so the message names the action.
        if (m_FirstiItemId == (int)EMailRewardType.GM )
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMailSucces"), GetButtonString()));
        }
    }

    public string GetButtonString()
    {
        int type = m_FirstiItemId;
        // The GM reward type gets the delete label; every other first item id gets the collect
        // label.
        if (type == (int)EMailRewardType.GM)
        {
            return Language.Get("TextDelete");
        }

        return Language.Get("TextGet");
    }
}

public class IcMailDataManage
{
    /// <summary>
    /// Keyed by each entry's m_iId. AddLiPin uses Dictionary.Add, which throws on a repeated id
    /// instead of replacing the entry.
    /// </summary>
    public Dictionary<int, stMailInfo> m_oLiPin = new Dictionary<int, stMailInfo>();//礼品列表
    /// <summary>
    /// Server time of the last check request. 0 means none has been sent yet, so the next
    /// SendCheckHaveMail sends at once.
    /// </summary>
    public int m_iOldCheckTime = 0;//每300秒检测一次服务器

    public IcMailDataManage()
    {

    }

    public void ClearAll()
    {
        m_oLiPin.Clear();
    }

    public int GetLiPinCount()
    {
        return m_oLiPin.Count;
    }


    public bool AddLiPin(stMailInfo pLiPin)
    {
        if (pLiPin == null)
        {
            return false;
        }

        m_oLiPin.Add(pLiPin.m_iId, pLiPin);

        return true;
    }
    public bool RemoveLiPin(int iId)
    {
        stMailInfo tempMail = null;
        // The entry leaves the dictionary before its Remove runs, so a message is pushed only for
        // ids that were present; an unknown id returns false with no message.
        if (m_oLiPin.TryGetValue(iId, out tempMail))
        {
            m_oLiPin.Remove(iId);
            tempMail.Remove();
            tempMail = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 向服务器请求所有邮件列表
    /// </summary>
    /// <returns></returns>
    public bool SendChaXunMail()
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (null != net)
        {
            // Writes the c2l_even header and the list lookup subcommand, then sends on the login
            // connection.
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(CmdDefine.c2l_even);
                packet.WriteByte(CmdDefine.CSL_LOOK_LIPININFO);

                net.Send(packet);
            }

        }

        return false;
    }

    /// <summary>
    /// 每300秒检测一次
    /// </summary>
    public void SendCheckHaveMail()
    {
        int iTime = CGameWorld.GetApp().serverTime;
        // Throttled by server time: after a send at 1000, the next request goes out at 1300 or
        // later, and calls in between do nothing.
        if (m_iOldCheckTime == 0 || iTime >= m_iOldCheckTime + 300)
        {
            m_iOldCheckTime = iTime;
            CNet loginNet = CGameWorld.GetApp().LoginNet;
            if (null != loginNet)
            {
                CG_CmdPacket packet = loginNet.BeginWrite();
                if (null != packet)
                {
                    packet.WriteShort(CmdDefine.c2l_even);
                    packet.WriteByte(CmdDefine.CSL_LOOK_LIPIN);

                    loginNet.Send(packet);
                }

            }
        }
    }

    //有未读礼品
    public void UpLiPin(CG_CmdPacket pPacket)
    {
        //1有 0没有
        int iType = pPacket.ReadSByte();
        // The signed byte acts as a flag: a positive value passes true to ShowMailButton, and zero
        // or negative passes false. Nothing happens if the city hand UI is absent.
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(iType > 0);
        }
    }

    public void ShowMail()
    {
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),false, false, false);
        IcCommonUIManager.Instance.OpenWindow("mailpanel", false, true);
    }

    /// <summary>
    /// 收到礼品数据
    /// </summary>
    public void ReceLiPin(CG_CmdPacket pPacket)
    {
        // Each reply replaces the whole list, so entries missing from it disappear locally.
        m_oLiPin.Clear();
        //礼品数量
        short iNum = pPacket.ReadByte();
        stMailInfo temp = null;
        // The count is one byte, and each entry's ints and strings are read in a fixed order that
        // must match the packet layout exactly.
        for (int i = 0; i < iNum; i++)
        {
            temp = new stMailInfo();
            temp.m_iId = pPacket.ReadInt();
            temp.m_FirstiItemId = pPacket.ReadInt();
            temp.m_FirstiItemNum = pPacket.ReadInt();
            temp.m_iTime = pPacket.ReadInt();
            temp.m_szInfo = pPacket.ReadString();
            temp.m_titel = pPacket.ReadString();
            temp.m_SeconditemId = pPacket.ReadInt();
            temp.m_SeconditemNum = pPacket.ReadInt();
            temp.m_ThriditemId = pPacket.ReadInt();
            temp.m_ThriditemNum = pPacket.ReadInt();
            AddLiPin(temp);
        }

        if (IcCommonUIManager.Instance.MailPanelManage)
        {
            IcCommonUIManager.Instance.MailPanelManage.CloseWait();
        }
    }

    /// <summary>
    /// 领取/删除成功
    /// </summary>
    /// <param name="pPacket"></param>
    public void ReceGetLiPin(CG_CmdPacket pPacket)
    {
        // The id from the reply is removed locally; when the mail panel exists, its wait is closed
        // and its contents redrawn.
        int iId = pPacket.ReadInt();
        RemoveLiPin(iId);

        if (IcCommonUIManager.Instance.MailPanelManage)
        {
            IcCommonUIManager.Instance.MailPanelManage.CloseWait();
            IcCommonUIManager.Instance.MailPanelManage.ShowMailInfo();
        }
    }

    /// <summary>
    /// 1点击一个邮件按钮
    /// </summary>
    public void ClickOneMail(int iId)
    {
        // Uses the map connection with the c2r_even header, unlike the list requests on the login
        // connection. The mail wait starts only when Send reports success.
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort(CmdDefine.c2r_even);
                packet.WriteByte(CmdDefine.CSL_LOOK_GETLIPIN);
                packet.WriteInt(iId);
                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMail, null);
                }
    
            }

        }
    }


    /// <summary>
    /// 删除所有系统通知类型邮件
    /// </summary>
    /// <returns></returns>
    public bool DeleteAllSysGongGaoMail()
    {
        // Ids are gathered first and one request goes out per GM entry; the local list is not
        // changed here. Returns true when at least one such entry exists.
        bool bCanDel = false;
        List<int> tempList = new List<int>();

        foreach (var tempMail in m_oLiPin.Values)
        {
            if (tempMail != null && tempMail.m_FirstiItemId == (int)EMailRewardType.GM)
            {
                tempList.Add(tempMail.m_iId);
                bCanDel = true;
            }
        }

        for (int i = 0; i < tempList.Count; i++ )
        {
            ClickOneMail(tempList[i]);
        }

        tempList = null;
        return bCanDel;
    }

    public bool GetAllMail()
    {
        bool bCanDel = false;

        List<int> tempList = new List<int>();

        int iNeedGrid = 0;

        //判断背包格子是否满足需求
        foreach (var tempMail in m_oLiPin.Values)
        {
            if (tempMail != null && tempMail.m_FirstiItemId != (int)EMailRewardType.GM)
            {
                tempList.Add(tempMail.m_iId);
                // Only ids above eAward_Type_Max count toward backpack space. For example,
                // attachments needing 2 and 1 slots need 3 in total.
                if (tempMail.m_FirstiItemId > (int)EAwardType.eAward_Type_Max)
                {
                    int itemStackNum = CGameWorld.GetItemManager().GetNeedNum(tempMail.m_FirstiItemId,tempMail.m_FirstiItemNum);
                    iNeedGrid += itemStackNum;
                }

                if (tempMail.m_SeconditemId > (int)EAwardType.eAward_Type_Max)
                {
                    int itemStackNum = CGameWorld.GetItemManager().GetNeedNum(tempMail.m_SeconditemId, tempMail.m_SeconditemNum);
                    iNeedGrid += itemStackNum;
                }

                if (tempMail.m_ThriditemId > (int)EAwardType.eAward_Type_Max)
                {
                    int itemStackNum = CGameWorld.GetItemManager().GetNeedNum(tempMail.m_ThriditemId, tempMail.m_ThriditemNum);
                    iNeedGrid += itemStackNum;
                }

                bCanDel = true;
            }
        }

        IcLog.Log(iNeedGrid);
        // One space check covers the whole batch: with 3 slots needed and 2 empty, nothing is sent
        // and false is returned. With no non-GM entries, nothing is sent and the result is false.
        if(CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < iNeedGrid)
        {
            IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
            return false;
        }

        for (int i = 0; i < tempList.Count; i++)
        {
            ClickOneMail(tempList[i]);
        }        
        tempList = null;
        return bCanDel;
    }
}
