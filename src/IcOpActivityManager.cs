/*
 * Runs the operations-activity window: a column of up to 24 category buttons, a title, tip text, a
 * highlight marker, and one content panel per category that is loaded on first use. Awake builds
 * the click table and registers with IcCommonUIManager. Start labels and binds buttons for the
 * activities IcOpActivityData lists, destroys the unused ones, and then opens either the first
 * listed activity or the one named by gotoTarget. Every category click sets m_classifyIndex and
 * goes through OnTriggerClassifyButton, which updates the title, tip and marker and then shows the
 * cached panel or starts loading it. Static members keep a table of activity UI flags that other
 * windows query.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IcOpActivityManager : MonoBehaviour
{
    /// <summary>
    /// Handlers are indexed by category number. The order built in Awake must match the
    /// eOperatingActivity values that InitButtons and InitTrigger cast to int.
    /// </summary>
    UIEventListener.VoidDelegate[] m_clickEvent;

    [SerializeField]
    GameObject m_closeButton;
    [SerializeField]
    GameObject[] m_classifyButtons = new GameObject[24];
    [SerializeField]
    UISprite m_activityTitle;
    [SerializeField]
    GameObject m_tipGo;  
    [SerializeField]
    UILabel m_tip;

    [SerializeField]
    UISprite m_effect;
    [SerializeField]
    UISprite m_selBg;

    /// <summary>
    /// m_classifyIndex is the selected category, and m_comPareIndex is the last one handled, so
    /// clicking the current category again returns early. A value of -1 means nothing is selected.
    /// </summary>
    int m_classifyIndex = -1;
    int m_comPareIndex = -1;

    /// <summary>
    /// One slot per category index 0..23; loadActivityWnd indexes these arrays
    /// by m_classifyIndex directly.
    /// </summary>
    IcLoaderAsset[] loaderList = new IcLoaderAsset[24];
    GameObject[] m_panelList = new GameObject[24];

    [SerializeField]
    GameObject m_wndParent;
    // 运营活动各分类的Hint
    [SerializeField]
    UISprite[] m_opActivityTips = new UISprite[24];

    /// <summary>
    /// Static, so it is shared by all instances and outlives the window. A nonzero value marks that
    /// UI type as open.
    /// </summary>
    private static Dictionary<EActivityUIType, int> m_ActivityUI = new Dictionary<EActivityUIType, int>();

    IcRegulator m_regulator;

    void Awake()
    {
        m_clickEvent = new UIEventListener.VoidDelegate[]{
            OnClickOnlineGift,          //在线礼包
            OnClickFortuneWheel,        //吉星高照
            OnClickDailyConsume,        //每日消费
            OnClickMallQuota,           //地下商城排行
            OnClickNoticeBoard,         //游戏公告
            OnClickDailyCharge,         //每日充值
            OnClickGrowthPlan,          //成长计划
            OnClickOngoingBuy,          //限时抢购
            OnCollectingExchange,       //集奖兑换
            OnClickLuckyJJC,            //幸运竞技
            OnClickPopularize,          //推广任务
            OnClickWxShare,             //微信Q群,微博
            OnClickJieRiActive,         //节日活动
            OnClickExchange,            //兑换
            OnClickTradeLine,           //世界商队
            OnClickJizhanHuodong,       //机战活动
            OnClickXingyunHongbao,      //幸运红包
            OnClickGuildHongbao,        //军团红包任务
            OnClickGrowthPlanning,      //等级成长基金
            OnClickMonthCard,           //月卡
            OnClickRestriction,         //限时优惠
            OnClickServantJicheng,
            OnClickTheFirstFlushCard,   //首充特惠
            OnClickWangYe               //网页活动
       };

        // This runs in Awake while InitTrigger reads gotoTarget in Start, so a target only takes
        // effect if it is set after this Awake and before this Start.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;

        // Lets other code reach this window; OnDestroy clears it.
        IcCommonUIManager.Instance.OpActivityManage = this;

    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.OpActivityManage = null;
    }

    void OnClickOnlineGift(GameObject go)
    {
        m_classifyIndex = 0;
        OnTriggerClassifyButton(go);
    }

    void OnClickFortuneWheel(GameObject go)
    {
        m_classifyIndex = 1;
        OnTriggerClassifyButton(go);
    }

    void OnClickDailyConsume(GameObject go)
    {
        m_classifyIndex = 2;
        OnTriggerClassifyButton(go);
    }

    void OnClickMallQuota(GameObject go)
    {
        m_classifyIndex = 3;
        OnTriggerClassifyButton(go);
    }

    void OnClickNoticeBoard(GameObject go)
    {
        m_classifyIndex = 4;
        OnTriggerClassifyButton(go);
    }

    void OnClickPopularize(GameObject go)
    {
        m_classifyIndex = 10;
        OnTriggerClassifyButton(go);
    }

    void OnClickWxShare(GameObject go)
    {
        m_classifyIndex = 11;
        OnTriggerClassifyButton(go);
    }

    void OnClickJieRiActive(GameObject go)
    {
        m_classifyIndex = 12;
        OnTriggerClassifyButton(go);
    }

    void OnClickExchange(GameObject go)
    {
        m_classifyIndex = 13;
        OnTriggerClassifyButton(go);
    }

    void OnClickTradeLine(GameObject go)
    {
        m_classifyIndex = 14;
        OnTriggerClassifyButton(go);
    }

    void OnClickJizhanHuodong(GameObject go)
    {
        m_classifyIndex = 15;
        OnTriggerClassifyButton(go);
    }

    void OnClickXingyunHongbao(GameObject go)
    {
        m_classifyIndex = 16;
        OnTriggerClassifyButton(go);
    }

    void OnClickServantJicheng(GameObject go)
    {
        m_classifyIndex = 21;
        OnTriggerClassifyButton(go);
    }

	void OnClickGuildHongbao(GameObject go)
	{
		m_classifyIndex = 17;
		OnTriggerClassifyButton(go);
	}

	void OnClickGrowthPlanning(GameObject go)
	{
		m_classifyIndex = 18;
		OnTriggerClassifyButton(go);
	}

	void OnClickMonthCard(GameObject go)
	{
		m_classifyIndex = 19;
		OnTriggerClassifyButton(go);
	}

	void OnClickTheFirstFlushCard(GameObject go)
	{
		m_classifyIndex = 20;
		OnTriggerClassifyButton(go);
	}

	void OnClickRestriction(GameObject go)
	{
		m_classifyIndex = 20;
		OnTriggerClassifyButton(go);
	}

    void OnClickDailyCharge(GameObject go)
    {
        m_classifyIndex = 5;
        OnTriggerClassifyButton(go);

        // This runs after OnTriggerClassifyButton, whose SetTip showed the tip object, so this
        // category ends up with no tip shown.
        if (m_tipGo != null)
        {
            m_tipGo.SetActive(false);
        }
    }

    void OnClickGrowthPlan(GameObject go)
    {
        m_classifyIndex = 6;
        OnTriggerClassifyButton(go);

        if (m_tipGo != null)
        {
            m_tipGo.SetActive(false);
        }
    }

    void OnClickOngoingBuy(GameObject go)
    {
        m_classifyIndex = 7;
        OnTriggerClassifyButton(go);
    }

    void OnCollectingExchange(GameObject go)
    {
        m_classifyIndex = 8;
        OnTriggerClassifyButton(go);
    }

    /// <summary>
    /// 网页活动
    /// </summary>
    void OnClickWangYe(GameObject go)
    {
        m_classifyIndex = 23;
        OnTriggerClassifyButton(go);
    }

    void OnClickLuckyJJC(GameObject go)
    {
        m_classifyIndex = 9;
        OnTriggerClassifyButton(go);
    }

    void Start()
    {
        InitButtons();
        InitTrigger();
        SetOperateTip();

        // Update refreshes the hint sprites only after this exists and reports ready. Start has
        // already done one refresh directly.
        m_regulator = new IcRegulator(1.0f);
    }

    void OnTriggerCloseButton(GameObject go)
    {
        // Panels and bundles are released before the window is deleted, and the map window is then
        // shown again.
        clearAsset();
        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
    }

    void clearAsset()
    {
        for (int i = 0; i < loaderList.Length; ++i)
        {
            if (m_panelList[i] != null)
            {
                UnityEngine.Object.Destroy(m_panelList[i]);
            }
            if (loaderList[i] != null)
            {
                loaderList[i].UnloadAssetBundle(true);
                loaderList[i] = null;
            }
        }
    }
    void InitTrigger()
    {
        EMaterialDefault eGotoTarget = IcCommonUIManager.Instance.gotoTarget;
        
        eOperatingActivity eFirst;
        // This is the default path: with no target and at least one activity, the first listed
        // activity opens.
        if(eGotoTarget == EMaterialDefault.EMD_None && IcOpActivityData.GetAcivityAt(0, out eFirst))
        {
            int index = (int)eFirst;
            m_clickEvent[index].Invoke(m_classifyButtons[index]);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;

            // Buttons are assigned by list position, so the first listed activity sits in slot 0
            // even when its category number differs. The click above placed the marker by category
            // number, and this moves it to slot 0.
            if (m_effect != null)
            {
                if (m_classifyButtons[0] != null)
                {
                    Transform temp = m_classifyButtons[0].transform;
                    m_effect.enabled = true;
                    m_effect.cachedTransform.localPosition = new Vector3(temp.localPosition.x - 1.5f, temp.localPosition.y, 0);
                }
                else
                {
                    m_effect.enabled = false;
                }
            }
        }
        else 
        {
            // Targets map to categories by subtracting 60. A target whose numeric value is 65
            // opens category 5, and results outside 0 to 23 do nothing.
            int activityIndex = ((int)eGotoTarget) - 60;
            if(activityIndex < 0 || activityIndex >= m_classifyButtons.Length)
            {
                return;
            }
            // The button slot is indexed by category number and may have been destroyed and nulled
            // by InitButtons. In that case OnTriggerClassifyButton hides the marker.
            m_clickEvent[activityIndex].Invoke(m_classifyButtons[activityIndex]);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        }
    }

    void InitButtons()
    {
        int iCount = IcOpActivityData.Count();
        if(iCount > 0)
        {
            UISprite[] aSprites = new UISprite[iCount];
            // The first iCount hint sprites are snapshotted by list position before the loop
            // rewrites m_opActivityTips by category number, so no slot is overwritten before it is
            // read. Example: if slot 0 holds category 6, the sprite beside button 0 moves to index
            // 6, where SetOperateTip looks for the growth-plan hint.
            Array.Copy(m_opActivityTips, 0, aSprites, 0, iCount);
            for(int i=0; i<iCount; ++i)
            {
                eOperatingActivity eClassify;
                if(!IcOpActivityData.GetAcivityAt(i, out eClassify))
                {
                    // The loop stops at the first position with no activity, leaving later buttons
                    // below Count unbound.
                    break;
                }

                GameObject go = m_classifyButtons[i];
                if(go != null)
                {
                    GameObject labelGO = CUtil.FindInChildren(go, "Label");
                    if(labelGO != null)
                    {
                        UILabel label = labelGO.GetComponent<UILabel>();
                        if(label != null)
                        {
                            // The label is looked up as "Text_" plus the enum name.
                            label.text = Language.Get(string.Format("Text_{0}", eClassify.ToString()));
                        }
                    }

                    UIEventListener.Get(go).onClick = m_clickEvent[(int)eClassify];
                }

                m_opActivityTips[(int)eClassify] = aSprites[i];
            }
        }

        // Buttons from Count up to 23 are destroyed and set to null, so later lookups by those
        // slots get null.
        for(int i=IcOpActivityData.Count(); i<24; ++i)
        {
            CUtil.Destroy(m_classifyButtons[i]);
            m_classifyButtons[i] = null;
        }
        

        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    public bool IsTrigger(int classifyIndex)
    {
        return (m_classifyIndex >= 0 && m_classifyIndex == classifyIndex);
    }

    void OnTriggerClassifyButton(GameObject go)
    {
        int classifyCount = 24;
        // Out-of-range indexes are ignored because the arrays below are indexed by m_classifyIndex
        // without further checks.
        if (m_classifyIndex < 0 || m_classifyIndex >= classifyCount)
        {
            return;
        }
        // A repeated click on the selected category changes nothing and starts no second load.
        if (m_comPareIndex == m_classifyIndex)
        {
            return;
        }
        m_comPareIndex = m_classifyIndex;
        SetTip();
        if (m_activityTitle != null)
        {
            // The title sprite is chosen by category number, for example "opActivity_title5".
            string spriteName = string.Format("opActivity_title{0}", m_classifyIndex);
            m_activityTitle.spriteName = spriteName;
        }
        if (m_effect != null)
        {
            if (go != null)
            {
                Transform temp = go.transform;
                m_effect.enabled = true;
                // The marker sits 1.5 units left of the clicked button at the same height.
                m_effect.cachedTransform.localPosition = new Vector3(temp.localPosition.x - 1.5f, temp.localPosition.y, 0);
            }
            else
            {
                m_effect.enabled = false;
            }
        }
        StartCoroutine(loadActivityWnd());
    }

    IEnumerator loadActivityWnd()
    {
        // Every other panel is hidden first, so only the selected category's panel is visible.
        for (int i = 0; i < m_panelList.Length; ++i)
        {
            if (i == m_classifyIndex)
            {
                continue;
            }
            if (m_panelList[i] != null)
            {
                m_panelList[i].SetActive(false);
            }
        }

        // A cached panel is simply reactivated. Otherwise an empty "panel_N" object is created
        // under m_wndParent at a fixed offset, and a prefab of the same name is loaded from
        // ui/window/opActivity/ while the waiting indicator shows. All of this runs before the
        // coroutine's single yield.
        if (m_panelList[m_classifyIndex] != null)
        {
            m_panelList[m_classifyIndex].SetActive(true);
        }
        else
        {
            string m_name;
            m_name = "panel_" + m_classifyIndex;
            m_panelList[m_classifyIndex] = new GameObject(m_name);
            loaderList[m_classifyIndex] = m_panelList[m_classifyIndex].AddComponent<IcLoaderAsset>();
            CUtil.AddChild(m_wndParent.transform, m_panelList[m_classifyIndex].transform);
            m_panelList[m_classifyIndex].transform.localPosition = new Vector3(-105, 44, 0);
            string dir = "ui/window/opActivity/";
            CGameWorld.GetUIManager().ShowWaiting(true);
            loaderList[m_classifyIndex].SetAssetPath(dir, m_name, "prefab");
            loaderList[m_classifyIndex].SetLoadedCallback(EntityLoaded);
            loaderList[m_classifyIndex].StartLoad();
        }
        yield return null;
    }

    void EntityLoaded(UnityEngine.Object asset)
    {
        // The waiting indicator is hidden even when the load returns null.
        CGameWorld.GetUIManager().ShowWaiting(false);
        if (asset == null)
        {
            return;
        }

        GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
        // The instance is parented under the panel of whichever category is selected when this
        // callback runs.
        CUtil.AddChild(m_panelList[m_classifyIndex].transform, go.transform);    
    }

    public static bool IsOpenUI(EActivityUIType iType)
    {
        int iState = 0;
        // A missing key gives false; a present key gives true when its value is nonzero.
        if (m_ActivityUI.TryGetValue(iType, out iState))
        {
            return 0 != iState;
        }

        return false;
    }

    public static void ClearActivityUIState()
    {
        m_ActivityUI.Clear();
    }

    public static void AddActivityUIState(EActivityUIType iType, int iNum)
    {
        // Dictionary.Add throws on a duplicate key, so ClearActivityUIState must run before a full
        // set is added again.
        m_ActivityUI.Add(iType, iNum);
    }

    public static int GetActivityUIState(EActivityUIType iType)
    {
        int iState = 1;
        // TryGetValue sets iState to 0 when the key is missing, overwriting the initial 1. The
        // next line then turns zero or negative values into 1: missing gives 1, 3 gives 3, and -2
        // gives 1.
        m_ActivityUI.TryGetValue(iType, out iState);

        iState = iState > 0 ? iState : 1;

        return iState;
    }

    void SetTip()
    {
        if (m_tipGo != null)
        {
            m_tipGo.SetActive(true);
        }

        if (m_tip != null)
        {
            // The tip text is keyed by category number, for example "OpAct_Tip5".
            string tipKey = string.Format("OpAct_Tip{0}", m_classifyIndex);
            m_tip.text = Language.Get(tipKey);
        }
    }

    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            SetOperateTip();
        }
    }

    // 运营活动分类提示, 每隔1秒刷新
    void SetOperateTip()
    {
        // 在线礼包
        if(m_opActivityTips[0] != null)
        {
            // Only hint slots 0, 1, 2 and 6 are refreshed, and these indexes are category numbers
            // after InitButtons remapped the sprites. Other slots keep whatever state they already
            // had.
            m_opActivityTips[0].enabled = IcOpActivityData.HasOnlineGift();
        }
        // 吉星高照是否有免费机会
        if(m_opActivityTips[1] != null)
        {
            m_opActivityTips[1].enabled = CGameWorld.MainRole().GetFreeFortuneWheelChance() > 0;
        }
        // 每日消费不需提示
        if(m_opActivityTips[2] != null)
        {
            m_opActivityTips[2].enabled = false;
        }
        // 成长计划
        if(m_opActivityTips[6] != null)
        {
            m_opActivityTips[6].enabled = CGameWorld.MainRole().HasGrowthPlanAward();
        }
    }
}
