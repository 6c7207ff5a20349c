/*
 * Lists the activities the player has joined as a grid of IcActiveJoinItem rows. On Start it
 * registers itself with IcCommonUIManager, so rows can call back into deleteItem, then wires the
 * buttons, sets localized text and builds the rows. RefreshActive appends a single row, while
 * deleteItem drops an activity from the data manager and destroys its row. Every close path
 * refreshes the city UI's join button before deleting the ActiveJoinPanel window.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcActiveJoinUi : MonoBehaviour
{
    [SerializeField]
    private IcActiveJoinItem m_IcActiveItem;
    [SerializeField]
    private UIGrid m_grid;//活动列表的grid
    [SerializeField]
    private GameObject m_closeBtn;//关闭按钮
    [SerializeField]
    private GameObject m_clearBtn;//清除按钮

    /// <summary>
    /// SetActiveJoin assigns the data manager's own list here, not a copy.
    /// </summary>
    private List<int> m_NowActiveList = new List<int>();//玩家当前的活动id列表

    /// <summary>
    /// Rows in grid order, added by SetActiveJoin and RefreshActive and removed by deleteItem.
    /// </summary>
    private List<IcActiveJoinItem> m_IcActiveJoinItemList = new List<IcActiveJoinItem>();

    //start函数
    void Start()
    {
        // Must be set before any row is clicked, since JoinClick reaches deleteItem through this
        // reference.
        IcCommonUIManager.Instance.ActiveJoinManage = this;

        InitButtons();
        SetLanguage();
        SetActiveJoin();
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButtons()
    {
        UIEventListener.Get(m_closeBtn).onClick = CloseClick;
        UIEventListener.Get(m_clearBtn).onClick = ClearClick;

        return;
    }

    /// <summary>
    /// 设置语言
    /// </summary>
    void SetLanguage()
    {
        transform.FindChild("bgs/frames/line_03").GetComponent<UILabel>().text = Language.Get("Tips_ActiveJoin_1");
        m_clearBtn.GetComponent<UILabel>().text = Language.Get("Tips_ActiveJoin_2");

        return;
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="go"></param>
    void CloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        ClosePanel();
    }

    /// <summary>
    /// 清除按钮
    /// </summary>
    /// <param name="go"></param>
    void ClearClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // Clears the data manager's activity state, then closes exactly as the close button does.
        CGameWorld.GetActiveDataManage().clear();
        ClosePanel();
    }

    /// <summary>
    /// 设置参与活动
    /// </summary>
    void SetActiveJoin()
    {
        m_NowActiveList = CGameWorld.GetActiveDataManage().m_iNowJoinActiveList;

        if (m_NowActiveList == null)
        {
            return;
        }

        int row = 0;
        // For ids [5, 9, 12] where 9 has no record, 5 binds row 0, 9 is skipped and 12 binds row
        // 1.
        for (int i = 0; i < m_NowActiveList.Count; i++)
        {
            IcActiiveDateManage.CActiveInfodata pdate = CGameWorld.GetActiveDataManage().FindActiveInfoByActiveId(m_NowActiveList[i]);
            if (pdate == null)
            {
                continue;
            }

            // Rows are created only past the count already built; existing rows are rebound. A
            // skipped event uses no row, so rows are counted apart from event indices.
            if (row >= m_IcActiveJoinItemList.Count)
            {
                GameObject go = CUtil.AddChild(m_grid.gameObject, m_IcActiveItem.gameObject);
                if (go == null)
                {
                    // A failed instantiation or missing component skips this activity without
                    // advancing row, so the next activity tries the same slot.
                    continue;
                }

                //获取(参与活动的)脚本组件
                IcActiveJoinItem jieisActiveItem = go.GetComponent<IcActiveJoinItem>();
                if (jieisActiveItem == null)
                {
                    continue;
                }
                m_IcActiveJoinItemList.Add(jieisActiveItem);
            }

            //相同绑下数据
            m_IcActiveJoinItemList[row].GetInfo(pdate);
            row++;
            // Reached only once a row is bound, so an empty list leaves the grid as it was.
            m_grid.enabled = true;
        }

        return;
    }

    /// <summary>
    /// 刷新物品表
    /// </summary>
    public void RefreshActive(int iid)
    {
        //刷新表
        IcActiiveDateManage.CActiveInfodata pdate = CGameWorld.GetActiveDataManage().FindActiveInfoByActiveId(iid);
        if (pdate == null)
        {
            return;
        }

        // Always adds a new row at the end rather than reusing one, and Reposition then lays it
        // out.
        GameObject go = CUtil.AddChild(m_grid.gameObject, m_IcActiveItem.gameObject);
        if (go == null)
        {
            return;
        }

        //获取(参与活动的)脚本组件
        IcActiveJoinItem jieisActiveItem = go.GetComponent<IcActiveJoinItem>();
        if (jieisActiveItem == null)
        {
            return;
        }

        m_IcActiveJoinItemList.Add(jieisActiveItem);

        //相同绑下数据
        jieisActiveItem.GetInfo(pdate);
        m_grid.Reposition();

        return;
    }

    /// <summary>
    /// 删除选项
    /// </summary>
    /// <param name="date"></param>
    public void deleteItem(IcActiveJoinItem date)
    {
        if (date == null)
        {
            return;
        }

        // Uses the record stored by GetInfo, so the row must have been bound before it can be
        // deleted.
        CGameWorld.GetActiveDataManage().RemoveListNum(date.m_pdate.m_iActiveId);

        if (m_IcActiveJoinItemList.Contains(date))
        {
            m_IcActiveJoinItemList.Remove(date);
        }

        // Unity defers Destroy to the end of the frame, so JoinClick can still read this row's
        // m_pdate after this call returns.
        Destroy(date.gameObject);
        m_grid.Reposition();

        // Deleting any single row closes the whole panel.
        ClosePanel();
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    void ClosePanel()
    {
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.UpdateActiveJoinButton();
        }

        // Runs after the join-button update, which therefore sees the data as already changed by
        // clear or RemoveListNum.
        IcCommonUIManager.Instance.DeleteWindow("ActiveJoinPanel", false);

        return;
    }

    void OnDestroy()
    {
        // Only this panel's references are dropped; the data manager's list itself is left
        // untouched.
        m_NowActiveList = null;
        m_IcActiveJoinItemList = null;
    }

    //Update函数
    void Update()
    {

    }
}
