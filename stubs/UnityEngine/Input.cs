// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode, written for this project's host;
// not Unity's code. The host presses, moves and releases pointers and keys through the Host*
// methods; pointer 0 is both mouse button 0 and the first touch (as Unity makes the mouse from the
// first touch on a phone); pointer 1 is a second touch. A key or button is "down" for one frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Escape is the phone's back key (the host's `key escape`).
    public enum KeyCode { Escape = 27 }

    public static class Input {
        // Touches by finger id (0 or 1), in the order they were pressed.
        static readonly List<Touch> active = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;
        static Vector3 m_MousePosition;

        static Input() {
            Engine.onReset += HostReset;
        }

        // --- what the game reads ---
        public static Vector3 mousePosition { get { return m_MousePosition; } }
        public static int touchCount { get { return active.Count; } }
        public static Touch[] touches { get { return active.ToArray(); } }

        public static Touch GetTouch(int index) {
            if (index < 0 || index >= active.Count) throw new ArgumentException("Index out of bounds.");
            return active[index];
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        // --- what the host does ---
        // Puts finger `pointer` (0 or 1) down at a screen point.
        public static void HostPress(int pointer, Vector2 position) {
            int i = Index(pointer);
            Touch t = new Touch { fingerId = pointer, position = position, phase = TouchPhase.Began };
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
            if (t.phase != TouchPhase.Began && position != t.position) t.phase = TouchPhase.Moved;
            t.position = position;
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

        // Presses a key for one frame: down this frame, not the next.
        public static void HostKeyDown(KeyCode key) {
            keysDown.Add(key);
        }

        // Nothing pressed, no touches.
        public static void HostReset() {
            active.Clear();
            keysDown.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            m_MousePosition = Vector3.zero;
        }

        static int Index(int pointer) { return active.FindIndex(t => t.fingerId == pointer); }

        // Called by the engine at the end of every frame.
        internal static void NextFrame() {
            keysDown.Clear();
            mouseDown = false;
            mouseUp = false;
            active.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < active.Count; i++) {
                Touch t = active[i];
                t.phase = TouchPhase.Stationary;
                active[i] = t;
            }
        }
    }
}
