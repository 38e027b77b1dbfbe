/*
 * Removes its GameObject once a quest has moved far enough. The check runs on each
 * OnQuestPhaseFinish event from GameManager while the object is enabled. It either matches a fixed
 * quest ID and phase pair against the event, or looks up the assigned QuestData in the world save.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    public class QuestObjectChecker : JokerBehaviour
    {
        [Header("======== CHECK - ON START")]
        [Tooltip("Quest reference.")]
        [SerializeField] private QuestData questData;
        [Header("======== CHECK - PER CALL")]
        [Tooltip("Quest reference.")]
        [SerializeField] private int questId = -1;
        [Tooltip("Quest reference phase.")]
        [SerializeField] private int questPhase = -1;
        
        private void OnEnable()
        {
            GameManager.OnQuestPhaseFinish += CheckQuest;
        }
        
        private void OnDisable()
        {
            GameManager.OnQuestPhaseFinish -= CheckQuest;
        }

        private void CheckQuest(int qId, int qPhase)
        {
            // A value of -1 in either field turns this exact match off.
            if (questId != -1 && questPhase != -1 &&
                questId == qId && questPhase == qPhase)
            {
                Destroy(gameObject);
                return;
            }
            
            // Check if quest is completed before this object is triggered on game.
            for (var a = 0; a < GameManager.Instance.GetSavedDataWorld.GetQuestsList.Count; a++)
            {
                var qSave = GameManager.Instance.GetSavedDataWorld.GetQuestsList[a];
                if (questData == null || qSave.GetQuestId != questData.GetQuestId) { continue; }
                // The object stays while the quest is not completed and either the event is for
                // another quest or the saved running phase is not past the finished one. For
                // example, a saved phase of 3 with an event for phase 2 of the same quest destroys
                // the object.
                if ((qId != qSave.GetQuestId || qSave.GetPhaseRunning <= qPhase) && !qSave.IsCompleted) { return; }
                Destroy(gameObject);
                return;
            }
        }
    }
}
