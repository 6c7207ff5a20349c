using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-renderer effect. The first effect clones the renderer's material once and remembers the
/// shared one; Restore puts the shared material back, and Clear destroys the clone.
/// </summary>
public class IcEffect
{
    Renderer m_renderer;
    Material m_sharedMaterial;
    IcCoroutine m_coroutineHandler;
    Material m_clonedMaterial;
    IcRole m_owner;

    //----------------------------------------------------
    public IcEffect()
    {
    }

    //---------------------------------------------------
    public void Initialize(Renderer r)
    {
        m_renderer = r;
    }

    //----------------------------------------------------
    public Renderer GetRenderer()
    {
        return m_renderer;
    }

    //-----------------------
    public void Show(bool bShow)
    {
        if (m_renderer != null)
        {
            m_renderer.enabled = bShow;
        }
    }

    //------------------------------------------------
    public void SetHighLight(Color color, float time)
    {
        // Durations under 0.01 s are ignored for highlight.
        if (m_renderer == null || time < 0.01f)
        {
            return;
        }

        Restore();

        m_coroutineHandler = new IcCoroutine(HighLightCoroutine(color, time));
    }

    //------------------------------------------------
    public void SetAlpha(float to, float time, float from = -1f, bool restore = false)
    {
        // An instant fade is applied directly unless restore is requested; an instant fade with
        // restore does nothing.
        if (m_renderer == null || (time < 0.01f && restore == true))
        {
            return;
        }

        // Each effect first cancels the running one and restores the shared material, so effects
        // never stack.
        Restore();

        if (time < 0.01f)
        {
            AlphaImmediately(to);
        }
        else
        {
            m_coroutineHandler = new IcCoroutine(AlphaCoroutine(to, time, from, restore));
        }
    }

    public void SetGhost(IcRole role)
    {
        if (m_renderer == null || role == null)
        {
            return;
        }

        Restore();

        Material mat = CacheAndReplaceMaterial();
        if (mat != null)
        {
            mat.shader = CGameWorld.GetEffectManager().m_shader_ghost;

            m_owner = role;
            CGameWorld.GetRenderManager().AddRoleRenderEvent(mat, role);
        }
    }

    //-------------------------------------------
    IEnumerator HighLightCoroutine(Color color, float time)
    {
        Material mat = CacheAndReplaceMaterial();
        if (mat != null)
        {
            mat.shader = CGameWorld.GetEffectManager().m_shader_highlight;
            mat.color = color;
            mat.SetColor("_SpecColor", Color.white);
            mat.SetFloat("_Shininess", 0.1f);
            mat.SetFloat("_RimPower", 0.5f);
        }

        yield return new WaitForSeconds(time);

        Restore();
    }

    //-------------------------------------------
	void AlphaImmediately(float to)
	{
		Material mat = CacheAndReplaceMaterial();
		if (mat != null)
		{
			Color color = Color.gray;
			// The base color comes from the shared material's _Color when present, otherwise gray;
			// only alpha is replaced.
			if (m_sharedMaterial != null)
			{
				bool hasColor = m_sharedMaterial.HasProperty("_Color");
				if (hasColor == true)
				{
					color = m_sharedMaterial.GetColor("_Color");
				}
			}

			color.a = to;

			mat.shader = CGameWorld.GetEffectManager().m_shader_transparent;
			mat.color = color;
		}
	}

    //-------------------------------------------
    IEnumerator AlphaCoroutine(float to, float time, float from, bool restore)
    {
        if (time < 0.01f)
        {
            yield break;
        }

        float acTime = .0f;

        Material mat = CacheAndReplaceMaterial();
        if (mat != null)
        {
            Color color = Color.gray;
            if (m_sharedMaterial != null)
            {
                bool hasColor = m_sharedMaterial.HasProperty("_Color");
                if (hasColor == true)
                {
                    color = m_sharedMaterial.GetColor("_Color");
                    // A negative from means start at the material's current alpha, or 1 when it
                    // has no _Color.
                    if (from < 0f)
                    {
                        from = color.a;
                    }
                }
                else
                {
                    if (from < 0f)
                    {
                        from = 1f;
                    }
                }
            }

            mat.shader = CGameWorld.GetEffectManager().m_shader_transparent;

            // Time is added after each frame's yield, so the first frame uses t = 0. The target
            // alpha is set exactly once the loop ends.
            while (acTime < time)
            {
                color.a = Mathf.Lerp(from, to, acTime / time);
                mat.color = color;

                yield return null;

                acTime += Time.deltaTime;
            }

            color.a = to;
            mat.color = color;
        }

        if (restore)
        {
            Restore();
        }
    }

    //-----------------------------------------------
    public void Restore(Material newSharedMaterial = null)
    {
        if (m_owner != null)
        {
            CGameWorld.GetRenderManager().RemoveRoleRenderEvent(m_owner);
            m_owner = null;
        }

        // A new shared material replaces the remembered one; otherwise the remembered one is
        // reassigned.
        if (m_renderer != null && newSharedMaterial != null)
        {
            m_sharedMaterial = newSharedMaterial;
            m_renderer.sharedMaterial = newSharedMaterial;
        }
        else if (m_renderer != null && m_sharedMaterial != null)
        {
            m_renderer.sharedMaterial = m_sharedMaterial;
        }

        if (m_coroutineHandler != null)
        {
            m_coroutineHandler.Stop();
            m_coroutineHandler = null;
        }
    }

    //---------------------------------------------------
    Material CacheAndReplaceMaterial()
    {
        if (m_renderer != null)
        {
            // Assigning material hands back a fresh instance. The clone is made once and reused on
            // later calls, and the original shared material is remembered only on that first call.
            if (m_clonedMaterial != null)
            {
                m_renderer.material = m_clonedMaterial;
            }
            else
            {
                m_sharedMaterial = m_renderer.sharedMaterial;
                m_clonedMaterial = m_renderer.material;
            }
        }

        return m_clonedMaterial;
    }

    //--------------------------------------------------
    public void Clear()
    {
        Restore();

        if (m_clonedMaterial != null)
        {
            CUtil.Destroy(m_clonedMaterial);
            m_clonedMaterial = null;
        }

        m_sharedMaterial = null;
        m_renderer = null;
    }

    public void OnChangeSharedMaterial(Material newSharedMaterial)
    {
        Restore(newSharedMaterial);

        // The old clone was based on the previous material, so it is destroyed and the next effect
        // clones the new one.
        if (m_clonedMaterial != null)
        {
            CUtil.Destroy(m_clonedMaterial);
            m_clonedMaterial = null;
        }
    }

}

//------------------------------------------
public class IcEffectParam
{
    public int m_iId;
    public eEffectAssetType m_eAssetType;
    public float m_scale;
    public string m_assetPath;
    public float m_duration;
    public eActorNode m_node;
    public bool bUseRideCenter = true;
}

public struct stComboHitEffect
{
    public int comboNum;
    public int effectId;

    public static stComboHitEffect Default
    {
        get {
            stComboHitEffect stemp;
            stemp.comboNum = 0;
            stemp.effectId = 0;

            return stemp;
        }
    }
};
