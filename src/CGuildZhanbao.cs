/*
 * Shows one stronghold's level, position, name and power, plus two fight records. GetInfo stores
 * the guild side, the position and the record. It then picks the stronghold name from
 * IcGuildFight's blue or red list and fills the two cells. IcGuildScore's bIsAttact decides
 * whether record slots 0–1 or 2–3 are shown.
 */
using UnityEngine;

/// <summary>
/// 显示王城争霸每个据点战报
/// </summary>
public class CGuildZhanbao : MonoBehaviour
{
    public const int MAX_ZHANDOU_INFO = 2;
    [SerializeField] private UILabel m_nameInfo;
    [SerializeField] private UILabel m_Zhanli;

    /// <summary>
    /// These two cells read the record's arrays at indices up to 3, so each array needs at least
    /// four entries.
    /// </summary>
    [SerializeField] private CcellFightInfo[] m_cellFightInfo = new CcellFightInfo[MAX_ZHANDOU_INFO];

    public string m_NowJudianName = string.Empty;
    private int m_iNowGuild = -1;
    private int M_INowWweizh = -1;
    
    private stGuildjudianInfo m_pdate;

    void Awake()
    {
    }
    
    void Start()
    {
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    public void GetInfo(int iNowGuild, int iNowWeizhi, stGuildjudianInfo ipdate)
    {
        // If there is no IcGuildFight instance, nothing is stored or shown.
        if (IcGuildFight.Instance == null)
        {
            return;
        }
        m_iNowGuild = iNowGuild;
        M_INowWweizh = iNowWeizhi;
        m_pdate = ipdate;

        this.ReadInfoOrNot();
    }

    /// <summary>
    /// 判断数据正确否
    /// </summary>
    private void ReadInfoOrNot()
    {
        // GUILD_LOOK_MY reads the blue list and GUILD_LOOK_TAR reads the red list. Any other value
        // keeps the previous name.
        if (m_iNowGuild == CmdDefine.GUILD_LOOK_MY)
        {
            m_NowJudianName = IcGuildFight.Instance.m_AllBlueJudian[M_INowWweizh].m_NameStr;
        }
        else if (m_iNowGuild == CmdDefine.GUILD_LOOK_TAR)
        {
            m_NowJudianName = IcGuildFight.Instance.m_AllRedJudian[M_INowWweizh].m_NameStr;
        }

        int ilvl = m_pdate.ilvl;
        long izhanli = m_pdate.izhanli;

        this.ShowNameInfo(ilvl, izhanli);
        this.ShowAttackOrDefense();
    }

    /// <summary>
    /// 文字显示
    /// </summary>
    /// <param name="ilvl"></param>
    /// <param name="izhanli"></param>
    private void ShowNameInfo(int ilvl, long izhanli)
    {
        m_Zhanli.text = string.Format("战力：{0}", izhanli);
        // The position is shown one-based. For example, position 0 at level 5 gives "lv.5\n1."
        // followed by the name.
        m_nameInfo.text = string.Format("lv.{0}\n{1}.{2}", ilvl, M_INowWweizh + 1, m_NowJudianName);
    }

    /// <summary>
    /// 显示攻守战斗
    /// </summary>
    private void ShowAttackOrDefense()
    {
        // If there is no IcGuildScore instance, the cells are not updated.
        if (IcGuildScore.Instance == null)
        {
            return;
        }
        //进攻方
        if (IcGuildScore.Instance.bIsAttact)
        {
            this.GetZhandouInfo(true);
        }
        else
        {
            this.GetZhandouInfo(false);
        }
    }

    /// <summary>
    /// 获得战斗信息
    /// </summary>
    /// <param name="bIsTrue"></param>
    private void GetZhandouInfo(bool bIsTrue)
    {
        //进攻
        int iStatr;
        // Attack uses indices 0 and 1 and defence uses 2 and 3. The absolute index is passed to
        // the cell, so the second defence cell gets 3.
        if (bIsTrue)
        {
            iStatr = 0;
        }
        else//防御
        {
            iStatr = 2;
        }

        for (int i = 0; i < MAX_ZHANDOU_INFO; i++)
        {
            long taskTime = m_pdate.iFightOldTime[i + iStatr];
            int star = m_pdate.iStar[i + iStatr];
            string attackname = m_pdate.strName[i + iStatr];
            long replayId = m_pdate.iLuXiangId[i + iStatr];
            m_cellFightInfo[i].SetFightALLInfo(taskTime, attackname, star, replayId, i + iStatr);
        }
    }
    
    void Update()
    {

    }

}
