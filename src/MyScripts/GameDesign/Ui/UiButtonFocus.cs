/*
 * Gives gamepad focus to a chosen button when this panel appears. On enable and on Start it gets
 * the UiGamePadHelper instance, registers itself, and asks the helper to focus a fixed button
 * and/or the first Button found under a search object. On disable it unregisters. With
 * _preLoadFirst, the first OnEnable is skipped once, so the work for that first enable happens in
 * Start.
 */
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public class UiButtonFocus : JokerBehaviour
    {
        [Header("======== SETTINGS")]
        [Tooltip("First option to focus.")]
        [SerializeField] private GameObject _buttonToFocusOn;
        [Tooltip("First option to focus.")]
        [SerializeField] private GameObject _gameObjectToSearch;
        [SerializeField] private bool _preLoadFirst;
        
        private UiButtonAnimator _uiButtonAnimator;
        private UiGamePadHelper _uiGamePadHelper;
        private bool _preLoaded;

        private void OnEnable()
        {
            // Skips only the very first enable; each later enable registers and focuses as usual.
            if (_preLoadFirst && !_preLoaded)
            {
                _preLoaded = true;
                return;
            }

            if (_uiGamePadHelper == null)
            {
                _uiGamePadHelper = UiGamePadHelper.Instance;
            }

            if (_uiGamePadHelper != null)
            {
                _uiGamePadHelper.AddUiButtonFocus(this);
            }

            // Does nothing if no helper instance was found.
            SetFocus();
        }

        private void OnDisable()
        {
            if (_uiGamePadHelper != null)
            {
                _uiGamePadHelper.RemoveUiButtonFocus(this);
            }
        }

        /// <summary>
        /// Repeats registration and focus after the first enable, which covers the preload skip and
        /// a helper instance that was not ready during OnEnable.
        /// </summary>
        private void Start()
        {
            if (_uiGamePadHelper == null)
            {
                _uiGamePadHelper = UiGamePadHelper.Instance;
            }

            if (_uiGamePadHelper != null)
            {
                _uiGamePadHelper.AddUiButtonFocus(this);
            }

            SetFocus();
        }

        public void SetFocus()
        {
            if (_uiGamePadHelper == null)
            {
                return;
            }
            
            // Both targets are sent if both are set, the fixed button first and then the searched
            // one.
            if (_buttonToFocusOn != null)
            {
                _uiGamePadHelper.SetFocus(_buttonToFocusOn);
            }

            if (_gameObjectToSearch != null)
            {
                // Searches depth-first from the object itself, so the first Button in the
                // hierarchy is used.
                Button btn = _gameObjectToSearch.GetComponentInChildren<Button>();
                if (btn != null)
                {
                    _uiGamePadHelper.SetFocus(btn.gameObject);
                }
            }
        }
    }
}
