/*
 * Moves a boat along one of two waypoint routes set in the inspector, steering toward each
 * waypoint in turn. SetToBeach or SetToHome chooses the route, restarts it at the first waypoint
 * and starts the engine sound. Update then calls HandleMovement every frame until the last
 * waypoint is reached, when StopMoving halts the boat and the engine. The inspector debug flags
 * trigger the same two calls.
 */
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Tourists
{
    public class TouristBoat : JokerBehaviour
    {
        [Header("======== DEBUG")]
        [SerializeField] private bool debugSetToBeach;
        [SerializeField] private bool debugSetToHome;

        [Header("======== SETUP")]
        [Tooltip("Is moving?")]
        [SerializeField] private bool isOnTheMove;
        [Tooltip("Waypoints to follow to get to the beach")]
        [SerializeField] private Transform[] waypointsToBeach;
        [Tooltip("Waypoints to follow to go away")]
        [SerializeField] private Transform[] waypointsToHome;
        [Tooltip("Next waypoint")]
        [SerializeField, ReadOnly] private int waypointStep;
        [SerializeField, ReadOnly] private Transform[] waypointsToFollow;
        [SerializeField, ReadOnly] private float wpDistance;
        [SerializeField] private float moveSpeed = 5f;

        [Header("======== AUDIO")]
        [SerializeField] private AudioSource engineSound;
        [SerializeField] private AudioSource engineHorn;
        
        private Transform myTransform;
        private Vector3 wpDestination;


        // Start is called before the first frame update
        void Start()
        {
            // Caches the transform that HandleMovement moves and rotates every frame.
            myTransform = GetComponent<Transform>();
            
            // Verify that waypoints are set, if not log an error
            if (waypointsToBeach.Length == 0 || waypointsToHome.Length == 0)
            {
                Debug.LogError("TouristBoat ERROR: no waypoint set.");
            }
        }


        // Update is called once per frame
        void Update()
        {
            HandleMovement();

            // Debug visual only for movement
            if (debugSetToBeach)
            {
                // Clearing the flag before the call makes each tick of the checkbox start the
                // route exactly once.
                debugSetToBeach = false;
                SetToBeach();
            }
            if (debugSetToHome)
            {
                debugSetToHome = false;
                SetToHome();
            }
        }


        private void HandleMovement()
        {
            if(isOnTheMove == false)
            {
                return;
            }

            // Distance is measured before this frame's move, so the arrival check below uses the
            // start-of-frame position.
            wpDistance = Vector3.Distance(myTransform.position, wpDestination);
            // The boat always advances along its own forward direction and reaches waypoints only
            // by turning toward them.
            myTransform.Translate(myTransform.forward * (Time.deltaTime * moveSpeed), Space.World);

            Quaternion targetRotation = Quaternion.LookRotation((wpDestination - myTransform.position).normalized);
            Quaternion finalRotation = myTransform.rotation;
            // Turns a fraction of the remaining angle each frame; at 60 fps, 1/60 * 5 is about
            // 0.083 of the gap.
            finalRotation = Quaternion.Slerp(finalRotation, targetRotation, Time.deltaTime * 5f);
            // Keeping only the yaw stops the boat from pitching or rolling when a waypoint is
            // higher or lower than it.
            finalRotation = Quaternion.Euler(0f, finalRotation.eulerAngles.y, 0f);
            myTransform.rotation = finalRotation;

            // Arrival radius is 1 unit; at moveSpeed 5 and 60 fps the boat covers about 0.083
            // units per frame.
            if (wpDistance <= 1f)
            {
                waypointStep++;
                if (waypointStep >= waypointsToFollow.Length)
                {
                    StopMoving();
                }
                else
                {
                    wpDestination = waypointsToFollow[waypointStep].position;
                }
            }
        }

        private void StopMoving()
        {
            isOnTheMove = false;
            waypointStep = 0;
            engineSound.Stop();
        }

        /// <summary>
        /// Used to start moving the boat to the beach
        /// </summary>
        public void SetToBeach()
        {
            isOnTheMove = true;
            waypointStep = 0;
            waypointsToFollow = waypointsToBeach;
            // Needs at least one waypoint in the route; Start only logs an error when either array
            // is empty.
            wpDestination = waypointsToFollow[waypointStep].position;
            engineSound.Play();
            // The horn is optional and only plays on the way to the beach, not on SetToHome.
            if(engineHorn != null)
            {
                engineHorn.Play();
            }
        }

        /// <summary>
        /// Used to start moving the boat to the home coast
        /// </summary>
        public void SetToHome()
        {
            isOnTheMove = true;
            waypointStep = 0;
            waypointsToFollow = waypointsToHome;
            wpDestination = waypointsToFollow[waypointStep].position;
            engineSound.Play();
        }
    }
}
