/*
 * Controls the main and UI cameras. It attaches a render manager to the main camera, filters out
 * touches that land on UI, and runs scripted camera moves. MoveCamera saves the current rotation
 * and field of view once. For SetFov and SetRotation it tweens those values on the game's
 * coroutine manager; for every other style it turns follow off and runs CamMoveCoroutine, and
 * several of those branches end in ResetCamera. ResetCamera moves the camera to
 * cameraInfo.location, turns follow back on, destroys any Bezier path object and calls
 * DecreaseRunningCount on the command parser. Normal following is handed to IcCameraFollow through
 * OnLateUpdate and AdjustCamera, while Update switches a grayscale effect on or off.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class IcCameraManager : MonoBehaviour {
	public Camera mainCamera;
	public Camera uiCamera;
	
	public GameObject cameraPathRoot;

	public LayerMask	UILayer;
	
	/// <summary>
	/// Follow helper created with the manager. Init initialises it, SetCameraFollow(IcCameraFollow)
	/// can replace it, and scripted moves use its CalculateCamPosition to turn world points into
	/// camera positions.
	/// </summary>
	IcCameraFollow m_follow = new IcCameraFollow();
	/// <summary>
	/// Gates OnLateUpdate and AdjustCamera, so follow only drives the camera while this is true.
	/// </summary>
	bool isCameraFollow = true;
	bool isCameraMoveFollow;
	
	public float relativeXAngle = 45f;
	public float relativeYAngle = 45f;
	public float relativeZAngle;
	public float followDistance = 20f;
	public float cityFollowDistance = 13f;
	public float targetHeight = 2f;
	
	#region editor
	public float m_editorCamDistance = 30f;
	public float m_editorCamZoomSpeed = 10f;
	#endregion
	
	/// <summary>
	/// CacheCameraInfo fills rotation and field of view only while valid is false. The snapshot
	/// therefore survives chained moves until a reset clears valid, and the FOV and rotation tweens
	/// always start from it.
	/// </summary>
	private stCameraInfo cameraInfo = new stCameraInfo(false, Quaternion.identity, 45f);
	
	UICamera			currentUIcamera;
	
	private Transform mMainCamTrans;
	/// <summary>
	/// Caches mainCamera.transform on first use. While mainCamera is null it returns null and tries
	/// again on each access.
	/// </summary>
	public Transform	mainCamTrans {
		get { 
			if (mMainCamTrans == null) {
				mMainCamTrans = mainCamera != null ? mainCamera.transform : null; 
			}
			return mMainCamTrans;
		}
	}
	
	private CameraPathBezierAnimator	currentCpba;
	/// <summary>
	/// Returns false if either camera is missing, but m_follow.Init has already run by then. Each
	/// successful call adds another IcRenderManager to the main camera and registers it with
	/// CGameWorld.
	/// </summary>
	public bool Init() {
		m_follow.Init();
		if (mainCamera == null || uiCamera == null){
			return false;
		}
		
		IcRenderManager renderManager = mainCamera.gameObject.AddComponent<IcRenderManager>();
		CGameWorld.SetRenderManager(renderManager);
		
		return true;	
	}
	
	public void SetFollowCamConstrain(IcRectBoundary boundary) {
		if (m_follow != null) m_follow.boundary = boundary;
	}
	
	public void SetCameraRotation(float xAngle, float yAngle, float zAngle){
		if(mainCamTrans != null)
			mainCamTrans.rotation = Quaternion.Euler(xAngle, yAngle, zAngle);
	}
	
	public void SetCameraRotation(Quaternion rot){
		if(mainCamTrans != null)
			mainCamTrans.rotation = rot;
	}

    public Vector3 GetCameraForward() {
        Vector3 direction = Vector3.forward;
        if (mainCamTrans != null) {
            direction = mainCamTrans.forward;
        }

        return direction;
    }

	// Initialization
	void Start() {
		// Every gesture from FingerGestures now passes through ShouldProcessTouch first.
		FingerGestures.GlobalTouchFilter = ShouldProcessTouch;
		
		currentUIcamera = uiCamera != null ? uiCamera.GetComponent<UICamera>() : null;
		if (currentUIcamera != null) {
		}
		
		if (mainCamera != null) {
			mainCamera.fieldOfView = 30;
		}
	}
	

	public void Update() {
		UpdateCameraGrayScaleEffect();			
	}
	
	
	/*
	 * 是否处理触控事件
	 */
	bool ShouldProcessTouch(int fingerIndex, Vector2 position) {
		// Rejects a touch when the app refuses touches or when a ray from the UI camera through
		// the touch point hits anything on UILayer, so touches on UI never reach the world. With
		// no UI camera, both checks are skipped and every touch passes.
		bool result = true;
		if (result) { 
			if (uiCamera != null) {
				if (!CGameWorld.GetApp().ShouldProcessTouch()) return false;
				Ray ray = uiCamera.ScreenPointToRay(position);
				result = !Physics.Raycast(ray, Mathf.Infinity, UILayer);
				if (!result) {
				}
			}
		}
		return result;
	}

    public Vector3 GetMainCameraPosition() {
		if (mainCamera != null) {
			return mainCamera.transform.position;
		}
		
		return Vector3.zero;
	}
	
	/// <summary>
	/// Requests to turn follow on are ignored while a scripted move runs. Requests to turn it off
	/// always apply.
	/// </summary>
	public void SetCameraFollow(bool bFollow) {
		if (bFollow == true && isMovingCamera) {
			return;
		}
		isCameraFollow = bFollow;
	}
	
	public IcCameraFollow GetFollowCamera() {
		return m_follow;
	}
	
	public bool IsCameraFollow() {
		return isCameraFollow;
	}
	
	public void SetCameraFollow(IcCameraFollow script) {
		m_follow = script;	
	}
	
	public void ShakeCamera() {
		// Default shake: 0.6 units along the camera's forward for 0.3 seconds.
		ShakeCamera(Forward() * 0.6f, 0.3f);
	}
	
	public void ShakeCamera(Vector3 amount, float time) {
		ShakeCamera(amount, time, null);
	}
	
	private IcCameraShake m_shake = null;
	/// <summary>
	/// The shake component is added lazily. IcCameraShake destroys itself when done, after which
	/// m_shake compares equal to null under Unity's object equality, so the next shake adds a fresh
	/// component.
	/// </summary>
	public void ShakeCamera(Vector3 amount, float time, IcEventHandler.Handler callback) {
		if (mainCamera != null) {
			if (m_shake == null) {
				m_shake = mainCamera.gameObject.AddComponent<IcCameraShake>();
			}
			if (m_shake != null) m_shake.Shake(amount, time, callback);
		}
	}
	
	/// <summary>
	/// Does nothing while follow is off, so editor zoom changes wait until follow is back on.
	/// </summary>
	public void AdjustCamera() {
		if (isCameraFollow == false) return;
		if (m_follow != null) {
			m_follow.Adjust();
		}
	}

    public Vector3 Up() {
        return mainCamTrans != null ? mainCamTrans.up : Vector3.up;
    }

    public Vector3 Forward() {
        return mainCamTrans != null ? mainCamTrans.forward : Vector3.forward;
    }

    public Vector3 Right() {
        return mainCamTrans != null ? mainCamTrans.right : Vector3.right;
    }

	/// <summary>
	/// A positive scroll axis shortens m_editorCamDistance by axis times zoom speed. For example,
	/// axis 0.1 with speed 10 takes 30 to 29. The distance never goes below 5.
	/// </summary>
	void ProcessMouseInput() {
		float getScrollAxis = Input.GetAxis("Mouse ScrollWheel");	
		if (!Mathf.Approximately(getScrollAxis, 0.0f)) {
			float distance = m_editorCamDistance + getScrollAxis * m_editorCamZoomSpeed * -1;
			
			if (distance < 5.0f) {
				distance = 5.0f;
			}
			
			m_editorCamDistance = distance;
			AdjustCamera();
		}
	}
	
	/// <summary>
	/// This is not Unity's LateUpdate message, so it runs only when another object calls it.
	/// </summary>
	public void OnLateUpdate(){
		if (isCameraFollow == true) {
			m_follow.LateUpdate();
		}
	}
	
	#region Action
	void CacheCameraInfo() {
		var trans = mainCamTrans;
		
		if (trans != null && cameraInfo.valid == false) {
			cameraInfo.rotation = trans.rotation;
			cameraInfo.fieldOfView = mainCamera.fieldOfView;
		    cameraInfo.valid = true;
		}		
	}
	
	/// <summary>
	/// isMovingCamera must be cleared before SetCameraFollow(true), because that call is ignored
	/// while it is still set. Each reset also calls DecreaseRunningCount once, matching the one
	/// running command a move holds.
	/// </summary>
	public void ResetCamera() {
		mainCamTrans.position = cameraInfo.location;
		cameraInfo.valid = false;
		isCameraMoveFollow = false;
		isMovingCamera = false;
		SetCameraFollow(true);
		if (currentCpba != null) {
			CUtil.Destroy(currentCpba.gameObject);
		}
		
		IcCmdParser.instance.DecreaseRunningCount();
	}
	
	/// <summary>
	/// Same as ResetCamera, but also restores the saved rotation and field of view. Bezier path
	/// playback calls this when it finishes.
	/// </summary>
	public void ResetCameraIncludeFov() {
		mainCamTrans.position = cameraInfo.location;
		mainCamTrans.rotation = cameraInfo.rotation;
		mainCamera.fieldOfView = cameraInfo.fieldOfView;
		cameraInfo.valid = false;
		isCameraMoveFollow = false;
		isMovingCamera = false;
		SetCameraFollow(true);
		if (currentCpba != null) {
			CUtil.Destroy(currentCpba.gameObject);
		}
		
		IcCmdParser.instance.DecreaseRunningCount();
	}
	
	/// <summary>
	/// 移动摄像机
	/// </summary>
	/// <param name="style"></param>
	/// <param name="args"></param>
	public void MoveCamera(CameraMoveStyle style, params object[] args) {
		// SetFov and SetRotation run on the coroutine manager, so they leave follow on, are not
		// cancelled by StopAllCoroutines here, and never touch the running count. For other
		// styles, an isMovingCamera still set from an interrupted move means that move never
		// reached ResetCamera, so its running count is released here.
		CacheCameraInfo();
		if (style != CameraMoveStyle.SetFov && style != CameraMoveStyle.SetRotation) {
			SetCameraFollow(false);
			StopAllCoroutines();
		}
		else {
			CGameWorld.GetCoroutineManager().StartCoroutine(SetParamCoroutine(style, args));
			return;
		}
		if (isMovingCamera) {
			IcCmdParser.instance.DecreaseRunningCount();
		}
		// SetFov and SetRotation return above and never get here.
		StartCoroutine(CamMoveCoroutine(style, args));
	}
	
	/// <summary>
	/// 设置摄像机的位置和角度
	/// </summary>
	/// <param name="bFouse">如果为false则设置瞬间位置</param>
	/// <param name="iPosX"></param>
	/// <param name="iPosY"></param>
	/// <param name="iPosZ"></param>
	/// <param name="iRotX"></param>
	/// <param name="iRotY"></param>
	public void SetCameraInfo(bool bFouse, int iPosX, int iPosY, int iPosZ, int iRotX, int iRotY)
	{
		// Whatever bFouse is, execution continues to the end. The camera finishes with follow off
		// at the follow position for (x, y, z) shifted by (+10, −10, +10); a follow position of
		// (0, 20, 0) ends at (10, 10, 10).
		CacheCameraInfo();
		if(!bFouse) {
			SetCameraFollow(true);
			StopAllCoroutines();
			mainCamTrans.position = new Vector3(iPosX, iPosY, iPosZ);
		}
		
		SetCameraFollow(false);
		StopAllCoroutines();
				
		Vector3 pos = new Vector3(iPosX, iPosY, iPosZ);
		Vector3 calPos = m_follow.CalculateCamPosition(pos);
		mainCamTrans.position = new Vector3(calPos.x + 10, calPos.y - 10, calPos.z + 10);
	}
	
	/// <summary>
	/// 处理摄像机的动作
	/// </summary>
	/// <param name="style"></param>
	/// <param name="args"></param>
	/// <returns></returns>
	IEnumerator CamMoveCoroutine(CameraMoveStyle style, params object[] args)
	{
		// Empty args end the coroutine before isMovingCamera is set and without calling
		// ResetCamera.
		if (args == null || args.Length < 1) yield break;
		if (style != CameraMoveStyle.SetFov && style != CameraMoveStyle.SetRotation) {
			isMovingCamera = true;
		}
		switch (style) {
		case CameraMoveStyle.MoveTo:
		{
			// Moves to an absolute position over moveTime, snaps there, then waits stayTime. On
			// this path follow stays off and isMovingCamera stays set until another move or a
			// reset.
			if (args.Length == 6
				&& args[0] is float && args[1] is float && args[2] is float
				&& args[3] is float && args[4] is float && args[5] is float)
			{
				float posX = (float) args[0];
				float posY = (float) args[1];
				float posZ = (float) args[2];
				float moveTime = (float)args[3];
				float stayTime = (float)args[4];
				float acTime = 0;
				Vector3 targetPos = new Vector3(posX, posY, posZ);
				if (moveTime > 0.0f) {
					Vector3 srcPos = mainCamTrans.position;
					// The lerp fraction is elapsed time over moveTime; with moveTime 2, half a
					// second in gives 0.25. Vector3.Lerp clamps the fraction above 1, and the
					// position is snapped afterwards anyway.
					while (acTime < moveTime) {
						yield return null;
						acTime += Time.deltaTime;
						Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime/moveTime);
						mainCamTrans.position = pos;
					}
				}
				mainCamTrans.position = targetPos;
				yield return new WaitForSeconds(stayTime);
			}
			else {
				ResetCamera();
			}
		}
			break;
		case CameraMoveStyle.MoveBy:
		{
			// The target is the current position plus the offset. A returnTime of zero or more
			// lerps back to the start and resets; a negative returnTime leaves the camera at the
			// target with the move still marked as running.
			if (args.Length == 6
				&& args[0] is float && args[1] is float && args[2] is float
				&& args[3] is float && args[4] is float && args[5] is float)
			{
				float posX = (float) args[0];
				float posY = (float) args[1];
				float posZ = (float) args[2];
				float moveTime = (float)args[3];
				float stayTime = (float)args[4];
				float returnTime = (float)args[5];
				float acTime = 0;
				Vector3 srcPos = mainCamTrans.position;
				Vector3 targetPos = srcPos + new Vector3(posX, posY, posZ);
				if (moveTime > 0.0f) {
					while (acTime < moveTime) {
						yield return null;
						acTime += Time.deltaTime;
						Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime/moveTime);
						mainCamTrans.position = pos;
					}
				}
				mainCamTrans.position = targetPos;
				yield return new WaitForSeconds(stayTime);
				if (returnTime >= 0.0f) {
					acTime = 0;
					while (acTime < returnTime) {
						yield return null;
						acTime += Time.deltaTime;
						Vector3 pos = Vector3.Lerp(targetPos, srcPos, acTime/returnTime);
						mainCamTrans.position = pos;
					}
					ResetCamera();
				}					
			}
			else {
				ResetCamera();
			}
		}
			break;
		case CameraMoveStyle.PivotTo:
		{
			// The x/z point is projected to the ground by the scene manager and converted to a
			// camera position by the follow helper. The return lerps to cameraInfo.location rather
			// than to the starting position.
			if (m_follow != null && args.Length == 5
				&& args[0] is float && args[1] is float && args[2] is float
				&& args[3] is float && args[4] is float)
			{
				float posX = (float) args[0];
				float posZ = (float) args[1];
				float moveTime = (float)args[2];
				float stayTime = (float)args[3];
				float returnTime = (float)args[4];
				float acTime = 0;
				Vector3 srcPos = mainCamTrans.position;
				Vector3 targetPos = CGameWorld.GetSceneManager().WorldToGroundPosition(new Vector3(posX, 0, posZ));
				targetPos = m_follow.CalculateCamPosition(targetPos);
				if (moveTime > 0.0f) {
					while (acTime < moveTime) {
						yield return null;
						acTime += Time.deltaTime;
						Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime/moveTime);
						mainCamTrans.position = pos;
					}
				}
				mainCamTrans.position = targetPos;
				yield return new WaitForSeconds(stayTime);
				if (returnTime >= 0.0f) {
					acTime = 0;
					while (acTime < returnTime) {
						yield return null;
						acTime += Time.deltaTime;
						Vector3 pos = Vector3.Lerp(targetPos, cameraInfo.location, acTime/returnTime);
						mainCamTrans.position = pos;
					}
					ResetCamera();
				}					
			}
			else {
				ResetCamera();
			}
		}
			break;
		case CameraMoveStyle.FocusOn:
		{
			// Args are a role handle, moveTime, stayTime, a float and a follow flag. With follow
			// true, the target is recomputed every frame and the loop stops early once the role's
			// transform has been destroyed. On success, or when the role is missing, no reset
			// happens.
			if (m_follow != null && args.Length == 5
				&& args[0] is int && args[1] is float && args[2] is float
				&& args[3] is float && args[4] is bool)
			{
				int roleHandle = (int)args[0];
				float moveTime = (float)args[1];
				float stayTime = (float)args[2];
				bool follow = (bool)args[4];
				
				IcRole role = CGameWorld.GetRoleManager().GetRoleWithHandleId(roleHandle);
				if (role != null && role.IsExist()) {
					Transform targetTrans = role.GetGameObject().transform;
					Vector3 targetPos = m_follow.CalculateCamPosition(targetTrans.position);
					float acTime = 0;
					if (moveTime > 0) {
						Vector3 srcPos = mainCamTrans.position;
						if (follow) {
							while (acTime < moveTime) {
								yield return null;
								if (targetTrans == null) break;
								acTime += Time.deltaTime;
								targetPos = m_follow.CalculateCamPosition(targetTrans.position);
								Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime/moveTime);
								mainCamTrans.position = pos;
							}
						}
						else {
							while (acTime < moveTime) {
								yield return null;
								acTime += Time.deltaTime;
								Vector3 pos = Vector3.Lerp(srcPos, targetPos, acTime/moveTime);
								mainCamTrans.position = pos;
							}
						}
					}
					mainCamTrans.position = targetPos;
					if (stayTime > 0.0f) {
						if (follow) {
							acTime = 0;
							while (acTime < stayTime) {
								yield return null;
								if (targetTrans == null) break;
								acTime += Time.deltaTime;
								targetPos = m_follow.CalculateCamPosition(targetTrans.position);
								mainCamTrans.position = targetPos;
							}
						}
						else {
							yield return new WaitForSeconds(stayTime);
						}
					}
				}
				else {
					IcLog.LogError(string.Format("The role whose handle id = {0} does not exist or has not been loaded yet!", roleHandle), null);
				}
			}
			else {
				ResetCamera();
			}
		}
			break;
			
		case CameraMoveStyle.setMovieHandle:
		{
			// Instant cut: the camera goes to the follow position for the role plus (12, −13, 9)
			// and its rotation shifts by −22 pitch and −25 yaw from the current angles. Only the
			// types of the other args are checked.
			if (m_follow != null && args.Length == 5
				&& args[0] is int && args[1] is float && args[2] is float
				&& args[3] is float && args[4] is bool)
			{
				int roleHandle = (int)args[0];
				
				IcRole role = CGameWorld.GetRoleManager().GetRoleWithHandleId(roleHandle);
				if (role != null && role.IsExist()) {
					Transform targetTrans = role.GetGameObject().transform;
					Vector3 targetPos = m_follow.CalculateCamPosition(targetTrans.position);
					Vector3 targetRot = mainCamTrans.rotation.eulerAngles;
					
					mainCamTrans.position = new Vector3(targetPos.x + 12, targetPos.y - 13, targetPos.z + 9);
					mainCamTrans.rotation = Quaternion.Euler(targetRot.x -22, targetRot.y - 25, targetRot.z);
				}
				else {
					IcLog.LogError(string.Format("The role whose handle id = {0} does not exist or has not been loaded yet!", roleHandle), null);
				}
			}
			else {
				ResetCamera();
			}
		}
			break;
			
			
		case CameraMoveStyle.BezierPath:
		{
			
			// Loads the path prefab by name, parents it under cameraPathRoot and plays its
			// animator with the main camera as target. Completion is handled by
			// ResetCameraIncludeFov, not by this coroutine.
			if (args.Length == 1 && args[0] is string) {
				string pathFile = (string)args[0];
				UnityEngine.Object prefabObj = CGameWorld.GetResources().GetPrefab(pathFile);
				if (prefabObj != null) {
					
					GameObject go = CUtil.AddChild(cameraPathRoot, prefabObj, false);
					if (go != null) {
						CameraPathBezierAnimator cpba = go.GetComponentInChildren<CameraPathBezierAnimator>();
						if (cpba != null) {
							currentCpba = cpba;
							cpba.animationTarget = mainCamTrans;
							cpba.AnimationFinished += ResetCameraIncludeFov;
							cpba.Play();
						}
					}
				}
			}
			else {
				ResetCamera();
			}
		}
			break;
		case CameraMoveStyle.Reset:
		{
			// The saved rotation is restored at once and the position lerps back over returnTime.
			// ResetCamera runs even when args are malformed.
			if (args.Length == 1 && args[0] is float) {
				mainCamTrans.rotation = cameraInfo.rotation;
				float returnTime = (float)args[0];
				if (returnTime > 0) {
					float acTime = 0;
					Vector3 currentPos = mainCamTrans.position;
					while (acTime < returnTime) {
						yield return null;
						acTime += Time.deltaTime;
						Vector3 pos = Vector3.Lerp(currentPos, cameraInfo.location, acTime/returnTime);
						mainCamTrans.position = pos;
					}
				}
			}
			
			ResetCamera();
		}
			break;
		default:
			ResetCamera();
			break;
		}
	}
	
	/// <summary>
	/// 设置摄像机的参数
	/// </summary>
	/// <param name="style"></param>
	/// <param name="args"></param>
	/// <returns></returns>
	IEnumerator SetParamCoroutine(CameraMoveStyle style, params object[] args) {
		switch (style) {
		case CameraMoveStyle.SetFov:
		{
			// The tween starts from the saved field of view, not the current one. With saved 45,
			// target 30 and time 1, half a second in gives 37.5. A time of zero or less sets the
			// target directly.
			if (args.Length == 2 && args[0] is float && args[1] is float)
			{
				float fov = (float)args[0];
				float time = (float)args[1];
				float acTime = 0;
				while (acTime < time) {
					yield return null;
					acTime += Time.deltaTime;
					float f = Mathf.Lerp(cameraInfo.fieldOfView, fov, acTime / time);
					mainCamera.fieldOfView = f;
				}
				mainCamera.fieldOfView = fov;
			}
		}
			break;
		case CameraMoveStyle.SetRotation:
		{
			if (args.Length == 4 && args[0] is float && args[1] is float
				&& args[2] is float && args[3] is float)
			{
				float xAngle = (float) args[0];
				float yAngle = (float) args[1];
				float zAngle = (float) args[2];
				float time = (float)args[3];
				
				Quaternion tarRot = Quaternion.Euler(xAngle, yAngle, zAngle);
				float acTime = 0;
				while (acTime < time) {
					yield return null;
					acTime += Time.deltaTime;
					// Starts from the saved rotation, so a tween that interrupts another restarts
					// from the snapshot.
					Quaternion mid = Quaternion.Lerp(cameraInfo.rotation, tarRot, acTime / time);
					SetCameraRotation(mid);
				}
				mainCamTrans.rotation = tarRot;
			}
		}
			break;
		}
	}
	#endregion
	
	/// <summary>
	/// Runs every frame but only adds or removes the effect when its state must change, based on
	/// whether main-role attribute 14 is below zero.
	/// </summary>
	void UpdateCameraGrayScaleEffect() {
		if (!CGameWorld.GetApp().init) return;
		if (CGameWorld.GetMap() == null) return;
		IcRole role = CGameWorld.MainRole();
		if (role == null) return;
		if (role.GetAttr(14) < 0) {
			if (m_grayScale == null || m_grayScale.enabled == false) {
				AddCameraEffect(eCameraEffect.grayScale);
			}
		}
		else {
			if (m_grayScale != null && m_grayScale.enabled == true) { 
				RemoveCameraEffect(eCameraEffect.grayScale);
			}
		}
	}
    private GrayscaleEffect m_grayScale;
	public void AddCameraEffect(eCameraEffect eEffect) {
		if (mainCamera == null) return;
		switch (eEffect) {
		case eCameraEffect.grayScale:
		{
			// The effect component is created once, with its shader found by name, and is then
			// only enabled or disabled.
			if (m_grayScale == null) {
				m_grayScale = mainCamera.gameObject.AddComponent<GrayscaleEffect>();
				if (m_grayScale != null) m_grayScale.shader = Shader.Find("Hidden/Grayscale Effect");
			}
			if (m_grayScale != null) m_grayScale.enabled = true;
		}
			break;
		default:
			break;
		}
	}
	
	public void RemoveCameraEffect(eCameraEffect eEffect) {
		switch (eEffect) {
		case eCameraEffect.grayScale:
		{
			if (m_grayScale != null) m_grayScale.enabled = false;
		}
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// 替换主摄像机
	/// </summary>
	/// <param name="go"></param>
	public void UpdateMainCamera(GameObject go) {
		// A camera found on the given object is passed with mainCamera to CUtil.CopyCameraSetting,
		// and then the object is destroyed. Objects without a Camera are left untouched.
		if (go == null) return;
		Camera camera = go.GetComponent<Camera>();
		if (camera != null) {
			CUtil.CopyCameraSetting (camera, mainCamera, false);
			CUtil.Destroy(go);
		}
	}
	
	/// <summary>
	/// Set by CamMoveCoroutine for position moves and cleared only by the reset methods. It blocks
	/// turning follow on and tells MoveCamera that an interrupted move still holds a running count.
	/// </summary>
	private bool isMovingCamera;
}
