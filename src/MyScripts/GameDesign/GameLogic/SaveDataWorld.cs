/*
 * Holds everything saved about one game world in one serializable object: where the player is,
 * counters for new ids, finance totals, vehicles, animals, pets, NPC relationships, letters,
 * quests, props, house settings, events, pedestals, staff and tutorial progress. The constructor
 * fills in defaults, and most getters return the live lists and arrays, so callers change the
 * saved state directly through them. Helper methods add, find and remove records, hand out ids by
 * post-incrementing counters, and roll each finance transaction into daily, monthly and yearly
 * totals. They also pick NPC greeting results by comparing stored dates with currentDate, and
 * update prop energy, crafting, watering and fuel in one pass.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.Messages;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameDesign.Tutorial;
using MyScripts.GameDesign.Vehicles;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Unity's serializer writes fields, not properties, so every value that must persist is a
    /// private [SerializeField] field and the Get/Set properties only wrap them.
    /// </summary>
    [System.Serializable]
    public class SaveDataWorld
    {
        // MAIN DATA
        [Header("======== MAIN DATA")]

        [Tooltip("Does not need to be unique.")]
        [SerializeField]
        private string worldDataName = "";
        /// <summary>
        /// Stays PlayerIsland both here and in the constructor until SetWorldPointSaved changes it;
        /// playerSpawnPointId is read together with it.
        /// </summary>
        [Tooltip("World point saved for the player to load from saved games. Check where it is on GameManager.")]
        [SerializeField]
        private WorldScenesAndPoints worldPointSaved = WorldScenesAndPoints.PlayerIsland;
        [Tooltip("Spawn point ID related to the World point saved for the player to load from saved games.")]
        [SerializeField]
        private int playerSpawnPointId = 0;

        /// <summary>
        /// Next item id to hand out. GetUniqueItemIdAndSetNext returns the current value and then
        /// advances it, so the first id given is 0. The other id sequences below follow the same
        /// pattern.
        /// </summary>
        [Tooltip("Unique ITEM Ids to be generated for the entire game.")]
        [SerializeField]
        private int uniqueItemIdsSequence = 0;
        [Tooltip("Unique Ids for PROPS owned by player (like created fences, nature, etc).")]
        [SerializeField]
        private int uniqueOwnedPropIdSequence = 0;
        [Tooltip("Unique Ids for ANIMALS owned by player (like chickens, cows, etc).")]
        [SerializeField]
        private int uniqueOwnedAnimalIdSequence = 0;
        [Tooltip("Unique Ids for VEHICLES owned by player (all types).")]
        [SerializeField]
        private int uniqueOwnedVehicleIdSequence = 0;
        [Tooltip("Unique Ids for PETs owned by player (dogs and cats).")]
        [SerializeField]
        private int _uniqueOwnedPetIdSequence = 0;

        /// <summary>
        /// The position is stored as three floats; GetPlayerPosition rebuilds a Vector3 from them
        /// and SetPlayerPosition splits one back apart.
        /// </summary>
        [Tooltip("Last saved position.")]
        [SerializeField]
        private float playerPosX;
        [Tooltip("Last saved position.")]
        [SerializeField]
        private float playerPosY;
        [Tooltip("Last saved position.")]
        [SerializeField]
        private float playerPosZ;
        [Tooltip("Game mode chosen by the player.")]
        [SerializeField]
        private GameMode gameModeProfile = GameMode.easy_explorer;
        [Tooltip("Show tutorial to player?")]
        [SerializeField]
        private bool tutorialModeEnabled;

        [Tooltip("A new game PLUS mode adds bonus to the player.")]
        [SerializeField]
        private bool newGamePlusEnabled;

        [SerializeField]
        private string propertyName;
        [SerializeField]
        private string townName;
        [SerializeField]
        private string regionName;

        // FINANCE
        [Header("======== FINANCE")]
        [SerializeField]
        private int[] financeDaily;
        /// <summary>
        /// Indexed by (int)FinanceTransaction over six slots, the same as financeDaily.
        /// AddFinanceDailyTransaction adds to this array too, so it keeps a running month total
        /// until ResetFinanceMonthly zeroes it.
        /// </summary>
        [SerializeField]
        private int[] financeMonthly;
        [SerializeField]
        private int[] financeYearly;

        /// <summary>
        /// Set only by ResetFinanceYearly, which stores the sum of the yearly slots just before
        /// clearing them.
        /// </summary>
        [SerializeField]
        private int financeLastYear;

        // VEHICLES
        [Header("======== VEHICLES (land and sea)")]
        [Tooltip("Land vehicles from the player.")]
        [SerializeField]
        private List<VehicleSaveData> vehiclesLandList;
        /// <summary>
        /// VehicleAddBoat removes an existing Boat entry before appending, so boats added that way
        /// replace each other. VehicleGetBoat returns the first Boat found.
        /// </summary>
        [Tooltip("Boat vehicles from the player.")]
        [SerializeField]
        private List<VehicleSaveData> vehiclesSeaList;

        // TUTORIAL
        [Header("======== TUTORIAL")]
        [Tooltip("All data saved for the tutorial.")]
        [SerializeField]
        private TutorialSaveData tutorialSaveData;

        // CREATURES
        [Header("======== ANIMALS")]
        [Tooltip("All creatures and animals data saved, created by the player.")]
        [SerializeField]
        private List<AnimalSaveData> animalList;

        // NPCS
        [Header("======== NPCs")]
        [Tooltip("All NPCs data saved, that interacted with the player.")]
        [SerializeField]
        private List<NpcDataSave> npcInteractedList;

        // MESSAGES
        [Header("======== MESSAGES")]
        [Tooltip("All in game letters (messages) saved in player log, sent by NPCs or story.")]
        [SerializeField]
        private List<MessageSaveData> messageList;
        /// <summary>
        /// Kept apart from messageList: it records letters already placed in the world as props.
        /// LetterCheckIfExist creates it when it is null.
        /// </summary>
        [Tooltip("All in game letters (messages) spawned by the game already (props), sent by NPCs or story.")]
        [SerializeField]
        private List<MessageSaveData> _letterSpawnedList;

        // QUESTS AND AVAILABLE QUESTS FROM PHONE
        [Header("======== QUESTS")]
        [Tooltip("Active and completed quests (it also saves the quest phase). Includes Open Quest types.")]
        [SerializeField]
        private List<QuestSaveData> questsList;

        [Header("======== OPEN QUESTS Waiting")]
        [Tooltip("List of quests from type Open Quests waiting for the player to get it.")]
        [SerializeField]
        private List<QuestSaveData> openQuestsWaitingList;

        /// <summary>
        /// Read by the NPC logic: its year, month and day go through CompareDates, its season picks
        /// the chat slot and its hour picks the greeting.
        /// </summary>
        [Header("======== DATES")]
        [Tooltip("Current date for the player progress.")]
        [SerializeField]
        private DateData currentDate;

        // WORLD BUILDING
        [Header("======== PROPS")]
        [Tooltip("Props that were interacted during game-play.")]
        [SerializeField]
        private List<PropInteractedData> listOfPropsInteracted;
        /// <summary>
        /// The main list of player-built props. Storage lookup, garage lookup, staff-house lookup
        /// and the energy and crop pass in HandlesChecksData all query it.
        /// </summary>
        [Tooltip("Props that were created by the player.")]
        [SerializeField]
        private List<PropSaveData> listOfPropsCreated;
        /// <summary>
        /// Keyed only by scenery prop id, unlike listOfPropsInteracted, which also matches by owner
        /// id.
        /// </summary>
        [Tooltip("Props that were destroyed during game-play, but are scenery props (not created by player).")]
        [SerializeField]
        private List<PropInteractedData> listOfSceneryPropsDestroyed;

        // PLACES DISCOVERED
        [Header("======== PLACES DISCOVERED")]
        [Tooltip("Points for each of your general stats. Check game design.")]
        [SerializeField]
        private List<string> placesDiscovered;

        // HOUSE UPDATES
        [Header("======== HOUSE UPDATES")]
        [SerializeField]
        private float _housePositionX;
        [SerializeField]
        private float _housePositionY;
        [SerializeField]
        private float _housePositionZ;
        /// <summary>
        /// Stored as three floats with no meaning given to them in this class; GetHouseRotation and
        /// SetHouseRotation pass them through as a Vector3.
        /// </summary>
        [SerializeField]
        private float _houseRotationX;
        [SerializeField]
        private float _houseRotationY;
        [SerializeField]
        private float _houseRotationZ;
        [Tooltip("How big is the house.")]
        [SerializeField]
        private int _houseLevel;
        [SerializeField]
        private int _houseWallInteriorPaintId;
        [SerializeField]
        private int _houseWallExteriorPaintId;
        [SerializeField]
        private int _houseFloorId;
        [SerializeField]
        private int _houseRoofId;

        // ISLAND CHOSEN
        [Header("======== ISLAND CHOSEN")]
        [Tooltip("Which island the player will start from?")]
        [SerializeField]
        private int _startingIslandId;

        // IN GAME EVENTS (separate from the quests system)
        [Header("======== IN GAME EVENTS")]
        [Tooltip("All in game events saved during a year (it will reset after a year).")]
        [SerializeField]
        private List<GameEventDataSave> _gameEventsSaved;

        // HISTORY HOUSE - PEDESTALS
        [Header("======== PEDESTAL - HISTORY HOUSE")]
        [Tooltip("Pedestals saved in game.")]
        [SerializeField]
        private List<PedestalSaveData> _listOfPedestals;

        // STAFF HELPERS
        [Header("======== STAFF SYSTEM")]
        [Tooltip("Staff list hired.")]
        [SerializeField]
        private List<StaffDataSave> _listOfStaffHired;
        /// <summary>
        /// Next staff id, handed out by StaffGetUniqueIdAndSetNext with a post-increment, so the
        /// first staff hired gets 0.
        /// </summary>
        [Tooltip("Unique Ids for STAFF owned by player. Each new staff should receive a new ID.")]
        [SerializeField]
        private int _uniqueIdSequenceForStaff;

        // NEW TUTORIAL SYSTEM
        [Header("======== NEW TUTORIAL SYSTEM")]
        [Tooltip("Check IDs in the enum TutorialNewTypes")]
        [SerializeField]
        private List<int> _newTutorialIdsSaved;
        
        // PETS (DOGS AND CATS)
        [Header("======== PETS")]
        [Tooltip("All pets data saved, created by the player.")]
        [SerializeField]
        private List<PetSaveData> _petList;

        /// <summary>
        /// Builds a fresh world save. Lists and finance arrays are created empty, and counters and
        /// house ids start at 0. Player and house position and rotation keep the float default of
        /// 0. _newTutorialIdsSaved is not created here: the tutorial-id methods create it on first
        /// use.
        /// </summary>
        public SaveDataWorld(bool tutorialOn, bool isGamePlus)
        {
            // main save data
            worldDataName = "";
            worldPointSaved = WorldScenesAndPoints.PlayerIsland;
            playerSpawnPointId = 0;
            uniqueItemIdsSequence = 0;
            uniqueOwnedPropIdSequence = 0;
            uniqueOwnedAnimalIdSequence = 0;
            uniqueOwnedVehicleIdSequence = 0;
            _uniqueOwnedPetIdSequence = 0;
            gameModeProfile = GameMode.easy_explorer;
            vehiclesLandList = new List<VehicleSaveData>();
            vehiclesSeaList = new List<VehicleSaveData>();
            animalList = new List<AnimalSaveData>();
            npcInteractedList = new List<NpcDataSave>();
            messageList = new List<MessageSaveData>();
            _letterSpawnedList = new List<MessageSaveData>();
            questsList = new List<QuestSaveData>();
            openQuestsWaitingList = new List<QuestSaveData>();
            currentDate = new DateData();
            listOfPropsInteracted = new List<PropInteractedData>();
            listOfPropsCreated = new List<PropSaveData>();
            listOfSceneryPropsDestroyed = new List<PropInteractedData>();
            placesDiscovered = new List<string>();

            // The only two values taken from the caller; everything else uses fixed defaults.
            tutorialModeEnabled = tutorialOn;
            newGamePlusEnabled = isGamePlus;

            // property and town names
            propertyName = "";
            // A new world starts with these names, while propertyName starts empty; the Set
            // properties replace them.
            townName = "Maluhia";
            regionName = "Mahu";

            tutorialSaveData = new TutorialSaveData();

            // FINANCES
            financeDaily = new int[6];
            financeMonthly = new int[6];
            financeYearly = new int[6];
            financeLastYear = 0;

            // HOUSE upgrades
            _houseLevel = 0;
            _houseWallInteriorPaintId = 0;
            _houseWallExteriorPaintId = 0;
            _houseFloorId = 0;
            _houseRoofId = 0;
            _startingIslandId = 0;
            _gameEventsSaved = new List<GameEventDataSave>();

            // pedestal save
            _listOfPedestals = new List<PedestalSaveData>();

            // STAFF SYSTEM
            _listOfStaffHired = new List<StaffDataSave>();
            _uniqueIdSequenceForStaff = 0;

            // Pets get their own list and their own id counter (_uniqueOwnedPetIdSequence),
            // separate from the farm animals in animalList.
            _petList = new List<PetSaveData>();
        }

        #region Getters
        public string GetWorldDataName
        {
            get { return worldDataName; }
        }

        public WorldScenesAndPoints GetWorldPointSaved
        {
            get { return worldPointSaved; }
        }
        
        public int GetPlayerSpawnPointId
        {
            get { return playerSpawnPointId; }
        }

        /// <summary>
        /// Returns the stored list itself, so adding to or removing from the result changes the
        /// save. Most list getters below behave the same way.
        /// </summary>
        public List<VehicleSaveData> GetVehiclesLandList
        {
            get { return vehiclesLandList; }
        }

        public List<VehicleSaveData> GetVehiclesSeaList
        {
            get { return vehiclesSeaList; }
        }

        public List<AnimalSaveData> GetAnimalList
        {
            get { return animalList; }
        }

        public List<NpcDataSave> GetNpcInteractedList
        {
            get { return npcInteractedList; }
        }

        public List<MessageSaveData> GetMessageList
        {
            get { return messageList; }
        }

        public List<MessageSaveData> GetLetterSpawnedList
        {
            get { return _letterSpawnedList; }
        }

        public List<PropSaveData> GetListOfStoragesCreated
        {
            // FindAll builds a new list on each call, so adding to or removing from the result
            // does not change listOfPropsCreated; only props whose IsStorage is true are included.
            get { return listOfPropsCreated.FindAll(x => x.IsStorage == true); }
        }

        public List<QuestSaveData> GetQuestsList
        {
            get { return questsList; }
        }

        public List<QuestSaveData> GetOpenQuestsWaitingList
        {
            get { return openQuestsWaitingList; }
        }
        
        public DateData GetCurrentDate
        {
            get { return currentDate; }
        }

        public List<PropInteractedData> GetListOfPropsInteracted
        {
            get { return listOfPropsInteracted; }
        }

        public List<PropSaveData> GetListOfPropsCreated
        {
            get { return listOfPropsCreated; }
        }

        public List<PropInteractedData> GetListOfSceneryPropsDestroyed
        {
            get { return listOfSceneryPropsDestroyed; }
        }

        public List<string> GetPlacesDiscovered
        {
            get { return placesDiscovered; }
        }

        /// <summary>
        /// Returns a new Vector3 each time, so changing the result does not move the saved
        /// position; use SetPlayerPosition for that.
        /// </summary>
        public Vector3 GetPlayerPosition
        {
            get { return new Vector3(playerPosX, playerPosY, playerPosZ); }
        }

        public GameMode GetGameModeProfile
        {
            get { return gameModeProfile; }
        }

        public bool GetTutorialModeEnabled
        {
            get { return tutorialModeEnabled; }
        }

        public bool GetNewGamePlusEnabled
        {
            get { return newGamePlusEnabled; }
        }

        public string GetPropertyName
        {
            get { return propertyName; }
        }
        public string GetTownName
        {
            get { return townName; }
        }
        public string GetRegionName
        {
            get { return regionName; }
        }

        public PropSaveData GetPropByUniqueId(int propUniqueId)
        {
            // Returns the first created prop with this owned id, or the default value when none
            // matches.
            return listOfPropsCreated.Find(x => x.GetOwnedId == propUniqueId);
        }

        public PropSaveData GetPropByPrefabId(int propArrayId)
        {
            // Several props can share a prefab id; only the first in list order is returned.
            return listOfPropsCreated.Find(x => x.GetPrefabId == propArrayId);
        }

        public TutorialSaveData GetTutorialSaveData
        {
            get { return tutorialSaveData; }
        }

        public int GetFinanceDaily(FinanceTransaction type)
        {
            // Indexes directly with the enum value, so a value outside 0 to 5 throws. The monthly
            // and yearly versions below work the same way.
            return financeDaily[(int)type];
        }

        public int GetFinanceMonthly(FinanceTransaction type)
        {
            return financeMonthly[(int)type];
        }

        public int GetFinanceYearly(FinanceTransaction type)
        {
            return financeYearly[(int)type];
        }

        /// <summary>
        /// These array getters return the stored arrays, not copies, so writing into them changes
        /// the saved totals.
        /// </summary>
        public int[] GetFinanceDaily()
        {
            return financeDaily;
        }

        public int[] GetFinanceMonthly()
        {
            return financeMonthly;
        }
        
        public int[] GetFinanceYearly()
        {
            return financeYearly;
        }

        public int GetFinanceLastYear
        {
            get { return financeLastYear; }
        }

        /// <summary>
        /// Adds up every slot of whichever period array is passed in; for example {10, -4, 0, 0, 0,
        /// 0} gives 6. Negative entries lower the total.
        /// </summary>
        public int GetFinanceSum(int[] periodFinance)
        {
            int sum = 0;
            for (int i = 0; i < periodFinance.Length; i++)
            {
                sum += periodFinance[i];
            }
            return sum;
        }

        /// <summary>
        /// Generate a random NAME (for animals, etc).
        /// </summary>
        public string GenerateRandomName()
        {
            // Nine fixed syllables; the name is built from three of them.
            string[] arr = { "as", "ped", "ur", "gi", "ol", "ka", "fe", "bi", "mo" };
            System.Random rnd = new System.Random();
            // Sorting by a random key for each element gives a random ordering, so the first three
            // entries are three different syllables. For example "ka", "ol", "fe" give "kaolfe".
            var chars = arr.OrderBy(x => rnd.Next()).ToArray();

            return chars[0] + chars[1] + chars[2];
        }

        /// <summary>
        /// Like GetPlayerPosition, this builds a new Vector3 from the three stored floats on each
        /// call.
        /// </summary>
        public Vector3 GetHousePosition
        {
            get { return new Vector3(_housePositionX, _housePositionY, _housePositionZ); }
        }

        public Vector3 GetHouseRotation
        {
            get { return new Vector3(_houseRotationX, _houseRotationY, _houseRotationZ); }
        }

        public int GetHouseLevel
        {
            get { return _houseLevel; }
        }

        public int GetHouseWallInteriorPaintId
        {
            get { return _houseWallInteriorPaintId; }
        }

        public int GetHouseWallExteriorPaintId
        {
            get { return _houseWallExteriorPaintId; }
        }

        public int GetHouseFloorId
        {
            get { return _houseFloorId; }
        }

        public int GetHouseRoofId
        {
            get { return _houseRoofId; }
        }

        public int GetStartingIslandId
        {
            get { return _startingIslandId; }
        }

        public List<PedestalSaveData> GetListOfPedestals
        {
            get { return _listOfPedestals; }
        }

        // STAFF GETTER
        public List<StaffDataSave> GetListOfStaffHired
        {
            get
            {
                return _listOfStaffHired;
            }
        }

        public List<PetSaveData> GetPetList
        {
            get { return _petList; }
        }

        #endregion

        #region Setters

        /// <summary>
        /// The setters are write-only properties; values are read back through the matching Get
        /// properties above.
        /// </summary>
        public string SetWorldDataName
        {
            set { worldDataName = value; }
        }

        public WorldScenesAndPoints SetWorldPointSaved
        {
            set { worldPointSaved = value; }
        }

        public int SetPlayerSpawnPointId
        {
            set { playerSpawnPointId = value; }
        }
        
        /// <summary>
        /// Copies the x, y and z components into the three serialized floats.
        /// </summary>
        public void SetPlayerPosition(Vector3 pos)
        {
            this.playerPosX = pos.x;
            this.playerPosY = pos.y;
            this.playerPosZ = pos.z;
        }

        public GameMode SetGameModeProfile
        {
            set { gameModeProfile = value; }
        }

        public bool SetTutorialModeEnabled
        {
            set { tutorialModeEnabled = value; }
        }

        public bool SetNewGamePlusEnabled
        {
            set { newGamePlusEnabled = value; }
        }

        public string SetPropertyName
        {
            set { propertyName = value; }
        }
        public string SetTownName
        {
            set { townName = value; }
        }
        public string SetRegionName
        {
            set { regionName = value; }
        }

        /// <summary>
        /// Same split as SetPlayerPosition; SetHouseRotation below stores its vector the same way.
        /// </summary>
        public void SetHousePosition(Vector3 pos)
        {
            this._housePositionX = pos.x;
            this._housePositionY = pos.y;
            this._housePositionZ = pos.z;
        }

        public void SetHouseRotation(Vector3 rot)
        {
            this._houseRotationX = rot.x;
            this._houseRotationY = rot.y;
            this._houseRotationZ = rot.z;
        }

        public int SetHouseLevel
        {
            set { _houseLevel = value; }
        }
        public int SetHouseInteriorPaintId
        {
            set { _houseWallInteriorPaintId = value; }
        }
        public int SetHouseExteriorPaintId
        {
            set { _houseWallExteriorPaintId = value; }
        }
        public int SetFloorId
        {
            set { _houseFloorId = value; }
        }
        public int SetRoofId
        {
            set { _houseRoofId = value; }
        }
        public int SetStartingIsland
        {
            set { _startingIslandId = value; }
        }
        #endregion

        #region GlobalPropFunctions
        /// <summary>
        /// Runs one update over all created props. powerGenerators holds props with fuel above 0
        /// and cropsAvailable holds crop props, both taken before the loop. A prop that needs
        /// energy is powered by the first generator closer than energyMinDistance. A powered prop
        /// advances its crafting timer and, if it can water crops, waters every crop within its own
        /// GetWaterCropDistance. A prop that needs energy but has no generator in range is marked
        /// unpowered and its timer is not advanced. A prop that needs no energy always advances.
        /// After the loop, each listed generator burns fuelDecrease.
        /// </summary>
        public void HandlesChecksData(float fuelDecrease, float energyMinDistance)
        {
            int totalPropsNr = listOfPropsCreated.Count;

            // The generator list is fixed before the loop and fuel is burned only after it, so a
            // generator with fuel at the start powers its neighbours during this call even if this
            // burn empties it.
            var powerGenerators = listOfPropsCreated.FindAll(x => x.GetEnergyFuelLeft > 0);
            var cropsAvailable = listOfPropsCreated.FindAll(x => x.IsCrop == true);

            for (int i = 0; i < totalPropsNr; i++)
            {
                if (listOfPropsCreated[i].GetRequiresEnergy)
                {
                    bool isEnergized = false;
                    for (int j = 0; j < powerGenerators.Count; j++)
                    {
                        // The distance test is strict. With energyMinDistance 10, a generator at
                        // (0,0,0) and a prop at (6,0,8) are exactly 10 apart, so that generator
                        // does not power the prop.
                        if (Vector3.Distance(powerGenerators[j].GetPosition(), listOfPropsCreated[i].GetPosition()) < energyMinDistance)
                        {
                            isEnergized = true;

                            listOfPropsCreated[i].SetIsEnergized(true);
                            listOfPropsCreated[i].CraftingUpdateTimer();

                            // One generator in range is enough, so a prop that cannot water crops
                            // stops searching here.
                            if (!listOfPropsCreated[i].CanWaterCrops)
                                break;

                            // ASSIGN WATER TO CROP WITHIN RANGE HERE (if prop can water a crop - specific)
                            for (int k = 0; k < cropsAvailable.Count; k++)
                            {
                                // This range test is inclusive, unlike the strict energy test
                                // above: a crop exactly at GetWaterCropDistance still gets
                                // watered.
                                if (Vector3.Distance(cropsAvailable[k].GetPosition(), listOfPropsCreated[i].GetPosition()) <= listOfPropsCreated[i].GetWaterCropDistance)
                                {
                                    cropsAvailable[k].CropSetWatered();
                                }
                            }
                            // Stops after the first powering generator, so each prop waters its
                            // crops at most once per call, however many generators are in range.
                            break;
                        }
                    }

                    // Only reached with isEnergized still false when no generator in the list was
                    // close enough.
                    if (!isEnergized)
                        listOfPropsCreated[i].SetIsEnergized(false);
                }
                else
                {
                    listOfPropsCreated[i].CraftingUpdateTimer();
                }
            }

            // Burns fuel only for the generators found at the start of the call, whether or not
            // anything was near them.
            for (int i = 0; i < powerGenerators.Count; i++)
            {
                powerGenerators[i].PowerGeneratorUpdateTimer(fuelDecrease);
            }
        }

        #endregion

        #region VehicleFunctions

        /// <summary>
        /// Only the sea list is searched; land vehicles never count as a boat.
        /// </summary>
        public bool CheckIfPlayerHasBoat()
        {
            return vehiclesSeaList.Any(x => x.GetVehicleType == VehicleType.Boat);
        }

        public VehicleSaveData VehicleGetBoat()
        {
            return vehiclesSeaList.Find(x => x.GetVehicleType == VehicleType.Boat);
        }

        /// <summary>
        /// Copies boat type, name, fuel capacity and maximum resistance from the VehicleData into a
        /// new record. Then it removes the first existing Boat from the sea list and appends the
        /// new one.
        /// </summary>
        public void VehicleAddBoat(VehicleData vehicle)
        {
            VehicleSaveData newVehicle = new VehicleSaveData();
            // The boat gets id -1 rather than an id from the vehicle sequence. RemoveVehicle
            // searches only the land list, so it never matches the boat.
            newVehicle.SetUniqueId(-1);

            newVehicle.SetBoatArrayId(vehicle.GetBoatArrayId);
            newVehicle.SetType(vehicle.GetVehicleType);
            newVehicle.SetName(vehicle.GetLocalizationName);
            newVehicle.SetFuelAndResistance(vehicle.GetFuelCapacity, vehicle.GetMaxResistance);

            // removed old boat if exists
            for (int i = 0; i < vehiclesSeaList.Count; i++)
            {
                if (vehiclesSeaList[i].GetVehicleType == VehicleType.Boat)
                {
                    vehiclesSeaList.RemoveAt(i);
                    break;
                }
            }

            vehiclesSeaList.Add(newVehicle);
        }

        /// <summary>
        /// Records a land vehicle with the given id, home prop, fuel and resistance, and takes its
        /// position from the transform; rotation is not stored. The boat array id is set to -1 for
        /// land vehicles.
        /// </summary>
        public VehicleSaveData AddNewLandVehicle(int newUniqueId, VehicleType vehicleType, int homePropId, float resistance, float fuel, Transform vehicleTransform)
        {
            VehicleSaveData newVehicle = new VehicleSaveData();
            newVehicle.SetUniqueId(newUniqueId);

            newVehicle.SetBoatArrayId(-1);
            newVehicle.SetType(vehicleType);
            newVehicle.SetHomeId(homePropId);
            newVehicle.SetName("");
            newVehicle.SetFuelAndResistance(fuel, resistance);
            newVehicle.SetVehiclePosition(vehicleTransform.position);

            // removed old bike if exists
            if (vehicleType == VehicleType.Bicycle)
            {
                for (int i = 0; i < vehiclesLandList.Count; i++)
                {
                    if (vehiclesLandList[i].GetVehicleType == VehicleType.Bicycle)
                    {
                        vehiclesLandList.RemoveAt(i);
                        break;
                    }
                }
            }

            vehiclesLandList.Add(newVehicle);

            return newVehicle;
        }

        /// <summary>
        /// Returns a garage kind code, not a prop id. It returns 1 as soon as a small garage exists
        /// and the vehicle is a bicycle or scooter, and 2 if a big garage exists and it is a
        /// quadricycle. Otherwise it returns 0, including for boats or when no garage prop exists.
        /// It looks only at whether such a garage prop exists.
        /// </summary>
        public int VehicleGetAvailableGarageId(VehicleType vehicleType)
        {
            for (int i = 0; i < listOfPropsCreated.Count; i++)
            {
                if (listOfPropsCreated[i].IsGarageSmall && (vehicleType == VehicleType.Bicycle || vehicleType == VehicleType.Scooter))
                    return 1;
                if (listOfPropsCreated[i].IsGarageBig && vehicleType == VehicleType.Quadricycle)
                    return 2;
            }

            return 0;
        }

        /// <summary>
        /// True only when the land list holds at least one bicycle, one scooter and one
        /// quadricycle. Extra copies of a type make no difference.
        /// </summary>
        public bool VehicleGetIfAllVehiclesBuilt()
        {
            int bikes = 0;
            int scooters = 0;
            int quads = 0;
            for (int i = 0; i < vehiclesLandList.Count; i++)
            {
                if (vehiclesLandList[i].GetVehicleType == VehicleType.Bicycle)
                    bikes++;

                if (vehiclesLandList[i].GetVehicleType == VehicleType.Scooter)
                    scooters++;

                if (vehiclesLandList[i].GetVehicleType == VehicleType.Quadricycle)
                    quads++;
            }

            Debug.Log("Checking vehicles achievement, bikes " + bikes + ", scooters " + scooters + ", quads" + quads);
            return (bikes > 0 && scooters > 0 && quads > 0);
        }

        /// <summary>
        /// Removes the first land vehicle with this id and stops; when none matches it only logs an
        /// error.
        /// </summary>
        public void RemoveVehicle(int uniqueId)
        {
            for (int i = 0; i < vehiclesLandList.Count; i++)
            {
                if (vehiclesLandList[i].GetUniqueId == uniqueId)
                {
                    vehiclesLandList.RemoveAt(i);
                    return;
                }
            }
            Debug.LogError("ERROR: vehicle to delete from saved game NOT FOUND");
        }
        #endregion

        #region OwnedPropFunctions

        /// <summary>
        /// Finds a record either by scenery id or by owner id. &amp;&amp; binds tighter than ||, so
        /// this is the same grouping as the explicit parentheses in PropAddAsInteracted. A stored
        /// id of -1 never matches on its side. Returns that record's days left, or 0 when none is
        /// found.
        /// </summary>
        public int PropCheckInteractedDaysLeft(int propId, int ownerId)
        {
            PropInteractedData propInteractedFound = listOfPropsInteracted.Find(x => x.GetSceneryPropId == propId && x.GetSceneryPropId != -1 || x.GetOwnedByPlayerId == ownerId && x.GetOwnedByPlayerId != -1);

            if (propInteractedFound != null)
            {
                return propInteractedFound.GetDaysLeft;
            }
            return 0;
        }
                
        /// <summary>
        /// Adds or updates a record: when a record already matches by scenery id or owner id, only
        /// its days left is replaced with daysToWait. Otherwise a new record is stored with both
        /// ids. A stored -1 never matches, so a record with scenery id -1 can only be found through
        /// its owner id.
        /// </summary>
        public void PropAddAsInteracted(int propId, int ownedByPlayerId, int daysToWait)
        {
            // check if prop is here or already created.
            PropInteractedData propInteractedFound = listOfPropsInteracted.Find(x => (x.GetSceneryPropId == propId && x.GetSceneryPropId != -1) || (x.GetOwnedByPlayerId != -1 && x.GetOwnedByPlayerId == ownedByPlayerId));

            if (propInteractedFound != null)
            {
                propInteractedFound.SetDaysLeft = daysToWait;
                return;
            }

            // add new prop
            PropInteractedData newPropInteracted = new PropInteractedData
            {
                SetPropId = propId,
                SetOwnedByPlayerId = ownedByPlayerId,
                SetDaysLeft = daysToWait
            };
            listOfPropsInteracted.Add(newPropInteracted);
        }

        /// <summary>
        /// Returns the days left for a destroyed scenery prop, or 0 when it is not in the list.
        /// </summary>
        public int PropCheckSceneryDestroyedDaysLeft(int propId)
        {
            PropInteractedData propDestoryedFound = listOfSceneryPropsDestroyed.Find(x => x.GetSceneryPropId == propId);

            if (propDestoryedFound != null)
            {
                if (propId == 565)
                    Debug.Log("Prop " + propId + " found!");

                return propDestoryedFound.GetDaysLeft;
            }
            return 0;
        }

        /// <summary>
        /// Adds or updates a record keyed by scenery id: an existing record has only its days left
        /// replaced. A new record gets the prop id and days and nothing else.
        /// </summary>
        public void PropSceneryAddAsDestroyed(int propId, int daysLeft)
        {
            // check if prop is here or already created.
            PropInteractedData propDestroyedFound = listOfSceneryPropsDestroyed.Find(x => x.GetSceneryPropId == propId);

            if (propDestroyedFound != null)
            {
                propDestroyedFound.SetDaysLeft = daysLeft;
                return;
            }

            PropInteractedData newPropDestroyed = new PropInteractedData
            {
                SetPropId = propId,
                SetDaysLeft = daysLeft
            };
            listOfSceneryPropsDestroyed.Add(newPropDestroyed);
        }

        /// <summary>
        /// Saves a new player-built prop from its transform: position, rotation and local scale.
        /// The alias joins the transform name and the id; for example "Fence" with id 12 gives
        /// "Fence_12". This method does not check whether newUniqueId is already in use.
        /// </summary>
        public PropSaveData AddNewCreatedProp(int newUniqueId, int prefabId, DateData dateToAdd, Transform propTransform)
        {
            PropSaveData newProp = new PropSaveData();
            newProp.SetAlias(propTransform.name + "_" + newUniqueId);
            newProp.SetOwnedPropId(newUniqueId);
            newProp.SetPrefabId(prefabId);
            newProp.SetDateAdded(dateToAdd);
            newProp.SetPosition(propTransform.position);
            newProp.SetRotation(propTransform.rotation);
            newProp.SetSize(propTransform.localScale);
            listOfPropsCreated.Add(newProp);

            return newProp;
        }

        /// <summary>
        /// Removes the first created prop with this owned id, along with the first interacted
        /// record whose owner id matches. If no prop matches, nothing changes and nothing is
        /// logged.
        /// </summary>
        public void RemoveCreatedProp(int ownedId)
        {
            for (int i = 0; i < listOfPropsCreated.Count; i++)
            {
                if (listOfPropsCreated[i].GetOwnedId == ownedId)
                {
                    // remove crops interacted in the process, if existent
                    for (int j = 0; j < listOfPropsInteracted.Count; j++)
                    {
                        if (listOfPropsInteracted[j].GetOwnedByPlayerId == ownedId)
                        {
                            listOfPropsInteracted.RemoveAt(j);
                            break;
                        }
                    }

                    listOfPropsCreated.RemoveAt(i);

                    return;
                }
            }
        }

        /// <summary>
        /// Returns 1 when dtSaved falls on or after dtToCheck, and 0 when it is earlier. It
        /// compares year, then month, then day and ignores the hour. For example, with both dates
        /// in year 1, month 4, a saved day of 10 against a checked day of 10 gives 1, and a saved
        /// day of 9 gives 0.
        /// </summary>
        private int CompareDates(DateData dtToCheck, DateData dtSaved)
        {
            if (dtSaved.year > dtToCheck.year)
                return 1;

            if (dtSaved.year < dtToCheck.year)
                return 0;

            if (dtSaved.month > dtToCheck.month)
                return 1;

            if (dtSaved.month < dtToCheck.month)
                return 0;

            if (dtSaved.day >= dtToCheck.day)
                return 1;

            return 0;
        }

        /// <summary>
        /// Each counter method returns the current value and then advances it, so successive calls
        /// give 0, 1, 2 and so on, and the saved value is always the next unused id.
        /// </summary>
        public int GetUniqueItemIdAndSetNext()
        {
            return uniqueItemIdsSequence++;
        }

        public int GetUniqueOwnedPropIdAndSetNext()
        {
            return uniqueOwnedPropIdSequence++;
        }

        public int GetUniqueOwnedAnimalIdAndSetNext()
        {
            return uniqueOwnedAnimalIdSequence++;
        }

        public int GetUniqueOwnedVehicleIdAndSetNext()
        {
            return uniqueOwnedVehicleIdSequence++;
        }

        public int GetUniqueOwnedPetIdAndSetNext()
        {
            return _uniqueOwnedPetIdSequence++;
        }

        #endregion

        #region AnimalsOwnedFunctions

        /// <summary>
        /// Creates a farm animal record with a random name from GenerateRandomName. Its home
        /// position is set to the position where it spawned, along with its home prop id and
        /// whether it is adult. The caller supplies the unique id.
        /// </summary>
        public AnimalSaveData AddNewCreatedAnimal(int newUniqueId, AnimalIds animalId, DateData dateToAdd, Transform animalTransform, int homePropId, bool adultAnimal)
        {
            AnimalSaveData newAnimal = new AnimalSaveData();
            newAnimal.SetAnimalUniqueId(newUniqueId);
            newAnimal.SetAnimalName(GenerateRandomName());
            newAnimal.SetAnimalId(animalId);
            newAnimal.SetDateAdded(dateToAdd);
            newAnimal.SetPosition(animalTransform.position);
            newAnimal.SetRotation(animalTransform.rotation);
            newAnimal.SetHomePosition(animalTransform.position);
            newAnimal.SetAnimalHomePropId(homePropId);
            newAnimal.SetAdultAnimal(adultAnimal);

            animalList.Add(newAnimal);
            
            return newAnimal;
        }

        /// <summary>
        /// Removes the first animal with this id; when none matches it only logs an error.
        /// </summary>
        public void RemoveAnimal(int uniqueId)
        {
            for (int i = 0; i < animalList.Count; i++)
            {
                if (animalList[i].GetAnimalUniqueId == uniqueId)
                {
                    animalList.RemoveAt(i);
                    return;
                }
            }
            Debug.LogError("ERROR: animal to delete from saved game NOT FOUND");
        }
        #endregion

        #region MessagesFunctions

        /// <summary>
        /// Appends without a duplicate check; MessageCheckIfExist is the separate test for a letter
        /// id already in the log.
        /// </summary>
        public void MessageAddNewInGame(int letterId, DateData date)
        {
            MessageSaveData message = new MessageSaveData();
            message.SetInGameMessage(letterId, date);
            messageList.Add(message);
        }

        public bool MessageCheckIfExist(int letterId)
        {
            for (int i = 0; i < messageList.Count; i++)
            {
                if (messageList[i].GetMessageId == letterId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first logged message with this id, or the default value when none.
        /// </summary>
        public MessageSaveData MessageGetSavedData(int letterId)
        {
            return messageList.Find(x => x.GetMessageId == letterId);
        }
        #endregion

        #region LettersFunctions
        /// <summary>
        /// Creates the spawned-letter list when it is null before searching it.
        /// LetterAddInListAsProp has no such check, so it depends on the list existing already.
        /// </summary>
        public bool LetterCheckIfExist(int letterId)
        {
            if (_letterSpawnedList == null)
                _letterSpawnedList = new List<MessageSaveData>();

            for (int i = 0; i < _letterSpawnedList.Count; i++)
            {
                if (_letterSpawnedList[i].GetMessageId == letterId)
                {
                    return true;
                }
            }
            return false;
        }

        public void LetterAddInListAsProp(int letterId, DateData date)
        {
            MessageSaveData message = new MessageSaveData();
            message.SetInGameMessage(letterId, date);
            _letterSpawnedList.Add(message);
        }
        #endregion

        #region NpcFunctions

        /// <summary>
        /// Returns the response for talking to an NPC. A record that is missing or not yet met
        /// leads to a first meeting, stored only when updateData is true. When the first meeting is
        /// today, it returns JustFirstMet. On the first talk of a later day, it returns the next
        /// chat for the current season. Later talks that same day get a greeting based on the hour.
        /// </summary>
        public NpcInteractionResult NpcCheckInteraction(CharacterIds npcId, bool updateData, bool isMultiplayer)
        {
            bool found = false;
            int positionFound = 0;

            for (int i = 0; i < npcInteractedList.Count; i++)
            {
                if (npcInteractedList[i].GetNpcId == npcId)
                {
                    // A record can exist without being met, for example when
                    // NpcAddRelationshipPoint created it, so such a record is sent to the
                    // first-meeting path.
                    if (!npcInteractedList[i].GetAlreadyMet)
                    {
                        found = true;
                        positionFound = i;
                        break;
                    }

                    // Here CompareDates returns 1 when the first-met date is today or later, so
                    // JustFirstMet is returned on any call made on the meeting day.
                    if (CompareDates(currentDate, npcInteractedList[i].GetFirstMetDate) == 1)
                    {
                        return NpcInteractionResult.JustFirstMet;
                    }
                    
                    // A result of 0 means the last chat date is before today, so this is the first
                    // talk of a new day and a new chat line is due.
                    if (CompareDates(currentDate, npcInteractedList[i].GetLastChatIdDateAdded) == 0)
                    {
                        Debug.Log("TO DO: check day seasons for chat.");
                        // The chat id is read before it is increased. On the day after meeting,
                        // the stored 0 gives result 10 and 1 is stored; the next new day gives 11.
                        // Setting the date to today sends later calls that day to the hour-based
                        // greeting below.
                        int lastChatId = npcInteractedList[i].GetLastChatIdOfSeason[(int)currentDate.season];
                        if (updateData)
                        {
                            npcInteractedList[i].SetLastChatIdOfSeason(currentDate.season, (lastChatId + 1));
                            npcInteractedList[i].SetLastChatIdDate(currentDate);
                        }
                        // The Pilot always gets BgChat_0 on a new day, even though its chat id and
                        // date are still updated when updateData is true.
                        if (npcId == CharacterIds.Pilot)
                            return NpcInteractionResult.BgChat_0;
						else
							return (NpcInteractionResult)(10 + lastChatId); // id 10, 11, 12, etc for chats not first met.
                    }

                    // The hour picks the greeting: 6 to 11 is morning and 12 to 17 is afternoon.
                    // Every other hour, including 0 to 5, is night.
                    if (currentDate.hour >= 6 && currentDate.hour < 12)
                    {
                        return NpcInteractionResult.DayAnswerMorning;
                    }
                    else if (currentDate.hour >= 12 && currentDate.hour < 18)
                    {
                        return NpcInteractionResult.DayAnswerAfternoon;
                    }
                    else
                    {
                        return NpcInteractionResult.DayAnswerNight;
                    }
                }
            }

            // Reached when no met record exists. With updateData false nothing is stored, so
            // repeated calls keep returning FirstMet.
            if (updateData)
            {
                if (found)
                {
                    // A record that exists but is not met is updated in place and marked met; a
                    // missing one is created as met.
                    NpcUpdateData(npcId, true, true, npcInteractedList[positionFound]);
                }
                else
                {
                    NpcUpdateData(npcId, false, true, null);
                }
            }


            // act weird in multiplayer
            if (npcId == CharacterIds.Elder && isMultiplayer)
            {
                return NpcInteractionResult.BgChat_0;
            }
            return NpcInteractionResult.FirstMet;
        }

        /// <summary>
        /// Passing updating true with a record resets that record's current-season chat id to 0,
        /// stamps both dates with today and marks it met. Passing updating false builds a new
        /// record, which is marked met only when setMet is true. Passing updating true without a
        /// record changes nothing and only logs an error.
        /// </summary>
        private void NpcUpdateData(CharacterIds npcId, bool updating, bool setMet, NpcDataSave tempNpc = null)
        {
            if (updating && tempNpc != null)
            {
                tempNpc.SetNpcId(npcId);
                tempNpc.SetLastChatIdOfSeason(currentDate.season, 0);
                tempNpc.SetLastChatIdDate(currentDate);
                tempNpc.SetAlreadyMet();
                tempNpc.SetDateOfTheFirstMet(currentDate);
                return;
            }
            else if (!updating)
            {
                // The 4 passed to the NpcDataSave constructor is used as given.
                NpcDataSave newNpc = new NpcDataSave(4);
                newNpc.SetNpcId(npcId);
                newNpc.SetLastChatIdOfSeason(currentDate.season, 0);
                newNpc.SetLastChatIdDate(currentDate);
                if (setMet)
                {
                    newNpc.SetAlreadyMet();
                    newNpc.SetDateOfTheFirstMet(currentDate);
                }

                // debug check 
                for (int i = 0; i < npcInteractedList.Count; i++)
                {
                    if (npcInteractedList[i].GetNpcId == npcId)
                    {
                        Debug.LogError("SaveDataWorld WARNING ERROR: trying to add an existing NPC to known list: " + npcId);
                        npcInteractedList[i].SetLastChatIdDate(currentDate);
                        npcInteractedList[i].SetAlreadyMet();
                        return;
                    }
                }
                Debug.Log("SaveDataWorld: Adding new NPC to known list.");
                npcInteractedList.Add(newNpc);
                return;
            }
            
            Debug.LogError("ERROR: no npc requirements met for NpcUpdateData in SaveData!");
        }

        /// <summary>
        /// An unknown NPC is first added as not met, so points can build up before the first
        /// meeting. The first record with the id then receives the points.
        /// </summary>
        public void NpcAddRelationshipPoint(CharacterIds npcId, int points)
        {
            bool playerKnown = false;
            for (int i = 0; i < npcInteractedList.Count; i++)
            {
                if (npcInteractedList[i].GetNpcId == npcId)
                {
                    playerKnown = true;
                    break;
                }
            }
            if (!playerKnown)
            {
                NpcUpdateData(npcId, false, false, null);
            }

            for (int i = 0; i < npcInteractedList.Count; i++)
            {
                if (npcInteractedList[i].GetNpcId == npcId)
                {
                    npcInteractedList[i].AddRelationshipLevel(points);
                    return;
                }
            }

            Debug.LogError("ERROR: no NPC found to add relationship points.");
        }

        /// <summary>
        /// Returns the first record with this id, or null after logging a warning.
        /// </summary>
        public NpcDataSave NpcGetFromListByIdType(CharacterIds npcId)
        {
            for (int i = 0; i < npcInteractedList.Count; i++)
            {
                if (npcInteractedList[i].GetNpcId == npcId)
                {
                    return npcInteractedList[i];
                }
            }
            Debug.LogWarning("WARNING: NPC was not found when looking by ID.");
            return null;
        }

        /// <summary>
        /// Clearing every record also clears the met flags, so the next NpcCheckInteraction with
        /// each NPC is a first meeting again.
        /// </summary>
        public void NpcResetRelationships()
        {
            Debug.Log("Relationships RESET!");
            npcInteractedList.Clear(); // loose all the relationships here, even though the player can revisit the town.
        }

        public void NpcMaxRelationships()
        {
            Debug.Log("Relationships maxed out (should be used for debug only)!");
            for (int i = 0; i < npcInteractedList.Count; i++)
            {
                npcInteractedList[i].SetRelationshipLevel(100);
            }
        }

        /// <summary>
        /// Counts every NPC record, including ones created by NpcAddRelationshipPoint before a
        /// meeting.
        /// </summary>
        public bool NpcMetAllTownNpcs(int totalNrNpcs)
        {
            return npcInteractedList.Count >= totalNrNpcs;
        }

        /// <summary>
        /// True only when there are at least totalNrNpcs records and every record has a level of 98
        /// or more. For example, one NPC at 97 makes it false.
        /// </summary>
        public bool NpcAllRelationsMaxed(int totalNrNpcs)
        {
            if (npcInteractedList.Count < totalNrNpcs)
            {
                return false;
            }

            for (int i = 0; i < npcInteractedList.Count; i++)
            {
                if (npcInteractedList[i].GetRelationshipLevel < 98)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An NPC with no record fails any level requirement; otherwise the test is level &gt;=
        /// levelReq.
        /// </summary>
        public bool NpcCheckRelationshipLevel(CharacterIds npcId, int levelReq)
        {
            for (int i = 0; i < npcInteractedList.Count; i++)
            {
                if (npcInteractedList[i].GetNpcId == npcId)
                {
                    return npcInteractedList[i].GetRelationshipLevel >= levelReq;
                }
            }
            return false;
        }
        
        #endregion

        #region PlacesDiscovered

        /// <summary>
        /// Returns true only when the name was new and has been added, and false for a repeat, so
        /// callers can react just once per place. The match is an exact string comparison.
        /// </summary>
        public bool AddNewPlaceDiscovered(string placeName)
        {
            // check if this place (sign) was already found earlier
            for (int i = 0; i < placesDiscovered.Count; i++)
            {
                if (placesDiscovered[i] == placeName)
                {
                    return false;
                }
            }

            placesDiscovered.Add(placeName);
            return true;
        }

        public bool CheckIfPlaceWasDiscovered(string placeName)
        {
            for (int i = 0; i < placesDiscovered.Count; i++)
            {
                if (placesDiscovered[i] == placeName)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Finance

        /// <summary>
        /// Applies one amount to all three periods at once; for example, 50 of a type with index 2
        /// adds 50 to slot 2 of the daily, monthly and yearly arrays. A negative amount subtracts.
        /// </summary>
        public void AddFinanceDailyTransaction(FinanceTransaction type, int amount)
        {
            int typeIndex = (int)type;
            financeDaily[typeIndex] += amount;
            financeMonthly[typeIndex] += amount;
            financeYearly[typeIndex] += amount;
        }

        /// <summary>
        /// Overwrites only the daily Staff slot. Unlike AddFinanceDailyTransaction, this leaves the
        /// monthly and yearly totals unchanged.
        /// </summary>
        public void SetFinanceDailyForStaff(int amount)
        {
            financeDaily[(int)FinanceTransaction.Staff] = amount;
        }

        /// <summary>
        /// Zeroes only the daily slots; monthly and yearly totals keep what was added.
        /// </summary>
        public void ResetFinanceDaily()
        {
            for (int i = 0; i < financeDaily.Length; i++)
            {
                financeDaily[i] = 0;
            }
        }

        public void ResetFinanceMonthly()
        {
            for (int i = 0; i < financeMonthly.Length; i++)
            {
                financeMonthly[i] = 0;
            }
        }

        /// <summary>
        /// Sums the slots before clearing them. For example, yearly {300, -120, 0, 0, -50, 0} sets
        /// financeLastYear to 130, and then all slots become 0.
        /// </summary>
        public void ResetFinanceYearly()
        {
            financeLastYear = GetFinanceSum(financeYearly);
            for (int i = 0; i < financeYearly.Length; i++)
            {
                financeYearly[i] = 0;
            }
        }
        #endregion

        #region GameEvents
        /// <summary>
        /// Adds a new event handled by Quests and delegated to events
        /// </summary>
        public void GameEvent_AddNew(int eventId, DateData date)
        {
            // Appends without checking for duplicates or for a null list; GameEvent_CheckIfExist
            // creates the list when it is null.
            GameEventDataSave addNewEvent = new GameEventDataSave();
            addNewEvent.SetEvent(eventId, date);
            _gameEventsSaved.Add(addNewEvent);
        }

        public bool GameEvent_CheckIfExist(int eventId)
        {
            if (_gameEventsSaved == null)
                _gameEventsSaved = new List<GameEventDataSave>();

            return _gameEventsSaved.Find(x => x.GetEventId == eventId) != null;
        }
        
        /// <summary>
        /// Replaces the list with an empty one, discarding every saved event.
        /// </summary>
        public void GameEvent_ResetAll()
        {
            _gameEventsSaved = new List<GameEventDataSave>();
        }
        #endregion

        #region Quests
        /// <summary>
        /// Removes every side quest. After each removal the scan starts again from index 0: j
        /// becomes -1 and the loop's j++ brings it to 0, and i takes the new count. For example,
        /// [Side, Main, Side] becomes [Main, Side] and then [Main].
        /// </summary>
        public void QuestsResetAllSides()
        {
            for (int i = questsList.Count, j = 0; j < i; j++)
            {
                if (questsList[j].GetQuestType == QuestType.SideQuest)
                {
                    questsList.RemoveAt(j);

                    i = questsList.Count;
                    j = -1;
                }
            }
        }

        /// <summary>
        /// True only when the list has an entry with this id that is also marked completed.
        /// </summary>
        public bool CheckIfQuestIsCompleted(int questId)
        {
            return questsList.Any(x => x.IsCompleted == true && x.GetQuestId == questId);
        }

        public bool CheckIfQuestIsInList(int questId)
        {
            return questsList.Any(x => x.GetQuestId == questId);
        }
        #endregion

        #region Pedestals
        /// <summary>
        /// Only creates the list when it is null; existing pedestal entries are kept.
        /// Pedestal_AddIntoSave does not check for null itself.
        /// </summary>
        public void Pedestal_Prepare()
        {
            if (_listOfPedestals == null)
                _listOfPedestals = new List<PedestalSaveData>();
        }

        /// <summary>
        /// Appends a slot and item pair without checking whether the slot is already saved.
        /// </summary>
        public void Pedestal_AddIntoSave(int pedestalId, int itemSavedId)
        {
            PedestalSaveData newPedestal = new PedestalSaveData
            {
                SetSlotIdSaved = pedestalId,
                SetItemIdSaved = itemSavedId
            };
            _listOfPedestals.Add(newPedestal);
        }
        #endregion

        #region StaffHelper
        /// <summary>
        /// Replaces the list with an empty one, discarding any staff already hired, unlike
        /// Pedestal_Prepare, which keeps existing entries.
        /// </summary>
        public void StaffSystem_PrepareStaff()
        {
            _listOfStaffHired = new List<StaffDataSave>();
        }

        /// <summary>
        /// Every staff member added here gets the Housekeeper type; the caller supplies the id, the
        /// name, the gender code and the house prop.
        /// </summary>
        public StaffDataSave StaffSystem_AddNewStaff(int uniqueId, string staffName, int gender, int propId)
        {
            StaffDataSave newStaff = new StaffDataSave
            {
                SetUniqueId = uniqueId,
                SetStaffName = staffName,
                SetGender = gender,
                SetStaffType = StaffType.Housekeeper,
                SetPropHouseId = propId
            };

            _listOfStaffHired.Add(newStaff);

            return newStaff;
        }

        /// <summary>
        /// Removes only the first staff member tied to this house prop; nothing happens when none
        /// matches.
        /// </summary>
        public void StaffSystem_RemoveStaffByPropId(int propId)
        {
            for (int i = 0; i < _listOfStaffHired.Count; i++)
            {
                if (_listOfStaffHired[i].GetPropHouseId == propId)
                {
                    _listOfStaffHired.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Post-increment, like the other id counters: returns the current value and then advances
        /// it.
        /// </summary>
        public int StaffGetUniqueIdAndSetNext()
        {
            return _uniqueIdSequenceForStaff++;
        }

        /// <summary>
        /// Returns the first created prop flagged as a staff house, or the default value when none
        /// exists; list order decides which one.
        /// </summary>
        public PropSaveData GetRandomStaffProp()
        {
            return listOfPropsCreated.Find(x => x.IsStaffHouse == true);
        }
        #endregion

        #region NewTutorialSystem
        /// <summary>
        /// Clears progress in both tutorial systems: the older TutorialSaveData and the list of new
        /// tutorial ids.
        /// </summary>
        public void ResetAllTutorials()
        {
            tutorialSaveData.ResetTutorials();
            ResetNewTutorials();
        }

        public void ResetNewTutorials()
        {
            _newTutorialIdsSaved = new List<int>();
        }

        /// <summary>
        /// Creates the id list when it is null, so an unset list reads as no tutorial seen.
        /// </summary>
        public bool CheckIfNewTutorialIdIsSaved(int id)
        {
            if (_newTutorialIdsSaved == null)
                _newTutorialIdsSaved = new List<int>();

            return _newTutorialIdsSaved.Any(x => x == id);
        }

        /// <summary>
        /// Adds the id only when it is not already present, so each tutorial id is stored at most
        /// once.
        /// </summary>
        public void SaveNewTutorialId(int id)
        {
            if (_newTutorialIdsSaved == null)
                _newTutorialIdsSaved = new List<int>();

            if (!_newTutorialIdsSaved.Any(x => x == id))
            {
                _newTutorialIdsSaved.Add(id);
            }
        }

        #endregion

        #region PetFunctions

        /// <summary>
        /// Mirrors AddNewCreatedAnimal for pets: the home position is the spawn position and the
        /// name comes from GenerateRandomName. The record goes into _petList.
        /// </summary>
        public PetSaveData AddNewCreatedPet(int newUniqueId, PetId animalId, DateData dateToAdd, Transform animalTransform, int homePropId, bool adultAnimal)
        {
            PetSaveData newAnimal = new PetSaveData();
            newAnimal.SetPetUniqueId(newUniqueId);
            newAnimal.SetPetName(GenerateRandomName());
            newAnimal.SetPetTypeId(animalId);
            newAnimal.SetDateAdded(dateToAdd);
            newAnimal.SetPosition(animalTransform.position);
            newAnimal.SetRotation(animalTransform.rotation);
            newAnimal.SetHomePosition(animalTransform.position);
            newAnimal.SetHomePropId(homePropId);
            newAnimal.SetAdultPet(adultAnimal);

            _petList.Add(newAnimal);

            return newAnimal;
        }

        /// <summary>
        /// Removes the first pet with this id; when none matches it only logs an error.
        /// </summary>
        public void RemovePet(int uniqueId)
        {
            for (int i = 0; i < _petList.Count; i++)
            {
                if (_petList[i].GetPetUniqueId == uniqueId)
                {
                    _petList.RemoveAt(i);
                    return;
                }
            }
            Debug.LogError("ERROR: PET to delete from saved game NOT FOUND");
        }

        /// <summary>
        /// Replaces the list with an empty one; _uniqueOwnedPetIdSequence is left as it is, so new
        /// pets keep getting ids that have not been used before.
        /// </summary>
        public void ResetPetList()
        {
            _petList = new List<PetSaveData>();
        }
        #endregion
    }
}
