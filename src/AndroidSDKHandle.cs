/*
 * Keeps a static list of purchase orders that still need delivery and sends purchase data to the
 * map server. AddNewOrder queues an order once per id. PayLostOrder resends the oldest queued
 * order, and RemoveOrder drops that oldest entry, so a caller must remove an order itself once it
 * is confirmed.
 */
using UnityEngine;
using System.Collections.Generic;

class AndroidSDKHandle
{
	static private Dictionary<string, int> qd;
	public static List<stOrder> m_oLostOrder = new List<stOrder>();
	public static void AddNewOrder(string id, string content, string plattform)
	{		
		// Duplicate ids are ignored, so queuing the same order twice leaves one entry.
		if (!ContainOrder(id)) {
			
			stOrder order = new stOrder();
			order.id = id;
			order.content = content;
			order.strPlatform = plattform;
			m_oLostOrder.Add(order);
		}
		IcLog.LogError(string.Format("添加count:{0}",m_oLostOrder.Count));
	}
	
	public static bool ContainOrder(string id)
	{
		for (int i = 0; i < m_oLostOrder.Count; i ++) {
			stOrder order = m_oLostOrder[i];
			if (order.id == id) {
				return true;
			}
		}
		return false;
	}

    public static void RemoveOrder()
    {
        if (m_oLostOrder.Count > 0)
        {
            m_oLostOrder.RemoveAt(0);
			IcLog.LogError(string.Format("移除count:{0}",m_oLostOrder.Count));
        }
	}

	public static void purchaseProductInfo(string data, string sign, string plattform)
	{		
		// Platform strings not listed here fall through with code 0.
		sbyte pf = 0;

		switch(plattform){
		case "google":
	    	pf = -7;
			break;
		case "naver":
			pf = -8;
			break;
		case "tstore":
			pf = -17;
			break;
		default:
			break;
		}

		CNet ntwork = CGameWorld.GetApp().MapNet;
		// With no map connection nothing is sent, yet the log line below still runs.
		if (ntwork != null) {
			
			CG_CmdPacket cmd = ntwork.BeginWrite ();
			cmd.WriteShort (1030);
			cmd.WriteByte(pf);
			cmd.WriteShort(0);
			cmd.WriteString(data);
			cmd.WriteString(sign);
			ntwork.Send (cmd);
		}
		IcLog.LogError ("Send Server");
	}
	public static void purchaseCheckResult(CG_CmdPacket pPacket)
	{
	}
	
	public static void PayLostOrder()
	{	
		IcLog.LogError (string.Format("断线重连count:{0}",m_oLostOrder.Count));
		if (m_oLostOrder.Count < 1) {
			return;
		}
		IcLog.AddLogText ("丢失订单充值处理。。。");
		// The stored id fills the data slot and the content fills the sign slot, and the order
		// stays queued.
		stOrder order = m_oLostOrder [0];
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeSDKPay);
		purchaseProductInfo (order.id, order.content, order.strPlatform);
	}
}
