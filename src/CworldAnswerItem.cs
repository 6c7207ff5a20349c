/*
 * Builds one selectable answer row. SetItemInfo stores the row's index and text and hides the
 * check mark. A click is forwarded, with this item, to the callbacks registered through
 * AddWorldGouCallBack. The receiver then chooses whether to call ShowGouOrNot.
 */
using UnityEngine;

public class CworldAnswerItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_gou;
    [SerializeField]
    private UILabel m_lab;

    /// <summary>
    /// Not changed anywhere in this class.
    /// </summary>
    public bool m_bchoose = false;//选择了没有
    
    public int m_iIndex;//选择了第几条题
    public delegate void OnClickGouCallBack(CworldAnswerItem p);
    public OnClickGouCallBack m_OnClickGouCallBack;
    void Start()
    {

    }
    public void AddWorldGouCallBack(OnClickGouCallBack p)
    {
        // Clicks do nothing until this subscription is made; a null p still subscribes the
        // handler.
        UIEventListener.Get(gameObject).onClick += OnClickBtn;
        if (p != null)
        {
            m_OnClickGouCallBack += p;
        }

    }
    //点击按钮
    private void OnClickBtn(GameObject go)
    {
        //显示对号
        if (m_OnClickGouCallBack != null)
        {
            m_OnClickGouCallBack(this);
        }
    }
    //设置数据
    public void SetItemInfo(string str ,int index)
    {
        // A null string leaves the previous index, text and check mark unchanged.
        if (str == null)
        {
            return;
        }
        m_iIndex = index;
        m_lab.text = str;
        ShowGouOrNot(false);
        
    }
    /// <summary>
    /// 改变颜色
    /// </summary>
    /// <param name="c"></param>
    public void SetColor(Color c)
    {
        m_lab.color = c;
    }
    /// <summary>
    ///  显示对号
    /// </summary>
    public void ShowGouOrNot(bool bshow)
    {
        m_gou.SetActive(bshow);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
