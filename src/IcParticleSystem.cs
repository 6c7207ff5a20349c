/*
 * Wraps one ParticleSystem and turns off its playOnAwake. It stores the system's startSize at Init
 * as a base, so Play(s) scales from that base.
 */
using UnityEngine;

public class IcParticleSystem : MonoBehaviour 
{
	[SerializeField]
	public ParticleSystem m_ps;

	[SerializeField]
	private float m_particleScale = 1f;

	public void Init(ParticleSystem ps)
	{
		if (ps == null)
		{
			return;
		}

		m_particleScale = ps.startSize;

		// 过滤掉playOnAwake属性为true的情况
		ps.playOnAwake = false;

		m_ps = ps;	
	}

	public void Play()
	{
		if (m_ps == null)
		{
			return;
		}

		m_ps.Play(false);
	}

	public void Play(float s)
	{
		if (m_ps == null)
		{
			return;
		}

		// Sets size from the base rather than the current size. Example: base 2, s = 0.5 gives 1,
		// and calling it again still gives 1.
		m_ps.startSize = m_particleScale * s;
		m_ps.Play(false);
	}

	public void Stop()
	{
		if (m_ps == null)
		{
			return;
		}

		m_ps.Stop(false);
		m_ps.Clear(false);
	}

	public void Pause()
	{
		if (m_ps == null)
		{
			return;
		}

		m_ps.Pause(false);
	}

	public void SetParticleScale(float s)
	{
		if (m_ps == null)
		{
			return;
		}

		// Scales within 0.01 of 1 are ignored. Otherwise the current startSize is multiplied,
		// which compounds across calls. Positions and sizes of live particles are scaled too.
		if (Mathf.Abs(s - 1f) > 0.01f)
		{
			m_ps.startSize *= s;

			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[m_ps.maxParticles];
			int length = m_ps.GetParticles(particles);
			for (int i = 0; i < length; i++)
			{
				particles[i].position = particles[i].position * s;
				particles[i].startSize = particles[i].startSize * s;
			}
			m_ps.SetParticles(particles, length);
		}
	}
}
