/*
 * Drives a single item-detail popup: a caller passes an item object to the public UpdateItemInfo
 * overload, which stores it with a display state and rebuilds every label, icon, attribute row and
 * button group for that item. The action buttons registered in Start all route back through
 * TriggerButtonEvent or small click handlers, which read the same stored m_pObj and m_pItem, so
 * those two fields must be set by UpdateItemInfo before any click. Confirmations go through
 * IcMessageBox callbacks; decomposing may add an arithmetic check panel before the item manager is
 * called. Most actions close this popup through IcCommonUIManager and open another window, passing
 * the item along in m_czRecordCobj.
 */
using System;
using UnityEngine;

public class IcItemInfoUI : MonoBehaviour
{
    #region Definition
    /// <summary>
    /// Button slots; each value is the index of its GameObject in m_allButtons and the index handed
    /// back by the click listener.
    /// </summary>
    private enum Button_Type
    {
        EBT_ZhuangBei = 0,  //装备
        EBT_ZhanShi,        //展示
        EBT_FenJie,         //分解
        EBT_OneJianFenJie,  //一键分解
        EBT_ShiYong,        //使用
        EBT_XieXia,         //卸下卸掉
        EBT_QiangHua,       //强化，道具类型
        EBT_EquipQiangHua,  //强化
        EBT_EquipQiangHuaChenhzhang,//强化并跳转此装备成长信息页
        EBT_ChuShou,        //出售
        EBT_CaiLiaoChuShou, //材料出售
        EBT_PEIZHI,         //配置
        EBT_ACCESS,			//仓库存取
        EBT_ZhuangBeiXiangQian,//装备镶嵌
        EBT_MaxNum,         //最大值
    }
    /// <summary>
    /// EBT_MaxNum is the fourteenth value, so this is 14 and sizes both m_allButtons and the button
    /// loops.
    /// </summary>
    private const int MAX_BUTTON_NUM = (int)Button_Type.EBT_MaxNum;
    #endregion

    #region Variable
    /// <summary>
    /// Count of answer buttons in the decompose check panel; m_BtnSures and m_iCurrentInt are both
    /// sized by it.
    /// </summary>
    public const int MAX_SURE_NUM = 3;
    /// <summary>
    /// Horizontal step between power digit sprites: each digit advances by its own width minus 4
    /// pixels, so the digits overlap slightly.
    /// </summary>
    private const int ZHANLI_SPACING = -4;
    /// <summary>
    /// Added to the width of each growth-point sprite to get the horizontal step, so those sprites
    /// overlap by 20 pixels.
    /// </summary>
    private const int RANDIAN_SPACING = -20;
    private const int MAX_ITEM_ATTR_NUM = 2;
    /// <summary>
    /// Vertical gap added below every attribute label and divider line when laying out the
    /// attribute column.
    /// </summary>
    private const int ATTR_SPACING = 10;
    /// <summary>
    /// Both the fixed label width and the x offset of the second attribute column.
    /// </summary>
    private const int ATTR_SECOND_POSX = 200;

    /// <summary>
    /// Sprite names looked up in m_atlas: the divider line, and the filled and empty gem-slot
    /// markers drawn before extra attributes.
    /// </summary>
    private const string ATTR_DIVIDING_NAME = "bg_008";
    private const string ATTR_BAOSHI_YOU = "baoshiyou";
    private const string ATTR_BAOSHI_WU = "baoshikong";

    /// <summary>
    /// Indexed by Button_Type; a null entry gets no listener, but several methods index it directly
    /// without a null check.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];   //所有按钮
    [SerializeField]
    private GameObject m_daojuqianghuaButton;
    [SerializeField]
    private GameObject m_dakongButton;
    [SerializeField]
    private GameObject m_baoshihechengButton;
    [SerializeField]
    private UILabel m_dakonglabel;
    [SerializeField]
    private UILabel m_accessLabel;          //仓库存取的lab
    [SerializeField]
    private GameObject m_XiangqingBtn;
    [SerializeField]
    private GameObject m_sureBtn;

    [SerializeField]
    private GameObject m_bgbackBtn;
    /// <summary>
    /// Set id remembered by SetEquipAttr for the detail-rules button; Clear resets it to 0.
    /// </summary>
    private int m_iTaoZhaungId = 0;

    [SerializeField]
    private string m_assetPath;
    [SerializeField]
    private GameObject m_listParent;

    /// <summary>
    /// Prefab for the item-selection list, cached after the first asynchronous load so later
    /// LoadAsset calls reuse it.
    /// </summary>
    private GameObject m_selItemInfoPrefab = null;

    /// <summary>
    /// Instance of the selection list created once under m_listParent and then shown or hidden.
    /// </summary>
    private IcSelectItemPanel m_itemPanel;

    /// <summary>
    /// Role that equip/unequip acts on, refreshed from IcCommonUIManager each time OnEquipUse runs.
    /// </summary>
    private IcRole m_pRole;
    [SerializeField]
    private UILabel m_fenjiePassWordLab;
    [SerializeField]
    private UILabel m_InputLab;
    [SerializeField]
    private GameObject m_BtnCancel;
    /// <summary>
    /// Correct answer of the current decompose check, written by SetPassWordForFenjie and compared
    /// in the indexed SureClick.
    /// </summary>
    private int m_iSureInt = 0;
    #endregion
    #region Defaultvalue
    #endregion
    #region UI_Solt
    //物品名字
    [SerializeField]
    private UILabel m_itemName;

    //物品等级
    [SerializeField]
    private UILabel m_itemLv;

    //物品价格
    [SerializeField]
    private UILabel m_itemPrice;

    //物品分类
    [SerializeField]
    private UILabel m_itemType;

    /// <summary>
    ///武器的另一个属性增加
    /// </summary>
    [SerializeField]
    private UILabel m_OtherAttack;

    //物品适用于（武器、衣服...）
    [SerializeField]
    private UILabel m_itemPhyle;

    //宝石阶段
    [SerializeField]
    private UILabel m_itemJieduan;

    //宝石纸币
    [SerializeField]
    private UISprite m_itemZhizi;

    //物品描述
    [SerializeField]
    private UILabel m_itemDesc;

    //物品图标
    [SerializeField]
    private GameObject m_descSlot;

    //宝物是否装备出售展示的界面
    [SerializeField]
    private GameObject m_zhanshi;

    //装备时的功能按钮[穿戴,分解,强化]
    [SerializeField]
    private GameObject m_equipOperPart;

    //非装备物品功能按钮[使用,分解]
    [SerializeField]
    private GameObject m_propOperPart;

    //共有功能按钮【宝物出售、展示】
    [SerializeField]
    private GameObject m_OtherBtnPart;

    //装备状态下功能按钮【卸下】
    [SerializeField]
    private GameObject m_beEquipOpePart;

    //处理材料  【出售】
    [SerializeField]
    private GameObject m_materialOperPart;

    //一键分解
    [SerializeField]
    private GameObject m_mFenjiePart;

    //一键分解
    [SerializeField]
    private GameObject m_mOneJianFenjiePart;
    [SerializeField]
    private UILabel m_linrandian;
    /// <summary>
    /// Slot prefab fetched once from IcCommonUIManager and copied into m_descSlot on every refresh.
    /// </summary>
    private GameObject m_slotTemplate;//物品图标
    #endregion
    public IcSearchItem m_IcSearchItemUi;
    /// <summary>
    /// Set and cleared during refreshes but not read by any method here.
    /// </summary>
    private bool m_bclickUseGotoOtherPlane = false;
    [SerializeField]
    private UILabel m_useLabel;//使用的文本
    [SerializeField]
    private GameObject m_mAccessPart;//一键存取
    [SerializeField]
    private UIGrid m_grid;          //button grid

    /* 战力比较 */
    [SerializeField]
    private UISprite m_zhanLiCompare;//战力比较
    [SerializeField]
    private GameObject m_hechengBtn;//合成按钮

    //装备说明
    [SerializeField]
    private UILabel m_desEgg;

    //装备栏
    [SerializeField]
    private UIAtlas m_zhanLiAtlas;
    [SerializeField]
    private GameObject m_zhanliparent;

    [SerializeField]
    private GameObject m_ranDianObj;
    [SerializeField]
    private GameObject m_glowExpObj;
    [SerializeField]
    private GameObject m_ranDianParent;
    [SerializeField]
    private UISlider m_expSlider;
    [SerializeField]
    private UIAtlas m_ranAtlas;
    [SerializeField]
    private UILabel m_sliderValue;

    [SerializeField]
    private GameObject m_equipAttrPart;
    //战力比较
    [SerializeField]
    private UISprite m_JichuzhanLiCompare;
    [SerializeField]
    private UISprite m_JichuNextzhanLiCompare;
    [SerializeField]
    private GameObject m_attrParent;
    [SerializeField]
    private UIAtlas m_atlas;
    [SerializeField]
    private UIFont m_font;

    [SerializeField]
    private UISprite m_bg01;
    [SerializeField]
    private UISprite m_frame01;
    [SerializeField]
    private UISprite m_frame02;
    [SerializeField]
    private GameObject m_infoBg;
    [SerializeField]
    private UISprite m_infoMaskBg;
    [SerializeField]
    private UIToggle[] m_oToggle = new UIToggle[3];
    /// <summary>
    /// Quality filters for one-key decompose, index-aligned with m_oToggle and Str: toggle i
    /// selects quality[i].
    /// </summary>
    EIsQuality[] quality = new EIsQuality[] { EIsQuality.EIS_Normal, EIsQuality.EIS_Magical, EIsQuality.EIS_Rare };
    /// <summary>
    /// Confirmation text pieces, one per toggle, joined by SureClick into the prompt shown before a
    /// one-key decompose.
    /// </summary>
    string[] Str = new string[] {
        Language.Get("SelectType_0") + " " + Language.Get("Hero_Equip"), Language.Get("SelectType_1") + " " + Language.Get("Hero_Equip"),
        Language.Get("SelectType_2") + " " + Language.Get("Hero_Equip") };
    /// <summary>
    /// Bit mask of qualities chosen for one-key decompose; -1 means nothing chosen yet, and
    /// SureFenjie sends whatever value it holds.
    /// </summary>
    private int iType = -1;
    /// <summary>
    /// Display state passed by the caller; it selects which equip button group appears and whether
    /// prop buttons appear.
    /// </summary>
    EItemState m_eState;

    /// <summary>
    /// Item object currently shown; every action handler reads it, and TriggerButtonEvent does
    /// nothing while it or m_pItem is null.
    /// </summary>
    CIsObject m_pObj = null;
    /// <summary>
    /// Template data of m_pObj, taken from QueryItem on each refresh.
    /// </summary>
    CIsItem m_pItem = null;
    /// <summary>
    /// Answer buttons of the decompose check; each is wired with its own index so the indexed
    /// SureClick knows which value was picked.
    /// </summary>
    [SerializeField] GameObject[] m_BtnSures = new GameObject[MAX_SURE_NUM];
    /// <summary>
    /// Value printed on each answer button, in the same order as m_BtnSures.
    /// </summary>
    private int[] m_iCurrentInt = new int[MAX_SURE_NUM];
    /// <summary>
    /// Index of the last extra attribute with a negative id found by SetEquipAttr; Clear puts it
    /// back to -1.
    /// </summary>
    private int m_iBaoshiIndex = -1;

    /// <summary>
    /// When false, SetEquipDesc hides both basic-attribute compare arrows instead of running
    /// CompareJichuShuxing.
    /// </summary>
    private bool m_bShowJichuCompare = true;
    /// <summary>
    /// Listeners must be registered before button text is filled in; SetBtnText assumes every
    /// button slot and named child exists.
    /// </summary>
    void Start()
    {
        InitButtons();
        InitCheck();
        SetBtnText();
    }

    /// <summary>
    /// Wires every click in the popup: indexed listeners for the Button_Type buttons and the answer
    /// buttons, plain listeners for the rest.
    /// </summary>
    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The second argument of Get becomes the index passed to TriggerButtonEvent, so
                // slot i of m_allButtons must be the button of Button_Type i.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(TriggerButtonEvent);
            }
        }

        UIEventListener.Get(m_daojuqianghuaButton, -1).onClick += new UIEventListener.VoidDelegate(daojuqianghuaClick);
        UIEventListener.Get(m_dakongButton, -1).onClick += new UIEventListener.VoidDelegate(dakongClick);
        UIEventListener.Get(m_baoshihechengButton, -1).onClick += new UIEventListener.VoidDelegate(BaoshiHechengClick);
        UIEventListener.Get(m_hechengBtn, -1).onClick += new UIEventListener.VoidDelegate(HechengClick);

        // Answer button i reports i, which the indexed SureClick uses to read m_iCurrentInt[i].
        for (int i = 0; i < MAX_SURE_NUM; i++)
        {
            UIEventListener.Get(m_BtnSures[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(SureClick);
        }
        UIEventListener.Get(m_BtnCancel, -1).onClick += new UIEventListener.VoidDelegate(CancelClick);
        // Resolves to the one-argument SureClick overload that confirms one-key decompose, not the
        // indexed answer handler.
        UIEventListener.Get(m_sureBtn, -1).onClick += new UIEventListener.VoidDelegate(SureClick);
        UIEventListener.Get(m_bgbackBtn, -1).onClick += new UIEventListener.VoidDelegate(BgbackClick);
        UIEventListener.Get(m_XiangqingBtn, -1).onClick += new UIEventListener.VoidDelegate(XiangqingClick);
    }

    /// <summary>
    /// Removes the Button_Type listeners added in InitButtons, using the same index so the matching
    /// listener is found.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= new UIEventListener.VoidDelegateIndex(TriggerButtonEvent);
            }
        }
    }

    /// <summary>
    /// Central dispatcher for the Button_Type buttons; iIndex is cast back to the enum, so it must
    /// match the slot order of m_allButtons.
    /// </summary>
    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        if (m_pObj == null)
        {
            return;
        }
        if (m_pItem == null)
        {
            return;
        }
        switch ((Button_Type)iIndex)
        {
            case Button_Type.EBT_ZhuangBei:
                // Equipping: anything other than a weapon is equipped or removed straight away
                // through OnEquipUse.
                if (m_pItem.m_eType != EIsType.EIS_Weapon)
                {
                    OnEquipUse(); return;
                }
                // The EAT_Star attribute is compared against EIsQuality values; a weapon at or
                // above EIS_Red is equipped directly.
                int iDiffilet = m_pObj.m_oData.GetAttr((int)EAttrType.EAT_Star);
                if (iDiffilet >= (int)EIsQuality.EIS_Red)
                {
                    OnEquipUse();   // 黄钻以上自动更换
                }
                else
                {
                    // Lazily defaults the inspected role to the main role; the same fallback
                    // appears in several methods before m_czRecordRole is read.
                    if (IcCommonUIManager.Instance.m_czRecordRole == null)
                    {
                        IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
                    }
                    // Looks up what the inspected role already wears in the weapon port to decide
                    // whether a plain swap is allowed.
                    CIsObject cObj = IcCommonUIManager.Instance.m_czRecordRole.GetEquipBox().
                        FindPetItemByPort(EEquipPart.EEP_Weapon);
                    // No weapon worn: nothing to compare, so the new one is put on.
                    if (cObj == null)
                    {
                        OnEquipUse(); return;
                    }
                    int iZhiyeLevel = cObj.m_oData.GetAttr((int)EAttrType.EAT_Star);
                    // Worn weapon below EIS_Red: the new weapon simply replaces it.
                    if (iZhiyeLevel != (int)EIsQuality.EIS_Red)
                    {
                        OnEquipUse();   //已装备的为普通武器，且该武器为黄钻武器时，直接穿戴武器
                    }
                    else
                    {
                        // Both power values are computed with the weapon flag set; only a strictly
                        // stronger worn weapon leads to a plain swap.
                        int weaponZhanli = cObj.GetZhanLi(true);
                        int equipmentZhanli = m_pObj.GetZhanLi(true);
                        if (weaponZhanli > equipmentZhanli)
                        {
                            OnEquipUse();    
                            //已装备中的武器为黄钻武器，【战力】比 将要穿戴的装备优秀时
                        }
                        else
                        {
                            // Only the check call, with true as its second argument, is made here;
                            // when it passes, the popup closes and the cast panel opens on this
                            // item with the absorb target set.
                            if (IcCommonUIManager.Instance.m_czRecordRole.GivePetItem(m_pObj, true))
                            {
                                IcCommonUIManager.Instance.CloseItemInfo();
                                IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Weapon_XiShou;
                                IcCommonUIManager.Instance.OpenWindow("castpanel", false, true);
                                IcCommonUIManager.Instance.m_czRecordCobj = m_pObj;
                            }
                        }
                    }
                }
                break;

            // Showing in chat queues the item into the outgoing chat data, then closes everything
            // but the main window and opens the city chat.
            case Button_Type.EBT_ZhanShi:       //展示
                if (m_pObj != null)
                {
                    CGameWorld.GetUIManager().GetSendChatData().AddData(m_pObj);
                }
                IcCommonUIManager.Instance.CloseItemInfo();
                IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                IcCommonUIManager.Instance.OpenWindow("citychat", false, true);
                break;
            // Decompose: TryFenJieItem must accept the item first, and a template with
            // m_bDecompose of 0 or less shows no prompt.
            case Button_Type.EBT_FenJie:        //分解
                if (CGameWorld.GetItemManager().TryFenJieItem(m_pObj))
                {
                   
                    if (m_pItem != null)
                    {
                        // Starts as the item id the template says decomposing yields; the quality
                        // branches below may swap in the fixed id 25090.
                        int bDecompose = m_pItem.m_bDecompose;
                        if (bDecompose > 0)
                        {
                            int fenjie_count = 0;
                            int itemLv = m_pItem.m_iUseLvl;
                            // EAT_Star holds the quality tier and EAT_Lvl an attribute count;
                            // together they pick result id and count.
                            int itemDiflevel = m_pObj.QueryData().GetAttr((int)EAttrType.EAT_Star);
                            int itemAttrNum = m_pObj.QueryData().GetAttr((int)EAttrType.EAT_Lvl);
                            // Below EIS_Rare with no attributes the count comes from the use
                            // level, e.g. level 45 gives 45 / 20 = 2; with attributes the count
                            // equals that number and the id becomes 25090.
                            if (itemDiflevel < (int)EIsQuality.EIS_Rare)
                            {
                                if (itemAttrNum == 0)
                                {
                                    fenjie_count = itemLv / 20;
                                }
                                else
                                {
                                    fenjie_count = itemAttrNum;
                                    bDecompose = 25090;
                                }
                            }
                            else if (itemDiflevel == (int)EIsQuality.EIS_Rare)
                            {
                                // Exactly EIS_Rare yields id 25090, one item plus one per
                                // attribute, e.g. two attributes give 3.
                                bDecompose = 25090;
                                if (itemAttrNum == 0)
                                {
                                    fenjie_count = 1;
                                }
                                else
                                {
                                    fenjie_count = 1 + itemAttrNum;
                                }
                            }
                            else if (itemDiflevel > (int)EIsQuality.EIS_Rare && itemDiflevel <= (int)EIsQuality.EIS_Legend)
                            {
                                bDecompose = m_pItem.m_bDecompose;
                                // Qualities above EIS_Rare up to EIS_Legend keep the template id
                                // and yield one.
                                fenjie_count = 1;
                            }
                            else if (itemDiflevel == (int)EIsQuality.EIS_Red)
                            {
                                bDecompose = 25090;
                                fenjie_count = 1;
                            }
                            // Raises the count to at least one, e.g. a level 10 item gets 10 / 20
                            // = 0, shown as 1.
                            if (fenjie_count < 1)
                            {
                                fenjie_count = 1;
                            }
                            // The prompt appears only if the result id exists in the item manager;
                            // ConfirmFenJie runs when OK is pressed.
                            CIsItem cdecitem = CGameWorld.GetItemManager().Search(bDecompose);
                            if (cdecitem != null)
                            {
                                String _tips = String.Empty;
                                _tips = Language.Get("WillGetAfterDecomposition");
                                string _strinfo = String.Format(_tips, fenjie_count, cdecitem.QualityName);
                                IcMessageBox.ShowMessage(_strinfo, Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(ConfirmFenJie));
                            }
                        }
                    }
                }
                break;
            // Opens the one-key decompose panel and loads the saved quality toggles into it.
            case Button_Type.EBT_OneJianFenJie:
                BOneJianFenjiePart = true;
                SetStart();
                break;
            case Button_Type.EBT_ShiYong:
                // Using this item turns off the item-get hint flag on IcCommonUIManager before the
                // other checks run.
                if (m_pItem.m_iItemID == (int)EMaterialDefault.EMD_Tiaozheng)
                {
                    IcCommonUIManager.Instance.m_bGetItemTishi = false;
                }
                // Speaker item: sends the item into chat the same way as showing it, but only on
                // maps that allow item use.
                if (m_pItem.m_iItemID == (int)EMaterialDefault.EMD_SpeakerTrumpet)
                {
                    CBaseMap NowMap = CGameWorld.GetMap();
                    if (NowMap != null)
                    {
                        // A map setting of 0 means items may be used there; any other value blocks
                        // it with a tip and stops.
                        bool MapCanUseItem = (NowMap.m_setting.m_iflyandUseItem == 0) ? true : false;
                        if (!MapCanUseItem)
                        {
                            IcMessageQueue.PushMessage(Language.Get("Tips_CantUseInThisMap"));
                            return;
                        }
                    }
                    if (m_pObj != null)
                    {
                        CGameWorld.GetUIManager().GetSendChatData().AddData(m_pObj);
                    }
                    IcCommonUIManager.Instance.CloseItemInfo();
                    IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                    IcCommonUIManager.Instance.OpenWindow("citychat", false, true);
                    return;
                }
                else if (m_pItem.m_eType == EIsType.EIS_Script && CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < m_pItem.m_iVNum1)
                {
                    // Script items need at least m_iVNum1 free backpack slots; with fewer, a tip
                    // naming that count is shown and nothing is used.
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Tips_NeedBackpackToOpen"), m_pItem.m_iVNum1));
                    return;
                }
                else if (m_pItem.m_eType == EIsType.EIS_BaoMap)
                {
                    IcCommonUIManager.Instance.CloseItemInfo();
                    IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                    // Treasure-map coordinates and scene come from the object's own attributes;
                    // the object is kept in m_cangBaoTuObj for the later arrival step.
                    int x = m_pObj.QueryData().GetAttr( (int)EAttrType.EATTR_XPOSITION );
                    int z = m_pObj.QueryData().GetAttr((int)EAttrType.EATTR_YPOSITION);
                    int iSceneId = m_pObj.QueryData().GetAttr((int)EAttrType.EATTR_Beijing);
                    int iMapId = CGameWorld.GetMapId();
                    IcCommonUIManager.Instance.m_cangBaoTuObj = m_pObj;
                    // Navigation gets halved coordinates, e.g. stored 120, 80 becomes 60, 40.
                    CGameWorld.FightRole().StartNavigation(iSceneId, x / 2, z / 2);
                    return;
                }
                else if (m_pItem.m_eType == EIsType.EIS_Task)
                {
                    // An acquisition channel other than 0 or 1 sends the player to another panel
                    // instead of using the item; otherwise a sellable task item offers a sell
                    // prompt.
                    if (m_pItem.m_GetItemQuDao != 0 && m_pItem.m_GetItemQuDao != 1)
                    {
                        IcCommonUIManager.Instance.CloseItemInfo();
                        IcCommonUIManager.Instance.DeleteRelieve();
                        CGameWorld.GetItemManager().GotoOtherPlane(m_pItem.m_GetItemQuDao);
                    }
                    else
                    {
                        bool bCanSell = m_pItem.IsSell();
                        if (bCanSell)
                        {
                            string strinfo = String.Format(Language.Get("TipsSellTips"), m_pObj.GetPrice());
                            IcMessageBox.ShowMessage(strinfo, Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(ConfirmFenJie));
                        }
                    }

                }

                else if(m_pItem.m_eType == EIsType.EIS_USE_ADDWEAPONLIFE||m_pItem.m_eType == EIsType.EIS_USE_ADDWEAPONEXP)
                {
                    // Weapon life or experience items need an equipped growth weapon; if one is
                    // equipped, the selection list loads so the player picks the target.
                    if(CGameWorld.GetItemManager().BEquipStrengWeapon())
                    {
                        LoadAsset();
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsNotEquipGrowthWeapon"));
                    }
                    
                    return;
                }
                else if (m_pItem.m_eType == EIsType.EIS_LABA)
                {
                    if (IcCommonUIManager.Instance.BackPackPanelManage != null)
                    {
                        IcCommonUIManager.Instance.BackPackPanelManage.ShowLabaPlane(true, (int)m_pObj.m_oId);
                    }
                }
                else if (m_pItem.m_eType == EIsType.EIS_HONGBAO)
                {
                    if (IcCommonUIManager.Instance.BackPackPanelManage != null)
                    {
                        // Red packets are refused below the role level HONGBAO_LV with a tip.
                        if (CGameWorld.MainRole().GetLevel() < (int)EHongbaoLv.HONGBAO_LV)         //红包使用等级
                        {
                            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));    
                            return; 
                        }
                        IcCommonUIManager.Instance.BackPackPanelManage.ShowHongbaoPlane(true, (int)m_pObj.m_oId);
                    }
                }
                else if (m_pItem.m_bNoGuildUse)
                {
                    // Items flagged m_bNoGuildUse are refused when the main role has no guild id
                    // above 0.
                    if (CGameWorld.MainRole().m_iGuildId <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TipsNoGuildToUse"));
                    }
                    else
                    {
                        if (CGameWorld.MainRole().TryUseItem(m_pObj, true, 1, 0))
                        {
                            CGameWorld.MainRole().UseItem(m_pObj, 1, 0, true);
                        }
                    }
                }
                else
                {
                    // Same channel rule as task items; otherwise the item is used once after
                    // TryUseItem's check with true passes.
                    if (m_pItem.m_GetItemQuDao != 0 && m_pItem.m_GetItemQuDao != 1)
                    {
                        IcCommonUIManager.Instance.CloseItemInfo();
                        IcCommonUIManager.Instance.DeleteRelieve();
                        CGameWorld.GetItemManager().GotoOtherPlane(m_pItem.m_GetItemQuDao);
                    }
                    else if (CGameWorld.MainRole().TryUseItem(m_pObj, true, 1, 0))
                    {
                        CGameWorld.MainRole().UseItem(m_pObj, 1, 0, true);
                    }
                }
                break;
            case Button_Type.EBT_XieXia:
                OnEquipUse();
                break;
            case Button_Type.EBT_QiangHua:      //道具强化
                IcCommonUIManager.Instance.CloseItemInfo();
                IcCommonUIManager.Instance.DeleteRelieve();
                IcCommonUIManager.Instance.OpenWindow("castpanel", false, true);
                IcCommonUIManager.Instance.m_czRecordCobj = m_pObj;
                break;
            case Button_Type.EBT_EquipQiangHua: //装备强化
                IcCommonUIManager.Instance.CloseItemInfo();
                IcCommonUIManager.Instance.DeleteAllWindowExpectMain();

                int Metier = m_pObj.m_oData.GetAttr((int)EAttrType.EAT_Star);
                if (Metier == (int)EIsQuality.EIS_Red)
                {
                    IcCommonUIManager.Instance.OpenWindow("castpanel", false, true);
                }
                else
                {
                    IcCommonUIManager.Instance.OpenWindow("ItemStrengthenPlane", false, true);
                }
                IcCommonUIManager.Instance.m_czRecordCobj = m_pObj;
                break;
            case Button_Type.EBT_EquipQiangHuaChenhzhang:
                IcCommonUIManager.Instance.CloseItemInfo();
                IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                IcCommonUIManager.Instance.OpenWindow("castpanel", false, true);
                IcCommonUIManager.Instance.m_czRecordCobj = m_pObj;
                break;
            case Button_Type.EBT_ChuShou:
            case Button_Type.EBT_CaiLiaoChuShou:
                // Both sell buttons share this path; a negative price or an unsellable template
                // shows nothing.
                bool bSell = m_pItem.IsSell();
                int price = m_pObj.GetPrice();
                if (bSell && price >= 0)
                {
                    string strinfo = String.Empty;
                    // Portrait items reuse the sell button with decompose wording, but the
                    // confirmation still goes to ConfirmFenJie.
                    if (m_pItem.m_eType == EIsType.EIS_MON_PIC)
                    {
                        strinfo = string.Format(Language.Get("TipsSureToDecompose"), m_pItem.Name);
                    }
                    else
                    {
                        strinfo = String.Format(Language.Get("DeterminedToSell"), m_pObj.QualityName, price);
                    }
                    IcMessageBox.ShowMessage(strinfo, Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(ConfirmFenJie));
                }
                break;
            case Button_Type.EBT_PEIZHI:    //装配
                // Configure closes the backpack window and opens the system panel.
                IcCommonUIManager.Instance.DeleteWindow("backpackpanel",true);
                IcCommonUIManager.Instance.OpenWindow("systempanel", false, true);
                break;
            case Button_Type.EBT_ACCESS:    //仓库存取
                // Warehouse access only works while the warehouse window exists; the bag the
                // object sits in decides between storing and taking out.
                if (IcWarehouse.Instance)
                {
                    //存入物品 
                    if (m_pObj.m_oData.m_iEquidIn != (int)EBagType.BGE_WARE)
                    {
                        IcWarehouse.Instance.Access(true, m_pObj);
                    }
                    else
                    {
                        IcWarehouse.Instance.Access(false, m_pObj);
                    }
                }
                break;
            case Button_Type.EBT_ZhuangBeiXiangQian:
                // Inlay button reuses the gem-inlay handler with the clicked button as its
                // non-null argument.
                dakongClick(go);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Prepares the one-key decompose panel: moves it to the world origin, restores each toggle
    /// from saved settings and fills its labels.
    /// </summary>
    private void SetStart()
    {
        m_mOneJianFenjiePart.transform.position = Vector3.zero;
        m_oToggle[0].value = IcSystemConfig.FenjieTypeGet(0);
        m_oToggle[1].value = IcSystemConfig.FenjieTypeGet(1);
        m_oToggle[2].value = IcSystemConfig.FenjieTypeGet(2);
        SetOneFenjieLan();
    }

    /// <summary>
    /// 初始化FeniieFilter复选框
    /// </summary>
    private void InitCheck()
    {
        // Registers one listener per quality; the loop bound is quality.Length, so m_oToggle needs
        // at least that many entries.
        for (int i = 0; i < quality.Length; i++)
        {
            UIEventListener.Get(m_oToggle[i].gameObject, i).onClickIndex += new UIEventListener.VoidDelegateIndex(ToggleClick);
        }
    }

    /// <summary>
    /// 一键分解复选框改变
    /// </summary>
    /// <param name="go"></param>
    /// <param name="index"></param>
    private void ToggleClick(GameObject go, int index)
    {
        // Ignores a null sender and negative indexes before saving the toggle.
        if (go == null || index < 0 || index > quality.Length)
        {
            return;
        }
        // Saves the toggle's current value under its index so SetStart restores it next time.
        IcSystemConfig.FenjieTypeSet(index, m_oToggle[index].value);
    }

    /// <summary>
    /// Fills the panel title, each toggle label from keys SelectType_0, SelectType_1 and so on, and
    /// the OK text; every FindChild target must exist.
    /// </summary>
    private void SetOneFenjieLan()
    {
        m_mOneJianFenjiePart.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("TextOneFenjieTitle");
        for (int i = 0; i < m_oToggle.Length; i++)
        {
            m_oToggle[i].transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("SelectType_" + i);
        }
        m_sureBtn.GetComponent<UILabel>().text = Language.Get("OK");
    }
    /// <summary>
    /// 点击确定
    /// </summary>
    /// <param name="go"></param>
    private void SureClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Reset so a previous selection cannot carry into this one.
        iType = -1;
        string strinfo = string.Empty;

        for (int i = 0; i < quality.Length; i++)
        {
            if (m_oToggle[i].value == true)
            {
                if (iType == -1)
                {
                    // Each checked toggle sets bit number quality[i]; for example, checking
                    // toggles 0 and 2 gives (1 << Normal) | (1 << Rare), and the prompt lists both
                    // pieces separated by commas.
                    iType = 1 << (int)quality[i];
                    strinfo += Str[i];
                }
                else
                {
                    iType = iType | 1 << ((int)quality[i]);
                    strinfo += " ," + Str[i];
                }
            }
        }
        // With nothing checked iType stays -1, so a tip is shown and no prompt opens.
        if (iType < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TipsChooseTypeToResolve"));
            return;
        }

        strinfo = String.Format(Language.Get("TipsToSureResolve"), strinfo);
        IcMessageBox.ShowMessage(strinfo, Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(SureFenjie));
    }
    private void BgbackClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Tapping the background only hides the one-key panel.
        BOneJianFenjiePart = false;
    }
    private void SureFenjie(object[] arges)
    {
        // Runs as the message-box callback; it uses iType as last built by SureClick.
        CGameWorld.GetItemManager().OneBtnFenJieItem(iType);
    }
    //以打开详细规则 
    private void XiangqingClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Rule scripts are numbered 20000 plus the set id, e.g. set 31 runs
        // otherdata/lua/rule/20031.
        int iId = 20000 + m_iTaoZhaungId;
        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", iId));
    }
    /// <summary>
    /// 加载资源文件
    /// </summary>
    public void LoadAsset()
    {
        // The first call adds an async loader component to m_listParent and shows the list when
        // OnCallBack fires; later calls use the cached prefab at once.
        if (m_selItemInfoPrefab == null)
        {
            IcAsyncAssetUI asyncAssetUI = m_listParent.AddComponent<IcAsyncAssetUI>();
            if (asyncAssetUI != null)
            {
                asyncAssetUI.AddCallBack(new IcAsyncAssetUI.OnCallBack(OnCallBack));
                asyncAssetUI.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
            }
        }
        else
        {
            ShowItemList();
        }
    }

    /// <summary>
    /// 资源文件加载完成callback
    /// </summary>
    /// <param name="asset"></param>
    private void OnCallBack(UnityEngine.Object asset)
    {
        // A non-GameObject asset leaves the cache null, and ShowItemList then returns without
        // drawing anything.
        m_selItemInfoPrefab = (asset as GameObject);

        ShowItemList();
    }

    /// <summary>
    /// 显示列表
    /// </summary>
    private void ShowItemList()
    {
        // Needs both the parent and the loaded prefab.
        if (m_listParent == null || m_selItemInfoPrefab == null)
        {
            return;
        }

        // The panel is built once: old children of m_listParent are removed, the prefab is added
        // and its selection callback is hooked.
        if (m_itemPanel == null)
        {
            CUtil.DeleteAllChildren(m_listParent);

            GameObject obj = CUtil.AddChild(m_listParent, m_selItemInfoPrefab);
            if (obj == null)
            {
                return;
            }
            m_itemPanel = obj.GetComponent<IcSelectItemPanel>();
            m_itemPanel.AddCallBack(new IcSelectItemPanel.OnSelItemCallBack(OnSelItemCallBack));
        }

        if (m_itemPanel != null)
        {
            m_itemPanel.gameObject.SetActive(true);
            // Each call reactivates the panel and refills it with items for the current object,
            // using the VIP-use filter and the prop classification.
            m_itemPanel.SetItems(EFilterType.EFT_USE_VIPITEM, EIsType.EIS_Error, m_pObj, (int)EItemClassifyType.EICT_Prop);
        }
    }

    /// <summary>
    /// Selection callback: picking an item applies the current growth item to it, after level and
    /// experience checks.
    /// </summary>
    private void OnSelItemCallBack(CIsObject cObj, bool bSel)
    {
        if (cObj == null)
        {
            return;
        }

        if (bSel)
        {
            int nEquidIn = cObj.m_oData.m_iEquidIn;
            int nLv = cObj.m_oData.GetAttr((int)EAttrType.EAT_Lvl);

            // Only levels 0 to 19 pass, which keeps the index into g_iChengZhangExp within those
            // entries.
            if (nLv < 0 || nLv >= 20)
            {
                return;
            }

            int nNowExp = cObj.m_oData.GetAttr((int)EAttrType.EAT_ChengZhangLvl);
            int nMaxExp = CGameWorld.GetItemManager().g_iChengZhangExp[nLv];

            // Experience items are refused when the target's growth experience already equals the
            // table value for its level.
            if (cObj.m_pItem.m_eType == EIsType.EIS_USE_ADDWEAPONEXP && nNowExp == nMaxExp)
            {
                IcMessageQueue.PushMessage(Language.Get("TipsExpIsFull"));
                return;
            }

            // The third argument of UseItem is the bag or slot id of the chosen target, read
            // before the checks.
            if (CGameWorld.MainRole().TryUseItem(m_pObj,false,1,0))
            {
                CGameWorld.MainRole().UseItem(m_pObj, 1, nEquidIn, true);
            }
        }
    }

    /// <summary>
    /// Called after a use: refreshes the list while the backpack still holds this item id,
    /// otherwise hides the list panel.
    /// </summary>
    public void CloseChoosePlane()
    {
        CIsContainer backpack = CGameWorld.MainRole().GetBackPack();
        if (backpack == null)
        {
            return;
        }

        // Counts by the template id of the shown object, so any stack of the same item keeps the
        // list open.
        int nCount = backpack.Count(m_pObj.m_pItem.m_iItemID);
        if(nCount > 0)
        {
           ShowItemList();
        }
        else
        {
            m_itemPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the shown object between worn and carried for the role IcCommonUIManager is
    /// inspecting.
    /// </summary>
    public void OnEquipUse()    //穿戴 卸下
    {
        m_pRole = IcCommonUIManager.Instance.m_itemInfoRole;
        if (m_pRole == null)
        {
            return;
        }
        if (m_pObj == null || m_pRole == null)
        {
            return;
        }
        // A port of 0 or above means the role already wears this object there, so it is taken off;
        // a negative port means it is put on.
        EEquipPart ePart = m_pRole.GetItemUsePort(m_pObj);
        if ((int)ePart >= 0)
        {
            IcAudioSystem.Instance.PlaySound("takeoff.wav", 1.0f, false);
            // The call with true acts as a check; only when it passes is the same call repeated
            // with false.
            if (m_pRole.GetPetItem(ePart, true))
            {
                m_pRole.GetPetItem(ePart, false);
            }
        }
        else
        {
            IcAudioSystem.Instance.PlaySound("puton.wav", 1.0f, false);
            // Pet eggs are never put on through this path; they only play the put-on sound.
            if (m_pObj.QueryItem().m_eType != EIsType.EIS_PET_EGG && m_pRole.GivePetItem(m_pObj, true))
            {
                m_pRole.GivePetItem(m_pObj, false);
            }
        }
    }

    /// <summary>
    /// OK callback shared by decompose, sell and task-item sell prompts; every path ends in the
    /// item manager's FenJieItem with this object's id.
    /// </summary>
    private void ConfirmFenJie(object[] args)        //分解or出售
    {
        if (m_pObj != null)
        {
            // Sets the back-first flag on IcCommonUIManager before either path runs.
            IcCommonUIManager.Instance.IsBackFirst = true;
            // Items that need extra confirmation get the arithmetic check panel instead of being
            // sent at once.
            if (CGameWorld.GetItemManager().TryNeedFenJieItem(m_pObj))
            {
                BmFenjiePart = true;
                m_mFenjiePart.transform.position = Vector3.zero;
                SetPassWordForFenjie();
            }
            else
            {
                IcCommonUIManager.Instance.IsBtnFenjie = true;
                // Sets the button-decompose flag on IcCommonUIManager, then asks the item manager
                // to decompose by object id.
                CGameWorld.GetItemManager().FenJieItem((int)m_pObj.m_oId);
            }
        }
    }

    /// <summary>
    /// Creates a small sum for the player to solve: two random digits and three answer buttons, one
    /// holding the correct total.
    /// </summary>
    private void SetPassWordForFenjie()
    {
        m_InputLab.text = Language.Get("Tips_ClickAnsToSure");
        // Integer Random.Range excludes its upper bound, so each addend is 0 to 8 and the answer
        // is 0 to 16.
        int iNum1 = UnityEngine.Random.Range(0, 9);
        int iNum2 =UnityEngine.Random.Range(0, 9);
        m_fenjiePassWordLab.text = String.Format("{0}+{1}=", iNum1, iNum2);
        m_iSureInt = iNum1 + iNum2;

        // Picks which of the three buttons holds the true answer.
        int iIndex = UnityEngine.Random.Range(0, MAX_SURE_NUM);
        for (int i = 0; i < MAX_SURE_NUM;i++ )
        {
            UILabel lable = m_BtnSures[i].GetComponent<UILabel>();
            if (lable == null)
            {
                continue;
            }

            if (i == iIndex)
            {
                m_iCurrentInt[i] = m_iSureInt;
            }
            else
            {
                // Other buttons get 0 to 19; one that equals the answer is bumped by one, e.g.
                // answer 7 and draw 7 shows 8.
                m_iCurrentInt[i] = UnityEngine.Random.Range(0, 20);
                if (m_iCurrentInt[i] == m_iSureInt)
                {
                    m_iCurrentInt[i]++;
                }
            }
            lable.text = m_iCurrentInt[i].ToString();
        }
    }

    /// <summary>
    /// Answer-button handler: a match decomposes the item, a wrong pick closes the panel with an
    /// error tip.
    /// </summary>
    private void SureClick(GameObject go, int index)
    {
        if (go == null || index < 0 || index > MAX_SURE_NUM)
        {
            return;
        }

        // Compares the picked button's stored value with the sum saved by SetPassWordForFenjie.
        if (m_iSureInt == m_iCurrentInt[index])
        {
            IcCommonUIManager.Instance.IsBtnFenjie = true;
            CGameWorld.GetItemManager().FenJieItem((int)m_pObj.m_oId);
        }
        else
        {
            BmFenjiePart = false;
            IcMessageQueue.PushMessage(Language.Get("Tips_AnswerError"));
        }
    }

    /// <summary>
    /// Cancel closes the check panel without decomposing.
    /// </summary>
    private void CancelClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        BmFenjiePart = false;
    }

    #region C6
    /// <summary>
    /// The write-only properties below all follow one pattern: they touch their widget only when it
    /// is assigned, so a missing widget is skipped.
    /// </summary>
    private string ItemName         //物品名字
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    private string ItemLv           //物品等级
    {
        set
        {
            if (m_itemLv != null)
            {
                m_itemLv.text = value;
            }
        }
    }

    private string ItemPrice        //物品价格
    {
        set
        {
            if (m_itemPrice != null)
            {
                m_itemPrice.text = value;
            }
        }
    }

    private string ItemType         //物品分类
    {
        set
        {
            if (m_itemType != null)
            {
                m_itemType.text = value;
            }
        }
    }

    private string OtherAttack//武器的另一个属性
    {
        set
        {
            if (m_OtherAttack != null)
            {
                m_OtherAttack.text = value;
            }
        }
    }

    private string ItemPhyle        //物品适用于（武器、衣服...）
    {
        set
        {
            if (m_itemPhyle != null)
            {
                m_itemPhyle.text = value;
            }
        }
    }
    private string ItemJieduan      //物品阶段
    {
        set
        {
            if (m_itemJieduan != null)
            {
                m_itemJieduan.text = value;
            }
        }
    }
    /// <summary>
    /// Shows or hides the stage label rather than setting its text.
    /// </summary>
    private bool BItemJieduanShow      //物品阶段是否显示
    {
        set
        {
            if (m_itemJieduan != null)
            {
                m_itemJieduan.gameObject.SetActive(value);
            }
        }
    }
    /// <summary>
    /// Sets a sprite name on the stage icon.
    /// </summary>
    private string ItemZhizi        //物品纸质显示
    {
        set
        {
            if (m_itemZhizi != null)
            {
                m_itemZhizi.spriteName = value;
            }
        }

    }
    private string ItemDesc         //物品描述
    {
        set
        {
            if (m_itemDesc != null)
            {
                m_itemDesc.text = value;
            }
        }
    }

    private bool Bzhanshi        //物品展示
    {
        set
        {
            if (m_zhanshi != null)
            {
                m_zhanshi.SetActive(value);
            }
        }
    }

    private bool BEquipOperPart      //装备装备
    {
        set
        {
            if (m_equipOperPart != null)
            {
                m_equipOperPart.SetActive(value);
            }
        }
    }

    private bool BPropOperPart      //非装备道具
    {
        set
        {
            if (m_propOperPart != null)
            {
                m_propOperPart.SetActive(value);
            }
        }
    }

    private bool BOtherBtnPart      //展示出售
    {
        set
        {
            if (m_OtherBtnPart != null)
            {
                m_OtherBtnPart.SetActive(value);
            }

        }
    }

    private bool BBeEquipOperPart     //穿戴装备
    {
        set
        {
            if (m_beEquipOpePart != null)
            {
                m_beEquipOpePart.SetActive(value);
            }
        }
    }

    private bool BMaterialOperPart     //材料出售
    {
        set
        {
            if (m_materialOperPart != null)
            {
                m_materialOperPart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Shows the arithmetic check panel used before decomposing.
    /// </summary>
    private bool BmFenjiePart     //一键分解
    {
        set
        {
            if (m_mFenjiePart != null)
            {
                m_mFenjiePart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Shows the quality-filter panel for one-key decompose.
    /// </summary>
    private bool BOneJianFenjiePart//一键分解
    {
        set
        {
            if (m_mOneJianFenjiePart != null)
            {
                m_mOneJianFenjiePart.SetActive(value);
            }
        }
    }

    private string UseLab
    {
        set
        {
            if (m_useLabel != null)
            {
                m_useLabel.text = value;
            }
        }
    }
    private bool BOneAccessPart     //一键存取
    {
        set
        {
            if (m_mAccessPart != null)
            {
                m_mAccessPart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole popup for m_pObj; later steps in this method override earlier visibility
    /// choices, so their order matters.
    /// </summary>
    private void UpdateItemInfo()
    {
        // Clear first hides every part and empties the text, so each item starts from the same
        // blank state.
        Clear();
        if (m_pObj == null)
        {
            return;
        }
        // m_pItem is refreshed here and read by all later steps and by the action handlers.
        m_pItem = m_pObj.QueryItem();
        if (m_pItem == null)
        {
            return;
        }
        UseLab = Language.Get("Hero_Use");
        ItemName = m_pObj.QualityName;
        int iItemPartLv = m_pItem.m_iUseLvl;
        int iPlayerLv = 0;
        if (IcCommonUIManager.Instance.m_czRecordRole == null)
        {
            IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
        }
        iPlayerLv = IcCommonUIManager.Instance.m_czRecordRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
        // Level text turns red when the role's level is below the use level, e.g. a level 30 role
        // viewing a level 40 item.
        if (iPlayerLv >= iItemPartLv)
        {
            ItemLv = string.Format("[ceb089]{0}[-].{1}", "Lv", iItemPartLv);        //装备等级
        }
        else
        {
            ItemLv = string.Format("[ceb089]{0}[-].[FF0000]{1}[-]", "Lv", iItemPartLv);        //装备等级
        }

        // The slot prefab is fetched once and reused on later refreshes.
        if (m_slotTemplate == null)
        {
            m_slotTemplate = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }

        // A fresh non-interactive slot showing this object replaces the previous one, with
        // cooldown hidden.
        if (m_descSlot != null && m_slotTemplate != null)
        {
            CUtil.DeleteAllChildren(m_descSlot);
            GameObject sltobj = CUtil.AddChild(m_descSlot, m_slotTemplate);
            IcSlot _islot = sltobj.GetComponentInChildren<IcSlot>();
            if (_islot != null)
            {
                _islot.ServedObj = m_pObj;
                _islot.IsEnable = false;
                _islot.BShowCoolDown = false;
            }
        } 

        /////////////////////////////出售/////////////////////////////
        GameObject obj = m_allButtons[9];
        if (obj != null)
        {
            // Slot 9 is EBT_ChuShou; it and the price label appear only for sellable items, and
            // portrait items relabel it as decompose.
            obj.SetActive(m_pItem.IsSell());
            m_itemPrice.gameObject.SetActive(m_pItem.IsSell());
            if (m_pItem.m_eType == EIsType.EIS_MON_PIC)
            {
                obj.GetComponentInChildren<UILabel>().text = Language.Get("TextDecomposition");
            }
            else
            {
                obj.GetComponentInChildren<UILabel>().text = Language.Get("TextSell");
            }
        }
        // Slot 10, the material sell button, is always hidden here, while the price label follows
        // sellability again.
        obj = m_allButtons[10];
        if (obj != null)
        {
            obj.SetActive(false);
            m_itemPrice.gameObject.SetActive(m_pItem.IsSell());
        }

        // Without these two groups the rest of the layout is skipped.
        if (m_equipOperPart == null || m_propOperPart == null)
        {
            return;
        }
        //赋初值
        m_daojuqianghuaButton.SetActive(false);
        // Defaults before the classification switch: the extra item buttons hidden, the shared
        // buttons shown, the type label wide.
        m_dakongButton.SetActive(false);
        m_baoshihechengButton.SetActive(false);
        m_hechengBtn.SetActive(false);
        BOtherBtnPart = true;
        Bzhanshi = true;
        m_itemType.width = 350;

        // The classification picks which button group and which description builder run.
        int iClassifyType = m_pItem.GetItemClassifyType();
        m_allButtons[(int)Button_Type.EBT_PEIZHI].SetActive(false);
        // Acquisition channel 0 hides Use; any other value shows the prop buttons with Use, even
        // for equipment.
        if (m_pItem.m_GetItemQuDao == 0)
        {
            m_allButtons[(int)Button_Type.EBT_ShiYong].SetActive(false);
        }
        else
        {
            BPropOperPart = true;
            m_bclickUseGotoOtherPlane = true;
            m_allButtons[(int)Button_Type.EBT_ShiYong].SetActive(true);
        }
        // Only equipment, props, materials and gems have branches; other classifications keep the
        // defaults above.
        switch (iClassifyType)
        {
            case (int)EItemClassifyType.EICT_Equip:
                {
                    CIsData isData = m_pObj.QueryData();
                    if (isData == null)
                    {
                        return;
                    }
                    CIsItem isItem = m_pObj.QueryItem();
                    if (isItem == null)
                    {
                        return;
                    }

                    // Worn equipment shows the unequip group; slot 7 is EBT_EquipQiangHua and slot
                    // 8 is EBT_EquipQiangHuaChenhzhang.
                    if (m_eState == EItemState.EIS_AlreadyEquip)
                    {
                        BBeEquipOperPart = true;
                        Bzhanshi = true;
                        int nDifLevel = isData.GetAttr((int)EAttrType.EAT_Star);
                        GameObject change = m_allButtons[7];
                        GameObject updata = m_allButtons[8];
                        if (change != null)
                        {
                            // Weapons show the strengthen button only at EIS_Red quality; other
                            // worn equipment always shows it, and slot 8 is always hidden.
                            if (isItem.m_eType == EIsType.EIS_Weapon)
                            {
                                if (nDifLevel == (int)EIsQuality.EIS_Red)
                                {
                                    change.SetActive(true);
                                }
                                else
                                {
                                    change.SetActive(false);
                                }
                            }
                            else
                            {
                                change.SetActive(true);
                            }
                        }
                        if (updata != null)
                        {
                            updata.SetActive(false);
                        }

                        m_grid.enabled = true;
                    }
                    else if (m_eState == EItemState.EIS_NoEquip)
                    {
                        // Carried equipment shows the equip group; slot 6 is EBT_QiangHua and slot
                        // 3 is EBT_OneJianFenJie.
                        BEquipOperPart = true;
                        Bzhanshi = true;
                        GameObject qiangHuaButton = m_allButtons[6];
                        GameObject fenJieButton = m_allButtons[3];
                        int nDifLevel = isData.GetAttr((int)EAttrType.EAT_Star);
                        // Below or above EIS_Red, slot 3 shows and slot 6 hides; at EIS_Red it is
                        // the other way round.
                        if (nDifLevel != (int)EIsQuality.EIS_Red)
                        {
                            qiangHuaButton.SetActive(false);
                            fenJieButton.SetActive(true);
                        }
                        else
                        {
                            qiangHuaButton.SetActive(true);
                            fenJieButton.SetActive(false);
                        }
                    }
                    // Narrows the type label to leave room beside it for the power figures.
                    m_itemType.width = 140;

                    BEquipAttrPart = true;
                    SetEquipDesc();
                }
                break;
            case (int)EItemClassifyType.EICT_Prop:          //非装备道具
                {
                    // Props shown with no role get no action buttons, only the description.
                    if (m_eState != EItemState.EIS_NoRole)
                    {
                        // These types follow the acquisition channel for Use; other props always
                        // show it.
                        if (m_pItem.m_eType == EIsType.EIS_PetSkillBook
                            || m_pItem.m_eType == EIsType.EIS_RideSkillBook
                            || m_pItem.m_eType == EIsType.EIS_USE_EXP
                            || m_pItem.m_eType == EIsType.EIS_CHEATS_REBIRTH_VIP
                            || m_pItem.m_eType == EIsType.EIS_Task
                            )
                        {
                            BPropOperPart = true;
                            m_bclickUseGotoOtherPlane = true;
                            if (m_pItem.m_GetItemQuDao == 0)
                            {
                                m_allButtons[(int)Button_Type.EBT_ShiYong].SetActive(false);
                            }
                            else
                            {
                                m_allButtons[(int)Button_Type.EBT_ShiYong].SetActive(true);
                            }
                        }
                        else
                        {
                            BPropOperPart = true;
                            m_allButtons[(int)Button_Type.EBT_ShiYong].SetActive(true);
                        }

                        // Slow-recovery potions also show the configure button.
                        if (m_pItem.m_eType == EIsType.EIS_SLOW_HP
                            || m_pItem.m_eType == EIsType.EIS_SLOW_MP
                            || m_pItem.m_eType == EIsType.EIS_PET_SLOW_HP
                            )
                        {
                            BPropOperPart = true;
                            m_allButtons[(int)Button_Type.EBT_PEIZHI].SetActive(true);
                        }
                        else
                        {
                            BPropOperPart = true;
                            m_allButtons[(int)Button_Type.EBT_PEIZHI].SetActive(false);
                        }
                    }
                    SetNoneEquipDesc();
                }
                break;
            // Materials only get the sell group and a plain description.
            case (int)EItemClassifyType.EICT_Material:      //材料
                {
                    BMaterialOperPart = true;
                    SetNoneEquipDesc();
                }
                break;
            // Gems share the equipment attribute layout.
            case (int)EItemClassifyType.EICT_Jewel:        //宝石
                {
                    BEquipAttrPart = true;
                    SetEquipDesc();
                }
                break;
        }

        // Runs after the switch so the compose button reflects this item even when branches
        // touched it.
        ShowHechengBtn();

        //找不到道具的界面
        if (m_IcSearchItemUi != null)
        {
            // An object not found in the bag switches the popup to the drop-source view and hides
            // all action groups and the description.
            if (!m_pObj.m_IsEnoughInBag)
            {
                m_IcSearchItemUi.gameObject.SetActive(true);
                m_IcSearchItemUi.ShowItemDiaoluo(m_pObj);
                m_itemDesc.gameObject.SetActive(false);

                BBeEquipOperPart = false;
                BEquipOperPart = false;
                BEquipAttrPart = false;
                BPropOperPart = false;
                BOtherBtnPart = false;
                BmFenjiePart = false;
                BOneJianFenjiePart = false;
                BOneAccessPart = false;
                m_bclickUseGotoOtherPlane = false;
            }
            else
            {
                m_IcSearchItemUi.gameObject.SetActive(false);
                m_itemDesc.gameObject.SetActive(true);
            }
        }


        // While the warehouse window exists, everything except the store/take-out group is hidden,
        // whatever was chosen above.
        if (IcWarehouse.Instance)
        {
            Bzhanshi = false;
            BEquipOperPart = false;
            BPropOperPart = false;
            BBeEquipOperPart = false;
            BOtherBtnPart = false;
            BMaterialOperPart = false;
            BmFenjiePart = false;
            BOneJianFenjiePart = false;
            BOtherBtnPart = false;
            BdesEggPart = false;
            BItemJieduanShow = false;
            BOneAccessPart = true;
            m_bclickUseGotoOtherPlane = false;
            //存取文字
            if (m_pObj.m_oData.m_iEquidIn != (int)EBagType.BGE_WARE)
            {
                // Button text follows the bag the object is in: outside the warehouse it offers
                // storing, inside it offers taking out.
                m_accessLabel.text = Language.Get("TextSaveIn");
            }
            else
            {
                m_accessLabel.text = Language.Get("TextLoadOut");
            }
        }

        // While the cast panel exists, the show-in-chat group stays hidden.
        if (IcCommonUIManager.Instance.CastPanelManage != null)
        {
            Bzhanshi = false;
        }
    }
    /// <summary>
    /// 战力比较
    /// </summary>
    private bool BZhanLiCompare
    {
        // Toggles the renderer of the power-compare arrow rather than its GameObject.
        set
        {
            if (m_zhanLiCompare != null)
            {
                m_zhanLiCompare.enabled = value;
            }
        }
    }

    /// <summary>
    /// Setting the sprite name also switches its frame animation: on for JTGreen01_01, off for any
    /// other name.
    /// </summary>
    private string StrZhanLiCompare
    {
        set
        {
            if (m_zhanLiCompare != null)
            {
                m_zhanLiCompare.spriteName = value;
            }
            if (value == "JTGreen01_01")
            {
                BUserSpriteAnimation = true;
            }
            else
            {
                BUserSpriteAnimation = false;
            }
        }
    }
    /// <summary>
    /// Reads m_zhanLiCompare directly, so that widget must be assigned.
    /// </summary>
    public bool BUserSpriteAnimation
    {
        set
        {
            UISpriteAnimation DesSprite = m_zhanLiCompare.GetComponent<UISpriteAnimation>();
            if (DesSprite != null)
            {
                DesSprite.enabled = value;
            }
        }
    }
    /// <summary>
    /// Shows compose only when the active-data manager has a compose recipe for this item id.
    /// </summary>
    private void ShowHechengBtn()
    {
        if (m_pObj == null || m_pItem == null)
        {
            return;
        }
        // With the inlay UI or consignment UI open the button is left as UpdateItemInfo set it,
        // which is hidden.
        if (IcInlayUI.Instance != null)
        {
            return;
        }
        if (IcConsignmentline.Instance != null)
        {
            return;
        }
        // This gem type is always excluded from compose here.
        if (m_pItem.m_eType == EIsType.EIS_Baolie_FM)
        {
            m_hechengBtn.SetActive(false);
            return;
        }
        int itemID = m_pItem.m_iItemID;
        IcActiiveDateManage.CHechengData hechengDate = null;
        hechengDate = CGameWorld.GetActiveDataManage().FindHechengdata(itemID);
        if (hechengDate == null)
        {
            m_hechengBtn.SetActive(false);
        }
        else
        {
            m_hechengBtn.SetActive(true);
        }
    }

    private bool BdesEggPart      //装备栏
    {

        set
        {
            if (m_propOperPart != null)
            {
                m_desEgg.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Fills the equipment and gem view: type and class texts, power digits, growth info, attribute
    /// rows and the compare arrows against the worn piece.
    /// </summary>
    private void SetEquipDesc()
    {
        if (m_pObj == null || m_pItem == null)
        {
            return;
        }

        // NGUI colour tags wrap the caption; the value after [-] uses the default colour.
        ItemType = string.Format("[ceb089]{0}:[-]{1}", Language.Get("TypeFormat"), m_pObj.GetItemType());

        int iMePlayer = -1;
        if (IcCommonUIManager.Instance.m_czRecordRole == null)
        {
            IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
        }
        iMePlayer = IcCommonUIManager.Instance.m_czRecordRole.GetAttr((int)ERoleAttr.ERA_METIER);

        int iZhiye = m_pItem.m_iMetier;       //装备职业类型
        // A class of 0 fits every class; otherwise a class not matching the inspected role is
        // shown in red.
        if (iMePlayer == iZhiye || iZhiye == 0)
        {
            ItemPhyle = string.Format("[ceb089]{0}:[-]{1}", Language.Get("ROLE_ATTR_26"), m_pItem.GetRoleMetierString(m_pItem.m_iMetier));
        }
        else
        {
            ItemPhyle = string.Format("[ceb089]{0}:[-][FF0000]{1}[-]", Language.Get("ROLE_ATTR_26"), m_pItem.GetRoleMetierString(m_pItem.m_iMetier));
        }

        // Power digits, growth data and attribute rows are drawn in this order before the compare
        // arrows.
        SetItemZhanLi();
        SetItemChengZhangAtt();

        SetEquipAttr();

        // The caller can skip the basic-attribute comparison, which then hides both basic arrows.
        if (m_bShowJichuCompare)
        {
            CompareJichuShuxing();
        }
        else
        {
            BJiChuZhanLiCompare = false;
            BJiChuNextZhanLiCompare = false;
        }

        int iPlayerLv = CGameWorld.MainRole().GetAttr( (int)ERoleAttr.ERA_LEVEL );
        // The inlay button appears only from the OPEN_ZHUANZHONGBAO role level.
        if (iPlayerLv < (int)EOpenModular.OPEN_ZHUANZHONGBAO)
        {
            m_allButtons[(int)Button_Type.EBT_ZhuangBeiXiangQian].SetActive(false);
        }
        else
        {
            m_allButtons[(int)Button_Type.EBT_ZhuangBeiXiangQian].SetActive(true);
        }

        // Attribute gems at that level show inlay and gem compose unless the inlay or consignment
        // UI is open, and replace type and description text.
        if (m_pItem.m_eType == EIsType.EIS_Stuff_ATTR && iPlayerLv >= (int)EOpenModular.OPEN_ZHUANZHONGBAO)
        {
            if (IcInlayUI.Instance == null && IcConsignmentline.Instance == null)
            {
                m_dakongButton.SetActive(true);
                m_baoshihechengButton.SetActive(true);
                m_dakonglabel.text = Language.Get("Inlay");
            }

            ItemType = string.Format("[ceb089]{0}:[-]{1}", Language.Get("TypeFormat"), Language.Get("TextGem"));
            // A blank sprite name also turns the compare animation off through the setter.
            StrZhanLiCompare = "  ";

            // Table descriptions hold literal backslash-n pairs, which are turned into real line
            // breaks.
            string sInfo = string.Format("\n\n{0}", m_pItem.Description);
            ItemDesc = sInfo.Replace("\\n", "\n");
        }

        if (m_pItem.m_eType == EIsType.EIS_Ride)                 //宝宝蛋说明
        {
            BdesEggPart = true;
            m_desEgg.text = m_pItem.Description.Replace("\\n", "\n");
        }

        //战力比较
        if (IcCommonUIManager.Instance.m_czRecordRole == null)
        {
            IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
        }
        // Compares against the inspected role's worn item in the same port.
        CIsEquipmentBox equipmentBox = IcCommonUIManager.Instance.m_czRecordRole.GetEquipBox();
        if (equipmentBox != null)
        {
            EEquipPart iPost = m_pItem.m_ePart;                          //获取本身装备位置
            // Ports outside EEP_Cap to EEP_Ride have no comparison, and the arrow keeps its
            // earlier state.
            if ((int)iPost < (int)EEquipPart.EEP_Cap || (int)iPost > (int)EEquipPart.EEP_Ride)
            {
                return;
            }
            // Items the main role cannot use by class get no arrow.
            if (!m_pItem.CanUseByMetier(CGameWorld.MainRole()))
            {
                BZhanLiCompare = false;
            }
            else
            {
                // An empty port counts as an upgrade and shows the animated green arrow.
                CIsObject cEquipObj = equipmentBox.m_PetItem[(int)iPost];    //装备位置的装备

                if (cEquipObj == null)
                {
                    BZhanLiCompare = true;
                    StrZhanLiCompare = "JTGreen01_01";
                }
                else
                {
                    bool bWeapon = false;
                    // The weapon flag comes from the worn item and is used for both power values
                    // so they are computed alike.
                    if (cEquipObj.QueryItem().m_eType == EIsType.EIS_Weapon)
                    {       
                        bWeapon = true;
                    }
                    int nSurZhanli = cEquipObj.GetZhanLi(bWeapon);         //自身位置装备战力
                    int nMyZhanli = m_pObj.GetZhanLi(bWeapon);             //我的装备战力
                    // Positive difference shows JTGreen01_01, negative shows icon_018, equal hides
                    // the arrow; e.g. 850 against 900 gives -50.
                    int nValue = nMyZhanli - nSurZhanli;
                    if (nValue < 0)
                    {
                        BZhanLiCompare = true;
                        StrZhanLiCompare = "icon_018";
                    }
                    else if (nValue > 0)
                    {
                        BZhanLiCompare = true;
                        StrZhanLiCompare = "JTGreen01_01";
                    }
                    else
                    {
                        BZhanLiCompare = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 设置战力
    /// </summary>
    private void SetItemZhanLi()
    {
        // Draws the object's power as one sprite per digit under m_zhanliparent, after removing
        // the old digits.
        if (m_zhanliparent == null || m_zhanLiAtlas == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_zhanliparent);
        if (m_pObj == null)
        {
            return;
        }

        int nZhanli = 0;
        // Computed with the weapon flag off, unlike the comparison in SetEquipDesc.
        nZhanli = m_pObj.GetZhanLi(false);
        string szZhanli = nZhanli.ToString();
        int iLength = szZhanli.Length;

        UISprite zhanliSprite;
        int iPosX = 0;
        for (int i = 0; i < iLength; i++)
        {
            // Digit characters name sprites zhanli_0 to zhanli_9; a negative value would also
            // request a sprite for its minus sign.
            zhanliSprite = NGUITools.AddSprite(m_zhanliparent, m_zhanLiAtlas, string.Format("zhanli_{0}", szZhanli[i]));
            zhanliSprite.depth = 10;
            zhanliSprite.pivot = UIWidget.Pivot.Left;
            zhanliSprite.type = UIBasicSprite.Type.Simple;
            zhanliSprite.MakePixelPerfect();
            zhanliSprite.cachedTransform.localPosition = new Vector3(iPosX, 0, 0);
            // Each digit starts where the last ended minus 4 pixels; e.g. widths of 20 place
            // digits at x 0, 16, 32.
            iPosX += zhanliSprite.width + ZHANLI_SPACING;
        }
    }

    private float ExpSlider
    {
        set
        {
            if (m_expSlider != null)
            {
                m_expSlider.value = value;
            }
        }
    }

    private string SliderVal
    {
        set
        {
            if (m_sliderValue != null)
            {
                m_sliderValue.text = value;
            }
        }
    }

    /// <summary>
    /// 设置装备成长属性
    /// </summary>
    private void SetItemChengZhangAtt()
    {
        // Shows growth data only for EIS_Red quality: growth-point icons and an experience bar.
        if (m_ranDianObj == null || m_glowExpObj ==null || m_ranDianParent == null || m_ranAtlas == null || m_font == null)
        {
            return;
        }

        if (m_pObj == null)
        {
            return;
        }
        CIsData isData = m_pObj.QueryData();
        if (isData == null)
        {
            return;
        }

        int iDiffilet = isData.GetAttr( (int)EAttrType.EAT_Star );
        // Other qualities hide the growth widgets and widen the class label to 354.
        if (iDiffilet != (int)EIsQuality.EIS_Red)
        {
            m_ranDianObj.SetActive(false);
            m_glowExpObj.SetActive(false);
            m_itemPhyle.width = 354;
           
        }
        else
        {
            m_glowExpObj.SetActive(true);
            int iRanDian = isData.GetAttr((int)EAttrType.E_BLingShi);
            // With growth points the class label narrows to 136 to make room for the icons.
            if (iRanDian > 0)
            {
                CUtil.DeleteAllChildren(m_ranDianParent);
                m_ranDianObj.SetActive(true);
                m_ranDianParent.SetActive(true);
                m_itemPhyle.width = 136;
                m_linrandian.text = string.Empty;

                int iPosX = 0;
                // The first icon sits at x 0 and animates by cycling sprites named with the ran_
                // prefix at 10 frames per second.
                UISprite randianSprite = NGUITools.AddSprite(m_ranDianParent, m_ranAtlas, "ran_00");
                if (randianSprite != null)
                {
                    randianSprite.pivot = UIWidget.Pivot.Left;
                    randianSprite.cachedTransform.localPosition = new Vector3(iPosX, 0, 0);
                    randianSprite.MakePixelPerfect();
                    randianSprite.depth = 1;

                    UISpriteAnimation spAni = randianSprite.gameObject.AddComponent<UISpriteAnimation>();
                    if (spAni != null)
                    {
                        spAni.framesPerSecond = 10;
                        spAni.namePrefix = "ran_";
                    }
                    // Step between icons is the icon width minus 20.
                    iPosX = randianSprite.width + RANDIAN_SPACING;

                    // From 1 to 5 points one icon is drawn per point; icon i sits at step times i,
                    // e.g. a step of 20 gives 0, 20, 40.
                    if (iRanDian < 6)
                    {
                        for (int i = 1; i < iRanDian; i++)
                        {
                            randianSprite = NGUITools.AddSprite(m_ranDianParent, m_ranAtlas, "ran_00");
                            if (randianSprite != null)
                            {
                                randianSprite.pivot = UIWidget.Pivot.Left;
                                randianSprite.cachedTransform.localPosition = new Vector3(iPosX, 0, 0);
                                randianSprite.MakePixelPerfect();

                                spAni = randianSprite.gameObject.AddComponent<UISpriteAnimation>();
                                if (spAni != null)
                                {
                                    spAni.framesPerSecond = 10;
                                    spAni.namePrefix = "ran_";
                                }
                                iPosX = (randianSprite.width + RANDIAN_SPACING) * (i + 1);
                            }
                        }
                    }
                    else
                    {
                        // Six or more points show one icon and a label such as x7 placed 10 pixels
                        // after it.
                        UILabel _lable = NGUITools.AddUILabel(m_ranDianParent, m_font);
                        if (_lable != null)
                        {
                            _lable.pivot = UIWidget.Pivot.Left;
                            _lable.cachedTransform.localPosition = new Vector3(iPosX + 10, 0, 0);
                            _lable.text = string.Format("x{0}", iRanDian);
                        }
                    }
                }
            }
            else
            {
                // No points: the icon row is hidden and the text label shows 0.
                m_ranDianParent.SetActive(false);
                m_linrandian.text = "0";
            }

            int itemLv = isData.GetAttr((int)EAttrType.EAT_Lvl);
            // Levels at or above EEL_Max are clamped to the last table index, keeping the lookup
            // inside g_iChengZhangExp.
            if (itemLv >= (int)EEquipLvl.EEL_Max)
            {
                itemLv = ((int)EEquipLvl.EEL_Max - 1);
            }

            int itemNowExp = isData.GetAttr((int)EAttrType.EAT_ChengZhangLvl);
            int itemMaxExp = CGameWorld.GetItemManager().g_iChengZhangExp[itemLv];
            // Bar fill is current over required, e.g. 30 of 120 gives 0.25 and text 30/120; a
            // required value of 0 or less empties both.
            if (itemMaxExp > 0)
            {
                ExpSlider = itemNowExp / (float)itemMaxExp;
                SliderVal = string.Format("{0}/{1}", itemNowExp, itemMaxExp);
            }
            else
            {
                ExpSlider = 0;
                SliderVal = string.Empty;
            }
        }


    }

    //装备栏2
    private void SetNoneEquipDesc()
    {
        if (m_pObj == null)
        {
            return;
        }

        if (m_pItem == null)
        {
            return;
        }
        // Portrait items show no price.
        if (m_pItem.m_eType == EIsType.EIS_MON_PIC)
        {
            ItemPrice = string.Empty;
        }
        else
        {
            ItemPrice = string.Format("{0}:{1}", Language.Get("ConsignmentineUI_21"), m_pObj.GetPrice());
        }
        string itemDesc = m_pItem.Description;

        // For these gem types the two attribute ids come from the Min and Max of m_iAttrNum1, and
        // each found one adds a line built at its minimum value.
        if (m_pItem.m_eType == EIsType.EIS_Baolie_FM || m_pItem.m_eType == EIsType.EIS_Baolie_PSTONE)
        {
            int nGemID1 = m_pItem.m_iAttrNum1.Min;
            int nGemID2 = m_pItem.m_iAttrNum1.Max;

            CIsObjectAttr objAttr = CGameWorld.GetItemManager().FindObjectAttr(nGemID1);
            string gemDesc = string.Empty;
            if (objAttr != null)
            {
                CIsAttrData isAttr = new CIsAttrData();
                isAttr.SetAttr( objAttr.m_iAttrNum.Min, objAttr, 0 );

                if (isAttr == null)
                {
                    return;
                }
                gemDesc = gemDesc + isAttr.GetStrInfoByGem() + "\n\n";
            }

            objAttr = CGameWorld.GetItemManager().FindObjectAttr(nGemID2);
            if (objAttr != null)
            {
                CIsAttrData isAttr = new CIsAttrData();
                isAttr.SetAttr(objAttr.m_iAttrNum.Min, objAttr, 0);
                if (isAttr == null)
                {
                    return;
                }
                gemDesc = gemDesc + isAttr.GetStrInfoByGem() + "\n\n";
            }

            // An empty description, or the text 0, falls back to the coloured item name.
            if (string.IsNullOrEmpty(itemDesc) || itemDesc == "0")
            {
                ItemDesc = m_pObj.QualityName;
            }
            else
            {
                string _info = string.Format("{0}[FFFFFF]{1}[-]", gemDesc, itemDesc);
                ItemDesc = _info.Replace("\\n", "\n");
            }
        }
        else if (m_pItem.m_eType == EIsType.EIS_BaoMap)     //宝图
        {
            int x = m_pObj.QueryData().GetAttr((int)EAttrType.EATTR_XPOSITION);
            int z = m_pObj.QueryData().GetAttr((int)EAttrType.EATTR_YPOSITION);
            int iMapId = m_pObj.QueryData().GetAttr((int)EAttrType.EATTR_Beijing);
            // Treasure maps print the scene name and stored coordinates in green, with the
            // description below; an unknown scene leaves the description empty.
            if (CGameWorld.GetSceneManager().GetMapSetting(iMapId) == null)
            {
                return;
            }
            string sceneName = CGameWorld.GetSceneManager().GetMapSetting(iMapId).name;
            string strTreasurePosition = string.Format("[008000]{0}({1},{2})[-]", sceneName, x, z);
            strTreasurePosition = string.Format("{0}\n\n[FFFFFF]{1}[-]", strTreasurePosition, itemDesc);

            ItemDesc = strTreasurePosition.Replace("\\n", "\n");

        }
        else if (string.IsNullOrEmpty(itemDesc) || itemDesc == "0")
        {
            ItemDesc = m_pObj.QualityName;
        }
        else
        {
            // Only index 1 appears in the format string, so the result is just the item
            // description.
            string _info = string.Format("{1}", Language.Get("Textdescribe"), itemDesc);
            ItemDesc = _info.Replace("\\n", "\n");

        }


        // Skill books check the main role's learned skill against the book and write a red status
        // in the class label when it cannot be learned.
        if (m_pItem.m_eType == EIsType.EIS_SkillBook)
        {
            CSkillContainer skillMag = CGameWorld.MainRole().GetPSkill();
            if (skillMag == null)
            {
                return;
            }
            // m_iVNum0 is the skill id and m_iVNum1 the level the book teaches.
            int iSkill = m_pItem.m_iVNum0;
            int iLevel = m_pItem.m_iVNum1;
            CBaseSkill iSill = skillMag.FindSkill(iSkill);
            // A class-restricted book for another class is flagged first.
            if (m_pItem.m_iMetier > 0 && (m_pItem.m_iMetier != CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER)))
            {
                ItemPhyle = "[FF0000]" + Language.Get("EToClientMsg_56");
            }
            else if ((iLevel == 1 && iSill != null) || (iSill != null && (iLevel - 1 <= iSill.m_iShuLvl)))      //已学此技能
            {
                ItemPhyle = string.Format("[FF0000]" + Language.Get("TipsHasStudy"));
            }
            else if (iSill == null)                                     //未学此技能
            {
                // An unlearned skill needs a level 1 book; higher books ask for the starting
                // skill.
                if (iLevel == 1)
                {
                    ItemPhyle = string.Format("[FF0000]" + Language.Get("TipsNotStudy"));
                }
                else
                {
                    ItemPhyle = string.Format("[FF0000]" + Language.Get("TipsNotStudyStartSkill"));
                }
            }
            else if (iSill.m_iShuLvl != (iLevel - 2))                    //技能等级不等
            {
                // A book of level n needs the learned level to equal n - 2, e.g. a level 4 book
                // needs level 2.
                ItemPhyle = string.Format("[FF0000]" + Language.Get("TipsLevelNotEnough"));
            }
            else if (iSill.IsLifeSkill())                  //生活技能阶段
            {
                // Life skills also need their experience to reach UseMaxExp.
                int maxExp = iSill.UseMaxExp();
                if (iSill.m_iExp < maxExp)
                {
                    ItemPhyle = string.Format("[FF0000]" + Language.Get("TipsSkilledNotEnough"));
                }
            }
            else if (iSill.IsPotentiate())
            {
                ItemPhyle = string.Empty;
            }
            else                                                       //武技和辅助技能
            {
                // Other skills need m_iLevel one below (learned level + 1) * 10, e.g. learned
                // level 2 needs 29, and also full experience.
                int lvExp = (iSill.m_iShuLvl + 1) * 10;
                if (iSill.m_iLevel != (lvExp - 1))      //判断熟练度是否达到并且是否学满已学的等级
                {
                    ItemPhyle = string.Format("[FF0000]" + Language.Get("TipsSkilledNotEnough"));
                }
                int maxExp = iSill.UseMaxExp();
                if (iSill.m_iExp < maxExp)
                {
                    ItemPhyle = string.Format("[FF0000]" + Language.Get("TipsSkilledNotEnough"));
                }
            }
        }
        else if (m_pItem.m_eType == EIsType.EIS_MON_PIC)         //小兵头像
        {
            BItemJieduanShow = true;
            // Credentials are stored as hundredths and shown with two decimals, e.g. 1234 becomes
            // 12.34.
            int iCredentials = m_pObj.m_oData.GetAttr((int)EAttrType.EATTR_EXPERIENCE);
            float fCredential = iCredentials / 100.0f;
            string _iCredentials = string.Format("{0:F}", fCredential);
            ItemJieduan = string.Format("{0}：{1}", Language.Get("TextCredentials"), _iCredentials);
            int iZhizi = m_pItem.m_iUseLvl;
            // The sprite index is the use level minus one, e.g. use level 3 shows Zhizi_2.
            iZhizi--;
            ItemZhizi = string.Format("Zhizi_{0}", iZhizi);
        }
        else if (m_pItem.m_eType == EIsType.EIS_USE_ADDWEAPONEXP)
        {
            // Reads attribute index 0 as the remaining experience; a value of 1 shows no text.
            int remainExp = m_pObj.m_oData.GetAttr(0);
            string allocateExp = Language.Get("TheRemainingExperiencePoints");
            if (remainExp == 1)
            {
                ItemPhyle = string.Empty;
            }
            else
            {
                ItemPhyle = string.Format("[70DB93]" + allocateExp + "[-]", remainExp);
            }
        }
    }


    #endregion
    #region C7
    /// <summary>
    /// Closes the popup, clears other windows and opens the strengthen window on this object.
    /// </summary>
    private void daojuqianghuaClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        IcCommonUIManager.Instance.CloseItemInfo();
        IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
        IcCommonUIManager.Instance.OpenWindow("ItemStrengthenPlane", false, true);
        IcCommonUIManager.Instance.m_czRecordCobj = m_pObj;
    }
    /// <summary>
    /// Marks where the object comes from before opening the inlay window: the backpack for the main
    /// role, otherwise the inspected role's data id.
    /// </summary>
    private void dakongClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // The choice is made by comparing references, so any role other than the main role counts
        // as another character.
        if (IcCommonUIManager.Instance.m_czRecordRole == CGameWorld.MainRole())
        {
            m_pObj.m_oData.m_iEquidIn = (int)EBagType.BGE_PACK;
        }
        else
        {
            m_pObj.m_oData.m_iEquidIn = IcCommonUIManager.Instance.m_czRecordRole.m_iDataId;
        }
        IcCommonUIManager.Instance.m_czRecordCobj = m_pObj;
        IcCommonUIManager.Instance.CloseItemInfo();
        IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
        IcCommonUIManager.Instance.OpenWindow("CrystalMosaicUINew", false, true);
    }
    /// <summary>
    /// Opens the gem compose window on this object after closing the popup and other windows.
    /// </summary>
    private void BaoshiHechengClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        IcCommonUIManager.Instance.m_czRecordCobj = m_pObj;
        IcCommonUIManager.Instance.CloseItemInfo();
        IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
        IcCommonUIManager.Instance.OpenWindow("TreasureHopFreeUI", false, true);
    }
    /// <summary>
    /// Compose: item 25091 needs at least five in the backpack and opens its own window; other
    /// items open the general compose window.
    /// </summary>
    private void HechengClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        IcCommonUIManager.Instance.m_czRecordCobj = m_pObj;
        // The object is recorded first so either compose window can read it.
        if (m_pObj.m_pItem.m_iItemID == 25091)
        {
            CIsContainer _o = CGameWorld.MainRole().GetBackPack();
            if (_o == null)
            {
                return;
            }
            int _num = _o.Count(25091);

            if (_num < 5)
            {
                IcMessageQueue.PushMessage(Language.Get("TipsFlourComposeFailed"));
                return;
            }
            CGameWorld.GetUIManager().AddWindow("StiveHecheng");
        }
        else
        {
            CGameWorld.GetUIManager().AddWindow("UihechengPlane");
        }
    }
    #endregion
    #region C8
    private bool BEquipAttrPart      //属性装备
    {
        set
        {
            if (m_equipAttrPart != null)
            {
                m_equipAttrPart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Lays out the attribute column top to bottom: base attribute pair, extra attributes in two
    /// columns with gem markers, then the set name and set lines, separated by divider lines.
    /// </summary>
    private void SetEquipAttr()
    {
        if (m_attrParent == null)
        {
            return;
        }
        // Old rows are removed before the atlas and font checks, so a failed check leaves the
        // column empty.
        CUtil.DeleteAllChildren(m_attrParent);
        if (m_atlas == null || m_font == null)
        {
            return;
        }
        if (m_pObj == null || m_pItem == null)
        {
            return;
        }
        CIsData isData = m_pObj.QueryData();
        if (isData == null)
        {
            return;
        }
        // 战力属性比较战力已加上宝石属性
        if (m_pItem.m_eType == EIsType.EIS_Necklace || m_pItem.m_eType == EIsType.EIS_Amulets)
        {
            // Necklaces and amulets show one extra attack value, three times the stored attribute.
            int iOtherAttack = isData.GetAttr((int)EAttrType.EATTR_YOULIPOWER);
            iOtherAttack *= 3; //注意客户端，服务器端A立场双倍问题
            OtherAttack = string.Format("[FFD34B]" + Language.Get("PotencyAttack") + "[-]", iOtherAttack);
        }

        string strTip = string.Empty;
        string strTip2 = string.Empty;

        // Roles 20 and 21 together are shown as one range, e.g. 120~150; a random roll colours the
        // numbers pink.
        if (m_pItem.m_iRoleAttr1 == 20 && m_pItem.m_iRoleAttr2 == 21)
        {
            int attr1Num = 0;
            int attr2Num = 0;
            // Fills both values and reports whether they came from a random roll.
            bool bRandom = isData.GetAttrNumTow( out attr1Num, out attr2Num, m_pItem);
            if (bRandom)
            {
                strTip = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]",
                    CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr1), attr1Num, attr2Num);
            }
            else
            {
                strTip = string.Format("[ceb089]{0}:[-]{1}~{2}",
                   CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr1), attr1Num, attr2Num);
            }
        }
        else
        {
            int attr1Num = 0;
            int attr2Num = 0;
            bool bRandom = isData.GetAttrNumTow(out attr1Num, out attr2Num, m_pItem);
            // Other items show each attribute with a role above 0 on its own line, in the left and
            // right column.
            if (bRandom)
            {
                if (m_pItem.m_iRoleAttr1 > 0)
                {
                    strTip = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]",
                       CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr1), attr1Num);
                }

                if (m_pItem.m_iRoleAttr2 > 0)
                {
                    strTip2 = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]",
                       CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr2), attr2Num);

                }
            }
            else
            {
                if (m_pItem.m_iRoleAttr1 > 0)
                {
                    strTip = string.Format("[ceb089]{0}:[-]  {1}",
                       CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr1), attr1Num);
                }
                if (m_pItem.m_iRoleAttr2 > 0)
                {
                    strTip2 = string.Format("[ceb089]{0}:[-]  {1}",
                       CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr2), attr2Num);
                }
            }

        }

        string[] endAttr = new string[(int)EQUIP_END_ATTRS.EEA_COUNT];
        // Extra attribute texts are read only for a count from 1 to EEA_COUNT; a negative id marks
        // a gem entry.
        if (isData.m_iCountEndAttr > 0 && isData.m_iCountEndAttr <= (int)EQUIP_END_ATTRS.EEA_COUNT)
        {
            for (int i = 0; i < isData.m_iCountEndAttr; i++)
            {
                endAttr[i] = isData.m_endAttr[i].GetStrInfo();

                if (isData.m_endAttr[i].m_iId < 0)    //宝石属性
                {
                    m_iBaoshiIndex = i;
                }
            }
        }
        string[] strTaozhuang = new string[CIsEquipmentBox.MAX_TAOZHUANG_ATTR]; //套装属性描述
        string strName = string.Empty;  //套装的名字
        // A set id above 0 lists the set's name in green and each set line green or grey.
        int iTaozhuangId = isData.GetAttr((int)EAttrType.EAT_TwinId);   //套装Id
        if (iTaozhuangId > 0)   //有套装
        {
            stTaoZhuang staTaoZhing = CGameWorld.GetItemManager().GetTaoZhuang(iTaozhuangId);
            if (staTaoZhing != null)
            {
                strName = IcColorDB.GetColorFormatStr(Color.green, staTaoZhing.m_strName);
                int iCount = 0;     //装备中拥有的了 以激活的套装属性个数
                if (IcCommonUIManager.Instance.m_czRecordRole == null)
                {
                    IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
                }
                CIsEquipmentBox equipbox = IcCommonUIManager.Instance.m_czRecordRole.GetEquipBox();
                if (equipbox != null)
                {
                    // Lines before iCount are active; e.g. three worn pieces of the set give 3 - 2
                    // + 1 = 2 green lines.
                    iCount = equipbox.UpTaoZhuang(iTaozhuangId) - 2 + 1;
                }
                string _strInfo = " ";
                for (int i = 0; i < CIsEquipmentBox.MAX_TAOZHUANG_ATTR; i++)
                {
                    if (staTaoZhing.m_pInfo[i] == null)
                    {
                        continue;
                    }
                    // A line with no attribute reuses the previous line's text, or a single space
                    // if none came before.
                    if (staTaoZhing.m_pInfo[i].m_pAttr != null)
                    {
                        _strInfo = string.Format(staTaoZhing.m_pInfo[i].m_pAttr.m_szDescription, staTaoZhing.m_pInfo[i].m_iValid);
                    }
                    if (i < iCount)
                    {
                        strTaozhuang[i] = IcColorDB.GetColorFormatStr(Color.green, _strInfo);
                    }
                    else
                    {
                        strTaozhuang[i] = IcColorDB.GetColorFormatStr(Color.gray, _strInfo);
                    }
                }
            }
            // Sets with id 30 and above show the detail-rules button and store the id for
            // XiangqingClick.
            if (iTaozhuangId >= 30)
            {
                m_XiangqingBtn.SetActive(true);
                m_iTaoZhaungId = iTaozhuangId;
            }
        }
        else
        {
            m_XiangqingBtn.SetActive(false);
        }

        int y = 0;
        // Row y starts at 0 and moves down with each left-column label.
        y = CreateAttrLbl(strTip, m_attrParent, y, 0);

        // The second attribute starts at y 0 in the right column and its returned y is dropped, so
        // it sits beside the first.
        CreateAttrLbl(strTip2, m_attrParent, 0, 0, true);

        // A divider follows only when either base attribute was drawn.
        if (!string.IsNullOrEmpty(strTip) || !string.IsNullOrEmpty(strTip2))
        {
            y = CreateAttrSprite(y);
        }
        int[] iPos;
        int attrNum = isData.m_iCountEndAttr;
        int iMaxPosX = 0;
        int iMaxposX2 = 0;
        int iAddPosX = 0;
        if (attrNum > 0)
        {
            // iMaxEwai gives the total slot count; slots past the filled count show the empty gem
            // marker and the inlay hint.
            int attrNums = isData.iMaxEwai();
            string _info = string.Format("[808080]" + Language.Get("TipsCanInlayGem") + "[-]");
            // Saves each row's y so right-column slot i can align with left-column slot i - 3.
            iPos = new int[attrNums];   //保存每一行的位置
            if (isData.m_iCountEndAttr <= (int)EQUIP_END_ATTRS.EEA_COUNT)
            {
                for (int i = 0; i < attrNums; i++)
                {
                    if (i < attrNum)
                    {
                        // Slots 0 to 2 go in the left column; a gem entry first draws its marker,
                        // whose returned width offsets the label.
                        if (i < 3)
                        {
                            iPos[i] = y;
                            if (isData.m_endAttr[i].m_iId < 0)
                            {
                                iAddPosX = CreateBaoshiSprite(y, false, ATTR_BAOSHI_YOU);
                            }
                            y = CreateAttrLbl(endAttr[i], m_attrParent, y, iAddPosX);
                            iMaxPosX = y;
                        }
                        else
                        {
                            // Slots 3 to 5 start at the height of the matching left slot; later
                            // slots keep the running y.
                            int iNum = i - 3;
                            if (iNum >= 0 && iNum < 3)
                            {
                                y = iPos[iNum];
                            }
                            iPos[i] = y;
                            if (isData.m_endAttr[i].m_iId < 0)
                            {
                                iAddPosX = CreateBaoshiSprite(y, true, ATTR_BAOSHI_YOU);
                            }
                            y = CreateAttrLbl(endAttr[i], m_attrParent, y, iAddPosX, true);
                            iMaxposX2 = y;
                        }
                    }
                    else if (i >= attrNum && i < attrNums)
                    {
                        if (i < 3)
                        {
                            iPos[i] = y;
                            iAddPosX = CreateBaoshiSprite(y, false, ATTR_BAOSHI_WU);
                            y = CreateAttrLbl(_info, m_attrParent, y, iAddPosX);
                            iMaxPosX = y;
                        }
                        else
                        {
                            int iNum = i - 3;
                            if (iNum >= 0 && iNum < 3)
                            {
                                y = iPos[iNum];
                            }
                            iPos[i] = y;
                            iAddPosX = CreateBaoshiSprite(y, true, ATTR_BAOSHI_WU);
                            y = CreateAttrLbl(_info, m_attrParent, y, iAddPosX, true);
                            iMaxposX2 = y;
                        }
                    }
                }
                // Continues from the lower column bottom, since y values fall downward, then draws
                // a divider.
                y = iMaxPosX < iMaxposX2 ? iMaxPosX : iMaxposX2;
                y = CreateAttrSprite(y);
            }
        }

        //每个装备只有一个套装
        if (iTaozhuangId > 0)
        {
            // The set is looked up again here so the name and lines print after the extra
            // attributes.
            stTaoZhuang taoSta = CGameWorld.GetItemManager().GetTaoZhuang(iTaozhuangId);
            if (taoSta != null)
            {
                y = CreateAttrLbl(strName, m_attrParent, y, 0);
                for (int i = 0; i < CIsEquipmentBox.MAX_TAOZHUANG_ATTR; i++)
                {
                    // Each set line starts 2 pixels higher than the running y, is 307 wide and has
                    // a fixed height of 35; empty lines are skipped.
                    y = CreateAttrLbl(strTaozhuang[i], m_attrParent, y - 2, 0, false, 307);
                }
                y = CreateAttrSprite(y);
            }
        }
    }
    #endregion
    #region C10
    /// <summary>
    /// These compare arrows work like the power arrow: renderer toggles, and the green sprite name
    /// turns animation on.
    /// </summary>
    private bool BJiChuZhanLiCompare
    {
        set
        {
            if (m_JichuzhanLiCompare != null)
            {
                m_JichuzhanLiCompare.enabled = value;
            }
        }
    }

    private string StrJiChuZhanLiCompare
    {
        set
        {
            if (m_JichuzhanLiCompare != null)
            {
                m_JichuzhanLiCompare.spriteName = value;
            }
            if (value == "JTGreen01_01")
            {
                BJiChuUserSpriteAnimation = true;
            }
            else
            {
                BJiChuUserSpriteAnimation = false;
            }
        }
    }

    /// <summary>
    /// Reads m_JichuzhanLiCompare directly, so that widget must be assigned.
    /// </summary>
    public bool BJiChuUserSpriteAnimation
    {
        set
        {
            UISpriteAnimation DesSprite = m_JichuzhanLiCompare.GetComponent<UISpriteAnimation>();
            if (DesSprite != null)
            {
                DesSprite.enabled = value;
            }
        }
    }

    private bool BJiChuNextZhanLiCompare
    {
        set
        {
            if (m_JichuNextzhanLiCompare != null)
            {
                m_JichuNextzhanLiCompare.enabled = value;
            }
        }
    }

    private string StrJiChuNextZhanLiCompare
    {
        set
        {
            if (m_JichuNextzhanLiCompare != null)
            {
                m_JichuNextzhanLiCompare.spriteName = value;
            }
            if (value == "JTGreen01_01")
            {
                BuNextUserSpriteAnimation = true;
            }
            else
            {
                BuNextUserSpriteAnimation = false;
            }
        }
    }

    /// <summary>
    /// Reads m_JichuNextzhanLiCompare directly, so that widget must be assigned.
    /// </summary>
    public bool BuNextUserSpriteAnimation
    {
        set
        {
            UISpriteAnimation DesSprite = m_JichuNextzhanLiCompare.GetComponent<UISpriteAnimation>();
            if (DesSprite != null)
            {
                DesSprite.enabled = value;
            }
        }
    }

    /// <summary>
    /// 基础属性比较
    /// </summary>
    private void CompareJichuShuxing()
    {

        // Compares the two base attributes with the piece the inspected role wears in the same
        // port and sets the two arrows.
        if (IcCommonUIManager.Instance.m_czRecordRole == null)
        {
            IcCommonUIManager.Instance.m_czRecordRole = CGameWorld.MainRole();
        }

        // Item types past EIS_MAG_VNUM9 get no basic comparison.
        if ((int)m_pItem.m_eType > (int)EIsType.EIS_MAG_VNUM9)
        {
            BJiChuZhanLiCompare = false;
            BJiChuNextZhanLiCompare = false;
            return;
        }

        CIsEquipmentBox equipmentBox = IcCommonUIManager.Instance.m_czRecordRole.GetEquipBox();

        if (equipmentBox != null)
        {
            // Ports outside EEP_Cap to EEP_Ride return with the arrows unchanged.
            EEquipPart iPost = m_pItem.m_ePart;                          //获取本身装备位置
            if ((int)iPost < (int)EEquipPart.EEP_Cap || (int)iPost > (int)EEquipPart.EEP_Ride)
            {
                return;
            }
            // Class checks use the inspected role here, whereas the power arrow in SetEquipDesc
            // checks the main role.
            if (!m_pItem.CanUseByMetier(IcCommonUIManager.Instance.m_czRecordRole))
            {
                BJiChuZhanLiCompare = false;
                BJiChuNextZhanLiCompare = false;
            }
            else
            {
                CIsObject cEquipObj = equipmentBox.m_PetItem[(int)iPost];    //装备位置的装备
                // An empty port shows green for each base attribute present; the combined attack
                // range uses only the first arrow.
                if (cEquipObj == null)
                {
                    BJiChuZhanLiCompare = true;
                    StrJiChuZhanLiCompare = "JTGreen01_01";

                    if (m_pItem.m_iRoleAttr1 == 20 && m_pItem.m_iRoleAttr2 == 21)       //攻击
                    {
                        BJiChuNextZhanLiCompare = false;
                    }
                    else
                    {
                        if (m_pItem.m_iRoleAttr1 > 0)
                        {
                            BJiChuZhanLiCompare = true;
                            StrJiChuZhanLiCompare = "JTGreen01_01";
                        }
                        else
                        {
                            BJiChuZhanLiCompare = false;
                        }

                        if (m_pItem.m_iRoleAttr2 > 0)
                        {
                            BJiChuNextZhanLiCompare = true;
                            StrJiChuNextZhanLiCompare = "JTGreen01_01";
                        }
                        else
                        {
                            BJiChuNextZhanLiCompare = false;
                        }
                    }
                }
                else
                {
                    // EAT_NumMax and EAT_MaxNum hold the first and second attribute values on both
                    // objects.
                    int attrValue1 = m_pObj.m_oData.GetAttr((int)EAttrType.EAT_NumMax );
                    int attrValue2 = m_pObj.m_oData.GetAttr( (int)EAttrType.EAT_MaxNum );
                    int cmpAttrValue1 = cEquipObj.m_oData.GetAttr( (int)EAttrType.EAT_NumMax );
                    int cmpAttrValue2 = cEquipObj.m_oData.GetAttr( (int)EAttrType.EAT_MaxNum );

                    int iFirst = 0;
                    int iSecond = 0;

                    if (m_pItem.m_iRoleAttr1 == 20 && m_pItem.m_iRoleAttr2 == 21)       //攻击
                    {
                        // Attack ranges compare integer midpoints, e.g. 10~20 against 8~14 gives
                        // 15 - 11 = 4, a green arrow.
                        iFirst = (attrValue1 + attrValue2) / 2 - (cmpAttrValue1 + cmpAttrValue2) / 2;
                        BJiChuNextZhanLiCompare = false;
                    }
                    else
                    {
                        // Otherwise each attribute compares separately and its arrow shows the
                        // sign of the difference.
                        if (m_pItem.m_iRoleAttr1 > 0)
                        {
                            iFirst = attrValue1 - cmpAttrValue1;
                        }
                        else
                        {
                            BJiChuZhanLiCompare = false;
                        }

                        if (m_pItem.m_iRoleAttr2 > 0)
                        {
                            iSecond = attrValue2 - cmpAttrValue2;
                            if (iSecond < 0)
                            {
                                BJiChuNextZhanLiCompare = true;
                                StrJiChuNextZhanLiCompare = "icon_018";
                            }
                            else if (iSecond > 0)
                            {
                                BJiChuNextZhanLiCompare = true;
                                StrJiChuNextZhanLiCompare = "JTGreen01_01";
                            }
                            else
                            {
                                BJiChuNextZhanLiCompare = false;
                            }
                        }
                        else
                        {
                            BJiChuNextZhanLiCompare = false;
                        }
                    }

                    // First arrow: above 0 green, below 0 icon_018, zero hidden.
                    if (iFirst < 0)
                    {
                        BJiChuZhanLiCompare = true;
                        StrJiChuZhanLiCompare = "icon_018";
                    }
                    else if (iFirst > 0)
                    {
                        BJiChuZhanLiCompare = true;
                        StrJiChuZhanLiCompare = "JTGreen01_01";
                    }
                    else
                    {
                        BJiChuZhanLiCompare = false;
                    }
                }
            }
        }
    }
    #endregion
    #region LogicFuntion

    /// <summary>
    /// 创建属性lbl
    /// </summary>
    /// <param name="str"></param>
    /// <param name="attrParent"></param>
    /// <param name="iPosY"></param>
    /// <returns></returns>
    private int CreateAttrLbl(string str, GameObject attrParent, int iPosY, int iAddPos, bool bSecond = false, int width = 0)
    {
        // Adds one label under attrParent and returns the y for the next row; an empty string adds
        // nothing and returns iPosY unchanged.
        if (attrParent == null || m_font == null)
        {
            return iPosY;
        }
        if (!string.IsNullOrEmpty(str))
        {
            UILabel lable = NGUITools.AddUILabel(attrParent, m_font);
            lable.pivot = UIWidget.Pivot.TopLeft;
            lable.depth = 10;
            lable.fontSize = 20;
            lable.text = str;
            // Labels shrink their text to fit the fixed 200 width.
            lable.overflowMethod = UILabel.Overflow.ShrinkContent;
            lable.width = ATTR_SECOND_POSX;
            // The right column is shifted by ATTR_SECOND_POSX; both columns add iAddPos and step
            // down by label height plus 10.
            if (bSecond)
            {
                lable.cachedTransform.localPosition = new Vector3(ATTR_SECOND_POSX + iAddPos, iPosY, 0);
                iPosY -= lable.height + ATTR_SPACING;
            }
            else
            {
                lable.cachedTransform.localPosition = new Vector3(iAddPos, iPosY, 0);
                iPosY -= lable.height + ATTR_SPACING;
            }

            // A positive width overrides the size after positioning, so the y step above still
            // used the original height.
            if (width > 0)
            {
                lable.overflowMethod = UILabel.Overflow.ShrinkContent;
                lable.width = width;
                lable.height = 35;
            }
        }
        return iPosY;
    }

    /// <summary>
    /// 创建分割线
    /// </summary>
    /// <param name="iPosY"></param>
    /// <returns></returns>
    private int CreateAttrSprite(int iPosY)
    {
        // Adds a 400 by 2 divider at iPosY and returns the y for the next row, 12 lower.
        if (m_attrParent == null || m_atlas == null)
        {
            return iPosY;
        }

        UISprite _attrSprite = NGUITools.AddSprite(m_attrParent, m_atlas, ATTR_DIVIDING_NAME);
        _attrSprite.depth = 10;
        _attrSprite.pivot = UIWidget.Pivot.Left;
        _attrSprite.type = UIBasicSprite.Type.Simple;
        _attrSprite.width = 400;
        _attrSprite.height = 2;
        _attrSprite.cachedTransform.localPosition = new Vector3(0, iPosY, 0);

        iPosY -= _attrSprite.height + ATTR_SPACING;
        return iPosY;
    }

    /// <summary>
    /// Places an 18 by 18 gem marker centred at half its size in, in the left or right column.
    /// </summary>
    private int CreateBaoshiSprite(int iPosY, bool bSecond, string baoshiIcon)
    {
        if (m_attrParent == null || m_atlas == null)
        {
            return iPosY;
        }

        UISprite _attrSprite = NGUITools.AddSprite(m_attrParent, m_atlas, baoshiIcon);
        _attrSprite.depth = 10;
        _attrSprite.pivot = UIWidget.Pivot.Center;
        _attrSprite.type = UIBasicSprite.Type.Simple;
        _attrSprite.width = 18;
        _attrSprite.height = 18;

        // Half the width, 9, positions the centre so the marker's top-left lines up with the row
        // origin.
        int iPos = _attrSprite.width / 2;
        if (bSecond)
        {
            _attrSprite.cachedTransform.localPosition = new Vector3(ATTR_SECOND_POSX + iPos, iPosY - iPos, 0);
        }
        else
        {
            _attrSprite.cachedTransform.localPosition = new Vector3(iPos, iPosY - iPos, 0);
        }

        // Returns 27, the marker width plus half, which callers use as the next label's x offset;
        // on an early exit it returns iPosY instead.
        iPosY = _attrSprite.width + _attrSprite.width / 2;
        return iPosY;
    }
    #endregion

    /// <summary>
    /// Resets visibility and texts before each refresh; the detail button must be assigned because
    /// it is used without a check.
    /// </summary>
    private void Clear()    //物品装备和移除界面进行清空相应的数据
    {
        Bzhanshi = false;
        BEquipOperPart = false;
        BPropOperPart = false;
        BEquipAttrPart = false;
        BBeEquipOperPart = false;
        BOtherBtnPart = false;
        BMaterialOperPart = false;
        BmFenjiePart = false;
        BOneJianFenjiePart = false;
        BOtherBtnPart = false;
        BdesEggPart = false;
        BItemJieduanShow = false;
        BOneAccessPart = false;

        ItemJieduan = string.Empty;
        ItemPrice = string.Empty;
        ItemType = string.Empty;
        OtherAttack = string.Empty;
        ItemPhyle = string.Empty;
        ItemDesc = string.Empty;
        m_iBaoshiIndex = -1;

        m_bclickUseGotoOtherPlane = false;
        m_XiangqingBtn.SetActive(false);
        m_iTaoZhaungId = 0;
        if (m_attrParent != null)
        {
            CUtil.DeleteAllChildren(m_attrParent);
        }
    }
    #region IcCommonUIManager Define

    /*展示背包界面的物品详细信息的
     * eState：界面状态
     * pObj  :道具对象
     * 
     * 有装备    卸下强化展示（1.有，可卸下；2.无，可强化；3.道具可强化，卸下，装备可合成）
     * 未装备    套用，套用强化，出售（装备根据是否为黄钻玩家显示不同，出售）
     * 已学习    学习，学习出售（装备根据是否为黄钻玩家显示不同，出售）
     * 技能    升级
     * 管理角色道具界面
     * 无角色    更换武器
     * 无技能 */
    public void UpdateItemInfo(CIsObject pObj, bool bShowBg = false, EItemState eState = 0, bool bShowJichuCompare = true)
    {
        // A null object is ignored and the popup keeps showing its previous content.
        if (pObj == null)
        {
            return;
        }
        // State must be stored before the private UpdateItemInfo, which reads all three fields.
        m_pObj = pObj;
        m_eState = eState;
        m_bShowJichuCompare = bShowJichuCompare;

        UpdateItemInfo();

        // Background mode is applied after the content rebuild.
        SetInfoBg(bShowBg);
    }
    public void UpdateCobj(CIsItem pItem, bool bShowBg = false, EItemState eState = 0)
    {
        // Builds a temporary object of count 1 from a template so templates can be shown in the
        // same popup.
        CIsObject _pObj = new CIsObject();
        if (_pObj.BCreateCIsObject(pItem, 1))
        {
            UpdateItemInfo(_pObj, bShowBg, eState, true);
        }
    }
    //条件不满足时，学习，穿戴等界面去除，只是展示
    public void AfterEffects(bool isxianshi)
    {

        // Passing false hides every action group and the detail button; true leaves the popup
        // unchanged.
        if (isxianshi == false)
        {
            BEquipOperPart = false;
            BPropOperPart = false;
            BOneAccessPart = false;
            BBeEquipOperPart = false;
            BOtherBtnPart = false;
            BMaterialOperPart = false;
            BmFenjiePart = false;
            BOneJianFenjiePart = false;
            Bzhanshi = false;
            m_XiangqingBtn.SetActive(false);
        }
    }

    private void SetInfoBg(bool bShow)
    {
        if (m_infoBg == null || m_bg01 == null || m_frame01 == null || m_frame02 == null)
        {
            return;
        }

        // Without the side background the main frame widens, 498 and 245 instead of 458 and 229.
        if (!bShow)
        {
            m_infoBg.SetActive(bShow);
            m_bg01.width = 498;
            m_frame01.width = 245;
            m_frame02.width = 245;

        }
        else
        {
            m_infoBg.SetActive(bShow);
            m_bg01.width = 458;
            m_frame01.width = 229;
            m_frame02.width = 229;
        }
    }

    /// <summary>
    /// Toggles only the mask sprite's renderer.
    /// </summary>
    public void SetInfoMaskBg(bool bShow)
    {
        if (m_infoMaskBg != null)
        {
            m_infoMaskBg.enabled = bShow;
        }
    }

    /// <summary>
    /// Delegates to IcCommonUIManager so the manager's own close steps run.
    /// </summary>
    public void CloseItemInfo()
    {
        IcCommonUIManager.Instance.CloseItemInfo();
    }
    #endregion

    /// <summary>
    /// Sets localised button texts by child name; each button and every named child path must exist
    /// or the lookup chain fails.
    /// </summary>
    private void SetBtnText()
    {
        m_allButtons[(int)Button_Type.EBT_ZhuangBei].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Hero_Use");
        m_allButtons[(int)Button_Type.EBT_ZhanShi].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextShow");
        m_allButtons[(int)Button_Type.EBT_FenJie].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextDecomposition");
        m_allButtons[(int)Button_Type.EBT_OneJianFenJie].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextDecompositionWithAButton");
        m_allButtons[(int)Button_Type.EBT_ShiYong].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Hero_Use");
        m_allButtons[(int)Button_Type.EBT_XieXia].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextUnload");
        m_allButtons[(int)Button_Type.EBT_QiangHua].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextStreng");
        m_allButtons[(int)Button_Type.EBT_EquipQiangHua].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextStreng");
        m_allButtons[(int)Button_Type.EBT_EquipQiangHuaChenhzhang].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextStrengGrowth");
        m_allButtons[(int)Button_Type.EBT_ChuShou].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextSell");
        m_allButtons[(int)Button_Type.EBT_CaiLiaoChuShou].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextSell");
        m_allButtons[(int)Button_Type.EBT_PEIZHI].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextOption");
        m_allButtons[(int)Button_Type.EBT_ACCESS].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextSaveIn");
        m_allButtons[(int)Button_Type.EBT_ZhuangBeiXiangQian].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Punching");
        m_ranDianObj.transform.FindChild("Name").GetComponent<UILabel>().text = Language.Get("TextRandian");
        m_hechengBtn.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Hero_Compound");
        m_baoshihechengButton.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("Hero_Compound");
        m_mFenjiePart.transform.FindChild("lab").GetComponent<UILabel>().text = Language.Get("TipsIsSureToFenjie");
        m_mFenjiePart.transform.FindChild("Control - Simple Input Field/Label").GetComponent<UILabel>().text = Language.Get("Tips_ClickAnsToSure");
        m_XiangqingBtn.transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("TextDetail");
    }
}
