// Fills the serialized reference fields that a scene builder left null, as a scene would hold
// them: a GameObject or engine component becomes a new child named after the field, a project
// MonoBehaviour the scene's instance of that type (else a new one, filled the same way), a Sprite
// or AudioClip a blank placeholder named after the field, a [Serializable] class a new filled one.
// Arrays stay as the builder set them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host {
    public static class Filler {
        static readonly Assembly game = typeof(DataBase).Assembly;

        public static void Fill(params GameObject[] roots) {
            List<MonoBehaviour> all = roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
            foreach (MonoBehaviour mb in all) {
                if (mb.GetType().Assembly == game) FillObject(mb, mb.gameObject, roots, 0);
            }
        }

        static void FillObject(object target, GameObject owner, GameObject[] roots, int depth) {
            if (depth > 4) return;
            for (Type t = target.GetType(); t != null && t.Assembly == game; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    object value = f.GetValue(target);
                    if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null) continue;
                    object made = Make(f.FieldType, f.Name, owner, roots, depth);
                    if (made != null) f.SetValue(target, made);
                }
            }
        }

        static object Make(Type type, string name, GameObject owner, GameObject[] roots, int depth) {
            if (type == typeof(GameObject)) return Child(name, owner);
            if (type == typeof(Sprite)) return Placeholders.Sprite(name);
            if (type == typeof(AudioClip)) return Placeholders.Clip(name);
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) {
                if (type.Assembly == game) {
                    Component found = roots.Select(r => r.GetComponentsInChildren<Component>(true).FirstOrDefault(c => type.IsInstanceOfType(c)))
                        .FirstOrDefault(c => c != null);
                    if (found != null) return found;
                    Component made = Child(name, owner).AddComponent(type);
                    FillObject(made, made.gameObject, roots, depth + 1);
                    return made;
                }
                if (typeof(Transform).IsAssignableFrom(type)) return Child(name, owner).transform;
                return Child(name, owner).AddComponent(type);
            }
            if (type.Assembly == game && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && type.GetConstructor(Type.EmptyTypes) != null) {
                object o = Activator.CreateInstance(type);
                FillObject(o, owner, roots, depth + 1);
                return o;
            }
            return null;
        }

        static GameObject Child(string name, GameObject owner) {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }

    // Blank placeholders for the game's art and sound.
    public static class Placeholders {
        public static Sprite Sprite(string name) {
            Texture2D tex = new Texture2D(4, 4);
            Sprite s = UnityEngine.Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
        public static Sprite[] Sprites(string name, int count) {
            return Enumerable.Range(0, count).Select(i => Sprite(name + "_" + i)).ToArray();
        }
        public static AudioClip Clip(string name) {
            AudioClip c = new AudioClip();
            c.name = name;
            return c;
        }
    }
}
