// Stand-in for UnityEngine.AudioClip and AudioSource, written for this project's host; not Unity's
// code. Nothing is heard: a source remembers what it played, in order, in `played`.
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioClip : Object {
        int m_Samples, m_Channels = 1, m_Frequency = 44100;

        // A named placeholder clip, one second long.
        public AudioClip() : this("") { }
        public AudioClip(string name) : this(name, 1f) { }
        public AudioClip(string name, float lengthSeconds) {
            this.name = name;
            m_Samples = (int)(lengthSeconds * m_Frequency);
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            AudioClip c = new AudioClip(name, 0f);
            c.m_Samples = lengthSamples;
            c.m_Channels = channels;
            c.m_Frequency = frequency;
            return c;
        }

        public float length { get { return m_Frequency > 0 ? m_Samples / (float)m_Frequency : 0f; } }
        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
    }

    public class AudioSource : Behaviour {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;

        private bool playing, paused;
        private float startTime;
        private readonly List<string> m_Played = new List<string>();

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        // Names of the clips played (Play and PlayOneShot), oldest first.
        public List<string> played { get { return m_Played; } }
        public string lastPlayed { get { return m_Played.Count > 0 ? m_Played[m_Played.Count - 1] : null; } }

        // Play-ing the clip: true until Stop, or until the clip's length has passed unless it loops.
        public bool isPlaying {
            get {
                if (!playing || paused || m_Clip == null) return false;
                return m_Loop || Time.time - startTime < m_Clip.length;
            }
        }

        bool CanPlay() {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play() {
            if (!CanPlay()) return;
            paused = false;
            if (m_Clip == null) { playing = false; return; }
            playing = true;
            startTime = Time.time;
            m_Played.Add(m_Clip.name);
        }

        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) {
            if (clip == null) {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay()) return;
            m_Played.Add(clip.name);
        }
    }
}
