/*
 * Shows a pinned quest's title, phase and item list in the HUD and keeps the quest id readable
 * through GetQuestId.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using TMPro;
using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
    public class UiQuestPined : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI questTitle;
        [SerializeField] private TextMeshProUGUI questItems;
        [SerializeField] private GameObject questBg;

        public int GetQuestId {
            get { return questId;}
        }

        [SerializeField, MyScripts.Utilities.ReadOnly] int questId;

        public void SetQuestDetails(int qId, string title, string phase, string itemsList) {
            questId = qId;
            // For title "Harvest" and phase "2/3" the line reads "Harvest: 2/3" before codes are
            // replaced.
            questTitle.text = title + ": " + phase;
            questTitle.text = GameManager.Instance.GetTextReplacedByCodes(true, questTitle.text, GameManager.Instance.GetChatAnswerColor);
            // The item background is shown only when itemsList is not the empty string.
            questBg.SetActive(itemsList != "");
            questItems.text = itemsList;
        }
    }
}
