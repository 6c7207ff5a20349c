/*
 * Ends the active new-player guide as soon as this object receives a drag.
 */
using UnityEngine;

public class IcGuideDragUI : MonoBehaviour
{
    void OnDrag(Vector2 delta)
    {
        if(CGameWorld.GetGuideManager().IsInNewGuide)
        {
            CGameWorld.GetGuideManager().HandleGuideEnd();
        }
    }
}
