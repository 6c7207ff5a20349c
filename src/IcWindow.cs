/*
 * Each IcWindow is a window root that loads its own UI prefab. Start adds an IcLoaderAsset pointed
 * at ui/window/<name>/ and hands the result to Loaded. Loaded places the prefab under the root,
 * makes sure it has a UIPanel, starts a fade-in when alphaIn is positive and records the state
 * that IsLoaded reports. SetName and alphaIn must be set before Start runs, and destroying the
 * root unloads the asset bundle.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcWindow : MonoBehaviour
{
    public TweenScale m_openTween;
    public TweenScale m_closeTween;
	
    private	eInitProcess	m_eInitProcess		= eInitProcess.none;
	private	string			m_name				= null;
	private	IcLoaderAsset	m_loader			= null;

	private	List<string>					m_atlasList		= new List<string>();
	private	Dictionary<UIWidget, float>		m_cachedAlpha	= new Dictionary<UIWidget, float>();

    // Window alpha in/out
    public float alphaIn { get; set; }
    public float alphaOut { get; set; }

    private void Start()
	{
        m_loader = gameObject.AddComponent<IcLoaderAsset>();
		
        string path = string.Format("ui/window/{0}/", m_name);

        m_loader.SetAssetPath(path, m_name, "prefab", null);
        m_loader.SetLoadedCallback(Loaded);
        m_loader.StartLoad();
	}

    void OnDestroy()
    {
        if (m_loader != null)
        {
            m_loader.UnloadAssetBundle(true);
            m_loader = null;
        }
    }

    public string GetName()
    {
        return m_name;
    }

    public void SetName(string name)
    {
        m_name = name;
    }

	private void Loaded(UnityEngine.Object asset)
	{
        // The state is set to failure first, so a null asset or a failed instantiate leaves
        // IsLoaded false.
        m_eInitProcess     = eInitProcess.loaded_fail;

        if (asset != null)
		{
            GameObject	go	= UnityEngine.Object.Instantiate(asset) as GameObject;
            if (go != null)
			{
                CUtil.AddChild(gameObject.transform, go.transform, false, false);
				
                // UI设置...
                UIPanel	panel	= go.GetComponent<UIPanel>();
                if (panel == null)
                {
                    go.AddComponent<UIPanel>();
                }

				// UI淡入渐出效果
				if (alphaIn > 0.0f)
				{
					// The widgets' authored alphas are cached before the fade, since ExecAlpha
					// uses them as targets.
					CachedAlphaValues();
					StartCoroutine(ExecAlpha(true, alphaIn));
				}
				
                m_eInitProcess     = eInitProcess.loaded_success;
				
                // Compares the GameObject name, which LoadWindow sets to the window name.
                if (this.name == "reconnection_panel")
                {
                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
			}
			else
			{
                IcLog.LogWarning(string.Format("instantiate asset failed."));
			}
		}
	}
	
	public bool IsLoaded()
	{
        // Both the loaded and the initialized state count as loaded.
        return (m_eInitProcess == eInitProcess.loaded_success
            || m_eInitProcess == eInitProcess.Initialized);
	}

    private void CacheAtlasList(IcAssetBundle setting)
    {
        if (setting == null || setting.m_CacheUIAtlasResource)
		{
			return;
		}
		
		foreach (string atlas in setting.m_sripteAtlas)
		{
			if (!m_atlasList.Contains(atlas))
			{
				m_atlasList.Add(atlas);
			}
		}
	}
	
	private void CachedAlphaValues()
	{
		m_cachedAlpha.Clear();

		UIWidget[] wdgs = GetComponentsInChildren<UIWidget>();
		if (wdgs == null || wdgs.Length == 0)
		{
			return;
		}
		
		for (int i=0;i<wdgs.Length;i++)
		{
			UIWidget w = wdgs[i];
			if (w != null)
			{
				m_cachedAlpha.Add(w, w.alpha);
			}
		}
	}
	
	/// <summary>
	/// Starts from the cached alpha, so widgets missing from m_cachedAlpha raise
	/// KeyNotFoundException. The fade runs once per frame, interpolating over acTime.
	/// </summary>
	private IEnumerator ExecAlpha(bool alphaIn, float duration)
	{
		UIWidget[] wdgs = GetComponentsInChildren<UIWidget>();
		if (wdgs == null || wdgs.Length == 0)
		{
			yield break;
		}

        yield return new WaitForEndOfFrame();
		
		float acTime = 0;
		
		while (acTime < duration)
		{
			for (int i=0; i<wdgs.Length; i++)
			{ 
				UIWidget	w	= wdgs[i];
				if (w != null)
				{
					float	targetAlpha = (alphaIn ? m_cachedAlpha[w] : 0.0f);
					float	startAlpha = (alphaIn ? 0.0f : m_cachedAlpha[w]);
					
					// For example, with a duration of 0.5 s, at acTime 0.25 a widget cached at 0.8
					// fading in gets Lerp(0, 0.8, 0.5) = 0.4.
					float alpha = Mathf.Lerp(startAlpha, targetAlpha, acTime / duration);
					w.alpha = alpha;
					
				}
			}

			acTime += Time.deltaTime;
			yield return null;
		}
	}
}
