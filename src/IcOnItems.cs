/*
 * Fills one row of a consignment listing. CreateSlot records the row's state, price, owner flag
 * and role name, creates an item slot once from a prefab fetched in Awake, and sets the labels.
 * The time label depends on the state and on the listing time minus the current server time.
 */
using System;

using UnityEngine;


public class IcOnItems : MonoBehaviour
{
    public int m_iState = 0;
    public int m_iPrice = 0;
    //是否是自己上架的
    public bool m_bMy = true;

    public string m_strRoleName = string.Empty;
    public Transform m_slotPa;
    public UILabel m_name;
    public UILabel m_time;
    public UILabel m_jiage;
    public UILabel m_eixing;
    public UILabel m_roleName;
    public GameObject m_diTu;

    /// <summary>
    /// Created by the first successful CreateSlot and reused by every later call on this row.
    /// </summary>
    IcSlot m_slot;
    GameObject m_objicon = null;
    void Awake()
    {
        // When this is null, AddIcon stops the consignment line and CreateSlot returns before
        // setting any label.
        m_objicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
    }
    public void CreateSlot(CIsObject pObj, int iState, int iPrice, int iTimeCount, bool bmy, string name)
    {
        m_strRoleName = name;
        m_iState = iState;
        m_iPrice = iPrice;
        m_bMy = bmy;
        if (m_slot == null)
        {
            GameObject obj = AddIcon(m_slotPa);
            if (obj == null)
            {
                return;
            }
            m_slot = obj.GetComponent<IcSlot>();
        }

        m_slot.ServedObj = pObj;
        m_name.text = pObj.QualityName;
        m_jiage.text = iPrice.ToString();
        m_roleName.text = name;
        // A non-empty role name puts a fixed text in m_eixing, and an empty name clears it. The
        // label is skipped entirely when unassigned.
        if (name != string.Empty)
        {
            if (m_eixing)
            {
                m_eixing.text = Language.Get("TextMailToSale");
            }
        }
        else
        {
            if (m_eixing)
            {
                m_eixing.text = string.Empty;
            }
        }
        // The > 3600 test and the / 3600 below treat this value as seconds. Example: 9000 shows 2
        // hours after integer division, 1800 shows the under-one-hour text, and 0 or less shows
        // overdue.
        int iFirstTime = iTimeCount - CGameWorld.GetApp().serverTime;
        // Only states 0, 1 and 10 write m_time. Any other state leaves the text from the previous
        // call.
        if (iState == 0)//售卖中
        {
            if (iFirstTime > 3600)//显示剩余小时
            {
                m_time.text = String.Format(Language.Get("RemainingTime"), (iFirstTime / 3600));
            }
            else if (iFirstTime > 0)
            {
                m_time.text = Language.Get("LessThan1Hour");
            }
            else
            {
                m_time.text = Language.Get("Overdue");
            }
        }
        else if (iState == 1)//过期的 自动下架
        {
            m_time.text = Language.Get("Overdue");
        }
        else if (iState == 10)//已售出
        {
            m_time.text = Language.Get("SoldOuts");
        }
    }
    private GameObject AddIcon(Transform paren)
    {
        if (m_objicon == null)
        {
            IcConsignmentline.Instance.StopAll();
            return null;
        }
        // Scale and local position are reset after parenting so the icon sits on the slot anchor
        // whatever the prefab's own transform is.
        GameObject icon = UnityEngine.Object.Instantiate(m_objicon);
        icon.transform.parent = paren.transform;
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;
        return icon;
    }
}
