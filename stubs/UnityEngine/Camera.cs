// Stand-in for UnityEngine.Camera, written for this project's host; not Unity's code.
// An orthographic camera; screen space is Screen.width x Screen.height pixels with (0,0) at the
// bottom left.
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        [SerializeField] private float m_OrthographicSize = 5f;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        // The enabled camera tagged MainCamera on an active object, else the first enabled one.
        public static Camera main {
            get {
                Camera[] cams = Engine.ActiveObjects<Camera>().Where(c => c.enabled).ToArray();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        // z of the result is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = m_OrthographicSize, halfW = halfH * aspect;
            return new Vector3((local.x / halfW + 1f) * 0.5f * Screen.width, (local.y / halfH + 1f) * 0.5f * Screen.height, local.z);
        }

        // z of the argument is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float halfH = m_OrthographicSize, halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfW, (position.y / Screen.height * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
