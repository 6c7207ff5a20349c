/*
 * Shows one joined activity as a list row and starts that activity when its join button is
 * clicked. GetInfo stores the activity record and fills the name and description labels. JoinClick
 * then removes the row through the list panel and offsets the stored id by 200 to set the
 * manager's target. It then opens the activity panel.
 */
using UnityEngine;

public class IcActiveJoinItem : MonoBehaviour {
    [SerializeField]
    private UILabel m_Name;
    [SerializeField]
    private UILabel m_Info;
    [SerializeField]
    private GameObject m_JoinBtn;

    public IcActiiveDateManage.CActiveInfodata m_pdate;

    //start函数
    void Start()
    {
        UIEventListener.Get(m_JoinBtn).onClick = JoinClick;
        m_JoinBtn.GetComponent<UILabel>().text = Language.Get("Tips_ActiveJoin_3");
    }

    /// <summary>
    /// joinBtn点击处理
    /// </summary>
    /// <param name="go"></param>
    void JoinClick(GameObject go)
    {
        if (IcCommonUIManager.Instance.ActiveJoinManage != null)
        {
            IcCommonUIManager.Instance.ActiveJoinManage.deleteItem(this);
        }

        int iActiveType = m_pdate.m_iActiveId;

        iActiveType += 200; //活动id偏移200（参与列表返回的id是从1开始，这里改下）

        //参加活动
        IcCommonUIManager.Instance.gotoTarget = (EMaterialDefault)iActiveType;

        if (IcCommonUIManager.Instance == null)
        {
            return;
        }

        // Any id of 0 or more passes, for example id 3 gives 203 and opens the panel; the target
        // is already set either way.
        if (iActiveType >= 200)
        {
            IcCommonUIManager.Instance.OpenWindow("HuodongPanel", false, true);
        }
        else
        {
            return;
        }

        return;
    }

    //获取信息函数
    public void GetInfo(IcActiiveDateManage.CActiveInfodata pdate)
    {
        if (pdate == null)
        {
            return;
        }
        m_pdate = pdate;

        m_Name.text = pdate.m_activeName;
        m_Info.text = pdate.m_JieshaoStr;

        return;
    }

    //Update函数
    void Update()
    {

    }
}
