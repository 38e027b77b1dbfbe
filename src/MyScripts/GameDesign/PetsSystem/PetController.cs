/*
 * Runs one pet's behaviour each frame through a NavMeshAgent and its Animator: wandering to random
 * waypoints near its home, idle eating, sleeping at home at night, chasing a thrown ball, random
 * sounds, blinking and a timed info panel. Update calls HandleAI, HandleBlinkingAnimation and
 * HandleSleeping, and the shared animalAction field decides which logic runs: None lets the pet
 * roam, while Sleeping and InteractingWithPlayer stop waypoint decisions. In multiplayer only the
 * master client picks destinations and sleep changes and sends them through GameManager Online_*
 * calls. Other clients receive them through the GameManager static events subscribed in OnEnable,
 * filtered by the pet's unique id, and apply them with castOnline false so they are not sent
 * again. SetupPet stores the data and home, then reruns Start so the first waypoint uses that
 * home.
 */
namespace MyScripts.GameDesign.PetsSystem
{
    using Creatures;
    using GameCore;
    using GameLogic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.AI;
    using Utilities;
    using Random = UnityEngine.Random;

    public class PetController : JokerBehaviour
    {
        #region VARIABLES

        /// <summary>
        /// Animator parameter names are hashed once here so the per-frame SetFloat, SetTrigger and
        /// SetBool calls skip string lookups.
        /// </summary>
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");
        private readonly int animEating = Animator.StringToHash("Eating");
        private readonly int animSleep = Animator.StringToHash("Sleep");

        /// <summary>
        /// ChangeFaceGraphic indexes this array with the int value of FaceTextureOrder, so each
        /// texture must sit at its enum value's index.
        /// </summary>
        [Tooltip("Order should be the same for all NPCs, check enum ")]
        [SerializeField] private Texture[] faceTextures;
        [SerializeField] private bool blinkingEnabled;
        [SerializeField] private SkinnedMeshRenderer faceRenderer;

        [Header("======== SETUP")]
        [Tooltip("Can this pet move?")]
        [SerializeField, ReadOnly] private bool isControllable;
        [Tooltip("What is the current action of this pet?")]
        [SerializeField, ReadOnly] private CreatureAction animalAction;
        [Tooltip("Data as a reference for this pet")]
        [SerializeField, ReadOnly] private PetData _myPetData;
        [Tooltip("Owned data to be saved from this pet")]
        [SerializeField, ReadOnly] private PetSaveData _savedOwnedData;
        [Tooltip("When sleeping animation is triggered.")]
        [SerializeField, ReadOnly] private bool sleepingMode;
        [Tooltip("Does this pet have a ball in his mouth?")]
        [SerializeField, ReadOnly] private bool _hasPetBall;
        [SerializeField, ReadOnly] private bool _goingAfterBall;
        [SerializeField, ReadOnly] private float _maxTimerSearchingBall;

        [Header("======== MULTIPLAYER")]
        [Tooltip("When a player is interacting with it.")]
        [SerializeField, ReadOnly] private bool _petIsBusy;

        [Header("======== SOUNDS")]
        [SerializeField, Range(3f, 20f)] private float soundTimeRangeMin = 4f;
        [SerializeField, Range(3f, 20f)] private float soundTimeRangeMax = 12f;
        [SerializeField] private CreatureSoundController soundController;

        [Header("======== PATHFINDING")]
        [Tooltip("Max moving speed.")]
        [SerializeField] private float maxVelocity = 1;
        /// <summary>
        /// Length in seconds of eatingTimer; while it runs HandleAI returns early, so sounds and
        /// waypoint changes wait.
        /// </summary>
        [Tooltip("Simulation only, the eating mechanic is not here, but in CreatureManager.")]
        [SerializeField] private float timeItNeedsToEat = 2f;
        /// <summary>
        /// Multiplies the agent's actual velocity before it is written to the MoveSpeed animator
        /// parameter.
        /// </summary>
        [SerializeField] private float animationFixSpeed = 2f;
        [SerializeField] private NavMeshAgent navMeshAgent;
        [Tooltip("Speed that we want.")]
        [SerializeField, ReadOnly] private float desiredSpeed;

        [Header("======== WAYPOINTS")]
        [Tooltip("Max distance to search for waypoints on X and Z position (here Y = Z).")]
        [SerializeField] private Vector2 wpMaxDistance;
        [Tooltip("Minimum time to change waypoint. If it is too low, it may increase performance. Called in Start.")]
        [SerializeField, Range(1, 50)] private float minTimeToChangeWp = 8f;
        [Tooltip("Maximum time to change waypoint. If it is too low, it may increase performance. Called in Start.")]
        [SerializeField, Range(1, 50)] private float maxTimeToChangeWp = 12f;
        [Tooltip("Place where the animal can go to sleep, where this animal's home is.")]
        [SerializeField, ReadOnly] private Vector3 homePosition;
        [Tooltip("Current destination waypoint.")]
        [SerializeField, ReadOnly] private Vector3 wpDestination;
        [Tooltip("How long should the animal stay in the same position.")]
        [SerializeField, ReadOnly] private float wpTimerToChange;
        [SerializeField, ReadOnly] private float myVelocity;
        [SerializeField, ReadOnly] private float wpDistance;

        [Header("======== UI")]
        [SerializeField] private GameObject uiCanvas;
        [SerializeField] private TextMeshProUGUI uiAnimalInfo;

        [Header("======== GRAPHICS")]
        [SerializeField] private GameObject graphicsRoot;
        [SerializeField, ReadOnly] private float blinkingTimer;
        [SerializeField, ReadOnly] private FaceTextureOrder blinkOrder;
        private static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");

        //cache
        private Transform myTransform;
        private Animator myAnimator;
        /// <summary>
        /// While positive, blinking is paused; when it reaches zero the face returns to Normal.
        /// </summary>
        private float faceTemporaryTimer;
        /// <summary>
        /// Countdown between eating rolls while the pet stands idle at its waypoint.
        /// </summary>
        private float simulateEatingTimer;
        /// <summary>
        /// While positive, the pet is in its eating animation and HandleAI returns early after
        /// counting it down.
        /// </summary>
        private float eatingTimer;
        private float soundTimer;

        //---- CALBACKS
        [SerializeField] private GameObject _loveVfx;
        [SerializeField] private GameObject _petBallInMouth;

        //------ COMPONENTS
        private PetPlayerCheck _petPlayerCheck;

        // VARIABLES
        private Transform _ballToFollow;
        /// <summary>
        /// Ball-chase time limit, set to 10 seconds in SetGoingAfterBall; expiry ends the chase.
        /// </summary>
        private float _petBallSearchTimer;
        /// <summary>
        /// Interval until the chase path is recomputed toward the ball's current position.
        /// </summary>
        private float _petBallPathTimer;

        #endregion

        #region GETTERS

        public CreatureAction GetAnimalAction
        {
            get { return animalAction; }
        }

        public PetData GetMyPetData
        {
            get { return _myPetData; }
        }

        public PetSaveData GetMySavedOwnedData
        {
            get { return _savedOwnedData; }
        }

        public bool GetPetIsBusy
        {
            get { return _petIsBusy; }
        }
        
        public bool PetHasBall
        {
            get { return _hasPetBall; }
        }

        public bool PetIsGoingAfterBall
        {
            get { return _goingAfterBall; }
        }

        #endregion

        #region INIT

        //Subscriptions for online actions calls
        private void OnEnable()
        {
            // These static events fire for every pet, so each handler compares the event's id with
            // this pet's unique id before acting.
            GameManager.OnGameStateChange += OnGameStateChanged;
            GameManager.OnPetSetPosition += OnSetPosition;
            GameManager.OnPetSetSleep += OnSetToSleep;
            GameManager.OnPetIsBusy += OnPetIsBusy;
            GameManager.OnPetChangeName += OnPetChangeName;
            GameManager.OnPetAddHappiness += OnPetAddHappiness;
            InteractionHandler.OnPropForPetRepos += SetupNewHome;
        }
        
        /// <summary>
        /// Removing the handlers here stops the static events from calling into a disabled or
        /// destroyed pet.
        /// </summary>
        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
            GameManager.OnPetSetPosition -= OnSetPosition;
            GameManager.OnPetSetSleep -= OnSetToSleep;
            GameManager.OnPetIsBusy -= OnPetIsBusy;
            GameManager.OnPetChangeName -= OnPetChangeName;
            GameManager.OnPetAddHappiness -= OnPetAddHappiness;
            InteractionHandler.OnPropForPetRepos -= SetupNewHome;
        }

        /// <summary>
        /// In single player any state other than Playing freezes the pet; in multiplayer it stays
        /// controllable in every state.
        /// </summary>
        private void OnGameStateChanged()
        {
            if (GameManager.Instance.GetGameState == GameState.Playing)
            {
                isControllable = true;
            }
            else
            {
                isControllable = IsMultiplayer;
            }
        }

        /// <summary>
        /// Also called from SetupPet, so it can run more than once; each run re-fetches components
        /// and resets the ball and sound timer.
        /// </summary>
        private void Start()
        {
            isControllable = true;

            // Get cache components
            myTransform = GetComponent<Transform>();
            myAnimator = GetComponentInChildren<Animator>();
            navMeshAgent = GetComponent<NavMeshAgent>();
            _petPlayerCheck = GetComponentInChildren<PetPlayerCheck>();
            // Hides the ball in the mouth and also sends a ball sync call through GameManager.
            DisablePetBall();

            uiCanvas.SetActive(false);

            if (navMeshAgent == null)
            {
                Debug.LogError("AnimalController ERROR: AI Navmesh not found!");
            }

            // The first sound plays after a random delay between the configured minimum and
            // maximum seconds.
            soundTimer = Random.Range(soundTimeRangeMin, soundTimeRangeMax);

            // If multiplayer and we are not the master, we dont handle AI either
            if (IsMultiplayer && !IsMasterClient)
            {
                return;
            }

            // Only single player or the master picks the first waypoint; other clients wait for
            // the master's destination through OnSetPosition.
            SetRandomWaypoint();
        }

        #endregion

        #region CYCLES

        /// <summary>
        /// HandleAI runs before HandleSleeping, so a pet sent to sleep this frame starts its sleep
        /// checks in the same frame.
        /// </summary>
        private void Update()
        {
            HandleAI();
            HandleBlinkingAnimation();
            HandleSleeping();
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawSphere(wpDestination, .3f);
        }

        #endregion

        #region SETUP AND UPDATE

        /// <summary>
        /// An empty or null animalName keeps the name already held in the save data.
        /// </summary>
        public void SetupPet(PetData cData, PetSaveData cSavedData, Vector3 homeSpawn, string animalName = "")
        {
            _myPetData = cData;
            _savedOwnedData = cSavedData;
            homePosition = homeSpawn;

            if (!string.IsNullOrEmpty(animalName))
            {
                _savedOwnedData.SetPetName(animalName);
            }

            // Start is rerun so the first random waypoint is picked around the new homePosition.
            Start();
        }

        /// <summary>
        /// Only reacts when the repositioned prop is this pet's home prop; the new position is
        /// saved and used by later waypoints and sleep.
        /// </summary>
        private void SetupNewHome(int propId, Vector3 newHomePos)
        {
			if (_savedOwnedData.GetHomePropId != propId)
			{
				return;
			}

			_savedOwnedData.SetHomePosition(newHomePos);
            homePosition = newHomePos;
        }

        #endregion

        #region PET DATA

        private void ChangeHappiness(float amount)
        {
            _savedOwnedData.ChangeHappiness(amount);
        }

        #endregion

        #region ONLINE METHODS

        /// <summary>
        /// castOnline false makes SetNewDestination apply the destination locally without
        /// broadcasting it again.
        /// </summary>
        private void OnSetPosition(int animalUniqueId, Vector3 destination)
        {
            if (_savedOwnedData.GetPetUniqueId != animalUniqueId)
            {
                return;
            }

            SetNewDestination(destination, false);
        }

        private void OnSetToSleep(int animalUniqueId, bool willSleep)
        {
            if (_savedOwnedData.GetPetUniqueId != animalUniqueId)
            {
                return;
            }

            if (willSleep)
            {
                SetToSleep(false);
                return;
            }

            StopSleeping(false);
        }

        private void OnPetIsBusy(int animalUniqueId, bool isBusy)
        {
            if (_savedOwnedData.GetPetUniqueId != animalUniqueId)
            {
                return;
            }

            if (isBusy)
            {
                Action_Interacting(false);
                return;
            }

            Action_BackToNormal(false);
        }

        private void OnPetChangeName(int animalUniqueId, string newName)
        {
            if (_savedOwnedData.GetPetUniqueId != animalUniqueId)
            {
                return;
            }

            _savedOwnedData.SetPetName(newName);
        }

        /// <summary>
        /// Runs the full PetAnimal effect, so remote petting also shows the love effect and plays a
        /// sound.
        /// </summary>
        private void OnPetAddHappiness(int animalUniqueId, float hapAmount)
        {
            if (_savedOwnedData.GetPetUniqueId != animalUniqueId)
            {
                return;
            }

            PetAnimal(hapAmount);
        }

        private void Online_SendRandomDestination(Vector3 destination)
        {
            GameManager.Instance.Online_Pet_AiSetRandomWp(_savedOwnedData.GetPetUniqueId, destination);
        }

        private void Online_SendToSleep(bool setSleep)
        {
            GameManager.Instance.Online_Pet_AiSetSleep(_savedOwnedData.GetPetUniqueId, setSleep);
        }

        #endregion

        #region AI

        /// <summary>
        /// Counts the ball search limit down before the controllable check, so that countdown
        /// continues while the pet is frozen.
        /// </summary>
        private void HandleAI()
        {
            if (_goingAfterBall && _maxTimerSearchingBall > 0)
            {
                _maxTimerSearchingBall -= Time.deltaTime;
            }

            if (!isControllable)
            {
                navMeshAgent.speed = 0;
                return;
            }

            myVelocity = navMeshAgent.velocity.magnitude;
            myAnimator.SetFloat(animMoveSpeed, myVelocity * animationFixSpeed);
            wpDistance = Vector3.Distance(myTransform.position, wpDestination);

            // Applies the speed chosen on the previous frame; desiredSpeed is updated just below.
            navMeshAgent.speed = desiredSpeed;
            if (wpDistance > 1) // go fast to waypoint if its far away
            {
                desiredSpeed = maxVelocity;
            }
            else if (animalAction == CreatureAction.None)
            {
                desiredSpeed = 0;

                if (eatingTimer > 0)
                {
                    eatingTimer -= Time.deltaTime;
                    return;
                }
                else
                {
                    simulateEatingTimer -= Time.deltaTime;
                    if (simulateEatingTimer <= 0)
                    {
                        // The int overload of Random.Range excludes its maximum, so the next roll
                        // comes after 2 or 3 seconds.
                        simulateEatingTimer = Random.Range(2, 4);

                        if (Random.Range(0, 6) > 2) // 3/6 chance of just go eat from the 'food props'
                        {
                            eatingTimer = timeItNeedsToEat;

                            myAnimator.SetTrigger(animEating);
                        }
                    }
                }
            }

            // SOUNDS
            if (animalAction != CreatureAction.Sleeping)
            {
                soundTimer -= Time.deltaTime;

                if (soundTimer <= 0)
                {
                    PlayRndSound();
                }
            }

            // Any action other than None ends here, so a sleeping or interacting pet makes no
            // waypoint, ball or night decisions.
            if (animalAction != CreatureAction.None)
            {
                return;
            }

            // If multiplayer and we are not the master, we dont handle AI either
            if (IsMultiplayer && !IsMasterClient)
            {
                return;
            }

            // Chase logic runs only on single player or the master, and only until the ball is in
            // the pet's mouth.
            if (_goingAfterBall && !_hasPetBall && animalAction != CreatureAction.Sleeping)
            {
                if (_petBallSearchTimer > 0)
                {
                    _petBallSearchTimer -= Time.deltaTime;
                    if (_petBallSearchTimer <= 0)
                    {
                        StopSearchingPetBall();
                        return; // PREVENTS GOING TO SLEEP COMMAND
                    }
                }

                // Re-targets the ball every 1 or 2 seconds. Each call resets wpTimerToChange to at
                // least minTimeToChangeWp, so random wandering does not take over mid-chase.
                if (_petBallPathTimer > 0 && _ballToFollow != null)
                {
                    _petBallPathTimer -= Time.deltaTime;
                    if (_petBallPathTimer <= 0)
                    {
                        _petBallPathTimer = Random.Range(1, 3);
                        SetNewDestination(_ballToFollow.position, true);
                    }
                }
            }

            // SetToSleep sets animalAction to Sleeping, so from the next frame the check above
            // returns before reaching this point again.
            if (GameManager.Instance.GetIfItIsNight)
            {
                SetToSleep(true);
                return;
            }

            wpTimerToChange -= Time.deltaTime;

            if (wpTimerToChange <= 0f)
            {
                SetRandomWaypoint();
            }
        }

        /// <summary>
        /// Arrival handling runs on every client; only single player or the master decides to wake
        /// the pet.
        /// </summary>
        private void HandleSleeping()
        {
            if (animalAction != CreatureAction.Sleeping)
            {
                return;
            }

            if (Vector3.Distance(myTransform.position, homePosition) <= 1)
            {
                desiredSpeed = 0;

                if (sleepingMode == false)
                {
                    sleepingMode = true;
                    myAnimator.SetBool(animSleep, true);
                    ChangeFaceGraphic(FaceTextureOrder.Closed);
                    // Random.Range(0, 350) with ints gives a turn of 0 to 349 degrees around the
                    // vertical axis.
                    myTransform.Rotate(Vector3.up, Random.Range(0, 350));
                }
            }

            // If multiplayer and we are not the master, we dont handle AI either
            if (IsMultiplayer && !IsMasterClient)
            {
                return;
            }

            // StopSleeping(true) also broadcasts the wake-up in multiplayer.
            if (GameManager.Instance.GetIfItIsNight == false)
            {
                StopSleeping(true);
            }
        }

        #endregion

        #region AI WAYPOINTS

        /// <summary>
        /// Example: home (10, 0, 5) and wpMaxDistance (3, 4) give X between 7 and 13 and Z between
        /// 1 and 4.8, always at home height.
        /// </summary>
        public void SetRandomWaypoint()
        {
            var valX = Random.Range(-wpMaxDistance.x, wpMaxDistance.x) + homePosition.x;
            var valZ = Random.Range(-.2f, -wpMaxDistance.y) + homePosition.z;
            var newWp = new Vector3(valX, homePosition.y, valZ);

            SetNewDestination(newWp, true);
        }

        /// <summary>
        /// In multiplayer with castOnline true, only the master moves the agent and broadcasts,
        /// while other clients still store the destination and timer. Single player, or castOnline
        /// false for received destinations, moves the agent locally.
        /// </summary>
        public void SetNewDestination(Vector3 destination, bool castOnline)
        {
            wpDestination = destination;
            wpTimerToChange = Random.Range(minTimeToChangeWp, maxTimeToChangeWp);
            desiredSpeed = maxVelocity;

            if (IsMultiplayer && castOnline)
            {
                if (IsMasterClient)
                {
                    // Skips SetDestination while the agent component is disabled.
                    if (navMeshAgent.enabled)
                    {
                        navMeshAgent.SetDestination(wpDestination);
                    }

                    Online_SendRandomDestination(wpDestination);
                }
            }
            else
            {
                if (navMeshAgent.enabled)
                {
                    navMeshAgent.SetDestination(wpDestination);
                }
            }
        }

        #endregion

        #region PET BALL

        /// <summary>
        /// A null ball is ignored. Otherwise the pet gets 10 seconds to reach it, with the path
        /// recomputed every 1 or 2 seconds.
        /// </summary>
        public void SetGoingAfterBall(Transform ballObj, bool castOnline = true)
        {
            if (ballObj == null)
            {
                return;
            }

            _petBallPathTimer = Random.Range(1, 3);
            _petBallSearchTimer = 10;
            _ballToFollow = ballObj;
            _goingAfterBall = true;
            SetNewDestination(_ballToFollow.position, castOnline);
        }

        /// <summary>
        /// Sends the pet home at full speed; HandleSleeping starts the sleep animation once it
        /// arrives within 1 unit.
        /// </summary>
        private void SetToSleep(bool castOnline)
        {
            animalAction = CreatureAction.Sleeping;
            wpDestination = homePosition;
            navMeshAgent.SetDestination(wpDestination);
            desiredSpeed = maxVelocity;

            if (IsMultiplayer && castOnline && IsMasterClient)
            {
                Online_SendToSleep(true);
            }
        }

        /// <summary>
        /// Restores graphics and clears the sleep state on every client, but only single player or
        /// the master chooses the next waypoint.
        /// </summary>
        private void StopSleeping(bool castOnline)
        {
            animalAction = CreatureAction.None;
            GraphicsToggle(true);
            sleepingMode = false;
            myAnimator.SetBool(animSleep, false);

            if (IsMultiplayer)
            {
                if (IsMasterClient)
                {
                    if (castOnline)
                    {
                        Online_SendToSleep(false);
                    }

                    SetRandomWaypoint();
                }
            }
            else
            {
                SetRandomWaypoint();
            }
        }

        /// <summary>
        /// InteractingWithPlayer makes HandleAI stop before waypoint, ball and night logic until
        /// Action_BackToNormal sets None again.
        /// </summary>
        public void Action_Interacting(bool castOnline)
        {
            _petIsBusy = true;
            animalAction = CreatureAction.InteractingWithPlayer;

            if (IsMultiplayer && castOnline)
            {
                GameManager.Instance.Online_Pet_IsBusy(_savedOwnedData.GetPetUniqueId, true);
            }
        }

        public void Action_BackToNormal(bool castOnline)
        {
            _petIsBusy = false;
            animalAction = CreatureAction.None;

            if (IsMultiplayer && castOnline)
            {
                GameManager.Instance.Online_Pet_IsBusy(_savedOwnedData.GetPetUniqueId, false);
            }
        }

        #endregion

        #region SOUND

        /// <summary>
        /// Resets the timer first, so a sound from petting also delays the next random sound.
        /// </summary>
        private void PlayRndSound()
        {
            soundTimer = Random.Range(soundTimeRangeMin, soundTimeRangeMax);
            soundController.PlayRndSound();
        }

        #endregion

        #region PET BALL

        /// <summary>
        /// Non-master clients show the ball locally but return before the sync call; single player
        /// and the master send it.
        /// </summary>
        public void CollectPetBall()
        {
            _petBallInMouth.SetActive(true);
            _hasPetBall = true;
            _petPlayerCheck.ForceFollowLastTarget();

            // If multiplayer and we are not the master, we dont handle AI either
            if (IsMultiplayer && !IsMasterClient)
            {
                return;
            }

            GameManager.Instance.Online_Pet_SyncBall(_savedOwnedData.GetPetUniqueId, true);
        }
        
        /// <summary>
        /// Sends the sync call on every client, including when Start runs.
        /// </summary>
        public void DisablePetBall()
        {
            _petBallInMouth.SetActive(false);
            _hasPetBall = false;

            GameManager.Instance.Online_Pet_SyncBall(_savedOwnedData.GetPetUniqueId, false);
        }
        
        private void StopSearchingPetBall()
        {
            _goingAfterBall = false;
            DisablePetBall();
        }

        #endregion

        #region FACE ANIMATIONS

        /// <summary>
        /// Skipped while sleeping so the closed-eye face set at home stays. The eyes close for 0.2
        /// seconds, then stay open for 2, 3 or 4 seconds.
        /// </summary>
        private void HandleBlinkingAnimation()
        {
            if (animalAction == CreatureAction.Sleeping)
            {
                return;
            }

            if (faceTemporaryTimer > 0)
            {
                faceTemporaryTimer -= Time.deltaTime;
                if (faceTemporaryTimer <= 0)
                {
                    ChangeFaceGraphic(FaceTextureOrder.Normal);
                }

                return;
            }

            if (blinkingEnabled == false)
            {
                return;
            }

            blinkingTimer -= Time.deltaTime;

            if (blinkingTimer <= 0)
            {
                if (blinkOrder == FaceTextureOrder.Normal)
                {
                    blinkOrder = FaceTextureOrder.Closed;
                    blinkingTimer = .2f;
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
        /// The cast uses the enum's int value as the array index into faceTextures.
        /// </summary>
        private void ChangeFaceGraphic(FaceTextureOrder textureOrder)
        {
            faceRenderer.material.SetTexture(ShaderBaseMap, faceTextures[(int) textureOrder]);
        }

        #endregion

        #region UI

        /// <summary>
        /// Each open cancels the pending close and schedules a new one in 5 seconds, so repeated
        /// opens keep the panel up. Happiness thresholds: 75 shows "happy", 30 shows "sad" and 29.9
        /// shows "verySad".
        /// </summary>
        public void UiCanvasToggle(bool toggle)
        {
            if (toggle)
            {
                CancelInvoke(nameof(UiCanvasClose));
			    Invoke(nameof(UiCanvasClose), 5f);
                uiAnimalInfo.text = _savedOwnedData.GetPetName + "\n";

                if (_savedOwnedData.GetHappiness >= 90f)
                {
                    uiAnimalInfo.text += Language_GetTextById("veryHappy");
                }
                else if (_savedOwnedData.GetHappiness >= 70f)
                {
                    uiAnimalInfo.text += Language_GetTextById("happy");
                }
                else if (_savedOwnedData.GetHappiness >= 50f)
                {
                    uiAnimalInfo.text += Language_GetTextById("aBitHappy");
                }
                else if (_savedOwnedData.GetHappiness >= 30f)
                {
                    uiAnimalInfo.text += Language_GetTextById("sad");
                }
                else
                {
                    uiAnimalInfo.text += Language_GetTextById("verySad");
                }
            }

            uiCanvas.SetActive(toggle);
        }

        private void UiCanvasClose()
        {
            uiCanvas.SetActive(false);
        }

        #endregion

        #region GRAPHICS

        /// <summary>
        /// Hiding the graphics also hides the info panel.
        /// </summary>
        private void GraphicsToggle(bool setValue)
        {
            graphicsRoot.SetActive(setValue);

            if (setValue == false)
            {
                UiCanvasClose();
            }
        }

        #endregion

        /// <summary>
        /// Turns the love effect off and on again so it is re-enabled even when it is already
        /// active, then changes happiness and plays a sound.
        /// </summary>
        public void PetAnimal(float amount)
        {
            _loveVfx.SetActive(false);
            _loveVfx.SetActive(true);
            ChangeHappiness(amount);
            PlayRndSound();
        }
    }
}
