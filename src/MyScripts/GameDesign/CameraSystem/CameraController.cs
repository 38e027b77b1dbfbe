/*
 * Moves the camera rig in LateUpdate, after the frame's other movement. It either flies freely
 * from the keys or eases toward its target, then sets its tilt from the camera input and lastly
 * jitters the child camera while a shake runs. Callers drive it through the public setters: the
 * target, the free cam flag, the controller flag and shake requests. Only one rig lives at a time,
 * reached through Instance.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.CameraSystem
{
    /// <summary>
    /// The game camera rig: follows its target, tilts with the camera input (mouse or gamepad),
    /// shakes, and flies freely in debug free cam mode. The camera is a child of the rig.
    /// </summary>
    public class CameraController : JokerBehaviour
    {
        /// <summary>
        /// Set by the first rig to wake; any later rig destroys itself, so Instance keeps pointing
        /// at the first.
        /// </summary>
        public static CameraController Instance { get; private set; }

        [Header("======== SETUP")]
        [SerializeField] private Camera _myCamera;
        [Tooltip("What the camera follows (the player's camera target).")]
        [SerializeField] private Transform _target;
        [SerializeField] private float _followSpeed = 5f;

        [Header("======== ROTATION")]
        [SerializeField] private float _rotateSpeed = 60f;
        [SerializeField] private float _minPitch = 20f;
        [SerializeField] private float _maxPitch = 70f;

        [Header("======== SHAKE")]
        [SerializeField] private float _shakeTime = 0.25f;
        [SerializeField] private float _shakeStrength = 0.1f;
        [Tooltip("Strength of a strong shake (for example when a prop is placed).")]
        [SerializeField] private float _shakeStrengthStrong = 0.3f;

        [Header("======== FREE CAM (DEBUG)")]
        [SerializeField] private float _freeCamSpeed = 15f;

        /// <summary>
        /// Cached in Awake, since transform and the camera's transform are read every frame.
        /// </summary>
        private Transform _myTransform;
        private Transform _cameraTransform;
        /// <summary>
        /// The camera's resting offset inside the rig; a shake moves the camera around it and puts
        /// it back here when the shake ends.
        /// </summary>
        private Vector3 _cameraLocalPosition;
        /// <summary>
        /// The rig's tilt in degrees, always kept between _minPitch and _maxPitch; the yaw is read
        /// back from the rig each frame instead of being stored.
        /// </summary>
        private float _pitch;
        private bool _usingController;
        private bool _freeCam;
        private float _shakeTimer;
        private float _shakeMagnitude;

        public Camera GetMyCamera => _myCamera;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            _myTransform = transform;
            _cameraTransform = _myCamera.transform;
            _cameraLocalPosition = _cameraTransform.localPosition;
            // The starting tilt comes from the rig as placed in the scene, pulled into range (with
            // the defaults, a tilt of 10 starts at 20).
            _pitch = Mathf.Clamp(_myTransform.eulerAngles.x, _minPitch, _maxPitch);
        }

        private void LateUpdate()
        {
            if (_freeCam)
            {
                // The up/down axis only counts here, so the free cam can rise and sink while the
                // followed camera cannot.
                var move = new Vector3(KeyInputHorizontalAxis, KeyInputUpDownAxis, KeyInputVerticalAxis);
                // The move is turned by the rig's yaw alone, so forward stays level whatever the
                // tilt. Unscaled time keeps it flying at the set speed even when the time scale is
                // changed.
                _myTransform.position += Quaternion.Euler(0f, _myTransform.eulerAngles.y, 0f) * move *
                                         (_freeCamSpeed * Time.unscaledDeltaTime);
            }
            else if (_target != null)
            {
                // Closes a share of the remaining gap each frame, not a fixed distance: with speed
                // 5 at 0.02 s a frame, that is 10% of the gap, so the rig slows as it nears the
                // target.
                _myTransform.position = Vector3.Lerp(_myTransform.position, _target.position, _followSpeed * Time.deltaTime);
            }

            if (KeyCameraRotateActivation)
            {
                // A controller gives the stick's tilt, while the mouse tilt is flipped when the
                // invert option is on.
                var tilt = _usingController ? KeyCameraRotateVertical : KeyMouseMoveVertical * (GetInvertMouseY ? -1f : 1f);
                // With speed 60 and a full input of 1 over 0.1 s of unscaled time, the pitch
                // changes by 6 degrees, then is clamped to the range.
                _pitch = Mathf.Clamp(_pitch + tilt * _rotateSpeed * Time.unscaledDeltaTime, _minPitch, _maxPitch);
            }
            // Roll is forced to 0 each frame, and the yaw set by other code is kept.
            _myTransform.rotation = Quaternion.Euler(_pitch, _myTransform.eulerAngles.y, 0f);

            HandleShake();
        }

        private void HandleShake()
        {
            if (_shakeTimer <= 0f)
                return;

            // The last step lands on or below zero, so the camera goes back to its exact resting
            // offset.
            _shakeTimer -= Time.deltaTime;
            _cameraTransform.localPosition = _shakeTimer > 0f
                ? _cameraLocalPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * _shakeMagnitude
                : _cameraLocalPosition;
        }

        public void SetTarget(Transform target)
        {
            _target = target;
        }

        /// <summary>
        /// Puts the camera at a position at once (after a teleport), without following its way there.
        /// </summary>
        public void MoveToPosition(Vector3 position)
        {
            // The follow keeps easing toward _target from the new spot in the next LateUpdate.
            _myTransform.position = position;
        }

        public void ShakeCamera(bool strong)
        {
            // A new shake restarts the full time and replaces the strength of any shake still
            // running.
            _shakeTimer = _shakeTime;
            _shakeMagnitude = strong ? _shakeStrengthStrong : _shakeStrength;
        }

        public void SetUsingController(bool usingController)
        {
            _usingController = usingController;
        }

        public void FreeCamToggle(bool toggle)
        {
            _freeCam = toggle;
        }

        /// <summary>
        /// Position on the screen (the HUD canvas) of a point in the world.
        /// </summary>
        public Vector3 ConvertPositionToCanvas(Vector3 worldPosition)
        {
            // Returns pixel coordinates, with z as the distance in front of the camera (negative
            // when the point is behind it).
            return _myCamera.WorldToScreenPoint(worldPosition);
        }
    }
}
