// The host: starts the engine stand-in with the persistent managers, then runs typed commands in
// place of a finger, one frame after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host {
    public static class HostApp {
        public static bool Ended { get; private set; }
        public static TextWriter Out = Console.Out;

        public static void Start(string dataDir, string language = null) {
            Engine.Reset();
            Ended = false;
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = Path.GetFullPath(dataDir);
            Application.systemLanguage = language == null ? SystemLanguage.English
                : (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language, true);
            PlayerPrefs.Reload();
            Scenes.Register();
            Engine.sceneLoaded = name => Out.WriteLine("scene " + name);
            Engine.Build(Scenes.Persistent);
            SceneManager.LoadScene("CharacterSelectScene");
            Engine.Frame();
        }

        public static void Command(string line) {
            for (int i = 0; i < line.Length; i++) {
                if (line[i] == '#' && (i == 0 || char.IsWhiteSpace(line[i - 1]))) { line = line.Substring(0, i); break; }
            }
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            try {
                Run(w);
            }
            catch (Exception e) {
                Out.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            if (!Ended) Engine.Frame();
            if (Engine.quitRequested && !Ended) End();
        }

        static void Run(string[] w) {
            switch (w[0]) {
                case "wait": Engine.Run(F(w[1])); break;
                case "call": Call(w); break;
                case "click": Click(w[1]); break;
                case "down": Pointer(w[1], "down"); break;
                case "up": Pointer(w[1], "up"); break;
                case "enter": Pointer(w[1], "enter"); break;
                case "exit": Pointer(w[1], "exit"); break;
                case "drag": Drag(w[1], new Vector2(F(w[2]), F(w[3]))); break;
                case "press": Input.HostPress(0, w[1].StartsWith("@") ? ScreenPoint(Find<GameObject>(w[1].Substring(1))) : new Vector2(F(w[1]), F(w[2]))); break;
                case "move": Input.HostMove(0, new Vector2(F(w[1]), F(w[2]))); break;
                case "release": Input.HostRelease(0); break;
                case "press2": Input.HostPress(1, new Vector2(F(w[1]), F(w[2]))); break;
                case "move2": Input.HostMove(1, new Vector2(F(w[1]), F(w[2]))); break;
                case "release2": Input.HostRelease(1); break;
                case "key": Input.HostKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
                case "show": Out.Write(w.Length > 1 ? Show.Fields(FindComponent(w[1])) : Show.Screen()); break;
                case "prefs": Out.Write(Show.Prefs()); break;
                case "quit": End(); break;
                default: Out.WriteLine("unknown command: " + w[0]); break;
            }
        }

        static void End() {
            if (!Engine.quitRequested) Engine.Quit();
            PlayerPrefs.Save();
            Ended = true;
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // --- finding objects: TYPE[#N] or an object's name ---
        public static Type TypeNamed(string name) {
            foreach (Assembly a in new[] { typeof(DataBase).Assembly, typeof(GameObject).Assembly }) {
                Type t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return t;
            }
            return null;
        }

        public static Component FindComponent(string spec) {
            string name = spec;
            int n = 0;
            int i = spec.IndexOf('#');
            if (i >= 0) { name = spec.Substring(0, i); n = int.Parse(spec.Substring(i + 1)); }
            Type t = TypeNamed(name);
            if (t != null) {
                Component c = Engine.ActiveObjects<Component>().Where(x => t.IsInstanceOfType(x)).Skip(n).FirstOrDefault();
                if (c == null) throw new Exception("no active " + spec);
                return c;
            }
            GameObject go = Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.name == name).Skip(n).FirstOrDefault();
            if (go == null) throw new Exception("no active " + spec);
            return go.transform;
        }

        static T Find<T>(string spec) where T : class {
            Component c = FindComponent(spec);
            return typeof(T) == typeof(GameObject) ? c.gameObject as T : c as T;
        }

        static void Call(string[] w) {
            Component target = FindComponent(w[1]);
            string[] args = w.Skip(3).ToArray();
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == w[2] && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("no method " + w[2] + " with " + args.Length + " arguments on " + target.GetType().Name);
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
            object r = m.Invoke(target, values);
            if (r is System.Collections.IEnumerator) ((MonoBehaviour)target).StartCoroutine((System.Collections.IEnumerator)r);
        }

        static object Convert(string s, Type t) {
            if (t == typeof(string)) return s;
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s, true);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        static void Click(string spec) {
            GameObject go = Find<GameObject>(spec);
            UnityEngine.UI.Button b = go.GetComponent<UnityEngine.UI.Button>() ?? go.GetComponentInChildren<UnityEngine.UI.Button>();
            if (b == null) throw new Exception("no active button on " + spec);
            if (!b.interactable) throw new Exception(spec + " is not interactable");
            if (b.transform.lossyScale.x == 0 || b.transform.lossyScale.y == 0) throw new Exception(spec + " is hidden at scale 0");
            b.onClick.Invoke();
        }

        public static Vector2 ScreenPoint(GameObject go) {
            RectTransform r = go.transform as RectTransform;
            if (r != null) {
                Rect rect = r.ScreenRect();
                return new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
            }
            Camera cam = Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
        }

        static readonly HashSet<GameObject> dragging = new HashSet<GameObject>();

        static PointerEventData EventData(Vector2 pos) {
            return new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos };
        }

        static void Pointer(string spec, string kind) {
            GameObject go = Find<GameObject>(spec);
            Vector2 pos = ScreenPoint(go);
            PointerEventData data = EventData(pos);
            switch (kind) {
                case "down":
                    Input.HostPress(0, pos);
                    foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                    break;
                case "up":
                    if (dragging.Remove(go)) {
                        data.position = Input.mousePosition;
                        foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
                    }
                    Input.HostRelease(0);
                    foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                    break;
                case "enter":
                    foreach (IPointerEnterHandler h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
                    break;
                case "exit":
                    foreach (IPointerExitHandler h in go.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
                    break;
            }
        }

        static void Drag(string spec, Vector2 pos) {
            GameObject go = Find<GameObject>(spec);
            if (Input.GetMouseButton(0)) Input.HostMove(0, pos);
            else Input.HostPress(0, pos);
            PointerEventData data = EventData(pos);
            if (dragging.Add(go)) {
                foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
            }
            foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(data);
        }
    }
}
