/*
 * On a press, computes the panel's constrain offset for the scroll bounds. If that offset's y is
 * negative, ishuojia is false and the consignment line's isfasong is set, it calls ZaiciShousuo.
 */
using UnityEngine;

public class IcRefreshlist : MonoBehaviour {
    public bool ishuojia = false;
    public UIPanel panel;
    public UIScrollView view;
    // Use this for initialization
    void Start () {
        
    }

    void OnPress(bool pressed)
    {
        Vector3 constraint = panel.CalculateConstrainOffset(view.bounds.min, view.bounds.max);
        if (constraint.y < 0 && !ishuojia)
        {
            if (IcConsignmentline.Instance && IcConsignmentline.Instance.isfasong)
                IcConsignmentline.Instance.ZaiciShousuo();
        }
        else
        {
        }
    }
}
