/*
 * Makes a pet follow a player who enters its sphere trigger, and give up once that player has
 * stayed too far away for long enough. OnTriggerEnter hands a Player-tagged collider to
 * FollowTarget, and Update then measures distance each frame, counts down the give-up timer while
 * out of range, re-sends the destination to PetController at a throttled rate, and drops a carried
 * ball as an item once near the player. In multiplayer only the master client runs this logic.
 * ForceFollowLastTarget enlarges the trigger radius and StopFollowing restores it. The collider is
 * switched off while the game is in the CreationBuild state.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.PetsSystem
{
    public class PetPlayerCheck : JokerBehaviour
    {
        [SerializeField] private PetController _petController;
        [SerializeField] private ItemData _itemForPetBall;
        [Tooltip("If the target is further away from this, a timer will run to stop the pet from following.")]
        [SerializeField] private float _minDistanceToFollow = 5f;
        /// <summary>
        /// Seconds the target may spend beyond _minDistanceToFollow before following stops;
        /// FollowTarget refills it to this value.
        /// </summary>
        [SerializeField] private float _baseTimerToStopFollowing = 5f;
        [Tooltip("How fast it should send another call to update position? Heavy impact on online data.")]
        [SerializeField] private float _dampTimerToUpdatePos = 1f;
        [ReadOnly] [SerializeField] private Transform _targetToFollow = null;
        [ReadOnly] [SerializeField] private float _currentTimerForFollowing = 0;
        [ReadOnly] [SerializeField] private float _currentTargetDistance = 0;
        [ReadOnly] [SerializeField] private float _currentDampTimer = 0;
        [ReadOnly] [SerializeField] private PlayerController _playerController = null;
        /// <summary>
        /// Trigger radius applied by ForceFollowLastTarget, so players farther away can enter the
        /// trigger.
        /// </summary>
        [SerializeField] private float _biggerCollider = 10f;
        private SphereCollider _collider = null;
        /// <summary>
        /// Radius cached in Start and put back by StopFollowing.
        /// </summary>
        private float _originalColliderRadius;

        private void OnEnable()
        {
            GameManager.OnGameStateChange += OnGameStateChanged; 
        }

        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;           
        }
        
        private void Start()
        {
            _collider = GetComponent<SphereCollider>();
            // Needs a SphereCollider on the same GameObject; its Inspector radius is kept as the
            // value to restore.
            _originalColliderRadius = _collider.radius;
        }

        private void OnTriggerEnter(Collider other)
        {
            // for Photon -- Only Master Client
            if (IsMultiplayer && !IsMasterClient)
                return;
            
            // In single player an existing target is kept, but on the master client in multiplayer
            // whichever player entered most recently becomes the target, which also refills the
            // give-up timer.
            if (_targetToFollow != null && !IsMultiplayer)
                    return;

            // If it's going after the ball, it doesn't follow the player.
            if (_petController.PetIsGoingAfterBall && !_petController.PetHasBall)
                return;

            if (other.CompareTag("Player"))
            {
                FollowTarget(other.transform);
            }
        }

        private void Update()
        {
            HandlePetFollowing();
        }

        private void HandlePetFollowing()
        {
            // Not following anyone, just return it.
            if (_targetToFollow == null)
                return;
            
            // Only Master client handles the following.
            if (IsMultiplayer && !IsMasterClient)
                return;

            // If it's going after the ball, it doesn't follow the player.
            if (_petController.PetIsGoingAfterBall && !_petController.PetHasBall)
                return;

            // If it's not IDLE (can be angry), return this...
            if (_petController.GetAnimalAction != CreatureAction.None)
                return;

            // Check distance
            _currentTargetDistance = Vector3.Distance(transform.position, _targetToFollow.position);

            // If the target run far away from the distance, start a Timer and then stop following.
            if (_currentTargetDistance  > _minDistanceToFollow && !_petController.PetHasBall)
            {
                // The timer is not refilled when the target comes back into range, so time spent
                // out of range adds up across separate trips. Example: with the defaults of 5 and
                // 5, two 3-second trips beyond 5 units end following partway through the second
                // trip.
                _currentTimerForFollowing -= Time.deltaTime;

                if (_currentTimerForFollowing <= 0f)
                {
                    _currentTimerForFollowing = 0f;
                    StopFollowing();
                }
            }

            // If pet has ball and it's close enough to the player, the pet will drop it.
            if (_currentTargetDistance < _minDistanceToFollow/2f && _petController.PetHasBall && _playerController != null)
            {
                // The drop only happens inside half the follow distance (under 2.5 units with the
                // default of 5). It also needs a PlayerController on the target, so non-player
                // targets never receive the ball.
                Debug.Log("Pet drop ball to player!");
                GameManager.Instance.CreateItemInScene(_itemForPetBall, transform.position, 1, true, 100f, true);
                _petController.DisablePetBall();
            }

            // The damp timer counts down every frame, even when the pet is close. Once it expires,
            // the first frame the pet is more than 0.4 units away sends a new destination and
            // restarts the countdown, so SetNewDestination is called at most once per
            // _dampTimerToUpdatePos seconds.
            _currentDampTimer -= Time.deltaTime;
            if ( _currentDampTimer <= 0f && _currentTargetDistance > 0.4f )
            {
                _currentDampTimer = _dampTimerToUpdatePos;
                _petController.SetNewDestination(_targetToFollow.position, true);
            }
        }

        public void ForceFollowLastTarget()
        {
            // The radius grows even when there is no target, so the next player inside the larger
            // sphere is picked up by OnTriggerEnter.
            _collider.radius = _biggerCollider;
            
            if (_targetToFollow == null)
                return;
            
            // Re-following the same transform refills the give-up timer.
            FollowTarget(_targetToFollow);
        }

        private void FollowTarget(Transform target)
        {
            _targetToFollow = target;
            _currentTimerForFollowing = _baseTimerToStopFollowing;
            // Null if the target has no PlayerController; the ball drop in HandlePetFollowing then
            // never fires.
            _playerController = _targetToFollow.GetComponent<PlayerController>();
        }

        private void StopFollowing()
        {
            _collider.radius = _originalColliderRadius;
            _targetToFollow = null;
            _playerController = null;
            // Hands the pet back to random wandering after the target is cleared.
            _petController.SetRandomWaypoint();
        }

        private void OnGameStateChanged()
        {
            // The event can fire before Start has cached the collider, because OnEnable subscribes
            // before Start runs; the change is skipped in that case.
            if (_collider == null)
                return;
            
            // With the collider off, no trigger callbacks fire during CreationBuild, so no new
            // follow starts.
            _collider.enabled = GameManager.Instance.GetGameState != GameState.CreationBuild;
        }
    }
}
