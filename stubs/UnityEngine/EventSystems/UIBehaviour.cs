// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components (a MonoBehaviour
// that knows whether it is active).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
