// The host's `show` and `prefs` output.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host {
    public static class Show {
        /// <summary>
        /// Lists the active scene, then one line per active UI Text or TextMesh as its object path
        /// and its text. Rich-text tags are stripped and line breaks become " / ", so
        /// "&lt;b&gt;Hi&lt;/b&gt;\nYou" prints "Hi / You", while "3 &lt; 5" stays as it is.
        /// </summary>
        public static string Screen() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (Component c in Engine.ActiveObjects<Component>()) {
                string text = c is UnityEngine.UI.Text ? ((UnityEngine.UI.Text)c).text : c is TextMesh ? ((TextMesh)c).text : null;
                if (text == null) continue;
                // A TextMesh is not a Behaviour, so only a UI Text can be skipped for being
                // disabled.
                if (c is Behaviour && !((Behaviour)c).enabled) continue;
                sb.AppendLine(Path(c.transform) + ": " + Regex.Replace(text, "<[a-zA-Z/][^>]*>", "").Replace("\n", " / "));
            }
            return sb.ToString();
        }

        public static string Path(Transform t) {
            // Recurses up to the root, giving names such as "Canvas/Panel/Title".
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        public static string Prefs() {
            StringBuilder sb = new StringBuilder();
            // Ordinal order keeps the listing the same under any culture.
            foreach (string key in PlayerPrefs.Keys().OrderBy(k => k, StringComparer.Ordinal)) {
                sb.AppendLine(key + " = " + PlayerPrefs.Value(key));
            }
            return sb.ToString();
        }

        public static string Fields(Component c) {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Path(c.transform) + " (" + c.GetType().Name + ")");
            // Climbs from the component's own type through its base types. It stops at
            // MonoBehaviour or at the first type from another assembly, so engine fields never
            // show.
            for (Type t = c.GetType(); t != null && t.Assembly == c.GetType().Assembly && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Skips auto-property backing fields; public ones still print through the
                    // property loop below.
                    if (f.Name.Contains("<")) continue;
                    object v = f.GetValue(c);
                    // Two-dimensional arrays print as a grid under the field's name.
                    if (v is Array && ((Array)v).Rank == 2) {
                        sb.AppendLine(f.Name + " =");
                        sb.Append(Grid((Array)v));
                    }
                    else {
                        sb.AppendLine(f.Name + " = " + Value(v, 0));
                    }
                }
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
                    // Indexers and write-only properties are left out.
                    if (p.GetIndexParameters().Length == 0 && p.CanRead) sb.AppendLine(p.Name + " = " + Value(p.GetValue(c), 0));
                }
            }
            return sb.ToString();
        }

        // First index across, second index down from its highest value, so a board reads as it looks.
        static string Grid(Array a) {
            StringBuilder sb = new StringBuilder();
            // A 3×2 array prints two lines, y = 1 first, each indented by two spaces with three
            // cells.
            for (int y = a.GetLength(1) - 1; y >= 0; y--) {
                sb.Append("  ");
                for (int x = 0; x < a.GetLength(0); x++) sb.Append((x > 0 ? " " : "") + Cell(a.GetValue(x, y)));
                sb.AppendLine();
            }
            return sb.ToString();
        }

        static string Cell(object v) {
            // Any alpha above zero shows "#", a fully transparent colour ".".
            if (v is Color) return ((Color)v).a > 0 ? "#" : ".";
            if (v is Enum) return v.ToString();
            // Starts at depth 1, so a cell holding a collection gets only one level of brackets.
            return Value(v, 1);
        }

        static string Value(object v, int depth) {
            if (v == null) return "null";
            // A destroyed Unity object is still a reference, but the cast makes Unity's == report
            // it as null.
            if (v is UnityEngine.Object) return (UnityEngine.Object)v == null ? "null (destroyed)" : ((UnityEngine.Object)v).name;
            if (v is string) return "\"" + v + "\"";
            // Shows up to three decimals with a "." point: 1.23456f gives "1.235", 2f gives "2".
            if (v is float) return ((float)v).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
            if (v is Delegate) {
                Delegate d = (Delegate)v;
                return string.Join(", ", d.GetInvocationList().Select(x => x.Method.Name));
            }
            // Strings are caught above, so they never print as characters. From Fields, [[1, 2],
            // [3]] prints in full; a third nested level falls back to ToString.
            if (v is IEnumerable && depth < 2) {
                return "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(x => Value(x, depth + 1))) + "]";
            }
            return v.ToString();
        }
    }
}
