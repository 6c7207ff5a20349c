/*
 * Registers itself as IcCommonUIManager's opActivityConBuy from Start until OnDestroy, and calls
 * UpdateInfo whenever it is enabled.
 */
using UnityEngine;

public class IcOpActivityConBuy : MonoBehaviour {
	[SerializeField]
	GameObject m_allItems;
	
	// Use this for initialization
	public void Start () 
	{
		IcCommonUIManager.Instance.opActivityConBuy = this;
		
	}
	
	public void OnDestroy () 
	{
		IcCommonUIManager.Instance.opActivityConBuy = null;
	}
	
	public void OnEnable()
	{
		UpdateInfo();
	}
	
	public void UpdateConBuy(int iIndex)
	{
	}
	
	public void UpdateInfo()
	{
	}
	
	private void Clear()
	{
		CUtil.DeleteAllChildren(m_allItems);
	}
}
