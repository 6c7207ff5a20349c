/*
 * Shows one pending friend message, with its sender name and text, and sends the accept or decline
 * reply for it. InitInfo has to run first, because the reply path does nothing while no message is
 * stored. After a reply is sent, an accepted message is removed from the shared message list and
 * the social panel is refreshed.
 */
using UnityEngine;

public class IcFriendMsgItemControl : MonoBehaviour {

    public UILabel m_name;
    public UILabel m_message;

    strFriendMsg m_info = null;

	// Use this for initialization
    public void InitInfo(strFriendMsg msg)
    {
        if(m_name == null || m_message == null)
        {
            return;
        }
        m_info = msg;
        m_name.text = msg.m_strTarName;
        m_message.text = msg.m_strInfo;
    }

    //同意添加好友
    void ReplaySureToFriend()
    {
        SetReplayToFriend(true);
    }
    //拒绝添加好友
    void ReplayNoToFriend()
    {
        SetReplayToFriend(false);
    }

    /// <summary>
    /// Removal and refresh happen only when SendQingQiuReplay reports that a packet was sent. A
    /// declined message stays in m_oFriendMsg.
    /// </summary>
    void SetReplayToFriend(bool replay)
    {
        if (m_info != null)
        {
            if(CGameWorld.GetSocialityData().SendQingQiuReplay(m_info.m_iTarId,replay))
            {
                if(replay)
                {//同意的时候移除信息
                    if (m_info != null)
                    {
                        CGameWorld.GetSocialityData().m_oFriendMsg.Remove(m_info);
                    }
                }
                IcSocialityPanelManage pManage = IcCommonUIManager.Instance.SocialityPanelManage;
                if(pManage != null)
                {
                    pManage.Refresh();
                }
            }
        }
    }
}
