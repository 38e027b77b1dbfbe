/*
 * Keeps an NPC in step across a Photon room. Sync_ methods send RPCs for animation, chat, sleep
 * and work to the other clients, and their Receive_ handlers call the matching NpcController
 * method. The owner streams position and a one-byte yaw while SyncEnabled(true) is in effect.
 * Non-owners blend toward that pose every frame in Update.
 */
using JetBrains.Annotations;
using Photon.Pun;
using MyScripts.GameDesign.Characters;
using UnityEngine;

namespace MyScripts.Multiplayer
{
    public class MultiplayerHelperNpc : MultiplayerHelperBase, IPunObservable
    {
        [Header("======== SETTINGS")]
        [SerializeField] private NpcController _npcController;
        
        [Tooltip("Is sync enabled?")]  
        [SerializeField] [Utilities.ReadOnly]
        private bool _syncEnabled;
        
        private Transform _myTransform;
        private Vector3 _syncPosition;
        private Quaternion _syncRotation;
        private void Start()
        {
            _myTransform = GetComponent<Transform>();
            if (!IsOnline) return;

            if (_npcController == null) Debug.LogError("ONLINE ERROR: no _npcController");
        }

        private void Update()
        {
            FixLagPosition();
        }

        /// <summary>
        /// Photon actor number of the view's owner, or 0 when offline, so offline every NPC reports
        /// the same id.
        /// </summary>
        public int GetNpcId
        {
            get
            {
                if (!IsOnline) return 0;
                return photonView.Owner.ActorNumber;
            }
        }
        
        
        #region MULTIPLAYER
        
        /// <summary>
        /// intValue defaults to 0 when only an animation id is given.
        /// </summary>
        public void Sync_AnimationInteger(int animId, int intValue = 0) { photonView.RPC("Receive_AnimationInteger", RpcTarget.Others, animId, intValue);}
        
        /// <summary>
        /// The position is the point the NPC turns to face when the chat starts.
        /// </summary>
        public void Sync_ChatStarWithPlayer(Vector3 posToRotate) { photonView.RPC("Receive_ChatStarWithPlayer", RpcTarget.Others, posToRotate); }
        public void Sync_ChatStarWithNpc(Vector3 posToRotate) { photonView.RPC("Receive_ChatStarWithNpc", RpcTarget.Others, posToRotate); }
        public void Sync_ChatEnd() { photonView.RPC("Receive_ChatEnd", RpcTarget.Others); }
        public void Sync_SleepGoingTo(bool toggle) { photonView.RPC("Receive_SleepGoingTo", RpcTarget.Others, toggle); }
        public void Sync_SleepStart() { photonView.RPC("Receive_SleepStart", RpcTarget.Others); }
        public void Sync_SleepWakeUp() { photonView.RPC("Receive_SleepWakeUp", RpcTarget.Others); }
        public void Sync_SetWorking(bool toggle) { photonView.RPC("Receive_SetWorking", RpcTarget.Others, toggle); }
        public void Sync_WorkingItem(bool toggle) { photonView.RPC("Receive_WorkingItem", RpcTarget.Others, toggle); }
        
        [PunRPC] [UsedImplicitly]
        private void Receive_AnimationInteger(int animId, int animInt) { _npcController.AnimationInteger(animId, animInt, false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_ChatStarWithPlayer(Vector3 posToRotate) { _npcController.ChatStartWithPlayer(posToRotate, false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_ChatStarWithNpc(Vector3 posToRotate) { _npcController.ChatStartWithAnotherNpc(posToRotate, false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_ChatEnd() { _npcController.ChatEnd(false); }
        /// <summary>
        /// Unlike most handlers here, this one and Receive_SetWorking pass the flag straight
        /// through with no trailing false argument.
        /// </summary>
        [PunRPC] [UsedImplicitly]
        private void Receive_SleepGoingTo(bool toggle) { _npcController.Sleep_SetIfItIsGoing(toggle); }
        [PunRPC] [UsedImplicitly]
        private void Receive_SleepStart() { _npcController.SleepStart(false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_SleepWakeUp() { _npcController.SleepWakeUp(false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_SetWorking(bool toggle) { _npcController.Working_Set(toggle); }
        [PunRPC] [UsedImplicitly]
        private void Receive_WorkingItem(bool toggle) { _npcController.WorkingItemToggle(toggle, false); }

        /// <summary>
        /// Only affects writing; readers keep consuming whatever the owner sends.
        /// </summary>
        public void SyncEnabled(bool sync) { _syncEnabled = sync; }

        private void FixLagPosition()
        {
            if (!IsOnline) return;
            // Skips frames where the transform is not cached yet. The owner's own copy also skips,
            // since it is the source of the pose.
            if (_myTransform == null) return;
            if (IsMine) return;
            _myTransform.position = Vector3.Lerp(_myTransform.position, _syncPosition, Time.deltaTime * 10f);
            // Rotation converges twice as fast as position (factor 20 against 10). At 60 fps t is
            // about 0.33 for rotation against 0.17 for position.
            _myTransform.rotation = Quaternion.Lerp(_myTransform.rotation, _syncRotation, Time.deltaTime * 20f);
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                if (!_syncEnabled) return;
                // Order is position, then the yaw byte; the read branch consumes them in the same
                // order.
                stream.SendNext(transform.position);
                // 360 degrees map to 255 steps. For example, 180 degrees becomes 127.5, which is
                // truncated to 127 and decoded as about 179.3 degrees.
                byte y = (byte)(transform.rotation.eulerAngles.y * 255 / 360);
                stream.SendNext(y);
            }
            else if (stream.IsReading)
            {
                _syncPosition = (Vector3)stream.ReceiveNext();
                byte y = (byte)stream.ReceiveNext();
                Quaternion syncRotation = Quaternion.AngleAxis(y * 360 / 255f, Vector3.up);
                _syncRotation = syncRotation;
            }
        }
        
        #endregion
    }
}
