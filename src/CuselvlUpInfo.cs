/*
 * Shows one consumable item in a slot, together with its name, its description and how many the
 * player holds. ShowExpUpItem is the entry point. It ignores indexes below 22001 and builds the
 * slot from the item-slot prefab under m_SoltParent on first use. It then fills the slot with a
 * one-unit object for the item and calls ShowExpUpItemInfo. That method fills the labels, reads
 * the backpack count into m_iHaveNum and hands it to ShowHaveNum, which writes it to the slot.
 */
using UnityEngine;

public class CuselvlUpInfo : MonoBehaviour 
{
	[SerializeField]private UILabel m_useName;

	[SerializeField]private UILabel m_useEffect;

	public GameObject 	m_SoltParent;

    private IcSlot m_slot;

    private CIsItem m_pItem;

    /// <summary>
    /// Index last accepted by ShowExpUpItem; ShowExpUpItemInfo counts backpack items by this value.
    /// </summary>
    public int m_iUseExpUpItemIndex = 0;

    public int m_iHaveNum = 0;

	// Use this for initialization
	void Start () 
	{
	}

    public void ShowExpUpItem(int index)
    {
       
        if (index < 22001)
        {
            return;
        }

        m_iUseExpUpItemIndex = index;

        // The slot is built only once and later calls reuse it, swapping only the served object,
        // so IsEnable is set false only on the first build.
        if (m_slot == null)
        {
            GameObject gameobj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (gameobj != null)
            {
                GameObject temp = CUtil.AddChild(m_SoltParent, gameobj, false);
                if (temp != null)
                {
                    m_slot = temp.GetComponent<IcSlot>();
                    if (m_slot != null)
                    {
                        m_pItem = CGameWorld.GetItemManager().Search(index);
                        // An unknown index returns before the labels change, so they keep showing
                        // the previous item.
                        if (m_pItem == null)
                        {
                            return;
                        }
                        CIsObject obj = new CIsObject();

                        if (obj.BCreateCIsObject(m_pItem,1))
                        {
                            m_slot.ServedObj = obj;
                            m_slot.SetTrace(1, false);
                            m_slot.IsEnable = false;
                        }
                    }
                   
                }
            }
        }
        else
        {
            m_pItem = CGameWorld.GetItemManager().Search(index);
            if (m_pItem == null)
            {
                return;
            }
            CIsObject obj = new CIsObject();

            if (obj.BCreateCIsObject(m_pItem,1))
            {
                m_slot.ServedObj = obj;
                m_slot.SetTrace(1,false);
            }
        }
     

        ShowExpUpItemInfo();
    }


    void ShowExpUpItemInfo()
    {
        if (m_pItem == null)
        {
            return;
        }

        m_useName.text = m_pItem.QualityName;

        m_useEffect.text = m_pItem.Description;

        // The count is read from the main role's backpack on each call, so calling again refreshes
        // the number shown in the slot.
        m_iHaveNum = CGameWorld.MainRole().GetBackPack().Count(m_iUseExpUpItemIndex);

        ShowHaveNum();
    }

    public void  ShowHaveNum()
    {
        m_slot.NumZero = m_iHaveNum;
    }

	
	// Update is called once per frame
	void Update () 
	{
	}
}
