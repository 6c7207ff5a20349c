/*
 * Holds serialized references to a dialog's label, background sprite and arrow sprite and returns
 * them through getters; Start and Update do nothing.
 */
using UnityEngine;

public class IcHudDialog : MonoBehaviour
{
    [SerializeField]
    private UILabel m_dialog;
    [SerializeField]
    private UISprite m_dialogBg;
    [SerializeField]
    private UISprite m_dialogArrow;

	// Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public UILabel GetDialog()
    {
        return m_dialog;
    }

    public UISprite GetDialogBg()
    {
        return m_dialogBg;
    }

    public UISprite GetDialogArrow()
    {
        return m_dialogArrow;
    }
}
