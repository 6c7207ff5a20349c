/*
 * Runs the death and resurrection panel. Start registers the instance, copies the role AI flag
 * into the UI auto-update flag and turns AI off, then wires the two buttons. It also fills in the
 * killer name and the count of revive items, loads textures and localizes the labels. Each call to
 * TimeDaojiShi lowers the countdown by one and unlocks local revive when it reaches zero. The
 * button handlers turn AI back on, ask the fight role to resurrect and close the window; on map
 * 1539 they instead pass 1 or 0 to WanShenDianUndefined and leave the panel open. OnDestroy
 * releases the textures loaded in SetPic.
 */
using System;
using UnityEngine;

// 复活界面
public class IcResurrePanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null until the panel has started.
    /// </summary>
    public static IcResurrePanel Instance = null;

    #region Pbulic相关
    [SerializeField]
    private GameObject m_wanshendian = null;
    #endregion

    #region 复活按钮
    [SerializeField]
    private GameObject m_backToCityButton = null;
    [SerializeField]
    private GameObject m_bakcToLocalButton = null;
    #endregion

    #region 玩家昵称
    [SerializeField]
    private UILabel m_AttackRoleName = null;
    #endregion

    #region 复活倒计时
    [SerializeField]
    private UILabel m_ShowTimes = null;
    /// <summary>
    /// Remaining countdown. Start seeds it from CGameWorld.m_iDaojishiTime, and TimeDaojiShi lowers
    /// it by one per call.
    /// </summary>
    private int m_iFuhuoTime;
    /// <summary>
    /// Stays false until TimeDaojiShi brings the countdown to zero. BackToLocal refuses to revive
    /// while it is false.
    /// </summary>
    private bool m_bcanClick;
    #endregion

    #region 复活道具
    [SerializeField]
    private UILabel m_iRelveItemNum = null;
    #endregion


    #region 贴图
    [SerializeField]
    private UITexture m_bg_1 = null;
    [SerializeField]
    private UITexture m_bg_2 = null;
    [SerializeField]
    private UITexture m_bg_3 = null;
    [SerializeField]
    private UITexture m_Icon_1 = null;
    [SerializeField]
    private UITexture m_Icon_2 = null;
    [SerializeField]
    private UITexture m_Icon_3 = null;
    /// <summary>
    /// These flags hold GetTmpPic's result for each texture. OnDestroy unloads a texture only when
    /// its flag is false.
    /// </summary>
    private bool m_bloadingBgUpdate = false;
    private bool m_bloading2 = false;
    private bool m_bloading3 = false;
    private bool m_bloading4 = false;
    private bool m_bloading5 = false;
    #endregion

    /// <summary>
    /// Entries 0 to 3 must carry a UILabel for SetLanguage. On map 1539 every entry is hidden.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Conceal = new GameObject[6];

    void Start()
    {
        // The UI auto-update flag takes the current AI flag before AI is switched off. The
        // handlers later set AI back to true themselves.
        Instance = this;
        // 关闭CGameWorld里面的自动刷新ui数据
        CGameWorld.GetUIDataManager().IsOpenUpdateUI = CGameWorld.GetApp().m_updateRoleAI;
        // 关闭人物的AI
        CGameWorld.GetApp().m_updateRoleAI = false;
        // 触发点击事件
        if (m_backToCityButton == null || m_bakcToLocalButton == null)
        {
            // Without both buttons, Start returns here. The countdown, labels, textures and
            // localization are then never set up.
            return;
        }
        UIEventListener.Get(m_backToCityButton).onClick = this.BackToCity;
        UIEventListener.Get(m_bakcToLocalButton).onClick = this.BackToLocal;
        //复活地图
        int mapId = CGameWorld.GetMapId();
        m_iFuhuoTime = CGameWorld.m_iDaojishiTime;
        //显示复活道具的数量
        ShowResurreNum();
        //点击复活倒计时
        m_ShowTimes.text = string.Empty;
        //杀死自己的玩家
        if (CGameWorld.MainRole().m_killedBy!=null)
        {
            // deadshowname is a format string. With no killer, a single space fills its
            // placeholder.
            m_AttackRoleName.text = string.Format( Language.Get("deadshowname"), CGameWorld.MainRole().m_killedBy.GetName() );
        }
		else 
		{
			m_AttackRoleName.text = string.Format(Language.Get("deadshowname"), " ");
		}
        //删除页面UI
	
        if (CGameWorld.MainRole().m_iMapId == 1539 )
        {
            // On map 1539, m_wanshendian replaces the normal layout.
            m_wanshendian.SetActive(true);
            for (int n = 0; n < m_Conceal.Length; n++)
                 m_Conceal[n].SetActive(false);
        }

        SetPic();

        SetLanguage();
    }

    #region 加载贴图，并且在退出场景的时候将其释放，下两个函数是固定协议
    private void SetPic()
    {        
        m_bloadingBgUpdate =  MyTxtResources.GetTmpPic("uipic/Others/bg_003", m_bg_1);
        m_bloading2 = MyTxtResources.GetTmpPic("uipic/Others/bg_003", m_bg_2);
        m_bloading3 = MyTxtResources.GetTmpPic("uipic/Others/icon_001", m_bg_3);
        // bg_3 is sized to 34 by 34 after its texture loads.
        m_bg_3.height = 34;
        m_bg_3.width = 34;
        m_bloading4 = MyTxtResources.GetTmpPic("uipic/Others/icon_001", m_Icon_1);
        m_bloading5 = MyTxtResources.GetTmpPic("uipic/Others/fuhuohui1", m_Icon_2);
        // m_Icon_3 shows the same texture object as m_Icon_2 and has no loading flag of its own.
        m_Icon_3.mainTexture = m_Icon_2.mainTexture;
    }

    void OnDestroy()
    {
        // Nothing is released unless all five texture widgets exist.
        if (m_bg_1 != null && m_bg_2 != null && m_bg_3 != null && m_Icon_1 != null && m_Icon_2 != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_bg_1.mainTexture);
            }
            if (!m_bloading2)
            {
                Resources.UnloadAsset(m_bg_2.mainTexture);
            }
            if (!m_bloading3)
            {
                Resources.UnloadAsset(m_bg_3.mainTexture);
            }
            if (!m_bloading4)
            {
                Resources.UnloadAsset(m_Icon_1.mainTexture);
            }
            if (!m_bloading5)
            {
                Resources.UnloadAsset(m_Icon_2.mainTexture);
            }
               
               
            m_bg_1.mainTexture = null;
            m_bg_1 = null;
            m_bg_2.mainTexture = null;
            m_bg_2 = null;
            m_bg_3.mainTexture = null;
            m_bg_3 = null;
            m_Icon_1.mainTexture = null;
            m_Icon_1 = null;
            m_Icon_2.mainTexture = null;
            m_Icon_2 = null;            
        }
    }
    #endregion

    /// <summary>
    /// 复活的功能
    /// </summary>
    private void BackToCity(GameObject go)
    {
        // On map 1539 the choice is passed on with value 1 and the panel stays open.
        if (CGameWorld.MainRole().m_iMapId == 1539)
        {
            CGameWorld.FightRole().WanShenDianUndefined(1);
            return;
        }

        // 在没复活之前重置为true
        CGameWorld.GetApp().m_updateRoleAI = true;
        // AI is re-enabled and ClearDorp is called on the item manager before the city resurrect
        // request goes out.
        CGameWorld.GetItemManager().ClearDorp();
        
        CGameWorld.FightRole().OnResurrect((int)ResurrectType.RESURRECT_CITY);
        ClosePanel();
    }
    // 原地复活
    private void BackToLocal(GameObject go)
    {
        if (CGameWorld.MainRole().m_iMapId == 1539)
        {
            CGameWorld.FightRole().WanShenDianUndefined(0);
            return;
        }

        // 跨服战内无法原地复活
        CBaseMap m = CGameWorld.GetMap();
        // A map with the mapstate_cantres state rejects local revive with a tip, before any
        // countdown or item check.
        if ( m != null && m.IsStateAttr((long)EMapState.mapstate_cantres ) )
        {
            IcMessageQueue.PushMessage(Language.Get("TipsCantResurrect"));
            return;
        }

        // 倒计时时间判断
        if (!m_bcanClick)
        {
            // The tip shows the remaining countdown value.
            string str = string.Format(Language.Get("TipsRectSecond"), m_iFuhuoTime);
            IcMessageQueue.PushMessage(str);
            return;
        }

        //判断道具是否足够
        if (CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK) != null && CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count((int)EItemSpecialId.ITEM_ID_QUICK_RELIVE_ITEM) < 1)
        {
            // When the pack holds no quick-revive item, a buy prompt opens if the UI manager
            // exists, and the revive stops. When the pack container is null, this check is skipped
            // and the revive goes ahead.
            if(IcCommonUIManager.Instance != null)
				//弹出购买框
				IcCommonUIManager.Instance.BuyQuick( 25900,1 );
            return;
        }

        CGameWorld.GetApp().m_updateRoleAI = true;
        CGameWorld.FightRole().OnResurrect((int)ResurrectType.RESURRECT_SELF);
        // 关闭面板
        ClosePanel();
    }

    /// <summary>
    /// 倒计时时间
    /// </summary>
    public void TimeDaojiShi()
    {
        // For example, from 3 the count drops to 2, the label shows 2 and revive stays locked.
        // From 1 it drops to 0, the label clears and revive unlocks; later calls keep it at 0.
        m_iFuhuoTime--;
        if (m_iFuhuoTime <= 0)
        {
            m_iFuhuoTime = 0;
            m_bcanClick = true;
            m_ShowTimes.text = string.Empty;
        }
        else
        {
            m_bcanClick = false;
            m_ShowTimes.text = string.Format(Language.Get("Timedaojishi"), m_iFuhuoTime);
        }
    }
    /// <summary>
    /// 显示复活道具信息
    /// </summary>
    public void ShowResurreNum()
    {
        // Updated only when both the label and the pack container exist.
        if (m_iRelveItemNum!=null && CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK)!=null)
        {
            m_iRelveItemNum.text = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count((int)EItemSpecialId.ITEM_ID_QUICK_RELIVE_ITEM).ToString();
        }
    }

    private void SetLanguage()
    {
        m_Conceal[0].GetComponent<UILabel>().text = Language.Get("BtnTextResurrect");
        m_Conceal[1].GetComponent<UILabel>().text = Language.Get("TipsResurrectBefore20");
        m_Conceal[2].GetComponent<UILabel>().text = Language.Get("BtnTextReturnCity");
        m_Conceal[3].GetComponent<UILabel>().text = Language.Get("TipsResurrect");
        (m_wanshendian.transform.FindChild("name 1")).GetComponent<UILabel>().text = string.Format(Language.Get("Text_ResureeAtPoint"), "A");
        (m_wanshendian.transform.FindChild("name 2")).GetComponent<UILabel>().text = string.Format(Language.Get("Text_ResureeAtPoint"), "B");
    }

    public void SetKilledRoleName(string name)
    {
    }

    /// <summary>
    /// Deletes the "resurrectpanel" window, then restores the window state for the current map
    /// type.
    /// </summary>
    private void ClosePanel()
    {
        IcCommonUIManager.Instance.DeleteWindow("resurrectpanel", true);
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
    }
}
