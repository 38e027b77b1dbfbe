/*
 * Moves this object along one of two serialized waypoint routes, steering toward the current
 * destination each frame and advancing to the next waypoint once it comes within a threshold
 * distance. Nothing moves until SetToHill, SetToHome or SetToFinalHome picks the route, start
 * index and first destination and raises _isOnTheMove. After the last waypoint of the route,
 * StopMoving clears the flag, resets the step and raises the static OnAirShipArrived event.
 */
using System;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Airship
{
    public class AirshipController : JokerBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("Is moving?")]
        [SerializeField] private bool _isOnTheMove;

        [Tooltip("Waypoints to follow to get to the beach")]
        [SerializeField] private Transform[] _waypointsToHill;

        [Tooltip("Waypoints to follow to go away")]
        [SerializeField] private Transform[] _waypointsToHome;

        [Tooltip("Next waypoint")]
        [SerializeField, ReadOnly] private int _waypointStep;
        [SerializeField] private float _moveSpeed = 3f;

        [SerializeField, ReadOnly] private Transform[] waypointsToFollow;
        [SerializeField] private float _minDistanceToChangeWp = 3f;
        /// <summary>
        /// Recomputed only while moving, and measured before that frame's translation, so the
        /// arrival check uses the position from the start of the frame.
        /// </summary>
        [SerializeField, ReadOnly] private float _wpDistance;

        Transform myTransform;

        /// <summary>
        /// World position copied from the chosen waypoint transform, so if that waypoint moves
        /// afterwards the ship keeps heading to the old spot until the next waypoint is picked.
        /// </summary>
        Vector3 wpDestination;

        /// <summary>
        /// Static, so listeners hear arrivals from every AirshipController instance, not from one
        /// particular ship.
        /// </summary>
        public static Action OnAirShipArrived;

        #region Mono Behaviour

        void Start()
        {
            myTransform = GetComponent<Transform>();
            if (_waypointsToHill.Length == 0 || _waypointsToHome.Length == 0)
            {
                Debug.LogError("AirshipController ERROR: no waypoint set.");
            }
        }

        void Update()
        {
            HandleMovement();
        }
        #endregion

        /// <summary>
        /// The ship always translates along its current facing rather than straight at the
        /// waypoint, so it curves in as the rotation catches up; at speed 3 and 60 fps it moves
        /// 0.05 units per frame.
        /// </summary>
        void HandleMovement()
        {
            if (!_isOnTheMove)
                return;

            // Stops a controller whose route was never assigned, or was assigned an empty array,
            // from indexing into it below.
            if (waypointsToFollow.Length == 0)
                return;

            // get the distance and position between the Wps
            _wpDistance = Vector3.Distance(myTransform.position, wpDestination);

            // Move it
            myTransform.Translate(myTransform.forward * (Time.deltaTime * _moveSpeed), Space.World);

            // Slerp rotation:
            Quaternion finalRotation = Quaternion.LookRotation((wpDestination - myTransform.position).normalized);

            Quaternion test = myTransform.rotation;
            // Time.deltaTime * 5 is the fraction of the remaining turn covered this frame, about
            // 0.083 at 60 fps, so the turn eases out instead of snapping.
            test = Quaternion.Slerp(test, finalRotation, Time.deltaTime * 5f);
            // Forcing the z angle to zero keeps the ship from rolling while the slerp blends yaw
            // and pitch.
            test = Quaternion.Euler(test.eulerAngles.x, test.eulerAngles.y, 0);

            myTransform.rotation = test;

            // Reached the destination
            if (_wpDistance <= _minDistanceToChangeWp)
            {
                // Next destination
                _waypointStep += 1;

                // if it was the last waypoint, stop. Otherwise, set the next destination
                if (_waypointStep >= waypointsToFollow.Length)
                {
                    // With 4 waypoints, arriving at index 3 makes the step 4, which equals the
                    // length and ends the trip here.
                    StopMoving();
                    return;
                }
                else
                {
                    wpDestination = waypointsToFollow[_waypointStep].position;
                }
            }

        }

        void StopMoving()
        {
            _isOnTheMove = false;
            _waypointStep = 0;
            OnAirShipArrived?.Invoke();
        }

        /// <summary>
        /// Starts on the last home waypoint, so arriving there pushes the step to the array length
        /// and the trip ends at once, raising the arrival event; with 5 waypoints the step goes 4
        /// to 5. An empty home route makes the index -1 and the array access throws.
        /// </summary>
        public void SetToFinalHome()
        {
            _isOnTheMove = true;
            _waypointStep = _waypointsToHome.Length - 1;
            waypointsToFollow = _waypointsToHome;
            wpDestination = waypointsToFollow[_waypointStep].position;
        }

        /// <summary>
        /// Starts the hill route from its first waypoint; the route needs at least one waypoint or
        /// the lookup throws.
        /// </summary>
        public void SetToHill()
        {
            _isOnTheMove = true;
            _waypointStep = 0;

            waypointsToFollow = _waypointsToHill;
            wpDestination = waypointsToFollow[_waypointStep].position;
        }

        /// <summary>
        /// Same as SetToHill but along the full home route from its first waypoint.
        /// </summary>
        public void SetToHome()
        {
            _isOnTheMove = true;
            _waypointStep = 0;

            waypointsToFollow = _waypointsToHome;
            wpDestination = waypointsToFollow[_waypointStep].position;
        }

    }
}
