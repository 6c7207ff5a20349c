/*
 * Shows one gem entry. SetItemInfo ignores a null object; otherwise it stores the object and
 * creates an item slot under m_IconParent on the first call, reusing that slot afterwards. It then
 * fills the name and attribute labels from the object. AddHCGouCallBack adds only non-null
 * delegates to the click callback chain.
 */
using UnityEngine;
/// <summary>
/// 宝石摘除格子
/// </summary>
public class GemItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_IconParent;
    [SerializeField]
    private UILabel m_ItemInfoLab;
    [SerializeField]
    private UILabel m_ShuXingLab;

    public string m_Str;

    public bool m_bchoose;


    IcSlot m_slot;

	public CIsObject m_NowCisObj;
    public delegate void OnClickGouCallBack(TaoZhuangHcItem p);
    public OnClickGouCallBack m_OnClickGouCallBack;

	// Use this for initialization
    void Start()
    {

    }

    public void AddHCGouCallBack(OnClickGouCallBack p)
    {
        if (p != null)
            m_OnClickGouCallBack += p;
    }

    void OnClickBtn(GameObject go)
    {
    }
    public void SetItemInfo(CIsObject cisobj)
    {
        if (cisobj == null)
            return;

       
        m_NowCisObj = cisobj;

        //如果为空创建一个格子.
        if (m_slot == null)
        {
            // The slot prefab is loaded only while m_slot is null, so later calls refill the same
            // slot and do not add more children.
            GameObject sObj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (null != sObj)
            {
                GameObject pObj = CUtil.AddChild(m_IconParent, sObj, false);
                if (null != pObj)
                {
                    m_slot = pObj.GetComponent<IcSlot>();
                }
            }
        }

        m_slot.ServedObj = cisobj;
        m_ItemInfoLab.text = cisobj.QualityName;
        m_Str = cisobj.QualityName;

      
        // Only the first entry of m_endAttr is shown, so the object needs at least one end
        // attribute.
        m_ShuXingLab.text = cisobj.m_oData.m_endAttr[0].GetStrInfo();
    }
    public void ShowGouOrNot(bool bshow)
    {



    }
    void Update()
    {

    }



}
