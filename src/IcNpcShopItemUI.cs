/*
 * Shows one shop entry in a list row, either a regular NPC shop item or a PaoShang item, and
 * reports clicks back to the panel that filled it. Each SetItemInfo overload stores its manager,
 * item and index, then looks the item up through CGameWorld's item manager. It builds a CIsObject
 * from that item for the name and slot, and puts an item-slot prefab under m_slotParent. OnClick
 * later passes the stored item and index to the matching manager's ClickNpcItem. Labels are
 * written through null-checked setters, so any unassigned serialized reference is skipped.
 */
using UnityEngine;

public class IcNpcShopItemUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_itemPrice;
    [SerializeField]
    private UILabel m_itemLvl;
    [SerializeField]
    private GameObject m_slotParent;
    /// <summary>
    /// Set by the regular overload and cleared by the PaoShang overload; OnClick checks this pair
    /// before the PaoShang pair.
    /// </summary>
    private IcNpcShopPanelManager m_pManager;
    private stNpcShopItem m_pShopItem;
    private int m_iIndex;   // 下标信息
    [SerializeField]
    private UILabel m_danJia;
    [SerializeField]
    private UISprite m_paoShangIcon;
    [SerializeField]
    private UILabel m_paoShangPrice;
    /// <summary>
    /// Only reached by OnClick when the regular manager or item is null.
    /// </summary>
    private IcPaoShangPanelManager m_pPaoShangManager;
    private stPaoShangItem m_pPaoShangItem;
    /// <summary>
    /// Stays null until a slot prefab is found; a later call that returns early before the prefab
    /// step leaves the previous slot in place.
    /// </summary>
    private GameObject m_slotInstance;   // slot created by SetItemInfo

    // Use this for initialization
    void Start()
    {
        // Only the caption text is set here; whether it shows is decided by DanJiaEnable, which
        // the regular overload turns off.
        m_danJia.text = Language.Get("TextSinglePrice") + ":";
    }

    private string ItemName
    {
        set
        {
            if (null != m_itemName)
            {
                m_itemName.text = value;
            }
        }
    }

    private string ItemPrice
    {
        set
        {
            if (null != m_itemPrice)
            {
                m_itemPrice.text = value;
            }
        }
    }

    private string ItemLvl
    {
        set
        {
            if (null != m_itemLvl)
            {
                m_itemLvl.text = value;
            }
        }
    }

    public void SetItemInfo(IcNpcShopPanelManager pManager, stNpcShopItem pShopItem, int iIndex)
    {
        // PaoShang-only widgets are reset first, so a row reused from a PaoShang entry shows no
        // coin icon or PaoShang price.
        DanJiaEnable = false;
        PaoShangIconEnable = false;
        PaoShangPrice = string.Empty;

        // References are stored before the null checks, so OnClick still forwards the click even
        // when nothing could be displayed.
        m_pManager = pManager;
        m_pShopItem = pShopItem;
        m_iIndex = iIndex;
        // On any early return, the name, price and level labels keep whatever an earlier call
        // wrote.
        if (null == m_slotParent)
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
        CIsObject pObjectInfo = new CIsObject();
        // The object is built with a count of 1; if creation fails, no labels are written and no
        // slot is made.
        if (pObjectInfo.BCreateCIsObject(pItem, 1))
        {
            ItemName = pObjectInfo.QualityName;
            ItemPrice = string.Format("{0} " + Language.Get("Gold"), pShopItem.iMoney);
            // A use level of 30 gives "LV.30".
            ItemLvl = string.Format("LV.{0}", pItem.m_iUseLvl);

            // If the prefab lookup returns null, no new slot is created and any existing one is
            // kept.
            GameObject slotPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (null != slotPrefab)
            {
                // Each call removes the slot made by the previous call before adding a new one.
                if (null != m_slotInstance)
                {
                    Destroy(m_slotInstance);
                }
                GameObject slotInstance = CUtil.AddChild(m_slotParent, slotPrefab);
                m_slotInstance = slotInstance;
                if (null != slotInstance)
                {
                    IcSlot pSlot = slotInstance.GetComponent<IcSlot>();
                    if (null != pSlot)
                    {
                        pSlot.ServedObj = pObjectInfo;
                        // The slot is display-only: disabled, with no cooldown overlay, and
                        // showing the entry's item count.
                        pSlot.IsEnable = false;
                        pSlot.BShowCoolDown = false;
                        pSlot.Num = pShopItem.iItemNum;
                    }
                }
            }
        }
    }

    private bool DanJiaEnable
    {
        set
        {
            if (null != m_danJia)
            {
                m_danJia.enabled = value;
            }
        }
    }

    /// <summary>
    /// Assigning a sprite name also enables the sprite, while PaoShangIconEnable only toggles
    /// visibility.
    /// </summary>
    private string PaoShangIcon
    {
        set
        {
            if (null != m_paoShangIcon)
            {
                m_paoShangIcon.spriteName = value;
                m_paoShangIcon.enabled = true;
            }
        }
    }

    private bool PaoShangIconEnable
    {
        set
        {
            if (null != m_paoShangIcon)
            {
                m_paoShangIcon.enabled = value;
            }
        }
    }

    private string PaoShangPrice
    {
        set
        {
            if (null != m_paoShangPrice)
            {
                m_paoShangPrice.text = value;
            }
        }
    }

    // 跑商道具信息
    public void SetItemInfo(IcPaoShangPanelManager pManager, stPaoShangItem pShopItem, int iIndex)
    {
        // Only the text of the regular price and level labels is cleared; the labels themselves
        // stay enabled.
        ItemPrice = string.Empty;
        ItemLvl = string.Empty;

        // Clearing the regular pair makes OnClick route to the PaoShang manager.
        m_pManager = null;
        m_pShopItem = null;
        m_pPaoShangManager = pManager;
        m_pPaoShangItem = pShopItem;
        m_iIndex = iIndex;
        if (null == m_slotParent)
        {
            return;
        }
        if (pShopItem == null)
        {
            return;
        }
        // PaoShang entries are looked up by iItemTypeId rather than iItemId.
        CIsItem pItem = CGameWorld.GetItemManager().Search(pShopItem.iItemTypeId);
        if (pItem == null)
        {
            return;
        }
        CIsObject pObjectInfo = new CIsObject();
        if (pObjectInfo.BCreateCIsObject(pItem, 1))
        {
            ItemName = pObjectInfo.QualityName;
            PaoShangPrice = pShopItem.iNowBuyMoney.ToString();
            // The currency sprite name is built from m_iHuoBiType, so a type of 2 selects
            // "coin_2".
            PaoShangIcon = string.Format("coin_{0}", pShopItem.m_iHuoBiType);

            GameObject slotPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (null != slotPrefab)
            {
                if (null != m_slotInstance)
                {
                    Destroy(m_slotInstance);
                }
                GameObject slotInstance = CUtil.AddChild(m_slotParent, slotPrefab);
                m_slotInstance = slotInstance;
                if (null != slotInstance)
                {
                    IcSlot pSlot = slotInstance.GetComponent<IcSlot>();
                    if (null != pSlot)
                    {
                        pSlot.ServedObj = pObjectInfo;
                        pSlot.IsEnable = false;
                        pSlot.BShowCoolDown = false;
                        // Negative counts are shown as 0: for example -3 gives 0 and 5 gives 5.
                        pSlot.Num = (pShopItem.iNowSNum > 0 ? pShopItem.iNowSNum : 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// If neither pair is fully set, the click does nothing.
    /// </summary>
    public void OnClick()
    {
        if (null != m_pManager && m_pShopItem != null)
        {
            m_pManager.ClickNpcItem(m_pShopItem, m_iIndex);
        }
        // 跑商
        else if (null != m_pPaoShangManager && m_pPaoShangItem != null)
        {
            m_pPaoShangManager.ClickNpcItem(m_pPaoShangItem, m_iIndex);
        }
    }
}
