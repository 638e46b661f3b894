// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour),
// written for this project's host; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Plays Unity's object model for the host: an object flagged destroyed compares equal to null
    /// and converts to false, and a GameObject keeps a list of components that starts with its
    /// Transform. Activation, enabling and added components are reported to Engine.Refresh.
    /// Instantiate hands off to Cloner, which rebuilds the tree and records each original against
    /// its copy in a map. It then copies serialized fields from each original component to its
    /// copy, so that references pointing inside the copied hierarchy are switched to the matching
    /// clones.
    /// </summary>
    public class Object {
        private string m_Name;
        internal bool destroyed;
        private static int nextId = 1;
        private readonly int instanceId = nextId++;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return instanceId; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) {
            if (obj == null) return;
            Engine.QueueDestroy(obj, Time.time + t);
        }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // This stub marks the root of the target's hierarchy. It skips the warning that Unity
            // logs when the target is not a root GameObject.
            go.transform.root.gameObject.keptOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) {
            foreach (GameObject go in Engine.AllGameObjects()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) {
                    if (type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        internal bool keptOnLoad;
        private Transform m_Transform;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types) {
            this.name = name;
            bool rect = types.Contains(typeof(RectTransform));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.gameObject = this;
            components.Add(m_Transform);
            Engine.AddRoot(this);
            foreach (Type t in types) {
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            }
            Engine.Refresh(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy {
            get {
                if (destroyed || !m_Active) return false;
                Transform p = m_Transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (m_Active == value) return;
            m_Active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            if (type == typeof(RectTransform)) {
                if (!(m_Transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            // The type's RequireComponent and DisallowMultipleComponent attributes are never read
            // here. No required components are added and duplicates, including a second Transform,
            // are accepted, whereas Unity adds required components and refuses a duplicate.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Refresh(this);
            return c;
        }

        internal void AttachComponent(Component c) {
            c.gameObject = this;
            if (c is Transform) {
                components[components.IndexOf(m_Transform)] = c;
                m_Transform = (Transform)c;
            }
            else {
                components.Add(c);
            }
        }

        void ReplaceTransform(Transform t) {
            Transform old = m_Transform;
            t.gameObject = this;
            t.CopyFrom(old);
            components[0] = t;
            m_Transform = t;
            Transform parent = old.parent;
            if (parent != null) {
                int i = parent.children.IndexOf(old);
                parent.children[i] = t;
                t.parentT = parent;
            }
            foreach (Transform child in old.children) child.parentT = t;
            t.children.AddRange(old.children);
            old.children.Clear();
            old.destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }
        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list) {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) CollectInChildren(child.gameObject, includeInactive, list);
        }
    }

    public class Component : Object {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } internal set { m_GameObject = value; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        /// <summary>
        /// A tag that is not defined simply gives false in this stub, whereas Unity logs an error
        /// for it.
        /// </summary>
        public bool CompareTag(string t) { return m_GameObject.tag == t; }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled {
            get { return m_Enabled; }
            set {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null) Engine.Refresh(m_GameObject);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, live, startPending, started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy) {
                Engine.Error("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
    }

    // Copies a hierarchy as Instantiate does: serialized fields copied, references into the
    // original hierarchy pointed at their clones.
    static class Cloner {
        static readonly BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Clone(Object original, Transform parent) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList()) {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }
            Transform t = clone.transform, src = srcGo.transform;
            if (parent != null) {
                t.SetParent(parent, false);
            }
            else {
                Engine.AddRoot(clone);
                t.localPosition = src.position; t.localRotation = src.rotation;
            }
            Engine.Refresh(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
            GameObject go;
            using (Engine.Deferred()) {
                go = new GameObject(src.name);
            }
            Engine.RemoveRoot(go);
            go.m_Active = src.m_Active;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            foreach (Component c in src.components) {
                Component copy;
                if (c is Transform) {
                    copy = c is RectTransform ? new RectTransform() : new Transform();
                    ((Transform)copy).CopyFrom((Transform)c);
                }
                else {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    if (c is Behaviour) ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
                }
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentT = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f) {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map) {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(Fields)) {
                    if (!Serialized(f)) continue;
                    object value;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, 0, out value)) f.SetValue(dst, value);
                }
            }
        }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result) {
            result = null;
            if (depth > 10) return false;
            if (typeof(Object).IsAssignableFrom(type)) {
                Object o = value as Object;
                Object mapped;
                result = o != null && map.TryGetValue(o, out mapped) ? mapped : value;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) { result = value; return true; }
            if (type.IsValueType) { result = value; return true; }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract && !type.IsArray) return false;
            if (value == null) return true;
            if (type.IsArray) {
                if (type.GetArrayRank() != 1) return false;
                Type et = type.GetElementType();
                Array a = (Array)value;
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) {
                    object v;
                    if (!TryCopy(a.GetValue(i), et, map, depth + 1, out v)) return false;
                    copy.SetValue(v, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) {
                    object v;
                    if (!TryCopy(item, et, map, depth + 1, out v)) return false;
                    list.Add(v);
                }
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType) {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(Fields)) {
                        if (!Serialized(f)) continue;
                        object v;
                        if (TryCopy(f.GetValue(value), f.FieldType, map, depth + 1, out v)) f.SetValue(copy, v);
                    }
                }
                result = copy;
                return true;
            }
            return false;
        }
    }
}
