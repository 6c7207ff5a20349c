/*
 * Singleton window that fills an IcMercenaryBuying view from the static m_roleID on wake and can
 * place a skill tooltip.
 */
using UnityEngine;

public class IcLegatusIconUI : MonoBehaviour 
{
	[SerializeField]
	private IcMercenaryBuying m_MercenaryBuying;
	[SerializeField]
	private GameObject m_close; 
	[SerializeField]
	private UILabel m_skillDescribe;
	private static IcLegatusIconUI instance;
	static public IcLegatusIconUI Instance
	{
		get{ return instance; }
	}

	/// <summary>
	/// Read only once in Awake, so it must be set before the window is created.
	/// </summary>
	static public int m_roleID = 0;
	
	void Awake()
	{
		instance = this;
		m_MercenaryBuying.Valuation(m_roleID,0);
		UIEventListener.Get(m_close, 0).onClickIndex += this.onClickButtons;
	}

	public void showTips(Vector3 place,string describe,bool isopen)
	{
		m_skillDescribe.gameObject.SetActive(isopen);
		m_skillDescribe.text = describe;
		m_skillDescribe.transform.position = place;
		// The text is placed at the world point, then offset by (-180, 80, -100) in local space.
		m_skillDescribe.transform.localPosition += new Vector3(-180,80,-100);
	}

	private void onClickButtons(GameObject go,int iIndex)
	{

			IcCommonUIManager.Instance.DeleteWindow("LegatusIconUI",false);
	}
}
