/*
 * Keeps the shop item list received from server packets and pushes updates to the shop UIs.
 * ReadUpdateYZShop replaces the whole list from a refresh packet and derives the remaining refresh
 * time. ReadBuySuccess applies one purchase result to the item at the index the server sends. Both
 * readers must consume fields in the exact order and widths the server writes.
 */
using System;
using System.Collections.Generic;

public class IcYuanZhengShopDataManager
{
    private List<stYuanZhengShopData> m_oAllYuanZhengShopData = new List<stYuanZhengShopData>();
    private int m_leftTime = 0;
    public IcYuanZhengShopDataManager()
    {
    }

    public void ReadUpdateYZShop(CG_CmdPacket pPacket)       // 客户端从包中读取派系商店数据  
    {
        // The list is rebuilt rather than merged, so existing references see it emptied and
        // refilled.
        m_oAllYuanZhengShopData.Clear();    //  每次更新先清空一下原有的列表

        int m_iSystemId = pPacket.ReadShort();
        int m_iRefTime = pPacket.ReadInt();
        // The count is a signed byte, so a negative value reads no items.
        sbyte listLnegth = pPacket.ReadSByte();
        for (int i = 0; i < listLnegth; i++)
        {
            stYuanZhengShopData itemData = new stYuanZhengShopData();
            itemData.ReadData(pPacket);
            m_oAllYuanZhengShopData.Add(itemData);
        }
        m_leftTime = m_iRefTime;
        // The left time is zeroed when the packet's refresh time equals the one stored in the
        // HeiShi entry for this system id.
        if (CGameWorld.GetItemManager().GetHeiShi(m_iSystemId).m_iRefreshTime == m_iRefTime)
        {
            m_leftTime = 0;
        }
        if (IcCommonUIManager.Instance.activityYuanZhengShopUI != null)
        {
            IcCommonUIManager.Instance.activityYuanZhengShopUI.SetShopInfo();
        }
    }

    public int GetLeftTime()
    {
        return m_leftTime;
    }

    // 获取全部派系商店列表信息
    public List<stYuanZhengShopData> GetAllYuanZhengList()
    {
        // Returns the internal list itself, which the next update clears and refills.
        return m_oAllYuanZhengShopData;
    }

    // 读取购买请求返回信息
    public void ReadBuySuccess(CG_CmdPacket pPacket)
    {
        // Any nonzero result shows a failure message, and the index and count bytes are then not
        // read.
        int m_iBackResult = pPacket.ReadSByte();
        if (m_iBackResult != 0)  //0为购买成功
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_211"));
            return;
        }
        int m_iItemIndex = pPacket.ReadSByte();
        int m_iMyBuyNum = pPacket.ReadSByte();
        if (m_iBackResult == 0)
        {
            // An index outside the current list is ignored and no UI is updated.
            if (m_iItemIndex < 0 || m_iItemIndex >= m_oAllYuanZhengShopData.Count)
            {
                return;
            }
            stYuanZhengShopData itemData = m_oAllYuanZhengShopData[m_iItemIndex];
            if (itemData != null)
            {
                itemData.m_iMyNum = m_iMyBuyNum;
            }
            if (IcCommonUIManager.Instance.GetYzShopUI() != null)        // 更新购买点击界面
            {
                IcCommonUIManager.Instance.GetYzShopUI().UpdateBuySuccess(m_iItemIndex, itemData);
            }
            if (IcSkillUI.Instance != null)
            {
                IcSkillUI.Instance.ShowNum();
            }
            if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
            {
                IcCommonUIManager.Instance.MerCenaryPanelManage.BuySkillBookBack();     //购买技能书回调，用于佣兵升阶
            }

        }

    }

}
public class stYuanZhengShopData
{
    public int m_iItemId;
    public int m_iItemNum;
    public int m_iPrice;
    public int m_iBuyNum;
    public int m_iMyNum;

    public stYuanZhengShopData()
    {
    }

    /// <summary>
    /// Fields are read as short id, short count, int price, sbyte buy limit and sbyte own
    /// purchases; this must match the sender's layout.
    /// </summary>
    public void ReadData(CG_CmdPacket pPacket)
    {
        m_iItemId = pPacket.ReadShort();
        m_iItemNum = pPacket.ReadShort();
        m_iPrice = pPacket.ReadInt();
        m_iBuyNum = pPacket.ReadSByte();
        m_iMyNum = pPacket.ReadSByte();
    }

};
