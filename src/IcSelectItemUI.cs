/*
 * Fills one row of an NGUI item-selection list with an item's name, required level, attributes,
 * runes, set bonuses and equipped marker, and reports clicks on the row. UpdateItem stores the
 * item and the currently selected item, then fills the text through SetInfobyEquip, which calls
 * SetRandian and SetAlreadyOrNot for equipment. It then works out the selection state from
 * whichever panel manager is present and ends with CompareShuxing. m_cObj, m_cSelObj and
 * m_CanClick are shared by these steps and by the click handlers, so UpdateItem must run before
 * OnClick, the cancel button or the set button act. Clicks reach outside code only through the
 * onCallBack subscribers.
 */
using UnityEngine;
using System.Collections.Generic;

//背包镶嵌界面
public class IcSelectItemUI : MonoBehaviour {
    #region UI控件
    [SerializeField]//名称
    private UILabel m_itemName = null;
    private string ItemName {// 名称
        set {
            if (m_itemName != null) {
                m_itemName.text = value;
            }
        }
    }
    [SerializeField]//描述
    private UILabel m_itemifo = null;
    [SerializeField]//套装属性之类
    private UILabel m_daojuShuxinLab = null;
    [SerializeField]//绝版符文经验
    private UILabel m_RandianExpLab = null;
    [SerializeField]//绝版符文经验slider
    private UISlider m_RandianExpSli = null;
    /// <summary>
    /// Later code reads m_itemifo.text back to append a second attribute line, so the text written
    /// here is what the append builds on.
    /// </summary>
    private string itemifo {// 描述
        set {
            if (m_itemifo != null) {
                m_itemifo.text = value;
            }
        }
    }
    [SerializeField]//取消装备按钮
    private GameObject m_cancelButton = null;
    [SerializeField]//套装按钮
    private GameObject m_TaozhuangBtn = null;
    [SerializeField]//套装属性父节点
    private GameObject m_TaozhuangObj = null;
    [SerializeField]//alreadyzhuangbei
    private GameObject m_alreadyZhuangbei = null;
    [SerializeField]//alreadyzhuangbeiBg
    private UISprite m_alreadyZhuangbeiIcon = null;
    [SerializeField]//alreadyzhuangbeiTex
    private UITexture m_alreadyZhuangbeiIconTex = null;
    //是否启用取消按钮，镶嵌取消装备的时候打开
    private bool BCancelBtnEnable {
        // Only the button's active state changes; its click handler is wired once in Start.
        set {
            if (m_cancelButton != null) {
                m_cancelButton.SetActive(value);
            }
        }
    }

    [SerializeField]//符文node
    private GameObject m_ranDianParent = null;
    [SerializeField]//符文
    private GameObject m_ranDianObj = null;

    [SerializeField]/// 属性比较图标setactive
    private UISprite m_CompareSpr = null;
    /// <summary>
    /// Shown when the row's item is already chosen in the open panel; its text is localized in
    /// InitLabs.
    /// </summary>
    [SerializeField] private UILabel m_selTip = null;       //当前选中的道具提示
    [SerializeField]//等级
    private UILabel m_itemLv = null;
    [SerializeField]//符文数量
    private UILabel m_radianLab = null;
    /// <summary>
    /// 需不需要显示比较图标
    /// </summary>
    private bool BShuxingCompare {
        set {
            if (m_CompareSpr != null) {
                m_CompareSpr.enabled = value;
            }
        }
    }
    /// <summary>
    /// 比较图标改变的时候应该改变改变图标sprite
    /// </summary>
    private string StrShuxingCompare {
        set {
            if (m_CompareSpr != null) {
                m_CompareSpr.spriteName = value;
            }
        }
    }

    private bool BSelTipEnable {
        set {
            if (m_selTip != null) {
                m_selTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// Six labels for special attributes. SetInfobyEquip fills the first m_iCountEndAttr of them
    /// and blanks the rest, and gem-type items overwrite slots 0 to 3.
    /// </summary>
    [SerializeField]
    private UILabel[] m_oTeshuAttr = new UILabel[6];

    /// <summary>
    /// Slot 0 holds the set name and slots 1 to 3 hold the three set bonus lines written by
    /// ShowTaozhuangInfo.
    /// </summary>
    [SerializeField]
    private UILabel[] m_TaozhuangAttr = new UILabel[6];
    #endregion

    //能否点击
    private bool m_CanClick = true;
    //部件
    private GameObject m_itemSlot = null;
    //物品实例	
    private CIsObject m_cObj = null;
    //已经选中的物品实例
    private CIsObject m_cSelObj = null;
    //药水镶嵌
    private IcAutoSetPotionUI m_potionUI = null;

    //次节点，用来控制碰撞器
    [SerializeField]
    private GameObject m_parent = null;
    //节点的碰撞器
    private BoxCollider m_curBoxCollider = null;
    /// <summary>
    /// Both the set button and the set panel flip this flag; Start applies its initial false value
    /// to the panel.
    /// </summary>
    private bool isOpenTaozhuang = false;
    //部件实例
    private GameObject m_goItemSlot = null;
    //特殊属性标签的原始位置
    private Vector3[] m_oTeshuBasePos = null;
    //符文数量标签的原始位置
    private Vector3? m_radianLabBasePos = null;

    /// <summary>
    /// Atlas for the rune sprites, which start at frame "ran_00" and animate through names with the
    /// "ran_" prefix.
    /// </summary>
    [SerializeField]
    private UIAtlas m_ranAtlas = null;

    // 包含宝石的标记
    [SerializeField]
    private GameObject m_BaoshiHaveObj = null;

    // 套装和再选择
    [SerializeField]
    private UILabel m_TaozhuangLab = null;
    [SerializeField]
    private UILabel m_RandianLab = null;

    /// <summary>
    /// 用于外面刷新点击道具时候的回调
    /// </summary>
    public delegate void OnCallBack(CIsObject cObj, bool bSel);
    /// <summary>
    /// Invoked with bSel true when the row is clicked and with false when the cancel button is
    /// pressed.
    /// </summary>
    public event OnCallBack onCallBack;
    /// <summary>
    /// 更新选中的饰品信息
    /// </summary>
    public void UpdateItem( CIsObject cObj, CIsObject cSelObj, CIsObject cCompareObj, int itypeId) {
        // The objects are stored before the early returns, so a null cObj also clears m_cObj and
        // OnClick then ignores clicks.
        BCancelBtnEnable = false;
        m_cObj = cObj;
        m_cSelObj = cSelObj;
        //获得背包饰品部件
        if (m_itemSlot == null) {
            // The slot prefab is looked up only while the cached reference is null, so a failed
            // lookup is retried on the next call.
            m_itemSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }
        //不存在退出
        if (m_itemSlot == null) {
            return;
        }
        //如果饰品实例不存在
        if (cObj == null) {
            return;
        }
        // Text and labels are filled before the slot child is set up, so they still update when
        // the slot lacks an IcSlot component.
        SetInfobyEquip( itypeId );
        // Adds the slot child on the first call and reuses it afterwards.
        GameObject goItemSlot = m_goItemSlot != null ? m_goItemSlot : CUtil.AddChild(m_parent, m_itemSlot);
        m_goItemSlot = goItemSlot;
        IcSlot item = null;
        if (goItemSlot != null) {
            item = goItemSlot.GetComponent<IcSlot>();
            if (item != null) {
                item.ServedObj = cObj;
                item.IsEnable = false;
            }
        }
        //获得碰撞盒
        if (m_curBoxCollider == null) {
            // m_CanClick is changed below only when this object carries a BoxCollider.
            m_curBoxCollider = GetComponent<BoxCollider>();
        }

        BCancelBtnEnable = false;//关闭取消装备按钮
        // When the row shows the object already selected, the cancel button appears, the selection
        // tip hides and clicking is blocked; for example cObj == cSelObj gives cancel on and
        // m_CanClick false.
        if (cSelObj != null) {
            if (cObj == cSelObj) {
                BCancelBtnEnable = true;//开启取消装备按钮
            }
            else {
                BCancelBtnEnable = false;//关闭取消装备按钮
            }

            if (cObj == cSelObj) {
                BSelTipEnable = false;
            }

            if (m_curBoxCollider != null) {
                m_CanClick = (cObj == cSelObj) ? false : true;
            }
        }
        // The first manager that exists decides, in this order. Only the first three set isSel.
        // The mosaic and treasure cases hide the whole row when the count is zero or less and
        // otherwise show the count on the slot.
        bool isSel = false;
        if (IcCommonUIManager.Instance.SystemPanelManage != null) {
            isSel = IcCommonUIManager.Instance.SystemPanelManage.IsSelectPotish(cObj);
        }
        else if (IcCommonUIManager.Instance.CastPanelManage != null) {
            isSel = IcCommonUIManager.Instance.CastPanelManage.IsSelectCrystal(cObj);
        }
        else if (IcCommonUIManager.Instance.IcHechengUiManage != null) {
            isSel = IcCommonUIManager.Instance.IcHechengUiManage.IsSelectCrystal(cObj);
        }
        //镶嵌页面不显示已镶嵌物品
        else if (IcCrystalMosaic.Instance != null) {
            int count = IcCrystalMosaic.Instance.GetNum(cObj);
            if (count <= 0) {
                gameObject.SetActive(false);
            }
            else {
                item.Num = count;
            }


        }
        //探宝斗转星移不显示已镶嵌物品
        else if (IcTreasureHopFree.Instance != null) {
            int count = IcTreasureHopFree.Instance.GetNum(cObj);
            if (count <= 0) {
                gameObject.SetActive(false);
            }
            else {
                item.Num = count;
            }
        }
        
        //已选中
        if (isSel) {
            BSelTipEnable = true;
            if (m_curBoxCollider != null) {
                m_CanClick = false;
            }
        }
        else {
            BSelTipEnable = false;
            if (m_curBoxCollider != null) {
                m_CanClick = true;
            }
        }
        // Comparison runs last and uses m_cObj, which was stored at the top.
        CompareShuxing(cCompareObj);
    }
    // 与已装备物品比较（将两件物品的主属性进行比较）
    private void CompareShuxing(CIsObject cCompareObj) {
        // Without an item to compare, the comparison icon is hidden.
        if (cCompareObj == null) {
            BShuxingCompare = false;
        }
        else {
            BShuxingCompare = true;

            // Attribute slots 3 and 4 are read from both items' data.
            int attr1 = this.m_cObj.m_oData.GetAttr(3);
            int attr2 = this.m_cObj.m_oData.GetAttr(4);
            int attr3 = cCompareObj.m_oData.GetAttr(3);
            int attr4 = cCompareObj.m_oData.GetAttr(4);

            int difference = 0;
            // Only the shown item's attribute types are checked. The two values are averaged with
            // integer division: 10 and 20 give 15, 12 and 14 give 13, so the difference of 2 shows
            // "JTGreen01_01" with its animation on; a negative difference shows "icon_018" still,
            // and a zero difference hides the icon.
            if (this.m_cObj.m_pItem.m_iRoleAttr1 == (int)ERoleAttr.ERA_Min_Atk
                && this.m_cObj.m_pItem.m_iRoleAttr2 == (int)ERoleAttr.ERA_Max_Atk) {
                difference = (attr1 + attr2) / 2 - (attr3 + attr4) / 2;
                if (difference < 0) {
                    StrShuxingCompare = "icon_018";
                    // Turning the NGUI sprite animation off keeps the static sprite name from
                    // being swapped for animation frames.
                    UISpriteAnimation anim = m_CompareSpr.GetComponent<UISpriteAnimation>();
                    if (anim != null) {
                        anim.enabled = false;
                    }


                }
                else if (difference > 0) {
                    StrShuxingCompare = "JTGreen01_01";
                    UISpriteAnimation anim = m_CompareSpr.GetComponent<UISpriteAnimation>();
                    if (anim != null) {
                        anim.enabled = true;
                    }
                }
                else {
                    BShuxingCompare = false;
                }
            }
            else {
                BShuxingCompare = false;
            }
        }
    }


    /// <summary>
    /// itype为1的时候则是装备，itype为2的时候则是道具
    /// </summary>
    /// <param name="itype"></param>
    private void SetInfobyEquip( int itype ) {
        // A missing item or data returns before any label is written, so the row keeps its
        // previous text.
        CIsItem item = m_cObj.QueryItem();
        if (item == null) {
            return;
        }
        CIsData data = m_cObj.QueryData();
        if (data == null) {
            return;
        }

        ItemName = m_cObj.QualityName;
        // Required level is white when the main role's level reaches it and red otherwise; for
        // example, level 30 against 35 gives a red "Lv. 35".
        int value = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL);
        int needlv = item.m_iUseLvl;
        m_itemLv.color = value >= needlv ? Color.white : Color.red;
        m_itemLv.text = string.Format("Lv. {0}", needlv);
        if (itype == 1) {
            // Equipment shows the attribute panel, rune node, equipped marker and set button, and
            // hides the description label.
            SetYesOrNo( false );


            //主属性
            if (item.m_iRoleAttr1 == (int)ERoleAttr.ERA_Min_Atk && item.m_iRoleAttr2 == (int)ERoleAttr.ERA_Max_Atk) {
                int max = 0;
                int min = 0;
                bool isChange = data.GetAttrNumTow(out min, out max, item);
                if (isChange) {
                    itemifo = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1), min, max);
                }
                else {
                    itemifo = string.Format("[ceb089]{0}:{1}~{2}", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1), min, max);
                }
                // This compares enum positions, so every type declared after EIS_JinBiShop shows
                // its description instead of the range.
                if ((int)item.m_eType > (int)EIsType.EIS_JinBiShop) {
                    string info = item.Description;
                    itemifo = info;
                }
                if (m_ranDianObj.activeSelf) {
                    m_RandianExpSli.gameObject.SetActive(true);
                }

            }
            else {
                // Other items get one line per positive role attribute. When GetAttrNumTow fails,
                // the raw values of slots 3 and 4 are shown, and the text is cleared when neither
                // attribute is positive.
                int attrValue1 = 0;
                int attrValue2 = 0;
                bool bGotAttrs = data.GetAttrNumTow(out attrValue1, out attrValue2, item);
                if (bGotAttrs) {
                    if (item.m_iRoleAttr1 > 0) {
                        itemifo = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1), attrValue1);
                    }
                    if (item.m_iRoleAttr2 > 0) {
                        itemifo = string.Format("{0}\n[ceb089]{1}:[-]  [FF64FF]{2}[-]", m_itemifo.text, CRoleDefine.GetRoleAttrString(item.m_iRoleAttr2), attrValue2);
                    }
                }
                else {
                    if (item.m_iRoleAttr1 > 0) {
                        itemifo = string.Format("[ceb089]{0}:[-]  {1}", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1), data.GetAttr(3));
                    }
                    if (item.m_iRoleAttr2 > 0) {
                        itemifo = string.Format("{0}\n[ceb089]{1}:[-]  {2}", m_itemifo.text, CRoleDefine.GetRoleAttrString(item.m_iRoleAttr2), data.GetAttr(4));
                    }
                    if (item.m_iRoleAttr1 <= 0 && item.m_iRoleAttr2 <= 0) {
                        itemifo = string.Empty;
                    }
                }
                if (m_ranDianObj.activeSelf) {
                    m_RandianExpSli.gameObject.SetActive(false);
                }
            }
            // Special attributes are written only for counts from 1 to 6. For a count of 2, labels
            // 2 to 5 are blanked and labels 0 and 1 are filled.
            if (data.m_iCountEndAttr > 0) {
                if (data.m_iCountEndAttr <= 6) {
                    // Base positions are captured once, on the first call, so later shifts can
                    // always be undone against them.
                    if (m_oTeshuBasePos == null) {
                        m_oTeshuBasePos = new Vector3[m_oTeshuAttr.Length];
                        for (int i = 0; i < m_oTeshuAttr.Length; i++) {
                            m_oTeshuBasePos[i] = m_oTeshuAttr[i].transform.localPosition;
                        }
                    }
                    for (int i = data.m_iCountEndAttr; i < m_oTeshuAttr.Length; i++) {
                        m_oTeshuAttr[i].text = string.Empty;
                    }
                    for (int i = 0; i < data.m_iCountEndAttr; i++) {
                        string str = data.m_endAttr[i].GetStrInfo();
                        Vector3 pos = m_oTeshuBasePos[i];
                        // A row with a negative id gets the single gem marker 9 units right of the
                        // base position and its label moved 27 units right. Because there is one
                        // marker, the last such row decides where it sits.
                        if (data.m_endAttr[i].m_iId < 0) {
                            if (m_BaoshiHaveObj == null) {
                                continue;
                            }
                            m_BaoshiHaveObj.SetActive(true);
                            // Reparenting puts the marker in the same local space as the labels,
                            // so the offsets above line up.
                            m_BaoshiHaveObj.transform.parent = m_oTeshuAttr[i].transform.parent;
                            m_BaoshiHaveObj.transform.localPosition = new Vector3(pos.x + 9.0f, pos.y, pos.z);
                            m_oTeshuAttr[i].transform.localPosition = new Vector3(pos.x + 27.0f, pos.y, pos.z);
                        }
                        else {
                            if (m_BaoshiHaveObj != null) {
                                m_BaoshiHaveObj.SetActive(false);
                                // Writes back the label's original position.
                                m_oTeshuAttr[i].transform.localPosition = pos;
                            }
                            
                        }
                        if (str == string.Empty) {
                            m_oTeshuAttr[i].text = string.Empty;
                        }
                        else {
                            m_oTeshuAttr[i].text = data.m_endAttr[i].GetStrInfo();
                        }

                    }
                }

            }
            else {
                // With no special attributes, all six labels are blanked and the gem marker is
                // hidden.
                for (int i = 0; i < m_oTeshuAttr.Length; i++) {
                    m_oTeshuAttr[i].text = string.Empty;
                }
                m_BaoshiHaveObj.SetActive(false);
            }
            //刷新符文
            int dataAttrTaoZhuang = data.GetAttr(7);
            // SetRandian can hide the rune node again for non-gem items after SetYesOrNo showed
            // it.
            SetRandian();
            // 显示已装备或未装备图片
            SetAlreadyOrNot();

            // The set button appears only when attribute slot 7 is positive, the same slot
            // ShowTaozhuangInfo looks up.
            if (dataAttrTaoZhuang > 0) {
                m_TaozhuangBtn.SetActive(true);
            }
            else {
                m_TaozhuangBtn.SetActive(false);
            }

            //如果是绝版符文或者宝器石直接显示描述
            if (item.m_eType == EIsType.EIS_Baolie_FM || item.m_eType == EIsType.EIS_Baolie_PSTONE) {
                string info = item.Description;
                itemifo = info;
                int attr1 = item.m_iAttrNum1.Min;
                int attr2 = item.m_iAttrNum1.Max;

                CIsObjectAttr p_FirName = CGameWorld.GetItemManager().FindObjectAttr(attr1);
                //这里应该用DataChar的GetStrInfoByGem()函数
                if (p_FirName != null) {
                    CIsAttrData attr = new CIsAttrData();
                    attr.SetAttr(p_FirName.m_iAttrNum.Min, p_FirName, 0);
                    if (attr == null)
                        return;
                    m_oTeshuAttr[0].text = attr.GetStrInfoByGem();
                }
                CIsObjectAttr p_SecName = CGameWorld.GetItemManager().FindObjectAttr(attr2);
                if (p_SecName != null) {
                    CIsAttrData attr = new CIsAttrData();
                    attr.SetAttr(p_SecName.m_iAttrNum.Min, p_SecName, 0);
                    if (attr == null)
                        return;
                    m_oTeshuAttr[1].text = attr.GetStrInfoByGem();
                }
                m_oTeshuAttr[2].text = string.Empty;
                m_oTeshuAttr[3].text = string.Empty;
           }
        }
        else if (itype == 2) {
            // Props show the description label instead of the attribute panel, and the main text
            // becomes the quality name. Type ids other than 1 and 2 only update the name and
            // level.
            SetYesOrNo( true );
            itemifo = m_cObj.QualityName;
            m_daojuShuxinLab.text = item.Description;
            m_BaoshiHaveObj.SetActive(false);
        }
    }

    // 显示已装备或未装备图片
    private void SetAlreadyOrNot() {
        // Matches are by reference. The main role's equipment is searched first, then the servants
        // from GetServantList(true).
        bool isHave = false;
        List<IcRole> listIcServant = new List<IcRole>();

        IcRole icrole = null;
        //遍历主角装备
        CIsEquipmentBox equipBox = CGameWorld.MainRole().GetEquipBox();
        if (equipBox != null) {
            CIsObject[] msObject = equipBox.GetAllItem();
            for (int i = 0; i < msObject.Length; i++) {
                if (msObject[i] == m_cObj) {
                    isHave = true;
                    icrole = CGameWorld.MainRole();
                    break;
                }
            }
        }

        if (!isHave) {
            //遍历董事装备
            listIcServant = CGameWorld.MainRole().GetServantList(true);
            for (int j = 0; j < listIcServant.Count; j++) {
                CIsEquipmentBox equipBox1 = listIcServant[j].GetEquipBox();
                CIsObject[] msObject = equipBox1.GetAllItem();
                // The break leaves only the inner loop, so the scan goes on through the remaining
                // servants.
                for (int i = 0; i < msObject.Length; i++) {
                    if (msObject[i] == m_cObj) {
                        isHave = true;
                        icrole = listIcServant[j];
                        break;
                    }
                }
            }
        }

        // The player's icon is an atlas sprite, while a servant's icon is a texture loaded from
        // "uipic/Servant/" plus its icon name.
        if (isHave) {
            m_alreadyZhuangbei.SetActive(true);

            //如果在玩家身上
            if (icrole != null) {
                if (icrole.IsPlayer()) {
                    m_alreadyZhuangbeiIcon.gameObject.SetActive(true);
                    m_alreadyZhuangbeiIcon.spriteName = icrole.IconSprite;//背景
                    m_alreadyZhuangbeiIconTex.gameObject.SetActive(false);
                }
                else {
                    m_alreadyZhuangbeiIcon.gameObject.SetActive(false);
                    m_alreadyZhuangbeiIconTex.gameObject.SetActive(true);
                    string picName = icrole.IconSprite;
                    string path = string.Format("uipic/Servant/{0}", picName);
                    MyTxtResources.GetTmpPicCopy(path, m_alreadyZhuangbeiIconTex);
                }
            }
        }
        else {
            m_alreadyZhuangbei.SetActive(false);
        }
    }
	//刷新符文
	private void SetRandian(){
		CIsItem item = m_cObj.QueryItem();
		if ( item == null ) {
			return;
		}
		CIsData data = m_cObj.QueryData();
		if ( data == null ) {
			return;
		}
        // Only items whose attribute slot 2 equals EIS_Gem show runes; others hide the node and
        // return before the experience bar is touched.
        if (data.GetAttr(2) != (int)EIsType.EIS_Gem) {
            m_ranDianObj.SetActive( false );
            return;
        }
		// Slot 6 holds the rune count. A count of 3 gives three animated sprites, and 8 gives one
		// sprite plus an "x8" label.
		int runeCount = data.GetAttr( 6 ); 
		if( runeCount > 0 ){
			// Old sprites are removed first so repeated refreshes do not pile up children.
			CUtil.DeleteAllChildren(m_ranDianParent);
            m_ranDianObj.SetActive( true );
			UISprite sprite = NGUITools.AddSprite(m_ranDianParent, m_ranAtlas, "ran_00");
			if( sprite != null ){
				sprite.pivot = UIWidget.Pivot.Left;
				sprite.cachedTransform.localPosition = new Vector3(0, 0, 0);
				sprite.MakePixelPerfect();
                sprite.GetComponent<UIWidget>().depth = 2;
				UISpriteAnimation anim = sprite.gameObject.AddComponent<UISpriteAnimation>();
				if(anim != null){
					anim.framesPerSecond = 10;
					anim.namePrefix = "ran_";
				}
                
				// Up to five runes are drawn as separate animated sprites, the first one above
				// plus runeCount-1 more here. Six or more show one sprite and an "xN" count
				// label instead.
				if( runeCount < 6 ){
					for( int i = 1; i < runeCount;i ++ ){
						sprite = NGUITools.AddSprite(m_ranDianParent, m_ranAtlas, "ran_00");
						if( sprite != null ){
							sprite.pivot = UIWidget.Pivot.Left;
							sprite.cachedTransform.localPosition = new Vector3(0, 0, 0);
							sprite.MakePixelPerfect();
                            sprite.GetComponent<UIWidget>().depth = 2; 
							anim = sprite.gameObject.AddComponent<UISpriteAnimation>();
							if(anim != null){
								anim.framesPerSecond = 10;
								anim.namePrefix = "ran_";
							}
						}
					}
                    m_radianLab.gameObject.SetActive( false );
				}
				else{
                    // Places the count label 15 units right of its original position.
                    if (m_radianLabBasePos == null) {
                        m_radianLabBasePos = m_radianLab.transform.localPosition;
                    }
                    m_radianLab.transform.localPosition = new Vector3(m_radianLabBasePos.Value.x + 15.0f, m_radianLabBasePos.Value.y, 0.0f);
                    m_radianLab.gameObject.SetActive( true );
                    m_radianLab.text = string.Format( "x{0}", runeCount );
				}
                
			}
		}
		else{
            // With no runes the node stays visible and the count label text becomes "0"; its
            // active state is left as it was.
            CUtil.DeleteAllChildren(m_ranDianParent);
            m_ranDianObj.SetActive( true );
            m_radianLab.text = string.Format( "{0}", 0 );
		}

        // Level comes from slot 1 and is capped at 19 before indexing the growth table; for
        // example, level 25 reads entry 19.
        int level = data.GetAttr(1);
        if (level >= 20) {
        level = 19;
        }
        int exp = data.GetAttr(5);

        int needExp = CGameWorld.GetItemManager().g_iChengZhangExp[level];
        // A required value of zero or less leaves the slider and label as they were. Otherwise 30
        // of 120 sets the slider to 0.25 and the label to "30/120".
        if (needExp > 0) {
            m_RandianExpSli.value = (float)(exp / (float)needExp);
            m_RandianExpLab.text = string.Format("{0}/{1}", exp, needExp);
        }

		//刷新符文节点的UIGrid
        m_ranDianParent.GetComponent<UIGrid>().enabled = true;
	}
	//是否显示描述还是具体的属性
    private void SetYesOrNo( bool isShow ) {
        // The attribute panel is the parent of the first special label; true shows only the
        // description label and hides everything else listed.
        m_oTeshuAttr[0].transform.parent.gameObject.SetActive( !isShow );
        m_daojuShuxinLab.gameObject.SetActive( isShow );
        m_ranDianObj.SetActive( !isShow );
        m_alreadyZhuangbei.SetActive( !isShow );
        m_TaozhuangBtn.SetActive( !isShow );
    }
    //点击事件
    void OnClick() {
        // NGUI sends OnClick to this collider's object. The click is dropped with no item or while
        // m_CanClick is false.
        if (m_cObj == null) {
            return;
        }
        
        if (!m_CanClick) {
            return;
        }

        onCallBack( m_cObj, true );
    }
    //button初始化
    void Start() {
        //取消装备按钮的消息
        if (m_cancelButton != null) {
            // Assignment replaces any handler already on the cancel button, while the set handlers
            // below are added to existing ones.
            UIEventListener.Get(m_cancelButton).onClick = TriggerCancelButton;
        }
        //套装按钮的消息
        UIEventListener.Get(m_TaozhuangBtn).onClick += TaozhuangBtnClick;
        UIEventListener.Get(m_TaozhuangObj).onClick += TaozhuangObjClick;
        m_TaozhuangObj.SetActive(isOpenTaozhuang);
        InitLabs();
    }

    void InitLabs() {
        // All four texts come from Language.Get keys.
        m_RandianLab.text = string.Format("{0}：", Language.Get("Lightlife"));

        m_TaozhuangLab.text = Language.Get("TextBtnTaozhuang");
        m_selTip.text = Language.Get("Text_HasChoose");
        m_cancelButton.transform.FindChild("cancel").GetComponent<UILabel>().text = Language.Get("CrystalMosaic_4");
    }

    void TaozhuangBtnClick(GameObject go) {
        if (go == null) {
            return;
        }
        // Opening the panel also refreshes its text; m_cObj must already be set by UpdateItem.
        if (isOpenTaozhuang) {
            isOpenTaozhuang = false;
        }
        else {
            isOpenTaozhuang = true;
        }
        m_TaozhuangObj.SetActive(isOpenTaozhuang);
        ShowTaozhuangInfo();
    }

    /// <summary>
    /// Clicking the open panel flips the flag back and hides it without refreshing its text.
    /// </summary>
    void TaozhuangObjClick(GameObject go) {
        if (go == null) {
            return;
        }
        if (isOpenTaozhuang) {
            isOpenTaozhuang = false;
        }
        else {
            isOpenTaozhuang = true;
        }
        m_TaozhuangObj.SetActive(isOpenTaozhuang);
    }

    void ShowTaozhuangInfo() {
        CIsItem item = m_cObj.QueryItem();
        if (item == null) {
            return;
        }
        CIsData data = m_cObj.QueryData();
        if (data == null) {
            return;
        }
        // The set id in slot 7 picks the set entry. Its name goes in green in label 0.
        int TaozhuangVal = data.GetAttr(7);
        if (TaozhuangVal > 0) {
            stTaoZhuang taoZhuang = CGameWorld.GetItemManager().GetTaoZhuang(TaozhuangVal);
            if (taoZhuang != null) {

                m_TaozhuangAttr[0].text = IcColorDB.GetColorFormatStr(Color.green, taoZhuang.m_strName);
                //计算套装装备个数
                int buleCount = 0;
                CIsEquipmentBox equipBox = CGameWorld.MainRole().GetEquipBox();
                if (equipBox != null) {
                    buleCount = equipBox.UpTaoZhuang(TaozhuangVal) - 2 + 1;     //需求套装数量
                }
                
                //遍历3个套装的属性描述
                string taoZhuangInfo = " ";
                for (int j = 0; j < 3; j++) {
                    taoZhuangInfo = " ";
                    if (taoZhuang.m_pInfo[j] != null && taoZhuang.m_pInfo[j].m_pAttr != null) {
                        // The bonus description is used as a format string with m_iValid filling
                        // its placeholder; a missing entry leaves a single space.
                        taoZhuangInfo = string.Format(taoZhuang.m_pInfo[j].m_pAttr.m_szDescription, taoZhuang.m_pInfo[j].m_iValid);
                    }

                    if (j < buleCount) {
                        m_TaozhuangAttr[j + 1].text = IcColorDB.GetColorFormatStr(Color.green, taoZhuangInfo);
                    }
                    else {
                        m_TaozhuangAttr[j + 1].text = IcColorDB.GetColorFormatStr(Color.gray, taoZhuangInfo);
                    }
                }
            }
        }
    }

    void TriggerCancelButton(GameObject go) {
        // Cancel reports bSel false for the row's item only when a selected object was passed to
        // UpdateItem.
        if (m_cSelObj == null) {
            return;
        }
        onCallBack( m_cObj, false );
    }
    ///添加回调事件
    public void AddCallBack( OnCallBack p ) {
        // Null delegates are ignored, so only real handlers are added to the event.
        if (p != null) {
            onCallBack += p;
        }
    }
    // 删除回调
    public void RemoveCallBack( OnCallBack p ) {
        // Removing a handler that was never added leaves the event unchanged.
        if (p != null) {
            onCallBack -= p;
        }
    }

    void OnDestroy() {
        if (m_alreadyZhuangbeiIconTex != null) {
        }
    }
}
