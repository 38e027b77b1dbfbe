/*
 * Drives the newer tutorial windows as a singleton. After GameManager reports the game ready,
 * HandleTutorialChecks runs every second and may open a buff tutorial; other code and triggers
 * call OpenTutorial directly. OpenTutorial shows the chosen TutorialSystemData and its first
 * window. Each Update then counts a two-second unscaled delay, shows a press-button prompt and
 * advances on input. After the last window, CloseTutorial saves the id in world save data, hides
 * everything and raises OnTutorialSystemUpdate. The tutorial at _specialTutorialIdForBuild waits
 * on its first window for the creation key instead of any key.
 */
using UnityEngine;

using Rewired;

using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.Tutorial
{
    // This handles all new tutorials in game
    public class TutorialSystem : JokerBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("Phases for the new tutorial system.")]
        [SerializeField]
        TutorialSystemData[] _tutorialSystemDataList = default;
        [SerializeField]
        GameObject _textToPressBtn = default;
        [SerializeField]
        AudioSource _audioTutorialIsOn = default;

        [Header("======== SPECIAL")]
        [SerializeField]
        int _specialTutorialIdForBuild = 10;
        [SerializeField]
        GameObject _specialTextToPressBtn = default;

        [Header("======== RUNTIME")]
        [SerializeField]
        [ReadOnly]
        TutorialSystemData _activeTutorial;
        [SerializeField]
        [ReadOnly]
        int _activeTutorialId;
        [SerializeField]
        [ReadOnly]
        bool _tutorialRunning;
        [SerializeField]
        [ReadOnly]
        float _timerToMoveToAnotherWindow;
        [SerializeField]
        [ReadOnly]
        bool _waitingForInputPress;
        [SerializeField]
        [ReadOnly]
        int _tutorialSequenceWindow;

        // The data module to save our progress
        SaveDataWorld _currentSaveDataWorld;
        SaveDataPlayer _currentSaveDataPlayer;

        /// <summary>
        /// Set on each OpenTutorial and reset to true on close, so a call with changeGameState
        /// false affects the pause and unpause of that run only.
        /// </summary>
        bool _changeGameState;


        // Events
        public static System.Action OnTutorialSystemUpdate;

        // Properties
        public bool IsTutorialRunning { get { return _tutorialRunning; } }
        public static TutorialSystem Instance { get; private set; }

        void OnEnable()
        {
            GameManager.OnGameReadyToPlay += PrepareRealTimeChecks;
        }


        void OnDisable()
        {
            GameManager.OnGameReadyToPlay -= PrepareRealTimeChecks;
        }

        private void Awake()
        {
            // A second instance destroys its own GameObject and leaves the first one as Instance.
            if (Instance != null)
            {
                Destroy(gameObject);

                return;
            }

            Instance = this;
        }

        void Start()
        {
            PrepareTutorial();
        }

        void Update()
        {
            HandleUserPressedInput();
        }

        // Prepare all tutorials
        void PrepareTutorial()
        {
            Debug.Log("TutorialSystem: Preparing the new tutorial!");

            _tutorialRunning = false;

            GetReferences();

            for (int i = 0; i < _tutorialSystemDataList.Length; i++)
            {
                // Hides every tutorial window at start. Each call acts on the array element
                // itself, and it only touches GameObject references.
                _tutorialSystemDataList[i].Prepare();
            }
        }

        // Get references from singlestons
        void GetReferences()
        {
            // Save data is fetched lazily and kept once non-null, so any entry point can call this
            // before using the save data.
            if (_currentSaveDataWorld == null)
            {
                _currentSaveDataWorld = GameManager.Instance.GetSavedDataWorld;
            }

            if (_currentSaveDataPlayer == null)
            {
                _currentSaveDataPlayer = GameManager.Instance.GetSavedDataPlayer;
            }
        }

        void PrepareRealTimeChecks()
        {
            GetReferences();

            // Start check for all tutorials
            CancelInvoke();
            // CancelInvoke drops any earlier schedule, so repeated ready events leave one
            // repeating check that starts after 5 seconds and then runs every second. It also
            // cancels a pending ResetTimeScale.
            InvokeRepeating("HandleTutorialChecks", 5, 1);
        }

        // Checks if tutorial is saved
        public bool CheckIfTutorialIsDone(int id)
        {
            GetReferences();

            return _currentSaveDataWorld.CheckIfNewTutorialIdIsSaved(id);
        }

        // Check if we have a tutorial set to open now.
        void HandleTutorialChecks()
        {
            if (_tutorialRunning) return;

            if (GameManager.Instance.GetGameState != GameState.Playing) return;

            // Is disabled?
            if (CoreManager.Instance.MiscGetTutorialEnabled == 0) return;

            // Scans the first six buff values by index. The first buff above 5 whose tutorial
            // isn't saved ends the scan, whether or not its own threshold opens a tutorial, so at
            // most one buff is handled per check. Example: Hungry at 20 stops the scan without
            // opening anything and later buffs wait, while Hungry at 40 opens tutorial 1.
            for (int i = 0; i < 6; i++)
            {
                PlayerBuffs pb = (PlayerBuffs)i;

                if (_currentSaveDataPlayer.GetCharacterData.GetBuffersList[i] > 5 && CheckIfTutorialIsDone(GetBuffTutorialId(pb, i)) == false)
                {
                    switch (pb)
                    {
                        case PlayerBuffs.Hungry:
                            if (_currentSaveDataPlayer.GetCharacterData.GetBuffersList[i] > 30)
                            {
                                OpenTutorial(1);
                            }
                            break;

                        case PlayerBuffs.Thirsty:
                            if (_currentSaveDataPlayer.GetCharacterData.GetBuffersList[i] > 30)
                            {
                                OpenTutorial(2);
                            }
                            break;

                        case PlayerBuffs.Tired:
                            if (_currentSaveDataPlayer.GetCharacterData.GetBuffersList[i] > 70)
                            {
                                OpenTutorial(3);
                            }
                            break;

                        // WellFed and WellRested open their tutorials as soon as the value passes
                        // 5.
                        case PlayerBuffs.WellFed:
                            OpenTutorial(5);
                            break;

                        case PlayerBuffs.WellRested:
                            OpenTutorial(6);
                            break;

                        default:
                            // not wanted conditions
                            break;
                    }

                    // No more tutorials an he are busy now
                    break;
                }
            }
        }

        // Tutorial id opened for a buff
        static int GetBuffTutorialId(PlayerBuffs pb, int fallback)
        {
            switch (pb)
            {
                case PlayerBuffs.Hungry: return 1;
                case PlayerBuffs.Thirsty: return 2;
                case PlayerBuffs.Tired: return 3;
                case PlayerBuffs.WellFed: return 5;
                case PlayerBuffs.WellRested: return 6;
                // Other buffs use their own index as the id checked against saved tutorials.
                default: return fallback;
            }
        }

        // Save progress
        void SaveTutorialProgress(TutorialNewTypes tutorialId)
        {
            // The enum cast is undone here, so the stored value equals the tutorial id.
            _currentSaveDataWorld.SaveNewTutorialId((int)tutorialId);
        }

        // This is the main function. Open a tutorial with an ID
        public void OpenTutorial(int tutorialId, bool changeGameState = true)
        {
            // Returns before storing the game-state flag when tutorials are turned off.
            if (CoreManager.Instance.MiscGetTutorialEnabled == 0) return;

            _changeGameState = changeGameState;

            if (tutorialId >= _tutorialSystemDataList.Length)
            {
                Debug.LogError("ERROR - invalid array ID for new tutorial list.");

                return;
            }

            // A tutorial saved as done never reopens.
            if (CheckIfTutorialIsDone(tutorialId)) return;

            Debug.Log("Opening new tutorial: " + tutorialId.ToString());


            _tutorialSequenceWindow = 0;
            _tutorialRunning = true;

            // The struct copy shares the GameObject references, so later calls on _activeTutorial
            // act on the same windows.
            TutorialSystemData tData = _tutorialSystemDataList[tutorialId];

            _activeTutorial = tData;
            _activeTutorialId = tutorialId;

            // Shows the main window, and pauses the game when the flag is set.
            tData.Activate(_changeGameState);

            ChangeSequence();
        }


        // Call when we have more than one window, wait for player input to go to the next window
        void ChangeSequence()
        {
            if (!_tutorialRunning) return;

            // The > 0 test makes the first step run even when the list is empty. Example with
            // three windows: the counter goes 1, 2, 3 as windows 0 to 2 show, and the next advance
            // finds 3 >= 3 and closes.
            if (_tutorialSequenceWindow > 0 && _tutorialSequenceWindow >= _activeTutorial.WindowsToShow.Length)
            {
                CloseTutorial();

                return;
            }


            _activeTutorial.ActivateWindow(_tutorialSequenceWindow, _changeGameState);
            _tutorialSequenceWindow++;

            _waitingForInputPress = true;
            // Two seconds pass before the prompt shows and input is read.
            _timerToMoveToAnotherWindow = 2;

            _audioTutorialIsOn.Play();
        }

        void HandleUserPressedInput()
        {
            // Not opened
            if (!_tutorialRunning) return;

            // Is disabled?
            if (CoreManager.Instance.MiscGetTutorialEnabled == 0) return;

            if (_waitingForInputPress)
            {
                // Unscaled time keeps the delay counting even when Time.timeScale is 0.
                _timerToMoveToAnotherWindow -= Time.unscaledDeltaTime;

                if (_timerToMoveToAnotherWindow <= 0)
                {
                    // A counter of 1 means the first window is showing, so the build tutorial
                    // shows its special prompt there and the normal prompt afterwards.
                    if (_activeTutorialId != _specialTutorialIdForBuild || _tutorialSequenceWindow > 1)
                    {
                        MsgTextToggle(true);
                    }
                    else
                    {
                        SpecialMsgTextToggle(true);
                    }

                    // If anykey was pressed
                    if (Input.anyKey || ReInput.controllers.GetAnyButtonDown())
                    {
                        // If is not the Build key step
                        if (_activeTutorialId != _specialTutorialIdForBuild || _tutorialSequenceWindow > 1)
                        {
                            // Continue sequence
                            _waitingForInputPress = false;
                            // Both prompts are hidden before the next window shows; ChangeSequence
                            // may close the tutorial instead.
                            MsgTextToggle(false);
                            SpecialMsgTextToggle(false);
                            ChangeSequence();
                        }
                    }

                    // Special input
                    if (KeyInputCreation && _activeTutorialId == _specialTutorialIdForBuild && _tutorialSequenceWindow == 1)
                    {
                        // Time runs at normal speed while creation mode is entered, and
                        // ResetTimeScale sets it back to 0 after 0.4 seconds.
                        Time.timeScale = 1;

                        // Enter build mode
                        GameManager.Instance.CreationModeToggle(true);

                        // Continue sequence
                        _waitingForInputPress = false;
                        MsgTextToggle(false);
                        SpecialMsgTextToggle(false);
                        ChangeSequence();
                        Invoke("ResetTimeScale", 0.4f);
                    }
                }
            }
        }

        // To avoid touch in time scale controls in game
        void ResetTimeScale()
        {
            Time.timeScale = 0f;
        }

        // close the tutorial
        void CloseTutorial()
        {
            Debug.Log("Closing new tutorial: " + _activeTutorialId.ToString());

            // Saving first means CheckIfTutorialIsDone already returns true when
            // OnTutorialSystemUpdate listeners run.
            SaveTutorialProgress((TutorialNewTypes)_activeTutorialId);

            _activeTutorial.Finish(_changeGameState);
            // Restores the default for the next OpenTutorial.
            _changeGameState = true;

            _tutorialRunning = false;
            _waitingForInputPress = false;

            // Close message
            MsgTextToggle(false);
            SpecialMsgTextToggle(false);

            // Triggers listen to this event to destroy themselves once their tutorial is saved.
            OnTutorialSystemUpdate?.Invoke();


            // The build tutorial enters creation mode again on close, whichever way it advanced.
            if (_activeTutorialId == _specialTutorialIdForBuild)
            {
                GameManager.Instance.CreationModeToggle(true);
            }
        }

        // Toggle text
        void MsgTextToggle(bool toggle)
        {
            _textToPressBtn.SetActive(toggle);
        }

        void SpecialMsgTextToggle(bool toggle)
        {
            _specialTextToPressBtn.SetActive(toggle);
        }
    }
}
