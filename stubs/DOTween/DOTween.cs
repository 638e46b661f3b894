// Stand-in for DOTween's static DOTween class and its tween manager, written for this project; not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// Runs every root tween once per simulated frame (through Engine.tweenUpdate), in creation
    /// order, with Time.deltaTime. A tween created during this update waits for the next frame.
    /// A killed tween stops at once; a tween whose target has been destroyed is killed.
    /// </summary>
    public static class DOTween {
        internal const Ease defaultEaseType = Ease.OutQuad;

        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() {
            Engine.onReset += Clear;
            Register();
        }

        static void Register() {
            Action update = Update;
            if (Engine.tweenUpdate != update) Engine.tweenUpdate = update;
        }

        /// <summary>Adds a new tween to the manager; shortcuts and Sequence() call this.</summary>
        internal static T Add<T>(T t) where T : Tween {
            Register();
            tweens.Add(t);
            return t;
        }

        /// <summary>Makes an empty sequence, which starts on the next tween update.</summary>
        public static Sequence Sequence() {
            return Add(new Sequence());
        }

        /// <summary>
        /// Kills the running tweens whose target is exactly targetOrId (not the tweens of its
        /// components or children), without completing them. Returns how many were killed.
        /// </summary>
        public static int Kill(object targetOrId) {
            if (targetOrId == null) return 0;
            return KillWhere(t => ReferenceEquals(t.target, targetOrId));
        }

        /// <summary>Kills the matching running tweens without completing them.</summary>
        internal static int KillWhere(Predicate<Tween> match) {
            int n = 0;
            foreach (Tween t in tweens.ToArray()) {
                if (!t.active || t.owner != null || !match(t)) continue;
                t.killed = true;
                n++;
            }
            return n;
        }

        static void Update() {
            double dt = Time.deltaTime;
            int count = tweens.Count; // tweens added from here on start next frame
            for (int i = 0; i < count && i < tweens.Count; i++) {
                Tween t = tweens[i];
                if (!t.active || t.owner != null) continue;
                if (t.TargetDestroyed) { t.killed = true; continue; }
                try {
                    t.Advance(dt);
                } catch (Exception e) {
                    t.killed = true;
                    Engine.Exception(e, "tween");
                }
            }
            tweens.RemoveAll(t => !t.active || t.owner != null);
        }

        static void Clear() {
            foreach (Tween t in tweens) t.killed = true;
            tweens.Clear();
        }
    }
}
