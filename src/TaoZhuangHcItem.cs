/*
 * One selectable list entry that shows an item's slot icon and quality name, and passes clicks on
 * its background to the registered callbacks with itself as the argument. The slot is built from a
 * prefab on the first SetItemInfo call that finds the prefab, then reused. ShowGouOrNot toggles a
 * separate check mark object.
 */
using UnityEngine;

public class TaoZhuangHcItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_IconParent;
    [SerializeField]
    private UILabel m_ItemInfoLab;
    [SerializeField]
    private GameObject m_GouBtn;
    [SerializeField]
    private GameObject m_BgBtn;
    public string       m_Str;
    public bool         m_bchoose   = false;
    private IcSlot      m_slot      = null;
    public CIsObject    m_NowCisObj = null;

    public delegate void OnClickGouCallBack(TaoZhuangHcItem p);
    public OnClickGouCallBack m_OnClickGouCallBack = null;
    // Use this for initialization

    void Start()
    {

    }
    /// <summary>
    /// Each call adds OnClickBtn to the background's click listener again and appends p to the
    /// delegate chain; a null p only adds the click subscription.
    /// </summary>
    public void AddHCGouCallBack(OnClickGouCallBack p)
    {
        UIEventListener.Get(m_BgBtn).onClick += OnClickBtn;
      
        if (p != null)
        {
            m_OnClickGouCallBack += p;
        }
    }
    void OnClickBtn(GameObject go)
    {
        if (m_OnClickGouCallBack != null)
        {
            m_OnClickGouCallBack.Invoke(this);
        }
    }

    public void SetItemInfo(CIsObject cisobj)
    {
        if (cisobj == null)
        {
            return;
        }
        m_NowCisObj = cisobj;
        // The slot is created once; if the prefab is not loaded yet, later calls try again, and
        // the label is still updated in the meantime.
        if (m_slot == null)
        {
            GameObject slotPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (slotPrefab != null)
            {
                GameObject slotGo = CUtil.AddChild(m_IconParent, slotPrefab);
                if (null != slotGo)
                {
                    m_slot = slotGo.GetComponent<IcSlot>();
                }
            }
        }
        
        if (m_slot != null)
        {
            m_slot.ServedObj = cisobj;
        }
        m_ItemInfoLab.text = cisobj.QualityName;
        // m_Str keeps the name shown on the label so callers can read it.
        m_Str = cisobj.QualityName; 
    }

    public void ShowGouOrNot(bool bshow)
    {
        m_GouBtn.SetActive(bshow);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
