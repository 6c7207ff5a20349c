/*
 * Forwards in-app purchase receipts to the server and keeps a private static list of orders whose
 * send failed, so PayLostOrder can retry them later.
 */
using UnityEngine;
using System.Collections.Generic;

public class IOSIAPCallback : MonoBehaviour
{

	private static List<stOrder> m_oLostOrder = new List<stOrder>();

    /// <summary>
    /// Closes the SDK payment wait state and logs the cancelled id.
    /// </summary>
    private void CancelledPay(string id)
    {
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
        IcLog.AddLogText("Cancelled ID:" + id);
    }

	public static void AddNewOrder(string id, string content)
	{		
		if (!ContainOrder(id)) {
			
			stOrder order = new stOrder();
			order.id = id;
			order.content = content;
			m_oLostOrder.Add(order);
		}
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
        }
    }

    public static void HandleOrder(string id, string content)
    {
        int iRoleID = CGameWorld.MainRole().m_iDataId;
        string strRoleName = CGameWorld.MainRole().GetName();

        CNet ntwork = CGameWorld.GetApp().MapNet;
        if (ntwork != null)
        {
            CG_CmdPacket cmd = ntwork.BeginWrite();
            cmd.WriteShort(CmdDefine.c2r_even);
            cmd.WriteByte(102);
            cmd.WriteRawString(id);
            cmd.WriteRawString(content);
            cmd.WriteString(CGameWorld.GetApp().GetBundId());
            // Only a failed Send queues the order; with no network object nothing is sent or
            // queued.
            bool bSent = ntwork.Send(cmd);
            if (!bSent)
            {
                AddNewOrder(id, content);
            }
        }
    }

	public static void PayLostOrder()
	{
		if (m_oLostOrder.Count < 1) {
			return;
		}
		IcLog.AddLogText ("丢失订单充值处理。。。");
		// The oldest order is resent but not removed; if the resend fails again, AddNewOrder skips
		// it because its id is already listed.
		stOrder order = m_oLostOrder [0];
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeSDKPay);
        HandleOrder(order.id, order.content);
	}
}
