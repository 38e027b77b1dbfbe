/*
 * Drives one staff NPC: NavMesh movement between props and its home, a day/night schedule, a
 * sweeping (broom) idle, hair randomisation, eye blinking and a timed info canvas. SetupStaff must
 * supply the StaffDataSave before Update runs, because HandleAI and every event handler read it.
 * Each frame HandleAI moves the agent and, once the NPC is within wpMinDistance of its waypoint
 * and _timerInBroom has run out, picks a new destination. In multiplayer only the master client
 * chooses destinations and broadcasts them through GameManager.Online_Staff_SetBehaviour.
 * OnChangeAction applies behaviours received through OnStaffSetBehaviour with castOnline false, so
 * they are not sent again.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MyScripts.GameDesign.StaffSystem
{
    /// <summary>
    /// One instance per spawned staff NPC; GameManager static events identify it through the unique
    /// id in its StaffDataSave.
    /// </summary>
    public class StaffController : JokerBehaviour
    {
        [Header("======== DEBUG")]
        [Tooltip("Show extra logs about this staff.")]
        [SerializeField] private bool debugShowExtraLogs = false;

        /// <summary>
        /// Current mode: Sleep while heading home or staying there, WalkingRandomly while moving
        /// between props.
        /// </summary>
        [SerializeField, ReadOnly] private StaffAction _staffAction;
        /// <summary>
        /// Seconds the NPC lingers at a reached waypoint before a new one is picked; every
        /// destination change and broom toggle reset it to Random.Range(8, 15), an int draw from 8
        /// to 14.
        /// </summary>
        [SerializeField, ReadOnly] private float _timerInBroom;

        // =================
        // -------------------------------> STAFF DATA        
        [Header("======== SETUP")]
        [SerializeField, ReadOnly] private StaffDataSave _staffDataSave;
        /// <summary>
        /// Set true by SetupStaff; while false, HandleAI holds the agent at speed 0 and does
        /// nothing else.
        /// </summary>
        [Tooltip("Can this npc move?")]
        [SerializeField, ReadOnly] private bool isControllable;

        /// <summary>
        /// Working hours compared against GameManager's current time: outside 6 to 19 the staff is
        /// sent home, so a time of 20 triggers SetGoToHome.
        /// </summary>
        [Header("======== STAFF DATA")]
        [SerializeField] private float _minDayTime = 6f;
        [SerializeField] private float _maxDayTime = 19f;
        //------------------------------->

        [SerializeField, ReadOnly] private bool _isBroom;
        // -------------------------------> PATHFINDING               
        [Header("======== PATHFINDING")]
        [SerializeField] private UnityEngine.AI.NavMeshAgent navMeshAgent;
        /// <summary>
        /// Copied into the agent speed every frame; set to maxVelocity while the waypoint is
        /// farther than wpMinDistance and otherwise keeps its last value.
        /// </summary>
        [Tooltip("Speed that we want.")]
        [SerializeField] private float desiredSpeed;
        [Tooltip("Max moving speed.")]
        [SerializeField] private float maxVelocity = 1f;

        /// <summary>
        /// Last destination passed to the NavMeshAgent; wpDistance is measured to this point.
        /// </summary>
        [Tooltip("Current destination waypoint.")]
        [SerializeField, ReadOnly] private Vector3 wpDestination;
        /// <summary>
        /// Distance from wpDestination below which the NPC counts as arrived and may pick its next
        /// destination.
        /// </summary>
        [Header("======== WAYPOINTS")]
        [Tooltip("Min distance to consider to move the NPC to another place and change behaviour or graphics.")]
        [SerializeField] private float wpMinDistance = 1.5f;
        //  -------------------------------------------------
        // -------------------------------> STATS
        [SerializeField, ReadOnly] private float myVelocity;
        /// <summary>
        /// Straight-line distance to wpDestination, refreshed each frame in HandleAI.
        /// </summary>
        [SerializeField, ReadOnly] private float wpDistance;

        //  -------------------------------------------------------------
        // ------------------------------> UI
        [Header("======== UI")]
        [SerializeField] private GameObject uiCanvas;
        [SerializeField] private TextMeshProUGUI uiInfo;

        // ------------------------------> GRAPHICS
        [Header("======== GRAPHICS")]
        [SerializeField] private GameObject _iconMiniMap;
        [SerializeField] private GameObject _broomGraphic;
        [SerializeField] private GameObject graphicsRoot; // ROOT
        [SerializeField] private SkinnedMeshRenderer faceRenderer;
        /// <summary>
        /// Indexed by (int)FaceTextureOrder in ChangeFaceGraphic, so the array order must follow
        /// the enum.
        /// </summary>
        [Tooltip("Order should be the same for all NPCs, check enum ")]
        [SerializeField] private Texture[] faceTextures;
        [SerializeField] private SkinnedMeshRenderer[] graphics_Hair;
        /// <summary>
        /// Pool of textures; SetupStaff assigns one at random to each hair renderer.
        /// </summary>
        [SerializeField] private Texture[] randomHair;

        [SerializeField] private bool blinkingEnabled;
        /// <summary>
        /// Seconds until the next blink state change; blinkOrder holds the face currently shown.
        /// </summary>
        [SerializeField, ReadOnly] private float blinkingTimer;
        [SerializeField, ReadOnly] private FaceTextureOrder blinkOrder;

        // ---------------------------------
        // ------------------------------> FIXES
        [Header("======== FIX GRAPHICS")]
        [Tooltip("What is considered a ground layer, so we can fix the graphics for NPC? The AI baking will not get.")]
        [SerializeField] private LayerMask groundLayersToFix;
        /// <summary>
        /// Local Y offset given to graphicsRoot on a road: the full value on sidewalks and half
        /// elsewhere, so 0.15 gives 0.15 or 0.075, and 0 when no ground is hit.
        /// </summary>
        [SerializeField] private float groundPosYFix = 0.15f;
        /// <summary>
        /// Counts down to the next ground raycast in HandleAI.
        /// </summary>
        [SerializeField, ReadOnly] private float groundFixTimer;
        /// <summary>
        /// Raised start point for the ground raycast; with the 2-unit ray length it reaches 1.5
        /// units below the NPC position.
        /// </summary>
        [SerializeField] private Vector3 groundDampFix = new Vector3(0, .5f, 0);
        /// <summary>
        /// Instance id of the last ground hit, so the offset is recomputed only when the NPC steps
        /// onto a different object; reset to -1 after a miss.
        /// </summary>
        private int lastGroundCheckId;

        // ------------------------------> ANIMATIONS        
        [SerializeField] private float animationFixSpeed = 2;
        /// <summary>
        /// Animator parameter hashes; ActionId is 5 while sweeping and -1 for no action.
        /// </summary>
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");
        private readonly int animAction = Animator.StringToHash("ActionId");

        // -> ########### OPTIMIZATION
        private Transform myTransform;
        private Animator myAnimator;

        // -> CACHES
        private float faceTemporaryTimer;
        /// <summary>
        /// Property id of the face material's base texture, looked up once and shared by all
        /// instances.
        /// </summary>
        private static readonly int ShaderBaseMap = Shader.PropertyToID("_BaseMap");

        // -> INTERNAL
        private bool _startSet;
        /// <summary>
        /// Job type seen at the last OnCheckJob call, compared against the save data to detect a
        /// change.
        /// </summary>
        private StaffType _staffType;
        /// <summary>
        /// Set true on the first OnCheckJob call and on every detected change.
        /// </summary>
        private bool _firstTimeCheckingStaffType;
        // -->
        // =================


        private void OnEnable()
        {
            // Fire events reach every staff NPC; each handler filters by its own unique id.
            GameManager.OnStaffJobsChanged += OnCheckJob;
            GameManager.OnStaffFire += OnStaffFired;
            GameManager.OnStaffSetBehaviour += OnChangeAction;
            GameManager.OnStaffFireAll += OnAllStaffFired;
        }

        private void OnDisable()
        {
            GameManager.OnStaffJobsChanged -= OnCheckJob;
            GameManager.OnStaffFire -= OnStaffFired;
            GameManager.OnStaffSetBehaviour -= OnChangeAction;
            GameManager.OnStaffFireAll -= OnAllStaffFired;
        }

        /// <summary>
        /// Start runs OnCheckJob once to record its first call, then gives the first random
        /// destination only in single player or on the master client, with castOnline true so other
        /// clients follow.
        /// </summary>
        private void Start()
        {
            GetReferences();
            OnCheckJob();
            if (IsMultiplayer)
            {
                // just the master client can move the NPC, avoid glitch.
                if (IsMasterClient)
                {
                    SetStaffWalkRandomly(true, -1);
                }
            }
            else
            {
                SetStaffWalkRandomly(true, -1);
            }
        }

        private void Update()
        {
            HandleAI();
            HandleBlinkingAnimation();
        }

        private void OnCheckJob()
        {
            // The broom is hidden on every job update; BroomToggle shows it again later.
            _broomGraphic.SetActive(false);
            
            // Skipped while asleep, so a job change at night does not reveal the hidden graphics;
            // otherwise only housekeepers are shown.
            if (_staffAction != StaffAction.Sleep)
            {
                GraphicsToggle(_staffDataSave.GetStaffType == StaffType.Housekeeper);
            }

            // The first call only records that start happened, with no effect shown.
            if (!_startSet)
            {
                _startSet = true;
                _firstTimeCheckingStaffType = true;
            }
            else
            {
                if (_staffDataSave != null)
                {
                    // _staffType is not written on the first call, so the second call compares
                    // against the enum default; whenever the type differs, the new type is stored
                    // and effect 3 plays at the NPC.
                    if (_staffDataSave.GetStaffType != _staffType || !_firstTimeCheckingStaffType)
                    {
                        _staffType = _staffDataSave.GetStaffType;
                        _firstTimeCheckingStaffType = true;
                        VfxSystem.Instance.CallVFx(3, transform.position);
                    }
                }
            }
        }

        /// <summary>
        /// Called for every hired NPC; only the one whose unique id matches plays the effect and
        /// destroys itself.
        /// </summary>
        private void OnStaffFired(int uniqueId)
        {
            if (_staffDataSave.GetUniqueId != uniqueId)
            {
                return;
            }

            VfxSystem.Instance.CallVFx(3, myTransform.position);
            Destroy(gameObject);
        }

        /// <summary>
        /// Unlike OnStaffFired there is no id filter: every staff NPC plays the effect and removes
        /// itself.
        /// </summary>
        private void OnAllStaffFired()
        {
            VfxSystem.Instance.CallVFx(3, myTransform.position);
            Destroy(gameObject);
        }

        /// <summary>
        /// Applies a behaviour sent by another client: action 0 walks to propId and action 1 goes
        /// home; other ids are ignored. castOnline is false so the behaviour is not broadcast back.
        /// </summary>
        private void OnChangeAction(int staffId, int actionId, int propId)
        {
            if (_staffDataSave.GetUniqueId != staffId)
            {
                return;
            }

            switch (actionId)
            {
                case (0):
                    SetStaffWalkRandomly(false, propId);
                    break;

                case (1):
                    SetGoToHome(false);
                    break;
            }
        }

        // ==================
        private void GetReferences()
        {
            // Component lookups are cached lazily and called from several public entry points, so
            // they are filled even when SetupStaff runs before Start.
            if (myTransform == null)
            {
                myTransform = GetComponent<Transform>();
            }

            if (myAnimator == null)
            {
                myAnimator = GetComponentInChildren<Animator>();
            }
        }

        /// <summary>
        /// Entry point after spawning: stores the save data, hides the canvas, enables movement and
        /// graphics, then randomises hair.
        /// </summary>
        public void SetupStaff(StaffDataSave saveData)
        {
            GetReferences();
            if (debugShowExtraLogs)
            {
                Debug.Log("Staff '" + name + "' created");
            }

            // CORE.
            _staffDataSave = saveData;
            // ---
            UiCanvasToggle(false);
            isControllable = true;
            GraphicsToggle(true);
            // Each non-null hair renderer gets a random texture and is hidden; reading
            // Renderer.material gives this renderer its own material instance, so NPCs do not
            // share a hair texture.
            for (int i = 0; i < graphics_Hair.Length; i++)
            {
                if (graphics_Hair[i] != null)
                {
                    graphics_Hair[i].gameObject.SetActive(false);
                    graphics_Hair[i].material.mainTexture = randomHair[Random.Range(0, randomHair.Length)];
                }
            }
            // Exactly one randomly chosen hair slot is then made visible.
            if (graphics_Hair.Length != 0)
            {
                graphics_Hair[Random.Range(0, graphics_Hair.Length)].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Per-frame order: control guards, periodic ground offset, animator speed, distance to
        /// waypoint, broom state, working-hours check, then choice of the next destination once the
        /// NPC has arrived.
        /// </summary>
        private void HandleAI()
        {
            // if is not controllable
            if (!isControllable)
            {
                // Zero speed is written every frame so the agent stays put while control is off.
                navMeshAgent.speed = 0;
                return;
            }

            // Shop workers never walk and skip the rest of the AI.
            if (_staffDataSave.GetStaffType == StaffType.ShopWorker)
            {
                navMeshAgent.speed = 0;
                return;
            }

            // ##########################################
            // ---------------------------> GROUND FIX POSITION
            groundFixTimer -= Time.deltaTime;
            // Random.Range(1, 2) with int arguments is max-exclusive and always returns 1, so the
            // ground check runs once per second.
            if (groundFixTimer <= 0)
            {
                // ---
                groundFixTimer = Random.Range(1, 2);
                // Casts 2 units straight down from just above the NPC, only against
                // groundLayersToFix.
                if (Physics.Raycast(myTransform.position + groundDampFix, Vector3.up * -1, out var hitGround, 2, (int)groundLayersToFix))
                {
                    Debug.DrawRay(myTransform.position, -1 * hitGround.distance * Vector3.up, Color.red);;
                    // just check for animations and things we need to change in the root position if we walked in a different height structure.
                    if (hitGround.transform.GetInstanceID() != lastGroundCheckId)
                    {
                        // Stored before the road lookup, so a non-road hit is not examined again
                        // until a different object is hit.
                        lastGroundCheckId = hitGround.transform.GetInstanceID();
                        var roadComponent = hitGround.transform.GetComponent<PropComponentRoad>();
                        if (roadComponent != null)
                        {
                            // Only road props move the graphics; other ground objects leave the
                            // previous offset in place.
                            graphicsRoot.transform.localPosition = roadComponent.IsSideWalk ? new Vector3(0, groundPosYFix, 0) : new Vector3(0, groundPosYFix / 2, 0);
                        }
                    }
                }
                else
                {
                    // Nothing below: clear the remembered id and drop the graphics back to the
                    // root.
                    lastGroundCheckId = -1;
                    graphicsRoot.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
            //  -------------------------------
            myVelocity = navMeshAgent.velocity.magnitude;
            myAnimator.SetFloat(animMoveSpeed, myVelocity * animationFixSpeed); // movement! Also fix the velocity overall to have more drama.
            // With animationFixSpeed 2, an agent velocity of 1 feeds MoveSpeed 2.
            wpDistance = Vector3.Distance(myTransform.position, wpDestination);
            // ---------------

            navMeshAgent.speed = desiredSpeed;
            // The linger timer only counts down here; it is read below once the NPC has arrived.
            if (_timerInBroom > 0)
            {
                _timerInBroom -= Time.deltaTime;
            }

            // ---
            if (_staffAction != StaffAction.Sleep)
            {
                // Nearly stopped (below 0.1) shows the broom; BroomToggle returns early when the
                // state is unchanged, so calling it every frame does not keep resetting the timer.
                if (myVelocity < 0.1f)
                {
                    BroomToggle(true);
                }
                else
                {
                    BroomToggle(false);
                }
            }
            
            // World time is read once per frame and used by both the working-hours check and the
            // Sleep branch.
            var worldTime = GameManager.Instance.GetCurrentTime;
            // The going-home decision is made only by the master client in multiplayer, or locally
            // in single player; other clients just follow broadcasts.
            if (IsMultiplayer)
            {
                // first MC checks if NPC should be at home or not. Avoid glitches.
                if (IsMasterClient)
                {
                    if (_staffAction != StaffAction.Sleep)
                    {
                        // SetGoToHome switches the mode to Sleep, so this fires once per night
                        // rather than every frame.
                        if (worldTime < _minDayTime || worldTime > _maxDayTime)
                        {
                            SetGoToHome(true);
                            return;
                        }
                    }
                }
            }
            else
            {
                if (_staffAction != StaffAction.Sleep)
                {
                    if (worldTime < _minDayTime || worldTime > _maxDayTime)
                    {
                        SetGoToHome(true);
                        return;
                    }
                }
            }
            
            // Still travelling: run at full speed and skip destination selection.
            if (wpDistance > wpMinDistance)
            {
                desiredSpeed = maxVelocity;
                return;
            }

            // Past this point only the master client or a single-player game chooses new
            // destinations.
            if (IsMultiplayer)
            {
                if (!IsMasterClient)
                {
                    return;
                }
            }

            // -------------
            if (_staffAction == StaffAction.Sleep)
            {
                // make it walk randomly imediatly
                if (worldTime >= _minDayTime && worldTime <= _maxDayTime)
                {
                    // At home during working hours, the NPC immediately heads out to a new prop.
                    SetStaffWalkRandomly(true, -1);
                }
                else
                {
                    // At home after hours, the NPC is hidden, which also closes its canvas.
                    GraphicsToggle(false);
                }

                return;
            }

            // Arrived but still lingering.
            if (_timerInBroom > 0)
            {
                return;
            }

            // Linger time is over, so a new random destination is chosen and broadcast.
            SetStaffWalkRandomly(true, -1);
        }

        /// <summary>
        /// Toggle bool to check if this NPC is working at home house or if is walking around the map.
        /// </summary>
        private void SetStaffWalkRandomly(bool castOnline, int propId)
        {
            // castOnline is true for local decisions and false when applying a remote one; propId
            // -1 means pick a random prop here.
            if (debugShowExtraLogs)
            {
                Debug.Log("Staff '" + name + "' set to walk randomly");
            }
            GetReferences();
            myAnimator.SetInteger(animAction, -1); // just avoid sweeping animation.
            GraphicsToggle(_staffDataSave.GetStaffType == StaffType.Housekeeper); // GRAPHICS only for housekeeper.

            // grab a random prop. 
            var randomPropId = -1;
            // Candidates are created props that are shops, aquariums, refrigerators, small or big
            // garages, or animal homes; with none, a fixed world point is used instead.
            if (propId == -1) // just a single NPC going to random.
            {
                List<PropSaveData> validProps = GameManager.Instance.GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => (x.IsShop || x.IsAquarium || x.IsRefrigerator || x.IsGarageSmall || x.IsGarageBig || x.IsAnimalHome));
                if (validProps.Count > 0)
                {
                    var prop = validProps[Random.Range(0, validProps.Count)];
                    // The chosen prop's id is what gets broadcast, so other clients walk to the
                    // same prop.
                    randomPropId = prop.GetOwnedId;
                    wpDestination = prop.GetPosition();
                }
                else
                {
                    wpDestination = new Vector3(388, 6, -70);
                }
            }
            else
            {
                // The prop chosen by the sender is looked up by owned id, with the same fixed
                // point used when it is not found.
                var prop = GameManager.Instance.GetSavedDataWorld.GetListOfPropsCreated.Find(x => x.GetOwnedId == propId);
                wpDestination = prop != null ? prop.GetPosition() : new Vector3(388, 6, -70);
            }

            // Setting WalkingRandomly also ends the Sleep branch in HandleAI.
            _staffAction = StaffAction.WalkingRandomly;
            navMeshAgent.SetDestination(wpDestination);
            _broomGraphic.SetActive(false); // better not, gives bad feeling when staff actually get to his random destination (is like we are scamming the player).
            // Linger timer for the new destination, 8 to 14 seconds.
            _timerInBroom = Random.Range(8, 15);

            // Shop workers are never broadcast.
            if (_staffDataSave.GetStaffType == StaffType.ShopWorker)
            {
                return; // no sync for now.
            }
            
            // The non-short-circuit & evaluates both flags; the result matches &&.
            if (IsMultiplayer & castOnline)
            {
                GameManager.Instance.Online_Staff_SetBehaviour(_staffDataSave.GetUniqueId, 0, randomPropId);
            }
        }

        /// <summary>
        /// Sends the NPC to the staff position of its house prop, found through the house id in its
        /// save data, and switches to Sleep.
        /// </summary>
        private void SetGoToHome(bool castOnline)
        {
            if (debugShowExtraLogs)
            {
                Debug.Log("Staff '" + name + "' set to go home");
            }
            GetReferences();
            myAnimator.SetInteger(animAction, -1); // just avoid sweeping animation.

            var homePosition = GameManager.Instance.GetSavedDataWorld.GetPropByUniqueId(_staffDataSave.GetPropHouseId);
            wpDestination = homePosition.GetStaffHomePosition();
            _staffAction = StaffAction.Sleep;
            navMeshAgent.SetDestination(wpDestination);
            _broomGraphic.SetActive(false); // better not, gives bad feeling when staff actually get to his destination (is like we are scamming the player).
            // Same 8 to 14 second timer as a random walk.
            _timerInBroom = Random.Range(8, 15);

            if (_staffDataSave.GetStaffType == StaffType.ShopWorker)
            {
                return; // no sync for now.
            }
            
            // Broadcast as action 1 with no prop, which OnChangeAction maps back to SetGoToHome.
            if (IsMultiplayer & castOnline)
            {
                GameManager.Instance.Online_Staff_SetBehaviour(_staffDataSave.GetUniqueId, 1, -1);
            }
        }

        // =================================================
        public void BroomToggle(bool toggle)
        {
            // No-op when the state is unchanged, which keeps the linger timer from being reset by
            // the per-frame calls in HandleAI.
            if (toggle == _isBroom)
            {
                return;
            }

            if (debugShowExtraLogs)
            {
                Debug.Log("Staff '" + name + "' is broom");
            }
            GetReferences();
            _isBroom = toggle;
            if (_isBroom)
            {
                // ActionId 5 plays the sweeping animation; -1 returns to none.
                myAnimator.SetInteger(animAction, 5);
            }
            else
            {
                myAnimator.SetInteger(animAction, -1);
            }
            // Each real toggle restarts the linger timer at 8 to 14 seconds.
            _timerInBroom = Random.Range(8, 15);
            _broomGraphic.SetActive(toggle);
        }

        private void HandleBlinkingAnimation()
        {
            // A running temporary face takes priority and pauses blinking; when it expires the
            // face returns to Normal.
            if (faceTemporaryTimer > 0)
            {
                faceTemporaryTimer -= Time.deltaTime;
                if (faceTemporaryTimer <= 0)
                {
                    // -> return to normal.
                    ChangeFaceGraphic(FaceTextureOrder.Normal);
                }

                return;
            }

            // ---
            if (!blinkingEnabled)
            {
                return;
            }

            // Blink cycle: eyes closed for 0.2 seconds, then open for Random.Range(2, 5), an int
            // draw of 2, 3 or 4 seconds.
            blinkingTimer -= Time.deltaTime;
            if (blinkingTimer <= 0)
            {
                // *** if is normal change 
                if (blinkOrder == FaceTextureOrder.Normal)
                {
                    blinkOrder = FaceTextureOrder.Closed;
                    blinkingTimer = 0.2f; // CLAP.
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
        /// Swaps the face material's base texture to the entry matching the enum value.
        /// </summary>
        private void ChangeFaceGraphic(FaceTextureOrder textureOrder)
        {
            faceRenderer.material.SetTexture(ShaderBaseMap, faceTextures[(int)textureOrder]);
        }

        // ######################## UI
        public void UiCanvasToggle(bool toggle)
        {
            // Opening schedules an automatic close after 5 seconds; cancelling first makes each
            // new open restart the countdown instead of stacking closes.
            if (toggle)
            {
                CancelInvoke(nameof(UiCanvasClose)); // reset time.
                Invoke(nameof(UiCanvasClose), 5);
            }

            uiCanvas.SetActive(toggle);
        }

        private void UiCanvasClose()
        {
            uiCanvas.SetActive(false);
        }

        /// <summary>
        /// Shows or hides the body together with its minimap icon.
        /// </summary>
        private void GraphicsToggle(bool setValue)
        {
            graphicsRoot.SetActive(setValue);
            _iconMiniMap.SetActive(setValue);
            // Hiding also closes the info canvas, so it cannot stay floating over an invisible
            // NPC.
            if (!setValue)
            {
                UiCanvasClose(); // make sure is closed. Avoid bugs.
            }
        }
    }
}
