// Stand-in for DOTween's tween settings (SetEase, SetDelay, SetLoops, callbacks...), written for this project; not DOTween's code.
namespace DG.Tweening {
    public static class TweenSettingsExtensions {
        /// <summary>Sets the easing curve (default OutQuad).</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener {
            t.ease = ease;
            t.overshoot = Easing.DefaultOvershoot;
            return t;
        }

        /// <summary>Sets the easing curve; overshoot is how far InBack/OutBack go past the ends.</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tweener {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        /// <summary>Waits this many seconds before starting (only once, not before every loop).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            t.delay = delay;
            return t;
        }

        /// <summary>Plays the tween loops times (-1: forever), each loop restarting or going back.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tweener {
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        /// <summary>The end value is added to the start value (read when the delay ends).</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tweener {
            t.relative = isRelative;
            return t;
        }

        /// <summary>Called once, when the delay is over and the tween begins.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween {
            t.onStart = action;
            return t;
        }

        /// <summary>Called once, when the tween (all its loops) has ended; not when it is killed.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            t.onComplete = action;
            return t;
        }
    }
}
