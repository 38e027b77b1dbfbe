/*
 * Holds the GameManager's inspector-assigned references and its runtime state: managers, UI
 * widgets, prefabs, data assets and audio, plus the temporary values used for chat, quests,
 * crafting, building, vehicles, pets and multiplayer. Header attributes group these fields into
 * titled sections in the Unity inspector and have no effect at runtime. A static Instance property
 * and a set of static Action fields give every other script one shared access point and a set of
 * shared notifications. The only executable code is a handful of expression-bodied getters, which
 * read live values such as a Toggle's isOn on every access.
 */
using System;
using System.Collections.Generic;
using TMPro;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using MyScripts.GameCore;
using MyScripts.GameDesign.BugReport;
using MyScripts.GameDesign.TreasureSystem;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameDesign.VacancySystem;
using MyScripts.GameDesign.Vehicles;
using MyScripts.Multiplayer;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Tourists;
using MyScripts.GameDesign.Tutorial;
using PathPainter;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager : JokerBehaviour
    {
        #region  DEBUG

        /// <summary>
        /// Fields marked SerializeField stay private but are saved with the scene and edited in the
        /// inspector. Their "= default" initializers are overwritten by the stored values when the
        /// object loads, so the real starting values live in the scene asset, not in this code.
        /// </summary>
        [Header("======== DEBUG")]
        [Tooltip("Display all core debug messages from the CoreManager.")]
        [SerializeField] private GameObject debugCoreMessages = default;
        [SerializeField] private GameObject debugUiWindow = default;
        /// <summary>
        /// Each of these debug switches is a plain serialized bool that stays false unless it is
        /// ticked on the scene object. No code here links them to one another.
        /// </summary>
        [Tooltip("For DEBUG only: spawn player, in SP, in a position saved before.")] [SerializeField] private bool _debugSpawnOnSavedPos = default;
        [Tooltip("For DEBUG only: don't load a submap (another level), load in the scene already.")] [SerializeField] private bool _doNotLoadSubmap = default;
        [Tooltip("For DEBUG only: don't load any props, just the already opened scenes.")] [SerializeField] private bool _doNotLoadAnyProps = default;
        [Tooltip("For DEBUG only: do not save the game if you sleep.")] [SerializeField] private bool doNotSaveAfterSleep = default;
        [Tooltip("For DEBUG only: Open Quests are created by chance, set here to enable creation each day turn over.")] [SerializeField] private bool alwaysCreateOpenQuests = default;
        [Tooltip("For DEBUG only: avoid errors with terrain in editor (sometimes Unity crashed).")] [SerializeField] private bool doNotPaintTerrain = default;
        /// <summary>
        /// These Toggle fields hold UI components, not bools. Three of them (debugToggle,
        /// debugFreeBuild, debugSuperDamage) are read through the properties in this class at the
        /// moment of access, so flipping a toggle at runtime takes effect on the next read, with
        /// nothing cached.
        /// </summary>
        [Tooltip("Enable or disable all debug commands (F1 - F11).")] [SerializeField] private Toggle debugToggle = default;
        /// <summary>
        /// The TMP_InputField references hold raw user-typed text, so any item id, quantity, skill
        /// id, coin amount or quest id taken from them has to be parsed from a string wherever it
        /// is read.
        /// </summary>
        [Tooltip("For DEBUG only: id from the item to create (check ItemManager to see maximum ID).")] [SerializeField] private TMP_InputField debugItemInput = default;
        [Tooltip("For DEBUG only: qty from the item to create (check ItemManager to see maximum ID).")] [SerializeField] private TMP_InputField debugItemQtyInput = default;
        [Tooltip("For DEBUG only: id from the Skill to give XP.")] [SerializeField] private TMP_InputField debugSkillIdInput = default;
        [Tooltip("For DEBUG only: id from the Skill to give XP.")] [SerializeField] private TMP_InputField debugCoinsInput = default;
        [Tooltip("For DEBUG only: ids of the items.")] [SerializeField] private TextMeshProUGUI debugItemIds = default;
        [Tooltip("Use to test building freely, without waiting for resources (works for the Creation Menu only).")] [SerializeField] private Toggle debugFreeBuild = default;
        [Tooltip("Make all tools and weapons to deliver super damage.")] [SerializeField] private Toggle debugSuperDamage = default;
        [Tooltip("Make all animals grow super fast.")] [SerializeField] private Toggle debugAnimalGrow = default;
        [Tooltip("Make all animal item creation super fast.")] [SerializeField] private Toggle debugAnimalItemFast = default;
        [Tooltip("Make all cows generate milk faster.")] [SerializeField] private Toggle debugCowGiveMilkFast = default;
        [Tooltip("Is player immortal?.")] [SerializeField] private Toggle debugPlayerImmortal = default;
        [Tooltip("Make max number of tourists to come, always.")] [SerializeField] private Toggle debugForceMaxTourists = default;
        [Tooltip("Solve open quest if you talk to the NPC, without having the items required.")] [SerializeField] private Toggle _debugSolveOpenQuest = default;
        [Tooltip("Display all fps window.")] [SerializeField] private GameObject debugFpsWindow = default;
        [Tooltip("For DEBUG only: ids of the items.")] [SerializeField] private TextMeshProUGUI debugMultiplayerData = default; 
        [Tooltip("For DEBUG only: id for open quests.")] [SerializeField] private TMP_InputField debugQuestById = default;
        [Tooltip("For DEBUG only: phase for open quests.")] [SerializeField] private TMP_InputField debugQuestByIdPhase = default;
        [SerializeField, ReadOnly] private bool debugFreeCamera = default;

        /// <summary>
        /// This is a VehicleData asset reference, unlike the bool and UI debug fields above.
        /// </summary>
        [Tooltip("For DEBUG only: the boat to buy for debug test.")] [SerializeField] private VehicleData _debugBoatToBuy = default;

        /// <summary>
        /// These four non-serialized flags start true, not false. Each one pairs by name with one
        /// debug toggle above: animal grow, animal item fast, cow milk and max tourists.
        /// </summary>
        private bool debugAnimalGrowChanged = true;
        private bool debugAnimalItemFastChanged = true;
        private bool debugCowGiveMilkFastChanged = true;
        private bool debugForceMaxTouristsChanged = true;
        /// <summary>
        /// Not serialized, so it starts at 0 each time the component is created.
        /// </summary>
        private float debugTimerToHoldToCheats;

        /// <summary>
        /// Runtime references such as this one carry SerializeField together with ReadOnly, so they
        /// are saved and shown in the inspector and are not set through a Tooltip-described
        /// workflow.
        /// </summary>
        [SerializeField, ReadOnly] private InteractionHandler _tempBankingPropInteracted = default;

        /// <summary>
        /// The wedding fields sit inside the DEBUG region but are ordinary references. The spawn
        /// point is a Transform assigned in the inspector, while the temporary NPC and the chat
        /// check are runtime state.
        /// </summary>
        [Tooltip("The spawn point near player house for the NPC to spawn.")]
        [SerializeField] private Transform _marriedNpcSpawnPoint = default;
        [SerializeField, ReadOnly] private NpcController _weddingTemporaryNpc = default;
        [SerializeField, ReadOnly] private bool _weddingChatCheck = default;

        #endregion




        #region WARDROBE

        /// <summary>
        /// This getter sits in the WARDROBE region but reads the debug toggle. It dereferences
        /// debugToggle on every call, so if no Toggle is assigned in the inspector, each read fails
        /// with Unity's unassigned-reference error instead of returning false.
        /// </summary>
        public bool GetDebugToggle => debugToggle.isOn;

        [Header("======== WARDROBE")]
        [SerializeField] private GameObject _wardrobeMenuWindowFromMenu = default; // to open the same window again
        [SerializeField] private GameObject _wardrobeMenuBtnApply = default;
        /// <summary>
        /// An array of buttons, kept separate from the single apply button and the title object
        /// above.
        /// </summary>
        [SerializeField] private GameObject[] _wardrobeMenuBtnToDisable = default;
        [SerializeField] private GameObject _wardrobeTitle = default;
        [SerializeField] private UiButtonAnimator _wardrobeTopButtonToSelect = default;
        /// <summary>
        /// This Animator reference belongs to the main-menu new-game flow but is grouped here with
        /// the wardrobe UI.
        /// </summary>
        [SerializeField] private Animator _mainMenuNewGameAnimator = default;

        #endregion




        #region END GAME

        [Header("======== END GAME")]
        [Tooltip("Prefab to load a new scene and create the fade in/out effect.")] [SerializeField] private GameObject _loadingScreenPrefab = default;
        /// <summary>
        /// Runtime-only bool that starts false, shown in the inspector through SerializeField.
        /// </summary>
        [SerializeField, ReadOnly] private bool _storyCompletedInGame = default;

        #endregion




        #region GAME DEMO

        /// <summary>
        /// There are two independent arrays, one named for objects to deactivate in the demo and
        /// one for objects to activate. Their lengths do not need to match, and nothing here pairs
        /// their entries.
        /// </summary>
        [Header("======== GAME DEMO")]
        [SerializeField] private GameObject[] gameDemoObjsDeactivate = default;
        [SerializeField] private GameObject[] gameDemoObjsActivate = default;

        #endregion




        #region MULTIPLAYER
        
        [Header("======== MULTIPLAYER")]
        [Tooltip("Script for multiplayer match")] [SerializeField] private MultiplayerMatch _multiplayerMatch = default;
        [Tooltip("Script for multiplayer stats")] [SerializeField] private MultiplayerStats _multiplayerStats = default;
        /// <summary>
        /// A Transform array of spawn places. Reading an index past its length throws, as with any
        /// C# array.
        /// </summary>
        [Tooltip("Spawn places for multiplayer players.")] [SerializeField] private Transform[] _multiplayerSpawnPlaces = default;
        /// <summary>
        /// There are three separate UI roots for the sleep and sync waiting states, so each can be
        /// shown or hidden on its own.
        /// </summary>
        [Tooltip("UI for when the local player is waiting for other players.")] [SerializeField] private GameObject _multiplayerUiSleepWaitingOthers = default;
        [Tooltip("UI for when others are waiting myself to go to sleep.")] [SerializeField] private GameObject _multiplayerUiSleepGoSleep = default;
        [Tooltip("UI for when players are waiting data to sync.")] [SerializeField] private GameObject _multiplayerUiSyncData = default;

        /// <summary>
        /// There is one wait flag per kind of entity that gets a unique ID: prop, animal, vehicle,
        /// staff and pet. Because each kind has its own flag, a pending request for one kind is
        /// tracked independently of the others.
        /// </summary>
        [Tooltip("Other players will request a PROP unique ID when building a prop.")] [ReadOnly] [SerializeField] private bool _multiplayerPropWaitingRequest = default;
        [Tooltip("Other players will request an ANIMAL unique ID when creating.")] [ReadOnly] [SerializeField] private bool _multiplayerAnimalWaitingRequest = default;
        [Tooltip("Other players will request a Vehicle unique ID when creating.")] [ReadOnly] [SerializeField] private bool _multiplayerVehicleWaitingRequest = default;
        [Tooltip("Other players will request a STAFF unique ID when creating.")] [ReadOnly] [SerializeField] private bool _multiplayerStaffWaitingRequest = default;
        [Tooltip("Other players will request a PET unique ID when creating.")] [ReadOnly] [SerializeField] private bool _multiplayerPetWaitingRequest = default;

        #endregion




        #region GAME DATA

        [Header("======== GAME DATA")]
        [Tooltip("Is there a game pad active?")] [ReadOnly] [SerializeField] private bool _gamePadActive = default;
        /// <summary>
        /// gameState and _previousGameState share the GameState type, so the value being replaced
        /// can be kept when the state changes. OnGameStateChange passes no arguments, so its
        /// listeners learn the new state only by reading it back from this object.
        /// </summary>
        [Tooltip("Current game state of the game (responsible for making the game runs).")] [ReadOnly] [SerializeField] private GameState gameState = default;
        [ReadOnly] [SerializeField] private GameState _previousGameState = default;
        /// <summary>
        /// Each manager reference is assigned in the inspector. The mixed naming, with and without
        /// an underscore, carries no meaning; all of them are private serialized fields of the same
        /// kind.
        /// </summary>
        [SerializeField] private MainMenu _mainMenu = default;
        [SerializeField] private PlayerHud playerHud = default;
        [SerializeField] private TimeWeatherManager timeWeatherManager = default;
        [SerializeField] private PropsManager propsManager = default;
        [SerializeField] private NpcManager npcManager = default;
        [SerializeField] private TutorialManager tutorialManager = default;
        [SerializeField] private CreaturesManager creaturesManager = default;
        [SerializeField] private TouristManager touristManager = default;
        [SerializeField] private GameEventsManager _gameEventsManager = default;
        [SerializeField] private TerrainPainter terrainPainter = default;
        [SerializeField] private AutoCheckPastBugs _autoCheckPastBugs = default;
        [SerializeField] private TreasurePlaceManager _treasurePlaceManager = default;
        [SerializeField] private StaffManager _staffManager = default;
        [SerializeField] private VacancyHouseManager _vacancyHouseManager = default;
        [SerializeField] private PetsManager _petsManager = default;
        
        /// <summary>
        /// Static with a private setter, so every caller shares one value and only GameManager code
        /// can assign it. It is null until that assignment runs.
        /// </summary>
        public static GameManager Instance { get; private set; }

        /// <summary>
        /// These are public static Action fields, not declared with the event keyword. Any code can
        /// invoke them, or overwrite them with "=", which drops every earlier subscriber. Each one
        /// is null while nobody is subscribed, so a call needs a null check such as ?.Invoke().
        /// Because they are static, subscriptions outlive scene loads until they are removed.
        /// </summary>
        public static Action OnGameReadyToPlay;
        public static Action OnGameStateChange;
        public static Action OnDayPassed;
        public static Action OnSubMapLoadStart;
        public static Action OnSubMapLoaded;
        public static Action OnRegionPlayerSync;
        public static Action OnStaffJobsChanged;
        /// <summary>
        /// This is the only notification here that carries data: every subscriber receives an int
        /// and a bool.
        /// </summary>
        public static Action<int, bool> OnPetSyncBall;

        #endregion
        



        #region TREASURES

        [Header("======== TREASURES")]
        [Tooltip("A list of potential treasures to spawn inside quests at the beginning of the game.")]
        [SerializeField] private ItemDataForTreasures[] _treasureDataList = default;

        #endregion




        #region WORLD DATA

        [Header("======== WORLD DATA")]
        [Tooltip("Scenes and terrains to load. All spawn points in the game for the players. Check enum WorldScenesAndPoints.")]
        [SerializeField] private PlayerSpawnPointData[] playerSpawnList = default;
        /// <summary>
        /// A runtime GameObject array shown in the inspector, paired with the islandInteriorsLoaded
        /// flag below.
        /// </summary>
        [SerializeField, ReadOnly] private GameObject[] islandInteriorsToLoad = default;

        // ====== change audio when POI
        [Tooltip("Should play another soundtrack when the player triggers a POI?")] 
        [SerializeField, ReadOnly] private bool audioChangedByPoi = default;
        /// <summary>
        /// Pairs with audioChangedByPoi above: one field records whether a POI changed the music,
        /// the other records which clip it set.
        /// </summary>
        [Tooltip("Audio that was changed by a POI, auto set, do not change manually here.")] 
        [SerializeField, ReadOnly] private AudioClip audioByPoi = default;

        #endregion




        #region SCENE MANAGEMENT

        private float everyCheckersGlobalTimer = 0.1f; // need to start with a value to work
        /// <summary>
        /// Neither flag is serialized. islandInteriorsLoaded starts false and
        /// questManagerInitialCheck starts true, and both reset to these values whenever the
        /// component is created.
        /// </summary>
        private bool islandInteriorsLoaded = false;

        private bool questManagerInitialCheck = true;
        
        #region CREATION DATA LIST

        /// <summary>
        /// This region is nested inside SCENE MANAGEMENT but declared before that section's own
        /// Header. Unity lists serialized fields in declaration order, so CREATION DATA LIST
        /// appears above the SCENE MANAGEMENT header in the inspector.
        /// </summary>
        [Header("======== CREATION DATA LIST")]
        [Tooltip("Special case - this is for the player house only (used to rebase).")] [SerializeField] private CreationData _playerHouseCreationData = default;
        [Tooltip("All CreationData objects.")] [SerializeField] private CreationData[] creationDataObjsList = default;

        #endregion


        [Header("======== SCENE MANAGEMENT")]
        [Tooltip("Mini map camera script.")] [SerializeField] private CameraMiniMap miniMapCam = default;
        [Tooltip("The 3D plane world map in scene.")] [SerializeField] private GameObject worldMap3d = default;
        /// <summary>
        /// A GameObject array of map covers assigned in the inspector; its length sets how many
        /// covers exist.
        /// </summary>
        [Tooltip("Number of maps to be shown in 3D map when player opens. The active map is shown.")] [SerializeField] private GameObject[] uiMapsCovers = default;
        /// <summary>
        /// These three runtime fields together describe the last location: the world scene and
        /// point, the spawn id within it, and whether the ambient was outdoor or indoor.
        /// lastWorldScenePoint and lastSceneAmbientType are exposed read-only through the getters
        /// at the end of the class.
        /// </summary>
        [Tooltip("Last world scene and point ID. Change this in Editor to test the scene.")] [ReadOnly] [SerializeField] private WorldScenesAndPoints lastWorldScenePoint = default;
        [Tooltip("Last spawn ID related to the world scene.")] [ReadOnly] [SerializeField] private int lastSpawnId = default;
        [Tooltip("Last ambient is outdoor or indoor?")] [ReadOnly] [SerializeField] private SceneAmbientType lastSceneAmbientType = default;

        [Tooltip("All props and buildings created by player should go here.")] [SerializeField] private Transform parentForObjsByPlayer = default;
        /// <summary>
        /// A serialized List, so the created props can be inspected in the editor while the game
        /// runs.
        /// </summary>
        [Tooltip("List of all props created/instantiated.")] [SerializeField] private List<GameObject> _listOfAllPropsCreated = default;

        // ====== musics
        [Tooltip("Musics to play by each sub-map.")] [SerializeField] private AudioSource audioForMusic = default;
        [Tooltip("Secret to play stinger.")] [SerializeField] private AudioSource _audioForSecret = default;
        [Tooltip("Music specific for dungeons and caves.")] [SerializeField] private AudioClip audioForCaves = default;
        /// <summary>
        /// The seasonal clips are an array, so one clip per season entry is expected in the
        /// inspector.
        /// </summary>
        [Tooltip("Music for seasons for player island only.")] [SerializeField] private AudioClip[] _audioForSeasons = default;

        /// <summary>
        /// Not serialized and has no initializer, so this list is null until code assigns it.
        /// </summary>
        private List<InteractionHandler> _listOfTempCreatedProps;

        #endregion




        #region PLAYER DATA

        [Header("======== PLAYER DATA")]
        [SerializeField] private GameObject playerPrefab = default;
        [Tooltip("It will be set by the game.")] [ReadOnly] [SerializeField] private CharacterData playerCharacterData = default;
        [Tooltip("It will be set by the game.")] [ReadOnly] [SerializeField] private CharacterHandler playerCharacterHandler = default;
        [Tooltip("It will be set by the game.")] [ReadOnly] [SerializeField] private PlayerController localPlayerController = default;
        /// <summary>
        /// Only set in online mode, per its tooltip, so it can be null in single player.
        /// </summary>
        [Tooltip("It will be set by the game, online mode only.")] [ReadOnly] [SerializeField] private PlayerController remotePlayerController = default;
        /// <summary>
        /// A float array read by position; indexing past its length throws, so the inspector array
        /// needs an entry for every buff that is checked.
        /// </summary>
        [Tooltip("Limit for each buff to trigger an alert. Check PlayerBuffs enum.")] [SerializeField] private float[] playerBuffLimits = default;
        [Tooltip("What is the Skill to give the XP for each new place discovered?")] [SerializeField] private SkillType placeDiscoveredSkill = default;
        [Tooltip("Saved to keep on track for using shortcuts.")] [ReadOnly] [SerializeField] private int lastQuickSlotUsed = default;

        /// <summary>
        /// Sleep state is kept as two floats and a bool, all runtime values shown in the inspector.
        /// </summary>
        [ReadOnly] [SerializeField] private float playerHoursToSleep = default;
        [ReadOnly] [SerializeField] private float playerTimeToWakeUp = default;
        [ReadOnly] [SerializeField] private bool playerIsSleeping = default;
        /// <summary>
        /// Not serialized; an int that starts at 0.
        /// </summary>
        private int quickSlotMoveTentative;
        /// <summary>
        /// Gives outside code read access to lastQuickSlotUsed without a setter, so only
        /// GameManager code can change it.
        /// </summary>
        public int GetLastQuickSlotUsed => lastQuickSlotUsed;

        /// <summary>
        /// Not serialized, so it is null until assigned at runtime.
        /// </summary>
        private Transform _localPlayerTransform = default;

        #endregion



        #region VEHICLES

        [Header("======== VEHICLES")]
        [Tooltip("List of all vehicles available.")] [SerializeField] private VehicleData[] vehiclesList = default;
        /// <summary>
        /// These are plain ints typed in the inspector, not item asset references, so nothing links
        /// them at edit time to an existing item.
        /// </summary>
        [Tooltip("Get this ID from the ItemManager, the fuel id.")] [SerializeField] private int vehicleFuelId = default;
        [Tooltip("Get this ID from the ItemManager, the repair kit id.")] [SerializeField] private int vehicleRepairKitId = default;
        [SerializeField] private bool _isUsingAirship = default;
        #region VEHICLES - LAND
        [Header("======== VEHICLES - LAND")]
        [SerializeField] private Transform parentForLandVehiclesByPlayer = default;
        /// <summary>
        /// Not serialized, so the Tooltip has no inspector effect. The list is null until assigned,
        /// and GetVehiclesSpawned returns this same list object, so callers that add or remove
        /// entries change the manager's own list.
        /// </summary>
        [Tooltip("Where all land vehicles stays as a parent transform.")] private List<VehicleLandController> vehiclesSpawned = default;
        public List<VehicleLandController> GetVehiclesSpawned => vehiclesSpawned;

        #endregion

        #region VEHICLES - BOATS
        [Header("======== VEHICLES - BOATS")]
        [SerializeField] private Transform boatGraphicsRoot = default;
        /// <summary>
        /// Entries are read by position, and the tooltip ties that position to the vehicle data id.
        /// </summary>
        [Tooltip("Boats graphics available to show when the player buy one. Order should follow the vehicle data id.")] [SerializeField] private GameObject[] boatsAtThePier = default;

        #endregion

        #endregion






        #region CREATION MENU

        /// <summary>
        /// Runtime values for showing a prop's life points during creation. None of them is
        /// serialized; the timer starts at 0 and the rest at their defaults.
        /// </summary>
        private float showPropLpTimer = 0;
        private Vector3 savedPropLpPosition = default;
        private float lastPropLp = default;

        private float lastPropMaxLp = default;
        
        /// <summary>
        /// There are two min/max Vector3 pairs, one for exterior and one for interior building
        /// limits, each set in the inspector.
        /// </summary>
        [Tooltip("New area to build system limits.")] [SerializeField] private Vector3 _buildExteriorLimitsMin = default;
        [Tooltip("New area to build system limits.")] [SerializeField] private Vector3 _buildExteriorLimitsMax = default;
        [Tooltip("New area to build system limits.")] [SerializeField] private Vector3 _buildInteriorLimitsMin = default;
        [Tooltip("New area to build system limits.")] [SerializeField] private Vector3 _buildInteriorLimitsMax = default;

        /// <summary>
        /// The current build selection and whether it can be placed are runtime fields shown in the
        /// inspector. creationPreVizSelected is a private Transform that is not serialized.
        /// </summary>
        [ReadOnly] [SerializeField] private CreationData creationItemSelected = default;
        [Tooltip("Can the Prop selected to build, actually available to build in the chosen position?")] [ReadOnly] [SerializeField] private bool creationPositionOkToBuild = default;
        [Tooltip("Can the player build where he/she is (the map, the island)?")] [ReadOnly] [SerializeField] private CreationRegion creationRegion = default;
        /// <summary>
        /// Rebase mode is held as a bool plus the InteractionHandler of the prop being moved, so
        /// the two are meant to be read together.
        /// </summary>
        [Tooltip("In creation mode, is player only moving a built prop?")] [ReadOnly] [SerializeField] private bool _rebaseModeOn = default;
        [ReadOnly] [SerializeField] private InteractionHandler _rebasePropScript = default;
        private Transform creationPreVizSelected;

        /// <summary>
        /// A serialized Vector3, while _lastMousePos below is a single float that is not
        /// serialized.
        /// </summary>
        [ReadOnly] [SerializeField] private Vector3 _buildPosPixelCoord = default;
        private float _lastMousePos = default;

        #endregion




        #region PETS

        [Header("======== PETS")]
        [Tooltip("All pets created by player should go here.")] [SerializeField] private Transform _parentForPetsByPlayer = default;
        [ReadOnly] [SerializeField] private PetController _tempPetScript = default;
        private List<PetController> _petsSpawned = default;

        #endregion




        #region ANIMAL

        [Header("======== ANIMAL")]
        [Tooltip("All animals created by player should go here.")] [SerializeField] private Transform parentForAnimalsByPlayer = default;
        [ReadOnly] [SerializeField] private AnimalController tempAnimalScript = default;
        private List<AnimalController> animalsSpawned = default;

        #endregion




        #region CRAFTING

        [Header("======== CRAFTING")]
        [Tooltip("The item selected to craft by a work station (workbench, furnace, etc)")] [ReadOnly] [SerializeField] private ItemData craftingItemSelected = default;

        [Tooltip("The amount desired to craft, this is the raw value, not counting the output number. Some items can give more than 1 item as output when crafted.")] 
        [ReadOnly] [SerializeField] private int craftingAmount = default;
        /// <summary>
        /// Kept apart from craftingAmount because, per the tooltips, the requested amount and the
        /// actual output count can differ.
        /// </summary>
        [Tooltip("The real total number of items to be crafted by the work station.")] [ReadOnly] [SerializeField] private int craftingTotalOutput = default;

        [Tooltip("The prop that is being used as a work station for crafting.")] [ReadOnly] [SerializeField] private InteractionHandler tempPropCraftingInteracted = default;

        #endregion





        #region ITEMS

        [Header("======== ITEMS")]

        [SerializeField] private ItemData itemForOrganicTrash = default;
        [Tooltip("This key can open ANY treasure chest. Check item ID.")] [SerializeField] private ItemData _itemMasterKey = default;
        [Tooltip("If the player use a shovel, this item can spawn from the ground")] [SerializeField] private ItemData _shovelGroundItem = default;
        [Tooltip("If the player use a shovel, this item MIGHT spawn from the ground.")] [SerializeField] private ItemData _shovelWormGroundItem = default;
        
        [SerializeField] private ItemData _itemAsCoinsToDrop = default;
        [SerializeField] private ItemData[] _itemsAsAnimalFood = default;

        /// <summary>
        /// Storage, trader and shop interactions each keep their own temporary reference, so one of
        /// them can be set without changing the others.
        /// </summary>
        [ReadOnly] [SerializeField] private InteractionHandler tempStorageInteracted = default;

        [ReadOnly] [SerializeField] private ItemListBySeason tempTraderItems = default;
        [ReadOnly] [SerializeField] private InteractionHandler tempShopInteracted = default;

        [Tooltip("Weapons that you can instantiate when throwing.")]
        [SerializeField] private GameObject[] throwableItemsPrefabs = default;

        #endregion


        #region CHAT

        /// <summary>
        /// Five Color fields set in the inspector. Each one has a string field below with the same
        /// name minus the underscore.
        /// </summary>
        [SerializeField] private Color _chatDefaultColor = default;
        [SerializeField] private Color _chatAnswerColor = default;
        [SerializeField] private Color _chatFeaturedColor = default;
        [SerializeField] private Color _chatConfirmColor = default;
        [SerializeField] private Color _chatDisabledColor = default;

        /// <summary>
        /// A Transform array of letter positions for open quests, assigned in the inspector.
        /// </summary>
        [Tooltip("Letters for open quests, positions.")] [SerializeField] private Transform[] questLetterSpawnPlaces = default;

        /// <summary>
        /// These five strings are not serialized and start null. Each one matches one of the five
        /// Color fields above by name.
        /// </summary>
        private string chatDefaultColor = default;
        private string chatAnswerColor = default;
        private string chatFeaturedColor = default;
        private string chatConfirmColor = default;
        private string chatDisabledColor = default;

        // prop chat
        [ReadOnly] [SerializeField] private string chatTextLoaded = default;
        private string chatLetterLoaded = default;

        // shortcuts for open quests
        [ReadOnly] [SerializeField] private bool questShowCompletedQuests = default; // show ALL quests, even the ones you already finished
        [ReadOnly] [SerializeField] private int questStepsInteraction = default; // default is zero (one interaction from NPC, that is finished at once)

        // quests - open quests only (not main quests)
        [ReadOnly] [SerializeField] private QuestData tempQuestData = default;
        [ReadOnly] [SerializeField] private int tempQuestPhase = default;
        [ReadOnly] [SerializeField] private int tempQuestNrOfInteractions = default; // only used for NPC interactions
        private bool questHasCustomMove = false; 
        private bool questWaitingCustomMove = false; // only used to avoid loop
        

        // showing NPC chat data (always active unless closed by the player)
        [ReadOnly] [SerializeField] private CharacterIds tempNpcId = default;
        [ReadOnly] [SerializeField] private NpcChatPhase[] tempNpcChatData = default;
        [ReadOnly] [SerializeField] private NpcController tempNpcController = default;
        /// <summary>
        /// Three separate int cursors hold the current chat phase, the text within that phase and
        /// the reply. All start at 0.
        /// </summary>
        [ReadOnly] [SerializeField] private int tempNpcChatPhaseOrder = default;
        [ReadOnly] [SerializeField] private int tempNpcChatTextOrder = default;
        [ReadOnly] [SerializeField] private int tempNpcReplyOrder = default;
        /// <summary>
        /// Quest-related chat flags. Several carry their own notes on when they stay true and what
        /// they skip.
        /// </summary>
        [ReadOnly] [SerializeField] private bool tempOnChatFromQuest = default;
        [ReadOnly] [SerializeField] private bool tempAskingItemsForQuest = default; // when requesting item after player chose to complete a quest, this bool stays TRUE until items are complete
        [ReadOnly] [SerializeField] private bool tempItemsForQuestFound = default; // if this is true will skip "solve quest"
        [ReadOnly] [SerializeField] private bool tempLockNpcForChatInQuest = default; // it is a quest, avoid chatting with or moving the NPC - MUST have a phase with custom move to be possible
        /// <summary>
        /// Two more runtime bools tied to finishing a quest phase through chat. Both start false.
        /// </summary>
        [ReadOnly] [SerializeField] private bool tempCompletePhaseAfterFinishChat = default;
        [ReadOnly] [SerializeField] private bool tempTalkNpcAndComplete = default;

        /// <summary>
        /// Not serialized, so both flags reset to false whenever the component is created.
        /// </summary>
        private bool showingChatLetters = default;
        private bool chatWaitingToContinue = default; // only used when showing a prop chat (world map)

        // props chat
        private PropChatData tempPropChatDataArray = default;
        private bool tempPropChatDataIsLetter = default;
        private int tempPropChatDataOrder = default;

        /// <summary>
        /// Tracks whether an NPC chat is waiting for a reply. Not serialized; starts false.
        /// </summary>
        private bool tempNpcChatWaitingAnswer = default;

        // quest temp data for complete quest
        private bool _tempOpenQuestTempAnswer = default;
        private PropComponentPedestal _tempPropPedestalScript = default;

        #endregion


        #region FINANCE

        /// <summary>
        /// Not serialized; an int that starts at 0.
        /// </summary>
        private int _financeStaffDailyDebit = default;

        #endregion

        /// <summary>
        /// Public read of the free-build toggle; like GetDebugToggle, it dereferences the Toggle on
        /// every access.
        /// </summary>
        public bool DebugFreeBuild => debugFreeBuild.isOn;
        /// <summary>
        /// Private, so only GameManager code reads the super-damage toggle through this property.
        /// </summary>
        private bool DebugSuperDamage => debugSuperDamage.isOn;
        /// <summary>
        /// Exposes _bankingDayRates for reading only, with no setter.
        /// </summary>
        public float GetBankingDayRates => _bankingDayRates;
        /// <summary>
        /// Returns the serialized array itself, not a copy.
        /// </summary>
        public PlayerSpawnPointData[] GetPlayerSpawnList => playerSpawnList;
        public WorldScenesAndPoints GetLastWorldScenePoint => lastWorldScenePoint;
        public SceneAmbientType GetLastSceneAmbientType => lastSceneAmbientType;
        /// <summary>
        /// Exposes placeDiscoveredXp for reading only. The skill that receives this XP is chosen by
        /// placeDiscoveredSkill above.
        /// </summary>
        public int GetPlaceDiscoveredXp => placeDiscoveredXp;
    }
}
