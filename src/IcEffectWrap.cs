/*
 * Collects every effect behaviour and particle system under this object so they can be started and
 * stopped as one effect. Start walks the transform tree once, depth-first. It gathers each
 * NcEffectBehaviour, wraps each ParticleSystem in an added IcParticleSystem, and turns off trail
 * autodestruct. It then plays the particles at the stored scale. PlayEffect and StopEffect drive
 * both lists. The lists stay null until a matching component is found, so every loop checks for
 * null first.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcEffectWrap : MonoBehaviour 
{
	private List<IcParticleSystem> m_particles;
	private List<NcEffectBehaviour> m_effects;

	private float m_particleScale = 1.0f;

	/// <summary>
	/// If PlayEffect runs before Start, the lists are still null and only m_particleScale is
	/// stored. Start then plays the particles with that stored scale.
	/// </summary>
	private void Start()
	{
		InitList(transform);
		PlayParticle(m_particleScale);
	}

	/// <summary>
	/// Pre-order recursion: the node's own components are collected before its children, so list
	/// order follows the hierarchy from top to bottom.
	/// </summary>
	private void InitList(Transform t)
	{
		if (t == null)
		{
			return;
		}

		InitEffects(t);

		for (int i = 0, iMax = t.childCount; i < iMax; i++)
		{
			InitList(t.GetChild(i));
		}
	}

	private void InitEffects(Transform t)
	{
		if (t == null)
		{
			return;
		}

		NcEffectBehaviour[] components = t.GetComponents<NcEffectBehaviour>();
		if (components != null && components.Length > 0)
		{
			if (m_effects == null)
			{
				m_effects = new List<NcEffectBehaviour>();
			}

			m_effects.AddRange(components);
		}

		ParticleSystem ps = t.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			// The wrapper records the system's current startSize as its base, so later Play(scale)
			// calls multiply that base instead of compounding earlier scales.
			IcParticleSystem icps = t.gameObject.AddComponent<IcParticleSystem>();
			icps.Init(ps);
			if (m_particles == null)
			{
				m_particles = new List<IcParticleSystem>();
			}
			m_particles.Add(icps);
		}

		TrailRenderer trailRenderer = t.GetComponent<TrailRenderer>();
		if (trailRenderer != null)
		{
			// Unity destroys a GameObject whose TrailRenderer has autodestruct set once the trail
			// goes idle; clearing it keeps the object alive so the effect can be replayed.
			trailRenderer.autodestruct = false;
		}
	}

	public void PlayParticle(float particleScale)
	{
		if (m_particles != null)
		{
			for (int i = 0; i < m_particles.Count; i++)
			{
				if (m_particles[i] != null)
				{
					m_particles[i].Play(particleScale);
				}
			}
		}
	}

	public void PlayEffect(float particleScale)
	{
		// Stored so that a Start that has not yet run still uses this scale.
		m_particleScale = particleScale;

		if (m_effects != null)
		{
			for (int i = 0; i < m_effects.Count; i++)
			{
				if (m_effects[i] != null)
				{
					m_effects[i].PlayEffect();
				}
			}
		}

		PlayParticle(particleScale);
	}

	public void StopEffect()
	{
		if (m_effects != null)
		{
			for (int i = 0; i < m_effects.Count; i++)
			{
				if (m_effects[i] != null)
				{
					m_effects[i].StopEffect();
				}
			}
		}

		if (m_particles != null)
		{
			for (int i = 0; i < m_particles.Count; i++)
			{
				if (m_particles[i] != null)
				{
					m_particles[i].Stop();
				}
			}
		}
	}
}
