/*
 * Runs the warehouse window, which shows the backpack container and the warehouse container and
 * moves one item between them. Awake registers the instance, builds and refreshes both container
 * views, and hooks the close button. Access records the direction and the item, then sends the
 * move request for the NPC stored in m_npcId. XianShi applies that move locally to the ITEM_PACK
 * and ITEM_STORAGE containers and refreshes the source view. Access must run before XianShi, since
 * XianShi reads the m_tiem and m_IsChun values that Access stores.
 */
using UnityEngine;

public class IcWarehouse : MonoBehaviour
{
    /// <summary>
    /// True when the last Access moved an item from backpack to warehouse, false for the reverse.
    /// </summary>
    private bool m_IsChun = false;
    private CIsObject m_tiem;
    /// <summary>
    /// Static, so Access reads it for whichever window is open; it is used to find the NPC role
    /// whose id goes into the packet.
    /// </summary>
    public static int m_npcId = 0;
    [SerializeField]
    private GameObject m_backConObj;
    [SerializeField]
    private GameObject m_backpackObj;
    [SerializeField]
    public IcWarehouseContainerUI m_WarehouseContainerUI;
    [SerializeField]
    private GameObject m_close;
    public IcBackContainerUI m_backContainerUI; //背包容器
    private static IcWarehouse instance;

    public static IcWarehouse Instance
    {
        get
        {
            return IcWarehouse.instance; //单件
        }
    }

    void Awake()
    {
        IcWarehouse.instance = this;
        // Runs in Awake so the backpack child exists before Start or any Access call reads
        // m_backContainerUI.
        this.RefreshTheBackpack();
        UIEventListener.Get(this.m_close, 0).onClickIndex += new UIEventListener.VoidDelegateIndex(OnClick);
    }

    void Start()
    {
        this.SetLanguage();
    }

    void SetLanguage()
    {
        base.transform.FindChild("sprite/bg_right 4/name 1").GetComponent<UILabel>().text = Language.Get("TextWareHourse");
        base.transform.FindChild("sprite/bg_right 5/name 1").GetComponent<UILabel>().text = Language.Get("TextGuideTipBack");
    }

    //刷新背包
    public void RefreshTheBackpack()
    {
        // The backpack view is built only once: the object returned by CUtil.AddChild is placed at
        // the parent's origin and its IcBackContainerUI is kept. Later calls only refresh it.
        if (null == this.m_backContainerUI)
        {
            if (null != this.m_backpackObj && null != this.m_backConObj)
            {
                //获取容器window节点
                GameObject go = CUtil.AddChild(this.m_backpackObj, this.m_backConObj, false);
                if (null != go)
                {
                    go.transform.localPosition = new Vector3(0, 0, 0);
                    this.m_backContainerUI = go.GetComponent<IcBackContainerUI>();
                }
            }
        }
        if (this.m_backContainerUI != null)
        {
            this.m_backContainerUI.gameObject.SetActive(true);
            this.m_backContainerUI.UpdateBackPack();
            this.m_backContainerUI.SetBContainerBg(true);
        }
        // The warehouse view refreshes only when a main role exists.
        if (this.m_WarehouseContainerUI != null && CGameWorld.MainRole() != null)
        {
            this.m_WarehouseContainerUI.gameObject.SetActive(true);
            this.m_WarehouseContainerUI.UpdateBackPack();
            this.m_WarehouseContainerUI.SetBContainerBg(true);
        }
    }
    
    void OnClick(GameObject go, int iIndex)
    {
        IcCommonUIManager.Instance.DeleteWindow("WarehouseUI");
    }

    public void XianShi()
    {
        CIsContainer pCon = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
        CIsContainer cCon = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_STORAGE);
        // When storing, if the warehouse view accepts the item into existing capacity, only the
        // backpack copy is removed. Otherwise, if ADDUpdateBackPack accepts it, the item is also
        // appended to storage. If neither accepts it, the containers stay unchanged but the
        // backpack view still refreshes.
        if(this.m_IsChun)
        {
            if(this.m_WarehouseContainerUI.CIsContainerAddItemCapacity_IgnoreBang(this.m_tiem))
            {
                this.m_tiem.m_oData.m_iEquidIn = 2;
                pCon.RemoveItem(this.m_tiem.m_oId);
            }
            else if (this.m_WarehouseContainerUI.ADDUpdateBackPack(this.m_tiem))
            {
                this.m_tiem.m_oData.m_iEquidIn = 2;
                cCon.Append(this.m_tiem);
                pCon.RemoveItem(this.m_tiem.m_oId);
            }
            this.m_backContainerUI.UpdateBackPack();
        }
        else
        {
            // Taking an item out mirrors storing, with m_iEquidIn set to 0 instead of 2 and the
            // storage copy removed.
            if(this.m_backContainerUI.CIsContainerAddItemCapacity_IgnoreBang(this.m_tiem))
            {
                this.m_tiem.m_oData.m_iEquidIn = 0;
                cCon.RemoveAccessItem(this.m_tiem);
            }
            else if (this.m_backContainerUI.ADDUpdateBackPack(this.m_tiem))
            {
                this.m_tiem.m_oData.m_iEquidIn = 0;
                pCon.Append(this.m_tiem);
                cCon.RemoveAccessItem(this.m_tiem);
            }
            this.m_WarehouseContainerUI.UpdateBackPack();
        }
    }

    public void Access(bool isChun, CIsObject tiem)
    {
        this.m_IsChun = isChun;
        if(this.m_IsChun)
        {
            // The request goes out only when the receiving view's IsMax returns true.
            if (this.m_WarehouseContainerUI.IsMax() == false)
                return;
        }
        else
        {
            if (this.m_backContainerUI.IsMax() == false)
                return;
        }
        m_tiem = tiem;
        CNet nNet = CGameWorld.GetApp().MapNet;
        if (nNet != null)
        {
            CG_CmdPacket pCmd = nNet.BeginWrite();
            if (pCmd != null)
            {
                pCmd.WriteShort(CmdDefine.c2r_do_item);
                pCmd.WriteByte(CmdDefine.CMD_ITEM_MOVE);
                pCmd.WriteInt((int)tiem.m_oId);
                // If the NPC role is not found, or a stored item has m_bLiKaiBeiBao false, the
                // method returns without sending the packet, so no wait state starts.
                IcRole role = CGameWorld.GetRoleManager().GetTypeRole(m_npcId);
                if (role == null)
                    return;
                pCmd.WriteInt((int)role.m_iId);
                if (isChun)
                {
                    if (tiem.m_pItem.m_bLiKaiBeiBao == false)
                    {
                        IcMessageQueue.PushMessage("该物品不能存仓库!");
                        return;
                    }
                    // The same two bytes are written in opposite order for storing and taking out.
                    pCmd.WriteByte((byte)1);
                    pCmd.WriteByte((byte)2);
                }
                else
                {
                    pCmd.WriteByte((byte)2);
                    pCmd.WriteByte((byte)1);
                }
                nNet.Send(pCmd);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem, null);
            }
        }
    }
}
