/*
 * Builds the growth-plan list on Awake. It loads the banner and hooks the recharge button. For
 * each entry in the item manager's growth-plan list it creates or reuses an IcGrowthReward row,
 * fills it and picks its state. A saved growth-plan attribute of zero gives every row state 3;
 * otherwise Alter compares each row's first award value with the role's level and claim flag. The
 * recharge button closes the welfare window, notifies the city hand UI when present, and opens the
 * recharge window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 成长计划
/// </summary>
public class IcGrowthPlanning : MonoBehaviour
{
    /// <summary>
    /// Top-up type passed to GetTopUpType in onClickButton.
    /// </summary>
    private const int CROWTH_PLAN = 4;  //成长计划标示
    private static IcGrowthPlanning instance = null;
    public static IcGrowthPlanning Instance { get { return instance; } }

    [SerializeField]
    private IcGrowthReward m_growthReward;  //成长计划
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private GameObject m_chongzhi;
    [SerializeField]
    private UITexture m_texture;    //图片

    private CItemManager pManage;

    /// <summary>
    /// Result of GetTmpPic; OnDelete unloads the texture only when it is false.
    /// </summary>
    private bool m_isToLoad;			//是否已加载，不在初始化加载
    private string strLoadingFile;  //字符串
    private List<IcGrowthReward> m_rewardList = new List<IcGrowthReward>();
    // Use this for initialization
    void Awake()
    {
        instance = this;
        Initialize();
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void Initialize()
    {
        //图片加载路径
        strLoadingFile = "uipic/fuli/chengzhangjihua";
        m_isToLoad = MyTxtResources.GetTmpPic(strLoadingFile, m_texture);
        //充值按钮事件
        UIEventListener.Get(m_chongzhi, -1).onClickIndex += onClickButton;
        pManage = CGameWorld.GetItemManager();
        int iMaxNum = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_GrowthPlan);
        for (int i = 0; i < pManage.m_growthPlanDataList.Count; i++)
        {
            // Rows are appended only while the list is shorter than the data, so existing rows are
            // refilled rather than recreated.
            if (m_rewardList.Count <= i)
            {
                // m_growthReward serves as a template; AddIcon activates each copy.
                GameObject obj = AddIcon(m_grid.transform, m_growthReward.gameObject);
                m_rewardList.Add(obj.GetComponent<IcGrowthReward>());
            }
            m_rewardList[i].SetReward(pManage.m_growthPlanDataList[i]);
            //为成长计划灰色显示
            if (iMaxNum==0)
            {
                m_rewardList[i].SetState(3);
            }
            else
            {
                // Example: at role level 30, a row whose iAwardId[0] is 25 becomes 0 when
                // IsGrowthPlanning(i) is false or 2 when true, and a row at 40 becomes 1.
                Alter(i);
            }
        }
        m_grid.enabled = true;
    }
    /// <summary>
    /// 修改
    /// </summary>
    public void Alter(int i)
    {
        //成长计划等级
        if (pManage.m_growthPlanDataList[i].iAwardId[0] <= CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL))
        {
            //未领取
            if (CGameWorld.MainRole().IsGrowthPlanning(i) == false)
            {
                m_rewardList[i].SetState(0);
            }
            //已领取
            else
            {
                m_rewardList[i].SetState(2);
            }
        }
        //等级不够
        else
        {
            m_rewardList[i].SetState(1);
        }
    }
    private GameObject AddIcon(Transform paren, GameObject obj)
    {
        GameObject go = Object.Instantiate(obj);
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        return go;
    }
    /// <summary>
    /// 删除图片
    /// </summary>
    void OnDelete()
    {
        // Unloads the texture only when GetTmpPic returned false, then detaches it from the
        // widget.
        if (m_texture != null)
        {
            if (!m_isToLoad)
            {
                Resources.UnloadAsset(m_texture.mainTexture);
            }
            m_texture.mainTexture = null;
        }
    }

    void onClickButton(GameObject go, int iIndex)
    {
        ShopItem item = CGameWorld.GetItemManager().GetTopUpType(CROWTH_PLAN);
        IcCommonUIManager.Instance.DeleteWindow("WelfareUI", true);
        // CityHandUIManage may be null, so the welfare prompt is only called when it exists.
        if (IcCommonUIManager.Instance.CityHandUIManage!=null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.WelfarePromt();
        }
        IcCommonUIManager.Instance.OpenWindow("RechargeUI", false, true);
    }
}
