// Stand-in for UnityEngine.UI.Graphic, written for this project's host; not Unity's code.
// UI is an overlay canvas: a RectTransform's position is in screen pixels.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Whether a ray at a screen point hits this graphic: active and enabled, a raycast target,
        // and inside its screen rectangle.
        public virtual bool Raycast(Vector2 screenPoint) {
            if (!IsActive() || !m_RaycastTarget) return false;
            RectTransform rt = rectTransform;
            return rt != null && rt.ScreenRect().Contains(screenPoint);
        }
    }
}
