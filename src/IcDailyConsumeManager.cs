/*
 * Registers itself with the shared UI manager on Start and calls UpdateDailyConsume on every
 * enable. Award items are kept in an array by position. UpdateDailyConsumeAward forwards only to
 * an index inside that array, and ClearDailyConsumeAwards destroys the children and drops the
 * array.
 */
using UnityEngine;

//每日消费礼包
public class IcDailyConsumeManager : MonoBehaviour
{
    [SerializeField] private GameObject m_dailyConsumeAwards;
    [SerializeField] private GameObject m_dailyConsumeAwardTemplate;

    [SerializeField] private UILabel m_dailyConsumeAccum;
    
    private IcDailyConsumeAwardItem[] m_dailyConsumeAwardList;

     
    void Start()
    {
        IcCommonUIManager.Instance.dailyConsumeManager = this;
    }

    public void OnEnable()
    {
        UpdateDailyConsume();
    }
    
    public void UpdateDailyConsume()
    {
    }
    
    public void UpdateDailyConsumeAward(int index)
    {
        if(m_dailyConsumeAwardList != null)
        {
            if(index >= 0 && index < m_dailyConsumeAwardList.Length)
            {
                m_dailyConsumeAwardList[index].UpdateOnReceive();
            }
        }
    }
    
    private void ClearDailyConsumeAwards()
    {
        CUtil.DeleteAllChildren(m_dailyConsumeAwards.gameObject);
        m_dailyConsumeAwardList = null;
    }
    
    public void UpdateDailyConsumeAccum()
    {
        if(m_dailyConsumeAccum == null)
        {
            return;
        }

        int todayAccumConsume = GetTodayAccumConsume();
        // The "#,###" format adds group separators, such as 12,345, and turns zero into an empty
        // string.
        m_dailyConsumeAccum.text = string.Format(Language.Get("Format_DailyConsume"), todayAccumConsume.ToString("#,###"));
    }
    
    private int GetTodayAccumConsume()
    {
        return 0; 
    }
    
}
