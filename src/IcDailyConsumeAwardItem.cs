/*
 * Represents one daily-consume award entry. UpdateData stores its gift index, and Awake binds the
 * button's click handler. If the award is marked as already received, a click pushes a localized
 * notice. SendGetAward writes the gift index into a daily-consume action packet and starts a wait
 * state when the send succeeds. SetVipMoney draws an amount as digit sprites through SetConsumeNum
 * and places the currency sprite after them.
 */
using System;
using UnityEngine;

public class IcDailyConsumeAwardItem : MonoBehaviour
{
	[SerializeField] private UISprite[] m_consumes;	
	[SerializeField] private UISprite m_vipMoney;
	[SerializeField] private GameObject m_buttonGo;
	[SerializeField] private UIButton m_button;
    
    public int giftIndex{get; set;}

    void Awake()
    {
        if(m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }
    
    private int GetTodayAccumConsume()
    {
        return 0;
    }
    
    private bool HasGotAward()
    {
        return false;
    }
    
    private void OnClickGetAward(GameObject go)
    {
        if(HasGotAward())
        {
            //the award has been gaining from server
            IcMessageQueue.PushMessage(Language.Get("DailyConsumeAward_HasGot"));
            return;
        } 
    }
    
    private void SendGetAward()
    {     
        CNet MapNet = CGameWorld.GetApp().MapNet;
        if(MapNet != null)
        {
            CG_CmdPacket packet = MapNet.BeginWrite();
            if( packet != null )
            {
                packet.WriteShort((short)Main.USER_COMMAND_TYPE.USER_ACTIONEX);
                packet.WriteByte((sbyte)Main.USER_ACTIONEX_TYPE.USER_ACTIONEX_DAILY_CONSUME_ACOPY);
                // The gift index follows the command and subtype, cut down to its low byte.
                packet.WriteByte((byte)giftIndex);
            }

            if(MapNet.Send(packet))
            {
                CGameWorld.GetApp().WaitStart( EWaitType.EWaitTypeDailyConsume , null);
            }
        }
        
    }
    
    public void UpdateOnReceive()
    {
        CheckAwardOK(giftIndex);
    }
    
    
    private void SetConsumeNum(int accum, int index, UISprite sprite, ref Vector3 pos)                      
    {
        
        if(sprite != null)
        {
            int numStep = (int)Math.Pow(10, index);
            // Only places the amount reaches are shown, so zero hides all five sprites. For 40,
            // index 1 shows "vip_4" and index 0 shows "vip_0", placed 15 units apart.
            if(accum >= numStep)
            {
                sprite.cachedTransform.localPosition = pos;
            
                sprite.enabled = true;
                
                int numTemp = (accum % (numStep * 10)) / numStep;
                sprite.spriteName = string.Format("vip_{0}", numTemp);
                
                pos.x += 15;
            
            }
            else
            {
                sprite.enabled = false;
            }
        }
        
    }
    
    private void SetVipMoney(int accum)
    {
        // Amounts of 100000 or more return before any layout, leaving the sprites unchanged,
        // because only five places exist.
        if(accum >= 100000)
            return;
        
        Vector3 pos = Vector3.zero;
        
        for(int i = 4; i >= 0; --i)
        {
            if(m_consumes != null && m_consumes.Length > i)
            {
                SetConsumeNum(accum, i, m_consumes[i], ref pos);
            }
        }
        
        // The currency sprite goes 15 units right of and 5 units above the cursor. With two digits
        // drawn the cursor is at x=30, so the sprite lands at (45, 5, 0).
        pos.x += 15;
        pos.y += 5;
        
        if(m_vipMoney != null)
        {
            m_vipMoney.cachedTransform.localPosition = pos;
        }
    }
    
    public void UpdateData(int index)
    {
        giftIndex = index;
    }
    

    private void CheckAwardOK(int index)
    {
    }
    
    
    
    
}
