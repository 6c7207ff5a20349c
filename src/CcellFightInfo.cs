/*
 * One row in a battle record: text for the attack order, the opponent and the time taken, up to
 * three stars, and an optional background. SetFightInfo fills a stronghold view and
 * SetFightALLInfo fills a battle report replay; each records which view it served in NowLookType.
 * Both call ShowFirstName before using isNeedBg, because that call sets the background flag and
 * the label colours.
 */
using UnityEngine;

public class CcellFightInfo : MonoBehaviour 
{
    public const int MAX_STAR = 3;
    [SerializeField] 
    UILabel m_FightInfo;//对战信息 次数
    [SerializeField]
    UILabel m_TarNameAndTime;//对手跟随时间
    [SerializeField]
    UISprite m_Bg; // 是否需要背景
    /// <summary>
    /// Refers to whichever instance woke most recently.
    /// </summary>
    public static CcellFightInfo Instance = null;
    
    [SerializeField]
    Color FightBlue;
    
    [SerializeField] 
    GameObject[] m_Allstar = new GameObject[3];
    /// <summary>
    /// Set by ShowFirstName: true for each first attack or first defence (index 0 or 2), false for
    /// the second.
    /// </summary>
    bool isNeedBg = false;
    public LookLuxianType NowLookType = LookLuxianType.NONE; //默认为局信息查看
    void Awake()
    {
        Instance = this;
    }
	// Use this for initialization
	void Start () 
    {
	
	}

    void SetStarfalse()
    {
        for (int i = 0; i < m_Allstar.Length; i++)
        {
            m_Allstar[i].SetActive(false);
        }
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="iFightTime"></param>
    /// <param name="iFightName"></param>
    /// <param name="index"> 0、代表第一次攻击，1、代表第二次攻击,2、表示第一次被攻击，3表示第二次被攻击</param>
    public void SetFightInfo(long iFightTime, string iFightName, int iStarNum, int index)
    {
        // Rejects index 4 and above, negative times and negative star counts.
        if (index >= 4 || iFightTime < 0 || iStarNum < 0)
        {
            return;
        }
        NowLookType = LookLuxianType.LOOKJUDIANFORLUXIAN;
        string strMsg = ShowFirstName(index);
        m_Bg.gameObject.SetActive(isNeedBg);
        // A time of 0 is shown with only the order text, with no opponent or duration.
        if (iFightTime <= 0)
        {
            m_FightInfo.text = strMsg;
            UpdateNotRepeatStar(0);             //战败
        }
        else
        {
            // The time is cast to int and formatted by CUtil, then put on one line after the order
            // text and the opponent name.
            string tarmp = CUtil.GetFormatTimeZhon((int)iFightTime);
            m_FightInfo.text = string.Format("{0}   {1}     耗时： {2}", strMsg, iFightName, tarmp);
        }
        UpdateNotRepeatStar( iStarNum);
    }
    /// <summary>
    /// 此函数是播放的战报录像
    /// </summary>
    /// <param name="iFightTime"></param>
    /// <param name="iFightName"></param>
    /// <param name="iStarNum"></param>
    /// <param name="iLuxianID"></param>
    /// <param name="index"></param>
    public void SetFightALLInfo(long iFightTime, string iFightName, int iStarNum, long iLuxianID, int index)
    {
        if (index >= 4 || iFightTime < 0 || iStarNum < 0)
        {
            return;
        }
        NowLookType = LookLuxianType.LOOKZHANBAOFORLUXIAN;

        string strMsg = ShowFirstName(index);
        m_FightInfo.text = strMsg;

        // Unlike SetFightInfo, the order text goes on the first label and the opponent and time go
        // on the second label, split over two lines.
        if (iFightTime <= 0)
        {
           
            m_TarNameAndTime.text = string.Empty;
            UpdateNotRepeatStar(0);

        }
        else
        {
            string tarmp = CUtil.GetFormatTimeZhon((int)iFightTime);
            m_TarNameAndTime.text = string.Format("{0}\n耗时： {1}", iFightName,tarmp);
        }
        UpdateNotRepeatStar(iStarNum);


    }
    /// <summary>
    /// 更新星数
    /// </summary>
    /// <param name="iStar"></param>
    public void UpdateNotRepeatStar( int iStar )
    {
        if (iStar < 0)
        {
            return;
        }
        // With iStar 2, the first two stars show; any value of 3 or more shows all three.
        for (int i = 0; i < 3; i++)
        {
            if (i < iStar)
            {
                m_Allstar[i].gameObject.SetActive(true);
            }
            else
            {
                m_Allstar[i].gameObject.SetActive(false);
            }
                
        }
    }
    string ShowFirstName(int index)
    {
         // An index outside 0 to 3 returns null and leaves the colours and isNeedBg unchanged.
         string emsg = null;
        switch (index)
        {
            // Attacks are coloured green and defences use the serialized FightBlue colour.
            case 0:
                isNeedBg = true;
                emsg = "第一次攻击";
                
                m_FightInfo.color = Color.green;
                m_TarNameAndTime.color = Color.green;
                break;
            case 1:
                isNeedBg = false;
                emsg = "第二次攻击";
                m_FightInfo.color = Color.green;
                m_TarNameAndTime.color = Color.green;
                break;
            case 2:
                isNeedBg = true;
                emsg = "第一次被攻击";
                m_FightInfo.color = FightBlue;
                m_TarNameAndTime.color = FightBlue;
                break;
            case 3:
                isNeedBg = false;
                emsg = "第二次被攻击";
                m_FightInfo.color = FightBlue;
                m_TarNameAndTime.color = FightBlue;
                break;
        }
        return emsg;
    }
	// Update is called once per frame
	void Update () {
	
	}
}
