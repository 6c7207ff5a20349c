/// <summary>
/// Holds one shop entry and sends purchase requests for it. ReadData fills index, item, price,
/// currency and source money from a server packet. SendBuyVipShopItem then checks backpack space,
/// capacity caps for two item ids, and the balance in the chosen currency. After that it writes a
/// c2r_shop_item packet to the map connection and sets the item manager's buy flag. ReadData must
/// run first, because the purchase relies on the fields it reads.
/// </summary>
public class stVipShopData
{
	/// <summary>
	/// Returns false with a message at the first failed check. True means every check passed, even
	/// when no packet was written because the map connection or packet was null.
	/// </summary>
	public bool SendBuyVipShopItem(int iBuyNum)
	{
		// Compares free backpack slots with the slot count the item manager reports for this
		// quantity.
		int needNum = CGameWorld.GetItemManager().GetNeedNum(m_iItemId, iBuyNum);
		if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < needNum)
		{
			IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
			return false;
		}
		// Items 13 and 16 are refused once the matching added bag or store count reaches 60.
		if (m_iItemId == 13)
		{
			int bagCount = CGameWorld.MainRole().GetAddBagCount();
			if (bagCount >= 60)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_BackpackFullCantBuy"));
				return false;
			}
		}
		if (m_iItemId == 16)
		{
			int storeCount = CGameWorld.MainRole().GetAddStoreCount();
			if (storeCount >= 60)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_WarehouseFullCantBuy"));
				return false;
			}
		}
		// Total cost is unit price times quantity. For example, 30 × 5 = 150.
		int cost = m_iNeedMoney * iBuyNum;
		switch (m_iMoneyType)
		{
		case EShopMoneyType.EShopMoneyType_Vip:
			// The VIP currency goes through TryUseVipMoney. The other two compare a saved player
			// attribute with the cost.
			if (!CGameWorld.MainRole().TryUseVipMoney(cost, false))
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
				return false;
			}
			break;
		case EShopMoneyType.EShopMoneyType_Coupon:
			if (CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_GongXian) < cost)
			{
				IcMessageQueue.PushMessage(Language.Get("FMB_LACK"));
				return false;
			}
			break;
		case EShopMoneyType.EShopMoneyType_chouma:
			if (CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_RongYu) < cost)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_ChoumaNotEnough"));
				return false;
			}
			break;
		// Any other currency type refuses silently, with no message.
		default:
			return false;
		}
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				// Fields follow in order: command, int 0, a byte of 9 when m_srcMoney is 0 and 10
				// otherwise, then index, item id and quantity, each narrowed to short.
				cG_CmdPacket.WriteShort(CmdDefine.c2r_shop_item);
				cG_CmdPacket.WriteInt(0);
				if (m_srcMoney == 0)
				{
					cG_CmdPacket.WriteByte(9);
				}
				else
				{
					cG_CmdPacket.WriteByte(10);
				}
				cG_CmdPacket.WriteShort((short)m_iIndex);
				cG_CmdPacket.WriteShort((short)m_iItemId);
				cG_CmdPacket.WriteShort((short)iBuyNum);
				mapNet.Send(cG_CmdPacket);
			}
		}
		// Set whenever the checks pass, including when nothing was sent.
		CGameWorld.GetItemManager().m_bIsBuy = true;
		return true;
	}

	public bool ReadData(CG_CmdPacket pPacket, out int index)
	{
		m_iIndex = pPacket.ReadShort();
		index = m_iIndex;
		// At -1 the index is still output, but no further fields are read and false is returned.
		if (m_iIndex == -1)
		{
			return false;
		}
		m_iItemId = pPacket.ReadShort();
		m_iNum = pPacket.ReadInt();
		m_iNeedMoney = pPacket.ReadInt();
		// These signed bytes widen to int and keep their sign.
		m_timeMax = pPacket.ReadSByte();
		m_BuyTheNumber = pPacket.ReadSByte();
		m_iMoneyType = (EShopMoneyType)pPacket.ReadSByte();
		m_srcMoney = pPacket.ReadInt();
		return true;
	}

	public int m_iIndex;

	public int m_iItemId;

	public int m_iNum;

	public int m_iScript;

	public int m_iNeedLv;

	public int m_ilvl;

	public EShopMoneyType m_iMoneyType;

	public int m_iNeedMoney;

	public int m_iBuyType;

	public int m_iBuyPremise;

	public int m_iVarNumIndex;

	public int m_iValueIndex;

	public int m_iPage;

	public int m_srcMoney;

	public int m_BuyTheNumber;

	public string m_strInfo = string.Empty;

	public string m_ItemName;

	public int m_timeMax = 1;
}
