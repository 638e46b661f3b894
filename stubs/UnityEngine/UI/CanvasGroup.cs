// Stand-in for UnityEngine.CanvasGroup, written for this project's host; not Unity's code.
namespace UnityEngine {
    public class CanvasGroup : Behaviour {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}
