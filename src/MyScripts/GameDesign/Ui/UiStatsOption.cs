/*
 * Shows one row of a stats list: a label and a value text, each set as plain text by its own
 * method with no formatting.
 */
using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
    public class UiStatsOption : MonoBehaviour
    {
        [SerializeField] private TMPro.TextMeshProUGUI _uiStatsText;
        [SerializeField] private TMPro.TextMeshProUGUI _uiStatsValue;

        public void SetStatsText(string txt) {
            _uiStatsText.text = txt;
        }

        public void SetStatsValue(string txt) {
            _uiStatsValue.text = txt;
        }
    }
}
