/*
 * Shows one activity task row. UpdateInfo(info) clears the labels, stores the info, fills name,
 * description and an icon named from the task type, then calls UpdateCount. UpdateCount reads the
 * player's progress for that type from CGameWorld's HuoYue data and writes a colored count/max
 * text. It also disables the goto button once the data reports the task complete. The
 * parameterless UpdateInfo redraws from the stored info, so a row can be refreshed after progress
 * changes.
 */
using UnityEngine;

//
// 活跃度任务
//
public class IcHuoYueTaskDisplay : MonoBehaviour
{
    // 活跃任务图
    [SerializeField]
    UISprite m_icon;

    // 任务名
    [SerializeField]
    UILabel m_name;

    // 完成次数
    [SerializeField]
    UILabel m_count;

    // 奖励
    [SerializeField]
    UILabel m_award;

    // 前往
    [SerializeField]
    UIButton m_goto;

    // 描述
    [SerializeField]
    UILabel m_desc;

    /// <summary>
    /// The last non-null info given to UpdateInfo. A null argument clears the labels but leaves
    /// this value in place.
    /// </summary>
    stHuoYueInfo m_pNowInfo;

    Transform mCachedTransform;

    public void UpdateInfo()
    {
        UpdateInfo(m_pNowInfo);
    }

    public void UpdateInfo(stHuoYueInfo pInfo)
    {
        // Clear empties name, count and award only; description and icon are overwritten below, or
        // kept as they were on null input.
        this.Clear();

        if(pInfo == null)
        {
            return;
        }

        m_pNowInfo = pInfo;

        if (m_name != null)
        {
            m_name.text = m_pNowInfo.m_strName;
        }

        if (m_desc != null)
        {
            m_desc.text = m_pNowInfo.m_strInfo;
        }

        if (m_icon != null)
        {
            // The sprite name is "huoyue_" followed by the type's ToString text.
            m_icon.spriteName = string.Format("huoyue_{0}", m_pNowInfo.m_eType);
        }

        UpdateCount();
    }

    public Transform cachedTransform
    {
        get
        {
            if (mCachedTransform == null)
            {
                mCachedTransform = transform;
            }
            return mCachedTransform;
        }
    }

    private void Clear()
    {
        if (m_name != null)
        {
            m_name.text = string.Empty;
        }
        if (m_count != null)
        {
            m_count.text = string.Empty;
        }
        if (m_award != null)
        {
            m_award.text = string.Empty;
        }
    }

    public void UpdateCount()
    {
        if (m_pNowInfo != null && m_count != null)
        {
            int iNowCount = CGameWorld.GetHuoYueData().FindMyHuoYue(m_pNowInfo.m_eType);
            // 还未完成
            if (iNowCount < m_pNowInfo.m_iMax)
            {
                m_count.text = string.Format("[ff0000]{0}[-]/{1}", iNowCount, m_pNowInfo.m_iMax);
            }
            else
            {
                m_count.text = string.Format("[00ff00]{0}[-]/{0}", m_pNowInfo.m_iMax);
            }
            // Sets the label's base tint; the inline color tags still color the marked part of the
            // text.
            m_count.color = IcColorDB.GetColor(200, 200, 200, 255);
        }

        //判断今天是否领取过，如果领取过则设置状态
        bool isComplete = CGameWorld.GetHuoYueData().IsComplete(m_pNowInfo.m_eType);
        // The goto button stays clickable only while the task is not reported complete.
        m_goto.isEnabled = !isComplete;
    }

    void Awake()
    {
        if (m_goto != null)
        {
            UIEventListener.Get(m_goto.gameObject).onClick = OnGoto;
        }

  
    }

    private void OnGoto(GameObject go)
    {
        // Clicks are ignored while the global CanClick flag is false.
        if (!CGameWorld.CanClick)
        {
            return;
        }

        int iOpenLevel = m_pNowInfo.m_iOpenLvl;
        // Example: with an open level of 20 and a player at level 15, a tip formatted with 20 is
        // pushed and nothing else happens.
        if (iOpenLevel > CGameWorld.MainRole().GetLevel())
        {
            string pTip = string.Format(Language.Get("FormatHuoYueTaskNeed"), iOpenLevel);
            IcMessageQueue.PushMessage(pTip);
            return;
        }

        // Once the level check passes, the window named "libaopanel" is deleted, passing false.
        IcCommonUIManager.Instance.DeleteWindow("libaopanel", false);
        
    }
}
