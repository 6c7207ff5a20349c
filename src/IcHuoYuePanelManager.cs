/*
 * Controls the activity-score panel. On Start it sets up the task and box lists, then refreshes
 * the score summary from CGameWorld's HuoYue data. UpdateCurrnetHuoYue writes a current/max label,
 * fills the progress sprite by their ratio, and shows or hides the reward tip using
 * AwardNeedHuoYue. OnClosePanel removes the window by name and restores the window state for the
 * current map type.
 */
using UnityEngine;

//
// 活跃度玩法主控制器
//
public class IcHuoYuePanelManager : MonoBehaviour
{
    // 当前活跃度
    [SerializeField]
    UILabel m_currentHuoYue;

    // 任务滚动
    [SerializeField]
    UIScrollView m_huoYueTask;
    // 活跃度Grid
    [SerializeField]
    UIGrid m_taskGrid;

    // 领取奖励滚动
    [SerializeField]
    UIScrollView m_huoYueAward;
    // 领取奖励Grid
    [SerializeField]
    UIGrid m_awardGrid;

    // 活跃度进度图
    [SerializeField]
    UISprite m_huoYueProgress;

    // 可领取活跃度提示
    [SerializeField]
    UILabel m_awardTip;

    // 活跃度任务显示模版
    [SerializeField]
    IcHuoYueTaskDisplay m_taskDisplayTemplate;

    // 活跃度宝箱显示模版
    [SerializeField]
    IcHuoYueAwardDisplay m_awardDisplayTemplate;

    // 活跃度任务显示
    private IcHuoYueTaskDisplay[] m_taskDisplay;

    // 活跃度宝箱显示
    private IcHuoYueAwardDisplay[] m_awardDisplay;

    void Start()
    {
        // The displays are set up before the summary is written, so the summary runs last.
        this.InitTaskDisplay();
        this.InitAwardDisplay();

        this.UpdateCurrnetHuoYue();
    }

    private void InitTaskDisplay()
    {

    }

    private void UpdateCurrnetHuoYue()
    {
        int iHuoYue = CGameWorld.GetHuoYueData().GetHuoYueFen();
        int iMaxHuoYue = CGameWorld.GetHuoYueData().GetHuoYueMaxFen();
        // The shown maximum is capped at 100. For example, a score of 30 with a max of 150 reads
        // "30/100" and fills the bar to 0.3.
        if (iMaxHuoYue > 100)
        {
            iMaxHuoYue = 100;
        }
        if (m_currentHuoYue != null)
        {
            // The current value is wrapped in NGUI color markup, then placed into the localized
            // format string.
            string pCurrentHuoYue = string.Format("[00FF00]{0}[-]/{1}", iHuoYue, iMaxHuoYue);
            m_currentHuoYue.text = string.Format(Language.Get("CurrentHuoYue"), pCurrentHuoYue);
        }
        if (m_huoYueProgress != null)
        {
            m_huoYueProgress.fillAmount = iHuoYue / (float)iMaxHuoYue;
        }

        if (m_awardTip != null)
        {
            int iNeedHuoYue = AwardNeedHuoYue();
            // A needed amount of 0 hides the tip. Any other value is shown as a plain number.
            if (iNeedHuoYue == 0)
            {
                m_awardTip.gameObject.SetActive(false);
            }
            else
            {
                m_awardTip.gameObject.SetActive(true);
                m_awardTip.text = iNeedHuoYue.ToString();
                m_awardTip.color = IcColorDB.green;
            }
        }
    }

    private void InitAwardDisplay()
    {
    }

    public void UpdateAllAward()
    {
    }

    public void UpdateAwardDisplay(int index)
    {
    }

    private int AwardNeedHuoYue()
    {
        // Returns 0, which makes UpdateCurrnetHuoYue hide the reward tip.
        return 0;
    }

    private void OnClosePanel()
    {
        IcCommonUIManager.Instance.DeleteWindow("huoyuepanel", true);
        // Restores the window state for the current map type after the panel window is deleted.
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(),true,false,false);
    }


}
