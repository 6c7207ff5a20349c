/*
 * Shows the preview for one crystal socket. Valuation fills in the quality name, the item's first
 * end attribute, and two gem-style attribute lines built from the item's attribute ID range.
 * GetOff empties the texts and hides both attribute lines when the socket is cleared.
 */
using UnityEngine;

public class IcCrystal : MonoBehaviour
{
    [SerializeField]
    private Transform m_transform = null;
    [SerializeField]
    private UILabel m_name = null;
    [SerializeField]
    private UILabel m_shuxing = null;
    private IcSlot m_slot;

    [SerializeField]
    private UILabel[] m_attribute = new UILabel[2];
    /// <summary>
    /// 镶嵌数估值
    /// </summary>
    /// <param name="cObj"></param>
    public void Valuation(CIsObject cObj)
    {
        CIsItem itemInfo = cObj.m_pItem;
        int attributeID = itemInfo.m_iAttrNum1.Min;
        int attributeIDMax = itemInfo.m_iAttrNum1.Max;
        m_name.text = cObj.QualityName;
        m_shuxing.text = cObj.m_oData.m_endAttr[0].GetStrInfo();
        CIsObjectAttr attribute1 = CGameWorld.GetItemManager().FindObjectAttr(attributeID);
        if (attribute1 == null)
            return;
        string value = string.Empty;
        CIsAttrData attr1 = new CIsAttrData();
        attr1.SetAttr(attribute1.m_iAttrNum.Min, attribute1, 0);
        if (attr1 == null)
            return;
        value += attr1.GetStrInfoByGem();
        // Each label is optional; a missing one is skipped without stopping the rest.
        if (m_attribute[0])
        {
            m_attribute[0].text = value;
            m_attribute[0].gameObject.SetActive(true);
        }
        CIsObjectAttr attribute2 = CGameWorld.GetItemManager().FindObjectAttr(attributeIDMax);
        if (attribute2 == null)
            return;
        CIsAttrData attr2 = new CIsAttrData();
        attr2.SetAttr(attribute2.m_iAttrNum.Min, attribute2, 0);
        if (attr2 == null)
            return;
        value = attr2.GetStrInfoByGem();
        if (m_attribute[1])
        {
            m_attribute[1].text = value;
            m_attribute[1].gameObject.SetActive(true);
        }
    }
    //无水晶
    public void GetOff()
    {
        // Texts are emptied but stay active, while the attribute lines are deactivated; Valuation
        // turns them back on.
        m_name.text = string.Empty;
        m_shuxing.text = string.Empty;
        if (m_attribute[0])
        {
            m_attribute[0].gameObject.SetActive(false);
        }
        if (m_attribute[1])
        {
            m_attribute[1].gameObject.SetActive(false);
        }
    }

}
