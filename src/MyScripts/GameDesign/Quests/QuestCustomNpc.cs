/*
 * Gives one scene NPC a quest-tied custom behaviour and takes it away when a chosen quest phase
 * finishes. Two seconds after Start, PrepareCall scans objects tagged "Npc" for the first
 * NpcController whose id equals npcToGet. It stores that controller and registers a tracker built
 * from the start quest id and phase, along with the animation id and destination transform. While
 * enabled, the component listens to GameManager.OnQuestPhaseFinish and, on the configured end
 * quest and phase, asks the stored NPC to drop the tracker for that quest id. The component never
 * destroys itself here. QuestCustomNpcTracker is the serializable id and phase pair handed to the
 * NPC.
 */
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    public class QuestCustomNpc: JokerBehaviour
    {
        [Tooltip("It will get the NPC from the scene and set custom behavior.")]
        [SerializeField] private CharacterIds npcToGet;
        [Header("======== SETUP")]
        [SerializeField]private int questIdOnStart = -1;
        [SerializeField]private int questPhaseOnStart = -1;
        [SerializeField]private int questIdOnEnd = -1;
        [SerializeField]private int questPhaseOnEnd = -1;
        [Tooltip("If it is idle, leave -1.")]
        [SerializeField]private int animationIdToPlay = -1;
        [Tooltip("New position to move NPC to.")]
        [SerializeField]private Transform positionToMoveNpc;

        /// <summary>
        /// Filled by PrepareCall; if no tagged NPC matches it stays null and CheckQuest then does
        /// nothing.
        /// </summary>
        [SerializeField, ReadOnly]private NpcController npcTemporaryScript;
        // =================================
        // UNITY METHODS
        // =================================
        private void OnEnable()
        {
            GameManager.OnQuestPhaseFinish += CheckQuest;
        }

        private void OnDisable()
        {
            GameManager.OnQuestPhaseFinish -= CheckQuest;
        }

        private void Start()
        {
            // PrepareCall runs once, two seconds after Start; an end phase that finishes before
            // then finds no NPC stored and is ignored.
            Invoke(nameof(PrepareCall), 2f);
        }

        // =================================
        // PRIVATE METHODS
        // =================================
        private void PrepareCall()
        {
            // Find NPC
            var arrayNpcs = GameObject.FindGameObjectsWithTag("Npc");
            foreach (var obj in arrayNpcs)
            {
                var npc = obj.GetComponent<NpcController>();
                if (npc.GetNpcIdType == npcToGet)
                {
                    npcTemporaryScript = npc;
                    break;
                }
            }

            if (npcTemporaryScript == null)
            {
                Debug.LogError("ERROR: NPC not found for the QuestCustomNpc.");
                return;
            }
            
            // Let it happen
            var tracker = new QuestCustomNpcTracker()
            {
                QuestId = questIdOnStart,
                QuestPhase = questPhaseOnStart,
            };
            npcTemporaryScript.QuestTrack_Add(tracker, animationIdToPlay, positionToMoveNpc);
        }

        /// <summary>
        /// Both end values must be set, since -1 in either turns removal off; with questIdOnEnd 3
        /// and questPhaseOnEnd 2, only the event (3, 2) removes the tracker, keyed by the quest id
        /// alone.
        /// </summary>
        private void CheckQuest(int qId, int qPhase)
        {
            // If it is not -1, it needs to check when it should be destroyed
            if(questIdOnEnd != -1 && questPhaseOnEnd != -1)
                // Just check the quest condition
                if (questIdOnEnd == qId && questPhaseOnEnd == qPhase && npcTemporaryScript != null)
                {
                    npcTemporaryScript.QuestTrack_Remove(qId);
                    // We will not destroy here because the NPC is effected, not THIS object.
                }
        }
    }

    [System.Serializable]
    public class QuestCustomNpcTracker
    {
        public int     QuestId;
        public int     QuestPhase;

        /// <summary>
        /// A tracker built without initializers refers to quest 0, phase 0.
        /// </summary>
        public QuestCustomNpcTracker()
        {
            QuestId = 0;
            QuestPhase = 0;
        }
    }
}
