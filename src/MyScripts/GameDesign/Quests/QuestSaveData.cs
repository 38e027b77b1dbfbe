/*
 * Serializable progress record for one quest in the world save, keyed by the quest's ID. It holds
 * the running phase, completion, pin state and type, two flags for how the quest can complete, and
 * counters used by open quests. All fields are private, with read-only getters and setters.
 * Nothing clamps the values, so phase, IDs and days take whatever they are given.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    /// <summary>
    /// Each quest is a custom SO. This data save file will only contain the ID.
    /// ID is the same ID from the SO itself.
    /// </summary>
    [System.Serializable]
    public class QuestSaveData
    {
        [Header("======== ALL QUESTS")]
        [SerializeField] private int questId;
        [SerializeField] private int phaseRunning;
        [SerializeField] private bool completed;
        [SerializeField] private bool pined;
        [SerializeField] private QuestType questType;
        [SerializeField] private bool _canCompleteByItemCollect;
        [SerializeField] private bool _canCompleteByBuildSomething;
        
        [Header("======== OPEN QUESTS TYPE ONLY")]
        [Tooltip("The prop ID that this quest will be on.")]
        [SerializeField] private int propIdReference;
        [Tooltip("Number of times the player did the same quest and successfully finished.")]
        [SerializeField] private int timesCompletedSameQuest;
        [Tooltip("Number of times the player did the same quest and failed to finish.")]
        [SerializeField] private int timesFailedSameQuest;
        [Tooltip("How many days left to complete.")]
        [SerializeField] private int daysLeftToComplete;

        /// <summary>
        /// Quest and prop IDs start at -1, which is never a list position handed out by
        /// ResetAllQuestIds. Phase, counters and days start at 0.
        /// </summary>
        public QuestSaveData()
        {
            questId = -1;
            phaseRunning = 0;
            completed = false;
            pined = false;
            questType = QuestType.SideQuest;
            _canCompleteByItemCollect = false;
            _canCompleteByBuildSomething = false;
            propIdReference = -1;
            timesCompletedSameQuest = 0;
            timesFailedSameQuest = 0;
            daysLeftToComplete = 0;
        }

        public int GetQuestId => questId;
        public int GetPhaseRunning => phaseRunning;
        public bool IsCompleted => completed;
        public bool IsPined => pined;
        public QuestType GetQuestType => questType;
        public bool CanCompleteByItemCollect => _canCompleteByItemCollect;
        public bool CanCompleteByBuildSomething => _canCompleteByBuildSomething;
        public int GetPropIdReference => propIdReference;
        public int GetTimesCompletedSameQuest => timesCompletedSameQuest;
        public int GetTimesFailedSameQuest => timesFailedSameQuest;
        public int GetDaysLeftToComplete => daysLeftToComplete;

        /// <summary>
        /// These three are write-only properties, so they are assigned (entry.SetCompleted = true)
        /// rather than called.
        /// </summary>
        public int SetQuestId { set => questId = value; }
        public int SetPhaseRunning { set => phaseRunning = value; }
        public bool SetCompleted { set => completed = value; }
        public void SetPined(bool toggle) { pined = toggle; }
        public void SetQuestType(QuestType qType) { questType = qType; }
        public void SetCanCompleteByItemCollect(bool toggle) { _canCompleteByItemCollect = toggle; }
        public void SetCanCompleteByBuildSomething(bool toggle) { _canCompleteByBuildSomething = toggle; }
        public void SetPropIdReference(int id) { propIdReference = id; }
        /// <summary>
        /// The counters only go up, one per call, and nothing here resets them.
        /// </summary>
        public void AddTimesCompletedSameQuest() { timesCompletedSameQuest++; }
        public void AddTimesFailedSameQuest() { timesFailedSameQuest++; }
        public void SetDaysLeftToComplete(int days) { daysLeftToComplete = days; }
        /// <summary>
        /// There is no floor at zero: a call at 0 days leaves -1.
        /// </summary>
        public void DecreaseDaysLeft() { daysLeftToComplete--; }
    }
}
