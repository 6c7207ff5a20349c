/*
 * Builds and runs a welfare window. Awake asks the server for activity state, creates one tab
 * button for each local welfare type that applies, and starts a chain of asynchronous loads that
 * attaches five panel prefabs one after another; the chain ends with the initial tab selection.
 * When a notice-board activity is running, it also downloads a CSV list from a web address and
 * adds one tab per entry, whose page is shown in an embedded web view. Every tab click goes
 * through onClickButtons, which treats -1 as close, 0 to 9 as local tabs and 100 upward as web
 * tabs, and keeps the last choice in m_iIndex so it can un-highlight it. Valuation refills the
 * reusable row list or shows one sub-panel, ShowHongdian toggles a marker child on a tab, and
 * OnDestroy releases the textures loaded for the tab icons.
 */
using System.Collections;
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// Awake stores the component in instance, and Instance returns it so other code can reach the
/// public refresh methods.
/// </summary>
public class IcWelfare : MonoBehaviour
{
    public const int MAX_ITEM_NUM = 6;
    public const int CONST_SPRING_PANEL_MAX_NUM = 545;
    /// <summary>
    /// Equals the length of m_baoxiang, path and m_isToLoad.
    /// </summary>
    public const int CONST_SPRING_TEXTURE_MAX_NUM = 14;
    /// <summary>
    /// Equals the number of box buttons and of opened-box textures.
    /// </summary>
    public const int CONST_SPRING_BOX_MAX_NUM = 3;

    /// <summary>
    /// Three box buttons. Open registers them with indices 0 to 2, so their clicks reach
    /// onClickBox.
    /// </summary>
    [SerializeField]
    private GameObject[] m_boxbutton = new GameObject[3];                

    [SerializeField]
    private GameObject m_button;                    //  福利按钮=ButtonStyle1
    [SerializeField]
    private UIGrid m_buttonpa;

    [SerializeField]
    private GameObject m_individualWelfare;         //  个人福利
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    public GameObject m_objicon;

    [SerializeField]
    private GameObject m_close;
    [SerializeField]
    private UISlider m_slider;

    [SerializeField]
    private GameObject m_huoYueBox;
    [SerializeField]
    private SpringPanel m_springPanel;

    [SerializeField]
    private GameObject m_anchorTopLeft;
    [SerializeField]
    private GameObject m_anchorDownRight;

    [SerializeField]
    private UILabel m_huoyeLabel;
    [SerializeField]
    private GameObject m_boxAward;
    [SerializeField]
    private Transform m_boxGrid;

    [SerializeField]
    private UITexture[] m_baoxiang = new UITexture[14];

    [SerializeField]
    private UITexture[] m_daKaibaoxiang = new UITexture[3];

    [SerializeField]
    private UILabel m_huoyueDaoda;

    [SerializeField]
    private GameObject m_bendihuodong;

    [SerializeField]
    private GameObject m_jiazai;

    /// <summary>
    /// One slot per local tab, indexed like m_strName and like the Welfare cast in onClickButtons.
    /// A slot stays null when Open skipped that tab, so any lookup by index has to allow for null.
    /// </summary>
    private GameObject[] m_buttonlist = new GameObject[10];
    /// <summary>
    /// Web tab buttons in the same order as m_oWebFig; a click on entry n arrives with index n +
    /// 100.
    /// </summary>
    private List<GameObject> m_wwwButton = new List<GameObject>();
    /// <summary>
    /// Rows are created on demand and then reused. Valuation hides them all and refills only as
    /// many as the current list needs.
    /// </summary>
    private List<IcIndividualWelfare> m_welfareList = new List<IcIndividualWelfare>();

    /// <summary>
    /// Texture path for each m_baoxiang slot. Slots 3 to 12 belong to tab buttons 0 to 9, because
    /// Open stores each button's texture at its index + 3.
    /// </summary>
    private string[] path = new string[] { "uipic/fuli/tong", "uipic/fuli/yin", "uipic/fuli/jin", "uipic/fuli/denglu", "uipic/fuli/xianshi", "uipic/fuli/zhadanicon", "uipic/fuli/xinyun", "uipic/fuli/xianshi", "uipic/fuli/xinyun", "uipic/fuli/xinyun", "uipic/fuli/xinyun", "uipic/fuli/pyq", "uipic/fuli/pyq", "uipic/fuli/ydlb" };

    /// <summary>
    /// The GetTmpPic result for each texture slot; OnDestroy unloads a slot's texture only where
    /// this is false.
    /// </summary>
    bool[] m_isToLoad = new bool[14];

    private Welfare m_Welfare;
    /// <summary>
    /// Tab captions indexed by tab number 0 to 9. Awake fills them before Open reads them.
    /// </summary>
    private string[] m_strName;

    bool m_isDaKaiToLoad = false;

    /// <summary>
    /// Month card button state set by MonthCard: 0 means the card has expired, 1 means the reward
    /// was already taken, 2 means the reward is ready. It stays -1 until the first MonthCard call,
    /// and a click does nothing in that state.
    /// </summary>
    private int m_MonthCardNum = -1;
    private const int EVEN_MONTY_AWARD = 1;
    private const int MONTH_CARD = 8;
    /// <summary>
    /// The last index passed to onClickButtons or onClickBox. Values of 100 and above mean a web
    /// tab, so 100 is subtracted before indexing m_wwwButton.
    /// </summary>
    private int m_iIndex = -1;

    private static IcWelfare instance = null;
    public static IcWelfare Instance
    {
        get { return IcWelfare.instance; }
    }

    [SerializeField]
    private GameObject m_EggFrenzyUI;
    [SerializeField]
    private GameObject m_ExchangeUI;
    [SerializeField]
    private GameObject m_ShareUI;
    [SerializeField]
    private GameObject m_ExtensionUI;
    [SerializeField]
    private GameObject m_GrowthPlanningUI;
    [SerializeField]
    private GameObject m_MonthCardUI;
    [SerializeField]
    private GameObject m_RestrictionUI;

    [SerializeField]
    private GameObject m_MonthCardButton;
    [SerializeField]
    private UILabel m_MonthCardLabe;

    /// <summary>
    /// Gate for SetPrefabsPanel. Each loaded callback sets it back to true before it starts the
    /// next stage's coroutine.
    /// </summary>
    private bool isFinishied = true;

        void Awake()
        {
            m_objicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            // The close button is registered with index -1, which onClickButtons treats as closing
            // the window.
            UIEventListener.Get(m_close, -1).onClickIndex += new UIEventListener.VoidDelegateIndex(onClickButtons);
            // Entry i becomes the caption of tab i, so this order must match the tab numbering
            // used in Open and ShowHongdian.
            m_strName = new string[]{Language.Get("IcWelfare_1"), Language.Get("IcWelfare_3"), Language.Get("IcWelfare_HitEgg"),Language.Get("IcWelfare_FumoPK")
                , Language.Get("IcWelfare_Collection"), Language.Get("IcWelfare_GrowItem"), Language.Get("IcWelfare_MonthCardItem"), Language.Get("IcWelfare_BuyShop"), Language.Get("IcWelfare_ShareByWeiXin"), Language.Get("IcWelfare_Spread")};
            instance = this;
            // Requests activity state before the tabs are built; a successful send starts a wait
            // of type EWaitTypeWelfare.
            GetState();
            Open();
            // Starts the panel prefab chain with Exchange. Each load's callback starts the next
            // one, in the order Exchange, EggFrenzy, Extension, GrowthPlanning, Restriction.
            StartCoroutine(SetPrefabsPanel(Ordinal.Ordinal_Exchange));
            // web
            if (IcOpActivityData.HasActivity(eOperatingActivity.NoticeBoard))
            {
                CConfig cfg = CGameWorld.GetGameConfig().GetCurConfig();
                // The minisite address is a format string filled with the current config's area
                // value. The download adds web tabs when it completes.
                string strMSiteUrl = string.Format(CGameWorld.m_Minisite, cfg.m_strUrlArea);
                IcLog.AddLogText("Start:" + strMSiteUrl);
                StartCoroutine(WWWWebFig(strMSiteUrl));
            }

        }

        /// <summary>
        /// Chooses the first tab once all panel prefabs are attached. A pending goto target of
        /// exchange or egg only sets a flag that RestrictionUIPrefabs acts on; any other target
        /// clicks the lowest-numbered tab that was created.
        /// </summary>
        private void OnTriggers()
        {
            //  触发福利活动
            if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_Duihuan)
            {
                BLoadExchange = true;
            }
            else if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_ZADAN)
            {
                BOpenEggs = true;
            }
            else
            {
                // Example: if tabs 0 and 1 were skipped but tab 2 exists, tab 2 is selected and
                // the method returns before gotoTarget is reset.
                for (int i = 0; i < m_buttonlist.Length; i++)
                {
                    if (m_buttonlist[i] != null && m_buttonlist[i].activeSelf)
                    {
                        onClickButtons(m_buttonlist[i], i);
                        return;
                    }
                }
            }
            // Reached only after one of the two flags was set, or when no tab exists at all.
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        }

        /// <summary>
        /// Tabs are tested by index, and a failing test skips creation and leaves the slot null.
        /// Afterwards clicks and textures are wired and the month card button is set up.
        /// </summary>
        private void Open()
        {
            for (int i = 0; i < m_buttonlist.Length; i++)
            {
                // Tab 0 appears only while at least one day award is unclaimed. IsDayAward takes a
                // 1-based day, hence j + 1.
                if (i == 0)
                {
                    bool isDay = false;
                    int iSize = CGameWorld.GetItemManager().m_pDayAwardList.Length;
                    for (int j = 0; j < iSize; j++)
                    {
                        if (!CGameWorld.MainRole().IsDayAward(j + 1))
                        {
                            isDay = true;
                        }
                    }
                    if (!isDay)
                    {
                        continue;
                    }
                }

                // Tab 1 appears while any level award is unclaimed. IsLevelAward takes the 0-based
                // list index.
                if (i == 1)
                {
                    bool isLevel = false;
                    int iSize = CGameWorld.GetItemManager().m_pLvlAwardList.Length;
                    for (int k = 0; k < iSize; k++)
                    {
                        if (!CGameWorld.MainRole().IsLevelAward(k))
                        {
                            isLevel = true;
                        }
                    }
                    if (!isLevel)
                    {
                        continue;
                    }
                }
                // From here a single else-if chain makes tabs 2 to 7 depend on an operating
                // activity being open.
                if (i == 2)
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.FortuneWheel))
                    {
                        continue;
                    }
                }
                else if (i == 3)
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.LuckyJJC))
                    {
                        continue;
                    }
                }
                else if (i == 4)
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.CollectingExchange))
                    {
                        continue;
                    }
                    else
                    {
                        // Time left until the collection end, in the same unit as serverTime.
                        // Example: end 5000 and now 5200 give -200, so the tab is skipped unless
                        // m_lKaShiTimeEnd is -1.
                        int iHaveTime = IcExchange.m_lJiZiTimeEnd - CGameWorld.GetApp().serverTime;
                        if (iHaveTime <= 0 && IcExchange.m_lKaShiTimeEnd != -1)
                        {
                            continue;
                        }
                    }
                }
                else if (i == 8)
                {
                    // Tabs 8 and 9 are never created here, so their slots stay null.
                    continue;
                }
                else if (i == 9)
                {
                    continue;
                }
                else if (i == 5)
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.GrowthPlanning))
                    {
                        continue;
                    }
                }
                else if (i == 6)
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.MonthCard))
                    {
                        continue;
                    }
                }
                else if (i == 7)
                {
                    if (!IcOpActivityData.HasActivity(eOperatingActivity.MallQuota))
                    {
                        continue;
                    }
                }
                // Each button is cloned from m_button under the tab grid; the grid is repositioned
                // once, after the loop.
                m_buttonlist[i] = AddIcon(m_buttonpa.transform, m_button);
                m_buttonlist[i].SetActive(true);
                m_buttonlist[i].GetComponentInChildren<UILabel>().text = m_strName[i];
                ShowHongdian(i);
                // Hands the button's texture to slot index + 3, which the loading loop below fills
                // from path[index + 3].
                m_baoxiang[i + 3] = m_buttonlist[i].GetComponentInChildren<UITexture>();
                // The index given to UIEventListener is the iIndex that onClickButtons receives.
                UIEventListener.Get(m_buttonlist[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(onClickButtons);
            }
            m_buttonpa.GetComponent<UIGrid>().enabled = true;
            m_buttonpa.Reposition();
            for (int i = 0; i < m_boxbutton.Length; i++)
            {
                UIEventListener.Get(m_boxbutton[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(onClickBox);
            }
            // Loads a texture into every slot, including the three inspector slots 0 to 2. Each
            // result is kept for OnDestroy.
            for (int i = 0; i < m_baoxiang.Length; i++)
            {
                m_isToLoad[i] = MyTxtResources.GetTmpPic(path[i], m_baoxiang[i]);
            }
            string path1= "uipic/fuli/dakai";
            // All three opened-box textures come from the same path.
            for (int i = 0; i < m_daKaibaoxiang.Length; i++)
            {
                m_isDaKaiToLoad = MyTxtResources.GetTmpPic(path1, m_daKaibaoxiang[i]);
            }
            // The handler ignores the index; the stored state decides the action.
            UIEventListener.Get(m_MonthCardButton, 0).onClickIndex += new UIEventListener.VoidDelegateIndex(onMonthCardClickButton);
            // Sets the label and m_MonthCardNum before the first click can arrive.
            MonthCard();
        }

        /// <summary>
        /// Derives the month card state from the stored end time and the daily reward marker.
        /// Example: end time 1000 and serverTime 1001 give state 0. At serverTime 1000 the card
        /// still counts as active, and state 2 follows only when GetDoEven returns
        /// EVEN_MONTY_AWARD.
        /// </summary>
        public void MonthCard()
        {
            long iEndTime = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_MonthCardSign);
            if (CGameWorld.GetApp().serverTime > iEndTime)
            {
                m_MonthCardLabe.text = "立即购买";
                m_MonthCardNum = 0;
            }
            else
            {
                int even = CGameWorld.MainRole().GetDoEven(MONTH_CARD, EVEN_MONTY_AWARD);
                if (even != EVEN_MONTY_AWARD)
                {
                    m_MonthCardLabe.text = "已经领取";
                    m_MonthCardNum = 1;
                }
                else
                {
                    m_MonthCardLabe.text = "立即领取";
                    m_MonthCardNum = 2;
                }
            }
        }

        /// <summary>
        /// Acts on the state last computed by MonthCard. Any other value, such as the initial -1,
        /// is ignored.
        /// </summary>
        private void onMonthCardClickButton(GameObject go, int iIndex)
        {
            if (m_MonthCardNum == 0)     //  买月卡
            {
                // Looks up the shop entry for the month card top-up and passes it to the purchase
                // flow.
                ShopItem item = CGameWorld.GetItemManager().GetTopUpType(MONTH_CARD);
                CGameWorld.GetItemManager().OpenWWW(item);
            }
            else if (m_MonthCardNum == 1) //  今日已领
            {
                IcMessageQueue.PushMessage("今日奖励已经领取");
            }
            else if (m_MonthCardNum == 2) //  领取奖励
            {
                SendGetMonthCardAward();
            }
        }

        /// <summary>
        /// 领取月卡奖励
        /// </summary>
        private void SendGetMonthCardAward()
        {
            // Uses the map connection; nothing is sent when that connection is absent.
            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                CG_CmdPacket pPacket = pNet.BeginWrite();
                if (pPacket != null)
                {
                    pPacket.WriteShort((short)TCPOutPacketType.OUTPACKET_CG_GIRL_MAGIC);
                    pPacket.WriteByte((sbyte)TCPCGGirlMagicSubCmd.SUB_CG_GET_AWARD);
                }

                // The award wait starts only when the send succeeds.
                if (pNet.Send(pPacket))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMonthCardAward);
                }
            }
        }

    /// <summary>
    /// 显示红点
    /// </summary>
    public void ShowHongdian(int index)
    {
        // Turns the third child of the given tab button on or off. Only tabs 0, 1, 5 and 6 are
        // evaluated; other indices leave the marker as it is.
        if (index < 0 || index > m_buttonlist.Length)
            return;

        GameObject obj = m_buttonlist[index].transform.GetChild(2).gameObject;
        if (obj == null)
            return;

        if (index == 0)
        {
            bool bHongdian = false;
            bool bShow = false;
            // The login day is kept modulo 100, so a stored value of 1207 gives 7, and the first
            // seven day awards count as reached.
            int Day = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_LoginDay) % 100;
            m_pDayAwardList = CGameWorld.GetItemManager().m_pDayAwardList;
            for (int k = 0; k < m_pDayAwardList.Length; k++)
            {
                if (k < Day)
                    bShow = true;
                else
                    bShow = false;

                // The marker shows when any reached day is still unclaimed.
                if (bShow && !CGameWorld.MainRole().IsDayAward(k + 1))
                {
                    bHongdian = true;
                }
            }
            obj.SetActive(bHongdian);
        }
        else if (index == 1)
        {
            bool bHongdian = false;
            bool bShow = false;
            int Lvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
            m_pLvlAwardList = CGameWorld.GetItemManager().m_pLvlAwardList;
            for (int k = 0; k < m_pLvlAwardList.Length; k++)
            {
                // A level award counts as reached once the role level meets m_iNeedLvl.
                if (m_pLvlAwardList[k].m_iNeedLvl <= Lvl)
                    bShow = true;
                else
                    bShow = false;

                if (bShow && !CGameWorld.MainRole().IsLevelAward(k))
                {
                    bHongdian = true;
                }
            }
            obj.SetActive(bHongdian);
        }
        else if (index == (int)Welfare.Welfare_GrowthPlanning)  //成长计划(5)
        {
            bool bHongden = false;
            // Checked only when the growth plan has been bought (stored value above zero). The
            // first reachable, unclaimed entry is enough.
            int iBuy = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_GrowthPlan);
            if (iBuy > 0)
            {
                for (int i = 0; i < CGameWorld.GetItemManager().m_growthPlanDataList.Count; i++)
                {
                    // The first element of iAwardId is the value compared with the role level.
                    if (CGameWorld.GetItemManager().m_growthPlanDataList[i].iAwardId[0] <= CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL)
                        && !CGameWorld.MainRole().IsGrowthPlanning(i))
                    {
                        bHongden = true;
                        break;
                    }
                }
            }
            obj.SetActive(bHongden);
        }
        else if (index == (int)Welfare.Welfare_MonthCard)   //月卡(6)
        {
            bool bHongden = false;
            long iEndTime = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_MonthCardSign);
            // Same test as MonthCard state 2: the card is active and GetDoEven equals
            // EVEN_MONTY_AWARD.
            if (CGameWorld.GetApp().serverTime <= iEndTime)
            {
                int even = CGameWorld.MainRole().GetDoEven(MONTH_CARD, EVEN_MONTY_AWARD);
                if (even == EVEN_MONTY_AWARD)     //  第一次领取
                {
                    bHongden = true;
                }
            }
            obj.SetActive(bHongden);
        }
    }

        /// <summary>
        /// Toggles the marker on tab 9 and does nothing when that tab was not created.
        /// </summary>
        public void ShowTuiguangHongdian(bool bSHow)
        {
            if (m_buttonlist[9] == null)
                return;

            GameObject obj = m_buttonlist[9].transform.GetChild(2).gameObject;
            if (obj == null)
                return;

            obj.SetActive(bSHow);
        }

        /// <summary>
        /// List types refill rows, while the other types show a sub-panel or switch to another
        /// window. isHuadong controls whether the scroll panel springs back to its start; Refresh
        /// passes false to keep the position.
        /// </summary>
        private void Valuation(Welfare number, bool isHuadong = true)
        {
            // The box panel and all rows are hidden first, so a type with fewer entries leaves no
            // stale rows visible.
            m_huoYueBox.SetActive(false);
            m_Welfare = number;
            for (int i = 0; i < m_welfareList.Count; i++)
            {
                m_welfareList[i].gameObject.SetActive(false);
            }
            if (number == Welfare.Welfare_DAY)
            {
                // CloseUI hides every sub-panel, so only the chosen content stays active.
                CloseUI();

                bool isShow = false;
                int Day = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_LoginDay) % 100;
                m_pDayAwardList = CGameWorld.GetItemManager().m_pDayAwardList;
                for (int i = 0; i < m_pDayAwardList.Length; i++)
                {
                    // isShow marks days already reached; with Day equal to 3, rows 0 to 2 are
                    // shown as reachable.
                    if (i < Day)
                        isShow = true;
                    else
                        isShow = false;

                    // The row list grows only when the award list is longer than any list shown
                    // before.
                    if (i >= m_welfareList.Count)
                        m_welfareList.Add(AddIcon(m_grid.transform, m_individualWelfare).GetComponent<IcIndividualWelfare>());
                    // The row title uses the 1-based day number, and the last argument is false in
                    // both list branches.
                    m_welfareList[i].Valuation(i, number, String.Format(Language.Get("IcWelfare_4"), i + 1), m_pDayAwardList[i].m_iAwardType, m_pDayAwardList[i].m_iAwardValue,
                        isShow, CGameWorld.MainRole().IsDayAward(i + 1), false);
                }
            }
            else if (number == Welfare.Welfare_Yoka)
            {
                CloseUI();
                m_EggFrenzyUI.SetActive(true);
            }
            else if (number == Welfare.Welfare_GrowthPlanning)      //  成长计划 （Welfare.Welfare_GrowthPlanning == 5）
            {
                CloseUI();

                m_GrowthPlanningUI.SetActive(true);
            }
            else if (number == Welfare.Welfare_MonthCard)           //  月卡
            {
                CloseUI();

                m_MonthCardUI.SetActive(true);
            }
            else if (number == Welfare.Welfare_Restriction)         //  限时购
            {
                CloseUI();

                m_RestrictionUI.SetActive(true);
            }
            else if (number == Welfare.Welfare_Exchange)
            {
                // Leaves without touching any panel when the exchange component is missing or not
                // open. This return also skips the scroll reset and the grid nudge below.
                if (IcExchange.Instance == null)
                    return;

                if (!IcExchange.Instance.iskaifang)
                {
                    IcMessageQueue.PushMessage("活动未开放");
                    return;
                }

                CloseUI();
                m_ExchangeUI.SetActive(true);
            }
            else if (number == Welfare.Welfare_Share)
            {
                // Share and XinYun close this window and open another one instead of showing a
                // panel here.
                IcCommonUIManager.Instance.DeleteWindow("WelfareUI");
                IcCommonUIManager.Instance.OpenWindow("WXShareUI");
            }
            else if (number == Welfare.Welfare_Extension)
            {
                CloseUI();
                m_ExtensionUI.SetActive(true);
            }
            else if (number == Welfare.Welfare_LEVEL)
            {
                CloseUI();

                bool isShow = false;
                int Lvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
                m_pLvlAwardList = CGameWorld.GetItemManager().m_pLvlAwardList;
                for (int i = 0; i < m_pLvlAwardList.Length; i++)
                {
                    if (m_pLvlAwardList[i].m_iNeedLvl <= Lvl)
                        isShow = true;
                    else
                        isShow = false;

                    if (i >= m_welfareList.Count)
                        m_welfareList.Add(AddIcon(m_grid.transform, m_individualWelfare).GetComponent<IcIndividualWelfare>());
                    m_welfareList[i].Valuation(i, number, String.Format(Language.Get("IcWelfare_5"), m_pLvlAwardList[i].m_iNeedLvl),
                        m_pLvlAwardList[i].m_iAwardType, m_pLvlAwardList[i].m_iAwardValue, isShow, CGameWorld.MainRole().IsLevelAward(i), false);
                }
            }
            else if(number == Welfare.Welfare_XinYun)
            {
                IcCommonUIManager.Instance.DeleteWindow("WelfareUI");
                IcCommonUIManager.Instance.OpenWindow("fumopkbetpanel");
            }

            if (isHuadong)
            {
                // Springs the scroll content back to the origin.
                m_springPanel.target = Vector3.zero;
                m_springPanel.enabled = true;
            }
            m_grid.GetComponent<UIGrid>().enabled = true;
            // FigureOut runs 0.1 seconds later and moves the grid by 0.01 on x.
            Invoke("FigureOut", 0.1f);
        }

        /// <summary>
        /// Sets every sub-panel inactive; Valuation hides the list rows separately.
        /// </summary>
        private void CloseUI()
        {
            m_EggFrenzyUI.SetActive(false);
            m_ExchangeUI.SetActive(false);
            m_ShareUI.SetActive(false);
            m_ExtensionUI.SetActive(false);
            m_GrowthPlanningUI.SetActive(false);
            m_MonthCardUI.SetActive(false);
            m_RestrictionUI.SetActive(false);
        }

        private void FigureOut()
        {
            m_grid.transform.localPosition += new Vector3(0.01f, 0);
        }

        private void GetHuoYueBox()
        {
            m_huoYueBox.SetActive(true);
        }

        /// <summary>
        /// Empty; onClickBox and Refresh still call it.
        /// </summary>
        private void BoxValuation(int iIndex)
        {
        }

        /// <summary>
        /// Stores the box index in the shared m_iIndex and shows the award panel.
        /// </summary>
        private void onClickBox(GameObject go, int iIndex)
        {
            m_iIndex = iIndex;
            m_boxAward.SetActive(true);
            BoxValuation(iIndex);
        }

        /// <summary>
        /// Restores the default panel visibility, handles close, un-highlights the previous
        /// selection, then highlights and opens the new one.
        /// </summary>
        public void onClickButtons(GameObject go, int iIndex)
        {
            m_bendihuodong.SetActive(true);
            m_jiazai.SetActive(false);
            m_springPanel.gameObject.SetActive(true);
            // -1 comes from the close button registration in Awake.
            if (iIndex == -1)      //关闭按钮
            {
                IcCommonUIManager.Instance.DeleteWindow("WelfareUI");

                if (IcCommonUIManager.Instance.CityHandUIManage != null)
                {
                    IcCommonUIManager.Instance.CityHandUIManage.WelfarePromt();
                }
                return;
            }

            GameObject go_old = null;
            // The previous index decides which list to look in: 100 and above is a web tab, so 102
            // means m_wwwButton[2].
            if (m_iIndex >= 100 && m_wwwButton[m_iIndex - 100] != null)
            {
                go_old = m_wwwButton[m_iIndex - 100];
            }
            else if (m_iIndex >= 0 && m_buttonlist[m_iIndex] != null)
            {
                go_old = m_buttonlist[m_iIndex];
            }
            if (go_old != null)
            {
                // Normal look: sprite iconN_002, unit scale, grey label.
                UISprite img = go_old.GetComponent<UISprite>();
                img.spriteName = "iconN_002";
                go_old.transform.localScale = Vector3.one;
                if (go_old.GetComponentInChildren<UILabel>())
                {
                    go_old.GetComponentInChildren<UILabel>().color = Color.gray;
                }
            }
            m_iIndex = iIndex;

            // A web tab hides the local panel and shows its page in the web view.
            if (iIndex >= 100)    //  web福利活动
            {
                m_bendihuodong.SetActive(false);

                iIndex -= 100;
                // When no web view exists yet, ShowWebFirsts creates one a frame later and then
                // loads the page.
                if (webViewObject == null)
                {
                    StartCoroutine(ShowWebFirsts(iIndex));
                }
                else
                {
                    ShowWebView(iIndex);
                }

                // Selected look: sprite iconN_001, scale 1.1 on x, white label.
                m_wwwButton[iIndex].GetComponent<UISprite>().spriteName = "iconN_001";
                m_wwwButton[iIndex].transform.localScale = new Vector3(1.1f, 1f, 1f);
                m_wwwButton[iIndex].GetComponentInChildren<UILabel>().color = Color.white;
                return;
            }
            else        //  本地福利活动
            {
                m_buttonlist[iIndex].GetComponent<UISprite>().spriteName = "iconN_001";
                m_buttonlist[iIndex].transform.localScale = new Vector3(1.1f, 1f, 1f);
                m_buttonlist[iIndex].GetComponentInChildren<UILabel>().color = Color.white;
                // Choosing a local tab removes the web view component, so the next web tab creates
                // a fresh one.
                Destroy(webViewObject);
                webViewObject = null;
                // The tab index is cast directly to Welfare, so tab numbering must match the
                // Welfare values.
                Valuation((Welfare)iIndex);
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Redraws the current type without scrolling back, then refreshes its marker and hides
            // the box panel.
            Valuation(m_Welfare, false);
            BoxValuation(m_iIndex);
            ShowHongdian((int)m_Welfare);
            m_boxAward.SetActive(false);
        }

        public void RefreshHongdian()
        {
            ShowHongdian((int)m_Welfare);
        }

        /// <summary>
        /// Clones obj under paren. Scale and position are reset after parenting, because assigning
        /// transform.parent keeps the world transform.
        /// </summary>
        GameObject AddIcon(Transform paren, GameObject obj)
        {
            GameObject icon = Instantiate(obj);
            icon.transform.parent = paren.transform;
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero;

            return icon;
        }
        /// <summary>
        /// Loads the panel prefab for the given ordinal at low priority and registers the callback
        /// that attaches it. The callbacks start the next ordinal, so only one load is in flight at
        /// a time.
        /// </summary>
        IEnumerator SetPrefabsPanel(Ordinal ordinal)
        {
            int index = 0;
            while (isFinishied)
            {
                string path = string.Empty;
                if (ordinal == Ordinal.Ordinal_EggFrenzy)
                {
                    path = "ui/window/WelfareUI/EggFrenzyUI.perfab";
                }
                else if (ordinal == Ordinal.Ordinal_Exchange)
                {
                    path = "ui/window/WelfareUI/ExchangeUI.perfab";
                }
                else if (ordinal == Ordinal.Ordinal_Extension)
                {
                    path = "ui/window/WelfareUI/ExtensionUI.perfab";
                }
                else if (ordinal == Ordinal.Ordinal_GrowthPlanning)
                {
                    path = "ui/window/WelfareUI/GrowthPlanningUI.perfab";
                }
                else if (ordinal == Ordinal.Ordinal_Restriction)
                {
                    path = "ui/window/WelfareUI/RestrictionUI.perfab";
                }

                // Cleared before the yield; the loop test reads this value when the coroutine
                // resumes.
                isFinishied = false;
                IcLoaderAsset temp = gameObject.AddComponent<IcLoaderAsset>();
                if (temp != null)
                {
                    temp.SetAssetPath(path, "prefab", null);
                    temp.loadLowPriority = true;

                    if (ordinal == Ordinal.Ordinal_Exchange)
                    {
                        temp.SetLoadedCallback(ExchangeUIPrefabs);
                    }
                    else if (ordinal == Ordinal.Ordinal_EggFrenzy)
                    {
                        temp.SetLoadedCallback(EggFrenzyUIPrefabs);
                    }
                    else if (ordinal == Ordinal.Ordinal_Extension)
                    {
                        temp.SetLoadedCallback(ExtensionUIPrefabs);
                    }
                    else if (ordinal == Ordinal.Ordinal_GrowthPlanning)
                    {
                        temp.SetLoadedCallback(GrowthPlanningUIPrefabs);
                    }
                    else if (ordinal == Ordinal.Ordinal_Restriction)
                    {
                        temp.SetLoadedCallback(RestrictionUIPrefabs);
                    }
                    temp.StartLoad();
                    index++;
                }

                isFinishied = false;
                yield return 0;
            }
        }

        /// <summary>
        /// 砸蛋
        /// </summary>
        void EggFrenzyUIPrefabs(UnityEngine.Object asset)
        {
            // Attaches the loaded prefab under its container and keeps the container hidden until
            // its tab is chosen.
            GameObject icon = CUtil.AddChild(m_EggFrenzyUI, asset);
            m_EggFrenzyUI.gameObject.SetActive(false);

            isFinishied = true;
            // Next stage: Extension.
            StartCoroutine(SetPrefabsPanel(Ordinal.Ordinal_Extension));
        }

        /// <summary>
        /// 兑换
        /// </summary>
        void ExchangeUIPrefabs(UnityEngine.Object asset)
        {
            GameObject icon = CUtil.AddChild(m_ExchangeUI, asset);
            m_ExchangeUI.gameObject.SetActive(false);

            isFinishied = true;
            // Next stage: EggFrenzy.
            StartCoroutine(SetPrefabsPanel(Ordinal.Ordinal_EggFrenzy));
        }

        /// <summary>
        /// 号召好友
        /// </summary>
        void ExtensionUIPrefabs(UnityEngine.Object asset)
        {
            GameObject icon = CUtil.AddChild(m_ExtensionUI, asset);
            m_ExtensionUI.gameObject.SetActive(false);

            isFinishied = true;
            // Next stage: GrowthPlanning.
            StartCoroutine(SetPrefabsPanel(Ordinal.Ordinal_GrowthPlanning));
        }

        /// <summary>
        /// 成长计划
        /// </summary>
        void GrowthPlanningUIPrefabs(UnityEngine.Object asset)
        {
            GameObject icon = CUtil.AddChild(m_GrowthPlanningUI, asset);
            m_GrowthPlanningUI.gameObject.SetActive(false);

            isFinishied = true;
            // Next stage: Restriction.
            StartCoroutine(SetPrefabsPanel(Ordinal.Ordinal_Restriction));
        }

        /// <summary>
        /// 限时购买
        /// </summary>
        void RestrictionUIPrefabs(UnityEngine.Object asset)
        {
            GameObject icon = CUtil.AddChild(m_RestrictionUI, asset);
            m_RestrictionUI.gameObject.SetActive(false);

            // This is the last stage: all five containers now hold their content, so the initial
            // tab can be selected.
            OnTriggers();
            // The exchange jump clicks tab 4 if it exists, and the egg jump clicks tab 2; each
            // flag is cleared after use.
            if (BLoadExchange)
            {
                if (m_buttonlist[4] != null)
                    onClickButtons(m_buttonlist[4], 4);
                BLoadExchange = false;
            }
            if (BOpenEggs)
            {
                if (m_buttonlist[2] != null)
                    onClickButtons(m_buttonlist[2], 2);
                BOpenEggs = false;
            }
        }

    /// <summary>
    /// Drops references and releases the tab icon textures for which GetTmpPic returned false.
    /// </summary>
    void OnDestroy()
    {
        m_welfareList = null;
        m_objicon = null;
        m_buttonlist = null;
        m_wwwButton = null;
        path = null;

        m_pDayAwardList = null;
        m_pLvlAwardList = null;

        for (int j = 0; j < m_baoxiang.Length; j++)
        {
            if (m_baoxiang[j] != null)
            {
                if (!m_isToLoad[j])
                    Resources.UnloadAsset(m_baoxiang[j].mainTexture);
                m_baoxiang[j].mainTexture = null;
                m_baoxiang[j] = null;
            }
        }

        // The opened-box textures share one path, so only the first one's texture is unloaded.
        if (!m_isDaKaiToLoad)
        {
            Resources.UnloadAsset(m_daKaibaoxiang[0].mainTexture);
            for (int j = 0; j < m_daKaibaoxiang.Length; j++)
            {
                if (m_daKaibaoxiang[j] != null)
                {
                    m_daKaibaoxiang[j].mainTexture = null;
                    m_daKaibaoxiang[j] = null;
                }
            }
        }
    }

    /// <summary>
    /// 刷新所有活动数据
    /// </summary>
    public void GetState()
    {
        // Requests the state of all activities on the login connection; the wait starts only after
        // a successful send.
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)TCPOutPacketType.OUTPACWET_CG_GET_ACTIVITY_STATE);
                pPacket.WriteByte((sbyte)TCPCGSubCmd.SUB_CG_ACTIVITY_GET_STATE);
                if (pNet.Send(pPacket))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare);
                }
            }
        }
    }

    #region web
    /// <summary>
    /// Downloads the web tab list. An empty address or a download error ends the coroutine without
    /// adding tabs.
    /// </summary>
    IEnumerator WWWWebFig(string strUrl)
    {
        if (string.IsNullOrEmpty(strUrl))
        {
            yield break;
        }
        WWW www = new WWW(strUrl);
        yield return www;
        if (www.error != null)
        {
            IcLog.LogWarning("WWWWebFig error is :" + www.error);
            yield break;
        }

        onComplete(www.text);
    }

    /// <summary>
    /// Parses the downloaded text, adds one tab per parsed entry, then repositions the tab grid.
    /// </summary>
    void onComplete(string result)
    {
        IcLog.AddLogText("onComplete:" + result);

        // The result is not checked, so entries parsed before a failure still become tabs.
        ParseWebFig(result);

        for (int i = 0; i < m_oWebFig.Count; i++)
        {
            AddMainBtn(m_oWebFig[i], i);
        }

        m_buttonpa.GetComponent<UIGrid>().enabled = true;
        m_buttonpa.Reposition();
    }

    List<stWebFig> m_oWebFig = new List<stWebFig>();
    /// <summary>
    /// Reads the web tab list: after the keyword yinku comes a count, then that many records of URL
    /// and name. Any failed read returns false but keeps the entries added so far.
    /// </summary>
    bool ParseWebFig(string result)
    {
        m_oWebFig.Clear();
        IcLog.AddLogText("ParseWebFig:" + result);
        // Removes a single space that follows a line break before the text is parsed.
        result = result.Replace("\n ", "\n");
        IcCSVFile pFile = new IcCSVFile(result);
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCnt = 0;
        if (!pFile.TextGetInt(out iCnt, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int i = 0;
        stWebFig webFig = null;
        for (; i < iCnt; i++)
        {
            webFig = new stWebFig();
            if (!pFile.TextGetString(out webFig.strUrl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetString(out webFig.szName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_oWebFig.Add(webFig);
            
            pFile.NextLine();
        }

        return (i == iCnt ? true : false);
    }

    void AddMainBtn(stWebFig webFig, int iIdx)
    {
        // Appends a cloned tab button. Its click index is iIdx + 100, so onClickButtons can tell
        // it apart from local tabs.
        m_wwwButton.Add(AddIcon(m_buttonpa.transform, m_button));
        m_wwwButton[iIdx].SetActive(true);
        m_wwwButton[iIdx].GetComponentInChildren<UILabel>().text = webFig.szName;
        UIEventListener.Get(m_wwwButton[iIdx], iIdx + 100).onClickIndex += new UIEventListener.VoidDelegateIndex(onClickButtons);
    }

    /// <summary>
    /// 首次加载web页面(统一方式加载)
    /// </summary>
    IEnumerator ShowWebFirst()
    {
        // Waits one frame, measures margins, creates the web view and shows the first entry.
        yield return null;
        InitMargin();
        InitWebView();
        ShowWebView(0, true);
    }

    /// <summary>
    /// Works like ShowWebFirst for a given entry, but measures margins only on the first call,
    /// tracked by m_isopen.
    /// </summary>
    IEnumerator ShowWebFirsts(int inxd)
    {
        yield return null;
        if (!m_isopen)
        {
            InitMargin();
            m_isopen = true;
        }
        InitWebView();
        ShowWebView(inxd, true);
    }

    /// <summary>
    /// Converts the two anchor objects into web view margins in pixels. Screen y grows upward, so
    /// top is Screen.height minus the top-left y, while bottom uses the bottom-right y directly.
    /// Example on a 1280 by 720 screen: top-left at (205, 580) and bottom-right at (1066, 65) give
    /// left 205, top 140, right 214, bottom 65.
    /// </summary>
    void InitMargin()
    {
        Camera cam = CGameWorld.GetCameraManager().uiCamera;
        Vector3 vpLeftTop = cam.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 vpRightDown = cam.WorldToScreenPoint(m_anchorDownRight.transform.position);
        m_margin_left = (int)vpLeftTop.x;
        m_margin_top = Screen.height - (int)vpLeftTop.y;
        m_margin_right = Screen.width - (int)vpRightDown.x;
        m_margin_bottom = (int)vpRightDown.y;
    }

    /// <summary>
    /// Defaults used until InitMargin measures the anchors.
    /// </summary>
    private int m_margin_left = 205;
    private int m_margin_top = 140;
    private int m_margin_right = 214;
    private int m_margin_bottom = 65;
    /// <summary>
    /// Set after the first margin measurement in ShowWebFirsts.
    /// </summary>
    private bool m_isopen = false;
    void InitWebView()
    {
        // Adds a new WebViewObject on each call; onClickButtons destroys the previous one when a
        // local tab is chosen.
        webViewObject = webViewObj.AddComponent<WebViewObject>();
        webViewObject.Init(loadWebviewEnd);
        webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
        webViewObject.SetVisibility(true);
        webViewObject.MakeTransparentWebViewBackground();
        // Only z changes, to -10.
        webViewObject.transform.localPosition = new Vector3(webViewObject.transform.localPosition.x,
                webViewObject.transform.localPosition.y, -10);
    }

    /// <summary>
    /// 显示web页面
    /// </summary>
    void ShowWebView(int iWAIdx, bool bfirst = false)
    {
        // An out-of-range entry shows nothing.
        if(iWAIdx < 0 || iWAIdx >= m_oWebFig.Count)
            return;

        IcLog.AddLogText("ShowWebView:" + m_oWebFig[iWAIdx]);
        LoadWebView(m_oWebFig[iWAIdx]);
    }

    string Url;
    /// <summary>
    /// Hides m_jiazai when the web view reports through the callback passed to Init.
    /// </summary>
    void loadWebviewEnd(string text)
    {
        m_jiazai.gameObject.SetActive(false);
    }

    /// <summary>
    /// 加载显示web页面
    /// </summary>
    void LoadWebView(stWebFig webFig)
    {
        // Nothing loads until InitWebView has created the web view.
        if (null == webViewObject)
            return;
        
        Url = webFig.strUrl;
        IcLog.AddLogText("LoadWebView:" + Url);
        // Only the listed platforms load the page; on any other platform the view stays empty.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            {
                IcLog.AddLogText("LoadWebView:" + Url);
                webViewObject.LoadURL(Url);
                break;
            }

            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            {
                webViewObject.LoadURL(Url);
                break;
            }

            default:
                //  不加载
                break;
        }
    }
    #endregion
    /// <summary>
    /// GameObject that hosts the web view component.
    /// </summary>
    public GameObject webViewObj;
    /// <summary>
    /// Created by InitWebView, then destroyed and set to null when a local tab is chosen. Null
    /// means the next web tab must create it again.
    /// </summary>
    public WebViewObject webViewObject;

    /// <summary>
    /// 领取日领取奖励数据
    /// </summary>
    private stDayAward[] m_pDayAwardList;

    /// <summary>
    /// 等级领取奖励数据
    /// </summary>
    public stLevelAward[] m_pLvlAwardList;

    /// <summary>
    /// Set by OnTriggers and used once by RestrictionUIPrefabs.
    /// </summary>
    bool BLoadExchange = false;
    bool BOpenEggs= false;
}
