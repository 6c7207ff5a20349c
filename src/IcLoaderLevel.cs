/*
 * Starts loading the scene named by m_name. If a temporary actors bundle is registered for that
 * name, it is read from persistent data. Otherwise the scene comes from an asset bundle or from
 * the built-in scene list.
 */
using UnityEngine.SceneManagement;
using System.Collections;

public class IcLoaderLevel : IcLoader
{
	public IcLoaderLevel()
	{
	}

	public override void DoStartLoad()
	{
		string resourceName = string.Empty;
		if (MyTxtResources.GetTmpActorsFile(m_name, out resourceName))
		{
			string fileName = IcResources.GetPersistentDataPath_FileStream() + "actors/" + resourceName;
			m_path = fileName;
			LoadAssetbundleSceneDirectly(fileName, resourceName, true);
		}
		else
		{
			// A change file redirects the name and directory before the resource path is looked
			// up.
			IcChangeFiles ch = MyTxtResources.GetChangeFile(m_name);
			if (ch != null)
			{
				m_name = ch.fileName;
				m_dir = ch.path;
			}
			
			stResourcePath rp = CGameWorld.GetResources().GetResourcePath(m_dir, m_name, m_extension, true);
			
			if (rp.asset != null)
			{
				IcLog.LogError("assetbundle preLoad not supported for scene " + m_name);
			}
			else if (rp.bAssetbundle)
			{
				StartCoroutine(LoadAssetBundle(rp.path, rp.ver));
			}
			else
				SceneManager.LoadScene(m_name, LoadSceneMode.Additive);
		}
	}
	
	IEnumerator LoadAssetBundle(string path, int version)
	{
		// m_path records the bundle path before loading starts, as the actors branch also does.
		m_path = path;
		yield return StartCoroutine(CGameWorld.GetAssetBundleManager().LoadLevel(path, version, m_name, true));
}
	
};
