using UnityEngine;

namespace MyScripts.GameCore.GamepadWindow
{
    /// <summary>
    /// Puts its window on the pad's window stack while enabled and hands the presses to the window's behaviour.
    /// </summary>
    public class GamepadWindowHandler : MonoBehaviour
    {
        [SerializeField] private GamepadWindowBehaviour _windowBehaviour;

        private readonly GamepadWindowActions _actions = new GamepadWindowActions();

        private void Awake()
        {
            _actions.BPressedEvent = () => _windowBehaviour.ExecuteAction("B");
            _actions.XPressedEvent = () => _windowBehaviour.ExecuteAction("X");
            _actions.YPressedEvent = () => _windowBehaviour.ExecuteAction("Y");
            _actions.LTPressedEvent = () => _windowBehaviour.ExecuteAction("LT");
            _actions.RTPressedEvent = () => _windowBehaviour.ExecuteAction("RT");
        }

        private void OnEnable()
        {
            _actions.AddToStack();
        }

        private void OnDisable()
        {
            _actions.RemoveFromStack();
        }
    }
}
