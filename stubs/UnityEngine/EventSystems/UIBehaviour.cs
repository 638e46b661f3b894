// Stand-in for UnityEngine.EventSystems.UIBehaviour, written for this project's host; not Unity's code.
namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
