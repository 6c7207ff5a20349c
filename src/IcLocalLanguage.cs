using UnityEngine;

/// <summary>
/// Sets the label on this object from the localization key when it starts.
/// </summary>
public class IcLocalLanguage : MonoBehaviour {

	public string key;

	// Use this for initialization
	void Start () 
	{
		gameObject.GetComponent<UILabel>().text = Language.Get(key);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
