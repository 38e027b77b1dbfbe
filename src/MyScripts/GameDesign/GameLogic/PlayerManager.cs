/*
 * Holds the active player and world save data as a singleton, builds new games, reads and writes
 * the binary save files for each slot, and keeps the quest lists stored in the world data. Start
 * creates empty active data, plus one empty single-player and one empty multiplayer cache entry
 * for each save slot. LoadProfiles fills those caches from disk, SetSaveSlot copies one slot's
 * cache into the active data, and SaveGame writes the active data back to disk.
 * PrepareNewGameProps works on the character and world stored by SetupNewGamePlayer.
 * PrepareExtraGameProps spawns props added in later versions and runs fixes that depend on the
 * save's version from GetVersionAsInt. The quest methods change the world's quest list and its
 * open-quest waiting list in place.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Rewired;
using Rewired.Data;
using MyScripts.GameCore;
using MyScripts.Utilities;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Survives scene loads as a single instance, so the save data it holds carries from the menu
    /// into the game scenes.
    /// </summary>
    public class PlayerManager : JokerBehaviour
    {
        [Header("======== DEBUG")]
        [Tooltip("Mark this if you are starting your game from Map Global.")]
        [SerializeField] bool startingGameFromMapGlobal = false;

        [Tooltip("Start multiplayer game from map global. ONLY for development, disable before building the game.")]   
        [SerializeField] bool startMultiplayerGameFromGlobal = false;

        [Tooltip("This should be changed automatically in Main Menu, but do it manually to test in Global Map scene.")]
        [SerializeField] bool loadSavedGame = false;

        /// <summary>
        /// Zero means the version has not been worked out yet. GetVersionAsInt computes it on
        /// demand from the active player data and caches it here. SetupNewGamePlayer and
        /// SetSaveSlot reset it to zero so that the next read uses the new data.
        /// </summary>
        [ReadOnly][SerializeField] private int _definedGameVersion = 0; // Use this method: DefineGameVersion() to get it, it will setup automatically if it is not

        /// <summary>
        /// Each version threshold below is compared with GetVersionAsInt, which joins the parts of
        /// a version string into one integer. For example, "1.1.40" becomes 1140. A save from an
        /// older version than a threshold gets the matching fix.
        /// </summary>
        [Header("======== FIX - NEW TUTORIAL")]
        [Tooltip("Add staff system for old saved games.")]
        [SerializeField] private int _newTutorialBaseVersion = 1140;

        [Header("======== BUG FIX - Missing props")]
        [Tooltip("It will look for this prop in saved player props, there was a mistake did and players who started the game in v0.19.0 or .1 did have receive the extra props in new game.")]
        [SerializeField] private int _missingPropsById = 58; // Item reference
        /// <summary>
        /// Used together with _missingPropsById. A save older than this whose world holds no prop
        /// with that prefab id gets every extra prop list spawned again.
        /// </summary>
        [SerializeField] private int _missingPropsVersion = 192; // The game version when the fix was applied

        [Header("======== BUG FIX - STAFF SYSTEM Fix")]
        [Tooltip("Add staff system for old saved games (before v0.19.3)")]
        [SerializeField] private bool _addStaffForOldSaves = true;
        /// <summary>
        /// Compared in StaffSystemFixOldSaves, and only while _addStaffForOldSaves is true.
        /// </summary>
        [SerializeField] private int _staffSystemBaseVersion = 193;

        /// <summary>
        /// Saves older than _petsReviewVersion have their world pet list reset by
        /// ReviewPetsForOldSaves.
        /// </summary>
        [Header("======== REVIEW FIX PETS")]
        [SerializeField] private int _petsReviewVersion = 1211;

        /// <summary>
        /// savedDataPlayer and savedDataWorld are the active data that all gameplay getters, quest
        /// methods and SaveGame work on. LoadGame, DeleteProfile, SetWorldDataDirectly and the
        /// new-game setup replace them.
        /// </summary>
        [Header("======== SETUP")]
        [SerializeField] SaveDataPlayer savedDataPlayer = null;
        [SerializeField] SaveDataWorld savedDataWorld = null;

        /// <summary>
        /// Indexes saveFiles and the cache arrays. It is also used by the path helpers that take no
        /// slot argument, by DeleteProfile and by SaveGame.
        /// </summary>
        [Tooltip("Save slot used for saving and loading a game.")]
        [SerializeField] int saveSlotSelected = 0;

        [Tooltip("What is the date players needs to start?")]
        [SerializeField] DateData startingGameDate = null;

        [Tooltip("Items to start a new game (it will auto add to the character in a new game).")]
        [SerializeField] ItemData[] startingItems = null;

        [Tooltip("Amount of coins (money in-game) the player starts with.")]
        [SerializeField] int startingCoins = 200;

        [Tooltip("All props that the player will start with, for Single player. Only for new games.")]
        [SerializeField] GameObject _startingPropsForAllPlayers = null;

        [Tooltip("All props that the player will start with, for Multiplayer. Only for new games.")]
        [SerializeField] GameObject _startingPropsForMultiplayer = null;

        [Tooltip("All props that the player will start with, for Multiplayer. Only for new games.")]
        [SerializeField] StartingExtraProps[] _startingAdditionalProps = null;

        [Header("======== SAVE DATA")]
        [Tooltip("The world extension name for each player profile.")]
        [SerializeField][ReadOnly] string _worldExtensionName = "World_";

        [Tooltip("Save files for single player, multiplayer and worlds.")]
        [SerializeField] SaveFileStructure[] saveFiles = null;

        /// <summary>
        /// Loaded saves are resized to this count by ReDoStatsAmount in ProfileReloadSomeData, so
        /// raising it does not break old saves.
        /// </summary>
        [Tooltip("If this is changed (for more), the game will fix the array amount :)")]
        [SerializeField][ReadOnly] int numberOfPlayerStats = 16;

        [Tooltip("WARNING: If this is changed, a new game needs to be created by the player.")]
        [SerializeField][ReadOnly] int numberOfBuffers = 6;

        [Tooltip("WARNING: If this is changed, a new game needs to be created by the player.")]
        [SerializeField][ReadOnly] int numberOfSkills = 10;

        /// <summary>
        /// Both XP values are passed into every new SaveDataPlayer. ProfileReloadSomeData also
        /// applies them again to each loaded character, so changing them affects existing saves.
        /// </summary>
        [Tooltip("XP required for player to go to next level, multiplied per level. Saved games are affected if you change this, so it can be used to game polishing.")]
        [SerializeField] int xpCharacterPerLevel = 500;

        [Tooltip("XP required for player to go to next SKILL level, multiplied per level. Saved games are affected if you change this, so it can be used to game polishing. Also, first level ONLY is now 50% less, set in CharacterData, to make it easier for players.")]
        [SerializeField] int xpSkillPerLevel = 100;

        /// <summary>
        /// The four cache arrays have one entry per saveFiles slot, created in Start. An entry
        /// whose name is empty counts as "no save" in LoadGame.
        /// </summary>
        [Tooltip("Temporary single player saved data (loaded)")]
        [SerializeField] SaveDataPlayer[] tempSpSavedPlayerData = null;

        [Tooltip("Temporary single player saved world data (loaded)")]
        [SerializeField] SaveDataWorld[] tempSpSavedWorldData = null;

        [Tooltip("Temporary multiplayer saved data (loaded)")]
        [SerializeField] SaveDataPlayer[] tempMpSavedPlayerData = null;

        [Tooltip("Temporary multiplayer saved world data (loaded)")]
        [SerializeField] SaveDataWorld[] tempMpSavedWorldData = null;

        /// <summary>
        /// Days granted to an open quest when it is added or reopened in QuestAddOrUpdate.
        /// </summary>
        [Tooltip("How many days needed to complete open quests?")]
        [SerializeField] int daysToCompleteOpenQuests = 3;

        [Header("======== MISC DATA")]
        [SerializeField] Color[] colorFullOptions = null;

        //
        // Properties
        //
        public static PlayerManager Instance { get; private set; }

        public bool IsStartingGameFromMapGlobal
        {
            get {
                return startingGameFromMapGlobal;
            }
        }

        public bool IsStartingMultiplayerGameFromGlobal
        {
            get
            {
                return startMultiplayerGameFromGlobal;
            }
        }

        public int GetSaveSlotSelected
        {
            get
            {
                return saveSlotSelected;
            }
        }

        void NewTutorialFix()
        {
            Debug.Log("Checking fix for new tutorial for old saves...");

            // GetVersionAsInt returns the version the save was first created with, so this fix
            // applies only to saves started before _newTutorialBaseVersion.
            if (GetVersionAsInt() < _newTutorialBaseVersion)
            {
                Debug.Log("New tutorial fixed for a save from " + GetVersionAsInt());
                GetSavedDataWorld.ResetNewTutorials();
            }
        }

        void StaffSystemFixOldSaves()
        {
            if (!_addStaffForOldSaves)
                return;

            Debug.Log("Checking fix for staff system for old saves...");

            if (GetVersionAsInt() < _staffSystemBaseVersion)
            {
                Debug.Log("Fixed Staff system for a save from " + GetVersionAsInt());
                GetSavedDataWorld.StaffSystem_PrepareStaff();
            }
        }

        void ReviewMissingProps()
        {
            Debug.Log("BUG Check: checking missing props...");

            // With the defaults, a save reported as 191 or lower qualifies, for example "0.19.1"
            // gives 191. It is fixed only if prop 58 is absent from the world.
            if (GetVersionAsInt() < _missingPropsVersion)
            {
                // Check if the prop exists but WAS NOT spawned
                if (GetSavedDataWorld.GetPropByPrefabId(_missingPropsById) == null)
                {
                    Debug.Log("Fixing missing props bug - creating props now...");
                    // The coroutine is started but not yielded on, so PrepareExtraGameProps goes
                    // on to the other fixes while these props spawn. forceSpawn makes
                    // LoadExtraGameProps spawn every extra list, whatever version each list
                    // requires.
                    StartCoroutine(LoadExtraGameProps(GetVersionAsInt(), true));
                }
            }
        }
        
        public void ReviewPetsForOldSaves()
        {
            Debug.Log("REVIEW Check: checking pets for old saves (" + GetVersionAsInt() + " : " + _petsReviewVersion);

            // ResetPetList runs for any save whose version is below _petsReviewVersion, at every
            // call, because nothing here records that it has already run.
            if (GetVersionAsInt() < _petsReviewVersion)
            {
                GetSavedDataWorld.ResetPetList();
            }
        }

        private void Awake()
        {
            // Check to make sure that there are no other instances of the player manager
            if (Instance != null)
            {
                // A second PlayerManager, for example one in a scene that is loaded again, removes
                // its own object so that Instance stays the first one.
                Destroy(gameObject);
                return;
            }

            // Establish the instance, make sure this object is not destroyed when changing levels.
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            // This must run before any path helper builds a file name, because the helpers read
            // the names stored in saveFiles.
            if (IsGameDemo)
            {
                // Games Demos has a different save names
                for (int x = 0; x < saveFiles.Length; x++)
                {
                    saveFiles[x].UpdateToGameDemoNames();
                }    
            }

            // Starting a game to test the active saved data
            savedDataPlayer = GetEmptySavedPlayerData();
            savedDataWorld = GetEmptySavedWorldData();

            // Lets load all files, then, we will set the active ones based on the chosen option in profile
            tempSpSavedPlayerData = new SaveDataPlayer[saveFiles.Length];
            tempSpSavedWorldData = new SaveDataWorld[saveFiles.Length];
            tempMpSavedPlayerData = new SaveDataPlayer[saveFiles.Length];
            tempMpSavedWorldData = new SaveDataWorld[saveFiles.Length];

            for (int x = 0; x < saveFiles.Length; x++)
            {
                tempSpSavedPlayerData[x] = GetEmptySavedPlayerData();
                tempSpSavedWorldData[x] = GetEmptySavedWorldData();

                tempMpSavedPlayerData[x] = GetEmptySavedPlayerData();
                tempMpSavedWorldData[x] = GetEmptySavedWorldData();
            }
        }

        SaveDataPlayer GetEmptySavedPlayerData()
        {
            // Fresh player data is stamped with the running game version and with this manager's
            // counts and XP settings.
            return new SaveDataPlayer(CoreManager.Instance.GameVersionTxt, numberOfPlayerStats, numberOfSkills, numberOfBuffers, xpCharacterPerLevel, xpSkillPerLevel);
        }

        SaveDataWorld GetEmptySavedWorldData()
        {
            // The arguments are the same two flags SetupNewGamePlayer passes as tutorialOn and
            // isGamePlus: tutorial on, not game plus.
            return new SaveDataWorld(true, false);
        }

        public void SetupNewGamePlayer(CharacterData playerCharacter, GameMode gameMode, bool tutorialOn, bool isGamePlus, string propertyName, string townName, string regionName)
        {
            // Resetting the cache makes GetVersionAsInt read the version from the new player data
            // just below.
            _definedGameVersion = 0;
            savedDataPlayer = new SaveDataPlayer(CoreManager.Instance.GameVersionTxt, numberOfPlayerStats, numberOfSkills, numberOfBuffers, xpCharacterPerLevel, xpSkillPerLevel)
            {
                SetPlayerDataName = playerCharacter.GetCharacterName
            };

            savedDataWorld = new SaveDataWorld(tutorialOn, isGamePlus)
            {
                SetWorldDataName = _worldExtensionName + playerCharacter.GetCharacterName,
                SetGameModeProfile = gameMode,
                SetPropertyName = propertyName,
                SetTownName = townName,
                SetRegionName = regionName
            };

            // Setup starting skill points
            Debug.Log("Set new game starting skill points...");
            // Infancy values 0 to 4 each give two skills one full skill level of XP
            // (xpSkillPerLevel). Any other value, including negatives, takes the last branch. The
            // XP is added to the passed character, which is then stored in the player data at the
            // end.
            if (playerCharacter.GetInfancy == 0)
            {
                // Farmer duo
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Farming);
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Mining);
            }
            else if (playerCharacter.GetInfancy == 1)
            {
                // Camper survivor duo
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Foraging);
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Combat);
            }
            else if (playerCharacter.GetInfancy == 2)
            {
                // Fisherman chef duo
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Cooking);
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Fishing);
            }
            else if (playerCharacter.GetInfancy == 3)
            {
                // Tour guide duo
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Exploration);
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Social);
            }
            else if (playerCharacter.GetInfancy == 4)
            {
                // Maker duo
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Crafting);
                playerCharacter.AddXpPoint(xpSkillPerLevel, SkillType.Electronics);
            }
            else
            {
                // Gifted duo
                int giftedAmount = (int)Mathf.Round((float)(xpSkillPerLevel / 3));
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Farming);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Mining);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Foraging);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Combat);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Cooking);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Fishing);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Exploration);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Social);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Crafting);
                playerCharacter.AddXpPoint(giftedAmount, SkillType.Electronics);
            }

            // The character is stored only after its starting XP has been added, so the saved data
            // includes that XP.
            savedDataPlayer.SetCharacterData = playerCharacter;
        }

        // Props are like: items on the floor (not exactly props, but objects that cannot be picked up or some object with specific behaviours)
        public System.Collections.IEnumerator PrepareNewGameProps(bool isOnline)
        {
            // Spawning runs in this order: shared props, then multiplayer props when online, then
            // starting items, then coins. Each prop and item takes the next unique id from the
            // active world data. Coins are set rather than added, so they end at exactly
            // startingCoins.
            Debug.Log("Creating new game props...");

            // starting props for all players! (without online mode)
            yield return new WaitForFixedUpdate();
            yield return StartCoroutine(Game_PrepareStartingProps(_startingPropsForAllPlayers, startingGameDate));

            // starting props for online mode
            if (isOnline)
            {
                yield return new WaitForFixedUpdate();
                yield return StartCoroutine(Game_PrepareStartingProps(_startingPropsForMultiplayer, startingGameDate));
            }

            // starting items - only new games start with items WARNING: extra props should not be player owned (if it is an item, count as an overwhelm of items for the player), they are already set inside the world.
            for (int x = 0; x < startingItems.Length; x++)
            {
                // Each starting item is a quantity of 1, dated with the starting game date and
                // given the item's base resistance.
                ItemSaveData prepareItemToSave = ItemCopyFromReference(savedDataWorld.GetUniqueItemIdAndSetNext(), startingItems[x], 1, startingGameDate, startingItems[x].GetBaseResistance);
                savedDataPlayer.GetCharacterData.AddNewItem(startingItems[x], 1, prepareItemToSave);
            }

            savedDataPlayer.GetCharacterData.SetCoins = startingCoins;
        }

        public System.Collections.IEnumerator PrepareExtraGameProps()
        {
            // A new game whose player data was just created reports the current build's version
            // here.
            int gameVersion = GetVersionAsInt();

            Debug.Log("Extra props, checking version " + gameVersion);

            // The extra props must finish spawning before the fixes below run, because
            // ReviewMissingProps looks up props in the world data.
            yield return StartCoroutine(LoadExtraGameProps(gameVersion, false));

            yield return new WaitForFixedUpdate();

            // These methods work fine for save compatibility:
            ReviewMissingProps();
            StaffSystemFixOldSaves();
            NewTutorialFix();
            ReviewPetsForOldSaves();
        }

        // Some props might be added after the game has launched, which is OK, we can use this method to load extra props (saved games will not miss it)
        System.Collections.IEnumerator LoadExtraGameProps(int gameVersionToCheck, bool forceSpawn)
        {
            // An extra prop list spawns in four cases: when forced, when this is not a loaded
            // game, when the version is negative, or when the save is older than the version the
            // list requires. For example, a save at 1140 spawns a list that requires 1211 and
            // skips one that requires 193. A new game therefore gets every list.
            for (int x = 0; x < _startingAdditionalProps.Length; x++)
            {
                // Each qualifying list finishes spawning before the next one starts, which keeps
                // the id counters in order.
                if (forceSpawn || !IsLoadingSavedGame || gameVersionToCheck < 0 || 
                    gameVersionToCheck < _startingAdditionalProps[x].GameVersionRequired)
                {
                    Debug.Log("Creating extra starting props, from version " + gameVersionToCheck + "...");
                    yield return StartCoroutine(Game_PrepareStartingProps(_startingAdditionalProps[x].PropList, startingGameDate));
                }
            }
            yield return new WaitForFixedUpdate();
        }

        /// <summary>
        /// Uses every InteractionHandler found on the root object and its children. Unity's default
        /// search skips inactive objects.
        /// </summary>
        System.Collections.IEnumerator Game_PrepareStartingProps(GameObject startingProps, DateData dateToSave)
        {
            // Game starting props (non-pick up items in the game as a start version, like: a pillow and blanket in the floor)
            InteractionHandler[] propsList = startingProps.GetComponentsInChildren<InteractionHandler>();

            for (int x = 0; x < propsList.Length; x++)
            {
                // Each handler gets a new owned-prop id from the world, a saved record built from
                // its prefab id, the date and its transform, and a link back to that record.
                int id = savedDataWorld.GetUniqueOwnedPropIdAndSetNext();
                PropSaveData prepareProp = savedDataWorld.AddNewCreatedProp(id, propsList[x].GetPrefabInstanceId, dateToSave, propsList[x].transform);
                propsList[x].SetOwnedByPlayer(prepareProp);

                // The storage check comes first, so props without storage never reach
                // IsTreasureChest.
                if (propsList[x].GetComponentStorage != null && propsList[x].GetComponentStorage.IsTreasureChest)
                {
                    // Check to see if theis es a treasure chest, if so-  set the Treasure ID for respective data
                    prepareProp.SetTreasureIdFrom(propsList[x].GetComponentStorage.GetTreasureIdDataToGet);
                }
            }

            yield return new WaitForFixedUpdate();
        }

        public int GetVersionAsInt()
        {
            // Computed only once per save. The value is never zero after DefineGameVersion, so
            // later calls return the cached number.
            if (_definedGameVersion == 0)
            {
                DefineGameVersion();
            }

            return _definedGameVersion;
        }

        void DefineGameVersion()
        {
            // Setups the version new game version fixes:
            string txtVersion = GetSavedDataPlayer.GetOriginalVersionSaved;
            // The parts are joined without dots: "0.19.3" gives "0193", then 193 after parsing.
            // Strings with fewer than three parts get 1000.
            string[] splits = txtVersion.Split('.');

            if (splits.Length < 3)
            {
                // Error, all versions must have at least 3 parts
                Debug.Log("ERROR version as int: version is wrong, it was checking - " + txtVersion);
                // 1000 is below the tutorial and pets thresholds but above the missing-props and
                // staff thresholds, so those first two fixes still run for such saves.
                _definedGameVersion = 1000;
                return;
            }

            string lastOne = "";

            for (int x = 0; x < splits.Length; x++)
            {
                lastOne += splits[x];
            }

            _definedGameVersion = int.Parse(lastOne);
        }

        //
        //     -- SAVE AND LOAD --
        //
        // -- WARNING: review DeleteProfile() and make sure each SaveDataPlayer and SaveDataWorld have their internal variables / information auto-reset --

        public void LoadProfiles()
        {
            // This method loads all save files
            bool makeCheckMp = false;

            // Single-player files are read first for each slot, then multiplayer files. A world
            // file is read only when that slot's player file exists. A file that fails to load is
            // replaced by empty data so the slot stays usable. When a world file is missing, the
            // cached world entry keeps its current contents.
            for (int x = 0; x < saveFiles.Length; x++)
            {
                // SP files
                string savePlayerpath = GetCurrentSavePlayerPath(x, makeCheckMp);
                string saveWorldpath = GetCurrentSaveWorldPath(x, makeCheckMp);

                // Load Player's profile data
                if (File.Exists(savePlayerpath))
                {
                    try
                    {
                        // SaveDataBinder is set as the formatter's Binder, which controls the
                        // types the file is resolved into while reading.
                        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
                        using FileStream dataPlayer = File.Open(savePlayerpath, FileMode.Open);

                        SaveDataPlayer saveCache = (SaveDataPlayer)formatter.Deserialize(dataPlayer);
                        dataPlayer.Close();

                        tempSpSavedPlayerData[x] = saveCache;
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("ERROR: SP Player file might be corrupted. \n" + ex);
                        tempSpSavedPlayerData[x] = GetEmptySavedPlayerData();
                    }

                    // Runs on the loaded data or on its empty replacement, so stat counts and XP
                    // settings always match this manager.
                    ProfileReloadSomeData(tempSpSavedPlayerData[x]);
                    
                    if (File.Exists(saveWorldpath))
                    {
                        try
                        {
                            BinaryFormatter formatterWorld = new BinaryFormatter { Binder = new SaveDataBinder() };
                            using FileStream dataWorld = File.Open(saveWorldpath, FileMode.Open);

                            SaveDataWorld saveCacheWorld = (SaveDataWorld)formatterWorld.Deserialize(dataWorld);
                            dataWorld.Close();

                            tempSpSavedWorldData[x] = saveCacheWorld;
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError("ERROR: SP World file might be corrupted. \n" + ex);
                            tempSpSavedWorldData[x] = GetEmptySavedWorldData();
                        }
                    }
                    else
                    {
                        // The name logged is whatever world data the cache already holds for this
                        // slot, usually the empty placeholder from Start.
                        Debug.LogError("ERROR: World NOT FOUND for SP" + tempSpSavedWorldData[x].GetWorldDataName); // Game files might be corrupted
                    }
                }

                // MP files
                string savePlayerPathMp = GetCurrentSavePlayerPath(x, true);
                string saveWorldPathMp = GetCurrentSaveWorldPath(x, true);

                // Load Player's profile data
                if (File.Exists(savePlayerPathMp))
                {
                    try
                    {
                        BinaryFormatter formatter2 = new BinaryFormatter { Binder = new SaveDataBinder() };
                        using FileStream dataPlayer2 = File.Open(savePlayerPathMp, FileMode.Open);

                        SaveDataPlayer saveCache2 = (SaveDataPlayer)formatter2.Deserialize(dataPlayer2);
                        dataPlayer2.Close();

                        tempMpSavedPlayerData[x] = saveCache2;
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError("ERROR: MP Player file might be corrupted. \n" + ex);
                        tempMpSavedPlayerData[x] = GetEmptySavedPlayerData();
                    }

                    ProfileReloadSomeData(tempMpSavedPlayerData[x]);
                    
                    if (File.Exists(saveWorldPathMp))
                    {
                        try
                        {
                            BinaryFormatter formatterWorld2 = new BinaryFormatter { Binder = new SaveDataBinder() };
                            using FileStream dataWorld2 = File.Open(saveWorldPathMp, FileMode.Open);

                            SaveDataWorld saveCacheWorld2 = (SaveDataWorld)formatterWorld2.Deserialize(dataWorld2);
                            dataWorld2.Close();

                            tempMpSavedWorldData[x] = saveCacheWorld2;
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError("ERROR: MP world file might be corrupted. \n" + ex);
                            tempMpSavedWorldData[x] = GetEmptySavedWorldData();
                        }
                    }
                    else
                    {
                        Debug.LogError("ERROR: World NOT FOUND for MP " + tempMpSavedWorldData[x].GetWorldDataName); // Game files might be corrupted
                    }
                }
            }
        }

        // These info must be prepared (for items, for example, to start have a fist instance of the character items, specially for old versions, this is PROBABLY not important if we consider the game is up to date and revised)
        void ProfileReloadSomeData(SaveDataPlayer svDataPlayer)
        {
            // Saved Files might have a different numbers (because the developer changed settings in inspector), this will fix it
            CharacterData playerCharacter = svDataPlayer.GetCharacterData;
            // Brings a save in line with the current inspector settings: the stat array length,
            // the XP per level, and the wear state of an equipped bag.
            svDataPlayer.ReDoStatsAmount(numberOfPlayerStats);
            playerCharacter.SetLevelXpPerLevelRequired(xpCharacterPerLevel, xpSkillPerLevel);

            // Lets also setup an added bag to the player, maybe deprecated
            ItemSaveData checkBag = playerCharacter.GetItemsInventory.Find(t => t.GetItemType == ItemType.Bag && t.IsEquippedInBody == true);
            // Only the first bag marked as equipped is handled. Its base power, cast to int, is
            // passed when the bag is worn again.
            if (checkBag != null)
            {
                ItemData originalBag = ItemManager.Instance.GetItemDataById(checkBag.GetItemDataId);

                if (originalBag == null)
                {
                    // Returning here leaves the stats and XP already updated and only skips the
                    // bag step.
                    Debug.LogError("ERROR: no item found to reload data in PlayerManager");
                    return;
                }

                playerCharacter.SetWearingItem(checkBag.GetUniqueSystemId, true, true, (int)originalBag.GetBasePower);
            }
        }

        public void SetSaveSlot(int nr)
        {
            // The version cache is cleared before LoadGame swaps in the slot's data, so later
            // version checks use that save.
            saveSlotSelected = nr;
            _definedGameVersion = 0;
            LoadGame(nr);
        }

        public void SaveGame(bool hostOwner)
        {
            // Save Slot is set from slot menu manager (or when loading) - ZERO uses a Dummy save
            BinaryFormatter formatter = new BinaryFormatter();
            // The player file always goes to the selected slot, and IsMultiplayer picks the
            // single-player or multiplayer name. File.Create overwrites any existing file.
            string savePath = GetCurrentSavePlayerPath(IsMultiplayer);
            FileStream data = File.Create(savePath);

            // Save last version:
            savedDataPlayer.SetLastVersionSaved = CoreManager.Instance.GameVersionTxt;

            // Saving csharp
            formatter.Serialize(data, savedDataPlayer);
            data.Close();

            // Only save world if is host
            if (hostOwner)
            {
                BinaryFormatter formatterWorld = new BinaryFormatter();
                string saveWorldPath = GetCurrentSaveWorldPath(IsMultiplayer);
                FileStream dataWorld = File.Create(saveWorldPath);

                // Saving csharp
                formatterWorld.Serialize(dataWorld, savedDataWorld);
                dataWorld.Close();
            }

            if (hostOwner)
            {
                Debug.Log("PLAYER AND WORLD SAVED - " + (IsMultiplayer ? "ONLINE" : "SP"));
            }
            else
            {
                Debug.Log("PLAYER SAVED! World can only be saved by the host.");
            }
        }

        void LoadGame(int slotNr)
        {
            // A new saved data test - active saved data (global map is responsible for loading a new file)
            if (IsMultiplayer == false)
            {
                // An empty name means the slot has no valid save, so fresh data is used instead of
                // the cached placeholder. The player and world are checked separately.
                if (string.IsNullOrEmpty(tempSpSavedPlayerData[slotNr].GetPlayerDataName))
                {
                    savedDataPlayer = GetEmptySavedPlayerData();
                }
                else
                {
                    savedDataPlayer = tempSpSavedPlayerData[slotNr];
                }

                if (string.IsNullOrEmpty(tempSpSavedWorldData[slotNr].GetWorldDataName))
                {
                    savedDataWorld = GetEmptySavedWorldData();
                }
                else
                {
                    savedDataWorld = tempSpSavedWorldData[slotNr];
                }

                return;
            }

            // Multiplayer
            if (string.IsNullOrEmpty(tempMpSavedPlayerData[slotNr].GetPlayerDataName))
            {
                savedDataPlayer = GetEmptySavedPlayerData();
            }
            else
            {
                savedDataPlayer = tempMpSavedPlayerData[slotNr];
            }

            if (string.IsNullOrEmpty(tempMpSavedWorldData[slotNr].GetWorldDataName))
            {
                savedDataWorld = GetEmptySavedWorldData();
            }
            else
            {
                savedDataWorld = tempMpSavedWorldData[slotNr];
            }
        }

        public void DeleteProfile()
        {
            //Preprare to Delete or override a new game player data (SaveSystem2 has some design issues for huge games) - so this is a very good option available inside the game)
            try
            {
                // The world file is deleted only when the player file existed and was deleted. A
                // slot with a world file but no player file keeps its world.
                if (File.Exists(GetCurrentSavePlayerPath(IsMultiplayer)))
                {
                    File.Delete(GetCurrentSavePlayerPath(IsMultiplayer));

                    // The active data and this slot's cache entry are reset together, so a later
                    // LoadGame on this slot also sees an empty profile.
                    savedDataPlayer = GetEmptySavedPlayerData();
                    if (IsMultiplayer)
                    {
                        tempMpSavedPlayerData[saveSlotSelected] = savedDataPlayer;
                    }
                    else
                    {
                        tempSpSavedPlayerData[saveSlotSelected] = savedDataPlayer;
                    }

                    Debug.Log("Player Profile deleted!");

                    // Now the world
                    if (File.Exists(GetCurrentSaveWorldPath(IsMultiplayer)))
                    {
                        File.Delete(GetCurrentSaveWorldPath(IsMultiplayer));

                        savedDataWorld = GetEmptySavedWorldData();
                        if (IsMultiplayer)
                        {
                            tempMpSavedWorldData[saveSlotSelected] = savedDataWorld;
                        }
                        else
                        {
                            tempSpSavedWorldData[saveSlotSelected] = savedDataWorld;
                        }

                        Debug.Log("WORLD Profile deleted!");
                    }
                    else
                    {
                        Debug.Log("Could not delete the world profile!");
                    }
                }
                else
                {
                    Debug.Log("Could not delete the player profile!");
                }
            }
            catch (IOException ex)
            {
                Debug.Log("ERROR deleting file: " + ex.Message);
            }
        }

        //
        //    METHODS
        //

        public SaveDataPlayer[] GetTempSpSavedPlayerData
        {
            // Arrays are returned by reference, so writing to an element changes that slot's cache
            // here as well.
            get
            {
                return tempSpSavedPlayerData;
            }
        }

        public SaveDataPlayer[] GetTempMpSavedPlayerData
        {
            get
            {
                return tempMpSavedPlayerData;
            }
        }

        public SaveDataWorld[] GetTempSpSavedWorldData
        {
            get
            {
                return tempSpSavedWorldData;
            }
        }

        public SaveDataWorld[] GetTempMpSavedWorldData
        {
            get
            {
                return tempMpSavedWorldData;
            }
        }

        public void SetWorldDataDirectly(SaveDataWorld tempWorld)
        {
            // Replaces only the active world. The slot caches and the files on disk are unchanged
            // until SaveGame or LoadGame runs.
            savedDataWorld = tempWorld;
            Debug.Log("New temporary world set: Property name: " + savedDataWorld.GetPropertyName);
        }

        public int GetNumberOfPlayerStats
        {
            get
            {
                return numberOfPlayerStats;
            }
        }

        public int GetNumberOfBuffers
        {
            get
            {
                return numberOfBuffers;
            }
        }

        public int GetNumberOfSkills
        {
            get
            {
                return numberOfSkills;
            }
        }

        public int GetXpCharacterPerLevel
        {
            get
            {
                return xpCharacterPerLevel;
            }
        }

        public int GetXpSkillPerLevel
        {
            get
            {
                return xpSkillPerLevel;
            }
        }

        public SaveDataPlayer GetSavedDataPlayer
        {
            get
            {
                return savedDataPlayer;
            }
        }

        public SaveDataWorld GetSavedDataWorld
        {
            get
            {
                return savedDataWorld;
            }
        }

        public bool IsLoadingSavedGame
        {
            get
            {
                return loadSavedGame;
            }
        }

        public Color[] GetColorFullOptions
        {
            get
            {
                return colorFullOptions;
            }
        }

        string GetCurrentSavePlayerPath(bool isOnline)
        {
            // Every path is persistentDataPath, then "/", then the name stored in saveFiles for
            // the slot. The overloads without a slot use saveSlotSelected.
            return Application.persistentDataPath + "/" + (isOnline == true ? saveFiles[saveSlotSelected].MultiplayerName : saveFiles[saveSlotSelected].SinglePlayerName);
        }

        string GetCurrentSavePlayerPath(int slotNr, bool isOnline)
        {
            return Application.persistentDataPath + "/" + (isOnline == true ? saveFiles[slotNr].MultiplayerName : saveFiles[slotNr].SinglePlayerName);
        }

        public string GetCurrentSavePlayerSlotName(bool isOnline)
        {
            // Returns only the file name, without the persistentDataPath prefix used by the path
            // helpers.
            return isOnline == false ? saveFiles[saveSlotSelected].SinglePlayerName : saveFiles[saveSlotSelected].MultiplayerName;
        }

        public string GetCurrentSaveWorldPath(bool isOnline)
        {
            return Application.persistentDataPath + "/" + (isOnline == true ? saveFiles[saveSlotSelected].WorldNameMp : saveFiles[saveSlotSelected].WorldNameSp);
        }

        string GetCurrentSaveWorldPath(int slotNr, bool isOnline)
        {
            return Application.persistentDataPath + "/" + (isOnline == true ? saveFiles[slotNr].WorldNameMp : saveFiles[slotNr].WorldNameSp);
        }

        public string GetCurrentSaveWorldSlotName(bool isOnline)
        {
            return isOnline == false ? saveFiles[saveSlotSelected].WorldNameSp : saveFiles[saveSlotSelected].WorldNameMp;
        }

        public string GetCurrentSaveWorldSlotName(int slotNr, bool isOnline)
        {
            return isOnline == false ? saveFiles[slotNr].WorldNameSp : saveFiles[slotNr].WorldNameMp;
        }

        public bool SetLoadingSavedGame {
            set {
                // Read by IsLoadingSavedGame, which decides in LoadExtraGameProps whether every
                // extra prop list spawns or only those newer than the save.
                loadSavedGame = value;
            }
        }

        public ItemSaveData ItemCopyFromReference(int uniqueId, ItemData refItem, int quantity, DateData dtCreated, float resistance)
        {
            // Copies the fields that identify the item from the reference data into a new save
            // record. The caller supplies the unique id, quantity, date and resistance.
            ItemSaveData itemSaveData = new ItemSaveData
            {
                SetAlias = refItem.GetLocalizationNameId,
                SetUniqueSystemId = uniqueId,
                SetItemDataId = refItem.GetItemDataId
            };
            itemSaveData.SetResistance(resistance);
            itemSaveData.SetQuantity = quantity;
            itemSaveData.SetItemType = refItem.GetItemType;
            itemSaveData.SetSubType = refItem.GetItemSubType;
            itemSaveData.SetDateCreated = dtCreated;
            itemSaveData.SetCanSpoil = refItem.CanSpoil;
            // Any item with a fish difficulty above zero is marked as a fish.
            itemSaveData.SetIsFish = refItem.GetFishDifficulty > 0f;
            itemSaveData.SetIsInsect = refItem.IsInsect;
            itemSaveData.SetIsWorm = refItem.IsWorm;
            return itemSaveData;
        }

        public void QuestAddOrUpdate(QuestData questToCheck, int phaseToCheck, bool openQuestFailed = false)
        {
            Debug.Log("PlayerManager: quest added or updated: " + questToCheck.GetQuestId);

            // Main quest: check if is to update, or to complete.
            for (int x = 0; x < savedDataWorld.GetQuestsList.Count; x++)
            {
                if (savedDataWorld.GetQuestsList[x].GetQuestId == questToCheck.GetQuestId)
                {
                    QuestSaveData currentQuestEntry = savedDataWorld.GetQuestsList[x];

                    if (questToCheck.GetQuestType == QuestType.OpenQuest)
                    {
                        // An open quest already stored and marked completed is reopened by a
                        // normal call. It starts again at the given phase, pinned, with a fresh
                        // day limit. Every other case closes it, including a completed quest
                        // reported as failed.
                        if (currentQuestEntry.IsCompleted == true && openQuestFailed == false) // The fail state will erase this open quest from the current saved game
                        {
                            // Open Quest: the quest has been completed, it can be re-run, so it will be opened again and set the id to some other than -1
                            currentQuestEntry.SetCompleted = false;
                            currentQuestEntry.SetPhaseRunning = phaseToCheck;
                            currentQuestEntry.SetPined(true);
                            currentQuestEntry.SetQuestType(QuestType.OpenQuest);
                            currentQuestEntry.SetDaysLeftToComplete(daysToCompleteOpenQuests);

                            Debug.Log("OPEN Quest " + questToCheck.name + " phase " + phaseToCheck + " opening again to play. Number of times finished: " + currentQuestEntry.GetTimesCompletedSameQuest);
                        }
                        else
                        {
                            // Open Quest: the player has completed the quest
                            currentQuestEntry.SetCompleted = true;
                            // A phase of -1 marks the open quest as closed. The completed or
                            // failed counter then records how the run ended.
                            currentQuestEntry.SetPhaseRunning = -1; // No quests are left open due a time limit
                            currentQuestEntry.SetPined(false);

                            if (openQuestFailed == false)
                            {
                                currentQuestEntry.AddTimesCompletedSameQuest();
                            }
                            else
                            {
                                currentQuestEntry.AddTimesFailedSameQuest();
                            }

                            Debug.Log("OPEN Quest " + questToCheck.name + " phase " + (phaseToCheck - 1) + " has been finished. [Completed: " + currentQuestEntry.GetTimesCompletedSameQuest + "], [Failed: " + currentQuestEntry.GetTimesFailedSameQuest + "]");
                        }

                        // This runs in both branches, so an open quest never stays in the waiting
                        // list once its entry has been updated.
                        OpenQuestRemoveFromWaitingList(questToCheck.GetQuestId);
                    }
                    else if (questToCheck.GetQuestPhases.Length - 1 == phaseToCheck)
                    {
                        currentQuestEntry.SetCompleted = true;
                        currentQuestEntry.SetPhaseRunning = phaseToCheck;
                        currentQuestEntry.SetPined(false);
                        Debug.Log("Quest " + questToCheck.name + " phase " + phaseToCheck + " has been finished.");
                    }
                    else
                    {
                        // QuestType.OpenQuest will not need this "update phase" because each quest type i.o has only 1 phase, when the quest started, we directly add the entry as completed.
                        currentQuestEntry.SetPhaseRunning = phaseToCheck;
                        Debug.Log("Quest " + questToCheck.name + " has been updated, phase " + phaseToCheck);
                    }

                    return;
                }
            }

            // This should normally NOT execute. It means the quest dialogue has exit without calling the next method OR it has checked nothing and auto-exit
            // The external script LevelDesign/QuestProgress might also have something wrong
            if (openQuestFailed == true)
            {
                // If it exit or failed and the player needed to be an accomplice and make the dialog to end - but it was a failed due dialog. 
                // If it didnt exist (normal flow) or if it doesnt exit waiting list (not normal flow, it was a fail dialog not done well), don't add anything
                if (questToCheck.GetQuestType == QuestType.OpenQuest)
                {
                    OpenQuestRemoveFromWaitingList(questToCheck.GetQuestId);
                }

                return; 
            }

            // Not found, so, is a new one to add
            QuestSaveData questToSave = new QuestSaveData();
            questToSave.SetQuestId = questToCheck.GetQuestId;
            questToSave.SetCompleted = false;
            questToSave.SetPhaseRunning = phaseToCheck;
            questToSave.SetPined(true);
            questToSave.SetQuestType(questToCheck.GetQuestType);

            if (questToCheck.GetQuestType == QuestType.OpenQuest)
            {
                questToSave.SetDaysLeftToComplete(daysToCompleteOpenQuests);
            }

            questToSave.SetCanCompleteByItemCollect(questToCheck.CheckCompletePhaseByItemCollect);
            questToSave.SetCanCompleteByBuildSomething(questToCheck.CheckCompletePhaseWhenBuildSomething);
            savedDataWorld.GetQuestsList.Add(questToSave);

            Debug.Log("A quest has been added: ID " + questToCheck.GetQuestId + ", " + questToCheck.name);

            // Maybe this quest was in waiting list? - Remove it
            if (questToCheck.GetQuestType == QuestType.OpenQuest)
            {
                // Moving an open quest into the main list also clears its waiting-list entry. A
                // missing waiting entry only logs a message.
                OpenQuestRemoveFromWaitingList(questToCheck.GetQuestId);
            }
        }

        public void QuestPinToggle(QuestData questToCheck)
        {
            // Just pin (or not) a phase quest
            for (int x = 0; x < savedDataWorld.GetQuestsList.Count; x++)
            {
                if (savedDataWorld.GetQuestsList[x].GetQuestId == questToCheck.GetQuestId)
                {
                    // Completed quests cannot be pined
                    if (savedDataWorld.GetQuestsList[x].IsCompleted == false)
                    {
                        savedDataWorld.GetQuestsList[x].SetPined(!savedDataWorld.GetQuestsList[x].IsPined);
                        return;
                    }
                    
                    // If completed, set to unpin
                    savedDataWorld.GetQuestsList[x].SetPined(false);
                    return;
                }
            }
        }

        public void QuestPinSet(bool set, QuestData questToCheck)
        {
            // Just pin (or not) a phase quest
            for (int x = 0; x < savedDataWorld.GetQuestsList.Count; x++)
            {
                // Unlike QuestPinToggle, this sets the pin state without checking whether the
                // quest is completed.
                if (savedDataWorld.GetQuestsList[x].GetQuestId == questToCheck.GetQuestId)
                {
                    savedDataWorld.GetQuestsList[x].SetPined(set);
                    return;
                }
            }
        }

        public bool QuestCheckIfCompleted(int questId)
        {
            for (int x = 0; x < savedDataWorld.GetQuestsList.Count; x++)
            {
                if (savedDataWorld.GetQuestsList[x].GetQuestId == questId)
                {
                    return savedDataWorld.GetQuestsList[x].IsCompleted;
                }
            }

            // A quest with no entry counts as not completed.
            return false;
        }

        public void QuestComplete(int questId)
        {
            QuestSaveData quest = savedDataWorld.GetQuestsList.Find(x => x.GetQuestId == questId);
            // An unknown id does nothing, so no entry is created for it.
            if (quest == null) return;
            quest.SetCompleted = true;
            quest.SetPined(false);
        }

        public bool OpenQuestAddToWaitingList(QuestData questToCheck, int phaseToCheck, int propIdReference, int days)
        {
            // Open quest has different start and end time. This will set it to be in waiting list or remove when the waiting end

            for (int x = 0; x < savedDataWorld.GetOpenQuestsWaitingList.Count; x++)
            {
                // A quest id that is already waiting is rejected and returns false. This blocks
                // the same open quest from being queued twice.
                if (savedDataWorld.GetOpenQuestsWaitingList[x].GetQuestId == questToCheck.GetQuestId)
                {
                    // The quest is on the waiting list. Do nothing
                    Debug.Log("PlayerManager: WARNING: open quest ID already in the waiting list");
                    return false; // The quest will not be able to start
                }
            }

            // Maybe this never happened, just save in the waiting list
            QuestSaveData questToSave = new QuestSaveData();
            questToSave.SetQuestId = questToCheck.GetQuestId;
            questToSave.SetCompleted = false;
            questToSave.SetPhaseRunning = phaseToCheck;
            questToSave.SetQuestType(QuestType.OpenQuest);
            // The waiting entry keeps the prop id it came from and its own day count, and it is
            // not pinned here. QuestAddOrUpdate later pins it when it moves into the main quest
            // list.
            questToSave.SetPropIdReference(propIdReference);
            questToSave.SetDaysLeftToComplete(days);

            savedDataWorld.GetOpenQuestsWaitingList.Add(questToSave);
            Debug.Log("PlayerManager: An OPEN Quest type has been added: ID " + questToCheck.GetQuestId + ", phase " + phaseToCheck);
            return true; // The quest can start next day (the player cannot see it now)
        }

        void OpenQuestRemoveFromWaitingList(int questId)
        {
            for (int x = 0; x < savedDataWorld.GetOpenQuestsWaitingList.Count; x++)
            {
                if (savedDataWorld.GetOpenQuestsWaitingList[x].GetQuestId == questId)
                {
                    // Only the first matching entry is removed. Returning right after the removal
                    // avoids skipping an element as the list shifts.
                    savedDataWorld.GetOpenQuestsWaitingList.RemoveAt(x);
                    return;
                }
            }

            Debug.Log("PlayerManager: Open Quest ID " + questId + " NOT found to remove.");
        }
    }
}
