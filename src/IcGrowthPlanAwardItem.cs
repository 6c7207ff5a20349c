/*
 * Represents one growth-plan row, and also serves as the header that shows the plan's total.
 * UpdateData stores the index and looks up the plan entry. It draws the required amount as growth
 * digit sprites, shifts the diamond label for four-digit amounts and picks the diamond icon. It
 * then draws the first award value with the vip digit helper and sets the button state through
 * CheckAwardOK. A click either shows an already-received notice or, when the entry exists and the
 * consumed amount is positive, sends a growth-plan award packet and starts a wait state. The
 * second button opens the charge panel after the same activity check the daily-charge manager
 * uses.
 */
using System;
using UnityEngine;

public class IcGrowthPlanAwardItem : MonoBehaviour
{
	[SerializeField] private UISprite[] m_consumes;
    [SerializeField] private UISprite[] m_dynamicCurrent;
	[SerializeField] private UISprite m_vipMoney;
	[SerializeField] private GameObject m_buttonGo;
	[SerializeField] private UIButton m_button;
    [SerializeField] private GameObject m_items;
    [SerializeField] private UISprite m_finish;
    [SerializeField] private Transform m_zuanshi;
    [SerializeField] private GameObject m_growChongZhi;
    [SerializeField] private UISprite m_diamontIcon;//钻石头
    public int giftIndex{get; set;}

    void Awake()
    {
        if(m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
        
        if(m_growChongZhi != null)
        {
            UIEventListener.Get(m_growChongZhi).onClick = OnClickDailyChargeButton;
        }
    }
    
    private void OnClickDailyChargeButton(GameObject go)
    {
        if(IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi) == false)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.OpenWindow("chargepanel");
        
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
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
            IcMessageQueue.PushMessage(Language.Get("GrowthPlanAward_HasGot"));
            return;
        }
        
        // Nothing is sent when the entry is missing or the consumed amount is zero or less.
        stConsumeAwardData gift = CGameWorld.GetItemManager().GetGrowthPlanData(giftIndex);
        if(gift != null)
        {
            int todayAccumConsume = GetTodayAccumConsume();
            if(todayAccumConsume <= 0)
                return;

            SendGetAward();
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
                packet.WriteByte((sbyte)Main.USER_ACTIONEX_TYPE.USER_ACTIONEX_GROWTH_PLAN);
                // The plan index follows the command and subtype, cut down to its low byte.
                packet.WriteByte((byte)giftIndex);
            }

            if(MapNet.Send(packet))
            {
                CGameWorld.GetApp().WaitStart( EWaitType.EWaitTypeGrowthPlanAward , null);
            }
        }
        
    }
    
    public void UpdateOnReceive()
    {
        CheckAwardOK(giftIndex);
    }
    
    /// <summary>
    /// Each decimal character of the total sets the sprite at the same position in m_consumes. For
    /// 600, slots 0 to 2 become "growth_6", "growth_0" and "growth_0", so the total cannot have
    /// more digits than there are sprites.
    /// </summary>
    public void SumDiamont(int diamont)
    {
        
        Vector3 pos = Vector3.zero;
        string _diamont = diamont.ToString();
        for(int i = 0; i < _diamont.Length; ++i)
        {
            int numTemp =Convert.ToInt32(_diamont.Substring(i,1));
            SetDynamicCurrentNum(numTemp, i, m_consumes[i], ref pos);
        }
    }
    
    private void SetGrowPlanNum(int accum, int index, UISprite sprite, ref Vector3 pos)                      
    {
        if(sprite != null)
        {
            int numStep = (int)Math.Pow(10, index);
            // Uses the same place-value rule as the daily items, but with "growth_" sprites and
            // 22-unit spacing. For 1500 at index 3, numStep is 1000 and (1500 % 10000) / 1000 = 1.
            if(accum >= numStep || (accum == 0 && index == 0))
            {
                sprite.cachedTransform.localPosition = pos;
            
                sprite.enabled = true;
                
                
                  int numTemp = (accum % (numStep * 10)) / numStep;
                
                
               
                sprite.spriteName = string.Format("growth_{0}", numTemp);
                
                pos.x += 22;
            
            }
            else
            {
                sprite.enabled = false;
            }
        }
        
    }
    private void SetDynamicCurrentNum(int accum, int index, UISprite sprite, ref Vector3 pos)                      
    {
        if(sprite != null)
        {
                // The value is already a single digit; the sprite is enabled and named, but its
                // position is left as it is.
                sprite.enabled = true;
                
                sprite.spriteName = string.Format("growth_{0}", accum);
                pos.x += 15;
        }
        
    }
    
    private void SetConsumeNum(int accum, int index, UISprite sprite)                      
    {
        if(sprite != null)
        {
                // Only slots 0 and 1 get a name, from the first and second decimal digits. For 35,
                // they get "vip_3" and "vip_5". For 7, slot 1 is enabled but keeps its old name.
                // Zero or a negative value hides the sprite.
                if(accum>0)
                {
                    sprite.enabled = true;
                    int numTemp =0;
                    if(index == 0 && accum.ToString().Length>0)
                    {
                        
                        numTemp =Convert.ToInt32(accum.ToString().Substring(0,1));
                        sprite.spriteName = string.Format("vip_{0}", numTemp);
                    }
                    if(index == 1 && accum.ToString().Length>1)
                    {
                        numTemp =Convert.ToInt32(accum.ToString().Substring(1,1));
                        sprite.spriteName = string.Format("vip_{0}", numTemp);
                    }
                }
                else
                {
                    sprite.enabled = false;
                }
        }	
        
    }
    
    private void SetVipMoney(int accum)
    {

        // The currency sprite is activated only for a zero value; for any other value its active
        // state is left as it is.
        if(accum==0 && m_vipMoney!=null)
            m_vipMoney.gameObject.SetActive(true);
        
        // Every consume sprite gets the same value together with its own slot index.
        for(int i = 0; i < m_consumes.Length; ++i)
        {
            if(m_consumes != null)
            {
                SetConsumeNum( accum, i, m_consumes[i]);
            }
        }
        
    }
    
    public void UpdateData(int index)
    {
         Vector3 pos = Vector3.zero;
        giftIndex = index;

        // If no entry is found, only the index is stored.
        stConsumeAwardData gift = CGameWorld.GetItemManager().GetGrowthPlanData(index);
        if(gift != null)
        {

            int V=0;
            // Award children from any earlier call are removed first.
            CUtil.DeleteAllChildren(m_items);
            // Digits run from the ten-thousands place down, with the cursor starting at the
            // origin, so they sit 22 units apart from x=0.
            for(int i = 4; i >= 0; --i)
            {
                if(m_dynamicCurrent != null && m_dynamicCurrent.Length > i)
                {
                    SetGrowPlanNum(gift.iNeedConsumeVipMoney, i, m_dynamicCurrent[i], ref pos);
                }
            }
            
            // Amounts from 1000 to 9999 move the diamond label 20 units right of its current
            // position.
            if(gift.iNeedConsumeVipMoney.ToString().Length==4)
            {//sprite label position
                m_zuanshi.localPosition = new Vector3(m_zuanshi.localPosition.x+20,m_zuanshi.localPosition.y,m_zuanshi.localPosition.z);
            }
            //sprite diamon head 
            if(index ==0)
            {
                // Row 0 always uses icon 9; other rows use the first digit of the required amount,
                // so 2500 gives "diamond_2".
                m_diamontIcon.spriteName=string.Format("diamond_{0}",9);
            }
            else
            {
            m_diamontIcon.spriteName=string.Format("diamond_{0}",gift.iNeedConsumeVipMoney.ToString().Substring(0,1));
            }
            // The loop runs once, so only the first award value is drawn.
            for(int i = 0; i < 1 ; ++i)
            {
                V= gift.iAwardId[i];
                SetVipMoney(V);
                
            }

            CheckAwardOK(index);
        }
        
    }
    

    private void CheckAwardOK(int index)
    {
        // A received award hides the button, disables it and shows the finish mark.
        if(HasGotAward())
        {

            if(m_buttonGo != null)
            {
                m_buttonGo.SetActive(false);
            }
            
            if(m_button != null)
            {
                m_button.isEnabled = false;
            }
            
            if(m_finish != null)
            {
                m_finish.gameObject.SetActive( true);
            }
        }
        else
        {
            bool isOK = false;
            stConsumeAwardData gift = CGameWorld.GetItemManager().GetGrowthPlanData(index);
            if(gift != null)
            {
                int todayAccumConsume = GetTodayAccumConsume();
                int playerLevel = CGameWorld.MainRole().GetLevel();
                
                // The first award value is also the level threshold. At level 30 with a threshold
                // of 25, the row qualifies if at least 1 has been consumed. This branch only
                // disables the button; it never enables it.
                if(todayAccumConsume>=1 && playerLevel >= System.Convert.ToInt32(gift.iAwardId[0]))
                {
                    isOK = true;    
                }
                
                if(isOK == false && m_button != null)
                {
                    m_button.isEnabled = false;
                }
                
            }
        }
        
    }
    
    
    
    
}
