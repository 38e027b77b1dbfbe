/*
 * Shows a StringVariable's text in a TextMeshProUGUI each time the object is enabled or Change is
 * called.
 */
using TMPro;
using UnityEngine;

using RaldeFen.Variables;

namespace RaldeFen.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class SetTextMeshProUGUIFromVariable : MonoBehaviour
    {
        // Components 
        public StringVariable StringVariable;
        private TextMeshProUGUI Text;

        /// <summary>
        /// Caches the text component; Unity runs Awake before the first OnEnable, which uses it.
        /// </summary>
        private void Awake()
        {
            Text = GetComponent<TextMeshProUGUI>();
        }

        public void OnEnable()
        {
            Change();
        }

        public void Change()
        {
            Text.text = StringVariable.Value;
        }
    }
}
