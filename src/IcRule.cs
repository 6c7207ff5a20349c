/*
 * Shows a rules popup whose text and title come from two static strings set beforehand; Awake
 * registers the close button and fills the labels, and Open refills them.
 */
using UnityEngine;

public class IcRule : MonoBehaviour
{
    public static string guizeStr = null;
    public static string m_titleStr;

    public UILabel guizeLabe;
    public UILabel m_TitleLab;

    public GameObject button;

    static IcRule instance;

    public static IcRule Instance
    {
        get { return IcRule.instance; }
    }

    void Awake()
    {
        IcRule.instance = this;
        // Clicking only deactivates the popup, so calling Open again refreshes its labels.
        UIEventListener.Get(button, 0).onClickIndex += new UIEventListener.VoidDelegateIndex(onClick);
        Open();
    }

    public void Open()
    {
        guizeLabe.text = guizeStr;
        m_TitleLab.text = m_titleStr;
    }

    void onClick(GameObject obj, int index)
    {
        this.gameObject.SetActive(false);
    }
}
