/*
 * Runs the yuan-zheng shop window for the current black-market type. UpdateYuanZhengShopUI reads
 * the type and refresh period from config, sets the currency icon and sends a look request.
 * SetShopInfo rebuilds the item rows from the shop data manager, reusing rows and hiding extras,
 * and resets the countdown. Update counts up m_leftTime on each regulator tick, and SetLeftTime
 * shows the remaining time or asks the server again once the period has passed. The refresh button
 * opens a cost prompt, CentelAgain checks funds and sends the refresh, and UpdateBuySuccess
 * redraws one row after a purchase.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Security;

// 元征商店界面

public class IcActivityYuanZhengShopUI : MonoBehaviour
{
    /// <summary>
    /// Base x offset for the spring panel target; SetShopInfo adds 23, giving -330.
    /// </summary>
    const float m_sourcePanelPosX = -353.0f;
	
    

    //类型
    [SerializeField]
    private EHeiShiType m_heishiType;
    /// <summary>
    /// m_allTime is the refresh period from config and m_leftTime counts ticks since then, so the
    /// remaining time is their difference.
    /// </summary>
    private int m_allTime = 0;
    private int m_leftTime = 0;
    private IcRegulator m_regulator;    
    //刷新按钮
    [SerializeField]
    private GameObject m_refreshButton;
    //货币标记
    [SerializeField]
    private UISprite m_coinFlag;
    [SerializeField]
    private UISprite m_coinFengMoShiFlag;
    [SerializeField]
    private UILabel m_fengMoShi;
    [SerializeField]
    private UILabel m_leftRefreshTime;
    [SerializeField]
    private GameObject m_ruleBtn;
    [SerializeField]
    private GameObject m_itemParent;
    [SerializeField]
    private GameObject m_itemPrefab;
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private UIScrollView m_dragPanel;
    

    private List<stYuanZhengShopData> m_allYZShopData;
    List<IcActivityYZShopItemUI> m_ShopItemList = new List<IcActivityYZShopItemUI>();
    [SerializeField]
    private GameObject m_parent;

    [SerializeField]
    private GameObject m_infoChild;
    [SerializeField]
    private GameObject m_propChild;

    public void Awake()
    {
        // Registers this window on the manager so other code can reach it there.
        IcCommonUIManager.Instance.activityYuanZhengShopUI = this;
    }
    // Use this for initialization
    void Start()
    {
        InitButtons();
        InitIconFlag();
        // Created in Start, so Update does nothing until Start has run.
        m_regulator = new IcRegulator(1.0f);
        m_ruleBtn.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextBtnRules");
    }

    void OnEnable()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            // Each ready tick adds one to the elapsed count before the label is redrawn.
            m_leftTime++;
            SetLeftTime();
        }
    }
    private void SetLeftTime()
    {
        // A period of 0 or less disables the countdown. With m_allTime 3600 and m_leftTime 3590,
        // the label shows 10; once m_leftTime passes 3600, a look request is sent on every tick
        // until SetShopInfo resets m_leftTime.
        if (m_allTime > 0)
        {
            if (m_allTime - m_leftTime >= 0)
            {
                // Literal "\n" sequences in the localized format are turned into real line breaks.
                LeftRefreshTime = string.Format(Language.Get("LeftAutoRefreshTime").Replace("\\n", "\n"), CUtil.GetFromTimeNum(m_allTime - m_leftTime));
            }
            else
            {
                SendToServer();         
            }
        }
    }
    private void InitButtons()
    {

        if (m_refreshButton != null)
        {
            // The refresh button is optional; the rule button is expected to exist.
            UIEventListener.Get(m_refreshButton).onClick = TriggerRefreshButton;
        }

        UIEventListener.Get(m_ruleBtn).onClick = TriggerruleButton;
    }
    private void TriggerruleButton(GameObject go)
    {
        if (go == null)
            return;
        // Only the two guild types open a rule script; other types do nothing.
        if (m_heishiType == EHeiShiType.EHS_HeiShi_Guild)
        {
            IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 34));
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_MysteryGuild)
        {
            IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 33));
        }
    }
    private void InitIconFlag()
    {
        // When m_coinFlag is missing, the whole method is skipped, including reading the shop type
        // again.
        if (m_coinFlag != null)
        {
            m_coinFengMoShiFlag.gameObject.SetActive(false);
            m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;
            switch (m_heishiType)
            {
                case EHeiShiType.EHS_HeiShi_Guild:
                case EHeiShiType.EHS_HeiShi_MysteryGuild:
                    {
                        m_coinFlag.spriteName = "icon_103";
                    }
                    break;
                default:
                    {
                        m_coinFlag.spriteName = "icon_078";
                    }
                    break;
            }
        }
    }
    private void TriggerRefreshButton(GameObject go)
    {
      stHeiShiConfig cData = CGameWorld.GetItemManager().GetHeiShi((int)m_heishiType);
      // A gem cost takes priority: m_iGemRefreshNum 20 gives flag 1 and a VIP money price of 20,
      // while 0 falls back to the gold cost.
      int tongBlockBuy = cData.m_iGemRefreshNum>0?1:0;
        int refreshCost = 0;
        string msg = string.Empty;
        if (tongBlockBuy == 1)
        {
            refreshCost = cData.m_iGemRefreshNum;
            msg = string.Format(Language.Get("FormatHeiShiBuyTip"), refreshCost, Language.Get("VIP_MONEY"));     
        }
        else
        {
            refreshCost = cData.m_iMoneyRefreshNum;
            msg = string.Format(Language.Get("FormatHeiShiBuyTip"), refreshCost, Language.Get("Gold"));  
        }
        // The flag and config are passed as extra dialog arguments and come back as arg[0] and
        // arg[1] in CentelAgain, so their order has to match.
        IcMessageBox.ShowMessage(msg, Language.Get("OK"), Language.Get("Cancel"),
            CentelAgain, null, tongBlockBuy, cData);
    }
    void CentelAgain( object[] arg )
    {
        
        int tongBlockBuy = (int)arg[0];
        stHeiShiConfig cData = (stHeiShiConfig)arg[1];
      IcPlayer mainRole = CGameWorld.MainRole();
      // The VIP path only compares the balance, while the gold path goes through TryUseTongBan,
      // which returns false when funds are short; either failure shows a message and sends
      // nothing.
      if (tongBlockBuy == 1)
      {
          int vipMoney = mainRole.GetVipMoney();
          if (vipMoney<cData.m_iGemRefreshNum)
          {
              IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
              return;
          }
      }
      else
      {
          bool bSucc = CGameWorld.MainRole().TryUseTongBan(cData.m_iMoneyRefreshNum);
          if (!bSucc)
          {
              string noEnoughTongban = string.Format(Language.Get("FormatNoEnough"), Language.Get("Gold"));
              IcMessageQueue.PushMessage(noEnoughTongban);
              return;
          }
      }
      SendRefreshToServer(tongBlockBuy);		
    }
   
    private string FengMoShi
    {
        set
        {
            if (m_fengMoShi != null)
                m_fengMoShi.text = value;
        }
    }
    private string LeftRefreshTime
    {
        set
        {
            if (m_leftRefreshTime != null)
                m_leftRefreshTime.text = value;
        }
    }

    private void InitInfo()
    {
        
        // Shows save attribute 26 with separators, then requests the shop contents.
        FengMoShi = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetSaveAttr(26));
        SendToServer();
        
    }

    /// <summary>
    /// 外部调用接口
    /// </summary>
    public void UpdateYuanZhengShopUI()
    {
        // The type must be read first because the config lookup and icon choice depend on it.
        m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;
        stHeiShiConfig cData = CGameWorld.GetItemManager().GetHeiShi((int)m_heishiType);
        m_allTime = cData.m_iRefreshTime;
        InitIconFlag();
        InitInfo();
    }
    private void SetMusic()
    {
        IcRole npc = CGameWorld.GetTaskManager().NowSelectNpc;
        if (npc != null)
        {
        }
    }
    public void SetShopInfo()
    {
        // Uses m_heishiType as already set, normally by UpdateYuanZhengShopUI.
        ShowHuobi();
        stHeiShiConfig cData = CGameWorld.GetItemManager().GetHeiShi((int)m_heishiType);
        m_allTime = cData.m_iRefreshTime;
        // The elapsed count comes from the data manager, so the countdown continues from its
        // stored state rather than restarting.
        m_leftTime = CGameWorld.GetYZShopDataManage().GetLeftTime();
        SetLeftTime();

       
        if (m_itemParent == null || m_itemPrefab == null)
            return;

        if (m_dragPanel != null)
        {
            SpringPanel mSpr = m_dragPanel.GetComponent<SpringPanel>();
            // Without a SpringPanel the panel position is left as it is.
            if (mSpr != null)
                mSpr.target = new Vector3(m_sourcePanelPosX+23, 50, 0);
        }
        m_allYZShopData = CGameWorld.GetYZShopDataManage().GetAllYuanZhengList();

        int allShopItems = m_allYZShopData.Count;
        // Rows are reused: with 5 rows and 3 entries, rows 3 and 4 are hidden; with 8 entries, 3
        // new rows are created from the prefab.
        if (m_ShopItemList.Count > allShopItems)
        {
            for (int i = allShopItems; i < m_ShopItemList.Count; i++)
            {
                m_ShopItemList[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < allShopItems; ++i)
        {
            int currentItems = m_ShopItemList.Count;
            if (i >= currentItems)
            {
                GameObject cItemObj = CUtil.AddChild(m_itemParent, m_itemPrefab);
                IcActivityYZShopItemUI itemScp = cItemObj.GetComponent<IcActivityYZShopItemUI>();
                if (itemScp != null)
                {
                    m_ShopItemList.Add(itemScp);
                }
            }
            if (m_ShopItemList[i] != null)
            {
                m_ShopItemList[i].gameObject.SetActive(true);
                m_ShopItemList[i].SetInfo(m_allYZShopData[i], i, this);
            }
        }
         if (m_grid != null)
        {
            // Enabling the grid makes it lay out the rows that were just added or shown.
            m_grid.enabled = true;
        }
    }
    void ShowHuobi()
    {
        // Only the two guild types refresh the balance label; other types leave it as it is.
        switch (m_heishiType)
        {
            case EHeiShiType.EHS_HeiShi_Guild:
            case EHeiShiType.EHS_HeiShi_MysteryGuild:
                {
                    int fenmoshi = CGameWorld.MainRole().GetSaveAttr(26);
                    FengMoShi = CRoleDefine.GetNumBySeparator(fenmoshi);
                }
                break;
            default:
                break;

        }
    }

    public void UpdateBuySuccess(int index, stYuanZhengShopData data)
    {
        // An index beyond the built rows is ignored, but the balance label is still refreshed.
        if(index<m_ShopItemList.Count)
        {
            var itemScript = m_ShopItemList[index];
            // Re-running SetInfo on the row recomputes affordability and the remaining purchase
            // count from the new data.
            if (itemScript != null)
                itemScript.SetInfo(data,index,this);
            
        }
        ShowHuobi();
    }
    private void SendToServer()
    {
        var conn =CGameWorld.GetApp().MapNet;
        if (conn != null)
        {
            // Packet layout: command short, look sub-command byte, shop type short; a wait state
            // for the look reply starts only after a send.
            CG_CmdPacket cPacket = conn.BeginWrite();

            if (cPacket != null)
            {
                cPacket.WriteShort(CmdDefine.c2r_even);
                cPacket.WriteByte(CmdDefine.CSL_EVEN_LOOK_HEISHI);
                cPacket.WriteShort((short)m_heishiType);
                
                conn.Send(cPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookHeiShi);
            }
        }
    }
    private void SendRefreshToServer(int type)
    {
        var conn = CGameWorld.GetApp().MapNet;
        if (conn != null)
        {
            CG_CmdPacket cPacket = conn.BeginWrite();

            if (cPacket != null)
            {
                cPacket.WriteShort(CmdDefine.c2r_even);
                cPacket.WriteByte(CmdDefine.CSL_EVEN_SHUAXIN_HEISHI);
                cPacket.WriteShort((short)m_heishiType);
                // The final byte is the flag chosen in TriggerRefreshButton: 1 for a gem refresh,
                // 0 for gold.
                cPacket.WriteByte((byte)type);

                conn.Send(cPacket);
            }
        }
    }
    void OnDestroy()
    {
        // Only this window's references are dropped; the row objects themselves are not destroyed
        // here.
        m_allYZShopData = null;
        m_ShopItemList = null;
    }
    /// <summary>
    /// 事件响应回调
    /// </summary>
    public void OnSlotSelectedEvent(object cobj, EHeiShiType type, int index, stYuanZhengShopData data)
    {
        // Returns without acting unless m_parent is set and cobj is a CIsItem.
        if (m_parent == null)
            return;  
        CIsItem item = cobj as CIsItem;
        if (item == null)
            return;
        if (m_infoChild != null)
        {
        }
    }
}
