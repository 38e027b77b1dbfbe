/*
 * Drives the UI in gamepad mode from one scene-wide instance. Each frame it reads input to close
 * windows on cancel, step through tabs, move active scrollbars and sliders, and show the mouse
 * cursor. Gamepad mode comes from the platform stored by GamepadPlatformSetter and is passed on to
 * the game manager, camera, core manager and cursor. Entering gamepad mode refocuses the current
 * tab, or the top target of a focus stack, one frame later; leaving it clears the selection at
 * once. Window closing and tab stepping follow the inspector arrays of window and tab helpers,
 * whose button lists are filled when the game reports it is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public class UiGamePadHelper : JokerBehaviour
	{
        public static UiGamePadHelper Instance { get; private set; }
        /// <summary>
        /// Raised with true one frame after switching into gamepad mode, once the refocus pass has
        /// run, and with false at once on switching out; it is not raised when the mode stays the
        /// same.
        /// </summary>
        public static Action<bool> OnUsingGamepadChange { get; set; }

        [Header("======== SETUP")]
        [SerializeField] private bool _enableDebug;
        [SerializeField] private GameManager _gameManager;
        /// <summary>
        /// On cancel, only the first active, unblocked entry here is submitted, and the rest of the
        /// cancel handling is skipped for that press.
        /// </summary>
        [Tooltip("Add any windows to disable or execute cancel when pressing a button when we need. Priority avoid to close any UI in \"Ui To Deactivate\"")]
        [SerializeField] private UiGamePadWindowHelper[] _uiPriorityToDeactivate;
        /// <summary>
        /// Unlike the priority list, every active, unblocked entry here is submitted on the same
        /// cancel press.
        /// </summary>
        [Tooltip("Add any windows to disable or execute cancel when pressing a button when we need.")]
        [SerializeField] private UiGamePadWindowHelper[] _uiToDeactivate;
        /// <summary>
        /// Each entry pairs a main window with ordered tab options; the option whose UiWindowTabs
        /// is activeSelf counts as the current tab.
        /// </summary>
        [Tooltip("Change tabs by pressing a game pad button previous or next.")]
        [SerializeField] private UiGamePadChangeTabsHelper[] _uiToChangeTabs;

        /// <summary>
        /// True for any platform other than Windows; only CheckControllerCursor sets it, and
        /// CursorSet, HandleUiGamePad and the refocus pass read it.
        /// </summary>
        [Tooltip("It should be ON only when there is a game pad.")]
        [SerializeField, ReadOnly] private bool _usingGamePad;
        [SerializeField, ReadOnly] private ControllerType _lastControllerType;

        [Header("======== SCROLLS")]
        [Tooltip("Add here all scrollbars so we can change them with mouse scroll or game pad axis")]
        [SerializeField] private Scrollbar[] _uiScrollBars;
        [Tooltip("This will only work with controllers/game pads")]
        [SerializeField] private Slider[] _uiSliders;
        
        /// <summary>
        /// When cancel is pressed and _uiWindowActiveToCheck is active, _uiFocusIfLost is
        /// reselected and tab navigation is skipped for that frame.
        /// </summary>
        [Header("======== LOST FOCUS")]
        [Tooltip("Check if this window is active to be able to set focus again, in case player lost it.")]
        [SerializeField] private GameObject _uiWindowActiveToCheck;
        [Tooltip("The game object to check.")]
        [SerializeField] private GameObject _uiFocusIfLost;

        [Header("======== CAMERA")]
        [SerializeField] private CameraController _cameraController;

        /// <summary>
        /// Roots searched by SetFocusForGameState for the inventory, storage, shop and trade
        /// states; the first Button found under the matching root is selected.
        /// </summary>
        [Header("======== GAME STATE SPECIAL")]
        [SerializeField] private GameObject _searchByGameStateInventory;
        [SerializeField] private GameObject _searchByGameStateStorage;
        [SerializeField] private GameObject _searchByGameStateShop;
        [SerializeField] private GameObject _searchByGameStateTrade;
        
        private UiButtonAnimator _tempUiAnimator;
        /// <summary>
        /// Keeps the last matched root between calls to SetFocusForGameState.
        /// </summary>
        private GameObject _gameStateObjTarget;
        /// <summary>
        /// Focus targets pushed by other components through AddUiButtonFocus; the top live entry is
        /// refocused when switching into gamepad mode if no tab claims focus.
        /// </summary>
        private Stack<UiButtonFocus> buttonFocus = new Stack<UiButtonFocus>();
        
        private bool _firstSetup;

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, so a disabled or destroyed
        /// helper stops receiving platform, ready and state events.
        /// </summary>
        private void OnEnable()
        {
            GamepadPlatformSetter.OnGamepadPlatformChanged += CheckControllerCursor;
            GameManager.OnGameReadyToPlay += CachePossibleButtons;
            GameManager.OnGameStateChange += CheckControllerCursor;
        }

        private void OnDisable()
        {
            GamepadPlatformSetter.OnGamepadPlatformChanged -= CheckControllerCursor;
            GameManager.OnGameReadyToPlay -= CachePossibleButtons;
            GameManager.OnGameStateChange -= CheckControllerCursor;
        }

        /// <summary>
        /// The first instance wins: a later copy destroys its whole GameObject and leaves Instance
        /// unchanged.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        /// <summary>
        /// Evaluates gamepad mode once at startup from the platform setter's current value, before
        /// any change event arrives.
        /// </summary>
        private void Start()
        {
            CheckControllerCursor();
        }

        /// <summary>
        /// Nothing runs until Rewired reports ready. Cursor, cancel and tab handling come first,
        /// then scrollbars from the mouse wheel and the gamepad axis, then sliders from the UI
        /// vertical axis.
        /// </summary>
        private void Update()
        {
            if (!ReInput.isReady)
            {
                return;
            }

            HandleMouse();
            HandleUiGamePad();

            if (KeyScrollWheel != 0)
            {
                ChangeScrollsVertical(KeyScrollWheel, false);
            }

            if (KeyScrollGamePad != 0)
            {
                ChangeScrollsVertical(KeyScrollGamePad, true);
            }

            if (KeyUiVertical != 0)
            {
                ChangeSliders(KeyUiVertical);
            }
        }
        
        /// <summary>
        /// Logs the event and re-evaluates gamepad mode; the result comes from
        /// GamepadPlatformSetter's stored platform, not from the controller in args.
        /// </summary>
        private void OnControllerConnected(ControllerStatusChangedEventArgs args)
        {
            Debug.Log("A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
            CheckControllerCursor();
        }

        private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
            Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
            CheckControllerCursor();
        }

        /// <summary>
        /// Only logs; unlike the connect and disconnect handlers, it does not re-evaluate gamepad
        /// mode.
        /// </summary>
        private void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
        {
            Debug.Log("A controller is being disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
        }

        /// <summary>
        /// Runs when the game is ready to play. For each tab option that names a CacheButtonsList
        /// root, it replaces ListOfButtonsOpt1 with the Buttons found under that root in hierarchy
        /// order. Options without a root keep the list they already had.
        /// </summary>
        private void CachePossibleButtons()
        {
            for (int i = 0; i < _uiToChangeTabs.Length; i++)
            {
                for (int j = 0; j < _uiToChangeTabs[i].UiWindowOptions.Length; j++)
                {
                    if (_uiToChangeTabs[i].UiWindowOptions[j].CacheButtonsList != null)
                    {
                        // Cache all possible buttons
                        Button[] tempButtons = _uiToChangeTabs[i].UiWindowOptions[j].CacheButtonsList.GetComponentsInChildren<Button>();
                        // The array is sized to the number of buttons found, and
                        // GetComponentsInChildren skips inactive objects by default. A root with
                        // no active buttons at this moment therefore gets an empty list, and
                        // UpdateUiGamePadHelperOptions then falls back to searching Opt1's
                        // children.
                        _uiToChangeTabs[i].UiWindowOptions[j].ListOfButtonsOpt1 = new Button[tempButtons.Length];
                        for (int k = 0; k < tempButtons.Length; k++)
                        {
                            if (tempButtons[k] != null)
                            {
                                _uiToChangeTabs[i].UiWindowOptions[j].ListOfButtonsOpt1[k] = tempButtons[k];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the cursor on vertical mouse movement while it is hidden, but when a GameManager
        /// is assigned, only outside the Playing state. In gamepad mode CursorSet keeps the cursor
        /// hidden anyway, so this only takes effect in mouse mode.
        /// </summary>
        private void HandleMouse()
        {
            if (_gameManager != null)
            {
                if (_gameManager.GetGameState != GameState.Playing && KeyMouseMoveVertical != 0 && !Cursor.visible)
                {
                    CursorSet(true);
                }
            }
            else
            {
                if (KeyMouseMoveVertical != 0 && !Cursor.visible)
                {
                    CursorSet(true);
                }
            }
        }

        /// <summary>
        /// Handles cancel first, then tab navigation, in the same frame. A cancel that closes a
        /// priority window or refocuses the lost-focus target returns before navigation runs.
        /// </summary>
        private void HandleUiGamePad()
        {
            if (!_usingGamePad)
            {
                return;
            }
            
            // First check if there is not a tutorial window opened. If it is, exit this function
            if (GameManager.Instance != null && GameManager.Instance.IsAnyTutorialOpen)
            {
                return;
            }

            // Check input cancel
            if (KeyInputCancel)
            {
                // At most one priority window is cancelled per press. The first active entry whose
                // blocking window is inactive gets its button submitted, and the method returns
                // even if that entry has no button to submit.
                for (int i = 0; i < _uiPriorityToDeactivate.Length; i++)
                {
                    // Check active windows
                    if (_uiPriorityToDeactivate[i].UiWindow.activeInHierarchy)
                    {
                        // Check secondary window before cancel
                        if (_uiPriorityToDeactivate[i].UiWindowToCancelIfActive != null)
                        {
                            // If window is active, don't cancel anything
                            if (_uiPriorityToDeactivate[i].UiWindowToCancelIfActive.activeInHierarchy)
                            {
                                // Don't do anything
                                continue;
                            }
                        }

                        // Execute cancel button to disable window
                        if (_uiPriorityToDeactivate[i].UiButtonToActivate != null)
                        {
                            _uiPriorityToDeactivate[i].UiButtonToActivate.OnSubmit(null);
                        }

                        return;
                    }
                }

                // Every active, unblocked window in this list is submitted in the same press.
                // There is no early return, so several windows can close at once and handling
                // continues below.
                for (int i = 0; i < _uiToDeactivate.Length; i++)
                {
                    // Check active windows
                    if (_uiToDeactivate[i].UiWindow.activeInHierarchy)
                    {
                        // Check secondary window before cancel
                        if (_uiToDeactivate[i].UiWindowToCancelIfActive != null)
                        {
                            // If window is active, don't cancel anything
                            if (_uiToDeactivate[i].UiWindowToCancelIfActive.activeInHierarchy)
                            {
                                // Don't do anything
                                continue;
                            }
                        }

                        // Execute cancel button to disable window
                        if (_uiToDeactivate[i].UiButtonToActivate != null)
                        {
                            _uiToDeactivate[i].UiButtonToActivate.OnSubmit(null);
                        }
                    }
                }

                // After cancelling, if the watched window is still active, its fallback target is
                // refocused and navigation is skipped; if either field is unset, this step does
                // nothing.
                if (_uiWindowActiveToCheck != null)
                {
                    if (_uiFocusIfLost != null)
                    {
                        if (_uiWindowActiveToCheck.activeInHierarchy)
                        {
                            SetFocus(_uiFocusIfLost);
                            return;
                        }
                    }
                }
            }

            // Change navigation options
            if (KeyNextNavigation || KeyPreviousNavigation)
            {
                // Index of the tab to open, reset for each option. When both keys register in one
                // frame, the previous-tab search runs second and its value wins, unless an end
                // check returns first.
                int j;
                
                // Only the first active main window that has an activeSelf tab is handled; the
                // inner loop skips options until it reaches that current tab.
                for (int i = 0; i < _uiToChangeTabs.Length; i++)
                {
                    if (_uiToChangeTabs[i].UiMainWindow.activeInHierarchy)
                    {
                        for (int k = 0; k < _uiToChangeTabs[i].UiWindowOptions.Length; k++)
                        {
                            j = 0;
                            if (KeyNextNavigation)
                            {
                                if (!_uiToChangeTabs[i].UiWindowOptions[k].UiWindowTabs.activeSelf)
                                {
                                    continue;
                                }

                                // At the last tab, next does nothing; there is no wrap-around.
                                if (k == _uiToChangeTabs[i].UiWindowOptions.Length - 1)
                                {
                                    return;
                                }
                                else
                                {
                                    // Tabs without a required button are always accepted. Example:
                                    // with four tabs, current k = 1 and tab 2's required button
                                    // not interactable, j goes from 2 to 3 and tab 3 opens. If tab
                                    // 3 were also blocked, j would reach 4, the length, and
                                    // nothing would change.
                                    j = k + 1;
                                    // Check first if next button is usable
                                    while (_uiToChangeTabs[i].UiWindowOptions[j].UiButtonReqToBeActive != null && !_uiToChangeTabs[i].UiWindowOptions[j].UiButtonReqToBeActive.IsInteractable())
                                    {
                                        j++;

                                        if (j == _uiToChangeTabs[i].UiWindowOptions.Length)
                                        {
                                            // Exit if it reaches the end
                                            return;
                                        }
                                    }
                                }
                            }

                            if (KeyPreviousNavigation)
                            {
                                if (!_uiToChangeTabs[i].UiWindowOptions[k].UiWindowTabs.activeSelf)
                                {
                                    continue;
                                }
                                
                                // At the first tab, previous does nothing, matching the no-wrap
                                // rule for next; the search below walks down past non-interactable
                                // tabs and gives up at -1.
                                if (k == 0)
                                {
                                    return;
                                }
                                else
                                {
                                    j = k - 1;
                                    // Check first if next button is usable
                                    while (_uiToChangeTabs[i].UiWindowOptions[j].UiButtonReqToBeActive != null && !_uiToChangeTabs[i].UiWindowOptions[j].UiButtonReqToBeActive.IsInteractable())
                                    {
                                        j--;

                                        if (j == -1)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }

                            // Submits the chosen tab's button and moves focus into it, then stops,
                            // so each press moves at most one tab.
                            UpdateUiGamePadHelperOptions(_uiToChangeTabs[i].UiWindowOptions[j]);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a tab option, unless executeButton is false, and picks a focus target in this
        /// order: Opt1 itself when no search is requested; otherwise the first interactable cached
        /// button; otherwise the first Button on or under Opt1, falling back to Opt2. Opt2 is also
        /// used when Opt1 is unset or inactive. If the cached list is non-empty but none of its
        /// buttons is interactable, nothing is focused and Opt2 is not tried.
        /// </summary>
        private void UpdateUiGamePadHelperOptions(UiGamePadTabsOption options, bool executeButton = true)
        {
            // First execute any hidden button of tab
            if (executeButton)
            {
                options.UiButtonsToExecute.OnSubmit(null);
            }
            
            // Check if option 1 is a game object
            if (options.UiToFocusOnOpt1 != null)
            {
                // Check option 1 is active
                if (options.UiToFocusOnOpt1.activeInHierarchy)
                {
                    // Check if we don't need to search for buttons inside
                    if (!options.SearchForButtonsInOpt1)
                    {
                        SetFocus(options.UiToFocusOnOpt1);
                    }
                    // Check if cache already refresh buttons to use
                    else if (options.ListOfButtonsOpt1.Length > 0)
                    {
                        for (int j = 0; j < options.ListOfButtonsOpt1.Length; j++)
                        {
                            if (options.ListOfButtonsOpt1[j].IsInteractable())
                            {
                                SetFocus(options.ListOfButtonsOpt1[j].gameObject);
                                break;
                            }
                        }
                    }
                    // Otherwise search for first in children
                    else
                    {
                        Button btn1C = options.UiToFocusOnOpt1.GetComponentInChildren<Button>();
                        if (btn1C != null)
                        {
                            SetFocus(btn1C.gameObject);
                        }
                        else
                        {
                            if (options.UiToFocusOnOpt2 != null)
                            {
                                SetFocus(options.UiToFocusOnOpt2);
                            }
                        }
                    }
                }
                else
                {
                    if (options.UiToFocusOnOpt2 != null)
                    {
                        SetFocus(options.UiToFocusOnOpt2);
                    }
                }
            }
            else
            {
                if (options.UiToFocusOnOpt2 != null)
                {
                    SetFocus(options.UiToFocusOnOpt2);
                }
            }

            // Resets the option's scrollbar to 1, the upper end of its 0–1 range, each time the
            // option is applied.
            if (options.UiScrollToReset != null)
            {
                options.UiScrollToReset.value = 1;
            }
        }
        
        /// <summary>
        /// Only a repeat of the current top is ignored; the same target can still sit deeper in the
        /// stack, so pushing A, B, A leaves three entries.
        /// </summary>
        public void AddUiButtonFocus(UiButtonFocus uiButtonFocus)
        {
            // Prevent setting the same object twice
            if (buttonFocus.Count > 0)
            {
                if (buttonFocus.Peek() == uiButtonFocus)
                {
                    return;
                }
            }
            
            // Add to stack
            buttonFocus.Push(uiButtonFocus);
        }
        
        /// <summary>
        /// Removal works on the top only. Asking to remove an entry that is not on top leaves the
        /// stack unchanged; such entries are dropped later only if they reach the top while
        /// destroyed or inactive.
        /// </summary>
        public void RemoveUiButtonFocus(UiButtonFocus uiButtonFocus)
        {
            if (buttonFocus.Count > 0)
            {
                if (buttonFocus.Peek() == uiButtonFocus)
                {
                    // Remove from stack and prevent setting null at the end of stack
                    buttonFocus.Pop();
                }
            }
        }

        public void SetFocus(GameObject btnToFocus)
        {
            if (!ReInput.isReady)
            {
                return;
            }
            
            if (btnToFocus == null)
            {
                return;
            }
            
            if (_enableDebug)
            {
                Debug.Log("Setting focus from " + btnToFocus.name);
            }

            if (EventSystem.current == null)
            {
                return;
            }

            // EventSystem rejects SetSelectedGameObject while another selection is being
            // processed, so a nested call, such as one made from a select handler, is dropped
            // here.
            if (EventSystem.current.alreadySelecting)
            {
                return;
            }

            // For safety, change focus if gamepad is enabled and not using gamepad to prevent player getting stuck
            // Avoid Unity select button when there is no input system appropriate like using gamepad as example
            // Less stress for testers
            if (!IsGamePadActive)
            {
                return;
            }

            // Clearing first matters: EventSystem ignores a request to select the object that is
            // already selected. Without this step, refocusing the same button would not fire its
            // select handlers again.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(btnToFocus);

            if (_enableDebug)
            {
                Debug.Log("Focus set: " + btnToFocus.name);
            }
        }

        /// <summary>
        /// Selects the first Button on or under the root set for the given state; only active
        /// objects are searched. Unlike SetFocus, it does not check gamepad mode, so it also
        /// selects in mouse mode.
        /// </summary>
        public void SetFocusForGameState(GameState gState)
        {
            if (_enableDebug)
            {
                Debug.Log("Setting focus gState: " + gState);
            }
            
            if (!ReInput.isReady)
            {
                return;
            }

            // States other than these four leave _gameStateObjTarget as the last matching call set
            // it, so the earlier root is used again; the field is null only before the first
            // match.
            if (gState == GameState.InventoryMode)
            {
                _gameStateObjTarget = _searchByGameStateInventory;
            }
            else if (gState == GameState.CheckingStorage)
            {
                _gameStateObjTarget = _searchByGameStateStorage;
            }
            else if (gState == GameState.CheckingShop)
            {
                _gameStateObjTarget = _searchByGameStateShop;
            }
            else if(gState == GameState.TradingItems)
            {
                _gameStateObjTarget = _searchByGameStateTrade;
            }

            if (_gameStateObjTarget == null)
            {
                return;
            }
            
            Button temp = _gameStateObjTarget.GetComponentInChildren<Button>();
            if (temp == null)
            {
                return;
            }
            
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(temp.gameObject);

            if (_enableDebug)
            {
                Debug.Log("Focus set by gState: " + temp.name);
            }
        }

        /// <summary>
        /// Re-evaluates the mode from the platform that GamepadPlatformSetter currently stores;
        /// Start and the controller handlers use this overload.
        /// </summary>
        public void CheckControllerCursor()
        {
            CheckControllerCursor(GamepadPlatformSetter.SettedPlatformByKey);
        }

        /// <summary>
        /// Gamepad mode means any platform other than Windows. The previous mode is saved first so
        /// that only real transitions trigger the refocus or the false notification; repeated calls
        /// with the same platform just push the state again.
        /// </summary>
        public void CheckControllerCursor(Platform currentPlatform)
        {
            bool usingGamePad = _usingGamePad;
            _usingGamePad = currentPlatform != Platform.Windows;
            if (_gameManager != null)
            {
                _gameManager.GamePadActiveToggle(_usingGamePad);
            }
            if (_cameraController != null)
            {
                _cameraController.SetUsingController(_usingGamePad);
            }
            CoreManager.Instance.SetGamePad(_usingGamePad);
            // _usingGamePad must be updated before this call, because CursorSet reads it to force
            // the cursor hidden and locked.
            CursorSet(!_usingGamePad);

            // Entering gamepad mode refocuses after a frame through the coroutine, which also
            // raises the true notification; leaving it clears the selection and raises false at
            // once.
            if (_usingGamePad && !usingGamePad)
            {
                StartCoroutine(GamepadChangeSetFocus());
            }
            else if (!_usingGamePad && usingGamePad)
            {
                if (EventSystem.current != null)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                OnUsingGamepadChange?.Invoke(false);
            }
        }

        /// <summary>
        /// After clearing the selection and waiting one frame, it lets the current tab of each
        /// active main window take focus without submitting that tab's button. The focus stack is
        /// used only when no tab option with a focus target was found. If there is no EventSystem,
        /// it exits before raising OnUsingGamepadChange(true).
        /// </summary>
        private IEnumerator GamepadChangeSetFocus()
        {
            if (EventSystem.current == null)
            {
                yield break;
            }
            
            // Deselect to wait for change
            EventSystem.current.SetSelectedGameObject(null);
            // Resumes on the next frame, so focus is applied one frame after the mode switch.
            yield return null;
            
            // Avoid selecting if any window is open
            bool windowOpen = false;
            for (int i = 0; i < _uiToChangeTabs.Length && !windowOpen; i++)
            {
                if (_uiToChangeTabs[i].UiMainWindow.activeInHierarchy)
                {
                    for (int j = 0; j < _uiToChangeTabs[i].UiWindowOptions.Length && !windowOpen; j++)
                    {
                        // We don't need to activate here. Just focus
                        if (_uiToChangeTabs[i].UiWindowOptions[j].UiWindowTabs.activeSelf)
                        {
                            // Execute only to tabs to focus
                            UpdateUiGamePadHelperOptions(_uiToChangeTabs[i].UiWindowOptions[j], false);
                            // A tab counts as having taken focus whenever it names any target,
                            // even if SetFocus ended up selecting nothing; this stops both loops.
                            if (_uiToChangeTabs[i].UiWindowOptions[j].UiToFocusOnOpt1 != null || _uiToChangeTabs[i].UiWindowOptions[j].UiToFocusOnOpt2 != null)
                            {
                                windowOpen = true;
                            }
                        }
                    }
                }
            }

            // Remove focus entries that are missing or inactive
            while (buttonFocus.Count > 0)
            {
                // Unity's == null also catches destroyed components, and the || keeps gameObject
                // from being read on a null entry. Only the top is checked on each pass, so stale
                // entries deeper down stay until they surface.
                if (buttonFocus.Peek() == null || !buttonFocus.Peek().gameObject.activeInHierarchy)
                {
                    buttonFocus.Pop();
                    continue;
                }
                
                break;
            }

            if (buttonFocus.Count > 0 && !windowOpen)
            {
                buttonFocus.Peek().SetFocus();
            }
            
            // Raised whether or not anything was focused.
            OnUsingGamepadChange?.Invoke(true);
        }
        
        /// <summary>
        /// In gamepad mode the toggle is ignored and the cursor stays hidden and locked. In mouse
        /// mode, true shows and frees the cursor, and false hides and locks it.
        /// </summary>
        private void CursorSet(bool toggle)
        {
            if (_usingGamePad)
            {
                // Set to always false, if it is a controller
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                Cursor.visible = toggle;
                Cursor.lockState = toggle ? CursorLockMode.None : CursorLockMode.Locked;
            }
        }
        
        /// <summary>
        /// Moves each active scrollbar unless a different Scrollbar is currently selected. With
        /// nothing selected, or something other than a scrollbar selected, every active scrollbar
        /// moves; with a scrollbar selected, only that one moves.
        /// </summary>
        private void ChangeScrollsVertical(float scrollValue, bool isGamePad)
        {
            if (EventSystem.current == null)
            {
                // Don't do any control if the main current event system is not available.
                return;
            }

            var currentSelectedScrollBar = EventSystem.current.currentSelectedGameObject != null ? EventSystem.current.currentSelectedGameObject.GetComponent<Scrollbar>() : null;
            
            for (int i = 0; i < _uiScrollBars.Length; i++)
            {
                if (_uiScrollBars[i].gameObject.activeInHierarchy)
                {
                    // Use same logic like sliders for gamepad and a minor value for mouse
                    if (!(currentSelectedScrollBar != null && currentSelectedScrollBar != _uiScrollBars[i]))
                    {
                        // Only change if scroll is focused in current hierarchy
                        _uiScrollBars[i].value += scrollValue * (isGamePad ? _uiScrollBars[i].size * Time.unscaledDeltaTime : 1f);

                        // The step above adds mouse input unchanged. Gamepad input is scaled by
                        // handle size and unscaled frame time, so a full axis moves about one
                        // handle length per second even while time is paused; a size of 0.2 gives
                        // 0.2 per second. These clamps keep the value within 0–1.
                        if (_uiScrollBars[i].value < 0)
                        {
                            _uiScrollBars[i].value = 0;
                        }

                        if (_uiScrollBars[i].value > 1)
                        {
                            _uiScrollBars[i].value = 1;
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Adds a tenth of the axis value to every active slider each frame, without deltaTime, so
        /// the speed follows the frame rate: a full axis at 60 fps moves 6 units per second. Slider
        /// clamps the value to its own min and max.
        /// </summary>
        private void ChangeSliders(float scrollValue)
        {
            for (int i = 0; i < _uiSliders.Length; i++)
            {
                if (_uiSliders[i].gameObject.activeInHierarchy)
                {
                    _uiSliders[i].value += scrollValue * 0.1f;
                }
            }
        }
    }
}
