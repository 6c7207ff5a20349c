/*
 * Loads an add-on map under a new child of the given root, either as an asset instantiated through
 * an IcLoaderLevel or as a scene handed over by the scene manager's world-map callback. In both
 * cases the content is then put on the world-map layer. The constructor registers the callback,
 * and Load starts the asset load. For a scene, its camera settings are copied onto the given
 * camera, and its camera and light objects are destroyed. ConfigureMapSettings caches the main
 * camera's settings, which RestoreMapSettings applies back.
 */
using System;
using UnityEngine;

public class CAddonMap
{
	public GameObject gameObject { get; private set; }
	private string resourcePath;
	public GameObject root;
	private Camera camera;
	private IcLoaderLevel m_loader;
	private bool m_bMapLoaded;

	public CAddonMap(GameObject go, Camera cam, String goName, String path)
	{
		root = go;
		camera = cam;

		gameObject = CUtil.AddChild(go);
		gameObject.name = goName;
		resourcePath = path;
			
		// Attached at construction, so a scene load reported here reaches this instance whether or
		// not Load was called.
		CGameWorld.GetSceneManager().m_worldMapLoadedCB += OnLevelWasLoadedCB;			
	}

	public void Load()
	{
		if(gameObject != null)
		{
			m_loader = gameObject.AddComponent<IcLoaderLevel>();
			m_loader.SetAssetPath(GetRelativeResourcePath(), "unity");	
			m_loader.SetLoadedCallback(EntityLoaded);
			m_loader.StartLoad(); 
		}		
	}

	private string GetRelativeResourcePath()
	{
		return resourcePath;
	}
		
	public bool IsLoaded()
	{
		return m_bMapLoaded;
	}

	void EntityLoaded(UnityEngine.Object asset)
	{
		// Set before the null checks, so IsLoaded turns true even when the asset is missing or not
		// a GameObject.
		m_bMapLoaded = true;
		if(asset == null)
			return;
		
		if(gameObject == null)
			return;

		var go = UnityEngine.Object.Instantiate(asset) as GameObject;
		if(go == null)
			return;
		
		CUtil.AddChild(gameObject.transform, go.transform);		
		CUtil.SetLayerRecursively(gameObject, CUtil.WorldMapLayer_0_31);
	}
	
	void OnLevelWasLoadedCB(GameObject sceneGo)
	{
		m_bMapLoaded = true;
		if(m_loader != null)
			m_loader.UnloadAssetBundle(false);
		
		if(sceneGo == null)
			return;

		if(gameObject == null)
			return;


		CUtil.AddChild(gameObject.transform, sceneGo.transform);		
		CUtil.SetLayerRecursively(gameObject, CUtil.WorldMapLayer_0_31);
		
		var sceneCamera = sceneGo.GetComponentInChildren<Camera>();
		if(sceneCamera != null)
		{
			CUtil.CopyCameraSetting(sceneCamera, camera, true);
			CUtil.Destroy(sceneCamera.gameObject);
		}
		
		RemoveSceneLights(sceneGo);
	}
	
	void RemoveSceneLights(GameObject go)
	{
		if(go == null)
			return;
		
		// Passing true includes inactive children, so disabled lights are removed too, along with
		// their whole GameObjects.
		var lights = go.GetComponentsInChildren<Light>(true);
		if(lights == null)
			return;
		
		foreach(var light in lights)
			CUtil.Destroy(light.gameObject);
	}
	
	public void ConfigureMapSettings(bool copyAll=false)
	{		
		// The same mapSettings instance is later applied back by RestoreMapSettings.
		mapSettings.Cache(CGameWorld.GetCameraManager().mainCamera, copyAll);
		
		{
			var lightmapData = gameObject.GetComponentInChildren<IcLightmap>();
			if(lightmapData != null)
				lightmapData.SetRenderSettings();
		}
	}

	public void RestoreMapSettings(bool copyAll=false)
	{
		mapSettings.Apply(CGameWorld.GetCameraManager().mainCamera, copyAll);
		
		if(CGameWorld.GetMap() != null)
			CGameWorld.GetMap().RestoreRenderSettings();
	}
		
	CSettings mapSettings = new CSettings();
}
