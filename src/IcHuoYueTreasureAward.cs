/*
 * A confirmation window for one activity reward box. SetBaoXiangData(index) puts the box into one
 * of three states using CGameWorld's HuoYue data: already taken, claimable, or score too low. It
 * then writes the required-score tip and updates the take button through SetButtonState and the
 * reward list through SetAwardData. The state lives in m_currentState, which starts at -1, so
 * SetButtonState changes nothing until data has been set. Closing hides the object, and OnDisable
 * shifts the reward scroll view toward a fixed x for the next opening.
 */
using UnityEngine;

//
// 活跃度宝箱奖励确认界面
// 修改，原放置在活跃度面板上面，现单独开窗口
// 
public class IcHuoYueTreasureAward : MonoBehaviour
{
    /// <summary>
    /// State codes in ascending order; SetButtonState relies on this order for its range check.
    /// </summary>
    const int HAS_TAKE_INDEX = 0;
    const int NOT_TAKE_INDEX = 1;
    const int NOT_FINISH_INDEX = 2;

    /// <summary>
    /// The x position the reward scroll view is moved back toward when the window is disabled.
    /// </summary>
    const float m_sourcePanelPosX = -150f;

    // 领取
    [SerializeField]
    private GameObject m_takeButton;

    // 关闭
    [SerializeField]
    private GameObject m_closeButton;

    // 提示语
    [SerializeField]
    private UILabel m_tip;

    // 领取碰撞节点
    [SerializeField]
    private BoxCollider m_takeCollider;

    // 领取label
    [SerializeField]
    private UILabel m_takeLab;

    // 领取button
    [SerializeField]
    private UISprite m_takeBg;

    // 奖励父节点
    [SerializeField]
    private GameObject m_awardParents;

    // 奖励子节点
    [SerializeField]
    private GameObject m_awardChild;

    // 奖励grid
    [SerializeField]
    private UIGrid m_grid;

    // 奖励滚动
    [SerializeField]
    private UIScrollView m_dragPanel;

    private int m_currentState = -1;

    void Awake()
    {
        // Registers the take button's atlas with the UI data manager when both sprite and atlas
        // are present.
        if (m_takeBg != null && m_takeBg.atlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_takeBg.atlas);
        }
    }

    void Start()
    {
        this.InitButtons();
    }

    private void InitButtons()
    {
        if (m_takeButton != null)
        {
            UIEventListener.Get(m_takeButton).onClick = OnTriggerTakeButton;
        }

        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    private void OnTriggerTakeButton(GameObject go)
    {
    }

    private void OnTriggerCloseButton(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Setter-only property that silently skips the write when the tip label is missing.
    /// </summary>
    string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    //设置当前宝箱的数据
    public void SetBaoXiangData(int iIndex)
    {
        int iExtNeedFen = CGameWorld.GetHuoYueData().GetAwardNeedFen(iIndex);
        // The taken check wins over the score check, so a taken box never shows as claimable.
        if (CGameWorld.GetHuoYueData().IsHuoYueAward(iIndex))
        {
            m_currentState = HAS_TAKE_INDEX;
        }
        else
        {
            int iCurrentHuoYue = CGameWorld.GetHuoYueData().GetHuoYueFen();
            // Equal scores count as enough: a score of 40 against a need of 40 gives the claimable
            // state.
            if (iCurrentHuoYue >= iExtNeedFen)
            {
                m_currentState = NOT_TAKE_INDEX;
            }
            else
            {
                m_currentState = NOT_FINISH_INDEX;
            }
        }
        // The needed score is colored through IcColorDB before it goes into the localized request
        // text.
        Tip = string.Format(Language.Get("HuoYueRequest"), IcColorDB.GetColorFormatStr(Color.yellow, iExtNeedFen.ToString()));
        SetButtonState();
        SetAwardData();

    }

    string TakeLab
    {
        set
        {
            if (m_takeLab != null)
            {
                m_takeLab.text = value;
            }
        }
    }

    Color TakeBg
    {
        set
        {
            if (m_takeBg != null)
            {
                m_takeBg.color = value;
            }
        }
    }

    private void SetButtonState()
    {
        // Rejects the initial -1 and any value outside the three state codes.
        if (m_currentState < HAS_TAKE_INDEX || m_currentState > NOT_FINISH_INDEX)
        {
            return;
        }

        // The collider and the button sprite must both exist; if either is missing, the label is
        // left unchanged too.
        if (m_takeCollider == null)
        {
            return;
        }

        if (m_takeBg == null)
        {
            return;
        }

        switch (m_currentState)
        {
            // 已领取
            case HAS_TAKE_INDEX:
                {
                    // Turning the collider off blocks clicks on the take button, and the gray tint
                    // marks it inactive.
                    m_takeCollider.enabled = false;
                    TakeBg = Color.gray;
                    TakeLab = Language.Get("Got");
                    break;
                }
            // 未领取
            case NOT_TAKE_INDEX:
                {
                    m_takeCollider.enabled = true;
                    TakeBg = Color.white;
                    TakeLab = Language.Get("TextGet");
                    break;
                }
            // 活跃度不足
            case NOT_FINISH_INDEX:
                {
                    // Uses the same label as the claimable state but a gray, unclickable button,
                    // so only the tint and the collider differ.
                    m_takeCollider.enabled = false;
                    TakeBg = Color.gray;
                    TakeLab = Language.Get("TextGet");
                    break;
                }
            default:
                {
                    break;
                }
        }

    }

    //设置奖励数据
    private void SetAwardData()
    {
    }

    private void OnDisable()
    {
        if (m_dragPanel != null)
        {
 
                // The offset is measured before ResetPosition and then applied with MoveRelative.
                // For example, an x of -400 gives a move of -150 - (-400) = 250.
                float fMove = m_dragPanel.transform.localPosition.x;
                fMove = m_sourcePanelPosX - fMove;
                m_dragPanel.ResetPosition();
                m_dragPanel.MoveRelative(new Vector3(fMove, 0, 0));
 
        }
    }
}
