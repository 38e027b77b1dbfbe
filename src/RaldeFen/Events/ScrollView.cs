using UnityEngine;

namespace RaldeFen.Events
{
    /// <summary>
    /// Marks the scrolling list that holds the key bindings (KeyboardKeyBindings requires it on its object).
    /// </summary>
    public class ScrollView : MonoBehaviour
    {
    }
}
