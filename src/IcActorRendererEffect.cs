/*
 * Wraps an actor's renderers in IcEffect objects and fans each material call out to all of them:
 * highlight, alpha, ghost, fade, restore, show and clear. Initialize must run first. Until it
 * succeeds m_effects stays null, and every other method then does nothing. OnChangeSharedMaterial
 * differs from the rest: it forwards only to the wrapper built from the renderer it is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcActorRendererEffect 
{
    List<IcEffect> m_effects = null;
    
    public IcActorRendererEffect() {
    }

    public bool Initialize(IcActor actor)
    {
        // Returns false before the list is allocated, so an actor with no renderers leaves this
        // object inert rather than holding an empty list.
        if(actor == null || actor.m_renderer == null || actor.m_renderer.Length < 1) 
        {
            return false;
        }

        m_effects = new List<IcEffect>();

        for (int i = 0; i < actor.m_renderer.Length; ++i)
        {
            Renderer r = actor.m_renderer[i];

            // Null entries and renderers carrying the effect manager's effect tag get no wrapper.
            // The list can therefore be shorter than actor.m_renderer, and its indices do not line
            // up with it.
            if(r != null && r.tag != IcEffectManager.Effect_Renderer_Tag) {
                IcEffect effect = new IcEffect();
                effect.Initialize(r);
                m_effects.Add(effect);
            }
            
        }

        return true;
    }

    public void SetHighLight(Color color, float time)
    {
        if(m_effects != null)
        {
            for (int i = 0; i < m_effects.Count; ++i)
            {
                IcEffect iEffect = m_effects[i];
                if (iEffect != null)
                {
                    iEffect.SetHighLight(color, time);
                }
            }
        }
    }

    public void SetAlpha(float to, float time)
    {
        if(m_effects != null)
        {
            for (int i = 0; i < m_effects.Count; ++i)
            {
                IcEffect iEffect = m_effects[i];
                if (iEffect != null)
                {
                    // SetAlpha is Fade with the start value fixed at -1 and restore false; Fade
                    // passes the caller's start value and restore flag through to the same
                    // IcEffect.SetAlpha.
                    iEffect.SetAlpha(to, time, -1, false);
                }
            }
        }
    }

    public void SetGhost(IcRole role)
    {
        if(m_effects != null)
        {
            for (int i = 0; i < m_effects.Count; ++i) 
            {
                IcEffect iEffect = m_effects[i];
                if (iEffect != null)
                {
                    iEffect.SetGhost(role);
                }
            }
        }
    }
        
    public void Fade(float from, float to, float time, bool restore)
    {
        if(m_effects != null)
        {
            for (int i = 0; i < m_effects.Count; ++i) {
                IcEffect iEffect = m_effects[i];
                if (iEffect != null)
                {
                    iEffect.SetAlpha(to, time, from, restore);
                }
            }
        }
    }
        
    public void Restore()
    {
        if(m_effects != null)
        {
            for (int i = 0; i < m_effects.Count; ++i)
            {
                IcEffect iEffect = m_effects[i];
                if (iEffect != null)
                {
                    iEffect.Restore(null);
                }
            }
        }
    }
        
    public void Show(bool bShow)
    {
        if(m_effects != null)
        {
            for (int i = 0; i < m_effects.Count; ++i)
            {
                IcEffect iEffect = m_effects[i];
                if (iEffect != null)
                {
                    iEffect.Show(bShow);
                }
            }
        }
    }

    public void Clear()
    {
        if(m_effects != null)
        {
            for (int i = 0; i < m_effects.Count; ++i)
            {
                IcEffect iEffect = m_effects[i];
                if (iEffect != null)
                {
                    iEffect.Clear();
                }
            }
        }
    }

    public void OnChangeSharedMaterial(Renderer renderer)
    {
        if(renderer == null || m_effects == null) {
            return;
        }

        for (int i = 0; i < m_effects.Count; ++i)
        {
            IcEffect iEffect = m_effects[i];
            if (iEffect != null)
            {
                // Matching is by renderer reference, so only the wrapper built from this exact
                // Renderer picks up its new shared material. A renderer skipped during Initialize
                // has no wrapper, and the call then does nothing.
                if (iEffect.GetRenderer() == renderer)
                {
                    iEffect.OnChangeSharedMaterial(renderer.sharedMaterial);
                }
            }
        }
    }
}
