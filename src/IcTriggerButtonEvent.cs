using UnityEngine;

/// <summary>
/// 挂子各个按钮上，触发OnRole事件
/// </summary>
public class IcTriggerButtonEvent : MonoBehaviour {

    [SerializeField]
    GameObject m_activityPrefab;

    /// <summary>
    /// Passed to the manager's onRole handler with the prefab; -1 is the default when nothing is
    /// set.
    /// </summary>
    [SerializeField]
    int m_activityIndex = -1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Does nothing if no handler is registered on the manager.
	/// </summary>
	void OnClick()
	{
        if (IcCommonUIManager.Instance.onRole != null)
		{
			IcCommonUIManager.Instance.onRole(m_activityIndex, m_activityPrefab);
		}
	}

    /// <summary>
    /// 获取预设体，用于将预设体传递给相应数据管理类
    /// </summary>
    /// <returns></returns>
    public GameObject GetPrefab() {
        return m_activityPrefab;
    }
}
