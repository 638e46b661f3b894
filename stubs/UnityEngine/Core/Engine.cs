// Stand-in for Unity's player loop: life cycle, coroutines, simulated time, destroys and scene
// switching, driven frame by frame by the host. Written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        public const float FrameTime = 1f / 60f;
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        public static Action tweenUpdate;
        public static Action onQuit;
        public static Action onReset;
        public static Action<string> sceneLoaded;
        public static readonly List<string> errors = new List<string>();
        public static bool quitRequested;

        static readonly List<GameObject> roots = new List<GameObject>();
        static List<Action> later = new List<Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static string pendingScene;
        internal static string activeScene = "";
        static int deferDepth;
        static bool inEndOfFrame;

        // --- hierarchy ---
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

        public static IEnumerable<GameObject> AllGameObjects() {
            foreach (GameObject root in roots.ToList()) {
                foreach (GameObject go in Walk(root)) yield return go;
            }
        }
        static IEnumerable<GameObject> Walk(GameObject go) {
            if (go.destroyed) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToList()) {
                foreach (GameObject g in Walk(child.gameObject)) yield return g;
            }
        }
        public static IEnumerable<T> ActiveObjects<T>() {
            foreach (GameObject go in AllGameObjects()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList()) {
                    if (c is T && !c.destroyed) yield return (T)(object)c;
                }
            }
        }

        // --- life cycle ---
        sealed class Deferral : IDisposable {
            public void Dispose() {
                deferDepth--;
                if (deferDepth == 0) foreach (GameObject root in roots.ToList()) Refresh(root);
            }
        }
        // Objects made inside a using block get Awake and OnEnable when it ends, as a loaded
        // scene's objects do once all of them exist.
        public static IDisposable Deferred() { deferDepth++; return new Deferral(); }
        public static void Build(Action build) { using (Deferred()) build(); }

        internal static void Refresh(GameObject go) {
            if (deferDepth > 0 || go.destroyed) return;
            foreach (GameObject g in Walk(go).ToList()) {
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToList()) {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    if (active && !mb.awoken) {
                        mb.awoken = true;
                        Call(mb, "Awake");
                        if (g.destroyed || !g.activeInHierarchy) break;
                    }
                    bool shouldLive = active && mb.m_Enabled && !mb.destroyed;
                    if (shouldLive && !mb.live) {
                        mb.live = true;
                        if (!mb.started) mb.startPending = true;
                        Call(mb, "OnEnable");
                    }
                    else if (!shouldLive && mb.live) {
                        mb.live = false;
                        Call(mb, "OnDisable");
                        if (!active) StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static MethodInfo Find(Type type, string name) {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            }
            methods[key] = m;
            return m;
        }
        static object Call(MonoBehaviour mb, string name) {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            try {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e) {
                Exception(e.InnerException, mb.GetType().Name + "." + name);
                return null;
            }
        }
        internal static void Exception(Exception e, string where) {
            Error(where + ": " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        public static void Error(string message) {
            errors.Add(message);
            Console.Error.WriteLine("error: " + message);
        }

        // --- coroutines ---
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match) {
            foreach (Coroutine co in coroutines.ToList()) {
                if (co.owner == owner && match(co)) Finish(co);
            }
        }
        static void Finish(Coroutine co) {
            co.done = true;
            coroutines.Remove(co);
        }
        static void Step(Coroutine co) {
            bool more;
            try {
                more = co.routine.MoveNext();
            }
            catch (Exception e) {
                Exception(e, co.owner.GetType().Name + " coroutine");
                more = false;
            }
            if (co.done) return;
            if (!more) { Finish(co); return; }
            object y = co.routine.Current;
            co.waitUntil = 0;
            co.waitFor = null;
            co.endOfFrame = -1;
            if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is WaitForEndOfFrame) co.endOfFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            else if (y is IEnumerator) co.waitFor = StartCoroutine(co.owner, (IEnumerator)y);
            else co.waitFor = y;
            co.stepFrame = Time.frameCount;
        }
        static bool Ready(Coroutine co) {
            if (co.endOfFrame >= 0) return false;
            if (co.stepFrame == Time.frameCount && co.waitFor == null && co.waitUntil == 0) return false;
            if (co.waitUntil > 0) return Time.time >= co.waitUntil - 1e-4f;
            object w = co.waitFor;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return co.stepFrame != Time.frameCount;
        }

        // --- frames ---
        public static void Later(Action a) { later.Add(a); }

        public static void Run(float seconds) {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        /// <summary>
        /// One call runs one frame: queued Later actions, pending Start calls, Update, resumed
        /// coroutines, the tween hook, end-of-frame coroutines, due destroys, async load progress
        /// and then any scene switch. Unlike Unity, no FixedUpdate or LateUpdate is ever called and
        /// nothing is rendered.
        /// </summary>
        public static void Frame() {
            Time.frameCount++;
            Time.time += FrameTime;
            List<Action> now = later;
            later = new List<Action>();
            foreach (Action a in now) Guard(a, "later");

            foreach (MonoBehaviour mb in ActiveObjects<MonoBehaviour>().ToList()) {
                if (mb.live && mb.startPending && !mb.destroyed) {
                    mb.startPending = false;
                    mb.started = true;
                    object r = Call(mb, "Start");
                    if (r is IEnumerator && mb.gameObject.activeInHierarchy) StartCoroutine(mb, (IEnumerator)r);
                }
            }
            foreach (MonoBehaviour mb in ActiveObjects<MonoBehaviour>().ToList()) {
                if (mb.live && mb.started && !mb.destroyed) Call(mb, "Update");
            }
            foreach (Coroutine co in coroutines.ToList()) {
                if (!co.done && !co.owner.destroyed && Ready(co)) Step(co);
            }
            if (tweenUpdate != null) Guard(tweenUpdate, "tweens");

            inEndOfFrame = true;
            foreach (Coroutine co in coroutines.ToList()) {
                if (!co.done && co.endOfFrame >= 0 && co.endOfFrame <= Time.frameCount) { co.endOfFrame = -1; Step(co); }
            }
            inEndOfFrame = false;

            foreach (KeyValuePair<Object, float> d in destroyQueue.ToList()) {
                if (Time.time >= d.Value - 1e-4f) {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            foreach (AsyncOperation op in asyncLoads.ToList()) {
                // Progress climbs by 0.3 per frame and stops at 0.9, where it stays even once
                // isDone is true; Unity reports 1 when the operation is done.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation) {
                    asyncLoads.Remove(op);
                    op.activating = true;
                    pendingScene = op.sceneName;
                }
            }
            if (pendingScene != null) SwitchScene();
            Input.NextFrame();
        }

        static void Guard(Action a, string where) {
            try { a(); }
            catch (Exception e) { Exception(e, where); }
        }

        // --- destroy ---
        internal static void QueueDestroy(Object obj, float due) {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, due));
        }
        internal static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                else roots.Remove(go);
                go.destroyed = true;
                return;
            }
            Component comp = obj as Component;
            if (comp != null) {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }
        static void DestroyComponent(Component c) {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) {
                if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                StopCoroutines(mb, co => true);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // --- scenes ---
        internal static void LoadScene(string name) {
            asyncLoads.Clear();
            pendingScene = name;
        }
        internal static AsyncOperation LoadSceneAsync(string name) {
            asyncLoads.Clear();
            AsyncOperation op = new AsyncOperation(name);
            asyncLoads.Add(op);
            return op;
        }
        static void SwitchScene() {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in roots.ToList()) {
                if (!root.keptOnLoad) DestroyNow(root);
            }
            destroyQueue.RemoveAll(d => d.Key == null);
            activeScene = name;
            Action builder;
            using (Deferred()) {
                if (sceneBuilders.TryGetValue(name, out builder)) builder();
            }
            if (sceneLoaded != null) sceneLoaded(name);
        }
        public static void Quit() {
            if (onQuit != null) onQuit();
            quitRequested = true;
        }

        public static void Reset() {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear();
            later.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            asyncLoads.Clear();
            pendingScene = null;
            activeScene = "";
            deferDepth = 0;
            errors.Clear();
            quitRequested = false;
            Time.time = 0;
            Time.frameCount = 0;
            if (onReset != null) onReset();
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime is always the fixed step of 1/60 second here, and Frame advances time by
        /// exactly that much; Unity measures both from the real clock.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal float waitUntil;
        internal object waitFor;
        internal int endOfFrame = -1;
        internal int stepFrame;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner; this.routine = routine;
        }
    }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Unlike Unity's, this class does not implement IEnumerator, so it cannot be handed to
    /// StartCoroutine; a coroutine that yields it is held in Ready until keepWaiting turns false.
    /// </summary>
    public abstract class CustomYieldInstruction {
        public abstract bool keepWaiting { get; }
    }
    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction {
        internal readonly string sceneName;
        internal bool activating;
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
        public bool isDone { get { return activating && Engine.activeScene == sceneName; } }
        internal AsyncOperation(string sceneName) { this.sceneName = sceneName; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }
    public static class SceneManager {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
        /// <summary>
        /// Only the name is set; Unity's Scene also carries a handle, build index and loaded state,
        /// and two scenes compare by handle there.
        /// </summary>
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
