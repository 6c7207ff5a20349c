/*
 * Fills a panel from the guild data manager's XinYangCityInfo. It shows the city's guild, or NPC
 * text when that id is 0, the Gong guild when one exists, the support buttons and a time window
 * label. Start caches two atlases, wires six buttons by index and calls InitInfo. InitInfo loads
 * the city info and the tuanzhan map info, then runs the four Set methods in order. Button
 * handlers either send a request (XuanZhan or support) and register CallBack so that InitInfo
 * repaints the panel when the UI data manager invokes it, or let members of the shown guild enter
 * the tuanzhan map inside the allowed window.
 */
using System;
using UnityEngine;

public class IcGuildDuoChengUI : MonoBehaviour
{
    /// <summary>
    /// Each value is the index into m_allButtons and m_allButtonColliders and also the index
    /// UIEventListener hands to TriggerButtons, so both inspector arrays must follow this order.
    /// </summary>
    private enum Button_Type
    {
        BT_Close = 0,
        BT_GongGuildZhiChi = 1,
        BT_GongNoneZhiChi = 2,
        BT_ShouGuildZhiChi = 3,
        BT_XuanZhan = 4,
        BT_Rule = 5,
        Max_Button_Num = 6,
    }

    /// <summary>
    /// Indexes m_xinYangLabs and m_xinYangGongLabs in the order name, ZhanLi, support count.
    /// </summary>
    private enum Info_Type
    {
        IT_Name = 0,
        IT_ZhanLi = 1,
        IT_support = 2,
        IT_MAX_NUM,
    }

    private const int MAX_BUTTON_NUM = 6;
    private const int MAX_INFO_NUM = 3;

    [SerializeField]
    private UIAtlas m_shareUIAtlas;

    [SerializeField]
    private UIAtlas m_koShareUIAtlas;

    /// <summary>
    /// 城池信息
    /// </summary>
    private stGuildXinYangCityInfo m_xinYangCityInfo;

    /// <summary>
    /// 团战地图条件
    /// </summary>
    private stTuanZhanInfo m_tuanzhanMapInfo;

    [SerializeField]
    private UILabel m_xinYangGuildOrNpc;

    [SerializeField]
    private UISprite m_xinYangGuildFlag;

    [SerializeField]
    private GameObject m_xinYangGongGuildPart;

    [SerializeField]
    private GameObject m_xinYangGongNonePart;

    [SerializeField]
    private UISprite m_xinYangGongGuildFlag;

    [SerializeField]
    private UISprite m_GongGuildZhiChi;

    [SerializeField]
    private UISprite m_ShouGuildZhiChi;

    [SerializeField]
    private UISprite m_GongNoneZhiChi;

    [SerializeField]
    private UILabel m_leftTime;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)Button_Type.Max_Button_Num];

    [SerializeField]
    private BoxCollider[] m_allButtonColliders = new BoxCollider[(int)Button_Type.Max_Button_Num];

    [SerializeField]
    private UILabel[] m_xinYangLabs = new UILabel[(int)Info_Type.IT_MAX_NUM];

    [SerializeField]
    private UILabel[] m_xinYangGongLabs = new UILabel[(int)Info_Type.IT_MAX_NUM];

    /// <summary>
    /// Either atlas may be left unassigned in the inspector, in which case it is simply not passed
    /// to the UI data manager.
    /// </summary>
    void CacheAtlas()
    {
        if(null != m_shareUIAtlas)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }
        if(null != m_koShareUIAtlas)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_koShareUIAtlas);
        }
    }

	// Use this for initialization
	void Start () 
    {
        CacheAtlas();
		InitButtons();
        InitInfo();
	}

    void InitButtons()
    {
        for (int i = 0; i < (int)Button_Type.Max_Button_Num; i ++ )
        {
            if(null != m_allButtons[i])
            {
                // Registering with index i lets one handler serve all six buttons.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += this.TriggerButtons;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < (int)Button_Type.Max_Button_Num; i++)
        {
            if (null != m_allButtons[i])
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= this.TriggerButtons;
            }
        }
    }

    void TriggerButtons(GameObject go, int iIndex)
    {
        Button_Type eType = (Button_Type)iIndex;
        switch (eType)
        {
            case Button_Type.BT_GongGuildZhiChi:
                {
                    TriggerGongZhiChi();
                }
                break;
            case Button_Type.BT_GongNoneZhiChi:
                {

                }
                break;
            case Button_Type.BT_ShouGuildZhiChi:
                {
                    TriggerShouZhiChi();
                }
                break;
            case Button_Type.BT_XuanZhan:
                {
                    TriggerXuanZhanButton();
                }
                break;
            case Button_Type.BT_Rule:
                {
                    
                }
                break;
            // Any index without its own case, BT_Close included, destroys the panel. If the guild
            // panel manager exists, its ZheZhao is then turned off.
            case Button_Type.BT_Close:
            default:
                {
                    CUtil.Destroy(gameObject);
                    if(null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
                    }
                }
                break;
        }
    }

    void InitInfo()
    {
        // The info is read again on every call, so a CallBack after a request shows fresh data. A
        // null snapshot returns early and leaves the panel as it was.
        m_xinYangCityInfo = CGameWorld.GetGuildDataManage().XinYangCityInfo;
        if (null == m_xinYangCityInfo)
        {
            return;
        }
        // This runs before the Set calls because SetLeftTime reads m_tuanzhanMapInfo.
        InitMapInfo();

        SetShouChengInfo();
        SetGongChengInfo();
        SetXuanZhanInfo();
        SetLeftTime();
    }

    void InitMapInfo()
    {
        int iMapId = 102;
        // The window stored here is what IsInTiaoZhanTime checks and what SetLeftTime displays.
        // TriggerGongZhiChi and TriggerShouZhiChi look up the same map id again.
        m_tuanzhanMapInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(iMapId);
    }

    /// <summary>
    /// This is a write-only setter that does nothing when the label is not assigned.
    /// </summary>
    string XinYangGuildOrNpc
    {
        set
        {
            if(null != m_xinYangGuildOrNpc)
            {
                m_xinYangGuildOrNpc.text = value;
            }
        }
    }

    string XinYangGuildFlag
    {
        set
        {
            if(null != m_xinYangGuildFlag)
            {
                m_xinYangGuildFlag.spriteName = value;
            }
        }
    }

    void SetShouChengInfo()
    {
        // All three labels must be assigned. If any is missing, nothing on the city side is
        // written, including the XinYangGuildOrNpc caption.
        for(int i = 0; i < (int)Info_Type.IT_MAX_NUM; i++)
        {
            if(null == m_xinYangLabs[i])
            {
                return;
            }
        }

        // A guild id of 0 selects the NPC texts and a fixed support count of 0. Every other id
        // uses the guild's name, ZhanLi and support count from the snapshot.
        if (m_xinYangCityInfo.m_iXinYangGuildId == 0)
        {
            m_xinYangLabs[(int)Info_Type.IT_Name].text = Language.Get("Text_OneNPCName");
            m_xinYangLabs[(int)Info_Type.IT_ZhanLi].text = Language.Get("Text_NPCFight");
            m_xinYangLabs[(int)Info_Type.IT_support].text = string.Format(Language.Get("GuildSupportNum"), 0);
            XinYangGuildOrNpc = Language.Get("GuildDuoChengFangNpc");
        }
        else
        {
            m_xinYangLabs[(int)Info_Type.IT_Name].text = m_xinYangCityInfo.m_iXinYangGuildName;
            m_xinYangLabs[(int)Info_Type.IT_ZhanLi].text = m_xinYangCityInfo.m_ixinYangGuildZhanLi.ToString();
            m_xinYangLabs[(int)Info_Type.IT_support].text = string.Format(Language.Get("GuildSupportNum"), m_xinYangCityInfo.m_iXinYangSupports);
            XinYangGuildOrNpc = Language.Get("GuildDuoChengFangGuild");
        }
    }

    string XinYangGongGuildFlag
    {
        set
        {
            if(null != m_xinYangGongGuildFlag)
            {
                m_xinYangGongGuildFlag.spriteName = value;
            }
        }
    }

    void SetGongChengInfo()
    {
        for (int i = 0; i < (int)Info_Type.IT_MAX_NUM; i++)
        {
            if (null == m_xinYangGongLabs[i])
            {
                return;
            }
        }
        // Both parts are required because exactly one of them is shown.
        if(null == m_xinYangGongGuildPart || null == m_xinYangGongNonePart)
        {
            return;
        }
        // A positive Gong guild id shows its card with name, ZhanLi, support count and flag
        // sprite. Zero or a negative id shows the empty part instead.
        if (m_xinYangCityInfo.m_iXinYangGongGuildId > 0)
        {
            m_xinYangGongGuildPart.SetActive(true);
            m_xinYangGongNonePart.SetActive(false);
			m_xinYangGongLabs[(int)Info_Type.IT_Name].text = m_xinYangCityInfo.m_iXinYangGongGuildName;
            m_xinYangGongLabs[(int)Info_Type.IT_ZhanLi].text = m_xinYangCityInfo.m_ixinYangGongGuildZhanLi.ToString();
            m_xinYangGongLabs[(int)Info_Type.IT_support].text = string.Format(Language.Get("GuildSupportNum"), m_xinYangCityInfo.m_iXinYangGongSupports);
            XinYangGongGuildFlag = GetGuildFlag(m_xinYangCityInfo.m_iXinYangGongGuildQiZhi);
        }
        else
        {
            m_xinYangGongGuildPart.SetActive(false);
            m_xinYangGongNonePart.SetActive(true);
        }
    }

    /// <summary>
    /// The flag index maps to sprite names in reverse order: 0 gives "5", 1 gives "4" and 2 gives
    /// "3". Both 3 and any other value give "2".
    /// </summary>
    string GetGuildFlag(int flag)
    {
        string ret = string.Empty;
        switch(flag)
        {
            case 0: ret = "5"; break;
            case 1: ret = "4"; break;
            case 2: ret = "3"; break;
            case 3:
            default: ret = "2"; break;
        }
        return ret;
    }

    /// <summary>
    /// Sets button visibility, sprite tint and colliders in three passes, where each later pass can
    /// override an earlier one for the same button.
    /// </summary>
    void SetXuanZhanInfo()
    {
        if(null == m_allButtons[(int)Button_Type.BT_XuanZhan])
        {
            return;
        }
        if(null == m_allButtons[(int)Button_Type.BT_GongGuildZhiChi] || 
            null == m_allButtonColliders[(int)Button_Type.BT_GongGuildZhiChi])
        {
            return;
        }
        // With a Gong guild, the XuanZhan button is hidden, both support sprites turn gray and
        // their colliders are enabled. Without one, XuanZhan is shown, both sprites turn white and
        // their colliders are disabled.
        if (IsHasXuanZhan())
        {
            m_allButtons[(int)Button_Type.BT_XuanZhan].SetActive(false);
            if(null != m_GongGuildZhiChi)
            {
                m_GongGuildZhiChi.color = Color.gray;
            }
            m_allButtonColliders[(int)Button_Type.BT_GongGuildZhiChi].enabled = true;
            if(null != m_ShouGuildZhiChi)
            {
                m_ShouGuildZhiChi.color = Color.gray;
            }
            m_allButtonColliders[(int)Button_Type.BT_ShouGuildZhiChi].enabled = true;
        }
        else
        {
            m_allButtons[(int)Button_Type.BT_XuanZhan].SetActive(true);
            if (null != m_GongGuildZhiChi)
            {
                m_GongGuildZhiChi.color = Color.white;
            }
            m_allButtonColliders[(int)Button_Type.BT_GongGuildZhiChi].enabled = false;
            if (null != m_ShouGuildZhiChi)
            {
                m_ShouGuildZhiChi.color = Color.white;
            }
            m_allButtonColliders[(int)Button_Type.BT_ShouGuildZhiChi].enabled = false;
        }

        // The label under the Gong support button. A main role in the Gong guild sees the Into
        // text, and the Shou side is whitened with its collider disabled, overriding the first
        // pass. If support already went to Gong, the Done text is wrapped in the NGUI color tag
        // [cccccc]...[-]; otherwise the Support prompt is shown.
        UILabel xuanZhanLabel = m_allButtons[(int)Button_Type.BT_GongGuildZhiChi].GetComponentInChildren<UILabel>();
        if(null != xuanZhanLabel)
        {
            if (m_xinYangCityInfo.m_iXinYangGongGuildId == CGameWorld.MainRole().m_iGuildId)
            {
                xuanZhanLabel.text = Language.Get("GuildDuoChengInto");

                if(null != m_ShouGuildZhiChi)
                {
                    m_ShouGuildZhiChi.color = Color.white;
                }
                m_allButtonColliders[(int)Button_Type.BT_ShouGuildZhiChi].enabled = false;
            }
            else if(m_xinYangCityInfo.m_eSupport == EGuildSupport.EGS_Gong)
            {
                xuanZhanLabel.text = string.Format("[cccccc]{0}[-]", Language.Get("GuildDuoChengSupportDone"));
            }
            else
            {
                xuanZhanLabel.text = Language.Get("GuildDuoChengSupport");
            }
        }

        // This mirrors the Gong side using the city guild id and EGS_Fang. A main role in the city
        // guild sees Into here, and the Gong button is whitened with its collider disabled.
        UILabel shouGuildZhiChi = m_allButtons[(int)Button_Type.BT_ShouGuildZhiChi].GetComponentInChildren<UILabel>();
        if (null != shouGuildZhiChi)
        {
            if (m_xinYangCityInfo.m_iXinYangGuildId == CGameWorld.MainRole().m_iGuildId)
            {
                shouGuildZhiChi.text = Language.Get("GuildDuoChengInto");
                if (null != m_GongGuildZhiChi)
                {
                    m_GongGuildZhiChi.color = Color.white;
                }
                m_allButtonColliders[(int)Button_Type.BT_GongGuildZhiChi].enabled = false;
            }
            else if (m_xinYangCityInfo.m_eSupport == EGuildSupport.EGS_Fang)
            {
                shouGuildZhiChi.text = string.Format("[cccccc]{0}[-]", Language.Get("GuildDuoChengSupportDone"));
            }
            else
            {
                shouGuildZhiChi.text = Language.Get("GuildDuoChengSupport");
            }
        }

        if (null == m_allButtons[(int)Button_Type.BT_GongNoneZhiChi])
        {
            return;
        }

        // Whenever this point is reached, the Gong-none button ends up white with its collider
        // disabled.
        if(null != m_GongNoneZhiChi)
        {
            m_GongNoneZhiChi.color = Color.white;
        }
        m_allButtonColliders[(int)Button_Type.BT_GongNoneZhiChi].enabled = false;
    }

    /// <summary>
    /// Returns true only when the snapshot is loaded and the Gong guild id is positive.
    /// </summary>
    bool IsHasXuanZhan()
    {
        if(null == m_xinYangCityInfo)
        {
            return false;
        }
        if(m_xinYangCityInfo.m_iXinYangGongGuildId <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// On success, the request goes to the guild data manager and CallBack is registered so
    /// InitInfo redraws the panel. On failure, the message from the first failed rule is shown.
    /// </summary>
    void TriggerXuanZhanButton()
    {
        string msg = string.Empty;
        if(IsCanXuanZhan(out msg))
        {
            CGameWorld.GetGuildDataManage().LookXinYangCityXuanZhan();
            CGameWorld.GetUIDataManager().CallBackUI(new IcUIDataManager.Callback(CallBack));
        }
        else
        {
            IcMessageQueue.PushMessage(msg);
        }
    }

    /// <summary>
    /// The checks run in order and the first failure sets msg: time window, guild membership,
    /// Head_Of_Team rank, m_iJZInfo[0] of at least 5, money of at least 500000, and not belonging
    /// to the city's own guild. For example, a head at 11:00 with 400000 money, having passed every
    /// earlier check, fails on money with EToClientMsg_3.
    /// </summary>
    bool IsCanXuanZhan(out string msg)
    {
        msg = string.Empty;
        if (!IsInXuanZhanTime())
        {
            msg = Language.Get("GuildDuoChengXuanZhanTimeUnReach");
            return false;
        }

        if(CGameWorld.MainRole().m_iGuildId <= 0)
        {
            msg = Language.Get("TextYouDontAddGuild");
            return false;
        }
        if ((int)EGuildFighting.Head_Of_Team != CGameWorld.MainRole().m_iGuildZhiWei)
        {
            msg = Language.Get("GuildDuoChengXuanZhanCondition");
            return false;
        }

        stMyGuildData myGuildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (null == myGuildData || myGuildData.m_iJZInfo[0] < 5)
        {
            msg = Language.Get("GuildDuoChengXuanZhanLvl");
            return false;
        }

        int moneyCost = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money);
        if(moneyCost < 500000)
        {
            msg = Language.Get("EToClientMsg_3");
            return false;
        }

        if(null != m_xinYangCityInfo && CGameWorld.MainRole().m_iGuildId == m_xinYangCityInfo.m_iXinYangGuildId)
        {
            msg = Language.Get("GuildDuoChengBeFangGuild");
            return false;
        }

        return true;
    }

    /// <summary>
    /// The server time is encoded as hour*100+minute, so 15:45 becomes 1545, which is inside
    /// 1000..1600. Both ends count: 16:00 (1600) passes and 16:01 (1601) fails.
    /// </summary>
    bool IsInXuanZhanTime()
    {
        System.DateTime dt = CGameWorld.GetApp().GetServerTime();
        int totalM = dt.Hour * 100 + dt.Minute;
        if (totalM < 1000 || totalM > 1600)
        {
            return false;
        }
        return true;
    }

    void CallBack(object[] args)
    {
        InitInfo();
    }

    /// <summary>
    /// Uses the same hour*100+minute encoding against the window loaded by InitMapInfo, so
    /// m_tuanzhanMapInfo must already be set.
    /// </summary>
    bool IsInTiaoZhanTime()
    {
        System.DateTime dt = CGameWorld.GetApp().GetServerTime();
        int totalM = dt.Hour * 100 + dt.Minute;
        if (totalM < m_tuanzhanMapInfo.iBeginTime || totalM > m_tuanzhanMapInfo.iEndTime)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A member of the Gong guild enters map 102 only when both this window and CUtil.IsInLimitTime
    /// agree. Otherwise that member sees a message built from the seconds value IsInLimitTime
    /// returns. Any other player sends a support request with argument 1 and registers CallBack to
    /// refresh the panel.
    /// </summary>
    void TriggerGongZhiChi()
    {
        if(null == m_xinYangCityInfo)
        {
            return;
        }
        // Without a Gong guild there is nothing to support or enter, so the click is ignored with
        // no message.
        if(m_xinYangCityInfo.m_iXinYangGongGuildId < 1)
        {
            return;
        }

        if (m_xinYangCityInfo.m_iXinYangGongGuildId == CGameWorld.MainRole().m_iGuildId)
        {
            if(! IsInTiaoZhanTime())
            {
                IcMessageQueue.PushMessage(Language.Get("GuildDuoChengTimeUnreach"));
                return;
            }

            int iMapId = 102;
            stTuanZhanInfo info = CGameWorld.GetSceneManager().FindTuanZhanInfo(iMapId);
            if (null != info)
            {
                int iSecond = 0;
                if (CUtil.IsInLimitTime(info.iBeginTime, info.iEndTime, out iSecond))
                {
                    CGameWorld.GetSceneManager().IntoTuanZhan(iMapId);
                }
                else
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("TextLeftTime"), CUtil.GetChineseTime(iSecond, false)));
                }
            }
        }
        else
        {
            CGameWorld.GetGuildDataManage().LookXinYangCitySupport(1);
            CGameWorld.GetUIDataManager().CallBackUI(new IcUIDataManager.Callback(CallBack));
        }
    }

    /// <summary>
    /// Mirrors TriggerGongZhiChi for the city guild, but sends argument 0 for the support request.
    /// Unlike the Gong side, a city guild id below 1 produces a message instead of being ignored
    /// silently.
    /// </summary>
    void TriggerShouZhiChi()
    {
        if (null == m_xinYangCityInfo)
        {
            return;
        }
        if (m_xinYangCityInfo.m_iXinYangGuildId < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildCanNotSupportSystemGuild"));
            return;
        }

        if (m_xinYangCityInfo.m_iXinYangGuildId == CGameWorld.MainRole().m_iGuildId)
        {
            if (!IsInTiaoZhanTime())
            {
                IcMessageQueue.PushMessage(Language.Get("GuildDuoChengTimeUnreach"));
                return;
            }

            int iMapId = 102;
            stTuanZhanInfo info = CGameWorld.GetSceneManager().FindTuanZhanInfo(iMapId);
            if (null != info)
            {
                int iSecond = 0;
                if (CUtil.IsInLimitTime(info.iBeginTime, info.iEndTime, out iSecond))
                {
                    CGameWorld.GetSceneManager().IntoTuanZhan(iMapId);
                }
                else
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("TextLeftTime"), CUtil.GetChineseTime(iSecond, false)));
                }
            }
        }
        else
        {
            CGameWorld.GetGuildDataManage().LookXinYangCitySupport(0);
            CGameWorld.GetUIDataManager().CallBackUI(new IcUIDataManager.Callback(CallBack));
        }
    }

    string LeftTime
    {
        set
        {
            if(null != m_leftTime)
            {
                m_leftTime.text = value;
            }
        }
    }

    /// <summary>
    /// With a Gong guild, the label shows the tuanzhan window from m_tuanzhanMapInfo and stays
    /// unchanged if that info is null. Otherwise it shows the fixed 1000 to 1600 window that
    /// IsInXuanZhanTime enforces. Each end is formatted by CUtil.GetFromOtherTimeum and wrapped in
    /// the [ffff00] color tag.
    /// </summary>
    void SetLeftTime()
    {
        if(null == m_xinYangCityInfo)
        {
            return;	
        }
        if (m_xinYangCityInfo.m_iXinYangGongGuildId > 0)
        {
            if (null != m_tuanzhanMapInfo)
            {
                string strBegin = CUtil.GetFromOtherTimeum(m_tuanzhanMapInfo.iBeginTime, false);
                string strEnd = CUtil.GetFromOtherTimeum(m_tuanzhanMapInfo.iEndTime, false);
                LeftTime = string.Format(Language.Get("GuildTiaoZhanTime"), string.Format("[ffff00]{0} ~ {1}[-]", strBegin, strEnd));
            }		
        }
        else
        {
            string strBegin = CUtil.GetFromOtherTimeum(1000, false);
            string strEnd = CUtil.GetFromOtherTimeum(1600, false);
            LeftTime = string.Format(Language.Get("GuildXuanZhanTime"), string.Format("[ffff00]{0} ~ {1}[-]", strBegin, strEnd));
        }
    }
}
