// Stand-in for Rewired.Integration.UnityUI.RewiredEventSystem: Unity UI's event system, as the Rewired integration ships it.
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredEventSystem : EventSystem
    {
    }
}
