/*
 * Decodes server packets into game state and UI updates. Each public static handler takes a
 * command id and a CG_CmdPacket; most return false on a null packet, then read a signed-byte
 * sub-command and switch on it. Fields are read strictly in sequence, so each case must consume
 * exactly what the server wrote, in order, and an early return leaves the rest unread. All state
 * lives behind the CGameWorld accessors and IcCommonUIManager.Instance, and many handlers first
 * close a pending wait of some EWaitType. Login spans several handlers: net_r2c_login_chat and
 * net_r2c_login_ret both consult the shared m_bReconnect flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Every public handler here is static and has the same shape, (short command id, CG_CmdPacket)
/// returning bool. The returned bool is false for a null packet and for a few lookup or read
/// failures. Unknown sub-commands still return true, usually after a log line or nothing at all.
/// </summary>
class CNetReceiver
{
    static IcMessageBox.Callback rl = null;

    List<int>[] aaa = new List<int>[4];

    #region 接受消息
    public CNetReceiver() { }

    /// <summary>
    /// Handles replies from the login server. Success codes save preferences, mark the login
    /// channel as logged in, read extra fields and choose the next game status. Msg_Login_OkTellGs
    /// hands the session to the scene server. Registration results show a message. Every other code
    /// counts as a failure: it closes the login connection and shows a localized reason.
    /// </summary>
    public static bool net_r2c_login_chat(short cmdID, CG_CmdPacket pPacket)
    {
        // These three WaitClose calls run before the null check, so even a null packet dismisses
        // the connect, login and use-item wait indicators.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeConnect);
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);

        if (pPacket == null)
            return false;
        // This is the sub-command byte. Each case below reads its further fields in exactly the
        // order they were written, so adding or dropping a read shifts every later field in the
        // same case.
        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            #region login_ok
            case (sbyte)EToClientMsg.Msg_Login_App:
            case (sbyte)EToClientMsg.Msg_Login_Just_Account:
                if (IcCommonUIManager.Instance.LoginPanelManage != null)
                {
                    IcCommonUIManager.Instance.LoginPanelManage.SavePlayerPref();
                }
                CGameWorld.GetApp().LoginNet.OnLogin();
                if (EToClientMsg.Msg_Login_Just_Account != (EToClientMsg)cmd)
                {
                    int iPwdNum = pPacket.ReadInt();
                    CGameWorld.GetApp().MapNet.NewPwd = iPwdNum;
                    CGameWorld.GetApp().GMPower = pPacket.ReadSByte();
                }
                // On a fresh login the role list in the packet decides the next status: no role
                // goes to the create-role screen, and at least one role goes to role selection. On
                // a reconnect the role list is not read at all. Instead, the index cached in
                // m_cachedSelectedRoleIndex from the earlier session is selected again at once.
                if (!CGameWorld.GetApp().m_bReconnect)
                {
                    bool blHasRole = CGameWorld.GetGameHandler().ReadAllRoleInfo(pPacket);

                    if (!blHasRole)
                    {
                        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusCreateRole;
                    }
                    else
                    {
                        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusSelectRole;
                    }
                }
                else
                {
                    CGameWorld.GetGameHandler().SelectRole(CGameWorld.GetApp().m_cachedSelectedRoleIndex);
                }
                break;

            case (sbyte)EToClientMsg.Msg_Login_OkTellGs:
                // The address string still has to be read so the cursor moves past it. It is then
                // replaced by CGameWorld.GetApp().ServerIp, so the scene connection uses that
                // stored address whatever the packet holds. Next come the port short and an int
                // that is stored as MapNet.DataId before ConnectSceneServer is called.
                string ip = pPacket.ReadString();
                ip = CGameWorld.GetApp().ServerIp;
                short port = pPacket.ReadShort();
                int iPwd = pPacket.ReadInt();
                CGameWorld.GetApp().MapNet.DataId = iPwd;
                CGameWorld.GetApp().ConnectSceneServer(ip, port);
                break;
            #endregion
            // The account manager is notified only when it exists. No further fields are read for
            // this code.
            case (sbyte)EToClientMsg.Msg_Register_okTellBindState:
                if (IcCommonUIManager.Instance.AccountManager != null)
                {
                    IcCommonUIManager.Instance.AccountManager.BangdingGuest();
                }
                break;
            case (sbyte)EToClientMsg.Msg_Register_userAlreadyExist:
                IcMessageQueue.PushMessage("注册失败，账号已存在");
                break;

            // Any sub-command not matched above is treated as a login failure. The login
            // connection is closed with OnClose(false) before the inner switch picks a localized
            // explanation, so the closing happens even for codes the inner switch does not know.
            default:
                CGameWorld.GetApp().LoginNet.OnClose(false);
                switch ((EToClientMsg)cmd)
                {
                    case EToClientMsg.Msg_Login_UserIsNull:
                        IcMessageQueue.PushMessage(Language.Get("error_login_name"));
                        break;
                    case EToClientMsg.Msg_Login_UserIsPlayeing:
                        IcMessageQueue.PushMessage(Language.Get("error_login_create_user"));
                        break;
                    case EToClientMsg.Msg_Login_AccountAlreadyExist:
                        IcMessageQueue.PushMessage(Language.Get("error_login_user"));
                        break;
                    case EToClientMsg.Msg_pwderr:
                        IcMessageQueue.PushMessage(Language.Get("error_login_pwd"));
                        break;
                    case EToClientMsg.Msg_Login_UserIsFrost:
                        IcMessageQueue.PushMessage(Language.Get("error_user_have"));
                        break;
                    // A version mismatch shows its message and then calls NewBundle on the app,
                    // the only failure code here that triggers further work.
                    case EToClientMsg.Msg_GameVerErr:
                        IcMessageQueue.PushMessage(Language.Get("error_game_ver"));
                        CGameWorld.GetApp().NewBundle();
                        break;
                    // A busy server offers a retry dialog wired to ClickLoginAgain, but only while
                    // the current status is Loading. In any other status this code is silently
                    // dropped.
                    case EToClientMsg.Msg_Login_ServerBusy:
                        if (CGameWorld.GetApp().CurrentGameStatus == EGameStatusType.EGameStatusLoading)
                        {
                            IcMessageBox.ShowMessage(Language.Get("error_login_again"), ClickLoginAgain);
                        }
                        break;
                    case EToClientMsg.Msg_EntryPassWordIncorrect:
                        IcMessageQueue.PushMessage(Language.Get("error_click_quick"));
                        break;
                    // This code carries its own text from the server, which is shown in a message
                    // box as-is instead of through a Language key.
                    case EToClientMsg.Msg_GetFCMRealNameInfo:
                        {
                            string strText = pPacket.ReadString();
                            IcMessageBox.ShowMessage(strText);
                        }
                        break;
                    // Failure codes without their own case fall back to one generic localized
                    // text.
                    default:
                        IcMessageQueue.PushMessage(Language.Get("Tips_AccountCantUse"));
                        break;
                }
                break;
        }
        return true;
    }
    /// <summary>
    /// Serves as the message-box callback for the busy-server retry. It ignores its arguments and
    /// asks the login channel to attempt the login again.
    /// </summary>
    static void ClickLoginAgain(params object[] args)
    {
        CGameWorld.GetApp().LoginNet.LoginAgain();
    }

    /// <summary>
    /// Handles role management replies from the login server: deleting a role, creating a role,
    /// creation limits, and a cancel-delete refresh. Unlike net_r2c_login_chat, the null check
    /// comes before WaitClose, so a null packet leaves the login wait indicator open.
    /// </summary>
    public static bool net_l2c_login_server(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);

        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // DeletePlayerRole consumes the rest of the packet. The selection panel is refreshed
            // only when the deletion succeeded and the panel is open.
            case CmdDefine.LOGIN_DELETE_OK:             // -------------- 删除角色成功
                if (CGameWorld.GetGameHandler().DeletePlayerRole(pPacket))
                {
                    IcRoleSelected roleSelect = IcCommonUIManager.Instance.RoleSelectedManage;
                    if (roleSelect != null)
                    {
                        roleSelect.Refresh();
                    }
                }
                break;
            // On a creation reply the create wait closes first. If AddPlayerRole accepts the
            // packet, the slot recorded by the UI in m_uiPos is selected. Values outside 0..2 fall
            // back to 0, so -1 or 3 both select slot 0.
            case CmdDefine.LOGIN_CREATE_OK:             // -------------- 创建角色回复
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreate);
                if (CGameWorld.GetGameHandler().AddPlayerRole(pPacket))
                {
                    int index = IcCommonUIManager.Instance.m_uiPos;
                    if (index < 0 || index >= 3)
                        index = 0;
                    CGameWorld.GetGameHandler().SelectRole(index);
                    // CreateRoleOk is a one-shot flag. net_r2c_update_item clears it on the first
                    // successful EIUT_Trip container update and calls SetFirstPotish at that
                    // point.
                    CGameWorld.GetApp().CreateRoleOk = true;
                }
                break;

            // These seven limit codes share one path, which always closes the create wait.
            case  ((sbyte)EToClientMsg.Msg_LimitID_Month_Card_Full):
            case  ((sbyte)EToClientMsg.Msg_LimitID_Day_Card_Full):
            case  ((sbyte)EToClientMsg.Msg_LimitID_Day_Create_Limit):
            case  ((sbyte)EToClientMsg.Msg_LimitID_Cur_Aip_Exceed):
            case  ((sbyte)EToClientMsg.Msg_LimitID_Cur_Mac_Exceed):
            case  ((sbyte)EToClientMsg.Msg_ChengJinServerHasNotStart):
            case  ((sbyte)EToClientMsg.Msg_ChengJinServerHasEnd):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreate);
                if (cmd != ((sbyte)EToClientMsg.Msg_ChengJinServerHasNotStart))
                { 
                    // The text key is built from the numeric code: a code whose value is N looks
                    // up "LoginInError_N". Msg_ChengJinServerHasNotStart is the only one of the
                    // seven that shows nothing.
                    IcMessageQueue.PushMessage(Language.Get("LoginInError_" + cmd));
                }
                break;

            // This code closes the connect wait rather than the create wait. It reads one reason
            // byte and passes it to the selection panel's cancel-delete refresh when that panel is
            // open.
            case  ((sbyte)EToClientMsg.Msg_FCM_Left_Time_Zero):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeConnect);
                int iReason = pPacket.ReadSByte();
                IcRoleSelected select = IcCommonUIManager.Instance.RoleSelectedManage;
                if (select != null)
                {
                    select.RefreshCancleDelete(iReason);
                }
                break;

            // Unknown codes are only logged, and the handler still reports success.
            default:
                IcLog.LogError("Unhandled l2c_login_server cmd = " + cmd);
                break;
        }

        return true;
    }

    /// <summary>
    /// Handles the scene server's answer to entering the game, together with notices that arrive
    /// around that time: servant replacement, account bans and offline rewards. Msg_Login_OK is the
    /// branch that actually moves the client into the map, and it behaves differently on a
    /// reconnect.
    /// </summary>
    public static bool net_r2c_login_ret(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);

        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // Any message box left open is closed before the main role's initial data is read,
            // because that read also yields the map id that drives the rest of this block.
            case (sbyte)EToClientMsg.Msg_Login_OK:
                IcMessageBox.CloseMessageBox();

                {
                    int MapId=0;
                    // A failed read only shows a diagnostic box. Processing continues with
                    // whatever MapId the call produced.
                    bool blRet = CGameWorld.MainRole().ReadMainRoleInitInfo(pPacket, out MapId);
                    if (!blRet)
                    {
                        IcMessageBox.ShowMessage("LOGIN_IN_OK, ReadInitInfo failed");
                    }
                    if (MapId != CGameWorld.MainRole().m_iMapId)
                        CGameWorld.GetApp().m_bReconnect = false;
                    CGameWorld.MainRole().m_iMapId = MapId;

                    {
                        // The equipment box's set-bonus state is cleared on every successful
                        // entry, reconnects included.
                        CIsEquipmentBox pEquip = CGameWorld.MainRole().GetEquipBox();
                        if (pEquip != null)
                        {
                            pEquip.ClearTaoZhuang();
                        }
                    }
                    // A reconnect into the same map only re-logs the map channel and does not
                    // reload the scene. A fresh entry sets the next status before calling OnLogin,
                    // changes map, and submits the "enterServer" SDK event.
                    if (CGameWorld.GetApp().m_bReconnect)
                    {
                        CGameWorld.GetApp().MapNet.OnLogin();
                    }
                    else
                    {
                        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusPlay;
                        CGameWorld.GetApp().MapNet.OnLogin();
                        CGameWorld.GetSceneManager().ChangeToMap(MapId, false, false);

                        CGameWorld.GetSDKManager().SubmitDate("enterServer");
                    }
                    // DuanXianReLogin runs on both paths, after either branch has finished.
                    CGameWorld.GetSDKManager().DuanXianReLogin();
                }
                break;
            // Marks servant replacement as pending. When a map is already loaded and a reconnect
            // is in progress, the flag is reset right away, the map and UI are cleared for
            // reconnecting, and the main role is moved into the same map object.
            case (sbyte)EToClientMsg.Msg_ReplaceOldServant:
                {
                    CGameWorld.GetGameHandler().m_bReplaceServant = true;
                    CBaseMap pMap = CGameWorld.GetMap();
                    // Both conditions must hold. Without a loaded map, or outside a reconnect,
                    // m_bReplaceServant stays true.
                    if (pMap != null && CGameWorld.GetApp().m_bReconnect)
                    {
                        CGameWorld.GetGameHandler().m_bReplaceServant = false;

                        pMap.ClearMapForReconnect();
                        IcCommonUIManager.Instance.ClearUIForReconnect();

                        CGameWorld.MainRole().TransferToNewMap(pMap);
                    }
                    //将玩家buff和3个战将清空
                    CGameWorld.MainRole().ClearBuf();
                    CGameWorld.MainRole().ClearAllServant();

                    // Buffs and servants are cleared either way. Setting m_bReconnect afterwards
                    // makes the next Msg_Login_OK take the lighter reconnect path, unless that
                    // packet names a different map.
                    CGameWorld.GetApp().m_bReconnect = true;
                }
                break;
            // Only marks servant replacement. No fields are read.
            case (sbyte)EToClientMsg.Msg_ServantReturnMap:
                CGameWorld.GetGameHandler().m_bReplaceServant = true;
                break;
            case  (sbyte)EToClientMsg.Msg_Create_Role_Not_Open_Online:       /*角色创建已截止，建议登陆其他角色或等待开测注册*/
                IcMessageQueue.PushMessage(Language.Get("Text_ZhangHaoIsNotPermit"));
                break;
            // A banned account also closes the login connection before the notice is queued.
            case (sbyte)EToClientMsg.Msg_Player_Forbit:                 /*账号被封*/
                CGameWorld.GetApp().LoginNet.OnClose(false);
                IcMessageQueue.PushMessage(Language.Get("Tips_Login_1"));
                break;
            // The int read here fills the placeholder of the localized ban-duration text.
            case (sbyte)EToClientMsg.Msg_Player_Forbit_Tips:
                int hourstime = pPacket.ReadInt();
                IcMessageQueue.PushMessage(string.Format(Language.Get("Tips_Login_2"), hourstime));
                break;
            // This is an offline-time notice. A type byte and a seconds int always come first.
            // Type 0 has no further field, while any other type adds an exp int, which is read
            // before the threshold test so the cursor stays right even when nothing is shown. Both
            // forms open the window only when more than 3600 seconds have passed.
            case ((sbyte)EToClientMsg.Msg_Player_EXIT_NO_SIGN_OUT_TIIME):
                sbyte _type = pPacket.ReadSByte();
                int _sec = pPacket.ReadInt();
                if (_type == 0)
                {
                    if (_sec > 3600)
                    {
                        // This value is the second format argument of the double-time text.
                        // Example: _sec 7200 passes the threshold and gives 7200 / 600 = 12, with
                        // integer division dropping any remainder.
                        int minute = _sec / 600;
                        CGameWorld.GetUIManager().AddWindow("OutLineExpPlane", 0.0f, false);
                        // The localized templates store line breaks as a backslash followed by n,
                        // so these are replaced with real newlines before formatting. The
                        // formatted duration then becomes the first argument of the outer template
                        // assigned to IcOutLineExpPlane.m_StrInfo.
                        string formatTime = string.Format(Language.Get("TipsNotLoginTime").Replace("\\n", "\n"), CUtil.GetFromOtherTimeumUseChineseShowColor(_sec, false));
                        IcOutLineExpPlane.m_StrInfo = string.Format(Language.Get("TipsLoginGetDoubleTime").Replace("\\n", "\n"), formatTime, minute);
                    }
                }
                else
                {
                    int exp = pPacket.ReadInt();
                    if (_sec > 3600)
                    {
                        CGameWorld.GetUIManager().AddWindow("OutLineExpPlane", 0.0f, false);
                        string formatTime = string.Format(Language.Get("TipsNotLoginTime").Replace("\\n", "\n"), CUtil.GetFromOtherTimeumUseChineseShowColor(_sec, false));
                        IcOutLineExpPlane.m_StrInfo = string.Format(Language.Get("TipsLoginGetEXP").Replace("\\n", "\n"), formatTime, exp);
                    }
                }


                break;

            // Unknown sub-commands are shown to the player as a message that includes the raw
            // code, rather than only being logged.
            default:
                IcMessageQueue.PushMessage(string.Format("Unhandled r2c_login_ret cmd = {0}", cmd));
                break;
        }
        return true;
    }

    public static bool net_r2c_chat(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        IcChatInfoData newMsg = null;
        int cmd = pPacket.ReadSByte();
        // NPC speech carries only the NPC's id and a line index. The text itself is looked up
        // locally from the NPC's type id.
        if (cmd == (sbyte)EToClientMsg.Msg_Npc_Say)
        {
            int npcdid = pPacket.ReadInt();
            short say_ordernum = pPacket.ReadShort();
            IcRole npc = CGameWorld.GetRoleManager().GetRole(npcdid);
            if (npc != null)
            {
                string strsay = CGameWorld.GetNpcSay(npc.GetTypeId(), say_ordernum);
                npc.UpdateHudDialog(0, strsay);
                // The speech is filed in the chat log as system history by overwriting cmd before
                // GetNewData is called.
                cmd = (int)EToClientMsg.Msg_Chat_System_History;

                IcChatUIData chatUIData = CGameWorld.GetUIManager().GetChatUIData();
                LogData currentData = CGameWorld.GetUIManager().GetChatUIData().GetNewData(npcdid, npc.GetName(), string.Empty, strsay, cmd, 0, newMsg);
                chatUIData.IsFinishSend = true;
                chatUIData.CurrentLogData = currentData;
                chatUIData.AddTeamDataList(currentData);
            }
            // The method returns here even when the NPC is unknown, which leaves nothing of this
            // layout unread.
            return true;
        }
        else if (cmd == ((sbyte)EToClientMsg.Msg_Horn))
        {
            // A horn result closes the use-item wait opened when the horn item was used, then
            // reads the sender's name and the text.
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
            string strOtherGuy = pPacket.ReadString();
            string strLabaText = pPacket.ReadString();
            // When the sender is the local player, the horn panel is closed and the tagged text is
            // also sent through ordinary chat channel 0, but only if CheckChat accepts it.
            if (strOtherGuy == CGameWorld.MainRole().GetName())
            {
                if (IcCommonUIManager.Instance.BackPackPanelManage != null)
                {
                    IcCommonUIManager.Instance.BackPackPanelManage.ShowLabaPlane(false);
                }

                strLabaText = string.Format("[ffc000]{0}",strLabaText);
                bool blChat = CGameWorld.GetGameHandler().CheckChat(0, strLabaText, null);
                if (blChat)
                {
                    CGameWorld.GetGameHandler().SendChat(0, strLabaText, null);
                }
            }
            // The square-bracketed hex prefixes are colour tags for the billboard text. The
            // message is shown as "sender: text" at player priority.
            strOtherGuy = string.Format("[00ffff]{0}",strOtherGuy);
            strLabaText = string.Format("[ffc000]{0}",strLabaText);
            string strText = string.Format("{0}: {1}", strOtherGuy, strLabaText);
            IcBillboard.PushMessage(strText, IcBillboard.Priority.Player);
            return true;
        }
        // For the PK-room talk code, the PK data manager first reads its own fields. Control then
        // falls through to the ordinary chat fields below, so that reader must consume exactly its
        // own part.
        if (cmd == (int)EToClientMsg.Msg_Fuhao_Bipk)
        {
            if (CGameWorld.GetFuMoPKDataManager() != null)
                CGameWorld.GetFuMoPKDataManager().ReadOtherPlayerTalkInRoom(pPacket);
        }

        // The ordinary layout is a channel sbyte, an account string, a uid int and a message
        // string. The log entry keeps cmd as its type and channel as its channel. The speaking
        // role, looked up by data id, also gets a head bubble when present.
        int channel = pPacket.ReadSByte();
        string account = pPacket.ReadString();
        int uid = pPacket.ReadInt();
        string lpMsg = pPacket.ReadString();
        IcChatUIData chatUIDataTmp = CGameWorld.GetUIManager().GetChatUIData();
        LogData currentDataTmp = CGameWorld.GetUIManager().GetChatUIData().GetNewData(  uid, account, string.Empty, lpMsg, cmd, channel, newMsg  );
        chatUIDataTmp.IsFinishSend = true;
        chatUIDataTmp.CurrentLogData = currentDataTmp;
        chatUIDataTmp.AddTeamDataList(currentDataTmp);

        IcRole pRole = CGameWorld.GetRoleManager().GetRoleByDataId(uid);
        if (pRole != null)
            pRole.UpdateHudDialog(uid, lpMsg);

        return true;
    }

    /// <summary>
    /// Applies attribute changes. The leading byte selects both the target and the layout.
    /// Main-role blocks cover team, save-all, save and temporary save. Other blocks target any
    /// role, by data id or by plain id, or a servant of the main role. Some blocks also trigger
    /// effects, exp popups or messages.
    /// </summary>
    public static bool net_r2c_update_attr(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int type = pPacket.ReadSByte();
        switch (type)
        {
            // A fixed block of six fields with mixed widths, in order int, short, int, sbyte,
            // short, int: 17 bytes in all. Reordering these reads would put every value into the
            // wrong attribute.
            case (sbyte)EActorAttribute.eAttributeTeam:
                {
                    IcPlayer player = CGameWorld.MainRole();
                    player.SetAttr((int)ERoleAttr.ERA_CAMP, pPacket.ReadInt());
                    player.SetAttr((int)ERoleAttr.ERA_MAP, pPacket.ReadShort()); // unsigned short
                    player.SetAttr((int)ERoleAttr.ERA_Experience, pPacket.ReadInt());
                    player.SetAttr((int)ERoleAttr.ERA_LEVEL, pPacket.ReadSByte()); // unsigned char
                    player.SetAttr((int)ERoleAttr.ERA_DATA, pPacket.ReadShort()); // unsigned short
                    player.SetAttr((int)ERoleAttr.ERA_SHOW_GM_LEVEL, pPacket.ReadInt());
                }
                break;
            // The count is not sent. Exactly EPSA_MAX ints follow, stored at indices 0 to
            // EPSA_MAX-1, so both sides must agree on that constant.
            case (sbyte)EActorAttribute.eAttributeSaveAll:
                {
                    IcPlayer player = CGameWorld.MainRole();
                    int attr = 0;
                    for (int i = 0; i < (int)EPlayerSaveAttr.EPSA_MAX; ++i)
                    {
                        attr = pPacket.ReadInt();
                        player.SetSaveAttr(i, attr);
                    }
                }
                break;
            // Both single-value forms carry an index byte and an int value for the main role. Save
            // goes through SetAttr and TmpSave through SetTmpAttr.
            case (sbyte)EActorAttribute.eAttributeSave:
                {
                    IcPlayer player = CGameWorld.MainRole();
                    int index = pPacket.ReadSByte();
                    player.SetAttr(index, pPacket.ReadInt());
                }
                break;
            case (sbyte)EActorAttribute.eAttributeTmpSave:
                {
                    IcPlayer player = CGameWorld.MainRole();
                    int index = pPacket.ReadSByte();
                    player.SetTmpAttr(index, pPacket.ReadInt());
                }
                break;
            case (sbyte)EActorAttribute.eAttributeUpdate:
                {
                    int id = pPacket.ReadInt();
                    IcRole pRole = CGameWorld.GetRoleManager().GetRoleByDataId(id);
                    if (pRole != null)
                    {
                        int attr = pPacket.ReadSByte();
                        int val = pPacket.ReadInt();
                        pRole.SetAttr(attr, val);

                        // CountAttr is called only after a star attribute change, not after other
                        // single-attribute updates.
                        if (attr == (int)ERoleAttr.ERA_STAR)
                            pRole.CountAttr();
                    }
                }
                break;
            case (sbyte)EActorAttribute.eAttributeTmpUpdate:
                {
                    int id = pPacket.ReadInt();
                    IcRole pRole = CGameWorld.GetRoleManager().GetRoleByDataId(id);
                    if (pRole != null)
                    {
                        int index = pPacket.ReadSByte();
                        pRole.SetTmpAttr(index, pPacket.ReadInt());
                    }
                }
                break;
            case (sbyte)EActorAttribute.eAttributeSingUpdate:
                {
                    int id = pPacket.ReadInt();
                    IcRole pRole = CGameWorld.GetRoleManager().GetRole(id);
                    if (pRole != null)
                    {
                        int index = pPacket.ReadSByte();
                        pRole.SetAttr(index, pPacket.ReadInt());
                    }
                }
                break;
            case (sbyte)EActorAttribute.eAttributeTmpSingUpdate:
                {
                    int id = pPacket.ReadInt();
                    IcRole pRole = CGameWorld.GetRoleManager().GetRole(id);
                    if (pRole != null)
                    {
                        int index = pPacket.ReadSByte();
                        pRole.SetTmpAttr(index, pPacket.ReadInt());
                    }
                }
                break;
            // A strengthening result closes the make-item wait. Its result byte is handed to the
            // skill UI's effect player when that UI exists.
            case (sbyte)EActorAttribute.eAttributeStrength:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMakeItem);
                int strength_res = pPacket.ReadSByte();
                if (null != IcSkillUI.Instance)
                    IcSkillUI.Instance.PlanPlayTX(strength_res);

                break;
            // Carries a servant data id, an attribute byte and a value, all read before the
            // servant lookup. A star change recounts attributes and announces the value divided by
            // 100 as a float: attrVal 250 gives 2.5.
            case (sbyte)EActorAttribute.eAttributeSingTmpUpdate:
                int servantId = pPacket.ReadInt();
                int attrId = pPacket.ReadSByte();
                int attrVal = pPacket.ReadInt();
                IcRole pServant = CGameWorld.MainRole().GetServantByDataId(servantId);
                if (pServant != null)
                {
                    pServant.SetAttr(attrId, attrVal);
                    if (attrId == (int)ERoleAttr.ERA_STAR)
                    {
                        pServant.CountAttr();
                        const int werewo = 100;
                        float value = attrVal / (float)werewo;

                        string sz = string.Format(Language.Get("Tips_ServantStarUP"), pServant.GetName(), value);
                        IcMessageBox.ShowMessage(sz);
                    }
                }
                break;
            // The second int is the servant's new experience total, stored directly, and the third
            // is the gain shown in the popup. Example: total 1200 and gain 200 store 1200 and show
            // +200.
            case (sbyte)EActorAttribute.eAttributeSingExp:
                int servantId1 = pPacket.ReadInt();
                int attrVal1 = pPacket.ReadInt();
                int exp = pPacket.ReadInt();
                IcRole pServant1 = CGameWorld.MainRole().GetServantByDataId(servantId1);
                if (pServant1!=null)
                {
                    pServant1.SetAttr((int)ERoleAttr.ERA_Experience, attrVal1);
                    IcCommonUIManager.Instance.ShowExpAdd(exp, pServant1.GetName());
                }
                break;
            // Reads an id, an amount and a reason byte. RoleDeadAddExp always runs for the main
            // role. Killed additionally sets the running-exp effect, GetExp adds to it, and any
            // other reason adds no effect.
            case (sbyte)EActorAttribute.eAttributeAddExpOnDead:
                int dropExpId = pPacket.ReadInt();
                int dropExpnum = pPacket.ReadInt();
                sbyte dropReson = pPacket.ReadSByte();

                IcRole pLocalPlayer = CGameWorld.MainRole();
                if (pLocalPlayer != null)
                {
                    IcCommonUIManager.Instance.RoleDeadAddExp(pLocalPlayer, dropExpId, dropExpnum);

                    if (dropReson == (int)ERes_Type.ER_KILLED)
                    {
                        IcEffectRunManage.GetEffectRunManage().SetEffectRunExp(dropExpnum);
                    }
                    else if (dropReson == (int)ERes_Type.ER_GetExp)
                    {
                        IcEffectRunManage.GetEffectRunManage().AddNumExpNew(dropExpnum);
                    }
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Updates items in place. A container byte and a sub byte lead. Many cases then name an owner
    /// with a role id: a negative id means the main role's backpack, 0 means the main role's equip
    /// box, and a positive id means a servant found by data id. A missing item in SetData and QH
    /// makes the handler return false.
    /// </summary>
    public static bool net_r2c_update_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int container = pPacket.ReadSByte();
        int sub = pPacket.ReadSByte();
        switch (sub)
        {
            // In this case sub already equals EIUT_Trip, so the container byte alone decides.
            // Container 0 reads servant equipment info into the main role's equip box, and any
            // other container goes through that container's generic ReadUpdate.
            case (sbyte)(EItemUpDateType.EIUT_Trip):
                if (sub == (int)EItemUpDateType.EIUT_Trip && container == 0)
                {
                    CIsEquipmentBox pEquip = CGameWorld.MainRole().GetEquipBox();
                    if (pEquip != null)
                        pEquip.ReadServantEquipInfo(pPacket, true);
                }
                else
                {
                    CIsContainer pBox = CGameWorld.MainRole().GetItemContainer((EItemContainer)container);
                    if (pBox != null)
                    {
                        // A failed container read aborts the handler with false. After a
                        // successful read, the CreateRoleOk flag set during role creation is
                        // consumed once to call SetFirstPotish.
                        if (!pBox.ReadUpdate(sub, pPacket, container))
                            return false;

                        if (CGameWorld.GetApp().CreateRoleOk)
                        {
                            CGameWorld.GetApp().CreateRoleOk = false;
                            CGameWorld.GetGameHandler().SetFirstPotish();
                        }
                    }
                }
                break;
            // A positive id refreshes a servant's item. It is detached, its data is cleared and
            // re-read from the packet, and it is attached again, so the attach step sees the new
            // data. A zero or negative id goes through the container's generic update, passing 1
            // where the Trip case passes the container number.
            case (sbyte)(EItemUpDateType.EIUT_Pet):
                  int roleTypeId = pPacket.ReadInt();
                if (roleTypeId > 0)
                {
                    IcRole role = CGameWorld.MainRole().GetServantByDataId(roleTypeId);
                    if (role != null)
                    {
                        int petID = pPacket.ReadInt();
                        CIsObject pItem = role.GetEquipBox().FindPetItemById(petID);
                        if (pItem != null)
                        {
                            role.PetDetachItem(pItem);
                            pItem.QueryData().Clear();
                            pItem.ReadDataInfo(pPacket);
                            role.PetAttachItem(pItem);
                        }
                    }
                }
                else
                {
                    CIsContainer pBox = CGameWorld.MainRole().GetItemContainer((EItemContainer)container);
                    if (pBox != null && !pBox.ReadUpdate(sub, pPacket, 1))
                        return false;
                }
                break;
            // Carries an item id, a role id and a count short, which is stored as EAT_Num. When
            // the item cannot be found, the handler returns false. After the update the city
            // prompt is refreshed with bNotShowQianghua reset first.
            case (sbyte)(EItemUpDateType.EIUT_SetData):
                int itemId = pPacket.ReadInt();
                int servantId = pPacket.ReadInt();
                short val = pPacket.ReadShort();
                CIsObject pItemObj = null;
                IcRole temprole = null;
                // This is the owner rule shared by several cases below. Example: -1 searches the
                // backpack, 0 searches the main role's equip box, and 37 searches the equip box of
                // servant 37.
                if (servantId < 0)
                {
                    pItemObj = CGameWorld.MainRole().GetBackPack().QueryItemId(itemId);
                }
                else
                {
                    if (servantId == 0)
                        temprole = CGameWorld.MainRole();
                    else
                        temprole = CGameWorld.MainRole().GetServantByDataId(servantId);
                    if (temprole != null)
                        pItemObj = temprole.GetEquipBox().FindPetItemById(itemId);
                }
                if (pItemObj == null)
                {
                    return false;
                }
                if (pItemObj.QueryData() != null)
                {
                    pItemObj.QueryData().SetAttr((int)EAttrType.EAT_Num, val);
                    if (IcCommonUIManager.Instance.CityHandUIManage != null)
                    {
                        IcCityHandleUI.bNotShowQianghua = false;
                        IcCommonUIManager.Instance.CityHandUIManage.ShowSwitchPromt();
                    }
                }
                break;
          
            // A full data refresh for one item. Backpack items leave roleTemp null, so they are
            // cleared and re-read without detach or attach. When no item is found, its data stays
            // unread and UpdateCurXiShouItem receives null.
            case (sbyte)(EItemUpDateType.EIUT_NewData):
                {
                    IcRole roleTemp = null;

                    CIsObject tempItem = null;
                    int rtypeId = pPacket.ReadInt();
                    int itemIdTemp = pPacket.ReadInt();

                    if (rtypeId < 0)
                    {
                        tempItem = CGameWorld.MainRole().GetBackPack().QueryItemId(itemIdTemp);
                    }
                    else
                    {
                        if (rtypeId == 0)
                            roleTemp = CGameWorld.MainRole();
                        else
                            roleTemp = CGameWorld.MainRole().GetServantByDataId(rtypeId);
                        if(roleTemp!=null)
                        tempItem = roleTemp.GetEquipBox().FindPetItemById(itemIdTemp);
                    }
                    if (tempItem != null)
                    {
                        if (roleTemp != null)
                        roleTemp.PetDetachItem(tempItem);
                        tempItem.QueryData().Clear();
                        tempItem.ReadDataInfo(pPacket);
                        if (roleTemp != null)
                        roleTemp.PetAttachItem(tempItem);
                    }

                    if (IcCommonUIManager.Instance.CastPanelManage != null)
                         IcCommonUIManager.Instance.CastPanelManage.UpdateCurXiShouItem(tempItem);
                }
                break;

            // Strengthening results. The check variant shares this path. Both read an item id, an
            // owner id and a result byte, and the make-item wait closes before anything else.
            case (sbyte)(EItemUpDateType.EIUT_QH):
            case (sbyte)(EItemUpDateType.EIUT_QH_Check):

                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMakeItem);

                int itemPosTmp = pPacket.ReadInt();
                int roleTypeIdTmp = pPacket.ReadInt();
                sbyte result = pPacket.ReadSByte();


                CIsObject pItemQhObj = null;
                IcRole temproleQh = null;
                if (roleTypeIdTmp < 0)
                {
                    pItemQhObj = CGameWorld.MainRole().GetBackPack().QueryItemId(itemPosTmp);
                }
                else
                {
                    if (roleTypeIdTmp == 0)
                        temproleQh = CGameWorld.MainRole();
                    else
                        temproleQh = CGameWorld.MainRole().GetServantByDataId(roleTypeIdTmp);
                    if (temproleQh != null)
                        pItemQhObj = temproleQh.GetEquipBox().FindPetItemById(itemPosTmp);
                }

                if (pItemQhObj == null)
                {
                    return false;
                }
                // A result of 1 or more counts as success. Failures show one text for EQS_Err and
                // otherwise a text that depends on whether the item is a weapon. Only EQS_Err
                // applies QianghuaItem with the failing result, and only when the strengthen panel
                // exists. Each open panel is then told the result.
                if (result < 1)
                {
                    if (result == (sbyte)EQHState.EQS_Err)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_StrengFail"));
                    }
                    else
                    {
                        string szTips = string.Empty;
                        if (pItemQhObj.m_pItem.m_eType == EIsType.EIS_Weapon)
                        {
                            szTips = Language.Get("TextStrengthItemFailAddZhuFu");
                        }
                        else
                        {
                            szTips= Language.Get("TextStrengthItemFail");
                        }
                        IcMessageQueue.PushMessage(szTips);
                    }
                    if (IcCommonUIManager.Instance.CastPanelManage != null)
                    {
                        IcCommonUIManager.Instance.CastPanelManage.RefreshQiangHuaResult(0);
                    }
                    if (IcCommonUIManager.Instance.ItemStrengthenManage != null)
                    {
                        if (result == (sbyte)(EQHState.EQS_Err))
                        {
                            pItemQhObj.QianghuaItem(sub, temproleQh, result);
                        }
                        IcCommonUIManager.Instance.ItemStrengthenManage.RefreshQiangHuaResult(result, pItemQhObj);
                    }

                    if (IcCommonUIManager.Instance.m_riderInfoManager != null)
                    {
                        IcCommonUIManager.Instance.m_riderInfoManager.CloseWait();
                        IcCommonUIManager.Instance.m_riderInfoManager.RefreshQiangHuaResult(0);
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("StrenthSuccsee"));
                    // On success QianghuaItem receives the sub code, the owning role (null for
                    // backpack items) and 0. The city prompt and up to three panels then refresh.
                    pItemQhObj.QianghuaItem(sub, temproleQh, 0);

                    if (IcCommonUIManager.Instance.CityHandUIManage != null)
                    {
                        IcCommonUIManager.Instance.CityHandUIManage.ShowSwitchPromt();
                    }
                    if (IcCommonUIManager.Instance.CastPanelManage != null)
                    {
                        IcCommonUIManager.Instance.CastPanelManage.UpdateCurStrengthItem(pItemQhObj);
                        IcCommonUIManager.Instance.CastPanelManage.RefreshQiangHuaResult(1);
                    }
                    if (IcCommonUIManager.Instance.ItemStrengthenManage != null)
                    {
                        IcCommonUIManager.Instance.ItemStrengthenManage.RefreshQiangHuaResult(1, pItemQhObj);
                    }


                    if (IcCommonUIManager.Instance.m_riderInfoManager != null)
                    {
                        IcCommonUIManager.Instance.m_riderInfoManager.CloseWait();
                        IcCommonUIManager.Instance.m_riderInfoManager.UpdateRiderFeedInfo(pItemQhObj);
                        IcCommonUIManager.Instance.m_riderInfoManager.RefreshQiangHuaResult(1);
                        IcCommonUIManager.Instance.m_riderInfoManager.ShowRideOpenAttrEffect();
                    }

                }
                break;


            // An engraving result. The wait closes first. Only Msg_Sys_OK carries owner, item id
            // and new count; other results just show the code's text.
            case (sbyte)(EItemUpDateType.EIUT_GemEngrave):  
                 CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEngrave);
                 EToClientMsg result_mk = (EToClientMsg)pPacket.ReadSByte();
                if(result_mk==EToClientMsg.Msg_Sys_OK)
                {
                    int mkRole = pPacket.ReadInt();
                    int mkObjId = pPacket.ReadInt();
                    int mingKeNum = pPacket.ReadShort();
                    CIsObject pItemObj_mingKe = null;
                    IcRole temprole_mingKe = null;

                    if (mkRole < 0)
                    {
                        pItemObj_mingKe = CGameWorld.MainRole().GetBackPack().QueryItemId(mkObjId);
                    }
                    else
                    {
                        if (mkRole == 0)
                            temprole_mingKe = CGameWorld.MainRole();
                        else
                            temprole_mingKe = CGameWorld.MainRole().GetServantByDataId(mkRole);
                        if (temprole_mingKe != null)
                            pItemObj_mingKe = temprole_mingKe.GetEquipBox().FindPetItemById(mkObjId);
                    }

                    if (pItemObj_mingKe != null)
                    {
                        // The packet gives the new total, which is turned into a delta: a stored
                        // count of 3 and a packet value of 5 call AddMingKe(2). The detach and
                        // attach go through FightRole's equip box whichever owner the item was
                        // found under.
                        CGameWorld.FightRole().GetEquipBox().PetDetachItem(pItemObj_mingKe);
                        int addnum = mingKeNum - pItemObj_mingKe.QueryData().m_iMingKeNum;
                        pItemObj_mingKe.AddMingKe((short)addnum);//增加镶嵌值
                        CGameWorld.FightRole().GetEquipBox().PetAttachItem(pItemObj_mingKe);
                        if (IcEngraveUI.Instance)
                        {
                            IcEngraveUI.Instance.RefreshObj(true);
                        
                        }
                    }
                }
                else
                {
                    Language.ShowToClientMsg(result_mk);
                }

                break;

            // Uses the leading container byte to find the container, then reads a position int.
            // The new count short is read only when an item with data exists at that position. The
            // shown change is new minus old, so going from 10 to 7 shows -3. Item tasks and up to
            // four UI views then refresh.
            case (sbyte)(EItemUpDateType.EIUT_PayMoney):
                CIsContainer pContainer1 = CGameWorld.MainRole().GetItemContainer((EItemContainer)container);
                if (pContainer1 != null)
                {
                    int backPos = pPacket.ReadInt();
                    CIsObject pItemObjItem = pContainer1.QueryItemId(backPos);
                    if (pItemObjItem != null && pItemObjItem.QueryData() != null)
                    {
                       int tempMum_1= pItemObjItem.QueryData().GetAttr((int)EAttrType.EAT_Num);
                       int val_temp = pPacket.ReadShort();
                       pItemObjItem.QueryData().SetAttr((int)EAttrType.EAT_Num, val_temp); // unsigned short
                       IcCommonUIManager.Instance.ShowItemNumChange(pItemObjItem, val_temp - tempMum_1);

                        if (pItemObjItem.QueryItem() != null)
                            CGameWorld.GetTaskManager().UpdateItemTask(pItemObjItem.QueryItem().m_iItemID);

                        if (IcCommonUIManager.Instance.BackContainerUI != null)
                        {
                            IcCommonUIManager.Instance.BackContainerUI.UpdateBackPack(pItemObjItem);
                          
                        }
                        if (IcWarehouse.Instance)
                        {
                            IcWarehouse.Instance.m_WarehouseContainerUI.UpdateBackPack(pItemObjItem);
                            IcWarehouse.Instance.m_backContainerUI.UpdateBackPack(pItemObjItem);
                        }
                        if (IcCommonUIManager.Instance.SystemPanelManage != null)
                        {
                            IcCommonUIManager.Instance.SystemPanelManage.UpdatePotishNum(pItemObjItem);
                        }
                        
                    }
                }
                break;

            // Like SetData but without the false return: it stores EAT_Num when the item and its
            // data exist, then refreshes the cast panel's current strengthen item.
            case (sbyte)(EItemUpDateType.EIUT_SetData_SetMoney_AddData):
                int id_test = pPacket.ReadInt();
                int roleTypeId_test = pPacket.ReadInt();
                short val_test = pPacket.ReadShort();
                CIsObject pItemObj_test = null;
                IcRole role_test = null;
                if (roleTypeId_test < 0)
                {
                    pItemObj_test = CGameWorld.MainRole().GetBackPack().QueryItemId(id_test);
                }
                else
                {
                    if (roleTypeId_test == 0)
                        role_test = CGameWorld.MainRole();
                    else
                        role_test = CGameWorld.MainRole().GetServantByDataId(roleTypeId_test);
                    if (role_test != null)
                        pItemObj_test = role_test.GetEquipBox().FindPetItemById(id_test);
                }
                if (pItemObj_test != null)
                {
                    CIsData dataTest = pItemObj_test.QueryData();
                    if (dataTest != null)
                    {
                        dataTest.SetAttr((int)EAttrType.EAT_Num, val_test);
                    }
                    if (IcCommonUIManager.Instance.CastPanelManage != null)
                    {
                        IcCommonUIManager.Instance.CastPanelManage.UpdateCurStrengthItem(pItemObj_test);
                    }
                }
                break;

            // Stores EAT_MaxNum rather than EAT_Num. The owner lookup here is an if/else-if chain.
            // For a negative id role_test2 stays null, so the backpack result is kept. For 0 or a
            // positive id the equip-box search runs instead.
            case (sbyte)(EItemUpDateType.EIUT_SetData_SetMoney_AddData2):
                int id_test2 = pPacket.ReadInt();
                int roleTypeId_test2 = pPacket.ReadInt();
                short val_test2 = pPacket.ReadShort();
                CIsObject pItemObj_test2 = null;
                IcRole role_test2 = null;
                if (roleTypeId_test2 < 0)
                {
                    pItemObj_test2 = CGameWorld.MainRole().GetBackPack().QueryItemId(id_test2);
                }
                else if (roleTypeId_test2 == 0)
                {
                    role_test2 = CGameWorld.MainRole();
                }
                else
                {
                    role_test2 = CGameWorld.MainRole().GetServantByDataId(roleTypeId_test2);
                }
                if (role_test2 != null)
                {
                    pItemObj_test2 = role_test2.GetEquipBox().FindPetItemById(id_test2);
                }
                if (pItemObj_test2 != null)
                {
                    CIsData dataTest2 = pItemObj_test2.QueryData();
                    if (dataTest2 != null)
                    {
                        dataTest2.SetAttr((int)EAttrType.EAT_MaxNum, val_test2);
                    }
                    if (IcCommonUIManager.Instance.CastPanelManage != null)
                    {
                        IcCommonUIManager.Instance.CastPanelManage.UpdateCurStrengthItem(pItemObj_test2);
                    }
                }
                break;

            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Task synchronisation. The full form clears all tasks, then reads the task mask and then the
    /// task list, in that order. A kill-count short updates progress. The online-gift form stores
    /// the next gift time and index in static fields of IcOpActivityData.
    /// </summary>
    public static bool net_r2c_update_task(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)TaskUpDateType.ETUT_ALL:
                CGameWorld.GetTaskManager().ClearAllTask();
                CGameWorld.GetTaskManager().ReadTaskMask(pPacket);
                CGameWorld.GetTaskManager().UpdateTaskFromServer(pPacket);
                break;
            case (sbyte)TaskUpDateType.ETUT_KillMonUpdateUi:
                short val = pPacket.ReadShort();
                CGameWorld.GetTaskManager().UpdateTaskNum(val);
                break;
            case (sbyte)(TaskUpDateType.ETUT_OnlineGift):
                IcOpActivityData.onlineGiftGetTime = pPacket.ReadInt();
                IcOpActivityData.onlineGiftIndex = pPacket.ReadSByte();
                break;
        }

        return true;
    }

    /// <summary>
    /// Three payment outcomes close the SDK payment wait and pass the remaining packet to
    /// AndroidSDKHandle.purchaseCheckResult. Other codes are ignored.
    /// </summary>
    public static bool net_r2c_city_even(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)EToClientMsg.Msg_Check_Purchase:
            case (sbyte)EToClientMsg.Msg_Purchase_Error:
            case (sbyte)(EToClientMsg.Msg_AndroidSDK_Place_Order_Fail):
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
                    AndroidSDKHandle.purchaseCheckResult(pPacket);
                break;
        }

        return true;
    }
    /// <summary>
    /// The general event dispatcher. It covers fight ends, drops, red packets, login completion,
    /// timers, shops, egg activities, map monsters and gift results. Each case reads its own
    /// layout, and unknown codes are ignored.
    /// </summary>
    public static bool net_r2c_even(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // The fight-end info is read by the UI manager when it exists, and the countdown panel
            // is hidden afterwards.
            case (int)(EToClientMsg.Msg_ScenarioCopy_Fight_End):
                if (IcCommonUIManager.Instance != null)
                {
                    IcCommonUIManager.Instance.GetFightEndInfo(pPacket);
                }
                if (IcDaojishiTime.Instace != null)
                {
                    IcDaojishiTime.Instace.HideThisPlane();
                }
                break;

            // Two shorts go to the item manager to build the drop list. The drop window is created
            // when absent, and otherwise the existing one is asked to show the items.
            case (sbyte)EToClientMsg.Msg_Drop_Item:
                int dropNum = pPacket.ReadShort();
                int guildId = pPacket.ReadShort();
                CGameWorld.GetItemManager().GetDropOutList(dropNum, guildId);
                if (IcCommonUIManager.Instance != null)
                {
                    if (IcCommonUIManager.Instance.IcDropOutManage == null)
                    {
                        CGameWorld.GetUIManager().AddWindow("DropOutPlane", 0.0f, false);
                    }
                    else
                    {
                        IcCommonUIManager.Instance.IcDropOutManage.ShowItem();
                    }
                }
                break;

            case (sbyte)(EToClientMsg.Msg_Get_Fuhao_Rank):
                CGameWorld.GetLookPlayerData().LoadData(pPacket);
                break;
            // The id is read as an unsigned byte into a short. Only the arena-logout id produces
            // text, and the same number is reused as an EToClientMsg to pick it.
            case (sbyte)EToClientMsg.Msg_NOTIFY_SCRIPT_TYPEID:
                short typeId = pPacket.ReadByte();
                if (typeId == (int)ELuaNotifyId.LUA_LOGOUT_ARENAMAP)
                {
                    Language.ShowToClientMsg((EToClientMsg)typeId);
                }
                break;

            // Carries an id and a state. State 0 shows a message and returns false with the rest
            // unread. Otherwise server id, friend name, open history and gold follow. Gold of 0 or
            // less means the packet cannot be used. Any positive gold stores a new packet record
            // on the role manager and opens the red-packet window, with gotoTarget set before the
            // window is added.
            case (sbyte)(EToClientMsg.Msg_Login_Check_Hongbao_Num):
                {
                    int openid = pPacket.ReadInt();
                    int restate = pPacket.ReadInt();
                    if (restate == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("EToClientMsg_91"));
                        return false;
                    }
                    int svrid = pPacket.ReadInt();
                    string friendname = pPacket.ReadString();
                    int openHistory = pPacket.ReadShort();
                    int gold = pPacket.ReadInt();
                    if (gold <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_RedbagCantUse"));
                    }
                    else
                    {
                        CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao = new stSpecialHongBaoInfo();
                        CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao.Readdata(openid, restate, svrid, friendname, openHistory, gold);

                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LOOKHONGBAO;
                        CGameWorld.GetUIManager().AddWindow("hongbaoPlane", 0.0f, false);
                    }
                }
                break;

            case (sbyte)(EToClientMsg.Msg_Login_OpenHongbao):
                {
                    int openid = pPacket.ReadInt();
                    if (CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao.m_iHBId != openid)
                    {
                        IcMessageQueue.PushMessage("红包id不对");
                        return false;
                    }
                    EToClientMsg result = (EToClientMsg)pPacket.ReadByte();
                    if (result == 0)
                    {
                        int balance = pPacket.ReadInt();
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_SUCCESSHONGBAO;
                        CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao.m_iBalance = balance;
                        if (IcCommonUIManager.Instance.hongbaoPanelManger != null)
                        {
                            IcCommonUIManager.Instance.hongbaoPanelManger.InitTriggers();
                            CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao.m_iBalance = balance;
                        }
                    }
                    else if (result == EToClientMsg.Msg_Fail)
                    {
                        int balance = pPacket.ReadInt();
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FAILHONGBAO;
                        if (IcCommonUIManager.Instance.hongbaoPanelManger != null)
                        {
                            IcCommonUIManager.Instance.hongbaoPanelManger.InitTriggers();
                            CGameWorld.GetRoleManager().m_NowOpenSpecialHongbao.m_iBalance = balance;
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(result);
                    }
                }
                break;

            // Reads a short id and a time in milliseconds, converted to whole seconds. 15500
            // becomes 15 before being passed to the hero-war panel.
            case ((sbyte)EToClientMsg.Msg_Roll_Died):
                {
                    int leftRoleId = pPacket.ReadShort();
                    int time = pPacket.ReadInt();
                    time /= 1000;
                    if (IcCommonUIManager.Instance.IcFuHeroWarManage != null)
                    {
                        IcCommonUIManager.Instance.IcFuHeroWarManage.ShowPetDead(leftRoleId, time);
                    }
                    break;
                }
            // Marks the whole login as finished and then runs end-of-login setup in order: level
            // snapshot, button guide for the current level, user-data gathering, city and
            // main-city UI, SDK login message, novice guide, and a system-config read.
            case ((sbyte)EToClientMsg.Msg_Ghost_Model):
                {
                    CGameWorld.GetApp().LoginAllOk = true;
                    CGameWorld.GetUIDataManager().CurrentLvl = CGameWorld.MainRole().GetLevel();
                    CGameWorld.GetUIDataManager().BLvlUp = false;
                    if (CGameWorld.MainRole() != null)
                    {
                        int level = CGameWorld.MainRole().GetLevel();
                        CGameWorld.GetRoleManager().SetInitButtonGuide(level);
                    }
                    CGameWorld.GetApp().GatherUserDataEnterGame();
                    if (IcCommonUIManager.Instance.CityHandUIManage != null)
                    {
                        IcCommonUIManager.Instance.CityHandUIManage.OnCityHandleEnable();
                        IcCommonUIManager.Instance.CityHandUIManage.ResetAllPrompt();
                    }
                    if (IcCommonUIManager.Instance.MainCityManage != null)
                    {
                        IcCommonUIManager.Instance.MainCityManage.InitMainCityInfo();
                    }
                    if (CGameWorld.GetSDKManager() != null)
                    {
                        CGameWorld.GetSDKManager().SendTMLoginMsg();
                    }
                    if (CGameWorld.GetGuideManager() != null)
                    {
                        CGameWorld.GetGuideManager().InitNoviceGuide();
                    }
                    IcSystemConfig.ReadHeYao();
                    break;
                }
            case (sbyte)EToClientMsg.Msg_Get_OnLine_Time:
                {
                    CGameWorld.GetApp().serverTime = pPacket.ReadInt();
                    long ServerOpenTime = pPacket.ReadInt();
                    int time = (int)(ServerOpenTime / 1000);

                    if (IcCommonUIManager.Instance.MainCityManage != null)
                    {
                        IcCommonUIManager.Instance.MainCityManage.TongbuDoubleTime(time);
                        IcCommonUIManager.Instance.MainCityManage.TongbuLuckTime();
                    }
                    break;
                }
            // A new-mail notice. The short is read to move past it, and only the mail button is
            // shown.
            case (sbyte)EToClientMsg.Msg_Mail_Receive_New:
                short dataIdTemp = pPacket.ReadShort();
                dataIdTemp++;
                if(IcCommonUIManager.Instance.CityHandUIManage!=null)
                    IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(true);
                break;
            case (sbyte)EToClientMsg.Msg_Init_Owner_State:
                CGameWorld.MainRole().UpdateSaveAttr(pPacket);
                break;

            case (sbyte)(EToClientMsg.Msg_TaskChange_HuiShou):
                CGameWorld.GetItemManager().ShowEnd();
                break;

            // Two shorts and an int are forwarded to the role manager's servant dungeon info.
            case ((sbyte)EToClientMsg.Msg_ServantHaveFuben):
                {
                    short roleId = pPacket.ReadShort();
                    short serRoleId = pPacket.ReadShort();
                    int serId = pPacket.ReadInt();
                    CGameWorld.GetRoleManager().GetServantFubenInfo(roleId, serRoleId, serId);
                    break;
                }
            // A negative time marks that a servant id short follows. The sign is flipped, so -300
            // becomes 300, and that servant's level is refreshed. The positive value then goes to
            // the open panel, or is kept in m_iHaveServantFubenMoney when the panel is closed.
            case ((sbyte)EToClientMsg.Msg_ServantTlevelTmp):
                {
                    int Time = pPacket.ReadInt();
                    if (Time < 0)
                    {
                        Time = -Time;
                        short serId = pPacket.ReadShort();
                        if (IcCommonUIManager.Instance.IcFuHeroWarManage != null)
                        {
                            IcCommonUIManager.Instance.IcFuHeroWarManage.RefreshServantlvl(serId);
                        }
                    }
                    if (IcCommonUIManager.Instance.IcFuHeroWarManage != null)
                    {
                        IcCommonUIManager.Instance.IcFuHeroWarManage.GetAllMoney(Time);
                    }
                    else
                    {
                        CGameWorld.GetRoleManager().m_iHaveServantFubenMoney = Time;
                    }
                    break;
                }
            case ((sbyte)EToClientMsg.Msg_MoveNumDayNoMove):
                     IcMessageQueue.PushMessage(Language.Get("Tips_MapHasMonster"));
                    break;
            case ((sbyte)EToClientMsg.Msg_MailReceiveSucceed):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMail);
                CGameWorld.GetMailDataManage().ReceGetLiPin(pPacket);
                break;
            // Only a positive role id continues, and the power byte is read only when that role is
            // known. When the role is the fight role, the main role also receives the same value.
            case (sbyte)(EToClientMsg.Msg_PK_Power):
                  int roleTypeIdPk = pPacket.ReadInt();
                  if(roleTypeIdPk>0)
                  {
                      IcRole roleTemp = CGameWorld.GetRoleManager().GetRole(roleTypeIdPk);
                      if (roleTemp!=null)
                      {
                          sbyte powerInfo = pPacket.ReadSByte();
                          roleTemp.SetJunXian(powerInfo);
                          if (roleTemp == CGameWorld.FightRole())
                          {
                              CGameWorld.MainRole().SetJunXian(powerInfo);
                          }
                      }

                  }
                break;

            // A server tip with a text and a show-type byte. Empty text breaks out after both
            // reads. Type 0 shows a box, 1 the queue, 2 chat, and 3 the billboard plus the system
            // chat line. Type 4 reaches DeadForLevel only on map id 10005 or 10015. Other types
            // are dropped.
            case (sbyte)EToClientMsg.Msg_Tips_Reason:
                string chatTips = pPacket.ReadString();
                sbyte showType = pPacket.ReadSByte();
                if (string.IsNullOrEmpty(chatTips))
                {
                    break;
                }
                if (showType == 0)
                {
                    IcMessageBox.PushMessage(chatTips);
                    break;
                }
                else if (showType == 1)
                {
                    IcMessageQueue.PushMessage(chatTips);
                    break;
                }
                else if (showType == 2)
                {
                    IcChatUIData.PushMessage(chatTips);
                    break;
                }
                else if (showType == 3)
                {
                    IcBillboard.PushMessage(chatTips, IcBillboard.Priority.System);
                    CGameWorld.GetUIManager().GetChatUIData().SendSystem(chatTips, 0, 0);
                    break;

                }
                else if (showType == 4)
                {
                    CBaseMap pMap = CGameWorld.GetMap();
                    if (pMap != null && (pMap.m_iId == 10005 || pMap.m_iId == 10015))
                    {
                        if(IcCommonUIManager.Instance!=null)
                        {
                        IcCommonUIManager.Instance.DeadForLevel(chatTips);
                        }
                    }
                    break;
                }
                else
                {
                    break;
                }
            // The resurrection panel opens only when the short is 0.
            case (sbyte)EToClientMsg.Msg_Res_IsShow:
                short showTypeRes = pPacket.ReadShort();
                if (showTypeRes == 0)
                {
                    IcCommonUIManager.Instance.ShowResurrePanel();
                }
                break;

            // The charge panel's gem display is refreshed before the shop reads its data, and the
            // black-market wait closes last.
            case (sbyte)EToClientMsg.Msg_Update_Vip_YzPoint:
                {
                    if (IcCommonUIManager.Instance.ChargeManage != null)
                    {
                        IcCommonUIManager.Instance.ChargeManage.UpdateGem(); //验证通过, 显示元宝
                    }
                    CGameWorld.GetYZShopDataManage().ReadUpdateYZShop(pPacket);
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLookHeiShi);
                }
                break;
            // A nonzero byte shows the refresh success text, and zero stays silent.
            case (sbyte)EToClientMsg.Msg_YzShop_ManualRefresh_Success:
                {
                    int YzshopManulRefresh = pPacket.ReadByte();
                    if (YzshopManulRefresh != 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_FreshSuccessful"));
                    }

                }
                break;

            // Both Msg_Err_Already and 0 carry the full detail. Anything else only shows the
            // code's text. The receiver list is cleared first. A header of total short, name,
            // state byte and count byte follows, then count entries of int, int, short, string and
            // string. The list is sorted and the window opened when absent.
            case (sbyte)EToClientMsg.Msg_HongBao_Get_Num:
                {
                    int hongbaoId = pPacket.ReadInt();
                    EToClientMsg result = (EToClientMsg)pPacket.ReadSByte();
                    if (result == EToClientMsg.Msg_Err_Already || result == 0)
                    {
                        CGameWorld.GetRoleManager().m_hongbaoGetInfoList.Clear();

                        int zonge1 = pPacket.ReadShort();
                        string name = pPacket.ReadString();
                        int resState = pPacket.ReadByte();
                        int GetNum = pPacket.ReadByte();

                        stHongBaoMaster sendMaster = new stHongBaoMaster();
                        sendMaster.Readdata(hongbaoId, name, resState, GetNum, zonge1);
                        CGameWorld.GetRoleManager().m_NowHongbaoMaster = sendMaster;
                        for (int inum = 0; inum < GetNum; inum++)
                        {
                            int zy = pPacket.ReadInt();
                            int Getexp = pPacket.ReadInt();
                            int friendExp = pPacket.ReadShort();
                            string roleName = pPacket.ReadString();
                            string froleName = pPacket.ReadString();

                            stHongBaoInfo temp = new stHongBaoInfo();
                            temp.Readdata(Getexp, friendExp, roleName, froleName,zy);
                           CGameWorld.GetRoleManager().m_hongbaoGetInfoList.Add(temp);

                        }
                        CGameWorld.GetRoleManager().SortList();
                        if (IcCommonUIManager.Instance.GethongbaoPanelManger == null)
                        {
                            CGameWorld.GetUIManager().AddWindow("GetHongbaoPlane", 0, false);
                        }
                    }
                    else
                        Language.ShowToClientMsg(result);
                }
                break;

            case (sbyte)EToClientMsg.Msg_YzShop_Buy_Success:
                {
                    CGameWorld.GetYZShopDataManage().ReadBuySuccess(pPacket);
                }
                break;

            // The growth-plan wait closes. Result 1 carries one more byte, passed to the planning
            // UI. Any other result shows a failure text and reads nothing more.
            case (sbyte)EToClientMsg.Msg_Get_LevelCard_Reward:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGrowthPlanAward);
                    sbyte result = pPacket.ReadSByte();
                    if (result == 1)
                    {
                        int luaid = pPacket.ReadSByte();
                        if (IcGrowthPlanning.Instance)
                        {
                            IcGrowthPlanning.Instance.Alter(luaid);
                        }
                        if (IcWelfare.Instance != null)
                        {
                            IcWelfare.Instance.RefreshHongdian();
                        }
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_GetRedbagFail"));
                    }
                }
                break;
            // The month-card reward closes its wait and refreshes the welfare UI twice over: once
            // for the card and once for its red dots.
            case (sbyte)EToClientMsg.Msg_Get_MonthCard_RewardOk:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMonthCardAward);
                    if (IcWelfare.Instance)
                    {
                        IcWelfare.Instance.MonthCard();
                    }

                    if (IcWelfare.Instance != null)
                    {
                        IcWelfare.Instance.RefreshHongdian();
                    }
                }

                break;
            // Only -1 counts as success here. Every other value is silently ignored.
            case (sbyte)EToClientMsg.Msg_Ghost_DemonBreakEgg_Success:
                int mopokeggs = pPacket.ReadSByte();
                if (mopokeggs == -1)
                {
                    IcMessageQueue.PushMessage(Language.Get("AbsorbTheSuccessful"));
                    if (IcCommonUIManager.Instance.CastPanelManage != null)
                    {
                        IcCommonUIManager.Instance.CastPanelManage.RefreshXiShouResult();
                    }
                }
                break;
            // The message names the required task when it is known locally, and otherwise falls
            // back to the raw task id.
            case (sbyte)(EToClientMsg.Msg_CheckHeZi_PushTask):
                string strMissTips = "0";
                int missID = pPacket.ReadShort();
                IcTask ask = CGameWorld.GetTaskManager().FindTask(missID);
                if (ask != null)
                {
                    strMissTips = string.Format(Language.Get("Tips_NeedCompleteTask"), ask.m_name);
                }
                else
                {
                    strMissTips = string.Format(Language.Get("Tips_NeedCompleteTask"), missID); 
                }
                IcMessageQueue.PushMessage(strMissTips);
                break;

            // The egg-activity results below all close the welfare wait first. The ones that read
            // fields do so before testing whether the egg UI exists.
            case (sbyte)EToClientMsg.Msg_ForHoliday_Get:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                if (IcEggFrenzyUI.Instance) 
                {
                    IcEggFrenzyUI.Instance.OpenZa();
                }
                break;
            case (sbyte)EToClientMsg.Msg_ManageEggActivity:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                int eggids= pPacket.ReadByte();
                int towId = pPacket.ReadShort();
                int twoDataId = pPacket.ReadShort();
                if (IcEggFrenzyUI.Instance) 
                {
                    IcEggFrenzyUI.Instance.SetIcon(towId, twoDataId, eggids);
                }
                break;
            case (sbyte)EToClientMsg.Msg_ClearEggData:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                if (IcEggFrenzyUI.Instance) 
                {
                    IcEggFrenzyUI.Instance.Failure();
                }
                break;
            case (sbyte)EToClientMsg.Msg_SubtleAllGift_Success:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                if (IcEggFrenzyUI.Instance) 
                {
                    IcEggFrenzyUI.Instance.GetTheReturn();
                }
                break;
            // A result byte, an egg count byte, a data id and a number lead. Result 0 adds a count
            // byte and that many entries of byte, short, short and string. Result 1 adds one name
            // for dataID. The egg key is built from the index minus one, so 1 gives "Egg_0". An
            // unknown item returns false and leaves later entries unread.
            case (sbyte)EToClientMsg.Msg_TellWhoGetItem:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                int ERResSuper= pPacket.ReadByte();
                int eggIds = pPacket.ReadByte();
                int dataID = pPacket.ReadShort();
                int numerID = pPacket.ReadShort();
                if (ERResSuper == 0)
                {
                    int gggNum = pPacket.ReadByte();

                    if (IcEggFrenzyUI.Instance) 
                    {
                        // OpenZa runs for any positive egg count, and SetIcon runs only for counts
                        // above 1 with a nonzero data id. Valuation then runs with the same count.
                        if (eggIds > 0)
                        {
                            IcEggFrenzyUI.Instance.OpenZa();
                        }
                        if (eggIds > 1 && dataID != 0)
                        {
                            IcEggFrenzyUI.Instance.SetIcon(dataID, numerID, eggIds);
                        }
                        
                        IcEggFrenzyUI.Instance.Valuation(eggIds, true);
                    }

                    for (int strnum = 0; strnum < gggNum; strnum++)
                    {
                        int eggsIds = pPacket.ReadByte();
                        int itemId = pPacket.ReadShort();
                        int level = pPacket.ReadShort();
                        string username = pPacket.ReadString();
                        if (IcEggFrenzyUI.Instance) 
                        {
                            CIsItem item = CGameWorld.GetItemManager().Search(itemId);
                            if (!item)
                            {
                                return false;
                            }
                            string strget = string.Format(Language.Get("Tips_PlayerOpenGet"), username,
                                Language.Get("Egg_" + (eggsIds - 1)), item.QualityName);
                            IcEggFrenzyUI.Instance.AddAList(strget);
                        }
                    }
                }
                else if (ERResSuper == 1)
                {
                    string username = pPacket.ReadString();
                    if (IcEggFrenzyUI.Instance)
                    {
                        CIsItem item = CGameWorld.GetItemManager().Search(dataID);
                        if (!item)
                        {
                            return false;
                        }
                        string strget = string.Format(Language.Get("Tips_PlayerOpenGet"), username, 
                            Language.Get("Egg_" + (eggIds - 1)), item.QualityName);
                        IcEggFrenzyUI.Instance.AddAList(strget);
                    }
                }
                break;
            // A positive id adds a monster with type, x and y shorts. A zero or negative id
            // removes by absolute value, so -42 removes entry 42. The list is cleared on every
            // scene change in net_r2c_change_scene.
            case (sbyte)EToClientMsg.s2c_syncmapmon:
                int monId = pPacket.ReadInt();
                if (monId > 0)
                {
                    stMapMon mapMon = new stMapMon();
                    mapMon.m_iId = monId;
                    mapMon.m_iTypeId = pPacket.ReadShort();
                    mapMon.m_iX = pPacket.ReadShort();
                    mapMon.m_iY = pPacket.ReadShort();
                    CGameWorld.GetTaskManager().m_oAllMapMon.Add(mapMon.m_iId, mapMon);
                }
                else
                {
                    monId = Mathf.Abs(monId);
                    CGameWorld.GetTaskManager().m_oAllMapMon.Remove(monId);
                }
                break;

            // Black-shop traffic is keyed by a sub-result: 2 is the price list, 3 a purchase, 4 a
            // sale, and 7 a price refresh. Values 3, 4 and 7 close the connect wait. Value 7 asks
            // for the list again for the currently selected NPC's id.
            case (sbyte)(EToClientMsg.Msg_Get_BlackShopData):
                int ERResLua = pPacket.ReadSByte();
                if (ERResLua == 2)
                {
                    // A nonzero byte here means only a message and reads nothing more. On zero the
                    // list is cleared and rebuilt from a short, a count byte and entries of short,
                    // int, int, short and short, followed by the next flush time. Only the buy
                    // panel or, failing that, the sell panel is refreshed.
                    int shengyu = pPacket.ReadSByte();
                    if (shengyu != 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_LuaUI_1"));
                    }
                    else
                    {
                        CGameWorld.GetItemManager().m_oAllPaoShangItems.Clear();

                        int freProNum = pPacket.ReadShort();
                        // The count byte is read once, in the loop initializer, before the first
                        // entry.
                        for (int isrn = 0, sxm = pPacket.ReadSByte(); isrn < sxm; isrn++)
                        {
                            stPaoShangItem item = new stPaoShangItem();
                            item.iItemTypeId = pPacket.ReadShort();
                            item.iNowBuyMoney = pPacket.ReadInt();
                            item.iNowSellMoney = pPacket.ReadInt();
                            item.iNowSNum = pPacket.ReadShort();
                            item.m_iHuoBiType = pPacket.ReadShort();
                            CGameWorld.GetItemManager().m_oAllPaoShangItems.Add(item);
                        }
                        CGameWorld.GetItemManager().m_iPaoShangFlushTime = pPacket.ReadInt();
                        if (IcCommonUIManager.Instance.PaoShangManager != null)
                        {
                            IcCommonUIManager.Instance.PaoShangManager.SetUIInfo();
                        }
                        else if (IcCommonUIManager.Instance.PaoShangSellManager != null)
                        {
                            IcCommonUIManager.Instance.PaoShangSellManager.SetUIInfo();
                        }
                    }
                }
                else if (ERResLua == 3)
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeConnect);
                    int resultpaoshang = pPacket.ReadSByte();
                    if (resultpaoshang != 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("EToClientMsg_211"));
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("EToClientMsg_210"));
                        if (IcCommonUIManager.Instance.PaoShangManager != null)
                        {
                            IcCommonUIManager.Instance.PaoShangManager.RefreshInfo();
                        }
                    }
                }
                else if (ERResLua == 4)
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeConnect);
                    int result = pPacket.ReadSByte();
                    if (result != 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("SellFailed"));
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("SellSuccess"));
                        if (IcCommonUIManager.Instance.PaoShangSellManager != null)
                        {
                            IcCommonUIManager.Instance.PaoShangSellManager.RefreshInfo();
                        }
                    }
                }
                else if (ERResLua == 7)
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeConnect);
                    IcMessageQueue.PushMessage(Language.Get("PriceHasRefrush"));
                    IcRole npcTemp = CGameWorld.GetTaskManager().NowSelectNpc;
                    if (npcTemp != null)
                    {
                        int paoshangId = (int)npcTemp.m_iId;
                        CGameWorld.GetItemManager().SendLookPaoShang(paoshangId);
                    }
                }

                break;
            case (sbyte)(EToClientMsg.UI_UPDATA):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare); 
                int ERResch = pPacket.ReadSByte();
                if (ERResch == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("GetSuccess"));
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("GetFailed"));
                }
                int gift = pPacket.ReadSByte();
                if (IcExtension.Instance) 
                {
                    IcExtension.Instance.Refresh(0, gift);
                }
                break;

            case (sbyte)(EToClientMsg.Msg_WeiXinGift):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare); 
                int ERRes = pPacket.ReadSByte();
                if (ERRes == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("GetSuccess"));
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("GetFailed"));
                }
                int wxGift = pPacket.ReadSByte();
                if (IcExtension.Instance) 
                {
                    IcExtension.Instance.Refresh(1, wxGift);
                }
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// VIP updates. Top-up totals and first-charge state, VIP levels of roles and servants, and IAP
    /// order confirmations all arrive here.
    /// </summary>
    public static bool net_r2c_vip(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case ((sbyte)EToClientMsg.Msg_Vip_Update_Remian):
                {
                    int Vip_Override_time = pPacket.ReadInt();
                    int Vip_Date_time = pPacket.ReadInt();
                }
                break;
            // Stores the new top-up total and first-charge state. The increase is announced only
            // when the old total was positive: 100 to 150 shows 50, while 0 to 150 shows nothing,
            // so the first sync after login stays silent.
            case ((sbyte)EToClientMsg.Msg_VIP_UPDATE_TOP_USER):
                {
                    int Vip_topuser = pPacket.ReadInt();
                    int vip_FirstCharge_state = pPacket.ReadInt();
                    int vipTmp = CGameWorld.MainRole().GetVipMoney();
                    CGameWorld.MainRole().SetVipMoney(Vip_topuser);
                    CGameWorld.MainRole().SetFirstState(vip_FirstCharge_state);
                    if (IcMoney.Instance)
                        IcMoney.Instance.UpdatMoneyInfo();
                    if (vipTmp < Vip_topuser && vipTmp>0) {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("AddVipMoney"), (Vip_topuser - vipTmp)));
                    }
                }
                break;
            // The id is first looked up among the main role's servants. When found, the main
            // role's own VIP level is set as well. Otherwise the role manager is searched. The
            // role found then gets the level, a new title and a VIP effect. The main role recounts
            // attributes only when the id is its own.
            case ((sbyte)EToClientMsg.Msg_VIP_UPDATE_TOP_OPERATOR_LEVEL):
                {
                    int vip_data_id = pPacket.ReadInt();
                    sbyte vip_lvl = pPacket.ReadSByte();
                    IcRole pVipRole = CGameWorld.MainRole().GetServant(vip_data_id);
                    if (pVipRole == null)
                    {
                        pVipRole = CGameWorld.GetRoleManager().GetRole(vip_data_id);

                    }
                    else
                    {
                        CGameWorld.MainRole().m_iVipLvl = vip_lvl;
                    }

                    if (pVipRole != null) 
                    {
                        pVipRole.m_iVipLvl = vip_lvl;
                        pVipRole.UpdateTitle();

                        pVipRole.SetVipEffect(vip_lvl);
                    }
                    if (vip_data_id == CGameWorld.MainRole().GetId())
                    {
                        CGameWorld.MainRole().CountAttr();
                    }
                }
                break;

            // Closes the SDK payment wait. Codes 0 and 2 remove the pending iOS order, while any
            // other code keeps it. All outcomes are written to the error log rather than shown.
            case (sbyte)(EToClientMsg.Msg_SellMoney_TelTy):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
                int returnCode = pPacket.ReadSByte();
                string userAcount = pPacket.ReadString();
                if (returnCode == 0)
                {
                    IcLog.LogError(Language.Get("Text_FuWuQiIsSuccess"));
                    IOSIAPCallback.RemoveOrder();
                }
                else if (returnCode == 2)
                {
                    IcLog.LogError(Language.Get("Text_GaiDingDanIsAlreadyChongZhi"));
                    IOSIAPCallback.RemoveOrder();
                }
                else
                {
                    IcLog.LogError(Language.Get("Text_FuWuQiChongZhiIsFail"));
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Task events. Every sub-command is followed by a task id short, which is read before the
    /// switch even for codes that do not use it.
    /// </summary>
    public static bool net_r2c_task(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        int cmd = pPacket.ReadSByte();
        short taskId = pPacket.ReadShort();
        string result = string.Empty;
        switch (cmd)
        {
            // A timed-out action shows the generic failure text and removes the task dialog
            // window.
            case (int)EToClientMsg.Msg_Do_Act_Timeout:
                 CGameWorld.GetTaskManager().CloseWait();
                result = Language.GetToClientMsg(EToClientMsg.Msg_Fail);
                IcMessageBox.ShowMessage(result);
                IcCommonUIManager.Instance.DeleteWindow("taskdialogpanel", true);
                break;

            // Auto-accept first removes any existing copy of the task. The task starts only for
            // ids 1 to 1024 and only when StartTask accepts the packet: 0 or 1025 skip StartTask
            // and its data. A started task is marked unfinished and the NPC's take-state
            // refreshes.
            case (int)EToClientMsg.Msg_Task_Accept:
            case (int)EToClientMsg.Msg_Task_AutoAccept:
                {
                    if (cmd == (int)EToClientMsg.Msg_Task_AutoAccept)
                    {
                        CGameWorld.GetTaskManager().RemoveTask(taskId, true);
                    }
                    CGameWorld.GetTaskManager().CloseWait();
                    if (taskId > 0 && taskId <= 1024 && CGameWorld.GetTaskManager().StartTask(taskId, pPacket))
                    {
                        CGameWorld.GetTaskManager().SetTaskFinished(taskId, false);
                        CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskTakeState(taskId);
                    }
                    break;

                }
            case (int)EToClientMsg.Msg_Task_ReFlesh:
                CGameWorld.GetTaskManager().RemoveTask(taskId, true);
                CGameWorld.GetTaskManager().BChangeNowTask = true;
                break;
            // The two bytes become booleans, with any nonzero value meaning true.
            case (int)(EToClientMsg.Msg_Task_FlushSucceed):
                sbyte result0 = pPacket.ReadSByte();
                sbyte result1 = pPacket.ReadSByte();
                CGameWorld.GetTaskManager().FinishTask(taskId, 0 != result0, 0 != result1);
                break;
            // After the award is read, the award NPC's say count is reset. If its unseen task
            // differs, the task's end script runs with NowSayTopNpc set just for that call and
            // cleared after it. Task 12 runs "otherdata/attrres/task/info/end12".
            case (int)EToClientMsg.Msg_Task_Award:
                CGameWorld.GetTaskManager().CloseWait();
                CGameWorld.GetTaskManager().OnTaskAward(taskId, pPacket);
                if (CGameWorld.GetTaskManager().m_iAwardNpcId > 0)
                {
                    IcRole npc = CGameWorld.GetRoleManager().GetRole(CGameWorld.GetTaskManager().m_iAwardNpcId);
                    if (npc != null)
                    {
                        npc.m_iNpcSayNum = 0;
                        if (npc.GetNoSeetaskId() != taskId)
                        {
                            CGameWorld.GetTaskManager().NowSayTopNpc = npc;
                            IcLuaEngine.ExecLuaFile(string.Format("otherdata/attrres/task/info/end{0}", taskId));
                            CGameWorld.GetTaskManager().NowSayTopNpc = null;
                        }
                    }
                }
                break;
            // The cooldown arrives in milliseconds and is stored as whole seconds before clamping,
            // so the stored value can be negative. A count of 0 or 1 to 999 starts the countdown
            // with one extra second. Example: -1500 stores -1, is clamped to 0, and calls
            // GetShengyuTime(1).
            case (int)(EToClientMsg.Msg_ServerDoItem_Cd):
                int cdTime =  pPacket.ReadInt();
                int cdTmp = cdTime/1000;
                CGameWorld.GetActiveDataManage().m_teseSt.m_iTime = cdTmp;
                if (IcCommonUIManager.Instance.TeseUIManage != null) 
                {
                    IcCommonUIManager.Instance.TeseUIManage.ShowDaojishi();
                }

                int countnum_time = pPacket.ReadShort();

                if (cdTmp < 0) { cdTmp = 0; }
                
                if (countnum_time == 0) 
                {
                    IcDaojishiTime.GetShengyuTime(cdTmp + 1);
                    IcDaojishiTime.GetNowCount(countnum_time);
                }
                if (countnum_time > 0 && countnum_time < 1000)
                {
                    IcDaojishiTime.GetShengyuTime(cdTmp + 1);
                    IcDaojishiTime.GetNowCount(countnum_time);
                } 
                if (IcDaojishiTime.Instace != null)
                {
                    IcDaojishiTime.Instace.ShowCountOrTime();
                    IcDaojishiTime.Instace.ShowCount();
                }

                break;
            case (int)(EToClientMsg.Msg_ServerDoItem_ClearMonster):
                if (IcDaojishiTime.Instace != null)
                {
                    IcDaojishiTime.Instace.HideThisPlane();
                }
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// A new item has a container byte and id, then the item data; a failed data read returns false
    /// before anything is added. The item goes into the container only when that container exists.
    /// The count popup, fly-in animation, backpack refresh and auto-decompose run in either case.
    /// </summary>
    public static bool net_r2c_add_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        int container = pPacket.ReadSByte();
        CIsObject pItem = new CIsObject();
        int id = pPacket.ReadInt();
        if (!pItem.ReadDataInfo(pPacket))
            return false;
        pItem.m_oId = id;
        pItem.m_bNewFlag = true;

        CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)container);
        if (pContainer != null)
        {
            CGameWorld.MainRole().AddItem(pItem, (EItemContainer)container);
            if (pItem.QueryItem() != null)
            {
                CGameWorld.GetTaskManager().UpdateItemTask(pItem.QueryItem().m_iItemID);
            }
        }

        if (pItem.m_pItem.m_eType == EIsType.EIS_USE_EXP)
        {
            if(IcCommonUIManager.Instance.CityHandUIManage != null)
            IcCommonUIManager.Instance.CityHandUIManage.ShowSwitchPromt();
        }
        IcCommonUIManager.Instance.ShowItemNumChange(pItem, pItem.QueryData().GetAttr((int)(EAttrType.EAT_Num)));
        CGameWorld.GetItemUiMoveManage().AddItemUiMove(EItemUiMove.EItem_Item, pItem, 0, 3f);

        if (IcCommonUIManager.Instance.BackContainerUI != null)
        {
            IcCommonUIManager.Instance.BackContainerUI.ADDUpdateBackPack(pItem);
        }
        CGameWorld.MainRole().AutoFenJieItem(pItem);

        return true;
    }

    /// <summary>
    /// Returns false when the container or item is missing. Otherwise it updates item tasks, the
    /// backpack and the system panel, then shows the removed count as a negative change.
    /// </summary>
    public static bool net_r2c_remove_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        int container = pPacket.ReadSByte();
        int id = pPacket.ReadInt();
        CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)container);
        if (pContainer != null)
        {
            CIsObject pItem = pContainer.RemoveItem(id);
            if (pItem != null)
            {
                if (pItem.QueryItem() != null)
                {
                    CGameWorld.GetTaskManager().UpdateItemTask(pItem.QueryItem().m_iItemID);
                }
                if (IcCommonUIManager.Instance.BackContainerUI != null)
                {
                    IcCommonUIManager.Instance.BackContainerUI.UpdateBackPack(-1, -1);
                }

                if (IcCommonUIManager.Instance.SystemPanelManage != null)
                {
                    IcCommonUIManager.Instance.SystemPanelManage.UpdatePotishNum(pItem);
                }
                IcCommonUIManager.Instance.ShowItemNumChange(pItem, -pItem.QueryData().GetAttr((int)(EAttrType.EAT_Num)));
                return true;
            }
            return false;
        }
        return false;
    }


    /// <summary>
    /// The three collect codes are forwarded with their sub-command to the main role's collect
    /// handler. Other codes are ignored.
    /// </summary>
    public static bool net_r2c_lifeskill(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)(EToClientMsg.Msg_Collect_Answer_Result):
            case (sbyte)(EToClientMsg.Msg_Collect_Answer_Broadcast):
            case (sbyte)(EToClientMsg.Msg_Use_SkillCollect):
                IcRoleCollect collect = CGameWorld.MainRole().GetRoleCollect();
                if (collect != null)
                {
                    collect.RecvCollectCmd(cmd, pPacket);
                }
                break;
            default:

                break;
        }
        return true;
    }

    /// <summary>
    /// The skill container reads the whole packet, and the skill list refreshes when it is open.
    /// When the main role or its skill container is missing, nothing is read.
    /// </summary>
    public static bool net_r2c_update_skill(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        IcRole pPlayer = CGameWorld.MainRole();
        if (pPlayer != null && pPlayer.GetPSkill()!=null)
        {
            pPlayer.GetPSkill().ReadInfo(pPacket);
            if (IcShowAllSkill.Instance != null)
            {
                IcShowAllSkill.Instance.UpdateInfo();
            }
        }
        return true;
    }

    /// <summary>
    /// A negative id means a count short follows: -15 then 3 reduces item 15 by 3, while a positive
    /// id uses a count of 1. The count drops and the cooldown applies before the type switch.
    /// EIS_USE_EXP leaves szTips empty, and types without a case return false after those changes.
    /// </summary>
    public static bool net_r2c_use_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);

        int useCount = 1;
        int id = pPacket.ReadInt();
        if (id < 0)
        {
            useCount = pPacket.ReadShort();
            id = -id;
        }
        CIsContainer pBackPaek = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
        if (pBackPaek != null)
        {
            CIsObject pItem = pBackPaek.QueryItemId(id);
            if (pItem != null && pItem.QueryData() != null)
            {
                pItem.QueryData().AddAttr((int)(EAttrType.EAT_Num), -useCount);
                if (IcCommonUIManager.Instance.BackContainerUI != null)
                {
                    IcCommonUIManager.Instance.BackContainerUI.UpdateBackPack(pItem);
                }
                if (IcCommonUIManager.Instance.SystemPanelManage != null)
                {
                    IcCommonUIManager.Instance.SystemPanelManage.UpdatePotishNum(pItem);
                }
                CIsItem pI = pItem.QueryItem();
                if (pI != null)
                {
                    CGameWorld.GetGameHandler().SetPostionCooldown(pI);
                    string szTips = string.Empty;
                    switch (pI.m_eType)
                    {
                        case EIsType.EIS_USE_EXP:
                            break;
                        case EIsType.EIS_SkillBook:
                            szTips = Language.Get("SkillLearningSuccess");
                            break;
                        case EIsType.EIS_USE_ADDWEAPONLIFE:
                            szTips = Language.Get("UseItemSuccess");
                            if (IcCommonUIManager.Instance.BackPackPanelManage != null && IcCommonUIManager.Instance.BackPackPanelManage.m_pItemInfo != null)
                            {
                                IcCommonUIManager.Instance.BackPackPanelManage.m_pItemInfo.CloseChoosePlane();
                            }
                            break;
                        case EIsType.EIS_USE_ADDWEAPONEXP:
                            szTips = Language.Get("UseItemSuccess");
                            if (IcCommonUIManager.Instance.BackPackPanelManage != null && IcCommonUIManager.Instance.BackPackPanelManage.m_pItemInfo != null)
                            {
                                IcCommonUIManager.Instance.BackPackPanelManage.m_pItemInfo.CloseChoosePlane();
                            }
                            if (IcCommonUIManager.Instance.CastPanelManage != null)
                            {
                                IcCommonUIManager.Instance.CastPanelManage.UpdateUseExp();
                            }
                            break;
                        default:
                            return false;
                    }
                    IcMessageQueue.PushMessage(szTips);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The main role's snapshot comes first, then a short count of other roles. Unknown ids are
    /// read into a temporary IcRole that is discarded, which only moves the cursor past that entry
    /// so the next id lines up.
    /// </summary>
    public static bool net_r2c_snapshot(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int id = pPacket.ReadInt();
        CGameWorld.MainRole().ReadSnapShotAsMainRole(pPacket);

        int roleCount = pPacket.ReadShort();
        for (int i = 0; i < roleCount; i++)
        {
            id = pPacket.ReadInt();
            IcRole pRole = CGameWorld.GetRoleManager().GetRole(id);

            if (pRole != null)
            {
                pRole.ReadSnapShot(pPacket);
            }
            else
            {
                IcRole newRole = new IcRole();
                newRole.ReadSnapShot(pPacket);
                newRole = null;
            }
        }

        return true;
    }

    /// <summary>
    /// The server's grid position is kept on the role and converted to a world position with a
    /// raycast height before teleporting. The main role also drops its attack target and selection.
    /// When the role is unknown, the coordinates stay unread.
    /// </summary>
    public static bool net_r2c_teleport(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int id = pPacket.ReadInt();
        IcRole pRole = CGameWorld.GetRoleManager().GetRole(id);
        if (pRole != null)
        {
            int x = pPacket.ReadShort();
            int y = pPacket.ReadShort();
            pRole.m_serverPositionX = x;
            pRole.m_serverPositionZ = y;
            Vector3 v3 = CGameWorld.GetSceneManager().GetPosition(x, y,eMapHeightType.raycast);
            pRole.TelePort(v3);
            if (id == CGameWorld.MainRole().m_iId)
            {
                CGameWorld.MainRole().SetAttackTarget(null);
                CGameWorld.MainRole().SelectedRole(null);
            }
        }
        return true;
    }

    /// <summary>
    /// A remote-login notice only clears the reconnect and login-complete flags. Every other code
    /// makes the game handler clear everything.
    /// </summary>
    public static bool net_r2c_leave_game(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        short cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (int)EToClientMsg.MSG_REMOTE_LOGIN:
                CGameWorld.GetApp().m_bReconnect = false;
                CGameWorld.GetApp().LoginAllOk = false;
                break;
            default:
                CGameWorld.GetGameHandler().ClearAll(true);
                break;
        }

        return true;
    }

    /// <summary>
    /// Equipment, skill and servant-team results. Most cases close a typed wait or use
    /// WaitCloseNow, read a result, and refresh whichever related panels are open.
    /// </summary>
    public static bool net_r2c_pet_command(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        short cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // On Msg_Sys_OK the packet carries a backpack position and a target id, where 0 means
            // the main role. A servant target first checks UI tasks. The item is then given to the
            // target's equip box and the views refresh. Only a main-role target updates the
            // combat-power display.
            case (sbyte)EToClientMsg.Msg_PutOn_Item_Success:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGiveItem);
                EToClientMsg result = (EToClientMsg)pPacket.ReadSByte();
                if (result == EToClientMsg.Msg_Sys_OK)
                {

                    int backPos = pPacket.ReadInt();
                    int petId = pPacket.ReadInt();
                    IcRole pPet = (petId == 0) ? CGameWorld.MainRole() : CGameWorld.MainRole().GetServantByDataId(petId);
                    if (pPet != null)
                    {
                        CIsObject pItem = CGameWorld.MainRole().GetBackPack().QueryItemId(backPos);
                        if (pItem != null)
                        {
                            if (pPet.GetPlayerType() == ERoleType.EROLE_SERVANT)
                            {
                                CGameWorld.GetTaskManager().CheckFinishedUITask();
                            }
                            pPet.GetEquipBox().GivePetItem(pItem, false, true);
                            pPet.ShowTishi();

                            if (IcCommonUIManager.Instance.BackContainerUI != null)
                            {
                                IcCommonUIManager.Instance.BackContainerUI.UpdateBackPack(-1, -1);
                            }

                            if (IcCommonUIManager.Instance.RolePanelManage != null)
                            {
                                IcCommonUIManager.Instance.RolePanelManage.UpdateInfo();
                            }
                            else if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                            {
                                IcCommonUIManager.Instance.MerCenaryPanelManage.Refresh();
                            }

                            if (IcCommonUIManager.Instance.CityHandUIManage != null)
                            {
                                IcCommonUIManager.Instance.CityHandUIManage.UpdateCheckNewItem();
                            }

                            if (petId == 0)
                            {
                                int zhanli = CGameWorld.MainRole().GetZhanLi();
                                IcCommonUIManager.Instance.TaskStateUI.SetZhanLiUp(zhanli);
                                IcCommonUIManager.Instance.TaskStateUI.RoleZhanLi = zhanli;
                            }
                            if (IcCommonUIManager.Instance.CityHandUIManage != null)
                            {
                                IcCommonUIManager.Instance.CityHandUIManage.ShowSwitchPromt();
                            }
                        }
                    }
                }
                else
                {
                    Language.ShowToClientMsg(result);
                }
                break;

            // The equip part byte is read only when the main role exists. The item in that part is
            // dropped from the main role's equip box and the views refresh only when one was
            // there.
            case (sbyte)(EToClientMsg.Msg_Get_Off_Item):
                IcRole pPetRole = CGameWorld.MainRole();
                if (pPetRole != null)
                {
                    int equiptypeid = pPacket.ReadSByte();

                    CIsObject pItemObj = pPetRole.GetEquipBox().DeadDropItem((EEquipPart)equiptypeid);
                    if (pItemObj != null)
                    {
                        if (IcCommonUIManager.Instance.RolePanelManage != null)
                        {
                            IcCommonUIManager.Instance.RolePanelManage.UpdateInfo();
                        }

                        IcCommonUIManager.Instance.CloseItemInfo();

                    }

                }
                break;
            // On Msg_Sys_OK a target id and an equip part byte follow. The UI refreshes only when
            // the target has an item in that part.
            case (sbyte)EToClientMsg.Msg_Get_Item_Success:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetItem);
                EToClientMsg result1 = (EToClientMsg)pPacket.ReadSByte();
                if (result1 == EToClientMsg.Msg_Sys_OK)
                {
                    int petId = pPacket.ReadInt();
                    IcRole pPet = (petId == 0) ? CGameWorld.MainRole() : CGameWorld.MainRole().GetServantByDataId(petId);
                    if (pPet != null)
                    {
                        int petEquipType = pPacket.ReadSByte();
                        CIsObject pItemObj_1 = pPet.GetEquipBox().GetPetItem((EEquipPart)petEquipType, false);
                        if (pItemObj_1 != null)
                        {
                            if (IcCommonUIManager.Instance.BackContainerUI != null)
                            {
                                IcCommonUIManager.Instance.BackContainerUI.UpdateBackPack(-1, -1);
                            }
                            if (IcCommonUIManager.Instance.RolePanelManage != null)
                            {
                                IcCommonUIManager.Instance.RolePanelManage.UpdateInfo();
                            }
                            else if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                            {
                                IcCommonUIManager.Instance.MerCenaryPanelManage.Refresh();
                            }


                            if (IcCommonUIManager.Instance.CityHandUIManage != null)
                            {
                                IcCommonUIManager.Instance.CityHandUIManage.ShowSwitchPromt();
                            }


                            IcCommonUIManager.Instance.CloseItemInfo();

                        }
                    }
                }
                else
                {
                    Language.ShowToClientMsg(result1);
                }
                break;
            case (sbyte)(EToClientMsg.Msg_skill_forget):
                {
                    CGameWorld.GetApp().WaitCloseNow();
                    
                    int skillIdEx = pPacket.ReadShort();
                    IcRole npc = CGameWorld.MainRole();
                    if (npc != null)
                    {
                        npc.DeleteItemSkill(skillIdEx);
                        if (IcShowAllSkill.Instance!=null)
                        {
                            IcShowAllSkill.Instance.UpdateInfo();
                        }
                    }
                }
                break;
            // A failed result shows its text and returns true without reading further. On success
            // the burst count is set and the skill is re-levelled at its current level. The shown
            // gain is taken after LevelUpTo: going from 2 to 5 shows 3.
            case (sbyte)(EToClientMsg.Msg_skill_IncrRate):
                {
                    CGameWorld.GetApp().WaitCloseNow();
                    EToClientMsg SkillResult = (EToClientMsg)pPacket.ReadSByte();
                    if (SkillResult != EToClientMsg.Msg_Sys_OK) {
                        Language.ShowToClientMsg(SkillResult);
                        return true;
                    }
                    int skillIdEx = pPacket.ReadShort();
                    int baoTmp = pPacket.ReadByte();
                    CSkillContainer pPls = CGameWorld.MainRole().GetPSkill();
                    if (pPls == null)
                        return false;

                    CBaseSkill pSkillEx = null;


                    pSkillEx = pPls.FindSkill(skillIdEx);

                    if (pSkillEx)
                    {
                        int preBao = pSkillEx.m_iBaoNum;
                        pSkillEx.m_iBaoNum = baoTmp;
                        pSkillEx.LevelUpTo(pPls.GetOwner(), pSkillEx.m_iLevel);
                        preBao = pSkillEx.m_iBaoNum - preBao;
                        string str = pSkillEx.GetName() + Language.Get("SkillBaoUp") + preBao.ToString();
                        IcMessageQueue.PushMessage(str);
                    }
                }
                break;

            // An exp int is present only for skill ids 401 to 799. Ids 400 and 800 carry none, so
            // the exp read must follow this same range.
            case (sbyte)(EToClientMsg.Msg_Skill_Learn):
                {
                    CGameWorld.GetApp().WaitCloseNow();
                    EToClientMsg SkillResult = (EToClientMsg)pPacket.ReadSByte();
                    if (SkillResult != EToClientMsg.Msg_Sys_OK)
                    {
                        Language.ShowToClientMsg(SkillResult);
                        return true;
                    }
                    int skillIdEx = pPacket.ReadShort();
                    int level = pPacket.ReadByte();
                    long exp = 0;
                    if (skillIdEx > 400 && skillIdEx < 800)
                    {
                        exp = pPacket.ReadInt();
                    }
                    
                    IcRole pPlayer = CGameWorld.MainRole();
                    if (pPlayer != null)
                    {
                        IcAudioSystem.Instance.PlaySound("qiang01.wav");
                        pPlayer.LearnSkill(skillIdEx, level, exp);
                        if (IcShowAllSkill.Instance != null)
                        {
                            IcShowAllSkill.Instance.UpdateInfo();
                        }
                    }
                }
                break;
            // Re-levels the skill to the given level and resets its exp to 0. A missing skill
            // container returns false with the rest of the packet already read.
            case (sbyte)(EToClientMsg.Msg_skill_upto):
                {
                    CGameWorld.GetApp().WaitCloseNow();
                    int skillIdEx = pPacket.ReadShort();
                    int level = pPacket.ReadByte();
                    CSkillContainer pPls = CGameWorld.MainRole().GetPSkill();
                    if (pPls == null)
                        return false;

                    CBaseSkill pSkillEx = null;


                    pSkillEx = pPls.FindSkill(skillIdEx);

                    
                    if (pSkillEx)
                    {
                        pSkillEx.LevelUpTo(pPls.GetOwner(), level);
                        pSkillEx.m_iExp = 0;
                        string str = pSkillEx.GetName() + Language.Get("SkillLevelUp");
                        IcMessageQueue.PushMessage(str);
                    }
                }
                break;
            // Removes the given servant index from the main role's fight list, then tells the
            // panel to flip its fight button with 1.
            case (int)(EToClientMsg.Msg_Join_OpenTriggerId):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
                if (CGameWorld.MainRole() != null)
                {
                    long index = pPacket.ReadInt();
                    CGameWorld.MainRole().RemoveServantToFightList(index);
                }
                if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                {
                    IcCommonUIManager.Instance.MerCenaryPanelManage.FujiangShuxingFightBtnBack(1);
                }
                break;
            // Only a non-negative position carries the index and the following int, which is
            // stored as EPSA_YuanLiGongJi. The panel then flips its button with 0 and is closed,
            // and its role references are dropped.
            case (int)(EToClientMsg.Msg_Join_CloseTriggerId):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
                if (CGameWorld.MainRole() != null)
                {
                    short mopokeStrat = pPacket.ReadShort();
                    if (mopokeStrat >= 0)
                    {
                        long index = pPacket.ReadInt();
                        CGameWorld.MainRole().AddServantToFightList(mopokeStrat, index);
                        int Outlines = pPacket.ReadInt();
                        CGameWorld.MainRole().SetSaveAttr((int)EPlayerSaveAttr.EPSA_YuanLiGongJi, Outlines);

                    }
                }
                if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                {
                    IcCommonUIManager.Instance.MerCenaryPanelManage.FujiangShuxingFightBtnBack(0);
                    IcCommonUIManager.Instance.DeleteWindow("mercenarypanel", true);
                    IcCommonUIManager.Instance.m_itemInfoRole = null;
                    IcCommonUIManager.Instance.m_czRecordRole = null;
                }

                break;
            // The third int is stored as EPSA_YuanLiGongJi. The dead servant is flagged for its
            // death animation and removed from the fight list.
            case (int)(EToClientMsg.Msg_Summon_Dead):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
                int outsideid = pPacket.ReadInt();
                int ls = pPacket.ReadInt();
                int deadexp = pPacket.ReadInt();
                IcRole oo = CGameWorld.GetRoleManager().GetRole(outsideid);
                if (oo != null)
                {
                    oo.m_bDeadAni = true;
                }

                if (CGameWorld.MainRole() != null)
                {
                    CGameWorld.MainRole().RemoveServantToFightList(outsideid);
                    CGameWorld.MainRole().SetSaveAttr((int)EPlayerSaveAttr.EPSA_YuanLiGongJi, deadexp);
                }
                if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                {
                    IcCommonUIManager.Instance.MerCenaryPanelManage.FujiangShuxingFightBtnBack(1);
                }
                ls++;
                break;
            // A success carries a role type id and a new level byte. The upgrade popup opens only
            // for a positive id that is one of the main role's servants.
            case (int)(EToClientMsg.Msg_Update_BaseServantAttr):
                EToClientMsg result3 = (EToClientMsg)pPacket.ReadSByte();
                if (result3 == EToClientMsg.Msg_Sys_OK)
                {

                    int roleTypeId = pPacket.ReadInt();
                    int newLvlTmp = pPacket.ReadByte();
                    if (null != IcCommonUIManager.Instance.MerCenaryPanelManage)
                    {
                        IcAudioSystem.Instance.PlaySound("qiang01.wav");
                       IcCommonUIManager.Instance.MerCenaryPanelManage.FujiangShengPinBack(roleTypeId, newLvlTmp);
                    }

                    IcRole role = (roleTypeId > 0) ? CGameWorld.MainRole().GetServantByDataId(roleTypeId) : null;
                    if (null != role)
                    {
                        IcCommonUIManager.Instance.m_ePetUpType = IcPetUpShow.EUpType.zhuanzhi;
                        IcCommonUIManager.Instance.m_pPetUpRole = role;
                        CGameWorld.GetUIManager().AddWindow("UiPetUp", 0.0f, true);
                    }


                }
                break;
            // Each open panel reads from the packet's current position, in this order, so when
            // both panels are open the second starts where the first stopped.
            case (sbyte)EToClientMsg.Msg_Join_Update_StarLvl:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpStar);
                if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                {
                    IcAudioSystem.Instance.PlaySound("qiang01.wav");
                    IcCommonUIManager.Instance.MerCenaryPanelManage.StarUpBack(pPacket);
                }
                if (IcCommonUIManager.Instance.RolePanelManage != null)
                {
                    IcAudioSystem.Instance.PlaySound("qiang01.wav");
                    IcCommonUIManager.Instance.RolePanelManage.TransferBack(pPacket);
                }
                if (IcCommonUIManager.Instance.CityHandUIManage != null)
                {
                    IcCommonUIManager.Instance.CityHandUIManage.ShowSwitchPromt();
                }
                break;
            // Stores the int as EPSA_YuanLiGongJi and removes every servant before the panel is
            // closed.
            case (sbyte)EToClientMsg.Msg_ChangeServantTalent:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
                    int classId = pPacket.ReadInt();
                    CGameWorld.MainRole().SetSaveAttr((int)EPlayerSaveAttr.EPSA_YuanLiGongJi, classId);
                    CGameWorld.MainRole().RemoveServantAll();
                    if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MerCenaryPanelManage.FujiangShuxingFightBtnBack(1);
                        IcCommonUIManager.Instance.DeleteWindow("mercenarypanel", true);
                    }
                }
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Scene changes. The server grid position is stored and converted before ChangeToMap runs, and
    /// the monster list from the old map is cleared afterwards.
    /// </summary>
    public static bool net_r2c_change_scene(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        short cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (int)EToClientMsg.Msg_ChangeScene:
                int mapId = pPacket.ReadShort();
                int x = pPacket.ReadShort();
                int y = pPacket.ReadShort();
                CGameWorld.MainRole().m_serverPositionX = x;
                CGameWorld.MainRole().m_serverPositionZ = y;
                CGameWorld.MainRole().m_initPosition = CGameWorld.GetSceneManager().GetPosition(x, y);
                CGameWorld.GetSceneManager().ChangeMapCloseAuto();
                CGameWorld.GetSceneManager().ChangeToMap(mapId, true, false);
                CGameWorld.GetTaskManager().m_oAllMapMon.Clear();
                break;
            case (int)EToClientMsg.Msg_CopyMapFull:
                string strMsg = Language.Get("No_CopyMap");
                IcMessageQueue.PushMessage(strMsg);
                break;

            case (int)(EToClientMsg.Msg_Scene_Hide_Plane):
                CGameWorld.GetUIManager().ChangeToMain(true);
                break;

            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Rich-man PK room events and reward lists. The TeSe wait closes for every packet after the
    /// null check, before any case runs.
    /// </summary>
    public static bool net_r2c_dungeon(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;


        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeTeSe);
        short cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (int)(EToClientMsg.Msg_Fuhao_Reason_PkResult):
                if (CGameWorld.GetFuMoPKDataManager() != null)
                    CGameWorld.GetFuMoPKDataManager().ReadPKResultJiLu(pPacket);
                break;
            // The four ints are read only to move past them.
            case (int)(EToClientMsg.Msg_Fuhao_StartMoney):
                int all = pPacket.ReadInt();
                int allE = pPacket.ReadInt();
                int lose = pPacket.ReadInt();
                int loseE = pPacket.ReadInt();
                break;

            case (int)(EToClientMsg.Msg_Fuhao_PayerYaFen):
                if (CGameWorld.GetFuMoPKDataManager() != null)
                    CGameWorld.GetFuMoPKDataManager().PayerYaFen(pPacket);
                break;
            case (int)(EToClientMsg.Msg_Fuhao_ClickBegintToPay):
                int time = pPacket.ReadInt();
                if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
                {
                    IcCommonUIManager.Instance.m_fuMoPKBetUIManager.ServerForNextYaFen(time);
                }
                break;

            case (int)(EToClientMsg.Msg_Fuhao_Broadcast_WinMoney):
                if (CGameWorld.GetFuMoPKDataManager() != null)
                    CGameWorld.GetFuMoPKDataManager().PayerWinFen(pPacket);
                break;

            case (int)(EToClientMsg.Msg_Fuhao_Notice_Out_Room):
                int outdataId = pPacket.ReadInt();
                if (CGameWorld.GetFuMoPKDataManager() != null)
                    CGameWorld.GetFuMoPKDataManager().PlayerLeaveRoom(outdataId);
                break;

            case (int)(EToClientMsg.Msg_Fuhao_Notice_In_Room):
                if (CGameWorld.GetFuMoPKDataManager() != null)
                    CGameWorld.GetFuMoPKDataManager().ReadIntoRoom(pPacket);
                break;

            // The new player is parsed from the packet, added to the PK data, and shown in the bet
            // UI when it is open.
            case (int)(EToClientMsg.Msg_Fuhao_Player_Add_Room):
                IcFuMoPlayerItemData playerData = new IcFuMoPlayerItemData();
                playerData.ReadCmd(pPacket);
                CGameWorld.GetFuMoPKDataManager().AddPlayer(playerData);
                if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
                {
                    IcCommonUIManager.Instance.m_fuMoPKBetUIManager.PlayerInToRoom(playerData);
                }
                break;

            case (int)(EToClientMsg.Msg_Fuhao_Reason_PlayerFightResult):
                if (CGameWorld.GetFuMoPKDataManager() != null)
                    CGameWorld.GetFuMoPKDataManager().ReadPKFightAwardData(pPacket);
                if (IcCommonUIManager.Instance.MainCityManage != null)
                {
                    IcCommonUIManager.Instance.MainCityManage.TongbuLuckTime();
                }
                break;

            case (int)(EToClientMsg.Msg_Fuhao_CanKaiPai):
                    if (CGameWorld.GetFuMoPKDataManager() != null)
                        CGameWorld.GetFuMoPKDataManager().KaiPai(pPacket);
                    break;


            // The result's text is shown first. Hour and minute are read in either case, and
            // panels are updated only when the result is 0.
            case (int)(EToClientMsg.Msg_Fuhao_CanNotBaoMing):
                int resault = pPacket.ReadSByte();
                Language.ShowToClientMsg((EToClientMsg)resault);
                int hour = pPacket.ReadShort();
                int min = pPacket.ReadInt();
                if (resault == 0)
                {
                    if (IcCommonUIManager.Instance.IcActivePlaneManage != null)
                    {
                        IcCommonUIManager.Instance.IcActivePlaneManage.ShowCanNotBaomingResult(hour, min);
                    }
                    if (IcCommonUIManager.Instance.ChatUIManage != null)
                    {
                        IcCommonUIManager.Instance.ChatUIManage.ShowCanNotBaomingResult(hour, min);
                    }
                }
                break;
            case (int)(EToClientMsg.Msg_Award_Item):
                {
                    short mapId = pPacket.ReadShort();
                    // Reward list of awardCount entries, each a type short and a count int. The
                    // arrays are sized exactly by the count byte.
                    int awardCount = pPacket.ReadByte();

                    int[] _type = new int[awardCount];
                    int[] _num = new int[awardCount];

                    for (int i = 0; i < awardCount; i++)
                    {
                        _type[i] = pPacket.ReadShort();
                        _num[i] = pPacket.ReadInt();
                    }

                    // The arrays are parallel: index i pairs a reward type with its count. They
                    // are handed over before the panel opens.
                    IcShowGetAward.Getready(_type, _num, false);
                    IcCommonUIManager.Instance.OpenGetAwardPanel();
                   
                }
                break;
            default:
                break;
        }
        return true;
    }
    #endregion

    /// <summary>
    /// The sociality data reads the whole packet, and its result becomes this handler's result.
    /// </summary>
    public static bool net_l2c_friend_command(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        return CGameWorld.GetSocialityData().ReceFriendData(pPacket);
    }


    /// <summary>
    /// Shop results: VIP shop purchases and refreshes, limited-shop data, NPC purchases, skill
    /// exchange and gold exchange.
    /// </summary>
    public static bool net_r2c_shop_item(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // A data id of -1 means the local quota data is out of date. A fresh copy is requested
            // and false is returned with the rest unread. Result 1 is success.
            case (sbyte)EToClientMsg.Msg_Buy_Item_Vipshop:
                {
                    short data_id = pPacket.ReadShort();
                    if (data_id == -1)
                    {
                        CGameWorld.GetItemManager().SendGetMallQuotaData();
                        return false;
                    }
                    sbyte result = pPacket.ReadSByte();
                    int remain_num = pPacket.ReadShort();

                    if (result == 1)
                    {
                        stVipShopData stTmp = CGameWorld.GetItemManager().GetVipShopItem(data_id);
                        if(stTmp!=null && IcCommonUIManager.Instance.TextEffectUIManage!=null)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.UpdateAddStuff();
                        }


                        if (null != IcCommonUIManager.Instance)
                        {
                            IcCommonUIManager.Instance.Refresh();
                        }
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_BuyFail"));
                    }
                }
                break;

            // Unlike the purchase case, both shorts are read before the -1 test. On success the
            // restriction UI refreshes that entry with the new count.
            case (sbyte)(EToClientMsg.Msg_Refresh_ShopItem_VipShop):
                {
                    short data_id = pPacket.ReadShort();
                    short update_num = pPacket.ReadShort();

                    if (data_id == -1)
                    {
                        CGameWorld.GetItemManager().SendGetMallQuotaData();
                        return false;
                    }

                    sbyte result = pPacket.ReadSByte();
                    if (result == 1)
                    {
                        if (IcRestriction.Instance)
                        {
                            IcRestriction.Instance.Refresh(data_id, update_num);
                        }

                        stVipShopData stTmp = CGameWorld.GetItemManager().GetVipShopItem(data_id);
                        if (stTmp != null && IcCommonUIManager.Instance.TextEffectUIManage != null)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.UpdateAddStuff();
                        }

                        if (IcCommonUIManager.Instance != null)
                        {
                            IcCommonUIManager.Instance.Refresh();
                        }
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_BuyFail"));
                    }
                }
                break;

            case (sbyte)(EToClientMsg.Msg_Get_Vipshop_Time):
                {
                    CGameWorld.GetItemManager().ReadLimitShopData(pPacket);
                }
                break;
            // Closes the NPC-shop wait, and only a byte other than 1 shows a failure.
            case (sbyte)EToClientMsg.Msg_Buy_Item_Success:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeNpcShopBuy);
                int isBuy = pPacket.ReadByte();
                if (isBuy != 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_BuyFail"));
                }
                break;
            case (sbyte)(EToClientMsg.Msg_MenpaiSkillChange_Success):
                int isDui = pPacket.ReadByte();
                if (isDui == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("ForSuccessful"));
                    if (IcCommonUIManager.Instance.ExchangeSkillUiManage != null)
                    {
                        IcCommonUIManager.Instance.ExchangeSkillUiManage.Refresh() ;
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("ForFailure"));
                }
                break;
            // Exactly three entries follow, each a short, an int and a byte. The exchange window
            // is opened when it is not yet present and then opened for display, and the
            // gold-exchange wait closes afterwards.
            case ((sbyte)(EToClientMsg.Msg_GoldChange_List_Ok)):
                for (int i = 0; i < 3; i++)
                {
                    IcGoldExchange.m_iMercenaryId[i] = pPacket.ReadShort();
                    IcGoldExchange.m_iPrice[i] = pPacket.ReadInt();
                    int iLevel = pPacket.ReadByte();//这是佣兵的当前等级，应该没用
                    iLevel++;
                }

                Debug.LogError(IcGoldExchange.Instance);
                if (IcGoldExchange.Instance == null)
                {
                    IcCommonUIManager.Instance.OpenWindow("GoldExchangeUI", false, true);
                    IcGoldExchange.Instance.Open();
                }
                else
                {
                    IcGoldExchange.Instance.Open();
                }
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGoldEx);
                break;
            case ((sbyte)(EToClientMsg.Msg_GoldExchange_Ok)):
                int iTemp2 = pPacket.ReadByte();
                if (iTemp2 == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("EToClientMsg_210"));
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("EToClientMsg_211"));
                }
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGoldEx);
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Achievement and activity data. The get-item wait closes for every non-null packet.
    /// </summary>
    public static bool net_r2c_chengjiu(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetItem);
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)EToClientMsg.Msg_Huoyue_ChengjiuCondition_OK:
                int type = pPacket.ReadShort();
                int triggerId = pPacket.ReadInt();
                CGameWorld.GetHuoYueData().GetNewChengjiu(type, triggerId, 0, true);
                break;
            // On Msg_Sys_OK an activity type short follows and its award is marked received. Other
            // results show the raw code in a message.
            case (sbyte)EToClientMsg.Msg_Huoyue_ChengjiuFinishDegree_OK:
                EToClientMsg res2 = (EToClientMsg)pPacket.ReadSByte(); if (res2 == EToClientMsg.Msg_Sys_OK)
                {
                    int huoYueType = pPacket.ReadShort();
                    CGameWorld.GetHuoYueData().GetAwardOk(huoYueType);
                }
                else
                {
                    string str = string.Format("成就error: {0}", res2);
                    IcMessageQueue.PushMessage(str);
                }
                break;
            // A count short, then entries of short, int and sbyte. Each entry is registered
            // without notification and also recorded in the old-achievement dictionary.
            case (sbyte)EToClientMsg.Msg_Huoyue_InitHuoyueDefine:
                int num_cj = pPacket.ReadShort();
                for (int i = 0; i < num_cj; i++)
                {
                    int chengjiuType = pPacket.ReadShort();
                    int chengJiuTriggerId = pPacket.ReadInt();
                    int cg_isFinish = pPacket.ReadSByte();
                    CGameWorld.GetHuoYueData().GetNewChengjiu(chengjiuType, chengJiuTriggerId, cg_isFinish, false);
                    CGameWorld.GetHuoYueData().GetOldChengjiuDic(chengjiuType, chengJiuTriggerId, cg_isFinish); 
                }
                break; 
            case (sbyte)EToClientMsg.Msg_Huoyue_UpdateHuoyueInfo:
                if (CGameWorld.GetHuoYueData() != null)
                {
                    CGameWorld.GetHuoYueData().UpdateHuoYueInfo(pPacket);
                }
                break;
            case (sbyte)EToClientMsg.Msg_Huoyue_SendAllHuoyueInfo:
                if (CGameWorld.GetHuoYueData() != null)
                {
                    CGameWorld.GetHuoYueData().ReadAllHuoYueInfo(pPacket);
                }
                break;
            case (sbyte)EToClientMsg.Msg_Huoyue_AwardGetFlag:
                if (CGameWorld.GetHuoYueData() != null)
                {
                    CGameWorld.GetHuoYueData().UpdateState(pPacket);
                }
                break;
            default:
                IcLog.LogError("unhandled r2c_chengjiu command = " + cmd);
                break;
        }
        return true;
    }

    /// <summary>
    /// The chat data reads the whole packet.
    /// </summary>
    public static bool net_l2c_chat(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetUIManager().GetChatUIData().SetChatInfo(pPacket);
        return true;
    }

    /// <summary>
    /// This and the following fight handlers check for a null packet and pass the whole packet to
    /// one fight-manager reader.
    /// </summary>
    public static bool net_r2c_use_skill(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetFightManager().RecvUseSkill(pPacket);
        return true;
    }

    public static bool net_r2c_effect_list(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetFightManager().RecvEffectList(pPacket);
        return true;
    }

    public static bool net_r2c_show_other_type(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetFightManager().RecvShowOtherType(pPacket);
        return true;
    }

    public static bool net_r2c_relive(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetFightManager().RecvRelive(pPacket);
        return true;
    }

    /// <summary>
    /// The first int is read and left unused. The main role is resurrected and teleported to the
    /// given grid position only when it is dead or in its die animation. Otherwise the coordinates
    /// are read and ignored.
    /// </summary>
    public static bool net_r2c_relive2(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int type = pPacket.ReadInt();
        type ++;
        int x = pPacket.ReadShort();
        int z = pPacket.ReadShort();
        if (CGameWorld.MainRole().IsInAnimatorState(eAnimatorState.die)||!CGameWorld.MainRole().IsAlive())
        {
            CGameWorld.MainRole().Resurrect();
            Vector3 temp_z = CGameWorld.GetSceneManager().GetPosition(x, z);
            CGameWorld.MainRole().TelePort(temp_z);
        }

        return true;
    }

    public static bool net_r2c_update_state_attr(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetFightManager().RecvUpdateStateAttr(pPacket);
        return true;
    }

    public static bool net_r2c_skill_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetFightManager().RecvSkillHp(pPacket);
        return true;
    }

    public static bool net_r2c_teshu_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetFightManager().RecvTeshuHp(pPacket);
        return true;
    }

    /// <summary>
    /// The role manager reads the whole level-up packet.
    /// </summary>
    public static bool net_r2c_level_up(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetRoleManager().ReadRoleUp(pPacket);
        return true;
    }

    public static bool net_r2c_killed(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetFightManager().RecvKilled(pPacket);
        return true;
    }

    /// <summary>
    /// The main role's skill container reads the skill-up data. When the role or container is
    /// missing, nothing is read.
    /// </summary>
    public static bool net_r2c_skill_up(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        IcRole pPlayer = CGameWorld.MainRole();
        if (pPlayer != null && pPlayer.GetPSkill() != null)
        {
            pPlayer.GetPSkill().RecvSkillUp(pPacket);
        }

        return true;
    }


    /// <summary>
    /// These three pass the fight manager's own result straight back to the caller.
    /// </summary>
    public static bool net_r2c_begin_see(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        return CGameWorld.GetFightManager().RecvBeginSee(pPacket);
    }

    public static bool net_r2c_end_see(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        return CGameWorld.GetFightManager().RecvEndSee(pPacket);
    }

    public static bool net_r2c_show_type(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        return CGameWorld.GetFightManager().RecvShowType(pPacket);
    }

    /// <summary>
    /// The team manager reads the whole packet.
    /// </summary>
    public static bool net_r2c_team(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetTeamManager().RecvR2CTeam(pPacket);
        return true;
    }

    /// <summary>
    /// Further events: new mercenaries, election teams, a voting activity, city capture and
    /// skill-book results.
    /// </summary>
    public static bool net_r2c_new_2_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // A mercenary found by type id shows the get popup and a message, then returns early.
            // When it is not found, control breaks without a message.
            case (sbyte)(EToClientMsg.Msg_GetNextMercenary_Success):
                short dataId = pPacket.ReadShort();
                IcRole roleTmp = CGameWorld.MainRole().FindServantByTypeId(dataId);
                if (roleTmp != null)
                {
                    string strTip = string.Format(Language.Get("Tips_GetServant"), roleTmp.GetName());

                    IcCommonUIManager.Instance.m_ePetUpType = IcPetUpShow.EUpType.get;
                    IcCommonUIManager.Instance.m_pPetUpRole = roleTmp;
                    CGameWorld.GetUIManager().AddWindow("UiPetUp", 0.0f, true);

                    IcMessageQueue.PushMessage(strTip);
                    return true;
                }
                break;
            // Two lists follow, the first team then the second. Each is a count byte followed by
            // entries of an id int and a name string, stored by id. JudgeTeam runs after both
            // lists have been read.
            case (sbyte)(EToClientMsg.Msg_Activity_Record_Election):
                IcActiiveDateManage act = CGameWorld.GetActiveDataManage();
                act.ClearTeamInfo();

                for (sbyte j = 0; j < 2; j++)
                {
                    // count and i share one sbyte declaration, and the count is read once, at loop
                    // start.
                    for (sbyte count = pPacket.ReadSByte(), i = 0; i < count; i++)
                    {
                        int datatH = pPacket.ReadInt();
                        string teamName = pPacket.ReadString();
                        if (j == 0)
                        {
                            CGameWorld.GetActiveDataManage().m_FirstTeam[datatH] = teamName;
                        }
                        else
                        {
                            CGameWorld.GetActiveDataManage().m_SecondTeam[datatH] = teamName;
                        }
                    }
                }
                CGameWorld.GetActiveDataManage().JudgeTeam();
                break;
            case (sbyte)(EToClientMsg.Msg_Update_BestGirl):
                int lastDataId = pPacket.ReadInt();
                int thisDataId = pPacket.ReadInt();
                if (IcCommonUIManager.Instance.TeseUIManage != null)
                {
                    IcCommonUIManager.Instance.TeseUIManage.EndTeseHuodong(lastDataId, thisDataId);
                }
                break;
            case (sbyte)(EToClientMsg.Msg_Update_Score):
                int roleHave = pPacket.ReadInt();
                int scroeHave = pPacket.ReadShort();
                CGameWorld.GetActiveDataManage().m_teseSt.m_iroleId = roleHave;
                CGameWorld.GetActiveDataManage().m_teseSt.m_iGetFenshu = scroeHave;

                if (IcCommonUIManager.Instance.TeseUIManage!=null)
                {
                    IcCommonUIManager.Instance.TeseUIManage.GetScore(roleHave, scroeHave);
                }
                break;
            case (sbyte)(EToClientMsg.Msg_Update_Topic):
                string contentHave = pPacket.ReadString();
                CGameWorld.GetActiveDataManage().m_teseSt.m_timuInfo = contentHave;
                if (IcCommonUIManager.Instance.TeseUIManage != null)
                {
                    IcCommonUIManager.Instance.TeseUIManage.ShowTimuInfo();
                }
                break;
            case (sbyte)(EToClientMsg.Msg_Update_RolePlay)://角色阵营
                int roleInfo = pPacket.ReadInt();
                sbyte classInfo = pPacket.ReadSByte();
                CGameWorld.GetActiveDataManage().m_teseSt.m_iroleId = roleInfo;
                CGameWorld.GetActiveDataManage().m_teseSt.m_iShenfen = classInfo;
                CGameWorld.GetActiveDataManage().getMyShenfenIsNeijian();
                break;
            // The response byte picks the layout. 0 is a cooldown in milliseconds, converted to
            // seconds only when the panel is open. 1 and 2 carry an id and a byte for win or loss.
            // 3 carries an id and a vote count. 4 carries only a byte and ends the vote with id 0.
            case (sbyte)(EToClientMsg.Msg_Update_Vote):
                {
                    sbyte responds = pPacket.ReadSByte();

                    if (responds == 0)//冷却时间
                    {
                        int coolTime = pPacket.ReadInt();
                        
                        if (IcCommonUIManager.Instance.TeseUIManage != null)
                        {
                            coolTime = coolTime/1000;
                            IcCommonUIManager.Instance.TeseUIManage.GetToupiaoDaojishi(coolTime);
                        }
                    }
                    else if (responds == 1)//成功得奖
                    {
                        int dataidTmp = pPacket.ReadInt();
                        sbyte positionAndPeople = pPacket.ReadSByte();

                        if (IcCommonUIManager.Instance.TeseUIManage != null)
                        {
                            IcCommonUIManager.Instance.TeseUIManage.GetToupianPlaneOpen(false);
                            IcCommonUIManager.Instance.TeseUIManage.ShowTouEnd(dataidTmp, positionAndPeople, true);
                        }
                    }
                    else if (responds == 2)//未中奖
                    {
                        int dataidTmp = pPacket.ReadInt();
                        sbyte positionAndPeople = pPacket.ReadSByte();

                        if (IcCommonUIManager.Instance.TeseUIManage != null)
                        {
                            IcCommonUIManager.Instance.TeseUIManage.GetToupianPlaneOpen(false);
                            IcCommonUIManager.Instance.TeseUIManage.ShowTouEnd(dataidTmp, positionAndPeople, false);
                        }
                    }
                    else if (responds == 3)//实时信息
                    {
                        int dataidTmp = pPacket.ReadInt();
                        int voteNumber = pPacket.ReadInt();
                        
                        if (IcCommonUIManager.Instance.TeseUIManage != null)
                        {
                            IcCommonUIManager.Instance.TeseUIManage.ShowWhoTouWho(dataidTmp, voteNumber);
                        }
                    }
                    else if (responds == 4)
                    {
                        sbyte positionAndPople = pPacket.ReadSByte();
                        if (IcCommonUIManager.Instance.TeseUIManage != null)
                        {
                            IcCommonUIManager.Instance.TeseUIManage.GetToupianPlaneOpen(false);
                            IcCommonUIManager.Instance.TeseUIManage.ShowTouEnd(0, positionAndPople, false);
                        }
                    }
                }
                break;
            // Only behaviour 1 acts. When the data id is the main role's own, it shows the kicked
            // text. Otherwise the normal callback receives the id.
            case (sbyte)EToClientMsg.Msg_GVE_Team_Prompt:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                int behaver = pPacket.ReadSByte();
                int data = pPacket.ReadInt();
                if (behaver == 1)
                {
                    if (data == CGameWorld.MainRole().m_iDataId)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_YouBeiTiChuDuoChengHuoDong"));
                    }
                    else
                    {
                        CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal, data);
                    }
                }
                break;
            // The crystal role is renamed to a localized prefix, a colon and the new guild name.
            // If the main role is targeting type id 6563, its target info is closed. The capture
            // is announced in any case.
            case (sbyte)(EToClientMsg.Msg_Update_CityLorad):
                int guy = pPacket.ReadInt();
                int id = pPacket.ReadInt();
                string name = pPacket.ReadString();
                IcRole xindeGuy = CGameWorld.GetRoleManager().GetRole(guy);
                if (xindeGuy != null)
                {
                    xindeGuy.SetName(string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), name));
                    xindeGuy.guildName = name;
                    xindeGuy.m_iGuildId = id;
                    xindeGuy.UpdateTitle();
                }
                if (CGameWorld.MainRole().m_target != null && CGameWorld.MainRole().m_target.GetTypeId() == 6563)
                {
                    IcCommonUIManager.Instance.MainCityManage.OffTarInfo();
                }

                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_ShuiJingBeiQiangZhan"), name));
                break;
            case (sbyte)(EToClientMsg.Msg_Result_Of_Moving):
                IcMessageQueue.PushMessage(Language.Get("Tips_MoveFailed"));
                break;

            // Uses the same owner rule as net_r2c_update_item but queries the backpack with a
            // false second argument. Ride skill data is read only when the item is found, while
            // the success text is shown regardless.
            case (sbyte)(EToClientMsg.Msg_SkillBook_Item_Skill):
                IcRole role = null;
                CIsObject pItemObj = null;

                int deltyId = pPacket.ReadInt();
                int itemId_2 = pPacket.ReadInt();

                if (deltyId < 0)
                {
                    pItemObj = CGameWorld.MainRole().GetBackPack().QueryItemId(itemId_2, false);
                }
                else
                {
                    if (deltyId == 0)
                        role = CGameWorld.MainRole();
                    else
                        role = CGameWorld.MainRole().GetServantByDataId(deltyId);

                    if (role != null)
                        pItemObj = role.GetEquipBox().FindPetItemById(itemId_2);
                }

                if (pItemObj != null)
                {
                    pItemObj.QueryData().ReadRideSkill(pPacket);
                }

                IcMessageQueue.PushMessage(Language.Get("Tips_LookSuccess"));
                break;

            // On success an owner id and item id follow. The two trailing shorts are read only
            // when the item is found.
            case (sbyte)(EToClientMsg.Msg_SkillBook_Learn_OrNot):
                EToClientMsg result_skill = (EToClientMsg)pPacket.ReadSByte();
                if (result_skill == EToClientMsg.Msg_Sys_OK)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_StudySuccess"));

                    IcRole role_1 = null;
                    CIsObject pItemObj_Tmp = null;

                    int _dataType = pPacket.ReadInt();
                    int itemId_Tmp = pPacket.ReadInt();

                    if (_dataType < 0)
                    {
                        pItemObj_Tmp = CGameWorld.MainRole().GetBackPack().QueryItemId(itemId_Tmp, false);
                    }
                    else
                    {
                        if (_dataType == 0)
                            role_1 = CGameWorld.MainRole();
                        else
                            role_1 = CGameWorld.MainRole().GetServantByDataId(_dataType);

                        if (role_1 != null)
                            pItemObj_Tmp = role_1.GetEquipBox().FindPetItemById(itemId_Tmp);
                    }

                    if (pItemObj_Tmp != null)
                    {
                        int skillType = pPacket.ReadShort();
                        int letterNumTdd = pPacket.ReadShort();
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_StudyFailed"));
                }
                break;

            case (sbyte)(EToClientMsg.Msg_Setting_Answer):
                EToClientMsg setTmp = (EToClientMsg)pPacket.ReadSByte();

                if (setTmp == EToClientMsg.Msg_Sys_OK)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_SettingSuccess"));
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_SettingFailed"));
                }

                break;

            case (sbyte)(EToClientMsg.Msg_OpenItem_Return):
                EToClientMsg backTmp = (EToClientMsg)pPacket.ReadSByte();
                if (backTmp == EToClientMsg.Msg_Sys_OK)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_OpenSuccess"));
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_OpenFailed"));
                }
                break;

            // On success an owner id and item id follow, with one trailing short that is read only
            // when the item is found.
            case (sbyte)(EToClientMsg.Msg_DelSkillBook_Return):
                EToClientMsg delReturnTmp = (EToClientMsg)pPacket.ReadSByte();
                if (delReturnTmp == EToClientMsg.Msg_Sys_OK)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_DelSuccess"));

                    IcRole role_2 = null;
                    CIsObject pItemObj_Tmp = null;

                    int _dataType1 = pPacket.ReadInt();
                    int itemId_Tmp1 = pPacket.ReadInt();

                    if (_dataType1 < 0)
                    {
                        pItemObj_Tmp = CGameWorld.MainRole().GetBackPack().QueryItemId(itemId_Tmp1, false);
                    }
                    else
                    {
                        if (_dataType1 == 0)
                            role_2 = CGameWorld.MainRole();
                        else
                            role_2 = CGameWorld.MainRole().GetServantByDataId(_dataType1);

                        if (role_2 != null)
                            pItemObj_Tmp = role_2.GetEquipBox().FindPetItemById(itemId_Tmp1);
                    }
                    if (pItemObj_Tmp != null)
                    {
                        int somethingISdotHave = pPacket.ReadShort();
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_DelFailed"));
                }
                break;



            default:
                break;
        }
        return true;
    }


    /// <summary>
    /// Has the same params-array shape as ClickLoginAgain, so it fits the same message-box callback
    /// type. It ignores its arguments and returns the player to the city.
    /// </summary>
    private static void ReturnToCity(params object[] ps)
    {
        CGameWorld.GetSceneManager().ReturnToCity();
    }

    /// <summary>
    /// The team manager reads the whole packet on the login-server channel.
    /// </summary>
    public static bool net_l2c_team(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetTeamManager().RecvL2CTeam(pPacket);
        return true;
    }

    /// <summary>
    /// Login-server events: gifts, rankings, repeated login, invite binding, growth funds and the
    /// world quiz.
    /// </summary>
    public static bool net_l2c_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)(EToClientMsg.Msg_YouWon_Present):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMail);
                CGameWorld.GetMailDataManage().UpLiPin(pPacket);
                break;
            case (sbyte)EToClientMsg.Msg_GiveThing_Present:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMail);
                CGameWorld.GetMailDataManage().ReceLiPin(pPacket);
                break;
            case (sbyte)EToClientMsg.Msg_Keyi_GetMessage:
                CGameWorld.GetApp().RecePaiHang(pPacket);
                break;
            // Another login of the same account is detected here. Any running guide is ended and
            // reset. The confirm box opens the announcement on OK, the announcement window is
            // removed now, and LoginAgain is called after the box is shown.
            case (sbyte)EToClientMsg.Msg_Back_Common_Sign:
                if (IcCommonUIManager.Instance.GuidePanelManager != null)
                {
                    CGameWorld.GetGuideManager().EndGuide();
                    IcCommonUIManager.Instance.DeleteWindow("guidepanel", false);
                    CGameWorld.GetGuideManager().ClearAndQiehuanAccount();
                    CGameWorld.GetGuideManager().IsInNewGuide = false;
                }
                CGameWorld.GetUIManager().isNotFirstLogin = true;
                IcMessageBox.ShowMessage(Language.Get("error_login_repeat"), Language.Get("OK"), string.Empty,
                    org => CGameWorld.GetUIManager().OpenUiAnnounce(), null);
                IcCommonUIManager.Instance.DeleteWindow("announcepanel", false);
                CGameWorld.GetGameHandler().LoginAgain();
                break;
            case (sbyte)(EToClientMsg.Msg_FuHaoPaiHangBang):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLookPlayer);
                CGameWorld.GetLookPlayerData().LoadFromDb(pPacket);
                break;
            // 1 binds and sets the invited flag, -1 is a bad code, and two enum codes have their
            // own texts. Everything else counts as failure, and the welfare wait closes after any
            // outcome.
            case (sbyte)(EToClientMsg.Msg_Player_Attach_Res):
                int resTmp = pPacket.ReadSByte();
                if (resTmp == 1)
                {
                    IcMessageQueue.PushMessage("绑定成功");
                    CGameWorld.MainRole().m_bInvitedByPromotion = true;
                    if (IcExtension.Instance) 
                    {
                        IcExtension.Instance.Bound();
                    }
                }
                else if (resTmp == -1)
                {
                    IcMessageQueue.PushMessage("邀请码错误");
                }
                else if (resTmp == (sbyte)(EToClientMsg.Msg_PromotionCode_Err_Level_Above_20))
                {
                    IcMessageQueue.PushMessage("已经建立过邀请关系");
                }
                else if (resTmp == (sbyte)(EToClientMsg.Msg_PromotionCode_Err_Account_Same))
                {
                    IcMessageQueue.PushMessage("同账号下的角色不能相互邀请");
                }
                else
                {
                    IcMessageQueue.PushMessage("绑定失败");
                }

                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);                
                break;
            case (sbyte)(EToClientMsg.Msg_InvitePlayerUpgrade):
                int invoteuplvl = pPacket.ReadSByte();
                IcMessageQueue.PushMessage(string.Format("成功邀请了一个{0}级的玩家！", invoteuplvl));
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                break;
            // The count byte is read in the loop initializer. Each entry is a byte and a short
            // passed to SetExtensionA, and SetExtensionB runs once after the loop.
            case (sbyte)(EToClientMsg.Msg_GrowthFundInfoAll):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                for (int i = pPacket.ReadByte(), n = 0; n < i; n++)
                {
                    int current = pPacket.ReadByte();
                    int references = pPacket.ReadShort();
                    CGameWorld.GetItemManager().SetExtensionA(current, references);
                }
                CGameWorld.GetItemManager().SetExtensionB();
                break;
            case (sbyte)(EToClientMsg.Msg_GetGrowthFundGift_Success):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                int j = pPacket.ReadSByte();
                if (j == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("GetSuccess"));
                } else {IcMessageQueue.PushMessage(Language.Get("GetFailed"));}

                int shu_gr = pPacket.ReadSByte();

                if (IcExtension.Instance)
                {
                    IcExtension.Instance.Refresh(0, shu_gr);
                }
                break;
            case (sbyte)(EToClientMsg.Msg_GetGrowthFundGift_Success_WeiXinMessage):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                int wxShu = pPacket.ReadSByte();
                if (wxShu == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("GetSuccess"));
                }
                else { IcMessageQueue.PushMessage(Language.Get("GetFailed")); }

                int shu_wx = pPacket.ReadSByte();

                IcExtension.Instance.Refresh(1, shu_wx);
                break;
            // The question text is parsed into a new record that replaces the current one. The
            // quiz button refreshes whether or not the answer panel is open.
            case (sbyte)EToClientMsg.Msg_Get_Timuinfo:
                int _timuId = pPacket.ReadInt();
                string _timuNumber=pPacket.ReadString();
                int _daojishi = pPacket.ReadInt();

                stShijieTiMu tempTimu = new stShijieTiMu();
                tempTimu.GetTimuAndAllAnswer(_timuNumber);
                tempTimu.GetInfo(_timuId, _daojishi);
                CGameWorld.GetItemManager().m_NowShijieTimu = tempTimu;
                if (IcCommonUIManager.Instance.WorldAnswerManage != null)
                {
                    IcCommonUIManager.Instance.WorldAnswerManage.SetTimu();
                    if (IcCommonUIManager.Instance.CityHandUIManage != null)
                    {
                        IcCommonUIManager.Instance.CityHandUIManage.UpdateShijieAnsWerButton();
                    }
                }
                else
                {
                    if (IcCommonUIManager.Instance.CityHandUIManage != null)
                    {
                        IcCommonUIManager.Instance.CityHandUIManage.UpdateShijieAnsWerButton();
                    }
                }
                break;

            case (sbyte)EToClientMsg.Msg_OnTimeAnswer_IsOver:
                int _YesOrNo = pPacket.ReadSByte();
                if (IcCommonUIManager.Instance.WorldAnswerManage != null)
                {
                    IcCommonUIManager.Instance.WorldAnswerManage.SetResult(_YesOrNo);
                }
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Boss-fight info: damage rankings, the player's damage, boss kill start and end, and
    /// collected items.
    /// </summary>
    public static bool net_r2c_info(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)EToClientMsg.MSG_INFO_DPS_RANK:
                IcBossDpsRankUI dpsRankUI = IcCommonUIManager.Instance.BossDpsRankUIManage;
                if (dpsRankUI != null)
                {
                    dpsRankUI.ReadRankInfo(pPacket);
                }
                break;
            case (sbyte)EToClientMsg.MSG_INFO_MY_DPS:
                IcBossDpsRankUI myDpsUI = IcCommonUIManager.Instance.BossDpsRankUIManage;
                if (myDpsUI != null)
                {
                    myDpsUI.ReadMyDps(pPacket);
                }
                break;
            case (sbyte)EToClientMsg.MSG_INFO_KILL_BOSS_START:
                IcBossDpsRankUI killBossDpsRankUI = IcCommonUIManager.Instance.BossDpsRankUIManage;
                if (killBossDpsRankUI != null)
                {
                    killBossDpsRankUI.JishaTaopao(0);
                }
                break;
            case (sbyte)EToClientMsg.MSG_INFO_KILL_BOSS_END:
                int bossId = pPacket.ReadShort();
                IcBossDpsRankUI killBossDpsRankUI1 = IcCommonUIManager.Instance.BossDpsRankUIManage;
                if (killBossDpsRankUI1 != null)
                {
                    killBossDpsRankUI1.JishaTaopao(1);
                }
                break;
            // The collection data is read only when the map id matches the current map. On any
            // other map the rest stays unread and no message is shown.
            case (sbyte)EToClientMsg.MSG_INFO_COLLECTION_ITEM:
                int mapId = pPacket.ReadShort();
                CBaseMap map = CGameWorld.GetSceneManager().GetCurrentMap();

                if (map != null && map.m_iId == mapId)
                {
                    CGameWorld.GetItemCollection().ReadData(pPacket);
                    IcMessageQueue.PushMessage(Language.Get("TextKillBoss"));
                }


                break;
            default:
                IcLog.LogError("unhandled r2c_info command = " + cmd);
                break;
        }
        return true;
    }

    /// <summary>
    /// Script-triggered events.
    /// </summary>
    public static bool net_r2c_runscript(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // Ids of 100 and above, except 10000, request activity info. 10000 clears the quiz
            // question. Lower ids run a UI script by number: 7 runs "otherdata/lua/ui/huodong/7".
            case (sbyte)EToClientMsg.MSG_RUN_SCRIPT_EVENT_ACTIVITY_LUA:
                int id = pPacket.ReadShort();
                if (id >= 100 && id != 10000)
                {
                    CGameWorld.GetActiveDataManage().GetJoinActiveInfo(id);
                }
                else if (10000 == id) 
                {
                    CGameWorld.GetItemManager().ClearTimu();
                }
                else
                {
                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/ui/huodong/{0}", id));
                }
                break;
            // Clears the role's exclusive id and its state attributes.
            case (sbyte)EToClientMsg.MSG_RUN_SCRIPT_EVENT_CLEAR_BUFF:
                int cleardataId = pPacket.ReadInt();
                IcRole role = CGameWorld.GetRoleManager().GetRole(cleardataId);
                if (role != null)
                {
                    role.m_iZhuanShuId = 0;
                    role.ClearStateAttr();
                }
                break;

            case (sbyte)EToClientMsg.MSG_RUN_SCRIPT_EVENT_UPDATE_WELFARE:
                if (IcWelfare.Instance != null)
                {
                    IcWelfare.Instance.Refresh();
                }
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                break;
            case (sbyte)EToClientMsg.MSG_RUN_SCRIPT_UP_IMAGE:
                if (IcWelfare.Instance != null)
                {
                    IcWelfare.Instance.Refresh();
                }
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                break;
            // Only Msg_Sys_OK refreshes the VIP data and closes the gift wait. Any other result
            // leaves that wait open.
            case (sbyte)EToClientMsg.__Msg_GetVipGift_Success:
                EToClientMsg result = (EToClientMsg)pPacket.ReadByte();
                if (result == EToClientMsg.Msg_Sys_OK)
                {
                    IcVIPprivilege.Instance.Gettingdata();
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeVipLiBao);
                }
                break;

            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Guild commands on the login-server channel. The guild wait closes for every non-null packet,
    /// and some cases also close the city-capture wait.
    /// </summary>
    public static bool net_l2c_guild_command(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // 0 means the name is taken. Any other value creates the guild from the details the UI
            // stored earlier in GuildCreateInfo.
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_CREATE_EVENT:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                int resultGuildName = pPacket.ReadSByte();
                if (resultGuildName == 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildNameHasExist"));
                }
                else
                {
                    stGuildCreateInfo creaetInfo = CGameWorld.GetUIDataManager().GuildCreateInfo;
                    CGameWorld.GetGuildDataManage().CreateGuild(creaetInfo.strName, creaetInfo.strXuanYan, creaetInfo.iQiZhi);
                }
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_LIMIT_EVENT:
                IcMessageQueue.PushMessage(Language.Get("Text_ZhiWeiIsNotEnough"));
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_OK_EVENT:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                IcCommonUIManager.Instance.DeleteWindow("guildpanel", true);
                IcCommonUIManager.Instance.OpenWindow("myguildpanel", false, true); 
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_ALLGUILDINFO_EVENT:
                CGameWorld.GetGuildDataManage().ReadAllGuildList(pPacket, true);
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_ALLGUILD_EVENT:
                CGameWorld.GetGuildDataManage().ReadAllGuildList(pPacket, false);
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_MYGUILDINFO_EVENT:
                CGameWorld.GetGuildDataManage().ReadMyGuild(pPacket);
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_INVITE_EVENT:
                CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = true;
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_INPUTREQUEST_EVENT:
                CGameWorld.GetGuildDataManage().ReadRequistList(pPacket);
                break;

            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_NOACCEPT_EVENT:
                int idRefuse = pPacket.ReadInt();
                IcMessageQueue.PushMessage(Language.Get("Text_DeclineSomeBody"));
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestFormAllowOrRefuse(idRefuse, false);
                }
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_JOIN_EVENT:
                int idAccept = pPacket.ReadInt();
                IcMessageQueue.PushMessage(Language.Get("Text_SuccessJoin"));
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestFormAllowOrRefuse(idAccept, true);
                }
                break;
            // When the joining data id is the main role's own, the player sees their own join text
            // and the guild panel is swapped for the my-guild panel. Others see the member's name.
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_JION_TISHI_EVENT:
                string acceptName = pPacket.ReadString();
                int ActiveDataId = pPacket.ReadInt();
                string activeName = pPacket.ReadString();
                if (ActiveDataId == CGameWorld.MainRole().m_iDataId)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_JoinGuildTip"), acceptName));
                    if(IcCommonUIManager.Instance.GetGuildPanel()!=null)
                    {
                    IcCommonUIManager.Instance.GetGuildPanel().Close();
                    IcCommonUIManager.Instance.OpenWindow("myguildpanel", false, true);
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_OneJoinGuild"), activeName));
                }
                break;
            // The wait time is the packet's target time minus the app's serverTime, set in
            // net_r2c_even. Example: 5000 minus 4000 shows 1000 seconds in the formatted text.
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_NOTOPENING_EVENT:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                int mySecond = CGameWorld.GetApp().serverTime;
                int secondDes = pPacket.ReadInt();
                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_CanOperation"), CUtil.GetChineseTime(secondDes-mySecond)));
                if (IcCommonUIManager.Instance.GetGuildPanel() != null)
                {
                    IcCommonUIManager.Instance.GetGuildPanel().SetColliderYesOrNot(true);
                }
                break;
            case (sbyte)(EToClientMsg.Msg_NOTIFY_GUILD_CLIENT_PK_RESULT_START_PUBLIC):
                {
                    string str_1 = pPacket.ReadString();
                    if (IcCommonUIManager.Instance != null)
                    {
                        IcCommonUIManager.Instance.StartGuildFight(str_1);
                    }
                    break;
                }
            // A result byte, a text and a slot byte lead. The guild name comes from
            // GetGuildJzInfo(0, slot). 0 and 1 show failure or success in a box. 2 is a broadcast
            // that reads one extra killer-guild string for the billboard.
            case (sbyte)EToClientMsg.MSG_NOTIFY_GUILD_CLIENT_PK_RESULT_END_PUBLIC:
                int guildFightRe = pPacket.ReadSByte();

                string res61_error_show = pPacket.ReadString();
                int buTmp = pPacket.ReadSByte();
                string guildname = string.Format("{0}",
                                                           CGameWorld.GetGuildDataManage().GetGuildJzInfo(0, (sbyte)(buTmp)).m_strName);
                if (guildFightRe == 0)
                {
                    string str = string.Format(Language.Get("GuildFightFailure"), res61_error_show, guildname);
                    IcMessageBox.ShowMessage(str);
                }
                else if (guildFightRe == 1)
                {
                    string str = string.Format(Language.Get("GuildFightSuccess"), res61_error_show, guildname);
                    IcMessageBox.ShowMessage(str);
                }
                // 广播
                else if (guildFightRe == 2)
                {
                    string killerguild = pPacket.ReadString();
                    string str = string.Format(Language.Get("GuildFightEnd"), res61_error_show,
                        killerguild,
                        guildname
                        );
                    IcBillboard.PushMessage(str, IcBillboard.Priority.System);
                }
                break;

            case ((sbyte)EToClientMsg.GUILD_ISADD_GUILD):
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    IcMessageQueue.PushMessage(Language.Get("Text_AlreadyHasGuild"));
                    break;
            case ((sbyte)EToClientMsg.GUILD_HASMEMBER):
                IcMessageQueue.PushMessage(Language.Get("GuildHasBeGuildMember"));
                break;
            case (sbyte)(EToClientMsg.MSG_GUILD_COMMAND_GET_BAOMING_INFO):
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateGuildPkbaomingInfo(pPacket);
                }
                break;

            case (sbyte)(EToClientMsg.MSG_GUILD_COMMAND_SET_BAOMING_STATUS):
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateGuildPkbaoming(pPacket);
                }
                break;

            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_GUILDFUBEN_BUZHENG:
                sbyte ss = pPacket.ReadSByte();
                if (ss == 0)
                {
                    if (IcGuildFight.Instance != null)
                    {
                        IcGuildFight.Instance.BuzhenOk();
                    }
                }
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_ALLMEMBER_EVENT:
                CGameWorld.GetGuildDataManage().ReadAllGuildMemberList(pPacket);
                break;
            // Only indices 3 to 6 carry a count int, which is passed to the panel with its index.
            case (sbyte)EToClientMsg.MSG_GUILD_JUANXIAN_CAILIAO:
                int ll = pPacket.ReadByte();
                if (ll == -1)
                {
                    IcMessageQueue.PushMessage(Language.Get("JuanXianSuccess"));
                }
                else if (ll >= 3 && ll <= 6)
                {
                    IcMessageQueue.PushMessage(Language.Get("JuanXianSuccess"));
                    int count = pPacket.ReadInt();
                    if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateCaiLiaoInfo(ll, count);
                    }
                }
                break;
            // Three bytes are followed by one int for each attribute index from EGUILD_JIANSHE to
            // EGUILD_KEJI, inclusive, each stored on the guild data. Only yn equal to 1 shows
            // success and passes the first two bytes to the level-up view.
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_LVLUP_EVENT:
                int dw = pPacket.ReadByte();
                int dc = pPacket.ReadByte();
                int yn = pPacket.ReadByte();
                for (int i = (int)EGuild_AttrType.EGUILD_JIANSHE; i <= (int)EGuild_AttrType.EGUILD_KEJI; i++)
                {
                    int nvalue = pPacket.ReadInt();
                    CGameWorld.GetGuildDataManage().GetMyGuildData().SetAttr(i, nvalue);
                }


                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.SetMoneyInfo();
                }
                if (yn != 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("LvlFailure"));
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("LvlSuccess"));
                    if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateLvlUp(dw, dc);
                    }
                }
                break;
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_CHANG_XUANYAN_EVENT:
                int chgxuanyan = pPacket.ReadSByte();
                if (chgxuanyan == 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildChangeXuanyanFailt"));
                }
                else if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateXuanYan();
                }
                break;

            // Opens the escort panel only when it is absent. The 60-second countdown is set before
            // opening and the open type after.
            case ((sbyte)(EToClientMsg.MSG_GUILD_COMMAND_SHOW_YAYUN)):
                int lideTmp_2 = pPacket.ReadByte();
                if (IcCommonUIManager.Instance.YaYunPanelManage == null)
                {
                    
                    IcCommonUIManager.Instance.m_iDaojishiTime = 60; //设置60秒关闭UI
                    IcCommonUIManager.Instance.OpenWindow("YaYunPanel", false, true);
                    IcCommonUIManager.Instance.m_iOpenYaYunType = 2;
                }
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_GONGGAO_EVENT):
                string gonggaoStr = pPacket.ReadString();
                stMyGuildData myGuildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
                if (myGuildData != null)
                {
                    myGuildData.m_iGongGao = gonggaoStr;
                }
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateGongGaoInfo();
                }
                
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_NOWFINISHYAYUN):
                int bleide = pPacket.ReadSByte();
                CGameWorld.GetGuildDataManage().readbackYaYun(bleide);
                break;
            case (sbyte)(EToClientMsg.Msg_Guild_Activity_NoCollect_Notice):
                int lidedanhongg = pPacket.ReadByte();
                break;
            case (sbyte)(EToClientMsg.Msg_Guild_Activity_Collect_Notice):
                int kusreq = pPacket.ReadByte();
                if(kusreq==1)
                {
                    string dataid = pPacket.ReadString();
                    IcCommonUIManager.Instance.CanyuPeople(dataid);
                }
                else
                {
                    IcMessageQueue.PushMessage("参与的人数过多 ");
                }
                break;
            case ((sbyte)(EToClientMsg.Msg_Guild_ActivityInfo)):
                // 活动记录
                CGameWorld.GetGuildDataManage().AddyayunNum(pPacket);
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_LUCKYEND):
                int ksddkss = pPacket.ReadByte();
                if (ksddkss == 1)
                {
                    IcMessageBox.ShowMessage(Language.Get("Yayun_finalSuccess"));
                }
                else
                {
                    IcMessageBox.ShowMessage(Language.Get("Yayun_finalFail"));
                }
                break;
            // The first byte is skipped. A count of 0 shows a message and returns. Each entry is a
            // time int and a name, formatted as "name(date)" and joined by newlines, with no
            // newline after the last. maxSecond holds the last entry's time.
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_MYINVENTRYINFO):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                pPacket.ReadSByte();
                int Count = pPacket.ReadSByte();
                if (Count == 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("haveAnyInformation"));
                    return true;
                }
                int maxSecond = 0;
                System.Text.StringBuilder sb = new StringBuilder();

                for (int i = 0; i < Count; i++)
                {
                    int days = pPacket.ReadInt();
                    string name = pPacket.ReadString();
                    string day = CUtil.GetFromYearMonthAndOtherTimeum(days, true);
                    name = string.Format("{0}({1})", name, day);
                    if (i != Count - 1)
                    {
                        sb.AppendFormat("{0}\n", name);
                    }
                    else
                    {
                        sb.Append(name);
                        maxSecond = days;
                    }
                }

                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRiZhiInfo(sb, maxSecond);
                }
                break;

            // 0 stores Guild_No and any other value stores Guild_Yes for the auto-attend
            // attribute.
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_HUIZHANG_INFO:
                {
                    int senshioni = pPacket.ReadSByte();
                    stMyGuildData myGuildInfo = CGameWorld.GetGuildDataManage().GetMyGuildData();
                    if (myGuildInfo != null)
                    {
                        if (senshioni == 0)
                            myGuildInfo.SetGuildAttr((int)EGuild_AttrType.EGUILD_ISAUTOATTEND, 1, (int)EGuild_AttrType.Guild_No);
                        else
                            myGuildInfo.SetGuildAttr((int)EGuild_AttrType.EGUILD_ISAUTOATTEND, 1, (int)EGuild_AttrType.Guild_Yes);
                    }

                    if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateAutoAdd();
                    }
                    break;
                }

            // Only the main role's own id clears its guild fields, refreshes its shown guild name
            // and closes the my-guild window.
            case ((sbyte)EToClientMsg.MSG_GUILD_KAICHU_GUILD)://开除某人公会
                IcPlayer mainPlayer=CGameWorld.MainRole();
                int responDataid=pPacket.ReadInt();
                if (responDataid == mainPlayer.m_iDataId) 
                {
                    mainPlayer.m_iGuildId = 0;
                    mainPlayer.m_iGuildZhiWei = 0;
                    mainPlayer.guildName = string.Empty;
                    mainPlayer.m_iGuildQiZhi = 0;
                    CGameWorld.MainRole().UpdateGuildName();
                    if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
                    {
                        IcCommonUIManager.Instance.DeleteWindow("myguildpanel", true);
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true);
                    }
                }
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_OTHER_KAICHU_GUILD)://开除其他人公会
                int blIdTmp = pPacket.ReadInt();
                string strTmp = pPacket.ReadString();
                if (CGameWorld.MainRole().m_iDataId == blIdTmp)
                {

                    IcMessageQueue.PushMessage(Language.Get("GuildBeShotOffGuild"));
                    if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
                    {
                        IcCommonUIManager.Instance.DeleteWindow("myguildpanel", true);
                        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);
                    }
                }
                else
                {
                    string strnoti = string.Format(Language.Get("LevelGuild"), strTmp);
                    IcMessageQueue.PushMessage(strnoti);
                }
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateKaichu(blIdTmp);
                }
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_ZHIWEI_ENOUGH):
                IcMessageQueue.PushMessage(Language.Get("Text_ZhiWeiIsEnough"));
                break;
            case ((sbyte)(EToClientMsg.MSG_GUILD_COMMAND_ZHIWEICHANGE)):
                int zwidTo_1 = pPacket.ReadInt();
                int zwId = pPacket.ReadSByte();
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateZhiWeiChange(zwidTo_1, zwId);
                }
                break;
            // The old leader is given position 1 and the new one Head_Of_Team in the panel.
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_CHANGEZHIWEI)://军团长被篡位
                int oldId = pPacket.ReadInt();
                int oldZwId = 1;
                int newId = pPacket.ReadInt();
                int newZwId = (int)EGuildFighting.Head_Of_Team;
                string oldName = pPacket.ReadString();
                string newName = pPacket.ReadString();

                string oldMsg = string.Format(Language.Get("Tips_SocietyLeaderChange"), oldName, newName);
                IcMessageQueue.PushMessage(oldMsg);
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateZhiWeiChange(oldId, oldZwId);
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateZhiWeiChange(newId, newZwId);
                }
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_JOIN_FUBEN):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_GUILD_FULL)://认命者已满
                IcMessageQueue.PushMessage(Language.Get("GuildMemberHasFull"));
                break;
            // Only result 1 carries the truce time, which is stored on the guild data.
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_USE_MIANZHAN)://使用免战牌返回
                int lideTmps_2 = pPacket.ReadByte();
                if (lideTmps_2 == 1)
                {
                    int guilTkj = pPacket.ReadInt();
                    CGameWorld.GetGuildDataManage().GetMyGuildData().m_iMianZhanTime = guilTkj;
                    IcMessageQueue.PushMessage(Language.Get("UseSuccessYourGuildInStateOfWar"));
                    if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateUseMianzhan();
                    }
                }
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_FIGHT_TELL_GUILD_BEGIN_PUBLIC):
                CGameWorld.GetGuildDataManage().ReadAllGuildFightList(pPacket);
                break;
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_XUANZHAN):
                CGameWorld.GetGuildDataManage().GetXuanzhanBack(pPacket);
                break;
            case (sbyte)(EToClientMsg.MSG_GUILD_COMMAND_TICHU)://将自己踢出
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                IcMessageQueue.PushMessage(Language.Get("Text_TheMemberIsDrop"));
                break;
            case ((sbyte)(EToClientMsg.MSG_GUILD_COMMAND_NOT_OPEN_PKGUILD)):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                IcMessageQueue.PushMessage(Language.Get("GuildNOTPHYLE"));
                break;

            /************************************************************************/
            /* 玩家收到：公会邀请                                                   */
            /************************************************************************/
            case ((sbyte)(EToClientMsg.MSG_GUILD_COMMAND_YAOQING_GUILD)):
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);

                    stGuildYaoQingData eventData = stGuildYaoQingData.Default;
                    eventData.iGuildId = pPacket.ReadInt();
                    eventData.strGuildName = pPacket.ReadString();
                    eventData.iHuiZhangId = pPacket.ReadInt();
                    eventData.strHuiZhangName = pPacket.ReadString();
                    CGameWorld.GetUIDataManager().GuildYaoQingData = eventData;

                    string eventText = string.Format(Language.Get("GuildYaoQingAddGuild"), eventData.strHuiZhangName, eventData.strGuildName);
                    IcMessageBox.ShowMessage(
                        eventText, Language.Get("OK"), Language.Get("Cancel"),
                       new IcMessageBox.Callback(CGameWorld.GetGuildDataManage().YaoQingAgreeGuild),
                       new IcMessageBox.Callback(CGameWorld.GetGuildDataManage().YaoQingRefuseGuild));
                }
                break;

            /************************************************************************/
            /* 玩家收到：加入公会成功                                               */
            /************************************************************************/
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_YAOQING_GUILD_ALLOW):
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);

                    int guildId = pPacket.ReadInt();
                    string guild = pPacket.ReadString();
                    CGameWorld.MainRole().m_iGuildId = guildId;
                    IcMessageQueue.PushMessage(string.Format(Language.Get("GuildYaoQingAllowText"), guild));
                }
                break;

            /************************************************************************/
            /* 玩家收到：公会会长拒绝了我的申请                                     */
            /************************************************************************/
            case ((sbyte)(EToClientMsg.MSG_GUILD_COMMAND_YAOQING_GUILD_REFUSE)):
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);

                    string guild = pPacket.ReadString();
                    IcMessageQueue.PushMessage(string.Format(Language.Get("GuildYaoQingRefuseText"), guild));
                }
                break;

            /************************************************************************/
            /* 玩家收到：公会等级不足，请求公会会长升级公会后，才能邀请人           */
            /************************************************************************/
            case ((sbyte)(EToClientMsg.MSG_GUILD_COMMAND_YAOQING_GUILD_LVLLESS)):
                {
                    IcMessageQueue.PushMessage(Language.Get("GuildYaoQingLvlNotEnough"));
                }
                break;

            /************************************************************************/
            /* 玩家收到：公会战 预约开始。                                          */
            /************************************************************************/
            case ((sbyte)(EToClientMsg.MSG_GUILD_COMMAND_FIGHT_TELL_A_BEGIN)):
                {
                    stMyGuildData.m_iGuildFightState = pPacket.ReadSByte();
                }
                break;

            /************************************************************************/
            /* 玩家收到：公会战 布阵成功。                                          */
            /************************************************************************/
            case ((sbyte)EToClientMsg.MSG_GUILD_COMMAND_FIGHT_BUZHEN):
                {
                    sbyte result = pPacket.ReadSByte();

                    // 布阵成功
                    if (result == 0)
                    {
                        if (IcGuildFight.Instance != null)
                        {
                            IcGuildFight.Instance.BuzhenOk();
                        }
                    }
                }
                break;
            default:
                IcLog.LogError("unhandled l2c_guild_command command = " + cmd);
                break;
        }
        return true;
    }


    /// <summary>
    /// Guild commands on the scene-server channel. The guild wait closes for every non-null packet.
    /// </summary>
    public static bool net_r2c_guild_command(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // The rest is read only when the id is the main role's. Name and banner follow only
            // for a positive position. With position 0 the previous guild name is kept.
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_UPDATE_MYZHIWEI:
                int dataId = pPacket.ReadInt();
                if (dataId == CGameWorld.MainRole().m_iDataId)
                {
                    CGameWorld.MainRole().m_iGuildId = pPacket.ReadInt();
                    CGameWorld.MainRole().m_iGuildZhiWei = pPacket.ReadSByte();
                    if (CGameWorld.MainRole().m_iGuildZhiWei > 0)
                    {
                        CGameWorld.MainRole().guildName = pPacket.ReadString();
                        CGameWorld.MainRole().m_iGuildQiZhi = pPacket.ReadSByte();
                        CGameWorld.MainRole().UpdateGuildName();
                    }
                    if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.SetInfo();
                    }
                    if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateZhiWeiChange(dataId, CGameWorld.MainRole().m_iGuildZhiWei);
                    }
                }
                break;

            case (sbyte)(EToClientMsg.MSG_GUILD_COMMAND_PKRECORD):
                break;

            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_REFRESH_STAGE:
                {
                    int result =  pPacket.ReadByte();
                    if (result == 0)
                    {
                        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                        {
                            IcCommonUIManager.Instance.MyGuildPanelManage.GetFihtBack();
                        }
                    }

                }

                break;

            // Both bytes are read. On result 0, either the open panel reads the dungeon data or,
            // without a panel, the guild data reads the award.
            case (sbyte)EToClientMsg.MSG_GUILD_COMMAND_PKINFO:
                int resTmp = pPacket.ReadByte();
                int result1 = pPacket.ReadByte();
                if (result1 == 0)
                {
                    if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.RefreshFuben(resTmp, pPacket);
                    }
                    else
                    {
                        CGameWorld.GetGuildDataManage().GetFubenAward(pPacket);
                    }
                }

                break;
            // A type byte follows. START reads three bytes and a count, SERER reads position,
            // offset and count, and END only refreshes. Note UpdateChangeYule takes the offset
            // before the position.
            case (sbyte)(EToClientMsg.MSG_GUILD_KaiShiYuLe):
                CGameWorld.GetApp().WaitCloseNow();
            {
                int ty = -1;
                int maigN = -1;

                ty = pPacket.ReadByte();
                switch ((EYaoQingGame)ty)
                {
                    case EYaoQingGame.EYL_START:
                        {
                            int[] type56 = new int[3];
                            for (int i = 0; i < 3; i++)
                            {
                                type56[i] = pPacket.ReadByte();
                            }
                            maigN = pPacket.ReadByte();
                            if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                            {
                                IcCommonUIManager.Instance.MyGuildPanelManage.UpdateStartYule(type56, maigN);
                            }
                        }

                        break;

                    case EYaoQingGame.EYL_SERER:
                        {
                            int position = pPacket.ReadByte();
                            int between = pPacket.ReadByte();
                            maigN = pPacket.ReadByte();

                            if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                            {
                                IcCommonUIManager.Instance.MyGuildPanelManage.UpdateChangeYule(between, position, maigN);
                            }
                        }
                        break;

                    case EYaoQingGame.EYL_END:
                        {
                            if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                            {
                                IcCommonUIManager.Instance.MyGuildPanelManage.RefreshYuleGame();
                            }
                        }
                        break;
                }
            }
            break;
            default:
                IcLog.LogError("unhandled r2c_guild_command command = " + cmd);
                break;
        }

        return true;
    }

    /// <summary>
    /// Only closes any open wait. The packet is not read.
    /// </summary>
    public static bool net_db2a_guildpkserver(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetApp().WaitCloseNow();
        return true;
    }

    /// <summary>
    /// City-capture events on the login-server channel.
    /// </summary>
    public static bool net_l2c_new_2_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)(EToClientMsg.MSG_INFO_WINNER):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                CGameWorld.GetGuildDataManage().ReadXinYangCityInfo(pPacket);
                break;
            case (sbyte)(EToClientMsg.MSG_XUANZHAN_RESULT):
                IcMessageQueue.PushMessage(Language.Get("Tips_StartBattleSuccess"));
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                CGameWorld.GetGuildDataManage().ReadXinYangCityXuanZhanInfo(pPacket);
                break;
            case (sbyte)(EToClientMsg.MSG_WARDEN_ACCOUNT):
                CGameWorld.GetApp().UserName = pPacket.ReadString();
                break;
            // Slot 0 means support was already given, so the stored callbacks are cleared. Any
            // other slot hands the position byte to the guild data.
            case (sbyte)EToClientMsg.MSG_SUPPORT_RESULT:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);

                    sbyte zhiWei = pPacket.ReadSByte();
                    sbyte slot = pPacket.ReadSByte();
                    if (slot == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_AlreadySupport"));
                        CGameWorld.GetUIDataManager().ClearCallBack();
                    }
                    else
                    {
                        CGameWorld.GetGuildDataManage().ReadXinYangCitySupport(zhiWei);
                    }
                }
                break;
            case (sbyte)(EToClientMsg.MSG_NOTIFY_INFO_BUZHENG):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                CGameWorld.GetGuildDataManage().ReadXinYangCityMember(pPacket);
                break;
            case (sbyte)EToClientMsg.MSG_NOTIFY_ARGEE_ADD_SUBNPC:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                break;
            // The layout depends on the local player. A team head reads id, name and type, while
            // anyone else reads only id and type. A type other than 1 means the invitation was
            // declined.
            case (sbyte)EToClientMsg.MSG_NOTIFY_TIP_MEMBER_ARGEE:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                if (CGameWorld.MainRole().m_iGuildZhiWei == (int)EGuildFighting.Head_Of_Team)
                {
                    int idCmd = pPacket.ReadInt();
                    idCmd++;
                    string name = pPacket.ReadString();

                    int type56 = pPacket.ReadSByte();
                    if (type56 == 1)
                    {
                        CGameWorld.GetUIDataManager().IsRefreshDuoChengMember = true;
                    }
                    else
                    {
                        string shuomgming = string.Format(Language.Get("Text_SBDeclineYouInvite"), name);
                        IcMessageQueue.PushMessage(shuomgming);
                    }
                }
                else
                {
                    int idCmd = pPacket.ReadInt();
                    idCmd++;
                    int type56 = pPacket.ReadSByte();
                    if (type56 != 1)
                    {
                        string shuomgming = string.Format(Language.Get("Text_DelclineInvite"));
                        IcMessageQueue.PushMessage(shuomgming);
                    }
                }
                break;
            case (sbyte)(EToClientMsg.MSG_NOTIFY_TIP_MASTER):
                int id = pPacket.ReadInt();
                id++;
                string nameForTip = pPacket.ReadString();
                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_XinYangAlreadyDuoQu"), nameForTip));
                break;

            case (sbyte)(EToClientMsg.MSG_NOTIFY_HANDLE_GUILDMONSTER_POS):
                int dataId = pPacket.ReadInt();
                int guildId = pPacket.ReadInt();
                string name_str = pPacket.ReadString();
                IcRole role = CGameWorld.GetRoleManager().GetRole(dataId);
                if (role != null)
                {
                    role.guildName = name_str;
                    role.m_iGuildId = guildId;
                    role.SetName(string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), name_str));
                    role.UpdateTitle();
                }
                CGameWorld.GetGuildDataManage().LookXinYangCityInfo();
                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_ShuiJingBeiQiangZhan"), name_str));
                break;
            case (sbyte)(EToClientMsg.MSG_NOTIFY_TIP_NOTIFY_MOVE_BASE_TIMES):
                int back2 = pPacket.ReadByte();
                if (back2 == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_MoveNumEnd"));
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_MoveCantUse"));
                }
                break;
            default:
                IcLog.LogError("unhandled l2c_guild_command command = " + cmd);
                break;
        }
        return true;
    }


    /// <summary>
    /// Returns true without reading, even for a null packet.
    /// </summary>
    public static bool net_r2c_libao(short cmdID, CG_CmdPacket pPacket)
    {
        return true;
    }

    /// <summary>
    /// Item-use results: exchange, inlay, cooldowns, mercenary and mount upgrades, synthesis,
    /// festival activities and crystal inlay.
    /// </summary>
    public static bool net_r2c_do_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) { return false; }

        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)EToClientMsg.Msg_GuangQuan_Transform_Item:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                EToClientMsg result23 = (EToClientMsg)pPacket.ReadSByte();
                if (result23 == EToClientMsg.Msg_Sys_OK)
                {
                    IcExchange.Instance.Open();
                }
                else
                {
                    Language.ShowToClientMsg(result23);
                }
                break;
            // The inlay UI is revalued before the result byte is read. The inlay wait closes and
            // messages show only when the rider info manager exists.
            case (sbyte)(EToClientMsg.Msg_Use_item_succeed):
                if (IcInlayUI.Instance)
                {
                    IcInlayUI.Instance.valuation(IcInlayUI.Instance.m_cisObject);
                }
                sbyte result62 = pPacket.ReadSByte();
                if (null != IcCommonUIManager.Instance.m_riderInfoManager)
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeXiangQian);
                    if (result62 < 1)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_PunchFail"));
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("Tips_PunchSuccess"));

                        IcCommonUIManager.Instance.m_riderInfoManager.CloseWait();
                        IcCommonUIManager.Instance.m_riderInfoManager.UpdateRiderFeedInfo(null);
                    }
                }
                break;
            case (sbyte)(EToClientMsg.Msg_Use_Cd_Item):
                int itemID_cd = pPacket.ReadShort();
                int needTime_cd = pPacket.ReadInt();
                CIsItem itemTmp_cd = CGameWorld.GetItemManager().Search(itemID_cd);
                if (itemTmp_cd != null)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("no_item_time"), itemTmp_cd.Name, needTime_cd));
                }
                break;
            case (sbyte)(EToClientMsg.MERCENARY_LVUP_TRANSFER_USE_ITEM)://道具升品
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
                if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                {
                    IcCommonUIManager.Instance.MerCenaryPanelManage.FujianglvlUpBack();
                }

                if (IcCommonUIManager.Instance.CityHandUIManage != null)
                {
                    IcCommonUIManager.Instance.CityHandUIManage.ShowSwitchPromt();
                }
                break;
            // The value is 1 for Msg_Sys_OK and 0 otherwise, and it is passed with the data int to
            // both synthesis panels.
            case (sbyte)(EToClientMsg.Msg_NOTIFY_RESULT_BACKOUT_APPLY_FIGHT):
                int msgData = -1;
                int back = pPacket.ReadSByte();
                int datas = pPacket.ReadInt();
                if (back != (int)EToClientMsg.Msg_Sys_OK)
                {
                    msgData = 0;
                }
                else
                {
                    msgData = 1;
                }
                if (IcCommonUIManager.Instance.IcHechengUiManage != null)
                {
                    IcCommonUIManager.Instance.IcHechengUiManage.SuccessResult(msgData,datas);
                }
                if (IcCommonUIManager.Instance.IcStiveHeChengManage != null)
                {
                    IcCommonUIManager.Instance.IcStiveHeChengManage.GetBack(msgData,datas);
                }

                break;

            case (sbyte)EToClientMsg.MERCENARY_LVUP_TRANSFER_USE_ITEM_RIDE://坐骑升品使用道具
                int resultTmp = pPacket.ReadSByte();
                if (IcCommonUIManager.Instance.m_riderInfoManager != null)
                {
                    IcCommonUIManager.Instance.m_riderInfoManager.CloseWait();
                }
                if (resultTmp == -1)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_RiderFeedSuccess"));

                    if (IcCommonUIManager.Instance.m_riderInfoManager != null)
                    {
                        IcCommonUIManager.Instance.m_riderInfoManager.UpdateRiderFeedInfo(null);
                    }
                }
                break;

            case (sbyte)EToClientMsg.MERCENARY_LVUP_TRANSFER_USE_ITEM_RIDE_MASTER://坐骑技能升级返回
                int result_r = pPacket.ReadSByte();
                if (result_r == -1)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_LvlUpSuccess"));

                    if (IcCommonUIManager.Instance.m_riderInfoManager != null)
                    {
                        IcCommonUIManager.Instance.m_riderInfoManager.CloseWait();
                        IcCommonUIManager.Instance.m_riderInfoManager.SkillLvlUpReturn();
                    }
                }
                break;
            // All three fields are read first. -1 in the first byte means success, and only then
            // does the panel receive the data id and result.
            case (sbyte)(EToClientMsg.MERCENARY_UP_DATA_TRANSFER_SKILL_USE_ITEM):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
                int serIdTemp = pPacket.ReadSByte();
                int dataTypeLocal = pPacket.ReadInt(); 
                int resTemp = pPacket.ReadSByte();
                if (serIdTemp == -1)
                {
                    if (IcCommonUIManager.Instance.MerCenaryPanelManage != null)
                    {
                        IcCommonUIManager.Instance.MerCenaryPanelManage.JichengBack(dataTypeLocal, resTemp);
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_InheritFail"));
                }
                break;
            case (sbyte)(EToClientMsg.MERCENARY_LVUP_USE_ITEM_ADDEXP_GEMMAGIC)://验证镶嵌
                sbyte result56 = pPacket.ReadSByte();
                if (result56 == -1)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_PunchSuccess"));
                    if (IcCrystalMosaic.Instance)
                    {
                        IcCrystalMosaic.Instance.PlayTX(5002);
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_PunchFail"));
                    if (IcCrystalMosaic.Instance)
                    {
                        IcCrystalMosaic.Instance.PlayTX(5003);
                    }
                }
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeXiangQian);
                break;
            // A fresh list replaces the old one. An end time, a count byte, then entries: a short,
            // an int, four material short-int pairs and a flag byte. A second end time follows the
            // list.
            case (sbyte)(EToClientMsg.Msg_Open_MaFangData):
                IcExchange.dataList = new List<ExchangeData>();
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                IcExchange.m_lJiZiTimeEnd = pPacket.ReadInt();
                int numTmp = pPacket.ReadSByte();
                for (int i = 0; i < numTmp; i++)
                {
                    ExchangeData dataTmp = new ExchangeData();

                    dataTmp.m_iTiemID = pPacket.ReadShort();
                    dataTmp.m_iTiemNum = pPacket.ReadInt();

                    for (int j = 0; j < 4; j++)
                    {
                        dataTmp.m_iMaterialTiemID[j] = pPacket.ReadShort();
                        dataTmp.m_iMaterialNum[j] = pPacket.ReadInt();
                    }
                    dataTmp.m_bForever = pPacket.ReadByte();

                    IcExchange.dataList.Add(dataTmp);
                }
                IcExchange.m_lKaShiTimeEnd = pPacket.ReadInt();
                break;

            // The list is cleared. Two ints, a count byte, then entries of four type-value pairs.
            case (sbyte)(EToClientMsg.Msg_Pay_For_Jibao):
                CGameWorld.GetActiveDataManage().m_pJieRiDayAwardList.Clear();
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                int goldIndex = pPacket.ReadInt();
                int needGold = pPacket.ReadInt();

                for (int index = pPacket.ReadSByte(), j = 0; j < index; j++)
                {
                    stJieRiDayAward jieRiDayAward = new stJieRiDayAward();
                    for (int i = 0; i < 4; i++)
                    {
                        jieRiDayAward.m_iAwardType[i] = pPacket.ReadShort();
                        jieRiDayAward.m_iAwardValue[i] = pPacket.ReadInt();
                    }
                    CGameWorld.GetActiveDataManage().m_pJieRiDayAwardList.Add(jieRiDayAward);
                }
                break;
            case (sbyte)(EToClientMsg.Msg_PayFor_Jibao_Success):
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWelfare);
                if (IcCommonUIManager.Instance.IcAllJieRiActivePlaneManage != null)
                {
                    IcCommonUIManager.Instance.IcAllJieRiActivePlaneManage.Refresh();
                }
                break;
            // The result byte is read, the treasure UI is reset, and then the gem id int is read
            // and shown.
            case (sbyte)( EToClientMsg .Msg_BaoHang_Result ):
               CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeTreasureHopFree);

               EToClientMsg select = (EToClientMsg)pPacket.ReadSByte();
               if (IcTreasureHopFree.Instance)
               {
                   IcTreasureHopFree.Instance.ischongzhi = false;
                   IcTreasureHopFree.Instance.ReplaCement();
               }
               int GemID = pPacket.ReadInt();
               if (IcTreasureHopFree.Instance)
               {
                   IcTreasureHopFree.Instance.SteBaoshiIcon(GemID);
                   IcTreasureHopFree.Instance.ZiDongShuaXing();
               }
                break;
            case (sbyte)(EToClientMsg.Msg_TakeGift_Success):
            {
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
                int xianshigift = pPacket.ReadByte();
                if (xianshigift == 1)
                    if (IcWarehouse.Instance)
                    {
                        IcWarehouse.Instance.XianShi();
                    }
                break;
            }
            case (sbyte)(EToClientMsg.Msg_Hecheng_Result):
                EToClientMsg resultHc = (EToClientMsg)pPacket.ReadSByte();
                if (resultHc == EToClientMsg.Msg_Sys_OK)
                {
                    if (IcCommonUIManager.Instance.TaoZhuanHcManage != null)
                    {
                        IcCommonUIManager.Instance.TaoZhuanHcManage.GetResult(pPacket);
                    }
                }
                else
                {
                    Language.ShowToClientMsg(resultHc);
                }
                break;
            // 1 is success. Any other value is shown both as a failure text and as its own code's
            // text.
            case (sbyte)EToClientMsg.MSG_ITEM_UNIMBED_RESULT://龙晶卸下结果
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeXiangQian);
                int result = pPacket.ReadSByte();
                if (result == 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_UnloadSuccess"));
                    if (IcCrystalMosaicNew.Instance) 
                    {
                        IcCrystalMosaicNew.Instance.Refresh();
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_UnloadFail"));
                    Language.ShowToClientMsg((EToClientMsg)result);
                }
                break;
            case (sbyte)EToClientMsg.MSG_ITEM_IMBED_RESULT://龙晶装备结果
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeXiangQian);
                int resTmp = pPacket.ReadSByte();
                if (resTmp == -1)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_PunchSuccess"));
                    if (IcCrystalMosaicNew.Instance) 
                    {
                        IcCrystalMosaicNew.Instance.Refresh();
                        IcCrystalMosaicNew.Instance.PlayTX(5032);
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_PunchFail"));
                    Language.ShowToClientMsg((EToClientMsg)resTmp);
                }
                break;
            default:
                IcLog.LogError("unhandled net_r2c_do_item command = " + cmd);
                break;
        }

        return true;
    }

    /// <summary>
    /// Consignment results. The consignment wait closes for every non-null packet.
    /// </summary>
    public static bool net_r2c_Configment(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeJiShou);
        int cmd = pPacket.ReadSByte();
        EToClientMsg back;
        switch (cmd)
        {
            // A result short is shown in any case. A result other than ADD_OK refreshes the
            // backpack and returns early.
            case (sbyte)EToClientMsg.MSG_CONFIGMENT_ADD_AUCTIONITEMS:
                back = (EToClientMsg)pPacket.ReadShort();
                Language.ShowToClientMsg(back);
                if (back != EToClientMsg.MSG_CONFIGMENT_ADD_OK)
                {
                    IcConsignmentline.Instance.RefreshTheBackpack();

                    return true;
                }
                break;

            // The leading int is skipped. A count of 0 resets the sending flag. Entries are parsed
            // even when the UI is absent, which keeps the cursor moving, but they are added only
            // when it exists.
            case (sbyte)EToClientMsg.MSG_CONFIGMENT_MYAUCTIONITEMS:
                pPacket.ReadInt();
                int huo = pPacket.ReadSByte();
                if (huo == 0)
                {
                    if (IcConsignmentline.Instance)
                    {
                        IcConsignmentline.Instance.isHjfasong = false;
                    }
                }

                for (int i = 0; i < huo; i++)
                {
                    IcConsignmentline.CargoData cargo = new IcConsignmentline.CargoData();
                    cargo.Analysis(pPacket);
                    if (IcConsignmentline.Instance)
                    {
                        IcConsignmentline.Instance.m_cishuojia.Add(cargo);
                    }
                }

                if (IcConsignmentline.Instance)
                {
                    IcConsignmentline.Instance.Getprops();
                }
                break;

            case (sbyte)EToClientMsg.MSG_CONFIGMENT_AUCTIONKEYS:
                back = (EToClientMsg)pPacket.ReadShort();
                Language.ShowToClientMsg(back);
                if (back == EToClientMsg.MSG_CONFIGMENT_GetMyItem_OK)
                {
                    IcConsignmentline.Instance.Huojia(0);
                }
                break;

            // Same layout as the own-items list. Once parsed, the search list or the own list is
            // shown depending on m_isJiSouList.
            case (sbyte)EToClientMsg.MSG_CONFIGMENT_QURYRESULT:
                pPacket.ReadInt();
                int huo1 = pPacket.ReadSByte();
                if (huo1 == 0)
                {
                    if (IcConsignmentline.Instance)
                    {
                        IcConsignmentline.Instance.isfasong = false;
                    }
                }

                for (int i = 0; i < huo1; i++)
                {
                    IcConsignmentline.CargoData cargodata = new IcConsignmentline.CargoData();
                    cargodata.Analysis(pPacket);
                    IcConsignmentline.Instance.m_cargodata.Add(cargodata);
                }

                if (IcConsignmentline.Instance)
                {

                    if (!IcConsignmentline.Instance.m_isJiSouList)
                    {
                        IcConsignmentline.Instance.GetSousuoList();
                    }
                    else
                    {
                        IcConsignmentline.Instance.GetYouJiprops();
                    }
                }
                break;

            case (sbyte)EToClientMsg.MSG_CONFIGMENT_BUYITEMSRESULT:
                back = (EToClientMsg)pPacket.ReadShort();
                Language.ShowToClientMsg(back);
                IcConsignmentline.Instance.ShoSuo(0);

                break;
            case (sbyte)(EToClientMsg.MSG_CONFIGMENT_CHANGEZHIBIBKEYS_KEYS):
                back = (EToClientMsg)pPacket.ReadShort();
                Language.ShowToClientMsg(back);

                IcConsignmentline.Instance.Huojia(0);
                break;
        }

        return true;
    }


    /// <summary>
    /// Sets the main role's PK state and the matching PVP button. The cooldown form shows the
    /// remaining time as formatted text.
    /// </summary>
    public static bool net_r2c_attack_state(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)EToClientMsg.MSG_ATTACK_STATE_RES:
                sbyte type = pPacket.ReadSByte();
                IcRole role = CGameWorld.MainRole();

                if (role != null)
                {
                    CGameWorld.MainRole().SetPkState(type);
                    IcCommonUIManager.Instance.MainCityManage.ShowPvpButtonInfo((int)IcMainCityManage.GetPkButtonByState(type));
                }
                break;
            case (sbyte)(EToClientMsg.MSG_NOT_PK_STATE):
                int timetmp = pPacket.ReadInt();
                IcMessageQueue.PushMessage(string.Format(Language.Get("pk_no_state_time"), CUtil.GetChineseTime(timetmp,true)));
                break;
            default:
                break;


        }
        return true;
    }


    /// <summary>
    /// Decomposition results, where 2 is the only success value.
    /// </summary>
    public static bool net_r2c_comp_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)EToClientMsg.MSG_ITEM_DECOMPOSITION_REVERT:
                int fen1 = pPacket.ReadByte();
               
                if (fen1 == 2)
                {
                    if (IcCommonUIManager.Instance.BackContainerUI != null)
                    {
                        IcCommonUIManager.Instance.BackContainerUI.UpdateBackPack(-1, -1);
                    }
                    // IsBackFirst is reset only when high-level auto-fight is on and config 1 is
                    // set. IsBtnFenjie is reset on every success.
                    if (CGameWorld.MainRole().m_bAutoFightGaoJi && IcSystemConfig.GiveItemGet(1))
                        IcCommonUIManager.Instance.IsBackFirst = false;
                    IcCommonUIManager.Instance.IsBtnFenjie = false;
                } 
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("DecompositionOfFailure"));
                }
                break;
            case (sbyte)EToClientMsg.MSG_ITEM_DECOMPOSITION_ALL:
                int fen2 = pPacket.ReadByte();
                
                if (fen2 == 2)
                {
                    IcMessageQueue.PushMessage(Language.Get("DecompositionOfSuccess"));
                    if (IcCommonUIManager.Instance.BackContainerUI != null)
                    {
                        IcCommonUIManager.Instance.BackContainerUI.UpdateBackPack(-1, -1);
                    }
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("DecompositionOfFailure"));
                }
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Cross-server war data. The item UI form adds an IcGuoZhanClient component to the war window
    /// and lets it read the rest of the packet.
    /// </summary>
    public static bool net_r2c_guozhan(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (sbyte)EToClientMsg.MSG_GUOZHAN_COMMAND_READY:
                int time34 = pPacket.ReadInt();
                CGameWorld.GetFightManager().m_iGuoZhanNowTime = time34;
                CGameWorld.GetFightManager().ShowGuoZhanStart();
                break;
            case (sbyte)EToClientMsg.MSG_GUOZHAN_COMMAND_ITEM_UI:
                CGameWorld.GetUIManager().AddWindow("guozhanpanel", 0.0f, false);
                IcWindow pUI = CGameWorld.GetUIManager().GetWindow("guozhanpanel");
                if (pUI != null)
                {
                    IcGuoZhanClient pClient = pUI.gameObject.AddComponent<IcGuoZhanClient>();
                    if (pClient != null)
                    {
                        pClient.ReadInfo(pPacket);
                    }
                }

                break;
            case (sbyte)EToClientMsg.MSG_GUOZHAN_COMMAND_INFO:
                CGameWorld.GetFightManager().ReadGuozhanInfo(pPacket);
                break;
            case (sbyte)EToClientMsg.MSG_GUOZHAN_COMMAND_MYSELF_INFO:
                CGameWorld.GetFightManager().ReadGuozhanMyInfo(pPacket);
                break;
        }

        return true;
    }


    /// <summary>
    /// The rate byte replaces the default of 1 at once. It is stored on the UI manager and the
    /// double-rate display refreshes.
    /// </summary>
    public static bool net_r2c_exp_rate(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;
        int rate = 1;
        rate = pPacket.ReadByte();
        IcCommonUIManager.Instance.m_iSystemRate = rate;
        if (IcCommonUIManager.Instance.MainCityManage != null)
        {
            IcCommonUIManager.Instance.MainCityManage.ShowSysDouble();
        }
        return true;
    }
}
