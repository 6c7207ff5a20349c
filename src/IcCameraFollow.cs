/*
 * Keeps the main camera trailing the fight role at a fixed offset. RefreshValues sets the ray
 * direction and distance from the camera manager's angles and the current map. Adjust places the
 * camera along that ray once and records its offset from the role's ground position. LateUpdate
 * then damps the camera toward the role's position plus that offset every frame. The offset stays
 * zero until Adjust runs, so Adjust must come first for LateUpdate to hold the framing.
 */
using UnityEngine;

public class IcCameraFollow
{				
	private	Camera			mainCamera;
	private Transform		mainCameraTransform;
	/// <summary>
	/// Camera position minus the role's ground position, written only by Adjust; LateUpdate and
	/// CalculateCamPosition add it to a role position.
	/// </summary>
	private Vector3			initOffsetToPlayer;

	public IcRectBoundary boundary;
	public float cameraSmoothing = 0.05f;

	public Vector3 rayDir = Vector3.one;
    public float followDistance = 20f;
    public float targetHeight = 2f;

	/// <summary>
	/// SmoothDamp carries this through ref between frames, so it must persist as a field or the
	/// damping would restart each frame.
	/// </summary>
	private	Vector3	cameraVelocity = Vector3.zero;	

	public IcCameraFollow()
	{
	}

	public	void	Init()
	{
        RefreshValues();
	}

    public void RefreshValues()
    {
        IcCameraManager cameraMgr = CGameWorld.GetCameraManager();
        if (cameraMgr != null)
        {   
            float xRotate = cameraMgr.relativeXAngle;
            float yRotate = cameraMgr.relativeYAngle;
            float zRotate = cameraMgr.relativeZAngle;

            rayDir = Vector3.forward;
            // Points away from where the camera looks: angles (45, 0, 0) turn forward into (0,
            // -0.707, 0.707), and the negation gives (0, 0.707, -0.707), up and behind the target.
            rayDir = Quaternion.Euler(xRotate, yRotate, zRotate) * rayDir * -1;

            //设置视角距离
            IcSceneManager sceneMgr = CGameWorld.GetSceneManager();
            CBaseMap map = sceneMgr != null ? sceneMgr.GetCurrentMap() : null;
            if (map != null && map.IsMainCityMap())
            {
                followDistance = cameraMgr.cityFollowDistance;
            }
            else
            {
                followDistance = cameraMgr.followDistance;
            }
            
            targetHeight = cameraMgr.targetHeight;
        }
        else
        {
            // Ray normalizes the direction, so at distance 20 the camera sits about (-11.5, 11.5,
            // -11.5) from the target point.
            rayDir = new Vector3(-1.0f, 1.0f, -1.0f);
        }
    }

	public void LateUpdate()
	{
        if (CGameWorld.FightRole() == null || !CGameWorld.FightRole().IsExist())
            return;

		if (mainCameraTransform == null)
		{
			mainCamera = CGameWorld.GetCameraManager().mainCamera;
			mainCameraTransform = mainCamera.transform;
		}

		if (mainCameraTransform != null)
		{
            Vector3 playPos = CGameWorld.FightRole().GetPosition();

			playPos += initOffsetToPlayer;

			mainCameraTransform.position =  Vector3.SmoothDamp(mainCameraTransform.position, 
																playPos, 
																ref cameraVelocity, 
																cameraSmoothing);
		}
	}


	public Vector3 CalculateCamPosition( Vector3 focusPos )
	{
        if (mainCameraTransform == null)
        {
            mainCamera = CGameWorld.GetCameraManager().mainCamera;
            mainCameraTransform = mainCamera.transform;
        }

		if (mainCameraTransform == null)
			return Vector3.zero;

		Vector3 returnCamPos = focusPos + initOffsetToPlayer;

		return returnCamPos;
	}
	
	public Vector3 CalculateCamPosition( IcRole role )
	{
		if(role == null)
			return mainCameraTransform.position;

		Vector3 origin = role.GetPosition();
		return CalculateCamPosition(origin);
	}	
	
	public void Adjust()
	{
		Adjust(followDistance, targetHeight);
	}

    public void Adjust(float distance , float roleHeight)
    {
        if (CGameWorld.FightRole() == null || !CGameWorld.FightRole().IsExist())
            return;

        if (mainCamera == null)
        {
            mainCamera = CGameWorld.GetCameraManager().mainCamera;
            mainCameraTransform = mainCamera.transform;
        }

        if (mainCamera != null)
        {
            Vector3 origin = CGameWorld.FightRole().GetPosition();
            origin = CGameWorld.GetSceneManager().WorldToGroundPosition(origin);

            // Example: ground origin (0,0,0), height 2, rayDir (0,0.707,-0.707) and distance 20
            // give target (0,1,0), camera (0,15.1,-14.1) and that same offset.
            Vector3 targetPos = origin + (Vector3.up * roleHeight * 0.5f);

            Ray CameraRay = new Ray(targetPos, rayDir);
            Vector3 camPos = CameraRay.GetPoint(distance);

            mainCamera.transform.position = camPos;
            mainCamera.transform.LookAt(targetPos);
            initOffsetToPlayer = mainCameraTransform.position - origin;
        }
    }
}
