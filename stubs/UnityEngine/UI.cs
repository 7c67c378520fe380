// Stand-in for the Unity engine's UI system (not the real engine): only what the project's code calls.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : EventSystems.UIBehaviour { }
}
