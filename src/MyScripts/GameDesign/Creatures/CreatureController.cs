/*
 * Controls one reusable enemy creature. A NavMeshAgent roams random waypoints near a home
 * position, a sphere cast looks ahead for players, and a per-frame combat loop switches between
 * pursuing and attacking. The crab, wild boar, cave worm, trolls and pirates each have extra timed
 * behaviour. A region handler calls SetupCreature to set the level, health and home and enable the
 * creature, and DisableCreature hides it again when every player is far away, when it leaves the
 * nav mesh or when it dies. In multiplayer only the master client runs movement and combat, and
 * public methods broadcast their effect through the helper's Sync_ calls when castOnline is true.
 */
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Creatures
{
    /// <summary>
    /// Instances are reused: DisableCreature only deactivates the GameObject, and SetupCreature
    /// later brings it back with a new region, home position and level.
    /// </summary>
    public class CreatureController : JokerBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("Data as a reference for this creature")]
        [SerializeField] private CreatureEnemyData myCreatureData;

        [Tooltip("Each level makes the creature stronger. It will auto set when the region spawn the creature.")]
        [SerializeField] [ReadOnly] private CreatureLevel _creatureLevel = CreatureLevel.Level1;

        [Tooltip("ID created during the pooling creation. Unique while playing.")]
        [SerializeField] [ReadOnly] private int creatureUniqueId;
        /// <summary>
        /// Read-only access to the id assigned on first setup.
        /// </summary>
        public int GetCreatureUniqueId { get { return creatureUniqueId; } }

        [Tooltip("Can this creature move?")]
        [SerializeField] [ReadOnly] private bool isControllable;

        [Tooltip("Creature is non aggressive by default (even in harder difficulty, it'll not purse if not attacked.")]
        [SerializeField] private bool nonAggressiveByDefault;
            
        [Tooltip("What is the current action of this creature?")]
        [SerializeField] [ReadOnly] private CreatureAction creatureAction;

        [Tooltip("The region this created was activated from.")]
        [SerializeField] [ReadOnly] private CreatureRegionHandler myRegion;

        [Tooltip("Current health, when creature is enabled")]
        [SerializeField] [ReadOnly] private float currentHealth;

        [Tooltip("From times to times, try to check the nearest player to attack, so it can change target.")]
        [SerializeField] private float _targetChangeCheckTimer = 3f;
            
        [Tooltip("Players to follow and engage.")]
        [SerializeField] [ReadOnly] private Transform[] playersTransforms;

        [Tooltip("Some creatures will have 2 animators, so we need to leave this way")]
        [SerializeField] private Animator myAnimator;
            
        /// <summary>
        /// Keeps creatureUniqueId from being overwritten when the pooled creature is set up again.
        /// </summary>
        private bool setupOnce;
            
        [Header("======== MULTIPLAYER")]
        [Tooltip("Helper script for online calls.")]
        [SerializeField] private MultiplayerHelperCreature _multiplayerHelperCreature;
        /// <summary>
        /// Countdown to the next target re-check; reset to _targetChangeCheckTimer plus 0 or 1
        /// second, because the integer Random.Range(0, 2) never returns 2.
        /// </summary>
        private float _currentChangeTargetTimer;

        [Header("======== COMBAT")]
        [Tooltip("In this case, it does not matter the game mode, the enemy will pursue the player anyway.")]
        [SerializeField] private bool aggressiveAnyway;

        [Tooltip("How strong this creature will receive a push back when it takes a hit (6k for mass of 1k).")]
        [SerializeField] private float attackedPushBackForce = 500f;

        [Tooltip("Dust to be used in combat VFX, depending on creature type.")]
        [SerializeField] private GameObject combatDustFx;

        [SerializeField] private AudioSource combatAudio1;
        [SerializeField] private AudioSource combatAudio2;
        [SerializeField] private AudioSource combatAudio3;
            
        /// <summary>
        /// Null whenever the creature is not in combat; HandleCombat cancels the attack if it
        /// becomes null during pursuit or attack.
        /// </summary>
        [SerializeField] [ReadOnly] private Transform attackTarget;
        [SerializeField] [ReadOnly] private float distanceFromTarget;
        /// <summary>
        /// Seconds until the next AttackSend is allowed; reset to the data's time between attacks
        /// on alert and on each attack.
        /// </summary>
        [SerializeField] [ReadOnly] private float currentAttackTimer;
        /// <summary>
        /// Only the crab sets this, to 1 second when hit, so its dust effect turns off shortly
        /// after.
        /// </summary>
        [SerializeField] [ReadOnly] private float combatDustTimer;
        /// <summary>
        /// Short window of 0.4 seconds after a surviving hit during which TakeDamage ignores
        /// further damage; HandleAI counts it down.
        /// </summary>
        [SerializeField] [ReadOnly] private float combatWaitToReceiveDamageAgain;
        /// <summary>
        /// Set to 1 second on each attack; while above zero RotateToTarget does nothing, so the
        /// creature does not turn mid-swing.
        /// </summary>
        [SerializeField] [ReadOnly] private float currentAttackSendTimer;
        /// <summary>
        /// Allocated with 3 slots in PrepareCreature, so the non-allocating sphere casts report at
        /// most three players per cast.
        /// </summary>
        private RaycastHit[] rayCastHits;
            
        [Header("======== CUSTOM - PIRATES")]
        [SerializeField] [ReadOnly] private bool _pirateCombatMode;
        /// <summary>
        /// Chosen at random in Pirate_Prepare; it also freezes waypoint changes so a drinking
        /// pirate stays put.
        /// </summary>
        [SerializeField] [ReadOnly] private bool _pirateWillDrink;
        [SerializeField] private GameObject _pirateCup;
        [SerializeField] private GameObject _pirateWeapon;
        private static readonly int AnimCombatMode = Animator.StringToHash("CombatMode");
        /// <summary>
        /// Seconds until the next drink; only counts down for pirates that will drink and are out
        /// of combat.
        /// </summary>
        private float _pirateDrinkTimer;
            
        [Header("======== CUSTOM - CRAB")]
        [Tooltip("For the Crab, it will be used to count how long should stay idle for attacking")]
        [SerializeField] private float crabIntimidationTimer = 2f;
        [Tooltip("Timer to stand idle, like intimidating the enemy.")]
        [SerializeField] [ReadOnly] private float crabCurrentTimer;
            
        [Header("======== CUSTOM - WILD BOAR")]
        [SerializeField] private float boarRushTimer = 4f;
        /// <summary>
        /// Countdown during pursuit; when it reaches zero the boar stops and prepares a rush.
        /// </summary>
        [SerializeField] [ReadOnly] private float boarWaitRushAgainTimer;
        /// <summary>
        /// While true the boar stands still, turning toward its target.
        /// </summary>
        [SerializeField] [ReadOnly] private bool boarPreparingToRun;
        /// <summary>
        /// Multiplier on desiredSpeed for the boar: 1 normally and 2 while rushing.
        /// </summary>
        [SerializeField] [ReadOnly] private float boarCustomSpeed;
            
        [SerializeField] private Animator caveWormCustomAnim;
        [Header("======== CUSTOM - CAVE WORM")]
        [SerializeField] private float caveWormPursueTimer = 5f;
        /// <summary>
        /// Seconds left before a surfaced cave worm digs back in during combat.
        /// </summary>
        [SerializeField] [ReadOnly] private float caveWormCurrentPursue;
        /// <summary>
        /// While true the worm's agent speed is zero and HandleCombat returns early;
        /// CustomCombat_CaveWormDiggingOut clears it.
        /// </summary>
        [SerializeField] [ReadOnly] private bool caveWormDigging;
            
        [SerializeField] private float caveWormRoamTimer = 5f;
        /// <summary>
        /// After hiding, the worm has to see a player for this long in total before it can pursue
        /// again; SearchForPlayers only counts it down while a player is in the cast.
        /// </summary>
        [SerializeField] [ReadOnly] private float caveWormTimerToHoldPursue;
        /// <summary>
        /// A hidden worm ignores damage and is not set to pursue by TakeDamage.
        /// </summary>
        [SerializeField] [ReadOnly] private bool caveWormHidden;
            
        [Header("======== CUSTOM - TROLL")]
        [SerializeField] private float _trollRunningTimer = 3f;
        /// <summary>
        /// Countdown during pursuit; at zero the troll starts a charge if it is not already
        /// charging.
        /// </summary>
        [SerializeField] [ReadOnly] private float _trollWaitRunAgainTimer;
        /// <summary>
        /// Multiplier on desiredSpeed for trolls: 1 normally and 2 while charging.
        /// </summary>
        [SerializeField] [ReadOnly] private float _trollCustomSpeed = 1f;
        /// <summary>
        /// Stops a new charge from starting while one is already running.
        /// </summary>
        [SerializeField] [ReadOnly] private bool _trollCharging;

        [Header("======== SOUNDS")]
        [SerializeField] private CreatureSoundController _idleSoundController;
        /// <summary>
        /// Random idle sound intervals are picked between this and soundTimeRangeMax, only while
        /// the creature is roaming.
        /// </summary>
        [SerializeField] [Range(3f, 20f)] private float soundTimeRangeMin = 4f;
        [SerializeField] [Range(3f, 20f)] private float soundTimeRangeMax = 12f;
        [SerializeField] private AudioSource audioAttack;
        [SerializeField] private AudioSource audioAlert;

        /// <summary>
        /// When assigned, it replaces audioAttack as the attack sound source.
        /// </summary>
        [SerializeField] private CreatureSoundController _atkSoundController;
        [Tooltip("If delay is > 0 then it will be played in delay.")]
        [SerializeField] private float _playAttackWithDelay;

        [Header("======== PATHFINDING")]
        [SerializeField] private NavMeshAgent navMeshAgent;
        [Tooltip("Speed that we want.")]
        [SerializeField] private float desiredSpeed;
            
        [SerializeField] private float walkVelocity = 1f;
        [SerializeField] private float attackingVelocity = 2f;
            
        [Header("======== WAYPOINTS")]
        [Tooltip("Minimum time to change waypoint. If it is too low, it may increase performance. Called in Start.")]
        [SerializeField] [Range(1f, 20f)] private float minTimeToChangeWp = 8f;
            
        [Tooltip("Maximum time to change waypoint. If it is too low, it may increase performance. Called in Start.")]
        [SerializeField] [Range(1f, 20f)] private float maxTimeToChangeWp = 12f;
            
        [Tooltip("Max distance to search for waypoints on X and Z position (here Y = Z).")]
        [SerializeField] private Vector2 wpMaxDistance;
            
        [Tooltip("Original spawn place, where this creature's home is.")]
        [SerializeField] [ReadOnly] private Vector3 homePosition;
            
        [Tooltip("Current destination waypoint.")]
        [SerializeField] [ReadOnly] private Vector3 wpDestination;
            
        [Tooltip("How long should the creature stay in the same position.")]
        [SerializeField] [ReadOnly] private float wpTimerToChange;
            
        [Tooltip("Add here the graphics for changing colors for damage and such.")]
        [SerializeField] private float animationFixSpeed = 2f;
        /// <summary>
        /// The agent's current speed, read each frame by HandleAI on the master or in single
        /// player.
        /// </summary>
        [SerializeField] [ReadOnly] private float myVelocity;
        /// <summary>
        /// Distance to the current waypoint; above 1 the roaming creature walks, otherwise
        /// desiredSpeed drops to zero.
        /// </summary>
        [SerializeField] [ReadOnly] private float wpDistance;
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");
        public float MyVelocityFixed { get { return myVelocity * animationFixSpeed; } }

        [Header("======== UI")]
        [SerializeField] private GameObject uiData;
        [SerializeField] private GameObject uiCreatureName;
        [SerializeField] private GameObject uiCreatureHealth;
        [SerializeField] private GameObject uiCreatureAlert;
        [SerializeField] private TMPro.TextMeshProUGUI uiCreatureInfo;
        [SerializeField] private Image uiHealthBar;
        [SerializeField] private GameObject uiDmgNumber;
        [SerializeField] private TMPro.TextMeshProUGUI uiDmgValue;

        /// <summary>
        /// Stars with an index below the level's integer value turn white and the rest take
        /// _uiStarColor.
        /// </summary>
        [SerializeField] private Image[] _uiLevelStars;
        [SerializeField] private Color _uiStarColor;

        [Header("======== GRAPHICS")]
        [SerializeField] private GameObject graphicsRoot;
        [SerializeField] private CharacterWaterVfxHandler _characterWaterVfxHandler;
        /// <summary>
        /// One entry per SkinnedMeshRenderer found under the creature; the cave worm shows and
        /// hides these directly.
        /// </summary>
        private GameObject[] creatureGraphics;
        /// <summary>
        /// Taken through Renderer.material, which gives each renderer its own material instance, so
        /// the hit flash affects only this creature.
        /// </summary>
        private Material[] materialsFromCreature;
        /// <summary>
        /// Set to 1 on a surviving hit and back to 0 when timerToBlinkMaterials runs out or the
        /// creature is disabled.
        /// </summary>
        private static readonly int ShaderEmissionToggle = Shader.PropertyToID("_EmissionToggle");
        private static readonly int AnimTalk = Animator.StringToHash("Talk");
        private static readonly int AnimDrink = Animator.StringToHash("Drink");
        private static readonly int animAttack = Animator.StringToHash("Attack");
        private static readonly int animAttack2 = Animator.StringToHash("Attack2");
        private static readonly int animAttack3 = Animator.StringToHash("Attack3");
        private static readonly int animAttack4 = Animator.StringToHash("Attack4");
        private static readonly int caveWormDigIn = Animator.StringToHash("DigIn");
        private static readonly int caveWormDigOut = Animator.StringToHash("DigOut");
        private static readonly int AnimWeaponOn = Animator.StringToHash("WeaponOn");
        private static readonly int _specialMove = Animator.StringToHash("SpecialMove");

        //base components
        private Transform myTransform;
        private Collider[] myColliders;
        private Rigidbody myRigidbody;
            
        //base values
        private float soundTimer;
        /// <summary>
        /// Seconds spent off the nav mesh during combat; above 3 the creature is disabled. Reset on
        /// setup and on disable.
        /// </summary>
        private float timerToCheckNavMesh;
        /// <summary>
        /// Remaining time of the 0.3 second hit flash.
        /// </summary>
        private float timerToBlinkMaterials;

        //helpers
        private MultiplayerHelperPlayer[] _multiplayerHelperPlayers;
        /// <summary>
        /// Makes GetReferences run its lookups once.
        /// </summary>
        private bool referencesSet;
        /// <summary>
        /// The player found by SearchForPlayers. In single player it stays cached after the first
        /// find; in multiplayer it is cleared before every search so the target can change.
        /// </summary>
        private Transform playerTransform;
            
        #region Unity Functions

        public CreatureLevel GetCreatureLevel { get { return _creatureLevel; } }
        /// <summary>
        /// Base values from the creature data multiplied by the level; the poison timer is not
        /// scaled.
        /// </summary>
        private float GetMaxHealth { get { return myCreatureData.GetHealthMax * (int)_creatureLevel; } }
        private float GetDamage { get { return myCreatureData.GetAttackDamage * (int)_creatureLevel; } }
        private int GetXpOnDeath { get { return myCreatureData.GetXpOnDeath * (int)_creatureLevel; } }
        private float GetPoisonTimer { get { return myCreatureData.GetPoisonTimer; } }


        /// <summary>
        /// Used to hold a pirate's drink until it has stopped walking.
        /// </summary>
        private bool IsMoving { get { return myVelocity > 0.1f; } }
        /// <summary>
        /// Only fills in the animator; other references come from GetReferences.
        /// </summary>
        private void Awake()
        {
            if (myAnimator == null)
                myAnimator = GetComponentInChildren<Animator>();
        }
            
        /// <summary>
        /// Removes the handler from the static event so it no longer points at this destroyed
        /// creature.
        /// </summary>
        private void OnDestroy()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
        }
            
        /// <summary>
        /// Runs on every game state change after Start subscribes.
        /// </summary>
        private void OnGameStateChanged()
        {
            if (GameManager.Instance.GetGameState == GameState.Playing)
                isControllable = true;
            else
                isControllable = IsMultiplayer;
        }
            
        /// <summary>
        /// PrepareCreature ends by disabling the creature, so it stays hidden until a region calls
        /// SetupCreature.
        /// </summary>
        private void Start()
        {
            GameManager.OnGameStateChange += OnGameStateChanged;
            PrepareCreature();
        }

        /// <summary>
        /// Order matters: HandleAI applies speed and roaming, HandleCombat then drives pursuit and
        /// attacks, and the hit flash is updated last.
        /// </summary>
        private void Update()
        {
            HandleAI();
            HandleCombat();
            HandleGraphicsForDamage();
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawSphere(wpDestination, 0.3f);
        }

        #endregion

        #region AI Controller

        /// <summary>
        /// The first part runs on every client: damage cooldown, idle sounds and pirate drinking.
        /// Movement, despawn checks, roaming and the search for players run only in single player
        /// or on the master client.
        /// </summary>
        private void HandleAI()
        {
            if (combatWaitToReceiveDamageAgain > 0f)
                combatWaitToReceiveDamageAgain -= Time.deltaTime;

            if (creatureAction == CreatureAction.None)
            {
                soundTimer -= Time.deltaTime;
                // Each time the timer expires a new random interval is drawn, so idle sounds
                // repeat at uneven gaps.
                if (soundTimer <= 0f)
                {
                    soundTimer = Random.Range(soundTimeRangeMin, soundTimeRangeMax);
                    _idleSoundController.PlayRndSound();
                }
            }
                
            if (IsPirate() && !_pirateCombatMode && _pirateWillDrink)
            {
                _pirateDrinkTimer -= Time.deltaTime;
                // Waits for the pirate to stand still; if it is moving, the timer stays at or
                // below zero and the drink plays as soon as it stops.
                if (_pirateDrinkTimer <= 0f && !IsMoving)
                    Pirate_Drink();
            }
                
            #region performance

            // Non-master clients have their agent disabled in EnableCreature and get state from
            // the network, so they skip all movement logic.
            if (IsMultiplayer && !IsMasterClient)
                return;

            if (!isControllable)
            {
                navMeshAgent.speed = 0f;
                return;
            }

            #endregion
                
            #region ANIM & SPEED

            // The animation follows the agent's real velocity, not desiredSpeed.
            myVelocity = navMeshAgent.velocity.magnitude;
            AnimateMoving(MyVelocityFixed);
            wpDistance = Vector3.Distance(myTransform.position, wpDestination);
                
            // Only the boar and trolls scale their speed, and a digging cave worm is held still;
            // every other creature uses desiredSpeed as is.
            if (myCreatureData.GetCreatureId == CreatureEnemyId.WildBoar)
                navMeshAgent.speed = desiredSpeed * boarCustomSpeed;
            else if (myCreatureData.GetCreatureId == CreatureEnemyId.CaveWorm && caveWormDigging)
                navMeshAgent.speed = 0f;
            else if (myCreatureData.GetCreatureId == CreatureEnemyId.TrollSwamp ||
                     myCreatureData.GetCreatureId == CreatureEnemyId.TrollMountains ||
                     myCreatureData.GetCreatureId == CreatureEnemyId.TrollElite)
                navMeshAgent.speed = desiredSpeed * _trollCustomSpeed;
            else
                navMeshAgent.speed = desiredSpeed;
                
            #endregion

            #region POSITION CHECK AND PLAYER CONTROL

            if (playersTransforms.Length == 0)
                return;

            #region PLAYER ACTIVE CHECK

            int playersFarAway = 0;
            // A creature counts as out of range only when every player is beyond the region's
            // disable distance; one nearby player keeps it alive.
            for (int i = 0; i < playersTransforms.Length; i++)
            {
                //if for some reason we still don't have the players transform
                if (playersTransforms[i] == null)
                {
                    // A destroyed or missing player entry triggers a fresh tag search, and the
                    // check retries next frame.
                    GetAllPlayers();
                    return;
                }
                    
                if (Vector3.Distance(myTransform.position, playersTransforms[i].position) >
                    myRegion.GetDistanceToDisable)
                    playersFarAway++;
            }
                
            // For example, with two players and both beyond the distance, playersFarAway reaches 2
            // and the creature despawns through DisableCreature(true).
            if (playersFarAway >= playersTransforms.Length)
            {
                DisableCreature(true);
                return;
            }

            #endregion
                
            // During combat the waypoint and search logic below is skipped; HandleCombat owns
            // movement.
            if (creatureAction != CreatureAction.None)
                return;
                
            #region RANDOM WP CONTROLLER
                
            // Stops walking once within 1 unit of the waypoint, so the creature idles there until
            // the timer picks a new one.
            desiredSpeed = wpDistance > 1f ? walkVelocity : 0f;

            if (!IsPirate() || !_pirateWillDrink)
            {
                wpTimerToChange -= Time.deltaTime;
                if (wpTimerToChange <= 0f)
                    SetRandomWaypoint();
            }
                
            #endregion

            // Easy mode makes creatures passive unless aggressiveAnyway is set; they still fight
            // back when hit.
            if (GameManager.Instance.IsInEasyMode && !aggressiveAnyway)
                return;

            if (nonAggressiveByDefault)
                return;
                
            // Passing false makes a found player start a full pursuit with the alert, not just a
            // target swap.
            SearchForPlayers(false);

            #endregion
        }
            
        /// <summary>
        /// Rebuilds both arrays from scratch; a player without a MultiplayerHelperPlayer child
        /// leaves a null entry in the helper array.
        /// </summary>
        private void GetAllPlayers()
        {
            GameObject[] myPlayers = GameObject.FindGameObjectsWithTag("Player");
            playersTransforms = new Transform[myPlayers.Length];
            _multiplayerHelperPlayers = new MultiplayerHelperPlayer[myPlayers.Length];
            for (int i = 0; i < myPlayers.Length; i++)
            {
                playersTransforms[i] = myPlayers[i].transform;
                _multiplayerHelperPlayers[i] = playersTransforms[i].GetComponentInChildren<MultiplayerHelperPlayer>();
            }
        }
            
        #endregion

        #region Creature Control

        /// <summary>
        /// Called from each entry point that uses these components (PrepareCreature,
        /// EnableCreature, DisableCreature and the cave worm moves), so they work whichever is
        /// called first.
        /// </summary>
        private void GetReferences()
        {
            if (referencesSet)
                return;
                
            myTransform = GetComponent<Transform>();
            myColliders = GetComponents<Collider>();
            myRigidbody = GetComponent<Rigidbody>();
            navMeshAgent = GetComponent<NavMeshAgent>();
            referencesSet = true;
        }
            
        /// <summary>
        /// Called once from Start. It caches renderers and materials, clears the emission flash,
        /// hides the cup and then deactivates the creature without broadcasting.
        /// </summary>
        private void PrepareCreature()
        {
            GetReferences();

            uiData.SetActive(false);
            soundTimer = Random.Range(soundTimeRangeMin, soundTimeRangeMax);
            rayCastHits = new RaycastHit[3];
            SkinnedMeshRenderer[] myMeshesRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();
            
            creatureGraphics = new GameObject[myMeshesRenderer.Length];
            for (int i = 0; i < myMeshesRenderer.Length; i++)
                creatureGraphics[i] = myMeshesRenderer[i].gameObject;
                
            materialsFromCreature = new Material[creatureGraphics.Length];
            // Offsets the first target check by 0 or 1 second so creatures do not all re-check on
            // the same frame.
            _currentChangeTargetTimer = _targetChangeCheckTimer + Random.Range(0, 2);
            for (int i = 0; i < creatureGraphics.Length; i++)
                materialsFromCreature[i] = myMeshesRenderer[i].material;
                
            for (int i = 0; i < materialsFromCreature.Length; i++)
                materialsFromCreature[i].SetFloat(ShaderEmissionToggle, 0f);

            Pirate_DisableCup();
            DisableCreature(false);
        }
            
        /// <summary>
        /// Resets the creature to its home position, visible and at full health, and refreshes the
        /// player list. castOnline lets the master tell other clients to enable their copy.
        /// </summary>
        public void EnableCreature(bool castOnline)
        {
            GetReferences();
                
            isControllable = true;
            myTransform.position = homePosition;
            GraphicsToggle(true);
            combatDustFx.SetActive(false);
            // Clears the alert pose, which the crab and the boar's rush preparation use.
            AnimationBool(animAttack2, false, true);
                
            if (myCreatureData.GetCreatureId == CreatureEnemyId.SpikyCrab)
                crabCurrentTimer = crabIntimidationTimer;
                
            if (myCreatureData.GetCreatureId == CreatureEnemyId.WildBoar)
                boarCustomSpeed = 1f;
                
            // The cave worm starts underground: its meshes stay hidden and its colliders do not
            // block until CustomCombat_CaveWormAppear.
            if (myCreatureData.GetCreatureId == CreatureEnemyId.CaveWorm)
            {
                for (int i = 0; i < creatureGraphics.Length; i++)
                    creatureGraphics[i].SetActive(false);

                for (int i = 0; i < myColliders.Length; i++)
                    myColliders[i].isTrigger = true;
            }

            PrepareHealth();
            GetAllPlayers();
                
            gameObject.SetActive(true);

            if (IsMultiplayer)
            {
                // Clients other than the master switch off their agent so their copy does not
                // pathfind on its own.
                if (!IsMasterClient) navMeshAgent.enabled = false;
                // The single & is a non-short-circuit AND of two bools; it gives the same result
                // as && here.
                if (IsMasterClient & castOnline)
                    _multiplayerHelperCreature.Sync_EnableCreature();
            }
        }
            
        /// <summary>
        /// Entry point used by the region: stores the region and home, re-enables the agent,
        /// applies the level and then enables the creature.
        /// </summary>
        public void SetupCreature(int id, CreatureRegionHandler region, Vector3 homeSpawn, CreatureLevel creatureLevel)
        {
            if (!setupOnce)
            {
                creatureUniqueId = id;
                setupOnce = true;
            }
                
            myRegion = region;
            homePosition = homeSpawn;
            // Enabled before EnableCreature and SetRandomWaypoint so the waypoint can be sent to
            // the agent.
            navMeshAgent.enabled = true;
            timerToCheckNavMesh = 0f;
            SetCreatureLevel(creatureLevel);

            if (_characterWaterVfxHandler != null)
                _characterWaterVfxHandler.SetWater(false);
            
            EnableCreature(true);
            // Runs after EnableCreature has moved the creature home, so the first waypoint is
            // built from the new home.
            SetRandomWaypoint();
            Pirate_Prepare();

            if (IsMultiplayer)
                _multiplayerHelperCreature.Sync_CreatureLevel((int)_creatureLevel);
        }
            
        /// <summary>
        /// Changing the level also refills health to the new maximum.
        /// </summary>
        public void SetCreatureLevel(CreatureLevel cLevel)
        {
            _creatureLevel = cLevel;
            PrepareHealth();
        }
            
        /// <summary>
        /// Refills health and resets the health bar, damage number and level stars.
        /// </summary>
        private void PrepareHealth()
        {
            currentHealth = GetMaxHealth;
            UiUpdateHealth();
            UiHideDmg();
            UiSetupStars();
        }
            
        /// <summary>
        /// Picks a point near home and sends the agent there, and also ends any combat state by
        /// setting walk speed and creatureAction to None. For example, home (10, 0, 20) with
        /// wpMaxDistance (4, 5) gives X between 6 and 14 and Z between 19.8 and 15.
        /// </summary>
        private void SetRandomWaypoint()
        {
            if (IsMultiplayer && !IsMasterClient)
                return;
                
            float xRnd = Random.Range(-wpMaxDistance.x, wpMaxDistance.x) + homePosition.x;
            float zRnd = Random.Range(-0.2f, -wpMaxDistance.y) + homePosition.z;
            wpDestination = new Vector3(xRnd, homePosition.y, zRnd);
            wpTimerToChange = Random.Range(minTimeToChangeWp, maxTimeToChangeWp);
                
            // The agent may be disabled or off the mesh (for example right after a teleport), so
            // the destination is only set when it can take it.
            if (navMeshAgent.enabled && navMeshAgent.isOnNavMesh)
                navMeshAgent.SetDestination(wpDestination);
            desiredSpeed = walkVelocity;
            creatureAction = CreatureAction.None;
        }
            
        /// <summary>
        /// Casts a sphere forward from the creature and only looks at the player layer. With
        /// tryJustChangeTarget true a found player just replaces attackTarget; otherwise it starts
        /// a pursuit through SetPursueTarget.
        /// </summary>
        private void SearchForPlayers(bool tryJustChangeTarget)
        {
            if (IsMultiplayer && !IsMasterClient)
                return;
                
            Vector3 myDirection = myTransform.forward;
            myDirection.Normalize();

            // Bit mask for the player layer only, so terrain and other creatures are not hit.
            int layerToHit = 1 << GameLayers.Player;
            int hits = Physics.SphereCastNonAlloc(myTransform.position, myCreatureData.GetAttachSearchRadius, myDirection, 
                rayCastHits, myCreatureData.GetAttackHitDistance, layerToHit);
            if (hits > 0)
            {
                // Cleared in multiplayer so the first player hit now is chosen, which lets the
                // target move to another player.
                if (IsMultiplayer)
                    playerTransform = null;

                if (playerTransform == null)
                {
                    for (int i = 0; i < hits; i++)
                    {
                        // Layer hits are also checked for the Player tag; if none match,
                        // playerTransform stays null and the search ends.
                        if (rayCastHits[i].transform.CompareTag("Player"))
                        {
                            playerTransform = rayCastHits[i].transform;
                            break;
                        }
                    }
                }
                    
                if (playerTransform == null)
                    return;

                // A hidden worm spends its hold time only while a player is in view, and returns
                // without pursuing until it runs out.
                if (myCreatureData.GetCreatureId == CreatureEnemyId.CaveWorm && caveWormTimerToHoldPursue > 0f)
                {
                    caveWormTimerToHoldPursue -= Time.deltaTime;
                    return;
                }
                    
                if (tryJustChangeTarget)
                    attackTarget = playerTransform;
                else
                    SetPursueTarget(playerTransform);
            }
        }
            
        /// <summary>
        /// Health above zero means a despawn (distance, nav mesh loss) and hands the slot back to
        /// the region; zero or less means death and plays the explosion effect. Then the object is
        /// hidden and combat, UI and the hit flash are reset.
        /// </summary>
        public void DisableCreature(bool castOnline)
        {
            GetReferences();
                
            if (currentHealth > 0f)
            {
                //fade off and disable
                if (myRegion != null)
                    myRegion.ResetCreatureFromRegion(creatureUniqueId);
            }
            else if (VfxSystem.Instance != null)
            {
                //disable with the explosion vfx
                VfxSystem.Instance.CallVFx(VfxId.ExplosionCreature, myTransform.position, Quaternion.identity);
            }
                
            // castOnline is true when this copy initiates the disable and false when it follows a
            // network or startup call.
            if (IsMultiplayer)
            {
                if (castOnline)
                    _multiplayerHelperCreature.Sync_DisableCreature();
            }
                
            // The rest of the method still runs after the object is deactivated, so the reset
            // steps below always apply.
            gameObject.SetActive(false);
            timerToCheckNavMesh = 0f;
            GraphicsToggle(false);
            // Passes false so no new waypoint is set and the animator change is not broadcast.
            AttackCancel(false);
            UiCanvasToggle(false);
            ChangeBackBlinkMaterials();
        }

        #endregion

        #region Combat Manager

        /// <summary>
        /// Runs only on the master or in single player, and only in the pursuing or attacking
        /// state. It follows the target on the nav mesh, runs the per-creature timers and switches
        /// between pursuit and attack by distance.
        /// </summary>
        private void HandleCombat()
        {
            if (IsMultiplayer && !IsMasterClient)
                return;

            if (!isControllable)
                return;

            if (creatureAction != CreatureAction.PursuingPlayer && creatureAction != CreatureAction.AttackingPlayer)
                return;

            // A target that has been destroyed or cleared ends combat and sends the creature back
            // to roaming.
            if (attackTarget == null)
            {
                AttackCancel(true);
                return;
            }

            // After more than 3 seconds off the nav mesh the creature despawns instead of staying
            // stuck.
            if (!navMeshAgent.isOnNavMesh)
            {
                timerToCheckNavMesh += Time.deltaTime;
                if (timerToCheckNavMesh > 3f)
                {
                    timerToCheckNavMesh = 0f;
                    DisableCreature(true);
                }

                return;
            }
                
            Vector3 targetPos = attackTarget.position;
            distanceFromTarget = Vector3.Distance(myTransform.position, targetPos);
            currentAttackTimer -= Time.deltaTime;
            currentAttackSendTimer -= Time.deltaTime;

            // The destination follows the target every frame.
            if (navMeshAgent.enabled && navMeshAgent.isOnNavMesh)
                navMeshAgent.SetDestination(targetPos);
            else
                return;

            #region CUSTOM

            // The cave worm is excluded here because it controls its dust through its dig and
            // attack methods.
            if (myCreatureData.GetCreatureId != CreatureEnemyId.CaveWorm && combatDustTimer > 0f)
            {
                combatDustTimer -= Time.deltaTime;
                if (combatDustTimer <= 0f)
                    combatDustFx.SetActive(false);
            }

            // The worm freezes during a dig animation, and once its pursue time runs out it digs
            // back in and drops the target.
            if (myCreatureData.GetCreatureId == CreatureEnemyId.CaveWorm)
            {
                if (caveWormDigging)
                    return;

                if (caveWormCurrentPursue > 0f)
                {
                    caveWormCurrentPursue -= Time.deltaTime;
                    if (caveWormCurrentPursue <= 0f)
                    {
                        CustomCombat_CaveWormHide(true);
                        return;
                    }
                }
            }

            #endregion
                
            #region MOVING
                
            if (creatureAction == CreatureAction.PursuingPlayer)
            {
                // Target switching only matters with several players, so it runs only on the
                // master in multiplayer.
                if (IsMultiplayer && IsMasterClient)
                {
                    _currentChangeTargetTimer -= Time.deltaTime;
                    if (_currentChangeTargetTimer <= 0f)
                    {
                        _currentChangeTargetTimer = _targetChangeCheckTimer + Random.Range(0, 2);
                        SearchForPlayers(true);
                    }
                }

                #region CUSTOM

                if (myCreatureData.GetCreatureId == CreatureEnemyId.SpikyCrab && crabCurrentTimer > 0f)
                    crabCurrentTimer -= Time.deltaTime;

                // When the rush countdown ends, the boar stops and plays its preparation pose; it
                // stays still until a rush or cancel clears boarPreparingToRun.
                if (myCreatureData.GetCreatureId == CreatureEnemyId.WildBoar)
                {
                    boarWaitRushAgainTimer -= Time.deltaTime;
                    if (boarWaitRushAgainTimer <= 0f)
                    {
                        CustomCombat_WildBoarPrepareAtk(true);
                        return;
                    }
                }
                    
                // A troll charge doubles its speed through _trollCustomSpeed until its next attack
                // or the attack is cancelled.
                if (myCreatureData.GetCreatureId == CreatureEnemyId.TrollSwamp ||
                    myCreatureData.GetCreatureId == CreatureEnemyId.TrollMountains ||
                    myCreatureData.GetCreatureId == CreatureEnemyId.TrollElite)
                {
                    _trollWaitRunAgainTimer -= Time.deltaTime;
                    if (_trollWaitRunAgainTimer <= 0f && !_trollCharging)
                    {
                        CustomCombat_TrollStartToRun(true);
                        return;
                    }
                }

                #endregion
                    
                // Outside attack range the creature runs at attacking speed unless a crab
                // intimidation or a boar preparation holds it still.
                if (distanceFromTarget > myCreatureData.GetAttackMinDistance)
                {
                    desiredSpeed = attackingVelocity;

                    #region CUSTOM

                    if (myCreatureData.GetCreatureId == CreatureEnemyId.SpikyCrab && crabCurrentTimer > 0f)
                    {
                        desiredSpeed = 0f;
                        RotateToTarget();
                    }
                        
                    if (myCreatureData.GetCreatureId == CreatureEnemyId.WildBoar && boarPreparingToRun)
                    {
                        desiredSpeed = 0f;
                        RotateToTarget();
                    }

                    #endregion

                    // Beyond the give-up distance the chase ends and the creature goes back to
                    // roaming.
                    if (distanceFromTarget > myCreatureData.GetGiveUpDistance) //if gave up
                        AttackCancel(true);
                }
                else
                {
                    // Within attack range the state switches; the attack itself is handled from
                    // the next frame in the branch below.
                    creatureAction = CreatureAction.AttackingPlayer;
                }
            }
            else
            {
                // In the attacking state the creature faces its target. If the target leaves
                // attack range it goes back to pursuit, otherwise it stands still and attacks
                // whenever the cooldown allows.
                RotateToTarget();
                if (distanceFromTarget > myCreatureData.GetAttackMinDistance)
                    creatureAction = CreatureAction.PursuingPlayer;
                else
                {
                    desiredSpeed = 0f;   
                    if (currentAttackTimer <= 0f)
                        AttackSend();
                }
            }
                
            #endregion
        }

        /// <summary>
        /// Dead creatures do not start pursuits. A cave worm surfaces only when it had no target,
        /// so a target swap does not replay the appear sequence.
        /// </summary>
        private void SetPursueTarget(Transform targetToAttack)
        {
            if ( currentHealth <= 0f)
                return;
            
            #region CUSTOM
            
            if (myCreatureData.GetCreatureId == CreatureEnemyId.CaveWorm && attackTarget == null)
                CustomCombat_CaveWormAppear(true);
            
            #endregion
            
            attackTarget = targetToAttack;
            CreatureAlerted(true);
        }
            
        /// <summary>
        /// Sets the creature to pursue and shows the alert icon, sound and health UI. Per-creature
        /// setup runs first: the crab's pose, the boar's dust, and a new random charge delay for
        /// trolls.
        /// </summary>
        public void CreatureAlerted(bool castOnline)
        {
            #region CUSTOM
            
            if (myCreatureData.GetCreatureId == CreatureEnemyId.SpikyCrab)
                AnimationBool(animAttack2, true, false);
            
            if (myCreatureData.GetCreatureId == CreatureEnemyId.WildBoar)
                combatDustFx.SetActive(true);
                
            if (myCreatureData.GetCreatureId == CreatureEnemyId.TrollSwamp ||
                myCreatureData.GetCreatureId == CreatureEnemyId.TrollMountains ||
                myCreatureData.GetCreatureId == CreatureEnemyId.TrollElite)
            {
                // The first troll charge comes after a random wait between one and two times
                // _trollRunningTimer.
                _trollWaitRunAgainTimer = Random.Range(_trollRunningTimer, _trollRunningTimer * 2f);
                _trollCustomSpeed = 1f;
            }
            
            #endregion
            
            Pirate_CombatModeToggle(true);
            creatureAction = CreatureAction.PursuingPlayer;
            // The first attack waits a full cooldown after the alert.
            currentAttackTimer = myCreatureData.GetTimeBetweenAttacks;
            uiCreatureAlert.SetActive(true);
            audioAlert.Play();
            UiCanvasToggle(true);
            // The alert icon hides itself after 3 seconds.
            Invoke(nameof(UiTurnOffAlert), 3f);
                
            if (IsMultiplayer & castOnline)
                _multiplayerHelperCreature.Sync_AlertCreature();
        }
            
        /// <summary>
        /// Starts the attack animation and sound and resets both timers; damage is dealt separately
        /// in AttackTrigger.
        /// </summary>
        private void AttackSend()
        {
            currentAttackTimer = myCreatureData.GetTimeBetweenAttacks;
            currentAttackSendTimer = 1f;
            AnimationTrigger(animAttack, true);
                
            if (_playAttackWithDelay == 0)
                AttackPlaySfx();
            else
                Invoke(nameof(AttackPlaySfx), _playAttackWithDelay);

            uiCreatureName.SetActive(true);

            #region CUSTOM

            // Each attack gives the crab a new random intimidation pause of one to two times its
            // base value.
            if (myCreatureData.GetCreatureId == CreatureEnemyId.SpikyCrab)
                crabCurrentTimer = Random.Range(crabIntimidationTimer, crabIntimidationTimer * 2f);

            // An attack ends any boar rush or troll charge and restarts their countdowns.
            if (myCreatureData.GetCreatureId == CreatureEnemyId.WildBoar)
                CustomCombat_WildBoarCancelRush();

            if (myCreatureData.GetCreatureId == CreatureEnemyId.TrollSwamp ||
                myCreatureData.GetCreatureId == CreatureEnemyId.TrollMountains ||
                myCreatureData.GetCreatureId == CreatureEnemyId.TrollElite)
                CustomCombat_TrollCancelRun();
            #endregion
        }

        /// <summary>
        /// Uses the random-sound controller when one is assigned and falls back to the single
        /// attack source otherwise.
        /// </summary>
        private void AttackPlaySfx()
        {
            if (_atkSoundController != null)
            {
                _atkSoundController.PlayRndSound();
                return;
            }
            audioAttack.Play();
        }

        /// <summary>
        /// Applies the hit: casts a sphere forward using the attack radius and damages each player
        /// controller it finds, adding poison first when the data says so. A fainted player ends
        /// the attack instead.
        /// </summary>
        public void AttackTrigger()
        {
            Vector3 myDirection = myTransform.forward;
            myDirection.Normalize();

            int layerToHit = 1 << GameLayers.Player;
            int hits = Physics.SphereCastNonAlloc(myTransform.position, myCreatureData.GetAttackRadius, myDirection,
                rayCastHits, myCreatureData.GetAttackHitDistance, layerToHit);
            for (int i = 0; i < hits; i++)
            {
                PlayerController playerTarget = rayCastHits[i].transform.GetComponent<PlayerController>();
                if (playerTarget != null)
                {
                    if (!playerTarget.GetPlayerIsFainted)
                    {
                        if (myCreatureData.GetAttackHasPoison)
                            playerTarget.TakePoisonDamage(GetPoisonTimer);
                            
                        playerTarget.TakeDamage(GetDamage);
                    }
                    else
                        AttackCancel(true);
                }
            }
        }
            
        /// <summary>
        /// Clears the target and combat visuals and ends any boar rush, troll charge or pirate
        /// combat pose. setRndWaypoint also decides whether the animator reset is broadcast.
        /// </summary>
        private void AttackCancel(bool setRndWaypoint)
        {
            attackTarget = null;
            AnimationBool(animAttack2, false, setRndWaypoint);
            UiCanvasToggle(false);
            combatDustFx.SetActive(false);
                
            #region CUSTOM
            
            if (myCreatureData.GetCreatureId == CreatureEnemyId.WildBoar)
                CustomCombat_WildBoarCancelRush();
                
            // The cave worm turns its dust back on right after the general switch-off above.
            if (myCreatureData.GetCreatureId == CreatureEnemyId.CaveWorm)
                combatDustFx.SetActive(true);
                
            if (myCreatureData.GetCreatureId == CreatureEnemyId.TrollSwamp ||
                myCreatureData.GetCreatureId == CreatureEnemyId.TrollMountains ||
                myCreatureData.GetCreatureId == CreatureEnemyId.TrollElite)
                CustomCombat_TrollCancelRun();
            
            #endregion
                
            Pirate_CombatModeToggle(false);

            if (setRndWaypoint)
                SetRandomWaypoint();
        }
            
        /// <summary>
        /// Turns only around the vertical axis, easing toward the target. The Slerp factor is
        /// deltaTime × 10, so at 60 frames per second about a sixth of the remaining angle is
        /// covered each frame.
        /// </summary>
        private void RotateToTarget()
        {
            if (currentAttackSendTimer > 0f)
                return;

            Vector3 targetDir = (attackTarget.position - myTransform.position).normalized;
            // A target at the creature's own position gives a zero direction, and LookRotation is
            // skipped for it.
            if (targetDir.sqrMagnitude < 0.01f)
                return;

            Quaternion targetRotation = Quaternion.LookRotation(targetDir);
            Quaternion newRotation = Quaternion.Slerp(myTransform.rotation, targetRotation, Time.deltaTime * 10f);
            myTransform.rotation = Quaternion.Euler(0f, newRotation.eulerAngles.y, 0f);
        }
            
        /// <summary>
        /// Applies damage from any source. It is ignored while the creature is dead, in its hit
        /// cooldown or a hidden cave worm. Surviving hits flash the materials, start the cooldown,
        /// push the creature back and, if it had no target, make it chase the attacker. castOnline
        /// defaults to true for local hits.
        /// </summary>
        public void TakeDamage(float amount, Vector3 attackPosFrom, int attackerId, bool castOnline = true)
        {
            #region PERFORMANCE & SAFE

            if (currentHealth <= 0f)
                return;

            if (combatWaitToReceiveDamageAgain > 0f)
                return;

            #endregion

            #region CUSTOM
                
            if (myCreatureData.GetCreatureId == CreatureEnemyId.CaveWorm)
            {
                if (caveWormHidden)
                    return;

                combatDustFx.SetActive(true);
            }

            if (myCreatureData.GetCreatureId == CreatureEnemyId.SpikyCrab)
            {
                // Getting hit ends the crab's intimidation pause at once, so it moves in right
                // away.
                crabCurrentTimer = 0f;
                combatDustFx.SetActive(true);
                combatDustTimer = 1f;
            }

            #endregion

            UiShowDmg(amount);

            uiCreatureHealth.SetActive(true);
            uiCreatureName.SetActive(true);
            currentHealth -= amount;
                
            #region ONLINE
                
            // Only surviving hits are synced here; a killing hit reaches other clients through
            // KillCreature and DisableCreature.
            if (IsMultiplayer && currentHealth > 0f)
            {
                if (castOnline)
                    _multiplayerHelperCreature.Sync_TakeDamage(amount, attackPosFrom, attackerId);
            }

            #endregion
                
            if (currentHealth <= 0f)
            {
                // An attack position within 0.1 of the origin is treated as an explosion and
                // passed on to the item drops.
                KillCreature(castOnline, attackPosFrom.magnitude < 0.1f);
            }
            else
            {
                // Closing and reopening restarts the 5 second auto-close of the info panel.
                UiCanvasClose();
                UiCanvasToggle(true);
                    
                UiUpdateHealth();
                VfxSystem.Instance.CallVFx(VfxId.EnemyHit, myTransform.position, Quaternion.identity);
                    
                for (int i = 0; i < materialsFromCreature.Length; i++)
                    materialsFromCreature[i].SetFloat(ShaderEmissionToggle, 1f);

                timerToBlinkMaterials = 0.3f;
                combatWaitToReceiveDamageAgain = 0.4f;

                // Knockback and retaliation run only on the master or in single player; other
                // clients just show the hit.
                if (IsMultiplayer && !IsMasterClient)
                    return;
                    
                // The same near-origin position used for explosions gets no knockback.
                if (attackPosFrom.magnitude > 0.1f)
                {
                    Vector3 forceDirection = attackPosFrom - myTransform.position;
                    forceDirection.y = 0f;
                    myRigidbody.AddForce(forceDirection.normalized * (-attackedPushBackForce), ForceMode.Impulse);
                }
                    
                // In multiplayer the attacker is found by matching the player id; in single player
                // it is always the local player.
                if (attackTarget == null && !caveWormHidden)
                {
                    if (IsMultiplayer)
                    {
                        for (int i = 0; i < _multiplayerHelperPlayers.Length; i++)
                        {
                            if (_multiplayerHelperPlayers[i].GetPlayerId == attackerId)
                                SetPursueTarget(_multiplayerHelperPlayers[i].transform);
                        }
                    }
                    else
                        SetPursueTarget(GameManager.Instance.GetLocalPlayerController.transform);
                }
            }
        }

        /// <summary>
        /// Only the copy that made the kill spawns loot and gives XP, stats and achievements; other
        /// copies just disable.
        /// </summary>
        private void KillCreature(bool localCalled, bool cameFromExplosion)
        {
            currentHealth = 0f;
            Debug.Log("Creature perished.");
                
            if (localCalled)
            {
                //decide what will be dropped
                int itemDropLength = myCreatureData.GetItemsToDropOnDeath.Length;
                for (int i = 0; i < itemDropLength; i++)
                {
                    ItemDataQuantity myItemData = myCreatureData.GetItemsToDropOnDeath[i];
                    int quantity = 1;
                    // The integer Random.Range excludes its maximum, so a quantity of 3 gives 1 or
                    // 2, and a quantity of 1 always gives 1.
                    if (myItemData.Quantity > 1)
                        quantity = Random.Range(1, myItemData.Quantity);
                        
                    // Fixed drops scale by level except for the three pirate bosses. For example,
                    // a quantity roll of 2 at a level that casts to 3 spawns 6.
                    if (myCreatureData.GetCreatureId != CreatureEnemyId.PirateBoss_A && myCreatureData.GetCreatureId != CreatureEnemyId.PirateBoss_B && myCreatureData.GetCreatureId != CreatureEnemyId.PirateBoss_C)
                        quantity *= (int)_creatureLevel;

                    // Coin-type items ignore the rolled quantity and use the creature's coin range
                    // instead.
                    GameManager.Instance.CreateItemInScene(myItemData.TheItem, myTransform.position, 
                        myItemData.TheItem.GiveCoinsAndConsume ? Random.Range(myCreatureData.GetMinCoinsToGive, myCreatureData.GetMaxCoinsToGive) : quantity, true, myItemData.TheItem.GetBaseResistance, cameFromExplosion);
                }

                // One entry is picked at random from the random-drop list; this drop is scaled by
                // level even for bosses.
                if (myCreatureData.GetItemsRndToDropOnDeath.Length != 0)
                {
                    ItemDataQuantity myItemDataRnd = myCreatureData.GetItemsRndToDropOnDeath[Random.Range(0, myCreatureData.GetItemsRndToDropOnDeath.Length)];

                    //chance to drop
                    int quantityRnd = 1;
                    if (myItemDataRnd.Quantity > 1)
                        quantityRnd = Random.Range(1, myItemDataRnd.Quantity);
                    
                    quantityRnd *= (int)_creatureLevel;

                    var tempItem = myItemDataRnd.TheItem;
                        
                    GameManager.Instance.CreateItemInScene(tempItem, myTransform.position,  
                        myItemDataRnd.TheItem.GiveCoinsAndConsume ? Random.Range(myCreatureData.GetMinCoinsToGive, myCreatureData.GetMaxCoinsToGive) : quantityRnd, true, tempItem.GetBaseResistance, cameFromExplosion);
                }

                // XP goes to the combat skill and is already scaled by level through GetXpOnDeath.
                GameManager.Instance.PlayerAddXpPoints(GetXpOnDeath, SkillType.Combat);
                GameManager.Instance.PlayerAddNewStats(PlayerStat.CreaturesDefeated, 1);
                AchievementsManager.Instance.AddCreatureDefeated((int)myCreatureData.GetCreatureId);

                if (myCreatureData.IsPirate)
                    GameManager.Instance.PlayerAddNewStats(PlayerStat.PiratesDefeated, 1);
            }
            // Health was set to zero above, so DisableCreature takes the death path with the
            // explosion effect.
            DisableCreature(localCalled);
        }

        #region CUSTOM MOVES!

        /// <summary>
        /// The boar stops, shows its preparation pose and draws a new random rush delay of one to
        /// two times boarRushTimer.
        /// </summary>
        public void CustomCombat_WildBoarPrepareAtk(bool castOnline)
        {
            desiredSpeed = 0f;
            boarPreparingToRun = true;
            boarWaitRushAgainTimer = Random.Range(boarRushTimer, boarRushTimer * 2f);
            AnimationBool(animAttack2, true, false);
            audioAlert.Play();
                
            if (IsMultiplayer & castOnline)
                _multiplayerHelperCreature.Sync_WildBoar_PrepareAtk();
        }
        /// <summary>
        /// Clears the preparation pose and doubles the boar's speed until the next attack or
        /// cancel.
        /// </summary>
        public void CustomCombat_WildBoarRush()
        {
            AnimationBool(animAttack2, false, true);
            boarCustomSpeed = 2f;
            boarPreparingToRun = false;
            desiredSpeed = attackingVelocity;
        }
        /// <summary>
        /// Ends any rush, returns the multiplier to 1 and restarts the rush countdown.
        /// </summary>
        private void CustomCombat_WildBoarCancelRush()
        {
            AnimationBool(animAttack2, false, true);
            boarWaitRushAgainTimer = Random.Range(boarRushTimer, boarRushTimer * 2f);
            boarCustomSpeed = 1f;
            boarPreparingToRun = false;
            desiredSpeed = attackingVelocity;
        }
        
        /// <summary>
        /// Surfaces the worm: its colliders become solid and its meshes visible, and its pursue
        /// time starts. caveWormDigging freezes it until CustomCombat_CaveWormDiggingOut clears the
        /// flag.
        /// </summary>
        public void CustomCombat_CaveWormAppear(bool castOnline)
        {
            GetReferences();
            combatAudio1.Play();
            caveWormDigging = true;
            AnimationTrigger(animAttack3, false);
                
            for (int i = 0; i < myColliders.Length; i++)
                myColliders[i].isTrigger = false;
                
            caveWormCurrentPursue = caveWormPursueTimer;
            caveWormCustomAnim.SetTrigger(caveWormDigOut);
            for (int i = 0; i < creatureGraphics.Length; i++)
                creatureGraphics[i].SetActive(true);
                
            VfxSystem.Instance.CallVFx(VfxId.CombatDust, myTransform.position, Quaternion.identity);
                
            if (IsMultiplayer & castOnline)
                _multiplayerHelperCreature.Sync_CaveWorm_Appear();
        }
        /// <summary>
        /// Buries the worm: its colliders become triggers, it is marked hidden and the hold timer
        /// starts, then the attack is cancelled and it goes back to roaming.
        /// </summary>
        public void CustomCombat_CaveWormHide(bool castOnline)
        {
            GetReferences();
            combatAudio2.Play();
            caveWormDigging = true;
            AnimationTrigger(animAttack4, false);
                
            for (int i = 0; i < myColliders.Length; i++)
                myColliders[i].isTrigger = true;
                
            caveWormTimerToHoldPursue = caveWormRoamTimer;
            caveWormCustomAnim.SetTrigger(caveWormDigIn);
            caveWormHidden = true;
                
            VfxSystem.Instance.CallVFx(VfxId.CombatDust, myTransform.position, Quaternion.identity);
            AttackCancel(true);
                
            if (IsMultiplayer & castOnline)
                _multiplayerHelperCreature.Sync_CaveWorm_Hide();
        }
            
        /// <summary>
        /// true finishes surfacing with visible meshes and clears the hidden flag; false hides the
        /// meshes. Both end the digging freeze and switch the dust and digging sound to match.
        /// </summary>
        public void CustomCombat_CaveWormDiggingOut(bool toggle)
        {
            combatDustFx.SetActive(toggle);

            if (toggle)
                combatAudio3.Play();
            else
                combatAudio3.Stop();
                
            for (int i = 0; i < creatureGraphics.Length; i++)
                creatureGraphics[i].SetActive(toggle);
                
            caveWormDigging = false;

            if (toggle)
                caveWormHidden = false;
        }
            
        /// <summary>
        /// Doubles the troll's speed, marks it charging and draws the next charge delay.
        /// </summary>
        public void CustomCombat_TrollStartToRun(bool castOnline)
        {
            _trollCustomSpeed = 2f;
            _trollCharging = true;
            desiredSpeed = attackingVelocity;
            _trollWaitRunAgainTimer = Random.Range(_trollRunningTimer, _trollRunningTimer * 2f);
            AnimationBool(_specialMove, true, false);
            audioAlert.Play();
                
            if (IsMultiplayer & castOnline)
                _multiplayerHelperCreature.Sync_Troll_StartToRun();
        }
        /// <summary>
        /// Returns the troll to normal speed, ends its charge and restarts the countdown.
        /// </summary>
        private void CustomCombat_TrollCancelRun()
        {
            AnimationBool(_specialMove, false, true);
            _trollWaitRunAgainTimer = Random.Range(_trollRunningTimer, _trollRunningTimer * 2f);
            _trollCustomSpeed = 1f;
            _trollCharging = false;
            desiredSpeed = attackingVelocity;
        }

        #endregion
            
        #region CUSTOM PIRATES

        private bool IsPirate()
        {
            return myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_A ||
                   myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_B ||
                   myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_C ||
                   myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_D ||
                   myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_E ||
                   myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_F ||
                   myCreatureData.GetCreatureId == CreatureEnemyId.PirateBoss_A ||
                   myCreatureData.GetCreatureId == CreatureEnemyId.PirateBoss_B ||
                   myCreatureData.GetCreatureId == CreatureEnemyId.PirateBoss_C;
        }

        /// <summary>
        /// The integer Random.Range(0, 10) gives 0 to 9, and only 6 to 9 pass, so about 4 in 10
        /// pirates drink. The first drink waits 3, 4 or 5 seconds.
        /// </summary>
        private void Pirate_Prepare()
        {
            _pirateWillDrink = Random.Range(0, 10) > 5;
            _pirateDrinkTimer = Random.Range(3, 6);
        }
        /// <summary>
        /// Each drink draws a new 3 to 5 second wait and shows the cup for 2 seconds when the
        /// pirate has one.
        /// </summary>
        private void Pirate_Drink()
        {
            _pirateDrinkTimer = Random.Range(3, 6);
            myAnimator.SetTrigger(AnimDrink);
                
            //show cup
            if (_pirateCup != null)
            {
                _pirateCup.SetActive(true);
                Invoke(nameof(Pirate_DisableCup), 2f);
            }
        }
            
        private void Pirate_DisableCup()
        {
            if (_pirateCup != null)
                _pirateCup.SetActive(false);
        }
            

        /// <summary>
        /// Uses the same pirate list as IsPirate. It hides the cup, sets the combat animator flag
        /// and shows the weapon only in combat mode, while WeaponOn is set true in both directions.
        /// </summary>
        private void Pirate_CombatModeToggle(bool toggle)
        {
            if (myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_A ||
                myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_B ||
                myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_C ||
                myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_D ||
                myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_E ||
                myCreatureData.GetCreatureId == CreatureEnemyId.Pirate_F ||
                myCreatureData.GetCreatureId == CreatureEnemyId.PirateBoss_A ||
                myCreatureData.GetCreatureId == CreatureEnemyId.PirateBoss_B ||
                myCreatureData.GetCreatureId == CreatureEnemyId.PirateBoss_C)
            {
                _pirateCombatMode = toggle;
                myAnimator.SetBool(AnimCombatMode, _pirateCombatMode);
                
                Pirate_DisableCup();
                if (_pirateWeapon != null)
                {
                    myAnimator.SetBool(AnimWeaponOn, true);
                    _pirateWeapon.SetActive(_pirateCombatMode);
                }
            }
        }

        #endregion

        #endregion

        #region Graphics

        /// <summary>
        /// Restores the normal emission once the 0.3 second hit flash has elapsed.
        /// </summary>
        private void HandleGraphicsForDamage()
        {
            if (timerToBlinkMaterials > 0f)
            {
                timerToBlinkMaterials -= Time.deltaTime;
                if (timerToBlinkMaterials <= 0f)
                {
                    timerToBlinkMaterials = 0f;
                    ChangeBackBlinkMaterials();
                }
            }
        }
        private void ChangeBackBlinkMaterials()
        {
            for (int i = 0; i < materialsFromCreature.Length; i++)
                materialsFromCreature[i].SetFloat(ShaderEmissionToggle, 0f);
        }

        /// <summary>
        /// Broadcasts with kind 0 for triggers; AnimationBool uses kind 1 and sends its value.
        /// </summary>
        public void AnimationTrigger(int animId, bool castOnline)
        {
            myAnimator.SetTrigger(animId);
            if (IsMultiplayer & castOnline)
                _multiplayerHelperCreature.Sync_AnimationId(animId, 0, false);
        }

        public void AnimationBool(int animId, bool animBoolValue, bool castOnline)
        {
            myAnimator.SetBool(animId, animBoolValue);
            if (IsMultiplayer & castOnline)
                _multiplayerHelperCreature.Sync_AnimationId(animId, 1, animBoolValue);
        }
        private void AnimationFloat(int animId, float animFloat)
        {
            myAnimator.SetFloat(animId, animFloat);
        }
        public void AnimateMoving(float animSpeed)
        {
            AnimationFloat(animMoveSpeed, animSpeed);
        }

        /// <summary>
        /// Hidden creatures get trigger colliders so they no longer block players; name and health
        /// labels are always reset to hidden.
        /// </summary>
        private void GraphicsToggle(bool setValue)
        {
            graphicsRoot.SetActive(setValue);

            uiCreatureName.SetActive(false);
            uiCreatureHealth.SetActive(false);
            for (int i = 0; i < myColliders.Length; i++)
                myColliders[i].isTrigger = !setValue; 
            
            if (!setValue)
                UiCanvasClose();
        }

        #region UI

        /// <summary>
        /// Opening the panel fills in the localized name and schedules an auto-close after 5
        /// seconds, restarting any earlier schedule.
        /// </summary>
        private void UiCanvasToggle(bool toggle)
        {
            if (toggle)
            {
                CancelInvoke(nameof(UiCanvasClose));
                Invoke(nameof(UiCanvasClose), 5f);
                    
                uiCreatureInfo.text = Language_GetTextById(myCreatureData.GetLocalizationName);
            }
            uiData.SetActive(toggle);
        }

        private void UiCanvasClose()
        {
            uiData.SetActive(false);
        }

        private void UiTurnOffAlert()
        {
            uiCreatureAlert.SetActive(false);
        }

        /// <summary>
        /// Fill is health over the level-scaled maximum, clamped to the range 0 to 1; for example,
        /// 30 of 120 gives 0.25.
        /// </summary>
        private void UiUpdateHealth()
        {
            float healthPercentage = currentHealth / GetMaxHealth;
            if (healthPercentage < 0f)
                healthPercentage = 0f;
            if (healthPercentage > 1f)
                healthPercentage = 1f;
            uiHealthBar.fillAmount = healthPercentage;
        }

        /// <summary>
        /// Shows the damage with no decimals, for example 12.6 as "13", and hides it 1 second after
        /// the latest hit.
        /// </summary>
        public void UiShowDmg(float dmgAmount)
        {
            uiDmgNumber.SetActive(true);
            uiDmgValue.text = dmgAmount.ToString("f0");
            CancelInvoke(nameof(UiHideDmg));
            Invoke(nameof(UiHideDmg), 1f);
        }
            
        private void UiHideDmg()
        {
            uiDmgNumber.SetActive(false);
        }
            
        private void UiSetupStars()
        {
            for (int i = 0; i < _uiLevelStars.Length; i++)
                _uiLevelStars[i].color = i < (int)_creatureLevel ? Color.white : _uiStarColor;
        }
            
        #endregion

        #endregion
    }
}
