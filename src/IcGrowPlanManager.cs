/*
 * Builds the growth-plan award list each time the component is enabled. It clears old children and
 * sets the tip text, then reads the plan entries from the item manager. Their required amounts are
 * summed for a header item placed at the origin, and one row per entry is created below it, each
 * told its index. The row array lets UpdateGrowthPlanAward pass a receive notice to one row by
 * position. The component is registered with the shared UI manager from Start until OnDestroy.
 */
using UnityEngine;

//成长计划
public class IcGrowPlanManager : MonoBehaviour
{
	[SerializeField] private GameObject m_growthPlanAwards;
	[SerializeField] private GameObject m_growthPlanAwardTemplate;
	[SerializeField] private GameObject m_growthPlanAward_Top;
	
	
	[SerializeField] private UILabel m_growthPlanAccum;
    
    private IcGrowthPlanAwardItem[] m_growthPlanAwardList;

     
    void Start()
    {
        IcCommonUIManager.Instance.growPlanManager = this;
    }

    public void OnDestroy()
    {
        IcCommonUIManager.Instance.growPlanManager = null;
    }

    public void OnEnable()
    {
        UpdateGrowthPlan();
    }
    
    public void UpdateGrowthPlan()
    {
        ClearGrowthPlanAwards();
        
        UpdateGrowthPlanAccum();

        if(null == m_growthPlanAwardTemplate || null == m_growthPlanAwards)
            return;

        int _count = 0;
        CItemManager itemManager = CGameWorld.GetItemManager();
        int listCount = itemManager.GetGrowthPlanDataCount();
        m_growthPlanAwardList = new IcGrowthPlanAwardItem[listCount];
       
        for (int b = 0; b < itemManager.m_growthPlanDataList.Count; b++)
        {
             // The header shows the sum of all required amounts; entries needing 100, 200 and 300
             // give 600.
             _count += itemManager.m_growthPlanDataList[b].iNeedConsumeVipMoney;
        }
        GameObject GrowthPlanAward_Top = NGUITools.AddChild(m_growthPlanAwards, m_growthPlanAward_Top);
        GrowthPlanAward_Top.transform.localPosition = new Vector3(0f,0f,0f);
        
         IcGrowthPlanAwardItem TopItem=GrowthPlanAward_Top.GetComponent<IcGrowthPlanAwardItem>();
        TopItem.SumDiamont(_count);
        // Rows start 172 units below the header, and each next row is 104 lower: row 0 is at
        // y=-172, row 1 at -276 and row 2 at -380.
        float Ybase =-172f;
        for(int i = 0; i < listCount; ++i)
        {
            GameObject growthPlanAward = NGUITools.AddChild(m_growthPlanAwards, m_growthPlanAwardTemplate);
            growthPlanAward.transform.localPosition = new Vector3(0f,Ybase,0f);
            Ybase +=-104;
            IcGrowthPlanAwardItem growthPlanAwardItem = growthPlanAward.GetComponent<IcGrowthPlanAwardItem>();
            if(growthPlanAwardItem == null)
            {
                IcLog.LogError("IcGrowthPlanAwardItem component can not be found in the template.");
                // A missing component stops the build; later array slots stay null.
                return;
            }
            growthPlanAwardItem.UpdateData(i);
            
            m_growthPlanAwardList[i] = growthPlanAwardItem;
        }
    }

    public void UpdateGrowthPlanAward(int index)
    {
        if(m_growthPlanAwardList != null)
        {
            // Indices outside the array are ignored.
            if(index >= 0 && index < m_growthPlanAwardList.Length)
            {
                m_growthPlanAwardList[index].UpdateOnReceive();
            }
        }
    }
    
    private void ClearGrowthPlanAwards()
    {
        CUtil.DeleteAllChildren(m_growthPlanAwards.gameObject);
        m_growthPlanAwardList = null;
    }

    
    public void UpdateGrowthPlanAccum()
    {
        if(m_growthPlanAccum == null)
        {
            return;
        }

        m_growthPlanAccum.text = Language.Get("GrowthPlanTip");
    }
    
}
