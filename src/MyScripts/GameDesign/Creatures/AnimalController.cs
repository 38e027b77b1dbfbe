/*
 * Drives one farm animal in a Unity scene: it wanders on a NavMesh around its home, grazes now and
 * then, plays random sounds, blinks, walks home to sleep at night and, for cows, walks to a
 * milking stanchion and hides inside it. Each frame, Update runs HandleAI, blinking, sleeping and
 * milking in that order. HandleAI sets desiredSpeed and wpDistance, which the later handlers read
 * or override. Every animal receives the same GameManager and InteractionHandler events and keeps
 * only those that match its unique id or home prop id. In multiplayer the master client decides
 * and broadcasts through GameManager, while other clients apply received decisions with castOnline
 * false so nothing is sent back.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace MyScripts.GameDesign.Creatures
{
    public class AnimalController : JokerBehaviour
    {
        #region Variables

        [Header("======== SETUP")]
        [Tooltip("Can this animal move?")] [SerializeField] [ReadOnly]
        private bool isControllable;
        [Tooltip("What is the current action of this animal?")] [SerializeField] [ReadOnly]
        private CreatureAction animalAction;
        [Tooltip("Data as a reference for this animal")] [SerializeField] [ReadOnly]
        private AnimalData myCreatureData;
        [Tooltip("Owned data to be saved from this animal")] [SerializeField] [ReadOnly]
        private AnimalSaveData myCreatureOwnedData;
        [Tooltip("When sleeping animation is triggered.")] [SerializeField] [ReadOnly]
        private bool sleepingMode;

        [Header("======== MULTIPLAYER")]
        [Tooltip("When a player is interacting with it.")][SerializeField] [ReadOnly]
        private bool _animalIsBusy;

        [SerializeField] [Range(3, 20)]
        private float soundTimeRangeMin = 4.0f;
        [SerializeField] [Range(3, 20)]
        private float soundTimeRangeMax = 12.0f;
        [Header("======== SOUNDS")]
        [SerializeField] private CreatureSoundController soundController;

        [Header("======== COWS ONLY")]
        [Tooltip("Max time it will wait in line for the player to milking (in seconds).")] [SerializeField]
        private float cowMilkingMaxWaitTime = 40f;
        [SerializeField] [ReadOnly] private PropComponentMilking cowPropForMilking;
        [SerializeField] [ReadOnly] private bool cowInsideStanchion;
        [SerializeField] [ReadOnly] private float cowWaitTimerForPlayerToMilk;
        
        [Header("======== PATHFINDING")]
        [SerializeField] private NavMeshAgent navMeshAgent;
        [Tooltip("Speed that we want.")] [SerializeField] [ReadOnly]
        private float desiredSpeed;
        [Tooltip("Max moving speed.")] [SerializeField]
        private float maxVelocity = 1.0f;

        #region Waypoints
        [Header("======== WAYPOINTS")]
        [Tooltip("Minimum time to change waypoint. If it is too low, it may increase performance. Called in Start.")]
        [SerializeField] [Range(1, 20)] private float minTimeToChangeWp = 8.0f;
        [Tooltip("Maximum time to change waypoint. If it is too low, it may increase performance. Called in Start.")]
        [SerializeField] [Range(1, 20)] private float maxTimeToChangeWp = 12.0f;
        [Tooltip("Max distance to search for waypoints on X and Z position (here Y = Z).")] [SerializeField]
        private Vector2 wpMaxDistance;
        [Tooltip("Place where the animal can go to sleep, where this animal's home is.")] [SerializeField] [ReadOnly]
        private Vector3 homePosition;
        [Tooltip("Current destination waypoint.")] [SerializeField] [ReadOnly]
        private Vector3 wpDestination;
        /// <summary>
        /// Counts down in HandleAI only while the action is None; every new destination resets it
        /// to a random value between the min and max times.
        /// </summary>
        [Tooltip("How long should the animal stay in the same position.")] [SerializeField] [ReadOnly]
        private float wpTimerToChange;
        #endregion

        [SerializeField] [ReadOnly] private float myVelocity;
        /// <summary>
        /// Converts the agent's real speed into the animator MoveSpeed value: at 0.5 m/s and a
        /// factor of 2, the animator gets 1.
        /// </summary>
        [SerializeField] private float animationFixSpeed = 2.0f;
        /// <summary>
        /// Distance to wpDestination, refreshed by HandleAI on each controllable frame and read
        /// later in the same Update by HandleMilkingStanchion.
        /// </summary>
        [SerializeField] [ReadOnly] private float wpDistance;
        [Tooltip("Simulation only, the eating mechanic is not here, but in CreatureManager.")]
        [SerializeField] private float timeItNeedsToEat = 2.0f;

        [Header("======== UI")]
        [SerializeField] private GameObject uiCanvas;
        [SerializeField] private TextMeshProUGUI uiAnimalInfo;
        
        [Header("======== GRAPHICS")]
        [SerializeField] private GameObject graphicsRoot;
        [Tooltip("Order should be the same for all NPCs, check enum ")] [SerializeField]
        private Texture[] faceTextures;
        [SerializeField] private bool blinkingEnabled;
        [SerializeField] private SkinnedMeshRenderer faceRenderer;

        [SerializeField] [ReadOnly] private float blinkingTimer;
        [SerializeField] [ReadOnly] private FaceTextureOrder blinkOrder = FaceTextureOrder.Normal;
        /// <summary>
        /// The property id is looked up once, so setting the face texture needs no string lookup on
        /// each call.
        /// </summary>
        private static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");
        
        private Transform myTransform;
        private Animator myAnimator;
        /// <summary>
        /// Animator parameter hashes, computed once per instance.
        /// </summary>
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");
        private readonly int animEating = Animator.StringToHash("Eating");
        private readonly int animSleep = Animator.StringToHash("Sleep");
        #endregion

        #region Debug

        /// <summary>
        /// While positive, blinking is paused, and the Normal face is restored when it runs out.
        /// </summary>
        private float faceTemporaryTimer;
        /// <summary>
        /// simulateEatingTimer counts the seconds until the next grazing roll; eatingTimer counts
        /// the seconds left in the current grazing pause.
        /// </summary>
        private float simulateEatingTimer;
        private float eatingTimer;
        private float soundTimer;
        #endregion

        #region Getters

        public CreatureAction GetAnimalAction => animalAction;
        public AnimalData GetMyCreatureData => myCreatureData;
        public AnimalSaveData GetMyCreatureOwnedData => myCreatureOwnedData;
        public bool GetCowInsideStanchion => cowInsideStanchion;
        public bool GetAnimalIsBusy => _animalIsBusy;

        #endregion

        #region LifeCycle
        /// <summary>
        /// Every animal subscribes to the same static events, so each handler checks its own unique
        /// id or home prop id first; OnDisable removes the same handlers so a disabled animal stops
        /// reacting.
        /// </summary>
        private void OnEnable()
        {
            GameManager.OnGameStateChange += OnGameStateChanged;
            GameManager.OnAnimalSetPosition += OnSetPosition;
            GameManager.OnAnimalSetSleep += OnSetToSleep;
            GameManager.OnAnimalGoToMilkStanchion += OnGoToMilkStanchion;
            GameManager.OnPropAnimalInMilkStanchion += OnInsideMilkStanchion;
            GameManager.OnAnimalRemoveFromMilkStanchion += OnRemoveFromMilkStanchion;
            GameManager.OnAnimalIsBusy += OnAnimalIsBusy;
            GameManager.OnAnimalChangeName += OnAnimalChangeName;
            InteractionHandler.OnPropForAnimalRepos += SetupNewHome;
        }

        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
            GameManager.OnAnimalSetPosition -= OnSetPosition;
            GameManager.OnAnimalSetSleep -= OnSetToSleep;
            GameManager.OnAnimalGoToMilkStanchion -= OnGoToMilkStanchion;
            GameManager.OnPropAnimalInMilkStanchion -= OnInsideMilkStanchion;
            GameManager.OnAnimalRemoveFromMilkStanchion -= OnRemoveFromMilkStanchion;
            GameManager.OnAnimalIsBusy -= OnAnimalIsBusy;
            GameManager.OnAnimalChangeName -= OnAnimalChangeName;
            InteractionHandler.OnPropForAnimalRepos -= SetupNewHome;
        }

        /// <summary>
        /// In multiplayer the animal stays controllable in every game state; in single player it
        /// moves only while the state is Playing.
        /// </summary>
        private void OnGameStateChanged()
        {
            if (GameManager.Instance.GetGameState == GameState.Playing)
            {
                isControllable = true;
                return;
            }

            if (IsMultiplayer)
                isControllable = true;
            else
                isControllable = false;
        }
        
        /// <summary>
        /// Runs from Unity and again from SetupAnimal. It caches components, hides the info canvas
        /// and draws the first sound delay. Only single player or the master client picks the first
        /// waypoint; other clients wait for OnSetPosition.
        /// </summary>
        private void Start()
        {
            isControllable = true;
            myTransform = GetComponent<Transform>();
            myAnimator = GetComponentInChildren<Animator>();
            navMeshAgent = GetComponent<NavMeshAgent>();
            uiCanvas.SetActive(false);

            if (navMeshAgent == null)
            {
                Debug.LogError("AnimalController ERROR: AI Navmesh not found!") ;
            }

            soundTimer = Random.Range(soundTimeRangeMin, soundTimeRangeMax);
            
            if (IsMultiplayer && !IsMasterClient)
                return;
            
            // Set random destination to wander
            SetRandomWaypoint();
        }

        /// <summary>
        /// The order matters: HandleAI computes wpDistance and desiredSpeed before HandleSleeping
        /// and HandleMilkingStanchion read or override them.
        /// </summary>
        private void Update()
        {
            HandleAI();
            HandleBlinkingAnimation();
            HandleSleeping();
            HandleMilkingStanchion();
        }

        private void OnDrawGizmosSelected()
        {
            // Draw destination
            Gizmos.DrawSphere(wpDestination, 0.3f);
        }
        #endregion

        #region Main Functions

        /// <summary>
        /// Stores the definition, save data and home, then runs Start again so the first waypoint
        /// is drawn around the given home; an empty name keeps the saved one.
        /// </summary>
        public void SetupAnimal(AnimalData cData, AnimalSaveData cSavedData, Vector3 homeSpawn, string animalName = "")
        {
            myCreatureData = cData;
            myCreatureOwnedData = cSavedData;
            homePosition = homeSpawn;

            if (!string.IsNullOrEmpty(animalName))
            {
                myCreatureOwnedData.SetAnimalName(animalName);
            }
            
            Start();
        }
        
        /// <summary>
        /// This is used when the prop for this animal repositioned. So their home position will be updated.
        /// </summary>
        /// <param name="propId"></param>
        /// <param name="newHomePos"></param>
        private void SetupNewHome(int propId, Vector3 newHomePos)
        {
            // Reacts only when the moved prop is this animal's home prop, and updates both the
            // saved home and the cached one used for waypoints and sleeping.
            if (myCreatureOwnedData.GetAnimalHomePropId != propId)
                return;
            
            myCreatureOwnedData.SetHomePosition(newHomePos);
            homePosition = newHomePos;
        }
        
        /// <summary>
        /// Receives the master's waypoint; castOnline false moves the agent locally without
        /// broadcasting again.
        /// </summary>
        private void OnSetPosition(int animalUniqueId, Vector3 destination)
        {
            Debug.Log("Received a new set position");
            if (myCreatureOwnedData.GetAnimalUniqueId != animalUniqueId)
                return;
                
            SetNewDestination(destination, false);
        }

        /// <summary>
        /// Applies the master's sleep or wake decision without sending it back.
        /// </summary>
        private void OnSetToSleep(int animalUniqueId, bool willSleep)
        {
            if (myCreatureOwnedData.GetAnimalUniqueId != animalUniqueId)
                return;

            if (willSleep)
            {
                SetToSleep(false);
            }
            else
            {
                StopSleeping(false);
            }
        }

        /// <summary>
        /// Passes a null prop, so on this client the cow only walks; HandleMilkingStanchion skips
        /// non-master clients, so the null-prop timeout is not reached here.
        /// </summary>
        private void OnGoToMilkStanchion(int animalUniqueId, int propId, Vector3 destination)
        {
            if (myCreatureOwnedData.GetAnimalUniqueId != animalUniqueId)
                return;
            
            Action_GoingToMilkingStanchion(destination,  null, false);
        }

        /// <summary>
        /// Unlike the other handlers, this event gives the prop id first and the animal id second.
        /// </summary>
        private void OnInsideMilkStanchion(int propId, int animalUniqueId)
        {
            if (myCreatureOwnedData.GetAnimalUniqueId != animalUniqueId)
                return;
            
            CowAddToMilkStanchion();
        }

        /// <summary>
        /// Destination and prop id are not used; the cow leaves the stanchion and, if consumeMilk
        /// is set, its milk progress is reset.
        /// </summary>
        private void OnRemoveFromMilkStanchion(int animalUniqueId, int propId, Vector3 destination, bool consumeMilk)
        {
            if (myCreatureOwnedData.GetAnimalUniqueId != animalUniqueId)
                return;

            CowRemoveFromStanchion(consumeMilk);
        }

        /// <summary>
        /// Mirrors another client's interaction state without broadcasting it again.
        /// </summary>
        private void OnAnimalIsBusy(int animalUniqueId, bool isBusy)
        {
            if (myCreatureOwnedData.GetAnimalUniqueId != animalUniqueId)
                return;
            
            if (isBusy)
            {
                Action_Interacting(false);
            }
            else
            {
                Action_BackToNormal(false);
            }
        }

        private void OnAnimalChangeName(int animalUniqueId, string newName)
        {
            if (myCreatureOwnedData.GetAnimalUniqueId != animalUniqueId)
                return;
            
            myCreatureOwnedData.SetAnimalName(newName);
        }

        /// <summary>
        /// The Online_ helpers send this animal's decisions, keyed by its unique id, through
        /// GameManager; the waypoint, sleep and stanchion-removal callers send them only from the
        /// master client.
        /// </summary>
        private void Online_SendRandomDestination(Vector3 destination)
        {
            GameManager.Instance.Online_Animal_AiSetRandomWp(myCreatureOwnedData.GetAnimalUniqueId, destination);
        }

        private void Online_SendToSleep(bool setSleep)
        {
            GameManager.Instance.Online_Animal_AiSetSleep(myCreatureOwnedData.GetAnimalUniqueId, setSleep);
        }

        private void Online_GoToMilkStanchion(int propId, Vector3 destination)
        {
            GameManager.Instance.Online_Animal_GoToMilkStanchion(myCreatureOwnedData.GetAnimalUniqueId, propId, destination);
        }

        private void Online_RemoveAnimalFromStanchion(bool consumeMilk)
        {
            // Reads the stanchion prop for its owner id, so cowPropForMilking must be set; the
            // cow's current position is sent as the destination.
            GameManager.Instance.Online_Animal_RemoveFromMilkStanchion(myCreatureOwnedData.GetAnimalUniqueId, 
                cowPropForMilking.GetPropScript.GetOwnedIdByPlayer,
                myTransform.position, consumeMilk);
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Main AI method.
        /// </summary>
        private void HandleAI()
        {
            // A frozen animal gets speed 0 and skips everything below, including sounds and the
            // night check.
            if (!isControllable)
            {
                navMeshAgent.speed = 0;
                return;
            }

            myVelocity = navMeshAgent.velocity.magnitude;
            
            // The animator follows the agent's real velocity, not desiredSpeed.
            myAnimator.SetFloat(animMoveSpeed, myVelocity * animationFixSpeed);

            wpDistance = Vector3.Distance(myTransform.position, wpDestination);

            // Applies last frame's desiredSpeed; the branches below set the value for the next
            // frame.
            navMeshAgent.speed = desiredSpeed;

            #region Movement

            // WALKING
            if (wpDistance > 1f && !cowInsideStanchion)
            {
                // Any state keeps walking while it is more than 1 unit from its target, including
                // a sleeping animal heading home; a cow inside the stanchion never walks.
                desiredSpeed = maxVelocity;
            }
            // EATING SIMULATION - Try to eat (desiredSpeed = 0), don't move.
            else if (animalAction == CreatureAction.None)
            {
                // Only an idle animal that has arrived grazes. Every 2 or 3 seconds (integer
                // Random.Range) it rolls 0 to 5 and starts eating on 3, 4 or 5, half the time, for
                // timeItNeedsToEat seconds.
                desiredSpeed = 0;
                
                if (eatingTimer > 0.0f)
                {
                    eatingTimer -= Time.deltaTime;
                    // Returning here skips sounds and the waypoint timer, so an eating animal
                    // stays in place until its eating time ends.
                    return;
                }
                else
                {
                    simulateEatingTimer -= Time.deltaTime;
                
                    if (simulateEatingTimer <= 0)
                    {
                        simulateEatingTimer = Random.Range(2, 4);

                        if (Random.Range(0, 6) > 2)
                        {
                            eatingTimer = timeItNeedsToEat;
                            myAnimator.SetTrigger(animEating);
                        }
                    }
                }
            }
            // COWS - Stop while waiting at the stanchion
            else if (animalAction == CreatureAction.GoingToMilkingStanchion)
            {
                // Once at the stanchion, the cow stops and waits for HandleMilkingStanchion.
                desiredSpeed = 0;
            }
            #endregion

            #region Sound handler

            // Sleeping animals make no sound; after each sound, the next delay is drawn from the
            // sound range.
            if (animalAction != CreatureAction.Sleeping)
            {
                soundTimer -= Time.deltaTime;

                if (soundTimer <= 0.0f)
                {
                    soundTimer = Random.Range(soundTimeRangeMin, soundTimeRangeMax);
                    soundController.PlayRndSound();
                }
            }
            #endregion

            // Only idle animals go on; busy, sleeping and milking animals make no new decisions.
            if (animalAction != CreatureAction.None)
                return;
            
            // Other clients never decide on their own; they wait for the master's events.
            if (IsMultiplayer && !IsMasterClient)
                return;
            
            // Go to sleep, if it is night.
            if (GameManager.Instance.GetIfItIsNight)
            {
                // SetToSleep changes the action to Sleeping, so this runs at most once per night
                // until StopSleeping.
                SetToSleep();
                return;
            }
            
            // -------- Check waypoints
            wpTimerToChange -= Time.deltaTime;
            
            // Set new destination waypoint.
            if(wpTimerToChange <= 0)
                SetRandomWaypoint();
        }

        /// <summary>
        /// Within 1 unit of home the animal stops and, once per sleep, takes the sleep pose, closes
        /// its eyes and turns to a random yaw of 0 to 349 degrees (integer Random.Range). Every
        /// client applies this pose locally, but only single player or the master checks for
        /// morning and wakes the animal; other clients learn of it through OnSetToSleep.
        /// </summary>
        private void HandleSleeping()
        {
            if (animalAction != CreatureAction.Sleeping)
                return;

            if (Vector3.Distance(myTransform.position, homePosition) <= 1) // Standby when it is on
            {
                desiredSpeed = 0;
                if (!sleepingMode)
                {
                    sleepingMode = true;
                    myAnimator.SetBool(animSleep, true);
                    ChangeFaceGraphic(FaceTextureOrder.Closed);
                    myTransform.Rotate(Vector3.up, Random.Range(0, 350), Space.World);
                }
            }

            if (IsMultiplayer && !IsMasterClient)
                return;
                
            if (!GameManager.Instance.GetIfItIsNight)
                StopSleeping();
        }
        
        private void SetRandomWaypoint()
        {
            // Make z the height value, and x the width value
            float xPos = Random.Range(-wpMaxDistance.x, wpMaxDistance.x) + homePosition.x;
            // Z always lies between 0.2 and wpMaxDistance.y units on the negative side of home;
            // for example, home (10, 0, 5) with wpMaxDistance (3, 4) gives X in 7..13 and Z in
            // 1..4.8, at the home height.
            float zPos = Random.Range(-0.2f, -wpMaxDistance.y) + homePosition.z;
            Vector3 destination = new Vector3(xPos, homePosition.y, zPos);
            SetNewDestination(destination, true);
        }

        /// <summary>
        /// Every new target resets the change timer and asks for full speed. In multiplayer with
        /// castOnline, only the master moves its agent and broadcasts. With castOnline false, or in
        /// single player, the agent moves locally, which is how clients apply received waypoints.
        /// The agent gets a destination only while it is enabled.
        /// </summary>
        private void SetNewDestination(Vector3 destination, bool castOnline)
        {
            wpDestination = destination;
            wpTimerToChange = Random.Range(minTimeToChangeWp, maxTimeToChangeWp);
            desiredSpeed = maxVelocity;
            
            if (IsMultiplayer & castOnline)
            {
                if (IsMasterClient)
                {
                    if(navMeshAgent.enabled)
                        navMeshAgent.SetDestination(wpDestination);
                    Online_SendRandomDestination(wpDestination);
                }
            }
            else
            {
                if(navMeshAgent.enabled)
                    navMeshAgent.SetDestination(wpDestination);
            }
        }

        /// <summary>
        /// Sends the animal home at full speed, and HandleSleeping then detects its arrival; only
        /// the master broadcasts, and only when castOnline is set.
        /// </summary>
        private void SetToSleep(bool castOnline = true)
        {
            // Go to sleep
            animalAction = CreatureAction.Sleeping;
            wpDestination = homePosition;
            navMeshAgent.SetDestination(wpDestination);
            desiredSpeed = maxVelocity;    

            if (IsMultiplayer & castOnline)
            {
                if(IsMasterClient)
                    Online_SendToSleep(true);
            } 
        }

        /// <summary>
        /// Clears the sleep state and shows the graphics again. Only single player or the master
        /// picks the next waypoint, so a client's animal stays put until OnSetPosition arrives.
        /// </summary>
        private void StopSleeping(bool castOnline = true)
        {
            // Wake up
            animalAction = CreatureAction.None;
            GraphicsToggle(true);
            sleepingMode = false;
            myAnimator.SetBool(animSleep, false);

            if (IsMultiplayer)
            {
                if (IsMasterClient)
                {
                    if (castOnline)
                        Online_SendToSleep(false);
                    
                    SetRandomWaypoint();
                }
            }
            else
            {                
                SetRandomWaypoint();
            }
        }

        /// <summary>
        /// InteractingWithPlayer makes HandleAI stop after the sound step, so the animal neither
        /// grazes, wanders nor sleeps until Action_BackToNormal.
        /// </summary>
        public void Action_Interacting(bool castOnline = true)
        {
            _animalIsBusy = true;
            animalAction = CreatureAction.InteractingWithPlayer;

            if (IsMultiplayer & castOnline)
                GameManager.Instance.Online_Animal_IsBusy(myCreatureOwnedData.GetAnimalUniqueId, true);
        }

        /// <summary>
        /// Returning to None lets grazing, waypoints and the night check resume; received events
        /// call this with castOnline false.
        /// </summary>
        public void Action_BackToNormal(bool castOnline = true)
        {
            _animalIsBusy = false;
            animalAction = CreatureAction.None;

            if(IsMultiplayer & castOnline)
                GameManager.Instance.Online_Animal_IsBusy(myCreatureOwnedData.GetAnimalUniqueId, false);
        }
        
        private void HandleMilkingStanchion()
        {
            // Wait for the player
            if(animalAction != CreatureAction.GoingToMilkingStanchion)
                return;
            
            if (IsMultiplayer && !IsMasterClient)
                return;

            // Subtracts the game time scale once per frame, not deltaTime. The cow keeps the
            // GoingToMilkingStanchion action while inside, so this countdown keeps running until
            // the cow leaves.
            cowWaitTimerForPlayerToMilk -= GameManager.Instance.GetGameTimeScale;

            // Timeout or prop is null.
            if (cowWaitTimerForPlayerToMilk <= 0.0f || cowPropForMilking == null)
            {
                // On timeout the cow is released without its milk being taken.
                CowRemoveFromStanchion(false);
                return;
            }

            // Add the animal inside the prop
            if(wpDistance < 2.0f && cowPropForMilking != null && cowPropForMilking.TryToAddToTheMilkingStanchion(this))
            {
                // wpDistance is this frame's value from HandleAI. The prop decides whether it
                // accepts the cow, and the attempt repeats each frame while the cow is within 2
                // units.
                CowAddToMilkStanchion();
            }
        }

        /// <summary>
        /// Method to call the animal to go to the milking stanchion, to be milked.
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="prop"> The stanchion </param>
        public void Action_GoingToMilkingStanchion(Vector3 destination, PropComponentMilking prop, bool castOnline)
        {
            // prop may be null when this is applied from a network event; in multiplayer with
            // castOnline set, it is read for its owner id, so it must be set then. The wait timer
            // starts full here.
            animalAction = CreatureAction.GoingToMilkingStanchion;
            wpDestination = destination;
            cowWaitTimerForPlayerToMilk = cowMilkingMaxWaitTime;
            cowPropForMilking = prop;
            navMeshAgent.SetDestination(wpDestination);
            desiredSpeed = maxVelocity;
            
            if (IsMultiplayer & castOnline)
            {
                Online_GoToMilkStanchion(prop.GetPropScript.GetOwnedIdByPlayer, destination);
            }
        }

        private void CowAddToMilkStanchion()
        {
            // cowInsideStanchion blocks the walking branch of HandleAI, and hiding the graphics
            // also closes the info canvas.
            cowInsideStanchion = true;
            GraphicsToggle(false);
            desiredSpeed = 0;
        }

        public void CowRemoveFromStanchion(bool consumeMilk)
        {
            // The master broadcasts first, while cowPropForMilking is still set and can provide
            // the owner id. The prop is asked to release the cow only if the cow was inside.
            // Clients stop after showing the graphics again; single player and the master return
            // to None, which in multiplayer also broadcasts busy false.
            if (IsMultiplayer && IsMasterClient && cowPropForMilking != null)
            {
                Online_RemoveAnimalFromStanchion(consumeMilk);
            }
            
            if (consumeMilk)
                myCreatureOwnedData.SetMilkProgress(0.0f);

            cowWaitTimerForPlayerToMilk = 0;

            if (cowPropForMilking != null && cowInsideStanchion)
            {
                cowPropForMilking.RemoveCowFromInside();
            }

            cowPropForMilking = null;
            cowInsideStanchion = false;
            
            GraphicsToggle(true);

            if (IsMultiplayer && !IsMasterClient)
                return;

            Action_BackToNormal();
        }
        #endregion

        #region Eyes

        /// <summary>
        /// Make the animal CLOSE their eyes every TIME
        /// </summary>
        private void HandleBlinkingAnimation()
        {
            // A sleeping animal keeps the closed face set by HandleSleeping.
            if (animalAction == CreatureAction.Sleeping)
                return;

            if (faceTemporaryTimer > 0)
            {
                faceTemporaryTimer -= Time.deltaTime;

                if (faceTemporaryTimer <= 0)
                {
                    ChangeFaceGraphic(FaceTextureOrder.Normal);
                }
                return;
            }
            
            // Not blinking at all.
            if (!blinkingEnabled)
                return;
            
            blinkingTimer -= Time.deltaTime;

            // Blinking alternates between eyes closed for 0.2 seconds and open for 2, 3 or 4 whole
            // seconds (integer Random.Range).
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

        private void ChangeFaceGraphic(FaceTextureOrder textureOrder)
        {
            // Renderer.material gives this renderer its own material instance, so the face change
            // affects only this animal.
            faceRenderer.material.SetTexture(ShaderBaseMap, faceTextures[(int) textureOrder]);
        }
        #endregion

        #region UI
        
        public void UiCanvasToggle(bool toggle)
        {
            // Opening restarts a 5-second auto-close and rebuilds the text: the name, a newline,
            // then a localized mood picked from happiness bands at 90, 70, 50 and 30. For example,
            // 75 picks "happy" and 29.9 picks "verySad". Closing hides the canvas at once.
            if (toggle)
            {
                CancelInvoke(nameof(UiCanvasClose));
                Invoke(nameof(UiCanvasClose), 5.0f);
                
                uiAnimalInfo.text = myCreatureOwnedData.GetAnimalName + "\n";
                
                if(myCreatureOwnedData.GetAnimalHappiness >= 90.0f)
                    uiAnimalInfo.text += Language_GetTextById("veryHappy");
                else if(myCreatureOwnedData.GetAnimalHappiness >= 70.0f)
                    uiAnimalInfo.text += Language_GetTextById("happy");
                else if(myCreatureOwnedData.GetAnimalHappiness >= 50.0f)
                    uiAnimalInfo.text += Language_GetTextById("aBitHappy");
                else if(myCreatureOwnedData.GetAnimalHappiness >= 30.0f)
                    uiAnimalInfo.text += Language_GetTextById("sad");
                else
                    uiAnimalInfo.text += Language_GetTextById("verySad");
            }
            
            uiCanvas.SetActive(toggle);
        }

        private void UiCanvasClose()
        {
            uiCanvas.SetActive(false);
        }
        #endregion

        private void GraphicsToggle(bool setValue)
        {
            // Hiding the body also closes the info canvas, so no panel stays open over a hidden
            // animal.
            graphicsRoot.SetActive(setValue);

            if (!setValue)
            {
                UiCanvasClose();
            }
        }
    }
}
