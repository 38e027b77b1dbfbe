/*
 * Synchronises a player avatar over Photon. Local code calls the Sync_ methods to send RPCs for
 * appearance, equipment, driving, animation and small effects, and the Receive_ handlers apply
 * them to PlayerController or CharacterHandler on the other clients. OnPhotonSerializeView uses
 * one of two packet layouts, chosen by whether the player is driving: on foot it carries the
 * controllable flag, position and graphics yaw, and while driving it carries the vehicle pose plus
 * input values. Non-owned copies ease the avatar in Update and the vehicle in FixedUpdate. The
 * driving RPCs set the vehicle reference that the FixedUpdate path needs.
 */
using JetBrains.Annotations;
using UnityEngine;
using Photon.Pun;
using TMPro;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Vehicles;
using MyScripts.GameCore;

namespace MyScripts.Multiplayer
{
    public class MultiplayerHelperPlayer : MultiplayerHelperBase, IPunObservable
    {
        [Header("======== SETTINGS")]
        [Tooltip("For characters with a player controller.")]
        [SerializeField] private PlayerController _playerController;

        [Tooltip("For characters with a character handler.")]
        [SerializeField] private CharacterHandler _characterHandler;
        
        /// <summary>
        /// Receives the synced yaw as localRotation, so only the model turns; the root follows
        /// position only.
        /// </summary>
        [Tooltip("The character graphics to rotate.")]
        [SerializeField] Transform _graphicsToRotate;

        /// <summary>
        /// Mirror of the owner's IsControllable, refreshed from each on-foot packet; it keeps its
        /// last value while the player drives.
        /// </summary>
        [Tooltip("Is the player, at their local PC, controllable?")]  
        [SerializeField] [Utilities.ReadOnly]
        private bool _playerIsControllableRemote;

        [Header("======== UI")]
        [SerializeField] private bool _uiStartDisabled = true;
        [SerializeField] private GameObject _uiCanvas;
        [SerializeField] private TextMeshProUGUI _uiPlayerText;
        
        
        private Transform _myTransform;
        private Vector3 _syncPlayerPosition;
        private Quaternion _syncPlayerRotation;
        private Vector3 _syncVehiclePosition;
        private Quaternion _syncVehicleRotation;
        /// <summary>
        /// Vehicle of a remote driver, set by Receive_PlayerStartDriving and cleared by
        /// Receive_PlayerEndDriving. Vehicle smoothing does nothing while it is null.
        /// </summary>
        private VehicleLandController _temporaryVehicleController;
        private float _syncVehiclePlayerTurn;
        private float _syncVehicleWheelTurning;
        private float _syncVehicleWheelSpeed;

        private void Start()
        {
            _myTransform = GetComponent<Transform>();
            // Offline, only the transform is cached and the name UI is not set up.
            if (!IsOnline) return;

            if (_playerController == null) Debug.LogError("ONLINE ERROR: no _playerController");
            SetupUiInformation();
        }

        private void Update()
        {
            HandleSyncPlayerMovement();
            // Both run every frame but return early when offline and on the owner's own copy.
            HandleGraphicsBelowGround();
        }

        private void FixedUpdate()
        {
            // Vehicle smoothing runs at the physics rate and uses fixedDeltaTime.
            HandleSyncVehicleMovement();
        }
        
        /// <summary>
        /// Photon actor number of the owner, or 0 when offline.
        /// </summary>
        public int GetPlayerId
        {
            get
            {
                if (!IsOnline) return 0;
                return photonView.Owner.ActorNumber;
            }
        }
        

        private void SetupUiInformation()
        {
            _uiCanvas.SetActive(!_uiStartDisabled);
            // The label shows the owner's nickname, then a line such as "Local: True" on the copy
            // this client owns.
            _uiPlayerText.text = photonView.Owner.NickName + "\nLocal: " + photonView.IsMine;
        }
        
        #region MULTIPLAYER

        public void Sync_PlayerGraphics(int gender, int hairId, Color skinColor, Color hairColor)
        {
            // Only RGB is packed into the Vector3 values; alpha is dropped, and the receiver
            // restores it as 1.
            Vector3 skColor = new Vector3(skinColor.r, skinColor.g, skinColor.b);
            Vector3 haColor = new Vector3(hairColor.r,  hairColor.g, hairColor.b);
            // OthersBuffered keeps this RPC in the room, so players who join later still get the
            // appearance. The other Sync_ calls here use unbuffered Others.
            photonView.RPC("Receive_PlayerGraphics", RpcTarget.OthersBuffered,  gender, hairId, skColor, haColor);
        }
        
        public void Sync_PlayerItemEquipped(ItemType iType, int itemGraphicsId, bool isBucketWater) { photonView.RPC("Receive_ItemEquipped", RpcTarget.Others, iType, itemGraphicsId, isBucketWater); }
        public void Sync_PlayerFainted(bool fainted) { photonView.RPC("Receive_PlayerFainted", RpcTarget.Others, fainted); }
        public void Sync_PlayerStartDriving(int vehicleUniqueId) { photonView.RPC("Receive_PlayerStartDriving", RpcTarget.Others, vehicleUniqueId); }
        public void Sync_PlayerEndDriving() { photonView.RPC("Receive_PlayerEndDriving", RpcTarget.Others); }
        public void Sync_AnimationId(int animId, int animType, bool animBoolValue = false)
        {
            // Type 0 sends a trigger and ignores animBoolValue; any other value sends the bool.
            if (animType == 0)
                photonView.RPC("Receive_AnimationTrigger", RpcTarget.Others, animId);
            else // bool
                photonView.RPC("Receive_AnimationBool", RpcTarget.Others, animId, animBoolValue);
        }
        public void Sync_AnimationWeight(bool animBoolValue) { photonView.RPC("Receive_AnimationWeight", RpcTarget.Others, animBoolValue);  }
        public void Sync_AnimationInt(int animId, int animValue) { photonView.RPC("Receive_AnimationInt", RpcTarget.Others, animId, animValue); }
        public void Sync_Flashlight(bool flashValue) { photonView.RPC("Receive_Flashlight", RpcTarget.Others, flashValue);  }
        public void Sync_ItemsOnHandsPosition(bool toggle) { photonView.RPC("Receive_ItemsOnHandsPosition", RpcTarget.Others, toggle);  }
        public void Sync_Social_Interaction(int interactionId) { photonView.RPC("Receive_Social_Interaction", RpcTarget.Others, interactionId);  }
        public void Sync_TakePoisonDmg(bool toggle) { photonView.RPC("Receive_TakePoisonDmg", RpcTarget.Others, toggle);  }
        public void Sync_SleepPosition(Vector3 pos) { photonView.RPC("Receive_SleepPosition", RpcTarget.Others, pos);  }
        public void Sync_ResetSleepPosition() { photonView.RPC("Receive_ResetSleepPosition", RpcTarget.Others);  }
        private void HandleGraphicsBelowGround()
        {
            if (!IsOnline) return;
            if (IsMine) return;
            
            // Tests the y of GameManager's GetRemotePlayerController, not this avatar's own
            // position. For example, y = -0.5 in an Outdoor scene hides the graphics, while y =
            // -0.5 with any other ambient type shows them.
            bool isBelowGround = GameManager.Instance.GetRemotePlayerController.transform.position.y < 0f && GameManager.Instance.GetLastSceneAmbientType == SceneAmbientType.Outdoor;
            if (isBelowGround)
                _characterHandler.CharacterGraphicsToggle(false);
            else
                _characterHandler.CharacterGraphicsToggle(true);
        }


        #region RECEIVED

        [PunRPC] [UsedImplicitly]
        private void Receive_PlayerGraphics(int gender, int hairId, Vector3 skinColor, Vector3 hairColor)
        {
            // Rebuilds opaque colours from the RGB vectors sent by Sync_PlayerGraphics.
            Color skColor = new Color(skinColor.x, skinColor.y, skinColor.z, 1f);
            Color haColor = new Color(hairColor.x, hairColor.y, hairColor.z, 1f);
            Debug.Log("Received SyncGraphics_Receive!");
            
            _playerController.SetupCharacter(gender, hairId, skColor, haColor);
        }
        
        [PunRPC] [UsedImplicitly]
        private void Receive_ItemEquipped(ItemType iType, int itemGraphicsId, bool isBucketWater) { _characterHandler.ItemSetEquipped(iType, itemGraphicsId, isBucketWater, null, false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_PlayerFainted(bool fainted) { _playerController.PlayerFaintedCondition(fainted); }
        /// <summary>
        /// DrivingStart runs first, then the vehicle controller for the id is cached so
        /// HandleSyncVehicleMovement can move it. If the lookup gives null, vehicle smoothing stays
        /// off.
        /// </summary>
        [PunRPC] [UsedImplicitly]
        private void Receive_PlayerStartDriving(int vehicleUniqueId) { _playerController.DrivingStart(false, vehicleUniqueId); _temporaryVehicleController = GameManager.Instance.Vehicle_GetControllerById(vehicleUniqueId);}
        [PunRPC] [UsedImplicitly]
        private void Receive_PlayerEndDriving() { _playerController.DrivingExit(false); _temporaryVehicleController = null;}

        [PunRPC] [UsedImplicitly]
        private void Receive_AnimationTrigger(int animId) { _characterHandler.SetAnimationTrigger(animId); }
        [PunRPC] [UsedImplicitly]
        private void Receive_AnimationBool(int animId, bool animBoolValue) { _characterHandler.SetAnimationBool(animId, animBoolValue); }

        [PunRPC] [UsedImplicitly]
        private void Receive_AnimationWeight(bool animValue) { _characterHandler.SetAnimationWeight(animValue); }
        [PunRPC] [UsedImplicitly]
        private void Receive_AnimationInt(int animId, int animValue) { _characterHandler.SetAnimationInt(animId, animValue); }
        
        [PunRPC] [UsedImplicitly]
        private void Receive_Flashlight(bool flashValue) { _characterHandler.SetFlashlightToggle(flashValue); }

        [PunRPC] [UsedImplicitly]
        private void Receive_ItemsOnHandsPosition(bool toggle) { _characterHandler.GraphicsRootForItems(toggle); }

        [PunRPC] [UsedImplicitly]
        public void Receive_Social_Interaction(int interactionId) { _characterHandler.Online_Social_Emoticon(interactionId); }

        [PunRPC] [UsedImplicitly]
        public void Receive_TakePoisonDmg(bool toggle) { _playerController.ShowPoisonVfx(toggle, false); }

        [PunRPC] [UsedImplicitly]
        public void Receive_SleepPosition(Vector3 pos) { _characterHandler.SetSleepRootPosition(pos); }

        [PunRPC] [UsedImplicitly]
        public void Receive_ResetSleepPosition() { _characterHandler.SetRootBackToNormal(); }
        #endregion

        #endregion
        
        
        
        /// <summary>
        /// Exposes the controllable flag mirrored from the owner's packets.
        /// </summary>
        public bool IsPlayerControllableRemote => _playerIsControllableRemote;

        

        
        private void HandleSyncPlayerMovement()
        {
            if (!IsOnline) return;
            if (IsMine) return;
            // While driving, the character is moved along with the vehicle path, so on-foot
            // smoothing stands down.
            if (_playerController.IsDriving) return;
            _myTransform.position = Vector3.Lerp(_myTransform.position, _syncPlayerPosition, Time.deltaTime * 10f);
            // Rotation converges at twice the position rate; at 60 fps t is about 0.33 against
            // 0.17.
            _graphicsToRotate.localRotation = Quaternion.Lerp(_graphicsToRotate.localRotation, _syncPlayerRotation, Time.deltaTime * 20f);
        }

        private void HandleSyncVehicleMovement()
        {
            if (!IsOnline) return;
            if (IsMine) return;
            if (!_playerController.IsDriving) return;
            if (_temporaryVehicleController == null) return;
            Transform tempVehicleParent = _temporaryVehicleController.transform;
            // With a 0.02 s physics step, t is 0.4, so each step covers 40% of the remaining gap
            // to the owner's vehicle pose.
            tempVehicleParent.position = Vector3.Lerp(tempVehicleParent.position, _syncVehiclePosition, Time.fixedDeltaTime * 20f);
            tempVehicleParent.rotation = Quaternion.Lerp(tempVehicleParent.rotation, _syncVehicleRotation, Time.fixedDeltaTime * 20f);
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // The writer picks its layout from its own IsDriving, and the reader from its local
            // IsDriving, which the driving RPCs set. Both must agree for the values to line up.
            if (stream.IsWriting)
            {
                if (_playerController.IsDriving)
                {
                    // When no vehicle script is held, nothing is written this tick.
                    if (_playerController.GetVehicleScriptTemp != null)
                    {
                        Transform vehicleTransform = _playerController.GetVehicleScriptTemp.transform;
                        Vector3 vehiclePos = vehicleTransform.position;
                        stream.SendNext(vehiclePos);
                        // Vehicle yaw is taken from localRotation and packed into a byte the same
                        // way as the on-foot yaw.
                        byte y = (byte) (vehicleTransform.localRotation.eulerAngles.y * 255 / 360);
                        stream.SendNext(y);
                        // Sent in this order: horizontal key input, then the vehicle's wheel
                        // rotation, then vertical key input. The reader consumes them in the same
                        // order.
                        float valueHorizontal = _playerController.GetKeyInputHorizontal;
                        stream.SendNext(valueHorizontal);
                        float valueVertical = _playerController.GetVehicleScriptTemp.GetWheelRotationToSync;
                        stream.SendNext(valueVertical);
                        float valueSpeed = _playerController.GetKeyInputVertical;
                        stream.SendNext(valueSpeed);
                    }
                }
                else
                {
                    stream.SendNext(_playerController.IsControllable);
                    stream.SendNext(transform.position);
                    byte y = (byte)(_graphicsToRotate.localRotation.eulerAngles.y * 255 / 360);
                    stream.SendNext(y);
                }
            }
            else if (stream.IsReading)
            {
                if (_playerController.IsDriving)
                {
                    _syncVehiclePosition = (Vector3)stream.ReceiveNext();
                    byte y = (byte)stream.ReceiveNext();
                    Quaternion syncVehicleRotation = Quaternion.AngleAxis(y * 360 / 255f, Vector3.up);
                    _syncVehicleRotation = syncVehicleRotation;
                    float receivedValueHorizontal = (float)stream.ReceiveNext();
                    float receivedValueVertical = (float)stream.ReceiveNext();
                    // Horizontal input and wheel rotation are handed to the remote driving code
                    // together.
                    _playerController.DrivingUpdateForOnline(receivedValueHorizontal, receivedValueVertical);
                    float receivedValueSpeed = (float)stream.ReceiveNext();
                    // Only the sign of the vertical input is used: any value above 0 counts as
                    // accelerating, while 0 or a negative value does not.
                    _playerController.DrivingAccelerateUpdate(receivedValueSpeed > 0f);
                }
                else
                {
                    // On-foot order is controllable flag, position, then yaw byte, matching the
                    // write branch.
                    _playerIsControllableRemote = (bool)stream.ReceiveNext();
                    _syncPlayerPosition = (Vector3)stream.ReceiveNext();
                    byte y = (byte)stream.ReceiveNext();
                    // Decodes the byte yaw with 255 steps spanning 360 degrees; for example, 64
                    // gives about 90.35 degrees. HandleSyncPlayerMovement then applies it to
                    // _graphicsToRotate.
                    Quaternion syncPlayerRotation = Quaternion.AngleAxis(y * 360 / 255f, Vector3.up);
                    _syncPlayerRotation = syncPlayerRotation;
                }
            }
        }
    }
}
