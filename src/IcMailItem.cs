/*
 * A mail list row: it keeps the mail it shows in public m_pInfo, which the panel reads when the
 * row is clicked, and fills the title and description labels.
 */
using UnityEngine;

public class IcMailItem : MonoBehaviour
{
    [SerializeField]
    UILabel m_TitleLab;
    [SerializeField]
    UILabel m_DesLab;
    public stMailInfo m_pInfo;  
    // Use this for initialization
    void Start()
    {
    }

    public void UpdateInfo(stMailInfo pInfo)
    {
        if (pInfo == null)
        {
            return;
        }
        m_pInfo = pInfo;
		string strTitel = m_pInfo.m_titel;
		// Replace drops every occurrence of the marker, so a title such as "yinkuGift" shows as
		// "Gift".
		if(strTitel.Contains("yinku"))
		{
			strTitel = strTitel.Replace("yinku",string.Empty);
		}
        m_TitleLab.text = strTitel;
		string strinfo = m_pInfo.m_szInfo;
        m_DesLab.text = string.Format("{0}", strinfo);
    }

    public void ClickButton(GameObject go)
    {
    }
}
