/*
 * Shows one skill-book exchange offer and sends the exchange request. UpdateInfo stores the offer,
 * colours the price green or red by comparing the backpack count of a currency item with the
 * price, and fills the item slot and the level and name labels. OnClick uses the m_bEnough flag
 * set there, checks for a free bag cell and opens a confirmation box. SureOk, the box's callback,
 * writes the shop packet for the stored offer. Start loads a background texture, and OnDestroy
 * unloads it only when the load flag is false.
 */
using UnityEngine;
using System;

public class CExchangeSkillItem : MonoBehaviour
{
    IcActiiveDateManage.stExChangeSkillBook m_pdate = null;
    [SerializeField]
    UILabel m_nameLab;
    [SerializeField]
    UILabel m_lvlLab;
    [SerializeField]
    UILabel m_PriceLab;
    [SerializeField]
    UISprite m_Icon;

    [SerializeField]
    UITexture m_topBgTex; 
    /// <summary>
    /// Result of GetTmpPic; OnDestroy calls Resources.UnloadAsset only when this is false.
    /// </summary>
    bool m_bloadingBgUpdate = false;

    [SerializeField]
    GameObject m_parent;
    IcSlot m_slot = null;
    /// <summary>
    /// Starts true, so OnClick skips the price check until UpdateInfo has compared the backpack
    /// count with the price.
    /// </summary>
    bool m_bEnough = true;
    /// <summary>
    /// Set by ShowSlot and used as the last format argument of the confirmation text; stays empty
    /// if the item lookup or object creation fails.
    /// </summary>
    string m_BookName = string.Empty;

    void Start()
    {
        Transform ttr = transform.FindChild("kuang 1/duihuan");
        ttr.GetComponent<UILabel>().text = Language.Get("TextExchange");
        SetPic();
    }

    private void SetPic()
    {
        this.m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Guild/bg_008", m_topBgTex);
    }

    private void OnDestroy()
    {
        if (m_topBgTex != null)
        {
            // The texture reference is cleared in both cases; only the unload depends on how it
            // was loaded.
            if (this.m_bloadingBgUpdate == false)
            {
                Resources.UnloadAsset(m_topBgTex.mainTexture);
            }

            m_topBgTex.mainTexture = null;
            m_topBgTex = null;
        }
    }

    public void UpdateInfo(IcActiiveDateManage.stExChangeSkillBook pdate)
    {
        if (pdate == null)
        {
            return;
        }

        // Stored before the backpack check, so OnClick and SureOk use this offer even when the
        // method returns early.
        m_pdate = pdate;
        CIsContainer oBackpack = CGameWorld.MainRole().GetBackPack();
        if (oBackpack == null)
        {
            return;
        }

        int HuobiID = 22503;
        int iCount = oBackpack.Count(HuobiID);
        // Example: price 5 with 7 in the backpack gives green and allows the click; with 4 it
        // gives red and OnClick only shows a message.
        if (iCount >= m_pdate.m_iUseprice)
        {
            m_PriceLab.color = Color.green;
            m_bEnough = true;
        }
        else
        {
            m_PriceLab.color = Color.red;
            m_bEnough = false;
        }
        m_PriceLab.text = m_pdate.m_iUseprice.ToString();

        CIsItem oEquip = CGameWorld.GetItemManager().Search(m_pdate.m_iItemId);
        if (oEquip == null)
        {
            return;
        }

        ShowSlot();
        int iLevel = oEquip.m_iUseLvl;
        m_lvlLab.text  = string.Format("Lvl.{0}", iLevel);
        m_nameLab.text = oEquip.QualityName;

    }

    private void ShowSlot()
    {
        // The slot prefab is instantiated once under m_parent and reused on later UpdateInfo
        // calls; if the prefab is not available yet, the next call tries again.
        if (m_slot == null)
        {
            GameObject oPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (oPrefab != null)
            {
                GameObject go = CUtil.AddChild(m_parent, oPrefab);
                if (go != null)
                {
                    m_slot = go.GetComponent<IcSlot>();
                }
            }
        }
        
        if (m_slot != null)
        {
            CIsItem oEquip = CGameWorld.GetItemManager().Search(m_pdate.m_iItemId);
            if (oEquip == null)
            {
                return;
            }

            CIsObject oObj = new CIsObject();
            if ( oObj.BCreateCIsObject(oEquip, 1) == true)
            {
                m_slot.ServedObj = oObj;
                m_slot.Name = string.Empty;
                m_BookName = oEquip.Name;
            }
        }
    }

    private void OnClick()
    {
        if (m_bEnough == false)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_202"));
            return;
        }

        CIsContainer oBbackPack = CGameWorld.MainRole().GetBackPack();
        // The exchange needs at least one empty bag cell.
        int m = oBbackPack.GetEmptyItemCount();
        if (m < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }
        
        int HuobiID = CGameWorld.GetActiveDataManage().m_iHuobiId[0];
        CIsItem oEquip = CGameWorld.GetItemManager().Search(HuobiID);
        if (oEquip == null)
        {
            return;
        }
        // Format arguments are price, currency item name and book name, in that order.
        string Str = string.Format(Language.Get("TextSureToExchange"),m_pdate.m_iUseprice, oEquip.Name, m_BookName);
        IcMessageBox.ShowMessage(Str, Language.Get("OK"), Language.Get("Cancel"), SureOk);
    }

    private void SureOk(object[] arge)
    {
        // Packet fields go out in this order: command, int 0, byte 17, the role attribute cast to
        // byte, and the offer id cast to short. Casts wrap values outside those ranges, and
        // nothing is sent if MapNet or BeginWrite returns null.
        int Min = CGameWorld.MainRole().GetAttr(26);
        CNet oNet = CGameWorld.GetApp().MapNet;
        if (oNet != null)
        {
            CG_CmdPacket oPak = oNet.BeginWrite();
            if (oPak != null)
            {
                oPak.WriteShort(CmdDefine.c2r_shop_item);
                oPak.WriteInt(0);
                oPak.WriteByte(17);
                oPak.WriteByte((byte)Min);
                oPak.WriteShort((short)m_pdate.m_iId);
                oNet.Send(oPak);
            }
        }
    }

    void Update()
    {

    }
}
