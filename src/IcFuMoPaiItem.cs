/*
 * Flips one card between its back and face objects; ShowPaiFore(true) shows the face, and the
 * default false shows the back.
 */
using UnityEngine;

public class IcFuMoPaiItem : MonoBehaviour {

    //反面
    [SerializeField]
    private GameObject m_backObj;
    //正面
    [SerializeField]
    private GameObject m_foreObj;

    public void ShowPaiFore(bool bShow = false) {
        if (null != m_backObj) {
            m_backObj.SetActive(!bShow);
        }
        if (null != m_foreObj) {
            m_foreObj.SetActive(bShow);
        }
    }
}
