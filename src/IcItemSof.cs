/*
 * Fills one row with an item's quality name, class and use level, shows a new copy of the item in
 * a slot, and keeps a countdown label.
 */
using UnityEngine;

public class IcItemSof : MonoBehaviour {
	
	public int m_dataId;

	public int m_itime;

	public UILabel m_data;

	public IcSlot m_icSlot;

	public UILabel m_time;
	
	public Transform m_tranpa;

	public void Valuation(int propId, int quality)
	{
		// Zero, negative or unknown ids return early and leave the labels unchanged.
		if(propId <= 0)
		{
			return;
		}
		m_dataId = propId;

		CIsItem cis = CGameWorld.GetItemManager().Search(propId);
		if(cis == null)
		{
			return;
		}
		string classnames = CGameWorld.GetUIDataManager().GetRolePhyle(cis.m_iMetier, true);
		// For example, quality name X, class Y and level 20 give "X（Y Lv.20）".
		m_data.text = string.Format("{0}（{1} Lv.{2}）", cis.QualityName, classnames, cis.m_iUseLvl);
		CIsItem itemObj = CGameWorld.GetItemManager().Search(propId);
		if(itemObj == null)
		{
			return;
		}
		
		GameObject gridPre = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		if(m_icSlot == null)
		{
			GameObject gameObject = AddIcon(m_tranpa, gridPre);
			m_icSlot = gameObject.GetComponent<IcSlot>();
		}
		CIsObject cObj = new CIsObject();
		if(cObj.BCreateCIsObject(itemObj) == true)
		{
			
			// The given quality is written as attribute 2 of the new copy before the slot shows
			// it.
			cObj.QueryData().SetAttr(2, quality);
			m_icSlot.ServedObj = cObj; 
			
		}
	}
	public void SetTime(int time)
	{
		m_itime = time;
		m_time.text = time.ToString();
	}
	public void Subtract()
	{
		m_itime--;
		m_time.text = m_itime.ToString();
	}
	GameObject AddIcon(Transform paren, GameObject obj)
	{
		GameObject gameObject = GameObject.Instantiate(obj);
		gameObject.transform.parent = paren.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		
		return gameObject;
	}
}
