/*
 * Shows one row of a guild list and sends a request to declare war on that row's guild. GetInfo
 * stores the guild record and the zero-based index, then ShowData fills the labels, the rank flag
 * texture, the guild icon and the button state. Start hooks FightBtnClick to the button. A click
 * runs a chain of checks and, if all of them pass, sends one guild command packet. OnPress asks
 * the guild panel for more rows based on the scroll position. OnDestroy unloads textures depending
 * on their load flags and removes the click handler.
 */
using System;
using UnityEngine;

/// <summary>
/// 剑皇争霸 宣战列表每一项
/// </summary>
public class CGuildFightItem : MonoBehaviour
{
    [SerializeField] private UITexture m_PaimingIcon;
    [SerializeField] private UITexture m_GuildIcon;
    [SerializeField] private UILabel m_iPaimingLab;
    [SerializeField] private UILabel m_iGuildNameLab;
    [SerializeField] private UILabel m_iGuildLvlLab;
    [SerializeField] private UILabel m_iGuildNumLab;
    [SerializeField] private UILabel m_iGuildRateLab;
    [SerializeField] private UILabel m_iBtntLab;
    [SerializeField] private UILabel m_iGuildVitality;
    [SerializeField] private GameObject m_iFightBtn;

    /// <summary>
    /// This is set only by GetInfo and is read by ShowData and FightBtnClick.
    /// </summary>
    private stGuildData          m_pdate;
    /// <summary>
    /// This is the row's zero-based position. It is shown plus one and also picks the flag texture.
    /// </summary>
    private int                  m_index = -1;
    /// <summary>
    /// These hold the results of GetTmpPic. OnDestroy calls Resources.UnloadAsset on a texture only
    /// when its flag is false.
    /// </summary>
    private bool                 m_bloadingBgUpdate = false;
    private bool                 m_bloadingGuild = false;
    private string               m_StrLiang = "icon_006";
    private string               m_StrHui = "button_hui";

    /// <summary>
    /// OnPress reads both of these, so they must be assigned.
    /// </summary>
    public UIPanel panel;
    public UIScrollView view;

    void Start()
    {
        // OnDestroy removes this subscription again.
        UIEventListener.Get(m_iFightBtn).onClick += this.FightBtnClick;
    }

    /// <summary>
    /// 别人公会宣战，点击事件
    /// </summary>
    /// <param name="go"></param>
    private void FightBtnClick(GameObject go)
    {
        if ( go == null )
        {
            return;
        }
        // The checks run in order and stop at the first failure: the row is your own guild, a
        // protection time is still running, your position lacks the declare-war power,
        // CompareMyGuild fails, or the hour is too late. Each failure shows a message.
        int iMainGuildId = CGameWorld.MainRole().m_iGuildId;
        int iGuildId = m_pdate.m_iDataId;
        if (iMainGuildId == iGuildId)
        {
            IcMessageQueue.PushMessage(Language.Get("CannotDeclareWarOnYourGuild"));
            return;
        }
        // While m_iMianZhanTime is later than the server time, only the Protectime message is
        // shown.
        if ( CGameWorld.GetGuildDataManage().GetMyGuildData().m_iMianZhanTime > CGameWorld.GetApp().serverTime )
        {
            CGameWorld.GetGuildDataManage().ShowMsg((int)IcGuildDataManage.GuildWarMsg.Protectime);
            return;
        }
        if(!CGameWorld.GetGuildDataManage().BcanUsePower(CGameWorld.MainRole().m_iGuildZhiWei, EGuildPower.Guild_Xuanzhan))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildDuoChengXuanZhanCondition"));
            return;
        }
        if(!CompareMyGuild())
        {
            return;
        }
        DateTime time = CGameWorld.GetApp().GetServerTime();
        int iHour = time.Hour;
        // Hour runs from 0 to 23, so a request at 18:59 passes and one from 19:00 onward is
        // refused.
        if ( iHour > 18 )
        {
            IcMessageQueue.PushMessage(Language.Get("GuildDuoChengXuanZhanTimeUnReach"));
            return;
        }
        // The packet holds a short command, a byte event and the target guild's int ID. Nothing is
        // sent if the connection or the packet is null.
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2l_guild_command);
                packet.WriteByte(CmdDefine.GUILD_EVENT_XUANZHAN);
                packet.WriteInt(m_pdate.m_iDataId);
                net.Send(packet);
            }
        }
    }

    /// <summary>
    /// 自己公会是否宣战过
    /// </summary>
    /// <returns></returns>
    bool CompareMyGuild()
    {
        // Returns false without a message if the manager or your guild's data is missing.
        IcGuildDataManage pdata = CGameWorld.GetGuildDataManage();
        if (pdata == null)
        {
            return false;
        }
        stMyGuildData myguilddate = CGameWorld.GetGuildDataManage().GetMyGuildData();
        if (myguilddate == null)
        {
            return false;
        }
        // Your guild needs a level of at least 3 in the GUILD_JZ_YISHITING slot and attribute 3 of
        // at least 300000. Each failure shows its own message through ShowMsg.
        int iLvl = myguilddate.m_iJZInfo[IcGuildDataManage.GUILD_JZ_YISHITING];
        if (iLvl < 3)
        {
            pdata.ShowMsg((int)IcGuildDataManage.GuildWarMsg.UnReach);
            return false;
        }
        int iPower = myguilddate.GetAttr(3);
        if (iPower < 300000)
        {
            pdata.ShowMsg((int)IcGuildDataManage.GuildWarMsg.PowerLess);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 信息更新
    /// </summary>
    /// <param name="pdate"></param>
    public void GetInfo(stGuildData pdate, int index)
    {
        if (pdate == null)
        {
            return;
        }
        if (index < 0)
        {
            return;
        }
        this.m_pdate = pdate;
        this.m_index = index;

        this.ShowData();
    }

    /// <summary>
    /// 显示信息
    /// </summary>
    private void ShowData()
    {
        // m_iPhyle starts at 1, so subtracting 1 lets it be compared with EColor_Red.
        int iPhyle = this.m_pdate.m_iPhyle - 1; //转成从0开始
        string strTempPhyle;
        if ( iPhyle == (int)EColor.EColor_Red )
        {
            strTempPhyle = Language.Get("TextImperialCourt");
        }
        else
        {
            strTempPhyle = Language.Get("TextKingdom");
        } 
        // Each caption gets a fixed colour through GetColStr. The rate and vitality values are
        // wrapped in [00FF00]…[-] colour tags.
        this.m_iGuildNameLab.text = string.Format("{0}：{1}({2})", GetColStr(Language.Get("GuildName")), m_pdate.m_iStrName, strTempPhyle);
        this.m_iGuildLvlLab.text = string.Format("{0}：{1}", GetColStr(Language.Get("TextGuildLvl")), m_pdate.m_iLvl);
        this.m_iGuildNumLab.text = string.Format("{0}：{1}/{2}", GetColStr(Language.Get("GuildPeopleNum")), m_pdate.m_iNum, m_pdate.m_iMaxNum);
        this.m_iGuildRateLab.text = string.Format("{0}：[00FF00]{1}%[-]", GetColStr(Language.Get("WinRate")), m_pdate.m_iVctoryRate);
        this.m_iGuildVitality.text = string.Format("{0}：[00FF00]{1}[-]", GetColStr(Language.Get("Vitality")), m_pdate.m_iHuoYue);

        this.m_iPaimingLab.text = (m_index + 1).ToString();
        this.ShowQizhi(m_index);
        this.ShowIcon();
        this.ShowBtnLab();
    }

    /// <summary>
    /// 显示按钮lab
    /// </summary>
    void ShowBtnLab()
    {
        // If the button has no Collider, nothing is updated. A state outside the four cases leaves
        // the label, collider and sprite unchanged.
        eXuanZhanState state = (eXuanZhanState)m_pdate.m_iState;
		Collider pCollider = m_iFightBtn.GetComponent<Collider> ();
		if ( pCollider == null )
		{
			return;
		}
        switch ( state )
        {
            case eXuanZhanState.eXuanZhanState_Can:
                m_iBtntLab.text = Language.Get("TextBtnXuanZhan");
                pCollider.enabled = true;
                this.ShowBtnBg(true);   //按钮高亮
                break;
            case eXuanZhanState.eXuanZhanState_Been:
                m_iBtntLab.text = Language.Get("BeDeclaredWarOn");
                pCollider.enabled = false;
                this.ShowBtnBg(false);  //按钮灰色
                break;
            case eXuanZhanState.eXuanZhanState_Cannot:
                m_iBtntLab.text = Language.Get("NoWarIng");
                pCollider.enabled = false;
                this.ShowBtnBg(false);
                break;
            case eXuanZhanState.eXuanZhanState_Fighting:
                m_iBtntLab.text = Language.Get("FightIng");
                pCollider.enabled = false;
                this.ShowBtnBg(false);
                break;
        }
        
    }
    void ShowBtnBg(bool isLiang)
    {
        UISprite pSprite = m_iFightBtn.GetComponent<UISprite>();
        if ( pSprite == null )
        {
            return;
        }
        if (isLiang)
        {
            pSprite.spriteName = m_StrLiang;
        }
        else
        {
            pSprite.spriteName = m_StrHui;
        }
    }

    /// <summary>
    /// 显示旗帜 图标
    /// </summary>
    /// <param name="index"></param>
    private void ShowQizhi(int index)
    {
        // Indices 0 to 2 map to qizhi01 to qizhi03, and any later index uses qizhi04. For example,
        // index 1 gives "uipic/Ranking/qizhi02".
        if (index < 3)
        {
            string imagePath = string.Format("uipic/Ranking/qizhi0{0}", index + 1);
            m_bloadingBgUpdate = MyTxtResources.GetTmpPic(imagePath, m_PaimingIcon);
        }
        else
        {           
            m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Ranking/qizhi04", m_PaimingIcon);
        }
    }

    /// <summary>
    /// 显示icon
    /// </summary>
    private void ShowIcon()
    {
        string iconName = GetGuildFlag(m_pdate.m_iFlag);
        iconName = string.Format("uipic/Guild/{0}", iconName);
        m_bloadingGuild = MyTxtResources.GetTmpPic(iconName, m_GuildIcon);
    }

    /// <summary>
    /// 获得icon纹理
    /// </summary>
    /// <param name="flag"></param>
    /// <returns></returns>
    private string GetGuildFlag(int flag)
    {
        string temp = string.Empty;
        // Flag 0 maps to "5", 1 to "4" and 2 to "3", and any other value, including negatives,
        // maps to "2". For example, flag 1 gives the texture path "uipic/Guild/4".
        switch (flag)
        {
            case 0:
                temp = "5";
                break;
            case 1:
                temp = "4";
                break;
            case 2:
                temp = "3";
                break;
            default:
                temp = "2";
                break;
        }
        return temp;
    }
    
    /// <summary>
    /// 用颜色显示公会属性
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private string GetColStr(string str)
    {
        return IcColorDB.GetColorFormatStr(new Color(0.80784315f, 0.6901961f, 0.5372549f), str);
    }

    void OnDestroy()
    {
        // Nothing is unloaded or cleared unless both textures are set. After any unloading, both
        // the texture references and the fields are cleared.
        if (m_PaimingIcon != null && m_GuildIcon != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_PaimingIcon.mainTexture);
            }
            if (!m_bloadingGuild)
            {
                Resources.UnloadAsset(m_GuildIcon.mainTexture);
            }
            m_PaimingIcon.mainTexture = null;
            m_PaimingIcon = null;
            m_GuildIcon.mainTexture = null;
            m_GuildIcon = null;
        }
        UIEventListener.Get(m_iFightBtn).onClick -= this.FightBtnClick;
    }

    /// <summary>
    /// 滚动
    /// </summary>
    /// <param name="pressed"></param>
    void OnPress(bool pressed)
    {
        // The pressed value is not checked, so a press and a release can each request more rows
        // when the constrain offset's y is negative.
        Vector3 constraint = panel.CalculateConstrainOffset(view.bounds.min, view.bounds.max);
        if ( constraint.y < 0 )
        {
            IcMyGuildPanelManage guildManage = IcCommonUIManager.Instance.MyGuildPanelManage;
            if (guildManage != null)
            {
                guildManage.GetMoreGuildFight();
            }
        }
    }
}
