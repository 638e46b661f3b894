// Stand-in for UnityEngine.EventSystems.EventSystem, written for this project's host; not Unity's
// code. Raycasts hit the UI Graphics of the overlay canvas.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
    public class EventSystem : UIBehaviour {
        [SerializeField] private int m_DragThreshold = 10;
        private static EventSystem s_Current;

        // The scene's enabled EventSystem.
        public static EventSystem current {
            get {
                if (s_Current == null || !s_Current.isActiveAndEnabled) {
                    s_Current = Engine.ActiveObjects<EventSystem>().FirstOrDefault(e => e.enabled);
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

        protected virtual void OnEnable() {
            if (s_Current == null || !s_Current.isActiveAndEnabled) s_Current = this;
        }
        protected virtual void OnDisable() {
            if (ReferenceEquals(s_Current, this)) s_Current = null;
        }

        // Every Graphic under eventData.position, topmost (latest in hierarchy order) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
            raycastResults.Clear();
            List<Graphic> graphics = Engine.ActiveObjects<Graphic>().ToList();
            for (int i = graphics.Count - 1; i >= 0; i--) {
                Graphic g = graphics[i];
                if (!g.Raycast(eventData.position)) continue;
                raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }

        // The topmost object under a screen point, or null.
        public GameObject RaycastTop(Vector2 screenPosition) {
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = screenPosition }, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        public bool IsPointerOverGameObject() {
            return Input.touchCount > 0 || Input.GetMouseButton(0) ? RaycastTop(Input.mousePosition) != null : false;
        }

        // For a touch: whether that finger is over a UI object.
        public bool IsPointerOverGameObject(int pointerId) {
            foreach (Touch t in Input.touches) {
                if (t.fingerId == pointerId) return RaycastTop(t.position) != null;
            }
            return false;
        }
    }
}
