/*
 * Shows one shop entry and sends the purchase request for it. A SetInfo overload fills the labels,
 * adds an item slot under m_slotParent and switches between the buyable and sold-out states.
 * ComMoney picks the currency icon, caches the player's balance in m_ihaveNum and colours the
 * price by whether that balance covers it. Start wires the buy button to BuyClick, which checks
 * that cached balance and opens a confirmation box whose OK handler, CentenAgain, sends the shop
 * type and m_index. SetInfo must run before any click, since BuyClick and CentenAgain read the
 * data, index and balance it stores.
 */
using UnityEngine;



public class IcActivityYZShopItemUI : MonoBehaviour
{
    [SerializeField]
    private UISprite m_coinFlag;
    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_fengmoshi;
    [SerializeField]
    private UILabel m_leftTime;
    [SerializeField]
    private UILabel m_prePrice;
    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private BoxCollider m_boxCollider;
    [SerializeField]
    private GameObject m_soldFlag;
	[SerializeField]
	private GameObject m_BuyBtn;
	/// <summary>
	/// Balance read in ComMoney, only for the two guild shop types; for other types it keeps its
	/// previous value, starting at 0, and BuyClick compares the price against that.
	/// </summary>
	private int			m_ihaveNum;
    [SerializeField]
    private UITexture m_topBgTex;
    [SerializeField]
    private UITexture m_SoldTex;
    /// <summary>
    /// Results of MyTxtResources.GetTmpPic; OnDestroy unloads the matching texture only when the
    /// flag is false.
    /// </summary>
    bool m_bloadingBgUpdate = false;
    bool m_bloadingBg = false;

    private EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_Guild;
    private stYuanZhengShopData m_yzShopData;
    private string m_pName = string.Empty;
    /// <summary>
    /// Each setter skips a missing widget, so a prefab without that label or sprite still fills the
    /// rest.
    /// </summary>
    private string CoinFlag
    {
        set
        {
            if (m_coinFlag != null)
                m_coinFlag.spriteName = value;
        }
    }

    private string ItemName
    {
        set
        {
            if (m_itemName != null)
                m_itemName.text = value;
        }
    }

    private string FengMoShi
    {
        set
        {
            if (m_fengmoshi != null)
                m_fengmoshi.text = value;
        }
    }

    private string LeftTime
    {
        set
        {
            if (m_leftTime != null)
                m_leftTime.text = value;
        }
    }
    private string PrePrice
    {
        set
        {
            if (m_prePrice != null)
                m_prePrice.text = value;
        }
    }
    /// <summary>
    /// Row position sent as one byte in the buy packet; -1 until SetInfo runs. The cast wraps
    /// values above 127, so index 200 becomes -56.
    /// </summary>
    private sbyte m_index = -1;
    public void SetInfo(stYuanZhengShopData pData, int index, IcActivityYuanZhengShopUI heishiUI = null)
    {
        // The shop type and stored data are updated even for null data, which leaves m_yzShopData
        // null so BuyClick returns early.
        m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;
        m_yzShopData = pData;
        if (pData == null)
            return;
        m_index = (sbyte)index;
        // ComMoney reads m_yzShopData, so it has to come after the assignment above.
        ComMoney();
        int itemId = pData.m_iItemId;
        CIsItem item = CGameWorld.GetItemManager().Search(itemId);
        if (item != null)
        {
            ItemName = string.Format("{0} X{1}", item.QualityName, pData.m_iItemNum);
            m_pName = item.QualityName;
            GameObject cItemPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if ((m_slotParent != null) && (cItemPrefab != null))
            {
                GameObject cItemObj = CUtil.AddChild(m_slotParent, cItemPrefab);
                IcSlot cSlot = cItemObj.GetComponent<IcSlot>();
                if (cSlot != null)
                {
                    var pCobj = new CIsObject();
                    // The slot gets the wrapper object only when BCreateCIsObject succeeds;
                    // otherwise it stays empty.
                    if (pCobj.BCreateCIsObject(item, 1))
                    {
                        cSlot.ServedObj = pCobj;
                    }
                }
            }
        }
        // Without the collider or sold flag, the labels are filled but the sold state and
        // remaining count are left unchanged.
        if ((m_boxCollider == null) || (m_soldFlag == null))
            return;
        // Sold out once the player's purchases reach the limit: with m_iBuyNum 3, m_iMyNum 3
        // disables the row, while m_iMyNum 1 shows "2" in green.
        if (pData.m_iMyNum >= pData.m_iBuyNum)
        {
            m_boxCollider.enabled = false;
            m_soldFlag.SetActive(true);
            m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Guild/icon_066", m_SoldTex);
            LeftTime = Language.Get("TextNone");
        }
        else
        {
            m_boxCollider.enabled = true;
            m_soldFlag.SetActive(false);
            string timeStr = IcColorDB.GetColorFormatStr(Color.green, (pData.m_iBuyNum - pData.m_iMyNum).ToString());
            LeftTime = string.Format(Language.Get("FormatTimeLeft"), timeStr);
        }
    }
    private void ComMoney()
    {
        switch (m_heishiType)
        {
            case EHeiShiType.EHS_HeiShi_Guild:
            case EHeiShiType.EHS_HeiShi_MysteryGuild:
                {
                    CoinFlag = "icon_103";
					m_ihaveNum = CGameWorld.MainRole().GetSaveAttr(26);
                }
                break;
            default:
                {
                    CoinFlag = "icon_072";
                }
                break;
        }


        int price = m_yzShopData.m_iPrice;
		// Green when affordable, red otherwise: a balance of 500 against a price of 800 gives red.
		if(m_ihaveNum>=price)
		{
			m_fengmoshi.color = Color.green;
		}
		else
		{
			m_fengmoshi.color = Color.red;
		}
		
        // The "#,###" format groups thousands, so 12000 shows as "12,000", and a price of 0 shows
        // as an empty string.
        FengMoShi = price.ToString("#,###");
    }
    // Use this for initialization
    void Start()
    {
        // Registered once in Start; later SetInfo calls only change the data the handler reads.
        UIEventListener.Get(m_BuyBtn, -1).onClick += BuyClick;
        m_BuyBtn.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("ShoppingMallUI_6");
    }
	void BuyClick(GameObject go)
	{
		if (go == null)
		{
			return;
		}

        if (m_yzShopData == null)
		{
			return;
		}
        CIsItem item = CGameWorld.GetItemManager().Search(m_yzShopData.m_iItemId);
		if(item==null)
		{
			return;
		}
        int price = m_yzShopData.m_iPrice;
		// Uses the balance cached at the last ComMoney call rather than reading it again, so an
		// unaffordable price shows a message and no dialog opens.
		if(m_ihaveNum<price)
		{
			IcMessageQueue.PushMessage(Language.Get("EToClientMsg_58"));
	        return;
		}
		
		// The confirmation text ends with the item name stored by SetInfo; only OK calls
		// CentenAgain.
		IcMessageBox.ShowMessage(Language.Get("ConsignmentineUI_20")+" "+m_pName, 
		Language.Get("OK"),
		Language.Get("Cancel"),
		CentenAgain, null);
	}

    private void SetPic()
    {
        // The result flag decides in OnDestroy whether the top background texture is unloaded.
        m_bloadingBg = MyTxtResources.GetTmpPic("uipic/Guild/fram_z001", m_topBgTex);
    }
    /// <summary>
    /// Everything here runs only when m_topBgTex is set; each texture is unloaded only if its load
    /// flag is false, and both texture references are then cleared.
    /// </summary>
    void OnDestroy()
    {
        if (m_topBgTex != null)
        {
            if (m_bloadingBgUpdate == false)
            {
                Resources.UnloadAsset(m_SoldTex.mainTexture);
            }	
			
			
			if (m_bloadingBg == false)
			{
				Resources.UnloadAsset(m_topBgTex.mainTexture);
			}


            m_topBgTex.mainTexture = null;
            m_topBgTex = null;

            m_SoldTex.mainTexture = null;
            m_SoldTex = null;
        }
    }
	/// <summary>
	/// Packet layout: command short, buy sub-command byte, shop type short, row index byte. Nothing
	/// is sent if there is no map connection or BeginWrite returns null; arg is not read.
	/// </summary>
	void CentenAgain( object[] arg)
	{
		var cConnection = CGameWorld.GetApp().MapNet;
		if( null != cConnection )
		{
			CG_CmdPacket cPacket = cConnection.BeginWrite();
            if (null != cPacket)
            {
                cPacket.WriteShort(CmdDefine.c2r_even);
                cPacket.WriteByte(CmdDefine.CSL_EVEN_BUY_HEISHI);
				cPacket.WriteShort((short)m_heishiType);
				cPacket.WriteByte(m_index);
				cConnection.Send(cPacket);
			}
		}
	}
    /// <summary>
    /// Fills the row from VIP shop data. It sets the type and index but not m_yzShopData, so
    /// BuyClick still reads whatever yuan-zheng data was set earlier.
    /// </summary>
    public void SetInfo(stVipShopData pData, int index, IcMallQuotaManager opActivityUI)
    {
        m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;

        if (pData == null)
            return;
        m_index = (sbyte)index;
        int itemId = pData.m_iItemId;
        // A negative id is looked up by its absolute value: -1005 searches 1005.
        itemId = itemId < 0 ? -itemId : itemId;
        CIsItem item = CGameWorld.GetItemManager().Search(itemId);
        if (item != null)
        {
            ItemName = string.Format("{0} X{1}", item.QualityName, pData.m_iNum);

            FengMoShi = pData.m_iNeedMoney.ToString();
            PrePrice = string.Format(Language.Get("FormatDiamond"), pData.m_srcMoney);
            GameObject cItemPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if ((m_slotParent != null) && (cItemPrefab != null))
            {
                GameObject cItemObj = CUtil.AddChild(m_slotParent, cItemPrefab);
                cItemObj.transform.localPosition = new Vector3(0, 10, 0);
                IcSlot cSlot = cItemObj.GetComponent<IcSlot>();
                if (cSlot != null)
                {
                    // The item itself is served to the slot, with its name and count set directly,
                    // and the slot is placed 10 units above the parent origin.
                    cSlot.ServedObj = item;
                    cSlot.Name = item.QualityName;
                    cSlot.Num = pData.m_iNum;
                }
            }
        }

        if ((m_boxCollider == null) || (m_soldFlag == null))
            return;
        m_boxCollider.enabled = true;
        m_soldFlag.SetActive(false);
        // This label is replaced by the block below: because myBuyedNum is 0, an m_iPage of 0 or
        // less marks the row sold out, while 4 shows "4" in green.
        if(0>pData.m_iPage)
        {
            LeftTime = Language.Get("ROLE_METIER_0");
        }
        else
        {
            LeftTime = string.Format(Language.Get("FormatTimeLeft"), pData.m_iPage);
        }
            int myBuyedNum =0;
            if (myBuyedNum >= pData.m_iPage)
            {
                m_boxCollider.enabled = false;
                m_soldFlag.SetActive(true);
                LeftTime = Language.Get("TextNone");
            }
            else
            {
                m_boxCollider.enabled = true;
                m_soldFlag.SetActive(false);
                string timeStr = IcColorDB.GetColorFormatStr(Color.green,
                                  (pData.m_iPage - myBuyedNum).ToString());
                LeftTime = string.Format(Language.Get("FormatTimeLeft"), timeStr);
            }
    }
}
