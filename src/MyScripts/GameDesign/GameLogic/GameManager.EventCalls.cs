/*
 * Supplies game-wide helpers on the shared GameManager. Calendar queries and forward date
 * arithmetic come from timeWeatherManager, and dialog text has its placeholder tokens filled from
 * saved player and world data, localized input labels and NPC names from playerHud. Inspector
 * tuning values and delegate signatures sit alongside a coroutine that finishes a quest's
 * remaining phases. Text substitution runs in two stages, fixed tokens first and then every NPC
 * name code, so a token that becomes a name code in the first stage still ends up as a real name.
 */
using System.Collections;
using MyScripts.GameCore;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{


    /// <summary>
    /// This class instance is the main brain for all logic (make everything runs) in-game. Just one instance of this is allowed.
    /// </summary>
    public partial class GameManager : JokerBehaviour {
        #region Declarations

        //  ==========  COMPUTED PROPERTIES (IMMUTABLE ATTRIBUTES)

        public string GetDateInString(int year, int month, int day) => timeWeatherManager.GetDateFormat(year, month, day);
        /// <summary>
        /// Each calendar property reads timeWeatherManager on every access, so the values follow
        /// the current game time rather than a cached snapshot.
        /// </summary>
        public bool GetIfItIsNight => timeWeatherManager.GetIsItNight;
        public bool GetIfItIsWinter => timeWeatherManager.IsItWinter;
        public bool GetIfItIsRaining => timeWeatherManager.IsRainingOrSnowing;
        public int GetMonthsPerYear => timeWeatherManager.GetMonthsPerYear;
        public int GetDaysPerMonth => timeWeatherManager.GetDaysPerMonth;
        



        #endregion

        /// <summary>
        /// Adds howManyDays to the current saved date, carrying overflowing days into the next
        /// month and, past the last month, into month 1 of the next year. Example with 30 days per
        /// month and 12 months: current day 28 of month 12 plus 5 gives totalDays 33, so the day
        /// becomes 3, month 13 wraps to 1 and the year goes up by one.
        /// </summary>
        public DateData GetDateBasedInDays(int howManyDays) {
            // since its always counting from day one, we can use it to calculate forward
            int maxDaysInMonth = GetDaysPerMonth;
            // A fresh DateData is filled from the temporaries at the end, so the current date is
            // only read here.
            DateData calc = new DateData();
            //// first calculate the days ---------
            int totalDays = GetCurrentDate.day + howManyDays;

            // if the total is more than the max, we need to use months
            int tempDay;
            // Month and year start from the current date and change only when the summed days
            // exceed the month length.
            int tempMonth = GetCurrentDate.month;
            int tempYear = GetCurrentDate.year;
            // Strict comparison: a sum exactly equal to the month length, such as 30 with 30 days
            // per month, stays as the last day of the current month.
            if (totalDays > maxDaysInMonth) {
                tempDay = totalDays - maxDaysInMonth;
                tempMonth += 1;
                // also check if month is over - to increase another year
                if (tempMonth > GetMonthsPerYear) {
                    // Moving past the final month wraps to the first month and advances the year
                    // by one.
                    tempMonth = 1;
                    tempYear += 1;
                }
            }
            else {
                // No overflow, so the summed day is used as is; day 10 plus 4 gives day 14 of the
                // same month.
                tempDay = totalDays;
            }

            calc.day = tempDay;
            calc.month = tempMonth;
            calc.year = tempYear;
            return calc;
        }

        /// <summary>
        /// Call to replace any metatext in all NPC cutscenes dialogs (the ones from the unique quests or callable on trigger functions)
        /// </summary>
        public string GetTextReplacedByCodes(bool changeColor, string originalMsg, string originalColor = "") {
            // gather player and world names
            string plName = this.GetSavedDataPlayer.GetCharacterData.GetCharacterName;
            // Property, town and region names come from the saved world data, while the player
            // name comes from the saved player's character data.
            string plPropName = this.GetSavedDataWorld.GetPropertyName;
            string plTown = this.GetSavedDataWorld.GetTownName;
            string plRegion = this.GetSavedDataWorld.GetRegionName;
            // This yields the married NPC's placeholder code, such as "artistName", not a display
            // name; the NPC loop further down turns that code into the real name.
            string marriedNpcName = this.GetNpcNameCodeByCharacterId(this.GetSavedDataPlayer.GetMarriedToNpc);
            // set color back of string color if the parameter was passed;
            if (!string.IsNullOrEmpty(originalColor)) originalColor = "<color=" + originalColor + ">";

            // input locale code
            string movementMoveLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_movement") + (changeColor ? "</color>" + originalColor : "");
            // Every input label follows one pattern: with changeColor it is wrapped in
            // chatFeaturedColor tags and then reopens originalColor, so the text after the label
            // keeps the caller's color; "white" becomes "<color=white>" after the closing tag, and
            // an empty originalColor reopens nothing. The leading or trailing space differs per
            // label and is inserted exactly as written.
            string jumpLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_jump") + " " + (changeColor ? "</color>" + originalColor : "");
            string runLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_run") + " " + (changeColor ? "</color>" + originalColor : "");
            string interactionLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_interaction") + " " + (changeColor ? "</color>" + originalColor : "");
            string defenseLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_defense") + (changeColor ? "</color>" + originalColor : "");
            string actionLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_action") + (changeColor ? "</color>" + originalColor : "");
            string buildingLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + " " + Language_GetTextById("input_building") + (changeColor ? "</color>" + originalColor : "");
            string rebaseLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + " " + Language_GetTextById("input_rebase") + (changeColor ? "</color>" + originalColor : "");
            string questsLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_quests") + " " + (changeColor ? "</color>" + originalColor : "");
            string statsLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_stats") + (changeColor ? "</color>" + originalColor : "");
            string inventoryLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_inventory") + " " + (changeColor ? "</color>" + originalColor : "");
            string mapLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_map") + " " + (changeColor ? "</color>" + originalColor : "");
            string shortcutLocale = (changeColor ? "<color=" + chatFeaturedColor + ">" : "") + Language_GetTextById("input_quickSlots") + " " + (changeColor ? "</color>" + originalColor : "");

            // Putting all texts in the code.
            string newMsg = originalMsg.Replace("playerName", plName);
            // Replacements are plain, case-sensitive substring swaps applied in this order, so
            // text inserted by an earlier swap is scanned again by every later one.
            newMsg = newMsg.Replace("propertyName", plPropName);
            newMsg = newMsg.Replace("townName", plTown);
            newMsg = newMsg.Replace("regionName", plRegion);
            newMsg = newMsg.Replace("input_movement", movementMoveLocale);
            newMsg = newMsg.Replace("input_jump", jumpLocale);
            newMsg = newMsg.Replace("input_run", runLocale);
            newMsg = newMsg.Replace("input_interaction", interactionLocale);
            newMsg = newMsg.Replace("input_defense", defenseLocale);
            newMsg = newMsg.Replace("input_action", actionLocale);
            newMsg = newMsg.Replace("input_building", buildingLocale);
            newMsg = newMsg.Replace("input_rebase", rebaseLocale);
            newMsg = newMsg.Replace("input_quests", questsLocale);
            newMsg = newMsg.Replace("input_stats", statsLocale);
            newMsg = newMsg.Replace("input_inventory", inventoryLocale);
            newMsg = newMsg.Replace("input_map", mapLocale);
            // The "input_shortCuts" token is filled with the label looked up under
            // "input_quickSlots".
            newMsg = newMsg.Replace("input_shortCuts", shortcutLocale);
            // This must run before the NPC loop: it inserts a name code, which the loop then
            // replaces with that NPC's name from playerHud.
            newMsg = newMsg.Replace("npcToMarryName", marriedNpcName);

            // NPCS REAL NAME (WRITEN)
            for (int i = 0; i < 18; i++) {
                // Ids 0 through 17 are cast to CharacterIds and each returned code is swapped for
                // the entry at the same index of playerHud.GetCharactersNames, so that array needs
                // at least 18 entries in the same order as the enum values.
                string npcCode = GetNpcNameCodeByCharacterId((CharacterIds)i);
                newMsg = newMsg.Replace(npcCode, playerHud.GetCharactersNames[i]);

            }

            // The result is a new string; originalMsg is left unchanged because string Replace
            // returns copies.
            return newMsg;
        }

        /// <summary>
        /// Get the Name Code as string based on a CharacterId parameter passed (ex: "artistName")
        /// </summary>
        public string GetNpcNameCodeByCharacterId(CharacterIds charId) {
            // Maps each CharacterIds value to the placeholder token used inside dialog text;
            // GetTextReplacedByCodes and GetNpcRealNameByCharacterId both depend on these exact
            // spellings.
            string charCode;
            switch (charId) {
                case CharacterIds.Artist:
                    charCode = "artistName";
                    break;
                case CharacterIds.Trader:
                    charCode = "traderName";
                    break;
                // PlayerCharacter shares the "playerName" token that GetTextReplacedByCodes fills
                // with the saved player name before its NPC loop, so there the saved name takes
                // precedence over the playerHud entry.
                case CharacterIds.PlayerCharacter:
                    charCode = "playerName";
                    break;
                case CharacterIds.Herbalist:
                    charCode = "herbalistName";
                    break;
                case CharacterIds.Witch:
                    charCode = "witchName";
                    break;
                case CharacterIds.Mechanic:
                    charCode = "mechanicName";
                    break;
                case CharacterIds.Elder:
                    charCode = "elderName";
                    break;
                case CharacterIds.Captain:
                    charCode = "captainName";
                    break;
                case CharacterIds.Beggar:
                    charCode = "beggarName";
                    break;
                case CharacterIds.Doctor:
                    charCode = "doctorName";
                    break;
                case CharacterIds.Professor:
                    charCode = "professorName";
                    break;
                case CharacterIds.StudentFemale:
                    charCode = "studentFName";
                    break;
                case CharacterIds.StudentMale:
                    charCode = "studentMName";
                    break;
                case CharacterIds.Guard:
                    charCode = "guardName";
                    break;
                case CharacterIds.PubOwner:
                    charCode = "pubOwnerName";
                    break;
                case CharacterIds.Fisherman:
                    charCode = "fishermanName";
                    break;
                case CharacterIds.Pilot:
                    charCode = "pilotName";
                    break;
                // This token has no "Name" suffix, unlike the others.
                case CharacterIds.PlayerParents:
                    charCode = "playerParents";
                    break;

                // Unmatched ids return an empty string.
                default:
                    charCode = "";
                    break;
            }

            return charCode;
        }

        /// <summary>
        /// Get the Name of characters by their indexId.
        /// </summary>
        public string GetNpcRealNameByCharacterId(CharacterIds charId) {
            // Replacing the whole code with the indexed entry returns
            // playerHud.GetCharactersNames[(int)charId], so "artistName" becomes the artist's
            // stored name. charId must map to a non-empty code, since String.Replace throws
            // ArgumentException for an empty search string.
            string charCode = GetNpcNameCodeByCharacterId(charId);
            return charCode.Replace(charCode, playerHud.GetCharactersNames[(int)charId]);
        }


        #region General/Static Methods



        /// <summary>
        /// Call this to simply update the focus to the current state. This way we don't need to search game focus manually in all points of the game.
        /// </summary>
        private void SetUiFocus() {
            // UiGamePadHelper picks the focus target from the current gameState, so call this
            // after gameState has been assigned.
            UiGamePadHelper.Instance.SetFocusForGameState(this.gameState);
        }

        #endregion




        //  ==========  SERIALIZED
        [Header("======== BANKING")]
        [Tooltip("What are the rates per day for banking (amount to make from the bank)")]
        [SerializeField]
        private float _bankingDayRates = 0.015f;


        [Header("======== WEDDING")]
        [Tooltip("Minimum level required for relationship to be able to marry someone.")]
        [SerializeField]
        private int _weddingMinRelLevel = 95;

        [SerializeField]
        private string _endGameScene = "Map-EndGame";



        /// <summary>
        /// Both request ids start at -1 and are shown read-only in the Inspector.
        /// </summary>
        [Tooltip("Other players will request a PROP unique ID when building a prop.")]
        [SerializeField]
        [ReadOnly]
        private int _multiplayerPropRequestId = -1;

        [Tooltip("Other players will request a Vehicle unique ID when creating.")]
        [SerializeField]
        [ReadOnly]
        private int _multiplayerVehicleRequestId = -1;

        [Tooltip("How many days needs for the prop to re-grow (ONLY SCENERY PROPS)")]
        [Range(0, 30)]
        [SerializeField]
        private int _propDestroyedRespawnInDays = 20;

        [Tooltip("How many days needs for the fruit/item to respawn")]
        [Range(0, 30)]
        [SerializeField]
        private int _propItemRespawnInDays = 15;



        [SerializeField]
        private float musicVolumeDamp = 0.01f;

        [SerializeField]
        [Range(0, 1)]
        private float musicMaxVolumeOutdoor = 0.15f;

        [SerializeField]
        [Range(0, 1)]
        private float musicMaxVolumeIndoor = 0.05f;

        [Tooltip("Minimum amount of items a bag can hold (not to level up).")]
        [SerializeField]
        private int inventoryMinSlots = 6;

        [Tooltip("How much energy player restore per hour slept?")]
        [SerializeField]
        private float energyRestoredPerHourSleep = 12;

        [Tooltip("How much health player restore per hour slept?")]
        [SerializeField]
        private float healthRestoredPerHourSleep = 10;

        [Tooltip("How much money player loses when fainted/dead (in percentage)?")]
        [Range(0, 100)]
        [SerializeField]
        private float faintedLostCoins = 30;

        [Tooltip("How much XP the player gains by discovering a new place/location?")]
        [SerializeField]
        int placeDiscoveredXp = 75;
        [Tooltip("Costs to use airship.")]
        [SerializeField]
        private int _sailingAirshipCost = 2000;


        [Header("======== TRADE and SHOP")]
        [Tooltip("Percentage of how much a NPC will give a price to player by default.")]
        [Range(0.1f, 2)]
        [SerializeField]
        private float tradeDefaultSellValue = 1.5f;

        [Tooltip("Percentage of how much a NPC will pay the player by default.")]
        [Range(0.1f, 1)]
        [SerializeField]
        private float tradeDefaultBuyValue = 0.7f;



        [Header("======== CREATION MODE")]
        [Tooltip("Ideal height to be able to create a building or something on the terrain (define a limitation).")]
        [SerializeField]
        private float creationHeightAvg = 6;

        [Tooltip("Ideal height to be able to create a building or something on the terrain (define a limitation).")]
        [SerializeField]
        private float _creationHeightOutsideHome = 4;

        [Tooltip("VFX to call when we create a new prop/building.")]
        [SerializeField]
        private int creationVfxId = 3;

        /// <summary>
        /// A fixed ten-slot RaycastHit buffer, allocated once per instance.
        /// </summary>
        private RaycastHit[] creationRaycastResults = new RaycastHit[10];

        [SerializeField]
        private float _pixelScreenTolerance = 0.1f;



        [SerializeField]
        [Range(0, 1)]
        private float _pixelMoveSpeed = 0.25f;



        [Header("======== POWER GENERATOR")]
        [Tooltip("How fast it will decrease fuel from all power generator? The lower the slower.")]
        [SerializeField]
        private float powerGeneratorFuelDecrease = 0.03f;

        [Tooltip("Distance of any object to be from the nearest power generator or solar panel.")]
        [SerializeField]
        private float energyDefaultDistance = 11;



        [Header("======== QUESTS n CHAT")]
        [Tooltip("Chances to get an open quest at the day change, out of 10.")]
        [SerializeField]
        [Range(0, 10)]
        private int chancesToGetOpenQuest = 8;
        [Tooltip("How many open quests the player can have at the same time?")]
        [SerializeField]
        [Range(1, 10)]
        private int openQuestSimultaneously = 3;


        [Tooltip("Max visible pined quests on screen.")]
        [SerializeField]
        [Range(0, 10)]
        private int _maxPinedQuests = 4;

        [Tooltip("How fast the typing effect for texts should show? 0.1 means 10 letters per second.")]
        [SerializeField]
        private float chatTextSpeed = 0.01f;

        [SerializeField]
        private int questDaysToSolveOpenQuests = 3;

        // coroutines
        readonly WaitForSeconds _coroutineShortWait = new WaitForSeconds(0.2f);
        /// <summary>
        /// These WaitForSeconds instances are created once and reused by every yield; the 0.2
        /// second short wait paces Co_TryCompleteQuest.
        /// </summary>
        readonly WaitForSeconds _coroutineLongWait = new WaitForSeconds(0.9f);
        readonly WaitForSeconds _coroutineVeryLongWait = new WaitForSeconds(3);


        // temp
        private int _tempPedestalId = -1;
        /// <summary>
        /// Both pedestal temporaries start at -1.
        /// </summary>
        private int _tempPedestalItemId = -1;






        //  ==========  DELEGATES

        public delegate void _OnAnimalChangeName(int animalUniqueId, string newName);
        /// <summary>
        /// These delegate types only define callback signatures; animal and pet events are keyed by
        /// animalUniqueId.
        /// </summary>
        public delegate void _OnAnimalGoToMilkStanchion(int animalUniqueId, int propId, Vector3 destination);
        public delegate void _OnAnimalIsBusy(int animalUniqueId, bool isBusy);
        public delegate void _OnAnimalRemoveFromMilkStanchion(int animalUniqueId, int propId, Vector3 destination, bool consumeMilk);
        public delegate void _OnAnimalSetPosition(int animalUniqueId, Vector3 setPosition);
        public delegate void _OnAnimalSetSleep(int animalUniqueId, bool willSleep);

        public delegate void _OnCropWatered(int propOwnedId);

        public delegate void _OnPedestalReceiveBusy(int pedestalId, bool isBusy);
        public delegate void _OnPedestalSetItem(int pedestalId, int itemId);

        public delegate void _OnPetAddHappiness(int animalUniqueId, float hapAmount);
        public delegate void _OnPetChangeName(int animalUniqueId, string newName);
        public delegate void _OnPetIsBusy(int animalUniqueId, bool isBusy);
        public delegate void _OnPetSetPosition(int animalUniqueId, Vector3 setPosition);
        public delegate void _OnPetSetSleep(int animalUniqueId, bool willSleep);

        /// <summary>
        /// Prop delegates identify their target by propId, and several also pass an isPlayerOwned
        /// flag alongside it.
        /// </summary>
        public delegate void _OnPropAddFuelToPowerGenerator(int propId, float amount);
        public delegate void _OnPropAnimalAddFood(int propId, float amount);
        public delegate void _OnPropAnimalAddWater(int propId, float amount);
        public delegate void _OnPropAnimalInMilkStanchion(int propId, int animalUniqueId);
        public delegate void _OnPropAnimalItemReset(int propId);
        public delegate void _OnPropAnimalSyncFoodAndWater(int propId, float food, float water);
        public delegate void _OnPropCraftingReset(int propId);
        public delegate void _OnPropCraftingStartItem(int propId, int itemRefId, int totalAmount, int realAmount);
        public delegate void _OnPropCropHarvest(int propId);
        public delegate void _OnPropDoorToggle(bool isPlayerOwned, int propId);
        public delegate void _OnPropFertilized(int propId, bool upgraded);
        public delegate void _OnPropGetMilk(int propId);
        public delegate void _OnPropGoToMilkStanchion(int propId);
        public delegate void _OnPropHealthChange(int playerId, bool isPlayerOwned, int propId,
            float healthValue, bool cameFromExplosion);
        public delegate void _OnPropIsBusy(int propId, bool isBusy);
        public delegate void _OnPropItemCraftReset(int propId);
        public delegate void _OnPropPetAddFood(int propId, float amount);
        public delegate void _OnPropPetAddWater(int propId, float amount);
        public delegate void _OnPropPetSyncFoodAndWater(int propId, float food, float water);
        public delegate void _OnPropPlantSeeds(int propId, int itemId, int daysToHarvest);
        public delegate void _OnPropSetInteracted(bool isPlayerOwned, int propId);
        public delegate void _OnPropSetNewPosition(bool playerOwned, int propId, Vector3 newPos, Vector3 newRot);
        public delegate void _OnPropShopAddItem(int propId, int itemRefId, int quantity, float resLeft);
        public delegate void _OnPropShopBuilt();
        public delegate void _OnPropShopChangeCoins(int propId, int amount);
        public delegate void _OnPropShopItemSold(int propId, int itemId, int qtySold, int coinsGained);
        public delegate void _OnPropShopOpen(int propId, bool toggle);
        public delegate void _OnPropShopRemoveItem(int propId, int itemRefId, float resLeft, int qty, bool removeAll);
        public delegate void _OnPropShopUpdateDetails(int propId, int detailId, int detailNumber);

        public delegate void _OnPropStorageChestAddItem(int propId, int itemRefId, int quantity, float resLeft);
        public delegate void _OnPropStorageChestChangeName(int propId, string newName);
        public delegate void _OnPropStorageChestRemoveItem(int propId, int itemRefId,
            float resLeft, bool removeAll, int qty);

        public delegate void _OnPropStorageChestUnlock(int propId);
        public delegate void _OnPropStorageDeleteAllItems(int propId);

        public delegate void _OnPropWaterPump(bool isPlayerOwned, int propId);
        public delegate void _OnPropWillRebase(bool isPlayerOwned, int propId, bool isBusy);

        public delegate void _OnShopSoldItem(int propShopId);

        public delegate void _OnStaffFire(int staffUniqueId);
        public delegate void _OnStaffFireAll();
        public delegate void _OnStaffSetBehaviour(int staffUniqueId, int behaviourId, int propId);

        // NPC TOURIST
        public delegate void _OnTouristNpcBehaviour(int touristId, int behaviourId);
        /// <summary>
        /// Tourist NPC delegates take touristId first, with Vector3 values for destinations and
        /// positions.
        /// </summary>
        public delegate void _OnTouristNpcCancelShop(int touristId, Vector3 newDestination);
        public delegate void _OnTouristNpcGoToBeach(int touristId, int behaviourId, int beachId);
        public delegate void _OnTouristNpcGoToShop(int touristId, Vector3 shopLocation);
        public delegate void _OnTouristNpcInspectItem(int touristId, Vector3 fixNpcPos, Vector3 shopPos);
        public delegate void _OnTouristNpcSetRndVisual(int touristId, string rndVisual);

        public delegate void _OnTreasureTrySpawnItem(int propId);

        public delegate void _OnVehicleHealthChanged(int uniqueId, float amountChanged);
        public delegate void _OnVehicleRespawn(int uniqueId);


        public delegate void _OnWorldMapActive(bool worldMapIsActive);

        /// <summary>
        /// The signature carries a quest id and a phase number.
        /// </summary>
        public delegate void OnQuestPhaseFinished(int questId, int questPhase);


        #region Coroutines
        /// <summary>
        /// Used to finish all remaining quest phases, one phase at a time
        /// </summary>
        /// <param name="questId"> Which quest should be finished </param>
        /// <param name="castOnline"> Whether each finished phase should be sent to other players </param>
        private IEnumerator Co_TryCompleteQuest(int questId, bool castOnline = true) {
            // This first lookup only validates the quest: a null result or an already completed
            // quest logs a warning and ends the coroutine without finishing any phase.
            QuestSaveData thisQuest = GetSavedDataWorld.GetQuestsList.Find(x => x.GetQuestId == questId);
            if (thisQuest == null) {
                Debug.Log("GameManager WARNING: no quest found to complete!");
                yield break;
            }
            if (thisQuest.IsCompleted) {
                Debug.Log("GameManager WARNING: trying to complete quest ID " + questId + ", but it was already complete");
                yield break;
            }

            // The loop stops only once the saved quest reports IsCompleted, so progress depends on
            // Quest_FinishPhase advancing that entry.
            while (!thisQuest.IsCompleted) {

                // finish one phase
                QuestSaveData runningQuest = GetSavedDataWorld.GetQuestsList.Find(x => x.GetQuestId == questId);
                // Requests the phase after the one running, so with phase 2 running, phase 3 is
                // finished; castOnline is forwarded to every call.
                Quest_FinishPhase(questId, runningQuest.GetPhaseRunning + 1, castOnline);

                // One phase is finished per 0.2 second step, so a quest with three phases left
                // takes about 0.6 seconds.
                yield return _coroutineShortWait;
            }
        }
        #endregion
    }
}
