/*
 * Runs an on-screen keyboard shared through a static Instance. ShowVirtualKeyboard opens the
 * window with a starting text, placeholder, character limit and callback, and the keys then edit
 * the input field. FinishTextInput calls the callback once with the edited text and true;
 * CancelTextInput calls it with the starting text and false. Both then call HideVirtualKeyboard,
 * which clears every piece of session state. While the window is open, a change in gamepad use
 * moves focus between the first key and the input field.
 */
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public class UiVirtualKeyboard : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private TMPro.TMP_InputField _keyboardInputField;
        [SerializeField] private GameObject _mainKeyboardWindow;
        [Tooltip("Use this in case virtual keyboard is being used.")]
        [SerializeField] private TMPro.TextMeshProUGUI _uiTextForUpperLabel;
        [SerializeField] private Button _firstKeyToFocus;

        [SerializeField, MyScripts.Utilities.ReadOnly] private bool _useUppercaseForTexts;
        [SerializeField, MyScripts.Utilities.ReadOnly] private bool[] _firstClicksToCleanText;

        private string _originalText;
        /// <summary>
        /// Set by ShowVirtualKeyboard and nulled by HideVirtualKeyboard, so each opened session
        /// reports through it at most once.
        /// </summary>
        System.Action<string, bool> _onTextFinished;

        public static UiVirtualKeyboard Instance {
            get; private set;
        }

        private void OnEnable()
        {
            UiGamePadHelper.OnUsingGamepadChange += ChangeFocus;
        }

        private void OnDisable()
        {
            UiGamePadHelper.OnUsingGamepadChange -= ChangeFocus;
        }

        private void Awake()
        {
            // The first keyboard to wake becomes Instance; a later one destroys only its own
            // component and leaves its GameObject in place.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        private void Start()
        {
            CheckUpperCase();

            // The window starts hidden; ShowVirtualKeyboard opens it.
            _mainKeyboardWindow.SetActive(false);
        }

        private void Update()
        {
            // Without a gamepad, the cancel key closes an open keyboard and hands the starting
            // text back through the callback.
            if(_mainKeyboardWindow.activeSelf)
            {
                if(!GamepadPlatformSetter.UsingGamepad)
                {
                    if(KeyInputCancel)
                    {
                        CancelTextInput();
                    }
                }
            }
        }

        public void ChangeFocus(bool usingGamepad)
        {
            if (!_mainKeyboardWindow.activeSelf)
            {
                return;
            }

            if (usingGamepad)
            {
                _firstKeyToFocus.Select();
                return;
            }

            _keyboardInputField.Select();
        }

        public void ShowVirtualKeyboard(string currentInputText, string placeholderText, int characterLimit, System.Action<string, bool> callback) {
            _mainKeyboardWindow.SetActive(true);
            _firstKeyToFocus.Select();
            _keyboardInputField.text = currentInputText;
            // In TextMeshPro a limit of 0 means no limit, and PressedVirtualKey treats 0 the same
            // way.
            _keyboardInputField.characterLimit = characterLimit;

            ((TMPro.TMP_Text)_keyboardInputField.placeholder).text = placeholderText;
            // Kept so a cancel can hand the caller back the text it started with.
            _originalText = currentInputText;
            _onTextFinished = callback;
        }

        private void HideVirtualKeyboard()
        {
            _mainKeyboardWindow.SetActive(false);
            _keyboardInputField.text = "";
            ((TMPro.TMP_Text)_keyboardInputField.placeholder).text = "";
            _originalText = "";
            _onTextFinished = null;
        }

        public void FinishTextInput() {
            // The callback runs before HideVirtualKeyboard because hiding sets it to null.
            _onTextFinished?.Invoke(_keyboardInputField.text, true);
            HideVirtualKeyboard();
        }

        public void CancelTextInput() {
            _onTextFinished?.Invoke(_originalText, false);
            HideVirtualKeyboard();
        }

        public void InputFieldEndEdit() {
            // With a gamepad, ending the field's edit does not submit, and the keyboard stays
            // open.
            if (!GamepadPlatformSetter.UsingGamepad) { 
                FinishTextInput();
            }
        }

        #region HANDLE VIRTUAL KEYBOARD

        public void PressedVirtualKey(string keyText)
        {
            string finalText = _useUppercaseForTexts ? keyText.ToUpper() : keyText;
            
            if (_keyboardInputField != null) {
                // A key is appended only while the text is shorter than the limit; with a limit of
                // 10 and 10 characters typed, further keys are ignored.
                if(_keyboardInputField.characterLimit == 0 || _keyboardInputField.text.Length < _keyboardInputField.characterLimit) {
                    _keyboardInputField.text  += finalText;
                }
            }
        }

        public void PressedVirtualKeyToDelete()
        {
            if (_keyboardInputField != null && _keyboardInputField.text.Length > 0)
            {
                // Removes the last character; an empty field is left as is.
                var newString = _keyboardInputField.text.Remove(_keyboardInputField.text.Length - 1);
                _keyboardInputField.text = newString;
            }
        }

        public void PressedVirtualKeyToUpperToggle()
        {
            _useUppercaseForTexts = !_useUppercaseForTexts;
            CheckUpperCase();
        }

        private void CheckUpperCase()
        {
            // The label reads "AB" while keys are uppercased and "ab" while they are typed as
            // labeled.
            _uiTextForUpperLabel.text = _useUppercaseForTexts ? "AB" : "ab";
        }
        #endregion
    }
}
