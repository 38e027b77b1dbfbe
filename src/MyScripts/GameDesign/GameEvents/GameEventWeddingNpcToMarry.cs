/*
 * Walks an NPC along the NavMesh to a target point and tells the wedding event once it arrives.
 * Start launches a coroutine that sets the agent's destination as soon as no path is pending.
 * Update then drives the animator's move-speed parameter from the agent's actual velocity. When
 * the NPC gets within range, a one-way flag stops movement handling and fires the arrival
 * notification a single time.
 */
using System.Collections;
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.AI;

namespace MyScripts.GameDesign.GameEvents
{
    public class GameEventWeddingNpcToMarry : JokerBehaviour
    {
        [Header("======== EVENT")]
        [SerializeField] private GameEventWeddingScripted _weddingScripted;

        [SerializeField] private float _moveSpeed = 0.6f;
        [SerializeField] private float _minDistance = 1f;
        [SerializeField] private float _animationSpeed = 2f;

        [Header("======== NAV MESH")]
        [SerializeField] private NavMeshAgent navMeshAgent;
        [SerializeField] private Transform navMeshTarget;
        [SerializeField] private Animator _myAnimator;
        
        private readonly int animMoveSpeed = Animator.StringToHash("MoveSpeed");

        private bool _finishedMovement;
        private float _currentVelocity;

        private void Start()
        {
            StartCoroutine(SetDestination());
        }

        private void Update()
        {
            _currentVelocity = navMeshAgent.velocity.magnitude;
            
            if (_finishedMovement)
            {
                _myAnimator.SetFloat(animMoveSpeed, 0);
            }
            else
            {
                navMeshAgent.speed = _moveSpeed;
                // The animator value scales real velocity rather than the configured speed, so
                // acceleration and stops show in the animation; for example, 0.5 m/s times 2 gives
                // 1.
                _myAnimator.SetFloat(animMoveSpeed, _currentVelocity * _animationSpeed);

                // Checking pathPending first keeps a not-yet-computed path's remainingDistance
                // from counting as arrival on the first frames.
                if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance < _minDistance)
                {
                    // The flag is set before notifying, so later frames only zero the animation
                    // and NpcReachedDestination runs once.
                    _finishedMovement = true;
                    _weddingScripted.NpcReachedDestination();
                }
            }
        }
        
        private IEnumerator SetDestination()
        {
            // While a path is still pending, it retries every second by starting a fresh coroutine
            // and ending this one.
            if (navMeshAgent.pathPending)
            {
                yield return new WaitForSeconds(1);
                StartCoroutine(SetDestination());
                yield break;
            }

            navMeshAgent.SetDestination(navMeshTarget.position);
        }
    }
}
