/*
 * Drives the equipment strengthening window: the player fills an equipment slot and up to four
 * material slots, and the window shows cost, success rate, growth progress, fail-point progress
 * and point icons for the chosen item, then sends a strengthen request. The shared array
 * m_itemCobjs holds the selection; indices 0-3 are materials and index 4 is the equipment. Start
 * wires the click handlers and labels. SetStartInfo must then run to build the slot widgets and
 * preselect a weapon. After that, clicks open an item list panel whose callback OnSelItemCallBack
 * writes into the array and refreshes the info through UpdateItemInfo or UpdateStrengthInfo. The
 * strength button runs a chain of checks that may consume an item through a confirm dialog instead
 * of sending the request, and RefreshQiangHuaResult plays the success or failure effect for a
 * given result code.
 */
using UnityEngine;
using System.Collections;

// [子系统]强化界面UI
public class IcCastStrengthUI : MonoBehaviour
{
    /// <summary>
    /// Covers all six Button_type entries, the strength button included, and bounds the loops that
    /// register and remove click handlers.
    /// </summary>
    private const int MAX_BUTTON_NUM = 6;
    /// <summary>
    /// Slot-backed positions are the four materials plus the equipment; the strength button has no
    /// slot, and SetItemTween also stops at this count.
    /// </summary>
    private const int MAX_SLOT_NUM = 5;
    /// <summary>
    /// Negative spacing makes consecutive point sprites overlap: each step is the sprite width
    /// minus 20 pixels.
    /// </summary>
    private const int RANDIAN_SPACING = -20;	// 瑞恩点间隔


    [UnityEngine.SerializeField]
    private UILabel m_lvluplab;	//说明文本
    [UnityEngine.SerializeField]
    private GameObject m_GuizeBtn;//规则按钮
    [UnityEngine.SerializeField]
    private UISlider m_ZhufuzhiSLi;//祝福值进度条
    [UnityEngine.SerializeField]
    private UILabel m_ZhufuzhiLab;//祝福值文本
    [UnityEngine.SerializeField]
    private TweenAlpha   m_jinseScale;
    [UnityEngine.SerializeField]
    private UITexture m_mainTexture;

    /// <summary>
    /// Holds the return value of MyTxtResources.GetTmpPic; OnDestroy unloads the texture itself
    /// only when this is false.
    /// </summary>
    private bool m_bloadingBgUpdate = false;
    /// <summary>
    /// Set by UseItem and read later by Sure once the confirm dialog is accepted, so the two calls
    /// share the item through this field.
    /// </summary>
    private CIsObject m_ExpCis = null;
    /// <summary>
    /// Set by Sure after an item is used; the next UpdateItemInfo call then skips ClearInfo once,
    /// keeps the chosen materials, and resets the flag.
    /// </summary>
    private bool m_bUseItem = false;
    /// <summary>
    /// Created on the first SetEffect call and only restarted on later calls.
    /// </summary>
    private IcEffectFixPosition pleidianEffect = null;
    /// <summary>
    /// Set only by ShowAlreadyWespeon; once true, InitItemSlots returns immediately.
    /// </summary>
    private bool bShowFirstSlot = false;

    // 所有控件
    // [原料]1/2/3/4、[当前选中装备]、
    private enum Button_type
    {
        EBT_SelMat01 = 0,	// 原料1   
        EBT_SelMat02,		// 原料2
        EBT_SelMat03,		// 原料3
        EBT_SelMat04,		// 原料4
        EBT_SelEquip,		// 当前选中装备
        EBT_StrengthButton,	// 确定按钮

        EBT_Button_Max,
    }

    /// <summary>
    /// Indexed by Button_type, so the order of the enum must match the order of the serialized
    /// buttons.
    /// </summary>
    [UnityEngine.SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)Button_type.EBT_Button_Max];	// 所以按钮数组，上面是这鬼东西的排头名   

    [UnityEngine.SerializeField]
    private UILabel m_Randianlab;	//瑞恩点文本
    [UnityEngine.SerializeField]
    private UILabel m_Zhanshilab;	//展示图文本
    [UnityEngine.SerializeField]
    private UILabel m_QianghuabtnLab;	//确定按钮文本
    [UnityEngine.SerializeField]
    private UILabel m_ruleLab;		//规则文本


    /// <summary>
    /// The slot the current click or list selection targets, -1 until the first click; the strength
    /// button stores 5, which ShowItemList and OnSelItemCallBack reject.
    /// </summary>
    private int m_iSelIndex = -1;
    private GameObject m_itemSlot = null;
	/// <summary>
	/// Slot widgets are created by InitItemSlots under the first five buttons and share their index
	/// with m_itemCobjs.
	/// </summary>
	private IcSlot[] m_slots = new IcSlot[MAX_SLOT_NUM];

    /// <summary>
    /// Null means the slot is empty; the success rate, the strengthen packet and the selection
    /// checks all read from this array.
    /// </summary>
    private CIsObject[] m_itemCobjs = new CIsObject[MAX_SLOT_NUM];	// 记录所放置的装备

    [UnityEngine.SerializeField]
    private string m_assetPath;

    [UnityEngine.SerializeField]
    private GameObject m_listParent;

    /// <summary>
    /// Keeps the ismedicine flag across the asynchronous prefab load so OnCallBack can pass it on
    /// to ShowItemList.
    /// </summary>
    private bool m_BisMate = false;

    /// <summary>
    /// The list panel prefab; it stays null until the first asynchronous load completes, and
    /// LoadAsset uses that null to decide whether to load.
    /// </summary>
    private GameObject m_selItemInfoPrefab = null;
    /// <summary>
    /// Filter and item type for the list panel, set by TriggerButtonEvent just before LoadAsset.
    /// </summary>
    private EFilterType m_filter;
    private EIsType m_eType;
    private CIsObject m_selCobj;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_itemInfoParent;// 选中装备的道具信息的父节点
    private GameObject m_itemInfo;// 选中装备的道具信息
    /// <summary>
    /// Instantiated lazily under m_itemInfoParent by UpdateItemInfo; ClearInfo nulls it after
    /// deleting its object so the next selection creates a fresh one.
    /// </summary>
    private IcItemInfoUI m_QianghuaItem = null; //强化之后道具信息
    private IcEffectFixPosition m_pBtnEffect = null;

    [UnityEngine.SerializeField]
    private GameObject m_effectParent;//播放特效的父节点
    [UnityEngine.SerializeField]
    private GameObject m_ExpManEffect;	//经验条满了之后要播的特效

    /// <summary>
    /// These effect handles are reused: once created, a later play calls Delete and PlayEffect on
    /// the same handle instead of creating another.
    /// </summary>
    private IcEffectFixPosition pQianghuaSuccess = null;
    private IcEffectFixPosition pQianghuaFaied = null;//强化成功或失败的特效
    private IcEffectFixPosition pZhufuMan = null;//祝福值满的特效

    [UnityEngine.SerializeField]
    private UILabel m_successRate;					// 成功率
    [UnityEngine.SerializeField]
    private UILabel m_coinNum;						// 消耗的金币
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_ranDianParent; // 瑞恩点的父节点
    [UnityEngine.SerializeField]
    private UIAtlas m_ranAtlas;						// 瑞恩点的图集
    [UnityEngine.SerializeField]
    private UIFont m_font;							// 字体
    [UnityEngine.SerializeField]
    private UISlider m_slider;						// 经验条
    [UnityEngine.SerializeField]
    private UILabel m_exp;							// 经验显示

    /// <summary>
    /// The four setters below are write-only and do nothing when their widget is not assigned.
    /// </summary>
    private string SuccessRate
    {
        set
        {
            if (m_successRate != null)
            {
                m_successRate.text = value;
            }
        }
    }
    private string CoinNum
    {
        set
        {
            if (m_coinNum != null)
            {
                m_coinNum.text = value;
            }
        }
    }
    private float SliderVal
    {
        set
        {
            if (m_slider != null)
            {
                m_slider.value = value;
            }
        }
    }
    private string Exp
    {
        set
        {
            if (m_exp != null)
            {
                m_exp.text = value;
            }
        }
    }
     
    // 初始化按钮
    void InitButtons()
    {
        //[原料1]、[原料2]、[原料3]、[原料4]、[当前选中装备]按钮、[强化]按钮及[规则]按钮加入监听
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Get with index i makes onClickIndex report i back, and TriggerButtonEvent casts
                // it to Button_type; OnDestroy removes exactly these handlers.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
        UIEventListener.Get(m_GuizeBtn, -1).onClick += GuizeClick;
    }

    //设置背景图片
    void SetPic()
    {
        // Loads the background picture into m_mainTexture and keeps the returned flag for
        // OnDestroy.
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Active/bg_007", m_mainTexture);
    }

    void OnDestroy()
    {
        // 去掉注册的事件
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
        // The rule button is registered with index -1 and plain onClick, so it never reaches
        // TriggerButtonEvent.
        UIEventListener.Get(m_GuizeBtn, -1).onClick -= GuizeClick;

        // 窗口关闭时，清空上次记录的装备
        IcCommonUIManager.Instance.m_czRecordRole = null;
        // Clearing both recorded values means the next opening of the window falls back to the
        // currently equipped weapon in InitItemSlots.
        IcCommonUIManager.Instance.m_czRecordCobj = null;

        if (m_mainTexture != null)
        {
            // The texture is unloaded only when GetTmpPic returned false; in both cases the
            // reference is dropped.
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_mainTexture.mainTexture);
            }
            m_mainTexture.mainTexture = null;
            m_mainTexture = null;
        }
    }

    // 规则的点击事件
    private void GuizeClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // The rule script path ends with the integer value of ESS_QiangHua.
        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", ((int)EStateSite.ESS_QiangHua)));
    }
    // 事件触发
    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        // Stored before the switch so the list panel and its callback act on the clicked slot.
        m_iSelIndex = iIndex;
        switch ((Button_type)iIndex)
        {
            case Button_type.EBT_SelMat01:
            case Button_type.EBT_SelMat02:
            case Button_type.EBT_SelMat03:
            case Button_type.EBT_SelMat04:
            {
                // 选择原料
                // 精灵之泪
                const int iXqlTypeId = 20021;

                int iXuanzhongId = (int)Button_type.EBT_SelEquip;
                CIsObject cObj = m_itemCobjs[iXuanzhongId];
                // Materials can only be picked after an equipment item is in slot 4.
                if (cObj == null)
                {
                    IcMessageQueue.PushMessage(Language.Get("ChooseTheNeedToStrengthenEquipment"));
                    return;
                }

                CIsContainer back = CGameWorld.MainRole().GetBackPack();
                if (back == null)
                {
                    return;
                }

                bool bNoTear = true;
                // Checks the four consecutive type ids 20021 through 20024; owning any one of them
                // is enough to open the list.
                for (int i = iXqlTypeId; i <= iXqlTypeId + 3; i++)
                {
                    int iCountOwn = back.Count(i);
                    if (iCountOwn > 0)
                    {
                        bNoTear = false;
                    }
                }
                if (bNoTear)
                {
                    if (IcCommonUIManager.Instance != null)
                    {
                        // With none of the four owned, the quick-buy window opens for the first id
                        // instead of the list.
                        IcCommonUIManager.Instance.BuyQuick(iXqlTypeId);
                    }
                }
                else
                {
                    m_filter = EFilterType.EFT_EType;
                    m_eType = EIsType.EIS_ELF_TEAR;

                    // true makes ShowItemList open the panel with the EIT_XiLian choose type.
                    LoadAsset(true);
                }
                break;
            }
            case Button_type.EBT_SelEquip:// 当前选中装备
            {
                // 选择原料
                m_filter = EFilterType.EFT_CZ_StrengthType;
                m_eType = EIsType.EIS_Error;

                // false makes ShowItemList open the panel with the EIT_QiangHua choose type.
                LoadAsset(false);
                break;
            }
            case Button_type.EBT_StrengthButton:// 强化洗炼
            {
                // 点击强化的时候就检测次数是否够了，如果不够就弹出购买界面购买
                TriggerStrengthEvent();
            }
                break;
            default:
                break;
        }
    }

    // 强化操作
    private void TriggerStrengthEvent()
    {
        // Checks run in a fixed order: an equipment item is chosen, its level is under 20, growth
        // exp has reached the table value, the point attribute is at least 1, and finally the
        // local TryQiangHuaItem check; each failed step returns, so only one step acts per click.
        int iXuanzhongId = (int)Button_type.EBT_SelEquip;
        CIsObject cObj = m_itemCobjs[iXuanzhongId];
        if (cObj == null)
        {
            IcMessageQueue.PushMessage(Language.Get("ChooseTheNeedToStrengthenEquipment"));
            return;
        }

        int iRoleid = -1;
        // m_iEquidIn is set by InitItemSlots to -1, 0 or a role data id; -1 makes both item-use
        // branches below show a message instead.
        iRoleid = cObj.m_oData.m_iEquidIn;

        int iKlvl = cObj.m_oData.GetAttr((int)EAttrType.EAT_Lvl);
        int iKCitiyExp = cObj.m_oData.GetAttr((int)EAttrType.EAT_ChengZhangLvl);
        // Level 20 is the cap; the per-level tables below are indexed by this level.
        if (iKlvl >= 20)
        {
            IcMessageQueue.PushMessage(Language.Get("TipsEquipIsMax"));
            return;
        }
        // Required growth exp for the current level; while the item is below it, the click only
        // offers the exp item.
        int iNeedCityExp = CGameWorld.GetItemManager().g_iChengZhangExp[iKlvl];
        int iItemID = 0;
        if (iKCitiyExp < iNeedCityExp)
        {
            // 经验书
			iItemID = (int)EMedicineTypeID.EMT_IncExpMedicine;
            if (iRoleid == -1)
            {
                IcMessageQueue.PushMessage(Language.Get("InadequateExperience"));
                return;
            }
            // UseItem returns true as soon as the confirm dialog is shown, so quick-buy opens only
            // when the item is not in the backpack or there is no backpack.
            if (!UseItem(iItemID, iRoleid))
            {
                if (IcCommonUIManager.Instance != null)
                {
                    IcCommonUIManager.Instance.BuyQuick(iItemID);
                }
            }
            return;
        }

        // Material object ids in slot order, with 0 for an empty slot; built here but only sent
        // after the point check passes.
        int[] piallmat = new int[4];
        for (int i = 0; i < 4; i++)
        {
            CIsObject item = m_itemCobjs[i];
            if (item != null)
            {
                piallmat[i] = (int)item.m_oId;
            }
            else
            {
                piallmat[i] = 0;
            }
        }

        if (cObj.m_oData.GetAttr((int)EAttrType.E_BLingShi) < 1)
        {
            iItemID = 20055;
            if (iRoleid == -1)
            {
                IcMessageQueue.PushMessage(Language.Get("TextNoEnoughRandian"));
                return;
            }
            // Item 20055 is tried first, then EMT_IncLingShi; quick-buy for 20055 opens only when
            // neither is in the backpack.
            if (!UseItem(iItemID, iRoleid))
            {
                iItemID = (int)EMedicineTypeID.EMT_IncLingShi;
                if (!UseItem(iItemID, iRoleid))
                {
                    if (IcCommonUIManager.Instance != null)
                    {
                        IcCommonUIManager.Instance.BuyQuick(20055);
                    }
                }
            }
            return;
        }
        // The request is sent only when the item manager's local check accepts the object, role
        // and materials.
        if (CGameWorld.GetItemManager().TryQiangHuaItem((int)cObj.m_oId, iRoleid, piallmat))
        {
            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
                // 进入写状态
                CG_CmdPacket packet = net.BeginWrite();
                if (packet != null)
                {
                    // 协议号
                    packet.WriteShort((short)CG_CMD.CG_CMD_OTHER);
                    packet.WriteByte((sbyte)TO_CMD.MSG_ITEMOPER_WEEK_REQ);
                    packet.WriteInt((int)cObj.m_oId);
                    packet.WriteInt(iRoleid);

                    for (int i = 0; i < 4; i++)
                    {
                        packet.WriteInt(piallmat[i]);
                    }
                    if (net.Send(packet))
                    {
                    }
                }
            }
        }
    }

    // 使用物品
    bool UseItem(int iitemid, int iRoleId)
    {
        // Returns false when there is no backpack, no item of that type, or no valid role;
        // otherwise it shows the dialog and returns true, whether or not the player confirms.
        CIsContainer back = CGameWorld.MainRole().GetBackPack();
        if (back == null)
        {
            return false;
        }

        CIsObject cobj = back.QueryItemByTypeId(iitemid);
        if (cobj == null)
        {
            return false;
        }

        if (iRoleId == -1)
        {
            return false;
        }

        // Remembered for Sure, which uses it after confirmation.
        m_ExpCis = cobj;
        if (iitemid == (int)EMedicineTypeID.EMT_IncExpMedicine)
        {
            // The trailing iRoleId comes back to Sure as ps[0].
            IcMessageBox.ShowMessage(Language.Get("TipsUseItem_1"), Language.Get("OK"), Language.Get("Cancel"), Sure, null
              , iRoleId);
        }
        else
        {
            IcMessageBox.ShowMessage(Language.Get("TipsUseItem_2"), Language.Get("OK"), Language.Get("Cancel"), Sure, null
              , iRoleId);
        }


        return true;
    }
    void Sure(object[] ps)
    {
        int iRoleId = (int)ps[0];
        // The item is used, one unit, only when TryUseItem accepts it; m_bUseItem then keeps the
        // next info refresh from clearing the materials.
        if (CGameWorld.MainRole().TryUseItem(m_ExpCis, false, 1, 0))
        {
            CGameWorld.MainRole().UseItem(m_ExpCis, 1, iRoleId, true);
            m_bUseItem = true;
        }
    }

    void Start()
    {
        // Buttons and labels are set up here; slots and the preselected weapon wait for
        // SetStartInfo.
        InitButtons();

        InitLabs();

        SetPic();
    }
    //数据广播
    public void SetStartInfo()
    {
        // Slots must exist before a weapon is placed in them, and SetItemTween animates the
        // buttons that hold them.
        InitItemSlots();
        //播放种子特效
        SetEffect();
        SetItemTween();
    }
    
    /// <summary>
    /// 添加背景特效
    /// </summary>
    private void SetEffect()
    {
        if (pleidianEffect == null)
        {
            // A lifetime of float.MaxValue keeps the background effect until it is explicitly
            // deleted.
            pleidianEffect = CGameWorld.GetEffectManager().AddEffectPosition(EFX_ID.DEL_EQUIP_GRENGEN, m_effectParent.transform.position, float.MaxValue, Quaternion.identity);
            if (pleidianEffect != null)
            {
                pleidianEffect.CreateEffect();
                pleidianEffect.SetParant(m_effectParent.transform, true, true);

                pleidianEffect.SetScale(1.0f);
                pleidianEffect.PlayEffect();
            }
        }
        else
        {
            // On later calls the existing handle is deleted and replayed rather than created
            // again.
            pleidianEffect.Delete();
            pleidianEffect.PlayEffect();   
        }
    }

    /// <summary>
    /// 显示已装备武器
    /// </summary>
    private void ShowAlreadyWespeon()
    {
        // Applies the same star check as InitItemSlots, but also requires the point attribute to
        // be at least 1, and sets bShowFirstSlot so InitItemSlots later does nothing.
        CIsEquipmentBox equipBox = CGameWorld.MainRole().GetEquipBox();
        if (equipBox == null)
        {
            return;
        }
        // A star attribute of 6 is what this window treats as a weapon; any other value leaves the
        // slots untouched.
        CIsObject itemWeapon = equipBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
        if (itemWeapon == null)
        {
            return;
        }

        // 必须是武器
        if (itemWeapon.m_oData.GetAttr((int)EAttrType.EAT_Star) != 6)
        {
            return;
        }

        // 等级大于0才能强化
        if (itemWeapon.m_oData.GetAttr((int)EAttrType.E_BLingShi) < 1)
        {
            // A point value below 1 leaves the slots untouched.
            return;
        }

        // Places the weapon in the equipment slot and shows it with a count of 1.
        int Index = (int)Button_type.EBT_SelEquip;
        m_iSelIndex = Index;
        m_itemCobjs[m_iSelIndex] = itemWeapon;
        if (m_slots[m_iSelIndex] != null)
        {
            m_slots[m_iSelIndex].gameObject.SetActive(true);
			m_slots[m_iSelIndex].ServedObj = itemWeapon;
            m_slots[m_iSelIndex].Num = 1;
        }

        UpdateItemInfo(itemWeapon, true);

        bShowFirstSlot = true;
    }


    /// <summary>
    /// 设置tween动画
    /// </summary>
    private void SetItemTween()
    {
        // Runs over indices 0-4 only, so the strength button is not animated; a button without a
        // UIWidget ends the loop early for all later buttons.
        for (int i = 0; i < MAX_SLOT_NUM; ++i)
        {
            Vector3 pos = Vector3.zero;
            UIWidget widg = m_allButtons[i].GetComponent<UIWidget>();
            if (widg == null)
            {
                return;
            }
            widg.alpha = 0;

            if (i < 4)
            {
                ////设置级数坐标
                if (i >= 0 && i <= 1)
                {
                    // For i=0 the start is (-484,54) and the end (-384,54); for i=1 the start is
                    // (-450,-28) and the end (-350,-28), so the left pair slides 100 to the right.
                    m_allButtons[i].transform.localPosition = new Vector3(-484 + 34 * i, 54 - 82 * i, 0);
                    pos = new Vector3(m_allButtons[i].transform.localPosition.x + 100, m_allButtons[i].transform.localPosition.y, m_allButtons[i].transform.localPosition.z);
                }
                else if (i >= 2 && i <= 3)
                {
                    // For i=2 the start is (-56,-30) and the end (-156,-30); for i=3 the start is
                    // (-14,52) and the end (-114,52), so the right pair slides 100 to the left.
                    m_allButtons[i].transform.localPosition = new Vector3(-56 + 42 * (i - 2), -30 + 82 * (i - 2), 0);
                    pos = new Vector3(m_allButtons[i].transform.localPosition.x - 100, m_allButtons[i].transform.localPosition.y, m_allButtons[i].transform.localPosition.z);
                }

                // Position tween: 0.3 s long after a 0.3 s delay; the alpha fade runs 0.1 s after
                // a 0.4 s delay, so buttons move while still invisible.
                this.SetTweenPos(m_allButtons[i], m_allButtons[i].transform.localPosition, pos, 0, 0.3f, 0.3f);
                this.SetTweenAlpha(m_allButtons[i], 0, 1, 0, 0.1f, 0.4f);
            }
            else
            {
                // The equipment button grows from zero scale to 1.1 instead of sliding.
                m_allButtons[i].transform.localScale = new Vector3(0, 0, 0);
                this.SetTweenScale(m_allButtons[i], m_allButtons[i].transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0, 0.3f, 0.4f);
                this.SetTweenAlpha(m_allButtons[i], 0, 1, 0, 0.1f, 0.4f);
                // The gold tween is reset and replayed each time the equipment button is animated.
                m_jinseScale.ResetToBeginning();
                m_jinseScale.PlayForward();
            }


        }

    }

    /// <summary>
    /// The style codes are 0 Once, 1 Loop and 2 PingPong, and any other value becomes Once; nothing
    /// happens if the object has no TweenPosition.
    /// </summary>
    public void SetTweenPos(GameObject go, Vector3 StartPos, Vector3 EndPos, int iStyle, float iDuraTime, float idelay)
    {
        if (go == null)
        {
            return;
        }

        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween == null)
        {
            return;
        }
        tween.from = StartPos;
        tween.to = EndPos;


        switch (iStyle)
        {
            case 0:
                tween.style = UITweener.Style.Once;
                break;
            case 1:
                tween.style = UITweener.Style.Loop;
                break;
            case 2:
                tween.style = UITweener.Style.PingPong;
                break;
            default:
                tween.style = UITweener.Style.Once;
                break;
        }
        tween.duration = iDuraTime;
        tween.delay = idelay;

        // Resetting before PlayForward restarts the tween from its new from value even if it ran
        // before.
        tween.ResetToBeginning();
        tween.PlayForward();


    }
    /// <summary>
    /// Same pattern as SetTweenPos, for a TweenAlpha component on the object.
    /// </summary>
    public void SetTweenAlpha(GameObject go, float Startalpha, float Endfloat, int iStyle, float iDuraTime, float idelay)
    {
        if (go == null)
        {
            return;
        }

        TweenAlpha tween = go.GetComponent<TweenAlpha>();
        if (tween == null)
        {
            return;
        }
        tween.from = Startalpha;
        tween.to = Endfloat;


        switch (iStyle)
        {
            case 0:
                tween.style = UITweener.Style.Once;
                break;
            case 1:
                tween.style = UITweener.Style.Loop;
                break;
            case 2:
                tween.style = UITweener.Style.PingPong;
                break;
            default:
                tween.style = UITweener.Style.Once;
                break;
        }
        tween.duration = iDuraTime;
        tween.delay = idelay;

        tween.ResetToBeginning();
        tween.PlayForward();


    }
    /// <summary>
    /// Same pattern as SetTweenPos, for a TweenScale component on the object.
    /// </summary>
    public void SetTweenScale(GameObject go, Vector3 StartScale, Vector3 EndScale, int iStyle, float iDuraTime, float idelay)
    {
        if (go == null)
        {
            return;
        }

        TweenScale tween = go.GetComponent<TweenScale>();
        if (tween == null)
        {
            return;
        }
        tween.from = StartScale;
        tween.to = EndScale;


        switch (iStyle)
        {
            case 0:
                tween.style = UITweener.Style.Once;
                break;
            case 1:
                tween.style = UITweener.Style.Loop;
                break;
            case 2:
                tween.style = UITweener.Style.PingPong;
                break;
            default:
                tween.style = UITweener.Style.Once;
                break;
        }
        tween.duration = iDuraTime;
        tween.delay = idelay;

        tween.ResetToBeginning();
        tween.PlayForward();


    }

    // 初始化文本
    private void InitLabs()
    {
        m_Randianlab.text = string.Format("{0}：",Language.Get("Lightlife"));
        m_Zhanshilab.text = Language.Get("ProductShow");

        // Expects a child named "Label" under the strength button and the rule button; a missing
        // child throws here.
        Transform LabTransform = m_allButtons[(int)Button_type.EBT_StrengthButton].transform.FindChild("Label");
        LabTransform.GetComponent<UILabel>().text = Language.Get("TextBtnStrengthen");

        Transform ruleTransform = m_GuizeBtn.transform.FindChild("Label");
        ruleTransform.GetComponent<UILabel>().text = Language.Get("TextBtnRules");

        // Expects a child named "Num (1)" under the fail-point slider.
        m_ZhufuzhiSLi.transform.FindChild("Num (1)").GetComponent<UILabel>().text = Language.Get("Tips_UpgrandStreng");
        
    }

    // 初始化物品格子
    private void InitItemSlots()
    {
        // After ShowAlreadyWespeon has run, no slots are built and no item is selected here.
        if (bShowFirstSlot)
        {
            return;
        }

        // Without the slot prefab, slots are skipped, but selection continues, and m_slots checks
        // guard the later slot updates.
        m_itemSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        if (m_itemSlot != null)
        {
            for (int i = 0; i < MAX_SLOT_NUM; ++i)
            {
                if (m_allButtons[i] != null)
                {
                    if (m_slots[i] != null)
                    {
                        // Existing slots are kept, so repeated calls do not duplicate them.
                        continue;
                    }

                    GameObject go = CUtil.AddChild(m_allButtons[i], m_itemSlot);
                    if (go != null)
                    {
                        m_slots[i] = go.GetComponent<IcSlot>();
                        if (m_slots[i] != null)
                        {
                            // New slots start hidden and disabled until an item is placed in them.
                            m_slots[i].gameObject.SetActive(false);
                            m_slots[i].IsEnable = false;
                        }
                    }
                }
            }
        }


        // Choosing the item: a star-6 equipped weapon below level 20 wins unless the recorded
        // object is also star 6; with no weapon equipped, the recorded object must be star 6.
        CIsObject cObj = IcCommonUIManager.Instance.m_czRecordCobj;
        CIsEquipmentBox equipBox = CGameWorld.MainRole().GetEquipBox();
        if (equipBox == null)
        {
            return;
        }

        CIsObject itemWeapon = equipBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
        if (itemWeapon != null)
        {
            // 必须是武器
            if (itemWeapon.m_oData.GetAttr((int)EAttrType.EAT_Star) == 6)
            {
                // A star-6 weapon at level 20 or more ends the method before anything is selected,
                // even when a recorded object exists.
                if (itemWeapon.m_oData.GetAttr((int)EAttrType.EAT_Lvl) >= 20)
                {
                    return;
                }
                if (cObj == null)
                {
                    cObj = itemWeapon;
                }
                else if (cObj.m_oData.GetAttr((int)EAttrType.EAT_Star) != 6)
                {
                    cObj = itemWeapon;
                }
            }
        }
        else
        {
            // With no equipped weapon and no recorded object, nothing is selected.
            if (cObj == null)
            {
                return;
            }

            // 必须是武器
            if (cObj.m_oData.GetAttr((int)EAttrType.EAT_Star) != 6)
            {
                return;
            }
        }


        // 如果记录存在，则要弹出到第一个位置
        // 刚从洗练传到强化时
        // 选择第一个
        int Index = (int)Button_type.EBT_SelEquip;
        m_iSelIndex = Index;

        // When an equipped weapon exists but is not star 6, cObj may still be null here;
        // UpdateItemInfo and OnSelItemCallBack then return early.
        m_itemCobjs[m_iSelIndex] = cObj;
        if (m_slots[m_iSelIndex] != null)
        {
            if (cObj != null)
            {
                // Reset to -1 first; the branches below assign the final owner only when a
                // recorded role exists.
                cObj.m_oData.m_iEquidIn = -1;
            }

            m_slots[m_iSelIndex].gameObject.SetActive(true);
            m_slots[m_iSelIndex].ServedObj = cObj;
            m_slots[m_iSelIndex].Num = 1;
        }

        // Runs ClearInfo, then fills the item info and strength info for the new choice.
        UpdateItemInfo(cObj, true);

        // Without a recorded role the method stops here, leaving m_iEquidIn at -1 and skipping
        // OnSelItemCallBack.
        IcRole role = IcCommonUIManager.Instance.m_czRecordRole;
        if (role == null)
        {
            return;
        }
        // For the main role, 0 marks the equipped weapon and -1 a backpack item; for another role,
        // that role's data id is stored.
        if (role == CGameWorld.MainRole())
        {
            // 当前人物
            if (itemWeapon == cObj)
            {
                // 已装备武器
                if (cObj != null)
                {
                    cObj.m_oData.m_iEquidIn = 0;
                }
            }
            else
            {
                // 背包武器
                if (cObj != null)
                {
                    cObj.m_oData.m_iEquidIn = -1;
                }
            }
        }
        else
        {
            if (cObj != null)
            {
                cObj.m_oData.m_iEquidIn = role.m_iDataId;
            }
        }

        //默认选中top1
        m_iSelIndex = (int)Button_type.EBT_SelEquip;
        // Repeats the selection through the list callback path, which refreshes the info and
        // schedules the button effect.
        OnSelItemCallBack(cObj, true);
    }
    #region 物品列表UI
    // 加载资源预设
    private void LoadAsset(bool ismedicine = false)
    {
        // The first call adds an async loader to m_listParent and returns; the list appears from
        // OnCallBack once the prefab arrives.
        m_BisMate = ismedicine;
        if (m_selItemInfoPrefab == null)
        {
            IcAsyncAssetUI asyncAssetUI = m_listParent.AddComponent<IcAsyncAssetUI>();
            if (asyncAssetUI != null)
            {
                asyncAssetUI.AddCallBack(OnCallBack);

                asyncAssetUI.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
            }
        }
        else
        {
            ShowItemList(ismedicine);
        }
    }

    /// <summary>
    /// Caches the loaded prefab so later LoadAsset calls show the list directly.
    /// </summary>
    private void OnCallBack(UnityEngine.Object asset)
    {
        m_selItemInfoPrefab = asset as GameObject;

        ShowItemList(m_BisMate);
    }
    // 显示物品列表数据
    private void ShowItemList(bool isShow)
    {
        // Only slots 0-4 can open a list; the strength button index is rejected.
        if (m_iSelIndex < (int)Button_type.EBT_SelMat01 || m_iSelIndex > (int)Button_type.EBT_SelEquip)
        {
            return;
        }

        if (m_listParent == null || m_selItemInfoPrefab == null)
        {
            return;
        }
        // The object already in the clicked slot is passed to the panel so it can show the current
        // choice.
        m_selCobj = m_itemCobjs[m_iSelIndex];
        // Any previous panel under the parent is removed before a new one is instantiated.
        CUtil.DeleteAllChildren(m_listParent);		//装备材料里的所有直接子节点全部删除
        GameObject go = CUtil.AddChild(m_listParent, m_selItemInfoPrefab);
        if (go == null)
        {
            return;
        }

        IcSelectItemPanel itemlist = go.GetComponent<IcSelectItemPanel>();
        if (itemlist != null)
        {
            // Only material slots can report a selected object; see IsSelectCrystal.
            bool bSel = IsSelectCrystal(m_selCobj);
            if (!isShow)
            {
                itemlist.SetItems(m_filter, m_eType, m_selCobj, (int)IcSelectItemPanel.EChooseItemType.EIT_QiangHua, bSel);
            }
            else
            {
                itemlist.SetItems(m_filter, m_eType, m_selCobj, (int)IcSelectItemPanel.EChooseItemType.EIT_XiLian, bSel);
            }

            // The panel reports picks and unpicks through OnSelItemCallBack, which reads
            // m_iSelIndex to know the slot.
            itemlist.AddCallBack(OnSelItemCallBack);
        }
    }
    #endregion

    #region 成长属性变化最大最小值
    /// <summary>
    /// Shows the growth gain of the next level as the difference between consecutive table entries:
    /// with level 2 and m_iValue {5,12,20}, the next value is 20 and the current 12, so both bounds
    /// show 8; at level 0 the gain is m_iValue[0].
    /// </summary>
    void ShowLvlUp()
    {
        // Assumes the equipment slot is filled; UpdateItemInfo only calls this after confirming
        // that.
        CIsData data = m_itemCobjs[(int)Button_type.EBT_SelEquip].QueryData();
        if (data == null)
        {
            return;
        }

        CIsItem item = m_itemCobjs[(int)Button_type.EBT_SelEquip].QueryItem();
        if (item == null)
        {
            return;
        }

        m_lvluplab.transform.parent.gameObject.SetActive(true);


        int iLvl = data.GetAttr((int)EAttrType.EAT_Lvl);
        int iNextLvl = iLvl + 1;
        int iOldMinVal = data.GetAttr((int)EAttrType.EAT_NumMax);
        int iOldMaxVal = data.GetAttr((int)EAttrType.EAT_MaxNum);

        // The table is read at iNextLvl-1, so only next levels 1 through 20 have an entry.
        if (iNextLvl > 0 && iNextLvl <= 20)
        {
            stNewEnhanceInfo EnhanceInfo = CGameWorld.GetItemManager().GetNewEnhanceInfo((int)item.m_eType, item.m_iItemID);
            if (EnhanceInfo != null)
            {
                int iGrowthAttr = EnhanceInfo.m_iValue[iNextLvl - 1];

                int iMinVal = iOldMinVal + iGrowthAttr;
                int iMaxVal = iOldMaxVal + iGrowthAttr;

                int iCurLvl;
                int iCurMin;
                int iCurMax;

                if (iLvl > 0)
                {
                    iCurLvl = iLvl - 1;
                    iCurMin = iOldMinVal + EnhanceInfo.m_iValue[iCurLvl];
                    iCurMax = iOldMaxVal + EnhanceInfo.m_iValue[iCurLvl];
                }
                else
                {
                    iCurMin = iOldMinVal;
                    iCurMax = iOldMaxVal;
                }
                // The label shows the minimum and maximum gains, each as the new total minus the
                // current total.
                m_lvluplab.text = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1), iMinVal - iCurMin, iMaxVal - iCurMax);
            }
        }
        
    }
    #endregion

    /// <summary>
    /// Receives picks (bSel true) and unpicks (bSel false) from the list panel for the slot in
    /// m_iSelIndex.
    /// </summary>
    private void OnSelItemCallBack(CIsObject cObj, bool bSel)
    {
        if (cObj == null)
        {
            return;
        }

        if (m_iSelIndex < (int)Button_type.EBT_SelMat01 || m_iSelIndex > (int)Button_type.EBT_SelEquip)
        {
            return;
        }

        // The equipment cannot be unpicked while any material slot is filled.
        if (m_iSelIndex == (int)Button_type.EBT_SelEquip && !bSel)
        {
            // 选中的材料还没去掉，装备不可以去掉
            for (int i = 0; i < (int)Button_type.EBT_SelEquip; ++i)
            {
                if (m_itemCobjs[i] != null)
                {
                    IcMessageQueue.PushMessage(Language.Get("UninstallTheMaterial"));
                    return;
                }
            }
        }

        // An unpick empties the slot, but the slot widget still receives cObj, hidden.
        m_itemCobjs[m_iSelIndex] = bSel ? cObj : null;

        if (m_slots[m_iSelIndex] != null)
        {
            m_slots[m_iSelIndex].gameObject.SetActive(bSel);
			m_slots[m_iSelIndex].ServedObj = cObj;
            m_slots[m_iSelIndex].Num = 1;
        }


        // Changing the equipment redraws everything, and UpdateItemInfo clears the materials;
        // changing a material only recomputes the strength info.
        if (m_iSelIndex == (int)Button_type.EBT_SelEquip)
        {
            // 更新物品描述
            UpdateItemInfo(cObj, bSel);
        }
        else
        {
            //更新强化描述
            UpdateStrengthInfo(m_itemCobjs[(int)Button_type.EBT_SelEquip]);
        }

        // Each selection schedules the strength button effect after the manager's delay.
        StartCoroutine(waittime());
    }
    private IEnumerator waittime()
    {
        // Waits IcCommonUIManager.Instance.m_iDelayTime seconds; the previous handle is passed in
        // and the returned one stored.
        yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
        m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_allButtons[(int)Button_type.EBT_StrengthButton], 1.0f);
    }
    /// <summary>
    /// Resets the display and empties material slots 0-3; the equipment slot is kept.
    /// </summary>
    private void ClearInfo()
    {
        if (m_itemInfoParent != null)
        {
            CUtil.DeleteAllChildren(m_itemInfoParent);
        }

        if (m_ranDianParent != null)
        {
            CUtil.DeleteAllChildren(m_ranDianParent);
        }

        // Nulled because its GameObject was just deleted with the children of m_itemInfoParent.
        m_QianghuaItem = null;
        CoinNum = string.Empty;
        SuccessRate = string.Empty;

        if (m_successRate != null)
        {
            m_successRate.enabled = false;
        }
        if (m_ZhufuzhiSLi != null)
        {
            m_ZhufuzhiSLi.gameObject.SetActive(false);
        }
        m_lvluplab.transform.parent.gameObject.SetActive(false);

        // Materials are cleared only where both the button and the slot exist.
        for (int i = 0; i < (int)Button_type.EBT_SelEquip; ++i)
        {
            if (m_allButtons[i] != null && m_slots[i] != null)
            {
                m_slots[i].gameObject.SetActive(false);
                m_itemCobjs[i] = null;
            }
        }
    }

    public void UpdateChooseInfo()
    {
        UpdateItemInfo(m_itemCobjs[(int)Button_type.EBT_SelEquip], true);
    }
    /// <summary>
    /// Redraws for cObj only when it has the same m_oId as the current equipment, then refreshes
    /// the item info panel, the strength info and the growth preview.
    /// </summary>
    public void UpdateItemInfo(CIsObject cObj, bool bSel)
    {
        // Skipped once after an item use, so the chosen materials survive the refresh.
        if (!m_bUseItem)
        {
            ClearInfo();
        }
        m_bUseItem = false;

        CIsObject tmpCobj = m_itemCobjs[(int)Button_type.EBT_SelEquip];
        if (tmpCobj == null)
        {
            return;
        }

        if (cObj == null)
        {
            return;
        }

        // A stale or different object is ignored; the matching one replaces the stored reference
        // so later reads see fresh data.
        if (cObj.m_oId != tmpCobj.m_oId)
        {
            return;
        }

        int Index = (int)Button_type.EBT_SelEquip;
        m_itemCobjs[Index] = cObj;
        if (m_slots[Index] != null)
        {
            m_slots[Index].ServedObj = cObj;
        }
        
        // The info prefab is fetched once and cached.
        if (m_itemInfo == null)
        {
            m_itemInfo = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/item_info.prefab");
        }
        if (m_itemInfo == null || m_itemInfoParent == null)
        {
            return;
        }

        // With bSel false, the method only clears and returns.
        if (bSel)
        {
            if (m_QianghuaItem == null)
            {
                GameObject go = CUtil.AddChild(m_itemInfoParent, m_itemInfo);
                if (go != null)
                {
                    // The info panel is placed at a fixed local offset of (215,-75) under its
                    // parent.
                    go.transform.localPosition = new Vector3(215f, -75f, 0);
                    m_QianghuaItem = go.GetComponent<IcItemInfoUI>();
                }
            }

            if (m_QianghuaItem != null)
            {
                m_QianghuaItem.UpdateItemInfo(cObj,false,EItemState.EIS_NoRole);
                // When BCreateCzCobj succeeds on a new object built from the item, the panel is
                // updated a second time with that object.
                CIsObject cobj = new CIsObject();
                if (cobj.BCreateCzCobj(cObj))
                {
                    m_QianghuaItem.UpdateItemInfo(cobj, false, EItemState.EIS_NoRole);
                }
            }

            UpdateStrengthInfo(cObj);

            // 更新强化后的成长属性显示
            ShowLvlUp();
        }
    }

    // 刷新强化结果
    public void RefreshQiangHuaResult(int iResult)
    {
        // A result of 1 plays the success effect; any other value plays the failure effect. Both
        // effects have a 2 s lifetime.
        if (iResult == 1)
        {// 强化成功
            if (pQianghuaSuccess == null)
            {//播放成功特效
                pQianghuaSuccess = CGameWorld.GetEffectManager().AddEffectPosition(EFX_ID.DEL_EQUIP_BUTTON, m_effectParent.transform.position, 2.0f, Quaternion.identity);

                if (pQianghuaSuccess != null)
                {
                    pQianghuaSuccess.CreateEffect();
                    pQianghuaSuccess.SetParant(m_effectParent.transform, true, true);

                    pQianghuaSuccess.SetScale(1.0f);
                    pQianghuaSuccess.PlayEffect();
                }
            }
            else
            {
                // A repeat result replays the existing handle instead of creating a new effect.
                pQianghuaSuccess.Delete();
                pQianghuaSuccess.PlayEffect();
            }
        }
        else
        {
            if (pQianghuaFaied == null)
            {
                pQianghuaFaied = CGameWorld.GetEffectManager().AddEffectPosition(EFX_ID.DEL_EQUIP_FAILED, m_effectParent.transform.position, 2.0f, Quaternion.identity);
                if (pQianghuaFaied != null)
                {
                    pQianghuaFaied.CreateEffect();
                    pQianghuaFaied.SetParant(m_effectParent.transform, true, true);

                    pQianghuaFaied.SetScale(1.0f);
                    pQianghuaFaied.PlayEffect();
                }
            }
            else
            {
                pQianghuaFaied.Delete();
                pQianghuaFaied.PlayEffect();
            }
        }
    }

    /// <summary>
    /// 销毁特效
    /// </summary>
    void Destoryeffect()
    {
        // Removes every child of the effect parent, the cached effects included.
        CUtil.DeleteAllChildren(m_effectParent);
    }

    // 更新强化描述
    public void UpdateStrengthInfo(CIsObject cObj)
    {
        // Needs item data, an enhance table and a level from 0 to 19; any missing piece leaves the
        // earlier display as it was.
        if (cObj == null)
        {
            return;
        }

        CIsItem item = cObj.QueryItem();
        CIsData data = cObj.QueryData();
        if (item == null || data == null)
        {
            return;
        }

        stNewEnhanceInfo EnhanceInfo = CGameWorld.GetItemManager().GetNewEnhanceInfo((int)item.m_eType, item.m_iItemID);
        if (EnhanceInfo == null)
        {
            return;
        }

        int iLvl = data.GetAttr((int)EAttrType.EAT_Lvl);
        if (iLvl < 0 || iLvl >= 20)
        {
            return;
        }

        int iCurUseCityExp = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money);
        // The cost turns green when the player's money attribute covers this level's m_iMoney
        // entry, red otherwise.
        Color color = (iCurUseCityExp >= EnhanceInfo.m_iMoney[iLvl]) ? Color.green : Color.red;

        CoinNum = IcColorDB.GetColorFormatStr(color, EnhanceInfo.m_iMoney[iLvl].ToString());

        // Sums m_iVNum0 of every filled material of type EIS_ELF_TEAR.
        int iAllAddLucky= 0;
        for (int i = 0; i < 4; i++)
        {
            if (m_itemCobjs[i] == null)
            {
                continue;
            }
            // 材料
            CIsItem itemCi = m_itemCobjs[i].QueryItem();
            CIsData Itemdata = m_itemCobjs[i].QueryData();
            if (!itemCi || !Itemdata)
            {
                continue;
            }
            if (itemCi.m_eType == EIsType.EIS_ELF_TEAR)
            {
                iAllAddLucky += itemCi.m_iVNum0;
            }
            else
            {
                // A filled material of any other type ends the update here, before the rate, exp
                // bar, fail points and point icons are drawn.
                return;
            }       
        }
        // Example: if the material sum plus ESL_BaseLuck is 3000 and this level's base luck is
        // 100, integer division gives 30, shown as 30% unless clamped.
        iAllAddLucky += ((int)StrengtheningLuck.ESL_BaseLuck);//基础幸运值
        int iLvlLucky = EnhanceInfo.m_iBaseLuck[iLvl];
        // A base luck below ESL_LuckZero is replaced by 1000000, so the rate then nearly always
        // clamps to the minimum.
        if (iLvlLucky < (int)StrengtheningLuck.ESL_LuckZero)
        {
            iLvlLucky = 1000000;
        }
        // Integer division drops the remainder before clamping to the ESL_LuckZero..ESL_LuckMax
        // range.
        long iSucProp = iAllAddLucky / iLvlLucky;
        if (iSucProp < (int)StrengtheningLuck.ESL_LuckZero)
        {
            iSucProp = (int)StrengtheningLuck.ESL_LuckZero;
        }
        else
        {
            if (iSucProp > (int)StrengtheningLuck.ESL_LuckMax)
            {
                iSucProp = (int)StrengtheningLuck.ESL_LuckMax;
            }
        }

        SuccessRate = string.Format("{0}:{1}%", Language.Get("SuccessRate"), iSucProp);
        if (m_successRate != null)
        {
            m_successRate.enabled = true;
        }

        // 经验条设置
        int iCurExp = data.GetAttr((int)EAttrType.EAT_ChengZhangLvl);
        int iCityMaxExp = CGameWorld.GetItemManager().g_iChengZhangExp[iLvl];
        // The bar and text are set only when the required exp is positive; the ratio is clamped to
        // 0..1, for example 150/100 shows a full bar.
        if (iCityMaxExp > 0)
        {
            float fSliderbarVal = iCurExp / (float)iCityMaxExp;
            if (fSliderbarVal > 1.0f)
            {
                fSliderbarVal = 1.0f;
            }
            else if (fSliderbarVal < 0.0f)
            {
                fSliderbarVal = 0.0f;
            }
            SliderVal = fSliderbarVal;
            Exp = string.Format("{0}/{1}", iCurExp, iCityMaxExp);
        }
        // The full-exp effect is removed first and added back only when the current exp reaches
        // the required value, so it never stacks.
        CUtil.DeleteAllChildren(m_exp.gameObject);
        if (iCurExp >= iCityMaxExp)
        {
            CUtil.AddChild(m_exp.gameObject, m_ExpManEffect);
        }
        else
        {
            CUtil.DeleteAllChildren(m_exp.gameObject);
        }

        // 祝福值进度条
        if (m_ZhufuzhiSLi != null)
        {
            m_ZhufuzhiSLi.gameObject.SetActive(true);
        }
        int iCurFailNum = data.GetAttr((int)EAttrType.E_FailStrengthPoint);
        int iMaxFailNum = EnhanceInfo.m_iMaxFailNum[iLvl];
        // Shows the current fail points against this level's maximum.
        m_ZhufuzhiSLi.value = (float)iCurFailNum / iMaxFailNum;
        m_ZhufuzhiLab.text = string.Format("{0}：[22e8a9]{1}[-]/{2}", Language.Get("Text_StrengPower"), iCurFailNum, iMaxFailNum);
        // Once fail points reach the maximum, the rate text shows ESL_LuckMax whatever the
        // materials gave, and the persistent effect is created if there is no handle yet.
        if (iCurFailNum >= iMaxFailNum)
        {
            SuccessRate = string.Format("{0}:{1}%", Language.Get("SuccessRate"), (int)StrengtheningLuck.ESL_LuckMax);
            if (pZhufuMan == null)
            {
                pZhufuMan = CGameWorld.GetEffectManager().AddEffectPosition(EFX_ID.DEL_EQUIP_MANZHUFU, m_effectParent.transform.position, float.MaxValue, Quaternion.identity);

                if (pZhufuMan != null)
                {
                    pZhufuMan.CreateEffect();
                    pZhufuMan.SetParant(m_effectParent.transform, true, true);

                    pZhufuMan.SetScale(1.0f);
                    pZhufuMan.PlayEffect();
                }
            }
        }
        else
        {
            // Below the maximum the effect is destroyed, but the handle is kept.
            if (pZhufuMan != null)
            {
                pZhufuMan.DestroyEffect();
            }
        }
        // 瑞恩点显示
        if (m_ranDianParent == null)
        {
            return;
        }

        // Point icons are rebuilt from scratch on every update.
        CUtil.DeleteAllChildren(m_ranDianParent);
        int iLngshi = data.GetAttr((int)EAttrType.E_BLingShi);
        int iLeft = 0;
        // One animated sprite is always placed at x=0, cycling frames named with the "ran_" prefix
        // at 10 frames per second.
        UISprite text = NGUITools.AddSprite(m_ranDianParent, m_ranAtlas, "ran_00");
        if (text != null)
        {
            text.pivot = UIWidget.Pivot.Left;
            text.cachedTransform.localPosition = new Vector3(iLeft, 0, 0);
            text.MakePixelPerfect();
            UISpriteAnimation anim = text.gameObject.AddComponent<UISpriteAnimation>();
            if (anim != null)
            {
                // 依主倍率播放动画
                anim.framesPerSecond = 10;
                anim.namePrefix = "ran_";
            }
            // The next icon starts one width-minus-20 step to the right.
            iLeft = text.width + RANDIAN_SPACING;
            // Below 1 the single sprite gets an "x0" label; exactly 1 shows the sprite alone; 2 to
            // 5 show that many sprites; 6 or more show one sprite with an "xN" label.
            if (iLngshi < 1)
            {
                UILabel label = NGUITools.AddUILabel(m_ranDianParent, m_font);
                if (label != null)
                {
                    label.pivot = UIWidget.Pivot.Left;
                    label.cachedTransform.localPosition = new Vector3(iLeft + 12, -2, 0);
                    label.text = string.Format("x{0}", 0);
                }
            }
            else if (iLngshi < 6)
            {
                // Example with a 40-pixel sprite and 3 points: the step is 20, so the sprites sit
                // at x=0, 20 and 40.
                for (int i = 1; i < iLngshi; ++i)
                {
                    text = NGUITools.AddSprite(m_ranDianParent, m_ranAtlas, "ran_00");
                    if (text != null)
                    {
                        text.pivot = UIWidget.Pivot.Left;
                        text.cachedTransform.localPosition = new Vector3(iLeft, 0, 0);
                        text.MakePixelPerfect();
                        anim = text.gameObject.AddComponent<UISpriteAnimation>();
                        if (anim != null)
                        {
                            // 依主倍率播放动画
                            anim.framesPerSecond = 10;
                            anim.namePrefix = "ran_";
                        }
                        // Positions come from multiplying the step by the count, so every sprite
                        // is assumed to have the width of the last one.
                        iLeft = (text.width + RANDIAN_SPACING) * (i + 1);
                    }
                }
            }
            else
            {
                // Large counts use a label instead of more sprites to keep the row short.
                UILabel label = NGUITools.AddUILabel(m_ranDianParent, m_font);
                if (label != null)
                {
                    label.pivot = UIWidget.Pivot.Left;
                    label.cachedTransform.localPosition = new Vector3(iLeft + 10, 0, 0);
                    label.text = string.Format("x{0}", iLngshi);
                }
            }
        }
    }

    // 获取道具激活界面中的道具Obj
    public CIsObject GetXuanzheObj()
    {
        // Returns the equipment slot's object, or null when it is empty.
        if (m_itemCobjs[(int)Button_type.EBT_SelEquip] != null)
        {
            return m_itemCobjs[(int)Button_type.EBT_SelEquip];
        }
        return null;
    }

    // 判断该道具否是被选中
    public bool IsSelectCrystal(CIsObject cObj)
    {
        if (cObj == null)
        {
            return false;
        }

        // Returns false whenever the current target is the equipment slot, the strength button or
        // nothing, so only material lists mark selected entries.
        if (m_iSelIndex < (int)Button_type.EBT_SelMat01 || m_iSelIndex >= (int)Button_type.EBT_SelEquip)
        {
            return false;
        }
        // Matches by reference across all five slots, so the equipment object counts as selected
        // in a material list too.
        for (int i = 0; i < MAX_SLOT_NUM; i++)
        {
            if (m_itemCobjs[i] != null && m_itemCobjs[i] == cObj)
            {
                return true;
            }
        }
        return false;
    }

}
