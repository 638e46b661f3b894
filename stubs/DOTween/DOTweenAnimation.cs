// Stand-in for DOTween's DOTweenAnimation component, written for this project; not DOTween's code.
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// A tween animation placed on an object in a scene. The game only stops these (DOKill), so
    /// the stand-in carries no animation of its own: DOKill stops every running tween whose target
    /// is this object or one of its components (its Transform, Image, ...).
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour {
        public void DOKill() {
            GameObject go = gameObject;
            DOTween.KillWhere(t => {
                if (ReferenceEquals(t.target, go)) return true;
                Component c = t.target as Component;
                return !ReferenceEquals(c, null) && ReferenceEquals(c.gameObject, go);
            });
        }
    }
}
