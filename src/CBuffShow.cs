/*
 * Shows one buff in a slot made of a parent node, an icon and a one-character name, and remembers
 * the buff's id so a repeat call with the same id changes nothing. Init hides the slot and resets
 * the id. SetBuff clears a shown slot when given null and fills the widgets for any new id.
 */
using System;
using UnityEngine;

[Serializable]
public class CBuffShow
{
    [HideInInspector] public bool m_bShow;  // 是否显示
    [HideInInspector] public long m_iId;    // BUFFID
    public Transform m_pBuffShow;           // 父节点
    public UISprite m_pBuffShowIcon;        // buff图标
    public UILabel m_pBuffName;             // buff名字

    public void Init()
    {
        m_iId       = 0;
        m_bShow     = false;
        if (m_pBuffShow != null)
        {
            m_pBuffShow.gameObject.SetActive(false);
        }        
    }

    public void SetBuff(IcSkillBufServer buff)
    {
        if (m_pBuffShow == null || m_pBuffName == null || m_pBuffShowIcon == null)
        {
            return;
        }
        
        if (buff == null)
        {
            if (m_bShow)
            {
                Init();
            }            
            return;
        }

        // Init sets the id back to 0, so after a clear any nonzero id draws again.
        if (buff.m_oId == m_iId)
        {
            return;
        }

        m_bShow = true;
        m_pBuffShow.gameObject.SetActive(true);
        m_iId = buff.m_oId;
        // Only ids up to 4 pick their own sprite; for example, 3 gives "buff3" and 7 falls back to
        // "buff0".
        m_pBuffShowIcon.spriteName = "buff" + ((buff.GetSkillInfo().m_iTuJiId <= 4) ? buff.GetSkillInfo().m_iTuJiId : 0);
        m_pBuffName.text = buff.GetSkillInfo().GetName().Substring(0,1);
    }
}
