/*
 * Central game manager that runs the session's life cycle. Awake makes it a singleton. Start
 * prepares chat colour strings and demo objects, checks the spawn data, and then waits on
 * Game_Prepare. Game_Prepare loads the sub map, the saved props, pets, animals, vehicles and
 * staff, then the player, weather, NPCs, quests and HUD, and finally raises OnGameReadyToPlay and
 * closes the loading screen. Update calls the per-frame handlers in a fixed order. Every state
 * change goes through SetGameState, and the cursor follows either the gamepad flag or the current
 * state.
 */
using Cinemachine;
using Facepunch.Steamworks;
using MyScripts.GameCore;
using MyScripts.GameCore.CoreHelpers;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Messages;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameDesign.Ui;
using MyScripts.GameDesign.Vehicles;
using Photon.Chat;
using Photon.Pun;
using PixelCrushers.DialogueSystem;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager : JokerBehaviour
    {
        public CreationRegion GetCreationRegion => creationRegion;
        public CreationData[] GetCreationDataObjsList => creationDataObjsList;
        public ItemData GetShovelGroundItem => _shovelGroundItem;
        public ItemData GetShovelWormGroundItem => _shovelWormGroundItem;
        public string GetChatDefaultColor => chatDefaultColor;
        public string GetChatAnswerColor => chatAnswerColor;
        /// <summary>
        /// Returns an opening rich-text tag built from the hex string prepared in Start; for
        /// example "#FF0000" gives "&lt;color=#FF0000&gt;". The caller must add the closing tag.
        /// </summary>
        public string GetChatFeaturedColor => "<color=" + chatFeaturedColor + ">";
        public string GetChatConfirmColor => "<color=" + chatConfirmColor + ">";
        public string GetChatDisabledColor => chatDisabledColor;
        public CreationData GetPlayerHouseCreationData => _playerHouseCreationData;
        public GameState GetGameState => gameState;
        public PlayerHud GetPlayerHud => playerHud;
        public CharacterData GetPlayerCharacterData => playerCharacterData;
        public PlayerController GetLocalPlayerController => localPlayerController;
        public PlayerController GetRemotePlayerController => remotePlayerController;
        public float[] GetPlayerBuffLimits => playerBuffLimits;
        /// <summary>
        /// Forwards to the PlayerManager singleton on every read, so it always reflects whichever
        /// save PlayerManager currently holds.
        /// </summary>
        public SaveDataPlayer GetSavedDataPlayer => PlayerManager.Instance.GetSavedDataPlayer;
        public SaveDataWorld GetSavedDataWorld => PlayerManager.Instance.GetSavedDataWorld;
        public float PlayerHoursToSleep { get => playerHoursToSleep; set => playerHoursToSleep = value; }
        public bool GetPlayerIsSleeping => playerIsSleeping;
        /// <summary>
        /// These shared WaitForSeconds objects are reused by many coroutines, so no new wait object
        /// is allocated per yield.
        /// </summary>
        public WaitForSeconds CoroutineShortWait => _coroutineShortWait;
        public WaitForSeconds CoroutineLongWait => _coroutineLongWait;
        public WaitForSeconds CoroutineVeryLongWait => _coroutineVeryLongWait;

        #region EVENTS SYSTEM
        /// <summary>
        /// The events are static, so listeners subscribe through the class and need no reference to
        /// Instance.
        /// </summary>
        public static event OnQuestPhaseFinished OnQuestPhaseFinish;

        public static event _OnShopSoldItem OnShopSoldItem;

        public static event _OnWorldMapActive OnWorldMapActive;

        public static event _OnCropWatered OnCropWatered;

        //Prop interactions
        public static event _OnPropHealthChange OnPropHealthChange;

        public static event _OnPropSetInteracted OnPropSetInteracted;

        public static event _OnPropDoorToggle OnPropDoorToggle;

        public static event _OnPropPlantSeeds OnPropPlantSeeds;

        public static event _OnPropFertilized OnPropFertilized;

        public static event _OnPropCropHarvest OnPropCropHarvest;

        public static event _OnPropIsBusy OnPropIsBusy;

        public static event _OnPropWillRebase OnPropWillRebase;

        public static event _OnPropSetNewPosition OnPropSetNewPosition;

        public static event _OnPropStorageChestAddItem OnPropStorageChestAddItem;

        public static event _OnPropStorageChestRemoveItem OnPropStorageChestRemoveItem;

        public static event _OnPropStorageChestChangeName OnPropStorageChestChangeName;

        public static event _OnPropStorageChestUnlock OnPropStorageChestUnlock;

        public static event _OnPropStorageDeleteAllItems OnPropStorageDeleteAllItems;

        public static event _OnPropShopAddItem OnPropShopAddItem;

        public static event _OnPropShopRemoveItem OnPropShopRemoveItem;

        public static event _OnPropShopOpen OnPropShopOpen;

        public static event _OnPropShopUpdateDetails OnPropShopUpdateDetails;

        public static event _OnPropShopItemSold OnPropShopItemSold;

        public static event _OnPropShopChangeCoins OnPropShopChangeCoins;

        public static event _OnPropShopBuilt OnPropShopBuilt;

        public static event _OnPropCraftingStartItem OnPropCraftingStartItem;

        public static event _OnPropCraftingReset OnPropCraftingReset;

        public static event _OnPropAnimalItemReset OnPropAnimalItemReset;

        public static event _OnPropAnimalAddWater OnPropAnimalAddWater;

        public static event _OnPropAnimalAddFood OnPropAnimalAddFood;

        public static event _OnPropAnimalSyncFoodAndWater OnPropAnimalSyncFoodAndWater;

        public static event _OnPropGoToMilkStanchion OnPropGoToMilkStanchion;

        public static event _OnPropAnimalInMilkStanchion OnPropAnimalInMilkStanchion;

        public static event _OnPropGetMilk OnPropGetMilk;

        public static event _OnPropAddFuelToPowerGenerator OnPropAddFuelToPowerGenerator;

        public static event _OnPropWaterPump OnPropWaterPump;

        public static event _OnPropItemCraftReset OnPropItemCraftReset;



        //Animal interactions
        public static event _OnAnimalSetPosition OnAnimalSetPosition;

        public static event _OnAnimalSetSleep OnAnimalSetSleep;

        public static event _OnAnimalGoToMilkStanchion OnAnimalGoToMilkStanchion;

        public static event _OnAnimalRemoveFromMilkStanchion OnAnimalRemoveFromMilkStanchion;

        public static event _OnAnimalIsBusy OnAnimalIsBusy;

        public static event _OnAnimalChangeName OnAnimalChangeName;
        public static event _OnTouristNpcBehaviour OnTouristNpcBehaviour;

        public static event _OnTouristNpcGoToBeach OnTouristNpcGoToBeach;

        public static event _OnTouristNpcGoToShop OnTouristNpcGoToShop;

        public static event _OnTouristNpcCancelShop OnTouristNpcCancelShop;

        public static event _OnTouristNpcInspectItem OnTouristNpcInspectItem;

        public static event _OnTouristNpcSetRndVisual OnTouristNpcSetRndVisual;

        //Vehicle interactions
        public static event _OnVehicleHealthChanged OnVehicleHealthChanged;

        public static event _OnVehicleRespawn OnVehicleRespawn;

        //Generic pedestal interactions
        public static event _OnPedestalReceiveBusy OnPedestalReceiveBusy;

        public static event _OnPedestalSetItem OnPedestalSetItem;

        public static event _OnTreasureTrySpawnItem OnTreasureTrySpawnItem;

        public static event _OnStaffFire OnStaffFire;

        public static event _OnStaffFireAll OnStaffFireAll;

        public static event _OnStaffSetBehaviour OnStaffSetBehaviour;

        //Pet system
        public static event _OnPetSetPosition OnPetSetPosition;

        public static event _OnPetSetSleep OnPetSetSleep;

        public static event _OnPetIsBusy OnPetIsBusy;

        public static event _OnPetChangeName OnPetChangeName;

        public static event _OnPetAddHappiness OnPetAddHappiness;

        public static event _OnPropPetAddWater OnPropPetAddWater;

        public static event _OnPropPetAddFood OnPropPetAddFood;

        public static event _OnPropPetSyncFoodAndWater OnPropPetSyncFoodAndWater;
        #endregion

        #region EDITOR VARIABLES

        /// <summary>
        /// Sized at declaration to one slot per name in InteractionType; an enum with 5 names gives
        /// 5 transforms.
        /// </summary>
        [Header("Parent Objs for player")]
        [SerializeField] private Transform[] parentPropsByType = new Transform[Enum.GetNames(typeof(InteractionType)).Length];





        #endregion

        #region PRIVATE VARIABLES


        #endregion
        #region START AND UPDATE

        /// <summary>
        /// Opens or closes the wardrobe over the main menu. Opening sets WardrobeChecking, shows
        /// the wardrobe window, apply button and title, hides the other menu buttons and calls
        /// Special_WardrobePrepare. Closing reverses the visibility and sets Playing.
        /// </summary>
        public void WardRobe_WindowToggle(bool toggle)
        {
            // The menu animator is disabled in both directions and is not re-enabled here.
            _mainMenuNewGameAnimator.enabled = false;

            // Closing always returns to Playing, whatever state was active before the wardrobe
            // opened.
            SetGameState(toggle ? GameState.WardrobeChecking : GameState.Playing);

            // The top button is selected even when closing.
            _wardrobeTopButtonToSelect.UiSelect();

            _wardrobeMenuWindowFromMenu.SetActive(toggle);
            _wardrobeMenuBtnApply.SetActive(toggle);

            // These buttons take the opposite visibility of the wardrobe window.
            for (int i = 0; i < _wardrobeMenuBtnToDisable.Length; i++) {
                _wardrobeMenuBtnToDisable[i].SetActive(!toggle);
            }

            _wardrobeTitle.SetActive(toggle);

            // With a gamepad active, the public CursorToggle keeps the cursor hidden and locked
            // whatever toggle is.
            CursorToggle(toggle);

            if (toggle) {
                _mainMenu.Special_WardrobePrepare();
            }
        }

        /// <summary>
        /// Order matters: the menu closes its wardrobe view first, the character graphics are
        /// refreshed from the result, and only then does the window close and the state return to
        /// Playing.
        /// </summary>
        public void WardRobe_ApplyChanges()
        {
            _mainMenu.Special_WardrobeClose();

            UpdateCharacterGraphics();

            WardRobe_WindowToggle(false);
        }

        /// <summary>
        /// Shows the end game window, switches to EndGame and frees the cursor so the player can
        /// choose to finish or keep playing.
        /// </summary>
        private void EndGamePrepare()
        {
            playerHud.EndGameWindowToggle(true);

            SetGameState(GameState.EndGame);
            CursorToggle(true);
        }

        /// <summary>
        /// The time scale is reset to 1 because Game_ChangeTimeScale may have left it at 0 or 4.
        /// The loading screen prefab is instantiated before LoadingSceneHandler.Instance is given
        /// the end scene name.
        /// </summary>
        public void EndGameConfirmFinish()
        {
            Debug.Log("Finishing game...");
            Time.timeScale = 1f;
            Instantiate(_loadingScreenPrefab);
            LoadingSceneHandler.Instance.SetSceneName(_endGameScene);
            CursorToggle(false);
        }

        /// <summary>
        /// Returns from the end game window to Playing and hides the cursor again.
        /// </summary>
        public void EndGameKeepPlaying()
        {
            Debug.Log("Kept playing...");
            SetGameState(GameState.Playing);
            CursorToggle(false);
        }

        /// <summary>
        /// These static events are subscribed here and removed in OnDisable, so a disabled or
        /// destroyed manager no longer receives quest camera or weather callbacks.
        /// </summary>
        private void OnEnable()
        {
            QuestCustomMoveCamera.OnQuestCustomMoveFinished += Quest_OnQuestCustomMoveFinished;
            TimeWeatherManager.OnWeatherChanged += WeatherChanged;
        }

        private void OnDisable()
        {
            QuestCustomMoveCamera.OnQuestCustomMoveFinished -= Quest_OnQuestCustomMoveFinished;
            TimeWeatherManager.OnWeatherChanged -= WeatherChanged;
        }

        /// <summary>
        /// Singleton guard: a second GameManager destroys its whole GameObject, and the first one
        /// stays as Instance.
        /// </summary>
        private void Awake()
        {
            if (Instance != null) {
                Destroy(this.gameObject);
            }
            else {
                Instance = this;
            }
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so the yields below spread setup over
        /// several frames.
        /// </summary>
        IEnumerator Start()
        {
            debugUiWindow.SetActive(false);

            debugCoreMessages = CoreManager.Instance.GetUiDebugCoreMsgs;

            Online_DisableSleepWarnings();
            _multiplayerUiSleepWaitingOthers.SetActive(false);
            _multiplayerUiSleepGoSleep.SetActive(false);
            _multiplayerUiSyncData.SetActive(false);

            #region Prepare on game controller Text colors

            _multiplayerPropRequestId = -1;
            _multiplayerVehicleRequestId = -1;

            // ToHtmlStringRGB drops alpha and returns six hex digits; pure red becomes "#FF0000".
            chatDefaultColor = "#" + ColorUtility.ToHtmlStringRGB(_chatDefaultColor);
            chatAnswerColor = "#" + ColorUtility.ToHtmlStringRGB(_chatAnswerColor);
            chatFeaturedColor = "#" + ColorUtility.ToHtmlStringRGB(_chatFeaturedColor);
            chatConfirmColor = "#" + ColorUtility.ToHtmlStringRGB(_chatConfirmColor);
            chatDisabledColor = "#" + ColorUtility.ToHtmlStringRGB(_chatDisabledColor);

            #endregion

            #region Demo

            // In the demo build, the listed objects are switched off, the demo-only ones are
            // switched on, and cheats are disabled.
            if (IsGameDemo) {
                for (int i = 0; i < gameDemoObjsDeactivate.Length; i++) {
                    gameDemoObjsDeactivate[i].SetActive(false);
                }

                for (int i = 0; i < gameDemoObjsActivate.Length; i++) {
                    gameDemoObjsActivate[i].SetActive(true);
                }

                CoreManager.Instance.SetCheatToggle(false);
            }

            #endregion

            // Game_Prepare indexes SpawnPointsTransform and SpawnSceneAmbientType with the same
            // spawn id, so every entry needs equal lengths. An entry with 3 transforms and 2
            // ambient types stops Start here, and the game is never prepared.
            if (playerSpawnList.Any(t => t.SpawnPointsTransform.Length != t.SpawnSceneAmbientType.Length)) {
                Debug.LogError("GameManager: ERROR CRITICAL: spawn points transform are different from scene ambient type");
                yield break;
            }

            // A saved game started from the global map reloads profiles, reselects the chosen slot
            // and prepares extra props before world preparation begins.
            if (PlayerManager.Instance.IsStartingGameFromMapGlobal && PlayerManager.Instance.IsLoadingSavedGame) {
                PlayerManager.Instance.LoadProfiles();
                PlayerManager.Instance.SetSaveSlot(PlayerManager.Instance.GetSaveSlotSelected);
                yield return StartCoroutine(PlayerManager.Instance.PrepareExtraGameProps());
            }

            // The debug item list is built only after the whole preparation coroutine has
            // finished.
            yield return StartCoroutine(Game_Prepare());

            #region Debug Item Ids
            // Walks ids 0 to GetQtyOfItems minus 1 through GetItemDataById, one line per item.
            // Super seeds get a "SUPER" prefix, giving for example "<color=yellow>SUPER
            // 12</color>-name, ".
            debugItemIds.text = "Item Ids \n";

            for (int i = 0; i < ItemManager.Instance.GetQtyOfItems; i++) {
                ItemData itm = ItemManager.Instance.GetItemDataById(i);

                if (itm.IsSuperSeed) {
                    debugItemIds.text += "<color=yellow>SUPER " + itm.GetItemDataId.ToString() + "</color>-" + itm.GetLocalizationNameId + ", ";
                }
                else {
                    debugItemIds.text += "<color=yellow>" + itm.GetItemDataId.ToString() + "</color>-" + itm.GetLocalizationNameId + ", ";
                }

                debugItemIds.text += "\n";
            }
            #endregion
        }

        /// <summary>
        /// The handlers run every frame in this order, whatever the game state. Each handler
        /// decides for itself whether it has work to do.
        /// </summary>
        void Update()
        {
            HandleDebugs();
            HandleGameInputs();
            HandlePropLifePoints();
            HandleSleepingHours();
            HandleCreationBuild();
            HandleCreationBuildArea();
            Handle_EveryTimeCheckers();
        }
        #endregion

        /// <summary>
        /// Only records the flag. The cursor changes on the next CursorToggle call.
        /// </summary>
        public void GamePadActiveToggle(bool toggle)
        {
            _gamePadActive = toggle;
        }

        /// <summary>
        /// Unless forceToggle is set, an active gamepad hides and locks the cursor regardless of
        /// isVisible. Otherwise a visible cursor is unlocked and a hidden one is locked.
        /// </summary>
        public void CursorToggle(bool isVisible, bool forceToggle = false)
        {
            if (_gamePadActive && !forceToggle) {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            else {
                Cursor.visible = isVisible;
                if (Cursor.visible) {
                    Cursor.lockState = CursorLockMode.None;
                }
                else {
                    Cursor.lockState = CursorLockMode.Locked;
                }
            }
        }

        /// <summary>
        /// Derives visibility from the state: visible in any state except Playing. With a gamepad
        /// active it returns and leaves the cursor untouched, unlike the public overload, which
        /// locks it.
        /// </summary>
        private void CursorToggle()
        {
            if (_gamePadActive) {
                return;
            }


            Cursor.visible = gameState != GameState.Playing;
            if (Cursor.visible) {
                Cursor.lockState = CursorLockMode.None;
            }
            else {
                Cursor.lockState = CursorLockMode.Locked;
            }
        }

        /// <summary>
        /// While the current state is InNewTutorial, _previousGameState is not overwritten.
        /// Example: Playing, then InNewTutorial, then InventoryMode leaves _previousGameState as
        /// Playing. OnGameStateChange fires on every call, even when the new state equals the old
        /// one.
        /// </summary>
        private void SetGameState(GameState newState)
        {
            if(gameState != GameState.InNewTutorial)
            {
                _previousGameState = gameState;
            }
            gameState = newState;
            OnGameStateChange?.Invoke();
        }

        /// <summary>
        /// True only for these twelve menu window states; every other state returns false.
        /// </summary>
        private bool IsInMenuGameState(GameState gStateCheck)
        {
            if (gStateCheck == GameState.QuestsMode 
                || gStateCheck == GameState.StatsMode
                || gStateCheck == GameState.InventoryMode
                || gStateCheck == GameState.CalendarMode
                || gStateCheck == GameState.MapMode 
                || gStateCheck == GameState.MessagesMode 
                || gStateCheck == GameState.RelationshipMode
                || gStateCheck == GameState.SkillsMode 
                || gStateCheck == GameState.DiaryMode
                || gStateCheck == GameState.FinanceMode 
                || gStateCheck == GameState.StaffWindowMode 
                || gStateCheck == GameState.CatalogueWindow) 
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts from normal speed. A pause freezes time only in single player. A coming sleep
        /// overrides both to 4x, so pause true with itWillSleep true gives 4 even offline.
        /// </summary>
        void Game_ChangeTimeScale(bool pause, bool itWillSleep = false)
        {
            Time.timeScale = 1f;

            if (pause && !IsMultiplayer) {
                Time.timeScale = 0f;
            }

            if (itWillSleep) {
                Time.timeScale = 4f;
            }
        }

        IEnumerator Game_Prepare()
        {
            // Shows the loading screen with empty text, then NotPlaying blocks play until
            // preparation ends.
            playerHud.SceneLoadingToggle(true, "");

            SetGameState(GameState.NotPlaying);

            // The spawn tracking lists are replaced, so entries from any earlier preparation are
            // dropped.
            _petsSpawned = new List<PetController>();
            animalsSpawned = new List<AnimalController>();
            vehiclesSpawned = new List<VehicleLandController>();

            _listOfAllPropsCreated = new List<GameObject>();

            if (IsMultiplayer) Debug.Log("Preparing multiplayer game...");
            else Debug.Log("Preparing single player game...");

            yield return CoroutineLongWait;

            // A new game starts at the island, spawn 0, and writes that into the world save. A
            // loaded game sets the same values in memory only and leaves the save untouched.
            if (!PlayerManager.Instance.IsLoadingSavedGame) {
                lastWorldScenePoint = WorldScenesAndPoints.PlayerIsland;
                lastSpawnId = 0;

                GetSavedDataWorld.SetWorldPointSaved = lastWorldScenePoint;
                GetSavedDataWorld.SetPlayerSpawnPointId = lastSpawnId;
            }
            else {
                yield return new WaitForFixedUpdate();
                lastWorldScenePoint = WorldScenesAndPoints.PlayerIsland;
                lastSpawnId = 0;
            }
            // The date is loaded before the sub map and the props.
            timeWeatherManager.LoadDateFirst();

            #region KICKSTARTER
            Debug.Log("Checking KickStarter pledges...");
            KickStarterPrepare();
            #endregion

            playerHud.SceneLoadingToggle(true, Language_GetTextById("loading_terrain"));
            yield return new WaitForFixedUpdate();

            //3) GENERATE MAIN ISLAND WORLD AND ITEMS
            int pointInWorld = (int)lastWorldScenePoint;

            yield return StartCoroutine(Game_LoadSubMap(lastWorldScenePoint));

            // Polls at the long wait until islandInteriorsLoaded becomes true. Nothing in this
            // method sets it, and the loop is skipped only when the sub map is disabled.
            while (!islandInteriorsLoaded && !_doNotLoadSubmap) {
                yield return CoroutineLongWait;
            }

            if (!PlayerManager.Instance.IsLoadingSavedGame) {
                Debug.Log("GameManager: Starting a new game...");
            }
            else {
                Debug.Log("GameManager: Loading a saved game...");
                playerHud.SceneLoadingToggle(true, Language_GetTextById("loading_savedData"));
            }

            if (IsMultiplayer) {
                SetGameState(GameState.Online_PreparingGame);
            }

            // Props are skipped only in the editor with the debug flag set; a build always loads
            // them.
            if (!_doNotLoadAnyProps || !Application.isEditor) {
                yield return StartCoroutine(Game_PrepareLoadSavedProps());
            }
            else {
                Debug.Log("Skipping props to load... (DEBUG ONLY)");
            }

            yield return new WaitForFixedUpdate();

            // The player-owned prop and animal parents are activated only after the saved props
            // exist.
            parentForObjsByPlayer.gameObject.SetActive(true);
            parentForAnimalsByPlayer.gameObject.SetActive(true);

            playerHud.SceneLoadingToggle(true, Language_GetTextById("loading_player"));

            //3) CREATE PLAYER OR SEND MSG TO OTHER PLAYER FOR WAITING
            GameObject plObj;
            Vector3 plPos;

            // Online, the master client spawns at place 0 and the other player at place 1.
            // Offline, a loaded game also uses place 0, while a new game uses the spawn list
            // entry.
            if (IsMultiplayer) {
                Debug.Log("Creating an online player character...");

                plPos = _multiplayerSpawnPlaces[Online_IsMasterClient ? 0 : 1].position;
                plObj = Online_SpawnPlayer(plPos);
            }
            else {
                Debug.Log("Creating a single player character...");

                if (PlayerManager.Instance.IsLoadingSavedGame) {
                    plPos = _multiplayerSpawnPlaces[0].position;
                }
                else {
                    plPos = playerSpawnList[pointInWorld].SpawnPointsTransform[lastSpawnId].position;
                }

                plObj = CreateLocalPlayer(playerPrefab, plPos, Quaternion.identity);
            }

            // The handler and controller are read from the spawned object, so the player prefab
            // must carry both components.
            playerCharacterHandler = plObj.GetComponent<CharacterHandler>();

            localPlayerController = plObj.GetComponent<PlayerController>();
            _localPlayerTransform = localPlayerController.transform;

            playerCharacterData = GetSavedDataPlayer.GetCharacterData;
            PlayerSetControlled();

            yield return new WaitForFixedUpdate();

            PlayerUpdateIfUsingAccessoryForHealth();

            // Weather assets are moved under the player's weather parent so they follow the
            // player.
            timeWeatherManager.WeatherMoveAssetsToPlayer(localPlayerController.GetWeatherAssetsParent());
            UpdateCharacterGraphics();

            //5) LOAD LIGHT SYSTEM ON PLAYER
            playerHud.SceneLoadingToggle(true, Language_GetTextById("loading_weather"));
            timeWeatherManager.LoadSystem();

            // Online sessions always use outdoor lighting. Offline, the ambient type comes from
            // the spawn entry.
            if (IsMultiplayer) {
                timeWeatherManager.IndoorSceneToggle(SceneAmbientType.Outdoor);
            }
            else {
                timeWeatherManager.IndoorSceneToggle(playerSpawnList[pointInWorld].SpawnSceneAmbientType[lastSpawnId]);
            }

            yield return new WaitForFixedUpdate();

            //6) LOAD NPC SYSTEM
            npcManager.NpcPrepare();

            //8) DATE, HOUR, TIME
            timeWeatherManager.UpdateDateAndHourUi();

            //9) SET AUDIO SETTINGS
            lastSceneAmbientType = playerSpawnList[pointInWorld].SpawnSceneAmbientType[lastSpawnId];

            // Outdoors, the day or night music is chosen. Other ambient types get their own audio
            // setup.
            if (lastSceneAmbientType == SceneAmbientType.Outdoor) {
                Game_AudioMusicDayNightSet();
            }
            else {
                Game_AudioAdjustBySceneType(lastSceneAmbientType);
            }

            //10) QUEST, INVENTORY e MESSAGES, SKILLS
            QuestManager.Instance.CheckAllQuests(GetSavedDataWorld);

            UpdateQuestHud();
            UpdateInventoryHud();
            UpdateMessagesHud();
            UpdatePlayerHudFrequently();
            UpdateSkillsHud();
            // Waits at the long wait until questManagerInitialCheck is set. Nothing in this method
            // sets it.
            while (!questManagerInitialCheck) {
                yield return CoroutineLongWait;
            }

            localPlayerController.ItemRemoveEquippedOnHands();

            //11) QUEST TO BE INSPECTED IF IS STARTING A NEW GAME
            if (!PlayerManager.Instance.IsLoadingSavedGame && !IsMultiplayer) {
                StartCoroutine(PlayerExecutingAction(7f));

                playerCharacterHandler.SetCharacterInteraction(CharacterInteraction.IntroAnimation);
                playerCharacterHandler.RotateCustomGraphics(new Vector3(0f, 90f, 0f));

                Invoke("Game_PrepareFinishIntro", 7f);
                playerHud.MiniMapToggle(false);
            }
            else {
                // Online, the initial world sync starts without being awaited. Offline, the game
                // becomes playable at once. Both branches then point the mini map at the player
                // and show it only outdoors.
                if (IsMultiplayer) {
                    StartCoroutine(Online_SyncInitialWorld());
                }
                else {
                    SetGameState(GameState.Playing); //HERE OFFLINE GAME
                }

                miniMapCam.SetTarget(localPlayerController.transform);
                playerHud.MiniMapToggle(lastSceneAmbientType == SceneAmbientType.Outdoor);
            }

            playerCharacterData.SortInventoryItems();

            #region Props terrain texture
            // In a build the terrain texture pass always runs, and in the editor it is skipped
            // only when the sub map is disabled. It runs in parallel without being awaited.
            if (!_doNotLoadSubmap || !Application.isEditor) {
                StartCoroutine(Game_LoadPropsTerrainTexture());
            }
            #endregion

            yield return new WaitForFixedUpdate();

            // If quest 0 is complete, the story is marked as completed for this session.
            if (Quest_CheckIfHasQuestCompleted(0)) {
                _storyCompletedInGame = true;
            }

            #region Localization
            playerHud.SceneLoadingToggle(true, Language_GetTextById("loading_finishing"));

            yield return new WaitForFixedUpdate();

            //ADD BOAT AND BOAT POSITIONS
            VehicleLoadPlayerBoat();
            VehicleBoatIslandReposition();

            //Check
            _gameEventsManager.CheckGameLetters();
            _gameEventsManager.CheckGameEvents();

            _autoCheckPastBugs.SolvePastBugs();

            StaffUpdateAllJobActions();

            Online_UpdateDebugUi();
            Pedestal_CheckIfCollectedAll();

            // The main menu's temporary character is set from the saved character data.
            _mainMenu.SetTemporaryCharacter(GetSavedDataPlayer.GetCharacterData);

            // OnGameReadyToPlay is raised before the loading screen closes.
            OnGameReadyToPlay?.Invoke();
            #endregion

            // && binds tighter than ||, so the test is (no skip flags) or (not editor). Builds
            // always close the loading screen after 4 seconds. In the editor, either debug skip
            // closes it at once.
            if (!_doNotLoadSubmap && !_doNotLoadAnyProps || !Application.isEditor) {
                Invoke("Game_CloseLoadingScene", 4f);
            }
            else {
                Game_CloseLoadingScene();
            }

            #region Resett quick slots and set first quick slot item being used
            // If any quick slot is assigned, the first quick slot item is made active.
            if (playerCharacterData.GetIfThereIsAnyQuickSlots()) {
                ItemSaveData itmTemp = playerCharacterData.GetFirstQuickSlotItem();
                QuickSlotToggle(itmTemp.GetQuickSlot);
            }
            #endregion
        }

        private void Game_CloseLoadingScene()
        {
            playerHud.SceneLoadingToggle(false, "");
        }

        /// <summary>
        /// Recreates everything stored in the world save in this order: props, pets, animals,
        /// vehicles, staff. It yields on fixed updates between items to spread the work over
        /// several frames.
        /// </summary>
        IEnumerator Game_PrepareLoadSavedProps()
        {
            _listOfTempCreatedProps = new List<InteractionHandler>();

            #region Remove setted IDs

            // i holds the letter count and j walks it. For each letter, the saved prop returned
            // for its PropIdReference is removed before the creation loop, so that prop is not
            // instantiated below.
            for (int i = _gameEventsManager.GetQuantityOfLetters, j = 0; j < i; j++) {
                MessageData mTemp = _gameEventsManager.GetMessageDataById(j);
                PropSaveData p = GetSavedDataWorld.GetPropByPrefabId(mTemp.PropIdReference);

                if (p != null) {
                    GetSavedDataWorld.RemoveCreatedProp(p.GetOwnedId);
                }
            }
            #endregion

            #region Tilemaps of Interactables
            // The count is read once; the list is not changed inside the loop.
            int propListCount = GetSavedDataWorld.GetListOfPropsCreated.Count;

            // The counter is incremented before the check, so the loop yields after every 21 props
            // and then resets to 0.
            int lifeLimit = 0;

            for (int i = 0; i < propListCount; i++) {
                int pTemp = GetSavedDataWorld.GetListOfPropsCreated[i].GetPrefabId;
                int ownedId = GetSavedDataWorld.GetListOfPropsCreated[i].GetOwnedId;
                Vector3 propPos = GetSavedDataWorld.GetListOfPropsCreated[i].GetPosition();
                Quaternion propRot = GetSavedDataWorld.GetListOfPropsCreated[i].GetRotation();

                // Position and rotation are passed at creation, and the saved scale is applied
                // afterwards.
                GameObject propObj = CreateObjectProp(pTemp, propPos, propRot, ownedId);
                propObj.transform.localScale = GetSavedDataWorld.GetListOfPropsCreated[i].GetSize();

                InteractionHandler interactionHandler = propObj.GetComponent<InteractionHandler>();
                // Props without an InteractionHandler are still created but get no ownership data
                // and are not tracked in the list.
                if (interactionHandler != null) {
                    interactionHandler.SetOwnedByPlayer(GetSavedDataWorld.GetListOfPropsCreated[i]);
                    _listOfTempCreatedProps.Add(interactionHandler);
                }

                lifeLimit++;
                if (lifeLimit > 20) {
                    yield return new WaitForFixedUpdate();
                    lifeLimit = 0;
                }
            }
            #endregion

            #region Create pets
            // The pet type id, cast to int, indexes both CreatePet and the pets data list. One pet
            // is created per fixed update.
            int petsLen = GetSavedDataWorld.GetPetList.Count;
            for (int i = 0; i < petsLen; i++) {
                int petIndex = (int)GetSavedDataWorld.GetPetList[i].GetPetTypeId;
                Vector3 petPosition = GetSavedDataWorld.GetPetList[i].GetPosition();
                Vector3 petHome = GetSavedDataWorld.GetPetList[i].GetHomePosition();

                GameObject petObj = CreatePet(petIndex, petPosition, Quaternion.identity);

                //SETUP PET
                PetController aCtrl = petObj.GetComponent<PetController>();
                aCtrl.SetupPet(_petsManager.GetPetDataList[petIndex], GetSavedDataWorld.GetPetList[i], petHome);

                _petsSpawned.Add(aCtrl);
                yield return new WaitForFixedUpdate();
            }
            #endregion

            #region Create animals
            // The animal id, cast to int, indexes both CreateAnimal and the animal data list. One
            // animal is created per fixed update.
            int animalLen = GetSavedDataWorld.GetAnimalList.Count;
            for (int i = 0; i < animalLen; i++) {
                int animIndex = (int)GetSavedDataWorld.GetAnimalList[i].GetAnimalId;
                Vector3 animPosition = GetSavedDataWorld.GetAnimalList[i].GetPosition();
                Vector3 animHome = GetSavedDataWorld.GetAnimalList[i].GetHomePosition();

                GameObject animalObj = CreateAnimal(animIndex, animPosition, Quaternion.identity);

                //SETUP ANIMAL
                AnimalController aCtrl = animalObj.GetComponent<AnimalController>();
                aCtrl.SetupAnimal(creaturesManager.GetAnimalDataList[animIndex], GetSavedDataWorld.GetAnimalList[i], animHome);

                animalsSpawned.Add(aCtrl);
                yield return new WaitForFixedUpdate();
            }
            #endregion

            #region Create vehicles
            // Air balloons are not recreated here. The prefab index is the first entry in
            // vehiclesList with the saved type, and an unknown type is logged and skipped. Every
            // vehicle spawns turned 40 degrees on Y, not with any saved rotation.
            int vehilceLen = GetSavedDataWorld.GetVehiclesLandList.Count;
            for (int i = 0; i < vehilceLen; i++) {
                VehicleSaveData vSave = GetSavedDataWorld.GetVehiclesLandList[i];
                if (vSave.GetVehicleType == VehicleType.AIR_BALLOON) { continue; }

                int aId = -1;
                for (int x = 0; x < vehiclesList.Length; x++) {
                    if (vehiclesList[x].GetVehicleType == vSave.GetVehicleType) {
                        aId = x;
                        break;
                    }
                }

                if (aId == -1) {
                    Debug.Log("ERROR: wrong vehicle ID to create from loading!");
                    continue;
                }

                Vector3 vPos = vSave.GetPosition;
                Quaternion aDir = Quaternion.Euler(0f, 40f, 0f);
                GameObject vObj = CreateLandVehicle(aId, vPos, aDir);

                VehicleLandController vCtrl = vObj.GetComponent<VehicleLandController>();
                vCtrl.PrepareVehicle(vSave);
                vehiclesSpawned.Add(vCtrl);

                yield return new WaitForFixedUpdate();
            }
            #endregion

            #region Create staff
            // A save without a staff list gets one prepared before the count is read.
            if (GetSavedDataWorld.GetListOfStaffHired == null) {
                GetSavedDataWorld.StaffSystem_PrepareStaff();
            }

            int staffLen = GetSavedDataWorld.GetListOfStaffHired.Count;
            for (int i = 0; i < staffLen; i++) {
                StaffDataSave staffSave = GetSavedDataWorld.GetListOfStaffHired[i];
                int sIndex = (int)staffSave.GetStaffType;

                int propHouseId = staffSave.GetPropHouseId;
                // A staff member with home id -1 is still created, but at the world origin.
                if (propHouseId == -1) {
                    Debug.Log("ERROR: home id is invalid!");
                    GameObject staffObj = CreateStaffPrefab(sIndex, Vector3.zero, Quaternion.identity);
                    staffObj.GetComponent<StaffController>().SetupStaff(staffSave);
                }
                else {
                    // Otherwise the home prop is looked up by its unique id, and the staff member
                    // spawns at that prop's staff home position.
                    PropSaveData propSaveData = GetSavedDataWorld.GetPropByUniqueId(propHouseId);

                    GameObject staffObj = CreateStaffPrefab(sIndex, propSaveData.GetStaffHomePosition(), Quaternion.identity);
                    staffObj.GetComponent<StaffController>().SetupStaff(staffSave);
                    Debug.Log("GameManager: staff loaded: " + staffObj.name);
                }

                yield return new WaitForFixedUpdate();
            }
            #endregion

            // One more fixed update passes before control returns to Game_Prepare.
            yield return new WaitForFixedUpdate();
        }
    }
}
