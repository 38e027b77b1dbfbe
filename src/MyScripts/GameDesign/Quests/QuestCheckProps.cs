/*
 * Holds Inspector settings for spawning a prop at a quest position, and a component that decides
 * when a quest trigger placed in the scene should act. When GameManager raises OnGameReadyToPlay,
 * CheckQuest runs a chain of early exits. It destroys the object if the quest already reached the
 * configured phase. In multiplayer it stops when the local player controller is not owned by this
 * client. It also stops when any required quest is unfinished. Only when all checks pass does it
 * hand over to PrepareQuestCheck.
 */
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    /// <summary>
    /// Pair of ids set in the Inspector: the prop to create and the quest position index to place
    /// it at, exposed through read-only getters.
    /// </summary>
    [System.Serializable]
    public class PhasePrefabsCreation
    {
        [Tooltip("Prefab to create from Props Manager.")]
        [SerializeField] private int _propIdToCreate;
        [Tooltip("Position of the quest manager positions to spawn prefabs for quests.")]
        [SerializeField] private int _posIdForSideQuest;

        // =================
        public int GetPropIdToCreate { get =>  _propIdToCreate; }
        public int GetPosIdForSideQuest { get =>  _posIdForSideQuest; }
    }

    /// <summary>
    /// Quest trigger that subscribes to GameManager static events for as long as it is enabled.
    /// </summary>
    public class QuestCheckProps : MyScripts.GameCore.JokerBehaviour
    {
        [Header("WARNING: Do not OVERRIDE the Prefab (replace).")]
        [Tooltip("Quest to load data.")]
        [SerializeField] private QuestData _questReference;
        [Tooltip("What is the phase of the current quest required to trigger this (0 means new quest).")]
        [SerializeField] private int _questPhaseToRun;
        [Tooltip("Quests that should be finished to make this trigger works.")]
        [SerializeField] private QuestTriggerData[] _requiredFinishedQuests;

        [Tooltip("Props list that will auto fill to disable later by a quest call.")]
        [SerializeField, ReadOnly] private GameObject[] _propsToDisable;

        private PlayerController _playerController;

        // --------------
        private void OnEnable()
        {
            // CheckQuest runs only after the game reports it is ready, so GameManager.Instance and
            // the local player controller are expected to exist by then.
            GameManager.OnGameReadyToPlay += CheckQuest;
            GameManager.OnGameStateChange += CheckGameState;
        }

        private void OnDisable()
        {
            // The events are static, so they keep a reference to this instance; removing the
            // handlers here stops callbacks reaching a disabled or destroyed component.
            GameManager.OnGameReadyToPlay -= CheckQuest;
            GameManager.OnGameStateChange -= CheckGameState;
        }

        private void CheckQuest()
        {
            // Cached before the checks because the multiplayer branch below reads Online_IsMine
            // from it.
            _playerController = GameManager.Instance.GetLocalPlayerController;
            // Once the quest has reached _questPhaseToRun (0 per the tooltip for a new quest),
            // this trigger has no further use, so the whole GameObject is removed and nothing else
            // runs.
            if (GameManager.Instance.Quest_CheckIfPhaseReached(_questReference, _questPhaseToRun))
            {
                Destroy(gameObject); // dont need this anymore, cleanup
                return;
            }

            // In multiplayer only the client that owns the local player controller continues, so
            // the trigger is prepared on one side only.
            if (IsMultiplayer)
            {
                if (!_playerController.Online_IsMine)
                {
                    return;
                }
            }

            // - Check for any quest that requires to be finished to trigger for this action quest trigger.
            if (_requiredFinishedQuests.Length > 0)
            {
                // An empty array skips this check entirely; otherwise every listed quest must be
                // finished before continuing.
                if (!GameManager.Instance.Quest_CheckIfQuestsAreFinished(_requiredFinishedQuests))
                {
                    return; // this quest requires other quests to be finished.
                }
            }

            // ---------- ready.
            PrepareQuestCheck();
        }

        private void CheckGameState()
        {
        }

        /// <summary>
        /// Prepare stuff to start the quest now.
        /// </summary>
        private void PrepareQuestCheck()
        {
        }
    }
}
