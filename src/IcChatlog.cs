/*
 * Fills one chat-log row from a LogData entry and reacts to clicks on it. SetRichtextContent
 * builds the channel tag, the coloured sender or target header and the coloured message, stretches
 * the name collider to the label and lays the message out beside the name. It also keeps the
 * entry, the sender, the faction and a clickable target name in fields. Start wires the name and
 * message buttons, and their handlers read those fields at click time: the name opens the chat
 * operations menu, and the message opens a coordinate prompt, claims a red packet, shows a linked
 * item or pushes a linked role's name. Until SetRichtextContent has run, both handlers return
 * without acting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcChatlog : MonoBehaviour
{
    public UILabel userName;
    public UILabel logText;
    public UILabel time;

    public Transform dividingLine;
    public GameObject m_VoiceRightBG;
    public UILabel m_DurationTime;

    /// <summary>
    /// Holds the voice message with the "$YvIm$" marker removed; the text after its first
    /// underscore is shown as the duration.
    /// </summary>
    private string mVoiceUrl;

    /// <summary>
    /// Item payload attached to the entry. When it is non-null it replaces the shown message text,
    /// and the message button shows its first element.
    /// </summary>
    private IcChatInfoData itemChatData;

    /// <summary>
    /// Entry last passed to SetRichtextContent; both click handlers return at once while it is
    /// null.
    /// </summary>
    private LogData m_pData;

    private string m_sender = string.Empty;
    private string m_target = string.Empty;
    /// <summary>
    /// Name handed to the operations menu: the target for the player's own lines that have one, the
    /// sender for everyone else's lines, and cleared for a non-VIP surrounding-channel line, so
    /// clicking that name does nothing.
    /// </summary>
    private string m_targetName = string.Empty;       //用于查看玩家操作
    /// <summary>
    /// Sender faction copied from the entry, -1 until content is set; it is forwarded to the
    /// operations menu.
    /// </summary>
    private int m_iPhyle = -1;

    /// <summary>
    /// Layout spacings read by GetSpacingSizeY and GetChatLogSize; logTextSpace is the gap used by
    /// SetChatlogPosition.
    /// </summary>
    private float spacingDividing = 9.0f;
    private float spacingTime = 5.0f;
    private int logTextSpace = 6;

    /// <summary>
    /// iWeight is the full row width; the message label gets what is left after the time and name
    /// widths. The entry is stored before the label check, so if any of the three labels is missing
    /// the buttons still work but nothing is drawn.
    /// </summary>
    public void SetRichtextContent(LogData data, sbyte channel, int iWeight)
    {
        m_pData = data;

        CGameWorld.GetUIDataManager().ChatSpecialObjName = null;

        if (userName == null || logText == null || time == null)
        {
            return;
        }

        // The channel tag is computed once and prefixed to every header variant below.
        string iChannel = GetChatChannel((sbyte)data.m_type, data.m_iPhyle);
        m_sender        = data.m_sender;
        m_target        = data.m_target;
        m_iPhyle        = data.m_iPhyle;        
        
        bool   bMessage = true;
        string logInfo  = data.m_msg;
        // A trailing "|" plus one character is a flag. "|N" suppresses the VIP badge, and any
        // other letter keeps it; both characters are stripped either way. Example: "hi|N" shows
        // "hi" with no badge. Messages of two characters or fewer are never checked.
        if (logInfo.Length > 2 && logInfo[logInfo.Length - 2] == '|')
        {
            if (logInfo[logInfo.Length-1] == 'N')
            {
                bMessage = false;
            }

            logInfo = logInfo.Substring(0, logInfo.Length - 2);
        }
        logText.text = GetContentChannel((sbyte)data.m_type, logInfo);

        // The player's own line shows the target in cyan when one is set, otherwise the player's
        // name in light grey. The VIP badge appears only for a level above zero and when the N
        // flag is absent.
        if (m_sender == CGameWorld.MainRole().GetName())
        {
            int vipLvl = CGameWorld.MainRole().GetVipLv();
            if (vipLvl > 0 && bMessage)
            {
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}[ffc000][VIP{1}][-][f6f6f6]{2}[-]:", iChannel, vipLvl, m_sender);
                }
                else
                {
                    // The ChatText_1 format receives the channel tag, the VIP level and the cyan
                    // target name, in that order.
                    userName.text = string.Format(Language.Get("ChatText_1"), iChannel, vipLvl, string.Format("[00ffff]{0}[-]", m_target));
                    m_targetName  = m_target;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}[f6f6f6]{1}[-]:", iChannel, m_sender);
                }
                else
                {
                    userName.text = string.Format(Language.Get("ChatText_2"), iChannel, string.Format("[00ffff]{0}[-]", m_target));
                    m_targetName  = m_target;
                }
            }

        }
        else
        {
            // Someone else's line: clicking the name targets the sender, unless the
            // surrounding-channel branch clears it again below.
            m_targetName  = m_sender;
			int vipLvl	  = data.m_vipLvl;
			if (vipLvl > 0 && bMessage)
			{
				m_sender  = string.Format("{0}", m_sender);
				if (string.IsNullOrEmpty(m_target))
				{
					userName.text = string.Format("{0}[ffc000][VIP{1}][-][00ffff]{2}[-] :", iChannel, vipLvl, m_sender);
				}
				else
				{
                    // A non-empty target puts the localized Text_TalkWithYou text after the sender
                    // instead of a colon.
                    userName.text  = string.Format("{0}[ffc000][VIP{1}][-][00ffff]{2}[-]" + Language.Get("Text_TalkWithYou"), iChannel, vipLvl, m_sender);
				}
			}
			else
			{
                if (string.IsNullOrEmpty(m_target))
                {
                    // System lines show only the channel tag with no sender name, but m_targetName
                    // still holds the sender.
                    if ((sbyte)data.m_type == (sbyte)EChatType.EChatType_System)
                    {
                        userName.text = string.Format("{0}", iChannel);
                    }
                    else if ((sbyte)data.m_type == (sbyte)EChatType.EChatType_Zhou)
                    {
                        userName.text = string.Format("{0}[00ffff]{1}[-]: ", iChannel, m_sender);
                        m_targetName  = string.Empty;
                    }
                    else
                    {
                        userName.text = string.Format("{0}[00ffff]{1}[-]: ", iChannel, m_sender);
                    }
                }
                else
                {
                    userName.text = string.Format("{0}[00ffff]{1}[-]" + Language.Get("Text_TalkWithYou"), iChannel, m_sender);
                }
			}
        }
        // Fits the name collider to the label's current width: the centre at half width and the
        // size at full width make the box span 0 to width locally. Example: width 120 gives centre
        // 60 and size 120, covering 0 to 120.
        BoxCollider box = userName.GetComponent < BoxCollider > ();
        if (box != null)
        {
            Vector3 center = box.center;
            Vector3 size = box.size;
            box.center = new Vector3(userName.width / 2, center.y, center.z);
            box.size = new Vector3(userName.width, size.y, size.z);
        }
        time.text = data.m_time;

        float x = userName.cachedTransform.localPosition.x;
        Vector3 pos = logText.cachedTransform.localPosition;
        // System lines place the message right after the name and keep the label's existing width.
        if ((sbyte)data.m_type == (sbyte)EChatType.EChatType_System) //系统喇叭框长度调整
        {
            logText.cachedTransform.localPosition = new Vector3(x + userName.width, pos.y, pos.z);
        }
        else
        {
            // Other lines cap the message width at what remains after the time, the name and an
            // 80-unit margin, and start it 10 units past the name. Example: iWeight 800, time 100
            // and name 150 give a width of 470.
            int maxLength = iWeight - time.width - userName.width - 80;
            logText.width = maxLength;
            logText.cachedTransform.localPosition = new Vector3(x + userName.width + 10, pos.y, pos.z);
        }

        //背包物品显示
        itemChatData = data.m_pData;
        // An item payload overwrites the text set above, using the same channel colour.
        if (itemChatData != null)
        {
            logText.text = GetContentChannel((sbyte)data.m_type, itemChatData.GetDataMsg());
        }

        //语音输出
        if (data.m_msg.StartsWith("$YvIm$"))
        {
            // The voice check reads the raw message, so it applies regardless of the "|" flag or
            // item text. It hides the text label and shows a clickable voice background instead.
            logText.gameObject.SetActive(false);
            m_VoiceRightBG.SetActive(true);
            mVoiceUrl = data.m_msg.Replace("$YvIm$", string.Empty);
            UIEventListener.Get(m_VoiceRightBG, -1).onClick = OnPlay;
            // Example: after the marker is removed, "abc_7" splits into "abc" and "7" and shows 7"
            // as the duration. With no underscore the duration label keeps its previous text.
            string[] split = mVoiceUrl.Split('_');
            if (split.Length > 1)
            {
                m_DurationTime.text = string.Format("{0}\"", split[1]);
            }
        }
    }

    /// <summary>
    /// Click handler for the voice background; it logs when no voice URL was stored and otherwise
    /// returns without further action.
    /// </summary>
    void OnPlay(GameObject go)
    {
        if (string.IsNullOrEmpty(mVoiceUrl))
        {
            IcLog.AddLogText("voiceUrl is null or empty");
            return;
        }
    }

    /// <summary>
    /// 取得聊天颜色
    /// </summary>
    private Color GetChatColor(sbyte iChannel)
    {
        Color color = Color.white;
        // Broadcast, system and any type not listed all share red2.
        switch ((EChatType)iChannel)
        {
            case EChatType.EChatType_World:                          //世界
                color = IcColorDB.golden;
                break;
            case EChatType.EChatType_Pvt:                        //系统
                color = IcColorDB.red;
                break;
            case EChatType.EChatType_Union:                          //公会
                color = IcColorDB.green;
                break;
            case EChatType.EChatType_Team:                           //组队
                color = IcColorDB.white;
                break;
            case EChatType.EChatType_WorldBroadcast:                             //GM
            case EChatType.EChatType_System:
            default:
                color = IcColorDB.red2;
                break;
        }

        return color;
    }

    /// <summary>
    /// 取得聊天频道
    /// </summary>
    public string GetChatChannel(sbyte iChannel, int iPhyle)
    {
        string strSign = string.Empty;

        // 调色盘
        Color color = new Color(252.0f / 255, 163.0f / 255, 0);

        // World lines show the faction name instead of the world tag when iPhyle is 1 or 2. Any
        // type not listed, including system, gets the system tag in yellow.
        switch ((EChatType)iChannel)
        {
            case EChatType.EChatType_World:                          //世界
                {
                    color = new Color(204.0f / 255, 192.0f / 255, 218.0f / 255);        //淡紫色
                    if (iPhyle == 1)                               //帝国
                    {
                        color = UnityEngine.Color.red;
                        strSign = IcColorDB.GetColorFormatStr(color, "【" + Language.Get("TextImperialCourt") + "】");
                    }
                    else if (iPhyle == 2)                          //联盟
                    {
                        color = UnityEngine.Color.blue;
                        strSign = IcColorDB.GetColorFormatStr(color, "【" + Language.Get("TextKingdom") + "】");
                    }
                    else
                    {
                        strSign = IcColorDB.GetColorFormatStr(color, Language.Get("Text_ChatWorld"));
                    }
                }
                break;
            case EChatType.EChatType_Pvt:                           //系统
                {
                    color = new Color(255.0f / 255, 0, 1);                             //紫红色
                    strSign = IcColorDB.GetColorFormatStr(color, Language.Get("Text_ChatSiLiao"));
                }
                break;

            case EChatType.EChatType_Union:                              //公会
                {
                    color = new Color(0, 1, 1);
                    color = IcRole.color_lanMy;
                    strSign = IcColorDB.GetColorFormatStr(color, Language.Get("Text_ChatGuild"));//[7DDAF9]
                }
                break;
            case EChatType.EChatType_Zhou:                             //场景
                {
                    color = new Color(188.0f / 255, 58.0f/255, 7.0f/255);
                    strSign = IcColorDB.GetColorFormatStr(color, "【" + Language.Get("TextAround") + "】");
                }
                break;
            default:                                               //系统
                {
                    color = new Color(1, 1, 0);
                    strSign = IcColorDB.GetColorFormatStr(color, Language.Get("Text_ChatSystem"));
                }
                break;
        }
        return strSign;
    }

    /// <summary>
    /// Wraps message text in a colour chosen by channel. World and team share near-white, and any
    /// unlisted type gets orange-yellow.
    /// </summary>
    private string GetContentChannel(sbyte iChannel, string chatContent)
    {
        string    strChannel = string.Empty;

        Color color = new Color(252.0f / 255, 163.0f / 255, 0);

        switch ((EChatType)iChannel)
        {
            case EChatType.EChatType_World:                          //世界
                {
                    color = new Color(246.0f / 255, 246.0f / 255, 246.0f / 255);
                }
                break;
            case EChatType.EChatType_Pvt:                           //系统
                {
                    color = new Color(1, 0, 1);              //紫红色       
                }
                break;
            case EChatType.EChatType_Union:                              //公会
                {
                    color =  IcRole.color_lanMy;
                }
                break;
            case EChatType.EChatType_Team:                           //组队
                {
                    color = new Color(246.0f / 255, 246.0f / 255, 246.0f / 255);
                }
                break;
            case EChatType.EChatType_Zhou:                             //场景
                {
                    color = new Color(188.0f / 255, 57.0f / 255, 8.0f / 255);
                }
                break;
            default:                                               //系统
                {
                    color = new Color(1, 192.0f / 255, 0);
                }
                break;
        }
        strChannel = IcColorDB.GetColorFormatStr(color, chatContent);
        return strChannel;
    }

    /// <summary>
    /// Moves the message label to logTextSpace units right of the name label's x and keeps its own
    /// y and z.
    /// </summary>
    private void SetChatlogPosition(IcRichText rich)
    {
        Vector3 v1 = logText.transform.localPosition;
        Vector3 v0 = userName.transform.localPosition;

        logText.transform.localPosition = new Vector3(v0.x + logTextSpace, v1.y, v1.z);
    }

    /// <summary>
    /// Adds the gaps name-to-message and message-to-divider using absolute y values, so rows laid
    /// out downward give positive gaps. Returns 0 when a label or the divider is missing. Example
    /// with a time shown: name y -10, message y -30 and line y -60 give 20 + 30 + 9 + 5 = 64.
    /// </summary>
    private float GetSpacingSizeY()
    {
        if (userName == null || logText == null || dividingLine == null)
        {
            return 0f;
        }

        Vector3 v1 = userName.transform.localPosition;
        Vector3 v2 = logText.transform.localPosition;
        Vector3 v3 = dividingLine.transform.localPosition;

        float y1 = Mathf.Abs(v2.y) - Mathf.Abs(v1.y);
        float y2 = Mathf.Abs(v3.y) - Mathf.Abs(v2.y);

        // With an empty time, a second dividing spacing is added and the time spacing is
        // subtracted instead of added: 20 + 30 + 9 - 5 + 9 = 63 for the same positions.
        if (time.text == string.Empty)
            return y1 + y2 + spacingDividing - spacingTime + spacingDividing;

        return y1 + y2 + spacingDividing + spacingTime;
    }

    /// <summary>
    /// GetSpacingSizeY serves only as a presence check. A zero result, which includes a missing
    /// label or divider, gives 0; otherwise the size is the time spacing plus the message label
    /// height, for example 5 + 40 = 45.
    /// </summary>
    public float GetChatLogSize()
    {
        float sizeY = GetSpacingSizeY();
        
        if (sizeY == 0f)
        {
            return 0f;
        }

        return spacingTime + logText.localSize.y;
    }

    #region init
    [SerializeField]
	private GameObject m_nameButton;
    [SerializeField]
    private GameObject m_logButton;
    
    /// <summary>
    /// Coordinates copied from the lookup when the prompt opens; TheStateSignal sends them with the
    /// query.
    /// </summary>
    private int m_ix;
    private int m_iy;

    void ProcessNameType(ENameType type)
    {
        if (type == ENameType.ENT_None)
        {
            return;
        }

        switch (type)
        {
            case ENameType.ENT_Actor:
                break;
            case ENameType.ENT_Item:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The handlers are bound once here, and they read m_pData and m_targetName only when clicked,
    /// so later content changes take effect without rewiring.
    /// </summary>
    void Start()
    {
        SetButtons();
    }

    void SetButtons()
    {
        if (m_nameButton != null)
        {
            UIEventListener.Get(m_nameButton).onClick = TriggerNameButtonEvent;
        }

        if (m_logButton != null)
        {
            UIEventListener.Get(m_logButton).onClick = TriggerLogButtonEvent;
        }
    }

    /// <summary>
    /// Opens the operations menu with the entry id, the target name and the faction. Nothing
    /// happens before content is set or while the name is empty.
    /// </summary>
    void TriggerNameButtonEvent(GameObject go)
    {
        if (null == m_pData)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_targetName))
        {
            return;	
        }

        int iDataId = m_pData.m_id;
        if (IcCommonUIManager.Instance.ChatUIManage != null)
        {
            IcCommonUIManager.Instance.ChatUIManage.ShowChatOperate(iDataId, m_targetName, m_iPhyle);
        }

    }

    /// <summary>
    /// Branches on the entry's m_vipLvl before looking at any item. -100 routes to a coordinate
    /// prompt, -10 claims a red packet, and any other value shows the attached payload. Exceptions
    /// thrown in the payload path are logged instead of propagated.
    /// </summary>
    void TriggerLogButtonEvent(GameObject go)
    {
        if(null == m_pData)
        {
            return;
        }

        if (m_pData.m_vipLvl == -100)
        {
            // The lookup uses the entry id. A missing record, or one whose id equals the main
            // role's data id, stops with a tip before the prompt opens.
            TheStateSignalBall tss = IcCommonUIManager.Instance.CityHandUIManage.GetTssList(m_pData.m_id);
            if (tss == null)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_NotMoveLink"));
                return;
            }
            if (tss.m_id == CGameWorld.MainRole().m_iDataId)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_CantMoveSelf"));
                return;
            }
            string mapstr = tss.m_describe;
            m_ix = tss.m_ix;
            m_iy = tss.m_iy;
            // The record's description becomes the prompt text, and TheStateSignal is handed to
            // the message box with the OK and Cancel labels.
            IcMessageBox.ShowMessage(mapstr, Language.Get("OK"), Language.Get("Cancel"), TheStateSignal, null);
            return;
        }
        if (m_pData.m_vipLvl == -10)
        {
            GetHongbao();
            return;
        }

        if (itemChatData == null)
        {
            return;
        }

        try
        {
            // Only the first payload element is used. An item opens the item info window; a role
            // only pushes its name as a message.
            List<object> items = itemChatData.GetDatalist();
            if (items.Count > 0)
            {
                object obj = items[0];

                if (obj is CIsObject)
                {
                    CIsObject item = obj as CIsObject;
                    if (item != null)
                    {
                        // Reuses the shared item info window. On first use it is created from the
                        // prefab under the common UI root at z -300, and it is stored back for
                        // later clicks.
                        IcItemInfoUI mainItem = IcCommonUIManager.Instance.m_itemInfo;
                        if (mainItem == null)
                        {
                            GameObject prefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/item_info.prefab");

                            GameObject goUI = IcCommonUIManager.Instance.gameObject;
                            if (goUI == null || prefab == null) return;
                            GameObject ui = CUtil.AddChild(goUI, prefab, false);
                            ui.transform.localPosition = new Vector3(0, 0, -300);
                            if (ui != null)
                            {
                                mainItem = ui.GetComponent<IcItemInfoUI>();
                            }
                        }
                        if (mainItem != null)
                        {
                            mainItem.gameObject.SetActive(true);                            
                            mainItem.UpdateItemInfo(item, true, EItemState.EIS_NoRole, true);
                        }
                        
                        mainItem.AfterEffects(false);

                        IcCommonUIManager.Instance.m_itemInfo = mainItem;
                    }
                }
                else if(obj is IcRole)
                {
                    string playerName = string.Empty;
                    IcRole role = obj as IcRole;

                    if(obj != null)
                    {
                        playerName = role.GetName();
                        IcMessageQueue.PushMessage(playerName);                        
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            IcLog.LogError(ex, null);
        }
    }
    /// <summary>
    /// Prompt callback. Ids of 10 or below enter the matching activity through Gobtn; larger ids
    /// send a coordinate query with the saved m_ix and m_iy.
    /// </summary>
    void TheStateSignal(object[] args)
    {
        if (m_pData.m_id <= 10)  //去坐标
        {
            Gobtn();
        }
        else                      //查询坐标信息
        {
            IcCommonUIManager.Instance.CityHandUIManage.SendChaXunMail(m_pData.m_id, m_ix, m_iy);
        }
    }

    /// <summary>
    /// 点击聊天窗口红包信封，获取红包
    /// </summary>
    void GetHongbao()
    {
        // Stores the packet type on the role manager, then dispatches. The common and guild types
        // both go through GetCommonHongbao, with the guild type skipping the daily check; any
        // other type does nothing.
        int stcHongbaoTyped=m_pData.m_iHongbaoTypeId;
        CGameWorld.GetRoleManager().m_StHongbaoType = stcHongbaoTyped;
        eHongBaoType hongbaotyped = (eHongBaoType)stcHongbaoTyped;
        switch (hongbaotyped)
        {
            case eHongBaoType.eHongBaoType_Common:
                GetCommonHongbao();
            break;
            case eHongBaoType.eHongBaoType_Special:
                GetSpecialHongbao();
            break;
            case eHongBaoType.eHongBaoType_Guild:
                GetCommonHongbao(false);
            break;
         }    
    }

    /// <summary>
    /// The GetDoEventNum(23, 3) check runs only for common packets, and a result of zero or less
    /// stops with a tip. Below level 35 every claim is refused. The request carries the entry id on
    /// the map connection.
    /// </summary>
    void GetCommonHongbao(bool isCommonHongbao=true)
    {
        if (isCommonHongbao)
        {
            int isTrue = IcCommonUIManager.Instance.GetDoEventNum(23, 3);
            if (isTrue <= 0)
            {
                IcMessageQueue.PushMessage(Language.Get("Tips_CantGetToday"));
                return;
            }
        }
        if (CGameWorld.MainRole().GetLevel() < 35)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            return;    
        }
        CNet net = (CGameWorld.GetApp().MapNet);
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                // Written as a short command, a byte sub-event and the entry id as an int, in that
                // order.
                packet.WriteShort(CmdDefine.c2r_even);
                packet.WriteByte(CmdDefine.CSL_EVEN_HONGBAO_GET);
                packet.WriteInt(m_pData.m_id);
                net.Send(packet);  
            }
        }
    }
    
    /// <summary>
    /// Same level gate and packet layout as the common claim, but with the CSL_EVEN_HONGBAO_TRY
    /// sub-event and no daily check.
    /// </summary>
    void GetSpecialHongbao()
    {
        if (CGameWorld.MainRole().GetLevel() < 35)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            return;    
        }
        CNet net = (CGameWorld.GetApp().MapNet);
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2r_even);
                packet.WriteByte(CmdDefine.CSL_EVEN_HONGBAO_TRY);
                packet.WriteInt(m_pData.m_id);
                net.Send(packet);  
            }
        }
    }

    /// <summary>
    /// Enters the activity whose id is the entry id. It stops with a tip when the current map's
    /// m_iflyandUseItem is non-zero, the level is below the activity's opening level, or ERA_PO is
    /// below its required count; a missing activity returns silently. Without a current map, the
    /// map check is skipped.
    /// </summary>
    void Gobtn()
    {
        CBaseMap pMap = CGameWorld.GetMap();
        if (pMap != null)
        {
            bool isfly = pMap.m_setting.m_iflyandUseItem == 0 ? true : false;
            if (isfly == false)
            {
                IcMessageQueue.PushMessage(Language.Get("ThCurrentMapToTheOperation"));
                return;
            }
        }
        int id = m_pData.m_id;
        stTeSeActive teSeActive = CGameWorld.GetActiveDataManage().FindTeseActive(id);
        if (teSeActive == null)
        {
            return;
        }
        int mlv = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        int minlvMax = teSeActive.m_Openlvl;
        if (mlv < minlvMax)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            return;
        }
        int bodynum = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_PO);
        int animatenum = teSeActive.m_NeedActiveNum;
        if (bodynum < animatenum)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_EPNotEnough"));
            return;
        }
        // The total time and activity id are written to the shared activity state before IntoTeSe
        // is called.
        CGameWorld.GetActiveDataManage().m_teseSt.m_iAllTime = teSeActive.m_AllTime;
        CGameWorld.GetActiveDataManage().m_teseSt.m_iNowHuodongId = teSeActive.m_iId;
        CGameWorld.GetActiveDataManage().IntoTeSe(id);
    }

    #endregion
}
