/*
 * Builds a login display scene under a "LoginShow" child of the given root and renders it through
 * the given camera. Load starts an IcLoaderLevel whose loaded asset arrives in EntityLoaded. The
 * scene manager's login-show callback delivers a loaded scene object to OnLevelWasLoadedCB. Both
 * paths parent the content under gameObject, set its layer, apply lighting settings and look up
 * the "renwu" child that HideRenWu toggles. Roles live in three slots: SetRoleShow records pending
 * roles and Clear releases them.
 */
using System;
using UnityEngine;

public class CLoginShow
{
	public GameObject root;
	public GameObject gameObject
	{
		get;
		private set;
	}
	private Camera camera;
	private GameObject hideRoot;
	private IcLoaderLevel m_loader;
	/// <summary>
	/// Each array holds one entry per slot, index 0 to 2, matching the limit of 3 used by the
	/// bounds checks in SetRoleShow and RemoveRole.
	/// </summary>
	private Transform[] m_showNodes = new Transform[3];
	private IcRole[] m_currentRole = new IcRole[3];
	private IcRole[] m_nextRole = new IcRole[3];
	private Transform[] m_roleShow = new Transform[3];

	public CLoginShow(GameObject go,Camera cam)
	{
		// With a missing root or camera, gameObject stays null, which turns Load and both load
		// callbacks into no-ops.
		if(go == null || cam==null)
		{
			IcLog.LogError("either login show root or camera is unavailable!");
		}
		else
		{
			root = go;
			camera = cam;
			gameObject = CUtil.AddChild(go);
			gameObject.name = "LoginShow";
		}

		Array.Clear(m_showNodes, 0, m_showNodes.Length);
		Array.Clear(m_currentRole, 0, m_currentRole.Length);
		Array.Clear(m_nextRole, 0, m_nextRole.Length);
		Array.Clear(m_roleShow, 0, m_roleShow.Length);

		// Registered even when construction failed; in that case the callback returns early
		// because gameObject is null.
		CGameWorld.GetSceneManager().m_loginShowLoadedCB += OnLevelWasLoadedCB;
	}

	public void SetRoleShow(int index, IcRole role)
	{
		if(index < 0 || index >= 3) return;
		
		// Only records the pending role; indices outside 0 to 2 are ignored without any message.
		m_nextRole[index] = role;
	}

	public void Clear()
	{
		for( int i = 0; i < 3; ++i )
		{
			RemoveRole(i);
		}
	}

	public void HideRenWu(bool hide)
	{
		if(hideRoot != null)
		{
			hideRoot.SetActive(!hide);
		}
	}

	/// <summary>
	/// Releases both the current and the pending role of one slot through the role manager and
	/// empties its display node, so a cleared slot keeps no role references.
	/// </summary>
	private void RemoveRole(int index)
	{
		if(index < 0 || index >= 3)
		{
			return;
		}

		IcRole role = m_currentRole[index];
		if(role != null)
		{
			CGameWorld.GetRoleManager().RemoveRole(role);
			m_currentRole[index] = null;
		}
		if(m_showNodes[index] != null)
		{
			CUtil.DeleteAllChildren(m_showNodes[index].gameObject);
		}

		role = m_nextRole[index];
		if(role != null)
		{
			CGameWorld.GetRoleManager().RemoveRole(role);
			m_nextRole[index] = null;
		}

		m_roleShow[index] = null;
	}

	public void Load()
	{
		if(gameObject != null)
		{
			// Each call adds a new loader component to gameObject.
			m_loader = gameObject.AddComponent<IcLoaderLevel>();
			m_loader.SetAssetPath(GetRelativeResourcePath(), "unity", null);
			m_loader.SetLoadedCallback(EntityLoaded);
			m_loader.StartLoad();
		}
	}

	private string GetRelativeResourcePath()
	{
		return IcConfig.PathLoginShow;
	}

	private void SetLightmap(IcLightmap lm)
	{
		if(lm==null) return;
		LightmapData[] lmdata = lm.GetLightmapData();
		if(lmdata!=null)
		{
			LightmapSettings.lightmapsMode = lm.mode;
			LightmapSettings.lightmaps = lmdata;
		}
	}

	private void EntityLoaded(UnityEngine.Object asset)
	{
		if(asset==null) return;
		if(this.gameObject==null) return;

		GameObject entity = GameObject.Instantiate(asset) as GameObject;

		if(entity==null) return;
		// add to scene.
		CUtil.AddChild( this.gameObject.transform, entity.transform, true, false);
		// The layer is applied to the whole LoginShow subtree, not just the new entity.
		CUtil.SetLayerRecursively(this.gameObject, CUtil.CameraBarrierLayer_0_31);

		// Only the first IcLightmap found anywhere under the subtree is used.
		IcLightmap lm = this.gameObject.GetComponentInChildren<IcLightmap>();
		if(lm!=null)
		{
			SetLightmap(lm);
			lm.SetRenderSettings();
			lm.SetCameraSettings(camera, true);
		}
		
		this.hideRoot = CUtil.FindInChildren(this.gameObject, "renwu", true);
	}

	private void OnLevelWasLoadedCB(GameObject sceneGo)
	{
		if(m_loader != null)
		{
			// Runs before the null checks, so the loader's bundle is unloaded even when no scene
			// object arrives.
			m_loader.UnloadAssetBundle(false);
		}

		if(sceneGo == null)
		{
			return;
		}
		if(gameObject == null)
		{
			return;
		}
		
		CUtil.AddChild(this.gameObject.transform, sceneGo.transform,true, false);
		CUtil.SetLayerRecursively(this.gameObject, CUtil.CameraBarrierLayer_0_31);
		
		Camera cam = sceneGo.GetComponentInChildren<Camera>();
		if(cam != null)
		{
			// The scene's own camera only supplies settings; it is destroyed so that only the
			// shared camera renders.
			CUtil.CopyCameraSetting(cam, this.camera, true );
			CUtil.Destroy(cam.gameObject);
		}
		
		IcLightmap lm = sceneGo.GetComponent<IcLightmap>();
		if(lm != null)
		{
			lm.SetRenderSettings();
		}

		// Lights shipped inside the loaded scene are destroyed after its render settings are
		// applied.
		RemoveSceneLights(sceneGo);
		
		this.hideRoot = CUtil.FindInChildren(this.gameObject, "renwu", true);
	}

	private void RemoveSceneLights(GameObject go)
	{
		if(go == null)
		{
			return;
		}

		// Passing true includes inactive lights; destroying light.gameObject removes the whole
		// object carrying the light, together with its children.
		Light[] lights = go.GetComponentsInChildren<Light>(true);
		if(lights == null)
		{
			return;
		}
		foreach(Light light in lights)
		{
			CUtil.Destroy(light.gameObject);
		}
	}
}
