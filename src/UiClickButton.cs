/*
 * Wraps a clickable object. AddOnClick hooks the target's UIEventListener click to OnUiClickBtn,
 * which calls the stored callbacks with the index saved at registration. The label and sprite
 * setters do nothing when their widget is unassigned, and OnDestroy unhooks the listener and drops
 * the callbacks.
 */
using UnityEngine;

/// <summary>
/// 带点击的按钮
/// </summary>
[AddComponentMenu("UiExtra/Click Button")]
public class UiClickButton : MonoBehaviour
{
    public delegate void OnClickBtn(int i);

    [SerializeField]
    private GameObject m_BtnObj;

    [SerializeField]
    private UISprite m_BtnSpr;

    [SerializeField]
    private UILabel m_BtnLbl;

    private UIEventListener mListener = null;

    private OnClickBtn m_OnClickBtnCall;
    /// <summary>
    /// Shared by every stored callback, and each AddOnClick with a callback overwrites it. After
    /// AddOnClick(a, 2) and then AddOnClick(b, 5), both a and b receive 5.
    /// </summary>
    private int m_iBtnIndex = -1;

    protected Transform mTrans;

    /// <summary>
    /// Caches transform on first access.
    /// </summary>
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    #region - InitUiClickBtn -

    /// <summary>
    /// Unhooks only from the listener captured by the last AddOnClick.
    /// </summary>
    void OnDestroy()
    {
        if (mListener != null)
        {
            mListener.onClick -= OnUiClickBtn;
        }
        if (m_OnClickBtnCall != null)
        {
            m_OnClickBtnCall = null;
        }
    }
    #endregion

    /// <summary>
    /// Falls back to this object when no target is assigned. Removing before adding keeps
    /// OnUiClickBtn subscribed once however often this is called, but callbacks accumulate, so
    /// adding the same one twice calls it twice.
    /// </summary>
    public void AddOnClick(OnClickBtn pOnClick, int iIndex = -1)
    {
        if (null == m_BtnObj)
        {
            m_BtnObj = gameObject;
        }
        mListener = UIEventListener.Get(m_BtnObj);
        mListener.onClick -= OnUiClickBtn;
        mListener.onClick += OnUiClickBtn;
        if (pOnClick != null)
        {
            m_iBtnIndex = iIndex;
            m_OnClickBtnCall += pOnClick;
        }
    }

    /// <summary>
    /// 按键按下
    /// </summary>
    void OnUiClickBtn(GameObject go)
    {
        if (m_OnClickBtnCall != null)
        {
            m_OnClickBtnCall(m_iBtnIndex);
        }
    }

    public void SetBtnLbl(string strLbl)
    {
        if (null == m_BtnLbl)
        {
            return;
        }
        m_BtnLbl.text = strLbl;
    }

    /// <summary>
    /// Returns an empty string when no label is assigned.
    /// </summary>
    public string GetBtnLbl()
    {
        if (null == m_BtnLbl)
        {
            return string.Empty;
        }
        return m_BtnLbl.text;
    }

    public void SetBtnSpr(string sprName)
    {
        if (null == m_BtnSpr)
        {
            return;
        }
        m_BtnSpr.spriteName = sprName;
    }
}
