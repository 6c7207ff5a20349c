/*
 * Fills one entry of the activity list. GetActiveInfo fills it from a normal activity and
 * GetJieRiActiveInfo fills it from a festival activity. Both load the left-side art from
 * uipic/Active and set the name label. Only the normal path can run ComnpareInfo, which decides
 * whether the reminder marker is shown: first by player level, then by an activity-id-specific
 * count. ShowMind stores that decision in m_Btrue and toggles the marker. OnDestroy releases the
 * art texture.
 */
using UnityEngine;

/// <summary>
/// 右侧的活动列表 模板
/// </summary>
public class CbuttonInfo : MonoBehaviour
{
    //===================================================================
    //挂ui上
    public UISprite m_bg;
    public UITexture m_bgleft;  //左边的美术字
    public UILabel m_NameLab;	 //右边的名字
    public GameObject m_grid;
    public UIPlayTween TweenPlay;
    public UIPlayTween JiantouPlay;
    public UISprite m_remind;
    private bool m_bloadingBgUpdate = false;
    //===================================================================
    //===================================================================
    //属性
    public IcActiiveDateManage.CActiveInfodata m_pActiveInfo;    		 //指向管理者活动主数据
    /// <summary>
    /// Stays -1 until GetActiveInfo copies m_iplanelvl from the activity data.
    /// </summary>
    public int m_planeLvl = -1;
    /// <summary>
    /// Set to 0 by GetActiveInfo and to 1 by GetJieRiActiveInfo.
    /// </summary>
    private int m_ActiveInfoIndex = 0;                        //0 是普通活动 1是节日活动
    public StJieRiActive m_sTJieRiActiveInfo;                      //节日数据
    /// <summary>
    /// Mirrors the value last passed to ShowMind.
    /// </summary>
    public bool m_Btrue = false;
    //===================================================================
    void Start()
    {

    }

    void OnDestroy()
    {
        if (m_bgleft != null)
        {
            // Unloads the art only when the loader reported false; the reference is cleared either
            // way.
            if (false == m_bloadingBgUpdate)
            {
                UnityEngine.Resources.UnloadAsset(m_bgleft.mainTexture);
            }
            m_bgleft.mainTexture = null;
            m_bgleft = null;
        }
    }

    //获得自己的指针
    public void GetActiveInfo(IcActiiveDateManage.CActiveInfodata data, bool isCompare = true)
    {
        // Null input leaves all previously shown data in place.
        if (data == null) { return; }
        m_ActiveInfoIndex = 0;
        m_planeLvl = data.m_iplanelvl;
        m_pActiveInfo = data;
        string icon = string.Format("uipic/Active/{0}", data.m_leftSpriteName);
        // The loader result is kept for OnDestroy's unload decision.
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(icon, m_bgleft);
        m_NameLab.text = data.m_activeName;

        // Passing false skips the reminder check, so the marker keeps whatever state it already
        // had.
        if (isCompare)
        {
            ComnpareInfo();
        }
    }
    //判断是活动该不该显示
    private void ComnpareInfo()
    {
        // A player below the activity's open level never sees the marker, whatever the counts are.
        int level = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        if (level < m_pActiveInfo.m_iOpenLvl)
        {
            ShowMind(false);
            return;
        }
        int id = m_pActiveInfo.m_iActiveId;

        // Ids 9, 11, 16, 17 and 27 each query the monster event count with their own sub-index (2,
        // 0, 3, 4 and 8). The marker shows when that count is above 0.
        if (id == 9)
        {
            int num = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 2);
			bool bshow = (num > 0) ? true : false;
            ShowMind(bshow);
        }
        else if (id == 11)
        {
            int num = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 0);
            bool bshow = (num > 0) ? true : false;
            ShowMind(bshow);
        }
        else if (id == 16)
        {
            int num = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 3);
            bool bshow = (num > 0) ? true : false;
            ShowMind(bshow);
        }
        else if (id == 17)
        {
            int num = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 4);
            bool bshow = (num > 0) ? true : false;
            ShowMind(bshow);
        }
        else if (id == 27)
        {
            int num = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 8);
            bool bshow = (num > 0) ? true : false;
            ShowMind(bshow);
        }
        else if (id == 12)//卧底 分情况 
        {
            // Activity 12 passes the backpack count of item 22503 to IsCHangeBook, which decides
            // whether the marker is shown.
            int num = CGameWorld.MainRole().GetBackPack().Count(22503);
            bool bshow = CGameWorld.GetActiveDataManage().IsCHangeBook(num);
            ShowMind(bshow);
        }
        else if (id == 6 || id == 18 || id == 19)
        {
            //市场远征 无双 暗黑    为 SS级别 
            IcTask ptask = CGameWorld.GetTaskManager().FindTask(m_pActiveInfo.m_iGetnpcId);
            // If the task is not found, the method returns without calling ShowMind, so the marker
            // keeps its previous state.
            if (ptask == null)
            {
                return;
            }
            // The operate-event index is the task's day index minus one; for example, a day index
            // of 3 queries event index 2.
            int id1 = ptask.m_iDayIndex - 1;//id1比我们在表里配的数值少了一下
            int num = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_OPERATE, id1);
            bool bshow = (num > 0) ? true : false;
            ShowMind(bshow);
        }
        else
        {
            // Ids not listed above always hide the marker.
            ShowMind(false);
        }
    }

    public void ShowMind(bool bshow)
    {
        m_Btrue = bshow;
        m_remind.gameObject.SetActive(bshow);
    }

    void Update()
    {

    }
    //============================================================
    //节日活动
    public void GetJieRiActiveInfo(StJieRiActive data)
    {
        if (data == null) { return; }
        // The festival path sets neither m_pActiveInfo nor m_planeLvl, and it does not run the
        // reminder check.
        m_ActiveInfoIndex = 1;
        m_sTJieRiActiveInfo = data;
        string icon = string.Format("uipic/Active/{0}", data.m_leftSpriteName);
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(icon, m_bgleft);
        m_NameLab.text = data.m_activeName;
    }
    //============================================================
}
