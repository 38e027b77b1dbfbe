/*
 * Controls one character's physics movement, jumping, ground detection, animation, item graphics,
 * effects and sounds, and mirrors the local player's visible changes to other clients. FixedUpdate
 * runs the ground sphere cast before the locomotion step, so each physics step works from fresh
 * grounded and falling flags. Update drives animation speed, timed effects, the attack cooldown
 * and the thinking blend. Input arrives through SetMovementInput and SetJump, while gameplay code
 * starts actions through SendAttack, SetCharacterInteraction and the item, sleep, fishing and
 * driving methods. Animation and equip changes are applied locally first, then forwarded through
 * the multiplayer helper only when Online_IsMine holds.
 */
#region

using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;

#endregion

namespace MyScripts.GameDesign.Characters
{
    /// <summary>
    /// Inspector references are used after Start without null checks, so each one must be assigned
    /// on the prefab. The -1 item ids mean no graphic of that kind is shown.
    /// </summary>
    public class CharacterHandler : JokerBehaviour
    {
        #region Variables
        
        [Header("======== MULTIPLAYER")]
        [Tooltip("Helper script to get online and multiplayer information.")]
        [SerializeField]
        private MultiplayerHelperPlayer _multiplayerHelperPlayer;
        [Tooltip("Emoticon UI window.")]
        [SerializeField]
        private GameObject _multiplayerUiEmoticonWindow;
        [Tooltip("Used for online sync.")]
        [SerializeField]
        private GameObject[] _multiplayerUi3dEmoticons;
        [Tooltip("Timers for social interaction. Should be same length as the _multiplayerUi3dEmoticons.")]
        [SerializeField]
        private float[] _multiplayerSocialTimers;
        /// <summary>
        /// Set true at the end of Start. Until then ItemSetEquipped returns without doing anything,
        /// so equip calls that arrive before Start are dropped instead of reaching itemsCollider
        /// while it is still null.
        /// </summary>
        [Tooltip("Set this gameObject is ready to receive any multiplayer calls. Removing this might have null errors because the character may not exist yet.")]
        [SerializeField]
        [ReadOnly]
        private bool _readyForMultiplayer;
        
        [Header("======== DATA")]
        [SerializeField]
        [ReadOnly]
        private bool canMove;
        [SerializeField]
        [ReadOnly]
        private bool isTouchingGround;
        [SerializeField]
        [ReadOnly]
        private bool isFalling;
        [SerializeField]
        [ReadOnly]
        private bool isMoving;
        [SerializeField]
        [ReadOnly]
        private bool isRunning;
        [SerializeField]
        [ReadOnly]
        private bool isTired;
        [SerializeField]
        [ReadOnly]
        private bool isInBadMood;
        [SerializeField]
        [ReadOnly]
        private bool isHoldingTwoHandsItem;
        [SerializeField]
        [ReadOnly]
        private bool isDriving;
        [SerializeField]
        [ReadOnly]
        private CharacterInteraction myInteraction;
        [Tooltip("If the camera will follow this character, this is where it should be set.")]
        [SerializeField]
        private Transform cameraTarget;
        
        [Header("======== COMBAT/TOOLS")]
        [Tooltip("If the character is attacking, it will have a timer to wait to do other stuff.")]
        [SerializeField]
        [ReadOnly]
        private float attackingTimer;
        [SerializeField]
        [ReadOnly]
        private bool isAttackingWeapon;
        [SerializeField]
        [ReadOnly]
        private bool isChoppingWood;
        [SerializeField]
        [ReadOnly]
        private bool isMiningStones;
        [SerializeField]
        [ReadOnly]
        private bool isWatering;
        [SerializeField]
        [ReadOnly]
        private bool _isFishing;
        [Tooltip("We will use it as a reference for throwing weapons or objects.")]
        [SerializeField]
        private Transform handsPosition;
        /// <summary>
        /// Length of the ground sphere cast. It equals groundBaseDistance normally. CallJumpAction
        /// sets it to 0, and HandleLocomotionData restores it when jumpHoldTimer runs out.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float groundDistanceDesired;
        /// <summary>
        /// Seconds spent without ground contact, reset on landing. It is compared with
        /// minimumFallingTimer both to detect a hard landing and to allow a late jump shortly after
        /// leaving the ground.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float fallingTimer;
        
        /// <summary>
        /// Switched to a trigger while driving so the body stops colliding, and switched back when
        /// driving ends.
        /// </summary>
        private Collider _characterCollider;

        [Header("======== MOVEMENT")]
        [Tooltip("What is considered a ground layer?")]
        [SerializeField]
        private LayerMask groundLayersToStep;
        [Tooltip("Where the ground check should start?")]
        [SerializeField]
        private Transform groundPoint;
        /// <summary>
        /// Holds the squared speed from the rigidbody, not the speed itself. Every limit it is
        /// compared with, maxVelocity and maxFallingSpeedForExtraForce, therefore acts as a squared
        /// value.
        /// </summary>
        [Tooltip("Player velocity in physics.")]
        [SerializeField]
        [ReadOnly]
        private float myVelocity;
        /// <summary>
        /// Recomputed every physics step as moveSpeed multiplied by the game's fixed time scale, or
        /// by fixedDeltaTime when there is no GameManager.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float desiredMoveSpeed;
        [Tooltip("Timer used to make the character unable to move for this time frame.")]
        [SerializeField]
        [ReadOnly]
        private float moveHoldTimer;
        [Tooltip("Timer used to make the character unable to jump for this time frame.")]
        [SerializeField]
        [ReadOnly]
        private float jumpHoldTimer;
        /// <summary>
        /// In the movement and jump forces the vertical input drives world X and the horizontal
        /// input drives world Z.
        /// </summary>
        [Tooltip("Since it is XYZ fixed (no camera rotation), only one move is checked")]
        [SerializeField]
        [ReadOnly]
        private float inputVertical;
        [SerializeField]
        [ReadOnly]
        private float inputHorizontal;
        [SerializeField]
        [ReadOnly]
        private bool inputRunning;
        /// <summary>
        /// Set by SetJump. CallJumpAction consumes it, and HandleLocomotionData clears it when a
        /// jump is no longer allowed.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private bool inputJumped;
        /// <summary>
        /// Followed only while canMove is false. SetInteractionFinished and RotateCustomGraphics
        /// clear it.
        /// </summary>
        [Tooltip("Target to auto rotate this character too.")]
        [SerializeField]
        [ReadOnly]
        private Transform targetToRotateTo;
        
        [Header("======== PHYSICS")]
        [Tooltip("Size of the sphere cast to check against ground. The lower, the less accurate, but more realistic.")]
        [SerializeField]
        private float checkRadius = 0.2f;
        /// <summary>
        /// During a jump, CallJumpAction replaces the cast length with 0 rather than using this
        /// value. This value comes back once jumpHoldTimer runs out.
        /// </summary>
        [Tooltip("Base value 1.2f when you have a collider of 1.85 total size, in the middle of the transform." +
            "Also, when jumping, this value will be divided by 2, so Jump can be more realistic.")]
        [SerializeField]
        private float groundBaseDistance = 0.2f;
        [Tooltip("How long should I wait before been able to move again, after landing hard?")]
        [SerializeField]
        private float timerToWaitAfterLanding = 0.2f;
        /// <summary>
        /// Compared with myVelocity, which is squared, so the default 60 stops the extra gravity at
        /// a real speed of about 7.75 units per second.
        /// </summary>
        [Tooltip("What is my maximum falling speed to stop applying external fall force?")]
        [SerializeField]
        private float maxFallingSpeedForExtraForce = 60f;
        /// <summary>
        /// Multiplied by the fixed step each airborne physics step. On the fixedDeltaTime fallback,
        /// the default 3000 with a 0.02 s step gives a downward impulse of 60 per step.
        /// </summary>
        [Tooltip("Force to change gravity modifier when falling.")]
        [SerializeField]
        private float gravityForceModifier = 3000f;
        [Tooltip("Minimum falling timer to trigger some mechanics.")]
        [SerializeField]
        private float minimumFallingTimer = 0.5f;
        /// <summary>
        /// VelocityChange ignores mass, so the move and jump forces act as direct velocity changes
        /// whatever the rigidbody's mass.
        /// </summary>
        [SerializeField]
        private ForceMode moveForceMode = ForceMode.VelocityChange;
        [SerializeField]
        private ForceMode gravityForceMode = ForceMode.Impulse;
        [SerializeField]
        private ForceMode jumpForceMode = ForceMode.VelocityChange;
        [Tooltip("Force applied for the character to move through physics.")]
        [SerializeField]
        private float moveSpeed = 5f;
        [Tooltip("The up force for jumping")]
        [SerializeField]
        private float jumpForceUp = 260f;
        [Tooltip("The side force for jumping")]
        [SerializeField]
        private float jumpForceSides = 190f;
        [Tooltip("Timer to wait before doing anything else, after jumping.")]
        [SerializeField]
        private float timerToWaitAfterJump = 0.7f;
        /// <summary>
        /// Compared with the squared speed. Running doubles it and tiredness or bad mood divides it
        /// by three, so the default 18 becomes 36 when running and 6 when tired.
        /// </summary>
        [SerializeField]
        private float maxVelocity = 18f;
        /// <summary>
        /// Ground drag, applied every grounded step by PhysicsSetDefault. At 20 against 0.7 in the
        /// air, it stops the body quickly on the ground while leaving jumps mostly undamped.
        /// </summary>
        [SerializeField]
        private float physicsDrag = 20f;
        [SerializeField]
        private float physicsAngularDrag = 20f;
        [SerializeField]
        private float physicsJumpDrag = .7f;
        [SerializeField]
        private float physicsJumpAngularDrag = .7f;
        /// <summary>
        /// Speeds at or below this value set MoveSpeed to 0, so small physics drift plays the idle
        /// pose.
        /// </summary>
        [SerializeField]
        private float physicsAnimationAdjust = 0.2f;

        [SerializeField]
        private CharacterFaceHandler _characterFaceHandler;
        [SerializeField]
        private GameObject uiCanvas;
        [SerializeField]
        private TextMeshProUGUI uiDamageText;
        
        [Header("======== GRAPHICS")]
        [SerializeField]
        private bool blinkingEnabled = true;
        [SerializeField]
        private Animator myAnimator;
        [Tooltip("Transform the character Graphics root needs to be.")]
        [SerializeField]
        private Transform graphicsRoot;
        [Tooltip("Transform where all character graphics must be. This should be always on Position zero.")]
        [SerializeField]
        private Transform characterGraphicsRoot;
        /// <summary>
        /// A hand graphic's index here is also its index into itemsCollider, which Start builds.
        /// </summary>
        [Tooltip("HAND graphics equipped. Each item should add the ID in it's own ItemData.")]
        [SerializeField]
        private GameObject[] itemsGraphicsHands;
        [Tooltip("BAGS graphics equipped. Each item should add the ID in it's own ItemData.")]
        [SerializeField]
        private GameObject[] itemsGraphicsBags;
        [Tooltip("HATS graphics equipped. Each item should add the ID in it's own ItemData.")]
        [SerializeField]
        private GameObject[] itemsGraphicsHats;
        [SerializeField] 
        private GameObject[] _itemsGraphicsClothesM;
        [SerializeField] 
        private GameObject[] _itemsGraphicsClothesF;
        [Tooltip("Shoes needs to be enabled just for the first clothes.")]
        [SerializeField] 
        private GameObject _itemsGraphicsShoesM;
        [Tooltip("Shoes needs to be enabled just for the first clothes.")]
        [SerializeField] 
        private GameObject _itemsGraphicsShoesF;
        [Tooltip("ACCESSORIES graphics equipped. Each item should add the ID in it's own ItemData.")]
        [SerializeField]
        private GameObject[] itemsGraphicsAccessories;
        /// <summary>
        /// -1 means the hands are empty. AttackColliderCall and SetInteractionFinished both read
        /// this value to find the equipped tool.
        /// </summary>
        [Tooltip("Graphics for the hands")]
        [SerializeField]
        [ReadOnly]
        private int itemGraphicIdHandsInUse = -1;
        [Tooltip("Graphics for the bags")]
        [SerializeField]
        [ReadOnly]
        private int itemGraphicIdBagInUse = -1;
        [Tooltip("Graphics for the hats")]
        [SerializeField]
        [ReadOnly]
        private int itemGraphicIdHatInUse = -1;
        [SerializeField]
        private GameObject flashLightGraphics;
        /// <summary>
        /// Parameter names are hashed once per instance, so animator calls avoid string lookups.
        /// These ints are also the ids sent to other clients.
        /// </summary>
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");
        private readonly int animJump = Animator.StringToHash("Jump");
        private readonly int animIsFalling = Animator.StringToHash("IsFalling");
        private readonly int animShakeTree = Animator.StringToHash("ShakeTree");
        private readonly int animAttack = Animator.StringToHash("Attack");
        private readonly int animInteractGround = Animator.StringToHash("InteractGround");
        private readonly int animInteractStanding = Animator.StringToHash("InteractStanding");
        private readonly int animGetItem = Animator.StringToHash("GetItem");
        private readonly int animIsTired = Animator.StringToHash("IsTired");
        private readonly int animEating = Animator.StringToHash("Eating");
        private readonly int animDrinking = Animator.StringToHash("Drinking");
        private readonly int animInInBadMood = Animator.StringToHash("IsInBadMood");
        private readonly int animChopWood = Animator.StringToHash("ChopWood");
        private readonly int animMining = Animator.StringToHash("Mining");
        private readonly int animShovelGround = Animator.StringToHash("ShovelGround");
        private readonly int animHammerFix = Animator.StringToHash("HammerFix");
        private readonly int animFlashlightOn = Animator.StringToHash("FlashlightOn");
        private readonly int animSleeping = Animator.StringToHash("Sleeping");
        private readonly int animWatering = Animator.StringToHash("Watering");
        private readonly int animCollectWater = Animator.StringToHash("CollectWater");
        private readonly int animFainted = Animator.StringToHash("Fainted");
        private readonly int animThinking = Animator.StringToHash("Thinking");
        private readonly int animThinkingOption = Animator.StringToHash("ThinkingOption");
        private readonly int animBeachWakeUp = Animator.StringToHash("IntroAnimation");

        private readonly int animBike_Cycling = Animator.StringToHash("Bike_Cycling");
        private readonly int animBike_Driving = Animator.StringToHash("Bike_Driving");

        private readonly int animHoldingContainer = Animator.StringToHash("HoldingContainer");
        
        private readonly int animSocial_Wave = Animator.StringToHash("Social_Wave");
        private readonly int animSocial_Clap = Animator.StringToHash("Social_Clap");
        private readonly int animSocial_FacePalm = Animator.StringToHash("Social_FacePalm");

        private readonly int animFishing = Animator.StringToHash("Fishing");
        private readonly int animFishingStart = Animator.StringToHash("FishingStart");

        private readonly int animPet_Stand = Animator.StringToHash("Pet_Stand");
        private readonly int animPet_Crouch = Animator.StringToHash("Pet_Crouch");
        
        /// <summary>
        /// Parallel to itemsGraphicsHands: entry i is the collider on hand graphic i, or null when
        /// that graphic has none.
        /// </summary>
        private Collider[] itemsCollider;
        /// <summary>
        /// HandleBasicAnimations caps MoveSpeed at this value while walking, so only running can
        /// push the blend beyond it.
        /// </summary>
        [Tooltip("To be used by run, to see when it changes from walk to run (used if you change FBX and animation.")]
        [SerializeField]
        private float animationRunSmoothBase = 1.5f;

        [Header("======== CUSTOM VFX")]
        [Tooltip("Running particle effect when this character walks or run")]
        [SerializeField]
        private GameObject vfxRunning;
        [Tooltip("Particle effect when this character lands from a jump or height")]
        [SerializeField]
        private GameObject vfxJumpLand;
        [Tooltip("Particle effect when this character is executing an action.")]
        [SerializeField]
        private GameObject vfxActionSweat;
        [Tooltip("Particle effect when it is snowing.")]
        [SerializeField]
        private GameObject vfxSnowBreath;
        [Tooltip("Particle effect when you attack with a sword or similar item.")]
        [SerializeField]
        private GameObject vfxSwordAttack;
        [SerializeField]
        private GameObject vfxAxeChop;
        [SerializeField]
        private GameObject vfxPickaxeMining;
        [SerializeField]
        private GameObject vfxWateringCan;
        [Tooltip("Particle effect when you use an item to a good buff (replenish hungry, thirsty, etc).")]
        [SerializeField]
        private GameObject vfxItemBuffGood;
        [SerializeField]
        private GameObject vfxSleeping;
        [Tooltip("Turn on or off wood bucket with water (1) or not with water (0).")]
        [SerializeField]
        private GameObject[] woodBucketWaterOrNot;
        
        /// <summary>
        /// Seconds left before HandleCustomVfx turns the sweat effect off. A value of 0 means no
        /// timed effect is pending.
        /// </summary>
        private float customVfxActionTimer;
        /// <summary>
        /// Set when eating or drinking starts, so SetInteractionFinished plays the good-buff effect
        /// once.
        /// </summary>
        private bool useCustomVfxBuff;
        
        [Header("======== AUDIO")]
        [SerializeField]
        private AudioSource audioJump;
        [SerializeField]
        private AudioSource audioEquipItem;
        [SerializeField]
        private AudioSource audioEating;
        [SerializeField]
        private AudioSource audioDrinking;
        [SerializeField]
        private AudioSource audioWeaponOrToolSlash;
        [SerializeField]
        private AudioSource audioFlashlight;
        [Tooltip("For generic tool working, like watering can, preparing hammer, preparing shovel, etc.")]
        [SerializeField]
        private AudioSource audioToolWorking;

        [Header("======== SHOVEL")]
        [Tooltip("What is the ground layer to check if we can get earth?")]
        [SerializeField]
        private LayerMask shovelGroundLayer;
        [Tooltip("Just to add a nice vfx when hitting with the shovel.")]
        [SerializeField]
        private Transform shovelHitPosition;
        [Tooltip("Just to add a nice vfx when hitting with the shovel.")]
        [SerializeField]
        private Transform shovelVfxPosition;
        /// <summary>
        /// Used as the exclusive upper bound of an integer Random.Range, so the default 3 drops 1
        /// or 2 items per stack.
        /// </summary>
        [Tooltip("How many items from the shovel ground should we drop?")]
        [SerializeField]
        private int shovelGroundQty = 3;
        [Tooltip("Distance to check ground.")]
        [SerializeField]
        private float shovelCheckDistance = 0.12f;

        /// <summary>
        /// Also gates SetAnimationWeight: the weight of animator layer 2 only changes while this is
        /// true.
        /// </summary>
        private bool flashlightOn;
        /// <summary>
        /// Last layer 2 weight applied, so repeated requests for the same weight are skipped both
        /// locally and online.
        /// </summary>
        private bool _lastAnimWeight;

        /// <summary>
        /// Set by CallShovelGroundIn when the blade hit diggable ground. CallShovelGroundOut
        /// consumes it and spawns items only when it is true.
        /// </summary>
        private bool _shovelHitTerrain;

        private Rigidbody myRigidbody;
        private Transform myTransform;
        private GameManager _gameManager;

        /// <summary>
        /// Target of 0 or 1 for the ThinkingOption blend. chatSmoothOptionCurrent eases toward it
        /// every frame.
        /// </summary>
        private float chatSmoothOptionDesired;
        private float chatSmoothOptionCurrent;

        public float[] GetMultiplayerSocialTimers => _multiplayerSocialTimers;
        
        //Character Handler Getters
        public bool IsTouchingGround { get { return isTouchingGround; } }
        public CharacterInteraction GetMyInteraction { get { return myInteraction; } }
        public bool IsDriving => isDriving;
        public Transform GetHandsPosition => handsPosition;
        public bool IsBlinkingEnabled => blinkingEnabled;
        public GameObject GetGraphicsRoot => graphicsRoot.gameObject;
        public Transform GetCharacterGraphicsRoot => characterGraphicsRoot;
        public AudioSource GetAudioEating => audioEating;
        public AudioSource GetAudioDrinking => audioDrinking;
        public bool IsFalling => isFalling;
        public bool IsMoving => isMoving;
        public bool IsRunning => isRunning;
        public Transform GetCameraTarget => cameraTarget;

        #endregion

        #region Start and Update

        /// <summary>
        /// The order of steps matters. Components are cached, and itemsCollider is built before
        /// ItemDisableAll_HandGraphics reads it. Animator layer 1 is given full weight, while layer
        /// 2 is left to SetAnimationWeight. _readyForMultiplayer is raised only after every graphic
        /// is reset. Finally DisableEmoticon hides all emoticons and re-enables handsPosition.
        /// </summary>
        private void Start()
        {
            _gameManager = GameManager.Instance;

            //No damage done at the beginning
            uiCanvas.SetActive(false);
            uiDamageText.text = "";

            //initializing rigidbody and transform
            myRigidbody = GetComponent<Rigidbody>();
            myTransform = GetComponent<Transform>();
            _characterCollider = GetComponent<Collider>();

            // An animator assigned in the Inspector takes priority. The component on this object
            // is only the fallback.
            if (myAnimator == null)
            {
                myAnimator = GetComponent<Animator>();
            }
            
            // The ground cast starts at its normal length and the rigidbody starts with ground
            // drag, matching a standing character.
            groundDistanceDesired = groundBaseDistance;
            PhysicsSetDefault();

            //initializing Item Configurations
            itemsCollider = new Collider[itemsGraphicsHands.Length];
            for (int i = 0; i < itemsGraphicsHands.Length; i++)
            {
                itemsCollider[i] = itemsGraphicsHands[i].GetComponent<Collider>();
            }
            //Flashlight
            flashLightGraphics.SetActive(false);
            flashlightOn = false;
            
            //Disabling graphics
            itemGraphicIdHandsInUse = -1;
            itemGraphicIdBagInUse = -1;
            itemGraphicIdHatInUse = -1;
            ItemDisableAll_HandGraphics();
            ItemDisableAll_BagGraphics();
            ItemDisableAll_HatsGraphics();
            ItemDisableAll_AccessoriesGraphics();
            ItemDisableAll_ClothesGraphics();

            //Disabling vfx
            vfxActionSweat.SetActive(false);
            vfxSnowBreath.SetActive(false);
            vfxJumpLand.SetActive(false);
            vfxSwordAttack.SetActive(false);
            vfxAxeChop.SetActive(false);
            vfxPickaxeMining.SetActive(false);
            vfxWateringCan.SetActive(false);
            vfxSleeping.SetActive(false);

            //Setting Animator default settings
            myAnimator.SetLayerWeight(1,1f);

            _readyForMultiplayer = true;
            
            //Disable Emoticon
            DisableEmoticon();
        }

        /// <summary>
        /// Per-frame work only. All rigidbody forces are applied in FixedUpdate.
        /// </summary>
        private void Update()
        {
            HandleBasicAnimations();

            HandleCustomVfx();

            HandleWeaponsAndTools();

            HandleChatThinkingSmooth();

            HandleDriving();
        }

        /// <summary>
        /// The ground check runs first so HandleLocomotionData sees this step's isTouchingGround
        /// and isFalling values.
        /// </summary>
        private void FixedUpdate()
        {
            HandleCheckGround();

            HandleLocomotionData();
        }

        #endregion

        #region Class Functions

        /// <summary>
        /// Offline this is always true, so every local-only branch runs. Online it is true only
        /// when the helper exists and reports ownership. A missing helper counts as not mine.
        /// </summary>
        private bool Online_IsMine
        {
            get {

                if (!IsMultiplayer)
                {
                    return true;
                }

                if (_multiplayerHelperPlayer != null && _multiplayerHelperPlayer.IsMine)
                {
                    return true;
                }

                return false;
            }
            
        }
        
        /// <summary>
        /// Each Online_ wrapper repeats the ownership and null checks, so calling one on a remote
        /// copy sends nothing.
        /// </summary>
        private void Online_SyncItemEquipped(ItemType iType, int itemGraphicsId, bool isBucketWater)
        {
            if (!Online_IsMine)
            {
                return;
            }

            if (_multiplayerHelperPlayer != null)
            {
                _multiplayerHelperPlayer.Sync_PlayerItemEquipped(iType, itemGraphicsId, isBucketWater);
            }
        }

        private void Online_SyncFlashlight(bool flashLightValue)
        {
            if (!Online_IsMine)
            {
                return;
            }

            if (_multiplayerHelperPlayer != null)
            {
                _multiplayerHelperPlayer.Sync_Flashlight(flashLightValue);
            }
        }

        /// <summary>
        /// animType tells the receiver how to replay the change: SetAnimationTrigger passes 0, and
        /// SetAnimationBool passes 1 together with the bool value.
        /// </summary>
        private void Online_AnimationCall(int animId, int animType, bool animBoolValue = false)
        {
            if (!Online_IsMine)
            {
                return;
            }

            if (_multiplayerHelperPlayer != null)
            {
                _multiplayerHelperPlayer.Sync_AnimationId(animId, animType, animBoolValue);
            }
        }
        
        private void Online_AnimationIntCall(int animId, int animValue)
        {
            if (!Online_IsMine)
            {
                return;
            }

            if (_multiplayerHelperPlayer != null)
            {
                _multiplayerHelperPlayer.Sync_AnimationInt(animId, animValue);
            }
        }

        private void Online_AnimationWeight(bool animBoolValue)
        {
            if (!Online_IsMine)
            {
                return;
            }

            if (_multiplayerHelperPlayer != null)
            {
                _multiplayerHelperPlayer.Sync_AnimationWeight(animBoolValue);
            }
        }

        /// <summary>
        /// Ids 0, 1 and 2 pick wave, clap and face palm, and any other id plays no animation. Every
        /// id is still passed to Online_Social_Emoticon, so it must be a valid index into
        /// _multiplayerUi3dEmoticons whenever the main HUD is on.
        /// </summary>
        public void Online_Social_PlayInteraction(int interactionId)
        {
            if (interactionId == 0)
            {
                SetAnimationTrigger(animSocial_Wave);
            }
            else if(interactionId == 1)
            {
                SetAnimationTrigger(animSocial_Clap);
            }
            else if (interactionId == 2)
            {
                SetAnimationTrigger(animSocial_FacePalm);
            }

            Online_Social_Emoticon(interactionId);

            // Only the owning client broadcasts the interaction; on a remote copy the call only
            // plays locally.
            if (Online_IsMine)
            {
                _multiplayerHelperPlayer.Sync_Social_Interaction(interactionId);
            }
        }

        /// <summary>
        /// Items in the hands are hidden while an emoticon shows. The window and the 3D emoticon
        /// only appear when the main HUD is on.
        /// </summary>
        public void Online_Social_Emoticon(int interactionId)
        {
            GraphicsRootForItems(false);
            
            if (_gameManager.GetPlayerHud.IsMainHudOn)
            {
                _multiplayerUiEmoticonWindow.SetActive(true);
                _multiplayerUi3dEmoticons[interactionId].SetActive(true);
            }

            // Cancelling first restarts the timer, so a second emoticon within two seconds stays
            // up for a full two seconds from the latest call.
            CancelInvoke(nameof(DisableEmoticon));
            Invoke(nameof(DisableEmoticon), 2f);
        }

        /// <summary>
        /// Restores the hands root and hides the window and every 3D emoticon, whichever one was
        /// shown.
        /// </summary>
        private void DisableEmoticon()
        {
            GraphicsRootForItems(true);
            
            _multiplayerUiEmoticonWindow.SetActive(false);
            for (int i = 0; i < _multiplayerUi3dEmoticons.Length; i++)
            {
                _multiplayerUi3dEmoticons[i].SetActive(false);
            }
        }

        /// <summary>
        /// May run before Start, so the transform is looked up lazily. The camera target is set
        /// only for the local player, so remote characters never take the camera.
        /// </summary>
        public void SetPlayerControlled()
        {
            if (myTransform == null)
            {
                myTransform = GetComponent<Transform>();
            }
            myTransform.rotation = Quaternion.identity;

            if (Online_IsMine)
            {
                CameraController.Instance.SetTarget(cameraTarget);
            }
        }

        /// <summary>
        /// When false, movement input is zeroed, the attack cooldown stops counting down, and the
        /// character turns toward targetToRotateTo instead of following the input direction.
        /// </summary>
        public void SetCharacterState(bool moveMode)
        {
            canMove = moveMode;
        }

        #endregion

        #region Character Physics and Locomotion

        /*This function helps us to see sphere cast lines in the editor used to check ground collisions.*/
        private void OnDrawGizmos()
        {
            // Same cast as HandleCheckGround. A green sphere marks the hit point when ground lies
            // within groundDistanceDesired; a red sphere at groundPoint means no ground was found.
            if (Physics.SphereCast(new Ray(groundPoint.position, Vector3.up * -1f), checkRadius, out var hit, groundDistanceDesired, groundLayersToStep))
            {                
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(hit.point, checkRadius);
            }
            else
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(groundPoint.position, checkRadius);
            }
        }
        
        /*This manages the sphere cast to check if we are touching the ground.*/
        private void HandleCheckGround()
        {
            // Only the owning client runs ground detection and the gravity assist.
            if (!Online_IsMine)
            {
                return;
            }

            // While driving the rigidbody is kinematic, so falling is cleared and no cast is made.
            if (isDriving)
            {
                //If driving here, its a problem, check why this is being called here.
                isFalling = false;
                return;
            }
            
            //Here we cast our ground check using the input variable above.
            if (Physics.SphereCast(new Ray(groundPoint.position, Vector3.up * -1f), checkRadius, out var hit, groundDistanceDesired, groundLayersToStep))
            {
                Debug.DrawRay(groundPoint.position, -1 * hit.distance * Vector3.up, Color.yellow);
                // A hit means ground lies within groundDistanceDesired below groundPoint. During a
                // jump that length is 0, so the character reads as airborne until jumpHoldTimer
                // runs out.
                isTouchingGround = true;
                
                // Ground drag is reapplied on every grounded step, undoing PhysicsSetJump.
                PhysicsSetDefault();
                
                if (isFalling)
                {
                    isFalling = false;
                    // A hard landing follows more than minimumFallingTimer in the air. For
                    // example, 0.8 s against the default 0.5 holds movement for
                    // timerToWaitAfterLanding (0.2 s) and plays the landing effects. A 0.3 s hop
                    // only resets the timer.
                    if (fallingTimer > minimumFallingTimer)
                    {
                        //Can't move until the timer is set again by the jump function
                        moveHoldTimer = timerToWaitAfterLanding;
                        vfxJumpLand.SetActive(true);
                        vfxRunning.SetActive(true);
                        SetAnimationBool(animIsFalling, isFalling);
                        // Recording the value sent stops the change check at the end of this
                        // method from sending it again.
                        _lastIsFalling = isFalling;
                    }

                    fallingTimer = 0;

                    // Landing re-enables the flashlight layer that CallJumpAction turned off. This
                    // only takes effect while the flashlight is on.
                    SetFlashlightAnimatorWeight(true);
                }
            }
            else //We are not touching ground
            {
                // Called from FixedUpdate, so Time.deltaTime here is the fixed step.
                fallingTimer += Time.deltaTime;
                vfxRunning.SetActive(false);
                vfxJumpLand.SetActive(false);
                isTouchingGround = false;
                
                // While jumpHoldTimer runs, CallJumpAction has already set isFalling, so this
                // branch only marks falls that did not start with a jump.
                if (!isFalling && jumpHoldTimer <= 0f)
                {
                    isFalling = true;
                }
                
                // Extra gravity is added only below the squared-speed cap and outside the jump
                // hold, so a fresh jump rises under its own force before being pulled down.
                if (myVelocity < maxFallingSpeedForExtraForce && jumpHoldTimer <= 0f)
                {
                    if (_gameManager != null)
                    {
                        // The game's fixed time scale is preferred; fixedDeltaTime is the fallback
                        // when no GameManager exists.
                        myRigidbody.AddForce(-Vector3.up *
                                             (gravityForceModifier * _gameManager.GetGameFixedTimeScale), gravityForceMode);
                    }
                    else
                    {
                        myRigidbody.AddForce(-Vector3.up *
                                             (gravityForceModifier * Time.fixedDeltaTime), gravityForceMode);
                    }
                }
                
                // Air drag is applied on every airborne step, so velocity in the air is damped far
                // less than on the ground.
                PhysicsSetJump();
            }

            // During a jump, the falling bool is sent to the animator only when it differs from
            // the last value sent, which avoids a sync message every step.
            if (_lastIsFalling != isFalling && jumpHoldTimer > 0f)
            {
                SetAnimationBool(animIsFalling, isFalling);
                _lastIsFalling = isFalling;
            }
        }

        /*For now, this function only checks attacking timer. It is here to be extended in the future (when implement weapons) in case you want to block movement while attacking.*/
        private void HandleWeaponsAndTools()
        {
            // The cooldown does not advance while movement is locked, so an attack started just
            // before a lock keeps its remaining time until canMove returns.
            if (!canMove)
            {
                return;
            }

            if (attackingTimer > 0)
            {
                attackingTimer -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Shows the amount with no decimals, so 12.6 reads as 13. The one-second hide timer
        /// restarts on each hit, so rapid hits keep the number visible.
        /// </summary>
        public void TakeDamage(float dmgAmount)
        {
            //Show attack value
            uiCanvas.SetActive(true);
            uiDamageText.text = $"{dmgAmount:f0}";
            
            //Disable damage ui after a while
            CancelInvoke(nameof(DisableUi));
            Invoke(nameof(DisableUi), 1f);
        }

        private void DisableUi()
        {
            uiCanvas.SetActive(false);
        }
        
        /// <summary>
        /// Refused while a previous attack timer is running or while falling. Otherwise
        /// requiredTimer becomes the cooldown that HandleWeaponsAndTools counts down, and it also
        /// blocks locomotion until it expires.
        /// </summary>
        public void SendAttack(float requiredTimer, bool chopWood, bool mineRocks, bool shovelGround, bool hammerFix, bool canWatering)
        {
            //We are already attacking
            if (attackingTimer > 0f || isFalling)
                return;
            
            attackingTimer = requiredTimer;
            // All action flags are cleared, so at most one is true afterwards. AttackColliderCall
            // picks its effect from them.
            isChoppingWood = false;
            isMiningStones = false;
            isWatering = false;
            isAttackingWeapon = false;
            
            // The first true argument wins, in the order chop, mine, shovel, hammer, water; with
            // none set it is a weapon attack. Shovel and hammer set no flag, so they get no
            // tool-specific effect in AttackColliderCall.
            if (chopWood)
            {
                isChoppingWood = true;
                SetAnimationTrigger(animChopWood);
                audioWeaponOrToolSlash.Play();
            }
            else if (mineRocks)
            {
                isMiningStones = true;
                SetAnimationTrigger(animMining);
                audioWeaponOrToolSlash.Play();
            }
            else if (shovelGround)
            {
                SetAnimationTrigger(animShovelGround);
                audioToolWorking.Play();
            }
            else if (hammerFix)
            {
                SetAnimationTrigger(animHammerFix);
                audioToolWorking.Play();
            }
            else if (canWatering)
            {
                isWatering = true;
                SetAnimationTrigger(animWatering);
                audioToolWorking.Play();
            }
            else
            {
                isAttackingWeapon = true;
                SetAnimationTrigger(animAttack);
                audioWeaponOrToolSlash.Play();
            }

            // The sweat effect, the disabled flashlight layer and the angry face stay until an
            // AttackColliderCall(false) animation event reverses them.
            vfxActionSweat.SetActive(true);
            SetFlashlightAnimatorWeight(false);

            GraphicsFaceChange(FaceTextureOrder.Angry);
        }
        
        /*This function is called by an animation event.*/
        public void AttackColliderCall(bool toggle)
        {
            //Setting the collider in the weapon
            if (itemGraphicIdHandsInUse >= itemsCollider.Length)
            {
                Debug.LogError("CharacterHandler ERROR: wrong ID for itemGraphicIdHandsInUse");
            }
            else
            {
                // An empty itemsCollider means no hand graphics are configured, so the vfx step
                // below is skipped too.
                if (itemsCollider.Length == 0)
                {
                    Debug.LogError("CharacterHandler ERROR: no collider to check in AttackColliderCall");
                    return;
                }
                
                // -1 means nothing is equipped, so there is no collider to switch. A null entry
                // means the equipped hand graphic has no collider of its own.
                if (itemGraphicIdHandsInUse != -1)
                {
                    if (itemsCollider[itemGraphicIdHandsInUse] == null)
                    {
                        Debug.LogWarning("CharacterHandler WARNING: collider is null for id hands in use!");
                    }
                    else
                    {
                        // The collider is enabled only between the opening and closing animation
                        // events, which limits hits to the swing window.
                        itemsCollider[itemGraphicIdHandsInUse].enabled = toggle;
                    }
                }
                else
                {
                    Debug.LogWarning("CharacterHandler WARNING: itemGraphicIdHandsInUse is -1");
                }
            }
            
            
            #region Vfx Check

            // Only the effect matching the flag set by SendAttack follows the toggle. Flags stay
            // set after the swing until the next SendAttack clears them.
            if (isAttackingWeapon)
            {
                vfxSwordAttack.SetActive(toggle);
            }else if (isChoppingWood)
            {
                vfxAxeChop.SetActive(toggle);
            }else if (isMiningStones)
            {
                vfxPickaxeMining.SetActive(toggle);
            } else if (isWatering)
            {
                vfxWateringCan.SetActive(toggle);
            }

            vfxActionSweat.SetActive(toggle);
            
            // Called for both toggle values, so the flashlight layer that SendAttack turned off
            // comes back as the swing starts.
            SetFlashlightAnimatorWeight(true);

            // Only the closing event restores the normal face that SendAttack replaced.
            if (!toggle)
            {
                GraphicsFaceChange(FaceTextureOrder.Normal);
            }
            
            #endregion
        }
        
        /*We set the character interaction and that will "Lock" the character, if in sitting, sleeping or doing something like cooking food.*/
        public void SetCharacterInteraction(CharacterInteraction interaction, float timer = 0f, Transform target = null, int itemGraphicsId = 0, Transform targetToReposition = null)
        {
            // Each branch starts the animation and any effect for the interaction. The value is
            // then stored in myInteraction, which locomotion and SetInteractionFinished read.
            if (interaction == CharacterInteraction.ChatWithMyself)
            {
                SetChatThinking();
            }
            else if (interaction == CharacterInteraction.ShakingTree)
            {
                SetAnimationTrigger(animShakeTree);
                SetTargetToRotateTo(target);
                // Shaking a tree uses a fixed 1.2 s of sweat; the other timed branches take their
                // duration from the timer argument.
                customVfxActionTimer = 1.2f;
                vfxActionSweat.SetActive(true);
            }
            else if (interaction == CharacterInteraction.InteractingWithGround)
            {
                SetAnimationTrigger(animInteractGround);
                SetTargetToRotateTo(target);
                customVfxActionTimer = timer;
                vfxActionSweat.SetActive(true);
            }
            else if (interaction == CharacterInteraction.GettingItem)
            {
                SetAnimationTrigger(animGetItem);
                SetTargetToRotateTo(target);
            }
            else if (interaction == CharacterInteraction.Eating || interaction == CharacterInteraction.Drinking)
            {
                // The food or drink graphic replaces the equipped item without changing
                // itemGraphicIdHandsInUse, so SetInteractionFinished can bring the tool back. An
                // out-of-range id returns before myInteraction is updated.
                ItemDisableAll_HandGraphics();
                if (itemsGraphicsHands.Length <= itemGraphicsId)
                {
                    Debug.LogError("ERROR: wrong eating ITEM graphics ID set.");
                    return;
                }
                //Disabling item on hand
                SetTargetToRotateTo(null);
                
                if (itemGraphicIdHandsInUse >= 0)
                {
                    itemsGraphicsHands[itemGraphicIdHandsInUse].SetActive(false);
                }
                itemsGraphicsHands[itemGraphicsId].SetActive(true);

                if (interaction == CharacterInteraction.Eating)
                {
                    audioEating.Play();
                }
                else
                {
                    audioDrinking.Play();
                }
                
                SetAnimationTrigger(interaction == CharacterInteraction.Eating ? animEating : animDrinking);
                // Tells SetInteractionFinished to play the good-buff effect once.
                useCustomVfxBuff = true;
            }
            else if (interaction == CharacterInteraction.OpenCloseObject)
            {
                SetAnimationTrigger(animInteractStanding);
                SetTargetToRotateTo(target);
            }
            else if (interaction == CharacterInteraction.Sleeping)
            {
                // Without a reposition target no sleep pose is set, yet myInteraction still
                // becomes Sleeping and locomotion freezes.
                if (targetToReposition != null)
                {
                    SetSleep(targetToReposition);
                }
            }
            else if (interaction == CharacterInteraction.PlantSeedsOrHarvest)
            {
                SetAnimationTrigger(animInteractGround);
                customVfxActionTimer = timer;
                vfxActionSweat.SetActive(true);
            }
            else if (interaction == CharacterInteraction.CollectingWater)
            {
                SetAnimationTrigger(animCollectWater);
                customVfxActionTimer = timer;
                vfxActionSweat.SetActive(true);
            }
            else if (interaction == CharacterInteraction.StorageChecking)
            {
                SetAnimationTrigger(animInteractStanding);
                SetTargetToRotateTo(target);
            }
            else if (interaction == CharacterInteraction.CraftingChecking)
            {
                SetAnimationTrigger(animInteractStanding);
                SetTargetToRotateTo(target);
            }
            else if (interaction == CharacterInteraction.PowerGeneratorCheck)
            {
                SetAnimationTrigger(animGetItem);
                SetTargetToRotateTo(target);
            }
            else if (interaction == CharacterInteraction.IntroAnimation)
            {
                SetAnimationTrigger(animBeachWakeUp);
            }
            else if (interaction == CharacterInteraction.EventCheck)
            {
                SetChatThinking();
            }
            else if (interaction == CharacterInteraction.PetAnimal_Crouch)
            {
                SetAnimationTrigger(animPet_Crouch);
                SetTargetToRotateTo(target);
            }
            else if (interaction == CharacterInteraction.PetAnimal_Stand)
            {
                SetAnimationTrigger(animPet_Stand);
                SetTargetToRotateTo(target);
            }


            // Reached by every branch except the bad-id return. Values with no branch above are
            // still stored.
            myInteraction = interaction;
        }

        /// <summary>
        /// The local animator is updated first, then the owner sends a trigger-type sync. Remote
        /// copies apply the same hash locally without broadcasting.
        /// </summary>
        public void SetAnimationTrigger(int animId)
        {
            myAnimator.SetTrigger(animId);
            
            if (Online_IsMine)
            {
                Online_AnimationCall(animId, 0);
            }
        }
        
        public void SetAnimationBool(int animId, bool animValue)
        {
            myAnimator.SetBool(animId, animValue);
            
            if (Online_IsMine)
            {
                Online_AnimationCall(animId, 1, animValue);
            }
        }
        
        public void SetAnimationInt(int animId, int animValue)
        {
            myAnimator.SetInteger(animId, animValue);
            
            if (Online_IsMine)
            {
                Online_AnimationIntCall(animId, animValue);
            }
        }
        
        /// <summary>
        /// Layer 2 is changed only while the flashlight is on. Requests made while it is off are
        /// ignored and leave _lastAnimWeight unchanged.
        /// </summary>
        public void SetAnimationWeight(bool animValue)
        {
            if (!flashlightOn)
            {
                return;
            }
            
            if (_lastAnimWeight == animValue)
            {
                return;
            }
            
            // The weight is all or nothing: 1 when true, 0 when false.
            myAnimator.SetLayerWeight(2, animValue ? 1 : 0);
            _lastAnimWeight = animValue;
            
            if (Online_IsMine)
            {
                Online_AnimationWeight(animValue);
            }
        }
        

        /// <summary>
        /// Snaps the graphics root onto the reposition transform, then unparents it while keeping
        /// that world pose. The sleeping graphics then stay in place independently of the character
        /// body.
        /// </summary>
        private void SetSleep(Transform targetToReposition)
        {
            SetAnimationBool(animSleeping, true);
            characterGraphicsRoot.SetParent(targetToReposition);
            characterGraphicsRoot.localPosition = Vector3.zero;
            characterGraphicsRoot.localRotation = Quaternion.identity;
            blinkingEnabled = false;
            GraphicsFaceChange(FaceTextureOrder.Closed);
            vfxSleeping.SetActive(true);
            
            characterGraphicsRoot.SetParent(null);

            //Cool hack to make the player sleep anywhere and ignore terrain scale. 
            //Object is checking for map colliders and our player is mostly 0,0,0 coordinates to check where it should be instead of checking this root he is separated.
            if (IsMultiplayer && Online_IsMine)
            {
                //We move player and set his position using sleeping position on other clients side.
                _multiplayerHelperPlayer.Sync_SleepPosition(characterGraphicsRoot.position);
            }
        }

        /// <summary>
        /// SetInteractionFinished runs first, so myInteraction leaves Sleeping before the root is
        /// reattached under graphicsRoot and the reset is synced.
        /// </summary>
        public void SetWokeUp()
        {
            SetInteractionFinished();
            SetAnimationBool(animSleeping, false);
            SetRootBackToNormal();
            blinkingEnabled = true;
            GraphicsFaceChange(FaceTextureOrder.Normal);
            vfxSleeping.SetActive(false);
        }

        /// <summary>
        /// Receiving side of the sleep sync: places the detached graphics root at a world position.
        /// </summary>
        public void SetSleepRootPosition(Vector3 sleepPos)
        {
            characterGraphicsRoot.SetParent(null);
            characterGraphicsRoot.position = sleepPos;
        }

        /// <summary>
        /// Reattaches at zero local offset and rotation, undoing SetSleep or SetSleepRootPosition.
        /// </summary>
        public void SetRootBackToNormal()
        {
            characterGraphicsRoot.SetParent(graphicsRoot);
            characterGraphicsRoot.localPosition = Vector3.zero;
            characterGraphicsRoot.localRotation = Quaternion.identity;
            
            if (IsMultiplayer && Online_IsMine)
            {
                //We move player and set his position using sleeping position on other clients side.
                _multiplayerHelperPlayer.Sync_ResetSleepPosition();
            }
        }

        /*Our animations should go back to normal here, with interactions flags set to default*/
        public void SetInteractionFinished()
        {
            //Eating and drinking, we restore the hands to what they were.
            if (myInteraction == CharacterInteraction.Eating || myInteraction == CharacterInteraction.Drinking)
            {
                // Hides the food or drink graphic before the equipped item is restored.
                ItemDisableAll_HandGraphics();

                if (useCustomVfxBuff)
                {
                    // Turning the effect off and on again restarts it even if it is still playing
                    // from an earlier buff.
                    vfxItemBuffGood.SetActive(false);
                    vfxItemBuffGood.SetActive(true);
                    useCustomVfxBuff = false;
                }
                
                // Re-equips with syncOnline false, so no second equip message is sent.
                // ItemType.Tool falls into the hands branch of ItemSetEquipped.
                if (itemGraphicIdHandsInUse >= 0)
                {
                    //ATTENTION: Set item equipped will call sync methods. We should not send them again when we finish. So all data is sent at the beginning of the event.
                    ItemSetEquipped(ItemType.Tool, itemGraphicIdHandsInUse, false, null, false);
                }
            }
            
            // The rotate target is cleared and myInteraction returns to None for every
            // interaction, not only eating and drinking.
            SetTargetToRotateTo(null);
            myInteraction = CharacterInteraction.None;
        }

        /// <summary>
        /// Random.Range with two ints excludes the upper bound, so the target is 0 or 1 and
        /// Mathf.Round leaves it unchanged.
        /// </summary>
        public void SetChatThinking()
        {
            chatSmoothOptionDesired = Mathf.Round(Random.Range(0, 2));
            SetAnimationBool(animThinking, true);
        }

        /// <summary>
        /// Owner-only, because the blend value is written straight to the animator with no sync
        /// call.
        /// </summary>
        private void HandleChatThinkingSmooth()
        {
            if (!Online_IsMine)
            {
                return;
            }
            
            // Moves Time.deltaTime * 4 of the remaining gap each frame. At 60 fps that is about
            // 6.7% of the way from 0 toward 1 per frame.
            chatSmoothOptionCurrent = Mathf.Lerp(chatSmoothOptionCurrent, chatSmoothOptionDesired, Time.deltaTime * 4f);
            myAnimator.SetFloat(animThinkingOption, chatSmoothOptionCurrent);
        }

        public void SetChatThinkingDone()
        {
            SetAnimationBool(animThinking, false);
        }

        /// <summary>
        /// Tiredness also shows sweat. Together with isInBadMood it blocks running and cuts the
        /// speed cap to a third.
        /// </summary>
        public void SetTiredToggle(bool tired)
        {
            isTired = tired;
            SetAnimationBool(animIsTired, tired);
            vfxActionSweat.SetActive(tired);
        }

        public void SetBadMoodToggle(bool toggle)
        {
            isInBadMood = toggle;
            SetAnimationBool(animInInBadMood, toggle);
        }

        /// <summary>
        /// Flips the state and sets the animator directly rather than through SetAnimationBool, so
        /// the flashlight is synced as its own message.
        /// </summary>
        public void SetFlashlightToggle()
        {
            flashlightOn = !flashlightOn;
            myAnimator.SetBool(animFlashlightOn, flashlightOn);
            flashLightGraphics.SetActive(flashlightOn);
            audioFlashlight.Play();

            if (Online_IsMine)
            {
                Online_SyncFlashlight(flashlightOn);
            }
        }

        /// <summary>
        /// Sets flashlightOn to the opposite of force, then flips it, leaving it equal to force. So
        /// false turns the light off and true turns it on, and the sound plays either way.
        /// </summary>
        public void SetFlashlightToggle(bool force)
        {
            flashlightOn = !force;
            SetFlashlightToggle();
        }

        public void SetFlashlightAnimatorWeight(bool isOn)
        {
            SetAnimationWeight(isOn);
        }

        /// <summary>
        /// Called as the shovel goes in. A short downward ray from shovelHitPosition decides
        /// whether diggable ground was hit. Objects tagged PropNormal, SceneryProp or PropGround
        /// leave _shovelHitTerrain false.
        /// </summary>
        public void CallShovelGroundIn()
        {
            _shovelHitTerrain = false;
            if (Physics.Raycast(shovelHitPosition.position, Vector3.up * -1f, out var hit,
                    shovelCheckDistance, shovelGroundLayer))
            {
                if (hit.transform.CompareTag("PropNormal") || hit.transform.CompareTag("SceneryProp") || hit.transform.CompareTag("PropGround"))
                {
                    return;
                }
                
                // This dirt effect is not gated by ownership, unlike the item drop in
                // CallShovelGroundOut.
                VfxSystem.Instance.CallByGroundType(SceneGroundType.Dirt, shovelVfxPosition.position, Quaternion.identity, false);
                _shovelHitTerrain = true;
            }
        }

        /// <summary>
        /// Spawns items only offline or on the owning client. Remote copies return before touching
        /// _shovelHitTerrain.
        /// </summary>
        public void CallShovelGroundOut()
        {
            if (IsMultiplayer && (!_multiplayerHelperPlayer.IsMine))
            {
                return;
            }
            
            if (_shovelHitTerrain)
            {
                _shovelHitTerrain = false;
                VfxSystem.Instance.CallByGroundType(SceneGroundType.Dirt, shovelVfxPosition.position, Quaternion.identity, true);
                // The ground item count is Random.Range(1, shovelGroundQty), which gives 1 or 2
                // with the default 3.
                _gameManager.CreateItemInScene(_gameManager.GetShovelGroundItem, shovelVfxPosition.position, Random.Range(1, shovelGroundQty), true, _gameManager.GetShovelGroundItem.GetBaseResistance, false);
                // Random.Range(0, 10) yields 0 to 9, and only 5 to 9 pass, so worms drop half the
                // time.
                if (Random.Range(0, 10) > 4)
                {
                    _gameManager.CreateItemInScene(_gameManager.GetShovelWormGroundItem, shovelVfxPosition.position, Random.Range(1, shovelGroundQty), true, _gameManager.GetShovelWormGroundItem.GetBaseResistance, false);    
                }
            }
        }

        //Fainted and dead mechanics are very similar at the moment, but it can change.
        public void SetFaintedOrDead()
        {
            // Storing Fainted in myInteraction freezes locomotion. Hand graphics are hidden here,
            // and ReviveCharacter does not bring them back.
            SetAnimationBool(animFainted, true);
            myInteraction = CharacterInteraction.Fainted;
            ItemDisableAll_HandGraphics();
            GraphicsFaceChange(FaceTextureOrder.Closed);
        }

        public void ReviveCharacter()
        {
            SetAnimationBool(animFainted, false);
            myInteraction = CharacterInteraction.None;
            GraphicsFaceChange(FaceTextureOrder.Normal);
        }

        /// <summary>
        /// Besides the animation, holding a container makes SetMovementInput drop the run input.
        /// </summary>
        public void ContainerHoldingToggle(bool hold)
        {
            isHoldingTwoHandsItem = hold;
            SetAnimationBool(animHoldingContainer, isHoldingTwoHandsItem);
        }

        /// <summary>
        /// Spawns from handsPosition along the graphics root's forward, which is the way the
        /// character visibly faces, not the body transform's forward.
        /// </summary>
        public void ThrowWeaponToHit()
        {
            Debug.Log("Player threw a weapon...");
            SetAnimationTrigger(animGetItem);
            _gameManager.CreateThrowableWeapon(0, handsPosition.position, characterGraphicsRoot.forward);
        }

        public void ThrowItem()
        {
            Debug.Log("Player threw an item...");
            SetAnimationTrigger(animGetItem);
            _gameManager.CreateThrowableItem(1, handsPosition.position, characterGraphicsRoot.forward);
        }
        
        #endregion

        #region Graphics

        /*This is called for extra animations done by a required timer. This can be changed in the future while adding new action.*/
        private void HandleCustomVfx()
        {
            // Counts the timed sweat down and clamps it at zero; a tree shake's 1.2 s hides the
            // sweat after 1.2 s of frames. A zero timer leaves the effect alone, so sweat started
            // by attacks or tiredness is not switched off here.
            if (customVfxActionTimer > 0f)
            {
                customVfxActionTimer -= Time.deltaTime;
                if (customVfxActionTimer <= 0f)
                {
                    customVfxActionTimer = 0f;
                    vfxActionSweat.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Breath shows only outdoors in winter. It is evaluated only when this is called, so a
        /// change of scene or season needs another call.
        /// </summary>
        public void CheckSnowBreathVfx()
        {
            if (_gameManager != null)
            {
                //Temperate
                if (_gameManager.GetLastSceneAmbientType == SceneAmbientType.Outdoor)
                {
                    vfxSnowBreath.SetActive(_gameManager.GetIfItIsWinter);            
                }
                else
                {
                    vfxSnowBreath.SetActive(false);
                }
            }
        }

        /*Setting all Hand item graphics to false by default.*/
        public void ItemDisableAll_HandGraphics()
        {
            // Colliders are switched off too, so no hidden item keeps a live hitbox. itemsCollider
            // is null before Start, so this cannot run earlier.
            for (int i = 0; i < itemsGraphicsHands.Length; i++)
            {
                itemsGraphicsHands[i].SetActive(false);
            }
            
            for (int j = 0; j < itemsCollider.Length; j++)
            {
                if (itemsCollider[j] != null)
                {
                    itemsCollider[j].enabled = false;
                }
            }
        }
        
        /*Setting all Bag item graphics to false by default.*/
        private void ItemDisableAll_BagGraphics()
        {
            for (int i = 0; i < itemsGraphicsBags.Length; i++)
            {
                itemsGraphicsBags[i].SetActive(false);
            }
        }
        
        /*Setting all Accessory item graphics to false by default.*/
        private void ItemDisableAll_AccessoriesGraphics()
        {
            for (int i = 0; i < itemsGraphicsAccessories.Length; i++)
            {
                itemsGraphicsAccessories[i].SetActive(false);
            }
        }
        
        /*Setting all Hat item graphics to false by default.*/
        private void ItemDisableAll_HatsGraphics()
        {
            for (int i = 0; i < itemsGraphicsHats.Length; i++)
            {
                itemsGraphicsHats[i].SetActive(false);
            }
        }
        
        /*Setting all Clothes item M/F graphics to false by default.*/
        private void ItemDisableAll_ClothesGraphics()
        {
            for (int i = 0; i < _itemsGraphicsClothesM.Length; i++)
            {
                _itemsGraphicsClothesM[i].SetActive(false);
            }
            for (int i = 0; i < _itemsGraphicsClothesF.Length; i++)
            {
                _itemsGraphicsClothesF[i].SetActive(false);
            }
            
            // Both shoe objects go off here; ItemClothes_Set then turns on the one for the chosen
            // set.
            _itemsGraphicsShoesM.SetActive(false);
            _itemsGraphicsShoesF.SetActive(false);
        }

        /// <summary>
        /// For each type the slot is cleared first, then the id is range-checked. An out-of-range
        /// id therefore leaves the slot empty and skips the sound and the sync.
        /// </summary>
        public void ItemSetEquipped(ItemType iType, int itemGraphicsId, bool isBucketWater, AudioClip audioSfx, bool syncOnline = true)
        {
            if (!_readyForMultiplayer)
            {
                return;
            }
            
            if (iType == ItemType.Bag)
            {
                ItemDisableAll_BagGraphics();
                if (itemsGraphicsBags.Length <= itemGraphicsId)
                {
                    Debug.LogError("ERROR: wrong ITEM BAG graphics ID set.");
                    return;
                }

                itemGraphicIdBagInUse = itemGraphicsId;
                itemsGraphicsBags[itemGraphicIdBagInUse].SetActive(true);
            }
            else if(iType == ItemType.Hat)
            {
                ItemDisableAll_HatsGraphics();
                if (itemsGraphicsHats.Length <= itemGraphicsId)
                {
                    Debug.LogError("ERROR: wrong ITEM HAT graphics ID set.");
                    return;
                }

                itemGraphicIdHatInUse = itemGraphicsId;
                itemsGraphicsHats[itemGraphicIdHatInUse].SetActive(true);
            }
            else if (iType == ItemType.Clothes)
            {
                // Clothes reuse the set last chosen through ItemClothes_Set, which starts at 0.
                ItemClothes_Set(_genderSelected, itemGraphicsId);
            }
            else
            {
                // Every other type, tools included, goes to the hands.
                ItemDisableAll_HandGraphics();
                if (itemsGraphicsHands.Length <= itemGraphicsId)
                {
                    Debug.LogError("ERROR: wrong ITEM HAND graphics ID set.");
                    return;
                }

                itemGraphicIdHandsInUse = itemGraphicsId;
                // The bucket state is set for any hand item, so woodBucketWaterOrNot must hold at
                // least two objects.
                ItemWoodBucketReset(isBucketWater);
                itemsGraphicsHands[itemGraphicIdHandsInUse].SetActive(true);
            }
            
            // Item Equipped SFX
            audioEquipItem.clip = audioSfx;
            audioEquipItem.Play();

            // SetInteractionFinished passes false so a restored item is not sent twice.
            if (syncOnline)
            {
                Online_SyncItemEquipped(iType, itemGraphicsId, isBucketWater);
            }
        }

        /// <summary>
        /// Stays 0 until ItemClothes_Set is called.
        /// </summary>
        private int _genderSelected;
        /// <summary>
        /// 0 picks the M set and its shoes, and 1 picks the F set; any other value leaves all
        /// clothes hidden. clothesId must index the chosen array.
        /// </summary>
        public void ItemClothes_Set(int gender, int clothesId)
        {
            _genderSelected = gender;
            ItemDisableAll_ClothesGraphics();
            
            if (gender == 0)
            {
                _itemsGraphicsClothesM[clothesId].SetActive(true);
                _itemsGraphicsShoesM.SetActive(true);
            }else if (gender == 1)
            {
                _itemsGraphicsClothesF[clothesId].SetActive(true);
                _itemsGraphicsShoesF.SetActive(true);
            }
        }

        public void ItemWoodBucketReset(bool isBucketWater)
        {
            for (int i = 0; i < woodBucketWaterOrNot.Length; i++)
            {
                woodBucketWaterOrNot[i].SetActive(false);
            }

            // Index 0 is the dry bucket and index 1 the filled one, so exactly one of them shows.
            woodBucketWaterOrNot[0].SetActive(!isBucketWater);
            woodBucketWaterOrNot[1].SetActive(isBucketWater);
        }

        /*Removing items graphics for each type.*/
        public void ItemRemoveEquipped(ItemType iType, int itemGraphicsId)
        {
            // Negative ids are ignored, which covers the -1 "nothing equipped" value.
            if (itemGraphicsId < 0)
            {
                return;
            }
            
            if (iType == ItemType.Bag)
            {
                // Both the given id and the recorded id are hidden in case they differ. The
                // recorded bag id itself is not reset.
                itemsGraphicsBags[itemGraphicsId].SetActive(false);
                if (itemGraphicIdBagInUse > -1)
                {
                    itemsGraphicsBags[itemGraphicIdBagInUse].SetActive(false);
                }
            }
            else if(iType == ItemType.Hat)
            {
                // Hats are cleared all at once, so the id here only has to pass the negative
                // check.
                ItemDisableAll_HatsGraphics();
            } else if (iType == ItemType.Clothes)
            {
                // Removing clothes falls back to clothes id 0 of the current set rather than
                // leaving none shown.
                ItemDisableAll_ClothesGraphics();
                ItemClothes_Set(_genderSelected, 0);            
            } 
            else 
            {
                itemsGraphicsHands[itemGraphicsId].SetActive(false);
                if (itemGraphicIdHandsInUse > -1)
                {
                    itemsGraphicsHands[itemGraphicIdHandsInUse].SetActive(false);
                }

                // Marks the hands empty, which AttackColliderCall and SetInteractionFinished
                // check.
                itemGraphicIdHandsInUse = -1;
            }
        }

        public void CharacterGraphicsToggle(bool toggle)
        {
            graphicsRoot.gameObject.SetActive(toggle);
        }

        /// <summary>
        /// Shows or hides everything under handsPosition; emoticons hide it while they are visible.
        /// </summary>
        public void GraphicsRootForItems(bool toggle)
        {
            handsPosition.gameObject.SetActive(toggle);
        }

        private void GraphicsFaceChange(FaceTextureOrder textureOrder)
        {
            _characterFaceHandler.ChangeFaceGraphic(textureOrder);
        }
        
        #endregion
        
        #region Mechanics

        /*This function calls basic physics and locomotion inputs.*/
        private void HandleLocomotionData()
        {
            // Owner-only physics step. The early exits, in order, are a remote copy, driving or
            // fishing, and sleeping or fainted; the last two also zero the rigidbody so the body
            // stays put.
            if (!Online_IsMine)
            {
                return;
            }
            
            if (isDriving || _isFishing)
            {
                isMoving = false;
                inputVertical = 0;
                inputHorizontal = 0;
                myRigidbody.velocity = Vector3.zero;
                myRigidbody.angularVelocity = Vector3.zero;
                return;
            }
            
            // Squared speed: a velocity of (3, 0, 4) gives 25. isMoving needs more than 0.01,
            // which is a real speed above 0.1.
            myVelocity = myRigidbody.velocity.sqrMagnitude;

            isMoving = myVelocity > 0.01f;

            if (_gameManager != null)
            {
                // With the fallback and the defaults, 5 * 0.02 gives a per-step velocity change of
                // 0.1 per unit of input.
                desiredMoveSpeed = moveSpeed * _gameManager.GetGameFixedTimeScale;
            }
            else
            {
                desiredMoveSpeed = moveSpeed * Time.fixedDeltaTime;
            }

            // Movement prohibited when dead or when sleeping (interaction animation that locks movements).
            if (myInteraction == CharacterInteraction.Sleeping || myInteraction == CharacterInteraction.Fainted)
            {
                inputVertical = 0;
                inputHorizontal = 0;
                myRigidbody.velocity = Vector3.zero;
                myRigidbody.angularVelocity = Vector3.zero;
                return;
            }
            
            // A movement lock only zeroes the input. The timers and the target rotation below
            // still run.
            if (!canMove)
            {
                //Blocking movements, but calling animations if needed.
                inputVertical = 0;
                inputHorizontal = 0;
            }
            
            // The hold timers use Time.smoothDeltaTime even though this runs in FixedUpdate.
            if (moveHoldTimer > 0f)
            {
                moveHoldTimer -= Time.smoothDeltaTime;
            }

            if (jumpHoldTimer > 0f)
            {
                //We Decrease Jump Timer Until Zero, no other checks here, so we don't block any inputs.
                jumpHoldTimer -= Time.smoothDeltaTime;
                if (jumpHoldTimer <= 0f)
                {
                    // Ends the jump window by restoring the normal ground cast length.
                    groundDistanceDesired = groundBaseDistance;
                }
            }

            // Attacking skips movement, jumping and rotation for the rest of this step; the hold
            // timers above have already counted down.
            if (attackingTimer > 0f)
            {
                // We Are Attacking, Wait for Timer.
                return;
            }
            
            if (isTired || isInBadMood)
            {
                inputRunning = false;
            }

            // Running needs both motion and the run input, so a run input while standing still
            // does not count.
            isRunning = isMoving && inputRunning;

            //Initialize as not tired and not in bad mood.
            float maxVelocityActual = isRunning ? maxVelocity * 2f : maxVelocity;

            // Forces are applied only after both hold timers have finished.
            if (moveHoldTimer <= 0f && jumpHoldTimer <= 0f)
            {
                //Moving character, based on inputs from other scripts or joystick
                if (isTired || isInBadMood)
                {
                    // Tiredness or bad mood overrides the cap with a third of maxVelocity: 18 / 3
                    // = 6 squared, about 2.45 real speed.
                    maxVelocityActual = maxVelocity/3f;
                }

                // Force is added only while the squared speed is below the cap, so speed settles
                // near the cap instead of growing.
                if (myVelocity < maxVelocityActual)
                {
                    //Character Movements
                    myRigidbody.AddForce(new Vector3(inputVertical, 0f, inputHorizontal) * desiredMoveSpeed, moveForceMode);
                }

                // In the air the same input is applied again as an Impulse, which depends on mass,
                // on top of the velocity change above.
                if (!isTouchingGround)
                {
                    //If falling or jumping, we need an extra force to go down when pressing AWS Keys and W/S Joy movements.
                    myRigidbody.AddForce(new Vector3(inputVertical, 0f, inputHorizontal) * desiredMoveSpeed, ForceMode.Impulse);
                }
            }


            // A pending jump fires when the character is grounded with both timers done. Failing
            // that, it still fires while fallingTimer is within minimumFallingTimer, allowing a
            // jump just after leaving an edge. Any other pending jump is discarded.
            if (isTouchingGround && moveHoldTimer <= 0f && jumpHoldTimer <= 0f)
            {
                //Call Jump only if we are touching the ground, from timer 0 (ready to jump) and we are not rotating movements.
                if (inputJumped)
                {
                    CallJumpAction();
                }
            }else if (inputJumped && fallingTimer <= minimumFallingTimer)
            {
                CallJumpAction();
            }
            else if (inputJumped)
            {
                inputJumped = false;
            }

            //Handle our graphics and collider rotation, for squat (rotation by axis) and crawler (360 rotation)
            if (canMove)
            {
                // Facing follows KeyInputHorizontalAxis and KeyInputVerticalAxis, mapped as
                // (horizontal, 0, vertical), rather than the stored input fields.
                if (Mathf.Abs(KeyInputHorizontalAxis) > 0f || Mathf.Abs(KeyInputVerticalAxis) > 0f)
                {
                    //Get each character direction and move it to the position indicated by the input. Used to turn it to and fro.
                    var direction = new Vector3(KeyInputHorizontalAxis, 0, KeyInputVerticalAxis);
                    //Don't lock the character to 0
                    if (direction.sqrMagnitude < 0.01f)
                        return;
                    
                    // Only the graphics root turns; the rigidbody keeps its rotation.
                    characterGraphicsRoot.rotation = Quaternion.LookRotation(direction);
                }
            }
            
            //Rotate to a target or the player
            if (!canMove && targetToRotateTo != null)
            {
                // Target position with the same Y as this object
                var targetPos = (targetToRotateTo.position - characterGraphicsRoot.position).normalized;
                //Don't lock the character to 0
                if (targetPos.sqrMagnitude < 0.01f)
                    return;

                
                // Turns Time.deltaTime * 10 of the remaining angle per step toward the target and
                // keeps only the yaw, so the character never tilts up or down.
                var lookDirection = Quaternion.LookRotation(targetPos); // Rotation needed to look at target position
                var currentRotation = characterGraphicsRoot.rotation;
                    
                currentRotation = Quaternion.Slerp(currentRotation, lookDirection, Time.deltaTime * 10f); // slerp    ... 10 is total constant     
                currentRotation = Quaternion.Euler(0.0f, currentRotation.eulerAngles.y, 0.0f); // restricting   

                characterGraphicsRoot.rotation = currentRotation;                 
            }
        }

        /// <summary>
        /// Last falling bool sent to the animator, either by the change check in HandleCheckGround
        /// or by a hard landing.
        /// </summary>
        private bool _lastIsFalling;
        /// <summary>
        /// Sets isFalling at once and shortens the ground cast to zero, so the next check cannot
        /// read the take-off as a landing. jumpHoldTimer keeps the extra gravity and input forces
        /// off until it runs out.
        /// </summary>
        private void CallJumpAction()
        {
            inputJumped = false;
            
            isFalling = true;
            SetAnimationTrigger(animJump);
            
            //We add the timer
            jumpHoldTimer = timerToWaitAfterJump;
            
            audioJump.Play();
            PhysicsSetJump();

            groundDistanceDesired = 0f;
            
            myRigidbody.velocity.Set(0f, 0f, 0f);
            myRigidbody.angularVelocity = Vector3.zero;

            var tick = 0f;
            
            if (_gameManager != null)
            {
                tick = _gameManager.GetGameFixedTimeScale;
            }
            else
            {
                tick = Time.fixedDeltaTime;
            }

            // Diagonal input halves the side force: inputs (1, 1) give 95 on each side axis with
            // the default 190. The upward part is jumpForceUp times tick, so 260 * 0.02 = 5.2 on
            // the fallback.
            if (inputVertical != 0 && inputHorizontal != 0)
            {
                myRigidbody.AddForce(new Vector3(inputVertical/2 * jumpForceSides,
                    1 * jumpForceUp, inputHorizontal/2 * jumpForceSides) * tick, jumpForceMode);
            }
            else
            {
                myRigidbody.AddForce(new Vector3(inputVertical * jumpForceSides,
                    1 * jumpForceUp, inputHorizontal * jumpForceSides) * tick, jumpForceMode);
            }

            //Disable Flashlight Animation
            SetFlashlightAnimatorWeight(false);
        }

        /// <summary>
        /// Ground drag (20 by default) against 0.7 from PhysicsSetJump; HandleCheckGround switches
        /// between the two every physics step.
        /// </summary>
        private void PhysicsSetDefault()
        {
            myRigidbody.drag = physicsDrag;
            myRigidbody.angularDrag = physicsAngularDrag;
        }

        private void PhysicsSetJump()
        {
            myRigidbody.drag = physicsJumpDrag;
            myRigidbody.angularDrag = physicsJumpAngularDrag;
        }

        /// <summary>
        /// Clears any rotate target first, so the locomotion step does not turn the character back
        /// toward it.
        /// </summary>
        public void RotateCustomGraphics(Vector3 angle)
        {
            targetToRotateTo = null;
            characterGraphicsRoot.rotation = Quaternion.Euler(angle);
        }
        
        /*To trigger animation of moving, as you can see below here this function check rigidbody velocity to call run or walk.*/
        private void HandleBasicAnimations()
        {
            if (!Online_IsMine)
            {
                //This player is controlled by someone else, so we should not run here anything about inputs.
                return;
            }
            
            // Uses real speed, not squared. At or below physicsAnimationAdjust the parameter is 0,
            // walking caps it at animationRunSmoothBase, and running passes it unclamped. For
            // example, a speed of 3 gives 1.5 when walking and 3 when running.
            var animSpeed = myRigidbody.velocity.magnitude;

            if (animSpeed <= physicsAnimationAdjust)
            {
                myAnimator.SetFloat(animMoveSpeed, 0);
                return;
            }

            myAnimator.SetFloat(animMoveSpeed,
                isRunning ? animSpeed : Mathf.Min(animSpeed, animationRunSmoothBase));
        }

        /// <summary>
        /// Only stores the input; HandleLocomotionData applies it on the next physics step.
        /// Carrying a two-handed item forces walking.
        /// </summary>
        public void SetMovementInput(float vertical, float horizontal, bool run)
        {
            inputVertical = vertical;
            inputHorizontal = horizontal;
            inputRunning = run;

            if (isHoldingTwoHandsItem)
            {
                inputRunning = false;
            }
        }

        /// <summary>
        /// Only records the request; the jump itself happens in HandleLocomotionData through
        /// CallJumpAction, which re-checks ground and timers.
        /// </summary>
        public void SetJump()
        {
            //If we are touching ground, not falling and timers are zero to move/jump = Can Jump.
            if (!isTouchingGround || isFalling || moveHoldTimer > 0f || jumpHoldTimer > 0f)
                return;

            inputJumped = true;

        }

        public void SetTargetToRotateTo(Transform target)
        {
            targetToRotateTo = target;
        }

        public void PhysicsStopCharacter()
        {
            myRigidbody.velocity = Vector3.zero;
            myRigidbody.angularVelocity = Vector3.zero;
        }


        #endregion
        

        #region Fishing

        /// <summary>
        /// The Fishing int is 1 after FishingStart, 2 after FishingBiteTheLine and 0 after
        /// FishingEnds. _isFishing freezes locomotion until FishingEnds.
        /// </summary>
        public void FishingStart()
        {
            _isFishing = true;
            SetAnimationTrigger(animFishingStart);
            SetAnimationInt(animFishing, 1);
        }
        
        public void FishingBiteTheLine()
        {
            SetAnimationInt(animFishing, 2);
            vfxActionSweat.SetActive(true);
        }
        
        public void FishingEnds()
        {
            _isFishing = false;
            vfxActionSweat.SetActive(false);
            SetAnimationInt(animFishing, 0);
        }

        #endregion
        
        #region BicycleMethods

        /// <summary>
        /// A kinematic body and a trigger collider take the character out of physics while driving,
        /// and the ground check and locomotion step then skip movement. The bike bool is set
        /// directly on the animator with no sync. SetFlashlightToggle(false) forces the light off
        /// and plays its sound.
        /// </summary>
        public void SetCharacterDriving()
        {
            isDriving = true;
            myRigidbody.isKinematic = true;
            myRigidbody.interpolation = RigidbodyInterpolation.None;
            _characterCollider.isTrigger = true;
            characterGraphicsRoot.localRotation = Quaternion.identity;
            vfxRunning.SetActive(false);
            myAnimator.SetBool(animBike_Driving, true);
            
            PhysicsStopCharacter();
            SetFlashlightToggle(false);
        }
        
        /// <summary>
        /// Reverses SetCharacterDriving, except the flashlight, which stays off.
        /// </summary>
        public void SetCharacterNotDriving()
        {
            isDriving = false;
            myRigidbody.isKinematic = false;
            myRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            myRigidbody.velocity = Vector3.zero;
            characterGraphicsRoot.localRotation = Quaternion.identity;
            _characterCollider.isTrigger = false;
            vfxRunning.SetActive(true);
            myAnimator.SetBool(animBike_Driving, false);
        }


        private void HandleDriving()
        {
            if (IsMultiplayer && (!Online_IsMine))
            {
                return;
            }
            
            if (!isDriving)
            {
                return;
            }
        }
        
        /*This function is called by the bicycle code.*/
        public void UpdateDrivingTurning(float turningValue)
        {
            // Writes the turning value straight to the Bike_Cycling float, with no sync call.
            myAnimator.SetFloat(animBike_Cycling, turningValue);
        }

        #endregion
        
    }
}
