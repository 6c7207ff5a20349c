/*
 * On start, fetches the UI and main cameras from the game world's camera manager, copies the view
 * of a camera on this object or its children onto the main camera, then disables that scene
 * camera.
 */
using UnityEngine;

public class IcScene : MonoBehaviour {
    public string m_sceneName;
    protected Camera m_uiCamera;
    protected Camera m_mainCamera;    
	protected void OnUpdate () {

    }

    protected void OnStart()
    {
        m_uiCamera = CGameWorld.GetCameraManager().uiCamera;
        // A missing UI camera only warns; a missing main camera also skips AdjustMainCamera.
        if (!m_uiCamera)
        {
            IcLog.LogWarning("ui camera not found. ", null);
        }

        m_mainCamera = CGameWorld.GetCameraManager().mainCamera;
        if (!m_mainCamera)
        {
            IcLog.LogWarning("main camera not found. ", null);
            return;
        }

        //切换场景时将原场景中的镜头Copy到MainCamera
        AdjustMainCamera();
    }

    private void Start()
    {
        OnStart();
    }

    void Update()
    {
        OnUpdate();
    }

    void AdjustMainCamera()
    {
        if (m_mainCamera == null)
            return;

        // Searches this object first, then active children; with none found the main camera keeps
        // its current view.
        Camera cam = GetComponentInChildren<Camera>();
        if (cam == null)
            return;

        m_mainCamera.transform.position = cam.transform.position;
        m_mainCamera.transform.rotation = cam.transform.rotation;
        m_mainCamera.fieldOfView = cam.fieldOfView;
        m_mainCamera.nearClipPlane = cam.nearClipPlane;
        m_mainCamera.farClipPlane = cam.farClipPlane;
        cam.enabled = false;


    }
}
