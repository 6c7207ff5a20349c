/*
 * Shows one achievement entry: its name, two reward slots, a claim button with a reminder dot, an
 * optional claimed effect and a list of stage rows. GetInfo is the entry point: it stores the data
 * and side type, fills the rewards through SetAward, lets the achievement manager set the button
 * state, and builds the stage rows through SetSmallModel. Clicking the button checks backpack
 * space for both rewards before requesting the award by the achievement's count id. Reward slots
 * and stage rows are created on first use and reused on later GetInfo calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcachievementBigModelUi : MonoBehaviour
{
    private const int MAX_AWARD_NUM = 2;

    public stAchievementInfo m_Stdate;          // 成就大的数据

    [SerializeField]
    private GameObject m_GetAwardBtn;
    [SerializeField]
    private UISprite m_TubiaoSpr;
    [SerializeField]
    private UILabel m_ChengjiuName;
    [SerializeField]
    private UISprite m_FinishSpr; //已领取的图标
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private IcachievementSmallModelUi m_SmallMolel;
    [SerializeField]
    private GameObject m_Remind;
    [SerializeField]
    private GameObject[] m_parents = new GameObject[2];
    [SerializeField]
    private UILabel[] m_NameAndNum = new UILabel[2];

    private IcSlot[] m_AwardSlot = new IcSlot[2];

    private List<IcachievementSmallModelUi> IcachievementSmallModellist = new List<IcachievementSmallModelUi>();

    private IcEffectBase m_iEffect = null;

    private int m_itype = -1;            //左边1或右边2,区分奖励在左边还是在右边

    /// <summary>
    /// Reset at the start of each SetSmallModel call; it ends as the number of stage rows shown.
    /// </summary>
    private int iNoNummAndEmptyIndex = 0;   //不是空或文字不是0的次数


    void Start()
    {
        UIEventListener.Get(m_GetAwardBtn, -1).onClick += this.GetAwardClick;
    }

    void GetAwardClick(GameObject go)
    {
        if (go == null) return;
        int need = 0;
        // The slots needed for both rewards are summed; for example, needs of 1 and 2 against 2
        // empty slots push the no-space message and send no request.
        need = CGameWorld.GetItemManager().GetNeedNum(m_Stdate.m_AwardId[0], m_Stdate.m_AwardNum[0]);
        need += CGameWorld.GetItemManager().GetNeedNum(m_Stdate.m_AwardId[1], m_Stdate.m_AwardNum[1]);
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < need)
        {
            IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
            return;
        }

        CGameWorld.GetHuoYueData().GetCjAward(m_Stdate.m_iCountId);
    }

    //界面获得物时转换代码
    public void GetInfo(stAchievementInfo date, int itype, bool bGetAward = false)
    {
        if (date == null)
        {
            return;
        }
        m_Stdate = date;
        m_TubiaoSpr.enabled = true;
        m_ChengjiuName.text = m_Stdate.m_strName;
        m_itype = itype;

        SetAward();

        // The label and collider are handed to the achievement manager. If either is missing, the
        // method stops here, so the reminder, the effect and the stage rows are not updated.
        UILabel nlab = m_GetAwardBtn.GetComponent<UILabel>();

        if (nlab == null)
        {
            return;
        }
        nlab.text = Language.Get("GetAward");

        BoxCollider boxc = m_GetAwardBtn.GetComponent<BoxCollider>();

        if (boxc == null)
        {
            return;
        }

        if (IcCommonUIManager.Instance.IcachievementMange != null)
        {
            // A true result turns the reminder dot on and false turns it off; without a manager,
            // the dot keeps its previous state.
            if (IcCommonUIManager.Instance.IcachievementMange.SetAwardButton(nlab,boxc, m_Stdate, m_FinishSpr, bGetAward))
            {
                m_Remind.SetActive(true);
            }
            else
            {
                m_Remind.SetActive(false);
            }
        }
        
        
        //添加下显示特效
        if (bGetAward)
        {
            // With bGetAward set, the circling effect is parented to the claimed icon; without it,
            // any effect left from an earlier call is deleted.
            m_iEffect = CGameWorld.GetEffectManager().AddEffectPosition(EFFECT.EFFECT_ACHIEVEMENT_ZHUANQUAN, m_FinishSpr.transform.position);
            if (m_iEffect != null)
            {
                m_iEffect.CreateEffect();
                m_iEffect.SetParant(m_FinishSpr.transform, true, true);
                m_iEffect.SetScale(1f);
                m_iEffect.PlayEffect();
            }
        }
        else if (m_iEffect != null)
        {
            m_iEffect.Delete();
            m_iEffect = null; 
        }
        SetSmallModel();
    }

    void OnDestroy()
    {
        if (m_iEffect != null)
        {
            m_iEffect.Delete();
            m_iEffect = null;
        }
    }

    //物品和其他奖励
    void SetAward()
    {
        // The slot prefab comes from the async prefab cache; if it returns null, neither reward is
        // updated.
        GameObject go = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        if (go == null)
        {
            return;
        }

        for (int i = 0; i < 2; i++)
        {
            if (m_AwardSlot[i] == null)
            {
                GameObject tempGo = CUtil.AddChild(m_parents[i], go);
                if (tempGo != null)
                {
                    m_AwardSlot[i] = tempGo.GetComponent<IcSlot>();
                }
            }

            m_AwardSlot[i].SetAwardSlot((EAwardType)m_Stdate.m_AwardId[i],0,false);

            string str1 = string.Empty;

            // Ids above 17 are looked up as items to get their names, and 17 and below use
            // IcSlot's award-type name. An item id that is not found leaves that slot's label
            // unchanged.
            if (m_Stdate.m_AwardId[i] > 17)
            {
                CIsItem iIsItem = CGameWorld.GetItemManager().Search(m_Stdate.m_AwardId[i]);
                if (iIsItem == null)
                {
                    continue;
                }
                str1 = iIsItem.Name;
            }
            else
            {
                str1 = IcSlot.GetAwardName((EAwardType)m_Stdate.m_AwardId[i]);
            }

            // For example, a name "X" with count 5 gives "Xx5".
            str1 = string.Format("{0}x{1}", str1,m_Stdate.m_AwardNum[i]);

            m_NameAndNum[i].text = str1;

        }
    }

    void SetSmallModel()
    {
        iNoNummAndEmptyIndex = 0;

        // Stage names that are empty or "0" are skipped. Kept stages fill the list in order,
        // and the count of kept stages decides how many entries stay visible.
        for (int i = 0; i < 5; i++)
        {
            if (string.IsNullOrEmpty(m_Stdate.m_TypeName[i])
                || m_Stdate.m_TypeName[i].Equals("0"))
            {
                continue;
            }
            // A new row is cloned from m_SmallMolel into the grid only when the pool is shorter
            // than the number of stages kept so far.
            if (iNoNummAndEmptyIndex >= IcachievementSmallModellist.Count)
            {
                GameObject go = CUtil.AddChild(m_grid.gameObject, m_SmallMolel.gameObject);
                if (go != null)
                {
                    go.SetActive(true);
                    IcachievementSmallModelUi tempcom = go.GetComponent<IcachievementSmallModelUi>();
                    if (tempcom != null)
                    {
                        IcachievementSmallModellist.Add(tempcom);
                    }
                }
            }
            IcachievementSmallModellist[iNoNummAndEmptyIndex].gameObject.SetActive(true);
            // The original stage index i is passed, not the row position, so each row tests its
            // own stage bit; for example, if only stages 0 and 2 are kept, rows 0 and 1 receive
            // indexes 0 and 2.
            IcachievementSmallModellist[iNoNummAndEmptyIndex].GetTypeInfo(m_Stdate, m_Stdate.m_TypeName[i], i, m_itype);
            iNoNummAndEmptyIndex++;
        }

        // Rows left over from an earlier, longer stage list are hidden rather than destroyed, so
        // they can be reused.
        if (IcachievementSmallModellist.Count > iNoNummAndEmptyIndex)
        {
            for (int i = iNoNummAndEmptyIndex; i < IcachievementSmallModellist.Count; i++)
            {
                IcachievementSmallModellist[i].gameObject.SetActive(false);
            }
        }

        m_grid.enabled = true;
    }

    void OnClick()
    {
    }

    void Update()
    {
    }
}
