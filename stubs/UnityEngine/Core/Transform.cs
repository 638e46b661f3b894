// Stand-in for Unity's Transform and RectTransform, written for this project's host; not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Keeps the hierarchy as a parent link plus an ordered child list, and the Engine tracks
    /// objects that have no parent as roots. World position, rotation and lossy scale are worked
    /// out on every read by walking up the parents. SetParent reads the world values before
    /// relinking and writes them back afterwards, so the object keeps its place in the world.
    /// </summary>
    public class Transform : Component, IEnumerable {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        internal virtual void CopyFrom(Transform t) {
            m_LocalPosition = t.m_LocalPosition;
            m_LocalRotation = t.m_LocalRotation;
            m_LocalScale = t.m_LocalScale;
        }

        public Transform parent {
            get { return parentT; }
            set { SetParent(value, true); }
        }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
        /// <summary>
        /// Only direct children whose name matches exactly are found. Unlike Unity's Find, a path
        /// with '/' separators is not followed.
        /// </summary>
        public Transform Find(string n) {
            foreach (Transform c in children) if (c.name == n) return c;
            return null;
        }
        public int GetSiblingIndex() { return parentT != null ? parentT.children.IndexOf(this) : Engine.RootIndex(gameObject); }

        public void SetSiblingIndex(int index) {
            // For a root object this does nothing, whereas Unity reorders the root objects in the
            // scene.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentT != null) parentT.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 position {
            get { return parentT != null ? parentT.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = parentT != null ? parentT.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation {
            get { return parentT != null ? parentT.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
        }
        public Vector3 lossyScale {
            get { return parentT != null ? Vector3.Scale(parentT.lossyScale, m_LocalScale) : m_LocalScale; }
        }

        public Vector3 TransformPoint(Vector3 p) {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentT != null ? parentT.TransformPoint(local) : local;
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 inParent = parentT != null ? parentT.InverseTransformPoint(p) : p;
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
    }

    // UI is an overlay canvas: position is in screen pixels, anchoredPosition is the local x,y.
    public class RectTransform : Transform {
        private Vector2 m_SizeDelta = new Vector2(100, 100);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyFrom(Transform t) {
            base.CopyFrom(t);
            RectTransform r = t as RectTransform;
            if (r == null) return;
            m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot;
        }

        public Vector2 anchoredPosition {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        // The rectangle on screen, for raycasts.
        public Rect ScreenRect() {
            Vector3 p = position, s = lossyScale;
            float w = m_SizeDelta.x * Mathf.Abs(s.x), h = m_SizeDelta.y * Mathf.Abs(s.y);
            return new Rect(p.x - m_Pivot.x * w, p.y - m_Pivot.y * h, w, h);
        }
    }
}
