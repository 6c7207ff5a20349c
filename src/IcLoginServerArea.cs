/*
 * Shows one server-area entry in the login panel. UpdateInfo resets the entry, stores its area
 * number, server list and owning panel manager, then draws it as unselected. ShowClick switches
 * the area label and highlight background, and a click hands this entry's server list back to the
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcLoginServerArea : MonoBehaviour
{
    [SerializeField]
    private UILabel m_AreaNamelabel;

    [SerializeField]
    private UISprite m_selectBg;

    private int m_iNowIndex;

	private IcLoginPanelManager m_pManage;
	private List<AccountData> m_serverList = new List<AccountData>();
	
	private bool m_bShow;

    private string m_areaName = string.Empty;
	
    private void Clear()
    {
        m_pManage = null;
        m_iNowIndex = -1;
		m_serverList = new List<AccountData>();
		m_bShow = true;
    }

	public void UpdateInfo(IcLoginPanelManager pManage, int iIndex, List<AccountData> list)
    {
        Clear();

        m_iNowIndex = iIndex;
		m_serverList = list;

        m_pManage = pManage;

		// Clear left m_bShow true, so passing false gets past the equality check in ShowClick: the
		// label gets the area text for m_iNowIndex, the highlight is hidden and m_bShow becomes
		// false.
		ShowClick(!m_bShow, true);
    }

	public void ShowClick(bool bShow, bool bChangeLab = true)
	{
		// A call with the state already shown does nothing, and the label is not updated either.
		if(m_bShow == bShow)
		{
			return;
		}

		if(bChangeLab)
		{
			string formatTxt = m_iNowIndex.ToString();
			if(bShow)
			{
                m_areaName = string.Format(Language.Get("FormatAreaServer"), formatTxt);
                m_AreaNamelabel.text = m_areaName;
			}
			else
			{
                m_areaName = string.Format(Language.Get("FormatAreaServer"), formatTxt);
                m_AreaNamelabel.text = m_areaName;
			}
		}

		if(null != m_selectBg)
		{
			m_selectBg.enabled = bShow;
		}

		m_bShow = bShow;
	}

    public void OnClick()
    {
        if (null != m_pManage)
        {
			m_pManage.UpdateServerList(this, m_serverList, true);
        }
    }

    public string GetAreaServerName()
    {
        return m_areaName;
    }
}
