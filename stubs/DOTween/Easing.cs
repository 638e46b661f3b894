// Stand-in for DOTween's easing (standard easing formulas), written for this project; not DOTween's code.
using System;

namespace DG.Tweening {
    internal static class Easing {
        public const float DefaultOvershoot = 1.70158f;

        /// <summary>
        /// Maps the linear progress t (0..1) to the eased progress. 0 and 1 map exactly to 0 and 1;
        /// Back curves leave the range in between by an amount set by overshoot.
        /// </summary>
        public static float Evaluate(Ease ease, float t, float overshoot) {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease) {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    if (t < 0.5f) return 2f * t * t;
                    return -1f + (4f - 2f * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic: {
                    float u = t - 1f;
                    return u * u * u + 1f;
                }
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2.0);
                case Ease.OutCirc: {
                    float u = t - 1f;
                    return (float)Math.Sqrt(1f - u * u);
                }
                case Ease.InBack:
                    return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBack: {
                    float u = t - 1f;
                    return u * u * ((overshoot + 1f) * u + overshoot) + 1f;
                }
                default:
                    throw new ArgumentOutOfRangeException("ease", ease, "unknown ease");
            }
        }
    }
}
