/*
 * A prize detail popup. ClickLookBtn clones m_AwardNameObj under m_AwardInfo on first use and
 * reuses that CAwardDate afterwards, hiding its own name label, then shows the prize name and
 * description. Closing restores the guild entertainment plane and hides the popup, but only when
 * GuildyuleUi exists.
 */
using UnityEngine;

public class CshowClickAward : MonoBehaviour 
{
    public GameObject m_CloseBtn;
    public UILabel m_AwardName;
    public UILabel m_describe;
    public int iAwardTyp;
    public GameObject m_AwardNameObj;
    public GameObject m_AwardInfo;

    CAwardDate p_CAward;

    public static CshowClickAward Instance = null;
    void Awake()
    {
        Instance = this;
        UIEventListener.Get(m_CloseBtn).onClick = CloseClick;
    }
    void CloseClick(GameObject go)
    {
        if (IcCommonUIManager.Instance.GuildyuleUi == null)
        {
            return;
        }
        IcCommonUIManager.Instance.GuildyuleUi.m_plane.SetActive(true);

        gameObject.SetActive(false);
    }

    public void ClickLookBtn(IcGuildDataManage.ZajinhuaAwarddate pdate)
    {
        if (p_CAward == null)
        {
            // The clone is created only once, and the same CAwardDate is refilled on later clicks.
            GameObject gameObj = NGUITools.AddChild(m_AwardInfo, m_AwardNameObj);
              p_CAward = gameObj.GetComponent<CAwardDate>();
        }

        p_CAward.gameObject.SetActive(true);
        p_CAward.m_AwardName.gameObject.SetActive(false);
        p_CAward.getAwardInfo(pdate);
        m_AwardName.text = pdate.m_strname;
        m_describe.text = pdate.m_describe;
    }
	// Update is called once per frame
	void Update () 
    {
	
	}
}
