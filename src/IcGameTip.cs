/*
 * Shows or hides two invitation buttons on the main city screen, one for a pending multi-city
 * invite and one for a guild invite. Update polls shared UI data whenever the regulator created in
 * Start is ready, and both buttons are hidden when not on the main city map. A click opens a
 * confirm box; either answer informs the server and clears the stored invite, so the next poll
 * keeps the button hidden.
 */
using UnityEngine;

public class IcGameTip : MonoBehaviour
{
    #region Private Member

    /// <summary>
    /// Values double as indices into m_allButtons and as the index UIEventListener passes back to
    /// TriggerButton.
    /// </summary>
    private enum Button_Type
    {
        BT_DuoChengInvite = 0,		//多城邀请
        BT_GuildYaoQing,
        BT_Button_Max,
    }

    private const  int MAX_BUTTON_NUM       = (int)Button_Type.BT_Button_Max;
    private IcRegulator m_regulator         = null;

    [SerializeField]
    GameObject[] m_allButtons               = new GameObject[(int)Button_Type.BT_Button_Max];
    #endregion

    #region Property
    /// <summary>
    /// Write-only toggle that skips an unassigned button.
    /// </summary>
    bool DuoChengInviteEnable               //【多城邀请】
    {
        set {
            if (m_allButtons[(int)Button_Type.BT_DuoChengInvite] != null)
            {
                m_allButtons[(int)Button_Type.BT_DuoChengInvite].SetActive(value);
            }
        }
    }
    bool YaoQingAddEnable                   //【请人入会】
    {
        set
        {
            if (m_allButtons[(int)Button_Type.BT_GuildYaoQing] != null)
            {
                m_allButtons[(int)Button_Type.BT_GuildYaoQing].SetActive(value);
            }
        }
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// m_regulator stays null until Start, so polling only begins after Start.
    /// </summary>
    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            UpdateTip();
        }
    }

    #endregion

    #region Private Methods
    private void UpdateTip()
    {
        // Before the app is initialized nothing changes, so the buttons keep their last state.
        if (CGameWorld.GetApp().init)
        {
            CBaseMap aMap = CGameWorld.GetMap();
            if (aMap == null || !aMap.IsMainCityMap())
            {
                ClearEnable();
                return;
            }
            //1. 多城入会按钮
            if (!string.IsNullOrEmpty(CGameWorld.GetUIDataManager().InviteHuiZhangName))
            {
                DuoChengInviteEnable = true;
            }
            else
            {
                DuoChengInviteEnable = false;
            }

            // A positive guild id marks a pending guild invite.
            if (CGameWorld.GetUIDataManager().GuildYaoQingData.iGuildId > 0)
            {
                YaoQingAddEnable = true;
            }
            else
            {
                YaoQingAddEnable = false;
            }
        }
    }

    void ClearEnable()
    {
        DuoChengInviteEnable = false;
        YaoQingAddEnable = false;
    }

    void Start()
    {
        m_regulator = new IcRegulator(1f);
        InitButtons();
    }

    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
            }
        }
    }

    /// <summary>
    /// The multi-city prompt opens only while an inviter name is still set; the guild prompt opens
    /// with whatever data is stored.
    /// </summary>
    void TriggerButton(GameObject go, int iIndex)
    {
        Button_Type aBT = (Button_Type)iIndex;
        switch (aBT)
        {
            case Button_Type.BT_DuoChengInvite:		//-------------------------------------------------------多城提示入会
                string huiZhangName = CGameWorld.GetUIDataManager().InviteHuiZhangName;
                if (!string.IsNullOrEmpty(huiZhangName))
                {
                    IcMessageBox.ShowMessage(string.Format(Language.Get("Text_YouBeiInVite"), huiZhangName), Language.Get("OK"), Language.Get("Cancel"), DuoChengInviteOk, DuoChengInviteCancle);
                }
                break;
            case Button_Type.BT_GuildYaoQing:
                stGuildYaoQingData aData = CGameWorld.GetUIDataManager().GuildYaoQingData;
                string str = string.Format(Language.Get("GuildYaoQingAddGuild"), aData.strHuiZhangName, aData.strGuildName);
                IcMessageBox.ShowMessage(str, Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(YaoQingAgreeGuild), new IcMessageBox.Callback(YaoQingRefuseGuild));
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Both answers pass the choice to the guild data manager, then clear the inviter name so
	/// UpdateTip keeps the button hidden.
	/// </summary>
	void DuoChengInviteOk(object[] args)
	{
		CGameWorld.GetGuildDataManage().LookXinYangCityInviteAnswer(true);
        CGameWorld.GetUIDataManager().InviteHuiZhangName = null;
		DuoChengInviteEnable = false;
	}

	void DuoChengInviteCancle( object[] args )
	{
		CGameWorld.GetGuildDataManage().LookXinYangCityInviteAnswer(false);
        CGameWorld.GetUIDataManager().InviteHuiZhangName = null;
		DuoChengInviteEnable = false;
	}
    #endregion

    /// <summary>
    /// Accepting sends the guild command with the allow event and the guild id, then starts the
    /// multi-city wait. The stored invite is reset to Default even when there is no login
    /// connection.
    /// </summary>
    void YaoQingAgreeGuild(object[] args)
    {
        stGuildYaoQingData aData = CGameWorld.GetUIDataManager().GuildYaoQingData;
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pWrite = pNet.BeginWrite();
            pWrite.WriteShort(CmdDefine.c2l_guild_command);
            pWrite.WriteByte(CmdDefine.GUILD_EVENT_YAOQING_ALLOW);
            pWrite.WriteInt(aData.iGuildId);
            pNet.Send(pWrite);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng);
        }

        CGameWorld.GetUIDataManager().GuildYaoQingData = stGuildYaoQingData.Default;
        YaoQingAddEnable = false;
    }

    void YaoQingRefuseGuild(object[] args)
    {
        stGuildYaoQingData aData = CGameWorld.GetUIDataManager().GuildYaoQingData;
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pWrite = pNet.BeginWrite();
            pWrite.WriteShort(CmdDefine.c2l_guild_command);
            pWrite.WriteByte(CmdDefine.GUILD_EVENT_YAOQING_REFUSE);
            // Refusing sends the inviter id instead of the guild id.
            pWrite.WriteInt(aData.iHuiZhangId);
            pNet.Send(pWrite);
        }

        CGameWorld.GetUIDataManager().GuildYaoQingData = stGuildYaoQingData.Default;
        YaoQingAddEnable = false;
    }
}
