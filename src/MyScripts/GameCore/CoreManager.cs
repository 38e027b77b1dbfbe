/*
 * Keeps one persistent game-wide manager that holds player settings and an on-screen debug log.
 * The first instance to wake becomes the static Instance and survives scene loads, and later
 * copies destroy themselves. Start loads localization at once, then on timers restores graphics
 * after one second and audio and misc settings after two. Each restore reads PlayerPrefs when its
 * marker key exists and otherwise saves the serialized or hard-coded defaults. Setters write both
 * the in-memory data objects and PlayerPrefs, so getters and saved prefs stay in step.
 */
using System;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;

namespace MyScripts.GameCore
{
    public class CoreManager : MonoBehaviour
    {
        /// <summary>
        /// Set only in Awake by the first instance, so it stays null until some CoreManager has
        /// woken; callers running in other Awake methods may still see null.
        /// </summary>
        public static CoreManager Instance { get; private set; }
        
        /// <summary>
        /// Filled once in Awake, from _versionToShow when _useVersionToShow is set and from
        /// Application.version otherwise; UpdateGameVersion reads it.
        /// </summary>
        [HideInInspector]
        public string GameVersionTxt;

        [Header("======== NEW STORY SETUP")]
        [Tooltip("Is this the new story?")]
        [SerializeField]
        private bool _isNewStorySetup;
        public GameObject GetUiDebugCoreMsgs => uiDebugCoreMsgs;
        public bool IsNewStorySetup => _isNewStorySetup;
        
        
        [Header("======== UI DEBUG")]
        [SerializeField]
        private GameObject uiCanvas;
        /// <summary>
        /// Awake and HandleLog write this text without a null check, so it must be assigned in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI uiDebugMessages;
        [SerializeField]
        private GameObject uiDebugCoreMsgs;

        [Header("======== VERSIONING")]
        [Tooltip("We added this to make it work with Photon even if versions are different (after 1.3.7.2 we did it). So 1.3.7.2 could work with 1.3.8.0.")]
        [SerializeField]
        private string _versionToShow;
        /// <summary>
        /// When true, Awake uses _versionToShow in place of Application.version.
        /// </summary>
        [SerializeField]
        private bool _useVersionToShow;
        [SerializeField]
        private TextMeshProUGUI uiGameVersion;
        
        
        [Header("======== CHEATS")]
        [Tooltip("Enable or disables cheats in game.")]
        [SerializeField]
        private bool _cheatEnabled;
        /// <summary>
        /// Awake forces this on in the editor, so the serialized value only matters in builds;
        /// SetCheatToggle can change it at any time afterwards.
        /// </summary>
        public bool IsCheatEnabled => _cheatEnabled;
        public void SetCheatToggle (bool toggle) => _cheatEnabled = toggle;
        
        [Header("======== DEMO?")]
        [Tooltip("To enable game demo: \n- Set to this to true.\n- Change the game name to SOTI Demo.\n- If it is for the full game demo branch, set the 'forMainSteam' bool to true.")]
        [SerializeField]
        private bool isGameDemo;
        public bool IsGameDemo => isGameDemo;
        
        [Tooltip("If demo for main steam, it means it should upload to the normal steam ID for the game, not demo's.")]
        [SerializeField]
        private bool isDemoForMainSteam;
        public bool IsDemoForMainSteam => isDemoForMainSteam;
        
        
        [Header("======== MULTIPLAYER")]
        [Tooltip("Are we playing multiplayer? Variable to be a helper internally.")]
        [SerializeField] [ReadOnly]
        private bool _isMultiplayer;
        /// <summary>
        /// Both multiplayer flags are read-only in the inspector and are set only through the
        /// write-only properties SetIsMultiplayer and SetAsMasterClient.
        /// </summary>
        [Tooltip("Is this player the master client?.")]
        [SerializeField] [ReadOnly]
        private bool _isMasterClient;
        
        
        
        
        
        [Header("======== GAME OPTIONS")]
        [Tooltip("All data related to input in-game.")]
        [SerializeField]
        private CoreHelpers.InputData inputData;
        /// <summary>
        /// Only changed through SetGamePad; nothing here loads or saves it, so each run starts from
        /// the serialized value.
        /// </summary>
        [SerializeField]
        private bool _gamePadActive;
        
        
        
        
        
        
        [SerializeField]
        private CoreHelpers.LanguageData languageInfo;
        /// <summary>
        /// Static, so subscribers are not tied to one instance; Language_SetChange raises it after
        /// the new index is stored and saved.
        /// </summary>
        public static Action OnLanguageChanged;
        
        [SerializeField]
        private GamepadSpriteKeys gamepadSpriteKeys;
        
        public const string idLanguageCodeGamepadSufix = "_gp";
        
        
        
        
        [Tooltip("Stores all audio data for the game.")]
        [SerializeField]
        private CoreHelpers.AudioData audioInfo;
        
        
        
        
        [Tooltip("Stores all graphics data for the game.")]
        [SerializeField]
        private CoreHelpers.GraphicsData graphicsData;

        
        
        
        [Tooltip("Stores general game settings.")]
        [SerializeField]
        private CoreHelpers.GameSettingsData _gameSettingsData;
        
        
        
        private void OnEnable()
        {
            Application.logMessageReceived += HandleLog;
        }

        /// <summary>
        /// Removes the same handler OnEnable added, so the log mirror stops once this object is
        /// disabled or destroyed.
        /// </summary>
        private void OnDisable()
        {
            Application.logMessageReceived -= HandleLog;
        }
        private void Awake()
        {
            // The first CoreManager claims Instance and is kept across scene loads; any later
            // copy, such as one in a reloaded scene, destroys its whole GameObject.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                GameVersionTxt = _useVersionToShow ? _versionToShow : Application.version;
                uiDebugMessages.text = "";
                UpdateGameVersion("");

                // Editor runs always start with cheats on, whatever the inspector holds.
                if (Application.isEditor)
                {
                    // if in editor, we enable debug menu
                    _cheatEnabled = true;
                }

            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            // The debug and version texts live on this canvas, which is switched on only after
            // Awake has filled them.
            uiCanvas.SetActive(true);
            
            // load language init
            languageInfo.Language_LoadLocalization();
            
            // Until these timers fire, the graphics, audio and misc getters return serialized
            // defaults; nameof keeps the invoked strings matched to the private method names.
            Invoke(nameof(Graphics_LoadSavedData), 1f);
            Invoke(nameof(Audio_LoadSavedData), 2f);
            Invoke(nameof(MiscSettings_LoadSavedData), 2f);
        }

        public bool IsMultiplayer => _isMultiplayer;
        public bool IsMasterClient => _isMasterClient;
        public bool SetIsMultiplayer { set => _isMultiplayer = value; }
        public bool SetAsMasterClient { set => _isMasterClient = value; }


        /// <summary>
        /// New entries are prepended, so the newest shows first. Only LogType.Error gets red rich
        /// text ending in &lt;br&gt;; warnings, asserts and exceptions get a plain newline. Text
        /// longer than 10000 characters wipes the whole log, not just old lines: a 9990-character
        /// log plus a 20-character message leaves the field empty.
        /// </summary>
        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            if (type == LogType.Error)
            {
                uiDebugMessages.text = "<color=red>" + logString + "</color><br>" + uiDebugMessages.text;
            }
            else
            {
                uiDebugMessages.text = logString + "\n" + uiDebugMessages.text;
            }

            // reset to prevent huge lags
            if (uiDebugMessages.text.Length > 10000)
            {
                ClearUiLogs();
            }
        }

        public void ClearUiLogs()
        {
            uiDebugMessages.text = "";
        }

        /// <summary>
        /// Joins an optional "Demo " prefix, GameVersionTxt, a space and extraTxt, so an empty
        /// extraTxt leaves a trailing space; a demo build at version 1.2 with extraTxt "b" shows
        /// "Demo 1.2 b".
        /// </summary>
        public void UpdateGameVersion(string extraTxt)
        {
            uiGameVersion.text = (isGameDemo ? "Demo " : "") + GameVersionTxt + " " + extraTxt;
        }

        /// <summary>
        /// Flips only the label's own active flag; an inactive parent still hides it.
        /// </summary>
        public void GameVersionTextToggle()
        {
            uiGameVersion.gameObject.SetActive(!uiGameVersion.gameObject.activeSelf);
        }
        
        public CoreHelpers.InputData GetInputData => inputData;
        public bool GetGamePadActive => _gamePadActive;
        public void SetGamePad(bool gamePad) => _gamePadActive = gamePad;

        public CoreHelpers.LanguageData GetLanguageInfo => languageInfo;
        public bool LanguageLoaded => languageInfo.LanguageLoaded;
        public GamepadSpriteKeys GetControlSpriteKeys => gamepadSpriteKeys;
       
        /// <summary>
        /// Any int is stored as given, both in memory and under the languageSelected pref, and only
        /// then are listeners notified.
        /// </summary>
        public void Language_SetChange(int langSelected)
        {
            languageInfo.languageSelected = langSelected;
            PlayerPrefs.SetInt("languageSelected", langSelected);
            OnLanguageChanged?.Invoke();
            Debug.Log("Language has been changed to: " + langSelected);
        }
        
        /// <summary>
        /// Replaces every occurrence of each key with its value, walking the collection in order.
        /// Each step works on the previous result, so a value containing a later key is replaced
        /// again and entry order matters. An empty collection returns the input unchanged.
        /// </summary>
        public string GetTextReplacedByGamepadCodes(string originalMsg)
        {
            string newMsg = originalMsg;
            foreach (var gamepadSpriteKey in GetControlSpriteKeys.gamepadSpriteKeys)
            {
                newMsg = newMsg.Replace(gamepadSpriteKey.Key, gamepadSpriteKey.Value);
            }
            return newMsg;
        }
        
        /// <summary>
        /// Stops at the first entry whose key occurs in spriteKey and substitutes only that key, at
        /// every occurrence. Later keys are left alone, and with no match the input comes back
        /// unchanged.
        /// </summary>
        public string GetTextByGamepadCode(string spriteKey)
        {
            string newMsg = spriteKey;
            
            foreach (var gamepadSpriteKey in GetControlSpriteKeys.gamepadSpriteKeys)
            {
                if (spriteKey.Contains(gamepadSpriteKey.Key))
                {
                    newMsg = newMsg.Replace(gamepadSpriteKey.Key, gamepadSpriteKey.Value);
                    break;
                }
            }
            
            return newMsg;
        }

        // Audio Code
        void Audio_LoadSavedData()
        {
            // Only masterVol decides whether saved audio exists; if it alone was saved, the other
            // two read back as PlayerPrefs' default of 0. On first run the serialized volumes are
            // saved instead, and both branches push the values to the mixer.
            if (PlayerPrefs.HasKey("masterVol"))
            {
                audioInfo.audioOverallVolume = PlayerPrefs.GetFloat("masterVol");
                audioInfo.audioMusicVolume = PlayerPrefs.GetFloat("musicVol");
                audioInfo.audioSfxVolume = PlayerPrefs.GetFloat("sfxVol");
                Audio_ApplyToMixer(audioInfo.audioOverallVolume, audioInfo.audioMusicVolume, audioInfo.audioSfxVolume);
            }
            else
            {
                PlayerPrefs.SetFloat("masterVol", audioInfo.audioOverallVolume);
                PlayerPrefs.SetFloat("musicVol", audioInfo.audioMusicVolume);
                PlayerPrefs.SetFloat("sfxVol", audioInfo.audioSfxVolume);
                Audio_ApplyToMixer(audioInfo.audioOverallVolume, audioInfo.audioMusicVolume, audioInfo.audioSfxVolume);
            }
        }

        public float AudioGetVolumeOverall => audioInfo.audioOverallVolume;
        public float AudioGetVolumeMusic => audioInfo.audioMusicVolume;
        public float AudioGetVolumeSfx => audioInfo.audioSfxVolume;
        
        /// <summary>
        /// Applies to the mixer, saves all three values, then reads them back, so audioInfo ends
        /// holding exactly the passed values.
        /// </summary>
        public void Audio_SetChange(float volOverall, float volMusic, float volSfx)
        {
            Audio_ApplyToMixer(volOverall, volMusic, volSfx);
            
            PlayerPrefs.SetFloat("masterVol", volOverall);
            PlayerPrefs.SetFloat("musicVol", volMusic);
            PlayerPrefs.SetFloat("sfxVol", volSfx);
            audioInfo.audioOverallVolume = PlayerPrefs.GetFloat("masterVol");
            audioInfo.audioMusicVolume = PlayerPrefs.GetFloat("musicVol");
            audioInfo.audioSfxVolume = PlayerPrefs.GetFloat("sfxVol");
        }
        
        /// <summary>
        /// The pref keys double as the mixer's exposed parameter names, and values pass through
        /// unchanged, so they must already be in those parameters' units.
        /// </summary>
        void Audio_ApplyToMixer(float volOverall, float volMusic, float volSfx)
        {
            audioInfo.audioMixer.SetFloat("masterVol", volOverall);
            audioInfo.audioMixer.SetFloat("musicVol", volMusic);
            audioInfo.audioMixer.SetFloat("sfxVol", volSfx);
        }

        // Graphics
        void Graphics_LoadSavedData()
        {
            // PlayerPrefGraphicsOverall2 marks saved graphics; the other keys read as 0 if absent.
            if (PlayerPrefs.HasKey("PlayerPrefGraphicsOverall2"))
            {
                graphicsData.resolution = PlayerPrefs.GetInt("PlayerPrefGraphicsResolution");
                graphicsData.fullScreen = PlayerPrefs.GetInt("PlayerPrefGraphicsFullScreen");
                graphicsData.overall = PlayerPrefs.GetInt("PlayerPrefGraphicsOverall2");
                graphicsData.ambientOcclusion = PlayerPrefs.GetInt("PlayerPrefGraphicsAo");
                graphicsData.antiAliasing = PlayerPrefs.GetInt("PlayerPrefGraphicsAa");
                graphicsData.vSync = PlayerPrefs.GetInt("PlayerPrefGraphicsVSync");
                graphicsData.FpsLimit = PlayerPrefs.GetInt("PlayerPrefLimitFps");
                
                // Fov has its own marker. When it is absent, 45 is saved but graphicsData.Fov
                // keeps its serialized value for this session.
                if (PlayerPrefs.HasKey("PlayerPrefFov"))
                {
                    graphicsData.Fov = PlayerPrefs.GetFloat("PlayerPrefFov");
                }
                else
                {
                    PlayerPrefs.SetFloat("PlayerPrefFov", 45);
                }
            }
            else
            {
                // On first run, picks the index in Screen.resolutions whose width and height both
                // equal the current resolution, falling back to 0 when nothing matches or the list
                // is empty.
                var resolutions = Screen.resolutions;
                var resolutionCurrentIndex = 0;
                for (var i = 0; i < resolutions.Length; i++)
                {
                    if (resolutions[i].width == Screen.currentResolution.width)
                    {
                        if (resolutions[i].height == Screen.currentResolution.height)
                        {
                            resolutionCurrentIndex = i;
                            break;
                        }
                    }
                }
                // Saves the defaults: fullScreen 1, overall 3, AO 1, AA 2, vSync 0, FpsLimit 0
                // (uncapped) and fov 45.
                Graphics_SetChange(resolutionCurrentIndex, 1, 3, 1, 2, 0, 0, 45f);
            }

            // Runs on both paths, so the saved or default frame cap takes effect at startup.
            Graphics_SetFpsLimit();
        }
        
        public int GraphicsGetResolution => graphicsData.resolution;
        public int GraphicsGetFullScreen => graphicsData.fullScreen;
        public int GraphicsGetOverall => graphicsData.overall;
        public int GraphicsGetAo => graphicsData.ambientOcclusion;
        public int GraphicsGetAa => graphicsData.antiAliasing;
        public int GraphicsGetVSync => graphicsData.vSync;
        public int GraphicsGetFpsLimit => graphicsData.FpsLimit;
        public float GraphicsGetFov => graphicsData.Fov;
        
        /// <summary>
        /// Only stores into graphicsData and PlayerPrefs; nothing here applies resolution, quality
        /// or the frame cap, so a caller that changes fpsLimit must call Graphics_SetFpsLimit
        /// afterwards.
        /// </summary>
        public void Graphics_SetChange(int res, int fs, int over, int ao, int aa, int vsync, int fpsLimit, float fov)
        {
            graphicsData.resolution = res;
            graphicsData.fullScreen = fs;
            graphicsData.overall = over;
            graphicsData.ambientOcclusion = ao;
            graphicsData.antiAliasing = aa;
            graphicsData.vSync = vsync;
            graphicsData.FpsLimit = fpsLimit;
            graphicsData.Fov = fov;
            
            PlayerPrefs.SetInt("PlayerPrefGraphicsResolution", graphicsData.resolution);
            PlayerPrefs.SetInt("PlayerPrefGraphicsFullScreen", graphicsData.fullScreen);
            PlayerPrefs.SetInt("PlayerPrefGraphicsOverall2", graphicsData.overall);
            PlayerPrefs.SetInt("PlayerPrefGraphicsAo", graphicsData.ambientOcclusion);
            PlayerPrefs.SetInt("PlayerPrefGraphicsAa", graphicsData.antiAliasing);
            PlayerPrefs.SetInt("PlayerPrefGraphicsVSync", graphicsData.vSync);
            PlayerPrefs.SetInt("PlayerPrefLimitFps", graphicsData.FpsLimit);
            PlayerPrefs.SetFloat("PlayerPrefFov", graphicsData.Fov);
        }

        public void Graphics_SetFpsLimit()
        {
            // Reset first, so any index outside 0–3 also ends at -1, Unity's platform default. The
            // mapping is 0 → -1, 1 → 30, 2 → 60 and 3 → 120; for example, FpsLimit 2 caps at 60
            // fps.
            Application.targetFrameRate = -1;
            if (graphicsData.FpsLimit == 0)
            {
                Application.targetFrameRate = -1;
            }
            else if (graphicsData.FpsLimit == 1)
            {
                Application.targetFrameRate = 30;
            }
            else if (graphicsData.FpsLimit == 2)
            {
                Application.targetFrameRate = 60;
            }
            else if (graphicsData.FpsLimit == 3)
            {
                Application.targetFrameRate = 120;
            }
        }
        
        // Misc settings
        public int MiscGetShowXp => _gameSettingsData.ShowXp;
        public int MiscGetAutoItemDrag => _gameSettingsData.AutoItemDrag;
        public int MiscGetHourFormat => _gameSettingsData.HourFormat;
        public int MiscGetOnlineRegion => _gameSettingsData.OnlineRegion;
        public int MiscGetAutoSave => _gameSettingsData.AutoSave;
        public int MiscGetTutorialEnabled => _gameSettingsData.TutorialEnabled;
        public int MiscGetVehicleControlLegacy => _gameSettingsData.VehicleControlLegacy;
        
        /// <summary>
        /// showXp marks the six general settings, while tutorial state has its own
        /// TutorialEnabledMenu key, so each group is loaded or seeded on its own. Seeding saves
        /// whatever the inspector holds.
        /// </summary>
        void MiscSettings_LoadSavedData()
        {
            if (PlayerPrefs.HasKey("showXp"))
            {
                _gameSettingsData.ShowXp = PlayerPrefs.GetInt("showXp");
                _gameSettingsData.AutoItemDrag = PlayerPrefs.GetInt("AutoItemDrag");
                _gameSettingsData.HourFormat = PlayerPrefs.GetInt("HourFormat");
                _gameSettingsData.OnlineRegion = PlayerPrefs.GetInt("OnlineRegion");
                _gameSettingsData.AutoSave = PlayerPrefs.GetInt("AutoSave");
                _gameSettingsData.VehicleControlLegacy = PlayerPrefs.GetInt("VehicleControlLegacy");
            }
            else
            {
                // On first time, do a clean start
                PlayerPrefs.SetInt("showXp", _gameSettingsData.ShowXp );
                PlayerPrefs.SetInt("AutoItemDrag", _gameSettingsData.AutoItemDrag);
                PlayerPrefs.SetInt("HourFormat", _gameSettingsData.HourFormat);
                PlayerPrefs.SetInt("OnlineRegion", _gameSettingsData.OnlineRegion);
                PlayerPrefs.SetInt("AutoSave", _gameSettingsData.AutoSave);
                PlayerPrefs.SetInt("VehicleControlLegacy", _gameSettingsData.VehicleControlLegacy);
            }
            
            // tutorial
            if (PlayerPrefs.HasKey("TutorialEnabledMenu"))
            {
                _gameSettingsData.TutorialEnabled = PlayerPrefs.GetInt("TutorialEnabledMenu");
            }
            else
            {
                // On first time, do a clean start
                PlayerPrefs.SetInt("TutorialEnabledMenu", _gameSettingsData.TutorialEnabled);
            }
        }

        /// <summary>
        /// Sets and saves all seven settings; vehicleControlType lands in VehicleControlLegacy, and
        /// TutorialEnabled is saved under TutorialEnabledMenu, the key the loader reads.
        /// </summary>
        public void MiscSettings_SetSavedData(int showXp, int autoItemDrag, int hourFormat, int onlineRegion, int autoSave, int tutorialEnabled, int vehicleControlType)
        {
            _gameSettingsData.ShowXp = showXp;
            _gameSettingsData.AutoItemDrag = autoItemDrag;
            _gameSettingsData.HourFormat = hourFormat;
            _gameSettingsData.OnlineRegion = onlineRegion;
            _gameSettingsData.AutoSave = autoSave;
            _gameSettingsData.TutorialEnabled = tutorialEnabled;
            _gameSettingsData.VehicleControlLegacy = vehicleControlType;

            PlayerPrefs.SetInt("showXp", _gameSettingsData.ShowXp);
            PlayerPrefs.SetInt("AutoItemDrag", _gameSettingsData.AutoItemDrag);
            PlayerPrefs.SetInt("HourFormat", _gameSettingsData.HourFormat);
            PlayerPrefs.SetInt("OnlineRegion", _gameSettingsData.OnlineRegion);
            PlayerPrefs.SetInt("AutoSave", _gameSettingsData.AutoSave);
            PlayerPrefs.SetInt("TutorialEnabledMenu", _gameSettingsData.TutorialEnabled);
            PlayerPrefs.SetInt("VehicleControlLegacy", _gameSettingsData.VehicleControlLegacy);
        }
        
        /// <summary>
        /// Changes only the region, leaving the other misc settings and their prefs untouched.
        /// </summary>
        public void MiscSettings_SetOnlineRegionOnly(int onlineRegion)
        {
            _gameSettingsData.OnlineRegion = onlineRegion; 
            PlayerPrefs.SetInt("OnlineRegion", _gameSettingsData.OnlineRegion);
        }

        public void MiscSettings_SetTutorial(int toggle)
        {
            _gameSettingsData.TutorialEnabled = toggle;
            PlayerPrefs.SetInt("TutorialEnabledMenu", _gameSettingsData.TutorialEnabled);
        }
    }
}
