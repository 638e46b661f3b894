// Stand-in for UnityEngine.PlayerPrefs, written for this project's host; not Unity's code.
// Kept in <Application.persistentDataPath>/playerprefs.txt: read on first use (and again when that
// folder changes), written by Save() and when the engine quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
    public static class PlayerPrefs {
        public const string FileName = "playerprefs.txt";

        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;   // the folder values came from; null when not loaded

        /// <summary>
        /// filePath, Reload, Keys and Value have no match in Unity's PlayerPrefs, which has no way
        /// to list or reload its keys.
        /// </summary>
        public static string filePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        // Reads the file again, dropping what was not saved.
        public static void Reload() {
            loadedFrom = null;
            Ensure();
        }

        static void Ensure() {
            string dir = Application.persistentDataPath;
            if (loadedFrom == dir) return;
            values.Clear();
            loadedFrom = dir;
            Engine.onQuit -= SaveOnQuit;
            Engine.onQuit += SaveOnQuit;
            string path = filePath;
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                switch (parts[0]) {
                    case "int": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
                    // Unity's PlayerPrefs has SetFloat and GetFloat, but this stub has neither, so
                    // a float read here can be seen only through HasKey, Keys and Value, and Save
                    // writes it back out.
                    case "float": values[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
                    case "string": values[key] = text; break;
                }
            }
        }

        static void SaveOnQuit() { if (loadedFrom != null) Save(); }

        public static void Save() {
            Ensure();
            Directory.CreateDirectory(loadedFrom);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values.OrderBy(p => p.Key, StringComparer.Ordinal)) {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(Path.Combine(loadedFrom, FileName), sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s) {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }
        static string Unescape(string s) {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static void SetInt(string key, int value) { Ensure(); values[key] = value; }
        public static void SetString(string key, string value) { Ensure(); values[key] = value ?? ""; }

        // A key of another type reads as the default, as in Unity.
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) {
            Ensure();
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) {
            Ensure();
            object v;
            return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { Ensure(); return values.ContainsKey(key); }
        public static void DeleteKey(string key) { Ensure(); values.Remove(key); }
        public static void DeleteAll() { Ensure(); values.Clear(); }

        // For the host's `prefs`: every key, sorted.
        public static List<string> Keys() {
            Ensure();
            return values.Keys.OrderBy(k => k, StringComparer.Ordinal).ToList();
        }
        // A key's value as text (numbers in invariant form), or null when there is none.
        public static string Value(string key) {
            Ensure();
            object v;
            if (!values.TryGetValue(key, out v)) return null;
            return v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
