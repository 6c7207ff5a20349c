using UnityEngine;

/// <summary>
/// Guide step holder for editing; m_guidePath and the flags are not read by any code here.
/// </summary>
public class IcGuideEditorStep : MonoBehaviour
{
    bool m_bCalculatePath = false;
    public Transform m_guidePrefab = null;
    public string m_guidePath = null;
    
    public bool m_bRefresh = false; //编辑状态值是否更新
    // Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}



}
