/*
 * Fills a list of limited-shop slots from the item manager's shop data. ShowMallQuotaItems runs on
 * Start, on every OnEnable and through UpdateShop; OnEnable also registers the component with the
 * shared UI manager. Each run destroys the existing slots and creates one slot at 0.9 scale per
 * entry. Each slot is given its data, its position and this manager, and then the grid is enabled.
 * SendGetMallQuotaData writes a get-data request for the shop.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcMallQuotaManager : MonoBehaviour
{
    [SerializeField] private GameObject m_mallQuotaParent;
    [SerializeField] private GameObject m_mallQuotaPrefab;
    [SerializeField] private UIGrid m_mallQuotaGrid;


    [SerializeField] private GameObject m_parent;
    [SerializeField] private GameObject m_infoChild;
    [SerializeField] private GameObject m_propChild;


    void Start()
    {
        ShowMallQuotaItems();
    }

    void Update()
    {}

    public void OnEnable()
    {
        IcCommonUIManager.Instance.mallQuatoManager = this;
        ShowMallQuotaItems();
    }

    
    
    
    
    private void SendGetMallQuotaData()
    {
    // 发送数据,获取所有小卖部数据
    CNet MapNet = CGameWorld.GetApp().MapNet;
        if(MapNet != null)
        {
            CG_CmdPacket packet = MapNet.BeginWrite();
            if( packet != null )
            {  
                // The packet holds the command as a short, then an int zero, then the subtype
                // byte; it is sent only if the packet was created.
                packet.WriteShort((short)Main.USER_COMMAND_TYPE.USER_CMD_GETDATA);
                packet.WriteInt(0);                           
                packet.WriteByte((sbyte)Main.USER_GETDATA_TYPE.USER_GETDATA_VIP_SHOP);
                MapNet.Send(packet);
            }
        }
    }

    public void ShowMallQuotaItems()
    {
        if(m_mallQuotaParent == null || m_mallQuotaPrefab == null)
            return;

        CUtil.DeleteAllChildren(m_mallQuotaParent);

        List<stVipShopData> list = CGameWorld.GetItemManager().GetAllLimitShopData();

        for(int i = 0; i < list.Count; ++i)
        {
            GameObject slotShopGo = CUtil.AddChild(m_mallQuotaParent, m_mallQuotaPrefab);
            slotShopGo.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            IcActivityYZShopItemUI slotShop = slotShopGo.GetComponent<IcActivityYZShopItemUI>();
            // A slot whose prefab lacks the component stays in the list with no data.
            if(slotShop != null)
            {
                slotShop.SetInfo(list[i], i, this);
            }
        }

        if(m_mallQuotaGrid != null)
        {
            m_mallQuotaGrid.enabled = true;
        }
    }



    
    public void OnSlotSelectedEvent(object cobj, EHeiShiType type, stVipShopData data)
    {
     
        
        // Returns unless a parent is assigned and the selected object is a CIsItem.
        if(m_parent == null)
            return;
        CIsItem item = cobj as CIsItem;
        if(item == null)
            return;

        if(m_infoChild != null)
        {
        }
     
    }
    
    public void ClearinfoParent()
    {
        // Destroys the detail children only when a parent is assigned.
        if(m_parent != null)
            CUtil.DeleteAllChildren(m_parent);
    }

    public void UpdateShop()
    {
        ShowMallQuotaItems();
    }


    


}
