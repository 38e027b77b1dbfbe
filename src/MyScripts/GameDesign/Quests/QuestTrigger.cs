/*
 * Trigger volume that starts a quest phase when the local player enters it, if its prerequisite
 * quests are finished. On game ready and after each finished quest phase, CheckTrigger destroys
 * the trigger once its phase is reached. It also shows an optional object only while the previous
 * phase is reached. Running the quest turns the player and activates the quest through
 * GameManager, then destroys the listed sibling triggers. Only in tutorial mode, with this
 * tutorial not yet done, does it also send tutorial messages and destroy itself, either at once or
 * on the next change to Playing.
 */
using System;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    [RequireComponent(typeof(Collider))]
    public class QuestTrigger : JokerBehaviour
    {
        [Header("WARNING: Do not OVERRIDE the Prefab (replace).")]
        [Tooltip("Quests that should be finished to make this trigger works.")]
        [SerializeField] private QuestTriggerData[] requiredFinishedQuests;
        [Tooltip("Quest to load data.")]
        [SerializeField] private QuestData questToLoad;
        [Tooltip("What is the phase of the current quest required to trigger this (0 means new quest).")]
        [SerializeField] private int questPhaseToRun;
        [Tooltip("Destroy these game objects on scene in case you need when activate this trigger. Useful when you have more than one trigger that does the same thing.")]
        [SerializeField] private GameObject[] questTriggersToDestroy;
        [Tooltip("The player should look to this object if quest triggers. If it is null, the player shall remain in the same rotation.")]
        [SerializeField] private Transform playerLookTarget;
        [Tooltip("If true, it will destroy this trigger only on game state change.")]
        [SerializeField] private bool _destroyOnlyOnGameState;
        [Tooltip("Show this gameObject ONLY when the phase and quest is active.")]
        [SerializeField] private GameObject _objToShowOnlyWhenActive;
        [Tooltip("This means if the obj needs to change its parent. It was created to fix the OWL.")]
        [SerializeField] private bool _moveObjToShowUnderTrigger;
        
        [Header("======== TUTORIAL ONLY")]
        [Tooltip("If there is a tutorial message to show after show everything from this quest, add here.")]
        [SerializeField] private List<string> tutorialMsgId;
        [Tooltip("What is the tutorial type to mark as completed?")]
        [SerializeField] private TutorialType tutorialType;

        private PlayerController _playerController;
        /// <summary>
        /// QuestRun sets this when destruction is deferred. It blocks further runs and lets
        /// CheckGameState destroy the object once the state is Playing.
        /// </summary>
        private bool _setToDestroy;
        
        private void OnEnable()
        {
            GameManager.OnGameReadyToPlay += CheckTrigger;
            GameManager.OnGameStateChange += CheckGameState;
            GameManager.OnQuestPhaseFinish += CheckQuestForGraphics;
        }

        private void OnDisable()
        {
            GameManager.OnGameReadyToPlay -= CheckTrigger;
            GameManager.OnGameStateChange -= CheckGameState;
            GameManager.OnQuestPhaseFinish -= CheckQuestForGraphics;
        }

        private void OnTriggerEnter(Collider objCollided)
        {
            QuestTriggerCheck(objCollided.gameObject);
        }
        
        private void CheckGameState()
        {
            if (!_setToDestroy) { return; }
            if (GameManager.Instance.GetGameState != GameState.Playing) { return; }
            Destroy(gameObject);
        }

        /// <summary>
        /// CheckTrigger runs first and may call Destroy, but Unity destroys at frame end, so the
        /// lines below still run. The object is revealed when the finished phase is the one just
        /// before questPhaseToRun: with questPhaseToRun 3, finishing phase 2 of this quest shows
        /// it.
        /// </summary>
        private void CheckQuestForGraphics(int questId, int questPhase)
        {
            CheckTrigger();

            if (_objToShowOnlyWhenActive == null) { return; }
            if (questId != questToLoad.GetQuestId) { return; }
            if (questPhaseToRun == 0) { return; }           // Required to receive the same message from this quest.
            if (questPhase != questPhaseToRun - 1) { return; }
            _objToShowOnlyWhenActive.SetActive(true);
        }

        private void QuestTriggerCheck(GameObject objCollided)
        {
            if (!objCollided.CompareTag("Player")) { return; }
            // In multiplayer, a player avatar starts the quest only on the client that owns it.
            if (IsMultiplayer && !objCollided.GetComponent<PlayerController>().Online_IsMine) { return; }
            if (requiredFinishedQuests.Length > 0)
            {
                // An empty prerequisite array skips this check.
                if (!GameManager.Instance.Quest_CheckIfQuestsAreFinished(requiredFinishedQuests)) { return; }
            }
            QuestRun();
        }

        private void CheckTrigger()
        {
            if (_playerController == null)
            {
                _playerController = GameManager.Instance.GetLocalPlayerController;
            }
            
            // Once the quest has reached this trigger's phase, the trigger is no longer needed and
            // removes itself.
            if (GameManager.Instance.Quest_CheckIfPhaseReached(questToLoad, questPhaseToRun))
            {
                Destroy(gameObject);
                return;
            }

            if (_objToShowOnlyWhenActive != null)
            {
                // The object is hidden first. For phase 0 it is always shown again; for later
                // phases it is shown only when the previous phase is reached.
                _objToShowOnlyWhenActive.SetActive(false);
                if (questPhaseToRun > 0)
                {
                    // No quest running - do not reveal.
                    if (!GameManager.Instance.Quest_CheckIfPhaseReached(questToLoad, questPhaseToRun - 1)) { return; }
                }
                _objToShowOnlyWhenActive.SetActive(true);
            }
        }

        private void QuestRun()
        {
            // Stops repeated entries from running the quest again while destruction is deferred.
            if (_setToDestroy) { return; }
            Debug.Log("Running quest from QuestTrigger (" + name + ")");
            GameManager.Instance.PlayerRotateTo(playerLookTarget);
            // Passes the local player's ID, this quest and phase, and -1 as the prop ID.
            GameManager.Instance.Quest_ActivateQuest
                (GameManager.Instance.Online_MyPlayerId, questToLoad.GetQuestId, 
                    questPhaseToRun, -1, false,
                    false, false, false, true);
            
            if (_moveObjToShowUnderTrigger && _objToShowOnlyWhenActive != null)
            {
                if (_objToShowOnlyWhenActive.transform.parent != transform)
                {
                    // Once parented here, the object is destroyed together with this trigger.
                    _objToShowOnlyWhenActive.transform.SetParent(transform);
                }
            }

            for (var a = 0; a < questTriggersToDestroy.Length; a++)
            {
                Destroy(questTriggersToDestroy[a]);
            }
            
            // Outside tutorial mode, or when this tutorial type is already done, the method ends
            // here and the trigger stays. A later CheckTrigger removes it when its phase is
            // reached.
            if (!GameManager.Instance.GetSavedDataWorld.GetTutorialModeEnabled) { return; }
            if (GameManager.Instance.GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(tutorialType)) { return; }
            
            if (tutorialMsgId.Count > 0)
            {
                for (var a = 0; a < tutorialMsgId.Count; a++)
                {
                    // One message is sent per ID, in list order, all tagged with this trigger's
                    // tutorial type.
                    GameManager.Instance.Tutorial_SendMsgToShow(tutorialMsgId[a], tutorialType);
                }
            }

            // Deferred destruction leaves the object alive until CheckGameState sees the Playing
            // state.
            if (!_destroyOnlyOnGameState)
            {
                Destroy(gameObject);
                return;
            }
            _setToDestroy = true;
        }
    }

    /// <summary>
    /// One prerequisite entry: QuestTrigger passes the whole array to
    /// GameManager.Quest_CheckIfQuestsAreFinished before running.
    /// </summary>
    [Serializable]
    public class QuestTriggerData
    {
        [Tooltip("Quest required to access")]
        public QuestData QuestDataRequired;
        [Tooltip("Minimum phase for the quest above.")]
        public int MinimumPhaseRequired;
    }
}
