/*
 * Represents one daily-charge award entry. UpdateData stores its award index, and Awake binds the
 * button's click handler. SendGetAward sends a network request carrying that index and starts a
 * wait state once the send succeeds. Two layout helpers draw a number as up to five digit sprites,
 * working from the highest place to the lowest and moving a shared cursor so that the visible
 * digits sit side by side.
 */
using System;
using UnityEngine;

public class IcDailyChargeAwardItem : MonoBehaviour
{
    [SerializeField] private UISprite[] m_charges;
    [SerializeField] private UISprite m_label0;
    [SerializeField] private UISprite m_label1;
    [SerializeField] private GameObject m_buttonGo;
    [SerializeField] private UIButton m_button;
    [SerializeField] private UISprite[] m_accum;
    [SerializeField] private Transform m_dynamicRoot;

    /// <summary>
    /// Horizontal offset added to the first label's position before SetNeedDailyCharge lays out its
    /// digits.
    /// </summary>
    private int m_numStep = 50;

    public int awardIndex{get; set;}

    void Awake()
    {
        if(m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }
    
    private void OnClickGetAward(GameObject go)
    {
        
        
    }
    
    private void SendGetAward()
    {     
        CNet MapNet = CGameWorld.GetApp().MapNet;
        if(MapNet != null)
        {
            CG_CmdPacket packet = MapNet.BeginWrite();
            if( packet != null )
            {
                // The packet holds the command as a short, then the subtype byte, then the award
                // index cut down to its low byte.
                packet.WriteShort((short)Main.USER_COMMAND_TYPE.USER_ACTIONEX);
                packet.WriteByte((sbyte)Main.USER_ACTIONEX_TYPE.USER_ACTIONEX_SRC);
                packet.WriteByte((byte)awardIndex);
            }

            if(MapNet.Send(packet))
            {
                CGameWorld.GetApp().WaitStart( EWaitType.EWaitTypeDailyCharge , null);
            }
        }
        
    }
    
    public void UpdateOnReceive()
    {
        CheckAwardOK(awardIndex);
    }
    
    private void SetChargeNum(int accum, int index, UISprite sprite, ref Vector3 pos)                      
    {
        
        if(sprite != null)
        {
            // numStep is 10 to the power of the place index. For accum 305 at index 2, numStep is
            // 100; 305 is at least 100, and (305 % 1000) / 100 = 3, so the sprite shows "vip_3".
            // Places above the number's length are hidden, and a zero value still shows a single
            // digit at index 0.
            int numStep = (int)Math.Pow(10, index);
            if(accum >= numStep || (accum == 0 && index == 0))
            {
                sprite.cachedTransform.localPosition = pos;
            
                sprite.enabled = true;
                
                int numTemp = (accum % (numStep * 10)) / numStep;
                sprite.spriteName = string.Format("vip_{0}", numTemp);
                
                // Each visible digit moves the cursor 15 units right; pos is passed by reference,
                // so the caller sees where the last digit ended.
                pos.x += 15;
            
            }
            else
            {
                sprite.enabled = false;
            }
        }
        
    }
    
    
    private void SetNeedCharge(int accum)
    {
        Vector3 pos = Vector3.zero;
        
        if(m_label0 != null)
        {
            pos = m_label0.cachedTransform.localPosition;
            // Digits start 15 units to the left of the first label.
            pos.x -= 15;
        }
        
        // The loop counts down from the ten-thousands place so digits are placed left to right. An
        // array shorter than five simply skips the missing places.
        for(int i = 4; i >= 0; --i)
        {
            if(m_charges != null && m_charges.Length > i)
            {
                SetChargeNum(accum, i, m_charges[i], ref pos);
            }
        }
        
        // The second label sits 5 units past the cursor after the last digit.
        pos.x += 5;
        
        if(m_label1 != null)
        {
            m_label1.cachedTransform.localPosition = pos;
        }
    }
    
    private void SetNeedDailyCharge(int accum)
    {
        Vector3 pos = Vector3.zero;
        
        if(m_label0 != null)
        {
            pos = m_label0.cachedTransform.localPosition;
            pos.x += m_numStep;
        }
        
        for(int i = 4; i >= 0; --i)
        {
            if(m_accum != null && m_accum.Length > i)
            {
                SetChargeNum(accum, i, m_accum[i], ref pos);
            }
        }

        if(m_dynamicRoot != null)
        {
            // The dynamic root is moved to the cursor position left after the digits.
            m_dynamicRoot.localPosition = pos;
        }
    }
    
    public void UpdateData(int index)
    {
        awardIndex = index;
    }
    

    private void CheckAwardOK(int index)
    {
        
    }
    
}
