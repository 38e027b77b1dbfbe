/*
 * Runs a dropped item or prop in the world. DropItem sets its quantity label, sound, collect lock
 * and attract wait, then throws the rigidbody with an impulse. Each frame, Update calls
 * HandleItems, which counts down timers, respawns objects that fall below y -100, moves toward a
 * target set by AttractToPlayer, and once the ground wait ends sphere-casts downward to freeze the
 * body on ground layers. In multiplayer, physics and attraction run only on the instance where the
 * helper reports IsMine. GameManager events lower spoil resistance each day and freeze the body
 * when a sub-map starts loading.
 */
using UnityEngine;
using MyScripts.GameCore;
using MyScripts.Utilities;
using MyScripts.Multiplayer;
using MyScripts.GameDesign.ItemSystem;
using TMPro;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentItem : JokerBehaviour
    {
        #region INSPECTOR

        [Header("======== ITEMS (ONLY) SETUP")]
        [Tooltip("Works for items, but by any prop that needs to drop something (like item).")]
        [SerializeField] private int dropQuantity = 1;

        [Tooltip("Applied only if this is an item, when dropped.")]
        [SerializeField] private float itemDropForce = 10f;

        [Tooltip("Applied only if this is an item, when dropped.")]
        [SerializeField] private float itemDropHeightForce = 25f;

        [Tooltip("Applied only if this is an item, when dropped.")]
        [SerializeField] private float dropRndVariation = 5f;

        [Tooltip("Distance to check where is the ground, for items only.")]
        [SerializeField] private float itemGroundDistance = 0.3f;

        [Tooltip("During this timer, player will not be able to collect. Used when dropping an item.")]
        [SerializeField] private float collectLockedTimer = 0.5f;

        [Tooltip("Timer to wait to start attracting.")]
        [SerializeField] private float maxAttractWaitTimer = 4f;

        [Tooltip("During this timer, player will not be able to collect. Used when dropping an item.")]
        [SerializeField] [ReadOnly] private float waitToCheckGround = 0.3f;

        [Header("======== MULTIPLAYER")]
        [Tooltip("Data for multiplayer to help this class.")]
        [SerializeField] private MultiplayerHelperItem _multiplayerHelperItem;

        [Tooltip("Base resistance/spoil of this item in case it was dropped.")]
        [SerializeField] private float resistanceLeft;

        [Tooltip("If I am an item, it is mandatory to set it's data. OR, if I am a Prop and wants to drop this.")]
        [SerializeField] [ReadOnly] private ItemData itemData;

        [SerializeField] private AudioSource itemAudio;

        [Header("======== PLAYER ATTRACT")]
        [Tooltip("If check floor is disabled, it will not run the update checks.")]
        [SerializeField] [ReadOnly] private bool _checkFloorDisabled;

        [Tooltip("Target to move to, probably the player.")]
        [SerializeField] [ReadOnly] private Transform attractTarget;

        /// <summary>
        /// Set to 2 seconds by AttractToPlayer. It counts down only while the wait timer is at or
        /// below zero and a target exists.
        /// </summary>
        [Tooltip("Timer to keep going to the target.")]
        [SerializeField] [ReadOnly] private float attractFollowTimer;

        /// <summary>
        /// Starts at maxAttractWaitTimer in Start. DropItem sets it to the full or half value, and
        /// it becomes 3 after each follow phase ends.
        /// </summary>
        [Tooltip("Timer to wait to go to the target.")]
        [SerializeField] [ReadOnly] private float attractWaitTimer;

        [Header("======== UI")]
        [SerializeField] private TextMeshProUGUI uiQuantity;

        private Transform myTransform;
        private Rigidbody myRigidbody;
        /// <summary>
        /// Captured in Start and used as the recovery point when the object falls out of the map.
        /// </summary>
        private Vector3 spawnPosition;

        private bool _droppedFromPlayerSync;
        private bool _collectedByPlayer;

        #endregion

        #region CUSTOM

        /// <summary>
        /// Reads straight from the helper, so in multiplayer it depends on DropItem having set
        /// collect availability to true.
        /// </summary>
        public bool Online_GetCollectAvailable => _multiplayerHelperItem.GetCollectAvailable;
        public int DropQuantity => dropQuantity;
        public float ResistanceLeft => resistanceLeft;
        public ItemData GetItemData => itemData;
        public float CollectLockedTimer => collectLockedTimer;
        public bool DroppedFromPlayerSync => _droppedFromPlayerSync;
        public bool CollectedByPlayer => _collectedByPlayer;

        #endregion

        #region CORE

        /// <summary>
        /// Fills only the fields that are still null, so repeated calls cost little. DropItem calls
        /// it because it can run before Start.
        /// </summary>
        private void GetReferences()
        {
            //setting references
            if (myRigidbody == null)
                myRigidbody = GetComponent<Rigidbody>();
            if (myTransform == null)
                myTransform = GetComponent<Transform>();

            if (_multiplayerHelperItem == null)
                _multiplayerHelperItem = GetComponent<MultiplayerHelperItem>();
        }

        /// <summary>
        /// Subscriptions last only while enabled; OnDisable removes the same two handlers.
        /// </summary>
        private void OnEnable()
        {
            GameManager.OnSubMapLoadStart += OnCheckWhenSubMapLoads;
            GameManager.OnDayPassed += OnCheckDayPassed;
        }

        private void OnDisable()
        {
            GameManager.OnSubMapLoadStart -= OnCheckWhenSubMapLoads;
            GameManager.OnDayPassed -= OnCheckDayPassed;
        }

        private void Start()
        {
            GetReferences();

            spawnPosition = myTransform.position;
            attractWaitTimer = maxAttractWaitTimer;
        }

        private void Update()
        {
            HandleItems();
        }
        #endregion

        #region MAIN METHODS
        /// <summary>
        /// Only spoilable items lose one point per day, clamped at zero. For example, 1.5 becomes
        /// 0.5, then -0.5 is clamped to 0.
        /// </summary>
        private void OnCheckDayPassed()
        {
            if (itemData == null || !itemData.CanSpoil) return;

            resistanceLeft--;

            if (resistanceLeft < 0)
            {
                resistanceLeft = 0;
            }
        }

        /// <summary>
        /// Makes the body kinematic on every instance and stops HandleItems for good, since nothing
        /// in this class sets _checkFloorDisabled back to false.
        /// </summary>
        private void OnCheckWhenSubMapLoads()
        {
            if (IsMultiplayer && _multiplayerHelperItem.IsMine)
                myRigidbody.isKinematic = true;
            myRigidbody.isKinematic = true;

            _checkFloorDisabled = true;
        }

        private void HandleItems()
        {
            // Instead of having just 1 prefab for both props and items, I use this specific script, which
            // has a combined behaviour for items (drag/follow player in some cases) and available for props also

            if (_checkFloorDisabled) return;

            //Adding lock when dropped, until this time is up, player will not be able to collect it.
            if (collectLockedTimer > 0)
            {
                // Exposed through CollectLockedTimer so collectors can refuse the item until it
                // reaches zero.
                collectLockedTimer -= Time.deltaTime;
            }

            if (waitToCheckGround > 0)
            {
                waitToCheckGround -= Time.deltaTime;
            }

            //Only do this for local player
            if (IsMultiplayer && !_multiplayerHelperItem.IsMine) return;

            // Check if the item fell outside the map and put it back at its spawn position
            if (myTransform.position.y < -100)
            {
                // The body is frozen while it is moved back to its spawn point, then released so
                // it falls from there again.
                myRigidbody.isKinematic = true;
                myTransform.position = spawnPosition;
                myRigidbody.isKinematic = false;
            }

#region AUTO COLLECT ITEMS (not props!)

            if (GetAutoItemDrag)
            {
                // wait timer
                if (attractWaitTimer > 0)
                {
                    // When the wait runs out the target is cleared, so AttractToPlayer must be
                    // called again afterwards for a follow to happen.
                    attractWaitTimer -= Time.deltaTime;

                    if (attractWaitTimer <= 0)
                    {
                        attractTarget = null;
                    }
                }

                // Perform the move towards the target
                else if (attractFollowTimer > 0 && attractTarget != null)
                {
                    attractFollowTimer -= Time.deltaTime;

                    // Eases toward the target. At 60 fps the factor is about 0.05, closing roughly
                    // 5% of the remaining gap each frame.
                    myTransform.position = Vector3.Lerp(myTransform.position, attractTarget.position, Time.deltaTime * 3);

                    if (attractFollowTimer <= 0)
                    {
                        // After a 2-second follow, the item pauses 3 seconds. The follow timer is
                        // now at or below zero, so AttractToPlayer can start a new follow.
                        attractWaitTimer = 3f;
                    }
                }
            }
#endregion

            // check for item droppings, wait to check that they fell to the ground before disabling the body physics
            if (waitToCheckGround > 0)
            {
                // During the ground wait, syncing stays on and the ground test is skipped.
                if (IsMultiplayer)
                    _multiplayerHelperItem.SyncEnabled(true);

                return;
            }

            // If this prop or item is already touching the ground, it can be disabled rigidbody.
            //It will not make sense to have a rigidbody again when it already touched the ground, rigidbodies are expensive
            int layer = 1 << GameLayers.Terrain | 1 << GameLayers.PropGround | 1 << GameLayers.SceneryProp | 1 << GameLayers.Building;

            // Casts a 0.3-radius sphere downward, up to itemGroundDistance, against terrain, prop
            // ground, scenery and building layers. A hit freezes the body to save physics cost.
            if (Physics.SphereCast(new Ray(myTransform.position, Vector3.up * -1), 0.3f, out RaycastHit hit,
                    itemGroundDistance, layer)) 
            {
                Debug.DrawRay(myTransform.position, -1*hit.distance*Vector3.up, Color.green);

                myRigidbody.isKinematic = true;

                if (IsMultiplayer)
                {
                    // Sync stays on only while the item is still being pulled toward a target.
                    _multiplayerHelperItem.SyncEnabled(attractFollowTimer > 0);
                }
            }
            else
            {
                // With no ground below, the body becomes dynamic again so it can keep falling.
                myRigidbody.isKinematic = false;
            }
        }

        #endregion

        public void SetItemData(ItemData setItem)
        {
            itemData = setItem;
        }

        /// <summary>
        /// A player drop gets a 1 s collect lock, the full attract wait and a purely random upward
        /// impulse. Other drops get 0.3 s, half the wait and an extra pull toward targetDirection.
        /// For example, a target 2 units to the right with force 10 gives (20,0,0) plus (±5, 25,
        /// ±5).
        /// </summary>
        public void DropItem(int quantity, Vector3 targetDirection, bool droppedFromPlayer)
        {
            GetReferences();

            // Without item data there is nothing to show or play, so the object is removed.
            if (itemData == null)
            {
                Debug.LogError("PropComponentItem ERROR: no item data");
                DestroyItem();
                return;
            }

            dropQuantity = quantity;
            if (uiQuantity != null)
            {
                // A quantity of one or less hides the label; 5 shows "x5".
                if (dropQuantity <= 1)
                {
                    uiQuantity.gameObject.SetActive(false);
                }
                else
                {
                    uiQuantity.text = "x" + dropQuantity;
                }
            }            
            itemAudio.clip = itemData.GetAudioClip;
            itemAudio.Play();

            _droppedFromPlayerSync = droppedFromPlayer;

            collectLockedTimer = _droppedFromPlayerSync ? 1f : 0.3f;

            attractWaitTimer = _droppedFromPlayerSync ? maxAttractWaitTimer : maxAttractWaitTimer / 2;

            if (IsMultiplayer)
                _multiplayerHelperItem.SetCollectAvailable = true;

            // Non-owners keep the body frozen and skip the throw, leaving the impulse to the
            // owning instance.
            if (IsMultiplayer && !_multiplayerHelperItem.IsMine)
            {
                myRigidbody.isKinematic = true;
                return;
            }

            myRigidbody.isKinematic = false;

            var randomVariation = new Vector3(Random.Range(-dropRndVariation, dropRndVariation), itemDropHeightForce, Random.Range(-dropRndVariation, dropRndVariation));
            if (_droppedFromPlayerSync)
                myRigidbody.AddForce(randomVariation, ForceMode.Impulse);
            else
                myRigidbody.AddForce((targetDirection - myTransform.position) * itemDropForce + randomVariation, ForceMode.Impulse);
        }

        public void SetResistanceLeft(float resistance)
        {
            resistanceLeft = resistance;
        }

        /// <summary>
        /// Repeated calls during a follow only retarget; they never extend the 2-second timer.
        /// </summary>
        public void AttractToPlayer(Transform target)
        {
            attractTarget = target;

            if (attractFollowTimer > 0) return;

            attractFollowTimer = 2;
        }

        /// <summary>
        /// In multiplayer the object is removed through its online id, otherwise through the
        /// GameObject itself.
        /// </summary>
        public void DestroyItem()
        {
            if (IsMultiplayer)
                GameManager.Instance.DestroyGameObject(_multiplayerHelperItem.MyOnlineId);
            else
                GameManager.Instance.DestroyGameObject(gameObject);
        }

        /// <summary>
        /// This is the only setter of the flag; callers read it through CollectedByPlayer.
        /// </summary>
        public void SetCollectedByPlayer()
        {
            _collectedByPlayer = true;
        }
    }
}
