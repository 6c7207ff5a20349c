using UnityEngine;

/// <summary>
/// One row in the guild member list, filled either as a member (SetInfofotmember) or as a join
/// applicant (SetInfoforApply); the same instance can be reused for either mode.
/// </summary>
public class IcGuildChengYuanItemUI : MonoBehaviour
{
    [SerializeField]
    UISprite m_roleIcon;
    [SerializeField]
    UILabel m_roleName, m_offLineTime, m_AllGongxian, m_roleZhanli, m_roleLvl;
    [SerializeField]
    UISprite m_roleFlag;
    [SerializeField]
    UILabel m_roleZhiWei;  
    bool m_Bpress;
    [SerializeField]
    GameObject m_mobaiBtn, m_getMobaiObj, m_getMobaiBtn;
    [SerializeField]
    UILabel m_mobaiMoney;
    [SerializeField]
    GameObject m_iconSpr;
    IcGuildChengYuanUI m_chengYuanUI;
    public stGuildMemberData m_data;
    public stGuildRequestData m_Requestdata;    
    public int m_ilvl;
    public int m_iZhanli;
    
    [SerializeField]
    GameObject btnLook;
    [SerializeField]
    GameObject btnAgree;
    [SerializeField]
    GameObject btnRefuse;
    public UIPanel panel;
    public UIScrollView view;
    string m_StrName = string.Empty;

    public IcGuildChengYuanItemUI()
    {
    }

    void Awake()
    {
        UIEventListener.Get(m_mobaiBtn).onClick = ClickMoBai;
        UIEventListener.Get(m_getMobaiBtn).onClick = ClickGetMoBai;
        // The whole row is the click target for member actions; applicant rows keep m_data from an
        // earlier member fill unless it was set to null.
        UIEventListener.Get(gameObject).onClick = ClickLook;
        UIEventListener.Get(btnAgree).onClick = Clickagree;
        UIEventListener.Get(btnRefuse).onClick = ClickRefuse;
    }

    private string RoleIcon
    {
        set
        {
            if (m_roleIcon != null)
            {
                m_roleIcon.spriteName = value;
            }
        }
    }

    private string RoleName
    {
        set
        {
            if (m_roleName != null)
            {
                m_roleName.text = value;
            }
        }
    }

    private string OffLineTime
    {
        set
        {
            if (m_offLineTime != null)
            {
                m_offLineTime.text = value;
            }
        }
    }

    private string AllGongxian
    {
        set
        {
            if (m_AllGongxian != null)
            {
                m_AllGongxian.text = value;
            }
        }
    }
    private bool BALLGongxianLab
    {
        set
        {
            if (m_AllGongxian != null)
            {
                m_AllGongxian.enabled = value;
            }
        }
    }
    private string roleZhanli
    {
        set
        {
            if (m_roleZhanli != null)
            {
                m_roleZhanli.text = value;
            }
        }
    }

    private string RoleLvl
    {
        set
        {
            if (m_roleLvl != null)
            {
                m_roleLvl.text = value;
            }
        }
    }

    private string RoleFlag
    {
        set
        {
            if (m_roleFlag != null)
            {
                m_roleFlag.spriteName = value;
            }
        }
    }

    private string RoleZhiWei
    {
        set
        {
            if (m_roleZhiWei != null)
            {
                m_roleZhiWei.text = value;
            }
        }
    }

    public void SetInfofotmember(IcGuildChengYuanUI pChengYuanUI, stGuildMemberData pData)
    {
        m_mobaiBtn.SetActive(false);
        m_getMobaiObj.SetActive(false);
        m_chengYuanUI = pChengYuanUI;
        m_data = pData;

        // A null entry leaves the labels showing whatever the previous fill wrote, but m_data is
        // still cleared so clicks on the row do nothing.
        if (pData == null)
        {
            return;
        }
        m_Bpress = false;
        RoleIcon = pData.m_iType.ToString();
        RoleName = pData.m_iName;
        m_StrName = pData.m_iName;
        roleZhanli = string.Format("{0} {1}", Language.Get("ZhanLi2"), pData.m_iZhanLi.ToString());
        m_iZhanli = pData.m_iZhanLi;
        m_ilvl = pData.m_iLevel;
        // A line value of 1 means online; any other value shows the offline time from m_iSub.
        if (pData.m_iLine == 1)
        {
            OffLineTime = Language.Get("TextOnLine");
        }
        else
        {
            OffLineTime = GetOffTime(pData.m_iSub);
        }
        RoleLvl = pData.m_iLevel.ToString();
        BALLGongxianLab = true;
        AllGongxian = string.Format(Language.Get("TextHistoryContribution"), pData.m_iallGongXian); ;
        RoleFlag = GetZhiWeiFlag(pData.m_iZhiWei);
        RoleZhiWei = GetZhiWeiText(pData.m_iZhiWei);
        ShowWhichBtn(false);
    }

    /// <summary>
    /// Updates only the rank flag and title, for when a member's rank changes without a full
    /// refill.
    /// </summary>
    public void ChangeZhiwei(int iZhiweiId)
    {
        RoleFlag = GetZhiWeiFlag(iZhiweiId);
        RoleZhiWei = GetZhiWeiText(iZhiweiId);
    }

    public void SetInfoforApply(IcGuildChengYuanUI pChengYuanUI, stGuildRequestData pData)
    {
        m_mobaiBtn.SetActive(false);
        m_getMobaiObj.SetActive(false);
        m_chengYuanUI = pChengYuanUI;
        m_Requestdata = pData;

        if (pData == null)
        {
            return;
        }
        // Applicant rows turn on the scroll-to-load check in OnPress; member rows turn it off.
        m_Bpress = true;
        RoleIcon = pData.m_iType.ToString();
        RoleName = pData.m_iName;
        m_StrName = pData.m_iName;
        roleZhanli = string.Format("{0} {1}", Language.Get("ZhanLi2"), pData.m_iZhanLi.ToString());
        m_iZhanli = pData.m_iZhanLi;
        // For applicants the online or offline text goes into the contribution label instead, and
        // the offline-time label is cleared.
        OffLineTime = string.Empty;
        if (pData.m_iLine == 1)
        {
            AllGongxian = Language.Get("TextOnLine");
        }
        else
        {
            AllGongxian = GetOffTime(pData.m_iSub);
        }
        RoleLvl = pData.m_iLevel.ToString();
        m_ilvl = pData.m_iLevel;
        RoleZhiWei = string.Empty;
        ShowWhichBtn(true);
    }

    /// <summary>
    /// The look button is always hidden; agree and refuse appear only for applicants.
    /// </summary>
    private void ShowWhichBtn(bool isagree)
    {
        btnLook.SetActive(false);
        btnAgree.SetActive(isagree);
        btnRefuse.SetActive(isagree);
    }

    /// <summary>
    /// Turns seconds offline into a coarse label. Under an hour it shows minutes, never fewer than
    /// 1 (e.g. 30s gives 1 minute, 150s gives 2). Under a day it shows whole hours (7199s gives 1
    /// hour), under a week whole days (200000s gives 2 days), otherwise a fixed "over a week" text.
    /// </summary>
    string GetOffTime(int iOffTime)
    {
        string strff = string.Empty;
        const int OneHourTime = 3600;
        const int OneDayTime = OneHourTime * 24;
        const int OneWeekTime = OneDayTime * 7;
        if (iOffTime < OneHourTime)
        {
            int iMinute = iOffTime / 60;
            iMinute = iMinute <= 0 ? 1 : iMinute;
            strff = string.Format("{0}{1}{2}", Language.Get("TextOffLine"), iMinute, Language.Get("MINUTE"));
        }
        else
        if (iOffTime < OneDayTime)
        {
            int iHour = iOffTime / OneHourTime;
            strff = string.Format("{0}{1}{2}", Language.Get("TextOffLine"), iHour, Language.Get("HOUR"));
        }
        else
        if (iOffTime < OneWeekTime)
        {
            int iDay = iOffTime / OneDayTime;
            strff = string.Format("{0}{1}{2}", Language.Get("TextOffLine"), iDay, Language.Get("DAY"));
        }
        else
        {
            strff = string.Format(Language.Get("TextOffLineMoreOneWeek"));
        }
        return strff;
    }

    /// <summary>
    /// Returns the flag sprite for leader, vice president and manager and moves the flag for each;
    /// the leader flag sits 5 units higher. Any other rank gets an empty sprite name and the flag's
    /// position is left as it was.
    /// </summary>
    string GetZhiWeiFlag(int iZhiWei)
    {
        // Without a flag sprite no position can be set, so no sprite name is returned either.
        if (m_roleFlag == null)
        {
            return string.Empty;
        }
        string strff = string.Empty;
        switch (iZhiWei)
        {
            case (int)EGuildFighting.Herald:
                m_roleFlag.cachedTransform.localPosition = new Vector3(0, 0, -1);
                strff = "qizhi02";
                break;
            case (int)EGuildFighting.LiangGong:
                m_roleFlag.cachedTransform.localPosition = new Vector3(0, 0, -1);
                strff = "qizhi03";
                break;
            case (int)EGuildFighting.Head_Of_Team:
                m_roleFlag.cachedTransform.localPosition = new Vector3(0, 5, -1);
                strff = "qizhi04";
                break;
            default:
                break;
        }
        return strff;
    }

    /// <summary>
    /// Rank titles come from the guild data manager; an unknown rank id shows an empty title.
    /// </summary>
    string GetZhiWeiText(int iZhiWei)
    {
        string strff = string.Empty;
        IcGuildDataManage.CGuildPowerdate pCGuildPowerdate = CGameWorld.GetGuildDataManage().GetCGuildPowerData(iZhiWei);
        if (pCGuildPowerdate == null)
        {
            return strff;
        }
        strff = pCGuildPowerdate.m_Powername;
        return strff;
    }

    /// <summary>
    /// Opens member actions for this row, except for the player's own row, which shows a message
    /// instead.
    /// </summary>
    void ClickLook(GameObject go)
    {
        if (m_data == null)
        {
            return;
        }
        else if (m_data.m_iDataId == CGameWorld.MainRole().m_iDataId)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildMemberCanNotOperToOwn"));
            return;
        }
        if (m_chengYuanUI != null)
        {
            m_chengYuanUI.OperateChengYuan(m_data);
        }
    }

    void Clickagree(GameObject go)
    {
        if (go == null)
        {
            return;
        }           
        // Sends the request for whatever applicant this row was last filled with, which may be
        // null if the fill was given null.
        CGameWorld.GetGuildDataManage().RequestAllowAddGuild(m_Requestdata);
    }

    void ClickRefuse(GameObject go)
    {
        if (go == null)
        {
            return;
        }       
        CGameWorld.GetGuildDataManage().RequestRefuseAddGuild(m_Requestdata);
    }

    void ClickMoBai(GameObject go)
    {
    }

    /// <summary>
    /// Only the player's own row may collect; m_data is read without a null check.
    /// </summary>
    void ClickGetMoBai(GameObject go)
    {
        if (m_data.m_iDataId != CGameWorld.MainRole().m_iDataId)
        {
            return;
        }
        SendGetGuildMoBai();
    }

    /// <summary>
    /// Asks the server for the named player's details. Identity here is compared by name, not by
    /// data id as in ClickLook. The level and power are stored on IcRoleEquipModel before sending
    /// so the reply can be shown with them.
    /// </summary>
    void IconClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        IcCommonUIManager.Instance.BOpenMain = false;
        if (CGameWorld.MainRole().GetName() == m_StrName)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildMemberCanNotOperToOwn"));
            return;
        }
        IcRoleEquipModel.m_ilvl = m_ilvl;
        IcRoleEquipModel.m_iZhanli = m_iZhanli;
        IcRoleEquipModel.bSetInDb = false;
        if (!string.IsNullOrEmpty(m_StrName))
        {
            CNet pNet = CGameWorld.GetApp().LoginNet;
            if (pNet != null)
            {
                CG_CmdPacket pPacket = pNet.BeginWrite();
                if (pPacket != null)
                {
                    pPacket.WriteShort(CmdDefine.c2l_even);
                    pPacket.WriteByte(CmdDefine.CSL_EVENT_PAIHANG_EQUIPBOX);
                    pPacket.WriteString(m_StrName);
                    pNet.Send(pPacket);
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer, null);
                }
            }
        }
    }

    void SendGetGuildMoBai()
    {
    }

    /// <summary>
    /// Only applicant rows react to presses: when the scroll view's content has been dragged so the
    /// panel would have to move it up (constraint.y below zero), the row asks the guild panel for
    /// more applicants. This fires on both press and release.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (!m_Bpress)
        {
            return;
        }
        Vector3 constraint = panel.CalculateConstrainOffset(view.bounds.min, view.bounds.max);

        if (constraint.y < 0f)
        {
            if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
            {
                IcCommonUIManager.Instance.MyGuildPanelManage.GetMoreReq();
            }
        }
    }
}
