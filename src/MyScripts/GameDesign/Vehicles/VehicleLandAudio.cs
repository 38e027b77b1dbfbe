/*
 * Plays a land vehicle's motor sounds from three audio sources. MotorStarted plays the start sound
 * and begins the running loop at idle pitch. MotorAccelerating switches the loop between two
 * pitches. MotorEnded stops the loop and plays the stop sound.
 */
using UnityEngine;

namespace MyScripts.GameDesign.Vehicles
{
    /// <summary>
    /// Motor sounds of a land vehicle: starting, running (higher pitch while accelerating) and stopping.
    /// </summary>
    public class VehicleLandAudio : MonoBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private AudioSource _motorStart;
        [Tooltip("Looping sound of the running motor.")]
        [SerializeField] private AudioSource _motorRunning;
        [SerializeField] private AudioSource _motorEnd;
        [SerializeField] private float _pitchIdle = 1f;
        [SerializeField] private float _pitchAccelerating = 1.4f;

        public void MotorStarted()
        {
            _motorStart.Play();
            // Setting loop here keeps the running sound going even when the source isn't set to
            // loop.
            _motorRunning.loop = true;
            // This resets the pitch, so a restart after accelerating begins at idle.
            _motorRunning.pitch = _pitchIdle;
            _motorRunning.Play();
        }

        public void MotorEnded()
        {
            _motorRunning.Stop();
            _motorEnd.Play();
        }

        public void MotorAccelerating(bool accelerating)
        {
            _motorRunning.pitch = accelerating ? _pitchAccelerating : _pitchIdle;
        }
    }
}
