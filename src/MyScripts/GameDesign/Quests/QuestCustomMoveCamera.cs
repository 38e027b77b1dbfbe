/*
 * Points the camera at a configured transform, or hands camera focus back to the player, for a set
 * time, then raises a static finish event and destroys its own game object. In Start,
 * moveBackToPlayer swaps targetTransform for the player's camera target and calls
 * PlayerSetControlled; otherwise the configured transform goes to CameraController. Update counts
 * down only while targetTransform is set, so a missing target leaves the object alive with no
 * event fired.
 */
using System;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    public class QuestCustomMoveCamera: JokerBehaviour
    {
        [Tooltip("It will move the camera target back to player.")]
        [SerializeField]private bool moveBackToPlayer;
        [Tooltip("Target should be defined already in the Editor if it is not the player.")]
        [SerializeField]private Transform targetTransform;
        [Tooltip("Timer to kill this game object and call the Action.")]
        [SerializeField]private float timerToFinish = 5;
        
        /// <summary>
        /// Static, so every listener hears the finish of any instance; it is invoked just before
        /// that instance destroys itself.
        /// </summary>
        public static Action OnQuestCustomMoveFinished;
        // =================================
        // UNITY METHODS
        // =================================
        private void Start()
        {
            if (moveBackToPlayer)
            {
                targetTransform = GameObject.FindWithTag("Player").GetComponent<CharacterHandler>().GetCameraTarget;
                GameManager.Instance.PlayerSetControlled();
            }
            else
            {
                if (targetTransform == null)
                {
                    Debug.LogError("ERROR: target is null in QuestCustomMoveCamera");
                    return;
                }
            
                CameraController.Instance.SetTarget(targetTransform);
            }
        }

        private void Update()
        {
            if (targetTransform == null)
            {
                return;
            }
            
            timerToFinish -= Time.deltaTime;
            // Seconds count down per frame; with the default 5 the event fires on the first frame
            // at or past five seconds, and Destroy stops later Updates.
            if (timerToFinish <= 0)
            {
                // Fire the event to kill this object
                OnQuestCustomMoveFinished?.Invoke();
                // Plan b
                Destroy(gameObject);
            }
        }
    }
}
