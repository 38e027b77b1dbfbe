/*
 * Drives a physics-based wheeled vehicle. UseVehicle seats a player and makes the rigidbody
 * dynamic; ExitVehicle undoes both. While this client drives, FixedUpdate turns input into wheel
 * torque and steering, or in the newer mode rotates the body toward an input heading. Update
 * meanwhile runs a timer that wears down a moving vehicle. Health lives in the VehicleSaveData
 * given to PrepareVehicle, and HealthChange clamps it, shows feedback, sends it online and
 * destroys the vehicle at zero. Remote health and respawn calls arrive through static events
 * filtered by unique id, and SyncWheelAnimation animates wheels for a vehicle driven elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Vehicles
{
    public class VehicleLandController : JokerBehaviour
    {
        /// <summary>
        /// When true, input picks an absolute world heading that the body turns toward while the
        /// wheels stay straight; when false, input steers the wheels like a car. Menu option
        /// changes rewrite it through OnVehicleControlTypeCheck.
        /// </summary>
        [Header("======== NEW VERSION")]
        [Tooltip("The new movement was based on player feedback. It will change direction, like character movement.")]
        [SerializeField] private bool _useNewMovement;
        [Tooltip("If set to true, pressing space will reset the mass.")]
        [SerializeField] private bool _debugChangeMass;
        
        /// <summary>
        /// Assigned by PrepareVehicle; the damage, respawn and garage handlers all read the id,
        /// home prop or resistance from it, so it must be set before they run.
        /// </summary>
        [Tooltip("The data to save for the vehicle.")]
        [SerializeField] [ReadOnly] private VehicleSaveData _vehicleSaveData;
        /// <summary>
        /// True only while this client drives; movement and the damage timer both return early when
        /// it is false, so a remotely driven copy neither simulates nor wears down.
        /// </summary>
        [Tooltip("Am I the one controlling this vehicle?")]
        [SerializeField] [ReadOnly] private bool _iAmControllingIt;
        [Tooltip("The player controller script.")]
        [SerializeField] [ReadOnly] private PlayerController _playerController;
        /// <summary>
        /// This is the number of seconds between wear checks, not a rate: with 30, a vehicle that
        /// is moving at the check moment loses 1 resistance every 30 seconds.
        /// </summary>
        [Header("======== SETTINGS")]
        [Tooltip("Timer to damage the vehicle, if in use, per second.")]
        [SerializeField] private float _timerToDamagePerSec = 30f;
        
        [Header("======== VFX - Motor")]
        [SerializeField] private GameObject _motorSmoke;

        [Header("======== ITEMS ON DESTROY")]
        [SerializeField] private ItemData[] _itemsOnDestroy;

        [Header("======== PLAYER GRAPHICS")]
        [SerializeField] private Transform _playerPosToMoveParent;

        [Header("======== PHYSICS MOVE")]
        [SerializeField] private List<AxleInfo> _axleInfos;
        [SerializeField] private Transform _massCenter;
        [Tooltip("This means, all wheel graphics will move with the physics movement.")]
        [SerializeField] private bool _updateSuspensionGraphics;
        [SerializeField] private Transform _vehicleWheelMotion;
        [SerializeField] private float _maxMotorTorque = 200f;
        [SerializeField] private float _maxSteeringAngle = 30f;
        /// <summary>
        /// Start overwrites this with the rigidbody's drag, and that value is the floor the braking
        /// drag eases back to.
        /// </summary>
        [SerializeField] private float _originalDrag;
        
        /// <summary>
        /// Set by SetLocalPlayerUsing on entry and exit; IsSomeoneUsing reports it only in
        /// multiplayer.
        /// </summary>
        [Header("======== MULTIPLAYER")] 
        [Tooltip("Is someone else using this prop?")]
        [SerializeField] [ReadOnly] private bool _anotherPlayerIsUsing;
        [SerializeField] private Transform[] _wheelToSyncFront;
        [SerializeField] private Transform[] _wheelToSyncRear;
        /// <summary>
        /// Rear wheel pitch captured each physics step while driving, exposed so it can be sent to
        /// other players.
        /// </summary>
        [SerializeField] [ReadOnly] private float _wheelRotationToSync;
        
        [Header("======== AUDIO")]
        [SerializeField] private VehicleLandAudio _vehicleLandAudio;
        
        [Header("======== UI ICON")]
        [SerializeField] private GameObject _uiIcon;
        
        private Rigidbody _myRigidbody;
        private Transform _myTransform;
        /// <summary>
        /// Holds squared speed, not speed: the damage threshold of 2 therefore means roughly 1.41
        /// units per second.
        /// </summary>
        private float _myVelocity;
        private Vector3 _spawnPosition;
        private Quaternion _spawnRotation;
        private float _damageCheckTimer;
        /// <summary>
        /// Current braking drag, moved between _originalDrag and 100 by HandleMovement.
        /// </summary>
        private float _currentDrag;
        public float GetWheelRotationToSync => _wheelRotationToSync;
        public VehicleSaveData GetVehicleSaveData => _vehicleSaveData;
        /// <summary>
        /// The unique id for saving.
        /// </summary>
        public int GetUniqueId => _vehicleSaveData.GetUniqueId;
        public float GetMyVelocity => _myVelocity;
        
        /// <summary>
        /// Paired with OnDisable so that a disabled or destroyed vehicle stops receiving the static
        /// events, which outlive the instance.
        /// </summary>
        private void OnEnable()
        {
            GameManager.OnVehicleHealthChanged += OnReceivedHealthChange;
            GameManager.OnVehicleRespawn += OnReceiveRespawnCall;
            PropComponentGarage.OnGarageMoved += OnGarageMoved;
            MainMenu.OnMainMenuOptionsChanged += OnVehicleControlTypeCheck;
        } 
        
        private void OnDisable()
        {
            GameManager.OnVehicleHealthChanged -= OnReceivedHealthChange;
            GameManager.OnVehicleRespawn -= OnReceiveRespawnCall;
            PropComponentGarage.OnGarageMoved -= OnGarageMoved;
            MainMenu.OnMainMenuOptionsChanged -= OnVehicleControlTypeCheck;
        } 

        private void Start()
        {
            _myRigidbody = GetComponent<Rigidbody>();
            _myTransform = GetComponent<Transform>();
            // Stays kinematic until UseVehicle, so a parked vehicle is not moved by physics.
            _myRigidbody.isKinematic = true;
            
            // Home pose for RespawnVehicleToHome; a later garage move replaces this position but
            // not the rotation.
            _spawnPosition = _myTransform.position;
            _spawnRotation = _myTransform.rotation;
            
            _damageCheckTimer = _timerToDamagePerSec;
            
            _originalDrag = _myRigidbody.drag;
            
            SetMassCenter();
        }

        private void FixedUpdate()
        {
            HandleMovement();
        }
        
        private void Update()
        {
            HandleDamage();
        }

        private void SetMassCenter()
        {
            // centerOfMass is in the rigidbody's local space, while localPosition is relative to
            // _massCenter's parent, so the two agree when that parent is the vehicle itself.
            _myRigidbody.centerOfMass = _massCenter.localPosition;
        }

        /// <summary>
        /// Prepare the vehicle after it was spawned. 
        /// </summary>
        /// <param name="savedData"></param>
        public void PrepareVehicle(VehicleSaveData savedData)
        {
            _vehicleSaveData = savedData;
        }

        private void OnGarageMoved(int propId, Vector3 newPos)
        {
            // Only the vehicle whose home is the moved garage reacts, and it updates both the
            // saved position and the respawn point.
            if (_vehicleSaveData.GetPropHomeId != propId)
            {
                return;
            }

            _vehicleSaveData.SetVehiclePosition(newPos);
            _spawnPosition = newPos;
        }

        private void OnVehicleControlTypeCheck()
        {
            // A control setting of 0 selects the heading-based movement; any other value selects
            // wheel steering.
            _useNewMovement = GetVehicleControlLegacy == 0;
        }

        private void HandleMovement()
        {
            if (!_iAmControllingIt)
            {
                return;
            }

            if (_debugChangeMass && Input.GetKeyDown(KeyCode.Space))
            {
                SetMassCenter();
            }
            
            // Axis values are doubled, so full input of 1 becomes 2. In wheel-steering mode with
            // the default 200 that gives 400 motor torque, and a steering axis of 0.5 becomes 1
            // times 30, a 30 degree wheel angle.
            float motor = KeyInputVerticalAxis * 2;
            float steering = KeyInputHorizontalAxis * 2;
            
            // Outside the Playing state input is zeroed, but the drag and wheel updates below
            // still run.
            if (GameManager.Instance.GetGameState != GameState.Playing)
            {
                motor = 0f;
                steering = 0f;
            }

            _myVelocity = _myRigidbody.velocity.sqrMagnitude;
            
            // Holding jump while moving acts as a brake: input is dropped and drag climbs 20 per
            // second up to 100. At a 0.02 fixed step that is 0.4 per step, reaching 100 from 0 in
            // 5 seconds; after release drag falls 40 per second back to _originalDrag.
            if (_myVelocity > 0.05f && KeyInputJumpHold)
            {
                motor = 0f;
                steering = 0f;
                _currentDrag += Time.fixedDeltaTime * 20;
                
                if (_currentDrag > 100f)
                {
                    _currentDrag = 100f;
                }
                
                _myRigidbody.drag = _currentDrag;
                _myRigidbody.angularDrag = _currentDrag;
            }
            else
            {
                _currentDrag -= Time.fixedDeltaTime * 40;

                if (_currentDrag < _originalDrag)
                {
                    _currentDrag = _originalDrag;
                }
                
                _myRigidbody.drag = _currentDrag;
                _myRigidbody.angularDrag = _currentDrag;
            }
            
            float motorTorque = 0;
            float steerAngle = 0;

            if (!_useNewMovement)
            {
                motorTorque = _maxMotorTorque * motor;
                steerAngle = _maxSteeringAngle * steering;
            }
            else
            {
                // When both axes pass the 0.1 dead zone, a diagonal world heading is chosen:
                // forward-right 45, forward-left 315, back-right 135, back-left 225, with torque
                // taken from the vertical axis.
                if (Mathf.Abs(motor) > 0.1f && Mathf.Abs(steering) > 0.1f)
                {
                    if (motor > 0 && steering > 0)
                    {
                        steerAngle = 45f;
                    }
                    else if (motor > 0 && steering < 0)
                    {
                        steerAngle = 315f;
                    }
                    else if (motor < 0 && steering > 0)
                    {
                        steerAngle = 135f;
                    }
                    else if (motor < 0 && steering < 0)
                    {
                        steerAngle = 225f;
                    }

                    motorTorque = _maxMotorTorque * Mathf.Abs(motor);
                }
                else
                {
                    // With only one axis active, vertical picks 0 or 180 and horizontal picks 90
                    // or 270, and at most one of these two blocks applies. Torque is always
                    // positive here, because reversing is done by facing 180 degrees rather than
                    // by negative torque.
                    if (Mathf.Abs(motor) > 0.1f)
                    {
                        if (motor > 0)
                        {
                            steerAngle = 0f;
                        }
                        else if (motor < 0)
                        {
                            steerAngle = 180f;
                        }
                        
                        motorTorque = _maxMotorTorque * Mathf.Abs(motor);
                    }

                    if (Mathf.Abs(steering) > 0.1f)
                    {
                        if (steering > 0)
                        {
                            steerAngle = 90f;
                        }
                        else if (steering < 0)
                        {
                            steerAngle = 270f;
                        }
                        
                        motorTorque = _maxMotorTorque * Mathf.Abs(steering);
                    }
                }
                
                // Eases the body toward a level rotation at the chosen yaw, with a lerp factor of
                // 20 times the fixed step. At 0.02 that is 0.4, closing 40 percent of the
                // remaining rotation each step. With no input, the heading is left as it is.
                if (Mathf.Abs(motor) > 0.1f || Mathf.Abs(steering) > 0.1f)
                {
                    _myRigidbody.rotation = Quaternion.Lerp(_myRigidbody.rotation, 
                        Quaternion.Euler(new Vector3(0f, steerAngle, 0f)), 20f * Time.fixedDeltaTime);
                }
            }

            foreach (AxleInfo axleInfo in _axleInfos)
            {
                // In the heading mode the steering wheels are held straight, because the body
                // rotation does the turning.
                if (axleInfo.IsSteering)
                {
                    if (!_useNewMovement)
                    {
                        axleInfo.LeftWheel.steerAngle = steerAngle;
                        axleInfo.RightWheel.steerAngle = steerAngle;
                    }
                    else
                    {
                        axleInfo.LeftWheel.steerAngle = 0f;
                        axleInfo.RightWheel.steerAngle = 0f;
                    }
                }

                if (axleInfo.IsMotor)
                {
                    axleInfo.LeftWheel.motorTorque = motorTorque;
                    axleInfo.RightWheel.motorTorque = motorTorque;
                }

                // Wheel graphics are updated for every axle, whether it is driven, steered or
                // neither.
                WheelVisualsUpdate(axleInfo.LeftWheel, axleInfo.WheelGraphicLeft);
                WheelVisualsUpdate(axleInfo.RightWheel, axleInfo.WheelGraphicRight);
            }

            if (_vehicleWheelMotion != null)
            {
                // Resets the steering visual while this client drives; SyncWheelAnimation sets it
                // for vehicles driven elsewhere.
                _vehicleWheelMotion.localRotation = Quaternion.Euler(0, 0, 0);
            }

            if (_wheelToSyncRear.Length > 0)
            {
                // Reads only the first rear wheel; with an empty array the previous value is kept.
                _wheelRotationToSync = _wheelToSyncRear[0].localRotation.eulerAngles.x;
            }
            
            // The acceleration sound follows positive torque, so reversing in wheel-steering mode,
            // which gives negative torque, counts as not accelerating.
            AudioInputAccelerate(motorTorque > 0f);
        }

        private void WheelVisualsUpdate(WheelCollider wheelCol, Transform wheelGraphic)
        {
            // Skips any wheel that has no collider or no graphic assigned.
            if (wheelCol == null || wheelGraphic == null)
            {
                return;
            }
            
            //Updating suspension physics
            wheelCol.GetWorldPose(out Vector3 pos, out Quaternion quat);
            wheelGraphic.rotation = quat;

            // Rotation always follows the collider; position follows only when suspension graphics
            // are enabled, and otherwise the graphic keeps its authored position.
            if (_updateSuspensionGraphics)
            {
                wheelGraphic.position = pos;
            }
        }

        private void HandleDamage()
        {
            if (!_iAmControllingIt)
            {
                return;
            }
                
            // Counts down only while this client drives. At zero the timer resets and applies 1
            // damage if the squared speed from the latest physics step is above 2, so a stopped
            // vehicle is checked but not harmed.
            _damageCheckTimer -= Time.deltaTime;

            if (_damageCheckTimer <= 0f)
            {
                _damageCheckTimer = _timerToDamagePerSec;

                if (_myVelocity > 2f)
                {
                    // Passes true so the wear is also sent to other players.
                    HealthChange(-1, true);
                }
            }
        }

        public void UseVehicle(PlayerController player, bool localControl)
        {
            _playerController = player;

            // Seats the player with zero local offset and rotation; as a child of the seat, the
            // player then moves with the vehicle.
            _playerController.transform.SetParent(_playerPosToMoveParent);
            _playerController.transform.localPosition = Vector3.zero;
            _playerController.transform.localRotation = Quaternion.identity;
            _myRigidbody.isKinematic = false;
            // Remote drivers pass false, so the rigidbody still becomes dynamic here, but this
            // client runs no movement or damage for it.
            _iAmControllingIt = localControl;
            
            _vehicleLandAudio.MotorStarted();
            
            // Marks the vehicle as in use for IsSomeoneUsing and hides the UI icon.
            SetLocalPlayerUsing(true);
            _uiIcon.SetActive(false);

            if (_motorSmoke != null)
            {
                _motorSmoke.SetActive(true);
            }

            if (_iAmControllingIt)
            {
                // Only the local driver hides the life-point display.
                GameManager.Instance.PropHideLifePoints();
            }
        }

        public void ExitVehicle()
        {
            if (_playerController != null)
            {
                // The offset is set in seat space before unparenting, and SetParent keeps the
                // world position by default, so the player ends half a unit along the seat's right
                // axis.
                _playerController.transform.localPosition = Vector3.right / 2;
                _playerController.transform.SetParent(null);
                _playerController = null;
            }
            
            // Returns to kinematic so the vacated vehicle holds still.
            _myRigidbody.isKinematic = true;
            _iAmControllingIt = false;
            
            _vehicleLandAudio.MotorEnded();
            
            SetLocalPlayerUsing(false);
            _uiIcon.SetActive(true);

            if (_motorSmoke != null)
            {
                _motorSmoke.SetActive(false);
            }
        }

        /// <summary>
        /// Cast a health change.
        /// </summary>
        /// <param name="amountToChange">How much to increase or decrease.</param>
        /// <param name="syncOnline">True if it's to sync online, false if it's received online.</param>
        public void HealthChange(float amountToChange, bool syncOnline)
        {
            // ChangeResistance clamps between 0 and the maximum, so hits and heals cannot
            // overshoot; for example, 5 left with -10 applied ends at 0.
            _vehicleSaveData.ChangeResistance(amountToChange);

            if (_vehicleSaveData.GetResistanceLeft <= 0f)
            {
                // Because | binds tighter than &&, this reads: a driver is present, the game is
                // single player or the change is local, and that driver belongs to this client.
                // That case drops items first and returns before the online sync below; any other
                // case destroys the vehicle at once.
                if (_playerController != null && !IsMultiplayer | syncOnline && _playerController.Online_IsMine)
                {
                    StartCoroutine(DropItemsOnDestroy(true));
                    return;
                }

                GameManager.Instance.PropHideLifePoints();
                DestroyVehicle(syncOnline);
                return;
            }
            
            // Only changes below -1 show metal hit effects and the life points, so the periodic -1
            // wear stays silent.
            if (amountToChange < - 1f)
            {
                VfxSystem.Instance.CallByGroundType(SceneGroundType.Metal, transform.position, Quaternion.identity, false);
                GameManager.Instance.PropShowLifePoints(_vehicleSaveData.GetResistanceLeft, _vehicleSaveData.GetMaxResistance, transform.position);
            }
            
            // Changes received from the network pass false, so they are applied locally but not
            // sent back.
            if (IsMultiplayer && syncOnline)
            {
                GameManager.Instance.Online_LandVehicle_HealthChange(_vehicleSaveData.GetUniqueId, amountToChange);
            }
        }

        /// <summary>
        /// Set the health to max.
        /// </summary>
        /// <param name="syncOnline"></param>
        public void HealthSetToMax(bool syncOnline)
        {
            // Adds the full maximum and lets the clamp in ChangeResistance cap it, so any current
            // value ends at the maximum.
            HealthChange(_vehicleSaveData.GetMaxResistance, syncOnline);
        }

        private IEnumerator DropItemsOnDestroy(bool syncOnline)
        {
            // Spawns one item per physics step, each raised by w/3 times 0.5: item 0 sits at the
            // vehicle, item 1 about 0.17 higher and item 3 0.5 higher. The vehicle is destroyed
            // after the last item.
            int totalItens = _itemsOnDestroy.Length;
            
            for (int w = 0; w < totalItens; w++)
            {
                GameManager.Instance.CreateItemInScene(_itemsOnDestroy[w], 
                    _myTransform.position + new Vector3(0, w / 3f * 0.5f, 0), 1, 
                    false, _itemsOnDestroy[w].GetBaseResistance, true);
                yield return new WaitForFixedUpdate();
            }
            
            DestroyVehicle(syncOnline);
        }

        private void DestroyVehicle(bool syncOnline)
        {
            if (_playerController != null)
            {
                // Lets the player controller leave driving before ExitVehicle unparents the player
                // and clears the reference.
                _playerController.DrivingExit(false);
            }
            
            ExitVehicle();
            // Removal by unique id goes through GameManager, with syncOnline deciding whether it
            // is also sent to others.
            GameManager.Instance.Vehicle_DeleteLandVehicle(_vehicleSaveData.GetUniqueId, syncOnline);
        }

        public void AudioInputAccelerate(bool inputAcceleration)
        {
            _vehicleLandAudio.MotorAccelerating(inputAcceleration);
        }

        /// <summary>
        /// Move the vehicle back to its home position and rotation. It happens, for example, when one player dies.
        /// </summary>
        /// <param name="castOnline">True if it's to sync online, false if it's received online.</param>
        public void RespawnVehicleToHome(bool castOnline)
        {
            _myTransform.position = _spawnPosition;
            _myTransform.rotation = _spawnRotation;
            // Moves the transform directly rather than through the rigidbody, then plays an effect
            // at the home spot.
            VfxSystem.Instance.CallVFx(3, _myTransform.position, Quaternion.identity, false);

            // Received respawns pass false, so they are not broadcast again.
            if (castOnline)
            {
                GameManager.Instance.Online_LandVehicle_Respawn(_vehicleSaveData.GetUniqueId);
            }
        }

        private void OnReceivedHealthChange(int vehicleUniqueId, float healthChanged)
        {
            // The events are static and reach every vehicle, so each vehicle filters by its own
            // unique id.
            if (_vehicleSaveData.GetUniqueId != vehicleUniqueId)
            {
                return;
            }
            
            HealthChange(healthChanged, false);
        }
        
        private void OnReceiveRespawnCall(int vehicleUniqueId)
        {
            if (_vehicleSaveData.GetUniqueId != vehicleUniqueId)
            {
                return;
            }
            
            RespawnVehicleToHome(false);
        }
        
        public bool IsSomeoneUsing()
        {
            // In single player the vehicle always reports as free.
            if (!IsMultiplayer)
            {
                return false;
            }

            return _anotherPlayerIsUsing;
        }
        
        private void SetLocalPlayerUsing(bool toggle)
        {
            _anotherPlayerIsUsing = toggle;
            _uiIcon.SetActive(!toggle);
        }

        public void SyncWheelAnimation(float frontTurn, float wheelSpeed)
        {
            for (int w = 0; w < _wheelToSyncFront.Length; w++)
            {
                // frontTurn is scaled by _maxSteeringAngle, so 0.5 with the default 30 gives 15
                // degrees of yaw. wheelSpeed is used directly as the pitch angle, matching the
                // rear pitch exposed by GetWheelRotationToSync.
                _wheelToSyncFront[w].localRotation = Quaternion.Euler(wheelSpeed, frontTurn * _maxSteeringAngle, 0f);
            }
            
            for (int w = 0; w < _wheelToSyncRear.Length; w++)
            {
                _wheelToSyncRear[w].localRotation = Quaternion.Euler(wheelSpeed, 0f, 0f);
            }
            
            if (_vehicleWheelMotion != null)
            {
                _vehicleWheelMotion.localRotation = Quaternion.Euler(0, frontTurn * _maxSteeringAngle, 0);
            }
        }
    }
}
