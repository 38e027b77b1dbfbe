using UnityEngine;

namespace MyScripts.GameDesign.Vehicles
{
    /// <summary>
    /// One axle of a land vehicle: its two wheels, their graphics, and whether it steers and/or drives.
    /// </summary>
    [System.Serializable]
    public class AxleInfo
    {
        [SerializeField] private WheelCollider _leftWheel;
        [SerializeField] private WheelCollider _rightWheel;
        [SerializeField] private Transform _wheelGraphicLeft;
        [SerializeField] private Transform _wheelGraphicRight;
        [Tooltip("Is this axle attached to the motor?")]
        [SerializeField] private bool _isMotor;
        [Tooltip("Does this axle steer?")]
        [SerializeField] private bool _isSteering;

        public WheelCollider LeftWheel => _leftWheel;
        public WheelCollider RightWheel => _rightWheel;
        public Transform WheelGraphicLeft => _wheelGraphicLeft;
        public Transform WheelGraphicRight => _wheelGraphicRight;
        public bool IsMotor => _isMotor;
        public bool IsSteering => _isSteering;
    }
}
