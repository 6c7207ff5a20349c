/*
 * Fills one recent-contact row with a friend's name, type number, level and online state, and
 * keeps the data so that GetFriendId can return the friend's id.
 */
using UnityEngine;

// 最近联系人列表
public class IcFriendItemControl : MonoBehaviour 
{
    public UILabel m_name;
    public UILabel m_profession;
    public UILabel m_lvl;
    public UILabel m_strength;
    public UILabel m_statu;

    private IcFriendData m_info = new IcFriendData();
    // 初始化
    public void InitInfo(IcFriendData data)
    {
        // All five labels must be assigned; otherwise m_info keeps its earlier value.
        if (m_name == null || m_profession == null || m_lvl == null || m_strength == null || m_statu == null)
        {
            return;
        }
        m_info = data;
        m_name.text = data.m_strName;

        m_profession.text = data.m_iType.ToString();
        m_lvl.text = data.m_iLevel.ToString();
        m_strength.text = "0";
        // An m_iLine of 0 shows offline; any other value shows online.
        m_statu.text = data.m_iLine == 0 ? Language.Get("TextOffLine") : Language.Get("TextOnLine");
    }
    public int GetFriendId()
    {
        return m_info.m_iDataId;
    }
}
