/*
 * Lets the player pick a potion for each of six auto-use slots (two role HP, two role MP and two
 * pet HP) and set each slot's percentage threshold with a progress bar, plus a row of auto-use
 * toggles. Start restores thresholds, saved item type ids and toggles from IcSystemConfig, then
 * wires buttons and bars and shows icons for saved potions still in the backpack. Clicking a slot
 * records its index in m_iIndex, picks the potion type and loads or reuses a selection list whose
 * callback, UpdateItemState, fills or clears that slot. Bars report through per-slot wrappers that
 * set m_iDoScrollIndex before the shared OnScrollBar clamps, rounds and saves the value.
 */
using System;
using System.Linq;
using UnityEngine;

public class IcAutoSetPotionUI : MonoBehaviour
{
    /// <summary>
    /// Toggle indices, also used as keys for IcSystemConfig.GiveItemGet/GiveItemSet; max equals
    /// Auto_Item_Max.
    /// </summary>
    public enum EAutoItemButton
    {
        EZiDong,			//自动
        EZhuangBei,		//装备
		EType0,
		EType1,	
		EType2,	
		EType3,	
		EType4,	
		max
	};
	/// <summary>
	/// Slot indices into every per-slot array below and keys for PotionSetGet/PotionItemGet; they
	/// pair up as two role HP, two role MP and two pet HP slots.
	/// </summary>
	public const int Role_Hp_Set = 0;
	public const int Role_Hp_set02 = 1;
	public const int Role_Mp_set = 2;
	public const int Role_Mp_set02 = 3;
	public const int YongBing_Hp_set = 4;
	public const int YongBing_Hp_set02 = 5;
	public const int Potish_Max_Num = 6;
	public const int Auto_Item_Max = 7;
	
	[SerializeField]
	private IcSelectItemPanel m_itemPanel;
	
	/// <summary>
	/// Slot whose button was clicked last; ShowItemList and UpdateItemState, and so SetSelItem and
	/// CanCelItem, act on this slot.
	/// </summary>
	private int m_iIndex;
	
	[SerializeField]
	private GameObject m_slotParent;
	
	private GameObject m_itemSlot;
	
	[SerializeField]
	private string m_assetPath;
	
	[SerializeField]
	private GameObject m_listParent;
	
	/// <summary>
	/// Selection list prefab, loaded once through LoadAsset and cached by OnCallBack.
	/// </summary>
	private GameObject m_selItemInfoPrefab;
	
	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[Potish_Max_Num];
	
	[SerializeField]
	private GameObject[] m_AutoItemBut = new GameObject[Auto_Item_Max];
	
	private EFilterType m_filter;
	
	private EIsType m_eType;
	
	private CIsObject m_selCobj;
	
	/// <summary>
	/// World positions of the slot buttons, captured in InitButtons and used by InitSelItem to
	/// place restored icons.
	/// </summary>
	private Vector3[] m_allButtonPos = new Vector3[Potish_Max_Num];
	
	private CIsObject[] m_currentObj = new CIsObject[Potish_Max_Num];
	
	/// <summary>
	/// Item type id saved per slot; 0 marks an empty slot and is written back to IcSystemConfig
	/// whenever a slot is cleared.
	/// </summary>
	private int[] m_saveItemId = new int[Potish_Max_Num];
	
	/// <summary>
	/// Icon instances of the item slot prefab, one per slot, or null when the slot is empty.
	/// </summary>
	private GameObject[] m_potionObjs = new GameObject[Potish_Max_Num];
	
	[SerializeField]
	private UIProgressBar[] m_allProgress = new UIProgressBar[Potish_Max_Num];
	
	[SerializeField]
	private UILabel[] m_scrollLabs = new UILabel[Potish_Max_Num];
	
	/// <summary>
	/// Carries the slot index into OnScrollBar, which takes no parameter.
	/// </summary>
	private int m_iDoScrollIndex;
	
	private void InitButtons()
	{
		for (int i = 0; i < Potish_Max_Num; i++)
		{
			if (m_allButtons[i] != null) 
			{
				// The index passed to UIEventListener.Get comes back as iIndex in the handler.
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
				m_allButtonPos[i] = m_allButtons[i].transform.position;				
			}
		}
		
		for (int j = 0; j < Auto_Item_Max; j++)
		{
			if (m_AutoItemBut[j] != null) 
			{
				UIEventListener.Get(m_AutoItemBut[j], j).onClickIndex += TriggerAutoItemEvent;		
			}			
		}
	}
	
	void OnDestroy()
	{
		for (int i = 0; i < Potish_Max_Num; i++)
		{
			if (m_allButtons[i] != null) 
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;			
			}
		}		
	}
	
	private void TriggerButtonEvent(GameObject go, int iIndex)
	{
		m_iIndex = iIndex;
		// Each pair of slots shares one potion type; any other index still sets m_iIndex but opens
		// no list.
		switch (iIndex)
		{
		case Role_Hp_Set:
		case Role_Hp_set02:
			m_eType = EIsType.EIS_SLOW_HP;
			LoadAsset();
			break;
		case Role_Mp_set:
		case Role_Mp_set02:
			m_eType = EIsType.EIS_SLOW_MP;
			LoadAsset();
			break;
		case YongBing_Hp_set:
		case YongBing_Hp_set02:
			m_eType = EIsType.EIS_PET_SLOW_HP;
			LoadAsset();
			break;
		default:
			break;
		}
	}
	
	private void TriggerAutoItemEvent(GameObject go, int iIndex)
	{
		if (go == null)
		{
			return;
		}
		
		UIToggle uiToggle = go.GetComponent<UIToggle>();
		if (uiToggle != null)
		{
            // Below level 25, every toggle except EZiDong (index 0) is forced off before storing,
            // so the saved setting is false.
            if (iIndex > 0 && CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 25)
			{	
				uiToggle.value = false;
			}
			
			IcSystemConfig.GiveItemSet(iIndex, uiToggle.value);
		}
	}
	
	/// <summary>
	/// Opens the embedded m_itemPanel filtered to the given type, with the slot's current item
	/// preselected; out-of-range indices are ignored.
	/// </summary>
	private void SetItemPanel(EIsType eType, int iIndex)
	{
		if (iIndex < 0 || iIndex > Potish_Max_Num - 1)
		{
			return;
		}
		
		if (m_itemPanel != null)
		{
			m_itemPanel.gameObject.SetActive(true);
			m_itemPanel.SetItems(EFilterType.EFT_EType, eType, m_currentObj[iIndex], (int) EItemClassifyType.EICT_Prop, false, 0, 0);	
		}	
	}
	
	private void InitPlayerPrefs()
	{
		for (int i = 0; i < Potish_Max_Num; i++)
		{
			if (m_allProgress[i] != null)
			{
				// Thresholds are stored as whole percentages; for example, 30 becomes a bar value
				// of 0.3.
				float value = IcSystemConfig.PotionSetGet(i) / 100.0f;
				m_allProgress[i].value = (value);
			}
			
			m_saveItemId[i] = IcSystemConfig.PotionItemGet(i);
			
			// Reuses OnScrollBar for each slot to clamp the restored value, rewrite the stored
			// percentage and refresh the label; a stored 5 shows as 0.1 and is saved back as 10.
			m_iDoScrollIndex = i;
            OnScrollBar();
		}
		
		// Only the first Auto_Item_Max - 2 toggles, indices 0 to 4 (EZiDong through EType2), are
		// restored here.
		for (int j = 0; j < Auto_Item_Max - 2; j++)
		{
			if (m_AutoItemBut[j] != null) 
			{
				UIToggle but = m_AutoItemBut[j].GetComponent<UIToggle>();
				if (but != null)
				{
					but.value = IcSystemConfig.GiveItemGet(j);
				}
			}		
		}	
	}
	
	void Start ()
	{
		// Order matters: InitSelItem needs the saved ids from InitPlayerPrefs and the button
		// positions from InitButtons, and the slider handlers are attached only after the restored
		// values are set.
		InitPlayerPrefs();
		InitButtons();
		InitSliderBar();
		
		InitLanguage();
		
		InitSelItem();
	}

	private void InitLanguage()
	{
		transform.FindChild("bgs/zhujue/Label").GetComponent<UILabel>().text = Language.Get("Sys_Potion_1");
		transform.FindChild("bgs/yongbin/Label").GetComponent<UILabel>().text = Language.Get("Sys_Potion_2");

		for (int i = 0; i < m_allProgress.Length; i ++)
		{
			// Expects each bar to be assigned and its parent to have a child label named useTip.
			m_allProgress[i].transform.parent.FindChild("useTip").GetComponent<UILabel>().text = Language.Get("Tips_IsMax");
		}
	}
	
	private void InitSelItem()
	{
		if (m_slotParent == null)
		{
			return;
		}
		
		if (m_itemSlot == null)
		{
			m_itemSlot = IcCommonUIManager.Instance.GetAsyncPrefabs(string.Format("{0}{1}", "ui/window/", "backpackpanel/itemSlot.prefab"));	
		}
		
		// If the slot prefab isn't available, the method returns here and no icons are restored.
		if (m_itemSlot == null)
		{
			return;
		}

        CIsContainer backPack = CGameWorld.MainRole().GetBackPack();
        if (backPack == null)
        {
            return;
        }
		
		for (int i = 0; i < Potish_Max_Num; i++)
		{
			int typeId = m_saveItemId[i];
			
			CIsObject cObj = backPack.QueryItemByTypeId(typeId);
			
			// A saved potion no longer in the backpack empties the slot both here and in
			// IcSystemConfig.
			if (cObj == null)
			{
				m_saveItemId[i] = 0;
                IcSystemConfig.PotionItemSet(i, 0);
                continue;
			}

			m_currentObj[i] = cObj;
			
			if (m_potionObjs[i] == null)
			{
				// Restored icons go under m_slotParent at the button's recorded world position,
				// whereas UpdateItemState parents new icons to the button itself.
				m_potionObjs[i] = CUtil.AddChild(m_slotParent, m_itemSlot);
				m_potionObjs[i].transform.position = m_allButtonPos[i];
			}
			
			if (m_potionObjs[i] != null)
			{
				IcSlot icSlot = m_potionObjs[i].GetComponent<IcSlot>();
				if (icSlot != null)
				{
					icSlot.ServedObj = cObj;
					icSlot.IsEnable = false;

                    if (CGameWorld.MainRole().GetBackPack() != null)
                    {
                        icSlot.Num = CGameWorld.MainRole().GetBackPack().Count(typeId);
                    }
				}
			}
		}
	}
	
	/// <summary>
	/// Refreshes slots after a change to pObj's item: slots with id 0 are cleared and their icons
	/// destroyed, and a slot holding pObj's type id shows the new backpack count, or is emptied
	/// when that count reaches 0.
	/// </summary>
	public void UpdatePotishNum(CIsObject pObj)
	{
		if (pObj == null)
		{
			return;
		}
		
		CIsData data = pObj.QueryData();
		if (data == null)
		{
			return;
		}

        for (int i = 0; i < Potish_Max_Num; i++)
		{
			int typeId = m_saveItemId[i];
            if (typeId == 0)
            {
                m_saveItemId[i] = 0;
                IcSystemConfig.PotionItemSet(i, 0);

                CUtil.Destroy(m_potionObjs[i]);
                m_potionObjs[i] = null;
                continue;
            }


            if (pObj.QueryItem().m_iItemID == typeId)
			{
				
				GameObject obj = m_potionObjs[i];
				
				if (obj != null)
				{
					IcSlot icSlot = obj.GetComponent<IcSlot>();
					
					if (icSlot != null)
					{                        
						int inum1 = CGameWorld.MainRole().GetBackPack().Count(typeId);
						
						if (inum1 > 0)
						{
							icSlot.Num = inum1;
						}
						else
						{
							icSlot.ServedObj = null;
							
							m_saveItemId[i] = 0;
                            IcSystemConfig.PotionItemSet(i, 0);

                            CUtil.Destroy(m_potionObjs[i]);
                            m_potionObjs[i] = null;
						}
					}
				}	
			}
		}
	}
	
	public void SetSelItem(CIsObject cObj)
	{
		UpdateItemState(cObj, true);
	}
	
	public void CanCelItem(CIsObject cObj)
	{
		UpdateItemState(cObj, false);
	}
	
	/// <summary>
	/// Compares by reference, so a different object of the same item type does not count as
	/// selected.
	/// </summary>
	public bool IsSelectPotish(CIsObject cObj)
	{
		if (cObj == null)
		{
			return false;
		}	
		
		for (int i = 0; i < Potish_Max_Num; i++)
		{
			if (m_currentObj[i] != null && m_currentObj[i] == cObj)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void LoadAsset()
	{
		// The first call adds an IcAsyncAssetUI to m_listParent, and the list is shown from
		// OnCallBack once loading finishes; later calls reuse the cached prefab.
		if (m_selItemInfoPrefab == null)
		{
			IcAsyncAssetUI asset = m_listParent.AddComponent<IcAsyncAssetUI>();
			if (asset != null)
			{
				asset.AddCallBack(OnCallBack);
				asset.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
			}			
		}
		else
		{
			ShowItemList();
		}
	}
	
	private void OnCallBack(UnityEngine.Object asset)
	{
		// A non-GameObject asset leaves the prefab null, and ShowItemList then returns without
		// showing anything.
		m_selItemInfoPrefab = asset as GameObject;
		ShowItemList();
	}
	
	private void ShowItemList()
	{
		if (m_iIndex < 0 || m_iIndex > Potish_Max_Num - 1)
		{
			return;
		}
		
		if (m_listParent == null || m_selItemInfoPrefab == null)
		{
			return;
		}
		
		m_selCobj = m_currentObj[m_iIndex];
		
		// Clears the previous list so only one selection panel exists, then registers
		// UpdateItemState so that choices made in it apply to slot m_iIndex.
		CUtil.DeleteAllChildren(m_listParent);
		GameObject item = CUtil.AddChild(m_listParent, m_selItemInfoPrefab);

        if (item == null)
        {
            return;
        }
		
		IcSelectItemPanel comp = item.GetComponent<IcSelectItemPanel>();
		if (comp != null)
		{
			comp.SetItems(m_filter, m_eType, m_selCobj, (int) EItemClassifyType.EICT_Prop, false, 0, 0);
			comp.AddCallBack(UpdateItemState);
		}	
	}
	
	/// <summary>
	/// Selecting stores the object and its item type id for slot m_iIndex, in memory and in
	/// IcSystemConfig, and creates or updates its icon; deselecting stores 0 and destroys the icon.
	/// Unless an early check returns, m_itemPanel is hidden at the end.
	/// </summary>
	private void UpdateItemState(CIsObject cObj, bool bSel)
	{
		if (m_slotParent == null)
		{
			return;
		}
		
		if (m_itemSlot == null)
		{
			m_itemSlot = IcCommonUIManager.Instance.GetAsyncPrefabs(string.Format("{0}{1}", "ui/window/", "backpackpanel/itemSlot.prefab"));	
		}
		
		if (m_itemSlot == null)
		{
			return;
		}
		
		if (m_iIndex < 0 || m_iIndex > Potish_Max_Num - 1)
		{
			return;
		}
		
		if (cObj == null)
		{
			return;
		}
		
		CIsItem item = cObj.QueryItem();
		if (item == null)
		{
			return;
		}
		
		m_currentObj[m_iIndex] = bSel ? cObj : null;

        int typeId = bSel ? item.m_iItemID : 0;
		m_saveItemId[m_iIndex] = typeId;
        IcSystemConfig.PotionItemSet(m_iIndex, typeId);
		
		if (m_currentObj[m_iIndex] != null)
		{
			if (m_potionObjs[m_iIndex] == null)
			{
				m_potionObjs[m_iIndex] = CUtil.AddChild(m_allButtons[m_iIndex], m_itemSlot);
				m_potionObjs[m_iIndex].transform.localPosition = Vector3.zero;
			}
			
			if (m_potionObjs[m_iIndex] != null)
			{
				IcSlot icSlot = m_potionObjs[m_iIndex].GetComponent<IcSlot>();
				if (icSlot != null)
				{
					icSlot.ServedObj = cObj;
					icSlot.IsEnable = false;

                    if (CGameWorld.MainRole().GetBackPack() != null)
                    {
                        icSlot.Num = CGameWorld.MainRole().GetBackPack().Count(item.m_iItemID);
                    }
				}
			}	
		}
		else
		{
			if (m_potionObjs[m_iIndex] != null)
			{
                CUtil.Destroy(m_potionObjs[m_iIndex]);
                m_potionObjs[m_iIndex] = null;
			}
		}
		
		if (m_itemPanel != null)
		{
            m_itemPanel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Each bar needs its own parameterless handler because the onChange callback carries no slot
	/// index; each wrapper sets m_iDoScrollIndex and calls OnScrollBar.
	/// </summary>
	private void InitSliderBar()
	{		
        if (m_allProgress[Role_Hp_Set] != null)
		{
            EventDelegate.Add(m_allProgress[Role_Hp_Set].onChange, OnScrollBar1);
		}
		
        if (m_allProgress[Role_Hp_set02] != null)
		{
			EventDelegate.Add(m_allProgress[Role_Hp_set02].onChange, OnScrollBar2);
		}
		
        if (m_allProgress[Role_Mp_set] != null)
		{
			EventDelegate.Add(m_allProgress[Role_Mp_set].onChange, OnScrollBar3);
		}
		
        if (m_allProgress[Role_Mp_set02] != null)
		{
			EventDelegate.Add(m_allProgress[Role_Mp_set02].onChange, OnScrollBar4);
		}
		
        if (m_allProgress[YongBing_Hp_set] != null)
		{
            EventDelegate.Add(m_allProgress[YongBing_Hp_set].onChange, OnScrollBar5);
		}
		
        if (m_allProgress[YongBing_Hp_set02] != null)
		{
			EventDelegate.Add(m_allProgress[YongBing_Hp_set02].onChange, OnScrollBar6);
		}	
	}
	
	private void OnScrollBar1()
	{
        m_iDoScrollIndex = Role_Hp_Set;
        OnScrollBar();
	}
	
	private void OnScrollBar2()
	{
		m_iDoScrollIndex = Role_Hp_set02;
		OnScrollBar();		
	}
	
	private void OnScrollBar3()
	{
		m_iDoScrollIndex = Role_Mp_set;
		OnScrollBar();	
	}
	
	private void OnScrollBar4()
	{
		m_iDoScrollIndex = Role_Mp_set02;
		OnScrollBar();	
	}
	
	private void OnScrollBar5()
	{
		m_iDoScrollIndex = YongBing_Hp_set;
		OnScrollBar();	
	}
	
	private void OnScrollBar6()
	{
		m_iDoScrollIndex = YongBing_Hp_set02;
		OnScrollBar();	
	}
	
	private void OnScrollBar()
	{
		int iIndex = m_iDoScrollIndex;
		
		if (iIndex < 0 || iIndex >= Potish_Max_Num)
		{
			return;
		}
		
		if (m_allProgress[iIndex] == null)
		{
			return;
		}
		
		// Values below 0.1 are raised to 0.1, so the lowest threshold is 10 percent.
		if (m_allProgress[iIndex].value < 0.1f)
		{
			m_allProgress[iIndex].value = 0.1f;	
		}
		
		float fValue = m_allProgress[iIndex].value;		

        // Converts to a rounded percentage: 0.374 gives 37.9, which truncates to 37, while 0.375
        // gives 38.
        int val = (int) (((fValue * 100) + 0.5f));
		
        IcSystemConfig.PotionSet(iIndex, val);
		
        if (m_scrollLabs[iIndex] != null)
		{
            // MP slots label the threshold with MP; role and pet HP slots use HP.
            if (iIndex == Role_Mp_set || iIndex == Role_Mp_set02)
			{
				m_scrollLabs[iIndex].text = string.Format(Language.Get("TextLowTo"), "MP", val);
			}
			else
			{
				m_scrollLabs[iIndex].text = string.Format(Language.Get("TextLowTo"), "HP", val);
			}	
		}	
	}
	
}
