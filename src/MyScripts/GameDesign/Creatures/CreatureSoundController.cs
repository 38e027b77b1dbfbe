/*
 * Picks one clip at random from audioVariations and plays it on the assigned AudioSource; an empty
 * array plays nothing.
 */
using UnityEngine;

namespace MyScripts.GameDesign.Creatures
{
    /// <summary>
    /// Just a short script for sound variations.
    /// </summary>
    public class CreatureSoundController : MonoBehaviour
    {
        [Tooltip("Different clips to play and randomize.")]
        [SerializeField] private AudioClip[] audioVariations;
        [SerializeField] private AudioSource audioSource;

        public void PlayRndSound()
        {
            if (audioVariations.Length == 0) return;

            // The upper bound is excluded, so the index is always valid.
            audioSource.clip = audioVariations[Random.Range(0, audioVariations.Length)];
            audioSource.Play();
        }
    }
}
