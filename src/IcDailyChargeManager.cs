/*
 * Builds the daily-charge award list and sends charge-button clicks to the charge window. Each
 * OnEnable binds both charge buttons again and rebuilds the list. The rebuild clears the existing
 * children and the index-to-item dictionary, creates one item per entry in a fixed threshold
 * table, and repositions the parent's grid. The first item comes from its own template and the
 * rest from the second template. The component registers with the shared UI manager in Start and
 * unregisters in OnDestroy, and UpdateDailyChargeAward uses the dictionary to tell one item that
 * its reward was received.
 */
using System.Collections.Generic;
using UnityEngine;

//每日充值礼包
public class IcDailyChargeManager : MonoBehaviour
{
    
    [SerializeField] private GameObject m_dailyChargeAwards;
    
    [SerializeField] private GameObject m_dailyChargeAwardTemplate0;
    [SerializeField] private GameObject m_dailyChargeAwardTemplate1;
    
    [SerializeField] private UILabel m_dailyChargeAccum;
    
    [SerializeField] private UISprite m_tag;
    [SerializeField] private UISprite m_progress;
    
    [SerializeField] private GameObject m_charge;
    [SerializeField] private GameObject m_growChongZhi;
    
    /// <summary>
    /// Keyed by the threshold value from the needs table, not by position. The clear before each
    /// rebuild keeps Add from throwing on a key that is already present.
    /// </summary>
    private Dictionary<int, IcDailyChargeAwardItem> m_dailyChargeAwardDict = new Dictionary<int, IcDailyChargeAwardItem>();
     
    void Start()
    {
        IcCommonUIManager.Instance.dailyChargeManager = this;
    }

    public void OnDestroy()
    {
        IcCommonUIManager.Instance.dailyChargeManager = null;
    }

    public void OnEnable()
    {
        InitDailyChargeButton();
            
        UpdateDailyCharge();
    }

    private void InitDailyChargeButton()
    {
        if(m_charge != null)
        {
            UIEventListener.Get(m_charge).onClick = OnClickDailyChargeButton;
        }
        
        if(m_growChongZhi != null)
        {
            UIEventListener.Get(m_growChongZhi).onClick = OnClickDailyChargeButton;
        }

    }
    
    private void OnClickDailyChargeButton(GameObject go)
    {
        // When the charge activity UI is not open, only a localized notice is pushed and no window
        // changes.
        if(IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi) == false)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        // The activity window is removed before the charge panel opens, and the navigation target
        // is set afterwards.
        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.OpenWindow("chargepanel");
        
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    
   public void UpdateDailyCharge()
    {
        ClearDailyChargeAwards();
        
        UpdateProgress();
        
        if(null == m_dailyChargeAwardTemplate0 || null == m_dailyChargeAwardTemplate1 || null == m_dailyChargeAwards)
            return;

        // Each value is passed to its item's UpdateData and is also used as its dictionary key;
        // for example, the third item gets 2.
        int[] needs = {0, 1, 2, 4, 6};
        int length = needs.Length;
        for(int i = 0; i < length; ++i)
        {
            GameObject dailyChargeAward = null;
            if(i == 0)
            {
                dailyChargeAward = NGUITools.AddChild(m_dailyChargeAwards, m_dailyChargeAwardTemplate0);
            }
            else
            {
                dailyChargeAward = NGUITools.AddChild(m_dailyChargeAwards, m_dailyChargeAwardTemplate1);
            }
            
            IcDailyChargeAwardItem dailyChargeAwardItem = dailyChargeAward.GetComponent<IcDailyChargeAwardItem>();
            // A missing component stops the loop; items already created stay in the dictionary,
            // and the grid is not repositioned.
            if(dailyChargeAwardItem == null)
            {
                IcLog.LogError("IcDailyChargeAwardItem component can not be found in the template.");
                return;
            }

            dailyChargeAwardItem.UpdateData(needs[i]);
            m_dailyChargeAwardDict.Add(needs[i], dailyChargeAwardItem);
        }
        
        // The grid is repositioned only after every child has been added.
        UIGrid grid = m_dailyChargeAwards.GetComponent<UIGrid>();
        if(grid != null)
        {
            grid.Reposition();
        }
    }

    public void UpdateDailyChargeAward(int index)
    {
        IcDailyChargeAwardItem item;
        // Keys that are not present are ignored; for example, 3 matches nothing because the keys
        // are 0, 1, 2, 4 and 6.
        if(m_dailyChargeAwardDict.TryGetValue(index, out item))
        {
            item.UpdateOnReceive();
        }
    }
    
    private void ClearDailyChargeAwards()
    {
        CUtil.DeleteAllChildren(m_dailyChargeAwards.gameObject);
        m_dailyChargeAwardDict.Clear();
    }

    private void UpdateProgress()
    {
        return;
        
    }

}
