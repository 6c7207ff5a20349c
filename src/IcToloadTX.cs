/*
 * A singleton that starts preloading UI effect prefabs as soon as it wakes and caches each one
 * under its file name, without folder or extension. AsyncLoadUIAsset starts at most one
 * low-priority load per name, tracked in m_pendingNames, and EntityLoadedPrefabs moves each result
 * into the cache. Names requested with iszhuoqi set are kept in mount and handed to
 * IcShoppingMallUI's Chuangjian when their load ends, or at once if already cached and that UI
 * exists. GetAsyncPrefabs looks prefabs up by the same reduced name.
 */
using System.Collections.Generic;
using UnityEngine;
public class IcToloadTX : MonoBehaviour
{
	private static IcToloadTX instance = null;
	public static IcToloadTX Instance
	{
		get
		{
			return instance;
		}
	}
	private GameObject m_asyncUIAssets = null;
	private GameObject m_itemPrefab = null;
	private GameObject m_obj;
	private Dictionary<string, GameObject> m_asyncUIAssetObjs = new Dictionary<string, GameObject>();
	private List<string> mount = new List<string>();
	private List<string> m_pendingNames = new List<string>();

	private void Awake()
	{
		instance = this;
		//抽卡特效
		AsyncLoadUIAsset("effects/uiEffect/Ui_Lightning.prefab", false);
		AsyncLoadUIAsset("effects/uiEffect/Ui_Success.prefab", false);
		AsyncLoadUIAsset("effects/uiEffect/Ui_Fail.prefab", false);
		//按钮点击特效
		AsyncLoadUIAsset("effects/fmz2_UiEffect/VFX_Click.prefab", false);
		AsyncLoadUIAsset("effects/fmz2_UiEffect/VFX_Click_Trail.prefab", false);
		AsyncLoadUIAsset("effects/fmz2_UiEffect/VFX_Click_Hit.prefab", false);
	}
	
	public void AsyncLoadUIAsset(string strPath, bool iszhuoqi = false)
	{
		if (string.IsNullOrEmpty(strPath))
			return;
		
		// Each request gets a child named after its path, under one shared container created on
		// first use.
		if (m_asyncUIAssets == null)
		{
			m_asyncUIAssets = CUtil.AddChild(this.gameObject);
		}
		
		string[] strPaths = strPath.Split('/');
		// Example: effects/uiEffect/Ui_Fail.prefab gives Ui_Fail, so files with the same name in
		// different folders share one cache entry.
		string strName = strPaths[strPaths.Length - 1].Split('.')[0];
		
		if (m_asyncUIAssetObjs.ContainsKey(strName))
		{
			if (mount.Contains(strName) && IcShoppingMallUI.Instance)
			{
				IcShoppingMallUI.Instance.Chuangjian(m_asyncUIAssetObjs[strName]);
			}
			return;
		}
		if (iszhuoqi)
		{
			mount.Add(strName);
		}
		// While a load for the name is still running, a repeated request only records the mount
		// flag set above.
		if (m_pendingNames.Contains(strName))
			return;
		m_pendingNames.Add(strName);
		if (m_asyncUIAssets != null)
		{
			GameObject obj = CUtil.AddChild(m_asyncUIAssets);
			obj.name = strPath;
			// Each load adds its own loader component to this object.
			var loader = this.gameObject.AddComponent<IcLoaderAsset>();
			loader.loadLowPriority = true;
			loader.SetAssetPath(strPath, "prefab");
			loader.SetLoadedCallback(EntityLoadedPrefabs);
			loader.StartLoad();
		}
	}
	
	void EntityLoadedPrefabs(Object asset)
	{
		if (asset == null)
			return;
		var obj = asset as GameObject;
		// Keyed by the loaded prefab's name, which must match the file name that AsyncLoadUIAsset
		// derived; AsyncLoadUIAsset starts only one load per name, so the name is added once.
		m_pendingNames.Remove(obj.name);
		m_asyncUIAssetObjs.Add(obj.name, obj);
		if (mount.Contains(obj.name) && IcShoppingMallUI.Instance)
		{
			IcShoppingMallUI.Instance.Chuangjian(obj);
		}
	}
	
	public GameObject GetAsyncPrefabs(string path)
	{
		if(!string.IsNullOrEmpty(path))
		{
			// This is the same reduction as in AsyncLoadUIAsset, done in the other order: cut at
			// the first dot, then drop everything up to the last slash. The dictionary indexer
			// throws for a name that has not finished loading.
			int i = path.IndexOf('.');
			path = path.Remove(i);
			int index = path.LastIndexOf('/');
			path = path.Remove(0, index + 1);
		}
		return m_asyncUIAssetObjs[path];
	}
}
