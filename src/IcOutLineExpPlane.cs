/*
 * Shows a message dialog whose body is the static m_StrInfo, which must be set before Start runs.
 * Closing clears the manager's m_czRecordCobj and m_czRecordRole and deletes the window.
 */
using UnityEngine;

public class IcOutLineExpPlane : MonoBehaviour {

	[SerializeField]
	private UILabel 	m_info;

	[SerializeField]
	private GameObject	m_Close;

	//描述信息
	public static string m_StrInfo = string.Empty;

	void Start () {
        InitButtons();
        InitLabs();
	}

    void InitButtons()
    {
		UIEventListener.Get(m_Close, -1).onClick += this.CloseClick;
    }

    void InitLabs()
    {
       // The title label is found by the child path "bgs/labs", and the button label sits on
       // m_Close itself.
       UILabel titlelab = transform.FindChild("bgs/labs").GetComponent<UILabel>();
		titlelab.text = Language.Get("TextOutLineTitle");
		
		UILabel btnlab = m_Close.GetComponent<UILabel>();
		btnlab.text = Language.Get("OK");

		m_info.text = m_StrInfo;
    }

    void CloseClick(GameObject go)
    {
        if (go == null ) return;

        IcCommonUIManager.Instance.m_czRecordCobj = null;
        IcCommonUIManager.Instance.m_czRecordRole = null;
		IcCommonUIManager.Instance.DeleteWindow("OutLineExpPlane");
    }
	
	void Update () {
	
	}
}
