using System;
using Rewired;
using RaldeFen.DigestedRewired;
using UnityEngine;
using PadType = RaldeFen.DigestedRewired.ControllerType;

namespace MyScripts.GameCore
{
    /// <summary>
    /// Follows the controller the player used last and sets the platform whose prompts the game shows:
    /// the mouse and keyboard, or the kind of pad.
    /// </summary>
    public class GamepadPlatformSetter : MonoBehaviour
    {
        public static Action<Platform> OnGamepadPlatformChanged;
        public static Platform SettedPlatformByKey { get; private set; } = Platform.MOUSE_KEYBOARD;
        public static bool UsingGamepad { get; private set; }

        private static GamepadPlatformSetter _instance;

        [Tooltip("Gamepad code of each pad element, by element id (the codes of CoreManager's gamepad sprite keys).")]
        [SerializeField] private string[] _buttonSpriteKeys;

        private void Awake()
        {
            _instance = this;
        }

        private void Update()
        {
            if (!ReInput.isReady)
            {
                return;
            }

            var controller = ReInput.players.GetPlayer(0).controllers.GetLastActiveController();
            if (controller == null)
            {
                return;
            }

            var platform = GetPlatform(controller);
            if (platform == SettedPlatformByKey)
            {
                return;
            }

            SettedPlatformByKey = platform;
            UsingGamepad = platform != Platform.MOUSE_KEYBOARD;
            OnGamepadPlatformChanged?.Invoke(platform);
        }

        private static Platform GetPlatform(Controller controller)
        {
            if (!(controller is Joystick joystick))
            {
                return Platform.MOUSE_KEYBOARD;
            }

            switch (RewiredUtils.GetControllerTypeFromHardwareID(joystick.hardwareTypeGuid))
            {
                case PadType.Sony:
                    return Platform.PS4;
                case PadType.SwitchPro:
                    return Platform.SWITCH;
                default:
                    return Platform.XBOX;
            }
        }

        /// <summary>
        /// The gamepad code of a pad element, or null when it has none (the caller then shows the element's name).
        /// </summary>
        public static string GetButtonSpriteKey(int elementIdentifierId)
        {
            if (_instance == null || elementIdentifierId < 0 || elementIdentifierId >= _instance._buttonSpriteKeys.Length)
            {
                return null;
            }
            return _instance._buttonSpriteKeys[elementIdentifierId];
        }
    }
}
