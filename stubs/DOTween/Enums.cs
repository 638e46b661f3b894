// Stand-in for DOTween (its enums and callback type), written for this project; not DOTween's code.
namespace DG.Tweening {
    /// <summary>A callback without arguments, as OnStart and OnComplete take.</summary>
    public delegate void TweenCallback();

    /// <summary>The easing curves the game's scripts use (see Easing.cs for the formulas).</summary>
    public enum Ease {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        OutSine,
        OutCirc,
        InBack,
        OutBack
    }

    /// <summary>How a looping tween starts its next loop.</summary>
    public enum LoopType {
        /// <summary>Every loop runs from the start value to the end value.</summary>
        Restart,
        /// <summary>Loops alternate: forwards, then backwards.</summary>
        Yoyo
    }

    /// <summary>How DORotate and DOLocalRotate reach their end angles.</summary>
    public enum RotateMode {
        /// <summary>Each axis takes the shortest way (never more than 180 degrees).</summary>
        Fast,
        /// <summary>Euler angles are interpolated as given, so a turn can exceed 360 degrees.</summary>
        FastBeyond360
    }
}

namespace DG.Tweening.Plugins.Core.PathCore {
    /// <summary>
    /// EndingEvent.cs names this namespace in a using directive but uses nothing from it (the game
    /// has no path tweens), so the namespace holds only this empty type, which makes it exist.
    /// </summary>
    public enum PathKind {
    }
}
