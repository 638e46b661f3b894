// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode, written for this project's host;
// not Unity's code. The host presses, moves and releases pointers and keys through the Host*
// methods; pointer 0 is both mouse button 0 and the first touch (as Unity makes the mouse from the
// first touch on a phone); pointer 1 is a second touch. A key or button is "down" for one frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input {
        // Touches by finger id (0 or 1), in the order they were pressed.
        static readonly List<Touch> active = new List<Touch>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();   // released at the end of this frame
        static bool mouseHeld, mouseDown, mouseUp;
        static Vector3 m_MousePosition;

        static Input() {
            Engine.onReset += HostReset;
        }

        // --- what the game reads ---
        public static Vector3 mousePosition { get { return m_MousePosition; } }
        public static int touchCount { get { return active.Count; } }
        public static Touch[] touches { get { return active.ToArray(); } }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool anyKey { get { return keysHeld.Count > 0 || mouseHeld; } }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || mouseDown; } }

        public static Touch GetTouch(int index) {
            if (index < 0 || index >= active.Count) throw new ArgumentException("Index out of bounds.");
            return active[index];
        }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || (key == KeyCode.Mouse0 && mouseHeld); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || (key == KeyCode.Mouse0 && mouseDown); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key) || (key == KeyCode.Mouse0 && mouseUp); }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        // --- what the host does ---
        // Puts finger `pointer` (0 or 1) down at a screen point.
        public static void HostPress(int pointer, Vector2 position) {
            int i = Index(pointer);
            Touch t = new Touch { fingerId = pointer, position = position, rawPosition = position, deltaPosition = Vector2.zero, tapCount = 1, phase = TouchPhase.Began };
            if (i >= 0) active[i] = t;
            else active.Add(t);
            if (pointer == 0) {
                m_MousePosition = position;
                if (!mouseHeld) mouseDown = true;
                mouseHeld = true;
            }
        }

        // Presses mouse button 0 alone, with no touch, as a mouse on a computer does.
        public static void HostMousePress(Vector2 position) {
            m_MousePosition = position;
            if (!mouseHeld) mouseDown = true;
            mouseHeld = true;
        }

        // Moves a held finger (or, for pointer 0 with no touch, the mouse) to a screen point.
        public static void HostMove(int pointer, Vector2 position) {
            if (pointer == 0) m_MousePosition = position;
            int i = Index(pointer);
            if (i < 0) return;
            Touch t = active[i];
            Vector2 delta = position - t.position;
            t.deltaPosition = t.phase == TouchPhase.Began ? delta : t.deltaPosition + delta;
            t.position = position;
            t.rawPosition = position;
            t.deltaTime = Time.deltaTime;
            if (t.phase != TouchPhase.Began) t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
            active[i] = t;
        }

        // Lifts a finger; it reads as Ended for this frame and is gone after it.
        public static void HostRelease(int pointer) {
            int i = Index(pointer);
            if (i >= 0) {
                Touch t = active[i];
                t.phase = TouchPhase.Ended;
                active[i] = t;
            }
            if (pointer == 0 && mouseHeld) {
                mouseHeld = false;
                mouseUp = true;
            }
        }

        // Presses a key for one frame: down (and held) this frame, up the next.
        public static void HostKeyDown(KeyCode key) {
            keysDown.Add(key);
            keysHeld.Add(key);
            tapped.Add(key);
        }

        // Holds a key until HostKeyUp.
        public static void HostKeyHold(KeyCode key) {
            if (keysHeld.Add(key)) keysDown.Add(key);
        }
        public static void HostKeyUp(KeyCode key) {
            if (keysHeld.Remove(key)) keysUp.Add(key);
            tapped.Remove(key);
        }

        public static bool HostIsHeld(int pointer) { return Index(pointer) >= 0 || (pointer == 0 && mouseHeld); }

        // Nothing pressed, no touches.
        public static void HostReset() {
            active.Clear();
            keysHeld.Clear(); keysDown.Clear(); keysUp.Clear(); tapped.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            m_MousePosition = Vector3.zero;
        }

        static int Index(int pointer) { return active.FindIndex(t => t.fingerId == pointer); }

        // Called by the engine at the end of every frame.
        internal static void NextFrame() {
            keysDown.Clear();
            keysUp.Clear();
            foreach (KeyCode k in tapped) {
                keysHeld.Remove(k);
                keysUp.Add(k);
            }
            tapped.Clear();
            mouseDown = false;
            mouseUp = false;
            active.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < active.Count; i++) {
                Touch t = active[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                t.deltaTime = Time.deltaTime;
                active[i] = t;
            }
        }
    }
}
