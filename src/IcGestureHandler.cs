using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game world's gesture component (CGameWorld.GetGestureHandler). It recognises a tap in
/// FingerGestures' touches (a finger that comes up within TAP_MOVE_TOLERANCE pixels of where it
/// went down, the touch passed by FingerGestures' global touch filter) and hands it to the main
/// role: a role under the tap gives Tap_Role, otherwise the ground point gives Tap_Ground.
/// </summary>
public class IcGestureHandler : MonoBehaviour
{
    private const float TAP_MOVE_TOLERANCE = 20f;

    private int m_fingerId = -1;
    private Vector2 m_downPosition;

    void Update()
    {
        List<Touch> touches = FingerGestures.Touches;
        for (int i = 0; i < touches.Count; i++)
        {
            Touch touch = touches[i];
            if (touch.phase == TouchPhase.Began && m_fingerId < 0)
            {
                if (FingerGestures.GlobalTouchFilter == null || FingerGestures.GlobalTouchFilter(touch.fingerId, touch.position))
                {
                    m_fingerId = touch.fingerId;
                    m_downPosition = touch.position;
                }
            }
            else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touch.fingerId == m_fingerId)
            {
                m_fingerId = -1;
                if (touch.phase == TouchPhase.Ended && Vector3.Distance(touch.position, m_downPosition) <= TAP_MOVE_TOLERANCE)
                {
                    OnTap(touch.position);
                }
            }
        }
    }

    private void OnTap(Vector2 screenPos)
    {
        IcPlayer player = CGameWorld.MainRole();
        IcSceneManager scene = CGameWorld.GetSceneManager();
        if (player == null || scene == null || scene.GetMainCamera() == null)
        {
            return;
        }

        GestureParam param = new GestureParam();
        param.m_vector3 = scene.ScreenToGroundPosition(screenPos);
        param.m_role = GetRoleAt(scene.GetMainCamera(), screenPos);
        param.m_type = param.m_role != null ? GestureType.Tap_Role : GestureType.Tap_Ground;
        player.OnGesture(param);
    }

    // The role whose collider (on the player layer) is under the point, read from its IcEntity as
    // IcGameHandler.HandleSelection reads a picked object.
    private IcRole GetRoleAt(Camera camera, Vector2 screenPos)
    {
        RaycastHit hit;
        if (!Physics.Raycast(camera.ScreenPointToRay(screenPos), out hit, Mathf.Infinity, CUtil.PlayerLayer))
        {
            return null;
        }

        IcEntity entity = hit.collider.GetComponent<IcEntity>();
        return entity != null ? entity.GetRole() : null;
    }
}
