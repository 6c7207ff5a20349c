/*
 * Drives a singleton inlay window. It shows one chosen CIsObject in an item slot and spreads that
 * object's end attributes over an array of IcFujiaShuxin rows. Awake localizes the labels, wires
 * the buttons and starts an asynchronous load of the prefab from which both item-selection panels
 * are later built. The first panel picks the object and refills every row through valuation. The
 * second is opened by a row through OpenBaoshi and hands its pick back to that row. Both panels
 * depend on m_selItemInfoPrefab, which is set only once the load calls OnCallBack.
 */
using System;
using UnityEngine;
public class IcInlayUI : MonoBehaviour
{
	/// <summary>
	/// Click indexes registered in Awake are matched against these values; OnClick handles only the
	/// first two.
	/// </summary>
	public enum Button
	{
		But_Xuanzhe,
		But_Close,
		But_Max,
	}
	
	public CIsObject m_cisObject;
	[SerializeField]
	private Transform m_slotPa;
	[SerializeField]
	private UITexture m_Setting;
	/// <summary>
	/// Row that last called OpenBaoshi; OnSelBaoshiCallBack forwards the chosen item to it.
	/// </summary>
	private IcFujiaShuxin m_dangqianfujia;
	[SerializeField]
	private UILabel[] m_languageList = new UILabel[2];
	private bool m_isToLoad;
	[SerializeField]
	private string m_assetPath;
	[SerializeField]
	private GameObject m_listParent;
	private GameObject m_selItemInfoPrefab = null;
	
	[SerializeField]
	private GameObject[] m_Button = new GameObject[2];
	[SerializeField]
	private IcFujiaShuxin[] m_Fujiashuxin = new IcFujiaShuxin[4];
	private IcSelectItemPanel m_itemPanel;
	private IcSelectItemPanel m_baoshiPanel;
	private IcSlot m_slot;
	static private IcInlayUI instance = null;
	static public IcInlayUI Instance
	{
		get { return instance; }
	}
	
	void Awake()
	{	
		
		// When GetTmpPic returns false, OnDestroy unloads the texture itself.
		m_isToLoad = MyTxtResources.GetTmpPic("uipic/topUp/bg_019", m_Setting);
		for (int i = 0; i < m_languageList.Length; i++)
		{
			m_languageList[i].text = Language.Get("InlayUI_" + i );
		}
		instance = this;
		for(int i = 0;i < m_Button.Length;i++)
		{
			if(m_Button[i])
			{
				// Each non-null button registers with its array index, which OnClick compares
				// against the Button values.
				UIEventListener.Get(m_Button[i], i).onClickIndex += this.OnClick;
			}
		}		
		LoadAsset();
	}
	public void valuation(CIsObject cObj)
	{
		if (cObj == null)
			return;

		m_cisObject = cObj;

		// The slot is instantiated once and reused for later objects.
		if( m_slot == null)
		{
			GameObject go = AddIcon(m_slotPa);
			m_slot = go.GetComponent<IcSlot>();
		}
		m_slot.gameObject.SetActive(true);
        m_slot.ServedObj = m_cisObject;

		// Row i receives attribute i, its own index and the object's m_iEquidIn.
		for (int i = 0; i < m_cisObject.m_oData.m_endAttr.Length; i++)
		{
			m_Fujiashuxin[i].valuation(m_cisObject.m_oData.m_endAttr[i], i, cObj.m_oData.m_iEquidIn);
		}
        
	}
	void LoadAsset()
	{
		if(m_selItemInfoPrefab == null)
		{
			IcAsyncAssetUI asy = m_listParent.AddComponent<IcAsyncAssetUI>();
			if(asy != null)
			{
				asy.AddCallBack(OnCallBack);
				asy.AsyncLoadUIAsset(m_listParent, m_assetPath, "prefab");
			}
		}
	}
	private void OnCallBack(UnityEngine.Object asset)
	{
		m_selItemInfoPrefab = asset as GameObject;
	}
	private void OnClick(GameObject obj,int index)
	{
		switch(index)
		{
		case (int)Button.But_Xuanzhe:
			// Built once and reused; if AddChild yields null, nothing opens.
			if (m_itemPanel == null)
			{
				GameObject parent = gameObject;
				GameObject selItemInfo = CUtil.AddChild(parent, m_selItemInfoPrefab );
				if (selItemInfo == null)
				{
					return;
				}
				m_itemPanel = selItemInfo.GetComponent<IcSelectItemPanel>();
				m_itemPanel.AddCallBack(OnSelItemCallBack);
			}
			if (m_itemPanel != null)
			{
				m_itemPanel.gameObject.SetActive(true);
				m_itemPanel.SetItems(EFilterType.EFT_XQ_Xiangqian, EIsType.EIS_Error, null, 1, false, 0, 0);	
			}
			break;
		case (int)Button.But_Close:
			// Closing also clears the manager's recorded object and role.
			IcCommonUIManager.Instance.DeleteWindow("InlayUI");
			IcCommonUIManager.Instance.m_czRecordCobj = null;
			IcCommonUIManager.Instance.m_czRecordRole = null;
			break;
		}
	}
	public void OpenBaoshi(IcFujiaShuxin fujiashuxing)
	{
		// Without a chosen object, only a message is shown and no panel opens.
		if(m_cisObject == null)
		{
			IcMessageQueue.PushMessage(Language.Get("SelectDevice"));
			return;
		}
		// Stored before the panel opens so that the later callback reaches this row.
		m_dangqianfujia = fujiashuxing;
		if (m_baoshiPanel == null)
		{
			GameObject parent = gameObject;
			GameObject selItemInfo = CUtil.AddChild(parent, m_selItemInfoPrefab );
		
			if (selItemInfo == null)
			{
				return;
			}
			m_baoshiPanel = selItemInfo.GetComponent<IcSelectItemPanel>();
			m_baoshiPanel.AddCallBack(OnSelBaoshiCallBack);
		}
		if (m_baoshiPanel != null)
		{
			m_baoshiPanel.gameObject.SetActive(true);
			m_baoshiPanel.SetItems(EFilterType.EFT_XQ_Baoshi, EIsType.EIS_Stuff_ATTR, null, 1, false, 0, 0);	
		}
	}
	void OnSelBaoshiCallBack(CIsObject cObj, bool bSel)
	{
		m_dangqianfujia.OnSelItemCallBack(cObj);
	}
	private void OnSelItemCallBack(CIsObject cObj, bool bSel)
	{
		// Rows drop their held items before the new object refills them.
		for (int i = 0; i < m_Fujiashuxin.Length; i++)
		{
			m_Fujiashuxin[i].m_cObj = null;
		}
		valuation(cObj);
	}
	GameObject AddIcon(Transform paren)
	{
		GameObject gridPre = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		GameObject gameObject = GameObject.Instantiate(gridPre);
		gameObject.transform.parent = paren.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		
		return gameObject;
	}
	void OnDestroy()
	{
		
		if(m_Setting != null)
		{
			if(!m_isToLoad)
			{
				Resources.UnloadAsset(m_Setting.mainTexture);
			}
			m_Setting.mainTexture = null;
			m_Setting = null;
		}

	}
}
