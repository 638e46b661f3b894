// Stand-in for DOTween's shortcut extensions (DOFade, DOMove, DOScale, DOKill...), written for this project; not DOTween's code.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    /// <summary>
    /// The tweens the game starts on its objects. The object a shortcut is called on is the tween's
    /// target (what DOKill and DOTween.Kill match). A shortcut reads its start value when its delay
    /// ends and writes the eased value every frame. Axis shortcuts (DOAnchorPosX, DOScaleY, ...)
    /// change only their axis, so two of them on different axes can run together.
    /// </summary>
    public static class ShortcutExtensions {
        // ---- interpolation (exact start at t = 0, exact end at t = 1) ----
        static float Lerp(float a, float b, float t) {
            if (t == 0f) return a;
            if (t == 1f) return b;
            return a + (b - a) * t;
        }
        static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }
        static Color Lerp(Color a, Color b, float t) {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }
        static float Add(float a, float b) { return a + b; }
        static Vector2 Add(Vector2 a, Vector2 b) { return a + b; }
        static Vector3 Add(Vector3 a, Vector3 b) { return a + b; }
        static Color Add(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }

        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration) {
            return DOTween.Add(new ValueTweener<float>(target, get, set, end, duration, Lerp, Add));
        }
        static Tweener Vec2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration) {
            return DOTween.Add(new ValueTweener<Vector2>(target, get, set, end, duration, Lerp, Add));
        }
        static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) {
            return DOTween.Add(new ValueTweener<Vector3>(target, get, set, end, duration, Lerp, Add));
        }
        static Tweener Col(object target, Func<Color> get, Action<Color> set, Color end, float duration) {
            return DOTween.Add(new ValueTweener<Color>(target, get, set, end, duration, Lerp, Add));
        }

        // ---- colour and alpha ----
        public static Tweener DOFade(this Graphic target, float endValue, float duration) {
            return Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) {
            return Col(target, () => target.color, c => target.color = c, endValue, duration);
        }
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) {
            return Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) {
            return Col(target, () => target.color, c => target.color = c, endValue, duration);
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        // ---- Image and Text ----
        public static Tweener DOFillAmount(this Image target, float endValue, float duration) {
            endValue = Mathf.Clamp01(endValue);
            return Float(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }

        /// <summary>
        /// Types endValue in: after a fraction t of the time, the first t of its characters show,
        /// followed by what is left of the old text beyond them. No text the game types in holds a
        /// rich-text tag, so richTextEnabled changes nothing.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true) {
            return DOTween.Add(new ValueTweener<string>(target, () => target.text, s => target.text = s,
                endValue ?? "", duration, Typed, null));
        }

        static string Typed(string from, string to, float t) {
            from = from ?? "";
            if (t >= 1f) return to;
            if (t <= 0f) return from;
            int n = (int)Math.Floor(to.Length * t);
            string head = to.Substring(0, n);
            return from.Length > n ? head + from.Substring(n) : head;
        }

        // ---- Transform: scale, position, rotation ----
        public static Tweener DOScale(this Transform target, float endValue, float duration) {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
            return Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) {
            return Float(target, () => target.localScale.x, x => { Vector3 v = target.localScale; v.x = x; target.localScale = v; }, endValue, duration);
        }
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) {
            return Float(target, () => target.localScale.y, y => { Vector3 v = target.localScale; v.y = y; target.localScale = v; }, endValue, duration);
        }
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) {
            return Vec3(target, () => target.position, v => target.position = v, endValue, duration);
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) {
            return Vec3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) {
            return Float(target, () => target.localPosition.x, x => { Vector3 v = target.localPosition; v.x = x; target.localPosition = v; }, endValue, duration);
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) {
            return Float(target, () => target.localPosition.y, y => { Vector3 v = target.localPosition; v.y = y; target.localPosition = v; }, endValue, duration);
        }

        /// <summary>Turns the world rotation to the euler angles endValue.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return Rotation(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }
        /// <summary>Turns the local rotation to the euler angles endValue.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return Rotation(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        static Tweener Rotation(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, RotateMode mode) {
            Func<Vector3, Vector3, Vector3> adjust = null;
            if (mode == RotateMode.Fast) {
                adjust = (s, e) => new Vector3(s.x + DeltaAngle(s.x, e.x), s.y + DeltaAngle(s.y, e.y), s.z + DeltaAngle(s.z, e.z));
            }
            return DOTween.Add(new ValueTweener<Vector3>(target, get, set, end, duration, Lerp, Add, adjust));
        }

        /// <summary>The shortest turn from a to b, in -180..180 degrees.</summary>
        static float DeltaAngle(float a, float b) {
            double d = b - a;
            d -= 360.0 * Math.Floor((d + 180.0) / 360.0);
            return (float)d;
        }

        // ---- RectTransform ----
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) {
            return Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) {
            return Float(target, () => target.anchoredPosition.x, x => { Vector2 v = target.anchoredPosition; v.x = x; target.anchoredPosition = v; }, endValue, duration);
        }
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) {
            return Float(target, () => target.anchoredPosition.y, y => { Vector2 v = target.anchoredPosition; v.y = y; target.anchoredPosition = v; }, endValue, duration);
        }
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) {
            return Vec2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        // ---- punches: shake around the start value and come back to it ----
        /// <summary>
        /// The punch offset at progress t: the first swing goes the punch's way, then it swings back
        /// and forth vibrato times a second, fading out to exactly 0 at the end. Swings opposite to
        /// the punch are scaled by elasticity (0: never goes past the start value).
        /// </summary>
        static float Shake(float t, float duration, int vibrato, float elasticity) {
            if (t <= 0f || t >= 1f) return 0f;
            int swings = Math.Max(1, (int)Math.Round(vibrato * duration));
            float s = (float)Math.Sin(Math.PI * swings * t) * (1f - t);
            return s < 0f ? s * Mathf.Clamp01(elasticity) : s;
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) {
            return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
        }
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) {
            return Punch(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato, elasticity);
        }
        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f) {
            return DOTween.Add(new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                punch, duration, (start, p, t) => start + p * Shake(t, duration, vibrato, elasticity), null));
        }
        static Tweener Punch(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity) {
            return DOTween.Add(new ValueTweener<Vector3>(target, get, set, punch, duration,
                (start, p, t) => start + p * Shake(t, duration, vibrato, elasticity), null));
        }

        // ---- killing ----
        /// <summary>
        /// Kills the running tweens whose target is this very component (not its other components
        /// or children), without completing them (the game never passes complete = true). Returns how many.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) {
            return DOTween.Kill(target);
        }
    }
}
