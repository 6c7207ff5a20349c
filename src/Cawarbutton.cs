/*
 * A prize entry button. getAllAward stores a prize record and shows its name. Clicking the view
 * target opens the detail panel, hides the guild entertainment plane and passes the stored record
 * to CshowClickAward.
 */
using UnityEngine;
public class Cawarbutton : MonoBehaviour 
{
    public GameObject m_DianjiChakan;
    public UILabel m_AwardName;
    public int iAwardTyp;
    public GameObject m_AwardNameObj;
    public GameObject m_JieshaoAward;
    IcGuildDataManage.ZajinhuaAwarddate m_pdate;
    void Awake()
    {
        UIEventListener.Get(m_DianjiChakan).onClick = DianjiChakanClick;
    }
    //   点击了奖品查看

    void DianjiChakanClick(GameObject go)
    {
        // The detail object is activated before the check, so it opens even when GuildyuleUi is
        // missing.
        m_JieshaoAward.SetActive(true);
        if (IcCommonUIManager.Instance.GuildyuleUi == null)
        {
            return;
        }
        IcCommonUIManager.Instance.GuildyuleUi.m_plane.SetActive(false);
        if (CshowClickAward.Instance != null)
        {
            CshowClickAward.Instance.ClickLookBtn(m_pdate);
        }
    }

    public void getAllAward(IcGuildDataManage.ZajinhuaAwarddate pdate)
    { 
        // A null record is ignored, and the previously stored prize is kept.
        if(pdate == null)
        {
            return ;
        }
        m_pdate = pdate; //保存当前的奖励
        iAwardTyp = pdate.m_iId; // 当前数据中的ID
        m_AwardName.text = pdate.m_strname;
    
    }
	// Update is called once per frame
	void Update () {
	
	}
}
