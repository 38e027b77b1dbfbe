/*
 * Runs an NPC's behaviour after marriage. It does nothing until ActivateMarriedNpc is called;
 * after that, each frame feeds the nav agent's speed to the animator, waits a random idle time
 * once the NPC stands still, and asks NpcController for a new random target when the current one
 * is close. While the NPC is not controllable, is chatting, or is looking at an event position, it
 * only turns toward its target. SleepStart parents the character body to the bed and SleepWakeUp
 * returns it to the graphics root.
 */
using UnityEngine;
using UnityEngine.AI;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameCore;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.Characters
{
    public class NpcMarriedController : JokerBehaviour
    {
        #region FIELDS

        [Header("======== BASE")]
        [SerializeField] private NpcController _npcController;

        [Header("======== RUN TIME")]
        [SerializeField] [ReadOnly] private bool _isActive;
        /// <summary>
        /// Seconds of idle time; each new destination draws a value between these two bounds.
        /// </summary>
        [SerializeField] private float _minTimerIdle = 3;
        [SerializeField] private float _maxTimerIdle = 10;
        [SerializeField] private float _timerToStayIdle;
        [SerializeField] [ReadOnly] private Transform _bedFound;

        [Header("======== NAV MESH")]
        [Tooltip("Distance considered near enough a waypoint.")]
        [SerializeField] private float nearDefaultDistance = 0.030f;
        [SerializeField] private NavMeshAgent navMeshAgent;
        [SerializeField] [ReadOnly] private float myVelocity;
        [SerializeField] [ReadOnly] private bool shouldRotateToTarget;
        [SerializeField] [ReadOnly] private float distanceFromTarget;

        #endregion

        #region SETUP

        private void Start()
        {
            PrepareNpc();
        }

        private void Update()
        {
            HandleMarriedRoutes();
        }

        private void PrepareNpc()
        {
            // These lookups replace any inspector assignments with the components on the same
            // GameObject.
            _npcController = GetComponent<NpcController>();
            navMeshAgent = GetComponent<NavMeshAgent>();
        }

        #endregion

        #region ROUTES

        private void HandleMarriedRoutes()
        {
            if (!_isActive) return;

            // In these states the idle timer does not count down and no destination is chosen; the
            // NPC only keeps turning toward its rotation target.
            if (_npcController.IsControllable == false || _npcController.GetInChatWithPlayer || _npcController.GetInChatWithNpc || _npcController.GetLookToFinalEventPosition)
            {
                _npcController.RotateToTarget();
                return;
            }

            myVelocity = navMeshAgent.velocity.magnitude;
            distanceFromTarget = navMeshAgent.remainingDistance;

            _npcController.AnimationFloat(_npcController.GetAnimMoveSpeed, myVelocity);

            // Idle
            if (myVelocity > _npcController.GetMinSpeedAsIdle) return;

            _npcController.RotateToNavmeshDirection();

            // With a draw of 6 seconds, the timer runs down over the following frames, and the
            // distance check happens only after it reaches zero or below.
            if (_timerToStayIdle > 0)
            {
                _timerToStayIdle -= Time.deltaTime;
                return;
            }

            // A new target is chosen only within 2 units of the current one.
            // SetNewRandomDestination restarts the timer at the same time, so the NPC waits again
            // at its next stop.
            if (distanceFromTarget < 2)
            {
                SetNewRandomDestination();
            }
        }

        private void HandleSleeping()
        {
            // Sleep starts only outside game events, while the NPC is controllable, is heading to
            // sleep, has a finished path and is not already asleep.
            if (GameEventsManager.Instance.IsEventRunning || GameEventsManager.Instance.IsEventStarting) return;
            if (!_npcController.IsControllable) return;
            if (!_npcController.IsGoingToSleep) return;
            if (navMeshAgent.pathPending) return;
            if (_npcController.GetIsSleeping) return;

            distanceFromTarget = navMeshAgent.remainingDistance;

            if (distanceFromTarget <= nearDefaultDistance)
            {
                SleepStart();
            }
        }
        
        #endregion

        #region ACTIVATE

        public void ActivateMarriedNpc()
        {
            _isActive = true;
        }

        #endregion

        #region NAV MESH

        private void SetNewRandomDestination()
        {
            // The timer is drawn before the new target is set, so the next wait is ready once the
            // NPC arrives.
            _timerToStayIdle = Random.Range(_minTimerIdle, _maxTimerIdle);
            _npcController.SetMarriedRandomTarget();
        }

        #endregion

        #region ROTATION

        private void SetTargetToRotateTo(bool rotateEnable, Vector3 target)
        {
            _npcController.SetTargetToRotateTo(rotateEnable, target);
        }

        #endregion

        #region SLEEPING

        private void SleepStart()
        {
            _npcController.GetReferences();
            _npcController.Sleep_Set(true);

            // Set the NPC to stay at the bed, sleeping.
            _npcController.GetCharacterBody.SetParent(_bedFound);
            _npcController.GetCharacterBody.localPosition = Vector3.zero;
            _npcController.GetCharacterBody.localRotation = Quaternion.identity;
            _npcController.Sleep_ColliderChange(true);
            _npcController.SendAnimationToPlay(1, false, false);
        }

        /// <summary>
        /// Wake up in the morning at the bed.
        /// </summary>
        public void SleepWakeUp()
        {
            _npcController.GetReferences();
            _npcController.Sleep_Set(false);

            // Set the NPC to move again, waking up.
            _npcController.GetCharacterBody.SetParent(_npcController.GetGraphicsRoot);
            _npcController.GetCharacterBody.localPosition = Vector3.zero;
            _npcController.GetCharacterBody.localRotation = Quaternion.identity;
            _npcController.Sleep_ColliderChange(false);
        }

        #endregion
    }
}
