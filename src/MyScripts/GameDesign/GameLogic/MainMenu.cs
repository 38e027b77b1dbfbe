/*
 * Drives both the main menu and the in-game pause menu by switching numbered windows in
 * uiMenuWindows, each with its own sub-windows, tracked by lastSelectedMenu and
 * lastSelectedSubMenu. Save slots are read through PlayerManager. Picking a slot opens either the
 * new-game window, where a draft CharacterData is edited and previewed on models held by
 * MainMenuSupport, or the saved-game window. Starting or continuing runs PlayerManager preparation
 * coroutines and then hands off to the multiplayer lobby or a loading-screen prefab. Options edits
 * stay in the options window until ApplyOptionsChanges pushes them to CoreManager and the engine,
 * and GameManager state events open or close the pause menu.
 */
using System;
using System.Collections;
using MyScripts.GameCore;
using MyScripts.GameCore.CoreHelpers;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Ui;
using MyScripts.KickStarter;
using MyScripts.Multiplayer;
using MyScripts.Platforms;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Pending option values live inside uiMenuWindows[MenuOptionsId], so every options method
    /// indexes that entry. The array must therefore hold at least MenuOptionsId + 1 windows, and
    /// the new-game and saved-game windows must sit at SpMpWindowId + 1 and SpMpWindowId + 2.
    /// </summary>
    public class MainMenu : JokerBehaviour
    {
        [SerializeField] private string _reviewSupportEmail = "mailto: support@publisher.example";
        [Header("======== GAME DEMO")]
        [Tooltip("Turn on or off based on the game demo bool.")]
        [SerializeField] private GameObject demoText;
        
        [Header("======== REVIEW")]
        [SerializeField] private GameObject _reviewPromptWindow;
        
        [Header("======== IN-GAME RUN ONLY")]
        [SerializeField] private Button _saveGameButton;
        [SerializeField] private GameObject _savedGameMsg;
        [SerializeField] private GameObject _saveGameInstruction;
        /// <summary>
        /// Fetched from _saveGameButton in Start. ButtonEnable is called on it wherever the save
        /// button's interactable state changes, which keeps the button's animation in step with
        /// that state.
        /// </summary>
        private UiButtonAnimator _saveGameAnimator;
        
        [Header("======== BASE DATA")] [Tooltip("Main UI windows for the main menu")]
        [SerializeField] private MainMenuData[] uiMenuWindows;
        
        [SerializeField] private GameObject uiCanvas;
        
        [Tooltip("All backgrounds that should appear only in main menu")]
        [SerializeField] private GameObject uiBackgrounds;
        
        [Tooltip("Set the scene name for starting campaign.")] [SerializeField] private string sceneCampaign = "Map-Global";

        [Tooltip("Set the scene name for starting campaign.")] [SerializeField] private string sceneIntroStory = "Map-IntroStory";
        
        [Tooltip("Set the scene name for main menu, to enable or disable core main menu UI.")]
        [SerializeField] private string sceneMainMenu = "MainMenu";

        /// <summary>
        /// Snapshot of Screen.resolutions taken in Start. Every resolution option value is an index
        /// into this array, so it has to be filled before LoadOptions runs.
        /// </summary>
        private Resolution[] allResolutions;

        [Tooltip("Audio to be played when user clicks a button")] [SerializeField]
        private AudioSource audioPauseToggle;

        [SerializeField] private AudioSource audioError;
        
        [SerializeField] private AudioSource audioConfirm;

        [Tooltip("Prefab to load a new scene and create the fade in/out effect.")] [SerializeField]
        private GameObject loadingScreenPrefab;

        [Tooltip("AudioMixer goes up to -80 for off, so we will fix that with a minimum value.")] [SerializeField]
        private float audioMinVolumeFix = -29f;

        [Tooltip("Works with the above, this is the minimum real value of AudioMixer.")] [SerializeField]
        private float audioMixerMinValue = -80f;

        [Tooltip("We will use this to turn on and off the SSAO.")] [SerializeField]
        private ScriptableRendererData graphicsRenderer;

        /// <summary>
        /// Index of the open main window. OpenSubMenuWindow and SubMenu_Change look up their
        /// sub-windows through it.
        /// </summary>
        [SerializeField] [ReadOnly] private int lastSelectedMenu;

        /// <summary>
        /// Index of the visible sub-window within the window at lastSelectedMenu.
        /// </summary>
        [SerializeField] [ReadOnly] private int lastSelectedSubMenu;
        
        [SerializeField] private float _fovMin = 40f;

        [SerializeField] private float _fovMax = 60f;

        [Header("======== MULTIPLAYER")] [Tooltip("The CORE for multiplayer.")] [SerializeField]
        private MultiplayerCore _multiplayerCore;
        [Tooltip("The lobby for multiplayer for connection.")] [SerializeField]
        private MultiplayerLobby _multiplayerLobby;
        
        [Header("======== NEW GAME")] [Tooltip("The button that player can press to start campaign.")] [SerializeField]
        private GameObject campaignStartBtn;

        [SerializeField] private TMP_InputField newGamePlayerName;
        [SerializeField] private TMP_InputField newGamePropertyName;
        [SerializeField] private TMP_InputField newGameTownName;
        [SerializeField] private TMP_InputField newGameRegionName;
        [SerializeField] private TextMeshProUGUI infancyNameTxt;
        [SerializeField] private TextMeshProUGUI infancyDescrTxt;
        [SerializeField] private TextMeshProUGUI gameModeTxt;
        [SerializeField] private GameObject[] gameModeWindows;
        [SerializeField] private Toggle newGameTutorialToggle;
        [SerializeField] private Toggle newGamePlusToggle;
        /// <summary>
        /// Draft character edited by the new-game controls and handed to
        /// PlayerManager.SetupNewGamePlayer by CampaignStart.
        /// </summary>
        private CharacterData temporaryCharacter;
        /// <summary>
        /// Cast from mainMenuSupport.gameModeSelected, which NewGame_SetGameMode keeps at 0 or 1.
        /// </summary>
        private GameMode temporaryGameMode;
        /// <summary>
        /// Cached shader property ID. Skin and hair materials are both tinted through this same
        /// color property.
        /// </summary>
        private readonly int bodyShader = Shader.PropertyToID("_BaseColor");
        private MainMenuNewGameHelper _mainMenuNewGameHelper;

        [Header("======== SAVED GAME")]
        [SerializeField] private TextMeshProUGUI[] uiSpProfileNames;
        [SerializeField] private TextMeshProUGUI[] uiMpProfileNames;
        [SerializeField] private TextMeshProUGUI[] uiSpPlayerLevel;
        [SerializeField] private TextMeshProUGUI[] uiSpPlayerDays;
        [SerializeField] private TextMeshProUGUI[] uiMpPlayerLevel;
        [SerializeField] private TextMeshProUGUI[] uiMpPlayerDays;
        [SerializeField] private TextMeshProUGUI uiSavedPlayerName;
        [SerializeField] private TextMeshProUGUI uiSavedNamesData;
        [SerializeField] private TextMeshProUGUI uiSavedGameModeTxt;
        [SerializeField] private TextMeshProUGUI uiSavedDate;
        /// <summary>
        /// Character of the selected slot, filled by LoadDataInUi. LoadProfiles resets it to a
        /// blank CharacterData, so no earlier slot's data lingers.
        /// </summary>
        private CharacterData savedCharacter;

        [Header("======== MAIN MENU SCENE ONLY")]
        [SerializeField] private MainMenuSupport mainMenuSupport;
        [SerializeField] private GameObject uiExitToMainMenuCheck;
        [SerializeField] private GameObject uiExitGameCheck;
        [SerializeField] private GameObject _fadeBackgroundAnim;
        [SerializeField] private GameObject _languageChangeBlocker;

        [Header("======== DELETE PROFILE")]
        [SerializeField] private GameObject uiDeleteCheckWindow;

        /// <summary>
        /// Index of the options window inside uiMenuWindows.
        /// </summary>
        private const int MenuOptionsId = 5;
        /// <summary>
        /// Index of the slot list window. SpMpWindowId + 1 is the new-game window and SpMpWindowId
        /// + 2 is the saved-game window.
        /// </summary>
        private const int SpMpWindowId = 2;
        /// <summary>
        /// Language index recorded by LoadOptions. ApplyOptionsChanges compares it with
        /// LanguageCurrent to decide whether to reload the main menu scene.
        /// </summary>
        private int lastSelectedLanguage;
        /// <summary>
        /// Gender index last shown by Character_ChangeGender. Character_ChangeFaceType applies
        /// faces to the model at this index.
        /// </summary>
        private int lastGenderSet;

        /// <summary>
        /// Raised near the end of ApplyOptionsChanges, after language, graphics, audio and gameplay
        /// settings have all been pushed.
        /// </summary>
        public static Action OnMainMenuOptionsChanged;

        public string GetSceneMainMenu => sceneMainMenu;

        public void Start()
        {
            // This component is optional. OpenSubMenuWindow checks it for null before using it.
            _mainMenuNewGameHelper = GetComponent<MainMenuNewGameHelper>();
            
            _saveGameAnimator = _saveGameButton.GetComponent<UiButtonAnimator>();
            CoreManager.Instance.GetUiDebugCoreMsgs.SetActive(false);
            campaignStartBtn.SetActive(false);
            
            // Hides the delete and exit confirmations and the fade layer, so the menu starts
            // without stray overlays.
            DeleteProfileCancel();
            ExitChecksClose();
            FadeBgDisable();
            
            // Each volume slider gets a floor one below audioMinVolumeFix; with the default -29
            // that floor is -30. ApplyOptionsChanges turns anything below -29 into
            // audioMixerMinValue, so the bottom notch acts as mute. The floor must be set before
            // LoadOptions assigns the values, because a slider clamps its value to its range.
            uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeOverall.minValue = audioMinVolumeFix - 1;
            uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeMusic.minValue = audioMinVolumeFix - 1;
            uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeSfx.minValue = audioMinVolumeFix - 1;
            // Must run before LoadOptions, which reads allResolutions to clamp the saved
            // resolution index.
            allResolutions = Screen.resolutions;

            LoadOptions();
            
            // In the main menu scene the backgrounds, window 0 and the slot texts are shown. In
            // any other scene the component serves only as the pause menu and starts hidden.
            if (sceneMainMenu == SceneManager.GetActiveScene().name)
            {
                uiBackgrounds.SetActive(true);
                uiMenuWindows[0].mainWindow.SetActive(true);
                    demoText.SetActive(IsGameDemo);
                LoadProfiles();
            }
            else
            {
                CloseAllMenusAndCanvas();
                uiBackgrounds.SetActive(false);
            }
            
            // Built before the NewGame_ calls below, since each of them writes into it.
            temporaryCharacter = new CharacterData(
                PlayerManager.Instance.GetNumberOfSkills,
                PlayerManager.Instance.GetNumberOfBuffers,
                PlayerManager.Instance.GetXpCharacterPerLevel,
                PlayerManager.Instance.GetXpSkillPerLevel);
            
            // Sets the draft to index 0 of each look option. Infancy and game mode take relative
            // steps, so a step of 0 only refreshes their texts for the current selection.
            NewGame_SetGender(0);
            NewGame_SetHairType(0);
            NewGame_SetHairColor(0);
            NewGame_SetSkinColor(0);
            NewGame_SetFaceType(0);
            NewGame_SetInfancy(0);
            NewGame_SetGameMode(0);
            // The rest of the setup needs the preview models, which exist only when
            // MainMenuSupport is assigned.
            if (mainMenuSupport == null)
                return;
            if (mainMenuSupport.characterBody[0] == null)
                return;
            if (mainMenuSupport.characterBody.Length == 0 
                || mainMenuSupport.characterHairMale.Length == 0 
                || mainMenuSupport.characterHairFemale.Length == 0)
            {
            }
            else
            {
                // Renderer.material returns a per-renderer material instance. The tinting done
                // later therefore changes only these preview models, not shared assets.
                mainMenuSupport.bodyMaterials = new Material[mainMenuSupport.characterBody.Length];
                for (var i = 0; i < mainMenuSupport.characterBody.Length; i++)
                {
                    var skinnedMeshRenderer = mainMenuSupport.characterBody[i].GetComponent<SkinnedMeshRenderer>();
                    mainMenuSupport.bodyMaterials[i] = skinnedMeshRenderer.material;
                }

                mainMenuSupport.hairMaterialsMale = new Material[mainMenuSupport.characterHairMale.Length];
                mainMenuSupport.hairMaterialsFemale = new Material[mainMenuSupport.characterHairFemale.Length];
                // The same index reads both the male and the female hair arrays, so the female
                // array must be at least as long as the male one.
                for (var i = 0; i < mainMenuSupport.characterHairMale.Length; i++)
                {
                    var skinnedMeshRenderer = mainMenuSupport.characterHairMale[i].GetComponent<SkinnedMeshRenderer>();
                    mainMenuSupport.hairMaterialsMale[i] = skinnedMeshRenderer.material;
                    var skinnedMeshRenderer2 = mainMenuSupport.characterHairFemale[i].GetComponent<SkinnedMeshRenderer>();
                    mainMenuSupport.hairMaterialsFemale[i] = skinnedMeshRenderer2.material;
                }
            }
        }

        /// <summary>
        /// Paired with OnDisable so that a disabled menu receives no game-state callbacks.
        /// </summary>
        void OnEnable()
        {
            GameManager.OnGameStateChange += OnGameStateChanged;
        }
        
        void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
        }

        /// <summary>
        /// Only Playing and InGamePaused change the menu; any other state leaves it as it is.
        /// </summary>
        private void OnGameStateChanged()
        {
            switch (GameManager.Instance.GetGameState)
            {
                case GameState.Playing:
                    PauseGameToggle(false);
                    break;
                case GameState.InGamePaused:
                    Debug.Log("Paused!");
                    PauseGameToggle(true);
                    audioPauseToggle.Play();
                    break;
            }
        }

        /// <summary>
        /// Single-player slot pick. The multiplayer flag is cleared and the slot is set before
        /// GetSavedDataPlayer is read. An empty saved name opens the new-game window; otherwise the
        /// saved-game window opens and LoadDataInUi fills it.
        /// </summary>
        public void SelectProfileSp(int slotNr)
        {
            FadeBgEnable();
            Online_SetMultiplayer(false);
                
            PlayerManager.Instance.SetSaveSlot(slotNr);
            
            if (string.IsNullOrEmpty(PlayerManager.Instance.GetSavedDataPlayer.GetPlayerDataName))
            {
                Debug.Log("WARNING: SAVE GAME NOT FOUND IN MAIN MENU, slot " + slotNr);
                OpenMenuWindow(SpMpWindowId + 1);
            }
            else
            {
                OpenMenuWindow(SpMpWindowId + 2); 
                LoadDataInUi();  
            }
        }
        
        /// <summary>
        /// Same flow as SelectProfileSp, but with the multiplayer flag set.
        /// </summary>
        public void SelectProfileMp(int slotNr)
        {
            FadeBgEnable();
            Online_SetMultiplayer(true);
            
            PlayerManager.Instance.SetSaveSlot(slotNr);
            
            if (string.IsNullOrEmpty(PlayerManager.Instance.GetSavedDataPlayer.GetPlayerDataName))
                OpenMenuWindow(SpMpWindowId + 1);
            else
            {
                OpenMenuWindow(SpMpWindowId + 2); 
                LoadDataInUi();  
            }
        }
        
        /// <summary>
        /// Copies the saved slot's names, game mode and in-game date into the saved-game window,
        /// then poses the preview models. For example, a GetGameModeProfile of 1 looks up the text
        /// id "gameMode_1".
        /// </summary>
        private void LoadDataInUi()
        {
            savedCharacter = PlayerManager.Instance.GetSavedDataPlayer.GetCharacterData;
            
            uiSavedPlayerName.text = savedCharacter.GetCharacterName;
            uiSavedNamesData.text = PlayerManager.Instance.GetSavedDataWorld.GetPropertyName + ", " +
                                    PlayerManager.Instance.GetSavedDataWorld.GetTownName + ", " +
                                    PlayerManager.Instance.GetSavedDataWorld.GetRegionName;
            uiSavedGameModeTxt.text = Language_GetTextById("gameMode_" + (int)PlayerManager.Instance.GetSavedDataWorld.GetGameModeProfile);
            uiSavedDate.text = Language_GetTextById("year") + " " + PlayerManager.Instance.GetSavedDataWorld.GetCurrentDate.year +
                               ", " + Language_GetTextById("month") + " " + PlayerManager.Instance.GetSavedDataWorld.GetCurrentDate.month +
                               ", " + Language_GetTextById("day") + " " + PlayerManager.Instance.GetSavedDataWorld.GetCurrentDate.day;
            
            // These helpers also write the hair type and face into temporaryCharacter, so showing
            // a saved profile changes those fields of the new-game draft.
            Character_ChangeHairType(savedCharacter.GetHairType);
            Character_ChangeHairColor((int)savedCharacter.GetHairColor);
            Character_ChangeSkinColor((int)savedCharacter.GetSkinColor);
            Character_ChangeFaceType(savedCharacter.GetFaceType);
            Character_ChangeGender(savedCharacter.GetGender);
        }

        public void DeleteProfileCheck()
        {
            uiDeleteCheckWindow.SetActive(true);
        }
        
        /// <summary>
        /// After the delete, LoadProfiles rebuilds the slot texts and the slot list window is
        /// reopened.
        /// </summary>
        public void DeleteProfileConfirm()
        {
            Debug.Log("Deleting profile...");
            
            PlayerManager.Instance.DeleteProfile();
            uiDeleteCheckWindow.SetActive(false);
            LoadProfiles();
            OpenMenuWindow(SpMpWindowId);
        }

        public void DeleteProfileCancel()
        {
            uiDeleteCheckWindow.SetActive(false);
        }

        /// <summary>
        /// Starts the fade coroutine only when menu music is assigned. The coroutine runs on this
        /// component, so it stops if this object is deactivated or destroyed.
        /// </summary>
        public void FadeMusic()
        {
            if (mainMenuSupport.menuMusic != null)
            {
                StartCoroutine(mainMenuSupport.MusicReduceVolume());
            }
        }

        private void FadeBgEnable()
        {
            _fadeBackgroundAnim.SetActive(true);
        }
        
        private void FadeBgDisable()
        {
            _fadeBackgroundAnim.SetActive(false);
        }
        
        /// <summary>
        /// When no KSManager instance exists, the pledge is simply ignored.
        /// </summary>
        private void KickStarterSetPledge(KickStarterPledge pledge)
        {
            if (KSManager.Instance != null)
                KSManager.Instance.SetPledge(pledge);
        }

        private void Online_SetMultiplayer(bool toggle)
        {
            CoreManager.Instance.SetIsMultiplayer = toggle;
        }

        private void Online_Disconnect()
        {
            _multiplayerCore.InGameCall_Disconnect();
        }
        
        /// <summary>
        /// Rebuilds every slot text. PlayerManager.LoadProfiles fills its per-slot temporary
        /// arrays, which are then read with the same index as the UI arrays. The level and day
        /// arrays must match the name arrays in length, and PlayerManager must hold at least that
        /// many slots.
        /// </summary>
        private void LoadProfiles()
        {
            Debug.Log("Loading saved game data in main menu!");
            savedCharacter = new CharacterData(PlayerManager.Instance.GetNumberOfSkills,
                PlayerManager.Instance.GetNumberOfBuffers,
                PlayerManager.Instance.GetXpCharacterPerLevel,
                PlayerManager.Instance.GetXpSkillPerLevel);
            

            PlayerManager.Instance.LoadProfiles();
            
            for (var iSlot = 0; iSlot < uiSpProfileNames.Length; iSlot++)
            {
                uiSpPlayerLevel[iSlot].text = "";
                uiSpPlayerDays[iSlot].text = "";
                var tempSpSDP = PlayerManager.Instance.GetTempSpSavedPlayerData[iSlot];
                var tempSpSWP = PlayerManager.Instance.GetTempSpSavedWorldData[iSlot];
                // An empty player name marks an unused slot, which is shown as level 0, 0 days and
                // the new-game label.
                if (string.IsNullOrEmpty(tempSpSDP.GetPlayerDataName))
                {
                    uiSpPlayerLevel[iSlot].text = "0";
                    uiSpPlayerDays[iSlot].text = "0 " + Language_GetTextById("days");
                    uiSpProfileNames[iSlot].text = Language_GetTextById("newGame");
                }
                else
                {
                    uiSpPlayerLevel[iSlot].text = tempSpSDP.GetCharacterData.GetLevel.ToString();
                    uiSpPlayerDays[iSlot].text = tempSpSWP.GetCurrentDate.GetTotalDays + " " + Language_GetTextById("days");
                    uiSpProfileNames[iSlot].text = tempSpSDP.GetPlayerDataName;
                }
                // Each pledge other than Outsider is passed on in slot order. Single-player slots
                // are sent first, then multiplayer slots, so several pledges reach SetPledge in
                // that order.
                if (tempSpSDP.GetKickStarterPledge != KickStarterPledge.Outsider)
                    KickStarterSetPledge(tempSpSDP.GetKickStarterPledge);
            }
            
            for (var iSlot = 0; iSlot < uiMpProfileNames.Length; iSlot++)
            {
                uiMpPlayerLevel[iSlot].text = "";
                uiMpPlayerDays[iSlot].text = "";
                var tempMpSDP = PlayerManager.Instance.GetTempMpSavedPlayerData[iSlot];
                var tempMpSWP = PlayerManager.Instance.GetTempMpSavedWorldData[iSlot];
                if (string.IsNullOrEmpty(tempMpSDP.GetPlayerDataName))
                {
                    uiMpPlayerLevel[iSlot].text = "0";
                    uiMpPlayerDays[iSlot].text = "0 " + Language_GetTextById("days");
                    uiMpProfileNames[iSlot].text = Language_GetTextById("newGame");
                }
                else
                {
                    uiMpPlayerLevel[iSlot].text = tempMpSDP.GetCharacterData.GetLevel.ToString();
                    uiMpPlayerDays[iSlot].text = tempMpSWP.GetCurrentDate.GetTotalDays + " " + Language_GetTextById("days");
                    uiMpProfileNames[iSlot].text = tempMpSDP.GetPlayerDataName;
                }
                if (tempMpSDP.GetKickStarterPledge != KickStarterPledge.Outsider)
                    KickStarterSetPledge(tempMpSDP.GetKickStarterPledge);
            }
        }

        /// <summary>
        /// Hides every window, marks the load as a saved game, and starts PrepareExtraGameProps
        /// without waiting for it. The lobby or the loading screen below therefore begins in the
        /// same frame.
        /// </summary>
        public void ContinueSavedGame()
        {
            audioConfirm.Play();
            Debug.Log("Continuing a saved campaign... loading...");
            for (var i = 0; i < uiMenuWindows.Length; i++)
            {
                uiMenuWindows[i].mainWindow.SetActive(false);
            }

            PlayerManager.Instance.SetLoadingSavedGame = true;
            StartCoroutine(PlayerManager.Instance.PrepareExtraGameProps());

            // Multiplayer prepares the lobby with false and the saved character's name.
            // CampaignFinishPreparation passes true here for a new game.
            if (IsMultiplayer)
            {
                for (var i = 0; i < uiMenuWindows.Length; i++)
                {
                    uiMenuWindows[i].mainWindow.SetActive(false);
                }
                StartCoroutine(_multiplayerLobby.PrepareLobby(false, savedCharacter.GetCharacterName));
            }
            else
            {
                // Single-player fades the music and spawns the loading-screen prefab. SetSceneName
                // is called on LoadingSceneHandler.Instance right after the spawn, so that
                // instance must exist by then.
                FadeMusic();
                Instantiate(loadingScreenPrefab);
                LoadingSceneHandler.Instance.SetSceneName(sceneCampaign);
            }
        }

        /// <summary>
        /// All four name fields must be non-empty. The first empty one sends the player back to
        /// sub-window 0 with the error sound, and nothing is created. Text made only of spaces
        /// passes, because the check is only for null or empty.
        /// </summary>
        public void CampaignStart()
        {
            if (string.IsNullOrEmpty(newGamePlayerName.text))
            {
                OpenSubMenuWindow(0);
                audioError.Play();
                return;
            }

            if (string.IsNullOrEmpty(newGamePropertyName.text))
            {
                OpenSubMenuWindow(0);
                audioError.Play();
                return;
            }

            if (string.IsNullOrEmpty(newGameTownName.text))
            {
                OpenSubMenuWindow(0);
                audioError.Play();
                return;
            }

            if (string.IsNullOrEmpty(newGameRegionName.text))
            {
                OpenSubMenuWindow(0);
                audioError.Play();
                return;
            }
            
            // Marks this as a new game before the draft and the world names are handed to
            // PlayerManager.
            PlayerManager.Instance.SetLoadingSavedGame = false;
            temporaryCharacter.SetCharacterName(newGamePlayerName.text);
            PlayerManager.Instance.SetupNewGamePlayer(temporaryCharacter, 
                temporaryGameMode, 
                newGameTutorialToggle.isOn,
                newGamePlusToggle.isOn,
                newGamePropertyName.text,
                newGameTownName.text,
                newGameRegionName.text);
            
            audioConfirm.Play();
            
            // The tutorial toggle is stored in CoreManager as 1 or 0, in addition to being passed
            // to SetupNewGamePlayer.
            CoreManager.Instance.MiscSettings_SetTutorial(newGameTutorialToggle.isOn ? 1 : 0);
            
            Debug.Log("Starting campaign...");
            for (var i = 0; i < uiMenuWindows.Length; i++)
            {
                uiMenuWindows[i].mainWindow.SetActive(false);
            }
            // Preparation runs as a coroutine, so the windows are already hidden while it works.
            StartCoroutine(CampaignFinishPreparation());
        }
        
        /// <summary>
        /// Each yield waits for the inner coroutine to finish. New-game props are therefore
        /// prepared before extra props, and both are done before the lobby or the scene load
        /// starts.
        /// </summary>
        IEnumerator CampaignFinishPreparation()
        {
            yield return StartCoroutine(PlayerManager.Instance.PrepareNewGameProps(IsMultiplayer));
            yield return StartCoroutine(PlayerManager.Instance.PrepareExtraGameProps());
            
            if (IsMultiplayer)
            {
                StartCoroutine(_multiplayerLobby.PrepareLobby(true, temporaryCharacter.GetCharacterName));
            }
            else
            {
                FadeMusic();
                Instantiate(loadingScreenPrefab);
                
                LoadingSceneHandler.Instance.SetSceneName(sceneIntroStory);
            }
        }

        /// <summary>
        /// Pushes the draft's gender, hair type, skin color, hair color and face to MainMenuSupport
        /// so its UI matches the draft.
        /// </summary>
        public void NewGame_UpdateVisual()
        {
            mainMenuSupport.UpdateUiByCharacterVisual(temporaryCharacter.GetGender, 
                temporaryCharacter.GetHairType, 
                (int)temporaryCharacter.GetSkinColor, 
                (int)temporaryCharacter.GetHairColor, 
                temporaryCharacter.GetFaceType);
        }

        /// <summary>
        /// The gender is read back from the draft after SetGender, so the models show whatever
        /// value CharacterData keeps.
        /// </summary>
        public void NewGame_SetGender(int gender)
        {
            temporaryCharacter.SetGender(gender);
            Character_ChangeGender(temporaryCharacter.GetGender);
        }

        /// <summary>
        /// Does nothing without preview models or male hair entries. The draft itself is updated
        /// inside Character_ChangeHairType.
        /// </summary>
        public void NewGame_SetHairType(int id)
        {
            if (mainMenuSupport == null)
                return;
            if (mainMenuSupport.characterHairMale.Length == 0)
                return;
            mainMenuSupport.hairTypeSelected = id;
            Character_ChangeHairType(mainMenuSupport.hairTypeSelected);
        }

        /// <summary>
        /// Records the color and writes it into the draft together with the currently selected hair
        /// type, then tints the hair materials.
        /// </summary>
        public void NewGame_SetHairColor(int id)
        {
            if (mainMenuSupport == null)
                return;
            mainMenuSupport.hairColorSelected = id;
            temporaryCharacter.SetHairDetails(mainMenuSupport.hairTypeSelected, mainMenuSupport.hairColorSelected);
            Character_ChangeHairColor(mainMenuSupport.hairColorSelected);
        }

        public void NewGame_SetSkinColor(int id)
        {
            if (mainMenuSupport == null)
                return;
            mainMenuSupport.skinColorSelected = id;
            temporaryCharacter.SetSkinColor(mainMenuSupport.skinColorSelected);
            Character_ChangeSkinColor(mainMenuSupport.skinColorSelected);
        }

        public void NewGame_SetFaceType(int id)
        {
            if (mainMenuSupport == null)
                return;
            mainMenuSupport.faceTypeSelected = id;
            Character_ChangeFaceType(mainMenuSupport.faceTypeSelected);
        }
        
        /// <summary>
        /// order is a step, not an index: +1 or -1 moves the selection, which is clamped to 0..5.
        /// For example, at 5 a step of +1 gives 6, which is clamped back to 5, and the texts
        /// "infancy_5" and "infancyDescr_5" are shown.
        /// </summary>
        public void NewGame_SetInfancy(int order)
        {
            if (mainMenuSupport == null)
                return;
            mainMenuSupport.infancySelected += order;
            if (mainMenuSupport.infancySelected < 0)
                mainMenuSupport.infancySelected = 0;
            if (mainMenuSupport.infancySelected > 5)
                mainMenuSupport.infancySelected = 5;
            infancyNameTxt.text = Language_GetTextById("infancy_" + mainMenuSupport.infancySelected);
            infancyDescrTxt.text = Language_GetTextById("infancyDescr_" + mainMenuSupport.infancySelected);
            temporaryCharacter.SetInfancy = mainMenuSupport.infancySelected;
        }
        
        /// <summary>
        /// Steps like infancy but clamps to 0..1. Only the window at that index is left active, so
        /// gameModeWindows needs entries at 0 and 1. For example, at 0 a step of -1 stays at 0.
        /// </summary>
        public void NewGame_SetGameMode(int order)
        {
            if (mainMenuSupport == null)
                return;
            mainMenuSupport.gameModeSelected += order;
            if (mainMenuSupport.gameModeSelected < 0)
                mainMenuSupport.gameModeSelected = 0;
            if (mainMenuSupport.gameModeSelected > 1)
                mainMenuSupport.gameModeSelected = 1;
            gameModeTxt.text = Language_GetTextById("gameMode_" + mainMenuSupport.gameModeSelected);
            for (var i = 0; i < gameModeWindows.Length; i++)
            {
                gameModeWindows[i].SetActive(false);
            }
            gameModeWindows[mainMenuSupport.gameModeSelected].SetActive(true);
            temporaryGameMode = (GameMode) mainMenuSupport.gameModeSelected;
        }

        #region IN_GAME_MENU

        /// <summary>
        /// Pausing opens window 1; in game, OpenMenuWindow also turns a request for window 0 into
        /// window 1. Unpausing hides the canvas as well as the windows.
        /// </summary>
        public void PauseGameToggle(bool isPaused)
        {
            if (isPaused)
            {
                OpenMenuWindow(1);
                if (GameManager.Instance != null)
                {
                    // Saving is allowed only when the last scene's ambient type is Outdoor.
                    // Otherwise the button is disabled and the save instruction is shown instead.
                    _saveGameButton.interactable = GameManager.Instance.GetLastSceneAmbientType == SceneAmbientType.Outdoor;
                    _saveGameAnimator.ButtonEnable(_saveGameButton.interactable, true);
                    SavedGameInstructionsToggle(!_saveGameButton.interactable);
                }
            }
            else
                CloseAllMenusAndCanvas();
        }

        public void BackToGame()
        {
            GameManager.Instance.Game_PauseToggle();
        }
        
        public void ExitToMainMenuCheck()
        {
            uiExitToMainMenuCheck.SetActive(true);
        }
        
        public void ExitToExitGameCheck()
        {
            uiExitGameCheck.SetActive(true);
        }

        /// <summary>
        /// The key is written as soon as the prompt appears, so the prompt shows once per
        /// PlayerPrefs store. Every later exit quits directly.
        /// </summary>
        public void ExitToReviewGameCheck()
        {
            var key = "ReviewDone";
            if (!PlayerPrefs.HasKey(key))
            {
                _reviewPromptWindow.SetActive(true);
                PlayerPrefs.SetInt(key, 1);
            }
            else
                ExitGameConfirm();
        }
        
        public void ExitToMainMenuConfirm()
        {
            // Time.timeScale is restored to 1 before leaving, so the next scene does not inherit a
            // changed time scale.
            Time.timeScale = 1;
            for (var i = 0; i < uiMenuWindows.Length; i++)
            {
                uiMenuWindows[i].mainWindow.SetActive(false);
            }
            // In multiplayer, only the disconnect call is made and no scene load starts here.
            // ExitToMainMenuFromDisconnect does the load without a disconnect call.
            if (IsMultiplayer)
            {
                Online_Disconnect();
            }
            else
            {
                Instantiate(loadingScreenPrefab);
                LoadingSceneHandler.Instance.SetSceneName(sceneMainMenu);
            }
        }
        
        public void ExitToMainMenuFromDisconnect()
        {
            Time.timeScale = 1;
            for (var i = 0; i < uiMenuWindows.Length; i++)
            {
                uiMenuWindows[i].mainWindow.SetActive(false);
            }
            Instantiate(loadingScreenPrefab);
            LoadingSceneHandler.Instance.SetSceneName(sceneMainMenu);
        }

        public void ExitGameConfirm()
        {
            Application.Quit();
        }
        
        /// <summary>
        /// Opens the review link for the first platform flag that is set, checked in the order
        /// shown. If no flag is set, the game just quits.
        /// </summary>
        public void ExitGameToReview()
        {
            if (PlatformManager.Instance.PlatformIsSteam)
            {
                Application.OpenURL(mainMenuSupport.GetLinkToReviewSteam);
            }
            else if (PlatformManager.Instance.PlatformIsEgs)
            {
                Application.OpenURL(mainMenuSupport.GetLinkToReviewEgs);
            }
            else if (PlatformManager.Instance.PlatformIsGog)
            {
                Application.OpenURL(mainMenuSupport.GetLinkToReviewGog);
            }
            Application.Quit();
        }

        public void ExitChecksClose()
        {
            uiExitToMainMenuCheck.SetActive(false);
            uiExitGameCheck.SetActive(false);
        }

        /// <summary>
        /// Opens the configured mailto link, then quits.
        /// </summary>
        public void ExitToEmailCodeAndExit()
        {
            Application.OpenURL(_reviewSupportEmail);
            Application.Quit();
        }

        /// <summary>
        /// The saved message appears only when a GameManager exists; Game_Save is passed true.
        /// </summary>
        public void InGameSaveGame()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.Game_Save(true);
                SavedGameMsgToggle(true);
            }
        }

        private void SavedGameMsgToggle(bool toggle)
        {
            _savedGameMsg.SetActive(toggle);
        }
        
        private void SavedGameInstructionsToggle(bool toggle)
        {
            _saveGameInstruction.SetActive(toggle);
        }
        #endregion IN_GAME_MENU
        
        #region OPTIONS

        /// <summary>
        /// Copies stored settings from CoreManager into the options window's fields and refreshes
        /// the labels. This overwrites any unapplied edits, and OpenMenuWindow calls it each time
        /// the options or slot list window opens. Outside the main menu scene the language blocker
        /// is switched on.
        /// </summary>
        private void LoadOptions()
        {
            _languageChangeBlocker.SetActive(SceneManager.GetActiveScene().name != sceneMainMenu);
            
            uiMenuWindows[MenuOptionsId].graphicsOptions.fovSlider.minValue = _fovMin;
            uiMenuWindows[MenuOptionsId].graphicsOptions.fovSlider.maxValue = _fovMax;
            
            for (var i = 0; i < uiMenuWindows[MenuOptionsId].languageOptions.languagesToggle.Length; i++)
            {
                uiMenuWindows[MenuOptionsId].languageOptions.languagesToggle[i].isOn = i == LanguageCurrent;
                lastSelectedLanguage = LanguageCurrent;
            }

            // A saved index above the resolution count is replaced by the last entry. For example,
            // with 10 resolutions a saved 12 becomes 9. A saved 10 passes this check and is then
            // clamped to 9 by GraphicsUpdateTexts and GraphicsUpdateSystem.
            if (allResolutions.Length < CoreManager.Instance.GraphicsGetResolution)
            {
                Debug.Log("WARNING: wrong resolution was saved.");
                uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue = allResolutions.Length - 1;
            }
            else
            {
                uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue = CoreManager.Instance.GraphicsGetResolution;
            }
            uiMenuWindows[MenuOptionsId].graphicsOptions.fulLScreenValue = CoreManager.Instance.GraphicsGetFullScreen;
            uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue = CoreManager.Instance.GraphicsGetOverall;
            uiMenuWindows[MenuOptionsId].graphicsOptions.aoValue = CoreManager.Instance.GraphicsGetAo;
            uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue = CoreManager.Instance.GraphicsGetAa;
            uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncValue = CoreManager.Instance.GraphicsGetVSync;
            uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue = CoreManager.Instance.GraphicsGetFpsLimit;
            uiMenuWindows[MenuOptionsId].graphicsOptions.fovValue = CoreManager.Instance.GraphicsGetFov;
            uiMenuWindows[MenuOptionsId].graphicsOptions.fovSlider.value = CoreManager.Instance.GraphicsGetFov;
            // The labels are built from the window's values, while GraphicsUpdateSystem applies
            // CoreManager's stored values to the engine.
            GraphicsUpdateTexts();
            GraphicsUpdateSystem();

            // Sliders clamp to their range, so a stored volume of -80 appears at the -30 floor set
            // in Start.
            uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeOverall.value = GetAudioOverallVolume;
            uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeMusic.value = GetAudioMusicVolume;
            uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeSfx.value = GetAudioSfxVolume;
            
            uiMenuWindows[MenuOptionsId].gameplayOptions.ShowXpValue = CoreManager.Instance.MiscGetShowXp;
            uiMenuWindows[MenuOptionsId].gameplayOptions.AutoItemDragValue = CoreManager.Instance.MiscGetAutoItemDrag;
            uiMenuWindows[MenuOptionsId].gameplayOptions.HourFormatValue = CoreManager.Instance.MiscGetHourFormat;
            uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue = CoreManager.Instance.MiscGetOnlineRegion;
            uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue2 = CoreManager.Instance.MiscGetOnlineRegion;
            uiMenuWindows[MenuOptionsId].gameplayOptions.AutoSaveValue = CoreManager.Instance.MiscGetAutoSave;
            uiMenuWindows[MenuOptionsId].gameplayOptions.TutorialEnabledValue = CoreManager.Instance.MiscGetTutorialEnabled;
            uiMenuWindows[MenuOptionsId].gameplayOptions.VehicleControlValue = CoreManager.Instance.MiscGetVehicleControlLegacy;
            MiscSettingsUpdateTexts();
        }

        /// <summary>
        /// Applies settings in this order: language, graphics stored in CoreManager (before
        /// GraphicsUpdateSystem reads them back), audio, gameplay, then the change event.
        /// </summary>
        public void ApplyOptionsChanges()
        {
            // The first language toggle that is on wins; the rest are ignored.
            for (var i = 0; i < uiMenuWindows[MenuOptionsId].languageOptions.languagesToggle.Length; i++)
            {
                if (uiMenuWindows[MenuOptionsId].languageOptions.languagesToggle[i].isOn)
                {
                    Language_CallGlobalChange(i);
                    break;
                }
            }
            CoreManager.Instance.Graphics_SetChange(uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue,
                uiMenuWindows[MenuOptionsId].graphicsOptions.fulLScreenValue, 
                uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue,
                uiMenuWindows[MenuOptionsId].graphicsOptions.aoValue,
                uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue,
                uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncValue,
                uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue,
                uiMenuWindows[MenuOptionsId].graphicsOptions.fovValue);
            GraphicsUpdateSystem();
            
            // Values under audioMinVolumeFix become audioMixerMinValue. With the defaults, a
            // slider at -30 becomes -80, while -29 stays -29 because the test is strictly less
            // than.
            var volumeValue = uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeOverall.value;
            if (volumeValue < audioMinVolumeFix)
                volumeValue = audioMixerMinValue; 
            var volumeValue2 = uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeMusic.value;
            if (volumeValue2 < audioMinVolumeFix)
                volumeValue2 = audioMixerMinValue;
            var volumeValue3 = uiMenuWindows[MenuOptionsId].audioOptions.audioVolumeSfx.value;
            if (volumeValue3 < audioMinVolumeFix)
                volumeValue3 = audioMixerMinValue;
            
            Audio_CallGlobalChange(volumeValue, volumeValue2, volumeValue3);

            // OnlineRegionValue is what gets sent; OnlineRegionValue2 is only kept in step with
            // it.
            Misc_SettingsUpdated(
                uiMenuWindows[MenuOptionsId].gameplayOptions.ShowXpValue,
                uiMenuWindows[MenuOptionsId].gameplayOptions.AutoItemDragValue,
                uiMenuWindows[MenuOptionsId].gameplayOptions.HourFormatValue,
                uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue,
                uiMenuWindows[MenuOptionsId].gameplayOptions.AutoSaveValue,
                uiMenuWindows[MenuOptionsId].gameplayOptions.TutorialEnabledValue,
                uiMenuWindows[MenuOptionsId].gameplayOptions.VehicleControlValue);
            
            Debug.Log("Options changes applied!");
            OnMainMenuOptionsChanged?.Invoke();
            
            // A changed language reloads the main menu scene when it is the active one. In other
            // scenes no reload happens.
            if (lastSelectedLanguage != LanguageCurrent)
            {
                if (sceneMainMenu == SceneManager.GetActiveScene().name)
                {
                    SceneManager.LoadScene(sceneMainMenu);
                }
            }
        }

        /// <summary>
        /// The resolution index comes from the options window, clamped to the last entry.
        /// Fullscreen, quality, vsync, AA and AO come from CoreManager. The AA values 0, 1 and 2
        /// become 0, 4 and 8 samples, and the first renderer feature of graphicsRenderer is on only
        /// when AO is 1.
        /// </summary>
        private void GraphicsUpdateSystem()
        {
            // For example, with 10 resolutions a value of 10 gives tempResValue 9, while a value
            // of 4 stays 4.
            var tempResValue = allResolutions.Length - 1;
            if (allResolutions.Length > uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue)
            {
                tempResValue = uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue;
            }
            
            Screen.SetResolution(allResolutions[tempResValue].width,
                allResolutions[tempResValue].height,
                CoreManager.Instance.GraphicsGetFullScreen != 0);
            QualitySettings.SetQualityLevel(CoreManager.Instance.GraphicsGetOverall);

            QualitySettings.vSyncCount = CoreManager.Instance.GraphicsGetVSync;
            QualitySettings.antiAliasing = CoreManager.Instance.GraphicsGetAa * 4;
            graphicsRenderer.rendererFeatures[0].SetActive(CoreManager.Instance.GraphicsGetAo == 1);
            CoreManager.Instance.Graphics_SetFpsLimit();
        }

        /// <summary>
        /// Turns option values into labels. Fullscreen, AO and vsync read "on" only at 1. Quality
        /// 1, 2 and 3 read medium, high and very high, and any other value reads low. FPS values 1,
        /// 2 and 3 read 30, 60 and 120; anything else reads unlimited.
        /// </summary>
        private void GraphicsUpdateTexts()
        {
            var tempResValue = allResolutions.Length - 1;
            if (allResolutions.Length > uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue)
            {
                tempResValue = uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue;
            }
            
            // The label shows width, height and refresh rate of the clamped resolution entry.
            uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionText.text = allResolutions[tempResValue].width + "x" +
                                                                             allResolutions[tempResValue].height + " (" + allResolutions[tempResValue].refreshRate + "Hz)";
            
            
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.fulLScreenValue == 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.fullScreenText.text = Language_GetTextById("on");
            else
                uiMenuWindows[MenuOptionsId].graphicsOptions.fullScreenText.text = Language_GetTextById("off");
           
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue == 3)
                uiMenuWindows[MenuOptionsId].graphicsOptions.overallText.text = Language_GetTextById("veryHigh");
            else if (uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue == 2)
                uiMenuWindows[MenuOptionsId].graphicsOptions.overallText.text = Language_GetTextById("high");
            else if (uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue == 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.overallText.text = Language_GetTextById("medium");
            else
                uiMenuWindows[MenuOptionsId].graphicsOptions.overallText.text = Language_GetTextById("low");
            
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.aoValue == 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.aoText.text = Language_GetTextById("on");
            else
                uiMenuWindows[MenuOptionsId].graphicsOptions.aoText.text = Language_GetTextById("off");
            
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue == 2)
                uiMenuWindows[MenuOptionsId].graphicsOptions.aaText.text = Language_GetTextById("high");
            else if (uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue == 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.aaText.text = Language_GetTextById("low");
            else
                uiMenuWindows[MenuOptionsId].graphicsOptions.aaText.text = Language_GetTextById("off");
           
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncValue == 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncText.text = Language_GetTextById("on");
            else
                uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncText.text = Language_GetTextById("off");
            
            var fpsText = Language_GetTextById("unlimited");
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue == 1)
                fpsText = "30";
            else if (uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue == 2)
                fpsText = "60";
            else if (uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue == 3)
                fpsText = "120";
            uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitText.text = fpsText;
            
            // The field-of-view label is the slider value rounded to no decimals.
            uiMenuWindows[MenuOptionsId].graphicsOptions.fovText.text = uiMenuWindows[MenuOptionsId].graphicsOptions.fovSlider.value.ToString("f0");
        }
        
        /// <summary>
        /// Steps the resolution index and clamps it between 0 and the last entry, without wrapping.
        /// </summary>
        public void GraphicsSetResolution(int change)
        {
            uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue += change;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue < 0)
                uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue = 0;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue > allResolutions.Length - 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.resolutionValue = allResolutions.Length - 1;
            GraphicsUpdateTexts();
        }
        
        /// <summary>
        /// Two-state options wrap around. For example, 1 + 1 = 2 becomes 0, and 0 - 1 becomes 1.
        /// </summary>
        public void GraphicsSetFullScreen(int change)
        {
            uiMenuWindows[MenuOptionsId].graphicsOptions.fulLScreenValue += change;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.fulLScreenValue < 0)
                uiMenuWindows[MenuOptionsId].graphicsOptions.fulLScreenValue = 1;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.fulLScreenValue > 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.fulLScreenValue = 0;
            GraphicsUpdateTexts();
        }

        /// <summary>
        /// Clamped to the engine's quality level count, without wrapping.
        /// </summary>
        public void GraphicsSetOverall(int change)
        {
            uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue += change;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue < 0)
                uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue = 0;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue >= QualitySettings.names.Length)
                uiMenuWindows[MenuOptionsId].graphicsOptions.overallValue = QualitySettings.names.Length - 1;
            GraphicsUpdateTexts();
        }

        public void GraphicsSetAO(int change)
        {
            uiMenuWindows[MenuOptionsId].graphicsOptions.aoValue += change;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.aoValue < 0)
                uiMenuWindows[MenuOptionsId].graphicsOptions.aoValue = 1;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.aoValue > 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.aoValue = 0;
            GraphicsUpdateTexts();
        }
        
        /// <summary>
        /// AA cycles through 0..2 and wraps at both ends.
        /// </summary>
        public void GraphicsSetAA(int change)
        {
            uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue += change;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue < 0)
                uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue = 2;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue > 2)
                uiMenuWindows[MenuOptionsId].graphicsOptions.aaValue = 0;
            GraphicsUpdateTexts();
        }

        public void GraphicsSetVSync(int change)
        {
            uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncValue += change;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncValue < 0)
                uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncValue = 1;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncValue > 1)
                uiMenuWindows[MenuOptionsId].graphicsOptions.vSyncValue = 0;
            GraphicsUpdateTexts();
        }

        /// <summary>
        /// FPS limit cycles through 0..3. For example, 3 + 1 wraps to 0, which reads unlimited.
        /// </summary>
        public void GraphicsSetFpsLimit(int change)
        {
            uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue += change;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue < 0)
                uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue = 3;
            if (uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue > 3)
                uiMenuWindows[MenuOptionsId].graphicsOptions.fpsLimitValue = 0;
            GraphicsUpdateTexts();
        }

        /// <summary>
        /// Only records the slider value; it reaches the engine when ApplyOptionsChanges runs.
        /// </summary>
        public void GraphicsSetFov()
        {
            uiMenuWindows[MenuOptionsId].graphicsOptions.fovValue = uiMenuWindows[MenuOptionsId].graphicsOptions.fovSlider.value;
            GraphicsUpdateTexts();
        }
        #endregion OPTIONS
        
        #region GAMEPLAY OPTIONS

        /// <summary>
        /// Two-state gameplay options read "on" only at 1, and hour format 1 reads am/pm. Online
        /// region 0 shows the "all" text; any other value shows the OnlineRegion enum name. Both
        /// region labels always get the same text.
        /// </summary>
        private void MiscSettingsUpdateTexts()
        {
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.ShowXpValue == 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.showXp.text = Language_GetTextById("on");
            else
                uiMenuWindows[MenuOptionsId].gameplayOptions.showXp.text = Language_GetTextById("off");
            
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.AutoItemDragValue == 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.autoItemDrag.text = Language_GetTextById("on");
            else
                uiMenuWindows[MenuOptionsId].gameplayOptions.autoItemDrag.text = Language_GetTextById("off");
            
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.HourFormatValue == 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.hourFormat.text = "am/pm";
            else
                uiMenuWindows[MenuOptionsId].gameplayOptions.hourFormat.text = "24h";
            
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue == 0)
            {
                var txtAll = Language_GetTextById("all");
                uiMenuWindows[MenuOptionsId].gameplayOptions.onlineRegion.text = txtAll;
                uiMenuWindows[MenuOptionsId].gameplayOptions.onlineRegion2.text = txtAll;
            }
            else
            {
                var txtNormal = ((OnlineRegion)uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue).ToString();
                uiMenuWindows[MenuOptionsId].gameplayOptions.onlineRegion.text = txtNormal;
                uiMenuWindows[MenuOptionsId].gameplayOptions.onlineRegion2.text = txtNormal;
            }
            
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.AutoSaveValue == 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.autoSave.text = Language_GetTextById("on");
            else
                uiMenuWindows[MenuOptionsId].gameplayOptions.autoSave.text = Language_GetTextById("off");
            
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.TutorialEnabledValue == 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.tutorialEnabled.text = Language_GetTextById("on");
            else
                uiMenuWindows[MenuOptionsId].gameplayOptions.tutorialEnabled.text = Language_GetTextById("off");
            
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.VehicleControlValue == 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.vehicleControl.text = Language_GetTextById("on");
            else
                uiMenuWindows[MenuOptionsId].gameplayOptions.vehicleControl.text = Language_GetTextById("off");
        }

        /// <summary>
        /// Same wrap-around stepping as the two-state graphics options.
        /// </summary>
        public void MiscSettingsSetShowXp(int change)
        {
            uiMenuWindows[MenuOptionsId].gameplayOptions.ShowXpValue += change;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.ShowXpValue < 0)
                uiMenuWindows[MenuOptionsId].gameplayOptions.ShowXpValue = 1;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.ShowXpValue > 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.ShowXpValue = 0;
            MiscSettingsUpdateTexts();
        }

        public void MiscSettingsAutoItemPickup(int change)
        {
            uiMenuWindows[MenuOptionsId].gameplayOptions.AutoItemDragValue += change;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.AutoItemDragValue < 0)
                uiMenuWindows[MenuOptionsId].gameplayOptions.AutoItemDragValue = 1;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.AutoItemDragValue > 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.AutoItemDragValue = 0;
            MiscSettingsUpdateTexts();
        }

        public void MiscSettingsHourFormat(int change)
        {
            uiMenuWindows[MenuOptionsId].gameplayOptions.HourFormatValue += change;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.HourFormatValue < 0)
                uiMenuWindows[MenuOptionsId].gameplayOptions.HourFormatValue = 1;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.HourFormatValue > 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.HourFormatValue = 0;
            MiscSettingsUpdateTexts();
        }

        /// <summary>
        /// Region cycles through 0..9. For example, 9 + 1 wraps to 0, which shows "all". The second
        /// value is mirrored from the first.
        /// </summary>
        public void MiscSettingsOnlineRegion(int change)
        {
            uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue += change;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue < 0)
                uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue = 9;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue > 9)
                uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue = 0;
            uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue2 = uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue;
            MiscSettingsUpdateTexts();
        }
        
        /// <summary>
        /// Steps the region and passes it straight to Misc_OnlineRegionOnly, without waiting for
        /// ApplyOptionsChanges.
        /// </summary>
        public void MiscSettingsOnlyOnlineRegion(int change)
        {
            MiscSettingsOnlineRegion(change);
            Misc_OnlineRegionOnly(uiMenuWindows[MenuOptionsId].gameplayOptions.OnlineRegionValue2);
        }

        public void MiscSettingsAutoSave(int change)
        {
            uiMenuWindows[MenuOptionsId].gameplayOptions.AutoSaveValue += change;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.AutoSaveValue < 0)
                uiMenuWindows[MenuOptionsId].gameplayOptions.AutoSaveValue = 1;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.AutoSaveValue > 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.AutoSaveValue = 0;
            MiscSettingsUpdateTexts();
        }
        
        public void MiscSettingsTutorialEnabled(int change)
        {
            uiMenuWindows[MenuOptionsId].gameplayOptions.TutorialEnabledValue += change;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.TutorialEnabledValue < 0)
                uiMenuWindows[MenuOptionsId].gameplayOptions.TutorialEnabledValue = 1;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.TutorialEnabledValue > 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.TutorialEnabledValue = 0;
            MiscSettingsUpdateTexts();
        }

        public void MiscSettingsLegacyVehicleEnabled(int change)
        {
            uiMenuWindows[MenuOptionsId].gameplayOptions.VehicleControlValue += change;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.VehicleControlValue < 0)
                uiMenuWindows[MenuOptionsId].gameplayOptions.VehicleControlValue = 1;
            if (uiMenuWindows[MenuOptionsId].gameplayOptions.VehicleControlValue > 1)
                uiMenuWindows[MenuOptionsId].gameplayOptions.VehicleControlValue = 0;
            MiscSettingsUpdateTexts();
        }
        #endregion GAMEPLAY OPTIONS

        /// <summary>
        /// Refreshes the controller cursor, redirects window 0 in game, sets the fade, poses the
        /// preview models, moves the theme camera, closes the other windows, opens the target, and
        /// selects its sub-window 0.
        /// </summary>
        public void OpenMenuWindow(int windowId)
        {
            if (UiGamePadHelper.Instance != null)
                UiGamePadHelper.Instance.CheckControllerCursor();
            // While a GameManager exists, a request for window 0 becomes window 1.
            if (windowId == 0 && GameManager.Instance != null)
                windowId = 1;
            // C# binds && tighter than ||. The fade therefore shows when opening the new-game or
            // saved-game window, or when returning to window 0 from one of them.
            if (windowId == 0 && (lastSelectedMenu == SpMpWindowId + 1 || lastSelectedMenu == SpMpWindowId + 2) ||
                windowId == SpMpWindowId + 1 || windowId == SpMpWindowId + 2)
                FadeBgEnable();
            else
                FadeBgDisable();
            // Entering the new-game window resets hair, colors and face to index 0 but keeps the
            // draft's gender.
            if (windowId == SpMpWindowId + 1)
            {
                NewGame_SetHairType(0);
                NewGame_SetHairColor(0);
                NewGame_SetSkinColor(0);
                NewGame_SetFaceType(0);
                Character_ChangeGender(temporaryCharacter.GetGender);
            }
            // Re-poses the models from savedCharacter, which LoadDataInUi filled for the selected
            // slot.
            if (windowId == SpMpWindowId + 2)
            {
                Character_ChangeHairType(savedCharacter.GetHairType);
                Character_ChangeHairColor((int)savedCharacter.GetHairColor);
                Character_ChangeSkinColor((int)savedCharacter.GetSkinColor);
                Character_ChangeFaceType(savedCharacter.GetFaceType);
                Character_ChangeGender(savedCharacter.GetGender);
            }

            if (mainMenuSupport != null)
            {
                // 3 and 4 equal SpMpWindowId + 1 and + 2. Only those windows move the theme camera
                // to the character.
                if (windowId == 3 || windowId == 4)
                {
                    if (mainMenuSupport.cameraForTheme != null)
                        mainMenuSupport.cameraForTheme.MoveToCharacter = true;
                }
                else
                {
                    if (mainMenuSupport.cameraForTheme != null)
                        mainMenuSupport.cameraForTheme.MoveToCharacter = false;
                }
            }
            
            CloseAllMenus();
            
            uiCanvas.SetActive(true);
            // Must be set before OpenSubMenuWindow, which reads lastSelectedMenu to find the
            // sub-windows.
            lastSelectedMenu = windowId;
            uiMenuWindows[windowId].mainWindow.SetActive(true);
            
            // Reloading here discards unapplied option edits.
            if (windowId == MenuOptionsId || windowId == SpMpWindowId)
                LoadOptions();
            
            OpenSubMenuWindow(0);
        }
        
        /// <summary>
        /// Shows only subId; subId must be a valid sub-window of the current window. The campaign
        /// start button shows only on the last sub-window. With 3 sub-windows, subId 2 shows the
        /// button and subId 1 hides it. A window with no sub-windows returns right after hiding the
        /// button.
        /// </summary>
        public void OpenSubMenuWindow(int subId)
        {
            lastSelectedSubMenu = subId;
            campaignStartBtn.SetActive(false);
            if (uiMenuWindows[lastSelectedMenu].subWindows.Length == 0)
                return;
            for (var i = 0; i < uiMenuWindows[lastSelectedMenu].subWindows.Length; i++)
            {
                uiMenuWindows[lastSelectedMenu].subWindows[i].SetActive(false);
            }
            uiMenuWindows[lastSelectedMenu].subWindows[lastSelectedSubMenu].SetActive(true);
            
            if (lastSelectedSubMenu >= uiMenuWindows[lastSelectedMenu].subWindows.Length - 1)
                campaignStartBtn.SetActive(true);
            // The helper is toggled each time a sub-window of the new-game window opens.
            if (lastSelectedMenu == SpMpWindowId + 1)
            {
                if (_mainMenuNewGameHelper != null)
                    _mainMenuNewGameHelper.ToggleHelper();
            }

            // Outside the main menu scene the wardrobe preview is refreshed from the saved player.
            if (sceneMainMenu != SceneManager.GetActiveScene().name)
            {
                Special_UpdateVisualWardrobe();
            }
        }

        /// <summary>
        /// Relative step, clamped without wrapping. For example, with 3 sub-windows, a step of +1
        /// from 2 gives 3, which is clamped back to 2.
        /// </summary>
        public void SubMenu_Change(int toWhere)
        {
            Debug.Log("Sub menu change: " + toWhere);
            campaignStartBtn.SetActive(false);
            if (uiMenuWindows[lastSelectedMenu].subWindows.Length == 0)
                return;
            
            lastSelectedSubMenu += toWhere;
            if (lastSelectedSubMenu > uiMenuWindows[lastSelectedMenu].subWindows.Length - 1)
                lastSelectedSubMenu = uiMenuWindows[lastSelectedMenu].subWindows.Length - 1;
            if (lastSelectedSubMenu < 0)
                lastSelectedSubMenu = 0;

            OpenSubMenuWindow(lastSelectedSubMenu);
        }

        /// <summary>
        /// Leaves the canvas on, unlike CloseAllMenusAndCanvas. Both disable the save button and
        /// hide its messages, so PauseGameToggle re-evaluates the button after opening window 1.
        /// </summary>
        public void CloseAllMenus()
        {
            for (var i = 0; i < uiMenuWindows.Length; i++)
            {
                uiMenuWindows[i].mainWindow.SetActive(false);
            }
            
            SavedGameMsgToggle(false);
            SavedGameInstructionsToggle(false);
            _saveGameButton.interactable = false;
            _saveGameAnimator.ButtonEnable(false, true);
        }
        
        public void CloseAllMenusAndCanvas()
        {
            uiCanvas.SetActive(false);
            for (var i = 0; i < uiMenuWindows.Length; i++)
            {
                uiMenuWindows[i].mainWindow.SetActive(false);
            }
            
            SavedGameMsgToggle(false);
            SavedGameInstructionsToggle(false);
            _saveGameButton.interactable = false;
            _saveGameAnimator.ButtonEnable(false, true);
        }

        /// <summary>
        /// Needs mainMenuSupport assigned and a hairId that is valid for both hair arrays. It also
        /// writes the type into the draft, combined with the currently selected hair color.
        /// </summary>
        private void Character_ChangeHairType(int hairId)
        {
            temporaryCharacter.SetHairDetails(hairId, mainMenuSupport.hairColorSelected);
            
            // Hides every hair model, then shows the chosen one for each gender. Null entries are
            // skipped.
            for (var i = 0; i < mainMenuSupport.characterHairMale.Length; i++)
            {
                if (mainMenuSupport.characterHairMale[i] != null)
                    mainMenuSupport.characterHairMale[i].gameObject.SetActive(false);
                if (mainMenuSupport.characterHairFemale[i] != null)
                    mainMenuSupport.characterHairFemale[i].gameObject.SetActive(false);
            }
            
            if (mainMenuSupport.characterHairMale[hairId] != null)
                mainMenuSupport.characterHairMale[hairId].gameObject.SetActive(true);
            if (mainMenuSupport.characterHairFemale[hairId] != null)
                mainMenuSupport.characterHairFemale[hairId].gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Needs at least two body models. Every body material is tinted with the color at colorNr
        /// in PlayerManager's palette.
        /// </summary>
        private void Character_ChangeSkinColor(int colorNr)
        {
            if (mainMenuSupport == null)
                return;
            if (mainMenuSupport.characterBody.Length < 2)
                return;
            
            for (var i = 0; i < mainMenuSupport.bodyMaterials.Length; i++)
            {
                mainMenuSupport.bodyMaterials[i].SetColor(bodyShader, PlayerManager.Instance.GetColorFullOptions[colorNr]);
            }
        }

        /// <summary>
        /// Hair uses the same palette, and the male and female materials at each index are tinted
        /// together.
        /// </summary>
        private void Character_ChangeHairColor(int colorNr)
        {
            if (mainMenuSupport == null)
                return;
            for (var i = 0; i < mainMenuSupport.hairMaterialsMale.Length; i++)
            {
                mainMenuSupport.hairMaterialsMale[i].SetColor(bodyShader, PlayerManager.Instance.GetColorFullOptions[colorNr]);
                mainMenuSupport.hairMaterialsFemale[i].SetColor(bodyShader, PlayerManager.Instance.GetColorFullOptions[colorNr]);
            }
        }
        
        /// <summary>
        /// The face is applied to the model at lastGenderSet, the gender last shown by
        /// Character_ChangeGender.
        /// </summary>
        private void Character_ChangeFaceType(int faceId)
        {
            if (mainMenuSupport.characterGenderScript[0] == null)
                return;

            temporaryCharacter.SetFaceType(faceId);
            mainMenuSupport.characterGenderScript[lastGenderSet].SetFaceType(faceId);
        }

        /// <summary>
        /// Returns early outside the main menu scene, in which case lastGenderSet keeps its
        /// previous value. Otherwise it shows one of the two gender models and marks its script as
        /// selected. For example, gender 1 activates model 1 and hides model 0.
        /// </summary>
        private void Character_ChangeGender(int gender)
        {
            if (mainMenuSupport == null)
                return;
            
            if (mainMenuSupport.characterGenderScript.Length < 2)
                return;

            if (mainMenuSupport.characterGender[0] == null)
                return;
            
            if (sceneMainMenu != SceneManager.GetActiveScene().name)
                return;
            
            mainMenuSupport.characterGender[0].SetActive(gender == 0);
            mainMenuSupport.characterGender[1].SetActive(gender == 1);
            mainMenuSupport.characterGenderScript[0].Selected(gender == 0);
            mainMenuSupport.characterGenderScript[1].Selected(gender == 1);
            lastGenderSet = gender;
        }

        /// <summary>
        /// Replaces the draft object, so later NewGame_ edits and CampaignStart use the instance
        /// passed in.
        /// </summary>
        public void SetTemporaryCharacter(CharacterData tempChar)
        {
            temporaryCharacter = tempChar;
        }

        /// <summary>
        /// Opens the new-game window at sub-window 1 directly instead of through OpenMenuWindow.
        /// The draft is therefore not reset to index 0 and the theme camera is not moved.
        /// LoadDataInUi then fills the saved-game labels and poses the models from the current
        /// save.
        /// </summary>
        public void Special_WardrobePrepare()
        {
            if (UiGamePadHelper.Instance != null)
                UiGamePadHelper.Instance.CheckControllerCursor();
            CloseAllMenus();
            
            uiCanvas.SetActive(true);
            lastSelectedMenu = SpMpWindowId + 1;
            uiMenuWindows[lastSelectedMenu].mainWindow.SetActive(true);
            OpenSubMenuWindow(1);
            LoadDataInUi();
            
            Special_UpdateVisualWardrobe();
        }

        public void Special_WardrobeClose()
        {
            CloseAllMenusAndCanvas();
        }

        /// <summary>
        /// Reads the current saved player's character rather than the draft.
        /// </summary>
        private void Special_UpdateVisualWardrobe()
        {
            var tempCharacter = PlayerManager.Instance.GetSavedDataPlayer.GetCharacterData;
            mainMenuSupport.UpdateUiByCharacterVisual(tempCharacter.GetGender,
                tempCharacter.GetHairType,
                (int)tempCharacter.GetSkinColor,
                (int)tempCharacter.GetHairColor,
                tempCharacter.GetFaceType);
        }
    }
}
