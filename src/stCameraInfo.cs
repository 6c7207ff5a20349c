/*
 * Holds a camera rotation, field of view and validity flag; location is not stored but computed on
 * each read as the follow camera's position for the fight role, or zero with an error logged when
 * either is missing.
 */
using UnityEngine;

public struct stCameraInfo
{
	public bool valid;				// 确认是否为有效的 Camera 资讯
	public Quaternion rotation;		// camera 的朝向
	public float fieldOfView;		// camera 的视野范围

	public stCameraInfo(bool bValid, Quaternion rot, float fov)
	{
		valid = bValid;
		rotation = rot;
		fieldOfView = fov;
	}

	public Vector3 location 
	{
		get
		{			
			IcRole fightRole = CGameWorld.FightRole();
			if(fightRole != null)
			{
				IcCameraFollow cameraFollow = CGameWorld.GetCameraManager().GetFollowCamera();
				if (cameraFollow != null)
				{
					return cameraFollow.CalculateCamPosition(fightRole);
				}
				else
				{
					IcLog.LogError("Camera follow not found.");
				}
			}
			else 
			{
				IcLog.LogError("Fight role is null.");
			}

			return Vector3.zero;
		}
	}
}
