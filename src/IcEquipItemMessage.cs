/*
 * Fills a short item tooltip from an item object. InitData first calls Onable, which clears every
 * label and makes the panel fully transparent. If the object, its item definition, its data and
 * all five header labels exist, InitData makes the panel visible again and writes the name, the
 * primary and secondary attributes, the level value and the extra attributes. When a role object
 * is also passed, each item value is compared with the same attribute on that role, and the
 * coloured difference is written into m_oAttrLabel. SetFuJiaPro moves the extra-attribute block
 * onto the last attribute row that is shown.
 */
using UnityEngine;

// 对道具的简易介绍
public class IcEquipItemMessage : MonoBehaviour
{
    #region 内部常量
    //装备属性ID
    private const int ID_TXT_ITEM_NAME = 0;//装备名称
    private const int ID_TXT_ITEM_ZHANLI = 1;//装备战力
    private const int ID_TXT_ITEM_TUIJIAN = 2;//装备推荐等级
    private const int ID_TXT_ITEM_LVL = 3;//装备品质
    private const int ID_TXT_ITEM_GOLD = 4;//装备价格
    /// <summary>
    /// Sets the length of m_oItemLabel; the indices above address its entries.
    /// </summary>
    private const int MAX_ID_TXT_ITEM_NUM = 5;//装备属性和的数目
    //独特属性ID
    private const int ID_TXT_ITEM_ENDTTR1 = 0;//独特1文本
    private const int ID_TXT_ITEM_ENDTTR2 = 1;//独特2文本
    private const int ID_TXT_ITEM_ENDTTR3 = 2;//独特3文本
    private const int ID_TXT_ITEM_ENDTTR4 = 3;//独特4文本
    private const int ID_TXT_ITEM_ATTR1 = 4;//主属性名+值
    private const int ID_TXT_ITEM_ATTR2 = 5;//附加属性名+百分比
    /// <summary>
    /// Sets the length of m_oAttrLabel. Indices 0 to 3 take the comparison text for extra
    /// attributes in their order in m_endAttr, and 4 and 5 take it for the primary and secondary
    /// attributes.
    /// </summary>
    private const int MAX_ID_TXT_ITEM_ATTR_NUM = 6;//独特属性和的数目
    #endregion	
    #region 内部组件
    [SerializeField]
    private UILabel m_itemFire = null;//装备的耐久值
    [SerializeField]
    private UILabel m_itemAttr1 = null;//装备主属性1
    [SerializeField]
    private UILabel m_itemAttr2 = null;//装备附加2属性
    private int ItemFire { set { } }//装备耐久值

    [SerializeField]
    private UISprite m_itemLvlIcon;//装备的强度图标
    private int ItemStrengLvl
    {
        set
        {
            if (null != m_itemLvlIcon)
            {
                m_itemLvlIcon.spriteName = string.Format("str_{0}", value);
            }
        }
    }

    [SerializeField]
    private UISprite m_FirePlace;
    [SerializeField]
    private UISprite m_FireRate;
    [SerializeField]
    private UnityEngine.GameObject m_fuJiaObj;

    /// <summary>
    /// Null-guarded setter, so InitData can assign the row text whether or not the label is wired
    /// in the inspector.
    /// </summary>
    private string ItemAttr1
    {
        set
        {
            if (null != m_itemAttr1)
            {
                m_itemAttr1.text = value;
            }
        }
    }

    private string ItemAttr2
    {
        get
        {
            if (null != m_itemAttr2)
            {
                return m_itemAttr2.text;
            }
            return string.Empty;
        }
        set
        {
            if (null != m_itemAttr2)
            {
                m_itemAttr2.text = value;
            }
        }
    }

    /// <summary>
    /// Position is local to the label's parent and falls back to Vector3.zero when the label is
    /// missing. SetFuJiaPro copies it onto the extra-attribute block.
    /// </summary>
    private Vector3 ItemAttr1Pos
    {
        get
        {
            if (null != m_itemAttr1)
            {
                return m_itemAttr1.cachedTransform.localPosition;
            }
            return Vector3.zero;
        }
    }
    private Vector3 ItemAttr2Pos
    {
        get
        {
            if (null != m_itemAttr2)
            {
                return m_itemAttr2.cachedTransform.localPosition;
            }
            return Vector3.zero;
        }
    }

    [SerializeField]
    private UILabel[] m_oItemLabel = new UILabel[MAX_ID_TXT_ITEM_NUM];
    [SerializeField]
    private UILabel[] m_oAttrLabel = new UILabel[MAX_ID_TXT_ITEM_ATTR_NUM];
    [SerializeField]
    private UILabel[] m_itemFuJia = new UILabel[4];//4是装备最大的附带属性数目max_end_attr
    #endregion

    #region public 
    // 设置到默认状态 
    public void Onable()
    {
        // 物品名称设置
        foreach (UILabel label in m_oItemLabel)
        {
            if (null != label)
            {
                label.text = string.Empty;
            }
        }
        // 物品耐久度
        m_itemFire.text = string.Empty;
        // Clears the four extra-attribute rows; unassigned entries are skipped.
        for (int index = 0; index < 4; index++)
        {
            if (null != m_itemFuJia[index])
            {
                m_itemFuJia[index].text = string.Empty;
            }
        }
        foreach (UILabel label in m_oAttrLabel)
        {
            if (null != label)
            {
                label.text = string.Empty;
            }
        }
        ItemAttr1 = string.Empty;
        ItemAttr2 = string.Empty;
        // Alpha 0 hides the panel until InitData finds an item and sets the alpha back to 1.
        IcCommonUIManager.Instance.SetAlpha(this.transform, 0.0f);
	}
    /// <summary>
    /// This overload and the next forward with no comparison role and with isEquip false. With no
    /// role, no difference text appears anywhere.
    /// </summary>
    public void InitData(CIsObject current)
    {
        InitData(current, null);
    }
    public void InitData(CIsObject current, CIsObject roleObj)
    {
        InitData(current, roleObj, false);
    }
    public void InitData(CIsObject current, CIsObject roleObj, bool isEquip)
    {
        // 设置到初始状态
        Onable();
        // A null object leaves the panel cleared and transparent. The later early returns leave it
        // visible but blank.
        if (current == null)
        {
            return;
        }
        IcCommonUIManager.Instance.SetAlpha(this.transform, 1.0f);
        CIsItem item = current.QueryItem();
        if (item == null)
        {
            return;
        }
        CIsData eqdata = current.QueryData();
        if (eqdata == null)
        {
            return;
        }
        // Every header label must be present, because the writes below index m_oItemLabel directly
        // without null checks.
        foreach (UILabel label in m_oItemLabel)
        {
            if (null == label) // 保证控件全部加载成功
            {
                return;
            }
        }
        // When isEquip is true, the localized TextIsUseItem text is appended in parentheses, e.g.
        // "Name(marker)".
        m_oItemLabel[ID_TXT_ITEM_NAME].text = isEquip ? string.Format("{0}({1})", item.Name, Language.Get("TextIsUseItem")) : item.Name;
        m_oItemLabel[ID_TXT_ITEM_ZHANLI].text = Language.Get("ZhanLi");
        m_oItemLabel[ID_TXT_ITEM_TUIJIAN].text = Language.Get("TextTuiJian");
        // 装备备属性
        int attr = eqdata.GetAttr(3);
        // The row text is the attribute name from item.m_iRoleAttr1, four spaces, then the value
        // read from data slot 3. The role's value from the same slot drives the comparison text.
        ItemAttr1 = string.Format("{0}    {1}", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1), attr.ToString());
        int roleAttr = GetRoleAttr(roleObj, 3);
        m_oAttrLabel[ID_TXT_ITEM_ATTR1].text = GetColorText(attr, roleAttr);

        attr = eqdata.GetAttr(4);
        // Slot 4 is paired with m_iRoleAttr2. A negative value hides the secondary row:
        // SetFuJiaPro(false) clears its text and moves the extra block up to the primary row.
        ItemAttr2 = string.Format("{0}    {1}", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr2), attr.ToString());
        roleAttr = GetRoleAttr(roleObj, 4);
        if (attr >= 0)
        {
            SetFuJiaPro(true);
            m_oAttrLabel[ID_TXT_ITEM_ATTR2].text = GetColorText(attr, roleAttr);
        }
        else
        {
            SetFuJiaPro(false);
        }
        // 装备基本属性
        m_oItemLabel[ID_TXT_ITEM_LVL].text = eqdata.GetAttr(1).ToString();
        m_oItemLabel[ID_TXT_ITEM_GOLD].text = "100";
        // 装备独特属性
        if (eqdata.m_iCountEndAttr > 0)
        {
            // Each extra attribute row shows its name and m_iValid. The role's matching value is
            // looked up by m_pAttr.m_iIndex, not by position, so equal attributes compare
            // correctly even when they sit in different slots.
            for (int nIndex = 0; nIndex < eqdata.m_iCountEndAttr; nIndex++)
            {
                CIsAttrData attrDat = eqdata.m_endAttr[nIndex];
                if (null != m_itemFuJia[nIndex])
                {
                    m_itemFuJia[nIndex].text = string.Format("{0}    {1}", CRoleDefine.GetRoleAttrString(attrDat.m_pAttr.m_iIndex), attrDat.m_iValid);
                }
                int roleAttFu = GetRoleEndAttr(roleObj, attrDat.m_pAttr.m_iIndex);
                m_oAttrLabel[nIndex].text = GetColorText(attrDat.m_iValid, roleAttFu);
            }
        }
    }
    /// <summary>
    /// Returns empty when the role value is 0 or equals the item value. Otherwise it shows attr
    /// minus roleAttr, e.g. 50 against 40 gives green "(+10)" and 30 against 40 gives red "(-10)".
    /// </summary>
    private string GetColorText(int attr, int roleAttr)
    {
        string desc = string.Empty;
        if (roleAttr == 0)
        {
            return desc;
        }
        int sub = attr - roleAttr;
        desc = sub.ToString();
        if (sub < 0)
        {
            desc = IcColorDB.GetColorFormatStr(Color.red, "(" + desc + ")");
        }
        else if (sub > 0)
        {
            desc = IcColorDB.GetColorFormatStr(Color.green, "(+" + desc + ")");
        }
        else
        {
            desc = string.Empty;
        }
        return desc;
    }
    /// <summary>
    /// Returns 0 for a missing role or missing data. GetColorText treats 0 as nothing to compare.
    /// </summary>
    private int GetRoleAttr(CIsObject roleObj, int index)
    {
        if (roleObj == null)
        {
            return 0;
        }
        CIsData data = roleObj.QueryData();
        if (data == null)
        {
            return 0;
        }
        return data.GetAttr(index);
    }
    /// <summary>
    /// Searches the role's extra attributes in order for the first one with a matching index, and
    /// returns 0 if none matches.
    /// </summary>
    private int GetRoleEndAttr(CIsObject roleObj, int index)
    {
        if (roleObj == null)
        {
            return 0;
        }
        CIsData data = roleObj.QueryData();
        if (data == null)
        {
            return 0;
        }
        if (data.m_iCountEndAttr > 0)
        {
            for (int nIndex = 0; nIndex < data.m_iCountEndAttr; nIndex++)
            {
                CIsAttrData attrDat = data.m_endAttr[nIndex];
                if (attrDat.m_pAttr.m_iIndex == index)
                {
                    return attrDat.m_iValid;
                }
            }
        }
        return 0;
    }

    private Vector3 FuJiaObj
    {
        get
        {
            return m_fuJiaObj.transform.localPosition;
        }
        set
        {
            if (null != m_fuJiaObj)
            {
                m_fuJiaObj.transform.localPosition = value;
            }
        }
    }

    /// <summary>
    /// Places the extra-attribute block at the position of the primary or secondary row, whichever
    /// is shown last.
    /// </summary>
    private void SetFuJiaPro(bool isAttr2)
    {
        if (isAttr2)
        {
            FuJiaObj = ItemAttr2Pos;
        }
        else
        {
            ItemAttr2 = string.Empty;
            FuJiaObj = ItemAttr1Pos;
        }
    }
    #endregion
}
