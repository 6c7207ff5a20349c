/*
 * Wraps a Unity AudioSource with cached playback settings, a clip fetched through an
 * IcLoaderAsset, and an estimated end time that decides whether the wrapper counts as busy.
 * Property setters write to the cache, and also to the AudioSource when one exists. LoadClip hands
 * a path to the loader, and Loaded then reapplies the cache and acts on the last state chosen by
 * Play, Pause or Stop. Each state change and load moves m_endPlayTime, so IsPlaying answers from
 * timing rather than from the AudioSource. m_audio is only assigned in InitAudioSource, so without
 * that call nothing is heard.
 */
using UnityEngine;

public class IcAudioSource : MonoBehaviour
{
    /// <summary>
    /// Seconds a pending load keeps the source reserved.
    /// </summary>
    private const float MAX_LOAD_TIME = 2;
    /// <summary>
    /// Seconds a paused source stays reserved.
    /// </summary>
    private const float MAX_PAUSE_TIME = 300;

    private AudioSource    m_audio;
    private bool           m_loop           = false;
    private bool           m_mute           = false;
    private float          m_volume         = 1.0f;
    private float          m_pitch          = 1.0f;
    private float          m_minDistance    = 1.0f;
    private float          m_maxDistance    = 500f;
    private bool           m_playOnAwake    = true;
    /// <summary>
    /// Time.time after which a non-looping source counts as idle; -1 means it is idle now.
    /// </summary>
    private float          m_endPlayTime    = -1;
    public eAudioType      m_eAudioType     = eAudioType.Sound;
    /// <summary>
    /// Last requested state; Loaded applies it to the clip once the clip arrives.
    /// </summary>
    private stAudioClipPlayState m_state = stAudioClipPlayState.stop;
    /// <summary>
    /// Path of the last requested clip; LoadClip skips a request for the same path.
    /// </summary>
    private string         m_clipPath       = null;
    private IcLoaderAsset  m_loader         = null;

    //---------------------------外部使用的方法--------------------------------//
    void OnDestroy()
    {
        Clear();
    }

    /// <summary>
    /// Releases the clip, the AudioSource component, and the loader with its asset bundle; m_loader
    /// is nulled so a later LoadClip creates a new loader.
    /// </summary>
    public void Clear()
    {
        if (m_audio != null)
        {
            m_audio.clip = null;
            CUtil.Destroy(m_audio);
        }

        if (m_loader != null)
        {
            m_loader.UnloadAssetBundle(true);
            CUtil.Destroy(m_loader);
            m_loader = null;
        }
    }

	public float volume
	{
		get
		{
            return m_volume;
		}

		// The value is cached even without an AudioSource, so ConfigAudioSource can apply it once
		// a clip loads; the other setters follow the same rule.
		set
		{
            if (m_audio != null)
            {
                m_audio.volume = value;
            }

            m_volume = value;
		}
	}

	public float pitch
	{
		get
		{
            return m_pitch;
		}

		set
		{
            if (m_audio != null)
            {
                m_audio.pitch = value;
            }

            m_pitch = value;
		}
	}

    //是否循环  
    public bool loop
    {
        get
        {
            return m_loop;
        }

        set
        {
            if (m_audio != null)
            {
                m_audio.loop = value;
            }

            m_loop = value;
        }
    }

    //是否静音  
    public bool mute
    {
        get
        {
            return m_mute;
        }

        set
        {
            if (m_audio != null)
            {
                m_audio.mute = value;
            }

            m_mute = value;
        }
    }

    public float minDistance
    {
        get
        {
            return m_minDistance;
        }

        set
        {
            if (m_audio != null)
            {
                m_audio.minDistance = value;
            }

            m_minDistance = value;
        }
    }

    public float maxDistance
    {
        get
        {
            return m_maxDistance;
        }

        set
        {
            if (m_audio != null)
            {
                m_audio.maxDistance = value;
            }

            m_maxDistance = value;
        }
    }

    //是否自动播放
    public bool playOnAwake
    {
        get
        {
            return m_playOnAwake;
        }

        set
        {
            if (m_audio != null)
            {
                m_audio.playOnAwake = value;
            }

            m_playOnAwake = value;
        }
    }

    //暂停  
    public void Pause()
    {
        if (m_audio != null)
        {
            m_audio.Pause();
            // Keeps a paused source reserved for 300 s so GetAudioSource does not hand it out;
            // e.g. paused at Time.time 20, it reads as playing until 320.
            m_endPlayTime = Time.time + MAX_PAUSE_TIME;
        }
        m_state = stAudioClipPlayState.pause;
    }

    public void UnPause()
    {
        if (m_audio != null)
        {
            m_audio.UnPause();
            m_endPlayTime = Time.time + MAX_PAUSE_TIME;
        }
        m_state = stAudioClipPlayState.play;
    }

    public void Stop()
    {
        if (m_audio != null)
        {
            m_audio.Stop();
            // -1 makes IsPlaying false at once for a non-looping source; the end time only changes
            // when an AudioSource exists.
            m_endPlayTime = -1;
        }
        m_state = stAudioClipPlayState.stop;
    }

    public void Play()
    {
        // Without a clip, only the play state is recorded and Loaded starts playback later; with a
        // 3 s clip played at 10, the end time becomes 13.
        if (m_audio != null && m_audio.clip != null)
        {
            m_audio.Play();
            m_endPlayTime = Time.time + m_audio.clip.length;
        }
        m_state = stAudioClipPlayState.play;
    }

    public void LoadClip(string clipPath)
    {
        // Same path as the last request: no reload, and the clip and end time stay unchanged.
        if (m_clipPath == clipPath)
        {
            return;
        }

        // Cleared first, so the path is recorded only once a loader is set up.
        m_clipPath = null;

        if (m_loader != null)
        {
            // The previous bundle is unloaded before the same loader component is reused for the
            // new path.
            m_loader.UnloadAssetBundle(true);
        }

        if (m_audio != null)
        {
            m_audio.clip = null;
        }

        if (m_loader == null)
        {
            m_loader = this.gameObject.AddComponent<IcLoaderAsset>();
        }

        if (m_loader != null)
        {
            m_clipPath = clipPath;
            m_loader.SetAssetPath(m_clipPath, typeof(AudioClip));
            m_loader.SetLoadedCallback(Loaded);
            m_loader.loadLowPriority = true;
            m_loader.StartLoad();
        }

        // Reserves the source for 2 s of loading; e.g. at 5.0, IsPlaying stays true until 7.0
        // unless Play or Loaded sets another end time.
        m_endPlayTime = Time.time + MAX_LOAD_TIME;
    }

    private void Loaded(UnityEngine.Object asset)
    {
        // Assets that are not AudioClips, and wrappers without an AudioSource, are ignored, so the
        // requested state is never applied.
        AudioClip audio = (asset as AudioClip);
        if (audio == null || m_audio == null)
        {
            return;
        }

        // Reapplies cached settings, since setters may have run before the AudioSource or the clip
        // existed.
        ConfigAudioSource();

        m_audio.clip = audio;
        // Replays the last requested state; a play end time is recomputed from the real clip
        // length, replacing the 2 s load estimate.
        if (m_state == stAudioClipPlayState.play)
        {
            m_audio.Play();
            m_endPlayTime = Time.time + m_audio.clip.length;
        }
        else if (m_state == stAudioClipPlayState.pause)
        {
            m_audio.Pause();
            m_endPlayTime = Time.time + MAX_PAUSE_TIME;
        }
        else if (m_state == stAudioClipPlayState.stop)
        {
            m_audio.Stop();
            m_endPlayTime = -1;
        }
    }

    private void ConfigAudioSource()
    {
        if (m_audio == null)
            return;

        m_audio.volume        = m_volume;
        m_audio.pitch         = m_pitch;
        m_audio.loop          = m_loop;
        m_audio.mute          = m_mute;
        m_audio.minDistance   = m_minDistance;
        m_audio.maxDistance   = m_maxDistance;
        m_audio.playOnAwake   = m_playOnAwake;
    }

    //------------------------------------private------------------------------------------------//

    private void AudioSourceAttr()
    {
        if (m_audio == null)
            return;
        m_audio.volume          = m_volume;
        m_audio.pitch           = m_pitch;
        m_audio.loop            = m_loop;
        m_audio.mute            = m_mute;
        m_audio.minDistance     = m_minDistance;
        m_audio.maxDistance     = m_maxDistance;
        m_audio.playOnAwake     = m_playOnAwake;
    }
    //------------------------外部接口-------------------------------//
    public void InitAudioSource(bool bAddAudioSource = false)
    {
        // true always adds a new AudioSource, even if one exists; false reuses one already on the
        // GameObject and adds one only if there is none.
        if (bAddAudioSource)
        {
            m_audio = this.gameObject.AddComponent<AudioSource>();
        }
        else if (m_audio == null)
        {
            m_audio = this.gameObject.GetComponent<AudioSource>();
            if (m_audio == null)
            {
                m_audio = this.gameObject.AddComponent<AudioSource>();
            }
        }

        if (m_audio != null)
        {
            // Copies the component's current settings into the cache, overwriting the field
            // defaults, so later ConfigAudioSource calls keep them.
            m_volume = m_audio.volume;
            m_pitch = m_audio.pitch;
            m_loop = m_audio.loop;
            m_mute = m_audio.mute;
            m_minDistance = m_audio.minDistance;
            m_maxDistance = m_audio.maxDistance;
            m_playOnAwake = m_audio.playOnAwake;
        }
    }

    public string GetClipName()
    {
        if (m_audio != null && m_audio.clip != null)
        {
            return m_audio.clip.name;
        }

        return null;
    }

    public bool IsPlaying()
    {
        // Looping sources always report true; otherwise the current time is compared with the end
        // estimate, e.g. end 13 at Time.time 13.5 returns false, whatever m_audio.isPlaying says.
        if (!m_loop && (Time.time > m_endPlayTime))
        {
            return false;
        }

        return true;
    }

    public bool IsAudioClipPlaying()
    {
        // Unity's own playback state, or false when there is no AudioSource.
        if (m_audio != null)
        {
            return m_audio.isPlaying;
        }

        return false;
    }
}
