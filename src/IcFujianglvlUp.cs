/*
 * Previews and applies experience-item use on a chosen servant role. GetRoleLvlInfo resets the
 * preview, shows the role's level and experience, and builds or refreshes one entry per item id.
 * Pressing an entry opens the purchase panel if the backpack lacks that item. Otherwise it starts
 * a hold, during which Update ticks UpdateNum at a rate that speeds up; each tick adds one item's
 * experience to a preview through ShowCopyRoleInfo and CanEatExp. Releasing passes the previewed
 * count to TryUseItem and useExp, and Clear resets the counters. The purchase panel's three
 * buttons send buy requests for the stored shop entry, scaled by m_Rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcFujianglvlUp : MonoBehaviour
{
    /// <summary>
    /// Number of item entries shown; their ids run upward from START_JINGYAN_JUANZHOU, so 22001
    /// through 22006.
    /// </summary>
    public const int MAX_JINGYAN = 6;
    public const int START_JINGYAN_JUANZHOU = 22001;//经验卷轴物品id
    public const int MAX_BUYBTN_NUM = 3;
    [SerializeField]
    private UILabel m_lvllab;
    [SerializeField]
    private UILabel m_lvlUplab;
    [SerializeField]
    private UILabel m_expLab;

    [SerializeField]
    private UILabel m_LvlUpMiaosu;

    [SerializeField]
    private UILabel m_userItem;

    [SerializeField]
    private UISlider m_expsli;

    [SerializeField]
    private GameObject m_modelPrefab;

    public IcRole m_role = null;
    public GameObject m_grid = null;

    private CuselvlUpInfo m_puseInfo = null;

    public List<CuselvlUpInfo> m_oAllUserInfo = new List<CuselvlUpInfo>();
    private bool isPressDown = false;
    /// <summary>
    /// Grows by one per hold tick and is the count passed to TryUseItem and useExp on release.
    /// </summary>
    private int m_iUseItem = 0;//共使用经验卷轴的数量
    private int m_iSelectItemCount = 0;//当前选择的经验卷的数量
    private CIsItem m_selectItem;

    private int m_iMainlvl = 0;//主角的lvl
    private int m_iServantlvl = 0;//部下的真实位阶
    private int m_iNowExp = 0;//部下的现有经验
    private bool isMorethenExpMax = false;

    /// <summary>
    /// The buy plane.
    /// </summary>
    [SerializeField]
    private GameObject m_BuyPlane;
    /// <summary>
    /// The m_ close buy plane.
    /// </summary>
    [SerializeField]
    private GameObject m_CloseBuyPlane;
    /// <summary>
    /// The m_buy button.
    /// </summary>
    [SerializeField]
    private GameObject[] m_BuyBtn = new GameObject[3];
    /// <summary>
    /// The m_o const money lab.
    /// </summary>
    [SerializeField]
    private UILabel[] m_oConstMoneyLab = new UILabel[3];

    [SerializeField]
    private GameObject m_parent;

    [SerializeField]
    private UILabel m_MiaosuLab;

    [SerializeField]
    private UILabel m_TitleName;

    private enum buyNum
    {
        One,
        Ten,
        Hundred,
        Max
    }
    /// <summary>
    /// Multipliers indexed by buy button index; InitConst multiplies the unit price by them, and
    /// BuybtnClick uses them as the purchase count.
    /// </summary>
    private int[] m_Rate = new int[] { 1, 10, 100 };
    /// <summary>
    /// Shop entry for the item last shown in the purchase panel; while it is null, buy clicks send
    /// nothing.
    /// </summary>
    private stVipShopData m_pdate = null;
    /// <summary>
    /// Created on the first InitConst that reaches it and reused on later opens.
    /// </summary>
    private IcSlot m_Slot;

    /// <summary>
    /// Counts the level-ups previewed during the current hold and is shown as "+n".
    /// </summary>
    private int m_iAddlvl = 0;//部下增加的位阶
    /// <summary>
    /// Preview experience gathered on top of m_iNowExp at the current preview level; reduced by the
    /// consumed part on each previewed level-up.
    /// </summary>
    private int m_iALLAddExp = 0;
    protected float m_fRealTime = 0.0f;
    protected float m_fElapse_S = 0.0f;
    /// <summary>
    /// Realtime of the last hold tick. Clear does not reset it, so a new hold measures its first
    /// interval from the previous hold's last tick.
    /// </summary>
    private float m_iSecondsSinceStartUp_S = 0.0f;
    public bool m_Bpressed = true;
    /// <summary>
    /// A value of 0, 1 or anything higher selects tick intervals of 0.1, 0.05 or 0.01 seconds in
    /// Update.
    /// </summary>
    private int m_iSpeed = 0;
    /// <summary>
    /// Set false when CanEatExp rejects a tick so UpdateNum stops adding; every press or release
    /// sets it back to true.
    /// </summary>
    private bool m_bGoanAdd = true;
    // Use this for initialization
    void Start()
    {
        m_LvlUpMiaosu.text = Language.Get("TextUseItemTip");
        m_BuyPlane.transform.FindChild("infos/miaoshu 1").GetComponent<UILabel>().text = Language.Get("TipsItemNotEnough");
        // Buttons and the close handler are wired once here, so GetRoleLvlInfo can then run any
        // number of times.
        InitButtons();
    }
    /// <summary>
    /// 得到部下的位阶相关信息
    /// 
    /// </summary>
    /// <param name="prole"></param>
    public void GetRoleLvlInfo(IcRole prole)
    {
        if (prole == null)
        {
            return;
        }
        // Resetting before storing the role keeps preview counters from a previous role out of the
        // new one.
        Clear();
        m_role = prole;
        int lvl = prole.GetAttr((int)ERoleAttr.ERA_LEVEL);
        // A negative level is shown as 0 and used as 0 for the threshold lookup.
        if (lvl < 0)
        {
            lvl = 0;
        }
        m_lvllab.text = string.Format("{0}: {1}", GetColStr(Language.Get("ROLE_ATTR_22")), lvl);
        int iNowExp = prole.GetAttr((int)ERoleAttr.ERA_Experience);
        int max_exp = CGameWorld.GetRoleManager().GetPetLevelExe(lvl);
        m_expLab.text = string.Format("{0}/{1}", iNowExp, max_exp);
        // Float division gives the filled fraction, e.g. 30 of 120 experience gives 0.25.
        m_expsli.value = iNowExp / (float)max_exp;
        ShowAllInfo();
        m_BuyPlane.SetActive(false);
    }

    private void ShowAllInfo()
    {
        // The count is read before the loop, so entries added inside the loop do not change which
        // branch runs.
        int iCount = m_oAllUserInfo.Count;
        for (int i = 0; i < MAX_JINGYAN; i++)
        {
            int itemId = START_JINGYAN_JUANZHOU + i;
            //增加或修改info
            if (i > iCount || iCount == 0)
            {
                //增加info
                GameObject go = CUtil.AddChild(m_grid, m_modelPrefab);
                if (go != null)
                {
                    CuselvlUpInfo info = go.GetComponent<CuselvlUpInfo>();
                    if (info != null)
                    {
                        info.ShowExpUpItem(itemId);
                        m_oAllUserInfo.Add(info);
                        // Press events go to ModelPress, which reads the entry's item id back from
                        // its component.
                        UIEventListener.Get(info.gameObject).onPress += ModelPress;
                    }
                }
            }
            else
            {
                //修改info
                m_oAllUserInfo[i].ShowExpUpItem(itemId);
            }
        }
        UIGrid grid = m_grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
        }
    }

    void OnDestroy()
    {
        m_oAllUserInfo = null;
    }

    /// <summary>
    /// Resets the hold preview. It leaves m_iSecondsSinceStartUp_S and m_bGoanAdd alone, and the
    /// experience label and slider keep showing the last preview.
    /// </summary>
    private void Clear()
    {
        m_iUseItem = 0;
        m_iSelectItemCount = 0;
        m_iMainlvl = 0;
        m_iServantlvl = 0;
        m_iNowExp = 0;
        m_iAddlvl = 0;
        m_iALLAddExp = 0;
        m_iSpeed = 0;
        m_puseInfo = null;
        m_userItem.text = string.Empty;
        m_lvlUplab.gameObject.SetActive(false);
    }

    private void InitButtons()
    {
        // The multiplier advances only after a labelled button, so with all three labelled the
        // texts read 1, 10 and 100, matching m_Rate.
        int buyOnceNum = 1;//当次购买的数量
        for (int i = 0; i < MAX_BUYBTN_NUM; i++)
        {
            // The index overload hands i back to BuybtnClick as its button index.
            UIEventListener.Get(m_BuyBtn[i], i).onClickIndex += BuybtnClick;
            UILabel buyBtn = m_BuyBtn[i].GetComponent<UILabel>();
            if (buyBtn == null)
            {
                continue;
            }
            buyBtn.text = string.Format(Language.Get("BuyNumber"), buyOnceNum);
            buyOnceNum *= 10;
        }
        UIEventListener.Get(m_CloseBuyPlane).onClick += CloseBuyPlaneClick;
    }

    //关闭购买界面
    void CloseBuyPlaneClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        m_BuyPlane.SetActive(false);
    }
    //点击了购买界面中的按钮
    void BuybtnClick(GameObject go, int index)
    {
        if (null == go || index < 0 || index > MAX_BUYBTN_NUM)
        {
            return;
        }

        int buyOnceNum = 1;//当次购买的数量
        // The index selects the multiplier; e.g. the second button buys 10.
        buyOnceNum *= m_Rate[index];

        // A full bag only shows the error message; the buy request below is still sent.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
        }

        if (m_pdate != null)
        {
            m_pdate.SendBuyVipShopItem(buyOnceNum);
        }
    }

    private void InitConst(int iItemId)
    {
        if (iItemId < 0)
        {
            return;
        }
        // Assigned before the checks below, so it stays set even when the item definition lookup
        // fails.
        m_pdate = CGameWorld.GetItemManager().GetiItemIdVipShopItem(iItemId);
        CIsItem pItem = CGameWorld.GetItemManager().Search(iItemId);
        if (pItem == null)
        {
            return;
        }
        if (null == m_pdate)
        {
            return;
        }

        if (null == m_Slot)
        {
            GameObject mo = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (mo != null)
            {
                GameObject goSlot = CUtil.AddChild(m_parent, mo);
                if (goSlot != null)
                {
                    m_Slot = goSlot.GetComponent<IcSlot>();
                }
            }
        }

        CIsObject newObj = new CIsObject();
        // Builds a single-count display object for the slot icon and the title text.
        if (newObj.BCreateCIsObject(pItem, 1))
        {
            if (null != m_Slot)
            {
                m_Slot.ServedObj = newObj;
            }
            m_TitleName.text = newObj.QualityName;
        }
        // Line breaks are stored as the two characters backslash and n; they are turned into real
        // newlines here.
        m_MiaosuLab.text = m_pdate.m_strInfo.Replace("\\n", "\n");
        int price = m_pdate.m_iNeedMoney;
        // Prices scale with m_Rate; e.g. a unit price of 20 shows 20, 200 and 2000.
        m_oConstMoneyLab[0].text = (price * m_Rate[0]).ToString();
        m_oConstMoneyLab[1].text = (price * m_Rate[1]).ToString();
        m_oConstMoneyLab[2].text = (price * m_Rate[2]).ToString();
    }

    private void ModelPress(GameObject go, bool isPress)
    {
        if (go == null)
        {
            return;
        }
        // Each press or release lets adding resume after an earlier CanEatExp rejection.
        m_bGoanAdd = true;
        m_puseInfo = go.GetComponent<CuselvlUpInfo>();
        if (m_puseInfo == null)
        {
            return;
        }
        int itemId = m_puseInfo.m_iUseExpUpItemIndex;
        // The backpack count caps how many items a hold can preview in UpdateNum.
        m_iSelectItemCount = CGameWorld.MainRole().GetBackPack().Count(itemId);
        CIsObject itemObj = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(itemId);
        //判断下手里是不是有，没有打开购买界面
        if (itemObj == null)
        {
            m_BuyPlane.SetActive(true);
            InitConst(itemId);
            return;
        }
        m_selectItem = CGameWorld.GetItemManager().Search(itemId);
        if (m_selectItem == null)
        {
            return;
        }
        //进行判断
        m_iMainlvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        m_iServantlvl = m_role.GetAttr((int)ERoleAttr.ERA_LEVEL);
        m_iNowExp = m_role.GetAttr((int)ERoleAttr.ERA_Experience);
        // The servant may not reach or pass the main role's level, so the press shows only a
        // message.
        if (m_iServantlvl >= m_iMainlvl)
        {
            IcMessageQueue.PushMessage(Language.Get("LieutenantRanksCannotExceedTheProtagonist"));
            return;
        }
        if (isPress)
        {
            //按下  是否有该经验道具 部下是否达到满级
            if (m_iSelectItemCount <= 0)
            {
                return;
            }
            CBaseCreature servant = null;
            servant = CGameWorld.MainRole().FindServantByTypeId(m_role.GetTypeId());
            if (servant == null)
            {
                IcMessageQueue.PushMessage(Language.Get("ServantNoServant"));
                return;
            }
            // From here, Update starts ticking UpdateNum.
            isPressDown = true;
        }
        else
        {
            //松开
            isPressDown = false;
            // The count is whatever the hold previewed; it is zero if the press ended before the
            // first tick.
            if (CGameWorld.MainRole().TryUseItem(itemObj, false, m_iUseItem, m_role.m_iDataId))
            {
                CGameWorld.MainRole().useExp(itemObj, m_iUseItem, m_role.m_iDataId);
            }
            Clear();
        }
    }
    /// <summary>
    /// Gets the col string.
    /// </summary>
    /// <returns>The col string.</returns>
    /// <param name="str">String.</param>
    private string GetColStr(string str)
    {
        return IcColorDB.GetColorFormatStr(new Color(0x000000CE / 255f, 0x000000B0 / 255f, 0x89 / 255f), str);
    }

    /// <summary>
    /// Runs on each timed tick. It adds one item while fewer than the backpack count are previewed
    /// and the preview level is below the main role's level; otherwise it ends the hold.
    /// </summary>
    private void UpdateNum()
    {
        if (m_iUseItem < m_iSelectItemCount && m_iServantlvl + 1 <= m_iMainlvl)
        {
            if (m_bGoanAdd)
            {
                m_iUseItem += 1;
                // Speed steps up exactly at the 10th and 20th scroll; Clear resets it for the
                // next hold.
                if (m_iUseItem == 10)
                {
                    m_iSpeed += 1;
                }
                if (m_iUseItem == 20)
                {
                    m_iSpeed += 1;
                }
                UpdateCopyRole();
            }
        }
        else
        {
            // Ticking stops here, but the items are applied only on release in ModelPress.
            isPressDown = false;
        }
    }

    private void UpdateCopyRole()
    {
        ShowCopyRoleInfo();
    }

    /// <summary>
    /// Decides whether the accumulated gain still fits below the main role's level. Example:
    /// preview level 5 with threshold 100 and 40 experience gives isub 60; a gain of 70 leaves 10.
    /// If level 6 needs 150, the loop reaches -140 and returns true.
    /// </summary>
    private bool CanEatExp(int iEatExp)
    {
        int iAllExp = iEatExp;
        int isub = 0;
        int iplvl = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        int needExp_total = 0;
        if (iplvl <= m_iServantlvl)
        {
            return false;
        }
        if (m_iServantlvl < iplvl)
        {
            // isub is the servant's level threshold minus its current experience; needExp_total
            // is the accumulated preview gain minus that.
            isub = CGameWorld.GetRoleManager().GetPetLevelExe(m_iServantlvl) - m_iNowExp;
            needExp_total = iAllExp - isub;
            //判断部下是否将升到最高级
            if (needExp_total > 0 && m_iUseItem == 1)
            {
                return true;
            }
            // Subtracts the threshold of each level above the preview level, up to and including
            // the main role's level.
            for (int i = m_iServantlvl + 1; i < iplvl + 1; i++)
            {
                int needExp = CGameWorld.GetRoleManager().GetPetLevelExe(i);
                needExp_total -= needExp;
                if (needExp_total <= 0)
                {
                    return true;
                }
            }
            // The gain exceeds every threshold up to the main role's level, so the count drops
            // back by one and the release uses one fewer item.
            if (needExp_total > 0)
            {
                IcMessageQueue.PushMessage(Language.Get("LieutenantRanksCannotExceedTheProtagonist"));
                m_iUseItem -= 1;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Applies one item's experience to the preview and refreshes the labels and slider.
    /// </summary>
    private void ShowCopyRoleInfo()
    {
        //将新的经验加成到出选择之外

        int iEatExp = m_selectItem.m_iVNum0;
        m_iALLAddExp += iEatExp;
        int max_exp = CGameWorld.GetRoleManager().GetPetLevelExe(m_iServantlvl);
        if (!CanEatExp(m_iALLAddExp))
        {
            m_bGoanAdd = false;
            return;
        }
        // Only the entry's displayed count drops, floored at 0; the backpack changes only on
        // release.
        m_puseInfo.m_iHaveNum--;
        if (m_puseInfo.m_iHaveNum <= 0)
        {
            m_puseInfo.m_iHaveNum = 0;
        }
        m_puseInfo.ShowHaveNum();

        //部下的本身经验再加上洒上的经验值大于部下的要升级的经验值
        if (m_iALLAddExp >= (max_exp - m_iNowExp))
        {
            m_lvlUplab.gameObject.SetActive(true);
            m_iAddlvl += 1;
            m_lvlUplab.text = string.Format("+{0}", m_iAddlvl);
            // At most one level is previewed per tick; any surplus beyond the next threshold stays
            // in m_iALLAddExp for later ticks.
            m_iALLAddExp = m_iALLAddExp - (max_exp - m_iNowExp);
            m_iNowExp = 0;
            m_iServantlvl += 1;
        }
        else
        {
            isMorethenExpMax = false;
        }
        // The threshold is read again because the preview level may have just advanced.
        max_exp = CGameWorld.GetRoleManager().GetPetLevelExe(m_iServantlvl);
        m_expLab.text = string.Format("{0}/{1}", m_iALLAddExp + m_iNowExp, max_exp);
        m_userItem.text = string.Format("+{0}", m_iUseItem);
        m_expsli.value = (m_iALLAddExp + m_iNowExp) / (float)max_exp;
    }

    // Update is called once per frame
    void Update()
    {
        if (isPressDown)
        {
            m_fRealTime = Time.realtimeSinceStartup;
            // Adding the elapsed time moves the mark to the current realtime, so each interval
            // counts from the previous tick; at 60 frames per second a 0.1-second interval ticks
            // about every seventh frame.
            m_fElapse_S = m_fRealTime - m_iSecondsSinceStartUp_S;
            if (m_iSpeed == 0)
            {
                if (m_fElapse_S >= 0.1f)
                {
                    m_iSecondsSinceStartUp_S += m_fElapse_S;
                    UpdateNum();
                }
            }
            else if (m_iSpeed == 1)
            {
                if (m_fElapse_S >= 0.05f)
                {
                    m_iSecondsSinceStartUp_S += m_fElapse_S;
                    UpdateNum();
                }
            }
            else
            {
                if (m_fElapse_S >= 0.01f)
                {
                    m_iSecondsSinceStartUp_S += m_fElapse_S;
                    UpdateNum();
                }
            }
        }
        if (isMorethenExpMax)
        {
            ShowCopyRoleInfo();
        }
    }
}
