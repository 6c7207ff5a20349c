using UnityEngine;

/// <summary>
/// The highlight a fight guide step puts on its control (IcNewGuideFightUI): a frame sized to the
/// control and the finger that shows how to use it.
/// </summary>
public class IcSelectedIdentificationUI : MonoBehaviour
{
    [SerializeField]
    private UIWidget m_frame;
    [SerializeField]
    private GameObject[] m_fingers = new GameObject[0];

    public void SetEffect(int iWidth, int iHeight, int iFingerId)
    {
        if (m_frame != null)
        {
            m_frame.width = iWidth;
            m_frame.height = iHeight;
        }
        // Finger ids are 1-based; the other fingers are hidden.
        for (int i = 0; i < m_fingers.Length; i++)
        {
            if (m_fingers[i] != null)
            {
                m_fingers[i].SetActive(i == iFingerId - 1);
            }
        }
    }
}
