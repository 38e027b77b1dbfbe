using System;
using UnityEngine;
using UnityEngine.Audio;

namespace MyScripts.GameCore.CoreHelpers
{
    /// <summary>
    /// Volumes of the game (mixer decibels: 0 is full, -80 is mute), kept in PlayerPrefs by CoreManager.
    /// </summary>
    [Serializable]
    public class AudioData
    {
        [Tooltip("Mixer with the exposed parameters masterVol, musicVol and sfxVol.")]
        public AudioMixer audioMixer;
        /// <summary>
        /// Nothing in this class clamps these values to the 0 to -80 range.
        /// </summary>
        public float audioOverallVolume;
        public float audioMusicVolume;
        public float audioSfxVolume;
    }
}
