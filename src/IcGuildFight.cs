/*
 * Drives a two-sided guild-war map window. Start spawns one marker per stronghold for each guild,
 * then loads three side-panel prefabs one at a time. Marker clicks and the six main buttons are
 * routed by the shared fight state in stMyGuildData.m_iGuildFightState. State 2 lets the player
 * sign up for an empty stronghold of their own guild, while states 3 and 4 ask the server for
 * stronghold details. Public entry points (GetLookInfo parses a packet, GetFightReady, BuzhenOk,
 * GetFightEnd, GetOtherFightEnd) update the marker components, star totals and
 * remaining-stronghold counts, then refresh the labels. Awake stores the live window in the static
 * Instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class IcGuildFight : MonoBehaviour
{
    public const int MAX_MAINBTN = 6;
    private const int WIN_NUM = 0x20e;
    /// <summary>
    /// Strongholds per side. Own (blue) markers get click indices 0..19 and enemy (red) markers are
    /// registered with this value added, so click indices 20..39 mean an enemy stronghold.
    /// </summary>
    public const int MAX_JUDIAN = 20;
    /// <summary>
    /// Star cap per side. RefreashStar divides by the same value (120f), so 60 stars fills a slider
    /// halfway.
    /// </summary>
    private const int MAX_STAR = 120;
    /// <summary>
    /// Number of side panels that SetPrefabsPanel loads, matching the three keys added in
    /// SetPrefabPath.
    /// </summary>
    private const int MAX_CHILDPANEL = 3;
    [SerializeField]
    private UILabel m_pMyGuildName;
    [SerializeField]
    private UISprite m_pMyGuildIcon;
    [SerializeField]
    private UILabel m_pMyStarNum;
    [SerializeField]
    private UILabel m_pMyJudianNum;
    [SerializeField]
    private UISlider m_pMyStar;
    [SerializeField]
    private UILabel m_pTarGuildName;
    [SerializeField]
    private UISprite m_pTarGuildIcon;
    [SerializeField]
    private UILabel m_pTarStarNum;
    [SerializeField]
    private UILabel m_pTarJudianNum;
    [SerializeField]
    private UISlider m_pTarStar;
    [SerializeField]
    private UILabel m_ShengyuTime;
    [SerializeField]
    private GameObject m_TimeObj;
    [SerializeField]
    private GameObject m_Close;
    [SerializeField]
    private GameObject M_RedJudian;
    [SerializeField]
    private GameObject M_BuleJudian;
    [SerializeField]
    private UILabel m_MeInfo;
    [SerializeField]
    private UILabel m_FightState;
    [SerializeField]
    private UIPanel m_dituParent;
    public GameObject m_JudianModel;
    /// <summary>
    /// Decides what the last main button (index 5) says and does: QIANWANG moves the map to the
    /// player's stronghold, SHANGZHENG offers sign-up, and NONE hides the button in
    /// SetBtnAndOtherActive.
    /// </summary>
    public GotoBtnType Nowtype;
    public bool isClickBuzhen;
    public static IcGuildFight Instance;
    /// <summary>
    /// Slot that the next finished load is written to; SetPrefabsPanel sets it and
    /// EntityLoadedPrefabs reads it.
    /// </summary>
    private int m_iPrefabIndex;
    [SerializeField]
    private GameObject m_classifyPanel;
    /// <summary>
    /// Own stronghold index chosen most recently, by a marker click or by BeQueding; BeOK sends it
    /// and BuzhenOk acts on it.
    /// </summary>
    public int iJudianNumber;
    /// <summary>
    /// Saved marker position, which QianwangClick restores after the map has scrolled.
    /// </summary>
    private float iY;
    private float iX;
    private IcLookJudianFightReady m_LookJudianFightReady;
    private IcGuildScore m_GuildScore;
    private IcGuildRegulation m_GuildRegulation;
    /// <summary>
    /// Load gate: true means no prefab load is pending. SetPrefabsPanel clears it before each load
    /// and EntityLoadedPrefabs sets it again, so loads run one after another.
    /// </summary>
    private bool isFinishied = true;
    [SerializeField]
    private GameObject[] m_mianBtn = new GameObject[MAX_MAINBTN];
    /// <summary>
    /// Slot 0 holds the stronghold detail panel, 1 the score panel and 2 the regulation panel, in
    /// the order of the m_PerfabPath keys.
    /// </summary>
    private GameObject[] m_classifyPrefabs = new GameObject[MAX_CHILDPANEL];
    public string GUILDFIHT_LOOKJUDIAN = @"ui/window/UiGuildFight/UiLookJudianFightReady.perfab";
    public string GUILDFIHT_LOOKSCORE = @"ui/window/UiGuildFight/UiGuildScore.prefab";
    public string GUILDFIHT_REGULATION = @"ui/window/UiGuildFight/UiGuildRegulation.perfab";
    private Dictionary<int, string> m_PerfabPath = new Dictionary<int, string>();
    public List<CJudianInfo> m_AllRedJudian = new List<CJudianInfo>();
    public List<CJudianInfo> m_AllBlueJudian = new List<CJudianInfo>();
    /// <summary>
    /// Free stronghold picked by ShangzhengClick and later sent by BeQueding; -1 until a free one
    /// has been found.
    /// </summary>
    private int iKongxianJudianNum = -1;
    /// <summary>
    /// Enemy guild id, taken from GetLookInfo when isMy is 1. GetOtherFightEnd compares against it
    /// to tell which side attacked.
    /// </summary>
    private int m_iFightGuildId = -1;
    /// <summary>
    /// Star totals are summed from GetLookInfo records and increased by ShowFightEndInfo; they are
    /// never reset here.
    /// </summary>
    public int m_iAllMyStar;
    public int m_iAllPtyStar;
    /// <summary>
    /// Remaining strongholds per side. Each starts at 20 and drops by one when a stronghold's
    /// beaten count reaches 2.
    /// </summary>
    public int m_MyJudian = MAX_JUDIAN;
    public int m_PtyJudian = MAX_JUDIAN;
    /// <summary>
    /// The player's own stronghold index, or -1 while the player holds none; QianwangClick and
    /// ShowFightEndInfo do nothing while it is negative.
    /// </summary>
    public int m_MyJudianId = -1;
    /// <summary>
    /// Members who have signed up. SetMyShangzhenInfo looks the player's name up here and BuzhenOk
    /// removes the entry for a newly placed defender.
    /// </summary>
    public List<stGuildMemberData> m_allCanjiaMember = new List<stGuildMemberData>();
    /// <summary>
    /// Static so it survives between windows; BeOK sets it to ZIJISHANGZHEN before sending sign-up,
    /// and BuzhenOk reads it to know the player signed up themselves.
    /// </summary>
    public static ShangzhenType NowSZtype = ShangzhenType.NONE;
    void Awake()
    {
        Instance = this;
        UIEventListener.Get(m_Close).onClick = CloseClick;
        for (int i = 0; i < MAX_MAINBTN; i++)
        {
            // Each main button is registered with its array position, which MainClick receives as
            // its switch index.
            UIEventListener.Get(m_mianBtn[i], i).onClickIndex += MainClick;
        }
    }
    void Start()
    {
        // Markers must exist before any packet handler indexes m_AllBlueJudian or m_AllRedJudian,
        // so they are built first.
        GetJudian();
        SetPrefabPath();
        // SetPrefabPath must run before the coroutine, because the coroutine looks each path up in
        // m_PerfabPath.
        StartCoroutine(SetPrefabsPanel());
    }
    private void SetPrefabPath()
    {
        m_PerfabPath.Add(0, GUILDFIHT_LOOKJUDIAN);
        m_PerfabPath.Add(1, GUILDFIHT_LOOKSCORE);
        m_PerfabPath.Add(2, GUILDFIHT_REGULATION);
    }
    /// <summary>
    /// Each pass handles at most one index per frame and only while the gate is open. Index 0
    /// starts loading and the gate closes; later frames just yield until EntityLoadedPrefabs
    /// reopens it; then index 1 starts, and so on until 3.
    /// </summary>
    private IEnumerator SetPrefabsPanel()
    {
        int index = 0;
        while (index < MAX_CHILDPANEL)
        {
            if (isFinishied)
            {
                string path = null;
                if (m_PerfabPath.TryGetValue(index, out path))
                {
                    isFinishied = false;
                    // A new IcLoaderAsset component is added to m_classifyPanel for every load;
                    // none are removed here.
                    IcLoaderAsset temp = m_classifyPanel.AddComponent<IcLoaderAsset>();
                    if (temp != null)
                    {

                        temp.loadLowPriority = true;
                        temp.SetAssetPath(path, "prefab");
                        temp.SetLoadedCallback(EntityLoadedPrefabs);
                        temp.StartLoad();
                    }
                }
                // Recorded so the load callback stores the asset in the slot of the index just
                // requested.
                m_iPrefabIndex = index;
                index += 1;
                yield return 0;
            }
            else
            {
                yield return 0;
            }
        }
    }
    /// <summary>
    /// Stores the loaded asset as a GameObject in the current slot (null when the cast fails) and
    /// reopens the load gate.
    /// </summary>
    private void EntityLoadedPrefabs(Object asset)
    {
        m_classifyPrefabs[m_iPrefabIndex] = asset as GameObject;
        isFinishied = true;
    }
    /// <summary>
    /// For each index 0..19, spawns a blue marker under M_BuleJudian and a red one under
    /// M_RedJudian at the positions in the guild data. Each marker's CJudianInfo is filled and
    /// added to its side's list. The data manager is then asked for fight info and the member list.
    /// </summary>
    private void GetJudian()
    {
        for (int i = 0; i < MAX_JUDIAN; i++)
        {
            IcGuildDataManage.CGuildJudian tempData = CGameWorld.GetGuildDataManage().Findm_oGuildMyJudian(i);
            GameObject MyInfoObj = NGUITools.AddChild(M_BuleJudian, m_JudianModel);
            MyInfoObj.transform.localPosition = tempData.JudianVec;
            CJudianInfo MyJudian = MyInfoObj.GetComponent<CJudianInfo>();
            if (MyJudian == null)
                continue;
            MyJudian.GetLookInfoDate(tempData, i);
            m_AllBlueJudian.Add(MyJudian);
            UIEventListener.Get(MyInfoObj, i).onClickIndex += ClickJudian;
            IcGuildDataManage.CGuildJudian TarData = CGameWorld.GetGuildDataManage().Findm_oOtherGuildJudian(i);
            GameObject TarInfoObj = NGUITools.AddChild(M_RedJudian, m_JudianModel);
            TarInfoObj.transform.localPosition = TarData.JudianVec;
            CJudianInfo TarJudian = TarInfoObj.GetComponent<CJudianInfo>();
            if (TarJudian == null)
                continue;
            TarJudian.GetLookInfoDate(TarData, i);
            m_AllRedJudian.Add(TarJudian);
            // Enemy marker 3 is registered as click index 23, which ClickJudian maps back to enemy
            // stronghold 3.
            UIEventListener.Get(TarInfoObj, i + MAX_JUDIAN).onClickIndex += ClickJudian;
        }
        CGameWorld.GetGuildDataManage().GetFightInfo();
        CGameWorld.GetGuildDataManage().LookAllMember();
    }
    /// <summary>
    /// Only own markers can be acted on in state 2. A free one offers sign-up through BeOK; an
    /// occupied one offers removal when m_iGuildQiZhi is 63 and otherwise requests details. In
    /// states 3 and 4 a click only sends LookJudian for the matching side.
    /// </summary>
    private void ClickJudian(GameObject go, int index)
    {
        if (go == null || index < 0)
            return;
        switch (stMyGuildData.m_iGuildFightState)
        {
            //布阵
            case 2:
                if (index < MAX_JUDIAN)
                {
                    iJudianNumber = index;

                    if (m_AllBlueJudian[iJudianNumber].isHaveJushou == false)
                    {
                        //在这里判断自己如果已经在参战列表上了 就不能再报名了
                        stGuildMemberData data = CGameWorld.GetGuildDataManage().FindstGuildMember(CGameWorld.MainRole().GetName());
                        // The loop body runs only when the list is non-empty; if the player's
                        // member record is already listed, it shows a message and returns without
                        // the sign-up prompt.
                        for (int i = 0; i < Instance.m_allCanjiaMember.Count; i++)
                        {
                            if (Instance.m_allCanjiaMember.Contains(data))
                            {
                                IcMessageQueue.PushMessage("你已经上阵");
                                return;
                            }
                        }

                        IcMessageBox.ShowMessage("是否上阵", Language.Get("OK"), Language.Get("Cancel")
                        , BeOK
                        );
                    }
                    else if (CGameWorld.MainRole().m_iGuildQiZhi == 63)
                    {
                        IcMessageBox.ShowMessage("是否移除此人?",
                            Language.Get("OK"),
                            Language.Get("Cancel")
                            , BtnQueDing
                            );
                    }
                    else
                    {
                        LookJudian(0, iJudianNumber);
                    }
                }
                //对方据点
                if (index >= MAX_JUDIAN)
                {
                    IcMessageQueue.PushMessage("此为敌方的据点");
                }
                break;
            //开战
            case 3:
            // States 3 and 4 share this branch. Click index 25 sends LookJudian(1, 5) for enemy
            // stronghold 5, while index 5 sends LookJudian(0, 5) for own stronghold 5.
            case 4:
                if (index < MAX_JUDIAN)
                {
                    iJudianNumber = index;
                    LookJudian(0, iJudianNumber);
                }
                if (index >= MAX_JUDIAN)
                {
                    int tempJudian = index - MAX_JUDIAN;
                    LookJudian(1, tempJudian);
                }
                break;
        }
    }
    void BtnQueDing(object[] arges)
    {
    }
    private void CloseClick(GameObject go)
    {
        if (go == null)
            return;
        // Closing removes the whole window through the common UI manager by its name.
        IcCommonUIManager.Instance.DeleteWindow("UiGuildFight", true);
    }
    private void MainClick(GameObject go, int index)
    {
        if (go == null || index < 0)
        {
            return;
        }
        // Button 0 shows a notice, 1 opens scores, 3 opens regulations, 5 runs go-to or sign-up
        // depending on Nowtype, and 2 and 4 do nothing.
        switch (index)
        {
            case 0:
                IcMessageQueue.PushMessage("暂未开放");
                break;
            case 1:
                //为布阵阶段的时候 积分排行榜在布阵阶段不能打开
                if (stMyGuildData.m_iGuildFightState == 2)
                {
                    IcMessageQueue.PushMessage("对不起，你处于布阵阶段");
                    return;
                }
                // Created once from prefab slot 1 and kept; later clicks only reactivate it. If
                // the prefab has not loaded yet, the click does nothing.
                if (m_GuildScore == null)
                {
                    if (m_classifyPrefabs[index] != null && m_classifyPanel != null)
                    {
                        GameObject go1 = CUtil.AddChild(m_classifyPanel, m_classifyPrefabs[index], false);
                        if (go1 != null)
                        {
                            go1.transform.localPosition = Vector3.zero;
                            m_GuildScore = go1.GetComponent<IcGuildScore>();
                        }
                    }
                }
                if (m_GuildScore != null)
                {
                    m_GuildScore.gameObject.SetActive(true);
                }
                break;
            case 2:
                break;
            case 3:
                if (m_GuildRegulation == null)
                {
                    // Button 3 maps to slot 2 (3 - 1), which holds the regulation prefab.
                    if (m_classifyPrefabs[index - 1] != null && m_classifyPanel != null)
                    {
                        GameObject go1 = CUtil.AddChild(m_classifyPanel, m_classifyPrefabs[index - 1], false);
                        if (go1 != null)
                        {
                            m_GuildRegulation = go1.GetComponent<IcGuildRegulation>();
                        }
                    }
                }
                if (m_GuildRegulation != null)
                {

                }
                break;
            case 4:
                break;
            case 5:
                switch (Nowtype)
                {
                    //前往
                    case GotoBtnType.QIANWANG:
                        QianwangClick();
                        break;
                    //上阵
                    case GotoBtnType.SHANGZHENG:
                        ShangzhengClick();
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// Moves the player's marker to x = 0 with its y clamped, so that RoleToPosition scrolls the
    /// map to it, then puts the marker back. A y of 900 becomes 826 for the scroll, and -900
    /// becomes -938.
    /// </summary>
    private void QianwangClick()
    {
        if (m_MyJudianId < 0)
        {
            return;
        }
        var go = m_AllBlueJudian[m_MyJudianId].gameObject;
        iY = go.transform.localPosition.y;
        iX = go.transform.localPosition.x;
        float itempY = iY;
        if (itempY >= 886f)
        {
            itempY = 826f;
        }
        if (itempY <= -893f)
        {
            itempY = -938f;
        }
        go.transform.localPosition = new Vector3(0f, itempY, go.transform.localPosition.z);
        if (IcCommonUIManager.Instance.ChatUIManage != null)
        {
            IcCommonUIManager.Instance.ChatUIManage.RoleToPosition(m_dituParent, go, 8f);
        }
        // Restores the saved x and y so that only the map moves and the marker stays where it was.
        m_AllBlueJudian[m_MyJudianId].gameObject.transform.localPosition = new Vector3(iX, iY, m_AllBlueJudian[m_MyJudianId].transform.localPosition.z);
    }
    //上阵
    private void ShangzhengClick()
    {
        //记录空闲的据点的索引号
        bool iskongxian = true;                                                 //公会有空据点就为false,公会无空据点为true
        // The loop does not stop early, so the highest free index wins: with strongholds 2 and 7
        // free, 7 is chosen and the prompt shows 8.
        for (int i = 0; i < MAX_JUDIAN; i++)
        {
            if (!m_AllBlueJudian[i].isHaveJushou)                               //如果第i个据点是空闲的
            {
                iKongxianJudianNum = i;                                         //将第i个索引值付值给iKongxianJudianNum
                iskongxian = false;                                             //得到公会有一个空据点的值
            }
        }
        if (iskongxian)
        {
            IcMessageQueue.PushMessage("全部据点已经有人据守");
        }
        else                                                                    //当还有多余据点时
        {
            // Stronghold numbers are shown 1-based to the player.
            string str = string.Format("你确定在{0}号据点上阵嘛", iKongxianJudianNum + 1);
            IcMessageBox.ShowMessage(str, Language.Get("OK"), Language.Get("Cancel")
            , BeQueding
            );

        }
    }
    /// <summary>
    /// Marks the sign-up as the player's own before sending it, so BuzhenOk later refreshes the
    /// player's own member data.
    /// </summary>
    private void BeOK(object[] arges)
    {
        NowSZtype=ShangzhenType.ZIJISHANGZHEN;
        SetShangzhen(iJudianNumber);
    }
    //布阵阶段结束后关闭右边的据点面板
    public void ClearClassifyPanel()
    {
        // Panels are hidden rather than destroyed, so MainClick and GetFightReady reuse the same
        // instances later.
        if (m_LookJudianFightReady != null)
        {
            m_LookJudianFightReady.gameObject.SetActive(false);
        }
        if (m_GuildScore != null)
        {
            m_GuildScore.gameObject.SetActive(false);
        }
        if (m_GuildRegulation != null)
        {
            m_GuildRegulation.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Copies the free index into iJudianNumber so that BuzhenOk later works on the stronghold that
    /// was sent.
    /// </summary>
    private void BeQueding(object[] arges)
    {
        iJudianNumber = iKongxianJudianNum;
        SetShangzhen(iKongxianJudianNum);
    }
    /// <summary>
    /// Sends on LoginNet a short command id, the event byte, the side byte (0 own, 1 enemy) and the
    /// index cast to a byte. The reply is not handled here.
    /// </summary>
    public void LookJudian(sbyte cIsTar, int iIndex)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort(CmdDefine.c2l_guild_command);
        pPacket.WriteByte(CmdDefine.GUILD_EVENT_FIGHT_LOOKJUDIAN);
        pPacket.WriteByte(cIsTar);
        pPacket.WriteByte((byte)iIndex);
        pNet.Send(pPacket);
    }
    /// <summary>
    /// Sends the sign-up on MapNet, a different connection from LookJudian, as command id, event
    /// byte and the stronghold index as one byte.
    /// </summary>
    public void SetShangzhen(int index)
    {
        //向服务器发数据，我要上阵
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet.BeginWrite();
        pPacket.WriteShort(CmdDefine.c2r_guild_command);
        pPacket.WriteByte(CmdDefine.GUILD_EVENT_FIGHT_MYBUZHEN);
        pPacket.WriteByte((byte)index);
        pNet.Send(pPacket);
    }
    /// <summary>
    /// isMy 0 fills the own header, taking the icon from the main role's m_iGuildQiZhi; isMy 1
    /// fills the enemy header from iQiZhi. The sprite name is the value plus one, so 4 gives "5".
    /// Other non-negative values only refresh stars.
    /// </summary>
    private void SetMyInfo(int isMy, string GonghuiName, int iQiZhi, bool isLookIng = true)
    {
        if (isMy < 0 || iQiZhi < 0)
        {
            return;
        }
        if (isMy == 0)
        {
            m_pMyGuildName.text = GonghuiName;
            m_pMyGuildIcon.spriteName = (CGameWorld.MainRole().m_iGuildQiZhi + 1).ToString();
        }
        if (isMy == 1)
        {
            m_pTarGuildName.text = GonghuiName;
            m_pTarGuildIcon.spriteName = (iQiZhi + 1).ToString();
        }
        RefreashStar();
    }
    /// <summary>
    /// Writes both star totals and their slider fill, plus remaining strongholds as count/20; for
    /// example 90 stars gives 0.75 fill.
    /// </summary>
    private void RefreashStar()
    {
        m_pMyStarNum.text = m_iAllMyStar.ToString();
        m_pMyStar.value = m_iAllMyStar / 120f;
        m_pMyJudianNum.text = string.Format("剩余据点  {0}/{1}", m_MyJudian, MAX_JUDIAN);

        m_pTarStarNum.text = m_iAllPtyStar.ToString();
        m_pTarStar.value = m_iAllPtyStar / 120f;
        m_pTarJudianNum.text = string.Format("剩余据点  {0}/{1}", m_PtyJudian, MAX_JUDIAN);
    }
    /// <summary>
    /// Returns true when the player's name is among the signed-up members. Otherwise it switches
    /// the last button to sign-up, shows a not-joined message and returns false.
    /// </summary>
    private bool SetMyShangzhenInfo()
    {
        bool isNotJoinFight = false;
        string str = string.Empty;
        string myName = CGameWorld.MainRole().GetName();
        for (int i = 0; i < m_allCanjiaMember.Count; i++)
        {
            if (m_allCanjiaMember[i].m_iName == myName)
            {
                isNotJoinFight = true;
                return true;
            }
        }
        if (!isNotJoinFight)
        {
            str = "你当前还没有参加公会战";
            Nowtype = GotoBtnType.SHANGZHENG;
            m_MeInfo.text = str;
            QianwangBtnName();
            return false;
        }
        return false;
    }
    /// <summary>
    /// Relabels the last main button from Nowtype; NONE leaves the label unchanged.
    /// </summary>
    private void QianwangBtnName()
    {
        switch (Nowtype)
        {
            case GotoBtnType.QIANWANG:
                m_mianBtn[MAX_MAINBTN - 1].GetComponent<UILabel>().text = "前往";
                break;
            case GotoBtnType.SHANGZHENG:
                m_mianBtn[MAX_MAINBTN - 1].GetComponent<UILabel>().text = "上阵";
                break;
        }
    }
    /// <summary>
    /// State 3 shows the countdown and shows or hides the last button for QIANWANG or NONE, while
    /// SHANGZHENG leaves it as it is. State 2 always shows the button. Any other state hides the
    /// countdown and applies the same rule as state 3.
    /// </summary>
    private void SetBtnAndOtherActive()
    {
        if (m_TimeObj == null)
        {
            return;
        }
        switch (stMyGuildData.m_iGuildFightState)
        {
            //开战
            case 3:
                m_TimeObj.SetActive(true);
                TimeDaoJishi();
                if (Nowtype == GotoBtnType.NONE)
                {
                    m_mianBtn[MAX_MAINBTN - 1].gameObject.SetActive(false);
                }
                else if (Nowtype == GotoBtnType.QIANWANG)
                {
                    m_mianBtn[MAX_MAINBTN - 1].gameObject.SetActive(true);
                }
                m_FightState.text = "当前公会战状态为：开战";
                break;
            //布阵
            case 2:
                m_mianBtn[MAX_MAINBTN - 1].gameObject.SetActive(true);
                m_TimeObj.SetActive(false);
                m_FightState.text = "当前公会战状态为：布阵";
                break;
            //非以上两种状态
            default:
                m_TimeObj.SetActive(false);
                m_FightState.text = "当前公会战状态为：结束";
                if (Nowtype == GotoBtnType.NONE)
                {
                    m_mianBtn[MAX_MAINBTN - 1].gameObject.SetActive(false);
                }
                else if (Nowtype == GotoBtnType.QIANWANG)
                {
                    m_mianBtn[MAX_MAINBTN - 1].gameObject.SetActive(true);
                }
                break;
        }
    }
    /// <summary>
    /// Time left until 23:59:59 of the server's day, each part zero-padded. At 21:05:30 it shows
    /// 02:54:29. It is computed once per call and does not repeat on its own.
    /// </summary>
    public void TimeDaoJishi()
    {
        System.DateTime endTime = CGameWorld.GetApp().GetServerTime();
        int iHour = 23 - endTime.Hour;
        int iMinute = 59 - endTime.Minute;
        int iSecond = 59 - endTime.Second;
        StringBuilder sb = new StringBuilder();
        if (iHour < 10)
        {
            sb.Append("0");
        }
        sb.Append(iHour + ":");
        if (iMinute < 10)
        {
            sb.Append("0");
        }
        sb.Append(iMinute + ":");
        if (iSecond < 10)
        {
            sb.Append("0");
        }
        sb.Append(iSecond);
        m_ShengyuTime.text = sb.ToString();
        if (m_LookJudianFightReady != null)
        {
            m_LookJudianFightReady.ShowFightTime();
        }
    }
    /// <summary>
    /// 开战后更新其中得分据点信息
    /// </summary>
    /// <param name="iMyweizhi">己方据点的位置</param>
    /// <param name="iTarWeizhi">敌方据点的位置</param>
    /// <param name="iStar">获得星星的个数</param>
    /// <param name="bMyAttack">是否是己方进攻</param>
    public void ShowFightEndInfo(int iMyweizhi, int iTarWeizhi, int iStar, bool bMyAttack = true)
    {
        // Both positions must be within 0..19; GetFightEnd passes m_MyJudianId, so -1 stops here.
        if (iMyweizhi < 0 ||
            iMyweizhi >= MAX_JUDIAN ||
            iTarWeizhi < 0 ||
            iTarWeizhi >= MAX_JUDIAN)
        {
            return;
        }
        CJudianInfo difang = null;
        CJudianInfo zijizhen = null;
        // bMyAttack picks the roles: the defender comes from the other side's list and the
        // attacker from the scoring side's list, and that side's star total grows.
        if (bMyAttack)
        {
            m_iAllMyStar += iStar;
            difang = m_AllRedJudian[iTarWeizhi];
            zijizhen = m_AllBlueJudian[iMyweizhi];
        }
        else
        {
            m_iAllPtyStar += iStar;
            difang = m_AllBlueJudian[iMyweizhi];
            zijizhen = m_AllRedJudian[iTarWeizhi];
        }
        if (difang == null || zijizhen == null)
        {
            return;
        }
        // Each result counts as one more hit on the defender. At the second hit it turns into a
        // smaller ruins sprite and its side loses one remaining stronghold; later hits decrement
        // again.
        difang.m_iBeidaCishu++;
        difang.UpdateNameInfo();
        if (difang.m_iBeidaCishu >= 2)
        {
            difang.m_Judian.spriteName = "Feixu";
            difang.m_Judian.transform.localScale = Vector3.one * 0.8f;
            if (bMyAttack)
            {
                m_PtyJudian--;
            }
            else
            {
                m_MyJudian--;
            }
            difang.NameColor(2);
        }
        RefreashStar();
        // Stars are added to the attacking stronghold after the totals are redrawn; only its own
        // display is updated.
        zijizhen.m_iNowStar += iStar;
        zijizhen.UpdateNotRepeatStar();
    }
    /// <summary>
    /// Reads the packet strictly in order: length, guild id, title level, level, guild name and one
    /// more string. Then comes a count for each of the 20 strongholds, with a defender record
    /// following only when the count is positive. isMy 0 fills own markers and 1 fills enemy ones.
    /// </summary>
    public void GetLookInfo(int isMy, CG_CmdPacket pPacket)
    {
        if (isMy < 0 || pPacket == null)
        {
            return;
        }
        // The header fields are read even when unused, because they advance the reader to the
        // stronghold data.
        short len = pPacket.ReadShort();
        int GuildID = pPacket.ReadInt();
        sbyte ChengWeiLvl = pPacket.ReadSByte();
        short bLvl = pPacket.ReadShort();
        string Guildname = pPacket.ReadString();
        string tempstr = pPacket.ReadString();
        if (isMy == 1)
        {
            m_iFightGuildId = GuildID;
        }
        for (int i = 0; i < MAX_JUDIAN; i++)
        {
            // A count of zero means no record follows for this stronghold, and the marker keeps
            // its previous state.
            short count = pPacket.ReadShort();
            if (count > 0)
            {
                //读取成员的ID
                long iid = pPacket.ReadInt();
                string NameStr = pPacket.ReadString();                  //成员name
                sbyte IfrontCount = pPacket.ReadSByte();
                sbyte BeidaCishu = pPacket.ReadSByte();                 //被攻打次数
                sbyte AddStar = pPacket.ReadSByte();                    //添加星星数目
                sbyte iYeshu = pPacket.ReadSByte();                     //该据点被占有次数
                bool isMyself = false;
                if (isMy == 0)
                {
                    isMyself = true;
                    m_AllBlueJudian[i].SetJudianInfo(NameStr, BeidaCishu, AddStar, iYeshu, count, isMyself);
                    CGameWorld.GetGuildDataManage().ChaxunYesOrNot(NameStr);
                    string myName = CGameWorld.MainRole().GetName();
                    // Finding the player's own name as a defender sets m_MyJudianId and switches
                    // the last button to go-to.
                    if (myName == NameStr)
                    {
                        m_MyJudianId = i;
                        m_MeInfo.text = string.Format("你现在据守在{0}号据点", m_MyJudianId + 1);
                        Nowtype = GotoBtnType.QIANWANG;
                        QianwangBtnName();
                    }
                    m_iAllMyStar += AddStar;
                    if (BeidaCishu >= 2)
                    {
                        m_AllBlueJudian[i].m_Judian.spriteName = "Feixu";
                        m_AllBlueJudian[i].m_Judian.transform.localScale = Vector3.one * 0.8f;
                        m_MyJudian--;
                    }
                }
                else if (isMy == 1)
                {
                    isMyself = false;
                    m_AllRedJudian[i].SetJudianInfo(NameStr, BeidaCishu, AddStar, iYeshu, count, isMyself);
                    m_iAllPtyStar += AddStar;
                    if (BeidaCishu >= 2)
                    {
                        m_AllRedJudian[i].m_Judian.spriteName = "Feixu";
                        m_AllRedJudian[i].m_Judian.transform.localScale = Vector3.one * 0.8f;
                        m_PtyJudian--;
                    }
                }
            }
        }

        // The title level read from the header is passed as the icon value, which only the enemy
        // side uses.
        SetMyInfo(isMy, Guildname, ChengWeiLvl, true);

        // Runs after the loop so the sign-up check and button visibility see the Nowtype set while
        // parsing.
        SetMyShangzhenInfo();
        SetBtnAndOtherActive();
    }
    /// <summary>
    /// Creates the detail panel from prefab slot 0 on first use and reactivates it afterwards, then
    /// hands it the packet to read. Nothing happens if the prefab has not loaded yet.
    /// </summary>
    public void GetFightReady(sbyte isTar, int iWeiZhi, int iLvl, CG_CmdPacket pPacket)
    {
        if (isTar < 0 || iWeiZhi < 0 || iLvl < 0 || pPacket == null)
        {
            return;
        }
        if (m_LookJudianFightReady == null)
        {
            if (m_classifyPrefabs[0] != null && m_classifyPanel != null)
            {
                GameObject go1 = CUtil.AddChild(m_classifyPanel, m_classifyPrefabs[0], false);
                if (go1 != null)
                {
                    m_LookJudianFightReady = go1.GetComponent<IcLookJudianFightReady>();
                    m_LookJudianFightReady.GetFightReady(isTar, iWeiZhi, iLvl, pPacket);
                }
            }
        }
        else
        {
            m_LookJudianFightReady.gameObject.SetActive(true);
            m_LookJudianFightReady.GetFightReady(isTar, iWeiZhi, iLvl, pPacket);
        }
    }
    /// <summary>
    /// Removes the signed-up member whose name matches the stronghold's current name, then lets the
    /// marker update itself. If the player signed up themselves, their member data is queried. When
    /// the player is still in the list and now defends this stronghold, it becomes their own and
    /// the button switches to go-to.
    /// </summary>
    public void BuzhenOk()
    {
        int itempNum = iJudianNumber;
        if (itempNum < 0 || itempNum >= m_AllBlueJudian.Count)
        {
            return;
        }
        if (m_AllBlueJudian[itempNum] == null)
        {
            return;
        }
        for (int i = 0; i < m_allCanjiaMember.Count; i++)
        {
            if (m_allCanjiaMember[i].m_iName == m_AllBlueJudian[itempNum].m_NameStr)
            {
                m_allCanjiaMember.Remove(m_allCanjiaMember[i]);
                break;
            }
        }
        m_AllBlueJudian[itempNum].GetBuzhenOK();
        switch (NowSZtype)
        {
            case ShangzhenType.HUIZHANGSHANGZHEN:
                break;
            //自己进行了上阵操作
            case ShangzhenType.ZIJISHANGZHEN:
                CGameWorld.GetGuildDataManage().ChaxunYesOrNot(CGameWorld.MainRole().GetName());
                break;
        }
        if (SetMyShangzhenInfo() && m_AllBlueJudian[itempNum].m_NameStr == CGameWorld.MainRole().GetName())
        {
            m_MeInfo.text = string.Format("你现在据守在{0}号据点", itempNum + 1);
            m_MyJudianId = itempNum;
            Nowtype = GotoBtnType.QIANWANG;
            QianwangBtnName();
        }
    }
    /// <summary>
    /// Reports a result for an attack from the player's own stronghold; it does nothing if the
    /// player holds none.
    /// </summary>
    public void GetFightEnd(int irs, int iWeizhi, int iStar)
    {
        if (irs < 0 || iWeizhi < 0 || iStar < 0)
        {
            return;
        }
        ShowFightEndInfo(m_MyJudianId, iWeizhi, iStar, true);
    }
    /// <summary>
    /// Each branch handles one direction between the player's guild and m_iFightGuildId, announces
    /// the result by defender name and applies it. Results from the player's own stronghold are
    /// skipped, leaving them to GetFightEnd.
    /// </summary>
    public void GetOtherFightEnd(int iGongGuildId, int iGongWeiZhi, int iFangGuildId, int iFangWeiZhi, int iStar)
    {
        if (iGongGuildId < 0 || iGongWeiZhi < 0 || iFangGuildId < 0 || iFangWeiZhi < 0 || iStar < 0)
        {
            return;
        }
        if (CGameWorld.MainRole().m_iGuildId == iGongGuildId && iFangGuildId == m_iFightGuildId)
        {
            if (iGongWeiZhi == m_MyJudianId)
            {
                return;
            }
            string gongjijudian = m_AllBlueJudian[iGongWeiZhi].m_NameStr;
            string fangshoujudian = m_AllRedJudian[iFangWeiZhi].m_NameStr;
            // Negative stars were rejected above, so only 0 reaches the failure message.
            if (iStar <= 0)
            {
                string str1 = string.Format("{0}攻打{1}，失败了", gongjijudian, fangshoujudian);
                IcMessageQueue.PushMessage(str1);
            }
            else
            {
                string str2 = string.Format("{0}攻打{1}，胜利了，并且获得了{2}星", gongjijudian, fangshoujudian, iStar);
                IcMessageQueue.PushMessage(str2);
            }
            ShowFightEndInfo(iGongWeiZhi, iFangWeiZhi, iStar, true);
        }
        if (iGongGuildId == m_iFightGuildId && iFangGuildId == CGameWorld.MainRole().m_iGuildId)
        {
            string gongjijudian = m_AllRedJudian[iGongWeiZhi].m_NameStr;
            string fangshoujudian = m_AllBlueJudian[iFangWeiZhi].m_NameStr;
            if (iStar <= 0)
            {
                string str1 = string.Format("{0}攻打{1}，失败了", gongjijudian, fangshoujudian);
                IcMessageQueue.PushMessage(str1);
            }
            else
            {
                string str2 = string.Format("{0}攻打{1}，胜利了，并且获得了{2}星", gongjijudian, fangshoujudian, iStar);
                IcMessageQueue.PushMessage(str2);
            }
            // For enemy attacks the own defender index goes first and the enemy attacker second,
            // with bMyAttack false, so the stars go to the enemy total.
            ShowFightEndInfo(iFangWeiZhi, iGongWeiZhi, iStar, false);
        }
    }
}
