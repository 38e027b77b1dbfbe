/*
 * Drives one pooled beach-tourist NPC: its NavMesh movement, its daily visit, its shopping and
 * beach-place choices, and its randomized look. Each frame, Update runs HandleAI, a state machine
 * keyed on touristAction that reacts when the agent comes within wpMinDistance of wpDestination,
 * then runs the face-blink loop. Most state changes take a castOnline flag: when it is true in
 * multiplayer, the change is sent through GameManager with a behaviour id. Other clients receive
 * it through the GameManager events subscribed in OnEnable and replay it with castOnline false, so
 * nothing is sent twice. The pooling code must call PrepareAndSetup before SetTouristToIsland,
 * since that sets the id and home spawn.
 */
using System;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

namespace MyScripts.GameDesign.Tourists
{
    public class TouristController : JokerBehaviour
    {
        /// <summary>
        /// Cached shader property id for the face material's base texture, so ChangeFaceGraphic
        /// does not look up the name on every swap.
        /// </summary>
        private static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");

        [Header("======== DEBUG")]
        [Tooltip("Make the tourist force to search a beach place (run time only)")]
        [SerializeField] private bool debugSearchBeachPlace;
        [Tooltip("Make the tourist force to go to first waypoint(run time only)")]
        [SerializeField] private bool debugForceFirstWaypoint;
        [Tooltip("If set to true, it will always buy an item after inspecting")]
        [SerializeField] private bool debugForceBuyItem;
        [Tooltip("Show extra logs about this tourist.")]
        [SerializeField] private bool debugShowExtraLogs;
        [Header("======== EXCLUSIVE TO EVENTS")]
        [Tooltip("If this tourists will be used for a single event, created by the prefab there.")]
        [SerializeField] private bool _touristForEventsOnly;
        [Tooltip("In case this tourist needs to animate during an event.")]
        [SerializeField] private int _eventsAnimId = -1;
        [Header("======== SETUP")]
        [Tooltip("It will be auto set.")]
        [SerializeField, ReadOnly] private string _myTouristName;
        [Tooltip("Gender set manually.")]
        [SerializeField] private int _gender;
        [Tooltip("Generated when first created by the pooling system.")]
        [SerializeField, ReadOnly] private int _touristId;
        [Tooltip("Can this npc move?")]
        [SerializeField, ReadOnly] private bool isControllable;
        [Tooltip("What is the current action of this tourist?")]
        [SerializeField, ReadOnly] private TouristAction touristAction;
        [Tooltip("What time should the NPC arrive.")]
        [SerializeField, ReadOnly] private float _timeArriving;
        [Tooltip("What time should the NPC go back home.")]
        [SerializeField, ReadOnly] private float timeToGoBackHome;
        [Tooltip("If the tourist becomes bored, he/she can go home sooner.")]
        [SerializeField, ReadOnly] private float boredomLevel;
        [Tooltip("How fast should the boredom level increase?")]
        [SerializeField, Range(0.1f, 2f)] private float boredIncreaseFactor = 0.5f;

        [Header("======== SHOPPING")]
        [Tooltip("If there is a shop to go, it will be set here.")]
        [SerializeField, ReadOnly] private PropComponentShop propShopTarget;
        [Tooltip("Minimum chance of buying an item, 0 to 100%. Decoration factors can increase this value.")]
        [SerializeField, Range(1, 100)] private float shopMinChanceToBuy = 5; 
        [Tooltip("Max chance of buying an item, 0 to 100%. Decoration factors will NOT IMPACT this value.")]
        [SerializeField, Range(1, 100)] private float shopMaxChanceToBuy = 90;
        /// <summary>
        /// Decoration bonus read from the target shop at each buy roll and added to
        /// shopMinChanceToBuy before the cap at shopMaxChanceToBuy.
        /// </summary>
        [Tooltip("This value will change based on the decorations this tourist will find while shopping.")]
        [SerializeField, ReadOnly] private float shopChanceToBuyFactor;
        [Tooltip("Minimum amount of items that a tourist can buy.")]
        [SerializeField, Range(1, 10)] private int shopMinQtyToBuy = 1;
        [Tooltip("Maximum amount of items that a tourist can buy.")]
        [SerializeField, Range(1, 10)] private int shopMaxQtyToBuy = 5;
        [Tooltip("Each given timer here the tourist will try to buy the item, with a random factor.")]
        [SerializeField] private float shopInspectBuyingTimer = 3f;
        [Tooltip("Works with the buying timer.")]
        [SerializeField, ReadOnly] private float shopCurrentInspectTimer;
        [Tooltip("After checking a store, this tourist will not want to go back for a given time.")]
        [SerializeField, ReadOnly] private float shopWaitToBuyAgain;
        [Tooltip("After checking a store, this tourist will not want to go back for a given time.")]
        [SerializeField] private float shopWaitToBuyAgainTimer = 10f;
        
        [Header("======== BEACH PLACES")]
        [Tooltip("Options of places to go to relax.")]
        [SerializeField, ReadOnly] private  TouristBeachPlace[] beachPlacesToGo;
        [Tooltip("ID in the array of beach places.")]
        [SerializeField, ReadOnly] private int beachPlaceId;
        
        [Header("======== PATHFINDING")]
        [SerializeField] private NavMeshAgent navMeshAgent;
        [Tooltip("Speed that we want.")]
        [SerializeField] private float desiredSpeed;
        [Tooltip("Max moving speed.")]
        [SerializeField] private float maxVelocity = 1f;
        [Tooltip("Max distance to search for waypoints on X and Z position (here Y = Z).")]
        [SerializeField] private Vector2 wpMaxDistance;
        [Tooltip("Original spawn place, where this npc should go back to.")]
        [SerializeField, ReadOnly] private Vector3 homePosition;
        [Tooltip("Place that this tourist will go before trying to find something to do.")]
        [SerializeField, ReadOnly] private Vector3 touristInitialDestination;
        [Tooltip("Current destination waypoint.")]
        [SerializeField, ReadOnly] private Vector3 wpDestination; 
        [Header("======== WAYPOINTS")]
        [Tooltip("Minimum time to change waypoint. If it is too low, it may increase performance. Called in Start.")]
        [SerializeField, Range(1f, 20f)] private float minTimeToChangeWp = 10f;
        [Tooltip("Maximum time to change waypoint. If it is too low, it may increase performance. Called in Start.")]
        [SerializeField, Range(1f, 20f)] private float maxTimeToChangeWp = 30f;
        [Tooltip("How long should the npc stay in the same position.")]
        [SerializeField, ReadOnly] private float wpTimerToChange;
        [Tooltip("Min distance to consider to move the NPC to another place and change behaviour or graphics.")]
        [SerializeField] private float wpMinDistance = 1.5f;
        [SerializeField, ReadOnly] private float myVelocity;
        [SerializeField, ReadOnly] private float wpDistance;
        /// <summary>
        /// Multiplier from agent velocity to the animator's MoveSpeed; with the default 2, a
        /// velocity of 0.5 gives MoveSpeed 1.
        /// </summary>
        [SerializeField] private float animationFixSpeed = 2f;
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");
        private readonly int animAction = Animator.StringToHash("ActionId");
        /// <summary>
        /// Local Y lift given to the graphics on a sidewalk road piece; other road pieces get half,
        /// for example 0.075 with the default 0.15.
        /// </summary>
        [SerializeField] private float groundPosYFix = 0.15f;
        /// <summary>
        /// Offset added to the position before the downward ground raycast, so the ray starts above
        /// the feet.
        /// </summary>
        [SerializeField] private Vector3 groundDampFix = new Vector3(0f, 0.5f, 0f);

        [Header("======== UI")]
        [SerializeField] private GameObject uiCanvas;
        [SerializeField] private TextMeshProUGUI uiInfo;
        [SerializeField] private GameObject uiWaitingVendor;

        [Header("======== GRAPHICS")] 
        [SerializeField]private GameObject graphicsRoot;
        [SerializeField] private SkinnedMeshRenderer faceRenderer;
        [SerializeField] private SkinnedMeshRenderer graphics_Body;
        [SerializeField] private SkinnedMeshRenderer graphics_Shirt;
        [Tooltip("Hats can have first array entry as null / empty.")]
        [SerializeField] private GameObject[] graphics_Hat;
        [Tooltip("Glasses can have first array entry as null / empty.")]
        [SerializeField] private GameObject[] graphics_Glasses;
        [SerializeField] private SkinnedMeshRenderer[] graphics_Hair;
        [Tooltip("Glasses can have first array entry as null / empty.")]
        [SerializeField] private SkinnedMeshRenderer[] graphics_Beard;
        [SerializeField] private GameObject[] graphics_MiscObjects;
        [SerializeField] private Texture[] randomSkins;
        [SerializeField] private Texture[] randomShirts;
        [SerializeField] private Texture[] randomHair;
        [Tooltip("Order should be the same for all NPCs, check enum ")]
        [SerializeField] private Texture[] faceTextures;
        [SerializeField] private bool blinkingEnabled;
        [SerializeField] private GameObject _iconForWandering;
        [SerializeField] private GameObject _iconForWaitingToBuy;
        [SerializeField, ReadOnly] private float blinkingTimer;
        /// <summary>
        /// Face state of the blink cycle, toggled between Normal and Closed in
        /// HandleBlinkingAnimation.
        /// </summary>
        [SerializeField, ReadOnly] private FaceTextureOrder blinkOrder;
        /// <summary>
        /// Chosen texture indices, kept so ChangeClothesBasedOnSeason can reapply them to the
        /// summer or winter meshes when the season changes.
        /// </summary>
        [SerializeField, ReadOnly] private int _bodySkinChosen;
        [SerializeField, ReadOnly] private int _bodyClothesTexChosen;
        private Transform myTransform;
        private Animator myAnimator;
        /// <summary>
        /// When above zero it pauses blinking; when it runs out, the face returns to Normal.
        /// </summary>
        private float faceTemporaryTimer;
        /// <summary>
        /// Ensures appearance is randomized once per instance, so a pooled tourist keeps its look
        /// across visits.
        /// </summary>
        private bool visualRandomized;
        
        [Header("======== GRAPHICS WINTER")] 
        [SerializeField] private SkinnedMeshRenderer _graphics_BodyWinter;
        [SerializeField] private SkinnedMeshRenderer _graphics_ShirtWinter;
        [SerializeField] private Texture[] _randomShirtsWinter;
        
        [Header("======== FIX GRAPHICS")] 
        [Tooltip("What is considered a ground layer, so we can fix the graphics for NPC? The AI baking will not get.")]
        [SerializeField] private LayerMask groundLayersToFix;
        [SerializeField, ReadOnly] private float groundFixTimer;
        /// <summary>
        /// Instance id of the last ground collider handled by the ground fix, or -1 after a miss,
        /// so the road lookup runs only when the surface under the tourist changes.
        /// </summary>
        private int lastGroundCheckId;

        public int GetGender => _gender;
        public int GetTouristId => _touristId;
        public TouristAction GetTouristAction => touristAction; 
        public PropComponentShop GetPropShopTarget => propShopTarget;
        public float GetShopWaitToBuyAgain => shopWaitToBuyAgain;

        #region Built in

            /// <summary>
            /// Subscribes to the shared static GameManager events. Each handler filters by
            /// _touristId, since every tourist receives every broadcast.
            /// </summary>
            private void OnEnable()
            {
                GameManager.OnGameStateChange += OnGameStateChanged;
                GameManager.OnTouristNpcBehaviour += OnTouristBehaviour;
                GameManager.OnTouristNpcGoToBeach += OnTouristGoToBeach;
                GameManager.OnTouristNpcGoToShop += OnTouristGoToShop;
                GameManager.OnTouristNpcCancelShop += OnTouristCancelShop;
                GameManager.OnTouristNpcInspectItem += OnTouristInspectItem;
                GameManager.OnTouristNpcSetRndVisual += OnTouristSetRndVisual;
                GameManager.OnShopSoldItem += OnTouristBoughtItem;
            }
            /// <summary>
            /// Unsubscribes the handlers. This also happens when DisableTourist deactivates the
            /// object, so an inactive pooled tourist reacts to no events.
            /// </summary>
            private void OnDisable()
            {
                GameManager.OnGameStateChange -= OnGameStateChanged;
                GameManager.OnTouristNpcBehaviour -= OnTouristBehaviour;
                GameManager.OnTouristNpcGoToBeach -= OnTouristGoToBeach;
                GameManager.OnTouristNpcGoToShop -= OnTouristGoToShop;
                GameManager.OnTouristNpcCancelShop -= OnTouristCancelShop;
                GameManager.OnTouristNpcInspectItem -= OnTouristInspectItem;
                GameManager.OnTouristNpcSetRndVisual -= OnTouristSetRndVisual;
                GameManager.OnShopSoldItem -= OnTouristBoughtItem;
            }
            /// <summary>
            /// Event-only tourists are configured here once and then skip every movement and shop
            /// method, since those all return early on _touristForEventsOnly.
            /// </summary>
            private void Start()
            {
                uiInfo.text = "";
                GetReferences();
                if (_touristForEventsOnly)
                {
                    GameEventSet();
                }
            }
            /// <summary>
            /// Leaving the Playing state freezes tourists only in single player. In multiplayer
            /// isControllable is left as it is, so NPCs keep moving for connected players.
            /// </summary>
            private void OnGameStateChanged()
            {
                // just continue the tourist AI movements when the game state changes
                if (GameManager.Instance.GetGameState == GameState.Playing)
                {
                    isControllable = true;
                }
                else if (!IsMultiplayer) // online permanent behaviour for NPC
                {
                    isControllable = false;
                }
            }
            /// <summary>
            /// Called for every shop sale in the game. If the shop this tourist targets has no
            /// items left, the tourist stops waiting for it and looks for a beach place.
            /// </summary>
            private void OnTouristBoughtItem(int shopId)
            {
                if (propShopTarget == null)
                {
                    return;
                }
                // if the tourist has the same item already inspected
                if (propShopTarget.GetPropScript.GetOwnedIdOrSceneryId == shopId &&
                    propShopTarget.GetPropScript.GetOwnedSaveData.GetShopItemList.Count <= 0)
                {
                    SearchBeachPlace();
                }
            }
            /// <summary>
            /// Replays a state change sent by another client, always with castOnline false so it is
            /// not sent again. Ids map as 0 first waypoint, 1 go home, 2 disable, 4 relax, 5 wait
            /// for seller, 6 finish sale. Id 3 is sent on its own channel with a beach index, so it
            /// is not expected here.
            /// </summary>
            private void OnTouristBehaviour(int touristId, int behaviourId)
            {
                if (_touristId != touristId)
                {
                    return;
                }
                // A sale request (6) from a non-master client is handled only by the master
                // client, which then sells through FinishTheSale(false).
                if (behaviourId == 6 && !IsMasterClient)
                {
                    return;
                }
                switch (behaviourId)
                {
                    case 0:
                        SetFirstWaypoint(false);
                        break;
                    case 1:
                        SetHomeWaypoint(false);
                        break;
                    case 2:
                        DisableTourist(false);
                        break;
                    case 3:
                        Debug.LogError("TouristController ERROR: should not receive NPC behaviour here");
                        break;
                    case 4:
                        SetTouristToRelax(false);
                        break;
                    case 5:
                        SetWaitingForSeller(false);
                        break;
                    case 6:
                        FinishTheSale(false);
                        break;
                }
                
            }
            private void OnTouristGoToBeach(int touristId, int behaviourId, int beachId)
            {
                if (_touristId != touristId)
                {
                    return;
                }
                // The beach index is an index into beachPlacesToGo; with castOnline false the
                // receiver does not send it back out.
                if (behaviourId == 3 && beachId >= 0)
                {
                    GoToDefinedBeachPlace(beachId, false);
                }
                else
                {
                    Debug.LogError("TouristController ERROR: should not receive NPC go to beach here");
                }
            }
            private void OnTouristGoToShop(int touristId, Vector3 shopLocation)
            {
                if (_touristId != touristId)
                {
                    return;
                }
                SetGoToShop(shopLocation, false);
            }
            private void OnTouristCancelShop(int touristId, Vector3 newDestination)
            {
                if (_touristId != touristId)
                {
                    return;
                }
                // forceRemove true also clears the customer entry on this client's copy of the
                // shop; the sender cleared its own copy when it ran CancelShopping.
                CancelShoppingDestination(newDestination, true);
            }
            private void OnTouristInspectItem(int touristId, Vector3 fixPos, Vector3 shopPos)
            {
                if (_touristId != touristId)
                {
                    return;
                }
                // Rotates and sets the inspect pose first, then warps the agent to the sender's
                // exact position, so both clients show the tourist on the same spot.
                SetInspectingItem(shopPos, false);
                navMeshAgent.Warp(fixPos);
            }
            private void OnTouristSetRndVisual(int touristId, string rndVisual)
            {
                if (_touristId != touristId)
                {
                    return;
                }
                // Parses the comma list built by RandomizeAppearance into the 8 appearance
                // indices. Missing or non-numeric entries fall back to 0; for example "2,1,0"
                // yields {2,1,0,0,0,0,0,0}.
                int[] rndArray = new int[8]; // length = 8!
                string[] visualRnd = rndVisual.Split(',');
                for (int i = 0; i < rndArray.Length; i++)
                {
                    try
                    {
                        rndArray[i] = int.Parse(visualRnd[i]);
                    }
                    catch
                    {
                        rndArray[i] = 0;
                    }
                }
                SetAppearance(rndArray);
            }
            private void Update()
            {
                // The AI runs before blinking; the blink loop does not depend on movement state.
                HandleAI();
                HandleBlinkingAnimation();
            }
            private void OnDrawGizmosSelected()
            {
                // Shows the current waypoint in the editor when the tourist is selected.
                Gizmos.DrawSphere(wpDestination, 0.3f);
            }

        #endregion

        /// <summary>
        /// Fills in only the references that are still null, so it is safe to call from both Start
        /// and PrepareAndSetup. Logs an error if no NavMeshAgent exists.
        /// </summary>
        private void GetReferences()
        {
            if (myTransform == null)
            {
                myTransform = GetComponent<Transform>();
            }
            if (myAnimator == null)
            {
                myAnimator = GetComponentInChildren<Animator>();
            }
            if (navMeshAgent == null)
            {
                navMeshAgent = GetComponent<NavMeshAgent>();
            }
            if (navMeshAgent == null)
            {
                Debug.LogError("TouristController ERROR: AI Navmesh not found!");
            }
            // ========beach places to go
            beachPlacesToGo = TouristManager.Instance.GetBeachPlacesAtPlayerHome;
            // Multiplayer tourists start controllable, matching OnGameStateChanged, which never
            // freezes them online.
            if (IsMultiplayer)
            {
                isControllable = true;
            }
        }
        /// <summary>
        /// Pool entry point. It stores the id used to filter all network events and the spawn point
        /// the tourist returns to when going home.
        /// </summary>
        public void PrepareAndSetup(int tId, Vector3 homeSpawn)
        {
            GetReferences();
            _touristId = tId;
            myTransform.position = homeSpawn;
            homePosition = homeSpawn;
        }
        /// <summary>
        /// Starts a new visit. The tourist is placed back at home, the visit time window is stored,
        /// and per-visit state is cleared before the first wander waypoint is chosen. Event-only
        /// tourists ignore it.
        /// </summary>
        public void SetTouristToIsland(Vector3 firstDestination, float timeToLeave, float timeToCome)
        {
            if (_touristForEventsOnly)
            {
                return;
            }
            if (debugShowExtraLogs)
            {
                Debug.Log("Tourist '" + name + "' set to island"); 
            }
            touristInitialDestination = firstDestination; 
            myTransform.position = homePosition;
            timeToGoBackHome = timeToLeave;
            _timeArriving = timeToCome;
            boredomLevel = 0;
            beachPlaceId = -1;
            ResetShopAsCustomer();
            shopCurrentInspectTimer = shopInspectBuyingTimer;
            UiCanvasToggle(false);
            // Called with castOnline false, so it is not sent as behaviour 0; each client runs its
            // own SetTouristToIsland.
            SetFirstWaypoint(false);
            isControllable = true;
            GraphicsToggle(true);
            // Applies the stored clothing indices for the current season before any randomization;
            // on the first visit these are still the defaults, 0.
            ChangeClothesBasedOnSeason();
            // Non-master clients never roll a look; they receive the master's indices through
            // OnTouristSetRndVisual.
            if (IsMultiplayer && !IsMasterClient)
            {
                return;
            }
            if (!visualRandomized)
            {
                visualRandomized = true;
                RandomizeAppearance();
            }
        }

        #region AI Movement
        
            /// <summary>
            /// Movement and animation update every client, but from the multiplayer guard onward
            /// only the master client (or single player) makes decisions. Arrival actions run
            /// first, then the visit-window check, then the wander or relax timer, then boredom.
            /// Uncontrollable or event tourists have their agent speed zeroed.
            /// </summary>
            private void HandleAI()
            {
                if (!isControllable || _touristForEventsOnly)
                {
                    navMeshAgent.speed = 0;
                    return;
                }
                // Ground fix runs every groundFixTimer seconds instead of every frame. It raycasts
                // down up to 2 units onto groundLayersToFix and lifts the graphics over road
                // pieces.
                groundFixTimer -= Time.deltaTime;
                if (groundFixTimer <= 0f)
                {
                    groundFixTimer = UnityEngine.Random.Range(1, 2);
                    if (Physics.Raycast(myTransform.position + groundDampFix, Vector3.up * -1, out var hitGround, 2f, groundLayersToFix))
                    { 
                        Debug.DrawRay(myTransform.position, -1 * hitGround.distance * Vector3.up, Color.red);
                        // Skipped while still on the same collider. A hit on a collider without
                        // PropComponentRoad leaves the current offset as it is.
                        if (hitGround.transform.GetInstanceID() != lastGroundCheckId)
                        {
                            lastGroundCheckId = hitGround.transform.GetInstanceID();
                            PropComponentRoad roadHit = hitGround.transform.GetComponent<PropComponentRoad>();
                            if (roadHit != null)
                            {
                                graphicsRoot.transform.localPosition = roadHit.IsSideWalk 
                                    ? new Vector3(0, groundPosYFix, 0)
                                    : new Vector3(0, groundPosYFix/2f, 0);
                            }
                        }
                    }
                    else
                    {
                        // With no ground hit, the offset is cleared and the cached id is reset, so
                        // the next road hit is handled again.
                        lastGroundCheckId = -1;
                        graphicsRoot.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }
                // The animator speed comes from the agent's real velocity, so remote clients
                // animate correctly even though they return before the decision logic.
                myVelocity = navMeshAgent.velocity.magnitude;
                myAnimator.SetFloat(animMoveSpeed, myVelocity * animationFixSpeed);
                wpDistance = Vector3.Distance(myTransform.position, wpDestination);
                // Applies the speed chosen on the previous frame; the branches below may change
                // desiredSpeed for the next one.
                navMeshAgent.speed = desiredSpeed;
                if (shopWaitToBuyAgain > 0)
                {
                    shopWaitToBuyAgain -= Time.deltaTime;
                }
                // Remote copies stop here and get every state change from the master through the
                // GameManager events.
                if (IsMultiplayer && !IsMasterClient)
                {
                    return;
                }
                // moves towards the waypoint position
                if (wpDistance > wpMinDistance)
                { // when it is far from the position
                    desiredSpeed = maxVelocity;
                }
                else 
                { // when it reached the waypoint position
                    // Arrival branch: what happens depends on the action the tourist was
                    // travelling for.
                    if (touristAction == TouristAction.GoingHome)
                    {
                        DisableTourist(true);
                    }
                    else if (touristAction == TouristAction.GoingToRelax)
                    {
                        SetTouristToRelax(true);
                    }
                    else if (touristAction == TouristAction.GoingToStore)
                    {
                        // The shop's customer destination is used only as a look-at target for the
                        // rotation; if the shop is gone, the tourist faces toward the world
                        // origin.
                        if (propShopTarget != null)
                        {
                            SetInspectingItem(propShopTarget.GetTouristDestination.position, true);
                        }
                        else
                        {
                            SetInspectingItem(Vector3.zero, true);
                        }
                    }
                    else if (touristAction == TouristAction.InspectingItem)
                    {
                        // Each time shopInspectBuyingTimer runs out, there is a buy roll.
                        // Meanwhile wpTimerToChange, started in SetGoToShop and not reset while
                        // inspecting, ends the visit to the shop when it expires.
                        shopCurrentInspectTimer -= Time.deltaTime;
                        if (shopCurrentInspectTimer <= 0f)
                        {
                            CheckIfItWillBuyAnItem();
                            // Returns before desiredSpeed is zeroed and before the checks below;
                            // the next frame resumes normally.
                            return;
                        }
                        else // random search for place after inspection
                        {
                            wpTimerToChange -= Time.deltaTime;
                            if (wpTimerToChange <= 0f)
                            { 
                                SearchBeachPlace();
                            }
                        }
                    }
                    else if (touristAction == TouristAction.WaitingForSeller)
                    {
                        // The same wpTimerToChange limits how long the tourist waits for a seller
                        // before going to a beach place.
                        wpTimerToChange -= Time.deltaTime;
                        if (wpTimerToChange <= 0f)
                        {
                            SearchBeachPlace(); 
                        }
                    }
                    desiredSpeed = 0;
                }
                if (touristAction == TouristAction.GoingHome)
                {
                    return;
                }
                // Outside the window [_timeArriving, timeToGoBackHome) the tourist heads home. For
                // example, with arrival 8 and leave 18, a current time of 18 sends it home.
                if (GameManager.Instance.GetCurrentTime < _timeArriving || GameManager.Instance.GetCurrentTime >= timeToGoBackHome)
                {
                    SetHomeWaypoint(true);
                    return;
                }
                // Only wandering and relaxing tourists pick a new target on a timer; the shop
                // states are driven by the arrival branch above.
                if (touristAction != TouristAction.WalkingRandomly && touristAction != TouristAction.Relaxing)
                {
                    return;
                }
                if (touristAction == TouristAction.WalkingRandomly || touristAction == TouristAction.Relaxing)
                {
                    wpTimerToChange -= Time.deltaTime;
                    if (wpTimerToChange <= 0f)
                    {
                        // When the timer expires, a pending shop target takes priority over a new
                        // beach place.
                        if (propShopTarget == null)
                        {
                            SearchBeachPlace();
                        }
                        else
                        {
                            SetGoToShop(propShopTarget.GetTouristDestination.position, true);
                        }
                    }
                }
                
                // for testing only
                if (debugSearchBeachPlace)
                {
                    debugSearchBeachPlace = false;
                    SearchBeachPlace();
                }

                if (debugForceFirstWaypoint)
                {
                    debugForceFirstWaypoint = false;
                    SetFirstWaypoint(true);
                }
                
                if (touristAction != TouristAction.WalkingRandomly)
                {
                    return;
                }
                // Boredom grows per frame, not per second, so it rises faster at higher frame
                // rates. With factor 0.5 and time scale 1, it reaches 99 after 198 frames.
                boredomLevel += GameManager.Instance.GetGameTimeScale * boredIncreaseFactor;
                if (boredomLevel >= 99)
                {
                    SetHomeWaypoint(true);
                }
            }
            /// <summary>
            /// Picks a random wander point near touristInitialDestination after releasing any shop
            /// and beach place and restoring the graphics parent. Outside the visit window it goes
            /// home instead.
            /// </summary>
            private void SetFirstWaypoint(bool castOnline)
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (GameManager.Instance.GetCurrentTime < _timeArriving || GameManager.Instance.GetCurrentTime >= timeToGoBackHome)
                {
                    SetHomeWaypoint(castOnline);
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' set to first waypoint");
                }
                ResetShopAsCustomer();
                ResetGraphicsPositions();
                ResetBeachPlace();
                touristAction = TouristAction.WalkingRandomly;
                // X is spread ±wpMaxDistance.x. Z is offset between -0.2 and -wpMaxDistance.y, so
                // with y = 4 the point lies 0.2 to 4 units toward negative Z from the initial
                // destination.
                float xRnd = UnityEngine.Random.Range(-wpMaxDistance.x, wpMaxDistance.x) + touristInitialDestination.x;
                float zRnd = UnityEngine.Random.Range(-0.2f, -wpMaxDistance.y) + touristInitialDestination.z;
                wpDestination = new Vector3(xRnd, touristInitialDestination.y, zRnd);
                // How long the tourist wanders before HandleAI searches for a beach place or a
                // shop again.
                wpTimerToChange = UnityEngine.Random.Range(minTimeToChangeWp, maxTimeToChangeWp);
                navMeshAgent.SetDestination(wpDestination);
                desiredSpeed = maxVelocity;
                if (IsMultiplayer & castOnline)
                {
                    GameManager.Instance.Online_Tourist_NpcBehaviour(_touristId, 0, -1);
                }
            }
            /// <summary>
            /// Sends the tourist back to homePosition. Arrival there is handled in HandleAI by
            /// DisableTourist.
            /// </summary>
            private void SetHomeWaypoint(bool castOnline)
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' set to home waypoint");
                }
                ResetShopAsCustomer();
                ResetGraphicsPositions();
                ResetBeachPlace();
                touristAction = TouristAction.GoingHome;
                wpDestination = homePosition;
                navMeshAgent.SetDestination(wpDestination);
                desiredSpeed = maxVelocity;
                if (IsMultiplayer & castOnline)
                {
                    GameManager.Instance.Online_Tourist_NpcBehaviour(_touristId, 1, -1);
                }
            }
            /// <summary>
            /// Hides the graphics and deactivates the object, which runs OnDisable and unsubscribes
            /// it from all GameManager events. It then plays a VFX at the last position. Public so
            /// other code can remove a tourist directly.
            /// </summary>
            public void DisableTourist(bool castOnline)
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist: disabling tourist " + name);
                }
                GraphicsToggle(false);
                gameObject.SetActive(false);
                VfxSystem.Instance.CallVFx(3, myTransform.position, Quaternion.identity, false);
                if (IsMultiplayer & castOnline)
                {
                    GameManager.Instance.Online_Tourist_NpcBehaviour(_touristId, 2, -1);
                }
            }
            /// <summary>
            /// Tries each beach place in array order and takes the first that accepts this tourist
            /// id. In winter, and when none accept, it falls back to a random wander waypoint. The
            /// chosen state is always sent online.
            /// </summary>
            private void SearchBeachPlace()
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (GameManager.Instance.GetCurrentTime < _timeArriving || GameManager.Instance.GetCurrentTime >= timeToGoBackHome)
                {
                    SetHomeWaypoint(true);
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' searching for a beach place");
                }
                if (GameManager.Instance.GetCurrentSeason != Season.Winter)
                {
                    for (int i = 0; i < beachPlacesToGo.Length; i++)
                    {
                        if (beachPlacesToGo[i].TryToAddTouristIn(_touristId))
                        {
                            GoToDefinedBeachPlace(i, true);
                            return;
                        }
                    }
                }
                SetFirstWaypoint(true);
            }
            /// <summary>
            /// Frees any previously held place and shop, then walks to the chosen place.
            /// desiredSpeed is not set here; HandleAI sets it to maxVelocity while the place is out
            /// of range.
            /// </summary>
            private void GoToDefinedBeachPlace(int placeId, bool castOnline)
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' going to defined beach place");
                }
                // Must run before beachPlaceId is overwritten, or the old place would never be
                // released.
                ResetBeachPlace();
                ResetShopAsCustomer();
                ResetGraphicsPositions();
                beachPlaceId = placeId;
                wpDestination = beachPlacesToGo[beachPlaceId].transform.position;
                touristAction = TouristAction.GoingToRelax;
                navMeshAgent.SetDestination(wpDestination);
                wpTimerToChange = UnityEngine.Random.Range(minTimeToChangeWp, maxTimeToChangeWp);
                // go online
                if (IsMultiplayer & castOnline)
                {
                    GameManager.Instance.Online_Tourist_NpcBehaviour(_touristId, 3, beachPlaceId);
                }
            }
            /// <summary>
            /// On arrival at the beach place: shows the place's graphics, chooses the sitting pose
            /// from the place type, and parents graphicsRoot to the place's anchor. While relaxing,
            /// the tourist's visible body sits on the prop; ResetGraphicsPositions undoes the
            /// parenting.
            /// </summary>
            private void SetTouristToRelax(bool castOnline)
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (GameManager.Instance.GetCurrentTime < _timeArriving || GameManager.Instance.GetCurrentTime >= timeToGoBackHome)
                {
                    SetHomeWaypoint(castOnline);
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' set to relax");
                }
                beachPlacesToGo[beachPlaceId].GraphicsToggle(true);
                if (beachPlacesToGo[beachPlaceId].IsBeachChair)
                {
                    // A place that is neither a chair nor an umbrella keeps the animator's current
                    // action value.
                    myAnimator.SetInteger(animAction, (int) TouristAnimOrder.SitIn);
                }
                else if (beachPlacesToGo[beachPlaceId].IsUmbrella)
                {
                    myAnimator.SetInteger(animAction, (int) TouristAnimOrder.Sidle);
                }
                graphicsRoot.transform.SetParent(beachPlacesToGo[beachPlaceId].GetPositionForGraphics);
                graphicsRoot.transform.localPosition = Vector3.zero;
                graphicsRoot.transform.localRotation = Quaternion.identity;
                touristAction = TouristAction.Relaxing;
                // go online
                if (IsMultiplayer & castOnline)
                {
                    GameManager.Instance.Online_Tourist_NpcBehaviour(_touristId, 4, -1);
                }
            }
            /// <summary>
            /// Returns the held beach place to its pool and clears the index. An index beyond the
            /// array is logged and left set.
            /// </summary>
            private void ResetBeachPlace()
            {
                if (beachPlaceId == -1)
                {
                    return; // not set
                }
                if (beachPlacesToGo.Length <= beachPlaceId)
                {
                    Debug.LogError("TouristController ERROR: beach Places length is wrong, beachPlaceId: " + beachPlaceId);
                    return;
                }
                beachPlacesToGo[beachPlaceId].ResetPlace();
                beachPlaceId = -1;
            }
        
        #endregion

        #region Shoppings

            /// <summary>
            /// Only records the target; HandleAI sends the tourist there the next time its wander
            /// or relax timer runs out.
            /// </summary>
            public void SetShopDirection(PropComponentShop shopComp)
            {
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' set to shop direction");
                }
                propShopTarget = shopComp;
            }
            /// <summary>
            /// Heads to a point near the shop, with x offset by an integer from Random.Range(-1, 1)
            /// and z by up to ±0.5, so several customers do not stand on one spot. It also releases
            /// the beach place and restores the graphics parent.
            /// </summary>
            private void SetGoToShop(Vector3 shopLocation, bool castOnline)
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' set to go to shop");
                }
                touristAction = TouristAction.GoingToStore;
                Vector3 newTargetToGo = shopLocation;
                float xRnd = UnityEngine.Random.Range(-1, 1) + newTargetToGo.x;
                float zRnd = UnityEngine.Random.Range(-0.5f, 0.5f) + newTargetToGo.z;
                wpDestination = new Vector3(xRnd, newTargetToGo.y, zRnd);
                // Budget for the whole shop visit, covering walking, inspecting and waiting. For
                // example, with maxTimeToChangeWp 30 it is 30 to 90 seconds.
                wpTimerToChange =
                    UnityEngine.Random.Range(maxTimeToChangeWp, maxTimeToChangeWp * 3f);
                navMeshAgent.SetDestination(wpDestination);
                desiredSpeed = maxVelocity;
                ResetGraphicsPositions();
                ResetBeachPlace();
                if (IsMultiplayer & castOnline)
                {
                    // The shop location is sent, not the randomized point, so each client rolls
                    // its own offset near the shop.
                    GameManager.Instance.Online_Tourist_NpcToShop(_touristId, shopLocation);
                }
            }
            /// <summary>
            /// Tells the shop to drop this tourist as a customer before forgetting the target, and
            /// hides the waiting-for-vendor UI.
            /// </summary>
            private void ResetShopAsCustomer()
            {
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' reset as shop customer");
                }
                if (propShopTarget != null)
                {
                    propShopTarget.ResetTouristAsCustomer(_touristId);    
                }
                propShopTarget = null;
                UiWaitingVendor(false);
            }
            /// <summary>
            /// One buy roll. The chance is shopMinChanceToBuy plus the shop's decoration bonus,
            /// capped at shopMaxChanceToBuy. For example, 5 + 30 = 35, and Random.Range(0, 100)
            /// gives 0 to 99, so 35 of 100 values lead to waiting for a seller. A failed roll keeps
            /// the tourist inspecting.
            /// </summary>
            private void CheckIfItWillBuyAnItem()
            {
                shopCurrentInspectTimer = shopInspectBuyingTimer;
                if (propShopTarget != null)
                {
                    shopChanceToBuyFactor = propShopTarget.GetDecorationBonus;
                }
             
                float chanceToBuyFactor = shopMinChanceToBuy + shopChanceToBuyFactor;
                if (chanceToBuyFactor > shopMaxChanceToBuy)
                {
                    chanceToBuyFactor = shopMaxChanceToBuy;
                }
                if (UnityEngine.Random.Range(0, 100) < chanceToBuyFactor || debugForceBuyItem)
                {
                    SetWaitingForSeller(true);
                }
            }
            /// <summary>
            /// Marks the tourist as waiting and shows the vendor UI. When this client made the
            /// decision and the shop is open with a seller present, the sale completes immediately.
            /// If the shop is closed, the tourist stays waiting without sending anything, until
            /// wpTimerToChange runs out.
            /// </summary>
            private void SetWaitingForSeller(bool castOnline)
            {
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' set to waypoint for seller");
                }
                touristAction = TouristAction.WaitingForSeller;
                UiWaitingVendor(true);
                if (propShopTarget != null & castOnline) // server only here
                {
                    if (!propShopTarget.IsShopOpen)
                    {
                        return;
                    }
                    if (propShopTarget.HasSeller())
                    {
                        FinishTheSale(true);
                        return;
                    }
                }
                // go online
                if (IsMultiplayer & castOnline)
                {
                    GameManager.Instance.Online_Tourist_NpcBehaviour(_touristId, 5, -1);
                }
            }
            /// <summary>
            /// In multiplayer, a non-master client with castOnline only requests the sale as
            /// behaviour 6; the master, or a single-player game, sells. Since &amp; binds tighter
            /// than &amp;&amp;, the test reads as IsMultiplayer &amp;&amp; (!IsMasterClient &amp;
            /// castOnline).
            /// </summary>
            public void FinishTheSale(bool castOnline)
            {
                if (IsMultiplayer && !IsMasterClient & castOnline)
                {
                    GameManager.Instance.Online_Tourist_NpcBehaviour(_touristId, 6, -1);
                }
                else // Sell items if offline OR if is the master client.
                {
                    UiWaitingVendor(false);
                    if (propShopTarget == null)
                    {
                        Debug.Log("TouristController ERROR: no shop for tourist to buy item already set to buy...");
                        return;
                    }
                    // GameManager picks the quantity within the min and max range. The tourist
                    // then leaves for a beach place, and the cooldown stops it from returning at
                    // once.
                    GameManager.Instance.ShopSellItem(propShopTarget.GetPropScript, shopMinQtyToBuy, shopMaxQtyToBuy);
                    SearchBeachPlace();
                    shopWaitToBuyAgain = shopWaitToBuyAgainTimer;
                }
            }
            /// <summary>
            /// Public entry for cancelling a shop visit. It rolls a wander point the same way as
            /// SetFirstWaypoint, applies it locally, then sends the exact point so every client
            /// walks to the same place.
            /// </summary>
            public void CancelShopping(bool castOnline)
            {
                Debug.Log("Shopping canceled for tourist " + _touristId);
                // create a random position to go
                float xRnd = UnityEngine.Random.Range(-wpMaxDistance.x, wpMaxDistance.x) + touristInitialDestination.x;
                float zRnd = UnityEngine.Random.Range(-0.2f, -wpMaxDistance.y) + touristInitialDestination.z;
                Vector3 newDestination = new Vector3(xRnd, touristInitialDestination.y, zRnd);
                CancelShoppingDestination(newDestination, false);
                // go online
                if (IsMultiplayer & castOnline)
                {
                    GameManager.Instance.Online_Tourist_NpcCancelShopping(_touristId, newDestination);
                }
            }
            /// <summary>
            /// Drops the shop target and starts wandering to newDestination with a short timer of
            /// minTimeToChangeWp/5 to minTimeToChangeWp (2 to 10 s for 10). The buy cooldown also
            /// starts. The shop's customer entry is cleared only when forceRemove is true.
            /// </summary>
            private void CancelShoppingDestination(Vector3 newDestination, bool forceRemove)
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' canceled shop destination");
                }
                ResetBeachPlace();
                ResetGraphicsPositions();
                if (propShopTarget != null & forceRemove)
                {
                    propShopTarget.ResetTouristAsCustomer(_touristId);    
                }
                propShopTarget = null;
                UiWaitingVendor(false);
                wpDestination = newDestination;
                touristAction = TouristAction.WalkingRandomly;
                wpTimerToChange = UnityEngine.Random.Range(minTimeToChangeWp / 5f, minTimeToChangeWp);
                navMeshAgent.SetDestination(wpDestination);
                desiredSpeed = maxVelocity;
                shopWaitToBuyAgain = shopWaitToBuyAgainTimer;
            }
            /// <summary>
            /// Sets the inspect pose and turns the tourist toward the target point. In multiplayer
            /// it sends the current position too, so remote copies can warp to match.
            /// </summary>
            private void SetInspectingItem(Vector3 targetToRotate, bool castOnline)
            {
                if (_touristForEventsOnly)
                {
                    return;
                }
                if (debugShowExtraLogs)
                {
                    Debug.Log("Tourist '" + name + "' set to inspect item");
                }
                myAnimator.SetInteger(animAction, (int) TouristAnimOrder.MiscAction);
                touristAction = TouristAction.InspectingItem;
                Quaternion rotationNew = Quaternion.LookRotation((targetToRotate - myTransform.position).normalized);
                myTransform.rotation = rotationNew;
                // go online
                if (IsMultiplayer & castOnline)
                {
                    if (propShopTarget != null) // send fix position
                    {
                        GameManager.Instance.Online_Tourist_NpcInspectItem(_touristId, myTransform.position, propShopTarget.GetTouristDestination.position);
                    }
                    else // send 0
                    {
                        GameManager.Instance.Online_Tourist_NpcInspectItem(_touristId, myTransform.position, Vector3.zero);
                    }
                }
            }

        #endregion

        #region Graphics
            /// <summary>
            /// A pending temporary face takes priority; when its timer ends, the face returns to
            /// Normal. Otherwise, if enabled, the eyes close for 0.2 s and stay open for 2, 3 or 4
            /// s, since the integer Random.Range(2, 5) excludes 5.
            /// </summary>
            private void HandleBlinkingAnimation()
            {
                if (faceTemporaryTimer > 0f)
                {
                    faceTemporaryTimer -= Time.deltaTime;
                    if (faceTemporaryTimer <= 0f)
                    {
                        ChangeFaceGraphic(FaceTextureOrder.Normal);
                    }
                }
                else // blinking animation
                {
                    if (!blinkingEnabled)
                    {
                        return;
                    }
                    blinkingTimer -= Time.deltaTime;
                    if (blinkingTimer <= 0f)
                    {
                        if (blinkOrder == FaceTextureOrder.Normal)
                        {
                            blinkOrder = FaceTextureOrder.Closed;
                            blinkingTimer = 0.2f;
                        }
                        else
                        {
                            blinkOrder = FaceTextureOrder.Normal;
                            blinkingTimer = UnityEngine.Random.Range(2, 5);
                        }
                        ChangeFaceGraphic(blinkOrder);
                    }
                }
            }
            private void ChangeFaceGraphic(FaceTextureOrder textureOrder)
            {
                // faceTextures is indexed by the FaceTextureOrder value, so its order must match
                // that enum for every NPC prefab.
                faceRenderer.material.SetTexture(ShaderBaseMap, faceTextures[(int) textureOrder]);
            }
            /// <summary>
            /// Showing the name panel schedules it to close after 5 s. CancelInvoke first drops any
            /// earlier schedule, so toggling again restarts the 5 s.
            /// </summary>
            public void UiCanvasToggle(bool toggle)
            {
                if (toggle)
                {
                    CancelInvoke(nameof(UiCanvasClose));
                    Invoke(nameof(UiCanvasClose), 5);
                    _myTouristName = TouristManager.Instance.GetTouristNameById(_touristId);
                    uiInfo.text = _myTouristName;
                }
                uiCanvas.SetActive(toggle);
            }
            private void UiCanvasClose()
            {
                uiCanvas.SetActive(false);
            }
            /// <summary>
            /// Hiding the graphics also closes the name panel, so it does not float over an
            /// invisible tourist.
            /// </summary>
            private void GraphicsToggle(bool setValue)
            {
                graphicsRoot.SetActive(setValue);
                if (!setValue)
                {
                    UiCanvasClose();
                }
            }
            /// <summary>
            /// Rolls one index per appearance slot, sends the rolls as a comma list in multiplayer
            /// (event tourists excepted), then applies them locally. For example, {2,0,1,3,1,0,4,0}
            /// becomes "2,0,1,3,1,0,4,0".
            /// </summary>
            private void RandomizeAppearance()
            {
                int[] rndArray = new int[8]; // length = 8!
                rndArray[0] = UnityEngine.Random.Range(0, randomSkins.Length);
                rndArray[1] = UnityEngine.Random.Range(0, graphics_Hat.Length);
                rndArray[2] = UnityEngine.Random.Range(0, graphics_Glasses.Length);
                rndArray[3] = UnityEngine.Random.Range(0, randomHair.Length);
                rndArray[4] = UnityEngine.Random.Range(0, graphics_Hair.Length);
                rndArray[5] = UnityEngine.Random.Range(0, graphics_Beard.Length);
                rndArray[6] = UnityEngine.Random.Range(0, randomShirts.Length); 
                rndArray[7] = UnityEngine.Random.Range(0, graphics_MiscObjects.Length);
                if (IsMultiplayer && !_touristForEventsOnly)
                {
                    string rndVisual = "";
                    for (int i = 0; i < rndArray.Length; i++)
                    {
                        if (i == 0)
                        {
                            rndVisual = rndArray[i].ToString();
                        }
                        else
                        {
                            rndVisual = rndVisual + "," + rndArray[i];
                        }
                    }
                    GameManager.Instance.Online_Tourist_NpcRndVisual(_touristId, rndVisual);
                }
                SetAppearance(rndArray);
            }
            /// <summary>
            /// Applies the 8 indices: 0 skin, 1 hat, 2 glasses, 3 hair texture, 4 hair mesh, 5
            /// beard mesh, 6 shirt texture. A hat, glasses or beard index of 0 leaves that slot
            /// empty, because the first entry is meant to be none. One hair mesh is always shown
            /// when any exist. Every misc object is hidden.
            /// </summary>
            private void SetAppearance(int[] appearanceRndArray)
            {
                _bodySkinChosen = appearanceRndArray[0];
                _bodyClothesTexChosen = appearanceRndArray[6];
                ChangeClothesBasedOnSeason();
                // hat
                for (int i = 0; i < graphics_Hat.Length; i++)
                {
                    if (graphics_Hat[i] != null)
                    {
                        graphics_Hat[i].SetActive(false);
                    }
                }
                if (appearanceRndArray[1] > 0)
                {
                    graphics_Hat[appearanceRndArray[1]].SetActive(true);
                }
                // glasses
                for (int i = 0; i < graphics_Glasses.Length; i++)
                {
                    if (graphics_Glasses[i] != null)
                    {
                        graphics_Glasses[i].SetActive(false);
                    }
                }
                if (appearanceRndArray[2] > 0)
                {
                    graphics_Glasses[appearanceRndArray[2]].SetActive(true);
                }
                // hair
                for (int i = 0; i < graphics_Hair.Length; i++)
                {
                    if (graphics_Hair[i] != null)
                    {
                        graphics_Hair[i].gameObject.SetActive(false);
                        // Hair and beard share the same texture index into randomHair, so their
                        // colours match.
                        graphics_Hair[i].material.mainTexture = randomHair[appearanceRndArray[3]];
                    }
                }
                if (graphics_Hair.Length > 0)
                {
                    graphics_Hair[appearanceRndArray[4]].gameObject.SetActive(true);
                }
                // beard
                for (int i = 0; i < graphics_Beard.Length; i++)
                {
                    if (graphics_Beard[i] != null)
                    {
                        graphics_Beard[i].gameObject.SetActive(false);
                        graphics_Beard[i].material.mainTexture = randomHair[appearanceRndArray[3]];
                    }
                }
                if (graphics_Beard.Length > 0 && appearanceRndArray[5] > 0)
                {
                    graphics_Beard[appearanceRndArray[5]].gameObject.SetActive(true);
                }

                // misc obj
                for (int i = 0; i < graphics_MiscObjects.Length; i++)
                {
                    if (graphics_MiscObjects[i] != null)
                    {
                        graphics_MiscObjects[i].SetActive(false);
                    }
                }
            }
            /// <summary>
            /// Summer and winter use separate body and shirt meshes, and only one pair is active.
            /// The skin index is shared by both pairs. The shirt index selects from randomShirts or
            /// _randomShirtsWinter, so both arrays need an entry at every index that may be rolled.
            /// </summary>
            private void ChangeClothesBasedOnSeason()
            {
                // use winter outfits?
                if (GameManager.Instance.GetCurrentSeason != Season.Winter)
                {
                    graphics_Body.gameObject.SetActive(true);
                    graphics_Shirt.gameObject.SetActive(true);
                    _graphics_BodyWinter.gameObject.SetActive(false);
                    _graphics_ShirtWinter.gameObject.SetActive(false);
                    graphics_Body.material.mainTexture = randomSkins[_bodySkinChosen];
                    graphics_Shirt.material.mainTexture = randomShirts[_bodyClothesTexChosen];
                }
                else
                {
                    graphics_Body.gameObject.SetActive(false);
                    graphics_Shirt.gameObject.SetActive(false);
                    _graphics_BodyWinter.gameObject.SetActive(true);
                    _graphics_ShirtWinter.gameObject.SetActive(true);
                    _graphics_BodyWinter.material.mainTexture = randomSkins[_bodySkinChosen];
                    _graphics_ShirtWinter.material.mainTexture = _randomShirtsWinter[_bodyClothesTexChosen];
                }
            }
            /// <summary>
            /// Clears the animator action and moves graphicsRoot back under the tourist at zero
            /// offset, undoing the parenting done in SetTouristToRelax. This also clears the
            /// ground-fix lift until that changes it again.
            /// </summary>
            private void ResetGraphicsPositions()
            {
                myAnimator.SetInteger(animAction, -1);
                graphicsRoot.transform.SetParent(myTransform);
                graphicsRoot.transform.localPosition = Vector3.zero;
                graphicsRoot.transform.localRotation = Quaternion.identity;
            }  
            /// <summary>
            /// The waiting state swaps the wandering icon for the waiting-to-buy icon, and back.
            /// </summary>
            private void UiWaitingVendor(bool toggle)
            {
                uiWaitingVendor.SetActive(toggle);
                UiSetIconForWaitToBuy(toggle);
            }
            private void UiSetIconForWaitToBuy(bool toggle)
            {
                _iconForWandering.SetActive(!toggle);
                _iconForWaitingToBuy.SetActive(toggle);
            }

        #endregion

        #region Events

            /// <summary>
            /// Setup for tourists placed only for an event: marks the look as randomized so a later
            /// SetTouristToIsland cannot reroll it, hides the UI, and plays the optional event
            /// animation.
            /// </summary>
            private void GameEventSet()
            {
                visualRandomized = true;
                touristAction = TouristAction.EnjoyingEvent;
                UiCanvasClose();
                UiWaitingVendor(false);
                RandomizeAppearance();
                if (_eventsAnimId >= 0)
                {
                    myAnimator.SetInteger(animAction, _eventsAnimId);
                }
            }

            /// <summary>
            /// Clears the event animation and turns the tourist to face the target on the
            /// horizontal plane only. Slerp clamps its t of 100 to 1, so the new rotation is
            /// applied in one step, and Euler keeps only the yaw.
            /// </summary>
            public void GameEventChange(Vector3 targetToLook)
            {
                myAnimator.SetInteger(animAction, -1);
                Quaternion rotationNew = Quaternion.LookRotation((targetToLook - myTransform.position).normalized);
                Quaternion currentRotation = myTransform.rotation;
                currentRotation = Quaternion.Slerp(currentRotation, rotationNew, 100);
                currentRotation = Quaternion.Euler(0f, currentRotation.eulerAngles.y, 0f);
                myTransform.rotation = currentRotation;
            }

        #endregion
    }
    
}
