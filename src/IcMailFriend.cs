/*
 * A friend-request row: it shows one pending request's time and text, and its two buttons send an
 * accept or refuse reply for that request through the sociality data and then drop it from the
 * pending list. UpdateInfo must run before a click, or the handlers do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcMailFriend : MonoBehaviour
{
    [SerializeField]
    GameObject m_Agreen;
    [SerializeField]
    GameObject m_Refuse;

    [SerializeField]
    UILabel m_info;	
    [SerializeField]
    UILabel m_time;		
    /// <summary>
    /// The request last given to UpdateInfo. Both click handlers read it for the target id and
    /// remove it from pData.m_oFriendMsg.
    /// </summary>
    strFriendMsg m_pInfo;
    // Use this for initialization
    void Start()
    {
        if (null != m_Agreen)
        {
            // Each button is wired only if it was assigned in the inspector, so a missing button
            // leaves that action unavailable.
            UIEventListener.Get(m_Agreen).onClick = OnAgreenClick;
        }

        if (null != m_Refuse)
        {
            UIEventListener.Get(m_Refuse).onClick = OnRefuseClick;
        }
    }
    public void UpdateInfo(strFriendMsg pInfo)
    {
        // A null request keeps the previous request and labels unchanged.
        if (pInfo == null)
        {
            return;
        }
        m_pInfo = pInfo;
        m_time.text = CUtil.GetStringSystemTime(pInfo.m_iDoTime); 
        m_info.text = pInfo.m_strInfo;
    }


    public void OnAgreenClick(GameObject go)
    {
        int Count = CGameWorld.GetSocialityData().GetFriendCount(true);
        // The friend cap is checked before anything else, so with 50 or more friends the request
        // is neither answered nor removed and stays pending.
        if(Count>=50)
        {
	       IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
	       return;
        }
        IcSocialityData pData = CGameWorld.GetSocialityData();
        if (null != pData &&
			null != m_pInfo)
        {
            //同意加好友
            pData.SendQingQiuReplay(m_pInfo.m_iTarId,true);
            //删除好友请求
            pData.m_oFriendMsg.Remove(m_pInfo);
        }
    }

    public void OnRefuseClick(GameObject go)
    {
        IcSocialityData pData = CGameWorld.GetSocialityData();
        if (null != pData &&
			null != m_pInfo)
        {
            //拒绝加好友
            pData.SendQingQiuReplay(m_pInfo.m_iTarId, false);
            //删除好友请求
            pData.m_oFriendMsg.Remove(m_pInfo);
        }
    }
}
