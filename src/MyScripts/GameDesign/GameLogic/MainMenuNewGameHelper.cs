/*
 * Cycles keyboard focus through a fixed list of menu objects when Tab is pressed, but only while
 * enabled and only in the configured scene. Start caches each tab's input field and removes the
 * component outside that scene. ToggleHelper switches the helper on or off and focuses the current
 * tab unless a gamepad is in use.
 */
using MyScripts.GameCore;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace MyScripts.GameDesign.GameLogic
{
    public class MainMenuNewGameHelper : JokerBehaviour
    {
        [Header("======== NORMAL SETUP")] [Tooltip("Is this working?")] [SerializeField]
        private bool _enabled;
        [Tooltip("If not in this scene, kill this script.")] [SerializeField]
        private string _sceneToEnable = "MainMenu";
        [Tooltip("The input fields.")] [SerializeField]
        private GameObject[] _menuTabs;
        private int _lastActiveTab;
        private TMP_InputField[] _newGameInputFields;

        private void Start()
        {
            _newGameInputFields = new TMP_InputField[_menuTabs.Length];
            for (var tab = 0; tab < _menuTabs.Length; tab++)
            {
                _newGameInputFields[tab] = _menuTabs[tab].GetComponent<TMP_InputField>();
            }

            // Runs after the caching loop, so the lookups still happen when the component is then
            // destroyed.
            if (SceneManager.GetActiveScene().name != _sceneToEnable)
            {
                Destroy(this);
            }
        }

        private void Update()
        {
            if (!_enabled) return;
            if (_menuTabs.Length == 0) return;
            
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                MoveTab();
            }
        }

        private void MoveTab()
        {
            // Only increments here; SetFocus does the wrapping, so with three tabs index 2 becomes
            // 3 and is then reset to 0.
            _lastActiveTab += 1;
            SetFocus();
        }

        private void SetFocus()
        {
            if (_lastActiveTab >= _menuTabs.Length)
            {
                _lastActiveTab = 0;
            }
            
            // Clearing first means that reselecting the same object still goes through a deselect
            // and a select, since the EventSystem ignores a request to select the object that is
            // already selected.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(_menuTabs[_lastActiveTab]);
        }

        public void ToggleHelper()
        {
            _enabled = !_enabled;
            Debug.Log($"Main menu helper toggled: {_enabled}");
            if (!GamepadPlatformSetter.UsingGamepad) SetFocus();
        }
    }
}
