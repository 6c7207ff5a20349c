/*
 * Runs the NPC shop window: it lists the shop's items, shows the details of the selected item, and
 * sends a buy request to the map server. Start registers the button callbacks, then InitTrigger
 * picks the shop source and presses the side button for the player's current metier. That press
 * sets m_iMetier and calls SetUIInfo, which rebuilds the item rows for that metier. A clicked row
 * reports back through ClickNpcItem, which stores m_pShopItem for the Buy button and fills the
 * detail and attribute panes. Buy checks bag space and money before a confirm dialog leads to
 * SureBuy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class IcNpcShopPanelManager : MonoBehaviour
{
    /// <summary>
    /// Doubles as the index into m_allButtons and the index handed back by click callbacks. Values
    /// 0 to 3 are the top controls, 4 to 7 the four metier side buttons, and EBT_MaxBum is the
    /// count, 8.
    /// </summary>
    enum ButtonType
    {
        EBT_Buy,
        EBT_Close,
        EBT_Add,
        EBT_Sub,
        EBT_ZhanShi,
        EBT_JianXian,
        EBT_FaShi,
        EBT_DaoXian,
        EBT_MaxBum,
    }

    [SerializeField]
    private GameObject m_itemParent;
    [SerializeField]
    private string m_assetPath;
    [SerializeField]
    private GameObject m_itemPrefab;
    /// <summary>
    /// Shop key used by LoadNpcShop and GetNpcShop; set to the selected NPC's type id in SetInfo,
    /// or 0 for the portable shop, and used as the NPC id in SureBuy when no NPC is held.
    /// </summary>
    private int m_iTypeId;
    /// <summary>
    /// The NPC selected when the window opened; it stays null on the portable-shop path or when no
    /// NPC is selected.
    /// </summary>
    private IcRole m_pRole;
    private bool bloadsuccess;
    [SerializeField]
    private UILabel m_shopName;
    [SerializeField]
    private GameObject m_buttonObjs;
    [SerializeField]
    private GameObject m_shopTitle;
    /// <summary>
    /// Metier filter for the item list, 1 to 4, set only by the side buttons.
    /// </summary>
    private int m_iMetier;
    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_itemPrice;
    [SerializeField]
    private UILabel m_itemDesc;
    [SerializeField]
    private UILabel m_itemDescPet;
    [SerializeField]
    private UISprite m_effectBg;
    [SerializeField]
    private GameObject m_slotParent;
    /// <summary>
    /// Entry last passed to ClickNpcItem; TriggerBuyEvent and SureBuy both read it, so Buy acts on
    /// whatever row was selected last.
    /// </summary>
    private stNpcShopItem m_pShopItem;

    [SerializeField]
    private GameObject m_attrParent;
    [SerializeField]
    private UIAtlas m_atlas;
    [SerializeField]
    private UIFont m_font;
    private const int MAX_BUTTON_NUM = 8;
    /// <summary>
    /// Offset between a side button's ButtonType index and its zero-based side position, and so
    /// between the index and the metier value.
    /// </summary>
    private const int MAX_UP_BUTTON_NUM = 4;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)ButtonType.EBT_MaxBum];
    /// <summary>
    /// Row transforms in creation order; a row's position here equals the index it was given, which
    /// lets ClickNpcItem find the row to highlight.
    /// </summary>
    private List<Transform> m_allTransforms = new List<Transform>();

    //属性放置坐标
    private const int ATTR_SECOND_POSX = 200;
    /// <summary>
    /// Gap in pixels below each attribute label or divider, and also the depth given to those
    /// widgets.
    /// </summary>
    private const int ATTR_SPACING = 10;
    private const string ATTR_DIVIDING_NAME = "bg_008";

    /// <summary>
    /// Registers each assigned button with its own index, so one handler can tell the buttons
    /// apart; empty slots are skipped.
    /// </summary>
    private void InitButtons()
    {
        //按键注册回调
        for (int i = 0; i < (int)ButtonType.EBT_MaxBum; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }

    /// <summary>
    /// Updates the highlight of the side buttons, then runs the action for the pressed button.
    /// </summary>
    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        // A side button's index minus 4 gives its position, e.g. EBT_FaShi at 6 gives 2, so only
        // the third side button is drawn selected and the others are reset.
        int iSideId = iIndex - MAX_UP_BUTTON_NUM;
        if (iSideId < MAX_UP_BUTTON_NUM)
        {
            for (int i = 0; i < MAX_UP_BUTTON_NUM; ++i)
            {
                int iSideIndex = i + MAX_UP_BUTTON_NUM;
                if (iSideIndex < (int)ButtonType.EBT_MaxBum)
                {
                    UISprite pSprite = m_allButtons[iSideIndex].GetComponentInChildren<UISprite>();
                    UILabel pLabel = m_allButtons[iSideIndex].GetComponentInChildren<UILabel>();
                    if (pSprite != null && pLabel != null)
                    {
                        if (i == iSideId)
                        {
                            IcCommonUIManager.Instance.AlterButtonState(pSprite, true, pLabel);
                        }
                        else
                        {
                            IcCommonUIManager.Instance.AlterButtonState(pSprite, false, pLabel);
                        }
                    }
                }
            }
        }

        ButtonType eType = (ButtonType)iIndex;
        switch (eType)
        {
            case ButtonType.EBT_Close:
                {
                    IcCommonUIManager.Instance.DeleteWindow("npcshoppanel", true);
                }
                break;
            case ButtonType.EBT_Add:
                break;
            case ButtonType.EBT_Sub:
                break;
            case ButtonType.EBT_Buy:
                TriggerBuyEvent();
                break;
            case ButtonType.EBT_ZhanShi:
            case ButtonType.EBT_JianXian:
            case ButtonType.EBT_FaShi:
            case ButtonType.EBT_DaoXian:
                {
                    // Maps side buttons 4 to 7 to metier 1 to 4, e.g. 6 - 4 + 1 = 3, then rebuilds
                    // the list filtered by that metier.
                    m_iMetier = iIndex - MAX_UP_BUTTON_NUM + 1;
                    SetUIInfo();
                }
                break;
        }
    }

    /// <summary>
    /// Runs its checks in order (clicks allowed, an item selected, a bag present, one free bag
    /// slot, enough money, item data found) and only then asks for confirmation.
    /// </summary>
    void TriggerBuyEvent()
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_pShopItem == null)
        {
            return;
        }
        CIsContainer pContainer = CGameWorld.MainRole().GetBackPack();
        if (pContainer == null)
        {
            return;
        }
        if (pContainer.GetEmptyItemCount() < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
            return;
        }
        int iMoney = m_pShopItem.iMoney;
        // If TryUseTongBan returns false for the price, the player gets a message and the purchase
        // stops here.
        if (!CGameWorld.MainRole().TryUseTongBan(iMoney))
        {
            IcMessageQueue.PushMessage(Language.Get("GuildGoldNotEnough"));
            return;
        }
        CIsItem pItem = CGameWorld.GetItemManager().Search(m_pShopItem.iItemId);
        if (pItem == null)
        {
            return;
        }
        // The confirm text is built from the price and the item's quality name; choosing OK calls
        // SureBuy.
        string strMessage = string.Format(Language.Get("Tips_UseGoldToBuy"), iMoney, pItem.QualityName);
        IcMessageBox.ShowMessage(strMessage, Language.Get("OK"), Language.Get("Cancel"), SureBuy, null);
    }
    /// <summary>
    /// Sends the buy request for the selected entry. It uses the NPC's instance id when one was
    /// selected, otherwise the stored type id.
    /// </summary>
    void SureBuy(object[] arg)
    {
        int iNpcId = 0;
        if (m_pRole == null)
        {
            iNpcId = m_iTypeId;
        }
        else
        {
            iNpcId = (int)m_pRole.m_iId;
        }
        if (m_pShopItem == null)
        {
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            // Packet layout: opcode as short, NPC id as int, buy operation as signed byte, shop
            // entry id as short.
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)GameLogicOpcode.OPCODE_NPC_SHOP_REQ);
                pPacket.WriteInt(iNpcId);
                pPacket.WriteByte((sbyte)ENpcShopOpType.ENpcShopOpType_BuyIt);
                pPacket.WriteShort((short)m_pShopItem.iId);
            }
            pNet.Send(pPacket);
            // Starts a wait of the NPC-shop-buy type after sending.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeNpcShopBuy);
        }
    }
    /// <summary>
    /// Buttons are hooked up first, then InitTrigger loads the data and builds the list, then the
    /// label texts are set.
    /// </summary>
    void Start()
    {
        InitButtons();
        InitTrigger();
        SetLanguage();
    }
    /// <summary>
    /// Sets localized texts on the metier buttons, the Buy label and the detail header; each child
    /// path must exist, or FindChild returns null and the line throws.
    /// </summary>
    void SetLanguage()
    {
        m_allButtons[(int)ButtonType.EBT_ZhanShi].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("ROLE_METIER_1");
        m_allButtons[(int)ButtonType.EBT_JianXian].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("ROLE_METIER_2");
        m_allButtons[(int)ButtonType.EBT_FaShi].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("ROLE_METIER_3");
        m_allButtons[(int)ButtonType.EBT_DaoXian].transform.FindChild("Label").GetComponent<UILabel>().text = Language.Get("ROLE_METIER_4");
        m_allButtons[(int)ButtonType.EBT_Buy].transform.FindChild("buy").GetComponent<UILabel>().text = Language.Get("TextBuy");
        transform.FindChild("infos/item_desc/tip/tip").GetComponent<UILabel>().text = Language.Get("TextItemDetail");
    }
    /// <summary>
    /// Chooses the shop source, then presses the side button of the player's metier so the list is
    /// built already filtered for it.
    /// </summary>
    void InitTrigger()
    {
        //当前职业
        int currentMetier = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER);
        // Metier 1 to 4 maps to button index 4 to 7, e.g. metier 2 gives 4 + 2 - 1 = 5,
        // EBT_JianXian.
        int indexButton = MAX_UP_BUTTON_NUM + currentMetier - 1;

        // Portable shop: type id 0 and no NPC; gotoTarget is reset so the next opening goes
        // through SetInfo.
        if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_OPENSUISHENSHPO)
        {
            // 随身商店
            m_iTypeId = 0;
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        }
        else
        {
            SetInfo();
        }

        // The button is pressed only if the index is below 8 and that slot is assigned.
        if (indexButton < (int)ButtonType.EBT_MaxBum)
        {
            GameObject button = m_allButtons[indexButton];
            if (button != null)
            {
                TriggerButtonEvent(button, indexButton);
            }
        }
    }
    /// <summary>
    /// Removes the handlers added in InitButtons, using the same index per button, so the listeners
    /// on the buttons no longer call into this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        //按键取消回调
        for (int i = 0; i < (int)ButtonType.EBT_MaxBum; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;
            }
        }
    }
    /// <summary>
    /// Takes the NPC selected in the task manager and stores its type id as the shop key. It stops
    /// early if the asset path or item parent is missing or if no NPC is selected, and then leaves
    /// m_iTypeId unchanged.
    /// </summary>
    private void SetInfo()
    {
        if (string.IsNullOrEmpty(m_assetPath))
        {
            return;
        }
        if (m_itemParent == null)
        {
            return;
        }
        m_pRole = CGameWorld.GetTaskManager().NowSelectNpc;
        if( m_pRole == null )
        {
            return;
        }
        m_iTypeId = m_pRole.GetTypeId();
        bool bLoadShop = CGameWorld.GetItemManager().LoadNpcShop(m_iTypeId);
        if (bLoadShop == true)
        {

        }

    }
    /// <summary>
    /// Asset-load callback: stores the loaded object as the row prefab, marks the load as done and
    /// rebuilds the list.
    /// </summary>
    void OnCallBack(UnityEngine.Object asset)
    {
        m_itemPrefab = asset as GameObject;
        bloadsuccess = true;

        SetUIInfo();
    }
    string ShopName
    {
        set 
        {
            if (m_shopName != null)
	        {
                m_shopName.text = value;
	        }
        }
    }
    /// <summary>
    /// Rebuilds the item rows for m_iTypeId and m_iMetier, then selects the first row. It does
    /// nothing until the row prefab and the parents are set.
    /// </summary>
    void SetUIInfo()
    {
        if (m_itemParent == null || m_itemPrefab == null)
        {
            return;
        }
        if (m_buttonObjs == null || m_shopTitle == null)
        {
            return;
        }

        // Old rows and their transforms are cleared together, so m_allTransforms indexes match the
        // new rows.
        CUtil.DeleteAllChildren(m_itemParent);
        m_allTransforms.Clear();

        stNpcShop pShop = null;
        bool bLoadShop = CGameWorld.GetItemManager().LoadNpcShop(m_iTypeId);
        if (bLoadShop == true)
        {
            pShop = CGameWorld.GetItemManager().GetNpcShop(m_iTypeId);
        }
        if (pShop == null)
        {
            return;
        }

        // A shop with an id of 0 or more shows its title and hides the metier buttons; an id of -1
        // or less shows the buttons instead.
        bool bShowTitle = pShop.iId > -1;
        m_shopTitle.SetActive(bShowTitle);
        m_buttonObjs.SetActive(!bShowTitle);

        ShopName = pShop.strShopName;
        Dictionary<int, stNpcShopItem> allItem = pShop.m_oAllItem;
        if (allItem == null)
        {
            return;
        }
        int iMetier = m_iMetier;
        int iChildIndex = -1;
        //任务阶段
        int iQuestState = CGameWorld.GetTaskManager().GetTaskGuan();

        foreach (KeyValuePair<int, stNpcShopItem> pair in allItem)
        {
            // Entries with no item data are skipped. Items below EIS_Armor in type, and skill
            // books, are kept only if their metier is 0 or matches the selected one.
            CIsItem pItem = CGameWorld.GetItemManager().Search(pair.Value.iItemId);
            if (pItem == null)
            {
                continue;
            }
            //需要过滤职业
            if (pItem.m_eType < EIsType.EIS_Armor
                || pItem.m_eType == EIsType.EIS_SkillBook)
            {
                if (pItem.m_iMetier != iMetier
                    && pItem.m_iMetier != 0)
                {
                    //过滤掉
                    continue;
                }
            }

            // A category of -1 or less means the entry always shows; otherwise it shows only when
            // the category equals the current task stage.
            if (pair.Value.iCategory > -1)
            {
                if (pair.Value.iCategory != iQuestState)
                {
                    continue;
                }
            }
            // Counts only the rows that pass the filters, so the first row shown gets index 0.
            ++iChildIndex;

            GameObject prefab = CUtil.AddChild(m_itemParent, m_itemPrefab, false);
            if (prefab != null)
            {
                IcNpcShopItemUI pItemUI = prefab.GetComponent<IcNpcShopItemUI>();
                if (pItemUI != null)
                {
                    pItemUI.SetItemInfo(this, pair.Value, iChildIndex);
                }
                m_allTransforms.Add(prefab.transform);
            }
        }

        // Calls OnClick on the first row's component, so the detail pane is not left empty after a
        // rebuild.
        if (m_allTransforms.Count > 0)
        {
            IcNpcShopItemUI pItemUI = m_allTransforms[0].GetComponent<IcNpcShopItemUI>();
            if (pItemUI != null)
            {
                pItemUI.OnClick();
            }
        }

        // Turns the grid on so it lays out the rows that were just added.
        UIGrid grid = m_itemParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
        }
    }
    string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }
    string ItemPrice
    {
        set
        {
            if (m_itemPrice != null)
            {
                m_itemPrice.text = value;
            }
        }
    }
    string ItemDesc
    {
        set
        {
            if (m_itemDesc != null)
            {
                m_itemDesc.text = value;
            }
        }
    }
    string ItemDescPet
    {
        set
        {
            if (m_itemDescPet != null)
            {
                m_itemDescPet.text = value;
            }
        }
    }
    /// <summary>
    /// Records the chosen entry, moves the highlight sprite onto its row and redraws the detail
    /// pane. The entry is stored before the index check, so Buy uses it even when the index is out
    /// of range.
    /// </summary>
    public void ClickNpcItem(stNpcShopItem pShopItem, int iIndex)
    {
        m_pShopItem = pShopItem;
        int iCount = m_allTransforms.Count;
        if (iIndex < 0 || iIndex >= iCount)
        {
            return;
        }
        if (m_effectBg != null)
        {
            m_effectBg.cachedTransform.position = m_allTransforms[iIndex].position;
        }
        if (m_slotParent == null)
        {
            return;
        }
        if (pShopItem == null)
        {
            return;
        }
        CIsItem pItem = CGameWorld.GetItemManager().Search(pShopItem.iItemId);
        if (pItem == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_slotParent);
        CUtil.DeleteAllChildren(m_attrParent);
        // Builds a display object for a single item to feed the name, the slot icon and the
        // attribute pane.
        CIsObject pObj = new CIsObject();
        if (pObj.BCreateCIsObject(pItem,1) == true)
        {
            ItemName = pObj.QualityName;
            // Reads as the localized unit-price label, a full-width colon, the price, then the
            // localized gold word.
            ItemPrice = string.Format(Language.Get("TextSinglePrice") + "：{0} " + Language.Get("Gold"), pShopItem.iMoney);
            // The icon slot is shown only for display: it is disabled and shows no cooldown.
            GameObject pPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (pPrefab != null)
            {
                GameObject pAddObj = CUtil.AddChild(m_slotParent, pPrefab, false);
                if( pAddObj != null )
                {
                    IcSlot pSlot = pAddObj.GetComponent<IcSlot>();
                    if(pSlot != null)
                    {
                        pSlot.ServedObj = pObj;
                        pSlot.IsEnable = false;
                        pSlot.BShowCoolDown = false;
                    }
                }
            }
            // Equipment puts its description in the pet label and clears the main one, then lists
            // its attributes; a description of "0" counts as none.
            if (pItem.GetItemClassifyType() == (int)EItemClassifyType.EICT_Equip)
            {
                ItemDesc = string.Empty;
                if (pItem.Description == "0")
                {
                    ItemDescPet = string.Empty;
                }
                else
                {
                    ItemDescPet = pItem.Description.Replace("\\n", "\n");
                }

                SetEquipAttr(pObj, pItem);
            }
            else
            {
                // Other items always clear the pet label and show the description in the main
                // label, with literal \n sequences turned into line breaks.
                if (pItem.Description == "0")
                {
                    ItemDescPet = string.Empty;
                }
                else
                {
                    ItemDescPet = string.Empty;
                }
                ItemDesc = pItem.Description.Replace("\\n", "\n");
            }
        }
    }

    /// <summary>
    /// Lays out equipment attributes top-down from y = 0: up to two main lines, a divider, then up
    /// to six extra attributes in two columns of three, then a final divider.
    /// </summary>
    private void SetEquipAttr(CIsObject pObj,CIsItem pItem)
    {
        if(m_attrParent == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_attrParent);

        if (m_atlas == null || m_font == null)
        {
            return;
        }
        if(pObj == null || pItem == null)
        {
            return;
        }
        CIsData pData = pObj.QueryData();
        if(pData == null)
        {
            return;
        }

        string strLeftString = string.Empty;
        string strRightString = string.Empty;

        // Physical and KongFu attack rate together form one range line "attr1: min~max"; the
        // highlight color is used when GetAttrNumTow returns true. Item types above
        // EIS_WeaponScript drop this line.
        if (pItem.m_iRoleAttr1 == (int)ERoleAttr.ERA_PhysicsAttackPowerRate
            && pItem.m_iRoleAttr2 == (int)ERoleAttr.ERA_KongFuAttackPowerRate)
        {
            int iD = 0;
            int iN = 0;
            bool bManyAttr = pData.GetAttrNumTow(out iD, out iN, pItem);
            if (bManyAttr)
            {
                strLeftString = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), iD, iN);
            }
            else
            {
                strLeftString = string.Format("[ceb089]{0}:{1}~{2}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), iD, iN);
            }
            if (pItem.m_eType > EIsType.EIS_WeaponScript)
	        {
                strLeftString = string.Empty;
	        }
        }
        else
        {
            // Otherwise each main attribute with an id above 0 gets its own line, with the value
            // highlighted when GetAttrNumTow returns true.
            int iLeftValue = 0;
            int iRightValue = 0;
            bool bManyAttr = pData.GetAttrNumTow(out iLeftValue, out iRightValue, pItem);
            if (bManyAttr)
            {
                if (pItem.m_iRoleAttr1 > 0)
                {
                    strLeftString = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), iLeftValue);
                }
                if (pItem.m_iRoleAttr2 > 0)
                {
                    strRightString = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), iRightValue);
                }
            }
            else
            {
                if (pItem.m_iRoleAttr1 > 0)
                {
                    strLeftString = string.Format("[ceb089]{0}:[-]  {1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), iLeftValue);
                }
                if (pItem.m_iRoleAttr2 > 0)
                {
                    strRightString = string.Format("[ceb089]{0}:[-]  {1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), iRightValue);
                }
            }
        }
        // Extra-attribute texts are filled only when the count is 1 to 6; other counts leave the
        // slots null, so CreateAttrLbl skips them.
        string[] arrEndString = new string[6];
        if (pData.m_iCountEndAttr > 0 && pData.m_iCountEndAttr <= 6)
        {
            for (int i = 0; i < pData.m_iCountEndAttr; ++i)
            {
                arrEndString[i] = pData.m_endAttr[i].GetStrInfo();
            }
        }

        int iPosY = 0;

        iPosY = CreateAttrLbl(strLeftString, m_attrParent, iPosY);
        iPosY = CreateAttrLbl(strRightString, m_attrParent, iPosY);

        // A divider follows the main lines only if at least one of them has text.
        if (!string.IsNullOrEmpty(strLeftString)
            || !string.IsNullOrEmpty(strRightString))
        {
            iPosY = CreateAttrSprite(iPosY);
        }

        int[] arrPosY;
        int iEndCount = pData.m_iCountEndAttr;
        int iMaxPosY = 0;
        int iMinPosY = 0;
        if (iEndCount > 0)
        {
            arrPosY = new int[iEndCount];
            if (pData.m_iCountEndAttr <= 6)
            {
                // Rows 0 to 2 go in the left column, one under another; row j of 3 to 5 restarts
                // at the y of row j - 3 and goes at x = 200, next to it.
                for (int j = 0; j < iEndCount; ++j)
                {
                    if (j < 3)
                    {
                        arrPosY[j] = iPosY;
                        iPosY = CreateAttrLbl(arrEndString[j], m_attrParent, iPosY);
                        iMaxPosY = iPosY;
                    }
                    else
                    {
                        int iIndex = j - 3;
                        if (iIndex >= 0 && iIndex < 3)
                        {
                            iPosY = arrPosY[iIndex];
                        }
                        arrPosY[j] = iPosY;
                        iPosY = CreateAttrLbl(arrEndString[j], m_attrParent, iPosY, true);
                        iMinPosY = iPosY;
                    }
                }
                // Takes the lower bottom of the two columns. E.g. with label height 20 and a start
                // of -42, the left column ends at -132 and the right at -72, so the divider goes
                // at -132.
                iPosY = iMaxPosY < iMinPosY ? iMaxPosY : iMinPosY;

                iPosY = CreateAttrSprite(iPosY);
            }
        }
    }

    /// <summary>
    /// Adds a top-left label of font size 20 at the given y and returns the y for the next widget,
    /// which is y minus the label height minus 10. An empty string adds nothing and returns y
    /// unchanged.
    /// </summary>
    private int CreateAttrLbl(string str, GameObject attrParent, int iPosY, bool bSecond = false)
    {
        if (attrParent == null || m_font == null)
        {
            return iPosY;
        }
        if (!string.IsNullOrEmpty(str))
        {
            UILabel pLbel = NGUITools.AddUILabel(attrParent, m_font);
            pLbel.pivot = UIWidget.Pivot.TopLeft;
            pLbel.depth = ATTR_SPACING;
            pLbel.fontSize = 20;
            pLbel.text = str;
            if (bSecond)
            {
                pLbel.cachedTransform.localPosition = new Vector3(ATTR_SECOND_POSX, iPosY, 0);
                iPosY = iPosY - pLbel.height - ATTR_SPACING;
            }
            else
            {
                pLbel.cachedTransform.localPosition = new Vector3(0, iPosY, 0);
                iPosY = iPosY - pLbel.height - ATTR_SPACING;
            }
        }
        return iPosY;
    }

    /// <summary>
    /// Adds a 400 by 2 divider sprite, left-pivoted at the given y, and returns y - 12 for the next
    /// widget.
    /// </summary>
    private int CreateAttrSprite(int iPosY)
    {
        if (m_attrParent == null || m_atlas == null)
        {
            return iPosY;
        }

        UISprite pSprite = NGUITools.AddSprite(m_attrParent, m_atlas, ATTR_DIVIDING_NAME);
        pSprite.depth = ATTR_SPACING;
        pSprite.pivot = UIWidget.Pivot.Left;
        pSprite.type = UIBasicSprite.Type.Simple;
        pSprite.width = 400;
        pSprite.height = 2;
        pSprite.cachedTransform.localPosition = new Vector3(0, iPosY, 0);
        iPosY = iPosY - pSprite.height - ATTR_SPACING;
        return iPosY;
    }
}
