/*
 * Shows one affect entry as a background, a picture, a level and a description. SetLevel and
 * SetDescription fill in the two texts. Setting trigger recolours all four widgets at once, so the
 * entry looks either triggered or untriggered.
 */
using UnityEngine;

public class IcAffectDisplay : MonoBehaviour
{
    [SerializeField]
    private UISprite m_background = null;
    [SerializeField]
    private UISprite m_picture = null;
    [SerializeField]
    private UILabel m_level = null;
    [SerializeField]
    private UILabel m_description = null;
    // 是否已经获得
    private bool m_trigger = false;

    public void SetLevel(int level)
    {
        if (m_level != null)
        {
            m_level.text = level.ToString();
        }
    }

    public void SetDescription(string strDesc)
    {
        if (m_description != null)
        {
            m_description.text = strDesc;
        }
    }

    public bool trigger
    {
        get
        {
            return m_trigger;
        }
        set
        {
            m_trigger = value;
            if (m_background != null)
            {
                // Each widget has one colour for the triggered state and another for the
                // untriggered state. The level label turns red when triggered. Any widget not
                // assigned in the inspector is skipped rather than failing.
                Color color = m_trigger ? IcColorDB.GetColor(10, 120, 115, 255) : IcColorDB.GetColor(75, 23, 7, 255);
                m_background.color = color;
            }

            if (m_picture != null)
            {
                Color color = m_trigger ? Color.white : Color.gray;
                m_picture.color = color;
            }

            if (m_level != null)
            {
                Color color = m_trigger ? Color.red : IcColorDB.GetColor(163, 142, 142, 255);
                m_level.color = color;
            }

            if (m_description != null)
            {
                Color color = m_trigger ? IcColorDB.GetColor(255, 217, 4, 255) : IcColorDB.GetColor(163, 142, 142, 255);
                m_description.color = color;
            }
        }
    }
}
