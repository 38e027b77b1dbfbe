/*
 * Mirrors a creature across a Photon room. Local code calls the Sync_ methods, which send RPCs to
 * the other clients, and their Receive_ handlers replay the same action on that client's
 * CreatureController. Position, a speed value and yaw travel through OnPhotonSerializeView, which
 * is gated by _syncEnabled; the enable and disable calls flip that flag. On copies not owned here,
 * Update eases the transform toward the last pose received.
 */
using JetBrains.Annotations;
using Photon.Pun;
using UnityEngine;
using MyScripts.GameCore;
using MyScripts.GameDesign.Creatures;

namespace MyScripts.Multiplayer
{
    public class MultiplayerHelperCreature : MultiplayerHelperBase, IPunObservable
    {
        [Header("======== SETTINGS")]
        [Tooltip("For characters with a character handler.")]
        [SerializeField] private CreatureController _creatureController;
        /// <summary>
        /// Set true by Sync_EnableCreature on the sender and by Receive_EnableCreature on the
        /// others, and set false by Receive_DisableCreature. While it is false,
        /// OnPhotonSerializeView neither writes nor reads.
        /// </summary>
        [Tooltip("Is online sync available?")] [SerializeField] [Utilities.ReadOnly]
        private bool _syncEnabled;
        private Transform _myTransform;
        /// <summary>
        /// Latest pose from the owner; FixLagPosition blends toward these values every frame.
        /// </summary>
        private Vector3 _syncPosition;
        private Quaternion _syncRotation;
        private void Start()
        {
            // Cached before the online check so FixLagPosition always has it; FixLagPosition
            // itself returns early when offline.
            _myTransform = GetComponent<Transform>();
            if (!IsOnline) return;

            if (_creatureController == null) Debug.LogError("ONLINE ERROR: no _creatureController");
        }

        private void Update()
        {
            FixLagPosition();
        }
        

        #region MULTIPLAYER

        public void Sync_EnableCreature()
        {
            // RpcTarget.Others is not buffered, so only clients already in the room get this. The
            // sender does not receive it and sets its own flag on the next line instead.
            photonView.RPC("Receive_EnableCreature", RpcTarget.Others);
            _syncEnabled = true;
        }
        public void Sync_AnimationId(int animId, int animType, bool animBoolValue = false)
        {
            // Type 0 sends a trigger and ignores animBoolValue; any other value sends the bool
            // parameter.
            if (animType == 0)
                photonView.RPC("Receive_AnimationTrigger", RpcTarget.Others, animId);
            else // bool
                photonView.RPC("Receive_AnimationBool", RpcTarget.Others, animId, animBoolValue);
        }
        public void Sync_AlertCreature() { photonView.RPC("Receive_AlertCreature", RpcTarget.Others); }
        /// <summary>
        /// Narrowed to a byte for the wire, so levels above 255 would wrap. The receiver widens it
        /// back to int and casts it to CreatureLevel.
        /// </summary>
        public void Sync_CreatureLevel(int cLevel) { photonView.RPC("Receive_CreatureLevel", RpcTarget.Others, (byte)cLevel); }
        public void Sync_TakeDamage(float amount, Vector3 attackPosFrom, int attackerId) { photonView.RPC("Receive_TakeDamage", RpcTarget.Others, amount, attackPosFrom, attackerId); }
        public void Sync_DisableCreature() { photonView.RPC("Receive_DisableCreature", RpcTarget.Others); }
        public void Sync_WildBoar_PrepareAtk() { photonView.RPC("Receive_WildBoar_PrepareAtk", RpcTarget.Others); }
        public void Sync_CaveWorm_Appear() { photonView.RPC("Receive_CaveWorm_Appear", RpcTarget.Others); }
        public void Sync_CaveWorm_Hide() { photonView.RPC("Receive_CaveWorm_Hide", RpcTarget.Others); }
        public void Sync_Troll_StartToRun() { photonView.RPC("Receive_Troll_StartToRun", RpcTarget.Others); }

        [PunRPC] [UsedImplicitly]
        private void Receive_EnableCreature()
        {
            _creatureController.EnableCreature(false);
            _syncEnabled = true;
        }
        [PunRPC] [UsedImplicitly]
        private void Receive_AnimationTrigger(int animId) { _creatureController.AnimationTrigger(animId, false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_AnimationBool(int animId, bool animBoolValue) { _creatureController.AnimationBool(animId, animBoolValue, false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_AlertCreature() { _creatureController.CreatureAlerted(false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_CreatureLevel(byte cLevel)
        {
            Debug.Log("Received creature level: " + cLevel);
            int level = cLevel;
            _creatureController.SetCreatureLevel((CreatureLevel)level);
        }
        [PunRPC] [UsedImplicitly]
        private void Receive_TakeDamage(float amount, Vector3 attackPosFrom, int attackerId) { _creatureController.TakeDamage(amount, attackPosFrom, attackerId, false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_DisableCreature()
        {
            _syncEnabled = false;
            _creatureController.DisableCreature(false);
        }
        [PunRPC] [UsedImplicitly]
        private void Receive_WildBoar_PrepareAtk() { _creatureController.CustomCombat_WildBoarPrepareAtk(false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_CaveWorm_Appear() { _creatureController.CustomCombat_CaveWormAppear(false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_CaveWorm_Hide() { _creatureController.CustomCombat_CaveWormHide(false); }
        [PunRPC] [UsedImplicitly]
        private void Receive_Troll_StartToRun() { _creatureController.CustomCombat_TrollStartToRun(false); }

        #endregion

        private void FixLagPosition()
        {
            if (!IsOnline) return;
            if (IsMine) return;
            // Lerp clamps t to 0..1. At 60 fps t is about 0.17, so each frame covers about a sixth
            // of the remaining gap, which gives a smooth catch-up instead of a snap on each
            // packet.
            _myTransform.position = Vector3.Lerp(_myTransform.position, _syncPosition, Time.deltaTime * 10f);
            _myTransform.rotation = Quaternion.Lerp(_myTransform.rotation, _syncRotation, Time.deltaTime * 20f);
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (!_syncEnabled) return;
            if(!gameObject.activeSelf) return;
            
            // Write and read order must match exactly: position, then MyVelocityFixed (read back
            // as a float), then the yaw byte.
            if (stream.IsWriting)
            {
                stream.SendNext(transform.position);
                stream.SendNext(_creatureController.MyVelocityFixed);
                // Yaw is squeezed into one byte, with steps about 1.41 degrees apart. For example,
                // 90 degrees gives 63.75, which is truncated to 63; the reader turns that back
                // into about 88.94 degrees.
                byte y = (byte)(transform.rotation.eulerAngles.y * 255 / 360);
                stream.SendNext(y);
            }
            else if (stream.IsReading)
            {
                _syncPosition = (Vector3)stream.ReceiveNext();
                // The received speed value drives the movement animation directly and is not
                // stored.
                _creatureController.AnimateMoving((float)stream.ReceiveNext());
                byte y = (byte)stream.ReceiveNext();
                // Only yaw is rebuilt, around world up; the owner's pitch and roll are never sent.
                Quaternion syncRotation = Quaternion.AngleAxis(y * 360 / 255f, Vector3.up);
                _syncRotation = syncRotation;
            }
        }
    }
}
