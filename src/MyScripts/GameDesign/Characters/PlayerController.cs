/*
 * Runs the locally owned player character every frame. Update calls input handling, a timed
 * sphere-cast that picks the nearest interactable, the per-target input handlers, stamina, buffs,
 * consumables, weapons and tools, and item attraction, in that order. Game state, inventory, stats
 * and UI all come through GameManager.Instance, while animation, physics and held-item visuals go
 * to the CharacterHandler in characterSystem. HandleInteractionsCheck writes interactionTarget and
 * the cached target scripts, and the Process*Input methods and SetInteraction read them.
 * attackingTimer and _inputCheckTimer gate most actions, and Online_IsMine keeps remote copies
 * from acting locally while their public methods still replay synced driving, poison and faint
 * state.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.DiarySystem;
using MyScripts.GameDesign.Fishing;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameDesign.Tourists;
using MyScripts.GameDesign.Tutorial;
using MyScripts.GameDesign.Vehicles;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.Universal;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Characters
{
    /// <summary>
    /// The Key* input properties, IsMultiplayer, IsMasterClient, IsGamePadActive,
    /// GetMouseScrollSensitivity and the Language_* text helpers are used unqualified but are not
    /// declared in this non-partial class, so they are members inherited from JokerBehaviour. There
    /// is one instance per player object, and remote copies register themselves with GameManager in
    /// Start.
    /// </summary>
    public class PlayerController : JokerBehaviour
    {
        /// <summary>
        /// Compared with the id of the item that a GettingItem prop drops; on a match
        /// SetInteraction sets an achievement. The field is serialized, so a scene or prefab can
        /// replace the default of 304.
        /// </summary>
        [Header("======== ACHIEVEMENT HELP")]
        [SerializeField] private int _achievementMapAlinaItemId = 304;
        
        /// <summary>
        /// allowToEnterHousesAtNight, declared below, bypasses the night rule in OnTriggerEnter.
        /// When it is true, entry triggers never show the too-late message, whatever the trigger's
        /// CanEnterAtNight flag or the time of day.
        /// </summary>
        [Header("======== DEBUG")]
        [Tooltip("Can this player enter the houses of NPC at night? Default is 'false'")]
        [SerializeField] private bool allowToEnterHousesAtNight;

        /// <summary>
        /// _multiplayerHelperPlayer, declared below, decides ownership in multiplayer:
        /// Online_IsMine returns false while it is null. Every Sync_* call for graphics, driving,
        /// poison, fainting and sleep position goes through it.
        /// </summary>
        [Header("======== MULTIPLAYER")]
        [Tooltip("Helper script to get online and multiplayer information.")]
        [SerializeField] private MultiplayerHelperPlayer _multiplayerHelperPlayer;
        public MultiplayerHelperPlayer GetMultiplayerHelperPlayer => _multiplayerHelperPlayer;
        /// <summary>
        /// Stays -1 on remote copies, because only the owner copies
        /// GameManager.Instance.Online_MyPlayerId in Start. It is passed as the acting player to
        /// quest activation and staff spawning.
        /// </summary>
        private int _myPlayerId = -1;
        
        
        /// <summary>
        /// If characterSystem, declared below, is left empty in the inspector, Start fills it with
        /// GetComponent on the same GameObject. It receives movement input, animation states,
        /// interaction playback, hold state and driving transitions.
        /// </summary>
        [Header("======== DATA")]
        [SerializeField] private CharacterHandler characterSystem;
        /// <summary>
        /// Supplies the mining and chopping level thresholds and the divisors that
        /// HandleWeaponsAndTools applies to staminaAttackCost, so higher skill levels make tool
        /// swings cheaper.
        /// </summary>
        [SerializeField] private CharacterSkillBased skillBasedData;
        public CharacterSkillBased GetSkillBasedData => skillBasedData;
        
        /// <summary>
        /// isControllable is written by OnGameStateChanged, DebugFreeCam and PlayerFainted, and
        /// HandleInputs forces it false every frame on remote copies. While it is false, movement
        /// input is zeroed and the interaction, tool, consumable and attraction handlers return
        /// early.
        /// </summary>
        [Tooltip("Can the local player control this character? If not, probably game is paused, inventory open, etc.")]
        [SerializeField, ReadOnly] private bool isControllable;
        public bool IsControllable => isControllable;
        
        /// <summary>
        /// Only PlayerFaintedCondition sets this flag, and PlayerFainted and RevivePlayer call that
        /// method. Within this class nothing reads it except the public getter.
        /// </summary>
        [Tooltip("Player is fainted?")]
        [SerializeField, ReadOnly] private bool _playerIsFainted;
        public bool GetPlayerIsFainted => _playerIsFainted;

        /// <summary>
        /// While isDriving is true, HandleInputs reads only the pause and exit keys, interaction
        /// checks and stamina handling are skipped, and HandleBuffs calls PlayerDrivingUpdate on
        /// every Playing frame.
        /// </summary>
        [Tooltip("Is player driving a vehicle?")]
        [SerializeField, ReadOnly] private bool isDriving;
        public bool IsDriving => isDriving;
        
        /// <summary>
        /// Written by DrivingStart and reset to -1 by DrivingExit. On remote copies, DrivingStart
        /// compares it with each spawned vehicle's GetUniqueId to find the vehicle to attach.
        /// </summary>
        [Tooltip("What is the unique ID of the vehicle driving?")]
        [SerializeField, ReadOnly] private int vehicleDrivingUniqueId;
        public int GetVehicleDrivingUniqueId => vehicleDrivingUniqueId;
        
        /// <summary>
        /// SetupCharacter loops over the length of this array and indexes graphicsForFemale with
        /// the same index, so the female array needs at least as many entries. Element 0 of each
        /// array must carry a SkinnedMeshRenderer, because its material receives the skin tint.
        /// </summary>
        [Tooltip("Size of the array should be the same as the female graphics. Clothes are handled in CharacterHandler.")]
        [SerializeField]
        private GameObject[] graphicsForMale;

        [Tooltip("Size of the array should be the same as the male graphics. Clothes are handled in CharacterHandler.")]
        [SerializeField]
        private GameObject[] graphicsForFemale;
        
        /// <summary>
        /// Indexed directly by hair id. UpdateHairGraphics turns every entry off, enables only
        /// hairGraphics[hairId], and tints the first SkinnedMeshRenderer found in its children.
        /// </summary>
        [Tooltip("All hair meshes, including female and male.")]
        [SerializeField]
        private GameObject[] hairGraphics;
        
        /// <summary>
        /// Holds one local position per hair id. UpdateHairGraphics copies _hatsPositions[hairId]
        /// onto _hatPositionTransform, so a hair id with no entry here throws an index exception.
        /// </summary>
        [Tooltip("Change position of hats for each hair type. Must be same length as hairGraphics")]
        [SerializeField]
        private Vector3[] _hatsPositions;
        
        /// <summary>
        /// _hatPositionTransform is the anchor whose local position becomes the selected
        /// _hatsPositions entry each time the hair changes.
        /// </summary>
        [Tooltip("Change position of hats for each hair type. Must be same length as hairGraphics")]
        [SerializeField]
        private Transform _hatPositionTransform;
        
        /// <summary>
        /// SetupCharacter shows the male icon for gender 0 and the female icon for gender 1; any
        /// other gender value leaves both icons hidden.
        /// </summary>
        [SerializeField]
        private GameObject mapIconMale;
        
        [SerializeField]
        private GameObject mapIconFemale;

        /// <summary>
        /// Handed out by GetWeatherAssetsParent as the parent transform for weather assets that
        /// follow the player.
        /// </summary>
        [SerializeField]
        private Transform weatherAssetsPosition;
        
        /// <summary>
        /// Set through ShowPoisonVfx. HandleBuffs clears it once buffer 0 is no longer above zero.
        /// While it is true, TakeDamage discards the defense-reduced amount and rolls a poison
        /// value instead.
        /// </summary>
        [SerializeField, ReadOnly] private bool isPoisoned;
        [SerializeField] private GameObject vfxPoisoned;

        /// <summary>
        /// _propWorkbench, declared below, links a creation entry to a prop id. AttackHitProp
        /// refuses to hit any prop whose prefab instance id equals that link while
        /// PropCheckForWorkbenches reports one or fewer.
        /// </summary>
        [Tooltip("We will check if it is the only workbench the player has, if yes, it can not destroy.")]
        [SerializeField] private CreationData _propWorkbench;

        /// <summary>
        /// _fishingPlayerHandler, declared below, is started by FishingStart with the held rod and
        /// the character's facing, and stopped by FishingEnds.
        /// </summary>
        [Header("======== FISHING")]
        [SerializeField] private FishingPlayerHandler _fishingPlayerHandler;
        /// <summary>
        /// Set only by FishingStart and cleared only by FishingEnds. While it is true, HandleInputs
        /// zeroes movement and ends fishing on pause or interaction, OnGameStateChanged keeps the
        /// player uncontrollable when Playing resumes, and TakeDamage ends fishing first.
        /// </summary>
        [SerializeField] private bool _isFishing;

        /// <summary>
        /// itemOnHandsInUse, declared below, is paired with itemToSaveOnHands:
        /// ItemSetEquippedOnHands sets both and ItemRemoveEquippedOnHands clears both. Handlers
        /// usually test this one for null and then use itemToSaveOnHands directly, so the two must
        /// be changed together.
        /// </summary>
        [Header("======== ITEM IN USE")]
        [Tooltip("Current Item in use, to be used as reference, it contains item data, not to save.")]
        [SerializeField, ReadOnly] private ItemData itemOnHandsInUse;
        public ItemData GetItemOnHandsInUse => itemOnHandsInUse;
        
        /// <summary>
        /// itemToSaveOnHands holds the held stack's quantity and resistance. Tool hits, watering,
        /// fishing bites and water collection change its resistance, and inventory deletion and
        /// consumption take it as their target.
        /// </summary>
        [Tooltip("Runs together with the item above, but this one contains data that needs to be saved.")]
        [SerializeField, ReadOnly] private ItemSaveData itemToSaveOnHands;
        public ItemSaveData GetItemToSaveOnHands => itemToSaveOnHands;

        /// <summary>
        /// Copied from the item's GetTwoHandsHold when equipped and cleared when unequipped. While
        /// it is true, a jump press only shows a message and costs no stamina, and each run press
        /// also shows a message.
        /// </summary>
        [SerializeField, ReadOnly] private bool isHoldingTwoHandsItem;
        public bool IsThereItemOnHandsInUse => itemOnHandsInUse != null;
        
        
        /// <summary>
        /// impactResistanceForProps, declared below, is added to the held item's resistance on
        /// every accepted prop hit. At -0.2, a tool with 10 resistance reaches 0 after 50 hits, and
        /// from then on HandleWeaponsAndTools shows the broken message instead of swinging.
        /// </summary>
        [Tooltip("How much should we decrease from a tool or weapon resistance for each prop hit?.Value should be negative.")]
        [SerializeField] private float impactResistanceForProps = -0.2f;
        /// <summary>
        /// impactResistanceWatering, declared below, is charged for each unwatered crop hit.
        /// HandleWeaponsAndTools swings a watering item only when its resistance is strictly above
        /// the absolute value. With -10, a can at exactly 10 is refused and one at 10.5 can water
        /// once more.
        /// </summary>
        [Tooltip("How much should we decrease water from a watering can?.Value should be negative.")]
        [SerializeField] private float impactResistanceWatering = -10f;
        /// <summary>
        /// attackingTimer, declared below, is decremented by GetGameTimeScale in
        /// HandleWeaponsAndTools every frame. While it is above zero, HandleInputs stops before
        /// jump, build and quick-slot input, interactions, consumables and swings wait, and the
        /// interaction check sets icon 0 with no target. It is set from the item's use time, to 2
        /// by FishingStart, to 1 by FishingEnds or a missing bait, and to 0.4 on entering Playing.
        /// </summary>
        [Header("======== COMBAT / TOOLS")]
        [Tooltip("If the character is attacking, it will have a timer to wait to do other stuff.")]
        [SerializeField, ReadOnly] private float attackingTimer;
        /// <summary>
        /// Set to 0.3 on each accepted prop hit in AttackHitProp and counted down alongside
        /// attackingTimer. While it is above zero, further hits on props other than ResourcePlants
        /// and ResourceGrass are rejected.
        /// </summary>
        private float hitTimerForProps;

        /// <summary>
        /// waterCollectEnabled, declared below, changes only through WaterCollectToggle on the
        /// owner. CheckIfCanCollectWater also requires controllability and a held item that waters
        /// plants, carries animal water or stores drinking water.
        /// </summary>
        [Header("======== WATER COLLECT")] 
        [Tooltip("If enabled and equipped with a Watering Can or a Bucket, player can collect water.")]
        [SerializeField] private bool waterCollectEnabled;
        /// <summary>
        /// _propWaterCollectTemp, declared below, comes from WaterCollectToggle. When it is set,
        /// the water icon targets its transform and CollectingWater calls its WaterCollectAnimate;
        /// when it is null, the icon targets the player.
        /// </summary>
        [Tooltip("Temporary water collect prop, in case it has one.")]
        [SerializeField] private InteractionHandler _propWaterCollectTemp;

        /// <summary>
        /// cropMinimumSeeds, declared below, is both the minimum held quantity for planting and the
        /// exact amount deleted. With 6, a stack of 9 plants and leaves 3, and a stack of 5 shows
        /// the minimum-seeds message with 6 appended.
        /// </summary>
        [Header("======== CROP / HARVEST")]
        [Tooltip("Minimum seeds necessary to plant in a crop.")]
        [SerializeField] private int cropMinimumSeeds = 6;

        /// <summary>
        /// StaminaConsumption resets this to staminaReplenishWaitTimer on every zero or negative
        /// stamina change. HandleStamina regenerates nothing until it has counted down to zero.
        /// </summary>
        [SerializeField, ReadOnly] private float currentStaminaWaitTimer;
        /// <summary>
        /// Set to staminaDepletedWaitTimer when stamina reaches zero. While it is above zero,
        /// running costs nothing, the timer counts down only while the character stands still, and
        /// no regeneration happens. When it reaches zero, both timers and the tired state are
        /// cleared.
        /// </summary>
        [SerializeField, ReadOnly] private float currentDepletedStaminaTimer;
        
        /// <summary>
        /// staminaRunDecrease, declared below, sets both the drain and the regeneration rate.
        /// Running costs GetGameTimeScale × -3 per frame, and regeneration adds GetGameTimeScale ×
        /// 6 while moving or × 12 while still, doubled to 12 and 24 in easy mode.
        /// </summary>
        [Header("======== ACTION")]
        [Tooltip("Amount of stamina to decrease when running, per second. Value should be negative.")]
        [SerializeField] private float staminaRunDecrease = -3f;
        /// <summary>
        /// staminaJumpCost, declared below: HandleInputs jumps only when current stamina is
        /// strictly above its absolute value, so with -4 a player at exactly 4 stamina cannot jump.
        /// </summary>
        [Tooltip("Amount of stamina to decrease when jumping. Value should be negative.")]
        [SerializeField] private float staminaJumpCost = -4f;
        /// <summary>
        /// staminaAttackCost, declared below, is the base swing cost. HandleWeaponsAndTools may
        /// divide it by a skill divisor for mining or chopping tools before checking and charging
        /// it.
        /// </summary>
        [Tooltip("Amount of stamina to decrease when attacking or using tools. Value should be negative.")]
        [SerializeField] private float staminaAttackCost = -4f;
        /// <summary>
        /// staminaInteractionCost, declared below, is checked through CheckStamina before prop,
        /// NPC, animal and tourist-sale interactions. It is charged by the tree, treasure, ground,
        /// crop and water interactions and by DrivingStart.
        /// </summary>
        [Tooltip("Amount of stamina to decrease when attacking. Value should be negative.")]
        [SerializeField] private float staminaInteractionCost = -5f;
        [Tooltip("How long should the player wait before starting to replenish stamina naturally?")]
        [SerializeField] private float staminaReplenishWaitTimer = 1f;
        /// <summary>
        /// staminaReplenishWaitTimer (above) and staminaDepletedWaitTimer (below) are the reload
        /// values of the two runtime stamina timers, and both are counted in GetGameTimeScale
        /// units.
        /// </summary>
        [Tooltip("Player got tired and can't run. How long should the player wait able to replenish stamina again?")]
        [SerializeField] private float staminaDepletedWaitTimer = 2f;

        /// <summary>
        /// poisonDamageTimer, declared below, is the reload value of poisonCheckTimer. With 3, a
        /// positive buffer 0 calls TakeDamage(_basePoisonDamage) each time 3 units of
        /// GetGameTimeScale have accumulated.
        /// </summary>
        [Tooltip("How often should poison damage the player?")]
        [SerializeField] private float poisonDamageTimer = 3f;
        
        /// <summary>
        /// _basePoisonDamage, declared below, is the amount passed to TakeDamage on each poison
        /// tick and by TakePoisonDamage. While poisoned, TakeDamage rolls between it and twice it
        /// instead, 3 to 6 with the default, and rounds the result.
        /// </summary>
        [Tooltip("Base poison damage for players.")]
        [SerializeField] private float _basePoisonDamage = 3f;
        
        /// <summary>
        /// Starts at poisonDamageTimer in Start and counts down only while buffer 0 is positive, so
        /// a partial countdown survives the buffer dropping to zero.
        /// </summary>
        private float poisonCheckTimer;
        
        /// <summary>
        /// buffersDecreaseSpeed, declared below, holds one rate per buffer index. Start copies it
        /// into buffersTempDecreaseSpeed, halving every entry except index 3 in easy mode.
        /// HandleBuffs passes that copy to PlayerUpdateAllBuffs once per tick.
        /// </summary>
        [Tooltip("How fast the stats will change (decrease is positive). Check enum PlayerBuffs.")]
        [SerializeField] private float[] buffersDecreaseSpeed = new float[6];
        /// <summary>
        /// The effective buffer rates, built once in Start with the same length as
        /// buffersDecreaseSpeed.
        /// </summary>
        private float[] buffersTempDecreaseSpeed;
        /// <summary>
        /// buffTiredActionCost, declared below, is sent to PlayerUpdateBuff(PlayerBuffs.Tired) on
        /// each melee swing, on fishing start, and on the tree, treasure, ground, crop and water
        /// interactions.
        /// </summary>
        [Tooltip("Amount of energy/tired it decreases from the player per action (like chopping trees, mining, etc.")]
        [SerializeField] private float buffTiredActionCost = 0.2f;
        
        /// <summary>
        /// xpBasicGain, declared below, is the usual XP step for foraging, farming, mining and
        /// similar actions. It is also used as the relationship step for gifts.
        /// </summary>
        [Tooltip("Base XP gain per interaction or action.")]
        [SerializeField] private int xpBasicGain = 1;
        
        /// <summary>
        /// xpMediumGain, declared below, rewards emptying an aquatic trap and giving a birthday or
        /// spouse gift. ChatWithNpcStart awards twice this value, 6 by default, for chats that are
        /// not greetings, gifts, first meetings or event lines.
        /// </summary>
        [Tooltip("Base XP gain per interaction or action.")]
        [SerializeField] private int xpMediumGain = 3;
        
        /// <summary>
        /// The stamina cost chosen for the current swing after skill scaling. It is recomputed on
        /// every held attack and only matters inside that call.
        /// </summary>
        private float desiredStaminaAtkCost;
        /// <summary>
        /// True while the bad-mood flag last sent to characterSystem is on, so HandleBuffs calls
        /// SetBadMoodToggle only when the limit state changes instead of every frame.
        /// </summary>
        private bool _lastBuffSent;
        /// <summary>
        /// Countdown to the next PlayerUpdateAllBuffs call. Start sets it to 1, and it is reset to
        /// 1 each time it fires.
        /// </summary>
        private float buffersTimerCount;
        /// <summary>
        /// Flipped by each run-key press and cleared when driving starts. The character runs only
        /// while this is true and current stamina is above zero.
        /// </summary>
        private bool _isRunningToggle;
        
        /// <summary>
        /// Localisation keys for the floating message above the player. Each key is passed to
        /// Language_GetTextById, so the string values must match keys in the localisation data.
        /// </summary>
        private const string charMsgTooTired = "charMsg_tooTired";
        private const string charMsgNotInTheMood = "charMsg_notInTheMood";
        private const string charMsgNoSeeds = "charMsg_needSeeds";
        private const string charMsgMinimumSeeds = "charMsg_minimumSeeds";
        private const string charMsgAlreadyHasSeeds = "charMsg_alreadyHasSeeds";
        private const string charMsgNotEnoughWater = "charMsg_notEnoughWater";
        private const string charMsg_thereIsNothingHereYet = "charMsg_thereIsNothingHereYet";
        private const string charMsgCantBuildHere = "charMsg_cantBuildHere";
        private const string charMsgItemBroken = "charMsg_itemBroken";
        private const string charMsgThisIsNotFinishedYet = "charMsg_thisIsNotFinishedYet";
        private const string charMsgInventoryFull = "charMsg_inventoryFull";
        private const string charMsgTooLateToVisitNpc = "charMsg_tooLateToVisitNpc";
        private const string charMsgMaxCapacity = "charMsg_maxCapacity";
        private const string charMsgItemsOnHandsNeeded = "charMsg_itemsOnHandsNeeded";
        private const string charMsgCantRunWithThisItem = "charMsg_CantRunWithThisItem";
        private const string charMsgCantJumpWithThisItem = "charMsg_CantJumpWithThisItem";
        private const string charMsgAnimalsInside = "charMsg_animalsInside";
        private const string charMsgCallingCows = "charMsg_callingCows";
        private const string charMsgAlreadyFertilized = "charMsg_alreadyFertilized";
        private const string charMsgCantBreakBed = "charMsg_cantBreakBed";
        private const string charMsgCantBreakWorkbench = "charMsg_cantBreakWorkbench";
        private const string charMsgAnotherPlayerUsing = "charMsg_anotherPlayerUsing";
        private const string charMsgAnimalIsBusy = "charMsg_animalIsBusy";
        private const string charMsgGarageOccupied = "charMsg_garageOccupied";
        private const string charMsgNoVehicleHere = "charMsg_noVehicleHere";
        private const string charMsg_vehicleNotDamaged = "charMsg_vehicleNotDamaged";
        private const string charMsg_vehicleRepaired = "charMsg_vehicleRepaired";
        private const string charMsg_wrongSeason = "charMsg_wrongSeason";
        private const string charMsg_solarPanel = "charMsg_solarPanel";
        private const string charMsg_cantSleepDanger = "charMsg_cantSleepDanger";
        private const string charMsg_allPlayerShouldBeNear = "charMsg_allPlayerShouldBeNear";
        private const string charMsg_eventIsFinished = "charMsg_eventIsFinished";
        private const string charMsg_eventStartsAt = "charMsg_eventStartsAt";
        private const string charMsg_allPlayersShouldBeReady = "charMsg_allPlayersShouldBeReady";
        private const string charMsg_needFishingBait = "charMsg_needFishingBait";
        private const string charMsg_notYet = "charMsg_notYet";
        private const string charMsg_dontHaveThisItem = "charMsg_dontHaveThisItem";
        private const string charMsg_noStaffHouseAvailable = "charMsg_noStaffHouseAvailable";
        private const string charMsg_houseForTourist = "charMsg_houseForTourist";
        private const string charMsg_houseForStaff = "charMsg_houseForStaff";

        /// <summary>
        /// _interactionLayers, declared below, limits the sphere-cast in HandleInteractionsCheck.
        /// Each hit's layer then places it in the Prop, Npc, Animal, Tourist or Vehicle slot.
        /// </summary>
        [Header("======== INTERACTION")]
        [Tooltip("What can the player interact to?")]
        [SerializeField] private LayerMask _interactionLayers;
        
        /// <summary>
        /// interactionDirectionDamp, declared below, is added to the graphics root's forward vector
        /// before normalising. A forward of (0,0,1) plus (0,-0.5,0) gives a cast aimed about 27
        /// degrees below horizontal.
        /// </summary>
        [Tooltip("Damp position to fix errors and interact with more objects.")]
        [SerializeField] private Vector3 interactionDirectionDamp;

        /// <summary>
        /// interactionRadius, declared below, is the sphere-cast radius and also the radius of the
        /// wire sphere drawn by OnDrawGizmos.
        /// </summary>
        [Tooltip("Interaction radius for checking items and objects in front of the player.")]
        [SerializeField] private float interactionRadius = 0.55f;
        
        /// <summary>
        /// interactionDistance, declared below, is the sphere-cast length and the base of the range
        /// limit in HandleInteractionsInput.
        /// </summary>
        [Tooltip("How far the player can detect objects before interacting to it?")]
        [SerializeField] private float interactionDistance = 0.6f;
        
        /// <summary>
        /// interactionActiveDistance, declared below, multiplies interactionDistance. With 0.6 and
        /// 3, a selected target farther than 1.8 units from the player, pivot to pivot, is dropped.
        /// </summary>
        [Tooltip("Even if we touch a valid object, the distance must be valid for interaction.")]
        [SerializeField] private float interactionActiveDistance = 3f;
        
        /// <summary>
        /// interactionCheckTimer, declared below, is the reload value of
        /// currentInteractionTimerStamp. Between casts, the previous target and its cached script
        /// stay in use.
        /// </summary>
        [Tooltip("Timer stamp to check for close interaction (I did this to save performance).")]
        [SerializeField] private float interactionCheckTimer = 0.5f;

        /// <summary>
        /// itemAttractRadius, declared below, is the radius of the overlap sphere that
        /// HandleItemsAttraction centres on checkOrigin and restricts to the Item layer.
        /// </summary>
        [Tooltip("Radius to attract items to the player if it is near enough.")]
        [SerializeField] private float itemAttractRadius = 2f;

        /// <summary>
        /// itemAttractTimer, declared below, is reset to 1 only after a complete sweep. A sweep
        /// that stops at an item with no inventory space leaves it at zero, so the next frame
        /// sweeps again.
        /// </summary>
        [Tooltip("Timer to wait for next attract tentative.")]
        [SerializeField, ReadOnly] private float itemAttractTimer;

        /// <summary>
        /// shakeTreeTimer, declared below, is the PlayerExecutingAction duration for shaking a
        /// tree, and half of it is passed to PropSetAsInteracted.
        /// </summary>
        [Tooltip("Required timer to shake a tree (start to finish)")]
        [SerializeField] private float shakeTreeTimer = 2f;
        
        /// <summary>
        /// groundInteractTimer, declared below, times treasure, organic-ground and planting
        /// actions. The prop is marked interacted for one unit less than this value.
        /// </summary>
        [Tooltip("Required timer to interact with something on the ground (start to finish)")]
        [SerializeField] private float groundInteractTimer = 2f;
        
        /// <summary>
        /// gettingItemInteractTimer, declared below, is the shared short duration for picking up,
        /// feeding, fuelling, milking, harvesting, fertilising, repairing and entering or leaving
        /// vehicles.
        /// </summary>
        [Tooltip("Required timer to interact while getting an item.")]
        [SerializeField] private float gettingItemInteractTimer = 0.6f;
        
        /// <summary>
        /// standingInteractTimer, declared below, times door and gate use, the sleep animation, and
        /// the action that FishingEnds starts.
        /// </summary>
        [Tooltip("Required timer to interact with something while standing (start to finish)")]
        [SerializeField] private float standingInteractTimer = 0.7f;
        
        [Tooltip("Required timer to collect water (start to finish)")]
        [SerializeField] private float collectWaterTimer = 1.5f;
        
        /// <summary>
        /// The two petting durations are used by PetAnimal both for PlayerExecutingAction and for
        /// the character's petting interaction.
        /// </summary>
        [Tooltip("Required timer to finish petting an animal")]
        [SerializeField] private float _pettingAnimalCrouchedTimer = 2f;
        
        [Tooltip("Required timer to finish petting an animal")]
        [SerializeField] private float _pettingAnimalStandingTimer = 2f;
        
        [SerializeField] private AudioSource audioShakeTree;
        /// <summary>
        /// audioGetItem has its clip swapped for the relevant item's clip before each play, so the
        /// pickup sound depends on the item.
        /// </summary>
        [SerializeField] private AudioSource audioGetItem;
        [SerializeField] private AudioSource audioInteractPlant;
        [SerializeField] private AudioSource audioDoorOpen;
        [SerializeField] private AudioSource audioDoorClose;
        [SerializeField] private AudioSource audioStairsSteps;
        [SerializeField] private AudioSource audioCollectWater;
        /// <summary>
        /// ui3dTextWindow is shown by ShowUi3dMessage and hidden by DisableUi3dMessage
        /// msgOnScreenTimer seconds later. Start hides it once.
        /// </summary>
        [SerializeField] private GameObject ui3dTextWindow;
        [SerializeField] private float msgOnScreenTimer = 4f;
        [SerializeField] private TextMeshProUGUI ui3dText;
        /// <summary>
        /// PlayerLevelUp turns vfxLevelUp off and then on again, so the effect restarts even if it
        /// was still active.
        /// </summary>
        [SerializeField] private GameObject vfxLevelUp;

        /// <summary>
        /// currentInteractionTimerStamp, declared below, counts down by GetGameTimeScale. A cast
        /// runs only when it has reached zero, and it then reloads from interactionCheckTimer.
        /// Start sets it to the full interval, so the first cast waits one interval.
        /// </summary>
        [Tooltip("Used to save some performance while checking for props, animals and tourists.")]
        [SerializeField, ReadOnly] private float currentInteractionTimerStamp;
        [SerializeField, ReadOnly] private Transform tempObjectCheck;
        /// <summary>
        /// The target chosen by the last cast. Branches that act on it, range loss and an empty
        /// cast all clear it, but the cached scripts below are not cleared with it.
        /// </summary>
        [SerializeField, ReadOnly] private Transform interactionTarget;
        /// <summary>
        /// At most one of these six scripts is non-null, and all six are reset together when a new
        /// target is chosen. They survive interactionTarget being cleared, so SetInteraction,
        /// SleepingConfirm, SleepingWakeUp and SleepingCancel can still reach the same prop
        /// afterwards.
        /// </summary>
        [SerializeField, ReadOnly] private InteractionHandler propScriptTemp;
        [SerializeField, ReadOnly] private NpcController npcScripTemp;
        [SerializeField, ReadOnly] private AnimalController animalScriptTemp;
        [SerializeField, ReadOnly] private TouristController touristScriptTemp;
        [SerializeField, ReadOnly] private VehicleLandController vehicleScriptTemp;
        [SerializeField, ReadOnly] private PetController _petScriptTemp;
        /// <summary>
        /// Per-category scratch arrays indexed 0 Prop, 1 NPC, 2 Animal, 3 Tourist, 4 Vehicle,
        /// matching the ids in HandleInteractionsCheck. Start sizes them at five.
        /// </summary>
        private Transform[] tempInteractionToCheck;
        private float[] tempInteractionDistances;

        /// <summary>
        /// The four graphics fields below keep the last SetupCharacter arguments so that
        /// Online_SyncGraphicsVisual can send them.
        /// </summary>
        [Header("======== GRAPHICS")]
        [SerializeField, ReadOnly] private int _graphicsGender;
        [SerializeField, ReadOnly] private int _graphicsHairId;
        [SerializeField, ReadOnly] private Color _graphicsSkinColor;
        [SerializeField, ReadOnly] private Color _graphicsHairColor;
        /// <summary>
        /// Cached in Start. MyPosition, every distance check and every spawn position read it, so
        /// they assume Start has already run.
        /// </summary>
        private Transform myTransform;
        /// <summary>
        /// Input debounce, set to 0.5 after window, pause, storage, crafting, build and water
        /// inputs. It counts down with Time.unscaledDeltaTime, so it keeps running whatever
        /// Time.timeScale is.
        /// </summary>
        private float _inputCheckTimer;
        
        /// <summary>
        /// The cast origin and direction are refreshed on every controllable frame in
        /// HandleInteractionsCheck, even between casts. HandleItemsAttraction centres its overlap
        /// on checkOrigin, and OnDrawGizmos draws all three values.
        /// </summary>
        private Vector3 checkOrigin;
        private Vector3 checkDirection;
        private float checkHitDistance;
        
        /// <summary>
        /// Preallocated in Start with 40 and 20 slots for the non-allocating physics queries; hits
        /// beyond those counts are not returned.
        /// </summary>
        private RaycastHit[] rayCastInteractionHits;
        private Collider[] rayCastHits_items;
        /// <summary>
        /// The window state last opened or closed through ProcessInputToPlayerWindows; the in-game
        /// menu key reopens it from Playing. Start seeds it with InventoryMode, so the first menu
        /// press opens the inventory.
        /// </summary>
        private GameState _lastGameState;

        /// <summary>
        /// The property id of _BaseColor, looked up once and used to tint both the body skin and
        /// the hair materials.
        /// </summary>
        private readonly int BodyShader = Shader.PropertyToID("_BaseColor");
        /// <summary>
        /// Created once in Start and reused for pedestal chats, where SetChatTextCodes overwrites
        /// its text codes on each use.
        /// </summary>
        private PropChatData _tempPropChatData;

        /// <summary>
        /// Holds the last targeted vehicle, or on remote copies the vehicle found by DrivingStart;
        /// DrivingExit sets it to null.
        /// </summary>
        public VehicleLandController GetVehicleScriptTemp => vehicleScriptTemp;

        /// <summary>
        /// Reads the transform cached in Start.
        /// </summary>
        public Vector3 MyPosition => myTransform.position;

        public float GetKeyInputHorizontal => KeyInputHorizontalAxis;

        public float GetKeyInputVertical => KeyInputVerticalAxis;

        /// <summary>
        /// Ownership test used by most handlers. In single player every instance counts as owned;
        /// in multiplayer only the instance whose helper reports IsMine does.
        /// </summary>
        public bool Online_IsMine
        {
            get
            {
                if (!IsMultiplayer)
                {
                    return true;
                }

                return _multiplayerHelperPlayer != null && _multiplayerHelperPlayer.IsMine;
            }
        }

        /// <summary>
        /// Sends the stored gender, hair id and colours through the helper. Remote copies return
        /// first, so only the owner broadcasts its appearance.
        /// </summary>
        private void Online_SyncGraphicsVisual()
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            if (_multiplayerHelperPlayer != null)
            {
                _multiplayerHelperPlayer.Sync_PlayerGraphics(_graphicsGender, _graphicsHairId, 
                    _graphicsSkinColor, _graphicsHairColor);
            }
        }
        
        /// <summary>
        /// Plays a social interaction on the character and starts PlayerExecutingAction with the
        /// duration stored at the same index of GetMultiplayerSocialTimers. HandleInputs passes 0
        /// to 2, so that list needs at least three entries.
        /// </summary>
        public void Online_Social_PlayInteraction(int interactionId)
        {
            characterSystem.Online_Social_PlayInteraction(interactionId);
            StartCoroutine(GameManager.Instance.PlayerExecutingAction(characterSystem.GetMultiplayerSocialTimers[interactionId]));
        }


        /// <summary>
        /// Subscribed here and removed in OnDisable, so a disabled or destroyed player receives no
        /// game-state callbacks.
        /// </summary>
        private void OnEnable()
        {
            GameManager.OnGameStateChange += OnGameStateChanged;
        }
        
        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
        }

        /// <summary>
        /// Sets up buffers, the cached transform, timers and the effective buff rates, then splits
        /// on ownership. Remote copies become uncontrollable and register with GameManager; the
        /// owner takes the local player id.
        /// </summary>
        private void Start()
        {
            // Fallback lookup for when characterSystem was not assigned in the inspector.
            if (characterSystem == null)
            {
                characterSystem = GetComponent<CharacterHandler>();
            }

            // Sized once here; HandleInteractionsCheck and HandleItemsAttraction reuse these
            // arrays on every query instead of allocating.
            rayCastInteractionHits = new RaycastHit[40];
            rayCastHits_items = new Collider[20];
            
            // One slot per target category, ids 0 to 4, as used by HandleInteractionsCheck.
            tempInteractionToCheck = new Transform[5];
            tempInteractionDistances = new float[5];

            // Cached before the first Update, since the interaction, stamina and attraction code
            // reads it every frame.
            myTransform = GetComponent<Transform>();
            currentInteractionTimerStamp = interactionCheckTimer;
            
            // Hides the floating message so that no text shows until ShowUi3dMessage is first
            // called.
            DisableUi3dMessage();
            
            buffersTimerCount = 1f;
            
            
            // Easy mode halves every buffer rate except index 3. For example, 0.4 at index 0
            // becomes 0.2, while index 3 keeps its full rate. The mode is read only here, so a
            // later change of mode leaves these rates as they are.
            buffersTempDecreaseSpeed = new float[buffersDecreaseSpeed.Length];
            for (int i = 0; i < buffersDecreaseSpeed.Length; i++)
            {
                if (GameManager.Instance.IsInEasyMode && i != 3)
                {
                    buffersTempDecreaseSpeed[i] = buffersDecreaseSpeed[i] / 2f;
                }
                else
                {
                    buffersTempDecreaseSpeed[i] = buffersDecreaseSpeed[i];
                }
            }

            // The first poison tick comes one full interval after buffer 0 becomes positive.
            poisonCheckTimer = poisonDamageTimer;


            // Reset to -1 first, so a remote copy never carries a player id.
            _myPlayerId = -1;
            
            
            
            // Remote copies stay uncontrollable and are registered so that
            // GameManager.GetRemotePlayerController, read by DrivingStart and the event check,
            // returns them.
            if (!Online_IsMine)
            {
                isControllable = false;
                GameManager.Instance.Online_SetRemotePlayerController(this);
            }
            else
            {
                _myPlayerId = GameManager.Instance.Online_MyPlayerId;
            }

            // Seeds the window remembered for the in-game menu key.
            _lastGameState = GameState.InventoryMode;
            _tempPropChatData = new PropChatData();
        }

        /// <summary>
        /// The order matters. Input runs first, so menus and fishing changes apply to the checks
        /// below in the same frame. The interaction check must precede HandleInteractionsInput,
        /// which reads the target it selects. HandleWeaponsAndTools is where attackingTimer and
        /// hitTimerForProps count down.
        /// </summary>
        private void Update()
        {
            HandleInputs();
            HandleInteractionsCheck();
            HandleInteractionsInput();
            HandleStamina();
            HandleBuffs();
            HandleConsumableItems();
            HandleWeaponsAndTools();
            HandleItemsAttraction();
        }

        /// <summary>
        /// Trigger reactions run only on the owner: tagged items are collected, and building entry
        /// and exit triggers move the player between scenes.
        /// </summary>
        private void OnTriggerEnter(Collider objCollided)
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            // Items tagged "Item" are picked up on touch, subject to the checks in CollectItem.
            if(objCollided.CompareTag("Item"))
            {
                CollectItem(objCollided.transform);
            }
            // Entry triggers are assumed to carry a BuildingInteriorTrigger component on the
            // collided object.
            if (objCollided.CompareTag("InOrOutTrigger"))
            {
                BuildingInteriorTrigger instBuild = objCollided.GetComponent<BuildingInteriorTrigger>();
                // The night block applies only when neither the debug flag nor the trigger allows
                // night entry, only when going in, and only at night; leaving is always allowed.
                if (!allowToEnterHousesAtNight && !instBuild.CanEnterAtNight)
                {
                    if (instBuild.IsGoingIn)
                    {
                        if (GameManager.Instance.GetIfItIsNight)
                        {
                            ShowUi3dMessage(Language_GetTextById(charMsgTooLateToVisitNpc));
                            return;
                        }
                    }
                }

                // A driving player passes through building triggers without moving, although the
                // night message above can still appear first.
                if (isDriving)
                {
                    return;
                }
                
                // Door triggers play the open or close sound depending on direction, and other
                // triggers play stair steps in both directions.
                if (instBuild.IsGoingIn)
                {
                    if (instBuild.IsDoor)
                    {
                        audioDoorOpen.Play();
                    }
                    else
                    {
                        audioStairsSteps.Play();
                    }
                }
                else
                {
                    if (instBuild.IsDoor)
                    {
                        audioDoorClose.Play();
                    }
                    else
                    {
                        audioStairsSteps.Play();
                    }
                }
                // Hands the destination point and id to GameManager and stops the character's
                // physics.
                GameManager.Instance.MovePlayerInOrOutPrepare(instBuild.GetDestinyWorldScenePoint, instBuild.GetDestinyId);
                characterSystem.PhysicsStopCharacter();
            }
        }

        /// <summary>
        /// Editor visualisation of the interaction cast: a line from checkOrigin along
        /// checkDirection for checkHitDistance, and a wire sphere of interactionRadius at its end.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Debug.DrawLine(checkOrigin, checkOrigin + (checkDirection * checkHitDistance));
            Gizmos.DrawWireSphere(checkOrigin + (checkDirection * checkHitDistance), interactionRadius);
        }

        /// <summary>
        /// Reacts to GameManager state changes on the owner only. Playing restores control and
        /// character state, PlayerFainted runs the faint sequence, and every other state removes
        /// control and the flashlight animator weight.
        /// </summary>
        private void OnGameStateChanged()
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            switch (GameManager.Instance.GetGameState)
            {
                case GameState.Playing:
                    // Control stays disabled while fishing when Playing resumes, because fishing
                    // input is handled in the blocked branch of HandleInputs.
                    if (!_isFishing)
                    {
                        isControllable = true;
                    }
                    else
                    {
                        isControllable = false;
                    }
                    characterSystem.SetCharacterState(true);
                    characterSystem.SetFlashlightAnimatorWeight(true);
                    characterSystem.SetChatThinkingDone();
                    characterSystem.CheckSnowBreathVfx();
                    // Holds back swings, consumables and interactions for 0.4 units of game time
                    // after control returns.
                    attackingTimer = 0.4f;
                    break;
                case GameState.PlayerFainted:
                    PlayerFainted();
                    break;
                default:
                    isControllable = false;
                    characterSystem.SetCharacterState(false);
                    characterSystem.SetFlashlightAnimatorWeight(false);
                    break;
            }
        }
        
        /// <summary>
        /// Applies the appearance. Gender 0 shows the male meshes and icon and gender 1 the female
        /// ones, then hair, default clothes and the skin tint on mesh 0 are applied and the choice
        /// is broadcast. hairId must be valid for both hairGraphics and _hatsPositions.
        /// </summary>
        public void SetupCharacter(int gender, int hairId, Color skinColor, Color hairColor)
        {
            _graphicsGender = gender;
            _graphicsHairId = hairId;
            _graphicsSkinColor = skinColor;
            _graphicsHairColor = hairColor;
            
            Material myMat;
            
            mapIconMale.SetActive(gender == 0);
            mapIconFemale.SetActive(gender == 1);
            for (int i = 0; i < graphicsForMale.Length; i++)
            {
                graphicsForMale[i].SetActive(gender == 0);
                graphicsForFemale[i].SetActive(gender == 1);
            }
            
            UpdateHairGraphics(hairId, hairColor);
            // Clothes are reset to index 0 for the chosen gender.
            characterSystem.ItemClothes_Set(_graphicsGender, 0);
            // Broadcast before the local skin tint is applied; the sync sends the stored fields,
            // not the material.
            Online_SyncGraphicsVisual();
            
            // The tint goes only to element 0 of the active gender's meshes; other elements keep
            // their own material colours.
            if (_graphicsGender == 0)
            {
                var skinnedMeshRenderer = graphicsForMale[0].GetComponent<SkinnedMeshRenderer>();
                myMat = skinnedMeshRenderer.material;
            }
            else
            {
                var skinnedMeshRenderer = graphicsForFemale[0].GetComponent<SkinnedMeshRenderer>();
                myMat = skinnedMeshRenderer.material;
            }
            
            myMat.SetColor(BodyShader, _graphicsSkinColor);
        }

        /// <summary>
        /// Enables only the requested hair mesh, tints it with the shared colour property, and
        /// moves the hat anchor to that hair's offset.
        /// </summary>
        private void UpdateHairGraphics(int hairId, Color hairColor)
        {
            for (int i = 0; i < hairGraphics.Length; i++)
            {
                hairGraphics[i].SetActive(false);
            }
            hairGraphics[hairId].SetActive(true);
            Material myMat = hairGraphics[hairId].GetComponentInChildren<SkinnedMeshRenderer>().material;
            myMat.SetColor(BodyShader, hairColor);
            _hatPositionTransform.localPosition = _hatsPositions[hairId];
        }
        
        public Transform GetWeatherAssetsParent()
        {
            return weatherAssetsPosition;
        }

        /// <summary>
        /// Enabling free camera removes player control and character state, and disabling restores
        /// both; CameraController switches the camera itself.
        /// </summary>
        public void DebugFreeCam(bool toggle)
        {
            isControllable = !toggle;
            characterSystem.SetCharacterState(!toggle);
            CameraController.Instance.FreeCamToggle(toggle);
        }
        
        /// <summary>
        /// Per-frame input for the owner, on two paths. When control is blocked (not controllable,
        /// driving, fishing or an event starting), only menu, pause, fishing-exit, vehicle-exit and
        /// window-close keys are read. Otherwise run, movement, pause, jump, water, build, quick
        /// slots, flashlight and social keys are read, with attackingTimer and ground contact
        /// gating the later ones.
        /// </summary>
        private void HandleInputs()
        {
            // Remote copies are forced uncontrollable every frame, which also makes the other
            // handlers return.
            if (!Online_IsMine)
            {
                isControllable = false;
                return;
            }
            
            // The debounce counts down before any early return, so it expires even while other
            // input is ignored.
            if (_inputCheckTimer > 0f)
            {
                _inputCheckTimer -= Time.unscaledDeltaTime;
            }
            
            // In multiplayer, a player who is in the sleeping interaction while GameManager does
            // not yet report the player as sleeping can press cancel to leave the bed.
            if (IsMultiplayer)
            {
                if (characterSystem.GetMyInteraction == CharacterInteraction.Sleeping && !GameManager.Instance.GetPlayerIsSleeping)
                {
                    if (KeyInputCancel)
                    {
                        GameManager.Instance.PlayerSleepCancel();
                        return;
                    }
                }
            }

            // Blocked branch. Movement input is zeroed first, only the narrow set of keys below is
            // handled, and the branch always ends with a return.
            if (!isControllable || isDriving || _isFishing || 
                GameEventsManager.Instance.IsEventStarting)
            {
                characterSystem.SetMovementInput(0f, 0f, false);
                // A pending multiplayer quest request or an open tutorial swallows the rest of
                // this frame's input.
                if (QuestManager.Instance.IsMultiplayerQuestWaitingRequest)
                {
                    return;
                }
                
                if (GameManager.Instance.IsAnyTutorialOpen)
                {
                    return;
                }
                
                // Menu shortcuts come first, and nothing else runs if one opened a window.
                // HandleMenuShortCuts returns false straight away while fishing.
                if (HandleMenuShortCuts())
                {
                    return;
                }

                // Everything below this point respects the 0.5 debounce.
                if (_inputCheckTimer > 0f)
                {
                    return;
                }

                // While fishing, pause or interaction ends fishing and nothing else is read.
                if (_isFishing)
                {
                    if (KeyInputPauseToggle || KeyInputInteraction)
                    {
                        FishingEnds();
                    }
                    return;
                }
                
                // Vehicle keys are read only in Playing; a driving player in any other state falls
                // through to the window-close handling below.
                if (GameManager.Instance.GetGameState == GameState.Playing)
                {
                    if (isDriving)
                    {
                        if (KeyInputPauseToggle)
                        {
                            _inputCheckTimer = 0.5f;
                            GameManager.Instance.Game_PauseToggle();
                            return;
                        }
                        
                        if (KeyInputInteraction)
                        {
                            if (vehicleScriptTemp == null)
                            {
                                Debug.LogError(
                                    "ERROR: no vehicle to check to exit!!!");
                                return;
                            }

                            // Leaving a vehicle is refused above a speed of 2 without any message,
                            // so the key must be pressed again once the vehicle is slower.
                            if (vehicleScriptTemp.GetMyVelocity > 2f)
                            {
                                return;
                            }
                            DrivingExit(true);
                            return;
                        }
                    }
                }

                // Keyboard and mouse only: pause or cancel toggles the in-game pause, and
                // HandleInputCloseWindow closes whichever player window is open.
                if (!GamepadPlatformSetter.UsingGamepad)
                {
                    // Not on menus, but pausing the game
                    if (!_isFishing && GameManager.Instance.GetGameState == GameState.InGamePaused)
                    {
                        if (KeyInputPauseToggle || KeyInputCancel)
                        {
                            _inputCheckTimer = 0.5f;
                            GameManager.Instance.Game_PauseToggle();
                        }
                    }

                    // Input to close menus, quests, hud, etc..
                    if (HandleInputCloseWindow())
                    {
                        return;
                    }
                }
            
                // In any player-window state, the in-game menu key goes through
                // ProcessInputToPlayerWindows with _lastGameState, the same call
                // HandleMenuShortCuts makes from Playing.
                if (KeyInGameMenu)
                {
                    if (GameManager.Instance.GetGameState == GameState.QuestsMode ||
                        GameManager.Instance.GetGameState == GameState.StatsMode ||
                        GameManager.Instance.GetGameState == GameState.InventoryMode ||
                        GameManager.Instance.GetGameState == GameState.SkillsMode ||
                        GameManager.Instance.GetGameState == GameState.MessagesMode ||
                        GameManager.Instance.GetGameState == GameState.MapMode ||
                        GameManager.Instance.GetGameState == GameState.CalendarMode ||
                        GameManager.Instance.GetGameState == GameState.DiaryMode ||
                        GameManager.Instance.GetGameState == GameState.RelationshipMode ||
                        GameManager.Instance.GetGameState == GameState.FinanceMode ||
                        GameManager.Instance.GetGameState == GameState.StaffWindowMode ||
                        GameManager.Instance.GetGameState == GameState.CatalogueWindow)
                    {
                        ProcessInputToPlayerWindows(_lastGameState);
                        return;
                    }
                }
            
                // Storage input close
                if (GameManager.Instance.GetGameState == GameState.CheckingStorage)
                {
                    // Storage closes on camera-rotate activation, or on interaction or cancel when
                    // no gamepad is active, unless the storage rename dialog is open.
                    if (KeyCameraRotateActivation || (!IsGamePadActive && (KeyInputInteraction || KeyInputCancel)))
                    {
                        if (!GameManager.Instance.GetPlayerHud.IsStorageChangeNameOpen)
                        {
                            _inputCheckTimer = 0.5f;
                            GameManager.Instance.StorageClose();
                        }
                    }
                }
            
                // Crafting input close
                if (GameManager.Instance.GetGameState == GameState.CraftingMode)
                {
                    // Crafting closes on the same keys as storage, with no rename guard.
                    if (KeyCameraRotateActivation || (!IsGamePadActive && (KeyInputInteraction || KeyInputCancel)))
                    {
                        _inputCheckTimer = 0.5f;
                        GameManager.Instance.CraftingClose();
                    }
                }
            
                // Input to disable build mode
                if (!TutorialSystem.Instance.IsTutorialRunning)
                {
                    // Build mode can be left with its own key, cancel, camera-rotate activation,
                    // or interaction without a gamepad. It cannot be left here while a tutorial is
                    // running.
                    if (GameManager.Instance.GetGameState == GameState.CreationMode)
                    {
                        if (KeyInputCreation || KeyInputCancel || 
                            KeyCameraRotateActivation || (!IsGamePadActive && KeyInputInteraction))
                        {
                            _inputCheckTimer = 0.5f;
                            GameManager.Instance.CreationModeToggle(false);
                        }
                    }
                }
                // The blocked path never reaches run, movement, jump or quick-slot handling.
                return;
            }

            // ----------------
            // Input to run
            if (KeyInputRunDown)
            {
                // Run is a toggle, not a hold: each press flips _isRunningToggle. The movement
                // call passes run only while stamina is above zero, so the character falls back to
                // walking at zero stamina and runs again without another press once stamina
                // returns.
                _isRunningToggle = !_isRunningToggle;
            }
        
            // if we don't use KeyInputRunDown, the player will be not running but consuming (or boosting) stamina
            characterSystem.SetMovementInput(KeyInputHorizontalAxis, KeyInputVerticalAxis,
                GameManager.Instance.GetPlayerCharacterData.GetCurrentStamina > 0f
                && _isRunningToggle);
            
            // The message appears on each run press while a two-hands item is held; the toggle
            // above still flips.
            if (KeyInputRunDown && isHoldingTwoHandsItem)
            {
                ShowUi3dMessage(Language_GetTextById(charMsgCantRunWithThisItem));
            }
            
            // Pause does not end the frame, so the rest of this frame's input is still read.
            if (KeyInputPauseToggle)
            {
                _inputCheckTimer = 0.5f;
                GameManager.Instance.Game_PauseToggle();
            }

            // To save some performance, any action below is only available every timer above that stop the player
            if (attackingTimer > 0)
            {
                // Everything from here on waits until attackingTimer has reached zero.
                return;
            }
            
            // Input to jump, but it depends on stamina
            if (KeyInputJump)
            {
                // A jump needs stamina strictly above the jump cost and no fall in progress. With
                // a two-hands item only a message shows and no stamina is spent.
                if (GameManager.Instance.GetPlayerCharacterData.GetCurrentStamina > Mathf.Abs(staminaJumpCost)
                    && !characterSystem.IsFalling)
                {
                    if (isHoldingTwoHandsItem)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgCantJumpWithThisItem));
                    }
                    else
                    {
                        characterSystem.SetJump();
                        StaminaConsumption(staminaJumpCost);
                    }
                }
            }

            // Check below only if player is not jumping or flying
            if (characterSystem.IsTouchingGround == false)
            {
                // The remaining actions need ground contact, so they are unavailable in mid-jump
                // or mid-fall.
                return;
            }
            
            // Waiting to collect water
            if (CheckIfCanCollectWater(false))
            {
                // Passing false checks eligibility without touching the icon. With a valid
                // container, the interaction key starts water collection and ends the frame before
                // menus, building or quick slots are read.
                if (KeyInputInteraction)
                {
                    _inputCheckTimer = 0.5f;
                    SetInteraction(CharacterInteraction.CollectingWater);
                    return;
                }
            }
            
            // Check to open menus
            HandleMenuShortCuts();
                
            // Input for build mode
            if (KeyInputCreation)
            {
                // Build mode opens anywhere except the town scene point tested here, and not while
                // a game event runs. Both refusals play the can't-use sound and show the
                // can't-build message.
                if (GameManager.Instance.GetLastWorldScenePoint !=
                    WorldScenesAndPoints.TownMaluhia)
                {
                    if (GameEventsManager.Instance.IsEventRunning)
                    {
                        GameManager.Instance.GetPlayerHud.GetAudioItemCantUse.Play();
                        ShowUi3dMessage(Language_GetTextById(charMsgCantBuildHere));
                        return;
                    }
                    
                    _inputCheckTimer = 0.5f;
                    GameManager.Instance.CreationModeToggle(true);
                    GameManager.Instance.ChatIconSet(0, null);
                }
                else
                {
                    GameManager.Instance.GetPlayerHud.GetAudioItemCantUse.Play();
                    ShowUi3dMessage(Language_GetTextById(charMsgCantBuildHere));
                }
            }
            // Input for quick slot items
            if (KeyQuickSlot1)
            {
                // Quick slots use an else-if chain, so only the first pressed key, checked from 1
                // to 9 and then 0, is applied in a frame.
                GameManager.Instance.QuickSlotToggle(1);
            }
            else if (KeyQuickSlot2)
            {
                GameManager.Instance.QuickSlotToggle(2);
            }
            else if (KeyQuickSlot3)
            {
                GameManager.Instance.QuickSlotToggle(3);
            }
            else if (KeyQuickSlot4)
            {
                GameManager.Instance.QuickSlotToggle(4);
            }
            else if (KeyQuickSlot5)
            {
                GameManager.Instance.QuickSlotToggle(5);
            }
            else if (KeyQuickSlot6)
            {
                GameManager.Instance.QuickSlotToggle(6);
            }
            else if (KeyQuickSlot7)
            {
                GameManager.Instance.QuickSlotToggle(7);
            }
            else if (KeyQuickSlot8)
            {
                GameManager.Instance.QuickSlotToggle(8);
            }
            else if (KeyQuickSlot9)
            {
                GameManager.Instance.QuickSlotToggle(9);
            }
            else if (KeyQuickSlot0)
            {
                GameManager.Instance.QuickSlotToggle(0);
            }
            
            // Change slot by mouse scroll
            if (Mathf.Abs(KeyScrollWheel) > GetMouseScrollSensitivity)
            {
                // The scroll wheel changes the slot only when its magnitude exceeds the configured
                // sensitivity, and the signed value is passed on as the direction.
                GameManager.Instance.QuickSlotChangeByAxis(KeyScrollWheel);
            }
            
            // Change slot by input
            if (KeyNextNavigation)
            {
                // Next and previous navigation step the slot by +1 or -1 through the same axis
                // call as the scroll wheel.
                GameManager.Instance.QuickSlotChangeByAxis(1f);
            }
            else if (KeyPreviousNavigation)
            {
                GameManager.Instance.QuickSlotChangeByAxis(-1f);
            }
            
            // Toggle night lantern
            if (KeyInputFlashlight)
            {
                characterSystem.SetFlashlightToggle();
            }

            // Multiplayer Social Interactions
            if (IsMultiplayer)
            {
                // Social keys exist only in multiplayer. Each one plays a single interaction and
                // ends the frame, so at most one plays per frame.
                if (KeyInputSocial1)
                {
                    Online_Social_PlayInteraction(0);
                    return;
                }
                
                if (KeyInputSocial2)
                {
                    Online_Social_PlayInteraction(1);
                    return;
                }
                
                if (KeyInputSocial3)
                {
                    Online_Social_PlayInteraction(2);
                    return;
                }
            }
        }

        /// <summary>
        /// Closes the player window that matches the current game state when its own toggle key or
        /// cancel is pressed, and returns whether it did. The catalogue closes only on cancel, and
        /// the cancel log is written whatever the state.
        /// </summary>
        public bool HandleInputCloseWindow()
        {
            if (KeyInputCancel)
            {
                Debug.Log("Close: " + GameManager.Instance.GetGameState);
            }
            
            // Close quests - Input to close
            if (GameManager.Instance.GetGameState == GameState.QuestsMode)
            {
                // Every block below follows this pattern. Because the game state is a single
                // value, at most one block can match.
                if (KeyInputQuestsToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.QuestsMode);
                    return true;
                }
            }
            // Close stats - Input to close
            if (GameManager.Instance.GetGameState == GameState.StatsMode)
            {
                if (KeyInputStatsToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.StatsMode);
                    return true;
                }
            }
            // Close inventory - Input to close
            if (GameManager.Instance.GetGameState == GameState.InventoryMode)
            {
                if (KeyInputInventoryToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.InventoryMode);
                    return true;
                }
            }
            // Close skills - Input to close
            if (GameManager.Instance.GetGameState == GameState.SkillsMode)
            {
                if (KeyInputSkillsToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.SkillsMode);
                    return true;
                }
            }
            // Close messages - Input to close
            if (GameManager.Instance.GetGameState == GameState.MessagesMode)
            {
                if (KeyInputMessagesToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.MessagesMode);
                    return true;
                }
            }
            // Close map - Input to close
            if (GameManager.Instance.GetGameState == GameState.MapMode)
            {
                if (KeyInputMapToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.MapMode);
                    return true;
                }
            }
            // Close calendar - Input to close
            if (GameManager.Instance.GetGameState == GameState.CalendarMode)
            {
                if (KeyInputCalendarToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.CalendarMode);
                    return true;
                }
            }
            // Close diary - Input to close
            if (GameManager.Instance.GetGameState == GameState.DiaryMode)
            {
                if (KeyInputDiaryToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.DiaryMode);
                    return true;
                }
            }
            // Close relationship - Input to close
            if (GameManager.Instance.GetGameState == GameState.RelationshipMode)
            {
                if (KeyInputRelationshipToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.RelationshipMode);
                    return true;
                }
            }
            // Close finance - Input to close
            if (GameManager.Instance.GetGameState == GameState.FinanceMode)
            {
                if (KeyInputFinanceToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.FinanceMode);
                    return true;
                }
            }
            // Close staff - Input to close
            if (GameManager.Instance.GetGameState == GameState.StaffWindowMode)
            {
                if (KeyInputStaffToggle || KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.StaffWindowMode);
                    return true;
                }
            }
            // Close catalogue - Input to close
            if (GameManager.Instance.GetGameState == GameState.CatalogueWindow)
            {
                if (KeyInputCancel)
                {
                    ProcessInputToPlayerWindows(GameState.CatalogueWindow);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Opens a player window from Playing, or switches between player windows, and returns true
        /// when it acted. It returns false while fishing and in any state outside Playing and the
        /// player windows.
        /// </summary>
        private bool HandleMenuShortCuts()
        {
            if (_isFishing)
            {
                return false;
            }
            
            if (GameManager.Instance.GetGameState != GameState.Playing &&
                GameManager.Instance.GetGameState != GameState.QuestsMode && 
                GameManager.Instance.GetGameState != GameState.StatsMode && 
                GameManager.Instance.GetGameState != GameState.InventoryMode && 
                GameManager.Instance.GetGameState != GameState.SkillsMode &&
                GameManager.Instance.GetGameState != GameState.MessagesMode &&
                GameManager.Instance.GetGameState != GameState.MapMode &&
                GameManager.Instance.GetGameState != GameState.CalendarMode && 
                GameManager.Instance.GetGameState != GameState.DiaryMode &&
                GameManager.Instance.GetGameState != GameState.RelationshipMode && 
                GameManager.Instance.GetGameState != GameState.FinanceMode &&
                GameManager.Instance.GetGameState != GameState.StaffWindowMode &&
                GameManager.Instance.GetGameState != GameState.CatalogueWindow)
            {
                return false;
            }
            
            // The in-game menu key reopens the last window from Playing, or passes the current
            // window state on from a window; an open tutorial blocks it.
            if (KeyInGameMenu)
            {
                if (!GameManager.Instance.IsAnyTutorialOpen)
                {
                    if (GameManager.Instance.GetGameState == GameState.Playing)
                    {
                        ProcessInputToPlayerWindows(_lastGameState);
                    }
                    else
                    {
                        ProcessInputToPlayerWindows(GameManager.Instance.GetGameState);
                    }
                    return true;
                }
            }
            // A toggle key opens its window only when that window is not already current. Closing
            // it is left to HandleInputCloseWindow, and a toggle for the open window falls through
            // here.
            if (KeyInputQuestsToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.QuestsMode)
                {
                    ProcessInputToPlayerWindows(GameState.QuestsMode);
                    return true;
                }
            }
            if (KeyInputStatsToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.StatsMode)
                {
                    ProcessInputToPlayerWindows(GameState.StatsMode);
                    return true;
                }
            }
            if (KeyInputInventoryToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.InventoryMode)
                {
                    ProcessInputToPlayerWindows(GameState.InventoryMode);
                    return true;
                }
            }
            if (KeyInputSkillsToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.SkillsMode)
                {
                    ProcessInputToPlayerWindows(GameState.SkillsMode);
                    return true;
                }
            }
            if (KeyInputMessagesToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.MessagesMode)
                {
                    ProcessInputToPlayerWindows(GameState.MessagesMode);
                    return true;
                }
            }
            if (KeyInputMapToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.MapMode)
                {
                    ProcessInputToPlayerWindows(GameState.MapMode);
                    return true;
                }
            }
            if (KeyInputCalendarToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.CalendarMode)
                {
                    ProcessInputToPlayerWindows(GameState.CalendarMode);
                    return true;
                }
            }
            if (KeyInputDiaryToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.DiaryMode)
                {
                    ProcessInputToPlayerWindows(GameState.DiaryMode);
                    return true;
                }
            }
            if (KeyInputRelationshipToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.RelationshipMode)
                {
                    ProcessInputToPlayerWindows(GameState.RelationshipMode);
                    return true;
                }
            }
            if (KeyInputFinanceToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.FinanceMode)
                {
                    ProcessInputToPlayerWindows(GameState.FinanceMode);
                    return true;
                }
            }
            if (KeyInputStaffToggle)
            {
                if (GameManager.Instance.GetGameState != GameState.StaffWindowMode)
                {
                    ProcessInputToPlayerWindows(GameState.StaffWindowMode);
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// The common path for window changes: it arms the 0.5 debounce, remembers the state for
        /// the menu key, and lets GameManager toggle that window.
        /// </summary>
        private void ProcessInputToPlayerWindows(GameState gState)
        {
            _inputCheckTimer = 0.5f;
            _lastGameState = gState;
            GameManager.Instance.Game_TogglePlayerWindows(gState);
        }

        /// <summary>
        /// Consumes the held consumable when the attack key is pressed. It requires the owner, a
        /// controllable character that is not driving or fishing, both held-item references, and no
        /// attack cooldown.
        /// </summary>
        private void HandleConsumableItems()
        {
            if (!isControllable || itemOnHandsInUse == null || itemToSaveOnHands == null ||
                isDriving || _isFishing)
            {
                return;
            }

            if (!Online_IsMine)
            {
                return;
            }

            if (!itemOnHandsInUse.IsConsumable)
            {
                return;
            }
            
            // To save some performance, any action below is only available every timer above that stop the player
            if (attackingTimer > 0)
            {
                return;
            }
            
            if (KeyInputAttack)
            {
                GameManager.Instance.InventoryConsumeItem(itemToSaveOnHands);
            }
        }

        /// <summary>
        /// Counts down both combat timers, then handles a held attack key for weapons and tools.
        /// Fishing rods need bait and start fishing; anything else pays a skill-scaled stamina cost
        /// and either throws or swings.
        /// </summary>
        private void HandleWeaponsAndTools()
        {
            // The timers tick even while the character is uncontrollable, so cooldowns run out
            // during menus.
            if (attackingTimer > 0f)
            {
                attackingTimer -= GameManager.Instance.GetGameTimeScale;
            }
            
            if (hitTimerForProps > 0f)
            {
                hitTimerForProps -= GameManager.Instance.GetGameTimeScale;
            }
            
            if (!isControllable || itemOnHandsInUse == null || isDriving || _isFishing)
            {
                return;
            }
            
            // To save some performance, any action below is only available every timer above that stop the player
            if (attackingTimer > 0)
            {
                return;
            }
            
            // Only weapons and tools are used here; other held items act through interactions or
            // HandleConsumableItems.
            if (itemOnHandsInUse.GetItemType != ItemType.Weapon && 
                itemOnHandsInUse.GetItemType != ItemType.Tool)
            {
                return;
            }
            
            // Animal-water containers, chest keys and fuel items act through interactions rather
            // than swings.
            if (itemOnHandsInUse.IsAnimalWater || itemOnHandsInUse.CanUnlockChests ||
                itemOnHandsInUse.GetCanBeFuel)
            {
                return;
            }

            if (KeyInputAttackHold)
            {
                // Items that can build never swing.
                if (itemOnHandsInUse.CanUseToBuild)
                {
                    return;
                }
                
                // A broken tool shows its message on every frame the key is held.
                if (itemToSaveOnHands.GetResistanceLeft <= 0f)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgItemBroken));
                    return;
                }

                // Rods check for their required bait. Without it, a one-unit cooldown is set and
                // the bait's name is shown.
                if (itemOnHandsInUse.CanDoFishing)
                {
                    ItemData thisBait = itemOnHandsInUse.GetFishingRequiredBait;
                    if (!GameManager.Instance.InventoryCheckIfItHasItem(thisBait))
                    {
                        attackingTimer = 1f;
                        ShowUi3dMessage(Language_GetTextById(charMsg_needFishingBait) + 
                                        ": " + Language_GetItemName(thisBait.GetLocalizationNameId, false));
                        return;
                    }

                    FishingStart();
                }
                else
                {
                    // Weapon and Tool with conditions to check stamina before following
                    desiredStaminaAtkCost = staminaAttackCost;
                    // Skill levels are read from slots 1 and 2 of the skill list for mining and
                    // chopping. With -4 and a divisor of 2 the cost becomes -2. The mining middle
                    // tier needs a level strictly above its minimum, while the chopping middle
                    // tier accepts the minimum itself. Chopping is checked second, so for a tool
                    // that does both, a qualifying chopping level decides the cost.
                    int levelMining = GameManager.Instance.GetPlayerCharacterData.GetSkillListLevel[1];
                    int levelFarming = GameManager.Instance.GetPlayerCharacterData.GetSkillListLevel[2];
                    if (itemOnHandsInUse.GetItemType == ItemType.Tool && 
                        itemOnHandsInUse.CanMineStones && 
                        levelMining >= skillBasedData.MiningBonusLvlMax)
                    {
                        // Max level! Use less stamina
                        desiredStaminaAtkCost = staminaAttackCost / skillBasedData.MiningLvlMaxValue;
                    } 
                    else if (itemOnHandsInUse.GetItemType == ItemType.Tool && 
                               itemOnHandsInUse.CanMineStones && 
                               levelMining > skillBasedData.MiningBonusLvlMin)
                    {
                        // Middle level! Use less stamina
                        desiredStaminaAtkCost = staminaAttackCost / skillBasedData.MiningLvlMinValue;
                    }
                
                    if (itemOnHandsInUse.GetItemType == ItemType.Tool && 
                        itemOnHandsInUse.CanChopWood && 
                        levelFarming >= skillBasedData.ChopTreeLvlMax)
                    {
                        // Max level! Use less stamina
                        desiredStaminaAtkCost = staminaAttackCost / skillBasedData.ChopTreeLvlMaxValue;
                    }
                    else if (itemOnHandsInUse.GetItemType == ItemType.Tool && 
                             itemOnHandsInUse.CanChopWood && 
                             levelFarming >= skillBasedData.ChopTreeLvlMin)
                    {
                        // Middle level! Use less stamina - not max!
                        desiredStaminaAtkCost = staminaAttackCost / skillBasedData.ChopTreeLvlMinValue;
                    }
                
                    // The check uses the scaled cost, and CheckStamina shows the tired message
                    // when stamina is short.
                    if (!CheckStamina(desiredStaminaAtkCost))
                    {
                        return;
                    }

                    // Do not allow player to water if item resistance left is not bigger than the watering cost
                    if (itemOnHandsInUse.CanWaterPlants && 
                        itemToSaveOnHands.GetResistanceLeft <= Mathf.Abs(impactResistanceWatering))
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgNotEnoughWater));
                        return;
                    }
                    
                    // Stamina is paid and the cooldown armed from the item's use time before the
                    // throw or swing starts.
                    StaminaConsumption(desiredStaminaAtkCost);
                    attackingTimer = itemOnHandsInUse.GetUseTime;
                    
                    // Thrown weapons and throwable items each remove one unit from the held stack
                    // and reselect the last quick slot. Plain swings instead send the tool's
                    // capabilities to the character and add tiredness.
                    if (itemOnHandsInUse.IsWeaponThrowable)
                    {
                        characterSystem.ThrowWeaponToHit();
                        StartCoroutine(GameManager.Instance.PlayerExecutingAction(attackingTimer));
                        GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
                        GameManager.Instance.QuickSlotSelectLast();
                    }
                    else if (itemOnHandsInUse.IsThrowableItem)
                    {
                        characterSystem.ThrowItem();
                        StartCoroutine(GameManager.Instance.PlayerExecutingAction(attackingTimer));
                        GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
                        GameManager.Instance.QuickSlotSelectLast();
                    }
                    else
                    {
                        // SendAttack receives the use time and the item's chop, mine, shovel,
                        // hammer and water capabilities.
                        characterSystem.SendAttack(itemOnHandsInUse.GetUseTime, itemOnHandsInUse.CanChopWood,
                            itemOnHandsInUse.CanMineStones, itemOnHandsInUse.CanShovelGround,
                            itemOnHandsInUse.CanHammerFix, itemOnHandsInUse.CanWaterPlants);
                        GameManager.Instance.PlayerUpdateBuff(PlayerBuffs.Tired, buffTiredActionCost);
                    }
                }
            }
        }
        
        /// <summary>
        /// Chooses the current interaction target for the owner. It aims every frame, and once per
        /// interactionCheckTimer it sphere-casts, keeps the nearest hit in each category, picks one
        /// by category priority, and caches that target's controller script.
        /// </summary>
        private void HandleInteractionsCheck()
        {
            if (!isControllable || isDriving || _isFishing)
            {
                return;
            }
            
            if (!Online_IsMine)
            {
                return;
            }
            
            // During an attack cooldown the icon is set to id 0 with no target, and neither aiming
            // nor casting happens.
            if (attackingTimer > 0f)
            {
                GameManager.Instance.ChatIconSet(0, null);
                return;
            }
            
            // Origin and direction are refreshed on every frame that reaches here, so attraction
            // and the gizmo follow the player even between casts.
            checkOrigin = myTransform.position;
            checkDirection = characterSystem.GetCharacterGraphicsRoot.forward + interactionDirectionDamp;
            checkDirection.Normalize();
            
            if (currentInteractionTimerStamp > 0f)
            {
                currentInteractionTimerStamp -= GameManager.Instance.GetGameTimeScale;
                return;
            }
            
            // The interval restarts before the cast, so the next cast comes one full interval
            // later whatever this one finds.
            currentInteractionTimerStamp = interactionCheckTimer;

            int tempInteractionTypeId = 0;  // 0 - Prop, 1 - NPC, 2 - Animal, 3 - Tourist, 4 - Vehicle
            int hitCount;
            
            // The scratch slots are reset before each cast. A distance of 999 marks an empty slot,
            // so any real hit closer than 999 units replaces it.
            for (int i = 0; i < tempInteractionToCheck.Length; i++)
            {
                tempInteractionToCheck[i] = null;
            }
            
            for (int i = 0; i < tempInteractionDistances.Length; i++)
            {
                tempInteractionDistances[i] = 999f;
            }

            // Cleared so that a cast whose hits are all skipped selects nothing below.
            tempObjectCheck = null;

            checkHitDistance = interactionDistance;
            // SphereCastNonAlloc does not sort its results, so the loop below compares distances
            // itself.
            hitCount = Physics.SphereCastNonAlloc(checkOrigin, interactionRadius,
                checkDirection, rayCastInteractionHits, interactionDistance, 
                _interactionLayers);

            for (int i = 0; i < hitCount; i++)
            {
                // Ground props are never targets.
                if (rayCastInteractionHits[i].transform.CompareTag("PropGround"))
                {
                    continue;
                }
                Transform potentialObject = rayCastInteractionHits[i].transform;
                // At night, animals cannot be selected at all.
                if (GameManager.Instance.GetIfItIsNight)
                {
                    if (potentialObject.gameObject.layer == GameLayers.Animal)
                    {
                        continue;
                    }
                }

                // The layer decides which category slot a hit competes for.
                if (potentialObject.gameObject.layer == GameLayers.Prop)
                {
                    tempInteractionTypeId = 0;
                }
                else if (potentialObject.gameObject.layer == GameLayers.Npc)
                {
                    tempInteractionTypeId = 1;
                }
                if (potentialObject.gameObject.layer == GameLayers.Animal)
                {
                    tempInteractionTypeId = 2;
                }
                if (potentialObject.gameObject.layer == GameLayers.Tourist)
                {
                    tempInteractionTypeId = 3;
                }
                if (potentialObject.gameObject.layer == GameLayers.Vehicle)
                {
                    tempInteractionTypeId = 4;
                }

                // Keeps the nearest object per category, measured from player pivot to object
                // pivot rather than along the cast. checkHitDistance records the cast distance of
                // the last hit that won its slot, for the gizmo.
                float d1 = tempInteractionDistances[tempInteractionTypeId];
                float d2 = Vector3.Distance(myTransform.position, potentialObject.position);
                
                if (d1 <= d2) continue;
                tempInteractionDistances[tempInteractionTypeId] = d2;
                tempInteractionToCheck[tempInteractionTypeId] = potentialObject;
                checkHitDistance = rayCastInteractionHits[i].distance;
            }

            // With no hits, the target is released and the water icon shows if a container allows
            // collection; otherwise the icon is set to id 0 with no target.
            if (hitCount == 0)
            {
                interactionTarget = null;
                if (!CheckIfCanCollectWater(true))
                {
                    GameManager.Instance.ChatIconSet(0, null);
                }
                return;
            }

            // Category priority is Vehicle, NPC, Tourist, Prop, then Animal. For example, a prop
            // right in front loses to any NPC that the cast also touched. If hits existed but all
            // were skipped, the previous target and scripts are left as they were.
            if (tempInteractionToCheck[4] != null)
            {
                tempObjectCheck = tempInteractionToCheck[4];
            }
            else if (tempInteractionToCheck[1] != null)
            {
                tempObjectCheck = tempInteractionToCheck[1];
            }
            else if (tempInteractionToCheck[3] != null)
            {
                tempObjectCheck = tempInteractionToCheck[3];
            }
            else if (tempInteractionToCheck[0] != null)
            {
                tempObjectCheck = tempInteractionToCheck[0];
            }
            else if (tempInteractionToCheck[2] != null)
            {
                tempObjectCheck = tempInteractionToCheck[2];
            }

            if (tempObjectCheck != null)
            {
                // When the same object is chosen again, the cached scripts are kept without new
                // GetComponent calls.
                if (interactionTarget != null)
                {
                    if (interactionTarget.GetInstanceID() == tempObjectCheck.GetInstanceID())
                    {
                        // Already selected the same item and it is still the same, let's not waste performance here.
                        return;
                    }
                }
                // For a new target, all cached scripts are reset and then only the one matching
                // its layer is fetched.
                interactionTarget = tempObjectCheck;
                propScriptTemp = null;
                npcScripTemp = null;
                animalScriptTemp = null;
                touristScriptTemp = null;
                vehicleScriptTemp = null;
                _petScriptTemp = null;
                
                if (interactionTarget.gameObject.layer == GameLayers.Prop)
                {
                    propScriptTemp = interactionTarget.GetComponent<InteractionHandler>();
                }
                else if (interactionTarget.gameObject.layer == GameLayers.Npc)
                {
                    npcScripTemp = interactionTarget.GetComponent<NpcController>();
                }
                // Objects on the Animal layer without an AnimalController are treated as pets.
                if (interactionTarget.gameObject.layer == GameLayers.Animal)
                {
                    animalScriptTemp = interactionTarget.GetComponent<AnimalController>();
                    
                    // Check if its a pet instead
                    if (animalScriptTemp == null)
                    {
                        _petScriptTemp = interactionTarget.GetComponent<PetController>();
                    }
                }
                else if (interactionTarget.gameObject.layer == GameLayers.Tourist)
                {
                    touristScriptTemp = interactionTarget.GetComponent<TouristController>();
                }
                else if (interactionTarget.gameObject.layer == GameLayers.Vehicle)
                {
                    vehicleScriptTemp = interactionTarget.GetComponent<VehicleLandController>();
                }
            }
        }

        /// <summary>
        /// Sends the owner's input to the handler for the cached target type, after dropping a
        /// target that has moved out of range.
        /// </summary>
        private void HandleInteractionsInput()
        {
            if (!isControllable || isDriving || _isFishing)
            {
                return;
            }
            
            if (!Online_IsMine)
            {
                return;
            }
            
            if (interactionTarget == null)
                return;
            
            if (attackingTimer > 0f)
            {
                return;
            }
            
            // The range limit is interactionDistance × interactionActiveDistance, 1.8 units with
            // the defaults, measured pivot to pivot.
            if (interactionDistance * interactionActiveDistance < Vector3.Distance(myTransform.position,
                    interactionTarget.position))
            {
                interactionTarget = null;
                if (!CheckIfCanCollectWater(true))
                {
                    GameManager.Instance.ChatIconSet(0, null);
                }

                return;
            }

            // Only one cached script is set at a time, so this chain just selects the matching
            // handler.
            if (propScriptTemp != null)
            {
                ProcessPropInput();
            }
            else if (npcScripTemp != null)
            {
                ProcessNpcInput();
            }
            else if (animalScriptTemp != null || _petScriptTemp != null)
            {
                ProcessAnimalInput();
            }
            else if (touristScriptTemp != null)
            {
                ProcessTouristInput();
            }
            else if (vehicleScriptTemp != null)
            {
                ProcessVehicleInput();
            }
        }
        
        /// <summary>
        /// Returns true when a water source has enabled collection and the held item can take
        /// water. With checkIconToo, which defaults to true, it also points icon 2 at the source
        /// or, without one, at the player.
        /// </summary>
        private bool CheckIfCanCollectWater(bool checkIconToo = true)
        {
            if (waterCollectEnabled && isControllable && itemOnHandsInUse != null)
            {
                if (itemOnHandsInUse.CanWaterPlants || itemOnHandsInUse.IsAnimalWater ||
                    itemOnHandsInUse.CanStoreWaterToDrink)
                {
                    if (checkIconToo)
                    {
                        GameManager.Instance.ChatIconSet(2, _propWaterCollectTemp != null ? 
                            _propWaterCollectTemp.transform : myTransform);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs on every frame a prop is targeted. It sets the icon and shows the prop's world UI
        /// according to its interaction type, handles the rebase key, and only on the interaction
        /// key maps the prop type to a CharacterInteraction for SetInteraction.
        /// </summary>
        private void ProcessPropInput()
        {
            // Owned movable props and the player house get icon 3; a type-specific branch below
            // may replace it in the same frame.
            if ((propScriptTemp.CanRebaseOrMove && propScriptTemp.IsPlayerOwned) || propScriptTemp.IsPlayerHouse)
            {
                GameManager.Instance.ChatIconSet(3, interactionTarget);
            }
            
            // Chat and house-upgrade props get icon 1, while most resource, storage and building
            // types below get icon 2.
            if (propScriptTemp.InteractionType == InteractionType.StartChat ||
                propScriptTemp.InteractionType == InteractionType.HouseUpgrade)
            {
                GameManager.Instance.ChatIconSet(1, interactionTarget);
            }
            else if (propScriptTemp.InteractionType == InteractionType.ResourceTree)
            {
                // Chopped trees set icon 0 and return, so they cannot be shaken or otherwise used.
                if (propScriptTemp.GetIsTreeChopped)
                {
                    GameManager.Instance.ChatIconSet(0, null);
                    return;
                }
                GameManager.Instance.ChatIconSet(2, interactionTarget);
            }
            else if (propScriptTemp.InteractionType == InteractionType.ResourceTreasures ||
                     propScriptTemp.InteractionType == InteractionType.ResourceOrganic ||
                     propScriptTemp.InteractionType == InteractionType.GetItemDirectly || 
                     propScriptTemp.InteractionType == InteractionType.DoorOrGate ||
                     propScriptTemp.InteractionType == InteractionType.BedToSleep ||
                     propScriptTemp.InteractionType == InteractionType.Storage ||
                     propScriptTemp.InteractionType == InteractionType.PowerGenerator ||
                     propScriptTemp.InteractionType == InteractionType.BankingAtm)
            {
                GameManager.Instance.ChatIconSet(2, interactionTarget);

                if (propScriptTemp.InteractionType == InteractionType.Storage)
                {
                    propScriptTemp.GetComponentStorage.UiCanvasToggle(true);
                }
                if (propScriptTemp.InteractionType == InteractionType.PowerGenerator)
                {
                    propScriptTemp.GetComponentPowerGenerator.VfxShowToggle(true);
                }
            }
            else if (propScriptTemp.InteractionType == InteractionType.CropInteraction)
            {
                // Crops get icon 2 when empty or ready to harvest, and icon 0 while growing; their
                // UI is shown either way.
                if (!propScriptTemp.GetComponentCrop.IsSeedPlanted || 
                    propScriptTemp.GetComponentCrop.GetReadyToHarvest)
                {
                    GameManager.Instance.ChatIconSet(2, interactionTarget);
                }
                else
                {
                    GameManager.Instance.ChatIconSet(0, null);
                }
                propScriptTemp.GetComponentCrop.UiCanvasToggle(true);
            }
            else if (propScriptTemp.InteractionType == InteractionType.Crafting)
            {
                // A crafting station whose crafting item id is -1 is idle. Idle or finished
                // stations get icon 2, and busy ones get icon 0.
                if (propScriptTemp.GetOwnedSaveData.GetCraftingItemId == -1 || 
                    propScriptTemp.GetComponentCrafting.IsCraftFinished)
                {
                    GameManager.Instance.ChatIconSet(2, interactionTarget);
                }
                else
                {
                    GameManager.Instance.ChatIconSet(0, null);
                }
            }
            else if (propScriptTemp.InteractionType == InteractionType.AnimalBuilding)
            {
                GameManager.Instance.ChatIconSet(2, interactionTarget);
                propScriptTemp.GetComponentAnimalProp.UiCanvasToggle(true);
            }
            else if (propScriptTemp.InteractionType == InteractionType.PetBuilding)
            {
                GameManager.Instance.ChatIconSet(2, interactionTarget);
                propScriptTemp.GetPropComponentPetHouse.UiCanvasToggle(true);
            }
            else if (propScriptTemp.InteractionType == InteractionType.ItemCreationFromProp)
            {
                GameManager.Instance.ChatIconSet(2, interactionTarget);
                propScriptTemp.GetComponentItemCreation.UiCanvasToggle(true);
            }
            else if (propScriptTemp.InteractionType == InteractionType.MilkingStanchion ||
                     propScriptTemp.InteractionType == InteractionType.ShopBuilding ||
                     propScriptTemp.InteractionType == InteractionType.SailFromDocks ||
                     propScriptTemp.InteractionType == InteractionType.Garage ||
                     propScriptTemp.InteractionType == InteractionType.EventInteraction ||
                     propScriptTemp.InteractionType == InteractionType.SailFromAirship)
            {
                GameManager.Instance.ChatIconSet(2, interactionTarget);
                if (propScriptTemp.InteractionType == InteractionType.ShopBuilding)
                {
                    propScriptTemp.GetComponentShop.UiShowDecorationBonusToggle();
                }
            }
            else if (propScriptTemp.InteractionType == InteractionType.OpenQuestLetter ||
                     propScriptTemp.InteractionType == InteractionType.TreasurePlace ||
                     propScriptTemp.InteractionType == InteractionType.PedestalProp)
            {
                GameManager.Instance.ChatIconSet(1, interactionTarget);
            }
            else if (propScriptTemp.InteractionType == InteractionType.StaffHouse)
            {
                // Staff, vacancy and sprinkler props show their own UI but set no icon in this
                // chain.
                propScriptTemp.GetPropComponentStaffHouse.UiShowToggle(true);
            }
            else if (propScriptTemp.InteractionType == InteractionType.VacancyHouse)
            {
                propScriptTemp.GetPropComponentVacancyHouse.UiShowToggle(true);
            }
            else if (propScriptTemp.InteractionType == InteractionType.SprinklerType)
            {
                propScriptTemp.GetPropComponentSprinkler.VfxShowToggle(true);
            }
            else
            {
                // Any other prop type affects the icon only when it is neither movable nor
                // player-owned, and then the water icon wins if collection is possible.
                if (propScriptTemp.CanRebaseOrMove == false)
                {
                    if (propScriptTemp.IsPlayerOwned == false)
                    {
                        if (!CheckIfCanCollectWater(true))
                        {
                            GameManager.Instance.ChatIconSet(0, null);
                        }
                    }
                }
            }

            if (KeyRebaseObj)
            {
                // The rebase key puts owned movable props and the player house into creation mode
                // with the prop preselected, unless someone is using it. The player house uses its
                // own creation data, and other props look theirs up by prefab instance id.
                if ((propScriptTemp.CanRebaseOrMove && propScriptTemp.IsPlayerOwned) ||
                    propScriptTemp.IsPlayerHouse)
                {
                    if (propScriptTemp.IsSomeoneUsingProp())
                    {
                        return;
                    }
                    GameManager.Instance.ChatIconSet(0, null);
                    CreationData objData = !propScriptTemp.IsPlayerHouse ? 
                        GameManager.Instance.GetCreationDataByPropId(propScriptTemp.GetPrefabInstanceId) : 
                        GameManager.Instance.GetPlayerHouseCreationData;
                    GameManager.Instance.RebaseModeEnable(propScriptTemp);
                    GameManager.Instance.CreationModeToggle(true);
                    GameManager.Instance.CreationSelectItem(objData, objData.GetPreVizObj, false);
                    return;
                }
            }
            
            if (!KeyInputInteraction)
            {
                return;
            }
            
            // We check the stamina here to be able to display if player can interact with the object.
            if (!CheckStamina(staminaInteractionCost))
            {
                return;
            }

            // From now below, it considers the player will in fact interact with the object
            characterSystem.SetTargetToRotateTo(interactionTarget);
            
            // After the character turns to the target, each prop type maps to exactly one
            // CharacterInteraction, and SetInteraction does the work.
            if (propScriptTemp.InteractionType == InteractionType.StartChat)
            {
                SetInteraction(CharacterInteraction.ChatWithMyself);
            }
            else if (propScriptTemp.InteractionType == InteractionType.ResourceTreasures)
            {
                SetInteraction(CharacterInteraction.InteractingWithTreasure);
            }
            else if (propScriptTemp.InteractionType == InteractionType.ResourceTree)
            {
                SetInteraction(CharacterInteraction.ShakingTree);
            }
            else if (propScriptTemp.InteractionType == InteractionType.ResourceOrganic)
            {
                SetInteraction(CharacterInteraction.InteractingWithGround);
            }
            else if (propScriptTemp.InteractionType == InteractionType.GetItemDirectly)
            {
                SetInteraction(CharacterInteraction.GettingItem);
            }
            else if (propScriptTemp.InteractionType == InteractionType.DoorOrGate)
            {
                SetInteraction(CharacterInteraction.OpenCloseObject);
            }
            else if (propScriptTemp.InteractionType == InteractionType.BedToSleep)
            {
                SetInteraction(CharacterInteraction.Sleeping);
            }
            else if (propScriptTemp.InteractionType == InteractionType.CropInteraction)
            {
                SetInteraction(CharacterInteraction.PlantSeedsOrHarvest);
            }
            else if (propScriptTemp.InteractionType == InteractionType.Storage)
            {
                SetInteraction(CharacterInteraction.StorageChecking);
            }
            else if (propScriptTemp.InteractionType == InteractionType.Crafting)
            {
                SetInteraction(CharacterInteraction.CraftingChecking);
            }
            else if (propScriptTemp.InteractionType == InteractionType.OpenQuestLetter)
            {
                SetInteraction(CharacterInteraction.ActivateOpenQuest);
            }
            else if (propScriptTemp.InteractionType == InteractionType.PowerGenerator)
            {
                SetInteraction(CharacterInteraction.PowerGeneratorCheck);
            }
            else if (propScriptTemp.InteractionType == InteractionType.AnimalBuilding)
            {
                SetInteraction(CharacterInteraction.AnimalPropChecking);
            }
            else if (propScriptTemp.InteractionType == InteractionType.MilkingStanchion)
            {
                SetInteraction(CharacterInteraction.MilkStanchionCall);
            }
            else if (propScriptTemp.InteractionType == InteractionType.ShopBuilding)
            {
                SetInteraction(CharacterInteraction.ShopInteraction);
            }
            else if (propScriptTemp.InteractionType == InteractionType.SailFromDocks)
            {
                SetInteraction(CharacterInteraction.BoatInteraction);
            }
            else if (propScriptTemp.InteractionType == InteractionType.ItemCreationFromProp)
            {
                SetInteraction(CharacterInteraction.PropItemCreationCheck);
            }
            else if (propScriptTemp.InteractionType == InteractionType.Garage)
            {
                SetInteraction(CharacterInteraction.GarageCheck);
            }
            else if (propScriptTemp.InteractionType == InteractionType.EventInteraction)
            {
                SetInteraction(CharacterInteraction.EventCheck);
            }
            else if (propScriptTemp.InteractionType == InteractionType.TreasurePlace)
            {
                SetInteraction(CharacterInteraction.TreasureCheck);
            }
            else if (propScriptTemp.InteractionType == InteractionType.PedestalProp)
            {
                SetInteraction(CharacterInteraction.PedestalCheck);
            }
            else if (propScriptTemp.InteractionType == InteractionType.HouseUpgrade)
            {
                SetInteraction(CharacterInteraction.CheckingHouseUpgrade);
            }
            else if (propScriptTemp.InteractionType == InteractionType.StaffHouse)
            {
                SetInteraction(CharacterInteraction.CheckingStaffHouse);
            }
            else if (propScriptTemp.InteractionType == InteractionType.VacancyHouse)
            {
                SetInteraction(CharacterInteraction.CheckingVacancyHouse);
            }
            else if (propScriptTemp.InteractionType == InteractionType.SailFromAirship)
            {
                SetInteraction(CharacterInteraction.CheckingSailFromAirship);
            }
            else if (propScriptTemp.InteractionType == InteractionType.WardrobeInteraction)
            {
                SetInteraction(CharacterInteraction.CheckingWardrobe);
            }
            else if (propScriptTemp.InteractionType == InteractionType.BankingAtm)
            {
                SetInteraction(CharacterInteraction.CheckingATM);
            }
            else if (propScriptTemp.InteractionType == InteractionType.PetBuilding)
            {
                SetInteraction(CharacterInteraction.PetPropChecking);
            }
        }
        
        /// <summary>
        /// Per-frame NPC handling. NPCs that are asleep or chatting, and the NPC the player is
        /// waiting to marry, get icon 0 and no interaction. Otherwise icon 2 shows, and the key
        /// leads to a quest step, a trade-or-chat options menu, or a plain chat.
        /// </summary>
        private void ProcessNpcInput()
        {
            // These NPCs are unavailable, so the icon is set to id 0 and the interaction key is
            // ignored.
            if (npcScripTemp.GetIsSleeping || npcScripTemp.GetInChatWithPlayer || npcScripTemp.GetInChatWithNpc)
            {
                GameManager.Instance.ChatIconSet(0, null);
                return;
            }
            
            // While a wedding is pending, that NPC accepts no interaction until the marriage is
            // done.
            if (GameManager.Instance.GetSavedDataPlayer.IsWaitingWedding && !GameManager.Instance.GetSavedDataPlayer.IsMarried)
            {
                if (GameManager.Instance.GetSavedDataPlayer.GetMarriedToNpc == npcScripTemp.GetNpcIdType)
                {
                    GameManager.Instance.ChatIconSet(0, null);
                    return;
                }
            }
            
            GameManager.Instance.ChatIconSet(2, interactionTarget);
            
            if (!KeyInputInteraction)
            {
                return;
            }
            
            // We check the stamina here to be able to display if player can interact with the object.
            if (!CheckStamina(staminaInteractionCost))
            {
                return;
            }

            // From now below, it considers the player will in fact interact with the object
            characterSystem.SetTargetToRotateTo(interactionTarget);

            // Quest steps and the trade menu are skipped while a game event runs, leaving only the
            // plain chat.
            if (!GameEventsManager.Instance.IsEventRunning)
            {
                if (QuestInteractionRunning())
                {
                    return;
                }

                // Trading NPCs open the options menu only while working, or at any time when they
                // are the player's spouse.
                if (npcScripTemp.CanTradeAtWork)
                {
                    if (npcScripTemp.GetIsWorking ||
                        (GameManager.Instance.GetSavedDataPlayer.IsMarried &&
                         GameManager.Instance.GetSavedDataPlayer.GetMarriedToNpc == npcScripTemp.GetNpcIdType))
                    {
                        // The NPC is working, and can trade, show options menu to select
                        // trade or simple chat
                        GameManager.Instance.ChatOptions_Show(npcScripTemp);
                        // The NPC is also put into chat with the player here, since no chat starts
                        // until an option is chosen.
                        npcScripTemp.ChatStartWithPlayer(myTransform.position, true);
                        return;
                    }
                }
            }
            
            // Just chat and get relationship with NPC
            ChatWithNpcStart();
        }

        /// <summary>
        /// Shows an animal's or pet's UI while it is awake. On the key, its options menu opens only
        /// when it is walking, the player has stamina and, in multiplayer, it is not busy.
        /// </summary>
        private void ProcessAnimalInput()
        {
            if (animalScriptTemp != null)
            {
                // A cow inside a stanchion shows neither UI nor icon.
                if (animalScriptTemp.GetAnimalAction != CreatureAction.Sleeping && 
                    !animalScriptTemp.GetCowInsideStanchion)
                {
                    animalScriptTemp.UiCanvasToggle(true);
                    GameManager.Instance.ChatIconSet(2, interactionTarget);
                }
                    
                if (!KeyInputInteraction)
                {
                    return;
                }
                
                // We check the stamina here to be able to display if player can interact with the object.
                if (!CheckStamina(staminaInteractionCost))
                {
                    return;
                }
                
                // Only interact to awake animals
                if (animalScriptTemp.GetAnimalAction != CreatureAction.Walking)
                {
                    // Only walking creatures accept interaction, and any other state sets icon 0.
                    GameManager.Instance.ChatIconSet(0, null);
                    return;
                }

                if (IsMultiplayer)
                {
                    // In multiplayer, another player's ongoing use marks the creature busy.
                    if (animalScriptTemp.GetAnimalIsBusy)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgAnimalIsBusy));
                        return;
                    }
                }

                // From now below, it considers the player will in fact interact with the object
                characterSystem.SetTargetToRotateTo(interactionTarget);
                GameManager.Instance.Animal_ShowOptionsMenu(animalScriptTemp);
            }
            else
            {
                // The pet path mirrors the animal path with the pet's own busy flag and menu.
                if (_petScriptTemp.GetAnimalAction != CreatureAction.Sleeping)
                {
                    _petScriptTemp.UiCanvasToggle(true);
                    GameManager.Instance.ChatIconSet(2, interactionTarget);
                }
                    
                if (!KeyInputInteraction)
                {
                    return;
                }
                
                // We check the stamina here to be able to display if player can interact with the object.
                if (!CheckStamina(staminaInteractionCost))
                {
                    return;
                }
                
                // Only interact to awake animals
                if (_petScriptTemp.GetAnimalAction != CreatureAction.Walking)
                {
                    GameManager.Instance.ChatIconSet(0, null);
                    return;
                }

                if (IsMultiplayer)
                {
                    if (_petScriptTemp.GetPetIsBusy)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgAnimalIsBusy));
                        return;
                    }
                }

                // From now below, it considers the player will in fact interact with the object
                characterSystem.SetTargetToRotateTo(interactionTarget);
                GameManager.Instance.Pet_ShowOptionsMenu(_petScriptTemp);
            }
        }
        
        /// <summary>
        /// Tourists that are not going home show their UI. A tourist waiting for a seller completes
        /// a sale on the key. Otherwise a held work contract hires the tourist as staff, provided a
        /// staff house and staff capacity allow it.
        /// </summary>
        private void ProcessTouristInput()
        {
            // Icon 2 shows for a waiting buyer, or when a work contract is held; otherwise icon 0
            // is set with the tourist as target.
            if (touristScriptTemp.GetTouristAction != TouristAction.GoingHome)
            {
                touristScriptTemp.UiCanvasToggle(true);
                if (touristScriptTemp.GetTouristAction == TouristAction.WaitingForSeller)
                {
                    GameManager.Instance.ChatIconSet(2, interactionTarget);
                }
                else
                {
                    if (itemOnHandsInUse != null)
                    {
                        if (itemOnHandsInUse.IsWorkContract)
                        {
                            GameManager.Instance.ChatIconSet(2, interactionTarget);
                        }
                        else
                        {
                            GameManager.Instance.ChatIconSet(0, interactionTarget);
                        }
                    }
                    else
                    {
                        GameManager.Instance.ChatIconSet(0, interactionTarget);
                    }
                }
            }
                
            if (!KeyInputInteraction)
            {
                return;
            }

            if (touristScriptTemp.GetTouristAction == TouristAction.WaitingForSeller)
            {
                // We check the stamina here to be able to display if player can interact with the object.
                if (!CheckStamina(staminaInteractionCost))
                {
                    return;
                }
                
                // From now below, it considers the player will in fact interact with the object
                characterSystem.SetTargetToRotateTo(interactionTarget);
                // The sale completes after the stamina check, without any stamina being charged.
                touristScriptTemp.FinishTheSale(true);
                return;
            }
            
            // Without a work contract in hand, nothing happens for tourists that are not buying.
            if (itemOnHandsInUse == null)
                return;
            
            if (!itemOnHandsInUse.IsWorkContract) 
                return;
            // Hiring needs a free staff house and fewer hired staff than the maximum. With a
            // maximum of 5 and 5 hired, the capacity message shows.
            if (!StaffManager.Instance.IsThereStaffHouseAvailable())
            {
                ShowUi3dMessage(Language_GetTextById(charMsg_noStaffHouseAvailable));
                return;
            }

            if (StaffManager.Instance.GetMaxStaff <= StaffManager.Instance.TotalStaffHired)
            {
                ShowUi3dMessage(Language_GetTextById(charMsgMaxCapacity));
                return;
            }
            // The new staff member takes the tourist's gender and a generated name and is spawned
            // for this player; the tourist is then disabled and one contract is used.
            GameManager.Instance.CreateSpawnStaff(-1, touristScriptTemp.GetGender, 
                GameManager.Instance.GetSavedDataWorld.GenerateRandomName(), true, _myPlayerId);
            touristScriptTemp.DisableTourist(true);
            GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
        }

        /// <summary>
        /// Vehicles always get icon 2. On the key, a held repair item restores a damaged vehicle to
        /// full and is used up; otherwise the player starts driving, unless someone else is using
        /// the vehicle.
        /// </summary>
        private void ProcessVehicleInput()
        {
            GameManager.Instance.ChatIconSet(2, interactionTarget);
            
            if (!KeyInputInteraction)
            {
                return;
            }
            
            if (itemOnHandsInUse != null)
            {
                if (itemOnHandsInUse.CanRepairVehicles)
                {
                    // A vehicle at or above its maximum resistance is not repaired, and the item
                    // is kept.
                    if (vehicleScriptTemp.GetVehicleSaveData.GetResistanceLeft >= 
                        vehicleScriptTemp.GetVehicleSaveData.GetMaxResistance)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsg_vehicleNotDamaged));
                        return;
                    }

                    // The repair plays the short getting-item action, releases the target and
                    // removes one repair item.
                    vehicleScriptTemp.HealthSetToMax(true);
                    GameManager.Instance.ChatIconSet(0, null);
                    StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                    characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                        gettingItemInteractTimer, interactionTarget, -1, null);
                    interactionTarget = null;
                    audioGetItem.clip = itemOnHandsInUse.GetAudioClip;
                    audioGetItem.Play();
                    GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
                    ShowUi3dMessage(Language_GetTextById(charMsg_vehicleRepaired));
                    return;
                }
            }
            
            // Another player in the vehicle blocks entry.
            if (vehicleScriptTemp.IsSomeoneUsing())
            {
                ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                return;
            }

            // From now below, it considers the player will in fact interact with the object
            DrivingStart(true, vehicleScriptTemp.GetVehicleSaveData.GetUniqueId);
        }

        /// <summary>
        /// Per-frame stamina for the owner when not driving. Running drains, the depleted timer
        /// forces a standing rest, the replenish wait delays regeneration, and otherwise stamina
        /// regenerates.
        /// </summary>
        private void HandleStamina()
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            if (isDriving)
                return;
            
            // A positive buffer 5 adds a further GetGameTimeScale × 6 every frame, on top of the
            // running cost or regeneration below.
            if (GameManager.Instance.GetPlayerCharacterData.GetBuffersList[5] > 0f)
            {
                StaminaConsumption(GameManager.Instance.GetGameTimeScale * 
                                   Mathf.Abs(staminaRunDecrease * 2f));
            }
            
            // Running costs stamina only while moving, running and not exhausted.
            if (characterSystem.IsMoving && characterSystem.IsRunning &&
                currentDepletedStaminaTimer <= 0f)
            {
                StaminaConsumption(GameManager.Instance.GetGameTimeScale * staminaRunDecrease);
            }
            else
            {
                // While exhausted, the timer counts down only while standing still, and nothing
                // regenerates until it ends.
                if (currentDepletedStaminaTimer > 0f)
                {
                    if (!characterSystem.IsMoving)
                    {
                        currentDepletedStaminaTimer -= GameManager.Instance.GetGameTimeScale;
                    }

                    if (currentDepletedStaminaTimer <= 0f)
                    {
                        currentDepletedStaminaTimer = 0f;
                        currentStaminaWaitTimer = 0f;
                        characterSystem.SetTiredToggle(false);
                    }
                    
                    return;
                }
                
                // Regeneration waits until the replenish wait has counted down.
                if (currentStaminaWaitTimer > 0f)
                {
                    currentStaminaWaitTimer -= GameManager.Instance.GetGameTimeScale;
                    return;
                }

                // Regeneration per frame with the default -3 is 6 while moving or 12 while still
                // in normal mode, and 12 or 24 in easy mode, each multiplied by GetGameTimeScale.
                // The amount is positive, so StaminaConsumption does not restart the replenish
                // wait.
                if (GameManager.Instance.IsInEasyMode)
                {
                    StaminaConsumption(GameManager.Instance.GetGameTimeScale *
                                       Mathf.Abs(staminaRunDecrease * (characterSystem.IsMoving ? 4 : 8)));
                }
                else
                {
                    StaminaConsumption(GameManager.Instance.GetGameTimeScale *
                                       Mathf.Abs(staminaRunDecrease * (characterSystem.IsMoving ? 2 : 4)));
                }
            }
        }

        /// <summary>
        /// Buff processing for the owner in Playing only: periodic buffer decay, healing from
        /// buffer 4, poison ticks from buffer 0, edge-triggered bad mood, and the driving update.
        /// </summary>
        private void HandleBuffs()
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            if (GameManager.Instance.GetGameState != GameState.Playing)
            {
                return;
            }

            // Once per unit of GetGameTimeScale, every buffer changes by the rates built in Start.
            buffersTimerCount -= GameManager.Instance.GetGameTimeScale;
            if (buffersTimerCount <= 0f)
            {
                buffersTimerCount = 1f;
                GameManager.Instance.PlayerUpdateAllBuffs(buffersTempDecreaseSpeed);
            }
            // While buffer 4 is positive, health rises by GetGameTimeScale every frame.
            if (GameManager.Instance.GetPlayerCharacterData.GetBuffersList[4] > 0f)
            {
                GameManager.Instance.PlayerUpdateHealth(GameManager.Instance.GetGameTimeScale);
            }
            // While buffer 0 is positive, TakeDamage runs every poisonDamageTimer units. When the
            // buffer clears, the poisoned flag and effect are turned off here directly, without a
            // sync.
            if (GameManager.Instance.GetPlayerCharacterData.GetBuffersList[0] > 0f)
            {
                if (poisonCheckTimer > 0f)
                {
                    poisonCheckTimer -= GameManager.Instance.GetGameTimeScale;
                    if (poisonCheckTimer <= 0f)
                    {
                        poisonCheckTimer = poisonDamageTimer;
                        TakeDamage(_basePoisonDamage);
                    }
                }
            }
            else
            {
                if (isPoisoned)
                {
                    isPoisoned = false;
                    vfxPoisoned.SetActive(false);
                }
            }
            
            // Bad mood from player enter
            if (GameManager.Instance.GetPlayerCharacterData.GetBuffersList[0] >=
                    GameManager.Instance.GetPlayerBuffLimits[0] ||
                GameManager.Instance.GetPlayerCharacterData.GetBuffersList[3] >=
                    GameManager.Instance.GetPlayerBuffLimits[3] ||
                GameManager.Instance.GetPlayerCharacterData.GetBuffersList[1] >=
                    GameManager.Instance.GetPlayerBuffLimits[1] ||
                GameManager.Instance.GetPlayerCharacterData.GetBuffersList[2] >=
                    GameManager.Instance.GetPlayerBuffLimits[2])
            {
                // Bad mood turns on when any of buffers 0 to 3 meets its limit, and the toggle is
                // sent only when that state changes.
                if (!_lastBuffSent)
                {
                    characterSystem.SetBadMoodToggle(true);
                    _lastBuffSent = true;
                }
            }
            else
            {
                if (_lastBuffSent)
                {
                    characterSystem.SetBadMoodToggle(false);
                    _lastBuffSent = false;
                }
            }
            
            // The driving update runs at the end of buff processing, so it also pauses outside
            // Playing.
            if (isDriving)
            {
                GameManager.Instance.PlayerDrivingUpdate();
            }
        }
        
        /// <summary>
        /// Once per unit of GetGameTimeScale, while controllable, pulls nearby items toward the
        /// player. Each collider on the Item layer inside itemAttractRadius of checkOrigin is
        /// checked for inventory space and then attracted.
        /// </summary>
        private void HandleItemsAttraction()
        {
            if (!isControllable)
            {
                return;
            }
            
            if (itemAttractTimer > 0f)
            {
                itemAttractTimer -= GameManager.Instance.GetGameTimeScale;
                return;
            }

            // A one-layer mask built from the Item layer index.
            int layerMask = (1 << GameLayers.Item);

            int hitCount = Physics.OverlapSphereNonAlloc(checkOrigin, itemAttractRadius,
                rayCastHits_items, layerMask);

            for (int i = 0; i < hitCount; i++)
            {
                InteractionHandler itemScript = rayCastHits_items[i].transform.GetComponent<InteractionHandler>();
                // The first item without inventory space ends the sweep, so later items are not
                // attracted and the timer is not reset.
                if (!GameManager.Instance.InventoryCheckIfThereIsSpace(itemScript.GetComponentItem.GetItemData))
                {
                    return;
                }
                itemScript.GetComponentItem.AttractToPlayer(myTransform);
            }

            // Only a complete sweep waits one unit before the next.
            itemAttractTimer = 1f;
        }

        /// <summary>
        /// Returns true when a quest or side quest took over this NPC interaction and started the
        /// chat, and false when the normal chat should follow. Active quests are scanned at their
        /// running phase first, then the NPC's side quest for its current interaction result is
        /// considered.
        /// </summary>
        private bool QuestInteractionRunning()
        {
            for (int i = 0; i < GameManager.Instance.GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                QuestSaveData svQuestNow = GameManager.Instance.GetSavedDataWorld.GetQuestsList[i];

                // Completed quests are skipped.
                if (svQuestNow.IsCompleted)
                    continue;

                QuestData questNow = QuestManager.Instance.GetQuestBasedOnId(svQuestNow.GetQuestId);
                
                Debug.Log("Checking quest running: " + questNow.GetQuestId);

                for (int j = 0; j < questNow.GetQuestPhases.Length; j++)
                {
                    // Only the running phase of each quest is examined.
                    if (svQuestNow.GetPhaseRunning != j) continue;
                    QuestDataPhase phaseNow = questNow.GetQuestPhases[j];
                    
                    // This code requires special attention, in case the player is interacting with an NPC that is advancing a quest to another phase through
                    // the phase 'GetTalkToNpcAndShowChatToComplete' for the same NPC
                    if (questNow.GetCharacterId == npcScripTemp.GetNpcIdType && phaseNow.GetTalkToNpcAndShowChatToComplete)
                    {
                        // Talk-to-complete phases advance the quest but return false, so
                        // ProcessNpcInput carries on into ChatWithNpcStart.
                        Debug.Log("Completing quest phase and calling the normal NPC chat, " + npcScripTemp.GetNpcIdType);
                        GameManager.Instance.Quest_ActivateQuest(_myPlayerId, questNow.GetQuestId, j + 1, -1, false, false, false,true, true);
                        return false;
                    }
                    
                    // This code requires special attention, in case the player is interacting with an NPC that is advancing a quest to another phase through
                    // the phase 'GetAdvanceWhenTalkToNpcFromThisPhase' for the same NPC
                    if (questNow.GetCharacterId == npcScripTemp.GetNpcIdType && phaseNow.GetAdvanceWhenTalkToNpcFromThisPhase)
                    {
                        // Advance-when-talk phases also advance the quest, but they start the
                        // NPC's chat and return true.
                        Debug.Log("Completing quest phase and calling THE SAME ONE for NPC " + npcScripTemp.GetNpcIdType);
                        GameManager.Instance.Quest_ActivateQuest(_myPlayerId, questNow.GetQuestId, j + 1, -1, false, false, true,false, true);
                        npcScripTemp.ChatStartWithPlayer(myTransform.position, true);
                        return true;
                    }
                    
                    // For phases that target this NPC, the first matching flag wins.
                    // Complete-when-talk activates the next phase, while item delivery and locked
                    // chat keep the current phase; each starts the NPC chat and returns true.
                    if (phaseNow.GetNpcAsTarget.NpcId == npcScripTemp.GetNpcIdType)
                    {
                        if (phaseNow.GetCompleteWhenTalkToNpc)
                        {
                            Debug.Log("Completing quest phase and calling the next one for NPC " + npcScripTemp.GetNpcIdType);
                            GameManager.Instance.Quest_ActivateQuest(_myPlayerId, questNow.GetQuestId, j + 1, -1, false, false, true, false, true);
                            npcScripTemp.ChatStartWithPlayer(myTransform.position, true);
                            return true;
                        }

                        if (phaseNow.GetNpcAsTarget.ShouldDeliverItems)
                        {
                            Debug.Log("NPC " + npcScripTemp.GetNpcIdType + " will ask for items");
                            GameManager.Instance.Quest_ActivateQuest(_myPlayerId, questNow.GetQuestId, j, -1, true, false, false, false, true);
                            npcScripTemp.ChatStartWithPlayer(myTransform.position, true);
                            return true;
                        }

                        if (phaseNow.GetLockNpcToChat)
                        {
                            Debug.Log("NPC " + npcScripTemp.GetNpcIdType + " is waiting for another action");
                            GameManager.Instance.Quest_ActivateQuest(_myPlayerId, questNow.GetQuestId, j, -1, false, true, false, false, true);
                            npcScripTemp.ChatStartWithPlayer(myTransform.position, true);
                            return true;
                        }
                    }
                }
            }

            // The interaction result comes from the running event, or from NpcCheckInteraction
            // with false here; ChatWithNpcStart asks again with true.
            NpcInteractionResult interactionId = GameEventsManager.Instance.IsEventRunning
                ? GameEventsManager.Instance.GetNpcInteractionForCurrentEvent
                : GameManager.Instance.NpcCheckInteraction(npcScripTemp.GetNpcIdType, false);
            
            Debug.Log("NPC interaction check: " + interactionId);
            
            // Side quests
            QuestData sideQuestNow = QuestManager.Instance
                .GetSideQuestByNpc(npcScripTemp.GetNpcIdType, interactionId);
            
            // For a side quest linked to this NPC and result: if it is neither added nor
            // completed, it is activated from phase 0; if it is completed but not in the list, a
            // default waiting chat starts. If it is already added, the method falls through and
            // returns false.
            if (sideQuestNow != null)
            {
                // The Captain first creates quest id 2 as a side quest if it is missing from the
                // world quest list.
                const int initVikingsQuestId = 2;
                
                // Check if captain is trying to start Bob fight quest.
                if (npcScripTemp.GetNpcIdType == CharacterIds.Captain && 
                    GameManager.Instance.GetSavedDataWorld.CheckIfQuestIsInList(initVikingsQuestId) == false)
                {
                    GameManager.Instance.Quest_CreateSideQuest(
                        QuestManager.Instance.GetQuestBasedOnId(initVikingsQuestId), 0, true);
                }
                
                Debug.Log("Found quest that might trigger, ID: " + sideQuestNow.GetQuestId);

                if (!GameManager.Instance.Quest_CheckIfHasQuestAdded(sideQuestNow.GetQuestId))
                {
                    if (!GameManager.Instance.Quest_CheckIfHasQuestCompleted(sideQuestNow.GetQuestId))
                    {
                        Debug.Log("Activating quest before CHAT phase...");
                        GameManager.Instance.Quest_ActivateQuest(_myPlayerId, sideQuestNow.GetQuestId, 0, -1);
                        npcScripTemp.ChatStartWithPlayer(myTransform.position, true);
                        return true;
                    }

                    Debug.Log("NPC giving default answer since quest is already active...");
                    // The default waiting chat replaces the result, and its chat phases come from
                    // the NPC's data for that result.
                    interactionId = NpcInteractionResult.DefaultWaiting;
                    StartCoroutine(GameManager.Instance.ChatStartWithNpc(npcScripTemp.GetNpcIdType, 
                        npcScripTemp.ChatGetChatDataOnInteraction(interactionId).GetChatPhases, true, npcScripTemp));
                    GameManager.Instance.ChatIconSet(0, null);
                    npcScripTemp.ChatStartWithPlayer(myTransform.position, true);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Marks fishing, arms a two-unit cooldown, adds tiredness, and starts both the character
        /// animation and the fishing handler along the current facing.
        /// </summary>
        private void FishingStart()
        {
            _isFishing = true;
            attackingTimer = 2f;
            GameManager.Instance.PlayerUpdateBuff(PlayerBuffs.Tired, buffTiredActionCost);
            characterSystem.FishingStart();
            _fishingPlayerHandler.StartFishing(itemOnHandsInUse, characterSystem.GetCharacterGraphicsRoot.forward);
        }

        /// <summary>
        /// Called on a bite. It plays the bite, takes 1 from the rod's resistance, and removes one
        /// of the rod's required bait from the inventory.
        /// </summary>
        public void FishingBiteTheLine()
        {
            characterSystem.FishingBiteTheLine();
            itemToSaveOnHands.ChangeResistance(-1f, 999f);
            GameManager.Instance.InventoryTryDeleteItem(itemOnHandsInUse.GetFishingRequiredBait.GetItemDataId, 1);
        }

        /// <summary>
        /// Ends fishing from input, from damage or from the fishing system: a one-unit cooldown,
        /// the fishing flag off, the animation and handler stopped, and a standing-length action
        /// started.
        /// </summary>
        public void FishingEnds()
        {
            attackingTimer = 1f;
            _isFishing = false;

            characterSystem.FishingEnds();
            _fishingPlayerHandler.EndsFishing();
            StartCoroutine(GameManager.Instance.PlayerExecutingAction(standingInteractTimer));
        }

        /// <summary>
        /// Picks up a touched item into the inventory. On a full inventory it shows a message and
        /// may open a tutorial; on success it plays sound and effect, records the achievement, then
        /// marks and destroys the item.
        /// </summary>
        private void CollectItem(Component itemToCollect)
        {
            PropComponentItem itemScript = itemToCollect.GetComponent<PropComponentItem>();
            
            // Objects without PropComponentItem are ignored.
            if (itemScript == null)
                return;

            // Items still under a collect lock cannot be picked up yet.
            if (itemScript.CollectLockedTimer > 0f)
            {
                return;
            }

            // In multiplayer an item must be available online and not already claimed, so two
            // players cannot both collect it.
            if (IsMultiplayer)
            {
                if (!itemScript.Online_GetCollectAvailable)
                {
                    return;
                }

                if (itemScript.CollectedByPlayer)
                {
                    return;
                }

            }

            ItemData colItem = itemScript.GetItemData;
            
            // On a full inventory, tutorial 22 opens while it is not yet done, unless the item's
            // id is 51.
            if (!GameManager.Instance.InventoryCheckIfThereIsSpace(colItem))
            {
                GameManager.Instance.GetPlayerHud.GetAudioItemCantUse.Play();
                ShowUi3dMessage(Language_GetTextById(charMsgInventoryFull));
                
                if (!TutorialSystem.Instance.CheckIfTutorialIsDone(22) && 
                    colItem.GetItemDataId != 51)
                {
                    TutorialSystem.Instance.OpenTutorial(22, true);
                }
                return;
            }
            
            // The item's own clip plays before it is added.
            audioGetItem.clip = colItem.GetAudioClip;
            audioGetItem.Play();
            
            // Quantity and remaining resistance carry over from the dropped item to the inventory.
            GameManager.Instance.InventoryAddItem(colItem, itemScript.DropQuantity,
                itemScript.ResistanceLeft, true);

            Transform itemTransform = itemScript.transform;
            VfxSystem.Instance.CallVFx(0, itemTransform.position, itemTransform.rotation, true);
            AchievementsManager.Instance.AddItemTreasureCollected(colItem);

            // Collecting item id 325 opens tutorial 21.
            if (itemScript.GetItemData.GetItemDataId == 325)
            {
                TutorialSystem.Instance.OpenTutorial(21, true);
            }
            
            // The item is marked collected before being destroyed.
            itemScript.SetCollectedByPlayer();
            itemScript.DestroyItem();
        }

        /// <summary>
        /// Sets both held-item references together and updates the two-hands hold. A null
        /// definition clears the hold but keeps whatever save data was passed in.
        /// </summary>
        public void ItemSetEquippedOnHands(ItemSaveData itemSaved, ItemData itemRef)
        {
            itemToSaveOnHands = itemSaved;
            itemOnHandsInUse = itemRef;
            
            if (itemOnHandsInUse != null)
            {
                isHoldingTwoHandsItem = itemOnHandsInUse.GetTwoHandsHold;
                characterSystem.ContainerHoldingToggle(itemOnHandsInUse.GetTwoHandsHold);
            }
            else
            {
                isHoldingTwoHandsItem = false;
                characterSystem.ContainerHoldingToggle(false);
            }
        }
        
        /// <summary>
        /// Clears both held-item references, the hold state and the hand graphics.
        /// </summary>
        public void ItemRemoveEquippedOnHands()
        {
            itemToSaveOnHands = null;
            itemOnHandsInUse = null;
            isHoldingTwoHandsItem = false;
            characterSystem.ContainerHoldingToggle(false);
            characterSystem.ItemDisableAll_HandGraphics();
        }

        /// <summary>
        /// Changes the held item's resistance by amount, passing the item's base resistance as the
        /// second argument. If either reference is missing it logs an error and returns.
        /// </summary>
        public void ItemOnHandsDecreaseResistance(int amount)
        {
            if (itemToSaveOnHands == null || itemOnHandsInUse == null)
            {
                Debug.LogError("ERROR: no items on hands to decrease resistance!");
                return;
            }
            
            itemToSaveOnHands.ChangeResistance(amount, itemOnHandsInUse.GetBaseResistance);
        }

        /// <summary>
        /// Teleports the player without physics and resets rotation to identity.
        /// </summary>
        public void MovePlayerToPosition(Vector3 newPosition)
        {
            myTransform.position = newPosition;
            myTransform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Passes when current stamina is at least the absolute cost, so 5 stamina passes a -5 cost
        /// while 4.9 fails and shows the tired message. The jump check is strict instead.
        /// </summary>
        private bool CheckStamina(float staminaCost)
        {
            // We check the stamina here to be able to display if player can interact with the object.
            if (GameManager.Instance.GetPlayerCharacterData.GetCurrentStamina < Mathf.Abs(staminaCost))
            {
                ShowUi3dMessage(Language_GetTextById(charMsgTooTired));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true and logs an error when a prop interaction arrives without a cached prop
        /// script; water collection never needs one.
        /// </summary>
        private bool CheckInteractionError(CharacterInteraction action)
        {
            if (action == CharacterInteraction.CollectingWater)
            {
                return false;
            }
            
            if (propScriptTemp != null)
            {
                return false;
            }

            Debug.LogError("PlayerController ERROR: no temporary interaction script in '" +
                           action + "'");
            return true;
        }

        /// <summary>
        /// Executes a CharacterInteraction against the cached propScriptTemp. Each branch checks
        /// its own preconditions, plays a character interaction, calls GameManager and the prop's
        /// components, and usually sets icon 0 and releases interactionTarget. Callers are
        /// ProcessPropInput and water collection in HandleInputs.
        /// </summary>
        public void SetInteraction(CharacterInteraction interaction)
        {
            if (CheckInteractionError(interaction))
            {
                return;
            }
            
            // If tutorial mode is enabled, show messages whenever there is an interaction, to teach the player, AND interaction is with a prop.
            if (GameManager.Instance.GetSavedDataWorld.GetTutorialModeEnabled && 
                interaction != CharacterInteraction.CollectingWater &&
                propScriptTemp.GetTutorialType != TutorialType.None)
            {
                // In tutorial mode, the first interaction with a prop type queues all of its
                // tutorial messages; water collection skips this because it may have no prop.
                if (!GameManager.Instance.GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone
                    (propScriptTemp.GetTutorialType))
                {
                    if (propScriptTemp.GetTutorialMsgIds.Length > 0)
                    {
                        for (int i = 0; i < propScriptTemp.GetTutorialMsgIds.Length; i++)
                        {
                            GameManager.Instance.Tutorial_SendMsgToShow(propScriptTemp.GetTutorialMsgIds[i],
                                propScriptTemp.GetTutorialType);
                        }
                    }
                }
            }
            
            if (interaction == CharacterInteraction.ChatWithMyself)
            {
                Debug.Log("Player started to chat with itself with a PROP...");
                
                // Prop chats play with no target and no duration. A prop whose chat carries a
                // message reference is removed from the scene after its chat starts.
                characterSystem.SetCharacterInteraction(CharacterInteraction.ChatWithMyself, 
                    0f, null, -1, null);
                
                var propChatData = propScriptTemp.GetChatDataFromProp();
                StartCoroutine(GameManager.Instance.ChatStartPropChat(propChatData,
                    propChatData.GetMessageDataRef != null, false, true));
                
                if (propChatData.GetMessageDataRef != null)
                {
                    GameManager.Instance.RemoveOwnedPropFromScene(propScriptTemp.GetOwnedIdByPlayer, true);
                }
                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            // Shaking a chopped tree does nothing. Otherwise the shake always costs stamina and
            // tiredness, but XP, drops and the harvest statistic need the prop's drop flag.
            if (interaction == CharacterInteraction.ShakingTree)
            {
                GameManager.Instance.ChatIconSet(0, null);
                if (propScriptTemp.InteractionType == InteractionType.ResourceTree &&
                    propScriptTemp.GetIsTreeChopped)
                {
                    // Do nothing to don't loop to collect chopped trees
                    return;
                }

                Debug.Log("Player is shaking a tree...");
                // The action runs for the full shake time, while the animation call gets 0 as its
                // duration.
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(shakeTreeTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.ShakingTree, 0f,
                    interactionTarget, -1, null);
                
                GameManager.Instance.PlayerUpdateBuff(PlayerBuffs.Tired, buffTiredActionCost);
                interactionTarget = null;
                audioShakeTree.Play();
                
                StaminaConsumption(staminaInteractionCost);

                if (!propScriptTemp.GetPropItemDropEnabled)
                {
                    return;
                }
                
                GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Foraging);

                // The tree is marked interacted for half the shake time, 1 unit with the default.
                propScriptTemp.PropSetAsInteracted(shakeTreeTimer / 2f, true);
                
                GameManager.Instance.PlayerAddNewStats(PlayerStat.ItemsHarvested);
                return;
            }
            
            if (interaction == CharacterInteraction.InteractingWithTreasure)
            {
                // Treasures with drops disabled only show a message. Exploration XP is 10% of the
                // place-discovered XP, rounded, so 50 gives 5.
                if (propScriptTemp.GetPropItemDropEnabled == false)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsg_thereIsNothingHereYet));
                    return;
                }
                
                Debug.Log("Player is interacting with a chest treasure (on GROUND)...");

                GameManager.Instance.ChatIconSet(0, null);
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(groundInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.InteractingWithGround,
                    groundInteractTimer, interactionTarget, -1, null);

                GameManager.Instance.PlayerUpdateBuff(PlayerBuffs.Tired, buffTiredActionCost);
                interactionTarget = null;
                audioInteractPlant.Play();
                
                StaminaConsumption(staminaInteractionCost);

                // Give some exploration level if prop is close to the player...
                var multiXp = (int)Mathf.Round(GameManager.Instance.GetPlaceDiscoveredXp * 0.1f);
                GameManager.Instance.PlayerAddXpPoints(multiXp, SkillType.Exploration);
                    
                // The prop is marked interacted for one unit less than the action, 1 unit with the
                // default 2, and the treasure effect plays at the player.
                propScriptTemp.PropSetAsInteracted(groundInteractTimer - 1f, true);
                VfxSystem.Instance.CallVFx(3, myTransform.position, Quaternion.identity, false);
                GameManager.Instance.PlayerAddNewStats(PlayerStat.TreasuresFound);
                return;
            }
            
            if (interaction == CharacterInteraction.InteractingWithGround)
            {
                // Organic ground resources work like treasures, but give basic foraging XP and
                // count as an item harvested.
                if (propScriptTemp.GetPropItemDropEnabled == false)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsg_thereIsNothingHereYet));
                    return;
                }
                
                Debug.Log("Player is interacting with an organic resource (GROUND)...");

                GameManager.Instance.ChatIconSet(0, null);
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(groundInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.InteractingWithGround,
                    groundInteractTimer, interactionTarget, -1, null);
                
                GameManager.Instance.PlayerUpdateBuff(PlayerBuffs.Tired, buffTiredActionCost);
                interactionTarget = null;
                audioInteractPlant.Play();

                StaminaConsumption(staminaInteractionCost);
                GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Foraging);
                
                propScriptTemp.PropSetAsInteracted(groundInteractTimer - 1f, true);
                GameManager.Instance.PlayerAddNewStats(PlayerStat.ItemsHarvested);
                return;
            }
            
            if (interaction == CharacterInteraction.GettingItem)
            {
                // The action plays and the target is released before the drop is validated, so a
                // prop without a drop item only logs an error.
                Debug.Log("Player is getting an item, interacting to it...");

                GameManager.Instance.ChatIconSet(0, null);
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                    gettingItemInteractTimer, interactionTarget, -1, null);
                interactionTarget = null;

                if (propScriptTemp.GetItemToDropWhenInteracted == null)
                {
                    Debug.LogError("PlayerController ERROR: no item to get item directly!!!");
                    return;
                }
                
                audioGetItem.clip = propScriptTemp.GetItemToDropWhenInteracted.GetAudioClip;
                audioGetItem.Play();
                propScriptTemp.PropSetAsInteracted(gettingItemInteractTimer, true);

                // Achievement check against the item id configured at the top of the class.
                if (propScriptTemp.GetItemToDropWhenInteracted.GetItemDataId == _achievementMapAlinaItemId)
                {
                    AchievementsManager.Instance.SetAchievement(AchievementId.Alina_map);
                }
                return;
            }
            
            if (interaction == CharacterInteraction.OpenCloseObject)
            {
                Debug.Log("Player is interacting with something in front of him/her...");

                GameManager.Instance.ChatIconSet(0, null);
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(standingInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.OpenCloseObject,
                    standingInteractTimer, interactionTarget, -1, null);
                interactionTarget = null;
                
                // Doors and gates play a standing-length action and toggle the prop.
                propScriptTemp.DoorOrGateToggleInteraction(true);
                return;
            }
            
            if (interaction == CharacterInteraction.Sleeping)
            {
                // A bed is refused when another player is using it or enemies are nearby;
                // otherwise SetInteraction_Sleep runs.
                if (propScriptTemp.IsSomeoneUsingProp())
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                    return;
                }
                if (GameManager.Instance.AreThereEnemiesNearby())
                {
                    ShowUi3dMessage(Language_GetTextById(charMsg_cantSleepDanger));
                    return;
                }
                Debug.Log("Player is preparing to sleep...");
                
                SetInteraction_Sleep();
                return;
            }
            
            if (interaction == CharacterInteraction.PlantSeedsOrHarvest)
            {
                // checkInteraction records the outcome: -1 none yet, 1 planted, 2 fertilised, 0
                // harvested. It selects the animation and duration further down, and -1 never
                // reaches them because every such path returns.
                int checkInteraction = -1;
                
                // Only interact to "age 0" prop
                // checkInteraction stays at -1 when grass is growing, so no missions to complete and no exp.
                if (propScriptTemp.GetOwnedSaveData.GetCropItemIdPlanted == -1)
                {
                    // Plant the seed

                    if (itemToSaveOnHands == null || itemOnHandsInUse == null)
                    {
                        // Planting needs a plantable held item, its season unless the crop is
                        // inside a greenhouse, and at least cropMinimumSeeds in the stack.
                        ShowUi3dMessage(Language_GetTextById(charMsgNoSeeds));
                        return;
                    }

                    if (!itemOnHandsInUse.CanBePlanted)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgNoSeeds));
                        return;
                    }

                    if (!itemOnHandsInUse.IsValidSeason(GameManager.Instance.GetCurrentSeason) &&
                        !propScriptTemp.IsInsideGreenhouse)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsg_wrongSeason));
                        return;
                    }

                    if (itemToSaveOnHands.GetQuantity < cropMinimumSeeds)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgMinimumSeeds) + " " + cropMinimumSeeds);
                        return;
                    }

                    // The planting achievement is counted before the crop is planted.
                    AchievementsManager.Instance.AddCropPlanted(itemOnHandsInUse);
                    checkInteraction = 1;
                    Debug.Log("Player is PLANTING seeds into a Prop Crop (GROUND)...");
                    
                    if (propScriptTemp.IsInsideGreenhouse)
                    {
                        Debug.Log("CROP is INSIDE a greenhouse...");
                    }
                        
                    // PlantSeeds takes the seed's item id and its days to harvest. Exactly
                    // cropMinimumSeeds are then deleted and the last quick slot is reselected.
                    propScriptTemp.GetComponentCrop.PlantSeeds(itemOnHandsInUse.GetItemDataId,
                        itemOnHandsInUse.CropDaysToHarvest, true);
                    
                    GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, cropMinimumSeeds);
                    GameManager.Instance.QuickSlotSelectLast();
                    DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_firstCrop);
                    GameManager.Instance.Quest_CheckIfCanCompleteByPlayerInteraction(interaction);
                }
                else
                {
                    // Harvest the crop
                    if (!propScriptTemp.GetComponentCrop.GetReadyToHarvest && 
                        !propScriptTemp.GetComponentCrop.IsRotten)
                    {
                        // The crops are not yet ready to harvest...
                        if (itemOnHandsInUse != null)
                        {
                            // On a growing crop, held seeds show the already-planted message,
                            // unfertilised crops take one fertiliser, and anything else shows the
                            // nothing-here-yet message.
                            if (itemOnHandsInUse.CanBePlanted)
                            {
                                // We try to plant more seeds
                                ShowUi3dMessage(Language_GetTextById(charMsgAlreadyHasSeeds));
                                return;
                            }
                            if (itemOnHandsInUse.IsFertilizer && 
                                propScriptTemp.GetOwnedSaveData.IsCropFertilized)
                            {
                                ShowUi3dMessage(Language_GetTextById(charMsgAlreadyFertilized));
                                return;
                            }
                            if (itemOnHandsInUse.IsFertilizer && 
                                propScriptTemp.GetOwnedSaveData.IsCropFertilized == false)
                            {
                                checkInteraction = 2;
                                propScriptTemp.GetComponentCrop.FertilizeCrop(
                                    itemOnHandsInUse.IsUpgradedFertilizer, true);
                                GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
                            }
                        }

                        if (checkInteraction != 2)
                        {
                            ShowUi3dMessage(Language_GetTextById(charMsg_thereIsNothingHereYet));
                            return;
                        }
                    }

                    // Ready or rotten crops are harvested; a fertilising pass skips harvesting.
                    if (checkInteraction != 2)
                    {
                        checkInteraction = 0;
                        Debug.Log("Player is HARVESTING a Crop (GROUND)...");
                        propScriptTemp.GetComponentCrop.HarvestCrop(true);
                    }
                }

                GameManager.Instance.ChatIconSet(0, null);
                
                // Planting uses the ground duration, while fertilising and harvesting use the
                // short one, and only harvesting counts as an item harvested. Every outcome gives
                // basic farming XP, tiredness and the interaction stamina cost.
                if (checkInteraction == 1)
                {
                    StartCoroutine(GameManager.Instance.PlayerExecutingAction(groundInteractTimer));
                    characterSystem.SetCharacterInteraction(CharacterInteraction.PlantSeedsOrHarvest,
                        groundInteractTimer, interactionTarget, -1, null);    
                }
                else if (checkInteraction == 2)
                {
                    StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                    characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                        gettingItemInteractTimer, interactionTarget, -1, null);
                }
                else
                {
                    StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                    characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                        gettingItemInteractTimer, interactionTarget, -1, null);
                    GameManager.Instance.PlayerAddNewStats(PlayerStat.ItemsHarvested);
                }
                
                GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Farming);
                GameManager.Instance.PlayerUpdateBuff(PlayerBuffs.Tired, buffTiredActionCost);
                interactionTarget = null;
                audioInteractPlant.Play();

                StaminaConsumption(staminaInteractionCost);

                return;
            }
            
            if (interaction == CharacterInteraction.CollectingWater)
            {
                Debug.Log("Player is collecting water...");

                GameManager.Instance.ChatIconSet(0, null);
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(collectWaterTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.CollectingWater,
                    collectWaterTimer, interactionTarget, -1, null);
                
                GameManager.Instance.PlayerUpdateBuff(PlayerBuffs.Tired, buffTiredActionCost);
                interactionTarget = null;
                audioCollectWater.Play();

                StaminaConsumption(staminaInteractionCost);
                
                // notFull is read before the refill, so XP is granted only when the container was
                // not already full. A can already at its base resistance gets no XP here.
                bool notFull = itemToSaveOnHands.GetResistanceLeft < itemOnHandsInUse.GetBaseResistance;
                // The refill passes +100 with the item's base resistance, and the bucket visual is
                // reset to its filled look.
                itemToSaveOnHands.ChangeResistance(100f, itemOnHandsInUse.GetBaseResistance);
                characterSystem.ItemWoodBucketReset(true);
                if (notFull)
                {
                    GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Foraging);
                }

                // Drinking-water containers turn the whole held stack into GetItemToGenerate,
                // spawned at the player in the same quantity, and give a second XP award.
                if (itemOnHandsInUse.CanStoreWaterToDrink)
                {
                    int qtyNow = itemToSaveOnHands.GetQuantity;
                    GameManager.Instance.CreateItemInScene(itemOnHandsInUse.GetItemToGenerate, 
                        myTransform.position, qtyNow, true, 
                        itemOnHandsInUse.GetBaseResistance, false);
                    // The whole stack is deleted, and the last quick slot is reselected only when
                    // more than one was held.
                    GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, qtyNow);
                    if (qtyNow > 1)
                    {
                        GameManager.Instance.QuickSlotSelectLast();
                    }
                    GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Foraging);
                }
                
                GameManager.Instance.UpdateInventoryHud();
                
                if (_propWaterCollectTemp != null)
                {
                    _propWaterCollectTemp.WaterCollectAnimate();
                }
                return;
            }
            
            if (interaction == CharacterInteraction.StorageChecking)
            {
                // Storage opens only when no other player is using it and GameManager accepts the
                // interaction.
                Debug.Log("Player is checking a storage/chest...");

                if (propScriptTemp.IsSomeoneUsingProp())
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                    return;
                }
                
                characterSystem.SetCharacterInteraction(CharacterInteraction.StorageChecking, 0f,
                    interactionTarget, -1, null);
                // The chest is opened only when GameManager accepts the interaction.
                if (GameManager.Instance.StorageStartInteraction(propScriptTemp))
                {
                    propScriptTemp.GetComponentStorage.StorageOpenToggle(true, true);
                }

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.CraftingChecking)
            {
                // An idle station (item id -1) opens the crafting UI if it is free. A finished one
                // spawns its items at the player and gives XP of real quantity × the station's XP
                // gain (3 × 5 = 15, for example), then resets; an unfinished one shows a message.
                if (propScriptTemp.GetOwnedSaveData.GetCraftingItemId == -1)
                {
                    if (propScriptTemp.IsSomeoneUsingProp())
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                        return;
                    }
                    characterSystem.SetCharacterInteraction(CharacterInteraction.CraftingChecking, 0f,
                        interactionTarget, -1, null);
                    GameManager.Instance.CraftingStartInteraction(propScriptTemp);
                    GameManager.Instance.ChatIconSet(0, null);
                    interactionTarget = null;
                    return;
                }

                // A finished timer means the items are ready to collect.
                if (propScriptTemp.GetOwnedSaveData.GetCraftingTimerLeft <= 0f)
                {
                    if (propScriptTemp.GetOwnedSaveData.GetCraftingItemId == -1)
                    {
                        Debug.LogError("PlayerController ERROR: item crafted invalid ID, failed to spawn");
                        return;
                    }
                    GameManager.Instance.PlayerAddNewStats(PlayerStat.ItemsCrafted, 
                        propScriptTemp.GetOwnedSaveData.GetCraftingItemQty);
                    int multiXp = propScriptTemp.GetOwnedSaveData.GetCraftingRealQtyForXp * 
                                  propScriptTemp.GetComponentCrafting.GetCraftingXpGain.XpToGain;
                    GameManager.Instance.PlayerAddXpPoints(multiXp,
                        propScriptTemp.GetComponentCrafting.GetCraftingXpGain.Skill);
                    ItemData itemCrafted = ItemManager.Instance
                        .GetItemDataById(propScriptTemp.GetOwnedSaveData.GetCraftingItemId);
                    GameManager.Instance.CreateItemInScene(itemCrafted, myTransform.position,
                        propScriptTemp.GetOwnedSaveData.GetCraftingItemQty, true, 
                        itemCrafted.GetBaseResistance, false);
                    propScriptTemp.GetComponentCrafting.CraftingResetProp(true);
                    AchievementsManager.Instance.AddItemCrafted(itemCrafted);
                }
                else
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgThisIsNotFinishedYet));
                }

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.ActivateOpenQuest)
            {
                // Starts the quest and phase stored on the letter prop, passing the prop's owned
                // id as the local id.
                Debug.Log("Player activated a quest through a letter PROP...");

                characterSystem.SetCharacterInteraction(CharacterInteraction.ChatWithMyself, 0f,
                    null, -1, null);

                // These values are stored on the prop's owned save data.
                int questIdNow = propScriptTemp.GetOwnedSaveData.GetQuestIdActivatedToThisProp;
                int questPhaseStart = propScriptTemp.GetOwnedSaveData.GetQuestPhaseToThisProp;
                int localIdGenerated = propScriptTemp.GetOwnedIdByPlayer;
                
                GameManager.Instance.Quest_ActivateQuest(_myPlayerId, questIdNow, 
                    questPhaseStart, localIdGenerated, false, false, false, 
                    false, true);
                
                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.PowerGeneratorCheck)
            {
                // Solar panels only show a message. Other generators need a held fuel item and at
                // most 99 fuel left. The short action plays before the capacity check, so a full
                // generator still plays it.
                if (propScriptTemp.GetComponentPowerGenerator.IsSolarPanel)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsg_solarPanel));
                    return;
                }
                Debug.Log("Player is interacting with power generator...");
                if (itemOnHandsInUse == null || itemToSaveOnHands == null)
                {
                    List<ItemData> itemsNeeded = ItemManager.Instance.GetAllItemsAsFuel();
                    ShowItemsNeededOnHand(itemsNeeded);
                    return;
                }
                
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                    gettingItemInteractTimer, interactionTarget, -1, null);
                
                // Fuel above 99 counts as full.
                if (propScriptTemp.GetOwnedSaveData.GetEnergyFuelLeft > 99f)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgMaxCapacity));
                    return;
                }
                
                // Fuel adds the item's base power and consumes one, and a non-fuel item lists
                // every fuel item instead.
                if (itemOnHandsInUse.GetCanBeFuel)
                {
                    propScriptTemp.GetComponentPowerGenerator
                        .AddFuel(itemOnHandsInUse.GetBasePower, true);
                    audioGetItem.clip = itemOnHandsInUse.GetAudioClip;
                    audioGetItem.Play();
                    GameManager.Instance.InventoryConsumeItem(itemToSaveOnHands);
                    VfxSystem.Instance.CallVFx(0, propScriptTemp.transform.position,
                        Quaternion.identity, true);
                }
                else
                {
                    List<ItemData> itemsNeeded = ItemManager.Instance.GetAllItemsAsFuel();
                    ShowItemsNeededOnHand(itemsNeeded);
                }

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            // Feeding
            if (interaction == CharacterInteraction.AnimalPropChecking)
            {
                // At an animal building, empty hands collect ready produce or list the needed
                // items. A held food or water item must be one the building's animals accept.
                // Water needs at least 50 resistance and uses 100, food is consumed, and either is
                // refused above 99.
                Debug.Log("Player is interacting with an animal prop...");
                List<ItemData> itemsNeeded = ItemManager.Instance
                    .GetAllItemsForAnimals(2, propScriptTemp.GetComponentAnimalProp.GetOneAnimalLivingHere());
                if (itemOnHandsInUse == null || itemToSaveOnHands == null)
                {
                    CheckIfCanDropAnimalItemsFromBuilding(itemsNeeded);
                    return;
                }
                
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                    gettingItemInteractTimer, interactionTarget, -1, null);

                // Food or water above 99 counts as full.
                if ((itemOnHandsInUse.IsAnimalFood &&
                     propScriptTemp.GetOwnedSaveData.GetAnimalFoodQty > 99f) ||
                    (itemOnHandsInUse.IsAnimalWater &&
                     propScriptTemp.GetOwnedSaveData.GetAnimalWaterQty > 99f))
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgMaxCapacity));
                    return;
                }
                
                if (itemOnHandsInUse.IsAnimalFood || itemOnHandsInUse.IsAnimalWater)
                {
                    bool checkLoop = false;
                    for (int i = 0; i < itemsNeeded.Count; i++)
                    {
                        if (itemsNeeded[i].GetItemDataId == itemOnHandsInUse.GetItemDataId)
                        {
                            checkLoop = true;
                            if (itemOnHandsInUse.IsAnimalFood)
                            {
                                propScriptTemp.GetComponentAnimalProp
                                    .AddFood(itemOnHandsInUse.GetBasePower, true);
                            }
                            if (itemOnHandsInUse.IsAnimalWater)
                            {
                                // Water below 50 resistance is refused and the loop ends without
                                // feeding.
                                if (itemToSaveOnHands.GetResistanceLeft < 50f)
                                {
                                    ShowUi3dMessage(Language_GetTextById(charMsgNotEnoughWater));
                                    break;
                                }
                                propScriptTemp.GetComponentAnimalProp
                                    .AddWater(itemOnHandsInUse.GetBasePower, true);
                                // One watering takes 100 resistance from the container, and the
                                // bucket visual is reset to empty.
                                itemToSaveOnHands.ChangeResistance(-100f, 999f);
                                audioCollectWater.Play();
                                characterSystem.ItemWoodBucketReset(false);
                                GameManager.Instance.UpdateInventoryHud();
                            }
                            else
                            {
                                audioGetItem.clip = itemOnHandsInUse.GetAudioClip;
                                audioGetItem.Play();
                                GameManager.Instance.InventoryConsumeItem(itemToSaveOnHands);
                            }
                            GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Farming);
                            VfxSystem.Instance.CallVFx(0, propScriptTemp.transform.position,
                                Quaternion.identity, true);
                            break;
                        }
                    }

                    if (!checkLoop)
                    {
                        ShowItemsNeededOnHand(itemsNeeded);
                    }
                }
                else
                {
                    CheckIfCanDropAnimalItemsFromBuilding(itemsNeeded);
                }

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.MilkStanchionCall)
            {
                // Milking: with no animal inside, the stanchion calls nearby cows. With one
                // inside, a milk-collecting item takes the milk, spawns one product at the player
                // and is consumed.
                Debug.Log("Player is interacting with milking stanchion...");
                
                // Without an animal inside, the held item is not checked at all.
                if (propScriptTemp.GetComponentMilkStanchion.IsThereAnAnimalInside())
                {
                    if (itemOnHandsInUse == null || itemToSaveOnHands == null)
                    {
                        List<ItemData> itemsNeeded
                            = ItemManager.Instance.GetAllItemsAsCollectMilk();
                        ShowItemsNeededOnHand(itemsNeeded);
                        return;
                    }
                }
                else
                {
                    // Call the cows that are sleeping
                    propScriptTemp.GetComponentMilkStanchion.CheckAnimalsNearby(true);
                    ShowUi3dMessage(Language_GetTextById(charMsgCallingCows));
                    return;
                }
                
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                    gettingItemInteractTimer, interactionTarget, -1, null);
                
                // Action to collect milk from a cow
                if (itemOnHandsInUse.CanCollectMilk)
                {
                    // The cow's milk is consumed first, then the stanchion's product spawns at the
                    // player.
                    propScriptTemp.GetComponentMilkStanchion.ConsumeMilkFromCowAndRemove();
                    ItemData itemToCreate
                        = propScriptTemp.GetComponentMilkStanchion.GetItemToCreate;
                    GameManager.Instance.CreateItemInScene(itemToCreate, myTransform.position,
                        1, false, itemToCreate.GetBaseResistance, false);
                    audioGetItem.clip = itemOnHandsInUse.GetAudioClip;
                    audioGetItem.Play();
                    GameManager.Instance.InventoryConsumeItem(itemToSaveOnHands);
                    VfxSystem.Instance.CallVFx(0, propScriptTemp.transform.position,
                        Quaternion.identity, true);
                }
                else
                {
                    List<ItemData> itemsNeeded
                        = ItemManager.Instance.GetAllItemsAsCollectMilk();
                    ShowItemsNeededOnHand(itemsNeeded);
                }
                
                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.ShopInteraction)
            {
                // The shop UI opens unless another player is using the prop, and it plays the
                // storage-checking animation.
                if (propScriptTemp.IsSomeoneUsingProp())
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                    return;
                }
                
                Debug.Log("Player is checking a shop...");
                characterSystem.SetCharacterInteraction(CharacterInteraction.StorageChecking, 0f,
                    interactionTarget, -1, null);
                GameManager.Instance.ShopStartInteraction(propScriptTemp);

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }

            if (interaction == CharacterInteraction.BoatInteraction)
            {
                // Docks and the airship both go through VehicleInteract, with false for the boat
                // and true for the airship.
                if (propScriptTemp.IsSomeoneUsingProp())
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                    return;
                }
                
                Debug.Log("Player is interacting with a boat...");
                characterSystem.SetCharacterInteraction(CharacterInteraction.ChatWithMyself, 0f,
                    null, -1, null);

                GameManager.Instance.VehicleInteract(false);

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }

            if (interaction == CharacterInteraction.PropItemCreationCheck)
            {
                // When an item-creation prop's timer has ended, its product spawns and the prop
                // resets. Aquatic traps also give medium fishing XP.
                if (propScriptTemp.GetOwnedSaveData.GetCraftingTimerLeft <= 0f)
                {
                    if (propScriptTemp.GetOwnedSaveData.GetCraftingItemId == -1)
                    {
                        Debug.LogError("PlayerController ERROR: item crafted at item creation failed to spawn");
                        return;
                    }
                    if (propScriptTemp.GetComponentItemCreation.IsAquaticTrapProp)
                    {
                        GameManager.Instance.PlayerAddXpPoints(xpMediumGain,
                            SkillType.Fishing);
                    }
                    ItemData itemCrafted = ItemManager.Instance
                        .GetItemDataById(propScriptTemp.GetOwnedSaveData.GetCraftingItemId);
                    GameManager.Instance.CreateItemInScene(itemCrafted, myTransform.position,
                        propScriptTemp.GetOwnedSaveData.GetCraftingItemQty, true,
                        itemCrafted.GetBaseResistance, false);
                    propScriptTemp.GetComponentItemCreation.CraftingResetProp(true);
                }
                else
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgThisIsNotFinishedYet));
                }

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;

            }

            if (interaction == CharacterInteraction.GarageCheck)
            {
                // Vehicle_GetQtyInsideGarage returns a vehicle index, or -1 when the garage is
                // empty; a vehicle that is not in use is respawned at home.
                Debug.Log("Player is checking a garage...");
                int index = GameManager.Instance
                    .Vehicle_GetQtyInsideGarage(propScriptTemp.GetOwnedIdByPlayer);
                if (index > -1)
                {
                    VehicleLandController itemNow = GameManager.Instance.Vehicle_GetControllerById(index);
                    if (itemNow.IsSomeoneUsing())
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                        return;
                    }
                    characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                        0f, interactionTarget, -1, null);
                    itemNow.RespawnVehicleToHome(true);
                }
                else
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgNoVehicleHere));
                }
                
                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }

            if (interaction == CharacterInteraction.EventCheck)
            {
                // Events are ignored while one is starting. The current hour must lie between the
                // minimum start hour and the maximum hour inclusive: with 10 and 18, hour 18
                // passes while 9 and 19 are refused.
                if (GameEventsManager.Instance.IsEventStarting)
                {
                    return;
                }
                
                if (GameEventsManager.Instance.GetMaxHourToStart < GameManager.Instance.GetCurrentDate.hour)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsg_eventIsFinished));
                    return;
                }
                
                if (GameManager.Instance.GetCurrentDate.hour < GameEventsManager.Instance.GetMinimumTimeToStart)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsg_eventStartsAt) + " " + 
                                    GameEventsManager.Instance.GetMinimumTimeToStartStr);
                    return;
                }

                if (IsMultiplayer)
                {
                    // In multiplayer, the other player must be within 5 units and controllable
                    // before an event can start.
                    if (GameManager.Instance.Online_GetDistanceFromRemotePlayer() > 5f)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsg_allPlayerShouldBeNear));
                        return;
                    }
                    
                    if (!GameManager.Instance.GetRemotePlayerController.GetMultiplayerHelperPlayer.IsPlayerControllableRemote)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsg_allPlayersShouldBeReady));
                        return;
                    }
                }
                
                Debug.Log("Player will start a game event...");
                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                GameEventsManager.Instance.StartGameEvent();
                return;
            }

            if (interaction == CharacterInteraction.TreasureCheck)
            {
                // Buried treasure plays the action first, then spawns its items only once the
                // treasure is out.
                Debug.Log("Player is trying to interact with treasure that was buried.");

                GameManager.Instance.ChatIconSet(0, null);
                
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                    gettingItemInteractTimer, interactionTarget, -1, null);
                interactionTarget = null;

                if (!propScriptTemp.GetPropComponentTreasure.GetTreasureHandler.IsTreasureOut)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsg_notYet));
                    return;
                }
                
                propScriptTemp.GetPropComponentTreasure.SpawnItems(true);
                return;
            }

            if (interaction == CharacterInteraction.PedestalCheck)
            {
                // A busy pedestal refuses. One that already holds an item shows that item's name
                // as a chat; otherwise the player must own the item, not counting worn items, to
                // be prompted to place it.
                PropComponentPedestal compPed = propScriptTemp.GetPropComponentPedestal;
                if (compPed.IsBusy)
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                    return;
                }

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                ItemData itemNow = compPed.GetItemForDisplay;
                if (compPed.IsItemInPedestal)
                {
                    characterSystem.SetCharacterInteraction(CharacterInteraction.ChatWithMyself, 0f, null, -1, null);
                    // The reused chat data is filled with the displayed item's name key.
                    _tempPropChatData.SetChatTextCodes(new[] { itemNow.GetLocalizationNameId });
                    StartCoroutine(GameManager.Instance.ChatStartPropChat(_tempPropChatData, false, 
                        true, true));
                    return;
                }

                // Worn items do not count for placement.
                if (!GameManager.Instance.InventoryCheckIfItHasItemNoWearing(itemNow))
                {
                    ShowUi3dMessage(Language_GetTextById(charMsg_dontHaveThisItem));
                    return;
                }
                
                characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                    gettingItemInteractTimer, interactionTarget, -1, null);
                GameManager.Instance.Pedestal_PromptToAddItem(compPed.GetMyPedestalId, itemNow.GetItemDataId, compPed);
                return;
            }

            if (interaction == CharacterInteraction.CheckingHouseUpgrade)
            {
                // In multiplayer, only the master client can open the house upgrade.
                if (IsMultiplayer && !IsMasterClient)
                {
                    Debug.Log("Only master client can do this!");
                    return;
                }
                
                Debug.Log("Player checking house upgrade...");
                
                characterSystem.SetCharacterInteraction(CharacterInteraction.ChatWithMyself, 0f, null, -1, null);
                GameManager.Instance.HouseUpgrade_Toggle(true);

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.CheckingStaffHouse)
            {
                // Staff and vacancy houses only show a message.
                ShowUi3dMessage(Language_GetTextById(charMsg_houseForStaff));
                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.CheckingVacancyHouse)
            {
                ShowUi3dMessage(Language_GetTextById(charMsg_houseForTourist));
                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.CheckingSailFromAirship)
            {
                if (propScriptTemp.IsSomeoneUsingProp())
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                    return;
                }
                
                Debug.Log("Player is interacting with the airship...");
                characterSystem.SetCharacterInteraction(CharacterInteraction.ChatWithMyself, 0f,
                    null, -1, null);

                GameManager.Instance.VehicleInteract(true);
                
                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.CheckingWardrobe)
            {
                Debug.Log("Player checking wardrobe...");

                characterSystem.SetCharacterInteraction(CharacterInteraction.ChatWithMyself, 0f, null, -1, null);
                GameManager.Instance.WardRobe_WindowToggle(true);

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.CheckingATM)
            {
                // Banking opens unless another player is using the ATM.
                if (propScriptTemp.IsSomeoneUsingProp())
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                    return;
                }
                
                Debug.Log("Player checking ATM bank...");
                characterSystem.SetCharacterInteraction(CharacterInteraction.ChatWithMyself, 0f, null, -1, null);
                GameManager.Instance.Banking_Open(propScriptTemp);

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.PetPropChecking)
            {
                // The pet house works like the animal building, but with pet food and pet
                // quantities. It has no else branch, so a held item that is neither pet food nor
                // water only plays the short action.
                Debug.Log("Player is interacting with a pet prop...");
                List<ItemData> itemsNeeded = ItemManager.Instance
                    .GetAllItemsForPets(2, propScriptTemp.GetPropComponentPetHouse.GetOnePetLivingHere());
                if (itemOnHandsInUse == null || itemToSaveOnHands == null)
                {
                    CheckIfCanDropAnimalItemsFromBuilding(itemsNeeded);
                    return;
                }
                
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.GettingItem,
                    gettingItemInteractTimer, interactionTarget, -1, null);

                // Food or water above 99 counts as full.
                if ((itemOnHandsInUse.IsPetFood &&
                     propScriptTemp.GetOwnedSaveData.GetPetFoodQty > 99f) ||
                    (itemOnHandsInUse.IsAnimalWater &&
                     propScriptTemp.GetOwnedSaveData.GetPetWaterQty > 99f))
                {
                    ShowUi3dMessage(Language_GetTextById(charMsgMaxCapacity));
                    return;
                }
                
                if (itemOnHandsInUse.IsPetFood || itemOnHandsInUse.IsAnimalWater)
                {
                    bool checkLoop = false;
                    for (int i = 0; i < itemsNeeded.Count; i++)
                    {
                        if (itemsNeeded[i].GetItemDataId == itemOnHandsInUse.GetItemDataId)
                        {
                            checkLoop = true;
                            if (itemOnHandsInUse.IsPetFood)
                            {
                                propScriptTemp.GetPropComponentPetHouse
                                    .AddFood(itemOnHandsInUse.GetBasePower, true);
                            }
                            if (itemOnHandsInUse.IsAnimalWater)
                            {
                                if (itemToSaveOnHands.GetResistanceLeft < 50f)
                                {
                                    ShowUi3dMessage(Language_GetTextById(charMsgNotEnoughWater));
                                    break;
                                }
                                propScriptTemp.GetPropComponentPetHouse
                                    .AddWater(itemOnHandsInUse.GetBasePower, true);
                                itemToSaveOnHands.ChangeResistance(-100f, 999f);
                                audioCollectWater.Play();
                                characterSystem.ItemWoodBucketReset(false);
                                GameManager.Instance.UpdateInventoryHud();
                            }
                            else
                            {
                                audioGetItem.clip = itemOnHandsInUse.GetAudioClip;
                                audioGetItem.Play();
                                GameManager.Instance.InventoryConsumeItem(itemToSaveOnHands);
                            }
                            GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Farming);
                            VfxSystem.Instance.CallVFx(0, propScriptTemp.transform.position,
                                Quaternion.identity, true);
                            break;
                        }
                    }

                    if (!checkLoop)
                    {
                        ShowItemsNeededOnHand(itemsNeeded);
                    }
                }

                GameManager.Instance.ChatIconSet(0, null);
                interactionTarget = null;
                return;
            }
            
            // Reached only for an interaction with no branch above.
            Debug.LogError("PlayerController ERROR: no CharacterInteraction set!");
        }

        /// <summary>
        /// Starts sleeping on the cached bed prop: the bed is marked in use, the icon is set to id
        /// 0, and GameManager starts the sleep.
        /// </summary>
        public void SetInteraction_Sleep()
        {
            propScriptTemp.GetComponentBed.BedUsingToggle(true, true);
            GameManager.Instance.ChatIconSet(0, null);
            GameManager.Instance.PlayerSleepToggle(true);
        }

        /// <summary>
        /// Used when hands are empty or the item is wrong at an animal or pet building. It spawns
        /// the building's ready produce at the player and resets it, or lists the needed items when
        /// nothing is ready.
        /// </summary>
        private void CheckIfCanDropAnimalItemsFromBuilding(List<ItemData> itemsList)
        {
            // Ready produce is spawned in the full available quantity.
            if (propScriptTemp.GetOwnedSaveData.GetAnimalItemsAvailable > 0)
            {
                ItemData itemToCreate
                    = propScriptTemp.GetComponentAnimalProp.GetItemToCreateWhenReady;
                GameManager.Instance.CreateItemInScene(itemToCreate,
                    myTransform.position, propScriptTemp.GetOwnedSaveData.GetAnimalItemsAvailable,
                    true, itemToCreate.GetBaseResistance, false);
                propScriptTemp.GetComponentAnimalProp.ResetItemBeenCreated(true);
            }
            else
            {
                ShowItemsNeededOnHand(itemsList);
            }
        }

        /// <summary>
        /// Builds the message from the header key followed by item names: the first after a
        /// newline, the rest comma-separated, as in header, newline, "A, B". An empty list shows
        /// the header alone.
        /// </summary>
        private void ShowItemsNeededOnHand(List<ItemData> itemsList)
        {
            string text = Language_GetTextById(charMsgItemsOnHandsNeeded);
            for (int i = 0; i < itemsList.Count; i++)
            {
                if (i == 0)
                {
                    text += "\n" + Language_GetItemName(itemsList[i].GetLocalizationNameId, false);
                }
                else
                {
                    text += ", " + Language_GetItemName(itemsList[i].GetLocalizationNameId, false);
                }
            }
            ShowUi3dMessage(text);
        }

        /// <summary>
        /// Applies damage on the owner. Fishing ends first, then damage is ignored during events,
        /// tutorials, NPC chats and quests. Defense is subtracted and low results are replaced by
        /// level-based random values when not poisoned; poisoned hits roll poison damage instead.
        /// </summary>
        public void TakeDamage(float amount)
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            if (_isFishing)
            {
                FishingEnds();
            }
            // If a NPC is trying to talk, or in event, or tutorial is running, the player can't take any damage.
            if (GameEventsManager.Instance.IsEventRunning)
            {
                return;
            }

            if (TutorialSystem.Instance.IsTutorialRunning)
            {
                return;
            }
            
            if (GameManager.Instance.GetGameState == GameState.RunningNpcChat || 
                GameManager.Instance.GetGameState == GameState.RunningQuest)
            {
                return;
            }

            // Example: amount 12 with defense 4 gives 8. At level 3 that becomes
            // Random.Range(5,10), an integer from 5 to 9; at level 7 from 10 to 19; at level 50
            // from 20 to 29; at level 99 or above the 8 stays. Integer Random.Range excludes its
            // upper bound.
            float damageApplied = amount - GameManager.Instance.GetPlayerDefense();
            if (!isPoisoned)
            {
                if (damageApplied < 10f && GameManager.Instance.GetPlayerCharacterData.GetLevel < 5)
                {
                    damageApplied = Mathf.Round(UnityEngine.Random.Range(5, 10));
                } else if (damageApplied < 20f && GameManager.Instance.GetPlayerCharacterData.GetLevel < 10)
                {
                    damageApplied = Mathf.Round(UnityEngine.Random.Range(10, 20));
                } else if (damageApplied < 30f && GameManager.Instance.GetPlayerCharacterData.GetLevel < 99)
                {
                    damageApplied = Mathf.Round(UnityEngine.Random.Range(20, 30));
                }
            }
            else
            {
                // Poisoned hits use the float Random.Range, which includes both bounds, so the
                // defaults give 3 to 6 after rounding regardless of amount and defense.
                damageApplied = Mathf.Round(UnityEngine.Random.Range(_basePoisonDamage, _basePoisonDamage * 2f));
            }
            
            // Health drops by the final value, and the character handler and the hit effect
            // receive it as well.
            CameraController.Instance.ShakeCamera(false);
            GameManager.Instance.PlayerUpdateHealth(damageApplied * -1);
            
            characterSystem.TakeDamage(damageApplied);
            VfxSystem.Instance.CallVFx(4, myTransform.position, Quaternion.identity, true);
        }

        /// <summary>
        /// Explosions only damage a controllable player.
        /// </summary>
        public void TakeExplosionDamage(float amount)
        {
            if (!isControllable)
            {
                return;
            }
            TakeDamage(amount);
        }
        
        /// <summary>
        /// Poison starts with the visual and its sync, deals one immediate tick, then sets the
        /// poisoned buff to timer.
        /// </summary>
        public void TakePoisonDamage(float timer)
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            ShowPoisonVfx(true, true);
            TakeDamage(_basePoisonDamage);
            GameManager.Instance.PlayerUpdateBuff(PlayerBuffs.Poisoned, timer);
        }
        
        /// <summary>
        /// Sets the poisoned flag and effect. Only an actual change is sent, and only when
        /// syncOnline is true, so callers pass false to change the visual without sending.
        /// </summary>
        public void ShowPoisonVfx(bool toggle, bool syncOnline)
        {
            bool poisonChanged = isPoisoned != toggle;
            isPoisoned = toggle;
            vfxPoisoned.SetActive(toggle);
            if (!poisonChanged)
            {
                return;
            }
            
            if (IsMultiplayer)
            {
                if (syncOnline)
                {
                    _multiplayerHelperPlayer.Sync_TakePoisonDmg(toggle);
                }
            }
        }

        // Hits a prop, like a tree, mining stones, watering a crop, etc.
        public bool AttackHitProp(InteractionHandler propHit)
        {
            // Processes one hit from the held item on a prop and returns whether it was applied.
            // Watering items water an unwatered crop. Other items are checked against protected
            // props and rate-limited, then wear the item, award skill XP and damage the prop.
            if (itemToSaveOnHands == null)
            {
                Debug.Log("PlayerController ERROR: item is null on CharacterHandler for hit prop, to save.");
                return false;
            }
            
            if (propHit == null)
            {
                Debug.Log("PlayerController ERROR: object prop hit is null.");
                return false;
            }
            
            // Props with no life left ignore hits.
            if (propHit.GetCurrentLifePoints <= 0f)
                return false;

            if (propHit.IsSomeoneUsingProp())
            {
                ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                return false;
            }

            // Watering returns true even when the crop is already watered, in which case nothing
            // is charged; props that are not crops return false.
            if (itemOnHandsInUse.CanWaterPlants)
            {
                if (propHit.GetComponentCrop == null)
                    return false;
                if (propHit.GetOwnedSaveData.IsCropWatered == false)
                {
                    GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Farming);
                    itemToSaveOnHands.ChangeResistance(impactResistanceWatering, 999f);
                    propHit.GetComponentCrop.WaterCrop(true);
                    GameManager.Instance.UpdateInventoryHud();
                    GameManager.Instance.Quest_CheckIfCanCompleteByCustom_WaterCrop();
                }
            }
            else
            {
                // Buildings with animals or pets inside cannot be damaged.
                if (propHit.GetComponentAnimalProp != null)
                {
                    if (GameManager.Instance.Animal_GetQtyInsideProp(propHit.GetOwnedIdByPlayer) > 0)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgAnimalsInside));
                        return false;
                    }
                }
                
                if (propHit.GetPropComponentPetHouse != null)
                {
                    if (GameManager.Instance.Pet_GetQtyInsideProp(propHit.GetOwnedIdByPlayer) > 0)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgAnimalsInside));
                        return false;
                    }
                }
                
                // At least one bed must remain, two in multiplayer, so in multiplayer a hit on one
                // of only 2 beds is refused.
                if (propHit.InteractionType == InteractionType.BedToSleep)
                {
                    if (GameManager.Instance.PropCheckForBeds() <= (IsMultiplayer ? 2 : 1))
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgCantBreakBed));
                        return false;
                    }
                }
                // The last workbench cannot be broken.
                if (propHit.GetPrefabInstanceId == _propWorkbench.GetPropIdLinked)
                {
                    if (GameManager.Instance.PropCheckForWorkbenches() <= 1)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgCantBreakWorkbench));
                        return false;
                    }
                }

                // A garage with a vehicle inside (index above -1) is protected.
                if (propHit.GetComponentGarage != null)
                {
                    if (GameManager.Instance
                            .Vehicle_GetQtyInsideGarage(propHit.GetOwnedIdByPlayer) > -1)
                    {
                        ShowUi3dMessage(Language_GetTextById(charMsgGarageOccupied));
                        return false;
                    }
                }

                // Prevent player from hitting a prop intensively if key is pressed...
                if (hitTimerForProps > 0f && 
                    propHit.InteractionType != InteractionType.ResourcePlants && 
                    propHit.InteractionType != InteractionType.ResourceGrass)
                {
                    return false;
                }

                // The cooldown is armed and the tool worn before the prop takes damage.
                hitTimerForProps = 0.3f;
                itemToSaveOnHands.ChangeResistance(impactResistanceForProps, 999f);

                // Process nice XP for hitting stones and tree logs - in case the prop is visible
                if (!propHit.IsIndestructible)
                {
                    // XP is given only for destructible props, by tool and prop type, but the prop
                    // still receives the hit when it is indestructible.
                    if (itemOnHandsInUse.CanMineStones &&
                        propHit.InteractionType == InteractionType.ResourceStone)
                    {
                        GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Mining);
                    }
                    else if (itemOnHandsInUse.CanChopWood && 
                             propHit.InteractionType == InteractionType.ResourceTree)
                    {
                        GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Foraging);
                    }
                    else if (itemOnHandsInUse.CanShovelGround &&
                             propHit.InteractionType == InteractionType.CropInteraction)
                    {
                        GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Farming);
                    }
                    else if (propHit.InteractionType == InteractionType.ResourcePlants ||
                             propHit.InteractionType == InteractionType.ResourceGrass)
                    {
                        GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Foraging);
                    }
                }
                
                // Damage comes from GameManager's current player damage.
                propHit.PropGotHit(false, 
                    GameManager.Instance.GetPlayerDamage(), true);
                
                GameManager.Instance.UpdateInventoryHud();
            }

            return true;
        }

        // Hits a vehicle somewhere to damage it
        public void AttackHitVehicle(VehicleLandController vehicleHit)
        {
            // A vehicle in use refuses hits; otherwise its health drops by the player's damage.
            if (vehicleHit.IsSomeoneUsing())
            {
                ShowUi3dMessage(Language_GetTextById(charMsgAnotherPlayerUsing));
                return;
            }
            
            float atkDamage = GameManager.Instance.GetPlayerDamage();
            Debug.Log("Player hit a vehicle: " + vehicleHit.gameObject.name);
            vehicleHit.HealthChange(atkDamage * -1f, true);
        }

        public void PlayerLevelUp()
        {
            vfxLevelUp.SetActive(false);
            vfxLevelUp.SetActive(true);
        }
        
        /// <summary>
        /// Shows msg for msgOnScreenTimer seconds. A new message replaces the text and restarts the
        /// timer through CancelInvoke and Invoke. Nothing shows while the main HUD is off.
        /// </summary>
        public void ShowUi3dMessage(string msg)
        {
            if (!GameManager.Instance.GetPlayerHud.IsMainHudOn)
            {
                return;
            }
            
            ui3dTextWindow.SetActive(true);
            ui3dText.text = msg;
            CancelInvoke(nameof(DisableUi3dMessage));
            Invoke(nameof(DisableUi3dMessage), msgOnScreenTimer);
        }
        
        private void DisableUi3dMessage()
        {
            ui3dTextWindow.SetActive(false);
        }

        /// <summary>
        /// The same HUD check as ShowUi3dMessage, which checks it again.
        /// </summary>
        public void ShowUi3dItemBroken()
        {
            if (!GameManager.Instance.GetPlayerHud.IsMainHudOn)
            {
                return;
            }
            ShowUi3dMessage(Language_GetTextById(charMsgItemBroken));
        }

        /// <summary>
        /// Applies a stamina change. Zero or negative amounts restart the replenish wait, and
        /// reaching zero stamina starts the depleted timer and the tired state.
        /// </summary>
        private void StaminaConsumption(float amount)
        {
            GameManager.Instance.PlayerUpdateStamina(amount);
            if (amount <= 0)
            {
                currentStaminaWaitTimer = staminaReplenishWaitTimer;
            }

            if (GameManager.Instance.GetPlayerCharacterData.GetCurrentStamina <= 0f)
            {
                currentDepletedStaminaTimer = staminaDepletedWaitTimer;
                characterSystem.SetTiredToggle(true);
            }
        }

        /// <summary>
        /// Called once sleep is confirmed. It plays sleep at the bed's sleep position from
        /// propScriptTemp, turns off the flashlight and hides items in hand, and syncs that in
        /// multiplayer.
        /// </summary>
        public void SleepingConfirm()
        {
            characterSystem.SetCharacterInteraction(CharacterInteraction.Sleeping, standingInteractTimer,
                interactionTarget, -1, propScriptTemp.GetPositionToSleep);
            characterSystem.SetFlashlightToggle(false);
            characterSystem.GraphicsRootForItems(false);

            if (IsMultiplayer && Online_IsMine)
            {
                _multiplayerHelperPlayer.Sync_ItemsOnHandsPosition(false);
            }
        }

        /// <summary>
        /// Waking releases the target and the bed, restores the items in hand and syncs that.
        /// propScriptTemp must still be the bed at this point.
        /// </summary>
        public void SleepingWakeUp()
        {
            characterSystem.SetWokeUp();
            interactionTarget = null;
            
            if (propScriptTemp == null)
            {
                Debug.LogError("PlayerController ERROR: propScriptTemp cant be null in sleep wake up return.");
                return;
            }
            propScriptTemp.GetComponentBed.BedUsingToggle(false, true);
            characterSystem.GraphicsRootForItems(true);
            
            if (IsMultiplayer && Online_IsMine)
            {
                _multiplayerHelperPlayer.Sync_ItemsOnHandsPosition(true);
            }
        }

        /// <summary>
        /// Releases the bed without any wake animation.
        /// </summary>
        public void SleepingCancel()
        {
            if (propScriptTemp == null)
            {
                Debug.LogError("PlayerController ERROR: propScriptTemp cant be null in sleep cancel return.");
                return;
            }
            propScriptTemp.GetComponentBed.BedUsingToggle(false, true);
        }

        /// <summary>
        /// Called by water sources on the owner to enable or disable collection and to remember the
        /// source.
        /// </summary>
        public void WaterCollectToggle(bool canCollect, InteractionHandler propWithWater)
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            waterCollectEnabled = canCollect;
            _propWaterCollectTemp = propWithWater;
        }

        /// <summary>
        /// Faint sequence: leaves any vehicle first, removes control, plays the faint, marks the
        /// player fainted and syncs in multiplayer.
        /// </summary>
        private void PlayerFainted()
        {
            if (isDriving)
            {
                DrivingExit(true);
            }

            isControllable = false;
            characterSystem.SetCharacterState(false);
            characterSystem.SetFlashlightAnimatorWeight(false);
            characterSystem.SetFaintedOrDead();
            PlayerFaintedCondition(true);

            if (IsMultiplayer)
            {
                _multiplayerHelperPlayer.Sync_PlayerFainted(true);
            }
        }

        public void PlayerFaintedCondition(bool toggle)
        {
            _playerIsFainted = toggle;
        }

        /// <summary>
        /// Reverses the faint on the character and flag and syncs it; control itself comes back
        /// through OnGameStateChanged.
        /// </summary>
        public void RevivePlayer()
        {
            characterSystem.ReviveCharacter();
            PlayerFaintedCondition(false);

            if (IsMultiplayer)
            {
                _multiplayerHelperPlayer.Sync_PlayerFainted(false);
            }
        }

        /// <summary>
        /// Starts a chat with the cached NPC. The result comes from the event or
        /// NpcCheckInteraction, and during a wedding event nothing happens. A held item can turn
        /// the chat into a proposal or a gift. The chat then starts, and substantive results give
        /// Social XP, once per NPC per event.
        /// </summary>
        public void ChatWithNpcStart()
        {
            NpcInteractionResult interactionId;
            
            if (GameEventsManager.Instance.IsEventRunning)
            {
                interactionId = GameEventsManager.Instance.GetNpcInteractionForCurrentEvent;
            }
            else
            {
                interactionId = GameManager.Instance.NpcCheckInteraction(npcScripTemp.GetNpcIdType, 
                    true);
            }
            
            if (GameEventsManager.Instance.IsEventRunning)
            {
                if (GameEventsManager.Instance.GetGameEventOfTheDay.EventType == GameEventType.Event_Wedding)
                {
                    return;
                }
            }
            
            // Null means no chat data for this NPC, so no chat starts.
            if (interactionId == NpcInteractionResult.Null)
            {
                Debug.LogError("Missing chat data with NPC " + npcScripTemp.GetNpcIdType);
                return;
            }
            
            // Checking for giving items, and relationship priorities
            if (GameManager.Instance.GetSavedDataPlayer.GetMarriedToNpc != npcScripTemp.GetNpcIdType)
            {
                // Checking if player is trying to give a wedding ring to someone
                if (itemOnHandsInUse != null)
                {
                    // Gifts and proposals are handled only outside events.
                    if (!GameEventsManager.Instance.IsEventRunning)
                    {
                        // Giving a wedding ring
                        if (itemOnHandsInUse.IsWeddingRing &&
                            !GameManager.Instance.IsPlayerWaitingForWedding() &&
                            !GameManager.Instance.IsPlayerMarried() && !IsMultiplayer)
                        {
                            // Proposals work only in single player, when not already engaged or
                            // married, and only to the listed characters. GameManager decides
                            // whether the NPC accepts; otherwise a feedback message shows.
                            Debug.Log("Player trying to give a wedding ring to " + npcScripTemp.GetNpcIdType);
                            if (npcScripTemp.GetNpcIdType == CharacterIds.Trader ||
                                npcScripTemp.GetNpcIdType == CharacterIds.Captain ||
                                npcScripTemp.GetNpcIdType == CharacterIds.PubOwner ||
                                npcScripTemp.GetNpcIdType == CharacterIds.Witch ||
                                npcScripTemp.GetNpcIdType == CharacterIds.Guard ||
                                npcScripTemp.GetNpcIdType == CharacterIds.Fisherman ||
                                npcScripTemp.GetNpcIdType == CharacterIds.Herbalist ||
                                npcScripTemp.GetNpcIdType == CharacterIds.Artist)
                            {
                                if (GameManager.Instance.Wedding_CheckPossibleNpc(npcScripTemp.GetNpcIdType))
                                {
                                    GameManager.Instance.Wedding_ShowProposalConfirmation(npcScripTemp);
                                }
                                else
                                {
                                    ShowUi3dMessage(Language_GetTextById("wedding_feedback1"));
                                }
                            }
                            else
                            {
                                ShowUi3dMessage(Language_GetTextById("wedding_feedback2"));
                            }
                            return;
                        }
                
                        // Trying to give an ITEM
                        if (itemOnHandsInUse.GetGiftPackageType != GiftPackageType.NeitherLikeNorDislike)
                        {
                            // Any liked or disliked gift is consumed and adds relationship points.
                            // A birthday gift gives medium XP and a result based on whether the
                            // gift type is the NPC's favourite; on other days it gives basic XP
                            // and BirthdayGift_2.
                            if (NpcManager.Instance.CheckIfItIsNpcBirthday(npcScripTemp.GetNpcIdType))
                            {
                                Debug.Log("Checking giving a present to " + npcScripTemp.GetNpcIdType);
                                interactionId = NpcManager.Instance
                                        .CheckFavoriteBirthdayPresent(npcScripTemp.GetNpcIdType, 
                                    itemOnHandsInUse.GetGiftPackageType) ? 
                                    NpcInteractionResult.BirthdayGift_1 : NpcInteractionResult.BirthdayGift_0;
                                GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
                                GameManager.Instance.PlayerAddXpPoints(xpMediumGain, SkillType.Social);
                                GameManager.Instance.NpcAddRelationshipPoints
                                    (npcScripTemp.GetNpcIdType, xpBasicGain);
                            }
                            else
                            {
                                interactionId = NpcInteractionResult.BirthdayGift_2;
                                GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
                                GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Social);
                                GameManager.Instance.NpcAddRelationshipPoints
                                    (npcScripTemp.GetNpcIdType, xpBasicGain);
                            }
                            Debug.Log("Player trying to give present to NPC - " + npcScripTemp.GetNpcIdType +
                                      ", " + interactionId);
                        }
                    }
                }
            }
            else
            {
                // With wedding
                if (itemOnHandsInUse != null)
                {
                    // For the spouse, a wedding anniversary also counts as a gift day and gives
                    // Married_Remembered.
                    if (!GameEventsManager.Instance.IsEventRunning)
                    {
                        if (itemOnHandsInUse.GetGiftPackageType != GiftPackageType.NeitherLikeNorDislike)
                        {
                            bool isWeddingBirthday = NpcManager.Instance.CheckWeddingBirthday(npcScripTemp.GetNpcIdType);
                            if ( NpcManager.Instance.CheckIfItIsNpcBirthday(npcScripTemp.GetNpcIdType) || 
                                 isWeddingBirthday)
                            {
                                Debug.Log("Checking giving a present to " + npcScripTemp.GetNpcIdType);
                                if (isWeddingBirthday)
                                {
                                    interactionId = NpcInteractionResult.Married_Remembered;
                                }
                                else
                                {
                                    interactionId = NpcManager.Instance
                                        .CheckFavoriteBirthdayPresent(npcScripTemp.GetNpcIdType, 
                                            itemOnHandsInUse.GetGiftPackageType) ? 
                                        NpcInteractionResult.BirthdayGift_1 : NpcInteractionResult.BirthdayGift_0;
                                }
                                GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
                                GameManager.Instance.PlayerAddXpPoints(xpMediumGain, SkillType.Social);
                                GameManager.Instance.NpcAddRelationshipPoints
                                    (npcScripTemp.GetNpcIdType, xpBasicGain);
                            }
                            else
                            {
                                interactionId = NpcInteractionResult.BirthdayGift_2;
                                GameManager.Instance.InventoryDeleteItem(itemToSaveOnHands, 1);
                                GameManager.Instance.PlayerAddXpPoints(xpBasicGain, SkillType.Social);
                                GameManager.Instance.NpcAddRelationshipPoints
                                    (npcScripTemp.GetNpcIdType, xpBasicGain);
                            }

                            Debug.Log("Part 2 - Player trying to give present to NPC - " + npcScripTemp.GetNpcIdType +
                                      ", " + interactionId);
                        }
                    }
                }
            }
            
            Debug.Log("Player started to chat with NPC - " + npcScripTemp.GetNpcIdType + ", " + interactionId);
            
            // The chat phases come from the NPC's chat data for the final result id.
            StartCoroutine(GameManager.Instance.ChatStartWithNpc(npcScripTemp.GetNpcIdType, 
                npcScripTemp.ChatGetChatDataOnInteraction(interactionId).GetChatPhases, true, npcScripTemp));
            
            GameManager.Instance.ChatIconSet(0, null);
            npcScripTemp.ChatStartWithPlayer(myTransform.position, true);
            
            // Talking to the Elder sets an achievement.
            if (npcScripTemp.GetNpcIdType == CharacterIds.Elder)
            {
                AchievementsManager.Instance.SetAchievement(AchievementId.Elder_talk);
            }

            // During an event, an NPC already interacted with gives no more Social XP.
            if (GameEventsManager.Instance.IsEventRunning)
            {
                if (npcScripTemp.IsInteractedForEvent)
                {
                    return;    
                }
            }
            
            // Greetings, birthday gifts, first meetings and event lines give no extra XP; any
            // other result gives 2 × xpMediumGain and, during events, marks the NPC as interacted.
            if (interactionId != NpcInteractionResult.DayAnswerMorning &&
                interactionId != NpcInteractionResult.DayAnswerAfternoon &&
                interactionId != NpcInteractionResult.DayAnswerNight &&
                interactionId != NpcInteractionResult.BirthdayGift_0 &&
                interactionId != NpcInteractionResult.BirthdayGift_1 && 
                interactionId != NpcInteractionResult.BirthdayGift_2 &&
                interactionId != NpcInteractionResult.JustFirstMet &&
                interactionId != NpcInteractionResult.Event_Christmas &&
                interactionId != NpcInteractionResult.Event_Halloween &&
                interactionId != NpcInteractionResult.Event_NewYear &&
                interactionId != NpcInteractionResult.Event_OceanDay &&
                interactionId != NpcInteractionResult.Event_TownAnniversary &&
                interactionId != NpcInteractionResult.Event_TownFestival)
            {
                GameManager.Instance.PlayerAddXpPoints(xpMediumGain * 2, SkillType.Social);
                if (GameEventsManager.Instance.IsEventRunning)
                {
                    npcScripTemp.SetInteractedForEvent();
                }
            }
        }

        /// <summary>
        /// Enters driving. Local use (syncOnline true) syncs, claims the targeted vehicle, informs
        /// GameManager and pays the interaction stamina. Remote replays look the vehicle up by
        /// unique id among the spawned vehicles and attach it to the remote controller.
        /// </summary>
        public void DrivingStart(bool syncOnline, int vehicleUniqueId)
        {
            isDriving = true;
            // Running is switched off, so the player walks when leaving the vehicle.
            _isRunningToggle = false;
            vehicleDrivingUniqueId = vehicleUniqueId;

            if (syncOnline)
            {
                if (IsMultiplayer)
                {
                    _multiplayerHelperPlayer.Sync_PlayerStartDriving(vehicleScriptTemp.GetVehicleSaveData.GetUniqueId);
                }
                
                GameManager.Instance.ChatIconSet(0, null);
                // The local path relies on vehicleScriptTemp still being the vehicle that was
                // targeted.
                vehicleScriptTemp.UseVehicle(this, true);
                GameManager.Instance.PlayerStartDriving(vehicleScriptTemp.GetVehicleSaveData);
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
                interactionTarget = null;
                StaminaConsumption(staminaInteractionCost);
            }
            else
            {
                // Remote path: the vehicle is found by matching vehicleDrivingUniqueId.
                var vehiclesSpawned = GameManager.Instance.GetVehiclesSpawned;
                for (int i = 0; i < vehiclesSpawned.Count; i++)
                {
                    var barcoNow = vehiclesSpawned[i].GetComponent<VehicleLandController>();
                    if (barcoNow.GetUniqueId == vehicleDrivingUniqueId)
                    {
                        vehicleScriptTemp = barcoNow;
                        vehicleScriptTemp.UseVehicle(GameManager.Instance.GetRemotePlayerController, false);
                        break;
                    }
                }
            }
            characterSystem.SetCharacterDriving();
            
            VfxSystem.Instance.CallVFx(3, myTransform.position, Quaternion.identity, false);
        }
        
        /// <summary>
        /// Leaves a vehicle: it releases and forgets the vehicle, syncs and starts a short action
        /// when local, informs GameManager only on the owner, and resets rotation.
        /// </summary>
        public void DrivingExit(bool syncOnline)
        {
            isDriving = false;
            vehicleDrivingUniqueId = -1;
            
            if (vehicleScriptTemp != null)
            {
                vehicleScriptTemp.ExitVehicle();
            }
            vehicleScriptTemp = null;

            if (syncOnline)
            {
                if (IsMultiplayer)
                {
                    _multiplayerHelperPlayer.Sync_PlayerEndDriving();
                }

                StartCoroutine(GameManager.Instance.PlayerExecutingAction(gettingItemInteractTimer));
            }

            // GameManager is informed only on the owner, so a remote replay does not end the local
            // player's driving.
            if (Online_IsMine)
            {
                GameManager.Instance.PlayerEndsDriving();
            }
            characterSystem.SetCharacterNotDriving();
            myTransform.rotation = Quaternion.identity;
            
            VfxSystem.Instance.CallVFx(3, myTransform.position, Quaternion.identity, false);
        }

        /// <summary>
        /// Applies synced steering to the character and, when a vehicle is attached, to its wheels.
        /// </summary>
        public void DrivingUpdateForOnline(float inputTurn, float wheelSpeed)
        {
            characterSystem.UpdateDrivingTurning(inputTurn);
            
            if (vehicleScriptTemp != null)
            {
                vehicleScriptTemp.SyncWheelAnimation(inputTurn, wheelSpeed);
            }
        }

        /// <summary>
        /// Applies the synced accelerate state to the attached vehicle's audio.
        /// </summary>
        public void DrivingAccelerateUpdate(bool isSpeeding)
        {
            if (vehicleScriptTemp != null)
            {
                vehicleScriptTemp.AudioInputAccelerate(isSpeeding);
            }
        }

        /// <summary>
        /// Plays petting, crouched or standing, with its own timer against the current target, then
        /// releases the target; any other value only logs an error.
        /// </summary>
        public void PetAnimal(CharacterInteraction interaction)
        {
            if (interaction == CharacterInteraction.PetAnimal_Crouch)
            {
                Debug.Log("Player is petting animal crouched...");
                GameManager.Instance.ChatIconSet(0, null);
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(_pettingAnimalCrouchedTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.PetAnimal_Crouch,
                    _pettingAnimalCrouchedTimer, interactionTarget, -1, null);
                interactionTarget = null;
                return;
            }
            
            if (interaction == CharacterInteraction.PetAnimal_Stand)
            {
                Debug.Log("Player is petting animal crouched...");
                GameManager.Instance.ChatIconSet(0, null);
                StartCoroutine(GameManager.Instance.PlayerExecutingAction(_pettingAnimalStandingTimer));
                characterSystem.SetCharacterInteraction(CharacterInteraction.PetAnimal_Stand,
                    _pettingAnimalStandingTimer, interactionTarget, -1, null);
                interactionTarget = null;
                return;
            }
            
            Debug.LogError("ERROR: no pet animal action");
        }
    }
}
