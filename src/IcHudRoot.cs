/*
 * Keeps the list of live IcHud instances and drives their placement. Each HUD registers itself in
 * Start and unregisters on destroy, and the single instance set in Awake is reached through
 * GetInstance. OnLateUpdate, which is called from outside, turns a HUD to face the camera and
 * repositions it when the camera rotated, its target moved or it asks for a height adjustment.
 * ShowHP and ShowTitle pass the same flag to every registered HUD.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcHudRoot : MonoBehaviour
{
    private Transform mainCamTrans;

    /// <summary>
    /// AddHud's Contains check keeps at most one entry per HUD.
    /// </summary>
    private LinkedList<IcHud> mHuds = new LinkedList<IcHud>();

    private static IcHudRoot mInstance;

    /// <summary>
    /// Looks up the main camera on each read until one is found, then caches it.
    /// </summary>
    public Transform mainCamTransform
    {
        get
        {
            if (mainCamTrans == null)
            {
                Camera cam = CGameWorld.GetCameraManager().mainCamera;
                if (cam != null)
                {
                    mainCamTrans = cam.transform;
                }
            }
            return mainCamTrans;
        }
    }

    private void Awake()
    {
        mInstance = this;
    }

    private void OnDestroy()
    {
        mInstance = null;
    }

    public static IcHudRoot GetInstance()
    {
        return mInstance;
    }

    private void Start()
    {
    }

    public void AddHud(IcHud hud)
    {
        if (hud != null && !mHuds.Contains(hud))
        {
            mHuds.AddLast(hud);
        }
    }

    public void RemoveHud(IcHud hud)
    {
        if (hud != null)
        {
            mHuds.Remove(hud);
        }
    }

    public void ShowHP(bool bShow)
    {
        foreach (IcHud current in mHuds)
        {
            current.ShowHealthBar(bShow);
        }
    }

    public void ShowTitle(bool bShow)
    {
        foreach (IcHud current in mHuds)
        {
            current.ShowTitle(bShow);
        }
    }

    private Quaternion cameraRotation;
    /// <summary>
    /// Reading this stores the rotation, so OnLateUpdate reads it once per frame and every HUD sees
    /// the same answer.
    /// </summary>
    public bool cameraRotated
    {
        get
        {
            Quaternion quaternion = mainCamTransform.rotation;
            if (cameraRotation != quaternion)
            {
                cameraRotation = quaternion;
                return true;
            }
            return false;
        }
    }

    public void OnLateUpdate()
    {
        Transform transform = mainCamTransform;
        if (transform == null)
        {
            return;
        }
        bool cameraRotated = this.cameraRotated;
        for (LinkedListNode<IcHud> linkedListNode = mHuds.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
        {
            IcHud value = linkedListNode.Value;
            bool shouldAdjustHeight = value.shouldAdjustHeight;
            // Because of short-circuiting, targetMoved is not read on frames when the camera
            // rotated. A HUD's stored position therefore stays stale until a frame without
            // rotation, which may then report a move.
            if (cameraRotated || value.targetMoved || shouldAdjustHeight)
            {
                Transform hudTrans = value.hudTrans;
                Transform targetTrans = value.targetTrans;
                if (hudTrans != null && targetTrans != null)
                {
                    hudTrans.forward = mainCamTrans.forward;
                    value.UpdatePosition(shouldAdjustHeight);
                }
            }
        }
    }
}
