/*
 * Opens a tutorial once when the local player enters this trigger collider, and removes itself
 * once that tutorial is saved as done. The collider is enabled only in the Playing state. Special
 * conditions (owning a boat, or a date day of 25 or later) hold the trigger inactive until they
 * are met. Ready and tutorial-update events re-run the done check so that finished triggers
 * disappear.
 */
using UnityEngine;

using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameCore;

namespace MyScripts.GameDesign.Tutorial
{

    public class TutorialSystemTrigger : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField]
        int _tutorialIdToCall = 0;

        [Header("======== SPECIAL CONDITIONS")]
        [SerializeField]
        bool _mustHaveBoat = default;
        [SerializeField]
        bool _callAtEndOfSeason = default;

        bool _triggeredByPlayer;

        Collider _myCollider;

        void OnEnable()
        {
            GameManager.OnGameReadyToPlay += CheckThisPhase;
            GameManager.OnGameStateChange += CheckGameState;
            TutorialSystem.OnTutorialSystemUpdate += CheckThisPhase;
        }

        void OnDisable()
        {
            GetReferences();

            GameManager.OnGameReadyToPlay -= CheckThisPhase;
            GameManager.OnGameStateChange -= CheckGameState;
            TutorialSystem.OnTutorialSystemUpdate -= CheckThisPhase;
        }

        void Start()
        {
            GetReferences();
        }

        private void OnTriggerEnter(Collider other)
        {
            // One-shot per instance: after opening its tutorial, the trigger ignores further
            // entries.
            if (_triggeredByPlayer) return;

            // Is disabled?
            if (CoreManager.Instance.MiscGetTutorialEnabled == 0) return;

            if (GameManager.Instance.GetGameState != GameState.Playing) return;

            if (SpecialCondition()) return;

            // Runs for any entering collider. If the tutorial is already done, the object is
            // destroyed after the current frame and OpenTutorial below returns without opening.
            CheckThisPhase();

            // Only objects tagged Player open the tutorial, and in multiplayer only this client's
            // own player counts.
            if (other.CompareTag("Player"))
            {
                // JOKER_MULTIPLAYER
                if(IsMultiplayer && !other.GetComponent<PlayerController>().Online_IsMine) { return; }

                _triggeredByPlayer = true;

                TutorialSystem.Instance.OpenTutorial(_tutorialIdToCall);
            }
        }

        void GetReferences()
        {
            if(_myCollider == null)
            {
                _myCollider = GetComponent<Collider>();
            }
        }

        void CheckGameState()
        {
            // Disabling the collider outside Playing stops enter events in other states.
            ToggleCollider(GameManager.Instance.GetGameState == GameState.Playing);
        }

        void ToggleCollider(bool toggle)
        {
            if(_myCollider != null)
            {
                _myCollider.enabled = toggle;
            }
        }

        void CheckThisPhase()
        {
            // An unmet condition also keeps a finished trigger from being destroyed.
            if (SpecialCondition()) return;

            if (TutorialSystem.Instance.CheckIfTutorialIsDone(_tutorialIdToCall))
            {
                Destroy(gameObject);
            }
        }

        // Possible special condition 
        bool SpecialCondition()
        {
            if (_mustHaveBoat && !GameManager.Instance.GetSavedDataWorld.CheckIfPlayerHasBoat()) { return true; }

            // Example: with _callAtEndOfSeason set, day 24 blocks the trigger and day 25 lets it
            // through.
            if (_callAtEndOfSeason && GameManager.Instance.GetCurrentDate.day < 25) { return true; }

            return false;
        }
    }
}
