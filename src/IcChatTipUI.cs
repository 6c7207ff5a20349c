/*
 * Shows the newest chat entry from the shared chat data on a tip label, reading either the full
 * chat list or only the guild list, depending on m_isOnlyGuildTip. OnEnable builds the text at
 * once; after that, Update rebuilds it whenever m_regulator reports ready. The sender part is
 * decorated by channel and VIP level, and the message is then colored by channel using NGUI color
 * tags. An empty list hides the tip object.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcChatTipUI : MonoBehaviour {

    /// <summary>
    /// The number of labels filled, newest first; with 1, only the last list entry is shown.
    /// </summary>
    const int MAX_LABLE_NUM = 1;
    IcUIManager pUiManage;
    int m_listCount;
    [SerializeField]
    UILabel[] m_chatLabs = new UILabel[MAX_LABLE_NUM];
    [SerializeField]
    GameObject m_chatTip;
    IcRegulator m_regulator = null;
    [SerializeField]
    bool m_isOnlyGuildTip;
    List<LogData> m_logList = new List<LogData>();

    /// <summary>
    /// Caches the UI manager on first use and returns null when it is unavailable, which
    /// UpdateChatList checks before reading.
    /// </summary>
    IcChatUIData ChatUIData
    {
        get
        {
            if (null == pUiManage)
            {
                pUiManage = CGameWorld.GetUIManager();
            }
            if (null != pUiManage)
            {
                return pUiManage.GetChatUIData();
            }
            return null;
        }
    }

    void UpdateChatList()
    {
        // m_regulator stays null until Start runs, so no periodic refresh happens before then.
        if (null != m_regulator && m_regulator.IsReady())
        {
			if (ChatUIData == null)
				return;

            if (!m_isOnlyGuildTip)
            {
                m_logList = ChatUIData.GetChatList();
            }
            else
            {
                m_logList = ChatUIData.GetGuildChatList();
            }
            UpdateChatInfo();
        }
    }

    bool BChatTipEnable
    {
        set
        {
            if (null != m_chatTip)
            {
                m_chatTip.SetActive(value);
            }
        }
    }

    void UpdateChatInfo()
    {
        // m_listCount counts down from the end of the list, so label i shows the i-th newest
        // entry; with 5 entries, i=0 reads index 4. Once the count drops below zero, the tip is
        // hidden.
        m_listCount = m_logList.Count;
        for (int i = 0; i < MAX_LABLE_NUM; i++)
        {
            m_listCount--;
            if (m_listCount > -1)
            {
                BChatTipEnable = true;
                string ssender = string.Empty;
                int VipLimi = m_logList[m_listCount].m_vipLvl;
                bool bVipShowEnable = true;
                string msg = m_logList[m_listCount].m_msg;
                // A two-character suffix that starts with '|' is removed from the shown text; if
                // its second character is 'N', the VIP tag is left out, so "hi|N" shows "hi"
                // without VIP.
                if (msg.Length > 2 && msg[msg.Length - 2] == '|')//判断后面带的2个字母
                {
                    if (msg[msg.Length - 1] == 'N')
                        bVipShowEnable = false;

                    msg = msg.Substring(0, msg.Length - 2);//过滤后更新msg
                }
                // Format arguments are swapped so the name comes first: sender abc with VIP 3
                // becomes abc followed by a gold [VIP3] tag.
                if (VipLimi > 0 && bVipShowEnable)
                {
                    ssender = m_logList[m_listCount].m_sender;
                    ssender = string.Format("{1}[FFC000][VIP{0}][-]", VipLimi, ssender);
                }
                else
                {
                    ssender = m_logList[m_listCount].m_sender;
                }

                //判断发送频道
                if (m_logList[m_listCount].m_type == (int)EChatType.EChatType_System)
                {
                    // For system entries, a localized system label replaces all sender text,
                    // including the VIP tag.
                    ssender = Language.Get("Text_ChatSystem");

                }
                else if (m_logList[m_listCount].m_type == (int)EChatType.EChatType_Pvt)
                {
                    // For private messages, a line sent by the main role shows the target through
                    // a localized template; an incoming line shows the sender followed by a
                    // localized suffix.
                    if (m_logList[m_listCount].m_id == CGameWorld.MainRole().m_iId)
                    {
                        ssender = m_logList[m_listCount].m_target;
                        ssender = string.Format("[00ffff]{0}[-]", ssender);
                        ssender = string.Format(Language.Get("ChatText_2"), string.Empty, ssender);
                    }
                    else
                    {
                        ssender = m_logList[m_listCount].m_sender;
                        ssender = string.Format("[00ffff]{0}[-]", ssender);
                        ssender += " " + Language.Get("Text_TalkWithYou");
                    }
                }
                else
                {
                    // Other channels color the sender white for the main role and cyan for
                    // everyone else, keeping any VIP tag inside the color.
                    if (m_logList[m_listCount].m_id == CGameWorld.MainRole().m_iId)
                    {
                        ssender = string.Format("[FFFFFF]{0}[-]", ssender);
                    }
                    else
                    {
                        ssender = string.Format("[00ffff]{0}[-]", ssender);
                    }
                }

                // An empty message falls back to ChatSpecialObjName from the UI data manager when
                // that value is set.
                if (string.IsNullOrEmpty(msg))
                {
                    if (!string.IsNullOrEmpty(CGameWorld.GetUIDataManager().ChatSpecialObjName))
                    {
                        msg = CGameWorld.GetUIDataManager().ChatSpecialObjName;
                    }
                }

                // Messages with this prefix show the fixed string #f16 in place of their text.
                if (msg.StartsWith("$YvIm$"))
                {
                    m_chatLabs[i].text = string.Format("{0}:{1}", ssender, "#f16");
                }
                else
                {
                    // All other messages go on a new line after the sender, colored by channel;
                    // channels not listed here get a near-white color.
                    if (m_logList[m_listCount].m_type == (int)EChatType.EChatType_System)
                    {
                        m_chatLabs[i].text = string.Format("{0}:\n[ffc000]{1}[-]", ssender, msg);
                    }
                    else if (m_logList[m_listCount].m_type == (int)EChatType.EChatType_Zhou)
                    {
                        m_chatLabs[i].text = string.Format("{0}:\n[BC3A07]{1}[-]", ssender, msg);
                    }
                    else if (m_logList[m_listCount].m_type == (int)EChatType.EChatType_Pvt)
                    {
                        m_chatLabs[i].text = string.Format("{0}:\n[FF00FF]{1}[-]", ssender, msg);
                    }
                    else if (m_logList[m_listCount].m_type == (int)EChatType.EChatType_Union)
                    {
                        m_chatLabs[i].text = string.Format("{0}:\n[059FF5]{1}[-]", ssender, msg);
                    }
                    else
                    {
                        m_chatLabs[i].text = string.Format("{0}:\n[F6F6F6]{1}[-]", ssender, msg);
                    }
                }
            }
            else
            {
                BChatTipEnable = false;
            }
        }
    }

	void Start () 
    {
        // Until this runs, UpdateChatList does nothing.
        m_regulator = new IcRegulator(0.5f);
	}

    void Update () 
    {
        UpdateChatList();
	}

    void OnEnable()
    {
        // Unity calls OnEnable before Start on the first enable, so this fills the label before
        // the regulator exists.
        if (!m_isOnlyGuildTip)
        {
            m_logList = ChatUIData.GetChatList();
        }
        else
        {
            m_logList = ChatUIData.GetGuildChatList();
        }
        UpdateChatInfo();
    }

    void OnDestroy()
    {
        // Drops the reference to the shared list; the list inside the chat data is untouched.
        m_logList = new List<LogData>();
    }
}
