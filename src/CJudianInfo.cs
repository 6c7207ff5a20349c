/*
 * Shows one stronghold slot: its icon, a position-prefixed defender name with hits taken out of
 * MAX_BEIDA_NUM, a row of up to six stars, and a name colour for own, enemy or defeated.
 * GetLookInfoDate sets the position and icon. GetBuzhenOK or SetJudianInfo then fills in the
 * defender, and each of these refreshes the stars. The static Instance refers to whichever
 * instance woke last.
 */
using UnityEngine;

public class CJudianInfo : MonoBehaviour 
{
    public UISprite m_Judian;
    public Transform m_Parent;
    public Color DanLan;
    public UILabel m_JudianName;
    /// <summary>
    /// A defender is greyed out once its hit count reaches this value; the name shows as
    /// "name(hits/2)".
    /// </summary>
    public const int MAX_BEIDA_NUM = 2; 
    public bool isHaveJushou = false;
    public string m_NameStr;       //玩家或者机器人的名字
    public int m_iNowStar;
    public int m_ilvl;    
    [SerializeField]
    GameObject[] m_AllStar = new GameObject[6];
    /// <summary>
    /// Holds -1 until a defender is set; UpdateNameInfo clamps negatives to 0 before display.
    /// </summary>
    public int m_iBeidaCishu = -1;  //剑手被打的次数
    /// <summary>
    /// One-based position text that UpdateNameInfo puts in front of the name.
    /// </summary>
    string m_iWeizhiID = string.Empty;
    public static CJudianInfo Instance = null;
    void Awake()
    {
        Instance = this;
    }
	void Start () 
    {
	
	}
   /// <summary>
   /// 剑手的信息
   /// </summary>
   /// <param name="date"></param>
    public void GetLookInfoDate( IcGuildDataManage.CGuildJudian date, int index)
    {
        // Only indices 0 to 19 are accepted; index 4 is stored as position "5".
        if (date == null || index < 0 || index >= 20)
        {
            return;
        }
        m_iWeizhiID = (index + 1).ToString();
        m_Judian.spriteName = date.JudianIcon.ToString();
        m_JudianName.text = string.Empty;
        UpdateNotRepeatStar();
    }

    /// <summary>
    /// 点击确认布阵按钮
    /// </summary>
    public void GetBuzhenOK()
    {
        string strName = string.Empty;
        switch (IcGuildFight.NowSZtype)
        {
            // Deployment by the guild leader leaves the name empty; only self-deployment uses the
            // main role's name.
            case ShangzhenType.HUIZHANGSHANGZHEN:     //是否是会长上阵            
                break;
            case ShangzhenType.ZIJISHANGZHEN:
                strName =  CGameWorld.MainRole().GetName();
                break;
            default:
                break;

        }
        m_NameStr = strName;
        m_JudianName.text = string.Format("{0}({1}/{2})", strName, 0, MAX_BEIDA_NUM);
        UpdateNotRepeatStar();
        m_iBeidaCishu = 0;
        UpdateNameInfo();
        isHaveJushou = true;
    }
/// <summary>
/// 
/// </summary>
/// <param name="strJiangID"></param>玩家的名字
/// <param name="iBeidaCishu"></param>已经被打的次数
/// <param name="iWinStar"></param>
/// <param name="iLoseStar"></param>
/// <param name="iJiangLvl"></param>
/// <param name="isMyJudian"></param>
    public void SetJudianInfo(string strJiangID, int iBeidaCishu, int iWinStar, int iLoseStar, int iJiangLvl, bool isMyJudian)
    {
        if (iBeidaCishu < 0 || iWinStar < 0)
        {
            return;
        }
        m_NameStr = strJiangID;
        m_iNowStar = iWinStar;
        m_ilvl = iJiangLvl;
        m_iBeidaCishu = iBeidaCishu;

        // Own strongholds are coloured 0 and others 1; either colour is replaced below when the
        // hit limit is reached.
        if (isMyJudian)
        {
            NameColor(0);
        }
        else
        {
            NameColor(1);         
        }
        //已经被打没命了
        if ( m_iBeidaCishu >= MAX_BEIDA_NUM)
        {
            // Grey overrides blue or red once the hits reach MAX_BEIDA_NUM.
            NameColor(2);
        }
        UpdateNotRepeatStar();
        UpdateNameInfo();
        isHaveJushou = true;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="iNowColor"></param>播放那种颜色0、蓝色，1、红色  2、灰色
    public void NameColor(int iNowColor)
    {
        switch (iNowColor)
        {
            case 0:
                m_JudianName.color = DanLan;
                break;
            case 1:
                m_JudianName.color = Color.red;
                break;
            case 2:
                m_JudianName.color = Color.grey;
                break;
        }
    }

    public void UpdateNotRepeatStar()
    {
        if( m_iNowStar < 0 )
        {
            return ;
        }
        if(m_iNowStar < 0)
        {
            return;
        }
        // With m_iNowStar 3, stars 0 to 2 are shown and 3 to 5 are hidden; any value of 6 or more
        // shows all six.
        for (int i = 0; i < 6; i++)
        {
            if (i < m_iNowStar)
            {
                m_AllStar[i].gameObject.SetActive(true);
            }
            else
            {
                m_AllStar[i].gameObject.SetActive(false);
            }
                
        }
        // The grid is enabled by name after a short delay, so it lays out after the star objects
        // have changed; renaming GridStar breaks this string call.
        Invoke("GridStar", 0.01f);

    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="iName"></param>更改名字
    public void UpdateNameInfo()
    {
        if (m_iBeidaCishu < 0)
        {
            m_iBeidaCishu = 0;
        }
        m_JudianName.text = string.Format("{0}({1}/{2})", m_NameStr, m_iBeidaCishu, MAX_BEIDA_NUM);
        // With position "5", name N and 1 hit, the label becomes "5.N(1/2)".
        m_JudianName.text = string.Format("{0}.{1}", m_iWeizhiID, m_JudianName.text);
    }
    private void GridStar()
    {
        if(m_Parent != null)
        {
            m_Parent.GetComponent<UIGrid>().enabled = true;
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
