/*
 * Achievement window with three tabs and a close tab. Start sorts every achievement record into
 * general, diary and exploration lists by id range and lights reminder dots. StartTrigger then
 * picks the first tab and calls BtnClick. BtnClick restyles the tab labels, hides both panels and
 * redraws either the general grid (AchievementEvent) or one of the two special tables
 * (TeshuAchievementEvent). Clicking a grid cell (CjClick) fills the detail text, the award slots
 * and the claim button through SetAwardButton, whose result drives a delayed button highlight.
 * RefreshAgain redraws the current tab with the same-tab guard m_bCheck cleared.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IcachievementUi : MonoBehaviour 
{
    /// <summary>
    /// Tab buttons use indices 0 to MAX_BTN-1, and BtnClick casts each index to
    /// AchievementBtn_type; InitButtons sets text only on the first three.
    /// </summary>
    public const int MAX_BTN = 4; 
    private const int MAX_AWARD_NUM = 2;
	private AchievementBtn_type NowType = AchievementBtn_type.btn_achievement; 
    /// <summary>
    /// While true, clicking the tab already shown does nothing; StartTrigger and RefreshAgain clear
    /// it to force a redraw, and BtnClick sets it back.
    /// </summary>
    private bool m_bCheck = true;

    /// <summary>
    /// Filled once in InitStartInfo: ids 501 to 699 go to exploration, 701 to 999 to diary, and all
    /// others, including 500, 700 and 1000 and above, to general.
    /// </summary>
    private List<stAchievementInfo> m_ChengjiuList = new List<stAchievementInfo>();
	private List<stAchievementInfo> m_RizhiChengjiuList = new List<stAchievementInfo>();
    private List<stAchievementInfo> m_TansuoChengjiuList = new List<stAchievementInfo>();

	[SerializeField] private GameObject m_btnEffect;

	[SerializeField] private GameObject[] m_buttons = new GameObject[MAX_BTN];
    /// <summary>
    /// Index 0 holds diary rows and index 1 exploration rows, matching the itype passed to
    /// TeshuAchievementEvent.
    /// </summary>
    [SerializeField] private UITable[] m_table = new UITable[2];   
	/// <summary>
	/// Reminder dots: 0 general, 1 diary, 2 exploration; TeshuAchievementEvent reaches them as
	/// itype + 1.
	/// </summary>
	[SerializeField] private GameObject[] m_remindBtn = new GameObject[3];
	[SerializeField] private IcachievementBigModelUi m_BigMolel;
    [SerializeField] private IcachievementSmallModelUi m_SmallMolel;
    /// <summary>
    /// Row pools per special table, grown on demand and reused; rows beyond the current list are
    /// hidden rather than destroyed.
    /// </summary>
    private List<IcachievementBigModelUi>[] m_BigModelList = { new List<IcachievementBigModelUi>(), new List<IcachievementBigModelUi>() };
    /// <summary>
    /// Pooled general grid cells; each registers CjClick with the index it was created at.
    /// </summary>
    private List<GameObject> m_CjList = new List<GameObject>();

    [SerializeField] private GameObject m_Cjpanel;
    [SerializeField] private GameObject[] m_Cjparents = new GameObject[2];
    [SerializeField] private UILabel m_FinishCishu;
    [SerializeField] private UISprite m_finishSpr;
    [SerializeField] private UILabel[] m_CjNameAndNum = new UILabel[2];
    private IcSlot[] m_AwardSlot = new IcSlot[MAX_AWARD_NUM];
    /// <summary>
    /// Last selected general cell, reselected when the general tab is redrawn without a jump
    /// target.
    /// </summary>
    private int m_iClickIndex = 0;
    private bool m_bloadingBgUpdate = false;

    [SerializeField] private UIGrid m_grid;
    [SerializeField] private GameObject m_CjModel;
    [SerializeField] private GameObject m_GetAwardbutton;
    [SerializeField] private UILabel m_XinxiLab;
    [SerializeField] private GameObject m_Cjeffect;
    /// <summary>
    /// Set by SetAwardButton when the button shows the go text; GetAwardClick then travels to an
    /// NPC instead of claiming.
    /// </summary>
    public bool m_bGotoNpc = false;
    /// <summary>
    /// Set by RefreshAgain for claimed ids up to 200; CjClick then plays the effect on the finish
    /// sprite and keeps the sprite hidden.
    /// </summary>
    private bool m_bGetAward = false;
    /// <summary>
    /// Set by RefreshAgain for claimed ids above 200; the matching special-table row gets the extra
    /// GetInfo flag once.
    /// </summary>
    private int m_iFinishedId = 0;
    private stAchievementInfo m_Sdate = null;
    private IcEffectBase m_iEffect = null;
    IcEffectFixPosition m_pBtnEffect = null;

    [SerializeField] private GameObject m_TypeinfoPanel;
    [SerializeField] private UITexture m_ziBg;
    [SerializeField] private UILabel m_labname;
    [SerializeField] private UILabel m_labInfo;
    [SerializeField] private SpringPanel m_springPanel;
    [SerializeField] private GameObject m_bgClosebtn;

	void Awake()
    {
        // Registered in Awake, so the manager holds this window before Start runs.
        IcCommonUIManager.Instance.IcachievementMange = this;
        
	}

    void Start()
    {
        InitButtons();
        InitStartInfo();
        SetPic();
        // StartTrigger's first draw has already run CjClick, so this discards that selection and
        // the next general redraw starts at cell 0.
        m_iClickIndex = 0;
    }

    private void InitButtons()
    {
        m_buttons[0].GetComponent<UILabel>().text = Language.Get("TextAchievement");
        m_buttons[1].GetComponent<UILabel>().text = Language.Get("TextDiarySuccess");
        m_buttons[2].GetComponent<UILabel>().text = Language.Get("TextSearchSuccess");

        for (int i = 0; i < MAX_BTN; i++)
        {
            UIEventListener.Get(m_buttons[i], i).onClickIndex += BtnClick;
        }
        UIEventListener.Get(m_bgClosebtn, -1).onClick += bgCloseClick;
        UIEventListener.Get(m_GetAwardbutton, -1).onClick += GetAwardClick;
    }

    private void SetPic()
    {
        this.m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Active/yangpizi_bg", m_ziBg);
    }

    private void OnDestroy()
    {
        if (m_ziBg != null)
        {
            if (this.m_bloadingBgUpdate == false)
            {
                Resources.UnloadAsset(m_ziBg.mainTexture);
            }
            m_ziBg.mainTexture = null;
            m_ziBg = null;
        }

        this.m_ChengjiuList = null;
        this.m_RizhiChengjiuList = null;
        this.m_TansuoChengjiuList = null;

        if (m_CjList != null)
            this.m_CjList = null;

        this.m_BigModelList[0] = null;
        this.m_BigModelList[1] = null;
        if (m_iEffect != null)
        {
            m_iEffect.Delete();
            m_iEffect = null;
        }
    }

    void BtnClick(GameObject go, int index)
    {
        if (go == null || index < 0 || index > MAX_BTN)
        {
            return;
        }

        AchievementBtn_type type = (AchievementBtn_type)index;
        if ((m_bCheck == true) && type == NowType)
        {
            return;
        }

        // Any award effect from the previous tab is removed before switching.
        if (m_iEffect != null)
        {
            m_iEffect.Delete();
            m_iEffect = null;
        }

        NowType = type;
        m_btnEffect.transform.localPosition = go.transform.localPosition;

        for (int i = 0; i < MAX_BTN; i++)
        {
            UILabel lab = m_buttons[i].GetComponent<UILabel>();
            if (lab == null)
            {
                continue;
            }
            // The selected tab is drawn at 24 white and the others at 22 gray.
            lab.fontSize = ((i == index) ? 24 : 22);
            lab.color = ((i == index) ? Color.white : Color.gray);
        }
        clearPanel();
        switch (type)
        {
            case AchievementBtn_type.btn_achievement:
                AchievementEvent();
                break;
            case AchievementBtn_type.btn_rijiAchievement:
                TeshuAchievementEvent(m_RizhiChengjiuList, 0);
                break;
            case AchievementBtn_type.btn_TansuoAchievement:
                TeshuAchievementEvent(m_TansuoChengjiuList, 1);
                break;
            case AchievementBtn_type.btn_close:
                IcCommonUIManager.Instance.DeleteWindow("AchievementPlane", true);
                IcCommonUIManager.Instance.OpenWindow("rolepanel 1", false, true);
                break;
        }
        // Restores the guard after any forced redraw.
        m_bCheck = true;
    }

    private void InitStartInfo()
    {
        for (int i = 0; i < m_remindBtn.Length; i++ )
        {
            m_remindBtn[i].SetActive(false);
        }

        for (int i = 0; i < CGameWorld.GetHuoYueData().m_oAchievementInfo.Count; i++ )
        {
            stAchievementInfo sdate = CGameWorld.GetHuoYueData().m_oAchievementInfo[i];
            if (sdate == null)
            {
                continue;
            }
            
            // Example: id 600 goes to exploration with reminder 2, id 800 to diary with reminder
            // 1, and id 500 or 1200 to general; the bounds are exclusive.
            if ((sdate.m_iCountId > 500) && (sdate.m_iCountId < 700))
            {
                m_TansuoChengjiuList.Add(sdate);
                SetStartRemind(sdate, 2);
            }
            else if ((sdate.m_iCountId > 700) && (sdate.m_iCountId < 1000))
            {
                m_RizhiChengjiuList.Add(sdate);
                SetStartRemind(sdate, 1);
            }
            else 
            {
                m_ChengjiuList.Add(sdate);
                SetStartRemind(sdate, 0);
            }
        }
        StartTrigger();
    }

    private void SetStartRemind(stAchievementInfo data, int index)
    {
        stGetAchievementInfo item = CGameWorld.GetHuoYueData().FindGetAchievement(data.m_iCountId);
        if (item != null)
        {
            // The dot lights when the reward is unclaimed (state 0) and progress has reached the
            // required count, e.g. 3 of 3.
            if ((item.m_istate == 0) && (item.m_iFinishedNum >= data.m_iTimeNum))
            {
                m_remindBtn[index].SetActive(true);
            }
        }
    }

    private void clearPanel()
    {
        // MAX_BTN - 2 gives two passes, one for each special table.
        for (int i = 0; i < MAX_BTN - 2; i++)
        {
            Transform parent = m_table[i].transform.parent;
            if (parent != null && parent.gameObject.activeInHierarchy)
            {
                parent.gameObject.SetActive(false);
            }
        }
        if ((m_Cjpanel != null) && (m_Cjpanel.activeInHierarchy))
        {
            m_Cjpanel.SetActive(false);
        }
    }
    
    private void TeshuAchievementEvent(List<stAchievementInfo> list, int itype)
    {
        // itemp is the other table's index, so showing one table hides the other; the callers pass
        // only 0 or 1.
        int itemp = -1;
        if (itype == 1)
        {
            itemp = 0;
        }
        else if (itype == 0)
        {
            itemp = 1;
        }
        
        Transform parent = m_table[itype].transform.parent;
        parent.gameObject.SetActive(true);

        Transform temp = m_table[itemp].transform.parent;
        temp.gameObject.SetActive(false);

        const int infindex = 1;
        int remindBtnIndex = (itype + infindex);
        // Cleared first and lit again below if any row in this list is still claimable.
        m_remindBtn[remindBtnIndex].SetActive(false);

        int ifinishedCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            // A row is created from the m_BigMolel template only when the pool is shorter than the
            // list.
            if (i >= m_BigModelList[itype].Count)
            {
                GameObject go = CUtil.AddChild(m_table[itype].gameObject, m_BigMolel.gameObject);
                if (go != null)
                {
                    go.SetActive(true);
                    IcachievementBigModelUi model = go.GetComponent<IcachievementBigModelUi>();
                    if (model != null)
                    {
                        m_BigModelList[itype].Add(model);
                    }
                }
            }
            m_BigModelList[itype][i].gameObject.SetActive(true);
            // The flagged row gets the extra argument once; clearing m_iFinishedId keeps later
            // redraws from repeating it.
            if ((m_iFinishedId != 0) && (m_iFinishedId == list[i].m_iCountId))
            {
                m_BigModelList[itype][i].GetInfo(list[i], itype, true);
                m_iFinishedId = 0;
            }
            else
            {
                m_BigModelList[itype][i].GetInfo(list[i], itype);
            }

            int iCJId = list[i].m_iCountId;
            stGetAchievementInfo getInfo = CGameWorld.GetHuoYueData().FindGetAchievement(iCJId);
            if (getInfo != null)
            {
                // State 1 counts as finished; any other state with enough progress lights this
                // tab's reminder.
                if (getInfo.m_istate == 1)
                {
                    ifinishedCount++;
                }
                else if (getInfo.m_iFinishedNum >= list[i].m_iTimeNum)
                {
                    m_remindBtn[remindBtnIndex].SetActive(true);
                }
            }
        }
        if (m_BigModelList[itype].Count > list.Count)
        {
            for (int i = list.Count; i < m_BigModelList[itype].Count; i++)
            {
                m_BigModelList[itype][i].gameObject.SetActive(false);
            }
        }

        m_table[itype].enabled = true;
        MyfinishLabStr(ifinishedCount, list.Count);
    }

    private void AchievementEvent()
    {
        m_Cjpanel.SetActive(true);
        m_remindBtn[0].SetActive(false);
        
        int ifinishedCount = 0;
        for (int i = 0; i < m_ChengjiuList.Count; i++)
        {
            if (i >= m_CjList.Count)
            {
                GameObject go = CUtil.AddChild(m_grid.gameObject, m_CjModel);
                if (go != null)
                {
                    go.SetActive(true);
                    UIEventListener.Get(go, i).onClickIndex += CjClick;
                    m_CjList.Add(go);
                }
            }
            // Fixed child order in the cell template: 1 background, 2 name, 3 unlock sprite.
            UILabel nameLab = m_CjList[i].transform.GetChild(2).GetComponent<UILabel>();
            if (nameLab != null)
            {
                nameLab.text = m_ChengjiuList[i].m_strName;
            }

            UISprite jiesuoSpr = m_CjList[i].transform.GetChild(3).GetComponent<UISprite>();
            if (jiesuoSpr == null)
            {
                continue;
            }

            UISprite bgSpr = m_CjList[i].transform.GetChild(1).GetComponent<UISprite>();
            if (bgSpr != null)
            {
                stGetAchievementInfo getInfo = CGameWorld.GetHuoYueData().FindGetAchievement(m_ChengjiuList[i].m_iCountId);
                // No record turns both sprites off, claimed shows the background, and claimable
                // shows the unlock sprite and lights the general reminder; otherwise both are off.
                if (getInfo == null)
                {
                    bgSpr.enabled = false;
                    jiesuoSpr.enabled = false;
                }
                else if (getInfo.m_istate == 1)
                {
                    bgSpr.enabled = true;
                    jiesuoSpr.enabled = false;
                }
                else if (m_ChengjiuList[i].m_iTimeNum <= getInfo.m_iFinishedNum)
                {
                    bgSpr.enabled = false;
                    jiesuoSpr.enabled = true;
                    m_remindBtn[0].SetActive(true);
                }
                else
                {
                    bgSpr.enabled = false;
                    jiesuoSpr.enabled = false;
                }
            }
            int iCJId = m_ChengjiuList[i].m_iCountId;
            stGetAchievementInfo info = CGameWorld.GetHuoYueData().FindGetAchievement(iCJId);
            if (info != null)
            {
                if (info.m_iFinishedNum >= m_ChengjiuList[i].m_iTimeNum)
                {
                    // Stores the description text that CjClick shows, e.g. "desc([FF0000]2[-]/5)"
                    // with the progress count coloured red by the markup.
                    m_ChengjiuList[i].m_AddNumDis = string.Format("{0}({1})", m_ChengjiuList[i].m_discribe, Language.Get("TipsComplete"));
                }
                else
                {
                    m_ChengjiuList[i].m_AddNumDis = string.Format("{0}([FF0000]{1}[-]/{2})", m_ChengjiuList[i].m_discribe, info.m_iFinishedNum, m_ChengjiuList[i].m_iTimeNum); 
                }
                if (info.m_istate == 1)
                {
                    ifinishedCount++;
                }
            }
            else
            {
                m_ChengjiuList[i].m_AddNumDis = string.Format("{0}([FF0000]{1}[-]/{2})", m_ChengjiuList[i].m_discribe, 0, m_ChengjiuList[i].m_iTimeNum); 
            }
        }
        MyfinishLabStr(ifinishedCount, m_ChengjiuList.Count);
        m_grid.enabled = true;
        // When the manager holds a jump target, its cell is selected and, for index 4 or more, the
        // panel is scrolled toward cell i - 4. The target is then cleared, and the return skips
        // the default reselection.
        if (IcCommonUIManager.Instance.m_iFinishedid != 0)
        {
            for (int i = 0; i < m_ChengjiuList.Count; i++)
            {
                if (m_ChengjiuList[i].m_iCountId == IcCommonUIManager.Instance.m_iFinishedid)
                {
                    CjClick(m_CjList[i], i);
                    UIPanel panel = m_grid.GetComponentInParent<UIPanel>();
                    if (panel == null)
                    {
                        continue;
                    }
                    if (i >= 4)
                    {
                        CUtil.RoleToPosition(panel, m_CjList[i - 4], 8);
                    }
                    IcCommonUIManager.Instance.m_iFinishedid = 0;
                    return;
                }
            }
        }
        // Without a jump target, the remembered cell is reselected.
        CjClick(m_CjList[m_iClickIndex], m_iClickIndex);
    }

    private void MyfinishLabStr(int ifinishedCount, int imax)
    {
        // Example output: "<Complete>： 3/10", using a full-width colon.
        m_FinishCishu.text = string.Format("{0}： {1}/{2}", Language.Get("Complete"), ifinishedCount, imax);
    }

    // 领取奖励按钮
    public bool SetAwardButton(UILabel lab, BoxCollider coll, stAchievementInfo Stdate, UISprite finishSpr, bool HaveGetAward = false)
    {
        if (lab == null)
        {
            return false;
        }
        if (coll == null)
        {
            return false;
        }
        if (Stdate == null)
        {
            return false;
        }
        
        // The label starts as the claim text with the finish sprite hidden, and the branches below
        // override this. The method returns true only when progress has reached the requirement
        // and the reward is unclaimed.
        lab.text = Language.Get("GetAward");
        lab.gameObject.SetActive(true);
        finishSpr.enabled = false;

        int irequireNum = Stdate.m_iTimeNum;
        int iCJId = Stdate.m_iCountId;
        // Reset on every call, so GetAwardClick follows the achievement drawn last.
        m_bGotoNpc = false;

        stGetAchievementInfo info = CGameWorld.GetHuoYueData().FindGetAchievement(iCJId);
        if (info == null)
        {
            // With no progress record, ids above 1000 and id 9 get an active go button, and the
            // others get a gray, disabled button.
            if ((iCJId > 1000) || (iCJId == 9))
            {
                lab.color = Color.white;
                lab.text = Language.Get("Text_Go");
                coll.enabled = true;
                m_bGotoNpc = true;
            }
            else
            {
                lab.color = Color.gray;
                coll.enabled = false;
            }
            return false;
        }
        if (irequireNum <= info.m_iFinishedNum)
        {
            if (info.m_istate == 0)
            {
                lab.color = Color.white;
                coll.enabled = true;
                return true;
            }
            else
            {
                lab.gameObject.SetActive(false);
                // Just after a claim, the sprite stays hidden because CjClick plays the effect at
                // its position.
                if (HaveGetAward)
                {
                    finishSpr.enabled = false;
                }
                else
                {
                    finishSpr.enabled = true;
                }
            }
            return false;
        }
        else
        {
            if ((iCJId > 1000) || (iCJId == 9) )
            {
                lab.color = Color.white;
                lab.text = Language.Get("Text_Go");
                coll.enabled = true;
                m_bGotoNpc = true;
            }
            else
            {
                lab.color = Color.gray;
                coll.enabled = false;
            }
        }
        return false;
    }

    public void RefreshAgain(int iid, int istate)
    {
        // Only state 1 sets the flags; any other state just redraws the current tab, with the
        // same-tab guard still on.
        if (istate == 1)
        {
            m_bCheck = false;
            // Ids above 200 mark a special-table row; lower ids trigger the claim effect in the
            // general detail view.
            if (iid > 200)
                m_iFinishedId = iid;
            else
                m_bGetAward = true;
        }
        BtnClick(m_buttons[(int)NowType], (int)NowType);
    }

    private void StartTrigger()
    {
        // For this target, the tab whose list contains the record is opened; EMD_None opens the
        // general tab, and other targets keep NowType. gotoTarget is reset afterwards, so the jump
        // applies once.
        if (EMaterialDefault.EMD_GuildXuanzhan == IcCommonUIManager.Instance.gotoTarget)
        {
            int id = IcCommonUIManager.Instance.m_iFinishedid;
            stAchievementInfo sdata = CGameWorld.GetHuoYueData().FindAchievement(id);
            if (sdata == null)
            {
                return;
            }
            if (m_ChengjiuList.Contains(sdata))
            {
                NowType = AchievementBtn_type.btn_achievement;
            }
            else if (m_RizhiChengjiuList.Contains(sdata))
            {
                NowType = AchievementBtn_type.btn_rijiAchievement;
            }
            else if (m_TansuoChengjiuList.Contains(sdata))
            {
                NowType = AchievementBtn_type.btn_TansuoAchievement;
            }
        }
        else if (EMaterialDefault.EMD_None == IcCommonUIManager.Instance.gotoTarget)
        {
            NowType = AchievementBtn_type.btn_achievement;
        }
        m_bCheck = false;
        BtnClick(m_buttons[(int)NowType], (int)NowType);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    private void SetAward()
    {
        GameObject oPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        if (oPrefab == null)
        {
            return;
        }
        for (int i = 0; i < MAX_AWARD_NUM; i++)
        {
            if (m_AwardSlot[i] == null)
            {
                GameObject go = CUtil.AddChild(m_Cjparents[i], oPrefab);
                if (go != null)
                {
                    m_AwardSlot[i] = go.GetComponent<IcSlot>();
                }
            }

            // Award ids above 17 are item ids looked up in the item manager, and the others are
            // award types named by GetAwardName. A missing item skips the label update for that
            // slot, leaving its previous text.
            m_AwardSlot[i].SetAwardSlot((EAwardType)m_Sdate.m_AwardId[i], 0);

            string name = string.Empty;
            if (m_Sdate.m_AwardId[i] > 17)
            {
                CIsItem iItem = CGameWorld.GetItemManager().Search(m_Sdate.m_AwardId[i]);
                if (iItem == null)
                {
                    continue;
                }
                name = iItem.Name;
            }
            else
            {
                name = IcSlot.GetAwardName((EAwardType)m_Sdate.m_AwardId[i]);
            }
            
            // Example: a name with count 5 becomes "namex5".
            name = string.Format("{0}x{1}", name, m_Sdate.m_AwardNum[i]);
            m_CjNameAndNum[i].text = name;
        }
    }

    private void CjClick(GameObject go, int index)
    {
        if (go == null || index < 0 || index > m_ChengjiuList.Count)
        {
            return;
        }
        m_Sdate = m_ChengjiuList[index];

        m_Cjeffect.transform.position = go.transform.position;
        
        UILabel lab = m_GetAwardbutton.GetComponent<UILabel>();
        if (lab == null)
        {
            return;
        }
        BoxCollider coll = m_GetAwardbutton.GetComponent<BoxCollider>();
        if (coll == null)
        {
            return;
        }
        m_XinxiLab.text = m_Sdate.m_AddNumDis;
        SetAward();
        if (m_iEffect != null)
        {
            m_iEffect.Delete();
            m_iEffect = null;
        } 

        // Hidden here, and SetAwardButton shows it again unless the reward is already claimed.
        lab.gameObject.SetActive(false);
        bool bEnough = SetAwardButton(lab, coll, m_Sdate, m_finishSpr, m_bGetAward);
        if (bEnough)
        {
            // waittime waits m_iDelayTime seconds, then adds the claim highlight when the reward
            // is claimable or deletes it otherwise.
            StartCoroutine(waittime(true));
        }
        else
        {
            StartCoroutine(waittime(false));
        }
        if (m_bGetAward)
        {
            // The effect is parented to the finish sprite, and the flag is cleared only when the
            // effect was created.
            m_iEffect = CGameWorld.GetEffectManager().AddEffectPosition(5011, m_finishSpr.transform.position);
            if (m_iEffect != null)
            {
                m_iEffect.CreateEffect();
                m_iEffect.SetParant(m_finishSpr.transform, true);
                m_iEffect.SetScale(1.0f);
                m_iEffect.PlayEffect();
                m_bGetAward = false;
            }
        }
        m_iClickIndex = index;
    }

    IEnumerator waittime(bool bEnough)
    {
        yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
        if (bEnough)
        {
            m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_GetAwardbutton,1.0f);
        }
        else
        {
            if (m_pBtnEffect != null)
            {
                m_pBtnEffect.Delete();
            }
        }
    }

    private void GetAwardClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Free cells needed for both awards are summed and checked before either claiming or the
        // go-to-NPC branch.
        int iNeedNum = 0;
        for (int i = 0; i < 2; i++ )
        {
            iNeedNum += CGameWorld.GetItemManager().GetNeedNum(m_Sdate.m_AwardId[i], m_Sdate.m_AwardNum[i]);
        }
        
        int irest = CGameWorld.MainRole().GetBackPack().GetEmptyItemCount();
        if (irest < iNeedNum)
        {
            IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
            return;
        }
        if (m_bGotoNpc)
        {
            // Id 9 travels to one fixed NPC, and every other id is passed as the NPC id; the
            // window is closed afterwards.
            if (m_Sdate.m_iCountId == 9)
            {
                CGameWorld.GetApp().MyGoToNpc(5062);
            }
            else
            {
                CGameWorld.GetApp().MyGoToNpc(m_Sdate.m_iCountId);
            }
            IcCommonUIManager.Instance.DeleteWindow("AchievementPlane", true);
            return;
        }
        CGameWorld.GetHuoYueData().GetCjAward(m_Sdate.m_iCountId);
    }

    public void LookInfo(stAchievementInfo date, int index)
    {
        // Accepts index 0 to 5, and the rule file id is countId * 10 + index: count id 42 with
        // index 3 gives "otherdata/lua/rule/423".
        if (date == null || index < 0 || index > 5)
        {
            return;
        }
        m_TypeinfoPanel.SetActive(true);
        m_springPanel.target = new Vector3(0, 5, 0);
        m_springPanel.enabled = true;
        m_labname.text = date.m_TypeName[index];
        int id = (date.m_iCountId * 10 + index);
        string oBuff = string.Format("otherdata/lua/rule/{0}", id);
        IcLuaEngine.ExecLuaFile(oBuff);
    }

    private void bgCloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        m_TypeinfoPanel.SetActive(false);
    }

    public void GetStr(string str)
    {
        // Sets the text of the rule panel that LookInfo opens.
        m_labInfo.text = str;
    }

    void Update()
    {
        
    }

}
