/*
 * Tracks achievement progress in PlayerPrefs and unlocks entries once thresholds are reached.
 * Other game systems call the public Add and Check methods, and each one records progress in one
 * of two ways. Most add a unique id to a comma-separated list saved under a fixed key; the rest
 * add one to an integer counter. The result is then compared with a configured total.
 * SetAchievement is the single path that marks an entry: it writes a platform-prefixed flag, sets
 * the slot in _achievementsList, raises OnAchievementCall, rewrites a debug text file and then
 * checks whether everything is done. Start sizes _itemsCollected, which AddItemCollected indexes.
 */
using System.IO;
using UnityEngine;

using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Platforms;
using MyScripts.Utilities;

namespace MyScripts.Achievements
{
    //-------------------------------------------------------------------
    public class AchievementsManager : JokerBehaviour
    {
        // PROPERTIES
        //---------------------------------------------------------------
        public static AchievementsManager Instance { get; private set; }

        /// <summary>
        /// Handler shape for OnAchievementCall; it receives the id that was just marked.
        /// </summary>
        public delegate void _OnAchievementCall(AchievementId aId);
        /// <summary>
        /// Raised on every SetAchievement call, including repeat calls for an entry already
        /// unlocked, because nothing in SetAchievement checks the old flag.
        /// </summary>
        public static event _OnAchievementCall OnAchievementCall;
        //---------------------------------------------------------------

        [Header("======== DEBUG")]
        [SerializeField] private bool _enableDebug;
        /// <summary>
        /// File name that SaveToFile overwrites under Application.persistentDataPath.
        /// </summary>
        [SerializeField] private string _saveDebugFilename = "AchDebug.txt";

        /// <summary>
        /// _achievementsList holds one slot per AchievementId, indexed by the enum's integer value:
        /// 1 means unlocked, 0 means not. Its length must cover every enum value passed to
        /// SetAchievement, which indexes it directly.
        /// </summary>
        [Header("======== SETUP")]
        [Tooltip("Get the total number in Enum AchievementId")]
        [SerializeField] private int[] _achievementsList; // Check achievements completed

        /// <summary>
        /// Creature ids that unlock Pirate_Boss in AddCreatureDefeated.
        /// </summary>
        [SerializeField] private int[] _pirateBossesId;
        /// <summary>
        /// Item ids that AddItemTreasureCollected counts toward Treasure_hunter.
        /// </summary>
        [SerializeField] private int[] _treasuresItemIds;
        /// <summary>
        /// Building ids that count toward Megapolis; the array length is the required total.
        /// </summary>
        [SerializeField] private int[] _buildingsIdsToBuild;
        /// <summary>
        /// Cave region ids that count toward Megapolis' sibling Dungeon_crawler; the array length
        /// is the required total, and entries are compared as exact strings.
        /// </summary>
        [SerializeField] private string[] _cavesPoiId;

        /// <summary>
        /// Indexed by item id. PrepareAchievements sizes it to the ItemManager item count, so every
        /// id stored in the six lists read at start must fall below that length.
        /// </summary>
        [Tooltip("Items collected for the first time! This will be auto set from ItemManager.")]
        [ReadOnly]
        [SerializeField] private int[] _itemsCollected; // Save progress

        /// <summary>
        /// Total for the PlantsCollected list, taken from the count of ItemManager plant items.
        /// </summary>
        [Tooltip("This will be auto set from ItemManager")]
        [ReadOnly]
        [SerializeField] private int _plantsToCollect;

        /// <summary>
        /// Total for the InsectsCollected list.
        /// </summary>
        [Tooltip("This will be auto set from ItemManager")]
        [ReadOnly]
        [SerializeField] private int _insectsToCollect;

        /// <summary>
        /// Total for the FishCollected list.
        /// </summary>
        [Tooltip("This will be auto set from ItemManager")]
        [ReadOnly]
        [SerializeField] private int _fishToCollect;

        /// <summary>
        /// Total for the CropsPlanted list, taken from the count of seed items.
        /// </summary>
        [Tooltip("This will be auto set from ItemManager")]
        [ReadOnly]
        [SerializeField] private int _cropsToPlant;

        /// <summary>
        /// Running coin total, loaded from and saved to the CoinsEarned key.
        /// </summary>
        [ReadOnly]
        [SerializeField] private int _coinsEarned;

        /// <summary>
        /// Thresholds compared with list lengths or counters. _totalIslandsToVisit also bounds the
        /// submap key range that ResetAllAchievements deletes and that AddRegionVisited counts.
        /// </summary>
        [Header("======== DATA")]
        [SerializeField] private int _totalCreaturesToDefeat = 21;
        [SerializeField] private int _totalItemsToCraft = 220;
        [SerializeField] private int _totalIslandsToVisit = 14;
        [SerializeField] private int _totalOfEventsAvailable = 3;
        [SerializeField] private int _totalTreasuresToCollect = 50;
        [SerializeField] private int _totalTouristsToHire = 15;
        [SerializeField] private int _totalMuseumItemsToCollect = 91;
        /// <summary>
        /// Quest id passed to CheckIfQuestIsCompleted.
        /// </summary>
        [SerializeField] private int _questAbandonedHouseId = 1;
        /// <summary>
        /// Crafted item id that unlocks Key_of_elements.
        /// </summary>
        [SerializeField] private int _itemCraftedIdKeyElements = 357;
        /// <summary>
        /// PlayerPrefs keys for progress; unlike the achievement flags, they get no platform
        /// prefix. The plant, insect, fish, crop, creature, craft, event, building and cave keys
        /// hold comma-separated ids. The coin, treasure, tourist and three vehicle keys hold
        /// integers.
        /// </summary>
        private const string Code_PlantsCollected = "PlantsCollected";
        private const string Code_InsectsCollected = "InsectsCollected";
        private const string Code_FishCollected = "FishCollected";
        private const string Code_CropsPlanted = "CropsPlanted";
        private const string Code_CreaturesDefeated = "CreaturesDefeated";
        private const string Code_ItemsToCraft = "ItemsToCraft";
        private const string Code_CoinsEarned = "CoinsEarned";
        private const string Code_EventsVisited = "EventsVisited";
        private const string Code_TreasuresCollected = "TreasuresCollected";
        private const string Code_TouristsHired = "TouristsHired";
        private const string Code_LandVehiclesBuilt_1 = "LandVehiclesBuilt_1";
        private const string Code_LandVehiclesBuilt_2 = "LandVehiclesBuilt_2";
        private const string Code_LandVehiclesBuilt_3 = "LandVehiclesBuilt_3";
        private const string Code_BuildingsToBuild = "BuildingsToBuild";
        private const string Code_CavesVisited = "CavesVisited";

        // GETS / SETS
        private string GetAchievementString(AchievementId aId)
        {
            // The enum name is prefixed with the platform name when a PlatformManager exists.
            // Nothing is inserted between the two, so any separator must come from
            // GetPlatformName. Without a PlatformManager the bare enum name is the key, so flags
            // saved with and without one do not match.
            string newId = aId.ToString();

            if (PlatformManager.Instance != null)
            {
                // full name PlayerPrefabs name should be:
                // eg.: Steam_Sand_Cliffs OR PS4_Sand_Cliffs
                newId = PlatformManager.Instance.GetPlatformName() + newId;
            }
            return newId;
        }

        void Awake()
        {
            // A second manager destroys its whole GameObject and returns before touching Instance,
            // so the first instance stays the singleton.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        void Start()
        {
            PrepareAchievements();
        }

        /// <summary>
        /// Rebuilds in-memory state from PlayerPrefs. It sets each slot whose platform key holds 1,
        /// sizes the item array and totals from ItemManager, marks the ids from six saved lists and
        /// loads the coin total. Treasure, tourist, vehicle, event, building and cave progress is
        /// not loaded, because those methods read PlayerPrefs directly on each call.
        /// </summary>
        private void PrepareAchievements()
        {
            Debug.Log("Preparing achievements...");

            for (int i = 0; i < _achievementsList.Length; i++)
            {
                string s = GetAchievementString((AchievementId)i);
                // A missing key reads as 0, so only a stored 1 changes a slot; other slots keep
                // their serialized value.
                if (PlayerPrefs.GetInt(s) == 1)
                {
                    _achievementsList[i] = 1;
                }
            }

            // Setup our item array viewed
            // This will cover 100% the totals of items
            // We dont need to judge if a plant is out of the island, this is automatic in our system
            if (ItemManager.Instance != null)
            {
                // Without an ItemManager, the serialized array and totals are kept as they are.
                _itemsCollected = new int[ItemManager.Instance.GetQtyOfItems];
                _plantsToCollect = ItemManager.Instance.GetAllItemsAsPlants().Count;
                _insectsToCollect = ItemManager.Instance.GetAllItemsAsInsect().Count;
                _fishToCollect = ItemManager.Instance.GetAllItemsAsFish().Count;
                _cropsToPlant = ItemManager.Instance.GetAllItemsAsSeeds().Count;
            }

            // Clears the array so that only ids from the saved lists below end up marked.
            for (int i = 0; i < _itemsCollected.Length; i++)
            {
                _itemsCollected[i] = 0;
            }

            // All six lists mark the same _itemsCollected array, so creature ids and crafted ids
            // are also used as indexes into an array sized by item count.
            CollectionRead(Code_PlantsCollected);
            CollectionRead(Code_InsectsCollected);
            CollectionRead(Code_FishCollected);
            CollectionRead(Code_CropsPlanted);
            CollectionRead(Code_CreaturesDefeated);
            CollectionRead(Code_ItemsToCraft);

            _coinsEarned = PlayerPrefs.GetInt(Code_CoinsEarned);
        }

        /// <summary>
        /// Deletes every platform-prefixed flag and zeroes the slots, then blanks the list strings
        /// and counters. It also deletes the region and event keys, so the next AddRegionVisited or
        /// AddEventVisited call treats those as first visits.
        /// </summary>
        public void ResetAllAchievements()
        {
            for (int i = 0; i < _achievementsList.Length; i++)
            {
                // Clean playerprefabs
                PlayerPrefs.DeleteKey(GetAchievementString((AchievementId)i));
                // Clean this class
                _achievementsList[i] = 0;
            }

            for (int i = 0; i < _itemsCollected.Length; i++)
            {
                _itemsCollected[i] = 0;
            }

            // An empty string leaves the key present, but CollectionRead and CollectionCheck both
            // treat "" as no progress.
            PlayerPrefs.SetString(Code_PlantsCollected, "");
            PlayerPrefs.SetString(Code_InsectsCollected, "");
            PlayerPrefs.SetString(Code_FishCollected, "");

            PlayerPrefs.SetInt(Code_TreasuresCollected, 0);
            PlayerPrefs.SetString(Code_ItemsToCraft, "");
            PlayerPrefs.SetString(Code_CropsPlanted, "");
            PlayerPrefs.SetString(Code_CreaturesDefeated, "");
            PlayerPrefs.SetInt(Code_CoinsEarned, 0);
            _coinsEarned = 0;
            PlayerPrefs.SetString(Code_EventsVisited, "");

            PlayerPrefs.SetInt(Code_TouristsHired, 0);
            PlayerPrefs.SetInt(Code_LandVehiclesBuilt_1, 0);
            PlayerPrefs.SetInt(Code_LandVehiclesBuilt_2, 0);
            PlayerPrefs.SetInt(Code_LandVehiclesBuilt_3, 0);
            PlayerPrefs.SetString(Code_BuildingsToBuild, "");

            // With _totalIslandsToVisit at 14, this deletes submap_3 through submap_16, the same
            // range that AddRegionVisited counts.
            for (int i = 0; i < _totalIslandsToVisit; i++)
            {
                PlayerPrefs.DeleteKey("submap_" + (i + 3).ToString());
            }

            PlayerPrefs.DeleteKey("islandOfSix");
            PlayerPrefs.DeleteKey("maluhia_7");

            PlayerPrefs.DeleteKey(GameEventType.Event_Christmas.ToString());
            PlayerPrefs.DeleteKey(GameEventType.Event_Halloween.ToString());
            PlayerPrefs.DeleteKey(GameEventType.Event_NewYear.ToString());
            PlayerPrefs.DeleteKey(GameEventType.Event_OceanDay.ToString());
            PlayerPrefs.DeleteKey(GameEventType.Event_TownAnniversary.ToString());
            PlayerPrefs.DeleteKey(GameEventType.Event_TownFestival.ToString());

            Debug.Log("All achievements reset!");
        }

        /// <summary>
        /// Counts the unlocked slots. The threshold of Length - 1 fires once every slot but one is
        /// set: for a 40-slot list, 39 set slots unlock All_done.
        /// </summary>
        void CheckIfAllAchievementsComplete()
        {
            int qtyCompleted = 0;

            for (int i = 0; i < _achievementsList.Length; i++)
            {
                if (_achievementsList[i] == 1)
                {
                    qtyCompleted += 1;
                }
            }

            if (qtyCompleted >= (_achievementsList.Length - 1)) // All achievements complete, this is the last one
            {
                SetAchievement(AchievementId.All_done);
            }
        }

        public void SetAchievement(AchievementId aId)
        {
            if (_enableDebug)
            {
                Debug.Log("Achievement call: " + aId.ToString());
            }

            // No already-unlocked check happens here, so each call rewrites the flag, raises the
            // event again and rewrites the debug file.
            string newId = GetAchievementString(aId);

            if (_enableDebug)
            {
                Debug.Log("Checking Achievement for platform: " + newId);
            }

            // Mark achievement as set
            PlayerPrefs.SetInt(newId, 1);
            // An id at or beyond the array length throws here, after the PlayerPrefs flag is saved
            // but before the event fires and the file is written.
            _achievementsList[(int)aId] = 1;

            // Call UI
            OnAchievementCall?.Invoke(aId);

            // Save achievements to file (for debug mainly)
            SaveToFile();

            // Excluding All_done stops the recursion: the completion check would call
            // SetAchievement(All_done), which would check again without end.
            if (aId != AchievementId.All_done)
            {
                CheckIfAllAchievementsComplete();
            }
        }
        //---------------------------------------------------------------

        // DIFFERENT TYPES OF ACHIEVEMENT CHECK
        //---------------------------------------------------------------
        // This function is called by ItemManager each time a unique item 
        // is added to our inventory
        public void AddItemCollected(ItemData itemToCheck)
        {
            // The item id doubles as the array index.
            _itemsCollected[itemToCheck.GetItemDataId] = 1;

            // An item can match more than one branch and so count in several lists.
            if (itemToCheck.IsAchievePlant)
            {
                CollectionCheck(
                    Code_PlantsCollected,
                    itemToCheck.GetItemDataId,
                    _plantsToCollect,
                    AchievementId.The_Herbalist);
            }
            if (itemToCheck.IsInsect)
            {
                CollectionCheck(
                    Code_InsectsCollected,
                    itemToCheck.GetItemDataId,
                    _insectsToCollect,
                    AchievementId.Entomologist);
            }
            // The fish branch is chosen by a positive fish difficulty rather than by a flag.
            if (itemToCheck.GetFishDifficulty > 0.0f)
            {
                CollectionCheck(
                    Code_FishCollected,
                    itemToCheck.GetItemDataId,
                    _fishToCollect,
                    AchievementId.Ichthyologist);
            }
        }

        /// <summary>
        /// A counter, not a unique list: each call with a listed treasure id adds one, even for an
        /// id counted before.
        /// </summary>
        public void AddItemTreasureCollected(ItemData itemToCheck)
        {
            int treasureCollected = PlayerPrefs.GetInt(Code_TreasuresCollected);

            for (int i = 0; i < _treasuresItemIds.Length; i++)
            {
                if (_treasuresItemIds[i] == itemToCheck.GetItemDataId)
                {
                    // Correct treasure id to record
                    treasureCollected += 1;
                    PlayerPrefs.SetInt(Code_TreasuresCollected, treasureCollected);
                    break;
                }
            }

            // The comparison runs even when the item is not a treasure, so once the total is
            // reached, every later call sets Treasure_hunter again.
            if (treasureCollected >= _totalTreasuresToCollect)
            {
                // Achievement made
                SetAchievement(AchievementId.Treasure_hunter);
            }
        }

        // Called by ItemManager when a new item is created
        public void AddItemCrafted(ItemData itemToCheck)
        {
            if (itemToCheck.GetItemDataId == _itemCraftedIdKeyElements)
            {
                SetAchievement(AchievementId.Key_of_elements);
            }

            // Every crafted id, the key item included, counts once toward Creator.
            CollectionCheck(
                Code_ItemsToCraft,
                itemToCheck.GetItemDataId,
                _totalItemsToCraft,
                AchievementId.Creator);
        }

        // Called by CropManager when a crop is planted
        public void AddCropPlanted(ItemData itemToCheck)
        {
            if (itemToCheck.CanBePlanted)
            {
                CollectionCheck(
                    Code_CropsPlanted,
                    itemToCheck.GetItemDataId,
                    _cropsToPlant,
                    AchievementId.All_crops);
            }
        }

        // Called by CreatureAI when the player defeat a monster
        public void AddCreatureDefeated(int creatureId)
        {
            // Only distinct creature ids add to the Monster_hunter count.
            CollectionCheck(
                Code_CreaturesDefeated,
                creatureId,
                _totalCreaturesToDefeat,
                AchievementId.Monster_hunter);

            // The return stops after the first matching boss id, so one call sets Pirate_Boss at
            // most once.
            for (int i = 0; i < _pirateBossesId.Length; i++)
            {
                if (_pirateBossesId[i] == creatureId)
                {
                    SetAchievement(AchievementId.Pirate_Boss);
                    return;
                }
            }
        }

        // Called by ItemWallet each time coins are earned
        public void AddCoinsCollected(int qty)
        {
            // Example: a stored 999,500 plus 600 gives 1,000,100, which unlocks Millionaire. The
            // slot check keeps later earnings from setting it again.
            _coinsEarned += qty;
            PlayerPrefs.SetInt(Code_CoinsEarned, _coinsEarned);
            if (_coinsEarned >= 1000000 && _achievementsList[(int)AchievementId.Millionaire] == 0)
            {
                SetAchievement(AchievementId.Millionaire);
            }
        }

        // Called by MapFeaturelayer when the player enter in a new region
        public void AddRegionVisited(string regionNameId, bool isCave)
        {
            // On a first visit only, the region key is set to "Visited" and, for the names listed,
            // that region's achievement is set. Later visits go straight to the counting below.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(regionNameId)))
            {
                PlayerPrefs.SetString(regionNameId, "Visited");

                switch (regionNameId)
                {
                    case "maluhia_7":
                        {
                            // Reserved island of jhoker family
                            SetAchievement(AchievementId.Blue_Shell);
                        }
                        break;
                    case "islandOfSix":
                        {
                            // 2nd island
                            SetAchievement(AchievementId.Island_Six);
                        }
                        break;
                    case "submap_3":
                        {
                            // Sand Cliffs
                            SetAchievement(AchievementId.Sand_Cliffs);
                        }
                        break;
                    case "submap_5":
                        {
                            // Mountain
                            SetAchievement(AchievementId.Mountain_Island);
                        }
                        break;
                    case "submap_6":
                        {
                            // Shard Cliffs
                            SetAchievement(AchievementId.Shard_Cliffs);
                        }
                        break;
                    case "submap_7":
                        {
                            // Golden
                            SetAchievement(AchievementId.Golden_Swamp);
                        }
                        break;
                    case "submap_8":
                        {
                            // Forever Ruins
                            SetAchievement(AchievementId.Forever_Ruins);
                        }
                        break;
                    case "submap_9":
                        {
                            // Eye of Golem
                            SetAchievement(AchievementId.Golem_Eye);
                        }
                        break;
                    case "submap_10":
                        {
                            // Green Valley
                            SetAchievement(AchievementId.Green_Valley);
                        }
                        break;
                    case "submap_11":
                        {
                            // Grey Rocks
                            SetAchievement(AchievementId.Grey_Rocks);
                        }
                        break;
                    case "submap_12":
                        {
                            // Wood alley
                            SetAchievement(AchievementId.Wood_Alley);
                        }
                        break;
                }
            }

            // To eliminate progressive achievement call, we check all the plc here insted of
            // calling a _SetAchievement() inside each case above
            int qtyAchievementsSet = 0;
            // Counts the visited keys submap_3 through submap_(total + 2), plus islandOfSix;
            // maluhia_7 is not counted. With the default total of 14, that is 15 possible keys
            // against a threshold of 14.
            for (int i = 0; i < _totalIslandsToVisit; i++)
            {
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString("submap_" + (i + 3).ToString())))
                {
                    qtyAchievementsSet += 1;
                }
            }
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("islandOfSix")))
            {
                qtyAchievementsSet += 1;
            }
            // This runs on every call, so once the threshold is met, each region entry sets
            // All_Island again.
            if (qtyAchievementsSet >= _totalIslandsToVisit)
            {
                SetAchievement(AchievementId.All_Island);
            }

            // Cave handling runs on every entry, not only the first, and relies on
            // CavesVisitedCheck to skip duplicates.
            if (isCave)
            {
                CavesVisitedCheck(regionNameId);
            }
        }

        // Called by GameEventManager when a player visit a new event
        public void AddEventVisited(GameEventType eventName, int eventId)
        {
            string newKey = eventName.ToString();

            // The unique event id decides Busy_life progress; the per-name key written below is
            // what ResetAllAchievements deletes.
            CollectionCheck(Code_EventsVisited, eventId, _totalOfEventsAvailable, AchievementId.Busy_life);

            PlayerPrefs.SetString(newKey, "Visited");
        }

        // Called by TouristNPC when player chooses to go with the NPC
        public void AddTouristHired()
        {
            // A counter: every call counts, so hiring the same tourist twice adds two.
            int touristsHired = PlayerPrefs.GetInt(Code_TouristsHired);

            touristsHired += 1;

            PlayerPrefs.SetInt(Code_TouristsHired, touristsHired);

            if (touristsHired >= _totalTouristsToHire)
            {
                SetAchievement(AchievementId.CEO);
            }
        }

        // Called by VehicleManager when player builds a new vehicle
        public void AddVehicleBuilt(VehicleType vehicleId)
        {
            int l1 = PlayerPrefs.GetInt(Code_LandVehiclesBuilt_1);
            int l2 = PlayerPrefs.GetInt(Code_LandVehiclesBuilt_2);
            int l3 = PlayerPrefs.GetInt(Code_LandVehiclesBuilt_3);
            int totalVehicles = 0;

            switch (vehicleId)
            {
                case VehicleType.Bicycle:
                    {
                        // The pre-increment stores the new count and keeps it, so the tests below
                        // see this build. Other VehicleType values change no counter.
                        PlayerPrefs.SetInt(Code_LandVehiclesBuilt_1,++l1);
                    }
                    break;
                case VehicleType.Scooter:
                    {
                        PlayerPrefs.SetInt(Code_LandVehiclesBuilt_2,++l2);
                    }
                    break;
                case VehicleType.Quadricycle:
                    {
                        PlayerPrefs.SetInt(Code_LandVehiclesBuilt_3,++l3);
                    }
                    break;
            }

            // Counts the types built at least once. Example: with counts 2, 0 and 1, a Scooter
            // build makes the second count 1, giving three types and unlocking Vehicles.
            if (l1 >= 1) totalVehicles += 1;
            if (l2 >= 1) totalVehicles += 1;
            if (l3 >= 1) totalVehicles += 1;

            if (totalVehicles >= 3)
            {
                SetAchievement(AchievementId.Vehicles);
            }
        }

        // Called by ? how many items are collected in museum
        public void CheckMuseumItems(int qtyCollected)
        {
            // The caller passes the current museum total; nothing is stored here.
            if (qtyCollected >= _totalMuseumItemsToCollect)
            {
                SetAchievement(AchievementId.The_historian);
            }
        }

        #region Checks Utilities
        // Called _OnStart to read our itemsList and mark the achievements of our item list
        private void CollectionRead(string code)
        {
            // Reads a comma-separated id list such as "4,17,9" and marks each id in
            // _itemsCollected.
            if (_enableDebug)
            {
                Debug.Log("Checking achievement code: " + code);
            }

            string fullString = PlayerPrefs.GetString(code);
            string[] tempArray = fullString.Split(',');
            // "".Split(',') yields one empty element, so this return must come before the parse
            // loop, which would throw on it.
            if (string.IsNullOrEmpty(fullString))
            {
                return;
            }

            for (int i = 0; i < tempArray.Length; i++)
            {
                // int.Parse throws on any non-numeric entry, so the lists must hold only decimal
                // ids joined by single commas.
                int idToSee = int.Parse(tempArray[i]);
                _itemsCollected[idToSee] = 1;
            }
        }

        private void CollectionCheck(
            string code,
            int itemIdToCheck,
            int qtyItemsTotal,
            AchievementId aId)
        {
            // Appends itemIdToCheck to the list under code unless it is already there, then sets
            // aId once the list holds qtyItemsTotal or more ids. Example with "3,8": id 8 matches
            // at i = 1 and breaks; id 5 reaches the last index unmatched, and the list becomes
            // "3,8,5".
            string fullString = PlayerPrefs.GetString(code);
            string[] tempArray = fullString.Split(',');

            // For an empty list, the id becomes the sole entry.
            if (string.IsNullOrEmpty(fullString))
            {
                Debug.Log("Started a new code id to collection: " + itemIdToCheck.ToString());
                // First object to be saved
                PlayerPrefs.SetString(code, itemIdToCheck.ToString());
            }
            else if (tempArray.Length <= 1 && int.Parse(tempArray[0]) != itemIdToCheck)
            {
                // A single stored id that differs is appended directly.
                PlayerPrefs.SetString(code, fullString + "," + itemIdToCheck.ToString());
            }
            else
            {
                // This path handles lists of two or more ids, or a single equal id, which matches
                // at i = 0 and breaks. The id is appended only when the last index is reached
                // without a match.
                for (int i = 0; i < tempArray.Length; i++)
                {
                    // Breaks when itemId already exists 
                    if (int.Parse(tempArray[i]) == itemIdToCheck)
                    {
                        break;
                    }
                    // Save when itemId dont find match
                    else if (i == (tempArray.Length - 1))
                    {
                        PlayerPrefs.SetString(code, fullString + "," + itemIdToCheck.ToString());
                    }
                }
            }

            // No progress save after reaching or exceding limi
            if (PlayerPrefs.GetString(code).Split(',').Length >= qtyItemsTotal)
            {
                // The count rereads the saved string, so it includes the id just added. It is
                // checked on every call, so a duplicate still sets aId again once the total is
                // met.
                SetAchievement(aId);
            }
        }

        /// <summary>
        /// Requires GameManager.Instance and its saved world data to exist when called.
        /// </summary>
        public void CheckQuest_AbandonedHouse()
        {
            // MAP QUEST # 18
            var isCompleted = GameManager.Instance.GetSavedDataWorld.CheckIfQuestIsCompleted(_questAbandonedHouseId);
            if (!isCompleted) return;
            SetAchievement(AchievementId.Abandoned_house);
        }

        /// <summary>
        /// Uses the same duplicate scan as CollectionCheck, but records only ids listed in
        /// _buildingsIdsToBuild; other ids leave the list unchanged.
        /// </summary>
        public void BuildingsBuiltCheck(int buildingIdToCheck)
        {
            string fullString = PlayerPrefs.GetString(Code_BuildingsToBuild);
            string[] tempArray = fullString.Split(',');

            if (_enableDebug)
            {
                Debug.Log("Checking buildings achievement: " + fullString);
            }

            for (int i = 0; i < _buildingsIdsToBuild.Length; i++)
            {
                if (_buildingsIdsToBuild[i] == buildingIdToCheck)
                {
                    if (string.IsNullOrEmpty(fullString))
                    {
                        Debug.Log("Started a new building collection for achievement, building ID: " + buildingIdToCheck.ToString());
                        // First object to be saved
                        PlayerPrefs.SetString(Code_BuildingsToBuild, buildingIdToCheck.ToString());
                        break;
                    }
                    else
                    {
                        for (int j = 0; j < tempArray.Length; j++)
                        {
                            // Breaks when itemId already exists 
                            if (int.Parse(tempArray[j]) == buildingIdToCheck)
                            {
                                Debug.Log(string.Format("FIRST fullString: {0}, buildingIdToCheck: {1}", fullString, buildingIdToCheck));
                                break;
                            }
                            // Save when itemId dont find match
                            else if (j == (tempArray.Length - 1))
                            {
                                Debug.Log(string.Format("FIRST fullString: {0}, buildingIdToCheck: {1}", fullString, buildingIdToCheck));
                                PlayerPrefs.SetString(Code_BuildingsToBuild, fullString + "," + buildingIdToCheck.ToString());

                            }
                        }
                        // The outer loop stops at the first matching configured id, so a duplicate
                        // in _buildingsIdsToBuild is handled once.
                        break;
                    }
                }
            }

            // No progress save after reaching or exceding limi
            if (PlayerPrefs.GetString(Code_BuildingsToBuild).Split(',').Length >= _buildingsIdsToBuild.Length)
            {
                // An empty stored string still splits into one element, so the count is at least
                // one even before any building is saved.
                SetAchievement(AchievementId.Megapolis);
            }
        }

        /// <summary>
        /// Records only the cave ids listed in _cavesPoiId and compares strings exactly, so a
        /// difference in case or spacing counts as a different id.
        /// </summary>
        private void CavesVisitedCheck(string poiId)
        {
            string fullString = PlayerPrefs.GetString(Code_CavesVisited);
            string[] tempArray = fullString.Split(',');

            if (_enableDebug)
            {
                Debug.Log("Checking caves visited achievement: " + fullString);
            }

            for (int i = 0; i < _cavesPoiId.Length; i++)
            {
                if (_cavesPoiId[i] == poiId)
                {
                    if (string.IsNullOrEmpty(fullString))
                    {
                        Debug.Log("Visited cave for achievement, POI ID: " + poiId);
                        // First object to be saved
                        PlayerPrefs.SetString(Code_CavesVisited, poiId);
                        break;
                    }
                    else
                    {
                        for (int j = 0; j < tempArray.Length; j++)
                        {
                            if (tempArray[j] == poiId)
                            {
                                // Breaks when itemId already exists 
                                break;
                            }
                            // Save when itemId dont find match
                            else if (j == (tempArray.Length - 1))
                            {
                                PlayerPrefs.SetString(Code_CavesVisited, fullString + "," + poiId);
                            }
                        }
                        break;
                    }
                }
            }

            // No progress save after reaching or exceding limi
            if (PlayerPrefs.GetString(Code_CavesVisited).Split(',').Length >= _cavesPoiId.Length)
            {
                // As with buildings, the count is at least one, and the required total is the
                // length of _cavesPoiId.
                SetAchievement(AchievementId.Dungeon_crawler);
            }
        }

        /// <summary>
        /// Overwrites the debug file on every SetAchievement call, with one status line per slot
        /// followed by the raw saved lists and counters. It runs whether or not _enableDebug is
        /// set.
        /// </summary>
        private void SaveToFile()
        {
            // Set string to be printed in text file
            StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/" + _saveDebugFilename, false);

            writer.WriteLine("READ ONLY");
            writer.WriteLine("Last check on " + System.DateTime.Now.ToString());
            writer.WriteLine("");

            for (int i = 0; i < _achievementsList.Length; i++)
            {
                // The slot index is cast back to AchievementId, so the names line up only while
                // the array follows enum order.
                writer.WriteLine(((AchievementId)i).ToString().ToUpper() + ": " + (_achievementsList[i] == 0? "---" : "Complete"));
            }

            writer.WriteLine("");
            writer.WriteLine("Plants Collected: " + PlayerPrefs.GetString(Code_PlantsCollected));
            writer.WriteLine("Insects Collected: " + PlayerPrefs.GetString(Code_InsectsCollected));
            writer.WriteLine("Fish Collected: " + PlayerPrefs.GetString(Code_FishCollected));
            writer.WriteLine("Crops Planted: " + PlayerPrefs.GetString(Code_CropsPlanted));
            writer.WriteLine("Creatures Defeated: " + PlayerPrefs.GetString(Code_CreaturesDefeated));
            writer.WriteLine("Items To Craft: " + PlayerPrefs.GetString(Code_ItemsToCraft));
            writer.WriteLine("Coins Earned: " + PlayerPrefs.GetInt(Code_CoinsEarned).ToString());
            writer.WriteLine("Events Visited: " + PlayerPrefs.GetString(Code_EventsVisited));
            writer.WriteLine("Treasures Collected: " + PlayerPrefs.GetInt(Code_TreasuresCollected).ToString());
            writer.WriteLine("Tourists Hired: " + PlayerPrefs.GetInt(Code_TouristsHired).ToString());
            writer.WriteLine("Land Vehicles Built_1: " + PlayerPrefs.GetInt(Code_LandVehiclesBuilt_1).ToString());
            writer.WriteLine("Land Vehicles Built_2: " + PlayerPrefs.GetInt(Code_LandVehiclesBuilt_2).ToString());
            writer.WriteLine("Land Vehicles Built_3: " + PlayerPrefs.GetInt(Code_LandVehiclesBuilt_3).ToString());
            writer.WriteLine("Buildings To Build: " + PlayerPrefs.GetString(Code_BuildingsToBuild));
            writer.WriteLine("Caves Visited: " + PlayerPrefs.GetString(Code_CavesVisited));

            // Close flushes the buffered text; without it, the file may be left incomplete.
            writer.Close(); //Lets go ahead and close our stream
        }
        #endregion
    }
}
