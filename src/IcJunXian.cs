/*
 * Shows the sprite jun_1 to jun_16 for an index from 1 to 16, and hides the object for any other
 * index.
 */
using UnityEngine;

// 君主指示光效

public class IcJunXian : MonoBehaviour
{
	void Start () 
	{
		
	}
	public void SetInfo(int iIndex)
	{
		if (iIndex < 1 || iIndex >= 17)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			UISprite sp = GetComponent<UISprite>();
			if(sp != null)
			{
				sp.spriteName = "jun_" + iIndex;
			}
		}
	}
}
