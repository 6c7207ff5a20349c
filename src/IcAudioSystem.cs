/*
 * Singleton that plays background music on a fixed IcAudioSource and other music and sounds on a
 * pool of child IcAudioSource objects, with a mute flag per category. Play calls build a resource
 * path from a fixed folder plus the file name, take an idle pooled source from GetAudioSource,
 * then load, configure and play it. SetMute stores a flag only when it changes, and ChangeState
 * then stops or restarts the background source and the matching pooled sources. While a category
 * is muted, new PlaySound, PlayMusic and PlayBGMusic calls for it return without doing anything.
 */
using System.Collections.Generic;

using UnityEngine;

public class IcAudioSystem : MonoBehaviour
{
	public IcAudioSource m_audioBG;
	public Transform     m_MusicRoot;

	public string m_loginClip;
    public string m_selectRoleClip;
    public string m_createRoleClip;
	public string m_worldMapClip;

	private bool m_muteMusic = false;
	private bool m_muteSound = false;
    private bool m_muteEffect = false;

	/// <summary>
	/// Grows on demand in GetAudioSource and never shrinks; m_audioBG is handled separately from
	/// it.
	/// </summary>
	private List<IcAudioSource> m_audioSources = new List<IcAudioSource>();

    public void SetMute(eAudioType type, bool bMute)
    {
        if (type == eAudioType.Music)
        {
            if (m_muteMusic != bMute)
            {
                m_muteMusic = bMute;
                // ChangeState runs only when the flag actually changes, so repeating the same mute
                // call does nothing.
                ChangeState(type, bMute);
            }
        }
        else if (type == eAudioType.Sound)
        {
            if (m_muteSound != bMute)
            {
                m_muteSound = bMute;
                ChangeState(type, bMute);
            }
        }
        else if (type == eAudioType.Effect)
        {
            if (m_muteEffect != bMute)
            {
                m_muteEffect = bMute;
                ChangeState(type, bMute);
            }
        }
    }

    public bool GetMute(eAudioType type)
    {
        if (type == eAudioType.Music)
        {
            return m_muteMusic;
        }
        else if (type == eAudioType.Sound)
        {
            return m_muteSound;
        }
        else
        {
            // Any type other than Music or Sound returns the Effect flag.
            return m_muteEffect;
        }
    }

	//-------------------------private-----------------------------------------//
	static IcAudioSystem instance = null;

	public static IcAudioSystem Instance
	{
		get{ return instance; }
	}

	void Awake()
	{
		// A second instance destroys its whole GameObject, leaving the first one as Instance.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}

		instance = this;
	}
	// Use this for initialization
	void Start()
	{
		if (m_audioBG != null)
		{
			// false reuses an AudioSource already on the background object and takes over its
			// settings.
			m_audioBG.InitAudioSource(false);
            m_audioBG.m_eAudioType = eAudioType.Music;
		}
	}

	private void ChangeState(eAudioType type, bool bMute)
	{
		if (type == eAudioType.Music)
		{
			if (m_audioBG != null)
			{
				if (bMute)
				{
					m_audioBG.Stop();
				}
				else
				{
                    // Restarts background music only if its AudioSource is not already playing, so
                    // unmuting never restarts a running track from the start.
                    if (!m_audioBG.IsAudioClipPlaying())
					    m_audioBG.Play();
				}
			}
		}
			
		for (int i = 0; i < m_audioSources.Count; ++i)
		{
			IcAudioSource audio = m_audioSources[i];
            if (audio == null)
                continue;

            if (audio.m_eAudioType != type)
                continue;
				
            // Uses the estimated IsPlaying; because Stop sets the end time to -1, a non-looping
            // source muted earlier fails this check on unmute, so only looping sources get
            // restarted.
            if (!audio.IsPlaying())
                continue;

			if (bMute)
			{
				audio.Stop();
			}
			else
			{
                // Only music sources resume on unmute; muted sounds stay stopped.
                if (audio.m_eAudioType != eAudioType.Music)
                    continue;

                if (!audio.IsAudioClipPlaying())
				    audio.Play();
			}
		}
	}

	public void PlayBGMusic(string fileName)
	{
        if (m_muteMusic)
        {
            return;
        }

        //暂时写死目录层级
		string path = string.Format("{0}{1}", "syncLoad/audio/music/", fileName);

		if (m_audioBG != null)
		{
			// Stop puts the source in the stop state; Play after LoadClip sets the play state, so
			// the clip starts when it arrives, or at once when the path matches and LoadClip
			// returns early.
			m_audioBG.Stop();
			m_audioBG.LoadClip(path);
			m_audioBG.Play();
		}
	}

    public void UnPauseBGMusic()
    {
        if (m_muteMusic)
        {
            return;
        }

        if (m_audioBG != null)
        {
            // Resuming is blocked while music is muted, but pausing is not.
            m_audioBG.UnPause();
        }
    }

    public void PauseBGMusic()
    {
        if (m_audioBG != null)
        {
            m_audioBG.Pause();
        }
    }

	public void OnSceneDestroy()
	{
		// Effect sources are left alone, and these calls do not change the mute flags.
		ChangeState(eAudioType.Music, true);
		ChangeState(eAudioType.Sound, true);
	}

    public void PlaySound(string fileName, float volume = 1f, bool loop = false)
    {
        if (m_muteSound)
        {
            return;
        }

        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }

        IcAudioSource audio = GetAudioSource();
		if (audio != null)
		{
			string path = "syncLoad/audio/sound/" + fileName;
			audio.LoadClip(path);
			// Set after LoadClip; both values are cached and reapplied by Loaded when the clip
			// arrives.
			audio.volume = volume;
			audio.loop = loop;
            audio.m_eAudioType = eAudioType.Sound;
			audio.Play();
        }
    }

    public void PlayMusic(string fileName, float volume, bool loop)
    {
        if (m_muteMusic)
        {
            return;
        }

        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }

        IcAudioSource audio = GetAudioSource();
        if (audio != null)
        {
            string path = "syncLoad/audio/music/" + fileName;
            audio.LoadClip(path);
            audio.volume = volume;
            audio.loop = loop;
            audio.m_eAudioType = eAudioType.Music;
            audio.Play();
        }
    }

    public bool effectMute()
    {
        return m_muteEffect;
    }

	protected IcAudioSource GetAudioSource()
	{
		IcAudioSource audio = null;

		// Takes the first non-null source whose estimated end has passed; destroyed components
		// compare equal to null in Unity and are skipped, and a source that is still loading stays
		// busy for 2 s.
		for (int i = 0; i < m_audioSources.Count; ++i)
		{
            IcAudioSource obj = m_audioSources[i];
            if (obj == null)
                continue;
            
            if (!obj.IsPlaying())
            {
                audio = obj;
                break;
            }
		}

		if (audio == null)
		{
			// With no idle source, a new child object with its own AudioSource is created and
			// appended to the pool.
			GameObject obj = new GameObject("AudioSource");
			CUtil.AddChild(this.transform, obj.transform);
			audio = obj.AddComponent<IcAudioSource>();
            audio.InitAudioSource(true);

			m_audioSources.Add(audio);
		}

		return audio;
	}
}
