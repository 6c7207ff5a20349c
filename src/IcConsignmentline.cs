/*
 * Drives a consignment-market window with four kinds of work: browsing and buying listings,
 * listing items from the backpack, withdrawing the player's shelf entries, and claiming them.
 * Button clicks reach OnButton. It switches the visible panel and sends request packets over the
 * map connection for searching, listing, buying, querying the shelf and withdrawing. The public
 * lists m_cargodata and m_cishuojia are replaced when a request restarts at page 0. GetSousuoList,
 * GetYouJiprops and Getprops render them into pooled rows that are reused across pages. A
 * three-level category filter comes from the static m_SortData table loaded by ClassifyData, and
 * the chosen nodes become the search scope. Row clicks store a selection that the later buy and
 * withdraw steps read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcConsignmentline : MonoBehaviour
{
    [SerializeField]
    private GameObject m_datajiemian;
    [SerializeField]
    private GameObject m_null;
    [SerializeField]
    private GameObject m_backConObj;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_jiage;
    [SerializeField]
    private Transform m_icon;
    [SerializeField]
    private UIInput m_danjia;
    [SerializeField]
    private UILabel m_zongjia;
    [SerializeField]
    public IcpopupUI m_popupUI;
    [SerializeField]
    private GameObject m_icOnitemsMatrix;
    [SerializeField]
    private Transform m_icOnitemsparen;
    [SerializeField]
    private GameObject m_sousuoicOnitemsMatrix;
    [SerializeField]
    private GameObject m_youJiicOnitemsMatrix;
    [SerializeField]
    private Transform m_sousuoicOnitemsparen;
    [SerializeField]
    private Transform m_youJiicOnitemsparen;
    [SerializeField]
    private Transform m_MyHuowuXuanzhong;
    [SerializeField]
    private Transform m_SousuoXuanzhong;
    [SerializeField]
    private Transform m_youJiXuanzhong;
    [SerializeField]
    private UILabel m_XiajiaLabel;
    [SerializeField]
    private UILabel m_QuanBUXiajiaLabel;
    [SerializeField]
    private UILabel m_SousuoLabel; 
    [SerializeField]
    private GameObject m_quedingGoumaiobj;
    [SerializeField]
    private Transform m_sousuoslotPa;
    [SerializeField]
    private UILabel m_sousuoName;
    [SerializeField]
    private UILabel m_sousuoJiage;
    [SerializeField]
    private UILabel m_sousuoshui;
    [SerializeField]
    private UILabel m_sousuoQueDing;
    [SerializeField]
    private SpringPanel m_springPosition;
    [SerializeField]
    private SpringPanel m_huojiaPosition;
    [SerializeField]
    private SpringPanel m_YouJiPosition;
    [SerializeField]
    private UIPanel m_uIPanel;
    /// <summary>
    /// Backpack container created once under the sell panel by RefreshTheBackpack and reused after
    /// that.
    /// </summary>
    private IcBackContainerUI m_backContainerUI;
    /// <summary>
    /// Backpack item picked through ClickIcon. The list buttons and Guizhe read it, and they only
    /// proceed once ClickIcon has hidden m_null.
    /// </summary>
    private CIsObject m_cobj;
    //物品数量
    public int m_inumber;
    /// <summary>
    /// Count passed in with the clicked item and forwarded to m_popupUI.Valuation.
    /// </summary>
    public int m_count;
    /// <summary>
    /// Data id of the selected shelf entry. XiaJia refuses the value 0, and Getprops resets it to 0
    /// on every render.
    /// </summary>
    private int m_myhuojiaid;
    /// <summary>
    /// Listing picked in the search or mail list, read by Quedinggoumai and Purchase. It is set to
    /// null when the buy or mail tab opens and on every GetSousuoList call.
    /// </summary>
    private CIsObject m_SousuoData;
    //寄售价格
    private int m_Sousuoprice;
    //是否为邮件物品
    private bool isMailItem;

    /// <summary>
    /// Seller name of the picked listing. A non-empty value selects the confirmation text formatted
    /// with that name in Quedinggoumai.
    /// </summary>
    private string m_RoleName;

    /// <summary>
    /// True when the picked listing belongs to the player, in which case Quedinggoumai refuses to
    /// buy it.
    /// </summary>
    private bool m_bMy;

    /// <summary>
    /// Main role cached by Openbag. While it is null, Openbag skips its setup and
    /// RefreshTheBackpack does nothing.
    /// </summary>
    private IcRole m_pRole;

    /// <summary>
    /// Slot shown in the confirm-purchase dialog. It is created once on first use and afterwards
    /// only receives a new object.
    /// </summary>
    private IcSlot m_suosouslot;

    /// <summary>
    /// True when listing started from the But_Chongzhi button. Guizhe then requires a name in the
    /// popup input and sends it in the packet.
    /// </summary>
    public bool m_isAlone;

    /// <summary>
    /// Selects which rows the search and mail lists show: true keeps entries with a non-empty
    /// m_Name, false keeps entries whose name is empty. It is also sent as 1 or 0 in the search
    /// packet.
    /// </summary>
    public bool m_isJiSouList;

    /// <summary>
    /// Category table shared by every instance. ClassifyData builds it and GetSortDataList reads
    /// it, so ClassifyData must have run first.
    /// </summary>
    private static List<SortData> m_SortData;

    /// <summary>
    /// Shelf entry picked by SelectMyHuowu. Its state chooses the action code in the But_XiaJia
    /// case.
    /// </summary>
    private CargoData m_myhuojia;

    /// <summary>
    /// True on the claim tab and false on the shelf tab. Both tabs share panel 2, and this flag
    /// flips the row filter in Getprops, the rule page and the bulk-action filter.
    /// </summary>
    private bool m_isLinQu;

    /// <summary>
    /// Time.time of the last accepted search press, with 0 meaning none yet. It drives the 5-second
    /// throttle.
    /// </summary>
    private float time1;

    [SerializeField]
    private GameObject m_itemInfoParent;
    [SerializeField]
    private GameObject m_itemInfo;
    /// <summary>
    /// Item info view that UpdateItemInfo instances under m_itemInfoParent on first use.
    /// </summary>
    private IcItemInfoUI m_pItemInfo;

    //action按键
    public enum Button
    {
        /// <summary>
        /// Each value is an index into m_button. Openbag registers each button with its own index,
        /// so OnButton receives the matching value, and the inspector array must follow this order.
        /// AlterButtonState highlights the first four values as tabs.
        /// </summary>
        But_Goumai = 0,
        But_Chushou,
        But_Huojia,
        But_Linqu,

        But_Colos,
        But_Guize,
        But_Chongzhi,
        But_Shangjia,
        But_Guize1,
        But_AllXiaJia,
        But_XiaJia,
        But_ShouSuo,
        But_GuiZe2,
        But_GouMai,
        But_GouMaiQueDing,
        But_GouMaiClose,
        But_Guizhe,
        But_SouShou2,
        But_SuoYou,
        But_YouJi,
        But_GouMai2,
        But_GuiZe3,

        But_Max
    }

    /// <summary>
    /// Filled by Initialize from language keys named ConsignmentineUI_n. A few slots reuse keys 6,
    /// 8, 9 and 10.
    /// </summary>
    [SerializeField]
    public UILabel[] m_languageList = new UILabel[28];

    /// <summary>
    /// One entry per Button value, sized by But_Max.
    /// </summary>
    [SerializeField]
    private GameObject[] m_button = new GameObject[(int)IcConsignmentline.Button.But_Max];

    /// <summary>
    /// Top-level panels. Conceal hides them all, then each tab shows one: 0 for buy, 1 for sell, 2
    /// for shelf and claim, 4 for the mail list.
    /// </summary>
    [SerializeField]
    private GameObject[] m_bigPanel = new GameObject[5];

    /// <summary>
    /// Duration options. Clicking option i calls SelectTime with i, which shows the matching
    /// m_Timegou tick.
    /// </summary>
    [SerializeField]
    private GameObject[] m_chushouTime = new GameObject[3];

    [SerializeField]
    private GameObject[] m_Timegou = new GameObject[3];

    /// <summary>
    /// Three cascading category popups. Each item's itemData holds its category node, and the
    /// leading placeholder is paired with 0.
    /// </summary>
    [SerializeField]
    private UIPopupList[] m_PopupList = new UIPopupList[3];

    private bool isXiajia = true;

    /// <summary>
    /// Category path. Slot 0 is fixed at -1 as the root parent, slots 1 to 3 hold the node chosen
    /// at each level, and 0 means not chosen. dangqianDepth and ShoSuo read it.
    /// </summary>
    private int[] m_PopupNodeList = new int[4];

    /// <summary>
    /// Pooled row views that are hidden rather than destroyed between pages. A row's index equals
    /// the index of the entry it shows, and the click handlers depend on that.
    /// </summary>
    private List<IcOnItems> m_icOnitems = new List<IcOnItems>();
    private List<IcOnItems> m_sousuoicOnitems = new List<IcOnItems>();
    private List<IcOnItems> m_youJiOnitems = new List<IcOnItems>();

    /// <summary>
    /// Entries for the search and mail lists. ShoSuo replaces the list whenever it restarts from
    /// page 0.
    /// </summary>
    public List<CargoData> m_cargodata = new List<CargoData>();

    /// <summary>
    /// The player's shelf entries. Huojia replaces the list whenever it restarts from page 0.
    /// </summary>
    public List<CargoData> m_cishuojia = new List<CargoData>();

    /// <summary>
    /// Set true when a shelf request restarts and false once Getprops has laid out 100 rows.
    /// </summary>
    public bool isHjfasong = true;

    /// <summary>
    /// Works like isHjfasong for the search and mail lists, with a 200-row limit.
    /// </summary>
    public bool isfasong = true;

    /// <summary>
    /// Static flag set false on the sell tab, and true on the other tabs and by CloseByExc.
    /// </summary>
    public static bool isOpentips = true;

    /// <summary>
    /// Set in Awake to the most recently woken instance.
    /// </summary>
    private static IcConsignmentline instance;

    public static  IcConsignmentline Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Only resets isOpentips to true.
    /// </summary>
    public void CloseByExc()
    {
        isOpentips = true;
    }

    /// <summary>
    /// Setup runs in this order: labels, the static instance, listeners and the backpack, then
    /// OnButton with the tab index stored in IcCommonUIManager to open that tab. OnButton comes
    /// last because it uses the panels, listeners and popups prepared before it.
    /// </summary>
    void Awake()
    {
        Initialize();
        instance = this;
        Openbag();
        OnButton(null, IcCommonUIManager.Instance.m_consignmentlineState);
    }

    /// <summary>
    /// Fills labels from language keys. The second loop skips entries that are not assigned.
    /// </summary>
    void Initialize()
    {
        m_button[(int)Button.But_SouShou2].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("TextBtn_Search");

        for (int i = 0; i < 15; i++)
        {
            m_languageList[i].text = Language.Get("ConsignmentineUI_" + i);
        }

        m_languageList[15].text = Language.Get("ConsignmentineUI_8");

        m_languageList[16].text = Language.Get("ConsignmentineUI_9");

        m_languageList[17].text = Language.Get("ConsignmentineUI_10");

        m_languageList[18].text = Language.Get("ConsignmentineUI_6");

        m_languageList[19].text = Language.Get("ConsignmentineUI_6");

        m_XiajiaLabel.text = Language.Get("SoldOut");

        for (int i = 20; i < 33; i++)
        {
            if (m_languageList[i] != null)
                m_languageList[i].text = Language.Get("ConsignmentineUI_" + i);
        }

        m_languageList[33].text = Language.Get("ConsignmentineUI_8");

        m_languageList[34].text = Language.Get("ConsignmentineUI_9");

        m_languageList[35].text = Language.Get("ConsignmentineUI_10");

        m_languageList[36].text = Language.Get("TextBuy");
    }
   
    /// <summary>
    /// Runs once from Awake and returns before registering any listener if there is no main role.
    /// It then builds the first category popup from nodes whose parent is -1. Item 0 is the
    /// placeholder paired with itemData 0, which keeps items and itemData aligned one to one. For
    /// example, root nodes 1 and 2 give items [placeholder, name1, name2] and itemData [0, 1, 2].
    /// </summary>
    void Openbag()
    {
        if (m_pRole == null)
            m_pRole = CGameWorld.MainRole();
        if (m_pRole == null)
            return;

        m_popupUI.gameObject.SetActive(false);
        RefreshTheBackpack();
        
        for (int i = 0; i < m_chushouTime.Length; ++i)
        {
            if (m_chushouTime[i])
                UIEventListener.Get(m_chushouTime[i], i).onClickIndex += SelectTime;
        }
        for (int i = 0; i < m_button.Length; ++i)
        {
            if (m_button[i])
                UIEventListener.Get(m_button[i], i).onClickIndex += OnButton;
        }
        // Recomputes the total price every time the unit-price input changes.
        EventDelegate change = new EventDelegate(this, "Change");
        m_danjia.onChange.Add(change);

        m_PopupNodeList[0] = -1;
        List<SortData> list = new List<SortData>();
        list = GetSortDataList(m_PopupNodeList[0]);
        m_PopupList[0].items = TransformString(list);
        m_PopupList[0].itemData.Clear();
        m_PopupList[0].itemData.Add(0);
        for (int i = 0; i < list.Count; i++)
            m_PopupList[0].itemData.Add(list[i].m_node);
        // Choosing a top category runs AlterSecond, which fills the second popup.
        change = new EventDelegate(this, "AlterSecond");
        m_PopupList[0].onChange.Add(change);

        // Highlights tab 0 by default.
        AlterButtonState(0);
    }

    /// <summary>
    /// Resets the two lower levels to 0 and their popups to the placeholder before reading the new
    /// top choice, so a stale lower node never narrows the search. The selected item's data is its
    /// node id, which becomes the parent used to fill the second popup; choosing the placeholder
    /// gives 0. Then registers AlterThree on the second popup.
    /// </summary>
    void AlterSecond()
    {
        UIPopupList list = m_PopupList[2];
        List<string> l = new List<string>();
        l.Add(Language.Get("PleaseSelect"));
        list.items = l;
        m_PopupList[1].value = Language.Get("PleaseSelect");
        m_PopupList[2].value = Language.Get("PleaseSelect");

        m_PopupNodeList[2] = 0;
        m_PopupNodeList[3] = 0;
        m_PopupNodeList[1] = (int)m_PopupList[0].data;
        List<SortData> list1 = new List<SortData>();
        list1 = GetSortDataList(m_PopupNodeList[1]);
        m_PopupList[1].items = TransformString(list1);
        m_PopupList[1].itemData.Clear();
        m_PopupList[1].itemData.Add(0);
        for (int i = 0; i < list1.Count; i++)
            m_PopupList[1].itemData.Add(list1[i].m_node);
        EventDelegate change = new EventDelegate(this, "AlterThree");
        m_PopupList[1].onChange.Add(change);
    }

    /// <summary>
    /// Does the same work one level lower. It resets level 3, takes the second popup's node, fills
    /// the third popup with that node's children and registers AlterChange.
    /// </summary>
    void AlterThree()
    {
        m_PopupList[2].value = Language.Get("PleaseSelect");

        m_PopupNodeList[3] = 0;
        m_PopupNodeList[2] = (int)m_PopupList[1].data;
        List<SortData> list2 = new List<SortData>();
        list2 = GetSortDataList(m_PopupNodeList[2]);
        m_PopupList[2].items = TransformString(list2);
        m_PopupList[2].itemData.Clear();
        m_PopupList[2].itemData.Add(0);
        for (int i = 0; i < list2.Count; i++)
            m_PopupList[2].itemData.Add(list2[i].m_node);
        EventDelegate change = new EventDelegate(this, "AlterChange");
        m_PopupList[2].onChange.Add(change);
    }

    /// <summary>
    /// Records the third-level node. Data is checked for null first because casting null to int
    /// would throw.
    /// </summary>
    void AlterChange()
    {
        if (m_PopupList[2].data != null)
            m_PopupNodeList[3] = (int)m_PopupList[2].data;
    }

    /// <summary>
    /// Returns the search stage from the first unset slot in m_PopupNodeList. Slot 0 is -1, so the
    /// scan stops at slot 1, 2 or 3. An unset slot 1 or 2 gives 0, an unset slot 3 gives 1, and a
    /// full path gives 2. For example, [-1, 5, 12, 0] stops at i = 3 and returns 1; [-1, 5, 0, 0]
    /// returns 0.
    /// </summary>
    int dangqianDepth()
    {
        for (int i = 0; i < m_PopupNodeList.Length; ++i)
        {
            if (m_PopupNodeList[i] == 0)
            {
                if(i-2<=0)
                    return 0;
                else
                    return i-2;
            }
        }
        return 2;
    }

    /// <summary>
    /// Stores a backpack item and its count for the list buttons, swaps the empty placeholder for
    /// the detail view and shows the item's info. Hiding m_null here is what lets the list buttons
    /// proceed.
    /// </summary>
    public void ClickIcon(CIsObject cObj, int count)
    {
        m_cobj = cObj;
        m_count = count;
        m_datajiemian.SetActive(true);
        m_null.SetActive(false);
        UpdateItemInfo(cObj);
    }

    /// <summary>
    /// Instantiates the backpack slot prefab under the given parent, at unit scale and the local
    /// origin.
    /// </summary>
    GameObject AddIcon(Transform paren)
    {
        GameObject icOnitems = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        GameObject icon = GameObject.Instantiate(icOnitems);

        icon.transform.parent = paren.transform;
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = Vector3.zero;
        return icon;
    }

    /// <summary>
    /// Total equals the unit price times m_inumber, written as text that Guizhe parses back; 150
    /// with 4 items shows 600. Empty input shows 0. Non-digit or out-of-range text makes int.Parse
    /// throw.
    /// </summary>
    public void Change()
    {
        if (string.IsNullOrEmpty(m_danjia.value))
        {
            m_zongjia.text = "0";
            return;
        }
        m_zongjia.text = (int.Parse(m_danjia.value) * m_inumber).ToString();
    }

    /// <summary>
    /// Shows only the tick at index, so index must lie within m_Timegou.
    /// </summary>
    void SelectTime(GameObject obj,int index)
    {
        for (int i = 0; i < m_Timegou.Length; i++)
        {
            m_Timegou[i].SetActive(false);
        }
        m_Timegou[index].SetActive(true);
    }

    /// <summary>
    /// The index is the row's creation index, which equals its entry's position in m_cishuojia.
    /// Moves the highlight onto the row and stores the entry and its data id for withdrawing.
    /// </summary>
    void SelectMyHuowu(GameObject obj, int index)
    {
        m_MyHuowuXuanzhong.localPosition = obj.transform.localPosition;
        m_myhuojiaid = m_cishuojia[index].m_cisObject.m_oData.m_iDataId;
        m_myhuojia = m_cishuojia[index];
    }

    /// <summary>
    /// The row index maps into m_cargodata, but the price, owner flag and seller name come from the
    /// row's IcOnItems rather than the data entry. Marks the pick as a non-mail item, which selects
    /// the 5 percent tax rate.
    /// </summary>
    void SelectSousuo(GameObject obj, int index)
    {
        m_SousuoXuanzhong.localPosition = obj.transform.localPosition;
        m_SousuoData = m_cargodata[index].m_cisObject;
        m_Sousuoprice = obj.GetComponent<IcOnItems>().m_iPrice;
        isMailItem = false;

        m_bMy = obj.GetComponent<IcOnItems>().m_bMy;

        m_RoleName = obj.GetComponent<IcOnItems>().m_strRoleName;
    }

    /// <summary>
    /// Same as SelectSousuo, but for the mail list. Marks the pick as mail, which selects the 10
    /// percent tax rate.
    /// </summary>
    void YouJiSousuo(GameObject obj, int index)
    {
        m_youJiXuanzhong.localPosition = obj.transform.localPosition;
        m_SousuoData = m_cargodata[index].m_cisObject;
        m_Sousuoprice = obj.GetComponent<IcOnItems>().m_iPrice;
        isMailItem = true;

        m_bMy = obj.GetComponent<IcOnItems>().m_bMy;

        m_RoleName = obj.GetComponent<IcOnItems>().m_strRoleName;
    }

    /// <summary>
    /// Dispatches on the Button value. Tab cases call Conceal, show one panel and request its data.
    /// Action cases check the current state, then send a packet or open a dialog.
    /// </summary>
    void OnButton(GameObject obj, int index)
    {
        switch (index)
        {
            //购买
            case (int)Button.But_Goumai:
                {
                    isOpentips = true;
                    AlterButtonState(index);
                    Conceal();
                    // Clears the pick and hides old rows before ShoSuo(0) restarts paging, so no
                    // stale listing stays selectable.
                    m_SousuoData = null;
                    m_SousuoXuanzhong.localPosition = new Vector3(-1000,0);
                    if (m_sousuoicOnitems != null)
                    { 
                        for (int i = 0; i < m_sousuoicOnitems.Count; i++)
                        {
                            m_sousuoicOnitems[i].gameObject.SetActive(false);
                        }
                    }

                    m_bigPanel[0].SetActive(true);

                    // The buy tab shows only entries with an empty m_Name.
                    m_isJiSouList = false;

                    ShoSuo(0);
                }
                break;
            case (int)Button.But_Chushou:
                {
                    isOpentips = false;
                    AlterButtonState(index);
                    RefreshTheBackpack();
                    Conceal();
                    m_bigPanel[1].SetActive(true);
                    m_null.SetActive(true);
                    m_datajiemian.SetActive(false);
                }
                break;
            case (int)Button.But_Huojia:
                {
                    // Shelf tab: withdraw labels, a filter on state 0, and a fresh shelf request
                    // from page 0.
                    m_XiajiaLabel.text = Language.Get("SoldOut");
                    m_QuanBUXiajiaLabel.text = Language.Get("QuanBuSoldOut");
                    m_isLinQu = false;
                    isOpentips = true;
                    AlterButtonState(index);
                    Conceal();
                    m_bigPanel[2].SetActive(true);
                    Huojia(0);
                    m_button[(int)Button.But_Guize1].gameObject.SetActive(true);
                }
                break;
            case (int)Button.But_Linqu:
                {
                    // Claim tab: the same panel with claim labels. m_isLinQu flips the filter so
                    // rows with a non-zero state show.
                    m_XiajiaLabel.text = Language.Get("TextGet");
                    m_QuanBUXiajiaLabel.text = Language.Get("QuanBuTextGet");
                    m_isLinQu = true;
                    isOpentips = true;
                    AlterButtonState(index);
                    Conceal();
                    m_bigPanel[2].SetActive(true);
                    Huojia(0);
                    m_button[(int)Button.But_Guize1].gameObject.SetActive(false);
                }
                break;
            //关闭
            case (int)Button.But_Colos:
                {
                    isOpentips = true;
                    IcCommonUIManager.Instance.DeleteWindow("ConsignmentineUI", true);
                }
                break;
            //规则
            case (int)Button.But_Guize:
                {
                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 3));
                }
                break;
            //充值
            case (int)Button.But_Chongzhi:
                {
                    // Named-listing path. It matches the But_Shangjia case except that m_isAlone
                    // is true. A visible m_null means no backpack item is selected.
                    m_isAlone = true;
                    if(m_null.activeSelf)
                    {
                        IcMessageQueue.PushMessage(Language.Get("InventoryLeft"));
                        return;
                    }
                    // Listing stops here when TryUseTongBan(20000) returns false.
                    if(!CGameWorld.MainRole().TryUseTongBan(20000))
                        return;
                    // Attribute 1 of the item gates listing. Rides with a value from 1 to 14 are
                    // refused, and so is any item from 1 to 9. For example, a ride with 12 is
                    // refused while a non-ride with 12 passes.
                    int type = m_cobj.m_oData.GetAttr(1);
                    if (m_cobj.m_pItem.m_eType == EIsType.EIS_Ride && type > 0 && type < 15)
                    {
                        IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_1"));
                        return;
                    }
                    if (type > 0 && type < 10)
                    {
                        IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_1"));
                        return;
                    }
                    // Opens the price popup. Guizhe sends the packet later.
                    m_popupUI.gameObject.SetActive(true);
                    m_popupUI.Valuation(m_cobj, m_count);
                }
                break;
            //上架
            case (int)Button.But_Shangjia:
                {
                    // Plain listing. With m_isAlone false, Guizhe sends an empty name.
                    m_isAlone = false;
                    if (m_null.activeSelf)
                    {
                        IcMessageQueue.PushMessage(Language.Get("InventoryLeft"));
                        return;
                    }
                    if (!CGameWorld.MainRole().TryUseTongBan(20000))
                        return;
                    int type = m_cobj.m_oData.GetAttr(1);
                    if (m_cobj.m_pItem.m_eType == EIsType.EIS_Ride && type > 0 && type < 15)
                    {
                        IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_1"));
                        return;
                    }
                    if (type > 0 && type < 10)
                    {
                        IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_1"));
                        return;
                    }
                    m_popupUI.gameObject.SetActive(true);
                    m_popupUI.Valuation(m_cobj, m_count);
                }
                break;
            case (int)Button.But_Guize1:
                {
                    // The claim tab and the shelf tab open different rule pages.
                    if (m_isLinQu)
                    {

                        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 42));
                    }
                    else
                    {
                        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 4));
                    }
                }
                break;
            case (int)Button.But_AllXiaJia:
                {
                    // Bulk withdraw or claim. It requires as many free bag slots as there are
                    // shelf entries, counting every entry, not just those matching the tab.
                    if (m_cishuojia.Count <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_2"));
                        return;
                    }
                    if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < m_cishuojia.Count)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                        return;
                    }

                    int linquCount = 0, xiajiaCount = 0;

                    // Walks the entries with the same filter Getprops uses and sends one XiaJia
                    // per match. m_icOnitems[i] lines up with m_cishuojia[i] because Getprops
                    // builds rows in entry order. A row state of 10 selects the other action code.
                    for (int i = 0; i < m_cishuojia.Count; i++)
                    {
                        if (m_isLinQu)
                        {
                            if (m_cishuojia[i].m_iStates != 0)
                            {
                                m_myhuojiaid = m_cishuojia[i].m_cisObject.m_oData.m_iDataId;

                                if (m_icOnitems[i].m_iState == 10)
                                    isXiajia = false;
                                else
                                    isXiajia = true;

                                XiaJia(); ++linquCount;
                            }
                        }
                        else
                        {
                            if (m_cishuojia[i].m_iStates == 0)
                            {
                                m_myhuojiaid = m_cishuojia[i].m_cisObject.m_oData.m_iDataId;

                                if (m_icOnitems[i].m_iState == 10)
                                    isXiajia = false;
                                else
                                    isXiajia = true;

                                XiaJia(); ++xiajiaCount;
                            }
                        }
                    }

                    // Reached only when no entry matched the tab filter.
                    if (linquCount == 0 && xiajiaCount == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_2"));
                        return;
                    }
                }
                break;
            //下架
            case (int)Button.But_XiaJia:
                {
                    // State 10 selects action code 6 in XiaJia, and any other state selects 3.
                    // With nothing selected, XiaJia refuses through the zero id.
                    if (m_myhuojia != null && m_myhuojia.m_iStates == 10)
                        isXiajia = false;
                    else
                        isXiajia = true;

                    XiaJia();

                }
                break;
            //搜索
            case (int)Button.But_ShouSuo:
                {
                    // Throttle: a search is accepted only if none has happened yet or more than 5
                    // seconds have passed. For example, a press at 12.0 s after one at 9.0 s is
                    // refused.
                    if (time1 == 0 || Time.time - time1 > 5f)
                    {
                        time1 = Time.time;
                        ShoSuo(0);
                    }
                    else
                        IcMessageQueue.PushMessage(Language.Get("Jogging"));
                }
                break;
            //规则2
            case (int)Button.But_GuiZe2:
                {
                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 2));
                }
                break;
            //购买
            case (int)Button.But_GouMai:
                {
                    // Runs the checks and opens the confirm dialog. Purchase sends only after the
                    // confirm button is pressed.
                    Quedinggoumai();
                }
                break;

            //确定购买
            case (int)Button.But_GouMaiQueDing:
                {
                    Purchase();
                }
                break;
                //取消购买
            case (int)Button.But_GouMaiClose:
                {
                    m_quedingGoumaiobj.SetActive(false);
                }
                break;
            case (int)Button.But_Guizhe:
                {
                }
                break;
            case (int)Button.But_SouShou2:
                {
                    if (time1 == 0 || Time.time - time1 > 5f)
                    {
                        time1 = Time.time;
                        ShoSuo(0);
                    }
                    else
                        IcMessageQueue.PushMessage(Language.Get("Jogging"));
                }
                break;
            case (int)Button.But_SuoYou:
                {
                    // Switches the filter to unnamed entries and restarts the search.
                    m_isJiSouList = false;
                    ShoSuo(0);
                }
                break;
            case (int)Button.But_YouJi:
                {
                    // Mail tab: panel 4 with named entries, clearing any pick first.
                    m_SousuoData = null;
                    isOpentips = true;
                    AlterButtonState(index);
                    Conceal();
                    m_bigPanel[4].SetActive(true);
                    m_isJiSouList = true;

                    ShoSuo(0);
                }
                break;
            case (int)Button.But_GouMai2:
                {
                    Quedinggoumai();
                }
                break;
            case (int)Button.But_GuiZe3:
                {
                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 43));
                }
                break;
        }
    }

    /// <summary>
    /// Highlights the tab at index among the first four buttons and sets But_YouJi on its own,
    /// since its index lies outside that range. Passing But_YouJi deselects all four tabs.
    /// </summary>
    void AlterButtonState(int index)
    {
        bool selected = false;
        for (int i = 0; i < 4; ++i)
        {
            selected = false;
            if (i == index)
                selected = true;
            IcCommonUIManager.Instance.AlterButtonState(m_button[i].GetComponent<UISprite>(), selected, null);
        }

        if (index == (int)Button.But_YouJi)
        {
            IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_YouJi].GetComponent<UISprite>(), true, null);
        }
        else
        {
            IcCommonUIManager.Instance.AlterButtonState(m_button[(int)Button.But_YouJi].GetComponent<UISprite>(), false, null);
        }         
    }

    /// <summary>
    /// Hides every assigned big panel. Callers then show the one they need.
    /// </summary>
    void Conceal()
    {
        for (int i = 0; i < m_bigPanel.Length; i++)
        {
            if (m_bigPanel[i] != null)
                m_bigPanel[i].SetActive(false);
        }
    }

    /// <summary>
    /// Checks in this order: the listing is not the player's own, a pick exists, one bag slot is
    /// free, and price plus tax fits within the VIP money. For example, a 2000 listing from the
    /// mail list needs 2000 + 200 = 2200. It then fills the confirm dialog.
    /// </summary>
    void Quedinggoumai()
    {
        if (m_bMy)
        {
            IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_3"));
            return;        
        }
        if (m_SousuoData == null)
        {
            IcMessageQueue.PushMessage(Language.Get("InventoryLeft"));
            return;
        }
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
		}
		// Tax is added only for this affordability check and the display. Purchase sends the bare
		// price.
		int price = m_Sousuoprice + Counttax(m_Sousuoprice, isMailItem);
		int vipMoney = CGameWorld.MainRole().GetVipMoney();
		if(price > vipMoney)
		{
			IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
			return;
		}

        m_quedingGoumaiobj.SetActive(true);

        if (m_suosouslot == null)
        {
            GameObject obj = AddIcon(m_sousuoslotPa);
            m_suosouslot = obj.GetComponent<IcSlot>();
        }
        m_suosouslot.ServedObj = m_SousuoData;
        m_sousuoName.text = m_SousuoData.QualityName;
        m_sousuoJiage.text = m_Sousuoprice.ToString();
        m_sousuoshui.text = (Counttax(m_Sousuoprice, isMailItem)).ToString();

        // A present seller name selects the text formatted with that name.
        if(m_RoleName != string.Empty)
        {
            m_sousuoQueDing.text = String.Format(Language.Get("ConsigmentLine_4"), m_RoleName);
        }
        else
        {
            m_sousuoQueDing.text = Language.Get("ConsigmentLine_5");
        }                 
    }

    /// <summary>
    /// Creates the backpack container once under the sell panel at x = -253 if none exists. When a
    /// role is known, it then shows the container and calls UpdateBackPack(0, -1). Each step is
    /// skipped silently when its references are missing.
    /// </summary>
    public void RefreshTheBackpack()
    {
        if (m_backContainerUI == null && m_bigPanel[1] != null && m_backConObj != null)
        {
            GameObject obj = CUtil.AddChild(m_bigPanel[1], m_backConObj, false);
            if (obj != null)
            {
                obj.transform.localPosition = new Vector3(-253, 0, 0);
                m_backContainerUI = obj.GetComponent<IcBackContainerUI>();
            }
        }

        if (m_backContainerUI != null && m_pRole != null)
        {
            m_backContainerUI.gameObject.SetActive(true);
            m_backContainerUI.UpdateBackPack(0, -1);
            m_backContainerUI.SetBContainerBg(true);
        }
    }

    //我的货架
    public void Getprops()
    {
        // Renders m_cishuojia into pooled rows. On page 0 (m_hjPages) it resets the scroll and the
        // row counter and hides every row. Later pages continue from m_Hjlength, so only entries
        // added since the last call are laid out. Rows are created on demand, with the click index
        // equal to the entry index.
        int length = 0;
        m_myhuojiaid = 0;
        m_MyHuowuXuanzhong.localPosition = new Vector3(-1000, 0);
        if (m_hjPages == 0)
        {
            m_huojiaPosition.target = Vector3.zero;
            m_huojiaPosition.enabled = true;
            m_Hjlength = 0;
            if (m_icOnitems != null)
            {
                for (int i = 0; i < m_icOnitems.Count; i++)
                {
                    m_icOnitems[i].gameObject.SetActive(false);
                }
            }
        }
        for (int i = m_Hjlength; i < m_cishuojia.Count; i++)
        {
            if (m_Hjlength >= m_icOnitems.Count)
            {
                GameObject obj = GameObject.Instantiate(m_icOnitemsMatrix);
                obj.transform.parent = m_icOnitemsparen;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(-1000, 0, 0);
                m_icOnitems.Add(obj.GetComponent<IcOnItems>());
                UIEventListener.Get(obj, m_Hjlength).onClickIndex += SelectMyHuowu;
            }
            m_icOnitems[m_Hjlength].gameObject.SetActive(true);
            m_icOnitems[m_Hjlength].CreateSlot(m_cishuojia[i].m_cisObject, m_cishuojia[i].m_iStates, m_cishuojia[i].m_iPrices, m_cishuojia[i].m_iTimeCounts, m_cishuojia[i].m_bMy, m_cishuojia[i].m_Name);
            // Tab filter: the claim tab shows non-zero states and the shelf tab shows state 0.
            // Hidden rows keep their slot so indices stay aligned.
            if (m_isLinQu)
            {
                if(m_cishuojia[i].m_iStates == 0)
                {
                    m_icOnitems[m_Hjlength].gameObject.SetActive(false);
                }
                else
                {
                    length ++;
                }
            }
            else
            {
                if (m_cishuojia[i].m_iStates != 0)
                {
                    m_icOnitems[m_Hjlength].gameObject.SetActive(false);
                }
                else
                {
                    length ++;
                }
            }

            // length counts visible rows within this call, so alternating visible rows get the
            // background. It restarts at 0 on every call.
            if (length % 2 == 0)
            {
                m_icOnitems[m_Hjlength].m_diTu.SetActive(false);
            }
            else
            {
                m_icOnitems[m_Hjlength].m_diTu.SetActive(true);
            }

            m_Hjlength++;
            // After 100 rows, isHjfasong becomes false.
            if (m_Hjlength >= 100)
                isHjfasong = false;
        }

        // Re-enabling the grid lays out the newly shown rows.
        m_icOnitemsparen.GetComponent<UIGrid>().enabled = true;
    }

    /// <summary>
    /// Row counters recording how many entries each list has laid out, so the next page starts from
    /// there.
    /// </summary>
    int m_Hjlength;
    int m_youJilength;
    int m_length;

    //邮件列表
    public void GetYouJiprops()
    {
        // Renders m_cargodata into the mail-list rows. The reset is keyed on m_Pages, the search
        // page counter that ShoSuo sets. The background is turned off only at creation, and only
        // for even rows.
        m_youJiXuanzhong.localPosition = new Vector3(-1000, 0);
        if (m_Pages == 0)
        {
            m_YouJiPosition.target = Vector3.zero;
            m_YouJiPosition.enabled = true;
            m_youJilength = 0;
            if (m_youJiOnitems != null)
            {
                for (int i = 0; i < m_youJiOnitems.Count; i++)
                {
                    m_youJiOnitems[i].gameObject.SetActive(false);
                }
            }
        }

        for (int i = m_youJilength; i < m_cargodata.Count; i++)
        {
            if (m_youJilength >= m_youJiOnitems.Count)
            {
                GameObject icon = GameObject.Instantiate(m_youJiicOnitemsMatrix);
                icon.transform.parent = m_youJiicOnitemsparen;
                icon.transform.localScale = Vector3.one;
                icon.transform.localPosition = new Vector3(-1000, 0, 0);
                m_youJiOnitems.Add(icon.GetComponent<IcOnItems>());
                UIEventListener.Get(icon, m_youJilength).onClickIndex += YouJiSousuo;
                if (m_youJilength % 2 == 0)
                {
                    m_youJiOnitems[m_youJilength].m_diTu.SetActive(false);
                }
            }
            m_youJiOnitems[m_youJilength].gameObject.SetActive(true);
            m_youJiOnitems[m_youJilength].CreateSlot(m_cargodata[i].m_cisObject, m_cargodata[i].m_iStates, m_cargodata[i].m_iPrices, m_cargodata[i].m_iTimeCounts, m_cargodata[i].m_bMy, m_cargodata[i].m_Name);

            // Named-list mode hides entries with an empty name. The other mode hides named
            // entries.
            if (m_isJiSouList)
            {
                if (m_cargodata[i].m_Name == string.Empty)
                {
                    m_youJiOnitems[m_youJilength].gameObject.SetActive(false);
                }
            }
            else
            {
                if (m_cargodata[i].m_Name != string.Empty)
                {
                    m_youJiOnitems[m_youJilength].gameObject.SetActive(false);
                }
            }     

            m_youJilength++;
            // After 200 rows, isfasong becomes false.
            if (m_youJilength >= 200)
                isfasong = false;
        }
        m_youJiicOnitemsparen.GetComponent<UIGrid>().enabled = true;
    }

    //搜索列表
    public void GetSousuoList()
    {
        // Follows the same pattern as GetYouJiprops on the search panel's rows. On every call,
        // whatever the page, it also drops the current pick and moves the highlight off-screen.
        m_SousuoData = null;
        m_SousuoXuanzhong.localPosition = new Vector3(-1000, 0);
        if (m_Pages == 0)
        {
            m_springPosition.target = Vector3.zero;
            m_springPosition.enabled = true;
            m_length = 0;
            if (m_sousuoicOnitems != null)
            {
                for (int i = 0; i < m_sousuoicOnitems.Count; i++)
                {
                    m_sousuoicOnitems[i].gameObject.SetActive(false);
                }
            }
        }

        for (int i = m_length; i < m_cargodata.Count; i++)
        {
            if (m_length >= m_sousuoicOnitems.Count)
            {
                GameObject icon = GameObject.Instantiate(m_sousuoicOnitemsMatrix);
                icon.transform.parent = m_sousuoicOnitemsparen;
                icon.transform.localScale = Vector3.one;
                icon.transform.localPosition = new Vector3(-1000, 0, 0);
                m_sousuoicOnitems.Add(icon.GetComponent<IcOnItems>());
                UIEventListener.Get(icon, m_length).onClickIndex += SelectSousuo;
                if (m_length % 2 == 0)
                {
                    m_sousuoicOnitems[m_length].m_diTu.SetActive(false);
                }
            }
            m_sousuoicOnitems[m_length].gameObject.SetActive(true);
            m_sousuoicOnitems[m_length].CreateSlot(m_cargodata[i].m_cisObject, m_cargodata[i].m_iStates, m_cargodata[i].m_iPrices, m_cargodata[i].m_iTimeCounts, m_cargodata[i].m_bMy, m_cargodata[i].m_Name);

            if (m_isJiSouList)
            {
                if(m_cargodata[i].m_Name == string.Empty)
                {
                    m_sousuoicOnitems[m_length].gameObject.SetActive(false);
                }
            }
            else
            {
                if (m_cargodata[i].m_Name != string.Empty)
                {
                    m_sousuoicOnitems[m_length].gameObject.SetActive(false);
                }
            }



            m_length++;
            if (m_length >= 200)
                isfasong = false;
        }

        m_sousuoicOnitemsparen.GetComponent<UIGrid>().enabled = true;
        
    }

    /// <summary>
    /// Stops the coroutines running on this component.
    /// </summary>
    public void StopAll()
    {
        StopAllCoroutines();
    }

	/// <summary>
	/// One category row from the CSV: parent node, own node, display name and depth.
	/// </summary>
	public class SortData
	{
		public int m_sireNode;
		public int m_node;
		public string m_nodeName;
		public int n_nodeDepth;
	}

    /// <summary>
    /// Rebuilds m_SortData from the consignment item-type CSV. After the keyword yinku it reads a
    /// count from the next line, then one row per entry: parent, node, name and depth. Any failed
    /// read returns false and leaves the list holding the rows read so far.
    /// </summary>
    public static bool ClassifyData()
    {
        m_SortData = new List<SortData>();
        string fullFn = "otherdata/attrres/consignmentitemtype";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(fullFn, false);
        if(pCSVFile == null)
            return false;
        //跳到关键字yinku所在的行
        if(!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;

        // 读取类别数量
        int n_zhongshu = 0;
        if(!pCSVFile.TextGetInt(out n_zhongshu, IcCSVFile.NEXTLINE))
            return false;
        
        int i = 0;
        for (i = 0; i < n_zhongshu; ++i)
        {
            //创建单种寄售物品类型对象
            SortData bean = new SortData();

            //得到寄售物品类型父节点
            if (!pCSVFile.TextGetInt(out bean.m_sireNode, IcCSVFile.NEXTWORD))
                return false;
            //得到寄售物品类型节点
            if (!pCSVFile.TextGetInt(out bean.m_node, IcCSVFile.NEXTWORD))
                return false;
            //得到寄售物品类型名称
            if (!pCSVFile.TextGetString(out bean.m_nodeName, IcCSVFile.NEXTWORD))
                return false;
            if (!pCSVFile.TextGetInt(out bean.n_nodeDepth, IcCSVFile.NEXTWORD))
                return false;
            //添加到物品类型表
            m_SortData.Add(bean);
            //进入下一行
            pCSVFile.NextLine();
        }
        if(i != n_zhongshu)
            return false;

        return true;
    }

    /// <summary>
    /// Linear scan for the direct children of sireNode, in file order; passing -1 gives the top
    /// level. Requires ClassifyData to have run, since m_SortData is null until then.
    /// </summary>
    public List<SortData> GetSortDataList(int sireNode)
    {
        List<SortData> list = new List<SortData>();

        for (int i = 0; i < m_SortData.Count; ++i)
        {
            if (m_SortData[i].m_sireNode == sireNode)
            {
                list.Add(m_SortData[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Display names with the placeholder first, so each position matches the itemData list filled
    /// alongside it.
    /// </summary>
    public List<string> TransformString(List<SortData> data)
    {
        List<string> DataName = new List<string>();
        DataName.Add(Language.Get("PleaseSelect"));

        for (int i = 0; i < data.Count; ++i)
        {
            DataName.Add(data[i].m_nodeName);
        }
        return DataName;
    }

    //刷新棚位物品信息
    public void UpdateItemInfo(CIsObject cObj)
    {
        // Shows item details. It does nothing when the parent or prefab is missing, and hides the
        // view when cObj is null. The view is instanced once, after the parent's children are
        // cleared.
        if (m_itemInfoParent == null || m_itemInfo == null)
        {
            return;
        }

        if (cObj == null)
        {
            if (m_pItemInfo != null)
                m_pItemInfo.gameObject.SetActive(false);
            return;
        }

        if (m_pItemInfo == null)
        {
            CUtil.DeleteAllChildren(m_itemInfoParent);
            GameObject obj = CUtil.AddChild(m_itemInfoParent, m_itemInfo, false);
            if (obj != null)
            {
                m_pItemInfo = obj.GetComponent<IcItemInfoUI>();
            }
        }

        if (m_pItemInfo != null)
        {
            m_pItemInfo.gameObject.SetActive(true);
            m_pItemInfo.UpdateItemInfo(cObj, false, EItemState.EIS_NoRole, true);
            m_pItemInfo.AfterEffects(false);
        }
    }

    /// <summary>
    /// Tax is 10 percent for mail items and 5 percent otherwise, truncated and clamped to 1..500.
    /// For example, 10 non-mail gives 0.5, raised to 1. 3000 non-mail gives 150. 8000 mail gives
    /// 800, capped at 500.
    /// </summary>
    int Counttax(int money, bool isMail)
    {
        float tax = isMail ? money * 0.1f : money * 0.05f;
        if (tax < 1f)
            return 1;
        else if (tax > 500f)
            return 500;
        else
            return (int)tax;
    }

    /// <summary>
    /// Confirms a listing from the price popup. It reads the total from m_zongjia, so Change must
    /// have produced a number. Checks in order: TryUseTongBan(20000); a positive price; a minimum
    /// of 3000 for rides with attribute 1 of at least 15 or any item with at least 10; a minimum of
    /// 10 otherwise; and a name for named listings.
    /// </summary>
    public void Guizhe()
    {
        int price = int.Parse(m_zongjia.text);
        if (!CGameWorld.MainRole().TryUseTongBan(20000))
            return;
        if (price <= 0)
        {
            IcMessageQueue.PushMessage(Language.Get("SetYourPrice"));
            return;
        }
        int temptype = m_cobj.m_oData.GetAttr(1);
        if (m_cobj.m_pItem.m_eType == EIsType.EIS_Ride && temptype >= 15 && price < 3000)
        {
            IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_6"));
            return;
        }
        if (temptype >= 10 && price < 3000)
        {
            IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_6"));
            return;
        }
        if (price < 10)
        {
            IcMessageQueue.PushMessage(Language.Get("MinimumPrice100"));
            return;
        }
        if (m_isAlone)
        {
            if(m_popupUI.m_Input.value == string.Empty)
            {
                IcMessageQueue.PushMessage(Language.Get("ConsigmentLine_7"));
                return;
            }
            IcCommonUIManager.Instance.m_NameOfConsignment = m_popupUI.m_Input.value;
        }
        m_popupUI.gameObject.SetActive(false);
        m_popupUI.m_slider.value = 0;
        m_null.SetActive(true);
        m_datajiemian.SetActive(false);
        // Packet layout: command, add code, object id, total price, quantity as a short, then the
        // name or an empty string. The wait state starts only if Send succeeds.
        CNet p = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = p.BeginWrite();
        if (pPacket != null)
        {
            pPacket.WriteShort(CmdDefine.c2r_Configment);
            pPacket.WriteByte(CmdDefine.CONFIGMENT_ADD);
            pPacket.WriteInt((int)m_cobj.m_oId);
            pPacket.WriteInt(price);
            pPacket.WriteShort((short)m_inumber);
            if (m_isAlone)
            {
                pPacket.WriteString(m_popupUI.m_Input.value);
            }
            else
            {
                pPacket.WriteString(string.Empty);
            }
            if (p.Send(pPacket))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeJiShou);
            }
        }
    }

    /// <summary>
    /// Search page index. It is sent in the search packet, and the list renderers check it for 0.
    /// </summary>
    public int m_Pages; //本次搜索请求分段
    /// <summary>
    /// Shelf page index, sent by Huojia and checked by Getprops.
    /// </summary>
    public int m_hjPages; //我的货架请求分段
    public int m_youJiPages; // 邮件列表 分段

    /// <summary>
    /// Requests the player's shelf. The default -1 asks for the next page. Any other value restarts
    /// at page 0 with a new empty m_cishuojia and isHjfasong set to true. Packet layout: command,
    /// my-info code, int 0, page.
    /// </summary>
    public  void Huojia(int Pages = -1)
    {
        if (Pages == -1)
            m_hjPages++;
        else
        {
            m_hjPages = 0;
            isHjfasong = true;
            m_cishuojia = new List<CargoData>();
        }
        CNet p = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = p.BeginWrite();
        if (pPacket != null)
        {
            pPacket.WriteShort(CmdDefine.c2r_Configment);
            pPacket.WriteByte(CmdDefine.CONFIGMENT_GET_MY_INFO);
            pPacket.WriteInt(0);
            pPacket.WriteInt(m_hjPages);
            if (p.Send(pPacket))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeJiShou);
            }
        }
    }

    //寄售下架
    void XiaJia()
    {
        // Sends a withdraw or claim for m_myhuojiaid, refusing id 0 and a full bag. The action
        // byte is 3 when isXiajia is true and 6 otherwise, so callers set isXiajia first.
        if (m_myhuojiaid == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("InventoryLeft"));
            return;
        }
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }

        CNet p = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = p.BeginWrite();

        if (pPacket != null)
        {
            pPacket.WriteShort(CmdDefine.c2r_Configment);

            if (isXiajia)
            {
                pPacket.WriteByte(3);
            }
            else
            {
                pPacket.WriteByte(6);
            }

            pPacket.WriteInt(m_myhuojiaid);
            if (p.Send(pPacket))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeJiShou);
            }
        }
    }

    /// <summary>
    /// Requests the next search page with the current filter.
    /// </summary>
    public void ZaiciShousuo()
    {
        ShoSuo(-1);
    }

    //查找寄售物品
    public void ShoSuo(int Pages = -1)
    {
        // Pages -1 means the next page. Any other value restarts at page 0: it stops coroutines,
        // resets isfasong and replaces m_cargodata. The search code depends on the stage: 0 gives
        // the level-1 node times 10000, 1 gives the level-2 node times 100, 2 gives the level-3
        // node. For example, level-1 node 3 alone gives stage 0 and search 30000.
        if (Pages == -1)
            m_Pages++;
        else
        {
            m_Pages = 0;
            StopAllCoroutines();
            isfasong = true;
            m_cargodata = new List<CargoData>();
        }

        byte stage = (byte)dangqianDepth();
        int search = 0;

        if (stage == 0)
        {
            search = m_PopupNodeList[1] * 10000;
        }
        else if (stage == 1)
        {
            search = m_PopupNodeList[2] * 100;
        }
        else if (stage == 2)
        {
            search = m_PopupNodeList[3];
        }
        //关键字
        string keyWord = m_SousuoLabel.text;
        // The keyword is mapped to an id, and "0" aborts with a not-found message before anything
        // is sent. By then the page counter and m_cargodata have already been reset.
        string keyWordId = CGameWorld.GetItemManager().MatchingKeywords(keyWord);
        if(keyWordId == "0")
        {
            IcMessageQueue.PushMessage(Language.Get("CannotFind"));
            return;
        }

        CNet p = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = p.BeginWrite();
        if (pPacket != null)
        {
            pPacket.WriteShort(CmdDefine.c2r_Configment);
            pPacket.WriteByte(CmdDefine.CONFIGMENT_SEARCH);
            // Packet layout: command, search code, 1 for the named list or 0, stage byte, search
            // code, keyword id, byte 8, page.
            if(m_isJiSouList)
                pPacket.WriteInt(1);
            else
                pPacket.WriteInt(0);
            pPacket.WriteByte(stage);
            pPacket.WriteInt(search);
            pPacket.WriteString(keyWordId);
            pPacket.WriteByte(8);
            pPacket.WriteInt(m_Pages);
            if (p.Send(pPacket))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeJiShou);
            }
        }
    }
        
    //购买
    void Purchase()
    {
        // Hides the dialog and sends a buy for the current pick with the untaxed price and the
        // mail flag byte. It relies on Quedinggoumai having set m_SousuoData.
        m_quedingGoumaiobj.SetActive(false);
        sbyte ismail = isMailItem ? (sbyte)1 : (sbyte)0;

        CNet p = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = p.BeginWrite();
        if (pPacket != null)
        {
            pPacket.WriteShort(CmdDefine.c2r_Configment);
            pPacket.WriteByte(CmdDefine.CONFIGMENT_BUY);
            pPacket.WriteInt(m_SousuoData.m_oData.m_iDataId);
            pPacket.WriteInt(m_Sousuoprice);
            pPacket.WriteByte(ismail);
            if (p.Send(pPacket))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeJiShou);
            }
        }
    }

    /// <summary>
    /// One listing as received: state, price, time count, item object, owner flag and seller name,
    /// which defaults to an empty string.
    /// </summary>
    public class CargoData
    {
        public int m_iStates;
        public int m_iPrices;
        public int m_iTimeCounts;
        public CIsObject m_cisObject;
        public bool m_bMy;
        public string m_Name = string.Empty;

        /// <summary>
        /// Reads fields in fixed order: sbyte owner flag (1 means own), sbyte state, price, time
        /// count, item data id, name, then the item's own data via ReadHuojiaData. Changing this
        /// order would misread every later field.
        /// </summary>
        public void Analysis(CG_CmdPacket pPacket)
        {
            //是否是自己的物品
            m_bMy = pPacket.ReadSByte() == 1 ? true :false;

            m_iStates = pPacket.ReadSByte();
            m_iPrices = pPacket.ReadInt();
            m_iTimeCounts = pPacket.ReadInt();
            m_cisObject = new CIsObject();
            m_cisObject.m_oData.m_iDataId = pPacket.ReadInt();

            m_Name = pPacket.ReadString();

            m_cisObject.ReadHuojiaData(pPacket);
        }

    }

    /// <summary>
    /// Drops the references held by this window. The static instance and m_SortData are left
    /// unchanged.
    /// </summary>
    void OnDestroy()
    {
        m_icOnitems = null;
        m_sousuoicOnitems = null;
        m_backContainerUI = null;
        m_cobj = null;
        m_SousuoData = null;
        m_pRole = null;
        m_suosouslot = null;
        m_cargodata = null;
        m_cishuojia = null;
        m_languageList = null;
    }
}
