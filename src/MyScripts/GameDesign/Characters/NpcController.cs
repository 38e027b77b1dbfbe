/*
 * Runs a town character's day on a nav mesh: it walks routes that trigger at set clock values,
 * moves between work spots, goes to bed, chats briefly with nearby characters, turns to face the
 * player during a chat, and is moved into place for quests, game events and marriage. Each frame,
 * Update calls handlers that all read one shared set of flags (controllable, chatting, working,
 * sleeping, quest count, married) and return early when those flags block them. A repeating invoke
 * started in Start moves the route index forward by the game clock, and Route_SetPath is the
 * central step: it wakes the character, sets the destination and copies that route's working and
 * sleep flags. In multiplayer the movement handlers run only on the master client, and the public
 * methods take castOnline so that a change can be applied locally without being sent again.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Quests;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.AI;

namespace MyScripts.GameDesign.Characters
{
    /// <summary>
    /// IsMultiplayer and IsMasterClient come from the base class. Every per-frame handler except
    /// blinking returns early on a non-master client, so there the character's state changes only
    /// through the public methods.
    /// </summary>
    public class NpcController : JokerBehaviour
    {
        /// <summary>
        /// Only SetNpcToMarried sets this, and nothing here sets it back. Once it is true, the
        /// route, work, chat and sleep handlers and the route-advance invoke all return at once.
        /// </summary>
        [Header("======== MARRIED CONDITION")]
        [Tooltip(
             "Set if this NPC is married with the player, it will change all behaviour.")]
        [SerializeField]
        [ReadOnly]
        private bool _isMarried;
        public bool IsMarried => _isMarried;

        /// <summary>
        /// GetReferences fetches this on every call and may leave it null. SetNpcToMarried logs an
        /// error in that case but still picks a random target.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private NpcMarriedController _npcMarriedController;
        
        
        [Header("======== MULTIPLAYER")]
        [Tooltip(
             "Helper script for online play.")]
        [SerializeField]
        [ReadOnly]
        private MultiplayerHelperNpc _multiplayerHelperNpc;
        
        
        /// <summary>
        /// Radius of the sphere that HandleInteractionWithNpcs casts forward on the Npc layer to
        /// find a chat partner.
        /// </summary>
        [Header("======== NPC ACTIONS")]
        [SerializeField]
        private float chatAnotherNpcRadius = 2;
        /// <summary>
        /// How far that sphere travels along the character's forward direction.
        /// </summary>
        [SerializeField]
        private float chatAnotherNpcDistance = 1;
        
        [SerializeField]
        private float moveSpeed = 1.2f;

        /// <summary>
        /// Compared with navMeshAgent.remainingDistance to decide that the character has reached a
        /// work spot or its bed.
        /// </summary>
        [Tooltip(
             "Distance considered near enough a waypoint.")]
        [SerializeField]
        private float nearDefaultDistance = 0.03f;
        /// <summary>
        /// Below this velocity magnitude the character counts as standing. It then turns to the
        /// waypoint's facing and counts down the work timer.
        /// </summary>
        [Tooltip(
             "Minimum speed to be considered idle.")]
        [SerializeField]
        private float minSpeedAsIdle = 0.1f;

        /// <summary>
        /// Animator parameter hashes, computed once per instance. ActionId picks a special action
        /// animation, and -1 means none, which is the value ResetAnimationToPlay writes.
        /// </summary>
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");
        private readonly int animActionId = Animator.StringToHash("ActionId");
        private readonly int animActionSpeed = Animator.StringToHash("ActionSpeed");

        /// <summary>
        /// Shader property of the main texture. Swapping this texture on the face renderer changes
        /// the expression.
        /// </summary>
        private static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");
        
        /// <summary>
        /// IsInteractedForEvent exposes this flag and SetInteractedForEvent raises it.
        /// ResetFromEvent and SetNpcToMarried clear it.
        /// </summary>
        [Header("======== EVENTS ONLY")]
        [Tooltip(
             "This will be used for instantiated NPCs for game events only. Not the normal town NPCs.")]
        [SerializeField]
        private bool _interactedForEvent;


        [Header("======== DATA")]
        [Tooltip(
             "Enable this NPC to chat with other NPCs?")]
        [SerializeField]
        private bool _enableChatWithNpcs;
        
        /// <summary>
        /// Supplies the routes (trigger hour, working flag, go-to-sleep flag and waypoint name),
        /// the work spot names, the bed object name, the character ID and the chat texts.
        /// </summary>
        [Tooltip(
            "All NPC logic data, needs to be set manually, so we can work with it online too.")]
        [SerializeField]
        private NpcLogicData myNpcLogicData;

        
        /// <summary>
        /// OnGameStateChanged sets and clears this. When it is false, the route, work, chat and
        /// sleep handlers stop driving movement, and HandleNormalRoutes only rotates toward a set
        /// target.
        /// </summary>
        [Tooltip(
             "Can the game control the NPC? If not, probably game is paused, inventory open, etc.")]
        [SerializeField]
        [ReadOnly]
        private bool isControllable;


        [Tooltip(
             "Is this NPC going to sleep?")]
        [SerializeField]
        [ReadOnly]
        private bool isGoingToSleep;

        [Tooltip(
             "Is this NPC sleeping?")]
        [SerializeField]
        [ReadOnly]
        private bool isSleeping;

        [Tooltip(
             "Tell this character is in chat with someone.")]
        [SerializeField]
        [ReadOnly]
        private bool inChatWithPlayer;

        [Tooltip(
             "Tell this character is in chat with someone.")]
        [SerializeField]
        [ReadOnly]
        private bool inChatWithNpc;

        [Tooltip(
             "Is working in his/her job?")]
        [SerializeField]
        [ReadOnly]
        private bool isWorking;


        /// <summary>
        /// PrepareNpc finds this by name. SleepStart moves characterBody under it, and SleepWakeUp
        /// moves the body back under graphicsRoot.
        /// </summary>
        [Tooltip(
             "The NPC character graphics will move to parent here when sleeping.")]
        [SerializeField]
        [ReadOnly]
        private Transform bedParentObj;


        /// <summary>
        /// While this list holds any entry, the character stays frozen. Every movement handler
        /// returns early, and the Playing state keeps the agent speed at 0.
        /// </summary>
        [Header("======== QUESTS WORK")]
        [Tooltip(
             "Quests that this NPC will answer as custom behavior, changing chat texts, etc.")]
        [SerializeField]
        [ReadOnly]
        private System.Collections.Generic.List<QuestCustomNpcTracker> questsTracking;

        /// <summary>
        /// Counts down only while the character stands at work. PrepareNpc starts it at 5, and each
        /// time it runs out it restarts at a whole number from 5 to 9.
        /// </summary>
        [Tooltip(
             "How long the NPC will keep in the same working spot?")]
        [SerializeField]
        [ReadOnly]
        private float temporaryWorkingTimer;
        [SerializeField]
        [ReadOnly]
        private bool workingAnimation;

        /// <summary>
        /// Set to 999 whenever a new destination is given, so the arrival checks cannot fire before
        /// the agent reports a real remaining distance.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float distanceFromTarget;
        
        /// <summary>
        /// ChatStartWithAnotherNpc sets this to 4 seconds, and HandleInteractionWithNpcs ends the
        /// chat when it reaches 0.
        /// </summary>
        [Tooltip(
             "How long a chat with another NPC should last?")]
        [SerializeField]
        [ReadOnly]
        private float chatWithAnotherNpcTimer;
        /// <summary>
        /// Cooldown before the next partner search. Each search sets it to 1 second, and starting a
        /// chat sets it to a whole number from 10 to 19.
        /// </summary>
        [Tooltip(
             "If this NPC engaged a chat with another NPC, this is the timer to wait for another one.")]
        [SerializeField]
        [ReadOnly]
        private float noChatForSomeTime;

        
        [Header("======== NAV MESH")]
        [SerializeField]
        private NavMeshAgent navMeshAgent;
        [SerializeField]
        private Transform navMeshTarget;
        
        [Tooltip(
             "Character velocity while moving or idle.")]
        [SerializeField]
        [ReadOnly]
        private float myVelocity;

        /// <summary>
        /// Uses the same indices as myNpcLogicData.GetRoutes. An entry stays null when PrepareNpc
        /// could not find the waypoint by name.
        /// </summary>
        [Tooltip(
             "Normal routes where this NPC can go around town.")]
        [SerializeField]
        [ReadOnly]
        private Transform[] normalRoutes;

        [Tooltip(
             "Should rotate this character to a target?")]
        [SerializeField]
        [ReadOnly]
        private bool shouldRotateToTarget;
        

        [Tooltip(
             "Routes where this NPC can work.")]
        [SerializeField]
        [ReadOnly]
        private Transform[] workingRoutes;

        /// <summary>
        /// Index of the route being walked. Route_SetPath reads it, and Route_Reset sets it to 0
        /// each day.
        /// </summary>
        [Tooltip(
             "The current route ID to check the timer to trigger.")]
        [SerializeField]
        [ReadOnly]
        private int currentRouteId;

        /// <summary>
        /// Index of the next route whose trigger hour is checked. Route_Reset sets it to 1 each
        /// day.
        /// </summary>
        [Tooltip(
             "The next route ID to check the timer to trigger.")]
        [SerializeField]
        [ReadOnly]
        private int nextRouteId;

        /// <summary>
        /// RotateToTarget treats Vector3.zero as "no target".
        /// </summary>
        private Vector3 positionToRotateTo;


        [Header("======== GRAPHICS")]
        [Tooltip(
             "Graphics root of this NPC, it will be used to set the parent back.")]
        [SerializeField]
        private Transform graphicsRoot;

        [Tooltip(
             "Entire NPC body to change parent later.")]
        [SerializeField]
        private Transform characterBody;

        /// <summary>
        /// Indexed by casting FaceTextureOrder to int, so the array order must follow that enum.
        /// </summary>
        [Tooltip(
             "Order should be the same for all NPCs, check enum ")]
        [SerializeField]
        private Texture[] faceTextures;

        [SerializeField]
        private bool blinkingEnabled;

        [SerializeField]
        private SkinnedMeshRenderer faceRenderer;
        /// <summary>
        /// Time left in the current blink phase: 0.2 seconds with the eyes closed, then 2 to 4
        /// seconds open.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float blinkingTimer;
        /// <summary>
        /// Face currently shown by the blink cycle, which alternates between Normal and Closed.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private FaceTextureOrder blinkOrder;

        [Tooltip(
             "If this NPC should show an item when working, add it here.")]
        [SerializeField]
        private GameObject itemWhenWorking;
        [Tooltip(
             "Same as above, but instead it shows when NOT working.")]
        [SerializeField]
        private GameObject itemWhenNotWorking;

        

        [Header("======== TEMPORARY")]
        [SerializeField]
        [ReadOnly]
        private Transform myTransform;
        [SerializeField]
        [ReadOnly]
        private GameManager gameManager;
        [SerializeField]
        [ReadOnly]
        private Animator myAnimator;

        /// <summary>
        /// While this is positive, blinking is paused. When it runs out, the face returns to
        /// Normal.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float faceTemporaryTimer;
        
        /// <summary>
        /// Last state WorkingItemToggle applied, so repeat calls with the same value do nothing.
        /// Start sets it to true first, so the following false call really applies.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private bool lastWorkingItemToggle;

        [SerializeField]
        [ReadOnly]
        private Collider _myCollider;
        
        
        /// <summary>
        /// MoveForEvent saves this and ResetFromEvent moves the character back to it.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private Vector3 _lastPositionBeforeEvent;
        
        
        /// <summary>
        /// While this is true, HandleNormalRoutes only turns the character toward
        /// positionToRotateTo.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private bool _lookToFinalEventPosition;

        #region ENCAPSULATIONS
        
        // NPC ENCAPSULATION ---------------
        public bool IsControllable => isControllable;
        
        public bool GetLookToFinalEventPosition => _lookToFinalEventPosition;
        
        public int GetAnimMoveSpeed => animMoveSpeed;

        public float GetMinSpeedAsIdle => minSpeedAsIdle;
        
        
        // NPC DATA ENCAPSULATION ---------------
        public CharacterIds GetNpcIdType => myNpcLogicData.GetNpcId;
        
        public bool CantChatWhileWorking => myNpcLogicData.GetCantChatWhileWorking;

        public bool CanTradeAtWork => myNpcLogicData.GetCanTradeAtWork; 

        public bool IsGoingToSleep => isGoingToSleep;

        public bool GetIsSleeping => isSleeping;
        
        public bool GetIsWorking => isWorking;

        public bool GetInChatWithPlayer => inChatWithPlayer;
        
        public bool GetInChatWithNpc => inChatWithNpc;

        public float GetDistanceFromTarget => distanceFromTarget;
        
        public Transform GetCharacterBody => characterBody;

        public Transform GetGraphicsRoot => graphicsRoot;
        
        #endregion
        
        #region NPC BEHAVIOUR

        /// <summary>
        /// References are gathered here as well as in Awake, because the event handlers use
        /// gameManager. Each subscription must be removed in OnDisable. A new day resets the route
        /// indices.
        /// </summary>
        private void OnEnable()
        {
            GetReferences();
            GameManager.OnGameStateChange += OnGameStateChanged;
            GameManager.OnDayPassed += Route_Reset;
            GameEventsManager.OnWeddingEventStarted += OnWeddingStart;
            GameEventsManager.OnWeddingEventFinished += OnWeddingEnd;
        }

        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
            GameManager.OnDayPassed -= Route_Reset;
            GameEventsManager.OnWeddingEventStarted -= OnWeddingStart;
            GameEventsManager.OnWeddingEventFinished -= OnWeddingEnd;
        }
        
        /// <summary>
        /// Fills cached references before any other script's Start can call into this controller.
        /// </summary>
        private void Awake()
        {
            GetReferences();
        }
        
        /// <summary>
        /// PrepareNpc must run first so routes and the bed exist before anything else uses them. A
        /// non-master client returns before the repeating invoke, so it never advances routes
        /// itself.
        /// </summary>
        void Start()
        {
            PrepareNpc();
            
            // FORCE INITIAL STATE
            lastWorkingItemToggle = true;
            // Because lastWorkingItemToggle was just set to true, this call is not skipped. It
            // hides the working item and shows the not-working item.
            WorkingItemToggle(false, false);

            if (IsMultiplayer)
            {
                if (!IsMasterClient) return;
                
                _multiplayerHelperNpc.SyncEnabled(true);
            }

            // The repeat interval is picked once per character, between 0.8 and 1.5 seconds, so
            // different characters check their routes at different moments.
            InvokeRepeating("HandleNormalRouteNextPath", 0.5f, Random.Range(0.8f, 1.5f));
        }

        private void Update()
        {
            HandleNormalRoutes();
            HandleWorkingRoutes();
            HandleInteractionWithNpcs();
            HandleSleeping();
            HandleBlinkingAnimation();
        }

        /// <summary>
        /// In Playing, control returns to the character; speed is restored only on the master or in
        /// single player, only when not chatting, and stays 0 while a quest is tracked.
        /// GameEventPrepare ends any NPC chat and stops the character. Any other state also stops
        /// it, unless the game is multiplayer or an event is starting or running; then nothing
        /// changes and isControllable keeps its value.
        /// </summary>
        private void OnGameStateChanged()
        {
            switch (GameManager.Instance.GetGameState)
            {
                case GameState.Playing:
                    isControllable = true;

                    if (IsMultiplayer && !IsMasterClient) return;

                    if (inChatWithPlayer || inChatWithNpc) return;
                    
                    if (questsTracking.Count > 0)
                    {
                        navMeshAgent.speed = 0;
                    }
                    else
                    {
                        navMeshAgent.speed = moveSpeed;
                    }
                    
                    break;
                
                case GameState.GameEventPrepare:

                    if (inChatWithNpc)
                    {
                        ChatEnd(true);
                    }

                    isControllable = false;
                    navMeshAgent.speed = 0;
                    
                    break;
                
                default:
                    if (IsMultiplayer || GameEventsManager.Instance.IsEventRunning ||
                        GameEventsManager.Instance.IsEventStarting) return;
                    
                    isControllable = false;
                    navMeshAgent.speed = 0;
                    AnimationFloat(animMoveSpeed, 0);
                    break;
            }
        }

        /// <summary>
        /// Each lookup runs only while its field is still null, so calling this many times costs
        /// little. The exception is _npcMarriedController, which is looked up again on every call.
        /// </summary>
        public void GetReferences()
        {
            if (gameManager == null)
            {
                var gm = GameObject.FindWithTag("GameController");
                gameManager = gm.GetComponent<GameManager>();
            }

            if (myTransform == null)
            {
                myTransform = GetComponent<Transform>();
            }

            if (myAnimator == null)
            {
                myAnimator = GetComponentInChildren<Animator>();
            }

            if (_multiplayerHelperNpc == null)
            {
                _multiplayerHelperNpc = GetComponent<MultiplayerHelperNpc>();
            }

            if (_myCollider == null)
            {
                _myCollider = GetComponent<Collider>();
            }
            
            
            _npcMarriedController = GetComponent<NpcMarriedController>();
        }

        /// <summary>
        /// Registers with NpcManager, finds the bed and resolves waypoint names into transforms,
        /// leaving null where a name is missing. With no routes, it keeps the position set in the
        /// editor, resets the rotation and stops before route reset and the marriage check. A
        /// non-master client disables the agent and stops there. A quest-tracked character skips
        /// the first path and the marriage check.
        /// </summary>
        private void PrepareNpc()
        {
            GetReferences();
            
            // Add this NPC to the list at  NpcManager
            NpcManager.Instance.AddControllerToList(this);

            // BED PARENT
            var objParent = GameObject.Find(myNpcLogicData.GetBedParentObject);
            
            if (objParent != null)
            {
                bedParentObj = objParent.transform;
            }
            else
            {
                Debug.LogError("ERROR: not BED parent found for " + myNpcLogicData.GetNpcId);
            }
            
            // ROUTES
            normalRoutes = new Transform[myNpcLogicData.GetRoutes.Length];

            for (var i = 0; i < myNpcLogicData.GetRoutes.Length; i++)
            {
                var npcWaypoint = GameObject.Find(myNpcLogicData.GetRoutes[i].destination);

                if (npcWaypoint == null)
                {
                    Debug.Log("WARNING: could NOT find the destination target by gameObject name for npc '" +
                              myNpcLogicData.GetNpcId + "', " + myNpcLogicData.GetRoutes[i].destination);
                    
                    continue;
                }

                normalRoutes[i] = npcWaypoint.transform;
            }

            temporaryWorkingTimer = 5;

            // WORKING ROUTES
            workingRoutes = new Transform[myNpcLogicData.GetWorkingRoutes.Length];

            for (var i = 0; i < myNpcLogicData.GetWorkingRoutes.Length; i++)
            {
                var npcWorkingWaypoint = GameObject.Find(myNpcLogicData.GetWorkingRoutes[i]);

                if (npcWorkingWaypoint == null)
                {
                    Debug.Log("WARNING: could NOT find the WORK destination target by gameObject name for npc '" +
                              myNpcLogicData.GetNpcId + "', " + myNpcLogicData.GetWorkingRoutes[i]);
                    
                    continue;
                }

                workingRoutes[i] = npcWorkingWaypoint.transform;
            }
            
            if (normalRoutes.Length == 0)
            {
                Debug.Log("WARNING: Npc " + myNpcLogicData.GetNpcId + " has no routes set.");

                // keep the current pos that was manually set in editor
                transform.SetPositionAndRotation(transform.position, Quaternion.identity);
                return;
            }

            // Sets route indices 0 and 1 before the first path is set, so Route_SetPath below
            // walks route 0.
            Route_Reset();

            // Here the agent is disabled and setup stops, so the first path and the marriage check
            // run only on the master client or in single player.
            if (IsMultiplayer && !IsMasterClient)
            {
                navMeshAgent.enabled = false;

                return;
            }

            // A character that already tracks a quest keeps its quest pose. It gets no first path
            // and no marriage check.
            if (questsTracking.Count > 0) return;
            
            Route_SetPath();
            
            // MARRIED?
            CheckIfMarried();
        }
        
        /// <summary>
        /// Hides only the character the player is married to, while the wedding runs.
        /// </summary>
        private void OnWeddingStart()
        {
            if (gameManager.GetSavedDataPlayer.GetMarriedToNpc == myNpcLogicData.GetNpcId)
            {
                // Disable this NPC, since the married one will be replaced by the girl!
                graphicsRoot.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Shows the graphics of every controller again, then ResetFromEvent moves the character
        /// back to the position MoveForEvent saved and reruns the marriage check.
        /// </summary>
        private void OnWeddingEnd()
        {
            // Enable all NPCs now
            graphicsRoot.gameObject.SetActive(true);
            
            ResetFromEvent();
        }
        
        /// <summary>
        /// Marriage is read from the saved player data. A match moves this character to the married
        /// spawn point and out of the route system.
        /// </summary>
        private void CheckIfMarried()
        {
            // MARRIED?
            if (GameManager.Instance.GetSavedDataPlayer.IsMarried &&
                myNpcLogicData.GetNpcId == gameManager.GetSavedDataPlayer.GetMarriedToNpc)
            {
                SetNpcToMarried();
            }
        }

        /// <summary>
        /// Turning the agent off around the position change lets the transform move instead of
        /// staying at the agent's position. The agent is turned back on so the random target below
        /// can be set with SetDestination.
        /// </summary>
        private void SetNpcToMarried()
        {
            Debug.Log("NPC " + myNpcLogicData.GetNpcId + " is set to married! Changing spawn location.");

            _isMarried = true;
                
            if (_npcMarriedController != null)
            {
                _npcMarriedController.ActivateMarriedNpc();
                
                // stop animation
                SendAnimationToPlay(-1, false, true);
                
                _lookToFinalEventPosition = false;
                _interactedForEvent = false;
                
                navMeshAgent.enabled = false;
                myTransform.position = gameManager.GetMarriedNpcSpawnPoint.position;
                navMeshAgent.enabled = true;

                SetTargetToRotateTo(false, Vector3.zero);
            }
            else
            {
                Debug.LogError("ERROR _npcMarriedController not found!");
            }
            
            SetMarriedRandomTarget();
        }

        /// <summary>
        /// Picks a random created prop as the destination. The int Random.Range excludes its
        /// maximum, so 3 props give an index of 0, 1 or 2. An empty list keeps the current
        /// destination.
        /// </summary>
        public void SetMarriedRandomTarget()
        {
            Debug.Log("NPC " + myNpcLogicData.GetNpcId + " new random target set!");

            var bounds = gameManager.GetSavedDataWorld.GetListOfPropsCreated.Count;

            if (bounds == 0) return;

            var randomProp = gameManager.GetSavedDataWorld.GetListOfPropsCreated[Random.Range(0, bounds)];

            if (randomProp != null)
            {
                SetMarriedNavMeshTarget(randomProp.GetPosition());
            }
        }
        
        /// <summary>
        /// Clearing navMeshTarget keeps RotateToNavmeshDirection from using an old waypoint's
        /// facing. SetDestination is called only while the agent is on the nav mesh.
        /// </summary>
        public void SetMarriedNavMeshTarget(Vector3 target)
        {
            navMeshTarget = null;

            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.SetDestination(target);
            }
        }

        #endregion

        #region NORMAL ROUTES

        /// <summary>
        /// While paused, chatting or watching an event, the character only turns toward its set
        /// target. The Pilot is held at speed 0. Otherwise the agent's speed drives the MoveSpeed
        /// animation, and once the character drops below the idle threshold it turns to match the
        /// waypoint's facing.
        /// </summary>
        private void HandleNormalRoutes()
        {
            if (_isMarried) return;
            
            if (IsMultiplayer && !IsMasterClient) return;
            if (questsTracking.Count > 0) return;
            
            if (!isControllable || inChatWithPlayer || inChatWithNpc || _lookToFinalEventPosition)
            {
                RotateToTarget();
                return;
            }
            
            // PILOT, it should not move during the day
            if (GetNpcIdType == CharacterIds.Pilot)
            {
                navMeshAgent.speed = 0;
                return;
            }

            myVelocity = navMeshAgent.velocity.magnitude;
            AnimationFloat(animMoveSpeed, myVelocity);

            // keep the running animation while not set idle
            if (myVelocity > minSpeedAsIdle)
            {
                return;
            }
            
            RotateToNavmeshDirection();
        }

        /// <summary>
        /// Called by the repeating invoke. When the next route's trigger hour has been reached, it
        /// skips past every later route whose hour has also passed and walks only the latest one.
        /// For example, with hours 6, 8 and 12, nextRouteId 1 and time 13, the loop moves to index
        /// 2, route 2 is walked, and nextRouteId becomes 3.
        /// </summary>
        private void HandleNormalRouteNextPath()
        {
            if (_isMarried) return;
            
            if (IsMultiplayer && !IsMasterClient) return;
            if (questsTracking.Count > 0) return;

            if (!isControllable  || inChatWithPlayer || inChatWithNpc || GameEventsManager.Instance.IsEventStarting || GameEventsManager.Instance.IsEventRunning)
            {
                return;
            }
            
            // PILOT, it should not move during the day
            if (GetNpcIdType == CharacterIds.Pilot)
            {
                navMeshAgent.speed = 0;
                return;
            }
            
            // stop at the last point
            if (nextRouteId >= myNpcLogicData.GetRoutes.Length) // this is 0 based index
            {
                return;
            }

            if (myNpcLogicData.GetRoutes[nextRouteId].dayHourToTrigger <= gameManager.GetCurrentTime)
            {
                while (true)
                {
                    var newTimeCheck = nextRouteId + 1;
                    if (newTimeCheck >= myNpcLogicData.GetRoutes.Length) break;
                    if (myNpcLogicData.GetRoutes[newTimeCheck].dayHourToTrigger > gameManager.GetCurrentTime) break;

                    nextRouteId++;
                }

                currentRouteId = nextRouteId;
                
                Route_SetPath();
                nextRouteId++;
            }
        }
        
        #endregion
        
        #region WORKING ROUTES

        /// <summary>
        /// Runs while the route marks the character as working. Standing still counts the timer
        /// down and shows the working item; moving shows the not-working item. When the timer runs
        /// out at a work spot, the character walks to a random spot. The working animation (id 9)
        /// plays once per arrival and is allowed again when workingAnimation is cleared.
        /// </summary>
        private void HandleWorkingRoutes()
        {
            if (_isMarried) return;
            
            if (IsMultiplayer && !IsMasterClient) return;
            if (questsTracking.Count > 0) return;
            
            if (!isControllable || !isWorking || inChatWithNpc || inChatWithPlayer || isGoingToSleep || isSleeping ||
                GameEventsManager.Instance.IsEventStarting || GameEventsManager.Instance.IsEventRunning) return;

            // PILOT, it should not move during the day
            if (GetNpcIdType == CharacterIds.Pilot)
            {
                navMeshAgent.speed = 0;
                return;
            }
            
            // remainingDistance is not valid while the path is still being calculated.
            if (navMeshAgent.pathPending) return;

            distanceFromTarget = navMeshAgent.remainingDistance;
            
            // myVelocity is updated by HandleNormalRoutes, which Update calls just before this
            // method.
            if (myVelocity < minSpeedAsIdle)
            {
                temporaryWorkingTimer -= Time.deltaTime;
                
                WorkingItemToggle(true, true);
                RotateToNavmeshDirection();
            }
            else
            {
                WorkingItemToggle(false, true);
            }


            if (temporaryWorkingTimer <= 0)
            {
                // The int Random.Range excludes its maximum, so this gives 5 to 9 seconds.
                temporaryWorkingTimer = Random.Range(5, 10);

                var defaultDistance = nearDefaultDistance;

                // If the character has not reached its spot yet, it waits another full timer cycle
                // before moving on.
                if (distanceFromTarget <= defaultDistance)
                {
                    Working_GoToWorkingRoute();
                }
            }

            // Play the working animation on a near distance
            if (distanceFromTarget <= nearDefaultDistance && !workingAnimation)
            {
                workingAnimation = true;
                SendAnimationToPlay(9, false, true);
            }
        }
        
        #endregion
        
        #region NPC INTERACTION

     
        /// <summary>
        /// During an NPC chat, this only counts the chat down. Otherwise, once the cooldown is over
        /// and nothing blocks chatting, it casts a sphere forward, picks the nearest other
        /// character that is not the player, and starts a chat on both sides, each turning toward
        /// the other.
        /// </summary>
        private void HandleInteractionWithNpcs()
        {
            if (_isMarried) return;
            
            if (IsMultiplayer && !IsMasterClient) return;
            if (!_enableChatWithNpcs) return;
            if (questsTracking.Count > 0) return;

            if (!isControllable) return;

            // When the chat timer runs out, ChatEnd(true) ends the chat and sends that to other
            // clients.
            if (inChatWithNpc)
            {
                chatWithAnotherNpcTimer -= Time.deltaTime;

                if (chatWithAnotherNpcTimer <= 0)
                {
                    ChatEnd(true);
                }
                
                return;
            }

            if (noChatForSomeTime > 0)
            {
                noChatForSomeTime -= Time.deltaTime;
            }

            if (isWorking || noChatForSomeTime > 0 || myNpcLogicData.GetCantChatWhileWorking || inChatWithPlayer || isGoingToSleep
                || GameEventsManager.Instance.IsEventRunning || GameEventsManager.Instance.IsEventStarting)
            {
                return;
            }
            
            if (navMeshAgent.pathPending) return;

            var nearestDistance = 999f;
            Transform nearestTarget = null;

            // Turns the Npc layer index into a layer mask bit.
            var mask = 1 << GameLayers.Npc;
            
            // Holds at most 4 hits; any beyond that are dropped.
            var hitsBuffer = new RaycastHit[4];
            var hits = Physics.SphereCastNonAlloc(myTransform.position, chatAnotherNpcRadius, myTransform.forward, hitsBuffer, chatAnotherNpcDistance, mask);

            // The cooldown is set before the result is read, so a search runs at most about once a
            // second even when it finds nobody.
            noChatForSomeTime = 1;
            
            // A single hit is treated as the character's own collider, so the search ends here.
            if (hits == 1)
            {
                // Just self casted a sphere forward, ok.
                return;
            }

            for (var i = 0; i < hits; i++)
            {
                if (hitsBuffer[i].transform.gameObject == gameObject || hitsBuffer[i].transform.CompareTag("Player"))
                {
                    continue;
                }
                

                var targetDistance = Vector3.Distance(myTransform.position, hitsBuffer[i].transform.position);
                // Keeps only a strictly smaller distance, so of two equally distant hits the
                // earlier one wins.
                if (!(nearestDistance > targetDistance)) continue;
                nearestDistance = targetDistance;

                nearestTarget = hitsBuffer[i].transform;
            }

            if (nearestTarget != null)
            {
                var otherNpc = nearestTarget.GetComponent<NpcController>();

                // The other character must also be free to chat. If it is working, heading to bed,
                // asleep, married, tracking a quest, in a player chat or has NPC chat disabled,
                // nothing starts.
                if (otherNpc.CantChatWhileWorking || otherNpc.GetIsWorking || otherNpc.IsGoingToSleep || otherNpc.GetIsSleeping
                    || !otherNpc._enableChatWithNpcs || otherNpc.IsMarried || otherNpc.questsTracking.Count > 0 || otherNpc.GetInChatWithPlayer)
                {
                    return;
                }

                // Both sides are started with castOnline true, so each one's chat is sent to other
                // clients.
                otherNpc.ChatStartWithAnotherNpc(myTransform.position, true);
                ChatStartWithAnotherNpc(nearestTarget.position, true);
            }
        }
        

        #endregion
        
        #region SLEEPING

        /// <summary>
        /// When the current route says "go to sleep" and the character gets within
        /// nearDefaultDistance of its destination, sleep starts. The isSleeping check keeps
        /// SleepStart from running again every frame.
        /// </summary>
        private void HandleSleeping()
        {
            if (_isMarried) return;
            
            if (IsMultiplayer && !IsMasterClient) return;
            
            if (GameEventsManager.Instance.IsEventRunning || GameEventsManager.Instance.IsEventStarting) return;
            if (questsTracking.Count > 0) return;
            if (!isControllable) return;
            if (!isGoingToSleep) return;
            if (navMeshAgent.pathPending) return;
            if (isSleeping) return;

            distanceFromTarget = navMeshAgent.remainingDistance;
            
            var defaultDistance = nearDefaultDistance;

            if (distanceFromTarget <= defaultDistance)
            {
                SleepStart(true);
            }
        }

        #endregion

        #region NORMAL ROUTES

        /// <summary>
        /// Skipped while an event runs. If the waypoint is missing, it logs an error and the
        /// previous route stays in effect. Otherwise it wakes the character, walks to the waypoint
        /// at full speed, and applies that route's working and sleep flags. distanceFromTarget is
        /// set to 999 and the action animation is cleared.
        /// </summary>
        private void Route_SetPath()
        {
            // disable any good morning animation
            if (GameEventsManager.Instance.IsEventRunning)
            {
                return;
            }
            
            if (normalRoutes[currentRouteId] == null)
            {
                Debug.LogError("ERROR: no waypoint found for " + myTransform.name);
                return;
            }
            
            // WAKE UP
            SleepWakeUp(true);
            
            // SET POSITION
            SetNavMeshTarget(normalRoutes[currentRouteId]);

            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.SetDestination(navMeshTarget.position);
            }

            navMeshAgent.speed = moveSpeed;

            if (IsMultiplayer)
            {
                // These checks must run before Working_Set and Sleep_SetIfItIsGoing overwrite the
                // local values, or nothing would ever be sent. SleepWakeUp above has already
                // cleared isGoingToSleep, so a true sleep flag is always sent.
                var setWorking = myNpcLogicData.GetRoutes[currentRouteId].setWorking;
                if (setWorking != isWorking)
                {
                    _multiplayerHelperNpc.Sync_SetWorking(setWorking);
                }
                
                var setSleep = myNpcLogicData.GetRoutes[currentRouteId].setGoToSleep;
                if (setSleep != isGoingToSleep)
                {
                    _multiplayerHelperNpc.Sync_SleepGoingTo(setSleep);
                }
            }
            
            distanceFromTarget = 999f;
            workingAnimation = false;
            
            Working_Set(myNpcLogicData.GetRoutes[currentRouteId].setWorking);
            Sleep_SetIfItIsGoing(myNpcLogicData.GetRoutes[currentRouteId].setGoToSleep);
            ResetAnimationToPlay();
            
            WorkingItemToggle(false, false);
        }


        /// <summary>
        /// Runs on each new day and during setup. It sets no path itself, so the repeating check
        /// starts again from route 1.
        /// </summary>
        private void Route_Reset()
        {
            currentRouteId = 0;
            nextRouteId = 1;
            
            QuestSpecialCheck_Pilot();
        }
        
        /// <summary>
        /// Turns the character toward the waypoint's Y angle. The lerp factor is deltaTime times
        /// 10, about 0.17 per frame at 60 fps, so the turn closes most of the gap within a few
        /// frames.
        /// </summary>
        public void RotateToNavmeshDirection()
        {
            if (navMeshTarget == null)
            {
                return;
            }
            
            var targetRotation = new Vector3(0, navMeshTarget.localRotation.eulerAngles.y, 0);
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, 
                Quaternion.Euler(targetRotation),
                Time.deltaTime * 10);
        }

        /// <summary>
        /// Turns only around Y toward the saved position. The near-zero direction check rejects a
        /// target at the character's own position, where normalizing gives a zero vector.
        /// </summary>
        public void RotateToTarget()
        {
            if (!shouldRotateToTarget) return;

            if (positionToRotateTo == Vector3.zero) return;
            
            Vector3 targetDirection = (positionToRotateTo - myTransform.position).normalized;

            if (targetDirection.sqrMagnitude < 0.01f) return;
            
            Quaternion lookRotation = Quaternion.LookRotation(targetDirection);

            Quaternion currentRotation = myTransform.rotation;

            currentRotation = Quaternion.Slerp(currentRotation, lookRotation, Time.deltaTime * 10f);
            
            // Removes any pitch or roll from the slerp, so the character stays upright.
            currentRotation = Quaternion.Euler(0f, currentRotation.eulerAngles.y, 0f);
            
            myTransform.rotation = currentRotation;
        }

        #endregion
        
        #region NAV MESH

        /// <summary>
        /// Only stores the transform. Callers call SetDestination themselves, and
        /// RotateToNavmeshDirection reads this field.
        /// </summary>
        public void SetNavMeshTarget(Transform newTarget)
        {
            navMeshTarget = newTarget;
        }
        
        /// <summary>
        /// Passing false with Vector3.zero turns off facing a target.
        /// </summary>
        public void SetTargetToRotateTo(bool rotateEnable, Vector3 target)
        {
            shouldRotateToTarget = rotateEnable;
            positionToRotateTo = target;
        }
        
        #endregion
        
        #region WORKING SYSTEM
        
        /// <summary>
        /// Restores speed even when there are no work spots. Otherwise it picks a random spot,
        /// which can be the same one again, and sets distanceFromTarget to 999 so arrival is
        /// measured again.
        /// </summary>
        private void Working_GoToWorkingRoute()
        {
            if (GameEventsManager.Instance.IsEventRunning)
            {
                return;
            }
            
            workingAnimation = false;
            
            ResetAnimationToPlay();
            
            navMeshAgent.speed = moveSpeed;

            if (workingRoutes.Length == 0)
            {
                // no working routes, so just stop
                return;
            }
            
            SetNavMeshTarget(workingRoutes[Random.Range(0, workingRoutes.Length)]);

            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.SetDestination(navMeshTarget.position);
            }
            
            distanceFromTarget = 999f;
        }

        /// <summary>
        /// Route_SetPath overwrites this with each route's working flag.
        /// </summary>
        public void Working_Set(bool toggle)
        {
            isWorking = toggle;
        }
        
        #endregion
        
        #region SLEEPING


        /// <summary>
        /// Puts the body under the bed with a zero local position and rotation. The collider
        /// becomes a trigger, and action animation 1 plays. References are refreshed first because
        /// this method is public.
        /// </summary>
        public void SleepStart(bool castOnline)
        {
            GetReferences();
            
            Sleep_Set(true);
            
            characterBody.SetParent(bedParentObj);
            characterBody.localPosition = Vector3.zero;
            characterBody.localRotation = Quaternion.identity;
            
            Sleep_ColliderChange(true);
            
            SendAnimationToPlay(1, false, castOnline);

            if (IsMultiplayer && castOnline)
            {
                _multiplayerHelperNpc.Sync_SleepStart();
            }
        }

        /// <summary>
        /// Every Route_SetPath calls this, so each route change puts the body back under
        /// graphicsRoot, makes the collider solid again and clears the go-to-sleep flag.
        /// </summary>
        public void SleepWakeUp(bool castOnline)
        {
            GetReferences();
            
            Sleep_Set(false);
            isGoingToSleep = false;

            characterBody.SetParent(graphicsRoot);
            characterBody.localPosition = Vector3.zero;
            characterBody.localRotation = Quaternion.identity;

            Sleep_ColliderChange(false);

            if (IsMultiplayer && castOnline)
            {
                _multiplayerHelperNpc.Sync_SleepWakeUp();
            }
        }

        public void Sleep_SetIfItIsGoing(bool toggle)
        {
            isGoingToSleep = toggle;
        }
        public void Sleep_Set(bool toggle)
        {
            isSleeping = toggle;
        }

        /// <summary>
        /// The collider becomes a trigger while the character sleeps and solid when it wakes.
        /// </summary>
        public void Sleep_ColliderChange(bool toggle)
        {
            _myCollider.isTrigger = toggle;
        }
        
        #endregion

        #region QUESTS

        // add a quest that will change the NPC actions, chat, etc.
        public void QuestTrack_Add(QuestCustomNpcTracker qTrack, int animIdToPlay, Transform newRoute)
        {
            // New quest trackers are ignored while a game event runs.
            if (GameEventsManager.Instance.IsEventRunning)
            {
                return;
            }
            
            questsTracking.Add(qTrack);

            // The quest's animation is sent to other clients. The character's speed is then kept
            // at 0 while the tracker stays in the list.
            AnimationInteger(animActionId, animIdToPlay, true);
            navMeshAgent.speed = 0;

            SetNavMeshTarget(newRoute);
            
            if (!IsMultiplayer || IsMasterClient)
            {
                if (navMeshAgent.isOnNavMesh)
                {
                    navMeshAgent.SetDestination(navMeshTarget.position);
                }
                
                // On the master client the agent is turned off after the destination is set, so
                // the teleport below sticks. On other clients the agent was already turned off in
                // PrepareNpc.
                navMeshAgent.enabled = false;
            }
            
            myTransform.position = newRoute.position;
            myTransform.rotation = newRoute.rotation;
            
            Debug.Log("Npc " + myNpcLogicData.GetNpcId + " received a new quest tracker.");
        }

        // this quest tracker must be removed, in order to do its normal routine
        public void QuestTrack_Remove(int qId)
        {
            // Removes only the first tracker with this ID. If no tracker matches, the reset below
            // still runs.
            for (var i = 0; i < questsTracking.Count; i++)
            {
                if (questsTracking[i].QuestId == qId)
                {
                    questsTracking.RemoveAt(i);
                    break;
                }
            }
            
            AnimationInteger(animActionId, -1, true);
            
            // back to normal
            
            myTransform.position = normalRoutes[0].position;
            // The character is placed at the first route's waypoint with no rotation, and the
            // animation is set back to none.
            myTransform.rotation = Quaternion.identity;
            
            navMeshAgent.speed = moveSpeed;
            
            Debug.Log("Npc " + myNpcLogicData.GetNpcId + " removed a quest tracker.");
            
            if (IsMultiplayer && !IsMasterClient)
            {
                return;
            }
            
            // Only the master client turns the agent back on. Other clients keep it off, as
            // PrepareNpc left it.
            navMeshAgent.enabled = true;
        }
        
        /// <summary>
        /// The Pilot is marked as working on each reset once quest 1 is completed. The next
        /// Route_SetPath still overwrites this with the route's own flag.
        /// </summary>
        private void QuestSpecialCheck_Pilot()
        {
            if (GetNpcIdType == CharacterIds.Pilot)
            {
                if (gameManager.Quest_CheckIfHasQuestCompleted(1))
                {
                    Working_Set(true);
                }
            }
        }
        
        #endregion
        
        #region CHAT
        
        // On player interaction
        public NpcChatData ChatGetChatDataOnInteraction(NpcInteractionResult inter)
        {
            // Chat text for a player interaction comes straight from the logic data.
            return myNpcLogicData.GetTextBasedOnInteraction(inter);
        }
        
        
        /// <summary>
        /// Stops the character, turns it toward the player, hides the working item and sets the
        /// move animation to idle. HandleNormalRoutes then only rotates while inChatWithPlayer is
        /// true.
        /// </summary>
        public void ChatStartWithPlayer(Vector3 rotateTo, bool castOnline)
        {
            inChatWithPlayer = true;
            navMeshAgent.speed = 0;
            
            SetTargetToRotateTo(true, rotateTo);
            WorkingItemToggle(false, true);
            
            AnimationFloat(animMoveSpeed, 0);
            
            if (IsMultiplayer && castOnline)
            {
                _multiplayerHelperNpc.Sync_ChatStarWithPlayer(rotateTo);
            }
        }
        
        /// <summary>
        /// Clears both chat flags and the facing target and sets speed back to moveSpeed. It also
        /// clears workingAnimation, so the working animation can play again at the next arrival.
        /// </summary>
        public void ChatEnd(bool castOnline = true)
        {
            ResetAnimationToPlay();
            
            workingAnimation = false;
            
            SetTargetToRotateTo(false, Vector3.zero);
            
            navMeshAgent.speed = moveSpeed;
            inChatWithPlayer = false;
            inChatWithNpc = false;
            
            if (IsMultiplayer && castOnline)
            {
                _multiplayerHelperNpc.Sync_ChatEnd();
            }
        }
        

        /// <summary>
        /// Starts a 4-second chat and a 10 to 19 second cooldown. Random.Range(6, 11) gives 6 to
        /// 10; 9 and 10 become animation 0, so 0 comes up two times in five. The animation itself
        /// is not sent; Sync_ChatStarWithNpc sends the chat start instead.
        /// </summary>
        public void ChatStartWithAnotherNpc(Vector3 rotateTo, bool castOnline)
        {
            chatWithAnotherNpcTimer = 4;
            navMeshAgent.speed = 0;

            inChatWithNpc = true;
            SetTargetToRotateTo(true, rotateTo);
            
            noChatForSomeTime = Random.Range(10, 20);

            var randomAnim = Random.Range(6, 11);
            SendAnimationToPlay(randomAnim > 8 ? 0 : randomAnim, false, false);
            
            WorkingItemToggle(false, true);
            
            AnimationFloat(animMoveSpeed, 0);
            
            if (IsMultiplayer && castOnline)
            {
                _multiplayerHelperNpc.Sync_ChatStarWithNpc(rotateTo);
            }
        }
        
        #endregion
        
        #region GRAPHICS

        /// <summary>
        /// A temporary face runs for its 3 seconds with blinking paused, then goes back to Normal.
        /// Blinking alternates 0.2 seconds with eyes closed and 2 to 4 seconds open, because the
        /// int Random.Range excludes 5.
        /// </summary>
        private void HandleBlinkingAnimation()
        {
            if (faceTemporaryTimer > 0)
            {
                faceTemporaryTimer -= Time.deltaTime;

                if (faceTemporaryTimer <= 0)
                {
                    ChangeFaceGraphic(FaceTextureOrder.Normal);
                }
                
                // while temporary, we dont want to blink
                return;
            }
            
            if (!blinkingEnabled) return;

            blinkingTimer -= Time.deltaTime;
            
            if (blinkingTimer <= 0)
            {
                if (blinkOrder == FaceTextureOrder.Normal)
                {
                    blinkOrder = FaceTextureOrder.Closed;
                    blinkingTimer = 0.2f;
                }
                else
                {
                    blinkOrder = FaceTextureOrder.Normal;
                    blinkingTimer = Random.Range(2, 5);
                }

                ChangeFaceGraphic(blinkOrder);
            }
        }

        /// <summary>
        /// Sets the value locally only. Every client works out move speed for itself.
        /// </summary>
        public void AnimationFloat(int animId, float animFloat)
        {
            myAnimator.SetFloat(animId, animFloat);
        }

        // Used to set a temporary selected animation
        public void AnimationInteger(int animId, int animInt, bool castOnline)
        {
            // This sets the value locally. castOnline decides whether it is also sent to other
            // clients.
            myAnimator.SetInteger(animId, animInt);

            if (IsMultiplayer && castOnline)
            {
                _multiplayerHelperNpc.Sync_AnimationInteger(animId, animInt);
            }
        }

        /// <summary>
        /// Accessing renderer.material gives this renderer its own material copy, so the face
        /// change affects only this character.
        /// </summary>
        private void ChangeFaceGraphic(FaceTextureOrder textureOrder)
        {
            faceRenderer.material.SetTexture(ShaderBaseMap, faceTextures[(int)textureOrder]);
        }

        /// <summary>
        /// Each call also picks a new play speed from 0.8 to 1.2. With triggerOnce, any pending
        /// reset is cancelled and a new one is scheduled 2 seconds later, so the last call decides
        /// when the animation clears.
        /// </summary>
        public void SendAnimationToPlay(int animId, bool triggerOnce, bool castOnline)
        {
            AnimationInteger(animActionId, animId, castOnline);
            AnimationFloat(animActionSpeed, Random.Range(0.8f, 1.2f));
            
            if (!triggerOnce) return;
            
            CancelInvoke(nameof(ResetAnimationToPlay));
            Invoke(nameof(ResetAnimationToPlay), 2);
        }

        /// <summary>
        /// Sets the action back to none (-1) and always sends it to other clients.
        /// </summary>
        private void ResetAnimationToPlay()
        {
            AnimationInteger(animActionId, -1, true);
        }

        /// <summary>
        /// None is ignored. Any other face shows for 3 seconds before HandleBlinkingAnimation
        /// brings back Normal.
        /// </summary>
        public void ChangeFaceTemporary(FaceTextureOrder textureOrder)
        {
            if (textureOrder == FaceTextureOrder.None)
            {
                return;
            }
            
            ChangeFaceGraphic(textureOrder);
            faceTemporaryTimer = 3;
        }

        // Not using Animator param for this, since like this we can make multiple NPCs working items only - shovel, etc
        public void WorkingItemToggle(bool toggle, bool castOnline)
        {
            // HandleWorkingRoutes calls this every frame. The early return stops repeated
            // SetActive calls and network sends when nothing changed.
            if (lastWorkingItemToggle == toggle) return;

            lastWorkingItemToggle = toggle;
            
            if (itemWhenWorking != null)
            {
                itemWhenWorking.SetActive(toggle);
            }

            if (itemWhenNotWorking != null)
            {
                itemWhenNotWorking.SetActive(!toggle);
            }

            if (IsMultiplayer && castOnline)
            {
                _multiplayerHelperNpc.Sync_WorkingItem(toggle);
            }
        }

        #endregion
        
        #region EVENTS

        /// <summary>
        /// Read by event code to see whether this character has already been used for the current
        /// event.
        /// </summary>
        public bool IsInteractedForEvent => _interactedForEvent;
        public void SetInteractedForEvent()
        {
            _interactedForEvent = true;
        }

        /// <summary>
        /// Saves where the character stood so ResetFromEvent can return it there. For the married
        /// character, it saves the married spawn point instead. The teleport happens with the agent
        /// off, and the destination is then set to the new spot so the agent stays in place.
        /// </summary>
        public void MoveForEvent(Vector3 newPos, Quaternion rot, int animId)
        {
            SetNavMeshTarget(null);
            
            _lastPositionBeforeEvent = myTransform.position;

            if (gameManager.GetSavedDataPlayer.GetMarriedToNpc == myNpcLogicData.GetNpcId)
            {
                _lastPositionBeforeEvent = gameManager.GetMarriedNpcSpawnPoint.position;
            }
            
            navMeshAgent.enabled = false;
            
            myTransform.position = newPos;
            myTransform.rotation = rot;
            
            navMeshAgent.enabled = true;
            
            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.SetDestination(newPos);
            }
            
            SendAnimationToPlay(animId, false, true);
        }
        
        /// <summary>
        /// The flag makes HandleNormalRoutes only turn toward the event. Animation 7 plays except
        /// for the Beggar during a running wedding event.
        /// </summary>
        public void SetNpcToLookToEvent(Vector3 direction)
        {
            _lookToFinalEventPosition = true;
            
            SetTargetToRotateTo(true, direction);
            
            if (GameEventsManager.Instance.IsEventRunning && GameEventsManager.Instance.GetGameEventOfTheDay != null && GameEventsManager.Instance.GetGameEventOfTheDay.EventType == GameEventType.Event_Wedding && myNpcLogicData.GetNpcId == CharacterIds.Beggar)
            {
                return;
            }
            
            SendAnimationToPlay(7, false, true);
        }

        /// <summary>
        /// Clears the event flags, moves back to the saved position with the agent off, and stops
        /// facing a target. It then reruns the marriage check, which moves the married character to
        /// its spawn point again.
        /// </summary>
        public void ResetFromEvent()
        {
            // back to normal
            SendAnimationToPlay(-1, false, true);

            _lookToFinalEventPosition = false;
            _interactedForEvent = false;
                
            navMeshAgent.enabled = false;
            myTransform.position = _lastPositionBeforeEvent;
            navMeshAgent.enabled = true;

            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.SetDestination(_lastPositionBeforeEvent);
            }
            
            SetTargetToRotateTo(false, Vector3.zero);
            
            CheckIfMarried();
        }
        
        #endregion
        
    }
}
