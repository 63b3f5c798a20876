// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI package, not available here): base of the UI components.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }
}
