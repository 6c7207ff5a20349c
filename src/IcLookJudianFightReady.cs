/*
 * Shows the details of one guild-fight stronghold and lets the player attack it. GetFightReady
 * clears the panel and, when the level is positive, reads the stats, four fight records and three
 * role records from the packet in a fixed order, passing them to the Show helpers. ShowName copies
 * the camp, position and hit count into fields that FightClick and ShowBtnOrNot check later, and
 * it updates the matching stronghold on IcGuildFight.Instance. FightClick sends the attack request
 * only when the player takes part, the stronghold has been hit fewer than two times and no
 * cooldown remains.
 */
using UnityEngine;

public class IcLookJudianFightReady : MonoBehaviour
{
    public const int MAX_FIGHTINFO = 4;
    public const int MAX_JIANGROLE = 2;
    [SerializeField]
    private GameObject m_Closebtn;
    [SerializeField]
    private GameObject m_Fightbtn;
    [SerializeField]
    private UISprite m_photo;
    [SerializeField]
    private UILabel m_NowName;

    [SerializeField]
    private UILabel m_FightQingkuang;
    [SerializeField]
    private UILabel m_Zhanli;
    [SerializeField]
    private UILabel m_Lvl;

    [SerializeField]
    private GameObject[] m_oFightInfo = new GameObject[MAX_FIGHTINFO];

    public Transform m_parent;
    public CJudianInfo m_Pdate;
    public GameObject m_FuHeroModel;
    /// <summary>
    /// ShowJiang creates these items the first time they are needed and reuses them afterwards.
    /// </summary>
    private IcFuheroItem[] m_allJiangCro = new IcFuheroItem[MAX_JIANGROLE];

    
    /// <summary>
    /// Position of the stronghold, -1 until ShowName sets it. While it is negative, FightClick does
    /// nothing.
    /// </summary>
    public int m_iWeizhi = -1;
    public int m_isTar = -1;    
    /// <summary>
    /// How many times the stronghold has been hit. At 2 it can no longer be attacked, and ShowName
    /// gives it the sprite Feixu.
    /// </summary>
    public int m_ibeidaNum = 0;
    public int m_iFightNum = 0;
    /// <summary>
    /// Seconds of cooldown left, counted down by ShowFightTime.
    /// </summary>
    public long m_ifighTime = 0;

	void Awake()
	{
		// Plain assignment replaces any earlier handler instead of adding to it.
		UIEventListener.Get(m_Closebtn).onClick = CloseClick;
        UIEventListener.Get(m_Fightbtn).onClick = FightClick;
	}

    // Use this for initialization
    void Start()
    {
	}

    private void Refreash()
    {
        // Hides the countdown, hero items and fight rows so nothing from a previously viewed
        // stronghold stays on screen.
        m_FightQingkuang.transform.parent.gameObject.SetActive(false);
        for (int i = 0; i < MAX_JIANGROLE; ++i)
        {
            if (m_allJiangCro[i] != null)
            {
                m_allJiangCro[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < MAX_FIGHTINFO; ++i)
        {
            m_oFightInfo[i].SetActive(false);
        }
    }

	private void CloseClick(GameObject go)  //关闭按钮
    {
        this.gameObject.SetActive(false);
    }
    private void FightClick(GameObject go)  //交战按钮
    {
        if (m_iWeizhi < 0 || IcGuildFight.Instance == null)
        {
            return;
        }
        if (!CGameWorld.GetGuildDataManage().IsYourCanjia(CGameWorld.MainRole().m_iDataId))
        {
            IcMessageQueue.PushMessage("对不起，你没有参加帮会战");
            return;
        }
        // Same limit of two hits that ShowName uses.
        if (m_ibeidaNum >= 2)
        {
            IcMessageQueue.PushMessage("该据点不能再被攻击了");
            return;
        }
        if (m_ifighTime > 0)
        {
            IcMessageQueue.PushMessage("该据点正在冷却中，请稍后再攻击");
            return;
        }
        CNet pnet = CGameWorld.GetApp().LoginNet;
        // Packet layout: command short, fight-stronghold event byte, then the position as an
        // sbyte.
        CG_CmdPacket pPacket = pnet.BeginWrite();
        pPacket.WriteShort(CmdDefine.c2l_guild_command);
        pPacket.WriteByte(CmdDefine.GUILD_EVENT_FIGHT_JUDIAN);
        pPacket.WriteByte((sbyte)m_iWeizhi);
        pnet.Send(pPacket);
    }

	/// <summary>
	/// Gets the fight ready.
	/// </summary>
	/// <param name="isTar">Camp of the stronghold.</param>
	/// <param name="iWeiZhi">Position of the stronghold.</param>
	/// <param name="iLvl">Level; details are read only when it is positive.</param>
	/// <param name="pPacket">P packet.</param>
	public void GetFightReady(sbyte isTar, int iWeiZhi, int iLvl, CG_CmdPacket pPacket)
    {
        if (isTar < 0 || iWeiZhi < 0 || pPacket == null)
        {
            return;
        }
        Refreash();
        // For a non-positive level, the panel is only cleared and nothing is read from the packet.
        if (iLvl > 0)
        {
			
            // Reads must follow the sender's order: short avatar, int power, int fight time, then
            // four sbytes.
            short iTouxiang = pPacket.ReadShort();
            long iZhanli = pPacket.ReadInt();
            long iFightTime = pPacket.ReadInt();
            sbyte iFightNum = pPacket.ReadSByte();
            sbyte iBeidaNum = pPacket.ReadSByte();
            sbyte iWinStar = pPacket.ReadSByte();
            sbyte iLoseStar = pPacket.ReadSByte();
            // The fight time is an absolute server time. For example, 1060 against a server time
            // of 1000 leaves 60, which ShowFightTime then shows as 59.
            m_ifighTime = iFightTime - CGameWorld.GetApp().serverTime;
            ShowFightTime();
            ShowName(isTar, iWeiZhi, iBeidaNum, iFightNum, iWinStar, iLoseStar);
            ShowZhanliAndTouxiang(iZhanli, iTouxiang);
			for(int i=0 ; i< MAX_FIGHTINFO ; i++)
			{
	            // Each record starts with a time, and a star and a name follow only when that time
	            // is positive.
	            long pfightTime = pPacket.ReadInt();
	            sbyte istar = 0;
	            string pName = string.Empty;
	            if (pfightTime > 0)
	            {
	                istar = pPacket.ReadSByte();
	                pName = pPacket.ReadString();
	            }
	            ShowFightQingkuang(i, pfightTime, istar, pName);				
			}
			// Three role records are read, and records that fail ReadGuildPkOpenInfo are skipped.
			// ShowJiang displays only indices below MAX_JIANGROLE.
			for(int i=0 ; i< 3 ; i++)
			{
	            IcRole prole = new IcRole();
	            if (!prole.ReadGuildPkOpenInfo(pPacket))
	            {
	                continue;
	            }
	            ShowJiang(i, prole);				
			}
        }
    }
    private void ShowBtnOrNot() //显示按钮是否是激活状态
    {
        bool isDelete = false;
        // The fight button is visible only while the state is GUILDFIGHT_STATE_FIGHTING and the
        // viewed stronghold is not GUILD_LOOK_MY.
        switch (stMyGuildData.m_iGuildFightState)
        {
            case CmdDefine.GUILDFIGHT_STATE_FIGHTING:
                if (m_isTar == CmdDefine.GUILD_LOOK_MY)      //若对方是蓝色据点
                {
                    isDelete = false;
                }
                else                                                            //若是红色据点
                {
                    isDelete = true;
                }
                break;
            default:
                isDelete = false;
                break;
        }
        m_Fightbtn.gameObject.SetActive(isDelete);
    }

    public void ShowFightTime() //显示战斗剩余时间
    {
        // Zero or less hides the countdown. Otherwise each call takes off one second, so the count
        // only moves as often as this method is called.
        if (m_ifighTime <= 0)
        {
            m_FightQingkuang.transform.parent.gameObject.SetActive(false);
            return;
        }
        else
        {
            m_FightQingkuang.transform.parent.gameObject.SetActive(true);
        }
        m_ifighTime--;
        string ifigherolder = CUtil.GetFormatTimeZhon((int)m_ifighTime);
        m_FightQingkuang.text = string.Format("正在战斗，还剩{0}", ifigherolder);
    }
    private void ShowName(sbyte isTar, int iWeizhi, int BeiDaNNum, int iFightNum, int iWinStar, int iLoseStar)//显示名字
    {
        if (IcGuildFight.Instance == null)
        {
            return;
        }
        if (isTar < 0 || iWeizhi < 0 || BeiDaNNum < 0 || iWinStar < 0 || iLoseStar < 0)
        {
            return;
        }
        // Stored before the switch so that FightClick and ShowBtnOrNot see the latest values.
        m_ibeidaNum = BeiDaNNum;
        m_iFightNum = iFightNum;
        m_iWeizhi = iWeizhi;
        m_isTar = isTar;
        string pName = null;
        bool isStar = false;
        int ilvl = 0;
        // GUILD_LOOK_MY reads from the blue array with isStar true; GUILD_LOOK_TAR reads from the
        // red array with isStar false.
        switch (isTar)
        {
            case CmdDefine.GUILD_LOOK_MY:
                m_Pdate = IcGuildFight.Instance.m_AllBlueJudian[iWeizhi];
                if (m_ibeidaNum >= 2)                                          //若是己方的据点并且据点超过被打次数
                {
                    IcGuildFight.Instance.m_AllBlueJudian[iWeizhi].m_Judian.spriteName = "Feixu";
                    IcGuildFight.Instance.m_AllBlueJudian[iWeizhi].m_Judian.transform.localScale = Vector3.one * 0.8f;
                }
                pName = m_Pdate.m_NameStr;
                ilvl = m_Pdate.m_ilvl;
                isStar = true;
                break;
            case CmdDefine.GUILD_LOOK_TAR:
                m_Pdate = IcGuildFight.Instance.m_AllRedJudian[iWeizhi];
                if (m_ibeidaNum >= 2)  //若对方是据点并且据点超过被打次数
                {
                    IcGuildFight.Instance.m_AllRedJudian[iWeizhi].m_Judian.spriteName = "Feixu";
                    IcGuildFight.Instance.m_AllRedJudian[iWeizhi].m_Judian.transform.localScale = Vector3.one * 0.8f;
                }
                pName = m_Pdate.m_NameStr;
                ilvl = m_Pdate.m_ilvl;
                isStar = false;
                break;
        }
        m_Pdate.SetJudianInfo(pName, BeiDaNNum, iWinStar, iLoseStar, ilvl, isStar);
        // The name is followed by hits out of 2, as in "name(1/2)".
        m_NowName.text = string.Format("{0}({1}/{2})",pName, BeiDaNNum, 2);
        m_Lvl.text = string.Format("等级:{0}",ilvl);
        ShowBtnOrNot();
    }
    private void ShowZhanliAndTouxiang(long iZhanli, int iTouxiang)		//显示战力跟头像
    {
        if (iZhanli < 0)
        {
            return;
        }
        m_Zhanli.text = string.Format("战斗力:  {0}", iZhanli);
        // The avatar number is used directly as the sprite name.
        m_photo.spriteName = iTouxiang.ToString();
    }
    private void ShowJiang(int i, IcRole prole)							//显示2个将领
    {
        if (i<0 || i >= MAX_JIANGROLE || prole == null )
        {
            return;
        }
        // Instantiated from m_FuHeroModel under m_parent only the first time this slot is used.
        if (m_allJiangCro[i] == null)
        {
            GameObject go = NGUITools.AddChild(m_parent.gameObject, m_FuHeroModel);
            m_allJiangCro[i] = go.GetComponent<IcFuheroItem>();
        }
        m_allJiangCro[i].gameObject.SetActive(true);
        m_allJiangCro[i].ShowGuildPkFujiangInfo(prole);
        // Re-enabling the UIGrid makes NGUI lay out the items again.
        m_parent.GetComponent<UIGrid>().enabled = true;
    }
    private void ShowFightQingkuang(int index, long iFightOldTime, int iStar, string strName)//显示战斗情况
    {
        if (index < 0 || iStar < 0)
        {
            return;
        }
        // In fight state 2 the rows are hidden; in any other state each row is shown and filled
        // through CcellFightInfo.
        if (stMyGuildData.m_iGuildFightState == 2)
        {
            this.m_oFightInfo[index].gameObject.SetActive(false);
        }
        else
        {
            this.m_oFightInfo[index].gameObject.SetActive(true);
            CcellFightInfo pchuang = m_oFightInfo[index].GetComponent<CcellFightInfo>();
            pchuang.SetFightInfo(iFightOldTime, strName, iStar, index);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
