using UnityEngine;

namespace MyScripts.GameCore.GamepadWindow
{
    /// <summary>
    /// What a window does when a pad button is pressed while it is on top (the key names the button: B, X, Y, LT, RT).
    /// </summary>
    public abstract class GamepadWindowBehaviour : MonoBehaviour
    {
        public abstract void ExecuteAction(string key);
    }
}
