/*
 * One VIP package row. UpdateData fills the level sprites, the prices and four reward slots from
 * the package for a level, and disables the button once the player has that award. A click checks
 * VIP level, VIP money and free bag slots, stops with a message at the first check that fails,
 * then asks for confirmation. Confirming sends a script packet over the map connection and starts
 * a wait. UpdateOnReceive reruns UpdateData with the stored level.
 */
using UnityEngine;

public class IcVipLibaoItem : MonoBehaviour
{
    [SerializeField] private  UISprite    m_vipLevel;
    [SerializeField] private  UISprite    m_vipLevelFlag;
    [SerializeField] private  UILabel     m_originalPrice;
    [SerializeField] private  UILabel     m_currentPrice;
    [SerializeField] private  GameObject  m_buttonGo;
    [SerializeField] private  UIButton    m_button;
    [SerializeField] private  GameObject m_templateSlot;
    [SerializeField] private  GameObject m_items;

    /// <summary>
    /// Set by UpdateData and read by the click and send paths, so UpdateData must run before a
    /// click does anything meaningful.
    /// </summary>
    public int vipLevel
    {
        get;
        set;
    }
    
    // Use this for initialization
    void Awake () 
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo, -1).onClick = OnClickPurchase;
        }
    }
    
    void OnClickPurchase ( GameObject go)
    {
        // When no package exists for the stored level, the click does nothing.
        stVipLvlPkg pkg = CGameWorld.GetItemManager().GetVipLvlPkg(vipLevel);

        if (pkg != null)
        {
            if (CGameWorld.MainRole().GetVipLv() < pkg.m_iNeedLvl)
            {
                IcMessageQueue.PushMessage(Language.Get("EToClientMsg_16"));
                return;
            }

            if (CGameWorld.MainRole().GetVipMoney() < pkg.m_currentPrice)
            {
                IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                return;
            }

            // 判断背包是否足够
            int itemCount = pkg.GetItemTypeCount(-1); // -1 表示不限
            // The free bag slot count is compared with the number of item types in the package.
            if( CGameWorld.MainRole().GetEmptyItemCount() < itemCount)
            {                    
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "chargepanel", EMaterialDefault.EMD_LIFESKILL);
                }
                return;
            }

            string msg = string.Format(Language.Get("VipPkgPurchase"), pkg.m_currentPrice, vipLevel);
            // SendPurchase is the OK callback; Cancel has no callback.
            IcMessageBox.ShowMessage(msg, Language.Get("OK"), Language.Get("Cancel"), SendPurchase, null);
        }
    }

    void SendPurchase(object[] ps)
    {
        CNet net = CGameWorld.GetApp().MapNet;

        if (net != null)
        {
            CG_CmdPacket pkg = net.BeginWrite();

            if (pkg != null)
            {
                // The packet fields are written in this order: command as a short, script id as a
                // byte, then the level as a signed byte.
                pkg.WriteShort(CmdDefine.c2r_run_script);
                pkg.WriteByte(CmdDefine.SCRIPT_VIP_AWARD); 

                pkg.WriteByte(((sbyte)vipLevel));                    
            }                
            
            // The wait starts only when Send reports success.
            if (net.Send(pkg))
            {
                CGameWorld.GetApp().WaitStart( EWaitType.EWaitTypeVipLiBao, null );
            }
        }
    }

    public void UpdateOnReceive ()
    {
        UpdateData( vipLevel);
    }

    public void UpdateData( int iVipLvl)
    {
        this.vipLevel = iVipLvl;
        
        stVipLvlPkg pkg = CGameWorld.GetItemManager().GetVipLvlPkg(iVipLvl);
        
        if (pkg != null)
        {
            int tmpType = 0;
            int tmpValue = 0;
            int j = 0;
            GameObject tmpGO = null;
            IcSlot tmpSlot = null;

            // Old slots are removed first, so calling this again does not stack new slots on top
            // of them.
            CUtil.DeleteAllChildren(m_items);
            
            if (m_vipLevel != null)
            {
                m_vipLevel.spriteName = string.Format("vip_{0}", vipLevel);
            }

            if (m_vipLevelFlag != null)
            {
                m_vipLevelFlag.spriteName = string.Format("vipFlag_{0}", vipLevel);
            }

            if (m_originalPrice != null)
            {
                m_originalPrice.text = string.Format(Language.Get("OldPrice"), pkg.m_originalPrice);
            }

            if (m_currentPrice != null)
            {
                m_currentPrice.text = string.Format(Language.Get("NowPrice"), pkg.m_currentPrice);
            }

            for (int i = 0; i < 4; i++) 
            {
                tmpType = pkg.m_iItemType[i];
                tmpValue = pkg.m_iItemValue[i];

                // A new slot is made for every reward entry (j advances with i);
                // a rejected reward hides its slot, so the next slot lands at the next x step of
                // 110, e.g. i=2 gives x=306.
                if (i == j)
                {
                    tmpGO = CUtil.AddChild(m_items, m_templateSlot, false );
                    if (null != tmpGO)
                    {
                        // For example, i = 0 gives x 86 and i = 3 gives x 416, all at y −86.
                        tmpGO.transform.localPosition = new Vector3(86 + i * 110, -86f, 0);
                        tmpSlot = tmpGO.GetComponent<IcSlot>();
                    }
                }
                tmpSlot.SetFont(20,UILabel.Effect.Outline);
                if (tmpSlot.SetAwardSlot( ((EAwardType)tmpType), tmpValue, true))
                {
                    j++;
                }
                else
                {
                    tmpGO.SetActive(false);
                    j++;
                }            
            }
            
            IcPlayer player = CGameWorld.MainRole();
            if (player != null)
            {
                // The button is disabled when IsVipAward is true. With no main role, the button is
                // left as it was.
                bool bVisable = player.IsVipAward(iVipLvl);
                if (m_button != null)
                {
                    m_button.isEnabled = !bVisable;
                }    
            } 
        }
    }
}
