/*
 * Displays a guild dungeon boss: its name, description, damage progress, the attempts left, up to
 * three rewards, and either a fight button or a claim button. ShowFubeInfo(iId) is the entry
 * point. It stores the zero-based id, fetches the dungeon data, builds or refreshes the reward
 * slots, draws the progress bar and swaps the boss model. The fight and claim handlers later send
 * m_fubenId + 1 to the guild data manager. Reward slots are reused across calls, and the model is
 * released before each rebuild and in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class CInterFubenBossInfo : MonoBehaviour
{
    /// <summary>
    /// Set by ShowFubeInfo; ShowAward, ShowBossBlood and GetAwardClick read its three awards and
    /// its boss type.
    /// </summary>
    stGuildFuBenData m_GuildFuBenData;
    [SerializeField]
    UILabel m_Bossname = null;
    [SerializeField]
    UILabel m_Bossjieshao = null;
    [SerializeField]
    UILabel m_BossJindu = null;
    [SerializeField]
    UILabel m_ShengyuCount = null;
    [SerializeField]
    UISlider m_JinduSli = null;
    [SerializeField]
    GameObject m_AwardGird = null;
    [SerializeField]
    GameObject m_Closebtn = null;
    [SerializeField]
    GameObject m_fightbtn = null;
    [SerializeField]
    GameObject m_GetAwardbtn = null;
    [SerializeField]
    IcModelView m_modeView = null;
    /// <summary>
    /// Slots are instantiated on the first display and reused by later ShowAward calls; one slot is
    /// appended for each award that produces a slot.
    /// </summary>
    List<IcSlot> m_oAwardList = new List<IcSlot>();
    IcRoleShow m_roleShow = null;
    /// <summary>
    /// Zero-based dungeon index, -1 until ShowFubeInfo runs; requests to the guild data manager use
    /// this value plus one.
    /// </summary>
    public int m_fubenId = -1;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_Closebtn).onClick = CloseClick;
        UIEventListener.Get(m_fightbtn).onClick = FlightClick;
        UIEventListener.Get(m_GetAwardbtn).onClick = GetAwardClick;
        SetLanguage();
    }
    void SetLanguage()
    {
        m_fightbtn.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("BtnTextStartBattle");
        m_GetAwardbtn.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("GetAward");
    }
    void CloseClick(GameObject go)
    {
        if( go == null )
        {
            return;
        }
        if(null!= IcCommonUIManager.Instance.MyGuildPanelManage  )
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.InterFubenBossInfo(false, -1);
        }
    }

    void FlightClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // The counter with second argument 0 is treated as today's remaining attempts; zero or
        // less blocks the fight with a limit message.
        int restNum = IcCommonUIManager.Instance.GetDoEventNum(3, 0);
        if (restNum <= 0)
        {
            IcMessageQueue.PushMessage(Language.Get("TodayAgainstTheNumberHasReachedItsLimit"));
            return;
        }
        // The per-dungeon counter is queried with the one-based id, so m_fubenId 2 queries id 3;
        // only a result of exactly 0 counts as already cleared today.
        int guildfuben = m_fubenId + 1;
        int eventNum = IcCommonUIManager.Instance.GetDoEventNum(3, guildfuben);
        if (eventNum == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("HaveCustomsClearanceTheCopyToday"));
            return;
        }
        CGameWorld.GetGuildDataManage().FightGuildFuben(guildfuben);
    }
    void GetAwardClick(GameObject go)
    {
        // Sums the bag slots needed by all three awards; if they need 1, 2 and 0 slots, the bag
        // must have at least 3 empty slots or the full-bag message is shown.
        int count = 0;
        for (int i = 0; i < 3; i++)
        {
            stItemInfo itemInfo = m_GuildFuBenData.m_iAwards[i];
            int needSlots = CGameWorld.GetItemManager().GetNeedNum(itemInfo.m_iItemId, itemInfo.m_iItemNum);
            count += needSlots;
        }
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < count)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }
        if ( go == null )
        {
            return;
        }
        int iId = m_fubenId + 1;
        CGameWorld.GetGuildDataManage().GetGuildFuben(iId);
    }
    public void ShowFubeInfo(int iId)
    {
        if (iId < 0)
        {
            return;
        }
        // Stored before the data lookup, so the click handlers use this id even if no data is
        // found.
        m_fubenId = iId;
        //GetFuBen
        m_GuildFuBenData = CGameWorld.GetGuildDataManage().getNowGuildFuBen(iId);
        // Runs before the null check below; ShowAward returns on its own when the data is null.
        ShowAward();
        if (m_GuildFuBenData == null)
        {
            return;
        }
        // Negative counts are shown as 0.
        int leftnum = IcCommonUIManager.Instance.GetDoEventNum(3, 0);
        if (leftnum < 0)
        {
            leftnum = 0;
        }
        m_ShengyuCount.text = string.Format(Language.Get("FormatLeftNum"), leftnum);
        ShowBossBlood(m_fubenId);
        // The previous model is destroyed first, so each call keeps only one role show alive.
        ClearRoleShow();
        m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(m_GuildFuBenData.m_ibosstype, null, 1);
        if (m_modeView != null)
        {
            m_modeView.RefreshView(m_roleShow);
        }
        if (m_roleShow != null)
        {
            m_roleShow.CreateRole();
        }
        IcRole role = null;
        if (m_roleShow != null)
        {
            role = m_roleShow.GetRole();
        }
        // Name and description are updated only when a role resolves; otherwise the labels keep
        // their earlier text.
        if (role == null)
        {
            return;
        }
        m_Bossname.text = role.GetName();
        // Builds "heading： description" with only the heading coloured, then turns literal
        // backslash-n sequences into real line breaks.
        string strColor = string.Format( "{0}： {1}", GetColStr( Language.Get( "Presentation" ) ), role.GetDesc() );
        m_Bossjieshao.text = strColor.Replace( "\\n", "\n" );

    }
    /// <summary>
    /// For each of the three awards, it reuses the slot at the same index if one exists, hiding it
    /// when the item id is 0. Otherwise it instantiates a new slot from the item-slot prefab,
    /// skipping id 0, a missing prefab or a missing IcSlot.
    /// </summary>
    void ShowAward()
    {
        if (m_GuildFuBenData == null)
        {
            return;
        }
        for (int i = 0; i < 3; i++)
        {
            stItemInfo award = m_GuildFuBenData.m_iAwards[i];
            if (award == null)
            {
                continue;
            }
            int count = m_oAwardList.Count;
            // When i >= count, this branch is taken; the count == 0 case is already covered by
            // that test.
            if (i >= count || count == 0)
            {
                if (m_GuildFuBenData.m_iAwards[i].m_iItemId == 0)
                {
                    continue;
                }
                GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
                if (prefab == null)
                {
                    continue;
                }

                GameObject templateChild = CUtil.AddChild(m_AwardGird, prefab, false);
                IcSlot iSlot = templateChild.GetComponent<IcSlot>();
                if (iSlot == null)
                {
                    continue;
                }

                // A slot stays empty when the item is not found or the object cannot be created,
                // but it is still added to the list.
                CIsItem csitem = CGameWorld.GetItemManager().Search(award.m_iItemId);
                if (csitem != null)
                {
                    CIsObject csobject = new CIsObject();
                    if (csobject.BCreateCIsObject(csitem, 1))
                    {
                        iSlot.ServedObj = csobject;
                        iSlot.Num = award.m_iItemNum;
                    }
                }
                m_oAwardList.Add(iSlot);
            }
            else
            {

                if (m_GuildFuBenData.m_iAwards[i].m_iItemId == 0)
                {
                    m_oAwardList[i].gameObject.SetActive(false);
                }
                else
                {
                    m_oAwardList[i].gameObject.SetActive(true);
                    CIsItem csitem = CGameWorld.GetItemManager().Search(award.m_iItemId);
                    if (csitem != null)
                    {
                        CIsObject csobject = new CIsObject();
                        if (csobject.BCreateCIsObject(csitem, 1))
                        {
                            m_oAwardList[i].ServedObj = csobject;
                            m_oAwardList[i].Num = award.m_iItemNum;
                        }
                    }
                }
            }
        }
        // The grid is enabled after the slots change so it can arrange them.
        UIGrid grid = m_AwardGird.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
        }
    }
    /// <summary>
    /// Wraps text in a fixed RGB colour built from three byte values divided by 255.
    /// </summary>
    string GetColStr(string str)
    {
        return IcColorDB.GetColorFormatStr( new Color( 0xce / 255.0f, 0xb0 / 255.0f, 0x89 / 255.0f ), str );
    }

    /// <summary>
    /// Builds the model from an existing role's type id and passes the role itself, unlike
    /// ShowFubeInfo, which passes null.
    /// </summary>
    void CreateRoleShow(IcRole role)
    {
        if (m_modeView == null || role == null)
        {
            return;
        }
        m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
        m_modeView.RefreshView(m_roleShow);
        if (m_roleShow != null)
        {
            m_roleShow.CreateRole();
        }
    }
    void ClearRoleShow()
    {
        if (m_roleShow != null)
        {
            CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
            m_roleShow = null;
        }
    }

    /// <summary>
    /// Progress is the damage saved on the main role divided by the boss's maximum, and the
    /// remaining blood decides which button shows.
    /// </summary>
    void ShowBossBlood(int iId)
    {
        if (iId < 0)
        {
            return;
        }
        //GetFuBen
        int saveid = iId + 16;
        // The saved attribute id is the dungeon index offset by 16, so dungeon 0 reads attribute
        // 16.
        int cursavenum = CGameWorld.MainRole().GetSaveAttr(saveid);

        IcRoleInfo role = CGameWorld.GetRoleManager().FindCreatureTP(m_GuildFuBenData.m_ibosstype);
        if (role == null)
        {
            return;
        }
        // Attribute 1 of the boss template is used as maximum blood. With max 1000 and 250 saved,
        // the slider shows 0.25 and the label shows "25.00%"; the remaining 750 keeps the fight
        // button visible.
        int Maxblood = role.GetAttr(1);
        int sheyuBlood = Maxblood - cursavenum;

        if (sheyuBlood <= 0)
        {
            sheyuBlood = 0;
        }
        m_JinduSli.value = cursavenum * 1.0f / Maxblood;
        // The "N2" format gives two decimals.
        string value = (m_JinduSli.value * 100).ToString("N2") + "%";
        m_BossJindu.text = string.Format("{0}", value);
        if (sheyuBlood <= 0)
        {
            ShowBtn(false);
        }
        else
        {
            ShowBtn(true);
        }
    }

    /// <summary>
    /// The fight and claim buttons are always shown opposite each other.
    /// </summary>
    void ShowBtn(bool isShow)
    {
        m_fightbtn.gameObject.SetActive(isShow);
        m_GetAwardbtn.gameObject.SetActive(!isShow);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    void OnDestroy()
    {
        // Releases the boss model and drops the reward slot list.
        ClearRoleShow();
        m_oAwardList = null;
    }
}
