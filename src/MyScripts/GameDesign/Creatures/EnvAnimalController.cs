/*
 * Drives one ambient animal handed out by a CreaturesManager. SetupEnvAnimal stores the player,
 * the final destination, the despawn distance and the manager, reruns Start, and for flyers starts
 * the follow and landing logic. Each frame, Update despawns the animal if it has no player, is too
 * far from the player or has reached its destination. It then steers ground animals along the
 * NavMesh in move and hold cycles and runs face blinking. LateUpdate moves flyers by translating
 * along their forward axis, either circling, heading for the player or destination, or landing on
 * a collider found around the player. A landing spot's GameObject stays hidden while used, and
 * DisableMyself frees it, reports the animal id to the manager and deactivates the animal.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.AI;

namespace MyScripts.GameDesign.Creatures 
{
    public class EnvAnimalController : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private EnvAnimalId animalId;
        [Tooltip("Can this animal fly?")]
        [SerializeField] private bool isFlying = false;
        [Tooltip("Can this animal move?")]
        [SerializeField][ReadOnly] private bool isControllable;

        [Header("======== CUSTOM - FROG")]
        [SerializeField] private bool ableToMove = true;
        [Header("======== CUSTOM - INSECTS")]
        [SerializeField] private bool _flyWhileWalk = false;
        [SerializeField] private Vector3 _heightToFly = new Vector3(0f, 0.5f, 0f);
        [SerializeField] private Transform _bodyToMove = null;
        [SerializeField] private ItemData _insectAsItem = null;
        /// <summary>
        /// Layers searched around the player for colliders a bird can land on.
        /// </summary>
        [SerializeField] private LayerMask birdsLayersToLand;
        [Header("======== CUSTOM - ALL BIRDS")]
        [SerializeField] private float birdRadiusSearchLand = 50f;
        /// <summary>
        /// Animator blend value eased toward 1 while gliding and toward 0 otherwise.
        /// </summary>
        [SerializeField][ReadOnly] private float birdFlapping = 0f;
        /// <summary>
        /// Counts down to toggling birdGliding, and is reset to an int from Random.Range(1, 4),
        /// that is 1, 2 or 3 seconds.
        /// </summary>
        [SerializeField][ReadOnly] private float birdFlapTimerChange = 0f;
        [SerializeField][ReadOnly] private bool birdGliding = false;
        /// <summary>
        /// Set at setup so a flyer first steers toward the player. It turns false once the player
        /// is more than 5 units inside maxDistFromPlayer, and stays false until the next setup.
        /// </summary>
        [SerializeField][ReadOnly] private bool followPlayer = false;
        /// <summary>
        /// Switched off while a bird lands, and switched back on with a delay when it flies away.
        /// </summary>
        [SerializeField] private MoveToHeight birdsMoveToHeight = null;
        /// <summary>
        /// While positive, the bird yaws at flyRotateAroundSpeed instead of steering. Seagulls get
        /// 30 to 49 seconds at setup.
        /// </summary>
        [SerializeField] [ReadOnly] private float seagullCircleFlyTimer = 0f;
        [Header("======== CUSTOM - SEAGULLS")]
        [SerializeField] private float flyRotateAroundSpeed = 10f;
        [Header("======== CUSTOM - BIRDS LANDING/FLY")]
        [Tooltip("Can this bird land on props?")]
        [SerializeField] private bool birdCanLand = false;
        /// <summary>
        /// True from the moment a landing spot is chosen until BirdsFlyAway. It switches LateUpdate
        /// into approach or landed mode.
        /// </summary>
        [SerializeField] [ReadOnly] private bool birdWillLand = false;
        [SerializeField] [ReadOnly] private Vector3 birdPlaceToLandPos = Vector3.zero;
        [SerializeField] [ReadOnly] private Quaternion birdPlaceToLandRot = Quaternion.identity;
        [Tooltip("Timer to check if it can search for a place to land, in case it can.")]
        [SerializeField] private float birdLandCheckTimer = 4f;
        [Tooltip("Max timer that a bird will stay in the position landed.")]
        [SerializeField] private float birdsLandedStayTimer = 10f;
        [Tooltip("Minimum distance to trigger the landing animation.")]
        [SerializeField] private float birdMinLandDist = 3f;
        [SerializeField] [ReadOnly] private float birdsLandedTimer = 0f;
        [Tooltip("Timer to make bird animate and fly away.")]
        [SerializeField] private float birdsPrepareFlyAwayTimer = 1f;
        /// <summary>
        /// GameObject of the chosen landing collider. It is deactivated while occupied, and
        /// BirdsCleanLandPlace reactivates it.
        /// </summary>
        [SerializeField] [ReadOnly] private GameObject placeLandedByBird = null;
        private readonly int animBirdLanded = Animator.StringToHash("BirdLanded");
        private float birdTimerCheckingToLand;
        
        [Header("======== PATHFINDING")]
        [SerializeField] private NavMeshAgent navMeshAgent = null;
        [Tooltip("Speed that we want.")]
        [SerializeField] [ReadOnly] private float desiredSpeed = 0f;
        [Tooltip("Max moving speed.")]
        [SerializeField] private float maxVelocity = 2f;
        [Tooltip("Time to hold between movements (ex: frog move jumping).")]
        [SerializeField] private float timeToHoldBetweenMove = 2f;
        [Tooltip("Time to keep moving, when possible (average).")]
        [SerializeField] private float avgTimerToMove = 2f;
        [Tooltip("Just a timer to be able to move after moving.")]
        [SerializeField] [ReadOnly] private float waitingToMoveTimer = 0f;
        [Tooltip("Just a timer to count while moving.")]
        [SerializeField] [ReadOnly] private float movingTimer = 0f;

        [Header("======== WAYPOINTS")]
        [Tooltip("Place where the animal can go de-spawn.")]
        [SerializeField] [ReadOnly] private Vector3 finalWpDestination = Vector3.zero;
        [Tooltip("Max distance from player, before it disabled itself.")]
        [SerializeField] [ReadOnly] private float maxDistFromPlayer;
        [SerializeField] [ReadOnly] private float myVelocity;
        [SerializeField] [ReadOnly] private float wpDistance;
        [SerializeField] [ReadOnly] private float playerDistance;
        
        [Header("======== SOUNDS")]
        [Tooltip("Play random sounds from below.")]
        [SerializeField] private bool playRandomSfx = false;
        [Range(2, 20)]
        [SerializeField] private float soundTimeRangeMin = 4f;
        [Range(2, 20)]
        [SerializeField] private float soundTimeRangeMax = 12f;
        [SerializeField] private CreatureSoundController soundController = null;

        [Header("======== GRAPHICS")]
        [Tooltip("Textures to randomize each spawn.")]
        [SerializeField] private Texture[] bodyTextures;
        [Tooltip("Order should be the same for all NPCs, check enum ")]
        [SerializeField] private Texture[] faceTextures;
        [SerializeField] private bool blinkingEnabled;
        [SerializeField] private GameObject[] bodyGraphics;
        [SerializeField] private SkinnedMeshRenderer faceRenderer = null;
        [SerializeField] [ReadOnly] private float blinkingTimer = 0f;
        [SerializeField][ReadOnly] private FaceTextureOrder blinkOrder = FaceTextureOrder.Normal;
        /// <summary>
        /// If left empty, Start fills it from each body graphic's SkinnedMeshRenderer.material.
        /// That gives every renderer its own instance, so texture changes affect only this animal.
        /// </summary>
        [SerializeField][ReadOnly] private Material[] materialsFromAnimal;

        private static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");

        private Transform playerTransform;
        private Transform myTransform;
        private Animator myAnimator;
        private float faceTemporaryTimer = 0f;
        /// <summary>
        /// Start sets it with the int overload Random.Range(1, 2), so the first sound comes after 1
        /// second.
        /// </summary>
        private float soundTimer;
        
        private CreaturesManager creaturesManager;
        
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");
        private readonly int animJumping = Animator.StringToHash("Jumping");
        private readonly int animFlyingFlap = Animator.StringToHash("FlyingFlap");

        /// <summary>
        /// Scales agent speed into the MoveSpeed parameter. For example, 1.5 m/s times 2 gives 3.
        /// </summary>
        [SerializeField] private float animationFixSpeed = 2f;
        
        public EnvAnimalId GetAnimalId => animalId;
        public ItemData GetInsectAsItem => _insectAsItem;
        public bool GetIfItIsFlying => isFlying;
        public bool GetBirdWillLand => birdWillLand;

        private void OnEnable()
        {
            GameManager.OnGameStateChange += OnGameStateChanged;
        }

        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
        }

        /// <summary>
        /// Outside Playing, the animal keeps moving only when the inherited IsMultiplayer is true.
        /// </summary>
        private void OnGameStateChanged()
        {
            if(GameManager.Instance.GetGameState == GameState.Playing)
                isControllable = true;
            else
                isControllable = IsMultiplayer;
        }

        /// <summary>
        /// Runs once from Unity and again from every SetupEnvAnimal call. It resets the control
        /// flags and the sound timer, sends ground animals to the current finalWpDestination, and
        /// re-rolls body textures.
        /// </summary>
        private void Start()
        {
            isControllable = true;
            myTransform = GetComponent<Transform>();
            
            // The null checks keep components cached from an earlier call, so repeated setups do
            // not search again.
            if(myAnimator == null)
                myAnimator = GetComponentInChildren<Animator>();

            if (navMeshAgent == null)
                navMeshAgent = GetComponent<NavMeshAgent>();
            
            // Built only while the array is empty, so later Start calls reuse the same material
            // instances.
            if (materialsFromAnimal.Length <= 0 && bodyGraphics.Length > 0)
            {
                materialsFromAnimal = new Material[bodyGraphics.Length];
                for (var i = 0; i < bodyGraphics.Length; i++)
                {
                    materialsFromAnimal[i] = bodyGraphics[i].GetComponent<SkinnedMeshRenderer>().material;
                }
            }

            ableToMove = true;
            if(!isFlying)
                SetWaypoint();

            if (navMeshAgent == null && !isFlying)
            {
                Debug.LogError("EnvAnimalController ERROR: AI Navmesh not found!");
            }

            soundTimer = Random.Range(1, 2);
            RandomizeGraphics();
        }
        
        /// <summary>
        /// HandleAnimalAlive runs first so that wpDistance and playerDistance are current before
        /// ground movement and LateUpdate flight read them.
        /// </summary>
        private void Update()
        {
            HandleAnimalAlive();
            HandleGroundMovement();
            HandleBlinkingAnimation();
        }

        private void LateUpdate()
        {
            HandleFlyingMovement();
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawSphere(finalWpDestination, 0.3f);
        }
        
        /// <summary>
        /// Must run before the animal's first Update, because HandleAnimalAlive disables the animal
        /// whenever playerTransform is null.
        /// </summary>
        public void SetupEnvAnimal(Transform pTransform, Vector3 finalDestination, float distFromPlayer, CreaturesManager cManager)
        {
            playerTransform = pTransform;
            finalWpDestination = finalDestination;
            maxDistFromPlayer = distFromPlayer;
            creaturesManager = cManager;
            
            // Reruns initialisation so the new destination reaches the NavMesh agent and per-spawn
            // state starts fresh.
            Start();

            if (isFlying)
            {
                followPlayer = true;
                birdWillLand = false;
                birdsMoveToHeight.MoveToggle(true);
                // A flyer always waits at least birdLandCheckTimer before its first landing
                // attempt.
                birdTimerCheckingToLand = birdLandCheckTimer; // Timer before checking if it's possible to land on something.
            }
            
            if(animalId == EnvAnimalId.Seagull)
                seagullCircleFlyTimer = Random.Range(30, 50);
        }

        /// <summary>
        /// Checks the three despawn conditions in order and stops at the first match. For example,
        /// with maxDistFromPlayer 40 and the player 41 units away, the animal disables itself
        /// before the waypoint check runs.
        /// </summary>
        private void HandleAnimalAlive()
        {
            if (playerTransform == null)
            {
                DisableMyself();
                return;
            }

            playerDistance = Vector3.Distance(myTransform.position, playerTransform.position);
            if (playerDistance >= maxDistFromPlayer)
            {
                DisableMyself();
                return;
            }

            wpDistance = Vector3.Distance(myTransform.position, finalWpDestination);
            if (wpDistance <= 1f)
            {
                DisableMyself();
            }
        }

        /// <summary>
        /// Ground animals only. Frozen while not controllable or while the agent is still computing
        /// its path.
        /// </summary>
        private void HandleGroundMovement()
        {
            if(isFlying)
                return;
            
            if (isControllable == false)
            {
                if(navMeshAgent != null)
                    navMeshAgent.speed = 0f;
                return;
            }
            
            // While the path is pending, neither agent speed nor animator speed is touched.
            if (navMeshAgent.pathPending)
                return;
            
            navMeshAgent.speed = desiredSpeed;
            
            myVelocity = navMeshAgent.velocity.magnitude;
            
            myAnimator.SetFloat(animMoveSpeed, myVelocity * animationFixSpeed);

            if (_flyWhileWalk)
            {
                _bodyToMove.localPosition = Vector3.Lerp(_bodyToMove.localPosition, myVelocity > 0.1f ? _heightToFly : Vector3.zero, Time.deltaTime * 20f);
            }

            // When the move timer runs out and no wait is running, it draws a wait from [hold-0.5,
            // hold+1) and a move from [avg-0.5, avg+1). The animal stands for that frame, then
            // moves for the move time, and only afterwards counts down the rest of the wait at
            // speed 0. A frog instead sets Jumping and returns at once, then clears Jumping while
            // waiting. With hold and avg both 2, each phase lasts about 1.5 to 3 seconds.
            if (wpDistance > 1f)
            {
                desiredSpeed = maxVelocity;

                if (ableToMove == false)
                {
                    desiredSpeed = 0f;
                }

                if (movingTimer > 0f)
                {
                    movingTimer -= Time.deltaTime;
                }
                else
                {
                    if (timeToHoldBetweenMove > 0 && waitingToMoveTimer <= 0)
                    {
                        waitingToMoveTimer = Random.Range(timeToHoldBetweenMove - 0.5f, 
                            timeToHoldBetweenMove + 1f);
                        
                        movingTimer = Random.Range(avgTimerToMove - 0.5f, 
                            avgTimerToMove + 1f);

                        switch (animalId)
                        {
                            case EnvAnimalId.Frog : myAnimator.SetBool(animJumping, true); return;
                        }
                    }

                    if (waitingToMoveTimer > 0f)
                    {
                        waitingToMoveTimer -= Time.deltaTime;
                        desiredSpeed = 0f;
                        
                        switch (animalId)
                        {
                            case EnvAnimalId.Frog : myAnimator.SetBool(animJumping, false); break;
                        }
                    }
                }
            }

            // This flag gates sounds only for ground animals. Flyers use their own sound timer in
            // HandleFlyingMovement.
            if (playRandomSfx)
            {
                soundTimer -= Time.deltaTime;
                if (soundTimer <= 0f)
                {
                    soundTimer = Random.Range(soundTimeRangeMin, soundTimeRangeMax);
                    CustomSfxPlay();
                }
            }
        }

        /// <summary>
        /// Flyers have three modes: approaching a landing spot, sitting on it, or free flight. The
        /// first two return early, so no random sounds play while a bird is landing or landed.
        /// </summary>
        private void HandleFlyingMovement()
        {
            if(isFlying == false)
                return;
            
            if (birdWillLand)
            {
                var dist = Vector3.Distance(myTransform.position, birdPlaceToLandPos);
                // Approach speed is twice maxVelocity. With birdMinLandDist 3, a bird beyond 9
                // units turns on the yaw axis only. Between 3 and 9 units it flies at 2.2 times
                // maxVelocity and uses LookAt, which also pitches it toward the spot. Within 3
                // units it lands.
                if (dist > birdMinLandDist)
                {
                    var currentVelocity = maxVelocity * 2f;

                    if (dist < birdMinLandDist * 3f)
                    {
                        currentVelocity = maxVelocity * 2.2f;
                        myTransform.LookAt(birdPlaceToLandPos);
                    }
                    else
                    {
                        var targetDirection = (birdPlaceToLandPos - myTransform.position).normalized;
                        // Vector3.normalized returns zero for tiny vectors, and LookRotation of a
                        // zero vector is invalid, so steering is skipped when the bird is already
                        // at the target.
                        if (targetDirection.sqrMagnitude >= 0.01f)
                        {
                            var targetRotation = Quaternion.LookRotation(targetDirection);
                            var currentRotation = myTransform.rotation;
                            currentRotation =
                                Quaternion.Slerp(currentRotation, targetRotation, Time.deltaTime * 10f);
                            // Keeps only the yaw so the approaching bird stays level.
                            currentRotation = Quaternion.Euler(0f, currentRotation.eulerAngles.y, 0f);
                            myTransform.rotation = currentRotation;
                        }
                    }
                    
                    birdFlapping = Mathf.Lerp(birdFlapping, birdGliding ? 1f : 0f, Time.deltaTime);
                    myAnimator.SetFloat(animFlyingFlap, birdFlapping);
                    
                    myTransform.Translate(myTransform.forward * (currentVelocity * Time.deltaTime), Space.World);
                    return;
                }
                else
                {
                    //Arrived at the Location!
                    myAnimator.SetBool(animBirdLanded, true);
                    // Eases onto the spot's position and rotation, and after birdsLandedStayTimer
                    // seconds the bird leaves.
                    myTransform.position = Vector3.Lerp(myTransform.position, birdPlaceToLandPos, Time.deltaTime * 5f);
                    myTransform.rotation = Quaternion.Lerp(myTransform.rotation, birdPlaceToLandRot, Time.deltaTime * 2f);
                    
                    birdsLandedTimer -= Time.deltaTime;
                    if (birdsLandedTimer <= 0f)
                    {
                        BirdsFlyAway();
                    }
                    return;
                }
            }
            else
            {
                if (birdCanLand && birdWillLand == false)
                {
                    birdTimerCheckingToLand -= Time.deltaTime;
                    
                    if (birdTimerCheckingToLand <= 0f)
                    {
                        birdTimerCheckingToLand = Random.Range(birdLandCheckTimer, birdLandCheckTimer * 2f);
                        
                        // Ints 0 to 9, of which 6 to 9 pass, so each check has a 40% chance to
                        // search for a spot.
                        var rndLand = Random.Range(0, 10);
                        if (rndLand >= 6)
                        {
                            BirdsLookForLanding();
                        }
                    }
                }
                
                birdFlapTimerChange -= Time.deltaTime;
                if (birdFlapTimerChange <= 0f)
                {
                    birdFlapTimerChange = Random.Range(1, 4);
                    birdGliding = !birdGliding;
                }
                
                birdFlapping = Mathf.Lerp(birdFlapping, birdGliding ? 1f : 0f, Time.deltaTime);
                myAnimator.SetFloat(animFlyingFlap, birdFlapping);
                
                // A free-flying bird always moves forward at maxVelocity. Turning below affects
                // the direction from the next frame on.
                myTransform.Translate(myTransform.forward * (maxVelocity * Time.deltaTime), Space.World);

                if (seagullCircleFlyTimer > 0f)
                {
                    seagullCircleFlyTimer -= Time.deltaTime;
                    myTransform.Rotate(0, flyRotateAroundSpeed * Time.deltaTime, 0);
                }
                else
                {
                    //Look at the Final Position!
                    var targetPosition = finalWpDestination;
                    
                    // playerDistance comes from this frame's Update. For example, with
                    // maxDistFromPlayer 60 the bird stops following once the player is under 55
                    // units away.
                    if (followPlayer)
                    {
                        targetPosition = playerTransform.position;
                        if (playerDistance < maxDistFromPlayer - 5f)
                            followPlayer = false;
                    }
                    
                    var targetDirection = (targetPosition - myTransform.position).normalized;
                    if (targetDirection.sqrMagnitude >= 0.01f)
                    {
                        var targetRotation = Quaternion.LookRotation(targetDirection);
                        var currentRotation = myTransform.rotation;
                        currentRotation = Quaternion.Slerp(currentRotation, targetRotation, Time.deltaTime * 10f);
                        myTransform.rotation = currentRotation;
                    }
                }
            }
            
            soundTimer -= Time.deltaTime;
            if (soundTimer <= 0f)
            {
                soundTimer = Random.Range(soundTimeRangeMin, soundTimeRangeMax);
                CustomSfxPlay();
            }
        }

        private void SetWaypoint()
        {
            // Ground animals walk to the same point that despawns them within 1 unit.
            navMeshAgent.SetDestination(finalWpDestination);
            desiredSpeed = maxVelocity;
        }

        /// <summary>
        /// Frees any landing spot before reporting the id to the manager. Deactivating the
        /// GameObject also runs OnDisable, which unsubscribes from game state changes.
        /// </summary>
        public void DisableMyself()
        {
            if (isFlying)
                BirdsCleanLandPlace();

            creaturesManager.DisableEnvAnimal(animalId);
            gameObject.SetActive(false);
        }

        public void CustomMoveToggle(bool toggle)
        {
            ableToMove = toggle;
        }

        public void CustomSfxPlay()
        {
            soundController.PlayRndSound();
        }

        /// <summary>
        /// The search is centred on the player, not the bird, and reads at most 20 colliders into a
        /// fresh buffer. One of them is chosen at random. Hiding the chosen GameObject removes its
        /// collider from later overlap queries, so other birds cannot pick the same spot while it
        /// is occupied.
        /// </summary>
        private void BirdsLookForLanding()
        {
            var results = new Collider[20];
            var count = Physics.OverlapSphereNonAlloc(playerTransform.position, birdRadiusSearchLand, results, birdsLayersToLand);
            var result = -1;
            
            if (count > 0)
            {
                result = Random.Range(0, count);
            }
            
            if (result >= 0)
            {
                if (results.Length == 0)
                    return;
                
                if (results.Length <= result)
                    return;
                    
                if (results[result] == null)
                    return;
                
                var tRef = results[result].transform;
                birdPlaceToLandPos = tRef.position;
                birdPlaceToLandRot = tRef.rotation;
                
                birdWillLand = true;
                birdsLandedTimer = birdsLandedStayTimer;
                
                // Stops the height adjustment so it does not fight the landing approach.
                birdsMoveToHeight.MoveToggle(false);
                
                placeLandedByBird = results[result].gameObject;
                placeLandedByBird.SetActive(false);
            }
        }

        private void BirdsCleanLandPlace()
        {
            if (placeLandedByBird != null)
            {
                placeLandedByBird.SetActive(true);
            }
        }

        /// <summary>
        /// Called when the landed timer expires, and also public. The height mover resumes after
        /// birdsPrepareFlyAwayTimer, and the spot is reactivated after the same delay, so it stays
        /// hidden while the bird takes off.
        /// </summary>
        public void BirdsFlyAway()
        {
            if(!isFlying)
                return;

            birdWillLand = false;
            myAnimator.SetBool(animBirdLanded, false);
            birdsLandedTimer = birdsLandedStayTimer;
            
            birdsMoveToHeight.MoveToggleTimed(true, birdsPrepareFlyAwayTimer);
            birdTimerCheckingToLand = Random.Range(birdLandCheckTimer * 2f, birdLandCheckTimer * 3f);
            
            Invoke(nameof(BirdsCleanLandPlace), birdsPrepareFlyAwayTimer);
        }

        #region Graphics/Visuals

        /// <summary>
        /// A running faceTemporaryTimer takes priority over blinking and restores the Normal face
        /// when it ends. Otherwise the eyes close for 0.2 seconds, then stay open for 2, 3 or 4
        /// whole seconds (int Random.Range(2, 5)).
        /// </summary>
        private void HandleBlinkingAnimation()
        {
            if (faceTemporaryTimer > 0f && faceTextures.Length > 0)
            {
                faceTemporaryTimer -= Time.deltaTime;
                if (faceTemporaryTimer <= 0f)
                {
                    ChangeFaceGraphic(FaceTextureOrder.Normal);
                }
                return;
            }
            
            if (blinkingEnabled == false)
                return;
            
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
                    blinkingTimer = Random.Range(2, 5);
                }
                
                ChangeFaceGraphic(blinkOrder);
            }
        }
        
        private void ChangeFaceGraphic(FaceTextureOrder textureOrder)
        {
            // The enum value indexes faceTextures, so the array must follow FaceTextureOrder.
            // Accessing .material gives this renderer its own material instance.
            faceRenderer.material.SetTexture(ShaderBaseMap, faceTextures[(int) textureOrder]);
        }
        
        /// <summary>
        /// Each body graphic draws its own texture independently. materialsFromAnimal must hold at
        /// least as many entries as bodyGraphics.
        /// </summary>
        private void RandomizeGraphics()
        {
            for (var i = 0; i < bodyGraphics.Length; i++)
            {
                materialsFromAnimal[i].SetTexture(ShaderBaseMap, bodyTextures[Random.Range(0, bodyTextures.Length)]);
            }
        }

        #endregion
    }
}
