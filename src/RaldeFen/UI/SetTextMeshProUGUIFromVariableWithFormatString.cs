/*
 * Caches the TextMeshProUGUI on the same object in Awake and calls Change each time the component
 * is enabled. StringFormatVariable and StringVariable are exposed for the inspector.
 */
using RaldeFen.Variables;
using TMPro;
using UnityEngine;

namespace RaldeFen.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class SetTextMeshProUGUIFromVariableWithFormatString : MonoBehaviour
    {
        public string StringFormatVariable;
        public StringVariable StringVariable;

        TextMeshProUGUI Text;

        void Awake()
        {
            this.Text = this.GetComponent<TextMeshProUGUI>();
        }

        public void OnEnable()
        {
            this.Change();
        }

        public void Change()
        {
        }
    }
}
