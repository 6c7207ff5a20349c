/*
 * Fills an equipment info panel for one selected item object. SetItemInfo clears the panel, stores
 * the object, instantiates a slot prefab under the slot parent and then calls SetEquipAttr.
 * SetEquipAttr writes the strength line, the extra attributes and, in comparison mode, the set
 * bonuses. Comparison mode (isShowEnd true) also reads the object stored by SetOldItemInfo, so
 * that call has to come first. ClearItemInfo blanks every label and destroys the slot child, so
 * each SetItemInfo builds a fresh slot.
 */
using UnityEngine;
using System;

/// <summary>
/// 冰川选择武器信息界面
/// </summary>
public class IcSelectWeaponInfoUI : MonoBehaviour 
{
    /// <summary>
    /// Size of m_itemAttrs; ClearItemInfo loops up to this count.
    /// </summary>
    private const int MAX_ITEM_ATTR_NUM = 2;

    /// <summary>
    /// 名字
    /// </summary>
    [SerializeField]
    private UILabel m_itemName;
    /// <summary>
    /// 属性 [0]:强度 [1]:品质
    /// </summary>
    [SerializeField]
    private UILabel[] m_itemAttrs = new UILabel[MAX_ITEM_ATTR_NUM];
    /// <summary>
    /// 附加属性1
    /// </summary>
    [SerializeField]
    private UILabel[] m_endAttrs = new UILabel[6];

    /// <summary>
    /// Three set-bonus labels, indexed 0..2 by the tier loop at the end of SetEquipAttr and filled
    /// only in comparison mode.
    /// </summary>
    [SerializeField]
    private UILabel[] m_TaozhuangendAttrs = new UILabel[3];
    /// <summary>
    /// 开始提示信息
    /// </summary>
    [SerializeField]
    private GameObject m_NoInfo;
    /// <summary>
    /// 槽位物体
    /// </summary>
    [SerializeField]
    private GameObject m_slotParents;
    /// <summary>
    /// 属性加减
    /// </summary>
    [SerializeField]
    private UISprite m_AddOrJianObj;

    /// <summary>
    /// Item currently shown; every attribute lookup in SetEquipAttr starts from it.
    /// </summary>
    private CIsObject m_pObj;
    /// <summary>
    /// Second item supplied by SetOldItemInfo; it is read only in comparison mode, where it is
    /// dereferenced without a null check.
    /// </summary>
    private CIsObject m_NewpObj;
    private bool m_iisShowEnd;
    /// <summary>
    /// 物品名字
    /// </summary>
    private string ItemName 
    {
        // Write-only; if no name label is assigned, the value is dropped.
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    /// <summary>
    /// 槽位
    /// </summary>
    private IcSlot slot;

    /// <summary>
    /// 额外属性位置
    /// </summary>
    Vector3[] m_endVos = new Vector3[]{new Vector3(-132, -40f, 0f),
                                       new Vector3(-132, -66f, 0f),
                                        new Vector3(40f, -34f, 0f),
                                        new Vector3(40f, -66f, 0f)};
    /// <summary>
    /// 宝石物体
    /// </summary>
    [SerializeField]
    private  GameObject m_baoshiObj;
    /// <summary>
    /// Gem icon cloned lazily by CopyBaoshiIcon and reused afterwards; ClearItemInfo only hides it.
    /// </summary>
    private  GameObject m_BaoshiHaveObj;
    /// <summary>
    /// 设置物品信息
    /// </summary>
    /// <param name="cObj"></param>
    public void SetItemInfo(CIsObject cObj,bool isShowEnd = false)
    {
        // Clearing first removes the previous item's text and slot, so nothing stale survives when
        // this item has fewer attributes.
        ClearItemInfo();

        m_pObj = cObj;
        if (m_pObj == null)
        {
            // A null item leaves the panel in its cleared state.
            return;
        }
        m_iisShowEnd = isShowEnd;
        ItemName = cObj.QualityName;

        // Without a slot parent, SetEquipAttr is skipped as well, so only the name is shown.
        if (m_slotParents == null)
        {
            return;
        }
        // ClearItemInfo has already set slot to null whenever m_slotParents exists, so this branch
        // runs on every call that gets here.
        if (slot == null)
        {
            GameObject objres = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            GameObject obj = CUtil.AddChild(m_slotParents, objres);
            slot = obj.GetComponent<IcSlot>();
        }
        // In comparison mode the slot is filled inside SetEquipAttr instead.
        if (!isShowEnd && slot != null)
        {
            slot.ServedObj = m_pObj;
            slot.IsEnable = false;
        }

        SetEquipAttr(isShowEnd);
    }
    public void SetOldItemInfo(CIsObject cObj)
    {
        if (cObj == null)
        {
            return;
        }
        // A null argument keeps the previously stored item.
        m_NewpObj = cObj;
    }
    void Start()
    {
  
    }
    /// <summary>
    /// 清空物品信息
    /// </summary>
    public void ClearItemInfo()
    {
        ItemName = string.Empty;
        
        for (int i = 0; i < MAX_ITEM_ATTR_NUM; ++i)
        {
            if (m_itemAttrs[i] != null)
            {
                m_itemAttrs[i].text = string.Empty;
            }
        }
        // The counts 6 and 3 match the sizes of the two array initialisers above.
        for (int j = 0; j < 6; j++)
        {
            if (m_endAttrs[j] != null)
            {
                m_endAttrs[j].text = string.Empty;
            }
        }
        for (int j = 0; j < 3; j++)
        {
            if (m_TaozhuangendAttrs[j] != null)
            {
                m_TaozhuangendAttrs[j].text = string.Empty;
            }
        }
       
        if (m_slotParents != null)
        {
            CUtil.DeleteAllChildren(m_slotParents);
            slot = null;
        }
        if (m_AddOrJianObj!=null)
        {
            m_AddOrJianObj.gameObject.SetActive(false);
        }
        if (m_BaoshiHaveObj!=null)
        {
            m_BaoshiHaveObj.SetActive(false);
        }
    }

    public void ShowStartTishiInfo(bool isshow)
    {
        m_NoInfo.SetActive(isshow);
    }

    /// <summary>
    /// 设置装备的属性
    /// </summary>
    /// <param name="isShowEnd"></param>
    void SetEquipAttr( bool isShowEnd = false )
    {
        if (m_pObj == null)
        {
            return;
        }
        CIsData IsD = m_pObj.QueryData();
        if (IsD == null)
        {
            return;
        }
        CIsItem IsI = m_pObj.QueryItem();
        if (IsI == null)
        {
            return;
        }
        //初始甲强度    属性类型2，属性类型3
        if (IsI.m_iRoleAttr1 == 20 && IsI.m_iRoleAttr2 == 21)//m_iRoleAttr1：属性类型2    m_iRoleAttr2：属性类型3      1_打脸，2_挨打
        {
            // Only items whose two role attribute types are 20 and 21 get a strength line; the
            // bool from GetAttrNumTow selects the FF64FF highlight colour for the range.
            int iMin = 0;
            int iMax = 0;
            bool isGreat = IsD.GetAttrNumTow(out iMin , out iMax, IsI);
            if (isGreat)
            {
                m_itemAttrs[0].text = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(IsI.m_iRoleAttr1), iMin, iMax);
            }
            else
            {
                m_itemAttrs[0].text = string.Format("[ceb089]{0}:[-]{1}~{2}", CRoleDefine.GetRoleAttrString(IsI.m_iRoleAttr1), iMin, iMax);
            }
            iMin = IsD.GetAttr((int)EAttrType.EAT_NumMax);//装备强度下限
            iMax = IsD.GetAttr((int)EAttrType.EAT_MaxNum);//装备强度上限
            // Appends the stored base range in brackets; e.g. "…10~20" with base 8 and 15 becomes
            // "…10~20  (<TextBase>:8~15)".
            m_itemAttrs[0].text = string.Format("{0}  [ceb089]({3}:{1}~{2})[-]", m_itemAttrs[0].text, iMin, iMax, Language.Get("TextBase"));
        }

        // Comparison mode: the slot and the plus/minus sprite are shown, and the difference text
        // goes to the sprite's first child label.
        if ( isShowEnd ) //显示装备的加减属性
        {
            if (slot != null)
            {
                slot.ServedObj = m_pObj;
                slot.IsEnable = false;
            }
            if (m_AddOrJianObj!=null)
            {
                m_AddOrJianObj.gameObject.SetActive(true);
            }
            CIsData IsD1 = m_NewpObj.QueryData();
            if (IsD1 == null)
            {
                return;
            }
            CIsItem IsI1 = m_NewpObj.QueryItem();
            if (IsI1 == null)
            {
                return;
            }
            // The sprite must be assigned here, because its transform is read directly.
            Transform trs = m_AddOrJianObj.transform.GetChild(0);
            if (trs == null)
            {
                return;
            }
            UILabel label = trs.GetComponent<UILabel>();
            if (label == null)
            {
                return;
            }
            if (IsI1.m_iRoleAttr1 == 20 && IsI1.m_iRoleAttr2 == 21)//m_iRoleAttr1：属性类型2    m_iRoleAttr2：属性类型3      1_打脸，2_挨打
            {
                int iMin = 0;
                int iMax = 0;
                bool isGreat = IsD1.GetAttrNumTow(out iMin, out iMax, IsI1);
                if (isGreat)
                {
                    // Overwrites the first attribute label with the other item's range, without
                    // the base suffix.
                    m_itemAttrs[0].text = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(IsI1.m_iRoleAttr1), iMin, iMax);
                }
                else
                {
                    m_itemAttrs[0].text = string.Format("[ceb089]{0}:[-]{1}~{2}", CRoleDefine.GetRoleAttrString(IsI1.m_iRoleAttr1), iMin, iMax);
                }
            }
            if (IsI.m_iRoleAttr1 == 20 && IsI.m_iRoleAttr2 == 21)//m_iRoleAttr1：属性类型2    m_iRoleAttr2：属性类型3      1_打脸，2_挨打
            {
                // Splitting on ':' separates the attribute name from the range; for
                // "[ceb089]Name:[-]10~20", element 1 is "[-]10~20".
                string strmin = m_itemAttrs[0].text;
                string[] liststr = strmin.Split(':');
                int iMin = IsD.GetAttr((int)EAttrType.EAT_NumMax);//装备强度下限
                int iMax = IsD.GetAttr((int)EAttrType.EAT_MaxNum);//装备强度上限
                // With both base bounds zero, the label copies the range text; otherwise the range
                // is recomputed from the shown item's data against the other item's definition.
                if (iMax == 0 && iMin == 0)
                {
                    label.text = liststr[1];
                }
                else
                {
                    iMin = 0;
                    iMax = 0;
                    bool isGreater = IsD.GetAttrNumTow(out iMin, out iMax, IsI1);
                    if (isGreater)
                    {
                        label.text = string.Format("[FF64FF]{0}~{1}[-]", iMin, iMax); 
                    }
                    else
                    {
                        label.text = string.Format("{0}~{1}", iMin, iMax); 
                    }
                }
            }
        }

        // 额外属性
        if( IsD.m_iCountEndAttr > 0 )
        {
            // Extra attributes are written only when there are 1 to 6; a larger count leaves all
            // six labels blank from the earlier clear.
            int BaoShiNum = 0;//附魔数量
            if (IsD.m_iCountEndAttr <= 6)//增加附魔承载力6之前都按照原来的
            {
                for (int i = 0; i < IsD.m_iCountEndAttr; i++)
                {
                    m_endAttrs[i].text = IsD.m_endAttr[i].GetStrInfo();//配置没有颜色无法显示特殊颜色
                    // m_endVos holds 4 positions; attributes beyond them keep their scene layout.
                    if (i >= m_endVos.Length)
                    {
                        continue;
                    }
                    Vector3 tr = m_endVos[i];
                    // A negative id marks a gem attribute. The icon is placed 9 units right of the
                    // slot position and the label 27 units right; slot (-132,-40) gives the icon
                    // at (-123,-40) and the label at (-105,-40).
                    if (IsD.m_endAttr[i].m_iId < 0)
                    {
                        BaoShiNum = i;
                        if (m_BaoshiHaveObj == null)
                        {
                            m_BaoshiHaveObj = CopyBaoshiIcon();
                        }
                        m_BaoshiHaveObj.SetActive(true);
                        m_BaoshiHaveObj.transform.localPosition = new Vector3(tr.x + 9, tr.y, tr.z);
                        m_endAttrs[i].transform.localPosition = new Vector3(tr.x + 27, tr.y, tr.z);
                    }
                    else
                    {
                        // There is only one icon, so its final visibility follows the last of the
                        // first four attributes.
                        if (m_BaoshiHaveObj != null)
                        {
                            m_BaoshiHaveObj.SetActive(false);
                            m_endAttrs[i].transform.localPosition = tr;//非宝石属性显示位置
                        }
                    }
                }
            }
        }
        else
        {
            if (m_BaoshiHaveObj != null)
            {
                m_BaoshiHaveObj.SetActive(false);
            }
            // With no extra attributes, the first label shows the localised "no extra property"
            // text.
            m_endAttrs[0].text = Language.Get("TipsNoExtraProperty"); 
        }
        // Set bonuses are built only in comparison mode.
        if (!isShowEnd)
        {
            return;
        }
        string[] endAttrStr = new string[3];
        string strBaoShi = string.Empty;
    
        // A positive EAT_TwinId names the set to look up; zero or negative skips the whole block.
        int iTaoZhuangId = IsD.GetAttr((int)EAttrType.EAT_TwinId);
        if (iTaoZhuangId > 0)
        {
            stTaoZhuang pStar = CGameWorld.GetItemManager().GetTaoZhuang(iTaoZhuangId);
            if (pStar != null)
            {
                strBaoShi = IcColorDB.GetColorFormatStr(Color.green, pStar.m_strName);
                int uploadInt = 0;
                // The main role is cached on the shared manager on first use, and its equipment
                // box is queried from there.
                if (IcCommonUIManager.Instance.m_czRecordRole==null)
                {
                    IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
                }
                CIsEquipmentBox box = IcCommonUIManager.Instance.m_czRecordRole.GetEquipBox();
                if (box != null)
                {
                    // uploadInt is UpTaoZhuang minus one. For example, a result of 3 gives 2, so
                    // tiers 0 and 1 turn green and tier 2 turns gray; with no equipment box, every
                    // tier stays gray.
                    uploadInt = box.UpTaoZhuang(iTaoZhuangId) - 2 + 1;//这里额外加1是为装备数量中的方法当前装备在装备列表中就算一件装备所以要减一，多一件装备减一，少一件装备多一
                }
        
                // When a tier has no m_pAttr, szStyle keeps the previous tier's text, or a single
                // space for the first tier.
                string szStyle = " ";
                for (int i = 0; i < 3; i++)
                {
                    if (pStar.m_pInfo[i] == null)
                    {
                        continue;
                    }
                    if (pStar.m_pInfo[i].m_pAttr != null)
                    {
                        // The tier description is a format string whose {0} receives m_iValid.
                        szStyle = string.Format(pStar.m_pInfo[i].m_pAttr.m_szDescription, pStar.m_pInfo[i].m_iValid);
                    }
                    if (i < uploadInt)
                    {
                        m_TaozhuangendAttrs[i].text = IcColorDB.GetColorFormatStr(Color.green, szStyle);
                    }
                    else
                    {
                        m_TaozhuangendAttrs[i].text = IcColorDB.GetColorFormatStr(Color.gray, szStyle);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clones the gem prefab under the parent of the first extra-attribute label, so the positions
    /// from m_endVos apply in the same local space; returns null when the parent or the clone is
    /// missing.
    /// </summary>
    private GameObject CopyBaoshiIcon()
    {
        GameObject go = m_endAttrs[0].transform.parent.gameObject;
        if (go == null)
        {
            return null;
        }
        GameObject resourceGo = CUtil.AddChild(go, m_baoshiObj);
        if (resourceGo == null)
        {
            return null;
        }
        return resourceGo;
    }
}
