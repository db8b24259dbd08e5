// Stand-in for Unity's AudioSource, AudioClip and UnityEngine.Audio mixers: keep their values; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    // isPlaying stays true from Play until Stop, or until the clip's length has passed (scaled by pitch)
    // for a clip that does not loop; no sound is made.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        bool m_bPlaying;
        float m_fStartTime;

        public bool isPlaying
        {
            get
            {
                if (m_bPlaying && !loop && Time.time - m_fStartTime >= clip.length / System.Math.Max(System.Math.Abs(pitch), 1e-4f)) m_bPlaying = false;
                return m_bPlaying;
            }
        }

        public void Play()
        {
            m_bPlaying = clip != null;
            m_fStartTime = Time.time;
        }

        public void Stop() { m_bPlaying = false; }

        // One-shots overlap the source's own clip and are not tracked.
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_dParameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_dParameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_dParameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach) { }
    }
}
