/*
 * Shows one entry in the quest list. SetupQuestData stores a quest with its phase, completion
 * count and days left, and shows the quest's localized name. SelectQuest passes the same four
 * values to the player HUD. UiQuestDetails only groups quest detail references for the Inspector.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Quests;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
    [System.Serializable]
    public class UiQuestDetails
    {
        public TMPro.TextMeshProUGUI TxtQuestName;
        public TMPro.TextMeshProUGUI TxtReward;
        public TMPro.TextMeshProUGUI TxtDescription;
        public GameObject RewardLabel;
        public GameObject RewardText;
    }

    public class UiQuestHandler : JokerBehaviour
    {
        [SerializeField] private PlayerHud playerHud;
        [SerializeField] private TMPro.TextMeshProUGUI uiQuestName;
        [SerializeField, ReadOnly] private QuestData questLoaded;
        [SerializeField, ReadOnly] private int phaseSaved;
        [SerializeField, ReadOnly] private int qtyOfTimesFinished;
        [SerializeField, ReadOnly] private int daysLeftToFinish;

        private void Start() {
            playerHud = GameManager.Instance.GetPlayerHud;
        }

        public void SetupQuestData(QuestData questUpdate, int currentPhase, int timesFinished, int daysLeft) {
            // Values are stored before the null check, so a null quest still replaces the stored
            // state, while the name text stays as it was.
            questLoaded = questUpdate;
            phaseSaved = currentPhase;
            qtyOfTimesFinished = timesFinished;
            daysLeftToFinish = daysLeft;

            if(questLoaded == null) {
                Debug.LogError("ERROR: check if quest is currently added to the QuestManager");
                return;
            }

            // The name key is the quest's name code plus "title", so the code "q1_" reads
            // "q1_title"; codes in the result are then replaced using the chat answer color.
            uiQuestName.text = Language_GetQuestName(questLoaded.GetQuestNameCode + "title");
            uiQuestName.text = GameManager.Instance.GetTextReplacedByCodes(true, uiQuestName.text, GameManager.Instance.GetChatAnswerColor);
        }

        public void SelectQuest() {
            if(playerHud == null) {
                playerHud = GameManager.Instance.GetPlayerHud;
            }

            playerHud.QuestSelect(questLoaded, phaseSaved, qtyOfTimesFinished, daysLeftToFinish);
        }
    }
}
