/*
 * Drives one key of the on-screen keyboard. Its label shows the letter for the current language. A
 * click sends that label text, a space, a delete or a case toggle to the keyboard.
 */
using MyScripts.GameCore;
using TMPro;
using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
    public class UiVirtualKeyInput : JokerBehaviour
    {
        [Header("======== SPECIAL ACTION")]
        [Tooltip("Should this be added as a SPACE in the middle of the text?")]
        [SerializeField] private bool _isSpaceKey;
        [Tooltip("Should this delete a letter instead?")]
        [SerializeField] private bool _isBackspace;
        [Tooltip("Should this be added shift key?")]
        [SerializeField] private bool _isShiftToUpper;

        [Header("======== SETUP")]
        [SerializeField] private UiVirtualKeyboard _uiVirtualKeyboard;
        [SerializeField] private TextMeshProUGUI _inputText;
        /// <summary>
        /// Indexed by LanguageCurrent, so the array needs one entry per language, in that order.
        /// </summary>
        [Tooltip("Letter for each language, based on ENUM language.")]
        [SerializeField] private string[] _letterList;

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled key ignores language changes; the call
            // on enable refreshes the label to catch any change made meanwhile.
            CoreManager.OnLanguageChanged += Language_SetChanged;
            Language_SetChanged();
        }

        private void OnDisable()
        {
            CoreManager.OnLanguageChanged -= Language_SetChanged;
        }

        private void Start()
        {
            Language_SetChanged();
        }

        private void Language_SetChanged()
        {
            _inputText.text = _letterList[LanguageCurrent];
        }

        public void OnButtonClick()
        {
            // Backspace wins over shift, and shift over space; a plain key types its label text,
            // so what is typed follows the current language.
            if(_isBackspace)
            {
                _uiVirtualKeyboard.PressedVirtualKeyToDelete();
                return;
            }

            if(_isShiftToUpper)
            {
                _uiVirtualKeyboard.PressedVirtualKeyToUpperToggle();
                return;
            }

            _uiVirtualKeyboard.PressedVirtualKey(_isSpaceKey ? " " : _inputText.text);
        }
    }
}
