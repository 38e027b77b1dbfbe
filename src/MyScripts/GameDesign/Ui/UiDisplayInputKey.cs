/*
 * Shows the on-screen key hint for one action, as keyboard or gamepad icon and text, to match the
 * current input platform. OnEnable applies the current platform at once and then follows the
 * platform-change event until OnDisable unsubscribes. Every UI reference is optional and is
 * touched only when assigned. SetConsoleHint is an alternative state that hides all four elements
 * and shows the console hint object instead.
 */
using MyScripts.GameCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public class UiDisplayInputKey : JokerBehaviour
    {
        [Header("Keyboard")]
        [SerializeField] private Image _mainIconImg;
        [SerializeField] private TextMeshProUGUI _uiText;
        
        [Header("Gamepad")]
        [SerializeField] private Image _gamepadIconImg;
        [SerializeField] private TextMeshProUGUI _uiGamepadText;

        [Header("Consoles")]
        [SerializeField] private ShowControlsInfo dynamicHint;

        [Header("Interaction")]
        [SerializeField] private bool _showInteraction;
        [SerializeField] private bool _showRebase;
        [SerializeField] private bool _showRotate;
        [SerializeField] private bool _showBuild;

        /// <summary>
        /// Applying the current platform before subscribing makes the hint correct before any
        /// change event arrives.
        /// </summary>
        private void OnEnable()
        {
            DisplayInputKey(GamepadPlatformSetter.SettedPlatformByKey);
            GamepadPlatformSetter.OnGamepadPlatformChanged += DisplayInputKey;
        }

        private void OnDisable()
        {
            // Removing the handler pairs with OnEnable, so a disabled hint no longer reacts and is
            // not added twice on re-enable.
            GamepadPlatformSetter.OnGamepadPlatformChanged -= DisplayInputKey;
        }

        /// <summary>
        /// Toggle icon and text according to {Platform} parameter
        /// </summary>
        /// <param name="platform"> Enumerator (MainKeyboard or Gamepad)</param>
        private void DisplayInputKey(Platform platform)
        {
            dynamicHint?.gameObject.SetActive(false);
            TextMeshProUGUI textToEdit = null;
            // Any platform other than MainKeyboard takes the gamepad branch.
            if (platform == Platform.MainKeyboard)
            {
                if (_mainIconImg != null)
                {
                    _mainIconImg.gameObject.SetActive(true);
                }
                if (_uiText != null)
                {
                    _uiText.gameObject.SetActive(true);
                }
                if (_gamepadIconImg != null)
                {
                    _gamepadIconImg.gameObject.SetActive(false);
                }
                if (_uiGamepadText != null)
                {
                    _uiGamepadText.gameObject.SetActive(false);
                }

                textToEdit = _uiText;
            }
            else
            {
                if (_mainIconImg != null)
                {
                    _mainIconImg.gameObject.SetActive(false);
                }
                if (_uiText != null)
                {
                    _uiText.gameObject.SetActive(false);
                }
                if (_gamepadIconImg != null)
                {
                    _gamepadIconImg.gameObject.SetActive(true);
                }
                if (_uiGamepadText != null)
                {
                    _uiGamepadText.gameObject.SetActive(true);
                }

                textToEdit = _uiGamepadText;
            }
            // Stays null when the chosen text field is unassigned; the icons are still switched.
            if (textToEdit != null)
            {
                if (_showInteraction)
                {
                    textToEdit.text = GetKeyNameSprite_Interaction;
                }
                else if (_showRebase)
                {
                    textToEdit.text = GetKeyNameSprite_Rebase;
                }
                else if(_showRotate)
                {
                    textToEdit.text = GetKeyNameSprite_Rotate;
                }
                else if(_showBuild)
                {
                    textToEdit.text = GetKeyNameSprite_Build;
                }
            }
        }

        private void SetConsoleHint()
        {
            dynamicHint?.gameObject.SetActive(true);
            if (_mainIconImg != null)
            {
                _mainIconImg.gameObject.SetActive(false);
            }
            if (_uiText != null)
            {
                _uiText.gameObject.SetActive(false);
            }
            if (_gamepadIconImg != null)
            {
                _gamepadIconImg.gameObject.SetActive(false);
            }
            if (_uiGamepadText != null)
            {
                _uiGamepadText.gameObject.SetActive(false);
            }
        }
    }
}
