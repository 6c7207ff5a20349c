/*
 * Quick-buy window for one VIP shop entry. It reads the item id and starting count from
 * IcCommonUIManager, looks up the shop data and builds an item slot under m_parent. The plus and
 * minus buttons change the purchase count m_iBuyCishu, and after every change ShowPrice recomputes
 * the total price, the count label and the slot quantity. Buy checks the VIP money for the total
 * and sends the request with the count, while Close clears the manager's record fields and deletes
 * the window. m_pdate must be set by InitFirstInfo before any button handler uses it.
 */
using UnityEngine;

public class IcQuiclBuy : MonoBehaviour {
    private const int MAX_HECHENGICON_NUM = 2;
    [SerializeField]
    private GameObject m_Buy;   //购买按钮
    [SerializeField]
    private GameObject m_close;  //关闭按钮
    [SerializeField]
    private UILabel m_price;    //价格
    [SerializeField]
    private UILabel m_Miaosu;   //描述
    [SerializeField]
    private UILabel m_Name;     //名字
    [SerializeField]
    private UILabel m_BuyNum;   //次数
    [SerializeField]
    private GameObject m_parent;    //slot父物体
    [SerializeField]
    private UILabel m_NoEnoughLab;  //不够时显示的提示
    [SerializeField]
    private UILabel m_NumLab;     //可购买次数
    [SerializeField]
    private GameObject[] m_oPlusBtn = new GameObject[MAX_HECHENGICON_NUM];     //购买增加按钮
    [SerializeField]
    private GameObject[] m_oMinusBtn = new GameObject[MAX_HECHENGICON_NUM];     //购买减少按钮

    /// <summary>
    /// Set in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static IcQuiclBuy Instance;
    //变量    

    private stVipShopData m_pdate;  //当前数据
    private IcSlot m_slot;       //控件实例
    /// <summary>
    /// Number of purchases, kept between 1 and m_pdate.m_timeMax by the buttons.
    /// </summary>
    private int m_iBuyCishu;        //已购买次数
    //函数
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        InitButtons();
        InitFirstInfo(); //初始化显示信息
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void InitButtons()
    {
        UIEventListener.Get(m_Buy).onClick += BuyClick;
        UIEventListener.Get(m_close).onClick += CloseClick;
        // Button captions are written to each button's child named "null 1".
        m_Buy.transform.FindChild("null 1").GetComponent<UILabel>().text = Language.Get("TextBuy");
        m_close.transform.FindChild("null 1").GetComponent<UILabel>().text = Language.Get("Cancel");    
        for (int i = 0; i < MAX_HECHENGICON_NUM; i++)
        {
            // Get with an index passes i back to onClickIndex, and PlusClick and MinusClick use it
            // to pick the step size.
            UIEventListener.Get(m_oPlusBtn[i], i).onClickIndex += PlusClick;
            UIEventListener.Get(m_oMinusBtn[i], i).onClickIndex += MinusClick; 
        }
    }
    /// <summary>
    /// 增加购买次数
    /// </summary>
    void PlusClick(GameObject go, int index)
    {
        if (go == null || index < 0 || index > MAX_HECHENGICON_NUM)
            return;
        // The limit is checked before stepping, so the one-step button can reach m_timeMax exactly
        // but not pass it.
        if (m_iBuyCishu >= m_pdate.m_timeMax)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_IsMaxBuyTime"));
            return;
        }
        if (index == 0)
        {
            m_iBuyCishu++;
        }
        else
        {
            // The ten-step result is clamped at the limit. Example: with m_timeMax 25 and count
            // 20, the count becomes 30 and is clamped to 25.
            m_iBuyCishu += 10;
            if (m_iBuyCishu >= m_pdate.m_timeMax)
                m_iBuyCishu = m_pdate.m_timeMax;
        }
        
        ShowPrice();        
    }
    /// <summary>
    /// 减少购买次数
    /// </summary>
    void MinusClick(GameObject go, int index)
    {
        if (go == null || index < 0 || index > MAX_HECHENGICON_NUM)
            return;
        // The count never goes below 1. Example: count 8 minus ten gives -2, which is clamped to
        // 1.
        if (m_iBuyCishu <= 1)
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_IsMinBuyTime"));
            return;
        }
        if (index == 0)
        {
            m_iBuyCishu--;
        }
        else
        {
            m_iBuyCishu -= 10;
            if (m_iBuyCishu <= 1)
                m_iBuyCishu = 1;
        }
        ShowPrice();        
    }
    /// <summary>
    /// 显示价格
    /// </summary>
    void ShowPrice()
    {
        // Totals scale with the count. Example: m_iNeedMoney 20, m_iNum 5 and count 3 show a price
        // of 60 and a slot quantity of 15.
        m_price.text = string.Format("{0}：    {1}",Language.Get("ConsignmentineUI_10"), m_pdate.m_iNeedMoney * m_iBuyCishu);
        m_NumLab.text = m_iBuyCishu.ToString();
        m_slot.Num = m_pdate.m_iNum * m_iBuyCishu;
    }
    /// <summary>
    /// 购买
    /// </summary>
    void BuyClick(GameObject go)
    {
        if (go == null)
            return;
        // The cost is recomputed from the current count rather than read from the label.
        int iNeedGem = m_pdate.m_iNeedMoney * m_iBuyCishu;
        //判断价格是否足够
        if (false == CGameWorld.MainRole().TryUseVipMoney(iNeedGem, false))  //判断钱是否足够
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
        }
        else
        {
            //发购买
            m_pdate.SendBuyVipShopItem(m_iBuyCishu);
        }
    }
    /// <summary>
    /// 关闭
    /// </summary>
    void CloseClick(GameObject go)
    {
        if (go == null)
            return;
         // Clears the manager's record fields before deleting this window.
         IcCommonUIManager.Instance.m_czRecordCobj = null;
         IcCommonUIManager.Instance.m_czRecordRole = null;
        IcCommonUIManager.Instance.DeleteWindow("QuickBuyPlane", false);
    }
    /// <summary>
    /// 初始化显示界面
    /// </summary>
    private void InitFirstInfo()
    {       
        int iItemID = 0;
        // Runs once; the loop only wraps the null check on IcCommonUIManager.Instance.
        do 
        {
            if (IcCommonUIManager.Instance != null)
            {
                iItemID = IcCommonUIManager.Instance.m_iBuyDataid; //商品ID
                m_iBuyCishu = IcCommonUIManager.Instance.m_iBuyNum;//购买的个数
            }
        } while (false);
        stVipShopData tbVipShop = CGameWorld.GetItemManager().GetiItemIdVipShopItem(iItemID);
        // Without shop data, the window keeps its default labels and m_pdate stays null.
        if (tbVipShop == null)
            return;
        m_pdate = tbVipShop;
        // Turns literal backslash-n sequences in the text into real line breaks.
        m_Miaosu.text = tbVipShop.m_strInfo.Replace("\\n","\n");
      
        //读Slot
        GameObject slotTemplate = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");  
        if (slotTemplate != null)
        {
            GameObject slotObj = CUtil.AddChild(m_parent, slotTemplate);
            if (slotObj != null)
            {
                m_slot = slotObj.GetComponent<IcSlot>();
            }
        }
        if (m_slot != null)
        {
            // Item ids 1 to 19 are cast to award types and shown as an award slot; other ids are
            // looked up as items.
            if (tbVipShop.m_iItemId > 0 && tbVipShop.m_iItemId < 20)
            {
              m_slot.SetAwardSlot((EAwardType)tbVipShop.m_iItemId, tbVipShop.m_iNum, false);  
              m_slot.Num = tbVipShop.m_iNum;  
              m_Name.text = tbVipShop.m_ItemName;
              m_NoEnoughLab.text = Language.Get("Tips_NotEnoughtToBuy");
              ShowPrice();
              m_slot.IsEnable = false;
            }
            else
            {
                CIsItem tbItem = CGameWorld.GetItemManager().Search(tbVipShop.m_iItemId);
                if (tbItem == null)
                    return;
                CIsObject tbobj = new CIsObject();
                // The item object is created with count 1, and the slot quantity is then set to
                // the shop quantity.
                if (tbobj.BCreateCIsObject(tbItem, 1))
                {
                    m_slot.ServedObj = tbobj;
                    m_slot.Num = tbVipShop.m_iNum; 
                }
                m_Name.text = tbobj.QualityName;
                m_NoEnoughLab.text = Language.Get("Tips_NotEnoughtToBuy");
                ShowPrice();
                m_slot.IsEnable = false;
            }
            
            
        }
        
    }

    void Update()
    {
    }
}
