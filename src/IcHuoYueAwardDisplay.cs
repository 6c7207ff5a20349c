/*
 * Shows one reward box on an activity score track, chosen by index. UpdateInfo asks the HuoYue
 * data held by CGameWorld whether that box's award was already taken. If it was not, it compares
 * the current score with the box's required score to choose between claimable and incomplete. Each
 * case swaps the box sprite and toggles the took, toTake and inComplete objects. Awake wires click
 * handlers; clicking the box item pushes a localized tip message.
 */
using UnityEngine;

//
// 活跃度宝箱
//
public class IcHuoYueAwardDisplay : MonoBehaviour
{
    [SerializeField]
    UISprite m_box;
    [SerializeField]
    UISprite m_boxBg;
    [SerializeField]
    UIButton m_getAward;
    [SerializeField]
    GameObject m_boxItem;
    [SerializeField]
    GameObject m_toTake;
    [SerializeField]
    GameObject m_inComplete;
    [SerializeField]
    GameObject m_took;
    [SerializeField]
    UILabel m_awardTook;
    [SerializeField]
    UILabel m_request;

    Transform mCachedTransform;

    [SerializeField]
    private GameObject m_fixedBoxItemPrefab;

    /// <summary>
    /// The index last passed to UpdateInfo, kept so callers can tell which box this widget shows.
    /// </summary>
    public int index
    {
        get;
        set;
    }
    /// <summary>
    /// Looks up transform once and reuses it on later reads.
    /// </summary>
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

    public void UpdateInfo(int iIndex)
    {
        index = iIndex;
        // The taken check comes first, so a taken box shows as taken whatever the current score
        // is.
        if (CGameWorld.GetHuoYueData().IsHuoYueAward(iIndex))
        {
            if (m_box != null)
            {
                m_box.spriteName = "huoyue_icon_box_opten";
            }
            if (m_boxBg != null)
            {
                m_boxBg.gameObject.SetActive(false);
            }
            if (m_inComplete != null)
            {
                m_inComplete.SetActive(false);
            }
            if (m_took != null)
            {
                m_took.SetActive(true);
            }
            if (m_toTake != null)
            {
                m_toTake.SetActive(false);
            }
            if (m_awardTook != null)
            {
                m_awardTook.text = Language.Get("Got");
            }
        }
        else
        {
            if (m_box != null)
            {
                m_box.spriteName = "huoyue_icon_box_close";
            }
            if (m_boxBg != null)
            {
                m_boxBg.gameObject.SetActive(true);
            }

            int iHuoYueFen = CGameWorld.GetHuoYueData().GetHuoYueFen();
            int iAwardNeedFen = CGameWorld.GetHuoYueData().GetAwardNeedFen(iIndex);
            // Equal counts as enough. With a score of 60, a box needing 40 becomes claimable,
            // while a box needing 80 stays incomplete and its request text is formatted with 80.
            if (iHuoYueFen >= iAwardNeedFen)
            {
                if (m_inComplete != null)
                {
                    m_inComplete.SetActive(false);
                }
                if (m_took != null)
                {
                    m_took.SetActive(false);
                }
                if (m_toTake != null)
                {
                    m_toTake.SetActive(true);
                }
            }
            else
            {
                if (m_inComplete != null)
                {
                    m_inComplete.SetActive(true);
                }
                if (m_took != null)
                {
                    m_took.SetActive(false);
                }
                if (m_toTake != null)
                {
                    m_toTake.SetActive(false);
                }
                if (m_request != null)
                {
                    // The request text is set only in this branch; in the other states the label
                    // keeps whatever it held before.
                    m_request.text = string.Format(Language.Get("HuoYueRequest"), iAwardNeedFen);
                    m_request.color = IcColorDB.green;
                }
                  
            }
                
 
        }      
    }

    void Awake()
    {
        if (m_getAward != null)
        {
            // Assigning onClick replaces any handler set earlier on that listener, rather than
            // adding a second one.
            UIEventListener.Get(m_getAward.gameObject).onClick = OnAward;
        }
        if (m_boxItem != null)
        {
            UIEventListener.Get(m_boxItem).onClick = OnBoxItem;
        }

    }

    private void OnAward(GameObject go)
    {
    }

    void OnBoxItem(GameObject go)
    {
        IcMessageQueue.PushMessage(Language.Get("Text_ThereIsATip"));
    }
}
