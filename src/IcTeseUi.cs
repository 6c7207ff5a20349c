/*
 * Drives an NGUI event screen with three panels: a question panel with countdown and per-member
 * score rows, a vote panel where the player picks a member of their own team, and a result panel
 * with both sides' totals and rosters. Awake registers the component with IcCommonUIManager so
 * outside code can call the public entry points (GetScore, Daojishi, GetToupiaoDaojishi,
 * ShowTouEnd, EndTeseHuodong). All score, answer, vote and timer state lives in fields shared by
 * those calls, while rosters and event data are read from CGameWorld.GetActiveDataManage(). A vote
 * round opens with GetToupiaoDaojishi after a question's GetScore calls and closes with
 * GetToupianPlaneOpen(false), which resets the answered list for the next question.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTeseUi : MonoBehaviour
{

    /// <summary>
    /// Padding in pixels added on top of the score label and rows when sizing m_fenBg, both in
    /// StartInfo and SetBgHeight.
    /// </summary>
    public const int ADD_LENGHT = 20;
    /// <summary>
    /// Subtracted from the event's total time when m_iAllTime is initialised; e.g. an all-time of
    /// 300 leaves 293.
    /// </summary>
    private const int ONE_LITTLE_TIME = 7;
    /// <summary>
    /// Sizes the three result-panel arrays (one slot per side), and is also the candidate count at
    /// or below which SetToupiaoPlaneInfo holds no vote.
    /// </summary>
    private const int ALL_NUM = 2;
    [SerializeField]
    private UILabel m_daojishiLab;
    [SerializeField]
    private UILabel m_timuInfoLab;
    [SerializeField]
    private UISprite m_NeijianSpr;
    [SerializeField]
    private IcSocreInfo m_SocreModel;
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private UILabel m_bifenlab;
    [SerializeField]
    private UISprite m_fenBg;
    [SerializeField]
    private GameObject m_CaimiPlane;
    [SerializeField]
    private GameObject m_ToupiaoPlane;
    /// <summary>
    /// Question number shown before the question text; advanced by ShowTimuInfo and reset to 0 by
    /// EndTeseHuodong.
    /// </summary>
    private int m_iTimuIndex;
    private int m_iTime;
    /// <summary>
    /// Remaining total event time, decremented in Daojishi with no floor.
    /// </summary>
    private int m_iAllTime;
    private bool m_bShowEnd;
    /// <summary>
    /// Own-team score rows in creation order; a row's list index is passed to IcSocreInfo.SetInfo
    /// as its position.
    /// </summary>
    private List<IcSocreInfo> m_SocreLists = new List<IcSocreInfo>();
    private bool m_bSet;
    /// <summary>
    /// Running totals shown as "mine：other" in m_bifenlab; answer scores from GetScore and the
    /// 100-point vote bonuses from ShowTouEnd both add here.
    /// </summary>
    private int m_TeamScore;
    private int m_OtherScore;
    private Dictionary<int, int> m_OtherScoredic = new Dictionary<int, int>();
    /// <summary>
    /// Per-role result of the latest answer: 1 right, -1 wrong, 0 no answer; read when labelling
    /// vote buttons.
    /// </summary>
    private Dictionary<int, int> m_CurrentOrNotDic = new Dictionary<int, int>();
    private Dictionary<int, int> m_MyScoredic = new Dictionary<int, int>();
    /// <summary>
    /// Role ids that scored during the current question, duplicates allowed; emptied when the vote
    /// panel closes.
    /// </summary>
    private List<int> m_iGetSocreLists = new List<int>();

    [SerializeField]
    private GameObject m_JiesuPlane;
    [SerializeField]
    private UISprite m_JiesuBg;
    [SerializeField]
    private UISprite m_WinBg;
    [SerializeField]
    private UIGrid[] m_Endgrids = new UIGrid[ALL_NUM];
    [SerializeField]
    private UILabel[] m_EndName = new UILabel[ALL_NUM];
    [SerializeField]
    private UILabel[] m_EndAllScore = new UILabel[ALL_NUM];

    public int m_iMyNeiJianRoleId;
    public int m_iOtherNeijianRoleId;
    /// <summary>
    /// Set by EndTeseHuodong when either given id is the main role, and cleared again at the end of
    /// WriteEndInfo.
    /// </summary>
    public bool m_bMeNeiJian = false;

    [SerializeField]
    private UILabel m_ToupiaoDaojishiLab;
    [SerializeField]
    private UIGrid m_toupiaoGrid;
    [SerializeField]
    private GameObject m_toupiaoModel;
    /// <summary>
    /// Vote buttons kept across rounds; entry 0 is the template m_toupiaoModel itself, the rest are
    /// its clones.
    /// </summary>
    private List<GameObject> m_ToupiaoChooseList = new List<GameObject>();
    private Dictionary<GameObject, int> m_ToupiaoRoleDic = new Dictionary<GameObject, int>();
    /// <summary>
    /// Vote countdown in seconds, set by GetToupiaoDaojishi and decremented by Daojishi with a
    /// floor of 0.
    /// </summary>
    private int m_iToupiaoTime;
    [SerializeField]
    private UILabel m_NoToupiaoLab;
    /// <summary>
    /// Vote candidates, role id to name; filled from the own-team roster only while empty, then
    /// only shrinks, so a role removed in one round stays out of later rounds.
    /// </summary>
    Dictionary<int, string> ShowTouDic = new Dictionary<int, string>();
    /// <summary>
    /// Allows one vote per round: set after a vote is sent and cleared when the vote panel is
    /// rebuilt.
    /// </summary>
    private bool m_bHaveClick;
    /// <summary>
    /// Role picked out by the local team's vote in ShowTouEnd; if it equals the main role, that
    /// player can no longer vote.
    /// </summary>
    public int m_iCurrectNeijianRoleid;
    /// <summary>
    /// Removed from ShowTouDic the next time the vote panel is built.
    /// </summary>
    public int m_iTouOutRoleId;

    void Awake()
    {
        // Done in Awake so the manager holds this reference before Start runs.
        IcCommonUIManager.Instance.TeseUIManage = this;
    }

	void Start ()
    {
        // StartInfo clears the countdown label, and ShowDaojishi refills it only if the event data
        // holds a positive time.
        StartInfo();
        ShowDaojishi();
        m_timuInfoLab.text = string.Empty;
        // Only event id 1 shows the rule text; otherwise the label stays empty until ShowTimuInfo.
        if (CGameWorld.GetActiveDataManage().m_teseSt.m_iNowHuodongId == 1)
        {
            m_timuInfoLab.text = Language.Get("Tips_TeseRule");
        }
	}

    public void ShowTimuInfo()
    {
        // The number advances even when the text is empty, so it counts every call; e.g. a third
        // call with text "X" shows "3.X".
        m_iTimuIndex++;
        string info = CGameWorld.GetActiveDataManage().m_teseSt.m_timuInfo;
        if (!string.IsNullOrEmpty(info))
        {
            m_timuInfoLab.text = string.Format("{0}.{1}", m_iTimuIndex, info);
        }
    }

    public void ShowDaojishi()
    {
        int daojishi = CGameWorld.GetActiveDataManage().m_teseSt.m_iTime;
        // A zero or negative time leaves both m_iTime and the label unchanged.
        if (daojishi > 0)
        {
            m_iTime = daojishi;

            string strTime = string.Empty;
            m_daojishiLab.text = string.Format(Language.Get("Timedaojishi"), m_iTime);
        }
    }

    public void Daojishi()
    {
        // Called once per tick from outside and drives three countdowns together.
        m_iTime--;
        // The question countdown never shows below 1: from 1 it drops to 0, is reset to 1, and
        // stays there until ShowDaojishi loads a new time.
        if (m_iTime <= 0)
        {
            m_iTime = 1;
        }
        m_daojishiLab.text = string.Format(Language.Get("Timedaojishi"), m_iTime);

        m_iAllTime--;
        // Flips m_bShowEnd only the first time the total time reaches zero.
        if (m_iAllTime <= 0 && !m_bShowEnd)
        {
            m_bShowEnd = true;
        }
        m_iToupiaoTime--;
        if (m_iToupiaoTime <= 0)
        {
            m_iToupiaoTime = 0;
        }
        m_ToupiaoDaojishiLab.text = string.Format(Language.Get("Timedaojishi"), m_iToupiaoTime);
    }

    // 设置没有回答问题的人
    void SetNoAnswerQuestion()
    {
        // Own-team members that did not score this question get 0, so their vote button reads "no
        // answer"; members who did score keep the 1 or -1 written by GetScore.
        foreach (var item in CGameWorld.GetActiveDataManage().m_TeseMyTeam.Keys)
        {
            if (!m_iGetSocreLists.Contains(item))
            {
                m_CurrentOrNotDic[item] = 0;
            }
        }
    }

    // 刚开始界面显示信息
    void StartInfo()
    {
        // The background starts sized for the label plus padding only; SetBgHeight adds the row
        // heights once rows are counted.
        m_bifenlab.text = "0：0";
        m_daojishiLab.text = string.Empty;
        m_fenBg.height = m_bifenlab.height + ADD_LENGHT;
        m_CaimiPlane.SetActive(true);
        m_JiesuPlane.SetActive(false);
        m_ToupiaoPlane.SetActive(false);
        m_NeijianSpr.gameObject.SetActive(false);

        // Total event time from the event data, shortened by ONE_LITTLE_TIME.
        m_iAllTime = CGameWorld.GetActiveDataManage().m_teseSt.m_iAllTime;
        m_iAllTime = m_iAllTime - ONE_LITTLE_TIME;

        // m_NeijianSpr is shown only when m_bInNeIjianMap is set, using icon_120 when m_Bneijian
        // is true and icon_119 otherwise.
        if (CGameWorld.GetActiveDataManage().m_bInNeIjianMap)
        {
            if (CGameWorld.GetActiveDataManage().m_Bneijian)
            {
                m_NeijianSpr.gameObject.SetActive(true);
                m_NeijianSpr.spriteName = "icon_120";
            }
            else
            {
                m_NeijianSpr.gameObject.SetActive(true);
                m_NeijianSpr.spriteName = "icon_119";
            }
        }
        else
        {
            m_NeijianSpr.gameObject.SetActive(false);
        }
        StartSetEveryOne();
    }

    void StartSetEveryOne()
    {
        // One zero-score row per own-team member, cloned from m_SocreModel under m_grid, so
        // GetScore normally updates an existing row.
        foreach (var item in CGameWorld.GetActiveDataManage().m_TeseMyTeam.Keys)
        {
            GameObject go = CUtil.AddChild(m_grid.gameObject, m_SocreModel.gameObject);
            if (go != null)
            {
                IcSocreInfo con = go.GetComponent<IcSocreInfo>();
                if (con != null)
                {
                    // Taken before Add so it equals the new row's position in m_SocreLists.
                    int index = m_SocreLists.Count;
                    m_SocreLists.Add(con);
                    con.SetInfo(item, 0, index);
                }
            }
        }
    }

    public void GetScore(int iroleid, int inum)
    {
        // Role ids of 0 or below are ignored entirely: no totals, rows or answered-list entries
        // change.
        if (iroleid <= 0)
        {
            return;
        }
        // Recorded before any roster check, so every positive id counts as answered for
        // SetNoAnswerQuestion, and repeated calls add duplicates.
        m_iGetSocreLists.Add(iroleid);
        if (CGameWorld.GetActiveDataManage().m_TeseMyTeam.ContainsKey(iroleid))
        {
            if (!m_MyScoredic.ContainsKey(iroleid))
            {
                m_MyScoredic[iroleid] = inum;
            }
            else
            {
                m_MyScoredic[iroleid] += inum;
            }
            // A score of zero counts as wrong; e.g. inum 0 gives -1, inum 10 gives 1.
            int current = inum > 0 ? 1 : -1;
            m_CurrentOrNotDic[iroleid] = current;
            m_TeamScore += inum;
        }
        // Not an else: an id present in both rosters adds to both totals.
        if (CGameWorld.GetActiveDataManage().m_TeseOthersTeam.ContainsKey(iroleid))
        {
            if (!m_OtherScoredic.ContainsKey(iroleid))
            {
                m_OtherScoredic[iroleid] = inum;
            }
            else
            {
                m_OtherScoredic[iroleid] += inum;
            }
            m_OtherScore += inum;
        }

        // The score label is coloured red by NGUI's colour tags from the first score onward.
        m_bifenlab.text = string.Format("[FF0000]{0}：{1}[-]", m_TeamScore, m_OtherScore);

        // Opposing-team members get no row in the local list.
        if (CGameWorld.GetActiveDataManage().m_TeseOthersTeam.ContainsKey(iroleid))
        {
            return;
        }

        bool bAdd = true;
        // Searches rows by role id; on a match it refreshes that row with inum, this call's score
        // rather than the accumulated total, and returns at once, so the grid and background are
        // touched only when a row is added.
        for(int i = 0; i < m_SocreLists.Count; i++)
        {
            if (m_SocreLists[i].m_iRoleid == iroleid)
            {
                m_SocreLists[i].SetInfo(iroleid, inum, i);
                IcLog.Log("shuaxin     " + i);
                bAdd = false;
                return;
            }
            else
            {
                bAdd = true;
            }
        }
        // Reached with bAdd true when no row matched, including when the list is empty.
        if (bAdd)
        {
            GameObject go = CUtil.AddChild(m_grid.gameObject, m_SocreModel.gameObject);
            if (go != null)
            {
                IcSocreInfo con = go.GetComponent<IcSocreInfo>();
                if (con != null)
                {
                    int index = m_SocreLists.Count;
                    m_SocreLists.Add(con);
                    con.SetInfo(iroleid, inum, index);
                    IcLog.Log("add      " + index);
                }
            }
        }
        m_grid.enabled = true;
        SetBgHeight();
    }


    void SetBgHeight()
    {
        // Height assumes every row is as tall as the first; e.g. 4 rows of 30 and a label of 24
        // give 24 + 120 + 20 = 164, and with no rows it stays 0.
        m_fenBg.height = 0;
        int socreCount = m_SocreLists.Count;
        if (socreCount >= 1)
        {
            int heigh = m_SocreLists[0].m_iheight;
            int sumheight = socreCount * heigh;
            m_fenBg.height = m_bifenlab.height + sumheight + ADD_LENGHT;
        }
    }

    public void EndTeseHuodong(int inei1, int inei2)
    {
        // Switches to the result panel; inei1 and inei2 only decide whether m_bMeNeiJian is set
        // before SetTeseEndInfo runs.
        m_CaimiPlane.SetActive(false);
        m_JiesuPlane.SetActive(true);
        m_ToupiaoPlane.SetActive(false);

        m_iTimuIndex = 0;

        if (inei1 == CGameWorld.MainRole().m_iDataId || inei2 == CGameWorld.MainRole().m_iDataId)
        {
            // 两个内奸之中有自己
                m_bMeNeiJian = true;
        }
        SetTeseEndInfo();
    }

    void ChangeScore(int inei1, int inei2)
    {
        // Moves inei1's accumulated score from the own-team dictionary to the other side and
        // inei2's the opposite way; the team totals are not changed.
        m_iMyNeiJianRoleId = inei1;
        m_iOtherNeijianRoleId = inei2;
        if (m_MyScoredic.ContainsKey(inei1))
        {
            int socre = m_MyScoredic[inei1];
            m_MyScoredic.Remove(inei1);
            m_OtherScoredic[inei1] = socre;
        }

        if (m_OtherScoredic.ContainsKey(inei2))
        {
            int socre = m_OtherScoredic[inei2];
            m_OtherScoredic.Remove(inei2);
            m_MyScoredic[inei2] = socre;
        }
    }

    void SetTeseEndInfo()
    {
        bool meWin = false;

        // A tie is laid out like a win but also sets m_WinBg to icon_118; m_WinBg is not changed
        // here in the other cases.
        if (m_TeamScore > m_OtherScore)
        {
            meWin = true;
        }
        else if (m_TeamScore == m_OtherScore)
        {
            m_WinBg.spriteName = "icon_118";
            meWin = true;
        }
        else
        {
            meWin = false;
        }
        WriteEndInfo(meWin);
    }

    void WriteEndInfo(bool isWin)
    {
        // The winning side fills slot 0: a local win puts our name, total and roster in slot 0 and
        // the enemy in slot 1, and a loss reverses this.
        if (isWin)
        {
            m_EndName[0].text = Language.Get("Text_OurPart");
            m_EndAllScore[0].text = string.Format("{0}：{1}", Language.Get("Text_Score"), m_TeamScore);

            m_EndName[1].text = Language.Get("Text_EnemyPart");
            m_EndAllScore[1].text = string.Format("{0}：{1}", Language.Get("Text_Score"), m_OtherScore);

            SetEveryOneScore(0);
        }
        else
        {
            m_EndName[0].text = Language.Get("Text_EnemyPart");
            m_EndAllScore[0].text = string.Format("{0}：{1}", Language.Get("Text_Score"), m_OtherScore);

            m_EndName[1].text = Language.Get("Text_OurPart");
            m_EndAllScore[1].text = string.Format("{0}：{1}", Language.Get("Text_Score"), m_TeamScore);

            SetEveryOneScore(1);
        }

        // ClearShenfen and the flag reset run only after both sides' results are written.
        CGameWorld.GetActiveDataManage().ClearShenfen();
        m_bMeNeiJian = false;
    }

    void SetEveryOneScore(int iNum)
    {
        int otherId = 0;
        // iNum is the own team's result slot and the opposing team takes the other one; e.g. iNum
        // 1 puts the enemy in slot 0.
        if (iNum == 0)
        {
            otherId = 1;
        }
        else
        {
            otherId = 0;
        }
        int height = m_JiesuBg.height;

        int index = 0;
        foreach (var item in CGameWorld.GetActiveDataManage().m_TeseMyTeam.Keys)
        {
            GameObject go = CUtil.AddChild(m_Endgrids[iNum].gameObject, m_SocreModel.gameObject);
            if (go != null)
            {
                go.SetActive(true);
                IcSocreInfo con = go.GetComponent<IcSocreInfo>();
                if (con != null)
                {
                    if (!CGameWorld.GetActiveDataManage().m_TeseMyTeam.ContainsKey(item))
                    {
                        continue;
                    }

                    string name = CGameWorld.GetActiveDataManage().m_TeseMyTeam[item];
                    // Members who never scored are written in with 0 so SetEndInfo always has a
                    // value.
                    if (!m_MyScoredic.ContainsKey(item))
                    {
                        m_MyScoredic[item] = 0;
                    }

                    con.SetEndInfo(name, m_MyScoredic[item], item, index);
                }
            }
            // Row positions count roster entries per side and restart at 0 for the other side
            // below.
            index++;
        }

        index = 0;

        foreach (var item in CGameWorld.GetActiveDataManage().m_TeseOthersTeam.Keys)
        {
            GameObject go = CUtil.AddChild(m_Endgrids[otherId].gameObject, m_SocreModel.gameObject);
            if (go != null)
            {
                IcSocreInfo con = go.GetComponent<IcSocreInfo>();
                if (con != null)
                {
                    if (!CGameWorld.GetActiveDataManage().m_TeseOthersTeam.ContainsKey(item))
                    {
                        continue;
                    }
                    string name = CGameWorld.GetActiveDataManage().m_TeseOthersTeam[item];
                    if (!m_OtherScoredic.ContainsKey(item))
                    {
                        m_OtherScoredic[item] = 0;
                    }
                    con.SetEndInfo(name, m_OtherScoredic[item], item, index);
                }
            }
            index++;
        }

        for(int i = 0; i < ALL_NUM; i++)
        {
            m_Endgrids[i].enabled = true;
        }
    }

    public void GetToupiaoDaojishi(int iTime)
    {
        // Opens a vote round: stores the countdown, marks non-answerers as 0, and builds the vote
        // panel from the current answer results.
        m_iToupiaoTime = iTime;
        string strShow = string.Empty;
        m_ToupiaoDaojishiLab.text = string.Format(Language.Get(strShow), m_iToupiaoTime);
        SetNoAnswerQuestion();
        GetToupianPlaneOpen(true);
    }

    public void GetToupianPlaneOpen(bool bopen)
    {
        // The question and vote panels are exclusive; closing empties the answered list, while
        // m_CurrentOrNotDic keeps per-role results that are overwritten as roles answer again.
        m_CaimiPlane.SetActive(!bopen);
        m_ToupiaoPlane.SetActive(bopen);
        if (bopen)
        {
            SetToupiaoPlaneInfo();
        }
        else
        {
            m_iGetSocreLists.Clear();
        }
    }

    void SetToupiaoPlaneInfo()
    {
        // 添加自己队伍里面的投票对象
        int index = 0;

        // The candidate dictionary is filled only while empty, so removals from earlier rounds
        // persist.
        if (ShowTouDic.Count <= 0)
        {
            foreach (var item in CGameWorld.GetActiveDataManage().m_TeseMyTeam.Keys)
            {
                ShowTouDic[item] = CGameWorld.GetActiveDataManage().m_TeseMyTeam[item];
            }
        }

        if (ShowTouDic.ContainsKey(m_iTouOutRoleId))
        {
            ShowTouDic.Remove(m_iTouOutRoleId);
        }

        m_NoToupiaoLab.gameObject.SetActive(false);

        // 如果没有投票的对象
        if (ShowTouDic.Count <= ALL_NUM)
        {
            m_NoToupiaoLab.gameObject.SetActive(true);
            m_NoToupiaoLab.text = Language.Get("Tips_TeseVoteFail");
            CUtil.DeleteAllChildren(m_toupiaoGrid.gameObject);
            return;
        }

        foreach (var item in ShowTouDic.Keys)
        {
            // Candidates no longer in the own-team roster are skipped and use no button slot.
            if (!CGameWorld.GetActiveDataManage().m_TeseMyTeam.ContainsKey(item))
            {
                continue;
            }

            if (!m_CurrentOrNotDic.ContainsKey(item))
            {
                m_CurrentOrNotDic[item] = 0;// 0表示没有回答
            }

            // Button objects are reused across vote rounds. Index 0 uses the template object
            // itself, and later indices are cloned from it under the grid. The click handler is
            // attached only when a button is first created; the current role id of each button is
            // kept in m_ToupiaoRoleDic and refreshed every round.
            if (index >= m_ToupiaoChooseList.Count || m_ToupiaoChooseList.Count ==0)
            {
                GameObject gocopy = null;
               
                if (index == 0)
                {
                    gocopy = m_toupiaoModel;
                }
                else
                {
                    gocopy = CUtil.AddChild(m_toupiaoGrid.gameObject, m_toupiaoModel);
                }

                if (gocopy != null)
                {
                    m_ToupiaoChooseList.Add(gocopy);
                }

               BoxCollider box = gocopy.GetComponent<BoxCollider>();
               if (box != null)
               {
                   box.enabled = true;
               }

               UIEventListener.Get(gocopy,  item).onClickIndex += ChooseNeijianBtnClick;
            }

            // If no button was added at this index, the candidate gets no button.
            if (m_ToupiaoChooseList.Count <= index)
            {
                continue;
            }

            m_ToupiaoRoleDic[m_ToupiaoChooseList[index]] = item;

            // 更改label值
            UILabel lab = m_ToupiaoChooseList[index].GetComponentInChildren<UILabel>();

            if (lab == null)
            {
                continue;
            }

            string strCurrent = string.Empty;

            // Right answers are shown green, wrong red, and anything else, including the 0 written
            // above, as no answer.
            if (m_CurrentOrNotDic[item] == 1)
            {
                strCurrent = "[00FF00]" + Language.Get("Tese_AnswerRight");
            }
            else if (m_CurrentOrNotDic[item] == -1)
            {
                strCurrent = "[FF0000]" + Language.Get("Tese_AnswerWrong");
            }
            else
            {
                strCurrent = Language.Get("Tese_NoAnwser");
            }

            lab.text = string.Format("{0} {1}", CGameWorld.GetActiveDataManage().m_TeseMyTeam[item], strCurrent);

            // 更改sprite的值
            UISprite spr = m_ToupiaoChooseList[index].GetComponentInChildren<UISprite>();

            if (spr == null)
            {
                continue;
            }

            // The child sprite is the chosen mark: hidden when the round starts and shown again by
            // ChooseNeijianBtnClick.
            spr.enabled = false;

            // 重新打开投票的侦听
            BoxCollider box1 = m_ToupiaoChooseList[index].GetComponent<BoxCollider>();
            if (box1 != null)
            {
                box1.enabled = true;
            }
            // index advances only for a candidate whose button was fully set up; the earlier
            // continues leave it so the next candidate takes that slot.
            index++;
        }

        // Buttons beyond the candidate count are hidden; e.g. 5 buttons and 4 candidates hide
        // button 4.
        if (ShowTouDic.Count < m_ToupiaoChooseList.Count)
        {
            for(int i = ShowTouDic.Count; i < m_ToupiaoChooseList.Count; i++)
            {
                m_ToupiaoChooseList[i].gameObject.SetActive(false);
            }
        }

        m_toupiaoGrid.enabled = true;
        m_bHaveClick = false;
    }

    void ChooseNeijianBtnClick(GameObject go,int index)
    {
        // 选择投票的按钮
        if (go == null)
        {
            return;
        }
        // A second vote in the same round and any vote by the role marked as voted out are
        // refused, each with a message.
        if (m_bHaveClick)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_TeseHasVote"));
            return;
        }
        // 已被投出的玩家不能再投票
        if (m_iCurrectNeijianRoleid ==  CGameWorld.MainRole().m_iDataId)
        {
            IcMessageQueue.PushMessage(Language.Get("SpecialEventOut"));
            return;
        }
        UISprite spr = go.GetComponentInChildren<UISprite>();
        if (spr == null)
        {
            return;
        }
        // The "index" here is the role id bound in SetToupiaoPlaneInfo, not a list position.
        // The role id recorded for this button in the current round takes precedence.
        int roleId = index;
        if (m_ToupiaoRoleDic.ContainsKey(go))
        {
            roleId = m_ToupiaoRoleDic[go];
        }
        // The packet carries a command short, a sub-command byte, then the chosen role id as an
        // int; the chosen mark and m_bHaveClick are set even if no net or packet was available.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2r_new_2_even);
                packet.WriteByte(CmdDefine.CSL_2E_TESE_TOUPIAN);
                packet.WriteInt(roleId);
                net.Send(packet);
            }
        }
        spr.enabled = true;
        m_bHaveClick = true;
    }

    public void ShowWhoTouWho(int iroleid, int iOtherRoleid)
    {
        string strVote = string.Empty;
        // Names come from the rosters; if neither check matches, an empty message is pushed.
        if (CGameWorld.GetActiveDataManage().m_TeseMyTeam.ContainsKey(iroleid))
        {
            strVote = string.Format(Language.Get("Tese_Vote"), CGameWorld.GetActiveDataManage().m_TeseMyTeam[iroleid], CGameWorld.GetActiveDataManage().m_TeseMyTeam[iOtherRoleid]);
        }

        if (CGameWorld.GetActiveDataManage().m_TeseOthersTeam.ContainsKey(iOtherRoleid))
        {
            strVote = string.Format(Language.Get("Tese_Vote"), CGameWorld.GetActiveDataManage().m_TeseOthersTeam[iOtherRoleid], CGameWorld.GetActiveDataManage().m_TeseOthersTeam[iOtherRoleid]);
        }

        IcMessageQueue.PushMessage(strVote);
    }

    public void ShowTouEnd(int iroleid,int iSide, bool bCorrect)
    {
        string showName = string.Empty;
        // iSide selects a side and is compared with the data manager's m_TeamId to pick the local
        // or enemy texts; a correct result gives 100 points to the matching total, e.g. iSide 1,
        // m_TeamId 0, correct adds 100 to m_OtherScore.
        if (iSide == 0)
        {
            // Role id 0 means no role was picked: only a message is shown and no score or role
            // changes.
            if (iroleid == 0)
            {
                if (CGameWorld.GetActiveDataManage().m_TeamId == iSide)
                {
                    showName = string.Format(Language.Get("SpecialEventNoOneVote"));
                }
                else
                {
                    showName = string.Format(Language.Get("SpecialEventEnemyNoOneVote"));
                }
                IcMessageQueue.PushMessage(showName);
                return;
            }

            // The name is looked up in the local team's roster in m_AllTeamList.
            showName = GetDic(iroleid, CGameWorld.GetActiveDataManage().m_TeamId);

            if (bCorrect)
            {
                if (CGameWorld.GetActiveDataManage().m_TeamId == 0)
                {
                    // The local side records the role in m_iCurrectNeijianRoleid and
                    // m_iTouOutRoleId whether the vote was right or wrong, so that role leaves the
                    // next vote list and can no longer vote.
                    m_iCurrectNeijianRoleid = iroleid;
                    m_TeamScore += 100;
                    m_iTouOutRoleId = iroleid;
                }
                else
                {
                    m_OtherScore += 100;
                }
            }
            else
            {
                if (CGameWorld.GetActiveDataManage().m_TeamId == 0)
                {
                    m_iCurrectNeijianRoleid = iroleid;
                    m_iTouOutRoleId = iroleid;
                }
            }
        }
        else
        {
            if (iroleid == 0)
            {
                if (CGameWorld.GetActiveDataManage().m_TeamId == iSide)
                {
                    showName = string.Format(Language.Get("SpecialEventNoOneVote"));
                }
                else
                {
                    showName = string.Format(Language.Get("SpecialEventEnemyNoOneVote"));
                }
                IcMessageQueue.PushMessage(showName);
                return;
            }

            if (bCorrect)
            {
                if (CGameWorld.GetActiveDataManage().m_TeamId == 1)
                {
                    m_iCurrectNeijianRoleid = iroleid;
                    m_TeamScore += 100;
                    m_iTouOutRoleId = iroleid;
                }
                else
                {
                    m_OtherScore += 100;
                }

            }
            else
            {
                if (CGameWorld.GetActiveDataManage().m_TeamId == 1)
                {
                    m_iCurrectNeijianRoleid = iroleid;
                    m_iTouOutRoleId = iroleid;
                }
            }
        }

        string strShow = ReturnCurrentAndMistake(showName, bCorrect, iSide);
            IcMessageQueue.PushMessage(strShow);

        m_bifenlab.text = string.Format("[FF0000]{0}：{1}[-]", m_TeamScore, m_OtherScore);

        // The player who was voted out also gets a message box.
        if (m_iCurrectNeijianRoleid == CGameWorld.MainRole().m_iDataId)
        {
            IcMessageBox.PushMessage(Language.Get("Tips_TeseVoteEnd"));
        }
    }

    string GetDic(int iroleId,int iTeamId)
    {
        // Returns an empty string when the role is not in that team's roster rather than indexing
        // a missing key.
        if (!CGameWorld.GetActiveDataManage().m_AllTeamList[iTeamId].ContainsKey(iroleId))
        {
            return string.Empty;
        }
        return CGameWorld.GetActiveDataManage().m_AllTeamList[iTeamId][iroleId];
    }


    string ReturnCurrentAndMistake(string str, bool bcurrent,int iside)
    {
        string strShow = string.Empty;
        // Chooses one of four texts by whether iside is the local team id and whether the vote was
        // correct, then inserts the name.
        if (iside == CGameWorld.GetActiveDataManage().m_TeamId)
        {
            if (bcurrent)
            {
                strShow = string.Format(Language.Get("SpecialEventFind"), str);
            }
            else
            {
                strShow = string.Format(Language.Get("SpecialEventFindMistake"), str);
            }
        }

        if (iside != CGameWorld.GetActiveDataManage().m_TeamId)
        {
            if (bcurrent)
            {
                strShow = string.Format(Language.Get("SpecialEventEnemyFind"), str);
            }
            else
            {
                strShow = string.Format(Language.Get("SpecialEventEnemyFindMistake"), str);
            }
        }

        return strShow;
    }

    void OnDestroy()
    {
        // Releases the score and answer collections on destroy; the vote-related collections are
        // not released here.
        this.m_SocreLists = null;
        m_OtherScoredic = null;
        m_CurrentOrNotDic = null;
        m_MyScoredic = null;
        m_iGetSocreLists = null;
    }

	void Update () {
	
	}
}
