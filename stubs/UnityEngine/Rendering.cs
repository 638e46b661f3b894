// Stand-in for UnityEngine.SpriteRenderer, TextMesh, TextAnchor and ParticleSystem, written for
// this project's host; not Unity's code. Nothing is drawn: they keep their state.
namespace UnityEngine {
    public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3, MiddleCenter = 4 }

    public class SpriteRenderer : Component {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class TextMesh : Component {
        [SerializeField] private string m_Text = "Hello World";
        [SerializeField] private int m_FontSize;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class ParticleSystem : Component {
        private bool playing;

        /// <summary>
        /// In Unity a system that does not loop stops playing once its particles are gone, but here
        /// isPlaying stays true until Stop.
        /// </summary>
        public bool isPlaying { get { return playing; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) {
            foreach (ParticleSystem ps in Systems(withChildren)) { ps.playing = true; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) {
            foreach (ParticleSystem ps in Systems(withChildren)) { ps.playing = false; }
        }

        ParticleSystem[] Systems(bool withChildren) {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
