// Stand-in for UnityEngine.AudioClip and AudioSource, written for this project's host; not Unity's
// code. Nothing is heard: a source remembers what it played, in order, in `played`.
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioClip : Object {
        // A blank placeholder clip; the host names it.
        public AudioClip() { name = ""; }
    }

    public class AudioSource : Behaviour {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;

        private readonly List<string> m_Played = new List<string>();

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        // Names of the clips played (Play and PlayOneShot), oldest first.
        public List<string> played { get { return m_Played; } }
        public string lastPlayed { get { return m_Played.Count > 0 ? m_Played[m_Played.Count - 1] : null; } }

        bool CanPlay() {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play() {
            if (!CanPlay()) return;
            if (m_Clip == null) return;
            m_Played.Add(m_Clip.name);
        }

        public void PlayOneShot(AudioClip clip) {
            if (clip == null) {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay()) return;
            m_Played.Add(clip.name);
        }
    }
}
