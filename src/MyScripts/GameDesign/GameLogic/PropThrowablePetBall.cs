/*
 * A thrown ball that a player can pick back up: ThrowSetup launches it, and once collection opens,
 * a player touching it gets one item in the inventory and the ball is removed. Only single-player
 * games or the multiplayer master client open collection and start the 15-second expiry. Kill
 * removes the ball through GameManager, by online id in multiplayer or by the GameObject
 * otherwise.
 */
using MyScripts.GameCore;
using MyScripts.Multiplayer;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    [RequireComponent(typeof(Rigidbody))]
    public class PropThrowablePetBall : JokerBehaviour
    {
        [Header("======== MULTIPLAYER")]
        [SerializeField, Tooltip("Data for multiplayer to help this class.")] private MultiplayerThrowableItem _multiplayerThrowableItem;
        
        [Header("======== SETUP")]
        [SerializeField, Tooltip("Throw force to move the object")] private float _throwForce = 600f;
        [SerializeField] private ItemSystem.ItemData _itemData;
        [SerializeField, Tooltip("Direction to make it more fun, consider using higher Y")] private Vector3 _extraDirection;
        
        [Header("======== GRAPHICS")]
        [SerializeField] private GameObject _graphicsNormal;
        
        private Rigidbody _myRigidbody;
        private Transform _myTransform;
        private Collider _myCollider;
        private bool _setToKill, _collectEnabled;

        private void Start()
        {
            _graphicsNormal.SetActive(true);
            GetReferences();

            // Other clients return before scheduling anything, so on them _collectEnabled stays
            // false and every collision is ignored, leaving pickup and lifetime to the master.
            if (IsMultiplayer && !IsMasterClient)
            {
                return;
            }
            
            // Collection opens one second after spawn and the ball removes itself after 15
            // seconds; the _setToKill guard makes the timed Kill do nothing if a pickup already
            // called it.
            Invoke(nameof(EnableCollect), 1f);
            Invoke(nameof(Kill), 15f);
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!_collectEnabled)
                return;
            
            var hit = collision.transform;
            if (hit.CompareTag("Player"))
            {
                var playerController = hit.GetComponent<Characters.PlayerController>();
                // In multiplayer only the local player's own controller counts, so a remote
                // player's copy touching the ball adds nothing here.
                if (IsMultiplayer && !playerController.Online_IsMine)
                {
                    return;
                }
                
                // Destroy prop and add to player
                GameManager.Instance.InventoryAddItem(_itemData, 1, 100f, false);
                Kill();
            }
        }

        private void GetReferences()
        {
            if (_myRigidbody == null)
            {
                _myRigidbody = GetComponent<Rigidbody>();
            }
            
            if (_myTransform == null)
            {
                _myTransform = GetComponent<Transform>();
            }
            
            if (_multiplayerThrowableItem == null)
            {
                _multiplayerThrowableItem = GetComponent<MultiplayerThrowableItem>();
            }

            if (_myCollider == null)
            {
                _myCollider = GetComponent<Collider>();
            }
        }
        
        /// <summary>
        /// Fetches references itself because it can run before Start; e.g. direction (0,0,1) with
        /// _extraDirection (0,1,0) and force 600 gives an impulse of (0,600,600).
        /// </summary>
        public void ThrowSetup(Vector3 direction)
        {
            GetReferences();
            _myRigidbody.AddForce((direction + _extraDirection) * _throwForce, ForceMode.Impulse);
        }
        
        public void Kill()
        {
            if (_setToKill)
                return;
            _setToKill = true;
            
            if (IsMultiplayer)
            {
                if (!IsMasterClient)
                {
                    return;
                }
                GameManager.Instance.DestroyGameObject(_multiplayerThrowableItem.MyOnlineId);
                return;
            }
            GameManager.Instance.DestroyGameObject(gameObject);
        }

        private void EnableCollect()
        {
            _collectEnabled = true;
        }
    }
}
