// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): base of the UI components, with the
// engine messages that subclasses override as protected virtual methods (the engine calls them by name).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}
