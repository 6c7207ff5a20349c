/*
 * Drives one entry in a shop list. Awake localizes two labels and registers two buttons with their
 * indexes. valuation fills the entry from a stVipShopData: currency sprite, icon slot, name,
 * description, prices, remaining purchases and attribute text. OnButton then acts on the stored
 * data. Index 0 checks the player's balance for the entry's currency and passes the purchase to
 * whichever shop window exists. Any other index previews the item in the mall window, and First
 * triggers that preview without a click. Refresh rewrites only the remaining-purchases text.
 */
using UnityEngine;

public class Iccommodity : MonoBehaviour {
    public UILabel m_name;
    public Transform m_iconpa;
    public UILabel m_miaoshu;
    public UILabel m_jiage;
    public UISprite m_currency;
    public stVipShopData m_blurb;
    public UILabel m_shuxing;
    public UILabel m_yuanjia;
    public UILabel m_xiangou;

    [SerializeField] UILabel[] m_languageList = new UILabel[2];
    public GameObject[] m_Button = new GameObject[2];

    IcSlot m_slot;
    CIsItem m_pItem;
    void Awake()
    {
        // m_languageList is indexed with the same i, so it needs at least as many entries as
        // m_Button.
        for (int i = 0; i < m_Button.Length; i++)
        {
            if (m_languageList[i])
            {
                m_languageList[i].text = Language.Get("Iccommodity_"+i);
            }
            if (m_Button[i])
            {
                // The index registered here reaches OnButton as its index argument: 0 buys and any
                // other value previews.
                UIEventListener.Get(m_Button[i], i).onClickIndex += OnButton;
            }
        }
    }

    public void First()
    {
       
        if (m_Button[1] != null)
        {
          
            // Runs the preview path as if the second button had been clicked.
            OnButton(m_Button[1], 1);
        }
    }
    public void Hide()
    {
    }


    public void valuation(stVipShopData data)
    {
        // Ids of 0 or below are ignored, and the entry keeps showing its previous data.
        if (data.m_iItemId <= 0)
        {
            return;
        }
        m_blurb = data;

        // Only these two currency types change the sprite. Other types keep the sprite that was
        // already set.
        if (m_currency !=null)
        {
            if (data.m_iMoneyType == EShopMoneyType.EShopMoneyType_Vip)
            {
                m_currency.spriteName = "icon_077";
            }
            else if (data.m_iMoneyType == EShopMoneyType.EShopMoneyType_Coupon)
            {
                m_currency.spriteName = "fmb";
            }
        }
        m_pItem = CGameWorld.GetItemManager().Search(data.m_iItemId);
        CIsObject mcIObj = new CIsObject();

        // The slot is created on the first call and reused by later calls.
        if (m_slot== null)
        {
            GameObject go = AddIcon(m_iconpa);
            m_slot = go.GetComponent<IcSlot>();
        }
        // Ids 1 to 19 are cast to EAwardType and drawn as an award slot. This branch returns
        // early, so the original price, purchase limit and attribute labels keep their earlier
        // text.
        if (data.m_iItemId > 0 && data.m_iItemId < 20)
        {
            
            m_slot.ServedObj = null;
            m_slot.SetAwardSlot((EAwardType)data.m_iItemId, data.m_iNum, false);
            m_name.text =  data.m_ItemName;
            // A literal backslash-n in the configured text becomes a real line break. Empty text
            // falls back to the item's description, or to empty if no item was found.
            if (data.m_strInfo != string.Empty)
            {
                m_miaoshu.text = data.m_strInfo.Replace("\\n", "\n");
            }
            else
            {
                m_miaoshu.text = m_pItem != null ? m_pItem.Description : string.Empty;
            }

            m_jiage.text = data.m_iNeedMoney.ToString();
            return;
        }

        // Ids of 20 or more with no item record stop here, after the currency sprite and slot
        // setup.
        if (m_pItem == null)
        {
            return;
        }
       
        // The slot takes the new object only if it was created; otherwise it keeps its previous
        // object.
        if (mcIObj.BCreateCIsObject(m_pItem, 1))
        {
            m_slot.ServedObj = mcIObj;
        }
        m_slot.Num = data.m_iNum;

        m_name.text = mcIObj.QualityName;
        if (data.m_strInfo != string.Empty)
        {
            m_miaoshu.text = data.m_strInfo.Replace("\\n", "\n");
        }
        else
        {
            m_miaoshu.text = mcIObj.m_pItem.Description;
        }


        m_jiage.text = data.m_iNeedMoney.ToString();

        if (m_yuanjia != null)
        {
            m_yuanjia.text = data.m_srcMoney.ToString();
        }

        if (m_xiangou!=null)
        {
            // The remaining purchases, m_timeMax minus m_BuyTheNumber, are filled into the
            // localized format: 5 allowed and 2 bought shows 3.
            m_xiangou.text = string.Format(Language.Get("Tips_CanBuyTime"), data.m_timeMax - data.m_BuyTheNumber);
        }

        if (m_shuxing != null)
        {
            string attr1 = string.Empty;
            string attr2 = string.Empty;
            // When the two attribute ids are 20 and 21, they are shown as one min~max range. The
            // bracketed hex codes are colour tags and [-] ends a colour. The numbers are coloured
            // only when GetAttrNumTow returns true.
            if (m_pItem.m_iRoleAttr1 == 20 && m_pItem.m_iRoleAttr2 == 21)
            {
                int iMin = 0, iMax = 0;
                bool ball = mcIObj.m_oData.GetAttrNumTow(out iMin, out iMax, m_pItem);
                if (ball)
                {
                    attr1 = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr1), iMin, iMax);
                }
                else
                {
                    attr1 = string.Format("[ceb089]{0}:[-]{1}~{2}", CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr1), iMin, iMax);
                }
                // Item types ordered after EIS_WeaponScript in the enum get no range text.
                if (m_pItem.m_eType > EIsType.EIS_WeaponScript)
                {
                    attr1 = string.Empty;
                }
                m_shuxing.text = attr1;
            }
            else
            {
                // Otherwise the first attribute shows iMin and the second shows iMax. Each appears
                // only if its id is positive, and the two are joined with no separator.
                int iMin = 0, iMax = 0;
                bool ball = mcIObj.m_oData.GetAttrNumTow(out iMin, out iMax, m_pItem);
                if (ball)
                {
                    if(m_pItem.m_iRoleAttr1 > 0)
                    {
                        attr1 = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]", CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr1), iMin);
                    }
                    if (m_pItem.m_iRoleAttr2 > 0)
                    {
                        attr2 = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]", CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr2), iMax);
                    }
                }
                else
                {
                    if (m_pItem.m_iRoleAttr1 > 0)
                    {
                        attr1 = string.Format("[ceb089]{0}:[-]  {1}", CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr1), iMin);
                    }
                    if (m_pItem.m_iRoleAttr2 > 0)
                    {
                        attr2 = string.Format("[ceb089]{0}:[-]  {1}", CRoleDefine.GetRoleAttrString(m_pItem.m_iRoleAttr2), iMax);
                    }
                }
                m_shuxing.text = attr1 + attr2;
            }
        }
    }

    public void Refresh(stVipShopData data)
    {
        if (m_xiangou != null)
        {
            m_xiangou.text = string.Format(Language.Get("Tips_CanBuyTime"), data.m_timeMax - data.m_BuyTheNumber);
        }
    }

    /// <summary>
    /// Instantiates the item slot prefab under the given anchor at unit scale and zero local
    /// position.
    /// </summary>
    GameObject AddIcon(Transform paren)
    {
        GameObject pIconTemp = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        GameObject pIcon = Instantiate(pIconTemp);
        pIcon.transform.parent = paren.transform;
        pIcon.transform.localScale = Vector3.one;
        pIcon.transform.localPosition = Vector3.zero;

        return pIcon;
    }


    void OnButton(GameObject obj, int index)
    {
        //购买
        if (index == 0)
        {
            // The price is checked against the balance for its currency type: VIP money, or saved
            // attributes 20 or 15. Other currency types are not checked. A shortfall shows a
            // message and stops.
            if (m_blurb.m_iMoneyType == EShopMoneyType.EShopMoneyType_Vip)
            {
                //vip不够钱
                int vipmoney = CGameWorld.MainRole().GetVipMoney();
                if (m_blurb.m_iNeedMoney > vipmoney)
                {
                    IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                    return;
                }
            }
            else if (m_blurb.m_iMoneyType == EShopMoneyType.EShopMoneyType_Coupon)
            {
                int numNow = CGameWorld.MainRole().GetSaveAttr(20);
                if (m_blurb.m_iNeedMoney > numNow)
                {
                    IcMessageQueue.PushMessage(Language.Get("FMB_LACK"));
                    return;
                }
            }
            //筹码不足
            else if (m_blurb.m_iMoneyType == EShopMoneyType.EShopMoneyType_chouma)
            {
                int numNow = CGameWorld.MainRole().GetSaveAttr(15);
                if (m_blurb.m_iNeedMoney > numNow)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
                    return;
                }
            }


            // The purchase goes to the first open window in this order: mall, jetton shop,
            // restriction. If none exists, nothing happens.
            if (IcShoppingMallUI.Instance)
            {
                IcShoppingMallUI.Instance.BuyOpenbag(m_blurb);
            }
            else if (IcJettonShopUI.Instance)
            {
                IcJettonShopUI.Instance.BuyOpenbag(m_blurb);
            }
            else if (IcRestriction.Instance)
            {
                IcRestriction.Instance.BuyOpenbag(m_blurb);
            }
        }
        //预览
        else
        {
            // Page 2 switches the mall to view 1, and every other page switches it to view 2. This
            // branch requires IcShoppingMallUI.Instance to exist.
            if (m_blurb.m_iPage == 2)
            {
                IcShoppingMallUI.Instance.Switchover(1);
            }
            else
            {
                IcShoppingMallUI.Instance.Switchover(2);
            }
            IcShoppingMallUI.Instance.Hide();
            
            
            
            //刷新框的位置
            IcShoppingMallUI.Instance.m_kuang.transform.localPosition = obj.transform.localPosition;

            // m_iPage is also tested as bit flags. Bit 2 updates the role preview and bit 4 builds
            // a ride preview, so a page of 6 runs both.
            if (m_pItem != null && (2 & m_blurb.m_iPage) != 0)
            {
                IcShoppingMallUI.Instance.UpdateRoleShow(4, m_pItem.m_iShowType, 0);
            }
            if (m_pItem != null && (4 & m_blurb.m_iPage) != 0)
            {
                IcShoppingMallUI.Instance.CreateRideShow(m_pItem.m_iShowType);
            }
            
        }
    
    }
}
