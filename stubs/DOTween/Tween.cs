// Stand-in for DOTween's Tween, Tweener and Sequence, written for this project; not DOTween's code.
using System;
using System.Collections.Generic;

namespace DG.Tweening {
    /// <summary>
    /// A tween on simulated time. Its clock runs first through the delay; when the delay ends it
    /// starts (reads its start value, calls OnStart), then plays its loops; at the end it writes the
    /// exact end value and completes (OnComplete). A tween is run by the DOTween manager (a root
    /// tween) or by the Sequence that owns it.
    /// </summary>
    public abstract class Tween {
        /// <summary>Tolerance in seconds, the same the engine's WaitForSeconds uses.</summary>
        internal const double Epsilon = 1e-4;

        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal Sequence owner;

        internal bool killed;
        internal bool complete;
        bool started;
        bool completeCalled;
        double delayElapsed;
        double position;
        internal double fed; // time already given to this tween by its sequence

        /// <summary>Length of one loop, without the delay.</summary>
        internal abstract float Duration { get; }
        /// <summary>Reads the start value (called once, when the delay ends).</summary>
        internal abstract void Startup();
        /// <summary>Shows the tween at time pos after its delay; final means its very end.</summary>
        internal abstract void Render(double pos, bool final);

        /// <summary>Delay plus all loops; infinite for endless loops.</summary>
        internal double FullDuration {
            get { return loops < 0 ? double.PositiveInfinity : delay + (double)Duration * loops; }
        }

        internal bool active { get { return !killed && !complete; } }

        /// <summary>True once the object this tween animates has been destroyed.</summary>
        internal bool TargetDestroyed {
            get {
                UnityEngine.Object o = target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        /// <summary>Moves the tween's clock by dt seconds, then calls OnComplete if it just ended.</summary>
        internal void Advance(double dt) {
            Step(dt);
            if (complete && !killed && !completeCalled) {
                completeCalled = true;
                if (onComplete != null) onComplete();
            }
        }

        void Step(double dt) {
            if (!active) return;
            if (!started) {
                delayElapsed += dt;
                if (delayElapsed < delay - Epsilon) return;
                dt = Math.Max(0.0, delayElapsed - delay);
                started = true;
                Startup();
                if (onStart != null) onStart();
                if (!active) return;
            }
            position += dt;
            double total = loops < 0 ? double.PositiveInfinity : (double)Duration * loops;
            if (position >= total - Epsilon) {
                complete = true;
                Render(total, true);
            } else {
                Render(position, false);
            }
        }
    }

    /// <summary>A tween that animates one value from its start value to an end value.</summary>
    public abstract class Tweener : Tween {
        internal float duration;
        internal Ease ease = DOTween.defaultEaseType;
        internal float overshoot = Easing.DefaultOvershoot;
        internal bool relative;

        internal override float Duration { get { return duration; } }

        internal override void Render(double pos, bool final) {
            int loop;
            float p;
            if (final) {
                loop = loops < 0 ? 0 : loops - 1;
                p = 1f;
            } else if (duration <= 0f) {
                loop = 0;
                p = 1f;
            } else {
                loop = (int)Math.Floor(pos / duration);
                p = (float)((pos - (double)loop * duration) / duration);
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            Write(Easing.Evaluate(ease, p, overshoot));
        }

        /// <summary>Writes the value at eased progress t (exactly the start at 0, the end at 1).</summary>
        internal abstract void Write(float t);
    }

    /// <summary>A tweener over a value read with a getter and written with a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;          // start + change, for SetRelative; null: not relative-able
        readonly Func<T, T, T> adjustEnd;    // (start, end) -> end actually reached, e.g. shortest turn
        readonly T endValue;
        T startValue;
        T to;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
                            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> adjustEnd = null) {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
            this.adjustEnd = adjustEnd;
        }

        internal override void Startup() {
            startValue = getter();
            to = endValue;
            if (relative && add != null) to = add(startValue, endValue);
            else if (adjustEnd != null) to = adjustEnd(startValue, endValue);
        }

        internal override void Write(float t) {
            setter(lerp(startValue, to, t));
        }
    }

    /// <summary>
    /// A group of tweens on one clock. Append places a tween at the current end, Insert at a given
    /// time. The sequence owns its tweens: they run only as the sequence's time passes them.
    /// </summary>
    public sealed class Sequence : Tween {
        struct Entry {
            public double at;
            public Tween tween;
        }
        readonly List<Entry> entries = new List<Entry>();
        double length;

        internal Sequence() { }

        internal override float Duration { get { return (float)length; } }

        public Sequence Append(Tween t) {
            return Insert((float)length, t);
        }

        public Sequence Insert(float atPosition, Tween t) {
            if (t == null || t == this) return this;
            t.owner = this;
            entries.Add(new Entry { at = atPosition, tween = t });
            double end = atPosition + t.FullDuration;
            if (end > length) length = end;
            return this;
        }

        internal override void Startup() { }

        internal override void Render(double pos, bool final) {
            for (int i = 0; i < entries.Count; i++) {
                Tween t = entries[i].tween;
                if (!t.active) continue;
                if (t.TargetDestroyed) { t.killed = true; continue; }
                double local = final ? double.PositiveInfinity : pos - entries[i].at;
                if (local < 0) continue;
                double dt = local - t.fed;
                t.fed = local;
                t.Advance(dt);
                if (killed) return; // a callback killed the sequence
            }
        }
    }
}
