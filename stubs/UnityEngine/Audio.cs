// Stand-in for the Unity engine: AudioSource and AudioClip. Nothing sounds: a clip keeps its samples,
// and a source plays for the clip's length by the frame clock.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] m_data = new float[0];

        public int channels { get; private set; }
        public int frequency { get; private set; }
        public int samples { get; private set; }
        public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                m_data = new float[lengthSamples * channels]
            };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, m_data, offsetSamples * channels, Math.Min(data.Length, m_data.Length - offsetSamples * channels));
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Copy(m_data, offsetSamples * channels, data, 0, Math.Min(data.Length, m_data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        bool m_playing, m_paused;
        float m_start, m_pausedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_paused || clip == null) return false;
                return loop || (Time.time - m_start) * Math.Abs(pitch) < clip.length;
            }
        }

        public void Play()
        {
            m_playing = true;
            m_paused = false;
            m_start = Time.time;
        }

        public void Stop() { m_playing = m_paused = false; }

        public void Pause()
        {
            if (!isPlaying) return;
            m_paused = true;
            m_pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!m_paused) return;
            m_paused = false;
            m_start += Time.time - m_pausedAt;
        }
    }
}
