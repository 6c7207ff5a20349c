/*
 * Hooks a click handler to an optional button and closes this tip when that button is clicked. If
 * there is no current guide, or its id is 1 or less, it also asks the new-guide manager, if one
 * exists, to show its aide info.
 */
using UnityEngine;

public class IcGuideTipUI : MonoBehaviour {

    [SerializeField]
    private GameObject m_intoButton;

	void Start(){

        InitButtons();
    }

    void InitButtons()
    {
        //设置是否任务引导
        if(m_intoButton != null)
        {
            // The handler is assigned, not added, so it replaces any onClick already on that
            // button.
            UIEventListener.Get(m_intoButton).onClick = OnTriggerIntoButton;
        }
    }

    void OnTriggerIntoButton(GameObject go)
    {
        stGuide newGuide = CGameWorld.GetGuideManager().StGuide;
        // With no active guide, the aide info is shown and the tip closes early. With a guide
        // whose id is above 1, only the tip closes.
        if (newGuide == null)
        {
            if (IcNewGuideManagerUI.Instance != null)
                IcNewGuideManagerUI.Instance.SetAideInfo();
            gameObject.SetActive(false);
            return;
        }
        if (newGuide.m_iId <= 1)
        {
            if (IcNewGuideManagerUI.Instance != null)
                IcNewGuideManagerUI.Instance.SetAideInfo();
        }
        gameObject.SetActive(false);
    }
}
