/*
 * A tooltip panel that shows a name and description chosen through static fields before it wakes.
 * Type id 0 uses m_strName and m_strMiaosu; any other id takes both from the matching role
 * template. Clicking obj hides the panel.
 */
using UnityEngine;

public class IcTops : MonoBehaviour 
{
	public UILabel 		m_name = null;
	public static string m_strName = null;
	public UILabel 		m_miaosu = null;
	public static string m_strMiaosu;
	
	public GameObject   obj;
	
	private static IcTops instance;
	public static IcTops Instance
	{
		get{ return instance; }
	}
	
	public static int m_typeId = 0;
	private void Awake()
	{
		instance = this;
		Open();
		UIEventListener.Get(obj, 0).onClickIndex += ButtonEvent;
	}
	
	public void Open()
	{
		if(m_typeId == 0)
		{
			this.gameObject.SetActive(true);
			m_name.text = m_strName;
			m_miaosu.text = m_strMiaosu;
		}
		else
		{
			IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_typeId);
			// When no template matches, the panel keeps its current active state and texts.
			if(roleInfo == null)
				return;
			this.gameObject.SetActive(true);
			m_name.text = roleInfo.GetName();
			m_miaosu.text = roleInfo.GetDesc();
		}
	}
	
	private void ButtonEvent(GameObject go, int iIndex)
	{
		this.gameObject.SetActive(false);
	}
}
